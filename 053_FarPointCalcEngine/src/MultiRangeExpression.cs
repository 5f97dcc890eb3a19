using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A range whose ends are themselves expressions, as A1:INDEX(B1:B9,3) or Name1:Name2; the
    /// block is known only once both ends are evaluated.
    /// </summary>
    [Serializable]
    public class MultiRangeExpression : Expression
    {
        private Expression firstReference;
        private Expression lastReference;

        public MultiRangeExpression(Expression firstReference, Expression lastReference)
        {
            this.firstReference = firstReference;
            this.lastReference = lastReference;
        }

        public Expression FirstReference
        {
            get
            {
                return firstReference;
            }
        }

        public Expression LastReference
        {
            get
            {
                return lastReference;
            }
        }
    }
}
