namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// The direction a constraint enforces.
    /// </summary>
    public enum ConstraintComparator
    {
        Increasing,
        Decreasing
    }
}
