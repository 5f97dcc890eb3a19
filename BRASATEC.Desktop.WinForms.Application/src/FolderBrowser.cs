/*
 * Lets the user type a folder name or pick one with a dialog. Browsing starts at the typed folder
 * when it exists, otherwise at DefaultFolder, and the chosen folder replaces the text. Unlike the
 * file box, the name is not checked.
 */
namespace BRASATEC.Desktop.WinForms.Application
{
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// A folder name box with a browse button.
    /// </summary>
    public class FolderBrowser : UserControl
    {
        private readonly TextBox _folder = new TextBox { Dock = DockStyle.Fill };
        private readonly Button _browse = new Button { Dock = DockStyle.Right, Width = 75, Text = "Browse..." };

        public FolderBrowser()
        {
            Controls.Add(_folder);
            Controls.Add(_browse);
            Height = 22;
            _browse.Click += (o, e) =>
            {
                using (var dialog = new FolderBrowserDialog { Description = BrowseDialogTitle })
                {
                    // DefaultFolder is not checked for existence here; an empty value leaves the
                    // dialog at its own start.
                    string start = Directory.Exists(_folder.Text) ? _folder.Text : DefaultFolder;
                    if (!string.IsNullOrEmpty(start))
                    {
                        dialog.SelectedPath = start;
                    }
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // Goes through the Folder setter, which turns a null into an empty string.
                        Folder = dialog.SelectedPath;
                    }
                }
            };
        }

        [DefaultValue("")]
        public string Folder
        {
            get { return _folder.Text; }
            set { _folder.Text = value ?? string.Empty; }
        }

        [DefaultValue("")]
        public string DefaultFolder { get; set; } = string.Empty;

        public string BrowseButtonText
        {
            get { return _browse.Text; }
            set { _browse.Text = value; }
        }

        [DefaultValue("")]
        public string BrowseDialogTitle { get; set; } = string.Empty;
    }
}
