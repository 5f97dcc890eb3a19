/*
 * A WinForms control that puts a scenario list in the left panel of a split view and a report grid
 * in the right panel, with both sharing one toolbar. The scenario add, duplicate, edit and remove
 * events are passed straight through to the inner list. A simulation request is raised as
 * SimulateScenario with the checked scenarios, the grid and the current precision, and input stays
 * disabled until the returned task completes. Initialize binds the scenario manager and the grid
 * locale, and the button states are recomputed after it runs, after list changes or checks, after
 * a simulation and after a clear.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Desktop.Data.Mbc.Project;
using BRASATEC.Desktop.WinForms.ReportGrid.FarPoint;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    [ExcludeFromCodeCoverage]
    public class SimulatorView : UserControl
    {
        /// <summary>
        /// Decimal places handed to SimulateScenario; the default of 2 matches the menu item the
        /// designer marks as checked.
        /// </summary>
        private int _precision = 2;

        /// <summary>
        /// Forwarding accessors attach subscribers directly to the inner list's event, so the list
        /// raises it, not this control.
        /// </summary>
        public event CreateScenarioHandler AddScenario
        {
            add { viewScenarios.AddScenario += value; }
            remove { viewScenarios.AddScenario -= value; }
        }

        public event ChangeScenarioHandler DuplicateScenario
        {
            add { viewScenarios.DuplicateScenario += value; }
            remove { viewScenarios.DuplicateScenario -= value; }
        }

        public event ChangeScenarioHandler EditScenario
        {
            add { viewScenarios.EditScenario += value; }
            remove { viewScenarios.EditScenario -= value; }
        }

        public event RemoveScenarioHandler RemoveScenario
        {
            add { viewScenarios.RemoveScenario += value; }
            remove { viewScenarios.RemoveScenario -= value; }
        }

        /// <summary>
        /// Raised only from Simulate_Click; its return value is awaited when not null, and with
        /// several subscribers C# returns only the last handler's result.
        /// </summary>
        public event SimulationEventHandler SimulateScenario;

        /// <summary>
        /// Subscribers get the button's Click directly; this control wires no save handler of its
        /// own to that button.
        /// </summary>
        public event EventHandler SaveResultsClicked
        {
            add { tsbtSaveResults.Click += value; }
            remove { tsbtSaveResults.Click -= value; }
        }

        /// <summary>
        /// The setter re-syncs the menu checks; the value is not range-checked, so anything outside
        /// 0 to 10 leaves no item checked.
        /// </summary>
        public int Precision
        {
            get => _precision;
            set
            {
                _precision = value;
                UpdatePrecisionMenu();
            }
        }

        /// <summary>
        /// True once the grid holds at least one tab of results.
        /// </summary>
        public bool ShowSaveResultsMenu => gridReport.TabCount > 0;

        /// <summary>
        /// Hidden from the designer's property grid and from serialization; exposes the combined
        /// toolbar to the host.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStrip ToolBar => toolStripSimulator;

        public SimulatorView()
        {
            InitializeComponent();
            // Moves the list's toolbar items into this control's strip so one toolbar shows both;
            // the source strip is then hidden so only the combined one shows.
            ToolStripManager.Merge(viewScenarios.ToolBar, toolStripSimulator);
            viewScenarios.ToolBar.Visible = false;
        }

        public void Initialize(IScenarioManager scenariomgr, CultureInfo locale)
        {
            viewScenarios.Initialize(scenariomgr);
            gridReport.Initialize(locale);
            // Clears the grid so results from an earlier binding are not shown.
            gridReport.Clear();
            // Simulate is allowed with exactly one scenario even if it is unchecked, or with any
            // check. For example, three scenarios with none checked leave it disabled.
            tsbtSimulate.Enabled = viewScenarios.NumScenarios == 1 || viewScenarios.CheckedScenarios.Any();
            tsbtSaveResults.Enabled = ShowSaveResultsMenu;
        }

        /// <summary>
        /// strFolder only sets where the dialog opens; the user picks the final path.
        /// </summary>
        public void SaveResults(string strFolder)
        {
            var saveDialog = new SaveFileDialog
            {
                Title = "Save as",
                Filter = "Microsoft Excel (*.xlsx)|*.xlsx",
                FileName = "Simulation Results.xlsx",
                InitialDirectory = strFolder
            };

            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                Cursor = Cursors.WaitCursor;
                gridReport.SaveExcel(saveDialog.FileName);
                Cursor = Cursors.Default;

                // The open prompt appears only if the file exists after export.
                if (System.IO.File.Exists(saveDialog.FileName))
                {
                    if (MessageBox.Show("The file saved successfully.  Would you like to open it?", "Export successful", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Passing a file path opens it with the program associated with .xlsx.
                        System.Diagnostics.Process.Start(saveDialog.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// The designer wires this to both ScenarioListChanged and ScenarioChecked, so adding,
        /// removing or checking a scenario re-evaluates the Simulate rule.
        /// </summary>
        private void viewScenarios_ScenarioListChanged(object sender, System.EventArgs e)
        {
            tsbtSimulate.Enabled = viewScenarios.NumScenarios == 1 || viewScenarios.CheckedScenarios.Any();
        }

        /// <summary>
        /// This is an async void event handler. The toolbar and list stay disabled while the
        /// awaited task runs, which blocks a second run or list edits mid-simulation.
        /// </summary>
        private async void Simulate_Click(object sender, EventArgs e)
        {
            // disable the toolbar and scenario list while simulating
            toolStripSimulator.Enabled = false;
            viewScenarios.Enabled = false;

            try
            {
                var task = SimulateScenario?.Invoke(viewScenarios.CheckedScenarios, gridReport, Precision);
                if (task != null)
                    await task;
            }
            finally
            {
                viewScenarios.Enabled = true;
                toolStripSimulator.Enabled = true;
                tsbtSimulate.Enabled = viewScenarios.NumScenarios == 1 || viewScenarios.CheckedScenarios.Any();
                tsbtSaveResults.Enabled = ShowSaveResultsMenu;
            }
        }

        private void tsbtClear_Click(object sender, EventArgs e)
        {
            // Clearing can change the tab count, so Save Results is re-evaluated right after.
            gridReport.Clear();
            tsbtSaveResults.Enabled = ShowSaveResultsMenu;
        }

        /// <summary>
        /// Each precision handler writes the field directly rather than through Precision, with the
        /// same effect. CheckOnClick toggles the clicked item before Click fires. Without
        /// UpdatePrecisionMenu the previous item would stay checked, and re-clicking the current
        /// item would leave it unchecked.
        /// </summary>
        private void menuItemPrecision0_Click(object sender, System.EventArgs e)
        {
            _precision = 0;
            UpdatePrecisionMenu();
        }

        private void menuItemPrecision1_Click(object sender, System.EventArgs e)
        {
            _precision = 1;
            UpdatePrecisionMenu();
        }

        private void menuItemPrecision2_Click(object sender, System.EventArgs e)
        {
            _precision = 2;
            UpdatePrecisionMenu();
        }

        private void menuItemPrecision3_Click(object sender, System.EventArgs e)
        {
            _precision = 3;
            UpdatePrecisionMenu();
        }

        private void menuItemPrecision4_Click(object sender, System.EventArgs e)
        {
            _precision = 4;
            UpdatePrecisionMenu();
        }

        private void menuItemPrecision5_Click(object sender, System.EventArgs e)
        {
            _precision = 5;
            UpdatePrecisionMenu();
        }

        private void menuItemPrecision6_Click(object sender, System.EventArgs e)
        {
            _precision = 6;
            UpdatePrecisionMenu();
        }

        private void menuItemPrecision7_Click(object sender, System.EventArgs e)
        {
            _precision = 7;
            UpdatePrecisionMenu();
        }

        private void menuItemPrecision8_Click(object sender, System.EventArgs e)
        {
            _precision = 8;
            UpdatePrecisionMenu();
        }

        private void menuItemPrecision9_Click(object sender, System.EventArgs e)
        {
            _precision = 9;
            UpdatePrecisionMenu();
        }

        private void menuItemPrecision10_Click(object sender, System.EventArgs e)
        {
            _precision = 10;
            UpdatePrecisionMenu();
        }

        /// <summary>
        /// Keeps exactly one of the eleven items checked, the one matching _precision. For example,
        /// precision 4 checks only menuItemPrecision4.
        /// </summary>
        private void UpdatePrecisionMenu()
        {
            menuItemPrecision0.Checked = _precision == 0;
            menuItemPrecision1.Checked = _precision == 1;
            menuItemPrecision2.Checked = _precision == 2;
            menuItemPrecision3.Checked = _precision == 3;
            menuItemPrecision4.Checked = _precision == 4;
            menuItemPrecision5.Checked = _precision == 5;
            menuItemPrecision6.Checked = _precision == 6;
            menuItemPrecision7.Checked = _precision == 7;
            menuItemPrecision8.Checked = _precision == 8;
            menuItemPrecision9.Checked = _precision == 9;
            menuItemPrecision10.Checked = _precision == 10;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer components container before the base control disposes its own
            // resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private IContainer components;
        private System.Windows.Forms.SplitContainer splitSimulator;
        private ScenarioListView viewScenarios;
        private BRASATEC.Desktop.WinForms.ReportGrid.FarPoint.ReportGrid gridReport;
        private System.Windows.Forms.ToolStrip toolStripSimulator;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbtSimulate;
        private System.Windows.Forms.ToolStripDropDownButton tsbtPrecision;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision0;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision1;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision2;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision3;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision4;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision5;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision6;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision7;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision8;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision9;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrecision10;
        private System.Windows.Forms.ToolStripButton tsbtSaveResults;
        private System.Windows.Forms.ToolStripButton tsbtClear;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimulatorView));
            this.splitSimulator = new System.Windows.Forms.SplitContainer();
            this.viewScenarios = new BRASATEC.Desktop.WinForms.Mbc.Simulation.ScenarioListView();
            this.gridReport = new BRASATEC.Desktop.WinForms.ReportGrid.FarPoint.ReportGrid();
            this.toolStripSimulator = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtSimulate = new System.Windows.Forms.ToolStripButton();
            this.tsbtPrecision = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuItemPrecision0 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrecision1 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrecision2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrecision3 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrecision4 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrecision5 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrecision6 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrecision7 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrecision8 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrecision9 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrecision10 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbtSaveResults = new System.Windows.Forms.ToolStripButton();
            this.tsbtClear = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitSimulator)).BeginInit();
            this.splitSimulator.Panel1.SuspendLayout();
            this.splitSimulator.Panel2.SuspendLayout();
            this.splitSimulator.SuspendLayout();
            this.toolStripSimulator.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitSimulator
            // 
            this.splitSimulator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitSimulator.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitSimulator.Location = new System.Drawing.Point(0, 25);
            this.splitSimulator.Name = "splitSimulator";
            // 
            // splitSimulator.Panel1
            // 
            this.splitSimulator.Panel1.Controls.Add(this.viewScenarios);
            this.splitSimulator.Panel1MinSize = 150;
            // 
            // splitSimulator.Panel2
            // 
            this.splitSimulator.Panel2.Controls.Add(this.gridReport);
            this.splitSimulator.Size = new System.Drawing.Size(1000, 675);
            this.splitSimulator.SplitterDistance = 250;
            this.splitSimulator.TabIndex = 3;
            // 
            // viewScenarios
            // 
            this.viewScenarios.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewScenarios.Location = new System.Drawing.Point(0, 0);
            this.viewScenarios.Name = "viewScenarios";
            this.viewScenarios.Size = new System.Drawing.Size(250, 675);
            this.viewScenarios.TabIndex = 0;
            this.viewScenarios.ScenarioListChanged += new System.EventHandler(this.viewScenarios_ScenarioListChanged);
            this.viewScenarios.ScenarioChecked += new System.EventHandler(this.viewScenarios_ScenarioListChanged);
            // 
            // gridReport
            // 
            this.gridReport.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.gridReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridReport.Location = new System.Drawing.Point(0, 0);
            this.gridReport.Name = "gridReport";
            this.gridReport.ShowColumnHeader = true;
            this.gridReport.ShowRowHeader = true;
            this.gridReport.Size = new System.Drawing.Size(746, 675);
            this.gridReport.TabIndex = 0;
            // 
            // toolStripSimulator
            // 
            this.toolStripSimulator.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripSimulator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.tsbtSimulate,
            this.tsbtPrecision,
            this.tsbtSaveResults,
            this.tsbtClear});
            this.toolStripSimulator.Location = new System.Drawing.Point(0, 0);
            this.toolStripSimulator.Name = "toolStripSimulator";
            this.toolStripSimulator.Size = new System.Drawing.Size(1000, 25);
            this.toolStripSimulator.TabIndex = 4;
            this.toolStripSimulator.Text = "toolStrip1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator1.MergeIndex = 10;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtSimulate
            // 
            this.tsbtSimulate.Image = ((System.Drawing.Image)(resources.GetObject("tsbtSimulate.Image")));
            this.tsbtSimulate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtSimulate.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsbtSimulate.MergeIndex = 11;
            this.tsbtSimulate.Name = "tsbtSimulate";
            this.tsbtSimulate.Size = new System.Drawing.Size(73, 22);
            this.tsbtSimulate.Text = "Simulate";
            this.tsbtSimulate.ToolTipText = "Simulate selected scenarios";
            this.tsbtSimulate.Click += new System.EventHandler(this.Simulate_Click);
            // 
            // tsbtPrecision
            // 
            this.tsbtPrecision.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemPrecision0,
            this.menuItemPrecision1,
            this.menuItemPrecision2,
            this.menuItemPrecision3,
            this.menuItemPrecision4,
            this.menuItemPrecision5,
            this.menuItemPrecision6,
            this.menuItemPrecision7,
            this.menuItemPrecision8,
            this.menuItemPrecision9,
            this.menuItemPrecision10});
            this.tsbtPrecision.Image = ((System.Drawing.Image)(resources.GetObject("tsbtPrecision.Image")));
            this.tsbtPrecision.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtPrecision.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsbtPrecision.MergeIndex = 12;
            this.tsbtPrecision.Name = "tsbtPrecision";
            this.tsbtPrecision.Size = new System.Drawing.Size(84, 22);
            this.tsbtPrecision.Text = "Precision";
            this.tsbtPrecision.ToolTipText = "Set the decimal places of precision";
            // 
            // menuItemPrecision0
            // 
            this.menuItemPrecision0.CheckOnClick = true;
            this.menuItemPrecision0.Name = "menuItemPrecision0";
            this.menuItemPrecision0.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision0.Text = "0";
            this.menuItemPrecision0.Click += new System.EventHandler(this.menuItemPrecision0_Click);
            // 
            // menuItemPrecision1
            // 
            this.menuItemPrecision1.CheckOnClick = true;
            this.menuItemPrecision1.Name = "menuItemPrecision1";
            this.menuItemPrecision1.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision1.Text = "1";
            this.menuItemPrecision1.Click += new System.EventHandler(this.menuItemPrecision1_Click);
            // 
            // menuItemPrecision2
            // 
            this.menuItemPrecision2.Checked = true;
            this.menuItemPrecision2.CheckOnClick = true;
            this.menuItemPrecision2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuItemPrecision2.Name = "menuItemPrecision2";
            this.menuItemPrecision2.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision2.Text = "2";
            this.menuItemPrecision2.Click += new System.EventHandler(this.menuItemPrecision2_Click);
            // 
            // menuItemPrecision3
            // 
            this.menuItemPrecision3.CheckOnClick = true;
            this.menuItemPrecision3.Name = "menuItemPrecision3";
            this.menuItemPrecision3.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision3.Text = "3";
            this.menuItemPrecision3.Click += new System.EventHandler(this.menuItemPrecision3_Click);
            // 
            // menuItemPrecision4
            // 
            this.menuItemPrecision4.CheckOnClick = true;
            this.menuItemPrecision4.Name = "menuItemPrecision4";
            this.menuItemPrecision4.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision4.Text = "4";
            this.menuItemPrecision4.Click += new System.EventHandler(this.menuItemPrecision4_Click);
            // 
            // menuItemPrecision5
            // 
            this.menuItemPrecision5.CheckOnClick = true;
            this.menuItemPrecision5.Name = "menuItemPrecision5";
            this.menuItemPrecision5.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision5.Text = "5";
            this.menuItemPrecision5.Click += new System.EventHandler(this.menuItemPrecision5_Click);
            // 
            // menuItemPrecision6
            // 
            this.menuItemPrecision6.CheckOnClick = true;
            this.menuItemPrecision6.Name = "menuItemPrecision6";
            this.menuItemPrecision6.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision6.Text = "6";
            this.menuItemPrecision6.Click += new System.EventHandler(this.menuItemPrecision6_Click);
            // 
            // menuItemPrecision7
            // 
            this.menuItemPrecision7.CheckOnClick = true;
            this.menuItemPrecision7.Name = "menuItemPrecision7";
            this.menuItemPrecision7.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision7.Text = "7";
            this.menuItemPrecision7.Click += new System.EventHandler(this.menuItemPrecision7_Click);
            // 
            // menuItemPrecision8
            // 
            this.menuItemPrecision8.CheckOnClick = true;
            this.menuItemPrecision8.Name = "menuItemPrecision8";
            this.menuItemPrecision8.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision8.Text = "8";
            this.menuItemPrecision8.Click += new System.EventHandler(this.menuItemPrecision8_Click);
            // 
            // menuItemPrecision9
            // 
            this.menuItemPrecision9.CheckOnClick = true;
            this.menuItemPrecision9.Name = "menuItemPrecision9";
            this.menuItemPrecision9.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision9.Text = "9";
            this.menuItemPrecision9.Click += new System.EventHandler(this.menuItemPrecision9_Click);
            // 
            // menuItemPrecision10
            // 
            this.menuItemPrecision10.CheckOnClick = true;
            this.menuItemPrecision10.Name = "menuItemPrecision10";
            this.menuItemPrecision10.Size = new System.Drawing.Size(86, 22);
            this.menuItemPrecision10.Text = "10";
            this.menuItemPrecision10.Click += new System.EventHandler(this.menuItemPrecision10_Click);
            // 
            // tsbtSaveResults
            // 
            this.tsbtSaveResults.Image = ((System.Drawing.Image)(resources.GetObject("tsbtSaveResults.Image")));
            this.tsbtSaveResults.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtSaveResults.Name = "tsbtSaveResults";
            this.tsbtSaveResults.Size = new System.Drawing.Size(100, 22);
            this.tsbtSaveResults.Text = "Save Results...";
            this.tsbtSaveResults.ToolTipText = "Save the simulation results";
            // 
            // tsbtClear
            // 
            this.tsbtClear.Image = ((System.Drawing.Image)(resources.GetObject("tsbtClear.Image")));
            this.tsbtClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtClear.Name = "tsbtClear";
            this.tsbtClear.Size = new System.Drawing.Size(54, 22);
            this.tsbtClear.Text = "Clear";
            this.tsbtClear.ToolTipText = "Clear the simulation results";
            this.tsbtClear.Click += new System.EventHandler(this.tsbtClear_Click);
            // 
            // SimulatorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitSimulator);
            this.Controls.Add(this.toolStripSimulator);
            this.Name = "SimulatorView";
            this.Size = new System.Drawing.Size(1000, 700);
            this.splitSimulator.Panel1.ResumeLayout(false);
            this.splitSimulator.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitSimulator)).EndInit();
            this.splitSimulator.ResumeLayout(false);
            this.toolStripSimulator.ResumeLayout(false);
            this.toolStripSimulator.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
