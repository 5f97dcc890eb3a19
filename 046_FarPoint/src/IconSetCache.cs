/*
 * Maps predefined conditional formatting icon set styles to their member icons and back, and loads
 * icon images by file name. Both lookups fill caches lazily. GetIconsOfSet builds one array per
 * style on first use, and GetIconImageAtSize creates one IconSizeCache per icon file on first use;
 * each is stored in a static array indexed by the enum's integer value. Position 0 of a set array
 * holds the icon whose index within the set is count - 1, so GetIconSetPosition and
 * ConditionalFormattingIconSetIndex both convert with count - 1 - position. GetIconCount supplies
 * array sizes and bounds indexes, and the padding lookup is a separate per-style constant.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread;

// This file contains source code using in implementing icon set conditional formatting rendering, it mainly includes
// * Helper methods for loading icon files in the image set
// * Mapping information from icon enums to icon files
// * Helper methods for retrieving mapping information 

internal sealed class IconSetCache
{
    #region Infomration collection

    // The information collection stores all the icons in the icon library, the name of these icons (the name in the icon 
    // library is ignored), the icon set styles, and the index of each icon in the icon set style

    // Returns the number of icons included in a predefined icon set
    internal static int GetIconCount(ConditionalFormattingIconSetStyle iconSetStyle)
    {
        // Styles are grouped by icon count. These counts size the arrays in GetIconsOfSet and
        // bound the index accepted by the ConditionalFormattingIconSetIndex constructor.
        switch (iconSetStyle)
        {
            case ConditionalFormattingIconSetStyle.ThreeColoredArrows:
            case ConditionalFormattingIconSetStyle.ThreeGrayArrows:
            case ConditionalFormattingIconSetStyle.ThreeFlags:
            case ConditionalFormattingIconSetStyle.ThreeUnrimmedTrafficLights:
            case ConditionalFormattingIconSetStyle.ThreeRimmedTrafficLights:
            case ConditionalFormattingIconSetStyle.ThreeSigns:
            case ConditionalFormattingIconSetStyle.ThreeCircledSymbols:
            case ConditionalFormattingIconSetStyle.ThreeUnCircledSymbols:
            case ConditionalFormattingIconSetStyle.ThreeStars:
            case ConditionalFormattingIconSetStyle.ThreeTriangles:
                return 3;

            case ConditionalFormattingIconSetStyle.FourColoredArrows:
            case ConditionalFormattingIconSetStyle.FourGrayArrows:
            case ConditionalFormattingIconSetStyle.RedToBlack:
            case ConditionalFormattingIconSetStyle.FourRatings:
            case ConditionalFormattingIconSetStyle.FourTrafficLights:
                return 4;

            case ConditionalFormattingIconSetStyle.FiveColoredArrows:
            case ConditionalFormattingIconSetStyle.FiveGrayArrows:
            case ConditionalFormattingIconSetStyle.FiveRatings:
            case ConditionalFormattingIconSetStyle.FiveQuarters:
            case ConditionalFormattingIconSetStyle.FiveBoxes:
                return 5;
        }
        // Any unlisted value gets -1, so callers must exclude Custom before using the result as an
        // array length, as GetPredefinedIconSet does.
        return -1;  // Custom icon set style
    }

    /// <summary>
    /// Twenty slots, one per style listed in GetIconCount (ten three-icon, five four-icon and five
    /// five-icon styles), indexed by the style's integer value. A null slot means that style has
    /// not been built yet.
    /// </summary>
    static readonly ConditionalFormattingIcon[][] _iconCollection = new ConditionalFormattingIcon[20][];

    // Given an icon set style, get the icons in this icon set in descending order
    internal static ConditionalFormattingIcon[] GetIconsOfSet(ConditionalFormattingIconSetStyle iconSetStyle)
    {
        // A style value of -1 returns a fresh empty array without touching the cache. Any other
        // value is used directly as a slot number, so it must be below 20.
        int index = (int)iconSetStyle;
        if (index == -1) // custom icon set style
        {
            return new ConditionalFormattingIcon[0];
        }

        // A null slot triggers the build below; an array that is already built is returned as it
        // is.
        ConditionalFormattingIcon[] iconSet = _iconCollection[index];
        if (iconSet == null)
        {
            // Initialize 
            iconSet = new ConditionalFormattingIcon[GetIconCount(iconSetStyle)];
            // Position 0 holds the icon for the highest index. For example, ThreeColoredArrows
            // index 2 maps to GreenUpArrow and index 0 to RedDownArrow.
            switch (iconSetStyle)
            {
                case ConditionalFormattingIconSetStyle.ThreeColoredArrows:
                    iconSet[0] = ConditionalFormattingIcon.GreenUpArrow;
                    iconSet[1] = ConditionalFormattingIcon.YellowSideArrow;
                    iconSet[2] = ConditionalFormattingIcon.RedDownArrow;
                    break;

                case ConditionalFormattingIconSetStyle.ThreeGrayArrows:
                    iconSet[0] = ConditionalFormattingIcon.GrayUpArrow;
                    iconSet[1] = ConditionalFormattingIcon.GraySideArrow;
                    iconSet[2] = ConditionalFormattingIcon.GrayDownArrow;
                    break;

                case ConditionalFormattingIconSetStyle.ThreeFlags:
                    iconSet[0] = ConditionalFormattingIcon.GreenFlag;
                    iconSet[1] = ConditionalFormattingIcon.YellowFlag;
                    iconSet[2] = ConditionalFormattingIcon.RedFlag;
                    break;

                case ConditionalFormattingIconSetStyle.ThreeUnrimmedTrafficLights:
                    iconSet[0] = ConditionalFormattingIcon.GreenCircle;
                    iconSet[1] = ConditionalFormattingIcon.YellowCircle;
                    iconSet[2] = ConditionalFormattingIcon.RedCircleWithBorder;
                    break;

                case ConditionalFormattingIconSetStyle.ThreeRimmedTrafficLights:
                    iconSet[0] = ConditionalFormattingIcon.GreenTrafficLight;
                    iconSet[1] = ConditionalFormattingIcon.YellowTrafficLight;
                    iconSet[2] = ConditionalFormattingIcon.RedTrafficLight;
                    break;

                case ConditionalFormattingIconSetStyle.ThreeSigns:
                    // GreenCircle also appears in both traffic light sets, so a reverse lookup of
                    // it returns only one of these styles.
                    iconSet[0] = ConditionalFormattingIcon.GreenCircle;
                    iconSet[1] = ConditionalFormattingIcon.YellowTriangle;
                    iconSet[2] = ConditionalFormattingIcon.RedDiamond;
                    break;

                case ConditionalFormattingIconSetStyle.ThreeCircledSymbols:
                    iconSet[0] = ConditionalFormattingIcon.GreenCheckSymbol;
                    iconSet[1] = ConditionalFormattingIcon.YellowExclamationSymbol;
                    iconSet[2] = ConditionalFormattingIcon.RedCrossSymbol;
                    break;

                case ConditionalFormattingIconSetStyle.ThreeUnCircledSymbols:
                    iconSet[0] = ConditionalFormattingIcon.GreenCheck;
                    iconSet[1] = ConditionalFormattingIcon.YellowExclamation;
                    iconSet[2] = ConditionalFormattingIcon.RedCross;
                    break;

                case ConditionalFormattingIconSetStyle.ThreeStars:
                    iconSet[0] = ConditionalFormattingIcon.GoldStar;
                    iconSet[1] = ConditionalFormattingIcon.HalfGoldStar;
                    iconSet[2] = ConditionalFormattingIcon.SilverStar;
                    break;

                case ConditionalFormattingIconSetStyle.ThreeTriangles:
                    iconSet[0] = ConditionalFormattingIcon.GreenUpTriangle;
                    iconSet[1] = ConditionalFormattingIcon.YellowDash;
                    iconSet[2] = ConditionalFormattingIcon.RedDownTriangle;
                    break;

                case ConditionalFormattingIconSetStyle.FourColoredArrows:
                    iconSet[0] = ConditionalFormattingIcon.GreenUpArrow;
                    iconSet[1] = ConditionalFormattingIcon.YellowUpInclineArrow;
                    iconSet[2] = ConditionalFormattingIcon.YellowDownInclineArrow;
                    iconSet[3] = ConditionalFormattingIcon.RedDownArrow;
                    break;

                case ConditionalFormattingIconSetStyle.FourGrayArrows:
                    iconSet[0] = ConditionalFormattingIcon.GrayUpArrow;
                    iconSet[1] = ConditionalFormattingIcon.GrayUpInclineArrow;
                    iconSet[2] = ConditionalFormattingIcon.GrayDownInclineArrow;
                    iconSet[3] = ConditionalFormattingIcon.GrayDownArrow;
                    break;

                case ConditionalFormattingIconSetStyle.RedToBlack:
                    iconSet[0] = ConditionalFormattingIcon.RedCircle;
                    iconSet[1] = ConditionalFormattingIcon.PinkCircle;
                    iconSet[2] = ConditionalFormattingIcon.GrayCircle;
                    iconSet[3] = ConditionalFormattingIcon.BlackCircle;
                    break;

                case ConditionalFormattingIconSetStyle.FourRatings:
                    iconSet[0] = ConditionalFormattingIcon.SignalMeterWithFourFilledBars;
                    iconSet[1] = ConditionalFormattingIcon.SignalMeterWithThreeFilledBars;
                    iconSet[2] = ConditionalFormattingIcon.SignalMeterWithTwoFilledBars;
                    iconSet[3] = ConditionalFormattingIcon.SignalMeterWithOneFilledBar;
                    break;

                case ConditionalFormattingIconSetStyle.FourTrafficLights:
                    iconSet[0] = ConditionalFormattingIcon.GreenCircle;
                    iconSet[1] = ConditionalFormattingIcon.YellowCircle;
                    iconSet[2] = ConditionalFormattingIcon.RedCircleWithBorder;
                    iconSet[3] = ConditionalFormattingIcon.BlackCircleWithBorder;
                    break;

                case ConditionalFormattingIconSetStyle.FiveColoredArrows:
                    iconSet[0] = ConditionalFormattingIcon.GreenUpArrow;
                    iconSet[1] = ConditionalFormattingIcon.YellowUpInclineArrow;
                    iconSet[2] = ConditionalFormattingIcon.YellowSideArrow;
                    iconSet[3] = ConditionalFormattingIcon.YellowDownInclineArrow;
                    iconSet[4] = ConditionalFormattingIcon.RedDownArrow;
                    break;

                case ConditionalFormattingIconSetStyle.FiveGrayArrows:
                    iconSet[0] = ConditionalFormattingIcon.GrayUpArrow;
                    iconSet[1] = ConditionalFormattingIcon.GrayUpInclineArrow;
                    iconSet[2] = ConditionalFormattingIcon.GraySideArrow;
                    iconSet[3] = ConditionalFormattingIcon.GrayDownInclineArrow;
                    iconSet[4] = ConditionalFormattingIcon.GrayDownArrow;
                    break;

                case ConditionalFormattingIconSetStyle.FiveRatings:
                    // FiveRatings reuses the four FourRatings meters and adds an empty one, so
                    // those four icons also resolve to a single style in GetIconSetPosition.
                    iconSet[0] = ConditionalFormattingIcon.SignalMeterWithFourFilledBars;
                    iconSet[1] = ConditionalFormattingIcon.SignalMeterWithThreeFilledBars;
                    iconSet[2] = ConditionalFormattingIcon.SignalMeterWithTwoFilledBars;
                    iconSet[3] = ConditionalFormattingIcon.SignalMeterWithOneFilledBar;
                    iconSet[4] = ConditionalFormattingIcon.SignalMeterWithNoFilledBars;
                    break;

                case ConditionalFormattingIconSetStyle.FiveQuarters:
                    iconSet[0] = ConditionalFormattingIcon.BlackCircle;
                    iconSet[1] = ConditionalFormattingIcon.CircleWithOneWhiteQuarter;
                    iconSet[2] = ConditionalFormattingIcon.CircleWithTwoWhiteQuarters;
                    iconSet[3] = ConditionalFormattingIcon.CircleWithThreeWhiteQuarters;
                    iconSet[4] = ConditionalFormattingIcon.WhiteCircle;
                    break;

                case ConditionalFormattingIconSetStyle.FiveBoxes:
                    iconSet[0] = ConditionalFormattingIcon.FourFilledBoxes;
                    iconSet[1] = ConditionalFormattingIcon.ThreeFilledBoxes;
                    iconSet[2] = ConditionalFormattingIcon.TwoFilledBoxes;
                    iconSet[3] = ConditionalFormattingIcon.OneFilledBox;
                    iconSet[4] = ConditionalFormattingIcon.ZeroFilledBoxes;
                    break;
            }
            // Every later caller receives this same array instance, so writing to it would change
            // the set for all callers.
            _iconCollection[index] = iconSet;
        }
        return iconSet;
    }

    // Given an icon and get the icon set and index
    internal static void GetIconSetPosition(ConditionalFormattingIcon icon, out ConditionalFormattingIconSetStyle iconSetStyle, out int iconSetIndex)
    {
        // ConditionalFormattingIcon.Custom skips the search and falls through to the custom result
        // below.
        if (icon != ConditionalFormattingIcon.Custom)
        {
            // Styles are tried in Enum.GetValues order, and the first set containing the icon
            // wins. The loop calls GetIconsOfSet for each style it reaches, filling the cache as a
            // side effect.
            foreach (ConditionalFormattingIconSetStyle style in Enum.GetValues(typeof(ConditionalFormattingIconSetStyle)))
            {
                ConditionalFormattingIcon[] iconSet = GetIconsOfSet(style);
                for (int i = 0, count = iconSet.Length; i < count; ++i)
                {
                    if (iconSet[i] == icon)
                    {
                        iconSetStyle = style;
                        // If ThreeColoredArrows is the set found for GreenUpArrow, the icon sits
                        // at position 0 and gets index 3 - 1 - 0 = 2.
                        iconSetIndex = count - 1 - i; // note that the icon set is stored in the array in "reverse" order
                        return;
                    }
                }
            }
        }
        // Reached for Custom and for any icon found in no set. Index 0 makes
        // ConditionalFormattingIconSetIndex report the result as a custom icon rather than no
        // icon.
        iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
        iconSetIndex = 0;
    }

    // Actual dimension is 16 x 16 pixels.
    internal static readonly int DefaultIconSize = 16;
    internal static readonly int SmallIconSize = 16;

    // The names of icons. These are used to retrieiv icons from the icon library and save icons to image list
    static readonly string[] _iconNames =
        {
            "BlackCircle.ico",
            "BlackCircleWithBorder.ico",
            "CircleWithOneWhiteQuarter.ico",
            "CircleWithThreeWhiteQuarters.ico",
            "CircleWithTwoWhiteQuarters.ico",
            "FourFilledBoxes.ico",
            "GoldStar.ico",
            "GrayCircle.ico",
            "GrayDownArrow.ico",
            "GrayDownInclineArrow.ico",
            "GraySideArrow.ico",
            "GrayUpArrow.ico",
            "GrayUpInclineArrow.ico",
            "GreenCheck.ico",
            "GreenCheckSymbol.ico",
            "GreenCircle.ico",
            "GreenFlag.ico",
            "GreenTrafficLight.ico",
            "GreenUpArrow.ico",
            "GreenUpTriangle.ico",
            "HalfGoldStar.ico",
            "OneFilledBox.ico",
            "PinkCircle.ico",
            "RedCircle.ico",
            "RedCircleWithBorder.ico",
            "RedCross.ico",
            "RedCrossSymbol.ico",
            "RedDiamond.ico",
            "RedDownArrow.ico",
            "RedDownTriangle.ico",
            "RedFlag.ico",
            "RedTrafficLight.ico",
            "SignalMeterWithFourFilledBars.ico",
            "SignalMeterWithNoFilledBars.ico",
            "SignalMeterWithOneFilledBar.ico",
            "SignalMeterWithThreeFilledBars.ico",
            "SignalMeterWithTwoFilledBars.ico",
            "SilverStar.ico",
            "ThreeFilledBoxes.ico",
            "TwoFilledBoxes.ico",
            "WhiteCircle.ico",
            "YellowCircle.ico",
            "YellowDash.ico",
            "YellowDownInclineArrow.ico",
            "YellowExclamation.ico",
            "YellowExclamationSymbol.ico",
            "YellowFlag.ico",
            "YellowSideArrow.ico",
            "YellowTrafficLight.ico",
            "YellowTriangle.ico",
            "YellowUpInclineArrow.ico",
            "ZeroFilledBoxes.ico"
        };

    /// <summary>
    /// One IconSizeCache per file name, created on first request. This array and _iconNames are
    /// both indexed by the icon's integer value, so the order of the names must match those values.
    /// </summary>
    static readonly IconSizeCache[] _iconCache = new IconSizeCache[_iconNames.Length];

    /// <summary>
    /// Counts image files, not icon sets or styles.
    /// </summary>
    internal static int IconCount
    {
        get
        {
            return _iconCache.Length; // 52
        }
    }

    // Given an icon, get the underlying image for rendering. Used in UI, such as the dialog the user pick icons from
    internal static Icon GetIconImage(ConditionalFormattingIcon icon)
    {
        // Fixed request of 16, the same value as DefaultIconSize.
        return GetIconImageAtSize(icon, 16);
    }

    // Given an icon, get the underlying image for rendering. Used in UI, such as the dialog the user pick icons from
    internal static Icon GetIconImageAtSize(ConditionalFormattingIcon icon, int desiredIconSize)
    {
        // None and Custom have no image file and return null, so callers that draw icons must
        // handle null.
        if (icon != ConditionalFormattingIcon.None && icon != ConditionalFormattingIcon.Custom)
        {
            // Load icon set to image list
            int index = (int)icon;
            // The cache entry is created once per icon and reused for every later size request.
            IconSizeCache iconRetriever = _iconCache[index];
            if (iconRetriever == null)
            {
                iconRetriever = new IconSizeCache(_iconNames[index]);
                _iconCache[index] = iconRetriever;
            }
            // Picking the image for the requested size is left to IconSizeCache.GetIcon.
            return iconRetriever.GetIcon(desiredIconSize);
        }
        return null;
    }

    /// <summary>
    /// ThreeStars, ThreeTriangles and FiveBoxes get 14; every other style, Custom included, gets
    /// 12.
    /// </summary>
    internal static int GetIconSetPadding(ConditionalFormattingIconSetStyle iconStyle)
    {
        switch (iconStyle)
        {
            case ConditionalFormattingIconSetStyle.ThreeStars:
            case ConditionalFormattingIconSetStyle.ThreeTriangles:
            case ConditionalFormattingIconSetStyle.FiveBoxes:
                return 14;
            default:
                return 12;
        }
    }
    #endregion
}
