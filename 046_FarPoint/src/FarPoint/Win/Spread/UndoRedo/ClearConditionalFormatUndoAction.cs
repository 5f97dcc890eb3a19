using System;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Represent a undo action to change Conditional Formattings.
    /// </summary>
    public class ClearConditionalFormatUndoAction : ConditionalFormatUndoActionBase
    {
        /// <summary>
        /// Constructs a <see cref="ClearConditionalFormatUndoAction"/>.
        /// </summary>
        public ClearConditionalFormatUndoAction()
        {
 
        }

        /// <summary>
        /// Constructs a <see cref="ClearConditionalFormatUndoAction"/> with given sheetview and range.
        /// </summary>
        /// <param name="sheetView">The sheet whose conditional formats are cleared.</param>
        /// <param name="cellRanges">The changed range.</param>
        public ClearConditionalFormatUndoAction(SheetView sheetView, Model.CellRange[] cellRanges)
            : base(sheetView, cellRanges)
        {
 
        }

        /// <summary>
        /// Single-range form; unlike the array overload it sets the fields directly instead of
        /// going through the base constructor.
        /// </summary>
        public ClearConditionalFormatUndoAction(SheetView sheetView, Model.CellRange cellRange)
        {
            this.sheetView = sheetView;
            this.cellRanges = new Model.CellRange[1];
            this.cellRanges[0] = cellRange;
        }

        /// <summary>
        /// Saves the conditional formats of the ranges and clears them.
        /// </summary>
        /// <param name="sender">The sender of the action.</param>
        /// <returns>True if atleast one action succeed.</returns>
        public override bool PerformUndoAction(object sender)
        {
            // Returns false with no change when the sheet or ranges are missing, and false if
            // saving or clearing throws.
            if (this.sheetView == null)
            {
                return false;
            }
            if (this.cellRanges == null)
            {
                return false;
            }
            try
            {
                // Formats are saved before they are cleared so Undo has the earlier state to
                // restore.
                SaveConditionalFormat();
                ClearConditionalFormat();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
   

        /// <summary>
        /// Retrieve and apply the conditional formats to the relevant range of cells.
        /// </summary>
        /// <param name="sender">The instance of setting the conditionalformat value.</param>
        /// <returns>True if atleast one action succeed.</returns>
        public override bool Undo(object sender)
        {
            try
            {
                // Only restores; the ranges were emptied by PerformUndoAction, so nothing is
                // cleared first.
                RestoreConditionalFormat();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Performs to string return text.
        /// </summary>
        /// <returns>Name of the action.</returns>
        public override string ToString()
        {
            return "Clear Conditional Formatting";
        }
    }
}
