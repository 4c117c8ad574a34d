using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Zaldaro.Application.Search.Settings;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Utilities.Networking;
using Zaldaro.Pinvokes.SafeNative;

namespace Zaldaro.Engine.Host.Windows
{
    /// <summary>
    /// Commands of the Windows facilities.
    /// </summary>
    internal sealed class WindowsCommands : ICommandGroup
    {
        private readonly ISearchEnvironmentFactory _searchEnvironmentFactory;
        private readonly NetworkBrowser _networkBrowser;

        public WindowsCommands(ISearchEnvironmentFactory searchEnvironmentFactory, NetworkBrowser networkBrowser)
        {
            _searchEnvironmentFactory = searchEnvironmentFactory;
            _networkBrowser = networkBrowser;
        }

        public void AddCommands(IDictionary<string, Command> table)
        {
            table["hibernation"] = new Command("<settings.ini> <folder to count> [on|off: hibernation before the scan]", 2, Hibernation);
            table["netpath"] = new Command("<path>...", 1, NetPath);
            table["share"] = new Command(@"<\\server\share> <share type, e.g. Disk or ""Special, IPC"">", 2, ShareInfo);
            table["browse"] = new Command("", 0, Browse);
            table["map"] = new Command("<server> [<user> <password>]", 1, Map);
        }

        /// <summary>
        /// Builds the search environment from the settings file, commits it around a small unit of work (counting
        /// the files of a folder), and rolls it back, as a scan does; prints the hibernation state before, during and
        /// after.
        /// </summary>
        private int Hibernation(string[] args, TextWriter output)
        {
            // The optional third argument is checked before any state is touched, so a bad value
            // returns 2 with nothing to restore.
            bool? stateBefore = args.Length > 2 ? ParseOnOff(args[2]) : null;
            if (args.Length > 2 && stateBefore == null)
            {
                output.WriteLine($"error: '{args[2]}' is neither on nor off");
                return 2;
            }

            // Both values are captured before anything changes so the outer finally can restore
            // them, even if the work, the factory or SetHibernationState throws.
            string previousSettingsFile = IniAndCaseSettings.SettingsFilePath;
            bool machineState = ReadHibernationState();
            try
            {
                IniAndCaseSettings.SettingsFilePath = Path.GetFullPath(args[0]);
                if (stateBefore.HasValue)
                {
                    // The machine's state before the scan (the stand-in keeps it as its own setting).
                    kernel32.SetHibernationState(stateBefore.Value);
                }

                output.WriteLine($"setting DisableHibernation: {IniAndCaseSettings.GetValue("DisableHibernation") ?? "(none)"}");
                output.WriteLine($"before: hibernation {OnOff(ReadHibernationState())}");
                ISearchEnvironmentBuilder environment = _searchEnvironmentFactory.Create();
                int exitCode = 0;
                // Commit stays outside the inner try, so Rollback runs only after a successful
                // Commit.
                environment.Commit();
                try
                {
                    output.WriteLine($"during: hibernation {OnOff(ReadHibernationState())}");
                    var files = Directory.GetFiles(args[1], "*", SearchOption.AllDirectories);
                    output.WriteLine($"work: {files.Length} files, {files.Sum(f => new FileInfo(f).Length)} bytes");
                }
                catch (Exception e)
                {
                    output.WriteLine($"work failed: {e.GetType().Name}: {e.Message}");
                    exitCode = 1;
                }
                finally
                {
                    environment.Rollback();
                }

                output.WriteLine($"after: hibernation {OnOff(ReadHibernationState())}");
                return exitCode;
            }
            finally
            {
                IniAndCaseSettings.SettingsFilePath = previousSettingsFile;
                kernel32.SetHibernationState(machineState);
            }
        }

        /// <summary>Whether each path is on a network share.</summary>
        private int NetPath(string[] args, TextWriter output)
        {
            int exitCode = 0;
            // Each path is reported on its own; one failure sets exit code 1 without stopping the
            // rest.
            foreach (string path in args)
            {
                try
                {
                    output.WriteLine($"{path}: {(NetworkPathHelper.IsNetworkPath(path) ? "network" : "not network")}");
                }
                catch (Exception e)
                {
                    output.WriteLine($"{path}: error: {e.GetType().Name}: {e.Message}");
                    exitCode = 1;
                }
            }

            return exitCode;
        }

        /// <summary>The share a UNC path names, with the given type, and whether it is a file-system share.</summary>
        private int ShareInfo(string[] args, TextWriter output)
        {
            // A count of 3 keeps any deeper path in one piece: \\srv\share\dir\x gives "srv",
            // "share" and "dir\x".
            string[] parts = args[0].TrimStart('\\', '/').Split(new[] { '\\', '/' }, 3);
            // TrimStart would accept a path without the leading pair, so the prefix is checked on
            // the raw argument. An argument of only slashes leaves an empty server name.
            if (!(args[0].StartsWith(@"\\") || args[0].StartsWith("//")) || parts[0].Length == 0)
            {
                output.WriteLine($@"error: '{args[0]}' is not a UNC path (\\server\share)");
                return 1;
            }

            ShareType type;
            try
            {
                // Parsing ignores case, and comma-separated names combine into one value, as in
                // "Special, IPC".
                type = (ShareType)Enum.Parse(typeof(ShareType), args[1], true);
            }
            catch (ArgumentException e)
            {
                output.WriteLine($"error: {e.Message}");
                return 1;
            }

            // With only a server given, the share name is empty.
            var share = new Share(parts[0], parts.Length > 1 ? parts[1] : string.Empty, args[0], type);
            output.WriteLine($"server: {share.Server}");
            output.WriteLine($"name: {share.Name}");
            output.WriteLine($"path: {share.Path}");
            output.WriteLine($"type: {share.ShareType}");
            output.WriteLine($"file system: {(Share.IsFilesystem(share.ShareType, share.Name) ? "yes" : "no")}");
            return 0;
        }

        /// <summary>
        /// The mapped network drives, then the remote machines. GetRemoteMachines pings every host of the /24 of
        /// each gateway this machine has; no traffic may leave 127.0.0.1 here, so it is called only when this machine
        /// has no gateway at all (then it sends nothing and goes straight to NetServerEnum).
        /// </summary>
        private int Browse(string[] args, TextWriter output)
        {
            int exitCode = 0;
            try
            {
                // A failure here is reported and recorded in the exit code, but the remote
                // machines are still listed.
                var drives = _networkBrowser.GetMappedDrives();
                output.WriteLine($"mapped drives: {drives.Count}");
                foreach (MappedNetworkDrive drive in drives)
                {
                    output.WriteLine($"  {drive.Drive} {drive.Name}");
                }
            }
            catch (Exception e)
            {
                output.WriteLine($"mapped drives: error: {e.GetType().Name}: {e.Message}");
                exitCode = 1;
            }

            string gateways;
            try
            {
                gateways = string.Join(", ", NetworkInterface.GetAllNetworkInterfaces()
                    .SelectMany(i => i.GetIPProperties().GatewayAddresses.Select(g => $"{i.Name} gateway {g.Address}")));
            }
            catch (Exception e)
            {
                gateways = $"the gateways cannot be read ({e.GetType().Name})";
            }

            // The text is empty only when no interface has a gateway. A failed read also produces
            // text, so enumeration is skipped when the gateways are unknown.
            if (gateways.Length > 0)
            {
                output.WriteLine($"remote machines: not enumerated: {gateways}; GetRemoteMachines would ping each /24 of them, and no traffic may leave 127.0.0.1");
                return exitCode;
            }

            try
            {
                var machines = _networkBrowser.GetRemoteMachines();
                output.WriteLine($"remote machines: {machines.Count}");
                foreach (string machine in machines)
                {
                    output.WriteLine($"  {machine}");
                }
            }
            catch (Exception e)
            {
                output.WriteLine($"remote machines: error: {e.GetType().Name}: {e.Message}");
                exitCode = 1;
            }

            return exitCode;
        }

        /// <summary>Connects to a server with the given credentials, or with a prompt when none are given.</summary>
        private int Map(string[] args, TextWriter output)
        {
            try
            {
                // Credentials are used only when both user and password are given; a user alone
                // falls back to the prompt.
                bool connected = args.Length >= 3
                    ? RemoteLogon.AccessRemote(args[0], args[1], args[2])
                    : RemoteLogon.AccessRemoteWithPrompt(args[0]);
                output.WriteLine($"connected: {(connected ? "yes" : "no")}");
                return connected ? 0 : 1;
            }
            catch (Exception e)
            {
                output.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                return 1;
            }
        }

        /// <summary>
        /// kernel32 offers only SetHibernationState, which returns the previous state: setting it back reads it.
        /// </summary>
        private static bool ReadHibernationState()
        {
            // Momentarily forces hibernation on to learn the previous state, then puts that state
            // back, so the machine ends as it began.
            bool state = kernel32.SetHibernationState(true);
            kernel32.SetHibernationState(state);
            return state;
        }

        private static bool? ParseOnOff(string value)
        {
            // The invariant culture keeps "ON" and "Off" matching regardless of the current
            // culture.
            switch (value.ToLowerInvariant())
            {
                case "on":
                    return true;
                case "off":
                    return false;
                default:
                    return null;
            }
        }

        private static string OnOff(bool enabled) => enabled ? "enabled" : "disabled";
    }
}
