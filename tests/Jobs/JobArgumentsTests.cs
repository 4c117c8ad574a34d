using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Impl;
using Zaldaro.Data;
using Zaldaro.Data.SQLite;
using Zaldaro.Engine.Common.PostProcessing;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Manager.Behaviours;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Engine.Common.Tests.Jobs
{
    public class JobArgumentsTests
    {
        [Fact]
        public void JobArgumentsRecordedInACaseStoreWithSeveralCasesAreReadOnce()
        {
            using (var temp = new TempFolder())
            {
                var jobTypeKey = Guid.NewGuid();
                var typeIdFactory = TypeIdFactory.CreateDefaultInstance();
                using (var store = new DataStoreSQLite(typeIdFactory, new NcfRevisionManager(NcfRevisions.Ief3NcfRevisionArray), temp.Combine(CaseQuerierFactory.CaseDatabaseName), null, false))
                {
                    var managers = new ManagerProvider(typeIdFactory, store, null, DataStoreUsageHint.Review, new ManagerFactory(ApplicationBehaviourProvider.Empty));
                    var user = managers.User.CreateUserInfo(Guid.NewGuid(), managers.User.CreateUser(Guid.NewGuid()), "examiner");
                    var first = managers.Case.CreateCase(Guid.NewGuid(), "first", "1", DateTime.UtcNow, user);
                    managers.Case.CreateCase(Guid.NewGuid(), "second", "2", DateTime.UtcNow, user);
                    var scan = managers.Scan.CreateScan(first, null, "scan", DateTime.UtcNow, ScanStatus.ExitCodeSucceeded, user);
                    managers.Scan.AddScanAttribute(scan, "ScanDef",
                        "{\"SearchDefinitions\":[{\"$type\":\"Zaldaro.Engine.Common.SearchDefinitions.SearchDefinition, Zaldaro.Engine.Common\",\"Guid\":\"definition-1\"}]}");
                    var jobId = Guid.NewGuid();
                    managers.JobStatusManager.SetJobStatus(jobId, jobTypeKey, scan.ScanId, JobActionStatus.Completed);
                    managers.JobStatusManager.SetJobAttribute(jobId, "jobParams", "{\"classifier\":\"faces\"}");
                    managers.JobStatusManager.SetJobAttribute(jobId, "jobVersion", "2");
                }

                var helper = new PostProcessingHelper(new CaseQuerierFactory(), null, temp.Path, Path.GetTempPath(),
                    new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }, Logger.Null);
                var arguments = helper.GetClassifiersByJobType(jobTypeKey, "definition-1").Result.ToList();

                var single = Assert.Single(arguments);
                Assert.Equal(2, single.JobVersion);
                Assert.Equal("{\"classifier\":\"faces\"}", single.SerializedArgs);
            }
        }
    }
}
