// Stand-in for the legacy file COM library's constraint file interface; see CoConFileClass.
namespace CoLegacyFileLib
{
    public interface IConFile
    {
        void OpenRead(string strFile);
        int GetNumConstraints();
        void GetConstraint(int iConstraint, ref int iField1, ref int iField2, ref int iField3);
        void Close();
    }
}
