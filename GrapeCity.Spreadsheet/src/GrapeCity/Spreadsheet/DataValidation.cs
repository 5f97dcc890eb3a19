using System.Collections.Generic;
using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A rule for what cells accept, over the ranges it covers: the input message shown when a cell is selected and
    /// the error shown when a value breaks the rule.
    /// </summary>
    public abstract class DataValidation : ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject
    {
        private readonly DataValidations intended;

        protected DataValidation(DataValidations owner)
        {
            intended = owner;
            ShowError = ShowInput = IgnoreBlank = InCellDropdown = true;
        }

        /// <summary>The validations holding the rule (the ones it was made for until it is added).</summary>
        public DataValidations Owner => Manager as DataValidations ?? intended;

        public DataValidationErrorStyle AlertStyle { get; set; } = DataValidationErrorStyle.Stop;

        public string ErrorTitle { get; set; }

        public string ErrorMessage { get; set; }

        public string InputTitle { get; set; }

        public string InputMessage { get; set; }

        public bool ShowError { get; set; }

        public bool ShowInput { get; set; }

        public bool IgnoreBlank { get; set; }

        public bool InCellDropdown { get; set; }

        public ImeMode IMEMode { get; set; }

        /// <summary>The cells the rule covers.</summary>
        public IList<Reference> Ranges => RangeReferences;

        public Reference[] GetRangeRefs() => RangeReferences;

        public void AddItem(DataValidator validator) => AddItemCore(validator);

        /// <summary>True when the value passes the rule for the cell (row, column).</summary>
        public bool IsValid(Worksheet sheet, int row, int column, object value)
        {
            var match = new MatchData(sheet, row, column) { Value = value };
            return Execute(ref match).IsValid;
        }

        /// <summary>
        /// Judges the value of a match: the rule's own check, then each validator (a validator that does not match
        /// fails the value; a matching one may fold its answer into the result).
        /// </summary>
        internal DataValidationExecutedResult Execute(ref MatchData match)
        {
            var result = new DataValidationExecutedResult(this, CheckValue(match.Worksheet, match.Row, match.Column, match.Value));
            if (!result.IsValid) return result;
            foreach (var v in GetItems())
            {
                if (!v.IsMatchedInternal(ref match))
                {
                    result.IsValid = false;
                    break;
                }
                v.Apply(ref match, ref result);
            }
            return result;
        }

        /// <summary>The rule's own check of a value, before its validators (any value passes here).</summary>
        protected virtual bool CheckValue(Worksheet sheet, int row, int column, object value) => true;

        /// <summary>The values a dropdown of the cell offers, or null.</summary>
        public virtual DataValidationSuggestionList GetSuggestionList(int row, int column) => null;

        /// <summary>A copy with the same ranges and validators (detached).</summary>
        public DataValidation CloneIncludeRangesAndDataValidators() => (DataValidation)CloneGroup(false);

        internal override ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject CloneGroup(bool ignoreRanges)
        {
            var c = (DataValidation)MemberwiseClone();
            c.RemoveManager();
            c.ResetStorage(ignoreRanges ? new Reference[0] : RangeReferences, GetItems());
            return c;
        }
    }
}
