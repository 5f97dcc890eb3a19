/*
 * Dialog that moves the pivot table under the active cell, either to a new worksheet or to an
 * address typed on an existing one. The constructor builds the controls. OnLoad then loads
 * localized texts, reads the pivot table and writes its current address into the location box, and
 * only after that attaches the handlers. CheckInput checks the chosen destination against
 * protection, sheet size, overlap and existing data, shows any message, may close the form, and
 * hands back the target cell as a WorksheetReference. The radio buttons enable or disable the
 * location row.
 */
#nullable disable

using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Windows.Forms;
using CalcEngine = GrapeCity.CalcEngine;

internal class MovePivotTableForm : ModelessFormBase
{
    /// <summary>
    /// The pivot table under the active cell, set by InitData and used by CheckInput for its size
    /// and current location.
    /// </summary>
    private IPivotTable m_pivotTable;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Label lblWorksheet;
    private System.Windows.Forms.RadioButton rdoNewWorksheet;
    private System.Windows.Forms.RadioButton rdoExistingWorksheet;
    private System.Windows.Forms.TableLayoutPanel tblLocation;
    private System.Windows.Forms.Label lblLocation;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private ModelessTextBox txtLocation;

    public MovePivotTableForm()
    {
        InitializeComponents();
    }

    public MovePivotTableForm(RalraNo spread)
        : base(spread)
    {
        InitializeComponents();
    }
    protected override void OnLoad(EventArgs e)
    {
        InitTexts();
        InitData();
        // Handlers are attached after InitData and after the designer has checked Existing
        // Worksheet, so neither of those steps runs rdoWorksheet_CheckedChanged.
        AttachEvents();
        base.OnLoad(e);
    }
    protected override void OnShown(EventArgs e)
    {
        // When the dialog first appears, focus goes to the location box with its whole address
        // selected.
        FocusInReferenceTextBox(txtLocation);
        base.OnShown(e);
    }
    private void InitTexts()
    {
        // Replaces the designer's literal captions with resource strings for the form's type.
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MovePivotTableForm));
        this.Text = resources.GetString("this.Text");
        this.lblWorksheet.Text = resources.GetString("lblWorksheet.Text");
        this.rdoNewWorksheet.Text = resources.GetString("rdoNewWorksheet.Text");
        this.rdoExistingWorksheet.Text = resources.GetString("rdoExistingWorksheet.Text");
        this.lblLocation.Text = resources.GetString("lblLocation.Text");
        this.btnOK.Text = resources.GetString("btnOK.Text");
        this.btnCancel.Text = resources.GetString("btnCancel.Text");
    }
    private void AttachEvents()
    {
        rdoNewWorksheet.CheckedChanged += new EventHandler(rdoWorksheet_CheckedChanged);
        rdoExistingWorksheet.CheckedChanged += new EventHandler(rdoWorksheet_CheckedChanged);
        btnOK.Click += new EventHandler(btnOK_Click);
        btnCancel.Click += new EventHandler(btnCancel_Click);
    }
    private void rdoWorksheet_CheckedChanged(object sender, EventArgs e)
    {
        // The assignment inside the condition sets tblLocation.Enabled to the Existing Worksheet
        // state and then tests it. So the location row is enabled only for an existing sheet, and
        // the caret then goes to the end of the address without selecting it.
        if (tblLocation.Enabled = rdoExistingWorksheet.Checked)
        {
            FocusInReferenceTextBox(txtLocation, false);
        }
    }
    private void InitData()
    {
        // These settings override the designer's values for the location box, so the address
        // written below is shown as InitData sets it.
        this.txtLocation.AutoExcludeSheetName = false;
        this.txtLocation.PreserveText = true;

        // spread is held by the base form; the workbook and active sheet read here decide which
        // pivot table the dialog moves.
        var wb = spread.Workbook;
        Worksheet ws = wb.ActiveSheet;
        int row, col;
        ws.View.GetActiveCell(out row, out col);
        // m_pivotTable is used right away, so the dialog relies on the active cell lying inside a
        // pivot table.
        m_pivotTable = ws.Cells[row, col].PivotTable;
        var location = m_pivotTable.Location;
        // The current location is written out in the workbook's reference style and becomes the
        // initial text of the box.
        var address = UIHelper.GetAddress(location, false, wb.FormulaEngine.IsA1Reference);
        txtLocation.TextBox.Text = address;
    }
    /// <summary>
    /// Returns true when the move can go ahead. For a new worksheet, location stays
    /// WorksheetReference.Empty; for an existing one, it is the target's top-left cell. Some paths
    /// close the form themselves, both on success and on refusal.
    /// </summary>
    private bool CheckInput(out WorksheetReference location)
    {
        //we don't use location directly,because location exclude sheet name and wrap it, when use this location, come out error reference when text contain "/" or whitespace
        string message = null;
        string str = null;
        bool isCorrect = false;
        bool shouldCloseForm = false;
        var book = (Workbook)spread.AsWorkbook();
        Worksheet sheet = book.ActiveSheet;
        // The reference style used for parsing comes from the calculation engine of the active
        // sheet's workbook set.
        bool isA1 = sheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MovePivotTableForm));
        CalcEngine.Expression location_expr = null;
        location = WorksheetReference.Empty;
        if (this.rdoNewWorksheet.Checked)
        {
            // A new worksheet needs an unlocked workbook; a locked workbook gets the protected
            // message and closes the dialog.
            if (book.Locks == WorkbookLocks.None)
                return true;// new worksheet location is valid.
            else
            {

                isCorrect = false;
                message = resources.GetString("WorkbookIsProtected.Text");
                shouldCloseForm = true;
            }
        }
        else
        {
            // The not-valid message is the default for every failure below that does not set a
            // more specific one.
            message = resources.GetString("DestinationReferenceNotValid.Text");
            str = this.txtLocation.Text.Trim();
            if (string.IsNullOrEmpty(str))
                isCorrect = false;
            else
            {
                // One leading equal sign is stripped so that "=Sheet2!A1" and "Sheet2!A1" parse
                // the same way.
                if (str[0] == '=')
                {
                    str = str.Substring(1);
                }
                // The text is parsed and then evaluated on the active sheet; a null expression
                // leaves isCorrect false.
                location_expr = sheet.ParseFormula(str, 0, 0, isA1, true);
                if (location_expr == null)
                    isCorrect = false;
                else
                {
                    CalcEngine.IValue result;
                    sheet.Evaluate(0, 0, location_expr, out result, true);
                    // The sheet named in the reference is taken from the evaluated result.
                    Worksheet refSheet = (Worksheet)result.GetReferenceSource(null);//get the "sheet1" in "sheet1!A2"
                    // Hidden or protected target sheets, or a result with no sheet, fall through
                    // to the not-valid message.
                    if (refSheet != null && refSheet.Visible == SheetVisibility.Visible && refSheet.ProtectionMode == ProtectionMode.None)
                    {
                        // Only references and reference arrays are accepted; any other value, such
                        // as a number, fails with the not-valid message.
                        if (result.ValueType == CalcEngine.ValueType.Reference ||
                          result.ValueType == CalcEngine.ValueType.ReferenceArray)
                        {
                            // The reference is refined against the active sheet inside
                            // GetReferenceFromValue and again here against the target sheet, and
                            // then only its top-left cell is used.
                            Reference reference = GetReferenceFromValue(result);
                            refSheet.RefineAccessibleRangeReference(ref reference);
                            var refTopRow = reference.Row;
                            var refTopCol = reference.Column;
                            // The bottom edge uses the row count of TableRange1 (0 extra rows when
                            // it is null), and the right edge uses the column count of
                            // TableRange2. At row 10 and column 2, with 5 rows and 4 columns, the
                            // bottom-right corner is (14, 5); a sheet with RowCount 14 rejects
                            // this, because indexes must stay below the count.
                            var refBottomRow = refTopRow + (this.m_pivotTable.TableRange1 is null ? 0 : this.m_pivotTable.TableRange1.RowCount - 1);
                            var refBottomCol = refTopCol + this.m_pivotTable.TableRange2.ColumnCount - 1;
                            if (refBottomRow >= refSheet.RowCount || refBottomCol >= refSheet.ColumnCount)
                            {
                                message = string.Format(resources.GetString("DoesNotFitOnTheSheet.Text"));
                                isCorrect = false;
                                // When the pivot table does not fit, the error is shown and the
                                // dialog closes instead of waiting for a new address.
                                shouldCloseForm = true;
                            }
                            else
                            {
                                if (this.m_pivotTable.Location.Worksheet == refSheet)
                                {
                                    // If the top-left cell has not changed, the dialog closes and
                                    // returns false without any message.
                                    if (this.m_pivotTable.Location.Range.Row == refTopRow && this.m_pivotTable.Location.Range.Column == refTopCol)
                                    {
                                        this.Close();
                                        return false;//if user doesn't change location, do nothing
                                    }
                                    //checking if overlapping
                                    var firstRange = this.m_pivotTable.TableRange1;
                                    // The old area is TableRange1, or TableRange2 when TableRange1
                                    // is null.
                                    if (firstRange is null)
                                        firstRange = this.m_pivotTable.TableRange2;
                                    var oldRange = new Reference(firstRange.Row, firstRange.Column, firstRange.Row2, firstRange.Column2);
                                    bool isOverlapping = oldRange.Contains(refTopRow, refTopCol);
                                    // The test reduces to overlapping or empty. A target inside
                                    // the table's own old area, or on an empty cell, is accepted
                                    // at once without the overwrite prompt, and the form closes.
                                    if ((!isOverlapping && refSheet.IsEmpty(refTopRow, refTopCol)) || isOverlapping)
                                    {
                                        location = new WorksheetReference(refSheet, reference.Row, reference.Column);
                                        this.Close();
                                        return true;
                                    }
                                }
                                // Only the top-left target cell is checked for data. This branch
                                // is reached for other sheets, and for same-sheet targets outside
                                // the old area whose top-left cell is not empty.
                                if (!refSheet.IsEmpty(refTopRow, refTopCol))
                                {
                                    message = string.Format(resources.GetString("DestinationReferenceOverwriteExistedData.Text"), refSheet.Name);
                                    // Answering No closes the dialog and returns false; answering
                                    // Yes continues to the accepted location below.
                                    if (MessageBox.Show(this.Owner, message, spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
                                    {
                                        this.Close();
                                        return false;//cancel to overwrite
                                    }
                                }
                                // This path accepts the target but, unlike the same-sheet path
                                // above, leaves the form open.
                                location = new WorksheetReference(refSheet, reference.Row, reference.Column);
                                isCorrect = true;
                            }
                        }
                    }
                }
            }
        }
        if (!isCorrect)
        {
            // Every failure shows its message, then puts focus back in the location box with the
            // text selected so it can be retyped.
            MessageBox.Show(Owner, message, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            FocusInReferenceTextBox(txtLocation);
            if (shouldCloseForm)
            {
                this.Close();
            }
            return false;
        }
        else
            return true;
    }
    /// <summary>
    /// Focuses the inner TextBox and either selects the whole text or clears the selection and puts
    /// the caret at the end. Without the selection the box is ready for the user to keep typing.
    /// </summary>
    private void FocusInReferenceTextBox(ModelessTextBox txtLocation, bool isSelectAllText = true)
    {
        var txtbox = txtLocation.TextBox;
        txtbox.Focus();//The ModelessTextBox doesn't support the property "CausesValidation", so we use editor to focus
        if (isSelectAllText)
        {
            txtbox.Select(0, txtbox.TextLength);
        }
        else
        {
            txtbox.SelectionLength = 0;
            txtbox.SelectionStart = txtbox.TextLength;
        }
    }
    /// <summary>
    /// Builds a Reference spanning the TopLeft and BottomRight corners of the value's reference at
    /// index 0, then runs it through RefineAccessibleRangeReference for the active sheet.
    /// </summary>
    private Reference GetReferenceFromValue(CalcEngine.IValue v)
    {
        var r = v.GetReference(null, 0);
        var reference = new Reference(r.TopLeft.Row, r.TopLeft.Column, r.BottomRight.Row, r.BottomRight.Column);
        var sheet = spread.Workbook.ActiveSheet;
        sheet.RefineAccessibleRangeReference(ref reference);
        return reference;
    }
    private void btnOK_Click(object sender, EventArgs e)
    {
    }
    private void btnCancel_Click(object sender, EventArgs e)
    {
        this.Close();
        this.DialogResult = DialogResult.Cancel;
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
    /// Controls are built and laid out between the SuspendLayout and ResumeLayout calls, so the
    /// layout runs once at the end instead of after every property change.
    /// </summary>
    private void InitializeComponents()
    {
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.lblWorksheet = new System.Windows.Forms.Label();
        this.rdoNewWorksheet = new System.Windows.Forms.RadioButton();
        this.rdoExistingWorksheet = new System.Windows.Forms.RadioButton();
        this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
        this.btnOK = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.tblLocation = new System.Windows.Forms.TableLayoutPanel();
        this.txtLocation = new FarPoint.Win.Spread.ModelessTextBox();
        this.lblLocation = new System.Windows.Forms.Label();
        this.tableLayoutPanel1.SuspendLayout();
        this.tableLayoutPanel3.SuspendLayout();
        this.tblLocation.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 1;
        // A single full-width column holds five rows: the prompt, the two radio buttons, the
        // location row at row 3 and the buttons at row 4. The cell given to Controls.Add sets the
        // order, not the order of the calls.
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Controls.Add(this.lblWorksheet, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.rdoNewWorksheet, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.rdoExistingWorksheet, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 4);
        this.tableLayoutPanel1.Controls.Add(this.tblLocation, 0, 3);
        this.tableLayoutPanel1.Location = new System.Drawing.Point(9, 9);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 5;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.Size = new System.Drawing.Size(384, 127);
        this.tableLayoutPanel1.TabIndex = 0;
        // 
        // lblWorksheet
        // 
        this.lblWorksheet.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblWorksheet.AutoSize = true;
        this.lblWorksheet.Location = new System.Drawing.Point(3, 3);
        this.lblWorksheet.Margin = new System.Windows.Forms.Padding(3);
        this.lblWorksheet.Name = "lblWorksheet";
        this.lblWorksheet.Size = new System.Drawing.Size(285, 13);
        this.lblWorksheet.TabIndex = 0;
        this.lblWorksheet.Text = "Choose where you want the PivotTable report to be placed";
        // 
        // rdoNewWorksheet
        // 
        this.rdoNewWorksheet.AutoSize = true;
        this.rdoNewWorksheet.Location = new System.Drawing.Point(15, 22);
        this.rdoNewWorksheet.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.rdoNewWorksheet.Name = "rdoNewWorksheet";
        this.rdoNewWorksheet.Size = new System.Drawing.Size(102, 17);
        this.rdoNewWorksheet.TabIndex = 1;
        this.rdoNewWorksheet.TabStop = true;
        this.rdoNewWorksheet.Text = "New Worksheet";
        this.rdoNewWorksheet.UseVisualStyleBackColor = true;
        this.rdoNewWorksheet.Checked = false;
        // 
        // rdoExistingWorksheet
        // 
        this.rdoExistingWorksheet.AutoSize = true;
        this.rdoExistingWorksheet.Location = new System.Drawing.Point(15, 45);
        this.rdoExistingWorksheet.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.rdoExistingWorksheet.Name = "rdoExistingWorksheet";
        this.rdoExistingWorksheet.Size = new System.Drawing.Size(116, 17);
        this.rdoExistingWorksheet.TabIndex = 2;
        this.rdoExistingWorksheet.TabStop = true;
        this.rdoExistingWorksheet.Text = "Existing Worksheet";
        this.rdoExistingWorksheet.UseVisualStyleBackColor = true;
        // Existing Worksheet starts checked, so the location row begins enabled.
        this.rdoExistingWorksheet.Checked = true;
        // 
        // tableLayoutPanel3
        // 
        this.tableLayoutPanel3.ColumnCount = 3;
        // The first column stays empty and takes the spare width, which pushes OK and Cancel to
        // the right; Cancel sits in a fixed 95-pixel column.
        this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 67.5F));
        this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32.5F));
        this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
        this.tableLayoutPanel3.Controls.Add(this.btnOK, 1, 0);
        this.tableLayoutPanel3.Controls.Add(this.btnCancel, 2, 0);
        this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 97);
        this.tableLayoutPanel3.Name = "tableLayoutPanel3";
        this.tableLayoutPanel3.RowCount = 1;
        this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tableLayoutPanel3.Size = new System.Drawing.Size(378, 30);
        this.tableLayoutPanel3.TabIndex = 4;
        // 
        // btnOK
        // 
        this.btnOK.Dock = System.Windows.Forms.DockStyle.Fill;
        this.btnOK.Location = new System.Drawing.Point(194, 3);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(85, 24);
        this.btnOK.TabIndex = 0;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        // 
        // btnCancel
        // 
        this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.btnCancel.Location = new System.Drawing.Point(285, 3);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(90, 24);
        this.btnCancel.TabIndex = 1;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        // 
        // tblLocation
        // 
        this.tblLocation.AutoSize = true;
        this.tblLocation.ColumnCount = 2;
        this.tblLocation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28F));
        this.tblLocation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 72F));
        this.tblLocation.Controls.Add(this.txtLocation, 1, 0);
        this.tblLocation.Controls.Add(this.lblLocation, 0, 0);
        this.tblLocation.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblLocation.Location = new System.Drawing.Point(3, 68);
        this.tblLocation.Name = "tblLocation";
        this.tblLocation.RowCount = 1;
        this.tblLocation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblLocation.Size = new System.Drawing.Size(378, 23);
        this.tblLocation.TabIndex = 3;
        // 
        // txtLocation
        // 
        this.txtLocation.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.txtLocation.AutoExcludeSheetName = true;
        this.txtLocation.AutoIncludeEqualSign = true;
        this.txtLocation.AutoSize = true;
        this.txtLocation.BackColor = System.Drawing.SystemColors.Window;
        this.txtLocation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtLocation.Location = new System.Drawing.Point(108, 0);
        this.txtLocation.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
        this.txtLocation.Name = "txtLocation";
        this.txtLocation.PreferModifyRangeReference = true;
        this.txtLocation.SeparatorChar = ',';
        this.txtLocation.Size = new System.Drawing.Size(270, 23);
        this.txtLocation.TabIndex = 2;
        // 
        // lblLocation
        // 
        this.lblLocation.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.lblLocation.AutoSize = true;
        this.lblLocation.Location = new System.Drawing.Point(51, 5);
        this.lblLocation.Margin = new System.Windows.Forms.Padding(3);
        this.lblLocation.Name = "lblLocation";
        this.lblLocation.Size = new System.Drawing.Size(51, 13);
        this.lblLocation.TabIndex = 0;
        this.lblLocation.Text = "Location:";
        // 
        // MovePivotTableForm
        // 
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        // Scaling follows the screen DPI, measured against the 96 DPI values the layout was set
        // at.
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(397, 134);
        this.Controls.Add(this.tableLayoutPanel1);
        this.Name = "MovePivotTableForm";
        this.Text = "MovePivotTable";
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.tableLayoutPanel3.ResumeLayout(false);
        this.tblLocation.ResumeLayout(false);
        this.tblLocation.PerformLayout();
        this.ResumeLayout(false);
    }
}
