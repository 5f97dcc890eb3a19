/*
 * Reads the argument as text, parses it as a date in the current culture and returns the whole-day
 * serial, or #VALUE! when the text is not a date.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts a date written as text to its serial number.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("DateValue")]
    public class DateValueFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DATEVALUE";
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
            // With DateTimeStyles.None, text that holds only a time gets today's date, and the
            // expected day and month order follows the current culture.
            if (!DateTime.TryParse(s, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out date))
            {
                return CalcError.Value;
            }
            // Serial drops any time part, so "2024-03-05 18:00" gives the same serial as
            // "2024-03-05".
            return DateHelper.Serial(date);
        }
    }
}
