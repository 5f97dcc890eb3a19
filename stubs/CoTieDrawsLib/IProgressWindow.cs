// Stand-in for the tie draws COM library's progress window interface, which the caller implements
// to show the run's progress and to let the user cancel it.
namespace CoTieDrawsLib
{
    public interface IProgressWindow
    {
        void ShowProgress(string bstrTitle);
        void AddMessage(string bstrText, double dProgress);
        bool PumpCheckIsCanceled();
        void HideProgress();
        void SetFinalReport(string bstrReport);
    }
}
