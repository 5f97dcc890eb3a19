namespace BRASATEC.Diagnostics.Core
{
    using System;
    using System.Diagnostics;
    using System.Globalization;

    /// <summary>
    /// Records what the program did (runs begun, finished or failed) as timestamped trace
    /// entries, so that a trace listener can keep them.
    /// </summary>
    public static class EventLogger
    {
        public static void WriteEntry(string message)
        {
            Trace.TraceInformation("{0} {1}", DateTime.Now.ToString("s", CultureInfo.InvariantCulture), message);
        }
    }
}
