/*
 * Adapts a CalcReference to CalcArray, so code that reads arrays can read a cell range. The sizes
 * come from the reference, and each index pair is shifted by the reference's top-left row and
 * column.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Reads a reference as an array: index (0,0) is the reference's top-left cell.
    /// </summary>
    internal class ReferenceArray : CalcArray
    {
        private CalcReference reference;

        public ReferenceArray(CalcReference reference)
        {
            this.reference = reference;
        }

        public override int RowCount
        {
            get
            {
                return reference.RowCount;
            }
        }

        public override int ColumnCount
        {
            get
            {
                return reference.ColumnCount;
            }
        }

        public override object GetValue(int row, int column)
        {
            // Example: for a reference starting at row 4, column 2, GetValue(1, 0) reads row 5,
            // column 2.
            return reference.GetValue(reference.Row + row, reference.Column + column);
        }
    }
}
