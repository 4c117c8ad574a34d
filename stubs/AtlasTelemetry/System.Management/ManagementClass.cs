// Stand-in for System.Management.ManagementClass, from an assembly that cannot be had here.
using System;

namespace System.Management
{
    public class ManagementClass { }
}
