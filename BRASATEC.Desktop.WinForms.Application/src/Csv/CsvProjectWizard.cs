namespace BRASATEC.Desktop.WinForms.Application.Csv
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// The new-project dialog of a program whose projects are made from CSV files: the data file
    /// (required) and a demographics file (optional). OK is enabled once the data file exists and
    /// the demographics file, if named, exists too.
    /// </summary>
    public class CsvProjectWizard : Form, IWinFormsProjectWizard
    {
        private readonly FileBrowser _dataFile = new FileBrowser { FileFilter = "Comma-separated values (*.csv)|*.csv", Dock = DockStyle.Top };
        private readonly FileBrowser _demographicsFile = new FileBrowser { FileFilter = "Comma-separated values (*.csv)|*.csv", Dock = DockStyle.Top };
        private readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };

        public CsvProjectWizard()
        {
            Text = "New Project";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(520, 170);
            Padding = new Padding(8);

            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(_ok);
            AcceptButton = _ok;
            CancelButton = cancel;

            _demographicsFile.FileMustExist = false;
            Controls.Add(_demographicsFile);
            Controls.Add(new Label { Text = "Demographics file (optional):", Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.BottomLeft });
            Controls.Add(_dataFile);
            Controls.Add(new Label { Text = "Data file:", Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.BottomLeft });
            Controls.Add(buttons);

            _dataFile.FileNameChanged += (o, e) => UpdateOk();
            _demographicsFile.FileNameChanged += (o, e) => UpdateOk();
        }

        /// <summary>
        /// The data file the project is made from.
        /// </summary>
        public string DataFile
        {
            get { return _dataFile.FileName.Trim(); }
            set { _dataFile.FileName = value; }
        }

        /// <summary>
        /// The demographics file; empty when there is none.
        /// </summary>
        public string DemographicsFile
        {
            get { return _demographicsFile.FileName.Trim(); }
            set { _demographicsFile.FileName = value; }
        }

        /// <summary>
        /// The folder the file dialogs start in.
        /// </summary>
        public string DefaultFolder
        {
            get { return _dataFile.DefaultFolder; }
            set
            {
                _dataFile.DefaultFolder = value;
                _demographicsFile.DefaultFolder = value;
            }
        }

        private void UpdateOk()
        {
            _ok.Enabled = File.Exists(DataFile) && (DemographicsFile.Length == 0 || File.Exists(DemographicsFile));
        }
    }
}
