// Stand-in for WMI's property collection (WMI can't be had under Mono).
using System.Collections.Generic;

namespace System.Management
{
    public class PropertyDataCollection
    {
        private readonly Dictionary<string, PropertyData> _properties = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string name, object value)
        {
            _properties[name] = new PropertyData(value);
        }

        public PropertyData this[string propertyName] => _properties[propertyName];
    }
}
