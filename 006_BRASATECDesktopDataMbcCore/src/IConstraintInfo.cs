/*
 * Declares an enable switch and an index-addressed list of Constraint objects whose mutators
 * report their outcome as a bool.
 */
namespace BRASATEC.Desktop.Data.Mbc.Core
{
    public interface IConstraintInfo
    {
        bool Enabled { get; set; }

        int ConstraintCount { get; }
        Constraint GetConstraint(int idx);

        bool SetConstraint(int idx, Constraint con);

        bool AddConstraint(Constraint con);

        bool RemoveConstraint(int idx);
    }
}
