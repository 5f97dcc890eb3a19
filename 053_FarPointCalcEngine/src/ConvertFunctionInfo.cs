using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts a number from one measurement unit to another, such as "km" to "mi" or "C" to "F"; units of different kinds give #N/A.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("Convert")]
    public class ConvertFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CONVERT";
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
                return 3;
            }
        }

        public override object Evaluate(object[] args)
        {
            double value;
            string from = null, to = null;
            CalcError error = CalcHelper.TryNumber(args[0], out value) ?? CalcHelper.TryText(args[1], out from) ?? CalcHelper.TryText(args[2], out to);
            if (error != null)
            {
                return error;
            }
            return UnitConverter.Convert(value, from, to);
        }
    }
}
