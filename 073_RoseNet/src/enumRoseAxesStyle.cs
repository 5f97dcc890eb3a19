/*
 * Axis labelling choices, whose Description texts serve as display names for
 * MyEnumValuesConverter.
 */
using System.ComponentModel;

namespace Rose.Net
{
    using Microsoft.VisualBasic.CompilerServices;


    public enum enumRoseAxesStyle
    {
        [Description("none")]
        None,
        [Description("N axis only")]
        NorthOnly,
        [Description("N, E, S, W")]
        Letters,
        [Description("North, East, South, West")]
        Words,
        [Description("0º, 90º, 180º, 270º")]
        Numbers
    }
}
