using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.MBC.Project;
using BRASATEC.MBCWin;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;

namespace BRASATEC.Forms.MBC
{
    /// <summary>
    /// The main application form for this application
    /// </summary>
    public class ApplicationForm : Form, IInterfaceRequest
    {
        /// <summary>
        /// This stays null when the parameterless constructor is used. The Load handler checks for
        /// null before reading it.
        /// </summary>
        private string[] astrArguments;

        /// <summary>
        /// Initialize a new instance of the ApplicationForm class with the 
        /// specified command-line arguments
        /// </summary>
        /// <param name="astrArguments"></param>
        public ApplicationForm(string[] astrArguments)
            : this()
        {
            // The this() call runs first, so the controls and the recent-list limit are set up
            // before the arguments are stored.
            this.astrArguments = astrArguments;
        }

        /// <summary>
        /// Holds the most-recently-used projects
        /// </summary>
        private MRUMenuManager oMRUManager = new MRUMenuManager();

        /// <summary>
        /// Initializes a new instance of the ApplicationForm class
        /// </summary>
        public ApplicationForm()
        {
            // This must run before anything touches the menu items, the project view or the status
            // strip.
            InitializeComponent();

            // Limit to 10 MRU entries
            oMRUManager.MaxMRUEntries = 10;
        }

        /// <summary>
        /// Event handler when the application form loads
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void ApplicationForm_Load(object sender, System.EventArgs e)
        {
            // Restore the form
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Restore(this);

            // The restored state may be minimized. Resetting it here means the application never
            // starts as a window that cannot be seen.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }

            // Finish the startup once the form is shown
            this.BeginInvoke(new Action(
                delegate
                {
                    // Refresh the UI
                    System.Windows.Forms.Application.DoEvents();

                    /* Academic License startup options */
                    // Show or hide the Academic use menu item
                    this.menuItemHelpAcadUse.Visible = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo.LicenseType == LicenseTypes.Academic;

                    // Show or hide the separator above the Academic use menu item
                    this.toolStripSeparatorAcademic.Visible = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo.LicenseType == LicenseTypes.Academic;

                    /* Status bar notification setup */
                    statusMain.SetShowErrors(ErrorDisplayStatus.None, null);

                    /* Check to see if there are any newer version releases */
                    BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.CheckForUpdates(false);

                    /* Assign the MRU files */
                    this.oMRUManager.Initialize(new MRUMenuManager.OpenMRUFile(this.MRUClicked), this.menuItemFileOpenRecent, BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.MostRecentlyUsed);

                    /* Find most recently opened project */
                    string strProject = String.Empty;

                    // Look for a command-line argument first
                    if (astrArguments != null && astrArguments.Length > 0 && String.Compare(astrArguments[0], "/trace", true) != 0)
                    {
                        // Only the first argument is examined. If it is "/trace" (in any letter
                        // case), no project comes from the command line, even when a path follows
                        // it. If the first argument is a path, it is used whatever comes after it.
                        strProject = astrArguments[0];
                    }

                    // Look for MRU file
                    if (String.IsNullOrEmpty(strProject) && BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.StartupOption == StartupOption.OpenMostRecentlyUsedProject)
                    {
                        // The recent list is consulted only when no project came from the command
                        // line and the startup option asks for it. Entry 0 is taken as the most
                        // recent.
                        string[] astrProjects;
                        astrProjects = this.oMRUManager.GetFileList();

                        if (astrProjects != null && astrProjects.Length > 0)
                        {
                            // The file is not checked here. Existence is tested below, together
                            // with the command-line path.
                            strProject = astrProjects[0];
                        }
                    }

                    // This is set true only when the startup project actually opened. While it is
                    // false and the startup option is AlwaysShowOpenDialog, the wizard is shown,
                    // including after a missing or failed project.
                    bool fOpenProjectNeeded = false;

                    // If a project was found from the commend line or MRU
                    if (!String.IsNullOrEmpty(strProject))
                    {
                        // Checking existence first gives a stale path a "not found" message and
                        // drops it from the recent list, instead of relying on Open to fail.
                        if (System.IO.File.Exists(strProject))
                        {
                            // Open in the editor
                            try
                            {
                                // A false return from Open leaves the recent list as it is. Only
                                // an exception removes the entry.
                                if (this.viewProject.Open(strProject, this.statusMain, this))
                                {
                                    this.oMRUManager.Add(strProject);
                                    // This also suppresses the open wizard for the
                                    // AlwaysShowOpenDialog option.
                                    fOpenProjectNeeded = true;
                                }
                            }
                            catch
                            {
                                // The path is shown in the message because the entry is removed
                                // from the recent list right after.
                                MessageBox.Show(
                                    String.Format("The requested project '{0}' could not be opened.  Please check the location and use File | Open to open the project.", strProject),
                                    "Project could not open", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                // Removing the entry here, and again in the not-found branch,
                                // keeps that path out of the list saved on close. It is then not
                                // offered again at the next startup.
                                this.oMRUManager.Remove(strProject);
                            }
                        }
                        else
                        {
                            MessageBox.Show(
                                String.Format("The requested project '{0}' could not be found.  Please check the location and use File | Open to open the project.", strProject),
                                "Project not found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            this.oMRUManager.Remove(strProject);
                        }
                    }

                    // If we need to display the dialog to open a project
                    if ((!fOpenProjectNeeded) && BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.StartupOption == StartupOption.AlwaysShowOpenDialog)
                    {
                        // The wizard is reached through its menu handler, so startup and File |
                        // Open share one code path.
                        this.menuItemFileOpen_Click(this, EventArgs.Empty);
                    }
                }));
        }

        /// <summary>
        /// Event handler when the user is attempting to close the application
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void ApplicationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Returning Cancel from the project view keeps the application open. FormClosed is
            // then not raised, so the form state and the recent list are not saved on that
            // attempt.
            if (viewProject.Close(this) == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Event handler when the application form has closed
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void ApplicationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Save the form's size and location
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Save(this);
            // This is the only place the recent list is written back to the settings. Additions
            // and removals made during the session persist only once the form has closed normally.
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.MostRecentlyUsed = this.oMRUManager.GetFileList();
        }

        /// <summary>
        /// This methods updates the application title bar 
        /// whenever the state of the project changes.
        /// </summary>
        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            string strTitle;

            // Specify the application name
            strTitle = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ProductName;

            // Check if this is an academic or demo license
            if (BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo.LicenseType == LicenseTypes.Academic)
            {
                // At most one licence suffix is added. AcademicResearch gets its own suffix, but
                // the Academic Use menu item is shown only for Academic.
                strTitle += " (Academic)";
            }
            else if(BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo.LicenseType == LicenseTypes.AcademicResearch)
            {
                strTitle += " (Academic Research)";
            }
            else if (BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo.LicenseType == LicenseTypes.Demo)
            {
                strTitle += " (Demonstration)";
            }

            // Specify the project in the title bar
            if (this.viewProject.Project != null)
            {
                strTitle += " - ";
                strTitle += this.viewProject.ProjectFileName;

                // The asterisk marks unsaved changes. It disappears on the next tick after the
                // project is no longer dirty.
                if (this.viewProject.Project.IsDirty)
                {
                    strTitle += " *";
                }
            }

            // The title is assigned on every tick even when it has not changed.
            this.Text = strTitle;
        }

        /// <summary>
        /// Event handler when the user clicks to open a new project, or wants to create a new project
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param> 
        private void menuItemFileOpen_Click(object sender, System.EventArgs e)
        {
            ProjectWizard oWizard;

            // One wizard instance serves every pass of the loop. Its defaults are reassigned at
            // the top of each pass so that the recent list reflects removals made in earlier
            // passes.
            oWizard = new ProjectWizard();

            // Make the dialog remember its position
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Attach(oWizard);

            // Attach help
            oWizard.HelpRequested += delegate(object o, HelpEventArgs args)
            {
              BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "UsingtheMBCHBSystem");
            };

            // Loop until no-longer canceling the wizard
            while (true)
            {
                // Specify defaults for the wizard
                oWizard.DefaultFolder = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.ProjectFolder;

                // Specify the MRU
                oWizard.RecentFiles = this.oMRUManager.GetFileList();

                // Specify the startup option
                oWizard.StartupOption = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.StartupOption;

                // Show the wizard
                if (oWizard.ShowDialog(this) == DialogResult.Cancel)
                {
                    // Stop here
                    break;
                }

                // Save the startup option
                BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.StartupOption = oWizard.StartupOption;
                
                // Check to see if a new project was requested
                if (oWizard.OpenType == ProjectWizard.OpenTypes.CreateNew)
                {
                    // The outer finally also runs on every continue from the inner block, so the
                    // wait cursor is reset whether the wizard is shown again or the loop ends.
                    try
                    {
                        try
                        {
                            string strData;
                            string strDemo;
                            string strProject;

                            // Attempt to create the project
                            strData = oWizard.DataFile;
                            // The demographics file is passed to Create as the wizard returns it.
                            strDemo = oWizard.DemographicsFile;

                            // Determine the expected project name
                            strProject = MBCProject.CreateProjectFileName(strData);

                            // Check if the file already exists
                            if (System.IO.File.Exists(strProject))
                            {
                                // The project name is derived from the data file, so two data
                                // files that map to the same name lead here.
                                if (MessageBox.Show(
                                    "A project with this name already exists.  Would you like to replace it?",
                                    "Project already exists",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.No)
                                {
                                    // Answering No shows the wizard again with the same instance.
                                    // Nothing has been created yet, and the cursor has not been
                                    // changed.
                                    continue;
                                }
                            }         

                            // Set wait cursor
                            this.Cursor = Cursors.WaitCursor;           
                            
                            // Create receives the data and demographics files. The project file
                            // name checked above is derived separately.
                            if (!this.viewProject.Create(strData, strDemo, this.statusMain, this))
                            {
                                // When Create returns false without throwing, the wizard is shown
                                // again. No message appears here and the recent list is unchanged.
                                continue;
                            }

                            // The entry added is the derived project file name, not the data file
                            // the user picked.
                            this.oMRUManager.Add(strProject);
                        }
                        catch(Exception ex)
                        {
                            MessageBox.Show(
                               "The project could not be created.  Please make sure your data file or other import files are valid.\n"+ex.Message,
                               "Project not created", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            // After a failed creation, the wizard is shown again so the user can
                            // pick other files instead of being left without a project.
                            continue;
                        }
                    }
                    finally
                    {
                        // Reset cursor
                        this.Cursor = Cursors.Default;
                    }

                    // Stop Here
                    break;
                }
                else
                {
                    try
                    {
                        try
                        {
                            string strFile;

                            // Open a project
                            strFile = oWizard.ProjectToOpen;

                            // Check if already open
                            if (string.Compare(viewProject.ProjectFileName, strFile, true) == 0)
                            {
                                // The comparison ignores case, so "C:\A.mbc" and "c:\a.mbc" count
                                // as the same open project. The wizard is then shown again instead
                                // of reopening it.
                                MessageBox.Show("The project is already open.",
                                   "Cannot open project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                continue;
                            }

                            // Set wait cursor
                            this.Cursor = Cursors.WaitCursor;

                            if (!this.viewProject.Open(strFile, this.statusMain, this))
                            {
                                // A false return from Open shows the wizard again and leaves the
                                // recent list unchanged.
                                continue;
                            }

                            // The recent list gains the file only after Open has succeeded.
                            this.oMRUManager.Add(strFile);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(
                               "The project could not be opened.  Please make sure your project and data files are valid.\n"+ex.Message,
                               "Cannot open project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            // Unlike the startup and recent-list paths, a failure here does not
                            // remove the file from the recent list.
                            continue;
                        }
                    }
                    finally
                    {
                        // Reset cursor
                        this.Cursor = Cursors.Default;
                    }

                    // Stop here
                    break;

                }
            }

            // Save the user settings
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.StartupOption = oWizard.StartupOption;
        }

        /// <summary>
        /// Event handler when the user wants to close the application
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param> 
        private void menuItemFileExit_Click(object sender, System.EventArgs e)
        {
            // Close raises FormClosing, so the project view can still cancel the exit.
            this.Close();
        }

        /// <summary>
        /// Event handler when the user wants to view the preferences/settings
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param> 
        private void menuItemEditPreferences_Click(object sender, System.EventArgs e)
        {
            ApplicationSettingsForm oForm;

            oForm = new ApplicationSettingsForm();

            oForm.ShowDialog(this);
        }

        /// <summary>
        /// Event handler when the user wants Help
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param> 
        private void menuItemHelpOnlineHelp_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "Introduction");
        }

        /// <summary>
        /// Event handler when the user wants Help
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param> 
        private void menuItemHelpProductManual_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowManual();
        }

        /// <summary>
        /// Event handler when the user wants to view the website
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void menuItemHelpHomepage_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowWebsite();
        }

        /// <summary>
        /// Event handler when the user wants to send an email to Support
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void menuItemHelpRequestSupport_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.EmailSupport();
        }

        /// <summary>
        /// Event handler to check for new version of MBC
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void menuItemHelpCheckNewVersion_Click(object sender, EventArgs e)
        {
            // This passes true, while the startup check passes false.
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.CheckForUpdates(true);
        }

        /// <summary>
        /// Event handler for Version History
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void menuItemHelpVersionHistory_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowVersionHistory();
        }

        /// <summary>
        /// Event handler when the user wants to view the Academic Use info
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void menuItemHelpAcadUse_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowAcademicUseRestriction();
        }

        /// <summary>
        /// Event handler when the user wants to view the About box
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void menuItemHelpAbout_Click(object sender, System.EventArgs e)
        {
            AboutForm oAbout;

            oAbout = new AboutForm();

            oAbout.ShowDialog(this);
        }

        /// <summary>
        /// Event handler when the user wants to view the License dialog
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void menuItemHelpLicense_Click(object sender, System.EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowLicenseManager();
        }

        /// <summary>
        /// This method is called whenever a MRU item is clicked.
        /// </summary> 
        /// <param name="strProject">Location of the project file</param>
        private void MRUClicked(string strProject)
        {
            // Nothing to do if the project is already open
            if (String.Compare(this.viewProject.ProjectFileName, strProject, true) == 0)
            {
                // Clicking the recent entry of the project already open does nothing. The
                // comparison ignores case.
                return;
            }

            // This follows the same rules as startup. A missing file or one that throws is removed
            // from the recent list, and a false return from Open leaves it there.
            if (System.IO.File.Exists(strProject))
            {
                // Open in the editor
                try
                {
                    if (this.viewProject.Open(strProject, this.statusMain, this))
                    {
                        this.oMRUManager.Add(strProject);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(
                        String.Format("The requested project '{0}' could not be opened.  Please check the location and use File | Open to open the project.", strProject),
                        "Project could not open", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.oMRUManager.Remove(strProject);
                }
            }
            else
            {
                MessageBox.Show(
                    String.Format("The requested project '{0}' could not be found.  Please check the location and use File | Open to open the project.", strProject),
                    "Project not found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.oMRUManager.Remove(strProject);
            }
        }

        /// <summary>
        /// Request input from the user
        /// </summary>
        /// <param name="strText">String text of the question (MessageBox Text)</param>
        /// <param name="strCaption">String caption of the question (MessageBox Caption)</param>
        /// <param name="buttons">buttons</param>
        /// <param name="icon">icon</param>
        /// <returns>DialogResult</returns>
        public DialogResult Request(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Passing this as the owner keeps the message box modal to the main window.
            return MessageBox.Show(this, strText, strCaption, buttons, icon);
        }

        /// <summary>
        /// Request a choice among several options from the user
        /// </summary>
        /// <param name="strText">String text of the question</param>
        /// <param name="strCaption">String caption of the question</param>
        /// <param name="astrChoiceOptions">The options to choose from</param>
        /// <returns>The chosen option</returns>
        public int Request(string strText, string strCaption, params string[] astrChoiceOptions)
        {
            ChoiceForm form;

            form = new ChoiceForm();
            form.Caption = strCaption;
            form.Description = strText;
            form.Options = astrChoiceOptions;
            form.ShowDialog(this);

            // This returns whatever Choice holds after the dialog closes, however the user closed
            // it.
            return form.Choice;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // The timer is owned by components, so it is disposed here with the other designer
            // components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationForm));
            this.menuMain = new System.Windows.Forms.MenuStrip();
            this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFileOpenRecent = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorFileExit = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEditPreferences = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpOnlineHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpProductManual = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorHelpLinks = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemHelpHomepage = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpRequestSupport = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpCheckNewVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpVersionHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorAcademic = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemHelpAcadUse = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorAbout = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpLicense = new System.Windows.Forms.ToolStripMenuItem();
            this.viewProject = new BRASATEC.Forms.Controls.MBC.ProjectView();
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.statusMain = new BRASATEC.Forms.Controls.MultiStatusStrip();
            this.menuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuMain
            // 
            this.menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFile,
            this.menuItemEdit,
            this.menuItemHelp});
            this.menuMain.Location = new System.Drawing.Point(0, 0);
            this.menuMain.Name = "menuMain";
            this.menuMain.Size = new System.Drawing.Size(984, 24);
            this.menuMain.TabIndex = 3;
            this.menuMain.Text = "menuMain";
            // 
            // menuItemFile
            // 
            this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFileOpen,
            this.menuItemFileOpenRecent,
            this.toolStripSeparatorFileExit,
            this.menuItemFileExit});
            this.menuItemFile.Name = "menuItemFile";
            this.menuItemFile.Size = new System.Drawing.Size(37, 20);
            this.menuItemFile.Text = "&File";
            // 
            // menuItemFileOpen
            // 
            this.menuItemFileOpen.Name = "menuItemFileOpen";
            this.menuItemFileOpen.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O;
            this.menuItemFileOpen.Size = new System.Drawing.Size(155, 22);
            this.menuItemFileOpen.Text = "&Open...";
            this.menuItemFileOpen.Click += new System.EventHandler(this.menuItemFileOpen_Click);
            // 
            // menuItemFileOpenRecent
            // 
            this.menuItemFileOpenRecent.Name = "menuItemFileOpenRecent";
            this.menuItemFileOpenRecent.Size = new System.Drawing.Size(155, 22);
            this.menuItemFileOpenRecent.Text = "Open &Recent";
            // 
            // toolStripSeparatorFileExit
            // 
            this.toolStripSeparatorFileExit.Name = "toolStripSeparatorFileExit";
            this.toolStripSeparatorFileExit.Size = new System.Drawing.Size(152, 6);
            // 
            // menuItemFileExit
            // 
            this.menuItemFileExit.Name = "menuItemFileExit";
            this.menuItemFileExit.Size = new System.Drawing.Size(155, 22);
            this.menuItemFileExit.Text = "&Exit";
            this.menuItemFileExit.Click += new System.EventHandler(this.menuItemFileExit_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemEditPreferences});
            this.menuItemEdit.Name = "menuItemEdit";
            this.menuItemEdit.Size = new System.Drawing.Size(39, 20);
            this.menuItemEdit.Text = "&Edit";
            // 
            // menuItemEditPreferences
            // 
            this.menuItemEditPreferences.MergeIndex = 5;
            this.menuItemEditPreferences.Name = "menuItemEditPreferences";
            this.menuItemEditPreferences.Size = new System.Drawing.Size(144, 22);
            this.menuItemEditPreferences.Text = "P&references...";
            this.menuItemEditPreferences.Click += new System.EventHandler(this.menuItemEditPreferences_Click);
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemHelpOnlineHelp,
            this.menuItemHelpProductManual,
            this.toolStripSeparatorHelpLinks,
            this.menuItemHelpHomepage,
            this.menuItemHelpRequestSupport,
            this.menuItemHelpCheckNewVersion,
            this.menuItemHelpVersionHistory,
            this.toolStripSeparatorAcademic,
            this.menuItemHelpAcadUse,
            this.toolStripSeparatorAbout,
            this.menuItemHelpAbout,
            this.menuItemHelpLicense});
            this.menuItemHelp.Name = "menuItemHelp";
            this.menuItemHelp.Size = new System.Drawing.Size(44, 20);
            this.menuItemHelp.Text = "&Help";
            // 
            // menuItemHelpOnlineHelp
            // 
            this.menuItemHelpOnlineHelp.Name = "menuItemHelpOnlineHelp";
            this.menuItemHelpOnlineHelp.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpOnlineHelp.Text = "&Online Help";
            this.menuItemHelpOnlineHelp.Click += new System.EventHandler(this.menuItemHelpOnlineHelp_Click);
            // 
            // menuItemHelpProductManual
            // 
            this.menuItemHelpProductManual.Name = "menuItemHelpProductManual";
            this.menuItemHelpProductManual.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F1)));
            this.menuItemHelpProductManual.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpProductManual.Text = "&Product Manual (PDF)";
            this.menuItemHelpProductManual.Click += new System.EventHandler(this.menuItemHelpProductManual_Click);
            // 
            // toolStripSeparatorHelpLinks
            // 
            this.toolStripSeparatorHelpLinks.Name = "toolStripSeparatorHelpLinks";
            this.toolStripSeparatorHelpLinks.Size = new System.Drawing.Size(241, 6);
            // 
            // menuItemHelpHomepage
            // 
            this.menuItemHelpHomepage.Name = "menuItemHelpHomepage";
            this.menuItemHelpHomepage.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpHomepage.Text = "&Examplesoft Homepage...";
            this.menuItemHelpHomepage.Click += new System.EventHandler(this.menuItemHelpHomepage_Click);
            // 
            // menuItemHelpRequestSupport
            // 
            this.menuItemHelpRequestSupport.Name = "menuItemHelpRequestSupport";
            this.menuItemHelpRequestSupport.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpRequestSupport.Text = "&Request Support via Email...";
            this.menuItemHelpRequestSupport.Click += new System.EventHandler(this.menuItemHelpRequestSupport_Click);
            // 
            // menuItemHelpCheckNewVersion
            // 
            this.menuItemHelpCheckNewVersion.Name = "menuItemHelpCheckNewVersion";
            this.menuItemHelpCheckNewVersion.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpCheckNewVersion.Text = "&Check for Newer Version...";
            this.menuItemHelpCheckNewVersion.Click += new System.EventHandler(this.menuItemHelpCheckNewVersion_Click);
            // 
            // menuItemHelpVersionHistory
            // 
            this.menuItemHelpVersionHistory.Name = "menuItemHelpVersionHistory";
            this.menuItemHelpVersionHistory.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpVersionHistory.Text = "&Version History...";
            this.menuItemHelpVersionHistory.Click += new System.EventHandler(this.menuItemHelpVersionHistory_Click);
            // 
            // toolStripSeparatorAcademic
            // 
            this.toolStripSeparatorAcademic.Name = "toolStripSeparatorAcademic";
            this.toolStripSeparatorAcademic.Size = new System.Drawing.Size(241, 6);
            // 
            // menuItemHelpAcadUse
            // 
            this.menuItemHelpAcadUse.Name = "menuItemHelpAcadUse";
            this.menuItemHelpAcadUse.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpAcadUse.Text = "Academic &Use Restriction...";
            this.menuItemHelpAcadUse.Click += new System.EventHandler(this.menuItemHelpAcadUse_Click);
            // 
            // toolStripSeparatorAbout
            // 
            this.toolStripSeparatorAbout.Name = "toolStripSeparatorAbout";
            this.toolStripSeparatorAbout.Size = new System.Drawing.Size(241, 6);
            // 
            // menuItemHelpAbout
            // 
            this.menuItemHelpAbout.Name = "menuItemHelpAbout";
            this.menuItemHelpAbout.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpAbout.Text = "&About MBC...";
            this.menuItemHelpAbout.Click += new System.EventHandler(this.menuItemHelpAbout_Click);
            // 
            // menuItemHelpLicense
            // 
            this.menuItemHelpLicense.Name = "menuItemHelpLicense";
            this.menuItemHelpLicense.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpLicense.Text = "&License Information...";
            this.menuItemHelpLicense.Click += new System.EventHandler(this.menuItemHelpLicense_Click);
            // 
            // viewProject
            // 
            this.viewProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewProject.Enabled = false;
            this.viewProject.Location = new System.Drawing.Point(0, 24);
            this.viewProject.Name = "viewProject";
            this.viewProject.Size = new System.Drawing.Size(984, 665);
            this.viewProject.TabIndex = 5;
            // 
            // timerUpdate
            // 
            this.timerUpdate.Enabled = true;
            this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
            // 
            // statusMain
            // 
            this.statusMain.BackColor = System.Drawing.SystemColors.Control;
            this.statusMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.statusMain.Location = new System.Drawing.Point(0, 689);
            this.statusMain.Name = "statusMain";
            this.statusMain.Size = new System.Drawing.Size(984, 23);
            this.statusMain.TabIndex = 4;
            // 
            // ApplicationForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(984, 712);
            this.Controls.Add(this.viewProject);
            this.Controls.Add(this.menuMain);
            this.Controls.Add(this.statusMain);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuMain;
            this.MinimumSize = new System.Drawing.Size(850, 560);
            this.Name = "ApplicationForm";
            this.Text = "Examplesoft MBC";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ApplicationForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ApplicationForm_FormClosed);
            this.Load += new System.EventHandler(this.ApplicationForm_Load);
            this.menuMain.ResumeLayout(false);
            this.menuMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuMain;
        private System.Windows.Forms.ToolStripMenuItem menuItemFile;
        private System.Windows.Forms.ToolStripMenuItem menuItemFileOpen;
        private System.Windows.Forms.ToolStripMenuItem menuItemFileOpenRecent;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorFileExit;
        private System.Windows.Forms.ToolStripMenuItem menuItemFileExit;
        private System.Windows.Forms.ToolStripMenuItem menuItemEdit;
        private System.Windows.Forms.ToolStripMenuItem menuItemEditPreferences;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelp;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpOnlineHelp;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpProductManual;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorHelpLinks;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpHomepage;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpRequestSupport;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpCheckNewVersion;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAcademic;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpAcadUse;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAbout;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpAbout;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpLicense;
        private BRASATEC.Forms.Controls.MBC.ProjectView viewProject;
        private System.Windows.Forms.Timer timerUpdate;
        private BRASATEC.Forms.Controls.MultiStatusStrip statusMain;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpVersionHistory;

        #endregion
    }
}
