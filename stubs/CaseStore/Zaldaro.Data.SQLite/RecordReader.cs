// Stand-in for Zaldaro.Data.SQLite.RecordReader, from an assembly that cannot be had here.
// Reads the rows of the case tables into records.
using System;
using System.Data.SQLite;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Model.Case;

namespace Zaldaro.Data.SQLite
{
    internal static class RecordReader
    {
        public const string SourceColumns = "source_id, parent_source_id, root_source_id, source_type, value, friendly_value, location, md5, sha1, sha256";

        public const string ScanColumns = "scan_id, case_info_id, product_config_id, start_time, end_time, status, name, scanned_by";

        public const string CaseColumns = "case_info_id, number, name, created_on, created_by, deleted_on, deleted_by, is_deleted";

        public const string EvidenceColumns = "source_evidence_id, source_id, evidence_number, location, search_mode";

        public static string String(SQLiteDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? null : Convert.ToString(reader.GetValue(index));
        }

        public static Guid ReadGuid(SQLiteDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? Guid.Empty : Guid.Parse(reader.GetString(index));
        }

        public static SourceTypeId SourceId(SQLiteDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? SourceTypeId.Empty : new SourceTypeId(ReadGuid(reader, index));
        }

        public static DateTime? Date(SQLiteDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? (DateTime?)null : DataStoreSQLite.ParseDate(reader.GetString(index));
        }

        public static SourceRecord Source(SQLiteDataReader r)
        {
            return new SourceRecord(
                SourceId(r, 0),
                SourceId(r, 1),
                SourceId(r, 2),
                (SourceType)r.GetInt32(3),
                String(r, 4),
                String(r, 5),
                String(r, 6),
                String(r, 7),
                String(r, 8),
                String(r, 9));
        }

        public static ScanRecord Scan(SQLiteDataReader r)
        {
            return new ScanRecord(
                new ScanTypeId(ReadGuid(r, 0)),
                ReadGuid(r, 1),
                ReadGuid(r, 2),
                Date(r, 3) ?? DateTime.MinValue,
                Date(r, 4),
                (ScanStatus)r.GetInt32(5),
                String(r, 6),
                ReadGuid(r, 7));
        }

        public static CaseInfoRecord Case(SQLiteDataReader r)
        {
            return new CaseInfoRecord(
                ReadGuid(r, 0),
                String(r, 1),
                String(r, 2),
                Date(r, 3) ?? DateTime.MinValue,
                ReadGuid(r, 4),
                Date(r, 5),
                r.IsDBNull(6) ? (Guid?)null : ReadGuid(r, 6),
                r.GetInt32(7) != 0);
        }

        public static SourceEvidenceRecord Evidence(SQLiteDataReader r)
        {
            return new SourceEvidenceRecord(
                ReadGuid(r, 0),
                SourceId(r, 1),
                String(r, 2),
                String(r, 3),
                (SearchingMode)r.GetInt32(4));
        }
    }
}
