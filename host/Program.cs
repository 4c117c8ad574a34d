using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;

namespace Zaldaro.Engine.Host
{
    /// <summary>
    /// Builds the container from the host's modules and runs the command named first on the command line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<EngineCommonModule>();
            builder.RegisterType<Commands>().AsSelf();
            using (IContainer container = builder.Build())
            {
                var commands = container.Resolve<Commands>();
                if (args.Length == 0 || !commands.Table.TryGetValue(args[0], out Command command))
                {
                    Console.Error.WriteLine("usage: Zaldaro.Engine.Host <command> [arguments]");
                    foreach (KeyValuePair<string, Command> entry in commands.Table.OrderBy(e => e.Key))
                    {
                        Console.Error.WriteLine($"  {entry.Key} {entry.Value.Usage}");
                    }
                    return 2;
                }
                string[] rest = args.Skip(1).ToArray();
                if (rest.Length < command.MinimumArguments)
                {
                    Console.Error.WriteLine($"usage: Zaldaro.Engine.Host {args[0]} {command.Usage}");
                    return 2;
                }
                return command.Run(rest, Console.Out);
            }
        }
    }
}
