/*
 * Implements NA, which takes no arguments and returns the #N/A error whenever it is called.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the #N/A error, which marks a value not available.
    /// </summary>
    [Serializable]
    [FpCategory("Information")]
    [FunctionResource("NA")]
    public class NAFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NA";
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

        /// <summary>
        /// This is the same CalcError.NotAvailable value that MATCH and MODE return when nothing is
        /// found.
        /// </summary>
        public override object Evaluate(object[] args)
        {
            return CalcError.NotAvailable;
        }
    }
}
