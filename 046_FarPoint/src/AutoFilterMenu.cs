/*
 * Builds and runs the drop-down menu for the filter button of one column, on a plain sheet, a
 * table or a pivot field. The constructor reads the column's active filter, the existing sort and
 * the column's FilterData. init then adds, in order: the sort items and the colour-sort submenu
 * (table or enhanced mode only), the clear item, an optional colour-filter submenu, one text,
 * number or date filter submenu, and a hosted FilterPanel listing the values. Click handlers and
 * modal dialogs either replace _filter or append fields to _sort, then call OnCustomFilterChanged
 * or OnCustomSortChanged. Those set isSorting and raise FilterChanged, passing EventArgs.Empty on
 * commit or null on cancel, so a listener reads AutoSizeItems to get the new filter or sort.
 * isDialogOpen is true while any of the menu's dialogs is open, and Dispose unhooks handlers found
 * by item name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.EnhancedFilter;
using FarPoint.Win.Spread.Table;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using AutoFilter = GrapeCity.Spreadsheet.AutoFilter;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using Color = GrapeCity.Spreadsheet.Color;
using ColorFilter = GrapeCity.Spreadsheet.ColorFilter;
using CustomFilter = GrapeCity.Spreadsheet.CustomFilter;
using DynamicFilter = GrapeCity.Spreadsheet.DynamicFilter;
using DynamicFilterType = FarPoint.Win.Spread.DynamicFilterType;
using Fill = GrapeCity.Spreadsheet.Fill;
using Filter = GrapeCity.Spreadsheet.Filter;
using FilterData = GrapeCity.Spreadsheet.FilterData;
using IconFilter = GrapeCity.Spreadsheet.IconFilter;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;
using MultiValuesFilter = GrapeCity.Spreadsheet.MultiValuesFilter;
using Sort = GrapeCity.Spreadsheet.Sort;
using SheetSortOrder = GrapeCity.Spreadsheet.SortOrder;
using Top10Filter = GrapeCity.Spreadsheet.Top10Filter;
using Workbook = GrapeCity.Spreadsheet.Workbook;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

/// <summary>
/// Represents the drop-down menu for a column header that has a filter button.
/// </summary>
[ToolboxItem(false)]
internal class AutoFilterMenu : PaddedContextMenu
{
	/// <summary>
	/// Occurs when a filter changes in this context menu.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void FilterChangedHandler(object sender, EventArgs e);

	/// <summary>
	/// Side in pixels, before DPI scaling, of placeholderImage; at a dpiScale of 1.5 the bitmap is
	/// 24 by 24.
	/// </summary>
	private const int DEFAULT_ICON_SIZE = 16;

	/// <summary>
	/// Occurs when the filter or the sort chosen in this menu changes.
	/// </summary>
	public event FilterChangedHandler FilterChanged;

	/// <summary>
	/// get the pivot field.
	/// </summary>
	public new IPivotField GripWidth
	{
		// Returns the pivot field given to the four-argument constructor; the two-argument
		// constructor passes null, so sheet and table menus return null.
		get
		{
			return this.pivotField;
		}
	}

	/// <summary>
	/// get the filter item value, or the sort when the last change was a sort.
	/// </summary>
	public new object AutoSizeItems
	{
		get
		{
			// isSorting is cleared by OnCustomFilterChanged and set by OnCustomSortChanged, so
			// this returns whichever kind of change was reported last. Before any click it is
			// false, so the result is the cloned filter from construction, or null when the column
			// had none.
			if (!isSorting) return _filter;
			else return _sort;
		}
	}

	/// <summary>
	/// get the FilterData item.
	/// </summary>
	public new FilterData KeepOpenOnClick { get { return filterData; } set { filterData = value; } }
	/// <summary>
	/// get the index of the column header that displays the button.
	/// </summary>
	public new int ItemHeightScale
	{
		get
		{
			// Returns the view column index passed to the constructor, unmapped; code that needs
			// the model column converts it with GetModelColumnFromViewColumn when HasColumnMapping
			// is set.
			return this.index;
		}
	}

	/// <summary>
	/// Working filter for the column: loaded by the constructor, replaced by the click handlers and
	/// dialogs, and set to null by the clear item.
	/// </summary>
	private Filter _filter;
	/// <summary>
	/// Sort built by this menu; it is created on the first sort click and later clicks append
	/// fields to it rather than replacing it, unless the custom sort dialog returns a new sort.
	/// </summary>
	private Sort _sort;
	/// <summary>
	/// Existing sort, read only to choose which sort items start checked and to prefill dialogs. It
	/// is assigned only for tables and enhanced mode, the same two cases in which init builds the
	/// sort items that read it.
	/// </summary>
	private Sort _checkSort;
	/// <summary>
	/// Header text of the column, with line breaks turned into spaces; it fills the clear item's
	/// caption and is passed as the label to the custom filter dialogs.
	/// </summary>
	[NonSerialized]
	private string labelText;

	/// <summary>
	/// Values, colours and icons found in the column. init reads its DateValues and Type straight
	/// away, so it has to be assigned before init runs.
	/// </summary>
	private FilterData filterData;
	/// <summary>
	/// View column index of the button; most lookups convert it to a model column first.
	/// </summary>
	private int index;
	private SheetView sheetView;

	/// <summary>
	/// True from just before a dialog opened from this menu is shown until ShowDialog returns,
	/// whatever the result.
	/// </summary>
	internal bool isDialogOpen;
	/// <summary>
	/// Kind of the last reported change: true after OnCustomSortChanged, false after
	/// OnCustomFilterChanged.
	/// </summary>
	internal bool isSorting;
	/// <summary>
	/// Out values from FilterHelpers; each one adds a "no fill", "automatic" or "no icon" entry to
	/// the colour submenus and to the More dialogs.
	/// </summary>
	private bool showNoFill;
	private bool showNoFont;
	private bool showNoIcon;
	/// <summary>
	/// True when any date in the column has a time of day other than midnight, for example 10:30;
	/// passed on to FilterPanel.
	/// </summary>
	private bool hasCustomFilter;
	/// <summary>
	/// Value entries built from filterData, handed to every CustomAutoFilterDialog this menu opens.
	/// </summary>
	private FilterValueEntry[] filterValues;
	/// <summary>
	/// Distinct fills, font colours and icon indexes found in the column; the submenus show the
	/// first five of each and offer a More item beyond that.
	/// </summary>
	private Fill[] cellColorLabels;
	private Color[] fontColorLabels;
	private ConditionalFormattingIconSetIndex[] iconLabels;
	/// <summary>
	/// True when the sheet's AutoFilter has a real header row (Range.Row is not -1); false for
	/// tables. When true, handlers create plain GrapeCity filter objects; when false they create
	/// the Adapter classes and attach sheetView to their FilterItem.
	/// </summary>
	private bool _blankFile;
	private IPivotField pivotField;
	/// <summary>
	/// Set for table menus; switches label, column offsets and the custom sort dialog to the
	/// table's own columns and sort.
	/// </summary>
	public TableView tableView;
	/// <summary>
	/// Decided in the constructor; together with tableView it controls whether sort items are
	/// built.
	/// </summary>
	internal bool enhancedMenuMode;
	/// <summary>
	/// Empty bitmap of icon size given to header items and to the first item of each submenu, so
	/// those items carry an image the size of an icon.
	/// </summary>
	internal Bitmap placeholderImage;
	/// <summary>
	/// Columns of the AutoFilter sort range, captured when the custom sort dialog is opened in
	/// enhanced mode.
	/// </summary>
	internal CellRange sortRange;

	/// <summary>
	/// Processes a command key.
	/// </summary>
	/// <param name="msg">The Windows <see cref="T:System.Windows.Forms.Message"/> to process.</param>
	/// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"/> values that represents the key to process.</param>
	/// <returns>
	/// true if the character was processed by the control; otherwise, false.
	/// </returns>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// Enter is offered first to the hosted control that has focus when it implements
		// IKeyCommandHandler, so the FilterPanel can commit on Enter. If no host handles it, the
		// key falls through to the base menu.
		if (keyData == Keys.Enter)
		{
			foreach (ToolStripItem item in this.Items)
			{
				if (item is ToolStripControlHost)
				{
					var tstHost = (ToolStripControlHost)item;
					var c = tstHost.Control;
					if (c.ContainsFocus && c is IKeyCommandHandler && ((IKeyCommandHandler)c).ProcessKeyCommand(new KeyEventArgs(keyData)))
					{
						return true;
					}
				}
			}
		}

		return base.ProcessCmdKey(ref msg, keyData);
	}

	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="AutoFilterMenu"/> class.
	/// </summary>
	protected AutoFilterMenu() : base()
	{
		this.Renderer = new ModernMenuRenderer();
		// The placeholder is truncated to whole pixels after scaling, for example 16 × 1.25 gives
		// 20.
		this.placeholderImage = new Bitmap((int)(DEFAULT_ICON_SIZE * dpiScale), (int)(DEFAULT_ICON_SIZE * dpiScale));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AutoFilterMenu"/> class for a column of a sheet.
	/// </summary>
	/// <param name="sheetView"></param>
	/// <param name="index"></param>
	public AutoFilterMenu(SheetView sheetView, int index)
		: this(sheetView, index, null, null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AutoFilterMenu"/> class for a column of a sheet, a table or a pivot table.
	/// </summary>
	/// <param name="sheetView"></param>
	/// <param name="index"></param>
	/// <param name="tableView"></param>
	/// <param name="pivotField"></param>
	public AutoFilterMenu(SheetView sheetView, int index, TableView tableView, IPivotField pivotField = null)
		: this()
	{
		this.pivotField = pivotField;
		this.sheetView = sheetView;
		// The cast expects the sheet's AutoFilter to be an AutoFilterAdapter or null.
		AutoFilterAdapter autoFilter = (AutoFilterAdapter)sheetView.Worksheet.AutoFilter;
		// && binds tighter than ||, so enhanced mode is on either when the sheet's AutoFilter has
		// a header row, or when the enhanced context menu, filtering and auto-sort are all enabled
		// for the column and AutoFilterMode is EnhancedContextMenu.
		enhancedMenuMode = autoFilter != null && autoFilter.Range.Row != -1
			|| (sheetView.AutoSortEnhancedContextMenu && sheetView.GetColumnAllowFilter(index) && sheetView.GetColumnAllowAutoSort(index)
			&& sheetView.AutoFilterMode == AutoFilterMode.EnhancedContextMenu);

		if (sheetView == null) { throw new System.ArgumentNullException(); }
		// Touch sizing comes from the first SpreadView only; a TouchDropDownScale of 0 is treated
		// as 1 so item heights are not scaled to nothing.
		if (sheetView.SpreadViews != null && sheetView.SpreadViews.Count > 0)
		{
			SpreadView spread = sheetView.SpreadViews[0] as SpreadView;
			this.ScaleItemHeight = spread.IsTouchStatus;
			if (spread.TouchDropDownScale == 0)
				base.ItemHeightScale = 1;
			else
				base.ItemHeightScale = spread.TouchDropDownScale;
		}

		this.index = index;
		this.tableView = tableView;
		if (tableView != null)
		{
			// Table filters are indexed from the start of the filter range. With the range
			// starting at column 3 and index 5, entry 2 is read.
			AutoFilter tableAutoFilter = tableView.BoundTable.AutoFilter;

			this._filter = tableAutoFilter[index - tableAutoFilter.Range.Column].ActiveFilter;
			this._checkSort = tableView.BoundTable.Sort;
			this.filterData = ResourceStrings3.GetFilterData(sheetView, tableAutoFilter, index);
			this._blankFile = false;
		}
		else
		{
			// Outside enhanced mode _checkSort stays null. init skips the sort block in that case,
			// so nothing reads it.
			if (this.enhancedMenuMode)
			{
				this._checkSort = sheetView.Worksheet.AutoFilter.Sort;
			}

			// Sheet filters are stored by model column, so the view index is mapped first when
			// columns are remapped.
			int fIndex = sheetView.HasColumnMapping ? sheetView.GetModelColumnFromViewColumn(index) : index;
			this._filter = sheetView.GetColumnActiveFilter(fIndex);
			// A filter whose FilterItem is a DefaultFilterItem is treated as no filter: the clear
			// item stays disabled and no submenu item is checked.
			if (this._filter != null && this._filter is IFilterItemProvider && ((IFilterItemProvider)this._filter).FilterItem is DefaultFilterItem)
				this._filter = null;
			if (this._filter != null)
			{
				// The menu works on the object returned by Clone rather than on the one held by
				// the column, so handlers can replace or edit _filter freely.
				this._filter = this._filter.Clone();
			}

			if (autoFilter != null)
			{
				// A header row in the AutoFilter range selects the plain filter classes in the
				// handlers; see _blankFile.
				_blankFile = autoFilter.Range.Row != -1;
				this.filterData = ResourceStrings3.GetFilterData(sheetView, autoFilter, index);
			}
		}
		init();
	}

	private void init()
	{
		// Model column for comparing against sort field keys, which are stored by model column.
		bool isHorizontalScroll = sheetView.HasColumnMapping;
		int columnIndex = isHorizontalScroll ? sheetView.GetModelColumnFromViewColumn(this.index) : this.index;

		SpreadWorksheet2 ws = sheetView.Worksheet;
		AutoFilter autoFilter = ws.AutoFilter;
		// When the workbook's Protect legacy flag is set, sort and filter items are enabled
		// regardless of sheet protection; otherwise each depends on whether the sheet is unlocked
		// for sorting or for AutoFilter.
		bool isProtectedFilter = (ws.WorkbookImpl.LegacyBehaviorsValue & LegacyBehaviors.Protect) != 0;
		bool enableProtectSort = isProtectedFilter || SpreadView.IsSheetUnlockedFor(ws, WorksheetLocks.Sort);
		bool enableProtectFilter = isProtectedFilter || SpreadView.IsSheetUnlockedFor(ws, WorksheetLocks.AutoFilter);
		ColorFilter filter = this._filter is ColorFilter ? (ColorFilter)this._filter : null;
		// The third argument tells the helper whether the active filter is a fill filter (or, on
		// the next line, a font filter), so the active colour is taken into account.
		this.cellColorLabels = FilterHelpers.GetFills(this.filterData, out this.showNoFill, filter != null && filter.ByFillColor);
		this.fontColorLabels = FilterHelpers.GetFontColors(this.filterData, out this.showNoFont, filter != null && !filter.ByFillColor);
		this.iconLabels = FilterHelpers.GetIconSetIndexes(this.filterData, out this.showNoIcon);
		FilterData.DateTimeItem[] dateValues = this.filterData.DateValues;
		this.hasCustomFilter = false;
		// One non-midnight time in the dates is enough to set the flag, so the loop stops at the
		// first one found.
		if (dateValues != null)
		{
			foreach (FilterData.DateTimeItem item in dateValues)
			{
				if (item.Value.TimeOfDay != TimeSpan.Zero)
				{
					this.hasCustomFilter = true;
					break;
				}
			}
		}

		this.filterValues = FilterHelpers.BuildFilterValues(this.filterData, sheetView.Worksheet);
		Assembly asm = typeof(AutoFilterMenu).Assembly;

		this.AutoSize = false;
		FilterDataType filterDataType = this.filterData.Type;

		// Sort items exist only for tables and enhanced mode; plain sheet menus start with the
		// clear item.
		if ((this.tableView != null || this.enhancedMenuMode))
		{
			SpreadMenuItemBase asc, desc;
			// The captions change with the data type, while the names stay SmallestToLargest and
			// LargestToSmallest, which TsmiSort_Clicked matches. Unknown data uses the text
			// captions.
			if (filterDataType == FilterDataType.Text || filterDataType == FilterDataType.Unknown)
			{
				asc = this.CreateMenuItem("SmallestToLargest", ResourceStrings3.GetString("ContextMenu.SortAscendingText"));
				desc = this.CreateMenuItem("LargestToSmallest", ResourceStrings3.GetString("ContextMenu.SortDescendingText"));
			}
			else if (filterDataType == FilterDataType.Number)
			{
				asc = CreateMenuItem("SmallestToLargest", ResourceStrings3.GetString("ContextMenu.SortAscendingNumber"));
				desc = CreateMenuItem("LargestToSmallest", ResourceStrings3.GetString("ContextMenu.SortDescendingNumber"));
			}
			else
			{
				asc = CreateMenuItem("SmallestToLargest", ResourceStrings3.GetString("ContextMenu.SortAscendingDate"));
				desc = CreateMenuItem("LargestToSmallest", ResourceStrings3.GetString("ContextMenu.SortDescendingDate"));
			}

			// Both sort items follow the same protection check.
			desc.Enabled = asc.Enabled = enableProtectSort;
			asc.Image = DPIUtils.GetImage(asm,
				"FarPoint.Win.Spread.SpreadResources.Table.SortAZ.png", this.dpiScale);
			desc.Image = DPIUtils.GetImage(asm,
				"FarPoint.Win.Spread.SpreadResources.Table.SortZA.png", this.dpiScale);

			// These two items keep their check state, set below, without drawing the check mark.
			asc.SuppressCheckMark = true;
			desc.SuppressCheckMark = true;

			//set the state of the Asc and Desc
			if (_checkSort.Count != 0)
			{
				// The first value sort on this model column decides the check, then the loop
				// stops. With fields [column 2 ascending, column 4 descending] and columnIndex 4,
				// only the descending item is checked.
				for (int i = 0; i < _checkSort.Count; i++)
				{
					ISortField sortField = ((ISort)_checkSort).SortFields[i];
					if (sortField.Key.Column == columnIndex && sortField.SortOn == SortOn.Value)
					{
						if (sortField.Order == SheetSortOrder.Ascending)
						{
							asc.Checked = true;
							break;
						}
						else
						{
							desc.Checked = true;
							break;
						}
					}
				}
			}

			this.Items.Add(asc);
			this.Items.Add(desc);
			// Colour sort submenu; its Name "ColorSort" is how ColorFilter_Clicked tells a sort
			// click from a filter click.
			SpreadMenuItemBase colorSortItem = CreateColorFilterItem(true);
			colorSortItem.Enabled = enableProtectSort;
			this.Items.Add(colorSortItem);
			this.Items.Add(new NonSelectableSeparator());

		}

		// Label source: the table column name (index offset from DataRange.Column), the AutoFilter
		// header cell, the column header when there is no header row or the cell is empty, or the
		// pivot caption.
		if (tableView != null)
		{
			this.labelText = tableView.TableColumns[this.index - tableView.DataRange.Column].Name;
		}
		else if (autoFilter != null)
		{
			if (autoFilter.Range.Row == -1)
			{
				this.labelText = FilterHelpers.GetColumnHeaderText(sheetView, this.index);
			}
			else
			{
				this.labelText = sheetView.GetText(autoFilter.Range.Row, this.index);
				if (string.IsNullOrEmpty(this.labelText))
				{
					this.labelText = FilterHelpers.GetColumnHeaderText(sheetView, this.index);
				}
			}
		}
		else if (pivotField != null)
		{
			this.labelText = pivotField.Caption;
		}

		// CRLF is replaced before the single characters so it becomes one space, not two: "A\r\nB"
		// becomes "A B".
		this.labelText = this.labelText.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
		// The caption is the resource format string with the label as its argument; it is stored
		// in Tag as well as Text. TsmiSort_Clicked recognises the item by its Name.
		SpreadMenuItemBase clearButton = this.CreateMenuItem("ClearMenuStrip", string.Empty);
		clearButton.Tag = string.Format(ResourceStrings3.GetString("ContextMenu.ClearMenuStrip"), this.labelText);
		clearButton.Text = (string)clearButton.Tag;
		clearButton.Image = DPIUtils.GetImage(asm,
			"FarPoint.Win.Spread.SpreadResources.Table.PivotTableFieldListClearFilter.gif", this.dpiScale);
		// Clearing is offered only when a filter is active and filter edits are allowed.
		clearButton.Enabled = (this._filter != null) && enableProtectFilter;

		this.Items.Add(clearButton);

		// The colour filter submenu is added when there is a colour choice to offer. Fills count
		// when there is more than one, or exactly one that is the active fill filter, or a no-fill
		// option; font colours follow the same rule. Icons count when there is more than one or a
		// no-icon option.
		if (this.cellColorLabels != null && (this.cellColorLabels.Length > 1 || (this.cellColorLabels.Length == 1 && filter != null && filter.ByFillColor) || this.showNoFill)
			|| (this.fontColorLabels != null && (this.fontColorLabels.Length > 1 || (this.fontColorLabels.Length == 1 && filter != null && !filter.ByFillColor) || this.showNoFont))
				|| this.iconLabels != null && (this.iconLabels.Length > 1 || this.showNoIcon))
		{
			SpreadMenuItemBase colorFilterItem = CreateColorFilterItem();
			colorFilterItem.Enabled = enableProtectFilter;
			this.Items.Add(colorFilterItem);
		}
		// hasFilterItems marks a filter that the value list represents. When true, the type
		// submenu is built without checks and the tree host shows the check instead; when false,
		// CheckMatchingItem checks a submenu item.
		bool hasFilterItems = false;
		if (_filter is MultiValuesFilter)
		{
			MultiValuesFilter multiValueFilter = _filter as MultiValuesFilter;
			int filterCount = multiValueFilter.DateGroupItemCount + multiValueFilter.TextItemCount;
			FilterValueEntry[] entries = null;
			// The list covers the filter when it has date groups, more than two items, or blanks
			// with blanks present, or when it selects nothing and the column has value entries
			// (entries is built only for that last case).
			if (multiValueFilter.DateGroupItemCount > 0 || filterCount > 2 || (multiValueFilter.FilterByBlank && filterData.Blanks) || (multiValueFilter.DateGroupItemCount == 0 && multiValueFilter.TextItemCount == 0 && !multiValueFilter.FilterByBlank && (entries = FilterHelpers.BuildFilterValues(filterData, sheetView.Worksheet)) != null && entries.Length > 0))
			{
				hasFilterItems = true;
			}
			else
			{
				// Otherwise, any text item found among the column's texts, ignoring case, makes
				// the list cover it; a filter on "apple" with the column holding "Apple" counts.
				for (int i = 0; i < multiValueFilter.TextItemCount; i++)
				{
					string text = multiValueFilter.GetTextItem(i);
					if (filterData.Texts != null)
					{
						foreach (string str in filterData.Texts)
						{
							if (text.Equals(str, StringComparison.OrdinalIgnoreCase))
							{
								hasFilterItems = true;
								break;
							}
						}
					}
				}
			}
		}
		else if (_filter is CustomFilter)
		{
			CustomFilter custom = _filter as CustomFilter;
			// A single NotEqual criterion against one space also counts as a list filter.
			if (custom.Criteria1.Operator != CustomFilterOperator.None && custom.Criteria2.Operator == CustomFilterOperator.None && custom.Criteria1.Operator == CustomFilterOperator.NotEqual)
			{
				IReadonlyPrimitiveValue value = custom.Criteria1.Value;
				if (value != null && value.ValueType == PrimitiveValueType.Text && value.GetText(null, true).Equals(" "))
				{
					hasFilterItems = true;
				}
			}
		}
		// Exactly one type submenu is added: text for Text or Unknown data, number for Number,
		// date for everything else.
		if (filterDataType == FilterDataType.Text || filterDataType == FilterDataType.Unknown)
		{
			SpreadMenuItemBase textFilterItem = CreateTextFilterItem(hasFilterItems);
			textFilterItem.Enabled = enableProtectFilter;
			this.Items.Add(textFilterItem);
		}
		else if (filterDataType == FilterDataType.Number)
		{
			SpreadMenuItemBase numberFilterItem = CreateNumberFilterItem(hasFilterItems);
			numberFilterItem.Enabled = enableProtectFilter;
			this.Items.Add(numberFilterItem);
		}
		else
		{
			SpreadMenuItemBase dateFilterItem = CreateDateFilterItem(hasFilterItems, DateFilter_Clicked);
			dateFilterItem.Enabled = enableProtectFilter;
			this.Items.Add(dateFilterItem);
		}
		this.Items.Add(new NonSelectableSeparator());
		// The value list is hosted as a menu item named "treeview"; Dispose finds it by that name.
		FilterPanel filterTreeView = new FilterPanel(this.filterData, this._filter, this.hasCustomFilter, this._blankFile, this.sheetView);
		CheckableHostItem treeViewHost = new CheckableHostItem(filterTreeView, "treeview");
		treeViewHost.Enabled = enableProtectFilter;
		filterTreeView.host = treeViewHost;
		treeViewHost.Margin = Padding.Empty;
		treeViewHost.AutoSize = false;
		treeViewHost.ShowCheck = hasFilterItems;
		// The check image is offset to the tree's vertical position inside the panel.
		treeViewHost.ImageOffset = filterTreeView.treeView.Location.Y;
		this.Items.Add(treeViewHost);
		treeViewHost.Padding = new Padding(0, 3, 0, 0);
		filterTreeView.Dock = DockStyle.Fill;
		// The panel commits through this handler, which also closes the menu.
		filterTreeView.Committed += new EventHandler(this.FilterTreeView_FilterChoosed);
		// Applied after all items exist, so every top-level item gets right-aligned, unscaled
		// images.
		foreach (ToolStripItem item in this.Items)
		{
			item.ImageAlign = ContentAlignment.MiddleRight;
			item.ImageScaling = ToolStripItemImageScaling.None;
		}
		// Handles clicks on top-level items: clear, ascending and descending. Submenu clicks go to
		// the handlers attached to each submenu.
		this.ItemClicked += new ToolStripItemClickedEventHandler(TsmiSort_Clicked);
	}

	private SpreadMenuItemBase CreateColorFilterItem()
	{
		// Builds the colour filter submenu; the bool overload with true builds the colour sort
		// submenu.
		return CreateColorFilterItem(false);
	}

	/// <summary>
	/// Fills match when Equals says so, or when both are solid with the same pattern colour. Two
	/// solid fills with the same pattern colour but different background colours therefore count as
	/// equal.
	/// </summary>
	private bool FillEquals(Fill a, Fill b)
	{
		if (a.Equals(b))
		{
			return true;
		}
		if (a.PatternType == b.PatternType && a.PatternType == PatternType.Solid)
		{
			if (a.PatternColor.Equals(b.PatternColor))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds the colour filter or sort submenu with sections for cell colours, font colours and
	/// icons. Each section shows up to five items, a "none" item and a More item. Checks come from
	/// the active colour or icon filter in filter mode, or from _checkSort fields on this column in
	/// sort mode. The isBy flags also check the parent item.
	/// </summary>
	private SpreadMenuItemBase CreateColorFilterItem(bool isSort)
	{
		SpreadMenuItemBase tsmi = this.CreateMenuItem(isSort ? "ColorSort" : "ColorFilters", isSort ? ResourceStrings3.GetString("ContextMenu.ColorSort") : ResourceStrings3.GetString("ContextMenu.ColorFilter"));

		bool isByFont = false;
		bool isByCell = false;
		bool isByIcon = false;
		// ARGB of the active font filter colour; it stays 0 otherwise, and the Automatic item is
		// checked when a font filter yields 0.
		int color = 0;
		Fill currentCellColor = Fill.NoFill;
		int columnIndex = sheetView.HasColumnMapping ? sheetView.GetModelColumnFromViewColumn(this.index) : this.index;
		Workbook workbook = this.sheetView.Worksheet.WorkbookImpl;

		ConditionalFormattingIconSetIndex currentIcon = ConditionalFormattingIconSetIndex.NoIcon;
		// Empty, so item names are the bare strings that ColorFilter_Clicked compares against.
		string tagPrefix = string.Empty;
		if (!isSort)
		{
			ColorFilter filter = _filter is ColorFilter ? (ColorFilter)_filter : null;

			if (filter != null)
			{
				// One assignment sets both flags: isByCell takes ByFillColor and isByFont its
				// negation, and the font branch runs when the filter is not by fill.
				if (isByFont = !(isByCell = filter.ByFillColor))
				{
					color = (filter.FontColor).ToDrawingColor(workbook).ToArgb();
				}
				else
				{
					currentCellColor = filter.Fill;
					// Resolves the filter's fill to ARGB colours so it can be compared with the
					// listed fills in FillEquals.
					currentCellColor = workbook.WorkbookSet.ColorManager.ToArgb(workbook, ref currentCellColor);
				}
			}
			else if (_filter is IconFilter)
			{
				isByIcon = true;
				currentIcon = new ConditionalFormattingIconSetIndex(((IconFilter)_filter).Icon);
			}
		}

		// A single fill is listed only when it is the active fill filter or a no-fill option sits
		// beside it.
		if (this.cellColorLabels != null && (this.cellColorLabels.Length > 1 || (this.cellColorLabels.Length == 1 && (isByCell || this.showNoFill))))
		{
			DisabledHeaderMenuItem cellColorTitle = CreateHeaderItem(isSort ? ResourceStrings3.GetString("ContextMenu.SortByCellColor") : ResourceStrings3.GetString("ColorFilter.byCellLabel"), true);
			cellColorTitle.Image = placeholderImage;
			cellColorTitle.ImageScaling = ToolStripItemImageScaling.None;
			tsmi.DropDownItems.Add(cellColorTitle);
			int length = this.cellColorLabels.Length;
			bool hasFilterItemOneRow = false;
			// The first five fills become swatches, and later ones are only scanned to decide
			// whether More should be checked. If a visible swatch matched, the flag is cleared at
			// index 5 and the scan stops. Otherwise a match among the hidden fills sets it. With
			// seven fills and the seventh active, fills 5 and 6 are scanned and More ends up
			// checked.
			for (int i = 0; i < length; ++i)
			{
				Fill fill = this.cellColorLabels[i];
				if (i < 5)
				{
					FillSwatchMenuItem cellColorItem = CreateFillSwatchItem(workbook);
					// The name carries the total count, for example "BackColor7".
					// ColorFilter_Clicked treats any name containing "BackColor" as a cell colour
					// and every other swatch as a font colour.
					cellColorItem.Name = tagPrefix + "BackColor" + length.ToString();
					// The swatch keeps its fill in SuppressCheckMark; handlers read it back from
					// there.
					cellColorItem.SuppressCheckMark = fill;//set the fill to the color item

					if (isSort)
					{
						// Any background sort field on this column marks the section as in use,
						// and a field with an equal fill checks this swatch.
						if (this._checkSort.Count != 0)
						{
							for (int j = 0; j < _checkSort.Count; j++)
							{
								ISortField sortField = ((ISort)_checkSort).SortFields[j];
								if (sortField.Key.Column == columnIndex && sortField.SortOn == SortOn.Background)
								{
									isByCell = true;
									Fill saveFill = ((IInterior)sortField.SortOnValue).ToFill();
									saveFill = workbook.WorkbookSet.ColorManager.ToArgb(workbook, ref saveFill);
									if (FillEquals(saveFill, fill))
									{
										cellColorItem.Checked = true;
										break;
									}
								}
							}
						}
					}
					else if (isByCell && FillEquals(fill, currentCellColor))
					{
						cellColorItem.Checked = hasFilterItemOneRow = true;
					}
					tsmi.DropDownItems.Add(cellColorItem);
				}
				else
				{
					if (hasFilterItemOneRow)
					{
						hasFilterItemOneRow = false;
						break;
					}
					if (isSort)
					{
						if (this._checkSort.Count != 0)
						{
							for (int j = 0; j < _checkSort.Count; j++)
							{
								ISortField sortField = ((ISort)_checkSort).SortFields[j];
								if (sortField.Key.Column == columnIndex && sortField.SortOn == SortOn.Background)
								{
									isByCell = true;
									Fill saveFill = ((IInterior)sortField.SortOnValue).ToFill();
									saveFill = workbook.WorkbookSet.ColorManager.ToArgb(workbook, ref saveFill);
									if (FillEquals(saveFill, fill))
									{
										hasFilterItemOneRow = true;
										break;
									}
								}
							}
						}
						if (hasFilterItemOneRow)
						{
							break;
						}
					}
					else if (isByCell && fill == currentCellColor)
					{
						hasFilterItemOneRow = true;
						break;
					}
				}
			}
			// Checked in sort mode by a background field whose fill is no fill, and in filter mode
			// when the active fill filter resolves to no fill.
			if (this.showNoFill)
			{
				SpreadMenuItemBase noFillItem = CreateMenuItem(tagPrefix + "NoFill", ResourceStrings3.GetString("ContextMenu.NoFill"));
				if (isSort)
				{
					if (this._checkSort.Count != 0)
					{
						for (int j = 0; j < _checkSort.Count; j++)
						{
							ISortField sortField = ((ISort)_checkSort).SortFields[j];
							if (sortField.Key.Column == columnIndex && sortField.SortOn == SortOn.Background)
							{
								isByCell = true;
								if (((IInterior)sortField.SortOnValue).ToFill().IsNoFill())
								{
									noFillItem.Checked = true;
									break;
								}
							}
						}
					}
				}
				else if (isByCell && currentCellColor.IsNoFill())
				{
					noFillItem.Checked = true;
				}
				tsmi.DropDownItems.Add(noFillItem);
			}
			// More appears only beyond five colours; it is checked when the active colour is among
			// the hidden ones.
			if (length > 5)
			{
				SpreadMenuItemBase moreCellColorItem = CreateMenuItem(tagPrefix + "MoreCellColors", ResourceStrings3.GetString("ContextMenu.MoreCellColors"));
				if (hasFilterItemOneRow)
				{
					moreCellColorItem.Checked = true;
				}
				tsmi.DropDownItems.Add(moreCellColorItem);
			}
		}
		// Same layout as the cell colour section, for font colours, and compared as ARGB integers.
		if (this.fontColorLabels != null && (this.fontColorLabels.Length > 1 || (this.fontColorLabels.Length == 1 && (isByFont || this.showNoFont))))
		{
			DisabledHeaderMenuItem fontColorTitle = CreateHeaderItem(isSort ? ResourceStrings3.GetString("ContextMenu.SortByFontColor") : ResourceStrings3.GetString("ColorFilter.byFontLabel"), true);
			fontColorTitle.Image = placeholderImage;
			fontColorTitle.ImageScaling = ToolStripItemImageScaling.None;
			tsmi.DropDownItems.Add(fontColorTitle);
			int length = this.fontColorLabels.Length;
			bool hasFilterItemOneRow = false;
			for (int i = 0; i < length; ++i)
			{
				var c = fontColorLabels[i].ToDrawingColor(workbook);

				if (i < 5)
				{
					// Filter by a specific Color
					FillSwatchMenuItem fontColorItem = CreateFillSwatchItem(workbook);
					// "ForeColor" names contain no "BackColor", so clicks on these swatches build
					// font colour filters or foreground sort fields.
					fontColorItem.Name = tagPrefix + "ForeColor" + length.ToString();
					// A solid fill with both colours set to the font colour; handlers take
					// PatternColor back out of it.
					fontColorItem.SuppressCheckMark = new Fill(PatternType.Solid, fontColorLabels[i], fontColorLabels[i]);
					if (isSort)
					{
						if (this._checkSort.Count != 0)
						{
							for (int j = 0; j < _checkSort.Count; j++)
							{
								ISortField sortField = ((ISort)_checkSort).SortFields[j];
								// Foreground sort values are colours, so they are compared after
								// conversion to ARGB.
								if (sortField.Key.Column == columnIndex && sortField.SortOn == SortOn.Foreground)
								{
									isByFont = true;
									if (((Color)sortField.SortOnValue).ToDrawingColor(sheetView.Worksheet.WorkbookImpl).ToArgb() == c.ToArgb())
									{
										fontColorItem.Checked = true;
										break;
									}
								}
							}
						}
					}
					else if (isByFont && c.ToArgb() == color)
					{
						fontColorItem.Checked = hasFilterItemOneRow = true;
					}
					tsmi.DropDownItems.Add(fontColorItem);
				}
				else
				{
					if (hasFilterItemOneRow)
					{
						hasFilterItemOneRow = false;
						break;
					}
					if (isSort)
					{
						if (this._checkSort.Count != 0)
						{
							for (int j = 0; j < _checkSort.Count; j++)
							{
								ISortField sortField = ((ISort)_checkSort).SortFields[j];
								if (sortField.Key.Column == columnIndex && sortField.SortOn == SortOn.Foreground)
								{
									isByFont = true;
									if (((Color)sortField.SortOnValue).ToDrawingColor(sheetView.Worksheet.WorkbookImpl).ToArgb() == c.ToArgb())
									{
										hasFilterItemOneRow = true;
										break;
									}
								}
							}
						}
						if (hasFilterItemOneRow)
						{
							break;
						}
					}
					else if (isByFont && c.ToArgb() == color)
					{
						hasFilterItemOneRow = true;
						break;
					}
				}
			}
			if (this.showNoFont)
			{
				// Named "Automatic"; the handlers map it to Color.Auto.
				SpreadMenuItemBase autoFontItem = CreateMenuItem(tagPrefix + "Automatic", ResourceStrings3.GetString("ContextMenu.Automatic"));
				if (isSort)
				{
					if (this._checkSort.Count != 0)
					{
						for (int j = 0; j < _checkSort.Count; j++)
						{
							ISortField sortField = ((ISort)_checkSort).SortFields[j];
							if (sortField.Key.Column == columnIndex && sortField.SortOn == SortOn.Foreground)
							{
								isByFont = true;
								if (((Color)sortField.SortOnValue).IsAutoColor())
								{
									autoFontItem.Checked = true;
									break;
								}
							}
						}
					}
				}
				else if (isByFont && color == 0)
				{
					autoFontItem.Checked = true;
				}
				tsmi.DropDownItems.Add(autoFontItem);
			}
			if (length > 5)
			{
				SpreadMenuItemBase moreFontColorItem = CreateMenuItem(tagPrefix + "MoreFontColors", ResourceStrings3.GetString("ContextMenu.MoreFontColors"));
				if (hasFilterItemOneRow)
				{
					moreFontColorItem.Checked = true;
				}
				tsmi.DropDownItems.Add(moreFontColorItem);
			}
		}
		// Icons show a section when there is more than one, or when a no-icon option exists.
		if (this.iconLabels != null && (this.iconLabels.Length > 1 || this.showNoIcon))
		{
			DisabledHeaderMenuItem iconTitle = CreateHeaderItem(isSort ? ResourceStrings3.GetString("ContextMenu.SortByIcon") : ResourceStrings3.GetString("IconFilter.Label"), true);
			iconTitle.Image = placeholderImage;
			iconTitle.ImageScaling = ToolStripItemImageScaling.None;
			tsmi.DropDownItems.Add(iconTitle);
			int length = this.iconLabels.Length;
			bool hasFilterItemOneRow = false;
			for (int i = 0; i < length; ++i)
			{
				ConditionalFormattingIconSetIndex iconset = this.iconLabels[i];
				if (i < 5)
				{
					ConditionalIconMenuItem IconItem = CreateIconItem();
					IconItem.Name = tagPrefix + "Icon" + length.ToString();
					// The icon item keeps its icon index in SuppressCheckMark, converted with
					// ToCfIcon when a filter or sort field is built.
					IconItem.SuppressCheckMark = iconset;
					if (isSort)
					{
						if (this._checkSort.Count != 0)
						{
							for (int j = 0; j < _checkSort.Count; j++)
							{
								ISortField sortField = ((ISort)_checkSort).SortFields[j];
								if (sortField.Key.Column == columnIndex && sortField.SortOn == SortOn.Icon)
								{
									isByIcon = true;
									// Icon sort values are CfIcon objects, compared with the
									// item's icon converted the same way.
									if (((CfIcon)sortField.SortOnValue).Equals(iconset.ToCfIcon()))
									{
										IconItem.Checked = true;
										break;
									}
								}
							}
						}
					}
					else if (isByIcon && currentIcon == iconset)
					{
						IconItem.Checked = hasFilterItemOneRow = true;
					}
					tsmi.DropDownItems.Add(IconItem);
				}
				else
				{
					if (hasFilterItemOneRow)
					{
						hasFilterItemOneRow = false;
						break;
					}
					if (isSort)
					{
						if (this._checkSort.Count != 0)
						{
							for (int j = 0; j < _checkSort.Count; j++)
							{
								ISortField sortField = ((ISort)_checkSort).SortFields[j];
								if (sortField.Key.Column == columnIndex && sortField.SortOn == SortOn.Icon)
								{
									isByIcon = true;
									if (((CfIcon)sortField.SortOnValue).Equals(iconset.ToCfIcon()))
									{
										hasFilterItemOneRow = true;
										break;
									}
								}
							}
						}
						if (hasFilterItemOneRow)
						{
							break;
						}
					}
					else if (isByIcon && iconset == currentIcon)
					{
						hasFilterItemOneRow = true;
						break;
					}
				}
			}
			if (this.showNoIcon)
			{
				// Named "NoCellIcon"; handlers map it to CfIcon.NoIcon.
				SpreadMenuItemBase noIconItem = CreateMenuItem(tagPrefix + "NoCellIcon", ResourceStrings3.GetString("IconFilter.Value"));
				if (isSort)
				{
					if (this._checkSort.Count != 0)
					{
						for (int j = 0; j < _checkSort.Count; j++)
						{
							ISortField sortField = ((ISort)_checkSort).SortFields[j];
							if (sortField.Key.Column == columnIndex && sortField.SortOn == SortOn.Icon)
							{
								isByIcon = true;
								if (((CfIcon)sortField.SortOnValue).IsNoIcon())
								{
									isByIcon = noIconItem.Checked = true;
									break;
								}
							}
						}
					}
				}
				else if (isByIcon && currentIcon.IsNoIcon)
				{
					noIconItem.Checked = true;
				}
				tsmi.DropDownItems.Add(noIconItem);
			}
			if (length > 5)
			{
				SpreadMenuItemBase moreIconsItem = CreateMenuItem(tagPrefix + "MoreCellIcons", ResourceStrings3.GetString("ContextMenu.MoreCellIcons"));
				if (hasFilterItemOneRow)
				{
					moreIconsItem.Checked = true;
				}
				tsmi.DropDownItems.Add(moreIconsItem);
			}
		}
		// The parent item is checked when any section found its kind in use, even if the matching
		// colour was not listed.
		if (isByFont || isByCell || isByIcon)
		{
			tsmi.Checked = true;
		}
		// Only the sort submenu ends with Custom Sort, after a separator when sections exist above
		// it.
		if (isSort)
		{
			if (tsmi.DropDownItems.Count > 0)
			{
				tsmi.DropDownItems.Add(new NonSelectableSeparator());
			}
			SpreadMenuItemBase tsmiCustomSortMenu = CreateMenuItem(tagPrefix + "CustomSort", ResourceStrings3.GetString("ContextMenu.CustomSort"));
			tsmiCustomSortMenu.Image = placeholderImage;
			tsmiCustomSortMenu.ImageScaling = ToolStripItemImageScaling.None;
			tsmi.DropDownItems.Add(tsmiCustomSortMenu);
		}
		// Filter and sort submenus share one handler, which branches on the sender's Name.
		tsmi.DropDownItemClicked += new ToolStripItemClickedEventHandler(ColorFilter_Clicked);
		return tsmi;
	}
	/// <summary>
	/// Adds the date operator and period items. The period names match DynamicFilterType names,
	/// because DateFilter_Clicked parses them with Enum.Parse and CheckMatchingItem finds them by
	/// that type's ToString.
	/// </summary>
	private void AddDateTreeViewItem(ref SpreadMenuItemBase tsmi)
	{
		tsmi.DropDownItems.Add(CreateMenuItem("Equal", ResourceStrings3.GetString("ContextMenu.Equals")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("LessThan", ResourceStrings3.GetString("ContextMenu.Before")));
		tsmi.DropDownItems.Add(CreateMenuItem("GreaterThan", ResourceStrings3.GetString("ContextMenu.After")));
		tsmi.DropDownItems.Add(CreateMenuItem("Between", ResourceStrings3.GetString("ContextMenu.Between")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("Tomorrow", ResourceStrings3.GetString("ContextMenu.Tomorrow")));
		tsmi.DropDownItems.Add(CreateMenuItem("Today", ResourceStrings3.GetString("ContextMenu.Today")));
		tsmi.DropDownItems.Add(CreateMenuItem("Yesterday", ResourceStrings3.GetString("ContextMenu.Yesterday")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("NextWeek", ResourceStrings3.GetString("ContextMenu.NextWeek")));
		tsmi.DropDownItems.Add(CreateMenuItem("ThisWeek", ResourceStrings3.GetString("ContextMenu.ThisWeek")));
		tsmi.DropDownItems.Add(CreateMenuItem("LastWeek", ResourceStrings3.GetString("ContextMenu.LastWeek")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("NextMonth", ResourceStrings3.GetString("ContextMenu.NextMonth")));
		tsmi.DropDownItems.Add(CreateMenuItem("ThisMonth", ResourceStrings3.GetString("ContextMenu.ThisMonth")));
		tsmi.DropDownItems.Add(CreateMenuItem("LastMonth", ResourceStrings3.GetString("ContextMenu.LastMonth")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("NextQuarter", ResourceStrings3.GetString("ContextMenu.NextQuarter")));
		tsmi.DropDownItems.Add(CreateMenuItem("ThisQuarter", ResourceStrings3.GetString("ContextMenu.ThisQuarter")));
		tsmi.DropDownItems.Add(CreateMenuItem("LastQuarter", ResourceStrings3.GetString("ContextMenu.LastQuarter")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("NextYear", ResourceStrings3.GetString("ContextMenu.NextYear")));
		tsmi.DropDownItems.Add(CreateMenuItem("ThisYear", ResourceStrings3.GetString("ContextMenu.ThisYear")));
		tsmi.DropDownItems.Add(CreateMenuItem("LastYear", ResourceStrings3.GetString("ContextMenu.LastYear")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("YearToDate", ResourceStrings3.GetString("ContextMenu.YearToDate")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());

	}
	/// <summary>
	/// The handler is attached both to the period submenu and to this submenu, so Q and M clicks
	/// reach DateFilter_Clicked. A click on the period item itself matches no case there and does
	/// nothing.
	/// </summary>
	private SpreadMenuItemBase CreateDateFilterItem(bool checkItems, ToolStripItemClickedEventHandler handler)
	{
		SpreadMenuItemBase tsmi = this.CreateMenuItem("DateFilters", ResourceStrings3.GetString("ContextMenu.DateFilter"));
		this.AddDateTreeViewItem(ref tsmi);
		SpreadMenuItemBase subMenuitem = CreateDateMenuItem();
		subMenuitem.DropDownItemClicked += handler;
		tsmi.DropDownItems.Add(subMenuitem);
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("CustomFilter", ResourceStrings3.GetString("ContextMenu.CustomFilter")));
		// The first item gets the placeholder image.
		tsmi.DropDownItems[0].Image = placeholderImage;
		tsmi.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;
		tsmi.DropDownItemClicked += handler;

		//set the states of submenu
		if (!checkItems)
		{
			// Submenu checks are set only when the value list does not already represent the
			// active filter.
			this.CheckMatchingItem(ref tsmi, this._filter);
		}
		return tsmi;
	}
	/// <summary>
	/// Quarter and month items named Q1 to Q4 and M1 to M12, the same spellings as the
	/// DynamicFilterType values.
	/// </summary>
	private SpreadMenuItemBase CreateDateMenuItem()
	{
		SpreadMenuItemBase tsmi = this.CreateMenuItem("AllDatesInThePeriod", ResourceStrings3.GetString("ContextMenu.AllDatesInThePeroid"));
		tsmi.DropDownItems.Add(CreateMenuItem("Q1", ResourceStrings3.GetString("ContextMenu.Q1")));
		tsmi.DropDownItems.Add(CreateMenuItem("Q2", ResourceStrings3.GetString("ContextMenu.Q2")));
		tsmi.DropDownItems.Add(CreateMenuItem("Q3", ResourceStrings3.GetString("ContextMenu.Q3")));
		tsmi.DropDownItems.Add(CreateMenuItem("Q4", ResourceStrings3.GetString("ContextMenu.Q4")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("M1", ResourceStrings3.GetString("ContextMenu.M1")));
		tsmi.DropDownItems.Add(CreateMenuItem("M2", ResourceStrings3.GetString("ContextMenu.M2")));
		tsmi.DropDownItems.Add(CreateMenuItem("M3", ResourceStrings3.GetString("ContextMenu.M3")));
		tsmi.DropDownItems.Add(CreateMenuItem("M4", ResourceStrings3.GetString("ContextMenu.M4")));
		tsmi.DropDownItems.Add(CreateMenuItem("M5", ResourceStrings3.GetString("ContextMenu.M5")));
		tsmi.DropDownItems.Add(CreateMenuItem("M6", ResourceStrings3.GetString("ContextMenu.M6")));
		tsmi.DropDownItems.Add(CreateMenuItem("M7", ResourceStrings3.GetString("ContextMenu.M7")));
		tsmi.DropDownItems.Add(CreateMenuItem("M8", ResourceStrings3.GetString("ContextMenu.M8")));
		tsmi.DropDownItems.Add(CreateMenuItem("M9", ResourceStrings3.GetString("ContextMenu.M9")));
		tsmi.DropDownItems.Add(CreateMenuItem("M10", ResourceStrings3.GetString("ContextMenu.M10")));
		tsmi.DropDownItems.Add(CreateMenuItem("M11", ResourceStrings3.GetString("ContextMenu.M11")));
		tsmi.DropDownItems.Add(CreateMenuItem("M12", ResourceStrings3.GetString("ContextMenu.M12")));
		tsmi.DropDownItems[0].Image = placeholderImage;
		tsmi.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;
		return tsmi;
	}
	/// <summary>
	/// Number operators plus Top 10 and above or below average; names are matched by
	/// NumberFilter_Clicked and CheckMatchingItem.
	/// </summary>
	private SpreadMenuItemBase CreateNumberFilterItem(bool checkItems)
	{
		SpreadMenuItemBase tsmi = this.CreateMenuItem("NumberFilters", ResourceStrings3.GetString("ContextMenu.NumberFilter"));
		tsmi.DropDownItems.Add(CreateMenuItem("Equal", ResourceStrings3.GetString("ContextMenu.Equals")));
		tsmi.DropDownItems.Add(CreateMenuItem("NotEqual", ResourceStrings3.GetString("ContextMenu.DoesNotEqual")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("GreaterThan", ResourceStrings3.GetString("ContextMenu.GreaterThan")));
		tsmi.DropDownItems.Add(CreateMenuItem("GreaterThanOrEqual", ResourceStrings3.GetString("ContextMenu.GreaterThanOrEqualTo")));
		tsmi.DropDownItems.Add(CreateMenuItem("LessThan", ResourceStrings3.GetString("ContextMenu.LessThan")));
		tsmi.DropDownItems.Add(CreateMenuItem("LessThanOrEqual", ResourceStrings3.GetString("ContextMenu.LessThanOrEqualTo")));
		tsmi.DropDownItems.Add(CreateMenuItem("Between", ResourceStrings3.GetString("ContextMenu.Between")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("Top10", ResourceStrings3.GetString("ContextMenu.Top10")));
		tsmi.DropDownItems.Add(CreateMenuItem("AboveAverage", ResourceStrings3.GetString("ContextMenu.AboveAverage")));
		tsmi.DropDownItems.Add(CreateMenuItem("BelowAverage", ResourceStrings3.GetString("ContextMenu.BelowAverage")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("CustomFilter", ResourceStrings3.GetString("ContextMenu.CustomFilter")));
		tsmi.DropDownItems[0].Image = placeholderImage;
		tsmi.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;
		// Names such as "GreaterThanOrEqual" are parsed as CustomAutoFilterType in
		// NumberFilter_Clicked, so renaming an item breaks that parse.
		tsmi.DropDownItemClicked += new ToolStripItemClickedEventHandler(NumberFilter_Clicked);

		//set the states of submenu
		if (!checkItems)
		{
			this.CheckMatchingItem(ref tsmi, this._filter);
		}
		return tsmi;
	}
	/// <summary>
	/// Text operators; the wildcard forms BeginsWith, EndsWith, Contains and DoesNotContain are
	/// recognised back by CheckMatchingItem.
	/// </summary>
	private SpreadMenuItemBase CreateTextFilterItem(bool checkItems)
	{
		SpreadMenuItemBase tsmi = this.CreateMenuItem("TextFilters", ResourceStrings3.GetString("ContextMenu.TextFilter"));
		tsmi.DropDownItems.Add(CreateMenuItem("Equal", ResourceStrings3.GetString("ContextMenu.Equals")));
		tsmi.DropDownItems.Add(CreateMenuItem("NotEqual", ResourceStrings3.GetString("ContextMenu.DoesNotEqual")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("BeginsWith", ResourceStrings3.GetString("ContextMenu.BeginsWith")));
		tsmi.DropDownItems.Add(CreateMenuItem("EndsWith", ResourceStrings3.GetString("ContextMenu.EndsWith")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("Contains", ResourceStrings3.GetString("ContextMenu.Contains")));
		tsmi.DropDownItems.Add(CreateMenuItem("DoesNotContain", ResourceStrings3.GetString("ContextMenu.DoesNotContains")));
		tsmi.DropDownItems.Add(new NonSelectableSeparator());
		tsmi.DropDownItems.Add(CreateMenuItem("CustomFilter", ResourceStrings3.GetString("ContextMenu.CustomFilter")));
		tsmi.DropDownItemClicked += new ToolStripItemClickedEventHandler(TextFilter_Clicked);
		tsmi.DropDownItems[0].Image = placeholderImage;
		tsmi.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;

		//set the states of submenu
		if (!checkItems)
		{
			this.CheckMatchingItem(ref tsmi, this._filter);
		}
		return tsmi;
	}

	/// <summary>
	/// Works out which submenu item represents the given filter, checks it and the submenu, and
	/// stores it in the submenu's Tag. A filter that matches no item falls back to CustomFilter.
	/// Filters other than dynamic, Top 10, multi-value or custom leave the submenu untouched.
	/// </summary>
	internal void CheckMatchingItem(ref SpreadMenuItemBase tsmi, Filter filterItem)
	{
		object tsmiSelect = null;

		if (filterItem is DynamicFilter)
		{
			DynamicFilter dyFilter = filterItem as DynamicFilter;
			// The GrapeCity type is converted to the FarPoint enum, whose names match the item
			// names.
			DynamicFilterType valueType = FilterHelpers.ToFarPointDynamicFilterType(dyFilter.Type);
			switch (valueType)
			{
				case DynamicFilterType.AboveAverage:
					tsmiSelect = tsmi.DropDownItems["AboveAverage"];
					break;
				case DynamicFilterType.BelowAverage:
					tsmiSelect = tsmi.DropDownItems["BelowAverage"];
					break;
				case DynamicFilterType.M1:
				case DynamicFilterType.M2:
				case DynamicFilterType.M3:
				case DynamicFilterType.M4:
				case DynamicFilterType.M5:
				case DynamicFilterType.M6:
				case DynamicFilterType.M7:
				case DynamicFilterType.M8:
				case DynamicFilterType.M9:
				case DynamicFilterType.M10:
				case DynamicFilterType.M11:
				case DynamicFilterType.M12:
				case DynamicFilterType.Q1:
				case DynamicFilterType.Q2:
				case DynamicFilterType.Q3:
				case DynamicFilterType.Q4:
					// A period filter checks both the AllDatesInThePeriod parent and its sub-item,
					// for example M3.
					tsmiSelect = tsmi.DropDownItems["AllDatesInThePeriod"];
					if (tsmiSelect is SpreadMenuItemBase)
					{
						((SpreadMenuItemBase)tsmiSelect).Checked = true;
						tsmiSelect = ((SpreadMenuItemBase)tsmiSelect).DropDownItems[valueType.ToString()];
					}
					break;
				default:
					// Other dynamic types are looked up by name, for example Today. In a number
					// submenu a date period has no item, so the lookup yields null and the
					// CustomFilter fallback applies.
					tsmiSelect = tsmi.DropDownItems[valueType.ToString()];
					break;
			}
		}
		else if (filterItem is Top10Filter)
		{
			tsmiSelect = tsmi.DropDownItems["Top10"];
		}
		else if (filterItem is MultiValuesFilter)
		{
			MultiValuesFilter filter = filterItem as MultiValuesFilter;
			// Two or more items show as CustomFilter. An empty filter without blanks shows as
			// NotEqual, and one item or blanks alone show as Equal.
			int count = filter.DateGroupItemCount + filter.TextItemCount;
			if (count > 1)
			{
				tsmiSelect = tsmi.DropDownItems["CustomFilter"];
			}
			else if (count == 0 && !filter.FilterByBlank)
			{
				tsmiSelect = tsmi.DropDownItems["NotEqual"];
			}
			else
			{
				tsmiSelect = tsmi.DropDownItems["Equal"];
			}
		}
		else if (filterItem is CustomFilter)
		{
			CustomFilter filter = filterItem as CustomFilter;
			// Two criteria show as Between only for an And of >= and <=, in either order. Other
			// pairs leave nothing selected and fall back to CustomFilter.
			if (filter.Criteria1.Operator != CustomFilterOperator.None && filter.Criteria2.Operator != CustomFilterOperator.None)
			{
				if (filter.And
					&& ((filter.Criteria1.Operator == CustomFilterOperator.GreaterThanOrEqual && filter.Criteria2.Operator == CustomFilterOperator.LessThanOrEqual)
						|| (filter.Criteria1.Operator == CustomFilterOperator.LessThanOrEqual && filter.Criteria2.Operator == CustomFilterOperator.GreaterThanOrEqual)))
				{
					tsmiSelect = tsmi.DropDownItems["Between"];
				}
			}
			else if (filter.Criteria1.Operator != CustomFilterOperator.None)
			{
				CustomFilterCriteria criter = filter.Criteria1;
				// The text is stripped of a leading "*" (EndsWith) and then a trailing "*" that is
				// not "~*" (BeginsWith). "*abc*" gives Contains, "abc*" BeginsWith, "*abc"
				// EndsWith, and "abc~*" or a lone "*" Equal.
				bool IsString = criter.Value.ValueType == PrimitiveValueType.Text;
				switch (criter.Operator)
				{
					case CustomFilterOperator.Equal:
						if (IsString)
						{
							string strValue = criter.Value != null ? criter.Value.GetText(null, true) : string.Empty;
							bool bEndsWith = criter.GetStringContainWildcard() && strValue.StartsWith("*");
							if (bEndsWith) strValue = strValue.Remove(0, 1);
							bool bBeginsWith = criter.GetStringContainWildcard() && strValue.EndsWith("*") && !strValue.EndsWith("~*");
							if (bBeginsWith) strValue = strValue.Remove(strValue.Length - 1, 1);
							if (bBeginsWith && bEndsWith && strValue != string.Empty)
								tsmiSelect = tsmi.DropDownItems["Contains"];
							else if (bBeginsWith && strValue != string.Empty)
								tsmiSelect = tsmi.DropDownItems["BeginsWith"];
							else if (bEndsWith && strValue != string.Empty)
								tsmiSelect = tsmi.DropDownItems["EndsWith"];
							else
								tsmiSelect = tsmi.DropDownItems["Equal"];
						}
						else
							tsmiSelect = tsmi.DropDownItems["Equal"];
						break;
					case CustomFilterOperator.NotEqual:
						if (IsString)
						{
							// For NotEqual, stars at both ends give DoesNotContain and no stars
							// give NotEqual. A star at one end selects nothing here, so the
							// CustomFilter fallback applies.
							string strValue = criter.Value != null ? criter.Value.GetText(null, true) : string.Empty;
							bool bEndsWith = criter.GetStringContainWildcard() && strValue.StartsWith("*");
							if (bEndsWith) strValue = strValue.Remove(0, 1);
							bool bBeginsWith = criter.GetStringContainWildcard() && strValue.EndsWith("*") && !strValue.EndsWith("~*");
							if (bBeginsWith) strValue = strValue.Remove(strValue.Length - 1, 1);
							if (bBeginsWith && bEndsWith && strValue != string.Empty)
								tsmiSelect = tsmi.DropDownItems["DoesNotContain"];
							else if (!bBeginsWith && !bEndsWith || strValue == string.Empty)
								tsmiSelect = tsmi.DropDownItems["NotEqual"];
						}
						else
							tsmiSelect = tsmi.DropDownItems["NotEqual"];
						break;
					case CustomFilterOperator.GreaterThan:
						tsmiSelect = tsmi.DropDownItems["GreaterThan"];
						break;
					case CustomFilterOperator.GreaterThanOrEqual:
						tsmiSelect = tsmi.DropDownItems["GreaterThanOrEqual"];
						break;
					case CustomFilterOperator.LessThan:
						tsmiSelect = tsmi.DropDownItems["LessThan"];
						break;
					case CustomFilterOperator.LessThanOrEqual:
						tsmiSelect = tsmi.DropDownItems["LessThanOrEqual"];
						break;
					default:
						break;
				}
			}
		}
		else
			return;
		// Any recognised filter without a specific item shows as CustomFilter.
		if (tsmiSelect == null && filterItem != null)
		{
			tsmiSelect = tsmi.DropDownItems["CustomFilter"];
		}
		// A ClearMenuStrip item is looked up inside this submenu; its Enabled state follows
		// whether something was selected.
		SpreadMenuItemBase clearItem = tsmi.DropDownItems["ClearMenuStrip"] as SpreadMenuItemBase;
		if (tsmiSelect is SpreadMenuItemBase)
		{
			((SpreadMenuItemBase)tsmiSelect).Checked = true;
			tsmi.Checked = true;
			if (clearItem != null)
			{
				clearItem.Enabled = true;
			}
			// Tag holds the selected item, or null when none matched.
			tsmi.Tag = tsmiSelect;
		}

		else
		{
			tsmi.Checked = false;
			if (clearItem != null)
			{
				clearItem.Enabled = false;
			}
			tsmi.Tag = null;
		}
	}

	/// <summary>
	/// Every item made here gets unscaled, centred images, an optional Tag and the menu's padding
	/// rules.
	/// </summary>
	internal SpreadMenuItemBase CreateMenuItem(string name, string text, object tag = null)
	{
		SpreadMenuItemBase tsmi = new SpreadMenuItemBase();
		tsmi.Name = name;
		tsmi.Text = text;
		tsmi.ImageScaling = ToolStripItemImageScaling.None;
		tsmi.ImageAlign = ContentAlignment.MiddleCenter;
		tsmi.Tag = tag;
		AdjustItemPadding(tsmi);
		return tsmi;
	}

	/// <summary>
	/// Header items get the same padding as ordinary items so the columns line up.
	/// </summary>
	internal DisabledHeaderMenuItem CreateHeaderItem(string text, bool b = true)
	{
		DisabledHeaderMenuItem tsmi = new DisabledHeaderMenuItem(text, b);
		AdjustItemPadding(tsmi);
		return tsmi;
	}

	private FillSwatchMenuItem CreateFillSwatchItem(Workbook workbook)
	{
		FillSwatchMenuItem tsmi = new FillSwatchMenuItem(workbook);
		AdjustItemPadding(tsmi);
		return tsmi;
	}

	private ConditionalIconMenuItem CreateIconItem()
	{
		ConditionalIconMenuItem tsmi = new ConditionalIconMenuItem();
		AdjustItemPadding(tsmi);
		return tsmi;
	}


	#endregion
	#region Dispose

	/// <summary>
	/// Releases the resources used by the <see cref="AutoFilterMenu"/> component.
	/// </summary>
	/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
	protected override void Dispose(bool disposing)
	{
		// Handlers are unhooked by item name after the base dispose. The value list host is
		// recognised by the name "treeview", and every other top-level item of menu-item type is
		// cast to SpreadMenuItemBase.
		base.Dispose(disposing);

		if (disposing)
		{
			foreach (ToolStripItem item in this.Items)
			{
				if (item is ToolStripControlHost && item.Name == "treeview")
				{
					FilterPanel tView = (FilterPanel)((ToolStripControlHost)item).Control;
					tView.Committed -= new EventHandler(this.FilterTreeView_FilterChoosed);
				}
				else if (item is ToolStripMenuItem)
				{
					SpreadMenuItemBase tsmi = (SpreadMenuItemBase)item;
					if (tsmi.Name == "LabelFilters")
					{
						tsmi.DropDownItemClicked -= new ToolStripItemClickedEventHandler(TextFilter_Clicked);
					}
					else if (tsmi.Name == "ValueFilters")
					{
						tsmi.DropDownItemClicked -= new ToolStripItemClickedEventHandler(NumberFilter_Clicked);
					}
					else if (tsmi.Name == "DateFilters")
					{
						tsmi.DropDownItemClicked -= new ToolStripItemClickedEventHandler(DateFilter_Clicked);
						SpreadMenuItemBase tsmi1 = tsmi.DropDownItems["AllDatesInThePeriod"] as SpreadMenuItemBase;
						if (tsmi1 != null)
						{
							tsmi1.DropDownItemClicked -= new ToolStripItemClickedEventHandler(DateFilter_Clicked);
						}
					}
					else if (tsmi.Name == "ColorFilters")
					{
						tsmi.DropDownItemClicked -= new ToolStripItemClickedEventHandler(ColorFilter_Clicked);
					}
				}
			}
			this.ItemClicked -= new ToolStripItemClickedEventHandler(TsmiSort_Clicked);
		}

	}

	#endregion

	#region Event handler

	/// <summary>
	/// Column-only range when the AutoFilter has no header row. With Sort.Range at column 2
	/// spanning 3 columns, the result is CellRange(-1, 2, -1, 3). Otherwise the sort range itself,
	/// or null when it is empty.
	/// </summary>
	internal CellRange GetSortRange()
	{
		GrapeCity.Spreadsheet.Reference range = sheetView.Worksheet.AutoFilter.Sort.Range;
		if (sheetView.Worksheet.AutoFilter.Range.Row == -1)
		{
			return new CellRange(-1, range.Column, -1, range.ColumnCount);
		}
		if (!range.IsEmpty())
		{
			return new CellRange(range);
		}
		return null;
	}

	/// <summary>
	/// One handler for both colour submenus: the sender's Name "ColorSort" selects sort mode. Every
	/// other name is the filter submenu.
	/// </summary>
	private void ColorFilter_Clicked(object sender, ToolStripItemClickedEventArgs e)
	{
		SpreadMenuItemBase sortClear = sender as SpreadMenuItemBase;
		bool sortLabelMenu = sortClear.Name == "ColorSort";

		SpreadWorksheet2 sheet = sheetView.Worksheet;
		Workbook workbook = sheet.WorkbookImpl;

		if (sortLabelMenu)
		{
			int sortColumn = sheetView.HasColumnMapping ? sheetView.GetModelColumnFromViewColumn(index) : index;
			// A sort is created lazily and spans the whole sheet from (0, 0). So sortColumn minus
			// Range.Column is simply the model column.
			if (this._sort == null)
			{
				this._sort = ((GrapeCity.Spreadsheet.Win.Factory)sheet.OwnerWorkbookSet.Factory).GetSort((GrapeCity.Spreadsheet.Worksheet)sheet);
				this._sort.Range = new GrapeCity.Spreadsheet.Reference(0, 0, sheet.RowCount - 1, sheet.ColumnCount - 1);
			}
			// A swatch without "BackColor" in its name is a font colour and becomes a foreground
			// field keyed by its PatternColor; a cell swatch becomes a background field keyed by
			// its whole fill. All colour sort fields are ascending.
			if (e.ClickedItem is FillSwatchMenuItem)
			{
				var cellColorLabel = e.ClickedItem as FillSwatchMenuItem;
				bool btn = !cellColorLabel.Name.Contains("BackColor");
				if (btn)
				{
					((ISort)this._sort).SortFields.Add(sortColumn - this._sort.Range.Column, SortOn.Foreground, SheetSortOrder.Ascending, SortDataOption.Normal).SortOnValue =
						cellColorLabel.SuppressCheckMark.PatternColor;
				}
				else
				{
					((ISort)this._sort).SortFields.Add(sortColumn - this._sort.Range.Column, SortOn.Background, SheetSortOrder.Ascending, SortDataOption.Normal).SortOnValue =
						cellColorLabel.SuppressCheckMark;
				}
				OnCustomSortChanged(true);
			}
			else if (e.ClickedItem is ConditionalIconMenuItem)
			{
				var iconLabel = e.ClickedItem as ConditionalIconMenuItem;
				((ISort)this._sort).SortFields.Add(sortColumn - this._sort.Range.Column, SortOn.Icon, SheetSortOrder.Ascending, SortDataOption.Normal).SortOnValue =
					iconLabel.SuppressCheckMark.ToCfIcon();
				OnCustomSortChanged(true);
			}
			else if (e.ClickedItem.Name == "NoFill")
			{
				((ISort)this._sort).SortFields.Add(sortColumn - this._sort.Range.Column, SortOn.Background, SheetSortOrder.Ascending, SortDataOption.Normal).SortOnValue = Fill.NoFill;
				OnCustomSortChanged(true);
			}
			else if (e.ClickedItem.Name == "Automatic")
			{
				((ISort)this._sort).SortFields.Add(sortColumn - this._sort.Range.Column, SortOn.Foreground, SheetSortOrder.Ascending, SortDataOption.Normal).SortOnValue = Color.Auto;
				OnCustomSortChanged(true);
			}
			else if (e.ClickedItem.Name == "NoCellIcon")
			{
				((ISort)this._sort).SortFields.Add(sortColumn - this._sort.Range.Column, SortOn.Icon, SheetSortOrder.Ascending, SortDataOption.Normal).SortOnValue = CfIcon.NoIcon;
				OnCustomSortChanged(true);
			}
			else if (e.ClickedItem.Name == "CustomSort")
			{
				// Gathers column names and FilterData lists for the sorting dialog. init adds the
				// ColorSort item only for tables or enhanced mode, so one of the two branches
				// below sets sForm.
				List<Tuple<int, string>> m_Names = new List<Tuple<int, string>>();
				List<FilterData> m_Values = new List<FilterData>();
				SortingForm sForm = null;
				if (this.tableView != null)
				{
					CellRange vRange = this.tableView.DataRange;
					Sort origSort = this.tableView.BoundTable.Sort;
					int ix = 0;
					for (int i = 0, loopTo = this.tableView.TableColumns.Count; i < loopTo; i++)
					{
						m_Names.Add(new System.Tuple<int, string>(i + vRange.Column, this.tableView.TableColumns[i].Name));
						FilterData fd = ResourceStrings3.GetFilterData(this.tableView.Owner, this.tableView.TableRowFilterInternal.SpreadCommonAutoFilter, this.tableView.DataRange.Column + i);
						m_Values.Add(fd);
					}
					// Counts leading table sort fields whose column is at most the data range's
					// last column. With fields on columns 3, 4 and 9 and Column2 of 6, ix is 2.
					for (; ix < origSort.Count; ix++)
					{
						if (((ISort)origSort).SortFields[ix].Key.Column > vRange.Column2)
							break;
					}
					// An empty table sort is passed as null so the dialog starts without fields.
					sForm = new SortingForm(m_Values, m_Names.ToArray(), this.tableView.BoundTable.Sort.Count == 0 ? null : this.tableView.BoundTable.Sort, this.tableView.HeaderRowVisible, sheetView, ix);
				}
				else if (this.enhancedMenuMode)
				{
					//range in the autofilter range.
					this.sortRange = new CellRange(sheetView.Worksheet.AutoFilter.Sort.Range);
					Sort sort = null;
					//Check the map is sorted in the ranges
					if (this._checkSort.Count != 0)
					{
						for (int i = 0; i < this._checkSort.Count; i++)
						{
							int fIndex = ((ISort)_checkSort).SortFields[i].Key.Column;
							if (this.sortRange.IntersectColumn(fIndex))
							{
								sort = this._checkSort;
								break;
							}
						}
					}
					// Without a header row, names come from the last column header row, or the
					// column name prefix plus the view index when that is empty. Columns that do
					// not allow both auto-sort and filtering are skipped. This menu's FilterData
					// is appended after the loop.
					if (this._checkSort.Range.Row == -1)
					{
						if (this.sortRange != null && this.sortRange.IntersectColumn(sortColumn))
						{
							for (int i = 0; i < sortRange.ColumnCount; i++)
							{
								int colIndex = i + sortRange.Column;
								int vIndex = sheetView.HasViewIndexes ? sheetView.GetViewColumnFromModelColumn(colIndex) : colIndex;
								if ((!sheetView.Columns[vIndex].AllowAutoSort || !sheetView.Columns[vIndex].AllowAutoFilter))
								{
									continue;
								}
								string sorterLabel = sheetView.GetColumnLabel(sheetView.ColumnHeader.RowCount - 1, vIndex);
								if (string.IsNullOrEmpty(sorterLabel))
								{
									sorterLabel = SpreadResources.ResourceStrings2.GetString("Table.ColumnNamePrefix") + " " + (vIndex).ToString();
								}
								FilterData sortFilterData2 = ResourceStrings3.GetFilterData(sheetView, sheetView.Worksheet.AutoFilter, vIndex);
								m_Values.Add(sortFilterData2);
								m_Names.Add(new System.Tuple<int, string>(colIndex, sorterLabel));
							}

						}
						m_Values.Add(this.filterData);
					}
					else
					{
						// Use the AutoFilter's range to determine the sort columns
						GrapeCity.Spreadsheet.Reference afRange = sheetView.Worksheet.AutoFilter.Range;
						// With a header row, names come from the header cells in the AutoFilter
						// range, falling back to the column header text.
						int iNameRow = afRange.Row;
						for (int i = 0, loopTo1 = afRange.ColumnCount; i < loopTo1; i++)
						{
							int iNameColumn = i + afRange.Column;
							string strName = sheetView.GetText(iNameRow, iNameColumn);
							if (string.IsNullOrEmpty(strName))
							{
								strName = FilterHelpers.GetColumnHeaderText(sheetView, iNameColumn);
							}
							m_Names.Add(new System.Tuple<int, string>(iNameColumn, strName));
							FilterData fd = ResourceStrings3.GetFilterData(sheetView, sheetView.Worksheet.AutoFilter, iNameColumn);
							m_Values.Add(fd);
						}
					}
					sForm = new SortingForm(m_Values, m_Names.ToArray(), sort, false, sheetView, null == sort ? 0 : sort.Count);
				}

				this.isDialogOpen = true;
				if (sForm.ShowDialog() == DialogResult.OK)
				{
					// A committed dialog replaces the menu's sort with the dialog's own;
					// cancelling reports a cancelled sort change.
					this._sort = sForm.Sort;
					OnCustomSortChanged(true);
				}
				else
				{
					OnCustomSortChanged(false);
				}
				this.isDialogOpen = false;
			}
			else if (e.ClickedItem.Name == "MoreCellColors")
			{
				// The dialog is preselected with the first background sort field in _checkSort,
				// whatever its column.
				Fill fill = Fill.NoFill;
				bool isContainsColor = false;
				if (this._checkSort.Count != 0)
				{
					//find the cell color
					for (int i = 0; i < this._checkSort.Count; i++)
					{
						ISortField sortField = ((ISort)_checkSort).SortFields[i];
						if (sortField.SortOn == SortOn.Background)
						{
							fill = ((IInterior)sortField.SortOnValue).ToFill();
							fill = workbook.WorkbookSet.ColorManager.ToArgb(workbook, ref fill);
							isContainsColor = true;
							break;
						}
					}

				}
				FilterDialog cfForm;
				if (isContainsColor)
					cfForm = new FilterDialog(cellColorLabels, showNoFill, false, fill, this._blankFile, sheet);
				else
					cfForm = new FilterDialog(cellColorLabels, showNoFill, false, this._blankFile, sheet);
				cfForm.UpdateLabelText();
				this.isDialogOpen = true;
				if (cfForm.ShowDialog() == DialogResult.OK)
				{
					Fill labelFill = (Fill)cfForm.SelectedValue;
					((ISort)this._sort).SortFields.Add(sortColumn - this._sort.Range.Column, SortOn.Background, SheetSortOrder.Ascending, SortDataOption.Normal).SortOnValue = labelFill;
					OnCustomSortChanged(true);
				}
				else
				{
					OnCustomSortChanged(false);
				}
				this.isDialogOpen = false;
			}
			else if (e.ClickedItem.Name == "MoreFontColors")
			{
				// Same as for cell colours, using the first foreground sort field, with font
				// colours passed to the dialog as solid fills.
				Color color = Color.Empty;
				bool isContainsColor = false;
				if (this._checkSort.Count != 0)
				{
					//find the font color
					for (int i = 0; i < this._checkSort.Count; i++)
					{
						ISortField sortField = ((ISort)_checkSort).SortFields[i];
						if (sortField.SortOn == SortOn.Foreground)
						{
							color = (Color)sortField.SortOnValue;
							isContainsColor = true;
							break;
						}
					}

				}
				FilterDialog cfForm = null;
				if (isContainsColor)
				{
					Fill fontselected = new Fill(PatternType.Solid, color, color);
					cfForm = new FilterDialog(FilterHelpers.ToFills(fontColorLabels), showNoFont, true, fontselected, this._blankFile, sheet);
				}
				else
					cfForm = new FilterDialog(FilterHelpers.ToFills(fontColorLabels), showNoFont, true, this._blankFile, sheet);
				cfForm.UpdateLabelText();
				this.isDialogOpen = true;

				if (cfForm.ShowDialog() == DialogResult.OK)
				{
					((ISort)this._sort).SortFields.Add(sortColumn - this._sort.Range.Column, SortOn.Foreground, SheetSortOrder.Ascending, SortDataOption.Normal).SortOnValue = ((Fill)cfForm.SelectedValue).PatternColor;
					OnCustomSortChanged(true);
				}
				else
				{
					OnCustomSortChanged(false);
				}
				this.isDialogOpen = false;
			}
			else if (e.ClickedItem.Name == "MoreCellIcons")
			{
				// The icon dialog gets no preselection in sort mode.
				FilterDialog cfForm = new FilterDialog(iconLabels, showNoIcon, sheetView.Worksheet);
				cfForm.UpdateLabelText();
				this.isDialogOpen = true;

				if (cfForm.ShowDialog() == DialogResult.OK)
				{
					((ISort)this._sort).SortFields.Add(sortColumn - this._sort.Range.Column, SortOn.Icon, SheetSortOrder.Ascending, SortDataOption.Normal).SortOnValue = ((ConditionalFormattingIconSetIndex)cfForm.SelectedValue).ToCfIcon();
					OnCustomSortChanged(true);
				}
				else
				{
					OnCustomSortChanged(false);
				}
				this.isDialogOpen = false;
			}
			else
				OnCustomSortChanged(false);
		}
		else
		{
			if (e.ClickedItem is FillSwatchMenuItem)
			{
				var cellColorLabel = e.ClickedItem as FillSwatchMenuItem;
				// With a header row the plain ColorFilter is used; otherwise the
				// ColorFilterAdapter, whose FilterItem must be given sheetView.
				if (this._blankFile)
				{
					if (cellColorLabel.Name.Contains("BackColor"))
					{
						this._filter = new ColorFilter(sheetView.Worksheet.WorkbookImpl, cellColorLabel.SuppressCheckMark);
					}
					else
					{
						this._filter = new ColorFilter(cellColorLabel.SuppressCheckMark.PatternColor, false);
					}
				}
				else
				{
					if (cellColorLabel.Name.Contains("BackColor"))
					{
						this._filter = new ColorFilterAdapter(sheetView.Worksheet.WorkbookImpl, cellColorLabel.SuppressCheckMark);
					}
					else
					{
						// For font colours the adapter's third argument is true when the Style
						// legacy behavior flag is set on sheetView.RalraNo.
						this._filter = new ColorFilterAdapter(cellColorLabel.SuppressCheckMark.PatternColor, false, (sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != 0);
					}
					((IFilterItemProvider)_filter).FilterItem.SheetView = sheetView;
				}
				OnCustomFilterChanged(true);
			}
			else if (e.ClickedItem is ConditionalIconMenuItem)
			{
				var iconLabel = e.ClickedItem as ConditionalIconMenuItem;
				if (this._blankFile)
				{
					// Icon filters follow the same split between plain and adapter classes.
					_filter = new IconFilter(iconLabel.SuppressCheckMark.ToCfIcon());
				}
				else
				{
					_filter = new IconFilterAdapter(iconLabel.SuppressCheckMark.ToCfIcon());
					((IFilterItemProvider)_filter).FilterItem.SheetView = sheetView;
				}
				OnCustomFilterChanged(true);
			}
			else if (e.ClickedItem.Name == "NoFill")
			{
				if (this._blankFile)
				{
					this._filter = new ColorFilter(null, Fill.NoFill);
				}
				else
				{
					this._filter = new ColorFilterAdapter(null, Fill.NoFill);
					((IFilterItemProvider)this._filter).FilterItem.SheetView = sheetView;
				}
				OnCustomFilterChanged(true);
			}
			else if (e.ClickedItem.Name == "Automatic")
			{
				if (this._blankFile)
				{
					this._filter = new ColorFilter(Color.Auto, false);
				}
				else
				{
					this._filter = new ColorFilterAdapter(Color.Auto, false, (sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != 0);
					((IFilterItemProvider)_filter).FilterItem.SheetView = sheetView;
				}
				OnCustomFilterChanged(true);
			}
			else if (e.ClickedItem.Name == "NoCellIcon")
			{
				if (this._blankFile)
				{
					this._filter = new IconFilter(CfIcon.NoIcon);
				}
				else
				{
					this._filter = new IconFilterAdapter(CfIcon.NoIcon);
					((IFilterItemProvider)_filter).FilterItem.SheetView = sheetView;
				}
				OnCustomFilterChanged(true);
			}
			else if (e.ClickedItem.Name == "MoreCellColors")
			{
				// The current fill is preselected when a colour filter is active, whether it
				// filters by fill or by font.
				FilterDialog cfForm = null;
				if (this._filter is ColorFilter)
				{
					ColorFilter filter = (ColorFilter)_filter;
					cfForm = new FilterDialog(cellColorLabels, showNoFill, false, filter.Fill, this._blankFile, sheet);
				}
				else
				{
					cfForm = new FilterDialog(cellColorLabels, showNoFill, false, this._blankFile, sheet);
				}
				this.isDialogOpen = true;

				if (cfForm.ShowDialog() == DialogResult.OK)
				{
					// The dialog builds the finished filter itself.
					this._filter = cfForm.ResultFilter;
					OnCustomFilterChanged(true);
				}
				else
					OnCustomFilterChanged(false);
				this.isDialogOpen = false;
			}
			else if (e.ClickedItem.Name == "MoreFontColors")
			{
				FilterDialog cfForm = null;

				if (this._filter is ColorFilter)
				{
					ColorFilter filter = (ColorFilter)_filter;
					Color color = filter.FontColor;
					// A fill filter passes its fill through unchanged; a font filter is turned
					// into a solid fill of its font colour for the dialog.
					Fill fontselected = filter.ByFillColor ? filter.Fill : new Fill(PatternType.Solid, color, color);
					cfForm = new FilterDialog(
						FilterHelpers.ToFills(fontColorLabels),
						showNoFont,
						true,
						fontselected,
						this._blankFile, sheet);
				}
				else
				{
					cfForm = new FilterDialog(
						FilterHelpers.ToFills(fontColorLabels),
						showNoFont,
						true,
						this._blankFile,
						sheet);
				}
				this.isDialogOpen = true;

				if (cfForm.ShowDialog() == DialogResult.OK)
				{
					this._filter = cfForm.ResultFilter;
					OnCustomFilterChanged(true);
				}
				else
					OnCustomFilterChanged(false);
				this.isDialogOpen = false;
			}
			else if (e.ClickedItem.Name == "MoreCellIcons")
			{
				FilterDialog cfForm = null;
				// The active icon is preselected only when an icon filter is current.
				if (this._filter is IconFilter)
				{
					cfForm = new FilterDialog(iconLabels,
						showNoIcon,
						new ConditionalFormattingIconSetIndex(((IconFilter)_filter).Icon),
						sheetView.Worksheet);
				}
				else
				{
					cfForm = new FilterDialog(iconLabels,
						showNoIcon,
						sheetView.Worksheet);
				}
				this.isDialogOpen = true;

				if (cfForm.ShowDialog() == DialogResult.OK)
				{
					this._filter = cfForm.ResultFilter;
					OnCustomFilterChanged(true);
				}
				else
					OnCustomFilterChanged(false);
				this.isDialogOpen = false;
			}
			else
				OnCustomFilterChanged(false);
		}
	}

	/// <summary>
	/// Handles the date submenu and its period submenu. Period names are parsed into a dynamic
	/// filter and applied at once. Operator names open CustomAutoFilterDialog with true as the
	/// third argument, where the number and text handlers pass false. Any other name does nothing.
	/// </summary>
	private void DateFilter_Clicked(object sender, ToolStripItemClickedEventArgs e)
	{
		CustomAutoFilterDialog _fForm = null;

		string name = e.ClickedItem.Name;
		switch (name)
		{
			case "Tomorrow":
			case "NextWeek":
			case "ThisWeek":
			case "LastWeek":
			case "NextYear":
			case "ThisYear":
			case "LastYear":
			case "Today":
			case "Yesterday":
			case "NextMonth":
			case "ThisMonth":
			case "LastMonth":
			case "NextQuarter":
			case "ThisQuarter":
			case "LastQuarter":
			case "YearToDate":
			case "Q1":
			case "M1":
			case "Q2":
			case "M2":
			case "Q3":
			case "M3":
			case "Q4":
			case "M4":
			case "M5":
			case "M6":
			case "M7":
			case "M8":
			case "M9":
			case "M10":
			case "M11":
			case "M12":
				if (this._blankFile)
				{
					// The item name must be a DynamicFilterType name; it is converted to the
					// GrapeCity type for the filter.
					this._filter = new DynamicFilter(FilterHelpers.ToGrapeCityDynamicFilterType((DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), e.ClickedItem.Name)));
				}
				else
				{
					this._filter = new DynamicFilterAdapter(FilterHelpers.ToGrapeCityDynamicFilterType((DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), e.ClickedItem.Name)));
					((IFilterItemProvider)_filter).FilterItem.SheetView = sheetView;
				}
				OnCustomFilterChanged(true);
				return;
			case "LessThan":
			case "Equal":
			case "GreaterThan":
			case "Between":
			case "CustomFilter":
				{
					object[] paramters;
					// The full custom dialog, prefilled with the current filter, opens when the
					// item is already checked or is CustomFilter. It also opens for Equal while a
					// multi-value filter with items and no blank filter is active, for example two
					// selected dates. Otherwise a dialog of the clicked type opens empty.
					if (((ToolStripMenuItem)e.ClickedItem).Checked || e.ClickedItem.Name == "CustomFilter"
						|| (e.ClickedItem.Name == "Equal"
						&& this._filter is MultiValuesFilter
						&& !((MultiValuesFilter)_filter).FilterByBlank
						&& ((MultiValuesFilter)_filter).DateGroupItemCount + ((MultiValuesFilter)_filter).TextItemCount > 0))
					{
						paramters = this.filterValues;
						_fForm = new CustomAutoFilterDialog(paramters, CustomAutoFilterType.CustomFilter, true, this.labelText, this._filter,
							filterData.DateValues != null ? filterData.DateValues.Length > 0 : false, sheetView, _blankFile);
					}
					else
					{
						CustomAutoFilterType caft = CustomAutoFilterType.CustomFilter;
						// The item name is parsed as CustomAutoFilterType, so these four names
						// must exist in that enum.
						caft = (CustomAutoFilterType)Enum.Parse(typeof(CustomAutoFilterType), e.ClickedItem.Name);
						paramters = this.filterValues;
						_fForm = new CustomAutoFilterDialog(paramters, caft, true, this.labelText, sheetView, _blankFile);
					}
					this.isDialogOpen = true;

					// The date dialog is shown without an owner window, unlike the number handler.
					if (_fForm.ShowDialog() == DialogResult.OK)
					{
						this._filter = _fForm.AppliedFilter;
						OnCustomFilterChanged(true);
					}
					else
						OnCustomFilterChanged(false);
					this.isDialogOpen = false;
					break;
				}
		}
	}

	/// <summary>
	/// Number submenu clicks: operators open CustomAutoFilterDialog, above or below average apply a
	/// dynamic filter at once, and Top 10 opens its own dialog.
	/// </summary>
	private void NumberFilter_Clicked(object sender, ToolStripItemClickedEventArgs e)
	{
		Form _fForm = null;
		string name = e.ClickedItem.Name;
		switch (name)
		{
			case "Equal":
			case "NotEqual":
			case "LessThan":
			case "GreaterThan":
			case "GreaterThanOrEqual":
			case "LessThanOrEqual":
			case "Between":
			case "CustomFilter":
				object[] parameters;
				// Same rule as in DateFilter_Clicked for choosing between the prefilled custom
				// dialog and a fresh dialog of the clicked type.
				if (((ToolStripMenuItem)e.ClickedItem).Checked || e.ClickedItem.Name == "CustomFilter"
					|| (e.ClickedItem.Name == "Equal"
					&& this._filter is MultiValuesFilter
					&& !((MultiValuesFilter)_filter).FilterByBlank
					&& ((MultiValuesFilter)_filter).DateGroupItemCount + ((MultiValuesFilter)_filter).TextItemCount > 0))
				{
					parameters = this.filterValues;
					_fForm = new CustomAutoFilterDialog(parameters, CustomAutoFilterType.CustomFilter, false, this.labelText, this._filter,
						filterData.DateValues != null ? filterData.DateValues.Length > 0 : false, sheetView, _blankFile);
				}
				else
				{
					parameters = this.filterValues;
					_fForm = new CustomAutoFilterDialog(parameters, (CustomAutoFilterType)Enum.Parse(typeof(CustomAutoFilterType), e.ClickedItem.Name), false, this.labelText, sheetView, _blankFile);
				}
				this.isDialogOpen = true;

				// Shown with the first owning spread as its owner.
				if (_fForm.ShowDialog(sheetView.GetFirstOwnerSpread()) == DialogResult.OK)
				{
					this._filter = (_fForm as CustomAutoFilterDialog).AppliedFilter;
					OnCustomFilterChanged(true);
				}
				else
					OnCustomFilterChanged(false);
				this.isDialogOpen = false;
				break;
			case "AboveAverage":
			case "BelowAverage":
				if (this._blankFile)
				{
					this._filter = new DynamicFilter(FilterHelpers.ToGrapeCityDynamicFilterType((DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), e.ClickedItem.Name)));
				}
				else
				{
					this._filter = new DynamicFilterAdapter(FilterHelpers.ToGrapeCityDynamicFilterType((DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), e.ClickedItem.Name)));
					((IFilterItemProvider)_filter).FilterItem.SheetView = sheetView;
				}
				OnCustomFilterChanged(true);
				return;
			case "Top10":
				_fForm = new Top10FilterDialog2(this._filter, this.sheetView, this._blankFile);
				this.isDialogOpen = true;

				// The Top 10 dialog gets the current filter for prefilling and is owned by the
				// top-level control of sheetView.RalraNo.
				if (_fForm.ShowDialog(sheetView.RalraNo.TopLevelControl) == DialogResult.OK)
				{
					this._filter = (_fForm as Top10FilterDialog2).Filter;
					OnCustomFilterChanged(true);
				}
				else
					OnCustomFilterChanged(false);
				this.isDialogOpen = false;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Text submenu clicks; every listed name opens CustomAutoFilterDialog, using the same rule as
	/// the date handler for when to prefill it.
	/// </summary>
	private void TextFilter_Clicked(object sender, ToolStripItemClickedEventArgs e)
	{
		CustomAutoFilterDialog _fForm = null;
		string name = e.ClickedItem.Name;
		switch (name)
		{
			case "Equal":
			case "NotEqual":
			case "EndsWith":
			case "Contains":
			case "BeginsWith":
			case "DoesNotContain":
			case "CustomFilter":
				object[] parameters;
				if (((ToolStripMenuItem)e.ClickedItem).Checked || e.ClickedItem.Name == "CustomFilter"
					|| (e.ClickedItem.Name == "Equal"
					&& this._filter is MultiValuesFilter
					&& !((MultiValuesFilter)_filter).FilterByBlank
					&& ((MultiValuesFilter)_filter).DateGroupItemCount + ((MultiValuesFilter)_filter).TextItemCount > 0))
				{
					parameters = this.filterValues;
					_fForm = new CustomAutoFilterDialog(parameters, CustomAutoFilterType.CustomFilter, false, this.labelText, this._filter,
						filterData.DateValues != null ? filterData.DateValues.Length > 0 : false, sheetView, _blankFile);
				}
				else
				{
					parameters = this.filterValues;
					_fForm = new CustomAutoFilterDialog(parameters, (CustomAutoFilterType)Enum.Parse(typeof(CustomAutoFilterType), e.ClickedItem.Name), false, this.labelText, sheetView, _blankFile);
				}
				this.isDialogOpen = true;

				if (_fForm.ShowDialog() == DialogResult.OK)
				{
					this._filter = _fForm.AppliedFilter;
					OnCustomFilterChanged(true);
				}
				else
					OnCustomFilterChanged(false);
				this.isDialogOpen = false;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// FilterPanel signals a commit with non-null event args and a cancel with null. The menu
	/// closes either way, with reason ItemClicked.
	/// </summary>
	private void FilterTreeView_FilterChoosed(object sender, EventArgs e)
	{
		if (e != null)
		{
			FilterPanel filterTreeView = sender as FilterPanel;
			this._filter = filterTreeView.CurrentFilter;
			OnCustomFilterChanged(true);
		}
		else
			OnCustomFilterChanged(false);
		this.Close(ToolStripDropDownCloseReason.ItemClicked);
	}

	/// <summary>
	/// Runs for every top-level click, so _sort is created even for clear. The sort spans the whole
	/// sheet from column 0, so column minus Range.Column is the model column itself. Names other
	/// than the three below do nothing.
	/// </summary>
	private void TsmiSort_Clicked(object sender, ToolStripItemClickedEventArgs e)
	{

		bool isHorizontalScroll = sheetView.HasColumnMapping;
		// Sort keys use the model column, as the colour sort above does.
		int columnIndex = isHorizontalScroll ? sheetView.GetModelColumnFromViewColumn(this.index) : this.index;
		if (null == _sort)
		{
			SpreadWorksheet2 worksheet = sheetView.Worksheet;
			_sort = ((GrapeCity.Spreadsheet.Win.Factory)worksheet.OwnerWorkbookSet.Factory).GetSort((GrapeCity.Spreadsheet.Worksheet)worksheet);
			_sort.Range = new GrapeCity.Spreadsheet.Reference(0, 0, worksheet.RowCount - 1, worksheet.ColumnCount - 1);
		}
		// Clearing reports a filter change with _filter set to null.
		if (e.ClickedItem.Name == "ClearMenuStrip")
		{
			this._filter = null;
			OnCustomFilterChanged(true);
		}
		else if (e.ClickedItem.Name == "SmallestToLargest")
		{
			((ISort)this._sort).SortFields.Add(columnIndex - this._sort.Range.Column, SortOn.Value, SheetSortOrder.Ascending, SortDataOption.Normal);
			OnCustomSortChanged(true);
		}
		else if (e.ClickedItem.Name == "LargestToSmallest")
		{
			((ISort)this._sort).SortFields.Add(columnIndex - this._sort.Range.Column, SortOn.Value, SheetSortOrder.Descending, SortDataOption.Normal);
			OnCustomSortChanged(true);
		}
	}

	/// <summary>
	/// isSorting is set before the event so a listener reading AutoSizeItems gets the filter. Empty
	/// args mean commit and null means cancel, so listeners must test for null.
	/// </summary>
	private void OnCustomFilterChanged(bool b)
	{
		this.isSorting = false;
		if (FilterChanged != null)
		{
			FilterChanged(this, b ? EventArgs.Empty : null);
		}
	}
	/// <summary>
	/// Same as OnCustomFilterChanged, but marks the change as a sort so AutoSizeItems returns
	/// _sort.
	/// </summary>
	private void OnCustomSortChanged(bool b)
	{
		this.isSorting = true;
		if (FilterChanged != null)
		{
			FilterChanged(this, b ? EventArgs.Empty : null);
		}
	}
	/// <summary>
	/// make the current context menu appear at the specified location.
	/// </summary>
	/// <param name="point">The location at which to display the context. Expressed in the parent's  coordinates.</param>
	public void ShowAt(Point point)
	{
		// Shown through the base Show with the point in the parent's coordinates.
		base.Show(point);
	}

	/// <summary>
	/// Retrieves, from within a Collection, the item that is positioned in the direction and distance specified.
	/// </summary>
	/// <param name="start">The ToolStripItem from which to start the search.</param>
	/// <param name="direction">A value from the ArrowDirection enumeration indicating the relative position of the item to retrieve.</param>
	/// <returns>The ToolStripItem that is positioned in the direction and distance specified; otherwise null, if no ToolStripItem was found.</returns>
	public override ToolStripItem GetNextItem(ToolStripItem start, ArrowDirection direction)
	{
		// When keyboard navigation lands on the value list host, it syncs with the menu when
		// moving down or right, and not when moving up or left.
		ToolStripItem tsi = base.GetNextItem(start, direction);
		if (tsi is CheckableHostItem)
		{
			CheckableHostItem tstHost = (CheckableHostItem)tsi;
			int iHighLight;
			if (direction == ArrowDirection.Down || direction == ArrowDirection.Right) iHighLight = 1;
			else iHighLight = 0;
			tstHost.SyncWithOwner = (iHighLight != 0);
		}
		return tsi;
	}

	/// <summary>
	/// Processes a dialog box key as if it had been pressed in this menu.
	/// </summary>
	/// <param name="keyData"></param>
	public void SendDialogKey(Keys keyData)
	{
		// Lets the owner feed a navigation key through this menu's dialog key handling.
		this.ProcessDialogKey(keyData);
	}
	/// <summary>
	/// Processes a dialog box key.
	/// </summary>
	protected override bool ProcessDialogKey(Keys keyData)
	{
		// Left is swallowed.
		if (keyData == Keys.Left)
		{
			return true;
		}
		// Right reaches the base only when the last selected displayed item is a
		// SpreadMenuItemBase with a non-empty drop-down, so it opens submenus and is swallowed
		// elsewhere.
		if (keyData == Keys.Right)
		{
			ToolStripItem item = null;
			for (int i = 0; i < this.DisplayedItems.Count; i++)
			{
				if (this.DisplayedItems[i].Selected)
				{
					item = this.DisplayedItems[i];
				}
			}
			SpreadMenuItemBase menuItem = item as SpreadMenuItemBase;
			if ((menuItem == null) || !menuItem.HasDropDownItems || (menuItem.DropDown == null) || (menuItem.DropDown.Items.Count == 0))
			{
				return true;
			}
		}
		return base.ProcessDialogKey(keyData);
	}

	#endregion Event handler
}
