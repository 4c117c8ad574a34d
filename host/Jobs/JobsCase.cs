using System;
using System.IO;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Host.CaseStore;
using Zaldaro.Manager;

namespace Zaldaro.Engine.Host.Jobs
{
    /// <summary>
    /// A small case for the job commands, made the way the engine makes one (CaseSession: the case writer factory
    /// and its NcfCaseGenerator write the examiner, case, product and scan; the case writer's source writer the root
    /// source and evidence of the case's evidence folder), in the case folder's Case.mfdb. An existing case database
    /// is kept.
    /// </summary>
    internal static class JobsCase
    {
        public static bool EnsureCase(Func<CaseSession> sessions, string caseFolder, TextWriter output)
        {
            var databasePath = Path.Combine(caseFolder, CaseQuerierFactory.CaseDatabaseName);
            if (File.Exists(databasePath))
            {
                return false;
            }

            var evidenceFolder = Path.GetFullPath(Path.Combine(caseFolder, "evidence"));
            Directory.CreateDirectory(evidenceFolder);
            using (var session = sessions())
            {
                var factory = session.Open(caseFolder, "1", "examiner");
                using (var writer = factory.Create())
                {
                    writer.StartScan(DateTime.Now);
                    var searchInfo = CaseSession.FolderSearch(evidenceFolder, "1", out var fileSystem);
                    var searchDef = new SearchDefinition { LocationInfo = CaseSession.FolderLocation(fileSystem, evidenceFolder) };
                    writer.SourceWriter.CreateRootSource(searchInfo, searchDef, searchDef.LocationInfo);
                    writer.CompleteScan(DateTime.Now, ScanStatus.ExitCodeSucceeded, out _);
                    var user = writer.ManagerProvider.User.GetUserById(writer.Scan.ScannedBy);
                    output.WriteLine($"made case {databasePath}: case {writer.CaseInfo.CaseInfoId}, user {user?.Name}, scan {writer.Scan.ScanId.Value}, evidence at {evidenceFolder}");
                }

                factory.Finish();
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
