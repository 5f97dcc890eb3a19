/*
 * Holds an error constant written in a formula and exposes it two ways: typed as a CalcError
 * through ErrorValue, and as an object through the inherited Value property.
 */
using System;


namespace FarPoint.CalcEngine
{
    [Serializable]
    public class ErrorExpression : ConstantExpression
    {
        private CalcError value;

        public ErrorExpression(CalcError value)
        {
            this.value = value;
        }

        public CalcError ErrorValue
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
