using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives how many units of a former euro-area currency (ISO code, such as "DEM") make one euro.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Euro")]
    public class EuroFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "EURO";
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
            string code;
            CalcError error = CalcHelper.TryText(args[0], out code);
            if (error != null)
            {
                return error;
            }
            double rate;
            return Rates.TryGetValue(code.Trim(), out rate) ? rate : CalcError.Value;
        }

        /// <summary>
        /// Units of the former national currencies per euro, as fixed when each joined.
        /// </summary>
        internal static readonly System.Collections.Generic.Dictionary<string, double> Rates = new System.Collections.Generic.Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "EUR", 1 }, { "BEF", 40.3399 }, { "LUF", 40.3399 }, { "DEM", 1.95583 }, { "ESP", 166.386 }, { "FRF", 6.55957 },
            { "IEP", 0.787564 }, { "ITL", 1936.27 }, { "NLG", 2.20371 }, { "ATS", 13.7603 }, { "PTE", 200.482 }, { "FIM", 5.94573 },
            { "GRD", 340.75 }, { "SIT", 239.64 }, { "CYP", 0.585274 }, { "MTL", 0.4293 }, { "SKK", 30.126 }, { "EEK", 15.6466 },
            { "LVL", 0.702804 }, { "LTL", 3.4528 }
        };
    }
}
