/*
 * Flags of workbook protection; values combine, and None means unlocked.
 */
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>What workbook protection locks.</summary>
    [Flags]
    public enum WorkbookLocks
    {
        None = 0,
        LockStructure = 1,
        LockWindows = 2,
    }
}
