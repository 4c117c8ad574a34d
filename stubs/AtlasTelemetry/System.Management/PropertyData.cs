// Stand-in for System.Management.PropertyData, from an assembly that cannot be had here.
using System;

namespace System.Management
{
    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }
}
