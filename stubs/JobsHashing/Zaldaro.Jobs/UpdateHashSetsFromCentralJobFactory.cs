// Stand-in for Zaldaro.Jobs.UpdateHashSetsFromCentralJobFactory, from an assembly that cannot be had here.
// Makes the job that copies the enabled hash sets (the job's argument: their ids) from the central hash-list
// database, a file shared by the examiners, into the local one.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Model.Case;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs
{
    public class UpdateHashSetsFromCentralJobFactory : IJobFactory
    {
        private readonly string _centralDatabasePath;
        private readonly string _localDatabasePath;

        public UpdateHashSetsFromCentralJobFactory(string centralDatabasePath, string localDatabasePath)
        {
            if (string.IsNullOrEmpty(centralDatabasePath))
            {
                throw new ArgumentException("The central hash-list database is needed.", nameof(centralDatabasePath));
            }

            if (string.IsNullOrEmpty(localDatabasePath))
            {
                throw new ArgumentException("The local hash-list database is needed.", nameof(localDatabasePath));
            }

            _centralDatabasePath = centralDatabasePath;
            _localDatabasePath = localDatabasePath;
        }

        public IJobTypeKey JobTypeKey { get; } = new UpdateHashSetsFromCentralJobKey();

        public bool TryCreate(IUserInfo user, IJobId jobId, out IJob job, IJobParameters args)
        {
            var ids = args?.Values.OfType<IEnumerable<Guid>>().FirstOrDefault()?.ToList();
            if (ids == null)
            {
                job = null;
                return false;
            }

            job = new UpdateHashSetsFromCentralJob(jobId, _centralDatabasePath, _localDatabasePath, ids);
            return true;
        }
    }
}
