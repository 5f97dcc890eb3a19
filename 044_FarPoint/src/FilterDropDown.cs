/*
 * Builds and runs the sort-and-filter dropdown for one column of a spreadsheet view. The column
 * can belong to a table, a sheet auto-filter range or a pivot field. The constructor reads the
 * column's current filter, target sort and filter data. BuildMenu then adds the value sort items,
 * the colour sort and colour filter submenus, a text, number or date filter submenu chosen by the
 * data type, and a hosted FilterPanel. Each click handler either replaces _filter or appends a
 * field to _sort, often after a modal dialog. It then raises FilterChanged with EventArgs.Empty
 * when the change was applied and null when it was cancelled, and sets sortMode so UseFixedWidth
 * returns the matching object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.EnhancedFilter;
using SortOrder = GrapeCity.Spreadsheet.SortOrder;

#region FilterDropDown Definition

/// <summary>
/// The <see cref="FilterDropDown"/> class is the dropdown menu used to sort and filter a column.
/// </summary>
/// <remarks>
/// <para class="body">The <see cref="FilterDropDown"/> is a menu that allows user to
/// sort or filter the spread using the SpreadModel data.</para>
/// </remarks>
[ToolboxItem(false)]
internal class FilterDropDown : ScalableContextMenu
{
	/// <summary>
	/// Subscribers get this menu as sender. Null arguments mean the action was cancelled or the
	/// clicked item does nothing. EventArgs.Empty means UseFixedWidth now holds a new filter or
	/// sort.
	/// </summary>
	public delegate void FilterChangedHandler(object sender, EventArgs e);
	public event FilterChangedHandler FilterChanged;

	/// <summary>
	/// Side in pixels, at scale 1, of the blank bitmap given to the first item of several submenus;
	/// the constructor multiplies it by currentScale.
	/// </summary>
	private const int BlankIconSize = 16;
	/// <summary>
	/// BuildMenu passes this to SpreadView.IsEditAllowed, and the result enables the two value sort
	/// items and the colour sort submenu.
	/// </summary>
	private const WorksheetLocks SortLock = (WorksheetLocks)2048;
	/// <summary>
	/// Checked the same way; the result enables the clear item, the colour filter submenu, the
	/// text, number or date submenu and the hosted value panel.
	/// </summary>
	private const WorksheetLocks AutoFilterLock = (WorksheetLocks)4096;

	/// <summary>
	/// The filter the menu edits and hands back. It starts as the column's active filter, or as the
	/// value returned by Clone in the sheet path, and is null when there is none. Each filter
	/// action replaces it, and the clear item sets it to null.
	/// </summary>
	private GrapeCity.Spreadsheet.Filter _filter;
	/// <summary>
	/// The sort that sorting actions append fields to. OnItemClicked or OnColorMenuItemClicked
	/// creates it lazily over the whole worksheet, and the custom sort dialog can replace it.
	/// </summary>
	private GrapeCity.Spreadsheet.Sort _sort;
	/// <summary>
	/// The sort already in effect, read only to place check marks and preselect dialogs. It is
	/// assigned for tables and for the enhanced sheet menu, which are the only paths that build the
	/// sort section.
	/// </summary>
	private GrapeCity.Spreadsheet.Sort _targetSort;
	/// <summary>
	/// Column values, colours and data type. Every submenu, the value panel and the dialogs are
	/// built from it; CustomSizingEnabled exposes it.
	/// </summary>
	private GrapeCity.Spreadsheet.FilterData _data;
	/// <summary>
	/// View column index given to the constructor. Table lookups offset it by the table's first
	/// column; sort and sheet-filter lookups map it to a model column first.
	/// </summary>
	private int _colViewIndex;
	private SheetView _sheetView;
	/// <summary>
	/// Set to true just before one of the modal dialogs opened from a click handler is shown, and
	/// set back to false after ShowDialog returns.
	/// </summary>
	internal bool dialogOpen;
	/// <summary>
	/// RaiseSortChanged sets this and RaiseFilterChanged clears it; UseFixedWidth reads it to
	/// choose between _sort and _filter.
	/// </summary>
	internal bool sortMode;
	/// <summary>
	/// Out results of the FilterConverter calls in BuildMenu. When set, each one adds the NoFill,
	/// Automatic or NoCellIcon item to its colour or icon list and makes that list eligible for
	/// display.
	/// </summary>
	private bool _cellColorNoFillFlag, _fontColorAutoFlag, _cfIconNoIconFlag;
	/// <summary>
	/// True when any date in the column data has a non-zero time of day; handed to the FilterPanel.
	/// </summary>
	private bool _hasDateToMinuteValue;
	/// <summary>
	/// Items built from _data by FilterConverter and passed to every CustomFilterDialog the menu
	/// opens.
	/// </summary>
	private LabeledValue[] _filterItems;
	/// <summary>
	/// Fills, font colours and icon indexes of the column. The first five entries of each list
	/// become swatches, and longer lists add a More item that opens a dialog given the whole array.
	/// </summary>
	private Fill[] _backColors;
	private GrapeCity.Spreadsheet.Color[] _foreColors;
	private ConditionalFormattingIconSetIndex[] _iconSets;
	/// <summary>
	/// Chooses which filter types are created. True selects ColorFilter, IconFilter and
	/// DynamicFilter; false selects the item filter types, which also get the SheetView assigned.
	/// It is true only for a sheet auto-filter whose range Row is not -1, and always false for
	/// tables.
	/// </summary>
	private bool _useCfd;
	private IPivotField _field;

	/// <summary> The column filter menu belongs to the <see cref="TableView"/></summary>
	public TableView tableView;

	/// <summary>
	/// When true, or when a tableView is given, BuildMenu adds the sort section. It also decides
	/// which sort and which column list the custom sort dialog receives.
	/// </summary>
	internal bool enhancedMenuEnabled;

	internal Bitmap blankIcon;

	/// <summary> The column written in the column name menu item </summary>
	[NonSerialized]
	private string _columnName;
	/// <summary>
	/// Set from the auto-filter's sort range when the custom sort dialog is opened from the sheet
	/// menu.
	/// </summary>
	internal FarPoint.Win.Spread.Model.CellRange sortRange;

	/// <summary>Gets the pivot field the menu belongs to.</summary>
	public new IPivotField ExtraHeight
	{
		get { return _field; }
	}

	/// <summary>Gets the selected filter, or the selected sort when the menu was used for sorting.</summary>
	public new object UseFixedWidth
	{
		get
		{
			// sortMode reflects the last Raise call, so this returns whatever that action
			// produced; before any action, sortMode is false and the filter is returned.
			if (!sortMode)
			{
				return _filter;
			}
			return _sort;
		}
	}

	/// <summary>Gets or sets the filter data of the column.</summary>
	public new GrapeCity.Spreadsheet.FilterData CustomSizingEnabled
	{
		get { return _data; }
		set { _data = value; }
	}

	/// <summary>Gets the column index of the view.</summary>
	public new int PaddingScale
	{
		get { return _colViewIndex; }
	}

	/// <summary>
	/// Enter is offered first to a hosted control that holds focus and implements IKeyHandler. If
	/// that control handles it, returning true stops the key here, so the menu does not also act on
	/// it as a click.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		if (keyData == Keys.Return)
		{
			foreach (ToolStripItem item in this.Items)
			{
				var host = item as ToolStripControlHost;
				if (host != null)
				{
					var control = host.Control;
					if (control.ContainsFocus && control is IKeyHandler && ((IKeyHandler)control).HandleKey(new KeyEventArgs(keyData)))
					{
						return true;
					}
				}
			}
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	/// <summary>
	/// Sets the custom renderer and creates the blank bitmap. At currentScale 1.5 the bitmap is 24
	/// by 24 pixels; the int casts truncate, so a scale of 1.3 gives 20 (16 × 1.3 = 20.8).
	/// </summary>
	protected FilterDropDown()
	{
		Renderer = new CustomMenuRenderer();

		blankIcon = new Bitmap((int)(BlankIconSize * currentScale), (int)(BlankIconSize * currentScale));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="FilterDropDown"/> class that is associated with the specific <see cref="SheetView"/>.
	/// </summary>
	/// <param name="view"><see cref="SheetView"/> that uses <see cref="FilterDropDown"/>.</param>
	/// <param name="viewIndex">The column index of the view.</param>
	public FilterDropDown(SheetView view, int viewIndex) : this(view, viewIndex, null, null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="FilterDropDown"/> class that is associated with the specific <see cref="SheetView"/>.
	/// </summary>
	/// <param name="view"><see cref="SheetView"/> that uses <see cref="FilterDropDown"/>.</param>
	/// <param name="viewIndex">The column index of the view.</param>
	/// <param name="tableView">The <see cref="TableView"/> instance.</param>
	/// <param name="field">The pivot field the menu belongs to.</param>
	public FilterDropDown(SheetView view, int viewIndex, TableView tableView, IPivotField field = null)
		: this()
	{
		// Only view is checked. tableView and field may be null, and which ones are set decides
		// whether the table, sheet or pivot path runs below.
		if (view == null)
			throw new ArgumentNullException();

		_field = field;

		_sheetView = view;

		// The worksheet's auto-filter, which may be null. A Range.Row of -1 means there is no
		// filter row, so column names come from the column headers instead of a cell row.
		var autoFilter = (RangeAutoFilter)(object)((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).AutoFilter;
		// When an auto-filter has a real row, the enhanced menu is forced on. Otherwise four view
		// settings must all allow it: the enhanced context menu flag, filtering on this column,
		// auto sort on this column, and the EnhancedContextMenu filter mode.
		enhancedMenuEnabled = (null == autoFilter || autoFilter.Range.Row == -1)
							? view.AutoSortEnhancedContextMenu && view.GetColumnAllowFilter(viewIndex) && view.GetColumnAllowAutoSort(viewIndex) && view.AutoFilterMode == FarPoint.Win.Spread.AutoFilterMode.EnhancedContextMenu
							: true;

		// Touch settings come from the first spread view only. A TouchDropDownScale of 0 is read
		// as 1, so padding falls back to unscaled.
		if (view.SpreadViews != null && view.SpreadViews.Count > 0)
		{
			SpreadView spreadView = view.SpreadViews[0] as SpreadView;
			this.AdjustItemPadding = spreadView.IsTouchStatus;
			if (spreadView.TouchDropDownScale == 0)
				base.PaddingScale = 1;
			else
				base.PaddingScale = spreadView.TouchDropDownScale;
		}

		this._colViewIndex = viewIndex;
		this.tableView = tableView;

		if (tableView != null)
		{
			GrapeCity.Spreadsheet.AutoFilter spreadAutoFilter = tableView.BoundTable.AutoFilter;
			// The table's auto-filter is indexed from its own first column. For example, with the
			// range starting at view column 2, view column 5 reads filter entry 3.
			_filter = spreadAutoFilter[viewIndex - spreadAutoFilter.Range.Column].ActiveFilter;
			_targetSort = tableView.BoundTable.Sort;
			_data = LocalizedStrings.m_b(view, spreadAutoFilter, viewIndex);
			this._useCfd = false;
		}
		else
		{
			// The auto-filter sort is read only for the enhanced sheet menu. Otherwise _targetSort
			// stays null, and BuildMenu does not build the sort section that reads it.
			if (enhancedMenuEnabled)
			{
				_targetSort = ((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).AutoFilter.Sort;
			}

			// Sheet filters are kept per model column, so a mapped view column is translated
			// first; unmapped views use the view index unchanged.
			int modelIndex = view.HasMappedColumn ? view.GetModelColumnFromViewColumn(viewIndex) : viewIndex;

			_filter = view.GetActiveColumnFilter(modelIndex);

			// A filter whose item is a DefaultFilterItem is treated as no filter. The clear item
			// then stays disabled and no submenu item is checked.
			if (_filter != null && _filter is IFilterItemHolder && ((IFilterItemHolder)_filter).FilterItem is DefaultFilterItem)
			{
				_filter = null;
			}

			// The menu keeps the value returned by Clone rather than the column's filter object,
			// and later actions replace this field rather than that object.
			if (null != _filter)
			{
				_filter = _filter.Clone();
			}

			// _useCfd and _data are set here only when an auto-filter exists; _useCfd becomes true
			// only when its range has a real row.
			if (null != autoFilter)
			{
				_useCfd = !(autoFilter.Range.Row == -1);
				_data = LocalizedStrings.m_b(view, autoFilter, viewIndex);
			}
		}

		// BuildMenu runs last because it reads every field assigned above.
		BuildMenu();
	}

	/// <summary>
	/// Adds items in a fixed order. For tables and the enhanced menu come the two value sort items,
	/// the colour sort submenu and a separator. Then come the clear item, the colour filter submenu
	/// when it offers a choice, the text, number or date submenu, a separator and the hosted value
	/// panel. Last, it right-aligns the top-level images and subscribes OnItemClicked.
	/// </summary>
	private void BuildMenu()
	{
		var hasModel = _sheetView.HasMappedColumn;
		var modelColumn = hasModel ? _sheetView.GetModelColumnFromViewColumn(_colViewIndex) : _colViewIndex;

		var worksheet = _sheetView.Worksheet;

		var autoFilter = ((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter;

		// With the legacy Protect behaviour on, both groups are enabled regardless of locks;
		// otherwise each group follows IsEditAllowed with its own lock constant.
		var isWorkshetProtected = (worksheet.SpreadBook.EffectiveLegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Protect) != 0;
		var cellColorEnabled = isWorkshetProtected || SpreadView.IsEditAllowed(worksheet, SortLock);
		var fontColorEnabled = isWorkshetProtected || SpreadView.IsEditAllowed(worksheet, AutoFilterLock);

		// Only an active ColorFilter affects the colour lists. Its ByFillColor decides whether the
		// fill list or the font list gets the selection flag passed to FilterConverter.
		var filter = _filter as ColorFilter;

		_backColors = FilterConverter.GetFills(_data, out _cellColorNoFillFlag, filter != null && filter.ByFillColor);
		_foreColors = FilterConverter.GetFontColors(_data, out _fontColorAutoFlag, filter != null && filter.ByFillColor == false);
		_iconSets = FilterConverter.GetIconSetIndexes(_data, out _cfIconNoIconFlag);

		var arrDateTimeItem = _data.DateValues;
		_hasDateToMinuteValue = false;
		// Stops at the first value that has a time part, so a column whose values all fall at
		// midnight leaves the flag false.
		if (arrDateTimeItem != null)
		{
			foreach (var item in arrDateTimeItem)
			{
				if (item.Value.TimeOfDay != System.TimeSpan.Zero)
				{
					_hasDateToMinuteValue = true;
					break;
				}
			}
		}

		_filterItems = FilterConverter.BuildFilterItems(_data, _sheetView.Worksheet);

		var assembly = typeof(FilterDropDown).Assembly;

		this.AutoSize = false;
		// Unknown data is labelled and filtered like text. Every type other than text, unknown and
		// numbers gets the date labels and the date filter submenu.
		var type = this._data.Type;

		if (tableView != null || enhancedMenuEnabled)
		{
			NavigableMenuItem mItemSortAscending = null;
			NavigableMenuItem mItemSortDescending = null;
			if (type == FilterDataType.Unknown || type == FilterDataType.Text)
			{
				mItemSortAscending = CreateMenuItem("SmallestToLargest", LocalizedStrings.m_ae("ContextMenu.SortAscendingText"));
				mItemSortDescending = CreateMenuItem("LargestToSmallest", LocalizedStrings.m_ae("ContextMenu.SortDescendingText"));
			}
			else if (type == FilterDataType.Numbers)
			{
				mItemSortAscending = CreateMenuItem("SmallestToLargest", LocalizedStrings.m_ae("ContextMenu.SortAscendingNumber"));
				mItemSortDescending = CreateMenuItem("LargestToSmallest", LocalizedStrings.m_ae("ContextMenu.SortDescendingNumber"));
			}
			else
			{
				mItemSortAscending = CreateMenuItem("SmallestToLargest", LocalizedStrings.m_ae("ContextMenu.SortAscendingDate"));
				mItemSortDescending = CreateMenuItem("LargestToSmallest", LocalizedStrings.m_ae("ContextMenu.SortDescendingDate"));
			}

			mItemSortDescending.Enabled = mItemSortAscending.Enabled = cellColorEnabled;
			mItemSortAscending.Image = FarPoint.Win.DPISupporting.DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Table.SortAZ.png", currentScale);
			mItemSortDescending.Image = FarPoint.Win.DPISupporting.DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Table.SortZA.png", currentScale);
			mItemSortAscending.SuppressCheckMark = mItemSortDescending.SuppressCheckMark = true;

			// Only the first sort field on this model column that sorts by value sets a check, and
			// the loop then stops. Colour and icon sort fields on the same column are left to the
			// colour sort submenu.
			if (_targetSort.Count != 0)
			{
				for (int i = 0; i < _targetSort.Count; i++)
				{
					ISortField sortField = ((ISort)_targetSort).SortFields[i];
					if (sortField.Key.Column == modelColumn)
					{
						if (sortField.SortOn == SortOn.Value)
						{
							if (sortField.Order == SortOrder.Ascending)
							{
								mItemSortAscending.Checked = true;
								break;
							}
							else
							{
								mItemSortDescending.Checked = true;
								break;
							}
						}
					}
				}
			}
			this.Items.Add(mItemSortAscending);
			this.Items.Add(mItemSortDescending);

			NavigableMenuItem mMenuColorSort = CreateColorMenu(true);
			mMenuColorSort.Enabled = cellColorEnabled;
			this.Items.Add(mMenuColorSort);

			this.Items.Add(new DisabledSeparatorItem());
		}

		if (tableView != null)
		{
			// Table columns are indexed from the data range start; for example, view column 7 in a
			// table whose data starts at column 4 uses TableColumns[3].
			this._columnName = tableView.TableColumns[this._colViewIndex - tableView.DataRange.Column].Name;
		}
		else if (autoFilter != null)
		{
			// Without a filter row the header text names the column. With a row, the cell in that
			// row is used, falling back to the header text when the cell is empty.
			if (autoFilter.Range.Row == -1)
			{
				this._columnName = FilterConverter.GetColumnHeaderText(_sheetView, this._colViewIndex);
			}
			else
			{
				this._columnName = _sheetView.GetText(autoFilter.Range.Row, this._colViewIndex);
				if (string.IsNullOrEmpty(this._columnName))
					this._columnName = FilterConverter.GetColumnHeaderText(_sheetView, this._colViewIndex);
			}
		}
		else if (_field != null)
		{
			this._columnName = _field.Caption;
		}

		// replace crlf and carriage returns so the columnName is displayed as one line.
		this._columnName = this._columnName.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");

		// The clear item's Tag keeps the formatted label, which includes the column name and also
		// becomes its text. The item is enabled only when a filter exists and filtering is
		// allowed.
		NavigableMenuItem mItemReset_ = CreateMenuItem("ClearMenuStrip", string.Empty);

		mItemReset_.Tag = string.Format(LocalizedStrings.m_ae("ContextMenu.ClearMenuStrip"), _columnName);
		mItemReset_.Text = (string)mItemReset_.Tag;
		mItemReset_.Image = FarPoint.Win.DPISupporting.DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Table.PivotTableFieldListClearFilter.gif", currentScale);
		mItemReset_.Enabled = (_filter != null & fontColorEnabled);
		this.Items.Add(mItemReset_);

		// The colour filter submenu appears only when it offers a choice: more than one fill or
		// font colour, a single colour that matches the active colour filter's kind, more than one
		// icon, or an extra no-fill, automatic or no-icon entry. For example, one fill with no
		// active ColorFilter adds nothing.
		if ((_backColors != null && (_backColors.Length > 1 || (_backColors.Length == 1 && filter != null && filter.ByFillColor) || _cellColorNoFillFlag)) ||
			(_foreColors != null && (_foreColors.Length > 1 || (_foreColors.Length == 1 && filter != null && filter.ByFillColor == false) || _fontColorAutoFlag)) ||
			(_iconSets != null && (_iconSets.Length > 1 || _cfIconNoIconFlag)))
		{
			NavigableMenuItem mMenuColorFilter = CreateColorFilterMenu();
			mMenuColorFilter.Enabled = fontColorEnabled;
			this.Items.Add(mMenuColorFilter);
		}

		// When true, the value panel shows its check and the type submenu skips
		// CheckCurrentFilterItem, so the active filter is marked on the panel rather than on a
		// submenu item.
		bool setChecked = false;
		if (_filter is GrapeCity.Spreadsheet.MultiValuesFilter)
		{
			GrapeCity.Spreadsheet.MultiValuesFilter mvFilter = _filter as GrapeCity.Spreadsheet.MultiValuesFilter;
			LabeledValue[] items = null;

			// A multi-value filter belongs to the panel when it has date groups, more than two
			// items in all, blank filtering while the column has blanks, or no items at all while
			// the column has filter items. Two text items and no dates, for example, fall through
			// to the loop below.
			if (mvFilter.DateGroupItemCount > 0 || mvFilter.DateGroupItemCount + mvFilter.TextItemCount > 2 || (mvFilter.FilterByBlank && _data.Blanks) ||
				(mvFilter.DateGroupItemCount == 0 && mvFilter.TextItemCount == 0 && !mvFilter.FilterByBlank &&
				(items = FilterConverter.BuildFilterItems(_data, _sheetView.Worksheet)) != null && items.Length != 0))
			{
				setChecked = true;
			}
			else
			{
				// Otherwise any text item that matches a column text case-insensitively is enough.
				// A one-item filter whose value no longer appears in the data stays with the
				// submenu, where CheckCurrentFilterItem checks Equal.
				for (int i = 0; i < mvFilter.TextItemCount; i++)
				{
					string value = mvFilter.GetTextItem(i);
					if (_data.Texts != null)
					{
						foreach (string val in _data.Texts)
						{
							if (value.Equals(val, StringComparison.OrdinalIgnoreCase))
							{
								setChecked = true;
								break;
							}
						}
					}
				}
			}

		}
		else if (_filter is GrapeCity.Spreadsheet.CustomFilter)
		{
			GrapeCity.Spreadsheet.CustomFilter customFilter = _filter as GrapeCity.Spreadsheet.CustomFilter;
			// A custom filter with a single NotEqual criterion whose string text is one space is
			// also shown on the panel.
			if (customFilter.Criteria1.Operator != CustomFilterOperator.None && customFilter.Criteria2.Operator == CustomFilterOperator.None && customFilter.Criteria1.Operator == CustomFilterOperator.NotEqual)
			{
				IPrimitiveValue value = customFilter.Criteria1.Value;
				if (value != null && ((IReadonlyPrimitiveValue)value).ValueType == PrimitiveValueType.String && ((IReadonlyPrimitiveValue)value).GetText(null, true).Equals(" "))
				{
					setChecked = true;
				}
			}
		}

		if (type == GrapeCity.Spreadsheet.FilterDataType.Text || type == GrapeCity.Spreadsheet.FilterDataType.Unknown)
		{
			NavigableMenuItem menuTextFilter = CreateTextFilterMenu(setChecked);
			menuTextFilter.Enabled = fontColorEnabled;
			this.Items.Add(menuTextFilter);
		}
		else if (type == GrapeCity.Spreadsheet.FilterDataType.Numbers)
		{
			NavigableMenuItem menuNumFilter = CreateNumberFilterMenu(setChecked);
			menuNumFilter.Enabled = fontColorEnabled;
			this.Items.Add(menuNumFilter);
		}
		else
		{
			NavigableMenuItem menuDateFilter = CreateDateFilterMenu(setChecked, OnDateFilterClicked);
			menuDateFilter.Enabled = fontColorEnabled;
			this.Items.Add(menuDateFilter);
		}

		this.Items.Add(new DisabledSeparatorItem());

		// The panel gets the data, the filter and the date-time flag. Its host item is named
		// treeview, the name Dispose searches for to detach OnFilterPanelClosed.
		FilterPanel mTreeView = new FilterPanel(_data, _filter, _hasDateToMinuteValue, _useCfd, _sheetView);
		CheckHostItem hostMaster = new CheckHostItem(mTreeView, "treeview");
		hostMaster.Enabled = fontColorEnabled;
		mTreeView._a = hostMaster;
		hostMaster.Margin = Padding.Empty;
		hostMaster.AutoSize = false;
		hostMaster.ShowCheck = setChecked;
		hostMaster.CheckOffset = mTreeView._b.Location.Y;
		this.Items.Add(hostMaster);
		hostMaster.Padding = new Padding(0, 3, 0, 0);

		mTreeView.Dock = DockStyle.Fill;
		mTreeView.e_a += OnFilterPanelClosed;
		// Runs over top-level items only and overrides the centred alignment CreateMenuItem gave
		// them; submenu items keep MiddleCenter.
		foreach (ToolStripItem item in this.Items)
		{
			item.ImageAlign = ContentAlignment.MiddleRight;
			item.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
		}
		// Subscribed once all items exist; this handler acts only on the clear item and the two
		// value sort items.
		this.ItemClicked += OnItemClicked;
	}

	private NavigableMenuItem CreateColorFilterMenu()
	{
		return CreateColorMenu(false);
	}

	/// <summary>
	/// Two fills match when Equals says so, or when both are solid with the same pattern colour.
	/// This lets solid fills that differ in other properties count as one colour in the check
	/// logic.
	/// </summary>
	private bool FillsEqual(Fill a, Fill b)
	{
		if (a.Equals(b))
		{
			return true;
		}

		if ((a.PatternType == b.PatternType) && (a.PatternType == PatternType.Solid))
		{
			if (a.PatternColor.Equals(b.PatternColor))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Builds the colour submenu, for sorting when isSortClicked is true and for filtering
	/// otherwise. Each list (fills, font colours, icons) shows up to five swatches, then its
	/// NoFill, Automatic or NoCellIcon item when flagged, then a More item when there are more than
	/// five entries. Checks come from _targetSort fields on this column when sorting, or from the
	/// active ColorFilter or IconFilter when filtering. The root is named ColorSort or
	/// ColorFilters, which OnColorMenuItemClicked reads to tell the two apart.
	/// </summary>
	private NavigableMenuItem CreateColorMenu(bool isSortClicked)
	{
		NavigableMenuItem menuColorRoot = CreateMenuItem(isSortClicked ? "ColorSort" : "ColorFilters", isSortClicked ? LocalizedStrings.m_ae("ContextMenu.ColorSort") : LocalizedStrings.m_ae("ContextMenu.ColorFilter"));

		// checkedFontColor receives ByFillColor, so in the fill list it marks an active fill
		// filter. checkedBackColor, its negation, marks a font filter in the font list. In sort
		// mode each flag is set once a sort field of the matching kind exists on the column.
		bool checkedBackColor = false, checkedFontColor = false, checkedCfIcon = false;
		int fontColorValue = 0;
		Fill backColorValue = Fill.NoFill;
		// Sort fields are keyed by model column, so the view index is mapped the same way as in
		// BuildMenu.
		int icColViewIndex = _sheetView.HasMappedColumn ? _sheetView.GetModelColumnFromViewColumn(_colViewIndex) : _colViewIndex;
		GrapeCity.Spreadsheet.Workbook workbook = _sheetView.Worksheet.SpreadBook;
		ConditionalFormattingIconSetIndex iconValue = ConditionalFormattingIconSetIndex.NoIcon;

		// Kept empty, so item names are the bare strings the click handler compares, such as
		// NoFill or MoreCellColors.
		string prefix = "";

		if (isSortClicked == false)
		{
			var colorFilter = _filter is ColorFilter ? (ColorFilter)_filter : null;
			if (colorFilter != null)
			{
				checkedBackColor = !(checkedFontColor = colorFilter.ByFillColor);
				if (checkedBackColor)
				{
					// A font filter's colour is kept as an ARGB int for comparing. A fill filter's
					// fill is passed through the workbook's colour manager before comparing.
					fontColorValue = colorFilter.FontColor.ToDrawingColor(workbook).ToArgb();
				}
				else
				{
					backColorValue = colorFilter.Fill;
					backColorValue = workbook.WorkbookSet.ColorManager.ToArgb(workbook, ref backColorValue);
				}
			}
			else if (_filter is IconFilter)
			{
				checkedCfIcon = true;
				iconValue = new ConditionalFormattingIconSetIndex(((IconFilter)_filter).Icon);
			}
		}

		if (_backColors != null)
		{
			// A single fill gets a list only when the active filter is by fill or a no-fill entry
			// exists; otherwise there is nothing to choose between.
			if (_backColors.Length > 1 || (_backColors.Length == 1 && (checkedFontColor || _cellColorNoFillFlag)))
			{
				var backColor = CreateSortHeaderItem((isSortClicked) ? LocalizedStrings.m_ae("ContextMenu.SortByCellColor") : LocalizedStrings.m_ae("ColorFilter.byCellLabel"), true);
				backColor.Image = blankIcon;
				backColor.ImageScaling = ToolStripItemImageScaling.None;

				menuColorRoot.DropDownItems.Add(backColor);

				int len = _backColors.Length;
				bool itemFlag = false;
				for (int i = 0; i < len; i++)
				{
					var color = _backColors[i];
					// Only the first five entries get swatches. In filter mode itemFlag records a
					// match among them, and reaching index 5 with it set resets it and stops the
					// scan, so More stays unchecked.
					if (i < 5)
					{
						var bc = CreateColorItem(workbook);
						// All swatches in one list share one name, BackColor plus the count, such
						// as BackColor7. The click handler only tests whether the name contains
						// BackColor to tell fills from font colours.
						bc.Name = prefix + "BackColor" + len.ToString();
						// The swatch's SuppressCheckMark carries its Fill; the click handler reads
						// it back as the sort or filter value.
						bc.SuppressCheckMark = color;
						if (isSortClicked)
						{
							if (_targetSort.Count != 0)
							{
								Fill value;

								for (int j = 0; j < _targetSort.Count; j++)
								{
									// In sort mode a swatch is checked when a cell-colour sort
									// field on this column converts to an equal fill; the inner
									// break only ends the search for this swatch.
									var sortField = ((ISort)_targetSort).SortFields[j];
									if (sortField.Key.Column == icColViewIndex)
									{
										if (sortField.SortOn == SortOn.CellColor)
										{
											checkedFontColor = true;
											value = ((IInterior)sortField.SortOnValue).ToFill();
											value = workbook.WorkbookSet.ColorManager.ToArgb(workbook, ref value);
											if (FillsEqual(value, color))
											{
												bc.Checked = true;
												break;
											}
										}
									}
								}
							}
						}
						else
						{
							if (checkedFontColor && FillsEqual(color, backColorValue))
							{
								itemFlag = bc.Checked = true;
							}
						}

						backColor.DropDownItems.Add(bc);
					}
					else
					{
						// Past the fifth entry the loop only looks for the current value, to
						// decide whether More is checked. With seven fills and the filter colour
						// at index 5: five unchecked swatches are added, itemFlag is set at i = 5,
						// and MoreCellColors is added checked.
						if (itemFlag)
						{
							itemFlag = false;
							break;
						}

						if (isSortClicked)
						{
							if (_targetSort.Count != 0)
							{
								Fill value;

								for (int j = 0; j < _targetSort.Count; j++)
								{
									var sortField = ((ISort)_targetSort).SortFields[j];
									if (sortField.Key.Column == icColViewIndex)
									{
										if (sortField.SortOn == SortOn.CellColor)
										{
											checkedFontColor = true;
											value = ((IInterior)sortField.SortOnValue).ToFill();
											value = workbook.WorkbookSet.ColorManager.ToArgb(workbook, ref value);
											if (FillsEqual(value, color))
											{
												itemFlag = true;
												break;
											}
										}
									}
								}
							}

							if (itemFlag == false)
								continue;

							break;
						}
						else
						{
							if (checkedFontColor && color == backColorValue)
							{
								itemFlag = true;
								break;
							}
						}
					}
				}

				// The NoFill item is checked in sort mode by a cell-colour sort field with no
				// fill, and in filter mode by an active fill filter with no fill.
				if (_cellColorNoFillFlag)
				{
					NavigableMenuItem noFillSortItem = this.CreateMenuItem(prefix + "NoFill", LocalizedStrings.m_ae("ContextMenu.NoFill"));

					if (isSortClicked)
					{
						if (_targetSort.Count != 0)
						{
							for (int i = 0; i < _targetSort.Count; i++)
							{
								ISortField sortField = ((ISort)_targetSort).SortFields[i];
								if (sortField.Key.Column == icColViewIndex)
								{
									if (sortField.SortOn == SortOn.CellColor)
									{
										checkedFontColor = true;
										if ((((IInterior)sortField.SortOnValue).ToFill().IsNoFill()))
										{
											noFillSortItem.Checked = true;
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						if (checkedFontColor && backColorValue.IsNoFill())
						{
							noFillSortItem.Checked = true;
						}
					}
					backColor.DropDownItems.Add(noFillSortItem);
				}

				// More appears only with more than five entries; the dialog it opens is given the
				// full array.
				if (len > 5)
				{
					NavigableMenuItem moreCellColorsMenu = CreateMenuItem(prefix + "MoreCellColors", LocalizedStrings.m_ae("ContextMenu.MoreCellColors"));

					if (itemFlag)
					{
						moreCellColorsMenu.Checked = true;
					}

					backColor.DropDownItems.Add(moreCellColorsMenu);
				}
			}
		}

		if (_foreColors != null)
		{
			if (_foreColors.Length > 1 || (_foreColors.Length == 1 && (checkedBackColor || _fontColorAutoFlag)))
			{
				var foreColor = CreateSortHeaderItem((isSortClicked) ? LocalizedStrings.m_ae("ContextMenu.SortByFontColor") : LocalizedStrings.m_ae("ColorFilter.byFontLabel"), true);
				foreColor.Image = blankIcon;
				foreColor.ImageScaling = ToolStripItemImageScaling.None;
				menuColorRoot.DropDownItems.Add(foreColor);

				int len = _foreColors.Length;
				bool itemFlag = false;
				for (int i = 0; i < len; i++)
				{
					// Font colours are compared by ARGB after converting through the workbook. In
					// sort mode they are compared with the sort field's colour; in filter mode
					// with fontColorValue.
					var color = _foreColors[i].ToDrawingColor(workbook);
					if (i < 5)
					{
						var fc = CreateColorItem(workbook);
						fc.Name = prefix + "ForeColor" + len.ToString();
						// The swatch carries a solid fill whose colours are both the font colour,
						// and the click handler takes PatternColor back out of it.
						fc.SuppressCheckMark = new Fill(PatternType.Solid, this._foreColors[i], this._foreColors[i]);
						if (isSortClicked)
						{
							if (_targetSort.Count != 0)
							{
								for (int j = 0; j < _targetSort.Count; j++)
								{
									var sortField = ((ISort)_targetSort).SortFields[j];
									if (sortField.Key.Column == icColViewIndex)
									{
										if (sortField.SortOn == SortOn.FontColor)
										{
											checkedBackColor = true;
											if (((GrapeCity.Spreadsheet.Color)sortField.SortOnValue).ToDrawingColor(_sheetView.Worksheet.SpreadBook).ToArgb() == color.ToArgb())
											{
												fc.Checked = true;
												break;
											}
										}
									}
								}
							}
						}
						else
						{
							if (checkedBackColor && color.ToArgb() == fontColorValue)
							{
								itemFlag = fc.Checked = true;
							}
						}
						foreColor.DropDownItems.Add(fc);
					}
					else
					{
						if (itemFlag)
						{
							itemFlag = false;
							break;
						}
						if (isSortClicked)
						{
							if (_targetSort.Count != 0)
							{
								for (int j = 0; j < _targetSort.Count; j++)
								{
									var sortField = ((ISort)_targetSort).SortFields[j];
									if (sortField.Key.Column == icColViewIndex)
									{
										if (sortField.SortOn == SortOn.FontColor)
										{
											checkedBackColor = true;
											if (((GrapeCity.Spreadsheet.Color)sortField.SortOnValue).ToDrawingColor(_sheetView.Worksheet.SpreadBook).ToArgb() == color.ToArgb())
											{
												itemFlag = true;
												break;
											}
										}
									}
								}
							}
							if (itemFlag == false)
								continue;

							break;
						}
						else
						{
							if (checkedBackColor && color.ToArgb() == fontColorValue)
							{
								itemFlag = true;
								break;
							}
						}
					}
				}
				if (_fontColorAutoFlag)
				{
					NavigableMenuItem autoSortItem = CreateMenuItem(prefix + "Automatic", LocalizedStrings.m_ae("ContextMenu.Automatic"));

					if (isSortClicked)
					{
						if (_targetSort.Count != 0)
						{
							for (int i = 0; i < _targetSort.Count; i++)
							{
								ISortField sortField = ((ISort)_targetSort).SortFields[i];
								if (sortField.Key.Column == icColViewIndex)
								{
									if (sortField.SortOn == SortOn.FontColor)
									{
										checkedBackColor = true;
										if (((GrapeCity.Spreadsheet.Color)sortField.SortOnValue).IsAutoColor())
										{
											autoSortItem.Checked = true;
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						// fontColorValue stays 0 unless a font filter set it, so Automatic is
						// checked in filter mode when the filter's colour converts to ARGB 0.
						if (checkedBackColor && (fontColorValue == 0))
						{
							autoSortItem.Checked = true;
						}
					}
					foreColor.DropDownItems.Add(autoSortItem);
				}
				if (len > 5)
				{
					NavigableMenuItem moreFontColorsMenu = CreateMenuItem(prefix + "MoreFontColors", LocalizedStrings.m_ae("ContextMenu.MoreFontColors"));

					if (itemFlag)
					{
						moreFontColorsMenu.Checked = true;
					}

					foreColor.DropDownItems.Add(moreFontColorsMenu);
				}
			}
		}

		if (_iconSets != null)
		{
			// Icons need more than one entry or a no-icon entry. Unlike the colour lists, a single
			// icon never gets a list on its own.
			if (_iconSets.Length > 1 || _cfIconNoIconFlag)
			{
				var iconMenu = CreateSortHeaderItem((isSortClicked) ? LocalizedStrings.m_ae("ContextMenu.SortByIcon") : LocalizedStrings.m_ae("IconFilter.Label"), true);
				iconMenu.Image = blankIcon;
				iconMenu.ImageScaling = ToolStripItemImageScaling.None;
				menuColorRoot.DropDownItems.Add(iconMenu);

				int len = _iconSets.Length;
				var itemFlag = false;
				for (int i = 0; i < len; i++)
				{
					var icIndex = _iconSets[i];

					if (i < 5)
					{
						var ic = CreateIconItem();
						ic.Name = prefix + "Icon" + len.ToString();
						ic.SuppressCheckMark = icIndex;
						if (isSortClicked)
						{
							if (_targetSort.Count != 0)
							{
								for (int j = 0; j < _targetSort.Count; j++)
								{
									var sortField = ((ISort)_targetSort).SortFields[j];
									if (sortField.Key.Column == icColViewIndex)
									{
										if (sortField.SortOn == SortOn.Icon)
										{
											checkedCfIcon = true;
											// Icon sort values are compared as CfIcon, so each
											// listed index is converted with ToCfIcon first.
											if (((GrapeCity.Spreadsheet.CfIcon)sortField.SortOnValue).Equals(icIndex.ToCfIcon()))
											{
												ic.Checked = true;
												break;
											}
										}
									}
								}
							}
						}
						else
						{
							if (checkedCfIcon && iconValue == icIndex)
							{
								itemFlag = ic.Checked = true;
							}
						}
						iconMenu.DropDownItems.Add(ic);
					}
					else
					{
						if (itemFlag)
						{
							itemFlag = false;
							break;
						}
						if (isSortClicked)
						{
							if (_targetSort.Count != 0)
							{
								for (int j = 0; j < _targetSort.Count; j++)
								{
									var sortField = ((ISort)_targetSort).SortFields[j];
									if (sortField.Key.Column == icColViewIndex)
									{
										if (sortField.SortOn == SortOn.Icon)
										{
											checkedCfIcon = true;

											if (((GrapeCity.Spreadsheet.CfIcon)sortField.SortOnValue).Equals(icIndex.ToCfIcon()))
											{
												itemFlag = true;
												break;
											}
										}
									}
								}
							}
							if (itemFlag == false)
								continue;

							break;
						}
						else
						{
							if (checkedCfIcon && icIndex == iconValue)
							{
								itemFlag = true;
								break;
							}
						}
					}

				}
				if (_cfIconNoIconFlag)
				{
					NavigableMenuItem noCfIconItem = CreateMenuItem(prefix + "NoCellIcon", LocalizedStrings.m_ae("IconFilter.Value"));

					if (isSortClicked)
					{
						if (_targetSort.Count != 0)
						{
							for (int i = 0; i < _targetSort.Count; i++)
							{
								ISortField sortField = ((ISort)_targetSort).SortFields[i];
								if (sortField.Key.Column == icColViewIndex)
								{
									if (sortField.SortOn == SortOn.Icon)
									{
										checkedCfIcon = true;
										if ((((CfIcon)sortField.SortOnValue).IsNoIcon()))
										{
											checkedCfIcon = noCfIconItem.Checked = true;
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						if (checkedCfIcon && iconValue.IsNoIcon)
						{
							noCfIconItem.Checked = true;
						}
					}
					iconMenu.DropDownItems.Add(noCfIconItem);
				}

				if (len > 5)
				{
					NavigableMenuItem moreCellIconsMenu = CreateMenuItem(prefix + "MoreCellIcons", LocalizedStrings.m_ae("ContextMenu.MoreCellIcons"));

					if (itemFlag)
					{
						moreCellIconsMenu.Checked = true;
					}
					iconMenu.DropDownItems.Add(moreCellIconsMenu);
				}
			}
		}

		// In sort mode the flags are set by any sort field of that kind on this column, even one
		// that matches no listed item, so the root can be checked while no child is.
		if (checkedBackColor || checkedFontColor || checkedCfIcon)
		{
			menuColorRoot.Checked = true;
		}

		// Only the sort submenu ends with CustomSort, preceded by a separator when it already has
		// items.
		if (isSortClicked)
		{
			if (menuColorRoot.DropDownItems.Count > 0)
				menuColorRoot.DropDownItems.Add(new DisabledSeparatorItem());

			NavigableMenuItem customSortItem = CreateMenuItem(prefix + "CustomSort", LocalizedStrings.m_ae("ContextMenu.CustomSort"));
			customSortItem.Image = blankIcon;
			customSortItem.ImageScaling = ToolStripItemImageScaling.None;

			menuColorRoot.DropDownItems.Add(customSortItem);
		}

		// One handler serves both roots; it reads the sender's name to choose between sorting and
		// filtering.
		menuColorRoot.DropDownItemClicked += OnColorMenuItemClicked;

		return menuColorRoot;
	}

	/// <summary>
	/// Item names double as enum member names. OnDateFilterClicked parses the period names as
	/// DynamicFilterType and Equal, LessThan, GreaterThan and Between as CustomAutoFilterType.
	/// CheckCurrentFilterItem also looks items up by dynamic type name, so renaming an item breaks
	/// both.
	/// </summary>
	private void AddDateItems(ref NavigableMenuItem a)
	{
		a.DropDownItems.Add(CreateMenuItem("Equal", LocalizedStrings.m_ae("ContextMenu.Equals")));
		a.DropDownItems.Add(new DisabledSeparatorItem());

		a.DropDownItems.Add(CreateMenuItem("LessThan", LocalizedStrings.m_ae("ContextMenu.Before")));
		a.DropDownItems.Add(CreateMenuItem("GreaterThan", LocalizedStrings.m_ae("ContextMenu.After")));
		a.DropDownItems.Add(CreateMenuItem("Between", LocalizedStrings.m_ae("ContextMenu.Between")));
		a.DropDownItems.Add(new DisabledSeparatorItem());

		a.DropDownItems.Add(CreateMenuItem("Tomorrow", LocalizedStrings.m_ae("ContextMenu.Tomorrow")));
		a.DropDownItems.Add(CreateMenuItem("Today", LocalizedStrings.m_ae("ContextMenu.Today")));
		a.DropDownItems.Add(CreateMenuItem("Yesterday", LocalizedStrings.m_ae("ContextMenu.Yesterday")));
		a.DropDownItems.Add(new DisabledSeparatorItem());

		a.DropDownItems.Add(CreateMenuItem("NextWeek", LocalizedStrings.m_ae("ContextMenu.NextWeek")));
		a.DropDownItems.Add(CreateMenuItem("ThisWeek", LocalizedStrings.m_ae("ContextMenu.ThisWeek")));
		a.DropDownItems.Add(CreateMenuItem("LastWeek", LocalizedStrings.m_ae("ContextMenu.LastWeek")));
		a.DropDownItems.Add(new DisabledSeparatorItem());

		a.DropDownItems.Add(CreateMenuItem("NextMonth", LocalizedStrings.m_ae("ContextMenu.NextMonth")));
		a.DropDownItems.Add(CreateMenuItem("ThisMonth", LocalizedStrings.m_ae("ContextMenu.ThisMonth")));
		a.DropDownItems.Add(CreateMenuItem("LastMonth", LocalizedStrings.m_ae("ContextMenu.LastMonth")));
		a.DropDownItems.Add(new DisabledSeparatorItem());

		a.DropDownItems.Add(CreateMenuItem("NextQuarter", LocalizedStrings.m_ae("ContextMenu.NextQuarter")));
		a.DropDownItems.Add(CreateMenuItem("ThisQuarter", LocalizedStrings.m_ae("ContextMenu.ThisQuarter")));
		a.DropDownItems.Add(CreateMenuItem("LastQuarter", LocalizedStrings.m_ae("ContextMenu.LastQuarter")));
		a.DropDownItems.Add(new DisabledSeparatorItem());

		a.DropDownItems.Add(CreateMenuItem("NextYear", LocalizedStrings.m_ae("ContextMenu.NextYear")));
		a.DropDownItems.Add(CreateMenuItem("ThisYear", LocalizedStrings.m_ae("ContextMenu.ThisYear")));
		a.DropDownItems.Add(CreateMenuItem("LastYear", LocalizedStrings.m_ae("ContextMenu.LastYear")));
		a.DropDownItems.Add(new DisabledSeparatorItem());

		a.DropDownItems.Add(CreateMenuItem("YearToDate", LocalizedStrings.m_ae("ContextMenu.YearToDate")));
		a.DropDownItems.Add(new DisabledSeparatorItem());
	}

	/// <summary>
	/// The handler is attached both to the period submenu and to this submenu, so clicks in the
	/// nested period list reach the same method.
	/// </summary>
	private NavigableMenuItem CreateDateFilterMenu(bool setChecked, ToolStripItemClickedEventHandler menuClick)
	{
		NavigableMenuItem menuDateFilter = CreateMenuItem("DateFilters", LocalizedStrings.m_ae("ContextMenu.DateFilter"));

		AddDateItems(ref menuDateFilter);
		NavigableMenuItem allDateMenu = CreateAllDatesMenu(); // menuAllDatesInThePeroid
		allDateMenu.DropDownItemClicked += menuClick;
		menuDateFilter.DropDownItems.Add(allDateMenu);

		menuDateFilter.DropDownItems.Add(new DisabledSeparatorItem());

		menuDateFilter.DropDownItems.Add(CreateMenuItem("CustomFilter", LocalizedStrings.m_ae("ContextMenu.CustomFilter")));

		menuDateFilter.DropDownItems[0].Image = blankIcon;
		menuDateFilter.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;

		menuDateFilter.DropDownItemClicked += menuClick;

		// The current filter is marked here only when the value panel is not already showing it.
		if (!setChecked && _filter != null)
		{
			CheckCurrentFilterItem(ref menuDateFilter, _filter);
		}

		return menuDateFilter;
	}

	/// <summary>
	/// Q1 to Q4 and M1 to M12, named exactly like DynamicFilterType members so they can be parsed
	/// on click and found by CheckCurrentFilterItem.
	/// </summary>
	private NavigableMenuItem CreateAllDatesMenu()
	{
		NavigableMenuItem menuAllDatesInThePeroid = CreateMenuItem("AllDatesInThePeriod", LocalizedStrings.m_ae("ContextMenu.AllDatesInThePeroid"));

		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("Q1", LocalizedStrings.m_ae("ContextMenu.Q1")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("Q2", LocalizedStrings.m_ae("ContextMenu.Q2")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("Q3", LocalizedStrings.m_ae("ContextMenu.Q3")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("Q4", LocalizedStrings.m_ae("ContextMenu.Q4")));
		menuAllDatesInThePeroid.DropDownItems.Add(new DisabledSeparatorItem());

		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M1", LocalizedStrings.m_ae("ContextMenu.M1")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M2", LocalizedStrings.m_ae("ContextMenu.M2")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M3", LocalizedStrings.m_ae("ContextMenu.M3")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M4", LocalizedStrings.m_ae("ContextMenu.M4")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M5", LocalizedStrings.m_ae("ContextMenu.M5")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M6", LocalizedStrings.m_ae("ContextMenu.M6")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M7", LocalizedStrings.m_ae("ContextMenu.M7")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M8", LocalizedStrings.m_ae("ContextMenu.M8")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M9", LocalizedStrings.m_ae("ContextMenu.M9")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M10", LocalizedStrings.m_ae("ContextMenu.M10")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M11", LocalizedStrings.m_ae("ContextMenu.M11")));
		menuAllDatesInThePeroid.DropDownItems.Add(CreateMenuItem("M12", LocalizedStrings.m_ae("ContextMenu.M12")));

		menuAllDatesInThePeroid.DropDownItems[0].Image = blankIcon;
		menuAllDatesInThePeroid.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;

		return menuAllDatesInThePeroid;
	}

	/// <summary>
	/// Comparison items open CustomFilterDialog, the two average items apply a dynamic filter
	/// directly, and Top10 opens its own dialog; all of these are routed through
	/// OnNumberFilterClicked.
	/// </summary>
	private NavigableMenuItem CreateNumberFilterMenu(bool setChecked)
	{
		NavigableMenuItem menuNumberFilter = CreateMenuItem("NumberFilters", LocalizedStrings.m_ae("ContextMenu.NumberFilter"));

		menuNumberFilter.DropDownItems.Add(CreateMenuItem("Equal", LocalizedStrings.m_ae("ContextMenu.Equals")));
		menuNumberFilter.DropDownItems.Add(CreateMenuItem("NotEqual", LocalizedStrings.m_ae("ContextMenu.DoesNotEqual")));
		menuNumberFilter.DropDownItems.Add(new DisabledSeparatorItem());

		menuNumberFilter.DropDownItems.Add(CreateMenuItem("GreaterThan", LocalizedStrings.m_ae("ContextMenu.GreaterThan")));
		menuNumberFilter.DropDownItems.Add(CreateMenuItem("GreaterThanOrEqual", LocalizedStrings.m_ae("ContextMenu.GreaterThanOrEqualTo")));
		menuNumberFilter.DropDownItems.Add(CreateMenuItem("LessThan", LocalizedStrings.m_ae("ContextMenu.LessThan")));
		menuNumberFilter.DropDownItems.Add(CreateMenuItem("LessThanOrEqual", LocalizedStrings.m_ae("ContextMenu.LessThanOrEqualTo")));
		menuNumberFilter.DropDownItems.Add(CreateMenuItem("Between", LocalizedStrings.m_ae("ContextMenu.Between")));
		menuNumberFilter.DropDownItems.Add(new DisabledSeparatorItem());

		menuNumberFilter.DropDownItems.Add(CreateMenuItem("Top10", LocalizedStrings.m_ae("ContextMenu.Top10")));
		menuNumberFilter.DropDownItems.Add(CreateMenuItem("AboveAverage", LocalizedStrings.m_ae("ContextMenu.AboveAverage")));
		menuNumberFilter.DropDownItems.Add(CreateMenuItem("BelowAverage", LocalizedStrings.m_ae("ContextMenu.BelowAverage")));
		menuNumberFilter.DropDownItems.Add(new DisabledSeparatorItem());

		menuNumberFilter.DropDownItems.Add(CreateMenuItem("CustomFilter", LocalizedStrings.m_ae("ContextMenu.CustomFilter")));

		menuNumberFilter.DropDownItems[0].Image = blankIcon;
		menuNumberFilter.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;

		menuNumberFilter.DropDownItemClicked += OnNumberFilterClicked;

		if (!setChecked && this._filter != null)
		{
			CheckCurrentFilterItem(ref menuNumberFilter, this._filter);
		}

		return menuNumberFilter;
	}

	/// <summary>
	/// All of these items open CustomFilterDialog through OnTextFilterClicked; their names are
	/// parsed as CustomAutoFilterType.
	/// </summary>
	private NavigableMenuItem CreateTextFilterMenu(bool setChecked)
	{
		NavigableMenuItem menuTextFilter = CreateMenuItem("TextFilters", LocalizedStrings.m_ae("ContextMenu.TextFilter"));

		menuTextFilter.DropDownItems.Add(CreateMenuItem("Equal", LocalizedStrings.m_ae("ContextMenu.Equals")));
		menuTextFilter.DropDownItems.Add(CreateMenuItem("NotEqual", LocalizedStrings.m_ae("ContextMenu.DoesNotEqual")));
		menuTextFilter.DropDownItems.Add(new DisabledSeparatorItem());

		menuTextFilter.DropDownItems.Add(CreateMenuItem("BeginsWith", LocalizedStrings.m_ae("ContextMenu.BeginsWith")));
		menuTextFilter.DropDownItems.Add(CreateMenuItem("EndsWith", LocalizedStrings.m_ae("ContextMenu.EndsWith")));
		menuTextFilter.DropDownItems.Add(new DisabledSeparatorItem());

		menuTextFilter.DropDownItems.Add(CreateMenuItem("Contains", LocalizedStrings.m_ae("ContextMenu.Contains")));
		menuTextFilter.DropDownItems.Add(CreateMenuItem("DoesNotContain", LocalizedStrings.m_ae("ContextMenu.DoesNotContains")));
		menuTextFilter.DropDownItems.Add(new DisabledSeparatorItem());

		menuTextFilter.DropDownItems.Add(CreateMenuItem("CustomFilter", LocalizedStrings.m_ae("ContextMenu.CustomFilter")));
		menuTextFilter.DropDownItemClicked += OnTextFilterClicked;

		menuTextFilter.DropDownItems[0].Image = blankIcon;
		menuTextFilter.DropDownItems[0].ImageScaling = ToolStripItemImageScaling.None;

		if (!setChecked && this._filter != null)
		{
			CheckCurrentFilterItem(ref menuTextFilter, this._filter);
		}

		return menuTextFilter;
	}

	/// <summary>
	/// Finds the submenu item that matches filter by name, checks it and the submenu, and stores it
	/// in the submenu's Tag. A recognised filter with no matching item falls back to CustomFilter.
	/// When that name is missing too, both checks are cleared and Tag is set to null. Filters that
	/// are not dynamic, top 10, multi-value or custom return at once with nothing changed.
	/// </summary>
	internal void CheckCurrentFilterItem(ref NavigableMenuItem mainItem, GrapeCity.Spreadsheet.Filter filter)
	{
		object item = null;
		if (filter is GrapeCity.Spreadsheet.DynamicFilter)
		{
			var dynamicFilter = filter as GrapeCity.Spreadsheet.DynamicFilter;
			var dynamicType = FilterConverter.ToFarPointDynamicFilterType(dynamicFilter.Type);
			switch (dynamicType)
			{
				case FarPoint.Win.Spread.DynamicFilterType.AboveAverage:
					item = mainItem.DropDownItems["AboveAverage"];
					break;

				case FarPoint.Win.Spread.DynamicFilterType.BelowAverage:
					item = mainItem.DropDownItems["BelowAverage"];
					break;

				// Period types live in the nested submenu. Both the AllDatesInThePeriod item and
				// the child named after the type, such as M3, get checked.
				case FarPoint.Win.Spread.DynamicFilterType.M1:
				case FarPoint.Win.Spread.DynamicFilterType.M2:
				case FarPoint.Win.Spread.DynamicFilterType.M3:
				case FarPoint.Win.Spread.DynamicFilterType.M4:
				case FarPoint.Win.Spread.DynamicFilterType.M5:
				case FarPoint.Win.Spread.DynamicFilterType.M6:
				case FarPoint.Win.Spread.DynamicFilterType.M7:
				case FarPoint.Win.Spread.DynamicFilterType.M8:
				case FarPoint.Win.Spread.DynamicFilterType.M9:
				case FarPoint.Win.Spread.DynamicFilterType.M10:
				case FarPoint.Win.Spread.DynamicFilterType.M11:
				case FarPoint.Win.Spread.DynamicFilterType.M12:
				case FarPoint.Win.Spread.DynamicFilterType.Q1:
				case FarPoint.Win.Spread.DynamicFilterType.Q2:
				case FarPoint.Win.Spread.DynamicFilterType.Q3:
				case FarPoint.Win.Spread.DynamicFilterType.Q4:
					item = mainItem.DropDownItems["AllDatesInThePeriod"];
					if (item is NavigableMenuItem)
					{
						((NavigableMenuItem)item).Checked = true;
						item = ((NavigableMenuItem)item).DropDownItems[dynamicType.ToString()];
					}
					break;
				// Other dynamic types use their own name, such as Today or AboveAverage. If the
				// submenu has no such item, the lookup yields null and the CustomFilter fallback
				// below applies.
				default:
					item = mainItem.DropDownItems[dynamicType.ToString()];
					break;
			}
		}
		else if (filter is GrapeCity.Spreadsheet.Top10Filter)
		{
			item = mainItem.DropDownItems["Top10"];
		}
		else if (filter is GrapeCity.Spreadsheet.MultiValuesFilter)
		{
			var multiFilter = filter as GrapeCity.Spreadsheet.MultiValuesFilter;
			// One item, or blank-only filtering, shows as Equal; no items without blanks shows as
			// NotEqual; two or more items show as CustomFilter.
			int count = multiFilter.DateGroupItemCount + multiFilter.TextItemCount;
			if (count > 1)
			{
				item = mainItem.DropDownItems["CustomFilter"];
			}
			else if (count == 0 && multiFilter.FilterByBlank == false)
			{
				item = mainItem.DropDownItems["NotEqual"];
			}
			else
			{
				item = mainItem.DropDownItems["Equal"];
			}
		}
		else if (filter is GrapeCity.Spreadsheet.CustomFilter)
		{
			var customFilter = filter as GrapeCity.Spreadsheet.CustomFilter;

			if (customFilter.Criteria1.Operator != CustomFilterOperator.None)
			{
				if (customFilter.Criteria2.Operator != CustomFilterOperator.None)
				{
					// Two criteria map to Between only for an And of >= and <= in either order;
					// anything else falls back to CustomFilter.
					if (customFilter.And)
					{
						if ((customFilter.Criteria1.Operator == CustomFilterOperator.GreaterThanOrEqual && customFilter.Criteria2.Operator == CustomFilterOperator.LessThanOrEqual) ||
							(customFilter.Criteria1.Operator == CustomFilterOperator.LessThanOrEqual && customFilter.Criteria2.Operator == CustomFilterOperator.GreaterThanOrEqual))
						{
							item = mainItem.DropDownItems["Between"];
						}
					}
				}
				else
				{
					GrapeCity.Spreadsheet.CustomFilterCriteria crit = customFilter.Criteria1;

					// A null Value is treated as a criterion that is not a string.
					var isStrCriteria = crit.Value != null && ((IReadonlyPrimitiveValue)crit.Value).ValueType == PrimitiveValueType.String;

					switch (crit.Operator)
					{
						case CustomFilterOperator.Equal:
							{
								if (isStrCriteria)
								{
									var str = crit.Value != null ? ((IReadonlyPrimitiveValue)crit.Value).GetText(null, true) : string.Empty;
									// Wildcards are stripped one side at a time. "*abc*" loses
									// both stars and leaves abc, giving Contains; "abc*" gives
									// BeginsWith and "*abc" gives EndsWith. A trailing ~* is an
									// escaped star and is kept. A value that strips to empty, as
									// "*" or "**" does, is shown as Equal.
									var isStartsWith = GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetStringContainWildcard(crit) && str.StartsWith("*");
									if (isStartsWith)
									{
										str = str.Remove(0, 1);
									}

									var isEndsWith = GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetStringContainWildcard(crit) && str.EndsWith("*") && !str.EndsWith("~*");
									if (isEndsWith)
									{
										str = str.Remove(str.Length - 1, 1);
									}

									if (isEndsWith && isStartsWith && !(str == string.Empty))
									{
										item = mainItem.DropDownItems["Contains"];
										break;
									}

									if (isEndsWith && !(str == string.Empty))
									{
										item = mainItem.DropDownItems["BeginsWith"];
										break;
									}

									if (isStartsWith && !(str == string.Empty))
									{
										item = mainItem.DropDownItems["EndsWith"];
										break;
									}

									item = mainItem.DropDownItems["Equal"];
									break;
								}

								item = mainItem.DropDownItems["Equal"];
								break;
							}
						case CustomFilterOperator.NotEqual:
							{
								if (isStrCriteria)
								{
									var str = crit.Value != null ? ((IReadonlyPrimitiveValue)crit.Value).GetText(null, true) : string.Empty;
									// Same stripping for NotEqual: "*abc*" maps to DoesNotContain,
									// and a plain value or one that strips to empty maps to
									// NotEqual. A one-sided pattern such as "*abc" leaves item
									// null, so the fallback below checks CustomFilter.
									var isStartsWith = GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetStringContainWildcard(crit) && str.StartsWith("*");
									if (isStartsWith)
									{
										str = str.Remove(0, 1);
									}

									var isEndsWith = GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetStringContainWildcard(crit) && str.EndsWith("*") && !str.EndsWith("~*");
									if (isEndsWith)
									{
										str = str.Remove(str.Length - 1, 1);
									}

									if (isEndsWith && isStartsWith && !(str == string.Empty))
									{
										item = mainItem.DropDownItems["DoesNotContain"];
										break;
									}

									if (!(isEndsWith || isStartsWith) || str == string.Empty)
									{
										item = mainItem.DropDownItems["NotEqual"];
									}

									break;
								}

								item = mainItem.DropDownItems["NotEqual"];
								break;
							}
						case CustomFilterOperator.GreaterThan:
							item = mainItem.DropDownItems["GreaterThan"];
							break;
						case CustomFilterOperator.GreaterThanOrEqual:
							item = mainItem.DropDownItems["GreaterThanOrEqual"];
							break;
						case CustomFilterOperator.LessThan:
							item = mainItem.DropDownItems["LessThan"];
							break;
						case CustomFilterOperator.LessThanOrEqual:
							item = mainItem.DropDownItems["LessThanOrEqual"];
							break;
					}
				}
			}
		}
		else
		{
			return;
		}
		if (item == null && filter != null)
		{
			item = mainItem.DropDownItems["CustomFilter"];
		}
		// ClearMenuStrip is looked up in mainItem's own list; when present, its Enabled follows
		// whether a match was checked.
		var clearItem = mainItem.DropDownItems["ClearMenuStrip"] as NavigableMenuItem;
		if (item is NavigableMenuItem)
		{
			((NavigableMenuItem)item).Checked = true;
			mainItem.Checked = true;
			if (clearItem != null) clearItem.Enabled = true;
			mainItem.Tag = item;
		}
		else
		{
			mainItem.Checked = false;
			if (clearItem != null) clearItem.Enabled = false;
			mainItem.Tag = null;
		}
	}

	/// <summary>
	/// Every item goes through ApplyItemPadding, so the touch padding set in the constructor
	/// applies. Name is the key that click handlers, Dispose and CheckCurrentFilterItem match on.
	/// </summary>
	internal NavigableMenuItem CreateMenuItem(string name, string text, object tag = null)
	{
		var mtsi = new NavigableMenuItem();
		mtsi.Name = name;
		mtsi.Text = text;
		mtsi.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
		mtsi.ImageAlign = ContentAlignment.MiddleCenter;
		mtsi.Tag = tag;
		ApplyItemPadding(mtsi);
		return mtsi;
	}


	/// <summary>
	/// Header rows that label each colour or icon list; they get the same padding as ordinary
	/// items.
	/// </summary>
	internal DisabledHeaderItem CreateSortHeaderItem(string text, bool isArrow = true)
	{
		var mt = new DisabledHeaderItem(text, isArrow);

		ApplyItemPadding(mt);

		return mt;
	}

	/// <summary>
	/// The workbook is passed so the swatch can resolve workbook colours; each swatch is padded
	/// like other items.
	/// </summary>
	private FillSwatchPainter CreateColorItem(GrapeCity.Spreadsheet.Workbook workbook)
	{
		var mt = new FillSwatchPainter(workbook);
		ApplyItemPadding(mt);
		return mt;
	}

	private ConditionalIconPainter CreateIconItem()
	{
		var mt = new ConditionalIconPainter();
		ApplyItemPadding(mt);
		return mt;
	}

	/// <summary>
	/// After base disposal, walks the top-level items and detaches handlers, matching items by
	/// name. It covers the panel host named treeview, menu items named LabelFilters, ValueFilters,
	/// DateFilters (plus its period submenu) and ColorFilters, and finally OnItemClicked.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		if (disposing)
		{
			foreach (ToolStripItem item in this.Items)
			{
				if (item is ToolStripControlHost)
				{
					if (((ToolStripControlHost)item).Name == "treeview")
					{
						var mTreeView = (FilterPanel)((ToolStripControlHost)item).Control;
						mTreeView.e_a -= OnFilterPanelClosed;
					}
				}
				else if (item is ToolStripMenuItem)
				{
					NavigableMenuItem mItemStrip = (NavigableMenuItem)item;
					if (mItemStrip.Name == "LabelFilters")
					{
						mItemStrip.DropDownItemClicked -= OnTextFilterClicked;
					}
					else if (mItemStrip.Name == "ValueFilters")
					{
						mItemStrip.DropDownItemClicked -= OnNumberFilterClicked;
					}
					else if (mItemStrip.Name == "DateFilters")
					{
						mItemStrip.DropDownItemClicked -= OnDateFilterClicked;
						var dropDownItem = mItemStrip.DropDownItems["AllDatesInThePeriod"] as NavigableMenuItem;
						if (dropDownItem != null)
							dropDownItem.DropDownItemClicked -= OnDateFilterClicked;
					}
					else if (mItemStrip.Name == "ColorFilters")
					{
						mItemStrip.DropDownItemClicked -= OnColorMenuItemClicked;
					}
				}
			}
			this.ItemClicked -= OnItemClicked;
		}
	}

	/// <summary>
	/// With no filter row (Row -1), returns a range built from -1, the sort range's first column,
	/// -1 and its column count, covering whole columns. Otherwise it returns the sort range itself,
	/// or null when that range is empty.
	/// </summary>
	internal FarPoint.Win.Spread.Model.CellRange GetSortRange()
	{
		var s = ((GrapeCity.Spreadsheet.Worksheet)_sheetView.Worksheet).AutoFilter.Sort.Range;

		if (((GrapeCity.Spreadsheet.Worksheet)_sheetView.Worksheet).AutoFilter.Range.Row == -1)
		{
			return new FarPoint.Win.Spread.Model.CellRange(-1, s.Column, -1, s.ColumnCount);
		}

		if (s.IsEmpty() == false)
			return new FarPoint.Win.Spread.Model.CellRange(s);

		return null;
	}

	/// <summary>
	/// Handles both colour submenus. In sort mode each choice appends one ascending sort field on
	/// this column, keyed relative to _sort's first column, and raises a sort change; More items
	/// and CustomSort open modal dialogs. In filter mode each choice replaces _filter and raises a
	/// filter change. An item with no action, such as a list header, raises a cancelled change.
	/// </summary>
	private void OnColorMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
	{
		var menuStrip = sender as NavigableMenuItem;
		var isSortClick = (menuStrip.Name == "ColorSort");
		var sheet = _sheetView.Worksheet;
		GrapeCity.Spreadsheet.Workbook workbook = sheet.SpreadBook;
		if (isSortClick)
		{
			int modelColumn = _sheetView.HasMappedColumn ? _sheetView.GetModelColumnFromViewColumn(_colViewIndex) : _colViewIndex;
			if (_sort == null)
			{
				// When created here, the range starts at column 0, so a key offset equals the
				// model column; for example, model column 3 gives key 3.
				_sort = ((GrapeCity.Spreadsheet.Win.Factory)sheet.BookSet.Factory).GetSort((GrapeCity.Spreadsheet.ISortOwner)sheet);
				_sort.Range = new GrapeCity.Spreadsheet.Reference(0, 0, ((GrapeCity.Spreadsheet.WorksheetBase)sheet).RowCount - 1, ((GrapeCity.Spreadsheet.WorksheetBase)sheet).ColumnCount - 1);
			}
			if (e.ClickedItem is FillSwatchPainter)
			{
				FillSwatchPainter colorItem = e.ClickedItem as FillSwatchPainter;
				// Font swatches are recognised only by lacking BackColor in their shared name.
				bool isFontColor = !colorItem.Name.Contains("BackColor");
				if (isFontColor)
				{
					var sortField = ((ISort)_sort).SortFields.Add(modelColumn - _sort.Range.Column, SortOn.FontColor, SortOrder.Ascending);
					sortField.SortOnValue = colorItem.SuppressCheckMark.PatternColor;
				}
				else
				{
					var sortField = ((ISort)_sort).SortFields.Add(modelColumn - _sort.Range.Column, SortOn.CellColor, SortOrder.Ascending);
					sortField.SortOnValue = colorItem.SuppressCheckMark;
				}
				RaiseSortChanged(true);
				return;
			}
			else if (e.ClickedItem is ConditionalIconPainter)
			{
				ConditionalIconPainter cfIconItem = e.ClickedItem as ConditionalIconPainter;
				var sortField = ((ISort)_sort).SortFields.Add(modelColumn - _sort.Range.Column, SortOn.Icon, SortOrder.Ascending);
				sortField.SortOnValue = cfIconItem.SuppressCheckMark.ToCfIcon();
				RaiseSortChanged(true);
				return;
			}
			else if (e.ClickedItem.Name == "NoFill")
			{
				var sortField = ((ISort)_sort).SortFields.Add(modelColumn - _sort.Range.Column, SortOn.CellColor, SortOrder.Ascending);
				sortField.SortOnValue = Fill.NoFill;
				RaiseSortChanged(true);
				return;
			}
			else if (e.ClickedItem.Name == "Automatic")
			{
				var sortField = ((ISort)_sort).SortFields.Add(modelColumn - _sort.Range.Column, SortOn.FontColor, SortOrder.Ascending);
				sortField.SortOnValue = GrapeCity.Spreadsheet.Color.Auto;
				RaiseSortChanged(true);
				return;
			}
			else if (e.ClickedItem.Name == "NoCellIcon")
			{
				var sortField = ((ISort)_sort).SortFields.Add(modelColumn - _sort.Range.Column, SortOn.Icon, SortOrder.Ascending);
				sortField.SortOnValue = GrapeCity.Spreadsheet.CfIcon.NoIcon;
				RaiseSortChanged(true);
				return;
			}
			else if (e.ClickedItem.Name == "CustomSort")
			{
				// names pairs an absolute column with its label, and datas holds the filter data
				// for each column in the same order; both go to SortingForm.
				var names = new List<Tuple<int, string>>();
				var datas = new List<GrapeCity.Spreadsheet.FilterData>();
				FarPoint.Win.Spread.Table.SortingForm dlg = null;
				if (tableView != null)
				{
					var range = tableView.DataRange;
					var sheetSort = tableView.BoundTable.Sort;
					var sortCount = 0;
					for (int i = 0, l = tableView.TableColumns.Count; i < l; i++)
					{
						names.Add(new Tuple<int, string>(i + range.Column, tableView.TableColumns[i].Name));

						var data = LocalizedStrings.m_b(tableView.Owner, tableView.TableRowFilterInternal.SpreadCommonAutoFilter, tableView.DataRange.Column + i);
						datas.Add(data);
					}

					// sortCount counts the leading sort fields up to the first whose key lies
					// beyond the table's last column (Column2), and is passed to the dialog.
					for (; sortCount < sheetSort.Count; sortCount++)
					{
						if (((ISort)sheetSort).SortFields[sortCount].Key.Column > range.Column2)
						{
							break;
						}
					}

					dlg = new FarPoint.Win.Spread.Table.SortingForm(datas, names.ToArray(), tableView.BoundTable.Sort.Count == 0 ? null : tableView.BoundTable.Sort, tableView.HeaderRowVisible, this._sheetView, sortCount);
				}
				else if (enhancedMenuEnabled)
				{
					sortRange = new FarPoint.Win.Spread.Model.CellRange(((GrapeCity.Spreadsheet.Worksheet)_sheetView.Worksheet).AutoFilter.Sort.Range);
					GrapeCity.Spreadsheet.Sort sheetSort = null;
					// The existing sort is given to the dialog only if one of its key columns lies
					// inside the auto-filter sort range; otherwise the dialog gets null and a
					// count of 0.
					if (_targetSort.Count != 0)
					{
						for (int i = 0; i < _targetSort.Count; i++)
						{
							int col = ((ISort)_targetSort).SortFields[i].Key.Column;
							if (sortRange.IntersectColumn(col))
							{
								sheetSort = _targetSort;
								break;
							}
						}
					}
					// Without a filter row, sort range columns are listed only when the range
					// includes this column, and only columns that allow both sorting and
					// filtering. Each is labelled from the last column header row, or a prefix
					// plus its index when empty. _data is appended after the loop in every case.
					if (_targetSort.Range.Row == -1)
					{
						if (sortRange != null && sortRange.IntersectColumn(modelColumn))
						{
							for (int i = 0; i < sortRange.ColumnCount; i++)
							{
								int modelIdx = i + sortRange.Column;
								int viewIndex = _sheetView.HasViewIndexes ? _sheetView.GetViewColumnFromModelColumn(modelIdx) : modelIdx;
								if (_sheetView.Columns[viewIndex].AllowAutoSort && _sheetView.Columns[viewIndex].AllowAutoFilter)
								{
									var colName = _sheetView.GetColumnLabel(_sheetView.ColumnHeader.RowCount - 1, viewIndex);

									if (string.IsNullOrEmpty(colName))
										colName = SpreadResources.FolderErrorStrings.GetString("Table.ColumnNamePrefix") + " " + viewIndex.ToString();

									var data = LocalizedStrings.m_b(_sheetView, ((GrapeCity.Spreadsheet.Worksheet)_sheetView.Worksheet).AutoFilter, viewIndex);
									datas.Add(data);
									names.Add(new Tuple<int, string>(modelIdx, colName));
								}
							}
						}
						datas.Add(_data);
					}
					else
					{
						// With a filter row, every column of the filter range is listed, named by
						// its cell in that row or by the header text when that cell is empty.
						var range = ((GrapeCity.Spreadsheet.Worksheet)_sheetView.Worksheet).AutoFilter.Range;
						int row = range.Row;
						for (int i = 0, l = range.ColumnCount; i < l; i++)
						{
							var col = i + range.Column;

							var name = _sheetView.GetText(row, col);
							if (string.IsNullOrEmpty(name))
								name = FilterConverter.GetColumnHeaderText(_sheetView, col);

							names.Add(new Tuple<int, string>(col, name));

							var data = LocalizedStrings.m_b(_sheetView, ((GrapeCity.Spreadsheet.Worksheet)_sheetView.Worksheet).AutoFilter, col);
							datas.Add(data);
						}
					}
					dlg = new FarPoint.Win.Spread.Table.SortingForm(datas, names.ToArray(), sheetSort, false, this._sheetView, sheetSort == null ? 0 : sheetSort.Count);
				}

				dialogOpen = true;
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					_sort = dlg.Sort;
					RaiseSortChanged(true);
				}
				else
				{
					RaiseSortChanged(false);
				}
				dialogOpen = false;
				return;
			}
			else if (e.ClickedItem.Name == "MoreCellColors")
			{
				Fill defaultCellColor = Fill.NoFill;
				var isSetDefaultCellColor = false;
				// The dialog is preselected with the first cell-colour sort field in the target
				// sort, whatever column it belongs to.
				if (_targetSort.Count != 0)
				{
					for (int i = 0; i < _targetSort.Count; i++)
					{
						var sortField = ((ISort)_targetSort).SortFields[i];
						if (sortField.SortOn == SortOn.CellColor)
						{
							defaultCellColor = ((IInterior)sortField.SortOnValue).ToFill();
							defaultCellColor = workbook.WorkbookSet.ColorManager.ToArgb(workbook, ref defaultCellColor);
							isSetDefaultCellColor = true;
							break;
						}
					}
				}
				ColorFilterDialog dlg;
				if (isSetDefaultCellColor)
				{
					dlg = new ColorFilterDialog(this._backColors, this._cellColorNoFillFlag, false, defaultCellColor, this._useCfd, (GrapeCity.Spreadsheet.Worksheet)sheet);
				}
				else
				{
					dlg = new ColorFilterDialog(this._backColors, this._cellColorNoFillFlag, false, this._useCfd, (GrapeCity.Spreadsheet.Worksheet)sheet);
				}
				dlg.m_b();

				dialogOpen = true;
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					var color = (Fill)dlg.p_b;
					var sortField = ((ISort)_sort).SortFields.Add(modelColumn - _sort.Range.Column, SortOn.CellColor, SortOrder.Ascending);
					sortField.SortOnValue = color;
					RaiseSortChanged(true);
				}
				else
				{
					RaiseSortChanged(false);
				}
				dialogOpen = false;

				return;
			}
			else if (e.ClickedItem.Name == "MoreFontColors")
			{
				GrapeCity.Spreadsheet.Color defaultFontColor = GrapeCity.Spreadsheet.Color.Empty;
				// The font dialog is preselected in the same way, from the first font-colour sort
				// field, wrapped in a solid fill of that colour.
				bool isSetDefaultFontColor = false;
				if (_targetSort.Count != 0)
				{
					for (int i = 0; i < _targetSort.Count; i++)
					{
						var sortField = ((ISort)_targetSort).SortFields[i];
						if (sortField.SortOn == SortOn.FontColor)
						{
							defaultFontColor = (GrapeCity.Spreadsheet.Color)sortField.SortOnValue;
							isSetDefaultFontColor = true;
							break;
						}
					}
				}
				ColorFilterDialog dlg;
				if (isSetDefaultFontColor)
				{
					dlg = new ColorFilterDialog(FilterConverter.ToFills(_foreColors), _fontColorAutoFlag, true, new Fill(PatternType.Solid, defaultFontColor, defaultFontColor), this._useCfd, (GrapeCity.Spreadsheet.Worksheet)sheet);
				}
				else
				{
					dlg = new ColorFilterDialog(FilterConverter.ToFills(_foreColors), _fontColorAutoFlag, true, this._useCfd, (GrapeCity.Spreadsheet.Worksheet)sheet);
				}
				dlg.m_b();

				dialogOpen = true;
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					var color = (Fill)dlg.p_b;
					var sortField = ((ISort)_sort).SortFields.Add(modelColumn - _sort.Range.Column, SortOn.FontColor, SortOrder.Ascending);
					sortField.SortOnValue = color.PatternColor;
					RaiseSortChanged(true);
				}
				else
				{
					RaiseSortChanged(false);
				}
				dialogOpen = false;
				return;
			}
			else if (e.ClickedItem.Name == "MoreCellIcons")
			{
				ColorFilterDialog dlg;
				dlg = new ColorFilterDialog(_iconSets, _cfIconNoIconFlag, (GrapeCity.Spreadsheet.Worksheet)this._sheetView.Worksheet);
				dlg.m_b();

				dialogOpen = true;

				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					var icon = (ConditionalFormattingIconSetIndex)dlg.p_b;
					var sortField = ((ISort)_sort).SortFields.Add(modelColumn - _sort.Range.Column, SortOn.Icon, SortOrder.Ascending);
					sortField.SortOnValue = icon.ToCfIcon();
					RaiseSortChanged(true);
				}
				else
				{
					RaiseSortChanged(false);
				}
				dialogOpen = false;
				return;
			}
			RaiseSortChanged(false);
			return;
		}
		// Fill swatches create a fill filter from the swatch's Fill, and other swatches a font
		// filter from its PatternColor. The item filter types also get the SheetView assigned.
		if (e.ClickedItem is FillSwatchPainter)
		{
			var colorItem = e.ClickedItem as FillSwatchPainter;
			if (this._useCfd)
			{
				if (colorItem.Name.Contains("BackColor"))
				{
					_filter = new ColorFilter((IWorkbook)_sheetView.Worksheet.SpreadBook, colorItem.SuppressCheckMark);
				}
				else
				{
					_filter = new ColorFilter(colorItem.SuppressCheckMark.PatternColor, false);//fontColor
				}
			}
			else
			{
				if (colorItem.Name.Contains("BackColor"))
				{
					_filter = new ColorItemFilter((IWorkbook)_sheetView.Worksheet.SpreadBook, colorItem.SuppressCheckMark);
				}
				else
				{
					// The third argument is true when the view's legacy Style behaviour is set.
					_filter = new ColorItemFilter(colorItem.SuppressCheckMark.PatternColor, false, (_sheetView.RalraNo.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0);
				}
				((IFilterItemHolder)_filter).FilterItem.SheetView = _sheetView;
			}
			RaiseFilterChanged(true);
		}
		else if (e.ClickedItem is ConditionalIconPainter)
		{
			var cfItem = e.ClickedItem as ConditionalIconPainter;
			if (this._useCfd)
			{
				_filter = new IconFilter(cfItem.SuppressCheckMark.ToCfIcon());
			}
			else
			{
				_filter = new IconItemFilter(cfItem.SuppressCheckMark.ToCfIcon());
				((IFilterItemHolder)_filter).FilterItem.SheetView = _sheetView;
			}
			RaiseFilterChanged(true);
		}
		else if (e.ClickedItem.Name == "NoFill")
		{
			if (this._useCfd)
			{
				_filter = new ColorFilter((IWorkbook)null, Fill.NoFill);//backColor
			}
			else
			{
				_filter = new ColorItemFilter((IWorkbook)null, Fill.NoFill);//backColor
				((IFilterItemHolder)_filter).FilterItem.SheetView = _sheetView;
			}
			RaiseFilterChanged(true);
		}
		else if (e.ClickedItem.Name == "Automatic")
		{
			if (this._useCfd)
			{
				_filter = new ColorFilter(GrapeCity.Spreadsheet.Color.Auto, false);//foreColor
			}
			else
			{
				_filter = new ColorItemFilter(GrapeCity.Spreadsheet.Color.Auto, false, (_sheetView.RalraNo.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0);//foreColor
				((IFilterItemHolder)_filter).FilterItem.SheetView = _sheetView;
			}
			RaiseFilterChanged(true);
		}
		else if (e.ClickedItem.Name == "NoCellIcon")
		{
			if (this._useCfd)
			{
				_filter = new IconFilter(GrapeCity.Spreadsheet.CfIcon.NoIcon);
			}
			else
			{
				_filter = new IconItemFilter(GrapeCity.Spreadsheet.CfIcon.NoIcon);
				((IFilterItemHolder)_filter).FilterItem.SheetView = _sheetView;
			}
			RaiseFilterChanged(true);
		}
		else if (e.ClickedItem.Name == "MoreCellColors")
		{
			ColorFilterDialog dlg = null;
			// The dialog is preselected with the current fill only when the active filter is a
			// ColorFilter.
			if (_filter is ColorFilter)
			{
				ColorFilter colorFilter = (ColorFilter)_filter;
				dlg = new ColorFilterDialog(_backColors, this._cellColorNoFillFlag, false, colorFilter.Fill, this._useCfd, (GrapeCity.Spreadsheet.Worksheet)sheet);
			}
			else
			{
				dlg = new ColorFilterDialog(_backColors, this._cellColorNoFillFlag, false, this._useCfd, (GrapeCity.Spreadsheet.Worksheet)sheet);
			}
			dialogOpen = true;
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this._filter = dlg.p_a;
				RaiseFilterChanged(true);
			}
			else
			{
				RaiseFilterChanged(false);
			}
			dialogOpen = false;
			return;
		}
		else if (e.ClickedItem.Name == "MoreFontColors")
		{
			ColorFilterDialog dlg = null;
			if (_filter is ColorFilter)
			{
				ColorFilter fontFilter = (ColorFilter)_filter;
				var fontColor = fontFilter.FontColor;
				// A fill filter passes its Fill as the preselection; a font filter passes a solid
				// fill built from its font colour.
				var backcolor = fontFilter.ByFillColor ? fontFilter.Fill : new Fill(PatternType.Solid, fontColor, fontColor);
				dlg = new ColorFilterDialog(FilterConverter.ToFills(_foreColors), _fontColorAutoFlag, true, backcolor, this._useCfd, (GrapeCity.Spreadsheet.Worksheet)sheet);
			}
			else
			{
				dlg = new ColorFilterDialog(FilterConverter.ToFills(_foreColors), _fontColorAutoFlag, true, this._useCfd, (GrapeCity.Spreadsheet.Worksheet)sheet);
			}
			dialogOpen = true;
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this._filter = dlg.p_a;
				RaiseFilterChanged(true);
			}
			else
			{
				RaiseFilterChanged(false);
			}
			dialogOpen = false;
			return;
		}
		else if (e.ClickedItem.Name == "MoreCellIcons")
		{
			ColorFilterDialog dlg = null;
			if (_filter is IconFilter)
			{
				dlg = new ColorFilterDialog(_iconSets, _cfIconNoIconFlag, new ConditionalFormattingIconSetIndex(((IconFilter)_filter).Icon), (GrapeCity.Spreadsheet.Worksheet)_sheetView.Worksheet);
			}
			else
			{
				dlg = new ColorFilterDialog(_iconSets, _cfIconNoIconFlag, (GrapeCity.Spreadsheet.Worksheet)_sheetView.Worksheet);
			}
			dialogOpen = true;
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this._filter = dlg.p_a;
				RaiseFilterChanged(true);
			}
			else
			{
				RaiseFilterChanged(false);
			}
			dialogOpen = false;
			return;
		}
		else
		{
			// Headers and other items that carry no action report a cancelled change.
			RaiseFilterChanged(false);
		}
	}

	/// <summary>
	/// Period items build a dynamic filter straight from the item name. Equal, LessThan,
	/// GreaterThan, Between and CustomFilter open a CustomFilterDialog. Other names, such as the
	/// period submenu root, do nothing.
	/// </summary>
	private void OnDateFilterClicked(object sender, ToolStripItemClickedEventArgs e)
	{
		switch (e.ClickedItem.Name)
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
				{
					if (this._useCfd)
					{
						// Enum.Parse turns the item name into a DynamicFilterType, for example M3
						// into DynamicFilterType.M3, and FilterConverter maps that to the
						// spreadsheet's type.
						_filter = new GrapeCity.Spreadsheet.DynamicFilter(FilterConverter.ToGrapeCityDynamicFilterType((FarPoint.Win.Spread.DynamicFilterType)Enum.Parse(typeof(FarPoint.Win.Spread.DynamicFilterType), e.ClickedItem.Name)));
					}
					else
					{
						_filter = new DynamicItemFilter(FilterConverter.ToGrapeCityDynamicFilterType((FarPoint.Win.Spread.DynamicFilterType)Enum.Parse(typeof(FarPoint.Win.Spread.DynamicFilterType), e.ClickedItem.Name)));
						((IFilterItemHolder)_filter).FilterItem.SheetView = _sheetView;
					}
					RaiseFilterChanged(true);
					break;
				}
			case "LessThan":
			case "Equal":
			case "GreaterThan":
			case "Between":
			case "CustomFilter":
				{
					CustomFilterDialog dlg;
					// The dialog opens in custom mode with the current filter when the clicked
					// item is already checked, when CustomFilter is chosen, or when Equal is
					// chosen while a multi-value filter with items and no blank filtering is
					// active. Otherwise it opens empty for the operator named by the item.
					if ((e.ClickedItem as ToolStripMenuItem).Checked || e.ClickedItem.Name == "CustomFilter" ||
						((e.ClickedItem.Name == "Equal") && _filter is GrapeCity.Spreadsheet.MultiValuesFilter &&
						!((GrapeCity.Spreadsheet.MultiValuesFilter)_filter).FilterByBlank && ((GrapeCity.Spreadsheet.MultiValuesFilter)_filter).DateGroupItemCount + ((GrapeCity.Spreadsheet.MultiValuesFilter)_filter).TextItemCount > 0))
					{
						dlg = new CustomFilterDialog(this._filterItems, CustomAutoFilterType.CustomFilter, true, this._columnName, _filter, this._data.DateValues != null && this._data.DateValues.Length != 0, this._sheetView, _useCfd);
					}
					else
					{
						dlg = new CustomFilterDialog(this._filterItems, ((CustomAutoFilterType)Enum.Parse(typeof(CustomAutoFilterType), e.ClickedItem.Name)), true, this._columnName, this._sheetView, this._useCfd);
					}

					dialogOpen = true;
					if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						_filter = dlg.p_b;
						RaiseFilterChanged(true);
					}
					else
					{
						RaiseFilterChanged(false);
					}
					dialogOpen = false;
					break;
				}
		}
	}

	private void OnNumberFilterClicked(object sender, ToolStripItemClickedEventArgs e)
	{
		Form dlg = null;
		switch (e.ClickedItem.Name)
		{
			case "Equal":
			case "NotEqual":
			case "LessThan":
			case "GreaterThan":
			case "GreaterThanOrEqual":
			case "LessThanOrEqual":
			case "Between":
			case "CustomFilter":
				{
					if ((e.ClickedItem as ToolStripMenuItem).Checked || e.ClickedItem.Name == "CustomFilter" ||
						((e.ClickedItem.Name == "Equal") && _filter is GrapeCity.Spreadsheet.MultiValuesFilter &&
						!((GrapeCity.Spreadsheet.MultiValuesFilter)_filter).FilterByBlank && ((GrapeCity.Spreadsheet.MultiValuesFilter)_filter).DateGroupItemCount + ((GrapeCity.Spreadsheet.MultiValuesFilter)_filter).TextItemCount > 0))
					{
						dlg = new CustomFilterDialog(this._filterItems, CustomAutoFilterType.CustomFilter, false, this._columnName, _filter, this._data.DateValues != null && this._data.DateValues.Length != 0, this._sheetView, _useCfd);
					}
					else
					{
						dlg = new CustomFilterDialog(this._filterItems, (CustomAutoFilterType)Enum.Parse(typeof(CustomAutoFilterType), e.ClickedItem.Name), false, this._columnName, this._sheetView, this._useCfd);
					}

					dialogOpen = true;
					// Unlike the text and date handlers, this dialog is shown with the view's
					// first owner as its owner window.
					if (dlg.ShowDialog((IWin32Window)this._sheetView.GetFirstOwner()) == System.Windows.Forms.DialogResult.OK)
					{
						_filter = (dlg as CustomFilterDialog).p_b;
						RaiseFilterChanged(true);
					}
					else
					{
						RaiseFilterChanged(false);
					}
					dialogOpen = false;
					break;
				}
			case "AboveAverage":
			case "BelowAverage":
				{
					if (this._useCfd)
					{
						_filter = new GrapeCity.Spreadsheet.DynamicFilter(FilterConverter.ToGrapeCityDynamicFilterType((FarPoint.Win.Spread.DynamicFilterType)Enum.Parse(typeof(FarPoint.Win.Spread.DynamicFilterType), e.ClickedItem.Name)));
					}
					else
					{
						_filter = new DynamicItemFilter(FilterConverter.ToGrapeCityDynamicFilterType((FarPoint.Win.Spread.DynamicFilterType)Enum.Parse(typeof(FarPoint.Win.Spread.DynamicFilterType), e.ClickedItem.Name)));
						((IFilterItemHolder)_filter).FilterItem.SheetView = _sheetView;
					}
					RaiseFilterChanged(true);
					break;
				}
			case "Top10":
				{
					// Top10 is edited in its own dialog, seeded with the current filter and owned
					// by the top-level control.
					dlg = new Top10FilterDialog(_filter, this._sheetView, this._useCfd);
					dialogOpen = true;
					if (dlg.ShowDialog(this._sheetView.RalraNo.TopLevelControl) == System.Windows.Forms.DialogResult.OK)
					{
						_filter = (dlg as Top10FilterDialog).p_a;
						RaiseFilterChanged(true);
					}
					else
					{
						RaiseFilterChanged(false);
					}

					dialogOpen = false;
					break;
				}
		}
	}

	/// <summary>
	/// Same dialog selection as the date handler; only the third constructor argument differs,
	/// false here and true for dates.
	/// </summary>
	private void OnTextFilterClicked(object sender, ToolStripItemClickedEventArgs e)
	{
		switch (e.ClickedItem.Name)
		{
			case "Equal":
			case "NotEqual":
			case "EndsWith":
			case "Contains":
			case "BeginsWith":
			case "DoesNotContain":
			case "CustomFilter":
				{
					CustomFilterDialog dlg;
					if ((e.ClickedItem as ToolStripMenuItem).Checked || e.ClickedItem.Name == "CustomFilter" ||
						((e.ClickedItem.Name == "Equal") && _filter is GrapeCity.Spreadsheet.MultiValuesFilter &&
						!((GrapeCity.Spreadsheet.MultiValuesFilter)_filter).FilterByBlank && ((GrapeCity.Spreadsheet.MultiValuesFilter)_filter).DateGroupItemCount + ((GrapeCity.Spreadsheet.MultiValuesFilter)_filter).TextItemCount > 0))
					{
						dlg = new CustomFilterDialog(this._filterItems, CustomAutoFilterType.CustomFilter, false, this._columnName, _filter, this._data.DateValues != null && this._data.DateValues.Length != 0, this._sheetView, _useCfd);
					}
					else
					{
						dlg = new CustomFilterDialog(this._filterItems, (CustomAutoFilterType)Enum.Parse(typeof(CustomAutoFilterType), e.ClickedItem.Name), false, this._columnName, this._sheetView, this._useCfd);
					}

					dialogOpen = true;
					if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						_filter = dlg.p_b;
						RaiseFilterChanged(true);
					}
					else
					{
						RaiseFilterChanged(false);
					}
					dialogOpen = false;
					break;
				}
		}
	}

	/// <summary>
	/// The panel signals apply with non-null arguments and cancel with null, the same convention
	/// FilterChanged uses. Either way the menu then closes with reason ItemClicked.
	/// </summary>
	private void OnFilterPanelClosed(object sender, EventArgs e)
	{
		if (e != null)
		{
			FilterPanel panel = sender as FilterPanel;
			_filter = panel.p_a;
			RaiseFilterChanged(true);
		}
		else
		{
			RaiseFilterChanged(false);
		}
		this.Close(ToolStripDropDownCloseReason.ItemClicked);
	}

	/// <summary>
	/// Runs for every top-level click and creates _sort first if it is still null. Only
	/// ClearMenuStrip and the two value sort items act; clicks on other items raise nothing here.
	/// </summary>
	private void OnItemClicked(object sender, ToolStripItemClickedEventArgs e)
	{
		var hasModel = _sheetView.HasMappedColumn;
		var index = hasModel ? _sheetView.GetModelColumnFromViewColumn(_colViewIndex) : _colViewIndex;

		if (_sort == null)
		{
			var worksheet = _sheetView.Worksheet;
			_sort = ((GrapeCity.Spreadsheet.Win.Factory)worksheet.BookSet.Factory).GetSort((GrapeCity.Spreadsheet.ISortOwner)worksheet);
			_sort.Range = new GrapeCity.Spreadsheet.Reference(0, 0, ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount - 1, ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).ColumnCount - 1);
		}

		// Clearing reports an applied filter change with _filter set to null.
		if (e.ClickedItem.Name == "ClearMenuStrip")
		{
			_filter = null;
			RaiseFilterChanged(true);
			return;
		}
		// With the lazily created full-sheet sort, model column 4 gives sort key 4 in ascending
		// value order.
		if (e.ClickedItem.Name == "SmallestToLargest")
		{
			((ISort)_sort).SortFields.Add(index - _sort.Range.Column, SortOn.Value, SortOrder.Ascending);
			RaiseSortChanged(true);
			return;
		}

		if (e.ClickedItem.Name == "LargestToSmallest")
		{
			((ISort)_sort).SortFields.Add(index - _sort.Range.Column, SortOn.Value, SortOrder.Descending);
			RaiseSortChanged(true);
			return;
		}
	}

	private void RaiseFilterChanged(bool applied)
	{
		// Both raisers set sortMode before notifying, so a subscriber that reads UseFixedWidth
		// during the event already gets the right object.
		sortMode = false;
		if (this.FilterChanged != null)
		{
			this.FilterChanged(this, applied ? EventArgs.Empty : null);
		}
	}

	private void RaiseSortChanged(bool applied)
	{
		sortMode = true;
		if (this.FilterChanged != null)
		{
			this.FilterChanged(this, applied ? EventArgs.Empty : null);
		}
	}

	/// <summary> Shows the dropdown at the specific Point </summary>
	/// <param name="xy">The menu's Top-Left position in the client area of Spread</param>
	public void ShowAt(Point xy)
	{
		this.Show(xy);
	}

	/// <summary>Tells the hosted panel whether it was reached moving down or right.</summary>
	public override ToolStripItem GetNextItem(ToolStripItem start, ArrowDirection dir)
	{
		// ReflectToHost is true when the hosted panel is reached with Down or Right, and false for
		// Up or Left.
		var result = base.GetNextItem(start, dir);
		if (result is CheckHostItem)
		{
			((CheckHostItem)result).ReflectToHost = (dir == ArrowDirection.Down || dir == ArrowDirection.Right);
		}
		return result;
	}

	/// <summary>Processes the specified dialog key.</summary>
	public void ProcessKey(Keys keyData)
	{
		// Lets outside code send a key through the same dialog-key handling the menu uses.
		ProcessDialogKey(keyData);
	}

	protected override bool ProcessDialogKey(Keys keyData)
	{
		// Left is always swallowed. Right is swallowed unless the selected item has a non-empty
		// submenu, in which case base handling opens it; if several displayed items are selected,
		// the last one is used. Other keys go to the base class.
		switch (keyData)
		{
			case Keys.Left:
				{
					return true;
				}
			case Keys.Right:
				{
					var item = (ToolStripItem)null;
					for (int i = 0; i < DisplayedItems.Count; i++)
					{
						if (DisplayedItems[i].Selected)
						{
							item = DisplayedItems[i];
						}
					}

					var mtsi = item as NavigableMenuItem;
					if (mtsi == null || mtsi.HasDropDownItems == false || mtsi.DropDown == null || mtsi.DropDown.Items.Count == 0)
					{
						return true;
					}
				}
				break;
		}

		return base.ProcessDialogKey(keyData);
	}
}

#endregion
