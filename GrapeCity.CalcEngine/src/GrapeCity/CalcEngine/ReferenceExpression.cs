using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>A cell or range reference; <see cref="SheetName"/> is set when the formula names another sheet.</summary>
    [Serializable]
    public sealed class ReferenceExpression : Expression
    {
        public ReferenceExpression(RangeReference reference, string sheetName)
        {
            Reference = reference;
            SheetName = sheetName;
        }

        public RangeReference Reference { get; }

        public string SheetName { get; }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map) => map(this);
    }
}
