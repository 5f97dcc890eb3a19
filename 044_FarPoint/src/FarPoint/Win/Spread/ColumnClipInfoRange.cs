/*
 * Keeps a fixed-length array of ColumnClipInfo slots, one per column, sized once in the
 * constructor; slots start null until assigned.
 */
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using System;
using System.Drawing.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the collection of ColumnClipInfo objects.
    /// </summary>
    [Serializable()]
    public class ColumnClipInfoRange
    {
        System.Array clpinfo;
        int columnCount;
        public ColumnClipInfoRange(int columnCount)
        {
            // A negative count becomes 1, while 0 is kept and gives an empty array; ColumnCount
            // reports the adjusted value.
            if (columnCount < 0)
                columnCount = 1;
            this.columnCount = columnCount;
            clpinfo = System.Array.CreateInstance(typeof(ColumnClipInfo), this.columnCount);
        }
        public ColumnClipInfo this[int column]
        {
            get
            {
                // Negative indices return null, and the setter ignores them. An index at or past
                // ColumnCount reaches Array.GetValue or SetValue, which throw
                // IndexOutOfRangeException.
                if (column < 0) return null;
                return (ColumnClipInfo)clpinfo.GetValue(column);
            }
            set
            {
                if (column < 0) return;
                clpinfo.SetValue(value, column);
            }
        }
        public int ColumnCount
        {
            get
            {
                return columnCount;
            }
        }
    }
}
