namespace BRASATEC.Desktop.Legacy.Progress
{
    /// <summary>
    /// Where a short operation may report its status: Begin, then messages, then End.
    /// </summary>
    public interface IStatus
    {
        void Begin();

        void SetPosition(int iPosition, string strMsg);

        void End();
    }
}
