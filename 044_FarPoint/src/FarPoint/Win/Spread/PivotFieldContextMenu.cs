/*
 * Builds and drives a drop-down menu for one or more pivot table fields: an optional field picker,
 * sort items, date, label and value filter submenus, and an embedded filter panel listing the
 * field's items. The constructors pick the starting field from the active cell and call
 * InitializeMenu, which builds every item once and wires the handlers. Each change of the picker
 * stores the field in _currentField and runs UpdateMenuForField, which reloads the panel and sets
 * visibility, text and check marks. Clicks and the panel's event read _currentField and either run
 * a PivotTableCommand through the spread's UndoManager or open a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Items are looked up later by key (Items["LabelFilters"], DropDownItems["Equal"] and so on),
    /// so those strings must stay in step with the keys passed to CreateMenuItem while the menu is
    /// built.
    /// </summary>
    class PivotFieldContextMenu : FilterDropDown
    {
        /// <summary>
        /// Table every command and dialog targets; taken from the first field passed in.
        /// </summary>
        IPivotTable _pivotTable;
        SheetView _sheetView;
        FilterPanel _filterPanel;
        /// <summary>
        /// Field the menu currently acts on; null until the picker's first SelectedIndexChanged,
        /// which InitializeMenu triggers before returning.
        /// </summary>
        IPivotField _currentField;
        /// <summary>
        /// Fields offered in the picker, in picker order; the positions here are what the
        /// constructors match against to choose the starting selection.
        /// </summary>
        IPivotField[] _fields;

        /// <summary>
        /// Shared setup for both public constructors: custom renderer and a fixed left-to-right
        /// layout.
        /// </summary>
        PivotFieldContextMenu()
        {
            Renderer = new CustomMenuRenderer();
            RightToLeft = RightToLeft.No;
        }

        /// <summary>
        /// Keeps only fields with Index &gt;= 0, then preselects the field whose button sits in the
        /// active cell. Example: fields with Index 3, -1 and 5 give _fields [3, 5]; if the active
        /// cell is the field button for Index 5 of the same table, iActiveIdx becomes 1. In every
        /// other case the first field is selected.
        /// </summary>
        public PivotFieldContextMenu(SheetView sheetView, IPivotFields fields) : this()
        {
            _sheetView = sheetView;
            int iLen = fields.Count;
            var list = new List<IPivotField>();
            for (int i = 0; i < iLen; i++)
            {
                IPivotField field = fields[i];
                if (field.Index >= 0)
                {
                    list.Add(field);
                }
            }

            _fields = list.ToArray();
            // The table is read from the first kept field, so at least one field must have a
            // non-negative Index.
            _pivotTable = _fields[0].PivotTable;

            int iActiveIdx = 0;
            if (iLen > 0)
            {
                int row = sheetView.ActiveRowIndex;
                int col = sheetView.ActiveColumnIndex;
                GrapeCity.Spreadsheet.StyleFormat style = sheetView.GetStyleFormat(row, col);
                // Only cells whose number format carries a pivot table cell type are inspected;
                // other cells leave the selection at 0.
                IPivotTableCellType cellType = style.NumberFormat.CellType as IPivotTableCellType;
                if (cellType != null)
                {
                    IPivotCell cell = sheetView.Worksheet.Cells[row, col].PivotCell;
                    if (cell.PivotCellType == PivotCellType.FieldButton)
                    {
                        IPivotField field = cell.PivotField;
                        // A button belonging to another pivot table on the sheet must not move the
                        // selection, hence the table check.
                        if (field != null && field.PivotTable == _pivotTable)
                        {
                            for (int i = 0; i < _fields.Length; i++)
                            {
                                // Matching is by Index, not by reference, because the cell's field
                                // object and the collection's field object can differ.
                                if (field.Index == _fields[i].Index)
                                {
                                    iActiveIdx = i;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            InitializeMenu(_fields, iActiveIdx);
        }

        /// <summary>
        /// Takes the fields as given, with no Index filtering, and preselects the active cell's
        /// field only when it has the same orientation as the first field and a non-negative Index.
        /// With a single field the lookup is skipped, since index 0 is the only choice.
        /// </summary>
        public PivotFieldContextMenu(SheetView sheetView, IPivotField[] fields) : this()
        {
            _sheetView = sheetView;
            _fields = fields;
            _pivotTable = _fields[0].PivotTable;
            PivotFieldOrientation orientation = _fields[0].Orientation;
            int iLen = fields.Length;

            int iActiveIdx = 0;
            // With one field the picker is hidden anyway (see InitializeMenu), so there is nothing
            // to choose.
            if (iLen > 1)
            {
                Worksheet worksheet = sheetView.Worksheet;
                IRange range = worksheet.ActiveCell;
                if (range.PivotTable == _pivotTable)
                {
                    IPivotField field = range.PivotField;
                    if (field != null && field.Orientation == orientation && field.Index >= 0)
                    {
                        int idx = field.Index;
                        for (int i = 0; i < iLen; i++)
                        {
                            if (fields[i].Index == idx)
                            {
                                iActiveIdx = i;
                                break;
                            }
                        }
                    }
                }
            }

            InitializeMenu(fields, iActiveIdx);
        }

        /// <summary>
        /// Builds every item once, in display order: picker header and combobox, sort items, filter
        /// submenus, then the filter panel host. Order matters at the end: both handlers are
        /// attached before SelectedIndex is set, so setting it from the initial -1 raises
        /// SelectedIndexChanged, which sets _currentField and runs UpdateMenuForField before any
        /// user click.
        /// </summary>
        private void InitializeMenu(IPivotField[] fields, int selectedIndex = 0)
        {
            System.Reflection.Assembly asm = typeof(FilterDropDown).Assembly;
            DisabledHeaderItem comboboxMenuItem = CreateSortHeaderItem(LocalizedStrings.m_ae("ContextMenu.SelectField"), false);
            comboboxMenuItem.Image = blankIcon;
            comboboxMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            Items.Add(comboboxMenuItem);

            // DisplayMember "Name" makes the combobox show each field's Name while its items stay
            // the IPivotField objects that the selection handler casts back.
            ComboBox combobox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
            if (fields != null)
            {
                for (int i = 0, iLen = fields.Length; i < iLen; i++)
                {
                    combobox.Items.Add(fields[i]);
                }
            }

            // AutoSize is off so the host takes the width the drop-down gives it; the combobox is
            // then docked to fill that host.
            ToolStripControlHost fieldListMenu = new ToolStripControlHost(combobox, "comboBox")
            {
                Margin = new Padding(-DefaultPadding.Left + 3, 0, 0, 0),
                AutoSize = false
            };
            comboboxMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            Items.Add(fieldListMenu);
            combobox.Dock = DockStyle.Fill;

            bool bHasMulti = false;
            if (fields != null && fields.Length > 1)
            {
                bHasMulti = true;
            }

            // The header and picker are hidden when there are zero or one fields, e.g. a two-field
            // array shows them and a one-field array does not.
            fieldListMenu.Visible = comboboxMenuItem.Visible = bHasMulti;

            if (bHasMulti)
            {
                LineSeparatorItem seperatorMenu = new LineSeparatorItem();
                Items.Add(seperatorMenu);
            }

            //sort
            NavigableMenuItem menuItemSortAscending = CreateMenuItem("SmallestToLargest", "", null);
            // The sort items get empty text here; UpdateMenuForField fills it per data type (text,
            // number or date wording).
            NavigableMenuItem menuItemSortDescending = CreateMenuItem("LargestToSmallest", "", null);
            menuItemSortAscending.Image = FarPoint.Win.DPISupporting.DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Table.SortAZ.png", currentScale);
            menuItemSortDescending.Image = FarPoint.Win.DPISupporting.DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Table.SortZA.png", currentScale);

            // Check marks on the sort items are set from the field's AutoSortOrder in
            // UpdateMenuForField; SuppressCheckMark keeps them from being drawn as ordinary check
            // marks.
            menuItemSortAscending.SuppressCheckMark = true;
            menuItemSortDescending.SuppressCheckMark = true;

            Items.Add(menuItemSortAscending);
            Items.Add(menuItemSortDescending);

            NavigableMenuItem menuItemMoreSortOptions = CreateMenuItem("MoreSortOption", LocalizedStrings.m_ae("ContextMenu.MoreSortOption"), null);
            Items.Add(menuItemMoreSortOptions);

            DisabledSeparatorItem menuSeparatorMore = new DisabledSeparatorItem();
            // The separator after "MoreSortOption" is stored in its Tag so UpdateMenuForField can
            // hide or show the pair together for page fields.
            menuItemMoreSortOptions.Tag = menuSeparatorMore;
            Items.Add(menuSeparatorMore);

            //filter
            NavigableMenuItem menuItemClearFilter = CreateMenuItem("ClearMenuStrip", string.Empty, null);
            // Top-level clear item for the whole field; its Text is set later with the field name
            // formatted in.
            menuItemClearFilter.Image = FarPoint.Win.DPISupporting.DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Table.PivotTableFieldListClearFilter.gif", currentScale);
            Items.Add(menuItemClearFilter);

            // The date submenu is added before the label and value submenus; UpdateMenuForField
            // decides which of the three are visible per data type.
            NavigableMenuItem dateFilterItem = CreateDateFilterMenu(asm);
            Items.Add(dateFilterItem);
            Items.Add(CreateFilterMenu("LabelFilters", LocalizedStrings.m_ae("ContextMenu.LabelFilters"), asm, false));
            Items.Add(CreateFilterMenu("ValueFilters", LocalizedStrings.m_ae("ContextMenu.ValueFilters"), asm, true));

            DisabledSeparatorItem menuSeparator = new DisabledSeparatorItem();
            // As with the sort group, the following separator is kept in the clear item's Tag so
            // both toggle together.
            menuItemClearFilter.Tag = menuSeparator;
            Items.Add(menuSeparator);

            FilterData emptyData = FilterData.CreateEmpty();
            // The panel starts with empty data; UpdateMenuForField reloads it through m_a whenever
            // the field changes.
            _filterPanel = new FilterPanel(emptyData, null, false, false, _sheetView);
            // The menu closes after this event in every case. A null args closes it without any
            // command. Otherwise skip decides whether anything changed. Example: a row field with
            // no stored selection (Tag null), p_b null and p_d == -1 is skipped. A page field
            // whose p_c differs from EnableMultiplePageItems is not skipped, so a command is
            // built.
            _filterPanel.e_a += (o, args) =>
            {
                if (args != null)
                {
                    IndexBitmap idxBitmap = _filterPanel.p_b;

                    bool skip;
                    if (idxBitmap == null && _filterPanel.p_d == -1)
                    {
                        skip = _filterPanel.Tag == null && (_currentField.Orientation != PivotFieldOrientation.PageField ||
                            _filterPanel.p_c == _currentField.EnableMultiplePageItems);
                    }
                    else
                    {
                        // When p_b is present but has no bits set, no command is sent.
                        skip = idxBitmap != null && idxBitmap.IsEmpty();
                    }

                    if (!skip)
                    {
                        Command command;
                        // p_c chooses between a Filter command built from the bitmap and a
                        // PageFilter command built from p_d.
                        if (_filterPanel.p_c)
                        {
                            command = PivotTableCommand.Filter(_pivotTable, _currentField.Index, idxBitmap);
                        }
                        else
                        {
                            command = PivotTableCommand.PageFilter(_pivotTable, _currentField.Index, _filterPanel.p_d);
                        }
                        // Going through UndoManager makes the change undoable like every other
                        // command this menu issues.
                        _sheetView.RalraNo.UndoManager.Execute(command);
                    }
                }
                Close(ToolStripDropDownCloseReason.ItemClicked);
            };

            // The panel is hosted with no margin and fixed size; CheckOffset is taken from the
            // vertical position of _filterPanel._b.
            CheckHostItem treeViewMenu = new CheckHostItem(_filterPanel, "treeview");
            _filterPanel._a = treeViewMenu;
            treeViewMenu.Margin = Padding.Empty;
            treeViewMenu.AutoSize = false;
            treeViewMenu.CheckOffset = _filterPanel._b.Location.Y;
            Items.Add(treeViewMenu);
            treeViewMenu.Padding = new Padding(0, 3, 0, 0);
            _filterPanel.Dock = DockStyle.Fill;

            // Runs on every picker change, including the initial assignment below; Focus returns
            // keyboard input to the menu after the combobox took it.
            combobox.SelectedIndexChanged += new EventHandler((object sender, EventArgs e) =>
            {
                IPivotField field = (IPivotField)((ComboBox)sender).SelectedItem;
                _currentField = field;
                UpdateMenuForField(field);
                Focus();
            });

            // Must come after both the panel and the filter submenus exist, because
            // UpdateMenuForField looks them up by key.
            combobox.SelectedIndex = selectedIndex;

            // Item click event
            ItemClicked += new ToolStripItemClickedEventHandler((object o, ToolStripItemClickedEventArgs e) =>
            {
                // Only top-level items reach this handler; items inside the filter submenus go to
                // OnFilterItemClicked instead. The top-level "ClearMenuStrip" clears all of the
                // field's filters, while the submenu one clears a single filter. Items not listed,
                // such as the submenu headers, leave command null and do nothing here.
                string sender = e.ClickedItem.Name;
                Command command = null;
                switch (sender)
                {
                    case "SmallestToLargest":
                        command = PivotTableCommand.SortField(_pivotTable, _currentField.Index, GrapeCity.Spreadsheet.PivotTables.FieldSortType.Ascending);
                        break;
                    case "LargestToSmallest":
                        command = PivotTableCommand.SortField(_pivotTable, _currentField.Index, GrapeCity.Spreadsheet.PivotTables.FieldSortType.Descending);
                        break;
                    case "MoreSortOption":
                        // Opens a modal dialog instead of issuing a command, so command stays
                        // null.
                        ShowSortDialog(_sheetView.RalraNo, _pivotTable, _currentField);
                        break;
                    case "ClearMenuStrip":
                        command = PivotTableCommand.ClearFilters(_pivotTable, _currentField.Index);
                        break;
                    default:
                        break;
                }

                if (command != null)
                {
                    _sheetView.RalraNo.UndoManager.Execute(command);
                }
            });
        }

        /// <summary>
        /// Shows the sort-by-value dialog for a pivot cell, modal and centred on the spread's
        /// top-level control.
        /// </summary>
        internal static void ShowPivotCellDialog(RalraNo spread, IPivotTable pivotTable, IPivotCell cell)
        {
            SortByValueDialog dlg = new SortByValueDialog(spread, pivotTable, cell)
            {
                StartPosition = FormStartPosition.CenterParent
            };
            dlg.ShowDialog(spread.TopLevelControl);
        }

        /// <summary>
        /// Opens sort options for one field. Modal use parents the dialog to the top-level control;
        /// modeless use shows it owned by the spread control.
        /// </summary>
        internal static void ShowSortDialog(RalraNo spread, IPivotTable pivot, IPivotField field, bool modal = true)
        {
            SortOptionsForm dlg = new SortOptionsForm(spread, pivot, field)
            {
                StartPosition = FormStartPosition.CenterParent
            };
            if (modal)
            {
                dlg.ShowDialog(spread.TopLevelControl);
            }
            else
            {
                dlg.Show(spread);
            }
        }

        /// <summary>
        /// Refuses to open when the table has no data fields: it shows a warning and returns,
        /// because a top-10 filter ranks by a value field.
        /// </summary>
        internal static void ShowTop10Dialog(RalraNo spread, IPivotTable pivot, IPivotField field, bool modal = true)
        {
            if (pivot.DataFields.Count == 0)
            {
                MessageBox.Show(LocalizedStrings.m_ae("ContextMenu.PivotTable_RequireValueForFilter"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Form dlg = new PivotTop10FilterForm(spread, pivot, field)
            {
                StartPosition = FormStartPosition.CenterParent
            };

            if (modal)
            {
                dlg.ShowDialog(spread.TopLevelControl);
            }
            else
            {
                dlg.Show(spread);
            }
        }

        /// <summary>
        /// Unlike the Top10 and value dialogs, this one opens without checking for data fields, as
        /// label and date filters compare item labels.
        /// </summary>
        internal static void ShowFilterDialog(RalraNo spread, IPivotTable pivot, IPivotField field, PivotFilterType type, bool modal = true)
        {
            Form dlg = new PivotFilterForm(spread, pivot, field, type)
            {
                StartPosition = FormStartPosition.CenterParent
            };

            if (modal)
            {
                dlg.ShowDialog(spread.TopLevelControl);
            }
            else
            {
                dlg.Show(spread);
            }
        }

        /// <summary>
        /// Like ShowTop10Dialog, it warns and returns when the table has no data fields, since
        /// these filters compare aggregated values.
        /// </summary>
        internal static void ShowFilterTypeDialog(RalraNo spread, IPivotTable pivot, IPivotField field, PivotFilterType type, bool modal = true)
        {
            if (pivot.DataFields.Count == 0)
            {
                MessageBox.Show(LocalizedStrings.m_ae("ContextMenu.PivotTable_RequireValueForFilter"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Form dlg = new PivotValueFilterDialog(spread, pivot, field, type)
            {
                StartPosition = FormStartPosition.CenterParent
            };

            if (modal)
            {
                dlg.ShowDialog(spread.TopLevelControl);
            }
            else
            {
                dlg.Show(spread);
            }
        }

        /// <summary>
        /// Clears a submenu's stored filter and disables its own clear item, then, only when it is
        /// checked, unchecks it and every checked child, recursing into checked children. Example:
        /// date submenu checked with "AllDatesInThePeriod" and its "M3" checked, so all three end
        /// up unchecked. Submenus without a "ClearMenuStrip" child, like the period submenu, just
        /// skip the disable.
        /// </summary>
        private void ResetFilterMenu(NavigableMenuItem menuItem)
        {
            ToolStripItem clearAllitem = menuItem.DropDownItems["ClearMenuStrip"];
            menuItem.Tag = null;
            if (clearAllitem != null)
            {
                clearAllitem.Enabled = false;
            }

            if (menuItem.Checked)
            {
                foreach (ToolStripItem innerItem in menuItem.DropDownItems)
                {
                    if ((innerItem is NavigableMenuItem inner) && inner.Checked)
                    {
                        ResetFilterMenu(inner);
                        inner.Checked = false;
                    }
                }
                menuItem.Checked = false;
            }
        }

        /// <summary>
        /// Refreshes the whole menu for one field: reloads the panel, then either reduces the menu
        /// to the panel for page fields or resets and re-marks the filter submenus, sort items and
        /// clear item. Each call starts from the previous field's state, so every property changed
        /// for one branch must be set again in the other.
        /// </summary>
        private void UpdateMenuForField(IPivotField pivotField)
        {
            // included comes back through the out parameter and is kept in the panel's Tag; a
            // non-null Tag later enables the clear item, shows the panel check, and changes the
            // panel event's skip test.
            FilterData data = UIHelper.GetPivotFilterData(pivotField, out IndexBitmap included);
            bool bFound = PivotFilterForm.IsPlainGroupField(pivotField, out int toIndex);

            bool showOnlySearch = pivotField.Orientation == PivotFieldOrientation.PageField;
            bool multiSelected = pivotField.EnableMultiplePageItems;
            _filterPanel.m_a(data, included, showOnlySearch, multiSelected);
            _filterPanel.Tag = included;

            NavigableMenuItem menuItemLabelFilter = Items["LabelFilters"] as NavigableMenuItem;
            NavigableMenuItem valueFilter = Items["ValueFilters"] as NavigableMenuItem;
            NavigableMenuItem dateFilter = Items["DateFilters"] as NavigableMenuItem;

            NavigableMenuItem sortText1 = Items["SmallestToLargest"] as NavigableMenuItem;
            NavigableMenuItem sortText2 = Items["LargestToSmallest"] as NavigableMenuItem;
            NavigableMenuItem menuItemClearAll = Items["ClearMenuStrip"] as NavigableMenuItem;
            NavigableMenuItem moreSortOption = Items["MoreSortOption"] as NavigableMenuItem;

            // Page fields keep only the item panel: sort, clear and all three filter submenus are
            // hidden together with their paired separators.
            if (showOnlySearch) // page field: only search is enabled
            {
                ShowImageMargin = false;
                menuItemLabelFilter.Visible = false; valueFilter.Visible = false; dateFilter.Visible = false;
                sortText1.Visible = sortText2.Visible = false;
                moreSortOption.Visible = menuItemClearAll.Visible = false;

                DisabledSeparatorItem separator1 = moreSortOption.Tag as DisabledSeparatorItem;
                if (separator1 != null) { separator1.Visible = false; }

                DisabledSeparatorItem separator2 = menuItemClearAll.Tag as DisabledSeparatorItem;
                if (separator2 != null) { separator2.Visible = false; }
            }
            else
            {
                // Check marks from the previously shown field must be removed before the current
                // field's filters are marked below.
                ResetFilterMenu(menuItemLabelFilter);
                ResetFilterMenu(valueFilter);
                ResetFilterMenu(dateFilter);

                // Value filters need at least one data field; with none the submenu stays visible
                // but disabled, matching the warning in ShowTop10Dialog and ShowFilterTypeDialog.
                if (pivotField.PivotTable.DataFields.Count == 0)
                {
                    valueFilter.Enabled = false;
                }
                else
                {
                    valueFilter.Enabled = true;
                }

                menuItemLabelFilter.Visible = true; valueFilter.Visible = true; dateFilter.Visible = true;
                sortText1.Visible = sortText2.Visible = true;
                moreSortOption.Visible = menuItemClearAll.Visible = true;

                sortText1.Visible = sortText2.Visible = true;

                DisabledSeparatorItem separator1 = moreSortOption.Tag as DisabledSeparatorItem;
                if (separator1 != null) { separator1.Visible = true; }

                DisabledSeparatorItem separator2 = menuItemClearAll.Tag as DisabledSeparatorItem;
                if (separator2 != null) { separator2.Visible = true; }

                //find pivotFilter.
                PivotTableHelper2.GetPivotFilters(pivotField, out IPivotFilter labelFilter, out IPivotFilter valueFilter2);
                // GetPivotFilters returns up to two filters, a label slot and a value slot; each
                // present one is routed to a submenu by its type.
                List<IPivotFilter> filters = new List<IPivotFilter>();
                if (labelFilter != null) { filters.Add(labelFilter); }
                if (valueFilter2 != null) { filters.Add(valueFilter2); }

                // Number comparisons and top/bottom types mark the value submenu, text and plain
                // comparisons mark the label submenu, and every other type, including dynamic
                // dates and Q1 to M12, marks the date submenu.
                for (int i = 0; i < filters.Count; i++)
                {
                    IPivotFilter pivotFilter = filters[i];
                    PivotFilterType type = pivotFilter.FilterType;
                    switch (type)
                    {
                        //value filter
                        case PivotFilterType.TopCount:
                        case PivotFilterType.TopPercent:
                        case PivotFilterType.TopSum:
                        case PivotFilterType.BottomCount:
                        case PivotFilterType.BottomPercent:
                        case PivotFilterType.BottomSum:
                        case PivotFilterType.NumberIsEqualTo:
                        case PivotFilterType.NumberIsNotEqualTo:
                        case PivotFilterType.NumberIsGreaterThan:
                        case PivotFilterType.NumberIsGreaterThanOrEqualTo:
                        case PivotFilterType.NumberIsLessThan:
                        case PivotFilterType.NumberIsLessThanOrEqualTo:
                        case PivotFilterType.NumberIsBetween:
                        case PivotFilterType.NumberIsNotBetween:
                            CheckFilterMenuItem(ref valueFilter, pivotFilter);
                            break;

                        //label filter
                        case PivotFilterType.Equal:
                        case PivotFilterType.NotEqual:
                        case PivotFilterType.BeginsWith:
                        case PivotFilterType.DoesNotBeginWith:
                        case PivotFilterType.EndsWith:
                        case PivotFilterType.DoesNotEndWith:
                        case PivotFilterType.Contains:
                        case PivotFilterType.DoesNotContain:
                        case PivotFilterType.GreaterThan:
                        case PivotFilterType.GreaterThanOrEqual:
                        case PivotFilterType.LessThan:
                        case PivotFilterType.LessThanOrEqual:
                        case PivotFilterType.Between:
                        case PivotFilterType.DoesNotBetween:
                            CheckFilterMenuItem(ref menuItemLabelFilter, pivotFilter);
                            break;

                        //date type
                        default:
                            CheckFilterMenuItem(ref dateFilter, pivotFilter);
                            break;
                    }
                }

                // All three sort items share one enabled state from IsSortable, while the check
                // marks follow AutoSortOrder, e.g. Ascending checks only the first item.
                moreSortOption.Enabled = sortText1.Enabled = sortText2.Enabled =
                    PivotTableHelper.IsSortable(pivotField);
                sortText1.Checked = (pivotField.AutoSortOrder == FieldSortType.Ascending);
                sortText2.Checked = (pivotField.AutoSortOrder == FieldSortType.Descending);

                // Date fields swap the label submenu for the date submenu. When IsPlainGroupField
                // reports true with a non-negative toIndex, the date submenu is disabled if that
                // field sits in the page area, and otherwise it is enabled.
                if (data.Type == FilterDataType.Date)
                {
                    dateFilter.Visible = !(pivotField.Orientation == PivotFieldOrientation.PageField);
                    menuItemLabelFilter.Visible = false;
                    sortText1.Text = LocalizedStrings.m_ae("ContextMenu.SortAscendingDate");
                    sortText2.Text = LocalizedStrings.m_ae("ContextMenu.SortDescendingDate");
                    if (bFound && toIndex >= 0)
                    {
                        IPivotField toField = pivotField.PivotTable.PivotFields[toIndex];
                        if (toField != null)
                        {
                            dateFilter.Enabled = !(toField.Orientation == PivotFieldOrientation.PageField);
                        }
                    }
                    else
                    {
                        dateFilter.Enabled = true;
                    }
                }
                else if (data.Type == FilterDataType.Number)
                {
                    dateFilter.Visible = false;
                    menuItemLabelFilter.Visible = !(pivotField.Orientation == PivotFieldOrientation.PageField);
                    sortText1.Text = LocalizedStrings.m_ae("ContextMenu.SortAscendingNumber");
                    sortText2.Text = LocalizedStrings.m_ae("ContextMenu.SortDescendingNumber");
                    // Number and text fields both call UpdateLabelFilterItems, which disables the
                    // text-matching label items when IsPlainGroupField reported true.
                    UpdateLabelFilterItems(pivotField, menuItemLabelFilter, bFound);
                }
                else
                {
                    dateFilter.Visible = false;
                    menuItemLabelFilter.Visible = !(pivotField.Orientation == PivotFieldOrientation.PageField);
                    menuItemLabelFilter.Enabled = true;
                    sortText1.Text = LocalizedStrings.m_ae("ContextMenu.SortAscendingText");
                    sortText2.Text = LocalizedStrings.m_ae("ContextMenu.SortDescendingText");
                    UpdateLabelFilterItems(pivotField, menuItemLabelFilter, bFound);
                }
                valueFilter.Visible = !(pivotField.Orientation == PivotFieldOrientation.PageField);

                string label = pivotField.Name;
                // The localized text is a format string; the field name fills its {0} placeholder.
                menuItemClearAll.Text = String.Format(LocalizedStrings.m_ae("ContextMenu.ClearMenuStrip"), label);
                // Clearing is offered when the field has a label or value filter, or when the
                // panel holds a stored item selection.
                menuItemClearAll.Enabled = (filters.Count != 0 || _filterPanel.Tag != null);

                CheckHostItem treeviewMenu = Items["treeview"] as CheckHostItem;
                if (treeviewMenu != null) { treeviewMenu.ShowCheck = (_filterPanel.Tag != null); }
            }
        }

        /// <summary>
        /// Enables the six text-matching label items when bFound is false and disables them when it
        /// is true. It is only called with the label submenu, the only one CreateFilterMenu gives
        /// these keys.
        /// </summary>
        void UpdateLabelFilterItems(IPivotField pivotField, NavigableMenuItem subMenu, bool bFound)
        {
            bool enabled = !bFound;
            subMenu.DropDownItems["BeginsWith"].Enabled = enabled;
            subMenu.DropDownItems["DoesNotBeginWith"].Enabled = enabled;
            subMenu.DropDownItems["EndsWith"].Enabled = enabled;
            subMenu.DropDownItems["DoesNotEndWith"].Enabled = enabled;
            subMenu.DropDownItems["Contains"].Enabled = enabled;
            subMenu.DropDownItems["DoesNotContain"].Enabled = enabled;
        }

        /// <summary>
        /// Maps a filter type to the submenu item that represents it, checks that item and the
        /// submenu, and arms the submenu's clear item with the filter. The keys are shared across
        /// submenus, e.g. Equal, NumberIsEqualTo and DateIsEqualTo all map to "Equal", so one
        /// mapping serves all three. A type whose key is missing from the given submenu falls back
        /// to "CustomFilter"; when that key is missing too, the submenu is left unchecked.
        /// </summary>
        internal void CheckFilterMenuItem(ref NavigableMenuItem subMenu, IPivotFilter pivotFilter)
        {
            string key = null;
            ToolStripItem subitem = null;
            switch (pivotFilter.FilterType)
            {
                case PivotFilterType.Equal:
                case PivotFilterType.NumberIsEqualTo:
                case PivotFilterType.DateIsEqualTo:
                    subitem = subMenu.DropDownItems["Equal"];
                    break;
                case PivotFilterType.NotEqual:
                case PivotFilterType.NumberIsNotEqualTo:
                case PivotFilterType.DateIsNotEqualTo:
                    subitem = subMenu.DropDownItems["NotEqual"];
                    break;
                case PivotFilterType.BeginsWith:
                    subitem = subMenu.DropDownItems["BeginsWith"];
                    break;
                case PivotFilterType.DoesNotBeginWith:
                    subitem = subMenu.DropDownItems["DoesNotBeginWith"];
                    break;
                case PivotFilterType.EndsWith:
                    subitem = subMenu.DropDownItems["EndsWith"];
                    break;
                case PivotFilterType.DoesNotEndWith:
                    subitem = subMenu.DropDownItems["DoesNotEndWith"];
                    break;
                case PivotFilterType.Contains:
                    subitem = subMenu.DropDownItems["Contains"];
                    break;
                case PivotFilterType.DoesNotContain:
                    subitem = subMenu.DropDownItems["DoesNotContain"];
                    break;
                case PivotFilterType.GreaterThan:
                case PivotFilterType.NumberIsGreaterThan:
                case PivotFilterType.DateIsAfter:
                    subitem = subMenu.DropDownItems["GreaterThan"];
                    break;
                case PivotFilterType.GreaterThanOrEqual:
                case PivotFilterType.NumberIsGreaterThanOrEqualTo:
                case PivotFilterType.DateIsAfterOrEqual:
                    subitem = subMenu.DropDownItems["GreaterThanOrEqual"];
                    break;
                case PivotFilterType.LessThan:
                case PivotFilterType.NumberIsLessThan:
                case PivotFilterType.DateIsBefore:
                    subitem = subMenu.DropDownItems["LessThan"];
                    break;
                case PivotFilterType.LessThanOrEqual:
                case PivotFilterType.NumberIsLessThanOrEqualTo:
                case PivotFilterType.DateIsBeforeOrEqual:
                    subitem = subMenu.DropDownItems["LessThanOrEqual"];
                    break;
                case PivotFilterType.Between:
                case PivotFilterType.NumberIsBetween:
                case PivotFilterType.DateIsBetween:
                    subitem = subMenu.DropDownItems["Between"];
                    break;
                case PivotFilterType.DoesNotBetween:
                case PivotFilterType.NumberIsNotBetween:
                    subitem = subMenu.DropDownItems["DoesNotBetween"];
                    break;
                case PivotFilterType.Today:
                    subitem = subMenu.DropDownItems["Today"];
                    break;
                case PivotFilterType.Tomorrow:
                    subitem = subMenu.DropDownItems["Tomorrow"];
                    break;
                case PivotFilterType.Yesterday:
                    subitem = subMenu.DropDownItems["Yesterday"];
                    break;
                case PivotFilterType.NextWeek:
                    subitem = subMenu.DropDownItems["NextWeek"];
                    break;
                case PivotFilterType.ThisWeek:
                    subitem = subMenu.DropDownItems["ThisWeek"];
                    break;
                case PivotFilterType.LastWeek:
                    subitem = subMenu.DropDownItems["LastWeek"];
                    break;
                case PivotFilterType.NextMonth:
                    subitem = subMenu.DropDownItems["NextMonth"];
                    break;
                case PivotFilterType.ThisMonth:
                    subitem = subMenu.DropDownItems["ThisMonth"];
                    break;
                case PivotFilterType.LastMonth:
                    subitem = subMenu.DropDownItems["LastMonth"];
                    break;
                case PivotFilterType.NextQuarter:
                    subitem = subMenu.DropDownItems["NextQuarter"];
                    break;
                case PivotFilterType.ThisQuarter:
                    subitem = subMenu.DropDownItems["ThisQuarter"];
                    break;
                case PivotFilterType.LastQuarter:
                    subitem = subMenu.DropDownItems["LastQuarter"];
                    break;
                case PivotFilterType.NextYear:
                    subitem = subMenu.DropDownItems["NextYear"];
                    break;
                case PivotFilterType.ThisYear:
                    subitem = subMenu.DropDownItems["ThisYear"];
                    break;
                case PivotFilterType.LastYear:
                    subitem = subMenu.DropDownItems["LastYear"];
                    break;
                case PivotFilterType.YearToDate:
                    subitem = subMenu.DropDownItems["YearToDate"];
                    break;
                case PivotFilterType.Q1:
                    // Quarter and month types use key instead of subitem, because their items sit
                    // one level deeper, under "AllDatesInThePeriod".
                    key = "Q1";
                    break;
                case PivotFilterType.Q2:
                    key = "Q2";
                    break;
                case PivotFilterType.Q3:
                    key = "Q3";
                    break;
                case PivotFilterType.Q4:
                    key = "Q4";
                    break;
                case PivotFilterType.M1:
                    key = "M1";
                    break;
                case PivotFilterType.M2:
                    key = "M2";
                    break;
                case PivotFilterType.M3:
                    key = "M3";
                    break;
                case PivotFilterType.M4:
                    key = "M4";
                    break;
                case PivotFilterType.M5:
                    key = "M5";
                    break;
                case PivotFilterType.M6:
                    key = "M6";
                    break;
                case PivotFilterType.M7:
                    key = "M7";
                    break;
                case PivotFilterType.M8:
                    key = "M8";
                    break;
                case PivotFilterType.M9:
                    key = "M9";
                    break;
                case PivotFilterType.M10:
                    key = "M10";
                    break;
                case PivotFilterType.M11:
                    key = "M11";
                    break;
                case PivotFilterType.M12:
                    key = "M12";
                    break;

                case PivotFilterType.TopCount:
                case PivotFilterType.TopPercent:
                case PivotFilterType.TopSum:
                case PivotFilterType.BottomCount:
                case PivotFilterType.BottomPercent:
                case PivotFilterType.BottomSum:
                    subitem = subMenu.DropDownItems["Top10"];
                    break;
            }

            // Checks the period item inside the nested submenu and then treats the nested submenu
            // itself as the checked item. Example: M5 checks "M5" and then "AllDatesInThePeriod".
            if (key != null)
            {
                NavigableMenuItem dateMenu = subMenu.DropDownItems["AllDatesInThePeriod"] as NavigableMenuItem;
                ((dateMenu.DropDownItems[key] as NavigableMenuItem)).Checked = true;
                subitem = dateMenu;
            }

            // Example: DateIsNotEqualTo maps to "NotEqual", which the date submenu lacks, so the
            // date submenu's "CustomFilter" is checked instead. In the value submenu there is no
            // "CustomFilter", so subitem stays null.
            if (subitem == null && pivotFilter != null)
            {
                subitem = subMenu.DropDownItems["CustomFilter"];
            }

            NavigableMenuItem clearMenu = subMenu.DropDownItems["ClearMenuStrip"] as NavigableMenuItem;
            if (subitem is NavigableMenuItem checkedMenu)
            {
                checkedMenu.Checked = true;
                subMenu.Checked = true;
                if (clearMenu != null)
                {
                    clearMenu.Enabled = true;
                    // The filter is kept in the clear item's Tag alongside enabling it.
                    clearMenu.Tag = pivotFilter;
                }
            }
            else
            {
                subMenu.Checked = false;
                if (clearMenu != null)
                {
                    clearMenu.Enabled = false;
                }
                subMenu.Tag = null;
            }
        }


        /// <summary>
        /// Builds the date submenu in order: clear item, separator, the comparison and dynamic
        /// items, the period submenu, a separator, and "CustomFilter". The clear item and its
        /// separator are inserted at position 0 only at the end. Because of that, the blank icon
        /// set on DropDownItems[0] lands on "Equal", which is first before the inserts.
        /// </summary>
        NavigableMenuItem CreateDateFilterMenu(System.Reflection.Assembly asm)
        {

            // menu Item
            NavigableMenuItem dateTimeMenu = CreateMenuItem("DateFilters", LocalizedStrings.m_ae("ContextMenu.PivotTableDateFilter"), null);

            AddDateFilterItems(ref dateTimeMenu);

            NavigableMenuItem allDataMenu = CreateAllDatesInPeriodMenu();
            // The nested period submenu has its own DropDownItemClicked, so clicks on Q1 to M12
            // reach OnFilterItemClicked directly. A click on the period header itself reaches the
            // outer handler and is ignored there.
            allDataMenu.DropDownItemClicked += new ToolStripItemClickedEventHandler(OnFilterItemClicked);

            dateTimeMenu.DropDownItems.Add(allDataMenu);

            DisabledSeparatorItem seperator = new DisabledSeparatorItem();
            dateTimeMenu.DropDownItems.Add(seperator);

            dateTimeMenu.DropDownItems.Add(CreateMenuItem("CustomFilter",
                LocalizedStrings.m_ae("ContextMenu.CustomFilter"), null));

            dateTimeMenu.DropDownItems[0].Image = blankIcon;
            dateTimeMenu.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;


            NavigableMenuItem clearDateFilter = CreateMenuItem("ClearMenuStrip", LocalizedStrings.m_ae("ContextMenu.ClearFilter"), null);
            clearDateFilter.Image = FarPoint.Win.DPISupporting.DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Table.PivotTableFieldListClearFilter.gif", currentScale);

            dateTimeMenu.DropDownItems.Insert(0, new DisabledSeparatorItem());
            dateTimeMenu.DropDownItems.Insert(0, clearDateFilter);
            // Starts disabled; CheckFilterMenuItem enables it only when a date-type filter is
            // found.
            clearDateFilter.Enabled = false;

            dateTimeMenu.DropDownItemClicked += OnFilterItemClicked;
            return dateTimeMenu;
        }

        /// <summary>
        /// Builds the period submenu: four quarter items, a separator, then twelve month items.
        /// Their keys match the Q1 to M12 keys that CheckFilterMenuItem looks up. The blank icon on
        /// item 0 (Q1) sets the image column.
        /// </summary>
        NavigableMenuItem CreateAllDatesInPeriodMenu()
        {
            NavigableMenuItem menu = CreateMenuItem("AllDatesInThePeriod", LocalizedStrings.m_ae("ContextMenu.AllDatesInThePeroid"), null);

            menu.DropDownItems.Add(CreateMenuItem("Q1", LocalizedStrings.m_ae("ContextMenu.Q1"), PivotFilterType.Q1));
            menu.DropDownItems.Add(CreateMenuItem("Q2", LocalizedStrings.m_ae("ContextMenu.Q2"), PivotFilterType.Q2));
            menu.DropDownItems.Add(CreateMenuItem("Q3", LocalizedStrings.m_ae("ContextMenu.Q3"), PivotFilterType.Q3));
            menu.DropDownItems.Add(CreateMenuItem("Q4", LocalizedStrings.m_ae("ContextMenu.Q4"), PivotFilterType.Q4));

            menu.DropDownItems.Add(new DisabledSeparatorItem());

            menu.DropDownItems.Add(CreateMenuItem("M1", LocalizedStrings.m_ae("ContextMenu.M1"), PivotFilterType.M1));
            menu.DropDownItems.Add(CreateMenuItem("M2", LocalizedStrings.m_ae("ContextMenu.M2"), PivotFilterType.M2));
            menu.DropDownItems.Add(CreateMenuItem("M3", LocalizedStrings.m_ae("ContextMenu.M3"), PivotFilterType.M3));
            menu.DropDownItems.Add(CreateMenuItem("M4", LocalizedStrings.m_ae("ContextMenu.M4"), PivotFilterType.M4));
            menu.DropDownItems.Add(CreateMenuItem("M5", LocalizedStrings.m_ae("ContextMenu.M5"), PivotFilterType.M5));
            menu.DropDownItems.Add(CreateMenuItem("M6", LocalizedStrings.m_ae("ContextMenu.M6"), PivotFilterType.M6));
            menu.DropDownItems.Add(CreateMenuItem("M7", LocalizedStrings.m_ae("ContextMenu.M7"), PivotFilterType.M7));
            menu.DropDownItems.Add(CreateMenuItem("M8", LocalizedStrings.m_ae("ContextMenu.M8"), PivotFilterType.M8));
            menu.DropDownItems.Add(CreateMenuItem("M9", LocalizedStrings.m_ae("ContextMenu.M9"), PivotFilterType.M9));
            menu.DropDownItems.Add(CreateMenuItem("M10", LocalizedStrings.m_ae("ContextMenu.M10"), PivotFilterType.M10));
            menu.DropDownItems.Add(CreateMenuItem("M11", LocalizedStrings.m_ae("ContextMenu.M11"), PivotFilterType.M11));
            menu.DropDownItems.Add(CreateMenuItem("M12", LocalizedStrings.m_ae("ContextMenu.M12"), PivotFilterType.M12));

            menu.DropDownItems[0].Image = blankIcon;
            menu.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;

            return menu;
        }


        /// <summary>
        /// Appends the date comparison items and the dynamic date items in groups split by
        /// separators, ending with a separator. The caller then adds the period submenu after it.
        /// Only Equal, Before, After and Between exist here, so other date comparisons are marked
        /// through "CustomFilter".
        /// </summary>
        void AddDateFilterItems(ref NavigableMenuItem menuItem)
        {
            menuItem.DropDownItems.Add(CreateMenuItem("Equal", LocalizedStrings.m_ae("ContextMenu.Equals"), PivotFilterType.DateIsEqualTo));
            menuItem.DropDownItems.Add(new DisabledSeparatorItem());
            menuItem.DropDownItems.Add(CreateMenuItem("LessThan", LocalizedStrings.m_ae("ContextMenu.Before"), PivotFilterType.DateIsBefore));
            menuItem.DropDownItems.Add(CreateMenuItem("GreaterThan", LocalizedStrings.m_ae("ContextMenu.After"), PivotFilterType.DateIsAfter));
            menuItem.DropDownItems.Add(CreateMenuItem("Between", LocalizedStrings.m_ae("ContextMenu.Between"), PivotFilterType.DateIsBetween));

            menuItem.DropDownItems.Add(new DisabledSeparatorItem());

            menuItem.DropDownItems.Add(CreateMenuItem("Tomorrow", LocalizedStrings.m_ae("ContextMenu.Tomorrow"), PivotFilterType.Tomorrow));
            menuItem.DropDownItems.Add(CreateMenuItem("Today", LocalizedStrings.m_ae("ContextMenu.Today"), PivotFilterType.Today));
            menuItem.DropDownItems.Add(CreateMenuItem("Yesterday", LocalizedStrings.m_ae("ContextMenu.Yesterday"), PivotFilterType.Yesterday));

            menuItem.DropDownItems.Add(new DisabledSeparatorItem());

            menuItem.DropDownItems.Add(CreateMenuItem("NextWeek", LocalizedStrings.m_ae("ContextMenu.NextWeek"), PivotFilterType.NextWeek));
            menuItem.DropDownItems.Add(CreateMenuItem("ThisWeek", LocalizedStrings.m_ae("ContextMenu.ThisWeek"), PivotFilterType.ThisWeek));
            menuItem.DropDownItems.Add(CreateMenuItem("LastWeek", LocalizedStrings.m_ae("ContextMenu.LastWeek"), PivotFilterType.LastWeek));

            menuItem.DropDownItems.Add(new DisabledSeparatorItem());

            menuItem.DropDownItems.Add(CreateMenuItem("NextMonth", LocalizedStrings.m_ae("ContextMenu.NextMonth"), PivotFilterType.NextMonth));
            menuItem.DropDownItems.Add(CreateMenuItem("ThisMonth", LocalizedStrings.m_ae("ContextMenu.ThisMonth"), PivotFilterType.ThisMonth));
            menuItem.DropDownItems.Add(CreateMenuItem("LastMonth", LocalizedStrings.m_ae("ContextMenu.LastMonth"), PivotFilterType.LastMonth));

            menuItem.DropDownItems.Add(new DisabledSeparatorItem());

            menuItem.DropDownItems.Add(CreateMenuItem("NextQuarter", LocalizedStrings.m_ae("ContextMenu.NextQuarter"), PivotFilterType.NextQuarter));
            menuItem.DropDownItems.Add(CreateMenuItem("ThisQuarter", LocalizedStrings.m_ae("ContextMenu.ThisQuarter"), PivotFilterType.ThisQuarter));
            menuItem.DropDownItems.Add(CreateMenuItem("LastQuarter", LocalizedStrings.m_ae("ContextMenu.LastQuarter"), PivotFilterType.LastQuarter));

            menuItem.DropDownItems.Add(new DisabledSeparatorItem());


            menuItem.DropDownItems.Add(CreateMenuItem("NextYear", LocalizedStrings.m_ae("ContextMenu.NextYear"), PivotFilterType.NextYear));
            menuItem.DropDownItems.Add(CreateMenuItem("ThisYear", LocalizedStrings.m_ae("ContextMenu.ThisYear"), PivotFilterType.ThisYear));
            menuItem.DropDownItems.Add(CreateMenuItem("LastYear", LocalizedStrings.m_ae("ContextMenu.LastYear"), PivotFilterType.LastYear));

            menuItem.DropDownItems.Add(new DisabledSeparatorItem());

            menuItem.DropDownItems.Add(CreateMenuItem("YearToDate", LocalizedStrings.m_ae("ContextMenu.YearToDate"), PivotFilterType.YearToDate));

            menuItem.DropDownItems.Add(new DisabledSeparatorItem());

        }

        /// <summary>
        /// Builds the label submenu (valueFilter false) or the value submenu (valueFilter true)
        /// with the same keys but different filter types. Example: "GreaterThan" carries
        /// GreaterThan for labels and NumberIsGreaterThan for values. Text-matching items exist
        /// only for labels and "Top10" only for values. Both variants attach the same click
        /// handler.
        /// </summary>
        NavigableMenuItem CreateFilterMenu(string key, string text,
            System.Reflection.Assembly asm, bool valueFilter = false)
        {
            NavigableMenuItem fieldMenu = CreateMenuItem(key, text, null);

            NavigableMenuItem clearFilter = CreateMenuItem("ClearMenuStrip", LocalizedStrings.m_ae("ContextMenu.ClearFilter"), null);
            clearFilter.Image = FarPoint.Win.DPISupporting.DPIUtils.GetImage(asm, "FarPoint.Win.Spread.SpreadResources.Table.PivotTableFieldListClearFilter.gif", currentScale);
            fieldMenu.DropDownItems.Add(clearFilter);
            // Disabled until CheckFilterMenuItem finds a matching filter for this submenu.
            clearFilter.Enabled = false;

            fieldMenu.DropDownItems.Add(new DisabledSeparatorItem());

            fieldMenu.DropDownItems.Add(CreateMenuItem("Equal", LocalizedStrings.m_ae("ContextMenu.Equals"),
                valueFilter ? PivotFilterType.NumberIsEqualTo : PivotFilterType.Equal));
            fieldMenu.DropDownItems.Add(CreateMenuItem("NotEqual", LocalizedStrings.m_ae("ContextMenu.DoesNotEqual"),
                valueFilter ? PivotFilterType.NumberIsNotEqualTo : PivotFilterType.NotEqual));

            // only labelFilter are avaliable
            if (!valueFilter)
            {
                fieldMenu.DropDownItems.Add(new DisabledSeparatorItem());
                fieldMenu.DropDownItems.Add(CreateMenuItem("BeginsWith", LocalizedStrings.m_ae("ContextMenu.BeginsWith"), PivotFilterType.BeginsWith));
                fieldMenu.DropDownItems.Add(CreateMenuItem("DoesNotBeginWith", LocalizedStrings.m_ae("ContextMenu.DoesNotBeginWith"), PivotFilterType.DoesNotBeginWith));
                fieldMenu.DropDownItems.Add(CreateMenuItem("EndsWith", LocalizedStrings.m_ae("ContextMenu.EndsWith"), PivotFilterType.EndsWith));
                fieldMenu.DropDownItems.Add(CreateMenuItem("DoesNotEndWith", LocalizedStrings.m_ae("ContextMenu.DoesNotEndWith"), PivotFilterType.DoesNotEndWith));

                fieldMenu.DropDownItems.Add(new DisabledSeparatorItem());
                fieldMenu.DropDownItems.Add(CreateMenuItem("Contains", LocalizedStrings.m_ae("ContextMenu.Contains"), PivotFilterType.Contains));
                fieldMenu.DropDownItems.Add(CreateMenuItem("DoesNotContain", LocalizedStrings.m_ae("ContextMenu.DoesNotContains"), PivotFilterType.DoesNotContain));
            }
            fieldMenu.DropDownItems.Add(new DisabledSeparatorItem());

            fieldMenu.DropDownItems.Add(CreateMenuItem("GreaterThan", LocalizedStrings.m_ae("ContextMenu.GreaterThan"),
                valueFilter ? PivotFilterType.NumberIsGreaterThan : PivotFilterType.GreaterThan));
            fieldMenu.DropDownItems.Add(CreateMenuItem("GreaterThanOrEqual", LocalizedStrings.m_ae("ContextMenu.GreaterThanOrEqualTo"),
                valueFilter ? PivotFilterType.NumberIsGreaterThanOrEqualTo : PivotFilterType.GreaterThanOrEqual));
            fieldMenu.DropDownItems.Add(CreateMenuItem("LessThan", LocalizedStrings.m_ae("ContextMenu.LessThan"),
                valueFilter ? PivotFilterType.NumberIsLessThan : PivotFilterType.LessThan));
            fieldMenu.DropDownItems.Add(CreateMenuItem("LessThanOrEqual", LocalizedStrings.m_ae("ContextMenu.LessThanOrEqualTo"),
                valueFilter ? PivotFilterType.NumberIsLessThanOrEqualTo : PivotFilterType.LessThanOrEqual));

            fieldMenu.DropDownItems.Add(new DisabledSeparatorItem());

            fieldMenu.DropDownItems.Add(CreateMenuItem("Between", LocalizedStrings.m_ae("ContextMenu.Between"),
                valueFilter ? PivotFilterType.NumberIsBetween : PivotFilterType.Between));
            fieldMenu.DropDownItems.Add(CreateMenuItem("DoesNotBetween", LocalizedStrings.m_ae("ContextMenu.NotBetween"),
                valueFilter ? PivotFilterType.NumberIsNotBetween : PivotFilterType.DoesNotBetween));

            if (valueFilter)
            {
                fieldMenu.DropDownItems.Add(new DisabledSeparatorItem());
                fieldMenu.DropDownItems.Add(CreateMenuItem("Top10", LocalizedStrings.m_ae("ContextMenu.Top10"), null));
                fieldMenu.DropDownItemClicked += OnFilterItemClicked;
            }
            else
            {
                fieldMenu.DropDownItemClicked += OnFilterItemClicked;
            }

            return fieldMenu;
        }


        /// <summary>
        /// Handles clicks inside any filter submenu; sender is the submenu whose
        /// DropDownItemClicked fired. Special keys open dialogs or clear filters; any other item is
        /// dispatched on the PivotFilterType read from its Tag. Comparisons open a dialog to
        /// collect operands, while the remaining types (Today, Q1, M5 and the like) are applied at
        /// once with no operands.
        /// </summary>
        void OnFilterItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string item = e.ClickedItem.Name;
            PivotFilterType dynamicType;
            switch (item)
            {
                case "Top10":
                    ShowTop10Dialog(_sheetView.RalraNo, _pivotTable, _currentField);
                    return;
                case "CustomFilter":
                    {
                        IPivotFilter content = null;
                        // Only the first out value (the label slot) is read; date filters are
                        // looked for there.
                        PivotTableHelper2.GetPivotFilters(_currentField, out content, out _);
                        dynamicType = PivotFilterType.DateIsEqualTo;
                        // An existing date comparison pre-selects the same type in the dialog,
                        // e.g. DateIsNotBetween opens as DateIsNotBetween. A missing filter or any
                        // other type opens as DateIsEqualTo.
                        if (content != null)
                        {
                            switch (content.FilterType)
                            {
                                case PivotFilterType.DateIsEqualTo:
                                case PivotFilterType.DateIsNotEqualTo:
                                case PivotFilterType.DateIsBefore:
                                case PivotFilterType.DateIsBeforeOrEqual:
                                case PivotFilterType.DateIsAfter:
                                case PivotFilterType.DateIsAfterOrEqual:
                                case PivotFilterType.DateIsBetween:
                                case PivotFilterType.DateIsNotBetween:
                                    dynamicType = content.FilterType;
                                    break;
                            }
                        }
                        ShowFilterDialog(_sheetView.RalraNo, _pivotTable, _currentField, dynamicType);
                    }
                    return;
                case "ClearMenuStrip":
                    {
                        // The submenu's key decides which slot to clear: "ValueFilters" clears the
                        // value filter, while the label and date submenus both clear the
                        // label-slot filter.
                        NavigableMenuItem comboItem = sender as NavigableMenuItem;
                        PivotTableHelper2.GetPivotFilters(_currentField, out IPivotFilter lFilter, out IPivotFilter vFilter);
                        IPivotFilter pivotFilter = (comboItem.Name == "ValueFilters") ? vFilter : lFilter;
                        Command comf = PivotTableCommand.ClearFilters(_pivotTable, _currentField.Index, pivotFilter);
                        _sheetView.RalraNo.UndoManager.Execute(comf);
                    }
                    return;
                // The period submenu header is only a container, so clicking it does nothing.
                case "AllDatesInThePeriod":
                    return;
                default:
                    // An item whose Tag holds no PivotFilterType falls back to Equal, so it opens
                    // the label filter dialog.
                    dynamicType = (e.ClickedItem.Tag as PivotFilterType?) ?? PivotFilterType.Equal;

                    switch (dynamicType)
                    {
                        case PivotFilterType.NumberIsEqualTo:
                        case PivotFilterType.NumberIsNotEqualTo:
                        case PivotFilterType.NumberIsGreaterThan:
                        case PivotFilterType.NumberIsGreaterThanOrEqualTo:
                        case PivotFilterType.NumberIsLessThan:
                        case PivotFilterType.NumberIsLessThanOrEqualTo:
                        case PivotFilterType.NumberIsBetween:
                        case PivotFilterType.NumberIsNotBetween:
                            // Number comparisons go through ShowFilterTypeDialog, which refuses to
                            // open when the table has no data fields.
                            ShowFilterTypeDialog(_sheetView.RalraNo, _pivotTable, _currentField, dynamicType);
                            break;

                        case PivotFilterType.Equal:
                        case PivotFilterType.NotEqual:
                        case PivotFilterType.BeginsWith:
                        case PivotFilterType.DoesNotBeginWith:
                        case PivotFilterType.EndsWith:
                        case PivotFilterType.DoesNotEndWith:
                        case PivotFilterType.Contains:
                        case PivotFilterType.DoesNotContain:
                        case PivotFilterType.GreaterThan:
                        case PivotFilterType.GreaterThanOrEqual:
                        case PivotFilterType.LessThan:
                        case PivotFilterType.LessThanOrEqual:
                        case PivotFilterType.Between:
                        case PivotFilterType.DoesNotBetween:
                            ShowFilterDialog(_sheetView.RalraNo, _pivotTable, _currentField, dynamicType);
                            break;

                        case PivotFilterType.DateIsEqualTo:
                        case PivotFilterType.DateIsBefore:
                        case PivotFilterType.DateIsAfter:
                        case PivotFilterType.DateIsBetween:
                            {
                                // The four date comparisons need operands, so they open the filter
                                // form modally, owned by the spread control itself rather than its
                                // top-level control.
                                Form dateDialog = new PivotFilterForm(_sheetView.RalraNo, _pivotTable, _currentField, dynamicType);
                                dateDialog.ShowDialog(_sheetView.RalraNo);
                                break;
                            }
                        default:
                            {
                                // Dynamic date and period types need no operands, so they run
                                // directly as an undoable Filter command with null values.
                                Command command = PivotTableCommand.Filter(_pivotTable, _currentField.Index, dynamicType, null, null);
                                _sheetView.RalraNo.UndoManager.Execute(command);
                                break;
                            }
                    }
                    break;
            }

        }

        /// <summary>
        /// Separator drawn as one horizontal line across the item at half its height, e.g. y = 7
        /// for a 15-pixel item after integer division. It is used between the field picker and the
        /// sort items when the picker is shown.
        /// </summary>
        [ToolboxItem(false)]
        internal class LineSeparatorItem : DisabledSeparatorItem
        {
            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                Rectangle bounds = Bounds;
                int middleWidth = bounds.Height / 2;
                g.DrawLine(SystemPens.ControlDark, bounds.Left, middleWidth,
                    bounds.Right, middleWidth);
            }
        }
    }
}
