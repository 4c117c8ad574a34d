using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.Foundation
{
    public class ServicesTests
    {
        [Fact]
        public void MissingDependenciesGiveTheirMessage()
        {
            // The expected count depends on the machine: one missing dependency unless ffmpeg is
            // on PATH.
            bool hasFfmpeg = (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator)
                .Any(dir => File.Exists(Path.Combine(dir, "ffmpeg")));
            string output = HostRunner.Run("dependencies").Output;
            Assert.StartsWith(hasFfmpeg ? "0 missing" : "1 missing", output);
            // The media components message appears only when ffmpeg is missing.
            Assert.Equal(!hasFfmpeg, output.Contains("media components"));
        }

        [Fact]
        public void LicenceMessagesAndModules()
        {
            string output = HostRunner.Run("licence").Output;
            Assert.Contains("Your trial period has expired.", output);
            Assert.Contains("modules: ModuleIef, ModuleSki", output);
        }

        [Theory]
        [InlineData("generic", "An unexpected error occurred. []")]
        [InlineData("root", "The root directory of the file system {0} could not be read. [Vol1]")]
        [InlineData("open", "The file system {0} on volume {1} ({2}) could not be opened. [7, vol-7, Vol1]")]
        [InlineData("decryption", "Decryption of the {0} encryption with the {1} attack failed. [Password container, Password]")]
        [InlineData("unavailable", "Decryption failed because the source was unavailable. []")]
        [InlineData("io", "Decryption failed because of an input/output error. []")]
        public void ExceptionsMapToCaseErrorReasons(string kind, string reason)
        {
            // The reason is printed as its format string, followed by its arguments in brackets.
            Assert.Equal(reason, HostRunner.Run("error-reason", kind, "Vol1").Output.Trim());
        }

        [Fact]
        public void OnlySqliteTraceLinesReachTheLog()
        {
            using (var folder = new TempFolder())
            {
                string database = Path.Combine(folder.Path, "t.db");
                string failed = HostRunner.Run("sqlite-trace", database, "insert into nosuch values(1)").Output;
                // SQLite's own error message reaches the log at INFO level, while the wrapper's
                // "(Log)" lines are dropped.
                Assert.Contains("log INFO: SQLite error (1): no such table: nosuch", failed);
                Assert.DoesNotContain("System.Data.SQLite (Log)", failed);
                // A successful run prints only the number of changed rows.
                Assert.Equal("1 row(s) changed", HostRunner.Run("sqlite-trace", database, "create table a(x); insert into a values(1)").Output.Trim());
            }
        }

        [Fact]
        public void ALostConnectionIsReportedOnce()
        {
            // Each of the three losses is handled, but only the first one is reported and logged.
            string output = HostRunner.Run("lost-connection", "3").Output;
            Assert.Equal(3, output.Split('\n').Count(l => l.StartsWith("handled: True")));
            Assert.Contains("reported 1 time(s)", output);
            Assert.Single(output.Split('\n'), l => l.StartsWith("log ERROR: Lost connection"));
        }
    }
}
