/*
 * Evaluates SUMX2MY2. CalcHelper.GetPairs fills matching lists of x and y values from the two
 * arguments, or reports an error, which is returned. The code then adds x squared minus y squared
 * for each pair.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the sum of the differences of the squares of matching values.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("SumX2MY2")]
    public class SumX2MY2FunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SUMX2MY2";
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

        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> xs = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<double> ys = new System.Collections.Generic.List<double>();
            CalcError error = CalcHelper.GetPairs(args[0], args[1], xs, ys);
            if (error != null)
            {
                return error;
            }
            double sum = 0;
            // xs and ys are read with one shared index, so the loop relies on GetPairs filling
            // both lists to the same count.
            for (int i = 0; i < xs.Count; i++)
            {
                double a = xs[i], b = ys[i];
                // For x 3 and y 1 this adds 9 - 1 = 8. A pair where y is larger adds a negative
                // term.
                sum += a * a - b * b;
            }
            return sum;
        }
    }
}
