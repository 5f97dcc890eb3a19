using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>An effect drawn with a shape (shadow, glow, reflection, soft edge): it widens the area the shape paints.</summary>
    public abstract class Effect
    {
        /// <summary>The area the shape paints with the effect, from the shape's bounds.</summary>
        public virtual Rectangle Transform(Rectangle bounds, Rectangle clip, Rotation rotation, double angle, bool flipH, bool flipV, double zoom)
        {
            var r = bounds;
            double grow = Extent * zoom;
            r.Inflate(grow, grow);
            return r;
        }

        /// <summary>The shape's bounds from the area painted with the effect.</summary>
        public virtual Rectangle InverseTransform(Rectangle painted, Rectangle bounds, Rectangle clip, Rotation rotation, double angle, bool flipH, bool flipV, double zoom)
        {
            var r = painted;
            double grow = Extent * zoom;
            r.Inflate(-grow, -grow);
            return r;
        }

        /// <summary>How far past the shape the effect reaches, in points.</summary>
        protected virtual double Extent => 0;
    }
}
