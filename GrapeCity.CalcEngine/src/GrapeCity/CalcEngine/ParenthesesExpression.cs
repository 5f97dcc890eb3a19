using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>A parenthesised part of a formula (kept so the formula reads back as written).</summary>
    [Serializable]
    public sealed class ParenthesesExpression : Expression
    {
        public ParenthesesExpression(Expression inner) { Inner = inner; }

        public Expression Inner { get; }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map) => new ParenthesesExpression(Inner.Rewrite(map));
    }
}
