/*
 * Exposes PI as a function that takes no arguments and returns Math.PI.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the number pi, 3.14159265358979.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Pi")]
    public class PiFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "PI";
            }
        }

        /// <summary>
        /// MinArgs and MaxArgs are both 0, so PI accepts no arguments and Evaluate never reads
        /// args.
        /// </summary>
        public override int MinArgs
        {
            get
            {
                return 0;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 0;
            }
        }

        public override object Evaluate(object[] args)
        {
            return Math.PI;
        }
    }
}
