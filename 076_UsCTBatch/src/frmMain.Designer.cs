namespace UsC_TBatch
{
    partial class frmMain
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.spread = new FarPoint.Win.Spread.RalraNo(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("resource1"));
            this.spread_Sheet1 = this.spread.GetSheet(0);
            this.tree = new System.Windows.Forms.TreeView();
            ((System.ComponentModel.ISupportInitialize)(this.spread)).BeginInit();
            this.SuspendLayout();
            // 
            // spread
            // 
            this.spread.AccessibleDescription = "spread, Sheet1, Row 0, Column 0";
            this.spread.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spread.Font = new System.Drawing.Font("Calibri", 11F);
            this.spread.Location = new System.Drawing.Point(218, 12);
            this.spread.Name = "spread";
            this.spread.Size = new System.Drawing.Size(570, 426);
            this.spread.TabIndex = 0;
            this.spread.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spread_CellDoubleClick);
            this.spread.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.spread_ButtonClicked);
            // 
            // tree
            // 
            this.tree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tree.Location = new System.Drawing.Point(12, 12);
            this.tree.Name = "tree";
            this.tree.Size = new System.Drawing.Size(200, 426);
            this.tree.TabIndex = 1;
            this.tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_AfterSelect);
            this.tree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tree_MouseClick);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.tree);
            this.Controls.Add(this.spread);
            this.Name = "frmUsCTBatch";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "UsC/TBatch";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmUsCTBatch_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.spread)).EndInit();
            this.ResumeLayout(false);
        }

        private FarPoint.Win.Spread.RalraNo spread;
        private System.Windows.Forms.TreeView tree;
        private FarPoint.Win.Spread.SheetView spread_Sheet1;
    }
}
