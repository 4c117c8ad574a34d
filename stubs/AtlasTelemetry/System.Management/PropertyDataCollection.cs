// Stand-in for System.Management.PropertyDataCollection, from an assembly that cannot be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Management
{
    /// <summary>The properties of a WMI object, by name, case-insensitive.</summary>
    public class PropertyDataCollection : IEnumerable
    {
        private readonly Dictionary<string, PropertyData> _properties;

        internal PropertyDataCollection(IDictionary<string, object> properties)
        {
            _properties = properties.ToDictionary(p => p.Key, p => new PropertyData(p.Key, p.Value), StringComparer.OrdinalIgnoreCase);
        }

        public int Count => _properties.Count;

        /// <summary>The named property; an unknown name throws ManagementException ("Not found"), as WMI does.</summary>
        public PropertyData this[string propertyName]
        {
            get
            {
                if (propertyName != null && _properties.TryGetValue(propertyName, out var data))
                {
                    return data;
                }

                throw new ManagementException($"Not found: {propertyName}");
            }
        }

        public IEnumerator GetEnumerator() => _properties.Values.GetEnumerator();
    }
}
