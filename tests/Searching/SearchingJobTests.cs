using System.IO;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.Searching
{
    [Collection("Searching")]
    public class SearchingJobTests
    {
        [Fact]
        public void FarmRunsEveryWorkItemAndRaisesNewItemStarted()
        {
            using (var evidence = new Evidence())
            {
                var (code, output) = HostRunner.Run("farm", evidence.Folder, evidence.Case(), "2");
                Assert.Equal(0, code);
                Assert.Contains("workers: 2", output);
                Assert.Contains("work items: 4", output);
                Assert.Contains("sub-items started: 4", output);
                Assert.Contains("hits written: 4", output);
            }
        }

        [Fact]
        public void CarveWorkItemsWriteCarvedHitsAndParseThenCarveCallsBack()
        {
            using (var evidence = new Evidence())
            {
                var carve = HostRunner.Run("workitem", "carve", evidence.Folder, evidence.Case("carve")).Output;
                Assert.Contains("EmailAddressCarver parsed 0 carved 4", carve);
                var parseCarve = HostRunner.Run("workitem", "parsecarve", evidence.Folder, evidence.Case("parsecarve")).Output;
                Assert.Contains("carving callbacks: 4", parseCarve);
                Assert.Contains("EmailAddressHunter parsed 4 carved 0", parseCarve);
            }
        }

        [Fact]
        public void FileSearcherProbesParsesAndCarvesInChunks()
        {
            using (var evidence = new Evidence())
            {
                var output = HostRunner.Run("filesearch", "parsecarve", evidence.Folder, evidence.Case()).Output;
                Assert.Contains("streams searched in chunks: 4", output);
                Assert.Contains("mime types: application/pdf", output);
                Assert.Contains("hits written: 4", output);
                var parseOnly = HostRunner.Run("filesearch", "parse", evidence.Folder, evidence.Case("parse")).Output;
                Assert.Contains("streams searched in chunks: 0", parseOnly);
            }
        }

        [Fact]
        public void PathSearcherGivesEveryEntryASource()
        {
            using (var evidence = new Evidence())
            {
                var output = HostRunner.Run("paths", evidence.Folder, evidence.Case()).Output;
                Assert.Contains("paths queued: 5", output);
                Assert.Contains("sources created: 5", output);
            }
        }

        [Fact]
        public void MemoryDefinitionRunsItsHuntersOverTheImage()
        {
            using (var evidence = new Evidence())
            {
                string image = Path.Combine(evidence.Root, "mem.raw");
                File.WriteAllText(image, "dump root@host.local \0\0 admin@corp.example");
                var output = HostRunner.Run("hunters", image, evidence.Case()).Output;
                Assert.Contains("registration type: RunOnMemoryBackedImaging", output);
                Assert.Contains("hit: admin@corp.example", output);
                Assert.Contains("hit: root@host.local", output);
            }
        }

        [Fact]
        public void MemoryImageIsCarvedThenHunted()
        {
            using (var evidence = new Evidence())
            {
                string image = Path.Combine(evidence.Root, "mem.raw");
                File.WriteAllText(image, "dump root@host.local \0\0 admin@corp.example");
                var output = HostRunner.Run("memory", image, evidence.Case()).Output;
                Assert.Contains("EmailAddressCarver parsed 0 carved 2", output);
                Assert.Contains("EmailAddressMemoryHunter parsed 2 carved 0", output);
                Assert.Contains("hits written: 4", output);
            }
        }

        [Fact]
        public void ScanWritesHitsCountsPerformanceFilesReportsAndTelemetry()
        {
            using (var evidence = new Evidence())
            {
                string settings = Path.Combine(evidence.Root, "settings.ini");
                File.WriteAllText(settings, "[Settings]\nDisableHibernation=yes\n");
                var (code, output) = HostRunner.Run("scan", evidence.Folder, evidence.Case(), "2", settings);
                Assert.Equal(0, code);
                Assert.Contains("hibernation before: enabled", output);
                Assert.Contains("hibernation during: disabled", output);
                Assert.Contains("hibernation after: enabled", output);
                Assert.Contains("Communication: 4 items", File.ReadAllText(Path.Combine(evidence.Case(), "Case Information.txt")));
                Assert.Contains("Remove duplicates enabled: True", File.ReadAllText(Path.Combine(evidence.Case(), "Case Information.txt")));
                Assert.Contains("<Result name=\"Communication\" hitCount=\"4\" />", File.ReadAllText(Path.Combine(evidence.Case(), "Case Information.xml")));
                Assert.Contains("NotifyArtifactHits\tplatform=Windows", File.ReadAllText(Path.Combine(evidence.Case(), "telemetry.log")));
                foreach (var address in new[] { "alice@example.com", "bob@example.org", "carol@test.net", "dave@pdf.example" })
                {
                    Assert.Contains("hit: " + address, output);
                }
                Assert.Contains("hits written: 4", output);
                Assert.Contains("Windows E-mail Addresses EmailAddressHunter parsed 4 carved 0", output);
                Assert.Contains("search status: 1 of 1 definitions finished", output);
                Assert.Contains("All Files And Folders", File.ReadAllText(Path.Combine(evidence.Case(), "SearchTimes.json")));
                string metrics = File.ReadAllText(Path.Combine(evidence.Case(), "PerformanceMetrics.json"));
                Assert.Contains("\"ev\"", metrics);
                Assert.Contains("\"WallClockMs\"", metrics);
                Assert.Contains("\"Worker Thread 0\"", metrics);
            }
        }

        [Fact]
        public void ARescanInANewProcessReloadsItsSourcesAndHitHashesAndWritesNoDuplicates()
        {
            using (var evidence = new Evidence())
            {
                // Separate processes, so only the sources and hashes reloaded from the case can tell the hits are duplicates.
                string first = RunHostProcess("dedupe", evidence.Folder, evidence.Case(), "EV-1");
                Assert.Contains("earlier root sources: 0", first);
                Assert.Contains("hits written: 4", first);
                Assert.Contains("sources: 6", first);
                string second = RunHostProcess("dedupe", evidence.Folder, evidence.Case(), "EV-1");
                Assert.Contains("earlier root sources: 1", second);
                Assert.Contains("hits written: 0", second);
                // The sources are reloaded, not written again.
                Assert.Contains("sources: 6", second);
            }
        }

        private static string RunHostProcess(params string[] args)
        {
            string host = typeof(Zaldaro.Engine.Host.Program).Assembly.Location;
            var start = new System.Diagnostics.ProcessStartInfo("mono", "\"" + host + "\" " + string.Join(" ", System.Linq.Enumerable.Select(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var process = System.Diagnostics.Process.Start(start))
            {
                process.ErrorDataReceived += (sender, e) => { };
                process.BeginErrorReadLine();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void HitActionsSeeEveryStoredHitWithItsFragments()
        {
            using (var evidence = new Evidence())
            {
                var output = HostRunner.Run("hitactions", evidence.Folder, evidence.Case()).Output;
                Assert.Contains("actions run: 4 hits, 16 fragments", output);
                Assert.Contains("fragment: E-mail Address (String)", output);
            }
        }

        [Fact]
        public void PrivilegedKeywordTagsTheHitsWhoseTextHoldsIt()
        {
            using (var evidence = new Evidence())
            {
                // bob@example.org shares alice's line, so its text holds the keyword too.
                var output = HostRunner.Run("privileged", evidence.Folder, evidence.Case(), "alice", "tag").Output;
                Assert.Contains("hits written: 4", output);
                Assert.Contains("tagged hits: 2", output);
            }
        }

        [Fact]
        public void PrivilegedKeywordExcludesTheHitsWhoseTextHoldsIt()
        {
            using (var evidence = new Evidence())
            {
                var output = HostRunner.Run("privileged", evidence.Folder, evidence.Case(), "alice", "exclude").Output;
                Assert.Contains("hits written: 2", output);
                Assert.Contains("tagged hits: 0", output);
            }
        }
    
        [Fact]
        public void ScanOfARawImageWritesTheHitsOfItsFileSystem()
        {
            using (var evidence = new Evidence())
            {
                var output = HostRunner.Run("scan", evidence.Image(), evidence.Case()).Output;
                Assert.Contains("file systems in the image: 1", output);
                Assert.Contains("hit: dave@pdf.example", output);
                Assert.Contains("hits written: 4", output);
            }
        }

        [Fact]
        public void BlockRunsAreCarvedAsOneUnallocatedSource()
        {
            using (var evidence = new Evidence())
            {
                var output = HostRunner.Run("blockruns", evidence.Image(), evidence.Case(), "all").Output;
                Assert.Contains("block run source: UnallocatedClusters", output);
                Assert.Contains("hit: carol@test.net", output);
                Assert.Contains("EmailAddressCarver parsed 0 carved 4", output);
            }
        }
    }
}
