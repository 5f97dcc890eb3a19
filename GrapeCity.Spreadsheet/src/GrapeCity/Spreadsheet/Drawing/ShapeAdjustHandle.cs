using System;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A handle that changes the geometry of a preset shape (the corner of a rounded rectangle): the shape's adjust
    /// values it sets, their ranges, and where it shows on the shape.
    /// </summary>
    public class ShapeAdjustHandle
    {
        private readonly int first, second;
        private readonly double firstMin, firstMax, secondMin, secondMax;

        /// <summary>A handle setting adjust values <paramref name="first"/> and <paramref name="second"/> (-1: none) of a shape within their ranges.</summary>
        public ShapeAdjustHandle(Shape shape, ShapeAdjustHandleType type, int first, double firstMin, double firstMax, int second, double secondMin, double secondMax)
        {
            Shape = shape;
            Type = type;
            this.first = first;
            this.second = second;
            this.firstMin = firstMin;
            this.firstMax = firstMax;
            this.secondMin = secondMin;
            this.secondMax = secondMax;
        }

        public Shape Shape { get; }

        public ShapeAdjustHandleType Type { get; }

        public void GetFirstRange(out double min, out double max)
        {
            min = firstMin;
            max = firstMax;
        }

        public void GetSecondRange(out double min, out double max)
        {
            min = secondMin;
            max = secondMax;
        }

        public void GetValues(out double firstValue, out double secondValue)
        {
            firstValue = first >= 0 ? Shape.GetAdjustValue(first) : 0;
            secondValue = second >= 0 ? Shape.GetAdjustValue(second) : 0;
        }

        public void SetFirstValue(double value)
        {
            if (first >= 0) Shape.SetAdjustValue(first, Math.Max(firstMin, Math.Min(firstMax, value)));
        }

        public void SetSecondValue(double value)
        {
            if (second >= 0) Shape.SetAdjustValue(second, Math.Max(secondMin, Math.Min(secondMax, value)));
        }

        /// <summary>Where the handle is (from the shape's top-left corner, unflipped and unturned) at zoom 1.</summary>
        public Point Location => GetLocation(1);

        /// <summary>Where the handle is (from the shape's top-left corner, unflipped and unturned) at <paramref name="scale"/>.</summary>
        public Point GetLocation(double scale)
        {
            GetValues(out double a, out double b);
            return Place(a, b, scale);
        }

        /// <summary>Where the handle would be (at zoom 1) with the values given.</summary>
        public Point GetLocation(double firstValue, double secondValue) => Place(firstValue, secondValue, 1);

        private Point Place(double a, double b, double scale)
        {
            var bounds = Shape.Bounds;
            double w = bounds.Width * scale, h = bounds.Height * scale;
            switch (Shape.AutoShapeType)
            {
                case AutoShapeType.RoundedRectangle:
                    // The corner radius is the value times the shorter side; the handle sits on the top edge where the curve ends.
                    return new Point(a * Math.Min(w, h), 0);
                default:
                    return new Point(double.NaN, double.NaN);
            }
        }
    }
}
