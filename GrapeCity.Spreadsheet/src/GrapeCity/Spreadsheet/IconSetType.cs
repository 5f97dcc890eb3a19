namespace GrapeCity.Spreadsheet
{
    /// <summary>The icon sets of icon-set conditional formats, in the order spreadsheet files number them.</summary>
    public enum IconSetType
    {
        ThreeArrows = 0,
        ThreeArrowsGray = 1,
        ThreeFlags = 2,
        ThreeTrafficLights1 = 3,
        ThreeTrafficLights2 = 4,
        ThreeSigns = 5,
        ThreeSymbols = 6,
        ThreeSymbols2 = 7,
        FourArrows = 8,
        FourArrowsGray = 9,
        FourRedToBlack = 10,
        FourRating = 11,
        FourTrafficLights = 12,
        FiveArrows = 13,
        FiveArrowsGray = 14,
        FiveRating = 15,
        FiveQuarters = 16,
        ThreeStars = 17,
        ThreeTriangles = 18,
        FiveBoxes = 19,
        NoIcons = 20,
    }
}
