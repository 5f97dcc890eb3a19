using System;
using System.ComponentModel;

namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Data of the event raised before a day is selected; setting Cancel keeps the selection.
    /// </summary>
    public class DaySelectedEventArgs : CancelEventArgs
    {
        private readonly DateTime selectedDate;
        private readonly DateTime previousDate;

        public DaySelectedEventArgs(DateTime selectedDate, DateTime previousDate)
        {
            this.selectedDate = selectedDate;
            this.previousDate = previousDate;
        }

        /// <summary>
        /// The day being selected.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return selectedDate; }
        }

        /// <summary>
        /// The calendar's current date before the selection.
        /// </summary>
        public DateTime PreviousDate
        {
            get { return previousDate; }
        }
    }
}
