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

        /// <summary>The address, such as "A1:C3".</summary>
        string Address { get; }

        /// <summary>A cell's value, or object[,] for a block; setting a single value fills every cell.</summary>
        object Value { get; set; }

        /// <summary>The formula of the first cell ("=..."), or its value as text; setting it sets every cell, references moving with each cell.</summary>
        string Formula { get; set; }

        /// <summary>The first cell's value as shown, formatted by its number format.</summary>
        string Text { get; }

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
    }
}
