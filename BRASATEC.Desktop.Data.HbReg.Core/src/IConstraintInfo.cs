namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// The constraints of a project and whether they are applied.
    /// </summary>
    public interface IConstraintInfo
    {
        bool Enabled { get; }

        int ConstraintCount { get; }

        Constraint GetConstraint(int idx);
    }
}
