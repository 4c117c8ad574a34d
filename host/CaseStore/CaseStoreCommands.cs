using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Autofac;
using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Engine.Host.CaseStore
{
    /// <summary>
    /// Commands of the case-store and source jobs (C1-C16).
    /// </summary>
    public sealed class CaseStoreCommands : ICommandGroup
    {
        private readonly Func<CaseSession> _sessions;
        private readonly IMimeTypeRetriever _mimeTypeRetriever;

        public CaseStoreCommands(Func<CaseSession> sessions, IMimeTypeRetriever mimeTypeRetriever)
        {
            _sessions = sessions;
            _mimeTypeRetriever = mimeTypeRetriever;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            table["case-create"] = new Command("<case folder> <evidence folder> [legacy]", 2, CreateCase);
        }

        /// <summary>
        /// C1-C10, C16: opens the case in a folder, writes the case, scan, notes and type, the root source of the
        /// evidence folder with its evidence record, a source for each entry (parents, hashes, attributes, MIME
        /// type, accessibility), a slack child, a legacy source by path, and prints what the case file holds.
        /// </summary>
        private int CreateCase(string[] args, TextWriter output)
        {
            string caseFolder = args[0];
            string evidenceFolder = args[1];
            bool legacy = args.Length > 2 && args[2] == "legacy";
            if (!Directory.Exists(evidenceFolder))
            {
                output.WriteLine($"error: no evidence folder {evidenceFolder}");
                return 1;
            }

            using (var session = _sessions())
            {
                var factory = session.Open(caseFolder, "CASE-1", "examiner");
                using (var writer = factory.Create())
                {
                    writer.StartScan(DateTime.Now);
                    new AncillaryWriter().WriteAncillaryInformation(writer.CaseInfo, session.ScanDefinition.CaseInfo,
                        writer.ManagerProvider, new CaseTypes(new ICaseType[0]));

                    var searchInfo = CaseSession.FolderSearch(evidenceFolder, "EV-1", out var fileSystem);
                    var searchDef = new SearchDefinition();
                    var root = writer.SourceWriter.CreateRootSource(searchInfo, searchDef,
                        CaseSession.FolderLocation(fileSystem, evidenceFolder));
                    // The engine's part (SearchInfoInitializer): entries hang from the root's explored key.
                    searchInfo.OriginalSource = root;
                    searchInfo.FileFolderSourcePrefix = searchInfo.ScanInformation.ExploredSources.GetPathBySource(root);

                    ISource firstFile = null;
                    foreach (var path in Walk(fileSystem, string.Empty))
                    {
                        var entry = fileSystem.GetEntry(path);
                        if (entry.IsDirectory)
                        {
                            // Folders are created as the parents of their files.
                            continue;
                        }

                        // C7: the legacy writer creates sources by string path.
                        var source = legacy ? writer.SourceWriter.CreateSourceForFile(searchInfo, path)
                            : writer.SourceWriter.CreateSourceForEntry(searchInfo, entry);
                        if (entry is IFile file)
                        {
                            firstFile = firstFile ?? source;
                            using (var stream = file.Content.GetStream())
                            {
                                _mimeTypeRetriever.WriteMimeType(stream, source, writer.SourceWriter);
                            }
                        }
                    }

                    if (firstFile != null)
                    {
                        writer.SourceWriter.CreateFileSlackSource(searchInfo, firstFile);
                    }

                    writer.CompleteScan(DateTime.Now, ScanStatus.ExitCodeSucceeded, out _);
                }

                factory.Finish();
            }

            PrintCase(Path.Combine(caseFolder, "Case.mfdb"), output);
            return 0;
        }

        private static IEnumerable<string> Walk(IFileSystem fileSystem, string folder)
        {
            foreach (var directory in fileSystem.GetDirectories(folder).OrderBy(d => d, StringComparer.Ordinal))
            {
                yield return directory;
                foreach (var inner in Walk(fileSystem, directory))
                {
                    yield return inner;
                }
            }

            foreach (var file in fileSystem.GetFiles(folder, "*").OrderBy(f => f, StringComparer.Ordinal))
            {
                yield return file;
            }
        }

        /// <summary>Prints the case, scan, sources, attributes and evidence the case file holds.</summary>
        internal static void PrintCase(string databasePath, TextWriter output)
        {
            using (var connection = new SQLiteConnection($"Data Source={databasePath}"))
            {
                connection.Open();
                Query(connection, output, "case", "SELECT name, number FROM case_info");
                Query(connection, output, "note", "SELECT note FROM case_note");
                Query(connection, output, "scan", "SELECT name, status FROM scan");
                Query(connection, output, "evidence", "SELECT evidence_number, location, search_mode FROM source_evidence");
                Query(connection, output, "source",
                    "SELECT s.source_type, s.value, coalesce(s.md5, ''), coalesce(p.value, '') FROM source s LEFT JOIN source p ON p.source_id = s.parent_source_id ORDER BY s.rowid");
                Query(connection, output, "attribute",
                    "SELECT s.value, a.name, a.value FROM source_attribute a JOIN source s ON s.source_id = a.source_id WHERE a.name IN ('ScanPlatformType', 'MimeType', 'SHA256Hash', 'IsUserAccessible', 'LogicalFileSize') ORDER BY a.rowid");
            }
        }

        private static void Query(SQLiteConnection connection, TextWriter output, string label, string sql)
        {
            using (var command = new SQLiteCommand(sql, connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var values = Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? ""
                        : reader.GetName(i) == "source_type" ? ((SourceType)reader.GetInt32(i)).ToString()
                        : Convert.ToString(reader.GetValue(i)));
                    output.WriteLine($"{label}: {string.Join(" | ", values)}");
                }
            }
        }
    }
}
