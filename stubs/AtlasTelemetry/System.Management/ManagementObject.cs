// Stand-in for System.Management.ManagementObject, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string className, string keyName, IDictionary<string, object> properties)
            : base(className, properties)
        {
            var key = properties.TryGetValue(keyName, out var value) ? Convert.ToString(value) : string.Empty;
            // The key value is written as it is; WMI object paths escape backslashes and quotes
            // inside key values.
            Path = new ManagementPath($"{className}.{keyName}=\"{key}\"");
        }

        public ManagementPath Path { get; }
    }
}
