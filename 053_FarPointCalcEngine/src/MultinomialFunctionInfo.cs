/*
 * Returns the multinomial coefficient of the numbers gathered from all arguments. It works in
 * logarithms, adding one log-factorial per value, and forms one exponential and rounding at the
 * end. Any negative value stops the loop with #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the factorial of the sum of numbers divided by the product of their factorials.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Multinomial")]
    public class MultinomialFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MULTINOMIAL";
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
        /// Each argument may be a reference or left empty, up to 255 in all.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return true;
        }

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
            double sum = 0;
            double logDenominator = 0;
            foreach (double v in values)
            {
                // Each value is truncated, so 2.9 counts as 2; a negative value gives #NUM!.
                double n = Math.Truncate(v);
                if (n < 0)
                {
                    return CalcError.Number;
                }
                sum += n;
                // GammaLn(n + 1) is used as ln(n!), so the factorials are added as logarithms
                // rather than multiplied.
                logDenominator += StatHelper.GammaLn(n + 1);
            }
            // Dividing (sum)! by the product of factorials is done as exp of a difference of logs,
            // then rounded; for 2, 3, 4 this is 9!/(2!3!4!) = 362880/288 = 1260.
            return CalcHelper.Result(Math.Round(Math.Exp(StatHelper.GammaLn(sum + 1) - logDenominator)));
        }
    }
}
