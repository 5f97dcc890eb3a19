/// <summary>
/// Creates worksheet adapters, each in a new workbook from LegacyWorkbookFactory unless a workbook
/// is passed in. CreateWorksheet adds a sheet through AddSheet, while the other creators use
/// AddWorksheet with 500 rows and 500 columns unless sized otherwise. AreSameSheet is true only
/// when both adapters are non-null and share one SpreadBook, so two sheets of one workbook count as
/// the same.
/// </summary>
internal static class WorksheetFactory
{
  internal const int DefaultRowCount = 500;

  internal const int DefaultColumnCount = 500;

  internal static bool AreSameSheet(SpreadWorksheetAdapter first, SpreadWorksheetAdapter second)
  {
    return (object) first != null && (object) second != null && (object) first.SpreadBook == (object) second.SpreadBook;
  }

  public static SpreadWorksheetAdapter CreateWorksheet(string name = null)
  {
    RalraNoWorkbook workbook = LegacyWorkbookFactory.CreateWorkbook(null, FarPoint.Win.Spread.LegacyBehaviors.All);
    return workbook.AddSheet(name, -1, default (GrapeCity.Spreadsheet.WorksheetType), false);
  }

  public static SpreadWorksheetAdapter CreateDefaultWorksheet(string name = null) => WorksheetFactory.CreateSizedWorksheet(500, 500, name);

  public static SpreadWorksheetAdapter CreateWorksheetInBook(RalraNoWorkbook workbook, string name = null)
  {
    return workbook.AddWorksheet(500, 500, name);
  }

  public static SpreadWorksheetAdapter CreateSizedWorksheet(int rowCount, int columnCount, string name = null, FarPoint.Win.Spread.LegacyBehaviors behaviors = FarPoint.Win.Spread.LegacyBehaviors.All)
  {
    RalraNoWorkbook workbook = LegacyWorkbookFactory.CreateWorkbook(null, behaviors);
    return workbook.AddWorksheet(rowCount, columnCount, name);
  }
}
