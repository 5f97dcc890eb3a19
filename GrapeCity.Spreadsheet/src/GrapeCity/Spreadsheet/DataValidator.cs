using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A check a host adds to a data validation rule.</summary>
    public abstract class DataValidator
    {
        /// <summary>True when the value passes for the cell (row, column).</summary>
        public abstract bool IsValid(Worksheet sheet, int row, int column, object value);

        /// <summary>A member-wise copy of the validator.</summary>
        protected object Clone() => MemberwiseClone();

        /// <summary>
        /// The validator's copy for another rule (a rule copied to another sheet or workbook); formulas are written again
        /// for <paramref name="targetEngine"/> by validators that hold them.
        /// </summary>
        protected internal virtual DataValidator Clone(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
            => (DataValidator)Clone();

        /// <summary>The formula the validator checks with for a range of its rule, or null.</summary>
        internal virtual Expression GetCalcEngineExpression(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, int rangeIndex) => null;
    }
}
