// Stand-in for Zaldaro.Manager.ManagerFactory, from an assembly that cannot be had here.
// Makes the managers of a case store.
using System;
using Zaldaro.Data.SQLite;
using Zaldaro.Manager.Behaviours;

namespace Zaldaro.Manager
{
    public class ManagerFactory
    {
        public ManagerFactory(ApplicationBehaviourProvider behaviourProvider)
        {
            BehaviourProvider = behaviourProvider ?? throw new ArgumentNullException(nameof(behaviourProvider));
        }

        public ApplicationBehaviourProvider BehaviourProvider { get; }

        internal ICaseManager CreateCaseManager(DataStoreSQLite store) => new CaseManager(store);

        internal IScanManager CreateScanManager(DataStoreSQLite store) => new ScanManager(store);

        internal ISourceManager CreateSourceManager(DataStoreSQLite store) => new SourceManager(store);

        internal ITagManager CreateTagManager(DataStoreSQLite store) => new TagManager(store);

        internal IProductManager CreateProductManager(DataStoreSQLite store) => new ProductManager(store);

        internal IUserManager CreateUserManager(DataStoreSQLite store) => new UserManager(store);

        internal IHitManager CreateHitManager(DataStoreSQLite store) => new HitManager(store);

        internal IArtifactDefinitionManager CreateArtifactDefinitionManager(DataStoreSQLite store) => new ArtifactDefinitionManager(store);

        internal IKeywordSearchTermManager CreateKeywordSearchTermManager(DataStoreSQLite store) => new KeywordSearchTermManager(store);

        internal ISourceExceptionManager CreateSourceExceptionManager(DataStoreSQLite store) => new SourceExceptionManager(store);

        internal IMediaCategoryManager CreateMediaCategoryManager(DataStoreSQLite store) => new MediaCategoryManager(store);

        internal IJobStatusManager CreateJobStatusManager(DataStoreSQLite store) => new JobStatusManager(store);
    }
}
