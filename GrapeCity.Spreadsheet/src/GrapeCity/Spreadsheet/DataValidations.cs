using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The data validations of a sheet; a cell is judged by the latest rule covering it.</summary>
    public class DataValidations
    {
        private readonly List<DataValidation> items = new List<DataValidation>();

        public DataValidations(Worksheet worksheet)
        {
            Worksheet = worksheet;
        }

        public Worksheet Worksheet { get; }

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
            foreach (var r in ranges) DumpConditions(r.Row, r.Column, r.Row2, r.Column2);
            validation.Owner = this;
            foreach (var r in ranges) validation.Ranges.Add(r);
            items.Add(validation);
        }

        /// <summary>Takes the block out of every rule (a rule left with no cells goes).</summary>
        public void DumpConditions(int row, int column, int row2, int column2)
        {
            var block = new Reference(row, column, row2, column2);
            foreach (var v in items.ToArray())
            {
                var kept = new List<Reference>();
                foreach (var r in v.Ranges)
                {
                    if (!r.Intersects(block)) { kept.Add(r); continue; }
                    // The parts of the range around the block stay covered.
                    if (r.Row < block.Row) kept.Add(new Reference(r.Row, r.Column, block.Row - 1, r.Column2));
                    if (r.Row2 > block.Row2) kept.Add(new Reference(block.Row2 + 1, r.Column, r.Row2, r.Column2));
                    int top = System.Math.Max(r.Row, block.Row), bottom = System.Math.Min(r.Row2, block.Row2);
                    if (r.Column < block.Column) kept.Add(new Reference(top, r.Column, bottom, block.Column - 1));
                    if (r.Column2 > block.Column2) kept.Add(new Reference(top, block.Column2 + 1, bottom, r.Column2));
                }
                v.Ranges.Clear();
                foreach (var k in kept) v.Ranges.Add(k);
                if (v.Ranges.Count == 0) items.Remove(v);
            }
        }

        public void Clear() => items.Clear();

        /// <summary>Judges the value of the cell (row, column) by the rule covering it.</summary>
        public DataValidationExecutedResult Execute(int row, int column, object context)
        {
            var v = this[row, column];
            if (v == null) return new DataValidationExecutedResult(null, true);
            object value = context is string || (context != null && context.GetType().IsPrimitive) || context is System.DateTime ? context : Worksheet.GetValue(row, column);
            return new DataValidationExecutedResult(v, v.IsValid(Worksheet, row, column, value));
        }
    }
}
