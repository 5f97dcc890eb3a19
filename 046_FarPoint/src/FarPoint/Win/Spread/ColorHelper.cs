using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>Utility methods for Spread</summary>
    internal class ColorHelper
    {
        /// <summary>Blend color with white using the specified transparency</summary>
        /// <param name="c">Color</param>
        /// <param name="transparency">Transparency</param>
        /// <returns>Blend color</returns>
        public static Color BlendWithWhite(Color c, int transparency)
        {
            // transparency runs from 0 (pure white) to 255 (the original colour). Outside that
            // range a channel can leave 0..255, and FromArgb then throws. Each term is truncated
            // separately: R 100 at 128 gives 50 + 127 = 177.
            int r = c.R * transparency / 255 + 255 * (255 - transparency) / 255;
            int g = c.G * transparency / 255 + 255 * (255 - transparency) / 255;
            int b = c.B * transparency / 255 + 255 * (255 - transparency) / 255;
            return Color.FromArgb(r, g, b);
        }
        /// <summary>Blend 2 colors with specified percentage</summary>
        /// <param name="start">First Color</param>
        /// <param name="end">Second Color</param>
        /// <param name="percentage">Percentage</param>
        /// <returns>Blend color</returns>
        public static Color InterpolateColor(Color start, Color end, double percentage)
        {
            // A percentage of 0 gives start and 1 gives end. Midpoints round away from zero, so
            // blending 0 to 255 at 0.5 gives 127.5, which becomes 128. Channels are capped at 255.
            int red   = (int)Math.Round((start.R + (end.R - start.R) * percentage), MidpointRounding.AwayFromZero);
            int green = (int)Math.Round((start.G + (end.G - start.G) * percentage), MidpointRounding.AwayFromZero);
            int blue  = (int)Math.Round((start.B + (end.B - start.B) * percentage), MidpointRounding.AwayFromZero);

            return Color.FromArgb(Math.Min(red, 255), Math.Min(green, 255), Math.Min(blue, 255));
        }
        /// <summary>
        /// The color lightened toward white (amount above 0) or darkened toward black (below 0) by
        /// that fraction; -0.2 takes a fifth off each channel. The alpha stays.
        /// </summary>
        public static Color AdjustBrightness(Color c, float amount)
        {
            amount = Math.Max(-1f, Math.Min(1f, amount));
            Func<int, int> adjust = v => (int)Math.Round(amount < 0 ? v * (1 + amount) : v + (255 - v) * amount);
            return Color.FromArgb(c.A, adjust(c.R), adjust(c.G), adjust(c.B));
        }
    }
}
