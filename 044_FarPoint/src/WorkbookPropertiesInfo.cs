/// <summary>
/// Holds the workbookPr date1904 flag, which ReadWorkbookProperties sets during import.
/// </summary>
internal class WorkbookPropertiesInfo
{
    private bool date1904;

    internal bool Date1904
    {
        get
        {
            return this.date1904;
        }
        set
        {
            this.date1904 = value;
        }
    }

    public WorkbookPropertiesInfo()
    {
    }
}
