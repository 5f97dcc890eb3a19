/*
 * Hosts one MBC project in a tabbed user control. Create or Open builds an IMBCProject, stores the
 * status sink and passes the project to InitializeProject, which disconnects any previous project
 * and calls ConnectUI to fill every tab's view and merge the project menu into the parent form's
 * main menu. Close and DisconnectUI undo that work. A 5000 ms timer starts a background worker
 * that re-queries project errors only after bEventOccurred has been set by a dirty change, a
 * watched file change, a save, or a create/open. Child view events are routed to handlers that run
 * counts, queue logit and HB estimations on a memory-budgeted thread pool, manage simulator
 * scenarios, render utility-run archives as HTML, and open editors and help topics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using BRASATEC.Data;
using BRASATEC.Analysis;
using BRASATEC.Data.Simulation;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.Forms.Controls;
using BRASATEC.Forms;
using BRASATEC.Forms.MBC;
using BRASATEC.Application;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Project;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.Utilities;
using BRASATEC.MBC.Logit;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Counts;
using BRASATEC.MBCWin;

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// Represents a user control for viewing project information.
    /// </summary>
    public partial class ProjectView : UserControl
    {
        /// <summary>
        /// Determines if the counts is running.
        /// </summary>
        private bool bCountsRunning;

        /// <summary>
        /// Gets or sets the status used for messages and error display.
        /// </summary>
        IAdvancedStatus Status
        {
            // Status is assigned in Create and Open before InitializeProject runs, and ConnectUI,
            // DisconnectUI, the worker and most handlers call through it without a null check. It
            // therefore stays null until the first successful create or open.
            get;
            set;
        }

        /// <summary>
        /// Determines if the event occurred.
        /// </summary>
        private bool bEventOccurred = true;

        /// <summary>
        /// Monitors the files for changes.
        /// </summary>
        private FileStatusMonitor monProjectFiles = new FileStatusMonitor();
        /// <summary>
        /// Thread pool used for background tasks.
        /// </summary>
        private BRASATEC.Application.ThreadPool threadpool = new BRASATEC.Application.ThreadPool();

        /// <summary>
        /// Creates a new instance of the ProjectView class.
        /// </summary>
        public ProjectView()
        {
            // Builds the designer controls and wires their events. The error-check timer gets its
            // 5000 ms interval here but is not enabled until ConnectUI runs.
            InitializeComponent();

            // Idle is a static application event raised on the UI thread each time the message
            // queue empties. Application_Idle uses it to keep the save-results menu items and the
            // variables view's Enabled state current without needing change notifications.
            System.Windows.Forms.Application.Idle += Application_Idle; //Handle application idle event

            //Hook the data file view to the view data file
            this.viewDataFile.EditDataFile += ViewDataFile;
            // Both data-file actions receive a file name. ViewDataFile and SummarizeDataFile each
            // check that the file exists before doing any work.
            this.viewDataFile.SummaryDataFile += SummarizeDataFile;

            //Hook the demographic file view to the edit demographic file handler
            this.viewDemographicFile.EditDemographicFile += (string strFile) =>
            {
                //Create an editor
                CSVEditor editor = new CSVEditor();
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Attach(editor);

                // The editor dialog is shown only when LoadFile reports success. On failure
                // nothing further happens here, and any error reporting is left to the Status
                // passed in.
                if (editor.LoadFile(strFile, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.CurrentCulture, Status))
                {
                    editor.HelpRequested += (object o, HelpEventArgs args) =>
                    {
                        BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "Introduction");
                    };

                    // The editor is shown modally and owned by this control. The demographic file
                    // can only be re-edited after this dialog closes.
                    editor.ShowDialog(this);
                }
            };

            //Hook the variable editor
            this.viewVariableInfo.BuildVariableTable += (object o, EventArgs args) =>
                {
                    //Ask to replace an existing variable list
                    if (Project.VariableInfo.VariableCount > 0 &&
                        MessageBox.Show("There are variables currently defined in the project.  This will replace existing variables, categories, and dependencies.  Do you want to continue?",
                        "Replace list?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;

                    // The status message and wait cursor are set before the try and reset after
                    // the catch. This way they are restored whether or not the build throws.
                    Status.SetMessage("Reading variable information from data file, please wait...");
                    Cursor = Cursors.WaitCursor;

                    try
                    {

                        // The task list is rebuilt only after BuildVariableTable succeeds, so it
                        // works from the new variable table. If the build throws, the catch skips
                        // the rebuild and the previous task list stays as it was.
                        Project.VariableInfo.BuildVariableTable(Project.DataInfo.GetDataFile(), BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.CurrentCulture);

                        //Rebuild the task list
                        Project.TaskListInfo.BuildTaskList();
                    }
                    catch
                    {
                        // Any exception from reading the data file ends up here and is reported
                        // with one fixed message. The specific cause is not shown to the user.
                        MessageBox.Show("The variable table could not be built from the data file.  Please make sure the file exists and is not open in another application.",
                            "Variables", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    Cursor = Cursors.Default;
                    Status.RestoreDefaultMessage();
                };

            //Hook counts settings view save results
            this.viewCounts.SaveResultsClicked += menuItemFileSaveCounts_Click;

            //Hook the models view
            this.viewModelList.SelectionChanged += (int var) =>
            {
                // A value of -1 means no model is selected. In that case the settings view is
                // still initialized, but with a null model, so it keeps the project's variable and
                // covariate context and has nothing to edit.
                if (var != -1)
                {
                    viewModelSettings.Initialize(Project.ModelManager.GetModel(var, Project.VariableInfo, false),
                        Project.VariableInfo, Project.CovariateInfoProvider, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings);
                }
                else
                {
                    viewModelSettings.Initialize(null, Project.VariableInfo, Project.CovariateInfoProvider, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings);
                }
            };

            //Hook the preview build
            this.viewModelSettings.BuildPreview += (IModel model) =>
            {
                //Bring up the build preview
                BuildPreviewForm frmPreview = new BuildPreviewForm();
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Attach(frmPreview);
                // The preview form gets the full project context it needs to build a design. It is
                // shown only when Initialize returns true.
                if (frmPreview.Initialize(BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo, model, Project.DataInfo, Project.VariableInfo, Project.DemographicData, Project.TaskListInfo, Project.RespondentFilterInfo, Project.RespondentWeightInfo))
                    frmPreview.ShowDialog(this);
            };

            //Hook the export build
            this.viewModelSettings.ExportBuild += (IModel model) =>
            {
                //Ask for the export file
                SaveFileDialog dlgSave = new SaveFileDialog();
                dlgSave.Filter = BRASATEC.Data.IO.CSVFile.FileFilter;
                dlgSave.DefaultExt = BRASATEC.Data.IO.CSVFile.FileExtension;
                dlgSave.OverwritePrompt = true;
                // The save dialog offers "Design" with the CSV extension as the default file name
                // and asks before overwriting an existing file.
                dlgSave.FileName = "Design";

                if (dlgSave.ShowDialog(this) == DialogResult.OK)
                {
                    Cursor = Cursors.WaitCursor;
                    // The export runs synchronously on the UI thread under a wait cursor. The
                    // cursor is reset only if Export returns normally.
                    BuildExport.Export(dlgSave.FileName, Project.DataInfo, Project.DemographicData,
                        Project.TaskListInfo, Project.RespondentFilterInfo, Project.RespondentWeightInfo,
                        Project.VariableInfo, model, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings, Status);
                    Cursor = Cursors.Default;
                }
            };

            //Hook the logit estimation
            viewEstimation.LogitEstimationItemClicked += viewEstimation_LogitEstimationItemClicked;
            // Both estimation handlers validate the model and queue its work on the thread pool.
            // They return before the estimation itself has finished.
            viewEstimation.HBEstimationItemClicked += viewEstimation_HBEstimationItemClicked;

            //Hook utility settings view items
            this.viewUtilityManager.ViewSettings += (string strArchive) =>
            {
                // Any failure in opening the archive, extracting a file, deserializing the model
                // or parsing the utilities makes this lambda return the fixed fallback page in the
                // catch below.
                try
                {
                    //Read in the relevant settings files
                    string strGeneralSettings;
                    UtilityArchiveInfo info;
                    Model model;
                    // The archive is disposed when the using block exits, which also happens on
                    // the early return of the finished HTML string.
                    using (BRASATECArchive archive = Project.UtilityManager.OpenArchive(strArchive))
                    {
                        strGeneralSettings = archive.ExtractFile(Project.UtilityManager.DefaultSettingsFile);
                        info = UtilityArchiveInfo.FromString(archive.ExtractFile(Project.UtilityManager.DefaultProjectIDFile));
                        // The archive's general settings file is deserialized into a Model. That
                        // model then renders the first report section together with the run's
                        // project, generator and creation info.
                        model = XmlSerializer<Model>.ReadFromString(strGeneralSettings, "");

                        //Write to an HTML string
                        StringBuilder b = new StringBuilder();
                        // The page begins with an inline stylesheet. It sets the fonts, indented
                        // subtitle blocks and bordered tables used by every section below.
                        b.AppendLine("<html>");
                        b.AppendLine("<head>");
                        b.AppendLine("<style type=\"text/css\">");
                        b.AppendLine("   body {font-family:arial; font-size:10pt;}");
                        b.AppendLine("   h1 {font-size:12pt; margin-bottom:3px;}");
                        b.AppendLine("   p.subtitle {margin-left:10px; margin-top:0px;}");
                        b.AppendLine("   pre.subtitle {margin-left:10px; margin-top:0px;}");
                        b.AppendLine("   table {margin-left:10px; margin-top:0px;border-collapse: collapse;}");
                        b.AppendLine("   th,td {font-size:10pt;vertical-align:text-top;padding:3px;}");
                        b.AppendLine("   table,th,td {border: 1px solid black;}");
                        b.AppendLine("</style>");
                        b.AppendLine("</head>");
                        b.AppendLine("<body>");

                        //Model section
                        b.Append(model.HtmlReport(false, info.Project, strArchive, info.Generator, info.Created, this.Project.VariableInfo));

                        //Utilities section
                        b.AppendLine(info.Generator == "Logit" ? "<h1>Utilities</h1>" : "<h1>Average Utilities</h1>");
                        b.AppendLine("<table><tr><th>Variable</th><th>Value</th></tr>");
                        // A run whose generator is "Logit" reads the manager's default utilities
                        // file. Any other generator reads "meanbeta.csv", which matches the
                        // "Average Utilities" heading chosen just above.
                        string strUtilities = archive.ExtractFile(info.Generator == "Logit" ? this.Project.UtilityManager.DefaultUtilitiesFile : "meanbeta.csv");
                        string[] arrLines = strUtilities.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        // Labels go through the CSV parser using the invariant list separator,
                        // which is a comma. Values are split on that comma directly, and empty
                        // fields are removed.
                        string[] arrLabels = CSVFile.ParseLine(arrLines[0], System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator[0]);
                        string[] arrVals = arrLines[1].Split(new string[] { System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator }, StringSplitOptions.RemoveEmptyEntries);
                        // One table row is written per label. When a label has no value at the
                        // same index, or the value is not a number, the inner catch writes "??"
                        // for it instead of abandoning the report.
                        for (int i = 0; i < arrLabels.Length; ++i)
                        {
                            try
                            {
                                // Values are parsed with the invariant culture and written with
                                // three decimals. For example, "0.12345" becomes "0.123" and
                                // "-1.5" becomes "-1.500".
                                b.AppendLine("<tr><td>{0}</td><td style='text-align:right'>{1}</td></tr>", arrLabels[i],
                                    Convert.ToDouble(arrVals[i], System.Globalization.CultureInfo.InvariantCulture).ToString("F3"));
                            }
                            catch { b.AppendLine("<tr><td>{0}</td><td style='text-align:right'>??</td></tr>", arrLabels[i]); }
                        }
                        b.AppendLine("</table>");

                        //Filters & weights section
                        if (archive.FileList.Contains("filters.txt"))
                        {
                            // Only logit runs get the combined "Filters & Weights" heading. Every
                            // other generator's filters.txt is shown under "Filters".
                            if (info.Generator == "Logit")
                                b.AppendLine("<h1>Filters & Weights</h1>");
                            else
                                b.AppendLine("<h1>Filters</h1>");
                            b.AppendLine("<p class=\"subtitle\">");
                            // Both CRLF and bare LF line breaks in filters.txt become <br> tags.
                            // CRLF is replaced first so that a pair never produces two breaks.
                            b.AppendLine(archive.ExtractFile("filters.txt").Replace("\r\n", "<br>").Replace("\n", "<br>"));
                            b.AppendLine("</p>");
                        }

                        //Estimation report section
                        if (archive.FileList.Contains("report.txt"))
                        {
                            b.AppendLine("<h1>Estimation Report</h1>");
                            b.AppendLine("<pre class=\"subtitle\">");
                            b.AppendLine(archive.ExtractFile("report.txt"));
                            b.AppendLine("</pre>");
                        }

                        //Log section
                        if (archive.FileList.Contains("log.txt"))
                        {
                            b.AppendLine("<h1>Log</h1>");
                            b.AppendLine("<pre class=\"subtitle\">");
                            // Carriage returns are stripped before splitting on LF, so logs with
                            // CRLF and logs with LF yield the same lines.
                            string[] lines = archive.ExtractFile("log.txt").Replace("\r", "").Split(new char[] { '\n' });
                            // A log of 30 lines or fewer is copied whole. A longer log is
                            // shortened to its head and tail below.
                            if (lines.Length <= 30)
                            {
                                foreach (string line in lines)
                                    b.AppendLine(line);
                            }
                            else
                            {
                                for (int i = 0; i < 20; ++i)
                                    b.AppendLine(lines[i]);
                                b.AppendLine(".");
                                b.AppendLine(".");
                                b.AppendLine(".");
                                for (int i = lines.Length - 6; i < lines.Length; ++i)
                                    b.AppendLine(lines[i]);
                            }
                            b.AppendLine("</pre>");
                        }

                        b.AppendLine("</body>");
                        b.AppendLine("</html>");

                        //Return the string
                        return b.ToString();
                    }
                }
                catch
                {
                    // This page is returned for every exception raised while building the report,
                    // so the settings viewer always receives HTML to display.
                    return "<html><body><p style='font-family:arial'>The settings could not be displayed.  The utility run may have been deleted or corrupted.</p></body></html>";
                }
            };

            //Hook the simulations
            this.viewSimulator.SaveResultsClicked += menuItemFileSaveSimulations_Click;
            // Merging moves the separator and the Netted Variables and Excel buttons into the
            // simulator's own toolbar. The emptied source strip is hidden so it does not show as a
            // blank bar above the simulator.
            ToolStripManager.Merge(this.toolsSimulatorExtras, this.viewSimulator.ToolBar);
            this.toolsSimulatorExtras.Visible = false;
        }

        /// <summary>
        /// Creates a new instance of the MBC project.
        /// </summary>
        /// <param name="strDataFile">The data file to use.</param>
        /// <param name="strDemographicsFile">The demographic file to use.</param>
        /// <param name="status">Provides error checking.</param>
        /// <param name="IRequest">An interface that makes it possible to customize behavior occurring in the project.</param>
        /// <returns>True if successful, otherwise false.</returns>
        public bool Create(string strDataFile, string strDemographicsFile, IAdvancedStatus status, IInterfaceRequest IRequest)
        {
            // Every failure path here, including a null project from MBCProject.Create, ends in
            // the catch. The catch reports the problem and returns false, leaving the view in
            // whatever state Close left it.
            try
            {
                //Save the current project if we need to
                if (Project != null && Close(IRequest) == DialogResult.Cancel) return false;

                //Attempt to create the project
                IMBCProject project = MBCProject.Create(strDataFile, strDemographicsFile, status, IRequest, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings);
                
                //Check for null case
                if (project == null)
                    throw new Exception("No further information is available.");

                //Set the status
                this.Status = status;

                //Load the project into the user interface
                InitializeProject(project);

                //Assume an event occurred -- force an error check
                bEventOccurred = true;
            }
            catch (Exception ex)
            {
                // The exception text is appended after a newline to the generic message. "No
                // further information is available." is what a null project produces.
                MessageBox.Show("The project could not be created.  Please make sure your project and data files are valid.\n" + ex.Message, "Cannot create project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            //Success on the open/create operation
            return true;
        }

        /// <summary>
        /// Opens the MBC project residing at the specified file name.
        /// </summary>
        /// <param name="strProject">The project to open.</param>
        /// <param name="status">Provides error checking.</param>
        /// <param name="IRequest">An interface that makes it possible to customize behavior occurring in the project.</param>
        /// <returns>True if successful, otherwise false.</returns>
        public bool Open(string strProject, IAdvancedStatus status, IInterfaceRequest IRequest)
        {
            // Opening follows the same sequence as Create: close and save the current project
            // (stopping if the user cancels), open the new one, store the status, and connect the
            // UI.
            try
            {
                //Save the current project if we need to
                if (Project != null && Close(IRequest) == DialogResult.Cancel) return false;

                //Attempt to create the project
                IMBCProject project = MBCProject.OpenProject(strProject, status, IRequest, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings);

                //Check for null case
                if (project == null)
                    throw new Exception("No further information is available.");

                //Set the status
                this.Status = status;

                //Load the project into the user interface
                InitializeProject(project);

                //Assume an event occurred -- force an error check
                bEventOccurred = true;
            }
            catch (Exception ex)
            {
                // The message names the project path that failed and appends the exception text on
                // a new line.
                string strMessage = string.Format(
                    "The project '{0}' could not be opened.  Please make sure your project and data files are valid.\n{1}", strProject, ex.Message);
                MessageBox.Show(strMessage, "Cannot open project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            //Success on the open/create operation
            return true;
        }

        /// <summary>
        /// Gets the full project file name.
        /// </summary>
        public string ProjectFileName { get { return Project == null ? null : Project.GetProjectFileName(); } }

        /// <summary>
        /// Gets the project associated with the view.
        /// </summary>
        public IMBCProject Project { get; private set; }

        /// <summary>
        /// Closes the project in the view.
        /// </summary>
        /// <param name="IRequest">An interface that makes it possible to customize behavior occurring in the project.</param>
        /// <returns>Dialog result indicating success (if OK), and failure if anything else.</returns>
        public DialogResult Close(IInterfaceRequest IRequest)
        {
            //No project present, nothing needs to be done
            if (Project == null) return DialogResult.OK;

            // With no project loaded, Close has already returned OK above. Otherwise the project
            // is detached only if no estimation is running and the save step is not cancelled.
            try
            {
                //Estimating runs must be cancelled first
                if (viewEstimation.NumEstimatingRuns > 0)
                {
                    // Queued and running estimations use the project from thread-pool work items.
                    // Closing is therefore refused while NumEstimatingRuns is above zero.
                    MessageBox.Show("Please cancel any estimating runs before closing the project.", "Estimation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return DialogResult.Cancel;
                }

                //Attempt to save / close the project
                if (Project.Save(IRequest) == DialogResult.Cancel)
                    return DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                // An exception thrown by the save is shown using the exception's own source as the
                // caption. It counts as Cancel, so the project stays open.
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return DialogResult.Cancel;
            }

            //Detach UI
            this.DisconnectUI();

            //Remove the project
            this.Project = null;

            // OK is returned only after DisconnectUI has run and Project has been cleared. Create
            // and Open rely on this before loading a new project.
            return DialogResult.OK;
        }

        /// <summary>
        /// Saves the project in the view.
        /// </summary>
        /// <returns>True if successful, otherwise false.</returns>
        public bool Save()
        {
            // Saving passes a null interface request. Any exception is shown and turned into false
            // rather than propagated.
            try
            {
                //Attempt to save the project
                Project.Save(null);

                //Assume an event occurred thereby forcing error check
                bEventOccurred = true;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Saving Project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }

        /// <summary>
        /// Initializes the view for the specified project.
        /// </summary>
        /// <param name="project">The project (maybe null).</param>
        void InitializeProject(IMBCProject project)
        {
            // Any project still attached is disconnected first, so the timer, menu merge and file
            // watches from the old project are removed before new ones are added.
            if (Project != null)
                DisconnectUI();

            this.Project = null;

            //Disable window if project is null
            this.Enabled = !(project == null);
            // A null project leaves the control disabled with Project null, and ConnectUI is not
            // called.
            if (project == null) return;

            //Store the project
            this.Project = project;

            //Connect UI to the project
            ConnectUI();
        }

        /// <summary>
        /// Connects the project to the user interface.
        /// </summary>
        void ConnectUI()
        {
            //Short-circuit for design time
            if (DesignMode) return;

            //Record dirty state of the project
            bool bDirty = Project.IsDirty;

            //Avoid event firing
            Project.InitializingUI = true;

            //Set the initial messages
            Status.SetMessage("Loading project, please wait...");
            // Error display is set to Ignore while the views load. The first error check,
            // triggered below, switches it back to Show.
            Status.SetShowErrors(ErrorDisplayStatus.Ignore);

            //Hook events
            Project.DirtyChanged += Project_DirtyChanged;
            // Changes to either watched file call FileStatusChanged, which only sets
            // bEventOccurred. The next timer tick then re-runs the error query.
            monProjectFiles.WatchFile(Project.DataInfo.GetDataFile(), FileStatusChanged);
            monProjectFiles.WatchFile(Project.DemographicData.GetDemographicFile(), FileStatusChanged);

            //Hook to the UI
            ToolStripManager.Merge(this.menuProject, this.ParentForm.MainMenuStrip);
            // The notes box loads the stored RTF. Later edits flow back to the project through
            // richTextBoxNotes_TextChangedIdle.
            this.richTextBoxNotes.Rtf = Project.GetNotes();
            // Each tab's view is initialized from the matching part of the project while
            // InitializingUI is true. The dirty flag recorded above is then restored, so loading
            // alone does not leave the project dirty.
            this.viewDataFile.Initialize(Project.DataInfo, Project.GetProjectPath());
            this.viewDemographicFile.Initialize(Project.DemographicData, Project.GetProjectPath());
            this.viewVariableInfo.Initialize(Project.VariableInfo, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.CurrentCulture);
            this.viewFilterWeights.Initialize(Project);
            this.viewCounts.Initialize(Project.CountsSettingsInfo, Project.VariableInfo);
            this.viewModelList.Initialize(Project.VariableInfo, true);
            this.viewEstimation.Initialize(Project.VariableInfo);
            this.viewUtilityManager.Initialize(Project.UtilityManager, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.CurrentCulture);
            // The simulator view receives the scenario manager. Scenario add, edit and remove
            // requests come back to this control through the viewSimulator_* handlers.
            this.viewSimulator.Initialize(Project.ScenarioManager, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.CurrentCulture);

            //Allow events to fire again
            Project.InitializingUI = false;

            //Set the initial dirty state -- force an immediate error check
            if (bDirty) Project.SetDirty(); else Project.ClearDirty();

            //Reset the messages
            Status.RestoreDefaultMessage();

            //Error check
            timerErrorCheck_Tick(this, EventArgs.Empty);
            // The tick handler is called directly so the first error check starts at once rather
            // than after 5000 ms. The timer is then enabled for the periodic checks.
            timerErrorCheck.Enabled = true;

            // The control is enabled last, after every view has been initialized.
            this.Enabled = true;
        }

        /// <summary>
        /// Disconnects the project from the user interface.
        /// </summary>
        void DisconnectUI()
        {
            //Set the initial messages
            Status.SetMessage("Closing project, please wait...");

            //Stop the error checker
            timerErrorCheck.Enabled = false;

            //Revert the menu merge
            ToolStripManager.RevertMerge(this.ParentForm.MainMenuStrip, this.menuProject);

            //Reset to the home tab
            this.tabStripMain.SelectedItem = this.tabHome;

            //Unhook events
            monProjectFiles.UnwatchAll();

            //Clear the file lists
            this.listViewCheckList.Items.Clear();
            // The error list and notes are cleared so nothing from the closed project stays
            // visible while the control is disabled.
            this.richTextBoxNotes.Clear();

            //Home tab selected
            this.tabStripMain.SelectedItem = this.tabHome;

            //Clear the counts
            this.viewCounts.Clear();

            //Reset the messages
            Status.RestoreDefaultMessage();
            // Error display goes back to Ignore so the status sink stops showing this project's
            // errors after it is closed.
            Status.SetShowErrors(ErrorDisplayStatus.Ignore);

            // The control is disabled until InitializeProject connects another project.
            this.Enabled = false;
        }

        /// <summary>
        /// Updates the error state of the project based on the specified project errors.
        /// </summary>
        /// <param name="colProjectErrors">The errors.</param>
        void UpdateErrorList(IEnumerable<ErrorQueryInfo> colProjectErrors)
        {
            //Check if we had anything selected before
            int iSelectedIndex = -1;
            // The selected row index is saved before the list contents are replaced and restored
            // only if it is still in range. For example, with row 4 selected, it stays selected
            // when the new list has 5 or more rows and is dropped when the list shrinks to 3.
            if (listViewCheckList.SelectedIndices != null && listViewCheckList.SelectedIndices.Count > 0)
                iSelectedIndex = listViewCheckList.SelectedIndices[0];

            //Replace contents of the list
            listViewCheckList.ErrorList = colProjectErrors;

            //Reselect the item
            if (iSelectedIndex > -1 && iSelectedIndex < listViewCheckList.Items.Count)
                listViewCheckList.Items[iSelectedIndex].Selected = true;
        }

        #region UI Events
        /// <summary>
        /// This runs on every idle pass. It returns early until both views exist, which protects
        /// against calls made during construction.
        /// </summary>
        void Application_Idle(object sender, EventArgs e)
        {
            //Short circuit
            if (viewSimulator == null || viewCounts == null) return;

            //Counts and sims
            menuItemFileSaveCounts.Visible = viewCounts.ShowSaveResultsMenu;
            menuItemFileSaveSimulations.Visible = viewSimulator.ShowSaveResultsMenu;
            // The separator is shown when at least one of the two save-results items is visible,
            // so it never appears with nothing below it.
            toolStripSeparatorSaveResults.Visible = menuItemFileSaveSimulations.Visible | menuItemFileSaveCounts.Visible;

            //Disable things when counts is running
            viewVariableInfo.Enabled = !bCountsRunning && viewEstimation.NumEstimatingRuns == 0;
        }

        /// <summary>
        /// This only sets the flag. The error query itself waits for the next timer tick.
        /// </summary>
        void Project_DirtyChanged(object sender, DirtyEventArgs e)
        {
            //The project is dirty
            bEventOccurred = true;
        }

        /// <summary>
        /// This is the callback passed to FileStatusMonitor.WatchFile for both the data file and
        /// the demographic file.
        /// </summary>
        void FileStatusChanged(object sender, FileStatusMonitorArgs e)
        {
            //The file status changed
            bEventOccurred = true;
        }

        /// <summary>
        /// The bool result of Save is discarded. A failure has already been reported by Save.
        /// </summary>
        private void menuItemFileSave_Click(object sender, EventArgs e)
        {
            //Saves the project
            Save();
        }

        /// <summary>
        /// Any exception, from the dialog or from SaveAs, is shown in a message box. A cancelled
        /// dialog changes nothing.
        /// </summary>
        private void menuItemFileSaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                // The dialog starts in the project's folder and appends ".mbc" when the user types
                // a name without an extension.
                dlg.Filter = "MBC Project (*.mbc)|*.mbc||";
                dlg.AddExtension = true;
                dlg.DefaultExt = ".mbc";
                dlg.InitialDirectory = Project.GetProjectPath();
                dlg.RestoreDirectory = true;
                dlg.Title = "Save As";

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // bEventOccurred is set only after SaveAs returns, so a failed save does not
                    // trigger an extra error check.
                    Project.SaveAs(dlg.FileName);
                    bEventOccurred = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Saving Project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// A fresh SimpleInterfaceRequest is passed, and the returned DialogResult is not used. A
        /// cancelled close simply leaves the project open.
        /// </summary>
        private void menuItemFileClose_Click(object sender, EventArgs e)
        {
            //Closes the project
            Close(new SimpleInterfaceRequest());
        }

        /// <summary>
        /// This handler also serves the counts view's own Save Results button. Any exception is
        /// reported with a fixed message about the file possibly being open elsewhere.
        /// </summary>
        private void menuItemFileSaveCounts_Click(object sender, EventArgs e)
        {
            try
            {
                //Save counts
                this.viewCounts.SaveResults(Project.GetProjectPath());
            }
            catch (Exception)
            {
                MessageBox.Show("The counts results could not be saved.  If the file already exists, please make sure it is not open in another application.", "Save Results", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// This handler also serves the simulator view's Save Results button. The results are saved
        /// relative to the project folder.
        /// </summary>
        private void menuItemFileSaveSimulations_Click(object sender, EventArgs e)
        {
            try
            {
                //Save simulations
                this.viewSimulator.SaveResults(Project.GetProjectPath());
            }
            catch (Exception)
            {
                MessageBox.Show("The simulation results could not be saved.  If the file already exists, please make sure it is not open in another application.", "Save Results", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// The notes are written back as RTF only when the text box raises its idle-after-change
        /// event, not on every keystroke.
        /// </summary>
        private void richTextBoxNotes_TextChangedIdle(object sender, EventArgs e)
        {
            Project.SetNotes(richTextBoxNotes.Rtf);
        }

        /// <summary>
        /// A tick is skipped while the worker is still busy, so error queries never overlap.
        /// </summary>
        private void timerErrorCheck_Tick(object sender, EventArgs e)
        {
            if (!this.workerErrorCheck.IsBusy)
                this.workerErrorCheck.RunWorkerAsync();
        }

        /// <summary>
        /// This runs on the worker thread. It does nothing unless bEventOccurred is set and a
        /// project is loaded. The flag is cleared only after the new errors have been displayed, so
        /// a query that throws is retried on the next tick.
        /// </summary>
        private void workerErrorCheck_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                //Make sure an event occurred
                if (!bEventOccurred || Project == null) return;

                //Inform that error checking will occur
                Status.SetShowErrors(ErrorDisplayStatus.Show);

                //Check for errors
                ErrorQueryList lstProjectErrors = new ErrorQueryList(Project.QueryErrors(null));

                //Replace contents of the list
                Invoke((MethodInvoker)delegate
                {
                    // The list view belongs to the UI thread, so the update is marshalled with
                    // Invoke. The worker waits until it completes.
                    UpdateErrorList(lstProjectErrors);
                });

                //Inform that errors are displayed
                Status.SetShowErrors(ErrorDisplayStatus.Display, lstProjectErrors);

                //We are no longer dirty
                bEventOccurred = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error check", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// This opens the project's current data file in the same editor used by the data file
        /// view's edit action.
        /// </summary>
        private void menuItemEditViewDataFile_Click(object sender, EventArgs e)
        {
            ViewDataFile(Project.DataInfo.GetDataFile());
        }

        /// <summary>
        /// Views the data file.
        /// </summary>
        /// <param name="strFile">The file name.</param>
        private void ViewDataFile(string strFile)
        {
            // A missing file produces a message in the else branch, and the editor is not created.
            if (File.Exists(strFile))
            {
                //Warn about large file sizes
                FileInfo info = new FileInfo(strFile);
                // 20971520 is 20 × 1024 × 1024 bytes, the "20 MB" named in the warning. Larger
                // files need a Yes before the editor loads them.
                int MaxSize = 20971520;
                if (info.Length > MaxSize)
                {
                    DialogResult result = MessageBox.Show(
                        "The data file exceeds 20 MB in size.  While the data editor can open the file, you may experience decreased performance versus viewing it in a word processor program.  Would you like to continue?",
                        "Large Data File", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (result == DialogResult.No) return;
                }

                Cursor = Cursors.WaitCursor;
                Status.SetMessage("Loading data file, please wait...");
                CSVEditor editor = new CSVEditor();
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Attach(editor);
                // The culture is read through GetSetting("CurrentCulture") and cast, whereas the
                // demographic editor in the constructor uses AppSettings.CurrentCulture.
                if (editor.LoadFile(strFile, (CultureInfo)BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.GetSetting("CurrentCulture"), Status))
                {
                    editor.HelpRequested += (object o, HelpEventArgs args) =>
                    {
                        BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "Introduction");
                    };

                    // The editor is centered on its parent. The status message and cursor are
                    // restored after the dialog closes, or right after a failed load.
                    editor.StartPosition = FormStartPosition.CenterParent;
                    editor.ShowDialog(this);
                }
                Status.RestoreDefaultMessage();
                Cursor = Cursors.Default;
            }
            else
            {
                MessageBox.Show("The data file could not be found.  Please make sure you have specified the file correctly.", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Summarizes the data file.
        /// </summary>
        /// <param name="strFile">The file name.</param>
        private void SummarizeDataFile(string strFile)
        {
            // Only the title uses strFile. The summary text comes from
            // Project.DataInfo.GetSummary.
            if (File.Exists(strFile))
            {
                Cursor = Cursors.WaitCursor;
                Status.SetMessage("Summarizing data file, please wait...");
                TextReportForm frmReport = new TextReportForm();
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Attach(frmReport);
                frmReport.Title = string.Format("Summary of '{0}'", strFile);
                frmReport.Text = Project.DataInfo.GetSummary(Status);
                frmReport.ReportFont = (System.Drawing.Font)BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.GetSetting("DataEditorFont");
                frmReport.ShowDialog(this);
                Status.RestoreDefaultMessage();
                Cursor = Cursors.Default;
            }
            else
            {
                MessageBox.Show("The data file could not be found.  Please make sure you have specified the file correctly.", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Restoring defaults requires a Yes. The filter and weight view then resets its own
        /// settings.
        /// </summary>
        private void restoreRespFilterWeights_RestoreClicked(object sender, EventArgs e)
        {
            if (MessageBox.Show("This will restore the default weight and filter settings.  Do you want to continue?", "Restore Defaults", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            viewFilterWeights.RestoreDefaults();
        }

        /// <summary>
        /// bCountsRunning is set for the whole run so that Application_Idle disables the variables
        /// view. The finally block clears it, re-enables the counts view and resets the status
        /// message, even when the report throws.
        /// </summary>
        private void viewCounts_RunCounts(object sender, EventArgs e)
        {
            try
            {
                bCountsRunning = true;
                viewCounts.Enabled = false;

                // Every report type receives the same project data, filters and weights, and
                // writes into viewCounts. A report type with no matching case runs nothing and
                // only resets the state in finally.
                switch (viewCounts.ReportType)
                {
                    case CountsReportType.OneWayFrequencies:
                        OneWayFrequencies.Run(
                            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo,
                            Project.DataInfo,
                            Project.DemographicData,
                            Project.VariableInfo,
                            Project.TaskListInfo,
                            Project.RespondentFilterInfo,
                            Project.RespondentWeightInfo,
                            this.viewCounts,
                            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings,
                            Status);
                        break;
                    case CountsReportType.EffectsIVonDV:
                        // This report also uses the dependent variables selected in the view and
                        // the project's two p-value thresholds for relationship and non-linearity.
                        EffectsIVonDV.Run(
                            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo,
                            Project.DataInfo,
                            Project.DemographicData,
                            Project.VariableInfo,
                            Project.TaskListInfo,
                            Project.RespondentFilterInfo,
                            Project.RespondentWeightInfo,
                            viewCounts.SelectedDependentVariables,
                            Project.CountsSettingsInfo.RelationshipPThreshold,
                            Project.CountsSettingsInfo.NonLinearityPThreshold,
                            this.viewCounts,
                            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings,
                            Status);
                        break;
                    case CountsReportType.MostFrequentCombinations:
                        // This report limits its output to the project's TopCombinationsToDisplay
                        // setting.
                        MostFreqCombo.Run(
                            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo,
                            Project.DataInfo,
                            Project.DemographicData,
                            Project.VariableInfo,
                            Project.TaskListInfo,
                            Project.RespondentFilterInfo,
                            Project.RespondentWeightInfo,
                            Project.CountsSettingsInfo.TopCombinationsToDisplay,
                            this.viewCounts,
                            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings,
                            Status);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Counts", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                // The finally block restores the state for every outcome, so the counts view can
                // never stay disabled after a failure.
                bCountsRunning = false;
                viewCounts.Enabled = true;
                Status.RestoreDefaultMessage();
            }
        }

        /// <summary>
        /// The logit convergence limit, step value, maximum iterations and respondent-weight flag
        /// of model dv are copied onto every other dependent variable's model. Model dv itself is
        /// skipped.
        /// </summary>
        private void viewModelSettings_ApplyLogit(int dv)
        {
            IModel frmModel = Project.ModelManager.GetModel(dv, Project.VariableInfo, true);
            double dConvergenceLimit = frmModel.LogitSettings.ConvergenceLimit;
            double dStepValue = frmModel.LogitSettings.StepValue;
            int iMaxIterations = frmModel.LogitSettings.MaxIterations;
            bool bUseRespWeights = frmModel.LogitSettings.UseRespondentWeights;
            // The source values are read once, before the loop. Each target model is then fetched
            // with the third argument false, and only these four settings are overwritten.
            foreach (int var in Project.VariableInfo.DependentVariables)
            {
                if (var != dv)
                {
                    IModel impModel = Project.ModelManager.GetModel(var, Project.VariableInfo, false);
                    impModel.LogitSettings.ConvergenceLimit = dConvergenceLimit;
                    impModel.LogitSettings.StepValue = dStepValue;
                    impModel.LogitSettings.MaxIterations = iMaxIterations;
                    impModel.LogitSettings.UseRespondentWeights = bUseRespWeights;
                }
            }
        }

        /// <summary>
        /// The burn-in, saved-draw, skip, prior, target-acceptance, random-seed and alpha-matrix
        /// settings of model dv are applied to every other dependent variable's model.
        /// </summary>
        private void viewModelSettings_ApplyHB(int dv)
        {
            IModel frmModel = Project.ModelManager.GetModel(dv, Project.VariableInfo, true);
            foreach (int var in Project.VariableInfo.DependentVariables)
            {
                if (var != dv)
                {
                    IModel impModel = Project.ModelManager.GetModel(var, Project.VariableInfo, false);
                    impModel.HBSettings.BurnInIterations = frmModel.HBSettings.BurnInIterations;
                    impModel.HBSettings.SavedDraws = frmModel.HBSettings.SavedDraws;
                    impModel.HBSettings.SkipDraws = frmModel.HBSettings.SkipDraws;
                    impModel.HBSettings.SkipGraph = frmModel.HBSettings.SkipGraph;
                    impModel.HBSettings.SkipLog = frmModel.HBSettings.SkipLog;
                    impModel.HBSettings.PriorDegreesOfFreedom = frmModel.HBSettings.PriorDegreesOfFreedom;
                    impModel.HBSettings.PriorVariance = frmModel.HBSettings.PriorVariance;
                    impModel.HBSettings.TargetAcceptance = frmModel.HBSettings.TargetAcceptance;
                    impModel.HBSettings.RandomSeed = frmModel.HBSettings.RandomSeed;
                    impModel.HBSettings.AlphaMatrixInfo.Type = frmModel.HBSettings.AlphaMatrixInfo.Type;
                    // The alpha matrix's covariate info is assigned from the source model's value
                    // here, not built per model.
                    impModel.HBSettings.AlphaMatrixInfo.CovariateInfo = frmModel.HBSettings.AlphaMatrixInfo.CovariateInfo;
                }
            }
        }

        /// <summary>
        /// Validation, build-size estimation and queueing run on the calling thread. The estimation
        /// itself runs later inside the thread-pool delegate, which has its own catch.
        /// </summary>
        void viewEstimation_LogitEstimationItemClicked(int var, ILogitProgress progress)
        {
            try
            {
                //Perform a validity check
                string[] arrErrors = null;
                // Only the first validation error is raised. The outer catch then logs it, shows
                // it and aborts progress.
                if (!Project.ModelManager.IsModelValid(var, Project.VariableInfo, out arrErrors))
                    throw new Exception(arrErrors[0]);

                //Determine the build size
                TraceTimer tt = new TraceTimer("Estimate build size");
                IModel model = Project.ModelManager.GetModel(var, Project.VariableInfo, true);
                int iBuildMemorySize = 0;
                int iBuildDiskSize = 0;
                // The size estimate, plus a fixed 128 × 1024 × 1024 = 134,217,728 bytes, is the
                // amount passed to QueueWork for this item. The two out sizes are not used on the
                // logit path.
                long lBuildSize = Build.EstimateBuildSize(Project.DataInfo,
                    Project.DemographicData,
                    Project.TaskListInfo,
                    Project.RespondentFilterInfo,
                    Project.RespondentWeightInfo,
                    model.HBSettings.AlphaMatrixInfo,
                    Project.VariableInfo,
                    model,
                    BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo,
                    new LogitProgressAdapter(progress),
                    out iBuildMemorySize,
                    out iBuildDiskSize);

                // TraceTimer is finished as soon as the size estimate returns, so it times only
                // the estimate.
                tt.Finish(false);

                //Queue the task
                threadpool.QueueWork(lBuildSize + 128 * 1024 * 1024,
                    new ThreadPoolDelegate(() =>
                    {
                        // Cancellation is checked once, just before the estimation starts, so a
                        // run cancelled while queued never estimates. The model is fetched again
                        // here instead of reusing the one captured above.
                        try
                        {
                            //Start
                            EventLogger.WriteEntry(string.Format("Beginning estimation of {0} (Logit)",
                                Project.VariableInfo.GetVariableLabel(model.DependentVariable)));

                            //Estimate the model
                            if (!progress.CheckForCancel())
                                LogitModelEstimation.Estimate(Project.ModelManager.GetModel(var, Project.VariableInfo, true), Project, Project.UtilityManager,
                                    BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo, lBuildSize, progress);

                            //Finish
                            EventLogger.WriteEntry(string.Format("Finished estimation of {0} (Logit)",
                                Project.VariableInfo.GetVariableLabel(model.DependentVariable)));
                        }
                        catch (Exception ex)
                        {
                            string strMessage = ex.Message;
                            // An ArgumentOutOfRangeException whose parameter is "capacity" is
                            // reported as exceeding system memory. Other messages are kept
                            // unchanged.
                            if (ex is ArgumentOutOfRangeException)
                            {
                                ArgumentOutOfRangeException err = ex as ArgumentOutOfRangeException;
                                if (err.ParamName == "capacity")
                                    strMessage = "The memory requirements for this model exceed the system capabilities.";
                            }

                            // A paging-file failure is reworded into a retry-later message. The
                            // matching is done on the message text's prefix.
                            if (strMessage.StartsWith("The paging file is too small for this operation to complete"))
                                strMessage = "The system could not allocate enough memory to run this model at this time.  Please try again later.";

                            EventLogger.WriteEntry(string.Format("Error estimating {0} (Logit): {1}",
                                Project.VariableInfo.GetVariableLabel(model.DependentVariable), strMessage));

                            //Show the error
                            Invoke((MethodInvoker)delegate
                            {
                                // The delegate runs on a pool thread, so the message box is shown
                                // through Invoke on the UI thread. The box is owned by this
                                // control.
                                MessageBox.Show(this, strMessage,
                                    "Estimation error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            });

                            //Let the estimation view know about the failure
                            progress.Abort(strMessage);
                        }
                    }));
            }
            catch (Exception ex)
            {
                // Errors raised before queueing, such as validation or size estimation, get the
                // same message mapping, logging, UI display and progress abort as errors raised
                // during estimation.
                string strMessage = ex.Message;
                if (ex is ArgumentOutOfRangeException)
                {
                    ArgumentOutOfRangeException err = ex as ArgumentOutOfRangeException;
                    if (err.ParamName == "capacity")
                        strMessage = "The memory requirements for this model exceed the system capabilities.";
                }

                if (strMessage.StartsWith("The paging file is too small for this operation to complete"))
                    strMessage = "The system could not allocate enough memory to run this model at this time.  Please try again later.";

                // The label is looked up from var, not from model, because the failure may have
                // happened before the model was fetched.
                EventLogger.WriteEntry(string.Format("Error estimating {0} (Logit): {1}",
                    Project.VariableInfo.GetVariableLabel(var), strMessage));

                //Show the error
                Invoke((MethodInvoker)delegate
                {
                    MessageBox.Show(this, strMessage,
                        "Estimation error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                });

                //Let the estimation view know about the failure
                progress.Abort(strMessage);
            }
        }

        /// <summary>
        /// This follows the same flow as the logit handler. The queued memory amount also adds the
        /// estimated sizes of the current betas and the cumulative saved draws.
        /// </summary>
        void viewEstimation_HBEstimationItemClicked(int var, IHBProgress progress)
        {
            try
            {
                //Perform a validity check
                string[] arrErrors = null;
                if (!Project.ModelManager.IsModelValid(var, Project.VariableInfo, out arrErrors))
                    throw new Exception(arrErrors[0]);

                //Determine the build size
                TraceTimer tt = new TraceTimer("Estimate build size");
                IModel model = Project.ModelManager.GetModel(var, Project.VariableInfo, true);
                int iBuildMemorySize = 0, iBuildDiskSize = 0;
                // Both out values of this call feed the beta terms below. Current betas take
                // iBuildDiskSize × 8 × (coded covariates + iBuildMemorySize + 1) bytes. For
                // example, 1000 × (16 + 400 + 8) = 424,000 with 2 covariates and iBuildMemorySize
                // 50.
                long lBuildSize = Build.EstimateBuildSize(Project.DataInfo,
                    Project.DemographicData,
                    Project.TaskListInfo,
                    Project.RespondentFilterInfo,
                    Project.RespondentWeightInfo,
                    model.HBSettings.AlphaMatrixInfo,
                    Project.VariableInfo,
                    model,
                    BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo,
                    new HBProgressAdapter(progress),
                    out iBuildMemorySize,
                    out iBuildDiskSize);

                //Determine disk requirements for betas
                long lCurrentBetas = (long)iBuildDiskSize * ((long)model.HBSettings.AlphaMatrixInfo.NumCodedCovariates * sizeof(double) + (long)iBuildMemorySize * sizeof(double) + sizeof(double));
                // Cumulative draws take iBuildDiskSize × SavedDraws × 8 × (iBuildMemorySize + 1)
                // bytes. With 1000, 100 draws and 50 that is 1000 × 100 × 408 = 40,800,000. The
                // long casts keep the products from overflowing int.
                long lCumulativeDraws = (long)iBuildDiskSize * model.HBSettings.SavedDraws * ((long)iBuildMemorySize * sizeof(double) + sizeof(double));

                tt.Finish(false);


                //Queue the task
                threadpool.QueueWork(lBuildSize + 128 * 1024 * 1024 + lCurrentBetas + lCumulativeDraws,
                    new ThreadPoolDelegate(() =>
                    {
                        try
                        {
                            //Start
                            EventLogger.WriteEntry(string.Format("Beginning estimation of {0} (HB)",
                                Project.VariableInfo.GetVariableLabel(model.DependentVariable)));

                            //Create the dictionary for memory and disk usage
                            Dictionary<string, long> dctMemory = new Dictionary<string, long>();
                            // The estimator receives the three precomputed sizes under the keys
                            // "build", "curbetas" and "cumbetas".
                            dctMemory["build"] = lBuildSize;
                            dctMemory["curbetas"] = lCurrentBetas;
                            dctMemory["cumbetas"] = lCumulativeDraws;

                            //Estimate the model
                            if (!progress.CheckForCancel())
                                HBModelEstimation.Estimate(model, Project, Project.UtilityManager,
                                    BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings, dctMemory, progress);

                            //Finish
                            EventLogger.WriteEntry(string.Format("Finished estimation of {0} (HB)",
                                Project.VariableInfo.GetVariableLabel(model.DependentVariable)));
                        }
                        catch (Exception ex)
                        {
                            // The same message mapping as the logit worker catch is used, with
                            // "HB" in the log entry.
                            string strMessage = ex.Message;
                            if (ex is ArgumentOutOfRangeException)
                            {
                                ArgumentOutOfRangeException err = ex as ArgumentOutOfRangeException;
                                if (err.ParamName == "capacity")
                                    strMessage = "The memory requirements for this model exceed the system capabilities.";
                            }

                            if (strMessage.StartsWith("The paging file is too small for this operation to complete"))
                                strMessage = "The system could not allocate enough memory to run this model at this time.  Please try again later.";

                            EventLogger.WriteEntry(string.Format("Error estimating {0} (HB): {1}",
                                Project.VariableInfo.GetVariableLabel(model.DependentVariable), strMessage));

                            //Show the error
                            Invoke((MethodInvoker)delegate
                            {
                                MessageBox.Show(this, strMessage,
                                    "Estimation error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            });

                            //Let the estimation view know about the failure
                            progress.Abort(strMessage);
                        }
                    }));
            }
            catch (Exception ex)
            {
                // This handles failures before queueing, with the label taken from var.
                string strMessage = ex.Message;
                if (ex is ArgumentOutOfRangeException)
                {
                    ArgumentOutOfRangeException err = ex as ArgumentOutOfRangeException;
                    if (err.ParamName == "capacity")
                        strMessage = "The memory requirements for this model exceed the system capabilities.";
                }

                if (strMessage.StartsWith("The paging file is too small for this operation to complete"))
                    strMessage = "The system could not allocate enough memory to run this model at this time.  Please try again later.";

                EventLogger.WriteEntry(string.Format("Error estimating {0} (HB): {1}",
                    Project.VariableInfo.GetVariableLabel(var), strMessage));

                //Show the error
                Invoke((MethodInvoker)delegate
                {
                    MessageBox.Show(this, strMessage,
                        "Estimation error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                });

                //Let the estimation view know about the failure
                progress.Abort(strMessage);
            }
        }

        /// <summary>
        /// strType is not used. Every new scenario is created as a Logit scenario and is added only
        /// if the dialog returns OK.
        /// </summary>
        void viewSimulator_AddScenario(string strType)
        {
            //Get the scenario manager
            IScenarioManager manager = Project.ScenarioManager;

            //Create a logit scenario
            MBCScenario scn = new MBCScenario();
            // An empty string is passed as the label base, so the manager suggests a label from
            // scratch.
            scn.Label = manager.SuggestLabel("");
            // The scenario option is sized to the project's current variable count.
            scn.Option = ScenarioOption.Create(Project.VariableInfo.VariableCount);
            scn.Settings.Type = SimulatorType.Logit;

            ScenarioForm frmScenario = new ScenarioForm();
            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Attach(frmScenario);
            frmScenario.HelpRequested += frmScenario_HelpRequested;
            frmScenario.SensitivityHelpRequested += frmScenario_SensitivityHelpRequested;

            frmScenario.Initialize(true, scn, Project.ScenarioManager, Project.VariableInfo, Project.NettedVariableManager, Project.DemographicData, Project.UtilityManager, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings);
            // Cancelling the dialog discards the new scenario, and the manager is left unchanged.
            if (frmScenario.ShowDialog(this) == DialogResult.OK)
                Project.ScenarioManager.AddScenario(scn);
        }

        /// <summary>
        /// The stored scenario is cloned so that edits made in the dialog never touch the original.
        /// </summary>
        void viewSimulator_DuplicateScenario(string strType, string strLabel)
        {
            //Get the existing scenario
            MBCScenario scn = MBCScenario.Clone(Project.ScenarioManager.GetScenario<MBCScenario>(strLabel));
            // A label is suggested from the source scenario's label so the copy can be added next
            // to it.
            scn.Label = Project.ScenarioManager.SuggestLabel(scn.Label);

            //Edit this scenario in the dialog box
            ScenarioForm frmScenario = new ScenarioForm();
            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Attach(frmScenario);
            frmScenario.HelpRequested += frmScenario_HelpRequested;
            frmScenario.SensitivityHelpRequested += frmScenario_SensitivityHelpRequested;

            frmScenario.Initialize(true, scn, Project.ScenarioManager, Project.VariableInfo, Project.NettedVariableManager, Project.DemographicData, Project.UtilityManager, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings);
            if (frmScenario.ShowDialog(this) == DialogResult.OK)
                Project.ScenarioManager.AddScenario(scn);
        }

        /// <summary>
        /// The edit dialog works on a clone. Cancelling leaves the stored scenario untouched.
        /// </summary>
        void viewSimulator_EditScenario(string strType, string strLabel)
        {
            //Get the existing scenario
            MBCScenario scn = MBCScenario.Clone(Project.ScenarioManager.GetScenario<MBCScenario>(strLabel));

            //Edit this scenario in the dialog box
            ScenarioForm frmScenario = new ScenarioForm();
            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Attach(frmScenario);
            frmScenario.HelpRequested += frmScenario_HelpRequested;
            frmScenario.SensitivityHelpRequested += frmScenario_SensitivityHelpRequested;

            // Initialize is passed false here, where Add and Duplicate pass true. The clone is
            // written back with SetScenario only when the dialog returns OK and the clone no
            // longer equals the stored scenario.
            frmScenario.Initialize(false, scn, Project.ScenarioManager, Project.VariableInfo, Project.NettedVariableManager, Project.DemographicData, Project.UtilityManager, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings);

            //Set the scenario if it changed
            if (frmScenario.ShowDialog(this) == DialogResult.OK && !scn.Equals(Project.ScenarioManager.GetScenario<MBCScenario>(strLabel)))
                Project.ScenarioManager.SetScenario(strLabel, scn);
        }

        /// <summary>
        /// One confirmation covers every selected label. Each label is then removed in turn.
        /// </summary>
        void viewSimulator_RemoveScenario(params string[] astrLabels)
        {
            if (MessageBox.Show("Are you sure you want to remove the selected scenario(s)?", "Remove", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                foreach (string strLabel in astrLabels)
                    Project.ScenarioManager.RemoveScenario(strLabel);
            }
        }

        /// <summary>
        /// Each scenario is simulated into the same report grid. A scenario that throws is reported
        /// and skipped, and the rest still run. The handler returns true in every case, including
        /// when scenariolabels is null.
        /// </summary>
        bool viewSimulator_SimulateScenario(IEnumerable<string> scenariolabels, IReportGrid reportgrid)
        {
            // With a null label list the grid is never started and the status message is not
            // reset.
            if (scenariolabels != null)
            {
                //Initialize the grid
                reportgrid.BeginWriting(false, "");

                bool bSimulated = false;
                foreach (string strLabel in scenariolabels)
                {
                    //Get the scenario
                    IMBCScenario scn = Project.ScenarioManager.GetScenario<IMBCScenario>(strLabel);

                    try
                    {
                        // A simulator is created for each scenario from its settings type, so one
                        // run can mix simulator types.
                        ISimulator simulator = SimulatorFactory.Create(scn.Settings.Type, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.CurrentCulture);
                        simulator.Simulate(BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo, scn, Project.VariableInfo, Project.NettedVariableManager, Project.DataInfo, Project.DemographicData, Project.TaskListInfo, Project.UtilityManager, reportgrid, BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings, Status);
                        bSimulated = true;

                    }
                    catch (Exception ex)
                    {
                        // A failure is reported with the scenario's label and does not stop the
                        // loop.
                        MessageBox.Show(string.Format("There was an error simulating the scenario '{0}':\n{1}", scn.Label, ex.Message), "Simulation error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }

                //Finish up
                if (bSimulated && !Status.CheckForCancel())
                {
                    // Writing is finished only if at least one scenario simulated and the status
                    // was not cancelled. Otherwise the grid is left as written so far.
                    reportgrid.FinishedWriting();
                }
                Status.RestoreDefaultMessage();
            }
            return true;
        }

        /// <summary>
        /// This opens the netted-variable editor on the project's variables and netted-variable
        /// manager. Any exception is shown as an informational message.
        /// </summary>
        private void tsbtNets_Click(object sender, EventArgs e)
        {
            try
            {
                NettedVariableForm frmMBC = new NettedVariableForm();
                frmMBC.HelpRequested += (object o, HelpEventArgs hlpevent) =>
                {
                    BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "NettingDependentVariables");
                };
                frmMBC.Initialize(Project.VariableInfo, Project.NettedVariableManager);
                frmMBC.ShowDialog(this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// The help handler is passed into the exporter so that its dialogs can open the Excel
        /// simulator help topic.
        /// </summary>
        private void tsbtExcelExport_Click(object sender, EventArgs e)
        {
            HelpEventHandler hlpNetExport = (object o, HelpEventArgs he) =>
            {
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "ExcelSimulator");
            };
            // The export gets the project folder, the data, variables, utility runs and
            // demographics, and this control as owner.
            ExcelExporter.Export(this, Project.GetProjectPath(), Project.DataInfo, Project.VariableInfo, Project.UtilityManager, Project.DemographicData, hlpNetExport, Status);
        }

        /// <summary>
        /// The help topic is chosen from the selected tab. On the models tab it depends on the
        /// settings view's inner tab name, and an unrecognized inner tab opens no help.
        /// </summary>
        private void ProjectView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            if (this.tabStripMain.SelectedItem == this.tabHome)
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "Overview");
            else if (this.tabStripMain.SelectedItem == this.tabData)
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "DataFileTab");
            else if (this.tabStripMain.SelectedItem == this.tabVariables)
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "VariablesTab");
            else if (this.tabStripMain.SelectedItem == this.tabFiltersWeights)
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "FiltersandWeightingTab");
            else if (this.tabStripMain.SelectedItem == this.tabCounts)
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "CountsTab");
            else if (this.tabStripMain.SelectedItem == this.tabModels)
            {
                // These comparisons are exact string matches against the settings view's
                // CurrentTab.
                if (this.viewModelSettings.CurrentTab == "tabModels")
                    BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "SpecifyModelsVariableCodin");
                else if (this.viewModelSettings.CurrentTab == "tabGeneral")
                    BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "SpecifyModelsModelSettings");
                else if (this.viewModelSettings.CurrentTab == "tabLogitSettings")
                    BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "SpecifyModelsLogitSettings");
                else if (this.viewModelSettings.CurrentTab == "tabHBSettings")
                    BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "SpecifyModelsHBSettings");
            }
            else if (this.tabStripMain.SelectedItem == this.tabEstimation)
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "EstimateModelsTab");
            else if (this.tabStripMain.SelectedItem == this.tabUtilities)
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "UtilityRunsTab");
            else if (this.tabStripMain.SelectedItem == this.tabSimulator)
                BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "TheSimulationsTab");
        }

        /// <summary>
        /// Scenario dialogs opened by the add, duplicate and edit handlers use the same topic as
        /// the simulations tab.
        /// </summary>
        private void frmScenario_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "TheSimulationsTab");
        }

        /// <summary>
        /// Help requested from the sensitivity part of a scenario dialog opens its own topic.
        /// </summary>
        private void frmScenario_SensitivityHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            BRASATEC.Application.BRASATECApplication<MBCAppInfo, MBCv1License, Application.Licensing.LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "SensitivityAnalysis");
        }
        #endregion

        /// <summary>
        /// Releases resources left by the user interface.
        /// </summary>
        /// <param name="disposing">True to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent always creates components, so a disposing call releases both the
            // designer components and the thread pool.
            if (disposing && (components != null))
            {
                components.Dispose();
                threadpool.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
