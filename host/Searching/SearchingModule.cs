using Autofac;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Features.AppConfig;

namespace Zaldaro.Engine.Host.Searching
{
    /// <summary>
    /// Registers the classes of the searching jobs (E1-E12) the way the engine joins them: the hunter manager
    /// factory and the search information initializer on the shared status controller, the file enumerator
    /// factory, and the rig that opens a case with its case writer, artifact engine and work farm.
    /// </summary>
    public sealed class SearchingModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => new HunterSearchManagerFactory(SearchStatusController.Instance)).AsSelf();
            builder.Register(c => new SearchInfoInitializer(SearchStatusController.Instance, new Zaldaro.Application.Ief.Case.ArtifactPlatformTranslator())).AsSelf();
            builder.Register(c => new FileEnumeratorFactory(new SymLinkParser())).AsSelf();
            builder.Register(c => new SearchRigFactory(new FeatureManagerFactory().Create())).AsSelf();
        }
    }

    /// <summary>Opens a search rig on a case folder.</summary>
    public sealed class SearchRigFactory
    {
        private readonly Zaldaro.Features.IFeatureManager _features;

        public SearchRigFactory(Zaldaro.Features.IFeatureManager features)
        {
            _features = features;
        }

        public SearchRig Open(string caseFolder, int threads, System.Collections.Generic.IEnumerable<Zaldaro.Engine.Common.Search.Artifacts.HitActions.IOnArtifactHitFoundAction> actions = null)
        {
            return new SearchRig(caseFolder, threads, _features, actions);
        }
    }
}
