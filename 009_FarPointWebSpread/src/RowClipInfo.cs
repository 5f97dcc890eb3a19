using System;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// A structure containing an array of RowClipInfo.
    /// (You need the same number of rows as you are clipping.)
    /// </summary>
    [Serializable()]
    public class RowClipInfoRange
    {
        private Array _rows;
        private int _rowCount;

        public RowClipInfoRange(int rowCount)
        {
            // A negative count is turned into 1.
            if (rowCount < 0)
                rowCount = 1;
            _rowCount = rowCount;

            _rows = Array.CreateInstance(typeof(RowClipInfo), _rowCount);
        }

        // indexers
        public RowClipInfo this[int row]
        {
            get
            {
                // Negative indices read as null; indices at or past RowCount reach Array.GetValue
                // and throw.
                if (row < 0)
                    return null;
                else
                    return (RowClipInfo)_rows.GetValue(row);
            }
            set
            {
                if (row < 0)
                    return;
                _rows.SetValue(value, row);
            }
        }

        // properties
        public int RowCount
        {
            get { return _rowCount; }
        }
    }


    /// <summary>
    /// A structure containing row information related to clipping a range of cells.
    /// </summary>
    [Serializable()]
    public class RowClipInfo
    {
        private string _sheetName;
        /// <summary>
        /// Defaults for a clipped row: 20 high, visible and resizable.
        /// </summary>
        private float _height = 20.0f;
        private bool _visible = true;
        private bool _resizable = true;
        private MergePolicy _mergePolicy;

        public RowClipInfo()
        {}

        // properties
        public float Height
        {
            get { return _height; }
            set { _height = value; }
        }
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        public bool Resizable
        {
            get { return _resizable; }
            set { _resizable = value; }
        }
        public MergePolicy MergePolicy
        {
            get { return _mergePolicy; }
            set { _mergePolicy = value; }
        }
        public string SheetName
        {
            get { return _sheetName; }
            set { _sheetName = value; }
        }
    } // end of class RowClipInfo

}
