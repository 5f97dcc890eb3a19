/*
 * Keeps a fixed number of ColumnClipInfo slots in an array that is created once in the constructor
 * and reached through an indexer; each slot is null until set.
 */
namespace FarPoint.Win.Spread
{
    using System;

    [Serializable]
    public class ColumnClipInfoRange
    {
        private Array columnClipInfos;
        private int columnCount;

        public ColumnClipInfoRange(int columnCount)
        {
            // A negative count becomes 1, not 0, so new ColumnClipInfoRange(-3) has one slot,
            // while a count of 0 stays 0.
            if (columnCount < 0)
            {
                columnCount = 1;
            }

            this.columnCount = columnCount;

            this.columnClipInfos = Array.CreateInstance(typeof(ColumnClipInfo), this.columnCount);
        }

        public ColumnClipInfo this[int column]
        {
            get
            {
                // Negative indexes read as null, and writes to them are ignored. An index at or
                // past ColumnCount makes Array.GetValue or SetValue throw
                // IndexOutOfRangeException.
                if (column < 0)
                {
                    return null;
                }

                return (ColumnClipInfo)this.columnClipInfos.GetValue(column);
            }
            set
            {
                if (column < 0)
                {
                    return;
                }

                this.columnClipInfos.SetValue(value, column);
            }
        }

        public int ColumnCount
        {
            get
            {
                return this.columnCount;
            }
        }

    }
}
