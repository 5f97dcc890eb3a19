using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A row found by a filter: its model row, to sort by, and the view row it is shown in.
    /// </summary>
    internal struct RowSortKey
    {
        public RowSortKey(int modelRow)
            : this()
        {
            ModelRow = modelRow;
        }

        public int ModelRow { get; private set; }

        public int ViewRow { get; set; }
    }
}
