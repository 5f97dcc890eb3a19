/*
 * A tabbed dialog for editing a workbook's built-in and custom document properties and for viewing
 * a list of its sheets. The constructor copies each built-in property into a text box, fills the
 * sheet list and passes the custom properties to an embedded panel. On OK, only the fields whose
 * text differs are written back, and the panel's custom edits are counted as changes too. If
 * anything changed and a host control exists, that control gets a workbook-state event flagged for
 * document properties. A small holder class pairs a property's name, value and type text with a
 * property type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines the dialog box that lets you set document properties -- including title, subject, author, etc.
    /// </summary>
    public class DocumentPropertiesForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Built-in properties object that the OK handler edits in place; it is not a copy.
        /// </summary>
        private DocumentProperties m_DocPropObj = null;
        /// <summary>
        /// Custom properties collection. It is loaded into the panel at construction and compared
        /// against by the panel's HasChanged on OK.
        /// </summary>
        private IDocumentProperties m_docProCustom = null;
        RalraNo m_ParentSpread;
        /// <summary>
        /// Read only by the OK handler. Assigning it after construction changes which control
        /// receives the workbook-state event, or stops the event when set to null.
        /// </summary>
        internal RalraNo Spread
        {
            get { return m_ParentSpread; }
            set { m_ParentSpread = value; }
        }

        public DocumentPropertiesForm(IWorkbook workbook)

        {
            // Only an RalraNoWorkbook supplies a host control; for any other workbook
            // m_ParentSpread stays null and no state change is raised on OK.
            var wb = workbook as RalraNoWorkbook;
            if (null != wb)
            {
                m_ParentSpread = wb.SpreadControl;
            }
            InitializeComponent();
            // The caption is the workbook name, a space, then the localized form text.
            // InitializeComponent must run first because it creates the resource manager's
            // controls and resources.
            this.Text = workbook.Name + " " + m_resourceManager.GetString("$this.Text");



            // The cast throws InvalidCastException if the workbook's built-in properties are not a
            // DocumentProperties. The same applies to the Workbook cast below.
            this.m_DocPropObj = (DocumentProperties)workbook.BuiltinDocumentProperties;
            this.txtAuthor.Text = this.m_DocPropObj.Creator;
            this.txtSubject.Text = this.m_DocPropObj.Subject;
            this.txtTitle.Text = this.m_DocPropObj.Title;
            this.txtManager.Text = this.m_DocPropObj.Manager;
            this.txtCategory.Text = this.m_DocPropObj.Category;
            this.txtCompany.Text = this.m_DocPropObj.Company;
            this.txtKeywords.Text = m_DocPropObj.GetKeywords();
            this.txtComments.Text = m_DocPropObj.Description;
            this.txtHyperlinkBase.Text = m_DocPropObj.HyperlinkBase;
            // The handler is hooked only after the text boxes are filled, so loading values never
            // triggers tab focus changes.
            this.tabControl1.SelectedIndexChanged += OnTabIndexChanged;
            CreateWorkbookDocSummaryTree((Workbook)workbook);

            this.m_docProCustom = workbook.CustomDocumentProperties;
            this.cusPro.GetDataFromSpread(this.m_docProCustom);
        }

        /// <summary>
        /// The indices follow the order the tabs are added in InitializeComponent: Summary is 0,
        /// Contents is 1 and Custom is 2. Any other index does nothing.
        /// </summary>
        private void OnTabIndexChanged(object sender, EventArgs e)
        {
            switch (tabControl1.SelectedIndex)
            {
                case 0:
                    this.ActiveControl = txtTitle;
                    break;
                case 1:
                    this.ActiveControl = lblDocumentContents;
                    break;

                case 2:
                    this.cusPro.AutoResize();
                    break;

            }
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Both buttons get the larger preferred width. For example, if Cancel prefers 80 and
            // OK prefers 60, both become 80. This runs in OnShown, after localized text and layout
            // have been applied.
            var width = this.btnCancel.Width = Math.Max(this.btnCancel.PreferredSize.Width, this.btnOK.PreferredSize.Width);
            this.btnOK.Width = width;
        }


        /// <summary>
        /// Each text box is compared with its property, and only differing values are assigned. An
        /// untouched dialog therefore writes nothing and leaves the flag false.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            bool documentPropertiesUpdated= false;
            if (this.m_DocPropObj.Title != this.txtTitle.Text)
            {
                this.m_DocPropObj.Title = txtTitle.Text;
                documentPropertiesUpdated = true;
            }
            if (this.m_DocPropObj.Subject != this.txtSubject.Text)
            {
                this.m_DocPropObj.Subject = this.txtSubject.Text;
                documentPropertiesUpdated = true;
            }
            if (this.m_DocPropObj.Creator != this.txtAuthor.Text)
            {
                this.m_DocPropObj.Creator = this.txtAuthor.Text;
                documentPropertiesUpdated = true;
            }
            if (this.m_DocPropObj.Manager != this.txtManager.Text)
            {
                this.m_DocPropObj.Manager = this.txtManager.Text;
                documentPropertiesUpdated = true;
            }
            if (this.m_DocPropObj.Company != this.txtCompany.Text)
            {
                this.m_DocPropObj.Company = this.txtCompany.Text;
                documentPropertiesUpdated = true;
            }
            if (this.m_DocPropObj.Category != this.txtCategory.Text)
            {
                this.m_DocPropObj.Category = this.txtCategory.Text;
                documentPropertiesUpdated = true;
            }
            if (this.m_DocPropObj.GetKeywords() != this.txtKeywords.Text)
            {
                this.m_DocPropObj.SetKeywords(this.txtKeywords.Text);
                documentPropertiesUpdated = true;
            }
            if (this.m_DocPropObj.Description != this.txtComments.Text)
            {
                this.m_DocPropObj.Description = this.txtComments.Text;
                documentPropertiesUpdated = true;
            }
            if (this.m_DocPropObj.HyperlinkBase != this.txtHyperlinkBase.Text)
            {
                this.m_DocPropObj.HyperlinkBase = this.txtHyperlinkBase.Text;
                documentPropertiesUpdated = true;
            }
            // The panel's update call runs before its HasChanged check. The result is OR-ed in, so
            // a change made only to custom properties still counts as an update.
            cusPro.UpdateDocumentProperyobj();
            documentPropertiesUpdated |= cusPro.HasChanged(m_docProCustom);
            // The host is notified only when something changed, a host control exists and it
            // reports a workbook state change; a form built from a workbook that is not an
            // RalraNoWorkbook has no Spread and never raises the event.
            if (documentPropertiesUpdated && Spread != null && Spread.HasWorkbookStateChanged())
            {
                WorkbookStateEventArgs wsec = new WorkbookStateEventArgs();
                wsec.DocumentProperties = true;
                Spread.RaiseWorkbookStateChanged(wsec);
            }
            // This assignment replaces the OK result the button already set. Callers see OK only
            // when at least one property changed, and Cancel otherwise.
            DialogResult = documentPropertiesUpdated ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closes without writing anything. The result is Cancel, taken from the button's
        /// DialogResult.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Two columns are used, and a width of -2 sizes each column to its header text. Row 0
        /// holds the localized "Worksheets" caption in the first column. Each sheet then adds a row
        /// with an empty first cell and its name in the second, which indents the names. For
        /// example, a workbook with 2 sheets gives 3 rows.
        /// </summary>
        private void CreateWorkbookDocSummaryTree(Workbook workbook)
        {

            this.lsvDocumentContents.Columns.Add("SheetName");
            this.lsvDocumentContents.Columns.Add("SheetName");
            this.lsvDocumentContents.Columns[0].Width = -2;
            this.lsvDocumentContents.Columns[1].Width = -2;
            String[] item1 = { m_resourceManager.GetString("Worksheets") };
            ListViewItem lvItem1 = new ListViewItem(item1);
            this.lsvDocumentContents.Items.Add(lvItem1);
            foreach (ISheet itr in workbook.Sheets)
            {
                string[] item2 = { "", itr.Name };
                ListViewItem lvItem2 = new ListViewItem(item2);
                this.lsvDocumentContents.Items.Add(lvItem2);
            }
        }
        /// <summary>
        /// While the multiline comments box has focus, there is no accept button, so pressing Enter
        /// does not trigger OK.
        /// </summary>
        void txtComments_Enter(object sender, EventArgs e)
        {
            this.AcceptButton = null;
        }
        /// <summary>
        /// Restores OK as the accept button once focus leaves the comments box.
        /// </summary>
        void txtComments_Leave(object sender, EventArgs e)
        {
            this.AcceptButton = btnOK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Provides the localized strings and applies control resources. The constructor also uses
        /// it for the caption and the "Worksheets" row.
        /// </summary>
        private MultilingualResourcesManager m_resourceManager = new MultilingualResourcesManager(typeof(DocumentPropertiesForm));

        /// <summary>
        /// The summary table has two columns: an auto-sized label column and a text box column that
        /// takes the remaining width. Row 5 is a fixed 13-pixel separator that spans both columns.
        /// Row 8, the comments row, is the only percent row, so it absorbs extra height. The
        /// contents tab pairs a label with the sheet list, and the custom tab fills with the panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_resourceManager = new MultilingualResourcesManager(typeof(DocumentPropertiesForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabCustom = new System.Windows.Forms.TabPage();
            this.button1 = new System.Windows.Forms.Button();
            this.cusPro = new CustomPropertiesPanel();
            this.m_DataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_DataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_DataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabContents = new System.Windows.Forms.TabPage();
            this.lsvDocumentContents = new System.Windows.Forms.ListView();
            this.lblDocumentContents = new System.Windows.Forms.Label();
            this.tabSummary = new System.Windows.Forms.TabPage();
            this.lblSplit = new System.Windows.Forms.Label();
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
            this.tblSummary = new System.Windows.Forms.TableLayoutPanel();
            this.tblContent = new System.Windows.Forms.TableLayoutPanel();
            this.tabCustom.SuspendLayout();
            this.tabContents.SuspendLayout();
            this.tabSummary.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tblSummary.SuspendLayout();
            this.tblContent.SuspendLayout();
            this.SuspendLayout();
            //
            // btnOK
            //
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            m_resourceManager.ApplyResources(btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_resourceManager.ApplyResources(btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // tabCustom
            //
            this.cusPro.AutoSize = true;
            this.cusPro.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.cusPro.Dock = DockStyle.Fill;
            this.tabCustom.Controls.Add(this.cusPro);
            m_resourceManager.ApplyResources(tabCustom, "tabCustom");
            this.tabCustom.Name = "tabCustom";
            this.tabCustom.UseVisualStyleBackColor = true;
            //
            // tabContents
            //
            this.tabContents.Controls.Add(this.tblContent);
            m_resourceManager.ApplyResources(tabContents, "tabContents");
            this.tabContents.Name = "tabContents";
            this.tabContents.UseVisualStyleBackColor = true;
            //
            // tblContent
            //
            this.tblContent.ColumnCount = 2;
            tblContent.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tblContent.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tblContent.Controls.Add(this.lblDocumentContents, 0, 0);
            tblContent.Controls.Add(this.lsvDocumentContents, 1, 0);
            tblContent.Location = new Point(0, 0);
            this.tblContent.Name = "tblContent";
            this.tblContent.RowCount = 1;
            tblContent.RowStyles.Add(new RowStyle());
            this.tblContent.AutoSize = true;
            this.tblContent.Dock = DockStyle.Fill;
            //
            // lsvDocumentContents
            //
            this.lsvDocumentContents.FullRowSelect = true;
            this.lsvDocumentContents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            m_resourceManager.ApplyResources(lsvDocumentContents, "lsvDocumentContents");
            this.lsvDocumentContents.MultiSelect = false;
            this.lsvDocumentContents.Name = "lsvDocumentContents";
            this.lsvDocumentContents.ShowGroups = false;
            this.lsvDocumentContents.UseCompatibleStateImageBehavior = false;
            this.lsvDocumentContents.View = System.Windows.Forms.View.Details;
            this.lsvDocumentContents.Dock = DockStyle.Fill;
            //
            // lblDocumentContents
            //
            m_resourceManager.ApplyResources(lblDocumentContents, "lblDocumentContents");
            this.lblDocumentContents.AutoSize = true;
            this.lblDocumentContents.Dock = DockStyle.Left;
            this.lblDocumentContents.Name = "lblDocumentContents";
            //
            // tabSummary
            //
            this.tabSummary.Controls.Add(this.tblSummary);
            m_resourceManager.ApplyResources(tabSummary, "tabSummary");
            this.tabSummary.Name = "tabSummary";
            this.tabSummary.UseVisualStyleBackColor = true;
            //
            // tblSummary
            //
            this.tblSummary.ColumnCount = 2;
            tblSummary.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tblSummary.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tblSummary.Controls.Add(this.lblTitle, 0, 0);
            tblSummary.Controls.Add(this.txtTitle, 1, 0);
            tblSummary.Controls.Add(this.lblSubject, 0, 1);
            tblSummary.Controls.Add(this.txtSubject, 1, 1);
            tblSummary.Controls.Add(this.lblAuthor, 0, 2);
            tblSummary.Controls.Add(this.txtAuthor, 1, 2);
            tblSummary.Controls.Add(this.lblManager, 0, 3);
            tblSummary.Controls.Add(this.txtManager, 1, 3);
            tblSummary.Controls.Add(this.lblCompany, 0, 4);
            tblSummary.Controls.Add(this.txtCompany, 1, 4);
            tblSummary.Controls.Add(this.lblSplit, 0, 5);
            tblSummary.Controls.Add(this.lblCategory, 0, 6);
            tblSummary.Controls.Add(this.txtCategory, 1, 6);
            tblSummary.Controls.Add(this.lblKeywords, 0, 7);
            tblSummary.Controls.Add(this.txtKeywords, 1, 7);
            tblSummary.Controls.Add(this.lblComments, 0, 8);
            tblSummary.Controls.Add(this.txtComments, 1, 8);
            tblSummary.Controls.Add(this.lblHyperlinkBase, 0, 9);
            tblSummary.Controls.Add(this.txtHyperlinkBase, 1, 9);
            tblSummary.SetColumnSpan(this.lblSplit, 2);
            tblSummary.Location = new Point(0, 0);
            this.tblSummary.Name = "tblSummary";
            this.tblSummary.RowCount = 10;
            tblSummary.RowStyles.Add(new RowStyle());
            tblSummary.RowStyles.Add(new RowStyle());
            tblSummary.RowStyles.Add(new RowStyle());
            tblSummary.RowStyles.Add(new RowStyle());
            tblSummary.RowStyles.Add(new RowStyle());
            tblSummary.RowStyles.Add(new RowStyle(SizeType.Absolute, 13f));
            tblSummary.RowStyles.Add(new RowStyle());
            tblSummary.RowStyles.Add(new RowStyle());
            tblSummary.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tblSummary.RowStyles.Add(new RowStyle());
            this.tblSummary.AutoSize = true;
            this.tblSummary.Dock = DockStyle.Fill;
            //
            // lblSplit
            //
            this.lblSplit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSplit.Height = 1;
            m_resourceManager.ApplyResources(lblSplit, "lblSplit");
            lblSplit.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblSplit.Name = "lblSplit";
            //
            // txtHyperlinkBase
            //
            this.txtHyperlinkBase.Name = "txtHyperlinkBase";
            this.txtHyperlinkBase.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtComments.Name = "txtComments";
            this.txtComments.Multiline = true;
            this.txtComments.Height = 110;
            this.txtComments.Dock = DockStyle.Fill;
            //
            // txtKeywords
            //
            this.txtComments.Enter += new System.EventHandler(this.txtComments_Enter);
            this.txtComments.Leave += new System.EventHandler(this.txtComments_Leave);
            m_resourceManager.ApplyResources(txtKeywords, "txtKeywords");
            this.txtKeywords.Name = "txtKeywords";
            this.txtKeywords.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            //
            // txtCategory
            //
            m_resourceManager.ApplyResources(txtCategory, "txtCategory");
            this.txtCategory.Name = "txtCategory";
            this.txtCategory.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            //
            // txtCompany
            //
            m_resourceManager.ApplyResources(txtCompany, "txtCompany");
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            //
            // txtManager
            //
            m_resourceManager.ApplyResources(txtManager, "txtManager");
            this.txtManager.Name = "txtManager";
            this.txtManager.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            //
            // txtAuthor
            //
            m_resourceManager.ApplyResources(txtAuthor, "txtAuthor");
            this.txtAuthor.Name = "txtAuthor";
            this.txtAuthor.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            //
            // txtSubject
            //
            m_resourceManager.ApplyResources(txtSubject, "txtSubject");
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            //
            // txtTitle
            //
            this.txtTitle.ForeColor = System.Drawing.SystemColors.WindowText;
            m_resourceManager.ApplyResources(txtTitle, "txtTitle");
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            //
            // lblHyperlinkBase
            //
            this.lblHyperlinkBase.AllowDrop = true;
            m_resourceManager.ApplyResources(lblHyperlinkBase, "lblHyperlinkBase");
            this.lblHyperlinkBase.Name = "lblHyperlinkBase";
            this.lblHyperlinkBase.AutoSize = true;
            this.lblHyperlinkBase.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHyperlinkBase.Dock = DockStyle.Left;
            //
            // lblComments
            //
            m_resourceManager.ApplyResources(lblComments, "lblComments");
            this.lblComments.Name = "lblComments";
            this.lblComments.AutoSize = true;
            this.lblComments.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblComments.Dock = DockStyle.Left;
            //
            // lblKeywords
            //
            m_resourceManager.ApplyResources(lblKeywords, "lblKeywords");
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblKeywords.Dock = DockStyle.Left;
            //
            // lblCategory
            //
            m_resourceManager.ApplyResources(lblCategory, "lblCategory");
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.AutoSize = true;
            this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCategory.Dock = DockStyle.Left;
            //
            // lblCompany
            //
            this.lblCompany.AutoSize = true;
            m_resourceManager.ApplyResources(lblCompany, "lblCompany");
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCompany.Dock = DockStyle.Left;
            //
            // lblManager
            //
            this.lblManager.AutoSize = true;
            m_resourceManager.ApplyResources(lblManager, "lblManager");
            this.lblManager.Name = "lblManager";
            this.lblManager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblManager.Dock = DockStyle.Left;
            //
            // lblAuthor
            //
            m_resourceManager.ApplyResources(lblAuthor, "lblAuthor");
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.AutoSize = true;
            this.lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAuthor.Dock = DockStyle.Left;
            //
            // lblSubject
            //
            m_resourceManager.ApplyResources(lblSubject, "lblSubject");
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.AutoSize = true;
            this.lblSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSubject.Dock = DockStyle.Left;
            //
            // lblTitle
            //
            m_resourceManager.ApplyResources(lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.AutoSize = true;
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.Dock = DockStyle.Left;
            //
            // tabControl1
            //
            this.tabControl1.Controls.Add(this.tabSummary);
            this.tabControl1.Controls.Add(this.tabContents);
            this.tabControl1.Controls.Add(this.tabCustom);
            m_resourceManager.ApplyResources(tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            //
            // DocumentPropertiesForm
            //
            this.AcceptButton = this.btnOK;
            m_resourceManager.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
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
            tabSummary.ResumeLayout(false);
            tabSummary.PerformLayout();
            tabControl1.ResumeLayout(false);
            tblSummary.ResumeLayout(false);
            tblSummary.PerformLayout();
            tblContent.ResumeLayout(false);
            tblContent.PerformLayout();
            this.ResumeLayout(false);
        }

        #region The UI Components that are going to be added in InitializeComponent
        private System.ComponentModel.IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private TabPage tabCustom;
        private TabPage tabContents;
        private ListView lsvDocumentContents;
        private Label lblDocumentContents;
        private TabPage tabSummary;
        private Label lblSplit;
        private TextBox txtHyperlinkBase;
        private TextBox txtComments;
        private TextBox txtKeywords;
        private TextBox txtCategory;
        private TextBox txtCompany;
        private TextBox txtManager;
        private TextBox txtAuthor;
        private TextBox txtSubject;
        private TextBox txtTitle;
        private Label lblHyperlinkBase;
        private Label lblComments;
        private Label lblKeywords;
        private Label lblCategory;
        private Label lblCompany;
        private Label lblManager;
        private Label lblAuthor;
        private Label lblSubject;
        private Label lblTitle;
        private TabControl tabControl1;
        private Button button1;
        private DataGridViewTextBoxColumn m_DataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn m_DataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn m_DataGridViewTextBoxColumn3;
        private TableLayoutPanel tblContent;
        private TableLayoutPanel tblSummary;
        private CustomPropertiesPanel cusPro;
        #endregion
    }

    /// <summary>
    /// Holds a property's name, value and type as strings, plus a DocumentPropertyType. The type is
    /// reachable only through the get and set methods.
    /// </summary>
    internal class DocumentPropertyDataSource
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// This has no property wrapper, so callers must use GetDocumentProperty and
        /// SetDocumentProperty to reach it.
        /// </summary>
        DocumentPropertyType PropertyType;
        public DocumentPropertyType GetDocumentProperty()
        {
            return PropertyType;
        }
        public void SetDocumentProperty(DocumentPropertyType type)
        {
            PropertyType = type;
        }
    }
}
