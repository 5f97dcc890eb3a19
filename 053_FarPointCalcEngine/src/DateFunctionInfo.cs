/*
 * Builds a date from year, month and day numbers and returns its serial number through
 * DateHelper.Serial. Out-of-range years, and dates that DateTime cannot represent, give #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the serial number of a date from year, month and day; months and days past their range carry over: DATE(2024,14,1) is 1 February 2025.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("Date")]
    public class DateFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DATE";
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
            double[] v = { 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            int year = (int)v[0];
            // Years below 1900 are offset by 1900, so 24 means 1924 and 2024 is kept, while 1899
            // becomes 3799.
            if (year < 1900)
            {
                year += 1900;
            }
            if (year < 0 || year > 9999)
            {
                // A year that is still negative after the offset, such as -2000 becoming -100, or
                // one above 9999, gives #NUM!.
                return CalcError.Number;
            }
            try
            {
                // Months and days are added to 1 January, so they carry over in both directions:
                // month 0 gives December of the year before and day 0 the last day of the month
                // before; fractions are cut off.
                DateTime date = new DateTime(year, 1, 1).AddMonths((int)v[1] - 1).AddDays((int)v[2] - 1);
                return DateHelper.Serial(date);
            }
            catch (ArgumentOutOfRangeException)
            {
                // A result outside the range of DateTime raises ArgumentOutOfRangeException, which
                // is reported as #NUM!.
                return CalcError.Number;
            }
        }
    }
}
