using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>WorksheetLocks values as the callers name them.</summary>
    [Flags]
    public enum WorksheetLocks : long
    {
        None = 0,
        All = -1,
        ApplyFilters = 2,
        ApplySorting = 4,
        AutoFilter = 8,
        ChangeSorting = 16,
        Content = 32,
        Contents = 64,
        Data = 128,
        Default = 256,
        DeleteColumns = 512,
        DeleteRows = 1024,
        DrawingObjects = 2048,
        EditObjects = 4096,
        Filter = 8192,
        FormatCells = 16384,
        FormatColumns = 32768,
        FormatRows = 65536,
        InsertColumns = 131072,
        InsertHyperlinks = 262144,
        InsertRows = 524288,
        LockedCellsCanBeSelected = 1048576,
        LockedCellsCannotBeSelected = 2097152,
        MoveColumns = 4194304,
        MoveRows = 8388608,
        Objects = 16777216,
        PivotTableZoom = 33554432,
        PivotTables = 67108864,
        Scenarios = 134217728,
        SelectLockedCells = 268435456,
        SelectUnlockedCells = 536870912,
        Selection = 1073741824,
        Selections = 2147483648,
        Sheet = 4294967296,
        Sort = 8589934592,
        SortCells = 17179869184,
        UserAutoFilter = 34359738368,
        UserPivotTableAndPivotChart = 68719476736,
    }
}
