// Stand-in for Zaldaro.Manager.IManagerProvider, from an assembly that cannot be had here.
// The managers of one case store.
namespace Zaldaro.Manager
{
    public interface IManagerProvider
    {
        ICaseManager Case { get; }

        IScanManager Scan { get; }

        ISourceManager Source { get; }

        ITagManager Tag { get; }

        IProductManager Product { get; }

        IUserManager User { get; }

        IHitManager Hit { get; }

        IArtifactDefinitionManager Artifact { get; }

        IKeywordSearchTermManager KeywordSearchTerm { get; }

        ISourceExceptionManager SourceException { get; }

        IMediaCategoryManager MediaCategoryManager { get; }

        IJobStatusManager JobStatusManager { get; }
    }
}
