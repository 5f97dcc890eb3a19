/*
 * Implements MINVERSE. The argument is converted by CalcHelper.GetMatrix, and non-square input
 * gives #VALUE!. MatrixHelper.Inverse computes the inverse, and CalcHelper.FromMatrix turns it
 * back into the value returned.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the inverse of a square array; #NUM! for a singular one.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("MInverse")]
    public class MInverseFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MINVERSE";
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

        public override object Evaluate(object[] args)
        {
            double[,] a;
            CalcError error = CalcHelper.GetMatrix(args[0], out a);
            if (error != null)
            {
                return error;
            }
            if (a.GetLength(0) != a.GetLength(1))
            {
                return CalcError.Value;
            }
            double[,] inverse = MatrixHelper.Inverse(a);
            // A null from MatrixHelper.Inverse marks a matrix that has no inverse, which is
            // reported as #NUM!.
            if (inverse == null)
            {
                return CalcError.Number;
            }
            // For {{2,0},{0,4}}, the returned inverse is {{0.5,0},{0,0.25}}.
            return CalcHelper.FromMatrix(inverse);
        }
    }
}
