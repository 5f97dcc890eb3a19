using System;

namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Data of the event raised after the calendar shows another month.
    /// </summary>
    public class MonthChangedEventArgs : EventArgs
    {
        private readonly int newMonth;
        private readonly int previousMonth;

        public MonthChangedEventArgs(int newMonth, int previousMonth)
        {
            this.newMonth = newMonth;
            this.previousMonth = previousMonth;
        }

        public int NewMonth
        {
            get { return newMonth; }
        }

        public int PreviousMonth
        {
            get { return previousMonth; }
        }
    }
}
