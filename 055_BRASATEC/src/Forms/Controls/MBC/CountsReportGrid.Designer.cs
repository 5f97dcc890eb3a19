namespace BRASATEC.Forms.Controls.MBC
{
	partial class CountsReportGrid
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
			FarPoint.Win.Spread.DefaultFocusIndicatorRenderer defaultFocusIndicatorRenderer1 = new FarPoint.Win.Spread.DefaultFocusIndicatorRenderer();
			FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer1 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
			FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer2 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
			this.gridReport = new FarPoint.Win.Spread.RalraNo();
			((System.ComponentModel.ISupportInitialize)(this.gridReport)).BeginInit();
			this.SuspendLayout();
			// 
			// gridReport
			// 
			this.gridReport.AccessibleDescription = "";
			this.gridReport.AllowUserZoom = false;
			this.gridReport.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridReport.FocusRenderer = defaultFocusIndicatorRenderer1;
			this.gridReport.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
			this.gridReport.HorizontalScrollBar.Name = "";
			this.gridReport.HorizontalScrollBar.Renderer = defaultScrollBarRenderer1;
			this.gridReport.HorizontalScrollBar.TabIndex = 0;
			this.gridReport.Location = new System.Drawing.Point(0, 0);
			this.gridReport.Name = "gridReport";
			this.gridReport.Size = new System.Drawing.Size(500, 400);
			this.gridReport.Skin = FarPoint.Win.Spread.DefaultSpreadSkins.Classic;
			this.gridReport.TabIndex = 0;
			this.gridReport.TabStripInsertTab = false;
			this.gridReport.VerticalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
			this.gridReport.VerticalScrollBar.Name = "";
			this.gridReport.VerticalScrollBar.Renderer = defaultScrollBarRenderer2;
			this.gridReport.VerticalScrollBar.TabIndex = 0;
			this.gridReport.Visible = false;
			this.gridReport.VisualStyles = FarPoint.Win.VisualStyles.Off;
			// 
			// CountsReportGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.Controls.Add(this.gridReport);
			this.Name = "CountsReportGrid";
			this.Size = new System.Drawing.Size(500, 400);
			((System.ComponentModel.ISupportInitialize)(this.gridReport)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private FarPoint.Win.Spread.RalraNo gridReport;
	}
}
