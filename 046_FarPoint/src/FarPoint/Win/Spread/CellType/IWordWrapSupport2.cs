namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type that tells whether the sheet may measure its cells when it fits row heights to
    /// their contents (the sheet otherwise skips cell types that are not text cell types).
    /// </summary>
    internal interface IWordWrapSupport2
    {
        bool AllowGetPreferredRowHeigh { get; }
    }
}
