namespace GrapeCity.Spreadsheet
{
    /// <summary>Helpers over arrays of blocks.</summary>
    public static class ArrayHelper
    {
        /// <summary>The smallest first row and the smallest first column over blocks (-1 each when there is none).</summary>
        public static void FindTopLeft(System.Collections.Generic.IList<Reference> references, out int row, out int column)
        {
            row = column = -1;
            if (references == null) return;
            foreach (var r in references)
            {
                if (row < 0 || r.Row < row) row = r.Row;
                if (column < 0 || r.Column < column) column = r.Column;
            }
        }
    }
}
