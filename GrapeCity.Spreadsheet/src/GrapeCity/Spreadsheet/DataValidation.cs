using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A rule for what cells accept, over the ranges it covers: the input message shown when a cell is selected and
    /// the error shown when a value breaks the rule.
    /// </summary>
    public abstract class DataValidation
    {
        private List<Reference> ranges = new List<Reference>();
        private List<DataValidator> validators = new List<DataValidator>();

        protected DataValidation(DataValidations owner)
        {
            Owner = owner;
            ShowError = ShowInput = IgnoreBlank = InCellDropdown = true;
        }

        public DataValidations Owner { get; internal set; }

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

        public IList<Reference> Ranges => ranges;

        public Reference[] GetRangeRefs() => ranges.ToArray();

        /// <summary>The validators a host added to the rule.</summary>
        public DataValidator[] GetItems() => validators.ToArray();

        public void AddItem(DataValidator validator) => validators.Add(validator);

        public bool Contains(int row, int column) => ranges.Exists(r => r.Contains(row, column));

        /// <summary>True when the value passes the rule for the cell (row, column).</summary>
        public virtual bool IsValid(Worksheet sheet, int row, int column, object value)
        {
            foreach (var v in validators)
                if (!v.IsValid(sheet, row, column, value)) return false;
            return true;
        }

        /// <summary>The values a dropdown of the cell offers, or null.</summary>
        public virtual DataValidationSuggestionList GetSuggestionList(int row, int column) => null;

        /// <summary>A copy with the same ranges and validators.</summary>
        public DataValidation CloneIncludeRangesAndDataValidators()
        {
            var c = (DataValidation)MemberwiseClone();
            c.ranges = new List<Reference>(ranges);
            c.validators = new List<DataValidator>(validators);
            return c;
        }
    }
}
