namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// The coefficient of a linear variable is to be positive (Increasing) or negative.
    /// </summary>
    public class LinearZeroConstraint : Constraint
    {
        public override ConstraintType Type => ConstraintType.LinearAgainstZero;

        public string Variable { get; set; }

        public ConstraintComparator Comparator { get; set; }
    }
}
