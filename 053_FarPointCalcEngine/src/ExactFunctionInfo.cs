/*
 * Compares two values as text for EXACT, applying the comparison through CalcHelper.Broadcast to
 * each pair of values it supplies.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives TRUE when two texts are exactly the same, case included.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Exact")]
    public class ExactFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "EXACT";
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

        public override object Evaluate(object[] args)
        {
            return CalcHelper.Broadcast(args[0], args[1], (a, b) =>
            {
                // y starts as null so it is definitely assigned when the ?? skips the second
                // TryText.
                string x, y = null;
                CalcError error = CalcHelper.TryText(a, out x) ?? CalcHelper.TryText(b, out y);
                // A conversion error is returned first. Otherwise string == compares ordinally, so
                // "Abc" and "abc" give FALSE.
                return error ?? (object)(x == y);
            });
        }
    }
}
