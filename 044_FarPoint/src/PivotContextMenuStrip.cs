/// <summary>
/// Builds the two pivot-table right-click menus, one for the table and one for field cells, keeps
/// them in step with the active cell, and turns clicks into pivot commands or dialogs. The two
/// Create methods fill a strip with items whose Name matches a MenuNames value (or a calculation
/// name) and whose Tag holds that enum. They attach one shared click handler and one shared
/// drop-down handler. UpdateMenuState sets which top-level items are visible and enabled from the
/// active pivot cell, and OnDropDownOpening adjusts each submenu just before it opens.
/// OnMenuItemClick switches on the item Name and runs any resulting command through the spread's
/// undo manager. Every handler casts the owning strip's Tag to RalraNo, so that Tag must hold the
/// control before the menu is used.
/// </summary>
internal class PivotContextMenuStrip : FarPoint.Win.Spread.Controls.ContextMenuStripEx
{
    /// <summary>
    /// Same text that GetSeparatorName puts in front of a menu name, so a separator can be looked
    /// up by the item it goes with.
    /// </summary>
    private const string SeparatorPrefix = "Separator_";
    /// <summary>
    /// Builds the menu for a whole pivot table: the common items without FormatNumber, then a
    /// separator, then the options item. Only top-level items are wired to the click handler,
    /// because this menu has no submenus. With a null spread the strip keeps its default renderer
    /// and right-to-left setting.
    /// </summary>
    public static PivotContextMenuStrip CreatePivotTableMenu(FarPoint.Win.Spread.RalraNo spread)
    {
        System.Resources.ResourceManager resources = GetResourceManager();
        SpreadContextMenuResourceManager images = CreateImageProvider();
        PivotContextMenuStrip menu = new PivotContextMenuStrip();
        // Copies the skin renderer and reading direction from the control so the menu looks the
        // same as the grid's other menus.
        if (spread != null)
        {
            System.Windows.Forms.ToolStripRenderer renderer = spread.ActiveSkin.ContextMenuRenderer;
            menu.Renderer = renderer;
            menu.RightToLeft = spread.RightToLeft;
        }
        menu.Name = "MainMenuPivotTable";
        System.Windows.Forms.ToolStripItemCollection items = menu.Items;
        // Scales a 16-pixel icon by the DPI factor, rounding halves away from zero. For example, a
        // factor of 1.25 gives 20 and a factor of 1.5 gives 24. The same size is passed to every
        // image lookup below.
        int imageSize = (int)System.Math.Round((double)(16f * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor), System.MidpointRounding.AwayFromZero);
        // Passing false leaves FormatNumber out of this menu, so UpdateMenuState never finds an
        // item by that name here.
        AddCommonItems(ref items, resources, images, imageSize, false);
        // The separator is named after the item it comes before, so a name-based lookup through
        // GetSeparatorName can find it.
        items.Add(new System.Windows.Forms.ToolStripSeparator() { Name = GetSeparatorName(PivotContextMenuStrip.MenuNames.PivotTableOptions) });
        AddOptionsItems(ref items, resources, images, imageSize);
        // Wires up only ToolStripMenuItem entries. Separators are skipped because they have no
        // click action.
        foreach (System.Windows.Forms.ToolStripItem item in items)
        {
            System.Windows.Forms.ToolStripMenuItem menuItem = item as System.Windows.Forms.ToolStripMenuItem;
            if (menuItem != null)
            {
                // Uses the single cached delegate so that every subscription shares one handler
                // instance. It is created the first time any menu needs it.
                item.Click += (PivotContextMenuStrip.CachedHandlers.ClickHandler ?? (PivotContextMenuStrip.CachedHandlers.ClickHandler = new System.EventHandler(OnMenuItemClick)));
            }
        }
        return menu;
    }
    /// <summary>
    /// Builds the menu shown for a pivot field or value cell. It groups items into sections, each
    /// introduced by a separator named after the section's first item, so hiding that item with
    /// SetItemVisible also hides its separator. The Sort, Filter, ExpandCollapse, Move, SummarizeBy
    /// and ShowValuesAs parents carry submenus whose contents are refreshed by OnDropDownOpening.
    /// </summary>
    public static PivotContextMenuStrip CreatePivotFieldMenu(FarPoint.Win.Spread.RalraNo spread)
    {
        System.Resources.ResourceManager resources = GetResourceManager();
        SpreadContextMenuResourceManager images = CreateImageProvider();
        PivotContextMenuStrip menu = new PivotContextMenuStrip();
        if (spread != null)
        {
            System.Windows.Forms.ToolStripRenderer renderer = spread.ActiveSkin.ContextMenuRenderer;
            menu.Renderer = renderer;
            menu.RightToLeft = spread.RightToLeft;
        }
        menu.Name = "MainMenuPivotField";
        System.Windows.Forms.ToolStripItemCollection items = menu.Items;
        int imageSize = (int)System.Math.Round((double)(16f * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor), System.MidpointRounding.AwayFromZero);
        // True here, so this menu also gets the FormatNumber item. UpdateMenuState later shows it
        // only for data fields or value cells.
        AddCommonItems(ref items, resources, images, imageSize, true);
        // Named Separator_Sort. SetItemVisible(Sort) hides this separator together with the Sort
        // item, and the Filter item that follows shares the same section.
        items.Add(new System.Windows.Forms.ToolStripSeparator() { Name = GetSeparatorName(PivotContextMenuStrip.MenuNames.Sort) });
        items.Add(CreateSortMenu(resources, images, imageSize));
        items.Add(CreateFilterMenu(resources, images, imageSize));
        items.Add(new System.Windows.Forms.ToolStripSeparator() { Name = GetSeparatorName(PivotContextMenuStrip.MenuNames.Subtotal) });
        // The "{0}" placeholder in the Subtotal text is filled with an empty string for now.
        // UpdateMenuState puts the field caption there each time the item is shown.
        items.Add(new ScaledTallMenuItem(null, null, null, null) { Text = string.Format(resources.GetString("Subtotal"), ""), Name = "Subtotal", Tag = PivotContextMenuStrip.MenuNames.Subtotal });
        items.Add(new System.Windows.Forms.ToolStripSeparator() { Name = GetSeparatorName(PivotContextMenuStrip.MenuNames.ExpandCollapse) });
        items.Add(CreateExpandCollapseMenu(resources, images, imageSize));
        items.Add(new System.Windows.Forms.ToolStripSeparator() { Name = GetSeparatorName(PivotContextMenuStrip.MenuNames.Group) });
        items.Add(new ScaledTallMenuItem(null, null, null, null) { Text = resources.GetString("Group"), Image = images.GetIconBitmap("PivotTable.Group", imageSize), Name = "Group", Tag = PivotContextMenuStrip.MenuNames.Group });
        items.Add(new ScaledTallMenuItem(null, null, null, null) { Text = resources.GetString("Ungroup"), Image = images.GetIconBitmap("PivotTable.Ungroup", imageSize), Name = "Ungroup", Tag = PivotContextMenuStrip.MenuNames.Ungroup });
        // Two separators sit back to back for Remove and RemoveValues. UpdateMenuState shows
        // Separator_RemoveValues only when RemoveValues is visible and Remove is not, so the
        // section keeps one separator.
        items.Add(new System.Windows.Forms.ToolStripSeparator() { Name = GetSeparatorName(PivotContextMenuStrip.MenuNames.Remove) });
        items.Add(new System.Windows.Forms.ToolStripSeparator() { Name = GetSeparatorName(PivotContextMenuStrip.MenuNames.RemoveValues) });
        // The Move submenu comes after both separators, so it shares whichever separator ends up
        // visible with the Remove items.
        items.Add(CreateMoveMenu(resources, images, imageSize));
        // Remove text also has a placeholder that UpdateMenuState fills with the field caption or
        // name.
        items.Add(new ScaledTallMenuItem(null, null, null, null) { Text = string.Format(resources.GetString("Remove"), ""), Image = images.GetIconBitmap("PivotTable.Remove", imageSize), Name = "Remove", Tag = PivotContextMenuStrip.MenuNames.Remove });
        items.Add(new ScaledTallMenuItem(null, null, null, null) { Text = resources.GetString("RemoveValues"), Name = "RemoveValues", Tag = PivotContextMenuStrip.MenuNames.RemoveValues });
        items.Add(new System.Windows.Forms.ToolStripSeparator() { Name = GetSeparatorName(PivotContextMenuStrip.MenuNames.RemoveGrandTotal) });
        items.Add(new ScaledTallMenuItem(null, null, null, null) { Text = resources.GetString("RemoveGrandTotal"), Name = "RemoveGrandTotal", Tag = PivotContextMenuStrip.MenuNames.RemoveGrandTotal });
        items.Add(new System.Windows.Forms.ToolStripSeparator() { Name = GetSeparatorName(PivotContextMenuStrip.MenuNames.SummarizeBy) });
        // The SummarizeBy and ShowValuesAs submenus take no image provider, so their entries have
        // no icons.
        items.Add(CreateSummarizeByMenu(resources));
        items.Add(CreateShowValuesAsMenu(resources));
        items.Add(new System.Windows.Forms.ToolStripSeparator() { Name = GetSeparatorName(PivotContextMenuStrip.MenuNames.FieldSettings) });
        items.Add(new ScaledTallMenuItem(null, null, null, null) { Text = resources.GetString("FieldSettings"), Image = images.GetIconBitmap("PivotTable.FieldSettings", imageSize), Name = "FieldSettings", Tag = PivotContextMenuStrip.MenuNames.FieldSettings });
        items.Add(new ScaledTallMenuItem(null, null, null, null) { Text = resources.GetString("ValueFieldSettings"), Image = images.GetIconBitmap("PivotTable.ValueFieldSettings", imageSize), Name = "ValueFieldSettings", Tag = PivotContextMenuStrip.MenuNames.ValueFieldSettings });
        // Appends PivotTableOptions at the end. In this menu it follows the field-settings section
        // and gets no separator of its own.
        AddOptionsItems(ref items, resources, images, imageSize);
        // Unlike the table menu, this menu has submenus, so the handler goes on the submenu
        // entries rather than on their parents.
        foreach (System.Windows.Forms.ToolStripItem item in items)
        {
            System.Windows.Forms.ToolStripMenuItem menuItem = item as System.Windows.Forms.ToolStripMenuItem;
            if (menuItem != null)
            {
                // A parent with drop-down items gets no Click subscription. Only its direct
                // children are wired, one level deep. Drill entries added later to ExpandCollapse
                // are wired in OnDropDownOpening instead.
                if (menuItem.HasDropDownItems)
                {
                    foreach (System.Windows.Forms.ToolStripItem subItem in menuItem.DropDownItems)
                    {
                        if (subItem is System.Windows.Forms.ToolStripMenuItem)
                        {
                            (subItem as System.Windows.Forms.ToolStripMenuItem).Click += (PivotContextMenuStrip.CachedHandlers.ClickHandler ?? (PivotContextMenuStrip.CachedHandlers.ClickHandler = new System.EventHandler(OnMenuItemClick)));
                        }
                    }
                }
                else
                {
                    item.Click += (PivotContextMenuStrip.CachedHandlers.ClickHandler ?? (PivotContextMenuStrip.CachedHandlers.ClickHandler = new System.EventHandler(OnMenuItemClick)));
                }
            }
        }
        return menu;
    }
    /// <summary>
    /// Adds Copy, FormatCells, the optional FormatNumber, Refresh and DeletePivotTable in that
    /// order. An unnamed separator goes before Refresh and another before DeletePivotTable. Because
    /// those separators have no name, SetItemVisible never toggles them. Each item's Name and
    /// resource key both come from the enum's ToString, and its icon key is imagePrefix plus that
    /// name, for example "PivotTable.Copy".
    /// </summary>
    private static void AddCommonItems(ref System.Windows.Forms.ToolStripItemCollection items, System.Resources.ResourceManager resources, SpreadContextMenuResourceManager images, int imageSize, bool includeFormatNumber = false, string imagePrefix = "PivotTable.")
    {
        PivotContextMenuStrip.MenuNames[] menuNames = new PivotContextMenuStrip.MenuNames[]
        {
            PivotContextMenuStrip.MenuNames.Copy,
            PivotContextMenuStrip.MenuNames.FormatCells,
            PivotContextMenuStrip.MenuNames.FormatNumber,
            PivotContextMenuStrip.MenuNames.Refresh,
            PivotContextMenuStrip.MenuNames.DeletePivotTable
        };
        string name;
        foreach (PivotContextMenuStrip.MenuNames menuName in menuNames)
        {
            // A plain separator opens each of the last two groups, giving the layout Copy,
            // FormatCells, [FormatNumber], separator, Refresh, separator, DeletePivotTable.
            if (menuName == PivotContextMenuStrip.MenuNames.Refresh || menuName == PivotContextMenuStrip.MenuNames.DeletePivotTable)
            {
                items.Add(new System.Windows.Forms.ToolStripSeparator());
            }
            // FormatNumber never gets an icon, and it is skipped entirely unless the caller asks
            // for it.
            if (menuName == PivotContextMenuStrip.MenuNames.FormatNumber)
            {
                if (includeFormatNumber)
                {
                    items.Add(new ScaledTallMenuItem(null, null, null, null) { Text = resources.GetString(name = menuName.ToString()), Name = name, Tag = menuName });
                }
            }
            else
            {
                // DeletePivotTable is the one common item added with a null image. The rest look
                // up "PivotTable." plus their name at the scaled size.
                items.Add(new ScaledTallMenuItem(null, null, null, null)
                {
                    Text = resources.GetString(name = menuName.ToString()),
                    Image = (menuName == PivotContextMenuStrip.MenuNames.DeletePivotTable) ? null : images.GetIconBitmap(imagePrefix + name, imageSize),
                    Name = name,
                    Tag = menuName
                });
            }
        }
    }
    /// <summary>
    /// Adds the trailing options entries. The array holds only PivotTableOptions, which takes the
    /// first branch and is added with text, name and tag but no icon.
    /// </summary>
    private static void AddOptionsItems(ref System.Windows.Forms.ToolStripItemCollection items, System.Resources.ResourceManager resources, SpreadContextMenuResourceManager images, int imageSize, string imagePrefix = "PivotTable.")
    {
        PivotContextMenuStrip.MenuNames[] menuNames = new PivotContextMenuStrip.MenuNames[]
        {
            PivotContextMenuStrip.MenuNames.PivotTableOptions
        };
        string name;
        foreach (PivotContextMenuStrip.MenuNames menuName in menuNames)
        {
            if (menuName == PivotContextMenuStrip.MenuNames.PivotTableOptions)
            {
                items.Add(new ScaledTallMenuItem(null, null, null, null) { Text = resources.GetString(name = menuName.ToString()), Name = name, Tag = menuName });
            }
            else
            {
                items.Add(new ScaledTallMenuItem(null, null, null, null)
                {
                    Text = resources.GetString(name = menuName.ToString()),
                    Image = images.GetIconBitmap(imagePrefix + name, imageSize),
                    Name = name,
                    Tag = menuName
                });
            }
        }
    }
    /// <summary>
    /// Builds the Sort parent holding SortASC, SortDES, a separator, then MoreSortOptions. All
    /// three carry MenuNames tags, which UpdateSortMenuItems casts back. The captions set here are
    /// replaced on each opening according to the field's data type.
    /// </summary>
    private static System.Windows.Forms.ToolStripMenuItem CreateSortMenu(System.Resources.ResourceManager resources, SpreadContextMenuResourceManager images, int imageSize = 16, string imagePrefix = "PivotTable.")
    {
        System.Windows.Forms.ToolStripMenuItem menu = new ScaledTallMenuItem(resources.GetString("Sort"), null, null, "Sort");
        // Hooks the shared drop-down handler, which tells this submenu apart from the others by
        // the parent's Name "Sort".
        menu.DropDownOpening += (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler ?? (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler = new System.EventHandler(OnDropDownOpening)));
        PivotContextMenuStrip.MenuNames[] menuNames = new PivotContextMenuStrip.MenuNames[]
        {
            PivotContextMenuStrip.MenuNames.SortASC,
            PivotContextMenuStrip.MenuNames.SortDES,
            PivotContextMenuStrip.MenuNames.MoreSortOptions
        };
        string name;
        foreach (PivotContextMenuStrip.MenuNames menuName in menuNames)
        {
            // The separator goes in just before MoreSortOptions, splitting the two direct sort
            // commands from the dialog entry.
            if (menuName == PivotContextMenuStrip.MenuNames.MoreSortOptions)
            {
                menu.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
            }
            menu.DropDownItems.Add(new ScaledTallMenuItem(null, null, null, null)
            {
                Text = resources.GetString(name = menuName.ToString()),
                Image = images.GetIconBitmap(imagePrefix + name, imageSize),
                Name = name,
                Tag = menuName
            });
        }
        return menu;
    }
    private static System.Windows.Forms.ToolStripMenuItem CreateFilterMenu(System.Resources.ResourceManager resources, SpreadContextMenuResourceManager images, int imageSize, string imagePrefix = "PivotTable.")
    {
        // Builds the Filter parent: ClearFilter first, a separator, then Top10, LabelFilters and
        // ValueFilters. ClearFilter's "{0}" placeholder starts empty and is filled with the field
        // caption by UpdateFilterMenuItems.
        System.Windows.Forms.ToolStripMenuItem menu = new ScaledTallMenuItem(resources.GetString("Filter"), null, null, "Filter");
        menu.DropDownOpening += (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler ?? (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler = new System.EventHandler(OnDropDownOpening)));
        menu.DropDownItems.Add(new ScaledTallMenuItem(string.Format(resources.GetString("ClearFilter"), ""), images.GetIconBitmap(imagePrefix + "ClearFilter", imageSize), null, "ClearFilter") { Tag = PivotContextMenuStrip.MenuNames.ClearFilter });
        PivotContextMenuStrip.MenuNames[] menuNames = new PivotContextMenuStrip.MenuNames[]
        {
            PivotContextMenuStrip.MenuNames.Top10,
            PivotContextMenuStrip.MenuNames.LabelFilters,
            PivotContextMenuStrip.MenuNames.ValueFilters
        };
        string name;
        foreach (PivotContextMenuStrip.MenuNames menuName in menuNames)
        {
            // Top10 is the first of the three filter entries, so the separator lands between
            // ClearFilter and them.
            if (menuName == PivotContextMenuStrip.MenuNames.Top10)
            {
                menu.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
            }
            menu.DropDownItems.Add(new ScaledTallMenuItem(null, null, null, null)
            {
                Text = resources.GetString(name = menuName.ToString()),
                Name = name,
                Tag = menuName
            });
        }
        return menu;
    }
    /// <summary>
    /// Builds the ExpandCollapse parent with four fixed entries followed by one separator, five
    /// items in all. OnDropDownOpening counts on that: it treats index 5 and above as drill-to
    /// entries it created earlier and rebuilds them each time.
    /// </summary>
    private static System.Windows.Forms.ToolStripMenuItem CreateExpandCollapseMenu(System.Resources.ResourceManager resources, SpreadContextMenuResourceManager images, int imageSize, string imagePrefix = "PivotTable.")
    {
        System.Windows.Forms.ToolStripMenuItem menu = new ScaledTallMenuItem(resources.GetString("ExpandCollapse"), null, null, "ExpandCollapse");
        menu.DropDownOpening += (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler ?? (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler = new System.EventHandler(OnDropDownOpening)));
        PivotContextMenuStrip.MenuNames[] menuNames = new PivotContextMenuStrip.MenuNames[]
        {
            PivotContextMenuStrip.MenuNames.Expand,
            PivotContextMenuStrip.MenuNames.Collapse,
            PivotContextMenuStrip.MenuNames.ExpandEntireField,
            PivotContextMenuStrip.MenuNames.CollapseEntireField
        };
        string name;
        foreach (PivotContextMenuStrip.MenuNames menuName in menuNames)
        {
            name = menuName.ToString();
            menu.DropDownItems.Add(new ScaledTallMenuItem(null, null, null, null)
            {
                Text = resources.GetString(name),
                Image = images.GetIconBitmap(imagePrefix + name, imageSize),
                Name = name,
                Tag = menuName
            });
            // The separator is added after the last fixed entry and closes the static part of the
            // list. The drill entries are appended after it.
            if (menuName == PivotContextMenuStrip.MenuNames.CollapseEntireField)
            {
                menu.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
            }
        }
        return menu;
    }
    /// <summary>
    /// Builds the Move parent with twelve entries and a separator before MoveFiledToColumns. Every
    /// caption starts empty because the text depends on the field and item under the cursor.
    /// UpdateMoveMenuItems fills in text, visibility and enabled state each time the submenu opens.
    /// </summary>
    private static System.Windows.Forms.ToolStripMenuItem CreateMoveMenu(System.Resources.ResourceManager resources, SpreadContextMenuResourceManager images, int imageSize, string imagePrefix = "PivotTable.")
    {
        System.Windows.Forms.ToolStripMenuItem menu = new ScaledTallMenuItem(resources.GetString("Move"), null, null, "Move");
        menu.DropDownOpening += (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler ?? (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler = new System.EventHandler(OnDropDownOpening)));
        PivotContextMenuStrip.MenuNames[] menuNames = new PivotContextMenuStrip.MenuNames[]
        {
            PivotContextMenuStrip.MenuNames.MoveValueToBeginning,
            PivotContextMenuStrip.MenuNames.MoveValueUp,
            PivotContextMenuStrip.MenuNames.MoveValueDown,
            PivotContextMenuStrip.MenuNames.MoveValueEnd,
            PivotContextMenuStrip.MenuNames.MoveFieldToBeginning,
            PivotContextMenuStrip.MenuNames.MoveFieldUp,
            PivotContextMenuStrip.MenuNames.MoveFieldDown,
            PivotContextMenuStrip.MenuNames.MoveFieldLeft,
            PivotContextMenuStrip.MenuNames.MoveFieldRight,
            PivotContextMenuStrip.MenuNames.MoveFieldEnd,
            PivotContextMenuStrip.MenuNames.MoveFiledToColumns,
            PivotContextMenuStrip.MenuNames.MoveFiledToRows
        };
        foreach (PivotContextMenuStrip.MenuNames menuName in menuNames)
        {
            // The separator splits the within-area moves from the two moves that switch a field
            // between rows and columns.
            if (menuName == PivotContextMenuStrip.MenuNames.MoveFiledToColumns)
            {
                menu.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
            }
            menu.DropDownItems.Add(new ScaledTallMenuItem(null, null, null, null)
            {
                Text = "",
                Name = menuName.ToString(),
                Tag = menuName
            });
        }
        return menu;
    }
    /// <summary>
    /// Sets up the Move submenu for the active field and item. Entries that move the selected item
    /// inside its field depend on the library's IsMoveable check. Entries that move the whole field
    /// depend on the field's Position within its area, compared against that area's field count.
    /// Captions are formatted with the item caption or the field's SourceName, except for the data
    /// (values) field, which uses fixed resource strings.
    /// </summary>
    private static void UpdateMoveMenuItems(GrapeCity.Spreadsheet.IWorksheet worksheet, System.Windows.Forms.ToolStripItemCollection items, System.Resources.ResourceManager resources, GrapeCity.Spreadsheet.API.PivotTables.PivotCellType cellType, GrapeCity.Spreadsheet.PivotTables.IPivotField field, GrapeCity.Spreadsheet.PivotTables.IPivotItem item)
    {
        GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation orientation = field.Orientation;
        GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable = field.PivotTable;
        int fieldCount;
        bool isPageField = orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.PageField;
        bool isColumnField = orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField;
        bool isRowField = orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField;
        int position = field.Position;
        GrapeCity.Spreadsheet.PivotTables.IPivotField dataField = pivotTable.DataPivotField;
        // A field counts as the data field when the table's DataPivotField sits in the same area
        // and at the same position.
        bool isDataField = dataField != null && dataField.Orientation == field.Orientation && dataField.Position == field.Position;
        // Counts the fields in the active field's area. Any area other than column or page,
        // including data or hidden, falls back to the row-field count.
        if (orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField)
        {
            fieldCount = pivotTable.ColumnFields.Count;
        }
        else if (orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.PageField)
        {
            fieldCount = pivotTable.PageFields.Count;
        }
        else
        {
            fieldCount = pivotTable.RowFields.Count;
        }
        // Moving an item needs an actual item, and it is not allowed for page fields or the data
        // field.
        bool canMoveValue = item != null && !isPageField && !isDataField;
        // A page field laid out OverThenDown is arranged horizontally, so it offers Left/Right
        // instead of Up/Down, like a row field.
        bool isHorizontalPage = isPageField && pivotTable.PageFieldOrder == GrapeCity.Spreadsheet.Printing.Order.OverThenDown;
        bool canMoveUp = false;
        bool canMoveDown = false;
        // Subtotal and custom-subtotal cells cannot move an item. Both flags then stay false, and
        // the item-move entries are shown but disabled.
        if (canMoveValue && cellType != GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Subtotal && cellType != GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.CustomSubtotal)
        {
            int selectionCount = worksheet.View.SelectionCount;
            // The item can only be moved when the selection is empty or a single one-cell range. A
            // larger selection leaves both directions disabled.
            if (selectionCount == 0 || (selectionCount == 1 && worksheet.View.GetSelection(0).IsOneCell()))
            {
                GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.IsMoveable(item, ref canMoveUp, ref canMoveDown);
            }
        }
        foreach (System.Windows.Forms.ToolStripItem toolItem in items)
        {
            System.Windows.Forms.ToolStripMenuItem menuItem = toolItem as System.Windows.Forms.ToolStripMenuItem;
            if (menuItem != null)
            {
                // Every menu item in this submenu was created with a MenuNames tag, so the cast
                // holds for all of them.
                PivotContextMenuStrip.MenuNames menuName = (PivotContextMenuStrip.MenuNames)menuItem.Tag;
                bool showText = true;
                string resourceKey = menuName.ToString();
                string caption = field.SourceName;
                // showText stays true unless a case hides the entry. A hidden entry keeps its old
                // caption because the formatting at the end is skipped.
                switch (menuName)
                {
                    // Beginning and Up share the canMoveUp result from IsMoveable, and their
                    // captions name the item rather than the field.
                    case PivotContextMenuStrip.MenuNames.MoveValueToBeginning:
                    case PivotContextMenuStrip.MenuNames.MoveValueUp:
                        showText = (toolItem.Visible = canMoveValue);
                        if (showText)
                        {
                            menuItem.Enabled = canMoveUp;
                            caption = item.Caption;
                        }
                        break;
                    // Down and End share canMoveDown in the same way.
                    case PivotContextMenuStrip.MenuNames.MoveValueDown:
                    case PivotContextMenuStrip.MenuNames.MoveValueEnd:
                        showText = (toolItem.Visible = canMoveValue);
                        if (showText)
                        {
                            menuItem.Enabled = canMoveDown;
                            caption = item.Caption;
                        }
                        break;
                    // Always visible. It is disabled when the field is already first (position 0),
                    // and the data field uses its own resource text.
                    case PivotContextMenuStrip.MenuNames.MoveFieldToBeginning:
                        menuItem.Enabled = position != 0;
                        if (isDataField)
                        {
                            resourceKey = "MoveValuesToBeginning";
                        }
                        break;
                    // Vertical moves apply to column fields and vertically laid-out page fields.
                    // The caption reuses the MoveValueUp resource text formatted with the field
                    // name.
                    case PivotContextMenuStrip.MenuNames.MoveFieldUp:
                        showText = (toolItem.Visible = !isRowField && !isDataField && !isHorizontalPage);
                        if (showText)
                        {
                            resourceKey = PivotContextMenuStrip.MenuNames.MoveValueUp.ToString();
                            menuItem.Enabled = position != 0;
                        }
                        break;
                    // Disabled on the last field. For example, with 3 column fields the field at
                    // position 2 cannot move down.
                    case PivotContextMenuStrip.MenuNames.MoveFieldDown:
                        showText = (toolItem.Visible = !isRowField && !isDataField && !isHorizontalPage);
                        if (showText)
                        {
                            resourceKey = PivotContextMenuStrip.MenuNames.MoveValueDown.ToString();
                            menuItem.Enabled = (position != fieldCount - 1);
                        }
                        break;
                    // Left and Right are the counterparts of Up and Down for row fields, the data
                    // field and horizontal page fields. Exactly one of the two pairs is visible
                    // for any field.
                    case PivotContextMenuStrip.MenuNames.MoveFieldLeft:
                        showText = (toolItem.Visible = (isRowField || isDataField || isHorizontalPage));
                        if (showText)
                        {
                            menuItem.Enabled = position != 0;
                            if (isDataField)
                            {
                                resourceKey = "MoveValuesToLeft";
                            }
                        }
                        break;
                    // Disabled at the last position. For example, with 3 row fields and position
                    // 2, Right is greyed out while Left stays enabled.
                    case PivotContextMenuStrip.MenuNames.MoveFieldRight:
                        showText = (toolItem.Visible = (isRowField || isDataField || isHorizontalPage));
                        if (showText)
                        {
                            menuItem.Enabled = (position != fieldCount - 1);
                            if (isDataField)
                            {
                                resourceKey = "MoveValuesToRight";
                            }
                        }
                        break;
                    // Always visible, and disabled when position equals fieldCount − 1.
                    case PivotContextMenuStrip.MenuNames.MoveFieldEnd:
                        menuItem.Enabled = (position != fieldCount - 1);
                        if (isDataField)
                        {
                            resourceKey = "MoveValuesToEnd";
                        }
                        break;
                    // Offered only for column fields. The captions name the two area moves the
                    // other way round: MoveFiledToRows shows on column fields and
                    // MoveFiledToColumns shows on row fields.
                    case PivotContextMenuStrip.MenuNames.MoveFiledToRows:
                        showText = (menuItem.Visible = isColumnField);
                        if (showText && isDataField)
                        {
                            resourceKey = "MoveValuesToRows";
                        }
                        break;
                    case PivotContextMenuStrip.MenuNames.MoveFiledToColumns:
                        showText = (menuItem.Visible = isRowField);
                        if (showText && isDataField)
                        {
                            resourceKey = "MoveValuesColumns";
                        }
                        break;
                }
                // For the data field the resource string is used as is. Otherwise its placeholder
                // is filled with the caption chosen above, which is the item caption for item
                // moves and the field's SourceName for the rest.
                if (showText)
                {
                    menuItem.Text = (isDataField ? resources.GetString(resourceKey) : string.Format(resources.GetString(resourceKey), caption));
                }
            }
            else if (toolItem is System.Windows.Forms.ToolStripSeparator)
            {
                // Separators in the Move submenu are hidden for page fields, which cannot switch
                // between rows and columns.
                toolItem.Visible = !isPageField;
            }
        }
    }
    /// <summary>
    /// Builds the SummarizeBy parent. Each entry is tagged with a ConsolidationFunction rather than
    /// a MenuNames value, and the two arrays are paired by index, so Sum goes with SummarizeBySum
    /// and so on. Adding an entry to one array without the other would throw when indexing or
    /// mismatch the tags. A separator and a "more options" entry with no tag close the list.
    /// </summary>
    private static System.Windows.Forms.ToolStripMenuItem CreateSummarizeByMenu(System.Resources.ResourceManager resources, string imagePrefix = "PivotTable.")
    {
        System.Windows.Forms.ToolStripMenuItem menu = new ScaledTallMenuItem(resources.GetString("SummarizeBy"), null, null, "SummarizeBy");
        menu.DropDownOpening += (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler ?? (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler = new System.EventHandler(OnDropDownOpening)));
        PivotContextMenuStrip.MenuNames[] menuNames = new PivotContextMenuStrip.MenuNames[]
        {
            PivotContextMenuStrip.MenuNames.SummarizeBySum,
            PivotContextMenuStrip.MenuNames.SummarizeByCount,
            PivotContextMenuStrip.MenuNames.SummarizeByAverage,
            PivotContextMenuStrip.MenuNames.SummarizeByMax,
            PivotContextMenuStrip.MenuNames.SummarizeByMin,
            PivotContextMenuStrip.MenuNames.SummarizeByProduct
        };
        GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction[] functions = new GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction[]
        {
            GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Sum,
            GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Count,
            GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Average,
            GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Max,
            GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Min,
            GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Product
        };
        string name;
        // Walks the name array and takes the function at the same index. For example, index 2
        // pairs SummarizeByAverage with Average.
        for (int i = 0, count = menuNames.Length; i < count; i++)
        {
            PivotContextMenuStrip.MenuNames menuName = menuNames[i];
            menu.DropDownItems.Add(new ScaledTallMenuItem(null, null, null, null)
            {
                Text = resources.GetString(name = menuName.ToString()),
                Name = name,
                Tag = functions[i]
            });
        }
        // The trailing entry has no ConsolidationFunction tag, so OnDropDownOpening never gives it
        // a check mark.
        menu.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
        name = "SummarizeByMoreOptions";
        menu.DropDownItems.Add(new ScaledTallMenuItem(resources.GetString(name), null, null, name));
        return menu;
    }
    /// <summary>
    /// Builds the ShowValuesAs parent with one entry per calculation. Each entry's Name is the
    /// calculation's ToString, which lets OnMenuItemClick switch on the Name and turn it back into
    /// the enum with Enum.Parse. The Tag holds the enum value used for the check mark.
    /// </summary>
    private static System.Windows.Forms.ToolStripMenuItem CreateShowValuesAsMenu(System.Resources.ResourceManager resources, string imagePrefix = "PivotTable.")
    {
        System.Windows.Forms.ToolStripMenuItem menu = new ScaledTallMenuItem(resources.GetString("ShowValuesAs"), null, null, "ShowValuesAs");
        menu.DropDownOpening += (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler ?? (PivotContextMenuStrip.CachedHandlers.DropDownOpeningHandler = new System.EventHandler(OnDropDownOpening)));
        GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation[] calculations = new GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation[]
        {
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.NoCalculation,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfTotal,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfColumn,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfRow,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOf,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfParentRow,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfParentColumn,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfParent,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.DifferenceFrom,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentDifferenceFrom,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RunningTotal,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentRunningTotal,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RankAscending,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RankDescending,
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.Index
        };
        string name;
        foreach (GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation calculation in calculations)
        {
            menu.DropDownItems.Add(new ScaledTallMenuItem(null, null, null, null)
            {
                Text = resources.GetString(name = calculation.ToString()),
                Name = name,
                Tag = calculation
            });
        }
        // Like SummarizeBy, the list ends with a separator and an untagged options entry that
        // opens the value field settings dialog.
        menu.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
        name = "ShowValueAsMoreOptions";
        menu.DropDownItems.Add(new ScaledTallMenuItem(resources.GetString(name), null, null, name));
        return menu;
    }
    /// <summary>
    /// Creates a new manager over the embedded context-menu strings on each call. The Create
    /// methods, the update methods and the click handler each create their own.
    /// </summary>
    internal static System.Resources.ResourceManager GetResourceManager()
    {
        return new System.Resources.ResourceManager("FarPoint.Win.Spread.PivotTableContextMenu", typeof(PivotContextMenuStrip).Assembly);
    }
    /// <summary>
    /// Icons come from a resource manager keyed to the RalraNo control type. The GetIconBitmap
    /// calls above look up keys such as "PivotTable.Sort" at the scaled size.
    /// </summary>
    internal static SpreadContextMenuResourceManager CreateImageProvider()
    {
        return new SpreadContextMenuResourceManager(typeof(FarPoint.Win.Spread.RalraNo));
    }
    /// <summary>
    /// When the menu is disposed, any open pivot field-list window is disposed along with it, so
    /// that window does not outlive the menu.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.PivotTableFieldsForm.FindOpenedForm();
            if (form != null)
            {
                form.Dispose();
            }
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Finds the strip that owns a clicked or opening item. A top-level item's Owner is the strip
    /// itself. A submenu entry has an OwnerItem, the parent menu item, whose Owner is the strip.
    /// Returns null when neither is a ContextMenuStripEx.
    /// </summary>
    private static FarPoint.Win.Spread.Controls.ContextMenuStripEx GetOwnerMenu(object sender)
    {
        System.Windows.Forms.ToolStripItem item = sender as System.Windows.Forms.ToolStripItem;
        System.Windows.Forms.ToolStripItem ownerItem = item.OwnerItem;
        FarPoint.Win.Spread.Controls.ContextMenuStripEx menu;
        if (ownerItem == null)
        {
            menu = (item.Owner as FarPoint.Win.Spread.Controls.ContextMenuStripEx);
            if (menu != null)
            {
                return menu;
            }
        }
        FarPoint.Win.Spread.Controls.ContextMenuStripEx ownerMenu = ownerItem.Owner as FarPoint.Win.Spread.Controls.ContextMenuStripEx;
        if (ownerMenu != null)
        {
            return ownerMenu;
        }
        return null;
    }
    /// <summary>
    /// Runs just before any submenu opens. It reads the active cell of the active sheet, exits if
    /// that cell is not in a pivot table, and then refreshes the opening submenu according to the
    /// parent's Name. Because the work happens on each opening, the entries always match the cell
    /// under the cursor.
    /// </summary>
    private static void OnDropDownOpening(object sender, System.EventArgs args)
    {
        System.Windows.Forms.ToolStripMenuItem menuItem = sender as System.Windows.Forms.ToolStripMenuItem;
        FarPoint.Win.Spread.Controls.ContextMenuStripEx menu = GetOwnerMenu(sender);
        // The strip's Tag is expected to hold the spread control. Everything below reads pivot
        // state through it.
        FarPoint.Win.Spread.RalraNo spread = (FarPoint.Win.Spread.RalraNo)menu.Tag;
        GrapeCity.Spreadsheet.IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
        GrapeCity.Spreadsheet.IRange activeCell = worksheet.ActiveCell;
        GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable = activeCell.PivotTable;
        // Outside a pivot table there is nothing to update, so the submenu keeps its previous
        // state.
        if (spread == null || pivotTable == null)
        {
            return;
        }
        System.Resources.ResourceManager resources = GetResourceManager();
        GrapeCity.Spreadsheet.PivotTables.IPivotField field = activeCell.PivotField;
        GrapeCity.Spreadsheet.PivotTables.IPivotItem item = activeCell.PivotItem;
        GrapeCity.Spreadsheet.API.PivotTables.PivotCellType cellType = activeCell.PivotCell.PivotCellType;
        System.Windows.Forms.ToolStripItemCollection items = menuItem.DropDownItems;
        // Dispatches on the parent item's Name, the same names the Create methods gave the
        // parents.
        string name = menuItem.Name;
        if (name == "Move")
        {
            UpdateMoveMenuItems(worksheet, items, resources, cellType, field, item);
        }
        else if (name == "SummarizeBy")
        {
            // A field set to Automatic is shown with Sum checked, so one entry is always checked
            // for fields using one of the six listed functions.
            GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction function = (field.Function == GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Automatic) ? GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Sum : field.Function;
            // Only entries tagged with a ConsolidationFunction get a check state. The separator
            // and the "more options" entry are left alone.
            foreach (System.Windows.Forms.ToolStripItem toolItem in items)
            {
                System.Windows.Forms.ToolStripMenuItem subItem = toolItem as System.Windows.Forms.ToolStripMenuItem;
                if (subItem != null)
                {
                    object tag = subItem.Tag;
                    if (tag is GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction)
                    {
                        GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction itemFunction = (GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction)tag;
                        subItem.CheckState = (itemFunction == function) ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                    }
                }
            }
        }
        else if (name == "ShowValuesAs")
        {
            UpdateShowValuesAsMenuItems(items, field);
        }
        else if (name == "ExpandCollapse")
        {
            int index;
            // Removes every entry from index 5 upward, from the end backwards so indexes stay
            // valid. It detaches the shared handler first. Indexes 0–4 are the four fixed entries
            // and their separator from CreateExpandCollapseMenu. For example, 8 items means drill
            // entries at 5, 6 and 7 are removed.
            for (index = items.Count - 1; index >= 5; index--)
            {
                items[index].Click -= (PivotContextMenuStrip.CachedHandlers.ClickHandler ?? (PivotContextMenuStrip.CachedHandlers.ClickHandler = new System.EventHandler(OnMenuItemClick)));
                items.RemoveAt(index);
            }
            // Drill-to entries are rebuilt only for row and column fields. Other fields keep just
            // the fixed part.
            if (field != null && (field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField || field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField))
            {
                // Picks the set of fields in the same area as the active field, so drilling stays
                // within rows or within columns.
                GrapeCity.Spreadsheet.PivotTables.IPivotFields fields = (field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField) ? pivotTable.RowFields : pivotTable.ColumnFields;
                int count = fields.Count;
                System.Resources.ResourceManager fieldResources = GetResourceManager();
                for (int i = 0; i < count; i++)
                {
                    GrapeCity.Spreadsheet.PivotTables.IPivotField other = fields[i];
                    // Fields below the active one get ExpandTo and the rest get CollapseTo. For
                    // example, with the active field at position 1 among positions 0, 1 and 2,
                    // positions 0 and 1 get CollapseTo and position 2 gets ExpandTo.
                    string key = ((other.Position > field.Position) ? PivotContextMenuStrip.MenuNames.ExpandTo : PivotContextMenuStrip.MenuNames.CollapseTo).ToString();
                    // The Tag keeps the target field's name for DrillToPivotField. With only one
                    // field in the area there is nowhere to drill, so the entry is disabled.
                    System.Windows.Forms.ToolStripItem drillItem = new ScaledTallMenuItem(null, null, null, null) { Text = string.Format(fieldResources.GetString(key), other.Name), Name = key, Tag = other.Name, Enabled = (count != 1) };
                    // New entries need the handler attached here because the construction-time
                    // wiring has already run.
                    drillItem.Click += (PivotContextMenuStrip.CachedHandlers.ClickHandler ?? (PivotContextMenuStrip.CachedHandlers.ClickHandler = new System.EventHandler(OnMenuItemClick)));
                    items.Add(drillItem);
                }
            }
        }
        else if (name == "Sort")
        {
            UpdateSortMenuItems(items, field, cellType);
        }
        else if (name == "Filter")
        {
            UpdateFilterMenuItems(items, field, cellType);
        }
    }
    /// <summary>
    /// Gets the field's data type from the library helper. Sort and filter captions depend on
    /// whether it is a date, a number or neither.
    /// </summary>
    private static GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType GetFieldDataType(GrapeCity.Spreadsheet.PivotTables.IPivotField field)
    {
        return GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.GetDataType(field);
    }
    /// <summary>
    /// Updates the Filter submenu. ClearFilter is enabled only when something is filtered, and its
    /// caption names the field. The label-filter entry is renamed for date fields.
    /// </summary>
    private static void UpdateFilterMenuItems(System.Windows.Forms.ToolStripItemCollection items, GrapeCity.Spreadsheet.PivotTables.IPivotField field, GrapeCity.Spreadsheet.API.PivotTables.PivotCellType cellType)
    {
        GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType dataType = GetFieldDataType(field);
        foreach (object item in items)
        {
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = item as System.Windows.Forms.ToolStripMenuItem;
            if (toolStripMenuItem != null)
            {
                switch ((PivotContextMenuStrip.MenuNames)toolStripMenuItem.Tag)
                {
                    case PivotContextMenuStrip.MenuNames.ClearFilter:
                        {
                            GrapeCity.Spreadsheet.PivotTables.IPivotFilter pivotFilter;
                            GrapeCity.Spreadsheet.PivotTables.IPivotFilter pivotFilter2;
                            PivotTableHelper2.GetPivotFilters(field, out pivotFilter, out pivotFilter2);
                            // A filter is active if either of the two filters returned for the
                            // field exists or the field has hidden items. Otherwise ClearFilter
                            // would have nothing to clear.
                            toolStripMenuItem.Enabled = (pivotFilter != null || pivotFilter2 != null || field.HiddenItems.Count > 0);
                            toolStripMenuItem.Text = string.Format(GetResourceManager().GetString("ClearFilter"), field.Caption);
                            break;
                        }
                    case PivotContextMenuStrip.MenuNames.KeepOnlySelectedItems:
                    case PivotContextMenuStrip.MenuNames.HideSelectedItems:
                        {
                            bool enabled;
                            // Subtotal, custom-subtotal and field-header cells have no single item
                            // to keep or hide, so these entries are disabled there.
                            if (cellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Subtotal || cellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotField || cellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.CustomSubtotal)
                            {
                                enabled = false;
                            }
                            else
                            {
                                enabled = true;
                            }
                            toolStripMenuItem.Enabled = enabled;
                            break;
                        }
                    case PivotContextMenuStrip.MenuNames.LabelFilters:
                        {
                            // Date fields show "DateFilters" text in place of "LabelFilters". The
                            // entry's Name stays LabelFilters, so clicks still reach the same
                            // case.
                            bool isDate = dataType == GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType.Date;
                            toolStripMenuItem.Text = (isDate ? string.Format(GetResourceManager().GetString("DateFilters"), System.Array.Empty<object>()) : string.Format(GetResourceManager().GetString("LabelFilters"), System.Array.Empty<object>()));
                            break;
                        }
                }
            }
        }
    }
    /// <summary>
    /// Sets the captions of the two sort entries and whether MoreSortOptions is enabled. Data
    /// fields, value cells and data-pivot-field cells always use the numeric wording. Row and
    /// column fields pick the numeric, date or text wording from the field's data type.
    /// </summary>
    private static void UpdateSortMenuItems(System.Windows.Forms.ToolStripItemCollection items, GrapeCity.Spreadsheet.PivotTables.IPivotField field, GrapeCity.Spreadsheet.API.PivotTables.PivotCellType cellType)
    {
        GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType dataType = GetFieldDataType(field);
        foreach (System.Windows.Forms.ToolStripItem toolStripItem in items)
        {
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = toolStripItem as System.Windows.Forms.ToolStripMenuItem;
            if (toolStripMenuItem != null)
            {
                switch ((PivotContextMenuStrip.MenuNames)toolStripMenuItem.Tag)
                {
                    case PivotContextMenuStrip.MenuNames.SortASC:
                        // Values are always sorted as numbers, whatever the field's source data
                        // type.
                        if (field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField || cellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value || cellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataPivotField)
                        {
                            toolStripMenuItem.Text = LocalizedStrings.m_ae("ContextMenu.SortAscendingNumber");
                        }
                        else
                        {
                            // Number and Date get their own captions. Any other data type falls
                            // through to the text caption.
                            if (dataType != GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType.Number)
                            {
                                if (dataType != GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType.Date)
                                {
                                    toolStripMenuItem.Text = LocalizedStrings.m_ae("ContextMenu.SortAscendingText");
                                    continue;
                                }
                                toolStripMenuItem.Text = LocalizedStrings.m_ae("ContextMenu.SortAscendingDate");
                            }
                            else
                            {
                                toolStripMenuItem.Text = LocalizedStrings.m_ae("ContextMenu.SortAscendingNumber");
                            }
                        }
                        break;
                    case PivotContextMenuStrip.MenuNames.SortDES:
                        if (field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField || cellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value || cellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataPivotField)
                        {
                            toolStripMenuItem.Text = LocalizedStrings.m_ae("ContextMenu.SortDescendingNumber");
                        }
                        else
                        {
                            if (dataType != GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType.Number)
                            {
                                if (dataType != GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType.Date)
                                {
                                    toolStripMenuItem.Text = LocalizedStrings.m_ae("ContextMenu.SortDescendingText");
                                    continue;
                                }
                                toolStripMenuItem.Text = LocalizedStrings.m_ae("ContextMenu.SortDescendingDate");
                            }
                            else
                            {
                                toolStripMenuItem.Text = LocalizedStrings.m_ae("ContextMenu.SortDescendingNumber");
                            }
                        }
                        break;
                    case PivotContextMenuStrip.MenuNames.MoreSortOptions:
                        // On a DataField cell the dialog is available only for a field outside the
                        // data area. Every other cell type leaves it enabled.
                        toolStripMenuItem.Enabled = (cellType != GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataField || (field != null && field.Orientation != GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField));
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Refreshes the ShowValuesAs submenu. The entry matching the field's current Calculation is
    /// checked, and calculations that need a base field or item are disabled when the layout has
    /// none to offer.
    /// </summary>
    private static void UpdateShowValuesAsMenuItems(System.Windows.Forms.ToolStripItemCollection items, GrapeCity.Spreadsheet.PivotTables.IPivotField field)
    {
        GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable = field.PivotTable;
        int rowCount = pivotTable.RowFields.Count;
        int columnCount = pivotTable.ColumnFields.Count;
        GrapeCity.Spreadsheet.PivotTables.IPivotField dataPivotField = pivotTable.DataPivotField;
        bool noBaseField;
        // With no row or column fields there is nothing to compare against, so there is no base
        // field.
        if (rowCount == 0 && columnCount == 0)
        {
            noBaseField = true;
        }
        else if (rowCount == 1 && columnCount == 0)
        {
            // With one row field and no column fields, that single row field may be the data pivot
            // field (the values label). In that case there is still no real base field. The column
            // case below mirrors this.
            noBaseField = dataPivotField != null && dataPivotField.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField;
        }
        else if (rowCount == 0 && columnCount == 1)
        {
            noBaseField = dataPivotField != null && dataPivotField.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField;
        }
        else
        {
            noBaseField = false;
        }
        foreach (object item in items)
        {
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = item as System.Windows.Forms.ToolStripMenuItem;
            if (toolStripMenuItem != null)
            {
                object tag = toolStripMenuItem.Tag;
                if (tag is GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation)
                {
                    GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation calculation = (GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation)tag;
                    // Exactly the entry whose tag equals the field's calculation is checked. The
                    // options entry has no calculation tag and is skipped.
                    toolStripMenuItem.CheckState = (field.Calculation == calculation) ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                }
                // The eight calculations listed here are the ones that open a base-field dialog in
                // OnMenuItemClick. They are disabled when noBaseField holds. Every other entry,
                // including the options entry, is always enabled.
                switch (toolStripMenuItem.Name)
                {
                    case "PercentOf":
                    case "PercentOfParent":
                    case "DifferenceFrom":
                    case "RankDescending":
                    case "PercentDifferenceFrom":
                    case "RunningTotal":
                    case "PercentRunningTotal":
                    case "RankAscending":
                        toolStripMenuItem.Enabled = !noBaseField;
                        break;
                    default:
                        toolStripMenuItem.Enabled = true;
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Sets visibility and enabled state for every top-level item of either menu from the active
    /// cell. The cell type, the field's area, sheet protection and the pivot-table edit lock drive
    /// it. Most items are disabled on a protected sheet. The settings and field-list items follow
    /// the separate pivot-table lock. Items are matched by Name, so the table menu simply never
    /// hits the field-menu cases.
    /// </summary>
    internal static void UpdateMenuState(FarPoint.Win.Spread.Controls.ContextMenuStripEx menu)
    {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)menu.Tag;
        GrapeCity.Spreadsheet.Worksheet worksheet = ((GrapeCity.Spreadsheet.Workbook)ralraNo.AsWorkbook()).ActiveSheet;
        GrapeCity.Spreadsheet.IRange activeCell = ralraNo.AsWorkbook().ActiveSheet.ActiveCell;
        GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable = activeCell.PivotTable;
        if (ralraNo == null || pivotTable == null)
        {
            return;
        }
        // Any protection mode other than Unprotected disables most editing items below.
        bool isProtected = worksheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Unprotected;
        // The settings, field-list and options-dialog items check this lock instead of general
        // protection.
        bool isPivotLocked = !FarPoint.Win.Spread.SpreadView.IsEditAllowed(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.PivotTables);
        System.Resources.ResourceManager resourceManager = GetResourceManager();
        GrapeCity.Spreadsheet.PivotTables.IPivotField pivotField = activeCell.PivotField;
        GrapeCity.Spreadsheet.API.PivotTables.IPivotCell pivotCell = activeCell.PivotCell;
        System.Windows.Forms.ToolStripItemCollection items = menu.Items;
        // show is shared across loop passes on purpose. The RemoveValues case reads the value the
        // Remove case left in it, which works because Remove comes earlier in the item list.
        bool show = false;
        // A cell with no pivot field is treated as Hidden, so none of the orientation tests below
        // match it.
        GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation orientation = (pivotField != null) ? pivotField.Orientation : GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Hidden;
        GrapeCity.Spreadsheet.API.PivotTables.PivotCellType pivotCellType = pivotCell.PivotCellType;
        bool isDataPivotFieldCell = pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataPivotField;
        bool isSubtotalCell = pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Subtotal || pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.CustomSubtotal;
        GrapeCity.Spreadsheet.PivotTables.IPivotField dataPivotField = pivotTable.DataPivotField;
        // Same test as in UpdateMoveMenuItems: the cell's field is the values field when area and
        // position both match DataPivotField.
        bool isDataField = pivotField != null && dataPivotField != null && dataPivotField.Orientation == orientation && pivotField.Position == dataPivotField.Position;
        bool isValueCell = pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value;
        bool isGrandTotalCell = pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.GrandTotal;
        foreach (System.Windows.Forms.ToolStripItem toolStripItem in items)
        {
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = toolStripItem as System.Windows.Forms.ToolStripMenuItem;
            if (toolStripMenuItem != null)
            {
                // Each item starts out enabled. Cases that only set visibility still fall through
                // to the Enabled assignment at the end.
                bool enabled = true;
                string name = toolStripMenuItem.Name;
                switch (name)
                {
                    case "Copy":
                        // Copy follows the grid's own copy rule instead of sheet protection.
                        enabled = FarPoint.Win.Spread.SpreadContextMenuStrip.IsCopyEnabled(PivotContextMenuStrip.MenuNames.Copy, ralraNo);
                        break;
                    case "Filter":
                        switch (pivotCellType)
                        {
                            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotItem:
                            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Subtotal:
                            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataField:
                            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotField:
                            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.CustomSubtotal:
                                // Filter is offered on item, header and subtotal cells, but only
                                // for row and column fields. Page and data fields never show it.
                                show = orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField || orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField;
                                break;
                            default:
                                show = false;
                                break;
                        }
                        SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.Filter, show);
                        enabled = !isProtected;
                        break;
                    case "Move":
                        // Move shows on the values header, on page fields, and on non-data fields
                        // for item, header, subtotal and data-field cells. The non-short-circuit |
                        // combines two bool tests but gives the same result as ||.
                        show = (isDataPivotFieldCell || orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.PageField || (orientation != GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField && ((pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotItem || pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotField) | isSubtotalCell || pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataField)));
                        SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.Move, show);
                        if (show)
                        {
                            toolStripMenuItem.Text = resourceManager.GetString(isDataPivotFieldCell ? "MoveValuesTo" : "Move");
                            // A page field can only move when there is another page field to swap
                            // with. For example, one page field leaves Move disabled.
                            enabled = !isProtected && (orientation != GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.PageField || pivotTable.PageFields.Count > 1);
                        }
                        break;
                    case "Group":
                        // Group and Ungroup appear only on row or column cells, as decided by
                        // PivotTableHelper2.
                        show = PivotTableHelper2.IsRowOrColumnCell(pivotCell);
                        SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.Group, show);
                        enabled = !isProtected;
                        break;
                    case "Ungroup":
                        show = PivotTableHelper2.IsRowOrColumnCell(pivotCell);
                        SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.Ungroup, show);
                        enabled = !isProtected;
                        break;
                    case "FormatNumber":
                        // Only the field menu has this item. It is visible for data fields or
                        // value cells and hidden elsewhere.
                        toolStripMenuItem.Visible = (orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField || isValueCell);
                        enabled = !isProtected;
                        break;
                    case "ExpandCollapse":
                        // Expand/collapse applies to row and column fields other than the values
                        // field, and never on a grand-total cell.
                        show = !isDataField && !isGrandTotalCell && (orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField || orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField);
                        SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.ExpandCollapse, show);
                        if (show)
                        {
                            // Visible but disabled on subtotal cells.
                            enabled = !isProtected && !isSubtotalCell;
                        }
                        break;
                    case "SummarizeBy":
                        show = (orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField);
                        SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.SummarizeBy, show);
                        if (show)
                        {
                            // Calculated fields cannot change their summary function. The field is
                            // looked up again through PivotFields by its Index to read
                            // IsCalculated.
                            enabled = !isProtected && !pivotTable.PivotFields[pivotField.Index].IsCalculated;
                        }
                        break;
                    case "ShowValuesAs":
                        // ShowValuesAs is shown only on data-field cells that are not grand
                        // totals, and it follows sheet protection.
                        SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.ShowValuesAs, orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField && activeCell.PivotCell.PivotCellType != GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.GrandTotal);
                        enabled = !isProtected;
                        break;
                    case "Subtotal":
                        show = (!isDataField && !isGrandTotalCell && (orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField || orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField));
                        SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.Subtotal, show);
                        if (show)
                        {
                            // Fills the "{0}" placeholder with the caption, falling back to the
                            // field name when the caption is null.
                            toolStripMenuItem.Text = string.Format(resourceManager.GetString(toolStripMenuItem.Name), pivotField.Caption ?? pivotField.Name);
                            // Checked whenever the field has any subtotal set. Clicking the item
                            // toggles between none and Automatic in OnMenuItemClick.
                            toolStripMenuItem.CheckState = (pivotField.Subtotals == 0) ? System.Windows.Forms.CheckState.Unchecked : System.Windows.Forms.CheckState.Checked;
                        }
                        enabled = !isProtected;
                        break;
                    case "Remove":
                        // Remove needs a real field. It is left out on the values header, on grand
                        // totals, and on a value cell that belongs to the values field.
                        show = (!isDataPivotFieldCell && pivotField != null && pivotCellType != GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.GrandTotal && !(isValueCell && isDataField));
                        SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.Remove, show);
                        if (show)
                        {
                            toolStripMenuItem.Text = string.Format(resourceManager.GetString(toolStripMenuItem.Name), pivotField.Caption ?? pivotField.Name);
                        }
                        enabled = !isProtected;
                        break;
                    case "RemoveValues":
                        {
                            // Keeps whether Remove was just made visible, since show is
                            // overwritten on the next line.
                            bool removeShown = show;
                            // RemoveValues shows on the values header, or on a data-field cell
                            // when the only column field is the values field.
                            show = isDataPivotFieldCell || (pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataField && pivotTable.ColumnFields.Count == 1 && dataPivotField != null && dataPivotField.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField);
                            toolStripMenuItem.Visible = show;
                            // Of the two adjacent separators, this one shows only when
                            // RemoveValues is visible and Remove is not. SetItemVisible(Remove)
                            // already handles the other one.
                            menu.Items[GetSeparatorName(PivotContextMenuStrip.MenuNames.RemoveValues)].Visible = (show && !removeShown);
                            enabled = !isProtected;
                            break;
                        }
                    case "RemoveGrandTotal":
                        // Shown only on grand-total cells. The click handler then works out
                        // whether that cell is in the row or the column grand total.
                        SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.RemoveGrandTotal, pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.GrandTotal);
                        enabled = !isProtected;
                        break;
                    case "FieldSettings":
                        // Field settings apply to non-data fields. Value field settings below
                        // cover the data area, so the two never show together.
                        toolStripMenuItem.Visible = (!isDataField && !isGrandTotalCell && pivotField != null && orientation != GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField);
                        enabled = !isPivotLocked;
                        break;
                    case "ValueFieldSettings":
                        toolStripMenuItem.Visible = (isDataField || orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField);
                        // Disabled on the values header itself, which has no single value field to
                        // configure.
                        enabled = (!isPivotLocked && !isDataPivotFieldCell);
                        break;
                    case "ShowFieldList":
                        {
                            System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.PivotTableFieldsForm.FindOpenedForm();
                            // ShowFieldList and HideFieldList use opposite conditions on the same
                            // window, so exactly one of them is visible at a time.
                            toolStripMenuItem.Visible = (form == null || !form.Visible);
                            enabled = !isPivotLocked;
                            break;
                        }
                    case "HideFieldList":
                        {
                            System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.PivotTableFieldsForm.FindOpenedForm();
                            toolStripMenuItem.Visible = (form != null && form.Visible);
                            enabled = !isPivotLocked;
                            break;
                        }
                    case "Sort":
                        {
                            // Sort applies to row, column and data fields, and never to
                            // grand-total cells.
                            if (orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField || orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField || orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField)
                            {
                                show = true;
                            }
                            else
                            {
                                show = false;
                            }
                            show &= !(pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.GrandTotal);
                            SetItemVisible(toolStripMenuItem, PivotContextMenuStrip.MenuNames.Sort, show);
                            if (show)
                            {
                                // A value cell that falls in a subtotal row cannot be sorted, so
                                // the item is disabled there whatever the protection.
                                if (pivotCellType != GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value || !GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.BelongToSubtotal(pivotTable, activeCell.Row))
                                {
                                    // On a DataField cell, sorting is disabled when the table has
                                    // exactly one data field.
                                    enabled = !isProtected && (pivotCellType != GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataField || pivotTable.DataFields.Count != 1);
                                }
                                else
                                {
                                    enabled = false;
                                }
                            }
                            break;
                        }
                    default:
                        // Items with no special rule, such as Refresh or DeletePivotTable, are
                        // enabled unless the sheet is protected.
                        enabled = !isProtected;
                        break;
                }
                // Applied to every menu item after the switch, so each case only has to decide the
                // value.
                toolStripMenuItem.Enabled = enabled;
            }
        }
    }
    /// <summary>
    /// Handles a click on any wired entry. It reads the pivot context from the active cell and
    /// switches on the entry's Name. Some cases open a dialog directly. Others build a command, and
    /// any non-null command is executed through the undo manager at the end so the user can undo
    /// it. Cases that return early skip that step.
    /// </summary>
    private static void OnMenuItemClick(object sender, System.EventArgs args)
    {
        System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = sender as System.Windows.Forms.ToolStripMenuItem;
        FarPoint.Win.Spread.Controls.ContextMenuStripEx contextMenuStripEx = GetOwnerMenu(sender);
        FarPoint.Win.Spread.RalraNo spread = (FarPoint.Win.Spread.RalraNo)contextMenuStripEx.Tag;
        GrapeCity.Spreadsheet.IRange activeCell = spread.AsWorkbook().ActiveSheet.ActiveCell;
        GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable = activeCell.PivotTable;
        // A click outside a pivot table does nothing.
        if (spread == null || pivotTable == null)
        {
            return;
        }
        GrapeCity.Spreadsheet.PivotTables.IPivotField pivotField = activeCell.PivotField;
        GrapeCity.Spreadsheet.PivotTables.IPivotItem pivotItem = activeCell.PivotItem;
        GrapeCity.Spreadsheet.IWorkbook workbook = spread.Workbook;
        GrapeCity.Spreadsheet.IWorksheet activeSheet = workbook.ActiveSheet;
        GrapeCity.Spreadsheet.IRange selection = activeSheet.Selection;
        if (toolStripMenuItem != null)
        {
            // Stays null for cases that only show a dialog or message, so nothing is pushed to the
            // undo stack for them.
            GrapeCity.Spreadsheet.Commands.Command command = null;
            string name = toolStripMenuItem.Name;
            switch (name)
            {
                case "Copy":
                    FarPoint.Win.Spread.SpreadContextMenuStrip.CopySelection(spread);
                    break;
                case "FormatCells":
                    {
                        FarPoint.Win.Spread.FormatCells.FormatCellsTab lastFormatCellsTab = spread.LastFormatCellsTab;
                        // Opens the general format dialog on the current selection, starting on
                        // the tab used last time.
                        FarPoint.Win.Spread.FormatCells formatCells = new FarPoint.Win.Spread.FormatCells(selection, lastFormatCellsTab);
                        formatCells.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        if (formatCells.ShowDialog(spread.TopLevelControl) == System.Windows.Forms.DialogResult.OK)
                        {
                            // Only remembers the tab when the dialog is accepted with OK.
                            spread.LastFormatCellsTab = formatCells.SelectedTab;
                        }
                        break;
                    }
                case "FormatNumber":
                    {
                        // Number format can only be edited for data fields. For any other cell the
                        // click does nothing.
                        if (pivotField == null || pivotField.Orientation != GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField)
                        {
                            return;
                        }
                        string nameOrFormatString = pivotField.NumberFormat;
                        GrapeCity.Spreadsheet.StyleFormat empty = GrapeCity.Spreadsheet.StyleFormat.Empty;
                        // A non-negative id means the field's format string matches a built-in
                        // format, which is used directly. Otherwise the string is wrapped as a
                        // custom NumberFormat.
                        int builtInId = GrapeCity.Spreadsheet.BuiltInNumberFormats.GetBuiltInId(nameOrFormatString);
                        if (builtInId >= 0)
                        {
                            empty.NumberFormat = GrapeCity.Spreadsheet.BuiltInNumberFormats.GetBuiltInNumberFormat(builtInId, null);
                        }
                        else
                        {
                            empty.NumberFormat = new GrapeCity.Spreadsheet.NumberFormat(nameOrFormatString);
                        }
                        FarPoint.Win.Spread.FormatCells formatCells = FarPoint.Win.Spread.FormatCells.NumberFormat(empty, spread.ActiveSheet.Worksheet, activeCell.Value);
                        formatCells.ShowNormalFont = false;
                        formatCells.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        if (formatCells.ShowDialog(spread.TopLevelControl) == System.Windows.Forms.DialogResult.OK)
                        {
                            // Rebuilds the field settings with the field's current function and
                            // calculation unchanged and only the number format taken from the
                            // dialog.
                            command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.CreateFieldSettings(pivotTable, pivotField, null, pivotField.Function, pivotField.Calculation, formatCells.StyleFormat.NumberFormat, null, null);
                        }
                        break;
                    }
                case "Refresh":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.RefreshPivotTable(pivotTable);
                    break;
                case "DeletePivotTable":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.DeletePivotTable(pivotTable);
                    break;
                case "SortASC":
                case "SortDES":
                    {
                        // One case serves both directions, and the Name decides ascending versus
                        // descending.
                        bool asc = toolStripMenuItem.Name == "SortASC";
                        GrapeCity.Spreadsheet.API.PivotTables.IPivotCell pivotCell = activeCell.PivotCell;
                        int fieldIndex;
                        int itemIndex;
                        GrapeCity.Spreadsheet.SortType sortType;
                        // May return null when no sort target can be found for the cell. The click
                        // then has no effect.
                        command = CreateSortFieldCommand(pivotTable, asc, pivotCell, out fieldIndex, out itemIndex, out sortType);
                        break;
                    }
                case "MoreSortOptions":
                    {
                        GrapeCity.Spreadsheet.API.PivotTables.IPivotCell pivotCell = activeCell.PivotCell;
                        GrapeCity.Spreadsheet.API.PivotTables.PivotCellType pivotCellType = pivotCell.PivotCellType;
                        // Value and values-header cells go to the pivot-cell sort dialog. Other
                        // cells use the field sort dialog further down.
                        if (pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value || pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataPivotField)
                        {
                            // With a single data field and grand totals on, the bottom-right cell
                            // of TableRange2 cannot be tied to one field. A warning is shown from
                            // the "CannotDetermineField" resource and no dialog opens.
                            if (pivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value && pivotTable.DataFields.Count == 1 && (pivotTable.RowGrand || pivotTable.ColumnGrand))
                            {
                                GrapeCity.Spreadsheet.IRange range = pivotCell.Range;
                                GrapeCity.Spreadsheet.IRange tableRange = pivotTable.TableRange2;
                                if (range.Row == tableRange.Row2 && range.Column == tableRange.Column2)
                                {
                                    System.Windows.Forms.MessageBox.Show(GetResourceManager().GetString("CannotDetermineField"), spread.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                    break;
                                }
                            }
                            PivotFieldContextMenu.ShowPivotCellDialog(spread, pivotTable, pivotCell);
                            break;
                        }
                        int fieldIndex;
                        int itemIndex;
                        GrapeCity.Spreadsheet.SortType sortType;
                        bool sortByValue;
                        // Sorts by rows when the table has any row fields and by columns
                        // otherwise. If no indexes are found the click does nothing.
                        if (!PivotTableHelper2.TryGetSortIndexes(pivotTable, pivotCell, (pivotTable.RowFields.Count > 0) ? GrapeCity.Spreadsheet.SortOrientation.Rows : GrapeCity.Spreadsheet.SortOrientation.Columns, out fieldIndex, out itemIndex, out sortType, out sortByValue))
                        {
                            break;
                        }
                        // A negative fieldIndex means the sort target is the values field, so the
                        // dialog gets DataPivotField.
                        PivotFieldContextMenu.ShowSortDialog(spread, pivotTable, (fieldIndex >= 0) ? pivotTable.PivotFields[fieldIndex] : pivotTable.DataPivotField, true);
                        break;
                    }
                case "Remove":
                    // Deletes the active field from its area by its current orientation and
                    // position.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.DeleteField(pivotTable, pivotField.Orientation, pivotField.Position);
                    break;
                case "RemoveValues":
                    // Removes the values field from wherever DataPivotField currently sits.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.DeleteField(pivotTable, pivotTable.DataPivotField.Orientation, pivotTable.DataPivotField.Position);
                    break;
                case "ClearFilter":
                    // Clears the filters of the active field, identified by its Index in the
                    // table.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ClearFilters(pivotTable, pivotField.Index, null);
                    break;
                case "KeepOnlySelectedItems":
                    // Passes true in the fourth slot and null for every other setting, so only
                    // that one field setting is updated.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.UpdatePivotField(pivotTable, pivotField, null, new bool?(true), null, null, null, null);
                    break;
                case "HideSelectedItems":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ClearFilters(pivotTable, pivotField.Index, null);
                    break;
                case "Top10":
                    // Top10, LabelFilters and ValueFilters each open a dialog. They build no
                    // command, so nothing is executed through the undo manager here.
                    PivotFieldContextMenu.ShowTop10Dialog(spread, pivotTable, pivotField, true);
                    break;
                case "LabelFilters":
                    {
                        bool isDateField = GetFieldDataType(pivotField) == GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType.Date;
                        GrapeCity.Spreadsheet.PivotTables.IPivotFilter pivotFilter;
                        GrapeCity.Spreadsheet.PivotTables.IPivotFilter pivotFilter2;
                        PivotTableHelper2.GetPivotFilters(pivotField, out pivotFilter, out pivotFilter2);
                        // Opens the label dialog on the existing first filter's type. With no
                        // filter it starts at SpecificDate for date fields and CaptionEquals
                        // otherwise.
                        GrapeCity.Spreadsheet.PivotTables.PivotFilterType filterType = (pivotFilter != null) ? pivotFilter.FilterType : (isDateField ? GrapeCity.Spreadsheet.PivotTables.PivotFilterType.SpecificDate : GrapeCity.Spreadsheet.PivotTables.PivotFilterType.CaptionEquals);
                        PivotFieldContextMenu.ShowFilterDialog(spread, pivotTable, pivotField, filterType, true);
                        break;
                    }
                case "ValueFilters":
                    {
                        GrapeCity.Spreadsheet.PivotTables.IPivotFilter pivotFilter2;
                        GrapeCity.Spreadsheet.PivotTables.IPivotFilter pivotFilter;
                        // Note the out arguments are swapped compared with LabelFilters: the
                        // second filter returned is the one checked here, and the dialog falls
                        // back to ValueEquals when it is absent.
                        PivotTableHelper2.GetPivotFilters(pivotField, out pivotFilter2, out pivotFilter);
                        GrapeCity.Spreadsheet.PivotTables.PivotFilterType filterType = (pivotFilter != null) ? pivotFilter.FilterType : GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ValueEquals;
                        PivotFieldContextMenu.ShowFilterTypeDialog(spread, pivotTable, pivotField, filterType, true);
                        break;
                    }
                case "Subtotal":
                    // Toggles subtotals. When the field has any, it passes the enum's default
                    // (zero) value. When it has none, it passes Automatic.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.UpdatePivotField(pivotTable, pivotField, null, null, new GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction?((pivotField.Subtotals != 0) ? default(GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction) : GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Automatic), null, null, null);
                    break;
                case "Expand":
                    // The two bool arguments select expand versus collapse, and this item only
                    // versus the entire field. Expand is (true, false), ExpandEntireField is
                    // (true, true), and so on.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ExpandCollapsePivotField(pivotTable, pivotField, pivotItem, true, false);
                    break;
                case "Collapse":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ExpandCollapsePivotField(pivotTable, pivotField, pivotItem, false, false);
                    break;
                case "ExpandEntireField":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ExpandCollapsePivotField(pivotTable, pivotField, pivotItem, true, true);
                    break;
                case "CollapseEntireField":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ExpandCollapsePivotField(pivotTable, pivotField, pivotItem, false, true);
                    break;
                case "ExpandTo":
                    // Drills the item's own field when there is an item, otherwise the active
                    // field, to the field whose name was stored in the entry's Tag when the drill
                    // list was built.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.DrillToPivotField(pivotTable, (pivotItem != null) ? pivotItem.Field : pivotField, pivotItem, toolStripMenuItem.Tag.ToString());
                    break;
                case "CollapseTo":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.DrillToPivotField(pivotTable, (pivotItem != null) ? pivotItem.Field : pivotField, pivotItem, toolStripMenuItem.Tag.ToString());
                    break;
                case "Group":
                    // Group and Ungroup act on the current selection rather than on the active
                    // cell alone.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.Group(selection, null, null, null, null);
                    break;
                case "Ungroup":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.Ungroup(selection);
                    break;
                case "MoveValueToBeginning":
                    // Moves the selected item within its field. A true or false in this slot means
                    // beginning or end, while MoveValueUp and MoveValueDown use the next slot for
                    // up or down.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.MovePivotField(pivotTable, pivotField, pivotItem, null, new bool?(true), null, null, null);
                    break;
                case "MoveValueUp":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.MovePivotField(pivotTable, pivotField, pivotItem, null, null, new bool?(true), null, null);
                    break;
                case "MoveValueDown":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.MovePivotField(pivotTable, pivotField, pivotItem, null, null, new bool?(false), null, null);
                    break;
                case "MoveValueEnd":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.MovePivotField(pivotTable, pivotField, pivotItem, null, new bool?(false), null, null, null);
                    break;
                case "MoveFieldToBeginning":
                    // Moves the field to index 0 of its area. Up and Left subtract one from the
                    // position, and Down and Right add one. UpdateMoveMenuItems disables these
                    // entries when the target index would fall outside the area.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ChangeField(pivotTable, pivotField.Position, pivotField.Orientation, 0);
                    break;
                case "MoveFieldUp":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ChangeField(pivotTable, pivotField.Position, pivotField.Orientation, pivotField.Position - 1);
                    break;
                case "MoveFieldDown":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ChangeField(pivotTable, pivotField.Position, pivotField.Orientation, pivotField.Position + 1);
                    break;
                case "MoveFieldLeft":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ChangeField(pivotTable, pivotField.Position, pivotField.Orientation, pivotField.Position - 1);
                    break;
                case "MoveFieldRight":
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ChangeField(pivotTable, pivotField.Position, pivotField.Orientation, pivotField.Position + 1);
                    break;
                case "MoveFieldEnd":
                    {
                        int fieldCount;
                        // Finds the area size the same way UpdateMoveMenuItems does, so End
                        // targets index count − 1. For example, 4 column fields give index 3.
                        switch (pivotField.Orientation)
                        {
                            case GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField:
                                fieldCount = pivotTable.ColumnFields.Count;
                                break;
                            case GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.PageField:
                                fieldCount = pivotTable.PageFields.Count;
                                break;
                            default:
                                fieldCount = pivotTable.RowFields.Count;
                                break;
                        }
                        command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ChangeField(pivotTable, pivotField.Position, pivotField.Orientation, fieldCount - 1);
                        break;
                    }
                case "MoveFiledToColumns":
                    // Appends the field after the existing column fields. The index equals the
                    // current count, so it lands last.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.MoveField(pivotTable, pivotField.Position, pivotField.Orientation, GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.ColumnField, pivotTable.ColumnFields.Count);
                    break;
                case "MoveFiledToRows":
                    // Same for rows: the field goes at index RowFields.Count, the end of the row
                    // area.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.MoveField(pivotTable, pivotField.Position, pivotField.Orientation, GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField, pivotTable.RowFields.Count);
                    break;
                case "SummarizeByCount":
                case "SummarizeBySum":
                case "SummarizeByMax":
                case "SummarizeByMin":
                case "SummarizeByAverage":
                case "SummarizeByProduct":
                    {
                        // These entries carry a ConsolidationFunction tag, not a MenuNames value.
                        // See CreateSummarizeByMenu.
                        GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction function = (GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction)toolStripMenuItem.Tag;
                        // When the table rejects the function, a warning is shown and the handler
                        // returns without building a command.
                        if (!GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.CanChangeFieldFunction(pivotTable, function))
                        {
                            string message = new System.Resources.ResourceManager(typeof(ConsolidateResources)).GetString("InvalidConsolidateFuncMessage");
                            System.Windows.Forms.MessageBox.Show(message, spread.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            return;
                        }
                        // Changes only the function. The null calculation argument leaves the
                        // field's calculation as it is.
                        command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.UpdateDataFieldSettings(pivotTable, pivotField, new GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction?(function), null);
                        break;
                    }
                case "SummarizeByMoreOptions":
                    {
                        // The true argument is the only difference from the ShowValueAsMoreOptions
                        // case below, which passes false to the same settings dialog.
                        System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.PivotValueFieldSettings(spread, pivotField, true);
                        form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        form.ShowDialog(spread.TopLevelControl);
                        break;
                    }
                case "PercentOfRow":
                case "PercentOfColumn":
                case "PercentOfParentColumn":
                case "Index":
                case "NoCalculation":
                case "PercentOfTotal":
                case "PercentOfParentRow":
                    // These calculations need no base field, so the tagged value is applied
                    // directly as an undoable command.
                    command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.UpdateDataFieldSettings(pivotTable, pivotField, null, new GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation?((GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation)toolStripMenuItem.Tag));
                    break;
                case "RunningTotal":
                case "PercentOfParent":
                case "PercentDifferenceFrom":
                case "PercentRunningTotal":
                case "RankAscending":
                case "DifferenceFrom":
                case "RankDescending":
                case "PercentOf":
                    {
                        // These calculations need a base field or item, so a form is opened
                        // instead. The calculation is recovered by parsing the entry's Name back
                        // into the enum.
                        System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreatePivotItemCalculationForm(spread, pivotField, pivotItem, (GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation)System.Enum.Parse(typeof(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation), toolStripMenuItem.Name));
                        form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        form.ShowDialog(spread.TopLevelControl);
                        break;
                    }
                case "ShowValueAsMoreOptions":
                    {
                        System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.PivotValueFieldSettings(spread, pivotField, false);
                        form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        form.ShowDialog(spread.TopLevelControl);
                        break;
                    }
                case "RemoveGrandTotal":
                    {
                        // Builds an options command that turns off exactly one grand total. It
                        // decides which one from where the active cell sits in TableRange2.
                        GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableOptionsCommand pivotTableOptionsCommand = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.Options(pivotTable);
                        bool removeColumnGrand = false;
                        int count = pivotTable.RowFields.Count;
                        GrapeCity.Spreadsheet.IRange tableRange2 = pivotTable.TableRange2;
                        int row = activeCell.Row;
                        // The column grand total can only be the target when it is on and the
                        // table has row fields. In every other case the row grand total is turned
                        // off.
                        if (pivotTable.ColumnGrand && count != 0)
                        {
                            GrapeCity.Spreadsheet.PivotTables.IPivotField dataPivotField = pivotTable.DataPivotField;
                            if (dataPivotField != null && dataPivotField.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.RowField)
                            {
                                // With the values field in rows, the column grand total takes the
                                // last DataFields.Count rows of the table. For example, Row2 = 20
                                // and 3 data fields give rows 18–20. This applies only when there
                                // is more than one row field.
                                removeColumnGrand = (count != 1 && row >= tableRange2.Row2 - pivotTable.DataFields.Count + 1 && row <= tableRange2.Row2);
                            }
                            else
                            {
                                // Otherwise the column grand total is the single last row of
                                // TableRange2.
                                removeColumnGrand = (row == tableRange2.Row2);
                            }
                        }
                        if (removeColumnGrand)
                        {
                            pivotTableOptionsCommand.ColGrand = new bool?(false);
                        }
                        else
                        {
                            pivotTableOptionsCommand.RowGrand = new bool?(false);
                        }
                        command = pivotTableOptionsCommand;
                        break;
                    }
                case "FieldSettings":
                    {
                        System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.PivotFieldSettings(spread, pivotField);
                        form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        form.ShowDialog(spread.TopLevelControl);
                        break;
                    }
                case "ValueFieldSettings":
                    {
                        // The dialog is opened only for data fields. For any other orientation the
                        // click does nothing.
                        if (pivotField.Orientation != GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.DataField)
                        {
                            break;
                        }
                        System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.PivotValueFieldSettings(spread, pivotField, true);
                        form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        form.ShowDialog(spread.TopLevelControl);
                        break;
                    }
                case "PivotTableOptions":
                    {
                        System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.PivotTableOptions(spread, pivotTable);
                        form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        form.ShowDialog(spread.TopLevelControl);
                        break;
                    }
                case "ShowFieldList":
                    {
                        System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.PivotTableFieldsForm.FindOpenedForm();
                        // Reuses an already-open field list if there is one, otherwise creates it.
                        // Show opens it without blocking the grid, unlike the settings dialogs.
                        if (form == null)
                        {
                            form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.PivotTableFields(spread, pivotTable);
                        }
                        form.Show();
                        break;
                    }
                case "HideFieldList":
                    {
                        System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.PivotTableFieldsForm.FindOpenedForm();
                        if (form != null)
                        {
                            form.Hide();
                        }
                        break;
                    }
            }
            // Runs the command through the undo manager, so every command-based action above can
            // be undone.
            if (command != null)
            {
                spread.UndoManager.Execute(command);
            }
        }
    }
    /// <summary>
    /// Finds which field and item to sort for the given pivot cell and wraps the result in a
    /// SortField command with the chosen direction. Returns null when no indexes are found. The out
    /// values are always assigned by TryGetSortIndexes, so callers can read them either way.
    /// </summary>
    internal static GrapeCity.Spreadsheet.Commands.Command CreateSortFieldCommand(GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable, bool ascending, GrapeCity.Spreadsheet.API.PivotTables.IPivotCell pivotCell, out int fieldIndex, out int itemIndex, out GrapeCity.Spreadsheet.SortType sortType)
    {
        bool sortByValue;
        if (PivotTableHelper2.TryGetSortIndexes(pivotTable, pivotCell, (pivotTable.RowFields.Count > 0) ? GrapeCity.Spreadsheet.SortOrientation.Rows : GrapeCity.Spreadsheet.SortOrientation.Columns, out fieldIndex, out itemIndex, out sortType, out sortByValue))
        {
            return GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.SortField(pivotTable, fieldIndex, ascending ? GrapeCity.Spreadsheet.PivotTables.FieldSortType.Ascending : GrapeCity.Spreadsheet.PivotTables.FieldSortType.Descending, itemIndex, sortType);
        }
        return null;
    }
    /// <summary>
    /// Shows or hides a top-level item together with the separator named after the same menu name,
    /// if the owning strip has one. This keeps empty sections from leaving stray separator lines.
    /// </summary>
    private static void SetItemVisible(System.Windows.Forms.ToolStripMenuItem menuItem, PivotContextMenuStrip.MenuNames menuName, bool visible = true)
    {
        menuItem.Visible = visible;
        FarPoint.Win.Spread.Controls.ContextMenuStripEx contextMenuStripEx = menuItem.Owner as FarPoint.Win.Spread.Controls.ContextMenuStripEx;
        if (contextMenuStripEx != null)
        {
            // The string indexer returns null when no item has that name, so menu names without a
            // separator only change the item itself.
            System.Windows.Forms.ToolStripSeparator toolStripSeparator = contextMenuStripEx.Items[GetSeparatorName(menuName)] as System.Windows.Forms.ToolStripSeparator;
            if (toolStripSeparator != null)
            {
                toolStripSeparator.Visible = visible;
            }
        }
    }
    /// <summary>
    /// Produces keys such as "Separator_Sort" from MenuNames.Sort. The Create methods use it when
    /// naming separators, and the update code uses it when looking them up.
    /// </summary>
    private static string GetSeparatorName(PivotContextMenuStrip.MenuNames menuName)
    {
        return "Separator_" + menuName.ToString();
    }
    /// <summary>
    /// Names for menus and menu items. Most entries' Name and resource key are the ToString of
    /// these values, so renaming a value changes the string the click handler and UpdateMenuState
    /// match on and the resource looked up.
    /// </summary>
    internal enum MenuNames
    {
        MainMenuPivotTable,
        MainMenuPivotField,
        Copy,
        FormatCells,
        FormatNumber,
        Refresh,
        DeletePivotTable,
        Sort,
        SortASC,
        SortDES,
        MoreSortOptions,
        Filter,
        ClearFilter,
        KeepOnlySelectedItems,
        HideSelectedItems,
        Top10,
        LabelFilters,
        ValueFilters,
        DateFilters,
        Subtotal,
        ExpandCollapse,
        Expand,
        Collapse,
        ExpandEntireField,
        CollapseEntireField,
        CollapseTo,
        ExpandTo,
        Group,
        Ungroup,
        Move,
        MoveValueToBeginning,
        MoveValueUp,
        MoveValueDown,
        MoveValueEnd,
        MoveFieldToBeginning,
        MoveFieldUp,
        MoveFieldDown,
        MoveFieldLeft,
        MoveFieldRight,
        MoveFieldEnd,
        MoveFiledToColumns,
        MoveFiledToRows,
        Remove,
        RemoveValues,
        RemoveGrandTotal,
        SummarizeBy,
        ShowValuesAs,
        SummarizeBySum,
        SummarizeByCount,
        SummarizeByAverage,
        SummarizeByMax,
        SummarizeByMin,
        SummarizeByProduct,
        SummarizeByMoreOptions,
        ShowValueAsMoreOptions,
        ShowDetails,
        FieldSettings,
        ValueFieldSettings,
        PivotTableOptions,
        ShowFieldList,
        HideFieldList
    }

    /// <summary>
    /// Holds the one click delegate and the one drop-down delegate. Every subscription and
    /// unsubscription in this class reuses them once created.
    /// </summary>
    private static class CachedHandlers
    {
        public static System.EventHandler ClickHandler;
        public static System.EventHandler DropDownOpeningHandler;
    }
}
