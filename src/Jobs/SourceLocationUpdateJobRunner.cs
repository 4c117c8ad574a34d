using System;
using System.Linq;
using System.Threading.Tasks;
using Zaldaro.Jobs;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Model.JobKeys;
using Zaldaro.Utilities.Future;
using Zaldaro.Contracts;

namespace Zaldaro.Engine.Common.Jobs
{
    /// <summary>
    /// Helper class for executing the source location update job
    /// </summary>
    public class SourceLocationUpdateJobRunner
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="casePath">Case file path</param>
        /// <param name="logger">Instance of logger</param>
        public SourceLocationUpdateJobRunner(string casePath, ILogger logger)
        {
            Contract.RequireNotNullOrEmpty(casePath, nameof(casePath));
            Contract.RequireNotNull(logger, nameof(logger));

            _casePath = casePath;
            _logger = logger;
        }

        /// <summary>
        /// Queues the source location update job for the case and runs it.
        /// </summary>
        /// <param name="caseQuerierFactory"></param>
        /// <param name="jobQueueManager"></param>
        /// <param name="jobKey"></param>
        /// <param name="newSourcePath"></param>
        /// <returns></returns>
        public async Task RunJob(ICaseQuerierFactory caseQuerierFactory,
            IJobQueueManager jobQueueManager, IJobTypeKey jobKey, string newSourcePath)
        {
            Contract.RequireNotNull(caseQuerierFactory, nameof(caseQuerierFactory));
            Contract.RequireNotNull(jobQueueManager, nameof(jobQueueManager));
            Contract.RequireNotNull(jobKey, nameof(jobKey));
            Contract.RequireNotNullOrEmpty(newSourcePath, nameof(newSourcePath));

            // The querier is created before the try block, so a failure in Create propagates to
            // the caller instead of being logged.
            var querier = caseQuerierFactory.Create(_casePath);

            try
            {
                // First() throws when the case has no active user. That exception is caught by the
                // general handler below and logged, not rethrown.
                var result = await querier.TryQuery(async (manager, token) =>
                    {
                        //get the first active user
                        var user = manager.User.GetActive().First();

                        //build the parameters for the job
                        var jobParameters = new GenericJobParameters(manager, newSourcePath);

                        //queue the job
                        jobQueueManager.EnqueueJob(jobKey, _casePath, user, jobParameters);

                        //run the job
                        await jobQueueManager.StartJobs(jobKey);
                    }
                );

                //wait for the queued work to finish
                await result.Value;
            }
            catch (OperationCanceledException ex)
            {
                //the query was cancelled (this is ok)
                _logger.Debug("The source location update job was cancelled", ex);
            }
            catch (Exception ex)
            {
                //the query was errored (this is bad)
                _logger.Error("there was an error while trying to run the source location update job", ex);
            }
        }

        private readonly string _casePath;
        private readonly ILogger _logger;
    }
}
