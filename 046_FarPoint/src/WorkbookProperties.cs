/// <summary>
/// Holds the workbook's date1904 setting, filled in from workbookPr.
/// </summary>
internal class WorkbookProperties
{
    private bool date1904;

    internal bool Date1904
    {
        get { return this.date1904; }
        set { this.date1904 = value; }
    }
}
