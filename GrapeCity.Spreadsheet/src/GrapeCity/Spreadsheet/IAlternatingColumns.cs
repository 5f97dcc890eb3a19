namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Styles that repeat across the columns: column c takes style c mod Count, under the styles the cell, its row and its
    /// column have of their own and under the alternating row styles. Count 0 turns them off.
    /// </summary>
    public interface IAlternatingColumns
    {
        int Count { get; set; }

        IStyle this[int index] { get; }
    }
}
