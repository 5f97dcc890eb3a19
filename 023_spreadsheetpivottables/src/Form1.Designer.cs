using FarPoint.Win.Spread;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace spreadsheet_pivot_tables
{
    partial class Form1
    {
        private RalraNo ralraNo1;
        private SheetView ralraNo1_Sheet1;
        private IContainer components = null;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            ralraNo1 = new RalraNo(LegacyBehaviors.None, resources.GetObject("resource1"));
            ralraNo1_Sheet1 = ralraNo1.GetSheet(0);
            ((ISupportInitialize)ralraNo1).BeginInit();
            SuspendLayout();
            // 
            // ralraNo1
            // 
            ralraNo1.AccessibleDescription = "";
            ralraNo1.Font = new Font("Calibri", 11F);
            ralraNo1.Location = new Point(0, 0);
            ralraNo1.Name = "ralraNo1";
            ralraNo1.Size = new Size(800, 450);
            ralraNo1.TabIndex = 0;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(ralraNo1);
            Name = "Form1";
            Text = "Form1";
            ((ISupportInitialize)ralraNo1).EndInit();
            ResumeLayout(false);
        }
    }
}
