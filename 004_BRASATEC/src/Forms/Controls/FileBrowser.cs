using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Application;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A file name box with a browse button. The name is checked as it changes: invalid characters,
    /// an extension outside the file filter, or (with FileMustExist) a missing file make it invalid,
    /// shown in ErrorColor with the matching message as tooltip. With ShowContextMenuSplit the browse
    /// button gets a split part that opens the control's ContextMenuStrip.
    /// </summary>
    public class FileBrowser : UserControl
    {
        private readonly TextBox txtFile;
        private readonly DropDownButton btBrowse;
        private readonly ToolTip toolTip;
        private Color clrText = SystemColors.WindowText;
        private Color clrError = Color.Red;
        private string strDefaultFolder = string.Empty;
        private string strFileFilter = string.Empty;

        public event FileOperationHandler FileNameChanged;

        public FileBrowser()
        {
            txtFile = new TextBox { Dock = DockStyle.Fill };
            btBrowse = new DropDownButton { Dock = DockStyle.Right, Width = 75, Text = "Browse..." };
            toolTip = new ToolTip();
            Controls.Add(txtFile);
            Controls.Add(btBrowse);
            Height = 20;

            txtFile.TextChanged += (s, e) =>
            {
                UpdateState();
                if (FileNameChanged != null) FileNameChanged(txtFile.Text);
            };
            txtFile.MouseClick += (s, e) => OnMouseClick(e);
            btBrowse.Click += (s, e) => Browse();

            FileNotFoundText = "The file does not exist.";
            InvalidExtensionText = "The file does not have a correct extension.";
            InvalidCharactersText = "The filename has invalid characters.";
            BrowseDialogTitle = string.Empty;
            GlobalizationTag = string.Empty;
        }

        public string FileName
        {
            get { return txtFile.Text; }
            set { txtFile.Text = value ?? string.Empty; }
        }

        public string DefaultFolder
        {
            get { return strDefaultFolder; }
            set { strDefaultFolder = value ?? string.Empty; }
        }

        public string FileFilter
        {
            get { return strFileFilter; }
            set { strFileFilter = value ?? string.Empty; UpdateState(); }
        }

        public bool FileMustExist { get; set; }
        public string BrowseDialogTitle { get; set; }
        public string BrowseButtonText { get { return btBrowse.Text; } set { btBrowse.Text = value; } }
        public string FileNotFoundText { get; set; }
        public string InvalidExtensionText { get; set; }
        public string InvalidCharactersText { get; set; }

        /// <summary>
        /// The key under which translations of this control's texts are found.
        /// </summary>
        public string GlobalizationTag { get; set; }

        public Color TextColor
        {
            get { return clrText; }
            set { clrText = value; UpdateState(); }
        }

        public Color ErrorColor
        {
            get { return clrError; }
            set { clrError = value; UpdateState(); }
        }

        public bool ShowContextMenuSplit
        {
            get { return btBrowse.ShowSplit; }
            set { btBrowse.ShowSplit = value; }
        }

        /// <summary>
        /// True for a non-empty name that passes the checks.
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Lets the user pick the file; a picked file becomes the file name.
        /// </summary>
        public void Browse()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = strFileFilter;
                dlg.Title = BrowseDialogTitle;
                dlg.CheckFileExists = FileMustExist;
                string strFolder = string.Empty;
                try { strFolder = FileName.Length > 0 ? Path.GetDirectoryName(Path.GetFullPath(FileName)) : strDefaultFolder; }
                catch (ArgumentException) { strFolder = strDefaultFolder; }
                dlg.InitialDirectory = strFolder;
                if (dlg.ShowDialog(this) == DialogResult.OK) FileName = dlg.FileName;
            }
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            btBrowse.ContextMenuStrip = ContextMenuStrip;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateState();
        }

        private void UpdateState()
        {
            string strError = Check(FileName);
            IsValid = FileName.Length > 0 && strError == null;
            txtFile.ForeColor = strError == null ? clrText : clrError;
            toolTip.SetToolTip(txtFile, strError ?? string.Empty);
        }

        private string Check(string strFile)
        {
            if (strFile.Length == 0) return null;
            if (strFile.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || Path.GetFileName(strFile).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return InvalidCharactersText;
            if (!MatchesFilter(strFile)) return InvalidExtensionText;
            if (FileMustExist && !File.Exists(strFile)) return FileNotFoundText;
            return null;
        }

        /// <summary>
        /// The filter's patterns are every second part of "Description|*.a;*.b|..."; an empty filter
        /// or a "*.*" pattern accepts any name.
        /// </summary>
        private bool MatchesFilter(string strFile)
        {
            string[] parts = strFileFilter.Split('|');
            if (parts.Length < 2) return true;
            string strExt = Path.GetExtension(strFile);
            return parts.Where((p, i) => i % 2 == 1)
                .SelectMany(p => p.Split(';'))
                .Select(p => p.Trim())
                .Any(p => p == "*.*" || p == "*" || string.Equals(Path.GetExtension(p), strExt, StringComparison.OrdinalIgnoreCase));
        }
    }
}
