// Stand-in for Zaldaro.Jobs.CaseTextIndexJobFactory, from an assembly that cannot be had here.
// Makes the indexing jobs (full content indexing, full-text-search indexing): each rebuilds a CaseTextIndex of its
// own name in the case folder. The job's arguments (case managers, scans) are not needed to read the case's text.
using System;
using Zaldaro.Model.Case;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs
{
    public class CaseTextIndexJobFactory : IJobFactory
    {
        private readonly string _indexName;

        public CaseTextIndexJobFactory(IJobTypeKey jobTypeKey, string indexName)
        {
            JobTypeKey = jobTypeKey ?? throw new ArgumentNullException(nameof(jobTypeKey));
            _indexName = string.IsNullOrEmpty(indexName) ? throw new ArgumentException("An index name is needed.", nameof(indexName)) : indexName;
        }

        /// <summary>The full content indexing job: Index/FullIndex.db.</summary>
        public static CaseTextIndexJobFactory FullIndexing()
        {
            return new CaseTextIndexJobFactory(new FullIndexingJobKey(), "FullIndex");
        }

        /// <summary>The full-text-search indexing job: Index/FullTextSearch.db.</summary>
        public static CaseTextIndexJobFactory FullTextSearch()
        {
            return new CaseTextIndexJobFactory(new FullTextSearchJobKey(), "FullTextSearch");
        }

        public IJobTypeKey JobTypeKey { get; }

        public bool TryCreate(IUserInfo user, IJobId jobId, out IJob job, IJobParameters args)
        {
            job = new CaseTextIndexJob(jobId, _indexName);
            return true;
        }
    }
}
