namespace GrapeCity.Spreadsheet
{
    /// <summary>Where a data bar with negative values puts its axis.</summary>
    public enum DatabarAxisPosition
    {
        Automatic = 0,
        Middle = 1,
        None = 2,
    }
}
