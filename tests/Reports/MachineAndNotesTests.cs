using System;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.Reports
{
    public class MachineAndNotesTests
    {
        [Fact]
        public void MachineDescribesProcessorsAndMemory()
        {
            var (exitCode, output) = HostRunner.Run("machine");
            Assert.Equal(0, exitCode);
            Assert.Contains($"logical processors: {Environment.ProcessorCount}", output);
            Assert.Contains("CPU0: ", output);
            Assert.DoesNotContain("RAM bytes: 0" + Environment.NewLine, output);
        }

        [Fact]
        public void NotesSkipBlankFactories()
        {
            var (_, output) = HostRunner.Run("notes", "first", " ", "second");
            Assert.Equal(new[] { "notes: 2", "first", "second" }, output.TrimEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }
    }
}
