/*
 * Evaluates IMSUM. Every value in every argument, including each entry of an array or range, is
 * parsed as a complex number and added to a running total. The total is returned as text, and the
 * first value that fails to parse stops the sum with its error.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the sum of complex numbers.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImSum")]
    public class ImSumFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMSUM";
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
                // Up to 255 separate arguments; each one may itself hold many values.
                return 255;
            }
        }

        public override object Evaluate(object[] args)
        {
            // The total starts at zero with an 'i' suffix, which is what is returned if no value
            // is parsed.
            ComplexNumber result = new ComplexNumber(0, 0, 'i');
            bool first = true;
            foreach (object arg in args)
            {
                foreach (object v in CalcHelper.Values(arg))
                {
                    // Empty entries inside an array or range are skipped. A null given directly as
                    // an argument is still passed to TryParse.
                    if (v == null && CalcHelper.IsArray(arg))
                    {
                        continue;
                    }
                    ComplexNumber z;
                    CalcError error = ComplexNumber.TryParse(v, out z);
                    if (error != null)
                    {
                        return error;
                    }
                    // The first parsed value decides the suffix of the result, replacing the
                    // default 'i' before anything is added.
                    if (first)
                    {
                        result.Suffix = z.Suffix;
                        first = false;
                    }
                    result = result + z;
                }
            }
            return result.ToString();
        }
    }
}
