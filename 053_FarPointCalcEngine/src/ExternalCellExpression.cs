/*
 * Represents a one-cell reference into another source. It stores the source object, a row and
 * column, and one relative flag per axis; the size properties are fixed at one row and one column.
 */
using System;


namespace FarPoint.CalcEngine
{
    [Serializable]
    public class ExternalCellExpression : ExternalReferenceExpression
    {
        private object source;
        private int row;
        private int column;
        private bool rowRelative;
        private bool columnRelative;

        /// <summary>
        /// Shorthand for an absolute reference, with both relative flags false.
        /// </summary>
        public ExternalCellExpression(object source, int row, int column)
            : this(source, row, column, false, false)
        {
        }

        /// <summary>
        /// Every value is stored as given, with no check of the source or the position.
        /// </summary>
        public ExternalCellExpression(object source, int row, int column, bool rowRelative, bool columnRelative)
        {
            this.source = source;
            this.row = row;
            this.column = column;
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

        /// <summary>
        /// A single cell, so both counts are the constant 1.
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

        /// <summary>
        /// Row and column relativity are separate, so a reference can be absolute on one axis and
        /// relative on the other.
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
