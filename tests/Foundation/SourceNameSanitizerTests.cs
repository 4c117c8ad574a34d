using Xunit;

namespace Zaldaro.Engine.Common.Tests.Foundation
{
    public class SourceNameSanitizerTests
    {
        [Fact]
        public void WhitespaceNameBecomesHexTokens()
        {
            // A name made only of whitespace becomes one hex token per character.
            var (exitCode, output) = HostRunner.Run("sanitize", " \t");
            Assert.Equal(0, exitCode);
            Assert.Equal("<0x20><0x09>", output.Trim());
        }

        [Fact]
        public void VisibleNamePassesUnchanged()
        {
            // Only the line ending is trimmed, so the surrounding spaces of a visible name must
            // survive.
            Assert.Equal(" a ", HostRunner.Run("sanitize", " a ").Output.TrimEnd('\r', '\n'));
        }
    }
}
