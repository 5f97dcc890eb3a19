namespace GrapeCity.Spreadsheet
{
    /// <summary>What most values of a filtered column are.</summary>
    public enum FilterDataType
    {
        Unknown = 0,
        Text = 1,
        Number = 2,
        Date = 3,
    }
}
