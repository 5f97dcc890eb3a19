using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;

/// <summary>
/// Creates the grid worksheets that models and sheets use on their own: each Create call makes a
/// workbook of its own for the sheet, except CreateWorksheetInBook.
/// </summary>
internal static class WorksheetFactory
{
  /// <summary>
  /// True only when both sheets are there and belong to the same workbook (two nulls give false).
  /// </summary>
  internal static bool AreSameSheet(SpreadWorksheet2 first, SpreadWorksheet2 second)
  {
    return first != null && second != null && first.Workbook == second.Workbook;
  }

  /// <summary>
  /// A blank worksheet of the engine's default size in a new workbook with every legacy behavior.
  /// </summary>
  public static SpreadWorksheet2 CreateWorksheet(string name = null)
  {
    SpreadWorkbookImpl workbook = LegacyWorkbookFactory.CreateWorkbook(null, LegacyBehaviors.All);
    return workbook.AddSheet(name, -1, WorksheetType.Worksheet, false);
  }

  /// <summary>
  /// A worksheet of rowCount by columnCount in a new workbook with the given legacy behaviors.
  /// </summary>
  public static SpreadWorksheet2 CreateWorksheet(int rowCount, int columnCount, string name, LegacyBehaviors behaviors)
  {
    SpreadWorkbookImpl workbook = LegacyWorkbookFactory.CreateWorkbook(null, behaviors);
    return workbook.AddSheetWithSize(rowCount, columnCount, name);
  }

  /// <summary>
  /// A 500 by 500 worksheet added to a workbook that exists.
  /// </summary>
  public static SpreadWorksheet2 CreateWorksheetInBook(SpreadWorkbookImpl workbook, string name = null)
  {
    return workbook.AddSheetWithSize(500, 500, name);
  }
}
