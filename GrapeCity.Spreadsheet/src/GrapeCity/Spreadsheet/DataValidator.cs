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

        /// <summary>
        /// True when the cell of the match passes the validator (by default: <see cref="IsValid"/> of the value judged);
        /// a validator that works its answer out later (in <see cref="Apply"/>) may say true here.
        /// </summary>
        internal virtual bool IsMatchedInternal(ref MatchData matchData)
            => IsValid(matchData.Worksheet, matchData.Row, matchData.Column, matchData.Value);

        /// <summary>
        /// Folds the validator's answer for a matched cell into the result of the rule; true when it changed it (the
        /// default leaves it, the match having said so already).
        /// </summary>
        protected internal virtual bool Apply(ref MatchData matchData, ref DataValidationExecutedResult result) => false;

        /// <summary>The data the caller of the validation attached to the match, or null.</summary>
        protected static object GetContextData(MatchData matchData) => matchData?.ContextData;

        /// <summary>True when the validator checks the range <paramref name="rangeIndex"/> of its rule with a formula.</summary>
        internal virtual bool ContainFormula(int rangeIndex) => false;

        /// <summary>The formula of the validator for a range of its rule, or null.</summary>
        internal virtual Expression GetExpression(int rangeIndex) => null;

        /// <summary>Puts the formula of the validator for a range of its rule (a formula moved with its cells).</summary>
        internal virtual void SetExpression(int rangeIndex, Expression expression)
        {
        }

        /// <summary>The formula the validator checks with for a range of its rule, or null.</summary>
        internal virtual Expression GetCalcEngineExpression(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, int rangeIndex) => null;
    }
}
