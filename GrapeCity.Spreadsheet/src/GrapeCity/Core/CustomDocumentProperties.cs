using System;
using System.Collections.Generic;

namespace GrapeCity.Core
{
    /// <summary>The custom document properties of a workbook, in the order added.</summary>
    public class CustomDocumentProperties : IDocumentProperties
    {
        private readonly List<DocumentProperty> items = new List<DocumentProperty>();

        public int Count => items.Count;

        public DocumentProperty this[int index] => items[index];

        public DocumentProperty this[string name] => items.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds a property, or changes the one of that name.</summary>
        public DocumentProperty Add(string name, DocumentPropertyType type, object value)
        {
            Remove(name);
            var p = new DocumentProperty(name, type, value);
            items.Add(p);
            return p;
        }

        public void Remove(string name) => items.RemoveAll(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

        public void Clear() => items.Clear();
    }
}
