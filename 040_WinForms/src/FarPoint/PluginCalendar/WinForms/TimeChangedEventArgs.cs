using System;

namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Data of the event raised when the time of an <see cref="FpClock"/> changes.
    /// </summary>
    public class TimeChangedEventArgs : EventArgs
    {
        private readonly DateTime time;
        private readonly DateTime previousTime;

        public TimeChangedEventArgs(DateTime time) : this(time, time)
        {
        }

        public TimeChangedEventArgs(DateTime time, DateTime previousTime)
        {
            this.time = time;
            this.previousTime = previousTime;
        }

        /// <summary>Gets the new time of the clock.</summary>
        public DateTime Time
        {
            get { return time; }
        }

        /// <summary>Gets the time the clock showed before.</summary>
        public DateTime PreviousTime
        {
            get { return previousTime; }
        }
    }
}
