/*
 * Keeps multi-cell ranges keyed by an origin cell, with one range per origin after each successful
 * SetCellRange. Single cells are refused and leave the list as it was. Otherwise any range with
 * the same origin is removed and the new one appended. Enumeration returns either every range or
 * only those intersecting a query block. It uses a lazy enumerator that reads the model's live
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    [Serializable]
    internal class FlowCellModel
    {
        // Methods
        public void Clear()
        {
            this.items.Clear();
        }

        public IEnumerator GetItems()
        {
            return this.items.GetEnumerator();
        }

        public IEnumerator EnumerateIntersecting(int row, int column, int rowSpan, int columnSpan)
        {
            return new FlowCellModel.IntersectingEnumerator(this, row, column, rowSpan, columnSpan);
        }

        /// <summary>
        /// The range's own row and column serve as its origin.
        /// </summary>
        public bool AddCell(int row, int column, int rowSpan, int columnSpan)
        {
            return this.SetCellRange(row, column, rowSpan, columnSpan, row, column);
        }

        public bool SetCellRange(int row, int column, int rowSpan, int columnSpan, int hiddenRow, int hiddenColumn)
        {
            // A span of 1 or less in both directions is a single cell. It is not stored, false is
            // returned, and any existing range for that origin stays in place.
            if ((columnSpan <= 1) && (rowSpan <= 1))
            {
                return false;
            }
            // This instance is only used to compare origins; a separate one is appended below.
            AnchoredCellRange range3 = new AnchoredCellRange(row, column, rowSpan, columnSpan, hiddenRow, hiddenColumn);
            int index = 0;
            // The index advances only when nothing is removed, so adjacent matches are all
            // dropped.
            while (index < this.items.Count)
            {
                AnchoredCellRange range = (AnchoredCellRange)this.items[index];
                if ((range.OriginRow == range3.OriginRow) && (range.OriginColumn == range3.OriginColumn))
                {
                    this.items.RemoveAt(index);
                }
                else
                {
                    index++;
                }
            }
            // Appending puts a replaced range at the end of enumeration order.
            this.items.Add(new AnchoredCellRange(row, column, rowSpan, columnSpan, hiddenRow, hiddenColumn));
            return true;
        }

        // Fields
        private ArrayList items = new ArrayList();

        // Nested Types
        private class IntersectingEnumerator : IEnumerator
        {
            // Methods
            public IntersectingEnumerator(FlowCellModel owner, int row, int column, int rowSpan, int columnSpan)
            {
                this.owner = owner;
                this.row = row;
                this.column = column;
                this.rowSpan = rowSpan;
                this.columnSpan = columnSpan;
                this.position = -1;
                // Row and column both -1 select every range and the spans are ignored. -1 in only
                // one of them still goes through Intersects.
                if ((row == -1) && (column == -1))
                {
                    this.matchAll = true;
                }
            }

            public bool MoveNext()
            {
                // Each call reads the owner's current list, with no snapshot or version check.
                this.position++;
                if (!this.matchAll)
                {
                    while ((this.position < owner.items.Count) && !((FarPoint.Win.Spread.Model.CellRange)owner.items[this.position]).Intersects(this.row, this.column, this.rowSpan, this.columnSpan))
                    {
                        this.position++;
                    }
                }
                // The position only grows, so once past the end every later call keeps returning
                // false until Reset.
                return (this.position < owner.items.Count);
            }

            public void Reset()
            {
                this.position = -1;
            }

            // Properties
            public object Current
            {
                get
                {
                    // Reading Current before the first MoveNext, or after MoveNext returned false,
                    // throws InvalidOperationException.
                    if ((0 <= this.position) && (this.position < owner.items.Count))
                    {
                        return owner.items[this.position];
                    }
                    throw new InvalidOperationException();
                }
            }

            // Fields
            private FlowCellModel owner;
            private int row;
            private int column;
            private int rowSpan;
            private int columnSpan;
            private int position;
            private bool matchAll;
        }
    }
}
