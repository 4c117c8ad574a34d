// Stand-in for System.Management.ManagementException, from an assembly that cannot be had here.
using System;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message)
            : base(message)
        {
        }
    }
}
