/*
 * Works out TIMEVALUE: it reads the argument as text and parses it with the current culture. Any
 * date part is dropped, and the time of day is returned as a fraction of a day.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts a time written as text to the fraction of a day it stands for.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("TimeValue")]
    public class TimeValueFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TIMEVALUE";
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
            string s;
            CalcError error = CalcHelper.TryText(args[0], out s);
            if (error != null)
            {
                return error;
            }
            DateTime date;
            // Parsing depends on CultureInfo.CurrentCulture, so the same text can pass on one
            // machine and give #VALUE! on another.
            if (!DateTime.TryParse(s, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out date))
            {
                return CalcError.Value;
            }
            // Example: "6:00 PM" gives 0.75. Text with a date and no time gives 0.
            return date.TimeOfDay.TotalDays;
        }
    }
}
