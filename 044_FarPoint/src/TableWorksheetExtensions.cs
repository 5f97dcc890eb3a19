/*
 * Gets a table's worksheet as a Spread worksheet adapter, or null otherwise.
 */
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

internal static class TableWorksheetExtensions
{
  public static SpreadWorksheetAdapter GetTableWorksheet(this Table table) => table.GetWorksheet() as SpreadWorksheetAdapter;
}
