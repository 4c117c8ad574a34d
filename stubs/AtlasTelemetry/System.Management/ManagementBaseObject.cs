// Stand-in for System.Management.ManagementBaseObject, from an assembly that cannot be had here.
using System;

namespace System.Management
{
    public class ManagementBaseObject { }
}
