/*
 * Creates and destroys an indicator and supplies combined data, category and series-name ranges.
 */
using FarPoint.Win.Spread.Chart;

internal interface IIndicatorProvider
{
    IIndicator CreateIndicator();
    bool CanCombine(bool value);
    SheetCellRange CombineData();
    SheetCellRange GetCategory();
    SheetCellRange GetSeriesName();
    void DestoryIndicator();
}
