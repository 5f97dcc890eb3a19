/*
 * A WinForms user control that hosts one open MBC project and wires its tabbed sub-views (data
 * files, variables, filters and weights, counts, models, estimation, utility runs and simulations)
 * to the project object held in _project. CreateProject or OpenProject first closes any current
 * project, then builds a new one and hands it to InitializeProject, which calls ConnectUI to
 * initialize every sub-view and merge the project menu into the parent form. Close saves the
 * project and calls DisconnectUI to undo that wiring. A timer starts a background worker that
 * re-queries project errors only after _eventOccurred has been raised by a save, a dirty-state
 * change or a watched file change. Estimation runs are sized and queued on a private thread pool,
 * while counts, simulations and exports are driven from the sub-views' events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.Mbc.Counts;
using BRASATEC.Analysis.Mbc.Hb;
using BRASATEC.Analysis.Mbc.Logit;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.XmlSerializers.Core;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Data.Mbc.Project;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Desktop.WinForms.Application;
using BRASATEC.Desktop.WinForms.Application.Csv;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Desktop.WinForms.Data.Core;
using BRASATEC.Desktop.WinForms.Mbc.Counts;
using BRASATEC.Desktop.WinForms.Mbc.Data;
using BRASATEC.Desktop.WinForms.Mbc.Models;
using BRASATEC.Desktop.WinForms.Mbc.Simulation;
using BRASATEC.Desktop.WinForms.Mbc.Utilities;
using BRASATEC.Diagnostics.Core;
using BRASATEC.Extensions.Core;
using BRASATEC.Extensions.File.Core;
using BRASATEC.Files.Archive;
using BRASATEC.Files.Readers.Csv;
using BRASATEC.Shared.ReportGrid.Abstractions;

namespace BRASATEC.Desktop.WinForms.Mbc.App
{
   /// <summary>
   /// Most handlers dereference _project without a null check. InitializeProject and DisconnectUI
   /// set Enabled to false whenever no project is loaded, which keeps the child views from taking
   /// user input in that state.
   /// </summary>
   [ExcludeFromCodeCoverage]
   public class ProjectView : SdiProjectView
   {
      /// <summary>
      /// The open project, or null when none is loaded. InitializeProject and Close are the only
      /// places that assign it.
      /// </summary>
      private IMBCProject _project;
      /// <summary>
      /// Status and progress sink supplied by CreateProject or OpenProject. It must be assigned
      /// before InitializeProject runs, because ConnectUI writes messages to it straight away.
      /// </summary>
      private IAdvancedStatus _status;
      /// <summary>
      /// True only while Counts_RunCounts is executing. Application_Idle reads it to keep the
      /// variables view disabled during a counts run.
      /// </summary>
      private bool _isCountsRunning;

      private System.ComponentModel.IContainer components;
      private BRASATEC.Desktop.WinForms.Core.TabStrip tabStripMain;
      private BRASATEC.Desktop.WinForms.Core.TabStripItem tabHome;
      private System.Windows.Forms.SplitContainer splitHome;
      private BRASATEC.Desktop.WinForms.Core.GroupPanel groupErrors;
      private System.Windows.Forms.Label lblErrorSummary;
      private BRASATEC.Desktop.WinForms.Application.ErrorChecklistView listViewCheckList;
      private BRASATEC.Desktop.WinForms.Core.GroupPanel groupNotes;
      private BRASATEC.Desktop.WinForms.Core.RichTextBox richTextBoxNotes;
      private BRASATEC.Desktop.WinForms.Core.TabStripItem tabData;
      private BRASATEC.Desktop.WinForms.Core.GroupPanel groupDataFiles;
      private BRASATEC.Desktop.WinForms.Data.Core.DemographicFileView viewDemographicFile;
      private BRASATEC.Desktop.WinForms.Core.TabStripItem tabVariables;
      private BRASATEC.Desktop.WinForms.Core.TabStripItem tabCounts;
      private BRASATEC.Desktop.WinForms.Core.TabStripItem tabModels;
      private BRASATEC.Desktop.WinForms.Core.TabStripItem tabUtilities;
      private BRASATEC.Desktop.WinForms.Core.TabStripItem tabSimulator;
      private System.ComponentModel.BackgroundWorker workerErrorCheck;
      private System.Windows.Forms.Timer timerErrorCheck;
      private System.Windows.Forms.MenuStrip menuProject;
      private System.Windows.Forms.ToolStripMenuItem menuItemFile;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparatorProject;
      private System.Windows.Forms.ToolStripMenuItem menuItemFileSave;
      private System.Windows.Forms.ToolStripMenuItem menuItemFileSaveAs;
      private System.Windows.Forms.ToolStripMenuItem menuItemFileClose;
      private System.Windows.Forms.ToolStripMenuItem menuItemEdit;
      private System.Windows.Forms.ToolStripMenuItem menuItemEditViewDataFile;
      private BRASATEC.Desktop.WinForms.Mbc.Data.VariableInfoView viewVariableInfo;
      private System.Windows.Forms.SplitContainer splitContainer1;
      private BRASATEC.Desktop.WinForms.Mbc.Models.ModelSettingsView viewModelSettings;
      private BRASATEC.Desktop.WinForms.Mbc.Models.ModelListView viewModelList;
      private BRASATEC.Desktop.WinForms.Core.TabStripItem tabEstimation;
      private BRASATEC.Desktop.WinForms.Core.TabStripItem tabFiltersWeights;
      private BRASATEC.Desktop.WinForms.Mbc.Data.DataFileView viewDataFile;
      private BRASATEC.Desktop.WinForms.Core.RestoreContainer restoreRespFilterWeights;
      private FilterWeightsView viewFilterWeights;
      private EstimationView viewEstimation;
      private BRASATEC.Desktop.WinForms.Mbc.Utilities.UtilityManagerView viewUtilityManager;
      private BRASATEC.Desktop.WinForms.Mbc.Simulation.SimulatorView viewSimulator;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSaveResults;
      private System.Windows.Forms.ToolStripMenuItem menuItemFileSaveCounts;
      private System.Windows.Forms.ToolStripMenuItem menuItemFileSaveSimulations;
      private BRASATEC.Desktop.WinForms.Mbc.Counts.CountsView viewCounts;
      private System.Windows.Forms.ToolStrip toolsSimulatorExtras;
      private System.Windows.Forms.ToolStripButton tsbtExcelExport;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
      private System.Windows.Forms.ToolStripButton tsbtNets;
      private System.Windows.Forms.TableLayoutPanel tableErrorCheck;

      /// <summary>
      /// Shortcut to the application singleton. AppSettings below reads the settings through it on
      /// every access instead of caching them.
      /// </summary>
      private IWinFormsSdiApplication ApplicationInstance => SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance;

      private IMbcApplicationSettings AppSettings => SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.AppSettings;

      /// <summary>
      /// Flags that the project may have changed since the last error check. It starts true so the
      /// first check after loading runs. Saves, dirty-state changes and watched-file events set it,
      /// and ErrorCheck_DoWork clears it only after a check completes.
      /// </summary>
      private bool _eventOccurred = true;
      /// <summary>
      /// Watches the project's data and demographics files while a project is connected. The
      /// callbacks registered in ConnectUI only raise _eventOccurred.
      /// </summary>
      private readonly FileStatusMonitor _monitorProjectFiles = new FileStatusMonitor(3000);
      /// <summary>
      /// Queue for estimation runs. Each job is queued with a size figure from
      /// Build.EstimateBuildSize, and the HB path adds extra terms to that figure. Dispose disposes
      /// the pool.
      /// </summary>
      private readonly BRASATEC.Shared.SpecializedThreadPool.SpecializedThreadPool _threadPool = new BRASATEC.Shared.SpecializedThreadPool.SpecializedThreadPool();

      /// <summary>
      /// Builds the controls and then subscribes the handlers that InitializeComponent does not
      /// wire: the idle hook, data file editing and summaries, variable-table rebuilding, model
      /// list and model settings actions, estimation starts, utility-run reports and simulator
      /// result saving. When these handlers run they read _project directly.
      /// </summary>
      public ProjectView()
      {
         InitializeComponent();

         // Idle is raised each time the UI message queue empties, so Application_Idle keeps
         // enablement and menu visibility current without explicit refresh calls.
         System.Windows.Forms.Application.Idle += Application_Idle;

         viewDataFile.EditDataFile += ViewDataFile;
         viewDataFile.SummaryDataFile += SummarizeDataFile;

         // Opens the demographics file in the CSV editor as a modal dialog. The dialog is shown
         // only when LoadFile returns true. Only IOException is turned into a message box, so
         // other exceptions propagate.
         viewDemographicFile.EditDemographicFile += (strFile =>
         {
            try
            {
               CsvEditor frmEdit = new CsvEditor();
               AppSettings.FormStateManager.Attach(frmEdit);
               if (frmEdit.LoadFile(strFile, AppSettings.CurrentCulture, CancellationToken.None))
               {
                  frmEdit.HelpRequested += ((o, args) => ApplicationInstance.ShowHelpTopic(null, null));
                  frmEdit.ShowDialog(this);
               }
            }
            catch (IOException ex)
            {
               MessageBox.Show(ex.Message, "View/Edit Demographics File", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
         });

         // Rebuilds the variables from the data file and then rebuilds the task list. If variables
         // already exist, the user must confirm the replacement first. Any exception from either
         // step produces one generic message, and the cursor and status message are restored
         // afterwards either way.
         viewVariableInfo.BuildVariableTable += ((o, args) =>
         {
            if (_project.VariableInfo.VariableCount > 0)
            {
               // Answering No leaves the existing variables, categories and dependencies
               // untouched.
               if (MessageBox.Show("There are variables currently defined in the project.  This will replace existing variables, categories, and dependencies.  Do you want to continue?", "Replace list?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
               {
                  return;
               }
            }

            _status.SetMessage("Reading variable information from data file, please wait...");
            Cursor = Cursors.WaitCursor;
            try
            {
               _project.VariableInfo.BuildVariableTable(_project.DataInfo.GetDataFile(), AppSettings.CurrentCulture);
               _project.TaskListInfo.BuildTaskList();
            }
            catch
            {
               MessageBox.Show("The variable table could not be built from the data file.  Please make sure the file exists and is not open in another application.", "Variables", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            Cursor = Cursors.Default;
            _status.RestoreDefaultMessage();
         });

         viewCounts.SaveResultsClicked += FileSaveCounts_Click;

         // The list reports the selected dependent variable index, with -1 meaning no selection.
         // In that case the settings view is initialized with a null model.
         viewModelList.SelectionChanged += ((int var) =>
         {
            if (var != -1)
            {
               // GetModel receives false as its third argument here, as it does in the import and
               // copy-settings paths. The estimation paths pass true.
               viewModelSettings.Initialize(_project.ModelManager.GetModel(var, _project.VariableInfo, false), _project.VariableInfo, _project.CovariateInfoProvider, AppSettings);
            }
            else
            {
               viewModelSettings.Initialize(null, _project.VariableInfo, _project.CovariateInfoProvider, AppSettings);
            }
         });

         viewModelList.ImportModelsClicked += EditImportModels_Click;

         // Shows the build preview for the given model. The form is shown only if its Initialize
         // call returns true.
         viewModelSettings.BuildPreview += (model =>
         {
            BuildPreviewForm frm = new BuildPreviewForm();
            AppSettings.FormStateManager.Attach(frm);
            if (frm.Initialize(SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.LicenseManager, model, _project.DataInfo, _project.VariableInfo, _project.DemographicData, _project.TaskListInfo, _project.RespondentFilterInfo, _project.RespondentWeightInfo))
            {
               frm.ShowDialog(this);
            }
         });

         // Asks for a CSV target, defaulting to the name "Design" with an overwrite prompt. It
         // then writes the build for the model with BuildExport.Export. Cancelling the dialog
         // exports nothing.
         viewModelSettings.ExportBuild += (model =>
         {
            SaveFileDialog sfdCSV = new SaveFileDialog {Filter = "Comma-separated values (*.csv)|*.csv", DefaultExt = ".csv", OverwritePrompt = true, FileName = "Design"};
            if (sfdCSV.ShowDialog(this) == DialogResult.OK)
            {
               Cursor = Cursors.WaitCursor;
               BuildExport.Export(SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.LicenseManager, sfdCSV.FileName, _project.DataInfo, _project.DemographicData, _project.TaskListInfo, _project.RespondentFilterInfo, _project.RespondentWeightInfo, _project.VariableInfo, model, AppSettings);
               Cursor = Cursors.Default;
            }
         });

         viewEstimation.LogitEstimationItemClicked += Estimation_LogitEstimationItemClicked;
         viewEstimation.HBEstimationItemClicked += Estimation_HBEstimationItemClicked;

         // Returns an HTML page for a stored utility run archive. The page holds the model's
         // settings report, a utilities table, and any filters, estimation report and log files
         // the archive contains. Any exception in the block, including a missing archive entry,
         // yields the fixed fallback page instead.
         viewUtilityManager.ViewSettings += (strArchive =>
         {
            try
            {
               using (BRASATECArchive archive = _project.UtilityManager.OpenArchive(strArchive))
               {
                  // The settings entry is deserialized into a Model. The project ID entry supplies
                  // the project, generator and creation values passed to the report header.
                  string strSettings = archive.ExtractFile(_project.UtilityManager.DefaultSettingsFile);
                  UtilityArchiveInfo info = UtilityArchiveInfo.FromString(archive.ExtractFile(_project.UtilityManager.DefaultProjectIDFile));
                  Model model = XmlSerializer<Model>.ReadFromString(strSettings, "");

                  StringBuilder sb = new StringBuilder();
                  sb.AppendLine("<html>");
                  sb.AppendLine("<head>");
                  sb.AppendLine("<style type=\"text/css\">");
                  sb.AppendLine("   body {font-family:arial; font-size:10pt;}");
                  sb.AppendLine("   h1 {font-size:12pt; margin-bottom:3px;}");
                  sb.AppendLine("   p.subtitle {margin-left:10px; margin-top:0px;}");
                  sb.AppendLine("   pre.subtitle {margin-left:10px; margin-top:0px;}");
                  sb.AppendLine("   table {margin-left:10px; margin-top:0px;border-collapse: collapse;}");
                  sb.AppendLine("   th,td {font-size:10pt;vertical-align:text-top;padding:3px;}");
                  sb.AppendLine("   table,th,td {border: 1px solid black;}");
                  sb.AppendLine("</style>");
                  sb.AppendLine("</head>");
                  sb.AppendLine("<body>");

                  sb.Append(model.HtmlReport(false, info.Project, strArchive, info.Generator, info.Created, _project.VariableInfo));

                  // For the "Logit" generator the archive's default utilities file is read under
                  // the heading Utilities. For any other generator, meanbeta.csv is read under the
                  // heading Average Utilities.
                  sb.AppendLine(info.Generator == "Logit" ? "<h1>Utilities</h1>" : "<h1>Average Utilities</h1>");
                  sb.AppendLine("<table><tr><th>Variable</th><th>Value</th></tr>");
                  // The utilities entry is extracted to a new temporary file, which
                  // NumericCsvFileReader then opens by path.
                  string strTemp = Path.GetTempFileName();
                  archive.ExtractFile(info.Generator == "Logit" ? _project.UtilityManager.DefaultUtilitiesFile : "meanbeta.csv", strTemp, null);
                  using (NumericCsvFileReader reader = new NumericCsvFileReader(strTemp, CultureInfo.InvariantCulture))
                  {
                     string[] astrLabels = reader.ColumnLabels;
                     // Only the first data record is read, with one value per column label. A
                     // missing value, or one that does not parse under the invariant culture,
                     // shows "??". For example, label "Price" with value "1.23456" renders 1.235,
                     // and with value "abc" it renders ??.
                     string[] astrValues = reader.ReadRecord();
                     for (int i = 0; i < astrLabels.Length; i++)
                     {
                        try
                        {
                           sb.AppendLine("<tr><td>{0}</td><td style='text-align:right'>{1}</td></tr>", astrLabels[i], Convert.ToDouble(astrValues[i], CultureInfo.InvariantCulture).ToString("F3"));
                        }
                        catch
                        {
                           sb.AppendLine("<tr><td>{0}</td><td style='text-align:right'>??</td></tr>", astrLabels[i]);
                        }
                     }
                     sb.AppendLine("</table>");

                     // The filters, report and log sections are added only when the archive lists
                     // the matching entry. Their absence is not an error.
                     if (archive.FileList.Contains("filters.txt"))
                     {
                        sb.AppendLine(info.Generator == "Logit" ? "<h1>Filters & Weights</h1>" : "<h1>Filters</h1>");
                        sb.AppendLine("<p class=\"subtitle\">");
                        string strFilters = archive.ExtractFile("filters.txt");
                        // Windows and Unix line endings both become <br> so the filter text keeps
                        // its lines inside the paragraph. The CRLF replacement runs first, so a
                        // CRLF does not yield two breaks.
                        sb.AppendLine(strFilters.Replace("\r\n", "<br>").Replace("\n", "<br>"));
                        sb.AppendLine("</p>");
                     }

                     if (archive.FileList.Contains("report.txt"))
                     {
                        sb.AppendLine("<h1>Estimation Report</h1>");
                        sb.AppendLine("<pre class=\"subtitle\">");
                        string strReport = archive.ExtractFile("report.txt");
                        sb.AppendLine(strReport);
                        sb.AppendLine("</pre>");
                     }

                     if (archive.FileList.Contains("log.txt"))
                     {
                        sb.AppendLine("<h1>Log</h1>");
                        sb.AppendLine("<pre class=\"subtitle\">");
                        string strLog = archive.ExtractFile("log.txt");
                        strLog = strLog.Replace("\r", "");
                        string[] astrLines = strLog.Split('\n');
                        if (astrLines.Length <= 30)
                        {
                           foreach (string strLine in astrLines)
                           {
                              sb.AppendLine(strLine);
                           }
                        }
                        else
                        {
                           for (int i = 0; i < 20; i++)
                           {
                              sb.AppendLine(astrLines[i]);
                           }

                           sb.AppendLine(".");
                           sb.AppendLine(".");
                           sb.AppendLine(".");
                           for (int i = astrLines.Length - 6; i < astrLines.Length; i++)
                           {
                              sb.AppendLine(astrLines[i]);
                           }
                        }

                        sb.AppendLine("</pre>");
                     }

                     sb.AppendLine("</body>");
                     sb.AppendLine("</html>");

                     return sb.ToString();
                  }
               }
            }
            catch
            {
               return "<html><body><p style='font-family:arial'>The settings could not be displayed.  The utility run may have been deleted or corrupted.</p></body></html>";
            }
         });

         viewSimulator.SaveResultsClicked += FileSaveSimulations_Click;

         // merge in the simulator toolstrip
         ToolStripManager.Merge(toolsSimulatorExtras, viewSimulator.ToolBar);
         // The merge has moved the separator, the Netted Variables button and the Excel simulator
         // button into the simulator view's toolbar, so the source strip is kept hidden.
         toolsSimulatorExtras.Visible = false;
      }

      /// <summary>
      /// False when no project is loaded.
      /// </summary>
      internal bool IsDirty => _project?.IsDirty ?? false;

      /// <summary>
      /// Saves only when the project is dirty, through the same path as the Save menu item. A clean
      /// or absent project is left alone.
      /// </summary>
      internal void SaveProjectSilently()
      {
         if (IsDirty)
         {
            try
            {
               FileSave_Click(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
               MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
         }
      }

      /// <summary>
      /// Null when no project is loaded.
      /// </summary>
      public override string ProjectFileName => _project?.GetProjectFileName();

      /// <summary>
      /// The project itself raises the dirty events. This is null while no project is loaded.
      /// </summary>
      public override ISupportDirtyEvents DirtyEvents => _project;

      /// <summary>
      /// Derives the project file name from the wizard's data file. The wizard must be a
      /// CsvProjectWizard, or the cast throws InvalidCastException.
      /// </summary>
      public override string GetProjectFileName(IWinFormsProjectWizard wizard)
      {
         return MBCProject.CreateProjectFileName(((CsvProjectWizard)wizard).DataFile);
      }

      /// <summary>
      /// Closes any current project first, which may save it and may be cancelled, then creates a
      /// project from the wizard's data and demographics files. Returns false on cancel, and also
      /// on any failure after showing it. A null result from MBCProject.Create is turned into an
      /// exception so it reaches the same message box.
      /// </summary>
      public override bool CreateProject(IWinFormsProjectWizard wizard, IAdvancedStatus status, IUserInteraction userInteraction)
      {
         try
         {
            CsvProjectWizard specificwizard = (CsvProjectWizard)wizard;

            string strMbcDataFileName = specificwizard.DataFile;
            string strDemographicsFileName = specificwizard.DemographicsFile;

            // A cancelled close leaves the old project loaded and creates nothing.
            if ((_project != null))
            {
               if (Close(userInteraction) == DialogResult.Cancel)
               {
                  return false;
               }
            }

            IMBCProject project = MBCProject.Create(strMbcDataFileName, strDemographicsFileName, status, userInteraction, AppSettings);
            if ((project == null))
            {
               throw new Exception("No further information is available.");
            }

            // _status is assigned before InitializeProject because ConnectUI writes to it.
            // _eventOccurred is then raised so the error checker treats the new project as
            // changed.
            _status = status;
            InitializeProject(project);
            _eventOccurred = true;
         }
         catch (Exception e)
         {
            MessageBox.Show(string.Concat("The project could not be created.  Please make sure your project and data files are valid.", "\n" + e.Message), "Cannot create project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return false;
         }

         return true;
      }

      /// <summary>
      /// Follows the same sequence as CreateProject but loads an existing project file. On failure,
      /// the message names that file.
      /// </summary>
      public override bool OpenProject(string projectFileName, IAdvancedStatus status, IUserInteraction userInteraction)
      {
         try
         {
            if ((_project != null))
            {
               if (Close(userInteraction) == DialogResult.Cancel)
               {
                  return false;
               }
            }

            IMBCProject project = MBCProject.OpenProject(projectFileName, status, userInteraction, AppSettings);
            if ((project == null))
            {
               throw new Exception("No further information is available.");
            }

            _status = status;
            InitializeProject(project);
            _eventOccurred = true;
         }
         catch (Exception e)
         {
            MessageBox.Show(string.Format("The project '{0}' could not be opened.  Please make sure your project and data files are valid.\n{1}", projectFileName, e.Message), "Cannot open project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return false;
         }

         return true;
      }

      /// <summary>
      /// Returns OK with nothing to do when no project is loaded. While any estimation run is
      /// active it refuses with Cancel; otherwise it saves through userInteraction. A null result
      /// from Save means the user cancelled, so the project stays open. Any other result goes on to
      /// DisconnectUI and drops the project.
      /// </summary>
      public override DialogResult Close(IUserInteraction userInteraction)
      {
         if (_project == null)
         {
            return DialogResult.OK;
         }

         try
         {
            if (viewEstimation.NumEstimatingRuns > 0)
            {
               MessageBox.Show("Please cancel any estimating runs before closing the project.", "Estimation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
               return DialogResult.Cancel;
            }

            bool? ret = _project.Save(userInteraction);
            if (ret == null)
            {
               return DialogResult.Cancel;
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return DialogResult.Cancel;
         }

         DisconnectUI();
         _project = null;
         return DialogResult.OK;
      }

      /// <summary>
      /// Swaps in a new project: the old project's UI hooks are removed first. A null project
      /// leaves the control disabled with no project, and ConnectUI runs only for a non-null one.
      /// </summary>
      private void InitializeProject(IMBCProject project)
      {
         if (_project != null)
         {
            DisconnectUI();
         }

         _project = null;
         Enabled = project != null;

         if (project == null)
         {
            return;
         }

         _project = project;

         ConnectUI();
      }

      /// <summary>
      /// Binds every sub-view to the current project. InitializingUI stays true while the views
      /// initialize. The dirty state recorded beforehand is restored afterwards, so initializing
      /// the views does not by itself change whether the project counts as modified. Requires
      /// ParentForm to be set, because the project menu is merged into its main menu.
      /// </summary>
      private void ConnectUI()
      {
         if (DesignMode)
         {
            return;
         }

         bool bWasDirty = _project.IsDirty;

         _project.InitializingUI = true;
         _status.SetMessage("Loading project, please wait...");
         _status.SetShowErrors(ErrorDisplayStatus.StartTrapping);
         _project.DirtyChanged += Project_DirtyChanged;

         // A change to either watched file only raises _eventOccurred, so the next error check
         // runs again.
         _monitorProjectFiles.WatchFile(_project.DataInfo.GetDataFile(), delegate { _eventOccurred = true; });
         _monitorProjectFiles.WatchFile(_project.DemographicData.DemographicsFile, delegate { _eventOccurred = true; });

         // Inserts the project's File and Edit entries into the host menu at their MergeIndex
         // positions. DisconnectUI reverts this merge.
         ToolStripManager.Merge(menuProject, ParentForm.MainMenuStrip);

         richTextBoxNotes.Rtf = _project.GetNotes();

         viewDataFile.Initialize(_project.DataInfo, _project.GetProjectPath());

         viewDemographicFile.Initialize(new DemographicDataToFileInfoAdapter(_project.DemographicData), _project.GetProjectPath());

         viewVariableInfo.Initialize(_project.VariableInfo, AppSettings.CurrentCulture);

         viewFilterWeights.Initialize(_project);

         viewCounts.Initialize(_project.CountsSettingsInfo, _project.VariableInfo);

         viewModelList.Initialize(_project.VariableInfo, true);

         viewEstimation.Initialize(_project.VariableInfo);

         viewUtilityManager.Initialize(_project.UtilityManager, AppSettings.CurrentCulture);

         viewSimulator.Initialize(_project.ScenarioManager, AppSettings.CurrentCulture);

         _project.InitializingUI = false;

         // Puts back exactly the dirty state seen before the views were initialized.
         if (bWasDirty)
         {
            _project.SetDirty();
         }
         else
         {
            _project.ClearDirty();
         }

         _status.RestoreDefaultMessage();

         // Called directly so errors are checked at once instead of waiting for the first 5000 ms
         // tick.
         ErrorCheck_Tick(this, EventArgs.Empty);
         timerErrorCheck.Enabled = true;

         Enabled = true;
      }

      /// <summary>
      /// Reverses ConnectUI. It stops the error timer, unmerges the menu, stops file watching, and
      /// clears the error list, the notes and the counts results before disabling the control.
      /// </summary>
      private void DisconnectUI()
      {
         _status.SetMessage("Closing project, please wait...");
         timerErrorCheck.Enabled = false;
         ToolStripManager.RevertMerge(ParentForm.MainMenuStrip, menuProject);
         tabStripMain.SelectedItem = tabHome;

         _monitorProjectFiles.UnwatchAll();

         listViewCheckList.Items.Clear();
         richTextBoxNotes.Clear();
         tabStripMain.SelectedItem = tabHome;
         viewCounts.Clear();

         _status.RestoreDefaultMessage();
         _status.SetShowErrors(ErrorDisplayStatus.StartTrapping);

         Enabled = false;
      }

      /// <summary>
      /// Replaces the error list while keeping the previously selected row, by index, if that index
      /// still exists. For example, row 3 is selected again when the new list has at least 4 rows.
      /// </summary>
      private void UpdateErrorList(IEnumerable<ErrorQueryResult> colProjectErrors)
      {
         int iIndex = -1;
         // When nothing is selected, iIndex stays at -1 and no row is reselected.
         if (listViewCheckList.SelectedIndices != null && listViewCheckList.SelectedIndices.Count > 0)
         {
            iIndex = listViewCheckList.SelectedIndices[0];
         }

         listViewCheckList.ErrorList = colProjectErrors;

         if (iIndex > -1 && iIndex < listViewCheckList.Items.Count)
         {
            listViewCheckList.Items[iIndex].Selected = true;
         }
      }

      /// <summary>
      /// Disables the variables view while a counts run or any estimation run is in progress. The
      /// Save Counts and Save Simulations items follow their views' own flags, and the separator
      /// above them is shown when either item is.
      /// </summary>
      private void Application_Idle(object sender, EventArgs e)
      {
         viewVariableInfo.Enabled = !_isCountsRunning && viewEstimation.NumEstimatingRuns == 0;

         if (viewSimulator == null || viewCounts == null)
         {
            return;
         }

         menuItemFileSaveCounts.Visible = viewCounts.ShowSaveResultsMenu;
         menuItemFileSaveSimulations.Visible = viewSimulator.ShowSaveResultsMenu;
         toolStripSeparatorSaveResults.Visible = (menuItemFileSaveSimulations.Visible || menuItemFileSaveCounts.Visible);
      }

      /// <summary>
      /// Any dirty-state change marks the project for another error check.
      /// </summary>
      private void Project_DirtyChanged(object sender, DirtyEventArgs e)
      {
         _eventOccurred = true;
      }

      /// <summary>
      /// Saves with a null interaction object and marks the project for another error check.
      /// Failures are shown in a message box rather than thrown.
      /// </summary>
      private void FileSave_Click(object sender, EventArgs e)
      {
         try
         {
            _project.Save(null);
            _eventOccurred = true;
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, "Saving Project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Saves under a name the user chooses, starting in the project folder. Cancelling the dialog
      /// saves nothing.
      /// </summary>
      private void FileSaveAs_Click(object sender, EventArgs e)
      {
         try
         {
            SaveFileDialog dlgSave = new SaveFileDialog
            {
               Filter = "MBC Project (*.mbc)|*.mbc||",
               AddExtension = true,
               DefaultExt = ".mbc",
               InitialDirectory = _project.GetProjectPath(),
               RestoreDirectory = true,
               Title = "Save As"
            };
            if (dlgSave.ShowDialog(this) == DialogResult.OK)
            {
               _project.SaveAs(dlgSave.FileName);
               _eventOccurred = true;
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, "Saving Project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Closes with a SimpleInterfaceRequest handling any prompts. The returned DialogResult is
      /// ignored, so a cancelled close simply leaves the project open.
      /// </summary>
      private void FileClose_Click(object sender, EventArgs e)
      {
         Close(new SimpleInterfaceRequest());
      }

      /// <summary>
      /// Saves counts results relative to the project folder. Any exception becomes one generic
      /// message.
      /// </summary>
      private void FileSaveCounts_Click(object sender, EventArgs e)
      {
         try
         {
            viewCounts.SaveResults(_project.GetProjectPath());
         }
         catch (Exception)
         {
            MessageBox.Show("The counts results could not be saved.  If the file already exists, please make sure it is not open in another application.", "Save Results", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Same as FileSaveCounts_Click, for the simulator view's results.
      /// </summary>
      private void FileSaveSimulations_Click(object sender, EventArgs e)
      {
         try
         {
            viewSimulator.SaveResults(_project.GetProjectPath());
         }
         catch (Exception)
         {
            MessageBox.Show("The simulation results could not be saved.  If the file already exists, please make sure it is not open in another application.", "Save Results", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Opens the project's main data file in the CSV editor.
      /// </summary>
      private void EditViewDataFile_Click(object sender, EventArgs e)
      {
         ViewDataFile(_project.DataInfo.GetDataFile());
      }

      /// <summary>
      /// Imports model specifications from a file chosen in a dialog. Each specification is a tuple
      /// of dependent variable, independent variable, coding code and category mask. For each
      /// dependent variable in the file, all existing variable specs of its model are replaced. Any
      /// exception stops the import with a message, and models changed before the failure keep
      /// their changes.
      /// </summary>
      private void EditImportModels_Click(object sender, EventArgs e)
      {
         try
         {
            ImportModelSpecificationsForm form = new ImportModelSpecificationsForm();
            form.HelpRequested += delegate(object s, HelpEventArgs helpargs) { ApplicationInstance.ShowHelpTopic("Importing-Model-Specifications", this); };
            if (form.ShowDialog(this) == DialogResult.OK)
            {
               ModelSpecificationFile file = ModelSpecificationFile.OpenFile(form.ImportFile, AppSettings.CurrentCulture);
               // A file with no specifications aborts the import before any model is touched.
               if (file.Specifications == null || file.Specifications.Length == 0)
               {
                  throw new Exception("The file does not contain any model specifications.");
               }

               bool bDirty = false;
               // Grouping by Item1, the dependent variable index, lets each model be cleared once
               // and then receive all of its specs. Groups whose index is not a dependent variable
               // are skipped.
               foreach (var group in from t in file.Specifications
                                     group t by t.Item1
                                     into g
                                     select g)
               {
                  int iDepVar = group.Key;
                  if (_project.VariableInfo.DependentVariables.Contains(iDepVar))
                  {
                     IModel model = _project.ModelManager.GetModel(iDepVar, _project.VariableInfo, false);
                     // bDirty collects whether any removal reported a change. The while loop
                     // removes spec 0 until none remain.
                     bDirty |= model.RemoveEmptyVariableSpecs();
                     while (model.NumVariableSpecs > 0)
                     {
                        bDirty |= model.RemoveVariableSpec(0);
                     }

                     foreach (Tuple<int, int, int, bool[]> t in group)
                     {
                        int iVar = t.Item2;
                        AttributeCodingMethod coding = AttributeCodingMethod.PartWorth;
                        // Coding codes: 2 is log-linear, 3 is continuous and 4 is linear. Any
                        // other code, such as 1, keeps part-worth.
                        switch (t.Item3)
                        {
                           case 2:
                              coding = AttributeCodingMethod.LogLinear;
                              break;
                           case 3:
                              coding = AttributeCodingMethod.Continuous;
                              break;
                           case 4:
                              coding = AttributeCodingMethod.Linear;
                              break;
                        }

                        // A continuous independent variable is forced to continuous coding unless
                        // linear (4) was requested. For example, code 1 on such a variable becomes
                        // Continuous.
                        if (t.Item3 != 4 && _project.VariableInfo.GetVariableType(iVar) == MbcVariableType.IndependentContinuous)
                        {
                           coding = AttributeCodingMethod.Continuous;
                        }

                        List<int> arrCategories = new List<int>();

                        // count non-offstate categories
                        int iCatCount = _project.VariableInfo.GetVariableCategoryCount(iDepVar);
                        // bHasOffState ends true if any category of the dependent variable is an
                        // offstate.
                        bool bHasOffState = false;
                        for (int i = 0; i < iCatCount; i++)
                        {
                           bHasOffState |= _project.VariableInfo.GetVariableCategoryOffstate(iDepVar, i);
                        }

                        // A non-empty mask must match the dependent variable's category count,
                        // reduced by one when an offstate exists. For example, 4 categories with
                        // an offstate need 3 flags. The error message shows the dependent variable
                        // one-based.
                        if (t.Item4.Length != 0)
                        {
                           int iCatCountWithoutOffstates = iCatCount;
                           if (bHasOffState)
                           {
                              iCatCountWithoutOffstates--;
                           }

                           if (t.Item4.Length != iCatCountWithoutOffstates)
                           {
                              throw new Exception(string.Format("The file contains a line for dependent variable {0} which does not have the correct number of category columns.", iDepVar + 1));
                           }

                           // iNonOffstates walks the mask while i walks all categories and skips
                           // offstates. With 4 categories, category 3 being the offstate, and mask
                           // {true, false, true}, categories 0 and 2 are added.
                           for (int i = 0, iNonOffstates = 0; i < iCatCount; i++)
                           {
                              if (!_project.VariableInfo.GetVariableCategoryOffstate(iDepVar, i))
                              {
                                 if (t.Item4[iNonOffstates++])
                                 {
                                    // do not add the offstate
                                    arrCategories.Add(i);
                                 }
                              }
                           }
                        }
                        else
                        {
                           // add every category for this variable
                           for (int i = 0; i < iCatCount; i++)
                           {
                              if (!_project.VariableInfo.GetVariableCategoryOffstate(iDepVar, i))
                              {
                                 // do not add the offstate
                                 arrCategories.Add(i);
                              }
                           }
                        }

                        // The category indexes passed here refer to the dependent variable's
                        // categories.
                        model.AddVariableSpec(iVar, coding, arrCategories.ToArray());
                     }
                  }
               }

               // bDirty here reflects only the removal calls above.
               if (bDirty)
               {
                  _project.SetDirty();
               }
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, "Import Category Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Copies the notes into the project as RTF whenever the notes box raises TextChangedIdle.
      /// </summary>
      private void Notes_TextChangedIdle(object sender, EventArgs e)
      {
         _project.SetNotes(richTextBoxNotes.Rtf);
      }

      /// <summary>
      /// Called by the 5000 ms timer and once from ConnectUI. The busy check prevents overlapping
      /// checks, since BackgroundWorker.RunWorkerAsync throws while the worker is already running.
      /// </summary>
      private void ErrorCheck_Tick(object sender, EventArgs e)
      {
         // kick off the worker thread (if its not busy)
         if (!workerErrorCheck.IsBusy)
         {
            workerErrorCheck.RunWorkerAsync();
         }
      }

      /// <summary>
      /// Runs on the BackgroundWorker's thread and does nothing unless something changed since the
      /// last completed check. It queries all project errors, pushes them to the list on the UI
      /// thread through Invoke, and reports them to the status bar. _eventOccurred is cleared only
      /// after all of that succeeds, so a failed check runs again on the next tick.
      /// </summary>
      private void ErrorCheck_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
      {
         try
         {
            if (!_eventOccurred || (_project == null))
            {
               return;
            }

            _status.SetShowErrors(ErrorDisplayStatus.Working);

            ErrorQueryResultList lstProjectErrors = new ErrorQueryResultList(_project.QueryErrors(null));

            Invoke((MethodInvoker)(() => UpdateErrorList(lstProjectErrors)));

            _status.SetShowErrors(ErrorDisplayStatus.Current, lstProjectErrors);

            _eventOccurred = false;
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, "Error check", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Opens an existing data file in the CSV editor. Files over 20 MB (20 × 1024 × 1024 =
      /// 20,971,520 bytes) need confirmation first. Only IOException is caught, and the status
      /// message and cursor are restored after the editor closes.
      /// </summary>
      private void ViewDataFile(string strFile)
      {
         if (File.Exists(strFile))
         {
            FileInfo fiData = new FileInfo(strFile);
            const long MAX_FILE_SIZE = 20 * 1024 * 1024;
            if (fiData.Length > MAX_FILE_SIZE)
            {
               if (MessageBox.Show("The data file exceeds 20 MB in size.  While the data editor can open the file, you may experience decreased performance versus viewing it in a word processor program.  Would you like to continue?", "Large Data File", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
               {
                  return;
               }
            }

            Cursor = Cursors.WaitCursor;
            _status.SetMessage("Loading data file, please wait...");
            try
            {
               CsvEditor frmEdit = new CsvEditor();
               AppSettings.FormStateManager.Attach(frmEdit);
               // The culture here comes from the generic settings lookup by name; the demographics
               // editor uses AppSettings.CurrentCulture instead.
               if (frmEdit.LoadFile(strFile, (CultureInfo)AppSettings.GetSetting("CurrentCulture"), CancellationToken.None))
               {
                  frmEdit.HelpRequested += ((o, args) => ApplicationInstance.ShowHelpTopic("Introduction", this));
                  frmEdit.StartPosition = FormStartPosition.CenterParent;
                  frmEdit.ShowDialog(this);
               }
            }
            catch (IOException ex)
            {
               MessageBox.Show(ex.Message, "View/Edit Data File", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            _status.RestoreDefaultMessage();
            Cursor = Cursors.Default;
         }
         else
         {
            MessageBox.Show("The data file could not be found.  Please make sure you have specified the file correctly.", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Shows a text summary of the project's data in a modal report window. strFile is used for
      /// the existence check and the window title. The summary text comes from DataInfo.GetSummary,
      /// which receives _status.
      /// </summary>
      private void SummarizeDataFile(string strFile)
      {
         if (File.Exists(strFile))
         {
            Cursor = Cursors.WaitCursor;
            _status.SetMessage("Summarizing data file, please wait...");
            try
            {
               TextReportForm frmSummary = new TextReportForm();
               AppSettings.FormStateManager.Attach(frmSummary);
               frmSummary.Title = string.Format("Summary of '{0}'", strFile);
               frmSummary.Text = _project.DataInfo.GetSummary(_status);
               frmSummary.ReportFont = (System.Drawing.Font)AppSettings.GetSetting("DataEditorFont");
               frmSummary.ShowDialog(this);
            }
            catch (IOException ex)
            {
               MessageBox.Show(ex.Message, "Summarize Data File", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            _status.RestoreDefaultMessage();
            Cursor = Cursors.Default;
         }
         else
         {
            MessageBox.Show("The data file could not be found.  Please make sure you have specified the file correctly.", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Asks before restoring default filter and weight settings. Answering No leaves them
      /// unchanged.
      /// </summary>
      private void RespFilterWeights_RestoreClicked(object sender, EventArgs e)
      {
         if (MessageBox.Show("This will restore the default weight and filter settings.  Do you want to continue?", "Restore Defaults", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
         {
            return;
         }

         viewFilterWeights.RestoreDefaults();
      }

      /// <summary>
      /// Runs the counts report selected in the counts view; viewCounts and its precision are
      /// passed to each Run call. While the run lasts, the flag keeps the variables view disabled
      /// and viewCounts itself is disabled. The finally block re-enables both and restores the
      /// status message even on failure. Report types not listed in the switch do nothing.
      /// </summary>
      private void Counts_RunCounts(object sender, EventArgs e)
      {
         try
         {
            _isCountsRunning = true;
            viewCounts.Enabled = false;

            switch (viewCounts.ReportType)
            {
               case CountsReportType.OneWayFrequencies:
                  OneWayFrequencies.Run(SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.LicenseManager, _project.DataInfo, _project.DemographicData, _project.VariableInfo, _project.TaskListInfo, _project.RespondentFilterInfo, _project.RespondentWeightInfo, viewCounts, viewCounts.Precision, AppSettings, _status);
                  break;

               case CountsReportType.EffectsIVonDV:
                  EffectsIVonDV.Run(SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.LicenseManager, _project.DataInfo, _project.DemographicData, _project.VariableInfo, _project.TaskListInfo, _project.RespondentFilterInfo, _project.RespondentWeightInfo, viewCounts.SelectedDependentVariables, _project.CountsSettingsInfo.RelationshipPThreshold, _project.CountsSettingsInfo.NonLinearityPThreshold, viewCounts, viewCounts.Precision, AppSettings, _status);
                  break;

               case CountsReportType.MostFreqCombo:
                  MostFreqCombo.Run(SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.LicenseManager, _project.DataInfo, _project.DemographicData, _project.VariableInfo, _project.TaskListInfo, _project.RespondentFilterInfo, _project.RespondentWeightInfo, _project.CountsSettingsInfo.TopCombinationsToDisplay, viewCounts, viewCounts.Precision, AppSettings, _status);
                  break;
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, "Counts", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
         finally
         {
            _isCountsRunning = false;
            viewCounts.Enabled = true;
            _status.RestoreDefaultMessage();
         }
      }

      /// <summary>
      /// Copies the logit convergence limit, step value, maximum iterations and weight flag from
      /// dependent variable dv's model to every other dependent variable's model. The source values
      /// are read once before the loop.
      /// </summary>
      private void ModelSettings_ApplyLogit(int dv)
      {
         IModel model = _project.ModelManager.GetModel(dv, _project.VariableInfo, true);
         double dblLimit = model.LogitSettings.ConvergenceLimit;
         double dblStep = model.LogitSettings.StepValue;
         int iMaxIter = model.LogitSettings.MaxIterations;
         bool useRespwts = model.LogitSettings.UseRespondentWeights;

         foreach (int iDepVar in _project.VariableInfo.DependentVariables)
         {
            if (iDepVar != dv)
            {
               IModel mod = _project.ModelManager.GetModel(iDepVar, _project.VariableInfo, false);
               mod.LogitSettings.ConvergenceLimit = dblLimit;
               mod.LogitSettings.StepValue = dblStep;
               mod.LogitSettings.MaxIterations = iMaxIter;
               mod.LogitSettings.UseRespondentWeights = useRespwts;
            }
         }
      }

      /// <summary>
      /// Copies the HB settings of dv's model, including the alpha matrix type and covariate info,
      /// to the models of all other dependent variables.
      /// </summary>
      private void ModelSettings_ApplyHB(int dv)
      {
         IModel model = _project.ModelManager.GetModel(dv, _project.VariableInfo, true);

         foreach (int iDepVar in _project.VariableInfo.DependentVariables)
         {
            if (iDepVar != dv)
            {
               IModel mod = _project.ModelManager.GetModel(iDepVar, _project.VariableInfo, false);
               mod.HBSettings.BurnInIterations = model.HBSettings.BurnInIterations;
               mod.HBSettings.SavedDraws = model.HBSettings.SavedDraws;
               mod.HBSettings.SkipDraws = model.HBSettings.SkipDraws;
               mod.HBSettings.SkipGraph = model.HBSettings.SkipGraph;
               mod.HBSettings.SkipLog = model.HBSettings.SkipLog;
               mod.HBSettings.PriorDegreesOfFreedom = model.HBSettings.PriorDegreesOfFreedom;
               mod.HBSettings.PriorVariance = model.HBSettings.PriorVariance;
               mod.HBSettings.TargetAcceptance = model.HBSettings.TargetAcceptance;
               mod.HBSettings.RandomSeed = model.HBSettings.RandomSeed;
               mod.HBSettings.AlphaMatrixInfo.Type = model.HBSettings.AlphaMatrixInfo.Type;
               mod.HBSettings.AlphaMatrixInfo.CovariateInfo = model.HBSettings.AlphaMatrixInfo.CovariateInfo;
            }
         }
      }

      /// <summary>
      /// Starts a logit estimation for dependent variable var. The model is validated first, then
      /// its build size is estimated and the run is queued on _threadPool with that size. Failures
      /// before queuing and failures inside the queued run are handled the same way. Each is mapped
      /// to a plainer memory message where it applies, logged, shown on the control's thread and
      /// passed to progress.Abort.
      /// </summary>
      private void Estimation_LogitEstimationItemClicked(int var, ILogitProgress progress)
      {
         try
         {
            IModel model;
            string[] arrProblems = null;
            if (!_project.ModelManager.IsModelValid(var, _project.VariableInfo, ref arrProblems))
            {
               // Only the first problem is reported, even when several are found.
               throw new Exception(arrProblems[0]);
            }

            using (TraceTimer timer = new TraceTimer("Estimate build size", false))
            {
               model = _project.ModelManager.GetModel(var, _project.VariableInfo, true);

               EstimateBuildSizeResult sizeResult = Build.EstimateBuildSize(SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.LicenseManager, _project.DataInfo, _project.DemographicData, _project.TaskListInfo, _project.RespondentFilterInfo, _project.RespondentWeightInfo, model.HBSettings.AlphaMatrixInfo, _project.VariableInfo, model);

               timer.Finish();

               // The estimated build size goes with the work item into the pool's queue.
               _threadPool.QueueWork(sizeResult.BuildSize, () =>
                 {
                    try
                    {
                       EventLogger.WriteEntry(string.Format("Beginning estimation of {0} (Logit)", _project.VariableInfo.GetVariableLabel(model.DependentVariable)));
                       // A run cancelled while waiting in the queue skips estimation, but the
                       // finished entry is still logged.
                       if (!progress.CheckForCancel())
                       {
                          // The model is fetched again here, inside the queued work.
                          LogitModelEstimation.Estimate(SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.LicenseManager, _project.ModelManager.GetModel(var, _project.VariableInfo, true), _project, _project.UtilityManager, progress);
                       }

                       EventLogger.WriteEntry(string.Format("Finished estimation of {0} (Logit)", _project.VariableInfo.GetVariableLabel(model.DependentVariable)));
                    }
                    catch (Exception e)
                    {
                       string strMessage = e.Message;

                       // An ArgumentOutOfRangeException whose parameter is "capacity", and the
                       // paging-file message, are both treated as memory shortages and replaced
                       // with messages for the user.
                       if (e is ArgumentOutOfRangeException && ((ArgumentOutOfRangeException)e).ParamName == "capacity")
                       {
                          strMessage = "The memory requirements for this model exceed the system capabilities.";
                       }

                       if (strMessage.StartsWith("The paging file is too small for this operation to complete"))
                       {
                          strMessage = "The system could not allocate enough memory to run this model at this time.  Please try again later.";
                       }

                       EventLogger.WriteEntry(string.Format("Error estimating {0} (Logit): {1}", _project.VariableInfo.GetVariableLabel(model.DependentVariable), strMessage));
                       // Invoke marshals the message box to the thread that owns this control.
                       Invoke((MethodInvoker)(() => MessageBox.Show(this, strMessage, "Estimation error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
                       progress.Abort(strMessage);
                    }
                 });
            }
         }
         catch (Exception e)
         {
            string strMessage = e.Message;

            if (e is ArgumentOutOfRangeException && ((ArgumentOutOfRangeException)e).ParamName == "capacity")
            {
               strMessage = "The memory requirements for this model exceed the system capabilities.";
            }

            if (strMessage.StartsWith("The paging file is too small for this operation to complete"))
            {
               strMessage = "The system could not allocate enough memory to run this model at this time.  Please try again later.";
            }

            // The label uses var because model may not have been assigned when the failure
            // happened.
            EventLogger.WriteEntry(string.Format("Error estimating {0} (Logit): {1}", _project.VariableInfo.GetVariableLabel(var), strMessage));
            Invoke((MethodInvoker)(() => MessageBox.Show(this, strMessage, "Estimation error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
            progress.Abort(strMessage);
         }
      }

      /// <summary>
      /// Follows the logit flow, but runs HB estimation. It also checks that at least one
      /// respondent is built. The queue size adds per-respondent working storage and saved draws to
      /// the build size.
      /// </summary>
      private void Estimation_HBEstimationItemClicked(int var, IHBProgress progress)
      {
         try
         {
            IModel model;
            string[] arrProblems = null;
            if (!_project.ModelManager.IsModelValid(var, _project.VariableInfo, ref arrProblems))
            {
               throw new Exception(arrProblems[0]);
            }

            using (TraceTimer timer = new TraceTimer("Estimate build size", false))
            {
               model = _project.ModelManager.GetModel(var, _project.VariableInfo, true);

               EstimateBuildSizeResult sizeResult = Build.EstimateBuildSize(SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.LicenseManager, _project.DataInfo, _project.DemographicData, _project.TaskListInfo, _project.RespondentFilterInfo, _project.RespondentWeightInfo, model.HBSettings.AlphaMatrixInfo, _project.VariableInfo, model);

               // Zero built respondents stops the run before anything is queued.
               if (sizeResult.BuiltRespondentCount == 0)
               {
                  throw new Exception("No respondents were included.  Please check the data file and respondent filters.");
               }

               // Per-respondent working size: respondents × (coded covariates × 8 + variables × 8
               // + 8). With 1,000 respondents, 2 coded covariates and 10 variables, this is 1,000
               // × (16 + 80 + 8) = 104,000. Casting the first factor to long makes the products
               // use 64-bit arithmetic, so large studies do not overflow int.
               long loc = (long)sizeResult.BuiltRespondentCount*(model.HBSettings.AlphaMatrixInfo.NumCodedCovariates*8 + sizeResult.VariableCount*8 + 8);

               // Saved-draw size: respondents × saved draws × (variables × 8 + 8). For example,
               // 1,000 respondents, 500 draws and 10 variables give 1,000 × 500 × 88 = 44,000,000.
               long lSaved = (long)sizeResult.BuiltRespondentCount*model.HBSettings.SavedDraws*(sizeResult.VariableCount*8 + 8);

               timer.Finish();

               // The queued weight is the build size plus both extras above.
               _threadPool.QueueWork(sizeResult.BuildSize + loc + lSaved, () =>
               {
                  try
                  {
                     EventLogger.WriteEntry(string.Format("Beginning estimation of {0} (HB)", _project.VariableInfo.GetVariableLabel(model.DependentVariable)));
                     if (!progress.CheckForCancel())
                     {
                        // Unlike the logit path, this uses the model captured before queuing.
                        HBModelEstimation.Estimate(SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.LicenseManager, model, _project, _project.UtilityManager, AppSettings, progress);
                     }

                     EventLogger.WriteEntry(string.Format("Finished estimation of {0} (HB)", _project.VariableInfo.GetVariableLabel(model.DependentVariable)));
                  }
                  catch (Exception e)
                  {
                     string strMessage = e.Message;

                     if (e is ArgumentOutOfRangeException && ((ArgumentOutOfRangeException)e).ParamName == "capacity")
                     {
                        strMessage = "The memory requirements for this model exceed the system capabilities.";
                     }

                     if (strMessage.StartsWith("The paging file is too small for this operation to complete"))
                     {
                        strMessage = "The system could not allocate enough memory to run this model at this time.  Please try again later.";
                     }

                     EventLogger.WriteEntry(string.Format("Error estimating {0} (HB): {1}", _project.VariableInfo.GetVariableLabel(model.DependentVariable), strMessage));
                     Invoke((MethodInvoker)(() => MessageBox.Show(this, strMessage, "Estimation error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
                     progress.Abort(strMessage);
                  }
               });
            }
         }
         catch (Exception e)
         {
            string strMessage = e.Message;

            if (e is ArgumentOutOfRangeException && ((ArgumentOutOfRangeException)e).ParamName == "capacity")
            {
               strMessage = "The memory requirements for this model exceed the system capabilities.";
            }

            if (strMessage.StartsWith("The paging file is too small for this operation to complete"))
            {
               strMessage = "The system could not allocate enough memory to run this model at this time.  Please try again later.";
            }

            EventLogger.WriteEntry(string.Format("Error estimating {0} (HB): {1}", _project.VariableInfo.GetVariableLabel(var), strMessage));
            Invoke((MethodInvoker)(() => MessageBox.Show(this, strMessage, "Estimation error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
            progress.Abort(strMessage);
         }
      }

      /// <summary>
      /// Creates a blank choice-probability scenario with a suggested label, and its option is
      /// constructed with the project's variable count. It is added only if the scenario form
      /// returns OK.
      /// </summary>
      private void Simulator_AddScenario()
      {
         IScenarioManager mgr = _project.ScenarioManager;
         MBCScenario scenario = new MBCScenario {Label = mgr.SuggestLabel(""), Option = new ScenarioOption(_project.VariableInfo.VariableCount)};
         scenario.Settings.Type = SimulatorType.ChoiceProbability;

         ScenarioForm frm = new ScenarioForm();
         AppSettings.FormStateManager.Attach(frm);
         frm.HelpRequested += Scenario_HelpRequested;
         frm.SensitivityHelpRequested += Scenario_SensitivityHelpRequested;
         frm.Initialize(true, scenario, _project.ScenarioManager, _project.VariableInfo, _project.NettedVariableManager, _project.DemographicData, _project.UtilityManager, AppSettings);

         if (frm.ShowDialog(this) == DialogResult.OK)
         {
            _project.ScenarioManager.AddScenario(scenario);
         }
      }

      /// <summary>
      /// Clones an existing scenario and gives the copy a suggested label based on the old one. The
      /// copy is added only when the form returns OK.
      /// </summary>
      private void Simulator_DuplicateScenario(string strLabel)
      {
         MBCScenario scenario = _project.ScenarioManager.GetScenario(strLabel).Clone();
         scenario.Label = _project.ScenarioManager.SuggestLabel(scenario.Label);

         ScenarioForm frm = new ScenarioForm();
         AppSettings.FormStateManager.Attach(frm);
         frm.HelpRequested += Scenario_HelpRequested;
         frm.SensitivityHelpRequested += Scenario_SensitivityHelpRequested;
         frm.Initialize(true, scenario, _project.ScenarioManager, _project.VariableInfo, _project.NettedVariableManager, _project.DemographicData, _project.UtilityManager, AppSettings);

         if (frm.ShowDialog(this) == DialogResult.OK)
         {
            _project.ScenarioManager.AddScenario(scenario);
         }
      }

      /// <summary>
      /// Edits a clone, so cancelling leaves the stored scenario untouched. Initialize receives
      /// false here, where add and duplicate pass true.
      /// </summary>
      private void Simulator_EditScenario(string strLabel)
      {
         MBCScenario scenario = _project.ScenarioManager.GetScenario(strLabel).Clone();

         ScenarioForm frm = new ScenarioForm();
         AppSettings.FormStateManager.Attach(frm);
         frm.HelpRequested += Scenario_HelpRequested;
         frm.SensitivityHelpRequested += Scenario_SensitivityHelpRequested;
         frm.Initialize(false, scenario, _project.ScenarioManager, _project.VariableInfo, _project.NettedVariableManager, _project.DemographicData, _project.UtilityManager, AppSettings);

         if (frm.ShowDialog(this) == DialogResult.OK)
         {
            // Comparing the edited clone with the stored scenario means an OK with no changes does
            // not call SetScenario.
            if (!scenario.Equals(_project.ScenarioManager.GetScenario(strLabel)))
            {
               _project.ScenarioManager.SetScenario(strLabel, scenario);
            }
         }
      }

      /// <summary>
      /// One confirmation covers every label, and each is then removed in turn.
      /// </summary>
      private void Simulator_RemoveScenario(params string[] astrLabels)
      {
         if (MessageBox.Show("Are you sure you want to remove the selected scenario(s)?", "Remove", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
         {
            foreach (string strLabel in astrLabels)
            {
               _project.ScenarioManager.RemoveScenario(strLabel);
            }
         }
      }

      /// <summary>
      /// Simulates the named scenarios in order into one report grid. A null label list returns at
      /// once without touching the grid. A failing scenario shows its error, and the loop continues
      /// with the next one. FinishedWriting is called only if at least one scenario succeeded and
      /// the status reports no cancel. The result is true in every case.
      /// </summary>
      private async Task<bool> Simulator_SimulateScenarioAsync(IEnumerable<string> scenariolabels, IReportGrid reportgrid, int precision)
      {
         if (scenariolabels != null)
         {
            reportgrid.BeginWriting(false, "");
            bool bSomethingWritten = false;
            foreach (string strLabel in scenariolabels)
            {
               MBCScenario scenario = _project.ScenarioManager.GetScenario(strLabel);
               try
               {
                  // A simulator is created per scenario from that scenario's simulator type.
                  await SimulatorFactory.Create(scenario.Settings.Type, AppSettings.CurrentCulture).SimulateAsync(SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>.Instance.LicenseManager, scenario, _project.VariableInfo, _project.NettedVariableManager, _project.DataInfo, _project.DemographicData, _project.TaskListInfo, _project.UtilityManager, reportgrid, precision, _status);

                  bSomethingWritten = true;
               }
               catch (Exception e)
               {
                  MessageBox.Show(string.Format("There was an error simulating the scenario '{0}':\n{1}", scenario.Label, e.Message), "Simulation error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
               }
            }

            if (bSomethingWritten && !_status.CheckForCancel())
            {
               reportgrid.FinishedWriting();
            }

            _status.RestoreDefaultMessage();
         }

         return true;
      }

      /// <summary>
      /// Opens the netted-variable manager for the project's variables. Any exception becomes a
      /// message.
      /// </summary>
      private void Nets_Click(object sender, EventArgs e)
      {
         try
         {
            NettedVariableForm frmNetManager = new NettedVariableForm();
            frmNetManager.HelpRequested += (o, hlpevent) => ApplicationInstance.ShowHelpTopic("NettingDependentVariables", this);
            frmNetManager.Initialize(_project.VariableInfo, _project.NettedVariableManager);
            frmNetManager.ShowDialog(this);
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Starts the Excel simulator export for the open project. The help handler passed along
      /// opens the Excel simulator topic.
      /// </summary>
      private void ExcelExport_Click(object sender, EventArgs e)
      {
         HelpEventHandler helpnotused = ((o, he) => ApplicationInstance.ShowHelpTopic("ExcelSimulator", this));

         Export(this, _project.GetProjectPath(), _project.DataInfo, _project.VariableInfo, _project.UtilityManager, _project.DemographicData, helpnotused, _status);
      }

      /// <summary>
      /// Shows the export form for a new empty scenario. When the form raises Create with the
      /// chosen segmentation variables, ExcelExporter.ExportAsync receives that same scenario, the
      /// project folder and the project data. Exceptions while setting up or showing the form
      /// become a message.
      /// </summary>
      private void Export(IWin32Window wnd, string strProjectFolder, IData data, IVariableInfo varinfo, IUtilityManager utilmgr, IDemographicData demographics, HelpEventHandler help, IProgressMeter progress)
      {
         ExcelExportForm frmExport;
         MBCScenario scenario;

         try
         {
            scenario = new MBCScenario();
            frmExport = new ExcelExportForm();
            frmExport.HelpRequested += help;
            frmExport.Initialize(scenario, varinfo, utilmgr, demographics);

            // The handler is async, so control returns to the still-open form while the export
            // awaits.
            frmExport.Create += (async (IEnumerable<int> segmentationvariables) =>
                                               {
                                                  await ExcelExporter.ExportAsync(frmExport, strProjectFolder, scenario, segmentationvariables, data, varinfo, utilmgr, demographics, progress);
                                               });

            frmExport.ShowDialog(wnd);
         }
         catch (Exception e)
         {
            MessageBox.Show("The following error occurred:\n\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Picks the help topic for the selected main tab. On the models tab, the topic depends on
      /// the model settings view's current sub-tab, and an unmatched sub-tab shows no help.
      /// </summary>
      private void ProjectView_HelpRequested(object sender, HelpEventArgs hlpevent)
      {
         if (tabStripMain.SelectedItem == tabHome)
         {
            ApplicationInstance.ShowHelpTopic("Overview", this);
         }
         else if (tabStripMain.SelectedItem == tabData)
         {
            ApplicationInstance.ShowHelpTopic("DataFileTab", this);
         }
         else if (tabStripMain.SelectedItem == tabVariables)
         {
            ApplicationInstance.ShowHelpTopic("VariablesTab", this);
         }
         else if (tabStripMain.SelectedItem == tabFiltersWeights)
         {
            ApplicationInstance.ShowHelpTopic("FiltersandWeightingTab", this);
         }
         else if (tabStripMain.SelectedItem == tabCounts)
         {
            ApplicationInstance.ShowHelpTopic("CountsTab", this);
         }
         else if (tabStripMain.SelectedItem == tabModels)
         {
            if (viewModelSettings.CurrentTab == "tabModels")
            {
               ApplicationInstance.ShowHelpTopic("SpecifyModelsVariableCodin", this);
            }
            else if (viewModelSettings.CurrentTab == "tabGeneral")
            {
               ApplicationInstance.ShowHelpTopic("SpecifyModelsModelSettings", this);
            }
            else if (viewModelSettings.CurrentTab == "tabLogitSettings")
            {
               ApplicationInstance.ShowHelpTopic("SpecifyModelsLogitSettings", this);
            }
            else if (viewModelSettings.CurrentTab == "tabHBSettings")
            {
               ApplicationInstance.ShowHelpTopic("SpecifyModelsHBSettings", this);
            }
         }
         else if (tabStripMain.SelectedItem == tabEstimation)
         {
            ApplicationInstance.ShowHelpTopic("EstimateModelsTab", this);
         }
         else if (tabStripMain.SelectedItem == tabUtilities)
         {
            ApplicationInstance.ShowHelpTopic("UtilityRunsTab", this);
         }
         else if (tabStripMain.SelectedItem == tabSimulator)
         {
            ApplicationInstance.ShowHelpTopic("TheSimulationsTab", this);
         }
      }

      private void Scenario_HelpRequested(object sender, HelpEventArgs hlpevent)
      {
         ApplicationInstance.ShowHelpTopic("TheSimulationsTab", this);
      }

      private void Scenario_SensitivityHelpRequested(object sender, HelpEventArgs hlpevent)
      {
         ApplicationInstance.ShowHelpTopic("SensitivityAnalysis", this);
      }

      /// <summary>
      /// Components and the thread pool are disposed only on an explicit dispose with a component
      /// container present.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
            _threadPool.Dispose();
         }

         base.Dispose(disposing);
      }

      /// <summary>
      /// Builds the nine tabs in display order. It also builds the hidden project menu, whose File
      /// and Edit items are inserted into the host menu at MergeIndex positions 2 to 8 and 3, the
      /// hidden simulator extras toolbar, and the 5000 ms error-check timer. It wires the handlers
      /// the constructor does not. Changes to the merge indexes move where the items land in the
      /// host menu.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectView));
         tabStripMain = new BRASATEC.Desktop.WinForms.Core.TabStrip();
         tabHome = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
         splitHome = new System.Windows.Forms.SplitContainer();
         groupErrors = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
         tableErrorCheck = new System.Windows.Forms.TableLayoutPanel();
         lblErrorSummary = new System.Windows.Forms.Label();
         listViewCheckList = new BRASATEC.Desktop.WinForms.Application.ErrorChecklistView();
         groupNotes = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
         richTextBoxNotes = new BRASATEC.Desktop.WinForms.Core.RichTextBox();
         tabData = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
         groupDataFiles = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
         viewDataFile = new BRASATEC.Desktop.WinForms.Mbc.Data.DataFileView();
         viewDemographicFile = new BRASATEC.Desktop.WinForms.Data.Core.DemographicFileView();
         tabVariables = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
         viewVariableInfo = new BRASATEC.Desktop.WinForms.Mbc.Data.VariableInfoView();
         tabFiltersWeights = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
         restoreRespFilterWeights = new BRASATEC.Desktop.WinForms.Core.RestoreContainer();
         viewFilterWeights = new FilterWeightsView();
         tabCounts = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
         viewCounts = new BRASATEC.Desktop.WinForms.Mbc.Counts.CountsView();
         tabModels = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
         splitContainer1 = new System.Windows.Forms.SplitContainer();
         viewModelList = new BRASATEC.Desktop.WinForms.Mbc.Models.ModelListView();
         viewModelSettings = new BRASATEC.Desktop.WinForms.Mbc.Models.ModelSettingsView();
         tabEstimation = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
         viewEstimation = new EstimationView();
         tabUtilities = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
         viewUtilityManager = new BRASATEC.Desktop.WinForms.Mbc.Utilities.UtilityManagerView();
         tabSimulator = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
         toolsSimulatorExtras = new System.Windows.Forms.ToolStrip();
         toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
         tsbtNets = new System.Windows.Forms.ToolStripButton();
         tsbtExcelExport = new System.Windows.Forms.ToolStripButton();
         viewSimulator = new BRASATEC.Desktop.WinForms.Mbc.Simulation.SimulatorView();
         workerErrorCheck = new System.ComponentModel.BackgroundWorker();
         timerErrorCheck = new System.Windows.Forms.Timer(components);
         menuProject = new System.Windows.Forms.MenuStrip();
         menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
         toolStripSeparatorProject = new System.Windows.Forms.ToolStripSeparator();
         menuItemFileSave = new System.Windows.Forms.ToolStripMenuItem();
         menuItemFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
         menuItemFileClose = new System.Windows.Forms.ToolStripMenuItem();
         toolStripSeparatorSaveResults = new System.Windows.Forms.ToolStripSeparator();
         menuItemFileSaveCounts = new System.Windows.Forms.ToolStripMenuItem();
         menuItemFileSaveSimulations = new System.Windows.Forms.ToolStripMenuItem();
         menuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
         menuItemEditViewDataFile = new System.Windows.Forms.ToolStripMenuItem();
         ((System.ComponentModel.ISupportInitialize)tabStripMain).BeginInit();
         tabStripMain.SuspendLayout();
         tabHome.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)splitHome).BeginInit();
         splitHome.Panel1.SuspendLayout();
         splitHome.Panel2.SuspendLayout();
         splitHome.SuspendLayout();
         groupErrors.SuspendLayout();
         tableErrorCheck.SuspendLayout();
         groupNotes.SuspendLayout();
         tabData.SuspendLayout();
         groupDataFiles.SuspendLayout();
         tabVariables.SuspendLayout();
         tabFiltersWeights.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)restoreRespFilterWeights).BeginInit();
         restoreRespFilterWeights.Panel1.SuspendLayout();
         restoreRespFilterWeights.SuspendLayout();
         tabCounts.SuspendLayout();
         tabModels.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
         splitContainer1.Panel1.SuspendLayout();
         splitContainer1.Panel2.SuspendLayout();
         splitContainer1.SuspendLayout();
         tabEstimation.SuspendLayout();
         tabUtilities.SuspendLayout();
         tabSimulator.SuspendLayout();
         toolsSimulatorExtras.SuspendLayout();
         menuProject.SuspendLayout();
         SuspendLayout();
         // 
         // tabStripMain
         // 
         tabStripMain.Dock = System.Windows.Forms.DockStyle.Fill;
         tabStripMain.Items.AddRange(new BRASATEC.Desktop.WinForms.Core.TabStripItem[] {tabHome, tabData, tabVariables, tabFiltersWeights, tabCounts, tabModels, tabEstimation, tabUtilities, tabSimulator});
         tabStripMain.Location = new System.Drawing.Point(0, 0);
         tabStripMain.Name = "tabStripMain";
         tabStripMain.ShowOverflowGlyph = BRASATEC.Desktop.WinForms.Core.TabStrip.ShowOverflowGlyphOptions.Never;
         tabStripMain.Size = new System.Drawing.Size(1000, 700);
         tabStripMain.TabBackColor = System.Drawing.SystemColors.Window;
         tabStripMain.TabIndex = 7;
         tabStripMain.Text = "tabStrip1";
         // 
         // tabHome
         // 
         tabHome.Controls.Add(splitHome);
         tabHome.Name = "tabHome";
         tabHome.Size = new System.Drawing.Size(998, 679);
         tabHome.TabIndex = 0;
         tabHome.Title = "Home";
         // 
         // splitHome
         // 
         splitHome.Dock = System.Windows.Forms.DockStyle.Fill;
         splitHome.Location = new System.Drawing.Point(0, 0);
         splitHome.Margin = new System.Windows.Forms.Padding(5);
         splitHome.Name = "splitHome";
         splitHome.Orientation = System.Windows.Forms.Orientation.Horizontal;
         splitHome.Panel1.Controls.Add(groupErrors);
         splitHome.Panel2.Controls.Add(groupNotes);
         splitHome.Size = new System.Drawing.Size(998, 679);
         splitHome.SplitterDistance = 240;
         splitHome.TabIndex = 9;
         // 
         // groupErrors
         // 
         groupErrors.BackColor = System.Drawing.SystemColors.Window;
         groupErrors.Controls.Add(tableErrorCheck);
         groupErrors.Dock = System.Windows.Forms.DockStyle.Fill;
         groupErrors.Location = new System.Drawing.Point(0, 0);
         groupErrors.Margin = new System.Windows.Forms.Padding(5);
         groupErrors.Name = "groupErrors";
         groupErrors.ShowClose = false;
         groupErrors.Size = new System.Drawing.Size(998, 240);
         groupErrors.TabIndex = 9;
         groupErrors.TabStop = false;
         groupErrors.Text = "Error Checking";
         // 
         // tableErrorCheck
         // 
         tableErrorCheck.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
         tableErrorCheck.ColumnCount = 1;
         tableErrorCheck.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
         tableErrorCheck.Controls.Add(lblErrorSummary, 0, 0);
         tableErrorCheck.Controls.Add(listViewCheckList, 0, 1);
         tableErrorCheck.Location = new System.Drawing.Point(8, 23);
         tableErrorCheck.Name = "tableErrorCheck";
         tableErrorCheck.RowCount = 2;
         tableErrorCheck.RowStyles.Add(new System.Windows.Forms.RowStyle());
         tableErrorCheck.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
         tableErrorCheck.Size = new System.Drawing.Size(982, 214);
         tableErrorCheck.TabIndex = 5;
         // 
         // lblErrorSummary
         // 
         lblErrorSummary.AutoSize = true;
         lblErrorSummary.Location = new System.Drawing.Point(3, 3);
         lblErrorSummary.Margin = new System.Windows.Forms.Padding(3);
         lblErrorSummary.Name = "lblErrorSummary";
         lblErrorSummary.Size = new System.Drawing.Size(386, 13);
         lblErrorSummary.TabIndex = 4;
         lblErrorSummary.Text = "The project is periodically checked for errors.  Any problems are displayed below.";
         // 
         // listViewCheckList
         // 
         listViewCheckList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
         listViewCheckList.FullRowSelect = true;
         listViewCheckList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
         listViewCheckList.Location = new System.Drawing.Point(0, 19);
         listViewCheckList.Margin = new System.Windows.Forms.Padding(0);
         listViewCheckList.MultiSelect = false;
         listViewCheckList.Name = "listViewCheckList";
         listViewCheckList.Size = new System.Drawing.Size(982, 195);
         listViewCheckList.TabIndex = 3;
         listViewCheckList.UseCompatibleStateImageBehavior = false;
         listViewCheckList.View = System.Windows.Forms.View.Details;
         // 
         // groupNotes
         // 
         groupNotes.BackColor = System.Drawing.SystemColors.Window;
         groupNotes.Controls.Add(richTextBoxNotes);
         groupNotes.Dock = System.Windows.Forms.DockStyle.Fill;
         groupNotes.Location = new System.Drawing.Point(0, 0);
         groupNotes.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
         groupNotes.Name = "groupNotes";
         groupNotes.ShowClose = false;
         groupNotes.Size = new System.Drawing.Size(998, 435);
         groupNotes.TabIndex = 6;
         groupNotes.TabStop = false;
         groupNotes.Text = "Project Notes";
         // 
         // richTextBoxNotes
         // 
         richTextBoxNotes.AcceptsTab = true;
         richTextBoxNotes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
         richTextBoxNotes.Location = new System.Drawing.Point(8, 26);
         richTextBoxNotes.Margin = new System.Windows.Forms.Padding(0);
         richTextBoxNotes.Name = "richTextBoxNotes";
         richTextBoxNotes.Size = new System.Drawing.Size(982, 406);
         richTextBoxNotes.TabIndex = 0;
         richTextBoxNotes.Text = "";
         richTextBoxNotes.TextChangedIdle += Notes_TextChangedIdle;
         // 
         // tabData
         // 
         tabData.Controls.Add(groupDataFiles);
         tabData.Name = "tabData";
         tabData.Size = new System.Drawing.Size(998, 679);
         tabData.TabIndex = 6;
         tabData.Title = "Data Files";
         // 
         // groupDataFiles
         // 
         groupDataFiles.BackColor = System.Drawing.SystemColors.Window;
         groupDataFiles.Controls.Add(viewDataFile);
         groupDataFiles.Controls.Add(viewDemographicFile);
         groupDataFiles.Dock = System.Windows.Forms.DockStyle.Fill;
         groupDataFiles.Location = new System.Drawing.Point(0, 0);
         groupDataFiles.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
         groupDataFiles.Name = "groupDataFiles";
         groupDataFiles.ShowClose = false;
         groupDataFiles.Size = new System.Drawing.Size(998, 679);
         groupDataFiles.TabIndex = 5;
         groupDataFiles.TabStop = false;
         groupDataFiles.Text = "Data Files";
         // 
         // viewDataFile
         // 
         viewDataFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
         viewDataFile.Location = new System.Drawing.Point(8, 31);
         viewDataFile.Name = "viewDataFile";
         viewDataFile.Size = new System.Drawing.Size(982, 37);
         viewDataFile.TabIndex = 4;
         // 
         // viewDemographicFile
         // 
         viewDemographicFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
         viewDemographicFile.Location = new System.Drawing.Point(8, 80);
         viewDemographicFile.Name = "viewDemographicFile";
         viewDemographicFile.Size = new System.Drawing.Size(982, 37);
         viewDemographicFile.TabIndex = 3;
         viewDemographicFile.Text = "Demographic data files can be used for respondent filtering or covariate estimation.  The file should be in CSV format, with respondent number in the first column.  A row of labels is allowed.";
         // 
         // tabVariables
         // 
         tabVariables.Controls.Add(viewVariableInfo);
         tabVariables.Name = "tabVariables";
         tabVariables.Size = new System.Drawing.Size(998, 679);
         tabVariables.TabIndex = 1;
         tabVariables.Title = "Variables";
         // 
         // viewVariableInfo
         // 
         viewVariableInfo.Dock = System.Windows.Forms.DockStyle.Fill;
         viewVariableInfo.Location = new System.Drawing.Point(0, 0);
         viewVariableInfo.Name = "viewVariableInfo";
         viewVariableInfo.Size = new System.Drawing.Size(998, 679);
         viewVariableInfo.TabIndex = 0;
         // 
         // tabFiltersWeights
         // 
         tabFiltersWeights.Controls.Add(restoreRespFilterWeights);
         tabFiltersWeights.Name = "tabFiltersWeights";
         tabFiltersWeights.Size = new System.Drawing.Size(998, 679);
         tabFiltersWeights.TabIndex = 9;
         tabFiltersWeights.Title = "Filters & Weighting";
         // 
         // restoreRespFilterWeights
         // 
         restoreRespFilterWeights.Dock = System.Windows.Forms.DockStyle.Fill;
         restoreRespFilterWeights.Location = new System.Drawing.Point(0, 0);
         restoreRespFilterWeights.Name = "restoreRespFilterWeights";
         restoreRespFilterWeights.Panel1.BackColor = System.Drawing.SystemColors.Window;
         restoreRespFilterWeights.Panel1.Controls.Add(viewFilterWeights);
         restoreRespFilterWeights.Panel2.BackColor = System.Drawing.SystemColors.Window;
         restoreRespFilterWeights.Size = new System.Drawing.Size(998, 679);
         restoreRespFilterWeights.TabIndex = 0;
         restoreRespFilterWeights.RestoreClicked += RespFilterWeights_RestoreClicked;
         // 
         // viewFilterWeights
         // 
         viewFilterWeights.AutoScroll = true;
         viewFilterWeights.Dock = System.Windows.Forms.DockStyle.Fill;
         viewFilterWeights.Location = new System.Drawing.Point(0, 0);
         viewFilterWeights.Name = "viewFilterWeights";
         viewFilterWeights.Size = new System.Drawing.Size(998, 653);
         viewFilterWeights.TabIndex = 0;
         // 
         // tabCounts
         // 
         tabCounts.Controls.Add(viewCounts);
         tabCounts.Name = "tabCounts";
         tabCounts.Size = new System.Drawing.Size(998, 679);
         tabCounts.TabIndex = 2;
         tabCounts.Title = "Counts";
         // 
         // viewCounts
         // 
         viewCounts.Dock = System.Windows.Forms.DockStyle.Fill;
         viewCounts.Location = new System.Drawing.Point(0, 0);
         viewCounts.Name = "viewCounts";
         viewCounts.Size = new System.Drawing.Size(998, 679);
         viewCounts.TabIndex = 0;
         viewCounts.RunCounts += Counts_RunCounts;
         // 
         // tabModels
         // 
         tabModels.Controls.Add(splitContainer1);
         tabModels.Name = "tabModels";
         tabModels.Size = new System.Drawing.Size(998, 679);
         tabModels.TabIndex = 3;
         tabModels.Title = "Specify Models";
         // 
         // splitContainer1
         // 
         splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
         splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
         splitContainer1.Location = new System.Drawing.Point(0, 0);
         splitContainer1.Name = "splitContainer1";
         splitContainer1.Panel1.Controls.Add(viewModelList);
         splitContainer1.Panel2.Controls.Add(viewModelSettings);
         splitContainer1.Size = new System.Drawing.Size(998, 679);
         splitContainer1.SplitterDistance = 171;
         splitContainer1.TabIndex = 1;
         // 
         // viewModelList
         // 
         viewModelList.Dock = System.Windows.Forms.DockStyle.Fill;
         viewModelList.Location = new System.Drawing.Point(0, 0);
         viewModelList.Name = "viewModelList";
         viewModelList.Size = new System.Drawing.Size(250, 680);
         viewModelList.TabIndex = 0;
         // 
         // viewModelSettings
         // 
         viewModelSettings.Dock = System.Windows.Forms.DockStyle.Fill;
         viewModelSettings.Location = new System.Drawing.Point(0, 0);
         viewModelSettings.Name = "viewModelSettings";
         viewModelSettings.Size = new System.Drawing.Size(823, 679);
         viewModelSettings.TabIndex = 0;
         viewModelSettings.ApplyLogit += ModelSettings_ApplyLogit;
         viewModelSettings.ApplyHB += ModelSettings_ApplyHB;
         // 
         // tabEstimation
         // 
         tabEstimation.Controls.Add(viewEstimation);
         tabEstimation.Name = "tabEstimation";
         tabEstimation.Size = new System.Drawing.Size(998, 679);
         tabEstimation.TabIndex = 7;
         tabEstimation.Title = "Estimate Models";
         // 
         // viewEstimation
         // 
         viewEstimation.Dock = System.Windows.Forms.DockStyle.Fill;
         viewEstimation.Location = new System.Drawing.Point(0, 0);
         viewEstimation.Name = "viewEstimation";
         viewEstimation.Size = new System.Drawing.Size(998, 679);
         viewEstimation.TabIndex = 0;
         // 
         // tabUtilities
         // 
         tabUtilities.Controls.Add(viewUtilityManager);
         tabUtilities.Name = "tabUtilities";
         tabUtilities.Size = new System.Drawing.Size(998, 679);
         tabUtilities.TabIndex = 4;
         tabUtilities.Title = "Utility Runs";
         // 
         // viewUtilityManager
         // 
         viewUtilityManager.Dock = System.Windows.Forms.DockStyle.Fill;
         viewUtilityManager.Location = new System.Drawing.Point(0, 0);
         viewUtilityManager.Name = "viewUtilityManager";
         viewUtilityManager.Size = new System.Drawing.Size(998, 679);
         viewUtilityManager.TabIndex = 0;
         // 
         // tabSimulator
         // 
         tabSimulator.Controls.Add(toolsSimulatorExtras);
         tabSimulator.Controls.Add(viewSimulator);
         tabSimulator.Name = "tabSimulator";
         tabSimulator.Size = new System.Drawing.Size(998, 679);
         tabSimulator.TabIndex = 5;
         tabSimulator.Title = "Simulations";
         // 
         // toolsSimulatorExtras
         // 
         toolsSimulatorExtras.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         toolsSimulatorExtras.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {toolStripSeparator1, tsbtNets, tsbtExcelExport});
         toolsSimulatorExtras.Location = new System.Drawing.Point(0, 0);
         toolsSimulatorExtras.Name = "toolsSimulatorExtras";
         toolsSimulatorExtras.Size = new System.Drawing.Size(998, 25);
         toolsSimulatorExtras.TabIndex = 1;
         toolsSimulatorExtras.Text = "toolStrip1";
         toolsSimulatorExtras.Visible = false;
         // 
         // toolStripSeparator1
         // 
         toolStripSeparator1.Name = "toolStripSeparator1";
         toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
         // 
         // tsbtNets
         // 
         tsbtNets.Image = (System.Drawing.Image)resources.GetObject("tsbtNets.Image");
         tsbtNets.ImageTransparentColor = System.Drawing.Color.Magenta;
         tsbtNets.Name = "tsbtNets";
         tsbtNets.Size = new System.Drawing.Size(121, 22);
         tsbtNets.Text = "Netted Variables...";
         tsbtNets.ToolTipText = "Specify netted variables using dependent variables";
         tsbtNets.Click += Nets_Click;
         // 
         // tsbtExcelExport
         // 
         tsbtExcelExport.Image = (System.Drawing.Image)resources.GetObject("tsbtExcelExport.Image");
         tsbtExcelExport.ImageTransparentColor = System.Drawing.Color.Magenta;
         tsbtExcelExport.Name = "tsbtExcelExport";
         tsbtExcelExport.Size = new System.Drawing.Size(143, 22);
         tsbtExcelExport.Text = "Create Excel simulator";
         tsbtExcelExport.ToolTipText = "Create an Excel-based simulator spreadsheet";
         tsbtExcelExport.Click += ExcelExport_Click;
         // 
         // viewSimulator
         // 
         viewSimulator.Dock = System.Windows.Forms.DockStyle.Fill;
         viewSimulator.Location = new System.Drawing.Point(0, 0);
         viewSimulator.Name = "viewSimulator";
         viewSimulator.Precision = 4;
         viewSimulator.Size = new System.Drawing.Size(998, 679);
         viewSimulator.TabIndex = 0;
         viewSimulator.AddScenario += Simulator_AddScenario;
         viewSimulator.DuplicateScenario += Simulator_DuplicateScenario;
         viewSimulator.EditScenario += Simulator_EditScenario;
         viewSimulator.RemoveScenario += Simulator_RemoveScenario;
         viewSimulator.SimulateScenario += Simulator_SimulateScenarioAsync;
         // 
         // workerErrorCheck
         // 
         workerErrorCheck.DoWork += ErrorCheck_DoWork;
         // 
         // timerErrorCheck
         // 
         timerErrorCheck.Interval = 5000;
         timerErrorCheck.Tick += ErrorCheck_Tick;
         // 
         // menuProject
         // 
         menuProject.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {menuItemFile, menuItemEdit});
         menuProject.Location = new System.Drawing.Point(0, 0);
         menuProject.Name = "menuProject";
         menuProject.Size = new System.Drawing.Size(1000, 24);
         menuProject.TabIndex = 8;
         menuProject.Visible = false;
         // 
         // menuItemFile
         // 
         menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {toolStripSeparatorProject, menuItemFileSave, menuItemFileSaveAs, menuItemFileClose, toolStripSeparatorSaveResults, menuItemFileSaveCounts, menuItemFileSaveSimulations});
         menuItemFile.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
         menuItemFile.Name = "menuItemFile";
         menuItemFile.Size = new System.Drawing.Size(37, 20);
         menuItemFile.Text = "&File";
         // 
         // toolStripSeparatorProject
         // 
         toolStripSeparatorProject.MergeAction = System.Windows.Forms.MergeAction.Insert;
         toolStripSeparatorProject.MergeIndex = 2;
         toolStripSeparatorProject.Name = "toolStripSeparatorProject";
         toolStripSeparatorProject.Size = new System.Drawing.Size(204, 6);
         // 
         // menuItemFileSave
         // 
         menuItemFileSave.MergeAction = System.Windows.Forms.MergeAction.Insert;
         menuItemFileSave.MergeIndex = 3;
         menuItemFileSave.Name = "menuItemFileSave";
         menuItemFileSave.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
         menuItemFileSave.Size = new System.Drawing.Size(207, 22);
         menuItemFileSave.Text = "&Save";
         menuItemFileSave.Click += FileSave_Click;
         // 
         // menuItemFileSaveAs
         // 
         menuItemFileSaveAs.MergeAction = System.Windows.Forms.MergeAction.Insert;
         menuItemFileSaveAs.MergeIndex = 4;
         menuItemFileSaveAs.Name = "menuItemFileSaveAs";
         menuItemFileSaveAs.Size = new System.Drawing.Size(207, 22);
         menuItemFileSaveAs.Text = "Save &As...";
         menuItemFileSaveAs.Click += FileSaveAs_Click;
         // 
         // menuItemFileClose
         // 
         menuItemFileClose.MergeAction = System.Windows.Forms.MergeAction.Insert;
         menuItemFileClose.MergeIndex = 5;
         menuItemFileClose.Name = "menuItemFileClose";
         menuItemFileClose.Size = new System.Drawing.Size(207, 22);
         menuItemFileClose.Text = "&Close";
         menuItemFileClose.Click += FileClose_Click;
         // 
         // toolStripSeparatorSaveResults
         // 
         toolStripSeparatorSaveResults.MergeAction = System.Windows.Forms.MergeAction.Insert;
         toolStripSeparatorSaveResults.MergeIndex = 6;
         toolStripSeparatorSaveResults.Name = "toolStripSeparatorSaveResults";
         toolStripSeparatorSaveResults.Size = new System.Drawing.Size(204, 6);
         // 
         // menuItemFileSaveCounts
         // 
         menuItemFileSaveCounts.MergeAction = System.Windows.Forms.MergeAction.Insert;
         menuItemFileSaveCounts.MergeIndex = 7;
         menuItemFileSaveCounts.Name = "menuItemFileSaveCounts";
         menuItemFileSaveCounts.Size = new System.Drawing.Size(207, 22);
         menuItemFileSaveCounts.Text = "Save Counts Results...";
         menuItemFileSaveCounts.Click += FileSaveCounts_Click;
         // 
         // menuItemFileSaveSimulations
         // 
         menuItemFileSaveSimulations.MergeAction = System.Windows.Forms.MergeAction.Insert;
         menuItemFileSaveSimulations.MergeIndex = 8;
         menuItemFileSaveSimulations.Name = "menuItemFileSaveSimulations";
         menuItemFileSaveSimulations.Size = new System.Drawing.Size(207, 22);
         menuItemFileSaveSimulations.Text = "Save Simulation Results...";
         menuItemFileSaveSimulations.Click += FileSaveSimulations_Click;
         // 
         // menuItemEdit
         // 
         menuItemEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {menuItemEditViewDataFile});
         menuItemEdit.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
         menuItemEdit.Name = "menuItemEdit";
         menuItemEdit.Size = new System.Drawing.Size(39, 20);
         menuItemEdit.Text = "&Edit";
         // 
         // menuItemEditViewDataFile
         // 
         menuItemEditViewDataFile.MergeAction = System.Windows.Forms.MergeAction.Insert;
         menuItemEditViewDataFile.MergeIndex = 3;
         menuItemEditViewDataFile.Name = "menuItemEditViewDataFile";
         menuItemEditViewDataFile.Size = new System.Drawing.Size(255, 22);
         menuItemEditViewDataFile.Text = "&View Data File...";
         menuItemEditViewDataFile.Click += EditViewDataFile_Click;
         // 
         // ProjectView
         // 
         AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
         Controls.Add(menuProject);
         Controls.Add(tabStripMain);
         Name = "ProjectView";
         Size = new System.Drawing.Size(1000, 700);
         HelpRequested += ProjectView_HelpRequested;
         ((System.ComponentModel.ISupportInitialize)tabStripMain).EndInit();
         tabStripMain.ResumeLayout(false);
         tabHome.ResumeLayout(false);
         splitHome.Panel1.ResumeLayout(false);
         splitHome.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)splitHome).EndInit();
         splitHome.ResumeLayout(false);
         groupErrors.ResumeLayout(false);
         tableErrorCheck.ResumeLayout(false);
         tableErrorCheck.PerformLayout();
         groupNotes.ResumeLayout(false);
         tabData.ResumeLayout(false);
         groupDataFiles.ResumeLayout(false);
         tabVariables.ResumeLayout(false);
         tabFiltersWeights.ResumeLayout(false);
         restoreRespFilterWeights.Panel1.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)restoreRespFilterWeights).EndInit();
         restoreRespFilterWeights.ResumeLayout(false);
         tabCounts.ResumeLayout(false);
         tabModels.ResumeLayout(false);
         splitContainer1.Panel1.ResumeLayout(false);
         splitContainer1.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
         splitContainer1.ResumeLayout(false);
         tabEstimation.ResumeLayout(false);
         tabUtilities.ResumeLayout(false);
         tabSimulator.ResumeLayout(false);
         tabSimulator.PerformLayout();
         toolsSimulatorExtras.ResumeLayout(false);
         toolsSimulatorExtras.PerformLayout();
         menuProject.ResumeLayout(false);
         menuProject.PerformLayout();
         ResumeLayout(false);
         PerformLayout();
      }
   }
}
