namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>How typed text is read: as a value only, or as a formula when it is one.</summary>
    public enum ParseInputMode
    {
        ContentAsNumber = 0,
        Formula = 1,
    }
}
