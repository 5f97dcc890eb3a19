namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Kind of value an edit cell type works with; it chooses how the text of the cell is drawn
    /// (for example the hot-key prefix of text cells) and how its editor parses input.
    /// </summary>
    public enum EnumeratedType
    {
        None = 0,
        Text = 1,
        LABEL = 2,
        Number = 3,
        Currency = 4,
        Percent = 5,
        DateTime = 6,
        General = 7,
        RichText = 8,
        Custom_Cell_Type = 9,
        SavesDefaultValue = 10
    }
}
