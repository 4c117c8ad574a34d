using System;
using System.IO;

namespace Zaldaro.Engine.Host
{
    /// <summary>
    /// One command of the host: its arguments and what it runs.
    /// </summary>
    public sealed class Command
    {
        public Command(string usage, int minimumArguments, Func<string[], TextWriter, int> run)
        {
            Usage = usage;
            MinimumArguments = minimumArguments;
            Run = run;
        }

        public string Usage { get; }

        public int MinimumArguments { get; }

        public Func<string[], TextWriter, int> Run { get; }
    }
}
