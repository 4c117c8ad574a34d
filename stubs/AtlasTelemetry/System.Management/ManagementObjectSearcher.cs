// Stand-in for System.Management.ManagementObjectSearcher, from an assembly that cannot be had here.
// Answers "select * from <Class>" and "associators of {<path>} where AssocClass = <Class>" from this machine.
using System;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string queryString)
            : this("root\\CIMV2", queryString)
        {
        }

        public ManagementObjectSearcher(string scope, string queryString)
        {
            Scope = scope;
            QueryString = queryString;
        }

        internal string Scope { get; }

        internal string QueryString { get; }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(WmiRepository.Query(Scope, QueryString));
        }

        public void Dispose()
        {
        }
    }
}
