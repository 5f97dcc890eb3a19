using BRASATEC.Desktop.WinForms.Core;
namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    partial class SensitivitySpecBuilderView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridIV = new BRASATEC.Desktop.WinForms.Core.DataGridView();
            this.colIV = new BRASATEC.Desktop.WinForms.Core.DataGridViewNumericTextBoxColumn();
            this.colSelectIV = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colIVLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIntepolation = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colCustomSteps = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.menuIV = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemCheckSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemUncheckSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemInterpolation = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNoInterpolation = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTwoSteps = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFourSteps = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFiveSteps = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTenSteps = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCustomSteps = new System.Windows.Forms.ToolStripMenuItem();
            this.split = new System.Windows.Forms.SplitContainer();
            this.groupDV = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.lbDV = new BRASATEC.Desktop.WinForms.Core.MultiOptionListBox();
            ((System.ComponentModel.ISupportInitialize)(this.gridIV)).BeginInit();
            this.menuIV.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.groupDV.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridIV
            // 
            this.gridIV.AllowUserToAddRows = false;
            this.gridIV.AllowUserToDeleteRows = false;
            this.gridIV.AllowUserToResizeRows = false;
            this.gridIV.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridIV.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridIV.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIV,
            this.colSelectIV,
            this.colIVLabel,
            this.colIntepolation,
            this.colCustomSteps});
            this.gridIV.ContextMenuStrip = this.menuIV;
            this.gridIV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridIV.GridColor = System.Drawing.SystemColors.Control;
            this.gridIV.Location = new System.Drawing.Point(0, 0);
            this.gridIV.Name = "gridIV";
            this.gridIV.RowHeadersVisible = false;
            this.gridIV.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gridIV.ShowRowNumbers = false;
            this.gridIV.Size = new System.Drawing.Size(396, 400);
            this.gridIV.TabIndex = 0;
            this.gridIV.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridIV_CellValueChanged);
            // 
            // colIV
            // 
            this.colIV.AllowDecimal = false;
            this.colIV.AllowNegative = false;
            this.colIV.FillWeight = 1F;
            this.colIV.HeaderText = "IV";
            this.colIV.Locale = new System.Globalization.CultureInfo("en-US");
            this.colIV.Name = "colIV";
            this.colIV.Visible = false;
            // 
            // colSelectIV
            // 
            this.colSelectIV.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colSelectIV.HeaderText = "X";
            this.colSelectIV.Name = "colSelectIV";
            this.colSelectIV.Width = 20;
            // 
            // colIVLabel
            // 
            this.colIVLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colIVLabel.HeaderText = "Independent Variable";
            this.colIVLabel.Name = "colIVLabel";
            this.colIVLabel.ReadOnly = true;
            this.colIVLabel.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colIVLabel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colIntepolation
            // 
            this.colIntepolation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colIntepolation.HeaderText = "Interpolation Steps";
            this.colIntepolation.Name = "colIntepolation";
            this.colIntepolation.Width = 130;
            // 
            // colCustomSteps
            // 
            this.colCustomSteps.HeaderText = "Custom Steps";
            this.colCustomSteps.MinimumWidth = 50;
            this.colCustomSteps.Name = "colCustomSteps";
            // 
            // menuIV
            // 
            this.menuIV.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemCheckSelected,
            this.menuItemUncheckSelected,
            this.menuItemInterpolation});
            this.menuIV.Name = "menuIV";
            this.menuIV.Size = new System.Drawing.Size(173, 70);
            // 
            // menuItemCheckSelected
            // 
            this.menuItemCheckSelected.Name = "menuItemCheckSelected";
            this.menuItemCheckSelected.Size = new System.Drawing.Size(172, 22);
            this.menuItemCheckSelected.Text = "Check selected";
            this.menuItemCheckSelected.Click += new System.EventHandler(this.menuItemCheckSelected_Click);
            // 
            // menuItemUncheckSelected
            // 
            this.menuItemUncheckSelected.Name = "menuItemUncheckSelected";
            this.menuItemUncheckSelected.Size = new System.Drawing.Size(172, 22);
            this.menuItemUncheckSelected.Text = "Uncheck selected";
            this.menuItemUncheckSelected.Click += new System.EventHandler(this.menuItemUncheckSelected_Click);
            // 
            // menuItemInterpolation
            // 
            this.menuItemInterpolation.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemNoInterpolation,
            this.menuItemTwoSteps,
            this.menuItemFourSteps,
            this.menuItemFiveSteps,
            this.menuItemTenSteps,
            this.menuItemCustomSteps});
            this.menuItemInterpolation.Name = "menuItemInterpolation";
            this.menuItemInterpolation.Size = new System.Drawing.Size(172, 22);
            this.menuItemInterpolation.Text = "Interpolation steps";
            this.menuItemInterpolation.ToolTipText = "Set the interpolation step for the selected variables";
            // 
            // menuItemNoInterpolation
            // 
            this.menuItemNoInterpolation.Name = "menuItemNoInterpolation";
            this.menuItemNoInterpolation.Size = new System.Drawing.Size(185, 22);
            this.menuItemNoInterpolation.Text = "No interpolation";
            this.menuItemNoInterpolation.Click += new System.EventHandler(this.menuItemNoInterpolation_Click);
            // 
            // menuItemTwoSteps
            // 
            this.menuItemTwoSteps.Name = "menuItemTwoSteps";
            this.menuItemTwoSteps.Size = new System.Drawing.Size(185, 22);
            this.menuItemTwoSteps.Text = "Two steps";
            this.menuItemTwoSteps.Click += new System.EventHandler(this.menuItemTwoSteps_Click);
            // 
            // menuItemFourSteps
            // 
            this.menuItemFourSteps.Name = "menuItemFourSteps";
            this.menuItemFourSteps.Size = new System.Drawing.Size(185, 22);
            this.menuItemFourSteps.Text = "Four steps";
            this.menuItemFourSteps.Click += new System.EventHandler(this.menuItemFourSteps_Click);
            // 
            // menuItemFiveSteps
            // 
            this.menuItemFiveSteps.Name = "menuItemFiveSteps";
            this.menuItemFiveSteps.Size = new System.Drawing.Size(185, 22);
            this.menuItemFiveSteps.Text = "Five steps";
            this.menuItemFiveSteps.Click += new System.EventHandler(this.menuItemFiveSteps_Click);
            // 
            // menuItemTenSteps
            // 
            this.menuItemTenSteps.Name = "menuItemTenSteps";
            this.menuItemTenSteps.Size = new System.Drawing.Size(185, 22);
            this.menuItemTenSteps.Text = "Ten steps";
            this.menuItemTenSteps.Click += new System.EventHandler(this.menuItemTenSteps_Click);
            // 
            // menuItemCustomSteps
            // 
            this.menuItemCustomSteps.Name = "menuItemCustomSteps";
            this.menuItemCustomSteps.Size = new System.Drawing.Size(185, 22);
            this.menuItemCustomSteps.Text = "User-specified values";
            this.menuItemCustomSteps.Click += new System.EventHandler(this.menuItemCustomSteps_Click);
            // 
            // split
            // 
            this.split.Dock = System.Windows.Forms.DockStyle.Fill;
            this.split.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.split.Location = new System.Drawing.Point(0, 0);
            this.split.Name = "split";
            // 
            // split.Panel1
            // 
            this.split.Panel1.Controls.Add(this.groupDV);
            this.split.Panel1MinSize = 200;
            // 
            // split.Panel2
            // 
            this.split.Panel2.Controls.Add(this.gridIV);
            this.split.Size = new System.Drawing.Size(600, 400);
            this.split.SplitterDistance = 200;
            this.split.TabIndex = 0;
            // 
            // groupDV
            // 
            this.groupDV.BackColor = System.Drawing.SystemColors.Window;
            this.groupDV.Controls.Add(this.lbDV);
            this.groupDV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupDV.Location = new System.Drawing.Point(0, 0);
            this.groupDV.Margin = new System.Windows.Forms.Padding(0);
            this.groupDV.Name = "groupDV";
            this.groupDV.ShowClose = false;
            this.groupDV.Size = new System.Drawing.Size(200, 400);
            this.groupDV.TabIndex = 0;
            this.groupDV.TabStop = false;
            this.groupDV.Text = "Dependent Variable";
            // 
            // lbDV
            // 
            this.lbDV.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lbDV.CheckOnClick = true;
            this.lbDV.CheckSubItemsAutomatically = false;
            this.lbDV.FormattingEnabled = true;
            this.lbDV.IntegralHeight = false;
            this.lbDV.Items.AddRange(new object[] {
            "(o) DV1",
            "[x] DV1a",
            "[x] DV1b",
            "[x] DV1c",
            "(o) DV2",
            "[x] DV2a",
            "[x] DV2b",
            "[x] DV2c"});
            this.lbDV.Location = new System.Drawing.Point(3, 23);
            this.lbDV.Name = "lbDV";
            this.lbDV.Size = new System.Drawing.Size(194, 374);
            this.lbDV.TabIndex = 0;
            // 
            // SensitivitySpecBuilderView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.split);
            this.Name = "SensitivitySpecBuilderView";
            this.Size = new System.Drawing.Size(600, 400);
            ((System.ComponentModel.ISupportInitialize)(this.gridIV)).EndInit();
            this.menuIV.ResumeLayout(false);
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
            this.split.ResumeLayout(false);
            this.groupDV.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private DataGridView gridIV;
        private System.Windows.Forms.SplitContainer split;
        private GroupPanel groupDV;
        private MultiOptionListBox lbDV;
        private System.Windows.Forms.ContextMenuStrip menuIV;
        private System.Windows.Forms.ToolStripMenuItem menuItemCheckSelected;
        private System.Windows.Forms.ToolStripMenuItem menuItemUncheckSelected;
        private DataGridViewNumericTextBoxColumn colIV;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colSelectIV;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIVLabel;
        private System.Windows.Forms.ToolStripMenuItem menuItemInterpolation;
        private System.Windows.Forms.ToolStripMenuItem menuItemNoInterpolation;
        private System.Windows.Forms.ToolStripMenuItem menuItemTwoSteps;
        private System.Windows.Forms.ToolStripMenuItem menuItemFourSteps;
        private System.Windows.Forms.ToolStripMenuItem menuItemFiveSteps;
        private System.Windows.Forms.ToolStripMenuItem menuItemTenSteps;
        private System.Windows.Forms.ToolStripMenuItem menuItemCustomSteps;
        private System.Windows.Forms.DataGridViewComboBoxColumn colIntepolation;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCustomSteps;

    }
}
