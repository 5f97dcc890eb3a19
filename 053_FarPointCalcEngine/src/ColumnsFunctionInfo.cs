/*
 * Implements COLUMNS. A reference reports its own ColumnCount, and any other input is turned into
 * a CalcArray by CalcHelper.ToArray and then measured.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the number of columns of a reference or array.
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("Columns")]
    public class ColumnsFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COLUMNS";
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

        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            // A reference is measured directly, so B2:D9 gives 3 without reading any cell.
            CalcReference reference = args[0] as CalcReference;
            if (reference != null)
            {
                return (double)reference.ColumnCount;
            }
            // Other input, such as the array constant {1,2;3,4}, goes through ToArray and gives
            // its column count, here 2.
            return (double)CalcHelper.ToArray(args[0]).ColumnCount;
        }

        /// <summary>
        /// True for the single argument, because only its shape matters.
        /// </summary>
        public override bool IgnoresValues(int argument)
        {
            return true;
        }
    }
}
