/*
 * Computes PRODUCT by collecting numbers from all arguments, ranges included, through
 * CalcHelper.GetNumberList and multiplying them.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Multiplies numbers; with no number at all the result is 0.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Product")]
    public class ProductFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "PRODUCT";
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

        /// <summary>
        /// Every argument may be a range.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        /// <summary>
        /// Every argument may be left empty.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            CalcError error = CalcHelper.GetNumberList(args, false, out values);
            if (error != null)
            {
                return error;
            }
            // With nothing to multiply, the result is 0 rather than the empty product 1.
            if (values.Count == 0)
            {
                return 0.0;
            }
            double product = 1.0;
            foreach (double v in values)
            {
                product *= v;
            }
            // The product of many large values can reach infinity; the product goes through
            // CalcHelper.Result like the other numeric results here.
            return CalcHelper.Result(product);
        }
    }
}
