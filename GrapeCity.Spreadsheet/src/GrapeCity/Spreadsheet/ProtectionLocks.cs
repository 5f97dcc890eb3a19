using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>What a protected workbook or sheet locks besides cells.</summary>
    [Flags]
    public enum ProtectionLocks
    {
        None = 0,
        Shapes = 1,
    }
}
