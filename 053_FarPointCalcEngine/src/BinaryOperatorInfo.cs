/*
 * Declares the base type for two-operand operators and keeps one shared instance of each of the
 * thirteen concrete operators in static fields; a subclass supplies Evaluate, which computes the
 * result from two operand values.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// An operator with two operands. The operands arrive evaluated; when either is an array the
    /// operator works element by element and gives an array.
    /// </summary>
    [Serializable]
    public abstract class BinaryOperatorInfo : OperatorInfo
    {
        /// <summary>
        /// The fields are created during type initialization and are readonly, so every use of a
        /// field such as AddOperator gets the same object.
        /// </summary>
        public static readonly BinaryOperatorInfo AddOperator = new AddOperatorInfo();
        public static readonly BinaryOperatorInfo SubtractOperator = new SubtractOperatorInfo();
        public static readonly BinaryOperatorInfo MultiplyOperator = new MultiplyOperatorInfo();
        public static readonly BinaryOperatorInfo DivideOperator = new DivideOperatorInfo();
        public static readonly BinaryOperatorInfo ExponentOperator = new ExponentOperatorInfo();
        public static readonly BinaryOperatorInfo ConcatenateOperator = new ConcatenateOperatorInfo();
        public static readonly BinaryOperatorInfo EqualOperator = new EqualOperatorInfo();
        public static readonly BinaryOperatorInfo NotEqualOperator = new NotEqualOperatorInfo();
        public static readonly BinaryOperatorInfo LessThanOperator = new LessThanOperatorInfo();
        public static readonly BinaryOperatorInfo GreaterThanOperator = new GreaterThanOperatorInfo();
        public static readonly BinaryOperatorInfo LessThanOrEqualOperator = new LessThanOrEqualOperatorInfo();
        public static readonly BinaryOperatorInfo GreaterThanOrEqualOperator = new GreaterThanOrEqualOperatorInfo();
        public static readonly BinaryOperatorInfo UnionOperator = new UnionOperatorInfo();

        /// <summary>
        /// Returns object so results other than numbers, such as arrays, can come back.
        /// </summary>
        public abstract object Evaluate(object arg0, object arg1);
    }
}
