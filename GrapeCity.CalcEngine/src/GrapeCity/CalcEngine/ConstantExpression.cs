using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>A number, text or logical written in a formula.</summary>
    [Serializable]
    public sealed class ConstantExpression : Expression
    {
        public ConstantExpression(object value) { Value = CellValue.Normalize(value); }

        public object Value { get; }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map) => this;
    }
}
