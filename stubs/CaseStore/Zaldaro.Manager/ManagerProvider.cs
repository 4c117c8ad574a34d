// Stand-in for Zaldaro.Manager.ManagerProvider, from an assembly that cannot be had here.
// The managers of one case store, made once each by the manager factory.
using System;
using Zaldaro.Artifacts.Api.Loader;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces;
using Zaldaro.Data;
using Zaldaro.Data.SQLite;
using Zaldaro.Manager.Helpers;
using Zaldaro.Manager.Syncing;

namespace Zaldaro.Manager
{
    public class ManagerProvider : IManagerProvider
    {
        private readonly Lazy<ICaseManager> _case;
        private readonly Lazy<IScanManager> _scan;
        private readonly Lazy<ISourceManager> _source;
        private readonly Lazy<ITagManager> _tag;
        private readonly Lazy<IProductManager> _product;
        private readonly Lazy<IUserManager> _user;
        private readonly Lazy<IHitManager> _hit;
        private readonly Lazy<IArtifactDefinitionManager> _artifact;
        private readonly Lazy<IKeywordSearchTermManager> _keywordSearchTerm;
        private readonly Lazy<ISourceExceptionManager> _sourceException;
        private readonly Lazy<IMediaCategoryManager> _mediaCategory;
        private readonly Lazy<IJobStatusManager> _jobStatus;

        public ManagerProvider(
            ITypeIdFactory typeIdFactory,
            IDataStore dataStore,
            IGlobalDataStore globalDataStore,
            DataStoreUsageHint usageHint,
            ManagerFactory managerFactory,
            IDynamicArtifactLoader dynamicArtifactLoader = null,
            object artifactDefinitionSource = null,
            TagSyncingHelper tagSyncingHelper = null,
            FilteringServiceWrapper filteringService = null)
        {
            TypeIdFactory = typeIdFactory ?? throw new ArgumentNullException(nameof(typeIdFactory));
            var store = dataStore as DataStoreSQLite ?? throw new NotSupportedException("The managers work on a DataStoreSQLite case store.");
            GlobalDataStore = globalDataStore;
            UsageHint = usageHint;
            var factory = managerFactory ?? throw new ArgumentNullException(nameof(managerFactory));
            DynamicArtifactLoader = dynamicArtifactLoader;
            TagSyncingHelper = tagSyncingHelper;
            FilteringService = filteringService;
            DataStore = store;

            _case = new Lazy<ICaseManager>(() => factory.CreateCaseManager(store));
            _scan = new Lazy<IScanManager>(() => factory.CreateScanManager(store));
            _source = new Lazy<ISourceManager>(() => factory.CreateSourceManager(store));
            _tag = new Lazy<ITagManager>(() => factory.CreateTagManager(store));
            _product = new Lazy<IProductManager>(() => factory.CreateProductManager(store));
            _user = new Lazy<IUserManager>(() => factory.CreateUserManager(store));
            _hit = new Lazy<IHitManager>(() => factory.CreateHitManager(store));
            _artifact = new Lazy<IArtifactDefinitionManager>(() => factory.CreateArtifactDefinitionManager(store));
            _keywordSearchTerm = new Lazy<IKeywordSearchTermManager>(() => factory.CreateKeywordSearchTermManager(store));
            _sourceException = new Lazy<ISourceExceptionManager>(() => factory.CreateSourceExceptionManager(store));
            _mediaCategory = new Lazy<IMediaCategoryManager>(() => factory.CreateMediaCategoryManager(store));
            _jobStatus = new Lazy<IJobStatusManager>(() => factory.CreateJobStatusManager(store));
        }

        public ITypeIdFactory TypeIdFactory { get; }

        public IDataStore DataStore { get; }

        public IGlobalDataStore GlobalDataStore { get; }

        public DataStoreUsageHint UsageHint { get; }

        public IDynamicArtifactLoader DynamicArtifactLoader { get; }

        public TagSyncingHelper TagSyncingHelper { get; }

        public FilteringServiceWrapper FilteringService { get; }

        public ICaseManager Case => _case.Value;

        public IScanManager Scan => _scan.Value;

        public ISourceManager Source => _source.Value;

        public ITagManager Tag => _tag.Value;

        public IProductManager Product => _product.Value;

        public IUserManager User => _user.Value;

        public IHitManager Hit => _hit.Value;

        public IArtifactDefinitionManager Artifact => _artifact.Value;

        public IKeywordSearchTermManager KeywordSearchTerm => _keywordSearchTerm.Value;

        public ISourceExceptionManager SourceException => _sourceException.Value;

        public IMediaCategoryManager MediaCategoryManager => _mediaCategory.Value;

        public IJobStatusManager JobStatusManager => _jobStatus.Value;
    }
}
