/*
 * Works out T: it reduces its one argument to a single value. Errors pass through, text is
 * returned unchanged, and every other value becomes empty text.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives a text value as itself and anything else as empty text.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("T")]
    public class TFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "T";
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

        /// <summary>
        /// References are accepted as they are, and CalcHelper.Scalar reduces them to one value
        /// before the type test.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            object v = CalcHelper.Scalar(args[0]);
            if (v is CalcError)
            {
                return v;
            }
            // Numbers, logical values and anything else that is not a string give empty text, not
            // an error.
            return v is string ? v : string.Empty;
        }
    }
}
