/*
 * Holds a public list of table views together with a base row and column. The constructor clamps
 * negative bases to zero, e.g. (-3, 5) is stored as row 0, column 5, and it leaves the table list
 * null.
 */
using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    [Serializable]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class TableViewClipboardInfo
    {
        public List<TableView> tables;
        private int _baseRow;
        private int _baseColumn;

        public TableViewClipboardInfo(int baseRow, int baseCol)
        {
            _baseRow = baseRow < 0 ? 0 : baseRow;
            _baseColumn = baseCol < 0 ? 0 : baseCol;
        }

        public int BaseRow
        {
            get { return _baseRow; }
        }

        public int BaseColumn
        {
            get { return _baseColumn; }
        }
    }
}
