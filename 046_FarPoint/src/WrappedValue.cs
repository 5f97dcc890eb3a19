/// <summary>
/// A cell value as it is exported: the value the cell holds together with the value written to the file in its
/// place (the formatted text, the plain text of rich text, or null), for the cell at row, column.
/// </summary>
internal sealed class WrappedValue
{
    private readonly int row;
    private readonly int column;
    private readonly object value;
    private readonly object newValue;

    internal WrappedValue(int row, int column, object value, object newValue)
    {
        this.row = row;
        this.column = column;
        this.value = value;
        this.newValue = newValue;
    }

    /// <summary>The value written to the file in place of the cell's own value.</summary>
    internal object NewValue
    {
        get { return newValue; }
    }
}
