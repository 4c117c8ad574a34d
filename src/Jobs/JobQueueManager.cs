/*
 * Holds jobs per job type until they are started, then passes them to the jobs manager to run.
 * EnqueueJob appends to a per-key list. StartJobs removes a key's whole list and runs its jobs one
 * after another, while StartJob runs a single job straight away after clearing its old status.
 * Both start methods raise an optional status handler's RunningJobs flag on entry and lower it in
 * a finally block. GetJobResult reads back the status the jobs manager keeps for a job type and
 * case path.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zaldaro.Jobs;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Jobs;
using Zaldaro.Model.JobKeys;
using Zaldaro.Utilities.Monads;
using Zaldaro.Contracts;

namespace Zaldaro.Engine.Common.Jobs
{
    public class JobQueueManager : IJobQueueManager
    {
        private readonly object _runningJobsLock = new object();
        private readonly IJobsManager _jobManager;
        /// <summary>
        /// Maps each job type to the jobs queued for it, in enqueue order; a key's entry is removed
        /// as a whole when its jobs are started.
        /// </summary>
        private readonly ConcurrentDictionary<IJobTypeKey, List<RunnableJob>> _jobs;
        /// <summary>
        /// Optional observer that is told whether jobs are running.
        /// </summary>
        private readonly IOptional<IJobQueueStatusHandler> _statusHandler;

        public JobQueueManager(IJobsManager jobManager, IOptional<IJobQueueStatusHandler> statusHandler)
        {
            _jobManager = jobManager;
            _jobs = new ConcurrentDictionary<IJobTypeKey, List<RunnableJob>>();
            _statusHandler = statusHandler;
        }

        public void EnqueueJob(IJobTypeKey jobTypeKey, string casePath, IUserInfo user, IJobParameters jobParameters)
        {
            List<RunnableJob> jobTypes;

            // Get-or-add: if another thread adds a list for the same key between TryGetValue and
            // TryAdd, TryAdd fails and the list already stored is used instead of the new one.
            if (!_jobs.TryGetValue(jobTypeKey, out jobTypes))
            {
                jobTypes = new List<RunnableJob>();
                if(!_jobs.TryAdd(jobTypeKey, jobTypes))
                {
                    jobTypes = _jobs[jobTypeKey];
                }
            }

            jobTypes.Add(new RunnableJob { JobTypeKey = jobTypeKey, CasePath = casePath, User = user, Args = jobParameters });
        }

        public async Task StartJob(IJobTypeKey jobTypeKey, string casePath, IUserInfo user, IJobParameters jobParameters)
        {
            UpdateStatusHandler(true);
            try
            {
                // The stored status is cleared only on this path; StartJobs does not clear it for
                // the queued jobs it starts.
                _jobManager.ClearStatus(jobTypeKey, casePath);
                await _jobManager.StartJob(jobTypeKey, casePath, user, jobParameters);
            }
            finally
            {
                // The flag is lowered even when the job throws.
                UpdateStatusHandler(false);
            }
        }

        public async Task StartJobs(IJobTypeKey jobTypeKey)
        {
            UpdateStatusHandler(true);

            try
            {
                List<RunnableJob> queuedJobs;

                if (!_jobs.TryRemove(jobTypeKey, out queuedJobs))
                {
                    // No jobs were queued for the key; the finally block still lowers the
                    // RunningJobs flag.
                    return;
                }

                // Jobs run one at a time in the order they were queued. This call takes the key's
                // jobs off the queue, so a later call runs only jobs queued after it.
                foreach (var job in queuedJobs)
                {
                    // An exception from one job stops the loop, and the jobs after it in the
                    // removed list are not run.
                    await _jobManager.StartJob(job.JobTypeKey, job.CasePath, job.User, job.Args);
                }
            }
            finally
            {
                UpdateStatusHandler(false);
            }
        }

        public JobActionStatus GetJobResult(IJobTypeKey jobTypeKey, string casePath)
        {
            JobActionStatus status;
            // The success flag is ignored, so when no status is found the caller gets whatever the
            // jobs manager wrote to the out value.
            _jobManager.TryGetJobActionStatus(jobTypeKey, casePath, out status);
            return status;
        }

        private void UpdateStatusHandler(bool newState)
        {
            // Sets the flag on the handler when one is present; with no handler nothing happens.
            _statusHandler.WithValue(h => h.RunningJobs = newState);
        }

        /// <summary>
        /// One queued job: the arguments EnqueueJob received, kept until StartJobs passes them to
        /// the jobs manager.
        /// </summary>
        private class RunnableJob
        {
            public IJobTypeKey JobTypeKey { get; set; }

            public string CasePath { get; set; }

            public IUserInfo User { get; set; }

            public IJobParameters Args { get; set; }
        }
    }
}
