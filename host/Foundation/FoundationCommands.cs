using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Utilities;

namespace Zaldaro.Engine.Host.Foundation
{
    /// <summary>
    /// Commands of the foundation jobs (A1-A19).
    /// </summary>
    public sealed class FoundationCommands : ICommandGroup
    {
        private readonly ISourceNameSanitizer _sourceNameSanitizer;

        public FoundationCommands(ISourceNameSanitizer sourceNameSanitizer)
        {
            _sourceNameSanitizer = sourceNameSanitizer;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            table["sanitize"] = new Command("<name>", 1, Sanitize);
            table["stack"] = new Command("<milliseconds the other thread waits>", 1, Stack);
        }

        /// <summary>A18: hex-escapes a source name made only of whitespace.</summary>
        private int Sanitize(string[] args, TextWriter output)
        {
            output.WriteLine(_sourceNameSanitizer.Sanitize(args[0]));
            return 0;
        }

        /// <summary>A6: reads the stack trace of another thread while it waits.</summary>
        private int Stack(string[] args, TextWriter output)
        {
            int milliseconds = int.Parse(args[0]);
            var started = new ManualResetEvent(false);
            var thread = new Thread(() => WaitingThread(started, milliseconds)) { Name = "waiting thread", IsBackground = true };
            thread.Start();
            started.WaitOne();
            Thread.Sleep(50);
            StackTrace trace;
            try
            {
                trace = ThreadUtilities.GetStackTrace(thread);
            }
            catch (Exception e)
            {
                output.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                return 1;
            }
            thread.Join();
            if (trace == null)
            {
                output.WriteLine("no stack trace");
                return 1;
            }
            foreach (StackFrame frame in trace.GetFrames() ?? new StackFrame[0])
            {
                output.WriteLine($"at {frame.GetMethod()?.DeclaringType?.Name}.{frame.GetMethod()?.Name}");
            }
            return 0;
        }

        private static void WaitingThread(ManualResetEvent started, int milliseconds)
        {
            started.Set();
            Thread.Sleep(milliseconds);
        }
    }
}
