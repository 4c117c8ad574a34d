// Stand-in for Zaldaro.Jobs.JobsManager, from an assembly that cannot be had here.
// Runs registered jobs in process, one factory per job type, and keeps each job type's last status per case folder.
// When the job's parameters hold the case's managers, the job, its status and its attributes are kept in the case store.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Jobs;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs
{
    public class JobsManager : IJobsManager
    {
        private readonly Dictionary<Guid, IJobFactory> _factories;
        private readonly ConcurrentDictionary<string, JobActionStatus> _statuses =
            new ConcurrentDictionary<string, JobActionStatus>(StringComparer.OrdinalIgnoreCase);
        private readonly CancellationToken _cancellationToken;

        public JobsManager(IEnumerable<IJobFactory> factories)
            : this(factories, CancellationToken.None)
        {
        }

        public JobsManager(IEnumerable<IJobFactory> factories, CancellationToken cancellationToken)
        {
            if (factories == null)
            {
                throw new ArgumentNullException(nameof(factories));
            }

            _factories = new Dictionary<Guid, IJobFactory>();
            foreach (var factory in factories)
            {
                _factories[factory.JobTypeKey.Id] = factory;
            }

            _cancellationToken = cancellationToken;
        }

        /// <summary>The job types this manager can run.</summary>
        public IEnumerable<IJobTypeKey> JobTypes => _factories.Values.Select(f => f.JobTypeKey);

        /// <summary>Raised when a job's status changes: the job type, the case folder and the new status.</summary>
        public event EventHandler<JobStatusChangedEventArgs> StatusChanged;

        public void ClearStatus(IJobTypeKey jobTypeKey, string casePath)
        {
            _statuses.TryRemove(StatusKey(jobTypeKey, casePath), out _);
        }

        public async Task StartJob(IJobTypeKey jobTypeKey, string casePath, IUserInfo user, IJobParameters jobParameters)
        {
            if (jobTypeKey == null)
            {
                throw new ArgumentNullException(nameof(jobTypeKey));
            }

            if (!_factories.TryGetValue(jobTypeKey.Id, out var factory))
            {
                throw new InvalidOperationException("No job factory is registered for job type " + jobTypeKey.Id + ".");
            }

            var jobId = JobId.NewId();
            if (!factory.TryCreate(user, jobId, out var job, jobParameters ?? new GenericJobParameters()) || job == null)
            {
                SetStatus(jobTypeKey, casePath, JobActionStatus.Failed);
                throw new InvalidOperationException("The job factory for job type " + jobTypeKey.Id + " could not create a job from the given parameters.");
            }

            var record = CaseRecord.From(jobParameters, jobTypeKey, jobId.Id);
            SetStatus(jobTypeKey, casePath, JobActionStatus.Running, record);
            try
            {
                var status = await job.Run(casePath, _cancellationToken).ConfigureAwait(false);
                if (job is IJobAttributes withAttributes)
                {
                    record?.SetAttributes(withAttributes.Attributes);
                }
                SetStatus(jobTypeKey, casePath, status, record);
            }
            catch (OperationCanceledException)
            {
                SetStatus(jobTypeKey, casePath, JobActionStatus.Cancelled, record);
                throw;
            }
            catch (Exception ex)
            {
                record?.SetAttributes(new Dictionary<string, string> { ["Error"] = ex.Message });
                SetStatus(jobTypeKey, casePath, JobActionStatus.Failed, record);
                throw;
            }
        }

        public bool TryGetJobActionStatus(IJobTypeKey jobTypeKey, string casePath, out JobActionStatus status)
        {
            return _statuses.TryGetValue(StatusKey(jobTypeKey, casePath), out status);
        }

        private void SetStatus(IJobTypeKey jobTypeKey, string casePath, JobActionStatus status, CaseRecord record = null)
        {
            record?.SetStatus(status);
            _statuses[StatusKey(jobTypeKey, casePath)] = status;
            StatusChanged?.Invoke(this, new JobStatusChangedEventArgs(jobTypeKey, casePath, status));
        }

        /// <summary>The job's record in the case store: its managers, type, id and scan (the first scan among the parameters).</summary>
        private sealed class CaseRecord
        {
            private readonly IJobStatusManager _jobs;
            private readonly Guid _jobTypeKey;
            private readonly Guid _jobId;
            private readonly ScanTypeId _scanId;

            private CaseRecord(IJobStatusManager jobs, Guid jobTypeKey, Guid jobId, ScanTypeId scanId)
            {
                _jobs = jobs;
                _jobTypeKey = jobTypeKey;
                _jobId = jobId;
                _scanId = scanId;
            }

            public static CaseRecord From(IJobParameters parameters, IJobTypeKey jobTypeKey, Guid jobId)
            {
                var values = parameters?.Values ?? new object[0];
                var manager = values.OfType<IManagerProvider>().FirstOrDefault();
                if (manager == null)
                {
                    return null;
                }

                var scan = values.OfType<IEnumerable<IScan>>().SelectMany(s => s).FirstOrDefault();
                return new CaseRecord(manager.JobStatusManager, jobTypeKey.Id, jobId, scan?.ScanId ?? ScanTypeId.Empty);
            }

            public void SetStatus(JobActionStatus status)
            {
                _jobs.SetJobStatus(_jobId, _jobTypeKey, _scanId, status);
            }

            public void SetAttributes(IReadOnlyDictionary<string, string> attributes)
            {
                foreach (var attribute in attributes)
                {
                    _jobs.SetJobAttribute(_jobId, attribute.Key, attribute.Value);
                }
            }
        }

        private static string StatusKey(IJobTypeKey jobTypeKey, string casePath)
        {
            var path = string.IsNullOrEmpty(casePath) ? string.Empty : Path.GetFullPath(casePath).TrimEnd(Path.DirectorySeparatorChar);
            return jobTypeKey.Id.ToString("N") + "|" + path;
        }
    }
}
