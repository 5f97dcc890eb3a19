using FarPoint.Win;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Reconnects the footer data models read from a saved sheet to its worksheet: an aggregation
/// model (of the column footer or of a group footer) gets its holder and a hidden footer sheet of
/// the workbook for its formulas; a stored header/footer data model is replaced by one over the
/// worksheet's column footer. Without a worksheet everything passes through unchanged.
/// </summary>
internal class ColumnFooterDataModelInjector : IDeserializeInjector
{
    private readonly SpreadWorksheet2 worksheet;
    private readonly object holder;
    private readonly bool groupFooter;

    /// <param name="worksheet">The worksheet the footer belongs to (null: nothing is changed).</param>
    /// <param name="holder">The column footer or group footer that holds the model.</param>
    /// <param name="groupFooter">True for a group footer (its formulas cover the group's rows), false for the column footer.</param>
    public ColumnFooterDataModelInjector(SpreadWorksheet2 worksheet, object holder, bool groupFooter)
    {
        this.worksheet = worksheet;
        this.holder = holder;
        this.groupFooter = groupFooter;
    }

    public object Preprocess(object value)
    {
        if (worksheet == null || value == null)
        {
            return value;
        }
        // Exact types, so that models derived from these are left as they are.
        System.Type type = value.GetType();
        if (type == typeof(AggregationDataModel))
        {
            AggregationDataModel model = (AggregationDataModel)value;
            model.Holder = holder;
            model.AttachFooterSheet(worksheet, groupFooter ? Enablement.Disabled : Enablement.Enabled, false);
        }
        else if (type == typeof(SubDefaultSheetDataModel))
        {
            value = new SubDefaultSheetDataModel(worksheet.ColumnFooter.RowCount, worksheet.ColumnCount, worksheet, Side.Side1);
        }
        return value;
    }
}
