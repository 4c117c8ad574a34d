/*
 * Builds one processor record for each WMI Win32_Processor instance. Each record is placed at the
 * index parsed from the instance's DeviceID. The array is filled with empty-string records first,
 * so slots that no instance maps to still hold non-null fields.
 */
using System;
using System.Management;
using Zaldaro.Engine.Profiling;

namespace Zaldaro.Engine.Common.Utilities
{
    public static class ProcessorUtilities
    {
        private const string PROC_CLASS = "Win32_Processor";
        private const string DEVICE_ID_PREFIX = "CPU";

        public static IProcessorInformation[] GetProcessorsInformation()
        {
            var searcher = new ManagementClass(PROC_CLASS);
            var instances = searcher.GetInstances();

            var count = instances.Count;
            var result = new IProcessorInformation[count];
            for (int i = 0; i < count; i++)
            {
                // Every slot is filled before the mapping pass, so a slot with no matching
                // DeviceID is left with empty strings rather than null.
                result[i] = new ProcessorInformation
                {
                    Name = string.Empty,
                    DataWidth = string.Empty,
                    AddressWidth = string.Empty,
                    NumberOfCores = string.Empty,
                    NumberOfLogicalProcessors = string.Empty
                };
            }

            foreach (ManagementBaseObject managementBaseObject in instances)
            {
                object deviceIdObject = managementBaseObject.GetPropertyValue("DeviceID");
                if (deviceIdObject != null)
                {
                    string deviceId = deviceIdObject.ToString();
                    if (deviceId.StartsWith(DEVICE_ID_PREFIX, StringComparison.OrdinalIgnoreCase))
                    {
                        // Example: "CPU1" gives "1", which maps to slot 1; a bare "CPU" gives "",
                        // which fails TryParse and is skipped.
                        string deviceIdNumber = deviceId.Substring(DEVICE_ID_PREFIX.Length);
                        if (int.TryParse(deviceIdNumber, out var processorIndex))
                        {
                            // An index outside the array is skipped; for example, "CPU2" with only
                            // two instances leaves its data unused.
                            if (processorIndex >= 0 && processorIndex < count)
                            {
                                result[processorIndex].Name = GetManagementObjectProperty(managementBaseObject, "Name");
                                result[processorIndex].DataWidth = GetManagementObjectProperty(managementBaseObject, "DataWidth");
                                result[processorIndex].AddressWidth = GetManagementObjectProperty(managementBaseObject, "AddressWidth");
                                result[processorIndex].NumberOfCores = GetManagementObjectProperty(managementBaseObject, "NumberOfCores");
                                result[processorIndex].NumberOfLogicalProcessors = GetManagementObjectProperty(managementBaseObject, "NumberOfLogicalProcessors");
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an empty string when WMI gives null, so fields are never null.
        /// </summary>
        private static string GetManagementObjectProperty(ManagementBaseObject managementObject, string wmiPropertyKey)
        {
            object wmiObject = managementObject.GetPropertyValue(wmiPropertyKey);
            if(wmiObject != null)
            {
                return wmiObject.ToString();
            }
            return string.Empty;
        }
    }
}
