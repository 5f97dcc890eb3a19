using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Shapes of a group or a sheet as <see cref="IShapes"/>.</summary>
    internal sealed class ShapeList : IShapes
    {
        private readonly IList<Shape> items;

        internal ShapeList(IList<Shape> items) { this.items = items; }

        public int Count => items.Count;

        public IShape this[int index] => items[index];

        public IShape this[string name]
        {
            get
            {
                foreach (var s in items) if (string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)) return s;
                return null;
            }
        }

        public IEnumerator<IShape> GetEnumerator()
        {
            foreach (var s in items) yield return s;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
