namespace BRASATEC.Desktop.WinForms.Data.Core
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    using BRASATEC.Desktop.WinForms.Application;
    using BRASATEC.Desktop.WinForms.Core;

    /// <summary>
    /// Names the demographics file of a project (a CSV file, optional) under a line of
    /// explanation (Text), with a button to view and edit it. The file name is written to the
    /// project as it is typed or browsed to.
    /// </summary>
    public class DemographicFileView : UserControl
    {
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 32 };
        private readonly FileBrowser _file = new FileBrowser { Dock = DockStyle.Top, FileFilter = "Comma-separated values (*.csv)|*.csv", FileMustExist = false };
        private readonly Button _edit = new Button { Text = "View/Edit...", Width = 100 };
        private IDemographicFileInfo _info;
        private bool _loading;

        /// <summary>
        /// Asks for the demographics file to be shown for editing.
        /// </summary>
        public event FileOperationHandler EditDemographicFile;

        public DemographicFileView()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(_edit);
            Controls.Add(buttons);
            Controls.Add(_file);
            Controls.Add(_description);
            Size = new Size(500, 90);

            _file.FileNameChanged += (o, e) =>
            {
                if (!_loading && _info != null)
                {
                    _info.DemographicsFile = _file.FileName.Trim();
                }
                _edit.Enabled = File.Exists(_file.FileName.Trim());
            };
            _edit.Click += (o, e) => EditDemographicFile?.Invoke(_file.FileName.Trim());
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return _description.Text; }
            set { _description.Text = value; }
        }

        public void Initialize(IDemographicFileInfo info, string projectPath)
        {
            _info = info;
            _loading = true;
            _file.DefaultFolder = projectPath;
            _file.FileName = info.DemographicsFile;
            _loading = false;
            _edit.Enabled = File.Exists(info.DemographicsFile);
        }
    }
}
