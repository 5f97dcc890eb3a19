/*
 * Provides the NOT worksheet function. CalcHelper.Map applies a lambda to the argument, and the
 * lambda reads each value as a logical and flips it.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Reverses a logical value.
    /// </summary>
    [Serializable]
    [FpCategory("Logical")]
    [FunctionResource("Not")]
    public class NotFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NOT";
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
            // If TryBool cannot read the value as a logical, its error is returned in place of a
            // result. Otherwise the negated bool is boxed so both branches share the object type.
            return CalcHelper.Map(args[0], v => { bool b; CalcError error = CalcHelper.TryBool(v, out b); return error ?? (object)!b; });
        }
    }
}
