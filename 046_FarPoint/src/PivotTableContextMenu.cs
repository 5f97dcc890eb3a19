/*
 * Builds and drives two pivot table context menus: one for the table as a whole and one for a
 * clicked pivot field or cell. The builders fill each strip with TallMenuItem entries whose Name
 * is the dispatch key and whose Tag holds a MenuNames, ConsolidationFunction,
 * PivotFieldCalculation or field name. Separators are named after the item that follows them so
 * they can be shown or hidden together with it. Before the strip shows, UpdateMenuState reads the
 * RalraNo from the strip's Tag and sets top-level visibility and enabled state from the active
 * cell and sheet protection; each submenu refreshes its own children in OnDropDownOpening.
 * OnMenuItemClick then opens a dialog or builds a Command and runs it through the spread's
 * UndoManager.
 */
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

/// <summary>
/// Specifies the context menu on pivot table.
/// </summary>
internal class PivotTableContextMenu : ContextMenuStripEx
{
    // Prefix for identifying separators
    private const string SEPARATOR_PREFS = "Separator_";
    #region MenuNames

    /// <summary>
    /// Each member's ToString is used as an item Name, as a resource-string key and, with the
    /// "PivotTable." prefix, as an image key, and nameof(member) is matched in the switch
    /// statements below. Renaming a member therefore changes the label lookup, the icon lookup and
    /// the click dispatch at once.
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
        HideFieldList,
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Returns new instance of pivot table context menu strip.
    /// </summary>
    /// <param name="spread"></param>
    /// <returns></returns>
    public static PivotTableContextMenu CreateMainMenuPivotTable(RalraNo spread)
    {
        // This is the same base name that CreateResourceManager uses, so labels set here and
        // labels set later when the menu refreshes come from one resource set.
        var res = new ResourceManager("FarPoint.Win.Spread.PivotTableContextMenu", typeof(PivotTableContextMenu).Assembly);
        var imgLoader = CreateImageLoader();
        PivotTableContextMenu obj = new PivotTableContextMenu();

        // With a null spread the strip keeps its default renderer and RightToLeft. The caller must
        // still put the RalraNo in Tag before the menu is used, because the handlers read it from
        // there.
        if (spread != null)
        {
            obj.Renderer = spread.ActiveSkin.ContextMenuRenderer;
            obj.RightToLeft = spread.RightToLeft;
        }

        // This strip name only identifies the menu. Dispatch relies on item names, not on this
        // value.
        obj.Name = "MainMenuPivotTable";
        var itemList = obj.Items;

        // Add
        int size = (int)Math.Round(16f * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
        // size is 16 pixels scaled by the DPI factor and rounded away from zero, so a factor of
        // 1.25 gives 20 and 1.5 gives 24. isField is left false here, so FormatNumber is not added
        // to the table-level menu.
        AddCommonItems(ref itemList, res, imgLoader, size);
        // The name is built as the prefix plus PivotTableOptions, so SetMenuVisible(menu,
        // PivotTableOptions, …) hides this separator whenever the options item is hidden.
        itemList.Add(new ToolStripSeparator { Name = SEPARATOR_PREFS + MenuNames.PivotTableOptions.ToString() });
        AddOptionItems(ref itemList, res, imgLoader, size);

        // Attach event handler
        foreach (ToolStripItem m in itemList)
        {
            // None of the items in this strip has a dropdown, so hooking the top-level menu items
            // is enough. Separators are not ToolStripMenuItem and are skipped.
            if (m is ToolStripMenuItem)
            {
                m.Click += OnMenuItemClick;
            }
        }

        return obj;
    }

    /// <summary>
    /// Returns new instance of pivot field context menu strip.
    /// </summary>
    /// <param name="spread"></param>
    /// <returns></returns>
    public static PivotTableContextMenu CreateMainMenuPivotField(RalraNo spread)
    {
        var res = new ResourceManager("FarPoint.Win.Spread.PivotTableContextMenu", typeof(PivotTableContextMenu).Assembly);
        var imgLoader = CreateImageLoader();
        PivotTableContextMenu obj = new PivotTableContextMenu();

        if (spread != null)
        {
            obj.Renderer = spread.ActiveSkin.ContextMenuRenderer;
            obj.RightToLeft = spread.RightToLeft;
        }

        obj.Name = "MainMenuPivotField";
        var itemList = obj.Items;

        // Add
        int size = (int)Math.Round(16f * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
        // Passing true adds FormatNumber between FormatCells and the Refresh separator.
        // UpdateMenuState later shows it only for data fields or value cells.
        AddCommonItems(ref itemList, res, imgLoader, size, true);

        // Each named separator sits directly before the item it is named after. SetMenuVisible
        // finds it through GetSeparatorName, so the line disappears together with the group's
        // first item.
        itemList.Add(new ToolStripSeparator { Name = SEPARATOR_PREFS + MenuNames.Sort.ToString() });
        itemList.Add(CreateSortMenu(res, imgLoader, size));
        itemList.Add(CreateFilterMenu(res, imgLoader, size));

        itemList.Add(new ToolStripSeparator { Name = SEPARATOR_PREFS + MenuNames.Subtotal.ToString() });
        // The resource text is a format string. An empty argument fills it for now, and
        // UpdateMenuState reformats it with the field caption each time the menu is prepared.
        itemList.Add(new TallMenuItem(null, null, null, null)
        {
            Text = string.Format(res.GetString("Subtotal"), ""), Name = "Subtotal",
            Tag = MenuNames.Subtotal
        });

        itemList.Add(new ToolStripSeparator { Name = SEPARATOR_PREFS + MenuNames.ExpandCollapse.ToString() });
        itemList.Add(CreateExpandCollapseMenu(res, imgLoader, size));

        itemList.Add(new ToolStripSeparator { Name = SEPARATOR_PREFS + MenuNames.Group.ToString() });
        itemList.Add(new TallMenuItem(null, null, null, null)
        {
            Text = res.GetString("Group"), Image = imgLoader.GetImage("PivotTable.Group", size), Name = "Group",
            Tag = MenuNames.Group
        });
        itemList.Add(new TallMenuItem(null, null, null, null)
        {
            Text = res.GetString("Ungroup"), Image = imgLoader.GetImage("PivotTable.Ungroup", size), Name = "Ungroup",
            Tag = MenuNames.Ungroup
        });

        // Both separators sit before Move and Remove. UpdateMenuState shows the Remove one through
        // SetMenuVisible, and shows the RemoveValues one only when Remove is hidden, so at most
        // one line appears above this group.
        itemList.Add(new ToolStripSeparator() { Name = SEPARATOR_PREFS + MenuNames.Remove.ToString() });
        itemList.Add(new ToolStripSeparator() { Name = SEPARATOR_PREFS + MenuNames.RemoveValues.ToString() });
        // The Move submenu is created with empty texts. UpdateMoveMenu fills the label of each
        // child every time the submenu opens.
        itemList.Add(CreateMoveMenu(res, imgLoader, size));
        itemList.Add(new TallMenuItem(null, null, null, null)
        {
            Text = string.Format(res.GetString("Remove"), ""), Image = imgLoader.GetImage("PivotTable.Remove", size),
            Name = "Remove", Tag = MenuNames.Remove
        });
        itemList.Add(new TallMenuItem(null, null, null, null)
        {
            Text = res.GetString("RemoveValues"), Name = "RemoveValues", Tag = MenuNames.RemoveValues
        });

        itemList.Add(new ToolStripSeparator { Name = SEPARATOR_PREFS + MenuNames.RemoveGrandTotal.ToString() });
        itemList.Add(new TallMenuItem(null, null, null, null)
        {
            Text = res.GetString("RemoveGrandTotal"), Name = "RemoveGrandTotal",
            Tag = MenuNames.RemoveGrandTotal
        });

        itemList.Add(new ToolStripSeparator { Name = SEPARATOR_PREFS + MenuNames.SummarizeBy.ToString() });
        // The SummarizeBy and ShowValuesAs submenus take no images, so only the resource manager
        // is passed.
        itemList.Add(CreateSummarizeByMenu(res));
        itemList.Add(CreateShowValuesAsMenu(res));

        itemList.Add(new ToolStripSeparator { Name = SEPARATOR_PREFS + MenuNames.FieldSettings.ToString() });
        itemList.Add(new TallMenuItem(null, null, null, null)
        {
            Text = res.GetString("FieldSettings"), Image = imgLoader.GetImage("PivotTable.FieldSettings", size),
            Name = "FieldSettings", Tag = MenuNames.FieldSettings
        });
        itemList.Add(new TallMenuItem(null, null, null, null)
        {
            Text = res.GetString("ValueFieldSettings"), Image = imgLoader.GetImage("PivotTable.ValueFieldSettings", size),
            Name = "ValueFieldSettings", Tag = MenuNames.ValueFieldSettings
        });

        // The FieldSettings separator added above also precedes the options entry, so no extra
        // separator is inserted here.
        AddOptionItems(ref itemList, res, imgLoader, size);

        // Attach event handler
        foreach (ToolStripItem m in itemList)
        {
            if (m is ToolStripMenuItem)
            {
                // For a top-level item that has a dropdown, the handler goes on its children and
                // not on the parent. Top-level items without children are hooked directly. Drill
                // items added later in OnDropDownOpening hook themselves.
                if (((ToolStripMenuItem)m).HasDropDownItems)
                {
                    // The "MoreOptions" entries of SummarizeBy and ShowValuesAs are
                    // ToolStripMenuItem too, so they get the handler even though they carry no
                    // Tag.
                    foreach (var p in ((ToolStripMenuItem)m).DropDownItems)
                    {
                        if (p is ToolStripMenuItem)
                        {
                            ((ToolStripMenuItem)p).Click += OnMenuItemClick;
                        }
                    }
                }
                else
                {
                    m.Click += OnMenuItemClick;
                }
            }
        }

        return obj;
    }

    /// <summary>
    /// Adds Copy, FormatCells, the optional FormatNumber, then a separator and Refresh, then a
    /// separator and DeletePivotTable. The separators here are unnamed, so SetMenuVisible never
    /// toggles them. For a field menu the result is Copy, FormatCells, FormatNumber, line, Refresh,
    /// line, DeletePivotTable.
    /// </summary>
    private static void AddCommonItems(ref ToolStripItemCollection toolStripItems, ResourceManager res, ImageLoader imgLoader, int imgSize, bool isField = false, string imgPrefs = "PivotTable.")
    {
        // Add
        MenuNames[] array = new MenuNames[]
        {
            MenuNames.Copy, MenuNames.FormatCells, MenuNames.FormatNumber,
            MenuNames.Refresh, MenuNames.DeletePivotTable
        };

        foreach (MenuNames item in array)
        {
            // The separator is added before the item in the same pass. This places the lines above
            // Refresh and above DeletePivotTable, and never above Copy.
            if (item == MenuNames.Refresh || item == MenuNames.DeletePivotTable)
            {
                toolStripItems.Add(new ToolStripSeparator());
            }

            string name;
            // When isField is false, FormatNumber adds nothing, not even a placeholder item.
            if (item == MenuNames.FormatNumber)
            {
                if (isField)
                {
                    toolStripItems.Add(new TallMenuItem(null, null, null, null)
                    {
                        Text = res.GetString(name = item.ToString()), Name = name, Tag = item
                    });
                }
            }
            else
            {
                // DeletePivotTable gets no image. Every other entry asks the loader for the prefix
                // plus its name, for example "PivotTable.Copy".
                toolStripItems.Add(new TallMenuItem(null, null, null, null)
                {
                    Text = res.GetString(name = item.ToString()), Image =
                        (item == MenuNames.DeletePivotTable ? null : imgLoader.GetImage(imgPrefs + name, imgSize)),
                    Name = name, Tag = item
                });
            }
        }
    }

    /// <summary>
    /// The array lists only PivotTableOptions, which takes the image-less branch. Any further entry
    /// put into the array would be added with an image keyed by the prefix plus its name.
    /// </summary>
    private static void AddOptionItems(ref ToolStripItemCollection toolStripItems, ResourceManager res, ImageLoader imgLoader, int imgSize, string imgPrefs = "PivotTable.")
    {
        // Add
        MenuNames[] array = new MenuNames[] { MenuNames.PivotTableOptions };

        foreach (MenuNames item in array)
        {
            string name;
            if (item == MenuNames.PivotTableOptions)
            {
                toolStripItems.Add(new TallMenuItem(null, null, null, null)
                {
                    Text = res.GetString(name = item.ToString()), Name = name, Tag = item
                });
            }
            else
            {
                toolStripItems.Add(new TallMenuItem(null, null, null, null)
                {
                    Text = res.GetString(name = item.ToString()), Image = imgLoader.GetImage(imgPrefs + name, imgSize),
                    Name = name, Tag = item
                });
            }
        }
    }

    private static ToolStripMenuItem CreateSortMenu(ResourceManager res, ImageLoader imgLoader, int imgSize = 16, string imgPrefs = "PivotTable.")
    {
        // The parent's name "Sort" is the key that OnDropDownOpening and UpdateMenuState switch
        // on. It has no Tag, and the click handler is not attached to it.
        var menuSort = new TallMenuItem(res.GetString("Sort"), null, null, "Sort");
        // Labels and enabled states depend on the active cell's field type, so they are recomputed
        // every time the submenu opens, not when it is built.
        menuSort.DropDownOpening += OnDropDownOpening;

        MenuNames[] array = new MenuNames[] { MenuNames.SortASC, MenuNames.SortDES, MenuNames.MoreSortOptions };

        foreach (MenuNames item in array)
        {
            // The order inside the submenu becomes SortASC, SortDES, a line, then MoreSortOptions.
            if (item == MenuNames.MoreSortOptions)
            {
                menuSort.DropDownItems.Add(new ToolStripSeparator());
            }

            string name;
            menuSort.DropDownItems.Add(new TallMenuItem(null, null, null, null)
            {
                Text = res.GetString(name = item.ToString()), Image = imgLoader.GetImage(imgPrefs + name, imgSize),
                Name = name, Tag = item
            });
        }

        return menuSort;
    }

    private static ToolStripMenuItem CreateFilterMenu(ResourceManager res, ImageLoader imgLoader, int imgSize, string imgPrefs = "PivotTable.")
    {
        var menuFilter = new TallMenuItem(res.GetString("Filter"), null, null, "Filter");
        menuFilter.DropDownOpening += OnDropDownOpening;

        string name;
        // The ClearFilter text is a format string filled with an empty argument here.
        // UpdateFilterMenu rewrites it with the field caption on each open.
        menuFilter.DropDownItems.Add(new TallMenuItem(string.Format(res.GetString("ClearFilter"), ""), imgLoader.GetImage(imgPrefs + "ClearFilter", imgSize), null, "ClearFilter")
        {
            // Every menu item in this submenu carries a MenuNames Tag. UpdateFilterMenu relies on
            // that when it unboxes each Tag without a type check.
            Tag = MenuNames.ClearFilter
        });

        MenuNames[] array = new MenuNames[] { MenuNames.KeepOnlySelectedItems, MenuNames.HideSelectedItems, MenuNames.Top10, MenuNames.LabelFilters, MenuNames.ValueFilters };

        foreach (MenuNames item in array)
        {
            // The lines go before KeepOnlySelectedItems and before Top10. This gives three groups:
            // ClearFilter; Keep/Hide; and Top10 with Label and Value filters.
            if (item == MenuNames.KeepOnlySelectedItems || item == MenuNames.Top10)
            {
                menuFilter.DropDownItems.Add(new ToolStripSeparator());
            }

            // The LabelFilters item keeps Name and Tag LabelFilters even when UpdateFilterMenu
            // relabels it as date filters, so the click still reaches the LabelFilters case.
            menuFilter.DropDownItems.Add(new TallMenuItem(null, null, null, null)
            {
                Text = res.GetString(name = item.ToString()), Name = name, Tag = item
            });
        }

        return menuFilter;
    }

    private static ToolStripMenuItem CreateExpandCollapseMenu(ResourceManager res, ImageLoader imgLoader, int imgSize, string imgPrefs = "PivotTable.")
    {
        var menuExpandCollapse = new TallMenuItem(res.GetString("ExpandCollapse"), null, null, "ExpandCollapse");
        menuExpandCollapse.DropDownOpening += OnDropDownOpening;

        // These are the four fixed entries; a separator is added after the last one. That makes
        // five permanent children at indexes 0–4, which is why OnDropDownOpening only trims from
        // index 5 upward.
        MenuNames[] array = new MenuNames[] { MenuNames.Expand, MenuNames.Collapse, MenuNames.ExpandEntireField,  MenuNames.CollapseEntireField};

        foreach (MenuNames item in array)
        {
            string imgName = item.ToString();
            menuExpandCollapse.DropDownItems.Add(new TallMenuItem(null, null, null, null)
            {
                Text = res.GetString(imgName), Image = imgLoader.GetImage(imgPrefs + imgName, imgSize),
                Name = imgName, Tag = item
            });
            // The separator is added after CollapseEntireField, and the per-field
            // CollapseTo/ExpandTo items are appended after it on each open.
            if (item == MenuNames.CollapseEntireField)
                menuExpandCollapse.DropDownItems.Add(new ToolStripSeparator());
        }

        return menuExpandCollapse;
    }

    private static ToolStripMenuItem CreateMoveMenu(ResourceManager res, ImageLoader imgLoader, int imgSize, string imgPrefs = "PivotTable.")
    {
        var menuMove = new TallMenuItem(res.GetString("Move"), null, null, "Move");
        menuMove.DropDownOpening += OnDropDownOpening;

        MenuNames[] array = new MenuNames[]
        {
            MenuNames.MoveValueToBeginning,
            MenuNames.MoveValueUp,
            MenuNames.MoveValueDown,
            MenuNames.MoveValueEnd,
            MenuNames.MoveFieldToBeginning,
            MenuNames.MoveFieldUp,
            MenuNames.MoveFieldDown,
            MenuNames.MoveFieldLeft,
            MenuNames.MoveFieldRight,
            MenuNames.MoveFieldEnd,
            MenuNames.MoveFiledToColumns,
            MenuNames.MoveFiledToRows
        };

        foreach (MenuNames item in array)
        {
            var tmpItem = item;
            // A single line separates the in-axis moves from the two moves to another axis.
            // UpdateMoveMenu hides it for page fields.
            if (tmpItem == MenuNames.MoveFiledToColumns)
            {
                menuMove.DropDownItems.Add(new ToolStripSeparator());
            }

            // Texts start empty, and UpdateMoveMenu sets them from resource keys formatted with
            // the field's source name or the item caption. The Tag holds the MenuNames value that
            // UpdateMoveMenu unboxes.
            menuMove.DropDownItems.Add(new TallMenuItem(null, null, null, null)
            {
                Text = "", Name = tmpItem.ToString(), Tag = tmpItem
            });
        }

        return menuMove;
    }

    private static ToolStripMenuItem CreateSummarizeByMenu(ResourceManager res, string imgPrefs = "PivotTable.")
    {
        var menuSummarizeBy = new TallMenuItem(res.GetString("SummarizeBy"), null, null, "SummarizeBy");
        menuSummarizeBy.DropDownOpening += OnDropDownOpening;

        MenuNames[] array = new MenuNames[]
        {
            MenuNames.SummarizeBySum, MenuNames.SummarizeByCount, MenuNames.SummarizeByAverage,
            MenuNames.SummarizeByMax, MenuNames.SummarizeByMin, MenuNames.SummarizeByProduct
        };
        // This array runs parallel to the names array: index i pairs SummarizeBySum with Sum, and
        // so on. The two must stay the same length and in the same order, or an item will show one
        // label and apply another function.
        ConsolidationFunction[] functions = new ConsolidationFunction[]
        {
            ConsolidationFunction.Sum, ConsolidationFunction.Count, ConsolidationFunction.Average,
            ConsolidationFunction.Max, ConsolidationFunction.Min, ConsolidationFunction.Product
        };

        string name;
        for (int i = 0; i < array.Length; i++)
        {
            // Name keeps the MenuNames string for click dispatch, while Tag holds the
            // ConsolidationFunction. OnDropDownOpening uses the Tag to check the current function,
            // and OnMenuItemClick unboxes it to apply.
            menuSummarizeBy.DropDownItems.Add(new TallMenuItem(null, null, null, null)
            {
                Text = res.GetString(name = array[i].ToString()), Name = name, Tag = functions[i]
            });
        }

        menuSummarizeBy.DropDownItems.Add(new ToolStripSeparator());
        name = "SummarizeByMoreOptions";
        // This entry has no Tag, so the check-state loop in OnDropDownOpening skips it and it
        // never shows a check mark.
        menuSummarizeBy.DropDownItems.Add(new TallMenuItem(res.GetString(name), null, null, name));

        return menuSummarizeBy;
    }

    private static ToolStripMenuItem CreateShowValuesAsMenu(ResourceManager res, string imgPrefs = "PivotTable.")
    {
        var menuShowValuesAs = new TallMenuItem(res.GetString("ShowValuesAs"), null, null, "ShowValuesAs");
        menuShowValuesAs.DropDownOpening += OnDropDownOpening;

        // Name and Tag both come from the PivotFieldCalculation value. OnMenuItemClick matches
        // these names with nameof(PivotFieldCalculation…) in the same switch as the MenuNames
        // strings.
        PivotFieldCalculation[] array = new PivotFieldCalculation[]
        {
            PivotFieldCalculation.NoCalculation,
            PivotFieldCalculation.PercentOfTotal,
            PivotFieldCalculation.PercentOfColumn,
            PivotFieldCalculation.PercentOfRow,
            PivotFieldCalculation.PercentOf,
            PivotFieldCalculation.PercentOfParentRow,
            PivotFieldCalculation.PercentOfParentColumn,
            PivotFieldCalculation.PercentOfParent,
            PivotFieldCalculation.DifferenceFrom,
            PivotFieldCalculation.PercentDifferenceFrom,
            PivotFieldCalculation.RunningTotal,
            PivotFieldCalculation.PercentRunningTotal,
            PivotFieldCalculation.RankAscending,
            PivotFieldCalculation.RankDescending,
            PivotFieldCalculation.Index
        };

        string name;
        foreach (PivotFieldCalculation item in array)
        {
            // UpdateShowValuesAsMenu checks the entry whose Tag equals the field's calculation,
            // and disables the entries that need a base field when the table has no real row or
            // column axis.
            menuShowValuesAs.DropDownItems.Add(new TallMenuItem(null, null, null, null)
            {
                Text = res.GetString(name = item.ToString()), Name = name, Tag = item
            });
        }

        menuShowValuesAs.DropDownItems.Add(new ToolStripSeparator());
        name = "ShowValueAsMoreOptions";
        // With no Tag, this entry is never checked. Its name is not among the restricted cases in
        // UpdateShowValuesAsMenu, so it stays enabled.
        menuShowValuesAs.DropDownItems.Add(new TallMenuItem(res.GetString(name), null, null, name));

        return menuShowValuesAs;
    }

    internal static ResourceManager CreateResourceManager()
    {
        return new ResourceManager("FarPoint.Win.Spread.PivotTableContextMenu", typeof(PivotTableContextMenu).Assembly);
    }

    internal static ImageLoader CreateImageLoader()
    {
        // The loader is created against the RalraNo type; the builders draw every icon from this
        // one loader.
        return new ImageLoader(typeof(RalraNo));
    }

    #endregion

    #region Events

    /// <summary>
    /// Returns the top-level context strip for a top-level or a submenu item, whose Tag holds the
    /// RalraNo. Submenus nested deeper than one level are not handled.
    /// </summary>
    private static ContextMenuStripEx GetOwnerMenu(object sender)
    {
        var item = sender as ToolStripItem;
        var ownerItem = item.OwnerItem;
        // A top-level item, or a submenu parent raising DropDownOpening, has no OwnerItem and its
        // Owner is the strip. A submenu child's OwnerItem is the parent item, whose Owner is the
        // strip.
        if (ownerItem == null)
        {
            return item.Owner as ContextMenuStripEx;
        }
        else
        {
            return ownerItem.Owner as ContextMenuStripEx;
        }
    }
    
    /// <summary>
    /// Rebuilds the state of a submenu's children from the active cell every time it opens. The
    /// parent item's Name selects which update runs.
    /// </summary>
    private static void OnDropDownOpening(object sender, EventArgs e)
    {
        var menu = sender as ToolStripMenuItem;

        var owner = GetOwnerMenu(sender);
        // The strip's Tag must hold the RalraNo; the direct cast fails if Tag holds another type.
        var spread = (RalraNo)owner.Tag;

        var activeSheet = spread.AsWorkbook().ActiveSheet;
        var activeCell = activeSheet.ActiveCell;
        var pivotTable = activeCell.PivotTable;

        // When the active cell is not inside a pivot table, the submenu opens with whatever state
        // it had last.
        if (spread == null || pivotTable == null)
        {
            return;
        }

        var res = CreateResourceManager();
        var field = activeCell.PivotField;
        var item = activeCell.PivotItem;
        var cellType = activeCell.PivotCell.PivotCellType;
        var takt = menu.DropDownItems;
        var view = activeSheet.View;
        // This is true when the view has no selection ranges, or exactly one range covering one
        // cell. A two-cell range makes it false, which disables sorting, More Sort Options and
        // item moves.
        bool isSelectedOneCell = view.SelectionCount == 0 || view.SelectionCount == 1 && view.GetSelection(0).IsOneCell();

        switch (menu.Name)
        {
            case nameof(MenuNames.Move):
                UpdateMoveMenu(takt, res, cellType, field, item, isSelectedOneCell);
                break;

            case nameof(MenuNames.SummarizeBy):
                // A field whose function is Automatic shows Sum as checked. For example, a field
                // set to Automatic puts the check on SummarizeBySum and clears the other five.
                var func = field.Function == ConsolidationFunction.Automatic ? ConsolidationFunction.Sum : field.Function;
                foreach (var it in takt)
                {
                    var subit = it as ToolStripMenuItem;
                    if (subit != null)
                    {
                        var subTag = subit.Tag;
                        // The type test skips the separator and the MoreOptions entry, which have
                        // no ConsolidationFunction Tag.
                        if (subTag is ConsolidationFunction)
                        {
                            var subFunc = (ConsolidationFunction)subTag;
                            subit.CheckState = (subFunc == func) ? CheckState.Checked : CheckState.Unchecked;
                        }
                    }
                }
                break;

            case nameof(MenuNames.ShowValuesAs):
                UpdateShowValuesAsMenu(takt, field);
                break;

            case nameof(MenuNames.ExpandCollapse):
                // Drill items from a previous open are removed from the end down to index 5,
                // leaving the four fixed entries and their separator. For example, with three
                // earlier drill items Count is 8, and indexes 7, 6 and 5 are removed. Each handler
                // is detached before removal.
                int mo = takt.Count - 1;
                while (mo >= 5)
                {
                    takt[mo].Click -= OnMenuItemClick;
                    takt.RemoveAt(mo);
                    mo--;
                }

                // Only row and column fields get drill targets. For other orientations the submenu
                // shows just the fixed entries.
                if (field != null && (field.Orientation == PivotFieldOrientation.Row || field.Orientation == PivotFieldOrientation.Column))
                {
                    var fields = field.Orientation == PivotFieldOrientation.Row ? pivotTable.RowFields : pivotTable.ColumnFields;
                    var count = fields.Count;
                    var newRes = CreateResourceManager();
                    for(int i = 0; i < count; i++)
                    {
                        var fld = fields[i];
                        // Fields at or before the focused position give CollapseTo, and later ones
                        // give ExpandTo. With row fields A, B and C and the focus on B, this
                        // yields "CollapseTo A", "CollapseTo B" and "ExpandTo C".
                        var str = (fld.Position <= field.Position) ?
                            MenuNames.CollapseTo.ToString() :
                            MenuNames.ExpandTo.ToString();
                        // Name selects the CollapseTo/ExpandTo case on click, and Tag carries the
                        // target field name that DrillToPivotField receives.
                        var newItem = new TallMenuItem(null, null, null, null)
                        {
                            Text = string.Format(newRes.GetString(str), fld.Name), Name = str, Tag = fld.Name
                        };
                        // With only one field on the axis there is nowhere to drill, so every
                        // drill item is disabled. Any sheet protection disables them as well.
                        newItem.Enabled = (count != 1 && activeSheet.ProtectionMode == ProtectionMode.None);
                        newItem.Click += OnMenuItemClick;
                        takt.Add(newItem);
                    }
                }
                break;

            case nameof(MenuNames.Sort):
                UpdateSortMenu(takt, field, cellType, isSelectedOneCell);
                break;

            case nameof(MenuNames.Filter):
                UpdateFilterMenu(takt, field, cellType);
                break;
            default:
                break;
        }
    }

    private static PivotFieldDataType GetDataType(IPivotField field)
    {
        return GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.GetDataType(field);
    }
    
    /// <summary>
    /// Sets the filter children from the focused field and cell type. Top10 and ValueFilters are
    /// not listed and keep their built state. pivotField is dereferenced, so the submenu must only
    /// open for a cell that has a field.
    /// </summary>
    private static void UpdateFilterMenu(ToolStripItemCollection items, IPivotField pivotField, PivotCellType pivotCellType)
    {
        var dataType = GetDataType(pivotField);
        foreach (var item in items)
        {
            var menu = item as ToolStripMenuItem;
            if (menu != null)
            {
                MenuNames menuName = (MenuNames)menu.Tag;
                switch (menuName)
                {
                    case MenuNames.ClearFilter:
                        IPivotFilter f1, f2;
                        PivotSelectionHelper.GetPivotFilters(pivotField, out f1, out f2);
                        // Clear Filter is enabled when either filter slot is occupied or at least
                        // one item is hidden. A field with no filter and no hidden items gets a
                        // disabled entry.
                        menu.Enabled = (f1 != null || f2 != null || pivotField.HiddenItems.Count > 0);
                        menu.Text = string.Format(CreateResourceManager().GetString("ClearFilter"), pivotField.Caption);
                        break;

                    case MenuNames.KeepOnlySelectedItems:
                    case MenuNames.HideSelectedItems:
                        // Keep or hide applies to selected items, so it is disabled on subtotal,
                        // custom subtotal and field header cells, and enabled for any other cell
                        // type.
                        switch (pivotCellType)
                        {
                            case PivotCellType.Subtotal:
                            case PivotCellType.PivotField:
                            case PivotCellType.CustomSubtotal:
                                menu.Enabled = false;
                                break;
                            default:
                                menu.Enabled = true;
                                break;
                        }
                        break;

                    case MenuNames.LabelFilters:
                        bool isDateType = dataType == PivotFieldDataType.Date;
                        // Only the label changes for date fields. The Tag stays LabelFilters, so
                        // the click handler is the same for both labels.
                        menu.Text = isDateType ?
                            string.Format(CreateResourceManager().GetString("DateFilters")) :
                            string.Format(CreateResourceManager().GetString("LabelFilters"));
                        break;
                }
            }
        }
    }
    
    /// <summary>
    /// Both sort entries require a single-cell selection. The label is chosen by field type: a
    /// data-oriented field, a value cell or the data pivot field uses the numeric wording;
    /// otherwise the field's data type picks the numeric, date or text wording.
    /// </summary>
    private static void UpdateSortMenu(ToolStripItemCollection items, IPivotField pivotField, PivotCellType pivotCellType, bool isSelectedOneCell)
    {
        var dataType = GetDataType(pivotField);
        foreach (var item in items)
        {
            var menu = item as System.Windows.Forms.ToolStripMenuItem;
            // Separators are skipped here. Every menu item in the sort submenu carries a MenuNames
            // Tag, so the unboxing below holds.
            if (menu == null)
            {
                continue;
            }

            MenuNames menuName = (MenuNames)menu.Tag;
            switch (menuName)
            {
                case MenuNames.SortASC:
                    menu.Enabled = isSelectedOneCell;
                    if (pivotField.Orientation == PivotFieldOrientation.Data ||
                        pivotCellType == PivotCellType.Value ||
                        pivotCellType == PivotCellType.DataPivotField)
                    {
                        menu.Text = ResourceStrings3.GetString("ContextMenu.SortAscendingNumber");
                    }
                    else
                    {
                        switch (dataType)
                        {
                            case PivotFieldDataType.Number:
                                menu.Text = ResourceStrings3.GetString("ContextMenu.SortAscendingNumber");
                                break;

                            case PivotFieldDataType.Date:
                                menu.Text = ResourceStrings3.GetString("ContextMenu.SortAscendingDate");
                                break;

                            default:
                                menu.Text = ResourceStrings3.GetString("ContextMenu.SortAscendingText");
                                break;
                        }
                    }
                    break;

                case MenuNames.SortDES:
                    menu.Enabled = isSelectedOneCell;
                    if (pivotField.Orientation == PivotFieldOrientation.Data ||
                        pivotCellType == PivotCellType.Value ||
                        pivotCellType == PivotCellType.DataPivotField)
                    {
                        menu.Text = ResourceStrings3.GetString("ContextMenu.SortDescendingNumber");
                    }
                    else
                    {
                        switch (dataType)
                        {
                            case PivotFieldDataType.Number:
                                menu.Text = ResourceStrings3.GetString("ContextMenu.SortDescendingNumber");
                                break;

                            case PivotFieldDataType.Date:
                                menu.Text = ResourceStrings3.GetString("ContextMenu.SortDescendingDate");
                                break;

                            default:
                                menu.Text = ResourceStrings3.GetString("ContextMenu.SortDescendingText");
                                break;
                        }
                    }
                    break;
                case MenuNames.MoreSortOptions:
                    // On a DataField cell, More Sort Options needs a non-null field that is not
                    // data-oriented. Any other cell type needs only the single-cell selection.
                    menu.Enabled = isSelectedOneCell && (pivotCellType != PivotCellType.DataField || (pivotField != null && pivotField.Orientation != PivotFieldOrientation.Data));
                    break;
            }
        }
    }

    /// <summary>
    /// Checks the entry matching the field's current calculation and disables calculations that
    /// need a base field or item when the layout offers none.
    /// </summary>
    private static void UpdateShowValuesAsMenu(ToolStripItemCollection items, IPivotField data)
    {
        var pivot = data.PivotTable;
        int rowCount = pivot.RowFields.Count;
        int colCount = pivot.ColumnFields.Count;
        var dataPivotField = pivot.DataPivotField;
        // The condition is true when there are no row or column fields, or when the only row field
        // is matched by the data pivot field on rows, or the only column field by the data pivot
        // field on columns. For example, one row field, no column fields and the data pivot field
        // on rows give true.
        bool isRowOnly = (rowCount == 0 && colCount == 0) || (rowCount == 1 && colCount == 0 && dataPivotField != null && dataPivotField.Orientation == PivotFieldOrientation.Row) || (rowCount == 0 && colCount == 1 && dataPivotField != null && dataPivotField.Orientation == PivotFieldOrientation.Column);

        foreach(var item in items)
        {
            var menu = item as ToolStripMenuItem;
            if (menu != null)
            {
                PivotFieldCalculation func;
                var tag = menu.Tag;
                if (tag is PivotFieldCalculation)
                {
                    func = (PivotFieldCalculation)tag;
                    menu.CheckState = (data.Calculation == func) ? CheckState.Checked : CheckState.Unchecked;
                }
                // The eight cases listed are the calculations that open a base-field dialog on
                // click. They are disabled in that layout, and every other entry, including
                // MoreOptions, is enabled.
                switch (menu.Name)
                {
                    case nameof(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOf):
                    case nameof(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfParent):
                    case nameof(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.DifferenceFrom):
                    case nameof(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RankDescending):
                    case nameof(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentDifferenceFrom):
                    case nameof(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RunningTotal):
                    case nameof(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentRunningTotal):
                    case nameof(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RankAscending):
                        menu.Enabled = !isRowOnly;
                        break;
                    default:
                        menu.Enabled = true;
                        break;
                }
            }    
        }
    }

    /// <summary>
    /// Sets the visibility, enabled state and label of each Move child for the focused field and
    /// item. field is dereferenced at once, so the submenu must only open on a cell that has a
    /// field.
    /// </summary>
    private static void UpdateMoveMenu(ToolStripItemCollection items, ResourceManager res, PivotCellType cellType, IPivotField field, IPivotItem pivotItem, bool isSelectedOneCell)
    {
        var orientation = field.Orientation;
        var table = field.PivotTable;
        int focusFieldCount;
        bool isPageItem = orientation == PivotFieldOrientation.Page;
        bool isColItem = orientation == PivotFieldOrientation.Column;
        bool isRowItem = orientation == PivotFieldOrientation.Row;
        var position = field.Position;
        var pivotTableField = table.DataPivotField;
        // The focused field counts as the data pivot field when it has the same orientation and
        // position. In that case only whole-field moves apply, and the labels use the MoveValues…
        // resource keys.
        bool isDataField = pivotTableField != null &&
                              pivotTableField.Orientation == orientation && pivotTableField.Position == position;

        // focusFieldCount is the number of fields on the focused field's axis. Data and hidden
        // orientations fall through to the row count.
        if (orientation == PivotFieldOrientation.Column)
        {
            focusFieldCount = table.ColumnFields.Count;
        }
        else if (orientation == PivotFieldOrientation.Page)
        {
            focusFieldCount = table.PageFields.Count;
        }
        else
        {
            focusFieldCount = table.RowFields.Count;
        }

        // Item-level moves apply only to an item outside the page area that is not the data pivot
        // field.
        bool isItem = pivotItem != null && !isPageItem && !isDataField;
        // Page fields ordered over then down use Left/Right moves instead of Up/Down.
        bool isPageOrder = (isPageItem && table.PageFieldOrder == GrapeCity.Spreadsheet.Printing.Order.OverThenDown);
        bool isMoveableToBefore = false;
        bool isMoveableToAfter = false;
        // Subtotal cells and multi-cell selections leave both flags false, so the four item moves
        // stay visible but disabled.
        if (isItem && (cellType != PivotCellType.Subtotal && cellType != PivotCellType.CustomSubtotal) && isSelectedOneCell)
        {
            PivotTableHelper.IsMoveable(pivotItem, out isMoveableToBefore, out isMoveableToAfter);
        }

        foreach (ToolStripItem item in items)
        {
            var menu = item as ToolStripMenuItem;
            if (menu != null)
            {
                bool isVisible = true;
                MenuNames menuName = (MenuNames)menu.Tag;
                var itemTag = menuName.ToString();
                var itemText = field.SourceName;
                switch (menuName)
                {
                    case MenuNames.MoveValueToBeginning:
                    case MenuNames.MoveValueUp:
                        // isVisible is assigned together with Visible, so the label is rewritten
                        // only for shown entries. Item moves are labelled with the item caption
                        // instead of the field's source name.
                        isVisible = item.Visible = isItem;
                        if (isVisible)
                        {
                            menu.Enabled = isMoveableToBefore;
                            itemText = pivotItem.Caption;
                        }
                        break;

                    case MenuNames.MoveValueDown:
                    case MenuNames.MoveValueEnd:
                        isVisible = item.Visible = isItem;
                        if (isVisible)
                        {
                            menu.Enabled = isMoveableToAfter;
                            itemText = pivotItem.Caption;
                        }
                        break;
                        
                    case MenuNames.MoveFieldToBeginning:
                        // The focused field can move to the beginning unless it is already first.
                        // The data pivot field swaps to a resource key that takes no field name.
                        menu.Enabled = (position != 0);
                        if (isDataField)
                        {
                            itemTag = "MoveValuesToBeginning";
                        }
                        break;

                    case MenuNames.MoveFieldUp:
                        // Up/Down and Left/Right are mutually exclusive. Row fields, the data
                        // pivot field and over-then-down page fields show Left/Right, and the rest
                        // show Up/Down. The Up/Down labels reuse the MoveValueUp/MoveValueDown
                        // texts.
                        isVisible = item.Visible = (!isRowItem && !isDataField && !isPageOrder);
                        if (isVisible)
                        {
                            itemTag = MenuNames.MoveValueUp.ToString();
                            menu.Enabled = (position != 0);
                        }
                        break;

                    case MenuNames.MoveFieldDown:
                        isVisible = item.Visible = (!isRowItem && !isDataField && !isPageOrder);
                        if (isVisible)
                        {
                            itemTag = MenuNames.MoveValueDown.ToString();
                            // Position is zero-based, so with three fields on the axis, position 2
                            // disables Down, Right and End, and position 0 disables Up, Left and
                            // Beginning.
                            menu.Enabled = (position != focusFieldCount - 1);
                        }
                        break;

                    case MenuNames.MoveFieldLeft:
                        isVisible = item.Visible = (isRowItem || isDataField || isPageOrder);
                        if (isVisible)
                        {
                            menu.Enabled = (position != 0);
                            if (isDataField)
                            {
                                itemTag = "MoveValuesToLeft";
                            }
                        }
                        break;
                        
                    case MenuNames.MoveFieldRight:
                        isVisible = item.Visible = (isRowItem || isDataField || isPageOrder);
                        if (isVisible)
                        {
                            menu.Enabled = (position != focusFieldCount - 1);
                            if (isDataField)
                            {
                                itemTag = "MoveValuesToRight";
                            }
                        }
                        break;
                        
                    case MenuNames.MoveFieldEnd:
                        menu.Enabled = (position != focusFieldCount - 1);
                        if (isDataField)
                        {
                            itemTag = "MoveValuesToEnd";
                        }
                        break;
                    case MenuNames.MoveFiledToColumns:
                        // Only row fields offer a move to columns, and only column fields offer a
                        // move to rows.
                        isVisible = menu.Visible = isRowItem;
                        if (isVisible && isDataField)
                        {
                            itemTag = "MoveValuesColumns";
                        }
                        break;

                    case MenuNames.MoveFiledToRows:
                        isVisible = menu.Visible = isColItem;
                        if (isVisible && isDataField)
                        {
                            itemTag = "MoveValuesToRows";
                        }
                        break;
                }
                if (isVisible)
                {
                    // The data pivot field's texts are used unformatted. Other texts are format
                    // strings filled with the source name, or with the item caption for item
                    // moves.
                    menu.Text = isDataField ? 
                        res.GetString(itemTag) :
                        string.Format(res.GetString(itemTag), itemText);
                }
            }
            else if (item is ToolStripSeparator)
            {
                // On a page field the submenu's separator is hidden, leaving one group of field
                // moves.
                item.Visible = !isPageItem;
            }
        }
    }

    /// <summary>
    /// Sets visibility and enabled state of the top-level items for the active cell and sheet
    /// protection before the menu shows. Called with the strip whose Tag is the RalraNo.
    /// </summary>
    internal static void UpdateMenuState(ContextMenuStripEx cms)
    {
        // The direct uses of spread and worksheet come before the null check below, so Tag must
        // already hold a RalraNo whose active sheet is a Worksheet.
        var spread = cms.Tag as RalraNo;

        var worksheet = spread.AsWorkbook().ActiveSheet as Worksheet;
        var selection = worksheet.Selection;

        var activeCell = spread.AsWorkbook().ActiveSheet.ActiveCell;
        var table = activeCell.PivotTable;

        // When the active cell is not in a pivot table, every item keeps its state from the
        // previous showing.
        if (spread == null || table == null)
        {
            return;
        }

        // Two levels of permission are used: any protection mode disables ordinary edits, while
        // pivot actions stay available when the sheet is unlocked for pivot tables.
        bool isWorksheetProtected = (worksheet.ProtectionMode != ProtectionMode.None);
        bool isPivotTableAllowed = SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.PivotTables);

        var res = CreateResourceManager();
        var imgLoader = CreateImageLoader();

        var field = activeCell.PivotField;
        var item = activeCell.PivotItem;
        var cell = activeCell.PivotCell;
        bool itemSelected = (field != null || item != null);

        var items = cms.Items;
        bool isVisible = false;
        var fieldOrientation = field != null ? field.Orientation : PivotFieldOrientation.Hidden;
        PivotCellType cellType = cell.PivotCellType;
        bool isDataItem = (cellType == PivotCellType.DataPivotField);
        bool isSubtotal = (cellType == PivotCellType.Subtotal || cellType == PivotCellType.CustomSubtotal);
        var sumField = table.DataPivotField;
        // This is true when the focused field is the data pivot field itself, matched by
        // orientation and position. Expand/collapse, subtotals and field settings are then hidden,
        // and value field settings is shown.
        bool isSummarizeWithoutField = field != null && sumField != null &&
                                      sumField.Orientation == fieldOrientation && field.Position == sumField.Position;
        bool isBlankValue = (cellType == PivotCellType.Value);
        bool isGrandTotal = (cellType == PivotCellType.GrandTotal);
        var size = (int)System.Math.Round(16f * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);

        // Each top-level item gets its visibility, and where needed its named separator, from its
        // own case, then its enabled state from the line after the switch. Items with no case,
        // such as Refresh and DeletePivotTable, are enabled only on an unprotected sheet.
        foreach (ToolStripItem item1 in items)
        {
            var menu = item1 as ToolStripMenuItem;
            if (menu != null)
            {
                bool enabled = true;
                MenuNames menuName;

                switch (menu.Name)
                {
                    case nameof(MenuNames.Copy):
                        enabled = SpreadContextMenuStrip.CanCopy(MenuNames.Copy, spread);
                        break;

                    case nameof(MenuNames.Filter):
                        // Filtering is offered on item, subtotal, data-field and header cells, and
                        // only when the field lies on rows or columns.
                        switch (cellType)
                        {
                            case PivotCellType.PivotItem:
                            case PivotCellType.Subtotal:
                            case PivotCellType.DataField:
                            case PivotCellType.PivotField:
                            case PivotCellType.CustomSubtotal:
                                isVisible = (fieldOrientation == PivotFieldOrientation.Row ||
                                             fieldOrientation == PivotFieldOrientation.Column);
                                break;

                            default:
                                isVisible = false;
                                break;
                        }
                        SetMenuVisible(menu, MenuNames.Filter, isVisible);
                        enabled = isPivotTableAllowed;
                        break;

                    case nameof(MenuNames.Move):
                        menuName = MenuNames.Move;
                        // Move is shown for the data pivot field, for any page field, and for
                        // non-data fields on item, header, subtotal or data-field cells. A page
                        // field needs a second page field before Move is enabled.
                        isVisible = isDataItem ||
                                    (fieldOrientation == PivotFieldOrientation.Page) ||
                                    ((fieldOrientation != PivotFieldOrientation.Data) &&
                                     (cellType == PivotCellType.PivotItem ||
                                      cellType == PivotCellType.PivotField ||
                                      isSubtotal ||
                                      cellType == PivotCellType.DataField));
                        SetMenuVisible(menu, menuName, isVisible);
                        if (isVisible)
                        {
                            menu.Text =
                                res.GetString(isDataItem ? "MoveValuesTo" : "Move");
                            enabled = isPivotTableAllowed &&
                                ((fieldOrientation != PivotFieldOrientation.Page) || table.PageFields.Count > 1);
                        }
                        break;

                    case nameof(MenuNames.Group):
                    case nameof(MenuNames.Ungroup):
                        menuName = menu.Name == nameof(MenuNames.Group) ? MenuNames.Group : MenuNames.Ungroup;
                        // The helper decides from the pivot cell whether it is a row or column
                        // cell. Both Group and Ungroup follow that result, and each toggles its
                        // own separator if one exists.
                        isVisible = PivotSelectionHelper.IsRowOrColumnCell(cell);
                        SetMenuVisible(menu, menuName, isVisible);
                        enabled = !isWorksheetProtected;
                        break;

                    case nameof(MenuNames.FormatNumber):
                        // Number format applies to a data field's values, so the entry shows only
                        // for data-oriented fields or value cells.
                        item1.Visible = fieldOrientation == PivotFieldOrientation.Data || isBlankValue;
                        enabled = !isWorksheetProtected;
                        break;

                    case nameof(MenuNames.ExpandCollapse):
                        menuName = MenuNames.ExpandCollapse;
                        bool isExpandCollapseVisible = !isSummarizeWithoutField &&
                                                         !isGrandTotal &&
                                                         (fieldOrientation == PivotFieldOrientation.Row ||
                                                          fieldOrientation == PivotFieldOrientation.Column);
                        isVisible = isExpandCollapseVisible;
                        SetMenuVisible(menu, menuName, isExpandCollapseVisible);
                        if (isVisible)
                        {
                            // Expand/collapse stays visible but disabled on subtotal cells.
                            enabled = isPivotTableAllowed && !isSubtotal;
                        }
                        break;

                    case nameof(MenuNames.SummarizeBy):
                        SetMenuVisible(menu, MenuNames.SummarizeBy, isVisible = (fieldOrientation == PivotFieldOrientation.Data));
                        if (isVisible)
                        {
                            // The field's Index is used to look the field up in PivotFields;
                            // calculated fields cannot change their summary function, so the entry
                            // is disabled for them.
                            enabled = !isWorksheetProtected && !(table.PivotFields[field.Index].IsCalculated);
                        }
                        break;

                    case nameof(MenuNames.ShowValuesAs):
                        SetMenuVisible(menu, MenuNames.ShowValuesAs, fieldOrientation == PivotFieldOrientation.Data && cell.PivotCellType != PivotCellType.GrandTotal);
                        enabled = !isWorksheetProtected;
                        break;

                    case nameof(MenuNames.Subtotal):
                        isVisible = (!isSummarizeWithoutField && !isGrandTotal &&
                                     (fieldOrientation == PivotFieldOrientation.Row ||
                                      fieldOrientation == PivotFieldOrientation.Column));
                        SetMenuVisible(menu, MenuNames.Subtotal, isVisible);
                        if (isVisible)
                        {
                            menu.Text = string.Format(res.GetString(menu.Name), (field.Caption ?? field.Name));
                            // A Subtotals value of zero means the field has no subtotals and
                            // leaves the entry unchecked. The click handler toggles between None
                            // and Automatic from the same test.
                            menu.CheckState = (field.Subtotals == 0) ? CheckState.Unchecked : CheckState.Checked;
                        }
                        enabled = isPivotTableAllowed;
                        break;

                    case nameof(MenuNames.Remove):
                        isVisible = (!isDataItem && field != null && cellType != PivotCellType.GrandTotal &&
                                !(isBlankValue && isSummarizeWithoutField));
                        SetMenuVisible(menu, MenuNames.Remove, isVisible);
                        if (isVisible)
                        {
                            menu.Text = string.Format(res.GetString(menu.Name), (field.Caption ?? field.Name));
                        }
                        enabled = !isWorksheetProtected;
                        break;

                    case nameof(MenuNames.RemoveValues):
                        // isVisible still holds Remove's result, because Remove directly precedes
                        // RemoveValues in the strip and is handled first in this loop. The
                        // RemoveValues separator shows only when Remove is hidden, so only one
                        // line appears above the pair. Reordering these items breaks this.
                        bool tmp_isRemoveValueVisible = isVisible;
                        // Remove Values shows on the data pivot field cell, or on a data-field
                        // cell when the table's single column field is the data pivot field lying
                        // on columns.
                        isVisible = isDataItem ||
                                    cellType == PivotCellType.DataField && table.ColumnFields.Count == 1 &&
                                    sumField != null && sumField.Orientation == PivotFieldOrientation.Column;
                        menu.Visible = isVisible;
                        // This separator is looked up without a null check, so it must exist in
                        // any strip that contains a RemoveValues item.
                        cms.Items[GetSeparatorName(MenuNames.RemoveValues)].Visible = isVisible && !tmp_isRemoveValueVisible;
                        enabled = !isWorksheetProtected;
                        break;

                    case nameof(MenuNames.RemoveGrandTotal):
                        SetMenuVisible(menu, MenuNames.RemoveGrandTotal, isGrandTotal);
                        enabled = !isWorksheetProtected;
                        break;

                    case nameof(MenuNames.FieldSettings):
                        // Field settings and value field settings split by field kind: axis fields
                        // get the former, while data fields and the data pivot field get the
                        // latter.
                        menu.Visible = !isSummarizeWithoutField && !isGrandTotal && field != null &&
                                       (fieldOrientation != PivotFieldOrientation.Data);
                        enabled = isPivotTableAllowed;
                        break;

                    case nameof(MenuNames.ValueFieldSettings):
                        menu.Visible = isSummarizeWithoutField ||
                                       (fieldOrientation == PivotFieldOrientation.Data);
                        // Value field settings is shown for the data pivot field but disabled
                        // there.
                        enabled = isPivotTableAllowed && !isDataItem;
                        break;

                    case nameof(MenuNames.ShowFieldList):
                        var ofrm = PivotTableFieldsForm.FindOpenedForm();
                        // Show and Hide field list mirror each other: at most one of the two is
                        // visible, depending on whether the fields form exists and is visible.
                        menu.Visible = (ofrm == null || !ofrm.Visible);
                        enabled = isPivotTableAllowed;
                        break;

                    case nameof(MenuNames.HideFieldList):
                        var pOFrm = PivotTableFieldsForm.FindOpenedForm();
                        menu.Visible = (pOFrm != null && pOFrm.Visible);
                        enabled = isPivotTableAllowed;
                        break;

                    case nameof(MenuNames.Sort):
                        isVisible = (fieldOrientation == PivotFieldOrientation.Row ||
                                     fieldOrientation == PivotFieldOrientation.Column ||
                                     fieldOrientation == PivotFieldOrientation.Data);
                        isVisible = (isVisible && (cellType != PivotCellType.GrandTotal));
                        SetMenuVisible(menu, MenuNames.Sort, isVisible);
                        if (!isVisible)
                        {
                            break;
                        }

                        // A value cell in a subtotal row cannot be sorted, so the entry is visible
                        // but disabled there.
                        if (cellType == PivotCellType.Value && 
                            PivotTableHelper.BelongToSubtotal(table, activeCell.Row))
                        {
                            enabled = false;
                            break;
                        }

                        // On a data-field header, sorting needs more than one data field. With
                        // exactly one, the entry is disabled.
                        enabled = isPivotTableAllowed && (cellType != PivotCellType.DataField || table.DataFields.Count != 1);
                        break;

                    case nameof(MenuNames.FormatCells):
                        // Format Cells appears only when the workbook's styles are flattened. Its
                        // enabled state then allows design mode, a sheet without locked cells, or
                        // a sheet unlocked for formatting.
                        bool isFormatCellsVisible = worksheet.Workbook.Styles.IsFlattenStyles;
                        menu.Visible = isFormatCellsVisible;
                        if (isFormatCellsVisible)
                        {
                            bool isDesignMode = spread != null && spread.IsDesignBehaviorEnabled;
                            bool hasLockedCell = isWorksheetProtected && worksheet.ContainsLockedCell();
                            bool hasCells = worksheet != null && ((ISheet)worksheet).Type != WorksheetType.ChartSheet &&
                                            worksheet.RowCount > 0 && worksheet.ColumnCount > 0;
                            enabled = hasCells && (isDesignMode || !hasLockedCell ||
                                      SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.FormatCells));
                        }
                        break;

                    case nameof(MenuNames.PivotTableOptions):
                        enabled = isPivotTableAllowed;
                        // The options entry and its named separator are hidden whenever pivot
                        // tables are locked on the sheet.
                        SetMenuVisible(menu, MenuNames.PivotTableOptions, isPivotTableAllowed);
                        break;

                    default:
                        enabled = !isWorksheetProtected;
                        break;
                }
                menu.Enabled = enabled;
            }
        }
    }

    /// <summary>
    /// Any protection mode other than None shows the warning and returns true, whatever
    /// WorksheetLocks allow. The callers then return before any command is built.
    /// </summary>
    private static bool CheckProtected(RalraNo spread)
    {
        // Cannot modify if protected..
        var wb = spread.Workbook;
        var activeSheet = wb.ActiveSheet;
        if (activeSheet.ProtectionMode != ProtectionMode.None)
        {
            var resxx = new ResourceManager(typeof(PivotValueFieldSettingsForm));
            var message = resxx.GetString("PivotTableOptionsProtected");
            MessageBox.Show(message, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Dispatches on the clicked item's Name. Cases either open a dialog, which applies its own
    /// changes, or set command. A non-null command at the end is run through the UndoManager, so it
    /// can be undone. Paths that return early execute nothing.
    /// </summary>
    private static void OnMenuItemClick(object sender, EventArgs e)
    {
        var menu = sender as ToolStripMenuItem;
        var owner = GetOwnerMenu(sender);
        var spread = (RalraNo)owner.Tag;
        var activeCell = spread.AsWorkbook().ActiveSheet.ActiveCell;
        var pivotTable = activeCell.PivotTable;

        // The menu may outlive the pivot table under the active cell; in that case the click is
        // ignored.
        if (spread == null || pivotTable == null)
        {
            return;
        }

        var focusField = activeCell.PivotField;
        var focusItem = activeCell.PivotItem;
        var wb = spread.Workbook;
        var activeSheet = wb.ActiveSheet;
        var selection = activeSheet.Selection;

        if (menu != null)
        {
            Command command = null;
            int index, fieldIndex;
            GrapeCity.Spreadsheet.SortType sortType;

            string name = menu.Name;
            switch (name)
            {
                case nameof(MenuNames.Copy):
                    SpreadContextMenuStrip.CopySelection(spread);
                    break;

                case nameof(MenuNames.FormatCells):
                    // The last-used tab is remembered only when the dialog closes with OK.
                    var tab = spread.LastFormatCellsTab;
                    var fm = new FormatCells(selection, tab);
                    fm.StartPosition = FormStartPosition.CenterParent;
                    if (fm.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                    {
                        spread.LastFormatCellsTab = fm.SelectedTab;
                    }
                    break;

                case nameof(MenuNames.FormatNumber):
                    // Only data fields have a value number format; for any other cell the click
                    // does nothing.
                    if ((focusField == null) || (focusField.Orientation != PivotFieldOrientation.Data))
                    {
                        return;
                    }

                    var numberFormat = focusField.NumberFormat;
                    var styleFormat = StyleFormat.Empty;
                    // A format string that matches a built-in format (id ≥ 0) uses that built-in
                    // object. Any other string is wrapped as a custom NumberFormat.
                    int id = BuiltInNumberFormats.GetBuiltInId(numberFormat);
                    if (id >= 0)
                    {
                        styleFormat.NumberFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(id);
                    }
                    else
                    {
                        styleFormat.NumberFormat = new NumberFormat(numberFormat);
                    }

                    var newFm = FormatCells.NumberFormat(styleFormat, spread.ActiveSheet.Worksheet, activeCell.Value);
                    newFm.ShowNormalFont = false;
                    newFm.StartPosition = FormStartPosition.CenterParent;
                    if (newFm.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                    {
                        // The field's current function and calculation are passed back unchanged,
                        // so only the number format is altered.
                        command = PivotTableCommand.CreateFieldSettings(pivotTable, focusField, null, focusField.Function, focusField.Calculation, newFm.StyleFormat.NumberFormat, null, null);
                    }
                    break;

                case nameof(MenuNames.Refresh):
                    command = PivotTableCommand.RefreshPivotTable(pivotTable);
                    break;

                case nameof(MenuNames.DeletePivotTable):
                    command = PivotTableCommand.DeletePivotTable(pivotTable);
                    break;
                
                case nameof(MenuNames.SortASC):
                case nameof(MenuNames.SortDES):
                    if (CheckProtected(spread))
                    {
                        // invalid if ws protected.
                        return;
                    }

                    bool newIsAsc = menu.Name == nameof(MenuNames.SortASC);

                    var ac = activeCell.PivotCell;
                    // CreateSortCommand returns null when no sort target is found, and then
                    // nothing is executed.
                    command = PivotTableContextMenu.CreateSortCommand(pivotTable, newIsAsc, ac, out index, out fieldIndex, out sortType);  
                    break;
                
                case nameof(MenuNames.MoreSortOptions):
                    if (CheckProtected(spread))
                    {
                        return;
                    }

                    var activeCellCell = activeCell.PivotCell;
                    PivotCellType cellType = activeCellCell.PivotCellType;

                    // Value and data-pivot-field cells open the pivot cell sort dialog instead of
                    // a field sort dialog.
                    if (cellType == PivotCellType.Value || cellType == PivotCellType.DataPivotField)
                    {
                        if (cellType == PivotCellType.Value)
                        {
                            if (pivotTable.DataFields.Count == 1 && (pivotTable.RowGrand || pivotTable.ColumnGrand))
                            {
                                var activeCellRange = activeCellCell.Range;
                                var pivotTableRange = pivotTable.TableRange2;
                                // With one data field and grand totals on, the bottom-right cell
                                // of TableRange2 cannot be tied to a field, so a warning is shown
                                // and no dialog opens.
                                if (activeCellRange.Row == pivotTableRange.Row2 && activeCellRange.Column == pivotTableRange.Column2)
                                {
                                    // can't detect grand total
                                    MessageBox.Show(CreateResourceManager().GetString("CannotDetermineField"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    break;
                                }
                            }
                        }
                        PivotFieldMenu.ShowPivotCellDialog(spread, pivotTable, activeCellCell);
                        break;
                    }

                    bool tmp;
                    // Sorting targets rows when the table has row fields, and columns otherwise. A
                    // failed lookup closes without any dialog.
                    if (!PivotSelectionHelper.TryGetSortTarget(pivotTable, activeCellCell, 
                        pivotTable.RowFields.Count > 0 ? GrapeCity.Spreadsheet.SortOrientation.Rows : GrapeCity.Spreadsheet.SortOrientation.Columns,
                        out index, out fieldIndex, out sortType, out tmp))
                    {
                        break;
                    }
                    // A negative index means the target is the data pivot field rather than a
                    // field in PivotFields.
                    PivotFieldMenu.ShowSortDialog(spread, pivotTable, index >= 0 ? pivotTable.PivotFields[index] : pivotTable.DataPivotField, true);
                    break;

                case nameof(MenuNames.Remove):
                    if (CheckProtected(spread))
                    {
                        // invalid if ws protected.
                        return;
                    }
                    // The field is removed by its orientation and position, not by its index in
                    // PivotFields.
                    command = PivotTableCommand.DeleteField(pivotTable, focusField.Orientation, focusField.Position);
                    break;

                case nameof(MenuNames.RemoveValues):
                    // This removes the data pivot field, so DataPivotField must be non-null
                    // whenever this entry can be clicked.
                    command = PivotTableCommand.DeleteField(pivotTable, pivotTable.DataPivotField.Orientation, pivotTable.DataPivotField.Position);
                    break;

                case nameof(MenuNames.ClearFilter):
                    command = PivotTableCommand.ClearFilters(pivotTable, focusField.Index);
                    break;

                case nameof(MenuNames.KeepOnlySelectedItems):
                    if (CheckProtected(spread))
                    {
                        return;
                    }

                    // The current sheet selection decides which items stay visible.
                    command = PivotTableCommand.KeepOnlySelectedItems(pivotTable, focusField.Index, selection);
                    break;

                case nameof(MenuNames.HideSelectedItems):
                    if (CheckProtected(spread))
                    {
                        return;
                    }

                    command = PivotTableCommand.HideSelectedItems(selection);
                    break;

                case nameof(MenuNames.Top10):
                    if (CheckProtected(spread))
                    {
                        return;
                    }
                    PivotFieldMenu.ShowValueFilterDialog(spread, pivotTable, focusField, true);
                    break;

                case nameof(MenuNames.LabelFilters):
                    if (CheckProtected(spread))
                    {
                        return;
                    }
                    bool isDateType = GetDataType(focusField) == PivotFieldDataType.Date;
                    PivotSelectionHelper.GetPivotFilters(focusField, out IPivotFilter pivotFilter1, out IPivotFilter pivotFilter2);
                    // The dialog opens on the first filter's type when one exists, otherwise on
                    // ValueGreaterThan for date fields or CaptionContains for other fields.
                    var type = (pivotFilter1 != null) ?
                            pivotFilter1.FilterType :
                            isDateType ? PivotFilterType.ValueGreaterThan : PivotFilterType.CaptionContains;
                    PivotFieldMenu.ShowCustomFilterDialog(spread, pivotTable, focusField, type, true);
                    break;

                case nameof(MenuNames.ValueFilters):
                    if (CheckProtected(spread))
                    {
                        return;
                    }
                    PivotSelectionHelper.GetPivotFilters(focusField, out IPivotFilter valueFilter1, out IPivotFilter valueFilter2);
                    // The initial type comes from the second filter slot when it is set, otherwise
                    // ManualGreaterThanOrEqual; the dialog opened is the date filter dialog.
                    var valueType = (valueFilter2 != null) ?
                            valueFilter2.FilterType :
                            PivotFilterType.ManualGreaterThanOrEqual;
                    PivotFieldMenu.ShowDateFilterDialog(spread, pivotTable, focusField, valueType, true);
                    break;
                    
                case nameof(MenuNames.Subtotal):
                    if (CheckProtected(spread))
                    {
                        return;
                    }
                    // A field that has subtotals gets None, and a field without them gets
                    // Automatic, which matches the check state set by UpdateMenuState.
                    command = PivotTableCommand.UpdatePivotField(pivotTable, focusField, null, null, focusField.Subtotals != 0 ? ConsolidationFunction.None : ConsolidationFunction.Automatic, null, null, null);
                    break;
                case nameof(MenuNames.Expand):
                    {
                        // Across these four cases the first flag chooses expand or collapse and
                        // the second chooses the whole field or only the focused item.
                        command = PivotTableCommand.ExpandCollapsePivotField(pivotTable, focusField, focusItem, true, false);
                        break;
                    }
                case nameof(MenuNames.Collapse):
                    {
                        command = PivotTableCommand.ExpandCollapsePivotField(pivotTable, focusField, focusItem, false, false);
                        break;
                    }
                case nameof(MenuNames.ExpandEntireField):
                    {
                        command = PivotTableCommand.ExpandCollapsePivotField(pivotTable, focusField, focusItem, true, true);
                        break;
                    }
                case nameof(MenuNames.CollapseEntireField):
                    {
                        command = PivotTableCommand.ExpandCollapsePivotField(pivotTable, focusField, focusItem, false, true);
                        break;
                    }
                case nameof(MenuNames.ExpandTo):
                case nameof(MenuNames.CollapseTo):
                    {
                        // Tag holds the target field name set in OnDropDownOpening. The source
                        // field is the focused item's field when there is an item, otherwise the
                        // focused field.
                        command = PivotTableCommand.DrillToPivotField(pivotTable, (focusItem == null) ? focusField : focusItem.Field, focusItem, menu.Tag.ToString());
                        break;
                    }
                case nameof(MenuNames.Group):
                    // A validation message stops grouping. A returned field index opens that
                    // field's group dialog. Otherwise the selection is grouped directly.
                    PivotSelectionHelper.ValidateGroupSelection(pivotTable, selection, out var errorMsg, out int groupIndex);
                    if (errorMsg != null)
                    {
                        MessageBox.Show(errorMsg, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    }

                    if (groupIndex != -1)
                    {
                        var groupForm = BuiltInDialogs.PivotGroupField(spread, pivotTable.PivotFields[groupIndex]);
                        groupForm.StartPosition = FormStartPosition.CenterParent;
                        groupForm.ShowDialog(spread.TopLevelControl);
                        break;
                    }

                    command = PivotTableCommand.Group(selection, null, null, null, null);
                    break;

                case nameof(MenuNames.Ungroup):
                    command = PivotTableCommand.Ungroup(selection);
                    break;
                case nameof(MenuNames.MoveValueToBeginning):
                    // For item moves, the fifth argument set to true or false means to the
                    // beginning or the end. The sixth argument set to true or false means up or
                    // down one place, as the four cases pair them.
                    command = (PivotTableCommand.MovePivotField (pivotTable, focusField, focusItem, null, true, null, null, null));
                    break;
                case nameof(MenuNames.MoveValueUp):
                    command = (PivotTableCommand.MovePivotField(pivotTable, focusField, focusItem, null, null, true, null, null));
                    break;
                case nameof(MenuNames.MoveValueDown):
                    command = (PivotTableCommand.MovePivotField(pivotTable, focusField, focusItem, null, null, false, null, null));
                    break;
                case nameof(MenuNames.MoveValueEnd):
                    command = (PivotTableCommand.MovePivotField(pivotTable, focusField, focusItem, null, false, null, null, null));
                    break;

                case nameof(MenuNames.MoveFieldToBeginning):
                    // Field moves go from the current position to a target index on the same axis.
                    // Up and Left both target position − 1, and Down and Right both target
                    // position + 1, so a field at position 2 moves to 1 or to 3.
                    command = PivotTableCommand.ChangeField(pivotTable, focusField.Position, focusField.Orientation, 0);
                    break;
                case nameof(MenuNames.MoveFieldUp):
                    command = (PivotTableCommand.ChangeField(pivotTable, focusField.Position, focusField.Orientation, focusField.Position - 1));
                    break;
                case nameof(MenuNames.MoveFieldDown):
                    command = (PivotTableCommand.ChangeField(pivotTable, focusField.Position, focusField.Orientation, focusField.Position + 1));
                    break;
                case nameof(MenuNames.MoveFieldLeft):
                    command = (PivotTableCommand.ChangeField(pivotTable, focusField.Position, focusField.Orientation, focusField.Position - 1));
                    break;
                case nameof(MenuNames.MoveFieldRight):
                    command = (PivotTableCommand.ChangeField(pivotTable, focusField.Position, focusField.Orientation, focusField.Position + 1));
                    break;
                case nameof(MenuNames.MoveFieldEnd):
                    int focusFieldCount;
                    switch (focusField.Orientation)
                    {
                        case PivotFieldOrientation.Column:
                            focusFieldCount = pivotTable.ColumnFields.Count;
                            break;

                        case PivotFieldOrientation.Page:
                            focusFieldCount = pivotTable.PageFields.Count;
                            break;

                        default:
                            focusFieldCount = pivotTable.RowFields.Count;
                            break;
                    }
                    // The target is the last index on the axis. With four column fields the field
                    // moves to position 3.
                    command = (PivotTableCommand.ChangeField(pivotTable, focusField.Position, focusField.Orientation, focusFieldCount - 1));
                    break;
                case nameof(MenuNames.MoveFiledToColumns):
                    if (CheckProtected(spread))
                    {
                        return;
                    }
                    // Appending at the current count places the field after every existing column
                    // field; the rows case does the same with the row count.
                    command = (PivotTableCommand.MoveField(pivotTable, focusField.Position, focusField.Orientation, PivotFieldOrientation.Column, pivotTable.ColumnFields.Count));
                    break;
                case nameof(MenuNames.MoveFiledToRows):
                    if (CheckProtected(spread))
                    {
                        return;
                    }
                    command = (PivotTableCommand.MoveField(pivotTable, focusField.Position, focusField.Orientation, PivotFieldOrientation.Row, pivotTable.RowFields.Count));
                    break;

                case nameof(MenuNames.SummarizeBySum):
                case nameof(MenuNames.SummarizeByCount):
                case nameof(MenuNames.SummarizeByMax):
                case nameof(MenuNames.SummarizeByMin):
                case nameof(MenuNames.SummarizeByAverage):
                case nameof(MenuNames.SummarizeByProduct):
                    // Tag holds the ConsolidationFunction paired with this entry when the submenu
                    // was built.
                    var newFunc = (ConsolidationFunction)(menu).Tag;
                    // If the table cannot take the chosen function, a warning is shown and no
                    // command is run.
                    if (!PivotTableHelper.CanChangeFieldFunction(pivotTable, newFunc))
                    {
                        var resx = new ResourceManager(typeof(PivotValueFieldSettingsForm));
                        var invalidMsg = resx.GetString("InvalidConsolidateFuncMessage");
                        MessageBox.Show(invalidMsg, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    command = (PivotTableCommand.UpdateDataFieldSettings(pivotTable, focusField, newFunc, null));
                    break;

                case nameof(MenuNames.SummarizeByMoreOptions):
                    var summarizeOptionsForm = BuiltInDialogs.PivotValueFieldSettings(spread, focusField, true);
                    summarizeOptionsForm.StartPosition = FormStartPosition.CenterParent;
                    summarizeOptionsForm.ShowDialog(spread.TopLevelControl);
                    break;

                case nameof(PivotFieldCalculation.PercentOfRow):
                case nameof(PivotFieldCalculation.PercentOfColumn):
                case nameof(PivotFieldCalculation.PercentOfParentColumn):
                case nameof(PivotFieldCalculation.Index):
                case nameof(PivotFieldCalculation.NoCalculation):
                case nameof(PivotFieldCalculation.PercentOfTotal):
                case nameof(PivotFieldCalculation.PercentOfParentRow):
                    // These calculations need no base field or item, so they are applied at once.
                    // The others below open the calculation form instead.
                    command = (PivotTableCommand.UpdateDataFieldSettings(pivotTable, focusField, null, (PivotFieldCalculation)(menu.Tag)));
                    break;

                case nameof(PivotFieldCalculation.RunningTotal):
                case nameof(PivotFieldCalculation.PercentOfParent):
                case nameof(PivotFieldCalculation.PercentDifferenceFrom):
                case nameof(PivotFieldCalculation.PercentRunningTotal):
                case nameof(PivotFieldCalculation.RankAscending):
                case nameof(PivotFieldCalculation.DifferenceFrom):
                case nameof(PivotFieldCalculation.RankDescending):
                case nameof(PivotFieldCalculation.PercentOf):
                    // The calculation is recovered by parsing the item's Name, which was set from
                    // the enum's ToString when the submenu was built.
                    var showValuesAndTypeAsForm = BuiltInDialogs.CreatePivotItemCalculationForm(spread, focusField, focusItem, (PivotFieldCalculation)Enum.Parse(typeof(PivotFieldCalculation), (menu.Name)));
                    showValuesAndTypeAsForm.StartPosition = FormStartPosition.CenterParent;
                    showValuesAndTypeAsForm.ShowDialog(spread.TopLevelControl);
                    break;

                case nameof(MenuNames.ShowValueAsMoreOptions):
                    var showValueAsForm = BuiltInDialogs.PivotValueFieldSettings(spread, focusField, false);
                    showValueAsForm.StartPosition = FormStartPosition.CenterParent;
                    showValueAsForm.ShowDialog(spread.TopLevelControl);
                    break;
                    
                case nameof(MenuNames.RemoveGrandTotal):
                    // The options command starts from the table's current options; exactly one of
                    // the two grand-total flags is cleared before it is executed.
                    var tmpOptions = PivotTableCommand.Options(pivotTable);
                    bool rowNot2Row = false;
                    int rowFieldCount = pivotTable.RowFields.Count;
                    var tableRange = pivotTable.TableRange2;
                    int row = activeCell.Row;
                    // The column grand total is targeted only when it is on, there are row fields,
                    // and the click falls in its rows. With data fields on rows, that is the last
                    // DataFields.Count rows of TableRange2 and needs more than one row field;
                    // otherwise it is only the last row. For example, with Row2 = 20 and three
                    // data fields, rows 18–20 match.
                    if (pivotTable.ColumnGrand && rowFieldCount != 0)
                    {
                        if ((pivotTable.DataPivotField != null) && pivotTable.DataPivotField.Orientation == PivotFieldOrientation.Row)
                        {
                            rowNot2Row = rowFieldCount != 1 &&
                                         row >= tableRange.Row2 - pivotTable.DataFields.Count + 1 &&
                                         row <= tableRange.Row2;
                        }
                        else
                        {
                            rowNot2Row = row == tableRange.Row2;
                        }
                    }

                    if (rowNot2Row)
                    {
                        tmpOptions.ColGrand = false;
                    }
                    else
                    {
                        // Any other grand-total click turns off the row grand total instead.
                        tmpOptions.RowGrand = false;
                    }

                    command = tmpOptions;
                    break;

                case nameof(MenuNames.FieldSettings):
                    var fieldSettingForm = BuiltInDialogs.PivotFieldSettings(spread, focusField);
                    fieldSettingForm.StartPosition = FormStartPosition.CenterParent;
                    fieldSettingForm.ShowDialog(spread.TopLevelControl);
                    break;

                case nameof(MenuNames.ValueFieldSettings):
                    // The dialog is opened only for a data-oriented field; the click does nothing
                    // otherwise.
                    if (focusField.Orientation != PivotFieldOrientation.Data)
                    {
                        break;
                    }
                    var valueFieldSettingsForm = BuiltInDialogs.PivotValueFieldSettings(spread, focusField, true);
                    valueFieldSettingsForm.StartPosition = FormStartPosition.CenterParent;
                    valueFieldSettingsForm.ShowDialog(spread.TopLevelControl);
                    break;
                    
                case nameof(MenuNames.PivotTableOptions):
                    if (CheckProtected(spread))
                    {
                        return;
                    }
                    var optionsForm = BuiltInDialogs.PivotTableOptions(spread, pivotTable);
                    optionsForm.StartPosition = FormStartPosition.CenterParent;
                    optionsForm.ShowDialog(spread.TopLevelControl);
                    break;

                case nameof(MenuNames.ShowFieldList):
                    var form = PivotTableFieldsForm.FindOpenedForm();
                    // An already opened fields form is reused, and a new one is created only when
                    // none exists.
                    if (form == null)
                    {
                        form = BuiltInDialogs.PivotTableFields(spread, pivotTable);
                    }
                    form.Show();
                    break;

                case nameof(MenuNames.HideFieldList):
                    var fmrmrm = PivotTableFieldsForm.FindOpenedForm();
                    if (fmrmrm != null)
                    {
                        fmrmrm.Hide();
                    }
                    break;
            }
            if (command != null)
            {
                // Commands built above run here through the UndoManager. The dialog cases leave
                // command null and never reach this call.
                spread.UndoManager.Execute(command);
            }
        }
    }

    internal static Command CreateSortCommand(IPivotTable pivotTable, bool newIsAsc, IPivotCell cell, out int index, out int fieldIndex, out GrapeCity.Spreadsheet.SortType sortType)
    {
        // The sort orientation is rows when the table has row fields, and columns otherwise. The
        // index, field index and sort type found are also returned through the out parameters.
        if (PivotSelectionHelper.TryGetSortTarget(pivotTable, cell,  pivotTable.RowFields.Count > 0 ? GrapeCity.Spreadsheet.SortOrientation.Rows : GrapeCity.Spreadsheet.SortOrientation.Columns, out index, out fieldIndex, out sortType, out bool manualDragDrop))
        {
            return PivotTableCommand.SortField(pivotTable, index, newIsAsc ? FieldSortType.Ascending : FieldSortType.Descending, fieldIndex, sortType);
        }

        // No sort target means no command. Callers must accept null and run nothing.
        return null;
    }
    #endregion

    #region Override methods

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // On dispose, any open fields form is disposed too; with none open, nothing else
            // happens.
            var form = PivotTableFieldsForm.FindOpenedForm();
            form?.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Private methods

    private static void SetMenuVisible(ToolStripMenuItem menu, MenuNames menuTag, bool isVisible = true)
    {
        // The item and its named separator are toggled together. The separator is looked up by
        // GetSeparatorName in the owning strip, so each group's line disappears along with its
        // lead item.
        menu.Visible = isVisible;
        var ownerMenu = menu.Owner as ContextMenuStripEx;
        if (ownerMenu != null)
        {
            var sep = ownerMenu.Items[GetSeparatorName(menuTag)] as ToolStripSeparator;
            // The string indexer yields null when no item has that name, so items without a named
            // separator, such as Move, toggle only themselves.
            if (sep != null)
            {
                sep.Visible = isVisible;
            }
        }
    }

    private static string GetSeparatorName(MenuNames name)
    {
        // For example, Sort yields "Separator_Sort", which is the name given to the separator
        // placed before the Sort submenu.
        return (SEPARATOR_PREFS + name.ToString());
    }
    #endregion
}
