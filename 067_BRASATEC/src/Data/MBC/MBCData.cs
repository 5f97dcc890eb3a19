/*
 * Holds the settings for an MBC analysis: the data file path, a list of task labels with include
 * flags, and a dirty flag that is raised through DirtyChanged when any of them changes. Reading
 * the data itself is passed to DataFile with the culture from ApplicationSettings, so that
 * property must be assigned before GetSummary, OpenDataFile or BuildTaskList is called. XmlIgnore
 * keeps the settings object and dirty state out of XML serialization, and the task list is exposed
 * as the TaskInfoList array. QueryErrors checks the file and the task list and returns the
 * problems as error and warning entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.IO;

using BRASATEC.Application;

namespace BRASATEC.Data.MBC
{
    public class MBCData : IData, IRequireApplicationSettings, ITaskListInfo, ISupportDirtyEvents, ISupportErrorQueries
    {
        #region IData Members

        public string DataFile { get; set; }

        public string FileFilter { get { return BRASATEC.Data.IO.CSVFile.FileFilter; } }

        public string GetDataFile() { return DataFile; }

        public bool SetDataFile(string strDataFile)
        {
            // The comparison ignores case, so changing only the letter case of the path does not
            // mark the settings dirty. The return value is the overall dirty flag, so it is true
            // if anything changed earlier, even when this call changed nothing; the other setters
            // return it the same way.
            if (string.Compare(DataFile, strDataFile, true) != 0)
            {
                DataFile = strDataFile;
                SetDirty();
            }

            return bIsDirty;
        }

        public string GetSummary(IStatus IStatus) { return BRASATEC.Data.MBC.DataFile.BuildSummary(DataFile, ApplicationSettings.CurrentCulture); }

        #endregion

        #region IData Convenience Methods

        public string GetDataFileString()
        {
            return string.Format("Data File: {0}", DataFile);
        }

        #endregion

        #region Analysis Specific Interface

        public IDataFile OpenDataFile() { return BRASATEC.Data.MBC.DataFile.OpenFile(DataFile, ApplicationSettings.CurrentCulture); }

        [XmlIgnore]
        public IApplicationSettings ApplicationSettings { get; set; }

        #endregion

        #region ITaskListInfo Members

        // New task label interface

        public class TaskListItem
        {
            public string TaskLabel { get; set; }
            public bool IncludeTask { get; set; }
        }

        /// <summary>
        /// Copies in both directions: the getter returns a new array and the setter builds a new
        /// list. The TaskListItem objects themselves are shared, so editing a returned item changes
        /// this list without raising DirtyChanged.
        /// </summary>
        public Data.MBC.MBCData.TaskListItem[] TaskInfoList
        {
            get
            {
                return lstTaskInfo.ToArray();
            }
            set
            {
                lstTaskInfo = new List<TaskListItem>(value);
            }
        }

        List<MBCData.TaskListItem> lstTaskInfo = new List<TaskListItem>(); // This needs to not be serialized because the serializer
                                                // cannot handle a generic list.  Use TaskInfoList instead.

        public int GetTaskCount() { return lstTaskInfo.Count; }

        public int GetIncludedTaskCount()
        {
            int iCount = 0;
            foreach (MBCData.TaskListItem tli in lstTaskInfo)
            {
                iCount += tli.IncludeTask ? 1 : 0;
            }
            return iCount;
        }

        public string GetTaskLabel(int iTask)
        {
            if ((iTask < 0) || (iTask >= lstTaskInfo.Count)) throw new ArgumentException();

            return lstTaskInfo[iTask].TaskLabel;
        }

        /// <summary>
        /// The label is trimmed before both the comparison and the assignment, so adding spaces
        /// around an unchanged label does not count as a change.
        /// </summary>
        public bool SetTaskLabel(int iTask, string strLabel)
        {
            if ((iTask < 0) || (iTask >= lstTaskInfo.Count)) throw new ArgumentException();

            if (lstTaskInfo[iTask].TaskLabel != strLabel.Trim())
            {
                lstTaskInfo[iTask].TaskLabel = strLabel.Trim();
                SetDirty();
            }
            return bIsDirty;
        }

        public bool GetIncludeTask(int iTask)
        {
            if ((iTask < 0) || (iTask >= lstTaskInfo.Count)) throw new ArgumentException();

            return lstTaskInfo[iTask].IncludeTask;
        }

        public bool SetIncludeTask(int iTask, bool bInclude)
        {
            if ((iTask < 0) || (iTask >= lstTaskInfo.Count)) throw new ArgumentException();

            if (lstTaskInfo[iTask].IncludeTask != bInclude)
            {
                lstTaskInfo[iTask].IncludeTask = bInclude;
                SetDirty();
            }

            return bIsDirty;
        }

        /// <summary>
        /// Replaces the whole list with Task1 to TaskN from the data file, which discards earlier
        /// labels and include flags. If the file yields no tasks, the existing list and dirty state
        /// are left as they are.
        /// </summary>
        public bool BuildTaskList()
        {
            if (!File.Exists(DataFile))
            {
                throw new Exception("The data file '" + DataFile + "' does not exist.");
            }

            Data.MBC.MBCData.TaskListItem[] taskList =
                BRASATEC.Data.MBC.DataFile.BuildTaskList(DataFile, ApplicationSettings.CurrentCulture).ToArray();

            if (taskList.Length > 0)
            {
                lstTaskInfo.Clear();
                lstTaskInfo.AddRange(taskList);
                SetDirty();
            }
            return bIsDirty;
        }

        public bool AddTask(string strLabel, bool bInclude)
        {
            lstTaskInfo.Add(new Data.MBC.MBCData.TaskListItem { TaskLabel = strLabel, IncludeTask = bInclude });
            SetDirty();

            return bIsDirty;
        }
        /// <summary>
        /// After a removal, the indexes of later tasks shift down by one.
        /// </summary>
        public bool RemoveTask(int iTask)
        {
            if ((iTask < 0) || (iTask >= lstTaskInfo.Count)) throw new ArgumentException();

            lstTaskInfo.RemoveAt(iTask);
            SetDirty();

            return bIsDirty;
        }

        /// <summary>
        /// Lists the included task labels only when at least one task is excluded. Example: Task1
        /// and Task3 included with Task2 excluded gives 'Task1,Task3'; an empty list has no
        /// excluded task, so it reads 'All tasks included'.
        /// </summary>
        public string GetSummary(bool bIncludeHeader)
        {
            StringBuilder sb = new StringBuilder();

            if (bIncludeHeader)
                sb.Append("Included Tasks: ");

            if (lstTaskInfo.Where(t => t.IncludeTask == false).Count() > 0)
            {
                sb.Append(string.Join(",", lstTaskInfo
                                              .Where(t => t.IncludeTask)
                                              .Select(t => t.TaskLabel)));
            }
            else
            {
                sb.Append("All tasks included");
            }

            return sb.ToString();
        }

        #endregion

        #region ISupportDirtyEvents Members

        public event DirtyEventHandler DirtyChanged;

        [XmlIgnore]
        public bool IsDirty { get { return bIsDirty; } }

        /// <summary>
        /// Raises DirtyChanged on every call, even when the flag was already set; ClearDirty does
        /// the same with NotDirty.
        /// </summary>
        public void SetDirty()
        {
            bIsDirty = true;
            if (DirtyChanged != null)
                DirtyChanged(this, (bIsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        public void ClearDirty()
        {
            bIsDirty = false;
            if (DirtyChanged != null)
                DirtyChanged(this, (bIsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        private bool bIsDirty = false;

        #endregion

        #region IERrorQuery

        public IEnumerable<ErrorQueryInfo> QueryErrors(Object obj = null)
        {
            ErrorQueryList errors = new ErrorQueryList();

            // Data file format and existence

            if (DataFile == String.Empty)
            {
                // A null path does not equal String.Empty, so it falls through to File.Exists,
                // which returns false for null, and is reported as missing.
                errors.Add("Error: No data file has been specified.");
            }
            else if (!File.Exists(DataFile))
            {
                errors.Add("Error: The data file does not exist.");
            }
            else if (BRASATEC.Data.MBC.DataFile.ActiveReaderCount == 0 && FileHelpers.IsFileOpen(DataFile, true))
            {
                // Runs only while this process has no open DataFile reader, as counted by
                // DataFile.ActiveReaderCount, and produces a warning rather than an error.
                errors.Add(ErrorQueryType.Warning, "The data file '{0}' is open in another application.", DataFile);
            }
            else
            {
                // The extension becomes a pattern such as *.csv so that it can be compared with
                // the patterns in the file dialog filter.
                string strCSVExtension = string.Format("*{0}", Path.GetExtension(DataFile));

                // The filter alternates descriptions and pattern lists, so 'CSV files|*.csv;*.txt'
                // splits into two parts and an odd count cannot be parsed. The parts at odd
                // indexes are then split on ';' to give *.csv and *.txt.
                String[] astrFilter = FileFilter.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (astrFilter.Length % 2 == 1)
                    throw new Exception("The file filter could not be parsed correctly.");

                List<string> lstFilters = new List<string>();
                for (int i = 1; i < astrFilter.Length; i += 2)
                {
                    lstFilters.AddRange(astrFilter[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }

                bool bFileExtensionOK = false;
                foreach (String s in lstFilters)
                {
                    // The match is trimmed and case-insensitive, so data.CSV passes against *.csv.
                    if (string.Compare(s.Trim(), strCSVExtension, true) == 0)
                    {
                        bFileExtensionOK = true;
                        break;
                    }
                }

                if (!bFileExtensionOK)
                {
                    errors.Add("Error: The data file requires one of the following extensions: {0}", string.Join("; ", lstFilters.ToArray()));
                }
            }

            // Check Task list

            if (TaskInfoList.Length > 0)
            {
                // Reached only when the list is not empty; an empty list gets its own error
                // instead.
                if (GetIncludedTaskCount() == 0)
                {
                    errors.Add("Error: All tasks have been excluded from analysis.");
                }
            }
            else
            {
                errors.Add("Error: There are no defined tasks.");
            }

            return (errors);
        }
        #endregion
    }
}
