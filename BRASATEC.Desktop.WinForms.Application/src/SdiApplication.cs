namespace BRASATEC.Desktop.WinForms.Application
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using BRASATEC.Desktop.Application.Abstractions;
    using BRASATEC.Desktop.Licensing.LicenseManager;

    /// <summary>
    /// A single-document desktop program: one main window showing one project at a time through
    /// the program's project view. TApp is the program itself (deriving from this class); the
    /// settings, their page in the settings dialog and the project view are the program's types.
    /// The program's settings are loaded at the start and saved at the end of Run.
    /// </summary>
    public abstract class SdiApplication<TApp, TSettingsInterface, TSettings, TSettingsView, TProjectView> : IWinFormsSdiApplication
        where TApp : SdiApplication<TApp, TSettingsInterface, TSettings, TSettingsView, TProjectView>
        where TSettingsInterface : class, IWinFormsApplicationSettings
        where TSettings : TSettingsInterface, new()
        where TSettingsView : UserControl, IWinFormsAppSettingsView, new()
        where TProjectView : SdiProjectView, new()
    {
        private SdiMainForm _mainForm;

        protected SdiApplication()
        {
            Instance = (TApp)this;
            AppSettings = new TSettings();
        }

        /// <summary>
        /// The running program.
        /// </summary>
        public static TApp Instance { get; private set; }

        public TSettingsInterface AppSettings { get; }

        /// <summary>
        /// The installed licence, which caps what the analyses read.
        /// </summary>
        public ILicenseManager LicenseManager { get; } = new LicenseManager();

        /// <summary>
        /// The name shown in the title bar and the message boxes.
        /// </summary>
        public abstract string ApplicationName { get; }

        /// <summary>
        /// The open-dialog filter of the program's project files.
        /// </summary>
        public abstract string ProjectFileFilter { get; }

        /// <summary>
        /// The help file beside the program; help is shown only when it is there.
        /// </summary>
        public virtual string HelpFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ApplicationName + ".chm");

        /// <summary>
        /// The main window, made on first use.
        /// </summary>
        public SdiMainForm MainForm
        {
            get
            {
                if (_mainForm == null)
                {
                    _mainForm = CreateMainForm();
                }
                return _mainForm;
            }
        }

        public TProjectView ProjectView => (TProjectView)MainForm.ProjectView;

        public IAdvancedStatus Status => MainForm.Status;

        /// <summary>
        /// The dialog asking what a new project is made from.
        /// </summary>
        protected abstract IWinFormsProjectWizard CreateProjectWizard();

        /// <summary>
        /// Runs the program: loads the settings, shows the main window (opening the project file
        /// given as first argument, or doing what the startup option says) until it is closed,
        /// and saves the settings.
        /// </summary>
        public void Run(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            var userInteraction = new SimpleInterfaceRequest();
            AppSettings.Load(userInteraction);

            SdiMainForm form = MainForm;
            form.Shown += (o, e) =>
            {
                if (args != null && args.Length > 0 && File.Exists(args[0]))
                {
                    OpenProject(args[0]);
                }
                else if (AppSettings.StartupOption == StartupOption.OpenMostRecentProject)
                {
                    string recent = (AppSettings.MostRecentlyUsed ?? new string[0]).FirstOrDefault(f => !string.IsNullOrEmpty(f) && File.Exists(f));
                    if (recent != null)
                    {
                        OpenProject(recent);
                    }
                }
                else if (AppSettings.StartupOption == StartupOption.NewProject)
                {
                    NewProject();
                }
            };
            System.Windows.Forms.Application.Run(form);

            AppSettings.Save(userInteraction);
        }

        /// <summary>
        /// Asks for a new project with the program's wizard and creates it in the project view.
        /// </summary>
        public bool NewProject()
        {
            IWinFormsProjectWizard wizard = CreateProjectWizard();
            if (wizard.ShowDialog(MainForm) != DialogResult.OK)
            {
                return false;
            }
            return CreateProject(wizard);
        }

        /// <summary>
        /// Creates the project the wizard describes. When its file already exists the user is
        /// asked whether to replace it.
        /// </summary>
        public bool CreateProject(IWinFormsProjectWizard wizard)
        {
            string projectFile = ProjectView.GetProjectFileName(wizard);
            if (File.Exists(projectFile) &&
                MessageBox.Show(MainForm, string.Format("The project '{0}' already exists.  Do you want to replace it?", projectFile), ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return false;
            }
            if (!ProjectView.CreateProject(wizard, Status, new SimpleInterfaceRequest(MainForm)))
            {
                return false;
            }
            ProjectOpened();
            return true;
        }

        /// <summary>
        /// Asks for a project file and opens it.
        /// </summary>
        public bool OpenProject()
        {
            using (var dialog = new OpenFileDialog { Filter = ProjectFileFilter, InitialDirectory = AppSettings.ProjectFolder })
            {
                if (dialog.ShowDialog(MainForm) != DialogResult.OK)
                {
                    return false;
                }
                return OpenProject(dialog.FileName);
            }
        }

        public bool OpenProject(string projectFile)
        {
            if (!ProjectView.OpenProject(projectFile, Status, new SimpleInterfaceRequest(MainForm)))
            {
                return false;
            }
            ProjectOpened();
            return true;
        }

        public void ShowHelpTopic(string topic, Control owner)
        {
            if (File.Exists(HelpFile))
            {
                if (string.IsNullOrEmpty(topic))
                {
                    Help.ShowHelp(owner, HelpFile);
                }
                else
                {
                    Help.ShowHelp(owner, HelpFile, HelpNavigator.KeywordIndex, topic);
                }
            }
            else
            {
                MessageBox.Show(owner, "The help file is not installed.", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Shows the settings dialog with the program's settings page.
        /// </summary>
        public void ShowSettings()
        {
            using (var form = new SettingsForm(new TSettingsView()))
            {
                AppSettings.FormStateManager.Attach(form);
                form.ShowDialog(MainForm);
            }
        }

        protected virtual SdiMainForm CreateMainForm()
        {
            var form = new SdiMainForm(new TProjectView()) { Text = ApplicationName };
            form.NewProjectClicked += (o, e) => NewProject();
            form.OpenProjectClicked += (o, e) => OpenProject();
            form.SettingsClicked += (o, e) => ShowSettings();
            form.HelpClicked += (o, e) => ShowHelpTopic(null, form);
            form.RecentOpening += (o, e) => form.SetRecentProjects(AppSettings.MostRecentlyUsed ?? new string[0], f => OpenProject(f));
            form.FormClosing += (o, e) =>
            {
                if (form.ProjectView.Close(new SimpleInterfaceRequest(form)) == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            };
            return form;
        }

        private void ProjectOpened()
        {
            string projectFile = ProjectView.ProjectFileName;
            if (!string.IsNullOrEmpty(projectFile))
            {
                string[] recent = AppSettings.MostRecentlyUsed ?? new string[0];
                int places = Math.Max(recent.Length, 4);
                AppSettings.MostRecentlyUsed = new[] { projectFile }
                    .Concat(recent.Where(f => !string.IsNullOrEmpty(f) && !string.Equals(f, projectFile, StringComparison.OrdinalIgnoreCase)))
                    .Concat(Enumerable.Repeat(string.Empty, places))
                    .Take(places)
                    .ToArray();
            }
            ISupportDirtyEvents dirty = ProjectView.DirtyEvents;
            if (dirty != null)
            {
                dirty.DirtyChanged += (o, e) => UpdateTitle();
            }
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            Action update = () =>
            {
                string projectFile = ProjectView.ProjectFileName;
                MainForm.Text = string.IsNullOrEmpty(projectFile)
                    ? ApplicationName
                    : string.Format("{0}{1} - {2}", Path.GetFileName(projectFile), ProjectView.DirtyEvents?.IsDirty == true ? " *" : string.Empty, ApplicationName);
            };
            if (MainForm.IsHandleCreated && MainForm.InvokeRequired)
            {
                MainForm.BeginInvoke(update);
            }
            else
            {
                update();
            }
        }
    }
}
