/*
 * Returns the first argument unless it is an error, in which case the second argument stands in
 * for it. A missing second argument becomes 0.0.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the value, or a second value when the first is an error.
    /// </summary>
    [Serializable]
    [FpCategory("Logical")]
    [FunctionResource("IfError")]
    public class IfErrorFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IFERROR";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 2;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Only the first argument is accepted here as an error; the second is not.
        /// </summary>
        public override bool AcceptsError(int argument)
        {
            return argument == 0;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            object value = args[0];
            if (value is CalcError)
            {
                return args[1] is CalcMissingArgument ? 0.0 : args[1];
            }
            // A value that is not itself an error goes through CalcHelper.Map. There, any error
            // among its values is swapped for CalcHelper.Scalar of the fallback, and other values
            // are kept as they are.
            return CalcHelper.Map(value, v => v is CalcError ? (args[1] is CalcMissingArgument ? 0.0 : CalcHelper.Scalar(args[1])) : v);
        }
    }
}
