/*
 * Event data that holds a row range and a row-to-visibility dictionary; the class is marked
 * obsolete and hidden from editors and designers. The dictionary starts empty and is handed out by
 * reference, so handlers fill it in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Model
{
    [Obsolete("This class is not supported anymore.")]
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public class RequestRowVisibleStatesEventArgs : EventArgs
    {
        private int _row;
        private int _rowCount;
        private Dictionary<int, bool> _requestedRowStates;

        public Dictionary<int, bool> RowVisibleStates { get { return _requestedRowStates; } }
        public int Row { get { return _row; } }
        public int RowCount { get { return _rowCount; } }

        public RequestRowVisibleStatesEventArgs(int row, int rowCount)
        {
            _row = row;
            _rowCount = rowCount;
            _requestedRowStates = new Dictionary<int, bool>();
        }
    }
}
