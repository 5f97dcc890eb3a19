/*
 * Loads a workbook's built-in document properties into the summary text boxes, lists its sheets on
 * the contents tab, and hands its custom properties to the custom-properties panel. Clicking OK
 * writes back only the built-in fields whose text differs, then applies the panel's edits to the
 * same custom collection. If anything changed and the workbook is backed by a spread control with
 * a UI manager, that control is notified. The dialog result reports whether anything was modified.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Resources;
using GrapeCity.Core;
#region POST-VS2005 CHANGES
namespace FarPoint.Win.Spread
#endregion
{
    /// <summary>
    /// Holds a name, value and type as strings, plus a document property type kept in a private
    /// field.
    /// </summary>
    internal class DocumentPropertyDataSource
    {

        public string Name { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// This field is read and written only through GetDocumentProperty and SetDocumentProperty.
        /// </summary>
        private GrapeCity.Core.DocumentPropertyType PropertyType;
        public GrapeCity.Core.DocumentPropertyType GetDocumentProperty()
        {
            return PropertyType;
        }
        public void SetDocumentProperty(GrapeCity.Core.DocumentPropertyType type)
        {
            PropertyType = type;
        }
    }

    public partial class DocumentPropertiesForm : Form
    {
        #region Constructors
        public DocumentPropertiesForm(GrapeCity.Spreadsheet.IWorkbook workbook)
        {
            // The cast gives null for any workbook that is not a SpreadWorkbookImpl; Spread then
            // stays null, and btnOK_Click skips the UI notification.
            SpreadWorkbookImpl wb = workbook as SpreadWorkbookImpl;
            this.Spread = wb != null ? wb.spreadControl : null;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // This runs after InitializeComponent, so it replaces the text that ApplyResources set
            // for "$this" with the workbook name plus the localized caption.
            this.Text = workbook.Name + " " + StringResources.GetString("$this.Text");
            documentProperties = workbook.BuiltinDocumentProperties;
            txtAuthor.Text = documentProperties.Creator;
            txtSubject.Text = documentProperties.Subject;
            txtTitle.Text = documentProperties.Title;
            txtManager.Text = documentProperties.Manager;
            txtCategory.Text = documentProperties.Category;
            txtCompany.Text = documentProperties.Company;
            txtKeywords.Text = documentProperties.GetKeywords();
            txtComments.Text = documentProperties.Description;
            txtHyperlinkBase.Text = documentProperties.HyperlinkBase;
            tabControl1.SelectedIndexChanged += new EventHandler(tabControl1_SelectedIndexChanged);

            // The workbook must also be a GrapeCity.Spreadsheet.Workbook, or this explicit cast
            // throws.
            initDocumentContents((GrapeCity.Spreadsheet.Workbook)workbook);
            // The collection is kept so that btnOK_Click applies the panel's edits to the same
            // object that was loaded here.
            customDocumentProperties = workbook.CustomDocumentProperties;
            myCustomPanel.LoadProperties(customDocumentProperties);
        }
        #endregion

        #region Variables
        /// <summary>
        /// Field initializers run before the constructor body, so this manager is ready when the
        /// caption is built.
        /// </summary>
        FarPoint.MultilingualResourcesManager StringResources = new FarPoint.MultilingualResourcesManager(typeof(FarPoint.Win.Spread.DocumentPropertiesForm));

        GrapeCity.Spreadsheet.DocumentProperties documentProperties;
        GrapeCity.Core.IDocumentProperties customDocumentProperties;
        RalraNo spread;
        #endregion

        internal RalraNo Spread
        {
            get { return spread; }
            set { spread = value; }
        }


        #region Methods

        /// <summary>
        /// The indices follow the order in which the tabs were added: Summary is 0, Contents is 1,
        /// Custom is 2.
        /// </summary>
        void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (tabControl1.SelectedIndex)
            {
                case 0: ActiveControl = txtTitle; break;
                case 1: ActiveControl = lblDocumentContents; break;
                case 2: myCustomPanel.FocusNameBox(); break;
            }
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Both buttons take the wider preferred width; for example, 75 and 90 make both 90.
            int w = btnCancel.Width = btnOK.Width = Math.Max(btnCancel.PreferredSize.Width, btnOK.PreferredSize.Width);
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Each field is compared with string inequality. A null property shown in an empty box
            // compares as "" against null, so it is counted as changed and written back as an
            // empty string.
            bool modifyData = false;
            if (documentProperties.Title != txtTitle.Text)
            {
                documentProperties.Title = txtTitle.Text;
                modifyData = true;
            }
            if (documentProperties.Subject != txtSubject.Text)
            {
                documentProperties.Subject = txtSubject.Text;
                modifyData = true;
            }
            if (documentProperties.Creator != txtAuthor.Text)
            {
                documentProperties.Creator = txtAuthor.Text;
                modifyData = true;
            }
            if (documentProperties.Manager != txtManager.Text)
            {
                documentProperties.Manager = txtManager.Text;
                modifyData = true;
            }
            if (documentProperties.Company != txtCompany.Text)
            {
                documentProperties.Company = txtCompany.Text;
                modifyData = true;
            }
            if (documentProperties.Category != txtCategory.Text)
            {
                documentProperties.Category = txtCategory.Text;
                modifyData = true;
            }
            if (documentProperties.GetKeywords() != txtKeywords.Text)
            {
                documentProperties.SetKeywords(txtKeywords.Text);
                modifyData = true;
            }
            if (documentProperties.Description != txtComments.Text)
            {
                documentProperties.Description = txtComments.Text;
                modifyData = true;
            }
            if (documentProperties.HyperlinkBase != txtHyperlinkBase.Text)
            {
                documentProperties.HyperlinkBase = txtHyperlinkBase.Text;
                modifyData = true;
            }

            int countBefore = customDocumentProperties.Count;
            myCustomPanel.SubmitIfEnabled();
            // OR-ing in the panel's result means that custom-property edits alone also mark the
            // dialog as modified.
            modifyData |= myCustomPanel.ApplyProperties(customDocumentProperties);
            // The notification is sent only when something changed and a spread control with a UI
            // manager is present.
            if(modifyData && Spread != null && Spread.HasUIManager())
            {
                GrapeCity.Spreadsheet.UI.WorkbookStateEventArgs e1 = new GrapeCity.Spreadsheet.UI.WorkbookStateEventArgs();
                e1.DocumentProperties = true;

                Spread.NotifyUIState(e1);
            }
            // An OK click with no changes reports Cancel, so callers can treat OK as meaning
            // "modified".
            DialogResult = modifyData ? DialogResult.OK : DialogResult.Cancel;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Headers are hidden, and a width of -2 sizes each column to its header and contents. The
        /// first row puts the localized "Worksheets" in column 0, followed by one row per sheet
        /// with its name in column 1; two sheets give three rows.
        /// </summary>
        private void initDocumentContents(GrapeCity.Spreadsheet.Workbook workbook)
        {
            lsvDocumentContents.Columns.Add("SheetName");
            lsvDocumentContents.Columns.Add("SheetName");
            lsvDocumentContents.Columns[0].Width = -2;
            lsvDocumentContents.Columns[1].Width = -2;
            string[] tempStr = new string[] { StringResources.GetString("Worksheets") };
            ListViewItem tempItem = new ListViewItem(tempStr);
            lsvDocumentContents.Items.Add(tempItem);
            foreach (GrapeCity.Spreadsheet.ISheet sheet in workbook.Sheets)
            {
                tempStr = new string[] { "", sheet.Name };
                tempItem = new ListViewItem(tempStr);
                lsvDocumentContents.Items.Add(tempItem);
            }
        }
        #endregion

        /// <summary>
        /// Clearing AcceptButton while the multiline comments box has focus lets Enter add a new
        /// line instead of clicking OK; the Leave handler restores it.
        /// </summary>
        private void txtComments_Enter(object sender, EventArgs e)
        {
            this.AcceptButton = null;
        }

        private void txtComments_Leave(object sender, EventArgs e)
        {
            this.AcceptButton = btnOK;
        }
    }
}
