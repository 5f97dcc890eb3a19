/*
 * Maps an error value to its type number for ERRORTYPE; any argument that is not an error gives
 * #N/A.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the number of an error value: 1 #NULL!, 2 #DIV/0!, 3 #VALUE!, 4 #REF!, 5 #NAME?, 6 #NUM!, 7 #N/A; #N/A for anything else.
    /// </summary>
    [Serializable]
    [FpCategory("Information")]
    [FunctionResource("ErrorType")]
    public class ErrorTypeFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ERRORTYPE";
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
        /// The argument may be an error, since an error is exactly the input this function
        /// classifies.
        /// </summary>
        public override bool AcceptsError(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            // Scalar reduces the argument to a single value before the type test; a value that is
            // not an error leaves error null.
            CalcError error = CalcHelper.Scalar(args[0]) as CalcError;
            if (error == null)
            {
                return CalcError.NotAvailable;
            }
            // Cast to double so the result is a plain number, such as 2 for a division-by-zero
            // error.
            return (double)error.TypeNumber;
        }
    }
}
