// Stand-in for Zaldaro.Jobs.SourceLocationUpdateJobFactory, from an assembly that cannot be had here.
// Makes the job that points a case's sources at a new location (arguments: the case managers and the new path).
// The new location is checked, then every source evidence of the case's cases is pointed at it; the number of
// evidences updated is the job's attribute "SourcesUpdated".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Manager;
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

            job = new SourceLocationUpdateJob(jobId, newSourcePath, args.Values.OfType<IManagerProvider>().FirstOrDefault());
            return true;
        }

        private sealed class SourceLocationUpdateJob : IJob, IJobAttributes
        {
            private readonly string _newSourcePath;
            private readonly IManagerProvider _managers;
            private int _updated;

            public SourceLocationUpdateJob(IJobId jobId, string newSourcePath, IManagerProvider managers)
            {
                JobId = jobId;
                _newSourcePath = newSourcePath;
                _managers = managers;
            }

            public IJobId JobId { get; }

            public IReadOnlyDictionary<string, string> Attributes => new Dictionary<string, string> { ["SourcesUpdated"] = _updated.ToString(System.Globalization.CultureInfo.InvariantCulture) };

            public Task<JobActionStatus> Run(string casePath, CancellationToken cancellationToken)
            {
                if (!File.Exists(_newSourcePath) && !Directory.Exists(_newSourcePath))
                {
                    throw new FileNotFoundException("The new source location does not exist.", _newSourcePath);
                }

                if (_managers == null)
                {
                    throw new ArgumentException("The job needs the case's managers.");
                }

                foreach (var caseInfo in _managers.Case.GetAll().ToList())
                {
                    foreach (var evidence in _managers.Source.GetSourceEvidenceByCase(caseInfo).ToList())
                    {
                        _managers.Source.UpdateSourceEvidence(evidence, evidence.EvidenceNumber, _newSourcePath, evidence.SearchMode);
                        _updated++;
                    }
                }

                return Task.FromResult(JobActionStatus.Completed);
            }
        }
    }
}
