// Part of the System.Management stand-in: the WMI classes the code queries, answered from /proc and /sys
// of this machine. An unknown class gives no objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    internal static class WmiRepository
    {
        private static readonly Regex SelectQuery = new Regex(@"^\s*select\s+.+?\s+from\s+(\w+)", RegexOptions.IgnoreCase);
        private static readonly Regex AssociatorsQuery = new Regex(
            @"^\s*associators\s+of\s+\{\s*(\w+)\.(\w+)=""(.*?)""\s*\}(?:\s+where\s+.*?AssocClass\s*=\s*(\w+))?",
            RegexOptions.IgnoreCase);

        /// <summary>
        /// Only the class name of a select is used. Its property list and any where clause are
        /// ignored, so every instance comes back with all of its properties, whereas WMI filters
        /// both.
        /// </summary>
        public static IEnumerable<ManagementObject> Query(string scope, string query)
        {
            var associators = AssociatorsQuery.Match(query ?? string.Empty);
            if (associators.Success)
            {
                return Associators(associators.Groups[1].Value, associators.Groups[3].Value.Replace("\\\\", "\\"), associators.Groups[4].Value);
            }

            var select = SelectQuery.Match(query ?? string.Empty);
            if (!select.Success)
            {
                throw new ManagementException($"Invalid query: {query}");
            }

            var className = select.Groups[1].Value;
            // Security Center classes live in their own namespace; this machine has no registered products.
            if ((scope ?? string.Empty).IndexOf("SecurityCenter", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return Enumerable.Empty<ManagementObject>();
            }

            return Instances(className);
        }

        public static IEnumerable<ManagementObject> Instances(string className)
        {
            switch ((className ?? string.Empty).ToLowerInvariant())
            {
                case "win32_computersystem":
                    return new[] { ComputerSystem() };
                case "win32_computersystemproduct":
                    return new[] { ComputerSystemProduct() };
                case "win32_processor":
                    return Processors();
                case "win32_videocontroller":
                    return VideoControllers();
                case "win32_diskdrive":
                    return DiskDrives();
                case "win32_mappedlogicaldisk":
                    return MappedLogicalDisks();
                default:
                    // WMI throws a ManagementException for an invalid class rather than giving an
                    // empty result.
                    return Enumerable.Empty<ManagementObject>();
            }
        }

        private static IEnumerable<ManagementObject> Associators(string className, string key, string assocClass)
        {
            if (className.Equals("Win32_DiskDrive", StringComparison.OrdinalIgnoreCase)
                && assocClass.Equals("Win32_DiskDriveToDiskPartition", StringComparison.OrdinalIgnoreCase))
            {
                return PartitionsOf(key);
            }

            if (className.Equals("Win32_DiskPartition", StringComparison.OrdinalIgnoreCase)
                && assocClass.Equals("Win32_LogicalDiskToPartition", StringComparison.OrdinalIgnoreCase))
            {
                return LogicalDisksOf(key);
            }

            // A query without an AssocClass also lands here and gives nothing, whereas WMI returns
            // every associated instance.
            return Enumerable.Empty<ManagementObject>();
        }

        private static ManagementObject ComputerSystem()
        {
            var model = ReadText("/sys/class/dmi/id/product_name") ?? ReadText("/sys/firmware/devicetree/base/model");
            return new ManagementObject("Win32_ComputerSystem", "Name", new Dictionary<string, object>
            {
                ["Name"] = Environment.MachineName,
                ["Manufacturer"] = ReadText("/sys/class/dmi/id/sys_vendor"),
                ["Model"] = model,
                ["NumberOfLogicalProcessors"] = (uint)Environment.ProcessorCount,
                ["TotalPhysicalMemory"] = MemTotalBytes()
            });
        }

        private static ManagementObject ComputerSystemProduct()
        {
            return new ManagementObject("Win32_ComputerSystemProduct", "IdentifyingNumber", new Dictionary<string, object>
            {
                ["Name"] = ReadText("/sys/class/dmi/id/product_name"),
                ["Vendor"] = ReadText("/sys/class/dmi/id/sys_vendor"),
                ["IdentifyingNumber"] = ReadText("/sys/class/dmi/id/product_serial"),
                ["UUID"] = MachineUuid()
            });
        }

        /// <summary>One object per physical package, as WMI gives one per socket.</summary>
        private static IEnumerable<ManagementObject> Processors()
        {
            var blocks = CpuInfoBlocks().Where(b => b.ContainsKey("processor")).ToList();
            var width = Environment.Is64BitOperatingSystem ? (ushort)64 : (ushort)32;
            var sharedName = CpuInfoBlocks().Select(b => Get(b, "model name") ?? Get(b, "Hardware")).FirstOrDefault(n => n != null);
            return blocks
                .GroupBy(b => Get(b, "physical id") ?? "0")
                .OrderBy(g => int.TryParse(g.Key, out var n) ? n : 0)
                .Select((group, index) =>
                {
                    var first = group.First();
                    var cores = uint.TryParse(Get(first, "cpu cores"), out var c)
                        ? c
                        : (uint)group.Select(b => Get(b, "core id") ?? Get(b, "processor")).Distinct().Count();
                    // MaxClockSpeed comes from the current clock that cpuinfo reports, not the
                    // rated maximum that WMI gives.
                    return new ManagementObject("Win32_Processor", "DeviceID", new Dictionary<string, object>
                    {
                        ["DeviceID"] = "CPU" + index.ToString(CultureInfo.InvariantCulture),
                        ["Name"] = Get(first, "model name") ?? sharedName,
                        ["Manufacturer"] = Get(first, "vendor_id") ?? Get(first, "CPU implementer"),
                        ["NumberOfCores"] = cores,
                        ["NumberOfLogicalProcessors"] = (uint)group.Count(),
                        ["DataWidth"] = width,
                        ["AddressWidth"] = width,
                        ["MaxClockSpeed"] = double.TryParse(Get(first, "cpu MHz"), NumberStyles.Float, CultureInfo.InvariantCulture, out var mhz) ? (uint?)mhz : null
                    });
                })
                .ToList();
        }

        private static IEnumerable<ManagementObject> VideoControllers()
        {
            const string drm = "/sys/class/drm";
            if (!Directory.Exists(drm))
            {
                return Enumerable.Empty<ManagementObject>();
            }

            return Directory.GetDirectories(drm, "card*")
                .Where(d => Regex.IsMatch(Path.GetFileName(d), @"^card\d+$") && Directory.Exists(Path.Combine(d, "device")))
                .OrderBy(d => d, StringComparer.Ordinal)
                .Select(d =>
                {
                    var device = Path.Combine(d, "device");
                    var driver = ReadUevent(Path.Combine(device, "uevent"), "DRIVER");
                    var ids = $"{ReadText(Path.Combine(device, "vendor"))}:{ReadText(Path.Combine(device, "device"))}";
                    // PNPDeviceID holds the PCI slot name, not a Windows PnP device id.
                    return new ManagementObject("Win32_VideoController", "DeviceID", new Dictionary<string, object>
                    {
                        ["DeviceID"] = Path.GetFileName(d),
                        ["Name"] = driver == null ? $"PCI {ids}" : $"{driver} (PCI {ids})",
                        ["PNPDeviceID"] = ReadUevent(Path.Combine(device, "uevent"), "PCI_SLOT_NAME")
                    });
                })
                .ToList();
        }

        /// <summary>Whole disks of /sys/block that are devices (loop, ram and zram devices are left out).</summary>
        private static IEnumerable<ManagementObject> DiskDrives()
        {
            const string block = "/sys/block";
            if (!Directory.Exists(block))
            {
                return Enumerable.Empty<ManagementObject>();
            }

            // DeviceID and Name are device paths here, not the physical-drive form WMI uses, and
            // Index is the place in name order.
            return Directory.GetDirectories(block)
                .Select(Path.GetFileName)
                .Where(n => !Regex.IsMatch(n, @"^(loop|ram|zram)\d+$") && Directory.Exists(Path.Combine(block, n, "device")))
                .OrderBy(n => n, StringComparer.Ordinal)
                .Select((name, index) => new ManagementObject("Win32_DiskDrive", "DeviceID", new Dictionary<string, object>
                {
                    ["DeviceID"] = "/dev/" + name,
                    ["Name"] = "/dev/" + name,
                    ["Index"] = (uint)index,
                    ["Model"] = ReadText(Path.Combine(block, name, "device", "model")),
                    ["Size"] = SectorsToBytes(ReadText(Path.Combine(block, name, "size")))
                }))
                .ToList();
        }

        private static IEnumerable<ManagementObject> PartitionsOf(string diskDeviceId)
        {
            var disk = Path.GetFileName(diskDeviceId ?? string.Empty);
            var folder = Path.Combine("/sys/block", disk);
            if (disk.Length == 0 || !Directory.Exists(folder))
            {
                return Enumerable.Empty<ManagementObject>();
            }

            var partitions = Directory.GetDirectories(folder)
                .Where(d => File.Exists(Path.Combine(d, "partition")))
                .Select(d => new
                {
                    Name = Path.GetFileName(d),
                    Number = int.TryParse(ReadText(Path.Combine(d, "partition")), out var n) ? n : 0,
                    Folder = d
                })
                .ToList();
            // A disk with a file system written to the whole disk and no partition table is, as WMI shows it, one
            // partition spanning the disk.
            if (partitions.Count == 0)
            {
                partitions.Add(new { Name = disk, Number = 1, Folder = folder });
            }

            // WMI names partitions by disk and partition number; here DeviceID is the partition's
            // device path.
            return partitions
                .OrderBy(p => p.Number)
                .Select(p => new ManagementObject("Win32_DiskPartition", "DeviceID", new Dictionary<string, object>
                {
                    ["DeviceID"] = "/dev/" + p.Name,
                    ["Name"] = "/dev/" + p.Name,
                    ["Index"] = (uint)Math.Max(0, p.Number - 1),
                    ["Size"] = SectorsToBytes(ReadText(Path.Combine(p.Folder, "size"))),
                    ["StartingOffset"] = SectorsToBytes(ReadText(Path.Combine(p.Folder, "start")))
                }))
                .ToList();
        }

        /// <summary>The mounted file systems of a partition; their names are mount points (no drive letters here).</summary>
        private static IEnumerable<ManagementObject> LogicalDisksOf(string partitionDeviceId)
        {
            return Mounts()
                .Where(m => m.Source == partitionDeviceId)
                .Select(m => new ManagementObject("Win32_LogicalDisk", "DeviceID", new Dictionary<string, object>
                {
                    ["DeviceID"] = m.MountPoint,
                    ["Name"] = m.MountPoint,
                    ["FileSystem"] = m.Type
                }))
                .ToList();
        }

        /// <summary>Network file systems mounted here.</summary>
        private static IEnumerable<ManagementObject> MappedLogicalDisks()
        {
            var networkTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "nfs", "nfs4", "cifs", "smb3", "smbfs", "sshfs", "fuse.sshfs" };
            // ProviderName is the mount source as written in /proc/mounts, where WMI gives the
            // network path of the share.
            return Mounts()
                .Where(m => networkTypes.Contains(m.Type))
                .Select(m => new ManagementObject("Win32_MappedLogicalDisk", "DeviceID", new Dictionary<string, object>
                {
                    ["DeviceID"] = m.MountPoint,
                    ["Name"] = m.MountPoint,
                    ["ProviderName"] = m.Source,
                    ["VolumeName"] = m.Source,
                    ["FileSystem"] = m.Type
                }))
                .ToList();
        }

        private static IEnumerable<(string Source, string MountPoint, string Type)> Mounts()
        {
            var text = ReadText("/proc/mounts");
            if (text == null)
            {
                yield break;
            }

            foreach (var line in text.Split('\n'))
            {
                var fields = line.Split(' ');
                if (fields.Length >= 3)
                {
                    yield return (Unescape(fields[0]), Unescape(fields[1]), fields[2]);
                }
            }
        }

        private static string Unescape(string mountField)
        {
            // /proc/mounts writes space, tab, newline and backslash as octal escapes.
            return Regex.Replace(mountField, @"\\([0-7]{3})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 8)).ToString());
        }

        private static List<Dictionary<string, string>> CpuInfoBlocks()
        {
            var blocks = new List<Dictionary<string, string>>();
            var text = ReadText("/proc/cpuinfo") ?? string.Empty;
            foreach (var chunk in Regex.Split(text, @"\n\s*\n"))
            {
                var block = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var line in chunk.Split('\n'))
                {
                    var colon = line.IndexOf(':');
                    if (colon > 0)
                    {
                        block[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                }

                if (block.Count > 0)
                {
                    blocks.Add(block);
                }
            }

            return blocks;
        }

        private static string Get(Dictionary<string, string> block, string key)
        {
            return block.TryGetValue(key, out var value) && value.Length > 0 ? value : null;
        }

        private static ulong? MemTotalBytes()
        {
            var match = Regex.Match(ReadText("/proc/meminfo") ?? string.Empty, @"MemTotal:\s+(\d+)\s*kB");
            return match.Success ? ulong.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) * 1024 : (ulong?)null;
        }

        /// <summary>The firmware's product UUID, or else the machine id written as a UUID.</summary>
        private static string MachineUuid()
        {
            var uuid = ReadText("/sys/class/dmi/id/product_uuid");
            if (!string.IsNullOrEmpty(uuid))
            {
                return uuid.ToUpperInvariant();
            }

            var machineId = ReadText("/etc/machine-id") ?? ReadText("/var/lib/dbus/machine-id");
            if (machineId != null && Regex.IsMatch(machineId, "^[0-9a-fA-F]{32}$"))
            {
                return Guid.ParseExact(machineId, "N").ToString("D").ToUpperInvariant();
            }

            return null;
        }

        private static ulong? SectorsToBytes(string sectors)
        {
            // /sys reports sizes and offsets in 512-byte units whatever the device's sector size.
            return ulong.TryParse(sectors, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n * 512 : (ulong?)null;
        }

        private static string ReadUevent(string path, string key)
        {
            var text = ReadText(path);
            var line = text?.Split('\n').FirstOrDefault(l => l.StartsWith(key + "=", StringComparison.Ordinal));
            return line?.Substring(key.Length + 1);
        }

        private static string ReadText(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim('\0', '\n', '\r', ' ') : null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
