using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A block of cells on the sheet of another reference, as OFFSET, INDEX and the intersection
    /// operator return. Cells are read through the sheet the given reference lies on.
    /// </summary>
    internal class SubReference : CalcReference
    {
        private CalcReference source;
        private int row;
        private int column;
        private int rowCount;
        private int columnCount;

        public SubReference(CalcReference reference, int row, int column, int rowCount, int columnCount)
        {
            this.source = reference.GetSource() ?? reference;
            this.row = row;
            this.column = column;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        public override int Row
        {
            get
            {
                return row;
            }
        }

        public override int Column
        {
            get
            {
                return column;
            }
        }

        public override int RowCount
        {
            get
            {
                return rowCount;
            }
        }

        public override int ColumnCount
        {
            get
            {
                return columnCount;
            }
        }

        public override object GetValue(int row, int column)
        {
            return source.GetValue(row, column);
        }

        public override bool IsSubtotal(int row, int column)
        {
            return source.IsSubtotal(row, column);
        }

        public override CalcReference GetSource()
        {
            return source;
        }
    }
}
