using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.Reports
{
    public class CaseReportTests
    {
        [Fact]
        public void TextReportSumsResultsPerCategory()
        {
            using (var folder = new TempFolder())
            {
                var (exitCode, _) = HostRunner.Run("report-text", folder.Path, "C-1", "Chat/Skype/3", "Chat/WhatsApp/4", "Web/Chrome/2");
                Assert.Equal(0, exitCode);
                var lines = File.ReadAllLines(Path.Combine(folder.Path, "Case Information.txt"));
                Assert.Contains("Chat: 7 items", lines);
                Assert.Contains("Web: 2 items", lines);
            }
        }

        [Fact]
        public void CopyrightHasItsOwnLineAfterTheVersion()
        {
            using (var folder = new TempFolder())
            {
                HostRunner.Run("report-text", folder.Path, "C-1");
                var lines = File.ReadAllLines(Path.Combine(folder.Path, "Case Information.txt"));
                Assert.StartsWith("Copyright 2009-", lines[1]);
            }
        }

        [Fact]
        public void ExcludeModeListsExclusionCountsPerKeyword()
        {
            using (var folder = new TempFolder())
            {
                HostRunner.Run("report-text", folder.Path, "C-1", "--privileged=Exclude", "--keyword=Legal/attorney/5");
                var lines = File.ReadAllLines(Path.Combine(folder.Path, "Case Information.txt"));
                Assert.Contains("Privileged content: Exclude privileged content from the case", lines);
                Assert.Contains("attorney: 5", lines);
            }
        }

        [Fact]
        public void XmlReportAppendsOneScanPerRunWithResultsAndResourceUsage()
        {
            using (var folder = new TempFolder())
            {
                HostRunner.Run("report-xml", folder.Path, "C-1", "Chat/Skype/3");
                var (exitCode, _) = HostRunner.Run("report-xml", folder.Path, "C-1", "Chat/Skype/3", "Chat/WhatsApp/4");
                Assert.Equal(0, exitCode);
                var scans = XDocument.Load(Path.Combine(folder.Path, "Case Information.xml")).Root.Elements("Scan").ToList();
                Assert.Equal(2, scans.Count);
                Assert.Equal("7", scans[1].Element("SearchResults").Element("Result").Attribute("hitCount").Value);
                Assert.NotNull(scans[1].Element("MeasuredResourceUsage").Element("AverageCpuUsage"));
                Assert.NotNull(scans[1].Element("MeasuredResourceUsage").Element("AverageRamUsage"));
            }
        }

        [Theory]
        [InlineData("Exclude", "PrivilegedContentKeywordCount", "PrivilegedContentExclusionCounts")]
        [InlineData("Tag", "PrivilegedContentTag", null)]
        public void PrivilegedModeChoosesItsElements(string mode, string expected, string exclusionCounts)
        {
            using (var folder = new TempFolder())
            {
                HostRunner.Run("report-xml", folder.Path, "C-1", "--privileged=" + mode, "--keyword=Legal/attorney/5");
                var scan = XDocument.Load(Path.Combine(folder.Path, "Case Information.xml")).Root.Element("Scan");
                Assert.NotNull(scan.Element("SearchInfo").Element(expected));
                Assert.Equal(exclusionCounts != null, scan.Element("PrivilegedContentExclusionCounts") != null);
            }
        }
    }
}
