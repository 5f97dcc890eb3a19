/*
 * Provides the OR worksheet function. Every argument, including references and missing ones, is
 * turned into a list of bools by AndFunctionInfo.GetLogicals, the same helper AND uses. The result
 * is TRUE when the list contains any TRUE.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives TRUE when any argument is TRUE.
    /// </summary>
    [Serializable]
    [FpCategory("Logical")]
    [FunctionResource("Or")]
    public class OrFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "OR";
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
            System.Collections.Generic.List<bool> values = new System.Collections.Generic.List<bool>();
            // Any error from GetLogicals is returned before the list is inspected.
            CalcError error = AndFunctionInfo.GetLogicals(args, values);
            if (error != null)
            {
                return error;
            }
            // An empty list, after GetLogicals succeeds, gives FALSE, since Contains finds no
            // TRUE.
            return values.Contains(true);
        }
    }
}
