/*
 * Range group model that adds settable summary placement flags and a default check chosen per axis
 * by a bool.
 */
using FarPoint.Win.Spread;

internal interface IRangeSummaryModel : IRangeGroupModel3, IRangeGroupModel2, IRangeGroupModel
{
    bool SummaryBelow { get; set; }

    bool SummaryRight { get; set; }

    bool IsSummaryDefault(bool rows);
}
