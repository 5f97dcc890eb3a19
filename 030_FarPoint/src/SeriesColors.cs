/*
 * Holds seven public static colors that any code can reassign, each fully opaque and each with the
 * same RGB components as a ColorPalette field.
 */
using System.Drawing;

/// <summary>
/// A collection of predefined colors.
/// </summary>
internal class SeriesColors
{

    #region public fields

    public static Color SeriesOrangeLight = Color.FromArgb(255, 192, 111);
    public static Color SeriesOrangeMedium = Color.FromArgb(255, 171, 63);
    public static Color SeriesOrangeDark = Color.FromArgb(254, 128, 62);
    public static Color SeriesOrangeDeep = Color.FromArgb(251, 140, 60);
    public static Color SeriesCream = Color.FromArgb(255, 238, 194);
    public static Color SeriesGold = Color.FromArgb(241, 209, 77);
    /// <summary>
    /// Has the same components as SeriesOrangeDark, so AreColorsEqual reports the two as equal.
    /// </summary>
    public static Color SeriesRedOrange = Color.FromArgb(254, 128, 62);

    #endregion
}
