using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// A piece of chart data held as constant values (an array constant of a formula, or a single
    /// number), seen as one row of values.
    /// </summary>
    [Serializable]
    public class ArraySegmentData : ISegmentData, ISegmentMatrixData
    {
        private readonly object[] values;

        public ArraySegmentData(IEnumerable<object> values)
        {
            this.values = values == null ? new object[0] : new List<object>(values).ToArray();
        }

        /// <summary>A segment of numbers (constant values a chart pads its series with).</summary>
        public ArraySegmentData(IEnumerable<double> values)
            : this(values == null ? null : System.Linq.Enumerable.Select(values, v => (object)v))
        {
        }

        public int Count
        {
            get { return this.values.Length; }
        }

        public object GetValue(int index)
        {
            if (index < 0 || index >= this.values.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return this.values[index];
        }

        int ISegmentMatrixData.RowCount
        {
            get { return this.values.Length == 0 ? 0 : 1; }
        }

        int ISegmentMatrixData.ColumnCount
        {
            get { return this.values.Length; }
        }

        object ISegmentMatrixData.GetValue(int row, int column)
        {
            if (row != 0)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            return this.GetValue(column);
        }

        /// <summary>Constant values never change, so the event is never raised.</summary>
        public event SegmentDataChangedEventHandler DataChanged
        {
            add { }
            remove { }
        }
    }
}
