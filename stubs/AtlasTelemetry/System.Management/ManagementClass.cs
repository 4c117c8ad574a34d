// Stand-in for System.Management.ManagementClass, from an assembly that cannot be had here.
using System;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        private readonly string _className;

        public ManagementClass(string path)
        {
            // A path may name the namespace too: "root\cimv2:Win32_Processor".
            var colon = path?.LastIndexOf(':') ?? -1;
            _className = colon >= 0 ? path.Substring(colon + 1) : path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(WmiRepository.Instances(_className));
        }

        public void Dispose()
        {
        }
    }
}
