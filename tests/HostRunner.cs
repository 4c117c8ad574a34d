using System.IO;
using System.Linq;
using Autofac;
using Zaldaro.Engine.Host;

namespace Zaldaro.Engine.Common.Tests
{
    /// <summary>
    /// Runs a host command through the container as Program builds it, and returns what it printed.
    /// </summary>
    internal static class HostRunner
    {
        public static (int ExitCode, string Output) Run(params string[] args)
        {
            using (IContainer container = HostContainer.Build())
            {
                var writer = new StringWriter();
                Command command = container.Resolve<CommandTable>().Commands[args[0]];
                int exitCode = command.Run(args.Skip(1).ToArray(), writer);
                return (exitCode, writer.ToString());
            }
        }
    }
}
