/*
 * Ways a conditional formatting threshold is given: a number, a percent or percentile, the minimum
 * or maximum, automatic extremes, or a formula.
 */
using System;
using System.ComponentModel;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Conversion of these values, as in a property grid, goes through EnumFriendlyConverter, and
    /// each member carries its own FpDescription key.
    /// </summary>
    [TypeConverter(typeof(EnumFriendlyConverter))]
    public enum ConditionalFormattingValueType
    {
        [FpDescription("ConditionalFormattingValueType.Number")]
        Number,
        [FpDescription("ConditionalFormattingValueType.Percent")]
        Percent,
        [FpDescription("ConditionalFormattingValueType.Max")]
        Max,
        [FpDescription("ConditionalFormattingValueType.Min")]
        Min,
        [FpDescription("ConditionalFormattingValueType.Formula")]
        Formula,
        [FpDescription("ConditionalFormattingValueType.Percentile")]
        Percentile,
        [FpDescription("ConditionalFormattingValueType.AutoMin")]
        AutoMin,
        [FpDescription("ConditionalFormattingValueType.AutoMax")]
        AutoMax
    }
}
