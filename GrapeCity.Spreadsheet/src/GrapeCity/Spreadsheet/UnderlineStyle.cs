namespace GrapeCity.Spreadsheet
{
    /// <summary>How text is underlined; Inherit leaves it to the style below.</summary>
    public enum UnderlineStyle
    {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 3,
        DoubleAccounting = 4,
        Inherit = 5,
    }
}
