/*
 * A progress meter for the simulator that never reports a cancel request, returns true when asked
 * to enable cancelling, and ignores all position and message calls.
 */
using BRASATEC.Desktop.Legacy.Progress;

namespace BRASATEC.Desktop.Tests.Support
{
    internal class SilentProgress : IProgressMeter
    {
        public void Begin() { }
        public void End() { }
        public bool CheckForCancel() => false;
        public bool EnableCancel(bool bEnable) => true;
        public void EnableVisualProgress(bool bEnable) { }
        public void SetParameters(int iMin, int iMax, int iIncrement) { }
        public void SetPosition(int iPosition, string strMsg) { }
        public void IncrementPosition(string strMsg) { }
    }
}
