namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>ParseInputMode values as the callers name them.</summary>
    public enum ParseInputMode
    {
        ContentAsNumber = 0,
    }
}
