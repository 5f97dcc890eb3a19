/*
 * Receives Logit's status: progress messages with a 0–1 fraction, cancel polling, and the final
 * report with a success flag.
 */
namespace BRASATEC.Analysis.Mbc.Logit
{
    public interface ILogitProgress
    {
        void Abort(string strReason);
        void ShowProgress();
        void AddMessage(string strText, double dProgress);
        bool CheckForCancel();
        void SetFinalReport(bool bCompleted, string strReport);
    }
}
