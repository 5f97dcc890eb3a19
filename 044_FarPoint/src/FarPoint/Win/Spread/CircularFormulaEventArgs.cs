/*
 * Circular-formula event data builds its list of circular cells lazily. The first read of
 * CircularCells asks the spread manager to gather them and then keeps the manager's CircularInfos
 * list.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections.Generic;

    public class CircularFormulaEventInfo
    {
        internal object cellHolder;
        internal int row;
        internal int column;
        public object CellHolder
        {
            get { return cellHolder; }
        }
        public int Row
        {
            get { return row; }
        }
        public int Column
        {
            get { return column; }
        }

        public CircularFormulaEventInfo(object holder, int row, int column)
        {
            this.cellHolder = holder;
            this.row = row;
            this.column = column;
        }
    }

    public class CircularFormulaEventArgs : EventArgs
    {
        internal SpreadWinUIManager spreadManager;
        List<CircularFormulaEventInfo> list = null;
        public CircularFormulaEventArgs() { }
        public List<CircularFormulaEventInfo> CircularCells
        {
            get
            {
                // spreadManager must be assigned before the first read. Once a non-null list is
                // cached, later reads return that same list without calling the manager again. If
                // CircularInfos is null, each read calls GetListCircularCell again.
                if (list == null)
                {
                    spreadManager.GetListCircularCell();
                    list = spreadManager.CircularInfos;
                }
                return list;
            }
        }

    }


}
