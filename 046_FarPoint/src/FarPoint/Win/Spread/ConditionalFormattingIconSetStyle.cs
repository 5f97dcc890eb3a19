/*
 * Names the predefined icon sets, mostly by how many icons they hold, numbered from zero in
 * declared order.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    public enum ConditionalFormattingIconSetStyle
    {
        ThreeColoredArrows,
        ThreeGrayArrows,
        ThreeFlags,
        ThreeUnrimmedTrafficLights,
        ThreeRimmedTrafficLights,
        ThreeSigns,
        ThreeCircledSymbols,
        ThreeUnCircledSymbols,
        FourColoredArrows,
        FourGrayArrows,
        RedToBlack,
        FourRatings,
        FourTrafficLights,
        FiveColoredArrows,
        FiveGrayArrows,
        FiveRatings,
        FiveQuarters,
        ThreeStars,
        ThreeTriangles,
        FiveBoxes,
        /// <summary>
        /// Custom is -1, outside the 0 to 19 range of the predefined sets.
        /// </summary>
        Custom = -1
    }
}
