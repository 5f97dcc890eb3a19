/*
 * Counts the arguments and the array elements that hold any value. Errors count because
 * AcceptsError lets them through, while empty elements and missing arguments do not count.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Counts the values that are not empty, errors included.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("CountA")]
    public class CountAFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COUNTA";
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
                return 255;
            }
        }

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
            double count = 0;
            foreach (object arg in args)
            {
                // Inside an array or range only null elements are skipped, so errors, empty text
                // and logicals all count.
                if (CalcHelper.IsArray(arg))
                {
                    foreach (object v in CalcHelper.Values(arg))
                    {
                        if (v != null)
                        {
                            count++;
                        }
                    }
                }
                else if (arg != null && !(arg is CalcMissingArgument))
                {
                    // A range holding 1, an empty cell and "x", plus one missing argument, gives
                    // 2.
                    count++;
                }
            }
            // The count is returned as a double, like other formula numbers.
            return count;
        }
    }
}
