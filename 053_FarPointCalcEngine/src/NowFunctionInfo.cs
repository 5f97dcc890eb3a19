/*
 * Provides the NOW worksheet function. It takes no arguments and returns the local date and time
 * as an OLE Automation serial number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the serial number of the current date and time.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("Now")]
    public class NowFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NOW";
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
        /// Returning true marks the result as changing from one recalculation to the next even
        /// though the function has no inputs.
        /// </summary>
        public override bool IsVolatile()
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            // ToOADate counts whole days since 30 December 1899 and adds the time of day as a
            // fraction, so noon adds 0.5.
            return DateTime.Now.ToOADate();
        }
    }
}
