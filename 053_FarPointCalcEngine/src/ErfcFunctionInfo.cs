/*
 * Computes ERFC by converting its single argument to a number and passing it to StatHelper.Erfc.
 * Mathematically ERFC equals 1 minus ERF of the same value, so ERFC(0) is 1.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the complementary error function, integrated from x to infinity.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("Erfc")]
    public class ErfcFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ERFC";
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
            return CalcHelper.Number(args[0], x => StatHelper.Erfc(x));
        }
    }
}
