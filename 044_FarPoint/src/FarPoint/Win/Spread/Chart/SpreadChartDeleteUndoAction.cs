using System.Collections.Generic;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// The undo/redo action for deleting a SpreadChart.
    /// </summary>
    public class SpreadChartDeleteUndoAction : UndoAction
    {
        private SpreadChart _chart;
        private SheetView _sheet;

        /// <summary>
        /// The name of the undo action.
        /// </summary>
        /// <returns>The name of the undo action</returns>
        public override string ToString()
        {
            return "Delete Chart";
        }
        /// <summary>
        /// The SpreadChartDeleteUndoAction constructor
        /// </summary>
        /// <param name="chart">The SpreadChart.</param>
        public SpreadChartDeleteUndoAction(SpreadChart chart)
        {
            _chart = chart;
            // The sheet is captured now because the chart may no longer report its sheet after it
            // has been removed.
            _sheet = chart.SheetView;
        }
        /// <summary>
        /// Called to save undo state.
        /// </summary>
        /// <returns>true, if the state could be saved, false otherwise.</returns>
        protected override bool SaveUndoState()
        {
            // The only state needed is the chart reference itself; with a null chart neither redo
            // nor undo can work.
            if (_chart != null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// This performs the undo action.
        /// </summary>
        /// <returns>true, if the undo is performed successful, otherwise false.</returns>
        public override bool Undo(object sender)
        {
            if (_sheet != null && _chart != null)
            {
                // A chart with the same name already on the sheet blocks the undo, so the restored
                // chart never duplicates a name.
                if ((_sheet.DrawingContainer.ContainedObjects.Find(_chart.Name)) != null)
                {
                    return false;
                }

                RalraNo spread = _sheet.GetFirstOwner();
                SpreadView view = spread.ActiveView;

                // The marker is hidden first so that no other object keeps its selection marker
                // once the restored chart becomes the active one.
                view.HideChartIndicator();
                _sheet.Charts.Add(_chart);
                // The chart is made active before its marker is shown, so the marker is drawn for
                // the current selection.
                spread.ActiveWindowlessObject = _chart;
                view.ShowChartIndicator(_chart);
                _chart.EnableContainedChartIndicatesSelection();
                return true;
            }
            return false;
        }
        /// <summary>
        /// This performs the undo/redo action. This method can save state so the Undo method will work.
        /// </summary>
        /// <returns>true, if the undo is performed successful, otherwise false.</returns>
        public override bool PerformUndoAction(object sender)
        {
            if (_sheet != null)
            {
                if (SaveUndoState() == false)
                    //Saving the state for the redo is not successful.
                    return false;
                else
                {
                    SpreadView eSender = (SpreadView)sender;
                    UndoManager mgr      = eSender.UndoManager;

                    HideAndRemoveChart();
                    return true;
                }
            }
            else
                return false;
        }

        internal void HideAndRemoveChart()
        {
            // The marker is hidden before the chart is removed so no marker stays behind for a
            // chart that is gone.
            _sheet.GetFirstOwner().ActiveView.HideChartIndicator();
            _sheet.Charts.Remove(_chart);
        }
    }

}
