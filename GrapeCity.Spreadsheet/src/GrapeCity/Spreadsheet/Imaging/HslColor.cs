/*
 * Converts colours between packed ARGB integers and hue, saturation and luminosity, carrying alpha
 * alongside. FromRGB unpacks the channels into HSL, and ToArgb packs them back through the Channel
 * and Byte helpers. ToArgb wraps the hue and clamps the other values, so out-of-range property
 * values still give a valid colour.
 */
using System;

namespace GrapeCity.Spreadsheet.Imaging
{
    /// <summary>A colour by hue (0..360 degrees), saturation and luminosity (0..1).</summary>
    public struct HslColor : IEquatable<HslColor>
    {
        public HslColor(float hue, float saturation, float luminosity)
            : this(hue, saturation, luminosity, 255)
        {
        }

        public HslColor(float hue, float saturation, float luminosity, int alpha)
        {
            Hue = hue;
            Saturation = saturation;
            Luminosity = luminosity;
            Alpha = alpha;
        }

        public float Hue { get; set; }

        public float Saturation { get; set; }

        public float Luminosity { get; set; }

        public int Alpha { get; set; }

        /// <summary>The colour of an ARGB value.</summary>
        public static HslColor FromRGB(int argb)
        {
            // Example: 0xFF336699 gives alpha 255 and r, g, b of 0.2, 0.4 and 0.6.
            int a = (argb >> 24) & 0xFF;
            float r = ((argb >> 16) & 0xFF) / 255f, g = ((argb >> 8) & 0xFF) / 255f, b = (argb & 0xFF) / 255f;
            float max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            float l = (max + min) / 2, h = 0, s = 0;
            float d = max - min;
            // Greys have equal channels, so they keep hue and saturation 0, and the divisions
            // below never see a zero spread.
            if (d > 0)
            {
                // The spread is divided by its largest possible value at this lightness; for the
                // example, l is 0.4, d is 0.4, and s is 0.4 / 0.8 = 0.5.
                s = l > 0.5f ? d / (2 - max - min) : d / (max + min);
                // The leading channel picks the sextant, and adding 6 keeps red-led hues
                // non-negative; in the example blue leads, (0.2 - 0.4) / 0.4 + 4 = 3.5, times 60
                // is 210 degrees.
                if (max == r) h = (g - b) / d + (g < b ? 6 : 0);
                else if (max == g) h = (b - r) / d + 2;
                else h = (r - g) / d + 4;
                h *= 60;
            }
            return new HslColor(h, s, l, a);
        }

        public static HslColor FromColor(System.Drawing.Color color) => FromRGB(color.ToArgb());

        /// <summary>The colour as an ARGB value.</summary>
        public int ToArgb()
        {
            // Wraps any hue, negatives included, into 0..1; -30 becomes 330 / 360.
            float h = ((Hue % 360) + 360) % 360 / 360f;
            float s = Math.Max(0, Math.Min(1, Saturation)), l = Math.Max(0, Math.Min(1, Luminosity));
            float r, g, b;
            if (s == 0) r = g = b = l;
            else
            {
                // q and p are the highest and lowest channel levels; Channel picks between them,
                // with the hue shifted a third apart for each channel.
                float q = l < 0.5f ? l * (1 + s) : l + s - l * s;
                float p = 2 * l - q;
                r = Channel(p, q, h + 1f / 3);
                g = Channel(p, q, h);
                b = Channel(p, q, h - 1f / 3);
            }
            // Alpha is clamped to a byte before being shifted into the top eight bits.
            return (Math.Max(0, Math.Min(255, Alpha)) << 24) | (Byte(r) << 16) | (Byte(g) << 8) | Byte(b);
        }

        public System.Drawing.Color ToColor() => System.Drawing.Color.FromArgb(ToArgb());

        private static float Channel(float p, float q, float t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1f / 6) return p + (q - p) * 6 * t;
            if (t < 0.5f) return q;
            if (t < 2f / 3) return p + (q - p) * (2f / 3 - t) * 6;
            return p;
        }

        private static int Byte(float v) => (int)Math.Round(Math.Max(0, Math.Min(1, v)) * 255);

        public bool Equals(HslColor other) => Hue == other.Hue && Saturation == other.Saturation && Luminosity == other.Luminosity && Alpha == other.Alpha;

        public override bool Equals(object obj) => obj is HslColor c && Equals(c);

        public override int GetHashCode() => Hue.GetHashCode() ^ (Saturation.GetHashCode() << 1) ^ (Luminosity.GetHashCode() << 2) ^ Alpha;
    }
}
