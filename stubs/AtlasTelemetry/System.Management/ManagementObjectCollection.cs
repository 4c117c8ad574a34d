// Stand-in for System.Management.ManagementObjectCollection, from an assembly that cannot be had here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>The objects a query or a class answered.</summary>
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> objects)
        {
            _objects = new List<ManagementObject>(objects);
        }

        public int Count => _objects.Count;

        public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(_objects.GetEnumerator());

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }

        /// <summary>Walks the collection; Current is the base object, as in WMI.</summary>
        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private List<ManagementObject>.Enumerator _inner;

            internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator inner)
            {
                _inner = inner;
            }

            public ManagementBaseObject Current => _inner.Current;

            object IEnumerator.Current => Current;

            public bool MoveNext() => _inner.MoveNext();

            public void Reset() => throw new NotSupportedException("The collection cannot be walked again; query once more.");

            public void Dispose() => _inner.Dispose();
        }
    }
}
