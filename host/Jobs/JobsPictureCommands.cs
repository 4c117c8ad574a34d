using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Impl;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data;
using Zaldaro.Data.SQLite;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions.AttachmentThumbnails;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions.ImageCategorization;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions.Shims.Fragments;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Engine.Features.Media.Picture;
using Zaldaro.Features.AppConfig;
using Zaldaro.Image.Categorization.Core;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Manager;
using Zaldaro.Manager.Attachments;
using Zaldaro.Manager.Behaviours;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Batch;
using Zaldaro.Utilities.Disk;

namespace Zaldaro.Engine.Host.Jobs
{
    public sealed partial class JobsCommands
    {
        private static readonly TimeSpan BatchDelay = TimeSpan.FromMilliseconds(50);

        private void AddPictureCommands(IDictionary<string, Command> table)
        {
            table["thumbnails"] = new Command("<case folder> <picture file>...", 2, Thumbnails);
            table["categorize"] = new Command("<case folder> <hash-list database> <picture file>...", 3, Categorize);
        }

        /// <summary>H5: writes a picture hit per file into the case, runs the thumbnail hit action on it as the case writer does, and prints the thumbnail each hit got.</summary>
        private int Thumbnails(string[] args, TextWriter output)
        {
            var logger = new WriterLogger(output);
            var caseFolder = args[0];
            var factory = new OnHitFoundWithAttachmentGenerateThumbnailFactoryFactory(
                    new TextExtractorProviderFactory(new TempFileManager(Path.GetTempPath())), new ThumbnailFeature())
                .Create(new ArtifactVersionCacheFactory(), _attachmentConfigurationFactory.Create(caseFolder), new CaseAttachmentManagerFactory(),
                    new CaseAttachmentContentManagerFactory(false), new RequestBatcherFactory(), BatchDelay, 1, logger);
            var hits = WritePictureHits(caseFolder, args.Skip(1).ToArray(), factory, output);

            var written = 0;
            using (var connection = OpenCaseDatabase(caseFolder))
            {
                foreach (var (file, hitId) in hits)
                {
                    var thumbnail = ReadFragment(connection, hitId, "Thumbnail");
                    if (thumbnail.Content == null)
                    {
                        output.WriteLine($"{file}: no thumbnail");
                        continue;
                    }
                    using (var picture = System.Drawing.Image.FromStream(new MemoryStream(thumbnail.Content)))
                    {
                        output.WriteLine($"{file}: thumbnail {thumbnail.MimeType} {picture.Width}x{picture.Height}, {thumbnail.Content.Length} bytes");
                    }
                    written++;
                }
            }
            return hits.Count > 0 && written == hits.Count ? 0 : 1;
        }

        /// <summary>H6: writes a picture hit per file into the case, runs the media categorizer against the enabled hash sets of the hash-list database, and prints each hit's category.</summary>
        private int Categorize(string[] args, TextWriter output)
        {
            var logger = new WriterLogger(output);
            var caseFolder = args[0];
            using (var hashListDbManager = new HashListDbManagerFactory().Create(new HashListDbManagerConfiguration(Path.GetFullPath(args[1]))))
            {
                var enabled = hashListDbManager.GetHashSets().Where(h => h.Enabled).ToList();
                output.WriteLine($"{enabled.Count} enabled hash set(s): {string.Join(", ", enabled.Select(h => h.Name))}");
                var factory = new OnPictureArtifactHitFoundMediaCategorizerFactory(
                    new FeatureManagerFactory().Create(), new ScannedMediaCategoryFactory(), hashListDbManager, enabled, logger,
                    false, CancellationToken.None, new RequestBatcherFactory(), BatchDelay, 1, () => 0, null);
                var hits = WritePictureHits(caseFolder, args.Skip(2).ToArray(), factory, output);

                using (var connection = OpenCaseDatabase(caseFolder))
                using (var command = new SQLiteCommand("SELECT media_category FROM hit WHERE hit_id = @hit", connection))
                {
                    var hitParameter = command.Parameters.Add("@hit", System.Data.DbType.String);
                    foreach (var (file, hitId) in hits)
                    {
                        hitParameter.Value = hitId.Value.ToString("D");
                        var category = command.ExecuteScalar() as string;
                        output.WriteLine($"{file}: {(string.IsNullOrEmpty(category) ? "no category" : "category " + category)}");
                    }
                }
                return hits.Count > 0 ? 0 : 1;
            }
        }

        /// <summary>
        /// Writes one hit of the picture artifact per file into the case (a child source of the case's evidence, the
        /// hit with its fragments), then publishes each hit to the action the factory makes for the case, as the case
        /// writer does, and waits for the action to finish.
        /// </summary>
        private List<(string File, ScanArtifactHitTypeId HitId)> WritePictureHits(string caseFolder, string[] pictures, IOnArtifactHitFoundActionFactory actionFactory, TextWriter output)
        {
            var hits = new List<(string, ScanArtifactHitTypeId)>();
            var missing = pictures.Where(p => !File.Exists(p)).ToList();
            if (missing.Count > 0)
            {
                output.WriteLine("error: no file " + string.Join(", ", missing));
                return hits;
            }

            JobsCase.EnsureCase(_sessions, caseFolder, output);
            var typeIdFactory = TypeIdFactory.CreateDefaultInstance();
            using (var store = new DataStoreSQLite(typeIdFactory, new NcfRevisionManager(NcfRevisions.Ief3NcfRevisionArray), Path.Combine(caseFolder, CaseQuerierFactory.CaseDatabaseName), null, false))
            {
                var managers = new ManagerProvider(typeIdFactory, store, null, DataStoreUsageHint.Review, new ManagerFactory(ApplicationBehaviourProvider.Empty));
                var caseInfo = managers.Case.GetAll().First();
                var scan = managers.Scan.GetScansForCase(caseInfo).Last();
                var root = managers.Source.GetSourceEvidenceByCase(caseInfo).Select(e => managers.Source.GetBySourceId(e.SourceId)).First();
                var artifact = new PictureArtifact();
                var version = new ArtifactVersionCacheFactory().Create(store, managers).GetCaseArtifactVersion(artifact, managers.Product.GetByScan(scan));
                var scannedHitFactories = new ScannedHitFactories();
                var attachmentManager = new CaseAttachmentManagerFactory().Create(store, caseInfo, new CaseAttachmentManagerConfiguration());
                var action = actionFactory.Create(managers, store);
                using (var controller = new CaseArtifactWriterOnHitFoundActionsControllerFactory(new ShimCategorizedHitFragmentFactory(attachmentManager))
                    .Create(new[] { action }, CancellationToken.None))
                {
                    foreach (var picture in pictures)
                    {
                        var bytes = File.ReadAllBytes(picture);
                        var name = Path.GetFileName(picture);
                        var source = managers.Source.AddChildSource(root, SourceType.File, name, name, Path.GetFullPath(picture));
                        var scannedHit = new ScannedHit(scan, new HitSource(new[] { new KeyValuePair<ISource, string>(source, name) }), version,
                            new[]
                            {
                                scannedHitFactories.FragmentFactory.Create(PictureArtifact.PictureName.FriendlyValue, name, null),
                                scannedHitFactories.FragmentFactory.Create(PictureArtifact.FileNameName.FriendlyValue, name, null)
                            }, false, HitType.Parsed, null);
                        var storedHit = managers.Hit.CreateHit(scannedHit, attachmentManager, null, managers.KeywordSearchTerm, managers.MediaCategoryManager, true);
                        var foundHit = new EngineFoundHit(null);
                        foundHit.Add(PictureArtifact.PictureName, new Fragment(bytes));
                        foundHit.Add(PictureArtifact.FileNameName, new Fragment(name));
                        controller.PublishHitFound(artifact, foundHit, scannedHit, version, storedHit).Wait();
                        hits.Add((picture, storedHit.HitId));
                    }
                    controller.FinalizeAsync(CancellationToken.None).Wait();
                }
                (action as IDisposable)?.Dispose();
            }
            return hits;
        }

        private static SQLiteConnection OpenCaseDatabase(string caseFolder)
        {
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
                        return (null, null);
                    }
                    var content = reader.IsDBNull(1) ? (reader.IsDBNull(2) ? null : File.ReadAllBytes(reader.GetString(2))) : (byte[])reader.GetValue(1);
                    return (reader.IsDBNull(0) ? null : reader.GetString(0), content);
                }
            }
        }
    }
}
