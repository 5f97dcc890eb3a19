using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A block of cells on a sheet, given to functions that accept references. Unlike
    /// <see cref="CalcArray"/>, GetValue takes sheet coordinates; Row and Column give the block's
    /// top-left cell.
    /// </summary>
    public abstract class CalcReference
    {
        public abstract int Row { get; }

        public abstract int Column { get; }

        public abstract int RowCount { get; }

        public abstract int ColumnCount { get; }

        public abstract object GetValue(int row, int column);

        /// <summary>
        /// Whether the cell holds a SUBTOTAL formula, which SUBTOTAL skips to avoid counting twice.
        /// </summary>
        public virtual bool IsSubtotal(int row, int column)
        {
            return false;
        }

        /// <summary>
        /// The whole sheet the block lies on, from which other blocks (as OFFSET moves to) are read.
        /// </summary>
        public virtual CalcReference GetSource()
        {
            return this;
        }

        /// <summary>
        /// Whether each row of the block is visible (index 0 is the block's top row), for the
        /// functions that skip hidden rows; null when the block knows no hidden rows.
        /// </summary>
        public virtual bool[] GetRowVisibles()
        {
            return null;
        }
    }
}
