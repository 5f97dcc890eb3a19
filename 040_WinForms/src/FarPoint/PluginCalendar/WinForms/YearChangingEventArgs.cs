using System.ComponentModel;

namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Data of the event raised before the calendar shows another year; setting Cancel keeps the
    /// year.
    /// </summary>
    public class YearChangingEventArgs : CancelEventArgs
    {
        private readonly int newYear;
        private readonly int previousYear;

        public YearChangingEventArgs(int newYear, int previousYear)
        {
            this.newYear = newYear;
            this.previousYear = previousYear;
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
