/*
 * Gives the serial number of the last day of the month lying a whole number of months from a start
 * date. Conversion errors come back unchanged, and an out-of-range date becomes #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the last day of the month a number of months before or after a start date.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("EoMonth")]
    public class EoMonthFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "EOMONTH";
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
                return 2;
            }
        }

        public override object Evaluate(object[] args)
        {
            DateTime date;
            // Initialized only so it is definitely assigned when the ?? skips TryNumber.
            double months = 0;
            CalcError error = DateHelper.TryDate(args[0], out date) ?? CalcHelper.TryNumber(args[1], out months);
            if (error != null)
            {
                return error;
            }
            try
            {
                // The month count truncates toward zero; only the year and month of this shifted
                // date are used.
                DateTime d = date.AddMonths((int)months);
                // Rebuilding the date with DaysInMonth picks the month's last day. A mid-January
                // start with 1 month gives the 29th of February in a leap year.
                return DateHelper.Serial(new DateTime(d.Year, d.Month, DateTime.DaysInMonth(d.Year, d.Month)));
            }
            catch (ArgumentOutOfRangeException)
            {
                return CalcError.Number;
            }
        }
    }
}
