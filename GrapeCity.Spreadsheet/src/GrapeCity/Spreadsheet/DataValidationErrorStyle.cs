namespace GrapeCity.Spreadsheet
{
    /// <summary>DataValidationErrorStyle values as the callers name them.</summary>
    public enum DataValidationErrorStyle
    {
        Information = 0,
        Stop = 1,
        Warning = 2,
    }
}
