using Autofac;
using Zaldaro.Axiom.Common.Api.Dependencies;

namespace Zaldaro.Engine.Common.Dependencies
{
    /// <summary>
    /// Autofac module for dependency checker.
    /// </summary>
    public sealed class DependencyCheckerModule : Module
    {
        /// <summary>
        /// Register the components.
        /// </summary>
        /// <param name="builder"></param>
        protected override void Load(ContainerBuilder builder)
        {
            // Any further IDependency must be registered here to be part of the checked
            // enumerable.
            builder.RegisterType<FFmpegDependency>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DependencyChecker>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
