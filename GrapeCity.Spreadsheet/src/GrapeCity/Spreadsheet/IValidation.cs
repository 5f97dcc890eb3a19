/*
 * Exposes a range's validation settings for reading only: the rule type, operator, both formulas,
 * blank and dropdown flags, and the input and error texts.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>The data validation of a range.</summary>
    public interface IValidation
    {
        DataValidationType Type { get; }

        DataValidationOperator Operator { get; }

        string Formula1 { get; }

        string Formula2 { get; }

        bool IgnoreBlank { get; }

        bool InCellDropdown { get; }

        string InputTitle { get; }

        string InputMessage { get; }

        string ErrorTitle { get; }

        string ErrorMessage { get; }
    }
}
