namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Which hands of an <see cref="FpClock"/> the user may drag with the mouse to set the time.
    /// </summary>
    public enum AllowMoveHands
    {
        /// <summary>No hand moves; the time is set by code only.</summary>
        None,
        /// <summary>The hour hand only.</summary>
        Hour,
        /// <summary>The minute hand only (the hour follows when it passes twelve).</summary>
        Minutes,
        /// <summary>The hour and the minute hands.</summary>
        MinuteAndHour,
        /// <summary>The hour, minute and second hands.</summary>
        All,
        /// <summary>All hands, each on its own: moving one never moves the others.</summary>
        NotRepositionOtherHands,
        /// <summary>All hands, after a double-click on the face, until the mouse button is released.</summary>
        OnceInDoubleClicking,
    }
}
