namespace BRASATEC.Diagnostics.Core
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Times a block of work and writes the elapsed time to the trace listeners when it is
    /// finished or disposed, whichever comes first.
    /// </summary>
    public sealed class TraceTimer : IDisposable
    {
        private readonly string _name;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
        private bool _finished;

        /// <param name="name">Names the work in the trace lines.</param>
        /// <param name="traceStart">Whether a line is also written when timing starts.</param>
        public TraceTimer(string name, bool traceStart = true)
        {
            _name = name;
            if (traceStart)
            {
                Trace.WriteLine(string.Format("{0}: started", _name));
            }
        }

        /// <summary>
        /// Stops the timer and writes the elapsed time; later calls and Dispose write nothing.
        /// </summary>
        public void Finish()
        {
            if (_finished)
            {
                return;
            }

            _finished = true;
            _stopwatch.Stop();
            Trace.WriteLine(string.Format("{0}: {1} ms", _name, _stopwatch.ElapsedMilliseconds));
        }

        public void Dispose()
        {
            Finish();
        }
    }
}
