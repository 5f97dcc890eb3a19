/*
 * Inserts a chart built from a stored chart model into a sheet as an undoable step, and on undo
 * removes it again by name. ExecuteUndo captures the target from the current selection only on the
 * first run, so a redo reuses the same cells. PerformUndoAction clones the model, adds a chart of
 * size 0x1ef by 0x131 centred in the active viewport, and applies the model's chart type and pie
 * detachments. The name chosen on the first insertion is stored and reapplied on redo, which lets
 * Undo find and remove that same chart.
 */
namespace FarPoint.Win.Spread.Actions
{
    using FarPoint.Win.Chart;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Chart;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.Spread.UndoRedo;
    using GrapeCity.Spreadsheet.Commands;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.Localization;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public class SpreadChartInsertUndoAction : UndoAction
    {
        /// <summary>
        /// Empty until the first insertion; after that it keeps the generated name, so a redo
        /// recreates the chart under the same name.
        /// </summary>
        private string chartName;
        private SheetView sheetView;
        private FarPoint.Win.Chart.ChartModel chartModel;
        private ChartViewType viewType;
        /// <summary>
        /// Null means the chart is anchored at row and column; otherwise the chart is built from
        /// these ranges.
        /// </summary>
        private CellRange[] ranges;
        private int row;
        private int column;
        private FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip contextMenu;

        public SpreadChartInsertUndoAction(SheetView sheetView, FarPoint.Win.Chart.ChartModel model, ChartViewType viewType, FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip cm)
        {
            this.chartModel = model;
            this.viewType = viewType;
            this.sheetView = sheetView;
            this.contextMenu = cm;
        }

        internal override CommandResult ExecuteUndo(object sender, bool undoable, bool redo)
        {
            // The target is captured only on a run that is not a redo; a redo keeps the ranges,
            // row and column from the first run.
            if (!redo)
            {
                List<CellRange> list = new List<CellRange>();
                foreach (CellRange selected in this.sheetView.Models.Selection)
                {
                    list.Add(selected);
                }
                // No selection uses the active cell. A single 1 by 1 selection uses that cell's
                // row and column. Anything larger, or several ranges, is kept as ranges. For
                // example, one selected cell at row 3, column 2 gives ranges null, row 3 and
                // column 2.
                if (0 == list.Count)
                {
                    this.ranges = null;
                    this.row = this.sheetView.ActiveRowIndex;
                    this.column = this.sheetView.ActiveColumnIndex;
                }
                else if (1 == list.Count)
                {
                    CellRange range = list[0];
                    if (range.RowCount == 1 && range.ColumnCount == 1)
                    {
                        this.ranges = null;
                        this.row = range.Row;
                        this.column = range.Column;
                    }
                    else
                    {
                        this.ranges = list.ToArray();
                    }
                }
                else
                {
                    this.ranges = list.ToArray();
                }
            }
            return base.ExecuteUndo(sender, undoable, redo);
        }

        public override bool PerformUndoAction(object sender)
        {
            if (this.SaveUndoState())
            {
                bool standardChart = true;
                // Works on a clone of the stored model. The first plot area must have a first
                // series, because its type decides the series type passed to CreateChart.
                FarPoint.Win.Chart.ChartModel model = (FarPoint.Win.Chart.ChartModel) this.chartModel.Clone();
                // Sunburst, clustered box-whisker, histogram and funnel series are created with
                // standardChart set to false.
                if ((model.PlotAreas[0].Series[0] is SunburstSeries) || (model.PlotAreas[0].Series[0] is ClusteredBoxWhiskerSeries) || (model.PlotAreas[0].Series[0] is HistogramSeries) || (model.PlotAreas[0].Series[0] is FunnelSeries))
                {
                    standardChart = false;
                }
                SpreadChart chart = this.CreateChart(this.sheetView, model.PlotAreas[0].Series[0].GetType(), this.viewType, standardChart);
                // On a redo, the stored name is reapplied, and is also set on the drawing object
                // when the enhanced shape engine is on; on the first run, the generated name is
                // kept.
                if (!string.IsNullOrEmpty(this.chartName))
                {
                    if (this.sheetView.RalraNo.Features.EnhancedShapeEngine)
                    {
                        ((GrapeCity.Spreadsheet.Drawing.IDrawingObject)chart._he).Name = this.chartName;
                    }
                    chart.Name = this.chartName;
                }
                else
                {
                    this.chartName = chart.Name;
                }
                // ChangeChartType applies the cloned model, and the chart's own Model is read back
                // so the pie adjustments act on what the chart holds.
                chart.ChangeChartType(model);
                model = chart.Model;
                if (model.PlotAreas.Count > 0)
                {
                    FarPoint.Win.Chart.Series series = model.PlotAreas[0].Series[0];
                    // When the first series is a pie with detachments, the last detachment is used
                    // as the fill value for every series in the plot area, and each series is cast
                    // to PieSeries. A series with no detachments gets that value added, and
                    // ExtendPieDetachments then pads it. For example, detachments [0.1, 0.3] give
                    // a fill value of 0.3.
                    if (series is PieSeries)
                    {
                        FarPoint.Win.Chart.PieSeries pieSeries = (PieSeries)series;
                        if (pieSeries.PieDetachments.Count > 0)
                        {
                            float detachment = Convert.ToSingle(pieSeries.PieDetachments[pieSeries.PieDetachments.Count - 1]);
                            foreach (FarPoint.Win.Chart.Series item in model.PlotAreas[0].Series)
                            {
                                pieSeries = (PieSeries)item;
                                if (pieSeries.PieDetachments.Count == 0)
                                {
                                    pieSeries.PieDetachments.Add(detachment);
                                }
                                this.ExtendPieDetachments(pieSeries, detachment);
                            }
                        }
                    }
                }
                chart.ContextMenuStrip = this.contextMenu;
                RalraNo ralraNo = (RalraNo) chart.Parent;
                // With the enhanced engine, the new chart is found by name among the worksheet
                // shapes and selected if present; otherwise the chart becomes the active
                // windowless object of its parent.
                if (this.sheetView.RalraNo.Features.EnhancedShapeEngine)
                {
                    WorksheetDrawing wd = (WorksheetDrawing) this.sheetView.AsWorksheet().Shapes;
                    wd.FindShape(this.chartName, false)?.Select(true);
                }
                else
                {
                    ralraNo.ActiveWindowlessObject = chart;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the AddChart overload that matches the captured target (the active cell, one
        /// range, or several ranges), using the same size and the location from GetChartLocation in
        /// each case.
        /// </summary>
        private SpreadChart CreateChart(SheetView sheet, Type seriesType, ChartViewType chartViewType, bool standardChart)
        {
            Point point = this.GetChartLocation(this.sheetView, 0x1ef, 0x131);
            if (this.ranges == null)
            {
                return sheet.AddChart(this.row, this.column, seriesType, 0x1ef, 0x131, point.X, point.Y, chartViewType, standardChart);
            }
            if (this.ranges.Length == 1)
            {
                return sheet.AddChart(this.ranges[0], seriesType, 0x1ef, 0x131, point.X, point.Y, chartViewType, standardChart);
            }
            return sheet.AddChart(this.ranges, seriesType, 0x1ef, 0x131, point.X, point.Y, chartViewType, standardChart);
        }

        /// <summary>
        /// Pads only series whose values come from a SeriesDataField and that already have at least
        /// one detachment. With 5 data points and 2 detachments, 3 copies of the detachment are
        /// appended.
        /// </summary>
        private void ExtendPieDetachments(PieSeries series, float detachment)
        {
            if (series.Values.DataSource is SeriesDataField)
            {
                SeriesDataField dataSource = series.Values.DataSource as SeriesDataField;
                if (series.PieDetachments.Count > 0)
                {
                    while (dataSource.Count > series.PieDetachments.Count)
                    {
                        series.PieDetachments.Add(detachment);
                    }
                }
            }
        }

        /// <summary>
        /// Measures the distance from the sheet origin to the top-left visible row, column and
        /// offsets of the active viewports. It then adds half of the spare viewport space in each
        /// direction, divided by the scale, to centre the chart. With scale 1, a viewport 1000 wide
        /// and a width of 400, X grows by (1000 - 400) / 2 = 300; a viewport narrower than the
        /// chart adds 0.
        /// </summary>
        private Point GetChartLocation(SheetView sheet, int width, int height)
        {
            RalraNo ralraNo = sheet.RalraNo;
            SpreadView view = ralraNo.GetRootWorkbook();
            GrapeCity.Spreadsheet.Worksheet worksheet = (GrapeCity.Spreadsheet.Worksheet) ralraNo.ActiveSheet.AsWorksheet();
            WorksheetDrawing drawing = worksheet.Drawing;
            int activeRowViewportIndex = ralraNo.GetActiveRowViewportIndex();
            int activeColumnViewportIndex = ralraNo.GetActiveColumnViewportIndex();
            int viewportTopRow = view.GetViewportTopRow(activeRowViewportIndex);
            int viewportTopOffset = view.GetViewportTopOffset(activeRowViewportIndex);
            int viewportLeftColumn = view.GetViewportLeftColumn(activeColumnViewportIndex);
            int viewportLeftOffset = view.GetViewportLeftOffset(activeColumnViewportIndex);
            float scaleDimensionX = view.ScaleDimensionX;
            // Negative viewport rows, columns and offsets are clamped to 0 before the anchor is
            // built.
            AnchorPoint end = new AnchorPoint((viewportTopRow < 0) ? 0 : viewportTopRow, (viewportTopOffset < 0) ? 0 : viewportTopOffset, (viewportLeftColumn < 0) ? 0 : viewportLeftColumn, (viewportLeftOffset < 0) ? 0.0 : ((double) viewportLeftOffset));
            drawing.GetDistance(AnchorPoint.Origin, end, out double distanceX, out double distanceY);
            Point point = new Point((int) distanceX, (int) distanceY);
            // MidpointRounding.AwayFromZero rounds a half pixel up, so 150.5 becomes 151.
            point.X += (int) Math.Round((double) (Math.Max((float) 0f, (float) (view.GetViewportWidth(activeColumnViewportIndex, true) - (((float) width) * scaleDimensionX))) / (2f * scaleDimensionX)), MidpointRounding.AwayFromZero);
            point.Y += (int) Math.Round((double) (Math.Max((float) 0f, (float) (view.GetViewportHeight(activeRowViewportIndex, true) - (((float) height) * scaleDimensionX))) / (2f * scaleDimensionX)), MidpointRounding.AwayFromZero);
            return point;
        }

        protected override bool SaveUndoState()
        {
            return true;
        }

        /// <summary>
        /// Looks the chart up by the stored name; when no chart has that name, nothing is removed
        /// and true is still returned.
        /// </summary>
        public override bool Undo(object sender)
        {
            SpreadChart chart = this.sheetView.Charts[this.chartName];
            if (chart != null)
            {
                this.sheetView.Charts.Remove(chart);
            }
            return true;
        }

        /// <summary>
        /// Returns the localized description text for inserting a chart.
        /// </summary>
        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Insert.Chart");
        }
    }
}
