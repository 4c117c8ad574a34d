using System;
using System.IO;
using Autofac;
using Xunit;
using Zaldaro.Application.Search.Settings;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Host;
using Zaldaro.Pinvokes.SafeNative;

namespace Zaldaro.Engine.Common.Tests.Windows
{
    /// <summary>The hibernation state and the settings file are process-wide: these tests run alone.</summary>
    [CollectionDefinition(nameof(HibernationTests), DisableParallelization = true)]
    public class HibernationCollection
    {
    }

    [Collection(nameof(HibernationTests))]
    public class HibernationTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "hibernation-" + Guid.NewGuid().ToString("N"));

        public HibernationTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "data"));
            // The three characters match the "1 files, 3 bytes" the scan must report.
            File.WriteAllText(Path.Combine(_folder, "data", "a.txt"), "abc");
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ScanDisablesHibernationAndRestoresIt()
        {
            var (exitCode, output) = HostRunner.Run("hibernation", Settings("yes"), Path.Combine(_folder, "data"));
            Assert.Equal(0, exitCode);
            Assert.Contains("during: hibernation disabled", output);
            Assert.Contains("work: 1 files, 3 bytes", output);
            Assert.Contains("after: hibernation enabled", output);
        }

        [Theory]
        [InlineData("no", "on", "during: hibernation enabled", "after: hibernation enabled")]
        [InlineData("yes", "off", "during: hibernation disabled", "after: hibernation disabled")]
        public void HibernationIsLeftAloneOrRestoredToItsEarlierState(string setting, string before, string during, string after)
        {
            // The last argument sets the state before the run. With "yes" and hibernation off, it
            // must stay off afterwards rather than be turned on.
            var (_, output) = HostRunner.Run("hibernation", Settings(setting), _folder, before);
            Assert.Contains(during, output);
            Assert.Contains(after, output);
        }

        [Fact]
        public void RollbackBeforeCommitAndRepeatedCommitKeepTheEarlierState()
        {
            // The settings path is static and shared, so it is put back in the finally block for
            // later tests.
            string previousSettings = IniAndCaseSettings.SettingsFilePath;
            IniAndCaseSettings.SettingsFilePath = Settings("yes");
            try
            {
                using (IContainer container = HostContainer.Build())
                {
                    var factory = container.Resolve<ISearchEnvironmentFactory>();
                    // Rolling back without a commit must not change the state.
                    factory.Create().Rollback();
                    Assert.True(HibernationEnabled());

                    ISearchEnvironmentBuilder environment = factory.Create();
                    environment.Commit();
                    // A second commit must not record the already disabled state as the earlier
                    // one, or the rollback would leave hibernation off.
                    environment.Commit();
                    environment.Rollback();
                    Assert.True(HibernationEnabled());
                }
            }
            finally
            {
                IniAndCaseSettings.SettingsFilePath = previousSettings;
                // Forced on even after a failed assertion, so the machine is not left with
                // hibernation off.
                kernel32.SetHibernationState(true);
            }
        }

        private string Settings(string disableHibernation)
        {
            string path = Path.Combine(_folder, disableHibernation + ".ini");
            // The file is named after the value, so "yes" and "no" settings never overwrite each
            // other.
            File.WriteAllText(path, "[Settings]\nDisableHibernation=" + disableHibernation + "\n");
            return path;
        }

        private static bool HibernationEnabled()
        {
            // The call's return value is taken as the earlier state and written straight back, so
            // reading leaves the state as it was.
            bool state = kernel32.SetHibernationState(true);
            kernel32.SetHibernationState(state);
            return state;
        }
    }
}
