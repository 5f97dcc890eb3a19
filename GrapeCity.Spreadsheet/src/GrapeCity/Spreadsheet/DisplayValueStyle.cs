namespace GrapeCity.Spreadsheet
{
    /// <summary>DisplayValueStyle values as the callers name them.</summary>
    public enum DisplayValueStyle
    {
        Default = 0,
        Boolean = 1,
        General = 2,
        Logical = 3,
        Number = 4,
        Preview = 5,
        Standard = 6,
        UseCurrentUICulture = 7,
    }
}
