// Stand-in for Zaldaro.Manager.TagManager, from an assembly that cannot be had here.
// Tags of the case and the sources and hits they are put on, in SQLite.
using System;
using System.Drawing;
using System.Linq;
using Zaldaro.Artifacts.Hits;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class TagManager : ITagManager
    {
        private readonly DataStoreSQLite _store;

        public TagManager(DataStoreSQLite store)
        {
            _store = store;
        }

        public ITag GetTagByName(ICaseInfo caseInfo, string name)
        {
            if (caseInfo == null)
            {
                throw new ArgumentNullException(nameof(caseInfo));
            }
            return _store.Query(
                "SELECT tag_id, name, description, color, tag_type FROM tag WHERE case_info_id = @case AND name = @name",
                r => (ITag)new TagRecord(
                    RecordReader.ReadGuid(r, 0),
                    RecordReader.String(r, 1),
                    RecordReader.String(r, 2),
                    Color.FromArgb(r.GetInt32(3)),
                    (TagType)r.GetInt32(4)),
                ("@case", Text(caseInfo.CaseInfoId)), ("@name", name)).FirstOrDefault();
        }

        public ITag CreateTagForCase(ICaseInfo caseInfo, string name, string description, Color color, TagType tagType)
        {
            var existing = GetTagByName(caseInfo, name);
            if (existing != null)
            {
                return existing;
            }
            var tagId = Guid.NewGuid();
            _store.Execute(
                "INSERT INTO tag (tag_id, case_info_id, name, description, color, tag_type) VALUES (@id, @case, @name, @description, @color, @type)",
                ("@id", Text(tagId)), ("@case", Text(caseInfo.CaseInfoId)), ("@name", name), ("@description", description), ("@color", color.ToArgb()), ("@type", (int)tagType));
            return new TagRecord(tagId, name, description, color, tagType);
        }

        public void AddSourceTag(ICaseInfo caseInfo, ISource source, ITag tag)
        {
            if (caseInfo == null || source == null || tag == null)
            {
                throw new ArgumentNullException(caseInfo == null ? nameof(caseInfo) : source == null ? nameof(source) : nameof(tag));
            }
            _store.Execute(
                "INSERT OR IGNORE INTO source_tag (case_info_id, source_id, tag_id) VALUES (@case, @source, @tag)",
                ("@case", Text(caseInfo.CaseInfoId)), ("@source", Text(source.SourceId)), ("@tag", Text(tag.TagId)));
        }

        public void AddHitTag(ICaseInfo caseInfo, ScanArtifactRecord record, ITag tag, bool isSynced)
        {
            if (caseInfo == null || record == null || tag == null)
            {
                throw new ArgumentNullException(caseInfo == null ? nameof(caseInfo) : record == null ? nameof(record) : nameof(tag));
            }
            // The record's string form names the hit (its id and artifact version record).
            _store.Execute(
                "INSERT OR IGNORE INTO hit_tag (case_info_id, hit_id, tag_id, is_synced) VALUES (@case, @hit, @tag, @synced)",
                ("@case", Text(caseInfo.CaseInfoId)), ("@hit", record.ToString()), ("@tag", Text(tag.TagId)), ("@synced", isSynced ? 1 : 0));
        }
    }
}
