using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Represents a provider for a single string value.
    /// </summary>
    public class StringSegmentData : ISegmentData, ISegmentMatrixData
    {
        /// <summary>
        /// Null is allowed and is returned as the single value.
        /// </summary>
        private string _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringSegmentData"/> class with a string value.
        /// </summary>
        /// <param name="value">A string value is used for data provider.</param>
        public StringSegmentData(string value)
        {
            this._value = value;
        }

        /// <summary>
        /// Gets data count of this provider.
        /// </summary>
        int ISegmentData.Count
        {
            // Always exactly one item, so index 0 is the only valid index.
            get { return 1; }
        }

        /// <summary>
        /// Gets value in index 0.
        /// </summary>
        /// <param name="index">The index is must be 0.</param>
        object ISegmentData.GetValue(int index)
        {
            if (index == 0)
            {
                return this._value;
            }
            else
            {
                // Any index other than 0, including a negative one, throws.
                throw new ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// Gets whether the provider contains string value.
        /// </summary>
        /// <returns><c>true</c> always.</returns>
        public bool ContainStringValue()
        {
            // Always true, whatever the value, even when it is null.
            return true;
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        public string Value
        {
            get
            {
                return this._value;
            }
        }

        /// <summary>
        /// This event is not necessary. It is only as implementation in case user calls this in script.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public event SegmentDataChangedEventHandler DataChanged
        {
            // Handlers are dropped because the value cannot change after construction, so no event
            // ever fires.
            add { }
            remove { }
        }

        int ISegmentMatrixData.ColumnCount
        {
            // Seen as a 1 by 1 matrix; the only cell is (0, 0).
            get { return 1; }
        }

        int ISegmentMatrixData.RowCount
        {
            get { return 1; }
        }

        object ISegmentMatrixData.GetValue(int row, int column)
        {
            // Row is checked before column, so (1, 1) reports "row".
            if (row != 0)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column != 0)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            return this._value;
        }

        /// <summary>
        /// This event is not necessary. It is only as implementation in case user calls this in script.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        event SegmentDataChangedEventHandler ISegmentMatrixData.DataChanged
        {
            add { }
            remove { }
        }
    }
}
