/*
 * Implements CHOOSE. The first argument is read as a 1-based index, and the matching later
 * argument is returned as it stands, which may be a reference as well as a plain value.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the value (1 picks the first) from a list of values; only the value chosen is evaluated.
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("Choose")]
    public class ChooseFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CHOOSE";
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
                return 255;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            // Only the choices may come in as references, not the index, so a chosen range can be
            // returned as a range.
            return argument > 0;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // An empty choice, as in CHOOSE(2,1,,3), is allowed here, and it becomes 0 if it is
            // the one picked.
            return argument > 0;
        }

        public override object Evaluate(object[] args)
        {
            double index;
            CalcError error = CalcHelper.TryNumber(args[0], out index);
            if (error != null)
            {
                return error;
            }
            // The cast truncates toward zero, so an index of 2.7 picks the second choice.
            int i = (int)index;
            // args[0] holds the index, so valid indexes run from 1 to args.Length - 1.
            // CHOOSE(3,"a","b") therefore gives a Value error.
            if (i < 1 || i >= args.Length)
            {
                return CalcError.Value;
            }
            return args[i] is CalcMissingArgument ? 0.0 : args[i];
        }

        /// <summary>
        /// Returns true so that the result may be a reference, which happens when the chosen
        /// argument is one.
        /// </summary>
        public override bool AcceptsReferenceReturn()
        {
            return true;
        }
    }
}
