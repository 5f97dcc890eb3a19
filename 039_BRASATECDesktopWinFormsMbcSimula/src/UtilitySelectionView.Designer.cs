namespace BRASATEC.Desktop.WinForms.Mbc.Simulation {
    partial class UtilitySelectionView {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.gridUtilSelection = new BRASATEC.Desktop.WinForms.Core.DataGridView();
            this.colDV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUtilRun = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.menuTasks = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemSelectMostRecent = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.gridUtilSelection)).BeginInit();
            this.menuTasks.SuspendLayout();
            this.SuspendLayout();
            //
            // gridUtilSelection
            //
            this.gridUtilSelection.AllowUserToAddRows = false;
            this.gridUtilSelection.AllowUserToDeleteRows = false;
            this.gridUtilSelection.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.gridUtilSelection.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridUtilSelection.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDV,
            this.colUtilRun});
            this.gridUtilSelection.ContextMenuStrip = this.menuTasks;
            this.gridUtilSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridUtilSelection.GridColor = System.Drawing.SystemColors.Control;
            this.gridUtilSelection.Location = new System.Drawing.Point(0, 0);
            this.gridUtilSelection.MultiSelect = false;
            this.gridUtilSelection.Name = "gridUtilSelection";
            this.gridUtilSelection.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gridUtilSelection.ShowEditingIcon = false;
            this.gridUtilSelection.Size = new System.Drawing.Size(600, 400);
            this.gridUtilSelection.TabIndex = 0;
            this.gridUtilSelection.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridUtilSelection_CellValueChanged);
            this.gridUtilSelection.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gridUtilSelection_DataError);
            //
            // colDV
            //
            this.colDV.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colDV.HeaderText = "Dependent Variables";
            this.colDV.MinimumWidth = 100;
            this.colDV.Name = "colDV";
            this.colDV.ReadOnly = true;
            this.colDV.Width = 120;
            //
            // colUtilRun
            //
            this.colUtilRun.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colUtilRun.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.colUtilRun.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colUtilRun.HeaderText = "Utility Run";
            this.colUtilRun.MinimumWidth = 150;
            this.colUtilRun.Name = "colUtilRun";
            //
            // menuTasks
            //
            this.menuTasks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemSelectMostRecent});
            this.menuTasks.Name = "menuTasks";
            this.menuTasks.Size = new System.Drawing.Size(256, 48);
            //
            // menuItemSelectMostRecent
            //
            this.menuItemSelectMostRecent.Name = "menuItemSelectMostRecent";
            this.menuItemSelectMostRecent.Size = new System.Drawing.Size(255, 22);
            this.menuItemSelectMostRecent.Text = "Set all variables to most recent run";
            this.menuItemSelectMostRecent.Click += new System.EventHandler(this.menuItemSelectMostRecent_Click);
            //
            // UtilitySelectionView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gridUtilSelection);
            this.Name = "UtilitySelectionView";
            this.Size = new System.Drawing.Size(600, 400);
            ((System.ComponentModel.ISupportInitialize)(this.gridUtilSelection)).EndInit();
            this.menuTasks.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private BRASATEC.Desktop.WinForms.Core.DataGridView gridUtilSelection;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDV;
        private System.Windows.Forms.DataGridViewComboBoxColumn colUtilRun;
        private System.Windows.Forms.ContextMenuStrip menuTasks;
        private System.Windows.Forms.ToolStripMenuItem menuItemSelectMostRecent;
    }
}
