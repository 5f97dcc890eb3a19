/*
 * Implements ROW. It gives the one-based row of the reference argument, or of the context
 * reference when no argument is given. The overrides tell the engine that only the reference's
 * position is read, not cell values, and that the result depends on the formula's cell only when
 * no argument is given.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the row number of a reference, or of the cell the formula is in.
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("Row")]
    public class RowFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ROW";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 0;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 1;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            // Any argument may be given as a reference.
            return true;
        }

        public override bool IsContextSensitive
        {
            get
            {
                return true;
            }
        }

        public override bool IsContextSensitiveWhenHasArguments(int argumentCount)
        {
            // With no argument the result depends on which cell holds the formula, so it is
            // context-sensitive only then.
            return argumentCount == 0;
        }

        public override object Evaluate(object[] args)
        {
            return Evaluate(args, null);
        }

        public override object Evaluate(object[] args, object context)
        {
            // Without an argument the context is used. Anything that is not a CalcReference gives
            // #VALUE!.
            CalcReference reference = (args.Length > 0 ? args[0] : context) as CalcReference;
            if (reference == null)
            {
                return CalcError.Value;
            }
            // Rows are stored from 0, so row index 0 is returned as 1.
            return (double)(reference.Row + 1);
        }
        public override bool IgnoresValues(int argument)
        {
            return true;
        }
        public override bool IgnoresContextValue(int argumentCount)
        {
            return true;
        }
    }
}
