using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using Zaldaro.Analytics;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Application.Search.Settings;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Options.Common;
using Zaldaro.Axiom.Common.Api.Dependencies;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.Controller;
using Zaldaro.Engine.Common.IPC;
using Zaldaro.Engine.Common.Licensing;
using Zaldaro.Engine.Common.Monitors;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.Options;
using Zaldaro.Engine.Common.Plugins;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Common.Settings;
using Zaldaro.Engine.Common.UserConfig;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Licensing.Interfaces;
using Zaldaro.Logging;
using Zaldaro.Utilities;
using DiscUtils.Exceptions.FileSystemExceptions;

namespace Zaldaro.Engine.Host.Foundation
{
    /// <summary>
    /// Commands of the foundation jobs.
    /// </summary>
    public sealed class FoundationCommands : ICommandGroup
    {
        private readonly ILifetimeScope _scope;

        public FoundationCommands(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            // Entries are set by indexer, so a repeated name replaces the earlier command. The
            // count matches the arguments the usage requires; bracketed ones are optional.
            table["status"] = new Command("<files> <bytes>", 2, Status);
            table["scan-state"] = new Command("cancel|fail|errors|locations", 1, ScanState);
            table["licence-monitor"] = new Command("<grace period in milliseconds>", 1, LicenceMonitor);
            table["monitor"] = new Command("<milliseconds to sample>", 1, Monitor);
            table["threads"] = new Command("<preferred number of threads>", 1, Threads);
            table["stack"] = new Command("<milliseconds the other thread waits>", 1, Stack);
            table["gunzip"] = new Command("<gzip file> <output file>", 2, Gunzip);
            table["logs"] = new Command("<folder> list|zip|delete|rename", 2, Logs);
            table["cleanup-temp"] = new Command("<folder>", 1, CleanupTemp);
            table["profiles"] = new Command("<profile folder> list|save|import|delete|default|update [name or path] [Platform:Artifact ...]", 2, Profiles);
            table["alerts"] = new Command("<keyword file (.txt or .kws)>", 1, Alerts);
            table["presets"] = new Command("<folder> [<file-system name> (the folder as a volume of an image)]", 1, Presets);
            table["settings"] = new Command("<settings file> [log-level <level>] [email <setting> <value>]", 1, Settings);
            table["dependencies"] = new Command("", 0, Dependencies);
            table["licence"] = new Command("", 0, Licence);
            table["plugins"] = new Command("<folder> <pattern>", 2, Plugins);
            table["options"] = new Command("", 0, Options);
            table["error-reason"] = new Command("generic|root|open|retrieval|decryption|unavailable|io [name]", 1, ErrorReason);
            table["sanitize"] = new Command("<name>", 1, Sanitize);
            table["sqlite-trace"] = new Command("<database file> <sql>", 2, SqliteTrace);
            table["lost-connection"] = new Command("<times the connection is lost>", 1, LostConnection);
        }

        /// <summary>Progress of a search definition counted in files, then in bytes, with snapshots and a cancel.</summary>
        private int Status(string[] args, TextWriter output)
        {
            // Non-numeric or out-of-range arguments throw from int.Parse.
            int files = int.Parse(args[0]);
            int bytes = int.Parse(args[1]);
            var definition = new SearchDefinition(SearchDefType.FilesAndFolders)
            {
                SearchTypes = new System.Collections.ObjectModel.ReadOnlyCollection<SearchType>(new[] { SearchType.AllFilesAndFolders, SearchType.UnallocatedSpace })
            };
            using (var controller = new SearchStatusController())
            {
                controller.SearchTypeFinished += (s, e) => output.WriteLine($"finished {e.SearchType}");
                controller.Initialize(new[] { definition });
                controller.StartSearchDefinition(definition);

                controller.StartSearchTypeFileCount(SearchType.AllFilesAndFolders, 2);
                controller.SetTotalNumFiles(SearchType.AllFilesAndFolders, files);
                controller.UpdateThreadWorkItem(0, "file-1");
                // Dividing files by 2 rounds down, so the first snapshot falls at the halfway
                // point. For 5 files it follows 2 files, and the second loop adds the other 3.
                for (int i = 0; i < files / 2; i++)
                {
                    controller.ProgressNumFilesSearched(SearchType.AllFilesAndFolders);
                }
                WriteSnapshot(output, controller.GetSnapshot(true));
                output.WriteLine($"thread 0: {controller.ThreadsWorkItems[0]}");
                for (int i = files / 2; i < files; i++)
                {
                    controller.ProgressNumFilesSearched(SearchType.AllFilesAndFolders);
                }
                controller.CompleteSearchType(SearchType.AllFilesAndFolders);

                controller.StartSearchTypeByteCount(SearchType.UnallocatedSpace, 1);
                controller.SetTotalNumBytes(SearchType.UnallocatedSpace, bytes);
                // A quarter of the bytes is marked searched, rounded down; 1000 bytes gives 250
                // before the snapshot.
                controller.ProgressNumBytesSearched(SearchType.UnallocatedSpace, bytes / 4);
                controller.UpdateSearcherThreadStatus("carving");
                WriteSnapshot(output, controller.GetSnapshot(true));
                output.WriteLine($"searcher: {controller.SearcherThreadStatus}");

                controller.CancelSearch();
                output.WriteLine($"cancelled: {controller.IsSearchCancelled()}");
                WriteSnapshot(output, controller.GetSnapshot(false));
            }
            return 0;
        }

        private static void WriteSnapshot(TextWriter output, SearchStatusSnapshot snapshot)
        {
            // MinValue and MaxValue mark an ETA that is indeterminate or unknown; any other value
            // prints as a time span.
            string eta = snapshot.Eta == TimeSpan.MinValue ? "indeterminate" : snapshot.Eta == TimeSpan.MaxValue ? "unknown" : snapshot.Eta.ToString();
            // The "0.##" format prints at most two decimals and drops trailing zeros.
            output.WriteLine($"type {snapshot.CurrentSearchType}: current {snapshot.CurrentProgress:0.##}, total {snapshot.TotalProgress:0.##}, eta {eta}");
            foreach (KeyValuePair<SearchType, SearchStatusState> state in snapshot.CurrentSearchStates)
            {
                output.WriteLine($"  {state.Key}: {state.Value}");
            }
        }

        /// <summary>One scan's state through a finished and a failed location, then the outcome asked for.</summary>
        private int ScanState(string[] args, TextWriter output)
        {
            using (var controller = new SearchStatusController())
            using (var cancellation = new CancellationTokenSource())
            {
                var definition = new SearchDefinition(SearchDefType.FilesAndFolders);
                controller.Initialize(new[] { definition });
                controller.StartSearchDefinition(definition);
                var manager = new ScanStateManager(controller, cancellation);
                manager.ScanCancelled += (s, e) => output.WriteLine("event: scan cancelled");
                manager.ScanFailed += (s, e) => output.WriteLine($"event: scan failed, {e.ScanStatus}: {e.Reason}");
                manager.ScanHasErrors += (s, e) => output.WriteLine("event: scan has errors");
                manager.SearchLocationFinished += (s, e) => output.WriteLine($"event: location finished, {e.LocationInfo.FriendlyName}");
                manager.SearchLocationFailed += (s, e) => output.WriteLine($"event: location failed, {e.LocationInfo.FriendlyName}: {e.Exception.Message}");
                // The child source is registered with the manager so the final line shows whether
                // each outcome reached it, as well as the scan's own source and the controller.
                using (var child = new CancellationTokenSource())
                {
                    manager.RegisterCancelTokenSource(child);
                    switch (args[0])
                    {
                        case "locations":
                            manager.OnFinishSearchLocation(new LocationInfo { FriendlyName = "evidence-1" });
                            manager.FailSearchLocation(new IOException("unreadable"), new LocationInfo { FriendlyName = "evidence-2" });
                            break;
                        case "errors":
                            manager.SetScanOutcomeToCompletedWithErrors();
                            break;
                        case "fail":
                            manager.FailScan(ScanStatus.Failed, "the case database is gone");
                            break;
                        case "cancel":
                            manager.CancelScan();
                            break;
                        default:
                            output.WriteLine($"unknown outcome {args[0]}");
                            // Exit code 2 marks an unknown argument, as in Logs and Profiles; no
                            // status is printed in that case.
                            return 2;
                    }
                    output.WriteLine($"status: {manager.ScanStatus}");
                    output.WriteLine($"cancelled: {cancellation.IsCancellationRequested}, child cancelled: {child.IsCancellationRequested}, search cancelled: {controller.IsSearchCancelled()}");
                }
            }
            return 0;
        }

        /// <summary>The scan fails once the search licence stays lost past the grace period.</summary>
        private int LicenceMonitor(string[] args, TextWriter output)
        {
            var licenceManager = new RefusingLicenseManager();
            using (var controller = new SearchStatusController())
            using (var cancellation = new CancellationTokenSource())
            {
                var manager = new ScanStateManager(controller, cancellation);
                var failed = new ManualResetEventSlim();
                manager.ScanFailed += (s, e) =>
                {
                    output.WriteLine($"scan failed: {e.ScanStatus}: {e.Reason}");
                    failed.Set();
                };
                var monitor = new ScanStateLicenseMonitor(manager, licenceManager, _scope.Resolve<IEngineTelemetryManager>(),
                    Logger.Null, TimeSpan.FromMilliseconds(int.Parse(args[0])));
                monitor.StartMonitoring();
                output.WriteLine($"licence valid: {licenceManager.CheckLicense()}");
                // The wait allows five seconds beyond the grace period for the monitor to fail the
                // scan; for example, 2000 gives a 7000 ms wait. Exit code 0 means the scan failed
                // in time, and 1 means it did not.
                bool hasFailed = failed.Wait(TimeSpan.FromMilliseconds(int.Parse(args[0]) + 5000));
                monitor.StopMonitoring();
                output.WriteLine($"status: {manager.ScanStatus}");
                return hasFailed ? 0 : 1;
            }
        }

        /// <summary>Samples this process's CPU and RAM use and reports average and peak.</summary>
        private int Monitor(string[] args, TextWriter output)
        {
            int milliseconds = int.Parse(args[0]);
            var monitors = new BaseMonitor[] { new CpuMonitor(TimeSpan.FromMilliseconds(100)), new RamMonitor(TimeSpan.FromMilliseconds(100)) };
            foreach (BaseMonitor monitor in monitors)
            {
                monitor.Start();
            }
            var stopwatch = Stopwatch.StartNew();
            while (stopwatch.ElapsedMilliseconds < milliseconds)
            {
                // This busy loop gives the CPU monitor load to measure; the square root is
                // discarded.
                Math.Sqrt(stopwatch.ElapsedTicks);
            }
            foreach (BaseMonitor monitor in monitors)
            {
                // Each monitor is stopped, reported and disposed in turn.
                monitor.Stop();
                monitor.Report((name, value) => output.WriteLine($"{name}: {value}"));
                monitor.Dispose();
            }
            return 0;
        }

        /// <summary>The number of worker threads for a preferred number.</summary>
        private int Threads(string[] args, TextWriter output)
        {
            output.WriteLine(EngineThreadCalculator.CalculateNumThreads(int.Parse(args[0])));
            return 0;
        }

        /// <summary>Reads the stack trace of another thread while it waits.</summary>
        private int Stack(string[] args, TextWriter output)
        {
            int milliseconds = int.Parse(args[0]);
            var started = new ManualResetEvent(false);
            // This is a background thread, so when reading the trace fails and the method returns
            // without Join, the thread does not keep the process alive.
            var thread = new Thread(() => WaitingThread(started, milliseconds)) { Name = "waiting thread", IsBackground = true };
            thread.Start();
            started.WaitOne();
            // The started event only proves the thread has begun. The 50 ms pause lets it reach
            // Thread.Sleep, so the trace is read while it waits.
            Thread.Sleep(50);
            StackTrace trace;
            try
            {
                trace = ThreadUtilities.GetStackTrace(thread);
            }
            catch (Exception e)
            {
                output.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                return 1;
            }
            thread.Join();
            if (trace == null)
            {
                output.WriteLine("no stack trace");
                return 1;
            }
            // GetFrames may return null, and the empty array then prints no frames. GetMethod may
            // also be null, which leaves the names blank.
            foreach (StackFrame frame in trace.GetFrames() ?? new StackFrame[0])
            {
                output.WriteLine($"at {frame.GetMethod()?.DeclaringType?.Name}.{frame.GetMethod()?.Name}");
            }
            return 0;
        }

        private static void WaitingThread(ManualResetEvent started, int milliseconds)
        {
            started.Set();
            Thread.Sleep(milliseconds);
        }

        /// <summary>Gunzips a file; a buffer that is not gzip is left as it was.</summary>
        private int Gunzip(string[] args, TextWriter output)
        {
            byte[] bytes = File.ReadAllBytes(args[0]);
            int before = bytes.Length;
            // UnZip takes the array by reference and may replace it, so the input length is
            // recorded first.
            GZIP.UnZip(ref bytes);
            File.WriteAllBytes(args[1], bytes);
            output.WriteLine($"{before} bytes in, {bytes.Length} bytes out to {args[1]}");
            return 0;
        }

        /// <summary>Lists, zips, deletes or renames the log files of a folder.</summary>
        private int Logs(string[] args, TextWriter output)
        {
            // The log files are named by full path: ZipLogFiles names each zip entry after the last backslash.
            string folder = Path.GetFullPath(args[0]);
            switch (args[1])
            {
                case "list":
                    foreach (string file in FileHelpers.GetLogFiles(folder))
                    {
                        output.WriteLine($"log file: {Path.GetFileName(file)}");
                    }
                    break;
                case "zip":
                    FileHelpers.ZipLogFiles(folder);
                    break;
                case "delete":
                    // DeleteLogFiles is given a list that is built before any file is deleted.
                    FileHelpers.DeleteLogFiles(FileHelpers.GetLogFiles(folder).ToList());
                    break;
                case "rename":
                    FileHelpers.RenameExistingLog(folder);
                    break;
                default:
                    output.WriteLine($"unknown action {args[1]}");
                    return 2;
            }
            // After any action, the folder's files are listed in ordinal order so the output is
            // the same from run to run.
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                output.WriteLine(Path.GetFileName(file));
            }
            return 0;
        }

        /// <summary>Removes the temporary files and folders a scan leaves in a folder.</summary>
        private int CleanupTemp(string[] args, TextWriter output)
        {
            FileHelpers.CleanupTempFiles(args[0]);
            // Whatever the cleanup left behind is listed, in ordinal order.
            foreach (string entry in Directory.GetFileSystemEntries(args[0]).OrderBy(f => f, StringComparer.Ordinal))
            {
                output.WriteLine(Path.GetFileName(entry));
            }
            return 0;
        }

        /// <summary>Artifact-selection profiles kept as INI files in a folder.</summary>
        private int Profiles(string[] args, TextWriter output)
        {
            var controller = new ArtifactProfileController(args[0], new ArtifactProfileFactory(_scope.Resolve<IVersionHelper>()));
            controller.LoadProfiles();
            // Names must match exactly; First throws InvalidOperationException when no loaded
            // profile has the name.
            IArtifactProfile Named(string name) => controller.Profiles.First(p => p.Name == name);
            // Items start at args[3], after the folder, the action and the profile name.
            ArtifactProfileSelection Selection(int from) => new ArtifactProfileSelection(args.Skip(from).Select(item =>
            {
                // The item is split at the first colon only, so "Windows:a:b" gives platform
                // Windows and tag "a:b". An item without a colon throws. Enum.Parse here is
                // case-sensitive and throws on an unknown platform.
                string[] parts = item.Split(new[] { ':' }, 2);
                return new SelectedItem((Platform)Enum.Parse(typeof(Platform), parts[0]), parts[1]);
            }));
            switch (args[1])
            {
                case "list":
                    break;
                case "save":
                    controller.SaveNewProfile(args[2], Selection(3));
                    break;
                case "import":
                    output.WriteLine(controller.ImportProfile(args[2]) == null ? "not imported" : "imported");
                    break;
                case "delete":
                    controller.DeleteProfile(Named(args[2]));
                    break;
                case "default":
                    controller.SetProfileAsDefault(Named(args[2]));
                    break;
                case "update":
                    controller.UpdateProfile(Named(args[2]), true, Selection(3));
                    break;
                default:
                    output.WriteLine($"unknown action {args[1]}");
                    return 2;
            }
            foreach (IArtifactProfile profile in controller.Profiles)
            {
                output.WriteLine(profile);
                // Only ArtifactProfile instances get their items listed; other profile kinds print
                // just their own line.
                if (profile is ArtifactProfile)
                {
                    foreach (SelectedItem item in profile.Selection.SelectedItems)
                    {
                        output.WriteLine($"  {item.Platform}: {item.Tag}");
                    }
                }
            }
            return 0;
        }

        /// <summary>The search alerts of a .txt or .kws keyword list.</summary>
        private int Alerts(string[] args, TextWriter output)
        {
            // The extension test ignores case; any file not ending in .kws is read as a .txt list.
            IEnumerable<SearchAlert> alerts = args[0].EndsWith(".kws", StringComparison.OrdinalIgnoreCase)
                ? SearchAlert.FromKwsFile(args[0], true, false)
                : SearchAlert.FromTxtFile(args[0], true, false);
            foreach (SearchAlert alert in alerts)
            {
                output.WriteLine($"{alert.Keyword} regex={alert.Regex} case-sensitive={alert.CaseSensitive} audible={alert.AudibleAlert} email={alert.EmailAlert}");
            }
            return 0;
        }

        /// <summary>The presets and search levels offered for a folder, and each preset's search types.</summary>
        private int Presets(string[] args, TextWriter output)
        {
            var location = new LocationInfo
            {
                FriendlyName = args[0],
                ImagePath = args[0],
                Platform = Platform.Windows,
                Type = LocationSelectItemType.Directory,
            };
            if (args.Length > 1)
            {
                location.Type = LocationSelectItemType.ImageFile;
                // With a file-system name, the folder is presented as one volume of an image, read
                // through the native file system. The volume argument is not used.
                location.FileSystemInfo = new DiscUtils.FileSystemInfo(args[1], args[1], volume => new DiscUtils.DotNetWrapper.NativeFileSystem(args[0]));
            }
            var presetManager = _scope.Resolve<ISearchTypePresetManager>();
            foreach (string preset in _scope.Resolve<ISupportedSearchPresetManager>().PresetsForLocation(location))
            {
                // The preset is mapped to its search level and back to a preset. The Try result is
                // ignored, so "back" prints whatever the out value holds when there is no match.
                presetManager.TryGetPresetForSearchLevel(presetManager.PresetToSearchLevel(preset), out string back);
                output.WriteLine($"{preset} ({presetManager.GetNameForPreset(preset)}): level {presetManager.PresetToSearchLevel(preset)}, back to {back}");
                output.WriteLine($"  {string.Join(", ", presetManager.GetSearchTypes(location, preset))}");
            }
            return 0;
        }

        /// <summary>Reads, and optionally writes, the log level and the e-mail alert settings of a settings file.</summary>
        private int Settings(string[] args, TextWriter output)
        {
            // This path is static, so every later settings read and write in this process uses
            // this file.
            IniAndCaseSettings.SettingsFilePath = args[0];
            // A key needs at least one token after it, so a trailing key on its own is skipped.
            // The ++i consumes the log-level value. For email, i += 2 plus the loop's i++ passes
            // over the key, the setting name and the value.
            for (int i = 1; i + 1 < args.Length; i++)
            {
                if (args[i] == "log-level")
                {
                    // The level name is parsed ignoring case; an unknown name throws.
                    LoggingSettings.WriteLogLevel((LogLevel)Enum.Parse(typeof(LogLevel), args[++i], true));
                }
                else if (args[i] == "email" && i + 2 < args.Length)
                {
                    var email = new EmailSettings();
                    // SmtpAuth is printed below but is not in this list, so it cannot be set here.
                    // The name match ignores case, and First throws on an unknown setting.
                    var setting = new[] { email.SmtpServer, email.SmtpPort, email.AlertEmail, email.SmtpUser, email.SmtpPass, email.SmtpSavePass }
                        .First(s => s.Name.Equals(args[i + 1], StringComparison.OrdinalIgnoreCase));
                    setting.Value = args[i + 2];
                    email.WriteToDb();
                    i += 2;
                }
            }
            output.WriteLine($"log level: {LoggingSettings.ReadLogLevel()}");
            var read = new EmailSettings();
            foreach (var setting in new[] { read.SmtpServer, read.SmtpPort, read.AlertEmail, read.SmtpAuth, read.SmtpUser, read.SmtpSavePass, read.SmtpPass })
            {
                output.WriteLine($"{setting.Name}: {setting.Value}");
            }
            return 0;
        }

        /// <summary>The runtime dependencies that are missing, with the message each gives.</summary>
        private int Dependencies(string[] args, TextWriter output)
        {
            // Logger.Null discards the checker's log. ToList runs the check once, so the count and
            // the listing agree.
            var missing = _scope.Resolve<IDependencyChecker>().CheckDependencies(Logger.Null).ToList();
            output.WriteLine($"{missing.Count} missing");
            foreach (IDependency dependency in missing)
            {
                output.WriteLine(dependency.ErrorMessage);
            }
            return 0;
        }

        /// <summary>The licence messages and modules, and the IPC manager that does not communicate.</summary>
        private int Licence(string[] args, TextWriter output)
        {
            output.WriteLine(IefLicenseHelper.TrialExpiredMessage);
            output.WriteLine(IefLicenseHelper.InTrialModeMessage);
            output.WriteLine(IefLicenseHelper.LicenseLostInSearchMessage);
            output.WriteLine($"modules: {string.Join(", ", IefLicenseHelper.Modules)}");
            var ipc = new EmptyIpcManager();
            // Each task is waited on, so start, send and stop finish in that order.
            ipc.StartHost().Wait();
            ipc.SendSearchUpdateMessage(Guid.NewGuid(), default, "update", 50).Wait();
            ipc.StopHost().Wait();
            output.WriteLine("ipc: started, sent and stopped without communicating");
            return 0;
        }

        /// <summary>The plugin files of a folder, as absolute paths.</summary>
        private int Plugins(string[] args, TextWriter output)
        {
            foreach (string file in _scope.Resolve<Zaldaro.Plugins.IPluginDirectoryEnumerator>().EnumerateFiles(args[0], args[1], SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                output.WriteLine(file);
            }
            return 0;
        }

        /// <summary>The global size options, and the option keys of file hashing and hash sets.</summary>
        private int Options(string[] args, TextWriter output)
        {
            var options = new OptionsManager();
            // The global options are added first so that Get returns their values.
            options.AddGlobalOptions();
            output.WriteLine($"{GlobalOptions.MaxDocumentSize.Name}: {options.Get(GlobalOptions.MaxDocumentSize)}");
            output.WriteLine($"{GlobalOptions.MaxAttachmentSize.Name}: {options.Get(GlobalOptions.MaxAttachmentSize)}");
            output.WriteLine($"{GlobalOptions.MaxBufferSize.Name}: {options.Get(GlobalOptions.MaxBufferSize)}");
            output.WriteLine($"{Common.FileHashingOptions.FileHashingType.Name}: {options.Get(Common.FileHashingOptions.FileHashingType)}");
            output.WriteLine($"{Common.FileHashingOptions.FileHashingLimit.Name}: {options.Get(Common.FileHashingOptions.FileHashingLimit)}");
            output.WriteLine($"{Common.HashSetsManagerOptions.HashDbDirectory.Name}: {options.Get(Common.HashSetsManagerOptions.HashDbDirectory)}");
            output.WriteLine($"{Common.HashSetsManagerOptions.ServerPort.Name}: {options.Get(Common.HashSetsManagerOptions.ServerPort)}");
            return 0;
        }

        /// <summary>The case error reason, with its formatting values, for a kind of exception.</summary>
        private int ErrorReason(string[] args, TextWriter output)
        {
            // Without a name argument, "volume" is used.
            string name = args.Length > 1 ? args[1] : "volume";
            Exception exception;
            switch (args[0])
            {
                case "root": exception = new FilesystemRootDirectoryException(name); break;
                case "open": exception = new FilesystemOpenException(7, "vol-7", name); break;
                case "retrieval": exception = new FilesystemRetrievalException(7, "vol-7", name); break;
                case "decryption": exception = new DecryptionException(new Zaldaro.Io.Encryption.Api.Decryption.DecryptionContext(Zaldaro.Io.Encryption.Plugins.Common.PasswordContainerEncryptionType.Instance, new Zaldaro.Io.Encryption.Api.Attacks.PasswordAttack(name)), "wrong password", null); break;
                case "unavailable": exception = new DecryptionException(null, "source gone", new DiscUtils.Exceptions.SourceUnavailableException(name)); break;
                case "io": exception = new DecryptionException(null, "read failed", new IOException(name)); break;
                // "generic" and any unlisted kind fall back to an InvalidOperationException.
                default: exception = new InvalidOperationException(name); break;
            }
            var reason = _scope.Resolve<IExceptionToErrorReasonConverter>().GetErrorReason(exception);
            // Null format parameters print as empty brackets.
            output.WriteLine($"{reason.ErrorReason.FriendlyReason} [{string.Join(", ", reason.StringFormatParameters ?? new string[0])}]");
            return 0;
        }

        /// <summary>Hex-escapes a source name made only of whitespace.</summary>
        private int Sanitize(string[] args, TextWriter output)
        {
            output.WriteLine(_scope.Resolve<ISourceNameSanitizer>().Sanitize(args[0]));
            return 0;
        }

        /// <summary>
        /// Runs SQL on a SQLite file with SQLite's log on. The engine hands each SQLite log message to the trace as
        /// "SQLite &lt;kind&gt; (&lt;code&gt;): &lt;message&gt;"; the SqliteDebugLogger listener sends those lines, and no others, to the log.
        /// </summary>
        private int SqliteTrace(string[] args, TextWriter output)
        {
            var listener = new SqliteDebugLogger(new WriterLogger(output));
            // ErrorCode is tested as a boxed int. A nonzero code is labelled "error"; zero or a
            // non-int code is labelled "message".
            SQLiteLogEventHandler traceSqliteLog = (sender, e) => Trace.WriteLine($"SQLite {(e.ErrorCode is int code && code != 0 ? "error" : "message")} ({e.ErrorCode}): {e.Message}");
            // Trace listeners and SQLiteLog.Log are process-wide, so the finally block removes
            // both. Otherwise each later run would add another listener and handler and repeat
            // every line.
            Trace.Listeners.Add(listener);
            SQLiteLog.Initialize();
            SQLiteLog.Enabled = true;
            SQLiteLog.Log += traceSqliteLog;
            try
            {
                using (var connection = new SQLiteConnection($"Data Source={args[0]}"))
                using (var command = new SQLiteCommand(args[1], connection))
                {
                    connection.Open();
                    output.WriteLine($"{command.ExecuteNonQuery()} row(s) changed");
                }
            }
            catch (SQLiteException e)
            {
                // Only SQLiteException is caught, and the command still returns 0. Other
                // exceptions leave after the finally block has detached the logging.
                output.WriteLine($"error: {e.ResultCode}");
            }
            finally
            {
                SQLiteLog.Log -= traceSqliteLog;
                Trace.Listeners.Remove(listener);
            }
            return 0;
        }

        /// <summary>A lost case-database connection is reported once, however often it is met.</summary>
        private int LostConnection(string[] args, TextWriter output)
        {
            int reports = 0;
            var handler = new MissingConnectionErrorHandler(e => reports++, new WriterLogger(output));
            // The count is parsed on every pass; 0 or a negative number runs no pass.
            for (int i = 0; i < int.Parse(args[0]); i++)
            {
                output.WriteLine($"handled: {handler.TryHandleMissingConnection(new SQLiteException(SQLiteErrorCode.IoErr, "disk I/O error"))}");
            }
            // An error other than an I/O error shows whether the handler also takes it. The
            // reports counter counts how often the handler called back.
            output.WriteLine($"handled a constraint error: {handler.TryHandleMissingConnection(new SQLiteException(SQLiteErrorCode.Constraint, "constraint"))}");
            output.WriteLine($"reported {reports} time(s)");
            return 0;
        }
    }
}
