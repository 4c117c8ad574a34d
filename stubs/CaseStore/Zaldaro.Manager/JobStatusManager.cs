// Stand-in for Zaldaro.Manager.JobStatusManager, from an assembly that cannot be had here.
// The case jobs recorded in the case store: each job's type, scan, status and named attributes, in SQLite
// (tables case_job and case_job_attribute, made when the manager is first used).
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case.Jobs;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class JobStatusManager : IJobStatusManager
    {
        private readonly DataStoreSQLite _store;

        public JobStatusManager(DataStoreSQLite store)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _store.Execute("CREATE TABLE IF NOT EXISTS case_job (job_id TEXT PRIMARY KEY, job_type_key TEXT, scan_id TEXT, status INTEGER)");
            _store.Execute("CREATE TABLE IF NOT EXISTS case_job_attribute (job_id TEXT, name TEXT, value TEXT, PRIMARY KEY (job_id, name))");
        }

        public IJobAttribute GetJobAttribute(Guid jobId, string name)
        {
            return _store.Query(
                "SELECT value FROM case_job_attribute WHERE job_id = @job AND name = @name",
                r => (IJobAttribute)new JobAttribute(jobId, name, RecordReader.String(r, 0)),
                ("@job", Text(jobId)), ("@name", name)).FirstOrDefault();
        }

        public IEnumerable<ICaseJob> GetAllJobsWithJobTypeKey(Guid jobTypeKey)
        {
            return _store.Query(
                "SELECT job_id, scan_id FROM case_job WHERE job_type_key = @key ORDER BY rowid",
                r => (ICaseJob)new CaseJob(RecordReader.ReadGuid(r, 0), new ScanTypeId(RecordReader.ReadGuid(r, 1))),
                ("@key", Text(jobTypeKey)));
        }

        public void SetJobStatus(Guid jobId, Guid jobTypeKey, ScanTypeId scanId, JobActionStatus status)
        {
            _store.Execute(
                "INSERT OR REPLACE INTO case_job (job_id, job_type_key, scan_id, status) VALUES (@job, @key, @scan, @status)",
                ("@job", Text(jobId)), ("@key", Text(jobTypeKey)), ("@scan", Text(scanId)), ("@status", (int)status));
        }

        public JobActionStatus? GetJobStatus(Guid jobId)
        {
            var status = _store.Scalar("SELECT status FROM case_job WHERE job_id = @job", ("@job", Text(jobId)));
            return status == null ? (JobActionStatus?)null : (JobActionStatus)Convert.ToInt32(status);
        }

        public void SetJobAttribute(Guid jobId, string name, string value)
        {
            _store.Execute(
                "INSERT OR REPLACE INTO case_job_attribute (job_id, name, value) VALUES (@job, @name, @value)",
                ("@job", Text(jobId)), ("@name", name), ("@value", value));
        }

        private sealed class JobAttribute : IJobAttribute
        {
            public JobAttribute(Guid jobId, string name, string value)
            {
                JobId = jobId;
                Name = name;
                Value = value;
            }

            public Guid JobId { get; }

            public string Name { get; }

            public string Value { get; }
        }
    }
}
