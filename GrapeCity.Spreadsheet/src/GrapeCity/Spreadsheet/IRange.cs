using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A block of cells of a worksheet.</summary>
    public interface IRange
    {
        IWorksheet Worksheet { get; }

        int Row { get; }

        int Column { get; }

        int RowCount { get; }

        int ColumnCount { get; }

        /// <summary>A cell's value, or object[,] for a block; setting a single value fills every cell.</summary>
        object Value { get; set; }

        /// <summary>The formula of the first cell ("=..."), or its value as text; setting it sets every cell, references moving with each cell.</summary>
        string Formula { get; set; }

        /// <summary>The first cell's value as shown, formatted by its number format.</summary>
        string Text { get; set; }

        string NumberFormat { get; set; }

        bool Locked { get; set; }

        StyleFormat Style { get; }

        IRange Cells { get; }

        /// <summary>A cell relative to this range's first cell.</summary>
        IRange this[int row, int column] { get; }

        /// <summary>A block given by an address relative to this range's first cell.</summary>
        IRange this[string address] { get; }

        IRange EntireRow { get; }

        IRange EntireColumn { get; }

        ITable CreateTable(bool hasHeaders);

        void Clear();

        void ClearContents();

        /// <summary>Inserts empty rows (entire rows) or columns (entire columns) here, moving the others away.</summary>
        void Insert();

        /// <summary>Deletes these entire rows or columns; formulas naming deleted cells give #REF!.</summary>
        void Delete();

        /// <summary>The last row of the range.</summary>
        int Row2 { get; }

        /// <summary>The last column of the range.</summary>
        int Column2 { get; }

        /// <summary>A block given by sheet indexes (row -1: whole columns, column -1: whole rows).</summary>
        IRange this[int row, int column, int row2, int column2] { get; }

        /// <summary>The blocks of a range of several blocks (one block: the range itself).</summary>
        IReadOnlyList<IRange> Areas { get; }

        IFont Font { get; }

        IInterior Interior { get; }

        IBorders Borders { get; }

        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }

        int IndentLevel { get; set; }

        bool WrapText { get; set; }

        /// <summary>True when the entire rows (or columns) of the range are hidden; setting hides or shows them.</summary>
        bool Hidden { get; set; }

        /// <summary>The width of the first column in pixels; setting sizes every column of the range.</summary>
        double ColumnWidth { get; set; }

        /// <summary>The height of the first row in pixels; setting sizes every row of the range.</summary>
        double RowHeight { get; set; }

        /// <summary>The height of the whole range in pixels.</summary>
        double Height { get; }

        /// <summary>The legacy comment (note) of the first cell, or null.</summary>
        IComment Comment { get; }

        /// <summary>The threaded comment of the first cell, or null.</summary>
        ICommentThreaded CommentThreaded { get; }

        /// <summary>The data validation of the first cell, or null.</summary>
        IValidation Validation { get; }

        /// <summary>The merged block holding the first cell (the cell itself when not merged).</summary>
        IRange MergeArea { get; }

        /// <summary>True when the first cell lies in a merged block.</summary>
        bool MergeCells { get; }

        /// <summary>True when the first cell belongs to an array formula.</summary>
        bool HasArray { get; }

        /// <summary>The block of the array formula holding the first cell, or null.</summary>
        IRange CurrentArray { get; }

        /// <summary>The array formula of the first cell (with its "="), or null when the cell holds none.</summary>
        string FormulaArray { get; }

        /// <summary>True when the cell (row, column) lies in the range.</summary>
        bool Contains(int row, int column);

        /// <summary>The table holding the first cell, or null.</summary>
        ITable Table { get; }

        /// <summary>The pivot table holding the first cell, or null.</summary>
        PivotTables.IPivotTable PivotTable { get; }

        /// <summary>
        /// Splits the texts of the range's first column into columns from (destinationRow, destinationColumn) (-1: the
        /// range's own first cell), as Excel's Text to Columns does.
        /// </summary>
        void TextToColumns(int destinationRow, int destinationColumn, TextParsingType parsingType, TextQualifier textQualifier,
                           bool consecutiveDelimiter, bool tab, bool semicolon, bool comma, bool space, bool other, char otherChar,
                           System.Tuple<int, ColumnDataType>[] fieldInfo, char decimalSeparator, char thousandsSeparator, bool trailingMinusNumbers);

        /// <summary>What the first cell is in its pivot table, or null outside pivot tables.</summary>
        API.PivotTables.IPivotCell PivotCell { get; }

        /// <summary>The pivot field the first cell shows (a field label or an item of it), or null.</summary>
        PivotTables.IPivotField PivotField { get; }

        /// <summary>The pivot item the first cell shows, or null.</summary>
        PivotTables.IPivotItem PivotItem { get; }

        /// <summary>The sparkline groups of the range's cells.</summary>
        SparklineGroups SparklineGroups { get; }

        /// <summary>The formula of the first cell in R1C1 style ("=R[1]C"), or its value as text.</summary>
        string FormulaR1C1 { get; }

        /// <summary>The address with $ where asked, in A1 or R1C1 style (R1C1 relative to <paramref name="relativeTo"/>), with the sheet name when <paramref name="external"/>.</summary>
        string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle referenceStyle, bool external, IRange relativeTo);

        /// <summary>Makes the range the selection of its sheet (its first cell active).</summary>
        void Select();

        /// <summary>Makes the first cell active, keeping the selection when it holds the cell.</summary>
        void Activate();

        /// <summary>Merges the range (each row apart when <paramref name="across"/>); other values are dropped when <paramref name="dropValues"/>.</summary>
        void Merge(bool across, bool dropValues, bool notify);

        /// <summary>Sizes the columns (and rows) of the range to fit their text.</summary>
        void AutoFit(bool columns, bool rows);

        /// <summary>Puts an auto filter on the range, or takes the sheet's off when <paramref name="remove"/>.</summary>
        void AutoFilter(bool remove, bool notify);

        /// <summary>Puts the range on the workbook set's clipboard state (to be pasted), cut when <paramref name="cut"/>.</summary>
        void Copy(bool cut, bool notify);

        /// <summary>Clears what <paramref name="options"/> names (values, formats, comments...).</summary>
        void Clear(ManipulationOptions options);

        /// <summary>Gives every cell of the range the number format.</summary>
        void ApplyNumberFormat(NumberFormat format);

        /// <summary>Gives every cell of the range the parts <paramref name="format"/> sets.</summary>
        void ApplyStyleFormat(ref StyleFormat format);

        /// <summary>The range of <paramref name="rowCount"/> by <paramref name="columnCount"/> cells from the same first cell.</summary>
        IRange Resize(int rowCount, int columnCount);

        /// <summary>
        /// Fills the range as a what-if data table: the formula(s) of its first row or column computed again with the input
        /// cell(s) given each value of its first column (<paramref name="columnInput"/>) or first row (<paramref name="rowInput"/>);
        /// with both inputs, the formula is the top-left cell. <see cref="GrapeCity.CalcEngine.CellReference.Empty"/>: no such input.
        /// </summary>
        void DataTable(GrapeCity.CalcEngine.CellReference rowInput, GrapeCity.CalcEngine.CellReference columnInput);

        /// <summary><see cref="DataTable(GrapeCity.CalcEngine.CellReference, GrapeCity.CalcEngine.CellReference)"/> with the inputs as A1 references of the sheet (empty: none).</summary>
        void DataTable(string rowInput, string columnInput);
    }
}
