namespace GrapeCity.Spreadsheet
{
    /// <summary>The family class of a font, as a spreadsheet file records it.</summary>
    public enum FontFamily
    {
        NotApplicable = 0,
        Roman = 1,
        Swiss = 2,
        Modern = 3,
        Script = 4,
        Decorative = 5,
    }
}
