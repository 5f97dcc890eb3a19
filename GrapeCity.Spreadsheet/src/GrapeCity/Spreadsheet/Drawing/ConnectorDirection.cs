namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Which end of a connector is attached.</summary>
    public enum ConnectorDirection
    {
        Begin = 0,
        End = 1,
        MidToBegin = 2,
        MidToEnd = 3,
    }
}
