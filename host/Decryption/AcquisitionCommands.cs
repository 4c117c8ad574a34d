using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using DiscUtils;
using Zaldaro.Application.Ief.Case;
using Zaldaro.ApplicationSettings;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Common.Interfaces;
using Zaldaro.Controls.Api;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Acquisition;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Devices.Plugins.Drive.Components;
using Zaldaro.Imager.Imaging;
using Zaldaro.Imager.Imaging.Settings;
using Zaldaro.Logging;
using Zaldaro.Utilities.Helpers.FileRepresentations;

namespace Zaldaro.Engine.Host.Decryption
{
    /// <summary>
    /// Commands of the acquisition jobs: a device is a file or folder of this machine.
    /// </summary>
    public sealed class AcquisitionCommands : ICommandGroup
    {
        /// <summary>
        /// Services are resolved from this scope for each command.
        /// </summary>
        private readonly ILifetimeScope _scope;

        public AcquisitionCommands(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            table["image-device"] = new Command("<device file or folder> <output folder> <evidence number>", 3, ImageDevice);
            table["acquire"] = new Command("<device file or folder> <output folder> <evidence number> [backup password]", 3, Acquire);
            table["dynamic-image"] = new Command("<evidence file or folder> <case folder> <Image|Folder|VMImageFile> [path within]", 3, DynamicImage);
        }

        private static IAcquireImagingSearchDefinition AcquireDefinition(string device, string outputFolder, string evidenceNumber)
        {
            // Paths are made full so the definition does not depend on the current directory. The
            // image name comes from the device's file name.
            return new AcquireImagingSearchDefinitionFactory().Create(new LocalDevice(Path.GetFullPath(device)), Path.GetFullPath(outputFolder),
                "device " + Path.GetFileName(device), "examiner", evidenceNumber, new ImagingOption(new RawDeviceImager()),
                SearchLevel.Full, Platform.Windows);
        }

        /// <summary>Images one device through the search engine's imaging controller.</summary>
        private int ImageDevice(string[] args, TextWriter output)
        {
            var controller = _scope.Resolve<ISearchEngineImagingController>();
            var definition = AcquireDefinition(args[0], args[1], args[2]);
            // The handlers are attached before imaging starts so both events are printed.
            controller.Started += (s, e) => output.WriteLine("started");
            controller.Stopped += (s, e) => output.WriteLine("stopped" + (e.Exception == null ? string.Empty : ": " + e.Exception.Message));
            var result = controller.ImageDevice(definition.Context, Path.GetFullPath(args[1]), new CaseInfo { CaseNumber = "1" },
                CliLogger.Instance, new CancellationTokenWrapper(CancellationToken.None));
            output.WriteLine($"result: {result.Message}");
            foreach (var image in result.OutputImages)
                output.WriteLine($"image: {image} ({new FileInfo(image).Length} bytes)");
            PrintVerified(result.VerifiedImageSummary, output);
            var settings = controller.SettingsProvider.GetSettings(definition.Context.Device);
            output.WriteLine($"settings: hashing {settings.ImageHashingEnabled}, compression {settings.Compression}");
            // Exit code 0 is returned only for the success message.
            return result.Message == AcquireSuccessMessage.Success ? 0 : 1;
        }

        /// <summary>Acquires a device and turns its image into search definitions.</summary>
        private int Acquire(string[] args, TextWriter output)
        {
            var imaging = _scope.Resolve<ISearchEngineImagingController>();
            // ResolveOptional gives null when nothing is registered, and the engine is still built
            // with that null.
            var factory = _scope.ResolveOptional<IImageSearchDefinitionFactory>();
            if (factory == null)
                output.WriteLine("note: no IImageSearchDefinitionFactory is registered, so no image can become search definitions");
            var engine = new AcquisitionEngine(imaging, factory, CliLogger.Instance, new AcquiredImageSearchDefinitionTranslator());
            var definition = AcquireDefinition(args[0], args[1], args[2]);
            // The optional fourth argument sets the device's backup password before acquisition
            // begins.
            if (args.Length > 3)
                _scope.Resolve<DeviceImagingSettingsProvider>().SetSettings(definition.Context.Device, new DeviceImagingSettings { BackupPassword = args[3] });
            // The handlers are attached before AcquireGoTime so events raised during it are
            // printed.
            engine.ImageVerified += (s, e) => PrintVerified(e.Value, output);
            engine.AcquisitionFailed += (s, e) => output.WriteLine($"acquisition failed: {e.Value.Context.ImageName} ({e.Value.Status})");
            var options = new OptionsManager();

            var result = engine.AcquireGoTime(new CaseInfo { CaseNumber = "1", ExaminerName = "examiner" }, new[] { definition }, options,
                Path.GetFullPath(args[1]), Path.GetTempPath(), new CancellationTokenWrapper(CancellationToken.None), CliLogger.Instance);

            output.WriteLine($"status: {definition.Status}");
            output.WriteLine($"definitions: {result.NewSearchDefinitions.Count()}, failed: {result.FailedAcquireDefinitions.Count()}");
            foreach (var made in result.NewSearchDefinitions)
            {
                output.WriteLine($"definition: {made.LocationInfo.EvidenceNumber} {made.LocationInfo.SourcePath}");
                PrintFiles(made.LocationInfo.FileSystem, output);
            }
            output.WriteLine($"iOS backup passwords: {string.Join(", ", options.Get(IosBackupsOptions.Passwords))}");
            // Any failed definition makes the exit code 1.
            return result.FailedAcquireDefinitions.Any() ? 1 : 0;
        }

        /// <summary>Acquires one evidence source through its controller and converts it into search definitions.</summary>
        private int DynamicImage(string[] args, TextWriter output)
        {
            var caseFolder = Path.GetFullPath(args[1]);
            // The parse ignores case, so "image" and "IMAGE" both work.
            var type = (EvidenceSourceResultType)Enum.Parse(typeof(EvidenceSourceResultType), args[2], true);
            // The definition and its controller share one id, so each result can be matched back
            // to it.
            var id = Guid.NewGuid();
            var imagingDefinition = new DynamicImagingDefinition(id,
                new LocalEvidenceSourceController(id, Path.GetFullPath(args[0]), type, args.Length > 3 ? args[3] : string.Empty),
                Platform.Windows, "E1");
            // The case path is split like CaseSession.Open does; acquired output is placed under
            // the case folder.
            var caseInfo = new CaseInfo
            {
                CasePath = Path.GetDirectoryName(caseFolder),
                CaseFolderName = Path.GetFileName(caseFolder),
                AcquireImagePath = caseFolder,
                AcquireImageFolder = "Acquired"
            };
            var scanState = new ScanStateManager(SearchStatusController.Instance, new CancellationTokenSource());
            scanState.ScanHasErrors += (s, e) => output.WriteLine("scan has errors");
            var converter = new EvidenceSourceToSearchDefinitionConverter(new LogicalImageFileSystemFactory(),
                _scope.ResolveOptional<IImageSearchDefinitionFactory>());
            var imager = new DynamicImager(new[] { imagingDefinition }, scanState, caseInfo, new InMemoryApplicationSettings(), converter);

            output.WriteLine($"sources: {imager.NumberOfSources}");
            int count = 0;
            foreach (var pair in imager.Run())
            {
                count++;
                var location = pair.Item1.LocationInfo;
                output.WriteLine($"definition: {location.EvidenceNumber} {location.Type} {location.SourcePath} (imaging definition {(pair.Item2 == id ? "matches" : pair.Item2.ToString())})");
                // Listing starts at the location's first path, or at the root when it has none.
                PrintFiles(location.FileSystem, output, location.Path.FirstOrDefault() ?? string.Empty);
            }
            output.WriteLine($"definitions: {count}");
            // Exit code 1 when no source produced a definition.
            return count > 0 ? 0 : 1;
        }

        private static void PrintVerified(IVerifiedImageSummary summary, TextWriter output)
        {
            // A null summary prints nothing.
            if (summary == null)
                return;
            output.WriteLine($"verified: {summary.Verified} {summary.EvidenceNumber} {summary.ImagePath}");
            // Hash results of all images are printed in one flat list.
            foreach (var hash in summary.ImageResults.SelectMany(r => r.HashResults))
                output.WriteLine($"  {hash.HashType} {hash.CalculatedHash} {(hash.Verified ? "matches" : "differs from " + hash.StoredHash)}");
        }

        private static void PrintFiles(IFileSystem fileSystem, TextWriter output, string path = "")
        {
            if (fileSystem == null)
                return;
            // Files are listed first, then each subfolder recursively, both in sorted order.
            foreach (var file in fileSystem.GetFiles(path, "*").OrderBy(f => f))
                output.WriteLine($"  {file}");
            foreach (var directory in fileSystem.GetDirectories(path).OrderBy(d => d))
                PrintFiles(fileSystem, output, directory);
        }
    }
}
