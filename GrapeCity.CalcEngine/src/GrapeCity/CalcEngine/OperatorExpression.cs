/*
 * An operator node of a formula tree; Rewrite rebuilds it with its operands rewritten by the same
 * map and the kind unchanged.
 */
using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>A unary (Right is null) or binary operator.</summary>
    [Serializable]
    public sealed class OperatorExpression : Expression
    {
        public OperatorExpression(OperatorKind kind, Expression left, Expression right)
        {
            Kind = kind;
            Left = left;
            Right = right;
        }

        public OperatorKind Kind { get; }

        public Expression Left { get; }

        public Expression Right { get; }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map)
        {
            // Right?. keeps a unary operator's missing operand null; Left is always rewritten, so
            // it must be set.
            return new OperatorExpression(Kind, Left.Rewrite(map), Right?.Rewrite(map));
        }
    }
}
