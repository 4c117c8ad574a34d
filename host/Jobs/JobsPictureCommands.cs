using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using DiscUtils;
using DiscUtils.DotNetWrapper;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions.AttachmentThumbnails;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions.ImageCategorization;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Features.Media.Picture;
using Zaldaro.Engine.Host.Searching;
using Zaldaro.Features.AppConfig;
using Zaldaro.Image.Categorization.Core;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Manager;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Batch;
using Zaldaro.Utilities.Disk;

namespace Zaldaro.Engine.Host.Jobs
{
    public sealed partial class JobsCommands
    {
        /// <summary>
        /// Shared by the thumbnail and categorizer hit-action factories.
        /// </summary>
        private static readonly TimeSpan BatchDelay = TimeSpan.FromMilliseconds(50);

        private void AddPictureCommands(IDictionary<string, Command> table)
        {
            table["thumbnails"] = new Command("<case folder> <picture file>...", 2, Thumbnails);
            table["categorize"] = new Command("<case folder> <hash-list database> <picture file>...", 3, Categorize);
        }

        /// <summary>Searches the picture files into the case with the thumbnail hit action among the case writer's, and prints the thumbnail each picture hit got.</summary>
        private int Thumbnails(string[] args, TextWriter output)
        {
            var logger = new WriterLogger(output);
            var caseFolder = args[0];
            // Built from this case's attachment configuration, so the thumbnails are written into
            // this case's attachments.
            var factory = new OnHitFoundWithAttachmentGenerateThumbnailFactoryFactory(
                    new TextExtractorProviderFactory(new TempFileManager(Path.GetTempPath())), new ThumbnailFeature())
                .Create(new ArtifactVersionCacheFactory(), _attachmentConfigurationFactory.Create(caseFolder), new CaseAttachmentManagerFactory(),
                    new CaseAttachmentContentManagerFactory(false), new RequestBatcherFactory(), BatchDelay, 1, logger);
            var hits = SearchPictures(caseFolder, args.Skip(1).ToArray(), factory, output);
            // Null means a picture file was missing; SearchPictures has already printed which.
            if (hits == null)
            {
                return 1;
            }

            var written = 0;
            using (var connection = OpenCaseDatabase(caseFolder))
            {
                foreach (var (file, hitId) in hits)
                {
                    // Empty marks a file that produced no picture hit.
                    if (hitId == ScanArtifactHitTypeId.Empty)
                    {
                        output.WriteLine($"{file}: no picture hit");
                        continue;
                    }
                    var thumbnail = ReadFragment(connection, hitId, "Thumbnail");
                    // Null when the hit has no Thumbnail fragment, or when the fragment has
                    // neither inline content nor an attachment path.
                    if (thumbnail.Content == null)
                    {
                        output.WriteLine($"{file}: no thumbnail");
                        continue;
                    }
                    // Decoding checks that the stored bytes are an image and gives its size. Bytes
                    // that are not an image throw ArgumentException here.
                    using (var picture = System.Drawing.Image.FromStream(new MemoryStream(thumbnail.Content)))
                    {
                        output.WriteLine($"{file}: thumbnail {thumbnail.MimeType} {picture.Width}x{picture.Height}, {thumbnail.Content.Length} bytes");
                    }
                    written++;
                }
            }
            // Exit 0 only when at least one picture was searched and every one of them got a
            // thumbnail.
            return hits.Count > 0 && written == hits.Count ? 0 : 1;
        }

        /// <summary>Searches the picture files into the case with the media categorizer of the enabled hash sets of the hash-list database among the case writer's hit actions, and prints each picture hit's category.</summary>
        private int Categorize(string[] args, TextWriter output)
        {
            var logger = new WriterLogger(output);
            var caseFolder = args[0];
            using (var hashListDbManager = new HashListDbManagerFactory().Create(new HashListDbManagerConfiguration(Path.GetFullPath(args[1]))))
            {
                // Only the enabled hash sets are handed to the categorizer.
                var enabled = hashListDbManager.GetHashSets().Where(h => h.Enabled).ToList();
                output.WriteLine($"{enabled.Count} enabled hash set(s): {string.Join(", ", enabled.Select(h => h.Name))}");
                var factory = new OnPictureArtifactHitFoundMediaCategorizerFactory(
                    new FeatureManagerFactory().Create(), new ScannedMediaCategoryFactory(), hashListDbManager, enabled, logger,
                    false, CancellationToken.None, new RequestBatcherFactory(), BatchDelay, 1, () => 0, null);
                var hits = SearchPictures(caseFolder, args.Skip(2).ToArray(), factory, output);
                if (hits == null)
                {
                    return 1;
                }

                using (var connection = OpenCaseDatabase(caseFolder))
                using (var command = new SQLiteCommand("SELECT media_category FROM hit WHERE hit_id = @hit", connection))
                {
                    // One parameter is reused per hit. Hit ids are stored as hyphenated GUID text
                    // (the "D" format, 36 characters), so the value must be formatted the same way
                    // to match.
                    var hitParameter = command.Parameters.Add("@hit", System.Data.DbType.String);
                    foreach (var (file, hitId) in hits)
                    {
                        if (hitId == ScanArtifactHitTypeId.Empty)
                        {
                            output.WriteLine($"{file}: no picture hit");
                            continue;
                        }
                        hitParameter.Value = hitId.Value.ToString("D");
                        // A missing row or a NULL column gives null here, which is printed as no
                        // category.
                        var category = command.ExecuteScalar() as string;
                        output.WriteLine($"{file}: {(string.IsNullOrEmpty(category) ? "no category" : "category " + category)}");
                    }
                }
                // The exit code depends only on there being at least one picture, not on any
                // category being found.
                return hits.Count > 0 ? 0 : 1;
            }
        }

        /// <summary>
        /// Searches the picture files the way the searching commands do: a search rig whose engine holds the picture
        /// artifact, and whose case writer's hit-found actions are the one the factory makes, as the engine registers them;
        /// FileSearcher parses each file, CaseArtifactWriter writes each hit found and publishes it to the action, and
        /// the flush waits for the action. Returns each file with its picture hit (Empty when it got none), or null
        /// when a file is missing.
        /// </summary>
        private List<(string File, ScanArtifactHitTypeId HitId)> SearchPictures(string caseFolder, string[] pictures, IOnArtifactHitFoundActionFactory actionFactory, TextWriter output)
        {
            // Every file is checked before the rig opens, so nothing is written to the case for a
            // partial list.
            var missing = pictures.Where(p => !File.Exists(p)).ToList();
            if (missing.Count > 0)
            {
                output.WriteLine("error: no file " + string.Join(", ", missing));
                return null;
            }

            var sources = new List<(string File, ISource Source)>();
            // The engine holds only the picture artifact, so only picture hits are produced.
            using (var rig = _rigs.Open(Path.GetFullPath(caseFolder), 2, null, new[] { actionFactory }, new IArtifact[] { new PictureArtifact() }))
            {
                // One folder definition per directory. folders[i] and definitions[i] must stay in
                // the same order, because the loop below pairs them by index.
                var folders = pictures.GroupBy(p => Path.GetDirectoryName(Path.GetFullPath(p))).ToList();
                var definitions = folders.Select(f => SearchingCommands.FolderDefinition(_folderDefinitionFactory, f.Key, new NativeFileSystem(f.Key), null)).ToList();
                // Status knows every definition before the farm starts.
                rig.Status.Initialize(definitions);
                var farm = rig.StartFarm(definitions);
                // The scan is started before any file is searched.
                rig.CaseWriter.StartScan(DateTime.Now);
                var fileSearcher = new FileSearcher(farm, 100, rig.CaseWriter, new StreamSearcher(rig.Logger, rig.Status, farm, rig.StopwatchFactory, null),
                    rig.StopwatchFactory, new DatabaseSchemaLogger(), new MimeTypeRetriever(), rig.Status, new MapDriveSettings(), null, SearchingMode.ParseOnly, rig.Logger);
                for (var i = 0; i < definitions.Count; i++)
                {
                    var definition = definitions[i];
                    var fileSystem = definition.LocationInfo.FileSystem;
                    rig.Status.StartSearchDefinition(definition);
                    var hunters = _hunterSearchManagerFactory.Create(rig.Engine.Artifacts, definition.Platform, rig.PlatformTranslator);
                    var scanInfo = new ScanInformation<ISource>(s => s.SourceId);
                    var searchInfo = _searchInfoInitializer.SetupSearchInfo(definition, scanInfo, definition.LocationInfo, new IFileSystem[] { fileSystem }, hunters,
                        rig.CaseWriter, null, null, null, farm.NumberOfWorkers, (ICaseRootSourceWriter)rig.CaseWriter.SourceWriter, null, (d, fs) => { });
                    // The search type is forced to all files and folders, whatever the initializer
                    // set.
                    searchInfo.Type = SearchType.AllFilesAndFolders;
                    // Falls back to the explored path of the original source, then to an empty
                    // string, so the prefix is never null.
                    searchInfo.FileFolderSourcePrefix = searchInfo.FileFolderSourcePrefix ?? scanInfo.ExploredSources.GetPathBySource(searchInfo.OriginalSource) ?? string.Empty;
                    rig.Status.StartSearchTypeFileCount(SearchType.AllFilesAndFolders, farm.NumberOfWorkers);
                    foreach (var picture in folders[i])
                    {
                        // The folder's file system is rooted at the picture's directory, so the
                        // file name alone is its path there.
                        var path = Path.GetFileName(picture);
                        var info = new SearchInformation(searchInfo, false) { Path = path };
                        // A source is made per file and kept, so its hit can be found afterwards
                        // by source id.
                        info.CurrentSource = rig.CaseWriter.SourceWriter.CreateSourceForFile(info, path);
                        sources.Add((picture, info.CurrentSource));
                        fileSearcher.SearchFullFile(fileSystem.GetFile(path), info, definition, true);
                    }
                    // Each definition is finalized after its own files and before the next one
                    // starts.
                    fileSearcher.FinalizeSearch(definition);
                }
                // Flushed before the rig is disposed. The flush waits for the hit actions, so the
                // reads below see their thumbnails and categories.
                rig.CaseWriter.ArtifactWriter.Flush();
            }

            // Read-only, and opened only after the rig is disposed.
            using (var connection = OpenCaseDatabase(caseFolder))
            using (var command = new SQLiteCommand(
                "SELECT l.hit_id FROM hit_location l JOIN hit_fragment f ON f.hit_id = l.hit_id WHERE l.source_id = @source AND f.name = @name", connection))
            {
                var sourceParameter = command.Parameters.Add("@source", System.Data.DbType.String);
                command.Parameters.AddWithValue("@name", PictureArtifact.PictureName.FriendlyValue);
                // ToList runs the query for every source while the command and connection are
                // still open. A lazy result would run after they are disposed.
                return sources.Select(s =>
                {
                    sourceParameter.Value = s.Source.SourceId.Value.ToString("D");
                    return (s.File, command.ExecuteScalar() is string id ? new ScanArtifactHitTypeId(Guid.Parse(id)) : ScanArtifactHitTypeId.Empty);
                }).ToList();
            }
        }

        private static SQLiteConnection OpenCaseDatabase(string caseFolder)
        {
            // ReadOnly keeps these commands from writing to the case database.
            var connection = new SQLiteConnection(new SQLiteConnectionStringBuilder
            {
                DataSource = Path.Combine(caseFolder, CaseQuerierFactory.CaseDatabaseName), ReadOnly = true
            }.ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>The named fragment of a hit as the case holds it: its MIME type and its attachment's content.</summary>
        private static (string MimeType, byte[] Content) ReadFragment(SQLiteConnection connection, ScanArtifactHitTypeId hitId, string name)
        {
            using (var command = new SQLiteCommand(
                "SELECT f.mime_type, a.content, a.path FROM hit_fragment f LEFT JOIN attachment a ON a.attachment_id = f.attachment_id WHERE f.hit_id = @hit AND f.name = @name", connection))
            {
                command.Parameters.AddWithValue("@hit", hitId.Value.ToString("D"));
                command.Parameters.AddWithValue("@name", name);
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        // No fragment of that name gives both values as null.
                        return (null, null);
                    }
                    // Inline attachment content wins over the attachment path. The file at the
                    // path is read only when there is no content, and it throws if that file is
                    // missing.
                    var content = reader.IsDBNull(1) ? (reader.IsDBNull(2) ? null : File.ReadAllBytes(reader.GetString(2))) : (byte[])reader.GetValue(1);
                    return (reader.IsDBNull(0) ? null : reader.GetString(0), content);
                }
            }
        }
    }
}
