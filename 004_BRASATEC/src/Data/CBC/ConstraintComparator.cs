namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// The direction of a constraint. The numbers are the ones handed to the tie draws library.
    /// </summary>
    public enum ConstraintComparator
    {
        LessThan = 0,
        GreaterThan = 1
    }
}
