using Autofac;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Utilities.Networking;

namespace Zaldaro.Engine.Host.Windows
{
    /// <summary>
    /// Registers the classes of the Windows facilities: the search-environment factory the scan commits and
    /// rolls back around its work, and one network browser with its caches.
    /// </summary>
    public sealed class WindowsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<SearchEnvironmentFactory>().As<ISearchEnvironmentFactory>().SingleInstance();
            builder.RegisterType<NetworkBrowser>().AsSelf().SingleInstance();
        }
    }
}
