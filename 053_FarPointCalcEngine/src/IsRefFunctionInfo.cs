/*
 * Evaluates ISREF. The argument is accepted in any form, whether reference, error or missing. The
 * result is TRUE only when it arrives as a CalcReference.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives TRUE when the value is a reference.
    /// </summary>
    [Serializable]
    [FpCategory("Information")]
    [FunctionResource("IsRef")]
    public class IsRefFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ISREF";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// The argument must stay a reference and not be turned into values, or the check below
        /// could never succeed.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override bool AcceptsError(int argument)
        {
            return true;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            // The raw argument is tested with no conversion. A range gives TRUE, while a number,
            // text, error or missing argument gives FALSE.
            return args[0] is CalcReference;
        }

        public override bool IgnoresValues(int argument)
        {
            return true;
        }
    }
}
