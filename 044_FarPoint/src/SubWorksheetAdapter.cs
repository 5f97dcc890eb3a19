/*
 * Sub-worksheet bridge that keeps a Spread sub data model in step with row and column insertions
 * and removals, and takes header labels from the parent sheet's active view. SheetDataModel is
 * assigned from outside. While it is null, structural changes skip the model, and
 * CurrentSheetView, and with it both label methods, gives null.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;

internal sealed class SubWorksheetAdapter : SubWorksheetBridge, ISpreadsheet, IColumnHeader, IRowHeader, IColumnFooter
{
  /// <summary>
  /// Its _worksheet decides which worksheet's active view supplies labels.
  /// </summary>
  internal SubDefaultSheetDataModel SheetDataModel;

  public SubWorksheetAdapter(Worksheet worksheet, WorksheetSubType subType, GrapeCity.Spreadsheet.Win.Factory factory)
    : base(worksheet, subType, (GrapeCity.Spreadsheet.Factory) factory)
  {
  }

  internal SheetView CurrentSheetView
  {
    get
    {
      // Null unless the data model exists and its worksheet is a SpreadWorksheetAdapter.
      return this.SheetDataModel == null || !(this.SheetDataModel._worksheet is SpreadWorksheetAdapter worksheet) ? (SheetView) null : worksheet.ActiveView;
    }
  }

  public SpreadWinLayoutManager WinLayoutManager => this.LayoutManager as SpreadWinLayoutManager;

  internal override void InsertColumnExtra(int column, int count)
  {
    if (this.SheetDataModel == null)
      return;
    this.SheetDataModel.InsertColumnsDirect(column, count);
  }

  internal override void InsertRowExtra(int row, int count)
  {
    if (this.SheetDataModel == null)
      return;
    this.SheetDataModel.InsertRowsDirect(row, count);
  }

  internal override void RemoveColumnExtra(int column, int count)
  {
    if (this.SheetDataModel == null)
      return;
    this.SheetDataModel.RemoveColumnsDirect(column, count);
  }

  internal override void RemoveRowExtra(int row, int count)
  {
    if (this.SheetDataModel == null)
      return;
    this.SheetDataModel.RemoveRowsDirect(row, count);
  }

  /// <summary>
  /// When changed is true, the base is called with changed set to false, and the UI manager is
  /// notified directly with the ValueChange flag cleared. For example, a category of ValueChange
  /// alone becomes no flags, while any other flags pass through.
  /// </summary>
  protected override void OnRowColumnChanged(
    int row,
    int column,
    int rows,
    int columns,
    bool changed,
    ActionCategory category = ActionCategory.ValueChange,
    bool isUndoRedo = false)
  {
    if (changed)
    {
      base.OnRowColumnChanged(row, column, rows, columns, false, category, isUndoRedo);
      this.NotifyUIManager(row, column, rows, columns, category & ~ActionCategory.ValueChange, true, isUndoRedo);
    }
    else
      base.OnRowColumnChanged(row, column, rows, columns, changed, category, isUndoRedo);
  }

  protected internal override string GetColumnLabel(int row, int column)
  {
    SheetView sheetView = this.CurrentSheetView;
    // The model column is mapped to its view column, and the row is passed unchanged.
    return sheetView == null ? (string) null : sheetView.GetColumnLabel(row, sheetView.GetViewColumnFromModelColumn(column));
  }

  protected override string GetRowLabel(int row, int column)
  {
    SheetView sheetView = this.CurrentSheetView;
    // The model row is mapped to its view row, and the column is passed unchanged.
    return sheetView == null ? (string) null : sheetView.GetRowLabel(sheetView.GetViewRowFromModelRow(row), column);
  }
}
