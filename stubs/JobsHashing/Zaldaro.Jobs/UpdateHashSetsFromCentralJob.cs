// Stand-in for Zaldaro.Jobs.UpdateHashSetsFromCentralJob, from an assembly that cannot be had here.
// Replaces each requested hash set of the local hash-list database with the central database's copy. Both files are
// upgraded to the current schema first. A requested set that the central database lacks is listed in MissingHashSets
// and makes the job fail; the sets that were found are still copied.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Jobs
{
    public class UpdateHashSetsFromCentralJob : IJob
    {
        private readonly string _centralDatabasePath;
        private readonly string _localDatabasePath;
        private readonly IReadOnlyList<Guid> _hashSetIds;

        public UpdateHashSetsFromCentralJob(IJobId jobId, string centralDatabasePath, string localDatabasePath, IReadOnlyList<Guid> hashSetIds)
        {
            JobId = jobId ?? throw new ArgumentNullException(nameof(jobId));
            _centralDatabasePath = centralDatabasePath;
            _localDatabasePath = localDatabasePath;
            _hashSetIds = hashSetIds ?? throw new ArgumentNullException(nameof(hashSetIds));
        }

        public IJobId JobId { get; }

        /// <summary>The hash sets copied by the last run.</summary>
        public IList<Guid> UpdatedHashSets { get; } = new List<Guid>();

        /// <summary>The requested hash sets the central database did not have.</summary>
        public IList<Guid> MissingHashSets { get; } = new List<Guid>();

        public Task<JobActionStatus> Run(string casePath, CancellationToken cancellationToken)
        {
            UpdatedHashSets.Clear();
            MissingHashSets.Clear();
            if (!File.Exists(_centralDatabasePath))
            {
                throw new FileNotFoundException("The central hash-list database was not found.", _centralDatabasePath);
            }

            using (var central = new HashListDbManager(new HashListDbManagerConfiguration(_centralDatabasePath)))
            using (var local = new HashListDbManager(new HashListDbManagerConfiguration(_localDatabasePath)))
            {
                central.UpgradeDatabaseToCurrentVersion();
                local.UpgradeDatabaseToCurrentVersion();
                var centralSets = central.GetHashSets().ToDictionary(h => h.Id);
                foreach (var id in _hashSetIds.Distinct())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (!centralSets.TryGetValue(id, out var hashset))
                    {
                        MissingHashSets.Add(id);
                        continue;
                    }

                    local.RemoveHashSet(id);
                    local.AddHashSet(hashset);
                    local.AddHashes(id, central.GetHashes(id));
                    UpdatedHashSets.Add(id);
                }
            }

            return Task.FromResult(MissingHashSets.Count == 0 ? JobActionStatus.Completed : JobActionStatus.Failed);
        }
    }
}
