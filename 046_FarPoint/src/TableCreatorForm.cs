/*
 * Turns a cell range, typed as a reference, into a table on a sheet. The constructor fills the
 * reference box from the first selection or the active cell, grows a single cell to its block of
 * non-empty neighbours, and guesses whether there is a header. On OK the text is parsed into one
 * range, which is refused if it touches an existing table. Without headers, the static CanShift
 * tests must first confirm that the data, spans and tables below can move down one row. The table
 * is created through the undo manager when undo is allowed, and added directly otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.CalcEngine;

using FarPoint.Win.Spread;
using Spread = FarPoint.Win.Spread;
using Model = FarPoint.Win.Spread.Model;
using CalcEngine = FarPoint.CalcEngine;

internal class TableCreatorForm : ModelessFormBase
{
    /// <summary>
    /// Null means the workbook's default table style is filled in when OK is pressed.
    /// </summary>
    private string tableStyleName;
    /// <summary>
    /// Used only by the TableActionsCommand path, which is taken when styles are flattened.
    /// </summary>
    private bool isReadOnly;
    private IContainer components;
    private FarPoint.Win.Spread.ModelessTextBox textBox1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.CheckBox checkBoxHeader;
    private System.Windows.Forms.Button buttonOk;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    /// <summary>
    /// Both optional arguments may stay null or false; the style is resolved later, in
    /// buttonOk_Click.
    /// </summary>
    public TableCreatorForm(RalraNo spread, string style = null, bool readOnly = false)
        : base(spread)
    {
        if (spread == null)
            Close();
        tableStyleName = style;
        isReadOnly = readOnly;
        useStartSheetReferenceStyle = true;
        this.verticalAnchor = VerticalPosition.Center;
        this.horizontalAnchor = HorizontalPosition.Center;
        // Controls must exist before m_SettingResource sets their texts and before the code below
        // writes to textBox1 and HasHeaders.
        m_InitializeComponent();
        m_SettingResource();
        Worksheet sheet = spread.Workbook.ActiveSheet;
        int selectionCount = sheet.View.SelectionCount;
        Reference range = Reference.Empty;
        // With no selection the active cell is used, but only if it lies inside the sheet;
        // otherwise range stays Reference.Empty.
        if (selectionCount == 0)
        {
            int row, column;
            sheet.View.GetActiveCell(out row, out column);
            if (row >= 0 && row < sheet.RowCount && column >= 0 && column < sheet.ColumnCount)
            {
                range = new GrapeCity.Spreadsheet.Reference(row, column);
            }
        }
        else
        {
            // Only the first selection area is used when there are several.
            range = sheet.View.GetSelection(0);
        }
        // The range is adjusted in place before the one-cell test, so that test sees the refined
        // range.
        sheet.RefineAccessibleRangeReference(ref range);
        // A single cell grows to the surrounding block of non-empty cells, so a click inside a
        // data block proposes the whole block.
        if (range.IsOneCell())
            range = sheet.SelectNeighborNonEmptyCells(range.Row, range.Column, false);
        // The header guess only sets the check box's starting state, and the user can still change
        // it.
        HasHeaders = sheet.HasHeaders(range.Row, range.Column, range.Row2, range.Column2);
        // The text follows the calculation engine's current reference style, so GetExpression can
        // later parse it back in the same notation.
        textBox1.Text = sheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1 ? FormulaEngine.UnparseA1Reference(range) : FormulaEngine.UnparseR1C1Reference(range);
        textBox1.AutoExcludeSheetName = true;
    }

    /// <summary>
    /// Has no backing field, so the check box is the only place where this state is kept.
    /// </summary>
    bool HasHeaders
    {
        get
        {
            return checkBoxHeader.Checked;
        }
        set
        {
            checkBoxHeader.Checked = value;
        }
    }

    /// <summary>
    /// These strings replace the designer's default texts.
    /// </summary>
    private void m_SettingResource()
    {
        ResourceManager resource = null;
        resource = SpreadResources.TableCreatorResources;
        this.label1.Text = resource.GetString("label1_Text");
        this.checkBoxHeader.Text = resource.GetString("checkBoxHeader_Text");
        this.buttonOk.Text = resource.GetString("buttonOk_Text");
        this.buttonCancel.Text = resource.GetString("buttonCancel_Text");
        this.Text = resource.GetString("Text");
    }

    /// <summary>
    /// Called after the form is loaded.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // Runs on load instead of in the constructor, so it uses the text box height the form has
        // at that point.
        AdjustLayout();
    }

    private void AdjustLayout()
    {
        int textboxHaight = this.textBox1.Height;

        // The first row takes the text box's height, and the other rows keep their absolute
        // heights from the designer.
        this.tableLayoutPanel1.RowStyles[0].Height = textboxHaight;
        int sumHeight = 0;
        for (int i = 0, n = tableLayoutPanel1.RowStyles.Count; i < n; i++)
            sumHeight += (int)tableLayoutPanel1.RowStyles[i].Height;

        // Example: a text box height of 23 gives 23+29+29+24 = 105, and adding 6+6 of padding
        // gives a client height of 117.
        this.ClientSize = new Size(this.ClientSize.Width,
            sumHeight + this.Padding.Top + this.Padding.Bottom);
        // The panel fills the width between the paddings, for example 320-6-6 = 308.
        this.tableLayoutPanel1.Width = this.ClientSize.Width - this.Padding.Left - this.Padding.Right;
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        //If change the Compact mode, the ModelessTextBox cannot handle the keyboard focus.
        //Therefore, it is necessary to handle the keyboard focus here.
        if (e.PropertyName == "CompactMode")
            ActiveTextBox.Focus();

        base.OnPropertyChanged(e);
    }

    protected override void OnShown(EventArgs e)
    {
        // int.MinValue in both coordinates means no location was stored, so the centered anchor
        // position is kept.
        if (defaultLocation.X != int.MinValue && defaultLocation.Y != int.MinValue)
            this.Location = defaultLocation;

        base.OnShown(e);
        //Fix a Bugs 18325
        if (spread != null)
        {
            // Focus is set after base.OnShown so that the reference box ends up with keyboard
            // focus.
            ActiveControl = this.textBox1;
            this.textBox1.Focus();
        }
    }

    /// <summary>
    /// Returns whether cr overlaps the data range of any table on av, and reports through the refs
    /// how many tables it overlaps and whether it starts on a row where an overlapping table with a
    /// visible header begins. If the only table overlapped is tb itself (matched by name), the
    /// result is false. For example, overlapping just tb gives a count of 1 and false, while
    /// overlapping tb and another table gives a count of 2 and true. A null av returns false and
    /// leaves both refs unchanged.
    /// </summary>
    internal static bool IntersectsTable(Spread.SheetView av, Spread.TableView tb, Model.CellRange cr, ref int tableCount, ref bool hasHeader)
    {
        if (av == null)
            return false;

        // Both refs are reset here, so values the caller passed in are discarded.
        tableCount = 0;
        hasHeader = false;
        Spread.SheetView sheetIsOverlap = av;
        bool isAffeccted = false;
        //Shared will not be Overlapped.
        bool isShared = false;

        IEnumerator tableEnumerator = sheetIsOverlap.GetTableEnumerator(false);
        // With no enumerator, the method reports no overlap.
        if (tableEnumerator != null)
        {
            while (tableEnumerator.MoveNext())
            {
                Spread.TableView t = tableEnumerator.Current as Spread.TableView;

                // Items that are not TableView objects are skipped and not counted.
                if (t == null)
                    continue;

                if (cr.IntersectWith(t.DataRange) != null)
                {
                    tableCount++;
                    if (t.HeaderRowVisible)
                    {
                        if (cr.Row == t.DataRange.Row)
                            hasHeader = true;
                    }
                    if (tb != null && tb.Name == t.Name)
                    {
                        isShared = true;
                    }
                    isAffeccted = true;
                }
            }
            // The exception applies only when tb is the single overlap; any second table makes the
            // result true.
            if (isShared && tableCount == 1)
            {
                isAffeccted = false;
            }
        }
        return isAffeccted;
    }

    /// <summary>
    /// Returns true when the non-empty rows from the bottom of cr, across cr's columns, can move
    /// down one row. It follows hits from FindNonEmptyRowInRange, where each new search starts at
    /// the previous hit. Example with a 10-row sheet and cr on rows 2 to 4: a first hit at row 7
    /// leaves an empty row between, so the result is true. A chain of adjacent hits that runs down
    /// to row 9 leaves no room, so the result is false.
    /// </summary>
    internal static bool CanShiftDataDown(Model.CellRange cr, Spread.SheetView sv)
    {
        //test to see if there are empty cells to shift down:
        int tableRowEndIndex = cr.Row + cr.RowCount - 1;
        int shiftedRow = sv.FindNonEmptyRowInRange(tableRowEndIndex, cr.Column - 1, sv.RowCount - tableRowEndIndex, cr.ColumnCount);
        int prevSearchRow = shiftedRow;

        if (shiftedRow == sv.RowCount - 1 && shiftedRow == tableRowEndIndex + 1)
        {
            // this means that there are only 2 empty rows at the bottom of the sheet and the table goes into the first one, we should allow this.
        }
        else
        {
            // A first hit that is not directly below the table means a free row exists, so the
            // shift can go ahead.
            if (shiftedRow != -1 && shiftedRow != tableRowEndIndex + 1)
            {
                return true;
            }
            // Walks adjacent non-empty rows; the first gap between two hits means there is a free
            // row to shift into.
            while (shiftedRow != -1)
            {
                prevSearchRow = shiftedRow;
                shiftedRow = sv.FindNonEmptyRowInRange(shiftedRow, cr.Column - 1, sv.RowCount - shiftedRow, cr.ColumnCount);

                if (shiftedRow ==
                    -1) //for situations like: filled cell at (0,0) then table is create at (1, 0) there wont be any continuous empty cells
                    break;

                if (shiftedRow == sv.RowCount - 1 && shiftedRow != prevSearchRow + 1)
                {
                    // this means that there are only 2 empty rows at the bottom of the sheet and the table goes into the first one, we should allow this.
                    return false;
                }
                if (shiftedRow != prevSearchRow + 1)
                {
                    return true;
                }
            }
        }

        // A run of non-empty rows that reaches the last sheet row leaves nowhere to push it.
        if (prevSearchRow == sv.RowCount - 1)
            return false;

        // When cr itself ends on the last sheet row, a hit on that last row refuses the shift.
        if (tableRowEndIndex == sv.RowCount - 1)
        {
            shiftedRow = sv.FindNonEmptyRowInRange(tableRowEndIndex - 1, cr.Column - 1, sv.RowCount - 1, cr.ColumnCount);
            if (shiftedRow == sv.RowCount - 1)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false when a span below cr would be cut by a one-row shift. This happens when the
    /// span is not wholly inside cr's columns and sits right below the table, right below a
    /// non-empty row, or anywhere below it when allowOutsideSpanRanges is set. shiftOnlyOneRow only
    /// relaxes the case of a span directly under the table.
    /// </summary>
    internal static bool CanShiftSpansDown(Model.CellRange cr, Spread.SheetView sv, bool allowOutsideSpanRanges, bool shiftOnlyOneRow)
    {
        //test to see if there are spans to shift down:
        int tableRowEndIndex = cr.Row + cr.RowCount - 1;
        int shiftedRow = sv.FindNonEmptyRowInRange(tableRowEndIndex, cr.Column - 1, sv.RowCount - cr.RowCount, cr.ColumnCount);
        // A first non-empty row beyond the row directly under the table is accepted at once,
        // unless spans outside the range must be checked.
        if (shiftedRow > tableRowEndIndex + 1 && !allowOutsideSpanRanges)
            return true;
        else if (shiftedRow == -1 || shiftedRow > tableRowEndIndex + 1)
        {
            Model.ISheetSpanModel spans = sv.SpanModel;
            if (spans != null && !spans.IsEmpty())
            {
                IEnumerator e = spans.GetEnumerator(tableRowEndIndex, cr.Column, sv.RowCount - tableRowEndIndex,
                    cr.ColumnCount);
                while (e.MoveNext())
                {
                    Model.CellRange span = (Model.CellRange)e.Current;

                    // blocksShift is true only when the span lies within cr's columns. Example:
                    // for a table in columns 2 to 4, a span over columns 3 to 4 gives true, and
                    // one over columns 1 to 2 gives false; only false makes the method return
                    // false.
                    bool blocksShift = !(cr.Column > span.Column || cr.Column + cr.ColumnCount < span.Column + span.ColumnCount);
                    if (allowOutsideSpanRanges &&
                        span.Row > tableRowEndIndex && !blocksShift)
                    {
                        return false;
                    }

                    // Steps through non-empty rows above the span; a span starting right after one
                    // of them is treated as attached to the data being moved.
                    while (shiftedRow != -1)
                    {
                        if (span.Row == shiftedRow + 1 && !blocksShift)
                        {
                            return false;
                        }
                        shiftedRow = sv.FindNonEmptyRowInRange(shiftedRow, cr.Column - 1, span.Row - shiftedRow - 1, cr.ColumnCount);
                    }

                    if (span.Row == tableRowEndIndex + 1 && !blocksShift && !shiftOnlyOneRow)
                    {
                        return false;
                    }
                }
            }
        }
        else if (shiftedRow == tableRowEndIndex + 1)
        {
            // When the row directly under the table is non-empty, any span below that is not
            // wholly inside cr's columns stops the shift.
            Model.ISheetSpanModel spans = sv.SpanModel;
            if (spans != null && !spans.IsEmpty())
            {
                IEnumerator e = spans.GetEnumerator(tableRowEndIndex, cr.Column, sv.RowCount - tableRowEndIndex,
                    cr.ColumnCount);
                while (e.MoveNext())
                {
                    Model.CellRange span = (Model.CellRange)e.Current;

                    bool blocksShift = !(cr.Column > span.Column || cr.Column + cr.ColumnCount < span.Column + span.ColumnCount);
                    if (!blocksShift)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns false when another table below cr would block a one-row shift. Other tables are
    /// checked only when the row directly under cr is non-empty, and `table` is excluded by name so
    /// that it is never blocked by itself.
    /// </summary>
    internal static bool CanShiftTablesDown(Spread.TableView table, Model.CellRange cr, Spread.SheetView sv)
    {
        //test to see if there are tables to shift down:
        int tableRowEndIndex = cr.Row + cr.RowCount - 1;
        int shiftedRow = sv.FindNextNonEmptyRowInColumn(-1, tableRowEndIndex);
        if (shiftedRow == tableRowEndIndex + 1)
        {
            List<Model.ITableRange> overlappingTables = (sv.TableViewManager.Count > 0) ? sv.TableViewManager.Find(tableRowEndIndex, cr.Column, sv.RowCount - tableRowEndIndex, cr.ColumnCount) : null;
            if (overlappingTables != null && overlappingTables.Count > 0)
            {
                foreach (Model.ITableRange overlap in overlappingTables)
                {
                    if (table == null || overlap.Name != table.Name)
                    {
                        // Built with last-minus-first as the counts, so Row + RowCount equals
                        // LastRowIndex in the check below.
                        Model.CellRange tableRange = new Model.CellRange(overlap.FirstRowIndex, overlap.FirstColumnIndex, overlap.LastRowIndex - overlap.FirstRowIndex, overlap.LastColumnIndex - overlap.FirstColumnIndex);

                        // Example: on a 100-row sheet, a table ending at row 99 gives 99 >= 99, so
                        // there is no row left to push it into.
                        if (tableRange.Row + tableRange.RowCount >= sv.RowCount - 1)
                            return false;

                        // Same column test as in CanShiftSpansDown: a table that extends past cr's
                        // columns on either side gives false and stops the shift.
                        bool blocksShift = !(cr.Column > tableRange.Column || cr.Column + cr.ColumnCount < tableRange.Column + tableRange.ColumnCount);
                        if (!blocksShift)
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Validates the typed range, creates the table and closes the form. Validation failures show a
    /// warning and keep the dialog open.
    /// </summary>
    private void buttonOk_Click(object sender, System.EventArgs e)
    {

        ResourceManager resource = null;
        resource = SpreadResources.TableCreatorResources;

        // Empty text does nothing, and the dialog stays open.
        if (!string.IsNullOrEmpty(this.textBox1.Text))
        {
            try
            {
                bool flag = false;
                Spread.SheetView av = null;
                List<Model.CellRange> cellRanges = new List<Model.CellRange>();
                try
                {
                    CalcEngine.Expression expression;
                    // Trim removes '=' from both ends. The call fills av with the target sheet and
                    // cellRanges with the ranges parsed from the text.
                    expression = GetExpression(this.textBox1.Text.Trim('='), out av, cellRanges, true);
                    // A reference that names a table is treated as overlapping that table.
                    if (expression is CalcEngine.TableReferenceExpression)
                    {                           
                        MessageBox.Show(this.Owner, resource.GetString("Table.TableCreaterForm.OverlapOtherTable"), this.spread.MessageBoxCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(this.Owner, resource.GetString("Table.TableCreaterForm.RangeInvalid"), this.spread.MessageBoxCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                int tableCount = 0; bool hasHeader = false;
                // Ranges made of several areas, or with no sheet, are refused.
                if (cellRanges.Count != 1 || av == null)
                {
                    MessageBox.Show(this.Owner, resource.GetString("Table.TableCreaterForm.RangeInvalid"), this.spread.MessageBoxCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // tb is null, so any overlap with any table blocks creation.
                bool isAffeccted = IntersectsTable(av, null, cellRanges[0], ref tableCount, ref hasHeader);

                if (isAffeccted)
                {                        
                    MessageBox.Show(this.Owner, resource.GetString("Table.TableCreaterForm.OverlapOtherTable"), this.spread.MessageBoxCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Model.CellRange cr = cellRanges[0];

                // Kept for TableCreateUndoAction in the path without headers, which moves the rows
                // below down.
                Model.CellRange originalTableRange = cr; //for creating table shifting down
                Spread.TableView newTable = null;

                int shiftDownRowCount = 0;
                //List Table Style set Every list's header row Style can set one Style.So we need add a name for different list. 
                this.tableStyleName = this.tableStyleName == null ? av.RalraNo.TableStyleCollection.DefaultStyle : this.tableStyleName;
                var sheet=spread.Workbook.ActiveSheet;
                // Converts the range to the Row/Column/Row2/Column2 form that TableActionsCommand
                // uses.
                var reference=new GrapeCity.Spreadsheet.Reference(cr.Row, cr.Column, cr.Row2, cr.Column2);
                // With flattened styles, creation goes through TableActionsCommand; otherwise it
                // uses TableCreateUndoAction. Both run through the undo manager.
                bool styleFlatten = spread.AsWorkbook().Styles.IsFlattenStyles;
                // A one-row range with headers checked falls through to the path without headers,
                // because a header needs at least one more row.
                if (HasHeaders && cr.RowCount > 1)
                {
                    newTable = new Spread.TableView(null, this.tableStyleName, cr.Row, cr.Column,
                        cr.RowCount, cr.ColumnCount, true, false, true, true, false);//autocreate the table with the headers visible.

                    SpreadView spreadview = spread.ActiveView.GetActiveWorkbook();
                    if (spreadview != null && spreadview.AllowUndoInternal)
                    {
                        if (styleFlatten)
                            flag = spreadview.UndoManager.Execute(TableActionsCommand.Create(sheet, reference, YesNoGuess.Yes, this.tableStyleName, isReadOnly)).Success;
                        else
                            flag = spreadview.UndoManager.PerformUndoAction(new TableCreateUndoAction(av, newTable));
                    }
                    else
                        flag = av.AddTable(newTable);
                }
                else
                {
                    // Example on a 100-row sheet: rows 10 to 19 give 20, not 100, so 1; rows 90 to
                    // 99 give 100, so 0, and the span and table checks are skipped.
                    shiftDownRowCount = (cr.Row + cr.RowCount) != av.RowCount ? 1 : 0; //shift down if the table is not a row at the bottom sheet

                    //test to see if there is enough cells to shift down to:
                    if (!CanShiftDataDown(cr, av))
                    {                            
                        MessageBox.Show(this.Owner, resource.GetString("Table.ms_CannotShiftData"), this.spread.MessageBoxCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (shiftDownRowCount != 0 && !CanShiftSpansDown(cr, av, false, false))
                    {
                        MessageBox.Show(this.Owner, resource.GetString("Table.ms_CannotShiftTable"), this.spread.MessageBoxCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (shiftDownRowCount != 0 && !CanShiftTablesDown(null, cr, av))
                    {
                        MessageBox.Show(this.Owner, resource.GetString("Table.ms_CannotShiftTable"), this.spread.MessageBoxCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    //min size
                    if (cr.RowCount + shiftDownRowCount < 2)
                        throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));

                    cr = new Model.CellRange(cr.Row, cr.Column,cr.RowCount, cr.ColumnCount);
                    newTable = new Spread.TableView(null, this.tableStyleName, cr.Row, cr.Column,
                        cr.RowCount, cr.ColumnCount, true, false, false, true, false);

                    SpreadView spreadview = spread.ActiveView.GetActiveWorkbook();
                    if (spreadview != null && spreadview.AllowUndoInternal)
                    {
                        if (styleFlatten)
                            flag = spreadview.UndoManager.Execute(TableActionsCommand.Create(sheet, reference, YesNoGuess.No, this.tableStyleName, isReadOnly)).Success;
                        else
                            flag = spreadview.UndoManager.PerformUndoAction(new TableCreateUndoAction(av, newTable, originalTableRange));
                    }
                    else
                        flag = av.AddTable(newTable);
                }

                if (newTable != null)
                {
                    //adjust cell sizes because these header cells have no text in them so
                    //the width will be the default width:
                    for (int i = 0; i < cr.ColumnCount; i++)
                    {
                        // Zero-width columns are skipped; other columns only grow, never shrink,
                        // to their preferred width.
                        if (av.GetColumnWidth(cr.Column + i) > 0)
                        {
                            av.Columns[cr.Column + i].Width = Math.Max(av
                                .Columns[cr.Column + i].Width,av.GetPreferredColumnWidthFromFlags(cr.Column + i, true, false, true, false, cr.Row));
                        }
                    }
                }

                // Close runs even when creation fails, but DialogResult becomes OK only on
                // success.
                if (flag)
                {                        
                    DialogResult = DialogResult.OK;
                }
                Close();
            }
            catch (Exception ex)
            {                    
                MessageBox.Show(ex.Message, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }                
        }
    }

    /// <summary>
    /// buttonCancel also has DialogResult.Cancel set in the designer and is the form's
    /// CancelButton.
    /// </summary>
    private void buttonCancel_Click(object sender, System.EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Clean resources if needed.
    /// </summary>
    /// <param name="disposing">Clean or not</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// It is required to initialize this form.
    /// </summary>
    private void m_InitializeComponent()
    {
        this.label1 = new System.Windows.Forms.Label();
        this.checkBoxHeader = new System.Windows.Forms.CheckBox();
        this.buttonOk = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.textBox1 = new FarPoint.Win.Spread.ModelessTextBox();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(0, 0);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(161, 13);
        this.label1.TabIndex = 0;
        this.label1.Text = "&Where is the data for your table?";
        this.label1.Dock = DockStyle.Fill;
        label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // checkBoxHeader
        // 
        this.checkBoxHeader.AutoSize = true;
        this.checkBoxHeader.Location = new System.Drawing.Point(0, 0);
        this.checkBoxHeader.Name = "checkBoxHeader";
        this.checkBoxHeader.Size = new System.Drawing.Size(127, 17);
        this.checkBoxHeader.TabIndex = 2;
        this.checkBoxHeader.Text = "&My table has headers";
        this.checkBoxHeader.UseVisualStyleBackColor = true;
        // 
        // buttonOk
        // 
        this.buttonOk.Location = new System.Drawing.Point(0, 0);
        this.buttonOk.Name = "buttonOk";
        this.buttonOk.Size = new System.Drawing.Size(75, 24);
        this.buttonOk.TabIndex = 3;
        this.buttonOk.Text = "&OK";
        this.buttonOk.UseVisualStyleBackColor = true;
        this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
        this.buttonOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.buttonOk.Margin = System.Windows.Forms.Padding.Empty;
        // 
        // buttonCancel
        // 
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Location = new System.Drawing.Point(0, 0);
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.Size = new System.Drawing.Size(75, 24);
        this.buttonCancel.AutoSize = true;
        this.buttonCancel.TabIndex = 4;
        this.buttonCancel.Text = "&Cancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
        this.buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.buttonCancel.Margin =System.Windows.Forms.Padding.Empty;
        // 
        // textBox1
        // 
        this.textBox1.Dock = DockStyle.Fill;
        this.textBox1.DisableText = "";
        this.textBox1.IsCompact = false;
        this.textBox1.LastText = "";
        this.textBox1.Location = new System.Drawing.Point(21, 30);
        this.textBox1.Name = "tableDataTextBox";
        this.textBox1.Size = new System.Drawing.Size(218, 23);
        this.textBox1.TabIndex = 2;
        this.textBox1.Margin = new Padding(3,0,0,0);
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 4;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tableLayoutPanel1.RowCount = 4;
        this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.textBox1, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.checkBoxHeader, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.buttonOk, 1, 3);
        this.tableLayoutPanel1.Controls.Add(this.buttonCancel, 3, 3);
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24));
        this.tableLayoutPanel1.Height = 120;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanel1.Dock = DockStyle.Fill;
        this.tableLayoutPanel1.Margin = Padding.Empty;
        this.tableLayoutPanel1.SetColumnSpan(this.label1, 4);
        this.tableLayoutPanel1.SetColumnSpan(this.textBox1, 4);
        this.tableLayoutPanel1.SetColumnSpan(this.checkBoxHeader, 4);

        // 
        // CreateOptions
        // 
        this.AcceptButton = this.buttonOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new System.Drawing.Size(320, 120);
        this.Padding = new Padding(6, 6, 6, 6);
        this.Controls.Add(this.tableLayoutPanel1);
        this.Name = "TableCreatorForm";
        this.Text = "Create Table";
        this.tableLayoutPanel1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Static, so it is shared by all instances of the form; the int.MinValue pair marks that no
    /// location is stored.
    /// </summary>
    private static Point defaultLocation = new Point(int.MinValue, int.MinValue);
}
