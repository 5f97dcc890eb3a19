/*
 * Wraps a System.Drawing font and gives its metrics in pixels at 96 dpi. Each metric reads the
 * family's design-unit values and scales them by the font's pixel size over its em height. Dispose
 * releases the font and sets it to null.
 */
using System;

namespace GrapeCity.Native
{
    /// <summary>A font made for drawing text on a device, with its metrics.</summary>
    public sealed class WindowsFont : IDisposable
    {
        internal WindowsFont(System.Drawing.Font font)
        {
            Font = font;
        }

        public System.Drawing.Font Font { get; private set; }

        /// <summary>The height of a line in pixels.</summary>
        public int GetLineHeight() => (int)Math.Ceiling(Font.GetHeight(96));

        public int GetInternalLeading()
        {
            var ff = Font.FontFamily;
            int em = ff.GetEmHeight(Font.Style);
            // Converts points to pixels at 96 dpi, so an 11-point font is 11 * 96 / 72 ≈ 14.67
            // pixels.
            double px = Font.SizeInPoints * 96 / 72.0;
            // Internal leading is ascent plus descent minus the em height, scaled to pixels and
            // rounded.
            return (int)Math.Round((ff.GetCellAscent(Font.Style) + ff.GetCellDescent(Font.Style) - em) * px / em);
        }

        public int GetExternalLeading()
        {
            var ff = Font.FontFamily;
            int em = ff.GetEmHeight(Font.Style);
            double px = Font.SizeInPoints * 96 / 72.0;
            // External leading is the line spacing left over after ascent and descent, clamped so
            // it is never below zero.
            return Math.Max(0, (int)Math.Round((ff.GetLineSpacing(Font.Style) - ff.GetCellAscent(Font.Style) - ff.GetCellDescent(Font.Style)) * px / em));
        }

        public OUTLINETEXTMETRIC GetOutlineTextMetric()
        {
            var ff = Font.FontFamily;
            int em = ff.GetEmHeight(Font.Style);
            double px = Font.SizeInPoints * 96 / 72.0;
            return new OUTLINETEXTMETRIC
            {
                otmAscent = (int)Math.Round(ff.GetCellAscent(Font.Style) * px / em),
                otmDescent = -(int)Math.Round(ff.GetCellDescent(Font.Style) * px / em),
            };
        }

        public void Dispose()
        {
            Font?.Dispose();
            Font = null;
        }
    }
}
