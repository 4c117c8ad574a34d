using System;
using System.Collections.Generic;
using Autofac;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.SearchDefinitions.Backlogging;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Features.AppConfig;

namespace Zaldaro.Engine.Host.Searching
{
    /// <summary>
    /// Registers the classes of the searching jobs the way the engine joins them: the hunter manager
    /// factory and the search information initializer on the shared status controller, the file enumerator
    /// factory, and the rig that opens a case through CaseWriterFactoryFactory with its artifact engine and work farm.
    /// The case writer factory factory, the nested container manager, the scan platform translator, the search
    /// environment factory and the summary writers are those the other groups' modules register.
    /// </summary>
    public sealed class SearchingModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => new HunterSearchManagerFactory(SearchStatusController.Instance)).AsSelf();
            builder.Register(c => new SearchInfoInitializer(SearchStatusController.Instance, new Zaldaro.Application.Ief.Case.ArtifactPlatformTranslator())).AsSelf();
            builder.Register(c => new FileEnumeratorFactory(new SymLinkParser())).AsSelf();
            builder.Register(c => new SearchRigFactory(new FeatureManagerFactory().Create(), new SearchRigParts
            {
                FactoryFactory = c.Resolve<ICaseWriterFactoryFactory>(),
                NestedContainerManager = c.Resolve<INestedContainerManager>(),
                ScanPlatformTranslator = c.Resolve<IEngineTranslator<Zaldaro.Model.Case.ScanPlatformType, Platform>>(),
                EnvironmentFactory = c.Resolve<ISearchEnvironmentFactory>(),
                TextWriter = c.Resolve<Func<TextSummaryWriter>>(),
                XmlWriter = c.Resolve<Func<XmlSummaryWriter>>(),
            })).AsSelf();
        }
    }

    /// <summary>Opens a search rig on a case folder.</summary>
    public sealed class SearchRigFactory
    {
        private readonly Zaldaro.Features.IFeatureManager _features;
        private readonly SearchRigParts _parts;

        internal SearchRigFactory(Zaldaro.Features.IFeatureManager features, SearchRigParts parts)
        {
            _features = features;
            _parts = parts;
        }

        public SearchRig Open(string caseFolder, int threads, IEnumerable<IOnArtifactHitFoundAction> actions = null,
            IEnumerable<IOnArtifactHitFoundActionFactory> factories = null, IEnumerable<Zaldaro.Artifacts.Api.IArtifact> artifacts = null)
        {
            return new SearchRig(caseFolder, threads, _features, actions, _parts, factories, artifacts);
        }
    }
}
