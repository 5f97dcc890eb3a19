namespace GrapeCity.Spreadsheet
{
    /// <summary>Whether a sheet (or a workbook's structure) is protected.</summary>
    public enum ProtectionMode
    {
        None = 0,
        /// <summary>Protected: what <see cref="Worksheet.Locks"/> names is locked.</summary>
        Sheet = 1,
    }
}
