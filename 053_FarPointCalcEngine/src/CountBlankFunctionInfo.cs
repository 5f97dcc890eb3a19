/*
 * Counts the elements of one range that are null or hold zero-length text.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Counts the empty cells of a range; cells holding empty text count too.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("CountBlank")]
    public class CountBlankFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COUNTBLANK";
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

        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            double count = 0;
            foreach (object v in CalcHelper.Values(args[0]))
            {
                // Only null and "" count; text holding a single space is not blank.
                if (v == null || v is string && ((string)v).Length == 0)
                {
                    count++;
                }
            }
            // The count is returned as a double, like other formula numbers.
            return count;
        }
    }
}
