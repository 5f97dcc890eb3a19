// Stand-in for WMI's result collection (WMI can't be had under Mono).
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            _objects = objects;
        }

        public IEnumerator GetEnumerator() => _objects.GetEnumerator();

        public void Dispose()
        {
        }
    }
}
