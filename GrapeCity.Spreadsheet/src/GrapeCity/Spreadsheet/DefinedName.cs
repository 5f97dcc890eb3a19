using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A defined name; its formula is kept parsed, as written for cell A1 of its sheet (or the first sheet).</summary>
    public sealed class DefinedName : IName
    {
        private readonly Names owner;

        internal DefinedName(Names owner, string name, Expression expression)
        {
            this.owner = owner;
            Name = name;
            Expression = expression;
        }

        public string Name { get; }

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

        public void Delete() => owner.Remove(this);

        public override string ToString() => Name;
    }
}
