namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// Which tasks, by position in a respondent's record, are analysed.
    /// </summary>
    public interface ITaskListInfo
    {
        bool GetIncludeTask(int iTask);
    }
}
