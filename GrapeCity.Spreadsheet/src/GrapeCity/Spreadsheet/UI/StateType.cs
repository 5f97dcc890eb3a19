namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>What a UI state change is about.</summary>
    public enum StateType
    {
        Cell = 0,
        Worksheet = 1,
        Workbook = 2,
        System = 3,
        User = 4,
        Chart = 5,
        WorksheetActivation = 6,
    }
}
