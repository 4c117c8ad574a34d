// Stand-in for System.Management.ManagementObject, from an assembly that cannot be had here.
using System;

namespace System.Management
{
    public class ManagementObject { }
}
