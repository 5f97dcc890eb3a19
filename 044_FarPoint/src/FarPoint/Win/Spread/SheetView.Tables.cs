using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
	public partial class SheetView
	{
		#region Table Feature

		internal TableView CreateTable(string tableName, int row, int column, int rowCount, int columnCount, string tableStyleLastUsed, bool visibleHeaderRow, bool visibleTotalRow, bool showFilterButton, bool applyStyle)
		{
			// Save the current flag instead of assuming false, so a nested add leaves the outer
			// caller's adding state as it found it.
			bool suspendNotification = isAddingTable;
			isAddingTable = true;
			var table = TableViewManager.CreateTable(tableName, row, column, rowCount, columnCount, tableStyleLastUsed, visibleHeaderRow, visibleTotalRow, showFilterButton, applyStyle);

			// Restore the saved value, not false, because an outer add may still be in progress.
			isAddingTable = suspendNotification;
			// Repaint only after the manager has created the table, so its data range is known.
			var range = table.DataRange;
			InvalidateTableRange(range.Row, range.Column, range.RowCount, range.ColumnCount);

			return table;
		}

		/// <summary>
		/// Gets the enumerator of the tables.
		/// </summary>
		/// <param name="crossSheet">True if the enumerated items contain all the tables in the whole spreadsheet, otherwise false.</param>
		/// <returns>Returns null if the tables can not be enumerated.</returns>
		public IEnumerator GetTableEnumerator(bool crossSheet)
		{
			// Cross-sheet enumeration yields the keys of the model's table map. Per-sheet
			// enumeration yields this sheet's table views. Either branch can fall through and
			// return null.
			if (crossSheet)
			{
				// The cross-sheet path needs the data model to expose table data. Otherwise the
				// method returns null.
				if (dataModel is ITableModelSupport) 
				{
					var map = ((ITableModelSupport)dataModel).GetAllTableData();
					return map.Keys.GetEnumerator();
				}
			}
			else if(TableViewManager != null)
			{
				return TableViewManager.GetTables().Values.GetEnumerator();
			}
			return null;
		}
		
		/// <summary>
		/// Gets a <see cref="TableView"/> based on the specified name.
		/// </summary>
		/// <param name="tableName">The name that use to refer to the <see cref="TableView"/>, It's maybe the table name or the offset name defined by the table name. </param>
		/// <returns>A <see cref="TableView"/> object.</returns>
		public TableView GetTable(string tableName)
		{
			return FindTable(tableName) as TableView;
		}

		/// <summary>
		/// Any table rename is reported to listeners as a Name change.
		/// </summary>
		internal void OnTableItemNameChanged(object sender, TableItemNameChangedEventArgs e)
		{
			TableChangedEventArgs args = new TableChangedEventArgs(sender as ITableRange, TableChangeType.Name);
			RaiseTableChanged(args);
		}

		/// <summary>
		/// A range change with no table attached raises nothing.
		/// </summary>
		internal void OnTableItemChanged(object sender, TableItemChangedEventArgs e)
		{
			ITableRange table = e.Table;

			if (table != null)
			{
				TableChangedEventArgs args = new TableChangedEventArgs(table, TableChangeType.Range);
				RaiseTableChanged(args);
			}
		}

		/// <summary>
		/// Before a table changes, every view drops its cached drop-down buttons and repaints the
		/// old focus overlay area. The overlay is then reset so no button is drawn where the table
		/// used to be.
		/// </summary>
		internal void OnTableItemChanging(object sender, TableItemChangingEventArgs e)
		{
			ITableRange table = e.Table;

			if (table != null && spreadViews != null)
			{
				foreach (SpreadView spreadView in spreadViews)
				{
					spreadView.buttonsByCell.Clear();
					if (!spreadView.focusOverlay.Bounds2.IsEmpty)
					{
						spreadView.Invalidate(spreadView.focusOverlay.Bounds2);
					}
					spreadView.focusOverlay = new SpreadView.DropDownButtonInfo();
				}
			}
		}

		/// <summary>
		/// The property event is always raised first. A TableChanged of type Style follows only for
		/// the properties listed below, each of which also repaints part of the data range.
		/// </summary>
		internal void OnTablePropertyChanged(object sender, TablePropertyChangedEventArgs e)
		{
			TableView table = sender as TableView;
			if (table != null)
			{
				RaiseTablePropertyChanged(table, e.PropertyName);
				bool needRelatedTableChanged = true;
				switch (e.PropertyName)
				{
					case "StyleName":
					case "BandedColumns":
					case "BandedRows":
						// Style and banding changes affect every cell, so the whole data range is
						// repainted.
						RaiseCellChanged(table.DataRange.Row, table.DataRange.Column, table.DataRange.RowCount, table.DataRange.ColumnCount);
						break;
					case "FirstColumn":
						// Only the first column of the data range is repainted here.
						RaiseCellChanged(table.DataRange.Row, table.DataRange.Column, table.DataRange.RowCount, 1);
						break;
					case "LastColumn":
						// Only the last column of the data range is repainted here.
						RaiseCellChanged(table.DataRange.Row, table.DataRange.Column + table.DataRange.ColumnCount - 1, table.DataRange.RowCount, 1);
						break;
					case "FilterButtonVisible":
						// Filter buttons live in the first row of the data range, so only that row
						// is repainted.
						RaiseCellChanged(table.DataRange.Row, table.DataRange.Column, 1, table.DataRange.ColumnCount);
						break;
					default:
						// Other properties change no cell appearance, so no Style change is
						// raised.
						needRelatedTableChanged = false;
						break;
				}

				if (needRelatedTableChanged)
				{
					TableChangedEventArgs args = new TableChangedEventArgs(table, TableChangeType.Style);
					RaiseTableChanged(args);
				}
			}
		}

		/// <summary>
		/// Returns true as soon as any sheet of the owning workbook has the name. With no owner it
		/// returns false.
		/// </summary>
		internal bool HasCustomName(string customName)
		{
			var book = GetFirstOwner();
			if(book != null)
			{
				foreach (SheetView sheetView in book.Sheets)
				{
					if(sheetView.GetCustomName(customName, true) != null)
					{
						return true;
					}
				}
			}
			return false;
		}

		internal string NextTableName()
		{
			return BuildTableName(string.Empty, false);
		}

		internal string NextTableNameWithStyle()
		{
			return BuildTableName(string.Empty, true);
		}

		internal string BuildTableName(string userDefinedPrefixName, bool forUserDefined = false)
		{
			// An empty or null prefix falls back to a default style name. The forUserDefined flag
			// picks which default is used. A space always separates the prefix from the number.
			string prefix = (string.IsNullOrEmpty(userDefinedPrefixName) ? forUserDefined ? defaultPivotTableStyleName : defaultTableStyleName : userDefinedPrefixName) + " ";
			int index = 0;
			string name;
			var book = GetFirstOwner();
			var builtInStyleNames = book.TableStyleCollection.BuiltInTableStyleName;

			// Numbering starts at 1 and counts up past every name already taken. Example: if "P 1"
			// and "P 2" are used as style names or built-in names, the result is "P 3".
			do
			{
				name = prefix + (index + 1).ToString();
				index++;
			}
			while (book.TableStyleCollection[name] != null || builtInStyleNames.Contains(name));

			return name;
		}

		public TableView AddTable(string tableName, int row, int column, int rowCount, int columnCount)
		{
			// With no owning workbook, a null default style is passed on.
			return AddTable(tableName, row, column, rowCount, columnCount, GetFirstOwner()?.TableStyleCollection.DefaultStyle);
		}

		/// <summary>
		/// Adds a table with specified table style name.
		/// </summary>
		public TableView AddTable(int row, int column, int rowCount, int columnCount, string tableStyleName)
		{
			return AddTable(row, column, rowCount, columnCount, tableStyleName, true, false);
		}
		public TableView AddTable(int row, int column, int rowCount, int columnCount, string tableStyleName, bool visibleHeaderRow, bool visibleTotalRow)
		{
			// A null name lets the manager choose the table name. Filter buttons and styling are
			// always turned on for this overload.
			return CreateTable(null, row, column, rowCount, columnCount, tableStyleName, visibleHeaderRow, visibleTotalRow, true, true);
		}
		public TableView AddTable(int row, int column, int rowCount, int columnCount)
		{
			return AddTable(row, column, rowCount, columnCount, GetFirstOwner()?.TableStyleCollection.DefaultStyle);
		}

		/// <summary>
		/// Add a TableView object into current SheetView object.
		/// </summary>
		/// <param name="table">The TableView object.</param>
		public bool AddTable(TableView table)
		{
			// Header and total rows are both requested visible for a table added this way.
			return AddTableInternal(table, true, true);
		}

		internal bool AddTableInternal(TableView table, bool visibleHeaderRow, bool visibleTotalRow)
		{
			// This uses the same save-and-restore of the adding flag as CreateTable.
			bool suspendNotification = isAddingTable;
			isAddingTable = true;
			TableViewManager.AddTableView(table, visibleHeaderRow, visibleTotalRow);
			isAddingTable = suspendNotification;
			var range = table.DataRange;
			InvalidateTableRange(range.Row, range.Column, range.RowCount, range.ColumnCount);

			// The result is always true. A failure can only surface as an exception from the
			// manager.
			return true;
		}

		/// <summary>
		/// Applies each table's cached style name once, then clears the cache so later calls do not
		/// apply it again. A cached name that is missing from the workbook's styles is dropped
		/// without being applied.
		/// </summary>
		internal void ApplyTableStyles()
		{
			var map = tableRanges3.WorksheetTables;
			for (int i = 0; i < map.Count; i++)
			{
				var wtable = (ViewBoundTable)map[i];
				var table = wtable.View;
				var styleLastUsed = table.HeaderStyleNameCache;
				if (!string.IsNullOrEmpty(styleLastUsed))
				{
					if (wtable.GetWorksheet().Workbook.TableStyles[styleLastUsed] != null)
					{
						wtable.ApplyTableStyle(styleLastUsed);
					}
					table.HeaderStyleNameCache = null;
				}
			}
		}

		internal void RefreshTableLayouts()
		{
			var map = tableRanges3.WorksheetTables;
			for (int i = 0; i < map.Count; i++)
			{
				var wtable = (ViewBoundTable)map[i];
				var table = wtable.View;
				table.RefreshTotalRowLabels();
			}
		}

		/// <summary>
		/// spreadViews must be non-null here, because no null check is done.
		/// </summary>
		internal void InvalidateTableRange(int row, int column, int rowCount, int columnCount)
		{
			foreach (SpreadView spreadView in spreadViews)
			{
				spreadView.PaintDiagonalLines(row, column, rowCount, columnCount);
			}
		}

		internal void ClearSpreadViewCaches()
		{
			foreach (SpreadView spreadView in spreadViews)
			{
				spreadView.buttonsByCell.Clear();
			}
		}

		/// <summary>
		/// Removes a table from the sheet that uses the specified friendly name,
		/// and determines to clear all the cells of the table or not.
		/// </summary>
		/// <remarks>Notice: Spread can't not find a table by its data area, you can only specify a name instead.</remarks>
		/// <param name="tableName">A friendly name that uses to refer to the table.</param>
		/// <param name="clearCells">True to clear all the items in the data range of the table that will be removed. 
		/// False to keep those items when removing a table.</param>
		public void RemoveTable(string tableName, bool clearCells = false)
		{
			// Removing a table when the sheet has none is a no-op.
			if (TableViewManager.TableCount > 0)
			{
				TableViewManager.RemoveTable(tableName, clearCells);
			}
		}

		/// <summary>
		/// Returns the largest used column index affected by the range. It checks tables
		/// overlapping the range, then data cells, then styled cells, then spans. Each step can
		/// only push the result further right.
		/// </summary>
		internal int GetLastUsedColumn(int row, int column, int rowCount, int columnCount)
		{
			int maxColumnIndex = column;

			// For handling the range overflow to the associated tables.
			if (TableViewManager.TableCount > 0)
			{
				var tables = TableViewManager.GetTableRangesInArea(row, column, rowCount, columnCount);
				if (tables != null && tables.Count > 0)
				{
					foreach (var table in tables)
					{
						int lastColumnIndex = table.LastColumnIndex;
						if (maxColumnIndex < lastColumnIndex)
						{
							maxColumnIndex = lastColumnIndex;
						}
					}
				}
			}
			// The enumerators return the next non-empty index after the one given. Starting at row
			// - 1 makes the first row itself eligible.
			int startRow = row - 1;
			int endRow = row + rowCount - 1;
			// The column scan starts just before the widest table column found so far.
			int startColumn = maxColumnIndex - 1;
			int endColumn = GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
			// The data scan only runs if some data lies right of the current maximum.
			if (endColumn > maxColumnIndex)
			{
				var optimizedEnumerDataModel = (IOptimizedEnumerationSupport2)dataModel;
				startRow = optimizedEnumerDataModel.NextNonEmptyRow(startRow);
				while (startRow != -1 && startRow <= endRow)
				{
					int startColumn2 = startColumn;
					startColumn2 = optimizedEnumerDataModel.NextNonEmptyColumnInRow(startRow, startColumn2);
					// Walks to the last non-empty column of the row. The scan resumes from there
					// on the next row, so columns already passed are not re-read.
					while (startColumn2 != -1)
					{
						startColumn = startColumn2;
						maxColumnIndex = startColumn2;
						startColumn2 = optimizedEnumerDataModel.NextNonEmptyColumnInRow(startRow, startColumn2);
					}
					startRow = optimizedEnumerDataModel.NextNonEmptyRow(startRow);
				}
			}

			int endColumn2 = GetLastNonEmptyColumn(NonEmptyItemFlag.Style);
			// Styled cells can extend the used area past the data. They are scanned the same way,
			// from the first row again.
			if (endColumn2 > maxColumnIndex)
			{
				startRow = row - 1;
				var optimizedEnumerStyleModel = (IOptimizedEnumerationSupport2)styleModel;
				startRow = optimizedEnumerStyleModel.NextNonEmptyRow(startRow);
				while (startRow != -1 && startRow <= endRow)
				{
					int startColumn2 = startColumn;
					startColumn2 = optimizedEnumerStyleModel.NextNonEmptyColumnInRow(startRow, startColumn2);
					while (startColumn2 != -1)
					{
						startColumn = startColumn2;
						maxColumnIndex = startColumn2;
						startColumn2 = optimizedEnumerStyleModel.NextNonEmptyColumnInRow(startRow, startColumn2);
					}
					startRow = optimizedEnumerStyleModel.NextNonEmptyRow(startRow);
				}
			}
			// When the maximum falls inside the range, the range is narrowed to start there before
			// spans are checked. Example: column 2, count 10, max 5 becomes column 5, count 7.
			if (maxColumnIndex > column && maxColumnIndex < column + columnCount - 1)
			{
				columnCount -= (maxColumnIndex - column);
				column = maxColumnIndex;
			}
			if (spanModel != null && !spanModel.IsEmpty())
			{
				IEnumerator columnSpanEnum = this.spanModel.GetEnumerator(row, column, rowCount, columnCount);
				while (columnSpanEnum.MoveNext())
				{
					CellRange span = (CellRange)columnSpanEnum.Current;
					// A span that starts in the range but ends further right extends the result to
					// its last column.
					int maxCol = span.Column + span.ColumnCount - 1;
					if (maxColumnIndex < maxCol)
					{
						maxColumnIndex = maxCol;
					}
				}
			}
			return maxColumnIndex;
		}

		/// <summary>
		/// This event is stored in the sortingState field, and RaiseTablePropertyChanged invokes
		/// that field.
		/// </summary>
		internal event WorkbookEventHandler TablePropertyChanged
		{
			add
			{
				sortingState += value;
			}
			remove
			{
				sortingState -= value;
			}
		}

		private void RaiseTablePropertyChanged(TableView table, string propertyName)
		{
			if (sortingState != null)
			{
				sortingState(this, new TableChangeInfo(table, propertyName));
			}
		}

		internal TableStyle GetTableStyle(string styleName)
		{
			RalraNo spread = this.RalraNo;
			if (spread != null)
			{
				return spread.GetTableStyle(styleName);
			}
			return null;
		}

		/// <summary>
		/// Name lookup is skipped when the sheet has no tables, and null is returned.
		/// </summary>
		internal ITableRange FindTable(string tableName)
		{
			if (tableRanges3.TableCount > 0)
			{
				return tableRanges3.FindTableByName(tableName);
			}
			return null;
		}

		internal TableStyleCollection TableStyleCollection
		{
			get
			{
				return tableStyles;
			}
			set
			{
				tableStyles = value;
			}
		}

		internal SheetTableManager TableViewManager
		{
			get
			{
				return tableRanges3;
			}
			set
			{
				// Item events are moved to the new manager, so the old one stops reporting to this
				// sheet.
				if (tableRanges3 != null)
				{
					tableRanges3.UnsubscribeItemEvents();
				}
				tableRanges3 = value;
				if (tableRanges3 != null)
				{
					tableRanges3.SubscribeItemEvents();
				}
			}
		}

		#endregion Table Feature

		#region Enhanced Sorting and Filtering

		/// <summary>
		/// Provides a means of specifying the manner in which rows are sorted when the the user performs an automatic sort 
		/// via the header row.
		/// </summary>
		/// <value>The sorting mode.</value>
		[Category("Appearance")]
		[FpDescriptionAttribute("SheetView.SortingMode")]
		[DefaultValue(SortingMode.ViewIndex)]
		public SortingMode AutoSortEnhancedMode
		{
			get { return autoSortMode; }
			set
			{
				// Setting the same mode again does nothing.
				if (autoSortMode!=value)
				{
					autoSortMode=value;
					UpdatePropArray("AutoSortEnhancedMode", AutoSortEnhancedMode);
				}

			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the context menu of the header cell is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		[Category("Appearance")]
		[FpDescriptionAttribute("SheetView.AutoSortEnhancedContextMenu")]
		[DefaultValue(false)]
		public bool AutoSortEnhancedContextMenu
		{
			get
			{
				return autoSortContextMenu;
			}
			set
			{
				if (autoSortContextMenu!=value)
				{
					autoSortContextMenu=value;
					UpdatePropArray("AutoSortEnhancedContextMenu",AutoSortEnhancedContextMenu);
					FirePropertyChanged("AutoSortEnhancedContextMenu");

					// Header cells are repainted because the context menu indicator changes with
					// this setting.
					foreach(SpreadView sp in SpreadViews)
						sp.InvalidateColumnHeaderCells(-1, -1, -1, -1);

					//unsort all item.
					if(!autoSortContextMenu && HasAutoFilterSort())
					{
						this.EnhancedSortInfo=null;
					}
				}
			}
		}
		/// <summary>
		/// Returns null when there is no auto filter or its sort is empty. Otherwise the value
		/// wraps the sort infos and the sort range.
		/// </summary>
		internal EnhancedSortInfo EnhancedSortInfo
		{
			get
			{
				GrapeCity.Spreadsheet.Worksheet sheet = worksheet;
				ComplexSortInfo[] sorts=null;
				if(HasAutoFilterSort())
					sorts = SortExtensions.GetSortInfos(sheet.AutoFilter.Sort);

				if(sorts==null)
					return null;

				return new EnhancedSortInfo(sorts,new FarPoint.Win.Spread.Model.CellRange(sheet.AutoFilter.Sort.Range));
			}
			set
			{
				GrapeCity.Spreadsheet.Worksheet sheet = worksheet;
				// The existing sort is always cleared first, so assigning null just removes
				// sorting.
				if(sheet.AutoFilter != null)
					sheet.AutoFilter.Sort.Clear();

				if(value!=null)
				{
					// The auto filter is created over the new sort range if none exists, so that
					// ApplySortInfos has a Sort object to fill.
					if (sheet.AutoFilter == null)
					{
						var range = value.SortCellRange;
						sheet.CreateAutoFilter(range.Row, range.Column, range.Row2, range.Column2);
					}

					SortExtensions.ApplySortInfos(sheet.AutoFilter.Sort, value.SortInfos);
				}
			}
		}
		internal bool HasAutoFilterSort()
		{
			GrapeCity.Spreadsheet.Worksheet sheet = worksheet;
			return sheet.AutoFilter!=null && (sheet.AutoFilter.Sort.Count!=0) ;
		}

		internal void SetSortInfos(ComplexSortInfo[] sortInfo)
		{
			GrapeCity.Spreadsheet.Worksheet sheet = worksheet;
			// The worksheet must already have an auto filter here.
			SortExtensions.ApplySortInfos(sheet.AutoFilter.Sort, sortInfo);
		}
		#endregion

		#region ISerializeStyles Members

		/// <summary>
		/// Gets a <see cref="FarPoint.Win.Spread.TableView"/> that is at the specified row and column index of 
		/// the <see cref="FarPoint.Win.Spread.SheetView"/>.
		/// </summary>
		/// <param name="row">The zero-based row index.</param>
		/// <param name="column">The zero-based column index.</param>
		/// <returns>A <see cref="FarPoint.Win.Spread.TableView"/> object.</returns>
		public TableView GetTable(int row, int column)
		{
			// A missing manager or a sheet with no tables returns null.
			if (TableViewManager != null && TableViewManager.TableCount > 0)
			{
				return TableViewManager.FindTableAt(row, column) as TableView;
			}
			return null;
		}

		/// <summary>
		/// Determines whether the cell is a header cell of a table.
		/// </summary>
		internal bool IsTableHeaderCell(int row, int column)
		{
			TableView table = GetTable(row, column);
			if (table != null && table.HeaderRowVisible)
			{
				// Only the visible header row counts. Rows inside the table's data never match.
				if (table.HeaderRowIndex == row && table.FirstColumnIndex <= column && table.LastColumnIndex >= column)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the cell is a total cell of a table.
		/// </summary>
		internal bool IsTableTotalCell(int row, int column)
		{
			TableView table = GetTable(row, column);
			if (table != null && table.TotalRowVisible)
			{
				if (table.TotalRowIndex == row && table.FirstColumnIndex <= column && table.LastColumnIndex >= column)
				{
					return true;
				}
			}
			return false;
		}

		internal IRowFilter GetRowFilterAt(int row, int column)
		{
			TableView table = GetTable(row, column);
			if (table != null)
			{
				// Cells inside a table use that table's filter. All other cells use the sheet
				// filter.
				return table.TableRowFilterInternal;
			}
			return rowFilter;
		}


		#endregion

		/// <summary>
		/// Converts the table with the specified name to a normal range. Remove all the visual style or table related styles before the conversion. Relook at the data within the cells to see whether meet the requirement or not.
		/// </summary>
		/// <param name="tableName"></param>
		public void ConvertTableToRange(string tableName)
		{
			this.TableViewManager.ConvertTableToRange(tableName, new ConvertTableToRangeEventArgs(ActiveRowIndex, ActiveColumnIndex));
		}

		internal Dictionary<string, DependencyNameHelper> GetDependentRanges(CellRange range)
		{
			if (tableRanges3.TableCount > 0)
			{
				var tables = TableViewManager.GetTableRangesInArea(range.Row, range.Column, range.RowCount, range.ColumnCount);
				if (tables != null && tables.Count > 0)
				{
					// Collects, for every sheet, the cells and names that depend on the tables in
					// the range, then turns them into error info. Returns null when no table
					// overlaps the range.
					HashSet<string> sheetToTableNamesHashSet = new HashSet<string>();
					HashSet<string> definedNames = new HashSet<string>();

					var cellsInfoHashtable = new Dictionary<string, HashSet<Point>>();
					foreach (SheetView sheetView in GetFirstOwner().Sheets)
					{
						// Every sheet gets an entry up front, so the dependency search can add
						// cells from any sheet.
						cellsInfoHashtable.Add(sheetView.SheetName, new HashSet<Point>());
					}

					foreach (var table in tables)
					{
						TableView tableView = table as TableView;
						Worksheet.GetDependentCellsAndDefinedNames(tableView.BoundTable, ref cellsInfoHashtable, ref sheetToTableNamesHashSet, ref definedNames);
					}
					return DependencyNameHelper.GetAllErrorInfo(GetFirstOwner(), cellsInfoHashtable, sheetToTableNamesHashSet, definedNames);
				}
			}
			return null;
		}

		internal void OnTableDataRangeChanged(TableView table)
		{
			RaiseCellChanged(table.DataRange.Row, table.DataRange.Column, 1, table.DataRange.ColumnCount);

			if (table.DataRange.Contains(ActiveRowIndex, ActiveColumnIndex))
			{
				foreach (SpreadView spreadView in SpreadViews)
				{
					// Only views whose column headers show this table's header are repainted.
					bool isActiveSheet = spreadView.IsTableHeaderVisible(this, table);
					if (isActiveSheet)
					{
						spreadView.InvalidateColumnHeaderCells(-1, table.DataRange.Column, -1, table.DataRange.ColumnCount);
					}
				}
			}
		}

		/// <summary>
		/// Gets a continuous range of columns that auto filter and auto sort is enabled.
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <returns>A <see cref="CellRange"/> object.</returns>
		internal CellRange GetAutoSortColumnRange(int columnIndex)
		{
			// Extends right, then left, across columns that allow both auto sort and auto filter.
			// The column given is included without being checked. Example: columns 2 to 5 qualify
			// and columnIndex is 3, giving column 2 with count 4. The row fields are -1.
			int nextIndex = columnIndex + 1;
			int columnCount = ColumnCount;
			while (nextIndex >= 0 && nextIndex <= columnCount - 1 && this.Columns[nextIndex].AllowAutoSort && this.Columns[nextIndex].AllowAutoFilter)
			{
				nextIndex++;
			}
			int nextColumnIndex = nextIndex - 1;
			nextIndex = columnIndex - 1;
			while (nextIndex >= 0 && nextIndex < columnCount && this.Columns[nextIndex].AllowAutoSort && this.Columns[nextIndex].AllowAutoFilter)
			{
				nextIndex--;
			}
			nextIndex++;
			return new CellRange(-1, nextIndex, -1, nextColumnIndex - nextIndex + 1);
		}

		/// <summary>
		/// Copy all the table styles from current sheetview to the target sheetview.
		/// </summary>
		/// <param name="targetSheetView"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void CopyScTableStyleTo(SheetView targetSheetView)
		{
			var workbookSrc = this.Worksheet.SpreadBook;
			var workbookDst = targetSheetView.Worksheet.SpreadBook;
			workbookSrc.CopyTableStylesTo(workbookDst, null);
		}

		#region Total Function

		internal void InvalidateTableHeaders(GrapeCity.Spreadsheet.Table t, int row, int count)
		{
			if (this.spreadViews != null)
			{
				int cnt;
				if ((cnt = this.spreadViews.Count) > 0)
				{
					int startRow = t.Range.Row;
					int endRow = t.Range.Row2;
					for (int i = 0; i < cnt; i++)
					{
						SpreadView spread_view = this.spreadViews[i] as SpreadView;
						if (spread_view.IsRowBeforeDataStart(this, startRow, endRow + 1))
						{
							// row and count are used here as the first and last column indexes.
							// The header cells from row to count are repainted, which is count -
							// row + 1 columns.
							spread_view.InvalidateColumnHeaderCells(-1, row, -1, count - row + 1);
						}
					}
				}
			}
		}
		#endregion

		#region Check if has ViewIndex

		internal bool HasViewIndexes
		{
			// True when either layout has any entries stored.
			get { return ((rowLayout != null && rowLayout.UsedLength > 0) || (columnLayout != null && columnLayout.UsedLength > 0)); }
		}

		internal bool HasViewIndexesInRange(int start, int special, bool isRow)
		{
			SparseArray2 viewIndex = isRow ? rowLayout : columnLayout;

			// A start beyond the stored entries has no view indexes to compare.
			if (viewIndex == null || start >= viewIndex.UsedLength)
			{
				return false;
			}

			for (int i = start; i <= special; i++)
			{
				object index = viewIndex[i];

				// An entry that differs from its own position means the order has been rearranged.
				// Null entries count as unchanged.
				if (index != null && (int)index != i)
				{
					return true;
				}
			}

			return false;
		}

		#endregion

		#region Spark line
		internal bool HasSparklinesInRange(int startRow, int startColumn, int endRow, int endColumn)
		{
			CellRange range = new CellRange(startRow, startColumn, endRow, endColumn);
			// The cell scan is skipped entirely when the sheet holds no sparklines.
			if (this.SparklineContainer.IsEmpty == false)
			{
				Cells cells = this.Cells;
				for (int row = range.Row; row < range.RowCount + range.Row; row++)
				{
					for (int col = range.Column; col < range.ColumnCount + range.Column; col++)
					{
						if (cells[row, col].Sparkline != null)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		//**
		// * Composition
		// *

		internal void MoveData(int sourceRow, int sourceColumn, int destinationRow, int destinationColumn, int rowCount, int columnCount)
		{
			// Zero rows or columns means nothing is moved.
			if (rowCount == 0 || columnCount == 0)
				return;

			// A move that would run past the sheet's last row or column is dropped without moving
			// anything.
			if (destinationRow + rowCount > RowCount || destinationColumn + columnCount > ColumnCount)
				return;

			WorksheetDataModel wdmDataModel = this.dataModel as WorksheetDataModel;
			if (wdmDataModel != null)
				wdmDataModel.MoveNonSCData(sourceRow, sourceColumn, destinationRow, destinationColumn, rowCount, columnCount);
			// The default sparkline container is not moved. Only other containers that support
			// ranges are moved.
			if (!(this.sparklineContainer is DefaultSparklineContainer) && sparklineContainer is IRangeSupport)
			{
				((IRangeSupport)sparklineContainer).Move(sourceRow, sourceColumn, destinationRow, destinationColumn, rowCount, columnCount);
			}

			// The worksheet style model is preferred. The generic range move is used only when
			// that model is absent.
			if (Models.StyleModel2 is WorksheetStyleModel)
			{
				((WorksheetStyleModel)Models.StyleModel2).ProcessMove(sourceRow, sourceColumn, destinationRow, destinationColumn, rowCount, columnCount, false);
			}
			else if (this.styleModel is IRangeSupport)
			{
				((IRangeSupport)styleModel).Move(sourceRow, sourceColumn, destinationRow, destinationColumn, rowCount, columnCount);
			}
		}

		internal void ProcessFormulaRange(int startRow, int endRow, int startColumn, int endColumn, bool isColumn)
		{
			WorksheetDataModel sheetDataModel = this.dataModel as WorksheetDataModel;
			if (sheetDataModel == null)
			{
				return;
			}

			GrapeCity.Spreadsheet.Worksheet sheet = worksheet;
			int position;
			int i;
			GrapeCity.CalcEngine.Expression expr;
			object value;

			if (isColumn)
			{
				// startColumn - 1 makes startColumn itself eligible, because the enumerator
				// returns the next index after the one given.
				position = sheetDataModel.NextNonEmptyColumnFormulaInternal(startColumn - 1);

				while (position != -1 && position <= endColumn)
				{
					for (i = startRow; i <= endRow; i++)
					{
						expr = sheetDataModel.GetGcExpression(i, position) as RowColumnFormulaWrapGCExpression;

						if (expr != null)
						{
							// Reading a value and writing it back stores it directly in any cell
							// that holds a row or column formula. Cells without such a formula are
							// left alone.
							value = sheet.GetValue(i, position);
							sheet.SetValue(i, position, value);
						}
					}

					position = sheetDataModel.NextNonEmptyColumnFormulaInternal(position);
				}
			}
			else
			{
				position = sheetDataModel.NextNonEmptyRowFormulaInternal(startRow - 1);

				while (position != -1 && position <= endRow)
				{
					for (i = startColumn; i <= endColumn; i++)
					{
						expr = sheetDataModel.GetGcExpression(position, i) as RowColumnFormulaWrapGCExpression;

						if (expr != null)
						{
							value = sheet.GetValue(position, i);
							sheet.SetValue(position, i, value);
						}
					}

					position = sheetDataModel.NextNonEmptyRowFormulaInternal(position);
				}
			}
		}

		internal void SetTotalsRowFormulas(int row, int startColumn, int endColumn, ViewBoundTable table)
		{
			WorksheetDataModel sheetDataModel = this.dataModel as WorksheetDataModel;

			if (sheetDataModel == null || table == null)
			{
				return;
			}

			var tableRange = table.Range;
			RowColumnFormulaWrapGCExpression valueExpression;
			// A whole-row formula is stored at column -1. When this row has one, it becomes the
			// totals expression for the columns that carry it.
			var expr = sheetDataModel.GetGcExpression(row, -1) as RowColumnFormulaWrapGCExpression;

			if (expr != null)
			{
				GrapeCity.Spreadsheet.Worksheet sheet = worksheet;
				WorksheetDataEnumerator enumerator = new WorksheetDataEnumerator(sheet, IncludeContents.Formulas, row, startColumn, row, endColumn);
				while (enumerator.MoveNext())
				{
					valueExpression = enumerator.CurrentExpression as RowColumnFormulaWrapGCExpression;

					if (valueExpression != null)
					{
						// Totals expressions are indexed from the table's first column. Example: a
						// table starting at column 3 gives column 5 the index 2.
						table.SetTotalsRowExpression(enumerator.ColumnIndex - tableRange.Column, expr._expr);
					}
				}
			}


			// Column formulas are handled next. They can overwrite entries set from the row
			// formula above.
			int index = sheetDataModel.NextNonEmptyColumnFormulaInternal(startColumn - 1);
			while (index != -1 && index <= endColumn)
			{
				var colExpr = sheetDataModel.GetGcExpression(-1, index) as RowColumnFormulaWrapGCExpression;
				valueExpression = sheetDataModel.GetGcExpression(row, index) as RowColumnFormulaWrapGCExpression;
				if (valueExpression != null)
				{
					table.SetTotalsRowExpression(index - table.Range.Column, colExpr._expr);
				}

				index = sheetDataModel.NextNonEmptyColumnFormulaInternal(index);
			}
		}

		internal void ApplyFormulaToRange(int startRange, int endRange, int startIndex, int endIndex, bool isColumn)
		{
			WorksheetDataModel sheetDataModel = this.dataModel as WorksheetDataModel;
			if (sheetDataModel != null)
			{
				if(isColumn)
				{
					// The boolean flags are passed through to the data model unchanged. The same
					// range and index arguments feed both branches.
					sheetDataModel.ApplyColumnFormula(startRange, endRange, startIndex, endIndex, true, false);
				}
				else
				{
					sheetDataModel.ApplyRowFormula(startRange, endRange, startIndex, endIndex, true);
				}
			}
		}

		/// <summary>
		/// This property reads and writes the hasChanges field.
		/// </summary>
		internal bool SuspendParseFormula
		{
			get
			{
				return this.hasChanges;
			}
			set
			{
				this.hasChanges = value;
			}
		}


		/// <summary>
		/// Gets the composited style properties at the specified view row and view column index.
		/// </summary>
		/// <param name="viewRowIndex">The zero-based view row index of the worksheet.</param>
		/// <param name="viewColumnIndex">The zero-based view column index of the worksheet.</param>
		/// <param name="cellType">[Out] If the cellType is single cell type, a cell type instance of that type is created
		/// and returned in the cellType parameter; otherwise, null is returned.</param>
		/// <param name="formatter">Return the related formatter. If there is a cell type with this kind of formatter,
		/// call the cell type method parameter instead of formatter, and additional converting will need to occur.</param>
		/// <param name="renderer">The composited cell renderer.</param>
		/// <param name="border">The composited border.</param>
		/// <param name="cellPadding">The composited pellPadding.</param>
		/// <param name="workbook">The workbook containing this worksheet.</param>
		/// <returns>The composited style format.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public GrapeCity.Spreadsheet.StyleFormat GetCompositedStyleProperties(
			int viewRowIndex, int viewColumnIndex, out ICellType cellType, out IFormatter formatter, out IRenderer renderer, out IBorder border, out CellPadding cellPadding, out GrapeCity.Spreadsheet.Workbook workbook)
		{
			// workbook is assigned first so the out parameter is set even if a later call throws.
			workbook = worksheet.SpreadBook;
			StyleFormat style = GetStyleFormat(viewRowIndex, viewColumnIndex);
			var numberExtendData = StyleUtils.GetNumberFormatExtendData(ref style) as WinNumberFormatExtendData;
			var cellTypeExtendData = StyleUtils.GetExtendData(ref style) as CellStyleInfo;
			cellType = null;
			formatter = numberExtendData?.Formatter;
			renderer = cellTypeExtendData?.CellRenderer;

			if (cellTypeExtendData != null && numberExtendData != null)
			{
				var tmpCellType = cellTypeExtendData.Editor;
				// A cell type is returned only when one object serves as the editor, renderer and
				// formatter. In every other case cellType stays null.
				if (tmpCellType is ICellType && tmpCellType == renderer && tmpCellType == formatter)
				{
					cellType = cellTypeExtendData.Editor as ICellType;
				}
			}

			border = StyleBridge.GetBorderFromStyle(ref style, workbook, false);
			cellPadding = StyleBridge.GetCellPadding(ref style);
			return style;
		}

		/// <summary>
		/// Create DataValidationHandle when the first DataValidation setted.
		/// </summary>
		internal void EnsureValidationNote()
		{
			// The note is created and registered only once, on first use.
			if (validationNote == null)
			{
				validationNote = new DataValidationNote(this);
				validationNote.RegisterHanle(this);
			}
		}

		/// <summary>
		/// Determins if the specified range contains array formula that contains multiple cells.
		/// Attention: It is not designer to be the same with the method in v10, it's specifically designed for GC.Spreadsheet
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ContainMultiCellsArrayFormula(int row, int column, int rowCount, int columnCount)
		{
			GrapeCity.Spreadsheet.Worksheet sheet = worksheet;
			// -1 means every row. The count is replaced by the sheet's row count.
			if (row == -1)
			{
				row = 0;
				rowCount = sheet.RowCount;
			}

			// -1 means every column. The count is replaced by the sheet's column count.
			if (column == -1)
			{
				column = 0;
				columnCount = sheet.ColumnCount;
			}

			return worksheet.ContainMultiCellsArrayFormula(row, column, rowCount, columnCount);
		}
	}
}
