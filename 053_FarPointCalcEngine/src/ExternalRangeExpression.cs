/*
 * Represents a rectangular block of cells in another source as a start row and column plus row and
 * column counts. It has one relative flag per axis, shared by the whole block.
 */
using System;


namespace FarPoint.CalcEngine
{
    [Serializable]
    public class ExternalRangeExpression : ExternalReferenceExpression
    {
        private object source;
        private int row;
        private int column;
        /// <summary>
        /// Size of the block. Row 2 and column 1 with counts 3 and 2 span rows 2 to 4 and columns 1
        /// to 2.
        /// </summary>
        private int rowCount;
        private int columnCount;
        private bool rowRelative;
        private bool columnRelative;

        /// <summary>
        /// Absolute form, with both relative flags false.
        /// </summary>
        public ExternalRangeExpression(object source, int row, int column, int rowCount, int columnCount)
            : this(source, row, column, rowCount, columnCount, false, false)
        {
        }

        /// <summary>
        /// Values are stored as given; the counts are not checked for zero or negative values.
        /// </summary>
        public ExternalRangeExpression(object source, int row, int column, int rowCount, int columnCount, bool rowRelative, bool columnRelative)
        {
            this.source = source;
            this.row = row;
            this.column = column;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            this.rowRelative = rowRelative;
            this.columnRelative = columnRelative;
        }

        public override object Source
        {
            get
            {
                return source;
            }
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

        /// <summary>
        /// One flag covers the whole block, so its first and last rows are relative or absolute
        /// together.
        /// </summary>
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
