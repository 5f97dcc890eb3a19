namespace FarPoint.Win.Spread
{
    /// <summary>
    /// SheetView Initializer.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ISheetViewInitializer
    {
        /// <summary>
        /// Initialize the SheetView object.
        /// </summary>
        /// <param name="sheetView"></param>
        void Initialize(SheetView sheetView);
    }
}
