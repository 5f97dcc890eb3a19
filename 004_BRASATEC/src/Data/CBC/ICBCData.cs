namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Where a study's choice data comes from and how it is laid out, as the data file view edits
    /// it.
    /// </summary>
    public interface ICBCData
    {
        CBCDataFileTypes GetFileType();
        void SetFileType(CBCDataFileTypes enumType);
        string GetDataFile();
        void SetDataFile(string strFile);
        string GetRespondentFile();
        void SetRespondentFile(string strFile);
        ChoiceTaskResponseType GetResponseType();
        void SetResponseType(ChoiceTaskResponseType enumType);
        ChoiceTaskNoneOption GetNoneOption();
        void SetNoneOption(ChoiceTaskNoneOption enumOption);
        string GetFileFilter(CBCDataFileTypes enumType);
    }
}
