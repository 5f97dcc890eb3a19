using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Handles undoing and redoing the applying of a formula. This uses CellEditUndoAction to handle each cell.
    /// </summary>
    public class FormulaEditorUndoAction : UndoAction
    {
        protected SheetView sheetView;
        /// <summary>
        /// The range of cells that the formula was applied to.
        /// </summary>
        protected CellRange cellRange;
        /// <summary>
        /// The formula that was applied to the cells.
        /// </summary>
        protected string formula;
        /// <summary>
        /// An array of cell edit undo action instances. Each instance represents an applied formula to a single cell.
        /// </summary>
        protected CellEditUndoAction[] actions;

        /// <summary>                                                
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.UndoRedo.FormulaEditorUndoAction"/> class.
        /// </summary>
        /// <param name="sheetView">The SheetView to apply the action to.</param>
        /// <param name="row">The row of the top-left cell in the range the formula was applied to.</param>
        /// <param name="column">The column of the top-left cell in the range the formula was applied to.</param>
        /// <param name="rowCount">The number of rows in the range the formula was applied to.</param>
        /// <param name="columnCount">The number of columns in the range the formula was applied to.</param>
        /// <param name="formula">The formula applied to the cells.</param>
        public FormulaEditorUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, string formula)
            : base(true)
        {
            this.sheetView = sheetView;
            this.cellRange = new CellRange(row, column, rowCount, columnCount);
            this.formula = formula;
        }

        /// <summary>
        /// Stores the actions to undo, but does not actually perform them.
        /// </summary>
        /// <returns>True if the state was stored; otherwise, false.</returns>
        protected override bool SaveUndoState()
        {
            // Actions are built only once; later redos reuse the same per-cell actions.
            if (this.actions == null)
            {
                if (this.cellRange.IsValidRange(this.sheetView))
                {
                    int row, column;
                    int updatedRow = this.cellRange.Row;
                    int updatedColumn = this.cellRange.Column;
                    int updatedRowCount = this.cellRange.RowCount;
                    int updatedColumnCount = this.cellRange.ColumnCount;
                    // A row of -1 means whole columns and a column of -1 means whole rows; only
                    // one row or column of actions is built in that case, starting at -1.
                    if (this.cellRange.Row == -1)
                    {
                        updatedRowCount = 1;
                    }
                    if (this.cellRange.Column == -1)
                    {
                        updatedColumnCount = 1;
                    }

                    // Actions are stored row-major, e.g. 2 rows by 3 columns puts cell (1,2) at
                    // index 1*3+2 = 5.
                    this.actions = new CellEditUndoAction[updatedRowCount * updatedColumnCount];
                    for (row = 0; row < updatedRowCount; row++)
                    {
                        for (column = 0; column < updatedColumnCount; column++)
                        {
                            this.actions[row * updatedColumnCount + column] = new CellEditUndoAction(this.sheetView,
                                updatedRow + row, updatedColumn + column, this.formula, true);
                        }
                    }
                }
            }

            return this.actions != null;
        }

        /// <summary>
        /// Undo the last action.
        /// </summary>
        /// <param name="sender">The object that calls the Undo method.</param>
        /// <returns>True if the action is done; otherwise, false.</returns>
        public override bool Undo(object sender)
        {
            bool result = false;
            if (this.actions != null)
            {
                result = true;

                foreach (CellEditUndoAction action in this.actions)
                {
                    // Stops at the first cell whose undo fails; cells already undone stay undone.
                    result &= action.Undo(sender);
                    if (!result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Re-applies the formula to each cell in the cell range.
        /// </summary>
        /// <param name="sender">The object that calls the PerformUndoAction method.</param>
        /// <returns>True if the action is done; otherwise, false.</returns>
        public override bool PerformUndoAction(object sender)
        {
            bool result = false;
            if (this.SaveUndoState())
            {
                result = true;

                foreach (CellEditUndoAction action in this.actions)
                {
                    // Unlike Undo, every cell is attempted even after a failure; the result is
                    // true only if all succeed.
                    result &= action.PerformUndoAction(sender);
                }
            }

            return result;
        }
    }
}
