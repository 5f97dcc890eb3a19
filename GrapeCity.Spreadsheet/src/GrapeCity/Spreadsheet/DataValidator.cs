namespace GrapeCity.Spreadsheet
{
    /// <summary>A check a host adds to a data validation rule.</summary>
    public abstract class DataValidator
    {
        /// <summary>True when the value passes for the cell (row, column).</summary>
        public abstract bool IsValid(Worksheet sheet, int row, int column, object value);
    }
}
