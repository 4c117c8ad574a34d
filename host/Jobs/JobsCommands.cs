using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zaldaro.Engine.Common.Jobs;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Host.CaseStore;
using Zaldaro.Engine.Host.Searching;
using Zaldaro.Jobs;
using Zaldaro.Manager;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Engine.Host.Jobs
{
    /// <summary>
    /// Commands of the case jobs, hash sets and media.
    /// </summary>
    public sealed partial class JobsCommands : ICommandGroup
    {
        /// <summary>
        /// Job attributes printed for each recorded job by both the queue and case-job commands.
        /// </summary>
        private static readonly string[] IndexAttributes = { "IndexPath", "Entries", "SourcesUpdated", "Error" };

        private readonly IJobQueueManager _jobQueueManager;
        private readonly ICaseQuerierFactory _caseQuerierFactory;
        private readonly IAttachmentConfigurationFactory _attachmentConfigurationFactory;
        private readonly Func<CaseSession> _sessions;
        private readonly SearchRigFactory _rigs;
        private readonly HunterSearchManagerFactory _hunterSearchManagerFactory;
        private readonly SearchInfoInitializer _searchInfoInitializer;
        private readonly IFileFolderSearchDefinitionFactory _folderDefinitionFactory;

        public JobsCommands(IJobQueueManager jobQueueManager, ICaseQuerierFactory caseQuerierFactory, IAttachmentConfigurationFactory attachmentConfigurationFactory,
            Func<CaseSession> sessions, SearchRigFactory rigs, HunterSearchManagerFactory hunterSearchManagerFactory, SearchInfoInitializer searchInfoInitializer,
            IFileFolderSearchDefinitionFactory folderDefinitionFactory)
        {
            _sessions = sessions;
            _rigs = rigs;
            _hunterSearchManagerFactory = hunterSearchManagerFactory;
            _searchInfoInitializer = searchInfoInitializer;
            _folderDefinitionFactory = folderDefinitionFactory;
            _jobQueueManager = jobQueueManager;
            _caseQuerierFactory = caseQuerierFactory;
            _attachmentConfigurationFactory = attachmentConfigurationFactory;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            table["jobs-queue"] = new Command("<case folder>... (queues a full-indexing job per case, then starts the queue twice)", 1, QueueJobs);
            table["case-job"] = new Command("<case folder> full-index|full-text|source-location [new source path]", 2, CaseJob);
            AddWrapperCommands(table);
            AddHashCommands(table);
            AddPictureCommands(table);
        }

        /// <summary>Queues one full-indexing job per case under its examiner, starts the queue twice, and prints each case's job result and recorded jobs.</summary>
        private int QueueJobs(string[] args, TextWriter output)
        {
            // One key serves every case; each case's job result is later looked up by this key and
            // the case folder.
            var key = new FullIndexingJobKey();
            foreach (var caseFolder in args)
            {
                // The case must exist before the querier is created for it.
                JobsCase.EnsureCase(_sessions, caseFolder, output);
                var querier = _caseQuerierFactory.Create(caseFolder);
                // Blocks on the query. First throws when the case has no active user, and by then
                // the earlier cases are already queued.
                var (manager, user) = querier.TryQuery((m, t) => (m, m.User.GetActive().First())).Result.Value;
                _jobQueueManager.EnqueueJob(key, caseFolder, user, new GenericJobParameters(manager));
            }
            output.WriteLine($"queued {args.Length} job(s) of type {key.Id}");

            // The queue is started twice with the same key, so the second line shows each case's
            // result after a repeated start.
            for (var run = 1; run <= 2; run++)
            {
                try
                {
                    // Wait wraps a failure in an AggregateException. It is caught so the results
                    // of this run are still printed and the second run still happens.
                    _jobQueueManager.StartJobs(key).Wait();
                }
                catch (AggregateException ex)
                {
                    output.WriteLine($"error: {ex.InnerException?.GetType().Name}: {ex.InnerException?.Message}");
                }
                output.WriteLine($"start {run}: " + string.Join(", ", args.Select(c => $"{c} {_jobQueueManager.GetJobResult(key, c)}")));
            }

            // Exit 0 only when the jobs recorded across all cases total one per case.
            var recorded = args.Sum(c => JobsCase.PrintJobs(_caseQuerierFactory, c, key.Id, IndexAttributes, output));
            return recorded == args.Length ? 0 : 1;
        }

        /// <summary>Runs one of the case job runners on a case and prints the job's result and what the case store recorded.</summary>
        private int CaseJob(string[] args, TextWriter output)
        {
            var caseFolder = args[0];
            var logger = new WriterLogger(output);
            JobsCase.EnsureCase(_sessions, caseFolder, output);
            IJobTypeKey key;
            // Every branch that falls through sets the key that the result lookup below uses.
            switch (args[1])
            {
                case "full-index":
                    key = new FullIndexingJobKey();
                    new FullIndexingJobRunner(_attachmentConfigurationFactory, logger).RunJob(_caseQuerierFactory, _jobQueueManager, key, caseFolder);
                    break;
                case "full-text":
                    key = new FullTextSearchJobKey();
                    new FullTextSearchJobRunner(_attachmentConfigurationFactory, logger).RunJob(_caseQuerierFactory, _jobQueueManager, key, caseFolder);
                    break;
                case "source-location":
                    // Only this job takes the third argument. A missing one returns 2, the same
                    // code as an unknown job name.
                    if (args.Length < 3)
                    {
                        output.WriteLine("error: source-location needs the new source path");
                        return 2;
                    }
                    key = new SourceLocationUpdateJobKey();
                    // This runner returns a task that is waited on, so its job has ended before
                    // the result is read. A failure escapes as an AggregateException.
                    new SourceLocationUpdateJobRunner(caseFolder, logger).RunJob(_caseQuerierFactory, _jobQueueManager, key, args[2]).Wait();
                    break;
                default:
                    output.WriteLine("error: unknown job " + args[1]);
                    return 2;
            }

            var status = _jobQueueManager.GetJobResult(key, caseFolder);
            output.WriteLine($"{args[1]}: {status}");
            JobsCase.PrintJobs(_caseQuerierFactory, caseFolder, key.Id, IndexAttributes, output);
            // Exit 0 only for a Completed status; any other status gives 1.
            return status == Zaldaro.Model.Case.Jobs.JobActionStatus.Completed ? 0 : 1;
        }
    }
}
