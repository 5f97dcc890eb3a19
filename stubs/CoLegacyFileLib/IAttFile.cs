// Stand-in for the legacy file COM library's attribute file interface; see CoAttFileClass.
namespace CoLegacyFileLib
{
    public interface IAttFile
    {
        void OpenRead(string strFile);
        int GetNumAttributes();
        bool GetAttribute(int iAttribute, ref string strName, ref ENUM_LEGACY_RANK_ORDER enumRank, ref string[] astrLevels, ref double[] adValues);
        void HasOptionalSections(ref bool bLabels, ref bool bQuestions, ref bool bPriceTables);
        void GetQuestionList(ref string[] astrLabels, ref ENUM_LEGACY_CHOICE_TASK_TYPE[] aenumTypes);
        void Close();
    }
}
