using Xunit;

namespace Zaldaro.Engine.Common.Tests.Windows
{
    public class NetworkTests
    {
        [Fact]
        public void UncPathIsNetworkAndLocalPathIsNot()
        {
            // Only the UNC path counts as network. A rooted slash path and a relative path do not.
            var (exitCode, output) = HostRunner.Run("netpath", @"\\server\share\file.txt", "/tmp", "relative/file.txt");
            Assert.Equal(0, exitCode);
            Assert.Contains(@"\\server\share\file.txt: network", output);
            Assert.Contains("/tmp: not network", output);
            Assert.Contains("relative/file.txt: not network", output);
        }

        [Fact]
        public void UnparsablePathIsNotANetworkPath()
        {
            // A lone backslash still exits with 0 and counts as not network.
            var (exitCode, output) = HostRunner.Run("netpath", @"\");
            Assert.Equal(0, exitCode);
            Assert.Contains("not network", output);
        }

        /// <summary>
        /// Disk shares and special shares such as C$ count as file systems. A bare server name,
        /// IPC$ and printers do not. IPC$ is stored with both flags.
        /// </summary>
        [Theory]
        [InlineData(@"\\srv\docs", "Disk", "Disk", "yes")]
        [InlineData(@"\\srv\C$", "Special", "Special", "yes")]
        [InlineData(@"\\srv", "Special", "Special", "no")]
        [InlineData(@"\\srv\IPC$", "Special", "IPC, Special", "no")]
        [InlineData(@"\\srv\prn", "Printer", "Printer", "no")]
        public void ShareTypeDecidesWhetherItIsAFileSystem(string path, string type, string storedType, string fileSystem)
        {
            var (_, output) = HostRunner.Run("share", path, type);
            Assert.Contains("type: " + storedType, output);
            Assert.Contains("file system: " + fileSystem, output);
        }
    }
}
