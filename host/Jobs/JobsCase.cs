using System;
using System.IO;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Impl;
using Zaldaro.Data;
using Zaldaro.Data.SQLite;
using Zaldaro.Manager;
using Zaldaro.Manager.Behaviours;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Host.Jobs
{
    /// <summary>
    /// A small case for the job commands, written with the case store stand-in: one examiner, one case, one scan,
    /// in the case folder's Case.mfdb. An existing case database is kept.
    /// </summary>
    internal static class JobsCase
    {
        public static bool EnsureCase(string caseFolder, TextWriter output)
        {
            var databasePath = Path.Combine(caseFolder, CaseQuerierFactory.CaseDatabaseName);
            if (File.Exists(databasePath))
            {
                return false;
            }

            Directory.CreateDirectory(caseFolder);
            var typeIdFactory = TypeIdFactory.CreateDefaultInstance();
            using (var store = new DataStoreSQLite(typeIdFactory, new NcfRevisionManager(NcfRevisions.Ief3NcfRevisionArray), databasePath, null, false))
            {
                var managers = new ManagerProvider(typeIdFactory, store, null, DataStoreUsageHint.Review, new ManagerFactory(ApplicationBehaviourProvider.Empty));
                var userId = managers.User.CreateUser(Guid.NewGuid());
                var user = managers.User.CreateUserInfo(Guid.NewGuid(), userId, "examiner");
                var caseInfo = managers.Case.CreateCase(Guid.NewGuid(), Path.GetFileName(Path.GetFullPath(caseFolder).TrimEnd(Path.DirectorySeparatorChar)), "1", DateTime.UtcNow, user);
                managers.Case.AddUser(caseInfo, user);
                var product = managers.Product.CreateProduct("Zaldaro.Engine.Host", "1.0");
                var scan = managers.Scan.CreateScan(caseInfo, product, "scan 1", DateTime.UtcNow, ScanStatus.ExitCodeSucceeded, user);
                var evidenceFolder = Path.GetFullPath(Path.Combine(caseFolder, "evidence"));
                var root = managers.Source.AddRootSource(Zaldaro.Axiom.Model.Case.Api.Sources.SourceType.Folder, evidenceFolder, "evidence", evidenceFolder);
                var evidence = managers.Source.CreateSourceEvidence(root, "1", evidenceFolder, SearchingMode.ParseAndCarve, scan, Guid.NewGuid());
                managers.Source.AddToCaseInfo(caseInfo, evidence);
                output.WriteLine($"made case {databasePath}: case {caseInfo.CaseInfoId}, user {user.Name}, scan {scan.ScanId.Value}, evidence at {evidenceFolder}");
            }
            return true;
        }

        /// <summary>Prints the jobs of a type that the case store holds, with their status and attributes.</summary>
        public static int PrintJobs(ICaseQuerierFactory caseQuerierFactory, string caseFolder, Guid jobTypeKey, string[] attributeNames, TextWriter output)
        {
            using (var querier = caseQuerierFactory.Create(caseFolder))
            {
                var lines = querier.TryQuery((manager, token) => manager.JobStatusManager.GetAllJobsWithJobTypeKey(jobTypeKey)
                    .Select(job => $"  job {job.JobId} scan {job.ScanId.Value}: {manager.JobStatusManager.GetJobStatus(job.JobId)}" +
                        string.Concat(attributeNames.Select(name => manager.JobStatusManager.GetJobAttribute(job.JobId, name))
                            .Where(a => a != null).Select(a => $", {a.Name}={a.Value}")))
                    .ToList()).Result.Value;
                var locations = querier.TryQuery((manager, token) => manager.Case.GetAll().SelectMany(c => manager.Source.GetSourceEvidenceByCase(c)).Select(e => e.Location).ToList()).Result.Value;
                output.WriteLine($"{caseFolder}: {lines.Count} job(s) recorded in the case; evidence at {string.Join(", ", locations)}");
                lines.ForEach(output.WriteLine);
                return lines.Count;
            }
        }
    }
}
