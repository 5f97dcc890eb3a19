namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// A constraint on the estimated coefficients; the subclass of its Type holds the details.
    /// </summary>
    public abstract class Constraint
    {
        public abstract ConstraintType Type { get; }
    }
}
