using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A rectangular block of values handed to and returned by functions. Indexes are zero-based
    /// from the block's top-left corner.
    /// </summary>
    [Serializable]
    public abstract class CalcArray
    {
        public abstract int RowCount { get; }

        public abstract int ColumnCount { get; }

        public abstract object GetValue(int row, int column);
    }
}
