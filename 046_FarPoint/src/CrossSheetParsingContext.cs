/*
 * Lets formula parsing follow the workbook's spread control setting for cross-sheet references,
 * and allows them when the workbook has no control.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

internal sealed class CrossSheetParsingContext : SpreadWinParsingContext
{
    private SpreadWorkbookImpl workbook;

    public CrossSheetParsingContext(Workbook workbook, bool parseFormulas, bool treatTextAsFormula)
        : base(workbook, parseFormulas, treatTextAsFormula)
    {
        // The explicit cast throws if the workbook given is not a SpreadWorkbookImpl.
        this.workbook = (SpreadWorkbookImpl)workbook;
    }

    public override bool EnableCrossSheetReference
    {
        get
        {
            if (workbook.spreadControl == null)
                return true;
            return workbook.spreadControl.EnableCrossSheetReference;
        }
    }
}
