// Stand-in for Excel's Workbook: a book with its worksheets; a new book has one sheet, which is active.
namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        internal Workbook()
        {
            Worksheets = new Sheets();
            Worksheets.Add(new Worksheet());
        }

        public Sheets Worksheets { get; }

        /// <summary>The active sheet, typed as object as the automation model returns it.</summary>
        public object ActiveSheet => Worksheets[1];
    }
}
