/*
 * Collects a row input cell and a column input cell for a data table and applies that table to
 * each range selected on the sheet where the dialog started. The selection is captured once, when
 * the form is shown. OK then resolves each text box through the worksheet's formula parser and
 * checks both references against every captured range. It then calls DataTable on each range's
 * cells and notifies the control through OnModelChanged. After the designer layout is built, the
 * localized texts are loaded and the text boxes and buttons are shifted by however much the labels
 * grew.
 */
using System;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// Modeless dialog owned by the spread control. It reads startSheet and CurrentCell from its
    /// base form to resolve references.
    /// </summary>
    internal class DataTableForm : ModelessFormBase
    {
        /// <summary>
        /// Localized strings for the title, labels, buttons and warning messages, loaded in
        /// SetupResources.
        /// </summary>
        private System.Resources.ResourceManager resources;

        /// <summary>
        /// Snapshot of the start sheet's selected ranges, taken in OnShown and used only when OK is
        /// clicked.
        /// </summary>
        FarPoint.Win.Spread.Model.CellRange[] _selections;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelButtons;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Label lblRowInputCell;
        private System.Windows.Forms.Label lblColumnInputCell;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelInputCells;
        private System.Windows.Forms.Button btnCancel;
        private ModelessTextBox txtRowInputCell;
        private ModelessTextBox txtColumnInputCell;
        private System.ComponentModel.IContainer components;

        public DataTableForm(RalraNo spread)
            : base(spread)
        {
            if (spread == null)
            {
                this.Close();
            }
            this.InitializeComponent();

            this.SetupResources();

            // Handlers are attached after InitializeComponent because the buttons are created
            // there.
            this.btnOk.Click += new EventHandler(btnOk_Click);
            this.btnCancel.Click += new EventHandler(btnCancel_Click);

        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Returns the references a formula text resolves to on the given worksheet, or null when
        /// parsing fails or the result points at another sheet. Leading and trailing '=' characters
        /// are trimmed, so "=B2" and "B2" parse alike. Relative parts resolve against the current
        /// cell, and the A1 flag follows the active sheet's reference style.
        /// </summary>
        protected GrapeCity.Spreadsheet.Reference[] ParseReferences(GrapeCity.Spreadsheet.Worksheet worksheet, string formula)
        {
            var context = worksheet.WorkbookSet.CalculationEngine.EvaluationContext;
            bool a1 = spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            GrapeCity.CalcEngine.Expression expression = worksheet.ParseFormula(formula.Trim(new char[] { '=' }), (int)this.CurrentCell.Row.Index, (int)this.CurrentCell.Column.Index, a1, false);
            if (expression == null)
            {
                return null;
            }

            GrapeCity.CalcEngine.IValue value2;
            // Evaluating the parsed expression at the current cell yields a value whose references
            // can be enumerated below.
            worksheet.Evaluate((int)this.CurrentCell.Row.Index, this.CurrentCell.Column.Index, expression, out value2, true);
            var source2 = value2.GetReferenceSource(context);
            // A null source is accepted as the same sheet; only an explicit different source is
            // rejected.
            if ((source2 != null) && (source2 != worksheet))
            {
                return null;
            }

            var count = value2.ReferenceCount;
            var retValue = new GrapeCity.Spreadsheet.Reference[count];
            for (int i = 0; i < count; i++)
            {
                retValue[i] = (GrapeCity.Spreadsheet.Reference)value2.GetReference(context, i);
            }
            return retValue;
        }



        /// <summary>
        /// An empty text returns true with row and column at -1 and sheet null, so an omitted input
        /// is not an error. Otherwise it succeeds only for exactly one single-cell reference on the
        /// start sheet. For example, "B2" passes, while "B2:C3" or text that yields no reference
        /// sets errorMsg and returns false.
        /// </summary>
        bool ParseInputCellReference(string refString, out string errorMsg, out int row, out int column, out GrapeCity.Spreadsheet.IWorksheet sheet)
        {
            row = -1;
            column = -1;
            errorMsg = null;
            sheet = null;
            if (string.IsNullOrEmpty(refString))
                return true;

            GrapeCity.Spreadsheet.Worksheet ws = (GrapeCity.Spreadsheet.Worksheet)this.startSheet.AsWorksheet();
            var refs = ParseReferences(ws, refString);

            // Null, several references or a multi-cell reference fail here; a zero-length result
            // passes this test but misses the inner branch and also ends in the error.
            if (refs != null && refs.Length <= 1 && (refs.Length != 1 || refs[0].IsOneCell()))
            {
                if (refs.Length == 1)
                {
                    sheet = ws;
                    row = refs[0].Row;
                    column = refs[0].Column;
                    return true;
                }
            }

            errorMsg = resources.GetString("InputCellReferenceIsNotValid");
            return false;
        }

        void btnOk_Click(object sender, EventArgs e)
        {
            string errorMsg = null;
            int rowInputRow = -1, rowInputCol = -1;
            int colInputRow = -1, colInputCol = -1;

            // At least one of the two inputs is required.
            if (string.IsNullOrEmpty(txtRowInputCell.Text) && string.IsNullOrEmpty(txtColumnInputCell.Text))
            {
                MessageBox.Show(resources.GetString("InputCellReferenceIsNotValid"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.txtRowInputCell.Focus();
                return;
            }
            if (!string.IsNullOrEmpty(txtRowInputCell.Text))
            {
                GrapeCity.Spreadsheet.IWorksheet sheet;
                // A row input is accepted only when it parsed and resolved to the worksheet the
                // dialog started on.
                if (!ParseInputCellReference(txtRowInputCell.Text, out errorMsg, out rowInputRow, out rowInputCol, out sheet) || (sheet != startSheet.Worksheet))
                {
                    MessageBox.Show(errorMsg, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.txtRowInputCell.Focus();
                    return;
                }
            }
            if (!string.IsNullOrEmpty(txtColumnInputCell.Text))
            {
                GrapeCity.Spreadsheet.IWorksheet sheet;
                if (!ParseInputCellReference(txtColumnInputCell.Text, out errorMsg, out colInputRow, out colInputCol, out sheet) || (sheet != startSheet.Worksheet))
                {
                    MessageBox.Show(errorMsg, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.txtColumnInputCell.Focus();
                    return;
                }
            }

            // Unset coordinates stay at -1 and a parsed input has real coordinates, so this fires
            // only when both boxes name the same cell, e.g. B2 in both.
            if ((rowInputRow == colInputRow) && (rowInputCol == colInputCol))
            {
                MessageBox.Show(resources.GetString("InputCellReferenceIsNotValid"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.txtRowInputCell.Focus();
                return;
            }

            // With nothing captured, a warning is shown, but control still falls through to close
            // the dialog with OK.
            if (_selections == null || _selections.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show(resources.GetString("SelectionIsNotValid"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                int count = _selections.Length;
                for (int i = 0; i < count; i++)
                {
                    FarPoint.Win.Spread.Model.CellRange range = _selections[i];
                    // With both inputs given, neither may lie inside any selected range. With only
                    // one given, it may lie inside a range only at that range's top-left cell.
                    if (rowInputRow >= 0)
                    {
                        if (colInputRow >= 0)
                        {
                            if (range.Contains(rowInputRow, rowInputCol))
                            {
                                System.Windows.Forms.MessageBox.Show(resources.GetString("InputCellReferenceIsNotValid"), spread.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                txtRowInputCell.Focus();
                                return;
                            }
                            if (range.Contains(colInputRow, colInputCol))
                            {
                                System.Windows.Forms.MessageBox.Show(resources.GetString("InputCellReferenceIsNotValid"), spread.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                txtColumnInputCell.Focus();
                                return;
                            }
                        }
                        else
                        {
                            // E.g. with selection B2:E6 and only a row input: B2 passes as the
                            // corner, C3 is rejected, and H1 outside the range passes.
                            if (range.Contains(rowInputRow, rowInputCol) && (range.Row != rowInputRow || range.Column != rowInputCol))
                            {
                                System.Windows.Forms.MessageBox.Show(resources.GetString("InputCellReferenceIsNotValid"), spread.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                txtRowInputCell.Focus();
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (range.Contains(colInputRow, colInputCol) && (range.Row != colInputRow || range.Column != colInputCol))
                        {
                            System.Windows.Forms.MessageBox.Show(resources.GetString("InputCellReferenceIsNotValid"), spread.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            txtColumnInputCell.Focus();
                            return;
                        }
                    }


                }

                // applied records that at least one range received a table; invalid records an
                // early stop on a bad range.
                bool applied = false;
                bool invalid = false;
                for (int i = 0, l = _selections.Length; i < l; i++)
                {
                    CellRange range = _selections[i];
                    // Rejects ranges not valid on the start sheet, ranges exactly one row or one
                    // column deep, and ranges overlapping merged cells. A count of zero or less
                    // skips the size test.
                    if (!range.IsValidRange(this.startSheet)
                        || ((range.RowCount > 0 && range.RowCount <= 1)
                        || (range.ColumnCount > 0 && range.ColumnCount <= 1)
                        || this.startSheet.Worksheet.LayoutManager.IsMergedCellAvailable(range.Row, range.Column, range.Row2, range.Column2)))
                    {
                        System.Windows.Forms.MessageBox.Show(resources.GetString("SelectionIsNotValid"), spread.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        invalid = true;
                        break;
                    }

                    // An input left at -1 was omitted and is passed as CellReference.Empty, so a
                    // one-input table can be built.
                    var rowInputCellRef = rowInputRow == -1 ? GrapeCity.Spreadsheet.CellReference.Empty : new GrapeCity.Spreadsheet.CellReference(rowInputRow, rowInputCol);
                    var colInputCellRef = colInputRow == -1 ? GrapeCity.Spreadsheet.CellReference.Empty : new GrapeCity.Spreadsheet.CellReference(colInputRow, colInputCol);
                    ((GrapeCity.Spreadsheet.Worksheet)this.startSheet.Worksheet).Cells[range.Row, range.Column, range.Row2, range.Column2].DataTable(rowInputCellRef, colInputCellRef);
                    applied = true;
                }
                // Ranges handled before an invalid one keep their table, but the change
                // notification is skipped in that case.
                if (applied && !invalid)
                    spread.OnModelChanged();
            }

            // Every path that gets here closes with OK, including an empty selection or an invalid
            // range.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Flags the view as showing a modeless form before the base runs. The selection is read
        /// afterwards, so later selection changes made while the dialog is open are not picked up.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            spread.ActiveView.IsModelessFormShowing = true;
            base.OnShown(e);


            _selections = this.startSheet.GetSelections();
        }

        /// <summary>
        /// Localizes the texts and widens the form by the growth of the wider label. E.g. labels 90
        /// px wide before and 120 px after give w0 = 30, so the form grows 30 px and both buttons
        /// move 30 px right.
        /// </summary>
        private void SetupResources()
        {
            resources = new FarPoint.MultilingualResourcesManager(typeof(DataTableForm));
            this.Text = resources.GetString("Title");

            // Width measured from the designer texts, before localization replaces them.
            int w1 = Math.Max(this.lblRowInputCell.Width, this.lblColumnInputCell.Width);
            this.lblRowInputCell.Text = resources.GetString("RowInputCell");
            this.lblColumnInputCell.Text = resources.GetString("ColumnInputCell");
            this.btnOk.Text = resources.GetString("Ok");
            this.btnCancel.Text = resources.GetString("Cancel");
            int w2 = Math.Max(this.lblRowInputCell.Width, this.lblColumnInputCell.Width);

            int w0 = w2 - w1;
            // Both text boxes start at the right edge of the wider label so they line up.
            int x = Math.Max(this.lblRowInputCell.Right, this.lblColumnInputCell.Right);
            this.Width += w0;
            this.txtRowInputCell.Location = new System.Drawing.Point(x, this.txtRowInputCell.Location.Y);
            this.txtColumnInputCell.Location = new System.Drawing.Point(x, this.txtColumnInputCell.Location.Y);


            this.btnOk.Location = new System.Drawing.Point(this.btnOk.Location.X + w0, this.btnOk.Location.Y);
            this.btnCancel.Location = new System.Drawing.Point(this.btnCancel.Location.X + w0, this.btnCancel.Location.Y);

            // The text boxes stretch from their left edge to the Cancel button's right edge, so
            // their right edges align with the buttons.
            this.txtColumnInputCell.Width = this.txtRowInputCell.Width = this.btnCancel.Right - this.txtColumnInputCell.Left;
        }

        /// <summary>
        /// Clears the modeless flags on the root workbook and the active view, so the control stops
        /// treating this form as open.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            spread.GetRootWorkbook().IsModelessFormShowing = false;
            spread.ActiveView.IsModelessSelecting = false;
            base.OnClosed(e);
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
        /// Builds a two-column grid with labels left and text boxes right, and a button row
        /// spanning both columns. Its first column takes 100 percent, which pushes OK and Cancel to
        /// the right. OK is the accept button and Cancel the cancel button, so Enter and Escape
        /// reach the same handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblRowInputCell = new System.Windows.Forms.Label();
            this.lblColumnInputCell = new System.Windows.Forms.Label();
            this.txtRowInputCell = new FarPoint.Win.Spread.ModelessTextBox();
            this.txtColumnInputCell = new FarPoint.Win.Spread.ModelessTextBox();
            this.SuspendLayout();

            this.tableLayoutPanelMain.SuspendLayout();
            this.tableLayoutPanelButtons.SuspendLayout();
            this.txtRowInputCell.SuspendLayout();
            this.txtColumnInputCell.SuspendLayout();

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
            // txtRowInputCell
            // 
            this.txtRowInputCell.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtRowInputCell.AutoExcludeSheetName = true;
            this.txtRowInputCell.AutoIncludeEqualSign = false;
            this.txtRowInputCell.DisableText = "";
            this.txtRowInputCell.FormulaAsRelative = false;
            this.txtRowInputCell.IsCompact = false;
            this.txtRowInputCell.LastText = "";
            this.txtRowInputCell.Name = "txtRowInputCell";
            this.txtRowInputCell.Size = new System.Drawing.Size(112, 22);
            this.txtRowInputCell.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtRowInputCell.TabIndex = 1;
            // 
            // txtColumnInputCell
            // 
            this.txtColumnInputCell.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtColumnInputCell.AutoExcludeSheetName = true;
            this.txtColumnInputCell.AutoIncludeEqualSign = false;
            this.txtColumnInputCell.DisableText = "";
            this.txtColumnInputCell.FormulaAsRelative = false;
            this.txtColumnInputCell.IsCompact = false;
            this.txtColumnInputCell.LastText = "";
            this.txtColumnInputCell.Name = "txtColumnInputCell";
            this.txtColumnInputCell.Size = new System.Drawing.Size(112, 22);
            this.txtColumnInputCell.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtColumnInputCell.TabIndex = 3;

            // 
            // tableLayoutPanelButtons
            // 
            this.tableLayoutPanelButtons.AutoSize = true;
            this.tableLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelButtons.ColumnCount = 3;
            this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelButtons.Controls.Add(this.btnOk, 1, 0);
            this.tableLayoutPanelButtons.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanelButtons.RowCount = 1;
            this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelButtons.Margin = new System.Windows.Forms.Padding(0);

            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.AutoSize = true;
            this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelMain.ColumnCount = 2;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelMain.Controls.Add(this.lblRowInputCell, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.txtRowInputCell, 1, 0);
            this.tableLayoutPanelMain.Controls.Add(this.lblColumnInputCell, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.txtColumnInputCell, 1, 1);
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelButtons, 0, 2);
            this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelButtons, 2);
            this.tableLayoutPanelMain.RowCount = 3;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());

            // 
            // DataTableForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Name = "DataTableForm";
            this.Text = "Data Table";

            this.txtRowInputCell.ResumeLayout(false);
            this.txtRowInputCell.PerformLayout();
            this.txtColumnInputCell.ResumeLayout(false);
            this.txtColumnInputCell.PerformLayout();
            this.tableLayoutPanelButtons.ResumeLayout(false);
            this.tableLayoutPanelButtons.PerformLayout();
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
