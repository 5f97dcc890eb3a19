/*
 * Holds a study's choice data settings and its choice task list behind two interfaces. The
 * ICBCData methods are thin wrappers over the auto-properties, and the IChoiceTaskListInfo methods
 * index straight into the private task list. TaskList replaces or snapshots that list as a whole,
 * while the indexed setters change items in place. So a change made through SetTaskLabel and the
 * like also shows in arrays from earlier TaskList reads that hold the same items.
 */
using System.Collections.Generic;

using BRASATEC.Data.IO;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// A study's choice data settings: the data files and their layout, the response type, the
    /// none option and the choice task list.
    /// </summary>
    public class CBCData : ICBCData, IChoiceTaskListInfo
    {
        /// <summary>
        /// One row of the choice task list.
        /// </summary>
        public class ChoiceTaskListItem
        {
            public string TaskLabel { get; set; }
            public ChoiceTaskType TaskType { get; set; }
            public bool IncludeTask { get; set; }

            /// <summary>
            /// The parameterless constructor leaves TaskLabel null, TaskType at Random (its first
            /// member) and IncludeTask false.
            /// </summary>
            public ChoiceTaskListItem() { }
            public ChoiceTaskListItem(string strLabel, ChoiceTaskType enumType, bool bInclude)
            {
                TaskLabel = strLabel;
                TaskType = enumType;
                IncludeTask = bInclude;
            }
        }

        public CBCDataFileTypes FileType { get; set; }
        /// <summary>
        /// Both file names start empty rather than null.
        /// </summary>
        public string DataFile { get; set; } = string.Empty;
        public string RespondentFile { get; set; } = string.Empty;
        public ChoiceTaskResponseType ResponseType { get; set; }
        public ChoiceTaskNoneOption NoneOption { get; set; }

        /// <summary>
        /// Both accessors copy the array; the items themselves are shared.
        /// </summary>
        public ChoiceTaskListItem[] TaskList
        {
            get { return lstTasks.ToArray(); }
            // Setting null throws, since the List copy constructor rejects a null collection.
            set { lstTasks = new List<ChoiceTaskListItem>(value); }
        }

        #region ICBCData Members

        public CBCDataFileTypes GetFileType() { return FileType; }
        public void SetFileType(CBCDataFileTypes enumType) { FileType = enumType; }
        public string GetDataFile() { return DataFile; }
        public void SetDataFile(string strFile) { DataFile = strFile; }
        public string GetRespondentFile() { return RespondentFile; }
        public void SetRespondentFile(string strFile) { RespondentFile = strFile; }
        public ChoiceTaskResponseType GetResponseType() { return ResponseType; }
        public void SetResponseType(ChoiceTaskResponseType enumType) { ResponseType = enumType; }
        public ChoiceTaskNoneOption GetNoneOption() { return NoneOption; }
        public void SetNoneOption(ChoiceTaskNoneOption enumOption) { NoneOption = enumOption; }

        public string GetFileFilter(CBCDataFileTypes enumType)
        {
            // Only LegacyCho gets the .cho filter; SingleCSV and DualCSV both get the CSV filter.
            return enumType == CBCDataFileTypes.LegacyCho ? LegacyChoFile.ChoFileFilter : CSVFile.FileFilter;
        }

        #endregion

        #region IChoiceTaskListInfo Members

        public int GetTaskCount() { return lstTasks.Count; }
        /// <summary>
        /// Indices are zero-based into the task list; an index outside 0 to GetTaskCount()-1 throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public bool GetIncludeTask(int iTask) { return lstTasks[iTask].IncludeTask; }
        public string GetTaskLabel(int iTask) { return lstTasks[iTask].TaskLabel; }
        public ChoiceTaskType GetTaskType(int iTask) { return lstTasks[iTask].TaskType; }
        public void SetIncludeTask(int iTask, bool bInclude) { lstTasks[iTask].IncludeTask = bInclude; }
        public void SetTaskLabel(int iTask, string strLabel) { lstTasks[iTask].TaskLabel = strLabel; }
        public void SetTaskType(int iTask, ChoiceTaskType enumType) { lstTasks[iTask].TaskType = enumType; }

        #endregion

        /// <summary>
        /// Starts empty, so GetTaskCount returns 0 until TaskList is set.
        /// </summary>
        private List<ChoiceTaskListItem> lstTasks = new List<ChoiceTaskListItem>();
    }
}
