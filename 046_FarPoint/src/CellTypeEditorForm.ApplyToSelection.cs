/*
 * Applies a cell type or a value to whatever is selected in a spreadsheet control, and supplies
 * the small UI handlers of the cell type editor dialog. ApplyCellType and SetSelectedValue both
 * walk every selection range, normalize it with GetNormalizedRange and act on it. Both then raise
 * a style state change through the workbook set's UI manager so the UI can refresh, and with no
 * selection they act on the active cell alone. IsCellSelection classifies ranges by the same
 * shapes, where a row or column of -1 marks whole columns, whole rows or the whole sheet. The
 * remaining members show format settings in property grids, rebuild the multi-column combo
 * preview, keep the preview text box length in step with the radio buttons and draw divider lines.
 */
using System;
using System.Drawing;
using System.Globalization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

#region CellTypeEditorForm

internal partial class CellTypeEditorForm : System.Windows.Forms.Form
{
    #region "Procedures and Functions"
    #region "Private"
    /// <summary>
    /// Static, so it works on any control passed in. bLocked only ever sets Locked to true, so
    /// false leaves the existing lock state untouched. strCaption is used only for barcode types
    /// applied to whole rows or columns.
    /// </summary>
    public static void ApplyCellType(RalraNo ralraNo, ICellType celltype, bool bLocked = false, string strCaption = null)
    {
        CellRange selectedRange = null;
        int nSelCount = 0;
        int j = 0;
        int i = 0;
        int r = 0;
        // Each normalized range is handled by its shape. Row and Column both -1 change the sheet's
        // default style, Column -1 alone changes whole rows and Row -1 alone changes whole
        // columns. Anything else is treated as a block of cells.
        nSelCount = Convert.ToInt32(ralraNo.ActiveSheet.SelectionCount);
        if (nSelCount > 0)
        {
            for (j = 0; j <= nSelCount - 1; j++)
            {
                selectedRange = ralraNo.ActiveSheet.GetSelection(j);
                if (ralraNo != null)
                {
                    selectedRange = GetNormalizedRange(ralraNo, selectedRange, false, false);
                }
                if (selectedRange.Column == -1 && selectedRange.Row == -1)
                {
                    // The whole-sheet case writes only the default style, not each cell.
                    ralraNo.ActiveSheet.DefaultStyle.CellType = celltype;
                    if (bLocked)
                    {
                        ralraNo.ActiveSheet.DefaultStyle.Locked = bLocked;
                    }
                }
                else if (selectedRange.Column == -1)
                {
                    // Example: a row range with Row 4 and RowCount 3 sets the cell type on rows 4,
                    // 5 and 6.
                    for (r = 0; r <= selectedRange.RowCount - 1; r++)
                    {
                        ralraNo.ActiveSheet.Rows[r + selectedRange.Row].CellType = celltype;
                        if (celltype is BarCodeCellType)
                        {
                            // For a barcode type every cell across the row gets the caption as its
                            // text; when strCaption is null or empty the loop still runs but
                            // writes nothing.
                            for (i = 0; i <= ralraNo.ActiveSheet.ColumnCount - 1; i++)
                            {
                                if (!string.IsNullOrEmpty(strCaption))
                                {
                                    ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i].Text = strCaption;
                                }
                            }

                        }
                        if (bLocked)
                        {
                            ralraNo.ActiveSheet.Rows[r + selectedRange.Row].Locked = bLocked;
                        }
                    }
                }
                else if (selectedRange.Row == -1)
                {
                    // Column counterpart of the row case: ColumnCount columns starting at Column,
                    // with the barcode caption written down every row of each.
                    for (i = 0; i <= selectedRange.ColumnCount - 1; i++)
                    {
                        ralraNo.ActiveSheet.Columns[i + selectedRange.Column].CellType = celltype;
                        if (celltype is BarCodeCellType)
                        {
                            for (r = 0; r <= ralraNo.ActiveSheet.RowCount - 1; r++)
                            {
                                if (!string.IsNullOrEmpty(strCaption))
                                {
                                    ralraNo.ActiveSheet.Cells[r, i + selectedRange.Column].Text = strCaption;
                                }
                            }
                        }
                        if (bLocked)
                        {
                            ralraNo.ActiveSheet.Columns[i + selectedRange.Column].Locked = bLocked;
                        }

                    }
                }
                else
                {
                    // The per-cell path is taken when the legacy Style behaviour flag is set, when
                    // rows or columns have view index mappings, or when the new type is barcode or
                    // multi-column combo. Those two types are the ones whose settings are carried
                    // over below. Otherwise the cell type is applied after the loop through an
                    // undoable format command.
                    bool noLegacyOperation = (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) != 0 || ralraNo.ActiveSheet.Models.IsAnyColumnViewIndexSet() || ralraNo.ActiveSheet.Models.IsAnyRowViewIndexSet()
                        || celltype is BarCodeCellType || celltype is MultiColumnComboBoxCellType;

                    // Example: Row 2 and Column 3 with two rows and two columns visits cells
                    // (2,3), (2,4), (3,3) and (3,4). Locking is applied here on both paths.
                    for (r = 0; r <= selectedRange.RowCount - 1; r++)
                    {
                        for (i = 0; i <= selectedRange.ColumnCount - 1; i++)
                        {
                            if (noLegacyOperation)
                            {
                                // Replacing a barcode cell with a barcode type keeps the old
                                // cell's DisplayMode, Resolution, ModuleSize, MinimumHeight and
                                // BarAdjust. These are read into a temporary object first, because
                                // assigning the new type discards the old one.
                                if (celltype is BarCodeCellType && ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType is BarCodeCellType)
                                {
                                    BarCodeCellType cellTypeTemp = new BarCodeCellType();
                                    cellTypeTemp.DisplayMode = ((BarCodeCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).DisplayMode;
                                    cellTypeTemp.Resolution = ((BarCodeCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).Resolution;
                                    cellTypeTemp.ModuleSize = ((BarCodeCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ModuleSize;
                                    cellTypeTemp.MinimumHeight = ((BarCodeCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).MinimumHeight;
                                    cellTypeTemp.BarAdjust = ((BarCodeCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).BarAdjust;

                                    // Every cell in the range receives its own copy of celltype,
                                    // so the copied-back values stay with that cell.
                                    ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType = (BarCodeCellType)((BarCodeCellType)celltype).Clone();
                                    ((BarCodeCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).DisplayMode = cellTypeTemp.DisplayMode;
                                    ((BarCodeCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).Resolution = cellTypeTemp.Resolution;
                                    ((BarCodeCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ModuleSize = cellTypeTemp.ModuleSize;
                                    ((BarCodeCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).MinimumHeight = cellTypeTemp.MinimumHeight;
                                    ((BarCodeCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).BarAdjust = cellTypeTemp.BarAdjust;
                                }
                                else if (celltype is MultiColumnComboBoxCellType && ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType is MultiColumnComboBoxCellType)
                                {
                                    // Same carry-over for multi-column combo cells: the existing
                                    // cell's list layout and data source settings survive, and
                                    // everything else comes from the new type.
                                    MultiColumnComboBoxCellType cellTypeTemp = new MultiColumnComboBoxCellType();
                                    cellTypeTemp.ColumnEditName = ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ColumnEditName;
                                    cellTypeTemp.DataColumnName = ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).DataColumnName;
                                    cellTypeTemp.ListBorderStyle = ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ListBorderStyle;
                                    cellTypeTemp.ListResizeColumns = ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ListResizeColumns;
                                    cellTypeTemp.ShowColumnHeaders = ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ShowColumnHeaders;
                                    cellTypeTemp.ShowGridLines = ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ShowGridLines;
                                    cellTypeTemp.DataSourceList = ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).DataSourceList;
                                    cellTypeTemp.DataMemberList = ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).DataMemberList;

                                    // Cloning keeps the per-cell assignments below from reaching
                                    // the shared celltype instance or other cells.
                                    ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType = (MultiColumnComboBoxCellType)((MultiColumnComboBoxCellType)celltype).Clone();
                                    ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ColumnEditName = cellTypeTemp.ColumnEditName;
                                    ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).DataColumnName = cellTypeTemp.DataColumnName;
                                    ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ListBorderStyle = cellTypeTemp.ListBorderStyle;
                                    ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ListResizeColumns = cellTypeTemp.ListResizeColumns;
                                    ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ShowColumnHeaders = cellTypeTemp.ShowColumnHeaders;
                                    ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).ShowGridLines = cellTypeTemp.ShowGridLines;
                                    ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).DataMemberList = cellTypeTemp.DataMemberList;
                                    ((MultiColumnComboBoxCellType)ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType).DataSourceList = cellTypeTemp.DataSourceList;
                                }
                                else
                                {
                                    // When the existing cell holds a different type, the cell
                                    // receives the caller's instance itself, shared with every
                                    // other cell set here.
                                    ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].CellType = celltype;
                                }
                            }
                            if (bLocked)
                            {
                                ralraNo.ActiveSheet.Cells[r + selectedRange.Row, i + selectedRange.Column].Locked = bLocked;
                            }
                        }
                    }

                    // On this path the loop did not set the cells' types; the command applies
                    // celltype through the undo manager, so the change can be undone.
                    if (!noLegacyOperation)
                    {
                        GrapeCity.Spreadsheet.Worksheet worksheet = ralraNo.ActiveSheet.AsWorksheet() as GrapeCity.Spreadsheet.Worksheet;
                        GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand cmd = new GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand(GrapeCity.Spreadsheet.StyleFormat.Empty, worksheet, null, celltype);
                        ralraNo.UndoManager.Execute(cmd);
                    }
                }
            }
        }
        else
        {
            // Without a selection only the active cell changes.
            ralraNo.ActiveSheet.Cells[ralraNo.ActiveSheet.ActiveRowIndex, ralraNo.ActiveSheet.ActiveColumnIndex].CellType = celltype;
            if (bLocked)
            {
                ralraNo.ActiveSheet.Cells[ralraNo.ActiveSheet.ActiveRowIndex, ralraNo.ActiveSheet.ActiveColumnIndex].Locked = bLocked;
            }
        }
         // Runs after every branch. It raises a state change with the Style flag set so UI that
         // depends on cell style can update, and nothing is raised when the workbook set or its UI
         // manager is null.
         var workbookSet = ((GrapeCity.Spreadsheet.Workbook)ralraNo.AsWorkbook()).WorkbookSet;
        if (workbookSet != null)
        {
            var uiManager = (SpreadWinUIManager)workbookSet.UIManager;
            if (uiManager != null)
            {
                var args = new GrapeCity.Spreadsheet.UI.CellStateEventArgs();
                args.Style = true;
                uiManager.OnStateChanged(args);
            }
        }
    }
    /// <summary>
    /// Writes one value into every cell of each selected range as undoable edits; with no selection
    /// it sets the active cell directly, outside the undo manager.
    /// </summary>
    public void SetSelectedValue(object varIns)
    {
        CellRange selectedRange = null;
        int nSelCount = 0;
        int j = 0;
        nSelCount = Convert.ToInt32(this.spread.ActiveSheet.SelectionCount);
        if (nSelCount > 0)
        {
            var worksheet = this.spread.ActiveSheet.AsWorksheet() as GrapeCity.Spreadsheet.Worksheet;
            // An empty worksheet skips all ranges, but the state change below is still raised.
            if (worksheet.RowCount > 0 && worksheet.ColumnCount > 0)
            {
                for (j = 0; j <= nSelCount - 1; j++)
                {
                    selectedRange = this.spread.ActiveSheet.GetSelection(j);
                    if (this.spread != null)
                    {
                        selectedRange = GetNormalizedRange(this.spread, selectedRange, false, false);
                    }

                    // The command takes inclusive end indexes: Row 2 with RowCount 3 covers rows 2
                    // to 4, hence the minus one.
                    var command = new GrapeCity.Spreadsheet.Commands.CellEditCommand(worksheet,
                        selectedRange.Row,
                        selectedRange.Column,
                        selectedRange.Row + selectedRange.RowCount - 1,
                        selectedRange.Column + selectedRange.ColumnCount - 1,
                        varIns, false, 0, null, null);
                    this.spread.UndoManager.Execute(command);
                }
            }
        }
        else
        {
            this.spread.ActiveSheet.SetValue(this.spread.ActiveSheet.ActiveRowIndex,
                this.spread.ActiveSheet.ActiveColumnIndex, varIns);
        }
        var workbookSet = ((GrapeCity.Spreadsheet.Workbook)this.spread.AsWorkbook()).WorkbookSet;
        if (workbookSet != null)
        {
            var uiManager = (SpreadWinUIManager)workbookSet.UIManager;
            if (uiManager != null)
            {
                var args = new GrapeCity.Spreadsheet.UI.CellStateEventArgs();
                args.Style = true;
                uiManager.OnStateChanged(args);
            }
        }
    }
    /// <summary>
    /// Returns true when nothing is selected or when the last normalized range is a block of cells.
    /// It returns false when that range spans whole rows, whole columns or the sheet. Each pass
    /// overwrites the result, so earlier ranges do not affect it.
    /// </summary>
    private bool IsCellSelection()
    {
        bool bIsRowCol = false;
        CellRange selectedRange = null;
        int nSelCount = 0;
        int j = 0;
        nSelCount = Convert.ToInt32(this.spread.ActiveSheet.SelectionCount);
        if (nSelCount > 0)
        {
            for (j = 0; j <= nSelCount - 1; j++)
            {
                selectedRange = this.spread.ActiveSheet.GetSelection(j);
                if (this.spread != null)
                {
                    selectedRange = GetNormalizedRange(this.spread, selectedRange, false, false);
                }
                if (selectedRange.Column == -1 && selectedRange.Row == -1)
                {
                    bIsRowCol = false;
                }
                else if (selectedRange.Column == -1)
                {
                    bIsRowCol = false;
                }
                else if (selectedRange.Row == -1)
                {
                    bIsRowCol = false;
                }
                else
                {
                    bIsRowCol = true;
                }
            }
        }
        else
        {
            bIsRowCol = true;
        }
        return bIsRowCol;
    }

    /// <summary>
    /// Hides the caption, image scale, hint and format controls, and takes the owner's icon when
    /// the form has an owner.
    /// </summary>
    private void InitializeForm(object sender, System.EventArgs e)
    {
        this.GeneralCaptionLabel.Visible = false;
        this.ImageScaleCombo.Visible = false;
        this.GeneralHintLabel.Visible = false;
        this.FormatComboBox.Visible = false;

        if (this.Owner != null)
        {
            this.Icon = this.Owner.Icon;
        }
    }

    private void ClearObjectGrid(object sender, System.EventArgs e)
    {
        this.ListLastPropertyGrid.SelectedObject = null;
    }

    /// <summary>
    /// Clone yields a writable copy, so edits made in the property grid never change the shared
    /// invariant culture format object.
    /// </summary>
    private void ShowInvariantDateFormat(object sender, System.EventArgs e)
    {
        System.Globalization.DateTimeFormatInfo formatProvider = (System.Globalization.DateTimeFormatInfo)System.Globalization.DateTimeFormatInfo.InvariantInfo.Clone();
        this.ListLastPropertyGrid.SelectedObject = formatProvider;
    }

    /// <summary>
    /// Same as the invariant case, starting from the current culture's date format.
    /// </summary>
    private void ShowCurrentDateFormat(object sender, System.EventArgs e)
    {
        System.Globalization.DateTimeFormatInfo formatProvider = (System.Globalization.DateTimeFormatInfo)System.Globalization.DateTimeFormatInfo.CurrentInfo.Clone();
        this.ListLastPropertyGrid.SelectedObject = formatProvider;
    }

    private void ClearFormatGrid(object sender, System.EventArgs e)
    {
        this.FormatPropertyGrid.SelectedObject = null;
    }       

    /// <summary>
    /// Number-format counterpart of the date handlers, also shown on a writable clone.
    /// </summary>
    private void ShowInvariantNumberFormat(object sender, System.EventArgs e)
    {
        System.Globalization.NumberFormatInfo formatProvider = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.InvariantInfo.Clone();
        this.FormatPropertyGrid.SelectedObject = formatProvider;
    }

    private void ShowCurrentNumberFormat(object sender, System.EventArgs e)
    {
        System.Globalization.NumberFormatInfo formatProvider = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
        this.FormatPropertyGrid.SelectedObject = formatProvider;
    }

    /// <summary>
    /// The combo preview is rebuilt only when the inner tab at index 1 becomes selected.
    /// </summary>
    void OnOptionsTabChanged(object sender, System.EventArgs e)
    {
        if (this.FilterRangeInnerTabControl.SelectedIndex == 1)
        {
            BuildMultiColumnComboCellType(true);
        }
    }

    /// <summary>
    /// Any change in the spread rebuilds the preview, keeping it in step with the data shown.
    /// </summary>
    void OnSpreadChanged(object sender, FarPoint.Win.Spread.ChangeEventArgs e)
    {
        BuildMultiColumnComboCellType(true);
    }

    /// <summary>
    /// The first checked radio button, in the order tested, sets the preview box's MaxLength; a
    /// spin value of -1 maps to 32767. The text is then cut to fit, because MaxLength limits only
    /// typing and leaves existing text as it is.
    /// </summary>
    void UpdateMaxLength()
    {
        if (this.ButtonAlignBottomRadio.Checked || this.ButtonAlignCenterRadio.Checked)
        {
            if (this.PreviewValueUpDown.Value != -1)
            {
                this.PreviewTextBox.MaxLength = (int)this.PreviewValueUpDown.Value;
            }
            else
            {
                this.PreviewTextBox.MaxLength = 32767;
            }
        }
        else if (this.ButtonPositionFrontRadio.Checked)
        {
            if (this.PreviewEnabledCheckBox.Checked)
            {
                this.PreviewTextBox.MaxLength = 12;
            }
            else
            {
                this.PreviewTextBox.MaxLength = 13;
            }
        }
        else if (this.ButtonSizeLargeRadio.Checked)
        {
            if (this.PreviewEnabledCheckBox.Checked)
            {
                this.PreviewTextBox.MaxLength = 7;
            }
            else
            {
                this.PreviewTextBox.MaxLength = 8;
            }
        }
        else if (this.ButtonAlignLeftRadio.Checked)
        {
            this.PreviewTextBox.MaxLength = Margin;
        }
        else if (this.ButtonAlignMiddleRadio.Checked)
        {
            // Only spin values 5, 10 and 12 set a limit here. With value 10 the limit is 9 when
            // the box is checked and 10 when it is not. Any other value except -1 clears the text
            // and leaves MaxLength unchanged.
            if (this.PreviewEnabledCheckBox.Checked)
            {
                if (this.PreviewValueUpDown.Value == 5 || this.PreviewValueUpDown.Value == 10 || this.PreviewValueUpDown.Value == 12)
                {
                    this.PreviewTextBox.MaxLength = (int)this.PreviewValueUpDown.Value - 1;
                }
                else if (this.PreviewValueUpDown.Value != -1)
                {
                    this.PreviewTextBox.Text = "";
                }
            }
            else
            {
                if (this.PreviewValueUpDown.Value == 5 || this.PreviewValueUpDown.Value == 10 || this.PreviewValueUpDown.Value == 12)
                {
                    this.PreviewTextBox.MaxLength = (int)this.PreviewValueUpDown.Value;
                }
                else if (this.PreviewValueUpDown.Value != -1)
                {
                    this.PreviewTextBox.Text = "";
                }
            }
        }
        else if (this.ButtonPositionTopRadio.Checked)
        {
            if (this.PreviewEnabledCheckBox.Checked)
            {
                this.PreviewTextBox.MaxLength = 11;
            }
            else
            {
                this.PreviewTextBox.MaxLength = 12;
            }
        }
        else
        {
            this.PreviewTextBox.MaxLength = 32767;
        }
        // Example: with MaxLength 8, "ABCDEFGHIJ" becomes "ABCDEFGH".
        if (this.PreviewTextBox.Text.Length > this.PreviewTextBox.MaxLength)
        {
            this.PreviewTextBox.Text = this.PreviewTextBox.Text.Substring(0, this.PreviewTextBox.MaxLength);
        }
    }

    private bool IsJapaneseCulture
    {
        get
        {
            // Matches culture names that begin with "ja", such as "ja" and "ja-JP".
            return CultureInfo.CurrentCulture.Name.StartsWith("ja");
        }
    }
    #endregion

    #region "Public"

    /// <summary>
    /// Paint handler that draws an etched horizontal line to the right of a control's text: a dark
    /// line at half the text height and a white line one pixel below it.
    /// </summary>
    public static void PaintDividerLine(object sender, System.Windows.Forms.PaintEventArgs e)
    {
        System.Drawing.Pen pen1 = new System.Drawing.Pen(System.Drawing.SystemColors.ControlDark);
        System.Drawing.Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.White);
        int num1 = 0;
        int num2 = 0;
        System.Drawing.StringFormat format1 = new System.Drawing.StringFormat();
        format1.FormatFlags = System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
        System.Windows.Forms.Control control = sender as System.Windows.Forms.Control;
        System.Drawing.SizeF ef1;
        if (control != null)
        {
            // Trailing spaces are measured too, so spaces at the end of the text push the line
            // further right; the measured width is limited to the clip rectangle's width.
            ef1 = e.Graphics.MeasureString(System.Convert.ToString(control.Text), control.Font, e.ClipRectangle.Width, format1);
        }
        else
        {
            ef1 = System.Drawing.SizeF.Empty;
        }
        // Example: text measuring 60.4 by 15 starts the line at x 73 and y 8, since
        // Convert.ToInt32 rounds 7.5 to the even value 8.
        num1 = System.Convert.ToInt32(ef1.Width + 13f);
        num2 = System.Convert.ToInt32(ef1.Height / 2f);
        // When the sender is not a control nothing is drawn, but the pens are still disposed.
        if (control != null)
        {
            e.Graphics.DrawLine(pen1, num1, num2, control.Width, num2);
            e.Graphics.DrawLine(pen2, num1, num2 + 1, control.Width, num2 + 1);
        }
        pen1.Dispose();
        pen2.Dispose();
    }

    /// <summary>
    /// Pairs display text with any value for combo box lists; ToString returns the text, which a
    /// ComboBox shows when no DisplayMember is set.
    /// </summary>
    protected class ComboBoxItem
    {
        private string sText;
        private object oValue;
        public string Text
        {
            get
            {
                return sText;
            }
            set
            {
                sText = value;
            }
        }
        public object Value
        {
            get
            {
                return oValue;
            }
            set
            {
                oValue = value;
            }
        }
        public ComboBoxItem(string text, object value)
        {
            Text = text;
            Value = value;
        }
        public override string ToString()
        {
            return Text;
        }
    }
    #endregion

    #endregion


}
#endregion CellTypeEditorForm
