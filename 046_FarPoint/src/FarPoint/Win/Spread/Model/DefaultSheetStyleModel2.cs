namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Style model of a part of a sheet (the filter bar): a default style model that knows the sheet
    /// it belongs to, so the part can be moved to another sheet with its styles.
    /// </summary>
    internal class DefaultSheetStyleModel2 : DefaultSheetStyleModel
    {
        internal SheetView _sheetView;

        internal DefaultSheetStyleModel2(SheetView sheetView, int rowCount, int columnCount, NamedStyleCollection namedStyles)
            : base(rowCount, columnCount, namedStyles)
        {
            _sheetView = sheetView;
        }
    }
}
