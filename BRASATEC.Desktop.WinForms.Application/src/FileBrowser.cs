/*
 * Lets the user enter or browse for a file name and shows at once whether it is acceptable. Each
 * text change runs Validate, recolours the text and sets the tool tip from the result, then raises
 * FileNameChanged. Browse writes the chosen file back through FileName, so it takes the same path.
 * The filter, colours and messages are read only when a check runs, so changing them has no effect
 * until the next edit.
 */
namespace BRASATEC.Desktop.WinForms.Application
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// A file name box with a browse button. The name is checked as it changes: invalid
    /// characters, an extension outside the file filter, or (with FileMustExist) a missing file
    /// make it invalid, shown in ErrorColor with the matching message as tool tip.
    /// </summary>
    public class FileBrowser : UserControl
    {
        private readonly TextBox _file = new TextBox { Dock = DockStyle.Fill };
        private readonly Button _browse = new Button { Dock = DockStyle.Right, Width = 75, Text = "Browse..." };
        private readonly ToolTip _toolTip = new ToolTip();

        public event EventHandler FileNameChanged;

        public FileBrowser()
        {
            Controls.Add(_file);
            Controls.Add(_browse);
            Height = 22;
            _file.TextChanged += (o, e) =>
            {
                UpdateState();
                FileNameChanged?.Invoke(this, EventArgs.Empty);
            };
            _browse.Click += (o, e) => Browse();
        }

        [DefaultValue("")]
        public string FileName
        {
            get { return _file.Text; }
            // Assigning the text raises TextChanged, so setting this property re-validates the
            // name and raises FileNameChanged.
            set { _file.Text = value ?? string.Empty; }
        }

        [DefaultValue("")]
        public string DefaultFolder { get; set; } = string.Empty;

        /// <summary>
        /// Description and pattern pairs, as an open dialog takes them.
        /// </summary>
        [DefaultValue("")]
        public string FileFilter { get; set; } = string.Empty;

        [DefaultValue(true)]
        public bool FileMustExist { get; set; } = true;

        public string BrowseButtonText
        {
            get { return _browse.Text; }
            set { _browse.Text = value; }
        }

        [DefaultValue("")]
        public string BrowseDialogTitle { get; set; } = string.Empty;

        public string FileNotFoundText { get; set; } = "The file does not exist.";

        public string InvalidExtensionText { get; set; } = "The file does not have a correct extension.";

        public string InvalidCharactersText { get; set; } = "The filename has invalid characters.";

        public Color TextColor { get; set; } = SystemColors.WindowText;

        public Color ErrorColor { get; set; } = Color.Red;

        /// <summary>
        /// Each read runs the full check again, including the look at the disk.
        /// </summary>
        [Browsable(false)]
        public bool IsValid => Validate(_file.Text) == null;

        /// <summary>
        /// Returns the message of the first check that fails, or null. A blank name counts as not
        /// found even when FileMustExist is false.
        /// </summary>
        private string Validate(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return FileNotFoundText;
            }
            if (name.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return InvalidCharactersText;
            }
            // Keeps the odd-indexed parts of the filter, which are the patterns. For example,
            // "Text|*.txt;*.log|All|*.*" gives "*.txt", "*.log" and "*.*". An empty filter has no
            // odd part, so no extension check is made.
            string[] patterns = FileFilter.Split('|').Where((s, i) => i % 2 == 1).SelectMany(s => s.Split(';')).Select(s => s.Trim()).ToArray();
            // "*.txt" loses its leading star to ".txt" and is compared with the name's extension,
            // ignoring case. A "*.*" pattern accepts any extension.
            if (patterns.Length > 0 && !patterns.Contains("*.*") && !patterns.Any(p => string.Equals(p.TrimStart('*'), Path.GetExtension(name), StringComparison.OrdinalIgnoreCase)))
            {
                return InvalidExtensionText;
            }
            // The disk is touched only after the name has passed the checks that need no disk
            // access.
            if (FileMustExist && !File.Exists(name))
            {
                return FileNotFoundText;
            }
            return null;
        }

        private void UpdateState()
        {
            string problem = Validate(_file.Text);
            _file.ForeColor = problem == null ? TextColor : ErrorColor;
            _toolTip.SetToolTip(_file, problem ?? string.Empty);
        }

        private void Browse()
        {
            using (var dialog = new OpenFileDialog { Filter = FileFilter, Title = BrowseDialogTitle, CheckFileExists = FileMustExist })
            {
                // A bare name such as "a.txt" has an empty directory part, so in that case no
                // start folder is set.
                string folder = string.IsNullOrEmpty(_file.Text) ? DefaultFolder : Path.GetDirectoryName(_file.Text);
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    dialog.InitialDirectory = folder;
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    FileName = dialog.FileName;
                }
            }
        }
    }
}
