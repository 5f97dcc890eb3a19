namespace BRASATEC.Forms.Controls.MBC
{
    partial class ProjectView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectView));
            this.tabStripMain = new BRASATEC.Forms.Controls.TabStrip();
            this.tabHome = new BRASATEC.Forms.Controls.TabStripItem();
            this.splitHome = new System.Windows.Forms.SplitContainer();
            this.groupErrors = new BRASATEC.Forms.Controls.GroupPanel();
            this.lblErrorSummary = new System.Windows.Forms.Label();
            this.listViewCheckList = new BRASATEC.Forms.Controls.ErrorChecklistView();
            this.groupNotes = new BRASATEC.Forms.Controls.GroupPanel();
            this.richTextBoxNotes = new BRASATEC.Forms.Controls.RichTextBox();
            this.tabData = new BRASATEC.Forms.Controls.TabStripItem();
            this.groupDataFiles = new BRASATEC.Forms.Controls.GroupPanel();
            this.viewDataFile = new DataFileView();
            this.viewDemographicFile = new BRASATEC.Data.DemographicDataView();
            this.tabVariables = new BRASATEC.Forms.Controls.TabStripItem();
            this.viewVariableInfo = new VariableInfoView();
            this.tabFiltersWeights = new BRASATEC.Forms.Controls.TabStripItem();
            this.restoreRespFilterWeights = new BRASATEC.Forms.Controls.RestoreContainer();
            this.tabCounts = new BRASATEC.Forms.Controls.TabStripItem();
            this.viewCounts = new CountsView();
            this.tabModels = new BRASATEC.Forms.Controls.TabStripItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.viewModelList = new ModelListView();
            this.viewModelSettings = new ModelSettingsView();
            this.tabEstimation = new BRASATEC.Forms.Controls.TabStripItem();
            this.tabUtilities = new BRASATEC.Forms.Controls.TabStripItem();
            this.viewUtilityManager = new UtilityManagerView();
            this.tabSimulator = new BRASATEC.Forms.Controls.TabStripItem();
            this.toolsSimulatorExtras = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtNets = new System.Windows.Forms.ToolStripButton();
            this.tsbtExcelExport = new System.Windows.Forms.ToolStripButton();
            this.viewSimulator = new BRASATEC.Data.Simulation.SimulatorView();
            this.workerErrorCheck = new System.ComponentModel.BackgroundWorker();
            this.timerErrorCheck = new System.Windows.Forms.Timer(this.components);
            this.menuProject = new System.Windows.Forms.MenuStrip();
            this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorProject = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemFileSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFileClose = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorSaveResults = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemFileSaveCounts = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFileSaveSimulations = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEditViewDataFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tableErrorCheck = new System.Windows.Forms.TableLayoutPanel();
            this.viewFilterWeights = new FilterWeightsView();
            this.viewEstimation = new EstimationView();
            ((System.ComponentModel.ISupportInitialize)(this.tabStripMain)).BeginInit();
            this.tabStripMain.SuspendLayout();
            this.tabHome.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitHome)).BeginInit();
            this.splitHome.Panel1.SuspendLayout();
            this.splitHome.Panel2.SuspendLayout();
            this.splitHome.SuspendLayout();
            this.groupErrors.SuspendLayout();
            this.groupNotes.SuspendLayout();
            this.tabData.SuspendLayout();
            this.groupDataFiles.SuspendLayout();
            this.tabVariables.SuspendLayout();
            this.tabFiltersWeights.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.restoreRespFilterWeights)).BeginInit();
            this.restoreRespFilterWeights.Panel1.SuspendLayout();
            this.restoreRespFilterWeights.SuspendLayout();
            this.tabCounts.SuspendLayout();
            this.tabModels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabEstimation.SuspendLayout();
            this.tabUtilities.SuspendLayout();
            this.tabSimulator.SuspendLayout();
            this.toolsSimulatorExtras.SuspendLayout();
            this.menuProject.SuspendLayout();
            this.tableErrorCheck.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabStripMain
            // 
            this.tabStripMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabStripMain.Items.AddRange(new BRASATEC.Forms.Controls.TabStripItem[] {
            this.tabHome,
            this.tabData,
            this.tabVariables,
            this.tabFiltersWeights,
            this.tabCounts,
            this.tabModels,
            this.tabEstimation,
            this.tabUtilities,
            this.tabSimulator});
            this.tabStripMain.Location = new System.Drawing.Point(0, 0);
            this.tabStripMain.Name = "tabStripMain";
            this.tabStripMain.ShowOverflowGlyph = BRASATEC.Forms.Controls.TabStrip.ShowOverflowGlyphOptions.Auto;
            this.tabStripMain.Size = new System.Drawing.Size(1000, 700);
            this.tabStripMain.TabBackColor = System.Drawing.SystemColors.Window;
            this.tabStripMain.TabIndex = 7;
            this.tabStripMain.Text = "tabStrip1";
            // 
            // tabHome
            // 
            this.tabHome.Controls.Add(this.splitHome);
            this.tabHome.Name = "tabHome";
            this.tabHome.Size = new System.Drawing.Size(998, 679);
            this.tabHome.TabIndex = 0;
            this.tabHome.Title = "Home";
            // 
            // splitHome
            // 
            this.splitHome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitHome.Location = new System.Drawing.Point(0, 0);
            this.splitHome.Margin = new System.Windows.Forms.Padding(5);
            this.splitHome.Name = "splitHome";
            this.splitHome.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitHome.Panel1
            // 
            this.splitHome.Panel1.Controls.Add(this.groupErrors);
            // 
            // splitHome.Panel2
            // 
            this.splitHome.Panel2.Controls.Add(this.groupNotes);
            this.splitHome.Size = new System.Drawing.Size(998, 679);
            this.splitHome.SplitterDistance = 240;
            this.splitHome.TabIndex = 9;
            // 
            // groupErrors
            // 
            this.groupErrors.BackColor = System.Drawing.SystemColors.Window;
            this.groupErrors.Controls.Add(this.tableErrorCheck);
            this.groupErrors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupErrors.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupErrors.Location = new System.Drawing.Point(0, 0);
            this.groupErrors.Margin = new System.Windows.Forms.Padding(5);
            this.groupErrors.Name = "groupErrors";
            this.groupErrors.ShowClose = false;
            this.groupErrors.Size = new System.Drawing.Size(998, 240);
            this.groupErrors.StartColor = System.Drawing.SystemColors.Control;
            this.groupErrors.TabIndex = 9;
            this.groupErrors.TabStop = false;
            this.groupErrors.Text = "Error Checking";
            // 
            // lblErrorSummary
            // 
            this.lblErrorSummary.AutoSize = true;
            this.lblErrorSummary.Location = new System.Drawing.Point(3, 3);
            this.lblErrorSummary.Margin = new System.Windows.Forms.Padding(3);
            this.lblErrorSummary.Name = "lblErrorSummary";
            this.lblErrorSummary.Size = new System.Drawing.Size(386, 13);
            this.lblErrorSummary.TabIndex = 4;
            this.lblErrorSummary.Text = "The project is periodically checked for errors.  Any problems are displayed below.";
            // 
            // listViewCheckList
            // 
            this.listViewCheckList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewCheckList.FullRowSelect = true;
            this.listViewCheckList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewCheckList.Location = new System.Drawing.Point(0, 19);
            this.listViewCheckList.Margin = new System.Windows.Forms.Padding(0);
            this.listViewCheckList.MultiSelect = false;
            this.listViewCheckList.Name = "listViewCheckList";
            this.listViewCheckList.Size = new System.Drawing.Size(982, 195);
            this.listViewCheckList.TabIndex = 3;
            this.listViewCheckList.UseCompatibleStateImageBehavior = false;
            this.listViewCheckList.View = System.Windows.Forms.View.Details;
            // 
            // groupNotes
            // 
            this.groupNotes.BackColor = System.Drawing.SystemColors.Window;
            this.groupNotes.Controls.Add(this.richTextBoxNotes);
            this.groupNotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupNotes.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupNotes.Location = new System.Drawing.Point(0, 0);
            this.groupNotes.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.groupNotes.Name = "groupNotes";
            this.groupNotes.ShowClose = false;
            this.groupNotes.Size = new System.Drawing.Size(998, 435);
            this.groupNotes.StartColor = System.Drawing.SystemColors.Control;
            this.groupNotes.TabIndex = 6;
            this.groupNotes.TabStop = false;
            this.groupNotes.Text = "Project Notes";
            // 
            // richTextBoxNotes
            // 
            this.richTextBoxNotes.AcceptsTab = true;
            this.richTextBoxNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBoxNotes.Location = new System.Drawing.Point(8, 26);
            this.richTextBoxNotes.Margin = new System.Windows.Forms.Padding(0);
            this.richTextBoxNotes.Name = "richTextBoxNotes";
            this.richTextBoxNotes.Size = new System.Drawing.Size(982, 406);
            this.richTextBoxNotes.TabIndex = 0;
            this.richTextBoxNotes.Text = "";
            this.richTextBoxNotes.TextChangedIdle += new System.EventHandler(this.richTextBoxNotes_TextChangedIdle);
            // 
            // tabData
            // 
            this.tabData.Controls.Add(this.groupDataFiles);
            this.tabData.Name = "tabData";
            this.tabData.Size = new System.Drawing.Size(998, 679);
            this.tabData.TabIndex = 6;
            this.tabData.Title = "Data Files";
            // 
            // groupDataFiles
            // 
            this.groupDataFiles.BackColor = System.Drawing.SystemColors.Window;
            this.groupDataFiles.Controls.Add(this.viewDataFile);
            this.groupDataFiles.Controls.Add(this.viewDemographicFile);
            this.groupDataFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupDataFiles.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupDataFiles.Location = new System.Drawing.Point(0, 0);
            this.groupDataFiles.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.groupDataFiles.Name = "groupDataFiles";
            this.groupDataFiles.ShowClose = false;
            this.groupDataFiles.Size = new System.Drawing.Size(998, 679);
            this.groupDataFiles.StartColor = System.Drawing.SystemColors.Control;
            this.groupDataFiles.TabIndex = 5;
            this.groupDataFiles.TabStop = false;
            this.groupDataFiles.Text = "Data Files";
            // 
            // viewDataFile
            // 
            this.viewDataFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.viewDataFile.Location = new System.Drawing.Point(8, 31);
            this.viewDataFile.Name = "viewDataFile";
            this.viewDataFile.Size = new System.Drawing.Size(982, 37);
            this.viewDataFile.TabIndex = 4;
            // 
            // viewDemographicFile
            // 
            this.viewDemographicFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.viewDemographicFile.Location = new System.Drawing.Point(8, 80);
            this.viewDemographicFile.Name = "viewDemographicFile";
            this.viewDemographicFile.Size = new System.Drawing.Size(982, 37);
            this.viewDemographicFile.TabIndex = 3;
            this.viewDemographicFile.Text = "Demographic data files can be used for respondent filtering or covariate estimation.  The file should be in CSV format, with respondent number in the first column.  A row of labels is allowed.";
            // 
            // tabVariables
            // 
            this.tabVariables.Controls.Add(this.viewVariableInfo);
            this.tabVariables.Name = "tabVariables";
            this.tabVariables.Size = new System.Drawing.Size(998, 679);
            this.tabVariables.TabIndex = 1;
            this.tabVariables.Title = "Variables";
            // 
            // viewVariableInfo
            // 
            this.viewVariableInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewVariableInfo.Location = new System.Drawing.Point(0, 0);
            this.viewVariableInfo.Name = "viewVariableInfo";
            this.viewVariableInfo.Size = new System.Drawing.Size(998, 679);
            this.viewVariableInfo.TabIndex = 0;
            // 
            // tabFiltersWeights
            // 
            this.tabFiltersWeights.Controls.Add(this.restoreRespFilterWeights);
            this.tabFiltersWeights.Name = "tabFiltersWeights";
            this.tabFiltersWeights.Size = new System.Drawing.Size(998, 679);
            this.tabFiltersWeights.TabIndex = 9;
            this.tabFiltersWeights.Title = "Filters & Weighting";
            // 
            // restoreRespFilterWeights
            // 
            this.restoreRespFilterWeights.Dock = System.Windows.Forms.DockStyle.Fill;
            this.restoreRespFilterWeights.Location = new System.Drawing.Point(0, 0);
            this.restoreRespFilterWeights.Name = "restoreRespFilterWeights";
            // 
            // restoreRespFilterWeights.Panel1
            // 
            this.restoreRespFilterWeights.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.restoreRespFilterWeights.Panel1.Controls.Add(this.viewFilterWeights);
            // 
            // restoreRespFilterWeights.Panel2
            // 
            this.restoreRespFilterWeights.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.restoreRespFilterWeights.Size = new System.Drawing.Size(998, 679);
            this.restoreRespFilterWeights.TabIndex = 0;
            this.restoreRespFilterWeights.RestoreClicked += new System.EventHandler(this.restoreRespFilterWeights_RestoreClicked);
            // 
            // tabCounts
            // 
            this.tabCounts.Controls.Add(this.viewCounts);
            this.tabCounts.Name = "tabCounts";
            this.tabCounts.Size = new System.Drawing.Size(998, 679);
            this.tabCounts.TabIndex = 2;
            this.tabCounts.Title = "Counts";
            // 
            // viewCounts
            // 
            this.viewCounts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewCounts.Location = new System.Drawing.Point(0, 0);
            this.viewCounts.Name = "viewCounts";
            this.viewCounts.Size = new System.Drawing.Size(998, 679);
            this.viewCounts.TabIndex = 0;
            this.viewCounts.RunCounts += new System.EventHandler(this.viewCounts_RunCounts);
            // 
            // tabModels
            // 
            this.tabModels.Controls.Add(this.splitContainer1);
            this.tabModels.Name = "tabModels";
            this.tabModels.Size = new System.Drawing.Size(998, 679);
            this.tabModels.TabIndex = 3;
            this.tabModels.Title = "Specify Models";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.viewModelList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.viewModelSettings);
            this.splitContainer1.Size = new System.Drawing.Size(998, 679);
            this.splitContainer1.SplitterDistance = 171;
            this.splitContainer1.TabIndex = 1;
            // 
            // viewModelList
            // 
            this.viewModelList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.viewModelList.Location = new System.Drawing.Point(0, 0);
            this.viewModelList.Name = "viewModelList";
            this.viewModelList.Size = new System.Drawing.Size(250, 680);
            this.viewModelList.TabIndex = 0;
            // 
            // viewModelSettings
            // 
            this.viewModelSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewModelSettings.Location = new System.Drawing.Point(0, 0);
            this.viewModelSettings.Name = "viewModelSettings";
            this.viewModelSettings.Size = new System.Drawing.Size(823, 679);
            this.viewModelSettings.TabIndex = 0;
            this.viewModelSettings.ApplyLogit += new ModelSettingsView.ApplySettingsHandler(this.viewModelSettings_ApplyLogit);
            this.viewModelSettings.ApplyHB += new ModelSettingsView.ApplySettingsHandler(this.viewModelSettings_ApplyHB);
            // 
            // tabEstimation
            // 
            this.tabEstimation.Controls.Add(this.viewEstimation);
            this.tabEstimation.Name = "tabEstimation";
            this.tabEstimation.Size = new System.Drawing.Size(998, 679);
            this.tabEstimation.TabIndex = 7;
            this.tabEstimation.Title = "Estimate Models";
            // 
            // tabUtilities
            // 
            this.tabUtilities.Controls.Add(this.viewUtilityManager);
            this.tabUtilities.Name = "tabUtilities";
            this.tabUtilities.Size = new System.Drawing.Size(998, 679);
            this.tabUtilities.TabIndex = 4;
            this.tabUtilities.Title = "Utility Runs";
            // 
            // viewUtilityManager
            // 
            this.viewUtilityManager.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewUtilityManager.Location = new System.Drawing.Point(0, 0);
            this.viewUtilityManager.Name = "viewUtilityManager";
            this.viewUtilityManager.Size = new System.Drawing.Size(998, 679);
            this.viewUtilityManager.TabIndex = 0;
            // 
            // tabSimulator
            // 
            this.tabSimulator.Controls.Add(this.toolsSimulatorExtras);
            this.tabSimulator.Controls.Add(this.viewSimulator);
            this.tabSimulator.Name = "tabSimulator";
            this.tabSimulator.Size = new System.Drawing.Size(998, 679);
            this.tabSimulator.TabIndex = 5;
            this.tabSimulator.Title = "Simulations";
            // 
            // toolsSimulatorExtras
            // 
            this.toolsSimulatorExtras.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolsSimulatorExtras.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.tsbtNets,
            this.tsbtExcelExport});
            this.toolsSimulatorExtras.Location = new System.Drawing.Point(0, 0);
            this.toolsSimulatorExtras.Name = "toolsSimulatorExtras";
            this.toolsSimulatorExtras.Size = new System.Drawing.Size(998, 25);
            this.toolsSimulatorExtras.TabIndex = 1;
            this.toolsSimulatorExtras.Text = "toolStrip1";
            this.toolsSimulatorExtras.Visible = false;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtNets
            // 
            this.tsbtNets.Image = ((System.Drawing.Image)(resources.GetObject("tsbtNets.Image")));
            this.tsbtNets.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtNets.Name = "tsbtNets";
            this.tsbtNets.Size = new System.Drawing.Size(122, 22);
            this.tsbtNets.Text = "Netted Variables...";
            this.tsbtNets.ToolTipText = "Specify netted variables using dependent variables";
            this.tsbtNets.Click += new System.EventHandler(this.tsbtNets_Click);
            // 
            // tsbtExcelExport
            // 
            this.tsbtExcelExport.Image = ((System.Drawing.Image)(resources.GetObject("tsbtExcelExport.Image")));
            this.tsbtExcelExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtExcelExport.Name = "tsbtExcelExport";
            this.tsbtExcelExport.Size = new System.Drawing.Size(143, 22);
            this.tsbtExcelExport.Text = "Create Excel simulator";
            this.tsbtExcelExport.ToolTipText = "Create an Excel-based simulator spreadsheet";
            this.tsbtExcelExport.Click += new System.EventHandler(this.tsbtExcelExport_Click);
            // 
            // viewSimulator
            // 
            this.viewSimulator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewSimulator.Location = new System.Drawing.Point(0, 0);
            this.viewSimulator.Name = "viewSimulator";
            this.viewSimulator.Precision = 4;
            this.viewSimulator.Size = new System.Drawing.Size(998, 679);
            this.viewSimulator.TabIndex = 0;
            this.viewSimulator.AddScenario += new BRASATEC.Data.Simulation.CreateScenarioHandler(this.viewSimulator_AddScenario);
            this.viewSimulator.DuplicateScenario += new BRASATEC.Data.Simulation.ChangeScenarioHandler(this.viewSimulator_DuplicateScenario);
            this.viewSimulator.EditScenario += new BRASATEC.Data.Simulation.ChangeScenarioHandler(this.viewSimulator_EditScenario);
            this.viewSimulator.RemoveScenario += new BRASATEC.Data.Simulation.RemoveScenarioHandler(this.viewSimulator_RemoveScenario);
            this.viewSimulator.SimulateScenario += new BRASATEC.Data.Simulation.SimulationEventHandler(this.viewSimulator_SimulateScenario);
            // 
            // workerErrorCheck
            // 
            this.workerErrorCheck.DoWork += new System.ComponentModel.DoWorkEventHandler(this.workerErrorCheck_DoWork);
            // 
            // timerErrorCheck
            // 
            this.timerErrorCheck.Interval = 5000;
            this.timerErrorCheck.Tick += new System.EventHandler(this.timerErrorCheck_Tick);
            // 
            // menuProject
            // 
            this.menuProject.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFile,
            this.menuItemEdit});
            this.menuProject.Location = new System.Drawing.Point(0, 0);
            this.menuProject.Name = "menuProject";
            this.menuProject.Size = new System.Drawing.Size(1000, 24);
            this.menuProject.TabIndex = 8;
            this.menuProject.Visible = false;
            // 
            // menuItemFile
            // 
            this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparatorProject,
            this.menuItemFileSave,
            this.menuItemFileSaveAs,
            this.menuItemFileClose,
            this.toolStripSeparatorSaveResults,
            this.menuItemFileSaveCounts,
            this.menuItemFileSaveSimulations});
            this.menuItemFile.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.menuItemFile.Name = "menuItemFile";
            this.menuItemFile.Size = new System.Drawing.Size(37, 20);
            this.menuItemFile.Text = "&File";
            // 
            // toolStripSeparatorProject
            // 
            this.toolStripSeparatorProject.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparatorProject.MergeIndex = 2;
            this.toolStripSeparatorProject.Name = "toolStripSeparatorProject";
            this.toolStripSeparatorProject.Size = new System.Drawing.Size(204, 6);
            // 
            // menuItemFileSave
            // 
            this.menuItemFileSave.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemFileSave.MergeIndex = 3;
            this.menuItemFileSave.Name = "menuItemFileSave";
            this.menuItemFileSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.menuItemFileSave.Size = new System.Drawing.Size(207, 22);
            this.menuItemFileSave.Text = "&Save";
            this.menuItemFileSave.Click += new System.EventHandler(this.menuItemFileSave_Click);
            // 
            // menuItemFileSaveAs
            // 
            this.menuItemFileSaveAs.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemFileSaveAs.MergeIndex = 4;
            this.menuItemFileSaveAs.Name = "menuItemFileSaveAs";
            this.menuItemFileSaveAs.Size = new System.Drawing.Size(207, 22);
            this.menuItemFileSaveAs.Text = "Save &As...";
            this.menuItemFileSaveAs.Click += new System.EventHandler(this.menuItemFileSaveAs_Click);
            // 
            // menuItemFileClose
            // 
            this.menuItemFileClose.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemFileClose.MergeIndex = 5;
            this.menuItemFileClose.Name = "menuItemFileClose";
            this.menuItemFileClose.Size = new System.Drawing.Size(207, 22);
            this.menuItemFileClose.Text = "&Close";
            this.menuItemFileClose.Click += new System.EventHandler(this.menuItemFileClose_Click);
            // 
            // toolStripSeparatorSaveResults
            // 
            this.toolStripSeparatorSaveResults.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparatorSaveResults.MergeIndex = 6;
            this.toolStripSeparatorSaveResults.Name = "toolStripSeparatorSaveResults";
            this.toolStripSeparatorSaveResults.Size = new System.Drawing.Size(204, 6);
            // 
            // menuItemFileSaveCounts
            // 
            this.menuItemFileSaveCounts.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemFileSaveCounts.MergeIndex = 7;
            this.menuItemFileSaveCounts.Name = "menuItemFileSaveCounts";
            this.menuItemFileSaveCounts.Size = new System.Drawing.Size(207, 22);
            this.menuItemFileSaveCounts.Text = "Save Counts Results...";
            this.menuItemFileSaveCounts.Click += new System.EventHandler(this.menuItemFileSaveCounts_Click);
            // 
            // menuItemFileSaveSimulations
            // 
            this.menuItemFileSaveSimulations.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemFileSaveSimulations.MergeIndex = 8;
            this.menuItemFileSaveSimulations.Name = "menuItemFileSaveSimulations";
            this.menuItemFileSaveSimulations.Size = new System.Drawing.Size(207, 22);
            this.menuItemFileSaveSimulations.Text = "Save Simulation Results...";
            this.menuItemFileSaveSimulations.Click += new System.EventHandler(this.menuItemFileSaveSimulations_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemEditViewDataFile});
            this.menuItemEdit.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.menuItemEdit.Name = "menuItemEdit";
            this.menuItemEdit.Size = new System.Drawing.Size(39, 20);
            this.menuItemEdit.Text = "&Edit";
            // 
            // menuItemEditViewDataFile
            // 
            this.menuItemEditViewDataFile.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemEditViewDataFile.MergeIndex = 3;
            this.menuItemEditViewDataFile.Name = "menuItemEditViewDataFile";
            this.menuItemEditViewDataFile.Size = new System.Drawing.Size(156, 22);
            this.menuItemEditViewDataFile.Text = "&View Data File...";
            this.menuItemEditViewDataFile.Click += new System.EventHandler(this.menuItemEditViewDataFile_Click);
            // 
            // tableErrorCheck
            // 
            this.tableErrorCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableErrorCheck.ColumnCount = 1;
            this.tableErrorCheck.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableErrorCheck.Controls.Add(this.lblErrorSummary, 0, 0);
            this.tableErrorCheck.Controls.Add(this.listViewCheckList, 0, 1);
            this.tableErrorCheck.Location = new System.Drawing.Point(8, 23);
            this.tableErrorCheck.Name = "tableErrorCheck";
            this.tableErrorCheck.RowCount = 2;
            this.tableErrorCheck.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableErrorCheck.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableErrorCheck.Size = new System.Drawing.Size(982, 214);
            this.tableErrorCheck.TabIndex = 5;
            // 
            // viewFilterWeights
            // 
            this.viewFilterWeights.AutoScroll = true;
            this.viewFilterWeights.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewFilterWeights.Location = new System.Drawing.Point(0, 0);
            this.viewFilterWeights.Name = "viewFilterWeights";
            this.viewFilterWeights.Size = new System.Drawing.Size(998, 653);
            this.viewFilterWeights.TabIndex = 0;
            // 
            // viewEstimation
            // 
            this.viewEstimation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewEstimation.Location = new System.Drawing.Point(0, 0);
            this.viewEstimation.Name = "viewEstimation";
            this.viewEstimation.Size = new System.Drawing.Size(998, 679);
            this.viewEstimation.TabIndex = 0;
            // 
            // ProjectView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.menuProject);
            this.Controls.Add(this.tabStripMain);
            this.Name = "ProjectView";
            this.Size = new System.Drawing.Size(1000, 700);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ProjectView_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.tabStripMain)).EndInit();
            this.tabStripMain.ResumeLayout(false);
            this.tabHome.ResumeLayout(false);
            this.splitHome.Panel1.ResumeLayout(false);
            this.splitHome.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitHome)).EndInit();
            this.splitHome.ResumeLayout(false);
            this.groupErrors.ResumeLayout(false);
            this.groupNotes.ResumeLayout(false);
            this.tabData.ResumeLayout(false);
            this.groupDataFiles.ResumeLayout(false);
            this.tabVariables.ResumeLayout(false);
            this.tabFiltersWeights.ResumeLayout(false);
            this.restoreRespFilterWeights.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.restoreRespFilterWeights)).EndInit();
            this.restoreRespFilterWeights.ResumeLayout(false);
            this.tabCounts.ResumeLayout(false);
            this.tabModels.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabEstimation.ResumeLayout(false);
            this.tabUtilities.ResumeLayout(false);
            this.tabSimulator.ResumeLayout(false);
            this.tabSimulator.PerformLayout();
            this.toolsSimulatorExtras.ResumeLayout(false);
            this.toolsSimulatorExtras.PerformLayout();
            this.menuProject.ResumeLayout(false);
            this.menuProject.PerformLayout();
            this.tableErrorCheck.ResumeLayout(false);
            this.tableErrorCheck.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BRASATEC.Forms.Controls.TabStrip tabStripMain;
        private BRASATEC.Forms.Controls.TabStripItem tabHome;
        private System.Windows.Forms.SplitContainer splitHome;
        private BRASATEC.Forms.Controls.GroupPanel groupErrors;
        private System.Windows.Forms.Label lblErrorSummary;
        private BRASATEC.Forms.Controls.ErrorChecklistView listViewCheckList;
        private BRASATEC.Forms.Controls.GroupPanel groupNotes;
        private BRASATEC.Forms.Controls.RichTextBox richTextBoxNotes;
        private BRASATEC.Forms.Controls.TabStripItem tabData;
        private BRASATEC.Forms.Controls.GroupPanel groupDataFiles;
        private BRASATEC.Data.DemographicDataView viewDemographicFile;
        private BRASATEC.Forms.Controls.TabStripItem tabVariables;
        private BRASATEC.Forms.Controls.TabStripItem tabCounts;
        private BRASATEC.Forms.Controls.TabStripItem tabModels;
        private BRASATEC.Forms.Controls.TabStripItem tabUtilities;
        private BRASATEC.Forms.Controls.TabStripItem tabSimulator;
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
        private VariableInfoView viewVariableInfo;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private ModelSettingsView viewModelSettings;
        private ModelListView viewModelList;
        private BRASATEC.Forms.Controls.TabStripItem tabEstimation;
        private BRASATEC.Forms.Controls.TabStripItem tabFiltersWeights;
        private DataFileView viewDataFile;
        private BRASATEC.Forms.Controls.RestoreContainer restoreRespFilterWeights;
        private FilterWeightsView viewFilterWeights;
        private EstimationView viewEstimation;
        private UtilityManagerView viewUtilityManager;
        private BRASATEC.Data.Simulation.SimulatorView viewSimulator;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSaveResults;
        private System.Windows.Forms.ToolStripMenuItem menuItemFileSaveCounts;
        private System.Windows.Forms.ToolStripMenuItem menuItemFileSaveSimulations;
        private CountsView viewCounts;
        private System.Windows.Forms.ToolStrip toolsSimulatorExtras;
        private System.Windows.Forms.ToolStripButton tsbtExcelExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbtNets;
        private System.Windows.Forms.TableLayoutPanel tableErrorCheck;
    }
}
