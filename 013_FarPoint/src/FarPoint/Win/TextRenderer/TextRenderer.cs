using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace FarPoint.Win.TextRenderer
{
    /// <summary>
    /// Provides methods for drawing and measuring text strings using a GDI device context, taking into account DPI
    /// settings.
    /// </summary>
    /// <remarks>The TextRenderer class wraps the standard Windows.Forms.TextRenderer. When measuring, it scales
    /// the font to the DPI of the device context. It takes TextFormatFlags values passed as integers. All methods are
    /// static and can be used without creating an instance of the class. This is useful for rendering text in custom
    /// controls or owner-drawn user interfaces.</remarks>
    public class TextRenderer
    {
        private const int TECHNOLOGY = 2;
        private const int DT_RASDISPLAY = 1;
        /// <summary>
        /// Index passed to GetDeviceCaps, and the value it returns for a raster display.
        /// </summary>
        private static SizeF currentDPI;

        [DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetDeviceCaps(IntPtr hdc, int cap);

        /// <summary>
        /// Initializes static members of the TextRenderer class.
        /// </summary>
        /// <remarks>This static constructor ensures that the application's resolution is initialized
        /// only once, regardless of how many instances of the TextRenderer class are created. It is automatically
        /// invoked by the runtime before any static members are accessed or the class is used for the first
        /// time.</remarks>
        static TextRenderer()
        {
            // capture application resolution here - leave this in a static constructor to make sure we capture it only once
            Graphics g = Graphics.FromHwnd(IntPtr.Zero);
            // A Graphics from a zero window handle reports the desktop DPI, which becomes the
            // baseline for every later measurement.
            currentDPI = new SizeF(g.DpiX, g.DpiY);
            // Only the two DPI numbers are kept, so the Graphics is released right away.
            g.Dispose();
        }

        private static float GetScaleFactor(Graphics g)
        {
            IntPtr hdc = g.GetHdc();
            bool isFontLocationDisplay = GetDeviceCaps(hdc, TECHNOLOGY) == DT_RASDISPLAY;
            g.ReleaseHdc(hdc);
            return g.DpiX / currentDPI.Width;
        }

        /// <summary>
        /// Returns the size, in pixels, of the specified text when drawn with the specified font and using the specified
        /// device context.
        /// </summary>
        /// <param name="g">The graphics context used to measure the text. Must not be null.</param>
        /// <param name="text">The text string to measure. Can be empty or null.</param>
        /// <param name="font">The font to apply to the text. Must not be null.</param>
        /// <returns>The size, in pixels, required to draw the specified text with the specified font and device context.</returns>
        public static Size MeasureText(Graphics g, string text, Font font)
        {
            // The factor is compared with exactly 1. At equal DPI the caller's font is measured as
            // is and never disposed here.
            var scaleDiff = g.DpiX / currentDPI.Width;
            if (scaleDiff != 1)
            {
                // This copy keeps the family, style, unit and charset and changes only the size. A
                // 9 pt font at factor 1.5 is measured as 13.5 pt. This method owns the copy.
                font = new Font(font.FontFamily, font.Size * scaleDiff, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
            }
            Size size = System.Windows.Forms.TextRenderer.MeasureText(g, text, font);
            if (scaleDiff != 1)
            {
                // Only the scaled copy is disposed. The caller's font must stay usable after the
                // call.
                font.Dispose();
            }
            return size;
        }

        /// <summary>
        /// Returns the size, in pixels, of the specified text when drawn with the specified font and formatting
        /// restrictions, using the specified device context.
        /// </summary>
        /// <param name="g">The device context used to measure the text. Must not be null.</param>
        /// <param name="text">The text string to measure. Can be empty or null.</param>
        /// <param name="font">The font to apply to the text. Must not be null.</param>
        /// <param name="proposedSize">The upper bounds of the rectangle in which the text is to be formatted.</param>
        /// <param name="formatFlags">A bitwise combination of the TextFormatFlags enumeration values that specifies the formatting of the
        /// text.</param>
        /// <returns>The size, in pixels, required to draw the specified text with the specified font, size restrictions, and
        /// formatting options.</returns>
        public static Size MeasureText(Graphics g, string text, Font font, Size proposedSize, int formatFlags)
        {
            // The int is cast without checks, so any bit pattern reaches TextFormatFlags.
            TextFormatFlags txtFormatFlags = (TextFormatFlags)formatFlags;

            // Same scaling rule as the three-argument overload. The ratio uses only the horizontal
            // DPI.
            var scaleDiff = g.DpiX / currentDPI.Width;
            if (scaleDiff != 1)
            {
                font = new Font(font.FontFamily, font.Size * scaleDiff, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
            }

            //This flag doesn't work properly.
            txtFormatFlags &= ~(TextFormatFlags.PreserveGraphicsClipping);

            // The measured size is for the rescaled font when the factor is not 1. proposedSize is
            // passed through without scaling.
            Size size = System.Windows.Forms.TextRenderer.MeasureText(g, text, font, proposedSize, txtFormatFlags);

            if (scaleDiff != 1)
            {
                font.Dispose();
            }
            return size;
        }

        /// <summary>
        /// Draws the specified text string at the specified location using the specified device context, font, and colors.
        /// </summary>
        /// <param name="g">The graphics context used to draw the text.</param>
        /// <param name="text">The text string to draw.</param>
        /// <param name="font">The font to use when drawing the text.</param>
        /// <param name="bounds">The rectangle that specifies the bounds of the text.</param>
        /// <param name="foreColor">The color of the text.</param>
        /// <param name="formatFlags">A bitwise combination of formatting options that specify how the text is displayed within the bounds.
        /// Specifies alignment, wrapping, and other text formatting behavior.</param>
        public static void DrawText(Graphics g, string text, Font font, Rectangle bounds, Color foreColor, int formatFlags)
        {
            // Drawing uses the caller's font at its own size with no DPI rescaling. Every flag
            // passes through, including PreserveGraphicsClipping.
            TextFormatFlags txtFormattingFlags = (TextFormatFlags)formatFlags;
            System.Windows.Forms.TextRenderer.DrawText(g, text, font, bounds, foreColor, txtFormattingFlags);
        }

        /// <summary>
        /// Draws the specified text string onto the given graphics surface with the specified font, colors, bounds, and
        /// formatting options.
        /// </summary>
        /// <param name="g">The graphics context on which the text will be rendered.</param>
        /// <param name="text">The text string to be drawn.</param>
        /// <param name="font">The font to use when drawing the text.</param>
        /// <param name="bounds">The rectangle that specifies the bounds within which the text will be drawn.</param>
        /// <param name="foreColor">The color of the text.</param>
        /// <param name="backColor">The background color to use behind the text.</param>
        /// <param name="formatFlags">A bitwise combination of formatting options that specify how the text is displayed within the bounds.
        /// Specifies alignment, wrapping, and other text formatting behavior.</param>
        public static void DrawText(Graphics g, string text, Font font, Rectangle bounds, Color foreColor, Color backColor, int formatFlags)
        {
            TextFormatFlags txtFormattingFlags = (TextFormatFlags)formatFlags;
            // Same as the overload above, with backColor also passed through.
            System.Windows.Forms.TextRenderer.DrawText(g, text, font, bounds, foreColor, backColor, txtFormattingFlags);
        }
    }
}
