/*
 * Implements MDETERM. CalcHelper.GetMatrix turns the argument into a two-dimensional double array
 * and returns its error if the conversion fails, and a square result is passed to
 * MatrixHelper.Determinant.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the determinant of a square array.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("MDeterm")]
    public class MDetermFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MDETERM";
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
            // GetLength(0) is the row count and GetLength(1) the column count; a 2 x 3 array gives
            // #VALUE!, because only a square array has a determinant.
            if (a.GetLength(0) != a.GetLength(1))
            {
                return CalcError.Value;
            }
            return MatrixHelper.Determinant(a);
        }
    }
}
