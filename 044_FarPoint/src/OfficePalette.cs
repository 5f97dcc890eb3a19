/*
 * Static colors for the Office-style color picker. CreatePalette builds a new 10 by 7 table on
 * each call, indexed [column, row]: row 0 holds a theme color, rows 1 to 5 shades running from
 * light to dark, and row 6 a standard color. The named fields supply the fills, borders, ring
 * colors and backgrounds the picker draws with.
 */
using System.Drawing;

internal class OfficePalette
{
    /// <summary>
    /// Compares only red, green and blue, so alpha and color names are ignored, unlike Color's ==
    /// operator.
    /// </summary>
    public static bool AreColorsEqual(Color a, Color b)
    {
        return a.R == b.R && a.G == b.G && a.B == b.B;
    }

    public static Color[,] CreatePalette()
    {
        // Each inner brace is one picker column, listing its seven rows from top to bottom.
        Color[,] colors = new Color[,]
        {
            { Rgb(255, 255, 255), Rgb(210, 210, 210), Rgb(186, 186, 186), Rgb(154, 154, 154), Rgb(130, 130, 130), Rgb(114, 114, 114), Rgb(178, 14, 18) },
            { Rgb(0, 0, 0), Rgb(114, 114, 114), Rgb(106, 106, 106), Rgb(78, 78, 78), Rgb(54, 54, 54), Rgb(30, 30, 30), Rgb(234, 22, 30) },
            { Rgb(246, 234, 210), Rgb(182, 174, 166), Rgb(154, 150, 142), Rgb(114, 110, 106), Rgb(78, 74, 70), Rgb(54, 50, 50), Rgb(254, 186, 10) },
            { Rgb(26, 62, 114), Rgb(194, 206, 218), Rgb(134, 154, 182), Rgb(78, 106, 150), Rgb(18, 46, 82), Rgb(10, 30, 54), Rgb(255, 255, 0) },
            { Rgb(82, 122, 174), Rgb(210, 222, 243), Rgb(166, 186, 214), Rgb(122, 154, 194), Rgb(58, 86, 126), Rgb(38, 54, 78), Rgb(150, 214, 66) },
            { Rgb(186, 70, 66), Rgb(238, 206, 206), Rgb(218, 158, 158), Rgb(202, 114, 110), Rgb(134, 50, 46), Rgb(86, 34, 30), Rgb(26, 170, 66) },
            { Rgb(150, 182, 86), Rgb(226, 238, 210), Rgb(202, 218, 170), Rgb(174, 198, 126), Rgb(106, 130, 62), Rgb(66, 82, 38), Rgb(2, 178, 238) },
            { Rgb(128, 102, 160), Rgb(223, 216, 231), Rgb(191, 178, 207), Rgb(159, 140, 183), Rgb(96, 76, 120), Rgb(64, 51, 80), Rgb(0, 114, 188) },
            { Rgb(75, 172, 198), Rgb(210, 234, 240), Rgb(165, 213, 226), Rgb(120, 192, 212), Rgb(56, 129, 148), Rgb(37, 86, 99), Rgb(47, 54, 153) },
            { Rgb(245, 157, 86), Rgb(252, 230, 212), Rgb(250, 206, 170), Rgb(247, 181, 128), Rgb(183, 117, 64), Rgb(122, 78, 43), Rgb(111, 49, 152) }
        };
        return colors;
    }

    /// <summary>
    /// Builds an opaque color from RGB components.
    /// </summary>
    private static Color Rgb(int r, int g, int b)
    {
        return Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// Fill and border colors for the no-color button's selected, hot-and-selected and hot states.
    /// </summary>
    public static Color selectedNoColorFill = Color.FromArgb(255, 192, 111);
    public static Color selectedNoColorBorder = Color.FromArgb(255, 171, 63);
    public static Color hotSelectedNoColorFill = Color.FromArgb(254, 128, 62);
    public static Color hotSelectedNoColorBorder = Color.FromArgb(251, 140, 60);
    public static Color hotNoColorFill = Color.FromArgb(255, 238, 194);
    public static Color hotNoColorBorder = Color.FromArgb(241, 209, 77);
    /// <summary>
    /// Ring colors for the selected and hovered swatch, used by DrawFocusedColorBorders.
    /// </summary>
    public static Color selectedOuterHighlight = Color.FromArgb(255, 226, 148);
    public static Color selectedInnerHighlight = Color.FromArgb(239, 72, 16);
    public static Color hoverOuterHighlight = Color.FromArgb(255, 226, 148);
    public static Color hoverInnerHighlight = Color.FromArgb(242, 148, 54);
    /// <summary>
    /// Shared by swatch frames, the outer frame, the plain no-color button and the more-colors
    /// divider.
    /// </summary>
    public static Color gridBorder = Color.FromArgb(226, 228, 231);
    public static Color navyAccent = Color.FromArgb(0, 0, 128);
    public static Color controlBackground = Color.FromArgb(248, 248, 248);
    public static Color sectionBackground = Color.FromArgb(240, 242, 245);
    public static Color hoverGradientStart = Color.FromArgb(253, 236, 169);
    public static Color hoverBorder = Color.FromArgb(241, 202, 88);
}
