namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
	partial class ModelListView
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelListView));
			this.lbDependentVariables = new System.Windows.Forms.ListBox();
			this.toolStripActions = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.tsbtImportModels = new System.Windows.Forms.ToolStripButton();
			this.toolStripActions.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbDependentVariables
			// 
			this.lbDependentVariables.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbDependentVariables.FormattingEnabled = true;
			this.lbDependentVariables.IntegralHeight = false;
			this.lbDependentVariables.Location = new System.Drawing.Point(0, 25);
			this.lbDependentVariables.Name = "lbDependentVariables";
			this.lbDependentVariables.Size = new System.Drawing.Size(250, 375);
			this.lbDependentVariables.TabIndex = 0;
			this.lbDependentVariables.SelectedIndexChanged += new System.EventHandler(this.lbDependentVariables_SelectedIndexChanged);
			// 
			// toolStripActions
			// 
			this.toolStripActions.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.tsbtImportModels});
			this.toolStripActions.Location = new System.Drawing.Point(0, 0);
			this.toolStripActions.Name = "toolStripActions";
			this.toolStripActions.Size = new System.Drawing.Size(250, 25);
			this.toolStripActions.TabIndex = 8;
			this.toolStripActions.Text = "toolStrip1";
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(46, 22);
			this.toolStripLabel1.Text = "Models";
			// 
			// tsbtImportModels
			// 
			this.tsbtImportModels.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsbtImportModels.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbtImportModels.Image = ((System.Drawing.Image)(resources.GetObject("tsbtImportModels.Image")));
			this.tsbtImportModels.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtImportModels.Name = "tsbtImportModels";
			this.tsbtImportModels.Size = new System.Drawing.Size(23, 22);
			this.tsbtImportModels.Text = "Import...";
			this.tsbtImportModels.ToolTipText = "Import model specifications from file";
            // 
            // ModelListView
            // 
            this.Controls.Add(this.lbDependentVariables);
            this.Controls.Add(this.toolStripActions);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ModelListView";
            this.Size = new System.Drawing.Size(250, 400);
            this.toolStripActions.ResumeLayout(false);
            this.toolStripActions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.ListBox lbDependentVariables;
		private System.Windows.Forms.ToolStrip toolStripActions;
		private System.Windows.Forms.ToolStripLabel toolStripLabel1;
		private System.Windows.Forms.ToolStripButton tsbtImportModels;
	}
}
