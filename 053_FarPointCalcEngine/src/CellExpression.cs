/*
 * Holds a reference to one cell in a formula's expression tree: its row, its column, and a
 * relative flag for each. RowCount and ColumnCount are fixed at 1, so code that handles any
 * ReferenceExpression treats this as a one-by-one block.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A single cell of the formula's own sheet, as A1 or R[1]C[-2].
    /// </summary>
    [Serializable]
    public class CellExpression : ReferenceExpression
    {
        private int row;
        private int column;
        /// <summary>
        /// Both flags are stored here and returned unchanged by RowRelative and ColumnRelative.
        /// Nothing in this class reads them or changes row or column because of them.
        /// </summary>
        private bool rowRelative;
        private bool columnRelative;

        /// <summary>
        /// An absolute reference to the cell at row, column.
        /// </summary>
        public CellExpression(int row, int column)
            : this(row, column, false, false)
        {
        }

        /// <summary>
        /// Stores all four values as given, with no check on sign or range. The two-argument
        /// constructor passes false for both flags.
        /// </summary>
        public CellExpression(int row, int column, bool rowRelative, bool columnRelative)
        {
            this.row = row;
            this.column = column;
            this.rowRelative = rowRelative;
            this.columnRelative = columnRelative;
        }

        public override int Row
        {
            get
            {
                return row;
            }
        }

        public override int Column
        {
            get
            {
                return column;
            }
        }

        /// <summary>
        /// Fixed at one, like ColumnCount, because this expression always names exactly one cell.
        /// </summary>
        public override int RowCount
        {
            get
            {
                return 1;
            }
        }

        public override int ColumnCount
        {
            get
            {
                return 1;
            }
        }

        public override bool RowRelative
        {
            get
            {
                return rowRelative;
            }
        }

        public override bool ColumnRelative
        {
            get
            {
                return columnRelative;
            }
        }
    }
}
