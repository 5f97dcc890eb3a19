using System;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The grid's layer over a worksheet data validator: a validator checks a value of a cell of
    /// one of the ranges of its data validation (rangeIndex).
    /// </summary>
    [Serializable]
    public abstract class SpreadDataValidator : DataValidator
    {
        protected SpreadDataValidator()
        {
        }

        /// <summary>
        /// Checks the value of the cell (row, column) of the range rangeIndex of the data validation.
        /// </summary>
        protected internal abstract bool IsValid(int rangeIndex, int row, int column, object value);

        /// <summary>
        /// The worksheet asks with the cell only; the first range of the validation is meant.
        /// </summary>
        public override bool IsValid(Worksheet sheet, int row, int column, object value)
        {
            return IsValid(0, row, column, value);
        }
    }
}
