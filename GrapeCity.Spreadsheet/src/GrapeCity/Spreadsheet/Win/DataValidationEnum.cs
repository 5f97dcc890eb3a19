namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>DataValidationEnum values as the callers name them.</summary>
    public enum DataValidationEnum
    {
        All = 0,
        Built_In = 1,
        Runtime = 2,
        SpreadNative = 3,
        Validator = 4,
        Worksheet = 5,
    }
}
