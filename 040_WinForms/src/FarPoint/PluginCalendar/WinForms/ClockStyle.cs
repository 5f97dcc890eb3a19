namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// How an <see cref="FpClock"/> shows the time.
    /// </summary>
    public enum ClockStyle
    {
        /// <summary>A round face with hands.</summary>
        Analog,
        /// <summary>The time as text only.</summary>
        Digital,
        /// <summary>A round face with hands, with the time as text under it.</summary>
        AnalogDigital,
        /// <summary>A round face with hands in a raised, shaded bezel.</summary>
        Clock3D,
        /// <summary>A flat face in the colours of the system.</summary>
        DotNET,
    }
}
