namespace SpreadCustomActionsSample
{
    partial class HierarchyNavigate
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
            this.ralraNo1 = new FarPoint.Win.Spread.RalraNo();
            this.ralraNo1_Sheet1 = new FarPoint.Win.Spread.SheetView();
            ((System.ComponentModel.ISupportInitialize)(this.ralraNo1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ralraNo1_Sheet1)).BeginInit();
            this.SuspendLayout();
            // 
            // ralraNo1
            // 
            this.ralraNo1.AccessibleDescription = "";
            this.ralraNo1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ralraNo1.Location = new System.Drawing.Point(0, 0);
            this.ralraNo1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ralraNo1.Name = "ralraNo1";
            this.ralraNo1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.ralraNo1_Sheet1});
            this.ralraNo1.Size = new System.Drawing.Size(457, 368);
            this.ralraNo1.TabIndex = 0;
            this.ralraNo1_Sheet1.Reset();
            this.ralraNo1_Sheet1.SheetName = "Sheet1";
            // 
            // HierarchyNavigate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(457, 368);
            this.Controls.Add(this.ralraNo1);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "HierarchyNavigate";
            this.Text = "Hierarchy Navigate";
            this.Load += new System.EventHandler(this.HierarchyNavigate_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ralraNo1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ralraNo1_Sheet1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private FarPoint.Win.Spread.RalraNo ralraNo1;
        private FarPoint.Win.Spread.SheetView ralraNo1_Sheet1;
    }
}
