namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// Category1 of the variable is to be worth at least Category2 (1-based; 0 is the reference
    /// category).
    /// </summary>
    public class PartWorthConstraint : Constraint
    {
        public override ConstraintType Type => ConstraintType.PartWorth;

        /// <summary>
        /// The ID of the variable specification.
        /// </summary>
        public string Variable { get; set; }

        public int Category1 { get; set; }

        public int Category2 { get; set; }
    }
}
