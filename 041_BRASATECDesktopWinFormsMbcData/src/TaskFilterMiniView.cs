using System;
using System.Windows.Forms;
using BRASATEC.Desktop.Data.Mbc.Core;

namespace BRASATEC.Desktop.WinForms.Mbc.Data
{
    /// <summary>
    /// The tasks of the data file, each checked when it enters the analysis; checking or clearing
    /// one includes or excludes it.
    /// </summary>
    public class TaskFilterMiniView : CheckedListBox
    {
        private ITaskListInfo _tasks;
        private bool _loading;

        public void Initialize(ITaskListInfo tasks)
        {
            _tasks = tasks;
            RefreshList();
        }

        /// <summary>
        /// Shows the task list as it is now.
        /// </summary>
        public void RefreshList()
        {
            if (_tasks == null)
            {
                return;
            }
            _loading = true;
            Items.Clear();
            for (int i = 0; i < _tasks.GetTaskCount(); i++)
            {
                Items.Add(_tasks.GetTaskLabel(i), _tasks.GetIncludeTask(i));
            }
            _loading = false;
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            if (!_loading && _tasks != null)
            {
                _tasks.SetIncludeTask(ice.Index, ice.NewValue == CheckState.Checked);
            }
        }
    }
}
