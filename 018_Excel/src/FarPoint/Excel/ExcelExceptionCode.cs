namespace FarPoint.Excel
{
    /// <summary>
    /// The reason an ExcelException was thrown.
    /// </summary>
    public enum ExcelExceptionCode
    {
        /// <summary>An error of no known kind.</summary>
        Unknown = 0,
        /// <summary>The BIFF stream is damaged or of an unsupported version.</summary>
        BiffStreamError = 1,
        /// <summary>The file is not a structured storage (compound) file.</summary>
        NotStructuredStorage = 2,
        /// <summary>Another process holds the file.</summary>
        SharingViolation = 3,
        /// <summary>The password does not open the file.</summary>
        IncorrectPassword = 4,
        /// <summary>The sheet asked for is not in the file.</summary>
        CannotFoundSpecifiedSheet = 5,
        /// <summary>The file is not a spreadsheet file.</summary>
        ExcelFileNotValid = 6,
        /// <summary>The index of the file's sheet is out of range.</summary>
        ExcelSheetIndexNotValid = 7,
        /// <summary>No sheet of the file has the name given.</summary>
        ExcelSheetNameNotValid = 8,
        /// <summary>An index is out of range.</summary>
        IndexOutOfRange = 9,
        /// <summary>The index of the grid's sheet is out of range.</summary>
        SpreadSheetIndexNotValid = 10,
        /// <summary>No sheet of the grid has the name given.</summary>
        SpreadSheetNameNotValid = 11,
        /// <summary>The file cannot be opened: it is protected, or damaged in a way the open cannot tell.</summary>
        FileProtected = 12,
        /// <summary>The key (password) of an encrypted package does not open it.</summary>
        ExternalFileProtectionIncorrectKey = 13,
    }
}
