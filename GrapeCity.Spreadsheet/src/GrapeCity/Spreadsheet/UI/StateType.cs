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
        /// <summary>Shapes of a sheet changed.</summary>
        Shape = 7,
        /// <summary>A pivot table's fields changed.</summary>
        PivotTable = 8,
    }
}
