/// <summary>
/// Maps a gradient variant and style to scheme gradient stops between two colors, and back again.
/// ComputeGradientStops builds the stops and GetGradientEndColors recovers the two colors from
/// them. A round trip with the same variant and style therefore gives back the original color1 and
/// color2.
/// </summary>
internal static class GradientHelper
{
    public static GrapeCity.Drawing.SchemeGradientStop[] ComputeGradientStops(int variant, GrapeCity.Spreadsheet.Drawing.GradientStyle style, GrapeCity.Core.SchemeColor color1, GrapeCity.Core.SchemeColor color2)
    {
        // Path style ignores the variant and always gives a two-stop gradient from color1 to
        // color2.
        if (style == GrapeCity.Spreadsheet.Drawing.GradientStyle.Path)
            return new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop(color1, 0), new GrapeCity.Drawing.SchemeGradientStop(color2, 1) };
        switch (variant)
        {
            case 1: return new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop(color1, 0), new GrapeCity.Drawing.SchemeGradientStop(color2, 1) };
            // Only Diagonal reverses the colors for variant 2; every other style matches variant
            // 1.
            case 2: return style == GrapeCity.Spreadsheet.Drawing.GradientStyle.Diagonal
                 ? new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop(color2, 0), new GrapeCity.Drawing.SchemeGradientStop(color1, 1) }
                 : new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop(color1, 0), new GrapeCity.Drawing.SchemeGradientStop(color2, 1) };
            // Variants 3 and 4 mirror around the middle: color1, color2, color1 at 0, 0.5 and 1,
            // or the reverse.
            case 3: return new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop(color1, 0), new GrapeCity.Drawing.SchemeGradientStop(color2, 0.5), new GrapeCity.Drawing.SchemeGradientStop(color1, 1) };
            case 4: return new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop(color2, 0), new GrapeCity.Drawing.SchemeGradientStop(color1, 0.5), new GrapeCity.Drawing.SchemeGradientStop(color2, 1) };
            // Any other variant yields null.
            default: return null;
        }
    }
    /// <summary>
    /// Reads the colors back using the same cases. For example, variant 4 stops [color2, color1,
    /// color2] give color1 from index 1. The stops array must hold enough entries for the case
    /// taken.
    /// </summary>
    public static void GetGradientEndColors(int variant, GrapeCity.Spreadsheet.Drawing.GradientStyle style, GrapeCity.Drawing.SchemeGradientStop[] stops, out GrapeCity.Core.SchemeColor color1, out GrapeCity.Core.SchemeColor color2)
    {
        if (style != GrapeCity.Spreadsheet.Drawing.GradientStyle.Path)
        {
            switch (variant)
            {
                case 2:
                    if (style == GrapeCity.Spreadsheet.Drawing.GradientStyle.Diagonal)
                    {
                        color1 = stops[1].Color; color2 = stops[0].Color; return;
                    }
                    break;
                case 3: color1 = stops[0].Color; color2 = stops[1].Color; return;
                case 4: color1 = stops[1].Color; color2 = stops[0].Color; return;
            }
        }
        // This covers Path, variant 1, non-Diagonal variant 2 and unknown variants: the first and
        // last stops, which for two stops are indexes 0 and 1.
        color1 = stops[0].Color;
        color2 = stops[stops.Length - 1].Color;
    }
}
