namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>A pivot table: fields placed as page filters, row and column labels, and summarised data.</summary>
    public interface IPivotTable
    {
        string Name { get; set; }

        IPivotCache PivotCache { get; }

        IPivotFields PivotFields { get; }

        IPivotFields DataFields { get; }

        ITableStyle TableStyle { get; set; }

        /// <summary>The cells the pivot table fills, page fields included.</summary>
        IRange TableRange { get; }

        string GrandTotalName { get; set; }

        /// <summary>Adds a data field summarising <paramref name="field"/> under <paramref name="caption"/>.</summary>
        IPivotField AddDataField(IPivotField field, string caption, ConsolidationFunction function);

        /// <summary>Reads the cache again and rewrites the cells.</summary>
        void Refresh();
    }
}
