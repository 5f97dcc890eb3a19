using GrapeCity.Core;

namespace GrapeCity.Drawing
{
    /// <summary>How a line or outline is drawn: its fill, width, dashes, caps, joins and arrowheads.</summary>
    public class Pen
    {
        /// <summary>No line.</summary>
        public static readonly Pen NoPen = new Pen(Brush.Empty, 0) { Visible = false };

        /// <summary>The line of the group a shape is in.</summary>
        public static readonly Pen GroupPen = new Pen(Brush.Group, 0);

        public Pen(Brush brush, double width)
        {
            Brush = brush;
            Width = width;
            Visible = true;
            miterLimit = 8;
        }

        public Brush Brush { get; set; }

        /// <summary>The width in points.</summary>
        public double Width { get; set; }

        public bool Visible { get; set; }

        public DashStyle DashStyle { get; set; }

        public DashStop[] DashPattern { get; set; }

        public LineStyle Style { get; set; }

        public LineCap LineCap { get; set; }

        public LineJoin LineJoin { get; set; }

        /// <summary>The attributes a pen may have set apart from its defaults.</summary>
        [System.Flags]
        public enum Attributes
        {
            None = 0,
            miterLimit = 1,
        }

        private Attributes setAttributes;
        private double miterLimit;

        /// <summary>How far a mitred join may reach (in widths); setting it marks <see cref="Attributes.miterLimit"/> as set.</summary>
        public double MiterLimit
        {
            get => miterLimit;
            set
            {
                miterLimit = value;
                setAttributes |= Attributes.miterLimit;
            }
        }

        /// <summary>True when the attribute was set on the pen (not left at its default).</summary>
        public bool IsSet<T>(T attribute) where T : struct => attribute is Attributes a && (setAttributes & a) == a && a != Attributes.None;

        public PenAlignment Alignment { get; set; }

        public CustomLineEnd LineEndHead { get; set; }

        public CustomLineEnd LineEndTail { get; set; }

        public Pen Clone() => (Pen)MemberwiseClone();
    }
}
