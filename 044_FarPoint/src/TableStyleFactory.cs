/*
 * Builds named FarPoint Spread table styles from the colors of a theme. GetTableStyle matches a
 * style name and passes a selection of theme.Colors entries to one of several private builders.
 * Each builder creates a new TableStyle, tints some of those colors through AdjustColor, and fills
 * the whole-table, stripe, column, header and total-row elements with borders, fills, text colors
 * and font weights. AdjustColor works in HSL: ColorToHsl converts RGB, Lighten or Darken changes
 * only the lightness, and HslToColor rebuilds RGB by calling HueToComponent once per channel.
 * Nothing is shared between calls, so each matched name gets a freshly built style.
 */
using System;
using System.Drawing;
using FarPoint.Win;
using FarPoint.Win.Spread;

internal static class TableStyleFactory
{
    /// <summary>
    /// Holds a color on the scale that ColorToHsl returns and HslToColor takes. Hue is in whole
    /// degrees, from 0 up to but not including 360. Saturation and Lightness are whole percents
    /// from 0 to 100. Lighten and Darken change only Lightness and may leave it fractional.
    /// </summary>
    private struct HslColor2
    {
        public double Saturation;
        public double Lightness;
        public double Hue;
    }

    /// <summary>
    /// Lightens by converting to HSL, scaling the lightness and converting back, so hue and
    /// saturation pass through unchanged apart from rounding.
    /// </summary>
    private static Color Lighten(Color color, double amount)
    {
        HslColor2 hsl = ColorToHsl(color.R, color.G, color.B);
        // Moves the lightness the given fraction of the way toward 100. With Lightness 40 and
        // amount 0.8, the result is 40 + 0.8 * 60 = 88.
        hsl.Lightness = hsl.Lightness + amount * (100.0 - hsl.Lightness);
        // An amount above 1 would overshoot 100, and this clamp keeps the value inside the range
        // HslToColor expects.
        if (hsl.Lightness > 100.0)
        {
            hsl.Lightness = 100.0;
        }

        return HslToColor(hsl.Hue, hsl.Saturation, hsl.Lightness);
    }

    private static Color Darken(Color color, double amount)
    {
        HslColor2 hsl = ColorToHsl(color.R, color.G, color.B);
        // Removes the given fraction of the current lightness. Lightness 80 with amount 0.25
        // becomes 80 - 20 = 60, so darker colors lose fewer points than light ones for the same
        // amount.
        hsl.Lightness -= hsl.Lightness * amount;
        // Only an amount above 1 can drive the lightness below zero.
        if (hsl.Lightness < 0.0)
        {
            hsl.Lightness = 0.0;
        }

        return HslToColor(hsl.Hue, hsl.Saturation, hsl.Lightness);
    }

    /// <summary>
    /// Converts hue in degrees, and saturation and lightness in percents, to an RGB color. upper
    /// and lower bound the channel values, and HueToComponent places each channel between them. For
    /// hue 0, saturation 100 and lightness 50: upper = 0.5 * 2 = 1 and lower = 0. Red is
    /// HueToComponent at 120, which gives 1. Green at 0 gives 0. Blue at -120 wraps to 240 and
    /// gives 0. The result is (255, 0, 0).
    /// </summary>
    private static Color HslToColor(double hue, double saturation, double lightness)
    {
        // Rescales both percents to 0..1 for the formulas below.
        lightness /= 100.0;
        saturation /= 100.0;

        double upper;
        // upper is the largest channel value. At or below half lightness it grows from the
        // lightness in proportion to saturation. Above half it moves toward 1 instead, so it stays
        // at or below 1 for inputs in range.
        if (lightness <= 0.5)
        {
            upper = lightness * (1.0 + saturation);
        }
        else
        {
            upper = lightness + saturation - lightness * saturation;
        }

        // lower mirrors upper about the lightness, so the average of the two always equals the
        // lightness.
        double lower = 2.0 * lightness - upper;

        double red;
        double green;
        double blue;
        // Zero saturation is a gray: all three channels take the lightness, and the hue is
        // ignored.
        if (saturation == 0.0)
        {
            red = lightness;
            green = lightness;
            blue = lightness;
        }
        else
        {
            // Red and blue read the hue shifted by 120 degrees in opposite directions, and
            // HueToComponent wraps the shifted value back into range.
            red = HueToComponent(lower, upper, hue + 120.0);
            green = HueToComponent(lower, upper, hue);
            blue = HueToComponent(lower, upper, hue - 120.0);
        }

        red *= 255.0;
        green *= 255.0;
        blue *= 255.0;
        // Rounding happens before the clamps, so a value such as 255.4 becomes 255 before it
        // reaches the upper check.
        red = Math.Round(red);
        green = Math.Round(green);
        blue = Math.Round(blue);
        // Percents outside 0..100 can push a channel outside 0..255. These clamps bound each
        // channel so that Color.FromArgb does not throw.
        if (red > 255.0)
        {
            red = 255.0;
        }

        if (green > 255.0)
        {
            green = 255.0;
        }

        if (blue > 255.0)
        {
            blue = 255.0;
        }

        if (red < 0.0)
        {
            red = 0.0;
        }

        if (green < 0.0)
        {
            green = 0.0;
        }

        if (blue < 0.0)
        {
            blue = 0.0;
        }

        // A NaN channel passes both clamps unchanged, because every comparison with NaN is false.
        // These checks catch it and set the channel to 0.
        if (!(red >= 0.0 && red <= 255.0))
        {
            red = 0.0;
        }

        if (!(green >= 0.0 && green <= 255.0))
        {
            green = 0.0;
        }

        if (!(blue >= 0.0 && blue <= 255.0))
        {
            blue = 0.0;
        }

        // The three-argument Color.FromArgb sets alpha to 255, so any alpha in the color given to
        // AdjustColor is lost once it goes through HSL.
        return Color.FromArgb((int)red, (int)green, (int)blue);
    }

    /// <summary>
    /// Returns one channel value between lower and upper from a hue in degrees. The value rises
    /// linearly over 0..60, holds at upper over 60..180, falls linearly over 180..240, and stays at
    /// lower from 240 on. For lower 0.2, upper 0.8 and hue 30, the result is 0.2 + 0.6 * 30 / 60 =
    /// 0.5.
    /// </summary>
    private static double HueToComponent(double lower, double upper, double hue)
    {
        // HslToColor passes a hue in 0..360 shifted by at most 120, so one wrap in either
        // direction is enough. A hue of exactly 360 is not wrapped, but it falls into the last
        // range and returns lower, the same value that hue 0 gives.
        if (hue > 360.0)
        {
            hue -= 360.0;
        }

        if (hue < 0.0)
        {
            hue += 360.0;
        }

        if (hue < 60.0)
        {
            return lower + (upper - lower) * hue / 60.0;
        }

        if (hue < 180.0)
        {
            return upper;
        }

        if (hue < 240.0)
        {
            return lower + (upper - lower) * (240.0 - hue) / 60.0;
        }

        return lower;
    }

    /// <summary>
    /// Converts 0..255 channels to hue in whole degrees and saturation and lightness in whole
    /// percents. Lightness is the midpoint of the largest and smallest scaled channel. Saturation
    /// is their spread relative to that midpoint. Hue depends on which channel is largest. For
    /// (255, 0, 0): max is 1 and min is 0, so lightness is 0.5, saturation is 1 / (2 - 1) = 1 and
    /// hue is 0, giving 0 degrees, 100 and 50.
    /// </summary>
    private static HslColor2 ColorToHsl(double red, double green, double blue)
    {
        double min = 0.0;
        double max = 0.0;
        HslColor2 result = default(HslColor2);
        // Dividing by 51 and multiplying by 0.2 is the same as dividing by 255, so 255 maps to 1.0
        // and 51 maps to 0.2.
        red = red / 51.0 * 0.2;
        green = green / 51.0 * 0.2;
        blue = blue / 51.0 * 0.2;
        if (red >= green)
        {
            max = red;
        }
        else
        {
            max = green;
        }

        if (blue > max)
        {
            max = blue;
        }

        if (red <= green)
        {
            min = red;
        }
        else
        {
            min = green;
        }

        if (blue < min)
        {
            min = blue;
        }

        // Still on the 0..1 scale here; it becomes a percent only at the end of the method.
        result.Lightness = (max + min) / 2.0;
        // Equal channels mean a gray. Saturation is set to 0, and the hue, which has no meaning
        // for a gray, is also set to 0.
        if (max == min)
        {
            result.Saturation = 0.0;
            result.Hue = 0.0;
        }
        else
        {
            // The formula switches at lightness 0.5 so that the divisor stays positive whenever
            // max differs from min. Below 0.5, max + min is above 0. From 0.5 on, lightness is
            // below 1 and so 2 - max - min is above 0.
            if (result.Lightness < 0.5)
            {
                result.Saturation = (max - min) / (max + min);
            }

            if (result.Lightness >= 0.5)
            {
                result.Saturation = (max - min) / (2.0 - max - min);
            }

            // Hue is measured in sixths of the circle from the largest channel: red gives -1..1,
            // green 1..3 and blue 3..5. The three checks are separate ifs, so when two channels
            // tie, the later branch overwrites the earlier one with the same value. For (255, 255,
            // 0), both the red and green branches give 1, which is 60 degrees.
            if (red == max)
            {
                result.Hue = (green - blue) / (max - min);
            }

            if (green == max)
            {
                result.Hue = 2.0 + (blue - red) / (max - min);
            }

            if (blue == max)
            {
                result.Hue = 4.0 + (red - green) / (max - min);
            }
        }

        // Converts sixths to whole degrees. When red is largest and blue exceeds green, the hue
        // comes out negative and gets 360 added. For (255, 0, 51): (0 - 0.2) / 1 = -0.2, times 60
        // is -12, which becomes 348.
        result.Hue = Math.Round(result.Hue * 60.0);
        if (result.Hue < 0.0)
        {
            result.Hue += 360.0;
        }

        if (result.Hue >= 360.0)
        {
            result.Hue -= 360.0;
        }

        // Because the percents are rounded to whole numbers, a round trip through HSL can move a
        // channel by a few units even when the lightness is left unchanged.
        result.Saturation = Math.Round(result.Saturation * 100.0);
        result.Lightness = Math.Round(result.Lightness * 100.0);
        return result;
    }

    /// <summary>
    /// Applies a signed tint as a fraction. Negative values darken by the absolute value, and
    /// positive values lighten. A tint of -0.25 on a color with lightness 80 gives lightness 60.
    /// </summary>
    public static Color AdjustColor(Color color, double tint)
    {
        // Returning early for 0 skips the HSL round trip, which would otherwise round the channels
        // and reset alpha to 255.
        if (tint == 0.0)
        {
            return color;
        }

        if (tint < 0.0)
        {
            return Darken(color, Math.Abs(tint));
        }

        return Lighten(color, tint);
    }

    /// <summary>
    /// Builds a banded style: stripe fills, thin lines on the second and fourth border sides of the
    /// whole table, a thin line on the fourth side of the header and on the second side of the
    /// total row, and bold text in the first column, last column, header and total row. The
    /// parameters are local copies because Color is a struct, so the tints applied here never reach
    /// the caller.
    /// </summary>
    private static TableStyle CreateLightBandedStyle(string name, Color stripeColor, Color borderColor, Color headerForeColor, Color foreColor, bool isNeutral)
    {
        TableStyle tableStyle = new TableStyle(name);
        // The neutral variant darkens the stripe by 15 percent of its lightness. The other
        // variants lighten it 80 percent of the way to 100, so lightness 50 becomes 90, and darken
        // both text colors by 25 percent. borderColor is not tinted in either case.
        if (isNeutral)
        {
            stripeColor = AdjustColor(stripeColor, -0.15);
        }
        else
        {
            stripeColor = AdjustColor(stripeColor, 0.8);
            headerForeColor = AdjustColor(headerForeColor, -0.25);
            foreColor = AdjustColor(foreColor, -0.25);
        }

        ComplexBorderSide outerSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder outerBorder = new TableBorder(null, outerSide, null, outerSide, null, null);
        tableStyle.WholeTable = new TableElementStyle(outerBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstColumnStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstRowStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.LastColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.FirstColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide headerSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder headerBorder = new TableBorder(null, null, null, headerSide, null, null);
        tableStyle.HeaderRow = new TableElementStyle(headerBorder, Color.Empty, headerForeColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide totalSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder totalBorder = new TableBorder(null, totalSide, null, null, null, null);
        tableStyle.TotalRow = new TableElementStyle(totalBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        return tableStyle;
    }

    /// <summary>
    /// Builds a bordered style in which no color is tinted. The whole table gets thin lines on its
    /// first four border sides, column stripes on their first side and row stripes on their second
    /// side. The header is filled with headerBackColor, and the total row gets a double line on its
    /// second side.
    /// </summary>
    private static TableStyle CreateLightBorderedStyle(string name, Color headerBackColor, Color borderColor, Color headerForeColor, Color foreColor)
    {
        TableStyle tableStyle = new TableStyle(name);
        ComplexBorderSide outerSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder outerBorder = new TableBorder(outerSide, outerSide, outerSide, outerSide, null, null);
        tableStyle.WholeTable = new TableElementStyle(outerBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.NotSet);
        ComplexBorderSide firstColumnStripeSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder firstColumnStripeBorder = new TableBorder(firstColumnStripeSide, null, null, null, null, null);
        tableStyle.FirstColumnStripe = new TableElementStyle(firstColumnStripeBorder, Color.Empty, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        ComplexBorderSide secondColumnStripeSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder secondColumnStripeBorder = new TableBorder(secondColumnStripeSide, null, null, null, null, null);
        tableStyle.SecondColumnStripe = new TableElementStyle(secondColumnStripeBorder, Color.Empty, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        ComplexBorderSide firstRowStripeSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder firstRowStripeBorder = new TableBorder(null, firstRowStripeSide, null, null, null, null);
        tableStyle.FirstRowStripe = new TableElementStyle(firstRowStripeBorder, Color.Empty, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        ComplexBorderSide secondRowStripeSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder secondRowStripeBorder = new TableBorder(null, secondRowStripeSide, null, null, null, null);
        tableStyle.SecondRowStripe = new TableElementStyle(secondRowStripeBorder, Color.Empty, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.LastColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.FirstColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.HeaderRow = new TableElementStyle(null, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide totalSide = new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, borderColor);
        TableBorder totalBorder = new TableBorder(null, totalSide, null, null, null, null);
        tableStyle.TotalRow = new TableElementStyle(totalBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        return tableStyle;
    }

    /// <summary>
    /// Uses the same stripe tint rule as CreateLightBandedStyle but leaves both text colors as
    /// passed. The whole table gets a thin line on all six border sides, the header a medium line
    /// and the total row a double line.
    /// </summary>
    private static TableStyle CreateLightGridStyle(string name, Color stripeColor, Color borderColor, Color headerForeColor, Color foreColor, bool isNeutral)
    {
        TableStyle tableStyle = new TableStyle(name);
        if (isNeutral)
        {
            stripeColor = AdjustColor(stripeColor, -0.15);
        }
        else
        {
            stripeColor = AdjustColor(stripeColor, 0.8);
        }

        ComplexBorderSide gridSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder gridBorder = new TableBorder(gridSide, gridSide, gridSide, gridSide, gridSide, gridSide);
        tableStyle.WholeTable = new TableElementStyle(gridBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstColumnStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstRowStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.LastColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.FirstColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide headerSide = new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, borderColor);
        TableBorder headerBorder = new TableBorder(null, null, null, headerSide, null, null);
        tableStyle.HeaderRow = new TableElementStyle(headerBorder, Color.Empty, headerForeColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide totalSide = new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, borderColor);
        TableBorder totalBorder = new TableBorder(null, totalSide, null, null, null, null);
        tableStyle.TotalRow = new TableElementStyle(totalBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        return tableStyle;
    }

    /// <summary>
    /// Builds a banded style with a filled header and a double total line in totalBorderColor,
    /// which, unlike borderColor, is never tinted. The whole-table border leaves its fifth side
    /// empty and draws the other five sides as thin lines.
    /// </summary>
    private static TableStyle CreateMediumBandedStyle(string name, Color stripeColor, Color headerBackColor, Color borderColor, Color totalBorderColor, Color headerForeColor, Color foreColor, bool isNeutral)
    {
        TableStyle tableStyle = new TableStyle(name);
        if (isNeutral)
        {
            stripeColor = AdjustColor(stripeColor, -0.15);
        }
        else
        {
            stripeColor = AdjustColor(stripeColor, 0.8);
            // Non-neutral styles also lighten the border 40 percent toward 100. The outline
            // therefore ends up lighter than the total line, even though GetTableStyle passes the
            // same accent for both.
            borderColor = AdjustColor(borderColor, 0.4);
        }

        ComplexBorderSide outerSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder outerBorder = new TableBorder(outerSide, outerSide, outerSide, outerSide, null, outerSide);
        tableStyle.WholeTable = new TableElementStyle(outerBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstColumnStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstRowStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.LastColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.FirstColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.HeaderRow = new TableElementStyle(null, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide totalSide = new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, totalBorderColor);
        TableBorder totalBorder = new TableBorder(null, totalSide, null, null, null, null);
        tableStyle.TotalRow = new TableElementStyle(totalBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        return tableStyle;
    }

    /// <summary>
    /// Builds a style with a tinted fill for the whole table and thin lines on only the fifth and
    /// sixth border sides. The first column, last column, header and total row are all filled with
    /// headerBackColor and written in bold headerForeColor. The header and total row also get thick
    /// lines.
    /// </summary>
    private static TableStyle CreateMediumGridStyle(string name, Color stripeColor, Color headerBackColor, Color borderColor, Color backColor, Color headerForeColor, Color foreColor, bool isNeutral)
    {
        TableStyle tableStyle = new TableStyle(name);
        // Both branches keep the stripe darker than the fill. Neutral starting from lightness 100
        // gives a stripe of 65 and a fill of 85. Non-neutral starting from lightness 50 gives a
        // stripe of 80 and a fill of 90.
        if (isNeutral)
        {
            stripeColor = AdjustColor(stripeColor, -0.35);
            backColor = AdjustColor(backColor, -0.15);
        }
        else
        {
            stripeColor = AdjustColor(stripeColor, 0.6);
            backColor = AdjustColor(backColor, 0.8);
        }

        ComplexBorderSide innerSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder innerBorder = new TableBorder(null, null, null, null, innerSide, innerSide);
        tableStyle.WholeTable = new TableElementStyle(innerBorder, backColor, foreColor, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstColumnStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstRowStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.LastColumn = new TableElementStyle(null, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.FirstColumn = new TableElementStyle(null, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide headerSide = new ComplexBorderSide(ComplexBorderSideStyle.ThickLine, borderColor);
        TableBorder headerBorder = new TableBorder(null, null, null, headerSide, null, null);
        tableStyle.HeaderRow = new TableElementStyle(headerBorder, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide totalSide = new ComplexBorderSide(ComplexBorderSideStyle.ThickLine, borderColor);
        TableBorder totalBorder = new TableBorder(null, totalSide, null, null, null, null);
        tableStyle.TotalRow = new TableElementStyle(totalBorder, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.Bold);
        return tableStyle;
    }

    /// <summary>
    /// Here the bool chooses the border layout rather than a tint. The stripe is always darkened by
    /// 15 percent, and no other color is tinted. The total row sets only a double line on its
    /// second side and leaves fill, text color and font weight unset.
    /// </summary>
    private static TableStyle CreateMediumStripedStyle(string name, Color stripeColor, Color headerBackColor, Color borderColor, Color headerForeColor, Color foreColor, bool hasInnerBorders)
    {
        TableStyle tableStyle = new TableStyle(name);
        stripeColor = AdjustColor(stripeColor, -0.15);
        ComplexBorderSide mediumSide = new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, borderColor);
        ComplexBorderSide thinSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        // With inner borders, all six sides are drawn: medium on the second and fourth, thin
        // elsewhere. Without them, only the two medium sides remain.
        TableBorder outerBorder = hasInnerBorders ? new TableBorder(thinSide, mediumSide, thinSide, mediumSide, thinSide, thinSide) : new TableBorder(null, mediumSide, null, mediumSide, null, null);
        tableStyle.WholeTable = new TableElementStyle(outerBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstColumnStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstRowStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.LastColumn = new TableElementStyle(null, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.FirstColumn = new TableElementStyle(null, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide headerSide = new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, borderColor);
        TableBorder headerBorder = new TableBorder(null, null, null, headerSide, null, null);
        tableStyle.HeaderRow = new TableElementStyle(headerBorder, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide totalSide = new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, borderColor);
        TableBorder totalBorder = new TableBorder(null, totalSide, null, null, null, null);
        tableStyle.TotalRow = new TableElementStyle(totalBorder, Color.Empty, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        return tableStyle;
    }

    /// <summary>
    /// Builds a filled style. The whole table gets a tinted fill and a border built with the
    /// single-argument TableBorder constructor. The first column, last column, header and total row
    /// use bold headerForeColor text. The total row gets a medium line in totalBorderColor, which
    /// is never tinted.
    /// </summary>
    private static TableStyle CreateMediumFilledStyle(string name, Color stripeColor, Color totalBorderColor, Color borderColor, Color backColor, Color headerForeColor, Color foreColor, bool isNeutral)
    {
        TableStyle tableStyle = new TableStyle(name);
        // Uses the same stripe and fill tints as CreateMediumGridStyle. The non-neutral case also
        // lightens borderColor by 40 percent.
        if (isNeutral)
        {
            stripeColor = AdjustColor(stripeColor, -0.35);
            backColor = AdjustColor(backColor, -0.15);
        }
        else
        {
            stripeColor = AdjustColor(stripeColor, 0.6);
            backColor = AdjustColor(backColor, 0.8);
            borderColor = AdjustColor(borderColor, 0.4);
        }

        ComplexBorderSide gridSide = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, borderColor);
        TableBorder gridBorder = new TableBorder(gridSide);
        tableStyle.WholeTable = new TableElementStyle(gridBorder, backColor, foreColor, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstColumnStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstRowStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.LastColumn = new TableElementStyle(null, Color.Empty, headerForeColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.FirstColumn = new TableElementStyle(null, Color.Empty, headerForeColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.HeaderRow = new TableElementStyle(null, Color.Empty, headerForeColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide totalSide = new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, totalBorderColor);
        TableBorder totalBorder = new TableBorder(null, totalSide, null, null, null, null);
        tableStyle.TotalRow = new TableElementStyle(totalBorder, Color.Empty, headerForeColor, RegularBoldItalicFontStyle.Bold);
        return tableStyle;
    }

    /// <summary>
    /// Builds a dark style. The first and last columns share the stripe fill, each with a medium
    /// line on one border side: the third side for the first column and the first side for the last
    /// column. The header and total row also get medium lines, and all text uses foreColor.
    /// </summary>
    private static TableStyle CreateDarkStyle(string name, Color stripeColor, Color headerBackColor, Color totalBackColor, Color borderColor, Color backColor, Color foreColor, bool isNeutral)
    {
        TableStyle tableStyle = new TableStyle(name);
        // Neutral lightens the fill by 45 percent, the stripe by 25 percent and the total fill by
        // 15 percent toward 100. Otherwise the fill keeps its color, the stripe is darkened by 25
        // percent and the total fill by 50 percent, so both starting at lightness 60 end at 45 and
        // 30.
        if (isNeutral)
        {
            backColor = AdjustColor(backColor, 0.45);
            stripeColor = AdjustColor(stripeColor, 0.25);
            totalBackColor = AdjustColor(totalBackColor, 0.15);
        }
        else
        {
            stripeColor = AdjustColor(stripeColor, -0.25);
            totalBackColor = AdjustColor(totalBackColor, -0.5);
        }

        // The whole table has no border of its own; the only lines come from the column, header
        // and total-row elements.
        tableStyle.WholeTable = new TableElementStyle(null, backColor, foreColor, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstColumnStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstRowStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        ComplexBorderSide lastColumnSide = new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, borderColor);
        TableBorder lastColumnBorder = new TableBorder(lastColumnSide, null, null, null, null, null);
        tableStyle.LastColumn = new TableElementStyle(lastColumnBorder, stripeColor, foreColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide firstColumnSide = new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, borderColor);
        TableBorder firstColumnBorder = new TableBorder(null, null, firstColumnSide, null, null, null);
        tableStyle.FirstColumn = new TableElementStyle(firstColumnBorder, stripeColor, foreColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide headerSide = new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, borderColor);
        TableBorder headerBorder = new TableBorder(null, null, null, headerSide, null, null);
        tableStyle.HeaderRow = new TableElementStyle(headerBorder, headerBackColor, foreColor, RegularBoldItalicFontStyle.Bold);
        ComplexBorderSide totalSide = new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, borderColor);
        TableBorder totalBorder = new TableBorder(null, totalSide, null, null, null, null);
        tableStyle.TotalRow = new TableElementStyle(totalBorder, totalBackColor, foreColor, RegularBoldItalicFontStyle.Bold);
        return tableStyle;
    }

    /// <summary>
    /// Builds a two-color style with no neutral switch. The fill is always lightened 80 percent and
    /// the stripe 60 percent toward 100. The only border is a double total line. Unlike the header
    /// of every other builder method, this header is not bold.
    /// </summary>
    private static TableStyle CreateDarkPairStyle(string name, Color stripeColor, Color headerBackColor, Color totalBorderColor, Color backColor, Color headerForeColor, Color foreColor)
    {
        TableStyle tableStyle = new TableStyle(name);
        backColor = AdjustColor(backColor, 0.8);
        stripeColor = AdjustColor(stripeColor, 0.6);
        // The whole table passes Color.Empty as its text color, so text colors are given only by
        // the header, first column, last column and total row.
        tableStyle.WholeTable = new TableElementStyle(null, backColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstColumnStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.FirstRowStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
        tableStyle.LastColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.FirstColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        tableStyle.HeaderRow = new TableElementStyle(null, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.NotSet);
        ComplexBorderSide totalSide = new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, totalBorderColor);
        TableBorder totalBorder = new TableBorder(null, totalSide, null, null, null, null);
        tableStyle.TotalRow = new TableElementStyle(totalBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
        return tableStyle;
    }

    /// <summary>
    /// Matches the name through a chain of ordinal, case-sensitive string comparisons and returns a
    /// newly built style, or null when nothing matches, so callers must check the result. theme is
    /// read only inside a matched branch, so an unmatched name returns null without touching it.
    /// </summary>
    internal static TableStyle GetTableStyle(string name, ThemeDefinition theme)
    {
        if (name == "TableStyleLight1")
        {
            // In each group of seven numbered styles that share a builder, the first takes its
            // main color from p_a or p_b, and the next six take it from p_e, p_f, p_g, p_h, p_i
            // and p_j in that order. Where the builder takes a bool, only that first style passes
            // true.
            return CreateLightBandedStyle(name, theme.Colors.p_b, theme.Colors.p_a, theme.Colors.p_a, theme.Colors.p_a, true);
        }

        if (name == "TableStyleLight2")
        {
            return CreateLightBandedStyle(name, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_e, false);
        }

        if (name == "TableStyleLight3")
        {
            return CreateLightBandedStyle(name, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_f, false);
        }

        if (name == "TableStyleLight4")
        {
            return CreateLightBandedStyle(name, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_g, false);
        }

        if (name == "TableStyleLight5")
        {
            return CreateLightBandedStyle(name, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_h, false);
        }

        if (name == "TableStyleLight6")
        {
            return CreateLightBandedStyle(name, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_i, false);
        }

        if (name == "TableStyleLight7")
        {
            return CreateLightBandedStyle(name, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_j, false);
        }

        if (name == "TableStyleLight8")
        {
            // Bordered styles always pass p_b as the header text color and p_a as the body text
            // color; only the header fill and the border color vary.
            return CreateLightBorderedStyle(name, theme.Colors.p_a, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a);
        }

        if (name == "TableStyleLight9")
        {
            return CreateLightBorderedStyle(name, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_b, theme.Colors.p_a);
        }

        if (name == "TableStyleLight10")
        {
            return CreateLightBorderedStyle(name, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_b, theme.Colors.p_a);
        }

        if (name == "TableStyleLight11")
        {
            return CreateLightBorderedStyle(name, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_b, theme.Colors.p_a);
        }

        if (name == "TableStyleLight12")
        {
            return CreateLightBorderedStyle(name, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_b, theme.Colors.p_a);
        }

        if (name == "TableStyleLight13")
        {
            return CreateLightBorderedStyle(name, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_b, theme.Colors.p_a);
        }

        if (name == "TableStyleLight14")
        {
            return CreateLightBorderedStyle(name, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_b, theme.Colors.p_a);
        }

        if (name == "TableStyleLight15")
        {
            // Grid styles keep p_a for both text colors in every member, unlike the banded group,
            // where non-neutral text follows the accent.
            return CreateLightGridStyle(name, theme.Colors.p_b, theme.Colors.p_a, theme.Colors.p_a, theme.Colors.p_a, true);
        }

        if (name == "TableStyleLight16")
        {
            return CreateLightGridStyle(name, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleLight17")
        {
            return CreateLightGridStyle(name, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleLight18")
        {
            return CreateLightGridStyle(name, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleLight19")
        {
            return CreateLightGridStyle(name, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleLight20")
        {
            return CreateLightGridStyle(name, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleLight21")
        {
            return CreateLightGridStyle(name, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium1")
        {
            // Header text p_b and body text p_a stay fixed across this group, while the stripe,
            // header fill, border and total line follow the accent.
            return CreateMediumBandedStyle(name, theme.Colors.p_b, theme.Colors.p_a, theme.Colors.p_a, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a, true);
        }

        if (name == "TableStyleMedium2")
        {
            return CreateMediumBandedStyle(name, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium3")
        {
            return CreateMediumBandedStyle(name, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium4")
        {
            return CreateMediumBandedStyle(name, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium5")
        {
            return CreateMediumBandedStyle(name, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium6")
        {
            return CreateMediumBandedStyle(name, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium7")
        {
            return CreateMediumBandedStyle(name, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium8")
        {
            // The border and header text are p_b in every member, while the stripe, header fill
            // and table fill follow the accent.
            return CreateMediumGridStyle(name, theme.Colors.p_b, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_b, theme.Colors.p_b, theme.Colors.p_a, true);
        }

        if (name == "TableStyleMedium9")
        {
            return CreateMediumGridStyle(name, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_b, theme.Colors.p_e, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium10")
        {
            return CreateMediumGridStyle(name, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_b, theme.Colors.p_f, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium11")
        {
            return CreateMediumGridStyle(name, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_b, theme.Colors.p_g, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium12")
        {
            return CreateMediumGridStyle(name, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_b, theme.Colors.p_h, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium13")
        {
            return CreateMediumGridStyle(name, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_b, theme.Colors.p_i, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium14")
        {
            return CreateMediumGridStyle(name, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_b, theme.Colors.p_j, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium15")
        {
            // The stripe stays p_b in every striped style and is darkened inside the builder. Only
            // the header fill varies, and only Medium15 gets inner borders.
            return CreateMediumStripedStyle(name, theme.Colors.p_b, theme.Colors.p_a, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a, true);
        }

        if (name == "TableStyleMedium16")
        {
            return CreateMediumStripedStyle(name, theme.Colors.p_b, theme.Colors.p_e, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium17")
        {
            return CreateMediumStripedStyle(name, theme.Colors.p_b, theme.Colors.p_f, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium18")
        {
            return CreateMediumStripedStyle(name, theme.Colors.p_b, theme.Colors.p_g, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium19")
        {
            return CreateMediumStripedStyle(name, theme.Colors.p_b, theme.Colors.p_h, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium20")
        {
            return CreateMediumStripedStyle(name, theme.Colors.p_b, theme.Colors.p_i, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium21")
        {
            return CreateMediumStripedStyle(name, theme.Colors.p_b, theme.Colors.p_j, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium22")
        {
            // Filled styles pass p_a for both text colors in every member.
            return CreateMediumFilledStyle(name, theme.Colors.p_b, theme.Colors.p_a, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a, theme.Colors.p_a, true);
        }

        if (name == "TableStyleMedium23")
        {
            return CreateMediumFilledStyle(name, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_e, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium24")
        {
            return CreateMediumFilledStyle(name, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_f, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium25")
        {
            return CreateMediumFilledStyle(name, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_g, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium26")
        {
            return CreateMediumFilledStyle(name, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_h, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium27")
        {
            return CreateMediumFilledStyle(name, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_i, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleMedium28")
        {
            return CreateMediumFilledStyle(name, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_j, theme.Colors.p_a, theme.Colors.p_a, false);
        }

        if (name == "TableStyleDark1")
        {
            // Dark styles keep p_a for the header fill and p_b for borders and text; the accent
            // sets the stripe, total fill and table fill.
            return CreateDarkStyle(name, theme.Colors.p_a, theme.Colors.p_a, theme.Colors.p_a, theme.Colors.p_b, theme.Colors.p_a, theme.Colors.p_b, true);
        }

        if (name == "TableStyleDark2")
        {
            return CreateDarkStyle(name, theme.Colors.p_e, theme.Colors.p_a, theme.Colors.p_e, theme.Colors.p_b, theme.Colors.p_e, theme.Colors.p_b, false);
        }

        if (name == "TableStyleDark3")
        {
            return CreateDarkStyle(name, theme.Colors.p_f, theme.Colors.p_a, theme.Colors.p_f, theme.Colors.p_b, theme.Colors.p_f, theme.Colors.p_b, false);
        }

        if (name == "TableStyleDark4")
        {
            return CreateDarkStyle(name, theme.Colors.p_g, theme.Colors.p_a, theme.Colors.p_g, theme.Colors.p_b, theme.Colors.p_g, theme.Colors.p_b, false);
        }

        if (name == "TableStyleDark5")
        {
            return CreateDarkStyle(name, theme.Colors.p_h, theme.Colors.p_a, theme.Colors.p_h, theme.Colors.p_b, theme.Colors.p_h, theme.Colors.p_b, false);
        }

        if (name == "TableStyleDark6")
        {
            return CreateDarkStyle(name, theme.Colors.p_i, theme.Colors.p_a, theme.Colors.p_i, theme.Colors.p_b, theme.Colors.p_i, theme.Colors.p_b, false);
        }

        if (name == "TableStyleDark7")
        {
            return CreateDarkStyle(name, theme.Colors.p_j, theme.Colors.p_a, theme.Colors.p_j, theme.Colors.p_b, theme.Colors.p_j, theme.Colors.p_b, false);
        }

        if (name == "TableStyleDark8")
        {
            // Dark8 is built inline with the same element layout as CreateDarkPairStyle. Instead
            // of lightening an accent, it darkens p_b: the fill by 15 percent and the stripe by 35
            // percent.
            TableStyle tableStyle = new TableStyle(name);
            Color headerBackColor = theme.Colors.p_a;
            Color stripeColor = theme.Colors.p_b;
            Color backColor = theme.Colors.p_b;
            Color borderColor = theme.Colors.p_a;
            Color headerForeColor = theme.Colors.p_b;
            Color foreColor = theme.Colors.p_a;
            backColor = AdjustColor(backColor, -0.15);
            stripeColor = AdjustColor(stripeColor, -0.35);
            tableStyle.WholeTable = new TableElementStyle(null, backColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
            tableStyle.FirstColumnStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
            tableStyle.FirstRowStripe = new TableElementStyle(null, stripeColor, Color.Empty, RegularBoldItalicFontStyle.NotSet);
            tableStyle.LastColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
            tableStyle.FirstColumn = new TableElementStyle(null, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
            tableStyle.HeaderRow = new TableElementStyle(null, headerBackColor, headerForeColor, RegularBoldItalicFontStyle.NotSet);
            ComplexBorderSide totalSide = new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, borderColor);
            TableBorder totalBorder = new TableBorder(null, totalSide, null, null, null, null);
            tableStyle.TotalRow = new TableElementStyle(totalBorder, Color.Empty, foreColor, RegularBoldItalicFontStyle.Bold);
            return tableStyle;
        }

        if (name == "TableStyleDark9")
        {
            // Each pair style takes two accents: the first for the stripe and table fill, the
            // second for the header fill. The pairs are p_e with p_f, p_g with p_h, and p_i with
            // p_j.
            return CreateDarkPairStyle(name, theme.Colors.p_e, theme.Colors.p_f, theme.Colors.p_a, theme.Colors.p_e, theme.Colors.p_b, theme.Colors.p_a);
        }

        if (name == "TableStyleDark10")
        {
            return CreateDarkPairStyle(name, theme.Colors.p_g, theme.Colors.p_h, theme.Colors.p_a, theme.Colors.p_g, theme.Colors.p_b, theme.Colors.p_a);
        }

        if (name == "TableStyleDark11")
        {
            return CreateDarkPairStyle(name, theme.Colors.p_i, theme.Colors.p_j, theme.Colors.p_a, theme.Colors.p_i, theme.Colors.p_b, theme.Colors.p_a);
        }

        // Any other name ends here, including a known name with different letter case or with
        // surrounding spaces.
        return null;
    }
}
