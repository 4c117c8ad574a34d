// Stand-in for Zaldaro.Manager.SourceManager, from an assembly that cannot be had here.
// Sources, their attributes and evidence records, in SQLite.
using System;
using System.Collections.Generic;
using System.Linq;
using DiscUtils.Sources;
using Zaldaro.Application.Ief.Api.Settings;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class SourceManager : ISourceManager
    {
        private readonly DataStoreSQLite _store;

        public SourceManager(DataStoreSQLite store)
        {
            _store = store;
        }

        public ISource AddRootSource(SourceType sourceType, string value, string friendlyValue, string location)
        {
            return Insert(null, sourceType, value, friendlyValue, location, null, null, null);
        }

        public ISource AddChildSource(ISource parent, SourceType sourceType, string value, string friendlyValue, string location)
        {
            return Insert(parent ?? throw new ArgumentNullException(nameof(parent)), sourceType, value, friendlyValue, location, null, null, null);
        }

        public ISource AddChildSource(ISource parent, SourceType sourceType, string value, string friendlyValue, string location, string md5Hash, string sha1Hash, string sha256Hash)
        {
            return Insert(parent ?? throw new ArgumentNullException(nameof(parent)), sourceType, value, friendlyValue, location, md5Hash, sha1Hash, sha256Hash);
        }

        /// <summary>Adds the child with the hashes the source's hash calculator works out.</summary>
        public ISource AddChildSource(ISource parent, SourceType sourceType, string value, string friendlyValue, string location, SourceHashes hashes)
        {
            string md5 = hashes?.Md5, sha1 = hashes?.Sha1, sha256 = hashes?.Sha256;
            return AddChildSource(parent, sourceType, value, friendlyValue, location, md5, sha1, sha256);
        }

        public void AddSourceAttribute(ISource source, SourceAttributeType type, string value)
        {
            AddSourceAttribute(source, type, value, SourceAttributeCategories.None);
        }

        public void AddSourceAttribute(ISource source, SourceAttributeType type, object value, SourceAttributeCategories category = SourceAttributeCategories.None)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            var blob = value as byte[];
            _store.Execute(
                "INSERT INTO source_attribute (source_id, name, type_id, value, value_blob, category) VALUES (@source, @name, @type, @value, @blob, @category)",
                ("@source", Text(source.SourceId)),
                ("@name", type.Name),
                ("@type", Text(type.Id)),
                ("@value", blob == null ? value?.ToString() : null),
                ("@blob", blob),
                ("@category", (int)category));
        }

        public void UpdateSourceAttribute(ISource source, string name, string value)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            var changed = _store.Execute(
                "UPDATE source_attribute SET value = @value, value_blob = NULL WHERE source_id = @source AND name = @name",
                ("@source", Text(source.SourceId)), ("@name", name), ("@value", value));
            if (changed == 0)
            {
                _store.Execute(
                    "INSERT INTO source_attribute (source_id, name, value, category) VALUES (@source, @name, @value, 0)",
                    ("@source", Text(source.SourceId)), ("@name", name), ("@value", value));
            }
        }

        public IEnumerable<ISourceAttribute> GetSourceAttributes(ISource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            return GetSourceAttributesBySourceIds(new[] { source.SourceId });
        }

        public IEnumerable<ISourceAttribute> GetSourceAttributesBySourceIds(IEnumerable<SourceTypeId> sourceIds)
        {
            var result = new List<ISourceAttribute>();
            foreach (var sourceId in sourceIds.Distinct())
            {
                result.AddRange(_store.Query(
                    "SELECT source_id, name, value, value_blob, type_id FROM source_attribute WHERE source_id = @source ORDER BY rowid",
                    r => (ISourceAttribute)new SourceAttributeRecord(
                        RecordReader.SourceId(r, 0),
                        RecordReader.String(r, 1),
                        r.IsDBNull(2) ? (r.IsDBNull(3) ? null : Convert.ToBase64String((byte[])r.GetValue(3))) : RecordReader.String(r, 2),
                        RecordReader.ReadGuid(r, 4)),
                    ("@source", Text(sourceId))));
            }
            return result;
        }

        public ISource GetBySourceId(SourceTypeId sourceId)
        {
            return _store.Query("SELECT " + RecordReader.SourceColumns + " FROM source WHERE source_id = @id", RecordReader.Source, ("@id", Text(sourceId))).FirstOrDefault();
        }

        public IEnumerable<ISource> GetBySourceIds(IEnumerable<SourceTypeId> sourceIds)
        {
            return sourceIds.Distinct().Select(GetBySourceId).Where(s => s != null).ToList();
        }

        public IEnumerable<ISource> GetDirectDescendants(ISource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            return _store.Query(
                "SELECT " + RecordReader.SourceColumns + " FROM source WHERE parent_source_id = @id ORDER BY rowid",
                RecordReader.Source,
                ("@id", Text(source.SourceId)));
        }

        public string GetFlatSourcePathById(SourceTypeId sourceId)
        {
            return GetBySourceId(sourceId)?.Location;
        }

        public IEnumerable<ISource> GetSourcesBySourceTypeForRoot(IEnumerable<SourceType> sourceTypes, ISourceEvidence rootEvidence)
        {
            if (rootEvidence == null)
            {
                throw new ArgumentNullException(nameof(rootEvidence));
            }
            var types = new HashSet<SourceType>(sourceTypes);
            if (types.Contains(SourceType.FilesystemFolder))
            {
                // The engine writes file-system entries as File and ChildFolder (or Directory, the legacy way).
                types.Add(SourceType.File);
                types.Add(SourceType.ChildFolder);
                types.Add(SourceType.Directory);
            }
            var root = GetBySourceId(rootEvidence.SourceId);
            if (root == null)
            {
                return Enumerable.Empty<ISource>();
            }
            return LoadTree(root.RootSourceId == SourceTypeId.Empty ? root.SourceId : root.RootSourceId)
                .Where(s => types.Contains(s.SourceType))
                .ToList();
        }

        public ISourceTree GetSourceTreeByRootId(SourceTypeId rootSourceId)
        {
            return new SourceTree(LoadTree(rootSourceId));
        }

        public IEnumerable<ISourceEvidence> GetEvidenceBySource(ISource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            return _store.Query(
                "SELECT " + RecordReader.EvidenceColumns + " FROM source_evidence WHERE source_id = @source ORDER BY rowid",
                RecordReader.Evidence,
                ("@source", Text(source.SourceId)));
        }

        public ISourceEvidence GetEvidence(Guid sourceEvidenceId)
        {
            return _store.Query(
                "SELECT " + RecordReader.EvidenceColumns + " FROM source_evidence WHERE source_evidence_id = @id",
                RecordReader.Evidence,
                ("@id", Text(sourceEvidenceId))).FirstOrDefault();
        }

        public IEnumerable<ISourceEvidence> GetSourceEvidenceByCase(ICaseInfo caseInfo)
        {
            if (caseInfo == null)
            {
                throw new ArgumentNullException(nameof(caseInfo));
            }
            return _store.Query(
                "SELECT e.source_evidence_id, e.source_id, e.evidence_number, e.location, e.search_mode FROM source_evidence e " +
                "JOIN case_evidence c ON c.source_evidence_id = e.source_evidence_id WHERE c.case_info_id = @case ORDER BY e.rowid",
                RecordReader.Evidence,
                ("@case", Text(caseInfo.CaseInfoId)));
        }

        public ISourceEvidence CreateSourceEvidence(ISource source, string evidenceNumber, string location, SearchingMode searchMode, IScan scan, Guid sourceEvidenceId)
        {
            var evidence = _store.SourceEvidence.Add(source, evidenceNumber, location, searchMode, sourceEvidenceId);
            if (scan != null)
            {
                _store.ScanEvidence.Add(scan.ScanId, sourceEvidenceId);
            }
            return evidence;
        }

        public void AddToCaseInfo(ICaseInfo caseInfo, ISourceEvidence sourceEvidence)
        {
            if (caseInfo == null || sourceEvidence == null)
            {
                throw new ArgumentNullException(caseInfo == null ? nameof(caseInfo) : nameof(sourceEvidence));
            }
            _store.Execute(
                "INSERT OR IGNORE INTO case_evidence (case_info_id, source_evidence_id) VALUES (@case, @evidence)",
                ("@case", Text(caseInfo.CaseInfoId)), ("@evidence", Text(sourceEvidence.SourceEvidenceId)));
        }

        public ISourceEvidence UpdateSourceEvidence(ISourceEvidence sourceEvidence, string evidenceNumber, string location, SearchingMode searchMode)
        {
            if (sourceEvidence == null)
            {
                throw new ArgumentNullException(nameof(sourceEvidence));
            }
            _store.Execute(
                "UPDATE source_evidence SET evidence_number = @number, location = @location, search_mode = @mode WHERE source_evidence_id = @id",
                ("@id", Text(sourceEvidence.SourceEvidenceId)), ("@number", evidenceNumber), ("@location", location), ("@mode", (int)searchMode));
            return GetEvidence(sourceEvidence.SourceEvidenceId)
                ?? new SourceEvidenceRecord(sourceEvidence.SourceEvidenceId, sourceEvidence.SourceId, evidenceNumber, location, searchMode);
        }

        private ISource Insert(ISource parent, SourceType sourceType, string value, string friendlyValue, string location, string md5, string sha1, string sha256)
        {
            var sourceId = _store.TypeIdFactory.Create<SourceTypeId>(Guid.NewGuid());
            var parentId = parent?.SourceId ?? SourceTypeId.Empty;
            // A root source is its own root.
            var rootId = parent == null
                ? sourceId
                : (parent.RootSourceId == SourceTypeId.Empty ? parent.SourceId : parent.RootSourceId);
            _store.Execute(
                "INSERT INTO source (source_id, parent_source_id, root_source_id, source_type, value, friendly_value, location, md5, sha1, sha256) " +
                "VALUES (@id, @parent, @root, @type, @value, @friendly, @location, @md5, @sha1, @sha256)",
                ("@id", Text(sourceId)),
                ("@parent", Text(parentId)),
                ("@root", Text(rootId)),
                ("@type", (int)sourceType),
                ("@value", value),
                ("@friendly", friendlyValue),
                ("@location", location),
                ("@md5", md5),
                ("@sha1", sha1),
                ("@sha256", sha256));
            return new SourceRecord(sourceId, parentId, rootId, sourceType, value, friendlyValue, location, md5, sha1, sha256);
        }

        /// <summary>The root source and every source under it.</summary>
        private List<ISource> LoadTree(SourceTypeId rootSourceId)
        {
            return _store.Query<ISource>(
                "SELECT " + RecordReader.SourceColumns + " FROM source WHERE source_id = @root OR root_source_id = @root ORDER BY rowid",
                RecordReader.Source,
                ("@root", Text(rootSourceId)));
        }
    }
}
