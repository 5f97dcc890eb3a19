using BRASATEC.Desktop.WinForms.Analysis.Core;
using BRASATEC.Desktop.WinForms.Core;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Mbc.App {
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class EstimationView : UserControl {
        public event LogitEstimationItemClickedHandler LogitEstimationItemClicked {
            add { viewEstimationQueue.LogitEstimationItemClicked += value; }
            remove { viewEstimationQueue.LogitEstimationItemClicked -= value; }
        }

        public event HBEstimationItemClickedHandler HBEstimationItemClicked {
            add { viewEstimationQueue.HBEstimationItemClicked += value; }
            remove { viewEstimationQueue.HBEstimationItemClicked -= value; }
        }

        private IEstimationQueueReport report;

        private delegate void UpdateReport(bool bReset);
        private UpdateReport UpdateReportDelegate;

        public delegate void HBEstimationItemClickedHandler(int var, BRASATEC.Analysis.Mbc.Hb.IHBProgress progress);
        public delegate void LogitEstimationItemClickedHandler(int var, BRASATEC.Analysis.Mbc.Logit.ILogitProgress progress);

        private BRASATEC.Desktop.Data.Mbc.Core.IVariableInfo VariableInfo { get; set; }

        public int NumEstimatingRuns { get { return this.viewEstimationQueue.NumEstimatingRuns; } }

        public EstimationView() {
            InitializeComponent();

            this.viewUtilities.GraphColors = BRASATEC.Analysis.LegacyHb.UtilityGraph.GraphColors;
        }

        public void Initialize(BRASATEC.Desktop.Data.Mbc.Core.IVariableInfo varinfo) {
            this.VariableInfo = varinfo;

            this.viewEstimationQueue.Initialize(this.VariableInfo);

            this.tabsLogitReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabsHBProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelNoReport.Dock = System.Windows.Forms.DockStyle.Fill;

            this.tabsLogitReport.Visible = false;
            this.tabsHBProgress.Visible = false;
            this.panelNoReport.Visible = true;
        }

        private void viewEstimationQueue_SelectedIndexChanged(object sender, EventArgs e) {
            if (this.viewEstimationQueue.SelectedIndices.Count == 1) {
                this.report = this.viewEstimationQueue.GetReport(this.viewEstimationQueue.SelectedIndices[0]);
                if (this.report.Type == EstimationType.Logit) {
                    this.UpdateReportDelegate = UpdateLogit;
                } else {
                    this.UpdateReportDelegate = UpdateHB;
                }

                this.UpdateReportDelegate.Invoke(true);
            } else {
                this.report = null;
                this.UpdateReportDelegate = null;
            }

            this.panelNoReport.Visible = this.report == null;
            this.tabsLogitReport.Visible = this.report != null && this.report.Type == EstimationType.Logit;
            this.tabsHBProgress.Visible = this.report != null && this.report.Type == EstimationType.HB;
        }

        private void timerUpdateReport_Tick(object sender, EventArgs e) {
            if (this.report != null && this.UpdateReportDelegate != null) {
                this.UpdateReportDelegate.Invoke(false);
            }
        }

        private void timerUpdateGraph_Tick(object sender, EventArgs e) {
            if (this.tabsHBProgress.SelectedItem != this.tabGraph) { return; }

            System.Diagnostics.Trace.WriteLineIf(workerGraph.IsBusy, "timerUpdateGraph_Tick fired while workerGraph was busy");

            if (!workerGraph.IsBusy && report != null && this.report.Type == EstimationType.HB) {
                this.workerGraph.RunWorkerAsync();
            }
        }


        private void workerGraph_DoWork(object sender, DoWorkEventArgs e) {
            var image = this.report.GetHBGraph(this.picHBGraph.Size);
            if (image != null) {
                this.BeginInvoke(new MethodInvoker(() => this.picHBGraph.Image = image));
            }
        }

        private void UpdateLogit(bool bReset) {
            if (this.report.Model != string.Empty) {
                this.tabLogitReport.Title = string.Format("Report for '{0}'", this.report.Model);
            } else {
                this.tabLogitReport.Title = "Report";
            }

            this.txtLogitReport.Text = this.report.LogitReport.Replace("\n", "\r\n");
        }

        private void UpdateHB(bool bReset) {
            lblHBStatistics.Text = this.report.HBStatistics;

            if (this.report.HBUtilityLabels != null) {

                if (bReset || this.report.ResetDisplay || this.viewUtilities.NumVariables == 0) {
                    this.viewUtilities.Initialize(this.report.HBUtilityLabels);
                }
            }

            if (this.report.HBUtilities != null) {
                this.viewUtilities.Values = this.report.HBUtilities;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Logit", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("HB", System.Windows.Forms.HorizontalAlignment.Left);
            this.splitEstimation = new System.Windows.Forms.SplitContainer();
            this.viewEstimationQueue = new BRASATEC.Desktop.WinForms.Mbc.App.EstimationQueue();
            this.panelNoReport = new System.Windows.Forms.Panel();
            this.lblNoReport = new System.Windows.Forms.Label();
            this.tabsLogitReport = new BRASATEC.Desktop.WinForms.Core.TabStrip();
            this.tabLogitReport = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
            this.txtLogitReport = new System.Windows.Forms.TextBox();
            this.tabsHBProgress = new BRASATEC.Desktop.WinForms.Core.TabStrip();
            this.tabHBStats = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
            this.tableHBStats = new System.Windows.Forms.TableLayoutPanel();
            this.viewUtilities = new BRASATEC.Desktop.WinForms.Analysis.Core.EstimationDisplayPanel();
            this.lblHBStatistics = new System.Windows.Forms.Label();
            this.tabGraph = new BRASATEC.Desktop.WinForms.Core.TabStripItem();
            this.picHBGraph = new System.Windows.Forms.PictureBox();
            this.timerUpdateReport = new System.Windows.Forms.Timer(this.components);
            this.timerUpdateGraph = new System.Windows.Forms.Timer(this.components);
            this.workerGraph = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.splitEstimation)).BeginInit();
            this.splitEstimation.Panel1.SuspendLayout();
            this.splitEstimation.Panel2.SuspendLayout();
            this.splitEstimation.SuspendLayout();
            this.panelNoReport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabsLogitReport)).BeginInit();
            this.tabsLogitReport.SuspendLayout();
            this.tabLogitReport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabsHBProgress)).BeginInit();
            this.tabsHBProgress.SuspendLayout();
            this.tabHBStats.SuspendLayout();
            this.tableHBStats.SuspendLayout();
            this.tabGraph.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHBGraph)).BeginInit();
            this.SuspendLayout();
            this.splitEstimation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitEstimation.Location = new System.Drawing.Point(0, 0);
            this.splitEstimation.Name = "splitEstimation";
            this.splitEstimation.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitEstimation.Panel1
            // 
            this.splitEstimation.Panel1.Controls.Add(this.viewEstimationQueue);
            // 
            // splitEstimation.Panel2
            // 
            this.splitEstimation.Panel2.Controls.Add(this.panelNoReport);
            this.splitEstimation.Panel2.Controls.Add(this.tabsLogitReport);
            this.splitEstimation.Panel2.Controls.Add(this.tabsHBProgress);
            this.splitEstimation.Size = new System.Drawing.Size(800, 600);
            this.splitEstimation.SplitterDistance = 266;
            this.splitEstimation.TabIndex = 0;
            // 
            // viewEstimationQueue
            // 
            this.viewEstimationQueue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewEstimationQueue.FullRowSelect = true;
            listViewGroup1.Header = "Logit";
            listViewGroup1.Name = null;
            listViewGroup2.Header = "HB";
            listViewGroup2.Name = null;
            this.viewEstimationQueue.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2});
            this.viewEstimationQueue.HideSelection = false;
            this.viewEstimationQueue.Location = new System.Drawing.Point(0, 0);
            this.viewEstimationQueue.Name = "viewEstimationQueue";
            this.viewEstimationQueue.OwnerDraw = true;
            this.viewEstimationQueue.Size = new System.Drawing.Size(800, 266);
            this.viewEstimationQueue.TabIndex = 0;
            this.viewEstimationQueue.UseCompatibleStateImageBehavior = false;
            this.viewEstimationQueue.SelectedIndexChanged += new System.EventHandler(this.viewEstimationQueue_SelectedIndexChanged);
            // 
            // panelNoReport
            // 
            this.panelNoReport.BackColor = System.Drawing.SystemColors.Window;
            this.panelNoReport.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelNoReport.Controls.Add(this.lblNoReport);
            this.panelNoReport.Location = new System.Drawing.Point(582, 46);
            this.panelNoReport.Name = "panelNoReport";
            this.panelNoReport.Size = new System.Drawing.Size(200, 100);
            this.panelNoReport.TabIndex = 2;
            // 
            // lblNoReport
            // 
            this.lblNoReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNoReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNoReport.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblNoReport.Location = new System.Drawing.Point(0, 0);
            this.lblNoReport.Name = "lblNoReport";
            this.lblNoReport.Size = new System.Drawing.Size(198, 98);
            this.lblNoReport.TabIndex = 0;
            this.lblNoReport.Text = "Please select a model to view its report";
            this.lblNoReport.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tabsLogitReport
            // 
            this.tabsLogitReport.Items.AddRange(new BRASATEC.Desktop.WinForms.Core.TabStripItem[] {
            this.tabLogitReport});
            this.tabsLogitReport.Location = new System.Drawing.Point(3, 2);
            this.tabsLogitReport.Name = "tabsLogitReport";
            this.tabsLogitReport.ShowOverflowGlyph = BRASATEC.Desktop.WinForms.Core.TabStrip.ShowOverflowGlyphOptions.Automatic;
            this.tabsLogitReport.Size = new System.Drawing.Size(250, 300);
            this.tabsLogitReport.TabBackColor = System.Drawing.SystemColors.Window;
            this.tabsLogitReport.TabIndex = 1;
            this.tabsLogitReport.Text = "tabStrip1";
            // 
            // tabLogitReport
            // 
            this.tabLogitReport.Controls.Add(this.txtLogitReport);
            this.tabLogitReport.Name = "tabLogitReport";
            this.tabLogitReport.TabIndex = 0;
            this.tabLogitReport.Title = "Report";
            // 
            // txtLogitReport
            // 
            this.txtLogitReport.BackColor = System.Drawing.SystemColors.Window;
            this.txtLogitReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLogitReport.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLogitReport.Location = new System.Drawing.Point(0, 0);
            this.txtLogitReport.Multiline = true;
            this.txtLogitReport.Name = "txtLogitReport";
            this.txtLogitReport.ReadOnly = true;
            this.txtLogitReport.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLogitReport.Size = new System.Drawing.Size(248, 279);
            this.txtLogitReport.TabIndex = 0;
            // 
            // tabsHBProgress
            // 
            this.tabsHBProgress.Items.AddRange(new BRASATEC.Desktop.WinForms.Core.TabStripItem[] {
            this.tabHBStats,
            this.tabGraph});
            this.tabsHBProgress.Location = new System.Drawing.Point(270, 2);
            this.tabsHBProgress.Name = "tabsHBProgress";
            this.tabsHBProgress.ShowOverflowGlyph = BRASATEC.Desktop.WinForms.Core.TabStrip.ShowOverflowGlyphOptions.Automatic;
            this.tabsHBProgress.Size = new System.Drawing.Size(250, 300);
            this.tabsHBProgress.TabBackColor = System.Drawing.SystemColors.Window;
            this.tabsHBProgress.TabIndex = 0;
            this.tabsHBProgress.Text = "tabStrip1";
            // 
            // tabHBStats
            // 
            this.tabHBStats.Controls.Add(this.tableHBStats);
            this.tabHBStats.Name = "tabHBStats";
            this.tabHBStats.TabIndex = 0;
            this.tabHBStats.Title = "Statistics";
            // 
            // tableHBStats
            // 
            this.tableHBStats.ColumnCount = 2;
            this.tableHBStats.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableHBStats.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableHBStats.Controls.Add(this.viewUtilities, 1, 0);
            this.tableHBStats.Controls.Add(this.lblHBStatistics, 0, 0);
            this.tableHBStats.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableHBStats.Location = new System.Drawing.Point(0, 0);
            this.tableHBStats.Name = "tableHBStats";
            this.tableHBStats.RowCount = 1;
            this.tableHBStats.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableHBStats.Size = new System.Drawing.Size(248, 279);
            this.tableHBStats.TabIndex = 2;
            // 
            // viewUtilities
            // 
            this.viewUtilities.AutoScroll = true;
            this.viewUtilities.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.viewUtilities.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.viewUtilities.Culture = new System.Globalization.CultureInfo("en-US");
            this.viewUtilities.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewUtilities.Location = new System.Drawing.Point(303, 3);
            this.viewUtilities.Name = "viewUtilities";
            this.viewUtilities.Precision = 2;
            this.viewUtilities.Size = new System.Drawing.Size(248, 279);
            this.viewUtilities.TabIndex = 1;
            // 
            // lblHBStatistics
            // 
            this.lblHBStatistics.AutoSize = true;
            this.lblHBStatistics.Font = new System.Drawing.Font("Courier New", 8.25F);
            this.lblHBStatistics.Location = new System.Drawing.Point(3, 0);
            this.lblHBStatistics.Name = "lblHBStatistics";
            this.lblHBStatistics.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lblHBStatistics.Size = new System.Drawing.Size(294, 17);
            this.lblHBStatistics.TabIndex = 0;
            this.lblHBStatistics.Text = "Please wait while the report is generated";
            // 
            // tabGraph
            // 
            this.tabGraph.Controls.Add(this.picHBGraph);
            this.tabGraph.Name = "tabGraph";
            this.tabGraph.TabIndex = 2;
            this.tabGraph.Title = "Graph";
            // 
            // picHBGraph
            // 
            this.picHBGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picHBGraph.Location = new System.Drawing.Point(0, 0);
            this.picHBGraph.Name = "picHBGraph";
            this.picHBGraph.Size = new System.Drawing.Size(248, 279);
            this.picHBGraph.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHBGraph.TabIndex = 0;
            this.picHBGraph.TabStop = false;
            // 
            // timerUpdateReport
            // 
            this.timerUpdateReport.Enabled = true;
            this.timerUpdateReport.Interval = 1000;
            this.timerUpdateReport.Tick += new System.EventHandler(this.timerUpdateReport_Tick);
            // 
            // timerUpdateGraph
            // 
            this.timerUpdateGraph.Enabled = true;
            this.timerUpdateGraph.Interval = 5000;
            this.timerUpdateGraph.Tick += new System.EventHandler(this.timerUpdateGraph_Tick);
            // 
            // workerGraph
            // 
            this.workerGraph.DoWork += new System.ComponentModel.DoWorkEventHandler(this.workerGraph_DoWork);
            // 
            // EstimationView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitEstimation);
            this.Name = "EstimationView";
            this.Size = new System.Drawing.Size(800, 600);
            this.splitEstimation.Panel1.ResumeLayout(false);
            this.splitEstimation.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitEstimation)).EndInit();
            this.splitEstimation.ResumeLayout(false);
            this.panelNoReport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabsLogitReport)).EndInit();
            this.tabsLogitReport.ResumeLayout(false);
            this.tabLogitReport.ResumeLayout(false);
            this.tabLogitReport.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabsHBProgress)).EndInit();
            this.tabsHBProgress.ResumeLayout(false);
            this.tabHBStats.ResumeLayout(false);
            this.tableHBStats.ResumeLayout(false);
            this.tableHBStats.PerformLayout();
            this.tabGraph.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picHBGraph)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private SplitContainer splitEstimation;
        private EstimationQueue viewEstimationQueue;
        private TabStrip tabsHBProgress;
        private TabStripItem tabHBStats;
        private TabStripItem tabGraph;
        private PictureBox picHBGraph;
        private TabStrip tabsLogitReport;
        private TabStripItem tabLogitReport;
        private TextBox txtLogitReport;
        private Timer timerUpdateReport;
        private Panel panelNoReport;
        private Label lblNoReport;
        private Timer timerUpdateGraph;
        private Label lblHBStatistics;
        private EstimationDisplayPanel viewUtilities;
        private TableLayoutPanel tableHBStats;
        private BackgroundWorker workerGraph;
    }
}
