using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DiscUtils;
using DiscUtils.DotNetWrapper;
using Zaldaro.ApplicationSettings;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Common;
using Zaldaro.Engine.Common.Jobs;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Jobs;
using Zaldaro.Jobs.Mem2Json;
using Zaldaro.Jobs.PreProcessingKeystore;
using Zaldaro.Utilities.Disk;

namespace Zaldaro.Engine.Host.Jobs
{
    public sealed partial class JobsCommands
    {
        private void AddWrapperCommands(IDictionary<string, Command> table)
        {
            // Arguments after the third are hash-set ids. A value that is not a GUID makes
            // Guid.Parse throw a FormatException.
            table["job-wrappers"] = new Command("<keychain file> <keystore file> <memory dump file> [hash-set id]...", 3, JobWrappers);
        }

        /// <summary>
        /// Builds search definitions of an iOS backup (keychain on disk, then inside the backup's file system), an
        /// Android backup (the same for the keystore) and a scan definition with a memory image and the hash sets, and
        /// prints each pre-processing wrapper's CanRun and arguments.
        /// </summary>
        private int JobWrappers(string[] args, TextWriter output)
        {
            var logger = new WriterLogger(output);
            // Full paths, because the on-disk definitions use the path as it stands, with no file
            // system.
            var keychain = Path.GetFullPath(args[0]);
            var keystore = Path.GetFullPath(args[1]);
            var keychainWrapper = new KeychainJobWrapper(logger);
            var keystoreWrapper = new KeystoreJobWrapper(new TempFileManager(Path.GetTempPath()), logger);

            // The same keychain is described twice: by full path with no file system, and by file
            // name inside a file system rooted at its folder, with the inside-the-image flag set.
            var ios = new[]
            {
                ("keychain on disk", Definition(new IosBackupLocationInfo { Platform = Platform.IosBackup, KeychainPath = keychain })),
                ("keychain in backup", Definition(new IosBackupLocationInfo
                {
                    Platform = Platform.IosBackup, FileSystem = new NativeFileSystem(Path.GetDirectoryName(keychain)),
                    KeychainPath = Path.GetFileName(keychain), IsKeychainLocatedInsideTheImage = true
                }))
            };
            foreach (var (name, definition) in ios)
            {
                // CanRun is asked for the pre-scan stage, then the pre-search stage. Arguments are
                // built only when the pre-search answer is true.
                PrintWrapper("keychain", name, keychainWrapper.CanRun(definition, ScanStage.PreScan), keychainWrapper.CanRun(definition, ScanStage.PreSearch),
                    () => keychainWrapper.GetAdditionalArguments(definition), output);
            }

            var android = new[]
            {
                ("keystore on disk", Definition(new AndroidBackupLocationInfo { Platform = Platform.AndroidBackup, KeystorePath = keystore })),
                ("keystore in backup", Definition(new AndroidBackupLocationInfo
                {
                    Platform = Platform.AndroidBackup, FileSystem = new NativeFileSystem(Path.GetDirectoryName(keystore)),
                    KeystorePath = Path.GetFileName(keystore), IsKeystoreFileLocatedInsideTheImage = true
                }))
            };
            foreach (var (name, definition) in android)
            {
                PrintWrapper("keystore", name, keystoreWrapper.CanRun(definition, ScanStage.PreScan), keystoreWrapper.CanRun(definition, ScanStage.PreSearch),
                    () => keystoreWrapper.GetAdditionalArguments(definition), output);
            }

            // A memory-image definition, which the mem2json wrapper looks for in the scan
            // definition.
            var memory = Definition(new LocationInfo { Platform = Platform.Mem2Json, Type = LocationSelectItemType.MemoryImage, ImagePath = Path.GetFullPath(args[2]) });
            var scanDefinition = new ScanDefinition
            {
                SearchDefinitions = new ISearchDefinition[] { ios[0].Item2, memory },
                EnabledHashSets = args.Skip(3).Select(Guid.Parse).ToList(),
                ArtifactSelection = new Dictionary<Platform, IList<Zaldaro.Artifacts.Api.IArtifact>>()
            };
            var mem2Json = new Mem2JsonJobWrapper(logger, () => Path.Combine(Path.GetTempPath(), "mem2json"));
            PrintWrapper("mem2json", "scan definition", null, mem2Json.CanRun(scanDefinition), () => mem2Json.GetAdditionalArguments(scanDefinition), output);

            var hashSetsFactory = new UpdateHashSetsFromCentralJobFactory(Path.Combine(Path.GetTempPath(), "central.db"), Path.Combine(Path.GetTempPath(), "local.db"));
            var settings = new InMemoryApplicationSettings();
            var fromSettings = new UpdateHashSetsFromCentralJobWrapper(hashSetsFactory, settings);
            // CanRun is read while the auto-update setting is unset, then again on the same
            // wrapper after it is set. This gives a line such as "CanRun False then True".
            var settingsOff = fromSettings.CanRun(scanDefinition);
            settings.Set(GeneralSettingService.AutoUpdateCentralHashsetsKey, true);
            PrintWrapper("hash sets", "auto-update setting", settingsOff, fromSettings.CanRun(scanDefinition), () => fromSettings.GetAdditionalArguments(scanDefinition), output);
            // This constructor takes two flags in place of application settings.
            var fromCli = new UpdateHashSetsFromCentralJobWrapper(hashSetsFactory, true, true);
            PrintWrapper("hash sets", "cli options", null, fromCli.CanRun(scanDefinition), () => fromCli.GetAdditionalArguments(scanDefinition), output);
            return 0;
        }

        private static SearchDefinition Definition(ILocationInfo locationInfo)
        {
            return new SearchDefinition(SearchDefType.Image) { LocationInfo = locationInfo };
        }

        private static void PrintWrapper(string wrapper, string definition, bool? canRunBefore, bool canRun, Func<IJobParameters> arguments, TextWriter output)
        {
            // A null first answer prints only the final CanRun. For example "mem2json (scan
            // definition): CanRun True".
            var line = $"{wrapper} ({definition}): CanRun {(canRunBefore.HasValue ? (canRunBefore.Value ? "True" : "False") + " then " : string.Empty)}{canRun}";
            // GetAdditionalArguments is never called for a wrapper that cannot run.
            if (!canRun)
            {
                output.WriteLine(line);
                return;
            }

            output.WriteLine(line + "; arguments: " + string.Join("; ", arguments().Values.Select(Describe)));
        }

        private static string Describe(object value)
        {
            switch (value)
            {
                // Null is matched first, because the default case calls GetType on the value.
                case null:
                    return "null";
                case string text:
                    return text;
                case NativeFileSystem fileSystem:
                    return "file system " + fileSystem.RootFolder;
                case KeystoreJobArgs keystore:
                    // A keystore with no file system is reported as on local disk. Any file system
                    // it has is described recursively.
                    return $"keystore {keystore.KeystorePath} in {(keystore.FileSystem == null ? "local disk" : Describe(keystore.FileSystem))}";
                case Mem2JsonJobParameters mem2Json:
                    return $"dump {mem2Json.DumpFilePath}, definition {mem2Json.ParentGuid}, temp {mem2Json.TemporaryFileDirectory}, mft {mem2Json.Mft}";
                // Matches any sequence of GUIDs, such as the enabled hash-set list.
                case IEnumerable<Guid> ids:
                    return "hash sets " + string.Join(", ", ids);
                default:
                    // Any other value is shown only by its type name.
                    return value.GetType().Name;
            }
        }
    }
}
