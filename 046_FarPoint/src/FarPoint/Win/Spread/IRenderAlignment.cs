namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A renderer that decides the horizontal alignment of a cell whose alignment is General from
    /// the value it shows (numbers to the right, text to the left...).
    /// </summary>
    public interface IRenderAlignment
    {
        CellHorizontalAlignment GetHorizontalAlignment(object value);
    }
}
