/*
 * Draws cell text and images for printing on a System.Drawing surface and keeps a stack of saved
 * graphics states for clipping. Each PushClip narrows the clip and is undone by a Pop, in reverse
 * order. Text calls turn the sheet's font into a GDI+ font in points, resolving theme colors
 * through the workbook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>What cells print through: a graphics surface with a clip stack, and the workbook and page printed.</summary>
    public class PrintingContext
    {
        /// <summary>
        /// One saved state for each PushClip not yet popped.
        /// </summary>
        private readonly Stack<System.Drawing.Drawing2D.GraphicsState> states = new Stack<System.Drawing.Drawing2D.GraphicsState>();

        public PrintingContext(Workbook workbook, System.Drawing.Graphics graphics)
        {
            Workbook = workbook;
            Graphics = graphics;
        }

        public Workbook Workbook { get; }

        public System.Drawing.Graphics Graphics { get; }

        /// <summary>The page being printed, set by the host.</summary>
        public DocumentPage Page { get; set; }

        public void PushClip(Rectangle clip)
        {
            // Saving before intersecting lets Pop bring back the wider clip; nested pushes
            // intersect, so the clip only shrinks until popped.
            states.Push(Graphics.Save());
            Graphics.IntersectClip(new System.Drawing.RectangleF((float)clip.X, (float)clip.Y, (float)clip.Width, (float)clip.Height));
        }

        public void Pop()
        {
            // A Pop with no matching push does nothing.
            if (states.Count > 0) Graphics.Restore(states.Pop());
        }

        /// <summary>Draws text in a font within the layout rectangle, aligned, wrapped when asked.</summary>
        public void DrawText(string text, Font font, Rectangle layout, Rectangle clip, HorizontalAlignment alignment, VerticalAlignment verticalAlignment, bool wrap, int rotation, bool rightToLeft)
        {
            if (string.IsNullOrEmpty(text)) return;
            var f = font.Fallback();
            var style = System.Drawing.FontStyle.Regular;
            if (f.Bold) style |= System.Drawing.FontStyle.Bold;
            if (f.Italic) style |= System.Drawing.FontStyle.Italic;
            if (f.Underline != UnderlineStyle.None) style |= System.Drawing.FontStyle.Underline;
            if (f.Strikethrough) style |= System.Drawing.FontStyle.Strikeout;
            // Automatic or empty colors print black; other colors become ARGB through the
            // workbook's theme colors, when there are any.
            using (var gdi = new System.Drawing.Font(f.Name, (float)f.Size, style, System.Drawing.GraphicsUnit.Point))
            using (var brush = new System.Drawing.SolidBrush(f.Color.IsAutoColor() || f.Color.IsEmpty() ? System.Drawing.Color.Black : System.Drawing.Color.FromArgb(f.Color.ToArgb(Workbook?.Theme?.Colors))))
            using (var format = new System.Drawing.StringFormat())
            {
                // Center maps to Center, Right to Far, and every other horizontal alignment to
                // Near, the left edge.
                format.Alignment = alignment == HorizontalAlignment.Center ? System.Drawing.StringAlignment.Center : alignment == HorizontalAlignment.Right ? System.Drawing.StringAlignment.Far : System.Drawing.StringAlignment.Near;
                // Only Top and Center have their own mapping; any other vertical alignment draws
                // against the bottom of the layout rectangle.
                format.LineAlignment = verticalAlignment == VerticalAlignment.Top ? System.Drawing.StringAlignment.Near : verticalAlignment == VerticalAlignment.Center ? System.Drawing.StringAlignment.Center : System.Drawing.StringAlignment.Far;
                // Without NoWrap, GDI+ breaks lines at the layout width.
                if (!wrap) format.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
                if (rightToLeft) format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
                Graphics.DrawString(text, gdi, brush, new System.Drawing.RectangleF((float)layout.X, (float)layout.Y, (float)layout.Width, (float)layout.Height), format);
            }
        }

        /// <summary>The size text takes in a font (wrapped to <paramref name="limit"/>'s width when <paramref name="wrap"/>).</summary>
        public Size MeasureText(string text, Font font, Size limit, bool wrap)
        {
            var f = font.Fallback();
            using (var gdi = new System.Drawing.Font(f.Name, (float)f.Size, f.Bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point))
            {
                // When wrapping, the width is cut to a whole number of at least 1 so MeasureString
                // gets a usable wrap width; null text measures as an empty string.
                var s = wrap ? Graphics.MeasureString(text ?? string.Empty, gdi, (int)Math.Max(1, limit.Width)) : Graphics.MeasureString(text ?? string.Empty, gdi);
                return new Size(s.Width, s.Height);
            }
        }

        /// <summary>Draws an image stretched over the rectangle.</summary>
        public void DrawImage(ChunkedMemoryStream image, Rectangle bounds)
        {
            if (image == null) return;
            // Rewinding lets the same stream be drawn again, for example on another page.
            image.Position = 0;
            using (var img = System.Drawing.Image.FromStream(image))
                Graphics.DrawImage(img, new System.Drawing.RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
        }
    }
}
