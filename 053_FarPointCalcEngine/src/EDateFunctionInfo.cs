/*
 * Shifts a date by whole months and returns the result as a serial number. The date and the month
 * count are converted first, and a result outside the DateTime range becomes #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the date a number of months before or after a start date.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("EDate")]
    public class EDateFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "EDATE";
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
            // Starts at 0 only so it is definitely assigned when the ?? skips TryNumber.
            double months = 0;
            CalcError error = DateHelper.TryDate(args[0], out date) ?? CalcHelper.TryNumber(args[1], out months);
            if (error != null)
            {
                return error;
            }
            try
            {
                // Months truncate toward zero, so -1.9 becomes -1. AddMonths clamps the day, so
                // the 31st plus one month into a 30-day month gives the 30th.
                return DateHelper.Serial(date.AddMonths((int)months));
            }
            catch (ArgumentOutOfRangeException)
            {
                return CalcError.Number;
            }
        }
    }
}
