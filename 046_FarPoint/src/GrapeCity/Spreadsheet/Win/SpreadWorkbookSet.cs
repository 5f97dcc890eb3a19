using System.Globalization;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The workbook set of the grid: a worksheet-model workbook set whose workbooks and sheets the
    /// grid's factory makes, with the import context the grid reads files through.
    /// </summary>
    public class SpreadWorkbookSet : WorkbookSet
    {
        public SpreadWorkbookSet(SpreadsheetFactoryBridge factory, CultureInfo culture, bool attachCulture)
            : base(factory, culture, attachCulture)
        {
        }
    }
}
