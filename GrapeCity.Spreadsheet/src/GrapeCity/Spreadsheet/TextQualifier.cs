namespace GrapeCity.Spreadsheet
{
    /// <summary>TextQualifier values as the callers name them.</summary>
    public enum TextQualifier
    {
        None = 0,
        DoubleQuotation = 1,
        DoubleQuote = 2,
        SingleQuotation = 3,
    }
}
