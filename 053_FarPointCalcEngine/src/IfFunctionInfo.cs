using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives one value when a condition is TRUE and another when it is FALSE. The evaluator evaluates only the branch taken and leaves the other null; without a third argument a false condition gives FALSE.
    /// </summary>
    [Serializable]
    [FpCategory("Logical")]
    [FunctionResource("If")]
    public class IfFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IF";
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
                return 3;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            return argument > 0;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 0;
        }

        public override object Evaluate(object[] args)
        {
            bool condition;
            CalcError error = CalcHelper.TryBool(args[0], out condition);
            if (error != null)
            {
                return error;
            }
            if (condition)
            {
                return args[1] is CalcMissingArgument ? 0.0 : args[1];
            }
            if (args.Length < 3)
            {
                return false;
            }
            return args[2] is CalcMissingArgument || args[2] == null ? 0.0 : args[2];
        }

        public override bool AcceptsReferenceReturn()
        {
            return true;
        }
    }
}
