using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A defined name; its formula is kept parsed, as written for cell A1 of its sheet (or the first sheet).</summary>
    public sealed class DefinedName : IName
    {
        private readonly Names owner;
        private string name;

        internal DefinedName(Names owner, string name, Expression expression)
        {
            this.owner = owner;
            this.name = name;
            Expression = expression;
        }

        /// <summary>The name; a rename takes only a valid name that no other name of the same scope holds.</summary>
        public string Name
        {
            get => name;
            set
            {
                if (value == name || !Names.IsValidName(value)) return;
                var other = owner.Find(value);
                if (other != null && other != this) return;
                name = value;
                owner.Workbook.Invalidate();
            }
        }

        public Expression Expression { get; internal set; }

        public Worksheet Worksheet => owner.Sheet;

        public IWorksheet Scope => owner.Sheet;

        public string Comment { get; set; }

        public bool Hidden { get; set; }

        public string RefersTo
        {
            get => "=" + owner.Workbook.FormulaEngine.Unparse(Expression, owner.ContextSheet, 0, 0);
            set
            {
                Expression = owner.Parse(value);
                owner.Workbook.Invalidate();
            }
        }

        public bool Visible
        {
            get => !Hidden;
            set => Hidden = !value;
        }

        IWorksheet IName.Worksheet => owner.Sheet;

        /// <summary>What the name stands for in R1C1 references.</summary>
        public string RefersToR1C1
        {
            get
            {
                var engine = owner.Workbook.FormulaEngine;
                bool a1 = engine.IsA1Reference;
                engine.IsA1Reference = false;
                try { return "=" + engine.Unparse(Expression, owner.ContextSheet, 0, 0); }
                finally { engine.IsA1Reference = a1; }
            }
            set
            {
                var engine = owner.Workbook.FormulaEngine;
                bool a1 = engine.IsA1Reference;
                engine.IsA1Reference = false;
                try { Expression = owner.Parse(value); }
                finally { engine.IsA1Reference = a1; }
                owner.Workbook.Invalidate();
            }
        }

        /// <summary>What the name stands for as seen from the cell (row, column) (its relative references moved there).</summary>
        /// <summary>True when the name refers to an error (a deleted cell: #REF!, an unknown name...), or to nothing.</summary>
        public bool ContainsErrors()
        {
            if (Expression == null) return true;
            return System.Text.RegularExpressions.Regex.IsMatch(RefersTo ?? string.Empty, @"#(REF!|NAME\?|VALUE!|DIV/0!|N/A|NUM!|NULL!)");
        }

        public string GetRefersTo(int row, int column) => "=" + owner.Workbook.FormulaEngine.Unparse(Expression, owner.ContextSheet, row, column);

        /// <summary>Sets what the name stands for, written for the cell (row, column); false when the formula is not valid.</summary>
        public bool SetRefersTo(int row, int column, string formula)
        {
            if (!owner.Workbook.FormulaEngine.TryParse(formula, owner.ContextSheet, row, column, out var e)) return false;
            Expression = e;
            owner.Workbook.Invalidate();
            return true;
        }

        /// <summary>The cells the name refers to as seen from (row, column), or null when it is not a reference.</summary>
        public IRange RefersToRange(int row, int column)
        {
            if (!(Expression is ReferenceExpression re)) return null;
            var r = re.Reference.GetAbsoluteReference(row, column);
            var sheet = (re.SheetName != null ? owner.Workbook.FindSheet(re.SheetName) : null) ?? (r.Source as Worksheet) ?? owner.ContextSheet;
            return sheet?.Range(r.Row, r.Column, r.Row2 - r.Row + 1, r.Column2 - r.Column + 1);
        }

        public bool ValidWorkbookParameter => owner.Sheet == null && (Expression is ConstantExpression || Expression is ErrorExpression);

        public void Delete() => owner.Remove(this);

        public override string ToString() => Name;
    }
}
