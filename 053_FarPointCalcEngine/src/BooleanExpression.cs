/*
 * Holds a constant logical value as an expression node, exposed typed by BooleanValue and boxed by
 * Value.
 */
using System;


namespace FarPoint.CalcEngine
{
    [Serializable]
    public class BooleanExpression : ConstantExpression
    {
        private bool value;

        public BooleanExpression(bool value)
        {
            this.value = value;
        }

        public bool BooleanValue
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// Each read boxes the bool into a new object.
        /// </summary>
        public override object Value
        {
            get
            {
                return value;
            }
        }
    }
}
