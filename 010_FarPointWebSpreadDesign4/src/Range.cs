namespace FarPoint.Web.Spread.Design4
{
    using System.Globalization;

    /// <summary>
    /// A selection or active cell as the client grid reports it: the grid's id, the kind of
    /// range ("Cell", "Row", "Column", "Table"), its position in the rendered table, its size and
    /// its position in the sheet.
    /// </summary>
    internal struct Range
    {
        public Range(string spreadId, string type, int clientRow, int clientCol, int rowCount, int colCount, int row, int col)
            : this()
        {
            SpreadID = spreadId;
            Type = type;
            ClientRow = clientRow;
            ClientCol = clientCol;
            RowCount = rowCount;
            ColCount = colCount;
            Row = row;
            Col = col;
        }

        public string SpreadID { get; private set; }
        public string Type { get; private set; }
        public int ClientRow { get; private set; }
        public int ClientCol { get; private set; }
        public int RowCount { get; private set; }
        public int ColCount { get; private set; }
        public int Row { get; private set; }
        public int Col { get; private set; }

        /// <summary>
        /// Reads a range the client script gives as "id,type,clientRow,clientCol,rowCount,colCount,row,col".
        /// </summary>
        public static Range Parse(string text)
        {
            string[] parts = text.Split(',');
            return new Range(parts[0], parts[1], Int(parts[2]), Int(parts[3]), Int(parts[4]), Int(parts[5]), Int(parts[6]), Int(parts[7]));
        }

        private static int Int(string text)
        {
            return int.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
