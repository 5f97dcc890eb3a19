namespace GrapeCity.Core
{
    /// <summary>The colours of a workbook theme, numbered as a spreadsheet file's theme index gives them.</summary>
    public enum ThemeColors
    {
        Background1 = 0,
        Text1 = 1,
        Background2 = 2,
        Text2 = 3,
        Accent1 = 4,
        Accent2 = 5,
        Accent3 = 6,
        Accent4 = 7,
        Accent5 = 8,
        Accent6 = 9,
        Hyperlink = 10,
        FollowedHyperlink = 11,
    }
}
