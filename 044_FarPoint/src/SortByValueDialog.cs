/*
 * Lets the user choose ascending or descending order, and a top-to-bottom or left-to-right
 * direction, for sorting a pivot table by the values at one clicked pivot cell, then applies that
 * sort. The constructor stores the spread, pivot table and cell, and picks a starting direction
 * from whether the table has row fields. The Load handler preselects radios from the clicked
 * field's automatic sort order, wires the change handlers, localizes the texts and builds the
 * description. Each radio change reruns UpdateDescriptionText, which gets sort indexes from
 * PivotTableHelper2 and fills a localized template with field and item captions. OK asks the
 * helper again and runs a PivotTableCommand.SortField command through the spread's undo manager.
 */
using System;
using System.Data;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.CellType;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread.Design;
using FarPoint;
using System.Security.Permissions;
using FarPoint.Excel;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;

partial class SortByValueDialog
    : Form
{
    /// <summary>
    /// The pivot table, clicked cell and spread are supplied by the caller and read by every
    /// handler; the dialog never replaces them.
    /// </summary>
    GrapeCity.Spreadsheet.PivotTables.IPivotTable _pivotTable;
    GrapeCity.Spreadsheet.API.PivotTables.IPivotCell _pivotCell;
    RalraNo _spread;
    /// <summary>
    /// Current sort direction. The constructor sets it and Sort_OrientationChanged updates it;
    /// UpdateDescriptionText and HandleOkClick both pass it to the index helper, so the text shown
    /// and the sort applied follow the same direction.
    /// </summary>
    SortOrientation _sortOrientation;

    public SortByValueDialog(RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable, GrapeCity.Spreadsheet.API.PivotTables.IPivotCell pivotCell)
    {
        _spread = spread;
        _pivotTable = pivotTable;
        _pivotCell = pivotCell;
        // With at least one row field the start is Column (top to bottom); for example, one row
        // field and two column fields gives Column, and no row fields gives Row.
        if (_pivotTable.RowFields.Count > 0)
            _sortOrientation = SortOrientation.Column;
        else
            _sortOrientation = SortOrientation.Row;
        // Must run before the next line, because the radio button fields are null until
        // InitializeComponent creates them.
        InitializeComponent();
        // The change handlers are not attached yet, so this only sets the visual state and leaves
        // _sortOrientation as chosen above.
        _rdTopToBottom.Checked = true;
    }

    /// <summary>
    /// CheckedChanged fires on the button being unchecked as well as the one being checked; the
    /// Checked tests make only the newly selected button update the direction, so the text is
    /// rebuilt once per switch.
    /// </summary>
    private void Sort_OrientationChanged(object sender, EventArgs e)
    {
        if (sender == _rdLeftToRight)
        {
            if (_rdLeftToRight.Checked)
            {
                _sortOrientation = SortOrientation.Row;
                UpdateDescriptionText();
            }
        }
        else if (sender == _rdTopToBottom)
        {
            if (_rdTopToBottom.Checked)
            {
                _sortOrientation = SortOrientation.Column;
                UpdateDescriptionText();
            }
        }
    }
    /// <summary>
    /// The order itself is not stored here: UpdateDescriptionText and HandleOkClick read it from
    /// _rdSmallToLargest, so this handler only refreshes the text, and only for the newly checked
    /// button.
    /// </summary>
    private void Radio_CheckedChanged(object sender, EventArgs e)
    {
        if (sender == _rdLargestToSmallest)
        {
            if (_rdLargestToSmallest.Checked)
            {
                UpdateDescriptionText();
            }
        }
        else if (sender == _rdSmallToLargest)
        {
            if (_rdSmallToLargest.Checked)
            {
                UpdateDescriptionText();
            }
        }
    }

    /// <summary>
    /// Sets up the radios from the clicked cell before any handler is attached, so none of these
    /// programmatic Checked changes triggers a description update or changes _sortOrientation.
    /// </summary>
    private void PivotTableSortByValue_Load(object sender, EventArgs e)
    {
        IPivotCell pivotCell = _pivotCell;
        IPivotTable pivotTable = _pivotTable;
        FieldSortType sortFieldType = FieldSortType.None;
        SortOrientation sortOrientation = SortOrientation.Column;
        switch (pivotCell.PivotCellType)
        {
            // For a value cell, the direction can only be chosen when the table has both row and
            // column fields; with either kind missing, both direction radios are disabled.
            case PivotCellType.Value:
                {
                    if (pivotTable.RowFields.Count == 0 || pivotTable.ColumnFields.Count == 0)
                    {
                        sortOrientation = SortOrientation.Column;
                        _rdTopToBottom.Enabled = false;
                        _rdLeftToRight.Enabled = false;
                    }

                    // Takes the automatic sort order of the field behind the innermost row item,
                    // the last entry in RowItems. For example, with row items East and Q1, Q1's
                    // field decides.
                    if (pivotTable.RowFields.Count > 0)
                    {
                        IPivotItems rowItems = pivotCell.RowItems;
                        if (rowItems != null && rowItems.Count > 0)
                        {
                            var pivotField = pivotTable.PivotFields[rowItems[rowItems.Count - 1].Field.Index];
                            if (pivotField.AutoSortOrder != FieldSortType.None)
                            {
                                sortFieldType = pivotField.AutoSortOrder;
                            }
                        }
                    }
                    // Column items are only consulted when no row field gave an order, so a row
                    // field's order takes priority.
                    if (sortFieldType == FieldSortType.None && pivotTable.ColumnFields.Count > 0)
                    {
                        IPivotItems columnItems = pivotCell.ColumnItems;
                        if (columnItems != null && columnItems.Count > 0)
                        {
                            int iField = columnItems[columnItems.Count - 1].Field.Index;
                            var pivotField = pivotTable.PivotFields[columnItems[columnItems.Count - 1].Field.Index];
                            if (pivotField.AutoSortOrder != FieldSortType.None)
                            {
                                sortFieldType = pivotField.AutoSortOrder;
                            }
                        }
                    }
                    if (sortFieldType == FieldSortType.Descending)
                    {
                        _rdLargestToSmallest.Checked = true;
                    }
                }
                break;
            // A cell of the data pivot field keeps the order radios but cannot change the
            // direction.
            case PivotCellType.DataPivotField:
                _rdTopToBottom.Enabled = false;
                _rdLeftToRight.Enabled = false;
                break;
            default:
                break;
        }
        // Only Descending selects largest to smallest; Ascending or None leaves smallest to
        // largest. Both radios are set explicitly so exactly one is checked.
        if (sortFieldType == FieldSortType.Descending)
        {
            _rdLargestToSmallest.Checked = true;
            _rdSmallToLargest.Checked = false;
        }
        else
        {
            _rdSmallToLargest.Checked = true;
            _rdLargestToSmallest.Checked = false;
        }

        // sortOrientation starts as Column and no case above assigns it, so top to bottom is the
        // radio checked here.
        if (sortOrientation == SortOrientation.Column)
        {
            _rdTopToBottom.Checked = true;
            _rdLeftToRight.Checked = false;
        }
        else
        {
            _rdTopToBottom.Checked = false;
            _rdLeftToRight.Checked = true;
        }
        // Attached only after the initial state is in place, so later changes come from the user.
        _rdLargestToSmallest.CheckedChanged += Radio_CheckedChanged;
        _rdSmallToLargest.CheckedChanged += Radio_CheckedChanged;
        _rdLeftToRight.CheckedChanged += Sort_OrientationChanged;
        _rdTopToBottom.CheckedChanged += Sort_OrientationChanged;
        // Localized texts replace the designer defaults first, and then the description is built
        // once for the preselected options.
        AssignText();
        UpdateDescriptionText();
    }

    /// <summary>
    /// Picks a localized template from the helper's indexes, the direction and the shape of the
    /// clicked cell, fills it with captions, and writes it to _lblDescription. Each path returns
    /// after writing, so only one template applies. Placeholder order differs between templates, so
    /// resource strings must match the argument order used here.
    /// </summary>
    private void UpdateDescriptionText()
    {
        var resources = new MultilingualResourcesManager(typeof(SortByValueDialog));
        IPivotCell pivotCell = _pivotCell;
        IPivotTable pivotTable = _pivotTable;
        int pvtFieldIndex = -1;
        int pvtDataFieldIndex = -1;
        IWorksheet sheet = _spread.ActiveSheet.AsWorksheet();
        // Ascending only when smallest to largest is checked; any other state counts as
        // Descending.
        FieldSortType fieldSortOrder = _rdSmallToLargest.Checked == true ? FieldSortType.Ascending : FieldSortType.Descending;

        // The two index outputs decide the branch below: a field index of -2 takes the first
        // branch, and any other value is used directly as an index into PivotFields.
        PivotTableHelper2.TryGetSortIndexes(pivotTable, pivotCell, _sortOrientation, out pvtFieldIndex, out pvtDataFieldIndex, out var sortType, out bool isTotalGrandCall);
        var strSortOrder = resources.GetString(fieldSortOrder == FieldSortType.Ascending ? "lblAscending" : "lblDescending");

        // In this branch a data field index of -1 produces the generic summary text and returns
        // before DataFields is ever indexed.
        if (pvtFieldIndex == -2)
        {
            if (_sortOrientation == SortOrientation.Column)
            {
                if (pvtDataFieldIndex == -1)
                {
                    _lblDescription.Text = string.Format(resources.GetString("lblDescriptionColumnSummary"), strSortOrder);
                    return;
                }
                IPivotItems columnItems = pivotCell.ColumnItems;
                string s = "";
                string strRefOrder = "Values";
                string valueFieldName = pivotTable.DataFields[pvtDataFieldIndex].Caption;
                int i, n;
                // Column item captions are joined with colons, outer to inner. For example, items
                // North and Q2 give "North:Q2".
                if (columnItems != null && (n = columnItems.Count) > 0)
                {
                    s = columnItems[0].Caption;

                    for (i = 1; i < n; ++i)
                        s += ":" + columnItems[i].Caption;

                    var description = resources.GetString("lblDescriptionRow");
                    _lblDescription.Text = String.Format(description, valueFieldName, strSortOrder, s, strRefOrder);
                    return;
                }
                else
                {
                    // With no column items, a grand-total cell gets the "sort total for" text,
                    // which uses the field caption twice; otherwise the top/bottom template is
                    // used with "Values" as its first argument.
                    if (isTotalGrandCall)
                    {
                        var fieldName = pivotTable.DataFields[pvtDataFieldIndex].Caption;
                        var description = resources.GetString("lblDescriptionSortTotalFor");
                        _lblDescription.Text = String.Format(description, fieldName, fieldName, strSortOrder, strRefOrder);
                        return;
                    }

                    var australianDescription = resources.GetString("lblDescriptionTopBottom");
                    _lblDescription.Text = string.Format(australianDescription, strRefOrder, valueFieldName, strSortOrder);
                }
            }
            else
            {
                if (pvtDataFieldIndex == -1)
                {
                    _lblDescription.Text = string.Format(resources.GetString("lblDescriptionColumnSummary"), strSortOrder);
                    return;
                }
                var strRefOrder = "Values";
                var valueFieldName = pivotTable.DataFields[pvtDataFieldIndex].Caption;
                IPivotItems rowItems = pivotCell.RowItems;
                string s = "";
                int i, n;
                // Before joining the row captions, this checks the cell in the same row at the
                // first column of TableRange1. If that cell is a subtotal, its displayed text
                // becomes the label in place of the joined captions.
                if (rowItems != null && (n = rowItems.Count) > 0)
                {
                    {
                        IWorksheet worksheet = _spread.ActiveSheet.AsWorksheet();
                        var test = worksheet.Cells[pivotCell.Range.Row, _pivotTable.TableRange1.Column].PivotCell;
                        if(test.PivotCellType == PivotCellType.Subtotal)
                        {
                            var description = resources.GetString("lblDescriptionColumn");
                            _lblDescription.Text = String.Format(description, valueFieldName, strSortOrder, test.Range.Text, strRefOrder);
                            return;
                        }
                    }

                    s = rowItems[0].Caption;
                    for (i = 1; i < n; ++i)
                        s += ":" + rowItems[i].Caption;

                    var description2 = resources.GetString("lblDescriptionColumn");
                    _lblDescription.Text = String.Format(description2, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder, s, strRefOrder);
                    return;
                }
                else
                {
                    if (isTotalGrandCall)
                    {
                        var fieldName = pivotTable.DataFields[pvtDataFieldIndex].Caption;
                        var description = resources.GetString("lblDescriptionSortTotalFor");
                        _lblDescription.Text = String.Format(description, fieldName, fieldName, strSortOrder, strRefOrder);
                        return;
                    }

                    var englishDescription = resources.GetString("lblDescriptionTopBottom");
                    _lblDescription.Text = string.Format(englishDescription, strRefOrder, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder);
                }
            }
        }
        else
        {
            // Here the helper returned a real pivot field index, and its caption fills the last
            // placeholder of the row and column templates.
            var fieldName = pivotTable.PivotFields[pvtFieldIndex].Caption;
            if (_sortOrientation == SortOrientation.Column)
            {
                IPivotItems columnItems = pivotCell.ColumnItems;
                if (columnItems != null)
                {
                    int n;
                    if ((n = columnItems.Count) > 0)
                    {
                        bool isSubtotal = false;
                        // Holds the table's top row number. The loop scans one row per column
                        // field in the clicked cell's column, and the first subtotal cell found
                        // supplies the label text.
                        int columnIndex = this._pivotTable.TableRange1.Row;
                        for (int i = 0, n2 = this._pivotTable.ColumnFields.Count; i < n2; ++i)
                        {
                            var cell = this._spread.ActiveSheet.AsWorksheet().Cells[columnIndex + i, pivotCell.Range.Column];
                            var pcell = cell.PivotCell;
                            if (pcell.PivotCellType == PivotCellType.Subtotal)
                            {
                                String description = resources.GetString("lblDescriptionRow");
                                _lblDescription.Text = String.Format(description, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder, pcell.Range.Text, fieldName);
                                isSubtotal = true;
                                break;
                            }
                        }

                        if (isSubtotal)
                        {
                            return;
                        }

                        var columnLabel = columnItems[0].Caption;
                        for (int i = 1; i < n; ++i)
                            columnLabel += ":" + columnItems[i].Caption;

                        String description2 = resources.GetString("lblDescriptionRow");
                        _lblDescription.Text = String.Format(description2, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder, columnLabel, fieldName);
                        return;
                    }
                }

                // Reached when there are no column items; a grand-total cell gets the "sort total
                // by" text.
                if (isTotalGrandCall)
                {
                    String description = resources.GetString("lblDescriptionSortTotalBy");
                    _lblDescription.Text = String.Format(description, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder);
                    return;
                }

                // Applies when the data field sits in the row area, the innermost row item's field
                // is positioned just before it, and the clicked cell belongs to a data field. The
                // joined row captions are then reported with "Values".
                var dataPivotField = pivotTable.DataPivotField;
                if (dataPivotField != null && dataPivotField.Orientation == PivotFieldOrientation.RowField)
                {
                    IPivotItems rowItems = this._pivotCell.RowItems;
                    IPivotField fieldParent = this._pivotCell.PivotField;
                    if (rowItems != null)
                    {
                        int n = rowItems.Count;
                        if (n > 0 && rowItems[n - 1].Field.Position == dataPivotField.Position - 1
                            && fieldParent != null && fieldParent.Orientation == PivotFieldOrientation.DataField)
                        {
                            string rowLabel = rowItems[0].Caption;
                            for (int i = 1; i < n; ++i)
                                rowLabel += ":" + rowItems[i].Caption;
                            String description = resources.GetString("lblDescriptionSortFor");
                            _lblDescription.Text = String.Format(description, "Values", rowLabel, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder);
                            return;
                        }
                    }
                }

                // Fallback when no more specific case matched: the top/bottom template with the
                // field caption first.
                String englishDescription = resources.GetString("lblDescriptionTopBottom");
                _lblDescription.Text = string.Format(englishDescription, fieldName, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder);
                return;
            }
            else
            {
                // Row orientation: row item captions are joined with colons. For example, East and
                // Q1 give "East:Q1".
                IPivotItems rowItems = pivotCell.RowItems;
                if (rowItems != null)
                {
                    int n;
                    if ((n = rowItems.Count) > 0)
                    {
                        string rowLabel = "";
                        if (rowItems != null)
                        {
                            int rowItemCount = 0;
                            if ((rowItemCount = rowItems.Count) > 0)
                            {
                                rowLabel = rowItems[0].Caption;
                                for (int i = 1; i < rowItemCount; ++i)
                                    rowLabel += ":" + rowItems[i].Caption;
                            }
                        }
                        String description = resources.GetString("lblDescriptionColumn");
                        _lblDescription.Text = String.Format(description, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder, rowLabel, fieldName);
                        return;
                    }
                }

                if (isTotalGrandCall)
                {
                    String description = resources.GetString("lblDescriptionSortTotalBy");
                    _lblDescription.Text = String.Format(description, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder);
                    return;
                }

                // Without row items, the cell at the first column of TableRange1 in the clicked
                // row is checked; if it is a grand total, its displayed text becomes the label.
                IWorksheet worksheet = _spread.ActiveSheet.AsWorksheet();
                IPivotCell test = worksheet.Cells[pivotCell.Range.Row, _pivotTable.TableRange1.Column].PivotCell;
                if (test.PivotCellType == PivotCellType.GrandTotal)
                {
                    String description = resources.GetString("lblDescriptionColumn");
                    _lblDescription.Text = String.Format(description, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder, test.Range.Text, fieldName);
                    return;
                }

                String englishDescription = resources.GetString("lblDescriptionTopBottom");
                _lblDescription.Text = string.Format(englishDescription, fieldName, pivotTable.DataFields[pvtDataFieldIndex].Caption, strSortOrder);
            }
        }
    }

    /// <summary>
    /// Replaces the designer's placeholder texts with localized strings. The button captions come
    /// from LocalizedStrings, not from this dialog's resources.
    /// </summary>
    private void AssignText()
    {
        var resources = new MultilingualResourcesManager(typeof(SortByValueDialog));
        this.Text = resources.GetString("Title.Text");
        _lblLineSortOption.Text = resources.GetString("GroupSortOptions.Text");
        _lblLineSortDirection.Text = resources.GetString("GroupSortDirection.Text");
        _rdSmallToLargest.Text = resources.GetString("RadioSmallestToLargest.Text");
        _rdLargestToSmallest.Text = resources.GetString("RadioLargestToSmallest.Text");
        _rdLeftToRight.Text = resources.GetString("RadioLeftToRight.Text");
        _rdTopToBottom.Text = resources.GetString("RadioTopToBottom.Text");
        _lblSummary.Text = resources.GetString("LabelSummary.Text");
        this._btnOk.Text = LocalizedStrings.m_ae("Button.OK");
        this._btnCancel.Text = LocalizedStrings.m_ae("Button.Cancel");
    }

    /// <summary>
    /// Recomputes the sort indexes from the current direction, builds a sort command and runs it
    /// through the spread's undo manager, then sets DialogResult to OK.
    /// </summary>
    private void HandleOkClick(object sender, EventArgs e)
    {
        IPivotCell pivotCell = _pivotCell;
        IPivotTable pivotTable = _pivotTable;
        int pvtFieldIndex = -1;
        int pvtDataFieldIndex = -1;
        FieldSortType fieldSortOrder = _rdSmallToLargest.Checked == true ? FieldSortType.Ascending : FieldSortType.Descending;
        SortType sortType;
        Command sortCommand;
        // The helper's first index output is received into pvtDataFieldIndex here and its second
        // into pvtFieldIndex. SortField gets the first as its second argument and the second as
        // its fourth.
        PivotTableHelper2.TryGetSortIndexes(pivotTable, pivotCell, _sortOrientation, out pvtDataFieldIndex, out pvtFieldIndex, out sortType, out bool isTotalGrandCall);
        sortCommand = PivotTableCommand.SortField(this._pivotTable, pvtDataFieldIndex, fieldSortOrder, pvtFieldIndex, sortType);
        this._spread.UndoManager.Execute(sortCommand);
        // Setting DialogResult closes a modally shown form with OK; Cancel closes it through the
        // designer's DialogResult on the Cancel button.
        DialogResult = DialogResult.OK;
    }
};
