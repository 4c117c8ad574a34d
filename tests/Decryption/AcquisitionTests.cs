using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.Search.Acquisition;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Imaging;
using Zaldaro.Imager.Imaging.Settings;

namespace Zaldaro.Engine.Common.Tests.Decryption
{
    public sealed class AcquisitionTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own folder and Dispose
        /// removes it afterwards.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "acquisition-" + Guid.NewGuid().ToString("N"));

        public AcquisitionTests()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "device", "docs"));
            File.WriteAllText(Path.Combine(_dir, "device", "docs", "note.txt"), "acquired device text");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void FolderDeviceBecomesAVerifiedImage()
        {
            var (exitCode, output) = HostRunner.Run("image-device", Path.Combine(_dir, "device"), Path.Combine(_dir, "out"), "E1");

            Assert.Equal(0, exitCode);
            // The image is named after the evidence number with a .dd extension, inside the output
            // folder.
            var image = Path.Combine(_dir, "out", "E1.dd");
            Assert.Contains("result: Success", output);
            Assert.Contains($"verified: True E1 {image}", output);
            // A clean verification must print no line about differing content.
            Assert.DoesNotContain("differs", output);
            // The raw image holds the file bytes as they are, so the file's text can be found in
            // it directly.
            Assert.Contains("acquired device text", Encoding.ASCII.GetString(File.ReadAllBytes(image)));
        }

        [Fact]
        public void AcquisitionImagesAndVerifiesEachDevice()
        {
            var output = HostRunner.Run("acquire", Path.Combine(_dir, "device"), Path.Combine(_dir, "out"), "E2").Output;

            Assert.Contains($"verified: True E2 {Path.Combine(_dir, "out", "E2.dd")}", output);
        }

        [Fact]
        public void MissingDeviceFailsItsDefinition()
        {
            var (exitCode, output) = HostRunner.Run("acquire", Path.Combine(_dir, "none"), Path.Combine(_dir, "out"), "E3");

            // A missing device exits with 1, produces no definitions and never reaches
            // verification.
            Assert.Equal(1, exitCode);
            Assert.Contains("acquisition failed: E3", output);
            Assert.Contains("definitions: 0, failed: 1", output);
            Assert.DoesNotContain("verified:", output);
        }

        [Fact]
        public void TranslatorNumbersTheImagesAndAddsThePasswordOnce()
        {
            var acquire = new AcquireImagingSearchDefinitionFactory().Create(new LocalDevice(_dir), _dir, "d", "e", "E1",
                new ImagingOption(new RawDeviceImager()), SearchLevel.Full, Platform.Windows);
            var images = new List<ISearchDefinition>
            {
                new SearchDefinition(SearchDefType.Image) { LocationInfo = new LocationInfo() },
                new SearchDefinition(SearchDefType.Image) { LocationInfo = new LocationInfo() }
            };
            var options = new OptionsManager();

            new AcquiredImageSearchDefinitionTranslator().Translate(acquire, images,
                new DeviceImagingSettingsWrapper(new DeviceImagingSettings { BackupPassword = "pw" }), options);

            // The first image keeps the evidence number; the second gets " (2)" appended.
            Assert.Equal(new[] { "E1", "E1 (2)" }, new[] { images[0].LocationInfo.EvidenceNumber, images[1].LocationInfo.EvidenceNumber });
            Assert.True(images[1].IsFromAcquire);
            // Although there are two images, the backup password is added only once, to both the
            // iOS and the Android password lists.
            Assert.Equal(new[] { "pw" }, options.Get(IosBackupsOptions.Passwords));
            Assert.Equal(new[] { "pw" }, options.Get(AndroidBackupsOptions.Passwords));
        }

        [Fact]
        public void DynamicImagingAcquiresAnImageFileAndSearchesIt()
        {
            var zip = Path.Combine(_dir, "evidence.zip");
            ZipFile.CreateFromDirectory(Path.Combine(_dir, "device"), zip);

            // The zip is passed as an image file, so it is copied into case/Acquired under its own
            // name and then searched.
            var (exitCode, output) = HostRunner.Run("dynamic-image", zip, Path.Combine(_dir, "case"), "Image");

            Assert.Equal(0, exitCode);
            Assert.Contains($"definition: E1 Image {Path.Combine(_dir, "case", "Acquired", "evidence.zip")} (imaging definition matches)", output);
            // The file inside the archive must turn up in the search output.
            Assert.Contains(@"docs\note.txt", output);
            Assert.Contains("definitions: 1", output);
        }
    }
}
