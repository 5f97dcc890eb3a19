/*
 * Maps each pair of focus mode and operation mode to a keyboard input map, and lays out and
 * navigates a sheet's rows and columns when some indexes are pinned. Pinned indexes are sorted
 * ascending arrays taken from the viewport layout: its RowBands hold pinned columns and its
 * ColumnBands hold pinned rows. The navigation helpers treat the pinned block as sitting right
 * after the leading frozen block, so stepping goes frozen, then pinned, then the unpinned
 * scrolling indexes. BuildColumnSegments builds the painted column list for one viewport through
 * AddColumnSegment. ResolveSpanBounds combines GetIndexAfterOffset with CanSelectCell to pick a
 * move target. Every lookup relies on Array.BinarySearch, so an unsorted pinned array gives wrong
 * answers.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using CellRange=FarPoint.Win.Spread.Model.CellRange;
using ReferenceRange=GrapeCity.Spreadsheet.Reference;
namespace FarPoint.Win.Spread 
{
	/// <summary>
	/// Provides feature supports for the Spread's Sheet View
	/// </summary>
	public partial class SpreadView : ISerializable, global::System.IDisposable, IPageLayoutMetrics
	{
        #region InputMap support
        /// <summary>
        /// Gets the FarPoint.Win.Spread.InputMap from the specified FarPoint.Win.Spread.InputMapMode.
        /// Normal mapping operates when the RalraNo has keyboard focus;    WhenAncestorOfFocused 
        /// mapping operates when one of the RalraNo's ancestors has the keyboard focus.
        /// Each InputMapMode also has an individual mapping per OperationMode (Normal, ReadOnly, etc).
        /// </summary>
        /// <param name="inputMapMode">The type of focus needed to invoke this mapping.</param>
        /// <returns>The InputMap, or null if none has been specified.</returns>
        public virtual FarPoint.Win.Spread.InputMap GetInputMap(FarPoint.Win.Spread.InputMapMode inputMapMode, OperationMode operationMode)
        {
            // Two-level lookup by focus mode, then by operation mode. A combination not listed,
            // such as an operation mode value outside these six, ends at the final return and
            // yields null. SingleSelect reads FooterKeyMap and CornerKeyMap rather than properties
            // named after the mode; SetInputMap writes the same two properties, so a map stored
            // for a pair is read back for it.
            switch (inputMapMode)
            {
                case FarPoint.Win.Spread.InputMapMode.WhenFocused:
                    switch (operationMode)
                    {
                        case OperationMode.Normal:
                            return this.NormalInputMap;
                        case OperationMode.ReadOnly:
                            return this.ReadOnlyInputMap;
                        case OperationMode.RowMode:
                            return this.RowModeInputMap;
                        case OperationMode.SingleSelect:
                            return this.FooterKeyMap;
                        case OperationMode.MultiSelect:
                            return this.MultiSelectInputMap;
                        case OperationMode.ExtendedSelect:
                            return this.ExtendedSelectInputMap;
                    }
                    break;
                case FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused:
                    switch (operationMode)
                    {
                        case OperationMode.Normal:
                            return this.NormalAncestorInputMap;
                        case OperationMode.ReadOnly:
                            return this.ReadOnlyAncestorInputMap;
                        case OperationMode.RowMode:
                            return this.RowModeAncestorInputMap;
                        case OperationMode.SingleSelect:
                            return this.CornerKeyMap;
                        case OperationMode.MultiSelect:
                            return this.MultiSelectAncestorInputMap;
                        case OperationMode.ExtendedSelect:
                            return this.ExtendedSelectAncestorInputMap;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Sets the FarPoint.Win.Spread.InputMap for the specified FarPoint.Win.Spread.InputMapMode.
        /// Normal mapping operates when the RalraNo has keyboard focus;   WhenAncestorOfFocused 
        /// mapping operates when one of the RalraNo's ancestors has the keyboard focus.
        /// Each InputMapMode also has an individual mapping per OperationMode (Normal, ReadOnly, etc).</summary>
        /// <param name="inputMapMode">The type of focus needed to invoke this mapping.</param>
        /// <param name="value">The InputMap to associate with inputMapMode. Null removes the association.</param>
        public virtual void SetInputMap(FarPoint.Win.Spread.InputMapMode inputMapMode, OperationMode operationMode, FarPoint.Win.Spread.InputMap value)
        {
            // Mirrors GetInputMap case for case. A pair with no matching case is ignored without
            // an error, and null is stored as given.
            switch (inputMapMode)
            {
                case FarPoint.Win.Spread.InputMapMode.WhenFocused:
                    switch (operationMode)
                    {
                        case OperationMode.Normal:
                            this.NormalInputMap = value;
                            break;
                        case OperationMode.ReadOnly:
                            this.ReadOnlyInputMap = value;
                            break;
                        case OperationMode.RowMode:
                            this.RowModeInputMap = value;
                            break;
                        case OperationMode.SingleSelect:
                            this.FooterKeyMap = value;
                            break;
                        case OperationMode.MultiSelect:
                            this.MultiSelectInputMap = value;
                            break;
                        case OperationMode.ExtendedSelect:
                            this.ExtendedSelectInputMap = value;
                            break;
                    }
                    break;
                case FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused:
                    switch (operationMode)
                    {
                        case OperationMode.Normal:
                            this.NormalAncestorInputMap = value;
                            break;
                        case OperationMode.ReadOnly:
                            this.ReadOnlyAncestorInputMap = value;
                            break;
                        case OperationMode.RowMode:
                            this.RowModeAncestorInputMap = value;
                            break;
                        case OperationMode.SingleSelect:
                            this.CornerKeyMap = value;
                            break;
                        case OperationMode.MultiSelect:
                            this.MultiSelectAncestorInputMap = value;
                            break;
                        case OperationMode.ExtendedSelect:
                            this.ExtendedSelectAncestorInputMap = value;
                            break;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Gets the input map that is used when the RalraNo's child EmbeddedObject has keyboard focus.
        /// </summary>
        /// <returns>The InputMap, or null if none has been specified.</returns>
        public virtual FarPoint.Win.Spread.InputMap GetInputMapWhenShapeHasFocus()
        {
            return this.ShapeFocusInputMap;
        }

        /// <summary>
        /// Sets the map that is used when the RalraNo's child EmbeddedObject has keyboard focus.
        /// </summary>
        /// <param name="value">The InputMap to use, or null to specify no bindings</param>
        public virtual void SetInputMapWhenShapeHasFocus(FarPoint.Win.Spread.InputMap value)
        {
            // Stored without checks; GetInputMapWhenShapeHasFocus returns exactly this value, null
            // included.
            this.ShapeFocusInputMap = value;
        }

        /// <summary>
        /// Gets the input map that is used when the RalraNo's child component has keyboard focus.
        /// </summary>
        /// <returns>The InputMap, or null if none has been specified.</returns>
        public virtual FarPoint.Win.Spread.InputMap GetInputMapWhenChildHasFocus()
        {
            return this.ChildFocusInputMap;
        }

        /// <summary>
        /// Sets the map that is used when the RalraNo's child component has keyboard focus.
        /// </summary>
        /// <param name="value">The InputMap to use, or null to specify no bindings</param>
        public virtual void SetInputMapWhenChildHasFocus(FarPoint.Win.Spread.InputMap value)
        {
            this.ChildFocusInputMap = value;
        }
        #endregion

		
		#region Methods about pinned scrolling.

		/// <summary>
		/// Creates the column Id info of columns to be painted.
		/// Pinned supported.
		/// </summary>
		/// <param name="viewPortIndex">Specified viewport to compute.</param>
		/// <returns>The info collection of columns.</returns>
		private ColumnSegmentList BuildColumnSegments(int viewPortIndex)
		{
			// A missing sheet or a chart sheet returns an empty list before LayoutSuspended is
			// set, so the flag is not touched on this path.
			SheetView activeSheetView = GetSheetView();
            if (activeSheetView == null || ((GrapeCity.Spreadsheet.ISheet)activeSheetView.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet)
			{
				return new ColumnSegmentList();
			}
            // LayoutSuspended stays true while the segments and the gap sizes below are computed,
            // and is set back to false just before the return.
            LayoutSuspended = true;

            ColumnSegmentList info = new ColumnSegmentList();

			int viewportLeftColumn;
            // viewportRightColumn is an exclusive end index. When HasSheetView() is true it stops
            // just after currentColumnIndex; otherwise it is the sheet's column count.
            int viewportRightColumn = HasSheetView() 
                ? currentColumnIndex + 1
                : activeSheetView.ColumnCount;
			int columnWidth = 0;
            // Leading and trailing frozen counts are both read as zero when HasSheetView() is
            // true.
            int frozenColumnCount = HasSheetView() ? 0 : activeSheetView.FrozenColumnCount;
            var columnAxisModel = activeSheetView.ColumnAxisModel;
			int modelCurrentColumn;
			// The horizontal scale is doubled when the worksheet view shows formulas. For example,
			// with ScaleDimensionX at 1.5 it becomes 3.0, so a 40-pixel column is laid out 120
			// pixels wide.
			var scaleX = ScaleDimensionX * (((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).View.DisplayFormulas ? 2 : 1);

            // With no columns, or when column visibility is not available, the end index becomes
            // 0, so the main loop adds nothing.
            if (activeSheetView.ColumnCount == 0 || !activeSheetView.IsColumnVisibleAvailable)
            {
                viewportRightColumn = 0;
            }

            // When HasHorizontalChildRelations() is true, only frozenColumnPane gets the scrolled
            // left offset below; the other viewports start at 0.
            bool pixelScroll = HasHorizontalChildRelations();
            GridLayout2 frozenBounds = GetViewportLayout(true);
            // The layout's ColumnCount is used as the index of the trailing frozen viewport. Each
            // comparison of viewPortIndex against frozenTrailingTop below depends on that.
            int frozenTrailingTop = frozenBounds.ColumnCount;
            int trailingFrozenColumnCount = HasSheetView() ? 0 : activeSheetView.FrozenTrailingColumnCount;
            bool isEmptyColumnAtFrozenLineGap = false;
            // This applies only when trailing frozen columns exist and do not stick to the edge.
            // The viewport just before the trailing one is marked to absorb the empty gap. The
            // trailing viewport first asks for that preceding pane and discards the result, so the
            // gap is sized before its own layout.
            if (trailingFrozenColumnCount > 0 && !activeSheetView.IsTrailingColumnStickToEdge())
            {
                if (viewPortIndex == frozenTrailingTop - 1)
                {
                    // Empty columns between frozen line and frozen trailing line are handled before frozen trailing line.
                    isEmptyColumnAtFrozenLineGap = true;
                }
                else if (viewPortIndex == frozenTrailingTop)
                {
                    GetColumnPane(frozenTrailingTop - 1, true);
                }
            }

            // In right-to-left layout the flag below decides which side moves when a viewport is
            // narrowed.
            bool enableSmartScrolling = IsRightToLeftLayout();
            int left = GetViewportX(viewPortIndex);
            int width = GetViewportWidth(viewPortIndex, true);


			// The leading frozen viewport (-1) shrinks by the layout's IsSelectionActive value and
			// shifts right by it only in right-to-left layout. The trailing viewport shrinks by
			// FocusColumn and shifts only in left-to-right layout.
			if (viewPortIndex == -1)
			{
				width -= frozenBounds.IsSelectionActive;
				if (enableSmartScrolling)
				{
					left += frozenBounds.IsSelectionActive;
				}
			}
			else if (viewPortIndex == frozenTrailingTop)
			{
				width -= frozenBounds.FocusColumn;
				if (!enableSmartScrolling)
				{
					left += frozenBounds.FocusColumn;
				}
			}

			int viewportLeftOffset;
            // The offset is negative so that a first column that has scrolled partly out of view
            // starts left of the viewport's x. For example, 12 pixels scrolled gives viewportLeft
            // = -12, and the first segment starts 12 pixels before x.
            if (viewPortIndex == frozenColumnPane || !pixelScroll)
            {
                viewportLeftOffset = activeSheetView.IsColumnVisibleAvailable ? -GetViewportLeftOffset(viewPortIndex) : 0;
            }
            else
            {
                viewportLeftOffset = 0;
            }

            // Enhanced mode is passed on as AddColumnSegment's enableSmartScroll. It is off while
            // printing and when styles are not flattened.
            bool isEnhanced = this.spreadControl.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced &&
                              !this.spreadControl.IsPrinting && ((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Styles.IsFlattenStyles;

            // GetViewportLeftColumn returns -1 when it has no start column. The fallback uses the
            // last column before the trailing frozen block for viewports before the trailing one,
            // and the last column otherwise. For example, with 20 columns and 2 trailing frozen,
            // the start becomes 17.
            viewportLeftColumn = GetViewportLeftColumn(viewPortIndex);
            if (viewportLeftColumn == -1 && viewportRightColumn > 0)
            {
                if (trailingFrozenColumnCount > 0)
                {
                    if (viewPortIndex < frozenTrailingTop)
                    {
                        viewportLeftColumn = viewportRightColumn - trailingFrozenColumnCount - 1;
                    }
                    else
                    {
                        viewportLeftColumn = viewportRightColumn - 1;
                    }
                }
                else
                {
                    viewportLeftColumn = viewportRightColumn - 1;
                }
            }
            // A scrolling viewport never starts inside the leading frozen block; its start is
            // raised to frozenColumnCount.
            if (frozenColumnCount != 0 && viewPortIndex > -1)
            {
                viewportLeftColumn = Math.Max(frozenColumnCount, viewportLeftColumn);
            }

            // Exclusive end of the non-trailing columns. With 20 columns and 2 trailing frozen it
            // is 18.
            int viewportRightColumnActual = HasSheetView() 
                ? viewportRightColumn
                : viewportRightColumn - trailingFrozenColumnCount;
            int currentColumn = viewportLeftColumn;
            int viewportLeft = viewportLeftOffset;
            // The layout's RowBands array is read here as the pinned column indexes.
            int[] pinnedColumns = frozenBounds.RowBands;
            var usePinnedColumns = pinnedColumns != null && pinnedColumns.Length > 0;

            // Per-viewport exclusive end. With 20 columns, 3 frozen and 2 trailing, viewport -1
            // stops at 3, scrolling viewports stop at 18, and the trailing viewport runs to 20.
            int columnCount = viewPortIndex == -1 
                ? Math.Min(frozenColumnCount, viewportRightColumn)
                : viewPortIndex < frozenTrailingTop
                    ? viewportRightColumnActual : viewportRightColumn;
			bool isUnlocked = IsPrintRowExcluded(viewPortIndex);
			// The loop stops when columns run out, when the viewport has no width, or when the
			// running x passes the width. Because the test is <=, a column that starts exactly at
			// the right edge is still added.
			while (currentColumn < columnCount && width > 0 && viewportLeft <= width)
			{
				// The start can be -1 after the fallback above, for example when the only column
				// is a trailing frozen one. That index is stepped over without a segment.
				if (currentColumn != -1)
				{
					modelCurrentColumn = activeSheetView.GetModelColumnFromViewColumn(currentColumn);

					// Pinned columns are skipped in every viewport here. AddColumnSegment may move
					// currentColumn forward by ref to collapse a run of hidden columns, and the
					// increment below resumes after that run.
					if (!(usePinnedColumns && ContainsPinnedIndex(modelCurrentColumn, pinnedColumns)))
					{
						AddColumnSegment(activeSheetView, info, ref currentColumn, ref viewportLeft, ref columnWidth,
							  modelCurrentColumn, scaleX, left, width, isEnhanced, columnCount, pinnedColumns);
					}
				}
				currentColumn++;
			}

			// On viewport -1, visible invariant pinned columns must be drawn at the first.
			if (usePinnedColumns && viewPortIndex == -1)
			{
				// In viewport -1 the pinned columns are appended after the frozen segments already
				// in the list, and they keep advancing viewportLeft. Null is passed as the pinned
				// array so that the hidden-run scan does not exclude the pinned columns
				// themselves.
				for (int i = 0; i < pinnedColumns.Length && width > 0 && viewportLeft <= width; ++i)
				{
					currentColumn = pinnedColumns[i];
					modelCurrentColumn = activeSheetView.GetModelColumnFromViewColumn(currentColumn);

					AddColumnSegment(activeSheetView, info, ref currentColumn, ref viewportLeft, ref columnWidth, modelCurrentColumn, scaleX, left, width, isEnhanced, columnCount, null);
				}
			}



            // Any width left unused in the gap viewport moves into the footer. For example, a
            // 500-pixel viewport filled to 420 adds 80 to FooterWidth and shrinks the viewport to
            // 420. In right-to-left layout the viewport is moved to the right-aligned start and
            // the footer is placed to its left; otherwise the footer starts right after the last
            // column.
            if (isEmptyColumnAtFrozenLineGap && viewportLeft <= width)
            {
                frozenBounds.FooterWidth += width - viewportLeft;
                if (enableSmartScrolling)
                {
                    frozenBounds.SetColumnSize(viewPortIndex, viewportLeft);
                    frozenBounds.SetColumnStart(viewPortIndex, left + width - viewportLeft);
                    left = GetViewportX(viewPortIndex);
                    frozenBounds.FooterX = left - frozenBounds.FooterWidth;
                }
                else
                {
                    frozenBounds.SetColumnSize(viewPortIndex, viewportLeft);
                    frozenBounds.FooterX = left + viewportLeft;
                }
                // Clears the band-range entry just after the trailing viewport index, since the
                // footer and viewport sizes changed.
                bandRanges[frozenTrailingTop + 1] = null;
            }

            LayoutSuspended = false;
			return info;
		}


		/// <summary>
		/// Search a non-pinned column forward.
		/// </summary>
		/// <param name="column">Current column index.</param>
		/// <param name="modelColumnEnd">Models or view end-index.</param>
		/// <param name="pinnedColumns">Pinned columns array.</param>
		/// <returns>A non-pinned column index or -1.</returns>
		internal static int NextUnpinnedIndex(int column, int modelColumnEnd, int[] pinnedColumns)
		{
			// With no pins the column is returned unchanged, even if it is past modelColumnEnd.
			// Otherwise the scan moves forward, with both ends inclusive. For example, pins [3,4]
			// with column 3 and end 10 give 5, and -1 comes back when every index up to the end is
			// pinned.
			if (pinnedColumns == null || pinnedColumns.Length == 0)
			{
				return column;
			}
			for (; column <= modelColumnEnd; column++)
			{
				if (!ContainsPinnedIndex(column, pinnedColumns))
				{
					return column;
				}
			}
			return -1;
		}

		/// <summary>
		/// Search a non-pinned column backword.
		/// </summary>
		/// <param name="column">Current column index.</param>
		/// <param name="pinnedColumns">Pinned columns array.</param>
		/// <returns>A non-pinned column index or -1.</returns>
		internal int PreviousUnpinnedIndex(int column, int[] pinnedColumns)
		{
			// Backward counterpart of NextUnpinnedIndex that stops at 0. For example, pins [3,4]
			// with column 4 give 2, and pins [0,1] with column 1 give -1.
			if (pinnedColumns == null || pinnedColumns.Length == 0)
			{
				return column;
			}
			for (; column >= 0; column--)
			{
				if (!ContainsPinnedIndex(column, pinnedColumns))
				{
					return column;
				}
			}
			return -1;
		}

		/// <summary>
		/// Determine whether a pinned row exists.
		/// </summary>
		/// <returns>True or false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsPinnedRowAvailable()
		{
			// Tests only for null, so an empty but non-null pinned-row array still reports true.
			var frozenBounds = GetViewportLayout(true);
			return frozenBounds.ColumnBands != null; // Pinned rows
		}

		/// <summary>
		/// Determine whether a pinned column exists.
		/// </summary>
		/// <returns>True or false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsPinnedColumnAvailable()
		{
			// Same null-only test, for the pinned-column array.
			var frozenBounds = GetViewportLayout(true);
			return frozenBounds.RowBands != null;// Pinned columns
		}

		/// <summary>
		/// Gets next column index from a specified column,
		/// considering pinned columns.
		/// </summary>
		/// <param name="column">The column index to search.</param>
		/// <param name="enableResizedPins">Whether pinned columns can be invariant.</param>
		/// <returns>The next column index.</returns>
		internal int GetNextVisibleColumn(int column, bool enableResizedPins)
		{
            // Only used when the caller allows resized pins and pinned columns exist. In that case
            // the order is the next frozen column, then the pinned columns in ascending order,
            // skipping any with zero width, then the first visible scrolling column from
            // frozenCount.
            var workbook = GetSheetView();
            int frozenCount = workbook.FrozenColumnCount;
            bool usePinnedColumns = IsPinnedColumnAvailable();
            if (enableResizedPins && usePinnedColumns)
            {
                int[] pinnedColumns = workbook.GetPinnedIndexesAfterFrozen(false);
                int currentIndex;
                // Leaving the frozen block enters the pinned list at its first entry. For example,
                // with frozen 2 and pins [5,8], column 1 goes to 5 when column 5 has width.
                if (column < frozenCount)
                {
                    int nextFrozenColumn = GetVisibleColumn(column + 1, true, false);
                    if (nextFrozenColumn < frozenCount)
                        return nextFrozenColumn;
                    currentIndex = 0;
                }
                else
                {
                    // For a pinned column the search continues at the next entry. For an unpinned
                    // column it starts at the insertion point, so with pins [5,8] column 6 goes to
                    // 8.
                    currentIndex = Array.BinarySearch(pinnedColumns, column);
                    if (currentIndex < 0)
                    {
                        currentIndex = ~currentIndex;
                    }
                    else
                    {
                        currentIndex++;
                    }
                }

                for (int i = currentIndex; i < pinnedColumns.Length; i++)
                {
                    int nextColumn = pinnedColumns[i];
                    if (workbook.GetColumnWidth(nextColumn) != 0)
                        return nextColumn;
                }
                // When no later pin has width, navigation continues at the first visible column
                // from frozenCount.
                return GetVisibleColumn(frozenCount, true, true);
            }
            return GetVisibleColumn(column + 1, true, true);
		}

		/// <summary>
		/// Gets previous column index from a specified column,
		/// considering pinned columns.
		/// </summary>
		/// <param name="column">The column index to search.</param>
		/// <param name="enableResizedPins">Whether pinned columns can be invariant.</param>
		/// <returns>The previous column index.</returns>
		internal int GetPreviousVisibleColumn(int column, bool enableResizedPins)
		{
            // Reverse of GetNextVisibleColumn: from a frozen column it steps back within the
            // frozen area, from a pinned or unpinned column it goes to the nearest earlier pinned
            // column with width, and then to the last visible frozen column.
            var workbook = GetSheetView();
            int frozenCount = workbook.FrozenColumnCount;
            bool usePinnedColumns = IsPinnedColumnAvailable();
            if (enableResizedPins && usePinnedColumns)
            {
                int[] pinnedColumns = workbook.GetPinnedIndexesAfterFrozen(false);
                int currentIndex;
                if (column < frozenCount)
                {
                    return FindPreviousVisibleColumn(column - 1, true, true);
                }

                // The backward search starts at the pinned entry before the column. For an
                // unpinned column it uses the slot just before the insertion point, and the loop
                // then reads that slot first.
                currentIndex = Array.BinarySearch(pinnedColumns, column);
                if (currentIndex < 0)
                {
                    currentIndex = ~currentIndex - 1;
                }
                else
                {
                    currentIndex--;
                }

                for (int i = currentIndex; i >= 0; i--)
                {
                    int nextColumn = pinnedColumns[i];
                    if (workbook.GetColumnWidth(nextColumn) != 0)
                        return nextColumn;
                }
                return FindPreviousVisibleColumn(frozenCount - 1, true, false);
            }
            // Without resized pins this is a plain backward search. When that search finds
            // nothing, the last pinned column with width is returned instead, so stepping back
            // past the start of the scrolling area lands on the pinned block.
            int ret = FindPreviousVisibleColumn(column - 1, true, true);
            if (usePinnedColumns && ret < 0)
            {
                int[] pinnedColumns = workbook.GetPinnedIndexesAfterFrozen(false);
                for (int i = pinnedColumns.Length - 1; i >= 0; i--)
                {
                    int nextColumn = pinnedColumns[i];
                    if (workbook.GetColumnWidth(nextColumn) != 0)
                        return nextColumn;
                }
            }
            return ret;
		}

        /// <summary>
        /// Gets next row index from a specified row,
        /// considering pinned rows.
        /// </summary>
        /// <param name="row">The row index to search.</param>
        /// <param name="enableResizedPins">Whether pinned rows can be invariant.</param>
		/// <returns>The next row index.</returns>
		internal int GetNextVisibleRow(int row, bool enableResizedPins)
		{
            // Row version of GetNextVisibleColumn. Heights stand in for widths, and pinned rows
            // come from GetPinnedIndexesAfterFrozen(true).
            var workbook = GetSheetView();
            int frozenCount = workbook.FrozenRowCount;
            bool usePinnedRows = IsPinnedRowAvailable();
            if (enableResizedPins && usePinnedRows)
            {
                int[] pinnedRows = workbook.GetPinnedIndexesAfterFrozen(true);
                int currentIndex;
                if (row < frozenCount)
                {
                    // A next frozen row is taken only if it is still below frozenCount; otherwise
                    // the walk enters the pinned rows at their first entry.
                    int nextFrozenRow = FindVisibleRow(row + 1, false);
                    if (nextFrozenRow < frozenCount)
                        return nextFrozenRow;
                    currentIndex = 0;
                }
                else
                {
                    currentIndex = Array.BinarySearch(pinnedRows, row);
                    if (currentIndex < 0)
                    {
                        currentIndex = ~currentIndex;
                    }
                    else
                    {
                        currentIndex++;
                    }
                }

                for (int i = currentIndex; i < pinnedRows.Length; i++)
                {
                    int nextRow = pinnedRows[i];
                    if (workbook.GetRowHeight(nextRow) != 0)
                        return nextRow;
                }
                return FindVisibleRow(frozenCount, true);
            }
            return FindVisibleRow(row + 1, true);
		}

		/// <summary>
        /// Gets previous row index from a specified row,
		/// considering pinned rows.
		/// </summary>
        /// <param name="row">The row index to search.</param>
		/// <returns>The previous row index.</returns>
		internal int GetPreviousVisibleRow(int row, bool enableResizedPins)
		{
            // Row version of GetPreviousVisibleColumn: the same binary-search start, with the
            // nearest earlier pinned row with height, then the last frozen row.
            var workbook = GetSheetView();
            int frozenCount = workbook.FrozenRowCount;
            bool usePinnedRows = IsPinnedRowAvailable();
            if (enableResizedPins && usePinnedRows)
            {
                int[] pinnedRows = workbook.GetPinnedIndexesAfterFrozen(true);
                int currentIndex;
                if (row < frozenCount)
                {
                    return FindPreviousVisibleRow(row - 1, true);
                }

                currentIndex = Array.BinarySearch(pinnedRows, row);
                if (currentIndex < 0)
                {
                    currentIndex = ~currentIndex - 1;
                }
                else
                {
                    currentIndex--;
                }

                for (int i = currentIndex; i >= 0; i--)
                {
                    int nextRow = pinnedRows[i];
                    if (workbook.GetRowHeight(nextRow) != 0)
                        return nextRow;
                }
                return FindPreviousVisibleRow(frozenCount - 1, false);
            }
			
            // Without resized pins, or when no pins exist, this is a plain backward search. A
            // negative result falls back to the last pinned row with height.
            int ret = FindPreviousVisibleRow(row - 1, true);

            if (usePinnedRows && ret < 0)
            {
                int[] pinnedRows = workbook.GetPinnedIndexesAfterFrozen(true);
                for (int i = pinnedRows.Length - 1; i >= 0; i--)
                {
                    int nextRow = pinnedRows[i];
                    if (workbook.GetRowHeight(nextRow) != 0)
                        return nextRow;
                }
            }
            return ret;
		}

		// Gets next index, considering pinned info
		/// <summary>
		/// Gets next index, considering pinned info.
		/// </summary>
		/// <param name="index">Current index.</param>
		/// <param name="end">Last index in this axis.</param>
		/// <param name="array">Pinned indexes.</param>
		/// <returns>A new index(not pinned).</returns>
		internal static int NextNonPinnedIndex(int index, int end, int[] array)
		{
			// Steps one index forward in the order of the unpinned area, then the pins, then the
			// rest. For example, with end 10 and pins [2,3]: index 5 gives 6, index 9 gives 2,
			// index 2 gives 3, and index 3 gives 10. With no pins it is always index + 1.
			if (array == null || array.Length == 0 || index < end - 1)
			{
				return index + 1;
			}
			if (index == end - 1)
			{
				return array[0];
			}

			// A pin that is not the last entry goes to the next pin. After the last of several
			// pins, the search restarts at end; otherwise it restarts at index + 1. Either way it
			// skips forward over any pinned values.
			int startIndex = Array.BinarySearch(array, index);
			if (startIndex >= 0 && startIndex < array.Length - 1)
			{
				return array[startIndex + 1];
			}
			int ret = startIndex > 0 ? end : index + 1;
			while (Array.BinarySearch(array, ret) >= 0)
			{
				ret++;
			}
			return ret;
		}

		/// <summary>
		/// Gets previous index, considering pinned info.
		/// </summary>
		/// <param name="index">Current index.</param>
		/// <param name="start">Top index.</param>
		/// <param name="array">Pinned indexes.</param>
		/// <returns>A new index(not pinned).</returns>
		internal static int PreviousNonPinnedIndex(int index, int start, int[] array)
		{
			// Reverse walk. With start 5 and pins [2,3]: index 4 gives 3, index 2 gives 4, index 3
			// gives 2, index 7 gives 6, and index 5 gives the last pin, 3, because nothing at or
			// above start is unpinned below it. With no pins it is always index - 1.
			if (array == null || array.Length == 0 || index < start)
			{
				return index - 1;
			}
			if (index == array[0])
			{
				return start - 1;
			}
			int startIndex = Array.BinarySearch(array, index);
			if (startIndex > 0 && startIndex < array.Length)
			{
				return array[startIndex - 1];
			}
			if (startIndex == 0)
			{
				return start - 1;
			}
			for (int ret = index - 1; ret >= start; ret--)
			{
				if (Array.BinarySearch(array, ret) < 0)
				{
					return ret;
				}
			}
			return array[array.Length - 1];
		}

        /// <summary>
        /// Determines whether the range has any intersections with pinned invariants.
        /// </summary>
        /// <param name="range">The cell range.</param>
        /// <returns>Whether the range has any intersections with pinned invariants.</returns>
        internal bool IntersectsPinnedArea(CellRange range)
        {
            // A null layout counts as no intersection. Rows are tested against ColumnBands and
            // columns against RowBands, matching how pinned rows and columns are stored.
            var frozenBounds = GetViewportLayout(true);
            if (frozenBounds == null)
            {
                return false;
            }
            return RangeIntersectsPinned(range.Row,    range.Row2,    frozenBounds.ColumnBands)  // Pinned rows
                || RangeIntersectsPinned(range.Column, range.Column2, frozenBounds.RowBands);// Pinned columns
        }

        /// <summary>
        /// Determines whether the range has any intersections with an array of sorted indexes.
        /// </summary>
        /// <param name="i">The start index.</param>
        /// <param name="j">The last index.</param>
        /// <param name="array">An array of sorted indexes.</param>
        /// <returns>Whether the range has any intersections with an array of sorted indexes.</returns>
        internal static bool RangeIntersectsPinned(int i, int j, int[] array)
        {
            // Tests the inclusive range i..j against a sorted array and needs i <= j. The first
            // pin at or above i is checked against j. For example, pins [4,9] with range 5..8 give
            // false, and with range 5..9 give true.
            if (array == null || array.Length == 0)
            {
                return false;
            }
            if (j < array[0]) // Head not in.
            {
                return false;
            }
            if (i > array[array.Length - 1]) // Tail not in.
            {
                return false;
            }
            int idx = Array.BinarySearch(array, i);
            if (idx < 0)
            {
                idx = ~idx;
            }
            if (idx < array.Length && array[idx] <= j)
                return true;
            if (idx > 0 && array[idx - 1] >= i && array[idx - 1] <= j)
                return true;
            return false;
        }

        /// <summary>
        /// Determines whether two points have any pinned invariants between them.
        /// </summary>
        /// <param name="x1">The row index of first point.</param>
        /// <param name="y1">The colum nindex of frist point.</param>
        /// <param name="x2">The row index of second point.</param>
        /// <param name="y2">The colum nindex of second point.</param>
        /// <returns>Whether the range has any intersections with an array of sorted indexes.</returns>
        internal bool CrossesPinnedBoundary(int x1, int y1, int x2, int y2)
        {
            // Both rows and columns are read with the first coordinate as the lower index. A move
            // counts as crossing if the span contains a pin, or if it straddles the leading frozen
            // edge, for example rows 1 to 3 with 2 frozen rows. Each axis is checked only when its
            // coordinates differ and pins exist on it.
            var frozenBounds = GetViewportLayout(true);
            if (x1 != x2 && IsPinnedRowAvailable())
            {
                if (RangeIntersectsPinned(x1, x2, frozenBounds.ColumnBands)) // Pinned rows
                {
                    return true;
                }
                var workbook = GetSheetView();
                int frozenCount = workbook.FrozenRowCount;
                if (frozenCount > 0 && x1 < frozenCount && x2 >= frozenCount)
                {
                    return true;
                }
            }
            if (y1 != y2 && IsPinnedColumnAvailable())
            {
                if (RangeIntersectsPinned(y1, y2, frozenBounds.RowBands))// Pinned columns
                {
                    return true;
                }
                var workbook = GetSheetView();
                int frozenCount = workbook.FrozenColumnCount;
                if (frozenCount > 0 && y1 < frozenCount && y2 >= frozenCount)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty array gives true. Moving forward, the result is true when end is before start
        /// or when end is pinned. Moving backward, end must be at or after start and not pinned. A
        /// null array throws, since only Length is read.
        /// </summary>
        private bool IsWithinPinnedRange(int start, int end, int[] pinned, bool addressForward)
        {
            if (pinned.Length == 0)
            {
                return true;
            }
            if (addressForward)
            {
                if (end < start)
                {
                    return true;
                }
                return ContainsPinnedIndex(end, pinned);
            }
            else
            {
                return end >= start && ContainsPinnedIndex(end, pinned) == false;
            }
        }

		/// <summary>
		/// Create COMMON info.
		/// </summary>
		/// <param name="pxView">The target sheet view.</param>
		/// <param name="info">The return value.</param>
		/// <param name="column">Current column index.</param>
		/// <param name="viewportLeft">Last x coordinate.</param>
		/// <param name="columnWidth">The column width.</param>
		/// <param name="modelColumn">Current column index of Model.</param>
		/// <param name="scaleX">Scale factor for X.</param>
		/// <param name="x">X of viewport.</param>
		/// <param name="viewportWidth">Width of viewport.</param>
		/// <param name="enableSmartScroll">Whether hidden sizeable columns are shown as zero-width columns.</param>
		/// <param name="lastColumn">The count to traversal.</param>
		/// <param name="pinnedColumns">Pinned columns array.</param>
		private void AddColumnSegment(SheetView pxView, ColumnSegmentList info, ref int column, ref int viewportLeft, ref int columnWidth,
						   int modelColumn, float scaleX, int x, int viewportWidth, bool enableSmartScroll, int lastColumn, int[] pinnedColumns)
		{
			// A hidden, non-sizeable column adds no segment. A hidden, sizeable column either
			// collapses a run into one zero-width segment in enhanced mode, or, outside enhanced
			// mode, adds a zero-width segment only when its model size is 0.
			bool isColumnVisible = pxView.GetColumnVisible(column);

			if (!isColumnVisible)
			{
				if (!pxView.GetColumnSizeable(column))
				{
					return;
				}
				if (enableSmartScroll)
				{
					// Scans forward over hidden or pinned columns up to lastColumn, then backs off
					// to the last sizeable unpinned column in that run. For example, with 4, 5 and
					// 6 hidden and sizeable and 7 visible, column becomes 6; one segment stands
					// for the run, and the caller continues at 7.
					int tempCol = column + 1;
					while ((!pxView.GetColumnVisible(tempCol) || ContainsPinnedIndex(pxView.GetModelColumnFromViewColumn(tempCol), pinnedColumns)) && tempCol < lastColumn)
					{
						tempCol++;
					}
					tempCol--;
					while (tempCol > column && (!pxView.GetColumnSizeable(tempCol) || ContainsPinnedIndex(pxView.GetModelColumnFromViewColumn(tempCol), pinnedColumns)))
					{
						tempCol--;
					}
					column = tempCol;
				}
				else if (pxView.ColumnAxisModel.GetSize(modelColumn) != 0)
				{
					return;
				}
			}

			// A visible width is scaled and rounded up by DoubleMath.CeilingRounded; for example,
			// 64 pixels at scale 1.5 gives 96.
			columnWidth = isColumnVisible ? DoubleMath.CeilingRounded(pxView.GetColumnWidth(column)*scaleX) : 0;


			if (IsLeftToRight())
			{
				info.Add(new ColumnSegment(column, x + viewportLeft, columnWidth));
			}
			else
			{
				// Right-to-left segments are mirrored from the viewport's right edge. For example,
				// x 0, width 500, running left 0 and column width 64 give start 436.
				info.Add(new ColumnSegment(column, x + viewportWidth - viewportLeft - columnWidth, columnWidth));
			}
			// The running x advances even for zero-width segments, which leaves it unchanged; the
			// caller's loop test reads it by ref.
			viewportLeft = viewportLeft + columnWidth;
		}

        internal void InvalidateDynamicArrayRange(GrapeCity.Spreadsheet.Worksheet sheet, int invalidRow, int invalidColumn)
        {
            // When HasSheetView() is true nothing is invalidated.
            if (HasSheetView())
            {
                return;
            }
            var dynamicArrayRange = sheet.GetDynamicArrayRange(invalidRow, invalidColumn, false, false);
            if (!dynamicArrayRange.IsEmpty())
            {
                // A negative Column marks a spilled range and holds the real column as its bitwise
                // complement, so -4 decodes to 3 before the cells are invalidated.
                bool isSpill = dynamicArrayRange.Column < 0;
                if (isSpill)
                    dynamicArrayRange.Column = ~dynamicArrayRange.Column;
                InvalidateCells(dynamicArrayRange.Row, dynamicArrayRange.Column, dynamicArrayRange.RowCount, dynamicArrayRange.ColumnCount);
            }
        }

        private void ExtendSelectionToActiveRange(bool isScrollVertically)
        {
            SheetView activeSheetView = GetSheetView();
            // Skips work when the active sheet view is the same object as lastSheetView, or when
            // the view is not a worksheet.
            if ((object)activeSheetView == (object)this.lastSheetView || !activeSheetView.IsWorksheet)
            {
                return;
            }
            int viewportTopRow = GetViewportTopRow(0);
            int viewportLeftColumn = GetViewportLeftColumn(0);
            int modelRow = activeSheetView.GetModelRowFromViewRow(activeSheetView.ActiveRowIndex);
            int modelColumn = activeSheetView.GetModelColumnFromViewColumn(activeSheetView.ActiveColumnIndex);
            // For an active cell inside a dynamic array, only the strip that enters viewport 0 is
            // repainted: the row at its top when scrolling vertically, or the column at its left
            // otherwise. Data models that support grouping skip this step.
            if (!(activeSheetView.DataModel is IGroupSupport)
                && modelRow >= 0 && modelColumn >= 0)
            {
                var range = ((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).GetDynamicArrayRange(modelRow, modelColumn, false, false);
                if (!range.IsEmpty())
                {
                    bool isSpill = range.Column < 0;
                    if (isSpill)
                        range.Column = ~range.Column;
                    var cellRange = new CellRange(range);
                    if (isScrollVertically)
                    {
                        int vertPos = viewportTopRow;

                        cellRange.Row = vertPos;
                        cellRange.RowCount = 1;
                    }
                    else
                    {
                        int horzPos = viewportLeftColumn;

                        cellRange.Column = horzPos;
                        cellRange.ColumnCount = 1;
                    }
                    InvalidateSelectionRange(cellRange);
                }
            }

            // For each selection whose first row or column matches the first visible index from
            // viewport 0's start, only that one-row or one-column strip of the selection is
            // invalidated.
            if (activeSheetView.SelectionModel.Count > 0)
            {
                foreach (CellRange selection in activeSheetView.SelectionModel)
                {
                    if (isScrollVertically)
                    {
                        int vertPos = viewportTopRow;

                        if (FindVisibleRow(vertPos, true) == selection.Row)
                        {
                            CellRange range = new CellRange(selection.Row, selection.Column, 1, selection.ColumnCount);
                            InvalidateSelectionRange(range);
                        }
                    }
                    else
                    {
                        int horzPos = viewportLeftColumn;

                        if (GetVisibleColumn(horzPos, false, true) == selection.Column)
                        {
                            CellRange range = new CellRange(selection.Row, selection.Column, selection.RowCount, 1);
                            InvalidateSelectionRange(range);
                        }
                    }
                }
            }
            else
            {
                CellRange range;
                // With no selection, the row-oriented operation modes repaint the whole active
                // row, using -1 for the column and column count; other modes repaint only the
                // active cell.
                if (activeSheetView.OperationModeInternal == OperationMode.RowMode || activeSheetView.OperationModeInternal == OperationMode.ExtendedSelect || activeSheetView.OperationModeInternal == OperationMode.MultiSelect || activeSheetView.OperationModeInternal == OperationMode.SingleSelect)
                {
                    range = new CellRange(activeSheetView.ActiveRowIndex, -1, 1, -1);
                }
                else
                {
                    range = new CellRange(activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex, 1, 1);
                }
                InvalidateSelectionRange(range);
            }
        }
        private void ResolveSpanBounds(SheetView view, int rowIndex, int columnIndex, int movingRowCount,
            int movingColumnCount, out int normalRowIndex, out int normalColumnIndex,
            out bool foundCell, bool searchSelectingCell, int[] pinnedRows, int[] pinnedColumns)
        {

            // A start cell inside a span widens each nonzero move to at least the span's size, so
            // a one-row move down from a three-row span moves three rows and leaves the span.
            CellRange foundRange = null;
            if (rowIndex >= 0 && columnIndex >= 0)
            {
                foundRange = view.SpanModel.Find(rowIndex, columnIndex);
            }
            if (foundRange != null)
            {
                if (movingRowCount > 0)
                {
                    movingRowCount = Math.Max(movingRowCount, foundRange.RowCount);
                }
                if (movingColumnCount > 0)
                {
                    movingColumnCount = Math.Max(movingColumnCount, foundRange.ColumnCount);
                }
            }

            int rowCount = view.RowCount;
            int columnCount = view.ColumnCount;
            int frozenRowCount = view.FrozenRowCount;
            int frozenColumnCount = view.FrozenColumnCount;

            // Targets are computed per axis in frozen, pinned, then scrolling order; y is the
            // column and x is the row.
            int y = GetIndexAfterOffset(columnIndex, movingColumnCount, view.ColumnCount - 1, view.FrozenColumnCount, pinnedColumns);
            int x = GetIndexAfterOffset(rowIndex, movingRowCount, view.RowCount - 1, view.FrozenRowCount, pinnedRows);

            bool usePinnedRows = pinnedRows != null && pinnedRows.Length > 0;
            bool usePinnedColumns = pinnedColumns != null && pinnedColumns.Length > 0;
            // Without a selectable-cell search the offset target is returned as is, and foundCell
            // is true.
            foundCell = !searchSelectingCell;
            if (searchSelectingCell)
            {
                // rowIndex now holds the previous probe. A probe that equals it means the step
                // made no progress at a clamp, which ends the loop.
                rowIndex = x;
                // Moving up: keep stepping up until a row is selectable or the top is passed, then
                // search downward. If the downward search stalls, the method returns at once with
                // foundCell still false and no column search.
                if (movingRowCount < 0)
                {
                    foundCell = CanSelectCell(view, x, y, true, false, false);
                    while (!foundCell)
                    {
                        x = usePinnedRows ? GetIndexAfterOffset(x, -1, rowCount - 1, frozenRowCount, pinnedRows) : x - 1;
                        if (x == rowIndex)
                        {
                            break;
                        }
                        rowIndex = x;
                        foundCell = CanSelectCell(view, x, y, true, false, false);
                        if (foundCell)
                        {
                            break;
                        }
                        if (0 > x)
                        {
                            break;
                        }
                    }
                    while (!foundCell && x < rowCount - 1)
                    {
                        x = usePinnedRows ? GetIndexAfterOffset(x, 1, rowCount - 1, frozenRowCount, pinnedRows) : x + 1;
                        if (x == rowIndex)
                        {
                            normalRowIndex = x;
                            normalColumnIndex = y;
                            return;
                        }
                        rowIndex = x;
                        foundCell = CanSelectCell(view, x, y, true, false, false);
                    }
                }
                else if (0 < movingRowCount)
                {
                    // Moving down mirrors the upward case: step down first, then back up toward 0.
                    foundCell = CanSelectCell(view, x, y, true, false, false);
                    while (!foundCell)
                    {
                        x = usePinnedRows ? GetIndexAfterOffset(x, 1, rowCount - 1, frozenRowCount, pinnedRows) : x + 1;
                        if (x == rowIndex)
                        {
                            break;
                        }
                        rowIndex = x;
                        foundCell = CanSelectCell(view, x, y, true, false, false);
                        if (foundCell)
                        {
                            break;
                        }
                        if (x > rowCount - 1)
                        {
                            break;
                        }
                    }
                    while (!foundCell && 0 < x)
                    {
                        x = usePinnedRows ? GetIndexAfterOffset(x, -1, rowCount - 1, frozenRowCount, pinnedRows) : x - 1;
                        if (x == rowIndex)
                        {
                            normalRowIndex = x;
                            normalColumnIndex = y;
                            return;
                        }
                        rowIndex = x;
                        foundCell = CanSelectCell(view, x, y, true, false, false);
                    }
                }

                // Search column
                columnIndex = y;
                if (movingColumnCount < 0)
                {
                    foundCell = CanSelectCell(view, x, y, false, true, false);
                    while (!foundCell)
                    {
                        y = usePinnedColumns ? GetIndexAfterOffset(y, -1, columnCount - 1, frozenColumnCount, pinnedColumns) : y - 1;
                        if (y == columnIndex)
                        {
                            break;
                        }
                        columnIndex = y;
                        foundCell = CanSelectCell(view, x, y, false, true, false);

                        if (foundCell)
                        {
                            break;
                        }
                        if (0 > y)
                        {
                            break;
                        }
                    }
                    // After the leftward search fails the scan turns right. A stall here only
                    // breaks, so the out values are still set at the end.
                    while (!foundCell && y < columnCount - 1)
                    {
                        y = usePinnedColumns ? GetIndexAfterOffset(y, 1, columnCount - 1, frozenColumnCount, pinnedColumns) : y + 1;
                        if (y == columnIndex)
                        {
                            break;
                        }
                        columnIndex = y;
                        foundCell = CanSelectCell(view, x, y, false, true, false);
                    }
                }
                else if (0 < movingColumnCount)
                {
                    foundCell = CanSelectCell(view, x, y, false, true, false);
                    while (!foundCell)
                    {
                        y = usePinnedColumns ? GetIndexAfterOffset(y, 1, columnCount - 1, frozenColumnCount, pinnedColumns) : y + 1;
                        if (y == columnIndex)
                        {
                            break;
                        }
                        columnIndex = y;
                        foundCell = CanSelectCell(view, x, y, false, true, false);

                        if (foundCell)
                        {
                            break;
                        }
                        if (y > columnCount - 1)
                        {
                            break;
                        }
                    }
                    while (!foundCell && 0 < y)
                    {
                        y = usePinnedColumns ? GetIndexAfterOffset(y, -1, columnCount - 1, frozenColumnCount, pinnedColumns) : y - 1;
                        if (y == columnIndex)
                        {
                            break;
                        }
                        columnIndex = y;
                        foundCell = CanSelectCell(view, x, y, false, true, false);
                    }
                }
            }
            normalRowIndex = x;
            normalColumnIndex = y;
        }

        /// <summary>
        /// Gets a pinned index by count.
        /// </summary>
        /// <param name="index">Original index.</param>
        /// <param name="count">Count, could be negative integer.</param>
        /// <param name="lastIndex">Last index of target array.</param>
        /// <param name="frozenCount">Frozen count in target axis.</param>
        /// <param name="pinnedIndexes">Sorted indexes array to be traversal.</param>
        /// <returns>The result,</returns>
        private int GetIndexAfterOffset(int index, int count, int lastIndex, int frozenCount, int[] pinnedIndexes)
        {
            // Without pins the result is clamped to 0..lastIndex. For example, index 3 with count
            // -5 gives 0.
            if (pinnedIndexes == null || pinnedIndexes.Length == 0)
            {
                return count <= 0 ? Math.Max(index + count, 0) : Math.Min(index + count, lastIndex);
            }

            if (count > 0)
            {
                // Moving forward out of the frozen block costs the steps needed to reach its edge
                // and lands on the first pin. For example, with frozen 2 and pins [5,6], index 0
                // with count 3 gives 6.
                if (index < frozenCount)
                {
                    if (index + count < frozenCount)
                    {
                        return index + count;
                    }
                    else
                    {
                        count -= frozenCount - index;
                        index = pinnedIndexes[0];
                        if (count == 0)
                            return index;
                    }
                }

                int pinnedIdx = Array.BinarySearch(pinnedIndexes, index);

                // From a pin, a count that stays inside the pinned list returns that pin.
                // Otherwise the move restarts at the first unpinned index from frozenCount, and
                // landing there costs one step. For example, index 6 with count 2 gives 3.
                if (pinnedIdx >= 0)
                {
                    if (pinnedIdx + count >= pinnedIndexes.Length)
                    {
                        index = NextUnpinnedIndex(frozenCount, lastIndex, pinnedIndexes);
                        count -= pinnedIndexes.Length - pinnedIdx;
                    }
                    else
                    {
                        return pinnedIndexes[pinnedIdx + count];
                    }
                }

                // Steps are taken one at a time while at or below the last pin, jumping over
                // pinned runs. Past the last pin the rest of the count is added directly and
                // capped at the last unpinned index.
                lastIndex = PreviousUnpinnedIndex(lastIndex, pinnedIndexes);
                while (count > 0 && index <= pinnedIndexes[pinnedIndexes.Length - 1])
                {
                    if (Array.BinarySearch(pinnedIndexes, ++index) >= 0)
                    {
                        int newIdx = NextUnpinnedIndex(index, lastIndex, pinnedIndexes);
                        if (newIdx < 0)
                        {
                            break;
                        }
                        index = newIdx;
                    }
                    count--;
                }

                index = Math.Min(index + count, lastIndex);
                return index;
            }
            else if (count < 0)
            {
                while (true)
                {
                    // Moving back inside the frozen block simply clamps at 0.
                    if (index < frozenCount)
                    {
                        return Math.Max(index + count, 0);
                    }

                    int pinnedIdx = Array.BinarySearch(pinnedIndexes, index);

                    if (pinnedIdx >= 0)
                    {
                        // From a pin, a count that stays inside the pinned list returns the
                        // earlier pin. Otherwise it moves to the last frozen index, or to the
                        // first pin when there is no frozen block, after spending the steps used.
                        if (pinnedIdx + count >= 0)
                        {
                            return pinnedIndexes[pinnedIdx + count];
                        }
                        count += pinnedIdx + 1;
                        index = frozenCount > 0 ? frozenCount - 1 : pinnedIndexes[0];
                    }
                    else
                    {
                        // Below the last pin, each step back over unpinned indexes at or above
                        // frozenCount uses one count. Steps left over jump to the last pin for one
                        // more count, and the loop repeats.
                        if (index < pinnedIndexes[pinnedIndexes.Length - 1])
                        {
                            for (int newIdx = PreviousUnpinnedIndex(index - 1, pinnedIndexes);
                                 newIdx >= frozenCount && count != 0;
                                 newIdx = PreviousUnpinnedIndex(index - 1, pinnedIndexes), count++)
                            {
                                index = newIdx;
                            }
                            if (count != 0)
                            {
                                index = pinnedIndexes[pinnedIndexes.Length - 1];
                                count++;
                                continue;
                            }
                        }
                        else
                        {
                            // Above the pins, a target below the last pin + 1 walks down to that
                            // point and then jumps to the unpinned index just below it. For
                            // example, with frozen 2 and pins [5,6], index 9 with count -4 goes 8,
                            // 7, 4, 3 and returns 3.
                            int lastFozrenIndex = pinnedIndexes[pinnedIndexes.Length - 1] + 1;
                            if (lastFozrenIndex > index + count)
                            {
                                count += index - lastFozrenIndex;
                                index = PreviousUnpinnedIndex(lastFozrenIndex - 1, pinnedIndexes);
                                count++;
                                if (frozenCount > 0 && index < pinnedIndexes[0] && index < frozenCount)
                                {
                                    index = pinnedIndexes[pinnedIndexes.Length - 1];
                                }
                                continue;
                            }
                        }
                        if (index + count >= frozenCount)
                        {
                            break;
                        }
                        count += index - frozenCount + 1;
                        index = pinnedIndexes[pinnedIndexes.Length - 1];
                    }
                }
                // A result that lands on a pin steps back to the nearest unpinned index at or
                // above frozenCount, or to the last pin if there is none.
                index = Math.Max(0, index + count);
                if (Array.BinarySearch(pinnedIndexes, index) >= 0)
                {
                    index--;
                    for (; index >= frozenCount; index--)
                    {
                        if (Array.BinarySearch(pinnedIndexes, index) < 0)
                        {
                            return index;
                        }
                    }
                    return pinnedIndexes[pinnedIndexes.Length - 1];
                }
                return index;
            }
            return index;
        }

		/// <summary>
		/// Check whether a pinned index has a sequence end. For example:
		/// assume that [0,1,2,3,8,9,10] is an index array of pinned rows, then
		/// the index 3 is a end of sequence. 
		/// </summary>
		/// <param name="start">Current index to check.</param>
		/// <param name="end">Last index to traversal.</param>
		/// <param name="pinnedIndexes">Sorted indexes to be traversal.</param>
		/// <returns>Whether a pinned index is the end of a sequence.</returns>
		internal static bool IsPinnedPair(int start, int end, int[] pinnedIndexes)
		{
			// With sorted, distinct pins, start and end are in one unbroken run exactly when end
			// sits end - start entries after start. For example, in [0,1,2,3,8,9,10] the pair 0
			// and 3 gives true, and 3 and 8 gives false because position 8 is past the array.
			if (pinnedIndexes == null || pinnedIndexes.Length == 0)
			{
				return false;
			}

			int startIndex = Array.BinarySearch(pinnedIndexes, start);
			if (startIndex < 0)
				return false;
			int length = end - start;
			int endIndex = startIndex + length;
			if (endIndex >= pinnedIndexes.Length)
				return false;
			return pinnedIndexes[endIndex] == end;
		}

		/// <summary>
		/// Checks whether the specified column/row is a pinned column/row.
		/// </summary>
		/// <param name="index">The checked column/row index.</param>
		/// <param name="pinnedIndexes">The sorted indexes array.</param>
		/// <returns>Whether the specified column/row is a pinned column/row.</returns>
		internal static bool ContainsPinnedIndex(int index, int[] pinnedIndexes)
		{
			// Negative indexes and empty arrays are never pinned. A single entry is compared
			// directly; otherwise a binary search is used, so the array must be sorted ascending.
			if (index < 0 || pinnedIndexes == null || pinnedIndexes.Length == 0)
			{
				return false;
			}
			if (pinnedIndexes.Length == 1)
			{
				return pinnedIndexes[0] == index;
			}
			int idx = Array.BinarySearch(pinnedIndexes, index);
			return idx >= 0;
		}

		/// <summary>
		/// Gets the visible extent of a row viewport.
		/// </summary>
		/// <param name="y">The row viewport index.</param>
		/// <returns>The extent of the viewport.</returns>
		internal int GetRowViewportExtent(int y)
		{
			// Starts from the viewport's laid-out height. If the row at the bottom index is inside
			// the sheet and already has a segment, the viewport is filled. Otherwise the extent
			// ends at the previous row's segment end, measured from the viewport's top and capped
			// at the height; for example, top 100 and a last segment at 250 with height 40 give
			// 190.
			int viewportTop = GetViewportLayout(true).GetRowSize(y);
			var viewport = GetRowPane(y, true);
			int lastRowView = GetViewportBottomRow(y);
			if (lastRowView < GetSheetView().RowCount)
			{
				var rowInfo = viewport.GetSegment(lastRowView);
				if (rowInfo != null)
				{
					return viewportTop;
				}
			}

            var pos = viewport.GetSegment(lastRowView - 1);
			if (pos != null)
			{
				return Math.Min(pos.Start + pos.Count - GetViewportY(y), viewportTop);
			}
			return viewportTop;
		}

		/// <summary>
		/// Gets the visible extent of a column viewport.
		/// </summary>
		/// <param name="x">The column viewport index.</param>
		/// <returns>The extent of the viewport.</returns>
		internal int GetColumnViewportExtent(int x)
		{
			// Column version of GetRowViewportExtent. In right-to-left layout the first view
			// column is the rightmost, so the extent runs from the right edge of the left-column
			// segment to the start of the last segment, and is capped at the width.
			int viewportLeft = GetViewportLayout(true).GetColumnSize(x);
			var viewport = GetColumnPane(x, true);
			int rightColumnView = GetViewportRightColumn(x);
            if (rightColumnView < GetSheetView().ColumnCount)
			{
				var columnInfo = viewport.GetSegment(rightColumnView);
				if (columnInfo != null)
				{
					return viewportLeft;
				}
			}

            var pos = viewport.GetSegment(rightColumnView - 1);
            if (pos != null)
			{
				if (IsRightToLeftLayout())
				{
					int leftColumnView = GetViewportLeftColumn(x);
                    var leftPos = viewport.GetSegment(leftColumnView);
					return Math.Min(leftPos.Start + leftPos.Width - pos.Start, viewportLeft);
				}
				return Math.Min(pos.Start + pos.Width - GetViewportX(x), viewportLeft);
			}
			return viewportLeft;
		}

		/// <summary>
		/// Check whether a coordinates is in a scope which Spanning calculation is required.
		/// </summary>
		/// <param name="x">Current row index.</param>
		/// <param name="y">Current column index.</param>
		/// <param name="refreshList">The refreshCell list to refresh.</param>
		/// <param name="span">Found wrapping cells' span model, pinning supported.</param>
		internal bool TryGetCellReference(int x, int y, CellLayout refreshList, out ReferenceRange span)
		{
			// The span starts empty. Without a refresh list, the cached span list for the cell's
			// frozen row and column region is used, and a missing or empty list returns false.
			span = ReferenceRange.Empty;
			SheetView view = GetSheetView();
			int columnRegion = GetFrozenColumnRegion(view, y);
			int rowRegion = GetFrozenRowRegion(view, x);
			if (refreshList == null)
			{
                refreshList = GetSpanCache(rowRegion, columnRegion, false);
			}
            if (refreshList == null || refreshList.Count == 0)
			{
				return false;
			}
			CellSpanInfo found = refreshList.GetSpanRange(x, y);
			if (found != null)
			{
                // ReferenceRange takes the column before the row and inclusive ends. For example,
                // a span at row 2, column 3 with 2 rows and 4 columns gives (3, 2, 6, 3).
                span = new ReferenceRange(found.Column, found.Row, found.Column + found.ColumnCount - 1, found.Row + found.RowCount - 1);
				return true;
			}
			return false;
		}

        /// <summary>
        /// Transforms the view a rectangle lays on.
        /// </summary>
        /// <param name="row">The row index of the left-top point of rectangle.</param>
        /// <param name="column">The column index of the left-top point of rectangle.</param>
        /// <param name="rect">The rectangle.</param>
        /// <returns>New rectangle.</returns>
        internal GrapeCity.Drawing.Rectangle ToViewportRectangle(int row, int column, GrapeCity.Drawing.Rectangle rect)
        {
            double x, y;
            // Virtual offsets are made relative to the viewport's own top, so the result is in
            // viewport coordinates.
            GetViewportVirtualOffsets(row, column, out x, out y);
            y -= GetViewportY(row);
            // In right-to-left layout x is mirrored inside the viewport width and shifted by the
            // viewport's x. Otherwise the rectangle is shifted by both relative offsets; for
            // example, x 300 with viewport x 100 moves it 200 pixels left.
            if (IsRightToLeftLayout())
            {
                rect.Y -= y;
                double w = GetViewportWidth(column, true);
                rect.X = w - (rect.Right - x) + GetViewportX(column);
            }
            else
            {
                x -= GetViewportX(column);
                rect.Offset(-x, -y);
            }
            return rect;
        }
		#endregion
	}
}
