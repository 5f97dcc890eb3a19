using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A block of cells of the formula's own sheet, as A1:B5, A:A or 3:3. A whole column has an
    /// absolute row of -1 and a row count of -1; a whole row the same on the column side.
    /// </summary>
    [Serializable]
    public class RangeExpression : ReferenceExpression
    {
        private int row;
        private int column;
        private int rowCount;
        private int columnCount;
        private bool rowRelative;
        private bool columnRelative;

        /// <summary>
        /// An absolute reference to the block.
        /// </summary>
        public RangeExpression(int row, int column, int rowCount, int columnCount)
            : this(row, column, rowCount, columnCount, false, false)
        {
        }

        public RangeExpression(int row, int column, int rowCount, int columnCount, bool rowRelative, bool columnRelative)
        {
            this.row = row;
            this.column = column;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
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

        public override int RowCount
        {
            get
            {
                return rowCount;
            }
        }

        public override int ColumnCount
        {
            get
            {
                return columnCount;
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
