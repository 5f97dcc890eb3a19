namespace GrapeCity.Spreadsheet
{
    /// <summary>How text is underlined.</summary>
    public enum UnderlineStyle
    {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 3,
        DoubleAccounting = 4,
    }
}
