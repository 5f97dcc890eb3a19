/*
 * Lists the study's choice tasks in a grid, one row per task with an include box, a label and a
 * Random or Fixed type. Each edit is written straight back to IChoiceTaskListInfo by row index.
 * Assigning TaskInfo loads the rows, and the refresh link asks subscribers to rebuild the task
 * list and then reloads.
 */
using System;
using System.Windows.Forms;

using BRASATEC.Data.CBC;

namespace BRASATEC.Forms.Controls.CBC
{
    public partial class TaskFilterView : UserControl
    {
        public event EventHandler BuildTaskList;

        public IChoiceTaskListInfo TaskInfo
        {
            set
            {
                ITaskInfo = value;
                LoadInfo();
            }
        }

        public TaskFilterView()
        {
            InitializeComponent();
        }

        private void LoadInfo()
        {
            if (DesignMode == false && ITaskInfo != null)
            {
                gridTaskList.Rows.Clear();
                int iTaskCount = ITaskInfo.GetTaskCount();
                for (int iTask = 0; iTask < iTaskCount; iTask++)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    // Row i is task i, which the edit handler relies on; the type's ToString must
                    // match one of the combo items, Random or Fixed.
                    row.CreateCells(gridTaskList, ITaskInfo.GetIncludeTask(iTask), ITaskInfo.GetTaskLabel(iTask), ITaskInfo.GetTaskType(iTask).ToString());

                    gridTaskList.Rows.Add(row);
                }
            }
        }

        private void gridTaskList_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1 || bLoading == true)
                return;

            int iRow = e.RowIndex;

            switch (e.ColumnIndex)
            {
                case 0:
                    bool bInclude = (bool)gridTaskList[0, iRow].Value;
                    ITaskInfo.SetIncludeTask(iRow, bInclude);
                    break;

                case 1:
                    string strTaskLabel = string.Empty;
                    if (gridTaskList[1, iRow].Value != null && gridTaskList[1, iRow].Value != DBNull.Value)
                        strTaskLabel = (string)gridTaskList[1, iRow].Value;
                    ITaskInfo.SetTaskLabel(iRow, strTaskLabel);
                    break;

                case 2:
                    ChoiceTaskType enumTaskType = ChoiceTaskType.Random;
                    // Any value other than Fixed, including an empty cell, is stored as Random.
                    if ((string)gridTaskList[2, iRow].Value == "Fixed")
                        enumTaskType = ChoiceTaskType.Fixed;
                    ITaskInfo.SetTaskType(iRow, enumTaskType);
                    break;
            }
        }

        private void gridTaskList_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits checkbox and combo edits as soon as they change, so CellValueChanged fires
            // at once rather than when the cell loses focus.
            gridTaskList.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void linkRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // With no subscriber nothing happens; otherwise the grid is reloaded from ITaskInfo
            // after the handlers return.
            if (BuildTaskList != null)
            {
                BuildTaskList(this, EventArgs.Empty);
                LoadInfo();
            }
        }

        private IChoiceTaskListInfo ITaskInfo;
        private bool bLoading;
    }
}
