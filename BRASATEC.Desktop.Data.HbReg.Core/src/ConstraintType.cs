namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// What a constraint compares.
    /// </summary>
    public enum ConstraintType
    {
        /// <summary>
        /// Two categories of one part-worth variable.
        /// </summary>
        PartWorth,

        /// <summary>
        /// A linear variable against zero.
        /// </summary>
        LinearAgainstZero,

        /// <summary>
        /// Two linear variables.
        /// </summary>
        TwoLinears
    }
}
