/*
 * Implements YEAR by mapping its single argument through a converter: the value is read as a
 * number, checked against a serial range, and turned into a calendar year through
 * DateTime.FromOADate.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the year of a date serial number.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("Year")]
    public class YearFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "YEAR";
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
            // Serials below 0, or at or above the upper bound, give CalcError.Number before
            // FromOADate is called. Any fraction is time of day and does not change the year.
            return CalcHelper.Map(args[0], v => { double d; CalcError error = CalcHelper.TryNumber(v, out d); if (error != null) { return error; } if (d < 0 || d >= 2958466) { return CalcError.Number; } DateTime t = DateTime.FromOADate(d); return (double)(t.Year); });
        }
    }
}
