/*
 * Shows a dialog where the user types or accepts a cell range and creates a table over it on the
 * active sheet. The constructor fills the text box with a range taken from the selection or the
 * active cell and ticks the header box when the sheet reports headers there. CreateButton_Click
 * parses the text, rejects table references, multiple ranges and ranges that overlap other tables,
 * then builds the table in one of two ways. If the header box is ticked and the range has at least
 * two rows, the range is used as given. Otherwise the static CanShift helpers first check that the
 * data, spans and tables below can move down. After a table is added, its columns are widened to
 * fit their contents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;

internal class TableCreatorForm : ModelessFormBase
{
    /// <summary>
    /// Both coordinates start at int.MinValue, which means no saved position; OnShown moves the
    /// form only when both differ from it. Being static, the value is shared by every instance of
    /// the dialog.
    /// </summary>
    private static Point location = new Point(int.MinValue, int.MinValue);

    /// <summary>
    /// Style name for the new table; when it is still null at creation time, CreateButton_Click
    /// replaces it with the default style of the sheet's table style collection.
    /// </summary>
    private string tableStyle;
    /// <summary>
    /// Passed unchanged to TableActionsCommand.Create, which is used only when flatten styles are
    /// enabled on the workbook.
    /// </summary>
    private bool tableCreatedWithOutHeader;

    #region Control
    private IContainer components;
    private ModelessTextBox TableDataTextBox;
    private Label label1;
    private CheckBox checkBoxHeader;
    private Button buttonOk;
    private Button buttonCancel;
    private TableLayoutPanel tableLayoutPanel1;
    #endregion

    /// <summary>
    /// Backed by the check box: the constructor sets it from sheet.HasHeaders, and
    /// CreateButton_Click reads it to choose the creation path.
    /// </summary>
    private bool IsHeader { get { return this.checkBoxHeader.Checked; } set { this.checkBoxHeader.Checked = value; } }

    /// <summary>
    /// Replaces the English captions set in InitializeComponent with DialogStrings resources, so it
    /// must run after the controls exist.
    /// </summary>
    private void LocalizeResources()
    {
        ResourceManager sr = null;
        sr = SpreadResources.DialogStrings;
        this.label1.Text = sr.GetString("label1_Text");
        this.checkBoxHeader.Text = sr.GetString("checkBoxHeader_Text");
        this.buttonOk.Text = sr.GetString("buttonOk_Text");
        this.buttonCancel.Text = sr.GetString("buttonCancel_Text");
        this.Text = sr.GetString("Text");
    }

    public TableCreatorForm(RalraNo spread, string initialStyle = null, bool tableCreatedWithOutHeader = false)
        : base(spread)
    {
        if (spread == null)
        {
            Close();
        }

        this.tableStyle = initialStyle;

        this.tableCreatedWithOutHeader = tableCreatedWithOutHeader;

        // These settings are fields of the base form and are assigned before InitializeComponent
        // builds the controls.
        this.useStartSheetReferenceStyle = true;

        this.position = VerticalPosition.Center;
        this.positionHorizontal = HorizontalPosition.Center;

        InitializeComponent();

        LocalizeResources();

        var sheet = spread.Workbook.ActiveSheet;
        int selCount = sheet.View.SelectionCount;
        var sr = GrapeCity.Spreadsheet.Reference.Empty;

        // With nothing selected, the active cell is used only when it lies inside the sheet's row
        // and column counts; otherwise sr stays Empty. With a selection, only the first selected
        // range is taken.
        if (selCount == 0)
        {
            int row, column;
            sheet.View.GetActiveCell(out row, out column);
            if ((row >= 0) && (row < sheet.RowCount) && (column >= 0) && (column < sheet.ColumnCount))
            {
                sr = new GrapeCity.Spreadsheet.Reference(row, column);
            }
        }
        else
            sr = sheet.View.GetSelection(0);

        // The range is trimmed to the part the sheet treats as accessible before it is expanded or
        // shown.
        sheet.RefineAccessibleRangeReference(ref sr);

        // A single cell grows to the block of neighbouring non-empty cells, so a click inside a
        // filled block proposes the whole block.
        if (sr.IsOneCell())
            sr = sheet.SelectNeighborNonEmptyCells(sr.Row, sr.Column, false);

        // The header guess covers the final range, after expansion, and the user can still change
        // it before pressing OK.
        IsHeader = sheet.HasHeaders(sr.Row, sr.Column, sr.Row2, sr.Column2);

        // The same range is written as A1-style or R1C1-style text, matching the reference style
        // of the workbook set's calculation engine, so GetExpression can parse it back.
        this.TableDataTextBox.Text = (sheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1) ?
                                            GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference((GrapeCity.CalcEngine.RangeReference)sr) :
                                            GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference((GrapeCity.CalcEngine.RangeReference)sr);

        TableDataTextBox.AutoExcludeSheetName = true;
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        // Sizing waits for load so the text box's real height is used.
        ResizeContainer();
    }

    /// <summary>
    /// adjust container size based on textbox height.
    /// </summary>
    private void ResizeContainer()
    {
        // Row 0's absolute height is set to the text box height. The client height becomes the sum
        // of all four absolute row heights plus vertical padding. With the designer values 23, 29,
        // 29 and 24 and a 23-pixel box, that is 105 + 6 + 6 = 117.
        int boxHeight = TableDataTextBox.Height;
        this.tableLayoutPanel1.RowStyles[0].Height = boxHeight;

        int height = 0;
        for(int i = 0, count = this.tableLayoutPanel1.RowStyles.Count; i < count; i++)
            height += (int)this.tableLayoutPanel1.RowStyles[i].Height;
        this.ClientSize = new Size(ClientSize.Width, height + this.Padding.Top + this.Padding.Bottom);

        // With the 320-pixel designer width and 6-pixel padding on each side, the panel becomes
        // 308 pixels wide.
        this.tableLayoutPanel1.Width = ClientSize.Width - Padding.Left - Padding.Right;
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        // When the base form reports a CompactMode change, focus returns to the base class's
        // ActiveTextBox before the base handler runs.
        if (e.PropertyName == "CompactMode")
            ActiveTextBox.Focus();

        base.OnPropertyChanged(e);
    }

    protected override void OnShown(EventArgs e)
    {
        // Restores the shared position only when both coordinates have been set; otherwise the
        // position set up in the constructor applies.
        if (location.X != int.MinValue && location.Y != int.MinValue)
            this.Location = location;

        base.OnShown(e);

        // Focus starts in the range box so the user can edit the reference at once.
        if (spread != null)
        {
            ActiveControl = TableDataTextBox;
            TableDataTextBox.Focus();
        }
    }

    /// <summary>
    /// Returns if over lapping range with other table.
    /// And count up the number of overlapping tables, and determine whether the range contains header.
    /// </summary>
    /// <param name="sheetView">The sheetView to check.</param>
    /// <param name="tableView">Table that is not counted as an overlap when it is the only one. null:check all table</param>
    /// <param name="range">Target range</param>
    /// <param name="overCount">over lapping table count</param>
    /// <param name="hasHeader">has header</param>
    internal static bool OverlapsExistingTable(SheetView sheetView, TableView tableView, CellRange range, ref int overCount, ref bool hasHeader)
    {
        // A null sheet returns false and leaves overCount and hasHeader as the caller passed them;
        // otherwise both are reset first.
        if (sheetView == null)
            return false;

        overCount = 0;

        hasHeader = false;

        bool overLap = false;
        bool checkFilterFail = false;
        IEnumerator enumerator = sheetView.GetTableEnumerator(false);

        if (enumerator != null)
        {
            while (enumerator.MoveNext())
            {
                TableView curTableView = enumerator.Current as TableView;

                // Every table whose DataRange intersects the range counts once. hasHeader is set
                // only when that table shows its header row and the range starts on the same row
                // as the table's DataRange.
                if (curTableView != null && range.IntersectWith(curTableView.DataRange) != null)
                {
                    overCount += 1;
                    if (curTableView.HeaderRowVisible)
                    {
                        if (range.Row == curTableView.DataRange.Row)
                        {
                            hasHeader = true;
                        }
                    }

                    if (tableView != null)
                    {
                        if (tableView.Name == curTableView.Name)
                        {
                            checkFilterFail = true;
                        }
                    }
                    overLap = true;
                }
            }

            // When the single overlapping table has the same name as tableView, it is not an
            // overlap. For example, a range touching only table T with tableView T gives false,
            // but a range touching both T and U gives true.
            if (checkFilterFail == true && overCount == 1)
            {
                overLap = false;
            }
        }

        return overLap;
    }

    internal static bool CanShiftDataDown(CellRange targetRange, SheetView sheetView)
    {
        // lowerRow is the last row of the target. The searches cover the columns of the target
        // from that row to the end of the sheet.
        int lowerRow = targetRange.Row + targetRange.RowCount - 1;
        int firstRow = sheetView.FindNonEmptyRowInRange(lowerRow, targetRange.Column - 1, sheetView.RowCount - lowerRow, targetRange.ColumnCount);
        int preRow = firstRow;

        // Returns false when the only row found is directly below the target and is also the
        // sheet's last row, since that data has nowhere to move.
        if (firstRow == sheetView.RowCount - 1 && firstRow == lowerRow + 1)
        {
            return false;
        }

        // If data starts directly below the target, the loop walks down the run of consecutive
        // non-empty rows. A gap before the last row allows the shift; a run that reaches the last
        // row does not. For example, with 100 rows and the target ending at row 9, finding 10, 11
        // and then 15 returns true.
        if (firstRow == -1 || firstRow == lowerRow + 1)
        {
            while (firstRow != -1)
            {
                preRow = firstRow;
                firstRow = sheetView.FindNonEmptyRowInRange(firstRow, targetRange.Column - 1, sheetView.RowCount - firstRow, targetRange.ColumnCount);
                if (firstRow == -1)
                {
                    break;
                }
                if (firstRow == sheetView.RowCount - 1 && firstRow != preRow + 1)
                {
                    return false;
                }
                if (firstRow != preRow + 1)
                {
                    return true;
                }
            }
        }
        else
        {
            // Data that starts further down leaves at least one empty row under the target, so the
            // shift is allowed.
            return true;
        }

        // preRow is the last non-empty row of the run; if it is the sheet's final row, nothing
        // below can move.
        if (preRow == sheetView.RowCount - 1)
        {
            return false;
        }
        else if (lowerRow == sheetView.RowCount - 1)
        {
            // When the target itself ends on the last sheet row, a second search starts one row
            // above it; if that search finds the last row, the answer is false.
            firstRow = sheetView.FindNonEmptyRowInRange(lowerRow - 1, targetRange.Column - 1, sheetView.RowCount - 1, targetRange.ColumnCount);
            if (firstRow == sheetView.RowCount - 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns if under target range of table contain a empty cell or span cell.
    /// </summary>
    /// <param name="targetRange"> A target range to shift down. </param>
    /// <param name="sheetView"> A sheet view of target range. </param>
    /// <param name="isUpdateTable"> true: update head or foot of a table, false: create table. </param>
    internal static bool CanShiftSpansDown(CellRange targetRange, SheetView sheetView, bool isUpdateTable, bool restrictNoTarget)
    {
        int lowerRow = targetRange.Row + targetRange.RowCount - 1;

        // The row count passed here is the sheet's row count minus the target's row count.
        int firstRow = sheetView.FindNonEmptyRowInRange(lowerRow, targetRange.Column - 1, sheetView.RowCount - targetRange.RowCount, targetRange.ColumnCount);

        // When creating a table (isUpdateTable false), an empty row directly below the target is
        // enough to allow the shift without looking at spans.
        if (firstRow > lowerRow + 1 && !isUpdateTable)
        {
            return true;
        }

        if (firstRow == -1 || firstRow > lowerRow + 1)
        {
            ISheetSpanModel sheetSpanModel = sheetView.SpanModel;
            if (sheetSpanModel != null && !sheetSpanModel.IsEmpty())
            {
                IEnumerator enumerator = sheetSpanModel.GetEnumerator(lowerRow, targetRange.Column, sheetView.RowCount - lowerRow, targetRange.ColumnCount);
                while (enumerator.MoveNext())
                {
                    CellRange spanRanage = (CellRange)enumerator.Current;
                    // checkNoTarget is true when the span lies inside the target's columns. For
                    // target columns 2 to 4 (Column 2, count 3), a span at column 3 of width 2 is
                    // inside (3 + 2 <= 5), while spans at column 1 or at column 4 of width 2 stick
                    // out.
                    bool checkNoTarget = (targetRange.Column <= spanRanage.Column && !(targetRange.Column + targetRange.ColumnCount < spanRanage.Column + spanRanage.ColumnCount));

                    // When updating a table, any span below the target that extends past its
                    // columns blocks the shift.
                    if (isUpdateTable && spanRanage.Row > lowerRow && !checkNoTarget)
                    {
                        return false;
                    }
                    else
                    {
                        // Walks the non-empty rows above the span; a span that starts right after
                        // one of them and sticks out of the target's columns blocks the shift.
                        while (firstRow != -1)
                        {
                            if (spanRanage.Row == firstRow + 1 && !checkNoTarget)
                            {
                                return false;
                            }

                            firstRow = sheetView.FindNonEmptyRowInRange(firstRow, targetRange.Column - 1, spanRanage.Row - firstRow - 1, targetRange.ColumnCount);
                        }

                        // A span that starts right under the target and sticks out blocks the
                        // shift unless restrictNoTarget is true.
                        if (spanRanage.Row == lowerRow + 1 && !checkNoTarget && !restrictNoTarget)
                        {
                            return false;
                        }
                    }
                }
            }
        }
        else if (firstRow == lowerRow + 1)
        {
            ISheetSpanModel sheetSpanModel = sheetView.SpanModel;
            if (sheetSpanModel != null && !sheetSpanModel.IsEmpty())
            {
                IEnumerator enumerator = sheetSpanModel.GetEnumerator(lowerRow, targetRange.Column, sheetView.RowCount - lowerRow, targetRange.ColumnCount);
                while (enumerator.MoveNext())
                {
                    CellRange spanRanage = (CellRange)enumerator.Current;
                    bool checkNoTarget = (targetRange.Column <= spanRanage.Column && !(targetRange.Column + targetRange.ColumnCount < spanRanage.Column + spanRanage.ColumnCount));

                    if (!checkNoTarget)
                        return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns if within the target range of another table.
    /// </summary>
    /// <param name="targetTableView"> target table view. </param>
    /// <param name="targetRange"> target table range. </param>
    /// <param name="sheetView"> A sheet view of target range. </param>
    internal static bool CanShiftTablesDown(TableView targetTableView, CellRange targetRange, SheetView sheetView)
    {
        int lowerRow = targetRange.Row + targetRange.RowCount - 1;

        // Other tables are checked only when GetNextDataRow returns the row directly below the
        // target.
        int firstRow = sheetView.GetNextDataRow(-1, lowerRow);
        if (firstRow == lowerRow + 1)
        {
            List<ITableRange> result = sheetView.TableViewManager.Count > 0 ? sheetView.TableViewManager.Find(lowerRow, targetRange.Column, sheetView.RowCount - lowerRow, targetRange.ColumnCount) : null;

            if (result != null && result.Count > 0)
            {
                foreach (ITableRange tableRange in result)
                {
                    // The table being edited, matched by name, is skipped, so a table never blocks
                    // its own shift; with a null targetTableView every table found is checked.
                    if (targetTableView == null || tableRange.Name != targetTableView.Name)
                    {
                        var otherTableRange = new CellRange(tableRange.FirstRowIndex, tableRange.FirstColumnIndex, tableRange.LastRowIndex - tableRange.FirstRowIndex, tableRange.LastColumnIndex - tableRange.FirstColumnIndex);
                        // The row and column counts are taken as last index minus first index.
                        // With 100 rows, a table spanning rows 90 to 99 gives 90 + 9 = 99 >= 99,
                        // so false is returned.
                        if (otherTableRange.Row + otherTableRange.RowCount >= sheetView.RowCount - 1)
                        {
                            return false;
                        }

                        bool checkNoTarget = (targetRange.Column <= otherTableRange.Column && !(targetRange.Column + targetRange.ColumnCount < otherTableRange.Column + otherTableRange.ColumnCount));

                        if (!checkNoTarget)
                            return false;
                    }
                }
            }
        }

        return true;
    }


    private void CreateButton_Click(object sender, EventArgs e)
    {
        ResourceManager rm = null;
        rm = SpreadResources.DialogStrings;

        // Empty text does nothing and the dialog stays open.
        if (!string.IsNullOrEmpty(TableDataTextBox.Text))
        {
            try
            {
                bool result = false;
                SheetView sv = null;
                List<CellRange> ranges = new List<CellRange>();

                try
                {
                    // Leading and trailing '=' characters are removed. GetExpression fills sv and
                    // ranges, and any exception it throws is reported as an invalid range.
                    var exp = GetExpression(this.TableDataTextBox.Text.Trim(new char[] { '=' }), out sv, ranges, true);
                    if (exp is TableReferenceExpression)
                    {
                        MessageBox.Show(Owner, rm.GetString("Table.TableCreaterForm.OverlapOtherTable"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(Owner, rm.GetString("Table.TableCreaterForm.RangeInvalid"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                int overCount = 0;
                bool hasHeader = false;

                // Exactly one range on a resolved sheet is required; several ranges or an
                // unresolved sheet both show the invalid range message.
                if (ranges.Count == 1 && sv != null)
                {
                    if (OverlapsExistingTable(sv, null, ranges[0], ref overCount, ref hasHeader))
                    {
                        MessageBox.Show(Owner, rm.GetString("Table.TableCreaterForm.OverlapOtherTable"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(Owner, rm.GetString("Table.TableCreaterForm.RangeInvalid"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                CellRange originalRange = ranges[0];
                // Create a default table
                CellRange tableRange = originalRange;
                TableView tableView = null;
                int bottomSpace = 0;
                this.tableStyle = this.tableStyle == null ? sv.RalraNo.TableStyleCollection.DefaultStyle : this.tableStyle;
                var workbookSheet = this.spread.Workbook.ActiveSheet;
                // The undo command receives the same cells as ranges[0], expressed as a
                // spreadsheet Reference.
                var undoRange = new GrapeCity.Spreadsheet.Reference(ranges[0].Row, ranges[0].Column, ranges[0].Row2, ranges[0].Column2);
                // Flatten styles route creation through TableActionsCommand; otherwise
                // TableCreateUndoAction or a direct AddTable is used.
                bool flattenEnabled = this.spread.AsWorkbook().Styles.IsFlattenStyles;
                // A one-row range has no room for a header and data, so it takes the second path
                // even when the header box is ticked.
                if (this.IsHeader && ranges[0].RowCount > 1)
                {
                    tableView = new TableView(null, tableStyle, ranges[0].Row, ranges[0].Column, ranges[0].RowCount, ranges[0].ColumnCount, true, false, true, true, false);
                    SpreadView spreadView = this.spread.ActiveView.GetActiveWorkbook();
                    // With undo enabled, the table is created through the undo manager so it can
                    // be undone; otherwise it is added straight to the sheet and result comes from
                    // AddTable.
                    if (spreadView != null && spreadView.UndoEnabled)
                    {
                        if (flattenEnabled)
                        {
                            result = spreadView.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.TableActionsCommand.Create(
                                 workbookSheet, undoRange, GrapeCity.Spreadsheet.YesNoGuess.Yes, this.tableStyle, this.tableCreatedWithOutHeader)).Success;
                        }
                        else
                        {
                            result = spreadView.UndoManager.PerformUndoAction(new TableCreateUndoAction(sv, tableView));
                        }
                    }
                    else
                    {
                        result = sv.AddTable(tableView);
                    }
                }
                else
                {
                    // bottomSpace is 0 when the range ends on the sheet's last row, and 1
                    // otherwise. The span and table checks run only when there is a row below.
                    bottomSpace = ((originalRange.Row + originalRange.RowCount) == sv.RowCount) ? 0 : 1;
                    // Check data below the range can be shifted down
                    if (!CanShiftDataDown(originalRange, sv))
                    {
                        MessageBox.Show(Owner, rm.GetString("Table.ms_CannotShiftData"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // Check span cells below the range can be shifted down
                    if (bottomSpace == 1 && !CanShiftSpansDown(originalRange, sv, false, false))
                    {
                        MessageBox.Show(Owner, rm.GetString("Table.ms_CannotShiftTable"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // Check empty range to shift the selected table.
                    if (bottomSpace == 1 && !CanShiftTablesDown(null, originalRange, sv))
                    {
                        MessageBox.Show(Owner, rm.GetString("Table.ms_CannotShiftTable"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // For example, a one-row range on the last sheet row gives 1 + 0 < 2. The
                    // exception thrown is caught by the outer handler, which shows its message and
                    // leaves the dialog open.
                    if (originalRange.RowCount + bottomSpace < 2)
                        throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.Exp_TableSizeOutOfRange"));

                    tableRange = new CellRange(originalRange.Row, originalRange.Column, originalRange.RowCount, originalRange.ColumnCount);
                    tableView = new TableView(null, tableStyle, tableRange.Row, tableRange.Column, tableRange.RowCount, tableRange.ColumnCount, true, false, false, true, false);
                    SpreadView spreadView = this.spread.ActiveView.GetActiveWorkbook();
                    if (spreadView != null && spreadView.UndoEnabled)
                    {
                        if (flattenEnabled)
                        {
                            result = spreadView.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.TableActionsCommand.Create(
                                workbookSheet, undoRange, GrapeCity.Spreadsheet.YesNoGuess.No, this.tableStyle, this.tableCreatedWithOutHeader)).Success;
                        }
                        else
                        {
                            // Unlike the header path, the undo action here also receives
                            // originalRange.
                            result = spreadView.UndoManager.PerformUndoAction(new TableCreateUndoAction(sv, tableView, originalRange));
                        }
                    }
                    else
                    {
                        result = sv.AddTable(tableView);
                    }
                }

                // Columns are only widened, never narrowed, and columns whose width is 0 or less
                // are left alone.
                if (tableView != null)
                    for (int colIndex = 0; colIndex < tableRange.ColumnCount; colIndex++)
                    {
                        if (sv.GetColumnWidth(tableRange.Column + colIndex) > 0)
                            sv.Columns[tableRange.Column + colIndex].Width = Math.Max(sv.Columns[tableRange.Column + colIndex].Width, sv.GetPreferredColumnWidthInternal(tableRange.Column + colIndex, true, false, true, false, tableRange.Row));
                    }

                // The dialog closes whether or not creation succeeded; only success sets
                // DialogResult to OK.
                if (result)
                    DialogResult = DialogResult.OK;

                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// The Font created in InitializeComponent is disposed together with components, and only when
    /// disposing and components is set.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            Font.Dispose();
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a four-by-four grid: the label, text box and check box span all four columns. OK and
    /// Cancel sit in columns 1 and 3 with a 6-pixel spacer between them, and the stretching column
    /// 0 pushes them to the right. AcceptButton and CancelButton map Enter and Esc to the two
    /// buttons.
    /// </summary>
    private void InitializeComponent()
    {
        Font = new System.Drawing.Font("Meiryo UI", 9);
        this.label1 = new System.Windows.Forms.Label();
        this.checkBoxHeader = new System.Windows.Forms.CheckBox();
        this.buttonOk = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.TableDataTextBox = new FarPoint.Win.Spread.ModelessTextBox();
        this.tableLayoutPanel1 = new TableLayoutPanel();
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
        this.label1.TextAlign = ContentAlignment.MiddleLeft;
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
        this.buttonOk.Click += new System.EventHandler(this.CreateButton_Click);
        this.buttonOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.buttonOk.Margin = Padding.Empty;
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
        this.buttonCancel.Click += new System.EventHandler(this.CancelButton_Click);
        this.buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.buttonCancel.Margin = Padding.Empty;
        // 
        // TableDataTextBox
        // 
        this.TableDataTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.TableDataTextBox.DisableText = "";
        this.TableDataTextBox.IsCompact = false;
        this.TableDataTextBox.LastText = "";
        this.TableDataTextBox.Location = new System.Drawing.Point(21, 30);
        this.TableDataTextBox.Name = "tableDataTextBox";
        this.TableDataTextBox.Size = new System.Drawing.Size(218, 23);
        this.TableDataTextBox.TabIndex = 2;
        this.TableDataTextBox.Margin = new Padding(3, 0, 0, 0);
        //
        // tableLayoutPanel1
        //
        this.tableLayoutPanel1.ColumnCount = 4;
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 6F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tableLayoutPanel1.RowCount = 4;
        this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.TableDataTextBox, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.checkBoxHeader, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.buttonOk, 1, 3);
        this.tableLayoutPanel1.Controls.Add(this.buttonCancel, 3, 3);
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
        this.tableLayoutPanel1.Height = 120;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanel1.Dock = DockStyle.Fill;
        this.tableLayoutPanel1.Margin = Padding.Empty;
        tableLayoutPanel1.SetColumnSpan(this.label1, 4);
        tableLayoutPanel1.SetColumnSpan(this.TableDataTextBox, 4);
        tableLayoutPanel1.SetColumnSpan(this.checkBoxHeader, 4);
        // 
        // TableCreatorForm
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
}
