/*
 * Extends the spreadsheet auto-filter for a range on a worksheet or table, and ties its columns to
 * the owner sheet's active view and its DefaultRowFilter. Columns whose ColumnFilterExtendData
 * exists with HasFilter false are skipped. As a result, CountActiveColumns, GetActiveColumn and
 * the column search in GetFilteredRowIndexes count only columns with no extend data or with
 * HasFilter set. GetRowFilter takes the row filter from a view-bound table's view, or else from
 * the sheet's active view. Several members fall back to defaults or do nothing when it is null.
 * Row results come from the base class and are widened with the row filter's UnfilteredRows and,
 * in some modes, with frozen leading and trailing rows.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.AutoFilter;

using FarPoint.Win.Spread;

#endregion

internal class RangeAutoFilter : SpreadAutoFilterBase
{
	#region m_private data members

	/// <summary>
	/// ANDed with each column's applied flag in ProcessVisibilityStorage, and checked there when
	/// the column index is -1.
	/// </summary>
	private bool m_firstApply;
	/// <summary>
	/// Shared empty results, returned by every instance: the bitmap for a worksheet whose view uses
	/// a StyleRowFilter, and the list for an empty result while a column still has a filter.
	/// Callers must not modify them.
	/// </summary>
	private static IndexBitmap m_emptyIndexBitmap = IndexBitmapUtils.GetEmptyIndexBitmap();
	private static ArrayList m_emptyFilteredOutRows = new ArrayList();

	#endregion

	#region Constructor
	public RangeAutoFilter(Worksheet owner, RangeReference range, IndexBitmap resultStorage) : base(owner, range, resultStorage)
	{
	}

	public RangeAutoFilter(Table owner, RangeReference range, IndexBitmap resultStorage) : base(owner, range, resultStorage)
	{
	}
	#endregion

	#region Methods

	/// <summary>
	/// Points the filter item of each IFilterItemHolder filter in every active column at the owner
	/// sheet's ActiveView. It does nothing when there is no owner sheet or its View is null.
	/// </summary>
	internal void AssignSheetView()
	{
		SpreadWorksheetAdapter worksheetAdapter = OwnerSheet;
		if (worksheetAdapter != null && worksheetAdapter.View != null)
		{
			int columnOffest = CountActiveColumns();
			for (int j = 0; j < columnOffest; j++)
			{
				AutoFilterColumn autoFilterColumn = GetActiveColumn(j);
				int filterCount2 = autoFilterColumn.FilterCount;
				for (int filterLoop2 = 0; filterLoop2 < filterCount2; filterLoop2++)
				{
					IFilterItemHolder filter2 = autoFilterColumn[filterLoop2] as IFilterItemHolder;
					if (filter2 != null)
					{
						filter2.FilterItem.SheetView = worksheetAdapter.ActiveView;
					}
				}
			}
		}
	}

	/// <summary>
	/// A view-bound table container supplies its view's table row filter. Otherwise the active
	/// view's row filter is used only if it is a DefaultRowFilter, so the result can be null.
	/// </summary>
	internal DefaultRowFilter GetRowFilter()
	{
		if (ScContainer is ViewBoundTable)
		{
			ViewBoundTable tableObj = ScContainer as ViewBoundTable;
			if (tableObj != null)
				return tableObj.View.TableRowFilterInternal;
		}

		return OwnerSheet.ActiveView.RowFilter as DefaultRowFilter;
	}

	/// <summary>
	/// True for a view-bound table, or for a range whose Row is not -1. Only a range with Row -1 on
	/// a worksheet depends on whether the active view's row filter is a HideRowFilter.
	/// </summary>
	internal override bool IsHiddenRowFilter()
	{
		if (ScContainer is ViewBoundTable)
			return true;


		if (Range.Row != -1)
			return true;

		return OwnerSheet.ActiveView.RowFilter is HideRowFilter;
	}

	internal override IndexBitmap GetResultStorage()
	{
		SheetView sheetView = null;
		if (OwnerSheet != null)
			sheetView = OwnerSheet.ActiveView;

		IRowFilter rowFilter = null;
		if (sheetView != null)
			rowFilter = sheetView.RowFilter;

		// A worksheet-level filter under a StyleRowFilter reports the shared empty bitmap, so
		// IsResultEmpty and GetFilteredOutRows see no result.
		if (ScContainer is Worksheet && rowFilter is StyleRowFilter)
		{
			return m_emptyIndexBitmap;
		}

		return base.GetResultStorage();
	}


	/// <summary>
	/// Returns null when storage is empty and no column has a filter. Returns the shared empty list
	/// when storage is empty but a column is active. Otherwise returns a new list copied from
	/// GetFilterOutRows(-1).
	/// </summary>
	internal ArrayList GetFilteredOutRows()
	{
		if (GetResultStorage().IsEmpty())
		{
			if (HasActiveColumnFilter())
				return m_emptyFilteredOutRows;
			else
				return null;
		}
		else
			return new ArrayList(GetFilterOutRows(-1));
	}

	internal bool IsResultEmpty()
	{
		return GetResultStorage().IsEmpty();
	}

	/// <summary>
	/// For a real column, the row filter's item for that column's active filter must be an
	/// ActiveFilterItem; it then receives the column, the storage and this through rjd. For -1, the
	/// storage goes to the row filter's m_s while m_firstApply is false.
	/// </summary>
	internal override void ProcessVisibilityStorage(int columnIndex, IndexBitmap storage)
	{
		Filter filter = null;
		DefaultRowFilter rowFilter = GetRowFilter();
		if (rowFilter == null)
			return;

		if (columnIndex != -1)
		{
			filter = GetActiveFilterFromColumnIndex(columnIndex);
			IFilterItem filterItem = null;
			filterItem = rowFilter.m_t(filter);

			if (filterItem == null || !(filterItem is ActiveFilterItem))
				return;

			bool applied = false;
			((ActiveFilterItem)filterItem).rjd(columnIndex, storage, this, out applied);
			m_firstApply = (m_firstApply && applied);
		}
		else
		{
			if (!m_firstApply)
			{
				rowFilter.m_s(storage);
				m_firstApply = false;
			}
		}
	}

	/// <summary>
	/// Takes an active-column index. When Range.Row is -1 the column's index is shifted by
	/// Range.Column, e.g. column 2 in a range starting at column 5 gives 7. A column with no extend
	/// data gets FilterListBehavior.Default. A column whose extend data has HasFilter false, or
	/// whose ColumnIndex is -1, gives null.
	/// </summary>
	public FilterColumnDefinition CreateColumnDefinition(int columnIndex)
	{
		AutoFilterColumn col = GetActiveColumn(columnIndex);
		if (col.ColumnIndex != -1)
		{
			ColumnFilterExtendData info = (ColumnFilterExtendData)AutoFilterExtensions.GetObjectExtendData(col);
			if (info != null)
			{
				if (info.HasFilter)
				{
					return new FilterColumnDefinition((Range.Row == -1) ? col.ColumnIndex + Range.Column : col.ColumnIndex, info.ListBehavior, GetRowFilter());
				}
			}
			else
			{
				return new FilterColumnDefinition(Range.Row == -1 ? col.ColumnIndex + Range.Column : col.ColumnIndex, FilterListBehavior.Default, GetRowFilter());
			}
		}

		return null;

	}

	/// <summary>
	/// With no DefaultRowFilter the filter counts as manual; otherwise the filter's
	/// IManualRowFilterSupport answer is used.
	/// </summary>
	internal override bool IsManual
	{
		get
		{
			DefaultRowFilter filter = GetRowFilter();

			if (filter == null)
				return true;
			else
				return ((IManualRowFilterSupport)filter).IsManual;
		}
	}

	internal Filter GetActiveFilter(int columnIndex)
	{
		return this[columnIndex].ActiveFilter;
	}

	/// <summary>
	/// An ActiveFilterItem holds the filter that AttachFilterToWorksheet put in btk, so it is
	/// returned directly. Other items are matched by reference among the column's IFilterItemHolder
	/// filters, with null if none matches. Callers pass a range-relative column.
	/// </summary>
	public Filter FindFilterForItem(int columnIndex, IFilterItem filterItem)
	{
		ActiveFilterItem item = filterItem as ActiveFilterItem;
		if (item != null)
			return item.btk;

		AutoFilterColumn col = this[columnIndex];
		for (int filterLoop = 0, filterCount = col.FilterCount; filterLoop < filterCount; filterLoop++)
		{
			Filter filter = AutoFilterExtensions.GetFilterByIndex(col, filterLoop);
			if (filter is IFilterItemHolder && ((IFilterItemHolder)filter).FilterItem == filterItem)
				return filter;
		}

		return null;
	}

	/// <summary>
	/// Null when the base Worksheet is not a SpreadWorksheetAdapter.
	/// </summary>
	internal SpreadWorksheetAdapter OwnerSheet
	{
		get { return Worksheet as SpreadWorksheetAdapter; }
	}

	/// <summary>
	/// True at the first direct column that has no extend data or has HasFilter set; false when
	/// there are no columns.
	/// </summary>
	internal bool HasActiveColumnFilter()
	{
		int columnLength = GetDirectFilterColumnsLength();
		for (int j = 0; j < columnLength; j++)
		{
			ColumnFilterExtendData columnFilter = (ColumnFilterExtendData)AutoFilterExtensions.GetObjectExtendData(GetDirectAutoFilterByIndex(j));
			if (columnFilter == null || columnFilter.HasFilter)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Starts from the direct column count and subtracts each column whose extend data exists with
	/// HasFilter false; e.g. 4 columns with one such column give 3.
	/// </summary>
	internal int CountActiveColumns()
	{
		int count = GetDirectFilterColumnsLength();
		for (int j = 0, columnLength = count; j < columnLength; j++)
		{
			ColumnFilterExtendData columnFilter = (ColumnFilterExtendData)AutoFilterExtensions.GetObjectExtendData(GetDirectAutoFilterByIndex(j));
			if (columnFilter != null && !columnFilter.HasFilter)
				count--;
		}
		return count;
	}

	/// <summary>
	/// Returns the column at which the count of qualifying columns reaches activeIndex + 1. E.g.
	/// for A (qualifying), B (HasFilter false), C (qualifying), activeIndex 1 returns C. Otherwise
	/// the empty column from SpreadFilterUtils is returned.
	/// </summary>
	internal AutoFilterColumn GetActiveColumn(int activeIndex)
	{
		int index = -1;
		for (int j = 0, columnLength = GetDirectFilterColumnsLength(); j < columnLength; j++)
		{
			AutoFilterColumn col = GetDirectAutoFilterByIndex(j);
			ColumnFilterExtendData columnFilter = (ColumnFilterExtendData)AutoFilterExtensions.GetObjectExtendData(col);
			if (columnFilter == null || columnFilter.HasFilter)
				index++;

			if (index == activeIndex)
				return col;
		}
		return SpreadFilterUtils.GetAutoFilterColumnEmpty();
	}

	/// <summary>
	/// Adds rows that must stay visible: the frozen trailing rows up to the range bottom when
	/// FilterFrozenRows is off, and every row in UnfilteredRows. Storage is cloned, or created when
	/// null, before the first change unless isCloned says it already is, so the caller's bitmap is
	/// left as it was; changed reports whether rows were added.
	/// </summary>
	internal override IntervalBitmap ProcessUnFilterRows(IntervalBitmap storage, bool isCloned, out bool changed)
	{
		changed = false;
		DefaultRowFilter rowFilter = GetRowFilter();
		if (rowFilter != null)
		{
			SheetView view = OwnerSheet.ActiveView;
			int[] unfilterRows = rowFilter.UnfilteredRows;
			bool hasMappedRow = view.HasMappedRow;

			if (!rowFilter.FilterFrozenRows && view.FrozenTrailingRowCount > 0)
			{
				// A negative Row2 means the range runs to the last row. Trailing frozen rows start
				// at RowCount - FrozenTrailingRowCount; e.g. 100 rows with 3 frozen give rows 97
				// to 99.
				int rowBottom = Range.Row2;

				if (rowBottom < 0)
					rowBottom = view.RowCount - 1;

				int rowbotmfrzn = view.RowCount - view.FrozenTrailingRowCount;

				if (!isCloned)
				{
					storage = (storage == null) ? new IntervalBitmap() : storage.Clone();
					isCloned = true;
				}
				// With row mapping, each view row is converted to its model row and set one at a
				// time; without it, the view rows form one contiguous run that is filled.
				if (hasMappedRow)
				{
					
					for (int i = rowBottom + 1, j = rowbotmfrzn ; j < i; j ++)
					{
						{
							storage.Set(hasMappedRow ? view.GetModelRowFromViewRow(j) : j);
						}
					}
				}
				else
				{

					for (int i = rowBottom + 1, j = rowbotmfrzn; j < i; j++)
					{
						storage.Fill(rowbotmfrzn, (rowBottom - rowbotmfrzn) + 1);
					}
				}
				changed = true;

			}
			// isCloned is already true here if the frozen-row branch made the copy.
			if (unfilterRows.Length > 0)
			{
				if (!isCloned)
				{
					storage = (storage == null) ? new IntervalBitmap() : storage.Clone();
				}
				for (int i = 0; i < unfilterRows.Length; i++)
				{
					storage.Set(hasMappedRow ? view.GetModelRowFromViewRow(unfilterRows[i]) : unfilterRows[i]);
				}
				changed = true;
			}
		}

		return storage;
	}

	/// <summary>
	/// columnIndex is a sheet column, converted with Range.Column, or -1 for all columns. Starts
	/// from the base class's filtered-in rows and merges in UnfilteredRows and, in some cases,
	/// frozen rows, adding each row only if it is absent. With no rows, the result is null unless
	/// an empty array is required.
	/// </summary>
	internal int[] GetFilteredRowIndexes(int columnIndex, bool keepEmpty) //Announce: ** input filter column start from Range **
	{
		List<int> rows = new List<int>();
		bool hasAnyFilter = false;
		int index = -1;

		// index becomes the active position of the column equal to columnIndex - Range.Column;
		// e.g. a range starting at column 2 with columnIndex 5 searches range column 3.
		if (columnIndex != -1)
		{
			int columnLength = GetDirectFilterColumnsLength();
			for (int i = 0; i < columnLength; i++)
			{
				AutoFilterColumn col = GetDirectAutoFilterByIndex(i);
				ColumnFilterExtendData info = (ColumnFilterExtendData)AutoFilterExtensions.GetObjectExtendData(col);
				if (info == null || (info != null && info.HasFilter))
				{
					index++;
					if (col.ColumnIndex == columnIndex - Range.Column)
						break;
				}
			}
		}
		else
		{
			index = -1;
			hasAnyFilter = IsAnyFilterApplied(-1);
		}

		int[] filteredInRows = GetIntersectedFilteredInRows(columnIndex == -1 ? -1 : columnIndex - Range.Column);
		if (filteredInRows != null)
			rows = new List<int>(filteredInRows);
		bool isAnyFilterApplied = IsAnyFilterApplied(columnIndex - Range.Column);

		// Early exit when nothing was filtered in and the column search or filter state gives
		// nothing to merge.
		if (!hasAnyFilter && (index != -1 || !isAnyFilterApplied) && (rows == null || rows.Count == 0))
		{
			if (keepEmpty && isAnyFilterApplied)
				return new int[] { };
			if (columnIndex == -1 && hasAnyFilter)
				return new int[] { };

			return null;
		}

		int rowC = 0;
		bool actualMaintainsHideRowFilter;
		SpreadWorksheetAdapter sheet = OwnerSheet;
		actualMaintainsHideRowFilter = (((Worksheet)sheet).Behaviors & Behaviors.Maintains_Compatible_DefaultRowFilter) != 0;

		rowC = Range.Row;

		int rowBottom = Range.Row2;

		// A negative Row or Row2 means all rows, with RowCount as the exclusive bottom. Otherwise
		// Row2 is made exclusive: rows 3 to 7 give rowC 3 and rowBottom 8.
		if (rowC < 0 || rowBottom < 0)
		{
			rowC = 0;
			rowBottom = ((WorksheetBase)sheet).RowCount;
		}
		else
		{
			rowBottom++;
		}
		DefaultRowFilter rowFilter = GetRowFilter();
		SheetView view = sheet.ActiveView;
		// Sorted because Array.BinarySearch below needs a sorted array.
		int[] unfilterRows = rowFilter?.UnfilteredRows ?? new int[0];

		if (unfilterRows.Length != 0)
			Array.Sort(unfilterRows);

		// add unfilterRows

		int frozenRowCount = view.FrozenRowCount;
		// Merging happens when frozen rows exist and the sheet does not keep compatible
		// DefaultRowFilter behavior, or when there are unfiltered rows.
		if ((rowBottom > 0 && !actualMaintainsHideRowFilter && (frozenRowCount > 0 || view.FrozenTrailingRowCount > 0))
		  || unfilterRows.Length != 0)
		{
			if (rows.Count == 0)
			{
				// With nothing filtered in, rows starts as the sorted unfiltered rows. Leading
				// frozen rows from rowC up to FrozenRowCount and trailing rows up to rowBottom are
				// then inserted at the position given by the complement of BinarySearch, skipping
				// unfiltered rows and rows already present.
				rows.AddRange(unfilterRows);
				if (!actualMaintainsHideRowFilter)
				{
					int frozenRowsBottom = view.RowCount - view.FrozenTrailingRowCount;

					for (int ii = rowC, jj = frozenRowCount; ii < jj; ii++)
					{
						if (Array.BinarySearch(unfilterRows, ii) < 0)
						{
							int n = rows.BinarySearch(ii);
							if (n < 0)
							{
								rows.Insert(~n, ii);

							}
						}
					}

					for (int ii = frozenRowsBottom, jj = rowBottom; ii < jj; ii++)
					{
						if (Array.BinarySearch(unfilterRows, ii) < 0)
						{
							int n = rows.BinarySearch(ii);
							if (n < 0)
							{
								rows.Insert(~n, ii);
							}
						}

					}
				}
			}
			else
			{
				// Unfiltered rows are inserted into the filtered-in list by sorted position;
				// frozen rows are added only when the row filter is not a StyleRowFilter.
				for (int i = 0; i < unfilterRows.Length; i++)
				{
					int n = rows.BinarySearch(unfilterRows[i]);
					if (n < 0)
					{
						rows.Insert(~n, unfilterRows[i]);
					}
				}

				if (!actualMaintainsHideRowFilter)
				{
					for (int ii = rowC, iii = frozenRowCount; ii < iii; ii++)
					{
						if (!actualMaintainsHideRowFilter && !(rowFilter is StyleRowFilter))
						{
							int n = rows.BinarySearch(ii);
							if (n < 0)
							{
								rows.Insert(~n, ii);
							}
						}
					}

					for (int ii = view.RowCount - view.FrozenTrailingRowCount, iii = rowBottom; ii < iii; ii++)
					{
						if (!(rowFilter is StyleRowFilter))
						{
							int n = rows.BinarySearch(ii);
							if (n < 0)
							{
								rows.Insert(~n, ii);
							}
						}
					}
				}

			}
		}

		if (rows.Count == 0)
		{
			if (keepEmpty && isAnyFilterApplied)
				return new int[] { };

			if (columnIndex == -1 && hasAnyFilter)
				return new int[] { };

			return null;
		}
		else
		{
			// Copied into a new array; an empty list yields null or an empty array under the same
			// rules as the early exit.
			int[] result = new int[rows.Count];
			rows.CopyTo(result);
			rows.Clear();
			return result;
		}
	}

	/// <summary>
	/// Dropdown captions with English literal fallbacks when there is no DefaultRowFilter.
	/// ApplyListValueFilter compares the chosen text against BlanksText and NonBlanksText.
	/// </summary>
	internal string AllText
	{
		get
		{
			DefaultRowFilter rowFilter = GetRowFilter();
			if (rowFilter == null)
				return "All";

			return rowFilter.AllString;
		}
	}

	internal string BlanksText
	{
		get
		{
			DefaultRowFilter rowFilter = GetRowFilter();
			if (rowFilter == null)
				return "Blanks";

			return rowFilter.BlanksString;
		}
	}

	internal string NonBlanksText
	{
		get
		{
			DefaultRowFilter rowFilter = GetRowFilter();
			if (rowFilter == null)
				return "NonBlanks";
			return rowFilter.NonBlanksString;
		}
	}

	#region DataFilter Handling
	/// <summary>
	/// Maps text chosen in a column's dropdown to a filter. The column must be found, hold filters
	/// and have extend data with HasFilter set; otherwise the result is null. Under DefaultFilter,
	/// Blank or NonBlank behavior, filter 0 is a DefaultFilterItem that gets reconfigured, and the
	/// list search starts at filter 1.
	/// </summary>
	internal Filter ApplyListValueFilter(int columnIndex, string text)
	{
		DefaultFilterItem emptyFilterItem = null;
		int index = BinarySeachAutoFilterColumnInternal(columnIndex - Range.Column);//0-based column index
		if (index < 0)
			return null;

		AutoFilterColumn col = GetDirectAutoFilterByIndex(index);
		if (col.FilterCount == 0)
			return null;


		//Get Setting Behavior.
		ColumnFilterExtendData info = (ColumnFilterExtendData)AutoFilterExtensions.GetObjectExtendData(col);
		if (info == null || !info.HasFilter)
			return null;

		FilterListBehavior behavior = info.ListBehavior; //filter behavior
		bool isDefaultBehavior = true;
		IFilterItem finditem = null;

		//init filterItem index
		int topFilterLoop = 1;
		if ((behavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter ||
			(behavior & FilterListBehavior.Blank) == FilterListBehavior.Blank ||
			(behavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank)
		{
			emptyFilterItem = (DefaultFilterItem)((IFilterItemHolder)AutoFilterExtensions.GetFilterByIndex(col, 0)).FilterItem;
			topFilterLoop = 1;
		}
		else
		{
			topFilterLoop = 0;
		}


		// The last item whose DisplayName equals text wins.
		for (int filterCount = col.FilterCount; topFilterLoop < filterCount; topFilterLoop++)
		{
			IFilterItem item = ((IFilterItemHolder)AutoFilterExtensions.GetFilterByIndex(col, topFilterLoop)).FilterItem;
			if (item.DisplayName.Equals(text))
			{
				finditem = item;
			}
		}

		if ((behavior & FilterListBehavior.DefaultFilter) != FilterListBehavior.DefaultFilter)
		{
			isDefaultBehavior = false;
		}

		bool hasAnyMatching = false;
		// The Blanks and NonBlanks captions are checked before any found item. They switch the
		// shared item into blanks-only or non-blanks-only mode and clear its string.
		if (text.Equals(BlanksText))
		{
			emptyFilterItem.blanksOnly = true;
			emptyFilterItem.nonBlanksOnly = false;
			emptyFilterItem.FilterByString = null;
			hasAnyMatching = true;
		}
		else if (text.Equals(NonBlanksText))
		{
			emptyFilterItem.nonBlanksOnly = true;
			emptyFilterItem.blanksOnly = false;
			emptyFilterItem.FilterByString = null;
			hasAnyMatching = true;
		}
		else
		{

			if (finditem != null)
			{
				return FindFilterForItem(columnIndex - Range.Column, finditem);
			}

			// Text that is not in the list becomes a string filter on the shared item only under
			// DefaultFilter behavior; otherwise the result is null.
			if (isDefaultBehavior)
			{
				emptyFilterItem.FilterByString = text;
				emptyFilterItem.blanksOnly = false;
				emptyFilterItem.nonBlanksOnly = false;
				hasAnyMatching = true;
			}
		}

		if (hasAnyMatching)
			return FindFilterForItem(columnIndex - Range.Column, emptyFilterItem);

		return null;
	}
	#endregion

	#region overrides
	/// <summary>
	/// Stores the filter in an ActiveFilterItem's btk so FindFilterForItem can return it without a
	/// search.
	/// </summary>
	internal override void AttachFilterToWorksheet(Filter filter)
	{
		if (filter is IFilterItemHolder)
		{
			IFilterItem u = ((IFilterItemHolder)filter).FilterItem;
			if (u is ActiveFilterItem)
			{
				((ActiveFilterItem)u).btk = filter;
			}
		}
	}

	/// <summary>
	/// After the base copy, each destination active column that has no extend data gets Custom
	/// behavior when the destination's container is not its owner sheet. Each holder filter's item
	/// is then pointed at the destination's active view.
	/// </summary>
	internal override void CopyTo(AutoFilter autoFilter)
	{
		base.CopyTo(autoFilter);

		RangeAutoFilter dest = autoFilter as RangeAutoFilter;
		for (int i = 0, iMax = dest.CountActiveColumns(); i < iMax; i++)
		{
			AutoFilterColumn column = dest.GetActiveColumn(i);
			for (int j = 0; j < column.FilterCount; j++)
			{
				Filter filter = column[j];
				object o = AutoFilterExtensions.GetObjectExtendData(column);
				if (o == null && dest.ScContainer != dest.OwnerSheet)
				{
					dest.SetExtendDataByIndex(i, new ColumnFilterExtendData(FilterListBehavior.Custom));
				}

				if (filter is IFilterItemHolder && dest.OwnerSheet != null)
				{
					((IFilterItemHolder)filter).FilterItem.SheetView = dest.OwnerSheet.ActiveView;
				}
			}
		}

	}

	#endregion

	#endregion

}
