/*
 * Shows a dialog that moves or copies a set of sheets to a spot before a chosen sheet, either in
 * their own workbook or into another workbook of the same workbook set. The constructor stores the
 * sheets and fills a workbook combo box, preselecting the workbook that owns the first sheet.
 * Choosing a workbook refills the sheet list through OnSelectedWorkbookChanged. OK, or a
 * double-click on the selected entry, runs OnButtonOkClick. It compares the chosen workbook index
 * with the remembered source index to pick the in-place path or the cross-workbook path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.Dialogs
{
  internal class MoveOrCopyDialog : InputTextDialog
  {
    #region Constructors
    private MoveOrCopyDialog()
    {
      InitializeComponent();
    }

    public MoveOrCopyDialog(ISheets sheets)
      : this()
    {
      _sheets = sheets;
      LoadMuiStrings();
    }

    #endregion

    #region Private Methods
    private void LoadMuiStrings()
    {
      _culture = new FarPoint.MultilingualResourcesManager(typeof(MoveOrCopyDialog));

      this.Title = _culture.GetString("MoveOrCopyDialog_Caption");
      TextInputPrompt.Text = _culture.GetString("MoveOrCopyDialog_MoveSheetLabel");
      this._lblToBook.Text = _culture.GetString("MoveOrCopyDialog_ToBook");
      this._lblBeforeSheet.Text = _culture.GetString("MoveOrCopyDialog_BeforeSheet");

      this._ckbCreateCopy.Text = _culture.GetString("MoveOrCopyDialog_CreateCopy");

      this.TextInputOkButton.Click += OnButtonOkClick;

      List<string> bookNames = new List<string>();
      // With no sheets there is no source workbook, so nothing is preselected and OK returns at
      // once.
      if (_sheets.Count > 0)
      {
        IWorkbooks _books = _sheets.WorkbookSet.Workbooks;
        for (int i = 0; i < _books.Count; i++)
        {
          bookNames.Add(_books[i].Name);
          if (_books[i] == _sheets[0].Workbook)
            _default = i;
        }
      }
      else
      {
        _default = -1;
      }

      this._cbBooks.DataSource = bookNames;
      this._cbBooks.SelectedIndex = _default;
      // The handler is attached only after SelectedIndex is set, so it is called directly once to
      // fill the sheet list for the preselected workbook.
      this._cbBooks.SelectedIndexChanged += OnSelectedWorkbookChanged;
      OnSelectedWorkbookChanged(null, null);
      this._lbBeforeSheet.SelectedIndex = 0;
      this._lbBeforeSheet.Focus();

      this._lbBeforeSheet.MouseDoubleClick += new MouseEventHandler(OnListBoxSheetMouseDoubleClick);
    }

    private void OnListBoxSheetMouseDoubleClick(object sender, MouseEventArgs e)
    {
      int index = _lbBeforeSheet.IndexFromPoint(e.Location);

      // Only a double-click on the entry that is already selected confirms; clicks outside any
      // entry give -1 and are ignored.
      if (index != -1 && index == _lbBeforeSheet.SelectedIndex)
      {
        OnButtonOkClick(null, null);
        Close();
      }
    }

    private void OnButtonOkClick(object sender, EventArgs e)
    {
      if (_cbBooks.SelectedIndex == -1)
        return;
            
      // Same workbook: positions are looked up by name in the full sheet collection, so sheets
      // hidden from the list still count.
      if (this._default == _cbBooks.SelectedIndex)
      {
        var workbook = _sheets[0].Workbook;

        var spreadBook = workbook as SpreadWorkbookImpl;
        var spread = spreadBook?.spreadControl;

        int last = spread != null ? spread.SheetCount : workbook.Sheets.Count;
        int _start = 0;
        // The final list entry means after the last sheet, so moveto becomes the sheet count.
        int moveto = _lbBeforeSheet.SelectedIndex == _lbBeforeSheet.Items.Count - 1 ? last : workbook.Sheets[_lbBeforeSheet.SelectedItem.ToString()].Index;

        if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 && _ckbCreateCopy.Checked)
        {
          _sheets.Copy(moveto);
        }
        else
        {
          for (int i = 0; i < _sheets.Count; i++)
          {
            ISheet sheet = _sheets[i];

            int index = sheet.Index;

            // The first sheet fixes the insert slot; moving right, its removal shifts later sheets
            // left, so the slot drops by one. Example: sheets 0 to 3, moving sheet 0 before sheet
            // 3 gives moveto 3 and _start 2, and the order becomes 1, 2, 0, 3.
            if (i == 0)
            {
              if (moveto <= index)
              {
                _start = moveto;
              }
              else
              {
                if (moveto > 0)
                {
                  if (_ckbCreateCopy.Checked)
                  {
                    _start = moveto;
                  }
                  else
                  {
                    _start = moveto = moveto - 1;
                  }
                }
              }
            }
            else if (!_ckbCreateCopy.Checked && _start < index)
            {
              // A later sheet past _start needs the next slot; one before it frees a slot when
              // removed, so the same _start already lands right after the previous sheet.
              _start++;
            }
            if (_ckbCreateCopy.Checked)
            {
              var worksheet = sheet as SpreadWorksheet2;
              if (worksheet != null && (worksheet.WorkbookImpl.spreadControl.LegacyBehaviors & Win.Spread.LegacyBehaviors.Style) != 0)
              {
                SheetView newSheet = worksheet.SheetView.Clone();
                newSheet.SheetName = worksheet.DuplicateName();
                worksheet.WorkbookImpl.spreadControl.Sheets.Insert(_start, newSheet);
              }

              // Each copy takes the next slot so the copies keep their order.
              _start++;
            }
            else if (index != _start)
            {
              sheet.Move(_start);
            }
          }
        }

        // After a copy the sheet at moveto is activated and selected; after a move the first sheet
        // is selected at its new index.
        if (_ckbCreateCopy.Checked)
        {
          workbook.Sheets[moveto].Activate();
          workbook.Sheets[new int[] { moveto }].Select(true);
        }
        else
        {
          workbook.Sheets[new int[] { _sheets[0].Index }].Select(true);
        }
      }
      else
      {
        // Another workbook: all sheets are copied in one call at moveto, then the originals are
        // deleted unless Create a copy is checked, which turns the copy into a move.
        IWorkbook targetBook = _sheets.WorkbookSet.Workbooks[_cbBooks.SelectedIndex];
        int moveto = _lbBeforeSheet.SelectedIndex == _lbBeforeSheet.Items.Count - 1 ? targetBook.Sheets.Count :
          targetBook.Sheets[_lbBeforeSheet.SelectedItem.ToString()].Index;

        int start = moveto;

        Worksheet[] copied_sheets = new Worksheet[_sheets.Count];

        for (int i = 0; i < _sheets.Count; i++)
        {
          copied_sheets[i] = (Worksheet)_sheets[i];
        }

        Worksheet.Copy(start, (Workbook)targetBook, copied_sheets, false);

        if (!_ckbCreateCopy.Checked)
        {
          for (int i = 0; i < _sheets.Count; i++)
          {

            ISheet sheet = _sheets[i];
            Worksheet sheet_1 = (Worksheet)sheet;
            sheet_1.Delete(true);
          }
        }

        var newSheets = targetBook.Sheets;
        // When moveto is already the active index, the control is refreshed instead of activating
        // the sheet.
        if (moveto != ((Workbook)targetBook).ActiveSheetIndex)
        {
          newSheets[moveto].Activate();
        }
        else
        {
          ((SpreadWorkbookImpl)targetBook).spreadControl.RefreshActiveSheet(true);
        }

        for (int i = 0, size = newSheets.Count; i < size; i++)
        {
          newSheets[i].View.TabSelected = false;
        }
      }
    }

    private void  OnSelectedWorkbookChanged(object sender, EventArgs e)
    {
      IWorkbooks _books = _sheets.WorkbookSet.Workbooks;
      // The workbook is looked up by the name shown in the combo box.
      var book = this._cbBooks.SelectedItem != null ? _books[(this._cbBooks.SelectedItem.ToString())] : null;
      var bookx = book as SpreadWorkbookImpl;
      var spreadBook = bookx?.spreadControl;

      if (spreadBook != null)
      {
        this._lbBeforeSheet.Items.Clear();
        SpreadView spread = spreadBook.ActiveView;
        for (int i = 0; i < spreadBook.Sheets.Count; i++)
        {
          // Only sheets the active view shows are listed; the entry added after them stands for
          // the end of the workbook.
          if (spread.IsSheetShown(spreadBook.Sheets[i]))
          {
            this._lbBeforeSheet.Items.Add(book.Sheets[i].Name);
          }
        }
      }

      this._lbBeforeSheet.Items.Add(_culture.GetString("MoveOrCopyDialog_ListSheets_end"));
      this._lbBeforeSheet.SelectedIndex = 0;

      
    }
    #endregion

    #region Dispose
     
    protected override void Dispose(bool disposing)
    {
      if (disposing && _components != null)
      {
        _components.Dispose();
      }
      base.Dispose(disposing);

    }
    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Hides the base dialog's text box and stacks the labels, combo box, sheet list and copy check
    /// box in one column whose list row takes the spare height.
    /// </summary>
    private void InitializeComponent()
    {
      this._lblToBook = new System.Windows.Forms.Label();
      this._cbBooks = new System.Windows.Forms.ComboBox();
      this._lblBeforeSheet = new System.Windows.Forms.Label();
      this._lbBeforeSheet = new System.Windows.Forms.ListBox();
      this._ckbCreateCopy = new System.Windows.Forms.CheckBox();
      this._lblMain = new System.Windows.Forms.TableLayoutPanel();

      this.tblMainLayout.SuspendLayout();
      this._lblMain.SuspendLayout();
      this.SuspendLayout();
      //
      // TextInputInputBox
      //
      this.TextInputInputBox.Visible = false;
      // 
      // _lblToBook
      // 
      this._lblToBook.AutoSize = true;
      this._lblToBook.Name = "lblToBook";
      this._lblToBook.TabIndex = 5;
      this._lblToBook.Text = "&To book:";
      // 
      // _cbBooks
      // 
      this._cbBooks.Dock = DockStyle.Fill;
      this._cbBooks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._cbBooks.FormattingEnabled = true;
      this._cbBooks.Name = "cbBooks";
      this._cbBooks.Size = new System.Drawing.Size(288, 21);
      this._cbBooks.TabIndex = 6;
      // 
      // _lblBeforeSheet
      // 
      this._lblBeforeSheet.AutoSize = true;
      this._lblBeforeSheet.Dock = DockStyle.Fill;

      this._lblBeforeSheet.Name = "lblBeforeSheet";
      this._lblBeforeSheet.TabIndex = 7;
      this._lblBeforeSheet.Text = "&Before sheet:";
      // 
      // _lbBeforeSheet
      // 
      this._lbBeforeSheet.Dock = DockStyle.Fill;
      this._lbBeforeSheet.FormattingEnabled = true;
      this._lbBeforeSheet.Name = "lbBeforeSheet";
      this._lbBeforeSheet.ScrollAlwaysVisible = true;
      this._lbBeforeSheet.Size = new System.Drawing.Size(288, 108);
      this._lbBeforeSheet.TabIndex = 8;
      // 
      // _ckbCreateCopy
      // 
      this._ckbCreateCopy.AutoSize = true;
      this._ckbCreateCopy.Name = "ckbCreateCopy";
      this._ckbCreateCopy.TabIndex = 9;
      this._ckbCreateCopy.Text = "&Create a copy";
      this._ckbCreateCopy.UseVisualStyleBackColor = true;
      // 
      // _lblMain
      // 
      this._lblMain.AutoSize = true;
      this._lblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this._lblMain.Dock = DockStyle.Fill;
      this._lblMain.ColumnCount = 1;
      this._lblMain.ColumnStyles.Add(new ColumnStyle());
      this._lblMain.Controls.Add(this._lblToBook, 0, 0);
      this._lblMain.Controls.Add(this._cbBooks, 0, 1);
      this._lblMain.Controls.Add(this._lblBeforeSheet, 0, 2);
      this._lblMain.Controls.Add(this._lbBeforeSheet, 0, 3);
      this._lblMain.Controls.Add(this._ckbCreateCopy, 0, 4);
      this._lblMain.Name = "tblMain";
      this._lblMain.RowCount = 5;
      this._lblMain.RowStyles.Add(new RowStyle());
      this._lblMain.RowStyles.Add(new RowStyle());
      this._lblMain.RowStyles.Add(new RowStyle());
      this._lblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
      this._lblMain.RowStyles.Add(new RowStyle());
      this._lblMain.Margin = new Padding(1);
      this._lblMain.TabIndex = 0;
      // 
      // tblMainLayout
      // 
      this.tblMainLayout.Controls.Add(this._lblMain, 0, 2);
      this.tblMainLayout.SetColumnSpan(this._lblMain, 4);
      // 
      // MoveOrCopyDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.MinimumSize = new System.Drawing.Size(303, 343);
      this.ClientSize = new System.Drawing.Size(303, 343);
      this.Name = "MoveOrCopyDialog";
      this.Text = "MoveOrCopyDialog";
      this._lblMain.ResumeLayout(false);
      this._lblMain.PerformLayout();
      this.tblMainLayout.ResumeLayout(false);
      this.tblMainLayout.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private ISheets _sheets;

    private FarPoint.MultilingualResourcesManager _culture;

    /// <summary>
    /// Combo box index of the workbook owning the first sheet, or -1 with no sheets; OK compares it
    /// with the selection to choose the path.
    /// </summary>
    private int _default;
    private IContainer _components;
    private Label _lblToBook;
    private ComboBox _cbBooks;
    private Label _lblBeforeSheet;
    private ListBox _lbBeforeSheet;
    private CheckBox _ckbCreateCopy;
    private TableLayoutPanel _lblMain;


  }
}
