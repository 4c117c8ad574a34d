// Stand-in for System.Management.ManagementObjectSearcher, from an assembly that cannot be had here.
using System;

namespace System.Management
{
    public class ManagementObjectSearcher { }
}
