namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Converts cell values to the text shown in a cell and text typed into a cell back to values.
    /// </summary>
    public interface IFormatter
    {
        /// <summary>
        /// Formats a value as the text the cell shows.
        /// </summary>
        string Format(object obj);
        /// <summary>
        /// Parses text into a cell value.
        /// </summary>
        object Parse(string s);
    }
}
