/// <summary>
/// Replaces sheet data models met during deserialization with models tied to the given
/// SpreadWorksheet2. With no side given, Preprocess turns a WorksheetDataModel or an exact
/// DefaultSheetDataModel into a new WorksheetDataModel. A SubDefaultSheetDataModel is rebuilt with
/// counts from the worksheet area chosen by the side, and other values pass through.
/// </summary>
class WorksheetModelInjector : FarPoint.Win.IDeserializeInjector
{
    /// <summary>
    /// Marks that no side was passed; only the one-argument constructor leaves it set.
    /// </summary>
    private const Side UnsetSide = (Side)255;

    private SpreadWorksheet2 _worksheet;
    private Side _side = UnsetSide;

    public WorksheetModelInjector(SpreadWorksheet2 worksheet)
    {
        _worksheet = worksheet;
    }

    public WorksheetModelInjector(SpreadWorksheet2 worksheet, Side side)
    {
        _worksheet = worksheet;
        _side = side;
    }

    public object Preprocess(object value)
    {
        // value must not be null, since GetType on null throws NullReferenceException.
        var type = value.GetType();

        if (_side == UnsetSide)
        {
            // The exact type test lets other DefaultSheetDataModel subclasses through unchanged.
            if (value is FarPoint.Win.Spread.Model.WorksheetDataModel || type == typeof(FarPoint.Win.Spread.Model.DefaultSheetDataModel))
            {
                return new FarPoint.Win.Spread.Model.WorksheetDataModel(_worksheet);
            }
        }
        if (type == typeof(FarPoint.Win.Spread.Model.SubDefaultSheetDataModel))
        {
            int rowCount, columnCount;
            switch (_side)
            {
                case Side.Side0:
                    rowCount = _worksheet.ColumnHeader.RowCount;
                    columnCount = _worksheet.ColumnCount;
                    break;
                case Side.Side2:
                    rowCount = _worksheet.RowCount;
                    columnCount = _worksheet.RowHeader.ColumnCount;
                    break;
                // This covers unlisted sides, including the unset marker, and takes its row count
                // from ColumnFooter.
                default:
                    rowCount = _worksheet.ColumnFooter.RowCount;
                    columnCount = _worksheet.ColumnCount;
                    break;
            }
            value = new FarPoint.Win.Spread.Model.SubDefaultSheetDataModel(rowCount, columnCount, _worksheet, _side);
        }
        return value;
    }
}
