using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Tells whether a change of the rule needs its whole cell range repainted.
    /// </summary>
    internal interface IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        bool RequestNeeded { get; }
    }
}
