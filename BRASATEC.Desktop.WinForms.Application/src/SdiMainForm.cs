namespace BRASATEC.Desktop.WinForms.Application
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// The main window of a single-document application: its menu (File, Edit, Help), the project
    /// view filling the window and the status bar. The project view merges its own File and Edit
    /// items in at their merge indexes (after New and Open; after Cut, Copy and Paste).
    /// </summary>
    public class SdiMainForm : Form
    {
        private readonly ToolStripMenuItem _recent = new ToolStripMenuItem("&Recent Projects");

        public SdiMainForm(SdiProjectView projectView)
        {
            ProjectView = projectView;
            Status = new AdvancedStatusStrip();

            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add(new ToolStripMenuItem("&New Project...", null, (o, e) => NewProjectClicked?.Invoke(this, EventArgs.Empty), Keys.Control | Keys.N));
            file.DropDownItems.Add(new ToolStripMenuItem("&Open Project...", null, (o, e) => OpenProjectClicked?.Invoke(this, EventArgs.Empty), Keys.Control | Keys.O));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(_recent);
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, (o, e) => Close()));
            file.DropDownOpening += (o, e) => RecentOpening?.Invoke(this, EventArgs.Empty);

            var edit = new ToolStripMenuItem("&Edit");
            edit.DropDownItems.Add(new ToolStripMenuItem("Cu&t", null, (o, e) => (FocusedTextBox() as TextBoxBase)?.Cut()));
            edit.DropDownItems.Add(new ToolStripMenuItem("&Copy", null, (o, e) => (FocusedTextBox() as TextBoxBase)?.Copy()));
            edit.DropDownItems.Add(new ToolStripMenuItem("&Paste", null, (o, e) => (FocusedTextBox() as TextBoxBase)?.Paste()));
            edit.DropDownItems.Add(new ToolStripSeparator());
            edit.DropDownItems.Add(new ToolStripMenuItem("&Settings...", null, (o, e) => SettingsClicked?.Invoke(this, EventArgs.Empty)));

            var help = new ToolStripMenuItem("&Help");
            help.DropDownItems.Add(new ToolStripMenuItem("&Contents", null, (o, e) => HelpClicked?.Invoke(this, EventArgs.Empty), Keys.F1));

            MainMenuStrip = new MenuStrip();
            MainMenuStrip.Items.AddRange(new ToolStripItem[] { file, edit, help });

            projectView.Dock = DockStyle.Fill;
            projectView.Enabled = false;
            Controls.Add(projectView);
            Controls.Add(Status);
            Controls.Add(MainMenuStrip);
            ClientSize = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
        }

        public event EventHandler NewProjectClicked;

        public event EventHandler OpenProjectClicked;

        public event EventHandler SettingsClicked;

        public event EventHandler HelpClicked;

        /// <summary>
        /// Raised before the File menu opens, so the recent projects can be listed.
        /// </summary>
        public event EventHandler RecentOpening;

        public SdiProjectView ProjectView { get; }

        public AdvancedStatusStrip Status { get; }

        /// <summary>
        /// Lists the files under Recent Projects; choosing one calls open with it.
        /// </summary>
        public void SetRecentProjects(string[] files, Action<string> open)
        {
            _recent.DropDownItems.Clear();
            foreach (string fileName in files.Where(f => !string.IsNullOrEmpty(f)))
            {
                string target = fileName;
                _recent.DropDownItems.Add(new ToolStripMenuItem(fileName, null, (o, e) => open(target)));
            }
            _recent.Enabled = _recent.DropDownItems.Count > 0;
        }

        private Control FocusedTextBox()
        {
            Control control = ActiveControl;
            while (control is ContainerControl container && container.ActiveControl != null)
            {
                control = container.ActiveControl;
            }
            return control;
        }
    }
}
