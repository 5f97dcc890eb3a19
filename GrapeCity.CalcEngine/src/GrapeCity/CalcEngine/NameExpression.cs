using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>A defined name used in a formula; <see cref="SheetName"/> is set when the formula names its sheet (Sheet1!Total).</summary>
    [Serializable]
    public sealed class NameExpression : Expression
    {
        public NameExpression(string name, string sheetName = null) { Name = name; SheetName = sheetName; }

        public string Name { get; }

        public string SheetName { get; }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map) => this;
    }
}
