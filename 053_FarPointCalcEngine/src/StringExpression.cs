/*
 * Wraps a text constant for the calc engine: the constructor stores a null text as the empty
 * string, and both StringValue and Value return that same stored string.
 */
using System;


namespace FarPoint.CalcEngine
{
    [Serializable]
    public class StringExpression : ConstantExpression
    {
        /// <summary>
        /// Never null once the constructor has run.
        /// </summary>
        private string value;

        /// <summary>
        /// A null text is kept as the empty string.
        /// </summary>
        public StringExpression(string value)
        {
            this.value = value ?? string.Empty;
        }

        public string StringValue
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
