// Stand-in for Zaldaro.Jobs.SourceLocationUpdateJobFactory, from an assembly that cannot be had here.
// Makes the job that points a case's sources at a new location (arguments: the case managers and the new path).
// The new location is checked; rewriting the source records needs a source-path update of the case store, which it
// does not offer here, so the job then fails with NotSupportedException.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Jobs;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs
{
    public class SourceLocationUpdateJobFactory : IJobFactory
    {
        public IJobTypeKey JobTypeKey { get; } = new SourceLocationUpdateJobKey();

        public bool TryCreate(IUserInfo user, IJobId jobId, out IJob job, IJobParameters args)
        {
            var newSourcePath = args?.Values.OfType<string>().FirstOrDefault();
            if (string.IsNullOrEmpty(newSourcePath))
            {
                job = null;
                return false;
            }

            job = new SourceLocationUpdateJob(jobId, newSourcePath);
            return true;
        }

        private sealed class SourceLocationUpdateJob : IJob
        {
            private readonly string _newSourcePath;

            public SourceLocationUpdateJob(IJobId jobId, string newSourcePath)
            {
                JobId = jobId;
                _newSourcePath = newSourcePath;
            }

            public IJobId JobId { get; }

            public Task<JobActionStatus> Run(string casePath, CancellationToken cancellationToken)
            {
                if (!File.Exists(_newSourcePath) && !Directory.Exists(_newSourcePath))
                {
                    throw new FileNotFoundException("The new source location does not exist.", _newSourcePath);
                }

                throw new NotSupportedException("The case store offers no update of source paths here; the sources of " + casePath + " were not changed.");
            }
        }
    }
}
