/*
 * Records one chart edit on a Spread sheet so it can be applied, undone and redone. The
 * constructor overload that is used picks the ActionType and fills only the fields that type
 * needs. PerformUndoAction applies the new state. When it gets a sender, it first calls
 * SaveUndoState to capture the old model, view type, bounds or selection, and Undo later puts that
 * captured state back. Selection survives a model swap because SaveSelection stores it as indices
 * and RestoreSelection looks them up again. Model writes are wrapped in IsUpdating and
 * suspendRefresh toggles, then change events are raised and the owning control's chart indicator
 * is refreshed.
 */
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread.Chart
{
	/// <summary>
	/// Represents undo action in spread.
	/// </summary>
	public class SpreadChartUndoAction : UndoAction
	{
		#region *** Classes and Enumeraions ***
		/// <summary>
		/// Defines action type for a Spread Chart.
		/// </summary>
		public enum ActionType
		{
			/// <summary>
			/// Specifies the end value of reference of a data source.
			/// </summary>
			DataIndicator,

			/// <summary>
			/// Specifies chart's type.
			/// </summary>
			ChartType,

			/// <summary>
			/// Specifies series' chart type.
			/// </summary>
			SeriesChartType,

			/// <summary>
			/// Specifies chart's view type.
			/// </summary>
			ChartViewType,

			/// <summary>
			/// Specifies whether the spread chart swaps rows and columns
			/// </summary>
			SwitchRowColumn,

			/// <summary>
			/// Specifies the selected range on chart data source.
			/// </summary>
			SelectData,

			/// <summary>
			/// Specifies the sheet which the spread chart is being moved.
			/// </summary>
			MoveChart,

			/// <summary>
			/// Specifies that the spread chart moves or resizes.
			/// </summary>
			MoveResize,

			/// <summary>
			/// Specifies that the spread chart copies and then moves or resizes.
			/// </summary>
			CopyMoveResize,

			/// <summary>
			/// Specifies the end value of a chart model.
			/// </summary>
			ChartModel,

			/// <summary>
			/// Specifies that a chart is pasted onto another chart.
			/// </summary>
			PasteChartToChart,

			/// <summary>
			/// Specifies that a spread chart is being edited by using <see cref="ChartDesigner"/>.
			/// </summary>
			ChartDesigner,

			/// <summary>
			/// Specifies that there is no action.
			/// </summary>
			None
		}
		#endregion

		#region ** Fields and Properties **
		// Variables for moving chart
		private ShapeAnchor originalAnchor;
		/// <summary>
		/// The chart this action works on. For ChartType it is only a cache: it is reset to null
		/// and looked up again by name and sheet through TargetChart.
		/// </summary>
		private ChartShape chartShape;

		// Variables for changing chart type
		private string chartName;

		// Variables for changing chart type
		private SheetView chartSheetView;

		// Variables for duplicating chart
		private ElementWindowless previousWindowless;

		// Variables for chart view type
		private ChartViewType newViewType;

		// Variables for previous chart view type
		private ChartViewType oldViewType;

		// Variables for switching R/C
		private bool redoSwitchState;
		private bool undoSwitchState;

		// Variables for move chart
		private string newSheetName;
		/// <summary>
		/// Captured from the chart's current sheet when the MoveChart constructor runs, so Undo
		/// knows where to send the chart back.
		/// </summary>
		private string oldSheetName;
		private string originalChartName;
		/// <summary>
		/// For ChartType, chartName is also written at the end of ApplyMoveChart, so Undo can find
		/// the moved chart on the new sheet.
		/// </summary>
		private int newSheetIndex;
		private int oldSheetIndex;
		/// <summary>
		/// When true, applying the move inserts a new sheet named newSheetName, and undoing it
		/// removes the sheet the chart then sits on.
		/// </summary>
		private bool createNew;

		// Variables for move and resize
		private Rectangle newBounds;
		private Rectangle oldBounds;
		/// <summary>
		/// Anchor applied on redo of MoveResize. It is set from outside this class, and ApplyBounds
		/// leaves the anchor unchanged when it is null.
		/// </summary>
		internal ShapeAnchor restoreSnapshot;
		/// <summary>
		/// Copy of the anchor position taken in SaveUndoState, so undo restores the anchor as well
		/// as the rectangle.
		/// </summary>
		private ShapeAnchor oldAnchor;

		// Undo Redo action type
		private SpreadChartUndoAction.ActionType actionType;

		// Target SheetView
		private FarPoint.Win.Spread.SheetView targetSheetView;

		// Variables for chart model
		private FarPoint.Win.Chart.ChartModel seriesModel;
		private FarPoint.Win.Chart.PlotArea plotArea;
		/// <summary>
		/// newModel comes from the constructor. oldModel is filled by SaveUndoState and read back
		/// by Undo. ApplyChartType and ApplySeriesChartType set oldModel to null after undoing.
		/// </summary>
		private FarPoint.Win.Chart.ChartModel newModel;
		private FarPoint.Win.Chart.ChartModel oldModel;
		/// <summary>
		/// newDataSetting is a fresh copy made in the constructor. oldDataSetting is the chart's
		/// setting reference, captured in SaveUndoState.
		/// </summary>
		private ChartDataSetting newDataSetting;
		private ChartDataSetting oldDataSetting;

		// Variables for series type
		private Series lastModifiedSeries;

		// Variables for select data range
		private SheetCellRange selectedRange;

		// Variables for swap row column
		private bool clearLabelAreas;

		// Variables for data indicator
		private SheetCellRange categoryRange;
		/// <summary>
		/// After the data-indicator constructor, these hold the category, series-name and value
		/// parts that redo regenerates the chart from.
		/// </summary>
		private SheetCellRange seriesNameRange;
		private SheetCellRange dataRange;

		// Variables settting series info
		private int seriesIndex = -1;
		/// <summary>
		/// -1 means no series or point is selected. The values come from SaveSelection or from
		/// SetSelectedIndices, and RestoreSelection uses them to select the series again.
		/// </summary>
		private int pointIndex = -1;

		// Variables for label area and legend area
		private int legendAreaIndex = -1;
		/// <summary>
		/// -1 means no area of that kind is selected. SaveSelection resets all of these and then
		/// fills at most one, because its checks are chained with else-if.
		/// </summary>
		private int labelAreaIndex = -1;

		// Variables for plot area
		private int plotAreaIndex = -1;

		// Variables for select data range
		private int sourceSeriesIndex = -1;

		// Properties

		// Property to return the chart.
		private ChartShape TargetChart
		{
			// For ChartType the chart is looked up by name on the stored sheet whenever the cache
			// is empty. A chart object replaced under the same name is therefore still found.
			get 
			{
				if(actionType == ActionType.ChartType && chartShape == null)
				{
					this.chartShape = this.chartSheetView.Charts[this.chartName];
				}
				return this.chartShape; 
			}
			set 
			{
				// The setter reads actionType, so actionType must already be set for the ChartType
				// branch to store the name and sheet instead of the reference.
				if(actionType == ActionType.ChartType)
				{
					this.chartShape = null;
					this.chartName = value.Name;
					this.chartSheetView = value.SheetView;
				}
				else
				{
					this.chartShape = value; 
				}
			}
		}

		/// <summary>
		/// Stores a clone when the series supports it, so later edits to the live series do not
		/// change the copy kept for undo.
		/// </summary>
		private void SaveLastModifiedSeries(Series series)
		{
			if(series is ICloneable)
				lastModifiedSeries = (Series) ((ICloneable) series).Clone();
			else
				lastModifiedSeries = series;
		}

		/// <summary>
		/// Lets callers preset the selected series and point. Types whose SaveUndoState calls
		/// SaveSelection overwrite these values.
		/// </summary>
		internal void SetSelectedIndices(int seriesIndex, int pointIndex)
		{
			this.seriesIndex = seriesIndex;
			this.pointIndex = pointIndex;
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="SpreadChartUndoAction"/>.
		/// </summary>
		/// <param name="chart">The chart.</param>
		/// <param name="newModel">The new model.</param>
		/// <param name="actionType">The action type.</param>
		public SpreadChartUndoAction(SpreadChart chart, ChartModel newModel, ActionType actionType)
		{
			// TargetChart is assigned here before actionType. For PasteChartToChart the incoming
			// model is deep-cloned against the chart, so the action keeps its own series set to
			// merge on redo.
			TargetChart = chart;
			if (actionType == ActionType.PasteChartToChart)
				this.newModel = SpreadChartExtension.Instance.CloneDeeplyChartModel(newModel, chart);
			else
				this.newModel = newModel;
			this.actionType = actionType;
			Enabled = true;
		}

		// Constructor for a new model with a view type.
		public SpreadChartUndoAction(SpreadChart chart, ChartModel newModel, ChartViewType viewType, ActionType actionType) : this(chart, newModel, actionType)
		{
			// Same as the base constructor, but also records the view type that redo applies.
			this.newViewType = viewType;
			Enabled = true;
		}

		// Constructor for a new model with a data setting.
		public SpreadChartUndoAction(SpreadChart chart, ChartModel newModel, ChartDataSetting newDataSetting, ActionType actionType) : this(chart, newModel, actionType)
		{
			// Builds a new ChartDataSetting from the three values, so later changes to the
			// caller's object do not alter what redo applies. A null setting stays null.
			this.newDataSetting = newDataSetting == null ? null : new ChartDataSetting(newDataSetting.EmptyValueStyle, newDataSetting.ShowHiddenData, newDataSetting.NotANumberAsZero);
			Enabled = true;
		}

		// Constructor for changing chart type.
		public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.ChartModel targetModel) : this(chart, targetModel, chart.ViewType){}

		// Constructor for changing chart type.
		public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.ChartModel targetModel, FarPoint.Win.Chart.ChartViewType viewType)
		{
			this.newModel = targetModel;
			this.actionType = SpreadChartUndoAction.ActionType.ChartType;
			this.newViewType = viewType;
			// actionType is set before TargetChart here, so the setter stores the chart's name and
			// sheet rather than the object.
			TargetChart = chart;
			Enabled = true;
		}

		// Constructor for changing chart type.
		public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.Series sourceSeries, FarPoint.Win.Chart.ChartModel targetSeriesModel, FarPoint.Win.Chart.ChartViewType viewType)
		{
			TargetChart = chart;
			// The source series is stored as an index, because the model is swapped for a clone in
			// SaveUndoState and the series object would then belong to the old model.
			this.sourceSeriesIndex = chart.GetSeriesIndexInternal(sourceSeries);
			this.seriesModel = targetSeriesModel;
			this.newViewType = viewType;
			this.actionType = SpreadChartUndoAction.ActionType.SeriesChartType;
			Enabled = true;
		}

		// Constructor for data indicator changes
		public SpreadChartUndoAction(SpreadChart chart, SheetCellRange category, SheetCellRange seriesName, SheetCellRange data)
		{
			// The optional category and series-name ranges must lie on the same sheet as data.
			// data is dereferenced on every path, so it must not be null.
			if (category != null && category.SheetView != data.SheetView)
				throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.SpreadChart.CategoryAndDataRefMismatch"));
			if (seriesName != null && seriesName.SheetView != data.SheetView)
				throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.SpreadChart.SeriesNameAndDataRefMismatch"));
			TargetChart = chart;
			categoryRange = category;
			this.seriesNameRange = seriesName;
			this.dataRange = data;
			// With no category or series-name range given, the single data range is split into
			// series-name, category and value parts.
			if (categoryRange == null && this.seriesNameRange == null)
			{
				SpreadChartExtension instance = SpreadChartExtension.Instance;
				CellRange seriesRange = null;
				CellRange categoryCellRange = null;
				CellRange valueRange = null;
				bool isSwap = false;
				// For a range larger than one cell, a temporary indicator reports the chart's
				// current combined range. If that equals data, nothing would change, so the type
				// becomes None and SaveUndoState later returns false.
				if (data.RowCount > 1 || data.ColumnCount > 1)
				{
					ChartIndicatorAdapter chartIndicatorAdapter = new ChartIndicatorAdapter(chart);
					chartIndicatorAdapter.CreateIndicator();
					SheetCellRange sheetCellRange = chartIndicatorAdapter.CombineData();
					chartIndicatorAdapter.DestoryIndicator();
					if (sheetCellRange == data)
					{
						this.actionType = SpreadChartUndoAction.ActionType.None;
						return;
					}
					// The split is guided by the type of the chart's last modified series. The
					// return value tells whether the detected layout puts series along the other
					// axis.
					isSwap = instance.DetectRangesForIndicator(this.dataRange.SheetView, this.dataRange.Row, this.dataRange.Column, this.dataRange.RowCount, this.dataRange.ColumnCount, ((SpreadChart)TargetChart).LastModifiedSeries.GetType(), out seriesRange, out categoryCellRange, out valueRange);
				}
				else
				{
					// A single cell is used entirely as values. No series or category range is
					// produced, and isSwap stays false.
					valueRange = data;
				}
				// If the chart's row/column switch state differs from the detected layout, the
				// series and category parts trade places. For example, detection returns isSwap
				// false but the chart is switched, so the row picked as series names becomes the
				// category range.
				if (instance.GetSwapRowColumnStatus(chart) != isSwap)
				{
					CellRange tmp = seriesRange;
					seriesRange = categoryCellRange;
					categoryCellRange = tmp;
				}
				// Each detected part is rebuilt as a SheetCellRange on the data range's sheet. A
				// part that was not detected keeps the value passed in.
				if (seriesRange != null)
					this.seriesNameRange = new SheetCellRange(this.dataRange.SheetView, seriesRange.Row, seriesRange.Column, seriesRange.RowCount, seriesRange.ColumnCount);
				if (categoryCellRange != null)
					this.categoryRange = new SheetCellRange(this.dataRange.SheetView, categoryCellRange.Row, categoryCellRange.Column, categoryCellRange.RowCount, categoryCellRange.ColumnCount);
				if (valueRange != null)
					this.dataRange = new SheetCellRange(this.dataRange.SheetView, valueRange.Row, valueRange.Column, valueRange.RowCount, valueRange.ColumnCount);
			}
			this.actionType = SpreadChartUndoAction.ActionType.DataIndicator;
			Enabled = true;
		}

		// Constructor for saving chart view type in undo stack
		public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.ChartViewType chartViewType)
		{
			// Only the new view type is stored; the old one is read in SaveUndoState.
			TargetChart = chart;
			this.newViewType = chartViewType;
			this.actionType = SpreadChartUndoAction.ActionType.ChartViewType;
			Enabled = true;
		}

		// Constructor for switching rows and columns.
		public SpreadChartUndoAction(SpreadChart chart, SpreadChartUndoAction.ActionType actionType)
		{
			// Any type other than SwitchRowColumn turns the action into None, with no target and
			// Enabled left unset.
			if(actionType == ActionType.SwitchRowColumn)
			{
				TargetChart = chart;
				this.actionType = actionType;
				Enabled = true;
			}
			else
				this.actionType = SpreadChartUndoAction.ActionType.None;
		}

		// Constructor for saving undo info for MoveChart
		public SpreadChartUndoAction(SpreadChart chart, string newSheetName, int newSheetIndex, bool createNew)
		{
			TargetChart = chart;
			this.newSheetName = newSheetName;
			this.newSheetIndex = newSheetIndex;
			this.createNew = createNew;
			this.actionType = SpreadChartUndoAction.ActionType.MoveChart;
			SheetView sheetView = chart.SheetView;
			this.oldSheetName = sheetView.SheetName;
			this.oldSheetIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
			this.originalChartName = chart.Name;
			// If the chart has no anchor, originalAnchor stays null.
			originalAnchor = chart.ChartAnchor?.ClonePosition();
			Enabled = true;
		}

		// Constructor for saving bounds for resizing
		public SpreadChartUndoAction(ChartShape chart, Rectangle newBounds)
		{
			TargetChart = chart;
			this.newBounds = newBounds;
			this.actionType = SpreadChartUndoAction.ActionType.MoveResize;
			Enabled = true;
		}

		// Constructor for undo / copy
		public SpreadChartUndoAction(SheetView sheetView, SpreadChart chart, Rectangle newBounds) : this(chart, newBounds)
		{
			// The chained constructor set MoveResize, and it is replaced here. targetSheetView is
			// the sheet the duplicate is added to on redo.
			this.actionType = SpreadChartUndoAction.ActionType.CopyMoveResize;
			this.targetSheetView = sheetView;
			TargetChart = chart;
			Enabled = true;
		}
		#endregion

		#region Undo overrides

		// Override the SaveUndoState method to save any state info that needs to be saved.  
		// This is to handle the case where actions are followed by an undo.  We save the state 
		// so that Redo can do the right thing.  To determine what state needs to be saved, check 
		// the new value that will have already been set on the object.
		protected override bool SaveUndoState()
		{
			// chart stays null when the target is a ChartShape that is not a SpreadChart. Every
			// case except ChartViewType and MoveResize dereferences it, so those cases need a
			// SpreadChart.
			SpreadChart chart = null;
			if(TargetChart is SpreadChart)
				chart = (SpreadChart)TargetChart;

			switch(this.actionType)
			{
				// The live model becomes oldModel, and a deep clone is put on the chart for the
				// coming change to edit, so oldModel stays untouched for undo. Selection is saved
				// before and restored after, because the selected object belonged to the replaced
				// model.
				case ActionType.DataIndicator:				
					oldModel = TargetChart.Model;
					SaveSelection(chart);
					bool selecting = TargetChart.IsUpdating;
					TargetChart.IsUpdating = true;
					TargetChart.Model = SpreadChartExtension.Instance.CloneDeeplyChartModel(TargetChart.Model, chart);
					RestoreSelection(chart);
					TargetChart.IsUpdating = selecting;
					break;

				case ActionType.ChartType:
					oldModel = TargetChart.Model;
					SaveSelection(chart);
					selecting = TargetChart.IsUpdating;
					TargetChart.IsUpdating = true;
					TargetChart.Model = SpreadChartExtension.Instance.CloneDeeplyChartModel(TargetChart.Model, chart);
					RestoreSelection(chart);
					TargetChart.IsUpdating = selecting;
					
					// Chart type changes also keep the last modified series and the view type,
					// which ApplyChartType restores on undo.
					SaveLastModifiedSeries(chart.LastModifiedSeries);
					this.oldViewType = chart.ViewType;
					break;

				case ActionType.SeriesChartType:
					oldModel = TargetChart.Model;
					SaveSelection(chart);
					selecting = TargetChart.IsUpdating;
					TargetChart.IsUpdating = true;
					TargetChart.Model = SpreadChartExtension.Instance.CloneDeeplyChartModel(TargetChart.Model, chart);
					RestoreSelection(chart);
					TargetChart.IsUpdating = selecting;

					SaveLastModifiedSeries(chart.LastModifiedSeries);
					this.oldViewType = chart.ViewType;
					break;

				case ActionType.ChartViewType:
					this.oldViewType = TargetChart.ViewType;
					break;

				case ActionType.SwitchRowColumn:
					// Save series info
					if(chart.SelectedObject is SeriesInfo)
					{
						SeriesInfo info = (SeriesInfo)chart.SelectedObject;
						this.seriesIndex = chart.GetSeriesIndexInternal(info.Series);
						this.pointIndex = info.PointIndex;
					}
					oldModel = TargetChart.Model;
					SaveSelection(chart);
					selecting = TargetChart.IsUpdating;
					TargetChart.IsUpdating = true;
					TargetChart.Model = SpreadChartExtension.Instance.CloneDeeplyChartModel(TargetChart.Model, chart);
					RestoreSelection(chart);
					TargetChart.IsUpdating = selecting;
					
					SaveLastModifiedSeries(chart.LastModifiedSeries);
					break;

				// Keeps the current rectangle and a copy of the anchor. A null anchor is stored as
				// null and is skipped on undo.
				case ActionType.MoveResize:
					this.oldBounds = TargetChart.Rectangle;
					this.oldAnchor = TargetChart.ChartAnchor != null ? TargetChart.ChartAnchor.ClonePosition() : null;
					break;

				// The live model is kept without cloning, because redo assigns newModel as a whole
				// instead of editing the current one.
				case ActionType.ChartModel:
					oldModel = TargetChart.Model;
					SaveSelection(chart);
					this.oldDataSetting = ((SpreadChart)TargetChart).DataSetting;
					break;

				// Unlike the other model cases, the clone is kept as oldModel and the live model
				// stays on the chart.
				case ActionType.ChartDesigner:
					selecting = TargetChart.IsUpdating;
					TargetChart.IsUpdating = true;
					oldModel = SpreadChartExtension.Instance.CloneDeeplyChartModel(TargetChart.Model, chart);
					TargetChart.IsUpdating = selecting;
					this.oldViewType = TargetChart.ViewType;
					break;

				// MergeModel adds series into the chart's current model on redo. The clone swap
				// therefore keeps oldModel free of the pasted series.
				case ActionType.PasteChartToChart:
					this.oldViewType = TargetChart.ViewType;
					oldModel = TargetChart.Model;
					SaveSelection(chart);
					selecting = TargetChart.IsUpdating;
					TargetChart.IsUpdating = true;
					TargetChart.Model = SpreadChartExtension.Instance.CloneDeeplyChartModel(TargetChart.Model, chart);
					RestoreSelection(chart);
					TargetChart.IsUpdating = selecting;
					this.oldDataSetting = chart.DataSetting;
					break;

				// Returning false stops PerformUndoAction from applying anything. MoveChart,
				// CopyMoveResize and SelectData save nothing and return true.
				case ActionType.None:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Stores the selected object as a position rather than a reference, so it can be found
		/// again in a cloned or restored model. Series are checked first, then label, legend and
		/// plot areas.
		/// </summary>
		private void SaveSelection(SpreadChart chart)
		{
			this.seriesIndex = this.pointIndex = this.labelAreaIndex = this.legendAreaIndex = this.plotAreaIndex = -1;
			if(chart.SelectedObject is SeriesInfo)
			{
				SeriesInfo info = (SeriesInfo)chart.SelectedObject;
				this.seriesIndex = chart.GetSeriesIndexInternal(info.Series);
				this.pointIndex = info.PointIndex;
			}
			else if(chart.SelectedObject is LabelArea)
			{
				this.labelAreaIndex = chart.Model.LabelAreas.IndexOf((LabelArea)chart.SelectedObject);
			}
			else if(chart.SelectedObject is LegendArea)
			{
				this.legendAreaIndex = chart.Model.LegendAreas.IndexOf((LegendArea)chart.SelectedObject);
			}
			else if(chart.SelectedObject is PlotArea)
			{
				this.plotAreaIndex = chart.Model.PlotAreas.IndexOf((PlotArea)chart.SelectedObject);
			}
		}

		/// <summary>
		/// Uses the same priority as SaveSelection. Indices are read from the chart's current
		/// model, which must have the same layout as the one they were saved from.
		/// </summary>
		private void RestoreSelection(SpreadChart chart)
		{
			if(this.seriesIndex != -1)
			{
				Series series = chart.GetSeries(this.seriesIndex);
				SpreadChartExtension.Instance.SetSeriesAsSelectedObject(chart, series, this.pointIndex);
			}
			else if(this.labelAreaIndex != -1)
			{
				chart.SelectedObject = chart.Model.LabelAreas[this.labelAreaIndex];
			}
			else if(this.legendAreaIndex != -1)
			{
				chart.SelectedObject = chart.Model.LegendAreas[this.legendAreaIndex];
			}
			else if(this.plotAreaIndex != -1)
			{
				chart.SelectedObject = chart.Model.PlotAreas[this.plotAreaIndex];
			}
		}
	
		/// <summary>
		/// For MoveChart the chart is found again on the destination sheet under the name recorded
		/// by the last redo, and sender must be a SpreadView.
		/// </summary>
		public override bool Undo(object sender)
		{
			if(this.actionType == ActionType.MoveChart)
			{
				this.chartShape = ((SpreadView)sender).Owner.Sheets[this.newSheetName].Charts[chartName];
			}
			else if(this.actionType == ActionType.ChartType)
				this.chartShape = null;

			// Returns false when no chart is found, and nothing is changed.
			if (TargetChart != null)
			{
				SpreadChart spreadChart = (SpreadChart)TargetChart;

				switch(this.actionType)
				{
					case ActionType.DataIndicator:
						ApplyDataRanges(this.categoryRange, this.seriesNameRange, this.dataRange, true);
						break;

					case ActionType.ChartType:
						ApplyChartType(this.oldModel, true);
						break;

					case ActionType.SeriesChartType:
						ApplySeriesChartType(this.seriesModel, true);
						break;

					case ActionType.ChartViewType:
						ApplyViewType(this.oldViewType);
						break;

					case ActionType.SwitchRowColumn:
						ApplySwitchRowColumn(this.undoSwitchState, true);
						break;

					case ActionType.MoveChart:
						ApplyMoveChart(this.oldSheetName, this.oldSheetIndex, this.createNew, true);
						break;

					case ActionType.MoveResize:
						ApplyBounds(this.oldBounds, this.oldAnchor);
						Rectangle oldChartBounds = this.oldBounds;
						// The area invalidated is one pixel wider on each side. For example, old
						// bounds 10,10 with size 100x50 become 9,9 with size 102x52.
						oldChartBounds.Inflate(1, 1);
						spreadChart.InvalidateBounds(oldChartBounds);
						break;

					case ActionType.CopyMoveResize:
						ApplyDuplicate(this.targetSheetView, TargetChart, this.newBounds, true);
						break;

					case ActionType.ChartModel:
						// The old model and data setting are restored while updates and refresh
						// are suspended, and the prior flags are put back before a single change
						// event is raised.
						bool updating = spreadChart.IsUpdating;
						spreadChart.IsUpdating = true;
						bool suspended = spreadChart.suspendRefresh;
						spreadChart.suspendRefresh = true;
						spreadChart.Model = oldModel;
						spreadChart.DataSetting = this.oldDataSetting;
						spreadChart.suspendRefresh = suspended;
						spreadChart.IsUpdating = updating;
						spreadChart.OnChartModelChanged();
						break;
					case ActionType.ChartDesigner:
						ApplyDesignerChange(true);
						break;

					case ActionType.PasteChartToChart:
						// The merged model is replaced by the pre-paste model, and the series that
						// were added are detached from the replaced model before indicators are
						// refreshed.
						updating = TargetChart.IsUpdating;
						TargetChart.IsUpdating = true;
						ChartModel previousModel = TargetChart.Model;
						TargetChart.ViewType = this.oldViewType;
						suspended = spreadChart.suspendRefresh;
						spreadChart.suspendRefresh = true;
						TargetChart.Model = oldModel;
						spreadChart.suspendRefresh = suspended;
						SpreadChartExtension.Instance.DetachSeriesFromChartModel(previousModel);
						spreadChart.DataSetting = this.oldDataSetting;
						RefreshIndicators();
						TargetChart.IsUpdating = updating;
						TargetChart.OnChartModelChanged();
						break;

					default:
						break;
				}
				// After every case the view change is raised. If a chart object is selected the
				// indicator is shown again; otherwise DeleteWithUndo is called on the chart.
				TargetChart.OnViewTypeChanged();
				RalraNo spread = (RalraNo)spreadChart.Parent;
				if(spread != null)
				{
					if(spreadChart.IsChartObjectSelected())
					{
						spread.ActiveView.HideChartIndicator();
						spread.ActiveView.ShowChartIndicator(spreadChart);
					}
					else
						((ChartShape)spreadChart).DeleteWithUndo();
				}
				// The ChartType cache is cleared again so later calls look the chart up afresh.
				if(actionType == ActionType.ChartType)
					this.chartShape = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Re-resolves the sheet views of the chart's cell ranges. The indicator is redrawn only
		/// when this chart is the control's active windowless element, and nothing happens without
		/// a parent control.
		/// </summary>
		private void RefreshIndicators()
		{
			SpreadChart chart = (SpreadChart)TargetChart;
			RalraNo sp = (RalraNo)chart.Parent;
			if (sp != null)
			{
				SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(chart, sp);
				if (sp.windowlessElement == chart)
				{
					sp.ActiveView.HideChartIndicator();
					sp.ActiveView.ShowChartIndicator(chart);
				}
			}
		}

		/// <summary>
		/// Applies the new state for the first run and for redo. flag is false when no chart is
		/// found, or when SaveUndoState returns false, which is called only when there is a sender.
		/// </summary>
		public override bool PerformUndoAction(object sender)
		{
			if (this.actionType == SpreadChartUndoAction.ActionType.ChartType)
				this.chartShape = null;

			bool flag = this.TargetChart != null;
			if (sender != null)
				flag &= this.SaveUndoState();

			if (flag)
			{
				SpreadView spreadView = null;
				// Indicator ranges are invalidated for every type but ChartViewType: through the
				// sender only while redoing, otherwise through the parent control's active view.
				// spreadView stays null if neither applies, and the MoveChart and ChartModel cases
				// read it.
				if (this.actionType != ActionType.ChartViewType)
				{
					if (sender is SpreadView)
					{
						spreadView = (SpreadView)sender;
						if (spreadView.UndoManager.IsRedoing)
							spreadView.InvalidateIndicatorRanges(true, true, true);
					}
					else if (this.TargetChart.Parent is RalraNo)
					{
						spreadView = ((RalraNo)this.TargetChart.Parent).ActiveView;
						spreadView.InvalidateIndicatorRanges(true, true, true);
					}
				}
				SpreadChart spreadChart = (SpreadChart)this.TargetChart;
				// The prior IsUpdating value is kept so it can be put back after the change event
				// below.
				bool selecting = this.TargetChart.IsUpdating;
				this.TargetChart.IsUpdating = true;

				switch(this.actionType)
				{
					case ActionType.DataIndicator:
						ApplyDataRanges(this.categoryRange, this.seriesNameRange, this.dataRange, false);
						break;

					case ActionType.ChartType:
						ApplyChartType(this.newModel, false);
						break;
				
					case ActionType.SeriesChartType:
						ApplySeriesChartType(this.seriesModel, false);
						break;

					case ActionType.ChartViewType:
						ApplyViewType(this.newViewType);
						break;

					case ActionType.SwitchRowColumn:
						ApplySwitchRowColumn(this.redoSwitchState, false);
						break;

					case ActionType.SelectData:
						this.TargetChart.UpdateView();
						break;

					case ActionType.MoveChart:
						// The current sheet may have been removed after changing sheet name(sheet replace scenario).
						this.chartShape = spreadView.Owner.Sheets[this.oldSheetName].Charts[this.originalChartName];
						// ApplyMoveChart records the chart's final name in chartName, which Undo
						// uses to find it on the new sheet.
						ApplyMoveChart(this.newSheetName, this.newSheetIndex, this.createNew, false);
						break;

					case ActionType.MoveResize:
						ApplyBounds(this.newBounds, this.restoreSnapshot);
						Rectangle newChartBounds = this.newBounds;
						newChartBounds.Inflate(1, 1);
						this.TargetChart.InvalidateBounds(newChartBounds);
						break;

					case ActionType.CopyMoveResize:
						// The control that owns the target sheet gets isHyperlinkEnabled set to
						// true while the duplicate is added, and the previous value is restored
						// afterwards.
						RalraNo spread = this.targetSheetView != null && this.targetSheetView.DrawingContainer != null ? (RalraNo)this.targetSheetView.DrawingContainer.Parent : null;
						bool enableViewChanging = spread != null && spread.isHyperlinkEnabled;
						if (spread != null)
							spread.isHyperlinkEnabled = true;
						ApplyDuplicate(this.targetSheetView, this.TargetChart, this.newBounds, false);
						if (spread != null)
							spread.isHyperlinkEnabled = enableViewChanging;
						break;

					case ActionType.ChartModel:
						SpreadChartExtension chartExt = SpreadChartExtension.Instance;
						// Read before the model is replaced. If the chart had an automated label
						// area and the new model has no series, its label areas are cleared.
						bool hasAutomatedLabelArea = chartExt.HasAutomatedLabelArea((SpreadChart)TargetChart);
						this.TargetChart.Model = this.newModel;
						if (hasAutomatedLabelArea && SpreadChartExtension.Instance.GetSeriesCount(((SpreadChart)this.TargetChart).Model) == 0)
						{
							this.TargetChart.Model.LabelAreas.Clear();
						}
						spreadChart.DataSetting = this.newDataSetting;
						// The stored series is selected again only when this chart is the
						// control's active windowless element.
						if (spreadView.Owner.windowlessElement == this.TargetChart && this.seriesIndex != -1)
						{
							Series series = spreadChart.GetSeries(this.seriesIndex);
							chartExt.SetSeriesAsSelectedObject(spreadChart, series, this.pointIndex);
						}
						RalraNo spread2 = (RalraNo)this.TargetChart.Parent;
						if (spread2 != null)
						{
							// Notifies the control with Data set to true after the model and data
							// setting change.
							ChartStateEventArgs chartStateEventArgs = new ChartStateEventArgs();
							chartStateEventArgs.Data = true;
							spread2.RaiseChartStateChanged(chartStateEventArgs);
						}
						break;

					case ActionType.ChartDesigner:
						this.ApplyDesignerChange(false);
						break;

					case ActionType.PasteChartToChart:
						chartExt = SpreadChartExtension.Instance;
						hasAutomatedLabelArea = chartExt.HasAutomatedLabelArea(spreadChart);
						// MergeModel adds the pasted series to the current model, and the chart
						// switches to 3D view when the pasted model contains a surface series.
						if (MergeModel(this.TargetChart.Model, this.newModel))
							this.TargetChart.ViewType = ChartViewType.View3D;
						if (this.newDataSetting != null)
							spreadChart.SetDataSetting(new ChartDataSetting(this.newDataSetting.EmptyValueStyle, this.newDataSetting.ShowHiddenData, this.newDataSetting.NotANumberAsZero), false);
						// A default label area is created in two cases. With an automated label
						// area and, say, 2 series, 2 > 1 creates one. Without it and exactly 1
						// series, one is also created.
						if ((hasAutomatedLabelArea && SpreadChartExtension.Instance.GetSeriesCount(spreadChart.Model) > 1) || (!hasAutomatedLabelArea && SpreadChartExtension.Instance.GetSeriesCount(spreadChart.Model) == 1))
						{
							chartExt.CreateDefaultLabelArea(spreadChart);
						}
						// Gives the chart a default legend if the merged model has none.
						if (this.TargetChart.Model.LegendAreas.Count == 0)
						{
							chartExt.CreateDefaultLegendArea(spreadChart);
						}
						break;

					default:
						break;
				}
				// IsUpdating is turned off so the model change event is raised, then the value
				// saved before the switch is restored.
				this.TargetChart.IsUpdating = false;
				this.TargetChart.OnChartModelChanged();
				this.TargetChart.IsUpdating = selecting;
				this.TargetChart.OnViewTypeChanged();
				RalraNo spread3 = (RalraNo)this.TargetChart.Parent;
				if (spread3 != null)
				{
					if (this.TargetChart.IsChartObjectSelected())
					{
						spread3.ActiveView.HideChartIndicator();
						spread3.ActiveView.ShowChartIndicator(spreadChart);
					}
					// When the chart is not the control's active windowless element,
					// DeleteWithUndo is called on it.
					if (spread3.windowlessElement != this.TargetChart)
					{
						this.TargetChart.DeleteWithUndo();
					}
				}
				if (this.actionType == SpreadChartUndoAction.ActionType.ChartType)
					this.chartShape = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Undo assigns oldModel while refresh is suspended, then restores the old view type. Redo
		/// assigns the constructor's model and view type.
		/// </summary>
		private void ApplyDesignerChange(bool undo)
		{
			if (undo)
			{
				SpreadChart chart = (SpreadChart)this.TargetChart;
				bool suspend = chart.suspendRefresh;
				chart.suspendRefresh = true;
				this.TargetChart.Model = this.oldModel;
				chart.suspendRefresh = suspend;
				this.TargetChart.ViewType = this.oldViewType;
			}
			else
			{
				this.TargetChart.Model = this.newModel;
				this.TargetChart.ViewType = this.newViewType;
			}
		}

		/// <summary>
		/// Each source series is added to a compatible plot area of the target. When that lookup
		/// adds a plot area, which shows as a changed count, its lights are cleared and the source
		/// plot area's settings are copied into it. Returns whether the source had a surface
		/// series, checked before the loop.
		/// </summary>
		private bool MergeModel(ChartModel targetModel, ChartModel sourceModel)
		{
			SpreadChartExtension s = SpreadChartExtension.Instance;
			bool flag = s.ContainsSeriesType(sourceModel, typeof (XYZSurfaceSeries));
			foreach (PlotArea plotArea in sourceModel.PlotAreas)
			{
				foreach (Series series in plotArea.Series)
				{
					int count = targetModel.PlotAreas.Count;
					PlotArea plotArea1 = s.GetCompatiblePlotArea(targetModel, (Series) null, series);
					if (count != targetModel.PlotAreas.Count)
					{
						plotArea1.Lights.Clear();
						s.CopyPlotArea(plotArea, plotArea1);
					}
					plotArea1.Series.Add(series);
				}
			}
			this.RefreshIndicators();
			return flag;
		}
		
		/// <summary>
		/// Undo puts oldModel back while refresh is suspended. Redo rebuilds the chart from clones
		/// of the stored ranges on the data range's sheet, so the chart and this action do not
		/// share range objects.
		/// </summary>
		private void ApplyDataRanges(SheetCellRange category, SheetCellRange seriesName, SheetCellRange data, bool undo)
		{
			if(TargetChart is SpreadChart)
			{
				SpreadChart spreadChart = (SpreadChart)this.TargetChart;
				if(undo)
				{
					bool suspend = spreadChart.suspendRefresh;
					spreadChart.suspendRefresh = true;
					spreadChart.Model = oldModel;
					spreadChart.suspendRefresh = suspend;
				}
				else
				{
					spreadChart.GenerateFromCellRangesInternal(this.dataRange.SheetView, this.categoryRange == null ? null : this.categoryRange.Clone(), this.seriesNameRange == null ? null : this.seriesNameRange.Clone(), this.dataRange.Clone(), false, false, true);
				}
			}
		}

		/// <summary>
		/// Redo sets the bounds, adds the chart to the sheet and makes it the active windowless
		/// element, remembering the previous one. Undo removes the chart from its sheet and makes
		/// the remembered element active again.
		/// </summary>
		private void ApplyDuplicate(SheetView sheetView, ChartShape chart, Rectangle bounds, bool undo)
		{
			if(undo)
			{
				if(this.TargetChart is SpreadChart)
				{
					this.TargetChart.SheetView.Charts.Remove((SpreadChart)this.TargetChart);
					RalraNo spread = sheetView.GetFirstOwner();
					if(spread != null)
					{
						((IWindowlessChildSupport)spread).ActiveWindowlessObject = this.previousWindowless;
						this.previousWindowless = null;
					}
				}
			}
			else
			{
				if(chart is SpreadChart)
				{
					this.TargetChart.SetBounds(bounds);
					sheetView.Charts.Add((SpreadChart)chart);
					RalraNo spread = sheetView.GetFirstOwner();
					if(spread != null)
					{
						this.previousWindowless = spread.windowlessElement;
						((IWindowlessChildSupport)spread).ActiveWindowlessObject = (ElementWindowless)this.TargetChart;						
					}
				}
			}
		}

		/// <summary>
		/// The rectangle is always set. The anchor is replaced only when one is given.
		/// </summary>
		private void ApplyBounds(Rectangle bounds, ShapeAnchor anchor)
		{
			this.TargetChart.SetBounds(bounds);
			if(anchor != null)
				this.TargetChart.ChartAnchor = anchor;
		}
		
		/// <summary>
		/// Moves the chart between sheets. If a later sheet has the same name as the one sheetName
		/// resolves to, the chart is placed directly on the sheet at sheetIndex. Otherwise
		/// MoveToSheetView finds the sheet by name. Conflicting chart names are replaced by an
		/// available name.
		/// </summary>
		private void ApplyMoveChart(string sheetName, int sheetIndex, bool createSheet, bool undo)
		{			
			if(this.TargetChart is SpreadChart)
			{
				SpreadChart spreadChart = (SpreadChart)this.TargetChart;
				if(undo)
				{
					// sheetView1 is the sheet the chart is on now. It is removed when the redo had
					// created it.
					SheetView sheetView1 = this.TargetChart.SheetView;
					RalraNo spread = (RalraNo)this.TargetChart.Parent;
					int index = spread.Sheets.IndexOf(spread.Sheets[sheetName]);					
					for(int i = index + 1; i < spread.Sheets.Count; i++)
					{
						if(spread.Sheets[i].SheetName.Equals(sheetName))
						{
							this.TargetChart.SheetView.Charts.Remove((SpreadChart)this.TargetChart);
							if(createSheet)
								spreadChart.SheetView.GetFirstOwner().Sheets.Remove(sheetView1);
							spreadChart.Name = this.originalChartName;
							if(spread.Sheets[sheetIndex].DrawingContainer.ContainedObjects.Find(this.originalChartName) != null)
							{
								spreadChart.Name = SpreadChartExtension.Instance.GetAvailableChartName(spread.Sheets[sheetIndex]);
							}
							spread.Sheets[sheetIndex].Charts.Add((SpreadChart)this.TargetChart);
							spread.ActiveSheetIndex = sheetIndex;
							// The anchor captured before the move is put back. It is also put back
							// below when MoveToSheetView succeeds.
							spreadChart.ChartAnchor = this.originalAnchor;
							return;	
						}
					}
					//The current sheet is not a duplication of sheetName. It may not exist or a different SheetView with the same name.
					bool moved = spreadChart.MoveToSheetView(sheetName, true);
					if(moved)
					{
						spreadChart.ChartAnchor = this.originalAnchor;
					}
					spreadChart.Name = this.originalChartName;
					if (createSheet)
					{
						spreadChart.SheetView.GetFirstOwner().Sheets.Remove(sheetView1);
					}
				}
				else
				{
					int index = -1;
					RalraNo spread = (RalraNo)this.TargetChart.Parent;
					// A new sheet named sheetName is inserted at the current sheet's index, ahead
					// of it. For example, with the chart on index 2, the new sheet takes index 2
					// and the old one moves to 3.
					if(createSheet)
					{
						SheetView sheetView1 = this.TargetChart.SheetView;
						index = spread.Sheets.IndexOf(sheetView1);
						SheetView sheetView2 = spread.CreateSheetView(spread.NamedStyles);
						sheetView2.SheetName = sheetName;
						spread.Sheets.Insert(index, sheetView2);
					}
					index = spread.Sheets.IndexOf(spread.Sheets[sheetName]);
					bool found = false;
					for(int i = index + 1; i < spread.Sheets.Count; i++)
					{
						if(spread.Sheets[i].SheetName.Equals(sheetName))
						{
							this.TargetChart.SheetView.Charts.Remove((SpreadChart)this.TargetChart);
							if(spread.Sheets[sheetIndex].DrawingContainer.ContainedObjects.Find(spreadChart.Name) != null)
							{
								spreadChart.Name = SpreadChartExtension.Instance.GetAvailableChartName(spread.Sheets[sheetIndex]);
							}
							// The anchor is cleared when the chart is placed directly, and the
							// chart is positioned on the new sheet without it.
							spreadChart.ChartAnchor = null;
							spread.Sheets[sheetIndex].Charts.Add((SpreadChart)this.TargetChart);
							spread.ActiveSheetIndex = sheetIndex;
							found = true;
							break;
						}
					}
					if(!found)
					{
						//The current sheet is not a duplication of sheetName. It may not exist or a different SheetView with the same name. 
						SheetView old = spread.ActiveSheet;
						bool moved = spreadChart.MoveToSheetView(sheetName, true);
						if(moved)
						{
							// The control's active sheet is refreshed when the move changed which
							// sheet is active.
							if(spread.ActiveSheet != old)
							{
								//Since we dont want to activate current sheet, but have to refresh here always due to SheetView activate are not invoked since.
								spread.RefreshActiveSheet(true);
							}
						}
					}
					// The name may have changed to avoid a clash, and Undo looks the chart up by
					// it.
					this.chartName = spreadChart.Name;
				}
			}
		}

		/// <summary>
		/// Undo restores oldModel and the last modified series, then restores the saved selection.
		/// Redo asks the chart to switch rows and columns.
		/// </summary>
		private void ApplySwitchRowColumn(bool state, bool undo)
		{
			if(TargetChart is SpreadChart)
			{
				SpreadChart spreadChart = (SpreadChart)this.TargetChart;
				SpreadChartExtension chartExtension = SpreadChartExtension.Instance;
				this.clearLabelAreas = !chartExtension.HasAutomatedLabelArea(spreadChart) && !undo;
				if(undo)
				{
					bool suspend = spreadChart.suspendRefresh;
					spreadChart.suspendRefresh = true;
					spreadChart.Model = oldModel;
					spreadChart.suspendRefresh = suspend;
					spreadChart.SetLastModifiedSeries(this.lastModifiedSeries);
				}
				else
				{
					spreadChart.SwitchRowColumn();
				}
				if(undo && this.clearLabelAreas && chartExtension.HasAutomatedLabelArea(spreadChart))
				{
					spreadChart.Model.LabelAreas.Clear();
				}
				if (undo)
				{
					this.RestoreSelection(spreadChart);
				}
			}
		}

		/// <summary>
		/// Sets the view type and asks the chart to update its view.
		/// </summary>
		private void ApplyViewType(ChartViewType viewType)
		{
			this.TargetChart.ViewType = viewType;
			this.TargetChart.UpdateView();
		}

		/// <summary>
		/// Undo restores oldModel, the selection and the old view type. It corrects the
		/// category-name data source, raises the model change, restores the last modified series,
		/// and then drops oldModel. Redo saves selection, applies newModel through
		/// ChangeChartTypeInternal, restores selection and sets the new view type.
		/// </summary>
		private void ApplyChartType(ChartModel model, bool undo)
		{
			SpreadChart spreadChart = (SpreadChart)this.TargetChart;
			if(undo)
			{
				bool suspend = spreadChart.suspendRefresh;
				bool updating = spreadChart.IsUpdating;
				spreadChart.IsUpdating = true;
				spreadChart.suspendRefresh = true;
				spreadChart.Model = oldModel;
				this.RestoreSelection(spreadChart);
				spreadChart.suspendRefresh = suspend;
				SpreadChartExtension.Instance.CorrectCategoryNamesDataSource(spreadChart);
				spreadChart.ViewType = this.oldViewType;
				spreadChart.IsUpdating = updating;
				spreadChart.OnChartModelChanged();
				spreadChart.SetLastModifiedSeries(lastModifiedSeries);
				// The next PerformUndoAction with a sender saves a fresh oldModel.
				oldModel = null;
			}
			else
			{
				SaveSelection(spreadChart);
				bool updating = spreadChart.IsUpdating;
				spreadChart.IsUpdating = true;                                                             
				spreadChart.ChangeChartTypeInternal(this.newModel, false);
				this.RestoreSelection(spreadChart);
				spreadChart.ViewType = this.newViewType;
				spreadChart.IsUpdating = updating;
				spreadChart.OnChartModelChanged();
			}
		}
		
		/// <summary>
		/// Undo restores the old model and selects the source series again by its stored index. It
		/// also clears the data source of the template's first series. Redo puts a clone of the
		/// template's first series in place of the source series.
		/// </summary>
		private void ApplySeriesChartType(ChartModel model, bool undo)
		{
			SpreadChart spreadChart = (SpreadChart)this.TargetChart;
			if(undo)
			{
				bool suspend = spreadChart.suspendRefresh;
				spreadChart.suspendRefresh = true;
				spreadChart.Model = oldModel;
				spreadChart.suspendRefresh = suspend;
				spreadChart.SetLastModifiedSeries(lastModifiedSeries);
				Series selectedSeries = spreadChart.GetSeries(this.sourceSeriesIndex);
				oldModel = null;
				SpreadChartExtension chartExtension = SpreadChartExtension.Instance;
				chartExtension.CorrectCategoryNamesDataSource(spreadChart);
				chartExtension.SetSeriesAsSelectedObject(spreadChart, selectedSeries, this.pointIndex);
				chartExtension.ClearDataSource(chartExtension.GetSeries(this.seriesModel, 0));
				spreadChart.ViewType = this.oldViewType;
			}
			else
			{
				SpreadChartExtension chartExtension = SpreadChartExtension.Instance;
				Series newSeries = this.seriesModel.PlotAreas[0].Series[0];
				Series series = newSeries is ICloneable ? (Series)((ICloneable)newSeries).Clone() : newSeries;
				spreadChart.ChangeSeriesTypeInternal(spreadChart.GetSeries(this.sourceSeriesIndex), series, false);
				if(series is PieSeries)
				{
					chartExtension.CorrectPieDetachmentsAfterChangeChartType((PieSeries)series);
				}
				object seriesContainer = chartExtension.GetSeriesContainer(this.seriesModel, newSeries);
				// GetSeriesContainer may return a parent series instead of a plot area, and is
				// then asked again for that parent's plot area. The template's plot area settings
				// are copied onto the chart's plot area that holds the new series.
				PlotArea plotArea1 = seriesContainer is PlotArea ? (PlotArea)seriesContainer : (PlotArea)chartExtension.GetSeriesContainer(this.seriesModel, (Series)seriesContainer);
				seriesContainer = chartExtension.GetSeriesContainer(spreadChart.Model, series);
				PlotArea plotArea2 = seriesContainer is PlotArea ? (PlotArea)seriesContainer : (PlotArea)chartExtension.GetSeriesContainer(spreadChart.Model, (Series)seriesContainer);
				chartExtension.CopyPlotArea(plotArea2, plotArea1);
				if(series is ICompositeSeries)
				{
					// For a composite series the first inner series is the one selected.
					series = ((ICompositeSeries)series).Series[0];
				}
				SpreadChartExtension.Instance.SetSeriesAsSelectedObject(spreadChart, series, this.pointIndex);
				spreadChart.SetLastModifiedSeries(newSeries);
				spreadChart.ViewType = this.newViewType;
			}
		}
		#endregion

		#region UndoRedoActionRedoable members

		/// <summary>
		/// Returns the display text for the action. For MoveResize, a change of position at the
		/// same width and height gives "Move Object", and any size change gives "Resize Object".
		/// Types with no case return an empty string.
		/// </summary>
		public override string ToString()
		{
			switch(this.actionType)
			{
				case ActionType.DataIndicator:
				case ActionType.SelectData:
				case ActionType.ChartModel:
					return "Edit Data Source";
					
				case ActionType.ChartType:
					return "Change Chart Type";

				case ActionType.SeriesChartType:
					return "Change Series Chart Type";

				case ActionType.ChartViewType:
					return "Change Chart View Type";

				case ActionType.SwitchRowColumn:
					return "Switch Row and Column";

				case ActionType.MoveChart:
					return "Move Chart";

				case ActionType.MoveResize:
					if(oldBounds.Width == newBounds.Width && oldBounds.Height == newBounds.Height)
						return "Move Object";
					return "Resize Object";

				case ActionType.CopyMoveResize:
					return "Duplicate";
					
				case ActionType.PasteChartToChart:
					return "Chart Action";

				case ActionType.ChartDesigner:
					return "Change Chart";
				
				case ActionType.None:
					return "None";
			}
			return string.Empty;
		}
		#endregion
	}
}
