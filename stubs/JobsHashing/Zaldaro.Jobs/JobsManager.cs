// Stand-in for Zaldaro.Jobs.JobsManager, from an assembly that cannot be had here.
// Runs registered jobs in process, one factory per job type, and keeps each job type's last status per case folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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

            SetStatus(jobTypeKey, casePath, JobActionStatus.Running);
            try
            {
                var status = await job.Run(casePath, _cancellationToken).ConfigureAwait(false);
                SetStatus(jobTypeKey, casePath, status);
            }
            catch (OperationCanceledException)
            {
                SetStatus(jobTypeKey, casePath, JobActionStatus.Cancelled);
                throw;
            }
            catch (Exception)
            {
                SetStatus(jobTypeKey, casePath, JobActionStatus.Failed);
                throw;
            }
        }

        public bool TryGetJobActionStatus(IJobTypeKey jobTypeKey, string casePath, out JobActionStatus status)
        {
            return _statuses.TryGetValue(StatusKey(jobTypeKey, casePath), out status);
        }

        private void SetStatus(IJobTypeKey jobTypeKey, string casePath, JobActionStatus status)
        {
            _statuses[StatusKey(jobTypeKey, casePath)] = status;
            StatusChanged?.Invoke(this, new JobStatusChangedEventArgs(jobTypeKey, casePath, status));
        }

        private static string StatusKey(IJobTypeKey jobTypeKey, string casePath)
        {
            var path = string.IsNullOrEmpty(casePath) ? string.Empty : Path.GetFullPath(casePath).TrimEnd(Path.DirectorySeparatorChar);
            return jobTypeKey.Id.ToString("N") + "|" + path;
        }
    }
}
