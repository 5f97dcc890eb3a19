/*
 * Implements ROWS. A reference gives its row count directly, and any other value is first turned
 * into an array by CalcHelper.ToArray.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the number of rows of a reference or array.
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("Rows")]
    public class RowsFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ROWS";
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
            // A reference reports its size without any of its cells being read.
            CalcReference reference = args[0] as CalcReference;
            if (reference != null)
            {
                return (double)reference.RowCount;
            }
            return (double)CalcHelper.ToArray(args[0]).RowCount;
        }

        /// <summary>
        /// Only the shape of the argument matters, so the engine need not supply cell values.
        /// </summary>
        public override bool IgnoresValues(int argument)
        {
            return true;
        }
    }
}
