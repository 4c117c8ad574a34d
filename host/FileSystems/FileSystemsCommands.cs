using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DiscUtils;
using DiscUtils.DotNetWrapper;
using MimeTypes;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.SearchLocationLoader;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Features;
using Zaldaro.Features.AppConfig;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Manager.Attachments;

namespace Zaldaro.Engine.Host.FileSystems
{
    /// <summary>
    /// Commands of the file-system and location jobs.
    /// </summary>
    public sealed class FileSystemsCommands : ICommandGroup
    {
        private readonly IFileEnumeratorFactory _fileEnumeratorFactory;
        private readonly Func<IFileLoggerHelperFactory> _fileLoggerHelperFactory;
        private readonly Func<IFeatureManager, IFileLoggerHelperFactory> _fileLoggerHelperFactoryWithFeatures;
        private readonly IImageUtilities _imageUtilities;
        private readonly IDiskModelFactory _diskModelFactory;
        private readonly Func<IEnumerable<ISearchLocationLoader>> _searchLocationLoaders;
        private readonly IDatabaseSchemaLogger _databaseSchemaLogger;
        private readonly ITextExtractorProviderFactory _textExtractorProviderFactory;

        public FileSystemsCommands(IFileEnumeratorFactory fileEnumeratorFactory, Func<IFileLoggerHelperFactory> fileLoggerHelperFactory,
            Func<IFeatureManager, IFileLoggerHelperFactory> fileLoggerHelperFactoryWithFeatures, IImageUtilities imageUtilities,
            IDiskModelFactory diskModelFactory, Func<IEnumerable<ISearchLocationLoader>> searchLocationLoaders,
            IDatabaseSchemaLogger databaseSchemaLogger, ITextExtractorProviderFactory textExtractorProviderFactory)
        {
            _fileEnumeratorFactory = fileEnumeratorFactory;
            _fileLoggerHelperFactory = fileLoggerHelperFactory;
            _fileLoggerHelperFactoryWithFeatures = fileLoggerHelperFactoryWithFeatures;
            _imageUtilities = imageUtilities;
            _diskModelFactory = diskModelFactory;
            _searchLocationLoaders = searchLocationLoaders;
            _databaseSchemaLogger = databaseSchemaLogger;
            _textExtractorProviderFactory = textExtractorProviderFactory;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            table["enumerate"] = new Command("<folder> [--follow] [--exclude <text in a path>] [--features <feature settings file>]", 1, Enumerate);
            table["volumes"] = new Command("<raw disk image> [<mobile platform whose file-system volume to choose>]", 1, Volumes);
            table["ufd"] = new Command("<.ufd or .ufdx file> <platform: Ios or Android>", 2, Ufd);
            table["schema"] = new Command("<file> <output folder>", 2, Schema);
            table["extract"] = new Command("<file> [<mime type>]", 1, Extract);
        }

        /// <summary>Enumerates a folder of this machine breadth first and logs the files enumerated.</summary>
        private int Enumerate(string[] args, TextWriter output)
        {
            string folder = Path.GetFullPath(args[0]);
            bool follow = args.Contains("--follow");
            string exclude = OptionValue(args, "--exclude");
            string features = OptionValue(args, "--features");
            if (!Directory.Exists(folder))
            {
                output.WriteLine($"no such folder: {folder}");
                return 1;
            }

            IFileLoggerHelperFactory loggerFactory = features == null
                ? _fileLoggerHelperFactory()
                : _fileLoggerHelperFactoryWithFeatures(new FileFeatureManager(Path.GetFullPath(features)));
            var fileLogger = new AwaitedFileLoggerHelper(loggerFactory.Create());
            var fileSystem = new NativeFileSystem(folder);
            // A plain substring match, ordinal and case-sensitive: "obj" also excludes
            // "C:\a\objects\b".
            Func<string, bool> excluded = exclude == null ? null : (Func<string, bool>)(path => path.Contains(exclude));
            IFileEnumerator enumerator = _fileEnumeratorFactory.Create(fileSystem, fileLogger, new WriterLogger(output), null, follow, excluded);

            // The engine walks a live drive from that drive: the folder is the current one while it is walked, so that
            // the reparse points' paths (relative to it) and their targets (rooted at it) are of the same root.
            string current = Environment.CurrentDirectory;
            // The current directory is process-wide, so the folder is set only around the walk and
            // the finally restores it even when enumeration throws.
            Environment.CurrentDirectory = folder;
            List<string> directories, files;
            try
            {
                (directories, files) = enumerator.EnumerateFiles(string.Empty, true, 0);
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
            // The log tasks must finish before the log file below is read, or it may be partly
            // written.
            fileLogger.WaitAll();

            output.WriteLine($"folders: {directories.Count}");
            directories.ForEach(d => output.WriteLine($"  [{d}]"));
            output.WriteLine($"files: {files.Count}");
            files.ForEach(f => output.WriteLine($"  {f}"));

            // With the enumeration logger off, no log file is written, so there is nothing to
            // read.
            if (loggerFactory.EnumerationLogger == Logger.Null)
            {
                output.WriteLine("file log: off");
                return 0;
            }

            // This runs after the restore, so the log is looked for in the directory the command
            // started in, not in the enumerated folder.
            string logPath = Path.Combine(Directory.GetCurrentDirectory(), "enumerated_files.log");
            // Only log lines carrying this file system's name are kept, cut to start at the
            // marker: a line "abc [X] a.txt" shows as "[X] a.txt".
            string marker = "[" + fileSystem.FriendlyName + "] ";
            List<string> logged = File.Exists(logPath)
                ? File.ReadAllLines(logPath).Where(l => l.Contains(marker)).Select(l => l.Substring(l.IndexOf(marker, StringComparison.Ordinal))).ToList()
                : new List<string>();
            output.WriteLine($"file log: {logPath}, {logged.Count} lines for this folder");
            logged.ForEach(l => output.WriteLine($"  {l}"));
            return 0;
        }

        /// <summary>Lists the volumes of a raw disk image, their location infos, and the mobile volume chosen.</summary>
        private int Volumes(string[] args, TextWriter output)
        {
            string image = Path.GetFullPath(args[0]);
            var volumeToFileSystem = new Dictionary<string, ILocationInfo>();
            var volumes = new List<ILocationInfo>();
            ILocationInfo disk;
            try
            {
                // Fills both collections as it parses; a null disk means the file is not a
                // recognised disk image.
                disk = _imageUtilities.ParseDriveImage(image, volumeToFileSystem, volumes, out bool partitioned);
                if (disk == null)
                {
                    output.WriteLine($"not a disk image: {image}");
                    return 1;
                }
                output.WriteLine($"disk: {disk.FriendlyName} ({disk.Type}), partitioned: {partitioned}");
            }
            catch (Exception e)
            {
                output.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                return 1;
            }

            output.WriteLine($"volumes: {volumes.Count}, with a file system: {volumeToFileSystem.Count}");
            foreach (ILocationInfo volume in volumes)
            {
                output.WriteLine($"  {volume.FriendlyName} | file system {volume.FileSystemInfo?.Name ?? "none"} | {volume.Size} bytes | device {volume.PhysicalDeviceId}");
            }

            IDiskModel diskModel = _diskModelFactory.Create(image);
            output.WriteLine("locations:");
            int volumeNumber = 1;
            foreach (var drive in diskModel.PhysicalDrives)
            {
                foreach (var logicalVolume in diskModel.PhysicalDiskToLogicalVolumeMap[drive.DeviceId])
                {
                    // The number is passed by ref, so volume numbering runs on across drives
                    // rather than restarting at each one.
                    ILocationInfo location = SearchLocationFactory.CreateSearchLocation(diskModel, drive, logicalVolume, ref volumeNumber);
                    string entries = location.FileSystem == null
                        ? "no file system"
                        : string.Join(", ", location.FileSystem.GetDirectories(string.Empty).Select(d => d + "\\")
                            .Concat(location.FileSystem.GetFiles(string.Empty, "*.*")));
                    output.WriteLine($"  {location.FriendlyName} | {location.Type} | root: {entries}");
                }
            }

            if (args.Length > 1)
            {
                // Enum.Parse is case-sensitive and throws on an unknown name; this sits outside
                // the try, so such an exception leaves the command uncaught.
                var platform = (Platform)Enum.Parse(typeof(Platform), args[1]);
                try
                {
                    // Only volumes that carry a file system are offered to the mobile choice.
                    ILocationInfo chosen = _imageUtilities.SupportedMobileFilesystem(platform, volumeToFileSystem.Values, out bool mismatch);
                    output.WriteLine(chosen != null
                        ? $"{platform} volume: {chosen.FriendlyName}"
                        : $"{platform} volume: none{(mismatch ? " (the image holds another mobile platform's file system)" : string.Empty)}");
                }
                catch (Exception e)
                {
                    output.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>Turns a UFD or UFDX extraction descriptor into search locations.</summary>
        private int Ufd(string[] args, TextWriter output)
        {
            string path = Path.GetFullPath(args[0]);
            // As in Volumes, an unknown platform name throws here rather than returning 1.
            var platform = (Platform)Enum.Parse(typeof(Platform), args[1]);
            // The first loader that claims the file wins, so the loaders' order decides between
            // overlapping ones.
            ISearchLocationLoader loader = _searchLocationLoaders().FirstOrDefault(l => l.CanHandle(platform, path));
            if (loader == null)
            {
                output.WriteLine($"no loader can handle {path} for {platform}");
                return 1;
            }

            output.WriteLine($"loader: {loader.GetType().Name}");
            List<ILocationInfo> locations;
            try
            {
                // Blocks on the loader with no cancellation. ToList runs inside the try, so errors
                // raised while enumerating are reported too.
                locations = loader.CreateLocationInfo(path, platform, new NativeFileSystem(), CancellationToken.None).GetAwaiter().GetResult().ToList();
            }
            catch (Exception e)
            {
                output.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                return 1;
            }

            output.WriteLine($"locations: {locations.Count}");
            foreach (ILocationInfo location in locations)
            {
                output.WriteLine($"  evidence {location.EvidenceNumber} | image {location.ImagePath} | relative {location.RelativeImagePath} | {location.Type} | file system {location.FileSystem?.FriendlyName ?? "none"}");
            }
            return 0;
        }

        /// <summary>Logs a file's name and, for a SQLite database, its schema into an output folder.</summary>
        private int Schema(string[] args, TextWriter output)
        {
            string path = Path.GetFullPath(args[0]);
            string outputFolder = Path.GetFullPath(args[1]);
            var fileSystem = new NativeFileSystem(Path.GetDirectoryName(path));
            IFile file = fileSystem.GetFile(Path.GetFileName(path));
            if (file == null)
            {
                output.WriteLine($"no such file: {path}");
                return 1;
            }

            var configuration = new CaseAttachmentManagerConfiguration();
            configuration.Values["CaseFolder"] = outputFolder;
            try
            {
                _databaseSchemaLogger.LogFile(file, fileSystem, configuration);
            }
            catch (Exception e)
            {
                output.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                return 1;
            }

            foreach (string name in new[] { "FilesList.txt", "SchemaInfo.txt" })
            {
                string written = Path.Combine(outputFolder, name);
                // A file left in the folder by an earlier run is shown as well, since only its
                // existence is checked.
                output.WriteLine(File.Exists(written) ? $"{written}:{Environment.NewLine}{File.ReadAllText(written).TrimEnd()}" : $"{written}: not written");
            }
            return 0;
        }

        /// <summary>Extracts the indexable text of a file by its MIME type.</summary>
        private int Extract(string[] args, TextWriter output)
        {
            string path = Path.GetFullPath(args[0]);
            // A second argument overrides the lookup by file extension.
            string mimeType = args.Length > 1 ? args[1] : MimeTypeMap.GetMimeType(Path.GetExtension(path));
            ITextExtractor extractor = _textExtractorProviderFactory.Create().GetTextExtractor(mimeType);
            output.WriteLine($"mime type: {mimeType}");
            if (extractor == null)
            {
                output.WriteLine("no text extractor for this type");
                return 1;
            }

            output.WriteLine($"extractor: {extractor.GetType().Name}");
            string text;
            using (var stream = File.OpenRead(path))
            {
                text = extractor.ParseFileContents(stream, mimeType);
            }
            // Only null counts as failure; an empty string is printed and returns 0.
            output.WriteLine(text == null ? "no text (the extractor reported an error)" : $"text:{Environment.NewLine}{text}");
            return text == null ? 1 : 0;
        }

        private static string OptionValue(string[] args, string option)
        {
            int index = Array.IndexOf(args, option);
            // An option given as the last argument yields null, the same as an absent one; the
            // value is not checked against being another option.
            return index >= 0 && index + 1 < args.Length ? args[index + 1] : null;
        }

        /// <summary>
        /// The engine outlives the log tasks the enumerator starts and does not wait for; a command ends at once, so
        /// it waits for them before reading the log.
        /// </summary>
        private sealed class AwaitedFileLoggerHelper : IFileLoggerHelper
        {
            private readonly IFileLoggerHelper _inner;
            private readonly List<Task> _tasks = new List<Task>();

            public AwaitedFileLoggerHelper(IFileLoggerHelper inner)
            {
                _inner = inner;
            }

            public Task LogFiles(string fileSystemName, IReadOnlyCollection<string> files, string logMessage, CancellationToken cancellationToken)
            {
                Task task = _inner.LogFiles(fileSystemName, files, logMessage, cancellationToken);
                _tasks.Add(task);
                return task;
            }

            /// <summary>
            /// An empty list returns at once; a faulted log task surfaces here as an
            /// AggregateException.
            /// </summary>
            public void WaitAll() => Task.WaitAll(_tasks.ToArray());
        }
    }
}
