namespace GrapeCity.Spreadsheet
{
    /// <summary>The line of a cell border.</summary>
    public enum BorderLineStyle
    {
        None = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        Double = 6,
        Hair = 7,
        MediumDashed = 8,
        DashDot = 9,
        MediumDashDot = 10,
        DashDotDot = 11,
        MediumDashDotDot = 12,
        SlantedDashDot = 13,

        /// <summary>The cells chosen have different lines (a dialog's mixed state).</summary>
        MultipleValues = 14,
    }
}
