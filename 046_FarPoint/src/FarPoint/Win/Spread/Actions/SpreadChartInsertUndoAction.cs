/*
 * Inserts a chart into a sheet as an undoable action and removes it again on undo. On its first
 * execution, ExecuteUndo records where the chart goes, from the selection or the active cell.
 * PerformUndoAction then creates the chart centered in the active viewport, copies the model into
 * it, names it and selects it. Undo finds the chart by its stored name, detaches it, and caches
 * its model, instance and redo list. A redo uses these to rebuild an equivalent chart and to
 * repoint later redo actions at it.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using UndoAction = FarPoint.Win.Spread.UndoRedo.UndoAction;

namespace FarPoint.Win.Spread.Actions
{
	/// <summary>
	/// <para class="conceptual">Specifies a spread chart's insert undo/redo action.</para>
	/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
	/// </summary>
	public class SpreadChartInsertUndoAction : UndoAction
	{
		/// <summary>
		/// Taken from the first chart created and written back on every later run, so Undo can find
		/// the chart by name.
		/// </summary>
		private string? _chartName;
		private SheetView _sheetView;
		private ChartModel _chartModel;
		/// <summary>
		/// Cached by Undo; on redo it restores series data, and the cached chart lets pending redo
		/// actions be rebound to the new chart.
		/// </summary>
		private ChartModel? _cachedChartModel;
		private SpreadChart? _cachedSpreadChart;
		private ChartViewType _chartViewType;
		/// <summary>
		/// Target ranges; null means the chart is placed at _activeRow/_activeCol instead.
		/// </summary>
		private CellRange[]? _cellRanges;
		private int _activeRow;
		private int _activeCol;
		private SpreadChartContextMenuStrip? _chartContextMenuStrip;
		/// <summary>
		/// The chart's own redo list, saved at undo and handed back to the recreated chart on redo.
		/// </summary>
		private ArrayList? _redoList;

		/// <summary>
		/// <para class="conceptual">Initializes a new instance of the SpreadChartInsertUndoAction class. </para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		/// <param name="sheetView">Represents the sheetview of the newly inserted chart.</param>
		/// <param name="model">Represents the chart model.</param>
		/// <param name="viewType"><para>The type for the new chart. It can be any of the following values:</para>
		/// 
		/// <list type="bullet">
		/// <item><description>Bar2D</description></item>
		/// <item><description>Bar3D</description></item>
		/// <item><description>Line2D</description></item>
		/// <item><description>Line3D</description></item>
		/// <item><description>ClusteredBar2D</description></item>
		/// <item><description>ClusteredBar3D</description></item>
		/// <item><description>StackedBar2D</description></item>
		/// <item><description>StackedBar3D</description></item>
		/// <item><description>PercentBar2D</description></item>
		/// <item><description>PercentBar3D</description></item>
		/// <item><description>ClusteredLine2D</description></item>
		/// <item><description>ClusteredLine3D</description></item>
		/// <item><description>StackedLine2D</description></item>
		/// <item><description>StackedLine3D</description></item>
		/// <item><description>PercentLine2D</description></item>
		/// <item><description>PercentLine3D</description></item>
		/// <item><description>Area2D</description></item>
		/// <item><description>Area3D</description></item>
		/// <item><description>StackedArea2D</description></item>
		/// <item><description>StackedArea3D</description></item>
		/// <item><description>PercentArea2D</description></item>
		/// <item><description>PercentArea3D</description></item>
		/// <item><description>Pie2D</description></item>
		/// <item><description>Pie3D</description></item>
		/// <item><description>Doughnut2D</description></item>
		/// <item><description>Doughnut3D</description></item>
		/// <item><description>Scatter</description></item>
		/// <item><description>Bubble</description></item>
		/// <item><description>Radar</description></item>
		/// <item><description>FilledRadar</description></item>
		/// <item><description>Column2D</description></item>
		/// <item><description>Column3D</description></item>
		/// <item><description>Waterfall2D</description></item>
		/// <item><description>Stock2DHighLow</description></item>
		/// <item><description>Stock3DHighLow</description></item>
		/// <item><description>Stock2DOpenHighLowClose</description></item>
		/// <item><description>Stock3DOpenHighLowClose</description></item>
		/// <item><description>Gauge</description></item>
		/// <item><description>RangeColumn2D</description></item>
		/// <item><description>RangeArea2D</description></item>
		/// <item><description>RangeScatter2D</description></item>
		/// <item><description>RangeBar2D</description></item>
		/// <item><description>ClusteredColumn3DWithSharedCategories</description></item>
		/// </list>
		/// </param>
		/// <param name="cm">a SpreadChartContextMenuStrip object.</param>
		public SpreadChartInsertUndoAction(SheetView sheetView, ChartModel model, ChartViewType viewType, SpreadChartContextMenuStrip cm)
		{
			this._chartModel = model;
			this._chartViewType = viewType;
			this._sheetView = sheetView;
			this._chartContextMenuStrip = cm;
		}

		internal override CommandResult ExecuteUndo(object sender, bool notifyOnly, bool isRedo)
		{
			// Placement is captured only on the first run; a redo reuses the recorded placement,
			// so the chart returns to the same spot.
			if (!isRedo)
			{
				List<CellRange> list = new List<CellRange>();
				foreach (CellRange range in this._sheetView.Models.Selection)
				{
					list.Add(range);
				}
				// No selection falls back to the active cell, and a single 1 x 1 range is stored
				// as a cell position. Larger or multiple ranges are kept as ranges.
				if (list.Count == 0)
				{
					this._cellRanges = null;
					_activeRow = this._sheetView.ActiveRowIndex;
					_activeCol = this._sheetView.ActiveColumnIndex;
				}
				else if (list.Count == 1)
				{
					var range = list[0];
					if (range.RowCount == 1 && range.ColumnCount == 1)
					{
						this._cellRanges = null;
                        _activeRow = range.Row;
                        _activeCol = range.Column;
					}
					else
					{
						this._cellRanges = list.ToArray();
					}
				}
				else
				{
					this._cellRanges = list.ToArray();
				}
			}
			return base.ExecuteUndo(sender, notifyOnly, isRedo);
		}

		/// <summary>
		/// Performs the undo procedure.
		/// </summary>
		/// <param name="sender">The Spread sheet.</param>
		/// <returns>true if the undo action was successful.</returns>
		public override bool PerformUndoAction(object sender)
		{
			if (SaveUndoState())
			{
				var removeInvalid = true;
				var sourceModel = _chartModel;
				// Only the first series of the first plot area is checked, so the model needs at
				// least one of each. Sunburst, box-whisker, histogram and funnel series get
				// removeInvalid false; all others get true.
				if (sourceModel.PlotAreas[0].Series[0] is SunburstSeries ||
                    sourceModel.PlotAreas[0].Series[0] is ClusteredBoxWhiskerSeries ||
					sourceModel.PlotAreas[0].Series[0] is HistogramSeries||
					sourceModel.PlotAreas[0].Series[0] is FunnelSeries)
				{
					removeInvalid = false;
				}
				SpreadChart spreadChart = CreateChart(_sheetView, sourceModel.PlotAreas[0].Series[0].GetType(), this._chartViewType, removeInvalid);
				// The first run keeps the generated name. Later runs write the stored name back,
				// also onto the wrapped drawing object under the enhanced shape engine, so Undo
				// and FindShape locate this chart.
				if (!string.IsNullOrEmpty(_chartName))
				{
					if (this._sheetView.RalraNo.Features.EnhancedShapeEngine)
					{
						((IDrawingObject)spreadChart._WrappedChart).Name = _chartName;
					}
					spreadChart.Name = _chartName;
				}
				else
				{
					_chartName = spreadChart.Name;
				}
				// The chart gets a clone of the model, so edits to the chart do not reach the
				// stored _chartModel.
				spreadChart.ChangeChartType((ChartModel)this._chartModel.Clone());
				SpreadView spreadView = (SpreadView)sender;
				var undoManager = spreadView.UndoManager;
				var isRedoOperation = undoManager.IsRedoAction;
				// On redo, the redo list and series saved by Undo are restored into the new chart.
				if (isRedoOperation)
				{
					spreadChart.UndoManager.redoList = _redoList;
					spreadChart.CopySeriesToModel(this._cachedChartModel);
				}
				sourceModel = spreadChart.Model;
                if (sourceModel.PlotAreas.Count > 0)
                {
                    int count = sourceModel.PlotAreas[0].Series.Count;
                    // When the last series is a pie with detachments, its last detachment value is
                    // spread to every series, and each series is cast to PieSeries. Empty lists
                    // get the value once, then each list is padded to its data count. For example,
                    // 4 data points with detachments [0.2] become [0.2, 0.2, 0.2, 0.2].
                    if (sourceModel.PlotAreas[0].Series[count - 1] is PieSeries series && series.PieDetachments.Count > 0)
                    {
                        float val = Convert.ToSingle(series.PieDetachments[series.PieDetachments.Count - 1]);
                        foreach (Series sr in sourceModel.PlotAreas[0].Series)
                        {
                            series = (PieSeries)sr;
                            if (series.PieDetachments.Count == 0)
                            {
                                series.PieDetachments.Add(val);
                            }
                            this.FillPieDetachmentCollection(series, val);
                        }
                    }
                }
                // Both branches end with this chart selected: by its shape under the enhanced
                // shape engine, or as the active windowless object otherwise.
                spreadChart.ContextMenuStrip = _chartContextMenuStrip;
				var fp = (RalraNo)spreadChart.Parent;
				if (this._sheetView.RalraNo.Features.EnhancedShapeEngine)
				{
					WorksheetDrawing worksheetDrawing = (WorksheetDrawing)this._sheetView.AsWorksheet().Shapes;
					var shape = worksheetDrawing.FindShape(_chartName!, false);
                    shape?.Select(true);
				}
				else
				{
					fp.ActiveWindowlessObject = spreadChart;
					if (isRedoOperation)
					{
						int redoCount = spreadView.UndoManager.RedoList.Count;
						if(redoCount > 0)
						{
							// Each pending redo action is told that the cached chart was replaced
							// by the new one.
							for(int i = 0; i < redoCount; i++)
							{
								var aw = (UndoAction) spreadView.UndoManager.RedoList[i];
								aw.OnElementsChanged(_cachedSpreadChart!, spreadChart);
							}
						}
					}
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		private SpreadChart CreateChart(SheetView sheetView, Type chartType, ChartViewType viewType, bool removeInvalid)
		{
			// 495 and 305 are the width and height used both for centering and for the chart
			// itself.
			Point point = GetChartLocation(this._sheetView, 495, 305);
			// The overload matches what ExecuteUndo recorded: a cell position, one range, or
			// several ranges.
			if (this._cellRanges == null)
			{
				return sheetView.AddChart(this._activeRow, this._activeCol, chartType, 495, 305,
					point.X, point.Y, viewType, removeInvalid);
			}
			if (this._cellRanges.Length == 1)
			{
				return sheetView.AddChart(_cellRanges[0], chartType, 495, 305,
					point.X, point.Y, viewType, removeInvalid);
			}
			return sheetView.AddChart(this._cellRanges, chartType, 495, 305,
				 point.X, point.Y, viewType, removeInvalid);
		}

        /// <summary>
        /// Pads only when the values come from a SeriesDataField and the list already has an entry.
        /// It appends val until the count equals the data count.
        /// </summary>
        private void FillPieDetachmentCollection(PieSeries serie, float val)
        {
            if (serie.Values.DataSource is SeriesDataField dataField && serie.PieDetachments.Count > 0)
            {
                while (dataField.Count > serie.PieDetachments.Count)
                {
                    serie.PieDetachments.Add(val);
                }
            }
        }

		/// <summary>
		/// Returns the drawing-layer position that centers a width x height chart in the active
		/// viewport.
		/// </summary>
		private Point GetChartLocation(SheetView sheetView, int width, int height)
        {
            RalraNo spread = sheetView.RalraNo;
            SpreadView spreadView = spread.GetRootWorkbook();
            GrapeCity.Spreadsheet.Worksheet ws = (GrapeCity.Spreadsheet.Worksheet)spread.ActiveSheet.AsWorksheet();
            var drawingLayer = ws.Drawing;
            int topRowViewport = spread.GetActiveRowViewportIndex();
            int leftColViewport = spread.GetActiveColumnViewportIndex();
            int topRow = spreadView.GetViewportTopRow(topRowViewport);
            int topOffset = spreadView.GetViewportTopOffset(topRowViewport);
            int leftColumn = spreadView.GetViewportLeftColumn(leftColViewport);
            int leftOffset = spreadView.GetViewportLeftOffset(leftColViewport);
            float scale = spreadView.ScaleDimensionX;

            // The viewport's top-left anchor is clamped to non-negative values, then measured from
            // the origin to give the base position.
            AnchorPoint ap = new AnchorPoint(topRow < 0 ? 0 : topRow, topOffset < 0 ? 0 : topOffset, leftColumn < 0 ? 0 : leftColumn, leftOffset < 0 ? 0 : leftOffset);
            double x, y;
            drawingLayer.GetDistance(AnchorPoint.Origin, ap, out x, out y, 1d, 1d);
            var location = new Point((int)x, (int)y);
            // Adds half the spare viewport space, divided back by the scale. With viewport width
            // 1000, scale 1 and width 495, this adds 252.5, rounded away from zero to 253. A
            // viewport narrower than the chart adds 0.
            location.X += (int)Math.Round(Math.Max(0F, spreadView.GetViewportWidth(leftColViewport, true) - width * scale) / (2 * scale), MidpointRounding.AwayFromZero);
            location.Y += (int)Math.Round(Math.Max(0F, spreadView.GetViewportHeight(topRowViewport, true) - height * scale) / (2 * scale), MidpointRounding.AwayFromZero);
            return location;
        }

		/// <summary>
		/// Returns true here, so PerformUndoAction creates a chart every time.
		/// </summary>
		protected override bool SaveUndoState()
		{
			return true;
		}

		/// <summary>
		/// Performs the undo procedure for an action type of Insert.
		/// </summary>
		public override bool Undo(object sender)
		{
			// A chart not found by name is skipped, and true is still returned.
			SpreadChart? spreadChart = this._sheetView.Charts[this._chartName];
			if(spreadChart != null)
			{
                this._sheetView.Charts.Remove(spreadChart);
                spreadChart.DetachFromSheet();
                // The redo list, model and instance are cached after detaching, for
                // PerformUndoAction to use on redo.
                _redoList = spreadChart.UndoManager.redoList;
				_cachedChartModel = spreadChart.Model;
				_cachedSpreadChart = spreadChart;
			}
			return true;
		}

		/// <summary>
		/// Returns that the localized text corresponds with the name of the command.
		/// </summary>
		/// <returns>This function do not reference any parameter. </returns>
		public override string ToString()
		{
			// The description text comes from the localized resource for chart insertion.
			return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings
				.GetLocalizedText("Action.Description.Insert.Chart", null);
		}
	}
}
