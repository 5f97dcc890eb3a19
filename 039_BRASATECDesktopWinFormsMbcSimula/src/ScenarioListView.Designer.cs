namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    partial class ScenarioListView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScenarioListView));
            this.toolStripScenarioTasks = new System.Windows.Forms.ToolStrip();
            this.btAddScenario = new System.Windows.Forms.ToolStripSplitButton();
            this.menuItemAddDuplicate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbtEditScenario = new System.Windows.Forms.ToolStripButton();
            this.tsbtRemoveScenarios = new System.Windows.Forms.ToolStripButton();
            this.gridScenarios = new BRASATEC.Desktop.WinForms.Core.DataGridView();
            this.colSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStripScenarioTasks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridScenarios)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripScenarioTasks
            // 
            this.toolStripScenarioTasks.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripScenarioTasks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btAddScenario,
            this.tsbtEditScenario,
            this.tsbtRemoveScenarios});
            this.toolStripScenarioTasks.Location = new System.Drawing.Point(0, 0);
            this.toolStripScenarioTasks.Name = "toolStripScenarioTasks";
            this.toolStripScenarioTasks.Size = new System.Drawing.Size(300, 25);
            this.toolStripScenarioTasks.TabIndex = 1;
            this.toolStripScenarioTasks.Text = "toolStrip1";
            // 
            // btAddScenario
            // 
            this.btAddScenario.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemAddDuplicate});
            this.btAddScenario.Image = ((System.Drawing.Image)(resources.GetObject("btAddScenario.Image")));
            this.btAddScenario.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btAddScenario.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btAddScenario.MergeIndex = 0;
            this.btAddScenario.Name = "btAddScenario";
            this.btAddScenario.Size = new System.Drawing.Size(118, 22);
            this.btAddScenario.Text = "Add Scenario...";
            this.btAddScenario.ToolTipText = "Add a new scenario";
            this.btAddScenario.ButtonClick += new System.EventHandler(this.btAddScenario_ButtonClick);
            // 
            // menuItemAddDuplicate
            // 
            this.menuItemAddDuplicate.Name = "menuItemAddDuplicate2";
            this.menuItemAddDuplicate.Size = new System.Drawing.Size(179, 22);
            this.menuItemAddDuplicate.Text = "Duplicate selected...";
            this.menuItemAddDuplicate.ToolTipText = "Add a duplicate of the selected scenario";
            this.menuItemAddDuplicate.Click += new System.EventHandler(this.menuItemAddDuplicate_Click);
            // 
            // tsbtEditScenario
            // 
            this.tsbtEditScenario.Image = ((System.Drawing.Image)(resources.GetObject("tsbtEditScenario.Image")));
            this.tsbtEditScenario.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtEditScenario.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsbtEditScenario.MergeIndex = 1;
            this.tsbtEditScenario.Name = "tsbtEditScenario";
            this.tsbtEditScenario.Size = new System.Drawing.Size(56, 20);
            this.tsbtEditScenario.Text = "Edit...";
            this.tsbtEditScenario.ToolTipText = "Edit the selected scenario";
            this.tsbtEditScenario.Click += new System.EventHandler(this.tsbtEditScenario_Click);
            // 
            // tsbtRemoveScenarios
            // 
            this.tsbtRemoveScenarios.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtRemoveScenarios.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRemoveScenarios.Image")));
            this.tsbtRemoveScenarios.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRemoveScenarios.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsbtRemoveScenarios.MergeIndex = 2;
            this.tsbtRemoveScenarios.Name = "tsbtRemoveScenarios";
            this.tsbtRemoveScenarios.Size = new System.Drawing.Size(23, 20);
            this.tsbtRemoveScenarios.Text = "Remove Scenarios";
            this.tsbtRemoveScenarios.ToolTipText = "Remove all selected scenarios";
            this.tsbtRemoveScenarios.Click += new System.EventHandler(this.tsbtRemoveScenarios_Click);
            // 
            // gridScenarios
            // 
            this.gridScenarios.AllowUserToAddRows = false;
            this.gridScenarios.AllowUserToDeleteRows = false;
            this.gridScenarios.AllowUserToResizeRows = false;
            this.gridScenarios.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridScenarios.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridScenarios.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSelect,
            this.colLabel});
            this.gridScenarios.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridScenarios.GridColor = System.Drawing.SystemColors.Control;
            this.gridScenarios.Location = new System.Drawing.Point(0, 25);
            this.gridScenarios.Name = "gridScenarios";
            this.gridScenarios.RowHeadersVisible = false;
            this.gridScenarios.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridScenarios.ShowRowNumbers = false;
            this.gridScenarios.Size = new System.Drawing.Size(300, 675);
            this.gridScenarios.TabIndex = 2;
            this.gridScenarios.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridScenarios_CellMouseDoubleClick);
            this.gridScenarios.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridScenarios_CellValueChanged);
            this.gridScenarios.CurrentCellDirtyStateChanged += new System.EventHandler(this.gridScenarios_CurrentCellDirtyStateChanged);
            this.gridScenarios.SelectionChanged += new System.EventHandler(this.gridScenarios_SelectionChanged);
            // 
            // colSelect
            // 
            this.colSelect.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colSelect.HeaderText = "X";
            this.colSelect.Name = "colSelect";
            this.colSelect.Width = 20;
            // 
            // colLabel
            // 
            this.colLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colLabel.HeaderText = "Scenario Label";
            this.colLabel.Name = "colLabel";
            this.colLabel.ReadOnly = true;
            // 
            // ScenarioListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gridScenarios);
            this.Controls.Add(this.toolStripScenarioTasks);
            this.Name = "ScenarioListView";
            this.Size = new System.Drawing.Size(300, 700);
            this.toolStripScenarioTasks.ResumeLayout(false);
            this.toolStripScenarioTasks.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridScenarios)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStripScenarioTasks;
        private System.Windows.Forms.ToolStripButton tsbtEditScenario;
        private System.Windows.Forms.ToolStripButton tsbtRemoveScenarios;
        private BRASATEC.Desktop.WinForms.Core.DataGridView gridScenarios;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colSelect;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLabel;
        private System.Windows.Forms.ToolStripSplitButton btAddScenario;
        private System.Windows.Forms.ToolStripMenuItem menuItemAddDuplicate;
    }
}
