using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.Foundation
{
    public class ConfigurationTests
    {
        [Fact]
        public void ProfilesAreSavedImportedUpdatedMadeDefaultAndDeleted()
        {
            using (var folder = new TempFolder())
            {
                string profiles = Path.Combine(folder.Path, "profiles");
                // Even a folder with no profiles lists the built-in default.
                Assert.Equal("All Artifacts (Default)", HostRunner.Run("profiles", profiles, "list").Output.Trim());

                HostRunner.Run("profiles", profiles, "save", "Quick", "Windows:Chrome");
                HostRunner.Run("profiles", profiles, "default", "Quick");
                // A profile is stored as its name plus .ini.
                string saved = File.ReadAllText(Path.Combine(profiles, "Quick.ini"));
                Assert.Contains("default=True", saved);
                Assert.Contains("[Windows Artifact Selection]", saved);

                // The imported file has one artifact switched on, so it counts as a selection.
                string imported = folder.File("Old.ini", "[main]\n[Windows Artifact Selection]\nFacebook Chat=True\nEdge=False\n");
                Assert.Contains("imported", HostRunner.Run("profiles", profiles, "import", imported).Output);
                string updated = HostRunner.Run("profiles", profiles, "update", "Old", "Windows:Chrome", "Windows:Facebook").Output;
                // Line endings are normalised so the check holds for CRLF as well. Facebook is
                // listed before Chrome, whatever order the arguments come in.
                Assert.Contains("Old\n  Windows: Facebook\n  Windows: Chrome\n", updated.Replace("\r", ""));
                Assert.DoesNotContain("Windows: Chrome\n  Windows: Facebook", updated.Replace("\r", ""));

                string deleted = HostRunner.Run("profiles", profiles, "delete", "Quick").Output;
                // Deleting the default profile makes All Artifacts the default again.
                Assert.StartsWith("All Artifacts (Default)", deleted);
                Assert.False(File.Exists(Path.Combine(profiles, "Quick.ini")));
            }
        }

        [Fact]
        public void AProfileWithNothingSelectedIsNotImported()
        {
            using (var folder = new TempFolder())
            {
                // An artifact that is only set to False gives nothing selected.
                string empty = folder.File("Empty.ini", "[main]\n[Windows Artifact Selection]\nEdge=False\n");
                Assert.Contains("not imported", HostRunner.Run("profiles", Path.Combine(folder.Path, "p"), "import", empty).Output);
            }
        }

        [Fact]
        public void AlertsFromTxtAndKwsLists()
        {
            using (var folder = new TempFolder())
            {
                // The blank line is skipped, so two alerts come out, with the .txt defaults.
                string txt = HostRunner.Run("alerts", folder.File("k.txt", "alpha\n\nbeta gamma\n")).Output;
                Assert.Equal(2, txt.Trim().Split('\n').Length);
                Assert.Contains("beta gamma regex=False case-sensitive=False audible=True email=False", txt);

                string kws = HostRunner.Run("alerts", folder.File("k.kws", "1\u00021\u0002a.*b\nbroken\n")).Output;
                Assert.Equal("a.*b regex=True case-sensitive=True audible=True email=False", kws.Trim());
            }
        }

        [Fact]
        public void PresetsOfAFolderAndOfAFileSystemVolume()
        {
            using (var folder = new TempFolder())
            {
                string plain = HostRunner.Run("presets", folder.Path).Output;
                Assert.StartsWith("sector (Sector Level): level Sector, back to sector", plain);
                Assert.Equal(2, plain.Trim().Split('\n').Length);

                string[] ntfs = HostRunner.Run("presets", folder.Path, "NTFS").Output.Split('\n');
                Assert.Equal(new[] { "full", "quick", "triage", "sector", "custom" },
                    ntfs.Where(l => !l.StartsWith(" ") && l.Length > 0).Select(l => l.Split(' ')[0]));
                Assert.Contains("Keyword", ntfs[3]);
            }
        }

        [Fact]
        public void LogLevelAndEmailSettingsAreWrittenAndReadBack()
        {
            using (var folder = new TempFolder())
            {
                string settings = Path.Combine(folder.Path, "Settings.ini");
                // A settings file that does not exist reads as log level Error.
                Assert.Contains("log level: Error", HostRunner.Run("settings", settings).Output);
                HostRunner.Run("settings", settings, "log-level", "Off", "email", "SMTPServer", "mail.example.test");
                string read = HostRunner.Run("settings", settings).Output;
                Assert.Contains("log level: Off", read);
                Assert.Contains("SMTPServer: mail.example.test", read);
                // Setting the log level to Off is also stored as SearchLogging=no.
                Assert.Contains("SearchLogging=no", File.ReadAllText(settings));
            }
        }

        [Fact]
        public void GlobalSizesAndOptionKeys()
        {
            string output = HostRunner.Run("options").Output;
            // 524288000 is 500 MiB, 41943040 is 40 MiB and 4194304 is 4 MiB.
            Assert.Contains("MaxDocumentSize: 524288000", output);
            Assert.Contains("MaxAttachmentSize: 41943040", output);
            Assert.Contains("MaxBufferSize: 4194304", output);
            Assert.Contains("FileHashingType: Native", output);
        }
    }
}
