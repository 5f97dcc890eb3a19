/*
 * Lets the user type a new data range for the table under the active cell, checks it, and resizes
 * that table. The constructor finds the table, ends any cell edit, fills the text box with "=" and
 * the table's current data range, and sets IsModelessFormShowing on the root workbook. OnLoad fits
 * the form height to the layout rows. okButton_Click parses the text into exactly one range on one
 * sheet, then rejects the range if it overlaps another table, breaks a size limit, moves the
 * header row or can't shift the cells below. If all checks pass it closes the form and resizes the
 * table, through an undo action when undo is allowed. OnClosed clears the modeless flag.
 */
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

internal partial class TableResizeForm : ModelessFormBase
{
    /// <summary>
    /// Table found at the active cell when the form opens. It stays null when the active cell has a
    /// negative row or column index, and then the OK handler only closes the form.
    /// </summary>
    private TableView m_tableView;
    /// <summary>
    /// Static, so every instance shares it. int.MinValue in both coordinates means no saved
    /// position, and OnShown applies the position only when both coordinates differ from it.
    /// </summary>
    private static Point m_location = new Point(int.MinValue, int.MinValue);
    private ResourceManager m_resources;

    /// <summary>
    /// Must run after InitializeComponent, because it overwrites the designer captions on controls
    /// created there. The note joins two resource strings with a single space.
    /// </summary>
    private void SetLanguage()
    {
        m_resources = SpreadResources.TableResizeFormStrings;
        this.label1.Text = this.m_resources.GetString("label1_Text");            
        this.buttonOk.Text = this.m_resources.GetString("buttonOk_Text");
        this.buttonCancel.Text = this.m_resources.GetString("buttonCancel_Text");
        this.Text = this.m_resources.GetString("Text");
        this.Note.Text = this.m_resources.GetString("Note") + " " + this.m_resources.GetString("NoteInfo");
    }

    public TableResizeForm(RalraNo spread)
        : base(spread)
    {
        if (spread == null)
        {
            Close();
        }
        // Centers the form and sets its reference style before the controls are built.
        this.useStartSheetReferenceStyle = true;
        this.verticalAnchor = VerticalPosition.Center;
        this.horizontalAnchor = HorizontalPosition.Center;
        this.InitializeComponent();
        SetLanguage();
        this.tableDataTextBox.AutoExcludeSheetName = true;
        this.tableDataTextBox.PreferModifyRangeReference = false;

        if (spread != null)
        {
            // Row and column of the active cell, used to look up the table that contains it.
            int r = spread.ActiveSheet.ActiveCell.Row.Index;
            int c = spread.ActiveSheet.ActiveCell.Column.Index;

            // Leaves m_tableView null and the text box empty; the workbook's modeless flag is also
            // left unset.
            if (r < 0 || c < 0)
            {
                return;
            }

            this.m_tableView = spread.ActiveSheet.GetTable(r, c);
            if (this.m_tableView == null)
            {
                // No table at the active cell is an error: the constructor throws with a localized
                // message, so no form is returned.
                throw new Exception(m_resources.GetString("NotActiveTable"));
            }

            // If the pending cell edit can't be ended, the text box stays empty and the modeless
            // flag is not set.
            if (!spread.StopCellEditing())
            {
                return;
            }
            // GetFormula takes an array of ranges, so the single data range is wrapped in one.
            CellRange[] dataRanges = new CellRange[] { m_tableView.DataRange };

            string text = this.GetFormula(dataRanges);

            // The leading "=" is trimmed again in okButton_Click before the text is parsed.
            this.tableDataTextBox.Text = "=" + text;
            spread.GetRootWorkbook().IsModelessFormShowing = true;
        }
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // Sizing runs after base.OnLoad, once the text box has its real height.
        ResizeForm();
    }

    /// <summary>
    /// Makes the first layout row as tall as the text box, then sets the client height to the sum
    /// of all row heights plus the top and bottom padding. Example: a text box 23 high gives
    /// 23+29+50+24 = 126, plus 6+6 padding = 138. The width is kept, and the layout panel gets that
    /// width minus the left and right padding.
    /// </summary>
    private void ResizeForm()
    {
        int textBoxHeight = this.tableDataTextBox.Height;
        this.mtb.RowStyles[0].Height = textBoxHeight;
        int height = 0;
        for (int i = 0, count = mtb.RowStyles.Count; i < count; i++)
        {
            height += (int)mtb.RowStyles[i].Height;
        }
        this.ClientSize = new Size(ClientSize.Width, height+Padding.Top+Padding.Bottom);
        mtb.Width = this.ClientSize.Width - Padding.Left - Padding.Right;
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {          
        // When compact mode toggles, focus returns to the active text box.
        if (e.PropertyName == "CompactMode")
        {
            this.ActiveTextBox.Focus();
        }
        base.OnPropertyChanged(e);
    }

    protected override void OnShown(EventArgs e)
    {
        // The saved position is applied before base.OnShown runs.
        if (m_location.X != int.MinValue && m_location.Y != int.MinValue)
        {
            Location = m_location;
        }
        base.OnShown(e);

        if (spread != null)
        {
            this.ActiveControl = this.tableDataTextBox;
            this.tableDataTextBox.Focus();
        }
    }

    /// <summary>
    /// Clears IsModelessFormShowing through spread.ActiveView and repaints the spreadsheet. This
    /// runs for OK and Cancel alike.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
        if (spread != null)
        {
            this.spread.ActiveView.IsModelessFormShowing = false;
            this.spread.Invalidate();
        }
        base.OnClosed(e);
    }
    
    /// <summary>
    /// Looks at the row just below the range. Returns true if that row is inside the sheet and
    /// holds a non-null value in any of the range's columns. Example: Row 5 with RowCount 3 checks
    /// row 8. Returns false for a null range.
    /// </summary>
    private bool CheckFooter(FarPoint.Win.Spread.Model.CellRange footerRange, SheetView sheetView)
    {
        if (footerRange != null)
        {
            int row = footerRange.Row + footerRange.RowCount;
            if (row >= sheetView.RowCount)
            {
                return false;
            }
            for (int i = footerRange.Column; i < footerRange.Column + footerRange.ColumnCount; i++)
            {
                if (sheetView.GetValue(footerRange.Row + footerRange.RowCount, i) != null)
                { 
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Looks at the sheet's last row, not a row of the range, within the range's columns.
    /// </summary>
    private bool CheckRowContainsValue(FarPoint.Win.Spread.Model.CellRange range, SheetView view)
    {
        if (range != null)
        {
            for (int column = range.Column; column < range.Column + range.ColumnCount; column++)
            {
                if (view.GetValue(view.RowCount - 1, column) != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Like CheckRowContainsValue, but it looks for a table, not a value, in the sheet's last row.
    /// </summary>
    private bool CheckRowContainsTable(FarPoint.Win.Spread.Model.CellRange range, SheetView view)
    {
        if (range != null)
        {
            for (int column = range.Column; column < range.Column + range.ColumnCount; column++)
            {
                if (view.GetTable(view.RowCount - 1, column) != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true if any cell inside the range holds a non-null value.
    /// </summary>
    private bool CheckShrinkContainsValue(FarPoint.Win.Spread.Model.CellRange range, SheetView view)
    {
        if (range != null)
        {
            for (int row = range.Row; row < range.Row + range.RowCount; row++)
            {
                for (int column = range.Column; column < range.Column + range.ColumnCount; column++)
                {
                    if (view.GetValue(row, column) != null)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private void okButton_Click(object sender, EventArgs e)
    {
        // No table was found when the form opened, so there is nothing to resize and the form just
        // closes.
        if (this.m_tableView == null)
        {
            DialogResult = DialogResult.None;
            Close();
            return;
        }

        ResourceManager resources = SpreadResources.ResourceStrings2;

        TableResizeUndoAction undo = null;

        // May be null. The resize then runs directly, with no undo action.
        SpreadView sv = spread.ActiveView.GetActiveWorkbook() as SpreadView;

        // Empty text does not close the form. Unless the form is in compact mode, it switches the
        // spreadsheet into modeless range selection.
        if (!string.IsNullOrEmpty(this.tableDataTextBox.Text))
        {
            try
            {
                #region Check Area
                FarPoint.Win.Spread.SheetView activeSheet = null;
                List<FarPoint.Win.Spread.Model.CellRange> tmpRanges = new List<FarPoint.Win.Spread.Model.CellRange>();
                 
                try
                {
                    // Parsing fills activeSheet and tmpRanges. A structured table reference is
                    // rejected as overlapping, and any parse failure is reported as an invalid
                    // range.
                    Expression expTemp = this.GetExpression(tableDataTextBox.Text.Trim(new char[] { '=' }), out activeSheet, tmpRanges, true);
                    if (expTemp is TableReferenceExpression)
                    {
                        warmingMessageBox(resources.GetString("Table.TableCreaterForm.OverlapOtherTable"));
                        return;
                    }
                }
                catch (Exception)
                {
                    warmingMessageBox(resources.GetString("Table.TableCreaterForm.RangeInvalid"));
                    return;
                }

                //marks the role of check the range
                int msgFlag = 0;
                bool isOverlap = false;

                // The text must name exactly one range, and it must resolve to a sheet.
                if (tmpRanges.Count != 1 || activeSheet == null)
                {
                    warmingMessageBox(resources.GetString("Table.TableCreaterForm.RangeInvalid"));
                    return;
                }
                // Returns true when the new range collides with another table; msgFlag and
                // isOverlap are filled by reference.
                bool isOutOfArea = TableCreatorForm.IntersectsTable(activeSheet, this.m_tableView, tmpRanges[0], ref msgFlag, ref isOverlap);
                             
                //returning validation of  range message when range is not valid.
                if (isOutOfArea)
                {
                    warmingMessageBox(resources.GetString("Table.TableCreaterForm.OverlapOtherTable"));
                    return;
                }

                #endregion

                FarPoint.Win.Spread.Model.CellRange displayedDataRange = tmpRanges[0];

                FarPoint.Win.Spread.Model.CellRange dataRange = displayedDataRange;

                // left and right are the old and new column counts; top and bottom are the old and
                // new row counts.
                int left = this.m_tableView.DataRange.ColumnCount;
                int right = dataRange.ColumnCount;
                int top = this.m_tableView.DataRange.RowCount;
                int bottom = dataRange.RowCount;

                //check the boundary
                if (right != left)//include expand
                {
                    // Checked only when the width changes. The range needs at least one column,
                    // and the table's first column plus the new width must fit within the sheet's
                    // columns.
                    int minimumWidth = 1;
                    if (right < minimumWidth)//other shrink
                    { 
                        warmingMessageBox(SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
                        return;
                    }

                    if (activeSheet != null && this.m_tableView.FirstColumnIndex + right > activeSheet.ColumnCount)
                    {
                        warmingMessageBox(SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
                        return;
                    }
                }

                if (bottom != top)
                {
                    // The smallest height is one data row, plus one each for a visible header row
                    // and a visible total row, so with both visible it is 3.
                    int minimumHeight = 1;
                    if (this.m_tableView.HeaderRowVisible)
                    {
                        minimumHeight++;
                    }
                    if (this.m_tableView.TotalRowVisible)
                    {
                        minimumHeight++;
                    }
                    if (bottom < minimumHeight)//other shrink
                    {
                        warmingMessageBox(SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
                        return;
                    }

                    if (activeSheet != null && this.m_tableView.FirstRowIndex + bottom > activeSheet.RowCount)
                    {
                        warmingMessageBox(SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
                        return;
                    }
                }

                // The new range must start on the same row as the current data range, so the
                // header row stays put. It must also share at least one column with the old range
                // and span more than one row. Example: old columns 2–5 accept new 4–8 but reject
                // 6–8.
                if (
                    displayedDataRange.Row == this.m_tableView.DataRange.Row
                    && displayedDataRange.Column <= this.m_tableView.DataRange.Column2
                    && displayedDataRange.Column2 >= this.m_tableView.DataRange.Column
                    && displayedDataRange.RowCount > 1)
                {
                    // Shift checks run when the table grows taller or has a visible total row.
                    // They test cell data, then spans, then other tables below the range.
                    if ((displayedDataRange.RowCount > this.m_tableView.DataRange.RowCount) || m_tableView.TotalRowVisible)
                    {
                        //try to check whether the data below the resize range can be shifted.
                        if (!TableCreatorForm.CanShiftDataDown(displayedDataRange, activeSheet))
                        {
                            MessageBox.Show(this.Owner, resources.GetString("Table.ms_CannotShiftData"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        if (!TableCreatorForm.CanShiftSpansDown(displayedDataRange, activeSheet, this.m_tableView.TotalRowVisible, true))
                        {
                            MessageBox.Show(this.Owner, resources.GetString("Table.ms_CannotShiftTable"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        //try to check whether the resize range is overlap with other table.
                        if (!TableCreatorForm.CanShiftTablesDown(this.m_tableView, displayedDataRange, activeSheet))
                        {
                            MessageBox.Show(this.Owner, resources.GetString("Table.ms_CannotShiftTable"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    if (sv != null && sv.AllowUndoInternal)
                    {
                        int n;
                        // When a table with a visible total row shrinks, one extra row is added to
                        // the row count given to the undo action. The direct Resize path has no
                        // such adjustment.
                        if (this.m_tableView.TotalRowVisible && this.m_tableView.DataRange.RowCount > displayedDataRange.RowCount)
                        {
                            n = 1;
                        }
                        else
                        {
                            n = 0;
                        }

                        int headerCount = n;

                        undo = new TableResizeUndoAction(this.spread, activeSheet, this.m_tableView, displayedDataRange.RowCount + headerCount, displayedDataRange.ColumnCount, displayedDataRange.Column);
                    }
                    else
                    {
                        // Without undo, the table is resized at once to the new row count, column
                        // count and first column.
                        this.m_tableView.Resize(displayedDataRange.RowCount, displayedDataRange.ColumnCount, displayedDataRange.Column);
                    }
                }
                else
                {
                    // Covers a range that moves the header row, shares no columns with the table,
                    // or has only one row.
                    string noteInfoErrorMessage = m_resources.GetString("NoteInfoErrorMessage");
                    warmingMessageBox(noteInfoErrorMessage);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Out-of-range and parse errors get their own localized messages; any other error
                // shows its own message text. The form stays open in every case.
                if (ex is ArgumentOutOfRangeException)
                {
                    warmingMessageBox(SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
                }
                else if (ex is ParseException)
                {
                    warmingMessageBox(resources.GetString("Table.TableCreaterForm.RangeInvalid"));
                }
                else
                {
                    warmingMessageBox(ex.Message);
                }
                return;
            }
        }
        else
        {
            if (spread != null && !this.CompactMode)
            {
                spread.ActiveView.IsModelessSelecting = true;
            }
            return;
        }
        // In the undo path, the action is passed to the undo manager only after the form has
        // closed.
        this.Close();
        if (undo != null)
        {
            sv.UndoManager.PerformUndoAction(undo);
        }
    }   
   
    /// <summary>
    /// Shows a warning owned by the form's owner, then returns focus to the text box so the user
    /// can edit the range.
    /// </summary>
    private void warmingMessageBox(string message)
    {
        MessageBox.Show(this.Owner, message, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        this.tableDataTextBox.Focus();
    }

    /// <summary>
    /// Closing alone is enough: OnClosed clears the modeless flag.
    /// </summary>
    private void cancelButton_Click(object sender, EventArgs e)
    {
        this.Close();
    }
}
