/*
 * Runs a dialog that collects a source (a table name or a range) and a destination for a new pivot
 * table, checks both, and then runs the creation command through the spread's undo manager. On
 * Load, ApplyResourceTexts sets the control texts, AttachEventHandlers wires the radios and
 * buttons, and InitializeValues fills the boxes from the active sheet's selection or active cell.
 * On OK, ValidateReferences parses and evaluates each reference with the calculation engine, using
 * GetReference and FocusTextBox, before PivotTableCommand.CreatePivotTable builds the command.
 * OnShown stores the preferred size in _minimumSize, and the compact-mode overrides use it
 * together with _baseHeight to shrink the form and then restore it.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Undo;
using System;
using System.Windows.Forms;

/// <summary>PivotTableCreationForm class.</summary>
internal class PivotTableCreationForm : FarPoint.Win.Spread.ModelessFormBase {


    /// <summary>Minimum size.</summary>
    private System.Drawing.Size _minimumSize;

    /// <summary>BaseHeight.</summary>
    private int _baseHeight;


    /// <summary>Container.</summary>
    private System.ComponentModel.IContainer _components;

    /// <summary>Table layout panel main.</summary>
    private System.Windows.Forms.TableLayoutPanel _tblMain;

    /// <summary>TextBox for the table or range.</summary>
    private FarPoint.Win.Spread.ModelessTextBox _txtTableOrRange;

    /// <summary>Label for the table or range.</summary>
    private UnderlinedLabel _lblSelectTableOrRange;

    /// <summary>Table layout panel for table or range.</summary>
    private System.Windows.Forms.TableLayoutPanel _tblSelectSource;

    /// <summary>Label for the choose place.</summary>
    private UnderlinedLabel _lblChoosePlace;

    /// <summary>RadioButton for a new worksheet.</summary>
    private System.Windows.Forms.RadioButton _rdoNewWorksheet;

    /// <summary>RadioButton for an existing worksheet.</summary>
    private System.Windows.Forms.RadioButton _rdoExistingWorksheet;

    /// <summary>Label for table or range.</summary>
    private System.Windows.Forms.Label _lblTableOrRange;

    /// <summary>Table layout panel for location.</summary>
    private System.Windows.Forms.TableLayoutPanel _tblLocation;

    /// <summary>TextBox for the location.</summary>
    private FarPoint.Win.Spread.ModelessTextBox _txtLocation;

    /// <summary>Label for location.</summary>
    private System.Windows.Forms.Label _lblLocation;

    /// <summary>Label for the choose analyze.</summary>
    private UnderlinedLabel _lblChooseAnalyze;

    /// <summary>Checkbox for adding to data model.</summary>
    private System.Windows.Forms.CheckBox _chkAddToDataModel;

    /// <summary>Table layout panel for button.</summary>
    private System.Windows.Forms.TableLayoutPanel _tblButtons;

    /// <summary>Button for OK.</summary>
    private System.Windows.Forms.Button _btnOK;

    /// <summary>Button for Cancel.</summary>
    private System.Windows.Forms.Button _btnCancel;


    /// <summary>Result type that cannot be used as a reference.</summary>
    private const GrapeCity.CalcEngine.ValueType InvalidResultType = (GrapeCity.CalcEngine.ValueType)1;

    /// <summary>Result type of a single range reference.</summary>
    private const GrapeCity.CalcEngine.ValueType RangeResultType = (GrapeCity.CalcEngine.ValueType)18;

    /// <summary>Result type of a single range reference (variant).</summary>
    private const GrapeCity.CalcEngine.ValueType RangeResultTypeVariant = (GrapeCity.CalcEngine.ValueType)19;

    /// <summary>Result type of a reference made of non-adjacent ranges.</summary>
    private const GrapeCity.CalcEngine.ValueType MultiAreaResultType = (GrapeCity.CalcEngine.ValueType)20;


    /// <summary>Gets a value indicating whether inline editing is allowed.</summary>
    internal override bool IsInlineEditAllowed {
        get { return false; }
    }


    /// <summary>Constructor.</summary>
    /// <param name="spread">RalraNo.</param>
    public PivotTableCreationForm(FarPoint.Win.Spread.RalraNo spread) : base(spread) {
        if (spread == null) {
            Close();
        }
        InitializeComponent();
    }


    /// <summary>Forms the load event handler method<para>(PivotTableCreationForm class)</para></summary>
    /// <param name="sender">object</param>
    /// <param name="e">EventArgs</param>
    private void OnFormLoad(object sender, EventArgs e) {
        // Handlers are attached before InitializeValues, so when InitializeValues checks the
        // Existing Worksheet radio, OnLocationOptionChanged runs and enables the location panel to
        // match.
        ApplyResourceTexts();
        AttachEventHandlers();
        InitializeValues();
    }


    /// <summary>Sets the text to the dialog components</summary>
    private void ApplyResourceTexts() {
        // Each control's text is read from the form's resources under the key "<designer
        // Name>.Text", which replaces the default texts set in InitializeComponent.
        System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(PivotTableCreationForm));
        Text = componentResourceManager.GetString("this.Text");
        _lblSelectTableOrRange.Text = componentResourceManager.GetString("lblSelectTableOrRange.Text");
        _lblTableOrRange.Text = componentResourceManager.GetString("lblTableOrRange.Text");
        _lblChoosePlace.Text = componentResourceManager.GetString("lblChoosePlace.Text");
        _rdoNewWorksheet.Text = componentResourceManager.GetString("rdoNewWorksheet.Text");
        _rdoExistingWorksheet.Text = componentResourceManager.GetString("rdoExistingWorksheet.Text");
        _lblLocation.Text = componentResourceManager.GetString("lblLocation.Text");
        _lblChooseAnalyze.Text = componentResourceManager.GetString("lblChooseAnalyze.Text");
        _chkAddToDataModel.Text = componentResourceManager.GetString("chkAddToDataModel.Text");
        _btnOK.Text = componentResourceManager.GetString("btnOK.Text");
        _btnCancel.Text = componentResourceManager.GetString("btnCancel.Text");
    }


    /// <summary>Initializes the value of the dialog</summary>
    private void InitializeValues() {
        // Both boxes are switched back from the designer value of true, and the location box is
        // also given SuppressEnabledText before it is filled.
        _txtTableOrRange.AutoExcludeSheetName = _txtLocation.AutoExcludeSheetName = false;
        _txtLocation.SuppressEnabledText = true;
        Workbook workbook = spread.Workbook;
        Worksheet activeSheet = workbook.ActiveSheet;
        Reference reference = Reference.Empty;
        var activeTable = null as ITable;
        // The source is found one of two ways: with no selection, from the active cell alone;
        // otherwise by walking the selections in order until one yields a table.
        var selectionCount = activeSheet.View.SelectionCount;
        if (selectionCount == 0) {
            activeSheet.View.GetActiveCell(out var row, out var col);
            // An active cell outside the sheet's row or column count leaves reference as Empty and
            // no table found.
            if (row >= 0 && row < activeSheet.RowCount && col >= 0 && col < activeSheet.ColumnCount) {
                reference = new Reference(row, col);
                activeTable = activeSheet.Tables.Find(row, col);
            }
        }
        else {
            for (var i = 0; i < selectionCount; ++i) {
                reference = activeSheet.View.GetSelection(i);
                // For one selection, a single table found is used at once. If several are found,
                // the first marked Active is used. If none is Active, the loop moves on, so
                // reference ends as the last selection examined.
                var tables = activeSheet.Tables.Query(reference, true);
                int count;
                if ((count = tables.Length) > 0) {
                    if (count == 1) {
                        activeTable = tables[0];
                        break;
                    }
                    for (var j = 0; j < count; ++j) {
                        if (tables[j].Active) {
                            activeTable = tables[j];
                            break;
                        }
                    }
                    if (activeTable != null) {
                        break;
                    }
                }
            }
        }
        // When the workbook structure is protected, the New Worksheet option is disabled and
        // Existing Worksheet is checked instead.
        var unprotectedStructure = !workbook.ProtectStructure;
        if (activeTable != null) {
            _txtTableOrRange.Text = activeTable.Name;
            // The assignment both sets Enabled and supplies the branch condition, so a disabled
            // New Worksheet radio is never the one left checked here.
            if (_rdoNewWorksheet.Enabled = unprotectedStructure) {
                _rdoNewWorksheet.Checked = true;
            }
            else {
                _rdoExistingWorksheet.Checked = true;
            }
        }
        else {
            // A lone cell grows to its block of neighbouring non-empty cells, but only when
            // IsPivotTableAvailable returns false for that block; otherwise the single cell stays.
            if (reference.IsOneCell()) {
                activeSheet.RefineAccessibleRangeReference(ref reference);
                var range = activeSheet.SelectNeighborNonEmptyCells(reference.Row, reference.Column, false);
                if (!PivotTableHelper.IsPivotTableAvailable(activeSheet, range.Row, range.Column, range.Row2, range.Column2)) {
                    reference = range;
                }
            }
            // A negative start index is widened to span from 0 to the sheet's count. The column
            // widening is written back into reference, while the row widening changes only the
            // locals used below.
            var row1 = reference.Row;
            var row2 = reference.Row2;
            var col1 = reference.Column;
            var col2 = reference.Column2;
            if (row1 < 0) {
                row1 = 0;
                row2 = activeSheet.RowCount;
            }
            if (reference.Column < 0) {
                reference.Column = col1 = 0;
                reference.Column2 = col2 = activeSheet.ColumnCount;
            }
            var isFirstCellSelect = false;
            IRange activeCell = activeSheet.ActiveCell;
            var activeRow = activeCell.Row;
            var activeCol = activeCell.Column;
            // When the active cell holds data, the right edge of the source is set by
            // PreviousNonEmptyColumnInRow on the first row, searching from one column past col2.
            if (!activeSheet.IsEmpty(activeRow, activeCol)) {
                reference.Column2 = activeSheet.PreviousNonEmptyColumnInRow(row1, col2 + 1, false, false);
            }
            else {
                // When the active cell is empty but the cells at activeCol + 1 in rows activeRow
                // to activeRow + 1 hold data, and a new sheet is allowed, the method returns early
                // with New Worksheet checked and both boxes left as they are.
                if (!activeSheet.IsEmpty(activeRow, activeCol + 1, activeRow + 1, activeCol + 1)) {
                    if (_rdoNewWorksheet.Enabled = unprotectedStructure) {
                        _rdoNewWorksheet.Checked = true;
                        return;
                    }
                }

                // In every other empty-active-cell case, the reference text is treated as a
                // destination and goes into the Location box below.
                isFirstCellSelect = true;
            }
            string text;
            // The text follows the engine's current reference style, A1 or R1C1. A single cell is
            // written as a cell reference and a larger area as a range reference; for example,
            // rows 0 to 4 and columns 0 to 1 form a range covering A1 to B5.
            if (reference.IsOneCell()) {
                var cellReference = new CellReference(reference.Row, reference.Column);
                text = activeSheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1 ? GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(cellReference, activeSheet, null) : GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(cellReference, activeSheet, null);
            }
            else {
                var rangeReference = new GrapeCity.CalcEngine.RangeReference(reference.Row, reference.Column, reference.Row2, reference.Column2);
                text = activeSheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1 ? GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(rangeReference, activeSheet, null) : GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(rangeReference, activeSheet, null);
            }
            var selections = spread.ActiveSheet.GetSelections();
            // For the destination case, Existing Worksheet is checked and the Location box is
            // filled, leaving the source box untouched; otherwise the text becomes the source.
            if (isFirstCellSelect) {
                _rdoExistingWorksheet.Checked = true;
                _txtLocation.Text = text;
            }
            else {
                _txtTableOrRange.Text = text;
                if (_rdoNewWorksheet.Enabled = unprotectedStructure) {
                    _rdoNewWorksheet.Checked = true;
                }
                else {
                    _rdoExistingWorksheet.Checked = true;
                }
            }
        }
    }


    /// <summary>
    /// Returns a table reference that is the part of the specified row/column.</summary>
    /// <param name="worksheet">The worksheet to get the reference.</param>
    /// <param name="table">The target table.</param>
    /// <param name="rowOfTable">The row index of the target table. The range includes the row.</param>
    /// <param name="columnOfTable">The column index of the target table. The range includes the column.</param>
    /// <param name="tableSpecifiers">The part of the table to get the reference.</param>
    /// <param name="row">The target row.</param>
    /// <param name="column">The target column.</param>
    /// <param name="isAbsoluteReference"><see langword="true"/> when returning an absolute reference; otherwise, <see langword="false"/>.</param>
    /// <returns>The formula that represents the target table part.</returns>
    internal override string BuildStructuredReference(Worksheet worksheet, GrapeCity.Spreadsheet.Win.SpreadTable table, int rowOfTable, int columnOfTable, GrapeCity.CalcEngine.StructuredItemSpecifiers tableSpecifiers, int row, int column, bool isAbsoluteReference) {
        // A formula is built only when no specifier is given or when the specifiers include
        // Headers; every other combination returns null.
        if (tableSpecifiers == GrapeCity.CalcEngine.StructuredItemSpecifiers.None || (tableSpecifiers & GrapeCity.CalcEngine.StructuredItemSpecifiers.Headers) != 0) {
            var engine = ((WorkbookBase)GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet((Table)table).Workbook).FormulaEngine;
            var isRequiredFullSyntax = GrapeCity.Spreadsheet.Win.FormulaEngineExtension.GetIsRequiredFullSyntax(engine);
            // The table's formula engine is switched to full syntax only for the CreateFormula
            // call, and its previous setting is written back afterwards, so other users of that
            // engine see the setting unchanged.
            GrapeCity.Spreadsheet.Win.FormulaEngineExtension.SetIsRequiredFullSyntax(engine, true);
            var formula = ((Table)table).CreateFormula(worksheet, rowOfTable, columnOfTable, 0, row, column, isAbsoluteReference);
            GrapeCity.Spreadsheet.Win.FormulaEngineExtension.SetIsRequiredFullSyntax(engine, isRequiredFullSyntax);
            return formula;
        }
        return null;
    }


    /// <summary>Forms the event handler method<para>(PivotTableCreationForm class)</para></summary>
    private void AttachEventHandlers() {
        // Both radios share one handler, because checking either one also unchecks the other and
        // raises CheckedChanged on both.
        _rdoNewWorksheet.CheckedChanged += new System.EventHandler(OnLocationOptionChanged);
        _rdoExistingWorksheet.CheckedChanged += new System.EventHandler(OnLocationOptionChanged);
        Button btnOk = _btnOK;
        btnOk.Click += new System.EventHandler(OnOkClick);
        _btnCancel.Click += new System.EventHandler(OnCancelClick);
    }


    /// <summary>Forms the event handler method<para>(PivotTableCreationForm class)</para></summary>
    /// <param name="sender">object</param>
    /// <param name="e">EventArgs</param>
    private void OnLocationOptionChanged(object sender, EventArgs e) {
        // The location panel is enabled exactly when Existing Worksheet is checked, and only then
        // does the location box get focus with its text selected.
        if (_tblLocation.Enabled = _rdoExistingWorksheet.Checked) {
            FocusTextBox(_txtLocation, true);
        }
    }


    /// <summary>Reduces the height overriding the base method</summary>
    internal override void EnterCompactMode() {
        // The full height is saved before the base shrinks the form. The minimum and maximum
        // heights are then pinned to the compact height, so only the width can change, and the
        // minimum width stays the one recorded in OnShown.
        _baseHeight = Height;
        base.EnterCompactMode();
        ActiveTextBox.Focus();
        MinimumSize = new System.Drawing.Size(_minimumSize.Width, Height);
        MaximumSize = new System.Drawing.Size(int.MaxValue, Height);
    }


    /// <summary>Restores the height overriding the base method</summary>
    internal override void ExitCompactMode() {
        // The width chosen while compact is kept, the height returns to the value saved on entry,
        // and the size limits go back to the shown minimum with no maximum.
        var width = Width;
        base.ExitCompactMode();
        ActiveTextBox.Focus();
        MinimumSize = _minimumSize;
        MaximumSize = new System.Drawing.Size(int.MaxValue, int.MaxValue);
        Size = new System.Drawing.Size(width, _baseHeight);
    }


    /// <summary>Handler method when the dialog is displayed</summary>
    /// <param name="e">EventArgs</param>
    protected override void OnShown(EventArgs e) {
        // The chained assignment makes the preferred size the current size, the form's minimum,
        // and the stored minimum that the compact-mode overrides reuse.
        _minimumSize = Size = MinimumSize = PreferredSize;
        FarPoint.Win.Spread.FormulaTextBox textBox = _txtTableOrRange.TextBox;
        textBox.Focus();
        textBox.Select(0, textBox.TextLength);
        base.OnShown(e);
    }


    /// <summary>Forms the execute method<para>(PivotTableCreationForm class)</para></summary>
    /// <param name="sender">object</param>
    /// <param name="e">EventArgs</param>
    private void OnOkClick(object sender, EventArgs e) {
        // The source text is trimmed, and location starts as null. ValidateReferences may rewrite
        // both, and location stays null unless Existing Worksheet is checked.
        var strA = _txtTableOrRange.Text.Trim();
        var location = null as string;
        if (!ValidateReferences(ref strA, ref location)) {
            return;
        }
        var workbook = spread.AsWorkbook();
        var worksheet = (Worksheet)workbook.ActiveSheet;
        // The command is created before the dialog closes. A null command executes nothing, yet
        // the dialog still ends with OK.
        var command = PivotTableCommand.CreatePivotTable(workbook, strA, location);
        Close();
        DialogResult = DialogResult.OK;
        if (command != null) {
            // Running the command through UndoManager.Execute, rather than applying it directly,
            // records the pivot-table creation on the spread's undo stack.
            spread.UndoManager.Execute(command);
        }
    }


    /// <summary>
    /// Checks the reference.
    /// </summary>
    /// <param name="source">The target source reference.</param>
    /// <param name="location">The destination location reference.</param>
    /// <returns><see langword="true"/> if the reference is valid; otherwise, <see langword="false"/>.</returns>
    private bool ValidateReferences(ref string source, ref string location) {
        // Checks run in a fixed order: the source, then the location when Existing Worksheet is
        // checked, then CanCreatePivotCacheSource. Each failure shows a message, focuses the
        // offending box and returns false. errorMessage starts as the generic source message and
        // is replaced by a more specific one where one applies.
        var isValid = true;
        GrapeCity.CalcEngine.Expression expression3 = null;
        var workbook = (Workbook)spread.AsWorkbook();
        var target = (Worksheet)workbook.ActiveSheet;
        var flag2 = target.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(PivotTableCreationForm));
        var errorMessage = resources.GetString("SourceReferenceNotValid.Text");
        if (string.IsNullOrEmpty(source)) {
            isValid = false;
        }
        else {
            // The boxes may add a leading '=', so it is stripped before the text is looked up or
            // parsed.
            if (source[0] == '=') {
                source = source.Substring(1);
            }
            // Text that names a table on the active sheet is accepted as is. Anything else is
            // parsed at cell 0,0 in the current reference style and then evaluated to learn what
            // kind of reference it is.
            var table2 = target.Tables[source];
            if (table2 == null) {
                expression3 = target.ParseFormula(source, 0, 0, flag2, true);
                if (expression3 == null) {
                    isValid = false;
                }
                else {
                    target.Evaluate(0, 0, expression3, out var result2, true);
                    // Invalid and multi-area results are rejected. A single range goes on to the
                    // row-count check and the table match below.
                    switch (result2.ValueType) {
                        case InvalidResultType:
                        case MultiAreaResultType:
                            isValid = false;
                            break;
                        case RangeResultType:
                        case RangeResultTypeVariant:
                            var reference = GetReference(result2);
                            // A range must span at least two rows; for example, A1:D1 has RowCount
                            // 1 and gets the two-rows message.
                            if (reference.RowCount == 1) {
                                errorMessage = resources.GetString("SourceReferenceRequire2Rows.Text");
                                isValid = false;
                            }
                            else {
                                var referenceSource = (Worksheet)result2.GetReferenceSource(null);
                                referenceSource.RefineAccessibleRangeReference(ref reference);
                                ITable[] items;
                                // When the range lies on exactly one table and matches that
                                // table's left, right and bottom edges, the source becomes the
                                // table's name. The top may be the table's first row or its first
                                // data-body row; for example, for a table with headers in row 2
                                // and data in rows 3 to 10, a range covering rows 3 to 10 is
                                // turned into the name.
                                var tables = referenceSource.Tables.Query(reference, true);
                                var count = (items = tables).Length;
                                if (count == 1) {
                                    var table = items[0];
                                    var range = table.Range;
                                    var containRow = range.Row;
                                    var containCol = range.Column;
                                    var containRow2 = range.Row2;
                                    var containCol2 = range.Column2;
                                    if (reference.Column == containCol && reference.Row2 == containRow2 && reference.Column2 == containCol2 && (reference.Row == containRow || reference.Row == table.DataBodyRange.Row)) {
                                        source = table.Name;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
        if (!isValid) {
            MessageBox.Show(Owner, errorMessage, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            FocusTextBox(_txtTableOrRange);
            return false;
        }
        // Outside A1 style, the source text is regenerated from the parsed expression whenever one
        // exists; a table name accepted by the direct lookup has no expression and is kept.
        if (!flag2 && expression3 != null) {
            source = target.UnparseFormula(expression3, 0, 0, true);
        }
        // The source expression is cleared so that the R1C1 regeneration of the location below
        // cannot reuse it when the location is not parsed.
        expression3 = null;
        if (_rdoExistingWorksheet.Checked) {
            errorMessage = resources.GetString("DestinationReferenceNotValid.Text");
            location = _txtLocation.Text.Trim();
            bool flag8 = false;
            // The location goes through the same strip, parse and evaluate steps as the source;
            // the destination sheet is the one that the evaluated reference points to.
            if (string.IsNullOrEmpty(location)) {
                isValid = false;
            }
            else {
                if (location[0] == '=') {
                    location = location.Substring(1);
                }
                expression3 = target.ParseFormula(location, 0, 0, flag2, true);
                if (expression3 == null) {
                    isValid = false;
                }
                else {
                    target.Evaluate(0, 0, expression3, out var result3, true);
                    Worksheet destinationSheet = (Worksheet)result3.GetReferenceSource( null);
                    switch (result3.ValueType) {
                        case InvalidResultType:
                            isValid = false;
                            break;
                        case MultiAreaResultType:
                            errorMessage = resources.GetString("DestinationReferenceNonAdjacentCells.Text");
                            isValid = false;
                            break;
                        case RangeResultType:
                        case RangeResultTypeVariant:
                            var reference = GetReference(result3);
                            destinationSheet.RefineAccessibleRangeReference(ref reference);
                            var destinationRow = reference.Row;
                            var destinationColumn = reference.Column;
                            // The check covers an 18-row by 3-column block starting at the
                            // destination's top-left cell; for example, row 5 and column 2 give
                            // rows 5 to 22 and columns 2 to 4. The block must fit inside the sheet
                            // for validation to go on.
                            var checkRow2 = destinationRow + 18 - 1;
                            var checkColumn2 = destinationColumn + 3 - 1;
                            if (checkRow2 >= destinationSheet.RowCount || checkColumn2 >= destinationSheet.ColumnCount) {
                                return false;
                            }
                            // A table inside the block is reported by sheet and table name, and
                            // flag8 makes the dialog close after that message. Otherwise, data in
                            // the block brings up a Yes/No prompt: No closes the dialog and
                            // returns false, while Yes lets validation continue.
                            var existTables = destinationSheet.Tables.Query(new Reference(destinationRow, destinationColumn, checkRow2, checkColumn2), true);
                            if (existTables.Length != 0) {
                                errorMessage = string.Format(resources.GetString("DestinationReferenceExistTable.Text"), destinationSheet.Name, existTables[0].Name);
                                isValid = false;
                                flag8 = true;
                            }
                            else if (!destinationSheet.IsEmpty(destinationRow, destinationColumn, checkRow2, checkColumn2)) {
                                errorMessage = string.Format(resources.GetString("DestinationReferenceOverwriteExistedData.Text"), destinationSheet.Name);
                                if (MessageBox.Show(Owner, errorMessage, spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No) {
                                    Close();
                                    return false;
                                }
                            }
                            break;
                    }
                }
            }
            if (!isValid) {
                MessageBox.Show(Owner, errorMessage, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                FocusTextBox(_txtLocation);
                if (flag8) {
                    Close();
                }
                return false;
            }
            // As with the source, outside A1 style the location text is rebuilt from its parsed
            // expression.
            if(!flag2 && expression3 != null) {
                location = target.UnparseFormula(expression3, 0, 0, true);
            }
        }
        string str3 = null;
        // A final check on the resolved source text: on failure, CanCreatePivotCacheSource
        // supplies the message text in str3.
        if (!PivotTableHelper.CanCreatePivotCacheSource(workbook, source, ref str3)) {
            MessageBox.Show(Owner, str3, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            FocusTextBox(_txtTableOrRange);
            return false;
        }
        return true;
    }


    /// <summary>Gets the reference from the specified result.</summary>
    /// <param name="result">The formula result.</param>
    /// <returns>The reference.</returns>
    private Reference GetReference(GrapeCity.CalcEngine.IValue result) {
        // The evaluated range's top-left and bottom-right corners become a Reference, which is
        // refined against the active sheet; the callers refine it again against the sheet the
        // reference actually points to.
        var rangeReference = result.GetReference(null, 0);
        var topLeft = rangeReference.TopLeft;
        var bottomRight = rangeReference.BottomRight;
        var reference = new Reference(topLeft.Row, topLeft.Column, bottomRight.Row, bottomRight.Column);
        spread.Workbook.ActiveSheet.RefineAccessibleRangeReference(ref reference);
        return reference;
    }


    /// <summary>Sets the focus to the FormulaTextBox.</summary>
    /// <param name="textBox">The target textbox.</param>
    /// <param name="selectAll"><see langword="true"/> to select all texts in the FormulaTextBox; otherwise, <see langword="false"/>.</param>
    private void FocusTextBox(FarPoint.Win.Spread.ModelessTextBox textBox, bool selectAll = true) {
        // Focus goes to the inner FormulaTextBox rather than its wrapper, and all of its text is
        // selected unless selectAll is false.
        FarPoint.Win.Spread.FormulaTextBox target = textBox.TextBox;
        target.Focus();
        if (selectAll) {
            target.Select(0, target.TextLength);
        }
    }


    /// <summary>Forms the close event handler method<para>(PivotTableCreationForm class)</para></summary>
    /// <param name="sender">object</param>
    /// <param name="e">EventArgs</param>
    private void OnCancelClick(object sender, EventArgs e) {
        // The designer also gives this button DialogResult.Cancel, and the form uses it as
        // CancelButton, so Escape reaches this handler as well.
        Close();
        DialogResult = DialogResult.Cancel;
    }


    /// <summary>Clears the resource</summary>
    /// <param name="disposing">true to discard managed and unmanaged resources; otherwise, false</param>
    protected override void Dispose(bool disposing) {
        // Only the component container is disposed here; the controls are left to base.Dispose.
        if (disposing && _components != null) {
            _components.Dispose();
        }
        base.Dispose(disposing);
    }


    /// <summary>Initializes the dialog component</summary>
    private void InitializeComponent() {
        _tblMain = new System.Windows.Forms.TableLayoutPanel();
        _tblLocation = new System.Windows.Forms.TableLayoutPanel();
        _txtLocation = new FarPoint.Win.Spread.ModelessTextBox();
        _lblLocation = new System.Windows.Forms.Label();
        _lblSelectTableOrRange = new UnderlinedLabel();
        _tblSelectSource = new System.Windows.Forms.TableLayoutPanel();
        _txtTableOrRange = new FarPoint.Win.Spread.ModelessTextBox();
        _lblTableOrRange = new System.Windows.Forms.Label();
        _lblChoosePlace = new UnderlinedLabel();
        _rdoNewWorksheet = new System.Windows.Forms.RadioButton();
        _rdoExistingWorksheet = new System.Windows.Forms.RadioButton();
        _tblButtons = new System.Windows.Forms.TableLayoutPanel();
        _btnCancel = new System.Windows.Forms.Button();
        _btnOK = new System.Windows.Forms.Button();
        _lblChooseAnalyze = new UnderlinedLabel();
        _chkAddToDataModel = new System.Windows.Forms.CheckBox();
        _tblMain.SuspendLayout();
        _tblLocation.SuspendLayout();
        _tblSelectSource.SuspendLayout();
        _tblButtons.SuspendLayout();
        SuspendLayout();
        _tblMain.ColumnCount = 1;
        _tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        _tblMain.Controls.Add(_lblSelectTableOrRange, 0, 0);
        _tblMain.Controls.Add(_tblSelectSource, 0, 1);
        _tblMain.Controls.Add(_lblChoosePlace, 0, 2);
        _tblMain.Controls.Add(_rdoNewWorksheet, 0, 3);
        _tblMain.Controls.Add(_rdoExistingWorksheet, 0, 4);
        _tblMain.Controls.Add(_tblLocation, 0, 5);
        _tblMain.Controls.Add(_tblButtons, 0, 6);
        _tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        _tblMain.Margin = new System.Windows.Forms.Padding(3);
        _tblMain.Name = "tblMain";
        _tblMain.RowCount = 7;
        _tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblMain.AutoSize = true;
        _tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        _tblMain.TabIndex = 0;
        _tblLocation.AutoSize = true;
        _tblLocation.BackColor = System.Drawing.SystemColors.Control;
        _tblLocation.ColumnCount = 2;
        _tblLocation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        _tblLocation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        _tblLocation.Controls.Add(_txtLocation, 1, 0);
        _tblLocation.Controls.Add(_lblLocation, 0, 0);
        _tblLocation.Enabled = false;
        _tblLocation.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        _tblLocation.Name = "tblLocation";
        _tblLocation.RowCount = 1;
        _tblLocation.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblLocation.TabIndex = 4;
        _tblLocation.Dock = System.Windows.Forms.DockStyle.Top;
        _txtLocation.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        _txtLocation.AutoExcludeSheetName = true;
        _txtLocation.AutoIncludeEqualSign = true;
        _txtLocation.AutoSize = true;
        _txtLocation.BackColor = System.Drawing.SystemColors.Window;
        _txtLocation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        _txtLocation.Location = new System.Drawing.Point(57, 0);
        _txtLocation.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
        _txtLocation.Name = "txtLocation";
        _txtLocation.PreferModifyRangeReference = true;
        _txtLocation.SeparatorChar = ',';
        _txtLocation.Size = new System.Drawing.Size(318, 23);
        _txtLocation.TabIndex = 1;
        _lblLocation.Anchor = System.Windows.Forms.AnchorStyles.Left;
        _lblLocation.AutoSize = true;
        _lblLocation.Location = new System.Drawing.Point(0, 5);
        _lblLocation.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
        _lblLocation.Name = "lblLocation";
        _lblLocation.Size = new System.Drawing.Size(51, 13);
        _lblLocation.TabIndex = 0;
        _lblLocation.Text = "&Location:";
        _lblSelectTableOrRange.AutoSize = true;
        _lblSelectTableOrRange.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        _lblSelectTableOrRange.Location = new System.Drawing.Point(3, 3);
        _lblSelectTableOrRange.Margin = new System.Windows.Forms.Padding(3);
        _lblSelectTableOrRange.Name = "lblSelectTableOrRange";
        _lblSelectTableOrRange.Size = new System.Drawing.Size(382, 13);
        _lblSelectTableOrRange.TabIndex = 0;
        _lblSelectTableOrRange.Text = "Select a table or range";
        _tblSelectSource.Dock = System.Windows.Forms.DockStyle.Top;
        _tblSelectSource.AutoSize = true;
        _tblSelectSource.BackColor = System.Drawing.SystemColors.Control;
        _tblSelectSource.ColumnCount = 2;
        _tblSelectSource.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        _tblSelectSource.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        _tblSelectSource.Controls.Add(_txtTableOrRange, 1, 0);
        _tblSelectSource.Controls.Add(_lblTableOrRange, 0, 0);
        _tblSelectSource.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        _tblSelectSource.Name = "tblSelectSource";
        _tblSelectSource.RowCount = 1;
        _tblSelectSource.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblSelectSource.TabIndex = 1;
        _txtTableOrRange.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        _txtTableOrRange.AutoExcludeSheetName = true;
        _txtTableOrRange.AutoIncludeEqualSign = true;
        _txtTableOrRange.AutoSize = true;
        _txtTableOrRange.BackColor = System.Drawing.SystemColors.Window;
        _txtTableOrRange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        _txtTableOrRange.Location = new System.Drawing.Point(80, 0);
        _txtTableOrRange.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
        _txtTableOrRange.Name = "txtTableOrRange";
        _txtTableOrRange.PreferModifyRangeReference = true;
        _txtTableOrRange.SeparatorChar = ',';
        _txtTableOrRange.Size = new System.Drawing.Size(295, 23);
        _txtTableOrRange.TabIndex = 1;
        _lblTableOrRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
        _lblTableOrRange.AutoSize = true;
        _lblTableOrRange.Location = new System.Drawing.Point(0, 5);
        _lblTableOrRange.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
        _lblTableOrRange.Name = "lblTableOrRange";
        _lblTableOrRange.Size = new System.Drawing.Size(74, 13);
        _lblTableOrRange.TabIndex = 0;
        _lblTableOrRange.Text = "&Table/Range:";
        _lblChoosePlace.AutoSize = true;
        _lblChoosePlace.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        _lblChoosePlace.Location = new System.Drawing.Point(3, 63);
        _lblChoosePlace.Margin = new System.Windows.Forms.Padding(3);
        _lblChoosePlace.Name = "lblChoosePlace";
        _lblChoosePlace.Size = new System.Drawing.Size(382, 13);
        _lblChoosePlace.TabIndex = 2;
        _lblChoosePlace.Text = "Choose where you want the PivotTable to be placed";
        _rdoNewWorksheet.Anchor = System.Windows.Forms.AnchorStyles.Left;
        _rdoNewWorksheet.AutoSize = true;
        _rdoNewWorksheet.Checked = true;
        _rdoNewWorksheet.Location = new System.Drawing.Point(0, 0);
        _rdoNewWorksheet.Name = "rdoNewWorksheet";
        _rdoNewWorksheet.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        _rdoNewWorksheet.TabIndex = 0;
        _rdoNewWorksheet.TabStop = true;
        _rdoNewWorksheet.Text = "&New Worksheet";
        _rdoNewWorksheet.UseVisualStyleBackColor = true;
        _rdoExistingWorksheet.Anchor = System.Windows.Forms.AnchorStyles.Left;
        _rdoExistingWorksheet.AutoSize = true;
        _rdoExistingWorksheet.Location = new System.Drawing.Point(0, 22);
        _rdoExistingWorksheet.Name = "rdoExistingWorksheet";
        _rdoExistingWorksheet.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        _rdoExistingWorksheet.TabIndex = 1;
        _rdoExistingWorksheet.Text = "&Existing Worksheet";
        _rdoExistingWorksheet.UseVisualStyleBackColor = true;
        _tblButtons.ColumnCount = 3;
        _tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        _tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        _tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        _tblButtons.Controls.Add(_btnOK, 1, 0);
        _tblButtons.Controls.Add(_btnCancel, 2, 0);
        _tblButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
        _tblButtons.Location = new System.Drawing.Point(3, 3);
        _tblButtons.Margin = new System.Windows.Forms.Padding(0);
        _tblButtons.Name = "tblMain";
        _tblButtons.RowCount = 7;
        _tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30f));
        _tblButtons.Size = new System.Drawing.Size(378, 30);
        _tblButtons.TabIndex = 7;
        _btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        _btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        _btnCancel.Location = new System.Drawing.Point(300, 3);
        _btnCancel.Margin = new System.Windows.Forms.Padding(3);
        _btnCancel.Name = "btnCancel";
        _btnCancel.Size = new System.Drawing.Size(75, 24);
        _btnCancel.AutoSize = true;
        _btnCancel.TabIndex = 1;
        _btnCancel.Text = "&Cancel";
        _btnCancel.UseVisualStyleBackColor = true;
        _btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        _btnOK.Location = new System.Drawing.Point(216, 3);
        _btnOK.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
        _btnOK.Name = "btnOK";
        _btnOK.Size = new System.Drawing.Size(75, 24);
        _btnOK.AutoSize = true;
        _btnOK.TabIndex = 0;
        _btnOK.Text = "&OK";
        _btnOK.UseVisualStyleBackColor = true;
        _lblChooseAnalyze.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        _lblChooseAnalyze.Location = new System.Drawing.Point(3, 164);
        _lblChooseAnalyze.Margin = new System.Windows.Forms.Padding(3);
        _lblChooseAnalyze.Name = "lblChooseAnalyze";
        _lblChooseAnalyze.Size = new System.Drawing.Size(382, 13);
        _lblChooseAnalyze.TabIndex = 5;
        _lblChooseAnalyze.Text = "Choose whether you want to analyze multiple tables";
        _chkAddToDataModel.AutoSize = true;
        _chkAddToDataModel.Location = new System.Drawing.Point(13, 183);
        _chkAddToDataModel.Name = "chkAddToDataModel";
        _chkAddToDataModel.Size = new System.Drawing.Size(176, 17);
        _chkAddToDataModel.TabIndex = 6;
        _chkAddToDataModel.Text = "Add this data to the Data &Model";
        _chkAddToDataModel.UseVisualStyleBackColor = true;
        AcceptButton = _btnOK;
        AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        CancelButton = _btnCancel;
        Size = new System.Drawing.Size(418, 226);
        MinimumSize = new System.Drawing.Size(418, 226);
        Controls.Add(_tblMain);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
        SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        Name = "PivotTableCreationForm";
        Padding = new System.Windows.Forms.Padding(3);
        Text = "PivotTable from table or range";
        Load += new System.EventHandler(OnFormLoad);
        _tblMain.ResumeLayout(false);
        _tblMain.PerformLayout();
        _tblLocation.ResumeLayout(false);
        _tblLocation.PerformLayout();
        _tblSelectSource.ResumeLayout(false);
        _tblSelectSource.PerformLayout();
        _tblButtons.ResumeLayout(false);
        _tblButtons.PerformLayout();
        ResumeLayout(false);
    }
}
