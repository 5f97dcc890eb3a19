using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Resources;
#region POST-VS2005 CHANGES

namespace FarPoint.Win.Spread
#endregion
{
    partial class DocumentPropertiesForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Methods
 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
         }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            FarPoint.MultilingualResourcesManager StringResources = new FarPoint.MultilingualResourcesManager(typeof(DocumentPropertiesForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabCustom = new System.Windows.Forms.TabPage();
            this._btnDelProperty = new System.Windows.Forms.Button();
            this.nnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabContents = new System.Windows.Forms.TabPage();
            this.lsvDocumentContents = new System.Windows.Forms.ListView();
            this.lblDocumentContents = new System.Windows.Forms.Label();
            this.tabSummary = new System.Windows.Forms.TabPage();
            this.tblSummary = new System.Windows.Forms.TableLayoutPanel();
            this.lbl21 = new System.Windows.Forms.Label();
            this.txtHyperlinkBase = new System.Windows.Forms.TextBox();
            this.txtComments = new System.Windows.Forms.TextBox();
            this.txtKeywords = new System.Windows.Forms.TextBox();
            this.txtCategory = new System.Windows.Forms.TextBox();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.txtManager = new System.Windows.Forms.TextBox();
            this.txtAuthor = new System.Windows.Forms.TextBox();
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.lblHyperlinkBase = new System.Windows.Forms.Label();
            this.lblComments = new System.Windows.Forms.Label();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.lblCategory = new System.Windows.Forms.Label();
            this.lblCompany = new System.Windows.Forms.Label();
            this.lblManager = new System.Windows.Forms.Label();
            this.lblAuthor = new System.Windows.Forms.Label();
            this.lblSubject = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tableLayoutPanelDocumentContents = new System.Windows.Forms.TableLayoutPanel();
            this.myCustomPanel = new CustomDocumentPropertiesTab();
            this.tabCustom.SuspendLayout();
            this.tabContents.SuspendLayout();
            this.tabSummary.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tblSummary.SuspendLayout();
            this.tableLayoutPanelDocumentContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            StringResources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            StringResources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // myCustomPanel
            // 
            this.myCustomPanel.AutoSize = true;
            this.myCustomPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.myCustomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // tabCustom
            // 
            this.tabCustom.Controls.Add(this.myCustomPanel);
            StringResources.ApplyResources(this.tabCustom, "tabCustom");
            this.tabCustom.Name = "tabCustom";
            this.tabCustom.UseVisualStyleBackColor = true;
            // 
            // tabContents
            // 
            this.tabContents.Controls.Add(this.tableLayoutPanelDocumentContents);
            StringResources.ApplyResources(this.tabContents, "tabContents");
            this.tabContents.Name = "tabContents";
            this.tabContents.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanelDocumentContents
            // 
            this.tableLayoutPanelDocumentContents.ColumnCount = 2;
            this.tableLayoutPanelDocumentContents.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelDocumentContents.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelDocumentContents.Controls.Add(this.lblDocumentContents, 0, 0);
            this.tableLayoutPanelDocumentContents.Controls.Add(this.lsvDocumentContents, 1, 0);
            this.tableLayoutPanelDocumentContents.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelDocumentContents.Name = "tblContent";
            this.tableLayoutPanelDocumentContents.RowCount = 1;
            this.tableLayoutPanelDocumentContents.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDocumentContents.AutoSize = true;
            this.tableLayoutPanelDocumentContents.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // lsvDocumentContents
            // 
            this.lsvDocumentContents.FullRowSelect = true;
            this.lsvDocumentContents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            StringResources.ApplyResources(this.lsvDocumentContents, "lsvDocumentContents");
            this.lsvDocumentContents.MultiSelect = false;
            this.lsvDocumentContents.Name = "lsvDocumentContents";
            this.lsvDocumentContents.ShowGroups = false;
            this.lsvDocumentContents.UseCompatibleStateImageBehavior = false;
            this.lsvDocumentContents.View = System.Windows.Forms.View.Details;
            this.lsvDocumentContents.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // lblDocumentContents
            // 
            StringResources.ApplyResources(this.lblDocumentContents, "lblDocumentContents");
            this.lblDocumentContents.AutoSize = true;
            this.lblDocumentContents.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDocumentContents.Name = "lblDocumentContents";
            // 
            // tabSummary
            // 
            this.tabSummary.Controls.Add(this.tblSummary);
            StringResources.ApplyResources(this.tabSummary, "tabSummary");
            this.tabSummary.Name = "tabSummary";
            this.tabSummary.UseVisualStyleBackColor = true;
            // 
            // tblSummary
            // 
            this.tblSummary.ColumnCount = 2;
            this.tblSummary.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblSummary.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblSummary.Controls.Add(this.lblTitle, 0, 0);
            this.tblSummary.Controls.Add(this.txtTitle, 1, 0);
            this.tblSummary.Controls.Add(this.lblSubject, 0, 1);
            this.tblSummary.Controls.Add(this.txtSubject, 1, 1);
            this.tblSummary.Controls.Add(this.lblAuthor, 0, 2);
            this.tblSummary.Controls.Add(this.txtAuthor, 1, 2);
            this.tblSummary.Controls.Add(this.lblManager, 0, 3);
            this.tblSummary.Controls.Add(this.txtManager, 1, 3);
            this.tblSummary.Controls.Add(this.lblCompany, 0, 4);
            this.tblSummary.Controls.Add(this.txtCompany, 1, 4);
            this.tblSummary.Controls.Add(this.lbl21, 0, 5);
            this.tblSummary.Controls.Add(this.lblCategory, 0, 6);
            this.tblSummary.Controls.Add(this.txtCategory, 1, 6);
            this.tblSummary.Controls.Add(this.lblKeywords, 0, 7);
            this.tblSummary.Controls.Add(this.txtKeywords, 1, 7);
            this.tblSummary.Controls.Add(this.lblComments, 0, 8);
            this.tblSummary.Controls.Add(this.txtComments, 1, 8);
            this.tblSummary.Controls.Add(this.lblHyperlinkBase, 0, 9);
            this.tblSummary.Controls.Add(this.txtHyperlinkBase, 1, 9);
            this.tblSummary.SetColumnSpan(this.lbl21, 2);
            this.tblSummary.Location = new System.Drawing.Point(0, 0);
            this.tblSummary.Name = "tblSummary";
            this.tblSummary.RowCount = 10;
            this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 13F));
            this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblSummary.AutoSize = true;
            this.tblSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // lbl21
            // 
            this.lbl21.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbl21.Height = 1;
            StringResources.ApplyResources(this.lbl21, "lblSplit");
            this.lbl21.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.lbl21.Name = "lblSplit";
            // 
            // txtHyperlinkBase
            // 
            this.txtHyperlinkBase.Name = "txtHyperlinkBase";
            this.txtHyperlinkBase.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            // 
            // txtComments
            // 
            this.txtComments.Name = "txtComments";
            this.txtComments.Multiline = true;
            this.txtComments.Height = 110;
            this.txtComments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtComments.Enter += new EventHandler(txtComments_Enter);
            this.txtComments.Leave += new EventHandler(txtComments_Leave);
            // 
            // txtKeywords
            // 
            StringResources.ApplyResources(this.txtKeywords, "txtKeywords");
            this.txtKeywords.Name = "txtKeywords";
            this.txtKeywords.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            // 
            // txtCategory
            // 
            StringResources.ApplyResources(this.txtCategory, "txtCategory");
            this.txtCategory.Name = "txtCategory";
            this.txtCategory.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            // 
            // txtCompany
            // 
            StringResources.ApplyResources(this.txtCompany, "txtCompany");
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            // 
            // txtManager
            // 
            StringResources.ApplyResources(this.txtManager, "txtManager");
            this.txtManager.Name = "txtManager";
            this.txtManager.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            // 
            // txtAuthor
            // 
            StringResources.ApplyResources(this.txtAuthor, "txtAuthor");
            this.txtAuthor.Name = "txtAuthor";
            this.txtAuthor.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            // 
            // txtSubject
            // 
            StringResources.ApplyResources(this.txtSubject, "txtSubject");
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            // 
            // txtTitle
            // 
            this.txtTitle.ForeColor = SystemColors.WindowText;
            StringResources.ApplyResources(this.txtTitle, "txtTitle");
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            // 
            // lblHyperlinkBase
            // 
            this.lblHyperlinkBase.AllowDrop = true;
            StringResources.ApplyResources(this.lblHyperlinkBase, "lblHyperlinkBase");
            this.lblHyperlinkBase.Name = "lblHyperlinkBase";
            this.lblHyperlinkBase.AutoSize = true;
            this.lblHyperlinkBase.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHyperlinkBase.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // lblComments
            // 
            StringResources.ApplyResources(this.lblComments, "lblComments");
            this.lblComments.Name = "lblComments";
            this.lblComments.AutoSize = true;
            this.lblComments.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblComments.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // lblKeywords
            // 
            StringResources.ApplyResources(this.lblKeywords, "lblKeywords");
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblKeywords.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // lblCategory
            // 
            StringResources.ApplyResources(this.lblCategory, "lblCategory");
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.AutoSize = true;
            this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCategory.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // lblCompany
            // 
            StringResources.ApplyResources(this.lblCompany, "lblCompany");
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.AutoSize = true;
            this.lblCompany.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCompany.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // lblManager
            // 
            StringResources.ApplyResources(this.lblManager, "lblManager");
            this.lblManager.Name = "lblManager";
            this.lblManager.AutoSize = true;
            this.lblManager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblManager.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // lblAuthor
            // 
            StringResources.ApplyResources(this.lblAuthor, "lblAuthor");
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.AutoSize = true;
            this.lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAuthor.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // lblSubject
            // 
            StringResources.ApplyResources(this.lblSubject, "lblSubject");
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.AutoSize = true;
            this.lblSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSubject.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // lblTitle
            // 
            StringResources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.AutoSize = true;
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabSummary);
            this.tabControl1.Controls.Add(this.tabContents);
            this.tabControl1.Controls.Add(this.tabCustom);
            StringResources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // DocumentPropertiesForm
            // 
            StringResources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AcceptButton = btnOK;

            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DocumentPropertiesForm";
            this.ShowIcon = false;
            this.tabCustom.ResumeLayout(false);
            this.tabCustom.PerformLayout();
            this.tabContents.ResumeLayout(false);
            this.tabSummary.ResumeLayout(false);
            this.tabSummary.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tblSummary.ResumeLayout(false);
            this.tblSummary.PerformLayout();
            this.tableLayoutPanelDocumentContents.ResumeLayout(false);
            this.tableLayoutPanelDocumentContents.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion RegionControls


        #region Variables
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabPage tabCustom;
        private System.Windows.Forms.TabPage tabContents;
        private System.Windows.Forms.ListView lsvDocumentContents;
        private System.Windows.Forms.Label lblDocumentContents;
        private System.Windows.Forms.TabPage tabSummary;
        private System.Windows.Forms.Label lbl21;
        private System.Windows.Forms.TextBox txtHyperlinkBase;
        private System.Windows.Forms.TextBox txtComments;
        private System.Windows.Forms.TextBox txtKeywords;
        private System.Windows.Forms.TextBox txtCategory;
        private System.Windows.Forms.TextBox txtCompany;
        private System.Windows.Forms.TextBox txtManager;
        private System.Windows.Forms.TextBox txtAuthor;
        private System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.Label lblHyperlinkBase;
        private System.Windows.Forms.Label lblComments;
        private System.Windows.Forms.Label lblKeywords;
        private System.Windows.Forms.Label lblCategory;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Label lblManager;
        private System.Windows.Forms.Label lblAuthor;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TabControl tabControl1;
        #endregion
        private System.Windows.Forms.Button _btnDelProperty;
        private System.Windows.Forms.DataGridViewTextBoxColumn nnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn nnValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn nnType;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDocumentContents;
        private System.Windows.Forms.TableLayoutPanel tblSummary;
        private CustomDocumentPropertiesTab myCustomPanel;
    }
}
