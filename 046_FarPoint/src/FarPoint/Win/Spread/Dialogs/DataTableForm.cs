/*
 * Provides a modeless dialog that reads a row input cell and a column input cell as text and
 * resolves each to one cell on the starting sheet by parsing and evaluating it as a formula. It
 * then turns every selected range into a data table through DataTable on the worksheet's cells.
 * OnShown snapshots the sheet's selections, and OnOkClick validates the inputs against that
 * snapshot before applying the tables. OnClosed resets the modeless showing and selecting flags.
 * Localized strings from resourceManager supply both the captions and every error message.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using CellReference = GrapeCity.CalcEngine.CellReference;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// Dialog derived from ModelessFormBase; spread, startSheet and AnchorCell are not declared in
    /// this class, so they come from that base.
    /// </summary>
    internal class DataTableForm : ModelessFormBase
    {
        /// <summary>
        /// Created in InitializeLocalization and used for captions and every validation message, so
        /// it is null until the constructor has run.
        /// </summary>
        private ResourceManager resourceManager;

        /// <summary>
        /// Snapshot of the sheet's selected ranges taken in OnShown; it stays null before the form
        /// is shown, which OnOkClick treats like an empty selection.
        /// </summary>
        private CellRange[] selections;

        /// <summary>
        /// Parses the formula relative to AnchorCell, in A1 style only when the active sheet uses
        /// A1 references, evaluates it there and returns the references the result holds. Returns
        /// null when parsing fails or the references belong to another sheet. Leading and trailing
        /// '=' are trimmed first, so "=B2" and "B2" parse alike.
        /// </summary>
        protected Reference[] GetReferencesFromFormula(Worksheet worksheet, string formula)
        {
            var calcContext = worksheet.WorkbookSet.CalculationEngine.EvaluationContext;

            var expression = worksheet.ParseFormula(
                formula.Trim('='), AnchorCell.Row.Index, AnchorCell.Column.Index,
                spread.ActiveSheet.ReferenceStyle == Model.ReferenceStyle.A1, false);
            if (expression == null)
                return null;

            GrapeCity.CalcEngine.IValue value;
            worksheet.Evaluate(
                AnchorCell.Row.Index, AnchorCell.Column.Index, expression, out value, true);

            var refSource = value.GetReferenceSource(calcContext);
            // A null source is accepted, so only references that resolve to a different sheet are
            // rejected.
            if (refSource != null && refSource != worksheet)
                return null;

            // When ReferenceCount is zero this yields an empty array rather than null, which
            // TryParseInputCell still rejects.
            var count = value.ReferenceCount;
            var references = new Reference[count];
            for (var i = 0; i < count; i++)
                references[i] = (Reference)value.GetReference(calcContext, i);

            return references;
        }

        /// <summary>
        /// Resolves one input-box text to a single cell on the start sheet. Empty text counts as
        /// success with row and column left at -1, meaning that input is unused. Otherwise exactly
        /// one single-cell reference is required: "C3" passes while a range such as "C3:D4" fails
        /// with the localized message.
        /// </summary>
        private bool TryParseInputCell(string formula, out string errMsg,
                        out int row, out int column,
                        out IWorksheet worksheet)
        {
            row = -1;
            column = -1;
            errMsg = null;
            worksheet = null;

            if (String.IsNullOrEmpty(formula))
                return true;

            var ws = (Worksheet)startSheet.AsWorksheet();
            var references = GetReferencesFromFormula(ws, formula);
            // An empty array passes this outer test but not the inner one, so it also ends at the
            // error below.
            if (references != null && references.Length <= 1 && 
                (references.Length != 1 || references[0].IsOneCell()))
            {
                if (references.Length == 1)
                {
                    worksheet = ws;
                    row = references[0].Row;
                    column = references[0].Column;
                    return true;
                }
            }
            errMsg = resourceManager.GetString("InputCellReferenceIsNotValid");
            return false;
        }

        // onclick event handlers
        private void OnOkClick(object sender, EventArgs e)
        {
            // Validation runs in stages: at least one input, each input parsed onto the start
            // sheet, the two inputs not the same cell, then the inputs checked against each
            // selection. Each failure shows a message, focuses the offending box and leaves the
            // dialog open. row1/column1 come from the row input and row2/column2 from the column
            // input, with -1 marking an empty one.
            string errMsg = null;
            int row1 = -1;
            int column1 = -1;
            int row2 = -1;
            int column2 = -1;
            if (String.IsNullOrEmpty(rInput.Text) && String.IsNullOrEmpty(cInput.Text))
            {
                MessageBox.Show
                    (
                    resourceManager.GetString("InputCellReferenceIsNotValid"),
                    spread.MessageBoxCaption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                    );
                rInput.Focus();
                return;
            }
            if (!String.IsNullOrEmpty(rInput.Text))
            {
                IWorksheet outWorksheet;
                if (!TryParseInputCell(rInput.Text, out errMsg, out row1, out column1, out outWorksheet) 
                    || outWorksheet != startSheet.Worksheet)
                {
                    MessageBox.Show
                        (
                        errMsg,
                        spread.MessageBoxCaption,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation
                        );
                    rInput.Focus();
                    return;
                }
            }
            if (!String.IsNullOrEmpty(cInput.Text))
            {
                IWorksheet outWorksheet;
                if (!TryParseInputCell(cInput.Text, out errMsg, out row2, out column2, out outWorksheet)
                    || outWorksheet != startSheet.Worksheet)
                {
                    MessageBox.Show
                        (
                        errMsg,
                        spread.MessageBoxCaption,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation
                        );
                    cInput.Focus();
                    return;
                }
            }

            // With one box empty its -1 pair cannot equal a real cell, so this only fires when
            // both boxes name the same cell.
            if (row1 == row2 && column1 == column2)
            {
                MessageBox.Show
                    (
                    resourceManager.GetString("InputCellReferenceIsNotValid"),
                    spread.MessageBoxCaption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                    );
                rInput.Focus();
                return;
            }

            // With no selection there is nothing to fill, so the dialog closes with OK after the
            // message instead of letting the user retry.
            if ((selections == null) || (selections.Length == 0))
            {
                MessageBox.Show(resourceManager.GetString("SelectionIsNotValid"),
                                spread.MessageBoxCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                DialogResult = DialogResult.OK;
                Close();
                return;
            }

            // With both inputs, neither may lie inside any selection. With only one, it may lie
            // inside a selection only at that selection's top-left cell. For example, with
            // selection B2:E6, a row input of B2 passes while C3 is rejected.
            for (int i = 0, count = selections.Length; i < count; i++)
            {
                CellRange selection = selections[i];
                if (row1 >= 0)
                {
                    if (row2 >= 0)
                    {
                        if (selection.Contains(row1, column1))
                        {
                            MessageBox.Show
                                (
                                resourceManager.GetString("InputCellReferenceIsNotValid"),
                                spread.MessageBoxCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation
                                );
                            rInput.Focus();
                            return;
                        }
                        if (selection.Contains(row2, column2))
                        {
                            MessageBox.Show
                                (
                                resourceManager.GetString("InputCellReferenceIsNotValid"),
                                spread.MessageBoxCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation
                                );
                            cInput.Focus();
                            return;
                        }
                    }
                    else if (selection.Contains(row1, column1)
                        && (selection.Row != row1 || selection.Column != column1))
                    {
                        MessageBox.Show
                            (
                            resourceManager.GetString("InputCellReferenceIsNotValid"),
                            spread.MessageBoxCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation
                            );
                        rInput.Focus();
                        return;
                    }
                }
                else if (selection.Contains(row2, column2))
                {
                    if (selection.Row != row2 || selection.Column != column2)
                    {
                        MessageBox.Show
                            (
                            resourceManager.GetString("InputCellReferenceIsNotValid"),
                            spread.MessageBoxCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation
                            );
                        cInput.Focus();
                        return;
                    }
                }
            }
            // flag records whether at least one table was created, so the change notification
            // fires only after real edits.
            var flag = false;
            for (int i = 0, count = selections.Length; i < count; i++)
            {
                CellRange selection = selections[i];
                // A selection fails when IsValidRange rejects it, when it is exactly one row tall
                // or one column wide (a count of zero or less is not caught by these tests), or
                // when the layout manager reports merged cells inside it. Failure closes the
                // dialog with OK.
                if (!selection.IsValidRange(startSheet) 
                    || (0 < selection.RowCount && selection.RowCount <= 1) 
                    || (0 < selection.ColumnCount && selection.ColumnCount <= 1)
                    || startSheet.Worksheet.LayoutManager.IsMergedCellAvailable
                    (selection.Row, selection.Column, selection.Row2, selection.Column2))
                {
                    MessageBox.Show(resourceManager.GetString("SelectionIsNotValid"),
                        spread.MessageBoxCaption,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }

                // An unused input becomes CellReference.Empty, so a table can be built from a row
                // input only, a column input only, or both.
                CellReference rowReference =
                    row1 == -1 ? CellReference.Empty : new CellReference(row1, column1);

                CellReference columnReference =
                    row2 == -1 ? CellReference.Empty : new CellReference(row2, column2);
                
                // The table covers the whole selection, from Row/Column to Row2/Column2.
                startSheet.Worksheet.Cells[
                    selection.Row, selection.Column, selection.Row2, selection.Column2].DataTable(rowReference, columnReference);
                flag = true;
            }

            if (flag)
                spread.NotifyCellDataChanged();

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Designer layout and localization run before the click handlers are attached;
        /// InitializeLocalization needs the controls that InitializeComponent creates.
        /// </summary>
        public DataTableForm(RalraNo ralraNo) : base(ralraNo)
        {
            if (ralraNo == null)
            {
                Close();
            }
            InitializeComponent();
            InitializeLocalization();
            btnOk.Click += OnOkClick;
            btnCancel.Click += OnCancelClick;
        }

        // onclick event handlers
        private void OnCancelClick(object sender, EventArgs e)
        {
            // Cancel closes the dialog without touching the sheet.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// After the labels take their localized text, the growth of the wider label is added to
        /// the form width and to both button positions, and the boxes move to the right edge of the
        /// wider label. For example, labels of 90 and 100 pixels that become 130 and 110 give a
        /// growth of 30, so the form widens and the buttons shift by 30. The boxes then stretch to
        /// end at the Cancel button's right edge.
        /// </summary>
        private void InitializeLocalization()
        {
            resourceManager = new MultilingualResourcesManager(typeof(DataTableForm));
            Text = resourceManager.GetString("Title");
            var num = Math.Max(lblRowInputCell.Width, lblColumnInputCell.Width);
            lblRowInputCell.Text = resourceManager.GetString("RowInputCell");
            lblColumnInputCell.Text = resourceManager.GetString("ColumnInputCell");
            btnOk.Text = resourceManager.GetString("Ok");
            btnCancel.Text = resourceManager.GetString("Cancel");
            var num2 = Math.Max(lblRowInputCell.Width, lblColumnInputCell.Width);
            var num3 = num2 - num;
            var num4 = Math.Max(lblRowInputCell.Right, lblColumnInputCell.Right);
            Width += num3;
            rInput.Location = new Point(num4, rInput.Location.Y);
            cInput.Location = new Point(num4, cInput.Location.Y);
            btnOk.Location = new Point(btnOk.Location.X + num3, btnOk.Location.Y);
            btnCancel.Location = new Point(btnCancel.Location.X + num3, btnCancel.Location.Y);
            cInput.Width =
                rInput.Width = btnCancel.Right - cInput.Left;
        }

        protected override void OnShown(EventArgs e)
        {
            // Selections are read once, after the base OnShown runs; selection changes made while
            // the dialog stays open are not seen by OnOkClick.
            spread.ActiveView.IsModelessFormShowing = true;
            base.OnShown(e);

            selections = startSheet.GetSelections();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Clears the showing flag through the root workbook and stops modeless selecting on
            // the active view before the base close logic runs.
            spread.GetRootWorkbook().IsModelessFormShowing = false;
            spread.ActiveView.IsModelessSelecting = false;
            base.OnClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// A two-column table holds the labels and input boxes in its first two rows. A button
        /// table spans both columns in the third row, where a 100% spacer column pushes OK and
        /// Cancel to the right. AcceptButton and CancelButton map Enter and Esc to those buttons,
        /// and the English texts set here are replaced by InitializeLocalization.
        /// </summary>
        private void InitializeComponent()
        {
			this.tableLayoutMain = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutButtons = new System.Windows.Forms.TableLayoutPanel();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblRowInputCell = new System.Windows.Forms.Label();
			this.lblColumnInputCell = new System.Windows.Forms.Label();
			this.rInput = new ModelessTextBox();
			this.cInput = new ModelessTextBox();
			this.SuspendLayout();
			this.tableLayoutMain.SuspendLayout();
			this.tableLayoutButtons.SuspendLayout();
			this.rInput.SuspendLayout();
			this.cInput.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// lblRowInputCell
			// 
			this.lblRowInputCell.AutoSize = true;
			this.lblRowInputCell.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblRowInputCell.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblRowInputCell.Name = "lblRowInputCell";
			this.lblRowInputCell.TabIndex = 0;
			this.lblRowInputCell.Text = "&Row input cell:";
			// 
			// lblColumnInputCell
			// 
			this.lblColumnInputCell.AutoSize = true;
			this.lblColumnInputCell.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblColumnInputCell.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblColumnInputCell.Name = "lblColumnInputCell";
			this.lblColumnInputCell.TabIndex = 2;
			this.lblColumnInputCell.Text = "&Column input cell:";
			// 
			// rInput
			// 
			this.rInput.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.rInput.AutoExcludeSheetName = true;
			this.rInput.AutoIncludeEqualSign = false;
			this.rInput.DisableText = "";
			this.rInput.FormulaAsRelative = false;
			this.rInput.IsCompact = false;
			this.rInput.LastText = "";
			this.rInput.Name = "txtRowInputCell";
			this.rInput.Size = new System.Drawing.Size(112, 22);
			this.rInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rInput.TabIndex = 1;
			// 
			// cInput
			// 
			this.cInput.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.cInput.AutoExcludeSheetName = true;
			this.cInput.AutoIncludeEqualSign = false;
			this.cInput.DisableText = "";
			this.cInput.FormulaAsRelative = false;
			this.cInput.IsCompact = false;
			this.cInput.LastText = "";
			this.cInput.Name = "txtColumnInputCell";
			this.cInput.Size = new System.Drawing.Size(112, 22);
			this.cInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cInput.TabIndex = 3;
			// 
			// tableLayoutButtons
			// 
			this.tableLayoutButtons.AutoSize = true;
			this.tableLayoutButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutButtons.ColumnCount = 3;
			this.tableLayoutButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutButtons.Controls.Add(this.btnOk, 1, 0);
			this.tableLayoutButtons.Controls.Add(this.btnCancel, 2, 0);
			this.tableLayoutButtons.RowCount = 1;
			this.tableLayoutButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutButtons.Margin = new System.Windows.Forms.Padding(0);
			// 
			// tableLayoutMain
			// 
			this.tableLayoutMain.AutoSize = true;
			this.tableLayoutMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutMain.ColumnCount = 2;
			this.tableLayoutMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutMain.Controls.Add(this.lblRowInputCell, 0, 0);
			this.tableLayoutMain.Controls.Add(this.rInput, 1, 0);
			this.tableLayoutMain.Controls.Add(this.lblColumnInputCell, 0, 1);
			this.tableLayoutMain.Controls.Add(this.cInput, 1, 1);
			this.tableLayoutMain.Controls.Add(this.tableLayoutButtons, 0, 2);
			this.tableLayoutMain.SetColumnSpan(this.tableLayoutButtons, 2);
			this.tableLayoutMain.RowCount = 3;
			this.tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			// 
			// DataTableForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.tableLayoutMain);
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Padding = new System.Windows.Forms.Padding(3);
			this.Name = "DataTableForm";
			this.Text = "Data Table";
			this.rInput.ResumeLayout(false);
			this.rInput.PerformLayout();
			this.cInput.ResumeLayout(false);
			this.cInput.PerformLayout();
			this.tableLayoutButtons.ResumeLayout(false);
			this.tableLayoutButtons.PerformLayout();
			this.tableLayoutMain.ResumeLayout(false);
			this.tableLayoutMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        /// <summary>
        /// Their Click events are wired in the constructor: OK runs OnOkClick and Cancel runs
        /// OnCancelClick.
        /// </summary>
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// AutoSize labels whose widths InitializeLocalization measures before and after
        /// localization.
        /// </summary>
        private Label lblRowInputCell;
        private Label lblColumnInputCell;

        private TableLayoutPanel tableLayoutMain;

        private TableLayoutPanel tableLayoutButtons;

        /// <summary>
        /// Row input box; OnOkClick parses its text into row1 and column1.
        /// </summary>
        private ModelessTextBox rInput;

        /// <summary>
        /// Column input box; OnOkClick parses its text into row2 and column2.
        /// </summary>
        private ModelessTextBox cInput;

        private System.ComponentModel.IContainer components;
        #endregion
    }
}
