// Stand-in for Zaldaro.Jobs.CaseTextIndexJob, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Jobs
{
    public class CaseTextIndexJob : IJob, IJobAttributes
    {
        private readonly string _indexName;

        public CaseTextIndexJob(IJobId jobId, string indexName)
        {
            JobId = jobId ?? throw new ArgumentNullException(nameof(jobId));
            _indexName = indexName;
        }

        public IJobId JobId { get; }

        /// <summary>The index the last run built.</summary>
        public CaseTextIndex Index { get; private set; }

        /// <summary>The number of index entries the last run wrote.</summary>
        public long Entries { get; private set; }

        public IReadOnlyDictionary<string, string> Attributes => Index == null
            ? new Dictionary<string, string>()
            : new Dictionary<string, string> { ["IndexPath"] = Index.IndexPath, ["Entries"] = Entries.ToString(System.Globalization.CultureInfo.InvariantCulture) };

        public Task<JobActionStatus> Run(string casePath, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                Index = new CaseTextIndex(casePath, _indexName);
                Entries = Index.Build(cancellationToken);
                return JobActionStatus.Completed;
            }, cancellationToken);
        }
    }
}
