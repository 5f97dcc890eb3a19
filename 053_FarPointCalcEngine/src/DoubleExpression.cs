/*
 * Holds a numeric formula constant and exposes it two ways: as a double through DoubleValue and,
 * boxed, as an object through the inherited Value property.
 */
using System;


namespace FarPoint.CalcEngine
{
    [Serializable]
    public class DoubleExpression : ConstantExpression
    {
        private double value;

        public DoubleExpression(double value)
        {
            this.value = value;
        }

        public double DoubleValue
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
