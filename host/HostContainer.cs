using Autofac;

namespace Zaldaro.Engine.Host
{
    /// <summary>
    /// Builds the container the way the calling engine joins Zaldaro.Engine.Common: every Autofac module of the host
    /// (one per job group, each registering the library's classes and the stand-ins that group needs), and every
    /// command group.
    /// </summary>
    public static class HostContainer
    {
        public static IContainer Build()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyModules(typeof(HostContainer).Assembly);
            builder.RegisterAssemblyTypes(typeof(HostContainer).Assembly).AssignableTo<ICommandGroup>().As<ICommandGroup>();
            builder.RegisterType<CommandTable>().AsSelf();
            return builder.Build();
        }
    }
}
