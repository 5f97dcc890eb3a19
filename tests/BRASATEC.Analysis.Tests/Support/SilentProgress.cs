/*
 * Stands in for a progress meter. It keeps, in order, every message passed to SetPosition or
 * IncrementPosition, and End sets Ended. CheckForCancel is always false, so a run is never
 * stopped, and the range and display calls are ignored.
 */
using System.Collections.Generic;
using BRASATEC.Desktop.Legacy.Progress;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// A progress meter that keeps the messages it is shown and never cancels.
    /// </summary>
    internal class SilentProgress : IProgressMeter
    {
        public List<string> Messages { get; } = new List<string>();
        public bool Ended { get; private set; }

        public void Begin() { }
        public void End() => Ended = true;
        public bool CheckForCancel() => false;
        /// <summary>
        /// Reports true whatever is asked.
        /// </summary>
        public bool EnableCancel(bool bEnable) => true;
        public void EnableVisualProgress(bool bEnable) { }
        public void SetParameters(int iMin, int iMax, int iIncrement) { }
        public void SetPosition(int iPosition, string strMsg) => Messages.Add(strMsg);
        public void IncrementPosition(string strMsg) => Messages.Add(strMsg);
    }
}
