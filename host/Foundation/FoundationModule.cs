using Autofac;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Host.Foundation
{
    /// <summary>
    /// Registers the classes and stand-ins of the foundation jobs (A1-A19).
    /// </summary>
    public sealed class FoundationModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<WhitespaceToHexSanitizer>().As<ISourceNameSanitizer>().SingleInstance();
        }
    }
}
