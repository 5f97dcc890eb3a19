namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>Why a file could not be opened (None: it was).</summary>
    public enum Reason
    {
        None = 0,
        /// <summary>A failure of another kind (the file could not be read).</summary>
        Unknown = 1,
        /// <summary>The file is not of the format asked for.</summary>
        IncorrectFormat = 2,
        /// <summary>The file is encrypted and no password was given.</summary>
        Encrypted = 3,
        IncorrectPassword = 4,
    }
}
