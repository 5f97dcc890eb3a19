using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Looks for a value in the first column of a table and gives the value in the same row of another column; approximate (sorted first column) unless range_lookup is FALSE; #N/A when not found.
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("VLookup")]
    public class VLookupFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "VLOOKUP";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 4;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 3;
        }

        public override object Evaluate(object[] args)
        {
            return LookupHelper.TableLookup(args, true);
        }
    }
}
