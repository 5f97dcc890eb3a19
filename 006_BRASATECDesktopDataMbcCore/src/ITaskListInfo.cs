/*
 * Declares a list of labelled tasks addressed by integer index. Each task carries an inclusion
 * flag, so callers can count all tasks or only the included ones.
 */
namespace BRASATEC.Desktop.Data.Mbc.Core;

public interface ITaskListInfo
{
    int GetTaskCount();
    int GetIncludedTaskCount();
    string GetTaskLabel(int iTask);
    bool SetTaskLabel(int iTask, string strLabel);
    bool GetIncludeTask(int iTask);
    bool SetIncludeTask(int iTask, bool bInclude);
    bool BuildTaskList();
    bool AddTask(string strLabel, bool bInclude);
    bool RemoveTask(int iTask);
    string GetSummary(bool bIncludeHeader);
}
