/*
 * Applies auto-filter results to the sheet's rows, builds the drop-down list of values for a
 * filtered column, clears filters, and finds visible rows and columns. ApplyFilterColumn is the
 * main path. It checks the requested value against the list from GetFilterItems and lets owners
 * cancel through RaiseAutoFilteringColumn. It then sets or clears the column's filter and calls
 * ApplyRowFilter, which runs the auto-filter, collapses hidden expanded rows and applies in/out
 * styles; RaiseChanged then resets layouts and fires Changed2. The members share the rowFilter
 * field, the worksheet's AutoFilterHiddenStorage of hidden model rows, and the spreadViews whose
 * layouts are reset after each change.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Design;
	using System.Runtime.Serialization;
	using FarPoint.Win.Spread.Model;

	/// <summary>
	/// Represents a single sheet in the Spread control.
	/// </summary>
	public partial class SheetView : System.ComponentModel.Component, ISerializeSupport,
		ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2,
		ISerializePresentation, ISerializable, IDeserializationCallback, System.ComponentModel.ISupportInitialize,
		IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, System.IDisposable, ISerializeSupport3, ISerializeStyles2,
		global::IImportState, System.ComponentModel.ICustomTypeDescriptor
	{

		#region Properties
		/// <summary>
		/// True when a column axis state exists and has at least one used entry; a null state or a
		/// UsedLength of 0 both give false.
		/// </summary>
		internal bool HasMappedColumn
		{
			get { return columnAxisState != null && columnAxisState.UsedLength > 0; }
		}
		internal bool HasMappedRow
		{
			get { return rowAxisState != null && rowAxisState.UsedLength > 0; }
		}

		/// <summary>
		/// True when either axis has used mapping entries, as reported by HasMappedColumn or
		/// HasMappedRow.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsMappedIndexes()
		{
			return HasMappedColumn || HasMappedRow;
		}
		#endregion

		/// <summary>
		/// Internal notification raised by RaiseChanged once filter results have been applied;
		/// handlers are kept in changedHandler2.
		/// </summary>
		internal event System.EventHandler Changed2
		{
			add { changedHandler2 += value; }
			remove { changedHandler2 -= value; }
		}

		#region filter runtime properties
		/// <summary>
		/// Runs the given auto-filter over its range and pushes the result to the sheet's rows. The
		/// row span starts one below the range's first row and ends at Row2; negative bounds are
		/// clamped to 0 and to the last row. For example, a range with Row 4 and Row2 20 processes
		/// view rows 5 through 20. With notify set and a StyleRowFilter in effect, old filtered-row
		/// formats are removed first. updateDisplay decides whether the views' layouts are reset.
		/// </summary>
		internal void ApplyRowFilter(global::RangeAutoFilter filter, bool notify, bool updateDisplay, int updateDisplayColumn)
		{
			// A null filter returns at once, and no Changed2 is raised.
			if (filter == null)
				return;
			IRowFilter rf = filter.GetRowFilter();
			Model.WorksheetStyleModel rowStyle = styleModel as Model.WorksheetStyleModel;
			int startRow = ((GrapeCity.Spreadsheet.AutoFilter)filter).Range.Row + 1;
			int endRow = ((GrapeCity.Spreadsheet.AutoFilter)filter).Range.Row2;
			if (startRow < 0)
				startRow = 0;
			if (endRow < 0)
				endRow = Rows != null ? Rows.Count - 1 : -1;
			// When notifying, the sheet's current rowFilter takes precedence over the filter's own
			// row filter. The change flag records whether the two differed, which decides below
			// whether formats are removed row by row or cleared all at once.
			if (notify)
			{
				bool change = false;
				if (!ReferenceEquals(rf, rowFilter))
				{
					rf = rowFilter;
					change = true;
				}
				if (rf is StyleRowFilter)
				{
					// IFilteredRowSupport2 removes formats row by row within the span, but only
					// when the filter object changed. Otherwise a model that supports
					// IFilteredRowSupport clears every filter row format at once.
					if (styleModel is IFilteredRowSupport2 && change)
					{
						IFilteredRowSupport2 filteredRowSupport = (IFilteredRowSupport2)styleModel;
						for (int r = startRow; r <= endRow; r++)
							filteredRowSupport.RemoveFilterRowFormats(r);
					}
					else if (styleModel is IFilteredRowSupport)
					{
						IFilteredRowSupport filteredRowSupport = (IFilteredRowSupport)styleModel;
						filteredRowSupport.ClearFilterRowFormats();
					}
				}
			}
			// cb records whether any filter condition was actually applied. The hidden-row, style
			// and layout work below runs only in that case.
			bool cb = false;
			try
			{
				// ApplyFilter runs only when IsAnyFilterApplied(-1) reports a filter, so a filter
				// with no conditions leaves row visibility untouched here.
				if (filter != null && filter.IsAnyFilterApplied(-1))
				{
					cb = true;
					((GrapeCity.Spreadsheet.AutoFilter)filter).ApplyFilter();
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			// The linear range axis cache is invalidated unconditionally, because row visibility
			// may have changed.
			CachedLinearRangeAxisManager.Invalidate(true, false);
			if (cb)
			{
				// AutoFilterHiddenStorage is looked up by model row index. Each view row is
				// converted with GetModelRowFromViewRow before the lookup.
				var storage = this.Worksheet.SpreadLayout.AutoFilterHiddenStorage;
				if (Rows != null)
				{
					// When child relations exist, any expanded row that the filter has now hidden
					// is collapsed.
					if (ChildRelationCount > 0)
					{
						for (int r = startRow; r <= endRow; r++)
						{
							int modelRow = GetModelRowFromViewRow(r);
							if (storage.Get(modelRow))
                            {
								if (IsRowExpanded(r))
                                {
									ExpandRow(r, false);
                                }
							}
						}
					}

					// For a StyleRowFilter, each row in the span is styled by its filter result:
					// rows marked in the storage get OutStyle's index and the other rows get
					// InStyle's index.
					if (rf is StyleRowFilter && styleModel is IFilteredRowSupport)
					{
						StyleRowFilter srf = (StyleRowFilter)rf;
						// int.MinValue marks a missing style. A row whose chosen style is missing
						// is left unformatted and raises no RowChanged.
						int fsi = srf.InStyle != null ? ((NamedStyle)srf.InStyle).GetStyleIndex() : int.MinValue;
						int fso = srf.OutStyle != null ? ((NamedStyle)srf.OutStyle).GetStyleIndex() : int.MinValue;
						for (int r = startRow; r <= endRow; r++)
						{
							int modelRow = GetModelRowFromViewRow(r);
							int s = storage.Get(modelRow) ? fso : fsi;
							if (s != int.MinValue)
							{
								rowStyle.SetFilteredRowFormatInternal(modelRow, s);
								// Each restyled row fires FireRowChanged with its view index, so
								// listeners see the new format.
								FireRowChanged(r);
							}
						}
					}
				}

				// For a HideRowFilter, only the first view in the loop is reset. updateDisplay is
				// then set to false, so RaiseChanged below does not reset the views a second time.
				if (rf is HideRowFilter)
				{
					foreach (SpreadView container in spreadViews)
					{
						if (updateDisplay)
						{
							container.ResetLayout();
							updateDisplay = false;
						}
					}
				}
			}
			// This runs whether or not a filter was applied, so Changed2 fires even after a filter
			// with no conditions.
			RaiseChanged(updateDisplay);
		}

		/// <summary>
		/// isFilterChanged guards against reentry: a layout reset or Changed2 handler that calls
		/// back into RaiseChanged returns immediately. The flag is cleared in finally, so an
		/// exception thrown by a handler does not block later notifications.
		/// </summary>
		internal void RaiseChanged(bool updateDisplay)
		{
			if (isFilterChanged)
				return;
			isFilterChanged = true;
			try
			{
				if (updateDisplay)
				{
					foreach (SpreadView container in spreadViews)
					{
						container.ResetLayout();
					}
				}
				if (changedHandler2 != null)
					changedHandler2(this, EventArgs.Empty);
			}
			finally
			{
				isFilterChanged = false;
			}
		}

		/// <summary>
		/// Inserts the text of cell (currentRow, column) into items according to behaviour and
		/// skips duplicates; null or empty text is ignored. When counts is not null, it runs
		/// parallel to items and holds how often each text occurred. SortNoSort appends texts in
		/// first-seen order. The other behaviours keep items ordered by string.Compare, and
		/// SortNumerically places parseable numbers in ascending order ahead of non-numeric text.
		/// </summary>
		private void AddFilterValue(int currentRow, int column, System.Collections.ArrayList items, System.Collections.ArrayList counts, FilterListBehavior behaviour)
		{
			string text;
			// flag1 means the text was inserted and flag2 that it was already present. flag3 marks
			// numeric mode, flag4 that the text parses as a double, and flag5 that the scan has
			// moved past the numeric items to the text items.
			bool flag1 = false, flag2 = false, flag3 = false, flag4 = false, flag5 = false;
			double d1 = 0;
			text = GetText(currentRow, column);
			if (text == null || text.Length == 0)
				return;

			if (behaviour == FilterListBehavior.SortNoSort)
			{
				if (items.IndexOf(text) == -1)
					items.Add(text);
				return;
			}
			else if (behaviour == FilterListBehavior.SortNumerically)
			{
				flag3 = true;
				if (double.TryParse(text, out d1))
					flag4 = true;
			}

			for (int i = 0; i < items.Count; i++)
			{
				// Numeric example: with items ["2","10","abc"], the text "5" is inserted before
				// "10" because 5 < 10. The text "x" skips "2" and "10", is then compared with
				// "abc" as a string, and ends up appended.
				if (flag3 && !flag5)
				{
					if (flag4)
					{
						double d2 = 0;
						if (double.TryParse(((string)items[i]), out d2))
						{
							if (d1 < d2)
							{
								items.Insert(i, text);
								flag1 = true;
								break;
							}
							else if (d1 == d2)
							{
								if (text.Equals(((string)items[i])))
								{
									flag2 = true;
									break;
								}
							}
							else
								continue;
						}
						else
						{
							// A numeric text that meets a non-numeric item is inserted before it,
							// so numbers stay ahead of all text entries.
							items.Insert(i, text);
							flag1 = true;
							break;
						}
					}
					else
					{
						double t = 0;
						flag5 = true;
						// Skips the block of numeric items. If the scan reaches the end, the text
						// is appended, because text sorts after numbers. Otherwise i points at the
						// first text item and the string comparison below continues from there.
						for (; i < items.Count && double.TryParse(((string)items[i]), out t); i++) ;
						if (i == items.Count)
						{
							items.Add(text);
							flag1 = true;
							break;
						}
					}
				}
				// Alphabetical placement: text equal to an item only increments that item's count,
				// and text smaller than the current item is inserted before it with a count of 1.
				int comparison = string.Compare(text, ((string)items[i]));
				if (comparison == 0)
				{
					flag2 = true;
					if (counts == null)
						break;
					counts[i] = ((int)counts[i] + 1);
					break;
				}
				else if (comparison < 0)
				{
					items.Insert(i, text);
					flag1 = true;
					if (counts == null)
						break;
					counts.Insert(i, 1);
					break;
				}
			}


			// Text that the loop did not place, for example because it is greater than every item
			// or the list is empty, is appended with a count of 1.
			if (!flag1 && !flag2 && text != null && text.Length > 0)
			{
				items.Add(text);
				if (counts != null)
					counts.Add(1);
			}
		}

		/// <summary>
		/// Gets list values for row filter list.
		/// </summary>
		/// <param name="viewColumn">The column to get the values for.</param>
		/// <returns>An ArrayList of values to show in the filter list.</returns>
		public ArrayList GetDropDownFilterItems(int viewColumn)
		{
			// Uses the worksheet's own auto-filter, does not exclude blanks, and leaves
			// forceShowingBlanks false, so the column's Blank and NonBlank list options can add
			// their entries.
			return GetFilterItems((global::RangeAutoFilter)((GrapeCity.Spreadsheet.Worksheet)Worksheet).AutoFilter, viewColumn, false, false);

		}
		/// <summary>
		/// Builds the drop-down list for a view column. It collects the distinct texts of the rows
		/// that count for the filter and orders them by the column's list behaviour. It then adds
		/// the filter items' display names, the All entry when the column is filtered, and the
		/// Blanks and NonBlanks entries unless forceShowingBlanks is set. Returns null when there
		/// is no auto-filter, when the column has no filters, or when the list ends up empty.
		/// </summary>
		internal System.Collections.ArrayList GetFilterItems(global::RangeAutoFilter autoFilter, int viewColumn, bool excludeBlanks, bool forceShowingBlanks = false)
		{
			if (autoFilter == null)
				return null;
			int filterColumn = GetModelColumnFromViewColumn(viewColumn);
			// When rl is not null, it replaces the full scan of rows 0 to RowCount-1 below.
			int[] rl = autoFilter.GetFilteredRowIndexes(filterColumn, false);
			int rowCount = RowCount;
			ArrayList li = new ArrayList();
			ArrayList counts = null;
			FilterListBehavior behaviour = FilterListBehavior.SortAlphabetically;
			// Auto-filter columns are indexed relative to the filter range, so the model column is
			// offset by Range.Column. For example, model column 7 in a range starting at column 5
			// is filter column 2.
			GrapeCity.Spreadsheet.AutoFilterColumn autoFilterColumn = ((GrapeCity.Spreadsheet.AutoFilter)autoFilter)[filterColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column];
			object extendData = ((GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetObjectExtendData(autoFilterColumn)));
			// Without extension data the behaviour is Default. The checks below pick one mode in
			// this order: most occurrences, least occurrences, no sort, numeric, and otherwise
			// alphabetical. Only the two occurrence modes allocate counts.
			FilterListBehavior realBehavior = extendData == null ? FilterListBehavior.Default : ((global::ColumnFilterExtendData)extendData).ListBehavior;
			
			// A column with no filters returns null before any rows are scanned.
			if (autoFilterColumn.FilterCount == 0)
				return null;

			if ((realBehavior & FilterListBehavior.SortByMostOccurrences) == FilterListBehavior.SortByMostOccurrences)
			{
				behaviour = FilterListBehavior.SortByMostOccurrences;
				counts = new ArrayList();
			}
			else if ((realBehavior & FilterListBehavior.SortByLeastOccurrences) == FilterListBehavior.SortByLeastOccurrences)
			{
				behaviour = FilterListBehavior.SortByLeastOccurrences;
				counts = new ArrayList();
			}
			else if ((realBehavior & FilterListBehavior.SortNoSort) == FilterListBehavior.SortNoSort)
			{
				behaviour = FilterListBehavior.SortNoSort;
			}
			else if ((realBehavior & FilterListBehavior.SortNumerically) == FilterListBehavior.SortNumerically)
			{
				behaviour = FilterListBehavior.SortNumerically;
			}

			DefaultRowFilter defaultRowFilter = autoFilter.GetRowFilter();
			// Rows listed in UnfilteredRows are skipped when values are collected.
			int[] urf = defaultRowFilter == null ? null : defaultRowFilter.UnfilteredRows;



			// When bit 1 of the owner sheet's Behaviors is clear, only rows at or after the view's
			// SplitRow and before the trailing frozen rows contribute values.
			bool enableHideFilterRows = ((long)((GrapeCity.Spreadsheet.Worksheet)autoFilter.OwnerSheet).Behaviors & 1) != 0;

			// Values are collected only when blanks are not excluded and the behaviour includes
			// DefaultFilter. Otherwise the list starts empty and holds only filter items and the
			// special entries.
			if (!excludeBlanks && (realBehavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter) // default to showing all non-filtered values
			{ 
				if (rl != null)
					rowCount = rl.Length;
				for (int l = 0; l < rowCount; l++)
				{
					int currentRow = l;
					if (rl != null)
						currentRow = rl[l];
					if (urf == null ||  Array.IndexOf(urf, currentRow) == -1)
					{
						if (enableHideFilterRows || currentRow >= ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitRow && currentRow < RowCount - frozenTrailingRowCount)
						{
							// Rows inside collapsed range groups are left out.
							if (!RangeGroupModel.IsCollapsed(currentRow, true))
								AddFilterValue(currentRow, viewColumn, li, counts, behaviour);
						}
					}
				}
				// Insertion sort over the two parallel lists by count, descending for most
				// occurrences and ascending for least. The comparison is strict, so items with
				// equal counts keep their alphabetical order. Example: counts [1,3,2] under most
				// occurrences become [3,1,2] and then [3,2,1].
				if (behaviour == FilterListBehavior.SortByLeastOccurrences || behaviour == FilterListBehavior.SortByMostOccurrences)
				{
					for (int i = 1; i < li.Count; i++)
					{
						bool needToMove = false;
						int j = i - 1;
						if (behaviour == FilterListBehavior.SortByMostOccurrences)
						{
							for (; j >= 0 && ((int)counts[j]) < ((int)counts[i]); j--)
							{
								needToMove = true;
							}
						}
						else if (behaviour == FilterListBehavior.SortByLeastOccurrences)
						{
							for (; j >= 0 && ((int)counts[j]) > ((int)counts[i]); j--)
							{
								needToMove = true;
							}
						}
						if (needToMove)
						{
							int count = (int)counts[i];
							object currentItem = li[i];
							counts.RemoveAt(i);
							li.RemoveAt(i);
							j++;
							counts.Insert(j, count);
							li.Insert(j, currentItem);
						}
					}
					// counts is cleared once the ordering is done; only li is returned.
					if (counts != null)
						counts.Clear();
				}
			}

			// Each filter on the column may add its display name. rl is passed along, so each item
			// decides its visibility against the same row set that was scanned.
			for (int i = 0; i < autoFilterColumn.FilterCount; i++)
			{
				AddFilterItemDisplay(autoFilterColumn[i], li, filterColumn, rl);

			}

			// The All entry is placed first, and only when the column currently has an active
			// filter.
			if (autoFilter.IsColumnFiltered(filterColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column))
				li.Insert(0, autoFilter.AllText);
            if (!forceShowingBlanks)
            {
				if ((realBehavior & FilterListBehavior.Blank) == FilterListBehavior.Blank && HasBlankValues(filterColumn))
					li.Add(autoFilter.BlanksText);
				if ((realBehavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank && HasNonBlankValues(filterColumn))
					li.Add(autoFilter.NonBlanksText);
			}
                

			if (li.Count == 0)
				return null;

			return li;
		}

		/// <summary>
		/// Adds the display name of a filter's item. It is skipped when the item is exactly a
		/// DefaultFilterItem (subclasses still show) or when ShowInDropDown returns false. An item
		/// marked DisplayAtTopOfList is put at the front, but only when the list already has
		/// entries; into an empty list it is appended, which has the same effect.
		/// </summary>
		private void AddFilterItemDisplay(GrapeCity.Spreadsheet.Filter filter, ArrayList li, int filterColumn, int[] urf)
		{
			if (filter is global::IFilterItemHolder)
			{
				IFilterItem fi = ((global::IFilterItemHolder)filter).FilterItem;
				if (fi.GetType() == typeof(DefaultFilterItem))
					return;
				if (fi.ShowInDropDown(filterColumn, urf))
				{
					if (((BaseFilterItem)fi).DisplayAtTopOfList && li.Count > 0)
						li.Insert(0, fi.DisplayName);
					else
						li.Add(fi.DisplayName);
				}
			}
		}



		/// <summary>
		/// True when the column's definition in rowFilter enables the Blank list option and at
		/// least one scanned row is blank.
		/// </summary>
		private bool HasBlankFilter(int col) 
		{
			FilterColumnDefinition cd = rowFilter.GetFilterColumnDefinition(col);
			return (cd.ListBehavior & FilterListBehavior.Blank) == FilterListBehavior.Blank && HasBlankValues(col);
		}

		/// <summary>
		/// True when the column's definition enables the NonBlank list option and at least one
		/// scanned row has text.
		/// </summary>
		private bool HasNonBlankFilter(int col)
		{
			FilterColumnDefinition cd = rowFilter.GetFilterColumnDefinition(col);

			return (cd.ListBehavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank && HasNonBlankValues(col);

		}
		/// <summary>
		/// Scans the rows returned by GetIntersectedFilteredInRows for the column, or every cached
		/// row when that call returns null, and reports whether any row has null or empty text. col
		/// is a model column and is converted to a view column for GetText. Returns false when
		/// there is no rowFilter or no Rows.
		/// </summary>
		private bool HasBlankValues(int col)
		{
			if (rowFilter == null)
				return false;
			if (Rows == null)
				return false;
			int[] irs = rowFilter.GetIntersectedFilteredInRows(col);
			int count = rowCache.Count;
			if (irs != null)
				count = irs.Length;

			int viewCol = GetViewColumnFromModelColumn(col);

			for (int r = 0; r < count; r++)
			{
				int cr = r;

				if (irs != null)
					cr = irs[r];
				string text = GetText(cr, viewCol);
				if (text == null || text.Length == 0)
					return true;
			}
			return false;
		}


		/// <summary>
		/// Works like HasBlankValues but returns true as soon as one scanned row has non-empty
		/// text.
		/// </summary>
		private bool HasNonBlankValues(int col)
		{
			if (rowFilter == null)
				return false;
			if (Rows == null)
				return false;
			int[] irs = rowFilter.GetIntersectedFilteredInRows(col);
			int count = rowCache.Count;
			if (irs != null)
				count = irs.Length;

			int viewCol = GetViewColumnFromModelColumn(col);

			for (int r = 0; r < count; r++)
			{
				int cr = r;

				if (irs != null)
					cr = irs[r];
				string text = GetText(cr, viewCol);
				if (text != null && text.Length > 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces the sheet's row filter. The old filter is first reset for all columns and
		/// invalidated. A DefaultRowFilter also clears its filter state and is detached from its
		/// common auto-filter. A new DefaultRowFilter is attached through AttachSheet with notify
		/// and skip; any other filter only has its SheetView set. Passing null just removes the old
		/// filter.
		/// </summary>
		internal void SetRowFilter(IRowFilter value, bool notify, bool skip = false)
		{
			if (rowFilter != null)
			{
				rowFilter.ResetFilter(-1);
				InvalidateRowFilter(true, false);
			}
			if (rowFilter != null && rowFilter is DefaultRowFilter)
			{
				DefaultRowFilter drf = (DefaultRowFilter)rowFilter;
				drf.ClearFilterState();
				if (drf.SpreadCommonAutoFilter != null)
					((DefaultRowFilter)rowFilter).DetachCommonAutoFilter();
			}

			rowFilter = value;
			if (value != null)
			{
				DefaultRowFilter drf = value as DefaultRowFilter;
				if (drf != null)
				{
					drf.AttachSheet(this, notify, skip);
				}
				else
					value.SheetView = this;
			}
		}


		/// <summary>
		/// Clears the filter arguments to show existing data values that are found in the column.
		/// </summary>
		public void ClearRowFilter()
		{
			// When the filter wraps a common auto-filter, that auto-filter is deleted and the
			// hidden-row storage is not touched here. Otherwise the storage is cleared and a
			// visibility change is reported for rows 0 to RowCount-1. In both cases rowFilter
			// becomes null and every view's layout is reset.
			if (rowFilter != null)
			{
				bool cleanCommonFilterAlreadyExecuted = false; // set ClearRowFilter only once
				if (rowFilter is DefaultRowFilter)
				{
					GrapeCity.Spreadsheet.AutoFilter autofilter;
					if ((autofilter = ((DefaultRowFilter)rowFilter).SpreadCommonAutoFilter as GrapeCity.Spreadsheet.AutoFilter) != null)
					{
						autofilter.Delete();
						cleanCommonFilterAlreadyExecuted = true;
					}
				}
				rowFilter = null;
				if (!cleanCommonFilterAlreadyExecuted)
				{
					Worksheet.SpreadLayout.AutoFilterHiddenStorage.Clear();
					Worksheet.SpreadLayout.NotifyRowVisibilityChangedInternal(0, RowCount - 1, true);
				}
				foreach (SpreadView container in spreadViews)
				{
					container.ResetLayout();
				}
			}
		}

		/// <summary>
		/// Clears the row filter for columns.
		/// </summary>
		/// <param name="column">The start column to clear the filter.</param>
		/// <param name="columnCount">The end column to clear the filter.</param>
		public void ClearRowFilter(int column, int columnCount)
		{
			// Clears columnCount columns starting at column; for example, (3, 2) clears columns 3
			// and 4.
			ClearColumnFilters(column, columnCount, false);
		}
		/// <summary>
		/// Resets and removes the filter of each column from column to column + columnCount - 1 and
		/// fires CellChanged with row -1 for each. fromNotification is forced to true whenever a
		/// filter exists. A column of -1 clears all defined columns by clearing the first column
		/// definition again and again; the loop ends only when each removal shrinks
		/// ColumnDefinitions.
		/// </summary>
		internal void ClearColumnFilters(int column, int columnCount, bool fromNotification)
		{

			if (rowFilter != null)
			{
				fromNotification = true;
				if (column == -1)
				{
					while (rowFilter.ColumnDefinitions.Count > 0)
					{
						ClearColumnFilters(rowFilter.ColumnDefinitions[0].ColumnIndex, 1, fromNotification);
					}
					return;
				}
				for (int i = column; i < column + columnCount; i++)
				{
					ResetFilteredColumn(i);
					if (rowFilter is DefaultRowFilter)
					{
						((DefaultRowFilter)rowFilter).RemoveColumnFilter(i, fromNotification);
					}
					else
						rowFilter.RemoveColumn(i);
					FireCellChanged(-1, i);
				}
				
			}
		}

		/// <summary>
		/// Gets a value indicating whether the table supports the autofilter (drop down filters) for the specified column.
		/// </summary>
		/// <param name="column">The column to retrieve the value for.</param>
		public bool GetColumnAllowFilter(int column)
		{
			// True only when a row filter exists, shows indicators and has a definition for the
			// column's model index, and is a DefaultRowFilter whose FirstRowIndex is -1.
			return rowFilter != null && rowFilter.ShowFilterIndicator && rowFilter.GetColumnFilterIndexFromColumnIndex(GetModelColumnFromViewColumn(column)) != -1 && rowFilter is DefaultRowFilter && ((DefaultRowFilter)rowFilter).FirstRowIndex == -1;
		}






		/// <summary>
		/// Gets the row filter index for the specified column
		/// </summary>
		/// <param name="column">The location of the filter drop down indicator.</param>
		public int GetColumnAutoFilterIndex(int column)
		{
			// Falls back to the sheet-wide autoFilterIndex when the row axis model lacks
			// IAutoFilterIndexSupport or when column is outside 0 to ColumnCount-1.
			int i = autoFilterIndex;
			if (this.rowAxisModel2 is IAutoFilterIndexSupport && 0 <= column && column < ColumnCount)
			{
				i = ((IAutoFilterIndexSupport)this.rowAxisModel2).GetAutoFilterIndex(column);
			}
			return i;
		}

		/// <summary>
		/// Sets the row filter index for the specified column.
		/// </summary>
		/// <param name="column">The location of the filter drop down indicator.</param>
		/// <param name="value">Sets the column to sort based on the specified value.</param>
		public void SetColumnAutoFilterIndex(int column, int value)
		{
			// A column of -1 updates the sheet-wide default. The value is also passed to the axis
			// model, which accepts column values from -1 to ColumnCount-1.
			if (column == -1)
				this.autoFilterIndex = value;
			if (this.rowAxisModel2 is IAutoFilterIndexSupport && -1 <= column && column < ColumnCount)
			{
				((IAutoFilterIndexSupport)rowAxisModel2).SetAutoFilterIndex(column, value);
			}
		}

		/// <summary>
		/// Gets the row filter sort index for the specified column.
		/// </summary>
		/// <param name="column">The column header indicator.</param>
		public int GetColumnAutoSortIndex(int column)
		{
			// Unlike GetColumnAutoFilterIndex, a column of -1 is also passed to the axis model.
			// The sheet-wide autoSortIndex is returned only without IAutoSortIndexSupport or for
			// columns outside -1 to ColumnCount-1.
			int i = autoSortIndex;
			if (this.rowAxisModel2 is IAutoSortIndexSupport && -1 <= column && column < ColumnCount)
			{
				i = ((IAutoSortIndexSupport)this.rowAxisModel2).GetAutoSortIndex(column);
			}
			return i;
		}

		/// <summary>
		/// Sets the row filter sort index for the specified column.
		/// </summary>
		/// <param name="column">The column header filter drop down indicator.</param>
		/// <param name="value">The value that will reflect how to sort the autoRowFilter model object.</param>
		public void SetColumnAutoSortIndex(int column, int value)
		{
			// Follows the same rules as SetColumnAutoFilterIndex, but for the sort index.
			if (column == -1)
				this.autoSortIndex = value;
			if (this.rowAxisModel2 is IAutoSortIndexSupport && -1 <= column && column < ColumnCount)
			{
				((IAutoSortIndexSupport)this.rowAxisModel2).SetAutoSortIndex(column, value);
			}
		}

		/// <summary>
		/// Only the views showing this sheet update their IME state for the range.
		/// </summary>
		internal void RefreshViewsRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			foreach (SpreadView container in spreadViews)
			{
				if (container.GetSheetView() == this)
				{
					container.UpdateImeForActiveCell(firstRow, firstColumn, lastRow, lastColumn);
				}
			}
		}

		/// <summary>
		/// Forwards the change to the workbook's calculation engine only when the
		/// EnhancedShapeEngine feature is on; otherwise nothing happens.
		/// </summary>
		internal void NotifyVisualChanged(int startRow, int startColumn, int endRow, int endColumn)
		{ 
			RalraNo spread = this.RalraNo;
			if (spread != null && spread.Features.EnhancedShapeEngine)
				spread.AsWorkbook().WorkbookSet.CalculationEngine.NotifyVisualChanged((GrapeCity.Spreadsheet.IWorksheet)worksheet, startRow, startColumn, endRow, endColumn);
		}

		/// <summary>
		/// Filter the rows based on the autofilter on the column.
		/// </summary>
		/// <param name="column">The column header filter drop down indicator.</param>
		/// <param name="filterString">The filter string.</param>
		/// <param name="filterItemIndex">The index corresponding to the row filter list.</param>
		public void AutoFilterColumn(int column, string filterString, int filterItemIndex)
		{
			// Uses the worksheet's own auto-filter, with the exclude flag and applyFilter both
			// false.
			ApplyFilterValue(column, filterString, filterItemIndex, false);
		}

		internal void ApplyFilterValue(int column, string filterString, int filterItemIndex, bool bExcludeFilter)
		{
			ApplyFilterColumn((global::RangeAutoFilter)((GrapeCity.Spreadsheet.Worksheet)Worksheet).AutoFilter, column, filterString, filterItemIndex, bExcludeFilter, false);
		}

		/// <summary>
		/// Filters a view column to filterString. A missing auto-filter or filterLocked stops it.
		/// So does any view whose IgnorePosChange is set after BeginDragFill(false, true); that
		/// view returns before later views are processed. If filterString is not in the drop-down
		/// list, it is either added as a user-specified filter item or replaced with the All text.
		/// It is added when the DefaultRowFilter shows unfiltered rows and filterItemIndex is -1.
		/// </summary>
		internal void ApplyFilterColumn(global::RangeAutoFilter autoFilter, int column, string filterString, int filterItemIndex, bool bExcludeFilter, bool applyFilter, bool excludeBlanks = false, int filterIndex = -1, bool clear = false)
		{
			if (autoFilter == null || this.filterLocked)
				return;
			foreach (SpreadView sp in spreadViews)
			{
				sp.BeginDragFill(false, true);
				if (sp.IgnorePosChange)
					return;
			}

			int filterColumn = GetModelColumnFromViewColumn(column);
			ArrayList arrayList = GetFilterItems(autoFilter, column, excludeBlanks, true); // temporarily force in blanks for validation...
			DefaultRowFilter drf = autoFilter.GetRowFilter();

			if (arrayList == null || arrayList.IndexOf(filterString) == -1)
			{
				// The value counts as unknown when the column is unmapped, when it is neither the
				// Blanks nor the NonBlanks text, or when it is one of those but the column offers
				// no such entry.
				if (filterColumn == -1
					|| (string.Compare(filterString, autoFilter.BlanksText) != 0 && string.Compare(filterString, autoFilter.NonBlanksText) != 0)
					|| (filterString == autoFilter.BlanksText && HasBlankFilter(filterColumn) == false || filterString == autoFilter.NonBlanksText && HasNonBlankFilter(filterColumn) == false))
				{
                    if (drf != null && drf.FirstRowIndex == -1 && filterItemIndex == -1) // if already showing the original non-filtered rows, keep allowing user-specified filter values
                    {
						FilterColumnDefinition columnDefinition = drf.GetFilterColumnDefinition(column);
						if (columnDefinition != null)
						{
							var item = new UserSpecifiedFilterItem(this, filterString);
							item.DisplayAtTopOfList = false;
							columnDefinition.Filters.Add(item);
						}
					}
					else
					{
						filterString = autoFilter.AllText;
					}
				}
			}
			if (column >= 0 && column < ColumnCount)
			{
				// list collects each distinct owner of the views. It is used afterwards to reset
				// layouts and to raise AutoFilteredColumn once per owner.
				System.Collections.ArrayList list = new ArrayList();
				bool skip = false;
				foreach (SpreadView container in spreadViews)
				{
					if (container.Owner != null && !list.Contains(container.Owner))
					{
						if (drf != null && drf == RowFilter)
						{
							// When the sheet's own filter is in use, RaiseAutoFilteringColumn
							// returning true cancels the operation. The cancel path calls
							// SwapWithLastItem for a given filterIndex. When clear or filterIndex
							// is set and the column has filters, it also calls
							// RemoveFilterInternal with count - 1. It then returns without
							// filtering. A false result sets skip instead.
							if (container.Owner.RaiseAutoFilteringColumn(this, column, filterString))
							{
								GrapeCity.Spreadsheet.AutoFilterColumn cfc = ((GrapeCity.Spreadsheet.AutoFilter)autoFilter)[filterColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column];
								int index = autoFilter.BinarySeachAutoFilterColumnInternal(filterColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column);
								
								if (filterIndex != -1)
									autoFilter.SwapWithLastItem(filterIndex, cfc.ColumnIndex);
								if (clear || filterIndex != -1)
								{
									int count = autoFilter.GetFilterLength(cfc.ColumnIndex);
									if (count > 0)
										autoFilter.RemoveFilterInternal(index, cfc.ColumnIndex, count - 1);
								}
                                return;
							}
							else
								skip = true;
						}
						list.Add(container.Owner);
					}
				}
				
				
				GrapeCity.Spreadsheet.Filter cfColumn;
				// When the operation was not cancelled and filterIndex is given,
				// RemoveFilterInternal is called with position count - 1 before the new value is
				// applied.
				if (skip && filterIndex != -1)
				{
					GrapeCity.Spreadsheet.AutoFilterColumn cfc = ((GrapeCity.Spreadsheet.AutoFilter)autoFilter)[filterColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column];
					int index = autoFilter.BinarySeachAutoFilterColumnInternal(filterColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column);
					int count = autoFilter.GetFilterLength(cfc.ColumnIndex);
					if (count > 0)
						autoFilter.RemoveFilterInternal(index, cfc.ColumnIndex, count - 1);
					
				}
				DrawingContainer.CacheMissingShapeBounds();
				if (drf != null)
					drf.ClearFilterState();
				
				// Choosing All at item 0 on a filtered column clears that column; the exclude flag
				// is set when this auto-filter is not the worksheet's own. Any other choice
				// becomes a list-value filter, which is set as the column's active filter.
				if (filterString.Equals(autoFilter.AllText) && filterItemIndex == 0 && autoFilter.IsColumnFiltered(filterColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column))
				{
					bool excludeFilter = autoFilter != ((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter;
					((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Clear(filterColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column, excludeFilter, true, false);
				}
				else
				{
					cfColumn = autoFilter.ApplyListValueFilter(filterColumn, filterString);
					if (cfColumn != null)
						((GrapeCity.Spreadsheet.AutoFilter)autoFilter).SetActiveFilter(filterColumn - ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Range.Column, cfColumn, false);
                }
				// Reapplies the whole filter with notify true and no immediate display reset;
				// layouts are reset per owner further down.
				ApplyRowFilter(autoFilter, true, false, applyFilter ? column : -1);

				SpreadView firstContainer = this.spreadViews == null || this.spreadViews.Count == 0 ? null : (SpreadView)this.spreadViews[0];
				int activeRowIndex = activeRow;
				int activeColumnIndex = activeColumn;
				bool bScroll = false;
				// When the active row or column index is negative under the conditions below, the
				// first visible one is found through the first view, or 0 is used when there are
				// no views. The result is made the active cell.
				if (!IsRowVisibleAvailable && activeRowIndex < 0)
				{
                    activeRowIndex = firstContainer == null ? 0 : firstContainer.FindVisibleRowForward(0, false);
                    bScroll = true;
				}
				if (IsColumnVisibleAvailable && activeColumnIndex < 0)
				{
					activeColumnIndex = firstContainer == null ? 0 : firstContainer.GetVisibleColumnIndex(0, false, false);
					bScroll = true;
				}
				if (bScroll)
				{
					((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SetActiveCell(activeRowIndex, activeColumnIndex, false, false);
				}
				// For each owner, the layout caches are reset. If the viewport's top row now lies
				// past the last visible row, the viewport is moved to that row. For example, a top
				// row of 80 with a last visible row of 50 moves the top to 50.
				foreach (RalraNo ss in list)
				{
					SpreadView rootSpread = ss.GetRootWorkbook();
					
					int index = rootSpread.GetActiveRowViewportIndex();
					int lastRow = rootSpread.FindVisibleRowBackward(RowCount - 1, false);
					int topRow = rootSpread.GetViewportTopRow(index);

					rootSpread.ResetLayoutCaches(bExcludeFilter, true);
					if (topRow > lastRow)
					{
						rootSpread.SetViewportTopRow(index, lastRow, false);
					}

					if (drf != null && drf == RowFilter)
					{
						ss.RaiseAutoFilteredColumn(this, column, filterString);
					}
				}
				// The FilterBar refresh, the owners' RaiseAutoFilteredColumn and
				// OnAutoFilteredColumn run only when the auto-filter's row filter is the sheet's
				// RowFilter.
				if (drf != null && drf == RowFilter)
				{
					this.FilterBar.RefreshColumn(null, column);
				}

				// Shapes in every view of this sheet are laid out again, and charts are
				// repositioned, once filtering is done.
				foreach (SpreadView container in this.spreadViews)
				{
					if (container.GetSheetView() == this)
						DrawingContainer.UpdateShapeLayout(container, container.GetActiveRowViewportIndex(), container.GetActiveColumnViewportIndex(), true, true);
				}

				DrawingContainer.RefreshAllShapes(false);
				if (drf != null && drf == RowFilter)
				{
					OnAutoFilteredColumn(new AutoFilteredColumnEventArgs(this, column, filterString));
				}

				if (this.chartList != null && this.chartList.Count > 0)
					UpdateChartPositions();

				// SetupEventHandlers runs last, after all notifications.
				if (drf != null)
					drf.SetupEventHandlers();
			}

			
		}
		internal event AutoFilteredColumnEventHandler AutoFilteredColumn
		{
			add { autoFilteredColumnHandler += value; }
			remove { autoFilteredColumnHandler -= value; }
		}

		/// <summary>
		/// Raises AutoFilteredColumn only when at least one handler is attached.
		/// </summary>
		private void OnAutoFilteredColumn(AutoFilteredColumnEventArgs e)
		{
			if (this.autoFilteredColumnHandler != null)
			{
				this.autoFilteredColumnHandler(this, e);
			}
		}

		/// <summary>
		/// This method removes a specific auto filter.
		/// </summary>
		/// <param name="column">The column index to remove the filter.</param>
		public void AutoFilterReset(int column)
		{
			// Resets one column's filter, invalidates the row filter and resets the root workbook
			// layout of every view that has an owner. Does nothing when there is no row filter.
			if (rowFilter == null)
				return;
			ResetFilteredColumn(column);
			InvalidateRowFilter(true, false);
			foreach (SpreadView container in spreadViews)
			{
				if (container.Owner != null)
					container.Owner.GetRootWorkbook().ResetLayout();
			}
		}

		internal int GetMaxVisibleRow()
		{
			// Asks the layout for the highest visible row below RowCount and stores it in
			// lastSelectedRow before returning it.
			lastSelectedRow = Worksheet.SpreadLayout.GetMaximumVisibleRow(RowCount);
			return lastSelectedRow;
		}

		internal int GetMinVisibleRow()
		{
			// The layout result is stored in lastSelectedColumn. A value past the last row means
			// there is no visible row and gives -1.
			lastSelectedColumn = Worksheet.SpreadLayout.GetMinimumVisibleRow(RowCount);
			if (lastSelectedColumn > RowCount - 1)
				return -1;
			return lastSelectedColumn;
		}

		internal int GetMaxVisibleColumn()
		{
			// The layout's highest visible column is stored in anchorRow and returned.
			anchorRow = Worksheet.SpreadLayout.GetMaximumVisibleColumn(ColumnCount);
			return anchorRow;
		}

		internal int GetMinVisibleColumn()
		{
			// The result is stored in anchorColumn. A value past the last column means there is no
			// visible column and gives -1.
			anchorColumn = Worksheet.SpreadLayout.GetMinimumVisibleColumn(ColumnCount);
			if (anchorColumn > ColumnCount - 1)
				return -1;
			return anchorColumn;
		}


		/// <summary>
		/// Scans from one step past (modelRow, modelColumn) along rows or along columns, forward
		/// when increment is set. Returns the first index whose cell is visible, or -1 when the
		/// scan reaches the edge. The start cell itself is never tested. Example: from row 4
		/// forward with rows 5 and 6 hidden, it returns 7 if row 7 is visible.
		/// </summary>
		internal int FindNextVisibleCell(int modelRow, int modelColumn, bool isRow, bool increment)
		{
			if (isRow)
			{
				if (increment)
				{
					int numRows = RowCount;
					for (int currentRow = modelRow + 1; currentRow < numRows; currentRow++)
					{
						if (IsCellVisible(currentRow, modelColumn))
							return currentRow;
					}
				}
				else
				{
					for (int currentRow = modelRow - 1; currentRow >= 0; currentRow--)
					{
						if (IsCellVisible(currentRow, modelColumn))
							return currentRow;
					}
				}
			}
			else
			{
				if (increment)
				{
					int numCols = ColumnCount;
					for (int currentColumn = modelColumn + 1; currentColumn < numCols; currentColumn++)
					{
						if (IsCellVisible(modelRow, currentColumn))
							return currentColumn;
					}
				}
				else
				{
					for (int currentColumn = modelColumn - 1; currentColumn >= 0; currentColumn--)
					{
						if (IsCellVisible(modelRow, currentColumn))
							return currentColumn;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// A cell counts as visible only when its row and column are both visible and both have a
		/// positive size, so a zero-height row counts as hidden.
		/// </summary>
		internal bool IsCellVisible(int row, int column)
		{
			return GetRowVisible(row) && GetColumnVisible(column) && GetColumnWidth(column) > 0 && GetRowHeight(row) > 0;
		}
		#endregion
	}
}
