/*
 * Formats one bound column's cells by reading and writing the SheetView value at the given cell's
 * row and column index, and appends ": Customized format" in both directions.
 */
using System;
using FarPoint.Win.Spread.Data;
using FarPoint.Win.Spread;
namespace WindowsFormsApp1
{
    public class MySpreadDataViewDataFormatter : ISpreadDataViewDataFormatter
    {
        private SpreadDataColumn column;
        private SheetView sheetView;

        public SheetView SheetView
        {
            get { return sheetView; }
            set { sheetView = value; }
        }

        /// <summary>
        /// Only the column is checked for null; a null sheet view is accepted.
        /// </summary>
        public MySpreadDataViewDataFormatter(SpreadDataColumn ownerColumn, SheetView sheetView)
        {
            if (ownerColumn == null)
            {
                throw new ArgumentNullException("ownerColumn");
            }
            this.column = ownerColumn;
            SheetView = sheetView;
        }

        public object GetCellValue(Cell cell)
        {
            object obj = null;
            try
            {
                obj = SheetView.GetValue(cell.Row.Index, cell.Column.Index);
                // A null value becomes ": Customized format", because concatenation treats null as
                // empty.
                obj = obj + ": Customized format";
            }
            catch
            {
                // Any exception, including one from a null SheetView, yields this text.
                obj = " No value";
            }
            return obj;
        }

        public void SetCellValue(Cell cell, object value)
        {
            // A value read back after a write carries the suffix twice.
            SheetView.SetValue(cell.Row.Index, cell.Column.Index, value + ": Customized format");
        }
    }
}
