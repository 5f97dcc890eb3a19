/*
 * Holds a row's index and its cell values, both set only by the constructor. Cells returns the
 * very array that was passed in, so changes made to that array show through.
 */
using System;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class RowElement
    {
        private int _index;
        private object[] _Cells;
        public int Index
        {
            get { return this._index; }
        }
        public object[] Cells
        {
            get { return this._Cells; }
        }
        public RowElement(int index, object[] cells)
        {
            this._index = index;
            this._Cells = cells;
        }
    }
}
