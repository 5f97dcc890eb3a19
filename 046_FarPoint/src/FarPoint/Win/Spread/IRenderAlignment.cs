namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A renderer that decides the alignment of a cell whose alignment is General from the value it
    /// shows (numbers to the right, text to the left...; the HTML export asks for both directions).
    /// </summary>
    public interface IRenderAlignment
    {
        CellHorizontalAlignment GetHorizontalAlignment(object value);

        CellVerticalAlignment GetVerticalAlignment(object value);
    }
}
