using System.IO;
using DiscUtils.DotNetWrapper;
using Xunit;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Engine.Common;
using Zaldaro.Engine.Common.Jobs;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Logging;
using Zaldaro.Utilities.Disk;

namespace Zaldaro.Engine.Common.Tests.Jobs
{
    public class JobWrapperTests
    {
        [Fact]
        public void WrappersRunOnlyBeforeTheSearchAndPassTheirInputs()
        {
            using (var temp = new TempFolder())
            {
                File.WriteAllText(temp.Combine("keychain.plist"), "k");
                File.WriteAllText(temp.Combine("keystore.bin"), "k");
                var (exitCode, output) = HostRunner.Run("job-wrappers", temp.Combine("keychain.plist"), temp.Combine("keystore.bin"), temp.Combine("mem.raw"), "11111111-2222-3333-4444-555555555555");
                Assert.Equal(0, exitCode);
                Assert.Contains("keychain (keychain in backup): CanRun False then True; arguments: keychain.plist; file system " + temp.Path, output);
                Assert.Contains("keystore (keystore on disk): CanRun False then True; arguments: keystore " + temp.Combine("keystore.bin") + " in local disk", output);
                Assert.Contains("mem2json (scan definition): CanRun True; arguments: dump " + temp.Combine("mem.raw"), output);
                Assert.Contains("hash sets (auto-update setting): CanRun False then True; arguments: hash sets 11111111-2222-3333-4444-555555555555", output);
            }
        }

        [Fact]
        public void AKeychainMissingFromTheImageIsLookedForOnDiskButAKeystoreIsNot()
        {
            using (var temp = new TempFolder())
            {
                var onDisk = temp.Combine("file.bin");
                File.WriteAllText(onDisk, "k");
                var emptyImage = new NativeFileSystem(Directory.CreateDirectory(temp.Combine("image")).FullName);
                var keychain = new SearchDefinition(SearchDefType.Image)
                {
                    LocationInfo = new IosBackupLocationInfo { FileSystem = emptyImage, KeychainPath = onDisk, IsKeychainLocatedInsideTheImage = true }
                };
                var keystore = new SearchDefinition(SearchDefType.Image)
                {
                    LocationInfo = new AndroidBackupLocationInfo { FileSystem = emptyImage, KeystorePath = onDisk, IsKeystoreFileLocatedInsideTheImage = true }
                };

                Assert.True(new KeychainJobWrapper(Logger.Null).CanRun(keychain, ScanStage.PreSearch));
                Assert.False(new KeystoreJobWrapper(new TempFileManager(temp.Path), Logger.Null).CanRun(keystore, ScanStage.PreSearch));
            }
        }
    }
}
