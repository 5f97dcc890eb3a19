/*
 * Adds two settable flags, SummaryBelow and SummaryRight, and one boolean query to the range group
 * model interfaces.
 */
using FarPoint.Win.Spread;

internal interface IRangeGroupSummary : IRangeGroupModel3, IRangeGroupModel2, IRangeGroupModel
{
    bool SummaryBelow { get; set; }

    bool SummaryRight { get; set; }

    bool IsSummaryDefault(bool value);
}
