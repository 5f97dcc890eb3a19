/*
 * Formula operators: arithmetic, concatenation, comparisons, unary sign and percent, and the range
 * and union operators.
 */
namespace GrapeCity.CalcEngine
{
    /// <summary>The operators of a formula.</summary>
    public enum OperatorKind
    {
        Add, Subtract, Multiply, Divide, Power, Concatenate,
        Equal, NotEqual, Less, LessOrEqual, Greater, GreaterOrEqual,
        Negate, Plus, Percent, Range, Union,
    }
}
