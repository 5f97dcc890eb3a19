/*
 * An integer HSL color on a 0 to 255 scale with rounding, converted from a Color in the
 * constructor and back by FromHsl. Hue runs through thirds of 85 (red 0, green 85, blue 170) and
 * sixths of 42. Darken, Lighten and ShadeByRatio return new Colors with the lightness moved and
 * hue and saturation kept. The fields are assigned only in the constructor.
 */
using System;
using System.Drawing;

/// <summary>
/// Represents a color by HLS values.
/// </summary>
internal struct HslColor2
{
    private const int DarkerShade = -333;
    private const int LighterShade = 500;
    private const int UndefinedHue = -50;
    private const int ColorMax = 255;
    private const int HueMax = 255;
    private const int SaturationMax = 255;
    private const int TwoThirdsHue = 170;

    private int _hue;
    private int _saturation;
    private int _lightness;

    #region Constructors
    /// <summary>
    /// Convert from RGB values to HLS values.
    /// </summary>
    public HslColor2(Color c)
    {
        int r = c.R;
        int g = c.G;
        int b = c.B;

        int cmax = Math.Max(Math.Max(r, g), b);
        int cmin = Math.Min(Math.Min(r, g), b);

        int sum = cmax + cmin;
        // Rounded midpoint of max and min: for mid gray 128,128,128 this gives (256 * 255 + 255) /
        // 510 = 128.
        this._lightness = (sum * ColorMax + ColorMax) / (ColorMax * 2);

        int diff = cmax - cmin;
        // Grays get saturation 0 and a fixed hue of 170.
        if (diff == 0)
        {
            this._saturation = 0;
            this._hue = TwoThirdsHue;
        }
        else
        {
            // Saturation is diff over sum for dark colors and diff over (510 - sum) for light
            // ones, rounded.
            if (this._lightness <= 127)
            {
                this._saturation = (diff * ColorMax + sum / 2) / sum;
            }
            else
            {
                this._saturation = (diff * ColorMax + (ColorMax * 2 - sum) / 2) / (ColorMax * 2 - sum);
            }

            // Each delta maps the channel's distance below the maximum onto 0 to 42. For pure red,
            // gDelta and bDelta are both 42, so the hue is 42 - 42 = 0; pure green gives 85 and
            // pure blue 170.
            int rDelta = ((cmax - r) * 42 + diff / 2) / diff;
            int gDelta = ((cmax - g) * 42 + diff / 2) / diff;
            int bDelta = ((cmax - b) * 42 + diff / 2) / diff;

            if (r == cmax)
            {
                this._hue = bDelta - gDelta;
            }
            else if (g == cmax)
            {
                this._hue = 85 + rDelta - bDelta;
            }
            else
            {
                this._hue = TwoThirdsHue + gDelta - rDelta;
            }

            // Wraps by 255, not 256, into the 0 to 255 range.
            if (this._hue < 0) this._hue += HueMax;
            if (this._hue > HueMax) this._hue -= HueMax;
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Get hue [0, 255].
    /// </summary>
    public int Hue
    {
        get
        {
            return this._hue;
        }
    }

    /// <summary>
    /// Get luminance [0, 255].
    /// </summary>
    public int Lightness
    {
        get
        {
            return this._lightness;
        }
    }

    /// <summary>
    /// Get saturation [0, 255].
    /// </summary>
    public int Saturation
    {
        get
        {
            return this._saturation;
        }
    }
    #endregion

    /// <summary>
    /// Create a similar color that is darker.
    /// </summary>
    /// <returns>a color</returns>
    public Color Darken(float factor)
    {
        // Scales toward black. The base is 66.7% of the lightness and the factor removes a share
        // of it: for lightness 128 the range is 85, and factor 0.5 gives 85 - 42 = 43.
        int luminosity = 0;
        int range = Range(DarkerShade, true);
        return FromHsl(this._hue, range - (int)((range - luminosity) * factor), this._saturation);
    }


    /// <summary>
    /// Compare two HslColor2 values using their underlying data.
    /// </summary>
    public static bool operator ==(HslColor2 left, HslColor2 right)
    {
        return left.Equals(right);
    }

    /// <summary>
    /// Compare two HslColor2 values using their underlying data.
    /// </summary>
    public static bool operator !=(HslColor2 left, HslColor2 right)
    {
        return !left.Equals(right);
    }

    /// <summary>
    /// Compare two HslColor2 values using their underlying data.
    /// </summary>
    public override bool Equals(Object obj)
    {
        if (!(obj is HslColor2)) return false;

        HslColor2 hsl = (HslColor2)obj;
        return this._hue == hsl._hue && this._saturation == hsl._saturation && this._lightness == hsl._lightness;
    }

    /// <summary>
    /// Use hash algorithms to get a hash code.
    /// </summary>
    public override int GetHashCode()
    {
        // Fields are OR-ed after shifting, so their bits overlap; equal values still give equal
        // codes.
        return (this._hue << 6 | this._saturation << 2 | this._lightness);
    }

    /// <summary>
    /// Create a similar color that is lighter.
    /// </summary>
    /// <returns>a color</returns>
    public Color Lighten(float factor)
    {
        // Moves toward the midpoint of the lightness and 256: for lightness 128 the range is 192,
        // and factor 0.5 gives 128 + 32 = 160.
        int luminosity = this._lightness;
        int range = Range(LighterShade, true);
        return FromHsl(this._hue, luminosity + (int)((range - luminosity) * factor), this._saturation);
    }
    
    private int Range(int shaded, bool reverse)
    {
        return Range(this._lightness, shaded, reverse);
    }

    /// <summary>
    /// With reverse set, a positive shade blends toward 256 and a negative one scales toward 0,
    /// both in thousandths. Otherwise it adds shaded thousandths of 255 and clamps to 0 to 255. A
    /// shade of zero returns the lightness unchanged.
    /// </summary>
    static private int Range(int luminosity, int shaded, bool reverse)
    {
        if (shaded == 0) return luminosity;

        if (reverse)
        {
            if (shaded > 0)
            {
                return (int)((luminosity * (1000 - shaded) + 256L * shaded) / 1000L);
            }
            else
            {
                return luminosity * (shaded + 1000) / 1000;
            }
        }

        int ret = luminosity;
        ret += (int)(shaded * (long)ColorMax / 1000L);
        if (ret < 0) ret = 0;
        if (ret > ColorMax) ret = ColorMax;
        return ret;
    }

    /// <summary>
    /// Convert from HLS values to RGB.
    /// </summary>
    public static Color FromHsl(int hue, int luminosity, int saturation)
    {
        byte r, g, b;
        // Zero saturation yields a gray whose three channels all equal the luminosity.
        if (saturation == 0)
        {
            byte tempByte = (byte)((luminosity * ColorMax) / ColorMax);
            r = tempByte;
            g = tempByte;
            b = tempByte;
        }
        else
        {
            int m1;
            int m2;

            // m2 and m1 are the upper and lower channel bounds of the HLS inverse, with +127 for
            // rounding.
            if (luminosity <= 127)
            {
                m2 = (luminosity * (ColorMax + saturation) + 127) / ColorMax;
            }
            else
            {
                m2 = luminosity + saturation - ((luminosity * saturation) + 127) / ColorMax;
            }
            m1 = 2 * luminosity - m2;

            int tmp;
            // Red, green and blue sample the hue one third ahead, at, and one third behind;
            // results above 255 are capped.
            tmp = (ColorValueFromHue(m1, m2, hue + 85) * ColorMax + 127) / ColorMax;
            r = tmp > 0xff ? (byte)0xff : (byte)tmp;
            tmp = (ColorValueFromHue(m1, m2, hue) * ColorMax + 127) / ColorMax;
            g = tmp > 0xff ? (byte)0xff : (byte)tmp;
            tmp = (ColorValueFromHue(m1, m2, hue - 85) * ColorMax + 127) / ColorMax;
            b = tmp > 0xff ? (byte)0xff : (byte)tmp;
        }
        return Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// Returns Color.Empty unless both strings parse as integers; luminosity comes before
    /// saturation, as in FromHsl.
    /// </summary>
    public static Color ParseHsl(int hue, string luminosity, string saturation)
    {
        int s = 0;
        int l = 0;
        if (int.TryParse(saturation, out s) && int.TryParse(luminosity, out l))
        {
            return FromHsl(hue, l, s);
        }
        return Color.Empty;
    }

    /// <summary>
    /// Piecewise ramp over the wrapped hue: it rises from m1 to m2 over 0 to 42, stays at m2 up to
    /// 127, falls back over 127 to 170, and is m1 beyond that.
    /// </summary>
    private static int ColorValueFromHue(int m1, int m2, int hue)
    {
        if (hue < 0)
            hue += HueMax;

        if (hue > HueMax)
            hue -= HueMax;

        if (hue < 42)
            return m1 + ((m2 - m1) * hue + 21) / 42;

        if (hue < 127)
            return m2;

        if (hue < TwoThirdsHue)
            return m1 + ((m2 - m1) * (TwoThirdsHue - hue) + 21) / 42;

        return m1;
    }

    public override string ToString()
    {
        return this._hue.ToString() + ", " + this._lightness.ToString() + ", " + this._saturation.ToString();
    }

    /// <summary>
    /// Non-positive factors scale lightness toward 0, so -0.25 keeps 75%. Positive ones blend
    /// toward 255: lightness 100 with 0.5 gives 50 + 127.5, truncated to 177.
    /// </summary>
    public Color ShadeByRatio(double factor)
    {
        double luminosity = this._lightness;
        if (factor <= 0)
        {
            luminosity = this._lightness * (1.0 + factor);
        }
        else
        {
            luminosity = this._lightness * (1.0 - factor) + (ColorMax - ColorMax * (1 - factor));
        }
        return FromHsl(this._hue, (int)luminosity, this._saturation);
    }
}
