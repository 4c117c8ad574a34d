using Autofac;
using Zaldaro.Analytics;
using Zaldaro.Engine.Common.Dependencies;
using Zaldaro.Engine.Common.Plugins;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Io.Files;
using Zaldaro.Utilities;

namespace Zaldaro.Engine.Host.Foundation
{
    /// <summary>
    /// Registers the classes and stand-ins of the foundation jobs.
    /// </summary>
    public sealed class FoundationModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterModule<DependencyCheckerModule>();
            // Each SingleInstance registration gives every consumer in the container the same
            // shared object.
            builder.RegisterType<WhitespaceToHexSanitizer>().As<ISourceNameSanitizer>().SingleInstance();
            builder.RegisterType<ExceptionToErrorReasonConverter>().As<IExceptionToErrorReasonConverter>().SingleInstance();
            // UsingConstructor with no types makes Autofac build the telemetry manager through its
            // parameterless constructor, not the one with the most resolvable parameters.
            builder.RegisterType<TelemetryLogManager>().As<IEngineTelemetryManager>().SingleInstance().UsingConstructor();
            builder.RegisterType<VersionHelper>().As<IVersionHelper>().SingleInstance();
            builder.RegisterType<SearchTypePresetManager>().As<ISearchTypePresetManager>().SingleInstance();
            builder.RegisterType<SupportedSearchPresetManager>().As<ISupportedSearchPresetManager>().SingleInstance();
            builder.RegisterType<DirectoryEnumerator>().As<IDirectoryEnumerator>().SingleInstance();
            builder.RegisterType<PluginDirectoryEnumerator>().As<Zaldaro.Plugins.IPluginDirectoryEnumerator>().SingleInstance();
        }
    }
}
