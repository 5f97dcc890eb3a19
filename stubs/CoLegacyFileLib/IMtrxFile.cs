// Stand-in for the legacy file COM library's matrix file interface; see CoMtrxFileClass.
namespace CoLegacyFileLib
{
    public interface IMtrxFile
    {
        void OpenRead(string strFile);
        void GetMatrix(ref int iRows, ref int iColumns, ref double[] adValues);
        void Close();
    }
}
