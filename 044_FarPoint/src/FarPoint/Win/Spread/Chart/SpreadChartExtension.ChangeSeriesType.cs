/*
 * Replaces one series of a spread-hosted chart with a series of another type while trying to keep
 * its plot area, position, grouping, data source, settings and selection. ChangeSeriesType works
 * out where the old series sat, calls RemoveSeries to take it out, and then puts the new series
 * back in a matching spot. RemoveSeries can drop emptied composite series and plot areas, so
 * ChangeSeriesType records indexes before removal and puts a dropped plot area back afterwards.
 * The rest of the file holds small helpers: splitting one header row or column off a range,
 * clearing a selection that no longer exists in the model, and forwarding layout and binding
 * calls.
 */
using FarPoint.Win.Chart;
using System;
using System.Collections.Generic;
using Efc = FarPoint.Win.Chart;

namespace FarPoint.Win.Spread.Chart
{
    public partial class SpreadChartExtension
    {
        /// <summary>
        /// A composite source is split into its children and each child goes through this method
        /// again. A plain source is removed and targetSeries is inserted, either on its own or
        /// merged into the last series of the plot area when that series has the same composite
        /// type.
        /// </summary>
        public void ChangeSeriesType(SpreadChart chart, FarPoint.Win.Chart.Series sourceSeries, FarPoint.Win.Chart.Series targetSeries, bool needCheck)
        {
            var sce = Instance;
            // The data-source check runs only when needCheck is set, and it runs before any change
            // is made to the model.
            if (needCheck && sce.ContainsNonSeriesDataSource(sourceSeries))
            {
                throw new NotSupportedException(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.SpreadChart.Series.CannotChangeChartType"));
            }
            // A series the chart does not contain falls through to the ArgumentException at the
            // end of the method.
            bool flag = sce.ContainsSeries(chart, sourceSeries);
            if (flag)
            {
                bool autoModelRefresh = chart.AutoModelRefresh;
                // Refresh is suppressed while the series is swapped and the caller's setting is
                // restored near the end.
                chart.AutoModelRefresh = false;
                // Set when the series being replaced is the chart's current selection, so the
                // replacement can be selected in its place afterwards.
                bool flag2 = false;
                // Index of the series to select once the change is done; -1 means the index is
                // worked out later from what was inserted.
                int num = -1;
                FarPoint.Win.Chart.PlotArea result = null;
                if (chart.SelectedObject is FarPoint.Win.Chart.SeriesInfo)
                {
                    FarPoint.Win.Chart.SeriesInfo seriesInfo = (FarPoint.Win.Chart.SeriesInfo)chart.SelectedObject;
                    flag2 = (seriesInfo.Series == sourceSeries);
                }
                if (sourceSeries is FarPoint.Win.Chart.ICompositeSeries)
                {
                    FarPoint.Win.Chart.ICompositeSeries compositeSeries = (FarPoint.Win.Chart.ICompositeSeries)sourceSeries;
                    // An empty composite has no child to swap, so it is refused.
                    if (compositeSeries.Series.Count == 0)
                    {
                        throw new ArgumentException(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.SpreadChart.CannotChangeCompositeSeries"), "sourceSeries");
                    }
                    if (targetSeries is FarPoint.Win.Chart.ICompositeSeries)
                    {
                        FarPoint.Win.Chart.ICompositeSeries compositeSeries2 = (FarPoint.Win.Chart.ICompositeSeries)targetSeries;
                        // Children are paired by position and any extra children on either side
                        // are ignored; with 3 source and 2 target children, only the first two
                        // source children are changed.
                        int num2 = Math.Min(compositeSeries.Series.Count, compositeSeries2.Series.Count);
                        for (int i = 0; i < num2; i++)
                        {
                            sce.ChangeSeriesType(chart, compositeSeries.Series[i], compositeSeries2.Series[i], needCheck);
                        }
                    }
                    else
                    {
                        // Only the first child of the composite source is changed when the target
                        // is a plain series.
                        sce.ChangeSeriesType(chart, compositeSeries.Series[0], targetSeries, needCheck);
                    }
                }
                else
                {
                    if (targetSeries is FarPoint.Win.Chart.ICompositeSeries)
                    {
                        FarPoint.Win.Chart.ICompositeSeries compositeSeries3 = (FarPoint.Win.Chart.ICompositeSeries)targetSeries;
                        // Only the first child of a composite target is kept, so it receives
                        // exactly one series.
                        while (compositeSeries3.Series.Count > 1)
                        {
                            compositeSeries3.Series.RemoveAt(compositeSeries3.Series.Count - 1);
                        }
                    }
                    // The plot area that will hold the target is chosen before removal, because
                    // removal may detach the source's plot area from the model.
                    result = sce.GetCompatiblePlotArea(chart.Model, sourceSeries, targetSeries);
                    int num3 = -1;
                    int num4 = -1;
                    int num5 = -1;
                    object obj = null;
                    // Positions are recorded only when the target stays in the source's own plot
                    // area; otherwise they remain -1 and the target is appended or put first.
                    if (result == sce.GetPlotArea(chart.Model, sourceSeries))
                    {
                        obj = chart.GetSeriesContainer(chart.Model, sourceSeries);
                        // Stays -1 when the source sits inside a composite container rather than
                        // directly in the plot area.
                        num3 = result.Series.IndexOf(sourceSeries);
                        if (obj is FarPoint.Win.Chart.ICompositeSeries)
                        {
                            // num4 is the source's position inside its composite container and
                            // num5 is the container's position in the plot area.
                            num4 = ((FarPoint.Win.Chart.ICompositeSeries)obj).Series.IndexOf(sourceSeries);
                            num5 = result.Series.IndexOf((FarPoint.Win.Chart.Series)obj);
                        }
                    }
                    // Taken before removal, because removing the last series of a plot area also
                    // removes the plot area from the model.
                    int num6 = chart.Model.PlotAreas.IndexOf(result);
                    int num7 = -1;
                    // num7 is the model index of the plot area that held the source's container;
                    // comparing it with num6 decides whether the target is appended, inserted in
                    // place or put first.
                    if (obj is FarPoint.Win.Chart.PlotArea)
                    {
                        num7 = chart.Model.PlotAreas.IndexOf((FarPoint.Win.Chart.PlotArea)obj);
                    }
                    else
                    {
                        num7 = chart.Model.PlotAreas.IndexOf(sce.GetPlotArea(chart.Model, (FarPoint.Win.Chart.Series)obj));
                    }
                    // Read before removal, because RemoveSeries clears the label areas when the
                    // chart becomes empty.
                    bool flag3 = sce.HasAutomatedLabelArea(chart);
                    sce.RemoveSeries(chart, chart.Model, sourceSeries);
                    // Puts back a plot area that RemoveSeries dropped because it became empty, at
                    // its old index.
                    if (!chart.Model.PlotAreas.Contains(result))
                    {
                        chart.Model.PlotAreas.Insert(num6, result);
                    }
                    // Series count after removal; count - 1 is the candidate series to merge into.
                    int count = result.Series.Count;
                    bool flag4 = false;
                    if (num3 >= 0)
                    {
                        // Merging happens only when the last series in the plot area has exactly
                        // the runtime type of the composite target; the target's single child then
                        // joins that series instead of adding a new one.
                        flag4 = (count > 0 && targetSeries is FarPoint.Win.Chart.ICompositeSeries && result.Series[count - 1].GetType() == targetSeries.GetType());
                        if (flag4)
                        {
                            ((FarPoint.Win.Chart.ICompositeSeries)result.Series[count - 1]).Series.Insert(0, ((FarPoint.Win.Chart.ICompositeSeries)targetSeries).Series[0]);
                            num = 0;
                        }
                        else
                        {
                            // The target's extra children are trimmed again before it is inserted
                            // in the source's old slot.
                            if (targetSeries is FarPoint.Win.Chart.ICompositeSeries)
                            {
                                FarPoint.Win.Chart.ICompositeSeries compositeSeries4 = (FarPoint.Win.Chart.ICompositeSeries)targetSeries;
                                while (compositeSeries4.Series.Count > 1)
                                {
                                    compositeSeries4.Series.RemoveAt(compositeSeries4.Series.Count - 1);
                                }
                            }
                            result.Series.Insert(num3, targetSeries);
                            // For a composite target the selection index points at its first
                            // child; for a plain one it points at the slot num3.
                            if (targetSeries is FarPoint.Win.Chart.ICompositeSeries)
                            {
                                num = 0;
                            }
                            else
                            {
                                num = num3;
                            }
                        }
                    }
                    else
                    {
                        flag4 = (count > 0 && targetSeries is FarPoint.Win.Chart.ICompositeSeries && result.Series[count - 1].GetType() == targetSeries.GetType());
                        if (flag4)
                        {
                            // The merged child goes last, at the old position num4, or first,
                            // depending on whether the source's plot area came after, was the same
                            // as, or came before the target's plot area.
                            if (num7 > num6)
                            {
                                ((FarPoint.Win.Chart.ICompositeSeries)result.Series[count - 1]).Series.Add(((FarPoint.Win.Chart.ICompositeSeries)targetSeries).Series[0]);
                            }
                            else if (num7 == num6)
                            {
                                ((FarPoint.Win.Chart.ICompositeSeries)result.Series[count - 1]).Series.Insert(num4, ((FarPoint.Win.Chart.ICompositeSeries)targetSeries).Series[0]);
                                num = num4;
                            }
                            else
                            {
                                ((FarPoint.Win.Chart.ICompositeSeries)result.Series[count - 1]).Series.Insert(0, ((FarPoint.Win.Chart.ICompositeSeries)targetSeries).Series[0]);
                                num = 0;
                            }
                        }
                        else if (num7 >= num6)
                        {
                            // When the source was the first child of its container, the target
                            // takes the container's old index num5; otherwise it is appended.
                            if (num4 == 0)
                            {
                                result.Series.Insert(num5, targetSeries);
                            }
                            else
                            {
                                result.Series.Add(targetSeries);
                            }
                        }
                        else
                        {
                            // The source's plot area came before the target's, so the target goes
                            // first.
                            result.Series.Insert(0, targetSeries);
                            num = 0;
                        }
                    }
                    // Data source and settings are copied only after insertion, so the target is
                    // already part of the model when they are applied.
                    sce.CopyDataSource(sourceSeries, targetSeries, chart);
                    sce.CopySeriesSetting(sourceSeries, targetSeries, true, false);
                    // After a merge, the composite series that received the child takes the place
                    // of targetSeries for selection and for SetLastModifiedSeries.
                    if (flag4)
                    {
                        targetSeries = result.Series[count - 1];
                    }
                    // A default label area is rebuilt only if the chart had an automated one
                    // before the swap.
                    if (flag3)
                    {
                        sce.CreateDefaultLabelArea(chart);
                    }
                }
                if (chart.SheetView != null)
                {
                    RalraNo owner = chart.SheetView.GetFirstOwnerSpread();
                    // Selection and the indicator are updated only when this chart is the owner's
                    // windowless element.
                    if (owner != null && owner.windowlessElement == chart)
                    {
                        SpreadView spreadView = owner.ActiveView;
                        if (flag2)
                        {
                            // When no index was fixed, the last child of a composite target, or
                            // the last series of the plot area, is selected.
                            if (num == -1)
                            {
                                if (targetSeries is FarPoint.Win.Chart.ICompositeSeries)
                                {
                                    num = ((FarPoint.Win.Chart.ICompositeSeries)targetSeries).Series.Count - 1;
                                }
                                else
                                {
                                    num = result.Series.Count - 1;
                                }
                            }
                            // A composite target is passed as the parent and the child at num as
                            // the series; a plain target is passed alone with a null parent.
                            FarPoint.Win.Chart.SeriesInfo seriesInfo2 = new FarPoint.Win.Chart.SeriesInfo(result, targetSeries is FarPoint.Win.Chart.ICompositeSeries ? targetSeries : null, targetSeries is FarPoint.Win.Chart.ICompositeSeries ? ((FarPoint.Win.Chart.ICompositeSeries)targetSeries).Series[num] : targetSeries, -1);
                            chart.SelectedObject = seriesInfo2;
                        }
                        // Hiding and then showing the indicator redraws it around the changed
                        // chart.
                        spreadView.HideChartIndicator();
                        spreadView.ShowChartIndicator(chart);
                    }
                }
                // The caller's refresh setting is restored before one explicit model-changed
                // notification covers the whole swap.
                chart.AutoModelRefresh = autoModelRefresh;
                chart.OnModelChanged();
                chart.SetLastModifiedSeries(targetSeries);
                return;
            }
            throw new ArgumentException(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.SpreadChart.InvalidSeries"), "sourceSeries");
        }

        /// <summary>
        /// Removes the first match only, whether it is a direct child of a plot area or a child of
        /// a composite series, and cascades removal of an emptied composite and then of an emptied
        /// plot area.
        /// </summary>
        public void RemoveSeries(SpreadChart chart, FarPoint.Win.Chart.ChartModel model, FarPoint.Win.Chart.Series removedSeries)
        {
            // Read before removal so the label areas are cleared only if the chart had automated
            // ones and now holds no series.
            bool flag = Instance.HasAutomatedLabelArea(chart);
            foreach (FarPoint.Win.Chart.PlotArea current in model.PlotAreas)
            {
                foreach (FarPoint.Win.Chart.Series current2 in current.Series)
                {
                    if (current2 is FarPoint.Win.Chart.ICompositeSeries)
                    {
                        FarPoint.Win.Chart.ICompositeSeries compositeSeries = (FarPoint.Win.Chart.ICompositeSeries)current2;
                        foreach (FarPoint.Win.Chart.Series current3 in compositeSeries.Series)
                        {
                            if (current3 == removedSeries)
                            {
                                compositeSeries.Series.Remove(current3);
                                // An emptied composite is removed from its plot area, and an
                                // emptied plot area is removed from the model.
                                if (compositeSeries.Series.Count == 0)
                                {
                                    current.Series.Remove(current2);
                                    if (current.Series.Count == 0)
                                    {
                                        model.PlotAreas.Remove(current);
                                    }
                                }
                                // Selection-change notification fires only when the edited model
                                // is the chart's own model.
                                if (model == chart.Model)
                                {
                                    chart.OnSelectedObjectChanged();
                                }
                                if (flag && Instance.GetSeriesCount(chart.Model) == 0)
                                {
                                    chart.Model.LabelAreas.Clear();
                                }
                                // Returning right after the removal keeps the enclosing loops from
                                // moving on over the collections that were just changed.
                                return;
                            }
                        }
                    }
                    else if (current2 == removedSeries)
                    {
                        current.Series.Remove(current2);
                        if (current.Series.Count == 0)
                        {
                            model.PlotAreas.Remove(current);
                        }
                        if (model == chart.Model)
                        {
                            chart.OnSelectedObjectChanged();
                        }
                        if (flag && Instance.GetSeriesCount(chart.Model) == 0)
                        {
                            chart.Model.LabelAreas.Clear();
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Peels the first column (byColumns) or first row off ret and returns it as a one-wide
        /// range, shrinking ret in place and copying the new bounds into dataRange when it is
        /// given. For example, ret at column 2 with 4 columns returns column 2 width 1 and leaves
        /// ret at column 3 with 3 columns.
        /// </summary>
        private SheetCellRange SplitCellRange(SheetCellRange ret, SheetCellRange dataRange, bool byColumns)
        {
            SheetCellRange result = null;
            if (byColumns)
            {
                // A range one column wide or narrower cannot be split, so null is returned and ret
                // is left unchanged.
                if (ret.ColumnCount <= 1)
                {
                    return null;
                }
                result = new SheetCellRange(ret.SheetView, ret.Row, ret.Column, ret.RowCount, 1);
                ret.Column++;
                ret.ColumnCount--;
                if (dataRange != null)
                {
                    dataRange.Column = ret.Column;
                    dataRange.ColumnCount = ret.ColumnCount;
                }
            }
            else
            {
                if (ret.RowCount <= 1)
                {
                    return null;
                }
                result = new SheetCellRange(ret.SheetView, ret.Row, ret.Column, 1, ret.ColumnCount);
                ret.Row++;
                ret.RowCount--;
                if (dataRange != null)
                {
                    dataRange.Row = ret.Row;
                    dataRange.RowCount = ret.RowCount;
                }
            }
            return result;
        }

        private void ClearInvalidSelection(SpreadChart chrt)
        {
            if (chrt.SelectedObject is FarPoint.Win.Chart.SeriesInfo)
            {
                FarPoint.Win.Chart.SeriesInfo seriesInfo = (FarPoint.Win.Chart.SeriesInfo)chrt.SelectedObject;
                // A selected series is kept only if the chart can still find its index; a selected
                // plot, legend or label area is kept only if the model still contains it.
                if (chrt.GetSeriesIndexInternal(seriesInfo.Series) == -1)
                {
                    chrt.SelectedObject = null;
                    return;
                }
            }
            else if (chrt.SelectedObject is FarPoint.Win.Chart.PlotArea)
            {
                if (!chrt.Model.PlotAreas.Contains((FarPoint.Win.Chart.PlotArea)chrt.SelectedObject))
                {
                    chrt.SelectedObject = null;
                    return;
                }
            }
            else if (chrt.SelectedObject is FarPoint.Win.Chart.LegendArea)
            {
                if (!chrt.Model.LegendAreas.Contains((FarPoint.Win.Chart.LegendArea)chrt.SelectedObject))
                {
                    chrt.SelectedObject = null;
                    return;
                }
            }
            else if (chrt.SelectedObject is FarPoint.Win.Chart.LabelArea && !chrt.Model.LabelAreas.Contains((FarPoint.Win.Chart.LabelArea)chrt.SelectedObject))
            {
                chrt.SelectedObject = null;
            }
        }
        private void UpdateLayoutForRanges(SpreadChart chart, SheetView sheet, FarPoint.Win.Spread.Model.CellRange range1, FarPoint.Win.Spread.Model.CellRange range2, FarPoint.Win.Spread.Model.CellRange range3)
        {
            // With no first range nothing is laid out, even if the other two ranges are set.
            if (range1 == null)
            {
                return;
            }
            this.UpdateLayout(chart, sheet, range1.Row, range1.Column, range1.RowCount, range1.ColumnCount, false);
            if (range2 != null)
            {
                this.UpdateLayout(chart, sheet, range2.Row, range2.Column, range2.RowCount, range2.ColumnCount, false);
            }
            if (range3 != null)
            {
                this.UpdateLayout(chart, sheet, range3.Row, range3.Column, range3.RowCount, range3.ColumnCount, false);
            }
        }
        /// <summary>
        /// Passes all options straight to BindSeriesData, with false as the extra final argument.
        /// </summary>
        private bool UpdateLayoutWithOptions(SpreadChart chart, SheetView sheet, FarPoint.Win.Spread.Model.CellRange xRange, FarPoint.Win.Spread.Model.CellRange yRange, FarPoint.Win.Spread.Model.CellRange zRange, bool byColumn, bool hasCategoryModel, bool hasAutomatedHeader, bool leaveModelOpen)
        {
            return this.BindSeriesData(chart, sheet, xRange, yRange, zRange, byColumn, hasCategoryModel, hasAutomatedHeader, leaveModelOpen, false);
        }
    }
}
