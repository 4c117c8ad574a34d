// Stand-in for System.Management.ManagementPath, from an assembly that cannot be had here.
using System;

namespace System.Management
{
    /// <summary>The path of a WMI object, as Class.Key="value".</summary>
    public class ManagementPath
    {
        public ManagementPath(string relativePath)
        {
            RelativePath = relativePath;
        }

        public string RelativePath { get; }

        public override string ToString() => RelativePath;
    }
}
