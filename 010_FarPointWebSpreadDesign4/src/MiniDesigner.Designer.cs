
namespace FarPoint.Web.Spread.Design4 
{
	/// <summary>
	/// Summary description for MiniDesigner.
	/// </summary>
	/// 
	internal partial class MiniDesigner : System.Windows.Forms.Form
	{		
		System.Windows.Forms.SplitContainer splitContainer1;
		FpWebBrowser fpWebBrowser1;
		System.Windows.Forms.PropertyGrid propertyGrid1;
		WebBasedDesigner webBasedDesigner1;
		System.Windows.Forms.Button btnOk;
		System.Windows.Forms.Button btncancel;
		System.Windows.Forms.Button btnapp;
		System.Windows.Forms.ToolStrip toolStrip1;
		System.Windows.Forms.ToolStripLabel toolStripLabel1;
		System.Windows.Forms.ToolStripButton addRowButton;
		System.Windows.Forms.ToolStripButton insertRowButton;
		System.Windows.Forms.ToolStripButton removeRowButton;
		System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		System.Windows.Forms.ToolStripLabel toolStripLabel2;
		System.Windows.Forms.ToolStripButton addColumnButton;
		System.Windows.Forms.ToolStripButton insertColumnButton;
		System.Windows.Forms.ToolStripButton removeColumnButton;
		System.Windows.Forms.ToolStripLabel lbselcetItem;
		private Editor.MinablePanel minablePanel1;
		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MiniDesigner));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.fpWebBrowser1 = new FpWebBrowser();
			this.webBasedDesigner1 = new WebBasedDesigner();
			this.minablePanel1 = new Editor.MinablePanel();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.addRowButton = new System.Windows.Forms.ToolStripButton();
			this.insertRowButton = new System.Windows.Forms.ToolStripButton();
			this.removeRowButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.addColumnButton = new System.Windows.Forms.ToolStripButton();
			this.insertColumnButton = new System.Windows.Forms.ToolStripButton();
			this.removeColumnButton = new System.Windows.Forms.ToolStripButton();
			this.lbselcetItem = new System.Windows.Forms.ToolStripLabel();
			this.btnOk = new System.Windows.Forms.Button();
			this.btncancel = new System.Windows.Forms.Button();
			this.btnapp = new System.Windows.Forms.Button();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.minablePanel1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer1.Location = new System.Drawing.Point(4, 28);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.fpWebBrowser1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.minablePanel1);
			this.splitContainer1.Size = new System.Drawing.Size(544, 364);
			this.splitContainer1.SplitterDistance = 333;
			this.splitContainer1.TabIndex = 1;
			this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
			// 
			// fpWebBrowser1
			// 
			this.fpWebBrowser1.Designer = this.webBasedDesigner1;
			this.fpWebBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fpWebBrowser1.Location = new System.Drawing.Point(0, 0);
			this.fpWebBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.fpWebBrowser1.Name = "fpWebBrowser1";
			this.fpWebBrowser1.Size = new System.Drawing.Size(333, 364);
			this.fpWebBrowser1.TabIndex = 0;
			this.fpWebBrowser1.WebBrowserShortcutsEnabled = true;
			this.webBasedDesigner1.Browser = this.fpWebBrowser1;
			// 
			// minablePanel1
			// 
			this.minablePanel1.Controls.Add(this.propertyGrid1);
			this.minablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.minablePanel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.minablePanel1.Location = new System.Drawing.Point(0, 0);
			this.minablePanel1.Minimum = false;
			this.minablePanel1.MinSize = 30;
			this.minablePanel1.Name = "minablePanel1";
			this.minablePanel1.Padding = new System.Windows.Forms.Padding(1, 18, 1, 1);
			this.minablePanel1.Size = new System.Drawing.Size(207, 364);
			this.minablePanel1.TabIndex = 0;
			this.minablePanel1.Title = "Property Grid";
			this.minablePanel1.TitleColor = System.Drawing.Color.White;
			this.minablePanel1.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f);
			this.minablePanel1.MinimumChanged += new System.EventHandler<System.EventArgs>(this.minablePanel1_MinimumChanged);
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.Location = new System.Drawing.Point(1, 18);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(205, 345);
			this.propertyGrid1.TabIndex = 0;
			// 
			// toolStrip1
			// 
			this.toolStrip1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.addRowButton,
            this.insertRowButton,
            this.removeRowButton,
            this.toolStripSeparator2,
            this.toolStripLabel2,
            this.addColumnButton,
            this.insertColumnButton,
            this.removeColumnButton,
            this.lbselcetItem});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStrip1.Size = new System.Drawing.Size(552, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip2";
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(32, 22);
			this.toolStripLabel1.Text = "Row:";
			// 
			// addRowButton
			// 
			this.addRowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.addRowButton.Image = ((System.Drawing.Image)(resources.GetObject("addRowButton.Image")));
			this.addRowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.addRowButton.Name = "addRowButton";
			this.addRowButton.Size = new System.Drawing.Size(23, 22);
			this.addRowButton.Text = "Add Row";
			this.addRowButton.Click += new System.EventHandler(this.AddRow_Click);
			// 
			// insertRowButton
			// 
			this.insertRowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.insertRowButton.Image = ((System.Drawing.Image)(resources.GetObject("insertRowButton.Image")));
			this.insertRowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.insertRowButton.Name = "insertRowButton";
			this.insertRowButton.Size = new System.Drawing.Size(23, 22);
			this.insertRowButton.Text = "Insert Row";
			this.insertRowButton.Click += new System.EventHandler(this.InsertRow_Click);
			// 
			// removeRowButton
			// 
			this.removeRowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.removeRowButton.Image = ((System.Drawing.Image)(resources.GetObject("removeRowButton.Image")));
			this.removeRowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.removeRowButton.Name = "removeRowButton";
			this.removeRowButton.Size = new System.Drawing.Size(23, 22);
			this.removeRowButton.Text = "Remove Row";
			this.removeRowButton.Click += new System.EventHandler(this.RemoveRow_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.Name = "toolStripLabel2";
			this.toolStripLabel2.Size = new System.Drawing.Size(46, 22);
			this.toolStripLabel2.Text = "Column:";
			// 
			// addColumnButton
			// 
			this.addColumnButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.addColumnButton.Image = ((System.Drawing.Image)(resources.GetObject("addColumnButton.Image")));
			this.addColumnButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.addColumnButton.Name = "addColumnButton";
			this.addColumnButton.Size = new System.Drawing.Size(23, 22);
			this.addColumnButton.Text = "Add Column";
			this.addColumnButton.Click += new System.EventHandler(this.AddColumn_Click);
			// 
			// insertColumnButton
			// 
			this.insertColumnButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.insertColumnButton.Image = ((System.Drawing.Image)(resources.GetObject("insertColumnButton.Image")));
			this.insertColumnButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.insertColumnButton.Name = "insertColumnButton";
			this.insertColumnButton.Size = new System.Drawing.Size(23, 22);
			this.insertColumnButton.Text = "Insert Column";
			this.insertColumnButton.Click += new System.EventHandler(this.InsertColumn_Click);
			// 
			// removeColumnButton
			// 
			this.removeColumnButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.removeColumnButton.Image = ((System.Drawing.Image)(resources.GetObject("removeColumnButton.Image")));
			this.removeColumnButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.removeColumnButton.Name = "removeColumnButton";
			this.removeColumnButton.Size = new System.Drawing.Size(23, 22);
			this.removeColumnButton.Text = "Remove Column";
			this.removeColumnButton.Click += new System.EventHandler(this.RemoveColumn_Click);
			// 
			// lbselcetItem
			// 
			this.lbselcetItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.lbselcetItem.Name = "lbselcetItem";
			this.lbselcetItem.Size = new System.Drawing.Size(29, 22);
			this.lbselcetItem.Text = "Cells";
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnOk.Location = new System.Drawing.Point(303, 403);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btncancel
			// 
			this.btncancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btncancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btncancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btncancel.Location = new System.Drawing.Point(384, 403);
			this.btncancel.Name = "btncancel";
			this.btncancel.Size = new System.Drawing.Size(75, 23);
			this.btncancel.TabIndex = 3;
			this.btncancel.Text = "Cancel";
			this.btncancel.UseVisualStyleBackColor = true;
			// 
			// btnapp
			// 
			this.btnapp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnapp.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnapp.Location = new System.Drawing.Point(465, 403);
			this.btnapp.Name = "btnapp";
			this.btnapp.Size = new System.Drawing.Size(75, 23);
			this.btnapp.TabIndex = 4;
			this.btnapp.Text = "&Apply";
			this.btnapp.UseVisualStyleBackColor = true;
			this.btnapp.Click += new System.EventHandler(this.btnapp_Click);
			// 
			// MiniDesigner
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btncancel;
			this.ClientSize = new System.Drawing.Size(552, 433);
			this.Controls.Add(this.btnapp);
			this.Controls.Add(this.btncancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.toolStrip1);
			this.DoubleBuffered = true;
			this.MinimumSize = new System.Drawing.Size(560, 460);
			this.Name = "MiniDesigner";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Cells, Columns and Rows Editor";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MiniDesigner_FormClosing);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.minablePanel1.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
