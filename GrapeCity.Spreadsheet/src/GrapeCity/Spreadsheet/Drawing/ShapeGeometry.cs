using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The outline of a shape as a path (and its points: the nodes of a free-form), for selection frames and hit tests.</summary>
    public class ShapeGeometry : IGeometry
    {
        public ShapeGeometry(ShapeType type, GraphicsPath path, PointF[] points)
        {
            Type = type;
            Path = path;
            Points = points;
        }

        public ShapeType Type { get; }

        public GraphicsPath Path { get; }

        /// <summary>The nodes of the outline (a free-form's points), or null.</summary>
        public PointF[] Points { get; }
    }
}
