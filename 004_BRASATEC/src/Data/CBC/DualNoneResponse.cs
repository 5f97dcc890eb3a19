namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// The answer to a task's dual-response none question.
    /// </summary>
    public enum DualNoneResponse
    {
        Missing
    }
}
