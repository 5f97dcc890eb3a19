/*
 * Runs a dialog that picks the source table or range for a new pivot table and where to put it: a
 * new worksheet or a cell on an existing one. On load it fills in resource texts, attaches the
 * radio and button handlers, and then guesses defaults from the active sheet's selection or active
 * cell. OK trims the source text and validates it, possibly rewriting it to a table name or an
 * unparsed R1C1 formula. It also validates the destination, then builds a pivot-table command,
 * closes the form and runs the command through the undo manager so it can be undone. Compact mode
 * saves the normal height and locks the height while the form is collapsed.
 */
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RangeReference = GrapeCity.CalcEngine.RangeReference;
using ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle;
using ValueType = GrapeCity.CalcEngine.ValueType;

/// <summary>
/// Modeless dialog built on ModelessFormBase; the shared `spread` field from the base supplies the
/// workbook, undo manager and message box caption used throughout.
/// </summary>
internal class PivotTableCreationForm : ModelessFormBase
{
    #region Data fields

    /// <summary>
    /// Size taken from PreferredSize in OnShown; it is the minimum size outside compact mode and
    /// gives the minimum width inside it.
    /// </summary>
    private Size _minimumSize;
    /// <summary>
    /// Height saved just before compact mode shrinks the form, so ExitCompactMode can restore it.
    /// </summary>
    private int _normalHeight;
    private System.ComponentModel.IContainer components;
    private TableLayoutPanel tblMain;
    private ModelessTextBox txtTableOrRange;
    private UnderlinedLabel lblSelectTableOrRange;
    private TableLayoutPanel tblSelectSource;
    private UnderlinedLabel lblChoosePlace;
    private RadioButton rdoNewWorksheet;
    private RadioButton rdoExistingWorksheet;
    private Label lblTableOrRange;
    private TableLayoutPanel tblLocation;
    private ModelessTextBox txtLocation;
    private Label lblLocation;
    private UnderlinedLabel lblChooseAnalyze;
    private CheckBox chkAddToDataModel;
    private TableLayoutPanel tblButtons;
    private Button btnOK;
    private Button btnCancel;
    #endregion

    /// <summary>
    /// When spread is null, Close is called, but InitializeComponent still runs afterwards, so the
    /// controls always exist.
    /// </summary>
    public PivotTableCreationForm(RalraNo spread)
        : base(spread)
    {
        if (spread == null)
        {
            Close();
        }

        InitializeComponent();
    }

    #region internal methods

    /// <summary>
    /// Handles only the None specifier or specifiers containing Headers, and returns null for every
    /// other case. For those it saves the formula engine's full-syntax flag, forces it on while the
    /// table builds the formula with no item specifiers, then puts the saved value back.
    /// </summary>
    internal override string CreateFormulaText(Worksheet ws, SpreadTable table, int row, int column, StructuredItemSpecifiers spec, int columnOffset, int rowOffset, bool absoluteReferences)
    {
        if (spec == StructuredItemSpecifiers.None || (spec & StructuredItemSpecifiers.Headers) != 0)
        {
            // for header, we must use full syntax
            var fe = table.GetWorksheet().Workbook.FormulaEngine;
            var isRequiredFullSyntax = fe.GetIsRequiredFullSyntax();
            fe.SetIsRequiredFullSyntax(true);
            var formula = table.CreateFormula(ws, row, column, StructuredItemSpecifiers.None, columnOffset, rowOffset, absoluteReferences);
            fe.SetIsRequiredFullSyntax(isRequiredFullSyntax);
            return formula;
        }

        return null;
    }


    #endregion

    #region private methods

    /// <summary>
    /// Order matters: the handlers are attached before the defaults are set, so checking Existing
    /// Worksheet in InitializeDefaultValues fires radioChange, which enables the location panel.
    /// </summary>
    private void PivotTableCreationForm_Load(object sender, EventArgs e)
    {
        InitializeFieldsUsingNamedStrings();
        AttachHandler();
        InitializeDefaultValues();
    }

    /// <summary>
    /// Each lookup key is the control name plus ".Text", and the result replaces the designer text;
    /// a missing key yields null text.
    /// </summary>
    private void InitializeFieldsUsingNamedStrings()
    {
        var rs = new System.Resources.ResourceManager(typeof(PivotTableCreationForm));

        Text = rs.GetString("this.Text");
        this.lblSelectTableOrRange.Text = rs.GetString("lblSelectTableOrRange.Text");
        this.lblTableOrRange.Text = rs.GetString("lblTableOrRange.Text");
        this.lblChoosePlace.Text = rs.GetString("lblChoosePlace.Text");
        this.rdoNewWorksheet.Text = rs.GetString("rdoNewWorksheet.Text");
        this.rdoExistingWorksheet.Text = rs.GetString("rdoExistingWorksheet.Text");
        this.lblLocation.Text = rs.GetString("lblLocation.Text");
        this.lblChooseAnalyze.Text = rs.GetString("lblChooseAnalyze.Text");
        this.chkAddToDataModel.Text = rs.GetString("chkAddToDataModel.Text");
        this.btnOK.Text = rs.GetString("btnOK.Text");
        this.btnCancel.Text = rs.GetString("btnCancel.Text");
    }

    /// <summary>
    /// Picks the default source from the current selection, or from the active cell when nothing is
    /// selected. A table under it wins over a plain range; otherwise the range may be widened,
    /// trimmed or sent to the Location box instead.
    /// </summary>
    private void InitializeDefaultValues()
    {
        var txtLocation = this.txtLocation;
        // Overrides the designer value of true on both boxes.
        txtLocation.AutoExcludeSheetName = txtTableOrRange.AutoExcludeSheetName = false;
        this.txtLocation.PreserveText = true;
        var book = this.spread.Workbook;
        var sheet = book.ActiveSheet;
        var reference = Reference.Empty;
        ITable table = null;
        var selectionCount = sheet.View.SelectionCount;
        // With no selection, only an active cell inside the sheet bounds is used; otherwise
        // reference stays Empty and table stays null.
        if (selectionCount == 0)
        {
            sheet.View.GetActiveCell(out var row, out var column);

            if (row >= 0 && row < sheet.RowCount && column >= 0 && column < sheet.ColumnCount)
            {
                reference = new Reference(row, column);
                table = sheet.Tables.Find(row, column);
            }
        }
        else
        {
            // Walks the selections in order and stops at the first one that overlaps tables. A
            // single overlapping table is taken directly; with several, the first Active one is
            // taken. If no table is found, reference ends up as the last selection.
            for (int i = 0; i < selectionCount; i++)
            {
                reference = sheet.View.GetSelection(i);

                var columns = sheet.Tables.Query(reference, true);
                var cntColumns = columns.Length;
                if (cntColumns > 0)
                {
                    if (cntColumns == 1)
                    {
                        // if only 1 table is selected, select it
                        table = columns[0];
                        break;
                    }

                    // select first active table
                    for (int j = 0; j < cntColumns; j++)
                    {
                        if (columns[j].Active)
                        {
                            table = columns[j];
                            break;
                        }
                    }

                    if (table != null)
                    {
                        break;
                    }
                }
            }
        }

        // Protected workbook structure disables New Worksheet; the same flag decides below which
        // radio gets checked.
        var hasPivotTable = this.rdoNewWorksheet.Enabled = !((IWorkbook)book).ProtectStructure;

        if (table != null)
        {
            #region default selection is a table of active sheet
            this.txtTableOrRange.Text = table.Name;

            if (hasPivotTable)
            {
                rdoNewWorksheet.Checked = true;
            }
            else
            {
                rdoExistingWorksheet.Checked = true;
            }
            #endregion
        }
        else
        {
            #region default selection is a cell range of active sheet
            // A single cell is expanded to its surrounding non-empty block only when
            // IsPivotTableAvailable returns false for that block; otherwise it stays one cell.
            if (reference.IsOneCell())
            {
                // select neighbor NonEmptyCells for OneCell
                sheet.RefineAccessibleRangeReference(ref reference);
                var neighorReference = sheet.SelectNeighborNonEmptyCells(reference.Row, reference.Column, false);
                if (!PivotTableHelper.IsPivotTableAvailable(sheet, neighorReference.Row, neighorReference.Column, neighorReference.Row2, neighorReference.Column2))
                {
                    reference = neighorReference;
                }
            }

            var rowIndex = reference.Row;
            var row2 = reference.Row2;
            var columnIndex = reference.Column;
            var column2 = reference.Column2;
            // A negative start means whole rows or columns are selected: the start becomes 0 and
            // the end becomes the sheet's count. For columns, reference itself is updated as well
            // as the locals.
            if (rowIndex < 0)
            {
                rowIndex = 0;
                row2 = sheet.RowCount;
            }

            if (reference.Column < 0)
            {
                columnIndex = reference.Column = 0;
                column2 = reference.Column2 = sheet.ColumnCount;
            }

            var selectNextEmptyRegion = false;
            var activeCell = sheet.ActiveCell;
            var activeRow = activeCell.Row;
            var activeColumn = activeCell.Column;
            // When the active cell holds data, Column2 becomes the column that
            // PreviousNonEmptyColumnInRow returns for the first row, searching from just past
            // column2.
            if (!sheet.IsEmpty(activeRow, activeColumn))
            {
                // skip trailing EmptyCells
                reference.Column2 = sheet.PreviousNonEmptyColumnInRow(rowIndex, column2 + 1, false, false, true);
            }
            else
            {
                // The empty-cell test covers column activeColumn + 1 over rows activeRow and
                // activeRow + 1. If that block has data and a new sheet is allowed, New Worksheet
                // is checked and both text boxes stay unset.
                if (!sheet.IsEmpty(activeRow, activeColumn + 1, activeRow + 1, activeColumn + 1) && hasPivotTable)
                {
                    rdoNewWorksheet.Checked = true;
                    return;
                }

                // Otherwise the computed address is treated as a destination rather than a source.
                selectNextEmptyRegion = true;
            }

            // The address is written in the workbook's current reference style, A1 or R1C1, so
            // that it parses back the same way in ValidateBeforeCreationPivotTable.
            string address;
            if (reference.IsOneCell())
            {
                var cellReference = new GrapeCity.CalcEngine.CellReference(reference.Row, reference.Column);
                address = (sheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1) ? FormulaEngine.UnparseA1Reference((GrapeCity.CalcEngine.CellReference)cellReference, sheet, null) : FormulaEngine.UnparseR1C1Reference((GrapeCity.CalcEngine.CellReference)cellReference, sheet, null);
            }
            else
            {
                var rangeReference = new RangeReference(reference.Row, reference.Column, reference.Row2, reference.Column2);
                address = (sheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1) ? FormulaEngine.UnparseA1Reference(rangeReference, sheet, null) : FormulaEngine.UnparseR1C1Reference(rangeReference, sheet, null);
            }

            var selections = spread.ActiveSheet.GetSelections();
            // For an empty active cell, the address goes into Location and the source box stays
            // empty. Checking Existing Worksheet triggers radioChange, which enables and focuses
            // the location panel.
            if (selectNextEmptyRegion)
            {
                rdoExistingWorksheet.Checked = true;

                // need range information for select next empty region
                txtLocation.Text = address;
            }
            else
            {
                txtTableOrRange.Text = address;
                if (hasPivotTable)
                {
                    rdoNewWorksheet.Checked = true;
                }
                else
                {
                    rdoExistingWorksheet.Checked = true;
                }
            }
            #endregion
        }
    }

    private void AttachHandler()
    {
        this.rdoNewWorksheet.CheckedChanged += new EventHandler(radioChange);
        this.rdoExistingWorksheet.CheckedChanged += new EventHandler(radioChange);
        this.btnOK.Click += new EventHandler(btnOK_Click);
        this.btnCancel.Click += new EventHandler(btnCancel_Click);
    }

    /// <summary>
    /// The assignment enables the location panel exactly when Existing Worksheet is checked, and
    /// only then moves focus there. Both radios raise this event on each switch.
    /// </summary>
    private void radioChange(object sender, EventArgs e)
    {
        if (this.tblLocation.Enabled = rdoExistingWorksheet.Checked)
        {
            SetFocus(txtLocation);
        }
    }

    /// <summary>
    /// The height is saved before the base class shrinks the form. Setting the minimum and maximum
    /// height to the compact height stops vertical resizing while width stays free.
    /// </summary>
    internal override void EnterCompactMode()
    {
        _normalHeight = Height;
        base.EnterCompactMode();
        ActiveTextBox.Focus();
        MinimumSize = new Size(_minimumSize.Width, Height);
        MaximumSize = new Size(int.MaxValue, Height);
    }

    /// <summary>
    /// Width is kept from compact mode, so a horizontal resize made while collapsed survives.
    /// Height returns to the value saved on entry.
    /// </summary>
    internal override void ExitCompactMode()
    {
        var temp = Width;
        base.ExitCompactMode();
        ActiveTextBox.Focus();
        MinimumSize = _minimumSize;
        MaximumSize = new Size(int.MaxValue, int.MaxValue);
        Size = new Size(temp, _normalHeight);
    }

    /// <summary>
    /// The size comes from the auto-sized layout and also becomes the minimum. The source text is
    /// selected so typing replaces it.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        _minimumSize = MinimumSize = Size = this.PreferredSize;

        var textBox = this.txtTableOrRange.TextBox;
        textBox.Focus();
        textBox.Select(0, textBox.TextLength);

        base.OnShown(e);
    }

    #endregion

    #region handler functions

    /// <summary>
    /// The source is trimmed before validation. Validation may rewrite it and fills destination
    /// only when Existing Worksheet is checked, so destination stays null for a new worksheet. The
    /// form closes before the command runs, and a null command creates nothing.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
        // validate inputs
        var tableOrRange = this.txtTableOrRange.Text.Trim();
        string destination = null;
        if (!ValidateBeforeCreationPivotTable(ref tableOrRange, ref destination))
        {
            return;
        }

        var book = this.spread.AsWorkbook();
        var worksheet = (Worksheet)book.ActiveSheet;
        var command = PivotTableCommand.CreatePivotTable(book, tableOrRange, destination);

        Close();
        DialogResult = DialogResult.OK;
        if (command != null)
        {
            this.spread.UndoManager.Execute(command);
        }
    }

    /// <summary>
    /// Returns true only when every check passes; most failures show a warning and focus the
    /// offending box. Source failures without a more specific message reuse
    /// SourceReferenceNotValid.
    /// </summary>
    private bool ValidateBeforeCreationPivotTable(ref string tableOrRange, ref string destination)
    {
        var book = (Workbook)this.spread.AsWorkbook();
        var activeSheet = (Worksheet)book.ActiveSheet;
        var calculationEngine = activeSheet.WorkbookSet.CalculationEngine;
        var isA1Style = calculationEngine.ReferenceStyle == ReferenceStyle.A1;
        var resource = new System.Resources.ResourceManager(typeof(PivotTableCreationForm));
        var message = resource.GetString("SourceReferenceNotValid.Text");
        var isValid = true;
        Expression expression = null;

        if (string.IsNullOrEmpty(tableOrRange))
        {
            isValid = false;
        }
        else
        {
            // A leading '=' is dropped, so "=A1:D10" and "A1:D10" are handled alike.
            if (tableOrRange[0] == '=')
            {
                // input maybe formula. trim leading '=' so that Table/Range selected by PivotTableForm can be support automatically
                tableOrRange = tableOrRange.Substring(1);
            }

            // A table name on the active sheet is accepted as is; anything else is parsed and
            // evaluated as a formula at cell (0,0).
            var table = activeSheet.Tables[tableOrRange];
            if (table == null)
            {
                expression = activeSheet.ParseFormula(tableOrRange, 0, 0, isA1Style, true);
                if (expression == null)
                {
                    isValid = false;
                }
                else
                {
                    activeSheet.Evaluate(0, 0, expression, out var value, true);

                    switch (value.ValueType)
                    {
                        case ValueType.UniReference:
                        case ValueType.Reference:
                            {
                                var reference = CreateReference(value);
                                // 2 rows or more are necessary. first row maybe Header
                                if (reference.RowCount == 1)
                                {
                                    message = resource.GetString("SourceReferenceRequire2Rows.Text");
                                    isValid = false;
                                }
                                else
                                {
                                    var activeWs = (Worksheet)value.GetReferenceSource(null);
                                    activeWs.RefineAccessibleRangeReference(ref reference);
                                    var _tables = activeWs.Tables.Query(reference, true);
                                    // When the range hits exactly one table and spans its full
                                    // width and bottom row, the source becomes the table name. The
                                    // range may start at the header row or the first data row: for
                                    // a table at A1:D10 with data from row 2, both A1:D10 and
                                    // A2:D10 become the name, while A1:C10 stays a range.
                                    if (_tables.Length == 1)
                                    {
                                        // is entire range of table
                                        var table1 = _tables[0];
                                        var tableRange = table1.Range;
                                        var top = tableRange.Row;
                                        var left = tableRange.Column;
                                        var bottom = tableRange.Row2;
                                        var right = tableRange.Column2;
                                        if (reference.Column == left
                                            && reference.Row2 == bottom
                                            && reference.Column2 == right
                                            && (reference.Row == top || reference.Row == table1.DataBodyRange.Row))
                                        {
                                            tableOrRange = table1.Name;
                                        }
                                    }
                                }

                                break;
                            }
                        default:
                            {
                                isValid = false;
                                break;
                            }
                    }
                }
            }
        }

        if (!isValid)
        {
            MessageBox.Show(Owner, message, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            SetFocus(txtTableOrRange);
            return false;
        }

        // create expressions with consolidated table names
        if (!isA1Style && expression != null)
        {
            tableOrRange = activeSheet.UnparseFormula(expression, 0, 0, true);
        }

        // Cleared so the destination's R1C1 rewrite below only ever uses the destination's own
        // expression.
        expression = null;

        // validate destination: must be single range
        if (rdoExistingWorksheet.Checked)
        {
            message = resource.GetString("DestinationReferenceNotValid.Text");
            destination = this.txtLocation.Text.Trim();
            var keepForm = false;
            if (string.IsNullOrEmpty(destination))
            {
                isValid = false;
            }
            else
            {
                if (destination[0] == '=')
                {
                    // input maybe formula. trim leading '=' so that Table/Range selected by PivotTableForm can be support automatically
                    destination = destination.Substring(1);
                }

                expression = activeSheet.ParseFormula(destination, 0, 0, isA1Style, true);
                if (expression == null)
                {
                    isValid = false;
                }
                else
                {
                    activeSheet.Evaluate(0, 0, expression, out var value, true);
                    var referenceSource = (Worksheet)value.GetReferenceSource(null);
                    // A destination on a protected sheet is refused with the engine's localized
                    // CellLocked text.
                    if (referenceSource != null && referenceSource.ProtectionMode != ProtectionMode.None)
                    {
                        message = GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("Worksheet.CellLocked", null);
                        isValid = false;
                    }
                    else
                    {
                        switch (value.ValueType)
                        {
                            case ValueType.UniReference:
                            case ValueType.Reference:
                                {
                                    var reference = CreateReference(value);
                                    referenceSource.RefineAccessibleRangeReference(ref reference);
                                    // Checks a block 18 rows by 3 columns from the destination's
                                    // top-left cell. A destination at row 5, column 2 (zero-based)
                                    // covers rows 5 to 22 and columns 2 to 4, and the check fails
                                    // when either end passes the sheet's last row or column.
                                    var top = reference.Row;
                                    var left = reference.Column;
                                    var bottom = top + 18 - 1;
                                    var right = left + 3 - 1;
                                    if (bottom >= referenceSource.RowCount || right >= referenceSource.ColumnCount)
                                    {
                                        return false;
                                    }

                                    var tables = referenceSource.Tables.Query(new Reference(top, left, bottom, right), true);
                                    // A table inside the block is refused. keepForm makes the form
                                    // close after the warning below.
                                    if (tables.Length != 0)
                                    {
                                        message = string.Format(resource.GetString("DestinationReferenceExistTable.Text"), referenceSource.Name, tables[0].Name);
                                        isValid = false;
                                        keepForm = true;
                                    }
                                    else if (!referenceSource.IsEmpty(top, left, bottom, right))
                                    {
                                        message = string.Format(resource.GetString("DestinationReferenceOverwriteExistedData.Text"), referenceSource.Name);
                                        if (MessageBox.Show(Owner, message, this.spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
                                        {
                                            Close();
                                            return false;
                                        }
                                    }

                                    break;
                                }
                            // A multi-area reference, such as a comma-separated list, is refused
                            // as non-adjacent.
                            case ValueType.ReferenceArray:
                                {
                                    message = resource.GetString("DestinationReferenceNonAdjacentCells.Text");
                                    isValid = false;
                                    break;
                                }
                            default:
                                {
                                    isValid = false;
                                    break;
                                }
                        }
                    }
                }
            }

            if (!isValid)
            {
                MessageBox.Show(Owner, message, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SetFocus(txtLocation);
                if (keepForm)
                {
                    Close();
                }

                return false;
            }

            if (!isA1Style && expression != null)
            {
                // create expressions with consolidated table names
                destination = activeSheet.UnparseFormula(expression, 0, 0, true);
            }
        }

        // The last gate checks the final source text, whatever rewriting happened above, and shows
        // the helper's own error message.
        if (!PivotTableHelper.CanCreatePivotCacheSource(book, tableOrRange, out var errorMessage))
        {
            MessageBox.Show(Owner, errorMessage, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            SetFocus(txtTableOrRange);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Converts the first range (index 0) of an evaluated reference into a Reference from its
    /// corners, then refines it against the active sheet.
    /// </summary>
    private Reference CreateReference(IValue value)
    {
        var rangeReference = value.GetReference(null, 0);
        var topLeft = rangeReference.TopLeft;
        var bottomRight = rangeReference.BottomRight;
        var reference = new Reference(topLeft.Row, topLeft.Column, bottomRight.Row, bottomRight.Column);

        var activeSheet = (Worksheet)this.spread.Workbook.ActiveSheet;
        activeSheet.RefineAccessibleRangeReference(ref reference);

        return reference;
    }

    /// <summary>
    /// Focuses the inner text box and, by default, selects all its text so the user can retype at
    /// once.
    /// </summary>
    private void SetFocus(ModelessTextBox textBox, bool selectAll = true)
    {
        var internalTextBox = textBox.TextBox;
        internalTextBox.Focus();

        if (selectAll)
        {
            internalTextBox.Select(0, internalTextBox.TextLength);
        }
    }

    /// <summary>
    /// The designer also sets btnCancel.DialogResult, so the Cancel result is set here and by the
    /// button itself.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        Close();
        DialogResult = DialogResult.Cancel;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #endregion

    /// <summary>
    /// Builds the layout: a one-column table with rows for the source, the placement radios, the
    /// location panel and the buttons. The location panel starts disabled and New Worksheet starts
    /// checked, which InitializeDefaultValues may change.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblMain = new TableLayoutPanel();
        this.tblLocation = new TableLayoutPanel();
        this.txtLocation = new ModelessTextBox();
        this.lblLocation = new Label();
        this.lblSelectTableOrRange = new UnderlinedLabel();
        this.tblSelectSource = new TableLayoutPanel();
        this.txtTableOrRange = new ModelessTextBox();
        this.lblTableOrRange = new Label();
        this.lblChoosePlace = new UnderlinedLabel();
        this.rdoNewWorksheet = new RadioButton();
        this.rdoExistingWorksheet = new RadioButton();
        this.tblButtons = new TableLayoutPanel();
        this.btnCancel = new Button();
        this.btnOK = new Button();
        this.lblChooseAnalyze = new UnderlinedLabel();
        this.chkAddToDataModel = new CheckBox();
        this.tblMain.SuspendLayout();
        this.tblLocation.SuspendLayout();
        this.tblSelectSource.SuspendLayout();
        this.tblButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // tblMain
        // 
        this.tblMain.ColumnCount = 1;
        this.tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        this.tblMain.Controls.Add(this.lblSelectTableOrRange, 0, 0);
        this.tblMain.Controls.Add(this.tblSelectSource, 0, 1);
        this.tblMain.Controls.Add(this.lblChoosePlace, 0, 2);
        this.tblMain.Controls.Add(this.rdoNewWorksheet, 0, 3);
        this.tblMain.Controls.Add(this.rdoExistingWorksheet, 0, 4);
        this.tblMain.Controls.Add(this.tblLocation, 0, 5);
        this.tblMain.Controls.Add(this.tblButtons, 0, 6);
        this.tblMain.Dock = DockStyle.Fill;
        this.tblMain.Margin = new Padding(3);
        this.tblMain.Name = "tblMain";
        this.tblMain.RowCount = 7;
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.AutoSize = true;
        this.tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tblMain.TabIndex = 0;
        // 
        // tblLocation
        // 
        this.tblLocation.AutoSize = true;
        this.tblLocation.BackColor = SystemColors.Control;
        this.tblLocation.ColumnCount = 2;
        this.tblLocation.ColumnStyles.Add(new ColumnStyle());
        this.tblLocation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        this.tblLocation.Controls.Add(this.txtLocation, 1, 0);
        this.tblLocation.Controls.Add(this.lblLocation, 0, 0);
        this.tblLocation.Enabled = false;
        this.tblLocation.Margin = new Padding(12, 3, 3, 3);
        this.tblLocation.Name = "tblLocation";
        this.tblLocation.RowCount = 1;
        this.tblLocation.RowStyles.Add(new RowStyle());
        this.tblLocation.TabIndex = 4;
        this.tblLocation.Dock = DockStyle.Top;
        // 
        // txtLocation
        // 
        this.txtLocation.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.txtLocation.AutoExcludeSheetName = true;
        this.txtLocation.AutoIncludeEqualSign = true;
        this.txtLocation.AutoSize = true;
        this.txtLocation.BackColor = SystemColors.Window;
        this.txtLocation.BorderStyle = BorderStyle.FixedSingle;
        this.txtLocation.Location = new Point(57, 0);
        this.txtLocation.Margin = new Padding(3, 0, 0, 0);
        this.txtLocation.Name = "txtLocation";
        this.txtLocation.PreferModifyRangeReference = true;
        this.txtLocation.SeparatorChar = ',';
        this.txtLocation.Size = new Size(318, 23);
        this.txtLocation.TabIndex = 1;
        // 
        // lblLocation
        // 
        this.lblLocation.Anchor = AnchorStyles.Left;
        this.lblLocation.AutoSize = true;
        this.lblLocation.Location = new Point(0, 5);
        this.lblLocation.Margin = new Padding(0, 0, 3, 0);
        this.lblLocation.Name = "lblLocation";
        this.lblLocation.Size = new Size(51, 13);
        this.lblLocation.TabIndex = 0;
        this.lblLocation.Text = "&Location:";
        // 
        // lblSelectTableOrRange
        // 
        this.lblSelectTableOrRange.AutoSize = true;
        this.lblSelectTableOrRange.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.lblSelectTableOrRange.Location = new Point(3, 3);
        this.lblSelectTableOrRange.Margin = new Padding(3);
        this.lblSelectTableOrRange.Name = "lblSelectTableOrRange";
        this.lblSelectTableOrRange.Size = new Size(382, 13);
        this.lblSelectTableOrRange.TabIndex = 0;
        this.lblSelectTableOrRange.Text = "Select a table or range";
        // 
        // tblSelectSource
        // 
        this.tblSelectSource.Dock = DockStyle.Top;
        this.tblSelectSource.AutoSize = true;
        this.tblSelectSource.BackColor = SystemColors.Control;
        this.tblSelectSource.ColumnCount = 2;
        this.tblSelectSource.ColumnStyles.Add(new ColumnStyle());
        this.tblSelectSource.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        this.tblSelectSource.Controls.Add(this.txtTableOrRange, 1, 0);
        this.tblSelectSource.Controls.Add(this.lblTableOrRange, 0, 0);
        this.tblSelectSource.Margin = new Padding(12, 3, 3, 3);
        this.tblSelectSource.Name = "tblSelectSource";
        this.tblSelectSource.RowCount = 1;
        this.tblSelectSource.RowStyles.Add(new RowStyle());
        this.tblSelectSource.TabIndex = 1;
        // 
        // txtTableOrRange
        // 
        this.txtTableOrRange.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.txtTableOrRange.AutoExcludeSheetName = true;
        this.txtTableOrRange.AutoIncludeEqualSign = true;
        this.txtTableOrRange.AutoSize = true;
        this.txtTableOrRange.BackColor = SystemColors.Window;
        this.txtTableOrRange.BorderStyle = BorderStyle.FixedSingle;
        this.txtTableOrRange.Location = new Point(80, 0);
        this.txtTableOrRange.Margin = new Padding(3, 0, 0, 0);
        this.txtTableOrRange.Name = "txtTableOrRange";
        this.txtTableOrRange.PreferModifyRangeReference = true;
        this.txtTableOrRange.SeparatorChar = ',';
        this.txtTableOrRange.Size = new Size(295, 23);
        this.txtTableOrRange.TabIndex = 1;
        // 
        // lblTableOrRange
        // 
        this.lblTableOrRange.Anchor = AnchorStyles.Left;
        this.lblTableOrRange.AutoSize = true;
        this.lblTableOrRange.Location = new Point(0, 5);
        this.lblTableOrRange.Margin = new Padding(0, 0, 3, 0);
        this.lblTableOrRange.Name = "lblTableOrRange";
        this.lblTableOrRange.Size = new Size(74, 13);
        this.lblTableOrRange.TabIndex = 0;
        this.lblTableOrRange.Text = "&Table/Range:";
        // 
        // lblChoosePlace
        // 
        this.lblChoosePlace.AutoSize = true;
        this.lblChoosePlace.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.lblChoosePlace.Location = new Point(3, 63);
        this.lblChoosePlace.Margin = new Padding(3);
        this.lblChoosePlace.Name = "lblChoosePlace";
        this.lblChoosePlace.Size = new Size(382, 13);
        this.lblChoosePlace.TabIndex = 2;
        this.lblChoosePlace.Text = "Choose where you want the PivotTable to be placed";
        // 
        // rdoNewWorksheet
        // 
        this.rdoNewWorksheet.Anchor = AnchorStyles.Left;
        this.rdoNewWorksheet.AutoSize = true;
        this.rdoNewWorksheet.Checked = true;
        this.rdoNewWorksheet.Location = new Point(0, 0);
        this.rdoNewWorksheet.Name = "rdoNewWorksheet";
        this.rdoNewWorksheet.Margin = new Padding(12, 3, 3, 3);
        this.rdoNewWorksheet.TabIndex = 0;
        this.rdoNewWorksheet.TabStop = true;
        this.rdoNewWorksheet.Text = "&New Worksheet";
        this.rdoNewWorksheet.UseVisualStyleBackColor = true;
        // 
        // rdoExistingWorksheet
        // 
        this.rdoExistingWorksheet.Anchor = AnchorStyles.Left;
        this.rdoExistingWorksheet.AutoSize = true;
        this.rdoExistingWorksheet.Location = new Point(0, 22);
        this.rdoExistingWorksheet.Name = "rdoExistingWorksheet";
        this.rdoExistingWorksheet.Margin = new Padding(12, 3, 3, 3);
        this.rdoExistingWorksheet.TabIndex = 1;
        this.rdoExistingWorksheet.Text = "&Existing Worksheet";
        this.rdoExistingWorksheet.UseVisualStyleBackColor = true;
        // 
        // tblButtons
        // 
        this.tblButtons.ColumnCount = 3;
        this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tblButtons.Controls.Add(this.btnOK, 1, 0);
        this.tblButtons.Controls.Add(this.btnCancel, 2, 0);
        this.tblButtons.Dock = DockStyle.Bottom;
        this.tblButtons.Location = new Point(3, 3);
        this.tblButtons.Margin = new Padding(0);
        this.tblButtons.Name = "tblMain";
        this.tblButtons.RowCount = 7;
        this.tblButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
        this.tblButtons.Size = new Size(378, 30);
        this.tblButtons.TabIndex = 7;
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Location = new Point(300, 3);
        this.btnCancel.Margin = new Padding(3);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new Size(75, 24);
        this.btnCancel.AutoSize = true;
        this.btnCancel.TabIndex = 1;
        this.btnCancel.Text = "&Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        // 
        // btnOK
        // 
        this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnOK.Location = new Point(216, 3);
        this.btnOK.Margin = new Padding(3, 3, 6, 3);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new Size(75, 24);
        this.btnOK.AutoSize = true;
        this.btnOK.TabIndex = 0;
        this.btnOK.Text = "&OK";
        this.btnOK.UseVisualStyleBackColor = true;
        // 
        // lblChooseAnalyze
        // 
        this.lblChooseAnalyze.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.lblChooseAnalyze.Location = new Point(3, 164);
        this.lblChooseAnalyze.Margin = new Padding(3);
        this.lblChooseAnalyze.Name = "lblChooseAnalyze";
        this.lblChooseAnalyze.Size = new Size(382, 13);
        this.lblChooseAnalyze.TabIndex = 5;
        this.lblChooseAnalyze.Text = "Choose whether you want to analyze multiple tables";
        // 
        // chkAddToDataModel
        // 
        this.chkAddToDataModel.AutoSize = true;
        this.chkAddToDataModel.Location = new Point(13, 183);
        this.chkAddToDataModel.Name = "chkAddToDataModel";
        this.chkAddToDataModel.Size = new Size(176, 17);
        this.chkAddToDataModel.TabIndex = 6;
        this.chkAddToDataModel.Text = "Add this data to the Data &Model";
        this.chkAddToDataModel.UseVisualStyleBackColor = true;
        // 
        // PivotTableCreationForm
        // 
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new SizeF(96f, 96f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.CancelButton = this.btnCancel;
        this.Size = new Size(418, 226);
        this.MinimumSize = new Size(418, 226);
        this.Controls.Add(this.tblMain);
        this.FormBorderStyle = FormBorderStyle.Sizable;
        this.SizeGripStyle = SizeGripStyle.Show;
        this.Name = "PivotTableCreationForm";
        this.Padding = new Padding(3);
        this.Text = "PivotTable from table or range";
        this.Load += new EventHandler(this.PivotTableCreationForm_Load);
        this.tblMain.ResumeLayout(false);
        this.tblMain.PerformLayout();
        this.tblLocation.ResumeLayout(false);
        this.tblLocation.PerformLayout();
        this.tblSelectSource.ResumeLayout(false);
        this.tblSelectSource.PerformLayout();
        this.tblButtons.ResumeLayout(false);
        this.tblButtons.PerformLayout();
        this.ResumeLayout(false);
    }
}
