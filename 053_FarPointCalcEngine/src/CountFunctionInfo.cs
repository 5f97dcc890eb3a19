/*
 * Counts numbers, but uses one rule for array elements and another for direct arguments: elements
 * count only when they are already numbers, while a direct argument counts when it converts to a
 * number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Counts the numbers among the values; in ranges only numbers count, typed values count when they read as numbers.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Count")]
    public class CountFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COUNT";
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
                if (CalcHelper.IsArray(arg))
                {
                    foreach (object v in CalcHelper.Values(arg))
                    {
                        // Array and range elements must already be numbers, so the text "5" inside
                        // a range is not counted.
                        if (CalcConvert.IsNumber(v))
                        {
                            count++;
                        }
                    }
                }
                else
                {
                    double d = 0;
                    // A direct argument counts if CalcConvert.TryConvert can turn it into a
                    // number, so a typed "5" counts. Null, errors and missing arguments are
                    // excluded first.
                    if (arg != null && !(arg is CalcError) && !(arg is CalcMissingArgument) && CalcConvert.TryConvert(arg, ref d))
                    {
                        count++;
                    }
                }
            }
            // The count is returned as a double, like other formula numbers.
            return count;
        }
    }
}
