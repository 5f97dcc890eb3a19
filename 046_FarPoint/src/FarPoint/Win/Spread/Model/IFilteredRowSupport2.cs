namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// A style model that can take the filter style off a single row.
    /// </summary>
    internal interface IFilteredRowSupport2
    {
        void RemoveFilterRowFormats(int rowIndex);
    }
}
