namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A column of a <see cref="Table"/>: its name, its calculated-column formula, what its totals cell shows, and the
    /// formats and named styles of its header, data and totals cells.
    /// </summary>
    public sealed class TableColumn
    {
        private DifferentialFormat headerRowFormatting, dataRowFormatting, totalsRowFormatting;

        internal TableColumn(Table table, int id, string name, bool autoNamed)
        {
            Table = table;
            Id = id;
            StoredName = name;
            IsAutoNamed = autoNamed;
        }

        public Table Table { get; }

        /// <summary>The column's number in its table, kept while columns are inserted, removed or moved (1 for the first column made).</summary>
        public int Id { get; }

        /// <summary>The column's place in its table (0 for the first column).</summary>
        public int Index => Table.IndexOfColumn(this);

        /// <summary>The column's name: its header cell's text while the table shows headers.</summary>
        public string Name
        {
            get => Table.GetColumnName(Index);
            set => Table.SetColumnName(Index, value);
        }

        internal string StoredName { get; set; }

        internal bool IsAutoNamed { get; set; }

        /// <summary>The formula of the calculated column (written for its first data row), or null.</summary>
        public string Formula { get; internal set; }

        /// <summary>What the totals cell computes (None: a custom formula or a label; Automatic: nothing set).</summary>
        public TotalsCalculation TotalsRowFunction { get; internal set; } = TotalsCalculation.Automatic;

        /// <summary>The formula of the totals cell, or null.</summary>
        public string TotalsRowFormula { get; internal set; }

        /// <summary>The text of the totals cell, or null.</summary>
        public string TotalsRowLabel { get; internal set; }

        public DifferentialFormat HeaderRowFormatting => headerRowFormatting ?? (headerRowFormatting = new DifferentialFormat());

        public DifferentialFormat DataRowFormatting => dataRowFormatting ?? (dataRowFormatting = new DifferentialFormat());

        public DifferentialFormat TotalsRowFormatting => totalsRowFormatting ?? (totalsRowFormatting = new DifferentialFormat());

        public bool HasHeaderRowFormatting => headerRowFormatting != null && !headerRowFormatting.IsEmpty();

        public bool HasDataRowFormatting => dataRowFormatting != null && !dataRowFormatting.IsEmpty();

        public bool HasTotalsRowFormatting => totalsRowFormatting != null && !totalsRowFormatting.IsEmpty();

        /// <summary>The named style of the header cell, or null.</summary>
        public string HeaderRowStyle { get; internal set; }

        /// <summary>The named style of the data cells, or null.</summary>
        public string DataRowStyle { get; internal set; }

        /// <summary>The named style of the totals cell, or null.</summary>
        public string TotalsRowStyle { get; internal set; }

        /// <summary>The cell type the column's data cells edit and show with (a host's object), or null.</summary>
        public ICellType CellType { get; set; }

        public override string ToString() => Name;
    }
}
