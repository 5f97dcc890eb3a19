// Stand-in for the legacy file COM library's level values file interface; see CoValFileClass.
namespace CoLegacyFileLib
{
    public interface IValFile
    {
        void OpenRead(string strFile);
        bool ReadNextAttribute(ref string strLabel, ref double[] adValues);
        void Close();
    }
}
