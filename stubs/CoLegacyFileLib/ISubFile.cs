// Stand-in for the legacy file COM library's task filter file interface; see CoSubFileClass.
namespace CoLegacyFileLib
{
    public interface ISubFile
    {
        void OpenRead(string strFile);
        void GetFilters(ref int[] aiIncludedTasks);
        void Close();
    }
}
