namespace BRASATEC.Desktop.Legacy.Progress
{
    /// <summary>
    /// Shows the progress of a long run and lets the user cancel it. The position moves between
    /// the minimum and maximum set by SetParameters, by the increment on each IncrementPosition.
    /// </summary>
    public interface IProgressMeter
    {
        void Begin();

        void End();

        /// <summary>
        /// True once the user has asked to cancel.
        /// </summary>
        bool CheckForCancel();

        /// <summary>
        /// Offers or withdraws the cancel choice; returns whether the meter did so.
        /// </summary>
        bool EnableCancel(bool bEnable);

        /// <summary>
        /// Shows or hides the position bar; the messages show either way.
        /// </summary>
        void EnableVisualProgress(bool bEnable);

        void SetParameters(int iMin, int iMax, int iIncrement);

        void SetPosition(int iPosition, string strMsg);

        void IncrementPosition(string strMsg);
    }
}
