using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The data validations of a sheet; a cell is judged by the latest rule covering it.</summary>
    public class DataValidations : ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>
    {
        public DataValidations(Worksheet worksheet)
            : base(worksheet)
        {
        }

        private List<DataValidation> items => Groups.ToList();

        /// <summary>The left of the window the sheet's input prompts were last shown in (kept with the sheet's validations).</summary>
        public int XWindow { get; set; }

        /// <summary>The top of the window the sheet's input prompts were last shown in.</summary>
        public int YWindow { get; set; }

        /// <summary>Whether the input prompts of the sheet's validations are not shown.</summary>
        public bool DisablePrompts { get; set; }

        public int Count => items.Count;

        public DataValidation this[int index] => items[index];

        /// <summary>The rule covering (row, column), or null.</summary>
        public DataValidation this[int row, int column]
        {
            get
            {
                for (int i = items.Count - 1; i >= 0; i--)
                    if (items[i].Contains(row, column)) return items[i];
                return null;
            }
        }

        /// <summary>Adds a rule over the ranges (taking them out of the rules that covered them).</summary>
        public BuiltInDataValidation Add(Reference[] ranges, DataValidationType type, DataValidationErrorStyle alertStyle, DataValidationOperator op, string formula1, string formula2)
        {
            var v = new BuiltInDataValidation(this, type, op, formula1, formula2) { AlertStyle = alertStyle };
            Add(v, ranges);
            return v;
        }

        public void Add(DataValidation validation, Reference[] ranges)
        {
            foreach (var r in ranges) Clear(r.Row, r.Column, r.Row2, r.Column2);
            AddGroup(validation, ranges);
        }

        /// <summary>Takes the circles off the invalid cells of the sheet (the UI is told no cell is circled).</summary>
        public void ClearCircles() => Worksheet.WorkbookSet?.UIManager?.NotifyCircleInvalid(Worksheet, null);

        /// <summary>
        /// Judges a value of the cell (row, column) by the latest rule covering it: the value given as
        /// <paramref name="context"/>, the one a grid's context holds (its rules that do not match it passed over),
        /// else the cell's own.
        /// </summary>
        public DataValidationExecutedResult Execute(int row, int column, object context)
        {
            var grid = context as Win.SpreadValidateActionContext;
            var v = items.LastOrDefault(g => g.Contains(row, column) && (grid == null || grid.IsMatched(g)));
            if (v == null) return new DataValidationExecutedResult(null, true);
            bool isValue = context is string || (context != null && context.GetType().IsPrimitive) || context is System.DateTime;
            object value = grid != null ? grid.CellValue : isValue ? context : Worksheet.GetValue(row, column);
            if (value is GrapeCity.CalcEngine.CellValue typed) value = typed.BasicValue;
            var match = new MatchData(Worksheet, row, column) { Value = value, ContextData = isValue ? null : context };
            return v.Execute(ref match);
        }
    }
}
