/*
 * Builds the drop-down menu for a pivot table field and turns its clicks into pivot commands or
 * dialogs. A constructor collects the candidate fields and picks the one under the active cell.
 * BuildMenu then creates every item once and selects that field in a combo box. Each selection
 * runs UpdateForField, which reloads the item list panel and shows, hides, checks and retitles the
 * sort and filter items to match the field. Sorting, clearing and list filtering run as commands
 * through the spread's UndoManager, while the detailed filters open modal dialogs; currentField,
 * set by the combo box handler, is the field they all act on.
 */
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

/// <summary>
/// Pivot field context menu built on the auto-filter menu. Items are found again later by the Name
/// given when they were created, so those names must stay in step between the builder methods and
/// the click handlers.
/// </summary>
internal class PivotFieldMenu : AutoFilterMenu
{
    /// <summary>
    /// Pivot table of the first field passed in; every command and dialog targets it.
    /// </summary>
    private IPivotTable pivotTable;
    /// <summary>
    /// Sheet view whose spread runs the commands and owns the dialogs; its active cell decides the
    /// initially selected field.
    /// </summary>
    private SheetView sheetView;
    /// <summary>
    /// Item list panel hosted inside the menu; refilled by UpdateForField and read back in
    /// OnFilterCommitted.
    /// </summary>
    private FilterPanel filterPanel;
    /// <summary>
    /// Field chosen in the combo box; set only by OnFieldSelectionChanged, so the click handlers
    /// rely on BuildMenu having set SelectedIndex first.
    /// </summary>
    private IPivotField currentField;
    /// <summary>
    /// Fields offered in the combo box, in the order they were given or kept.
    /// </summary>
    private IPivotField[] fields;

    /// <summary>
    /// Shared setup for both public constructors: the modern renderer and a fixed left-to-right
    /// layout.
    /// </summary>
    private PivotFieldMenu()
    {
        this.Renderer = new ModernMenuRenderer();
        this.RightToLeft = RightToLeft.No;
    }

    /// <summary>
    /// Offers each field of the collection whose Index is not negative and preselects the field
    /// whose header cell holds the active cell. Example: Index values 0, -1, 2 and 3 keep three
    /// fields [0, 2, 3]; with the active cell on the header of field 3 the loop finds it at
    /// position 2, so indexSelect is 2.
    /// </summary>
    public PivotFieldMenu(SheetView view, IPivotFields pivotFields) : this()
    {
        this.sheetView = view;
        int num = pivotFields.Count;
        List<IPivotField> list = new List<IPivotField>();
        for (int i = 0; i < num; i++)
        {
            IPivotField item = pivotFields[i];
            // A negative Index keeps the field out of the menu.
            if (item.Index >= 0)
            {
                list.Add(item);
            }
        }
        this.fields = list.ToArray();
        // The pivot table comes from the first kept field; a header cell of any other table is not
        // matched below.
        this.pivotTable = this.fields[0].PivotTable;
        int indexSelect = 0;
        if (num > 0)
        {
            int activeRowIndex = view.ActiveRowIndex;
            int activeColumnIndex = view.ActiveColumnIndex;
            // The active cell is examined further only when its number format carries a pivot
            // table cell type.
            StyleFormat styleFormat = view.GetStyleFormat(activeRowIndex, activeColumnIndex);
            IPivotTableCellType tableCellType = styleFormat.NumberFormat.CellType as IPivotTableCellType;
            if (tableCellType != null)
            {
                IPivotCell pivotCell = view.Worksheet.Cells[activeRowIndex, activeColumnIndex].PivotCell;
                // Only a field header cell names a field; any other kind of pivot cell keeps the
                // first field selected.
                if (pivotCell.PivotCellType == PivotCellType.PivotField)
                {
                    IPivotField pivotField = pivotCell.PivotField;
                    // A header from another pivot table on the same sheet must not preselect a
                    // field of this one.
                    if (pivotField != null && pivotField.PivotTable == this.pivotTable)
                    {
                        for (int i = 0; i < this.fields.Length; i++)
                        {
                            // Fields are matched by Index, but the position i in the kept list,
                            // not the Index, becomes the combo box selection.
                            if (pivotField.Index == this.fields[i].Index)
                            {
                                indexSelect = i;
                                break;
                            }
                        }
                    }
                }
            }
        }
        this.BuildMenu(this.fields, indexSelect);
    }

    /// <summary>
    /// Offers exactly the given fields and preselects the one at the active cell when there is a
    /// choice. Example: for fields with Index 4, 1 and 7 and the active cell on field 7 of the same
    /// table with the same orientation, indexSelect becomes 2.
    /// </summary>
    public PivotFieldMenu(SheetView view, IPivotField[] fields) : this()
    {
        this.sheetView = view;
        this.fields = fields;
        this.pivotTable = this.fields[0].PivotTable;
        // The first field's orientation stands for the whole list; the active cell's field must
        // share it to be preselected.
        PivotFieldOrientation orientation = this.fields[0].Orientation;
        int length = fields.Length;
        int indexSelect = 0;
        // With a single field the selection is fixed at position 0, so the active cell is not
        // examined.
        if (length > 1)
        {
            GrapeCity.Spreadsheet.Worksheet worksheet = view.Worksheet;
            // Here the active cell is read through the worksheet API, whereas the other
            // constructor reads the sheet view's style format.
            IRange activeCell = worksheet.ActiveCell;
            if (activeCell.PivotTable == this.pivotTable)
            {
                IPivotField pivotField = activeCell.PivotField;
                // A field with another orientation or a negative Index leaves the selection at 0.
                if (pivotField != null && pivotField.Orientation == orientation && pivotField.Index >= 0)
                {
                    int index = pivotField.Index;
                    for (int i = 0; i < length; i++)
                    {
                        if (fields[i].Index == index)
                        {
                            indexSelect = i;
                            break;
                        }
                    }
                }
            }
        }
        this.BuildMenu(fields, indexSelect);
    }

    /// <summary>
    /// Creates all items in a fixed order: field picker header and combo box, divider, the two sort
    /// items, More Sort Options, the clear item, the date, label and value submenus, and the item
    /// list panel. UpdateForField finds these items by Name, so it can only run once they all
    /// exist, which is why the combo box selection is set at the very end.
    /// </summary>
    private void BuildMenu(IPivotField[] pivotFields, int indexSelect = 0)
    {
        // The images are embedded resources of the assembly that defines AutoFilterMenu, so they
        // are loaded from that assembly.
        var assembly = (typeof(AutoFilterMenu)).Assembly;
        var item = this.CreateHeaderItem(ResourceStrings3.GetString("ContextMenu.SelectField"), false);
        item.Image = this.placeholderImage;
        item.ImageScaling = ToolStripItemImageScaling.None;
        this.Items.Add(item);
        // DropDownList stops typing in the picker; DisplayMember shows each field by its Name
        // property while the item itself stays the IPivotField object.
        ComboBox comboBox = new ComboBox
        {
            DropDownStyle = ComboBoxStyle.DropDownList,
            DisplayMember = "Name"
        };

        if (pivotFields != null)
        {
            for (int i = 0; i < pivotFields.Length; i++)
            {
                comboBox.Items.Add(pivotFields[i]);
            }
        }

        // A left margin of 3 minus the menu's default left padding cancels that padding so the
        // combo box starts 3 pixels in; AutoSize is off so the host keeps the size it is given.
        var host = new ToolStripControlHost(comboBox, "comboBox")
        {
            Margin = new Padding(-this.DefaultPadding.Left + 3, 0, 0, 0),
            AutoSize = false
        };
        item.ImageScaling = ToolStripItemImageScaling.None;
        this.Items.Add(host);
        comboBox.Dock = DockStyle.Fill;
        // The picker and its header are shown only when there are at least two fields; with one
        // field they stay in the item list but hidden, and no divider is added.
        bool flag = (pivotFields != null) && (pivotFields.Length > 1);
        host.Visible = item.Visible = flag;
        if (flag)
        {
            this.Items.Add(new MenuDivider());
        }
        // Both sort items start without text; UpdateForField sets text worded for dates, numbers
        // or text once the field's data type is known.
        SpreadMenuItemBase dawSortMenu = CreateMenuItem("SmallestToLargest", "", null);
        SpreadMenuItemBase ddewSortMenu = CreateMenuItem("LargestToSmallest", "", null);
        dawSortMenu.Image = DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Table.SortAZ.png", this.dpiScale);
        ddewSortMenu.Image = DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Table.SortZA.png", this.dpiScale);
        dawSortMenu.SuppressCheckMark = true;
        ddewSortMenu.SuppressCheckMark = true;

        this.Items.Add(dawSortMenu);
        this.Items.Add(ddewSortMenu);
        var moreSortMenu = CreateMenuItem("MoreSortOption", ResourceStrings3.GetString("ContextMenu.MoreSortOption"), null);
        this.Items.Add(moreSortMenu);
        // The separator after More Sort Options is kept in that item's Tag so UpdateForField can
        // hide or show the two together.
        var tag = new NonSelectableSeparator();
        moreSortMenu.Tag = tag;
        this.Items.Add(tag);

        // The clear item also starts without text; UpdateForField fills in the field name.
        var clearFilterMenu = CreateMenuItem("ClearMenuStrip", string.Empty, null);
        clearFilterMenu.Image = DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Table.PivotTableFieldListClearFilter.gif", this.dpiScale);
        this.Items.Add(clearFilterMenu);

        var dawDateFilterMenu = CreateDateFiltersMenu(assembly);
        this.Items.Add(dawDateFilterMenu);
        this.Items.Add(CreateFilterMenu("LabelFilters", ResourceStrings3.GetString("ContextMenu.LabelFilters"), assembly));
        this.Items.Add(CreateFilterMenu("ValueFilters", ResourceStrings3.GetString("ContextMenu.ValueFilters"), assembly, true));
        // Same pairing as above: the separator below the filter submenus is hidden along with the
        // clear item for page fields.
        var separator = new NonSelectableSeparator();
        clearFilterMenu.Tag = separator;
        this.Items.Add(separator);

        // The panel starts with empty filter data and is filled by UpdateForField when the combo
        // box selection is set below.
        FilterData filterData = FilterData.CreateEmpty();
        this.filterPanel = new FilterPanel(filterData, null, false, false, this.sheetView);
        // Committed from the panel runs OnFilterCommitted, which applies the list choice and
        // closes the menu.
        this.filterPanel.Committed += new EventHandler(this.OnFilterCommitted);
        CheckableHostItem treeViewHost = new CheckableHostItem(this.filterPanel, "treeview")
        {
            Margin = Padding.Empty,
            AutoSize = false
        };
        // The panel keeps a reference back to the item that hosts it.
        this.filterPanel.host = treeViewHost;
        // Offsetting the host's image by the tree view's top position lines the check image up
        // with the list rather than with the panel's top edge.
        treeViewHost.ImageOffset = this.filterPanel.treeView.Location.Y;
        this.Items.Add(treeViewHost);
        treeViewHost.Padding = new Padding(0, 3, 0, 0);

        this.filterPanel.Dock = DockStyle.Fill;
        // The handler is attached before SelectedIndex is set, so setting it raises
        // SelectedIndexChanged (the index moves from -1) and loads the chosen field; attaching it
        // afterwards would leave currentField null.
        comboBox.SelectedIndexChanged += new EventHandler(this.OnFieldSelectionChanged);
        comboBox.SelectedIndex = indexSelect;
        // Only clicks on top-level items reach OnItemClicked; items inside the submenus are
        // handled by OnFilterItemClicked.
        this.ItemClicked += new ToolStripItemClickedEventHandler(this.OnItemClicked);
    }

    /// <summary>
    /// Handles the top-level sort, More Sort Options and clear items for currentField. Sorting and
    /// clearing build a command and run it through the spread's UndoManager so the step can be
    /// undone, while More Sort Options opens a dialog. Clicks on other items, such as the filter
    /// submenu headers, match no case and do nothing.
    /// </summary>
    private void OnItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        GrapeCity.Spreadsheet.Commands.Command command = null;
        switch (e.ClickedItem.Name)
        {
            case "SmallestToLargest":
                {
                    // -1 and a default SortType fill the remaining sort arguments; the two sort
                    // items differ only in direction.
                    command = PivotTableCommand.SortField(this.pivotTable, this.currentField.Index, GrapeCity.Spreadsheet.PivotTables.FieldSortType.Ascending, -1, default(GrapeCity.Spreadsheet.SortType));
                    break;
                }
            case "LargestToSmallest":
                {
                    command = PivotTableCommand.SortField(this.pivotTable, this.currentField.Index, GrapeCity.Spreadsheet.PivotTables.FieldSortType.Descending, -1, default(GrapeCity.Spreadsheet.SortType));
                    break;
                }
            case "MoreSortOption":
                {
                    // The sort options dialog is shown modally, so this handler waits until it
                    // closes.
                    ShowSortDialog(this.sheetView.RalraNo, this.pivotTable, this.currentField, true);
                    break;
                }
            case "ClearMenuStrip":
                {
                    // A null filter argument is passed here, whereas the clear items inside the
                    // submenus pass one of the field's filters.
                    command = PivotTableCommand.ClearFilters(this.pivotTable, this.currentField.Index, null);
                    break;
                }
            default:
                break;
        }
        // Only the sort and clear cases leave a command to run.
        if (command != null)
        {
            this.sheetView.RalraNo.UndoManager.Execute(command);
        }
    }

    /// <summary>
    /// Opens the sort-by-value dialog for a pivot cell, always modal and centred on the spread's
    /// top-level control.
    /// </summary>
    internal static void ShowPivotCellDialog(RalraNo spread, IPivotTable pivotTable, IPivotCell pivotCell)
    {
        PivotSortByValueForm dialog = new PivotSortByValueForm(spread, pivotTable, pivotCell)
        {
            StartPosition = FormStartPosition.CenterParent
        };
        dialog.ShowDialog(spread.TopLevelControl);
    }

    /// <summary>
    /// Opens the sort options dialog for a field. Modal use blocks until it closes and is owned by
    /// the spread's top-level control; modeless use is owned by the spread itself and returns at
    /// once.
    /// </summary>
    internal static void ShowSortDialog(RalraNo spread, IPivotTable pivotTable, IPivotField pivotField, bool modal = true)
    {
        SortOptionsForm dialog = new SortOptionsForm(spread, pivotTable, pivotField)
        {
            StartPosition = FormStartPosition.CenterParent
        };
        if (modal)
        {
            dialog.ShowDialog(spread.TopLevelControl);
        }
        else
        {
            dialog.Show(spread);
        }
    }

    /// <summary>
    /// Opens the top 10 filter dialog only when the pivot table has data fields; with none it shows
    /// a warning under the spread's message box caption and opens nothing.
    /// </summary>
    internal static void ShowValueFilterDialog(RalraNo spread, IPivotTable pivotTable, IPivotField pivotField, bool modal = true)
    {
        if (pivotTable.DataFields.Count == 0)
        {
            MessageBox.Show(ResourceStrings3.GetString("ContextMenu.PivotTable_RequireValueForFilter"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        else
        {
            Form dialog = new Top10FilterDialog(spread, pivotTable, pivotField)
            {
                StartPosition = FormStartPosition.CenterParent
            };
            if (modal)
            {
                dialog.ShowDialog(spread.TopLevelControl);
            }
            else
            {
                dialog.Show(spread);
            }
        }
    }

    /// <summary>
    /// Opens the filter dialog for the given filter type; unlike the value and date variants it has
    /// no data field check, so it also opens for a table without values.
    /// </summary>
    internal static void ShowCustomFilterDialog(RalraNo spread, IPivotTable pivotTable, IPivotField pivotField, PivotFilterType filterType, bool modal = true)
    {
        Form dialog = new PivotFilterDialog(spread, pivotTable, pivotField, filterType)
        {
            StartPosition = FormStartPosition.CenterParent
        };
        if (modal)
        {
            dialog.ShowDialog(spread.TopLevelControl);
        }
        else
        {
            dialog.Show(spread);
        }
    }

    /// <summary>
    /// Opens PivotValueFilterForm for the given filter type, with the same data field check and
    /// warning as ShowValueFilterDialog. OnFilterItemClicked calls it for the Manual filter types
    /// of the value submenu.
    /// </summary>
    internal static void ShowDateFilterDialog(RalraNo spread, IPivotTable pivotTable, IPivotField pivotField, PivotFilterType filterType, bool modal = true)
    {
        if (pivotTable.DataFields.Count == 0)
        {
            MessageBox.Show(ResourceStrings3.GetString("ContextMenu.PivotTable_RequireValueForFilter"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        else
        {
            Form dialog = new PivotValueFilterForm(spread, pivotTable, pivotField, filterType)
            {
                StartPosition = FormStartPosition.CenterParent
            };
            if (modal)
            {
                dialog.ShowDialog(spread.TopLevelControl);
            }
            else
            {
                dialog.Show(spread);
            }
        }
    }

    /// <summary>
    /// Applies the item list panel's state when it commits, then closes the menu in every case,
    /// including when e is null and nothing is applied. A null ActiveIndexBitmap with SelectedIndex
    /// -1 still applies when the field had a bitmap, kept in the panel's Tag, or when a page
    /// field's multi-select mode was switched. Otherwise an empty bitmap is skipped. Example:
    /// unchecking every item gives an empty bitmap, so apply is false and the menu just closes.
    /// </summary>
    private void OnFilterCommitted(object sender, EventArgs e)
    {
        if (e != null)
        {
            GrapeCity.Spreadsheet.IndexBitmap bitmap = this.filterPanel.ActiveIndexBitmap;
            bool apply;
            if ((bitmap == null) && (this.filterPanel.SelectedIndex == -1))
            {
                if (this.filterPanel.Tag != null)
                {
                    apply = true;
                }
                else
                {
                    // Without a prior bitmap, a command runs only for a page field whose
                    // multi-select setting in the panel differs from the field's
                    // EnableMultiplePageItems.
                    apply = (this.currentField.Orientation == PivotFieldOrientation.Page) && (this.filterPanel.IsMultiSelect != this.currentField.EnableMultiplePageItems);
                }
            }
            else
            {
                // A null bitmap here means a single item is selected; a non-null one must have at
                // least one index set to be applied.
                apply = (bitmap == null) || !bitmap.IsEmpty();
            }
            if (apply)
            {
                GrapeCity.Spreadsheet.Commands.Command command;
                // In multi-select mode the field is filtered by the set of checked indexes;
                // otherwise the page filter is set to the one selected index.
                if (this.filterPanel.IsMultiSelect)
                {
                    command = PivotTableCommand.Filter(this.pivotTable, this.currentField.Index, bitmap);
                }
                else
                {
                    command = PivotTableCommand.PageFilter(this.pivotTable, this.currentField.Index, this.filterPanel.SelectedIndex);
                }
                this.sheetView.RalraNo.UndoManager.Execute(command);
            }
        }
        base.Close(ToolStripDropDownCloseReason.ItemClicked);
    }

    /// <summary>
    /// Makes the chosen field current, rebuilds the menu's state for it, then moves focus from the
    /// combo box back to the menu.
    /// </summary>
    private void OnFieldSelectionChanged(object sender, EventArgs e)
    {
        // The cast holds because BuildMenu puts only IPivotField objects into the combo box.
        IPivotField item = (IPivotField)((ComboBox)sender).SelectedItem;
        this.currentField = item;
        this.UpdateForField(item);
        this.Focus();
    }

    /// <summary>
    /// Returns a filter submenu to its unfiltered state. It disables the submenu's clear item and
    /// drops its Tag. When the submenu is checked, it unchecks each checked child, recursing so
    /// that a checked month or quarter inside the period submenu is also cleared. Children of an
    /// unchecked submenu are left as they are.
    /// </summary>
    private void ResetFilterMenu(SpreadMenuItemBase menu)
    {
        ToolStripItem item = menu.DropDownItems["ClearMenuStrip"];
        menu.Tag = null;
        if (item != null)
        {
            item.Enabled = false;
        }
        if (menu.Checked)
        {
            foreach (ToolStripItem child in menu.DropDownItems)
            {
                SpreadMenuItemBase childMenu = child as SpreadMenuItemBase;
                if ((childMenu != null) && childMenu.Checked)
                {
                    this.ResetFilterMenu(childMenu);
                    childMenu.Checked = false;
                }
            }
            menu.Checked = false;
        }
    }

    /// <summary>
    /// Reloads everything that depends on the field: the item list panel and its check box, which
    /// submenus and sort items are visible and enabled, their check marks, and the sort and clear
    /// texts. For page fields only the item list remains. Other fields first have their submenus
    /// reset, then their current filters are checked in, and the data type decides between the date
    /// submenu and the label submenu.
    /// </summary>
    private void UpdateForField(IPivotField field)
    {
        // bitmap receives the field's current item selection, or null; it is stored in the panel's
        // Tag and decides whether the list shows a check box and whether the clear item is
        // enabled.
        FilterData data = GrapeCity.Spreadsheet.UI.UIHelper.GetPivotFilterData(field, out IndexBitmap bitmap);
        // isGrouped and groupIndex tell whether the field is grouped and where its group field is;
        // both feed the date and label submenu states below.
        bool isGrouped = PivotFilterDialog.TryGetGroupIndex(field, out int groupIndex);
        bool isPage = field.Orientation == PivotFieldOrientation.Page;
        bool enableMultiplePageItems = field.EnableMultiplePageItems;
        this.filterPanel.LoadFilter(data, bitmap, isPage, enableMultiplePageItems);
        // OnFilterCommitted reads this Tag to tell whether the field already had an item
        // selection.
        this.filterPanel.Tag = bitmap;
        SpreadMenuItemBase labelMenu = this.Items["LabelFilters"] as SpreadMenuItemBase;
        SpreadMenuItemBase valueMenu = this.Items["ValueFilters"] as SpreadMenuItemBase;
        SpreadMenuItemBase dateMenu = this.Items["DateFilters"] as SpreadMenuItemBase;
        SpreadMenuItemBase ascendingMenu = this.Items["SmallestToLargest"] as SpreadMenuItemBase;
        SpreadMenuItemBase descendingMenu = this.Items["LargestToSmallest"] as SpreadMenuItemBase;
        SpreadMenuItemBase clearMenu = this.Items["ClearMenuStrip"] as SpreadMenuItemBase;
        SpreadMenuItemBase moreSortMenu = this.Items["MoreSortOption"] as SpreadMenuItemBase;
        // Page fields get only the item list: the image margin is dropped and every sort and
        // filter item is hidden together with its paired separator.
        if (isPage)
        {
            this.ShowImageMargin = false;
            labelMenu.Visible = false;
            valueMenu.Visible = false;
            dateMenu.Visible = false;
            ascendingMenu.Visible = descendingMenu.Visible = false;
            moreSortMenu.Visible = clearMenu.Visible = false;
            NonSelectableSeparator moreSortSeparator = moreSortMenu.Tag as NonSelectableSeparator;
            if (moreSortSeparator != null)
            {
                moreSortSeparator.Visible = false;
            }
            NonSelectableSeparator clearSeparator = clearMenu.Tag as NonSelectableSeparator;
            // Returning early skips only the last step of the page branch; no code follows the
            // branch.
            if (clearSeparator == null)
            {
                return;
            }
            clearSeparator.Visible = false;
        }
        else
        {
            // The reset runs before the current filters are checked in, so no marks left from a
            // previously selected field remain.
            this.ResetFilterMenu(labelMenu);
            this.ResetFilterMenu(valueMenu);
            this.ResetFilterMenu(dateMenu);
            // Value filters need at least one data field, the same condition ShowValueFilterDialog
            // checks.
            if (field.PivotTable.DataFields.Count == 0)
            {
                valueMenu.Enabled = false;
            }
            else
            {
                valueMenu.Enabled = true;
            }
            labelMenu.Visible = true;
            valueMenu.Visible = true;
            dateMenu.Visible = true;
            ascendingMenu.Visible = descendingMenu.Visible = true;
            moreSortMenu.Visible = clearMenu.Visible = true;
            ascendingMenu.Visible = descendingMenu.Visible = true;
            NonSelectableSeparator moreSortSeparator = moreSortMenu.Tag as NonSelectableSeparator;
            if (moreSortSeparator != null)
            {
                moreSortSeparator.Visible = true;
            }
            NonSelectableSeparator clearSeparator = clearMenu.Tag as NonSelectableSeparator;
            if (clearSeparator != null)
            {
                clearSeparator.Visible = true;
            }
            // The helper returns up to two filters; the null ones are dropped before marking.
            PivotSelectionHelper.GetPivotFilters(field, out IPivotFilter pivotFilter1, out IPivotFilter pivotFilter2);
            List<IPivotFilter> source = new List<IPivotFilter>();
            if (pivotFilter1 != null)
            {
                source.Add(pivotFilter1);
            }
            if (pivotFilter2 != null)
            {
                source.Add(pivotFilter2);
            }
            for (int i = 0; i < source.Count; i++)
            {
                IPivotFilter filter = source[i];
                PivotFilterType filterType = filter.FilterType;
                // The comparisons treat PivotFilterType as ordered: types up to
                // ManualDoesNotBetween are marked in the value submenu, later types up to
                // CaptionDoesNotBetween in the label submenu, and all remaining types in the date
                // submenu.
                if (filterType <= PivotFilterType.ManualDoesNotBetween)
                {
                    this.CheckFilterItem(ref valueMenu, filter);
                }
                else if (filterType <= PivotFilterType.CaptionDoesNotBetween)
                {
                    this.CheckFilterItem(ref labelMenu, filter);
                }
                else
                {
                    this.CheckFilterItem(ref dateMenu, filter);
                }
            }
            // Both sort items and More Sort Options share the flag from
            // PivotTableHelper.IsSortable; the check marks follow AutoSortOrder, so any order
            // other than ascending or descending leaves both unchecked.
            moreSortMenu.Enabled = ascendingMenu.Enabled = descendingMenu.Enabled = PivotTableHelper.IsSortable(field);
            ascendingMenu.Checked = (field.AutoSortOrder == GrapeCity.Spreadsheet.PivotTables.FieldSortType.Ascending);
            descendingMenu.Checked = (field.AutoSortOrder == GrapeCity.Spreadsheet.PivotTables.FieldSortType.Descending);
            // Date fields swap the label submenu for the date submenu and use date-worded sort
            // texts. A grouped date field keeps the date submenu enabled only when its group field
            // is not a page field; when groupIndex is negative the else branch enables it.
            if (data.Type == FilterDataType.Date)
            {
                dateMenu.Visible = field.Orientation != PivotFieldOrientation.Page;
                labelMenu.Visible = false;
                ascendingMenu.Text = ResourceStrings3.GetString("ContextMenu.SortAscendingDate");
                descendingMenu.Text = ResourceStrings3.GetString("ContextMenu.SortDescendingDate");
                if (isGrouped && (groupIndex >= 0))
                {
                    IPivotField groupField = field.PivotTable.PivotFields[groupIndex];
                    if (groupField != null)
                    {
                        dateMenu.Enabled = groupField.Orientation != PivotFieldOrientation.Page;
                    }
                }
                else
                {
                    dateMenu.Enabled = true;
                }
            }
            else if (data.Type == FilterDataType.Number)
            {
                // Number fields keep the label submenu, and UpdateLabelFilterItems disables its
                // text pattern items when the field is grouped.
                dateMenu.Visible = false;
                labelMenu.Visible = field.Orientation != PivotFieldOrientation.Page;
                ascendingMenu.Text = ResourceStrings3.GetString("ContextMenu.SortAscendingNumber");
                descendingMenu.Text = ResourceStrings3.GetString("ContextMenu.SortDescendingNumber");
                this.UpdateLabelFilterItems(field, labelMenu, isGrouped);
            }
            else
            {
                // Text fields do the same as numbers and also force the label submenu enabled.
                dateMenu.Visible = false;
                labelMenu.Visible = field.Orientation != PivotFieldOrientation.Page;
                labelMenu.Enabled = true;
                ascendingMenu.Text = ResourceStrings3.GetString("ContextMenu.SortAscendingText");
                descendingMenu.Text = ResourceStrings3.GetString("ContextMenu.SortDescendingText");
                this.UpdateLabelFilterItems(field, labelMenu, isGrouped);
            }
            valueMenu.Visible = field.Orientation != PivotFieldOrientation.Page;
            // The resource string is used as a format pattern with the field name as its argument.
            clearMenu.Text = String.Format(ResourceStrings3.GetString("ContextMenu.ClearMenuStrip"), field.Name);
            // The clear item is enabled when the field has any filter or an item selection; the
            // list panel shows its check box only with an item selection.
            clearMenu.Enabled = (source.Count != 0) || (bitmap != null);
            if ((this.Items["treeview"] as CheckableHostItem) != null)
            {
                (this.Items["treeview"] as CheckableHostItem).ShowCheck = (bitmap != null);
            }
        }
    }

    /// <summary>
    /// Enables the six text pattern items of the label submenu for ungrouped fields and disables
    /// them for grouped ones; the comparison and range items are not touched.
    /// </summary>
    private void UpdateLabelFilterItems(IPivotField field, SpreadMenuItemBase menu, bool isGrouped)
    {
        bool flag = !isGrouped;
        menu.DropDownItems["BeginsWith"].Enabled = flag;
        menu.DropDownItems["DoesNotBeginWith"].Enabled = flag;
        menu.DropDownItems["EndsWith"].Enabled = flag;
        menu.DropDownItems["DoesNotEndWith"].Enabled = flag;
        menu.DropDownItems["Contains"].Enabled = flag;
        menu.DropDownItems["DoesNotContain"].Enabled = flag;
    }

    /// <summary>
    /// Checks the submenu item matching one filter, checks the submenu itself, and hands the filter
    /// to the submenu's clear item. The cases map each filter type to an item Name, so the Caption,
    /// Value and Manual forms of one comparison share an item such as Equal. Quarter and month
    /// types check their entry inside the AllDatesInThePeriod submenu, which then counts as the
    /// matched item. When the named item does not exist in this submenu the lookup yields null, and
    /// the submenu is unchecked with its clear item disabled.
    /// </summary>
    internal void CheckFilterItem(ref SpreadMenuItemBase menu, IPivotFilter filter)
    {
        object checkedItem = null;
        string periodName = null;
        switch (filter.FilterType)
        {
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionEqual:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueEqual:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualEqual:
                {
                    checkedItem = menu.DropDownItems["Equal"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueNotEqual:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionNotEqual:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualNotEqual:
                {
                    checkedItem = menu.DropDownItems["NotEqual"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionBeginsWith:
                {
                    checkedItem = menu.DropDownItems["BeginsWith"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionDoesNotBeginWith:
                {
                    checkedItem = menu.DropDownItems["DoesNotBeginWith"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionEndsWith:
                {
                    checkedItem = menu.DropDownItems["EndsWith"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionDoesNotEndWith:
                {
                    checkedItem = menu.DropDownItems["DoesNotEndWith"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionContains:
                {
                    checkedItem = menu.DropDownItems["Contains"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionDoesNotContain:
                {
                    checkedItem = menu.DropDownItems["DoesNotContain"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionGreaterThan:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueGreaterThan:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualGreaterThan:
                {
                    checkedItem = menu.DropDownItems["GreaterThan"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueGreaterThanOrEqual:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualGreaterThanOrEqual:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionGreaterThanOrEqual:
                {
                    checkedItem = menu.DropDownItems["GreaterThanOrEqual"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueLessThan:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionLessThan:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualLessThan:
                {
                    checkedItem = menu.DropDownItems["LessThan"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueLessThanOrEqual:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionLessThanOrEqual:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualLessThanOrEqual:
                {
                    checkedItem = menu.DropDownItems["LessThanOrEqual"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionIsBetween:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualBetween:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueBetween:
                {
                    checkedItem = menu.DropDownItems["Between"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualDoesNotBetween:
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionDoesNotBetween:
                {
                    checkedItem = menu.DropDownItems["DoesNotBetween"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Today:
                {
                    checkedItem = menu.DropDownItems["Today"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Tomorrow:
                {
                    checkedItem = menu.DropDownItems["Tomorrow"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Yesterday:
                {
                    checkedItem = menu.DropDownItems["Yesterday"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NextWeek:
                {
                    checkedItem = menu.DropDownItems["NextWeek"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ThisWeek:
                {
                    checkedItem = menu.DropDownItems["ThisWeek"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.LastWeek:
                {
                    checkedItem = menu.DropDownItems["LastWeek"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NextMonth:
                {
                    checkedItem = menu.DropDownItems["NextMonth"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ThisMonth:
                {
                    checkedItem = menu.DropDownItems["ThisMonth"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.LastMonth:
                {
                    checkedItem = menu.DropDownItems["LastMonth"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NextQuarter:
                {
                    checkedItem = menu.DropDownItems["NextQuarter"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ThisQuarter:
                {
                    checkedItem = menu.DropDownItems["ThisQuarter"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.LastQuarter:
                {
                    checkedItem = menu.DropDownItems["LastQuarter"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NextYear:
                {
                    checkedItem = menu.DropDownItems["NextYear"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ThisYear:
                {
                    checkedItem = menu.DropDownItems["ThisYear"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.LastYear:
                {
                    checkedItem = menu.DropDownItems["LastYear"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.YearToDate:
                {
                    checkedItem = menu.DropDownItems["YearToDate"];
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Q1:
                {
                    periodName = "Q1";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Q2:
                {
                    periodName = "Q2";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Q3:
                {
                    periodName = "Q3";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Q4:
                {
                    periodName = "Q4";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M1:
                {
                    periodName = "M1";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M2:
                {
                    periodName = "M2";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M3:
                {
                    periodName = "M3";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M4:
                {
                    periodName = "M4";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M5:
                {
                    periodName = "M5";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M6:
                {
                    periodName = "M6";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M7:
                {
                    periodName = "M7";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M8:
                {
                    periodName = "M8";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M9:
                {
                    periodName = "M9";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M10:
                {
                    periodName = "M10";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M11:
                {
                    periodName = "M11";
                    break;
                }
            case GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M12:
                {
                    periodName = "M12";
                    break;
                }
            default:
                {
                    // Other types below ManualEqual are marked as top 10 filters; anything left
                    // unmatched falls to CustomFilter below.
                    if (filter.FilterType < GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualEqual)
                    {
                        checkedItem = menu.DropDownItems["Top10"];
                    }
                    break;
                }
        }
        if (periodName != null)
        {
            // Example: a filter of type M3 checks the M3 entry of the period submenu, and the
            // period item becomes checkedItem, so it and the submenu passed in are both checked.
            SpreadMenuItemBase periodMenu = menu.DropDownItems["AllDatesInThePeriod"] as SpreadMenuItemBase;
            (periodMenu.DropDownItems[periodName] as SpreadMenuItemBase).Checked = true;
            checkedItem = periodMenu;
        }
        // Unmatched filters fall back to the CustomFilter item, which of the submenus built here
        // only the date submenu contains; in the label and value submenus this lookup returns
        // null.
        if (checkedItem == null && filter != null)
        {
            checkedItem = menu.DropDownItems["CustomFilter"];
        }
        SpreadMenuItemBase clearItem = menu.DropDownItems["ClearMenuStrip"] as SpreadMenuItemBase;
        SpreadMenuItemBase checkedMenuItem = checkedItem as SpreadMenuItemBase;
        if (checkedMenuItem != null)
        {
            checkedMenuItem.Checked = true;
            menu.Checked = true;
            if (clearItem != null)
            {
                clearItem.Enabled = true;
                // The clear item keeps the filter it stands for in its Tag.
                clearItem.Tag = filter;
            }
        }
        else
        {
            menu.Checked = false;
            if (clearItem != null)
            {
                clearItem.Enabled = false;
            }
            menu.Tag = null;
        }
    }

    /// <summary>
    /// Builds the date filter submenu from the comparison and relative-date items of
    /// AddDateFilterItems, the period submenu, a separator and Custom Filter, then inserts a
    /// disabled clear item and a separator at the top. The order of steps matters: the placeholder
    /// image is set on item 0 while Equal is still first, then two inserts at position 0 put the
    /// clear item at 0 and its separator at 1, so Equal moves to 2 and keeps the image.
    /// </summary>
    private SpreadMenuItemBase CreateDateFiltersMenu(Assembly assembly)
    {
        SpreadMenuItemBase dateMenu = CreateMenuItem("DateFilters", ResourceStrings3.GetString("ContextMenu.PivotTableDateFilter"), null);
        this.AddDateFilterItems(ref dateMenu);
        SpreadMenuItemBase periodMenu = this.CreatePeriodMenu();
        // The period submenu needs its own handler because clicks on its quarter and month entries
        // are raised by its own drop-down, not by the date submenu's.
        periodMenu.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.OnFilterItemClicked);
        dateMenu.DropDownItems.Add(periodMenu);
        dateMenu.DropDownItems.Add(new NonSelectableSeparator());
        dateMenu.DropDownItems.Add(CreateMenuItem("CustomFilter", ResourceStrings3.GetString("ContextMenu.CustomFilter"), null));
        dateMenu.DropDownItems[0].Image = this.placeholderImage;
        dateMenu.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;
        SpreadMenuItemBase clearItem = CreateMenuItem("ClearMenuStrip", ResourceStrings3.GetString("ContextMenu.ClearFilter"), null);
        clearItem.Image = DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Table.PivotTableFieldListClearFilter.gif", this.dpiScale);
        dateMenu.DropDownItems.Insert(0, new NonSelectableSeparator());
        dateMenu.DropDownItems.Insert(0, clearItem);
        clearItem.Enabled = false;
        // Clicks on the period item itself also arrive here, named AllDatesInThePeriod, and
        // OnFilterItemClicked ignores them.
        dateMenu.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.OnFilterItemClicked);
        return dateMenu;
    }

    /// <summary>
    /// Builds the quarter and month submenu; each entry is created with its filter type and named
    /// to match the periodName strings that CheckFilterItem looks up.
    /// </summary>
    private SpreadMenuItemBase CreatePeriodMenu()
    {
        SpreadMenuItemBase periodMenu = CreateMenuItem("AllDatesInThePeriod", ResourceStrings3.GetString("ContextMenu.AllDatesInThePeroid"), null);
        periodMenu.DropDownItems.Add(CreateMenuItem("Q1", ResourceStrings3.GetString("ContextMenu.Q1"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Q1));
        periodMenu.DropDownItems.Add(CreateMenuItem("Q2", ResourceStrings3.GetString("ContextMenu.Q2"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Q2));
        periodMenu.DropDownItems.Add(CreateMenuItem("Q3", ResourceStrings3.GetString("ContextMenu.Q3"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Q3));
        periodMenu.DropDownItems.Add(CreateMenuItem("Q4", ResourceStrings3.GetString("ContextMenu.Q4"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Q4));
        periodMenu.DropDownItems.Add(new NonSelectableSeparator());
        periodMenu.DropDownItems.Add(CreateMenuItem("M1", ResourceStrings3.GetString("ContextMenu.M1"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M1));
        periodMenu.DropDownItems.Add(CreateMenuItem("M2", ResourceStrings3.GetString("ContextMenu.M2"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M2));
        periodMenu.DropDownItems.Add(CreateMenuItem("M3", ResourceStrings3.GetString("ContextMenu.M3"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M3));
        periodMenu.DropDownItems.Add(CreateMenuItem("M4", ResourceStrings3.GetString("ContextMenu.M4"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M4));
        periodMenu.DropDownItems.Add(CreateMenuItem("M5", ResourceStrings3.GetString("ContextMenu.M5"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M5));
        periodMenu.DropDownItems.Add(CreateMenuItem("M6", ResourceStrings3.GetString("ContextMenu.M6"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M6));
        periodMenu.DropDownItems.Add(CreateMenuItem("M7", ResourceStrings3.GetString("ContextMenu.M7"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M7));
        periodMenu.DropDownItems.Add(CreateMenuItem("M8", ResourceStrings3.GetString("ContextMenu.M8"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M8));
        periodMenu.DropDownItems.Add(CreateMenuItem("M9", ResourceStrings3.GetString("ContextMenu.M9"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M9));
        periodMenu.DropDownItems.Add(CreateMenuItem("M10", ResourceStrings3.GetString("ContextMenu.M10"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M10));
        periodMenu.DropDownItems.Add(CreateMenuItem("M11", ResourceStrings3.GetString("ContextMenu.M11"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M11));
        periodMenu.DropDownItems.Add(CreateMenuItem("M12", ResourceStrings3.GetString("ContextMenu.M12"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.M12));
        periodMenu.DropDownItems[0].Image = this.placeholderImage;
        periodMenu.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;
        return periodMenu;
    }

    /// <summary>
    /// Adds the date comparison items, created with Value filter types and labelled Before and
    /// After for LessThan and GreaterThan, then the relative-date items in groups divided by
    /// separators. Their Names are the ones CheckFilterItem looks up, so a Value filter lights
    /// Equal, LessThan, GreaterThan or Between here.
    /// </summary>
    private void AddDateFilterItems(ref SpreadMenuItemBase menu)
    {
        menu.DropDownItems.Add(CreateMenuItem("Equal", ResourceStrings3.GetString("ContextMenu.Equals"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueEqual));
        menu.DropDownItems.Add(new NonSelectableSeparator());
        menu.DropDownItems.Add(CreateMenuItem("LessThan", ResourceStrings3.GetString("ContextMenu.Before"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueLessThan));
        menu.DropDownItems.Add(CreateMenuItem("GreaterThan", ResourceStrings3.GetString("ContextMenu.After"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueGreaterThan));
        menu.DropDownItems.Add(CreateMenuItem("Between", ResourceStrings3.GetString("ContextMenu.Between"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueBetween));
        menu.DropDownItems.Add(new NonSelectableSeparator());
        menu.DropDownItems.Add(CreateMenuItem("Tomorrow", ResourceStrings3.GetString("ContextMenu.Tomorrow"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Tomorrow));
        menu.DropDownItems.Add(CreateMenuItem("Today", ResourceStrings3.GetString("ContextMenu.Today"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Today));
        menu.DropDownItems.Add(CreateMenuItem("Yesterday", ResourceStrings3.GetString("ContextMenu.Yesterday"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Yesterday));
        menu.DropDownItems.Add(new NonSelectableSeparator());
        menu.DropDownItems.Add(CreateMenuItem("NextWeek", ResourceStrings3.GetString("ContextMenu.NextWeek"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NextWeek));
        menu.DropDownItems.Add(CreateMenuItem("ThisWeek", ResourceStrings3.GetString("ContextMenu.ThisWeek"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ThisWeek));
        menu.DropDownItems.Add(CreateMenuItem("LastWeek", ResourceStrings3.GetString("ContextMenu.LastWeek"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.LastWeek));
        menu.DropDownItems.Add(new NonSelectableSeparator());
        menu.DropDownItems.Add(CreateMenuItem("NextMonth", ResourceStrings3.GetString("ContextMenu.NextMonth"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NextMonth));
        menu.DropDownItems.Add(CreateMenuItem("ThisMonth", ResourceStrings3.GetString("ContextMenu.ThisMonth"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ThisMonth));
        menu.DropDownItems.Add(CreateMenuItem("LastMonth", ResourceStrings3.GetString("ContextMenu.LastMonth"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.LastMonth));
        menu.DropDownItems.Add(new NonSelectableSeparator());
        menu.DropDownItems.Add(CreateMenuItem("NextQuarter", ResourceStrings3.GetString("ContextMenu.NextQuarter"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NextQuarter));
        menu.DropDownItems.Add(CreateMenuItem("ThisQuarter", ResourceStrings3.GetString("ContextMenu.ThisQuarter"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ThisQuarter));
        menu.DropDownItems.Add(CreateMenuItem("LastQuarter", ResourceStrings3.GetString("ContextMenu.LastQuarter"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.LastQuarter));
        menu.DropDownItems.Add(new NonSelectableSeparator());
        menu.DropDownItems.Add(CreateMenuItem("NextYear", ResourceStrings3.GetString("ContextMenu.NextYear"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NextYear));
        menu.DropDownItems.Add(CreateMenuItem("ThisYear", ResourceStrings3.GetString("ContextMenu.ThisYear"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ThisYear));
        menu.DropDownItems.Add(CreateMenuItem("LastYear", ResourceStrings3.GetString("ContextMenu.LastYear"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.LastYear));
        menu.DropDownItems.Add(new NonSelectableSeparator());
        menu.DropDownItems.Add(CreateMenuItem("YearToDate", ResourceStrings3.GetString("ContextMenu.YearToDate"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.YearToDate));
        menu.DropDownItems.Add(new NonSelectableSeparator());
    }

    /// <summary>
    /// Builds the label or value filter submenu: a disabled clear item first, then equal and
    /// not-equal, the six text pattern items for labels only, four comparisons, between and not
    /// between, and Top 10 for values. isValueFilter picks Manual filter types instead of Caption
    /// types for the shared items, so the same item Names lead to different dialogs in
    /// OnFilterItemClicked.
    /// </summary>
    private SpreadMenuItemBase CreateFilterMenu(string name, string text, Assembly asmbly, bool isValueFilter = false)
    {
        SpreadMenuItemBase menu = CreateMenuItem(name, text, null);
        SpreadMenuItemBase clearItem = CreateMenuItem("ClearMenuStrip", ResourceStrings3.GetString("ContextMenu.ClearFilter"), null);
        clearItem.Image = DPIUtils.GetImage(asmbly, "FarPoint.Win.Spread.SpreadResources.Table.PivotTableFieldListClearFilter.gif", this.dpiScale);
        menu.DropDownItems.Add(clearItem);
        clearItem.Enabled = false;
        menu.DropDownItems.Add(new NonSelectableSeparator());
        menu.DropDownItems.Add(CreateMenuItem("Equal", ResourceStrings3.GetString("ContextMenu.Equals"), isValueFilter ? PivotFilterType.ManualEqual : PivotFilterType.CaptionEqual));
        menu.DropDownItems.Add(CreateMenuItem("NotEqual", ResourceStrings3.GetString("ContextMenu.DoesNotEqual"), isValueFilter ? PivotFilterType.ManualNotEqual : PivotFilterType.CaptionNotEqual));
        if (!isValueFilter)
        {
            menu.DropDownItems.Add(new NonSelectableSeparator());
            menu.DropDownItems.Add(CreateMenuItem("BeginsWith", ResourceStrings3.GetString("ContextMenu.BeginsWith"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionBeginsWith));
            menu.DropDownItems.Add(CreateMenuItem("DoesNotBeginWith", ResourceStrings3.GetString("ContextMenu.DoesNotBeginWith"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionDoesNotBeginWith));
            menu.DropDownItems.Add(CreateMenuItem("EndsWith", ResourceStrings3.GetString("ContextMenu.EndsWith"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionEndsWith));
            menu.DropDownItems.Add(CreateMenuItem("DoesNotEndWith", ResourceStrings3.GetString("ContextMenu.DoesNotEndWith"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionDoesNotEndWith));
            menu.DropDownItems.Add(new NonSelectableSeparator());
            menu.DropDownItems.Add(CreateMenuItem("Contains", ResourceStrings3.GetString("ContextMenu.Contains"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionContains));
            menu.DropDownItems.Add(CreateMenuItem("DoesNotContain", ResourceStrings3.GetString("ContextMenu.DoesNotContains"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionDoesNotContain));
        }
        menu.DropDownItems.Add(new NonSelectableSeparator());
        menu.DropDownItems.Add(CreateMenuItem("GreaterThan", ResourceStrings3.GetString("ContextMenu.GreaterThan"), isValueFilter ? PivotFilterType.ManualGreaterThan : PivotFilterType.CaptionGreaterThan));
        menu.DropDownItems.Add(CreateMenuItem("GreaterThanOrEqual", ResourceStrings3.GetString("ContextMenu.GreaterThanOrEqualTo"), isValueFilter ? PivotFilterType.ManualGreaterThanOrEqual : PivotFilterType.CaptionGreaterThanOrEqual));
        menu.DropDownItems.Add(CreateMenuItem("LessThan", ResourceStrings3.GetString("ContextMenu.LessThan"), isValueFilter ? PivotFilterType.ManualLessThan : PivotFilterType.CaptionLessThan));
        menu.DropDownItems.Add(CreateMenuItem("LessThanOrEqual", ResourceStrings3.GetString("ContextMenu.LessThanOrEqualTo"), isValueFilter ? PivotFilterType.ManualLessThanOrEqual : PivotFilterType.CaptionLessThanOrEqual));
        menu.DropDownItems.Add(new NonSelectableSeparator());
        menu.DropDownItems.Add(CreateMenuItem("Between", ResourceStrings3.GetString("ContextMenu.Between"), isValueFilter ? PivotFilterType.ManualBetween : PivotFilterType.CaptionIsBetween));
        menu.DropDownItems.Add(CreateMenuItem("DoesNotBetween", ResourceStrings3.GetString("ContextMenu.NotBetween"), isValueFilter ? PivotFilterType.ManualDoesNotBetween : PivotFilterType.CaptionDoesNotBetween));
        if (isValueFilter)
        {
            menu.DropDownItems.Add(new NonSelectableSeparator());
            menu.DropDownItems.Add(CreateMenuItem("Top10", ResourceStrings3.GetString("ContextMenu.Top10"), null));
            menu.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.OnFilterItemClicked);
            return menu;
        }
        menu.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.OnFilterItemClicked);
        return menu;
    }

    /// <summary>
    /// Handles clicks inside the filter submenus and the period submenu. Top 10, Custom Filter and
    /// the comparison items open dialogs for currentField. The clear items run a ClearFilters
    /// command for one filter, and any other item is applied at once as a Filter command through
    /// the UndoManager.
    /// </summary>
    private void OnFilterItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        PivotFilterType filterType;
        string valueKey = e.ClickedItem.Name;
        switch (valueKey)
        {
            case "Top10":
                {
                    ShowValueFilterDialog(this.sheetView.RalraNo, this.pivotTable, this.currentField, true);
                    return;
                }
            case "CustomFilter":
                {
                    // The dialog starts at the field's first filter type when it lies from
                    // ValueEqual up to but not including Tomorrow; otherwise it starts at
                    // ValueEqual.
                    PivotSelectionHelper.GetPivotFilters(this.currentField, out IPivotFilter firstFilter, out IPivotFilter secondFilter);
                    filterType = PivotFilterType.ValueEqual;
                    if ((firstFilter != null) && (firstFilter.FilterType >= PivotFilterType.ValueEqual) && (firstFilter.FilterType < PivotFilterType.Tomorrow))
                    {
                        filterType = firstFilter.FilterType;
                    }
                    ShowCustomFilterDialog(this.sheetView.RalraNo, this.pivotTable, this.currentField, filterType, true);
                    return;
                }
            case "ClearMenuStrip":
                {
                    // sender is the submenu whose drop-down was clicked; the value submenu clears
                    // the second filter, the label and date submenus the first.
                    SpreadMenuItemBase ownerMenu = sender as SpreadMenuItemBase;
                    PivotSelectionHelper.GetPivotFilters(this.currentField, out IPivotFilter firstFilter, out IPivotFilter secondFilter);
                    IPivotFilter filter = (ownerMenu.Name == "ValueFilters") ? secondFilter : firstFilter;
                    GrapeCity.Spreadsheet.Commands.Command command = PivotTableCommand.ClearFilters(this.pivotTable, this.currentField.Index, filter);
                    this.sheetView.RalraNo.UndoManager.Execute(command);
                    return;
                }
            case "AllDatesInThePeriod":
                {
                    // Clicking the period item only opens its submenu; there is nothing to apply.
                    return;
                }
            default:
                {
                    // An item whose Tag holds no filter type is handled as CaptionEqual.
                    filterType = (e.ClickedItem.Tag as PivotFilterType?).GetValueOrDefault(PivotFilterType.CaptionEqual);
                    // Manual types come from the value submenu and open PivotValueFilterForm
                    // through ShowDateFilterDialog, including its warning when the table has no
                    // data fields.
                    if (filterType >= PivotFilterType.ManualEqual && filterType <= PivotFilterType.ManualDoesNotBetween)
                    {
                        ShowDateFilterDialog(this.sheetView.RalraNo, this.pivotTable, this.currentField, filterType, true);
                    }
                    else if (filterType >= PivotFilterType.CaptionEqual && filterType <= PivotFilterType.CaptionDoesNotBetween)
                    {
                        // Caption types come from the label submenu and open the filter dialog for
                        // that type.
                        ShowCustomFilterDialog(this.sheetView.RalraNo, this.pivotTable, this.currentField, filterType, true);
                    }
                    else if (filterType == PivotFilterType.ValueEqual || filterType == PivotFilterType.ValueLessThan || filterType == PivotFilterType.ValueGreaterThan || filterType == PivotFilterType.ValueBetween)
                    {
                        // The four date comparison types open the filter dialog owned by the
                        // spread control itself, without the centring used by the Show helpers.
                        Form dialog = new PivotFilterDialog(this.sheetView.RalraNo, this.pivotTable, this.currentField, filterType);
                        dialog.ShowDialog(this.sheetView.RalraNo);
                    }
                    else
                    {
                        // Any type outside the tested groups is applied directly as a Filter
                        // command, with no dialog.
                        GrapeCity.Spreadsheet.Commands.Command command = PivotTableCommand.Filter(this.pivotTable, this.currentField.Index, filterType, null, null, -1, false);
                        this.sheetView.RalraNo.UndoManager.Execute(command);
                    }
                    return;
                }
        }
    }

    /// <summary>
    /// Separator painted as one horizontal line across the item's bounds at half its height.
    /// Example: a height of 7 gives y = 3 by integer division.
    /// </summary>
    [ToolboxItem(false)]
    internal class MenuDivider : NonSelectableSeparator
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle bounds = this.Bounds;
            int y = bounds.Height / 2;
            graphics.DrawLine(SystemPens.ControlDark, bounds.Left, y, bounds.Right, y);
        }

        public MenuDivider()
        {
        }
    }
}
