// Stand-in for Zaldaro.Manager.HitManager, from an assembly that cannot be had here.
// Hits, where they were found, their fragments and
// attachments, and their dedupe hashes, in SQLite.
using System;
using System.Collections.Generic;
using System.IO;
using Zaldaro.Application.Ief.Api.Settings;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class HitManager : IHitManager
    {
        private readonly DataStoreSQLite _store;

        public HitManager(DataStoreSQLite store)
        {
            _store = store;
        }

        public IScanArtifactHit CreateHit(
            IScannedHit scannedHit,
            ICaseAttachmentManager caseAttachmentManager,
            ICaseAttachmentContentManager caseAttachmentContentManager,
            IKeywordSearchTermManager keywordSearchTermManager,
            IMediaCategoryManager mediaCategoryManager,
            bool writeFragments)
        {
            if (scannedHit == null)
            {
                throw new ArgumentNullException(nameof(scannedHit));
            }

            var hitId = _store.TypeIdFactory.Create<ScanArtifactHitTypeId>(Guid.NewGuid());
            var scanId = scannedHit.Scan?.ScanId ?? ScanTypeId.Empty;
            _store.BeginUpdate();
            try
            {
                _store.Execute(
                    "INSERT INTO hit (hit_id, scan_id, artifact_version_id, hit_type, has_deleted_source, media_category) VALUES (@id, @scan, @version, @type, @deleted, @media)",
                    ("@id", Text(hitId)),
                    ("@scan", Text(scanId)),
                    ("@version", scannedHit.ArtifactDefinitionVersion == null ? null : Text(scannedHit.ArtifactDefinitionVersion.ArtifactDefinitionVersionId)),
                    ("@type", (int)scannedHit.HitType),
                    ("@deleted", scannedHit.HasDeletedSourceFile ? 1 : 0),
                    ("@media", scannedHit.MediaCategory?.Category));

                if (scannedHit.Sources != null)
                {
                    foreach (var pair in scannedHit.Sources)
                    {
                        var source = pair.Key;
                        var rootId = source.RootSourceId == SourceTypeId.Empty ? source.SourceId : source.RootSourceId;
                        _store.Execute(
                            "INSERT INTO hit_location (hit_id, source_id, root_source_id, location, is_deleted) VALUES (@hit, @source, @root, @location, @deleted)",
                            ("@hit", Text(hitId)), ("@source", Text(source.SourceId)), ("@root", Text(rootId)), ("@location", pair.Value), ("@deleted", scannedHit.HasDeletedSourceFile ? 1 : 0));
                    }
                }

                if (writeFragments && scannedHit.HitFragments != null)
                {
                    foreach (var fragment in scannedHit.HitFragments)
                    {
                        if (fragment == null)
                        {
                            continue;
                        }
                        var attachment = fragment.CaseAttachment;
                        var attachmentId = attachment == null
                            ? (Guid?)null
                            : StoreAttachment(attachment.GetContentAsStream, attachment.MimeType, caseAttachmentManager, caseAttachmentContentManager);
                        InsertFragment(hitId, fragment.CategoryName, FragmentText(fragment.Value), attachmentId, attachment?.MimeType);
                    }
                }
            }
            finally
            {
                _store.EndUpdate();
            }

            return new ScanArtifactHitRecord(hitId, scanId);
        }

        public void AddHitFragment(
            IScanArtifactHit hit,
            IArtifactDefinitionVersion artifactVersion,
            string fragmentName,
            string value,
            Stream content,
            string mimeType,
            ICaseAttachmentManager caseAttachmentManager,
            ICaseAttachmentContentManager caseAttachmentContentManager,
            IKeywordSearchTermManager keywordSearchTermManager)
        {
            if (hit == null)
            {
                throw new ArgumentNullException(nameof(hit));
            }

            Guid? attachmentId = null;
            if (content != null)
            {
                var bytes = ReadAll(content);
                attachmentId = StoreAttachment(() => new MemoryStream(bytes, false), mimeType, caseAttachmentManager, caseAttachmentContentManager);
            }
            InsertFragment(hit.HitId, fragmentName, value, attachmentId, mimeType);
        }

        public void AddHitHash(string hash, SourceTypeId rootSourceId, ScanArtifactHitTypeId hitId)
        {
            _store.Execute(
                "INSERT INTO hit_hash (hash, root_source_id, hit_id) VALUES (@hash, @root, @hit)",
                ("@hash", hash), ("@root", Text(rootSourceId)), ("@hit", Text(hitId)));
        }

        public IEnumerable<IHitHash> GetHitHashesByRootSourceId(SourceTypeId rootSourceId)
        {
            return _store.Query<IHitHash>(
                "SELECT hash, root_source_id, hit_id FROM hit_hash WHERE root_source_id = @root ORDER BY rowid",
                r => new HitHashRecord(RecordReader.String(r, 0), RecordReader.SourceId(r, 1), new ScanArtifactHitTypeId(RecordReader.ReadGuid(r, 2))),
                ("@root", Text(rootSourceId)));
        }

        public IEnumerable<IHitLocation> GetDeletedHitLocationsFromRootSourceId(SourceTypeId rootSourceId)
        {
            return _store.Query<IHitLocation>(
                "SELECT hit_id, source_id FROM hit_location WHERE root_source_id = @root AND is_deleted = 1 ORDER BY rowid",
                r => new HitLocationRecord(new ScanArtifactHitTypeId(RecordReader.ReadGuid(r, 0)), RecordReader.SourceId(r, 1)),
                ("@root", Text(rootSourceId)));
        }

        /// <summary>Nothing to clear: fragment definitions are read from the store each time.</summary>
        public void ClearArtifactFromFragmentDefinitionCache(IArtifactDefinitionVersion artifactVersion)
        {
        }

        private void InsertFragment(ScanArtifactHitTypeId hitId, string name, string value, Guid? attachmentId, string mimeType)
        {
            _store.Execute(
                "INSERT INTO hit_fragment (hit_id, name, value, attachment_id, mime_type) VALUES (@hit, @name, @value, @attachment, @mime)",
                ("@hit", Text(hitId)), ("@name", name), ("@value", value), ("@attachment", attachmentId.HasValue ? Text(attachmentId.Value) : null), ("@mime", mimeType));
        }

        private static Guid? StoreAttachment(Func<Stream> open, string mimeType, ICaseAttachmentManager attachmentManager, ICaseAttachmentContentManager contentManager)
        {
            if (attachmentManager == null)
            {
                return null;
            }

            Guid attachmentId;
            using (var stream = open())
            {
                if (stream == null)
                {
                    return null;
                }
                attachmentId = attachmentManager.StoreAttachment(stream, mimeType);
            }

            if (contentManager != null && attachmentId != Guid.Empty)
            {
                using (var stream = open())
                {
                    if (stream != null)
                    {
                        contentManager.AddContent(attachmentId, stream, mimeType);
                    }
                }
            }
            return attachmentId;
        }

        private static string FragmentText(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case DateTime dateTime:
                    return Text(dateTime);
                case byte[] bytes:
                    return Convert.ToBase64String(bytes);
                default:
                    return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
