/// <summary>
/// Shared default theme that pairs the built-in color scheme with one font for both roles.
/// </summary>
internal static class DefaultTheme
{
    public static readonly ThemeDefinition Default = new ThemeDefinition("Office", "Arial", "Arial", DefaultColorSchemes.DefaultColors);
}
