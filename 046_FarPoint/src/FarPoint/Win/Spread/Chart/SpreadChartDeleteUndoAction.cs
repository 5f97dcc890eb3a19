namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Represents the action that deletes a Chart
    /// </summary>
    public class SpreadChartDeleteUndoAction : Spread.UndoRedo.UndoAction
    {
        private SpreadChart _undoRedoChart;
        private SheetView _undoRedoSheetView;

        /// <summary>
        /// Gets a description of the undo action
        /// </summary>
        /// <returns>A description of the undo action.</returns>
        public override string ToString()
        {
            return "Delete Chart";
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="chart">The chart to delete.</param>
        public SpreadChartDeleteUndoAction(SpreadChart chart)
        {
            this._undoRedoChart = chart;
            // The sheet is captured when the action is built, so undo and redo still reach the
            // sheet after the chart has been removed from it.
            this._undoRedoSheetView = chart.SheetView;
        }

        /// <summary>
        /// Saves the current state for undo/redo.
        /// </summary>
        /// <returns>True if the state is saved, false if not.</returns>
        protected override bool SaveUndoState()
        {
            if (this._undoRedoChart != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Changes back to the previous state.
        /// </summary>
        /// <param name="sender">The source.</param>
        /// <returns>True if the state is undone, false if not.</returns>
        public override bool Undo(object sender)
        {
            if (this._undoRedoSheetView != null && this._undoRedoChart != null)
            {
                // A chart with the same name is already in the sheet's drawing container, so the
                // chart is not added a second time and the undo reports failure.
                if (this._undoRedoSheetView.DrawingContainer.ContainedObjects.Find(this._undoRedoChart.Name) != null)
                    return false;

                RalraNo spread = this._undoRedoSheetView.GetFirstOwnerSpread();
                SpreadView spreadView = spread.ActiveView;
                // The indicator is hidden before the chart is added and shown again after the
                // chart is made active, so no indicator stays on a previously selected chart.
                spreadView.HideChartIndicator();
                this._undoRedoSheetView.Charts.Add(this._undoRedoChart);
                // The restored chart becomes the active windowless object, so it is selected when
                // the indicator is shown on it.
                spread.ActiveWindowlessObject = this._undoRedoChart;
                spreadView.ShowChartIndicator(this._undoRedoChart);
                this._undoRedoChart.InvalidateChartView();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Performs the deletion.
        /// </summary>
        /// <param name="sender">The source.</param>
        /// <returns>True if the action is performed, false if not.</returns>
        public override bool PerformUndoAction(object sender)
        {
            if ((this._undoRedoSheetView != null) && SaveUndoState())
            {
                // The sender must be a SpreadView, otherwise the cast throws.
                SpreadView spreadView = (SpreadView)sender;
                Spread.UndoRedo.UndoManager undoManager = spreadView.UndoManager;
                RemoveChart();

                return true;
            }

            return false;
        }

        internal void RemoveChart()
        {
            // The indicator is hidden before removal so it does not stay drawn for a chart that is
            // no longer in the sheet.
            this._undoRedoSheetView.GetFirstOwnerSpread().ActiveView.HideChartIndicator();
            this._undoRedoSheetView.Charts.Remove(this._undoRedoChart);
        }
    }
}
