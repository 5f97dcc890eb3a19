/*
 * Records one chart edit for the spreadsheet undo manager and replays it in either direction. Each
 * constructor sets actionType and only the fields that kind of edit uses. When PerformUndoAction
 * gets a sender, it first calls SaveUndoState to capture the prior state, usually by keeping the
 * chart's current model and giving the chart a deep clone to edit; it then applies the new state
 * through one of the Apply helpers. Undo calls the same helpers with undo set to true to put the
 * saved state back. The chart is held by name and sheet view and is looked up again whenever the
 * cached object is cleared or detached. Both directions end by redrawing the chart and rebuilding
 * its selection indicator when it is selected.
 */
namespace FarPoint.Win.Spread.Chart
{
    using FarPoint.Win.Chart;
    using FarPoint.Win.Spread;
    using System;

    public class SpreadChartUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction
    {
        /// <summary>
        /// Copy of the chart's anchor, taken when a MoveChart action is built; undo reapplies it
        /// after the chart returns to its old sheet.
        /// </summary>
        private CellAnchor movedChartAnchor;
        /// <summary>
        /// Chart object last resolved by TargetChart; setting it to null forces the next access to
        /// look the chart up again by chartName in chartSheetView.
        /// </summary>
        private ChartShape cachedChart;
        private string chartName;
        private SheetView chartSheetView;
        /// <summary>
        /// Windowless element that was active before a CopyMoveResize redo made the copy active;
        /// undo reactivates it and then clears this field.
        /// </summary>
        private ElementWindowless previousActiveObject;
        /// <summary>
        /// View types applied on redo and undo. newViewType is set only by constructors that take a
        /// view type, or to chart.ViewType by the two-argument ChartType constructor; oldViewType
        /// is captured in SaveUndoState.
        /// </summary>
        private FarPoint.Win.Chart.ChartViewType newViewType;
        private FarPoint.Win.Chart.ChartViewType oldViewType;
        private bool redoRowMajor;
        private bool undoRowMajor;
        private string newSheetName;
        private string oldSheetName;
        /// <summary>
        /// For MoveChart, the chart's name before the move; for CopyMoveResize, the name the copy
        /// carries after it is added, which Undo uses to find and remove it.
        /// </summary>
        private string savedChartName;
        /// <summary>
        /// Positions in the owner's Sheets collection; a chart is placed by these indexes instead
        /// of by sheet name when a later sheet has the same name as the target sheet.
        /// </summary>
        private int newSheetIndex;
        private int oldSheetIndex;
        /// <summary>
        /// When true, redo inserts a new sheet named newSheetName before the chart's current sheet,
        /// and undo removes the sheet the chart was moved to.
        /// </summary>
        private bool createNewSheet;
        private System.Drawing.Rectangle newBounds;
        private System.Drawing.Rectangle oldBounds;
        /// <summary>
        /// Anchor applied on MoveResize redo. Nothing in this class assigns it; when it is null,
        /// ApplyBounds leaves the chart's current anchor in place.
        /// </summary>
        internal CellAnchor savedState;
        /// <summary>
        /// Clone of the anchor before a MoveResize, or null if the chart had none, in which case
        /// undo keeps whatever anchor the chart has.
        /// </summary>
        private CellAnchor oldAnchor;
        /// <summary>
        /// Selects which fields are meaningful and which branch of SaveUndoState,
        /// PerformUndoAction, Undo and ToString runs.
        /// </summary>
        private ActionType actionType;
        private SheetView targetSheetView;
        /// <summary>
        /// For SeriesChartType, a template model whose first series in its first plot area supplies
        /// the replacement series.
        /// </summary>
        private FarPoint.Win.Chart.ChartModel targetSeriesModel;
        /// <summary>
        /// newModel is applied on redo and oldModel holds the state undo restores. For most
        /// model-changing kinds, oldModel is the chart's previous model object and the chart
        /// continues on a deep clone; for ChartDesigner, oldModel is itself the clone.
        /// </summary>
        private FarPoint.Win.Chart.ChartModel newModel;
        private FarPoint.Win.Chart.ChartModel oldModel;
        /// <summary>
        /// Data settings for ChartModel and PasteChartToChart. newDataSetting is a copy made in the
        /// constructor; oldDataSetting is the chart's DataSetting reference, read in SaveUndoState.
        /// </summary>
        private ChartDataSetting newDataSetting;
        private ChartDataSetting oldDataSetting;
        /// <summary>
        /// Snapshot of the chart's LastModifiedSeries before the change, handed back through
        /// SetLastModifiedSeries on undo of ChartType, SeriesChartType and SwitchRowColumn.
        /// </summary>
        private FarPoint.Win.Chart.Series lastModifiedSeries;
        private bool clearLabelAreasOnUndo;
        /// <summary>
        /// Ranges used to regenerate the chart for DataIndicator. When the caller supplies category
        /// or series-name ranges, the constructor requires them to be on the data range's sheet
        /// view.
        /// </summary>
        private SheetCellRange categoryRange;
        private SheetCellRange seriesNameRange;
        private SheetCellRange dataRange;
        /// <summary>
        /// Position of the selected chart element, stored as indexes into the model so the
        /// selection can be carried across a model swap. -1 means nothing of that kind is selected;
        /// SaveSelection sets at most one of the series, label, legend and plot indexes.
        /// </summary>
        private int selectedSeriesIndex = -1;
        private int selectedPointIndex = -1;
        private int selectedLegendAreaIndex = -1;
        private int selectedLabelAreaIndex = -1;
        private int selectedPlotAreaIndex = -1;
        /// <summary>
        /// Index of the series being retyped in a SeriesChartType action. It is resolved once at
        /// construction and used to find the series in whichever model the chart holds.
        /// </summary>
        private int sourceSeriesIndex = -1;

        /// <summary>
        /// Resolves the chart this action targets. The getter returns the cached object while it is
        /// still attached to a sheet view, and otherwise looks it up by name in the sheet view
        /// recorded by the setter. The setter dereferences value, so null is not accepted; it
        /// stores only the name and sheet view and drops the cache.
        /// </summary>
        private ChartShape TargetChart
        {
            get
            {
                if (this.cachedChart == null || this.cachedChart.SheetView == null)
                {
                    this.cachedChart = this.chartSheetView.Charts[this.chartName];
                }
                return this.cachedChart;
            }
            set
            {
                this.cachedChart = null;
                this.chartName = value.Name;
                this.chartSheetView = value.SheetView;
            }
        }

        /// <summary>
        /// Stores the series that undo hands back to the chart. A cloneable series is stored as its
        /// Clone() result; any other series is stored by reference.
        /// </summary>
        private void SaveLastModifiedSeries(FarPoint.Win.Chart.Series series)
        {
            if (series is ICloneable)
            {
                this.lastModifiedSeries = (FarPoint.Win.Chart.Series)((ICloneable)series).Clone();
                return;
            }
            this.lastModifiedSeries = series;
        }

        /// <summary>
        /// Sets the series and point indexes used by RestoreSelection. SaveSelection resets both to
        /// -1 first, so these values are replaced whenever SaveUndoState runs a branch that calls
        /// SaveSelection.
        /// </summary>
        internal void SetSelectionIndices(int seriesIndex, int pointIndex)
        {
            this.selectedSeriesIndex = seriesIndex;
            this.selectedPointIndex = pointIndex;
        }

        /// <summary>
        /// ChartType action that keeps the chart's current view type as the view type to apply on
        /// redo.
        /// </summary>
        public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.ChartModel targetModel) : this(chart, targetModel, chart.ViewType) { }

        /// <summary>
        /// ChartType action. Redo passes targetModel to ChangeChartTypeInternal and sets viewType;
        /// the previous model and view type are captured later by SaveUndoState.
        /// </summary>
        public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.ChartModel targetModel, FarPoint.Win.Chart.ChartViewType viewType)
        {
            this.newModel = targetModel;
            this.actionType = ActionType.ChartType;
            this.newViewType = viewType;
            this.TargetChart = chart;
            this.Enabled = true;
        }

        /// <summary>
        /// SeriesChartType action that retypes one series, using the first series of
        /// targetSeriesModel as the template. The source series is stored as its index in the
        /// chart, not as an object reference.
        /// </summary>
        public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.Series sourceSeries, FarPoint.Win.Chart.ChartModel targetSeriesModel, FarPoint.Win.Chart.ChartViewType viewType)
        {
            this.TargetChart = chart;
            this.sourceSeriesIndex = chart.GetSeriesIndexInternal(sourceSeries);
            this.targetSeriesModel = targetSeriesModel;
            this.newViewType = viewType;
            this.actionType = ActionType.SeriesChartType;
            this.Enabled = true;
        }

        /// <summary>
        /// DataIndicator action that regenerates the chart from cell ranges. Category and
        /// series-name ranges, when given, must be on the data range's sheet view, or
        /// ArgumentException is thrown; data itself must not be null. When both are null, they are
        /// detected from the data range.
        /// </summary>
        public SpreadChartUndoAction(SpreadChart chart, SheetCellRange category, SheetCellRange seriesName, SheetCellRange data)
        {
            if ((category != null) && (category.SheetView != data.SheetView))
            {
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.CategoryAndDataRefMismatch"));
            }
            if ((seriesName != null) && (seriesName.SheetView != data.SheetView))
            {
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.SeriesNameAndDataRefMismatch"));
            }
            this.TargetChart = chart;
            this.categoryRange = category;
            this.seriesNameRange = seriesName;
            this.dataRange = data;
            // Detection path: a multi-cell data range is split into series-name, category and data
            // parts, while a single cell becomes the data range alone, with no name or category.
            if ((this.categoryRange == null) && (this.seriesNameRange == null))
            {
                SpreadChartExtension instance = SpreadChartExtension.Instance;
                FarPoint.Win.Spread.Model.CellRange range = null;
                FarPoint.Win.Spread.Model.CellRange range2 = null;
                FarPoint.Win.Spread.Model.CellRange range3 = null;
                bool flag = false;
                if ((data.RowCount > 1) || (data.ColumnCount > 1))
                {
                    // A temporary indicator adapter yields the chart's current data ranges
                    // combined into one. The indicator exists only for this comparison and is
                    // destroyed right after.
                    ChartIndicatorAdapter adapter = new(chart);
                    adapter.CreateIndicator();
                    SheetCellRange range4 = adapter.CombineData();
                    adapter.DestoryIndicator();
                    // The requested range matches the one the chart already uses. The action
                    // becomes None and Enabled is left unset, so SaveUndoState returns false and
                    // PerformUndoAction applies nothing.
                    if (range4 == data)
                    {
                        this.actionType = ActionType.None;
                        return;
                    }
                    // Detection uses the type of the chart's last modified series; its bool result
                    // is compared with the chart's swap status below.
                    flag = instance.DetectRangesForIndicator(this.dataRange.SheetView, this.dataRange.Row, this.dataRange.Column, this.dataRange.RowCount, this.dataRange.ColumnCount, ((SpreadChart)this.TargetChart).LastModifiedSeries.GetType(), out range, out range2, out range3);
                }
                else
                {
                    range3 = data;
                }
                // When the chart's row/column swap status differs from the detection result, the
                // detected series-name and category ranges trade places. Example: a single-cell
                // data range leaves flag false and both ranges null, so a swap there changes
                // nothing.
                if (instance.GetSwapRowColumnStatus(chart) != flag)
                {
                    FarPoint.Win.Spread.Model.CellRange range5 = range;
                    range = range2;
                    range2 = range5;
                }
                // Detected ranges are model CellRange objects, and each is rewrapped as a
                // SheetCellRange on the data range's sheet view. A detected null leaves the field
                // as it was: null for name and category, and the caller's range for data.
                if (range != null)
                {
                    this.seriesNameRange = new SheetCellRange(this.dataRange.SheetView, range.Row, range.Column, range.RowCount, range.ColumnCount);
                }
                if (range2 != null)
                {
                    this.categoryRange = new SheetCellRange(this.dataRange.SheetView, range2.Row, range2.Column, range2.RowCount, range2.ColumnCount);
                }
                if (range3 != null)
                {
                    this.dataRange = new SheetCellRange(this.dataRange.SheetView, range3.Row, range3.Column, range3.RowCount, range3.ColumnCount);
                }
            }
            // Reached both when the caller gave ranges and after detection; only the
            // unchanged-data case above leaves the type as None.
            this.actionType = ActionType.DataIndicator;
            this.Enabled = true;
        }

        /// <summary>
        /// Generic action carrying a replacement model. For PasteChartToChart, the stored model is
        /// the result of CloneDeeplyChartModel against this chart; every other type stores the
        /// reference passed in.
        /// </summary>
        public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.ChartModel newModel, ActionType actionType)
        {
            this.TargetChart = chart;
            if (actionType == ActionType.PasteChartToChart)
            {
                this.newModel = SpreadChartExtension.Instance.CloneDeeplyChartModel(newModel, chart);
            }
            else
            {
                this.newModel = newModel;
            }
            this.actionType = actionType;
            this.Enabled = true;
        }

        public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.ChartModel newModel, FarPoint.Win.Chart.ChartViewType viewType, ActionType actionType) : this(chart, newModel, actionType)
        {
            this.newViewType = viewType;
            this.Enabled = true;
        }

        /// <summary>
        /// Adds a data setting to the generic action. The three setting values are copied into a
        /// new ChartDataSetting, so the stored setting is a separate object from the caller's; null
        /// stays null.
        /// </summary>
        public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.ChartModel newModel, ChartDataSetting newDataSetting, ActionType actionType) : this(chart, newModel, actionType)
        {
            this.newDataSetting = (newDataSetting == null) ? null : new ChartDataSetting(newDataSetting.EmptyValueStyle, newDataSetting.ShowHiddenData, newDataSetting.NotANumberAsZero);
            this.Enabled = true;
        }

        /// <summary>
        /// ChartViewType action; only the view type changes, so no model is saved.
        /// </summary>
        public SpreadChartUndoAction(SpreadChart chart, FarPoint.Win.Chart.ChartViewType chartViewType)
        {
            this.TargetChart = chart;
            this.newViewType = chartViewType;
            this.actionType = ActionType.ChartViewType;
            this.Enabled = true;
        }

        /// <summary>
        /// Only SwitchRowColumn is accepted. Any other type yields a None action with no chart
        /// recorded and Enabled left unset.
        /// </summary>
        public SpreadChartUndoAction(SpreadChart chart, ActionType actionType)
        {
            if (actionType == ActionType.SwitchRowColumn)
            {
                this.TargetChart = chart;
                this.actionType = actionType;
                this.Enabled = true;
            }
            else
            {
                this.actionType = ActionType.None;
            }
        }

        /// <summary>
        /// MoveChart action that moves the chart to the sheet named newSheetName, which can be
        /// created first. The current sheet's name and position, the chart's name and a clone of
        /// its anchor are captured here, while the chart still sits on its original sheet.
        /// </summary>
        public SpreadChartUndoAction(SpreadChart chart, string newSheetName, int newSheetIndex, bool createNew)
        {
            this.TargetChart = chart;
            this.newSheetName = newSheetName;
            this.newSheetIndex = newSheetIndex;
            this.createNewSheet = createNew;
            this.actionType = ActionType.MoveChart;
            SheetView sheetView = chart.SheetView;
            this.oldSheetName = sheetView.SheetName;
            this.oldSheetIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
            this.savedChartName = chart.Name;
            this.movedChartAnchor = (chart.Anchor == null) ? null : chart.Anchor.Clone();
            this.Enabled = true;
        }

        /// <summary>
        /// MoveResize action on any ChartShape; the old rectangle and anchor are read in
        /// SaveUndoState.
        /// </summary>
        public SpreadChartUndoAction(ChartShape chart, System.Drawing.Rectangle newBounds)
        {
            this.TargetChart = chart;
            this.newBounds = newBounds;
            this.actionType = ActionType.MoveResize;
            this.Enabled = true;
        }

        /// <summary>
        /// CopyMoveResize action: redo adds a clone of chart to sheetView with newBounds, and undo
        /// removes that clone. It chains to the MoveResize constructor and then overrides the
        /// action type.
        /// </summary>
        public SpreadChartUndoAction(SheetView sheetView, SpreadChart chart, System.Drawing.Rectangle newBounds) : this(chart, newBounds)
        {
            this.actionType = ActionType.CopyMoveResize;
            this.targetSheetView = sheetView;
            this.TargetChart = chart;
            this.Enabled = true;
        }

        /// <summary>
        /// Captures the state Undo needs just before the change is applied; PerformUndoAction calls
        /// it only when a sender is given. It returns false only for None, which stops the change
        /// from being applied. chart is null when the target isn't a SpreadChart, so branches that
        /// call SaveSelection or read chart members need a SpreadChart.
        /// </summary>
        protected override bool SaveUndoState()
        {
            SpreadChart chart = null;
            if (this.TargetChart is SpreadChart)
            {
                chart = (SpreadChart)this.TargetChart;
            }
            switch (this.actionType)
            {
                // The chart's current model becomes oldModel, and the chart is given a deep clone,
                // so the change that follows happens on the clone. The selection is saved as
                // indexes before the swap and reapplied to the clone after it. Model events stay
                // suppressed during the swap and then revert to their previous value.
                case ActionType.DataIndicator:
                    this.oldModel = this.TargetChart.Model;
                    this.SaveSelection(chart);
                    bool a2 = this.TargetChart.suppressModelEvents;
                    this.TargetChart.suppressModelEvents = true;
                    this.TargetChart.Model = SpreadChartExtension.Instance.CloneDeeplyChartModel(this.TargetChart.Model, chart);
                    this.RestoreSelection(chart);
                    this.TargetChart.suppressModelEvents = a2;
                    return true;

                // Same model swap as DataIndicator, plus the last modified series and the view
                // type needed to restore the previous chart type.
                case ActionType.ChartType:
                    this.oldModel = this.TargetChart.Model;
                    this.SaveSelection(chart);
                    a2 = this.TargetChart.suppressModelEvents;
                    this.TargetChart.suppressModelEvents = true;
                    this.TargetChart.Model = SpreadChartExtension.Instance.CloneDeeplyChartModel(this.TargetChart.Model, chart);
                    this.RestoreSelection(chart);
                    this.TargetChart.suppressModelEvents = a2;
                    this.SaveLastModifiedSeries(chart.LastModifiedSeries);
                    this.oldViewType = chart.ViewType;
                    return true;

                // Same capture as ChartType; the series index was fixed at construction.
                case ActionType.SeriesChartType:
                    this.oldModel = this.TargetChart.Model;
                    this.SaveSelection(chart);
                    a2 = this.TargetChart.suppressModelEvents;
                    this.TargetChart.suppressModelEvents = true;
                    this.TargetChart.Model = SpreadChartExtension.Instance.CloneDeeplyChartModel(this.TargetChart.Model, chart);
                    this.RestoreSelection(chart);
                    this.TargetChart.suppressModelEvents = a2;
                    this.SaveLastModifiedSeries(chart.LastModifiedSeries);
                    this.oldViewType = chart.ViewType;
                    return true;

                // Only the view type changes, so nothing else is captured.
                case ActionType.ChartViewType:
                    this.oldViewType = this.TargetChart.ViewType;
                    return true;

                case ActionType.SwitchRowColumn:
                    if (chart.SelectedObject is FarPoint.Win.Chart.SeriesInfo)
                    {
                        FarPoint.Win.Chart.SeriesInfo info = (FarPoint.Win.Chart.SeriesInfo)chart.SelectedObject;
                        this.selectedSeriesIndex = chart.GetSeriesIndexInternal(info.Series);
                        this.selectedPointIndex = info.PointIndex;
                    }
                    // Same model swap and last-modified-series capture as ChartType, but the view
                    // type is not recorded.
                    this.oldModel = this.TargetChart.Model;
                    this.SaveSelection(chart);
                    a2 = this.TargetChart.suppressModelEvents;
                    this.TargetChart.suppressModelEvents = true;
                    this.TargetChart.Model = SpreadChartExtension.Instance.CloneDeeplyChartModel(this.TargetChart.Model, chart);
                    this.RestoreSelection(chart);
                    this.TargetChart.suppressModelEvents = a2;
                    this.SaveLastModifiedSeries(chart.LastModifiedSeries);
                    break;

                // Keeps the current rectangle and a clone of the anchor, or null when the chart
                // has none.
                case ActionType.MoveResize:
                    this.oldBounds = this.TargetChart.Rectangle;
                    this.oldAnchor = (this.TargetChart.Anchor != null) ? this.TargetChart.Anchor.Clone() : null;
                    return true;

                // No clone is made here, because redo assigns newModel as the chart's whole model;
                // the current model object and DataSetting reference are kept as they are for
                // undo.
                case ActionType.ChartModel:
                    this.oldModel = this.TargetChart.Model;
                    this.SaveSelection(chart);
                    this.oldDataSetting = ((SpreadChart)this.TargetChart).DataSetting;
                    return true;

                // Unlike the other branches, the snapshot itself is the deep clone and the chart
                // keeps its current model. The view type is saved with it.
                case ActionType.ChartDesigner:
                    a2 = this.TargetChart.suppressModelEvents;
                    this.TargetChart.suppressModelEvents = true;
                    this.oldModel = SpreadChartExtension.Instance.CloneDeeplyChartModel(this.TargetChart.Model, chart);
                    this.TargetChart.suppressModelEvents = a2;
                    this.oldViewType = this.TargetChart.ViewType;
                    return true;

                // Saves the view type and data setting and swaps in a deep clone, as in the other
                // model branches. The pasted series are then merged into the clone, while oldModel
                // keeps the pre-paste model.
                case ActionType.PasteChartToChart:
                    this.oldViewType = this.TargetChart.ViewType;
                    this.oldModel = this.TargetChart.Model;
                    this.SaveSelection(chart);
                    a2 = this.TargetChart.suppressModelEvents;
                    this.TargetChart.suppressModelEvents = true;
                    this.TargetChart.Model = SpreadChartExtension.Instance.CloneDeeplyChartModel(this.TargetChart.Model, chart);
                    this.RestoreSelection(chart);
                    this.TargetChart.suppressModelEvents = a2;
                    this.oldDataSetting = chart.DataSetting;
                    return true;

                // Nothing to record, so PerformUndoAction applies nothing.
                case ActionType.None:
                    return false;
            }
            // SwitchRowColumn breaks to here. SelectData, MoveChart and CopyMoveResize have no
            // branch because their prior state comes from the constructor or is not needed.
            return true;
        }

        /// <summary>
        /// Records the selected chart object as indexes into the current model. All five selection
        /// indexes are reset first, so only the matching kind is set; a selected object of any
        /// other type leaves them all at -1.
        /// </summary>
        private void SaveSelection(SpreadChart chart)
        {
            this.selectedSeriesIndex = this.selectedPointIndex = this.selectedLabelAreaIndex = this.selectedLegendAreaIndex = this.selectedPlotAreaIndex = -1;
            if (chart.SelectedObject is FarPoint.Win.Chart.SeriesInfo)
            {
                FarPoint.Win.Chart.SeriesInfo info = (FarPoint.Win.Chart.SeriesInfo)chart.SelectedObject;
                this.selectedSeriesIndex = chart.GetSeriesIndexInternal(info.Series);
                this.selectedPointIndex = info.PointIndex;
            }
            else if (chart.SelectedObject is FarPoint.Win.Chart.LabelArea)
            {
                this.selectedLabelAreaIndex = chart.Model.LabelAreas.IndexOf((FarPoint.Win.Chart.LabelArea)chart.SelectedObject);
            }
            else if (chart.SelectedObject is FarPoint.Win.Chart.LegendArea)
            {
                this.selectedLegendAreaIndex = chart.Model.LegendAreas.IndexOf((FarPoint.Win.Chart.LegendArea)chart.SelectedObject);
            }
            else if (chart.SelectedObject is FarPoint.Win.Chart.PlotArea)
            {
                this.selectedPlotAreaIndex = chart.Model.PlotAreas.IndexOf((FarPoint.Win.Chart.PlotArea)chart.SelectedObject);
            }
        }

        /// <summary>
        /// Reselects, in the model the chart now holds, the element recorded by SaveSelection. It
        /// uses the first index that isn't -1, checked in the order series, label area, legend
        /// area, plot area. That model needs at least as many elements of that kind as the recorded
        /// index implies.
        /// </summary>
        private void RestoreSelection(SpreadChart chart)
        {
            if (this.selectedSeriesIndex != -1)
            {
                FarPoint.Win.Chart.Series series = chart.GetSeries(this.selectedSeriesIndex);
                SpreadChartExtension.Instance.SetSeriesAsSelectedObject(chart, series, this.selectedPointIndex);
            }
            else if (this.selectedLabelAreaIndex != -1)
            {
                chart.SelectedObject = chart.Model.LabelAreas[this.selectedLabelAreaIndex];
            }
            else if (this.selectedLegendAreaIndex != -1)
            {
                chart.SelectedObject = chart.Model.LegendAreas[this.selectedLegendAreaIndex];
            }
            else if (this.selectedPlotAreaIndex != -1)
            {
                chart.SelectedObject = chart.Model.PlotAreas[this.selectedPlotAreaIndex];
            }
        }

        /// <summary>
        /// Restores the recorded state by calling the helper for the action type with undo set to
        /// true, then redraws the chart and rebuilds its indicator. It returns false only when no
        /// target chart resolves.
        /// </summary>
        public override bool Undo(object sender)
        {
            if (this.actionType == ActionType.MoveChart)
            {
                // The chart now sits on the destination sheet, so it is looked up there by
                // newSheetName and chartName; sender must be a SpreadView.
                this.cachedChart = ((SpreadView)sender).Owner.Sheets[this.newSheetName].Charts[this.chartName];
            }
            else if (this.actionType == ActionType.ChartType)
            {
                // Forces the getter to resolve the chart by name again before the old model is
                // restored.
                this.cachedChart = null;
            }
            if (this.TargetChart is not null)
            {
                SpreadChart chart = (SpreadChart)this.TargetChart;
                switch (this.actionType)
                {
                    case ActionType.DataIndicator:
                        this.ApplyDataIndicator(this.categoryRange, this.seriesNameRange, this.dataRange, true);
                        break;

                    case ActionType.ChartType:
                        this.ApplyChartType(this.oldModel, true);
                        break;

                    case ActionType.SeriesChartType:
                        this.ApplySeriesChartType(this.targetSeriesModel, true);
                        break;

                    case ActionType.ChartViewType:
                        this.ApplyViewType(this.oldViewType);
                        break;

                    case ActionType.SwitchRowColumn:
                        this.ApplySwitchRowColumn(this.undoRowMajor, true);
                        break;

                    case ActionType.MoveChart:
                        this.ApplyMoveChart(this.oldSheetName, this.oldSheetIndex, this.createNewSheet, true);
                        break;

                    case ActionType.MoveResize:
                        {
                            // Restores the rectangle and, if one was saved, the anchor. The old
                            // area is invalidated one pixel larger on each side; for example,
                            // (10,10,100,50) becomes (9,9,102,52).
                            this.ApplyBounds(this.oldBounds, this.oldAnchor);
                            System.Drawing.Rectangle z = this.oldBounds;
                            z.Inflate(1, 1);
                            chart.InvalidateRectangle(z);
                            break;
                        }
                    case ActionType.CopyMoveResize:
                        // The copy is found by the name recorded on redo and removed from the
                        // target sheet.
                        chart = this.targetSheetView.Charts[this.savedChartName];
                        this.ApplyCopy(this.targetSheetView, chart, this.newBounds, true);
                        break;

                    case ActionType.ChartModel:
                        {
                            // Events and updates are held off while both the model and the data
                            // setting are swapped back; both flags are restored before a single
                            // RefreshChart.
                            bool flag = chart.suppressModelEvents;
                            chart.suppressModelEvents = true;
                            bool l = chart.isUpdateSuspended;
                            chart.isUpdateSuspended = true;
                            chart.Model = this.oldModel;
                            chart.DataSetting = this.oldDataSetting;
                            chart.isUpdateSuspended = l;
                            chart.suppressModelEvents = flag;
                            chart.RefreshChart();
                            break;
                        }
                    case ActionType.ChartDesigner:
                        this.ApplyChartDesigner(true);
                        break;

                    case ActionType.PasteChartToChart:
                        {
                            bool a2 = this.TargetChart.suppressModelEvents;
                            this.TargetChart.suppressModelEvents = true;
                            // model is the merged, pasted model. Once the old model is back in
                            // place, the series are detached from the pasted model, and then the
                            // old data setting and the indicator ranges are restored.
                            FarPoint.Win.Chart.ChartModel model = this.TargetChart.Model;
                            this.TargetChart.ViewType = this.oldViewType;
                            bool l = chart.isUpdateSuspended;
                            chart.isUpdateSuspended = true;
                            this.TargetChart.Model = this.oldModel;
                            chart.isUpdateSuspended = l;
                            SpreadChartExtension.Instance.DetachSeriesFromChartModel(model);
                            chart.DataSetting = this.oldDataSetting;
                            this.RefreshChartIndicator();
                            this.TargetChart.suppressModelEvents = a2;
                            this.TargetChart.RefreshChart();
                            break;
                        }
                }
                chart.InvalidateChartView();
                RalraNo parent = (RalraNo)chart.Parent;
                if (parent is not null)
                {
                    // A selected chart gets its indicator rebuilt against the restored model;
                    // otherwise InvalidateChartView is called.
                    if (chart.IsChartObjectSelected())
                    {
                        parent.ActiveView.HideChartIndicator();
                        parent.ActiveView.ShowChartIndicator(chart);
                    }
                    else
                    {
                        chart.InvalidateChartView();
                    }
                }
                // Clears the cache again so the next access looks the chart up by name.
                if (this.actionType == ActionType.ChartType)
                {
                    this.cachedChart = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebinds the chart's cell ranges to sheet views on its owning spread. If this chart is
        /// that spread's active windowless element, it also redraws the selection indicator. It
        /// does nothing when the chart has no parent.
        /// </summary>
        private void RefreshChartIndicator()
        {
            SpreadChart chart = (SpreadChart)this.TargetChart;
            RalraNo spread = (RalraNo)chart.Parent;
            if (spread is not null)
            {
                SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(chart, spread);
                if (spread.windowlessElement == chart)
                {
                    spread.ActiveView.HideChartIndicator();
                    spread.ActiveView.ShowChartIndicator(chart);
                }
            }
        }

        /// <summary>
        /// Applies the recorded change, both the first time and on redo. With a non-null sender,
        /// SaveUndoState runs first and a false result cancels the change; with a null sender, the
        /// change is applied without capturing the prior state. Returns true when the change was
        /// applied.
        /// </summary>
        public override bool PerformUndoAction(object sender)
        {
            if (this.actionType == ActionType.ChartType)
            {
                this.cachedChart = null;
            }
            bool flag = (this.TargetChart is not null);
            if (sender is not null)
            {
                flag &= this.SaveUndoState();
            }
            if (flag)
            {
                SpreadView spreadView = null;
                SpreadChart chart;
                // Chart range highlights are invalidated for every type except ChartViewType. This
                // goes through the parent's active view when sender isn't a SpreadView, and
                // through sender only while its undo manager is redoing. spreadView stays null
                // when sender isn't a SpreadView and the parent isn't a RalraNo; MoveChart and
                // ChartModel below read it, so they need one of the two.
                if (this.actionType != ActionType.ChartViewType)
                {
                    if (sender is not SpreadView)
                    {
                        if (this.TargetChart.Parent is RalraNo)
                        {
                            spreadView = ((RalraNo)this.TargetChart.Parent).ActiveView;
                            spreadView.InvalidateChartRanges(true, true, true);
                        }
                    }
                    else
                    {
                        spreadView = (SpreadView)sender;
                        if (spreadView.UndoManager.IsRedoAction)
                        {
                            spreadView.InvalidateChartRanges(true, true, true);
                        }
                    }
                }
                chart = (SpreadChart)this.TargetChart;
                // Model events are suppressed for the whole switch, and the value read here is put
                // back after RefreshChart.
                bool modifiedFlag = this.TargetChart.suppressModelEvents;
                this.TargetChart.suppressModelEvents = true;
                switch (this.actionType)
                {
                    case ActionType.DataIndicator:
                        this.ApplyDataIndicator(this.categoryRange, this.seriesNameRange, this.dataRange, false);
                        break;

                    case ActionType.ChartType:
                        this.ApplyChartType(this.newModel, false);
                        break;

                    case ActionType.SeriesChartType:
                        this.ApplySeriesChartType(this.targetSeriesModel, false);
                        break;

                    case ActionType.ChartViewType:
                        this.ApplyViewType(this.newViewType);
                        break;

                    case ActionType.SwitchRowColumn:
                        this.ApplySwitchRowColumn(this.redoRowMajor, false);
                        break;

                    // SelectData applies nothing here beyond a redraw.
                    case ActionType.SelectData:
                        this.TargetChart.InvalidateChartView();
                        break;

                    case ActionType.MoveChart:
                        // The chart is still on its original sheet, so it is looked up there by
                        // savedChartName before moving.
                        this.cachedChart = spreadView.Owner.Sheets[this.oldSheetName].Charts[this.savedChartName];
                        this.ApplyMoveChart(this.newSheetName, this.newSheetIndex, this.createNewSheet, false);
                        break;

                    case ActionType.MoveResize:
                        {
                            this.ApplyBounds(this.newBounds, this.savedState);
                            System.Drawing.Rectangle z = this.newBounds;
                            z.Inflate(1, 1);
                            this.TargetChart.InvalidateRectangle(z);
                            break;
                        }
                    case ActionType.CopyMoveResize:
                        {
                            // Chart events on the owning spread are suppressed while the clone is
                            // made and added, and the previous setting is restored afterwards. A
                            // sheet view without a spread owner skips both steps.
                            RalraNo ralraNo = (RalraNo)this.targetSheetView?.DrawingContainer?.Parent;
                            bool suppressChartEvents = ralraNo != null && ralraNo.SuppressChartEvents;
                            if (ralraNo != null)
                                ralraNo.SuppressChartEvents = true;
                            // Each redo adds a fresh clone named DYNAMICNAME. The name the clone
                            // carries once added is kept in savedChartName so Undo can find it.
                            SpreadChart chartClone = (SpreadChart)this.TargetChart.Clone();
                            chartClone.Name = ElementWindowless.DYNAMICNAME;
                            this.ApplyCopy(this.targetSheetView, chartClone, this.newBounds, false);
                            this.savedChartName = chartClone.Name;
                            if (ralraNo != null)
                                ralraNo.SuppressChartEvents = suppressChartEvents;
                            break;
                        }
                    case ActionType.ChartModel:
                        {
                            var spreadChartExtension = SpreadChartExtension.Instance;
                            // Read before the model is replaced: if the chart had an automated
                            // label area and the new model has no series, the new model's label
                            // areas are cleared.
                            bool flag2 = spreadChartExtension.HasAutomatedLabelArea((SpreadChart)this.TargetChart);
                            this.TargetChart.Model = this.newModel;
                            if (flag2 && (SpreadChartExtension.Instance.GetSeriesCount(((SpreadChart)this.TargetChart).Model) == 0))
                            {
                                this.TargetChart.Model.LabelAreas.Clear();
                            }
                            chart.DataSetting = this.newDataSetting;
                            // The recorded series is reselected only when this chart is the
                            // owner's active windowless element.
                            if ((spreadView.Owner.windowlessElement == this.TargetChart) && (this.selectedSeriesIndex != -1))
                            {
                                spreadChartExtension.SetSeriesAsSelectedObject(chart, chart.GetSeries(this.selectedSeriesIndex), this.selectedPointIndex);
                            }
                            RalraNo ralraNo2 = (RalraNo)this.TargetChart.Parent;
                            if (ralraNo2 is not null)
                            {
                                // The owning spread is notified that the chart's data state
                                // changed.
                                var args = new GrapeCity.Spreadsheet.UI.ChartStateEventArgs { Data = true };
                                ralraNo2.NotifyUIState(args);
                            }
                            break;
                        }

                    case ActionType.ChartDesigner:
                        this.ApplyChartDesigner(false);
                        break;

                    case ActionType.PasteChartToChart:
                        {
                            var spreadChartExtension = SpreadChartExtension.Instance;
                            // Read before merging; below it decides whether a default label area
                            // is created.
                            var hasAutomatedLabelArea = spreadChartExtension.HasAutomatedLabelArea(chart);
                            // MergeModel returns true when the pasted model has a surface series,
                            // which switches the chart to the 3D view.
                            if (this.MergeModel(this.TargetChart.Model, this.newModel))
                            {
                                this.TargetChart.ViewType = FarPoint.Win.Chart.ChartViewType.View3D;
                            }
                            // The stored setting is copied again before being applied, so the
                            // chart never holds the action's own instance.
                            var dataSetting = this.newDataSetting;
                            if (dataSetting != null)
                            {
                                chart.SetDataSettingInternal(new ChartDataSetting(dataSetting.EmptyValueStyle, dataSetting.ShowHiddenData, dataSetting.NotANumberAsZero), false);
                            }
                            // A default label area is created when the chart had an automated one
                            // and now has more than one series, or had none and now has exactly
                            // one. Example: a chart with no automated label area that receives its
                            // first series gets one, and a chart that had one and now holds 3
                            // series also gets one.
                            if (((hasAutomatedLabelArea && (SpreadChartExtension.Instance.GetSeriesCount(chart.Model) > 1)) || (!hasAutomatedLabelArea && (SpreadChartExtension.Instance.GetSeriesCount(chart.Model) == 1))))
                            {
                                spreadChartExtension.CreateDefaultLabelArea(chart);
                            }
                            // A model left with no legend area receives a default one.
                            if (this.TargetChart.Model.LegendAreas.Count == 0)
                            {
                                spreadChartExtension.CreateDefaultLegendArea(chart);
                            }
                            break;
                        }
                }
                // suppressModelEvents is cleared during the RefreshChart call and then set back to the value saved before
                // the switch.
                this.TargetChart.suppressModelEvents = false;
                this.TargetChart.RefreshChart();
                this.TargetChart.suppressModelEvents = modifiedFlag;
                this.TargetChart.InvalidateChartView();
                RalraNo parent = (RalraNo)this.TargetChart.Parent;
                if (parent != null)
                {
                    if (this.TargetChart.IsChartObjectSelected())
                    {
                        parent.ActiveView.HideChartIndicator();
                        parent.ActiveView.ShowChartIndicator(chart);
                    }
                    // InvalidateChartView is called only when this chart is not the active element, independent of
                    // the selection check above.
                    if (parent.windowlessElement != this.TargetChart)
                    {
                        this.TargetChart.InvalidateChartView();
                    }
                }
                // Clears the cache so the next access resolves the chart by name.
                if (this.actionType == ActionType.ChartType)
                {
                    this.cachedChart = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the chart designer result in either direction. Undo restores the saved clone
        /// with updates suspended and sets the view type only after updates resume. Redo assigns
        /// newModel and newViewType directly; newViewType keeps its default value unless a
        /// view-type constructor set it.
        /// </summary>
        private void ApplyChartDesigner(bool undo)
        {
            if (undo)
            {
                SpreadChart chart = (SpreadChart)this.TargetChart;
                bool simplyState = chart.isUpdateSuspended;
                chart.isUpdateSuspended = true;
                this.TargetChart.Model = this.oldModel;
                chart.isUpdateSuspended = simplyState;
                this.TargetChart.ViewType = this.oldViewType;
            }
            else
            {
                this.TargetChart.Model = this.newModel;
                this.TargetChart.ViewType = this.newViewType;
            }
        }

        /// <summary>
        /// Moves every series of newModel into a compatible plot area of existedModel. It returns
        /// whether newModel contains an XYZSurfaceSeries, checked before any series is moved.
        /// </summary>
        private bool MergeModel(FarPoint.Win.Chart.ChartModel existedModel, FarPoint.Win.Chart.ChartModel newModel)
        {
            var spreadChartExtension = SpreadChartExtension.Instance;
            var is3dSurf = spreadChartExtension.ContainsSeriesType(newModel, typeof(FarPoint.Win.Chart.XYZSurfaceSeries));
            foreach (FarPoint.Win.Chart.PlotArea plotArea in newModel.PlotAreas)
            {
                foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
                {
                    // The plot-area count is compared per series. If GetCompatiblePlotArea had to
                    // add an area, that area's lights are cleared and the source plot area's
                    // settings are copied in. Example: with one existing area, a series that needs
                    // a new area raises the count from 1 to 2, so the copy runs; a later series
                    // placed in that same area leaves the count at 2 and skips the copy.
                    int plotCount = existedModel.PlotAreas.Count;
                    FarPoint.Win.Chart.PlotArea destArea = spreadChartExtension.GetCompatiblePlotArea(existedModel, null, series);
                    if (plotCount != existedModel.PlotAreas.Count)
                    {
                        destArea.Lights.Clear();
                        spreadChartExtension.CopyPlotArea(plotArea, destArea);
                    }
                    destArea.Series.Add(series);
                }
            }
            // The indicator is refreshed once, after all series are added.
            this.RefreshChartIndicator();
            return is3dSurf;
        }

        /// <summary>
        /// Undo puts oldModel back with updates suspended. Redo regenerates the chart from clones
        /// of the stored ranges, using the data range's sheet view as the source sheet. Nothing
        /// happens for a target that isn't a SpreadChart.
        /// </summary>
        private void ApplyDataIndicator(SheetCellRange category, SheetCellRange seriesName, SheetCellRange data, bool undo)
        {
            if (this.TargetChart is SpreadChart)
            {
                SpreadChart chart = (SpreadChart)this.TargetChart;
                if (undo)
                {
                    bool modifiedFlag = chart.isUpdateSuspended;
                    chart.isUpdateSuspended = true;
                    chart.Model = this.oldModel;
                    chart.isUpdateSuspended = modifiedFlag;
                }
                else
                {
                    chart.GenerateFromCellRangesInternal(this.dataRange.SheetView, (this.categoryRange != null) ? this.categoryRange.Clone() : null, (this.seriesNameRange != null) ? this.seriesNameRange.Clone() : null, this.dataRange.Clone(), false, false, true);
                }
            }
        }

        /// <summary>
        /// Adds or removes the duplicated chart. Redo sets the bounds, adds the chart to sheetView,
        /// remembers the active object and makes the chart active. Undo removes the chart from the
        /// sheet it sits on and reactivates the remembered object. Non-SpreadChart shapes are
        /// ignored in both directions.
        /// </summary>
        private void ApplyCopy(SheetView sheetView, ChartShape chart, System.Drawing.Rectangle bounds, bool undo)
        {
            if (undo)
            {
                if (chart is SpreadChart)
                {
                    chart.SheetView.Charts.Remove((SpreadChart)chart);
                    RalraNo ralraNo = sheetView.GetFirstOwnerSpread();
                    if (ralraNo is not null)
                    {
                        ((IWindowlessChildSupport)ralraNo).ActiveWindowlessObject = this.previousActiveObject;
                        this.previousActiveObject = null;
                    }
                }
            }
            else if (chart is SpreadChart)
            {
                chart.SetBounds(bounds);
                sheetView.Charts.Add((SpreadChart)chart);
                RalraNo ralraNo2 = sheetView.GetFirstOwnerSpread();
                if (ralraNo2 is not null)
                {
                    this.previousActiveObject = ralraNo2.windowlessElement;
                    ((IWindowlessChildSupport)ralraNo2).ActiveWindowlessObject = chart;
                }
            }
        }

        /// <summary>
        /// Sets the chart rectangle, and sets its anchor only when anchor is non-null.
        /// </summary>
        private void ApplyBounds(System.Drawing.Rectangle bounds, CellAnchor anchor)
        {
            this.TargetChart.SetBounds(bounds);
            if (anchor is not null)
            {
                this.TargetChart.Anchor = anchor;
            }
        }

        /// <summary>
        /// Moves the chart to the sheet named sheetName: the old sheet on undo, the new one on
        /// redo. When a sheet later in the list has the same name, the chart is placed at
        /// sheetIndex instead; otherwise MoveToSheetView finds the sheet by name.
        /// </summary>
        private void ApplyMoveChart(string sheetName, int sheetIndex, bool createNew, bool undo)
        {
            if (this.TargetChart is SpreadChart)
            {
                SpreadChart chart = (SpreadChart)this.TargetChart;
                if (undo)
                {
                    // The sheet the chart sits on before moving back; it is the sheet removed when
                    // the move created a new one.
                    SheetView oldSelectedSheetView = this.TargetChart.SheetView;
                    RalraNo ralraNo = (RalraNo)this.TargetChart.Parent;
                    // Scans the sheets after the one returned by the name indexer for a duplicate
                    // name. Example: if Sheets[sheetName] is at index 1, the scan starts at 2 and
                    // stops at the first sheet with the same name.
                    int indexOfSheetView = ralraNo.Sheets.IndexOf(ralraNo.Sheets[sheetName]);
                    int index = indexOfSheetView + 1;
                    while (index < ralraNo.Sheets.Count)
                    {
                        if (!ralraNo.Sheets[index].SheetName.Equals(sheetName))
                        {
                            index++;
                            continue;
                        }
                        this.TargetChart.SheetView.Charts.Remove((SpreadChart)this.TargetChart);
                        if (createNew)
                        {
                            chart.SheetView.GetFirstOwnerSpread().Sheets.Remove(oldSelectedSheetView);
                        }
                        // The original name is restored, then replaced by an available name if the
                        // destination sheet already holds an object with that name.
                        chart.Name = this.savedChartName;
                        if (ralraNo.Sheets[sheetIndex].DrawingContainer.ContainedObjects.Find(this.savedChartName) is not null)
                        {
                            chart.Name = SpreadChartExtension.Instance.GetAvailableChartName(ralraNo.Sheets[sheetIndex]);
                        }
                        ralraNo.Sheets[sheetIndex].Charts.Add((SpreadChart)this.TargetChart);
                        ralraNo.ActiveSheetIndex = sheetIndex;
                        chart.Anchor = this.movedChartAnchor;
                        return;
                    }
                    // Without a duplicate name, the chart moves by name. The saved anchor is
                    // reapplied only when the sheet was found, while the name is restored and a
                    // created sheet is removed either way.
                    bool sheetFound = chart.MoveToSheetView(sheetName, true);
                    if (sheetFound)
                    {
                        chart.Anchor = this.movedChartAnchor;
                    }
                    chart.Name = this.savedChartName;
                    if (createNew)
                    {
                        chart.SheetView.GetFirstOwnerSpread().Sheets.Remove(oldSelectedSheetView);
                        return;
                    }
                }
                else
                {
                    int location = -1;
                    RalraNo spread = (RalraNo)this.TargetChart.Parent;
                    // A new sheet named sheetName is inserted at the current sheet's position,
                    // which pushes the current sheet one place later; for example, with the
                    // current sheet at 2, the new sheet goes to 2 and the old one moves to 3.
                    if (createNew)
                    {
                        SheetView currentSheetView = this.TargetChart.SheetView;
                        location = spread.Sheets.IndexOf(currentSheetView);
                        SheetView newSheetView = spread.CreateSheetView(spread.NamedStyles);
                        newSheetView.SheetName = sheetName;
                        spread.Sheets.Insert(location, newSheetView);
                    }
                    location = spread.Sheets.IndexOf(spread.Sheets[sheetName]);
                    bool moved = false;
                    int index = location + 1;
                    while (index < spread.Sheets.Count)
                    {
                        if (!spread.Sheets[index].SheetName.Equals(sheetName))
                        {
                            index++;
                            continue;
                        }
                        this.TargetChart.SheetView.Charts.Remove((SpreadChart)this.TargetChart);
                        if (spread.Sheets[sheetIndex].DrawingContainer.ContainedObjects.Find(chart.Name) is not null)
                        {
                            chart.Name = SpreadChartExtension.Instance.GetAvailableChartName(spread.Sheets[sheetIndex]);
                        }
                        // In the duplicate-name case, the anchor is cleared before the chart is
                        // added to the sheet at sheetIndex.
                        chart.Anchor = null;
                        spread.Sheets[sheetIndex].Charts.Add((SpreadChart)this.TargetChart);
                        spread.ActiveSheetIndex = sheetIndex;
                        moved = true;
                        break;
                    }
                    // The active sheet is refreshed only when moving by name changed which sheet
                    // is active.
                    if (!moved)
                    {
                        SheetView oldSelectedSheetView = spread.ActiveSheet;
                        bool sheetFound = chart.MoveToSheetView(sheetName, true);
                        if (sheetFound && (spread.ActiveSheet != oldSelectedSheetView))
                        {
                            spread.RefreshActiveSheet(true);
                        }
                    }
                    // The chart may have been renamed, so the name used by TargetChart lookups is
                    // updated.
                    this.chartName = chart.Name;
                }
            }
        }

        /// <summary>
        /// Undo restores oldModel with updates suspended, puts back the last modified series and
        /// reselects the saved element. Redo calls the chart's own SwitchRowColumn.
        /// </summary>
        private void ApplySwitchRowColumn(bool undoRowMajor, bool undo)
        {
            if (this.TargetChart is SpreadChart)
            {
                SpreadChart chart = (SpreadChart)this.TargetChart;
                var spreadChartExtension = SpreadChartExtension.Instance;
                this.clearLabelAreasOnUndo = !spreadChartExtension.HasAutomatedLabelArea(chart) && !undo;
                if (undo)
                {
                    bool state = chart.isUpdateSuspended;
                    chart.isUpdateSuspended = true;
                    chart.Model = this.oldModel;
                    chart.isUpdateSuspended = state;
                    chart.SetLastModifiedSeries(this.lastModifiedSeries);
                }
                else
                {
                    chart.SwitchRowColumn();
                }
                if (undo && this.clearLabelAreasOnUndo && spreadChartExtension.HasAutomatedLabelArea(chart))
                {
                    chart.Model.LabelAreas.Clear();
                }
                if (undo)
                {
                    this.RestoreSelection(chart);
                }
            }
        }

        /// <summary>
        /// Sets the view type and redraws; both directions use it, with the old or the new type.
        /// </summary>
        private void ApplyViewType(FarPoint.Win.Chart.ChartViewType viewType)
        {
            this.TargetChart.ViewType = viewType;
            this.TargetChart.InvalidateChartView();
        }

        /// <summary>
        /// Undo swaps oldModel back with events and updates suspended, reselects the saved element,
        /// corrects category names, restores the view type and last modified series, and refreshes.
        /// oldModel is then released; a later redo with a non-null sender refills it through
        /// SaveUndoState. Redo keeps the selection indexes across ChangeChartTypeInternal, which
        /// receives newModel, then applies newViewType and refreshes.
        /// </summary>
        private void ApplyChartType(FarPoint.Win.Chart.ChartModel model, bool undo)
        {
            SpreadChart chart = (SpreadChart)this.TargetChart;
            if (undo)
            {
                bool state = chart.isUpdateSuspended;
                bool flag2 = chart.suppressModelEvents;
                chart.suppressModelEvents = true;
                chart.isUpdateSuspended = true;
                chart.Model = this.oldModel;
                this.RestoreSelection(chart);
                chart.isUpdateSuspended = state;
                SpreadChartExtension.Instance.CorrectCategoryNamesDataSource(chart);
                chart.ViewType = this.oldViewType;
                chart.suppressModelEvents = flag2;
                chart.RefreshChart();
                chart.SetLastModifiedSeries(this.lastModifiedSeries);
                this.oldModel = null;
            }
            else
            {
                this.SaveSelection(chart);
                bool flag2 = chart.suppressModelEvents;
                chart.suppressModelEvents = true;
                chart.ChangeChartTypeInternal(this.newModel, false);
                this.RestoreSelection(chart);
                chart.ViewType = this.newViewType;
                chart.suppressModelEvents = flag2;
                chart.RefreshChart();
            }
        }

        /// <summary>
        /// Undo restores oldModel, reselects the series at sourceSeriesIndex and clears the data
        /// source of the template's first series. Redo replaces the series at sourceSeriesIndex
        /// with a clone of the template's first series, or with the series itself when it isn't
        /// cloneable.
        /// </summary>
        private void ApplySeriesChartType(FarPoint.Win.Chart.ChartModel newModel, bool undo)
        {
            SpreadChart chart = (SpreadChart)this.TargetChart;
            if (undo)
            {
                bool state = chart.isUpdateSuspended;
                chart.isUpdateSuspended = true;
                chart.Model = this.oldModel;
                chart.isUpdateSuspended = state;
                chart.SetLastModifiedSeries(this.lastModifiedSeries);
                // The series is looked up by index in the restored model, since the action stores
                // only its index.
                FarPoint.Win.Chart.Series series = chart.GetSeries(this.sourceSeriesIndex);
                this.oldModel = null;
                var spreadChartExtension = SpreadChartExtension.Instance;
                spreadChartExtension.CorrectCategoryNamesDataSource(chart);
                spreadChartExtension.SetSeriesAsSelectedObject(chart, series, this.selectedPointIndex);
                spreadChartExtension.ClearDataSource(spreadChartExtension.GetSeries(newModel, 0));
                chart.ViewType = this.oldViewType;
            }
            else
            {
                var spreadChartExtension = SpreadChartExtension.Instance;
                // The first series of the template's first plot area; the template must have at
                // least one of each.
                FarPoint.Win.Chart.Series sourceSeries = newModel.PlotAreas[0].Series[0];
                FarPoint.Win.Chart.Series sourceSeriesClone = (sourceSeries is ICloneable) ? (FarPoint.Win.Chart.Series)((ICloneable)sourceSeries).Clone() : sourceSeries;
                chart.ChangeSeriesTypeInternal(chart.GetSeries(this.sourceSeriesIndex), sourceSeriesClone, false);
                if (sourceSeriesClone is FarPoint.Win.Chart.PieSeries)
                {
                    spreadChartExtension.CorrectPieDetachmentsAfterChangeChartType((FarPoint.Win.Chart.PieSeries)sourceSeriesClone);
                }
                // GetSeriesContainer returns either a plot area or an enclosing series; for an
                // enclosing series, a second lookup gives its plot area. This is done for both the
                // template and the chart's model.
                object srcSeriesContainer = spreadChartExtension.GetSeriesContainer(newModel, sourceSeries);
                FarPoint.Win.Chart.PlotArea srcPlotArea = (srcSeriesContainer is FarPoint.Win.Chart.PlotArea) ? (FarPoint.Win.Chart.PlotArea)srcSeriesContainer : (FarPoint.Win.Chart.PlotArea)spreadChartExtension.GetSeriesContainer(newModel, (FarPoint.Win.Chart.Series)srcSeriesContainer);
                object destSeriesContainer = spreadChartExtension.GetSeriesContainer(chart.Model, sourceSeriesClone);
                FarPoint.Win.Chart.PlotArea destPlotArea = (destSeriesContainer is FarPoint.Win.Chart.PlotArea) ? (FarPoint.Win.Chart.PlotArea)destSeriesContainer : (FarPoint.Win.Chart.PlotArea)spreadChartExtension.GetSeriesContainer(chart.Model, (FarPoint.Win.Chart.Series)destSeriesContainer);
                spreadChartExtension.CopyPlotArea(destPlotArea, srcPlotArea);
                // A composite series is selected through its first inner series.
                if (sourceSeriesClone is FarPoint.Win.Chart.ICompositeSeries)
                {
                    sourceSeriesClone = ((FarPoint.Win.Chart.ICompositeSeries)sourceSeriesClone).Series[0];
                }
                spreadChartExtension.SetSeriesAsSelectedObject(chart, sourceSeriesClone, this.selectedPointIndex);
                // The template series, not the inserted clone, becomes the chart's last modified
                // series.
                chart.SetLastModifiedSeries(sourceSeries);
                chart.ViewType = this.newViewType;
            }
        }

        /// <summary>
        /// Label for the action, taken from its type.
        /// </summary>
        public override string ToString()
        {
            switch (this.actionType)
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

                // An unchanged width and height count as a move, as in 100x50 to 100x50; 100x50 to
                // 120x50 is a resize.
                case ActionType.MoveResize:
                    if ((this.oldBounds.Width == this.newBounds.Width) && (this.oldBounds.Height == this.newBounds.Height))
                    {
                        return "Move Object";
                    }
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
            // Every enum member has a case, so an empty string comes only from a value outside the
            // enum.
            return string.Empty;
        }

        /// <summary>
        /// Kind of chart change an action records. None marks an action that captures and applies
        /// nothing.
        /// </summary>
        public enum ActionType
        {
            DataIndicator,
            ChartType,
            SeriesChartType,
            ChartViewType,
            SwitchRowColumn,
            SelectData,
            MoveChart,
            MoveResize,
            CopyMoveResize,
            ChartModel,
            PasteChartToChart,
            ChartDesigner,
            None
        }
    }
}
