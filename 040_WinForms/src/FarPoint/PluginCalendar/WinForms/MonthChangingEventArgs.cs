using System.ComponentModel;

namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Data of the event raised before the calendar shows another month (possibly of another
    /// year); setting Cancel keeps the month.
    /// </summary>
    public class MonthChangingEventArgs : CancelEventArgs
    {
        private readonly int newMonth;
        private readonly int previousMonth;
        private readonly int newYear;
        private readonly int previousYear;

        public MonthChangingEventArgs(int newMonth, int previousMonth, int newYear, int previousYear)
        {
            this.newMonth = newMonth;
            this.previousMonth = previousMonth;
            this.newYear = newYear;
            this.previousYear = previousYear;
        }

        public int NewMonth
        {
            get { return newMonth; }
        }

        public int PreviousMonth
        {
            get { return previousMonth; }
        }

        public int NewYear
        {
            get { return newYear; }
        }

        public int PreviousYear
        {
            get { return previousYear; }
        }
    }
}
