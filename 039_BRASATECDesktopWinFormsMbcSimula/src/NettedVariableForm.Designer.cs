namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    partial class NettedVariableForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NettedVariableForm));
            btClose = new System.Windows.Forms.Button();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            tsbtAdd = new System.Windows.Forms.ToolStripButton();
            tsbtRemove = new System.Windows.Forms.ToolStripButton();
            tsbtRename = new System.Windows.Forms.ToolStripButton();
            gridCategories = new Core.DataGridView();
            colHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colInclude = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            colCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            lvVariables = new System.Windows.Forms.ListView();
            table = new System.Windows.Forms.TableLayoutPanel();
            toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridCategories).BeginInit();
            table.SuspendLayout();
            SuspendLayout();
            // 
            // btClose
            // 
            btClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btClose.AutoSize = true;
            btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btClose.Location = new System.Drawing.Point(495, 313);
            btClose.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            btClose.Name = "btClose";
            btClose.Size = new System.Drawing.Size(75, 23);
            btClose.TabIndex = 6;
            btClose.Text = "Close";
            btClose.UseVisualStyleBackColor = true;
            btClose.Click += btClose_Click;
            // 
            // toolStrip1
            // 
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { tsbtAdd, tsbtRemove, tsbtRename });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new System.Drawing.Size(594, 25);
            toolStrip1.TabIndex = 8;
            toolStrip1.Text = "toolStrip1";
            // 
            // tsbtAdd
            // 
            tsbtAdd.Image = (System.Drawing.Image)resources.GetObject("tsbtAdd.Image");
            tsbtAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsbtAdd.Name = "tsbtAdd";
            tsbtAdd.Size = new System.Drawing.Size(93, 22);
            tsbtAdd.Text = "Add variable";
            tsbtAdd.ToolTipText = "Add a new netted variable";
            tsbtAdd.Click += tsbtAdd_Click;
            // 
            // tsbtRemove
            // 
            tsbtRemove.Image = (System.Drawing.Image)resources.GetObject("tsbtRemove.Image");
            tsbtRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsbtRemove.Name = "tsbtRemove";
            tsbtRemove.Size = new System.Drawing.Size(70, 22);
            tsbtRemove.Text = "Remove";
            tsbtRemove.ToolTipText = "Remove selected netted variables";
            tsbtRemove.Click += tsbtRemove_Click;
            // 
            // tsbtRename
            // 
            tsbtRename.Image = (System.Drawing.Image)resources.GetObject("tsbtRename.Image");
            tsbtRename.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsbtRename.Name = "tsbtRename";
            tsbtRename.Size = new System.Drawing.Size(70, 22);
            tsbtRename.Text = "Rename";
            tsbtRename.ToolTipText = "Rename a netted variable";
            tsbtRename.Click += tsbtRename_Click;
            // 
            // gridCategories
            // 
            gridCategories.AllowUserToAddRows = false;
            gridCategories.AllowUserToDeleteRows = false;
            gridCategories.AllowUserToResizeColumns = false;
            gridCategories.AllowUserToResizeRows = false;
            gridCategories.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gridCategories.BackgroundColor = System.Drawing.SystemColors.Window;
            gridCategories.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            gridCategories.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            gridCategories.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { colHeader, colInclude, colCategory });
            gridCategories.GridColor = System.Drawing.SystemColors.Control;
            gridCategories.Location = new System.Drawing.Point(228, 0);
            gridCategories.Margin = new System.Windows.Forms.Padding(0);
            gridCategories.MultiSelect = false;
            gridCategories.Name = "gridCategories";
            gridCategories.RowHeadersVisible = false;
            gridCategories.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            gridCategories.ShowRowNumbers = false;
            gridCategories.Size = new System.Drawing.Size(342, 301);
            gridCategories.TabIndex = 9;
            gridCategories.CellPainting += gridCategories_CellPainting;
            gridCategories.CellValueChanged += gridCategories_CellValueChanged;
            gridCategories.CurrentCellDirtyStateChanged += gridCategories_CurrentCellDirtyStateChanged;
            // 
            // colHeader
            // 
            colHeader.HeaderText = "Header";
            colHeader.Name = "colHeader";
            colHeader.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            colHeader.Visible = false;
            colHeader.Width = 40;
            // 
            // colInclude
            // 
            colInclude.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            colInclude.HeaderText = "Include";
            colInclude.MinimumWidth = 50;
            colInclude.Name = "colInclude";
            colInclude.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            colInclude.Width = 50;
            // 
            // colCategory
            // 
            colCategory.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            colCategory.HeaderText = "Categories to Sum (Net)";
            colCategory.Name = "colCategory";
            colCategory.ReadOnly = true;
            colCategory.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lvVariables
            // 
            lvVariables.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            lvVariables.HideSelection = false;
            lvVariables.LabelEdit = true;
            lvVariables.LabelWrap = false;
            lvVariables.Location = new System.Drawing.Point(0, 0);
            lvVariables.Margin = new System.Windows.Forms.Padding(0, 0, 6, 0);
            lvVariables.Name = "lvVariables";
            lvVariables.Size = new System.Drawing.Size(222, 301);
            lvVariables.TabIndex = 10;
            lvVariables.UseCompatibleStateImageBehavior = false;
            lvVariables.View = System.Windows.Forms.View.List;
            lvVariables.AfterLabelEdit += lvVariables_AfterLabelEdit;
            lvVariables.BeforeLabelEdit += lvVariables_BeforeLabelEdit;
            lvVariables.SelectedIndexChanged += lvVariables_SelectedIndexChanged;
            // 
            // table
            // 
            table.ColumnCount = 2;
            table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            table.Controls.Add(lvVariables, 0, 0);
            table.Controls.Add(gridCategories, 1, 0);
            table.Controls.Add(btClose, 1, 1);
            table.Location = new System.Drawing.Point(12, 28);
            table.Name = "table";
            table.RowCount = 2;
            table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            table.RowStyles.Add(new System.Windows.Forms.RowStyle());
            table.Size = new System.Drawing.Size(570, 336);
            table.TabIndex = 11;
            // 
            // NettedVariableForm
            // 
            AcceptButton = btClose;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.SystemColors.Window;
            CancelButton = btClose;
            ClientSize = new System.Drawing.Size(594, 376);
            Controls.Add(table);
            Controls.Add(toolStrip1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NettedVariableForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Netted Variables";
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)gridCategories).EndInit();
            table.ResumeLayout(false);
            table.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbtAdd;
        private System.Windows.Forms.ToolStripButton tsbtRemove;
        private BRASATEC.Desktop.WinForms.Core.DataGridView gridCategories;
        private System.Windows.Forms.DataGridViewTextBoxColumn colHeader;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colInclude;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCategory;
        private System.Windows.Forms.ToolStripButton tsbtRename;
        private System.Windows.Forms.ListView lvVariables;
        private System.Windows.Forms.TableLayoutPanel table;
    }
}
