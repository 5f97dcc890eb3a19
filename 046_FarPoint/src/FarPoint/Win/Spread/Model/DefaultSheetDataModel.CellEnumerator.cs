/*
 * Steps a calc-engine cursor over a sheet: NextRow moves one row down and returns -1 once past the
 * last row, while NextColumnInRow jumps to the next column with a column formula; each result
 * becomes the current position.
 */
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
	public partial class DefaultSheetDataModel
	{
		internal class CellEnumerator : ICursorPosition
		{
			private DefaultSheetDataModel sheet = null;
			private int currentRow;
			private int currentColumn;
			public CellEnumerator(DefaultSheetDataModel model)
			{
				this.sheet = model;
			}

			public int CurrentColumn
			{
				get
				{
					return this.currentColumn;
				}
				set
				{
					this.currentColumn = value;
				}
			}

			public int CurrentRow
			{
				get
				{
					return this.currentRow;
				}
				set
				{
					this.currentRow = value;
				}
			}

			public int NextColumnInRow(int row, int column)
			{
				this.currentColumn = this.sheet.columnFormulas2.NextNonNullIndexOf(column);
				return this.currentColumn;
			}

			public int NextRow(int row)
			{
				if (row < this.sheet.RowCount - 1)
				{
					this.currentRow = row + 1;
				}
				else
				{
					// Returned for the last row (RowCount - 1) and beyond, including any row on a
					// sheet with no rows.
					this.currentRow = -1;
				}
				return this.currentRow;
			}
		}
	}
}
