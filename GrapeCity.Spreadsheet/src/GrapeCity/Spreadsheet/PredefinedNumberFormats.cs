namespace GrapeCity.Spreadsheet
{
    /// <summary>Kinds of number format the format buttons apply.</summary>
    public enum PredefinedNumberFormats
    {
        General = 0,
        Percent = 1,
        Currency = 2,
        Comma = 3,
        Date = 4,
        Time = 5,
        Text = 6,
    }
}
