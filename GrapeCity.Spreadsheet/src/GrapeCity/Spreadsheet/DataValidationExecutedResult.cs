namespace GrapeCity.Spreadsheet
{
    /// <summary>The outcome of validating a cell: whether its value passed, and the rule that judged it (null when none covers the cell).</summary>
    public struct DataValidationExecutedResult
    {
        public DataValidationExecutedResult(DataValidation validation, bool isValid)
        {
            DataValidation = validation;
            IsValid = isValid;
        }

        public DataValidation DataValidation { get; }

        public bool IsValid { get; set; }
    }
}
