using FarPoint.Win;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Replaces span models created while a sheet is read with live ones: a sheet-wide model keeps its
/// spans in the worksheet, a header or footer model (a side given) in that area of the worksheet.
/// Objects of any other type pass through unchanged.
/// </summary>
internal class SpanModelDeserializeInjector : IDeserializeInjector
{
  /// <summary>
  /// Sentinel meaning no side was given; only the one-argument constructor leaves it set.
  /// </summary>
  private const Side UnsetSide = (Side) 255;

  private SpreadWorksheet2 worksheet;
  private Side side = UnsetSide;

  public SpanModelDeserializeInjector(SpreadWorksheet2 worksheet)
  {
    this.worksheet = worksheet;
  }

  public SpanModelDeserializeInjector(SpreadWorksheet2 worksheet, Side side)
  {
    this.worksheet = worksheet;
    this.side = side;
  }

  public object Preprocess(object obj)
  {
    System.Type type = obj.GetType();
    if (type != typeof (DefaultSheetSpanModel) && type != typeof (SubDefaultSheetSpanModel))
    {
      return obj;
    }
    GrapeCity.Spreadsheet.Worksheet sheet = this.worksheet;
    // Side2 is the row header, Side0 the column header, Side1 the column footer (as the sheet
    // attaches its header span models).
    switch (this.side)
    {
      case UnsetSide:
        return new DefaultSheetSpanModel(sheet);
      case Side.Side2:
        return new SubDefaultSheetSpanModel(this.side, sheet.RowHeader as GrapeCity.Spreadsheet.Worksheet);
      case Side.Side0:
        return new SubDefaultSheetSpanModel(this.side, sheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet);
      case Side.Side1:
        return new SubDefaultSheetSpanModel(this.side, sheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet);
    }
    return obj;
  }
}
