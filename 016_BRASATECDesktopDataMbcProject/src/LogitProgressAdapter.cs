/*
 * Adapts an ILogitProgress to IProgressMeter. Begin shows the progress display, cancel checks and
 * messages are forwarded, and the other calls do nothing.
 */
using BRASATEC.Analysis.Mbc.Logit;
using BRASATEC.Desktop.Legacy.Progress;

namespace BRASATEC.Desktop.Data.Mbc.Project
{
    public class LogitProgressAdapter : IProgressMeter
    {
        private ILogitProgress _progress;

        public LogitProgressAdapter(ILogitProgress progress)
        {
            _progress = progress;
        }
        void IProgressMeter.Begin()
        {
            _progress.ShowProgress();
        }

        bool IProgressMeter.CheckForCancel()
        {
            return _progress.CheckForCancel();
        }

        bool IProgressMeter.EnableCancel(bool bEnable)
        {
            // Claims cancel is enabled for any bEnable, and forwards nothing.
            return true;
        }

        void IProgressMeter.EnableVisualProgress(bool bEnable)
        {
        }

        void IProgressMeter.IncrementPosition(string strMsg)
        {
            _progress.AddMessage(strMsg, 0);
        }

        void IProgressMeter.SetParameters(int iMin, int iMax, int iIncrement)
        {
        }

        void IProgressMeter.SetPosition(int iPosition, string strMsg)
        {
            // Divides the position by 100 into a fraction, so position 50 is passed as 0.5,
            // whereas IncrementPosition always passes 0.
            _progress.AddMessage(strMsg, (double)iPosition/100.0);
        }

        void IProgressMeter.End()
        {
        }
    }
}
