using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;

namespace Zaldaro.Engine.Host
{
    /// <summary>
    /// Builds the container and runs the command named first on the command line.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Exit code 2 means the command line was rejected. Otherwise the exit code is whatever the
        /// chosen command returns.
        /// </summary>
        public static int Main(string[] args)
        {
            using (IContainer container = HostContainer.Build())
            {
                IDictionary<string, Command> commands = container.Resolve<CommandTable>().Commands;
                // A missing or unknown command name prints the usage of every command in the
                // table.
                if (args.Length == 0 || !commands.TryGetValue(args[0], out Command command))
                {
                    Console.Error.WriteLine("usage: Zaldaro.Engine.Host <command> [arguments]");
                    foreach (KeyValuePair<string, Command> entry in commands)
                    {
                        Console.Error.WriteLine($"  {entry.Key} {entry.Value.Usage}");
                    }
                    return 2;
                }
                // The command gets the arguments after its name, and MinimumArguments is counted
                // against those. For example, "report-text out" gives one argument against a
                // minimum of 2.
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
