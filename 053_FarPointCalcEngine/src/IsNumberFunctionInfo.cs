/*
 * Evaluates ISNUMBER. Error and missing arguments are allowed through. A reference is collapsed to
 * one value by CalcHelper.Scalar, and CalcConvert.IsNumber is then applied through CalcHelper.Map,
 * with a missing argument treated as null.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives TRUE when the value is a number.
    /// </summary>
    [Serializable]
    [FpCategory("Information")]
    [FunctionResource("IsNumber")]
    public class IsNumberFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ISNUMBER";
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
        /// An error argument must reach the test and give FALSE rather than passing the error on.
        /// </summary>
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
            // Deciding which types count as numbers is left entirely to CalcConvert.IsNumber.
            return Test(args[0], v => CalcConvert.IsNumber(v));
        }

        private static object Test(object value, Func<object, bool> test)
        {
            if (value is CalcReference)
            {
                value = CalcHelper.Scalar(value);
            }
            // A missing argument is handed to IsNumber as null.
            return CalcHelper.Map(value, v => test(v is CalcMissingArgument ? null : v));
        }
    }
}
