namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// Orders the coefficients of two linear variables: with Increasing, Variable1 is to be the
    /// larger.
    /// </summary>
    public class TwoLinearsConstraint : Constraint
    {
        public override ConstraintType Type => ConstraintType.TwoLinears;

        public string Variable1 { get; set; }

        public string Variable2 { get; set; }

        public ConstraintComparator Comparator { get; set; }
    }
}
