/*
 * Finds machines on the local network and lists mapped network drives, and caches both per
 * instance. A remote-machine lookup pings every address in the /24 range behind each IPv4 gateway
 * of each active interface. It also asks the workstation browser (NetServerEnum) for workstation
 * names. Both sources add upper-cased or raw names to one static list shared by all instances. The
 * populate call waits on a static counter and event until every ping callback has finished. Mapped
 * drives come from a WMI query and are rebuilt on each refresh.
 */
using Zaldaro.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Zaldaro.Engine.Common.Utilities.Networking
{
    public class NetworkBrowser
    {
        /// <summary>
        /// Separate locks let a machine refresh and a drive refresh run without blocking each
        /// other.
        /// </summary>
        private readonly object _remoteMachineCacheSyncLock = new object();
        private readonly object _mappedDriveCacheSyncLock = new object();

        /// <summary>
        /// Sequential layout matches the native level-100 record, an int platform id followed by a
        /// wide-string pointer, so PtrToStructure can read each entry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct SERVER_INFO_100
        {
            internal int Sv100PlatformId;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string Sv100Name;
        }
        /// <summary>
        /// Passing -1 as the preferred length lets NetServerEnum allocate a buffer big enough for
        /// all entries.
        /// </summary>
        const int MAX_PREFERRED_LENGTH = -1;
        const int SV_TYPE_WORKSTATION = 1;
        const int SV_TYPE_SERVER = 2;
        /// <summary>
        /// These codes are only used to choose the text in ErrorMessageForNetServerEnumCode;
        /// unmatched codes get a generic message.
        /// </summary>
        private const int SRV_ENUM_ERR_ACCESS_DENIED = 5;
        private const int SRV_ENUM_ERR_INVALID_PARAMETER = 87;
        private const int SRV_ENUM_ERR_MORE_DATA = 234;
        private const int SRV_ENUM_ERR_NO_BROWSER_SERVERS_FOUND = 6118;
        private const int SRV_ENUM_ERR_NOT_SUPPORTED = 50;
        private const int SRV_ENUM_ERR_REMOTEERR = 2127;
        private const int SRV_ENUM_ERR_SERVER_NOT_STARTED = 2114;
        private const int SRV_ENUM_ERR_SERVICE_NOT_INSTALLED = 2184;
        private const int SRV_ENUM_ERR_WKSTA_NOT_STARTED = 2138;

        /// <summary>
        /// Matches exactly four dotted decimal parts of 0 to 255, so IPv6 gateway addresses are
        /// skipped.
        /// </summary>
        private static readonly Regex _ipv4Regex = new Regex(@"^(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[0-9]{1,2})(\.(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[0-9]{1,2})){3}$", RegexOptions.Compiled);

        /// <summary>
        /// Guards writes to _devices and the copy taken from it, since ping callbacks add names on
        /// other threads.
        /// </summary>
        private static readonly object listlock = new object();
        /// <summary>
        /// _devices is static and is never cleared, so a refresh only adds names, and every
        /// instance's cache is a copy of this list.
        /// </summary>
        private static readonly List<string> _devices = new List<string>();
        /// <summary>
        /// Signalled by the callback that brings _outstandingPings to zero; shared by every
        /// concurrent populate call.
        /// </summary>
        private static readonly AutoResetEvent _pingWaiter = new AutoResetEvent(false);
        /// <summary>
        /// Pings sent but not yet completed, summed over all instances and overlapping populate
        /// calls.
        /// </summary>
        private static int _outstandingPings = 0;
        /// <summary>
        /// Null means not yet built, which makes the next GetRemoteMachines call repopulate.
        /// </summary>
        private ReadOnlyCollection<string> _remoteMachineCache;
        private ReadOnlyCollection<MappedNetworkDrive> _mappedDriveCache = null;

        /// <summary>
        /// With null server and domain arguments the query goes to the local computer's primary
        /// domain.
        /// </summary>
        [DllImport("Netapi32", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
        static extern int NetServerEnum(
            string serverName, // name of the remote server
            int level,
            ref IntPtr buf,
            int prefMaxLen,
            out int entriesRead,
            out int totalEntries,
            int serverType,
            string domain,
            out int resumeHandle
            );
        /// <summary>
        /// Releases the array NetServerEnum allocated; called from the finally block so it runs
        /// even when enumeration fails.
        /// </summary>
        [DllImport("Netapi32", SetLastError = true), SuppressUnmanagedCodeSecurity]
        static extern int NetApiBufferFree(
            IntPtr buf); // must free buffer allocated by the previous call to the NetServerEnum function 

        #region public methods
        /// <summary>
        /// Clears the cache and rebuilds it inside the same lock; GetRemoteMachines re-enters that
        /// lock on this thread, because Monitor locks are reentrant.
        /// </summary>
        public ReadOnlyCollection<string> RefreshRemoteMachines()
        {
            lock (_remoteMachineCacheSyncLock)
            {
                _remoteMachineCache = null;
                return GetRemoteMachines();
            }
        }

        /// <summary>
        /// Double-checked lazy build: the first caller populates, and others that arrive meanwhile
        /// wait on the lock and then reuse the result.
        /// </summary>
        public ReadOnlyCollection<string> GetRemoteMachines()
        {
            // Locking outside of the check is by design: we don't want to have all requests
            // waiting on the lock unnecessarily. Reference check itself is assumed to be atomic.
            if (_remoteMachineCache == null)
            {
                lock (_remoteMachineCacheSyncLock)
                {
                    // [a] Checkit again just incase another enumeration completed before we
                    // could lock.
                    // [b] This should be the only caller to this method and should wait until the
                    // lock is acquired.
                    if (_remoteMachineCache == null)
                    {
                        // Blocks until all pings sent for this and any overlapping call have
                        // completed, which can take up to the 10-second ping timeout.
                        PopulateNetworkDevices();
                        // This is a read-only copy taken under listlock, so later additions to
                        // the shared list do not change it.
                        lock (listlock)
                        {
                            _remoteMachineCache = new ReadOnlyCollection<string>(_devices.ToList());
                        }
                    }
                }
            }

            return _remoteMachineCache;
        }

        /// <summary>
        /// Drops the cached drive list so GetMappedDrives queries WMI again while still holding the
        /// lock.
        /// </summary>
        public ReadOnlyCollection<MappedNetworkDrive> RefreshMappedDrives()
        {
            lock (_mappedDriveCacheSyncLock)
            {
                _mappedDriveCache = null;
                return GetMappedDrives();
            }
        }

        public ReadOnlyCollection<MappedNetworkDrive> GetMappedDrives()
        {
            // Locking outside of the check is by design: we don't want to have all requests
            // waiting on the lock unnecessarily. Reference check itself is assumed to be atomic.
            if (_mappedDriveCache == null)
            {
                lock (_mappedDriveCacheSyncLock)
                {
                    // [a] Checkit again just incase another enumeration completed before we
                    // could lock.
                    // [b] This should be the only caller to this method and should wait until the
                    // lock is acquired.
                    if (_mappedDriveCache == null)
                    {
                        // The list is filled completely before it is wrapped and published, so
                        // readers never see a partly built cache.
                        var mappedDrives = new List<MappedNetworkDrive>();
                        PopulateMappedDrives(mappedDrives);
                        _mappedDriveCache = new ReadOnlyCollection<MappedNetworkDrive>(mappedDrives);
                    }
                }
            }

            return _mappedDriveCache;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Turns a NetServerEnum return code into text for the exception message.
        /// </summary>
        private static string ErrorMessageForNetServerEnumCode(int code)
        {
            switch (code)
            {
                case SRV_ENUM_ERR_ACCESS_DENIED:
                    return "Access was denied.";
                case SRV_ENUM_ERR_INVALID_PARAMETER:
                    return "The parameter is incorrect.";
                case SRV_ENUM_ERR_MORE_DATA:
                    return "More entries are available. Specify a large enough buffer to receive all entries.";
                case SRV_ENUM_ERR_NO_BROWSER_SERVERS_FOUND:
                    return "No browser servers found.";
                case SRV_ENUM_ERR_NOT_SUPPORTED:
                    return "The request is not supported.";
                case SRV_ENUM_ERR_REMOTEERR:
                    return "A remote error occurred with no data returned by the server.";
                case SRV_ENUM_ERR_SERVER_NOT_STARTED:
                    return "The server service is not started.";
                case SRV_ENUM_ERR_SERVICE_NOT_INSTALLED:
                    return "The service has not been started.";
                case SRV_ENUM_ERR_WKSTA_NOT_STARTED:
                    return "The Workstation service has not been started. The local workstation service is used to communicate with a downlevel remote server.";

                default:
                    return "Unknown return code.";
            }
        }

        private static void PopulateMappedDrives(List<MappedNetworkDrive> mappedDrives)
        {
            // Each result row is one mapped drive letter for the current session.
            var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_MappedLogicalDisk");
            foreach (var queryObj in searcher.Get())
            {
                // Name holds the drive letter such as "Z:", which the step below turns into "Z:\".
                var drive = (string)queryObj["Name"];
                var providerName = (string)queryObj["VolumeName"];

                if (!drive.EndsWith(@"\"))
                {
                    drive += @"\";
                }

                mappedDrives.Add(new MappedNetworkDrive() { Drive = drive, Name = providerName });
            }
        }
        /// <summary>
        /// Two sources run together: asynchronous pings are started first, NetServerEnum runs while
        /// they are in flight, and then the method waits for all pings.
        /// </summary>
        private static void PopulateNetworkDevices()
        {
            // Only wait on the ping event if this call sent pings; otherwise nothing would ever
            // signal it.
            var pingsSent = false;
            foreach (var netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (netInterface.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (var gwi in netInterface.GetIPProperties().GatewayAddresses)
                    {
                        if (_ipv4Regex.IsMatch(gwi.Address.ToString()))
                        {
                            // The first three octets are kept, so a gateway at a.b.c.d leads to
                            // pings of a.b.c.0 through a.b.c.255.
                            var addrOctets = gwi.Address.ToString().Split('.');

                            var doneEvent = new AutoResetEvent(false);
                            var pingers = new Ping[256];
                            var data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                            var buffer = Encoding.ASCII.GetBytes(data);
                            // TTL of 64 and the don't-fragment flag set.
                            var options = new PingOptions(64, true);
                            // The counter is raised by all 256 before any send, so an early
                            // callback cannot bring it to zero while sends are still pending.
                            Interlocked.Add(ref _outstandingPings, 256);
                            pingsSent = true;
                            for (int i = 0; i < 256; i++)
                            {
                                pingers[i] = new Ping();
                                pingers[i].PingCompleted += new PingCompletedEventHandler(PingCompletedCallback);
                                // The timeout is 10000 ms; each completion runs
                                // PingCompletedCallback, which also disposes the Ping.
                                pingers[i].SendAsync(addrOctets[0] + "." + addrOctets[1] + "." + addrOctets[2] + "." + i.ToString(), 10000, buffer, options, doneEvent);
                            }
                        }
                    }
                }
            }

            IntPtr bufptr = IntPtr.Zero;
            IntPtr tmpBuf = IntPtr.Zero;
            int entriesRead = 0;
            int totalEntries = 0;
            int resHandle = 0;
            // Stride of one entry when walking the native array: 16 bytes in a 64-bit process
            // (4-byte int, 4 padding, 8-byte pointer), 8 in a 32-bit one.
            int sizeofINFO = Marshal.SizeOf(typeof(SERVER_INFO_100));
            try
            {
                int ret = NetServerEnum(null, 100, ref bufptr, MAX_PREFERRED_LENGTH, out entriesRead, out totalEntries, SV_TYPE_WORKSTATION, null, out resHandle);
                // A non-zero code is thrown and then caught below, so a browser failure is only
                // logged and the ping results still stand.
                if (ret != 0)
                    throw new Exception("The server enumeration returned result code '" + ret.ToString() + "': " + ErrorMessageForNetServerEnumCode(ret));
                else
                {
                    for (int i = 0; i < totalEntries; i++)
                    {
                        // Entry i starts at bufptr plus i times the stride, for example offset 32
                        // for i = 2 in a 64-bit process.
                        tmpBuf = IntPtr.Add(bufptr, i * sizeofINFO);
                        SERVER_INFO_100 svrInfo100 = (SERVER_INFO_100)Marshal.PtrToStructure(tmpBuf, typeof(SERVER_INFO_100));
                        // The unlocked check skips taking the lock for names already present; the
                        // locked recheck stops a duplicate added in between.
                        if (!_devices.Contains(svrInfo100.Sv100Name))
                        {
                            lock (listlock)
                            {
                                if (!_devices.Contains(svrInfo100.Sv100Name))
                                {
                                    _devices.Add(svrInfo100.Sv100Name);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception caught while enumerating network resources:", ex);
            }
            finally
            {
                NetApiBufferFree(bufptr);
            }

            if (pingsSent)
            {
                // CompareExchange with 0 and 0 is an atomic read of the counter; the loop rechecks
                // it after each wake because the event is auto-reset.
                while (Interlocked.CompareExchange(ref _outstandingPings, 0, 0) != 0)
                {
                    _pingWaiter.WaitOne();
                }
                // Pass the signal on so any other waiting populate call is released too.
                _pingWaiter.Set();
            }
        }
        /// <summary>
        /// If DNS resolution throws a SocketException, the address is tried again through the older
        /// reverse-lookup call.
        /// </summary>
        private static IPHostEntry GetHostEntry(string hostNameOrAddress)
        {
            try
            {
                return Dns.GetHostEntry(hostNameOrAddress);
            }
            catch (System.Net.Sockets.SocketException)
            {
                return Dns.GetHostByAddress(hostNameOrAddress);
            }
        }
        /// <summary>
        /// Runs once for each ping, whether or not it succeeded, so that the outstanding count
        /// always reaches zero.
        /// </summary>
        private static void PingCompletedCallback(object sender, PingCompletedEventArgs args)
        {
            try
            {
                if (args.Reply != null && args.Reply.Status == IPStatus.Success)
                {
                    try
                    {
                        var hostEntry = GetHostEntry(args.Reply.Address.ToString());
                        // Host names are stored in upper case, so differing casing from DNS does
                        // not create a second entry.
                        string hostName = hostEntry.HostName.ToUpper();
                        if (!_devices.Contains(hostName))
                        {
                            lock (listlock)
                            {
                                if (!_devices.Contains(hostName))
                                {
                                    _devices.Add(hostName);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed name lookup is only logged, and the count below is still
                        // decremented.
                        Logger.Info("Could not get DNS host entry for ip: " + args.Reply.Address?.ToString(), ex);
                    }
                }
                // Only the callback that takes the count to zero wakes the waiting populate call.
                if (Interlocked.Decrement(ref _outstandingPings) == 0)
                {
                    _pingWaiter.Set();
                }
            }
            finally
            {
                ((Ping)sender).Dispose();
            }
        }
        #endregion
    }
}
