// Stand-in for Zaldaro.Manager.CaseQuerierFactory, from an assembly that cannot be had here.
// Opens the case database "Case.mfdb" of a case folder (or a database file given directly).
using System;
using System.IO;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Impl;
using Zaldaro.Data.SQLite;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public class CaseQuerierFactory : ICaseQuerierFactory
    {
        public const string CaseDatabaseName = "Case.mfdb";

        public ICaseQuerier Create(string casePath)
        {
            return Create(casePath, null, null);
        }

        public ICaseQuerier Create(string casePath, ICaseInfo caseInfo, ICaseAttachmentManagerConfiguration attachmentConfiguration)
        {
            if (string.IsNullOrEmpty(casePath))
            {
                throw new ArgumentException("A case path is needed.", nameof(casePath));
            }
            var databasePath = File.Exists(casePath) ? casePath : Path.Combine(casePath, CaseDatabaseName);
            if (!File.Exists(databasePath))
            {
                throw new FileNotFoundException("No case database at " + databasePath, databasePath);
            }

            var typeIdFactory = TypeIdFactory.CreateDefaultInstance();
            var store = new DataStoreSQLite(typeIdFactory, new NcfRevisionManager(NcfRevisions.Ief3NcfRevisionArray), databasePath, null, false);
            var provider = new ManagerProvider(typeIdFactory, store, null, Data.DataStoreUsageHint.Review, new ManagerFactory(Behaviours.ApplicationBehaviourProvider.Empty));
            return new CaseQuerier(store, provider, caseInfo, attachmentConfiguration);
        }
    }
}
