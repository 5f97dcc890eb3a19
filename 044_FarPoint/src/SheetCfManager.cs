/*
 * Conditional-format manager for a Spread worksheet adapter. It numbers newly created formatting
 * objects and falls back to the sheet's legacy conditional formats. CreateNewSplitableObject and
 * CreateNewSplitableObjectWithoutItem each clear skipSequenceId around their base call, so
 * CreateSplitableObject assigns a sequence ID only when called within them. IsAvailable and
 * OldConditionalFormatExecution consult the legacy formats on the active view's style model.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

internal class SheetCfManager : SpreadCfManager
{
  /// <summary>
  /// True except while one of the two create methods runs its base call.
  /// </summary>
  private bool skipSequenceId = true;

  public SheetCfManager(SpreadWorksheetAdapter worksheet) : base((GrapeCity.Spreadsheet.Win.SpreadWorksheet) worksheet)
  {
  }

  internal SpreadWorksheetAdapter HostWorksheet => (SpreadWorksheetAdapter) this.Worksheet;

  internal override GrapeCity.Spreadsheet.ConditionalFormatting CreateSplitableObject()
  {
    FarPoint.Win.Spread.ConditionalFormatting splitableObject = new FarPoint.Win.Spread.ConditionalFormatting(this);
    // The counter is read before the atomic increment. With NextSequenceId at 5, this object gets
    // 5 and the counter becomes 6.
    if (!this.skipSequenceId)
    {
      splitableObject.SequenceId = FarPoint.Win.Spread.ConditionalFormatting.NextSequenceId;
      System.Threading.Interlocked.Increment(ref FarPoint.Win.Spread.ConditionalFormatting.NextSequenceId);
    }
    return (GrapeCity.Spreadsheet.ConditionalFormatting) splitableObject;
  }

  /// <summary>
  /// True when the base manager reports formats, with its own recursion turned off. When recursive
  /// is true, the result is also true if the active view's DefaultSheetStyleModel holds any legacy
  /// conditional format in its cell, column, row or sheet-wide info. A non-recursive call ignores
  /// those legacy formats.
  /// </summary>
  public override bool IsAvailable(bool recursive)
  {
    if (base.IsAvailable(false))
      return true;
    if (recursive)
    {
      SheetView sheetView = this.HostWorksheet.ActiveView;
      if (sheetView != null && sheetView.StyleModel is DefaultSheetStyleModel styleModel && (styleModel.conditionalFormatCellInfo != null && !styleModel.conditionalFormatCellInfo.IsEmpty() || styleModel.conditionalFormatColumnInfo != null && styleModel.conditionalFormatColumnInfo.ItemCount != 0 || styleModel.conditionalFormatRowInfo != null && styleModel.conditionalFormatRowInfo.ItemCount != 0 || styleModel.sheetConditionalFormats != null && styleModel.sheetConditionalFormats.Count != 0))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Finds legacy format support on the active view's style model, either directly or as the target
  /// of a GroupStyleModel. It then asks that support for the named style that applies to this row,
  /// column and value, and converts a found style into a StyleFormat. With no support or no style,
  /// the result is StyleFormat.Empty and false.
  /// </summary>
  internal override bool OldConditionalFormatExecution(
    int row,
    int column,
    object cellValue,
    out StyleFormat styleFormat)
  {
    styleFormat = StyleFormat.Empty;
    SheetView sheetView = this.HostWorksheet.ActiveView;
    IConditionalFormatSupport conditionalFormatSupport = (IConditionalFormatSupport) null;
    if (this.HostWorksheet.ActiveView.StyleModel is IConditionalFormatSupport)
      conditionalFormatSupport = (IConditionalFormatSupport) this.HostWorksheet.ActiveView.StyleModel;
    else if (this.HostWorksheet.ActiveView.StyleModel is GroupStyleModel)
    {
      if (((GroupStyleModel) this.HostWorksheet.ActiveView.StyleModel).Target is IConditionalFormatSupport)
        conditionalFormatSupport = (IConditionalFormatSupport) ((GroupStyleModel) this.HostWorksheet.ActiveView.StyleModel).Target;
    }
    if (conditionalFormatSupport != null)
    {
      FarPoint.Win.Spread.NamedStyle conditionalFormat = conditionalFormatSupport.GetValidConditionalFormat(row, column, cellValue, sheetView.DataModel);
      if (conditionalFormat != null)
      {
        styleFormat = this.HostWorksheet.SpreadBook.ConvertToStyleFormatFromStyleInfo((GrapeCity.Spreadsheet.Win.BaseStyleInfo) conditionalFormat);
        return true;
      }
    }
    return false;
  }

  internal override int CreateNewSplitableObjectWithoutItem(CfRule[] rules)
  {
    // Numbering is enabled only for objects created during this base call.
    this.skipSequenceId = false;
    int objectWithoutItem = base.CreateNewSplitableObjectWithoutItem(rules);
    this.skipSequenceId = true;
    return objectWithoutItem;
  }

  internal override int CreateNewSplitableObject(GrapeCity.Spreadsheet.ConditionalFormatting co)
  {
    // Same bracketing as CreateNewSplitableObjectWithoutItem, for a copy of an existing formatting
    // object.
    this.skipSequenceId = false;
    int splitableObject = base.CreateNewSplitableObject(co);
    this.skipSequenceId = true;
    return splitableObject;
  }
}
