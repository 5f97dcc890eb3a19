/*
 * Evaluates ISTEXT. Error and missing arguments are accepted. A reference is reduced to a single
 * value by CalcHelper.Scalar, and the string test is then applied through CalcHelper.Map, with a
 * missing argument read as null.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives TRUE when the value is text.
    /// </summary>
    [Serializable]
    [FpCategory("Information")]
    [FunctionResource("IsText")]
    public class IsTextFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ISTEXT";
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
        /// An error argument has to reach the test and give FALSE.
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
            // Only a string counts. A number, even one that looks like text when shown, gives
            // FALSE.
            return Test(args[0], v => v is string);
        }

        private static object Test(object value, Func<object, bool> test)
        {
            if (value is CalcReference)
            {
                value = CalcHelper.Scalar(value);
            }
            // A missing argument becomes null and so gives FALSE.
            return CalcHelper.Map(value, v => test(v is CalcMissingArgument ? null : v));
        }
    }
}
