namespace BRASATEC.Desktop.Legacy.Progress
{
    /// <summary>
    /// Where a short operation may report its status.
    /// </summary>
    public interface IStatus
    {
    }
}
