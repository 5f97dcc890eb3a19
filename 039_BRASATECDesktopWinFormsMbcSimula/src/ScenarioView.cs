/*
 * A WinForms user control that edits one MBC simulation scenario in place. Initialize copies the
 * scenario's label, simulator type, reporting options, draw type, top-N count, independent
 * variable values, respondent filters and weights, and exponent into the controls. From then on,
 * the control handlers write edited values straight back into the scenario and its settings. The
 * _isInitializing flag stops SimulatorTypeChanged from rewriting the type while Initialize is
 * still setting the radio panels. Check gathers errors and warnings for the scenario's current
 * state. The height handlers restack the right-hand sections 5 pixels apart, and a nested helper
 * gives the grid a compacted list that leaves out dependent variables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Data.Abstractions;
using BRASATEC.Data.Demographics.Abstractions;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Project;
using BRASATEC.Desktop.WinForms.Application;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Desktop.WinForms.Data.Core;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using VariableType = BRASATEC.Data.Abstractions.VariableType;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    [ExcludeFromCodeCoverage]
    public class ScenarioView : UserControl
    {
        #region Class members

        private IVariableInfo _variableInfo;
        private INettedVariableInfo _nettedVarInfo;
        private IUtilityManager _utilityManager;
        private MBCScenario _scenario;
        private IScenarioManager _scenarioMgr;
        private IWinFormsApplicationSettings _appSettings;
        /// <summary>
        /// Holds the label as it was at Initialize, so Check does not report a kept label as a
        /// duplicate of itself.
        /// </summary>
        private string _oldLabel = string.Empty;
        /// <summary>
        /// True only while Initialize runs; SimulatorTypeChanged reads it to ignore the check
        /// changes Initialize makes.
        /// </summary>
        private bool _isInitializing;

        /// <summary>
        /// Maps a grid column, which counts only non-dependent variables, to the full variable
        /// index. For variables [Dep, A, B] it holds {0:1, 1:2}.
        /// </summary>
        private readonly Dictionary<int, int> _varColIndices = new Dictionary<int, int>();

        #endregion

        #region Designer members

        private IContainer components;
        private GroupPanel panelDepVars;
        private UtilitySelectionView viewUtilitySelection;
        private GroupPanel panelIndepVars;
        private MBCScenarioSpecGrid gridMenu;
        private GroupPanel groupRespFilters;
        private Panel panelRespFilters;
        private RespondentFilterView viewRespondentFilters;
        private CheckBox ckUseRespondentFilters;
        private GroupPanel groupRespWeights;
        private RespondentWeightView viewRespondentWeights;
        private GroupPanel panelGeneral;
        private TextBox txtLabel;
        private NumberSetting numTopNResults;
        private CheckBox ckSaveIndividualResults;
        private Label lblScenarioLabel;
        private CheckBox ckUsePointEstimates;
        private SplitContainer splitVarOptions;
        private GroupPanel groupExponent;
        private Button btApplyExponent;
        private NumberSetting numExponent;
        private Button btSensitivitySettings;
        private CheckBox ckSensitivity;
        private RadioPanel rdpCombinatorials;
        private ComboBox cbComboDrawType;
        private RadioPanel rdpChoiceProbabilities;
        private ToolTip tipScenario;
        private ComboBox cbReportNets;
        private TableLayoutPanel tableGeneral;
        private TableLayoutPanel tableProb;
        private TableLayoutPanel tableExponent;

        #endregion

        #region Event handlers

        /// <exclude/>
        public event HelpEventHandler SensitivityHelpRequested;

        #endregion

        #region Constructor

        public ScenarioView()
        {
            InitializeComponent();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gives the vertical scroll bar width when that bar is visible, or 0 otherwise. The
        /// centering handlers add it when they compute a panel's left edge.
        /// </summary>
        private int ScrollBarWidth
        {
            get { return VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0; }
        }

        /// <summary>
        /// Gets or sets whether the Respondent Filters section is closed.
        /// </summary>
        public bool RespFiltersClosed
        {
            get { return groupRespFilters.Closed; }
            set { groupRespFilters.Closed = value; }
        }

        /// <summary>
        /// Gets or sets whether the Respondent Weights section is closed.
        /// </summary>
        public bool RespWeightsClosed
        {
            get { return groupRespWeights.Closed; }
            set { groupRespWeights.Closed = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Must run before any handler fires, because the handlers dereference _scenario and the
        /// other fields set here. bNew only changes how many scenarios the manager must hold before
        /// the apply-exponent button is enabled.
        /// </summary>
        public void Initialize(bool bNew,
                   MBCScenario scenario,
                   IScenarioManager scenariomgr,
                   IVariableInfo varinfo,
                   INettedVariableInfo netinfo,
                   IDemographicData demographics,
                   IUtilityManager utilmgr,
                   IWinFormsApplicationSettings appsettings)
        {
            _variableInfo = varinfo;
            _nettedVarInfo = netinfo;
            _utilityManager = utilmgr;
            _scenario = scenario;
            _scenarioMgr = scenariomgr;
            _appSettings = appsettings;

            txtLabel.Text = scenario.Label;
            _oldLabel = scenario.Label;

            _isInitializing = true;

            // Both panels are set before the switch, so a type that matches no case still leaves a
            // panel checked. The switch then re-checks the panel that matches the stored type.
            rdpCombinatorials.Checked      = true;
            rdpChoiceProbabilities.Checked = true;

            switch (_scenario.Settings.Type)
            {
                case SimulatorType.ChoiceProbability:
                    rdpChoiceProbabilities.Checked = true;
                    ckSensitivity.Checked          = false;
                    break;
                // The combinatorial case leaves the sensitivity check box as it was.
                case SimulatorType.CombinatorialChoices:
                    rdpCombinatorials.Checked = true;
                    break;
                case SimulatorType.Sensitivity:
                    rdpChoiceProbabilities.Checked = true;
                    ckSensitivity.Checked          = true;
                    break;
            }

            // The settings button works only while sensitivity analysis is both enabled and
            // checked.
            btSensitivitySettings.Enabled = ckSensitivity.Enabled && ckSensitivity.Checked;

            ckUsePointEstimates.Checked = _scenario.Settings.UsePointEstimates;

            // The reporting choice is enabled only for choice probabilities, and only when at
            // least one netted variable exists.
            cbReportNets.Enabled = rdpChoiceProbabilities.Checked && _nettedVarInfo.VariableLabels.Count() > 0;
            // Each index must match the order of the Items added to cbReportNets in
            // InitializeComponent. A value matching no case leaves the selection unchanged.
            switch (_scenario.Settings.NettedVariableReport)
            {
                case NettedVariableReporting.DependentsAndNets:
                    cbReportNets.SelectedIndex = 0;
                    break;
                case NettedVariableReporting.DependentsOnly:
                    cbReportNets.SelectedIndex = 1;
                    break;
                case NettedVariableReporting.NetsOnly:
                    cbReportNets.SelectedIndex = 2;
                    break;
            }

            // These indices follow the Items order of cbComboDrawType, which is weighted draws,
            // draws, then point estimates.
            switch (_scenario.Settings.DrawType)
            {
                case CombinatorialDrawType.WeightedDraws:
                    cbComboDrawType.SelectedIndex = 0;
                    break;
                case CombinatorialDrawType.Draws:
                    cbComboDrawType.SelectedIndex = 1;
                    break;
                case CombinatorialDrawType.PointEstimates:
                    cbComboDrawType.SelectedIndex = 2;
                    break;
            }

            numTopNResults.Value             = _scenario.Settings.NumCombinationsToDisplay;
            ckSaveIndividualResults.Checked  = _scenario.Settings.SaveIndividualResults;

            // Rebuilds the column map and numbers non-dependent variables consecutively. Clearing
            // it first drops the map left from an earlier Initialize.
            var index = 0;
            _varColIndices.Clear();
            for (var i = 0; i < _variableInfo.VariableCount; i++)
            {
                if (_variableInfo.GetVariableType(i) == MbcVariableType.Dependent)
                {
                    continue;
                }

                _varColIndices[index++] = i;
            }

            // The helper presents the same compacted variable list, so grid column n matches
            // _varColIndices key n.
            gridMenu.Initialize(new SpecGridHelper(_variableInfo));

            // Option.Variables is indexed by the full variable index, while the grid is indexed by
            // column. For [Dep, A, B], gridMenu[0] gets vars[1] and gridMenu[1] gets vars[2].
            // Indexing vars[col] requires an entry for every variable.
            if (_scenario.Option != null && _scenario.Option.Variables != null)
            {
                var vars = _scenario.Option.Variables.Select(v => v.Value).ToArray();
                index = 0;
                for (var col = 0; col < _variableInfo.VariableCount; col++)
                {
                    if (_variableInfo.GetVariableType(col) == MbcVariableType.Dependent)
                    {
                        continue;
                    }

                    gridMenu[index++] = vars[col];
                }
            }

            viewUtilitySelection.Initialize(varinfo, utilmgr, scenario);

            // The filter view's enabled state follows the stored flag, as
            // ckUseRespondentFilters_CheckedChanged keeps it later.
            ckUseRespondentFilters.Checked = _scenario.Settings.RespondentFilterInfo.Enabled;
            viewRespondentFilters.Enabled = ckUseRespondentFilters.Checked;
            viewRespondentFilters.Initialize(new DemographicVariableInfoAdapter(demographics), _scenario.Settings.RespondentFilterInfo);

            viewRespondentWeights.Initialize(new DemographicVariableInfoAdapter(demographics), _scenario.Settings.RespondentWeightInfo);

            numExponent.Value = _scenario.Settings.Exponent;
            // For an existing scenario the count must exceed 1, so 2 scenarios enable the button
            // and 1 does not. For a new scenario, any stored scenario enables it.
            btApplyExponent.Enabled = _scenarioMgr.ScenarioCount > (bNew ? 0 : 1);

            _isInitializing = false;
        }

        /// <summary>
        /// Errors and warnings are collected together; nothing here stops on the first problem. The
        /// result reflects the scenario settings, plus the exponent and top-N controls' own
        /// validity.
        /// </summary>
        public ErrorQueryResultList Check()
        {
            var errorlist = new ErrorQueryResultList();

            // if no utility settings...
            bool nut = false;
            // A warning is raised only when every dependent variable has an empty utility set
            // name; one non-empty set is enough.
            foreach (int i in _variableInfo.DependentVariables)
            {
                if (!string.IsNullOrEmpty(_scenario.Settings.GetUtilitySet(i)))
                {
                    nut = true;
                }
            }
            if (!nut)
            {
                errorlist.Add(ErrorQueryResultType.Warning, "No utility runs have been specified.");
            }

            // if label is blank...
            if (string.IsNullOrEmpty(_scenario.Label))
            {
                errorlist.Add(ErrorQueryResultType.Error, "The scenario label is blank.");
            }

            // label already exists?
            if ((string.Compare(_oldLabel, _scenario.Label, true) != 0) && (_scenarioMgr.ScenarioLabels.Contains(_scenario.Label)))
            {
                errorlist.Add(ErrorQueryResultType.Error, "A scenario with this label already exists.");
            }

            // exponent not specified?
            if (!numExponent.IsValid())
            {
                errorlist.Add(ErrorQueryResultType.Error, "The exponent is not valid.");
            }

            // if 'Combination to Display' control is enabled, is the value valid?
            if (rdpCombinatorials.Checked)
            {
                if (!numTopNResults.IsValid())
                {
                    errorlist.Add(ErrorQueryResultType.Error, "The 'Top combinations to display' is not valid.");
                }
            }

            // variable option not specified?
            if (_scenario.Option != null && _scenario.Option.Variables != null && _scenario.Option.Variables
                .Select((v, i) => new {Var = v, Index = i})
                .Any(v =>
                    (!_variableInfo.DependentVariables.Contains(v.Index)) &&
                    string.IsNullOrWhiteSpace(v.Var.Value)))
            {
                errorlist.Add(ErrorQueryResultType.Warning, "One or more variables does not have a value specified.");
            }

            // The filter settings must implement ISupportErrorQueries, or this cast throws. Their
            // own errors are appended to the list.
            var result = (ISupportErrorQueries)_scenario.Settings.RespondentFilterInfo;
            errorlist.AddRange(result.QueryErrors(null));

            return errorlist;
        }

        #endregion

        #region Control event handlers

        private void txtLabel_TextChanged(object sender, EventArgs e)
        {
            // The stored label is trimmed, so Check tests for blanks and duplicates after
            // trimming.
            _scenario.Label = txtLabel.Text.Trim();
        }

        /// <summary>
        /// Both radio panels and the sensitivity check box are wired here. The type is derived from
        /// all three: choice probabilities with sensitivity checked gives Sensitivity, and without
        /// it gives ChoiceProbability.
        /// </summary>
        private void SimulatorTypeChanged(object sender, EventArgs e)
        {
            if (_isInitializing)
            {
                return;
            }

            if (rdpChoiceProbabilities.Checked)
            {
                _scenario.Settings.Type = ckSensitivity.Checked 
                                             ? SimulatorType.Sensitivity 
                                             : SimulatorType.ChoiceProbability;
            }
            else if (rdpCombinatorials.Checked)
            {
                _scenario.Settings.Type = SimulatorType.CombinatorialChoices;
            }

            btSensitivitySettings.Enabled = ckSensitivity.Enabled && ckSensitivity.Checked;

            // section for adding netted variables
            cbReportNets.Enabled = rdpChoiceProbabilities.Checked && _nettedVarInfo.VariableLabels.Count() > 0;
        }

        private void ckUsePointEstimates_CheckedChanged(object sender, EventArgs e)
        {
            _scenario.Settings.UsePointEstimates = ckUsePointEstimates.Checked;
        }

        private void cbReportNets_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A selected index of -1, or any other index outside 0 to 2, leaves the stored
            // reporting mode unchanged.
            switch (cbReportNets.SelectedIndex)
            {
                case 0:
                    _scenario.Settings.NettedVariableReport = NettedVariableReporting.DependentsAndNets;
                    break;
                case 1:
                    _scenario.Settings.NettedVariableReport = NettedVariableReporting.DependentsOnly;
                    break;
                case 2:
                    _scenario.Settings.NettedVariableReport = NettedVariableReporting.NetsOnly;
                    break;
            }
        }

        /// <summary>
        /// The dialog edits a clone of the sensitivity tables, and its tables are stored only when
        /// the user presses OK. Help requests from the dialog are raised again as
        /// SensitivityHelpRequested.
        /// </summary>
        private void btSensitivitySettings_Click(object sender, EventArgs e)
        {
            var frm = new SensitivitySpecForm();
            _appSettings.FormStateManager.Attach(frm);
            frm.HelpRequested += (o, he) => SensitivityHelpRequested?.Invoke(o, he);
            frm.Initialize(_scenario.Settings.SensitivityTables.Clone(), _variableInfo, _nettedVarInfo, _appSettings);

            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                _scenario.Settings.SensitivityTables = frm.Tables;
            }
        }

        private void cbComboDrawType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The indices follow the Items order of cbComboDrawType; a value outside 0 to 2
            // changes nothing.
            switch (cbComboDrawType.SelectedIndex)
            {
                case 0:
                    _scenario.Settings.DrawType = CombinatorialDrawType.WeightedDraws;
                    break;
                case 1:
                    _scenario.Settings.DrawType = CombinatorialDrawType.Draws;
                    break;
                case 2:
                    _scenario.Settings.DrawType = CombinatorialDrawType.PointEstimates;
                    break;
            }
        }

        private void numTopNResults_ValueChanged(object sender, EventArgs e)
        {
            // The designer limits this setting to whole numbers from 1 to 1000, with a default of
            // 10.
            _scenario.Settings.NumCombinationsToDisplay = Convert.ToInt32(numTopNResults.Value);
        }

        private void ckSaveIndividualResults_CheckedChanged(object sender, EventArgs e)
        {
            _scenario.Settings.SaveIndividualResults = ckSaveIndividualResults.Checked;
        }

        /// <summary>
        /// var is a grid column, not a variable index. For [Dep, A, B], column 0 writes
        /// Option.Variables[1].
        /// </summary>
        private void gridMenu_ValueChanged(int var, object value)
        {
            _scenario.Option.Variables[_varColIndices[var]].Value = Convert.ToString(value);
        }

        /// <summary>
        /// Each lower section is placed 5 pixels under the one above, and the control's height is
        /// set to the exponent group's bottom. With panelDepVars bottom at 530, the filters move to
        /// top 535, as in the designer layout.
        /// </summary>
        private void panelDepVars_HeightChanged(object sender, int iNumPixels)
        {
            groupRespFilters.Top = panelDepVars.Bottom + 5;
            groupRespWeights.Top = groupRespFilters.Bottom + 5;
            groupExponent.Top = groupRespWeights.Bottom + 5;
            Height = groupExponent.Bottom;
        }

        private void ckUseRespondentFilters_CheckedChanged(object sender, EventArgs e)
        {
            _scenario.Settings.RespondentFilterInfo.Enabled = ckUseRespondentFilters.Checked;
            viewRespondentFilters.Enabled = ckUseRespondentFilters.Checked;
        }

        /// <summary>
        /// The designer surface skips this. Centering adds the scroll bar width and clamps at 0. A
        /// 496-wide group with a 400-wide panel and no scroll bar gives left (496 - 400 + 0) / 2 =
        /// 48.
        /// </summary>
        private void groupRespFilters_SizeChanged(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }

            // center the panel containing the filters on the groupbox
            panelRespFilters.Left = Math.Max((groupRespFilters.Width - panelRespFilters.Width + ScrollBarWidth) / 2, 0);
        }

        /// <summary>
        /// Only the sections below the filters move, and then the control's height is updated.
        /// </summary>
        private void groupRespFilters_HeightChanged(object sender, int iNumPixels)
        {
            groupRespWeights.Top = groupRespFilters.Bottom + 5;
            groupExponent.Top = groupRespWeights.Bottom + 5;
            Height = groupExponent.Bottom;
        }

        /// <summary>
        /// This uses the same centering and clamping as the filters panel, applied to the weights
        /// view.
        /// </summary>
        private void groupRespWeights_SizeChanged(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }

            // center the panel containing this control on the groupbox
            viewRespondentWeights.Left = Math.Max((groupRespWeights.Width - viewRespondentWeights.Width + ScrollBarWidth) / 2, 0);
        }

        /// <summary>
        /// Only the exponent group moves, and then the control's height follows its bottom.
        /// </summary>
        private void groupRespWeights_HeightChanged(object sender, int iNumPixels)
        {
            groupExponent.Top = groupRespWeights.Bottom + 5;
            Height = groupExponent.Bottom;
        }

        private void numExponent_ValueChanged(object sender, EventArgs e)
        {
            _scenario.Settings.Exponent = numExponent.Value;
        }

        /// <summary>
        /// The exponent group is the lowest section, so its bottom sets the control's height.
        /// </summary>
        private void groupExponent_HeightChanged(object sender, int iNumPixels)
        {
            Height = groupExponent.Bottom;
        }

        /// <summary>
        /// The choices leave out this scenario's own label. The current exponent is copied into
        /// every selected scenario, looked up by label through the manager's indexer.
        /// </summary>
        private void btApplyExponent_Click(object sender, EventArgs e)
        {
            var frm             = new ApplyToSelectedForm();
            frm.Text            = "Apply exponent to other scenarios";
            frm.OptionHeader    = "Scenario";
            frm.Options         = _scenarioMgr.ScenarioLabels.Where(l => l != _scenario.Label).ToArray();

            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                var scenarios = frm.SelectedOptions;
                foreach (var label in frm.SelectedOptions)
                {
                    _scenarioMgr[label].Settings.Exponent = _scenario.Settings.Exponent;
                }
            }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Items order of each combo box here must match the index switches in Initialize and
        /// in the selection handlers. SimulatorTypeChanged is attached to three controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.panelDepVars = new GroupPanel();
            this.panelIndepVars = new GroupPanel();
            this.groupRespFilters = new GroupPanel();
            this.panelRespFilters = new Panel();
            this.viewRespondentFilters = new RespondentFilterView();
            this.ckUseRespondentFilters = new CheckBox();
            this.groupRespWeights = new GroupPanel();
            this.viewRespondentWeights = new RespondentWeightView();
            this.panelGeneral = new GroupPanel();
            this.rdpCombinatorials = new RadioPanel();
            this.cbComboDrawType = new ComboBox();
            this.numTopNResults = new NumberSetting();
            this.rdpChoiceProbabilities = new RadioPanel();
            this.cbReportNets = new ComboBox();
            this.ckSensitivity = new CheckBox();
            this.btSensitivitySettings = new Button();
            this.ckUsePointEstimates = new CheckBox();
            this.ckSaveIndividualResults = new CheckBox();
            this.lblScenarioLabel = new Label();
            this.txtLabel = new TextBox();
            this.splitVarOptions = new SplitContainer();
            this.groupExponent = new GroupPanel();
            this.btApplyExponent = new Button();
            this.numExponent = new NumberSetting();
            this.tipScenario = new ToolTip(this.components);
            this.tableGeneral = new TableLayoutPanel();
            this.tableProb = new TableLayoutPanel();
            this.tableExponent = new TableLayoutPanel();
            this.gridMenu = new MBCScenarioSpecGrid();
            this.viewUtilitySelection = new UtilitySelectionView();
            this.panelDepVars.SuspendLayout();
            this.panelIndepVars.SuspendLayout();
            this.groupRespFilters.SuspendLayout();
            this.panelRespFilters.SuspendLayout();
            this.groupRespWeights.SuspendLayout();
            this.panelGeneral.SuspendLayout();
            this.rdpCombinatorials.SuspendLayout();
            this.rdpChoiceProbabilities.SuspendLayout();
            ((ISupportInitialize)this.splitVarOptions).BeginInit();
            this.splitVarOptions.Panel1.SuspendLayout();
            this.splitVarOptions.Panel2.SuspendLayout();
            this.splitVarOptions.SuspendLayout();
            this.groupExponent.SuspendLayout();
            this.tableGeneral.SuspendLayout();
            this.tableProb.SuspendLayout();
            this.tableExponent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDepVars
            // 
            this.panelDepVars.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panelDepVars.BackColor = SystemColors.Window;
            this.panelDepVars.Controls.Add(this.viewUtilitySelection);
            this.panelDepVars.Location = new Point(0, 270);
            this.panelDepVars.Margin = new Padding(0, 5, 0, 0);
            this.panelDepVars.Name = "panelDepVars";
            this.panelDepVars.Size = new Size(496, 260);
            this.panelDepVars.TabIndex = 1;
            this.panelDepVars.TabStop = false;
            this.panelDepVars.Text = "Dependent Variable Utilities";
            this.panelDepVars.HeightChanged += new HeightChangedHandler(this.panelDepVars_HeightChanged);
            // 
            // panelIndepVars
            // 
            this.panelIndepVars.BackColor = SystemColors.Window;
            this.panelIndepVars.Controls.Add(this.gridMenu);
            this.panelIndepVars.Dock = DockStyle.Fill;
            this.panelIndepVars.Location = new Point(0, 0);
            this.panelIndepVars.Margin = new Padding(0, 5, 0, 0);
            this.panelIndepVars.Name = "panelIndepVars";
            this.panelIndepVars.ShowClose = false;
            this.panelIndepVars.Size = new Size(300, 860);
            this.panelIndepVars.TabIndex = 0;
            this.panelIndepVars.TabStop = false;
            this.panelIndepVars.Text = "Independent Variables";
            // 
            // groupRespFilters
            // 
            this.groupRespFilters.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupRespFilters.BackColor = SystemColors.Window;
            this.groupRespFilters.Controls.Add(this.panelRespFilters);
            this.groupRespFilters.Location = new Point(0, 535);
            this.groupRespFilters.Margin = new Padding(0, 5, 0, 0);
            this.groupRespFilters.Name = "groupRespFilters";
            this.groupRespFilters.Size = new Size(496, 205);
            this.groupRespFilters.TabIndex = 2;
            this.groupRespFilters.TabStop = false;
            this.groupRespFilters.Text = "Respondent Filters";
            this.groupRespFilters.HeightChanged += new HeightChangedHandler(this.groupRespFilters_HeightChanged);
            this.groupRespFilters.SizeChanged += new EventHandler(this.groupRespFilters_SizeChanged);
            // 
            // panelRespFilters
            // 
            this.panelRespFilters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.panelRespFilters.Controls.Add(this.viewRespondentFilters);
            this.panelRespFilters.Controls.Add(this.ckUseRespondentFilters);
            this.panelRespFilters.Location = new Point(0, 20);
            this.panelRespFilters.Margin = new Padding(0);
            this.panelRespFilters.Name = "panelRespFilters";
            this.panelRespFilters.Padding = new Padding(3);
            this.panelRespFilters.Size = new Size(400, 185);
            this.panelRespFilters.TabIndex = 0;
            // 
            // viewRespondentFilters
            // 
            this.viewRespondentFilters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.viewRespondentFilters.Location = new Point(0, 32);
            this.viewRespondentFilters.Name = "viewRespondentFilters";
            this.viewRespondentFilters.ReadOnly = false;
            this.viewRespondentFilters.Size = new Size(400, 153);
            this.viewRespondentFilters.TabIndex = 1;
            // 
            // ckUseRespondentFilters
            // 
            this.ckUseRespondentFilters.CheckAlign = ContentAlignment.MiddleRight;
            this.ckUseRespondentFilters.Location = new Point(6, 6);
            this.ckUseRespondentFilters.Name = "ckUseRespondentFilters";
            this.ckUseRespondentFilters.Size = new Size(327, 20);
            this.ckUseRespondentFilters.TabIndex = 0;
            this.ckUseRespondentFilters.Text = "Use respondent filters";
            this.ckUseRespondentFilters.TextAlign = ContentAlignment.MiddleRight;
            this.ckUseRespondentFilters.CheckedChanged += new EventHandler(this.ckUseRespondentFilters_CheckedChanged);
            // 
            // groupRespWeights
            // 
            this.groupRespWeights.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupRespWeights.BackColor = SystemColors.Window;
            this.groupRespWeights.Controls.Add(this.viewRespondentWeights);
            this.groupRespWeights.Location = new Point(0, 745);
            this.groupRespWeights.Margin = new Padding(0, 5, 0, 0);
            this.groupRespWeights.Name = "groupRespWeights";
            this.groupRespWeights.Size = new Size(496, 50);
            this.groupRespWeights.TabIndex = 3;
            this.groupRespWeights.TabStop = false;
            this.groupRespWeights.Text = "Respondent Weights";
            this.groupRespWeights.HeightChanged += new HeightChangedHandler(this.groupRespWeights_HeightChanged);
            this.groupRespWeights.SizeChanged += new EventHandler(this.groupRespWeights_SizeChanged);
            // 
            // viewRespondentWeights
            // 
            this.viewRespondentWeights.Location = new Point(0, 23);
            this.viewRespondentWeights.Name = "viewRespondentWeights";
            this.viewRespondentWeights.NoneText = "Do not weight respondents";
            this.viewRespondentWeights.Size = new Size(400, 21);
            this.viewRespondentWeights.TabIndex = 0;
            // 
            // panelGeneral
            // 
            this.panelGeneral.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panelGeneral.BackColor = SystemColors.Window;
            this.panelGeneral.Controls.Add(this.tableGeneral);
            this.panelGeneral.Location = new Point(0, 0);
            this.panelGeneral.Margin = new Padding(0);
            this.panelGeneral.Name = "panelGeneral";
            this.panelGeneral.ShowClose = false;
            this.panelGeneral.Size = new Size(496, 265);
            this.panelGeneral.TabIndex = 0;
            this.panelGeneral.TabStop = false;
            this.panelGeneral.Text = "General";
            // 
            // rdpCombinatorials
            // 
            this.rdpCombinatorials.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rdpCombinatorials.BackColor = SystemColors.Window;
            this.tableGeneral.SetColumnSpan(this.rdpCombinatorials, 2);
            this.rdpCombinatorials.Controls.Add(this.cbComboDrawType);
            this.rdpCombinatorials.Controls.Add(this.numTopNResults);
            this.rdpCombinatorials.Location = new Point(6, 137);
            this.rdpCombinatorials.Margin = new Padding(6, 3, 3, 8);
            this.rdpCombinatorials.Name = "rdpCombinatorials";
            this.rdpCombinatorials.ShowClose = false;
            this.rdpCombinatorials.Size = new Size(487, 77);
            this.rdpCombinatorials.TabIndex = 3;
            this.rdpCombinatorials.TabStop = false;
            this.rdpCombinatorials.Text = "Simulate Choice Combinations";
            this.rdpCombinatorials.CheckedChanged += new EventHandler(this.SimulatorTypeChanged);
            // 
            // cbComboDrawType
            // 
            this.cbComboDrawType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbComboDrawType.FormattingEnabled = true;
            this.cbComboDrawType.Items.AddRange(new object[] {
            "Use weighted draws",
            "Use draws",
            "Use point estimates"});
            this.cbComboDrawType.Location = new Point(21, 23);
            this.cbComboDrawType.Name = "cbComboDrawType";
            this.cbComboDrawType.Size = new Size(250, 21);
            this.cbComboDrawType.TabIndex = 0;
            this.cbComboDrawType.SelectedIndexChanged += new EventHandler(this.cbComboDrawType_SelectedIndexChanged);
            // 
            // numTopNResults
            // 
            this.numTopNResults.AllowDecimal = false;
            this.numTopNResults.AllowNegative = false;
            this.numTopNResults.AutoSize = true;
            this.numTopNResults.Default = 10D;
            this.numTopNResults.ErrorColor = Color.Red;
            this.numTopNResults.Location = new Point(21, 50);
            this.numTopNResults.Max = 1000D;
            this.numTopNResults.Min = 1D;
            this.numTopNResults.Name = "numTopNResults";
            this.numTopNResults.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Left;
            this.numTopNResults.NumberFieldWidth = 40;
            this.numTopNResults.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numTopNResults.Size = new Size(224, 20);
            this.numTopNResults.TabIndex = 1;
            this.numTopNResults.Text = "Top combinations to display";
            this.numTopNResults.TextAlign = ContentAlignment.MiddleLeft;
            this.numTopNResults.TextColor = SystemColors.ControlText;
            this.numTopNResults.Value = 10D;
            this.numTopNResults.ValueChanged += new EventHandler(this.numTopNResults_ValueChanged);
            // 
            // rdpChoiceProbabilities
            // 
            this.rdpChoiceProbabilities.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rdpChoiceProbabilities.BackColor = SystemColors.Window;
            this.tableGeneral.SetColumnSpan(this.rdpChoiceProbabilities, 2);
            this.rdpChoiceProbabilities.Controls.Add(this.tableProb);
            this.rdpChoiceProbabilities.Location = new Point(6, 34);
            this.rdpChoiceProbabilities.Margin = new Padding(6, 3, 3, 8);
            this.rdpChoiceProbabilities.Name = "rdpChoiceProbabilities";
            this.rdpChoiceProbabilities.ShowClose = false;
            this.rdpChoiceProbabilities.Size = new Size(487, 92);
            this.rdpChoiceProbabilities.TabIndex = 2;
            this.rdpChoiceProbabilities.TabStop = false;
            this.rdpChoiceProbabilities.Text = "Simulate Choice Probabilities";
            this.rdpChoiceProbabilities.CheckedChanged += new EventHandler(this.SimulatorTypeChanged);
            // 
            // cbReportNets
            // 
            this.tableProb.SetColumnSpan(this.cbReportNets, 2);
            this.cbReportNets.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbReportNets.FormattingEnabled = true;
            this.cbReportNets.Items.AddRange(new object[] {
            "Report Dependent & Netted Variables",
            "Report Dependent Variables only",
            "Report Netted Variables only"});
            this.cbReportNets.Location = new Point(0, 46);
            this.cbReportNets.Margin = new Padding(0);
            this.cbReportNets.Name = "cbReportNets";
            this.cbReportNets.Size = new Size(250, 21);
            this.cbReportNets.TabIndex = 3;
            this.cbReportNets.SelectedIndexChanged += new EventHandler(this.cbReportNets_SelectedIndexChanged);
            // 
            // ckSensitivity
            // 
            this.ckSensitivity.AutoSize = true;
            this.ckSensitivity.Location = new Point(0, 5);
            this.ckSensitivity.Margin = new Padding(0, 5, 0, 0);
            this.ckSensitivity.Name = "ckSensitivity";
            this.ckSensitivity.Size = new Size(114, 17);
            this.ckSensitivity.TabIndex = 0;
            this.ckSensitivity.Text = "Sensitivity Analysis";
            this.ckSensitivity.UseVisualStyleBackColor = true;
            this.ckSensitivity.CheckedChanged += new EventHandler(this.SimulatorTypeChanged);
            // 
            // btSensitivitySettings
            // 
            this.btSensitivitySettings.AutoSize = true;
            this.btSensitivitySettings.Location = new Point(114, 0);
            this.btSensitivitySettings.Margin = new Padding(0);
            this.btSensitivitySettings.Name = "btSensitivitySettings";
            this.btSensitivitySettings.Size = new Size(75, 23);
            this.btSensitivitySettings.TabIndex = 1;
            this.btSensitivitySettings.Text = "Settings...";
            this.btSensitivitySettings.UseVisualStyleBackColor = true;
            this.btSensitivitySettings.Click += new EventHandler(this.btSensitivitySettings_Click);
            // 
            // ckUsePointEstimates
            // 
            this.ckUsePointEstimates.AutoSize = true;
            this.tableProb.SetColumnSpan(this.ckUsePointEstimates, 2);
            this.ckUsePointEstimates.Location = new Point(0, 26);
            this.ckUsePointEstimates.Margin = new Padding(0, 3, 0, 0);
            this.ckUsePointEstimates.Name = "ckUsePointEstimates";
            this.ckUsePointEstimates.Size = new Size(269, 17);
            this.ckUsePointEstimates.TabIndex = 2;
            this.ckUsePointEstimates.Text = "For HB utilities, use point estimates instead of draws";
            this.ckUsePointEstimates.UseVisualStyleBackColor = true;
            this.ckUsePointEstimates.CheckedChanged += new EventHandler(this.ckUsePointEstimates_CheckedChanged);
            // 
            // ckSaveIndividualResults
            // 
            this.ckSaveIndividualResults.AutoSize = true;
            this.tableGeneral.SetColumnSpan(this.ckSaveIndividualResults, 2);
            this.ckSaveIndividualResults.Location = new Point(9, 222);
            this.ckSaveIndividualResults.Margin = new Padding(9, 0, 0, 0);
            this.ckSaveIndividualResults.Name = "ckSaveIndividualResults";
            this.ckSaveIndividualResults.Size = new Size(214, 17);
            this.ckSaveIndividualResults.TabIndex = 4;
            this.ckSaveIndividualResults.Text = "Display individual results when available";
            this.tipScenario.SetToolTip(this.ckSaveIndividualResults, "Individual results are not available for Logit utilities or Sensitivity Analysis");
            this.ckSaveIndividualResults.UseVisualStyleBackColor = true;
            this.ckSaveIndividualResults.CheckedChanged += new EventHandler(this.ckSaveIndividualResults_CheckedChanged);
            // 
            // lblScenarioLabel
            // 
            this.lblScenarioLabel.AutoSize = true;
            this.lblScenarioLabel.Location = new Point(3, 7);
            this.lblScenarioLabel.Margin = new Padding(3, 7, 3, 3);
            this.lblScenarioLabel.Name = "lblScenarioLabel";
            this.lblScenarioLabel.Size = new Size(33, 13);
            this.lblScenarioLabel.TabIndex = 0;
            this.lblScenarioLabel.Text = "Label";
            // 
            // txtLabel
            // 
            this.txtLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtLabel.Location = new Point(39, 3);
            this.txtLabel.Margin = new Padding(0, 3, 0, 8);
            this.txtLabel.Name = "txtLabel";
            this.txtLabel.Size = new Size(457, 20);
            this.txtLabel.TabIndex = 1;
            this.txtLabel.TextChanged += new EventHandler(this.txtLabel_TextChanged);
            // 
            // splitVarOptions
            // 
            this.splitVarOptions.Dock = DockStyle.Fill;
            this.splitVarOptions.FixedPanel = FixedPanel.Panel1;
            this.splitVarOptions.Location = new Point(0, 0);
            this.splitVarOptions.Name = "splitVarOptions";
            this.splitVarOptions.Panel1.Controls.Add(this.panelIndepVars);
            this.splitVarOptions.Panel2.AutoScroll = true;
            this.splitVarOptions.Panel2.Controls.Add(this.groupExponent);
            this.splitVarOptions.Panel2.Controls.Add(this.panelGeneral);
            this.splitVarOptions.Panel2.Controls.Add(this.groupRespWeights);
            this.splitVarOptions.Panel2.Controls.Add(this.groupRespFilters);
            this.splitVarOptions.Panel2.Controls.Add(this.panelDepVars);
            this.splitVarOptions.Size = new Size(800, 860);
            this.splitVarOptions.SplitterDistance = 300;
            this.splitVarOptions.TabIndex = 0;
            // 
            // groupExponent
            // 
            this.groupExponent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupExponent.BackColor = SystemColors.Window;
            this.groupExponent.Controls.Add(this.tableExponent);
            this.groupExponent.Location = new Point(0, 800);
            this.groupExponent.Margin = new Padding(0, 5, 0, 0);
            this.groupExponent.Name = "groupExponent";
            this.groupExponent.Size = new Size(496, 60);
            this.groupExponent.TabIndex = 4;
            this.groupExponent.TabStop = false;
            this.groupExponent.Text = "Exponent";
            this.groupExponent.HeightChanged += new HeightChangedHandler(this.groupExponent_HeightChanged);
            // 
            // btApplyExponent
            // 
            this.btApplyExponent.AutoSize = true;
            this.btApplyExponent.Location = new Point(128, 0);
            this.btApplyExponent.Margin = new Padding(0);
            this.btApplyExponent.Name = "btApplyExponent";
            this.btApplyExponent.Size = new Size(160, 23);
            this.btApplyExponent.TabIndex = 1;
            this.btApplyExponent.Text = "Apply to other scenarios...";
            this.btApplyExponent.UseVisualStyleBackColor = true;
            this.btApplyExponent.Click += new EventHandler(this.btApplyExponent_Click);
            // 
            // numExponent
            // 
            this.numExponent.AllowDecimal = true;
            this.numExponent.AllowNegative = false;
            this.numExponent.Default = 1D;
            this.numExponent.ErrorColor = Color.Red;
            this.numExponent.Location = new Point(0, 2);
            this.numExponent.Margin = new Padding(0, 2, 8, 0);
            this.numExponent.Max = 100D;
            this.numExponent.Min = 0D;
            this.numExponent.Name = "numExponent";
            this.numExponent.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Left;
            this.numExponent.NumberFieldWidth = 40;
            this.numExponent.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numExponent.Size = new Size(120, 20);
            this.numExponent.TabIndex = 0;
            this.numExponent.Text = "Exponent";
            this.numExponent.TextAlign = ContentAlignment.MiddleLeft;
            this.numExponent.TextColor = SystemColors.ControlText;
            this.numExponent.Value = 1D;
            this.numExponent.ValueChanged += new EventHandler(this.numExponent_ValueChanged);
            // 
            // tableGeneral
            // 
            this.tableGeneral.ColumnCount = 2;
            this.tableGeneral.ColumnStyles.Add(new ColumnStyle());
            this.tableGeneral.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableGeneral.Controls.Add(this.lblScenarioLabel, 0, 0);
            this.tableGeneral.Controls.Add(this.ckSaveIndividualResults, 0, 3);
            this.tableGeneral.Controls.Add(this.rdpCombinatorials, 0, 2);
            this.tableGeneral.Controls.Add(this.txtLabel, 1, 0);
            this.tableGeneral.Controls.Add(this.rdpChoiceProbabilities, 0, 1);
            this.tableGeneral.Dock = DockStyle.Fill;
            this.tableGeneral.Location = new Point(0, 20);
            this.tableGeneral.Name = "tableGeneral";
            this.tableGeneral.RowCount = 4;
            this.tableGeneral.RowStyles.Add(new RowStyle());
            this.tableGeneral.RowStyles.Add(new RowStyle());
            this.tableGeneral.RowStyles.Add(new RowStyle());
            this.tableGeneral.RowStyles.Add(new RowStyle());
            this.tableGeneral.Size = new Size(496, 245);
            this.tableGeneral.TabIndex = 5;
            // 
            // tableProb
            // 
            this.tableProb.ColumnCount = 2;
            this.tableProb.ColumnStyles.Add(new ColumnStyle());
            this.tableProb.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableProb.Controls.Add(this.btSensitivitySettings, 1, 0);
            this.tableProb.Controls.Add(this.cbReportNets, 0, 2);
            this.tableProb.Controls.Add(this.ckSensitivity, 0, 0);
            this.tableProb.Controls.Add(this.ckUsePointEstimates, 0, 1);
            this.tableProb.Location = new Point(21, 20);
            this.tableProb.Name = "tableProb";
            this.tableProb.RowCount = 3;
            this.tableProb.RowStyles.Add(new RowStyle());
            this.tableProb.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableProb.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableProb.Size = new Size(463, 70);
            this.tableProb.TabIndex = 2;
            // 
            // tableExponent
            // 
            this.tableExponent.AutoSize = true;
            this.tableExponent.ColumnCount = 2;
            this.tableExponent.ColumnStyles.Add(new ColumnStyle());
            this.tableExponent.ColumnStyles.Add(new ColumnStyle());
            this.tableExponent.Controls.Add(this.numExponent, 0, 0);
            this.tableExponent.Controls.Add(this.btApplyExponent, 1, 0);
            this.tableExponent.Location = new Point(3, 23);
            this.tableExponent.Name = "tableExponent";
            this.tableExponent.RowCount = 1;
            this.tableExponent.RowStyles.Add(new RowStyle());
            this.tableExponent.Size = new Size(288, 23);
            this.tableExponent.TabIndex = 2;
            // 
            // gridMenu
            // 
            this.gridMenu.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gridMenu.Location = new Point(3, 23);
            this.gridMenu.Name = "gridMenu";
            this.gridMenu.Size = new Size(294, 834);
            this.gridMenu.TabIndex = 0;
            this.gridMenu.ValueChanged += new MBCScenarioSpecGrid.ValueChangedHandler(this.gridMenu_ValueChanged);
            // 
            // viewUtilitySelection
            // 
            this.viewUtilitySelection.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.viewUtilitySelection.Location = new Point(3, 23);
            this.viewUtilitySelection.Name = "viewUtilitySelection";
            this.viewUtilitySelection.Size = new Size(490, 234);
            this.viewUtilitySelection.TabIndex = 0;
            // 
            // ScenarioView
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.splitVarOptions);
            this.Name = "ScenarioView";
            this.Size = new Size(800, 860);
            this.panelDepVars.ResumeLayout(false);
            this.panelIndepVars.ResumeLayout(false);
            this.groupRespFilters.ResumeLayout(false);
            this.panelRespFilters.ResumeLayout(false);
            this.groupRespWeights.ResumeLayout(false);
            this.panelGeneral.ResumeLayout(false);
            this.rdpCombinatorials.ResumeLayout(false);
            this.rdpCombinatorials.PerformLayout();
            this.rdpChoiceProbabilities.ResumeLayout(false);
            this.splitVarOptions.Panel1.ResumeLayout(false);
            this.splitVarOptions.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitVarOptions).EndInit();
            this.splitVarOptions.ResumeLayout(false);
            this.groupExponent.ResumeLayout(false);
            this.groupExponent.PerformLayout();
            this.tableGeneral.ResumeLayout(false);
            this.tableGeneral.PerformLayout();
            this.tableProb.ResumeLayout(false);
            this.tableProb.PerformLayout();
            this.tableExponent.ResumeLayout(false);
            this.tableExponent.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Helper classes

        /// <summary>
        /// Gives the spec grid a compacted variable list in which dependent variables are dropped.
        /// Each grid index is translated back to the full variable index through _variableIndex.
        /// </summary>
        class SpecGridHelper : IProjectDataProvider
        {
            readonly Dictionary<int, int> _variableIndex = new Dictionary<int, int>();
            private readonly IVariableInfo _variableInfo;
            
            public SpecGridHelper(IVariableInfo varinfo)
            {
                _variableInfo = varinfo;
                _variableIndex.Clear();
                for (var i = 0; i < _variableInfo.VariableCount; i++)
                {
                    if (_variableInfo.GetVariableType(i) == MbcVariableType.Dependent)
                    {
                        continue;
                    }

                    // Using the current Count as the key numbers entries 0, 1, 2 in order. For [A,
                    // Dep, B] the map is {0:0, 1:2}.
                    _variableIndex[_variableIndex.Count] = i;
                }
            }

            /// <summary>
            /// Labels are listed in the same order as the keys of _variableIndex, skipping
            /// dependent variables.
            /// </summary>
            public IEnumerable<string> VariableLabels
            {
                get
                {
                    for (var i = 0; i < _variableInfo.VariableCount; i++)
                    {
                        if (_variableInfo.GetVariableType(i) == MbcVariableType.Dependent)
                        {
                            continue;
                        }

                        yield return _variableInfo.GetVariableLabel(i);
                    }
                }
            }

            /// <summary>
            /// The option and category methods both read the variable's category labels and values,
            /// so each pair returns the same data.
            /// </summary>
            public IEnumerable<string> GetOptionLabels(int var)
            {
                return _variableInfo.GetVariableCategoryLabels(_variableIndex[var]);
            }

            public string GetOptionLabel(int var, int opt)
            {
                return _variableInfo.GetVariableCategoryLabel(_variableIndex[var], opt);
            }

            /// <summary>
            /// Dependent variables are skipped, and a type that matches no case yields no element.
            /// The sequence lines up with the grid indices as long as only the three listed types
            /// occur.
            /// </summary>
            public IEnumerable<VariableType> VariableTypes
            {
                get
                {
                    for (var i = 0; i < _variableInfo.VariableCount; i++)
                    {
                        var type = _variableInfo.GetVariableType(i);
                        switch (type)
                        {
                            case MbcVariableType.Independent:
                                yield return VariableType.Categorical;
                                break;
                            case MbcVariableType.IndependentContinuous:
                                yield return VariableType.Continuous;
                                break;
                            case MbcVariableType.Dependent:
                                continue;
                        }
                    }
                }
            }

            /// <summary>
            /// _variableIndex never holds a dependent variable, so the exception is reached only
            /// for a type outside the three handled ones. An unknown grid index throws
            /// KeyNotFoundException at the dictionary lookup.
            /// </summary>
            public VariableType GetVariableType(int var)
            {
                switch (_variableInfo.GetVariableType(_variableIndex[var]))
                {
                    case MbcVariableType.Independent:
                        return VariableType.Categorical;
                    case MbcVariableType.IndependentContinuous:
                        return VariableType.Continuous;
                    default:
                        throw new Exception("An invalid variable type");
                }
            }

            public IEnumerable<string> GetCategoryLabels(int var)
            {
                return _variableInfo.GetVariableCategoryLabels(_variableIndex[var]);
            }

            public string GetCategoryLabel(int var, int cat)
            {
                return _variableInfo.GetVariableCategoryLabel(_variableIndex[var], cat);
            }

            /// <summary>
            /// Category values are read from the full variable index mapped from the grid index.
            /// </summary>
            public IEnumerable<double> GetCategoryValues(int var)
            {
                return _variableInfo.GetVariableCategoryValues(_variableIndex[var]);
            }

            public double GetCategoryValue(int var, int cat)
            {
                return _variableInfo.GetVariableCategoryValue(_variableIndex[var], cat);
            }

            public IEnumerable<double> GetOptionValues(int var)
            {
                return _variableInfo.GetVariableCategoryValues(_variableIndex[var]);
            }

            public double GetOptionValue(int var, int opt)
            {
                return _variableInfo.GetVariableCategoryValue(_variableIndex[var], opt);
            }
        }

        #endregion
    }
}
