using Autofac;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Host
{
    /// <summary>
    /// Registers the classes of Zaldaro.Engine.Common and the stand-ins the way the calling engine joins them.
    /// </summary>
    public sealed class EngineCommonModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<WhitespaceToHexSanitizer>().As<ISourceNameSanitizer>().SingleInstance();
        }
    }
}
