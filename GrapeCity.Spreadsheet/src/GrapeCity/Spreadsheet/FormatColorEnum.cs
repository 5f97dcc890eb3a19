namespace GrapeCity.Spreadsheet
{
    /// <summary>The colour a number format section names.</summary>
    public enum FormatColorEnum
    {
        Default = 0,
        None = 1,
        Normal = 2,
        Black = 3,
    }
}
