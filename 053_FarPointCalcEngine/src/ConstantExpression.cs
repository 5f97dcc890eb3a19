using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A literal in a formula: a number, text, logical value, error, array or missing argument.
    /// </summary>
    [Serializable]
    public abstract class ConstantExpression : Expression
    {
        /// <summary>
        /// The literal as a formula value (double, string, bool, CalcError, CalcArray or
        /// CalcMissingArgument).
        /// </summary>
        public abstract object Value { get; }
    }
}
