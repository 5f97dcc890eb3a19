namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type that tells which cell properties it supports (for example "Text").
    /// </summary>
    public interface IPropertyAllowedSupport
    {
        bool IsPropertySupported(string propertyName);
    }
}
