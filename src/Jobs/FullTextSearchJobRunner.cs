/*
 * Queues and runs a job of a given type for a case, passing it the case's scans, and blocks until
 * the job has run. RunJob reuses one querier on the case path for three queries in order. The
 * first reads the case records, the second reads the scans of the first case, and the third picks
 * the first active user, enqueues the job with the scans, manager and path, and starts all jobs
 * under the key. Errors from the first two queries reach the caller; errors while enqueuing or
 * running are logged instead.
 */
using Zaldaro.Utilities.Future;
using Zaldaro.Jobs;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Model.JobKeys;
using System;
using System.Linq;
using System.Threading.Tasks;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Contracts;

namespace Zaldaro.Engine.Common.Jobs
{
    public class FullTextSearchJobRunner
    {
        private readonly IAttachmentConfigurationFactory _attachmentConfigurationFactory;
        private readonly ILogger _logger;

        public FullTextSearchJobRunner(IAttachmentConfigurationFactory attachmentConfigurationFactory, ILogger logger)
        {
            Contract.RequireNotNull(attachmentConfigurationFactory, "attachmentConfigurationFactory");
            Contract.RequireNotNull(logger, "logger");
            _attachmentConfigurationFactory = attachmentConfigurationFactory;
            _logger = logger;
        }

        public void RunJob(ICaseQuerierFactory caseQuerierFactory, IJobQueueManager jobQueueManager, IJobTypeKey jobKey, string casePath)
        {
            Contract.RequireNotNull(caseQuerierFactory, "caseQuerierFactory");
            Contract.RequireNotNull(jobQueueManager, "jobQueueManager");
            Contract.RequireNotNull(jobKey, "jobKey");

            var caseQuerier = caseQuerierFactory.Create(casePath);
            var caseInfoTask = caseQuerier.TryQuery((manager, token) => manager.Case.GetAll());
            caseInfoTask.Wait();
            // If there are no case records, FirstOrDefault gives the default value, and the scan
            // lookup receives that value.
            var caseInfoResult = caseInfoTask.Result.Value.FirstOrDefault();

            // The scans are fetched before the job query so that the job parameters can carry
            // them.
            var scanTask = caseQuerier.TryQuery((manager, token) => manager.Scan.GetScansForCase(caseInfoResult));
            scanTask.Wait();
            var scans = scanTask.Result.Value;

            try
            {
                var task = caseQuerier.TryQuery(async (manager, token) =>
                {
                    var user = manager.User.GetActive().First();
                    // Unlike the full indexing runner, these parameters also carry the scans and
                    // the case path.
                    var jobParameters = new GenericJobParameters(scans, manager, casePath);
                    jobQueueManager.EnqueueJob(jobKey, casePath, user, jobParameters);
                    await jobQueueManager.StartJobs(jobKey).ConfigureAwait(continueOnCapturedContext: false);
                });
                // The first Wait covers the query returning the async lambda's task; the second
                // Wait blocks until StartJobs finishes.
                task.Wait();
                task.Result.Value.Wait();
            }
            catch (OperationCanceledException ex)
            {
                _logger.Debug("The full text search indexing job was cancelled", ex);
            }
            catch (Exception ex)
            {
                _logger.Error("there was an error while trying to run the full text search indexing job", ex);
            }
        }
    }
}
