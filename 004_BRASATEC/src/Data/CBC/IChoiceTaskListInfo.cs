namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// The study's choice tasks, in task order, with whether each is used in analysis.
    /// </summary>
    public interface IChoiceTaskListInfo
    {
        int GetTaskCount();
        bool GetIncludeTask(int iTask);
        string GetTaskLabel(int iTask);
        ChoiceTaskType GetTaskType(int iTask);
        void SetIncludeTask(int iTask, bool bInclude);
        void SetTaskLabel(int iTask, string strLabel);
        void SetTaskType(int iTask, ChoiceTaskType enumType);
    }
}
