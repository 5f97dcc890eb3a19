namespace BRASATEC.Application
{
    /// <summary>
    /// Progress display for long work run on the caller's thread: Begin and End bracket the work,
    /// positions run from the minimum to the maximum of SetParameters, and CheckForCancel tells
    /// whether the user asked to stop.
    /// </summary>
    public interface IProgressMeter
    {
        void Begin();
        void End();
        void EnableVisualProgress(bool bEnable);
        bool EnableCancel(bool bEnable);
        void SetParameters(int iMin, int iMax, int iIncrement = 1);
        void SetPosition(int iPosition, string strMsg = "");
        void IncrementPosition(string strMsg = "");
        bool CheckForCancel();
    }
}
