using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.WinForms.Application;
using BRASATEC.Desktop.WinForms.Core;

namespace BRASATEC.Desktop.WinForms.Mbc.Data
{
    /// <summary>
    /// Names the data file of the project, which can be pointed at another file, with buttons to
    /// view and edit it and to summarize it.
    /// </summary>
    public class DataFileView : UserControl
    {
        private readonly FileBrowser _file = new FileBrowser { Dock = DockStyle.Top };
        private readonly Button _edit = new Button { Text = "View/Edit...", Width = 100 };
        private readonly Button _summary = new Button { Text = "Summary...", Width = 100 };
        private IData _data;
        private bool _loading;

        /// <summary>
        /// Asks for the data file to be shown for editing.
        /// </summary>
        public event FileOperationHandler EditDataFile;

        /// <summary>
        /// Asks for a summary of the data file.
        /// </summary>
        public event FileOperationHandler SummaryDataFile;

        public DataFileView()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(_summary);
            buttons.Controls.Add(_edit);
            Controls.Add(buttons);
            Controls.Add(_file);
            Controls.Add(new Label { Text = "Data file:", Dock = DockStyle.Top, Height = 20 });
            Size = new Size(500, 76);

            _file.FileNameChanged += (o, e) =>
            {
                if (!_loading && _data != null && File.Exists(_file.FileName.Trim()))
                {
                    _data.SetDataFile(_file.FileName.Trim());
                }
                UpdateButtons();
            };
            _edit.Click += (o, e) => EditDataFile?.Invoke(_data?.GetDataFile());
            _summary.Click += (o, e) => SummaryDataFile?.Invoke(_data?.GetDataFile());
        }

        public void Initialize(IData data, string projectPath)
        {
            _data = data;
            _loading = true;
            _file.FileFilter = data.FileFilter;
            _file.DefaultFolder = projectPath;
            _file.FileName = data.GetDataFile();
            _loading = false;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            bool exists = File.Exists(_file.FileName.Trim());
            _edit.Enabled = exists;
            _summary.Enabled = exists;
        }
    }
}
