using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DiscUtils.DriveUtilities;
using Zaldaro.Analytics;
using Zaldaro.Analytics.GoogleAnalytics;
using Zaldaro.ApplicationSettings;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Atlas;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.Monitors;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.ProblemPublisher;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.Telemetry;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Features;
using Zaldaro.Features.AppConfig;
using Zaldaro.FileHashing;
using Zaldaro.Logging;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;
using Zaldaro.Model.Case.Errors;
using Zaldaro.Utilities.Exceptions;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using AtlasCase = Zaldaro.AtlasIntegration.Api.Case;

namespace Zaldaro.Engine.Host.Reports
{
    /// <summary>
    /// Commands of the report, telemetry, machine and Atlas jobs.
    /// </summary>
    public sealed class ReportsCommands : ICommandGroup
    {
        /// <summary>
        /// The feature turned on in each temporary features file. ToString("B") writes it in
        /// braces.
        /// </summary>
        private static readonly Guid AtlasFeature = new Guid("{35254E57-A71B-45A7-8412-2B6E454B5821}");

        private readonly Func<TextSummaryWriter> _textWriter;
        private readonly Func<XmlSummaryWriter> _xmlWriter;
        private readonly IMachineInfoFactory _machineInfoFactory;
        private readonly IWmiWrapper _wmiWrapper;
        private readonly Func<IScanCompleteNotesFactory> _notesFactory;
        private readonly Func<IFeatureManager, IApplicationSettings, IAtlasWrapper> _atlasWrapperFactory;

        public ReportsCommands(Func<TextSummaryWriter> textWriter, Func<XmlSummaryWriter> xmlWriter, IMachineInfoFactory machineInfoFactory,
            IWmiWrapper wmiWrapper, Func<IScanCompleteNotesFactory> notesFactory,
            Func<IFeatureManager, IApplicationSettings, IAtlasWrapper> atlasWrapperFactory)
        {
            _textWriter = textWriter;
            _xmlWriter = xmlWriter;
            _machineInfoFactory = machineInfoFactory;
            _wmiWrapper = wmiWrapper;
            _notesFactory = notesFactory;
            _atlasWrapperFactory = atlasWrapperFactory;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            // The minimum of 2 covers the output folder and the case number. Everything after them
            // is optional.
            const string summaryUsage = "<output folder> <case number> [category/artifact/count[/evidence] ...] [--type=<case type>] [--privileged=Exclude|Tag] [--keyword=<tag>/<value>/<hits> ...]";
            table["report-text"] = new Command(summaryUsage, 2, ReportText);
            table["report-xml"] = new Command(summaryUsage, 2, ReportXml);
            table["problem"] = new Command("<source> <details> [exception message]", 2, Problem);
            table["telemetry"] = new Command("<evidence folder> <case folder> [case type]", 2, Telemetry);
            table["machine"] = new Command("", 0, Machine);
            table["drive"] = new Command("<drive letter> <physical drive name> ...", 2, Drive);
            // A minimum of 0, so "notes" with no arguments runs with no note factories.
            table["notes"] = new Command("<note> ...", 0, Notes);
            // Four positional arguments are required. Every later argument is added to the server
            // as a case type.
            table["atlas"] = new Command("<server url, or \"\" for none> <api key> <evidence folder> <user> [case type ...]", 4, Atlas);
            table["atlas-exam"] = new Command("<server url> <api key> <evidence folder> <html file> [category/artifact/count ...]", 4, AtlasExam);
        }

        /// <summary>The case report as text, "Case Information.txt" in the output folder.</summary>
        private int ReportText(string[] args, TextWriter output)
        {
            var summary = BuildSummary(args, new List<IResourceMonitor>());
            var writer = _textWriter();
            // Both writers write to the output folder. The text file is then read back, so a run
            // that leaves no file throws there.
            writer.WriteSummary(summary, null, null, args[0]);
            writer.WritePostScanSummary(summary, args[0]);
            var path = Path.Combine(args[0], "Case Information.txt");
            output.WriteLine($"wrote {path}");
            output.Write(File.ReadAllText(path));
            return 0;
        }

        /// <summary>The case report as XML, "Case Information.xml", with the CPU and RAM of this process while it ran.</summary>
        private int ReportXml(string[] args, TextWriter output)
        {
            // The monitors start before the summary that holds them is built.
            var cpu = new CpuMonitor(TimeSpan.FromMilliseconds(100));
            var ram = new RamMonitor(TimeSpan.FromMilliseconds(100));
            cpu.Start();
            ram.Start();
            var summary = BuildSummary(args, new List<IResourceMonitor> { cpu, ram });
            // 400 ms at a 100 ms interval leaves room for about four samples. The monitors are
            // stopped before the XML is written, so the report sees a finished set.
            Thread.Sleep(400);
            cpu.Stop();
            ram.Stop();
            _xmlWriter().WriteSummary(summary, null, null, args[0]);
            var path = Path.Combine(args[0], "Case Information.xml");
            output.WriteLine($"wrote {path}");
            output.WriteLine(File.ReadAllText(path));
            return 0;
        }

        /// <summary>One scan problem published to the log and to telemetry.</summary>
        private int Problem(string[] args, TextWriter output)
        {
            var telemetry = new TelemetryLogManager();
            // Lines already in the telemetry log are counted so that only this run's lines are
            // printed. With no log yet the count is 0.
            var before = LineCount(telemetry.LogFilePath);
            var source = new SearchableSource(args[0], SearchType.AllFilesAndFolders, PlatformIds.Windows);
            // The exception message is optional. Without it the problem is published with a null
            // exception.
            var exception = args.Length > 2 ? new InvalidDataException(args[2]) : null;
            var publishers = new IProblemPublisher[]
            {
                new LoggingProblemPublisher(new WriterLogger(output)),
                new TelemetryProblemPublisher(telemetry, new GoogleAnalyticsExceptionStringFormatter(new ExceptionStringFormatter()))
            };
            // Both publishers get the same problem. The logging one writes straight to the output,
            // and the telemetry one writes to the log printed afterwards.
            foreach (var publisher in publishers)
            {
                publisher.PublishProblem(typeof(EmailAddressHunter), source, ErrorGroupRegistry.MissingData, ErrorReasonRegistry.GenericFailure,
                    exception, args[1]);
            }
            PrintNewLines(telemetry.LogFilePath, before, output);
            return 0;
        }

        /// <summary>The telemetry of scan start, case-writing start and scan completion for a scan of one folder.</summary>
        private int Telemetry(string[] args, TextWriter output)
        {
            var telemetry = new TelemetryLogManager();
            var before = LineCount(telemetry.LogFilePath);
            var settings = new InMemoryApplicationSettings();
            // The case type is the optional third argument. Null gives an unset case type.
            var scanDefinition = BuildScanDefinition(args[0], args[1], args.Length > 2 ? args[2] : null);
            var registrar = new ScanTelemetryMetricRegistrarFactory(true).Create(telemetry, telemetry, telemetry, CliLogger.Instance);
            // Taken before the first event so that the completion details cover the whole
            // sequence.
            var start = DateTime.Now;
            // The events go in a scan's order: scan starting, case writing starting, scan
            // completed.
            registrar.OnScanStarting(this, new ScanStartingEventArgs(scanDefinition, settings));
            registrar.OnCaseWritingStarting(this, new CaseWritingStartedEventArgs(new CategorizeFilesWithHashImporter(CliLogger.Instance, null)));
            var dynamicImager = new DynamicImager(null, new ScanStateManager(SearchStatusController.Instance, new CancellationTokenSource()),
                scanDefinition.CaseInfo, settings, new EvidenceSourceToSearchDefinitionConverter(null, null));
            var config = new SearchApplicationConfig("host", Path.GetTempPath(), null, dynamicImager, null, null, null);
            registrar.OnScanCompleted(this, new ScanCompletedEventArgs(null, args[1], config, scanDefinition, settings, null,
                new ScanCompleteDetails(ScanStatus.ExitCodeSucceeded, start, DateTime.Now), null));
            output.WriteLine($"metrics: {registrar.Metrics.Count}");
            output.WriteLine($"telemetry log: {telemetry.LogFilePath}");
            PrintNewLines(telemetry.LogFilePath, before, output);
            return 0;
        }

        /// <summary>This machine as MachineInfo and ProcessorUtilities describe it.</summary>
        private int Machine(string[] args, TextWriter output)
        {
            var machine = _machineInfoFactory.Create();
            output.WriteLine($"RAM bytes: {machine.TotalPhysicalMemory}");
            output.WriteLine($"OS: {machine.OperatingSystemVersion}");
            output.WriteLine($"logical processors: {machine.NumberOfLogicalProcessors}");
            output.WriteLine($"manufacturer: {machine.ComputerManufacturer()}");
            output.WriteLine($"model: {machine.ComputerModel()}");
            output.WriteLine($"UUID: {machine.UniqueIdentifier()}");
            foreach (var name in machine.ProcessorName())
            {
                output.WriteLine($"processor: {name}");
            }
            foreach (var gpu in machine.GpuMakeAndModel())
            {
                output.WriteLine($"GPU: {gpu}");
            }
            output.WriteLine($"antivirus: {string.Join(", ", machine.EnabledAntivirusProducts())}");
            output.WriteLine($"Windows Defender active: {machine.IsWindowsDefenderActive()}");
            var processors = ProcessorUtilities.GetProcessorsInformation();
            for (var i = 0; i < processors.Length; i++)
            {
                var p = processors[i];
                output.WriteLine($"CPU{i}: {p.Name}; data width {p.DataWidth}; address width {p.AddressWidth}; cores {p.NumberOfCores}; logical processors {p.NumberOfLogicalProcessors}");
            }
            return 0;
        }

        /// <summary>The physical drive, among those named, that holds the logical disk of a drive letter (here: a mount point's first character).</summary>
        private int Drive(string[] args, TextWriter output)
        {
            // Only the first character is passed on, so longer input is refused here rather than
            // cut short. Exit codes: 2 for bad input, 1 for no drive found, 0 for found.
            if (args[0].Length != 1)
            {
                output.WriteLine($"error: '{args[0]}' is not one character");
                return 2;
            }
            // Each drive's index is its position among the named drives, counting from 0.
            var drives = args.Skip(1).Select((name, index) => (IPhysicalDrive)new PhysicalDrive(index, name)).ToList();
            var drive = _wmiWrapper.GetPhysicalDriveForDriveLetter(args[0][0], drives);
            output.WriteLine(drive == null ? "no physical drive found" : $"physical drive: {drive.Name} (device {drive.DeviceId})");
            return drive == null ? 1 : 0;
        }

        /// <summary>The end-of-scan notes, one note factory per argument.</summary>
        private int Notes(string[] args, TextWriter output)
        {
            var notes = _notesFactory();
            notes.AddNotesFactories(args.Select(a => (INotesFactory)new NotesFactory(a)).ToArray());
            var collected = notes.Notes;
            output.WriteLine($"notes: {collected.Count}");
            foreach (var note in collected)
            {
                output.WriteLine(note);
            }
            return 0;
        }

        /// <summary>
        /// Connects to the in-process Atlas server, lists users and case types, chooses the user, creates and
        /// updates the case, registers the evidence item, sends an event and reads cases and evidence back. With no
        /// server URL no server is set up, and the run goes through the wrapper that does nothing.
        /// </summary>
        private int Atlas(string[] args, TextWriter output)
        {
            var server = args[0].Length == 0 ? null : AtlasIntegrationBuilder.ServerFor(args[0]);
            // The user named here is added so that the selection by display name further on can
            // match it.
            server?.AddUser(args[3]);
            foreach (var caseType in args.Skip(4))
            {
                server?.AddCaseType(caseType);
            }
            using (var features = new TemporaryAtlasFeatures())
            {
                var atlas = _atlasWrapperFactory(features.Manager, AtlasSettings(args[0], args[1]));
                output.WriteLine($"enabled: {atlas.Enabled}");
                // .Result blocks until each call finishes.
                var users = atlas.GetUsers().Result;
                // Report prints the line and returns the outcome. Any failed step ends the run
                // with exit code 1.
                if (!Report(output, "users", users.IsOk, users.IsOk ? string.Join(", ", users.Value.Select(u => $"{u.Id} {u.DisplayName}")) : users.Err?.ToString()))
                {
                    return 1;
                }
                // FirstOrDefault gives null when no user has that display name, and null is then
                // passed to SelectUser.
                atlas.SelectUser(users.Value.FirstOrDefault(u => u.DisplayName == args[3]));
                var caseTypes = atlas.GetCaseTypes().Result;
                if (!Report(output, "case types", caseTypes.IsOk, caseTypes.IsOk ? string.Join(", ", caseTypes.Value.Select(t => $"{t.Value} '{t.FriendlyName}'")) : caseTypes.Err?.ToString()))
                {
                    return 1;
                }
                // The case is created without a type; the update then fills in the type chosen for the scan.
                var chosenType = caseTypes.Value.LastOrDefault();
                // The last listed case type is used, and only when it is set. Otherwise the scan
                // keeps an unset type.
                var scanDefinition = BuildScanDefinition(args[2], Path.GetTempPath(), chosenType?.IsSet() == true ? chosenType.FriendlyName : null);
                if (!OpenCase(atlas, scanDefinition, new UnsetCaseType(), output))
                {
                    return 1;
                }
                // Read only after OpenCase, whose report already reads the case from these case
                // details.
                var atlasCase = scanDefinition.CaseDetails.AtlasCase;
                var cases = atlas.GetCasesSummaries().Result;
                if (!Report(output, "cases", cases.IsOk, cases.IsOk ? string.Join(", ", cases.Value.Select(c => c.Title)) : cases.Err?.ToString()))
                {
                    return 1;
                }
                // A case that cannot be read back (the wrapper that does nothing has none) is reported, and the run goes on with the case made.
                var fetched = atlas.GetCase(atlasCase).Result;
                var found = Report(output, "case", fetched.IsOk, fetched.IsOk ? $"{fetched.Value.Title} at {fetched.Value.Url}, type '{fetched.Value.Metadata?.Type}'" : fetched.Err?.ToString());
                // Falls back to the case made here when reading it back failed.
                var updated = atlas.TryUpdateCase(found ? fetched.Value : atlasCase, scanDefinition).Result;
                if (!Report(output, "case updated", updated.IsOk, updated.IsOk ? $"type '{scanDefinition.CaseDetails.AtlasCase?.Metadata?.Type}'" : updated.Err?.ToString()))
                {
                    return 1;
                }
                // BuildScanDefinition always makes exactly one search definition, so First does
                // not throw.
                var searchDefinition = scanDefinition.SearchDefinitions.First();
                if (!WriteItem(atlas, searchDefinition, atlasCase, output))
                {
                    return 1;
                }
                var sent = atlas.TrySendNotification("Processing started", $"Evidence {searchDefinition.LocationInfo.EvidenceNumber}", false, atlasCase, searchDefinition.AtlasItem).Result;
                // The server's event count shows 0 when no server was set up.
                if (!Report(output, "event", sent.IsOk, sent.IsOk ? $"sent ({server?.Events.Count ?? 0} on the server)" : sent.Err?.ToString()))
                {
                    return 1;
                }
                var evidence = atlas.GetCaseEvidence(atlasCase, AtlasIntegrationCaseMode.Create).Result;
                // The exit code depends on this last step. A null device type prints as an empty
                // list.
                return Report(output, "evidence", evidence.IsOk, evidence.IsOk ? string.Join(", ", evidence.Value.Select(i => $"{i.Title} ({i.Metadata?.Size} GB, {string.Join("/", i.Metadata?.DeviceType ?? new string[0])})")) : evidence.Err?.ToString()) ? 0 : 1;
            }
        }

        /// <summary>Posts the exam of a scan of one folder to the in-process Atlas server and writes its HTML to a file.</summary>
        private int AtlasExam(string[] args, TextWriter output)
        {
            // A server URL is required here. The server is read directly further on, to find the
            // exam posted.
            var server = AtlasIntegrationBuilder.ServerFor(args[0]);
            using (var features = new TemporaryAtlasFeatures())
            {
                var atlas = _atlasWrapperFactory(features.Manager, AtlasSettings(args[0], args[1]));
                var scanDefinition = BuildScanDefinition(args[2], Path.GetTempPath(), null);
                var searchDefinition = scanDefinition.SearchDefinitions.First();
                // A failed case creation leaves atlasCase null, which ends the run.
                var atlasCase = OpenCase(atlas, scanDefinition, new UnsetCaseType(), output) ? scanDefinition.CaseDetails.AtlasCase : null;
                if (atlasCase == null || !WriteItem(atlas, searchDefinition, atlasCase, output))
                {
                    return 1;
                }
                // The summary goes to the evidence folder, under the case number of the scan
                // definition. A result with fewer than four parts gets the evidence number
                // appended. For example, with evidence folder "D:\ev", "Email/Address/3" becomes
                // "Email/Address/3/ev". Options beginning with "--" are passed through unchanged.
                var summaryArgs = new[] { args[2], scanDefinition.CaseInfo.CaseNumber }.Concat(args.Skip(4)
                    .Select(a => a.StartsWith("--", StringComparison.Ordinal) || a.Split('/').Length > 3 ? a : a + "/" + searchDefinition.LocationInfo.EvidenceNumber)).ToArray();
                var summary = BuildSummary(summaryArgs, new List<IResourceMonitor>());
                // Counted before posting, so skipping this many exams finds the one this post
                // added.
                var examsBefore = server.Exams.Count;
                var written = atlas.TryWriteExamDetails(summary, searchDefinition, atlasCase, searchDefinition.AtlasItem).Result;
                if (!Report(output, "exam", written.IsOk, written.IsOk ? "posted" : written.Err?.ToString()))
                {
                    return 1;
                }
                var exam = server.Exams.Skip(examsBefore).FirstOrDefault();
                if (exam == null)
                {
                    output.WriteLine("error: no exam on the server");
                    return 1;
                }
                // The HTML is the first new note of the exam. An empty note gives exit code 1
                // below.
                var html = exam.NewNotes.First().Result;
                File.WriteAllText(args[3], html);
                output.WriteLine($"exam {exam.Id}: case {exam.CaseId}, item {exam.ItemId}, tags {string.Join(", ", exam.Tags)}, note '{exam.NewNotes.First().Action}'");
                output.WriteLine($"wrote {args[3]} ({html.Length} characters)");
                return html.Length > 0 ? 0 : 1;
            }
        }

        /// <summary>
        /// Creates the case titled "Case of " plus the evidence folder name, with the given case
        /// type.
        /// </summary>
        private static bool OpenCase(IAtlasWrapper atlas, ScanDefinition scanDefinition, ICaseType caseType, TextWriter output)
        {
            var created = atlas.TryWriteCaseDetails(AtlasIntegrationCaseMode.Create, caseType, "Case of " + scanDefinition.SearchDefinitions.First().LocationInfo.FriendlyName, scanDefinition).Result;
            return Report(output, "case created", created.IsOk, created.IsOk ? $"case number {scanDefinition.CaseInfo.CaseNumber}, type '{scanDefinition.CaseDetails.AtlasCase?.Metadata?.Type}'" : created.Err?.ToString());
        }

        private static bool WriteItem(IAtlasWrapper atlas, ISearchDefinition searchDefinition, AtlasCase atlasCase, TextWriter output)
        {
            var item = atlas.TryWriteItemDetails(searchDefinition, atlasCase).Result;
            return Report(output, "item", item.IsOk, item.IsOk ? $"{searchDefinition.AtlasItem?.Title} (id {searchDefinition.AtlasItem?.Id})" : item.Err?.ToString());
        }

        /// <summary>
        /// Writes "what: text", or "error: what: text" on failure, and returns the outcome so
        /// callers can stop on false.
        /// </summary>
        private static bool Report(TextWriter output, string what, bool ok, string text)
        {
            output.WriteLine(ok ? $"{what}: {text}" : $"error: {what}: {text}");
            return ok;
        }

        /// <summary>
        /// Atlas is always enabled here. The URL may be "", and then the wrapper is built with no
        /// server.
        /// </summary>
        private static InMemoryApplicationSettings AtlasSettings(string url, string key)
        {
            var settings = new InMemoryApplicationSettings();
            settings.Set(SettingsKey.ATLAS_ENABLED, true);
            settings.Set(SettingsKey.ATLAS_SERVER_URL, url);
            settings.Set(SettingsKey.ATLAS_API_KEY, key);
            return settings;
        }

        /// <summary>
        /// A case summary from the command line: output folder, case number, then results as
        /// category/artifact/count[/evidence] and options --type=, --privileged= and --keyword=tag/value/hits.
        /// </summary>
        private static CaseSummary BuildSummary(string[] args, IReadOnlyList<IResourceMonitor> monitors)
        {
            // Start and end are one minute apart, matching the one-minute SearchDuration.
            var now = DateTime.Now;
            var summary = new CaseSummary(monitors)
            {
                OutputFolder = Path.GetFullPath(args[0]),
                ImageOutputPath = Path.GetFullPath(args[0]),
                CaseNumber = args[1],
                CaseType = new UnsetCaseType(),
                ProductName = "Zaldaro Engine Host",
                Examiner = Environment.UserName,
                UserName = Environment.UserName,
                HostName = Environment.MachineName,
                CaseDescription = "Case " + args[1],
                StartTime = now.AddMinutes(-1),
                EndTime = now,
                SearchDuration = TimeSpan.FromMinutes(1),
                Outcome = ScanStatus.ExitCodeSucceeded,
                SearchingMode = SearchingMode.ParseAndCarve,
                BacklogItemsToSearch = new Dictionary<Platform, BacklogItem>(),
                PrivilegedContentKeywords = new List<ITaggableKeyword>(),
                PrivilegedContentKeywordMatchCounter = new Dictionary<ITaggableKeyword, int>()
            };
            var keywordCounts = new Dictionary<ITaggableKeyword, int>();
            // Arguments are read in order. For the same option, a later occurrence replaces the
            // earlier value.
            foreach (var arg in args.Skip(2))
            {
                if (arg.StartsWith("--type=", StringComparison.Ordinal))
                {
                    // Substring(7) drops "--type=".
                    summary.CaseType = new CustomCaseType(arg.Substring(7), 18);
                }
                else if (arg.StartsWith("--privileged=", StringComparison.Ordinal))
                {
                    // The name is matched ignoring case. An unknown name makes Enum.Parse throw.
                    summary.PrivilegedContentMode = (PrivilegedContentMode)Enum.Parse(typeof(PrivilegedContentMode), arg.Substring(13), true);
                }
                else if (arg.StartsWith("--keyword=", StringComparison.Ordinal))
                {
                    var parts = arg.Substring(10).Split('/');
                    // The form is tag/value/hits, and hits defaults to 0. A value is required, or
                    // parts[1] throws. The indexer replaces the count of an equal keyword rather
                    // than throwing.
                    keywordCounts[new TaggableKeyword(parts[1], false, parts[0])] = parts.Length > 2 ? int.Parse(parts[2], CultureInfo.InvariantCulture) : 0;
                }
                else
                {
                    var parts = arg.Split('/');
                    // category/artifact/count are required and the count must be an integer. The
                    // evidence part defaults to empty. "Web/URL/12/E1" gives ("Web", "URL", 12,
                    // "E1").
                    summary.Results.Add((parts[0], parts[1], int.Parse(parts[2], CultureInfo.InvariantCulture), parts.Length > 3 ? parts[3] : string.Empty));
                }
            }
            // Both are set from the same dictionary after the loop, so the keyword list and the
            // counts always match.
            summary.PrivilegedContentKeywords = keywordCounts.Keys.ToList();
            summary.PrivilegedContentKeywordMatchCounter = keywordCounts;
            return summary;
        }

        /// <summary>A scan definition with one files-and-folders search of the evidence folder, written to the case folder.</summary>
        private static ScanDefinition BuildScanDefinition(string evidenceFolder, string caseFolder, string caseTypeName)
        {
            var folder = Path.GetFullPath(evidenceFolder);
            // A missing evidence folder throws before anything is built.
            if (!Directory.Exists(folder))
            {
                throw new DirectoryNotFoundException("No folder " + folder);
            }
            // The total size of all files in all subfolders, or 0 for an empty folder. GetFiles
            // throws on a subfolder it cannot read.
            var size = Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
            var location = new LocationInfo
            {
                FriendlyName = Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)),
                Path = new List<string> { folder },
                Platform = Platform.Windows,
                Type = LocationSelectItemType.Folder,
                EvidenceNumber = Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)),
                Size = size
            };
            var searchDefinition = new SearchDefinition(SearchDefType.FilesAndFolders) { LocationInfo = location };
            ICaseType caseType = caseTypeName == null ? (ICaseType)new UnsetCaseType() : new CustomCaseType(caseTypeName, 18);
            var scanDefinition = new ScanDefinition
            {
                SearchDefinitions = new ISearchDefinition[] { searchDefinition },
                Keywords = new List<Keyword>(),
                BacklogItemsToSearch = new Dictionary<Platform, BacklogItem>(),
                ArtifactSelection = new Dictionary<Platform, IList<Zaldaro.Artifacts.Api.IArtifact>>
                {
                    [Platform.Windows] = new List<Zaldaro.Artifacts.Api.IArtifact> { new EmailAddressArtifact() }
                }
            };
            // The case number is always "HOST-1".
            scanDefinition.CaseInfo = new Zaldaro.Application.Ief.Case.CaseInfo
            {
                CaseNumber = "HOST-1",
                CasePath = Path.GetFullPath(caseFolder),
                CaseType = caseType
            };
            // The case details share the path and case type of the case info.
            scanDefinition.CaseDetails = new CaseDetails(null, scanDefinition.CaseInfo.CasePath, null, caseType, new List<IScanDetails>());
            return scanDefinition;
        }

        private static int LineCount(string path)
        {
            return File.Exists(path) ? File.ReadAllLines(path).Length : 0;
        }

        private static void PrintNewLines(string path, int skip, TextWriter output)
        {
            // A missing file prints nothing. Otherwise the lines counted earlier are skipped.
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path).Skip(skip) : Enumerable.Empty<string>())
            {
                output.WriteLine(line);
            }
        }

        /// <summary>The Atlas feature switched on for one run, in a features file of its own, as the calling application would.</summary>
        private sealed class TemporaryAtlasFeatures : IDisposable
        {
            /// <summary>
            /// The Guid in "N" form makes the file name unique to each instance.
            /// </summary>
            private readonly string _path = Path.Combine(Path.GetTempPath(), "atlas-features-" + Guid.NewGuid().ToString("N") + ".conf");

            public TemporaryAtlasFeatures()
            {
                // A single line, "{guid} = on". It is written before the manager opens the file.
                File.WriteAllText(_path, AtlasFeature.ToString("B") + " = on" + Environment.NewLine);
                Manager = new FileFeatureManager(_path);
                Manager.Open();
            }

            public IFeatureManager Manager { get; }

            public void Dispose()
            {
                // File.Delete does not throw when the file is already gone.
                File.Delete(_path);
            }
        }
    }
}
