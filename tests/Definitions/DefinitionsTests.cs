using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Devices.Plugins.Drive.Components;
using Zaldaro.Threading.Tasks;

namespace Zaldaro.Engine.Common.Tests.Definitions
{
    /// <summary>A temporary folder with a disk image, an iOS and an Android backup folder and a folder selection.</summary>
    public sealed class DefinitionsInput : IDisposable
    {
        public DefinitionsInput()
        {
            // A new GUID keeps this fixture's folder apart from other runs.
            Folder = Path.Combine(Path.GetTempPath(), "zaldaro-definitions-" + Guid.NewGuid().ToString("N"));
            Image = DiskImageBuilder.Build(Folder);
            Selection = Path.Combine(Folder, "selection");
            Directory.CreateDirectory(Path.Combine(Selection, "docs"));
            File.WriteAllText(Path.Combine(Selection, "docs", "a.txt"), "a");
            File.WriteAllText(Path.Combine(Selection, "b.txt"), "b");
            IosBackup = Path.Combine(Folder, "ios");
            Directory.CreateDirectory(IosBackup);
            // The manifest marks the backup as not encrypted.
            File.WriteAllText(Path.Combine(IosBackup, "Manifest.plist"), "<?xml version=\"1.0\"?><plist version=\"1.0\"><dict><key>IsEncrypted</key><false/></dict></plist>");
            AndroidBackup = Path.Combine(Folder, "android");
            Directory.CreateDirectory(Path.Combine(AndroidBackup, "apps", "com.example"));
            File.WriteAllText(Path.Combine(AndroidBackup, "apps", "com.example", "notes.txt"), "hi");
        }

        public string Folder { get; }
        public string Image { get; }
        public string Selection { get; }
        public string IosBackup { get; }
        public string AndroidBackup { get; }

        public void Dispose()
        {
            // A delete that fails with IOException is ignored, so cleanup cannot fail the test
            // run.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// IClassFixture shares one input folder among all tests in this class. Files that tests add to
    /// it (dump.zip, the .ufd files, ios-db1/2, alerts.txt, case, out, acquired) must have distinct
    /// names.
    /// </summary>
    public class DefinitionsTests : IClassFixture<DefinitionsInput>
    {
        private readonly DefinitionsInput _input;

        public DefinitionsTests(DefinitionsInput input)
        {
            _input = input;
        }

        private string Run(params string[] args)
        {
            var (exitCode, output) = HostRunner.Run(args);
            // The host output becomes the failure message, so a non-zero exit shows what the host
            // printed.
            Assert.True(exitCode == 0, output);
            return output;
        }

        [Fact]
        public void ImageGivesOneDefinitionPerFileSystemWithTheLevelsSearchTypesAndItsArchiveAsABacklogChild()
        {
            var output = Run("image-definitions", _input.Image, "Windows", "Full", _input.Folder);
            Assert.Contains("definitions: 4", output);
            Assert.Contains("Image Partition 1 (Microsoft FAT16, 16 MB) EVIDENCE: level Full, file system FAT, types [Search, Index, Thumbnail]", output);
            Assert.Contains("DATA: level Full, file system NTFS, types [Metadata, DeletedRecovery, DeletedMetadataDecoding, Search, Prefetch, Index, Thumbnail, EventLaunch, GenericRegexArtifact]", output);
            Assert.Contains("Image Unpartitioned Space: level Custom, file system none, types [UnpartitionedSpace]", output);
            Assert.Contains("EVIDENCE: level Full, file system FAT, types [FileSystemWriting, Search, Index, Thumbnail]", output);
            // The archive inside the FAT partition becomes a backlog child of that partition's
            // definition, at depth 1.
            Assert.Contains("child of Partition 1 (Microsoft FAT16, 16 MB) EVIDENCE: archive.zip", output);
            Assert.Contains("backlog depth 1 Zip from Windows: types [AllFilesAndFolders]", output);
        }

        [Fact]
        public void UfdLoaderHandsItsLogicalDumpToTheLogicalImagePath()
        {
            var zip = Path.Combine(_input.Folder, "dump.zip");
            using (var archive = new Ionic.Zip.ZipFile())
            {
                archive.AddEntry("docs/a.txt", "a");
                archive.Save(zip);
            }
            var ufd = Path.Combine(_input.Folder, "logical.ufd");
            // FileDump is resolved next to the .ufd file, so the definition points at the zip in
            // the same folder.
            File.WriteAllText(ufd, "[General]\nVendor=Test\n[Dumps]\nFileDump=dump.zip\n");
            var output = Run("image-definitions", ufd, "Android", "Quick", _input.Folder);
            Assert.Contains($"FilesAndFolders {zip}: level Quick, file system ZipFileSystem, types [UserSelected]", output);
        }

        [Fact]
        public void PhysicalUfdGivesTheDefinitionOfItsImage()
        {
            var ufd = Path.Combine(_input.Folder, "physical.ufd");
            File.WriteAllText(ufd, "[General]\nVendor=Test\n[Dumps]\nImage=disk.img\n");
            var output = Run("image-definitions", ufd, "Android", "Full", _input.Folder);
            Assert.Contains("definitions: 1", output);
            Assert.Contains("Image disk.img: level Full, file system none, types [FileSystemWriting, Search, Entropy]", output);
        }

        [Fact]
        public void PartitionWithoutFileSystemFallsBackToSectorLevelWithAWarning()
        {
            var output = Run("image-definitions", _input.Image, "Windows", "Quick", _input.Folder);
            // Quick cannot run on a partition without a file system, so that partition drops to a
            // Custom level with Entropy only, and a warning is printed.
            Assert.Contains("warning: Partition 3 (4 MB) falls back to sector level instead of Quick", output);
            Assert.Contains("Image Partition 3 (4 MB): level Custom, file system none, types [Entropy]", output);
        }

        [Fact]
        public void TriageDropsSectorFallbackAndUnpartitionedSpace()
        {
            var output = Run("image-definitions", _input.Image, "Windows", "Triage", _input.Folder);
            // Triage keeps two definitions, without the sector-level fallback and without
            // unpartitioned space.
            Assert.Contains("definitions: 2", output);
            Assert.DoesNotContain("Unpartitioned", output);
        }

        [Fact]
        public void MobileImageIsExpandedPerVolumeKeepingTheLevelAndGroupedBySource()
        {
            var output = Run("image-definitions", _input.Image, "AppleFileSystem", "Full", _input.Folder);
            // NTFS is not a fully supported Apple file system: the full preset gives a file-system and a sector pass.
            Assert.Contains("DATA: level Full, file system NTFS, types [FileSystemWriting, AllFilesAndFolders]", output);
            Assert.Contains("DATA: level Full, file system NTFS, types [SectorLevelOnly]", output);
            Assert.Contains("EVIDENCE: level Full, file system FAT, types []", output);
            // The whole-image definition is replaced by one definition per volume.
            Assert.Contains("replaced: disk.img", output);
            Assert.Contains("Image Partition 3 (4 MB): level Full, file system none, types [SectorLevelOnly]", output);
            // Both NTFS definitions are grouped under one source, with the evidence named after
            // the image file.
            Assert.Contains($"source 'Partition 2 (Microsoft NTFS, 12 MB) DATA - {_input.Image}' evidence 'disk': 2 definition(s)", output);
        }

        [Fact]
        public void BackupFoldersGiveBackupLocations()
        {
            Assert.Contains("location: IosBackupLocationInfo, platform IosBackup", Run("mobile-definition", "ios", _input.IosBackup, "Full", _input.Folder));
            var android = Run("mobile-definition", "android", _input.AndroidBackup, "Quick", _input.Folder);
            Assert.Contains("level Quick", android);
            Assert.Contains("location: AndroidBackupLocationInfo, platform AndroidBackup", android);
            // HostRunner is called directly here because Run would assert a zero exit code.
            Assert.Equal(1, HostRunner.Run("mobile-definition", "ios", Path.Combine(_input.Folder, "missing"), "Full", _input.Folder).ExitCode);
        }

        [Fact]
        public void FolderSelectionGivesUserSelectedDefinitionAndFilesAndFoldersAcquisition()
        {
            var output = Run("folder-definition", Path.Combine(_input.Folder, "acquired"), Path.Combine(_input.Selection, "docs"), Path.Combine(_input.Selection, "b.txt"));
            Assert.Contains("types [UserSelected]", output);
            // The device is the top-level folder of the selection: a folder of
            // "/tmp/zaldaro-definitions-…" gives "/tmp".
            var top = "/" + _input.Folder.Split('/')[1];
            Assert.Contains($"acquisition: device {top}, option F&F, output {Path.Combine(_input.Folder, "acquired", "Acquired")}", output);
        }

        [Fact]
        public void UncSelectionMatchesTheDeviceOfItsWholeShare()
        {
            // "\\srv\shard" shares a prefix with "\\srv\share", so a plain prefix match could pick
            // the wrong device; only the whole share name may match.
            var helper = new FileFolderSearchDefinitionFactoryHelper(new Devices(@"\\srv\shard", @"\\srv\share"), new DeviceComponentMutator());
            Assert.Equal(@"\\srv\share", helper.GetFileFolderDevice(new[] { @"\\srv\share" }).Name);
        }

        [Fact]
        public void StoredDefinitionReopensItsFileSystem()
        {
            var output = Run("reopen-definition", _input.Image, "Windows", "Full", _input.Folder);
            // The definition does not store its file system; it is opened again from the image
            // when needed.
            Assert.Contains("EVIDENCE: file system not stored, re-opened: FatFileSystem, root: Users archive.zip", output);
            Assert.Contains("Partition 3 (4 MB): file system not stored, re-opened: none", output);
        }

        [Fact]
        public void StoredBackupsReopenAsBackupsAndTheKeychainProxyTakesTheFileSystemOfItsBackup()
        {
            var first = IosBackupWithManifestDb("ios-db1");
            var output = Run("reopen-backups", first, IosBackupWithManifestDb("ios-db2"), _input.Folder);
            Assert.Contains($"re-opened {first}: IosBackupFileSystem", output);
            Assert.Contains($"keychain proxy {first}: file system none", output);
            // The keychain proxy has no file system until it is followed; after that it takes the
            // file system of the first backup.
            Assert.Contains($"keychain proxy after following: file system of {first}", output);
        }

        /// <summary>An unencrypted iOS backup folder whose Manifest.db lists no files.</summary>
        private string IosBackupWithManifestDb(string name)
        {
            var folder = Path.Combine(_input.Folder, name);
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(_input.IosBackup, "Manifest.plist"), Path.Combine(folder, "Manifest.plist"));
            // With pooling off, closing the connection releases Manifest.db, so the fixture can
            // delete the folder afterwards.
            using (var connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = Path.Combine(folder, "Manifest.db"), Pooling = false }.ConnectionString))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = "CREATE TABLE Files (fileID TEXT, domain TEXT, relativePath TEXT, flags INTEGER)";
                command.ExecuteNonQuery();
            }
            return folder;
        }

        [Fact]
        public void ScanDefinitionWithSearchAlertsRoundTripsThroughJson()
        {
            var alerts = Path.Combine(_input.Folder, "alerts.txt");
            File.WriteAllText(alerts, "alice@example.com\nsecret\n");
            var json = Path.Combine(_input.Folder, "out", "scan.json");
            var output = Run("scan-json", _input.Selection, json, alerts);
            // Each of the two lines in the alert file becomes a search alert, not a keyword.
            Assert.Contains("read back: 1 search definition(s), 2 search alert(s), 0 keyword(s), max nested depth 3", output);
            Assert.Contains("level Full", output);
            Assert.Contains("\"Keyword\":\"alice@example.com\"", File.ReadAllText(json));
        }

        [Fact]
        public void CaseGivesBackTheEarlierDefinitionsAndSettings()
        {
            var output = Run("case-definitions", Path.Combine(_input.Folder, "case"), _input.Selection);
            Assert.Contains("earlier definitions: 1", output);
            Assert.Contains("earlier settings: keywords [alice@example.com, secre[t]] (Search), max nested depth 3", output);
            Assert.Contains("earlier job parameters (Full-text-search indexing): 1\n  version 1: [{\"Value\":\"alice@example.com\",\"Regex\":false},{\"Value\":\"secre[t]\",\"Regex\":true}]", output);
            Assert.Contains("earlier artifacts (Windows): [chrome, outlook]", output);
        }

        [Fact]
        public void StatusEventsFollowEachDefinition()
        {
            var output = Run("definition-status", _input.Selection, _input.IosBackup);
            // Splitting on both CR and LF and dropping empty entries makes the check independent
            // of the line-ending style.
            var lines = output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Events for one definition must finish before the next begins. The selection has 2
            // root entries (docs and b.txt); the iOS folder has 1 (Manifest.plist).
            Assert.Equal(new[] { "started selection", "update selection: 2 root entries", "done selection", "started ios", "update ios: 1 root entries", "done ios" }, lines);
        }

        private sealed class Devices : IQueryDevices
        {
            private readonly string[] _names;

            public Devices(params string[] names) => _names = names;

            /// <summary>
            /// Every configured name becomes a local device, so the helper picks among exactly
            /// these names.
            /// </summary>
            public IEnumerable<IDevice> GetDevices(ICancellationToken cancellationToken) => _names.Select(n => (IDevice)new LocalDevice(n));
        }
    }
}
