// Stand-in for the tie draws COM library's analysis interface; see TieDraws.
namespace CoTieDrawsLib
{
    public interface ITieDraws
    {
        void AddLevelConstraint(short iAttribute, short iPreferredLevel, short iOtherLevel);
        void AddLinearZeroConstraint(short iAttribute, object comparator);
        void AddTwoLinearsConstraint(short iAttribute1, object comparator, short iAttribute2);
        bool DoTieDraws(string bstrHbu, string bstrDra, IProgressWindow progress, ref string bstrResults);
    }
}
