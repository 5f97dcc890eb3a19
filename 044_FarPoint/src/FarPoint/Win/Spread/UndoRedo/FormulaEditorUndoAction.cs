/*
 * Applies one formula to every cell of a range as a single undoable step. It builds one
 * CellEditUndoAction per cell in row-major order and runs them. Undo walks the same actions in the
 * same order and stops at the first one that fails.
 */
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread.UndoRedo
{
	public class FormulaEditorUndoAction : UndoAction
	{
		// Fields
		protected SheetView sheetView;
		protected CellRange cellRange;
		protected FarPoint.Win.Spread.UndoRedo.CellEditUndoAction[] actions;
		protected string formula;

		// Methods
		public FormulaEditorUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, string formula)
            : base(true)
		{
			this.sheetView = sheetView;
			this.cellRange = new CellRange(row, column, rowCount, columnCount);
			this.formula = formula;
		}

		protected override bool SaveUndoState()
		{
			if ((this.actions == null) && this.cellRange.IsValidRange(this.sheetView))
			{
				int row = this.cellRange.Row;
				int column = this.cellRange.Column;
				int rowCount = this.cellRange.RowCount;
				int columnCount = this.cellRange.ColumnCount;
                // A whole-column range (row -1) is handled as one row and a whole-row range
                // (column -1) as one column; for example, Row -1 with ColumnCount 3 gives 1 × 3
                // actions.
                if ((this.cellRange.Row == -1) && (this.cellRange.Column != -1))
				{
					rowCount = 1;
				}
                else if ((this.cellRange.Column == -1) && (this.cellRange.Row != -1))
				{
					columnCount = 1;
				}
				// Actions are built only on the first call and reused afterwards; index i *
				// columnCount + j keeps them in row-major order.
				this.actions = new FarPoint.Win.Spread.UndoRedo.CellEditUndoAction[rowCount * columnCount];
				for (int i = 0; i < rowCount; i++)
				{
					for (int j = 0; j < columnCount; j++)
					{
						this.actions[(i * columnCount) + j] = new FarPoint.Win.Spread.UndoRedo.CellEditUndoAction(this.sheetView, row + i, column + j, this.formula, true);
					}
				}
			}
			return (this.actions != null);
		}

		public override bool Undo(object sender)
		{
			bool flag = false;
			if (this.actions != null)
			{
				flag = true;
				foreach (FarPoint.Win.Spread.UndoRedo.CellEditUndoAction action in this.actions)
				{
					// Stops at the first failing action, leaving the cells after it unchanged.
					flag &= action.Undo(sender);
					if (!flag)
					{
						break;
					}
				}
			}
			return flag;
		}

		public override bool PerformUndoAction(object sender)
		{
			bool flag = false;
			if (this.SaveUndoState())
			{
				flag = true;
				foreach (FarPoint.Win.Spread.UndoRedo.CellEditUndoAction action in this.actions)
				{
					// Every action runs even after a failure; the result is true only if all of
					// them succeeded.
					flag &= action.PerformUndoAction(sender);
				}
			}
			return flag;
		}
	}
}
