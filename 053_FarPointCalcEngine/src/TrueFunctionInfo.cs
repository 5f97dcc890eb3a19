/*
 * Works out TRUE: it takes no arguments and always returns the logical value true.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the logical value TRUE.
    /// </summary>
    [Serializable]
    [FpCategory("Logical")]
    [FunctionResource("True")]
    public class TrueFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TRUE";
            }
        }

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
            // This is returned as a .NET bool, which TYPE tests for when it reports 4.
            return true;
        }
    }
}
