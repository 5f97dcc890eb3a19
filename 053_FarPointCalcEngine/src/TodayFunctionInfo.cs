/*
 * Works out TODAY, which takes no arguments and is marked volatile. It returns the current local
 * date as an OLE Automation date number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the serial number of the current date.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("Today")]
    public class TodayFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TODAY";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 0;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The result changes with the clock, so the function is marked volatile.
        /// </summary>
        public override bool IsVolatile()
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            // DateTime.Today has no time part, so this is a whole number.
            return DateTime.Today.ToOADate();
        }
    }
}
