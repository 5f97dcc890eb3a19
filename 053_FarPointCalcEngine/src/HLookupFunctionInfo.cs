using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Looks for a value in the first row of a table and gives the value in the same column of another row; approximate unless range_lookup is FALSE.
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("HLookup")]
    public class HLookupFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "HLOOKUP";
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
            return LookupHelper.TableLookup(args, false);
        }
    }
}
