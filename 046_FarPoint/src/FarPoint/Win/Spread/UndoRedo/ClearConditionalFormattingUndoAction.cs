using System.Collections.Generic;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Represent a undo action to change Conditional Formattings.
    /// </summary>
    public class ClearConditionalFormattingUndoAction: UndoAction
    {
        ConditionalFormatSnapshot modelAll = null;
        SheetView sheetView = null;
        List<Model.CellRange> ranges = null;

        /// <summary>
        /// Constructs a <see cref="ClearConditionalFormattingUndoAction"/> with given sheetview and range.
        /// </summary>
        /// <param name="sheetview">The sheet whose conditional formats are cleared.</param>
        /// <param name="range">The changed range.</param>
        public ClearConditionalFormattingUndoAction(SheetView sheetview, Model.CellRange[] range)
        {
            // With a null sheet every field stays null, and both PerformUndoAction and Undo return
            // false.
            if (sheetview == null)
                return;
            this.sheetView = sheetview;
            // A null range array leaves ranges null, which later means clearing the whole sheet;
            // null entries are skipped, so an array of only nulls clears nothing.
            if (range != null)
            {
                ranges = new List<Model.CellRange>(range.Length);
                foreach (Model.CellRange r in range)
                {
                    // Ranges are cloned so changes the caller makes to its array or ranges after
                    // construction do not alter what is cleared.
                    if (r != null)
                        ranges.Add(r.Clone2());
                }
            }
            modelAll = null;
        }

        /// <summary>
        /// Returns true; the conditional formats are captured when the action is performed.
        /// </summary>
        /// <returns>True if succeed</returns>
        protected override bool SaveUndoState()
        {
            return true;
        }   

         /// <summary>
        /// Retrieve and apply the conditional formats to the relevant range of cells.
        /// </summary>
        /// <param name="sender">The instance of setting the conditionalformat value.</param>
        /// <returns>True if atleast one action succeed.</returns>
        public override bool Undo(object sender)
        {
            if (this.sheetView != null)
            {
                // The snapshot was captured with its sheet, so no sheet is passed here; Undo
                // before PerformUndoAction restores a null snapshot.
                SheetView.RestoreConditionalFormatting(modelAll);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Captures the conditional formats of the ranges and clears them.
        /// </summary>
        /// <param name="sender">The sender of the action.</param>
        /// <returns>True if atleast one action succeed.</returns>
        public override bool PerformUndoAction(object sender)
        {
            // The snapshot is reset on every perform, so a redo captures the formats as they are
            // at that moment.
            modelAll = null;
            if (this.sheetView != null)
            {
                // Capture must come before clearing, or the snapshot would hold the cleared state
                // and Undo would restore nothing.
                SheetView.CaptureConditionalFormatting(this.sheetView, ref modelAll, this.ranges);
                if (this.ranges == null)
                {
                    this.sheetView.ClearConditionalFormatings();
                }
                else
                {
                    foreach (Model.CellRange range in this.ranges)
                    {
                        this.sheetView.ClearConditionalFormating(range.Row, range.Column, range.RowCount, range.ColumnCount);
                    }
                }
                return true;
            }
            return false;
        }
    }
}
