namespace GrapeCity.Spreadsheet
{
    [System.Flags]
    public enum ProtectionLocks
    {
    }
}
