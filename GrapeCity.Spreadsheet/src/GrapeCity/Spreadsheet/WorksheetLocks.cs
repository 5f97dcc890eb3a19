using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// What the protection of a sheet locks (a set bit forbids it while the sheet is protected). The bits are the ones the
    /// grid casts: 1 objects, 1024 and 16384 selecting locked and unlocked cells (left out of the grid's default), 2048
    /// sorting, 4096 filtering. Sheet and Content are the protection of the sheet itself and of its cells' contents, as a
    /// file's sheet protection names them.
    /// </summary>
    [Flags]
    public enum WorksheetLocks
    {
        None = 0,
        Objects = 1,
        Scenarios = 2,
        FormatCells = 4,
        FormatColumns = 8,
        FormatRows = 16,
        InsertColumns = 32,
        InsertRows = 64,
        InsertHyperlinks = 128,
        DeleteColumns = 256,
        DeleteRows = 512,
        SelectLockedCells = 1024,
        Sort = 2048,
        AutoFilter = 4096,
        PivotTables = 8192,
        SelectUnlockedCells = 16384,
        MoveRows = 32768,
        MoveColumns = 65536,
        Sheet = 131072,
        Content = 262144,
        All = 0x7FFFF,
    }
}
