namespace GrapeCity.Spreadsheet
{
    /// <summary>A header or footer area of a sheet (its cells a small sheet of their own) as programs use it.</summary>
    internal sealed class HeaderArea : IColumnHeader, IColumnFooter, IRowHeader
    {
        private readonly Worksheet owner;
        private readonly Worksheet area;
        private readonly bool columns;

        internal HeaderArea(Worksheet owner, Worksheet area, bool columns)
        {
            this.owner = owner;
            this.area = area;
            this.columns = columns;
        }

        public bool Visible
        {
            get => area.Visible == SheetVisibility.Visible;
            set => area.Visible = value ? SheetVisibility.Visible : SheetVisibility.Hidden;
        }

        public int RowCount
        {
            get => area.RowCount;
            set => area.RowCount = value;
        }

        public int ColumnCount
        {
            get => area.ColumnCount;
            set => area.ColumnCount = value;
        }

        public IRange Cells => area.Cells;
    }
}
