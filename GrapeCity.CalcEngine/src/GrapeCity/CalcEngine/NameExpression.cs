using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>A defined name used in a formula.</summary>
    [Serializable]
    public sealed class NameExpression : Expression
    {
        public NameExpression(string name) { Name = name; }

        public string Name { get; }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map) => this;
    }
}
