using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// An array constant such as {1,2;3,4}.
    /// </summary>
    [Serializable]
    public class ArrayExpression : ConstantExpression
    {
        private CalcArray value;

        public ArrayExpression(CalcArray value)
        {
            this.value = value;
        }

        /// <summary>
        /// Rows of values (double, string, bool or CalcError), indexed [row, column].
        /// </summary>
        public ArrayExpression(object[,] values)
            : this(new ValueArray(values))
        {
        }

        public CalcArray ArrayValue
        {
            get
            {
                return value;
            }
        }

        public override object Value
        {
            get
            {
                return value;
            }
        }
    }
}
