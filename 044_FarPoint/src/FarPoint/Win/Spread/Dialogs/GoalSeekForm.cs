/*
 * Runs a goal seek from a modeless dialog: the user names a cell holding a formula, a target
 * number and one value cell to change, and the form sends a GoalSeekCommand through the
 * spreadsheet's undoable command runner. The OK button works in two phases, tracked by
 * _hasFindSolution. The first click checks the three inputs, runs the command and turns the input
 * grid into a status view. The second click closes with OK and keeps the result. Closing any other
 * way after a run reverts the changing cell, either by undo or by writing back the saved value.
 */
#nullable disable
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.CalcEngine.Primitives;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread.Dialogs
{
  internal class GoalSeekForm : ModelessFormBase
  {
    /// <summary>
    /// Stays false until a goal seek has run. Once true, OK closes the form and any other close
    /// rolls the change back.
    /// </summary>
    private bool _hasFindSolution;
    private ResourceManager _resourceManager;
    /// <summary>
    /// Multiplied by five to cap lblSetCell at 200 pixels wide, so longer text wraps inside the
    /// auto-sized label.
    /// </summary>
    private const int MinLabelWidth = 40;
    /// <summary>
    /// The button table has a stretching spacer column followed by OK and Cancel, which pushes both
    /// buttons to the right.
    /// </summary>
    private const int TableColumnCount = 3;
    /// <summary>
    /// Holds the changing cell's value from before the run, so it can be written back on close when
    /// undo is off.
    /// </summary>
    private object _oldValue;
    /// <summary>
    /// Together with _col, the changing cell's position on _sourceSheet. Both are filled by
    /// btnOk_Click and read again in OnFormClosing.
    /// </summary>
    private int _row;
    private int _col;
    private IWorksheet _sourceSheet;
    private Button _btnStep;
    private Button _btnPause;
    private Label _lbSolutionFound;
    private Label _lbStatus;
    private System.ComponentModel.IContainer components;
    private Button btnOk;
    private Button btnCancel;
    private Label lblSetCell;
    private Label lblToValue;
    private Label lblChangingCell;
    private TextBox txtToValue;
    private ModelessTextBox txtSetCell;
    private ModelessTextBox txtChangingCell;
    private TableLayoutPanel _tableButtons;
    private TableLayoutPanel _tableMain;

    public GoalSeekForm(RalraNo spreadA)
      : base(spreadA)
    {
      if (spreadA == null)
      {
        this.Close();
      }
      this.InitializeComponent();
      this.InitResource();
      this._hasFindSolution = false;
      this.btnOk.Click += new EventHandler(this.btnOk_Click);
      this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
    }

    /// <summary>
    /// The base handler runs first. The changing cell is restored only when a run happened and the
    /// result was not accepted with OK. With undo on, the undo manager reverts the command pushed
    /// in btnOk_Click; otherwise _oldValue is written straight back.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      if (this.DialogResult == DialogResult.OK || !this._hasFindSolution)
        return;
      if (this.spread.AllowUndo)
        this.spread.UndoManager.Undo();
      else
        this._sourceSheet.Cells[this._row, this._col].Value = this._oldValue;
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    /// <summary>
    /// Turns typed text into exactly one cell. The outputs start as row and column -1 and a null
    /// sheet, and keep those values on early failures. The text is parsed as a formula at row 0,
    /// column 0 of the start sheet, in the workbook's A1 or R1C1 style, and then evaluated. Only
    /// reference results with a known source sheet pass, so "5" fails as a parse error and "A1:B2"
    /// fails as not a single cell.
    /// </summary>
    private bool CheckInputOrReferenceStringOnlyPointReference(
      string strOld,
      bool isSetCell,
      out string errorS,
      out int row,
      out int column,
      out GrapeCity.Spreadsheet.Worksheet sheet)
    {
      row = column = -1;
      errorS = (string) null;
      sheet = (GrapeCity.Spreadsheet.Worksheet) null;
      GrapeCity.Spreadsheet.Reference reference = new GrapeCity.Spreadsheet.Reference();      
      // Empty text is rejected before any parsing.
      if (string.IsNullOrEmpty(strOld))
      {
        errorS = this._resourceManager.GetString("ReferenceInvalid");
        return false;
      }
      GrapeCity.Spreadsheet.Worksheet worksheet = (GrapeCity.Spreadsheet.Worksheet) this.startSheet.AsWorksheet();
      bool flag1 = worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
      Expression expression = worksheet.ParseFormula(strOld, 0, 0, new bool?(flag1), false);
      bool flag2 = expression != null;
      if (flag2)
      {
        IValue result;
        worksheet.Evaluate(0, 0, expression, out result, true);
        // Any non-reference result, such as a number or text, falls to the default case and fails.
        switch (result.ValueType)
        {
          case GrapeCity.CalcEngine.ValueType.LazyReference:
          case GrapeCity.CalcEngine.ValueType.Reference:
            reference = (GrapeCity.Spreadsheet.Reference) result.GetReference((IEvaluationContext) null, 0);
            sheet = (GrapeCity.Spreadsheet.Worksheet) result.GetReferenceSource((IEvaluationContext) null);
            flag2 = sheet != null;
            break;
          default:
            flag2 = false;
            break;
        }
      }
      if (!flag2)
      {
        errorS = this._resourceManager.GetString("ReferenceParsedError");
        return false;
      }
      if (!reference.IsOneCell())
      {
        errorS = this._resourceManager.GetString("ReferenceNotASignleCell");
        return false;
      }
      row = reference.Row;
      column = reference.Column;
      // The set cell must hold a stored expression. The changing cell branch below rejects
      // formulas and any non-empty value whose displayed text does not parse as a number, so an
      // empty changing cell is accepted.
      if (isSetCell)
      {
        bool isViewFormula;
        if (sheet.GetExpression2(row, column, out isViewFormula) == null)
        {
          errorS = this._resourceManager.GetString("ReferenceNotContainAFormula");
          return false;
        }
      }
      else if (!string.IsNullOrEmpty(sheet.Cells[row, column].Formula) || sheet.Cells[row, column].Value != null && !this.TryValidateNumberFormat(sheet, sheet.Cells[row, column].Text, row, column, out double _))
      {
        errorS = this._resourceManager.GetString("ReferenceNotContainAValue");
        return false;
      }
      return true;
    }

    /// <summary>
    /// Parses a string the same way cell input is parsed at the given cell, and counts only three
    /// value-type codes as numbers. ret stays NaN whenever false is returned.
    /// </summary>
    private bool TryValidateNumberFormat(
      IWorksheet sheet,
      string str,
      int row,
      int col,
      out double ret)
    {
      ret = double.NaN;
      IPrimitiveValue primitiveValue;
      UIHelper.ParseInput(sheet, str, new bool?(), row, col, out primitiveValue, out Expression _, out int _, (ParseInputMode) 2);
      switch ((int) ((IReadonlyPrimitiveValue) primitiveValue).ValueType)
      {
        case 4:
        case 5:
        case 6:
          ret = ((IReadonlyPrimitiveValue) primitiveValue).GetNumber((IEvaluationContext) null, true);
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// On the first click, checks the set cell, then the target value, then the changing cell,
    /// stopping at the first failure with a message and focus back on that box. Success runs the
    /// command and switches to the status view. A later click closes with OK.
    /// </summary>
    private void btnOk_Click(object sender, EventArgs e)
    {
      if (!this._hasFindSolution)
      {
        // btnOk carries DialogResult.OK from the designer. Resetting the form's result to None
        // keeps the form open while input is checked and the status is shown.
        this.DialogResult = DialogResult.None;
        Worksheet activeSheetView = this.spread.ActiveSheet.Worksheet;
        TextBoxBase activeTextBox = (TextBoxBase)this.txtSetCell.TextBox;
        int row;
        int col;
        Worksheet sheet1;
        if (!this.CheckInputOrReferenceStringOnlyPointReference(activeTextBox.Text, true, out string errorS, out row, out col, out sheet1))
        {
          int num = (int) MessageBox.Show(errorS, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          activeTextBox.SelectAll();
          activeTextBox.Focus();
        }
        else
        {
          Worksheet worksheet = activeSheetView;
          TextBox txtToValue = this.txtToValue;
          // activeTextBox is repointed before each check, so the failure path selects and focuses
          // the box that was just checked.
          activeTextBox = (TextBoxBase) txtToValue;
          double toValue;
          // The target is parsed in the context of row 0, column 0 of the active sheet.
          if (!this.TryValidateNumberFormat(worksheet, txtToValue.Text, 0, 0, out toValue))
          {
              errorS = this._resourceManager.GetString("ValueNotIsNumber");
              int num = (int) MessageBox.Show(errorS, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
              activeTextBox.SelectAll();
              activeTextBox.Focus();
          }
          else
          {
            FormulaTextBox txtFormula = this.txtChangingCell.TextBox;
            activeTextBox = (TextBoxBase) txtFormula;
            Worksheet sheet2;
            // Writes the changing cell's position straight into _row and _col, which OnFormClosing
            // reads later.
            if (!this.CheckInputOrReferenceStringOnlyPointReference(txtFormula.Text, false, out errorS, out this._row, out this._col, out sheet2))
            {
              int num = (int) MessageBox.Show(errorS, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
              activeTextBox.SelectAll();
              activeTextBox.Focus();
            }
            else
            {
              // The old value is saved before the command runs, so OnFormClosing can restore it
              // when undo is off. It is read from the changing cell's sheet at its row and
              // column.
              this.Text = this._resourceManager.GetString("TitleStatus");              
              // Captured before SetToStatus, so the typed target can later be shown in the status
              // label.
              string text = this.txtToValue.Text;
              this.btnOk.Focus();
              // SetToStatus replaces the label texts with status strings, and the string.Format
              // calls below fill those in.
              this.SetToStatus();
              this._oldValue = sheet2.Cells[this._row, this._col].Value;
              this._sourceSheet = (IWorksheet) sheet2;
              SpreadView spreadView = this.spread.GetRootWorkbook();
              // The set cell and the changing cell may be on different sheets, so the command
              // receives each sheet with its own row and column.
              GoalSeekCommand command = new GoalSeekCommand((IWorksheet) sheet1, row, col, toValue, (IWorksheet) sheet2, this._row, this._col);
              // Wrapping the command in CommandUndoAction puts the run on the undo stack, where
              // OnFormClosing can revert it.
              CommandResult commandResult = spreadView.RunCommand(new CommandUndoAction((Command) command));
              bool isA1Style = activeSheetView.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
              // Builds the set cell's reference text in the workbook's current style for the
              // status message.
              CellReference cell = new CellReference(row, col, CellRelation.Relative | CellRelation.PositiveAbsolute);
              string referenceString = isA1Style ? FormulaEngine.UnparseA1Reference(cell) : FormulaEngine.UnparseR1C1Reference(cell);
              // A CustomData of true picks the found message. Anything else, including a value
              // that is not a bool, picks SolutionNotFound.
              if (commandResult.CustomData is bool && (bool) commandResult.CustomData)
                this.lblSetCell.Text = string.Format(this.lblSetCell.Text, (object) referenceString);
              else
                this.lblSetCell.Text = string.Format(this._resourceManager.GetString("SolutionNotFound"), (object) referenceString);
              this.lblToValue.Text = string.Format(this.lblToValue.Text, (object) text);
              // The third label shows the set cell's display text after the run.
              this.lblChangingCell.Text = string.Format(this.lblChangingCell.Text, (object) sheet1.GetText(row, col));
              this._btnStep.Enabled = false;
              this._btnPause.Enabled = false;
              this._hasFindSolution = true;
              this.spread.ActiveSheet = this.startSheet;
            }
          }
        }
      }
      else
      {
        this.DialogResult = DialogResult.OK;
        this.Close();
      }
    }

    /// <summary>
    /// Marks the view as showing a modeless form and prefills the set-cell box with the active
    /// cell's reference, selected so that typing replaces it. When AutoExcludeSheetName is on, the
    /// start sheet is passed as context so the sheet name is left out.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      this.spread.ActiveView.IsModelessFormShowing = true;
      this.ActiveControl = (Control) this.txtSetCell;
      GrapeCity.Spreadsheet.Worksheet worksheet = (GrapeCity.Spreadsheet.Worksheet) this.startSheet.AsWorksheet();
      bool isA1Style = worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
      CellRange[] selections = new CellRange[1]
      {
        new CellRange(this.spread.ActiveSheet.ActiveRowIndex, this.spread.ActiveSheet.ActiveColumnIndex, 1, 1)
      };
      bool autoExcludeSheetName = this.ActiveTextBox.AutoExcludeSheetName;
      SheetView startContext = autoExcludeSheetName ? this.startSheet : (SheetView) null;
      string activeTextBoxText = this.GetActiveTextBoxText(this.GetFormula(selections, false, isA1Style, startContext));
      this.txtSetCell.Text = activeTextBoxText;
      this.txtSetCell.TextBox.SelectAll();
      base.OnShown(e);
    }

    /// <summary>
    /// Loads localized text keyed to this form's type, overriding the designer's defaults. The
    /// manager is kept for the later titles and messages.
    /// </summary>
    private void InitResource()
    {
      this._resourceManager = new ResourceManager(typeof (GoalSeekForm));
      this.Text = this._resourceManager.GetString("Title");
      this.lblSetCell.Text = this._resourceManager.GetString("SetCell");
      this.lblToValue.Text = this._resourceManager.GetString("ToValue");
      this.lblChangingCell.Text = this._resourceManager.GetString("ChangingCell");
      this.btnOk.Text = this._resourceManager.GetString("Ok");
      this.btnCancel.Text = this._resourceManager.GetString("Cancel");
    }

    /// <summary>
    /// Appends " - " and the name of the active input to the title before the base class runs.
    /// ResetTitle later restores the plain title.
    /// </summary>
    internal override void UpdateTitle()
    {
      this.Text = this.Text + " - " + (this.ActiveTextBox == this.txtSetCell ? this._resourceManager.GetString("SetCellTitle") : this._resourceManager.GetString("ChangingCellTitle"));
      base.UpdateTitle();
    }

    internal override void ResetTitle()
    {
      base.ResetTitle();
      this.Text = this._resourceManager.GetString("Title");
    }

    /// <summary>
    /// Removes the three input boxes from column 1 and puts Step and Pause in rows 0 and 1, leaving
    /// row 2's second cell empty. The labels switch to status texts. btnOk_Click disables both new
    /// buttons right after the run.
    /// </summary>
    private void SetToStatus()
    {
      this._tableMain.Controls.Remove(this.txtSetCell);
      this._tableMain.Controls.Remove(this.txtToValue);
      this._tableMain.Controls.Remove(this.txtChangingCell);
      _btnStep = new Button()
      {
        AutoSize = true,
        Anchor = AnchorStyles.Left | AnchorStyles.Right,
        Size = this.btnCancel.Size,
        Text = "Step"
      };
      _btnPause = new Button()
      {
        AutoSize = true,
        Anchor = AnchorStyles.Left | AnchorStyles.Right,
        Size = this.btnCancel.Size,
        Text = "Pause"
      };
      this.lblSetCell.Text = this._resourceManager.GetString("SolutionFound");
      this.lblToValue.Text = this._resourceManager.GetString("Target");
      this.lblChangingCell.Text = this._resourceManager.GetString("Current");
      this._btnStep.Text = this._resourceManager.GetString("Step");
      this._btnPause.Text = this._resourceManager.GetString("Pause");
      this._tableMain.Controls.Add(this._btnStep, 1, 0);
      this._tableMain.Controls.Add(this._btnPause, 1, 1);
    }

    /// <summary>
    /// Clears the modeless flags on the root workbook and the active view before base close
    /// handling.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      this.spread.GetRootWorkbook().IsModelessFormShowing = false;
      this.spread.ActiveView.IsModelessSelecting = false;
      base.OnClosed(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    #region InitializeComponent
    /// <summary>
    /// Builds a two-column grid with labels in column 0 and inputs in column 1 for three rows, then
    /// a fourth row where the button table spans both columns. The form sizes itself to the grid
    /// and scales by DPI, with OK and Cancel as its accept and cancel buttons.
    /// </summary>
    private void InitializeComponent()
    {
      _tableMain = new TableLayoutPanel();
      _tableButtons = new TableLayoutPanel();
      btnOk = new System.Windows.Forms.Button();
      btnCancel = new System.Windows.Forms.Button();
      lblSetCell = new System.Windows.Forms.Label();
      lblToValue = new System.Windows.Forms.Label();
      lblChangingCell = new System.Windows.Forms.Label();
      txtToValue = new System.Windows.Forms.TextBox();
      txtSetCell = new ModelessTextBox();
      txtChangingCell = new ModelessTextBox();
      SuspendLayout();
      _tableMain.SuspendLayout();
      _tableButtons.SuspendLayout();
      // 
      // btnOk
      // 
      btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      btnOk.Name = "btnOk";
      btnOk.Size = new System.Drawing.Size(74, 24);
      btnOk.TabIndex = 7;
      btnOk.Text = "OK";
      btnOk.UseVisualStyleBackColor = true;
      // 
      // btnCancel
      // 
      btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      btnCancel.Name = "btnCancel";
      btnCancel.Size = new System.Drawing.Size(74, 24);
      btnCancel.TabIndex = 8;
      btnCancel.Text = "Cancel";
      btnCancel.UseVisualStyleBackColor = true;
      // 
      // lblSetCell
      // 
      lblSetCell.Name = "lblSetCell";
      lblSetCell.MaximumSize = new Size(MinLabelWidth * 5, 0);
      lblSetCell.AutoSize = true;
      lblSetCell.TabIndex = 1;
      lblSetCell.Text = "S&et cell:";
      lblSetCell.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      lblSetCell.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // lblToValue
      // 
      lblToValue.Location = new System.Drawing.Point(3, 31);
      lblToValue.Name = "lblToValue";
      lblToValue.AutoSize = true;
      lblToValue.TabIndex = 3;
      lblToValue.Text = "To &value:";
      lblToValue.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      lblToValue.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // lblChangingCell
      // 
      lblChangingCell.Name = "lblChangingCell";
      lblChangingCell.AutoSize = true;
      lblChangingCell.TabIndex = 5;
      lblChangingCell.Text = "By &changing cell:";
      lblChangingCell.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      lblChangingCell.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // txtToValue
      // 
      txtToValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      txtToValue.Name = "txtToValue";
      txtToValue.Size = new System.Drawing.Size(110, 22);
      txtToValue.Dock = System.Windows.Forms.DockStyle.Fill;
      txtToValue.TabIndex = 4;
      // 
      // txtSetCell
      // 
      txtSetCell.AutoExcludeSheetName = true;
      txtSetCell.AutoIncludeEqualSign = false;
      txtSetCell.DisableText = "";
      txtSetCell.FormulaAsRelative = false;
      txtSetCell.IsCompact = false;
      txtSetCell.LastText = "";
      txtSetCell.Name = "txtSetCell";
      txtSetCell.PreferModifyRangeReference = false;
      txtSetCell.SeparatorChar = ',';
      txtSetCell.Size = new System.Drawing.Size(112, 23);
      txtSetCell.Dock = System.Windows.Forms.DockStyle.Fill;
      txtSetCell.TabIndex = 2;
      // 
      // txtChangingCell
      // 
      txtChangingCell.AutoExcludeSheetName = true;
      txtChangingCell.AutoIncludeEqualSign = false;
      txtChangingCell.DisableText = "";
      txtChangingCell.FormulaAsRelative = false;
      txtChangingCell.IsCompact = false;
      txtChangingCell.LastText = "";
      txtChangingCell.Name = "txtChangingCell";
      txtChangingCell.PreferModifyRangeReference = false;
      txtChangingCell.SeparatorChar = ',';
      txtChangingCell.Size = new System.Drawing.Size(112, 23);
      txtChangingCell.Dock = System.Windows.Forms.DockStyle.Fill;
      txtChangingCell.TabIndex = 6;
      // 
      // _tableButtons
      // 
      _tableButtons.AutoSize = true;
      _tableButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _tableButtons.Dock = System.Windows.Forms.DockStyle.Fill;
      _tableButtons.ColumnCount = TableColumnCount;
      _tableButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      _tableButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      _tableButtons.ColumnStyles.Add(new ColumnStyle());
      _tableButtons.Controls.Add(btnOk, 1, 0);
      _tableButtons.Controls.Add(btnCancel, 2, 0);
      _tableButtons.RowCount = 1;
      _tableButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
      _tableButtons.Margin = new Padding(0);
      // 
      // _tableMain
      // 
      _tableMain.AutoSize = true;
      _tableMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _tableMain.Dock = System.Windows.Forms.DockStyle.Fill;
      _tableMain.ColumnCount = 2;
      _tableMain.ColumnStyles.Add(new ColumnStyle());
      _tableMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      _tableMain.Controls.Add(this.lblSetCell, 0, 0);
      _tableMain.Controls.Add(this.txtSetCell, 1, 0);
      _tableMain.Controls.Add(this.lblToValue, 0, 1);
      _tableMain.Controls.Add(this.txtToValue, 1, 1);
      _tableMain.Controls.Add(this.lblChangingCell, 0, 2);
      _tableMain.Controls.Add(this.txtChangingCell, 1, 2);
      _tableMain.Controls.Add(_tableButtons, 0, 3);
      _tableMain.SetColumnSpan(_tableButtons, 2);
      _tableMain.RowCount = 4;
      _tableMain.RowStyles.Add(new RowStyle());
      _tableMain.RowStyles.Add(new RowStyle());
      _tableMain.RowStyles.Add(new RowStyle());
      _tableMain.RowStyles.Add(new RowStyle());
      //
      // GoalSeekForm
      //
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.AcceptButton = this.btnOk;
      this.CancelButton = this.btnCancel;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this._tableMain);
      this.Name = "GoalSeekForm";
      this.Text = "GoalSeek";
      this._tableButtons.ResumeLayout(false);
      this._tableButtons.PerformLayout();
      this._tableMain.ResumeLayout(false);
      this._tableMain.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
