namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    partial class ScenarioSpecGrid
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
            this.splitLevelValueView = new System.Windows.Forms.SplitContainer();
            this.lvLevelValues = new System.Windows.Forms.ListView();
            this.columnLevel = new System.Windows.Forms.ColumnHeader();
            this.columnLabel = new System.Windows.Forms.ColumnHeader();
            this.columnValue = new System.Windows.Forms.ColumnHeader();
            this.gridOptions = new BRASATEC.Desktop.WinForms.Core.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.splitLevelValueView)).BeginInit();
            this.splitLevelValueView.Panel1.SuspendLayout();
            this.splitLevelValueView.Panel2.SuspendLayout();
            this.splitLevelValueView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridOptions)).BeginInit();
            this.SuspendLayout();
            // 
            // splitLevelValueView
            // 
            this.splitLevelValueView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitLevelValueView.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitLevelValueView.Location = new System.Drawing.Point(0, 0);
            this.splitLevelValueView.Name = "splitLevelValueView";
            this.splitLevelValueView.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitLevelValueView.Panel1.Controls.Add(this.gridOptions);
            this.splitLevelValueView.Panel1MinSize = 75;
            this.splitLevelValueView.Panel2.Controls.Add(this.lvLevelValues);
            this.splitLevelValueView.Panel2MinSize = 50;
            this.splitLevelValueView.Size = new System.Drawing.Size(800, 500);
            this.splitLevelValueView.SplitterDistance = 350;
            this.splitLevelValueView.TabIndex = 1;
            // 
            // lvLevelValues
            // 
            this.lvLevelValues.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnLevel,
            this.columnLabel,
            this.columnValue});
            this.lvLevelValues.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvLevelValues.FullRowSelect = true;
            this.lvLevelValues.Location = new System.Drawing.Point(0, 0);
            this.lvLevelValues.Name = "lvLevelValues";
            this.lvLevelValues.Size = new System.Drawing.Size(800, 146);
            this.lvLevelValues.TabIndex = 0;
            this.lvLevelValues.UseCompatibleStateImageBehavior = false;
            this.lvLevelValues.View = System.Windows.Forms.View.Details;
            this.lvLevelValues.DoubleClick += new System.EventHandler(this.lvLevelValues_DoubleClick);
            // 
            // columnLevel
            // 
            this.columnLevel.Text = "Level";
            this.columnLevel.Width = 40;
            // 
            // columnLabel
            // 
            this.columnLabel.Text = "Label";
            this.columnLabel.Width = 300;
            // 
            // columnValue
            // 
            this.columnValue.Text = "Value";
            this.columnValue.Width = 100;
            // 
            // gridOptions
            // 
            this.gridOptions.AllowUserToAddRows = false;
            this.gridOptions.AllowUserToDeleteRows = false;
            this.gridOptions.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridOptions.GridColor = System.Drawing.SystemColors.Control;
            this.gridOptions.Location = new System.Drawing.Point(0, 0);
            this.gridOptions.MultiSelect = false;
            this.gridOptions.Name = "gridOptions";
            this.gridOptions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gridOptions.ShowEditingIcon = false;
            this.gridOptions.ShowRowNumbers = false;
            this.gridOptions.Size = new System.Drawing.Size(800, 350);
            this.gridOptions.TabIndex = 0;
            this.gridOptions.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridOptions_CellValueChanged);
            this.gridOptions.CurrentCellChanged += new System.EventHandler(this.gridOptions_CurrentCellChanged);
            // 
            // ScenarioSpecGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitLevelValueView);
            this.Name = "ScenarioSpecGrid";
            this.Size = new System.Drawing.Size(800, 500);
            this.splitLevelValueView.Panel1.ResumeLayout(false);
            this.splitLevelValueView.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitLevelValueView)).EndInit();
            this.splitLevelValueView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridOptions)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitLevelValueView;
        private System.Windows.Forms.ListView lvLevelValues;
        private System.Windows.Forms.ColumnHeader columnLevel;
        private System.Windows.Forms.ColumnHeader columnLabel;
        private System.Windows.Forms.ColumnHeader columnValue;
        private BRASATEC.Desktop.WinForms.Core.DataGridView gridOptions;
    }
}
