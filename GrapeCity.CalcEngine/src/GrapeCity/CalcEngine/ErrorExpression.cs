using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>An error value written in a formula (#REF! and the like).</summary>
    [Serializable]
    public sealed class ErrorExpression : Expression
    {
        public ErrorExpression(CalcError error) { Error = error; }

        public CalcError Error { get; }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map) => this;
    }
}
