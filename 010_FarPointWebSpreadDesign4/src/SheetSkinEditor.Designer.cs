namespace FarPoint.Web.Spread.Design4
{
    partial class SheetSkinEditor
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) { components.Dispose(); }
                if (_mainRoot == null) webBasedDesigner1.Server.Stop();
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
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tbctlSheetSkin = new System.Windows.Forms.TabControl();

            this.tpPreDefined = new System.Windows.Forms.TabPage();
            this.tpSaved = new System.Windows.Forms.TabPage();
            this.tpCustom = new System.Windows.Forms.TabPage();

            this.lstPreDefined = new System.Windows.Forms.ListBox();
            this.lstSaved = new System.Windows.Forms.ListBox();
            this.btnDelete = new System.Windows.Forms.Button();
            this.pptGridCustom = new System.Windows.Forms.PropertyGrid();
            this.btnSave = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.fpWebBrowser1 = new FpWebBrowser();
            this.webBasedDesigner1 = new WebBasedDesigner();

            this.lblPreView = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tbctlSheetSkin.SuspendLayout();
            this.tpPreDefined.SuspendLayout();
            this.tpSaved.SuspendLayout();
            this.tpCustom.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(7, 7);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tbctlSheetSkin);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Panel2.Controls.Add(this.lblPreView);
            this.splitContainer1.Size = new System.Drawing.Size(666, 385);
            this.splitContainer1.SplitterDistance = 237;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.TabStop = false;
            // 
            // tbctlSheetSkin
            // 
            this.tbctlSheetSkin.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbctlSheetSkin.Controls.Add(this.tpPreDefined);
            this.tbctlSheetSkin.Controls.Add(this.tpSaved);
            this.tbctlSheetSkin.Controls.Add(this.tpCustom);
            this.tbctlSheetSkin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbctlSheetSkin.Location = new System.Drawing.Point(0, 0);
            this.tbctlSheetSkin.Name = "tbctlSheetSkin";
            this.tbctlSheetSkin.SelectedIndex = 0;
            this.tbctlSheetSkin.Size = new System.Drawing.Size(237, 385);
            this.tbctlSheetSkin.TabIndex = 0;
            this.tbctlSheetSkin.SelectedIndexChanged += new System.EventHandler(this.tbctlSheetSkin_SelectedIndexChanged);
            // 
            // tpPreDefined
            // 
            this.tpPreDefined.Controls.Add(this.lstPreDefined);
            this.tpPreDefined.Location = new System.Drawing.Point(4, 22);
            this.tpPreDefined.Name = "tpPreDefined";
            this.tpPreDefined.Padding = new System.Windows.Forms.Padding(3);
            this.tpPreDefined.Size = new System.Drawing.Size(229, 359);
            this.tpPreDefined.TabIndex = 0;
            this.tpPreDefined.Text = "Pre-Defined";
            this.tpPreDefined.UseVisualStyleBackColor = true;
            // 
            // tpSaved
            // 
            this.tpSaved.Controls.Add(this.lstSaved);
            this.tpSaved.Controls.Add(this.btnDelete);
            this.tpSaved.Location = new System.Drawing.Point(4, 22);
            this.tpSaved.Name = "tpSaved";
            this.tpSaved.Padding = new System.Windows.Forms.Padding(3);
            this.tpSaved.Size = new System.Drawing.Size(229, 359);
            this.tpSaved.TabIndex = 1;
            this.tpSaved.Text = "Saved";
            this.tpSaved.UseVisualStyleBackColor = true;
            // 
            // tpCustom
            // 
            this.tpCustom.Controls.Add(this.pptGridCustom);
            this.tpCustom.Controls.Add(this.btnSave);
            this.tpCustom.Location = new System.Drawing.Point(4, 22);
            this.tpCustom.Name = "tpCustom";
            this.tpCustom.Padding = new System.Windows.Forms.Padding(3);
            this.tpCustom.Size = new System.Drawing.Size(229, 359);
            this.tpCustom.TabIndex = 2;
            this.tpCustom.Text = "Custom";
            this.tpCustom.UseVisualStyleBackColor = true;
            // 
            // lstPreDefined
            // 
            this.lstPreDefined.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstPreDefined.FormattingEnabled = true;
            this.lstPreDefined.Location = new System.Drawing.Point(3, 3);
            this.lstPreDefined.Name = "lstPreDefined";
            this.lstPreDefined.Size = new System.Drawing.Size(223, 342);
            this.lstPreDefined.TabIndex = 0;
            this.lstPreDefined.SelectedIndexChanged += new System.EventHandler(this.lstPreDefined_SelectedIndexChanged);
            // 
            // lstSaved
            // 
            this.lstSaved.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstSaved.FormattingEnabled = true;
            this.lstSaved.Location = new System.Drawing.Point(3, 3);
            this.lstSaved.Name = "lstSaved";
            this.lstSaved.Size = new System.Drawing.Size(223, 329);
            this.lstSaved.TabIndex = 0;
            this.lstSaved.SelectedIndexChanged += new System.EventHandler(this.lstSaved_SelectedIndexChanged);
            // 
            // btnDelete
            // 
            this.btnDelete.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(3, 333);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(223, 23);
            this.btnDelete.TabIndex = 1;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // pptGridCustom
            // 
            this.pptGridCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pptGridCustom.Location = new System.Drawing.Point(3, 3);
            this.pptGridCustom.Name = "pptGridCustom";
            this.pptGridCustom.Size = new System.Drawing.Size(223, 330);
            this.pptGridCustom.TabIndex = 0;
            this.pptGridCustom.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pptGridCustom_PropertyValueChanged);
            // 
            // btnSave
            // 
            this.btnSave.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnSave.Location = new System.Drawing.Point(3, 333);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(223, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.fpWebBrowser1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 22);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(425, 363);
            this.panel1.TabIndex = 0;
            // 
            // fpWebBrowser1
            // 
            this.fpWebBrowser1.Designer = this.webBasedDesigner1;
            this.fpWebBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fpWebBrowser1.Location = new System.Drawing.Point(0, 0);
            this.fpWebBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.fpWebBrowser1.Name = "fpWebBrowser1";
            this.fpWebBrowser1.Size = new System.Drawing.Size(421, 359);
            this.fpWebBrowser1.TabIndex = 0;
            this.fpWebBrowser1.TabStop = false;
            this.fpWebBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowserSheetSkin_DocumentCompleted);
            // 
            // webBasedDesigner1
            // 
            this.webBasedDesigner1.Browser = this.fpWebBrowser1;
            // 
            // lblPreView
            // 
            this.lblPreView.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPreView.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPreView.Location = new System.Drawing.Point(0, 0);
            this.lblPreView.Name = "lblPreView";
            this.lblPreView.Size = new System.Drawing.Size(425, 22);
            this.lblPreView.TabIndex = 0;
            this.lblPreView.Text = "Preview:";
            this.lblPreView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Location = new System.Drawing.Point(435, 402);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(516, 402);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnApply.Location = new System.Drawing.Point(597, 402);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 5;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // SheetSkinEditor
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(684, 433);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.splitContainer1);
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(692, 460);
            this.Name = "SheetSkinEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SheetSkin Editor";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tbctlSheetSkin.ResumeLayout(false);
            this.tpPreDefined.ResumeLayout(false);
            this.tpSaved.ResumeLayout(false);
            this.tpCustom.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TabControl tbctlSheetSkin;
        private System.Windows.Forms.TabPage tpPreDefined;
        private System.Windows.Forms.TabPage tpSaved;
        private System.Windows.Forms.TabPage tpCustom;
        private System.Windows.Forms.Label lblPreView;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnApply;

        private WebBasedDesigner webBasedDesigner1;
        private System.Windows.Forms.ListBox lstPreDefined;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.ListBox lstSaved;
        private FpWebBrowser fpWebBrowser1;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.PropertyGrid pptGridCustom;
    }
}
