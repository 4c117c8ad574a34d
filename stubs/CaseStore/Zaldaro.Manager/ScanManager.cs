// Stand-in for Zaldaro.Manager.ScanManager, from an assembly that cannot be had here.
// Scans and their attributes, in SQLite.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class ScanManager : IScanManager
    {
        private readonly DataStoreSQLite _store;

        public ScanManager(DataStoreSQLite store)
        {
            _store = store;
        }

        public IScan CreateScan(ICaseInfo caseInfo, IProductConfig productConfig, string name, DateTime start, ScanStatus status, IUserInfo scannedBy)
        {
            if (caseInfo == null)
            {
                throw new ArgumentNullException(nameof(caseInfo));
            }
            var scanId = _store.TypeIdFactory.Create<ScanTypeId>(Guid.NewGuid());
            _store.Execute(
                "INSERT INTO scan (scan_id, case_info_id, product_config_id, start_time, status, name, scanned_by) VALUES (@id, @case, @product, @start, @status, @name, @by)",
                ("@id", Text(scanId)),
                ("@case", Text(caseInfo.CaseInfoId)),
                ("@product", Text(productConfig?.ProductConfigId ?? Guid.Empty)),
                ("@start", Text(start)),
                ("@status", (int)status),
                ("@name", name),
                ("@by", Text(scannedBy?.UserInfoId ?? Guid.Empty)));
            return Get(scanId);
        }

        public IScan StartScan(IScan scan, DateTime start)
        {
            Update(scan, "UPDATE scan SET start_time = @time, end_time = NULL, status = @status WHERE scan_id = @id", start, ScanStatus.InProgress);
            return Get(scan.ScanId) ?? scan;
        }

        public IScan EndScanWithStatus(IScan scan, DateTime end, ScanStatus status)
        {
            Update(scan, "UPDATE scan SET end_time = @time, status = @status WHERE scan_id = @id", end, status);
            return Get(scan.ScanId) ?? scan;
        }

        public IEnumerable<IScan> GetScansForCase(ICaseInfo caseInfo)
        {
            if (caseInfo == null)
            {
                return Enumerable.Empty<IScan>();
            }
            return _store.Query(
                "SELECT " + RecordReader.ScanColumns + " FROM scan WHERE case_info_id = @case ORDER BY start_time, rowid",
                RecordReader.Scan,
                ("@case", Text(caseInfo.CaseInfoId)));
        }

        public IEnumerable<IScan> GetAllScansForEvidence(ISourceEvidence sourceEvidence)
        {
            if (sourceEvidence == null)
            {
                return Enumerable.Empty<IScan>();
            }
            return _store.Query(
                "SELECT " + string.Join(", ", RecordReader.ScanColumns.Split(',').Select(c => "s." + c.Trim())) +
                " FROM scan s JOIN scan_evidence e ON e.scan_id = s.scan_id WHERE e.source_evidence_id = @evidence ORDER BY s.start_time, s.rowid",
                RecordReader.Scan,
                ("@evidence", Text(sourceEvidence.SourceEvidenceId)));
        }

        public void AddScanAttribute(IScan scan, string name, string value)
        {
            if (scan == null)
            {
                throw new ArgumentNullException(nameof(scan));
            }
            _store.Execute(
                "INSERT OR REPLACE INTO scan_attribute (scan_id, name, value) VALUES (@scan, @name, @value)",
                ("@scan", Text(scan.ScanId)), ("@name", name), ("@value", value));
        }

        public IScanAttribute GetScanAttribute(IScan scan, string name)
        {
            if (scan == null)
            {
                throw new ArgumentNullException(nameof(scan));
            }
            return _store.Query(
                "SELECT value FROM scan_attribute WHERE scan_id = @scan AND name = @name",
                r => (IScanAttribute)new ScanAttributeRecord(scan.ScanId, name, RecordReader.String(r, 0)),
                ("@scan", Text(scan.ScanId)), ("@name", name)).FirstOrDefault();
        }

        public void UpdateScanAttribute(IScanAttribute attribute, string value)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException(nameof(attribute));
            }
            _store.Execute(
                "UPDATE scan_attribute SET value = @value WHERE scan_id = @scan AND name = @name",
                ("@scan", Text(attribute.ScanId)), ("@name", attribute.Name), ("@value", value));
        }

        private void Update(IScan scan, string sql, DateTime time, ScanStatus status)
        {
            if (scan == null)
            {
                throw new ArgumentNullException(nameof(scan));
            }
            _store.Execute(sql, ("@id", Text(scan.ScanId)), ("@time", Text(time)), ("@status", (int)status));
        }

        private IScan Get(ScanTypeId scanId)
        {
            return _store.Query("SELECT " + RecordReader.ScanColumns + " FROM scan WHERE scan_id = @id", RecordReader.Scan, ("@id", Text(scanId))).FirstOrDefault();
        }
    }
}
