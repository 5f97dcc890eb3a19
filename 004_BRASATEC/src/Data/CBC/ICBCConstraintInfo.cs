namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// The study's constraint list as the constraint views and the tie draws run use it; attribute
    /// and level indices are zero-based. The Add methods return the list's dirty state.
    /// </summary>
    public interface ICBCConstraintInfo
    {
        int GetConstraintCount();
        ConstraintType GetConstraintType(int iIdx);
        void GetLevelConstraint(int iIdx, ref int iAtt, ref int iLev1, ref int iLev2);
        void GetLinearZeroConstraint(int iIdx, ref int iAtt, ref ConstraintComparator comparator);
        void GetTwoLinearsConstraint(int iIdx, ref int iAtt1, ref ConstraintComparator comparator, ref int iAtt2);
        bool AddLevelConstraint(int iAtt, int iLev1, int iLev2);
        bool AddLinearZeroConstraint(int iAtt, ConstraintComparator comparator);
        bool AddTwoLinearsConstraint(int iAtt1, ConstraintComparator comparator, int iAtt2);
        bool RemoveConstraint(int iIdx);
    }
}
