namespace BRASATEC.Desktop.WinForms.Mbc.Counts
{
    using Desktop.Data.Mbc.Counts;
        using System.Diagnostics.CodeAnalysis;
    using ReportGrid.FarPoint;

    using System.CodeDom.Compiler;
    using System.Windows.Forms;
    using System.Drawing;

    partial class CountsReportPopupForm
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
            this.gridReport = new global::BRASATEC.Desktop.WinForms.ReportGrid.FarPoint.ReportGrid();
            this.SuspendLayout();
            // 
            // gridReport
            // 
            this.gridReport.BackColor = SystemColors.AppWorkspace;
            this.gridReport.Dock = DockStyle.Fill;
            this.gridReport.Location = new Point(0, 0);
            this.gridReport.Name = "gridReport";
            this.gridReport.Size = new Size(484, 366);
            this.gridReport.TabIndex = 0;
            // 
            // CountsReportPopupForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new Size(484, 366);
            this.Controls.Add(this.gridReport);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CountsReportPopupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Counts Report (Copy)";
            this.TopMost = true;

            this.ResumeLayout(false);
        }

        #endregion

        private global::BRASATEC.Desktop.WinForms.ReportGrid.FarPoint.ReportGrid gridReport;
    }
}
