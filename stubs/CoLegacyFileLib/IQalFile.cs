// Stand-in for the legacy file COM library's respondent filter file interface; see CoQalFileClass.
namespace CoLegacyFileLib
{
    public interface IQalFile
    {
        void OpenRead(string strFile);
        int GetNumFilters();
        void GetFilter(int iFilter, ref int iQuestion, ref ENUM_LEGACY_FILE_FILTER_OP enumOp, ref double dValue);
        void Close();
    }
}
