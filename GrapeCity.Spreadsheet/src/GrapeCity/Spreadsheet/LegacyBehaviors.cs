namespace GrapeCity.Spreadsheet
{
    [System.Flags]
    public enum LegacyBehaviors
    {
    }
}
