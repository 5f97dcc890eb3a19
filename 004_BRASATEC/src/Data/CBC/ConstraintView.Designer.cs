namespace BRASATEC.Data.CBC
{
    partial class ConstraintView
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
            this.btRemove = new System.Windows.Forms.Button();
            this.listBoxConstraints = new System.Windows.Forms.ListBox();
            this.menuAddConstraint = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuWizard = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGrid = new System.Windows.Forms.ToolStripMenuItem();
            this.btAdd = new BRASATEC.Forms.Controls.DropDownButton();
            this.menuAddConstraint.SuspendLayout();
            this.SuspendLayout();
            // 
            // btRemove
            // 
            this.btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btRemove.Location = new System.Drawing.Point(87, 280);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new System.Drawing.Size(75, 20);
            this.btRemove.TabIndex = 2;
            this.btRemove.Text = "Remove";
            this.btRemove.UseVisualStyleBackColor = true;
            this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
            // 
            // listBoxConstraints
            // 
            this.listBoxConstraints.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxConstraints.IntegralHeight = false;
            this.listBoxConstraints.Location = new System.Drawing.Point(0, 0);
            this.listBoxConstraints.Name = "listBoxConstraints";
            this.listBoxConstraints.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxConstraints.Size = new System.Drawing.Size(500, 274);
            this.listBoxConstraints.TabIndex = 0;
            this.listBoxConstraints.SelectedIndexChanged += new System.EventHandler(this.listBoxConstraints_SelectedIndexChanged);
            // 
            // menuAddConstraint
            // 
            this.menuAddConstraint.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuWizard,
            this.menuGrid});
            this.menuAddConstraint.Name = "menuAddConstraint";
            this.menuAddConstraint.Size = new System.Drawing.Size(175, 48);
            // 
            // menuWizard
            // 
            this.menuWizard.Name = "menuWizard";
            this.menuWizard.Size = new System.Drawing.Size(174, 22);
            this.menuWizard.Text = "Add using wizard...";
            this.menuWizard.Click += new System.EventHandler(this.menuWizard_Click);
            // 
            // menuGrid
            // 
            this.menuGrid.Name = "menuGrid";
            this.menuGrid.Size = new System.Drawing.Size(174, 22);
            this.menuGrid.Text = "Add using grid...";
            this.menuGrid.Click += new System.EventHandler(this.menuGrid_Click);
            // 
            // btAdd
            // 
            this.btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btAdd.ContextMenuStrip = this.menuAddConstraint;
            this.btAdd.Location = new System.Drawing.Point(6, 280);
            this.btAdd.Name = "btAdd";
            this.btAdd.ShowSplit = true;
            this.btAdd.Size = new System.Drawing.Size(75, 20);
            this.btAdd.TabIndex = 1;
            this.btAdd.Text = "Add...";
            this.btAdd.UseVisualStyleBackColor = true;
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // ConstraintView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.btRemove);
            this.Controls.Add(this.btAdd);
            this.Controls.Add(this.listBoxConstraints);
            this.Name = "ConstraintView";
            this.Size = new System.Drawing.Size(500, 300);
            this.menuAddConstraint.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btRemove;
        private System.Windows.Forms.ListBox listBoxConstraints;
        private BRASATEC.Forms.Controls.DropDownButton btAdd;
        private System.Windows.Forms.ContextMenuStrip menuAddConstraint;
        private System.Windows.Forms.ToolStripMenuItem menuWizard;
        private System.Windows.Forms.ToolStripMenuItem menuGrid;

    }
}
