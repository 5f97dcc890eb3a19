/*
 * Supplies colors as public static named fields and as a fixed 10-row by 7-column grid, plus a
 * helper that compares two colors on their red, green and blue components only. Every color here
 * is built from three components, so each is fully opaque. The static fields are shared by all
 * code and are not readonly, so any caller can replace one. BuildColorGrid allocates a new array
 * on every call, so changing the grid one caller got leaves other callers' grids as they were.
 */
using System.Drawing;

/// <summary>
/// Defines an object that loads the color matrix of predefined color pallettes.
/// </summary>
internal class ColorPalette
{
    #region public fields

    /// <summary>
    /// The three-argument Color.FromArgb used for these fields sets alpha to 255.
    /// </summary>
    public static Color OrangeLight = Color.FromArgb(255, 192, 111);
    public static Color OrangeMedium = Color.FromArgb(255, 171, 63);
    public static Color OrangeDark = Color.FromArgb(254, 128, 62);
    public static Color OrangeDeep = Color.FromArgb(251, 140, 60);
    public static Color CreamLight = Color.FromArgb(255, 238, 194);
    public static Color GoldBright = Color.FromArgb(241, 209, 77);
    public static Color PeachLight = Color.FromArgb(255, 226, 148);
    public static Color RedOrange = Color.FromArgb(239, 72, 16);
    /// <summary>
    /// Holds the same RGB components as PeachLight, so AreColorsEqual reports the two as equal.
    /// </summary>
    public static Color PeachPale = Color.FromArgb(255, 226, 148);
    public static Color Amber = Color.FromArgb(242, 148, 54);
    public static Color SilverGray = Color.FromArgb(226, 228, 231);
    public static Color NavyBlue = Color.FromArgb(0, 0, 128);
    public static Color OffWhite = Color.FromArgb(248, 248, 248);
    public static Color MistBlue = Color.FromArgb(240, 242, 245);
    public static Color Butter = Color.FromArgb(253, 236, 169);
    public static Color GoldSoft = Color.FromArgb(241, 202, 88);

    #endregion public fields

    #region public methods


    /// <summary>
    /// Compares two colors.
    /// </summary>
    /// <param name="firstColor">First Color to check.</param>
    /// <param name="secondColor">Second color to check.</param>
    /// <returns>Returns True of the colors are the same.</returns>
    public static bool AreColorsEqual(Color firstColor, Color secondColor)
    {
        // Alpha is never compared, so Color.FromArgb(0, 255, 255, 255) and Color.White count as
        // equal here. Named and unnamed colors also match when their components agree, which
        // Color.Equals does not guarantee.
        if ((firstColor.R == secondColor.R) && (firstColor.G == secondColor.G) && (firstColor.B == secondColor.B))
            return true;
        else
            return false;
    }

	/// <summary>
	/// Obtains a matrix of predefined colors.
	/// </summary>
	/// <returns>Returns the matrix as two dimensional array of System.Drawing.Color.</returns>
    public static Color[,] BuildColorGrid()
    {
        // The grid is indexed [row, column]: GetLength(0) is 10 and GetLength(1) is 7. For
        // example, colors[1, 0] is the entry built from 0x00, 0x00, 0x00.
        Color[,] colors = {{CreateColor(0xff, 0xff, 0xff),	CreateColor(0xd2, 0xd2, 0xd2),	CreateColor(0xba, 0xba, 0xba),	CreateColor(0x9a, 0x9a, 0x9a),	CreateColor(0x82, 0x82, 0x82),	CreateColor(0x72, 0x72, 0x72),	CreateColor(0xb2, 0x0e, 0x12)},
                          {CreateColor(0x00, 0x00, 0x00),	CreateColor(0x72, 0x72, 0x72),	CreateColor(0x6a, 0x6a, 0x6a),	CreateColor(0x4e, 0x4e, 0x4e),	CreateColor(0x36, 0x36, 0x36),	CreateColor(0x1e, 0x1e, 0x1e),	CreateColor(0xea, 0x16, 0x1e)},
                          {CreateColor(0xf6, 0xea, 0xd2),	CreateColor(0xb6, 0xae, 0xa6),	CreateColor(0x9a, 0x96, 0x8e),	CreateColor(0x72, 0x6e, 0x6a),	CreateColor(0x4e, 0x4a, 0x46),	CreateColor(0x36, 0x32, 0x32),	CreateColor(0xfe, 0xba, 0x0a)},
                          {CreateColor(0x1a, 0x3e, 0x72),	CreateColor(0xc2, 0xce, 0xda),	CreateColor(0x86, 0x9a, 0xb6),	CreateColor(0x4e, 0x6a, 0x96),	CreateColor(0x12, 0x2e, 0x52),	CreateColor(0x0a, 0x1e, 0x36),	CreateColor(0xff, 0xff, 0x00)},
                          {CreateColor(0x52, 0x7a, 0xae),	CreateColor(0xd2, 0xde, 0xf3),	CreateColor(0xa6, 0xba, 0xd6),	CreateColor(0x7a, 0x9a, 0xc2),	CreateColor(0x3a, 0x56, 0x7e),	CreateColor(0x26, 0x36, 0x4e),	CreateColor(0x96, 0xd6, 0x42)},
                          {CreateColor(0xba, 0x46, 0x42),	CreateColor(0xee, 0xce, 0xce),	CreateColor(0xda, 0x9e, 0x9e),	CreateColor(0xca, 0x72, 0x6e),	CreateColor(0x86, 0x32, 0x2e),	CreateColor(0x56, 0x22, 0x1e),	CreateColor(0x1a, 0xaa, 0x42)},
                          {CreateColor(0x96, 0xb6, 0x56),	CreateColor(0xe2, 0xee, 0xd2),	CreateColor(0xca, 0xda, 0xaa),	CreateColor(0xae, 0xc6, 0x7e),	CreateColor(0x6a, 0x82, 0x3e),	CreateColor(0x42, 0x52, 0x26),	CreateColor(0x02, 0xb2, 0xee)},
                          {CreateColor(0x80, 0x66, 0xa0),	CreateColor(0xdf, 0xd8, 0xe7),	CreateColor(0xbf, 0xb2, 0xcf),	CreateColor(0x9f, 0x8c, 0xb7),	CreateColor(0x60, 0x4c, 0x78),	CreateColor(0x40, 0x33, 0x50),	CreateColor(0x00, 0x72, 0xbc)},
                          {CreateColor(0x4b, 0xac, 0xc6),	CreateColor(0xd2, 0xea, 0xf0),	CreateColor(0xa5, 0xd5, 0xe2),	CreateColor(0x78, 0xc0, 0xd4),	CreateColor(0x38, 0x81, 0x94),	CreateColor(0x25, 0x56, 0x63),	CreateColor(0x2f, 0x36, 0x99)},
                          {CreateColor(0xf5, 0x9d, 0x56),	CreateColor(0xfc, 0xe6, 0xd4),	CreateColor(0xfa, 0xce, 0xaa),	CreateColor(0xf7, 0xb5, 0x80),	CreateColor(0xb7, 0x75, 0x40),	CreateColor(0x7a, 0x4e, 0x2b),	CreateColor(0x6f, 0x31, 0x98)}};

        // A new array is returned on each call, so a caller may change it freely.
        return colors;
    }

    /// <summary>
    /// Color.FromArgb throws ArgumentException if any component lies outside 0 to 255.
    /// </summary>
    private static Color CreateColor(int red, int green, int blue)
    {
        return Color.FromArgb(red, green, blue);
    }

	#endregion public methods
}
