namespace FarPoint.Excel
{
    /// <summary>
    /// The kind of a warning collected in an ExcelWarningList.
    /// </summary>
    public enum ExcelWarningCode
    {
        /// <summary>A warning of no particular kind.</summary>
        General = 0,
        /// <summary>The file could not be opened.</summary>
        CannotOpen = 1,
        /// <summary>A function of the file is not known to the calculation engine.</summary>
        ExcelFuncNotFound = 2,
        /// <summary>A formula could not be evaluated after loading.</summary>
        FormulaEvaluationError = 3,
        /// <summary>A formula was read with a warning.</summary>
        FormulaParsingWarning = 4,
        /// <summary>A formula failed for an unknown reason.</summary>
        FormulaUnknownError = 5,
        /// <summary>A formula was read or written with a warning.</summary>
        FormulaWarning = 6,
        /// <summary>A value of the file is not valid.</summary>
        InvalidData = 7,
        /// <summary>A formula record holds no formula.</summary>
        NotFormula = 8,
        /// <summary>The formula token reader failed.</summary>
        ParserInternalError = 9,
        /// <summary>The formula token reader gave a warning.</summary>
        ParserParseWarning = 10,
        /// <summary>A formula holds an unknown token.</summary>
        ParserUnknownPtg = 11,
        /// <summary>A function of the file is a custom or external one the grid does not support.</summary>
        System = 12,
        /// <summary>A value or reference is of a type the formula cannot take.</summary>
        TYPE_MISMATCH = 13,
        /// <summary>A function cannot be written to the file.</summary>
        UnsupportedFunction = 14,
        /// <summary>The file holds a function the grid does not support.</summary>
        UnsupportedFunctionFound = 15,
        /// <summary>The file was not opened: it is protected, or could not be read.</summary>
        FileProtected = 16,
        /// <summary>The file was not opened: the password does not open it.</summary>
        InvalidPassword = 17,
    }
}
