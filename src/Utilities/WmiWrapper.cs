/*
 * Finds the physical drive that holds a given drive letter by walking WMI associations from each
 * disk drive to its partitions and then to their logical disks. The first logical disk whose name
 * starts with the letter selects the disk drive. That disk's name is stripped of its device prefix
 * and looked up case-insensitively among the supplied drives. If no logical disk matches, or the
 * supplied drives have no such name, null is returned. Every searcher and management object is
 * disposed as the walk goes on.
 */
using DiscUtils.DriveUtilities;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Zaldaro.Engine.Common.Utilities
{
    /// <see cref="IWmiWrapper"/>
    public sealed class WmiWrapper : IWmiWrapper
    {
        /// <see cref="IWmiWrapper.GetPhysicalDriveForDriveLetter(char, IReadOnlyCollection{IPhysicalDrive})"/>
        public IPhysicalDrive GetPhysicalDriveForDriveLetter(char driveLetterToFind, IReadOnlyCollection<IPhysicalDrive> drives)
        {
            using (var searcher = new ManagementObjectSearcher("select * from Win32_DiskDrive"))
            {
                foreach (ManagementObject diskDrive in searcher.Get())
                {
                    using (diskDrive)
                    {
                        // Lists the partitions on this disk drive.
                        var physicalDriveSelect = "associators of {" + diskDrive.Path.RelativePath + "} where AssocClass = Win32_DiskDriveToDiskPartition";
                        using (var physicalDrives = new ManagementObjectSearcher(physicalDriveSelect))
                        {
                            foreach (ManagementObject diskPartition in physicalDrives.Get())
                            {
                                using (diskPartition)
                                {
                                    // Lists the logical disks, such as "C:", that sit on this
                                    // partition.
                                    var logicalDiskSelect = "associators of {" + diskPartition.Path.RelativePath + "} where AssocClass = Win32_LogicalDiskToPartition";
                                    using (var logicalDrives = new ManagementObjectSearcher(logicalDiskSelect))
                                    {
                                        foreach (ManagementObject logicalDisk in logicalDrives.Get())
                                        {
                                            using (logicalDisk)
                                            {
                                                var logicalDiskName = System.Convert.ToString(logicalDisk.Properties["Name"].Value);

                                                // The drive letter is compared as an exact
                                                // character, so 'C' matches "C:" but 'c' does not.
                                                if (!string.IsNullOrWhiteSpace(logicalDiskName) && logicalDiskName[0] == driveLetterToFind)
                                                {
                                                    var physicalDriveName = System.Convert.ToString((diskDrive.Properties["Name"]).Value);
                                                    // TrimStart removes any leading '\' and '.'
                                                    // characters, so "\\.\PHYSICALDRIVE0" becomes
                                                    // "PHYSICALDRIVE0".
                                                    physicalDriveName = physicalDriveName.TrimStart(@"\\.\".ToCharArray());

                                                    // Returns on the first matching logical disk; if the
                                                    // name is not among the supplied drives the result
                                                    // is null and no other disk is tried.
                                                    return drives.FirstOrDefault(x => x.Name.Equals(physicalDriveName, System.StringComparison.OrdinalIgnoreCase));
                                                }
                                            }
                                        }
                                        // if we end up here, no logicals found.
                                    }
                                }
                            }
                            // if we end up here, no partitions found.
                        }
                    }
                }
            }
            return null;
        }
    }
}
