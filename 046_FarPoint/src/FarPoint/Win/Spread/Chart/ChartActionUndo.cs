using System;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Records an edit made inside a chart (a part moved, formatted, pasted or deleted) in the
    /// undo history of the spread: undoing or redoing it asks the chart's own history to undo or
    /// redo its last action and repaints the chart.
    /// </summary>
    internal class ChartActionUndo : FarPoint.Win.Spread.UndoRedo.UndoAction
    {
        private readonly SpreadChart chart;
        private readonly FarPoint.Win.Chart.UndoAction chartAction;
        private bool performed;

        public ChartActionUndo(SpreadChart chart, FarPoint.Win.Chart.UndoRedoEventArgs e)
        {
            this.chart = chart;
            this.chartAction = e == null ? null : e.Action;
        }

        /// <summary>Gets the chart action the entry records.</summary>
        internal FarPoint.Win.Chart.UndoAction ChartAction
        {
            get { return this.chartAction; }
        }

        protected override bool SaveUndoState()
        {
            return this.chart != null;
        }

        /// <summary>The first time the chart has done the action already; later it is redone through the chart's history.</summary>
        public override bool PerformUndoAction(object sender)
        {
            if (this.chart == null)
            {
                return false;
            }
            if (!this.performed)
            {
                this.performed = true;
                return true;
            }
            bool done = this.chart.UndoManager.Redo();
            this.chart.InvalidateChartView();
            return done;
        }

        public override bool Undo(object sender)
        {
            if (this.chart == null)
            {
                return false;
            }
            bool done = this.chart.UndoManager.Undo();
            this.chart.InvalidateChartView();
            return done;
        }
    }
}
