namespace GrapeCity.Spreadsheet
{
    /// <summary>ProtectionMode values as the callers name them.</summary>
    public enum ProtectionMode
    {
        None = 0,
        Advanced = 1,
        AllowAllCells = 2,
        AllowObjectsEditing = 3,
        Allowed = 4,
        DrawingOnly = 5,
        Enhanced = 6,
        ExcludeDraw = 7,
        Full = 8,
        NoEditing = 9,
        NoSelect = 10,
        OnlyPivotTableAllowed = 11,
        ProtectedView = 12,
        Restricted = 13,
        Sheet = 14,
        Strict = 15,
        StrictExceptFormat = 16,
        Unprotected = 17,
    }
}
