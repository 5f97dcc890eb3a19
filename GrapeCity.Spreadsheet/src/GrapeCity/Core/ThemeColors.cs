namespace GrapeCity.Core
{
    /// <summary>ThemeColors values as the callers name them.</summary>
    public enum ThemeColors
    {
        Accent1 = 0,
        Accent2 = 1,
        Accent3 = 2,
        Accent4 = 3,
        Accent5 = 4,
        Accent6 = 5,
        Background1 = 6,
        Background2 = 7,
        Dark1 = 8,
        Dark2 = 9,
        FollowedHyperlink = 10,
        Hyperlink = 11,
        Light1 = 12,
        Light2 = 13,
        Text1 = 14,
        Text2 = 15,
    }
}
