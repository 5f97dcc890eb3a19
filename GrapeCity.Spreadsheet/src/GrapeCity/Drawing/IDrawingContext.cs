using GrapeCity.Native;

namespace GrapeCity.Drawing
{
    /// <summary>A surface shapes and cells paint on.</summary>
    public interface IDrawingContext : System.IDisposable
    {
        /// <summary>The device the context paints on, or null.</summary>
        WindowsGraphics NativeGraphics { get; }

        /// <summary>The zoom the context paints at (1 = actual size).</summary>
        double ZoomScale { get; }

        bool IsPrinting { get; }

        bool RightToLeft { get; }

        /// <summary>False when painting in black and white.</summary>
        bool ShowColor { get; }

        /// <summary>True when painted results may be kept and reused.</summary>
        bool Cacheable { get; set; }

        /// <summary>True when shadows, glows and other effects are not painted.</summary>
        bool Effectless { get; set; }


        /// <summary>Narrows the clip to <paramref name="bounds"/>; gives the clip to restore.</summary>
        object IntersectClip(Rectangle bounds);

        void RestoreClip(object clip);

        void DrawRectangle(Brush brush, Pen pen, Rectangle bounds);

        Rectangle MeasureVisualShape(IVisualShape shape);

        /// <summary>A number as text that fits <paramref name="width"/> in <paramref name="format"/> (fewer decimals, or #'s).</summary>
        string GetAutoNumberFormatText(object value, double width, TextFormat format);

        /// <summary>True when the context can paint (or measure) the shape.</summary>
        bool IsCompatible(IVisualShape shape, bool forDrawing);
    }
}
