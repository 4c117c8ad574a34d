using System.Collections.Generic;
using System.Linq;
using System.Management;
using Zaldaro.Contracts;
using Zaldaro.Logging;
using System;
using Microsoft.VisualBasic.Devices;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Utilities
{
    /// <summary>
    /// Default implementation of <see cref="IMachineInfo"/>.
    /// Users have to construct this function directly.
    /// Factory (<see cref="MachineInfoFactory"/> is available in dependency injection.
    /// </summary>
    public sealed class MachineInfo : IMachineInfo
    {
        /// <summary>
        /// Build 6002 is the cut-off below which the older SecurityCenter namespace is used.
        /// </summary>
        private const int MostRecentVistaBuildNumber = 6002;
        private readonly ComputerInfo _computerInfo;
        private readonly ILogger _logger;

        public MachineInfo(ILogger logger)
        {
            Contract.RequireNotNull(logger, nameof(logger));
            _computerInfo = new ComputerInfo();
            _logger = logger;
        }

        public ulong TotalPhysicalMemory => _computerInfo.TotalPhysicalMemory;

        public string OperatingSystemVersion => _computerInfo.OSVersion;

        public int NumberOfLogicalProcessors => EnvironmentHelper.NumberOfLogicalProcessors;
        
        public string ComputerManufacturer()
        {
            return GetWmiList("Select * from Win32_ComputerSystem",
                "Manufacturer",
                "Failed to find computer manufacturer").FirstOrDefault();
        }

        public string ComputerModel()
        {
            return GetWmiList("Select * from Win32_ComputerSystem",
                "Model",
                "Failed to find CPU model").FirstOrDefault();
        }

        /// <summary>
        /// Return the unique identifier (UUID) reported for this computer by WMI.
        /// </summary>
        public string UniqueIdentifier()
        {
            var queryTarget = "Select * from Win32_ComputerSystemProduct";
            var queryProperty = "UUID";
            // The searcher is disposed here, but the collection returned by Get is not.
            using (var search = new ManagementObjectSearcher(queryTarget))
            {
                try
                {
                    // With no rows the result is an empty string; a row with a null UUID gives
                    // null.
                    var uuid = search.Get().Cast<ManagementObject>().Select(
                        o => o.GetPropertyValue(queryProperty)?.ToString())
                        .DefaultIfEmpty(string.Empty)
                        .First();

                    return uuid;
                }
                catch (Exception e)
                {
                    _logger.Error($"Failed to get value for {queryProperty} in {queryTarget}", e);
                    return string.Empty;
                }
            }
        }
        
        /// <summary>
        /// used internally to detect if Windows Defender
        /// is currently enabled
        /// </summary>
        public bool IsWindowsDefenderActive()
        {
            // The display name must match exactly, with case.
            return EnabledAntivirusProducts().Any(prod => prod == "Windows Defender");
        }

        /// <summary>
        /// returns the name of the processor
        /// </summary>
        public IEnumerable<string> ProcessorName()
        {
            return GetWmiList("Select * from Win32_Processor",
                "Name",
                "Failed to find CPU name");
        }

        /// <summary>
        /// return the make and model of the installed graphics processor(s)
        /// </summary>
        public IEnumerable<string> GpuMakeAndModel()
        {
            return GetWmiList("Select * from Win32_VideoController", "Name", "Failed to obtain GPU information");
        }

        /// <summary>
        /// Retrieve all enabled antivirus products reported by Windows
        /// </summary>
        public IReadOnlyCollection<string> EnabledAntivirusProducts()
        {
            var products = new List<string>();
            try
            {
                var sigStatusCodes = GetWmiAntivirus();
                foreach (var sigStatus in sigStatusCodes)
                {
                    uint statusDec;
                    if (uint.TryParse(sigStatus.Value, out statusDec))
                    {
                        //take bit 12 of the product state
                        var sigOverAllSituations = (statusDec & 4096) >> 12;

                        //1 - the product is enabled, 0 - it is not
                        if (sigOverAllSituations == 1)
                        {
                            products.Add(sigStatus.Key);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Debug("Failed to find obtain active antivirus product information", e);
            }

            return products;
        }

        /// <summary>
        /// The dictionary is keyed by display name and holds each product's state.
        /// </summary>
        private IReadOnlyDictionary<string, string> GetWmiAntivirus()
        {
            var sigStatusCodes = new Dictionary<string, string>();

            try
            {
                var path = ConstructWmiSecurityPath();
                var search = new ManagementObjectSearcher(path, "SELECT * FROM AntivirusProduct");
                var searcherCollection = search.Get();

                foreach (var current in searcherCollection)
                {
                    string productState;
                    try
                    {
                        productState = current.Properties["productState"].Value.ToString();
                    }
                    catch
                    {
                        // A product without a readable state or name is skipped without logging.
                        continue; //so we don't Log the regular crap
                    }

                    string signatureStatus;

                    try
                    {
                        signatureStatus = current.Properties["displayName"].Value.ToString();
                    }
                    catch
                    {
                        continue; //so we don't Log the regular crap
                    }
                    if ((productState != null) && (signatureStatus != null))
                    {
                        sigStatusCodes[signatureStatus] = productState;
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Logger.Info("Failed to obtain antivirus information", e);
            }
            return sigStatusCodes;
        }


        /// <summary>
        /// Retrieves a list of WMI objects based on a query and a key to get values from.
        /// </summary>
        private IEnumerable<string> GetWmiList(string query,
            string key,
            string errorMessage)
        {
            var returnList = new List<string>();

            try
            {
                var managementObjects = new ManagementObjectSearcher(query).Get();

                foreach (var manObj in managementObjects)
                {
                    object o;

                    try
                    {
                        o = manObj[key];
                    }
                    catch
                    {
                        continue;
                    }

                    // Null properties are left out, so the list may be shorter than the number of
                    // WMI objects.
                    if (o != null)
                        returnList.Add(o.ToString());
                }
            }
            catch (Exception e)
            {
                _logger.Info(errorMessage,e);
            }

            return returnList;
        }

        /// <summary>
        /// Determine the namepath of the WMI Object based on the version of Windows (different for
        /// Vista and above). 
        /// Read <a ref="http://msdn.microsoft.com/en-us/library/ms306295.aspx"/> for more info.
        /// </summary>
        private string ConstructWmiSecurityPath()
        {
            //according to the link, Version.Major of 6 is Vista or server2008 which has a different path
            return Environment.OSVersion.Version.Build >= MostRecentVistaBuildNumber
                ? "\\\\" + Environment.MachineName + "\\root\\SecurityCenter2"
                : "\\\\" + Environment.MachineName + "\\root\\SecurityCenter";
        }
    }
}
