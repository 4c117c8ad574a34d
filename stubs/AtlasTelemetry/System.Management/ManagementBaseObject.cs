// Stand-in for System.Management.ManagementBaseObject, from an assembly that cannot be had here.
// A WMI object: a class name and its properties.
using System;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementBaseObject : IDisposable
    {
        internal ManagementBaseObject(string className, IDictionary<string, object> properties)
        {
            ClassName = className;
            Properties = new PropertyDataCollection(properties);
        }

        internal string ClassName { get; }

        public PropertyDataCollection Properties { get; }

        /// <summary>The value of a property; an unknown property throws ManagementException.</summary>
        public object this[string propertyName] => GetPropertyValue(propertyName);

        public object GetPropertyValue(string propertyName)
        {
            return Properties[propertyName].Value;
        }

        public void Dispose()
        {
        }
    }
}
