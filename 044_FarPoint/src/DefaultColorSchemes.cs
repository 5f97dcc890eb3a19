/*
 * Builds one built-in color scheme once, during static initialization, and exposes it through a
 * shared read-only field that DefaultTheme passes into its theme.
 */
using System.Drawing;

internal static class DefaultColorSchemes
{
    private static ColorScheme CreateDefaultColors()
    {
        ColorScheme colors = new ColorScheme("Office", Color.FromArgb(0, 0, 0), Color.White, Color.FromArgb(68, 84, 106), Color.White, Color.FromArgb(91, 155, 213), Color.FromArgb(237, 125, 49), Color.FromArgb(165, 165, 165), Color.FromArgb(255, 192, 0), Color.FromArgb(68, 114, 196), Color.FromArgb(112, 173, 71), Color.FromArgb(5, 99, 193), Color.FromArgb(149, 79, 114));
        return colors;
    }
    internal static readonly ColorScheme DefaultColors = CreateDefaultColors();
}
