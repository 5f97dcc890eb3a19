/*
 * Presents a list of shapes as a shape range. Count, the indexers and enumeration read the wrapped
 * list directly. SelectedShapes and Range build new ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Shapes of a group or a sheet as <see cref="IShapes"/>.</summary>
    internal sealed class ShapeList : IShapeRange
    {
        private readonly IList<Shape> items;

        internal ShapeList(IList<Shape> items) { this.items = items; }

        public int Count => items.Count;

        public IShape this[int index] => items[index];

        public IShape this[string name]
        {
            get
            {
                // The lookup ignores case and returns the first match in list order, or null when
                // there is none.
                foreach (var s in items) if (string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)) return s;
                return null;
            }
        }

        public IShapeRange SelectedShapes => new ShapeList(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(items, s => s.Selected)));

        public IShapeRange Range(Shape[] shapes) => new ShapeList(shapes ?? new Shape[0]);

        public void Delete()
        {
            // Loops over an array copy, so the loop still works if deleting a shape changes items.
            foreach (var s in System.Linq.Enumerable.ToArray(items)) s.Delete();
        }

        public IEnumerator<IShape> GetEnumerator()
        {
            foreach (var s in items) yield return s;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
