/*
 * Kinds of change reported for a sheet data model.
 */
namespace FarPoint.Web.Spread.Model
{
    public enum SheetDataModelEventType
    {
        CellsUpdated,
        RowsAdded,
        RowsRemoved,
        ColumnsAdded,
        ColumnsRemoved,
        ModelUpdated
    }
}
