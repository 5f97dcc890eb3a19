namespace GrapeCity.Spreadsheet
{
    /// <summary>Which way data bars grow.</summary>
    public enum DatabarDirection
    {
        Context = 0,
        LeftToRight = 1,
        RightToLeft = 2,
    }
}
