/*
 * Adapts an IHBProgress to IProgressMeter. Cancel checks and status messages are forwarded to the
 * wrapped object, while begin, end, range and visibility calls do nothing.
 */
using BRASATEC.Analysis.Mbc.Hb;
using BRASATEC.Desktop.Legacy.Progress;

namespace BRASATEC.Desktop.Data.Mbc.Project
{
    public class HBProgressAdapter : IProgressMeter
    {
        private IHBProgress _progress;

        public HBProgressAdapter(IHBProgress progress)
        {
            _progress = progress;
        }

        void IProgressMeter.Begin()
        {
        }

        bool IProgressMeter.CheckForCancel()
        {
            return _progress.CheckForCancel();
        }

        /// <summary>
        /// Reports cancel as enabled whatever bEnable is, and forwards nothing.
        /// </summary>
        bool IProgressMeter.EnableCancel(bool bEnable)
        {
            return true;
        }

        void IProgressMeter.EnableVisualProgress(bool bEnable)
        {
        }

        void IProgressMeter.IncrementPosition(string strMsg)
        {
            _progress.SetStatusMessage(strMsg, 0);
        }

        void IProgressMeter.SetParameters(int iMin, int iMax, int iIncrement)
        {
        }

        void IProgressMeter.SetPosition(int iPosition, string strMsg)
        {
            // iPosition is dropped, so only the message is passed on, with the second argument
            // fixed at 0.
            _progress.SetStatusMessage(strMsg, 0);
        }

        void IProgressMeter.End()
        {
        }
    }
}
