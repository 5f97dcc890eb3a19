/*
 * Names the single icons a conditional formatting icon set can draw, listed alphabetically by
 * colour and shape. No member before None has an explicit value, so they count up from zero in
 * declared order: BlackCircle is 0 and ZeroFilledBoxes is 51. Anything that stores these icons as
 * numbers therefore depends on this order.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    public enum ConditionalFormattingIcon
    {
        BlackCircle,
        BlackCircleWithBorder,
        CircleWithOneWhiteQuarter,
        CircleWithThreeWhiteQuarters,
        CircleWithTwoWhiteQuarters,
        FourFilledBoxes,
        GoldStar,
        GrayCircle,
        GrayDownArrow,
        GrayDownInclineArrow,
        GraySideArrow,
        GrayUpArrow,
        GrayUpInclineArrow,
        GreenCheck,
        GreenCheckSymbol,
        GreenCircle,
        GreenFlag,
        GreenTrafficLight,
        GreenUpArrow,
        GreenUpTriangle,
        HalfGoldStar,
        OneFilledBox,
        PinkCircle,
        RedCircle,
        RedCircleWithBorder,
        RedCross,
        RedCrossSymbol,
        RedDiamond,
        RedDownArrow,
        RedDownTriangle,
        RedFlag,
        RedTrafficLight,
        SignalMeterWithFourFilledBars,
        SignalMeterWithNoFilledBars,
        SignalMeterWithOneFilledBar,
        SignalMeterWithThreeFilledBars,
        SignalMeterWithTwoFilledBars,
        SilverStar,
        ThreeFilledBoxes,
        TwoFilledBoxes,
        WhiteCircle,
        YellowCircle,
        YellowDash,
        YellowDownInclineArrow,
        YellowExclamation,
        YellowExclamationSymbol,
        YellowFlag,
        YellowSideArrow,
        YellowTrafficLight,
        YellowTriangle,
        YellowUpInclineArrow,
        ZeroFilledBoxes,
        /// <summary>
        /// None comes next at 52, while Custom is pinned to -1, outside the range of the named
        /// icons.
        /// </summary>
        None,
        Custom = -1
    }
}
