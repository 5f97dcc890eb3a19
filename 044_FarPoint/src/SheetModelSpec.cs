/*
 * A value type whose constructor takes a model region but stores nothing.
 */
using FarPoint.Win.Spread.Model;

internal struct SheetModelSpec
{
    public SheetModelSpec(DefaultSheetDataModel model, int row, int column, int rowCount, int columnCount, int options)
    {
    }
}
