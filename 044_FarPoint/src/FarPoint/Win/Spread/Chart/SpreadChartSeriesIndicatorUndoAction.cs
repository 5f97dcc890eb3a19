/*
 * Records a change to a chart series' source ranges so that it can be undone and redone. The
 * constructor stores the chart, the series position, any selected point and the new category,
 * series-name and data ranges. PerformUndoAction first calls SaveUndoState to copy the series'
 * current fields, then rebuilds the series data source with formulas made from the new ranges.
 * Undo builds a data source from those saved copies and assigns it back. Both hide the view's
 * chart indicator before changing the series and show it again only when the chart still counts as
 * selected.
 */
using System;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Win.Chart;
using UndoAction = FarPoint.Win.Spread.UndoRedo.UndoAction;
using Parser = FarPoint.Win.Spread.Model.Parser;

namespace FarPoint.Win.Spread.Chart
{
	/// <summary>
	/// Represents chart indicator undo/redo action.
	/// </summary>
	public class SpreadChartSeriesIndicatorUndoAction : UndoAction
	{
		#region Fields
		/// <summary>
		/// 	Private member variables of the instance.
		/// </summary>
		private SpreadChart _chart;
		private SheetCellRange _categoryRange; //  This is the source range for the category.
		private SheetCellRange _seriesNameRange; //  This is the source range for the series name.
		private SheetCellRange[] _dataRanges; // This is the source range for series data.
		/// <summary>
		/// Saved copies of the series' fields from before the change. The category and series-name
		/// copies are made only when the matching new range is non-null; otherwise they stay null.
		/// </summary>
		private SeriesDataField _categoryField;
		private SeriesDataField _seriesNameField;
		private SeriesDataField[] _dataFields;
		/// <summary>
		/// SaveUndoState, Undo and PerformUndoAction all return false without making changes while
		/// this is -1, as it is when GetSeriesIndexInternal gives -1.
		/// </summary>
		private int _seriesIndex = -1;
		/// <summary>
		/// Stays -1 unless the chart's selected object was a SeriesInfo at construction. It is
		/// passed back into the SeriesInfo built by SetSelectedObject.
		/// </summary>
		private int _pointIndex = -1;
		#endregion
		/// <summary>
		/// Fixed text naming this action.
		/// </summary>
		public override string ToString()
		{
			return "Edit Data Source";
		}
		#region Ctor
		public SpreadChartSeriesIndicatorUndoAction(SpreadChart chart, Series series, SheetCellRange category, SheetCellRange seriesName, SheetCellRange[] data)
		{
            this._chart = chart;
            this._seriesIndex = chart.GetSeriesIndexInternal(series);
            if (this._chart.SelectedObject is FarPoint.Win.Chart.SeriesInfo)
            {
                FarPoint.Win.Chart.SeriesInfo info = (FarPoint.Win.Chart.SeriesInfo)this._chart.SelectedObject;
                this._pointIndex = info.PointIndex;
            }
            this._categoryRange = category;
            _seriesNameRange = seriesName;
            this._dataRanges = data;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Saves the state of the property to be applied in the undo action. When inheriting a custom class from the base class, this method must be overrided.
		/// </summary>
		protected override bool SaveUndoState()
		{
            if (this._seriesIndex == -1)
			{
				return false;
			}
            Series series = this._chart.GetSeries(this._seriesIndex);
            SpreadChartExtension instance = SpreadChartExtension.Instance;
            SeriesDataSource ds = instance.CreateSeriesDataSource(series, this._chart);
            if (ds != null)
            {
                if (this._categoryRange != null)
                {
                    // Spread is passed as null here. Undo later links the rebuilt source to the
                    // spread through AttachSpread.
                    this._categoryField = new SeriesDataField(null, ds.Category.FieldName, ds.Category.Formula, ds.Category.DataType, ds.Category.DataSetting);
                    this._categoryField.DataOrientation = ds.Category.DataOrientation;
                }
                if (_seriesNameRange != null)
                {
                    this._seriesNameField = new SeriesDataField(null, ds.SeriesName.FieldName, ds.SeriesName.Formula, ds.SeriesName.DataType, ds.SeriesName.DataSetting);
                }
                // One saved field is made per new data range, read by position from ds.Data, so
                // the current source needs at least as many data entries as _dataRanges.
                int length = this._dataRanges.GetLength(0);
                this._dataFields = new SeriesDataField[length];
                for (int i = 0; i < length; i++)
                {
                    this._dataFields[i] = new SeriesDataField(null, ds.Data[i].FieldName, ds.Data[i].Formula, ds.Data[i].DataType, ds.Data[i].DataSetting);
                }
                return true;
            }
            return false;
		}

		/// <summary>
		/// Performs an undo operation that is registered as an action in the undo stack.
		/// </summary>
		/// <param name="sender">User defined instance raised the method for the operation.</param>
		/// <returns>true if the operation completed successfully, otherwise false.</returns>
		public override bool Undo(object sender)
		{
            if (this._seriesIndex == -1)
			{
				return false;
			}
            // The chart's Parent must be a RalraNo, because the cast throws otherwise.
            RalraNo ralraNo = (RalraNo)this._chart.Parent;
            SpreadView view = ralraNo.ActiveView;
            view.HideChartIndicator();
            // Builds the source from the saved fields. Any field that SaveUndoState did not
            // capture is passed as null.
            SeriesDataSource dataSource = new SeriesDataSource(this._chart.DataSetting, this._seriesNameField, this._categoryField, this._dataFields);
            dataSource.AttachSpread(ralraNo);
            SpreadChartExtension instance = SpreadChartExtension.Instance;
            // Only a chart with an automated label area gets its first label area's text pointed
            // at the restored series name.
            if (instance.HasAutomatedLabelArea(this._chart))
            {
                this._chart.Model.LabelAreas[0].TextDataSource = dataSource.SeriesName;
            }
            Series series = this._chart.GetSeries(this._seriesIndex);
            instance.AssignDataSource(series, dataSource);
			// Reselects the series and saved point before InitializeData runs.
			SetSelectedObject();
            this._chart.InitializeData();
            // The indicator hidden above comes back only if the chart is still the windowless
            // element.
            if ((object)ralraNo.windowlessElement == (object)this._chart)
            {
                view.ShowChartIndicator(this._chart);
            }
            this._chart.RefreshChart();
			return true;
		}

		private void SetSelectedObject()
		{
            Series series = this._chart.GetSeries(this._seriesIndex);
            object seriesContainer = this._chart.GetSeriesContainer(series);
            // The container is either a PlotArea or, for a nested series, its parent Series. In
            // the nested case the plot area is taken from the parent's own container.
            Series parentSeries = seriesContainer is PlotArea ? null : (Series)seriesContainer;
            PlotArea plotArea = parentSeries == null ? (PlotArea)seriesContainer : (PlotArea)this._chart.GetSeriesContainer(parentSeries);
            SeriesInfo info = new SeriesInfo(plotArea, parentSeries, series, this._pointIndex);
            this._chart.SelectedObject = info;
		}
		/// <summary>
		/// Performs an redo operation that is registered as an action in the undo stack.
		/// </summary>
		/// <param name="sender">User defined instance raised the method for the operation.</param>
		/// <returns>true if the operation completed successfully, otherwise false.</returns>
		public override bool PerformUndoAction(object sender)
		{
            if (this._seriesIndex == -1)
            {
                return false;
            }
            // Runs on the first apply and on each redo, so the saved fields always reflect the
            // series just before this change is applied.
            if (!SaveUndoState())
			{
				return false;
			}
            RalraNo ralraNo = (RalraNo)this._chart.Parent;
            SpreadView view = ralraNo.ActiveView;
            view.HideChartIndicator();
            SpreadChartExtension instance = SpreadChartExtension.Instance;
            Series series = this._chart.GetSeries(this._seriesIndex);
            SeriesDataSource dataSource = instance.CreateSeriesDataSource(series, this._chart);
            Parser localSupport = Parser.LocalSupport;
            // Range text is produced in the sheet's reference style, A1 or R1C1, relative to row
            // and column 0, and any "$?" text is removed from it.
            bool r1c1 = this._chart.SheetView.ReferenceStyle == ReferenceStyle.R1C1;
            if (this._categoryRange != null)
            {
                ExternalRangeExpression e = new ExternalRangeExpression(this._categoryRange.SheetView.DataModel, this._categoryRange.Row, this._categoryRange.Column, this._categoryRange.RowCount, this._categoryRange.ColumnCount);
                DataOrientation dataOrientation = dataSource.Category.DataOrientation;
                dataSource.Category = new SeriesDataField(dataSource.Category.Spread, dataSource.Category.FieldName, localSupport.Unparse(e, 0, 0, r1c1).Replace("$?", string.Empty), dataSource.Category.DataType, dataSource.Category.DataSetting);
                dataSource.Category.DataOrientation = dataOrientation;
            }
            if (_seriesNameRange != null)
            {
                ExternalRangeExpression e2 = new ExternalRangeExpression(_seriesNameRange.SheetView.DataModel, _seriesNameRange.Row, _seriesNameRange.Column, _seriesNameRange.RowCount, _seriesNameRange.ColumnCount);
                dataSource.SeriesName = new SeriesDataField(dataSource.SeriesName.Spread, dataSource.SeriesName.FieldName, localSupport.Unparse(e2, 0, 0, r1c1).Replace("$?", string.Empty), dataSource.SeriesName.DataType, dataSource.SeriesName.DataSetting);
            }
            // Example: with two data ranges where the second is null, entry 0 gets the formula of
            // its new range and entry 1 keeps its current formula. Each entry is still replaced by
            // a new SeriesDataField.
            int num = this._dataRanges.GetLength(0);
            for (int i = 0; i < num; i++)
            {
                string formula = string.Empty;
                SheetCellRange range = this._dataRanges[i];
                if (range != null)
                {
                    formula = SpreadChartExtension.Instance.GetFormula(range);
                }
                else
                {
                    formula = dataSource.Data[i].Formula;
                }
                dataSource.Data[i] = new SeriesDataField(dataSource.Data[i].Spread, dataSource.Data[i].FieldName, formula, dataSource.Data[i].DataType, dataSource.Data[i].DataSetting);
            }
            // Checked before AssignDataSource, so the default label area is recreated only if the
            // chart had an automated one before the new source was assigned.
            bool flag = instance.HasAutomatedLabelArea(this._chart);
            instance.AssignDataSource(series, dataSource);
            if (flag)
            {
                instance.CreateDefaultLabelArea(this._chart);
            }
            this._chart.InitializeData();
            // The selection test depends on EnhancedShapeEngine. With it on, chart-object
            // selection decides; with it off, the windowless element must be this chart.
            if (ralraNo.Features.EnhancedShapeEngine ? this._chart.IsChartObjectSelected() : (object)ralraNo.windowlessElement == (object)this._chart)
            {
                view.ShowChartIndicator(this._chart);
            }
            // Selection is restored only during a redo. On the first apply the current selection
            // is left as it is.
            if (view.UndoManager.IsRedoAction)
            {
                SetSelectedObject();
            }
            return true;
		}
		#endregion
	}
}
