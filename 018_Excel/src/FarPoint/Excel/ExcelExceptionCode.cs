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
    }
}
