/*
 * Dialog that moves or copies a set of sheets to a chosen position, either inside their own
 * workbook or into another workbook of the same workbook set. SetUp fills the workbook combo box
 * and selects the book holding the first sheet, and OnWorkbookChanged refills the position list
 * with that book's visible sheet names plus a final end-of-list entry. OnOkClick runs from the OK
 * button or from a double-click on the selected list item, and reads the two selections and the
 * copy check box. Within the same book it moves or inserts sheets in place; for another book it
 * copies them across and deletes the originals when only moving.
 */
using GrapeCity.Spreadsheet;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Dialogs
{
    internal class MoveOrCopyDialog : InputTextDialog
    {
        /// <summary>
        /// Sheets acted on; the workbook of sheets[0] is treated as the source book for all of
        /// them.
        /// </summary>
        private ISheets sheets;
        private MultilingualResourcesManager resources;
        /// <summary>
        /// Position of the source book in the workbook list, or -1 when no sheets were given;
        /// OnOkClick compares it with the combo selection to choose between the same-book and
        /// other-book paths.
        /// </summary>
        private int currentBookIndex;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblToBook;
        private System.Windows.Forms.ComboBox cbBooks;
        private System.Windows.Forms.Label lblBeforeSheet;
        private System.Windows.Forms.ListBox lbBeforeSheet;
        private System.Windows.Forms.CheckBox ckbCreateCopy;
        private TableLayoutPanel tblMain;

        private MoveOrCopyDialog()
        {
            InitializeComponent();
        }

        public MoveOrCopyDialog(ISheets sheets)
            : this()
        {
            // SetUp reads this field, so it must be assigned before SetUp runs.
            this.sheets = sheets;
            SetUp();
        }

        private void SetUp()
        {
            // resources must exist before OnWorkbookChanged is first called below, because that
            // method reads the end-of-list text from it.
            resources = new MultilingualResourcesManager(typeof(MoveOrCopyDialog));
            Title = resources.GetString("MoveOrCopyDialog_Caption");
            TextInputPrompt.Text = resources.GetString("MoveOrCopyDialog_MoveSheetLabel");
            lblToBook.Text = resources.GetString("MoveOrCopyDialog_ToBook");
            lblBeforeSheet.Text = resources.GetString("MoveOrCopyDialog_BeforeSheet");
            ckbCreateCopy.Text = resources.GetString("MoveOrCopyDialog_CreateCopy");

            TextInputOkButton.Click += OnOkClick;
           
            var workbookNameList = new System.Collections.Generic.List<string>();
            if (sheets.Count > 0)
            {
                var source = sheets.WorkbookSet.Workbooks;
                for (int x = 0; x < source.Count; x++)
             {
                 var type = source[x].Name;
                 workbookNameList.Add(type);
                 if (source[x] == sheets[0].Workbook)
                 {
                     currentBookIndex = x;
                 }
             }
            }
            else
            {
                currentBookIndex = -1;
            }
            cbBooks.DataSource = workbookNameList;
            // With no sheets this is -1 and no book is selected, so OnOkClick returns at once.
            cbBooks.SelectedIndex = currentBookIndex;
            // The handler is attached after the data source and selection are set, so those
            // assignments do not trigger it; it is then called once by hand to fill the sheet list
            // for the initial book.
            cbBooks.SelectedIndexChanged += OnWorkbookChanged;
            OnWorkbookChanged(null, null);
            // Index 0 always exists because OnWorkbookChanged always appends the end entry.
            lbBeforeSheet.SelectedIndex = 0;
            lbBeforeSheet.Focus();
            lbBeforeSheet.MouseDoubleClick += OnDoubleClick;
        }

        private void OnDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only a double-click on the item that is already selected confirms; a click on empty
            // space gives -1 and is ignored.
            var index = lbBeforeSheet.IndexFromPoint(e.Location);
            if (index != -1 && index == lbBeforeSheet.SelectedIndex)
            {
                OnOkClick(null, null);
                Close();
            }
        }

        private void OnOkClick(object sender, System.EventArgs e)
        {
            if (cbBooks.SelectedIndex == -1)
            {
                return;
            }
            if (currentBookIndex == cbBooks.SelectedIndex)
            {
                var workbook = sheets[0].Workbook;
                var fpworkbook = workbook as RalraNoWorkbook;
                var farpointSpread = fpworkbook != null ? fpworkbook.SpreadControl : null;
                var count = farpointSpread != null ? farpointSpread.SheetCount : workbook.Sheets.Count;
                int insertPos = 0;
                // The last list entry means after every sheet, so the target becomes the sheet
                // count; any other entry is looked up by name to get its current index.
                var index = lbBeforeSheet.SelectedIndex == lbBeforeSheet.Items.Count - 1 ? count : workbook.Sheets[lbBeforeSheet.SelectedItem.ToString()].Index;
                // When a spread control is present, its Style legacy flag is clear and copying is
                // requested, all sheets are copied in one call; every other case goes through the
                // per-sheet loop.
                if (farpointSpread != null && (farpointSpread.LegacyBehaviors & ( LegacyBehaviors.Style)) == 0 && ckbCreateCopy.Checked)
                {
                    sheets.Copy(index);
                }
                else
                {

                    for (int c = 0; c < sheets.Count; c++)
                    {
                        var sheet = sheets[c];
                        var occurrence = sheet.Index;
                        if (c == 0)
                        {
                            // The first sheet fixes the placement. A target at or before it is
                            // used as is; a later target is reduced by one when moving, since the
                            // sheet leaves its old slot. Example: moving sheet 1 before sheet 4
                            // gives index 4, then insertPos 3, just before the old sheet 4.
                            if (index <= occurrence)
                            {
                                insertPos = index;
                            }
                            else if (index > 0)
                            {
                                if (ckbCreateCopy.Checked)
                                {
                                    insertPos = index;
                                }
                                else
                                {
                                    insertPos = index = index - 1;
                                }
                            }
                        }
                        else if (!ckbCreateCopy.Checked && insertPos < occurrence)
                        {
                            insertPos++;
                        }
                        if (ckbCreateCopy.Checked)
                        {
                            var sht = sheet as SpreadWorksheetAdapter;
                            // Only under the Style legacy flag is the view cloned here, given a
                            // duplicate name and inserted at insertPos.
                            if (sht != null && (sht.SpreadBook.SpreadControl.LegacyBehaviors & LegacyBehaviors.Style) != 0)
                            {
                                var sheetView = sht.View.Clone();
                                sheetView.SheetName = ((Worksheet)sht).DuplicateName();
                                sht.SpreadBook.SpreadControl.Sheets.Insert(insertPos, sheetView);
                            }
                            insertPos++;
                        }
                        else
                        {
                            if (occurrence != insertPos)
                            {
                                sheet.Move(insertPos);
                            }
                        }
                    }
                }
                // After copying, the sheet at index, where the first copy went, becomes active and
                // selected; after moving, the first moved sheet is selected at its new index.
                if (ckbCreateCopy.Checked)
                {
                    workbook.Sheets[index].Activate();             
                    workbook.Sheets[new int[] { index }].Select(true);
                }
                else
                {
                    workbook.Sheets[ new int[]{sheets[0].Index}].Select(true);
                }
                return;
            }
            var book = sheets.WorkbookSet.Workbooks[cbBooks.SelectedIndex];
            // Same rule in the target book: the end entry means append after its last sheet.
            var num1 = lbBeforeSheet.SelectedIndex == lbBeforeSheet.Items.Count - 1 ? book.Sheets.Count : book.Sheets[lbBeforeSheet.SelectedItem.ToString()].Index;
            var item = num1;
            var sheetArray = new Worksheet[sheets.Count];
            for (int c = 0; c < sheets.Count; c++)
            {
                sheetArray[c] =(Worksheet) sheets[c];
            }
            // All sheets are copied into the target book in one call; when only moving, the
            // originals are then deleted from the source.
            Worksheet.Copy(item, (Workbook)book, sheetArray, false);
            if (!ckbCreateCopy.Checked)
            {
                for (int c = 0; c < sheets.Count; c++)
                {
                    var sheet = sheets[c];
                    var worksheet = (Worksheet)sheet;
                    worksheet.Delete( true);
                }
            }
            var bookSheets = book.Sheets;
            // The sheet now at the target position is activated; if it already holds the active
            // index, the spread control is told to refresh its active sheet instead.
            if (num1 != ((Workbook)book).ActiveSheetIndex)
            {
                bookSheets[num1].Activate();
            }
            else
            {
                ((RalraNoWorkbook)book).SpreadControl.UpdateActiveSheet(true);
            }
            // Clears the tab-selected flag on every sheet view of the target book.
            for (int c = 0, num3 = bookSheets.Count; c < num3; c++)
            {
                bookSheets[c].View.TabSelected = false;
            }
        }

        /// <summary>
        /// Refills the position list from the book named in the combo box. Only sheets visible in
        /// the spread's active view are listed, by name, which OnOkClick later uses to look them
        /// up; the end entry is always appended last and recognised there by position, not text.
        /// </summary>
        private void OnWorkbookChanged(object sender, System.EventArgs e)
        {
            var workbooks = sheets.WorkbookSet.Workbooks;
            var workbook = cbBooks.SelectedItem != null ? workbooks[cbBooks.SelectedItem.ToString()] : null;
            var fpworkbook = workbook as RalraNoWorkbook;
            var farpointSpread = fpworkbook != null ? fpworkbook.SpreadControl : null;
            if (farpointSpread != null)
            {
                lbBeforeSheet.Items.Clear();
                var spreadView = farpointSpread.ActiveView;
                for (int c = 0; c < farpointSpread.Sheets.Count; c++)
                {
                    if (spreadView.IsSheetVisible(farpointSpread.Sheets[c]))
                    {
                        lbBeforeSheet.Items.Add(workbook.Sheets[c].Name);
                    }
                }
            }
            lbBeforeSheet.Items.Add(resources.GetString("MoveOrCopyDialog_ListSheets_end"));
            lbBeforeSheet.SelectedIndex = 0;
        }

      
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hides the inherited text input and places a one-column table, whose list row takes all
        /// spare height, into row 2 of the inherited layout, spanning four columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblToBook = new System.Windows.Forms.Label();
            this.cbBooks = new System.Windows.Forms.ComboBox();
            this.lblBeforeSheet = new System.Windows.Forms.Label();
            this.lbBeforeSheet = new System.Windows.Forms.ListBox();
            this.ckbCreateCopy = new System.Windows.Forms.CheckBox();
            this.tblMain = new TableLayoutPanel();
            tblMainLayout.SuspendLayout();
            this.tblMain.SuspendLayout();
            SuspendLayout();
            TextInputInputBox.Visible = false;
            this.lblToBook.AutoSize = true;
            this.lblToBook.Name = "lblToBook";
            this.lblToBook.TabIndex = 5;
            this.lblToBook.Text = "&To book:";
            this.cbBooks.Dock = DockStyle.Fill;
            this.cbBooks.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbBooks.FormattingEnabled = true;
            this.cbBooks.Name = "cbBooks";
            this.cbBooks.Size = new System.Drawing.Size(288, 21);
            this.cbBooks.TabIndex = 6;
            this.lblBeforeSheet.AutoSize = true;
            this.lblBeforeSheet.Dock = DockStyle.Fill;
            this.lblBeforeSheet.Name = "lblBeforeSheet";
            this.lblBeforeSheet.TabIndex = 7;
            this.lblBeforeSheet.Text = "&Before sheet:";
            this.lbBeforeSheet.Dock = DockStyle.Fill;
            this.lbBeforeSheet.FormattingEnabled = true;
            this.lbBeforeSheet.Name = "lbBeforeSheet";
            this.lbBeforeSheet.ScrollAlwaysVisible = true;
            this.lbBeforeSheet.Size = new System.Drawing.Size(288, 108);
            this.lbBeforeSheet.TabIndex = 8;
            this.ckbCreateCopy.AutoSize = true;
            this.ckbCreateCopy.Name = "ckbCreateCopy";
            this.ckbCreateCopy.TabIndex = 9;
            this.ckbCreateCopy.Text = "&Create a copy";
            this.ckbCreateCopy.UseVisualStyleBackColor = true;
            this.tblMain.AutoSize = true;
            this.tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblMain.Dock = DockStyle.Fill;
            this.tblMain.ColumnCount = 1;
            this.tblMain.ColumnStyles.Add(new ColumnStyle());
            this.tblMain.Controls.Add(this.lblToBook, 0, 0);
            this.tblMain.Controls.Add(this.cbBooks, 0, 1);
            this.tblMain.Controls.Add(this.lblBeforeSheet, 0, 2);
            this.tblMain.Controls.Add(this.lbBeforeSheet, 0, 3);
            this.tblMain.Controls.Add(this.ckbCreateCopy, 0, 4);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 5;
            this.tblMain.RowStyles.Add(new RowStyle());
            this.tblMain.RowStyles.Add(new RowStyle());
            this.tblMain.RowStyles.Add(new RowStyle());
            this.tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tblMain.RowStyles.Add(new RowStyle());
            this.tblMain.Margin = new Padding(1);
            this.tblMain.TabIndex = 0;
            tblMainLayout.Controls.Add(this.tblMain, 0, 2);
            tblMainLayout.SetColumnSpan(this.tblMain, 4);
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            MinimumSize = new System.Drawing.Size(303, 343);
            ClientSize = new System.Drawing.Size(303, 343);
            Name = "MoveOrCopyDialog";
            Text = "MoveOrCopyDialog";
            this.tblMain.ResumeLayout(false);
            this.tblMain.PerformLayout();
            tblMainLayout.ResumeLayout(false);
            tblMainLayout.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
