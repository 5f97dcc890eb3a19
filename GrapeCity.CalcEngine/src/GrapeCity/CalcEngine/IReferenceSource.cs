namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A sheet as the formula engine sees it: cells it can read, its size, and the way to other sheets and names
    /// of its workbook.
    /// </summary>
    public interface IReferenceSource
    {
        /// <summary>The sheet name used in references such as Sheet1!A1.</summary>
        string Name { get; }

        /// <summary>The place of the source among the sheets a 3-D reference runs over (its sheet index).</summary>
        int Get3DReferenceIndex();

        int RowCount { get; }

        int ColumnCount { get; }

        /// <summary>The computed value of a cell: null, double, string, bool, <see cref="CalcError"/> or DateTime.</summary>
        object GetCellValue(int row, int column);

        /// <summary>The last row and column holding anything (-1 when empty); bounds whole-row/column references.</summary>
        void GetUsedBounds(out int lastRow, out int lastColumn);

        /// <summary>Another sheet of the same workbook, or null.</summary>
        IReferenceSource FindSource(string sheetName);

        /// <summary>The sheets of the same workbook from one to another (in either order), as a 3-D reference runs over them; null when either is missing.</summary>
        IReferenceSource[] FindSources(string firstSheetName, string lastSheetName);

        /// <summary>The formula of a defined name visible from this sheet (sheet scope first), or null.</summary>
        Expression FindName(string name, out IReferenceSource nameSource);
    }
}
