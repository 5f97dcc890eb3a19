namespace GrapeCity.Spreadsheet
{
    /// <summary>ColumnDataType values as the callers name them.</summary>
    public enum ColumnDataType
    {
        General = 0,
        DateDMY = 1,
        DateDYM = 2,
        DateMDY = 3,
        DateMYD = 4,
        DateYDM = 5,
        DateYMD = 6,
        GeneralReadingOrder = 7,
        Skip = 8,
        Text = 9,
    }
}
