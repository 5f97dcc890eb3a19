/*
 * Bridges the spread sheet and its charts: finding a chart control inside a designer, deciding
 * whether a chart's data is laid out with rows and columns swapped, and copying chart models, plot
 * areas, pie detachments and series settings. GetSwapRowColumnStatus wraps its work in a
 * ChartIndicatorAdapter that is created first and destroyed last, and it reads the chart's stored
 * switch status when there are no series. The two cloning methods start from ChartModel.Clone and
 * then walk the source and cloned models in step, by the same plot-area, series and inner-series
 * indices, so both must have the same layout. The class is hidden from IntelliSense by its
 * EditorBrowsable attribute and is reached through the shared Instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Chart
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class SpreadChartExtension
    {
        /// <summary>
        /// Every caller shares the one object held by InstanceHolder.Default, so methods here keep
        /// no per-call state in fields.
        /// </summary>
        public static SpreadChartExtension Instance
        {
            get
            {
                return InstanceHolder.Default;
            }
        }

        /// <summary>
        /// Returns the first RallaTec found anywhere under the designer's child controls, or null
        /// when there is none; the designer control itself is not tested.
        /// </summary>
        public FarPoint.Win.Chart.RallaTec GetRallaTecFromDesigner(Control designer)
        {
            return FindRallaTec(designer);
        }

        /// <summary>
        /// Depth-first, pre-order search: each child is tested before its own children are
        /// searched, so a match nearer the top in Controls order wins over a deeper one. Children
        /// with no controls are not recursed into, and the recursion depth equals the nesting depth
        /// of the control tree.
        /// </summary>
        private FarPoint.Win.Chart.RallaTec FindRallaTec(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is FarPoint.Win.Chart.RallaTec)
                {
                    return (FarPoint.Win.Chart.RallaTec)child;
                }
                if (child.Controls.Count > 0)
                {
                    FarPoint.Win.Chart.RallaTec found = FindRallaTec(child);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public bool GetSwapRowColumnStatus(SpreadChart chart)
        {
            // With no series there is nothing to measure, so the status last stored on the chart
            // is reused and no indicator is created.
            if (Instance.GetSeriesCount(chart.Model) == 0)
            {
                return chart.lastSwitchStatus;
            }

            bool swapped = false;
            ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(chart);
            // CreateIndicator must run before CanCombine, GetSeriesName, GetCategory and
            // CombineData are asked; every path below ends in the matching destroy call.
            adapter.CreateIndicator();

            // Since swapped is still false here, this reads: if the data cannot be combined in the
            // swapped layout (true) but can in the normal one (false), report swapped. If both or
            // neither layout combine, the result stays false.
            if (!adapter.CanCombine(!swapped) && adapter.CanCombine(swapped))
            {
                swapped = !swapped;
            }

            // The single-series check below only applies when the adapter found neither a series
            // name nor a category and the model holds exactly one series; otherwise the answer
            // from CanCombine stands.
            if (adapter.GetSeriesName() == null && adapter.GetCategory() == null && Instance.GetSeriesCount(chart.Model) == 1)
            {
                bool useCombinedData = true;
                FarPoint.Win.Chart.Series series = chart.GetSeries(0);

                // Series types with fewer than two data rows are judged by their combined range;
                // types with two or more rows are judged field by field below.
                if (GetDataRowCount(series.GetType()) < 2)
                {
                    if (series is FarPoint.Win.Chart.XYZSurfaceSeries)
                    {
                        FarPoint.Win.Chart.XYZSurfaceSeries surfaceSeries = (FarPoint.Win.Chart.XYZSurfaceSeries)series;
                        // A surface series with more than one value list is not judged from
                        // combined data, so swapped keeps its earlier value.
                        if (surfaceSeries.Values.Count > 1)
                        {
                            useCombinedData = false;
                        }
                    }

                    if (useCombinedData)
                    {
                        SheetCellRange combined = adapter.CombineData();
                        if (combined != null)
                        {
                            combined = combined.ToReference();
                            // This overwrites the earlier answer: a range of 5 rows by 1 column
                            // gives true, while 1 row by 5 columns or a single cell gives false.
                            swapped = combined.ColumnCount == 1 && combined.RowCount > 1;
                        }
                    }
                }
                else
                {
                    // Walks every field of the series data source and stops at the first
                    // single-column, multi-row sheet range; an already true swapped from the
                    // CanCombine test also ends the loop at once.
                    SeriesDataSource dataSource = CreateSeriesDataSource(series, chart);
                    if (dataSource != null && dataSource.Data != null)
                    {
                        foreach (SeriesDataField field in dataSource.Data)
                        {
                            if (swapped)
                            {
                                break;
                            }
                            if (field != null && field.Segments != null && field.Segments.Count > 0)
                            {
                                foreach (ISegmentData segment in field.Segments)
                                {
                                    if (swapped)
                                    {
                                        break;
                                    }
                                    if (segment is SheetCellRange)
                                    {
                                        SheetCellRange range = (SheetCellRange)segment;
                                        if (range != null)
                                        {
                                            // Ranges are turned into references before being
                                            // measured, the same step taken for the combined range
                                            // above, so both branches compare the same kind of
                                            // range.
                                            range = range.ToReference();
                                            swapped |= range.ColumnCount == 1 && range.RowCount > 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Paired with CreateIndicator above; the early return for zero series skips both.
            adapter.DestoryIndicator();
            return swapped;
        }

        /// <summary>
        /// Produces a clone whose series keep links to sheet data: for each series, or each inner
        /// series of a composite series, that has a series data source, the data source is copied
        /// onto the matching cloned series and then copied again with the flag set to true. Series
        /// without a data source are left as Clone made them. Composite series are only opened one
        /// level deep.
        /// </summary>
        public FarPoint.Win.Chart.ChartModel CloneChartModel(FarPoint.Win.Chart.ChartModel sourceModel, SpreadChart chart)
        {
            FarPoint.Win.Chart.ChartModel clonedModel = (FarPoint.Win.Chart.ChartModel)sourceModel.Clone();

            for (int plotIndex = 0; plotIndex < sourceModel.PlotAreas.Count; plotIndex++)
            {
                FarPoint.Win.Chart.PlotArea plotArea = sourceModel.PlotAreas[plotIndex];
                for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
                {
                    FarPoint.Win.Chart.Series series = plotArea.Series[seriesIndex];
                    if (series is FarPoint.Win.Chart.ICompositeSeries)
                    {
                        FarPoint.Win.Chart.ICompositeSeries composite = (FarPoint.Win.Chart.ICompositeSeries)series;
                        for (int innerIndex = 0; innerIndex < composite.Series.Count; innerIndex++)
                        {
                            FarPoint.Win.Chart.Series innerSeries = composite.Series[innerIndex];
                            if (HasSeriesDataSource(innerSeries))
                            {
                                // The cloned series at the same plot, series and inner indices is
                                // cast to ICompositeSeries, which relies on Clone keeping the
                                // composite in the same position.
                                FarPoint.Win.Chart.Series targetSeries = ((FarPoint.Win.Chart.ICompositeSeries)clonedModel.PlotAreas[plotIndex].Series[seriesIndex]).Series[innerIndex];
                                CopyDataSource(innerSeries, targetSeries, chart);
                                CopyDataSourceWithFlag(innerSeries, targetSeries, true);
                            }
                        }
                    }
                    else if (HasSeriesDataSource(series))
                    {
                        FarPoint.Win.Chart.Series targetSeries = clonedModel.PlotAreas[plotIndex].Series[seriesIndex];
                        CopyDataSource(series, targetSeries, chart);
                        CopyDataSourceWithFlag(series, targetSeries, true);
                    }
                }
            }
            return clonedModel;
        }

        /// <summary>
        /// Unlike CloneChartModel, every series is visited: when CreateSeriesDataSource yields a
        /// source, the target gets its own clone of it so the two models share no data source
        /// objects; otherwise CopyDataSource is used as the fallback.
        /// </summary>
        public FarPoint.Win.Chart.ChartModel CloneDeeplyChartModel(FarPoint.Win.Chart.ChartModel sourceModel, SpreadChart chart)
        {
            FarPoint.Win.Chart.ChartModel clonedModel = (FarPoint.Win.Chart.ChartModel)sourceModel.Clone();
            // These two track the most recent top-level (non-composite) series that had a data
            // source; each later such series overwrites them, so the last one wins. Inner series
            // of composites never set them.
            SeriesDataSource clonedDataSource = null;
            SeriesDataSource sourceDataSource = null;
            SeriesDataSource clonedFromDataSource = null;

            for (int plotIndex = 0; plotIndex < sourceModel.PlotAreas.Count; plotIndex++)
            {
                FarPoint.Win.Chart.PlotArea plotArea = sourceModel.PlotAreas[plotIndex];
                for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
                {
                    FarPoint.Win.Chart.Series series = plotArea.Series[seriesIndex];
                    if (series is FarPoint.Win.Chart.ICompositeSeries)
                    {
                        FarPoint.Win.Chart.ICompositeSeries composite = (FarPoint.Win.Chart.ICompositeSeries)series;
                        for (int innerIndex = 0; innerIndex < composite.Series.Count; innerIndex++)
                        {
                            FarPoint.Win.Chart.Series innerSeries = composite.Series[innerIndex];
                            FarPoint.Win.Chart.Series targetSeries = ((FarPoint.Win.Chart.ICompositeSeries)clonedModel.PlotAreas[plotIndex].Series[seriesIndex]).Series[innerIndex];
                            sourceDataSource = CreateSeriesDataSource(innerSeries, chart);
                            if (sourceDataSource != null)
                            {
                                AssignDataSource(targetSeries, sourceDataSource.Clone());
                            }
                            else
                            {
                                CopyDataSource(innerSeries, targetSeries, chart);
                            }
                        }
                    }
                    else
                    {
                        sourceDataSource = CreateSeriesDataSource(series, chart);
                        FarPoint.Win.Chart.Series targetSeries = clonedModel.PlotAreas[plotIndex].Series[seriesIndex];
                        if (sourceDataSource != null)
                        {
                            clonedDataSource = sourceDataSource.Clone();
                            clonedFromDataSource = sourceDataSource;
                            AssignDataSource(targetSeries, clonedDataSource);
                        }
                        else
                        {
                            CopyDataSource(series, targetSeries, chart);
                        }
                    }
                }
            }

            // When there is exactly one label area and its text source is the very SeriesName
            // field object of that last recorded source, it is pointed at the clone's SeriesName
            // so the title keeps following the cloned data. Both conditions are object checks, so
            // an equal but separate field does not match.
            if (clonedDataSource != null && clonedModel.LabelAreas.Count == 1 && clonedModel.LabelAreas[0].TextDataSource is SeriesDataField && object.ReferenceEquals(clonedFromDataSource.SeriesName, clonedModel.LabelAreas[0].TextDataSource))
            {
                clonedModel.LabelAreas[0].TextDataSource = clonedDataSource.SeriesName;
            }
            else
            {
                // Otherwise each label area whose text source can be cloned gets its own copy, so
                // edits to the cloned model's labels do not reach the source model; other text
                // sources stay shared.
                foreach (FarPoint.Win.Chart.LabelArea labelArea in clonedModel.LabelAreas)
                {
                    ICloneable cloneable = labelArea.TextDataSource as ICloneable;
                    if (cloneable != null)
                    {
                        labelArea.TextDataSource = cloneable.Clone();
                    }
                }
            }
            return clonedModel;
        }

        /// <summary>
        /// A null collection yields an empty array instead of null; otherwise the items are copied
        /// into a new array of the same length, so later changes to the collection do not change
        /// the array.
        /// </summary>
        private FarPoint.Win.Chart.Line[] ToLineArray(FarPoint.Win.Chart.LineCollection collection)
        {
            if (collection == null)
            {
                return new FarPoint.Win.Chart.Line[0];
            }
            FarPoint.Win.Chart.Line[] result = new FarPoint.Win.Chart.Line[collection.Count];
            collection.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Same pattern as ToLineArray: empty array for null, otherwise a new array holding the
        /// collection's fills in order.
        /// </summary>
        private FarPoint.Win.Chart.Fill[] ToFillArray(FarPoint.Win.Chart.FillCollection collection)
        {
            if (collection == null)
            {
                return new FarPoint.Win.Chart.Fill[0];
            }
            FarPoint.Win.Chart.Fill[] result = new FarPoint.Win.Chart.Fill[collection.Count];
            collection.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Same pattern for bevels: empty array for null, otherwise a copy in collection order.
        /// </summary>
        private FarPoint.Win.Chart.Bevel[] ToBevelArray(FarPoint.Win.Chart.BevelCollection collection)
        {
            if (collection == null)
            {
                return new FarPoint.Win.Chart.Bevel[0];
            }
            FarPoint.Win.Chart.Bevel[] result = new FarPoint.Win.Chart.Bevel[collection.Count];
            collection.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Same pattern for pie detachment values, returned as plain floats.
        /// </summary>
        private float[] ToDetachmentArray(FarPoint.Win.Chart.DetachmentCollection collection)
        {
            if (collection == null)
            {
                return new float[0];
            }
            float[] result = new float[collection.Count];
            collection.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Same pattern for markers: empty array for null, otherwise a copy in collection order.
        /// </summary>
        private FarPoint.Win.Chart.Marker[] ToMarkerArray(FarPoint.Win.Chart.MarkerCollection collection)
        {
            if (collection == null)
            {
                return new FarPoint.Win.Chart.Marker[0];
            }
            FarPoint.Win.Chart.Marker[] result = new FarPoint.Win.Chart.Marker[collection.Count];
            collection.CopyTo(result, 0);
            return result;
        }

        public void CopyChartModelSetting(FarPoint.Win.Chart.ChartModel sourceModel, FarPoint.Win.Chart.ChartModel targetModel)
        {
            // Only the model's Fill is carried across; every other model setting on the target is
            // left as it was.
            targetModel.Fill = sourceModel.Fill;
        }

        public void CopyPlotArea(FarPoint.Win.Chart.PlotArea sourcePlotArea, FarPoint.Win.Chart.PlotArea destPlotArea)
        {
            // A null on either side makes the whole copy a no-op rather than an error.
            if (sourcePlotArea == null || destPlotArea == null)
            {
                return;
            }

            destPlotArea.Depth = sourcePlotArea.Depth;
            destPlotArea.Elevation = sourcePlotArea.Elevation;
            destPlotArea.GlobalAmbientLight = sourcePlotArea.GlobalAmbientLight;
            // The target's lights are replaced, not merged: the list is cleared and the source's
            // Light objects themselves are added in order, so both plot areas then hold the same
            // instances.
            destPlotArea.Lights.Clear();
            foreach (FarPoint.Win.Chart.Light light in sourcePlotArea.Lights)
            {
                destPlotArea.Lights.Add(light);
            }
            destPlotArea.Location = sourcePlotArea.Location;
            destPlotArea.Projection = sourcePlotArea.Projection;
            destPlotArea.Rotation = sourcePlotArea.Rotation;
            destPlotArea.Size = sourcePlotArea.Size;
            destPlotArea.ManualLayout = sourcePlotArea.ManualLayout;
            destPlotArea.VaryColorMultiSeries = sourcePlotArea.VaryColorMultiSeries;

            // Pie angles, hole size and direction are copied only when both sides are pie plot
            // areas; with a mixed pair these settings are skipped without error.
            if (sourcePlotArea is FarPoint.Win.Chart.PiePlotArea && destPlotArea is FarPoint.Win.Chart.PiePlotArea)
            {
                FarPoint.Win.Chart.PiePlotArea sourcePie = (FarPoint.Win.Chart.PiePlotArea)sourcePlotArea;
                FarPoint.Win.Chart.PiePlotArea destPie = (FarPoint.Win.Chart.PiePlotArea)destPlotArea;
                destPie.StartAngle = sourcePie.StartAngle;
                destPie.SweepAngle = sourcePie.SweepAngle;
                destPie.HoleSize = sourcePie.HoleSize;
                destPie.Clockwise = sourcePie.Clockwise;
            }

            // Likewise Vertical is copied only when both sides are YPlotArea.
            if (sourcePlotArea is FarPoint.Win.Chart.YPlotArea && destPlotArea is FarPoint.Win.Chart.YPlotArea)
            {
                FarPoint.Win.Chart.YPlotArea sourceY = (FarPoint.Win.Chart.YPlotArea)sourcePlotArea;
                FarPoint.Win.Chart.YPlotArea destY = (FarPoint.Win.Chart.YPlotArea)destPlotArea;
                destY.Vertical = sourceY.Vertical;
            }
        }

        /// <summary>
        /// Resizes the detachment list to one entry per value after a change of chart type. It only
        /// acts when the values come from a SeriesDataField and at least one detachment exists,
        /// since the last detachment is the value used for padding.
        /// </summary>
        public void CorrectPieDetachmentsAfterChangeChartType(FarPoint.Win.Chart.PieSeries series)
        {
            if (series.Values.DataSource is SeriesDataField && series.PieDetachments.Count > 0)
            {
                SeriesDataField field = (SeriesDataField)series.Values.DataSource;
                float lastDetachment = series.PieDetachments[series.PieDetachments.Count - 1];
                // Padding repeats the last value: 5 values with detachments [0, 0.2] become [0,
                // 0.2, 0.2, 0.2, 0.2].
                while (field.Count > series.PieDetachments.Count)
                {
                    series.PieDetachments.Add(lastDetachment);
                }
                // Extra entries are removed from the end: 2 values with 4 detachments keep only
                // the first two.
                while (series.PieDetachments.Count > field.Count)
                {
                    series.PieDetachments.RemoveAt(series.PieDetachments.Count - 1);
                }
            }
        }

        /// <summary>
        /// Forwards to CopySeriesFormatting with its last argument fixed to false; the other three
        /// arguments pass through unchanged.
        /// </summary>
        public void CopySeriesSetting(FarPoint.Win.Chart.Series sourceSeries, FarPoint.Win.Chart.Series targetSeries, bool copyInnerSeries, bool allowChangeShape)
        {
            CopySeriesFormatting(sourceSeries, targetSeries, copyInnerSeries, allowChangeShape, false);
        }
    }
}
