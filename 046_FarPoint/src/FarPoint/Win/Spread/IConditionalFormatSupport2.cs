namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A style model that takes the whole list of conditional formats of a cell, row or column at
    /// once.
    /// </summary>
    public interface IConditionalFormatSupport2
    {
        bool SetConditionalFormat(int row, int column, ConditionalFormat[] conditionalFormats);
    }
}
