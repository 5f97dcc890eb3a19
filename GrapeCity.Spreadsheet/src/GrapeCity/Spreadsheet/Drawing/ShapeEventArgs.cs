/*
 * Carries a change type together with the shapes it concerns, built from one shape or from an
 * array. Both constructors keep Shape as the first element of Shapes, or null when there is none.
 */
using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Tells what happened to one or more shapes (added, selected, moved, removed...).</summary>
    public class ShapeEventArgs : EventArgs
    {
        public ShapeEventArgs(IShape shape, ShapeChangeType type)
        {
            Shape = shape;
            Shapes = shape == null ? new IShape[0] : new[] { shape };
            Type = type;
        }

        public ShapeEventArgs(IShape[] shapes, ShapeChangeType type)
        {
            // A null array becomes an empty one, so Shapes is never null.
            Shapes = shapes ?? new IShape[0];
            Shape = Shapes.Length > 0 ? Shapes[0] : null;
            Type = type;
        }

        public IShape Shape { get; }

        public IShape[] Shapes { get; }

        public ShapeChangeType Type { get; }
    }
}
