/*
 * Edits a pivot table's layout through one list of all its fields and four area lists for report
 * filters, columns, rows and values. Fields get there by checking them, by drag and drop, or
 * through context menus. Each edit changes the area lists in place and, unless the defer checkbox
 * is checked, also runs a PivotTableCommand through the spread's UndoManager. In deferred mode
 * nothing reaches the table until the Update button sends the whole layout as one UpdateFields
 * command. SetPivotTable must run before any other use: it binds the table and spread, rebuilds
 * every list from the table and wires the handlers. The _isUpdating flag and the
 * ClearEvent/SetEvent pair keep list edits and the workbook's StateChanged notification from
 * re-entering the handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;

/// <summary>
/// Handles UI for adding/removing fields from a PivotTable.
/// </summary>
internal class PivotFieldsControl : UserControl {
    /// <summary>
    /// Native call used only by _lst_MouseMove, which reads the system drag thresholds through it
    /// before starting a drag.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern int GetSystemMetrics(int nIndex);

    #region Constants

    // Size used to check distance has been dragged.
    private const int SmCxDrag = 68;
    /// <summary>
    /// Neither constant is a pixel count: both are passed as indexes to GetSystemMetrics, and the
    /// returned values are the horizontal and vertical thresholds.
    /// </summary>
    private const int SmCyDrag = 69;

    #endregion

    #region Field

    /// <summary>
    /// Pointer position from the last MouseDown on any of the five lists; _lst_MouseMove measures
    /// from it to tell a drag from a click.
    /// </summary>
    private Point _dragStart;
    /// <summary>
    /// Sentinel sourceIndex of the synthetic summation item that TryCreateValuesField puts in rows
    /// or columns. It is not a valid PivotFields index, so code that indexes PivotFields checks for
    /// it first, and the context menu disables filter, values and settings moves for it.
    /// </summary>
    private const int ValuesFieldIndex = -2;

    // Indicates where is begin drag action in custom ListBox.
    private ListBox _dragSourceListBox;

    /// <summary>
    /// Re-entrancy guard, set while a drop, a check change, a menu command or the Update button is
    /// being handled. OnStateChanged ignores workbook notifications while it is set, so the
    /// commands this control runs do not rebuild the lists mid-edit. Nested ItemCheck events raised
    /// by SetItemChecked also return early.
    /// </summary>
    private bool _isUpdating;

    // PivotTable for this control.
    private IPivotTable _pivotTable;

    // Spread for this control.
    private RalraNo _spread;

    // Indicates position of summation values field.
    private PivotFieldOrientation _valuesOrientation;

    // Indicate the text of search box.
    private string _searchText;

    // Indicates all fields of the PivotTable.
    private List<PivotFieldItem> _fields;

    // Indicates the filter menu opened from the field list.
    private PivotFieldContextMenu _filterMenu;

    #endregion

    #region Components

    /// <summary>
    /// Required designer variable. 
    /// </summary>
    private System.ComponentModel.IContainer _components;
    private System.Windows.Forms.TableLayoutPanel _tblMain;
    private System.Windows.Forms.TableLayoutPanel _tblFilters;
    private System.Windows.Forms.TableLayoutPanel _tblColumns;
    private System.Windows.Forms.TableLayoutPanel _tblRows;
    private System.Windows.Forms.TableLayoutPanel _tblValues;
    private System.Windows.Forms.TableLayoutPanel _tblButtons;
    private System.Windows.Forms.TableLayoutPanel _tblMain1;
    private System.Windows.Forms.Label _lblPivotTableFields;
    private System.Windows.Forms.Label _lblFieldsToReport;
    private System.Windows.Forms.Button _btnUpdate;
    private SearchBox _txtSearch;
    /// <summary>
    /// Lists every pivot field; a field's checkmark shows whether it sits in any of the four area
    /// lists, and the search box narrows which fields are shown.
    /// </summary>
    private SpreadCheckedListBox _ptfCheckListBox;
    private PivotFieldList _ptfListBoxFilters;
    private PivotFieldList _ptfListBoxRows;
    private PivotFieldList _ptfListBoxColumns;
    private PivotFieldList _ptfListBoxValues;
    private System.Windows.Forms.Label _lblDragFields;
    private System.Windows.Forms.Label _lblFilters;
    private System.Windows.Forms.Label _lblColumns;
    private System.Windows.Forms.Label _lblRows;
    private System.Windows.Forms.Label _lblValues;
    private UnderlinedLabel _lblSplitLine;
    private System.Windows.Forms.PictureBox _pbFilters;
    private System.Windows.Forms.PictureBox _pbColumns;
    private System.Windows.Forms.PictureBox _pbRows;
    private System.Windows.Forms.PictureBox _pbValues;
    /// <summary>
    /// When checked, edits only change the lists here; the Update button, which is enabled only in
    /// that state, applies them. When unchecked, each edit runs a command right away.
    /// </summary>
    private System.Windows.Forms.CheckBox _chkDeleteLayoutUpdate;
    private System.Windows.Forms.SplitContainer _splitContainer;
    /// <summary>
    /// Placed in the same layout cell as the field list and shown in its place when a search
    /// matches nothing.
    /// </summary>
    private System.Windows.Forms.Label _lblNoMatches;

    #endregion

    /// <summary>
    /// Constructor.
    /// </summary>
    public PivotFieldsControl() {
        // SetPivotFieldFont needs the lists that InitializeComponent creates, because it measures
        // text with a Graphics taken from the rows list.
        InitializeComponent();
        SetPivotFieldFont();
    }

    /// <summary>
    /// Sets the spread which is operated with this control.
    /// </summary>
    /// <param name="spread"></param>
    internal void AttachSpread(RalraNo spread) {
        // Drops the subscription on the previous spread's workbook first, so replacing the spread
        // never leaves two workbooks calling OnStateChanged.
        if (_spread != null) {
            _spread.Workbook.WorkbookSet.UIManager.StateChanged -= OnStateChanged;
        }
        _spread = spread;
        // The field list and all four area lists are handed the same spread.
        _ptfCheckListBox.SetSpread(spread);
        _ptfListBoxColumns.SetSpread(spread);
        _ptfListBoxRows.SetSpread(spread);
        _ptfListBoxFilters.SetSpread(spread);
        _ptfListBoxValues.SetSpread(spread);
        // The previous StateChanged subscription is removed above, so only one exists. Dispose removes it.
        _spread.Workbook.WorkbookSet.UIManager.StateChanged += OnStateChanged;
    }

    // Moves a PivotField from one area to another.

    private bool SetPivotFieldOrientation(System.Windows.Forms.ListBox sourceListBox1, System.Windows.Forms.ListBox destinationListBox2, PivotFieldItem field, int index = -1) {
        // Source and destination orientations come from list identity via GetPivotViewType. The
        // context menu and drops between two area lists call this method.
        var sourceOrient = GetPivotViewType(sourceListBox1);
        var destOrient = GetPivotViewType(destinationListBox2);

        // A rejected move shows a warning and returns false before any list or table state has
        // changed.
        if (!this.CanAddPivotFieldInDestinationArea(field.sourceIndex, destOrient)) {
            return false;
        }

        // The position in the source list is read before the item is removed, because MoveField
        // identifies the field by this position together with the source orientation.
        int fieldIndex = sourceListBox1.Items.IndexOf(field);
        // The clone becomes the destination entry with the new orientation and caption, while the
        // original is still used below to find and remove existing entries by sourceIndex.
        PivotFieldItem move = field.Clone();
        SetPivotViewOrientation(move, destOrient);

        // In live mode a failed MoveField returns false before the lists change, so the lists keep
        // matching the table.
        if (!_chkDeleteLayoutUpdate.Checked) {
            Command command = PivotTableCommand.MoveField(_pivotTable, fieldIndex, sourceOrient, move.orientation, index);
            if (!_spread.UndoManager.Execute(command).Success) {
                return false;
            }
        }

        // True when the field, matched by sourceIndex, is already in the filters, rows or columns
        // list. The values list is not checked, so a field that sits only in values yields false.
        bool isDownloaded = ExistsItemInList(_ptfListBoxFilters, field) || ExistsItemInList(_ptfListBoxRows, field) || ExistsItemInList(_ptfListBoxColumns, field);

        // Deferred mode: the field list keeps every field and is never edited here. Any axis entry
        // of the field is cleared so the clone added below is its only axis entry.
        if (_chkDeleteLayoutUpdate.Checked) {
            if (!ReferenceEquals(sourceListBox1, _ptfCheckListBox)) {
                this.RemoveListBoxItem(sourceListBox1, field);
            }

            if (isDownloaded) {
                this.RemoveExistsRegionItem(field);
            }
        }

        else {
            // Live mode removes the source entry except when the source is the values list and the
            // field is also on an axis.
            if (!ReferenceEquals(sourceListBox1, _ptfListBoxValues) || (ReferenceEquals(sourceListBox1, _ptfListBoxValues) && !isDownloaded)) {
                this.RemoveListBoxItem(sourceListBox1, field);
            }

            //// If the PivotField is moved to another area, remove it from the other areas.
            if (!ReferenceEquals(destinationListBox2, _ptfListBoxValues) && isDownloaded) {
                // A field already in the destination axis ends the move with false. Otherwise its
                // entries in all three axis lists are dropped before the clone is added.
                if (ExistsItemInList(destinationListBox2, field)) {
                    return false;
                }

                this.RemoveExistsRegionItem(field);
            }
        }

        // Sets drop position.
        if (index >= destinationListBox2.Items.Count || index < 0) {
            // An index of -1 (the default) or one at or past the end appends. For example, with 3
            // items an index of 5 adds the clone at position 3, while an index of 1 inserts it
            // between the first two.
            destinationListBox2.Items.Add(move);
        }

        else {
            destinationListBox2.Items.Insert(index, move);
        }

        // The values list may have grown or shrunk, so the summation item is added or removed to
        // match.
        this.TryCreateValuesField();

        // Realigns the field's checkmark with its presence in any area list.
        SetFieldListBoxCheckedState(move.sourceIndex);

        // Update the filter state of the PivotField.
        if (move.sourceIndex != ValuesFieldIndex) {
            // The summation item has no PivotFields entry, so only real fields get their filter
            // flag synced. The flag is refreshed from the table, and only that item's row is
            // repainted when the flag changes.
            PivotFieldItem checkedItem = GetPivotFieldFromList(_ptfCheckListBox, move.sourceIndex);
            bool pivotFilterState = FilterExists(move.sourceIndex);
            if (checkedItem != null && pivotFilterState != checkedItem.IsSelected) {
                checkedItem.IsSelected = pivotFilterState;
                _ptfCheckListBox.Invalidate(_ptfCheckListBox.GetItemRectangle(_ptfCheckListBox.Items.IndexOf(checkedItem)));
            }
        }

        return true;
    }

    /// <summary>
    /// Changes the position of the field inside its own region.
    /// </summary>
    /// <param name="sourceListBox1"></param>
    /// <param name="field"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private bool ChangePivotField(System.Windows.Forms.ListBox sourceListBox1, PivotFieldItem field, int index = -1) {
        // Reorders within one list. The old position is read before removal and becomes the
        // command's origin. For example, moving C up in [A,B,C] passes index 1: removal leaves
        // [A,B], insertion gives [A,C,B], and ChangeField gets 2 and 1.
        int fieldIndex = sourceListBox1.Items.IndexOf(field);
        RemoveListBoxItem(sourceListBox1, field);
        // An out-of-range target appends and is turned into a real position for the command. For
        // example, MoveToEnd on A in [A,B,C] passes 2; after removal the count is 2, so A is
        // appended and index becomes 2.
        if (index >= sourceListBox1.Items.Count || index < 0) {
            sourceListBox1.Items.Add(field);
            index = sourceListBox1.Items.Count - 1;
        }

        else {
            sourceListBox1.Items.Insert(index, field);
        }

        // The command's result is not inspected, so this method returns true whatever the command
        // reports.
        if (!_chkDeleteLayoutUpdate.Checked) {
            Command command = PivotTableCommand.ChangeField(_pivotTable, fieldIndex, field.orientation, index);
            _spread.UndoManager.Execute(command);
        }

        return true;
    }

    /// <summary>
    /// Add field to region based on PivotViewType on other listbox.
    /// </summary>
    /// <param name="sourceListBox1"></param>
    /// <param name="destinationListBox2"></param>
    /// <param name="field"></param>
    /// <returns></returns>
    private bool AddPivotField(System.Windows.Forms.ListBox sourceListBox1, System.Windows.Forms.ListBox destinationListBox2, PivotFieldItem field, int index = -1) {
        // Adds a field to an area. The calls here pass the field list as the source, so its
        // checked item is cloned into the destination.
        var destOrient = GetPivotViewType(destinationListBox2);

        // Validated with CanChangePivotFieldInDestinationArea, which shows its own warning and
        // returns false on rejection.
        if (!this.CanChangePivotFieldInDestinationArea(field.sourceIndex, destOrient)) {
            return false;
        }

        // Records that a date auto-group command ran, so the whole control is rebuilt from the
        // table at the end.
        bool doAutoGroup = false;

        // If the checkbox is unchecked, this control calls the process to update layout.
        if (!_chkDeleteLayoutUpdate.Checked) {
            // Live mode adds the field by its source index, with the destination orientation and
            // drop position. A failure returns before any list changes.
            Command command = PivotTableCommand.AddField(_pivotTable, field.sourceIndex, destOrient, index);
            if (!_spread.UndoManager.Execute(command).Success) {
                return false;
            }

            // Creates new group.
            if (ReferenceEquals(sourceListBox1, _ptfCheckListBox) && (ReferenceEquals(destinationListBox2, this._ptfListBoxRows) || ReferenceEquals(destinationListBox2, this._ptfListBoxColumns))) {
                if (_pivotTable.PivotFields[field.sourceIndex].DataType == PivotFieldDataType.Date) {
                    Command commandAutoGroup = PivotTableCommand.AutoGroup(_pivotTable, field.sourceIndex);
                    if (_spread.UndoManager.Execute(commandAutoGroup).Success) {
                        doAutoGroup = true;
                    }

                    else {
                        return false;
                    }
                }
            }
        }

        // Same axis-presence test as in SetPivotFieldOrientation: filters, rows and columns only.
        bool isDownloaded = ExistsItemInList(_ptfListBoxFilters, field) || ExistsItemInList(_ptfListBoxRows, field) || ExistsItemInList(_ptfListBoxColumns, field);

        // In deferred mode a field added to an axis loses its other axis entries. Adding it to
        // values leaves its axis entries in place.
        if (_chkDeleteLayoutUpdate.Checked) {
            if (!ReferenceEquals(sourceListBox1, _ptfCheckListBox)) {
                this.RemoveListBoxItem(sourceListBox1, field);
            }

            if (!ReferenceEquals(destinationListBox2, _ptfListBoxValues) && isDownloaded) {
                this.RemoveExistsRegionItem(field);
            }
        }

        else {
            // The field list is never edited. Any other source loses its entry when it is also the
            // destination, is not the values list, or is the values list while the field is on no
            // axis.
            if (!ReferenceEquals(sourceListBox1, _ptfCheckListBox)) {
                if (ReferenceEquals(sourceListBox1, destinationListBox2) ||
                   !ReferenceEquals(sourceListBox1, _ptfListBoxValues) ||
                   (ReferenceEquals(sourceListBox1, _ptfListBoxValues) && !isDownloaded)) {
                    this.RemoveListBoxItem(sourceListBox1, field);
                }
            }

            //// If the PivotField is moved to another area, remove it from the other areas.
            if (!ReferenceEquals(destinationListBox2, _ptfListBoxValues) && isDownloaded) {
                if (ExistsItemInList(destinationListBox2, field)) {
                    return false;
                }

                this.RemoveExistsRegionItem(field);
            }
        }

        // Makes new item added in pivottable.
        PivotFieldItem item = field.Clone();
        // A clone added to a different list gets its orientation reset by SetPivotViewOrientation:
        // the field name on an axis, or a function caption and number format in values.
        if (!ReferenceEquals(sourceListBox1, destinationListBox2)) {
            // Sets pivot summary and caption into new item.
            SetPivotViewOrientation(item, destOrient);
        }

        // Sets drop position.
        if (index >= destinationListBox2.Items.Count || index < 0) {
            // Same drop-position rule as above: -1 or past the end appends, anything else inserts.
            destinationListBox2.Items.Add(item);
        }

        else {
            destinationListBox2.Items.Insert(index, item);
        }

        // Re-evaluates the summation item and the field's checkmark after the values list may have
        // changed.
        this.TryCreateValuesField();

        SetFieldListBoxCheckedState(item.sourceIndex);
        // After an auto-group in live mode, every list is rebuilt from the table, and the current
        // search is reapplied so the field list shows only matches again.
        if (!_chkDeleteLayoutUpdate.Checked && doAutoGroup) {
            this.Apply(false);
            this.BuildSearchBox(this._searchText);
        }

        // The filter flag is updated on the passed item itself (the field-list entry, not the
        // clone), and its row is repainted only when the flag changes.
        bool isFilter = FilterExists(field.sourceIndex);
        if (isFilter != field.IsSelected) {
            field.IsSelected = isFilter;
            _ptfCheckListBox.Invalidate(_ptfCheckListBox.GetItemRectangle(_ptfCheckListBox.Items.IndexOf(field)));
        }

        return true;
    }

    /// <summary>
    /// Remove PivotTable field from region.
    /// </summary>
    /// <param name="sourceListBox1"></param>
    /// <param name="field"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private bool DeletePivotFieldFromRegion(System.Windows.Forms.ListBox sourceListBox1, PivotFieldItem field, int index) {
        // The orientation is read before removal because DeleteField identifies the field by
        // orientation plus its position within that area.
        PivotFieldOrientation orientation = field.orientation;

        RemoveListBoxItem(sourceListBox1, field);
        // Removing the summation item empties the whole values list as well.
        if (field.sourceIndex == ValuesFieldIndex) {
            _ptfListBoxValues.Items.Clear();
        }

        TryCreateValuesField();
        SetFieldListBoxCheckedState(field.sourceIndex);
        // Live mode deletes the field from the table. Removing a data field also triggers a full
        // rebuild from the table.
        if (!_chkDeleteLayoutUpdate.Checked) {
            Command command = PivotTableCommand.DeleteField(_pivotTable, orientation, index);
            _spread.UndoManager.Execute(command);
            if (orientation == PivotFieldOrientation.Data) {
                this.Apply(false);
            }
        }

        return true;
    }

    /// <summary>
    /// Updates UI.
    /// </summary>
    /// <param name="isPreservState"></param>
    private void Apply(bool isPreservState = false) {
        // Handlers are unhooked during the rebuild because filling the lists calls SetItemChecked,
        // which would otherwise run PtfCheckListBoxItemCheck and add or remove fields. SetEvent
        // adds handlers unconditionally, so each ClearEvent must be matched by exactly one
        // SetEvent.
        ClearEvent();
        this.Changed_PivotField(isPreservState);
        this.SetEvent();
    }

    private void OnStateChanged(object sender, StateEventArgs e) {
        // Notifications caused by this control's own commands are ignored. Otherwise only a
        // PivotTableStateEventArgs with PivotField set causes a rebuild and a reapplied search,
        // and other state changes are ignored.
        if (_isUpdating) {
            return;
        }

        var state = e as PivotTableStateEventArgs;
        bool updateCheckedListBox = state != null && state.PivotField;
        if (updateCheckedListBox) {
            this.Apply(false);
            this.BuildSearchBox(this._searchText);
        }
    }

    private void SearchTextChanged(object sender, EventArgs e) {
        // The text is kept in _searchText so rebuilds elsewhere can reapply the same filter. An
        // empty box restores the full list.
        _searchText = _txtSearch.Text;
        if (string.IsNullOrEmpty(_searchText)) {
            ClearSearch();
            return;
        }

        this.BuildSearchBox(_searchText);
    }

    // Shows all fields again when the search text is cleared.

    private void ClearSearch() {
        // Shows the full field list again and hides the no-match label, with handlers unhooked
        // while the items are refilled.
        ClearEvent();
        _lblNoMatches.Visible = false;
        _ptfCheckListBox.Visible = true;
        BuildFieldsToReport(this._fields);
        SetFieldListBoxCheckedState();
        this.SetEvent();
    }

    // Shows only the fields matching the search text.

    private void BuildSearchBox(string searchText) {
        // A null or whitespace search only clears DataSource and rewires handlers, leaving the
        // items that a rebuild put in the list. This is why callers can pass _searchText after
        // Apply even when it is null.
        ClearEvent();
        _ptfCheckListBox.DataSource = null;
        if (!string.IsNullOrWhiteSpace(searchText)) {
            // The search text is trimmed and lowercased before the pattern is built, and matching
            // runs against each item's displayName.
            searchText = searchText.Trim().ToLowerInvariant();
            // Text without a wildcard is wrapped in stars so it matches anywhere in the name:
            // "sal" becomes "*sal*". Text that has a wildcard, or is exactly "~", is used as
            // typed.
            string pattern = WildcardPattern.HasWildcard(searchText) || searchText == "~" ? searchText : "*" + searchText + "*";
            PatternToken[] tokens = WildcardPattern.Parse(pattern);
            List<PivotFieldItem> matches = new List<PivotFieldItem>();
            for (int i = 0, n = this._fields.Count; i < n; i++) {
                PivotFieldItem item = this._fields[i];
                if (WildcardPattern.MatchTokens(tokens, item.displayName)) {
                    matches.Add(item);
                }
            }

            // With no matches the list is hidden and the label that shares its cell is shown
            // instead.
            if (matches.Count == 0) {
                _lblNoMatches.Visible = true;
                _ptfCheckListBox.Visible = false;
            }

            else {
                _lblNoMatches.Visible = false;
                _ptfCheckListBox.Visible = true;
            }

            // The list is refilled from the matching subset of _fields. The checkmarks are then
            // realigned by sourceIndex, because positions in the subset differ from positions in
            // _fields.
            BuildFieldsToReport(matches);
            SetFieldListBoxCheckedState();
        }

        this.SetEvent();
    }

    /// <summary>
    /// Wires every list's drag, mouse and menu handlers plus the defer checkbox and Update button.
    /// Each call adds each handler once more, so it must follow a ClearEvent.
    /// </summary>
    private void SetEvent() {
        _txtSearch.TextChanged += SearchTextChanged;
        _ptfCheckListBox.ItemCheck += PtfCheckListBoxItemCheck;
        _ptfCheckListBox.MouseUp += ShowAddFieldContextMenu;
        _ptfCheckListBox.DragDrop += _lst_DragDrop;
        _ptfCheckListBox.DragEnter += _lst_DragEnter;
        _ptfCheckListBox.MouseDown += _lst_MouseDown;
        _ptfCheckListBox.MouseMove += _lst_MouseMove;
        _ptfCheckListBox.MouseClick += FilterListBoxMouseUp;
        _ptfListBoxFilters.DragDrop += _lst_DragDrop;
        _ptfListBoxFilters.DragEnter += _lst_DragEnter;
        _ptfListBoxFilters.MouseDown += _lst_MouseDown;
        _ptfListBoxFilters.MouseMove += _lst_MouseMove;
        _ptfListBoxFilters.ItemMenu.ItemClicked += DisplayCustomContextMenuItemClicked;
        _ptfListBoxFilters.ItemMenu.Opening += DisplayCustomContextMenu;
        _ptfListBoxColumns.DragDrop += _lst_DragDrop;
        _ptfListBoxColumns.DragEnter += _lst_DragEnter;
        _ptfListBoxColumns.MouseDown += _lst_MouseDown;
        _ptfListBoxColumns.MouseMove += _lst_MouseMove;
        _ptfListBoxColumns.ItemMenu.ItemClicked += DisplayCustomContextMenuItemClicked;
        _ptfListBoxColumns.ItemMenu.Opening += DisplayCustomContextMenu;
        _ptfListBoxRows.DragDrop += _lst_DragDrop;
        _ptfListBoxRows.DragEnter += _lst_DragEnter;
        _ptfListBoxRows.MouseDown += _lst_MouseDown;
        _ptfListBoxRows.MouseMove += _lst_MouseMove;
        _ptfListBoxRows.ItemMenu.ItemClicked += DisplayCustomContextMenuItemClicked;
        _ptfListBoxRows.ItemMenu.Opening += DisplayCustomContextMenu;
        _ptfListBoxValues.DragDrop += _lst_DragDrop;
        _ptfListBoxValues.DragEnter += _lst_DragEnter;
        _ptfListBoxValues.MouseDown += _lst_MouseDown;
        _ptfListBoxValues.MouseMove += _lst_MouseMove;
        _ptfListBoxValues.ItemMenu.ItemClicked += DisplayCustomContextMenuItemClicked;
        _ptfListBoxValues.ItemMenu.Opening += DisplayCustomContextMenu;
        _chkDeleteLayoutUpdate.CheckedChanged += _chkDeleteLayoutUpdate_CheckedChanged;
        _btnUpdate.Click += _btnUpdate_Click;
    }

    // Shows the menu for adding the pressed field to an area.

    private void ShowAddFieldContextMenu(object sender, MouseEventArgs e) {
        // PressedIndex gives the item the mouse went down on. The menu opens only for a right
        // click over an item.
        int index = _ptfCheckListBox.PressedIndex;
        if (index == -1 || e.Button != MouseButtons.Right) {
            return;
        }

        // The menu is built once and cached as the list's ContextMenuStrip; the renderer is taken
        // from the skin active at that moment. The item names Filters, Rows, Columns and Values
        // are the keys that DisplayCustomContextMenuCear switches on.
        if (_ptfCheckListBox.ContextMenuStrip == null) {
            // Menu texts come from the SpreadCheckedListBox resources, and the icons are manifest
            // resources of RalraNo's assembly.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SpreadCheckedListBox));
            ContextMenuStrip menu = new ContextMenuStrip();
            if (_spread != null) {
                menu.Renderer = _spread.ActiveSkin.ContextMenuRenderer;
            }

            menu.Items.Add(new ToolStripMenuItem(resources.GetString("ContextMenu.AddToReportFilter"), new Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.PivotTable.ReportFilter.ico"))) { Name = "Filters" });
            menu.Items.Add(new ToolStripMenuItem(resources.GetString("ContextMenu.AddToRowLabels"), new Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.PivotTable.ColumnLabels.ico"))) { Name = "Rows" });
            menu.Items.Add(new ToolStripMenuItem(resources.GetString("ContextMenu.AddToColumnLabels"), new Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.PivotTable.RowLabels.ico"))) { Name = "Columns" });
            menu.Items.Add(new ToolStripMenuItem(resources.GetString("ContextMenu.AddToValues"), new Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.PivotTable.Values.ico"))) { Name = "Values" });
            _ptfCheckListBox.ContextMenuStrip = menu;
            _ptfCheckListBox.ContextMenuStrip.ItemClicked += DisplayCustomContextMenuCear;
        }

        _ptfCheckListBox.ContextMenuStrip.Show(_ptfCheckListBox, e.X, e.Y);
    }

    /// <summary>
    /// Mirrors SetEvent handler for handler. Unhooking a handler that is not attached does nothing,
    /// so calling this twice is harmless.
    /// </summary>
    private void ClearEvent() {
        _txtSearch.TextChanged -= SearchTextChanged;
        _ptfCheckListBox.ItemCheck -= PtfCheckListBoxItemCheck;
        _ptfCheckListBox.MouseUp -= ShowAddFieldContextMenu;
        _ptfCheckListBox.DragDrop -= _lst_DragDrop;
        _ptfCheckListBox.DragEnter -= _lst_DragEnter;
        _ptfCheckListBox.MouseDown -= _lst_MouseDown;
        _ptfCheckListBox.MouseMove -= _lst_MouseMove;
        _ptfCheckListBox.MouseClick -= FilterListBoxMouseUp;
        _ptfListBoxFilters.DragDrop -= _lst_DragDrop;
        _ptfListBoxFilters.DragEnter -= _lst_DragEnter;
        _ptfListBoxFilters.MouseDown -= _lst_MouseDown;
        _ptfListBoxFilters.MouseMove -= _lst_MouseMove;
        _ptfListBoxFilters.ItemMenu.ItemClicked -= DisplayCustomContextMenuItemClicked;
        _ptfListBoxFilters.ItemMenu.Opening -= DisplayCustomContextMenu;
        _ptfListBoxColumns.DragDrop -= _lst_DragDrop;
        _ptfListBoxColumns.DragEnter -= _lst_DragEnter;
        _ptfListBoxColumns.MouseDown -= _lst_MouseDown;
        _ptfListBoxColumns.MouseMove -= _lst_MouseMove;
        _ptfListBoxColumns.ItemMenu.ItemClicked -= DisplayCustomContextMenuItemClicked;
        _ptfListBoxColumns.ItemMenu.Opening -= DisplayCustomContextMenu;
        _ptfListBoxRows.DragDrop -= _lst_DragDrop;
        _ptfListBoxRows.DragEnter -= _lst_DragEnter;
        _ptfListBoxRows.MouseDown -= _lst_MouseDown;
        _ptfListBoxRows.MouseMove -= _lst_MouseMove;
        _ptfListBoxRows.ItemMenu.ItemClicked -= DisplayCustomContextMenuItemClicked;
        _ptfListBoxRows.ItemMenu.Opening -= DisplayCustomContextMenu;
        _ptfListBoxValues.DragDrop -= _lst_DragDrop;
        _ptfListBoxValues.DragEnter -= _lst_DragEnter;
        _ptfListBoxValues.MouseDown -= _lst_MouseDown;
        _ptfListBoxValues.MouseMove -= _lst_MouseMove;
        _ptfListBoxValues.ItemMenu.ItemClicked -= DisplayCustomContextMenuItemClicked;
        _ptfListBoxValues.ItemMenu.Opening -= DisplayCustomContextMenu;
        _chkDeleteLayoutUpdate.CheckedChanged -= _chkDeleteLayoutUpdate_CheckedChanged;
        _btnUpdate.Click -= _btnUpdate_Click;
    }

    private bool FilterExists(int fieldIndex) {
        // The index must be a real PivotFields index, so callers skip ValuesFieldIndex before
        // calling this.
        return PivotTableHelper.IsFiltered(_pivotTable.PivotFields[fieldIndex]);
    }

    // Refreshes the filter state of all fields.

    private void UpdateFilterStates(int fieldIndex, bool state = false) {
        // Recomputes every field's filter flag from the table. _fields holds one item per
        // PivotFields entry (built in Changed_PivotField), so the same count bounds both, and
        // sorting does not matter because each lookup uses the item's sourceIndex.
        for (int i = 0, n = _pivotTable.PivotFields.Count; i < n; i++) {
            this._fields[i].IsSelected = FilterExists(this._fields[i].sourceIndex);
        }
    }

    /// <summary>
    /// Generates PivotFieldItem recommended field, fo CheckedListBox.
    /// </summary>
    private void Changed_PivotField(bool isPreservState = false) {
        // With isPreservState the field list keeps its selection and scroll position across the
        // rebuild; otherwise both return to the top.
        int prevFilternedState = isPreservState ? this._ptfCheckListBox.SelectedIndex : 0;
        int prevFilterdTopIndex = isPreservState ? this._ptfCheckListBox.TopIndex : 0;

        // Update old items.
        this._ptfCheckListBox.MirrorItems = null;
        // Every list is emptied first, so with no pivot table bound the control shows nothing.
        this._ptfCheckListBox.Items.Clear();
        this._ptfListBoxFilters.Items.Clear();
        this._ptfListBoxColumns.Items.Clear();
        this._ptfListBoxRows.Items.Clear();
        this._ptfListBoxValues.Items.Clear();
        if (_pivotTable != null) {
            // Read all PivotFields.
            List<PivotFieldItem> dictFields = new List<PivotFieldItem>();
            // One item per pivot field: IsSelected tells whether the field is filtered, and
            // IsPlaced whether it has an orientation other than None.
            for (int i = 0, n = _pivotTable.PivotFields.Count; i < n; i++) {
                IPivotField field = _pivotTable.PivotFields[i];

                PivotFieldItem pivotFieldItem = new PivotFieldItem(field);
                pivotFieldItem.IsSelected = FilterExists(pivotFieldItem.sourceIndex);
                pivotFieldItem.IsPlaced = field.Orientation != PivotFieldOrientation.None;
                dictFields.Add(pivotFieldItem);
            }

            // Sorting uses the items' own comparison and applies only when the table asks for an
            // ascending field list; otherwise table order is kept.
            if (_pivotTable.FieldListSortAscending) {
                dictFields.Sort();
            }

            // Each area list is refilled in the order of the table's page, column, row and data
            // collections.
            for (int i = 0, n = _pivotTable.PageFields.Count; i < n; i++) {
                IPivotField field = _pivotTable.PageFields[i];
                PivotFieldItem pivotFieldItem = new PivotFieldItem(field);
                _ptfListBoxFilters.Items.Add(pivotFieldItem);
            }

            for (int i = 0, n = _pivotTable.ColumnFields.Count; i < n; i++) {
                IPivotField field = _pivotTable.ColumnFields[i];
                PivotFieldItem pivotFieldItem = new PivotFieldItem(field);
                _ptfListBoxColumns.Items.Add(pivotFieldItem);

                // A column or row field with a negative Index marks where the values are shown,
                // which overrides the orientation set from DataOnRows.
                if (field.Index < 0) {
                    _valuesOrientation = PivotFieldOrientation.Column;
                }
            }

            for (int i = 0, n = _pivotTable.RowFields.Count; i < n; i++) {
                IPivotField field = _pivotTable.RowFields[i];
                PivotFieldItem pivotFieldItem = new PivotFieldItem(field);
                _ptfListBoxRows.Items.Add(pivotFieldItem);

                if (field.Index < 0) {
                    _valuesOrientation = PivotFieldOrientation.Row;
                }
            }

            for (int i = 0, n = _pivotTable.DataFields.Count; i < n; i++) {
                IPivotField field = _pivotTable.DataFields[i];
                PivotFieldItem pivotFieldItem = new PivotFieldItem(field);
                _ptfListBoxValues.Items.Add(pivotFieldItem);

                // Each data field marks its source field as placed, so the field list checks
                // fields that sit only in values.
                SetFieldListBoxCheckedState(dictFields, field.Index, true);
            }

            // _fields keeps the full list even while a search shows a subset; the search filters
            // from it and the checkmarks are read from it.
            this.BuildFieldsToReport(dictFields);
            _ptfCheckListBox.MirrorItems = this._fields = dictFields;
            _ptfCheckListBox.SelectedIndex = prevFilternedState;
            _ptfCheckListBox.TopIndex = prevFilterdTopIndex;
            // Adds the summation item only when the values list needs it and the target axis has
            // no ValuesFieldIndex item yet, so one already read from the table is not duplicated.
            this.TryCreateValuesField();
        }
    }

    private void BuildFieldsToReport(List<PivotFieldItem> fields) {
        // Positions match the source list because the box is cleared first. Callers unhook
        // ItemCheck beforehand, since SetItemChecked raises it.
        _ptfCheckListBox.Items.Clear();
        for (int i = 0, n = fields.Count; i < n; i++) {
            _ptfCheckListBox.Items.Add(fields[i]);
            _ptfCheckListBox.SetItemChecked(i, fields[i].IsPlaced);
        }
    }

    private void SetFieldListBoxCheckedState(List<PivotFieldItem> items, int fieldIndex, bool state) {
        // Only the first item with the matching sourceIndex is changed.
        for (int i = 0, n = items.Count; i < n; i++) {
            if (items[i].sourceIndex == fieldIndex) {
                items[i].IsPlaced = state;
                break;
            }
        }
    }

    // Update only checkstate.

    private void SetFieldListBoxCheckedState() {
        // Nothing to reconcile before the first rebuild has filled _fields.
        if (this._fields == null) {
            return;
        }

        CheckedListBox listBox1 = _ptfCheckListBox;

        // Matches each shown item to its _fields entry by sourceIndex and copies IsPlaced to the
        // checkmark. This costs shown items times all fields.
        for (int j = 0, m = listBox1.Items.Count; j < m; j++) {
            PivotFieldItem foundedPivotItem = (PivotFieldItem)listBox1.Items[j];
            for (int i = 0; i < this._fields.Count; i++) {
                PivotFieldItem item = this._fields[i];
                if (item.sourceIndex != foundedPivotItem.sourceIndex) {
                    continue;
                }

                listBox1.SetItemChecked(j, item.IsPlaced);
                break;
            }
        }
    }

    # region Internal Members

    /// <summary>
    /// Gets or sets the field state about deleting layout or updating PivotTable view when changing PivotTable region.
    /// </summary>
    internal bool DeferUpdate {
        // Mirrors the defer checkbox. Setting the property raises CheckedChanged while handlers
        // are wired, which toggles the Update button and can rebuild the lists.
        get {
            return _chkDeleteLayoutUpdate.Checked;
        }

        set {
            _chkDeleteLayoutUpdate.Checked = value;
        }
    }

    /// <summary>
    /// Sets check state to the checkbox.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnVisibleChanged(EventArgs e) {
        // Each time the control becomes visible, defer mode is turned off with its handler
        // unhooked, so the switch itself triggers no rebuild.
        base.OnVisibleChanged(e);
        if (Visible) {
            _chkDeleteLayoutUpdate.CheckedChanged -= _chkDeleteLayoutUpdate_CheckedChanged;
            _chkDeleteLayoutUpdate.Checked = false;
            _chkDeleteLayoutUpdate.CheckedChanged += _chkDeleteLayoutUpdate_CheckedChanged;
        }
    }

    /// <summary>
    /// Sets spread and pivottable which is operated with this control.
    /// </summary>
    /// <param name="pivotTable"></param>
    internal void SetPivotTable(RalraNo spread, IPivotTable pivotTable) {
        // Handlers go off first because the search reset and the rebuild change list contents.
        // pivotTable must not be null, since DataOnRows is read right away.
        ClearEvent();
        _lblNoMatches.Visible = false;
        _ptfCheckListBox.Visible = true;
        _searchText = null;
        _txtSearch.SearchText.ResetText();
        this._pivotTable = pivotTable;
        // A default only: Changed_PivotField replaces it when it finds a negative-index field
        // among the column or row fields.
        this._valuesOrientation = this._pivotTable.DataOnRows ? PivotFieldOrientation.Row : PivotFieldOrientation.Column;
        AttachSpread(spread);
        Changed_PivotField(false);
        SetEvent();
    }

    /// <summary>
    /// Sets the item height of all list boxes from the font height.
    /// </summary>
    private void SetPivotFieldFont() {
        // Item height is the larger of the measured height of "Yy" and 17 pixels scaled by DPI,
        // rounded away from zero. At 144 DPI the floor is 17*144/96 = 25.5, so a shorter text
        // gives 26. All five lists share that height.
        using(var g = _ptfListBoxRows.CreateGraphics()) {
            SizeF size = _ptfCheckListBox.UseCompatibleTextRendering ? g.MeasureString("Yy", this.Font) : TextRenderer.MeasureText(g, "Yy", this.Font);
            int height = (int)Math.Round(Math.Max(size.Height, 17 * g.DpiX / 96), MidpointRounding.AwayFromZero);
            this._ptfCheckListBox.ItemHeight = this._ptfListBoxRows.ItemHeight = this._ptfListBoxColumns.ItemHeight = this._ptfListBoxFilters.ItemHeight = this._ptfListBoxValues.ItemHeight = height;
        }
    }

    /// <summary>
    /// This event is caused when "update" button is clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _btnUpdate_Click(object sender, EventArgs e) {
        // In deferred mode this sends the whole layout from the lists as one command.
        // PtfCheckListBoxItemCheck also calls it in live mode after clearing _isUpdating.
        if (_isUpdating) {
            return;
        }

        // With calculated formulas present, the values list is checked first. A source field may
        // appear there only once, and a values field may not also be on an axis; either case shows
        // a warning and sends nothing.
        if (this._pivotTable.PivotFormulas.Count > 0) {
            System.Collections.BitArray calculatedDataFields = new System.Collections.BitArray(this._pivotTable.PivotFields.Count);
            int count1 = this._ptfListBoxValues.Items.Count;
            if (count1 > 0) {
                for (int i = 0; i < count1; i++) {
                    PivotFieldItem pivotField = (PivotFieldItem)this._ptfListBoxValues.Items[i];
                    // The bit array is indexed by sourceIndex. For example, values entries from
                    // fields 3, 5 and 3 hit a set bit at the third entry and stop with the
                    // multiple-data-field warning.
                    if (calculatedDataFields.Get(pivotField.sourceIndex)) {
                        ResourceManager rm = new ResourceManager(typeof(PivotFieldsControl));
                        MessageBox.Show(rm.GetString("PivotTable.ErrorMovePivotFieldCalculatedToDataMultipleDataField"), _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    else {
                        calculatedDataFields.Set(pivotField.sourceIndex, true);
                    }
                }

                for (int i = 0; i < count1; i++) {
                    var field = (PivotFieldItem)this._ptfListBoxValues.Items[i];
                    if (ExistsItemInList(this._ptfListBoxRows, field.sourceIndex) || ExistsItemInList(this._ptfListBoxColumns, field.sourceIndex) || ExistsItemInList(this._ptfListBoxFilters, field.sourceIndex)) {
                        ResourceManager rm = new ResourceManager(typeof(PivotFieldsControl));
                        MessageBox.Show(rm.GetString("PivotTable.ErrorMovePivotFieldCalculatedToData"), _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
        }

        // Set so OnStateChanged ignores the notifications that UpdateFields raises.
        this._isUpdating = true;

        // Axis fields are sent as (sourceIndex, orientation) pairs: rows, then columns, then
        // filters, each in list order. A summation item in rows or columns goes in with
        // ValuesFieldIndex as its index.
        var addingFields = new List<Tuple<int, PivotFieldOrientation>>();
        for (int i = 0, n = this._ptfListBoxRows.Items.Count; i < n; i++) {
            var item = (PivotFieldItem)this._ptfListBoxRows.Items[i];
            addingFields.Add(new Tuple<int, PivotFieldOrientation>(item.sourceIndex, PivotFieldOrientation.Row));
        }

        for (int i = 0, n = this._ptfListBoxColumns.Items.Count; i < n; i++) {
            var item = (PivotFieldItem)this._ptfListBoxColumns.Items[i];
            addingFields.Add(new Tuple<int, PivotFieldOrientation>(item.sourceIndex, PivotFieldOrientation.Column));
        }

        for (int i = 0, n = this._ptfListBoxFilters.Items.Count; i < n; i++) {
            var item = (PivotFieldItem)this._ptfListBoxFilters.Items[i];
            addingFields.Add(new Tuple<int, PivotFieldOrientation>(item.sourceIndex, PivotFieldOrientation.Page));
        }

        // Each values entry becomes a data field with its own summary settings, paired with its
        // number format.
        var addingDataFields = new List<Tuple<PivotDataField, string>>();
        for (int i = 0, n = this._ptfListBoxValues.Items.Count; i < n; i++) {
            var item = (PivotFieldItem)this._ptfListBoxValues.Items[i];
            addingDataFields.Add(new Tuple<PivotDataField, string>(item.ToPivotDataField(), item.numberFormat));
        }

        // The command's result is not inspected.
        Command command = PivotTableCommand.UpdateFields(_pivotTable, addingFields.ToArray(), addingDataFields.ToArray());
        _spread.UndoManager.Execute(command);
        this._isUpdating = false;
    }

    // Shows the filter menu of the field when its filter button is clicked.

    private void FilterListBoxMouseUp(object sender, MouseEventArgs e) {
        // While a filter menu is open, the click only forgets it and returns, so the click that
        // dismisses the menu does not reopen one.
        if (this._filterMenu != null) {
            this._filterMenu = null;
            return;
        }

        var owner = sender as SpreadCheckedListBox;
        int index = owner.IndexFromPoint(e.Location);

        if (index < 0) {
            return;
        }

        Rectangle bounds = owner.GetItemRectangle(index);
        // The filter menu opens only in live mode, for a left click that the list reports as
        // inside the item's box. Calculated fields get no menu.
        if (_chkDeleteLayoutUpdate.Checked == false && _spread != null && index != -1 && index < owner.Items.Count && e.Button == MouseButtons.Left && owner.IsPointInCheckBox(index, bounds, e.Location)) {
            IPivotField pivotField = _pivotTable.PivotFields[((PivotFieldItem)_ptfCheckListBox.Items[index]).sourceIndex];
            if (pivotField.IsCalculated) {
                return;
            }

            PivotFieldContextMenu menu = new PivotFieldContextMenu(_spread.ActiveSheet, new IPivotField[] { pivotField });
            menu.Closed += PivotFieldFilterContextMenuClosed;
            menu.Tag = _ptfCheckListBox.Items[index];
            // The menu is placed left of the list: x = the item's left edge - the menu's preferred
            // width - the list's Left, aligned with the clicked row.
            menu.Show(_ptfCheckListBox, new Point(bounds.Location.X - menu.PreferredSize.Width - this._ptfCheckListBox.Left, bounds.Y), ToolStripDropDownDirection.BelowRight);
            menu.Focus();
            _filterMenu = menu;
        }
    }

    /// <summary>
    /// The handler detaches itself because each click creates a new menu.
    /// </summary>
    private void PivotFieldFilterContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e) {
        var c = (PivotFieldContextMenu)sender;
        c.Closed -= PivotFieldFilterContextMenuClosed;

        // After a menu command the filter state is reread from the field's hidden items and
        // filters. When it differs from the item's flag, every field's flag is refreshed.
        if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked) {
            var pivotItem = (PivotFieldItem)c.Tag;
            var pivotField = this._pivotTable.PivotFields[pivotItem.sourceIndex];
            bool state = pivotField.HiddenItems.Count > 0 || pivotField.PivotFilters.Count > 0;
            if (pivotItem.IsSelected != state) {
                pivotItem.IsSelected = state;
                UpdateFilterStates(pivotItem.sourceIndex, state);
            }
            this._filterMenu = null;
            return;
        }

        else if (e.CloseReason != ToolStripDropDownCloseReason.AppClicked) {
            // An AppClicked close leaves _filterMenu set, so the next MouseClick on the list is
            // consumed by FilterListBoxMouseUp instead of opening another menu.
            this._filterMenu = null;
        }
    }

    private void _chkDeleteLayoutUpdate_CheckedChanged(object sender, EventArgs e) {
        // The Update button is enabled exactly while defer mode is on.
        this._btnUpdate.Enabled = _chkDeleteLayoutUpdate.CheckState == CheckState.Checked;

        // When the 'update pivottable' is unchecked, reload the layout from the PivotTable.
        if (!this._btnUpdate.Enabled) {
            // Turning defer mode off discards edits that were never applied, because the lists are
            // rebuilt from the table and the search is reapplied.
            this.Apply(false);
            this.BuildSearchBox(this._searchText);
        }
    }

    private void DisplayCustomContextMenu(object sender, CancelEventArgs e) {
        // Enables the menu items for the item the menu was opened on. With 3 items and the last
        // one opened, MoveUp and MoveToBeginning are enabled while MoveDown and MoveToEnd are
        // disabled; with one item all four are disabled.
        var m = (ContextMenuStrip)sender;
        var fieldListBox = (PivotFieldList)m.SourceControl;
        int sourceIndex = fieldListBox.OpenedItemIndex;
        PivotFieldItem sourceField = (PivotFieldItem)fieldListBox.Items[sourceIndex];
        var moveCmenu = fieldListBox.ItemMenu;
        int count = fieldListBox.Items.Count;
        (moveCmenu.Items["MoveToBeginning"]).Enabled = (moveCmenu.Items["MoveUp"]).Enabled = count > 1 ? fieldListBox.OpenedItemIndex > 0 : false;
        (moveCmenu.Items["MoveToEnd"]).Enabled = (moveCmenu.Items["MoveDown"]).Enabled = count > 1 ? fieldListBox.OpenedItemIndex < (count - 1) : false;
        (moveCmenu.Items["MoveToReportFilter"]).Enabled = !ReferenceEquals(fieldListBox, this._ptfListBoxFilters) && sourceField.sourceIndex != ValuesFieldIndex;
        (moveCmenu.Items["MoveToRowLabels"]).Enabled = !ReferenceEquals(fieldListBox, this._ptfListBoxRows);
        (moveCmenu.Items["MoveToColumnLabels"]).Enabled = !ReferenceEquals(fieldListBox, this._ptfListBoxColumns);
        (moveCmenu.Items["MoveToValues"]).Enabled = !ReferenceEquals(fieldListBox, this._ptfListBoxValues) && sourceField.sourceIndex != ValuesFieldIndex;
        // On the values list the settings entry takes the value-field caption. It stays disabled
        // for the summation item and in defer mode.
        if (ReferenceEquals(fieldListBox, this._ptfListBoxValues)) {
            ResourceManager rsrc = new ResourceManager(typeof(PivotFieldList));
            moveCmenu.Items["FieldSettings"].Text = rsrc.GetString("ValueFieldSettings");
        }

        (moveCmenu.Items["FieldSettings"]).Enabled = sourceField.sourceIndex != ValuesFieldIndex && !this._chkDeleteLayoutUpdate.Checked;
    }

    // Execute the process that to move the selected item.

    private void DisplayCustomContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e) {
        // Ignored while another operation runs; the flag is set for the duration of the command.
        if (_isUpdating) {
            return;
        }
        var fieldListBox = (PivotFieldList)((ContextMenuStrip)e.ClickedItem.Owner).SourceControl;
        // OpenedItemIndex identifies the item the menu was opened on, and it is also the area
        // position used by the settings lookups below.
        int index = fieldListBox.OpenedItemIndex;
        var pivotItem = (PivotFieldItem)fieldListBox.Items[index];
        this._isUpdating = true;
        switch(e.ClickedItem.Name) {
        case "MoveUp":
            ChangePivotField(fieldListBox, pivotItem, index - 1);
            break;
        case "MoveDown":
            ChangePivotField(fieldListBox, pivotItem, index + 1);
            break;
        case "MoveToBeginning":
            ChangePivotField(fieldListBox, pivotItem, 0);
            break;
        case "MoveToEnd":
            // Count - 1 is computed before ChangePivotField removes the item, so it lands at or
            // past the new end and the item is appended.
            ChangePivotField(fieldListBox, pivotItem, fieldListBox.Items.Count - 1);
            break;
        case "MoveToReportFilter":
            if (ReferenceEquals(fieldListBox, _ptfListBoxFilters)) {
                break;
            }
            SetPivotFieldOrientation(fieldListBox, _ptfListBoxFilters, pivotItem);
            break;
        case "MoveToRowLabels":
            if (ReferenceEquals(fieldListBox, _ptfListBoxRows)) {
                break;
            }
            // Moving the summation item updates _valuesOrientation first, so TryCreateValuesField
            // looks for and places it on the new axis.
            if (pivotItem.sourceIndex == ValuesFieldIndex) {
                _valuesOrientation = PivotFieldOrientation.Row;
            }
            SetPivotFieldOrientation(fieldListBox, _ptfListBoxRows, pivotItem);
            break;
        case "MoveToColumnLabels":
            if (ReferenceEquals(fieldListBox, _ptfListBoxColumns)) {
                break;
            }
            if (pivotItem.sourceIndex == ValuesFieldIndex) {
                _valuesOrientation = PivotFieldOrientation.Column;
            }

            SetPivotFieldOrientation(fieldListBox, _ptfListBoxColumns, pivotItem);
            break;
        case "MoveToValues":
            SetPivotFieldOrientation(fieldListBox, _ptfListBoxValues, pivotItem);
            break;
        case "RemoveField":
            // After the last item of a list is removed, focus moves to the defer checkbox.
            if (DeletePivotFieldFromRegion(fieldListBox, pivotItem, index) && fieldListBox.Items.Count == 0) {
                this._chkDeleteLayoutUpdate.Focus();
            }
            break;
        case "FieldSettings":
            if (ReferenceEquals(fieldListBox, this._ptfListBoxValues)) {
                // The values list position is used directly as a DataFields index, so this relies
                // on the list order matching the table's data-field order. A settings change that
                // is confirmed with OK rebuilds the lists.
                var frm = BuiltInDialogs.PivotValueFieldSettings(this._spread, this._pivotTable.DataFields[index], true);
                DialogResult result = frm.ShowDialog();
                if (result == DialogResult.OK) {
                    this.Apply(false);
                }
            }
            else {
                IPivotField field = null;
                // Axis settings pick the table collection by the item's orientation and look it up
                // at the same position.
                switch(pivotItem.orientation) {
                case PivotFieldOrientation.Column:
                    field = this._pivotTable.ColumnFields[index];
                    break;
                case PivotFieldOrientation.Row:
                    field = this._pivotTable.RowFields[index];
                    break;
                case PivotFieldOrientation.Page:
                    field = this._pivotTable.PageFields[index];
                    break;
                }
                var frm = BuiltInDialogs.PivotFieldSettings(this._spread, field);
                DialogResult result = frm.ShowDialog();
                if (result == DialogResult.OK) {
                    this.Apply(false);
                }
            }
            break;
        }

        this._isUpdating = false;
    }

    private void DisplayCustomContextMenuCear(object sender, ToolStripItemClickedEventArgs e) {
        // The menu acts on the item the mouse went down on.
        int index = _ptfCheckListBox.PressedIndex;
        PivotFieldItem pivotItem = (PivotFieldItem)this._ptfCheckListBox.Items[index];
        ((ContextMenuStrip)sender).Close();

        // In defer mode a field that is already checked cannot be added again from this menu.
        if (_isUpdating || (this._chkDeleteLayoutUpdate.Checked && this._ptfCheckListBox.GetItemCheckState(index) == CheckState.Checked)) {
            return;
        }

        _isUpdating = true;
        ListBox listBox2 = null;
        switch(e.ClickedItem.Name) {
        case "Filters":
            listBox2 = this._ptfListBoxFilters;
            break;
        case "Rows":
            listBox2 = this._ptfListBoxRows;
            break;
        case "Columns":
            listBox2 = this._ptfListBoxColumns;
            break;
        case "Values":
            listBox2 = this._ptfListBoxValues;
            break;
        }

        // The values list takes a field again (it gets a unique caption), while an axis list that
        // already holds the field is left unchanged.
        if (listBox2 != null && (ReferenceEquals(listBox2, _ptfListBoxValues) || !ExistsItemInList(listBox2, pivotItem))) {
            // Add new item.
            AddPivotField(_ptfCheckListBox, listBox2, pivotItem);
        }

        _isUpdating = false;
    }

    // Finds the fields on the top and bottom half of the item is clicked.

    private int GetDragDropIndex(ListBox listBox, Point location) {
        // Returns an insertion position. A point in the upper half of an item gives its index and
        // the lower half gives index + 1. With 17-pixel items and y = 30, item 1 spans 17 to 34,
        // its midpoint is 17 + 8 = 25, so the result is 2.
        int index = listBox.IndexFromPoint(location);
        if (index >= 0 && index < listBox.Items.Count) {
            Rectangle rect = listBox.GetItemRectangle(index);
            // The hit index is outside the item's rectangle: a point at or above the top snaps to
            // 0, one below the last item to Count, and anything else keeps the hit index.
            if (!rect.Contains(location)) {
                if (location.Y <= 0) {
                    index = 0;
                }

                else if (location.Y >= listBox.GetItemRectangle(listBox.Items.Count - 1).Bottom) {
                    index = listBox.Items.Count;
                }
            }

            else if (location.Y >= rect.Y + (rect.Height / 2)) {
                index++;
            }
        }

        else {
            // Over empty space the drop appends, which is the top for an empty list.
            index = listBox.Items.Count;
        }

        return index;
    }

    private void _lst_MouseMove(object sender, MouseEventArgs e) {
        // Drag distance is measured from the last MouseDown in this list.
        var tempListBox = sender as ListBox;
        var distanceX = e.Location.X - this._dragStart.X;
        var distanceY = e.Location.Y - this._dragStart.Y;

        int index = tempListBox.IndexFromPoint(e.Location);
        if (index >= 0 && index < tempListBox.Items.Count) {
            Rectangle r = tempListBox.GetItemRectangle(index);

            // When mouse is dragged, tell DragDrop event.
            if (e.Button == MouseButtons.Left) {
                // A drag starts only with the left button held over an item and movement beyond
                // the system threshold on either axis. The payload is the item's index, and
                // _dragSourceListBox records the list it came from.
                if (Math.Abs(distanceX) > GetSystemMetrics(SmCxDrag) || Math.Abs(distanceY) > GetSystemMetrics(SmCyDrag)) {
                    if (r.Contains(e.Location)) {
                        _dragSourceListBox = tempListBox;
                        tempListBox.DoDragDrop(index, DragDropEffects.Move);
                    }
                }
            }

            // Area lists show the drag cursor over items; the field list keeps its own cursor.
            if (!object.ReferenceEquals(sender, _ptfCheckListBox)) {
                Cursor.Current = r.Contains(e.Location) ? SpreadResources.CursorFactory.GetDragCursor(this._spread) : Cursors.Default;
            }
        }
    }

    private void _lst_DragDrop(object sender, DragEventArgs e) {
        // One drop handler serves all five lists, with the source list taken from
        // _dragSourceListBox.
        if (_isUpdating) {
            return;
        }

        try {
            this._isUpdating = true;

            var destinationListBox2 = (ListBox)sender;

            // The payload is the item's position in the source list, not a field index.
            int sourceFieldIndex = (int)e.Data.GetData(typeof(int));

            // Drop coordinates arrive in screen space and are converted to the destination list's
            // client space before the position is computed.
            int index = GetDragDropIndex(destinationListBox2, destinationListBox2.PointToClient(new Point(e.X, e.Y)));

            if (this._dragSourceListBox == destinationListBox2) {
                // A drop back on the field list, or on an item's own upper half, changes nothing.
                if (ReferenceEquals(destinationListBox2, this._ptfCheckListBox) || sourceFieldIndex == index) {
                    this._dragSourceListBox = null;
                    return;
                }
            }

            PivotFieldItem pivotItem = (PivotFieldItem)this._dragSourceListBox.Items[sourceFieldIndex];
            PivotFieldOrientation newOrient = GetPivotViewType(destinationListBox2);

            // Summation field settled setting the orientation.
            if (pivotItem.sourceIndex == ValuesFieldIndex && newOrient != PivotFieldOrientation.None) {
                // A summation item dropped on rows or columns moves _valuesOrientation there
                // first. Drops on filters or values leave it unchanged, and the move validation
                // rejects them.
                if (newOrient == PivotFieldOrientation.Row || newOrient == PivotFieldOrientation.Column) {
                    this._valuesOrientation = newOrient;
                }
            }

            if (this._dragSourceListBox == destinationListBox2) {
                // A one-item list has nothing to reorder.
                if (this._dragSourceListBox.Items.Count == 1) {
                    this._dragSourceListBox = null;
                    return;
                }

                else {
                    // Removal shifts later positions down by one, so targets past the source are
                    // reduced by one. For example, dragging A from [A,B,C] below C gives 3, which
                    // becomes 2; after removal [B,C] has 2 items, so A is appended.
                    this.ChangePivotField(destinationListBox2, pivotItem, index > sourceFieldIndex ? index - 1 : index);
                    return;
                }
            }

            else if (ReferenceEquals(destinationListBox2, _ptfCheckListBox)) {
                // Dropping an area item on the field list removes it from that area.
                this.DeletePivotFieldFromRegion(this._dragSourceListBox, pivotItem, sourceFieldIndex);
            }

            else if (ReferenceEquals(this._dragSourceListBox, _ptfCheckListBox)) {
                // Dragging from the field list into an area adds the field; moves between two
                // areas go through SetPivotFieldOrientation.
                this.AddPivotField(this._dragSourceListBox, destinationListBox2, pivotItem, index);
            }

            else {
                this.SetPivotFieldOrientation(this._dragSourceListBox, destinationListBox2, pivotItem, index);
            }
        } finally {
            // Runs on every path, including the early returns, so the guard, the drag source and
            // the cursor are always reset.
            this._isUpdating = false;
            this._dragSourceListBox = null;
            Cursor.Current = Cursors.Default;
        }
    }

    private void _lst_DragEnter(object sender, DragEventArgs e) {
        // Only this control's own payload, an int item index, is accepted.
        if (e.Data.GetDataPresent(typeof(int))) {
            e.Effect = DragDropEffects.Move;
        }

        else {
            e.Effect = DragDropEffects.None;
        }
    }

    private void _lst_MouseDown(object sender, MouseEventArgs e) {
        this._dragStart = e.Location;
    }

    private void PtfCheckListBoxItemCheck(object sender, ItemCheckEventArgs e) {
        // Guards against the ItemCheck events that SetItemChecked raises inside the add and remove
        // paths.
        if (_isUpdating) {
            return;
        }

        this._isUpdating = true;
        var pivotItem = (PivotFieldItem)this._ptfCheckListBox.Items[e.Index];
        if (e.NewValue == CheckState.Checked) {
            // Calculated and numeric fields are placed to values, other fields to row labels.
            bool isCalculated = this._pivotTable.PivotFields[pivotItem.sourceIndex].IsCalculated || this._pivotTable.PivotFields[pivotItem.sourceIndex].DataType == PivotFieldDataType.Number;
            // Despite its name, isCalculated also holds for numeric fields, which go to values;
            // other fields go to rows. A rejected add restores the old check state.
            if (!this.AddPivotField(this._ptfCheckListBox, isCalculated ? this._ptfListBoxValues : this._ptfListBoxRows, pivotItem)) {
                e.NewValue = e.CurrentValue;
            }
        }

        else if (e.NewValue == CheckState.Unchecked) {
            // Unchecking removes the field from every axis and all of its values entries, then
            // updates the summation item and the checkmark.
            this.RemoveExistsRegionItem(pivotItem);
            this.RemoveListBoxItem(pivotItem.sourceIndex);
            this.TryCreateValuesField();
            this.SetFieldListBoxCheckedState(pivotItem.sourceIndex);
            if (!this._chkDeleteLayoutUpdate.Checked) {
                // The guard is cleared because _btnUpdate_Click returns early while it is set. The
                // button handler then pushes the remaining layout to the table, and Apply(true)
                // rebuilds without losing the selection or scroll position.
                this._isUpdating = false;
                this._btnUpdate_Click(null, EventArgs.Empty);
                this.Apply(true);
            }
            // Reapplies the current search so a filtered view stays filtered after the rebuild.
            this.BuildSearchBox(this._searchText);
        }

        this._isUpdating = false;
    }

    private PivotFieldOrientation GetPivotViewType(System.Windows.Forms.ListBox listBox) {
        // Maps a list to its area by identity. The field list, or any other list, yields None.
        if (ReferenceEquals(listBox, this._ptfListBoxRows)) {
            return PivotFieldOrientation.Row;
        }

        else if (ReferenceEquals(listBox, this._ptfListBoxColumns)) {
            return PivotFieldOrientation.Column;
        }

        else if (ReferenceEquals(listBox, this._ptfListBoxFilters)) {
            return PivotFieldOrientation.Page;
        }

        else if (ReferenceEquals(listBox, this._ptfListBoxValues)) {
            return PivotFieldOrientation.Data;
        }
        return PivotFieldOrientation.None;
    }

    // Gets PivotField with field index.

    private PivotFieldItem GetPivotFieldFromList(System.Windows.Forms.ListBox listBox, int fieldIndex) {
        // Returns the first item with that sourceIndex, or null.
        IEnumerable<PivotFieldItem> items = from PivotFieldItem item in listBox.Items where item.sourceIndex == fieldIndex select item;
        if (items.Count() > 0) {
            return items.First();
        }

        else {
            return null;
        }
    }

    // Gets PivotField with field name.

    private PivotFieldItem GetPivotFieldFromList(System.Windows.Forms.ListBox listBox, string fieldName) {
        // Matches by caption. Values entries from the same source field differ only by caption.
        IEnumerable<PivotFieldItem> items = from PivotFieldItem item in listBox.Items where item.displayName == fieldName select item;
        if (items.Count() > 0) {
            return items.First();
        }

        else {
            return null;
        }
    }

    // Gets accumulated caption for adding pivot value field.

    private string GetAppendCaptionString(IPivotTable pivotTable, int fieldIndex, ConsolidationFunction consolidation) {
        // The helper's function-name format has the field's name inserted, and the result is then
        // made unique among the values captions.
        string newName = string.Format(PivotTableHelper.GetFunctionName(consolidation), pivotTable.PivotFields[fieldIndex].Name);
        string uniqueName = this.MakeUniqueCaption(newName);

        return uniqueName;
    }

    // Sets dafault caption.

    private void SetPivotViewOrientation(PivotFieldItem field, PivotFieldOrientation fieldType) {
        // Axes show the field's own name, and the summation item keeps its caption.
        field.orientation = fieldType;
        switch(field.orientation) {
        case PivotFieldOrientation.Column:
        case PivotFieldOrientation.Row:
        case PivotFieldOrientation.Page:
            if (field.sourceIndex == ValuesFieldIndex) {
                return;
            }

            field.displayName = this._pivotTable.PivotFields[field.sourceIndex].Name;
            break;
        case PivotFieldOrientation.Data:
            var pField = this._pivotTable.PivotFields[field.sourceIndex];
            // Calculated fields are summed; others get the function the helper picks for the
            // field. The caption and a default number format follow from that function, and
            // position -1 leaves the placement open.
            ConsolidationFunction consolidation = pField.IsCalculated ? ConsolidationFunction.Sum : ConsolidationFunction.Automatic;
            field.summaryFunction = consolidation == ConsolidationFunction.Automatic ? PivotTableHelper.GetAutoConsolidationFunction(pField) : consolidation;
            field.displayName = GetAppendCaptionString(this._pivotTable, field.sourceIndex, field.summaryFunction);
            field.numberFormat = PivotTableHelper.GetDefaultNumberFormat(this._spread.Workbook, pField, field.summaryFunction);
            field.position = -1;
            break;
        default:
            break;
        }
    }

    // Gets unique combination of field and function caption string.

    internal string MakeUniqueCaption(string fieldName) {
        // Appends a counter starting at 2 until no values caption matches: if "X" is taken the
        // result is "X2", then "X3", and so on.
        int index = 1;
        string caption = fieldName;
        while (_ptfListBoxValues.Items.Cast<PivotFieldItem>().Where(p => p.displayName == caption).Count() > 0) {
            index++;
            caption = fieldName + index.ToString();
        }

        return caption;
    }

    /// <summary>
    /// Checks all four area lists, values included, by sourceIndex.
    /// </summary>
    private bool ExistsInOtherReainItem(int fieldIndex) {
        if (ExistsItemInList(this._ptfListBoxRows, fieldIndex)) {
            return true;
        }

        else if (ExistsItemInList(this._ptfListBoxColumns, fieldIndex)) {
            return true;
        }

        else if (ExistsItemInList(this._ptfListBoxFilters, fieldIndex)) {
            return true;
        }

        if (ExistsItemInList(this._ptfListBoxValues, fieldIndex)) {
            return true;
        }
        return false;
    }

    private bool ExistsItemInList(System.Windows.Forms.ListBox listBox, int fieldIndex) {
        int count = listBox.Items.Count;
        for (int i = 0; i < count; i++) {
            PivotFieldItem item = (PivotFieldItem)listBox.Items[i];
            if (item.sourceIndex == fieldIndex) {
                return true;
            }
        }

        return false;
    }

    private bool ExistsItemInList(System.Windows.Forms.ListBox listBox, PivotFieldItem item) {
        return listBox.Items.Cast<PivotFieldItem>().Any(i => i.sourceIndex == item.sourceIndex);
    }

    /// <summary>
    /// Checks the table's own area collections rather than the lists here, comparing by field
    /// Index. None or any other orientation yields false.
    /// </summary>
    private bool ExistsInPivotRegion(int fieldIndex, PivotFieldOrientation pivotviewType) {
        IPivotFields pivotFields;
        switch (pivotviewType) {
        case PivotFieldOrientation.Column:
            pivotFields = _pivotTable.ColumnFields;
            break;
        case PivotFieldOrientation.Data:
            pivotFields = _pivotTable.DataFields;
            break;
        case PivotFieldOrientation.Page:
            pivotFields = _pivotTable.PageFields;
            break;
        case PivotFieldOrientation.Row:
            pivotFields = _pivotTable.RowFields;
            break;
        default:
            return false;
        }

        for (int i = 0, n = pivotFields.Count; i < n; i++) {
            if (pivotFields[i].Index == fieldIndex) {
                return true;
            }
        }

        return false;
    }

    private bool CanChangePivotFieldInDestinationArea(int newFieldIndex, PivotFieldOrientation pivotViewType) {
        // Checks run in order and the first matching branch decides. A group field may not go to
        // values when the table has formulas. A calculated field may go only to values, and in
        // live mode only once. With formulas present, an ordinary field may not go to rows,
        // columns or filters while the table has it as a data field, and may not go to filters at
        // all if it has calculated items. Into values it may not go if it is already a data field
        // or on an axis.
        string message = null;
        bool hasCalculatedDataFields = this._pivotTable.PivotFormulas.Count > 0;
        IPivotField newField = this._pivotTable.PivotFields[newFieldIndex];
        bool hasCalculatedItem = newField.CalculatedItems.Count > 0;
        bool newIsCalculated = newField.IsCalculated;
        int groupIndex;
        bool isDiscreteGroup;
        bool isGroupField = UIHelper.IsGroupField(newField, out groupIndex, out isDiscreteGroup);

        if (isGroupField) {
            if (pivotViewType == PivotFieldOrientation.Data && hasCalculatedDataFields) {
                message = "PivotTable.ErrorMovePivotFieldCalculatedGroupToData";
            }
        }

        else if (newIsCalculated) {
            if (pivotViewType == PivotFieldOrientation.Data) {
                if (!this._chkDeleteLayoutUpdate.Checked) {
                    for (int i = 0, n = this._pivotTable.DataFields.Count; i < n; i++) {
                        if (this._pivotTable.DataFields[i].Index == newFieldIndex) {
                            message = "PivotTable.ErrorMovePivotFieldCalculatedToDataMultipleDataField";
                            break;
                        }
                    }
                }
            }

            else {
                message = "PivotTable.ErrorMovePivotField";
            }
        }

        else if (hasCalculatedDataFields) {
            switch (pivotViewType) {
            case PivotFieldOrientation.Row:
            case PivotFieldOrientation.Column:
                if (!this._chkDeleteLayoutUpdate.Checked && this.ExistsInPivotRegion(newFieldIndex, PivotFieldOrientation.Data)) {
                    message = "PivotTable.ErrorMovePivotFieldCalculatedToData";
                }
                break;
            case PivotFieldOrientation.Page:
                if (hasCalculatedItem) {
                    message = "PivotTable.ErrorMovePivotFieldCalculatedToPage";
                }

                else if (!this._chkDeleteLayoutUpdate.Checked && this.ExistsInPivotRegion(newFieldIndex, PivotFieldOrientation.Data)) {
                    message = "PivotTable.ErrorMovePivotFieldCalculatedToData";
                }
                break;
            case PivotFieldOrientation.Data:
                if (!this._chkDeleteLayoutUpdate.Checked) {
                    if (this.ExistsInPivotRegion(newFieldIndex, PivotFieldOrientation.Data)) {
                        message = "PivotTable.ErrorMovePivotFieldCalculatedToDataMultipleDataField";
                    }

                    else if (this.ExistsInPivotRegion(newFieldIndex, PivotFieldOrientation.Column) || this.ExistsInPivotRegion(newFieldIndex, PivotFieldOrientation.Row) || this.ExistsInPivotRegion(newFieldIndex, PivotFieldOrientation.Page)) {
                        message = "PivotTable.ErrorMovePivotFieldCalculatedToData";
                    }
                }
                break;
            }
        }

        // The message key is resolved from this control's resources and shown as a warning with
        // the spread's caption.
        if (message != null) {
            ResourceManager rm = new ResourceManager(typeof(PivotFieldsControl));
            MessageBox.Show(rm.GetString(message), this._spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        return true;
    }

    private bool CanAddPivotFieldInDestinationArea(int newFieldIndex, PivotFieldOrientation pivotViewType) {
        // The summation item may go only to rows or columns. A group field may not go to values
        // when formulas exist. A calculated field may go only to values. An ordinary field is
        // rejected only for filters, in live mode, when it has calculated items.
        string message = null;

        // Skips values field.
        if (newFieldIndex == ValuesFieldIndex) {
            if (pivotViewType == PivotFieldOrientation.Page || pivotViewType == PivotFieldOrientation.Data) {
                message = "PivotTable.ErrorMovePivotField";
            }
        }

        else {
            IPivotField sourcePivotField = this._pivotTable.PivotFields[newFieldIndex];
            bool hasCalculatedDataFields = this._pivotTable.PivotFormulas.Count > 0;
            bool isCalculated = sourcePivotField.IsCalculated;
            int groupIndex;
            bool discreteGroup;
            bool isGroupField = UIHelper.IsGroupField(sourcePivotField, out groupIndex, out discreteGroup);
            bool hasCalculatedItem = sourcePivotField.CalculatedItems.Count > 0;
            if (isGroupField) {
                if (pivotViewType == PivotFieldOrientation.Data) {
                    if (hasCalculatedDataFields) {
                        message = "PivotTable.ErrorMovePivotFieldCalculatedGroupToData";
                    }
                }
            }

            else if (isCalculated) {
                if (pivotViewType != PivotFieldOrientation.Data) {
                    message = "PivotTable.ErrorMovePivotField";
                }
            }

            else {
                if (!this._chkDeleteLayoutUpdate.Checked && hasCalculatedItem && pivotViewType == PivotFieldOrientation.Page) {
                    message = "PivotTable.ErrorMovePivotFieldCalculatedToPage";
                }
            }
        }

        if (message != null) {
            ResourceManager rm = new ResourceManager(typeof(PivotFieldsControl));
            MessageBox.Show(rm.GetString(message), this._spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        return true;
    }

    private string GetSummationString() {
        // The caption is read from the Workbook assembly's string resources for the current
        // culture, falling back to parent cultures.
        string key = "PivotTable.SummationValuesCaption";
        Assembly ssmodel = typeof(Workbook).Assembly;
        ResourceManager rm = new ResourceManager(
            "GrapeCity.Spreadsheet.Resources.Strings", ssmodel);
        System.Resources.ResourceSet resourceSet
            = rm.GetResourceSet(
        System.Globalization.CultureInfo.CurrentCulture, true, true);
        return resourceSet.GetString(key);
    }

    // Checks whether adding to axes or removing the summation values field.

    private void TryCreateValuesField() {
        // Two or more values entries need a summation item: one is appended to the axis named by
        // _valuesOrientation unless it is already there. With fewer, that axis loses it. For
        // example, adding a second field to values appends the summation item to columns when the
        // orientation is Column.
        if (this._ptfListBoxValues.Items.Count >= 2) {
            switch(this._valuesOrientation) {
            case PivotFieldOrientation.Row:
                var rowItems = this._ptfListBoxRows.Items.Cast<PivotFieldItem>().Where(item => item.sourceIndex == ValuesFieldIndex);
                if (rowItems.Count() <= 0) {
                    PivotFieldItem field = new PivotFieldItem(ValuesFieldIndex, PivotFieldOrientation.Row, GetSummationString());
                    this._ptfListBoxRows.Items.Add(field);
                }
                break;
            case PivotFieldOrientation.Column:
                var columnItems = this._ptfListBoxColumns.Items.Cast<PivotFieldItem>().Where(item => item.sourceIndex == ValuesFieldIndex);
                if (columnItems.Count() <= 0) {
                    PivotFieldItem field = new PivotFieldItem(ValuesFieldIndex, PivotFieldOrientation.Column, GetSummationString());
                    this._ptfListBoxColumns.Items.Add(field);
                }
                break;
            }
        }

        else {
            switch(this._valuesOrientation) {
            case PivotFieldOrientation.Row:
                var rowItems = this._ptfListBoxRows.Items.Cast<PivotFieldItem>().Where(item => item.sourceIndex == ValuesFieldIndex);
                if (rowItems.Count() > 0) {
                    PivotFieldItem valuesItem = rowItems.First();
                    this._ptfListBoxRows.Items.Remove(valuesItem);
                }
                break;
            case PivotFieldOrientation.Column:
                var columnItems = this._ptfListBoxColumns.Items.Cast<PivotFieldItem>().Where(item => item.sourceIndex == ValuesFieldIndex);
                if (columnItems.Count() > 0) {
                    PivotFieldItem valuesItem = columnItems.First();
                    this._ptfListBoxColumns.Items.Remove(valuesItem);
                }
                break;
            }
        }
    }

    private void SetFieldListBoxCheckedState(int pivotFieldIndex) {
        // For the summation index it calls itself once for each position 0 to Count-1, treating
        // each position as a field index.
        if (pivotFieldIndex == ValuesFieldIndex) {
            for (int i = 0, n = this._ptfCheckListBox.Items.Count; i < n; i++) {
                this.SetFieldListBoxCheckedState(i);
            }
            return;
        }

        // A field is checked exactly when it appears in any area list. Checkmarks change only when
        // they differ, and the callers hold _isUpdating, so the resulting ItemCheck events return
        // early.
        if (this.ExistsInOtherReainItem(pivotFieldIndex)) {
            int index = this.GetFieldIndexFromListBox(pivotFieldIndex);
            if (index != -1 && !this._ptfCheckListBox.GetItemChecked(index)) {
                this._ptfCheckListBox.SetItemChecked(index, true);
            }
        }

        else {
            int index = this.GetFieldIndexFromListBox(pivotFieldIndex);
            if (index != -1 && this._ptfCheckListBox.GetItemChecked(index)) {
                this._ptfCheckListBox.SetItemChecked(index, false);
            }
        }
    }

    /// <summary>
    /// The position is within the list as currently shown, so a field hidden by the search returns
    /// -1.
    /// </summary>
    private int GetFieldIndexFromListBox(int pivotFieldIndex) {
        for (int i = 0, n = this._ptfCheckListBox.Items.Count; i < n; i++) {
            PivotFieldItem pivotItem = (PivotFieldItem)_ptfCheckListBox.Items[i];
            if (pivotItem.sourceIndex == pivotFieldIndex) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Values entries are removed by caption, because one source field can appear there several
    /// times. Axis entries are removed by sourceIndex. In both cases only the first match goes.
    /// </summary>
    private void RemoveListBoxItem(System.Windows.Forms.ListBox listBox, PivotFieldItem field) {
        if (ReferenceEquals(listBox, this._ptfListBoxValues)) {
            // When sigma fields are added, name duplicates may occur.
            PivotFieldItem itemSigmaField = GetPivotFieldFromList(listBox, field.displayName);
            if (itemSigmaField != null) {
                this._ptfListBoxValues.Items.Remove(itemSigmaField);
            }
        }

        else {
            PivotFieldItem fieldToRemove = GetPivotFieldFromList(listBox, field.sourceIndex);
            if(fieldToRemove != null)
                listBox.Items.Remove(fieldToRemove);
        }
    }

    /// <summary>
    /// Clears the field from the three axis lists; the values list is left alone.
    /// </summary>
    private void RemoveExistsRegionItem(PivotFieldItem field) {
        PivotFieldItem fieldToRemove = GetPivotFieldFromList(this._ptfListBoxFilters, field.sourceIndex);
        if(fieldToRemove != null)
            this._ptfListBoxFilters.Items.Remove(fieldToRemove);

        fieldToRemove = GetPivotFieldFromList(this._ptfListBoxColumns, field.sourceIndex);
        if(fieldToRemove != null)
            this._ptfListBoxColumns.Items.Remove(fieldToRemove);

        fieldToRemove = GetPivotFieldFromList(this._ptfListBoxRows, field.sourceIndex);
        if(fieldToRemove != null)
            this._ptfListBoxRows.Items.Remove(fieldToRemove);
    }

    private void RemoveListBoxItem(int fieldIndex) {
        // Walks backwards so RemoveAt does not shift entries that are still unvisited. For
        // example, [A(3), B(5), A(3)] loses position 2, then position 0.
        for (int index = this._ptfListBoxValues.Items.Count - 1; index >= 0; index--) {
            if (((PivotFieldItem)this._ptfListBoxValues.Items[index]).sourceIndex == fieldIndex) {
                this._ptfListBoxValues.Items.RemoveAt(index);
            }
        }
    }

    protected override void OnLoad(EventArgs e) {
        base.OnLoad(e);
        // Resource texts replace the designer's default texts once the control loads.
        LoadClientResource();
    }

    // Sets label 'Pivot Table Fields' to be seen or not.

    internal void SetTitleVisible(bool visible = true) {
        // The title label starts hidden in InitializeComponent.
        this._lblPivotTableFields.Visible = visible;
    }

    private void LoadClientResource() {
        ResourceManager resources = new ResourceManager(typeof(PivotFieldsControl));
        // Icons are 16 pixels scaled by the DPI factor and rounded away from zero; a factor of
        // 1.25 gives 20.
        int imageSize = (int)Math.Round(16 * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
        // Icons come from RalraNo's assembly resources.
        this._pbColumns.BackgroundImage = CellEditorModifiedState.LoadIconBitmap(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.PivotTable.ColumnLabels.ico", imageSize);
        this._pbRows.BackgroundImage = CellEditorModifiedState.LoadIconBitmap(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.PivotTable.RowLabels.ico", imageSize);
        this._pbFilters.BackgroundImage = CellEditorModifiedState.LoadIconBitmap(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.PivotTable.ReportFilter.ico", imageSize);
        this._pbValues.BackgroundImage = CellEditorModifiedState.LoadIconBitmap(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.PivotTable.Values.ico", imageSize);
        this._lblColumns.Text = resources.GetString("Columns");
        this._lblRows.Text = resources.GetString("Rows");
        this._lblValues.Text = resources.GetString("Values");
        this._lblFilters.Text = resources.GetString("Filters");
        this._lblPivotTableFields.Text = resources.GetString("PivotTableFields");
        this._lblFieldsToReport.Text = resources.GetString("FieldsToReport");
        this._lblDragFields.Text = resources.GetString("DragFields");
        this._chkDeleteLayoutUpdate.Text = resources.GetString("DeleteLayoutUpdate");
        this._btnUpdate.Text = resources.GetString("Update");
        this._lblNoMatches.Text = resources.GetString("PivotTable.NoMatches");
    }

    #endregion

    #region Dispose and Component Designer generated code

    protected override void Dispose(bool disposing) {
        // The designer components are disposed only on an explicit dispose.
        if (disposing && _components != null) {
            _components.Dispose();
        }

        // The workbook subscription is dropped on both dispose paths whenever a spread is
        // attached, so the workbook stops calling into this control.
        if (this._spread != null && this._spread.Workbook.WorkbookSet.UIManager != null) {
            this._spread.Workbook.WorkbookSet.UIManager.StateChanged -= OnStateChanged;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a horizontal split. The top holds the title, caption, search box and the field list,
    /// with the no-match label in the same row, plus a divider. The bottom is a two-column grid of
    /// area headers and lists with the defer checkbox and Update button. Update starts disabled to
    /// match the unchecked checkbox.
    /// </summary>
    private void InitializeComponent() {
        this._lblNoMatches = new System.Windows.Forms.Label();
        this._splitContainer = new System.Windows.Forms.SplitContainer();
        this._tblMain = new System.Windows.Forms.TableLayoutPanel();
        this._tblMain1 = new System.Windows.Forms.TableLayoutPanel();
        this._tblButtons = new System.Windows.Forms.TableLayoutPanel();
        this._lblPivotTableFields = new System.Windows.Forms.Label();
        this._lblFieldsToReport = new System.Windows.Forms.Label();
        this._btnUpdate = new System.Windows.Forms.Button();
        this._txtSearch = new SearchBox();
        this._ptfCheckListBox = new SpreadCheckedListBox();
        this._lblSplitLine = new UnderlinedLabel();
        this._lblDragFields = new System.Windows.Forms.Label();
        this._tblFilters = new System.Windows.Forms.TableLayoutPanel();
        this._pbFilters = new System.Windows.Forms.PictureBox();
        this._lblFilters = new System.Windows.Forms.Label();
        this._tblColumns = new System.Windows.Forms.TableLayoutPanel();
        this._pbColumns = new System.Windows.Forms.PictureBox();
        this._lblColumns = new System.Windows.Forms.Label();
        this._ptfListBoxFilters = new PivotFieldList();
        this._ptfListBoxColumns = new PivotFieldList();
        this._tblRows = new System.Windows.Forms.TableLayoutPanel();
        this._pbRows = new System.Windows.Forms.PictureBox();
        this._lblRows = new System.Windows.Forms.Label();
        this._tblValues = new System.Windows.Forms.TableLayoutPanel();
        this._pbValues = new System.Windows.Forms.PictureBox();
        this._lblValues = new System.Windows.Forms.Label();
        this._ptfListBoxRows = new PivotFieldList();
        this._ptfListBoxValues = new PivotFieldList();
        this._chkDeleteLayoutUpdate = new System.Windows.Forms.CheckBox();
        this._splitContainer.SuspendLayout();
        this._tblMain1.SuspendLayout();
        this._tblMain.SuspendLayout();
        this._tblFilters.SuspendLayout();
        this._tblButtons.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._pbFilters)).BeginInit();
        this._tblColumns.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._pbColumns)).BeginInit();
        this._tblRows.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._pbRows)).BeginInit();
        this._tblValues.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._pbValues)).BeginInit();
        this.SuspendLayout();
        // _lblNoMatches
        this._lblNoMatches.AutoSize = true;
        this._lblNoMatches.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this._lblNoMatches.Visible = false;
        this._lblNoMatches.Dock = System.Windows.Forms.DockStyle.Fill;
        this._lblNoMatches.BackColor = System.Drawing.Color.White;
        this._lblNoMatches.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this._lblNoMatches.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
        this._lblNoMatches.TabIndex = 5;
        // _splitContainer
        this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
        this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
        this._splitContainer.Panel1.Controls.Add(this._tblMain1);
        this._splitContainer.Panel2.Controls.Add(this._tblMain);
        this._splitContainer.TabStop = false;
        this._splitContainer.Size = new System.Drawing.Size(320, 640);
        this._splitContainer.Panel1MinSize = 64;
        this._splitContainer.Panel2MinSize = 160;
        this._splitContainer.SplitterDistance = 300;
        // _tblMain1
        this._tblMain1.AutoSize = true;
        this._tblMain1.ColumnCount = 1;
        this._tblMain1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblMain1.Controls.Add(this._lblPivotTableFields, 0, 0);
        this._tblMain1.Controls.Add(this._lblFieldsToReport, 0, 1);
        this._tblMain1.Controls.Add(this._txtSearch, 0, 2);
        this._tblMain1.Controls.Add(this._ptfCheckListBox, 0, 3);
        this._tblMain1.Controls.Add(this._lblNoMatches, 0, 3);
        this._tblMain1.Controls.Add(this._lblSplitLine, 0, 4);
        this._tblMain1.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tblMain1.Location = new System.Drawing.Point(0, 0);
        this._tblMain1.Margin = new System.Windows.Forms.Padding(10);
        this._tblMain1.Name = "tblMain1";
        this._tblMain1.RowCount = 5;
        this._tblMain1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblMain1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblMain1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblMain1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblMain1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
        this._tblMain1.Size = new System.Drawing.Size(320, 320);
        this._tblMain1.TabIndex = 1;
        // _tblMain
        this._tblMain.AutoSize = true;
        this._tblMain.ColumnCount = 2;
        this._tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this._tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this._tblMain.Controls.Add(this._lblDragFields, 0, 0);
        this._tblMain.Controls.Add(this._tblFilters, 0, 1);
        this._tblMain.Controls.Add(this._tblColumns, 1, 1);
        this._tblMain.Controls.Add(this._ptfListBoxFilters, 0, 2);
        this._tblMain.Controls.Add(this._ptfListBoxColumns, 1, 2);
        this._tblMain.Controls.Add(this._tblRows, 0, 3);
        this._tblMain.Controls.Add(this._tblValues, 1, 3);
        this._tblMain.Controls.Add(this._ptfListBoxRows, 0, 4);
        this._tblMain.Controls.Add(this._ptfListBoxValues, 1, 4);
        this._tblMain.Controls.Add(this._tblButtons, 0, 5);
        this._tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tblMain.Location = new System.Drawing.Point(0, 0);
        this._tblMain.Margin = new System.Windows.Forms.Padding(10);
        this._tblMain.Name = "tblMain";
        this._tblMain.RowCount = 6;
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblMain.Size = new System.Drawing.Size(320, 320);
        this._tblMain.TabIndex = 7;
        // _lblPivotTableFields
        this._lblPivotTableFields.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this._lblPivotTableFields.Name = "lblPivotTableFields";
        this._lblPivotTableFields.Padding = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this._lblPivotTableFields.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this._lblPivotTableFields.Size = new System.Drawing.Size(320, 20);
        this._lblPivotTableFields.TabIndex = 2;
        this._lblPivotTableFields.Text = "PivotTable Fields";
        this._lblPivotTableFields.AutoSize = true;
        this._lblPivotTableFields.Dock = System.Windows.Forms.DockStyle.Left;
        this._lblPivotTableFields.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._lblPivotTableFields.Visible = false;
        // _lblFieldsToReport
        this._lblFieldsToReport.Name = "lblFieldsToReport";
        this._lblFieldsToReport.Padding = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this._lblFieldsToReport.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this._lblFieldsToReport.Size = new System.Drawing.Size(160, 20);
        this._lblFieldsToReport.TabIndex = 3;
        this._lblFieldsToReport.Text = "Choose fields to add to report";
        this._lblFieldsToReport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._lblFieldsToReport.Dock = System.Windows.Forms.DockStyle.Left;
        this._lblFieldsToReport.AutoSize = true;
        // _txtSearch
        this._txtSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this._txtSearch.Name = "txtSearch";
        this._txtSearch.Size = new System.Drawing.Size(320, 22);
        this._txtSearch.TabIndex = 4;
        this._txtSearch.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
        // _ptfCheckListBox
        this._ptfCheckListBox.CheckOnClick = true;
        this._ptfCheckListBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this._ptfCheckListBox.Name = "ptfCheckListBox";
        this._ptfCheckListBox.Size = new System.Drawing.Size(160, 100);
        this._ptfCheckListBox.TabIndex = 4;
        this._ptfCheckListBox.IntegralHeight = false;
        this._ptfCheckListBox.AllowDrop = true;
        this._ptfCheckListBox.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
        // _lblSplitLine
        this._lblSplitLine.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
        this._lblSplitLine.Name = "lblSplitLine";
        this._lblSplitLine.Size = new System.Drawing.Size(320, 1);
        this._lblSplitLine.TabIndex = 6;
        this._lblSplitLine.Dock = System.Windows.Forms.DockStyle.Bottom;
        this._lblSplitLine.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._lblSplitLine.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
        this._lblSplitLine.Padding = new System.Windows.Forms.Padding(0);
        this._lblSplitLine.Enabled = false;
        // _lblDragFields
        this._lblDragFields.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this._tblMain.SetColumnSpan(this._lblDragFields, 2);
        this._lblDragFields.Name = "lblDragFields";
        this._lblDragFields.Padding = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this._lblDragFields.Margin = new System.Windows.Forms.Padding(0, 3, 3, 9);
        this._lblDragFields.Size = new System.Drawing.Size(300, 20);
        this._lblDragFields.TabIndex = 8;
        this._lblDragFields.Text = "Drag fields between areas below";
        this._lblDragFields.AutoSize = true;
        // _tblFilters
        this._tblFilters.Dock = System.Windows.Forms.DockStyle.Top;
        this._tblFilters.AutoSize = true;
        this._tblFilters.ColumnCount = 2;
        this._tblFilters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblFilters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblFilters.Controls.Add(this._pbFilters, 0, 0);
        this._tblFilters.Controls.Add(this._lblFilters, 1, 0);
        this._tblFilters.Name = "tblFilters";
        this._tblFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblFilters.Size = new System.Drawing.Size(160, 20);
        this._tblFilters.AutoSize = true;
        this._tblFilters.TabIndex = 9;
        this._tblFilters.Padding = new System.Windows.Forms.Padding(0);
        this._tblFilters.Margin = new System.Windows.Forms.Padding(0);
        // _pbFilters
        this._pbFilters.Name = "pbFilters";
        this._pbFilters.Size = new System.Drawing.Size(16, 16);
        this._pbFilters.TabStop = false;
        this._pbFilters.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
        this._pbFilters.Padding = new System.Windows.Forms.Padding(0);
        this._pbFilters.Margin = new System.Windows.Forms.Padding(0);
        this._pbFilters.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        // _lblFilters
        this._lblFilters.Name = "lblFilters";
        this._lblFilters.Size = new System.Drawing.Size(160, 16);
        this._lblFilters.TabIndex = 10;
        this._lblFilters.Text = "Filters";
        this._lblFilters.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._lblFilters.Margin = new System.Windows.Forms.Padding(0);
        this._lblFilters.Dock = System.Windows.Forms.DockStyle.Left;
        this._lblFilters.AutoSize = true;
        // _ptfListBoxFilters
        this._ptfListBoxFilters.Dock = System.Windows.Forms.DockStyle.Fill;
        this._ptfListBoxFilters.Name = "ptfListBoxFilters";
        this._ptfListBoxFilters.Size = new System.Drawing.Size(160, 100);
        this._ptfListBoxFilters.TabIndex = 11;
        this._ptfListBoxFilters.AllowDrop = true;
        // _tblColumns
        this._tblColumns.Dock = System.Windows.Forms.DockStyle.Top;
        this._tblColumns.AutoSize = true;
        this._tblColumns.ColumnCount = 2;
        this._tblColumns.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblColumns.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblColumns.Controls.Add(this._pbColumns, 0, 0);
        this._tblColumns.Controls.Add(this._lblColumns, 1, 0);
        this._tblColumns.Name = "tblColumns";
        this._tblColumns.RowCount = 1;
        this._tblColumns.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblColumns.Size = new System.Drawing.Size(160, 20);
        this._tblColumns.AutoSize = true;
        this._tblColumns.TabIndex = 12;
        this._tblColumns.Margin = new System.Windows.Forms.Padding(0);
        this._tblColumns.Padding = new System.Windows.Forms.Padding(0);
        // _pbColumns
        this._pbColumns.Name = "pbColumns";
        this._pbColumns.Size = new System.Drawing.Size(16, 16);
        this._pbColumns.TabStop = false;
        this._pbColumns.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
        this._pbColumns.Padding = new System.Windows.Forms.Padding(0);
        this._pbColumns.Margin = new System.Windows.Forms.Padding(0);
        this._pbColumns.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        // _lblColumns
        this._lblColumns.Name = "lblColumns";
        this._lblColumns.Size = new System.Drawing.Size(160, 16);
        this._lblColumns.TabIndex = 13;
        this._lblColumns.Text = "Columns";
        this._lblColumns.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._lblColumns.Margin = new System.Windows.Forms.Padding(0);
        this._lblColumns.Dock = System.Windows.Forms.DockStyle.Left;
        this._lblColumns.AutoSize = true;
        // _ptfListBoxColumns
        this._ptfListBoxColumns.Dock = System.Windows.Forms.DockStyle.Fill;
        this._ptfListBoxColumns.Name = "ptfListBoxColumns";
        this._ptfListBoxColumns.Size = new System.Drawing.Size(160, 100);
        this._ptfListBoxColumns.TabIndex = 14;
        this._ptfListBoxColumns.AllowDrop = true;
        // _tblRows
        this._tblRows.Dock = System.Windows.Forms.DockStyle.Top;
        this._tblRows.AutoSize = true;
        this._tblRows.ColumnCount = 2;
        this._tblRows.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblRows.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblRows.Controls.Add(this._pbRows, 0, 0);
        this._tblRows.Controls.Add(this._lblRows, 1, 0);
        this._tblRows.Name = "tblRows";
        this._tblRows.RowCount = 1;
        this._tblRows.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblRows.Size = new System.Drawing.Size(160, 20);
        this._tblRows.TabIndex = 15;
        this._tblRows.Margin = new System.Windows.Forms.Padding(0);
        this._tblRows.Padding = new System.Windows.Forms.Padding(0);
        // _pbRows
        this._pbRows.Name = "pbRows";
        this._pbRows.Size = new System.Drawing.Size(16, 16);
        this._pbRows.TabStop = false;
        this._pbRows.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        this._pbRows.Padding = new System.Windows.Forms.Padding(0);
        this._pbRows.Margin = new System.Windows.Forms.Padding(0);
        this._pbRows.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        // _lblRows
        this._lblRows.Name = "lblRows";
        this._lblRows.Size = new System.Drawing.Size(160, 16);
        this._lblRows.AutoSize = true;
        this._lblRows.TabIndex = 16;
        this._lblRows.Text = "Rows";
        this._lblRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._lblRows.Margin = new System.Windows.Forms.Padding(0);
        this._lblRows.Dock = System.Windows.Forms.DockStyle.Left;
        this._lblRows.AutoSize = true;
        // _ptfListBoxRows
        this._ptfListBoxRows.Dock = System.Windows.Forms.DockStyle.Fill;
        this._ptfListBoxRows.Name = "ptfListBoxRows";
        this._ptfListBoxRows.Size = new System.Drawing.Size(160, 100);
        this._ptfListBoxRows.TabIndex = 17;
        this._ptfListBoxRows.AllowDrop = true;
        // _tblValues
        this._tblValues.Dock = System.Windows.Forms.DockStyle.Top;
        this._tblValues.AutoSize = true;
        this._tblValues.ColumnCount = 2;
        this._tblValues.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblValues.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblValues.Controls.Add(this._pbValues, 0, 0);
        this._tblValues.Controls.Add(this._lblValues, 1, 0);
        this._tblValues.Name = "tblValues";
        this._tblValues.RowCount = 1;
        this._tblValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblValues.AutoSize = true;
        this._tblValues.TabIndex = 18;
        this._tblValues.Margin = new System.Windows.Forms.Padding(0);
        this._tblValues.Padding = new System.Windows.Forms.Padding(0);
        // _pbValues
        this._pbValues.Name = "pbValues";
        this._pbValues.Size = new System.Drawing.Size(16, 16);
        this._pbValues.TabStop = false;
        this._pbValues.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        this._pbValues.Padding = new System.Windows.Forms.Padding(0);
        this._pbValues.Margin = new System.Windows.Forms.Padding(0);
        this._pbValues.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        // _lblValues
        this._lblValues.Name = "lblValues";
        this._lblValues.Size = new System.Drawing.Size(320, 16);
        this._lblValues.AutoSize = true;
        this._lblValues.TabIndex = 19;
        this._lblValues.Text = "Values";
        this._lblValues.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._lblValues.Margin = new System.Windows.Forms.Padding(0);
        this._lblValues.Dock = System.Windows.Forms.DockStyle.Left;
        this._lblValues.AutoSize = true;
        // _ptfListBoxValues
        this._ptfListBoxValues.Dock = System.Windows.Forms.DockStyle.Fill;
        this._ptfListBoxValues.Name = "ptfListBoxValues";
        this._ptfListBoxValues.Size = new System.Drawing.Size(160, 100);
        this._ptfListBoxValues.TabIndex = 20;
        this._ptfListBoxValues.AllowDrop = true;
        // _tblButtons
        this._tblMain.SetColumnSpan(this._tblButtons, 2);
        this._tblButtons.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this._tblButtons.ColumnCount = 2;
        this._tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblButtons.Controls.Add(this._chkDeleteLayoutUpdate, 0, 0);
        this._tblButtons.Controls.Add(this._btnUpdate, 1, 0);
        this._tblButtons.Name = "tblButtons";
        this._tblButtons.RowCount = 1;
        this._tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblButtons.Size = new System.Drawing.Size(160, 20);
        this._tblButtons.AutoSize = true;
        this._tblButtons.TabIndex = 21;
        this._tblButtons.Margin = new System.Windows.Forms.Padding(0);
        this._tblButtons.Padding = new System.Windows.Forms.Padding(0);
        // _chkDeleteLayoutUpdate
        this._chkDeleteLayoutUpdate.AutoSize = true;
        this._chkDeleteLayoutUpdate.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
        this._chkDeleteLayoutUpdate.TabIndex = 22;
        this._chkDeleteLayoutUpdate.AutoEllipsis = true;
        // _btnUpdate
        this._btnUpdate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this._btnUpdate.Name = "btnUpdate";
        this._btnUpdate.Text = "Update";
        this._btnUpdate.AutoSize = true;
        this._btnUpdate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._btnUpdate.MinimumSize = new System.Drawing.Size(60, 0);
        this._btnUpdate.TabIndex = 23;
        this._btnUpdate.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
        this._btnUpdate.Enabled = false;
        // UserControl
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.Controls.Add(this._splitContainer);
        this.Margin = new System.Windows.Forms.Padding(3);
        this.Name = "PivotTableFieldsControl";
        this.Size = new System.Drawing.Size(320, 600);
        this._tblMain1.ResumeLayout(false);
        this._tblMain1.PerformLayout();
        this._splitContainer.ResumeLayout(false);
        this._splitContainer.PerformLayout();
        this._tblMain.ResumeLayout(false);
        this._tblMain.PerformLayout();
        this._tblFilters.ResumeLayout(false);
        this._tblFilters.PerformLayout();
        this._tblButtons.ResumeLayout(false);
        this._tblButtons.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this._pbFilters)).EndInit();
        this._tblColumns.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this._pbColumns)).EndInit();
        this._tblRows.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this._pbRows)).EndInit();
        this._tblValues.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this._pbValues)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
