using Autofac;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchDefinitions.Backlogging;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Host.CaseStore
{
    /// <summary>
    /// Registers the classes and stand-ins of the case-store and source jobs.
    /// </summary>
    public sealed class CaseStoreModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // These are single instances, shared by every command and session.
            builder.RegisterType<CaseWriterFactoryFactory>().As<ICaseWriterFactoryFactory>().SingleInstance();
            builder.RegisterType<NestedContainerManager>().As<INestedContainerManager>().SingleInstance();
            builder.RegisterType<ScanPlatformTranslator>().As<IEngineTranslator<ScanPlatformType, Platform>>().SingleInstance();
            builder.RegisterType<MimeTypeRetriever>().As<IMimeTypeRetriever>().SingleInstance();
            // With no lifetime given, each resolution is a new session.
            builder.RegisterType<CaseSession>().AsSelf();
        }
    }
}
