/*
 * Reads and writes one bound cell's value through the owning sheet's data model for a single
 * SpreadDataColumn. A read converts the stored value to the column's DataType and returns
 * DBNull.Value if the lookup or the conversion throws. A write passes the value through unchanged.
 */
using System;
using System.Data;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model; 

namespace FarPoint.Win.Spread.Data
{
    public class DefaultSpreadDataViewDataFormatter : ISpreadDataViewDataFormatter
    {
        #region Fields
        /// <summary>
        /// This column's DataType decides the conversion in GetCellValue. The constructor rejects
        /// null.
        /// </summary>
        private SpreadDataColumn _owner;
        #endregion

        #region Constructor
        public DefaultSpreadDataViewDataFormatter(SpreadDataColumn ownerColumn)
        {
            if (ownerColumn == null)
                throw new ArgumentNullException("ownerColumn");

            _owner = ownerColumn;
        }
        #endregion

        #region ISpreadDataViewDataFormatter Members

        public object GetCellValue(Cell cell)
        {
            object value = null;

            try
            {
                value = cell.OwningSheetView.DataModel.GetValue(cell.Row.Index, cell.Column.Index);

                // Convert.ChangeType throws for input such as "abc" into Int32 or null into a
                // value type, and the catch below turns that into DBNull.Value.
                value = Convert.ChangeType(value,_owner.DataType);
            }
            catch
            {
                value = DBNull.Value;
            }
            
            return value;
        }

        public void SetCellValue(Cell cell, object value)
        {
            cell.OwningSheetView.DataModel.SetValue(cell.Row.Index, cell.Column.Index, value);
        }
        #endregion
    }
}
