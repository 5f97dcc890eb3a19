/*
 * Class widths for the rose. Each member's value is the number of classes, and value times the
 * described angle is always 360º, for example Ten = 36 and 36 × 10º = 360º.
 */
using System.ComponentModel;

namespace Rose.Net
{
    using Microsoft.VisualBasic.CompilerServices;


    public enum enumRoseClass
    {
        [Description("180º")]
        OneHundredEighty = 2,
        [Description("90º")]
        Ninety = 4,
        [Description("60º")]
        Sixty = 6,
        [Description("45º")]
        FortyFive = 8,
        [Description("40º")]
        Forty = 9,
        [Description("30º")]
        Thirty = 12,
        [Description("20º")]
        Twenty = 18,
        [Description("15º")]
        Fifteen = 24,
        [Description("10º")]
        Ten = 36,
        [Description("5º")]
        Five = 72
    }
}
