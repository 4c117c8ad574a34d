using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using DiscUtils;
using DiscUtils.DotNetWrapper;
using DiscUtils.IosBackup;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Engine.Common.Controller;
using Zaldaro.Engine.Common.Decryption;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Io.Encryption.Api.Attacks;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Io.Encryption.Plugins.Common;
using Zaldaro.Jobs;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Engine.Host.Decryption
{
    /// <summary>
    /// Commands of the decryption jobs, and the one that makes their input: password containers written
    /// by the plugin stand-in's own format.
    /// </summary>
    public sealed class DecryptionCommands : ICommandGroup
    {
        private readonly ILifetimeScope _scope;

        public DecryptionCommands(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            // Each table key is the command name. Each handler reads its required arguments by
            // position, and DecryptImage, DecryptFbe, DecryptIosBackup and DecryptionJob pass
            // every argument after those to Attack as passwords.
            table["encrypt-container"] = new Command("<input file or folder> <output file or folder> <password>", 3, EncryptContainer);
            table["decrypt-image"] = new Command("<container image> <decrypted image path> <password>...", 2, DecryptImage);
            table["decrypt-fbe"] = new Command("<encrypted folder> <recovery key file> <case folder> [password]...", 3, DecryptFbe);
            table["decrypt-ios-backup"] = new Command("<encrypted backup folder> <case folder> <password>...", 2, DecryptIosBackup);
            table["decryption-job"] = new Command("<case folder> [password]...", 1, DecryptionJob);
        }

        /// <summary>Makes the input of the decryption commands: a file, or every file of a folder, as password containers.</summary>
        private static int EncryptContainer(string[] args, TextWriter output)
        {
            // An existing file maps to the single pair (args[0], args[1]). Anything else is read
            // as a folder, and every file under it keeps its relative path below args[1]. For
            // example, "in/" with "in/a/b.txt" trims to "in" (length 2), skips one more character
            // for the separator, and writes "out/a/b.txt".
            var files = File.Exists(args[0])
                ? new[] { (args[0], args[1]) }
                : Directory.GetFiles(args[0], "*", SearchOption.AllDirectories)
                    .Select(f => (f, Path.Combine(args[1], f.Substring(args[0].TrimEnd('/').Length + 1)))).ToArray();
            foreach (var (source, target) in files)
            {
                // GetFullPath keeps a bare target name such as "x.bin" from giving an empty
                // directory name, which CreateDirectory would reject.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
                // File.Create truncates an existing target. Both streams are closed before the
                // next file starts.
                using (var plain = File.OpenRead(source))
                using (var container = File.Create(target))
                    PasswordContainerFormat.Encrypt(plain, container, args[2]);
                output.WriteLine($"encrypted: {target}");
            }
            return 0;
        }

        /// <summary>Decrypts a full-volume-encrypted image through DecryptDeviceController.</summary>
        private int DecryptImage(string[] args, TextWriter output)
        {
            var controller = _scope.Resolve<DecryptDeviceController>();
            // When no password follows the two paths, the context gets a null attack.
            var context = new DecryptionContext(PasswordContainerEncryptionType.Instance, Attack(args.Skip(2)));
            output.WriteLine($"passwords: {string.Join(", ", context.GetPasswords())}");
            var definition = new SearchDefinition(SearchDefType.Image)
            {
                LocationInfo = new LocationInfo { ImagePath = args[0], FriendlyName = Path.GetFileName(args[0]), PhysicalDeviceId = 0 },
                DecryptionContext = context
            };
            // Events are queued and printed only after the task ends, so their lines never
            // interleave with the result lines.
            var events = new System.Collections.Concurrent.ConcurrentQueue<string>();
            controller.Started += (s, e) => events.Enqueue("started");
            controller.ProgressChanged += (s, e) => events.Enqueue($"progress {e.Percentage}");
            controller.Stopped += (s, e) => events.Enqueue($"stopped {e.DecryptionStatus}");
            try
            {
                // Result blocks and wraps a failure of the task in AggregateException. Only that
                // type is caught below, so any other exception reaches the caller.
                var results = controller.DecryptDevice(definition, Path.GetFullPath(args[1]), CancellationToken.None).Result;
                PrintEvents(events, output);
                output.WriteLine($"decrypted: {results.Name} -> {results.UnprotectedFile} ({new FileInfo(results.UnprotectedFile).Length} bytes)");
                output.WriteLine($"password used: {string.Join(", ", results.SupplementaryPasswords)}");
                return 0;
            }
            catch (AggregateException e)
            {
                // Events raised before the failure are still printed.
                PrintEvents(events, output);
                return Error(e.InnerException, output);
            }
        }

        /// <summary>Decrypts a file-based-encryption source through the source decryption manager.</summary>
        private int DecryptFbe(string[] args, TextWriter output)
        {
            var folder = Path.GetFullPath(args[0]);
            var location = new LocationInfo
            {
                FileSystem = new NativeFileSystem(folder),
                FriendlyName = folder,
                Path = new List<string> { folder },
                Type = LocationSelectItemType.Folder,
                Platform = Zaldaro.Axiom.Platform.Api.Platform.Windows
            };
            var context = new DellDataProtectionDecryptionContext(PasswordContainerEncryptionType.FileBased,
                Attack(args.Skip(3)), Path.GetFullPath(args[1]));
            // The location and the definition share this one context instance.
            location.DecryptionContext = context;
            var definition = new SearchDefinition(SearchDefType.FilesAndFolders) { LocationInfo = location, DecryptionContext = context };
            return DecryptSource(definition, args[2], output);
        }

        /// <summary>Decrypts an encrypted iOS backup through the source decryption manager.</summary>
        private int DecryptIosBackup(string[] args, TextWriter output)
        {
            var backup = Path.GetFullPath(args[0]);
            var context = new DecryptionContext(IosBackupEncryptionType.Instance, Attack(args.Skip(2)));
            var location = new LocationInfoFactory().CreateForIosBackupImage(new NativeFileSystem(backup), Path.GetFileName(backup),
                backup, new List<string> { "\\" });
            location.DecryptionContext = context;
            var definition = new SearchDefinition(SearchDefType.FilesAndFolders) { LocationInfo = location, DecryptionContext = context };
            return DecryptSource(definition, args[1], output);
        }

        private int DecryptSource(ISearchDefinition definition, string caseFolder, TextWriter output)
        {
            var manager = _scope.Resolve<ISourceDecryptionManager>();
            caseFolder = Path.GetFullPath(caseFolder);
            var temp = Path.Combine(caseFolder, "temp");
            // The temp folder lives inside the case folder and exists before the manager runs.
            Directory.CreateDirectory(temp);
            // ResolveOptional gives null when no factory is registered. The check below depends on
            // that.
            var factory = _scope.ResolveOptional<IImageSearchDefinitionFactory>();
            ISourceDecryptionResult result;
            try
            {
                result = manager.Decrypt(definition, CancellationToken.None, factory, caseFolder, temp, null).Result;
            }
            catch (AggregateException e)
            {
                return Error(e.InnerException, output);
            }
            catch (Exception e)
            {
                return Error(e, output);
            }

            output.WriteLine($"input: {result.Summary.Input}");
            output.WriteLine($"output: {result.Summary.OutputPath}");
            output.WriteLine($"type: {result.Summary.Type}");
            // The details are sorted so the printed order does not depend on the order the manager
            // reports them in.
            output.WriteLine($"passwords: {string.Join(", ", result.Summary.Details.OrderBy(d => d))}");
            // For sources other than iOS backups, no definitions are made without a factory, so
            // the command stops with success here.
            if (definition.DecryptionContext.EncryptionType != IosBackupEncryptionType.Instance && factory == null)
            {
                output.WriteLine("definitions: none made, no IImageSearchDefinitionFactory is registered");
                return 0;
            }
            var definitions = result.SearchDefinitions;
            output.WriteLine($"definitions: {definitions.Count}");
            foreach (var made in definitions)
            {
                output.WriteLine($"definition: {made.LocationInfo.SourcePath}, encrypted: {made.IsEncrypted}");
                foreach (var file in Files(made.LocationInfo.FileSystem, string.Empty))
                    output.WriteLine($"  {file}");
            }
            return 0;
        }

        /// <summary>Makes a decryption job through its factory and runs it; the passwords come from the context.</summary>
        private int DecryptionJob(string[] args, TextWriter output)
        {
            var context = new DecryptionContext(PasswordContainerEncryptionType.Instance, Attack(args.Skip(1)));
            output.WriteLine($"passwords: {context.GetPasswords().Count} ({string.Join(", ", context.GetPasswords())})");
            var factory = _scope.Resolve<DecryptionJobFactory>();
            var updater = _scope.Resolve<SearchDefinitionStatusUpdater>();
            // The module registers the updater as a single instance, so this is the same object
            // the job factory receives, and the job's status changes reach this handler.
            updater.Updated += (s, e) => output.WriteLine($"status: {e.Status}");
            // A refused job ends the command with exit code 1.
            if (!factory.TryCreate(null, JobId.NewId(), out IJob job, null))
            {
                output.WriteLine("no job made");
                return 1;
            }
            output.WriteLine($"job: {factory.JobTypeKey} {job.GetType().Name}");
            // Exceptions from Run are not caught here. They reach the caller wrapped in
            // AggregateException.
            JobActionStatus status = job.Run(Path.GetFullPath(args[0]), CancellationToken.None).Result;
            output.WriteLine($"result: {status}");
            return 0;
        }

        /// <summary>
        /// No passwords gives null, meaning no attack. One password gives a PasswordAttack, and two
        /// or more give a PasswordListAttack in the given order.
        /// </summary>
        private static IAttack Attack(IEnumerable<string> passwords)
        {
            var list = passwords.ToList();
            if (list.Count == 0)
                return null;
            return list.Count == 1 ? (IAttack)new PasswordAttack(list[0]) : new PasswordListAttack(list);
        }

        /// <summary>
        /// Lists the files depth-first: the sorted files of a folder come before its sorted
        /// subfolders. A null file system yields nothing.
        /// </summary>
        private static IEnumerable<string> Files(IFileSystem fileSystem, string path)
        {
            if (fileSystem == null)
                yield break;
            foreach (var file in fileSystem.GetFiles(path, "*").OrderBy(f => f))
                yield return file;
            foreach (var directory in fileSystem.GetDirectories(path).OrderBy(d => d))
                foreach (var file in Files(fileSystem, directory))
                    yield return file;
        }

        private static void PrintEvents(IEnumerable<string> events, TextWriter output)
        {
            output.WriteLine($"events: {string.Join(", ", events)}");
        }

        /// <summary>
        /// The returned 1 becomes the command's exit code, and only the exception's type name and
        /// message are printed.
        /// </summary>
        private static int Error(Exception e, TextWriter output)
        {
            output.WriteLine($"error: {e.GetType().Name}: {e.Message}");
            return 1;
        }
    }
}
