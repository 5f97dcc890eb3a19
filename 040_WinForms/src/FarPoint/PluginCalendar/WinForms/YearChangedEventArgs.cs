using System;

namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Data of the event raised after the calendar shows another year.
    /// </summary>
    public class YearChangedEventArgs : EventArgs
    {
        private readonly int newYear;
        private readonly int previousYear;

        public YearChangedEventArgs(int newYear, int previousYear)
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
