/*
 * Holds the settings for one data source: the path of a comma-separated data file and a list of
 * tasks, each with a label and an include flag. The Set, Add, Remove and Build methods call
 * SetDirty when they change state, which raises DirtyChanged, and they return the resulting dirty
 * flag. BuildTaskList fills the task list by reading the file through the DataFile helper, which
 * takes its culture from ApplicationSettings, so that must be assigned first. QueryErrors checks
 * the file path, lock state and extension, then checks that at least one task is included.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Extensions.File.Core;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
    public class MBCData : IData, IRequireApplicationSettings, ITaskListInfo, ISupportDirtyEvents, ISupportErrorQueries
    {
        #region Public properties

        /// <summary>
        /// This is the data file (.csv)
        /// </summary>
        public string DataFile { get; set; }

        /// <summary>
        /// The file filter.
        /// </summary>
        public string FileFilter => "Comma-separated values (*.csv)|*.csv";

        /// <summary>
        /// The TaskInfoList is the list of tasks.
        /// </summary>
        public TaskListItem[] TaskInfoList
        {
            // Returns a new array each time, so resizing it leaves the list alone; the
            // TaskListItem objects are shared, so editing one edits the stored task.
            get => lstTaskInfo.ToArray();
            // Copies the given items into a fresh list without calling SetDirty, so assigning the
            // whole list leaves IsDirty unchanged.
            set => lstTaskInfo = new List<TaskListItem>(value);
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Set by SetDirty and cleared only by ClearDirty; the mutators return it, so their result
        /// reports the object's overall state, not whether that particular call changed anything.
        /// </summary>
        private bool bIsDirty = false;
        private List<TaskListItem> lstTaskInfo = new List<TaskListItem>();

        #endregion

        #region Public Data Methods

        /// <summary>
        /// Gets the data file.
        /// </summary>
        public string GetDataFile() => DataFile;

        /// <summary>
        /// Sets the data file.
        /// </summary>
        public bool SetDataFile(string strDataFile)
        {
            // Case-insensitive comparison, so changing only the letter case of the path neither
            // updates DataFile nor marks the object dirty.
            if (string.Compare(DataFile, strDataFile, true) != 0)
            {
                DataFile = strDataFile;
                SetDirty();
            }
            return bIsDirty;
        }

        #endregion

        #region UI Summary Methods

        /// <summary>
        /// Builds the summary by reading the data file with the application's current culture, so
        /// ApplicationSettings must be set before calling.
        /// </summary>
        public string GetSummary(IStatus iStatus) => Core.DataFile.BuildSummary(DataFile, ApplicationSettings.CurrentCulture);

        #endregion

        #region Public UI Data Methods

        public string GetDataFileString() => $"Data File: {DataFile}";

        public IDataFile OpenDataFile() => Core.DataFile.OpenFile(DataFile, ApplicationSettings.CurrentCulture);

        #endregion

        #region IRequireApplicationSettings Members

        /// <summary>
        /// XmlSerializer skips this property, so it has to be assigned again after deserialization
        /// before any method that reads the file.
        /// </summary>
        [XmlIgnore]
        public IApplicationSettings ApplicationSettings { get; set; }

        #endregion

        #region Task methods

        public int GetTaskCount() => lstTaskInfo.Count;

        public int GetIncludedTaskCount()
        {
            var i = 0;
            foreach (var task in lstTaskInfo)
            {
                i += (task.IncludeTask ? 1 : 0);
            }
            return i;
        }

        public string GetTaskLabel(int iTask)
        {
            // Valid indices run from 0 to GetTaskCount() - 1; anything else throws
            // ArgumentException, as in the other task accessors.
            if (iTask < 0 || iTask >= lstTaskInfo.Count)
            {
                throw new ArgumentException();
            }
            return lstTaskInfo[iTask].TaskLabel;
        }

        public bool SetTaskLabel(int iTask, string strLabel)
        {
            if (iTask < 0 || iTask >= lstTaskInfo.Count)
            {
                throw new ArgumentException();
            }
            // The label is compared and stored trimmed, so setting " A " over a stored "A" counts
            // as no change and does not mark dirty.
            if (lstTaskInfo[iTask].TaskLabel != strLabel.Trim())
            {
                lstTaskInfo[iTask].TaskLabel = strLabel.Trim();
                SetDirty();
            }
            return bIsDirty;
        }

        public bool GetIncludeTask(int iTask)
        {
            if (iTask < 0 || iTask >= lstTaskInfo.Count)
            {
                throw new ArgumentException();
            }
            return lstTaskInfo[iTask].IncludeTask;
        }

        public bool SetIncludeTask(int iTask, bool bInclude)
        {
            if (iTask < 0 || iTask >= lstTaskInfo.Count)
            {
                throw new ArgumentException();
            }
            if (lstTaskInfo[iTask].IncludeTask != bInclude)
            {
                lstTaskInfo[iTask].IncludeTask = bInclude;
                SetDirty();
            }
            return bIsDirty;
        }

        public bool BuildTaskList()
        {
            if (!File.Exists(DataFile))
            {
                throw new Exception("The data file '" + DataFile + "' does not exist.");
            }

            // The helper's sequence is materialized once so it can be counted and then copied.
            var lstTasksNoExclusion = Core.DataFile.BuildTaskList(DataFile, ApplicationSettings.CurrentCulture).ToArray();
            // An empty result keeps the existing tasks and leaves the dirty flag as it was.
            if (lstTasksNoExclusion.Length > 0)
            {
                lstTaskInfo.Clear();
                lstTaskInfo.AddRange(lstTasksNoExclusion);
                SetDirty();
            }

            return bIsDirty;
        }

        /// <summary>
        /// Adds without checking for duplicate labels and always marks dirty; the label is stored
        /// untrimmed here, unlike in SetTaskLabel.
        /// </summary>
        public bool AddTask(string strLabel, bool bInclude)
        {
            lstTaskInfo.Add(new TaskListItem { TaskLabel = strLabel, IncludeTask = bInclude });
            SetDirty();
            return bIsDirty;
        }

        public bool RemoveTask(int iTask)
        {
            if (iTask < 0 || iTask >= lstTaskInfo.Count)
            {
                throw new ArgumentException();
            }
            lstTaskInfo.RemoveAt(iTask);
            SetDirty();
            return bIsDirty;
        }

        public class TaskListItem
        {
            public string TaskLabel { get; set; }
            public bool IncludeTask { get; set; }
        }

        /// <summary>
        /// When some task is excluded, lists the included labels joined by commas, e.g. A (in), B
        /// (out), C (in) gives "A,C"; when none is excluded, including an empty list, it writes the
        /// fixed text instead.
        /// </summary>
        public string GetSummary(bool bIncludeHeader)
        {
            var sb = new StringBuilder();
            if (bIncludeHeader)
            {
                sb.Append("Included Tasks: ");
            }
            if (lstTaskInfo.Where(t => !t.IncludeTask).Count() > 0)
            {
                sb.Append(string.Join(",", lstTaskInfo.Where(t => t.IncludeTask).Select(t => t.TaskLabel)));
            }
            else
            {
                sb.Append("All tasks included");
            }
            return sb.ToString();
        }

        #endregion

        #region ISupportDirtyEvents

        public event DirtyEventHandler DirtyChanged;

        [XmlIgnore]
        public bool IsDirty => bIsDirty;

        /// <summary>
        /// Raises DirtyChanged with Dirty on every call, even when the flag was already set.
        /// </summary>
        public void SetDirty()
        {
            bIsDirty = bIsDirty || true;
            if (DirtyChanged != null)
            {
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        /// <summary>
        /// Raises DirtyChanged with NotDirty on every call, even when the object was already clean.
        /// </summary>
        public void ClearDirty()
        {
            bIsDirty = false;
            if (DirtyChanged != null)
            {
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        #endregion

        #region ISupportErrorQueries implementation

        /// <summary>
        /// The file checks are exclusive, so only the first failing one is reported, and the
        /// extension test runs only when the file exists and no lock warning was raised; the task
        /// check below always runs too, so one call can return two errors.
        /// </summary>
        public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> scopeData = null)
        {
            var errorsList = new ErrorQueryResultList();
            // A null path is not caught here; it reaches File.Exists, which returns false for
            // null, so it is reported as missing.
            if (DataFile == string.Empty)
            {
                errorsList.Add(ErrorQueryResultType.Error, "Error: No data file has been specified.");
            }
            else if (!File.Exists(DataFile))
            {
                errorsList.Add(ErrorQueryResultType.Error, "Error: The data file does not exist.");
            }
            else if ((Core.DataFile.ActiveReaderCount == 0) && FileLockStatus.IsFileOpen(DataFile, true))
            {
                // Reached only when DataFile reports no active readers and FileLockStatus reports
                // the file open; this is a warning, not an error.
                errorsList.Add(ErrorQueryResultType.Warning, "The data file '" + DataFile + "' is open in another application.");
            }
            else
            {
                // Builds a pattern such as "*.csv" to compare with the filter's patterns; a path
                // without an extension gives "*".
                var fileExt = $"*{Path.GetExtension(DataFile)}";
                // The filter alternates description and pattern fields, so an odd count means it
                // cannot be read; the current filter splits into two fields with "*.csv" at index
                // 1.
                var extsArray = FileFilter.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
                if (extsArray.Length % 2 == 1)
                {
                    throw new Exception("The file filter could not be parsed correctly.");
                }
                var extsList = new List<string>();
                // Pattern fields sit at odd indices and may hold several patterns separated by
                // ';'.
                for (var i = 1; i < extsArray.Length; i += 2)
                {
                    extsList.AddRange(extsArray[i].Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries));
                }
                var bFound = false;
                foreach (var extension in extsList)
                {
                    // Case-insensitive, so "Data.CSV" gives "*.CSV", which matches "*.csv".
                    if (string.Compare(extension.Trim(), fileExt, true) == 0)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    errorsList.Add(ErrorQueryResultType.Error, "Error: The data file requires one of the following extensions: " + string.Join("; ", extsList.ToArray()));
                }
            }
            //if Task Info List has tasks defined - do check for included task count
            if (TaskInfoList.Length != 0)
            {
                // With tasks defined, having every one excluded is an error; an empty list gets
                // its own error below.
                if (GetIncludedTaskCount() == 0)
                {
                    errorsList.Add(ErrorQueryResultType.Error, "Error: All tasks have been excluded from analysis.");
                }
            }
            else
            {
                errorsList.Add(ErrorQueryResultType.Error, "Error: There are no defined tasks.");
            }
            return errorsList;
        }

        #endregion
    }
}
