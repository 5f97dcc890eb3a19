/*
 * Gives the constant logical FALSE. The function takes no arguments, so Evaluate never reads args.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the logical value FALSE.
    /// </summary>
    [Serializable]
    [FpCategory("Logical")]
    [FunctionResource("False")]
    public class FalseFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FALSE";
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
            // This returns a boxed bool rather than the number 0, so the result stays a logical
            // value.
            return false;
        }
    }
}
