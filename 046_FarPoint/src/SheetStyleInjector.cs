/*
 * Hooks deserialization to swap sheet style models for ones bound to a given worksheet. Without a
 * side it turns sheet-level models into a synchronizing WorksheetStyleModel; with a side it
 * rebuilds sub-default models for that side and turns off one sheet feature. Other objects pass
 * through unchanged.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal class SheetStyleInjector : IDeserializeInjector
{
  /// <summary>
  /// Marks that no side was given; the one-argument constructor keeps it.
  /// </summary>
  private const Side UnsetSide = (Side) 255;

  private SpreadWorksheet2 worksheet;
  private Side side = UnsetSide;

  public SheetStyleInjector(SpreadWorksheet2 worksheet)
  {
    this.worksheet = worksheet;
  }

  public SheetStyleInjector(SpreadWorksheet2 worksheet, Side category)
  {
    this.worksheet = worksheet;
    this.side = category;
  }

  public object Preprocess(object obj)
  {
    System.Type type = obj.GetType();
    bool flag = false;
    SheetView sheet = this.worksheet.SheetView;
    // flag is true only for exactly DefaultSheetStyleModel, not for subclasses.
    if (obj is WorksheetStyleModel || (flag = type == typeof (DefaultSheetStyleModel)))
    {
      if (this.side == UnsetSide)
      {
        DefaultSheetStyleModel sheetStyleModel = (DefaultSheetStyleModel) obj;
        obj = new WorksheetStyleModel(this.worksheet, sheetStyleModel.Parent, sheetStyleModel.NamedStyles){ SynchronizeWorksheet = true };
        // The lock is pending only when the input was a plain DefaultSheetStyleModel.
        sheet.defaultsLockPending = flag;
      }
    }
    else if (type == typeof (SubDefaultSheetStyleModel))
    {
      obj = new SubDefaultSheetStyleModel(this.worksheet, this.side);
      // Sides not listed leave sheet settings as they are.
      switch (this.side)
      {
        case Side.Side2:
          sheet.AllowUserFormulas = false;
          break;
        case Side.Side0:
          sheet.ShowHeaders = false;
          break;
        case Side.Side1:
          sheet.AllowCellOverflow = false;
          break;
      }
    }
    return obj;
  }
}
