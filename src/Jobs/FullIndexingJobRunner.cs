/*
 * Queues and runs one job of a given type for a case, and blocks the calling thread until that job
 * has run. RunJob first opens a querier on the case path, reads the case records and takes the
 * first one. It then opens a second querier bound to that case and its attachment configuration.
 * Inside that querier's query it picks the first active user, enqueues the job on the queue
 * manager and starts every job queued under the key. Failures in the enqueue-and-run part are
 * logged rather than thrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Jobs;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Engine.Common.Jobs
{
    public sealed class FullIndexingJobRunner
    {
        private readonly IAttachmentConfigurationFactory _attachmentConfigurationFactory;
        private readonly ILogger _logger;

        public FullIndexingJobRunner(IAttachmentConfigurationFactory attachmentConfigurationFactory, ILogger logger)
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
            Contract.RequireNotNullOrEmpty(casePath, "casePath");

            // The case lookup sits outside the try block, so an error here reaches the caller
            // instead of being logged. When the case has no records, FirstOrDefault gives the
            // default value, and that value is passed on to the second querier.
            var caseQuerier = caseQuerierFactory.Create(casePath);
            var task = caseQuerier.TryQuery(
                (manager, token) =>
                {
                    return manager.Case.GetAll();
                });
            task.Wait();
            var caseInfo = task.Result.Value.FirstOrDefault();

            var ciCaseQuerier = caseQuerierFactory.Create(casePath, caseInfo,
                _attachmentConfigurationFactory.Create(casePath));
            try
            {
                // The async lambda makes the query's value a Task. The first Wait only covers the
                // query handing that task back; the second Wait blocks until StartJobs has run the
                // queued jobs.
                var ciQuerierTask = ciCaseQuerier.TryQuery(
                    async (manager, token) =>
                    {
                        // First needs at least one active user to exist.
                        var user = manager.User.GetActive().First();
                        var jobParameters = new GenericJobParameters(manager);
                        jobQueueManager.EnqueueJob(jobKey, casePath, user, jobParameters);
                        // StartJobs runs every job queued under jobKey, including any that other
                        // callers enqueued earlier, not only the one just added.
                        await jobQueueManager.StartJobs(jobKey).ConfigureAwait(continueOnCapturedContext: false);
                    });
                ciQuerierTask.Wait();
                ciQuerierTask.Result.Value.Wait();
            }
            catch (OperationCanceledException ex)
            {
                _logger.Debug("The indexing job was cancelled", ex);
            }
            catch (Exception ex)
            {
                // RunJob returns normally after logging, so a caller cannot tell a failed run from
                // a finished one through exceptions.
                _logger.Error("there was an error while trying to run the indexing job", ex);
            }
        }

    }
}
