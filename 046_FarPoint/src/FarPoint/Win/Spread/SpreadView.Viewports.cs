using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		#region Public Methods

		/// <summary>
		/// Gets the viewport information of a sheet.
		/// </summary>
		/// <param name="sheetView">The sheet view.</param>
		/// <returns>The viewport object. If null is passed in, this method returns an empty viewport.</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadViewportInfo GetViewportInfo(SheetView sheetView)
		{
            // A null sheet view yields a fresh, unregistered viewport. Changes made to it are not
            // stored anywhere.
            if (sheetView == null)
            {
                return new SpreadViewportInfo();
            }

			// Each sheet view keys one viewport in sharedState. A missing entry is created on
			// first request, so callers that pass a sheet view never get null back.
			SpreadViewportInfo viewport = (SpreadViewportInfo)sharedState[sheetView];
            if (viewport == null)
            {
                viewport = new SpreadViewportInfo(sheetView);
                this.sharedState.Add(sheetView, viewport);

                // Only the first lookup for a sheet, and only when that sheet's worksheet is the
                // workbook's active sheet, copies its frozen counts and active cell into this
                // view's cached fields. Later calls return the stored viewport and leave those
                // caches alone.
                if (Sheets != null && sheetView.Worksheet == ((GrapeCity.Spreadsheet.Workbook)sheetView.Worksheet.Workbook).ActiveSheet)
                {
                    frozenRowCount = sheetView.FrozenRowCount;
                    frozenColumnCount = sheetView.FrozenColumnCount;
                    frozenTrailingRowCount = sheetView.FrozenTrailingRowCount;
                    frozenTrailingColumnCount = sheetView.FrozenTrailingColumnCount;
                    cachedActiveRow = sheetView.ActiveRowIndex;
                    cachedActiveColumn = sheetView.ActiveColumnIndex;
                }
            }
            return viewport;
		}

        internal void SetViewportInfo(SheetView sheetView, SpreadViewportInfo viewportInfo, bool updateActiveViewport)
        {
            // Any existing entry is removed before Add, because adding a key that is already
            // present would throw.
            if (this.sharedState[sheetView] != null)
            {
                this.sharedState.Remove(sheetView);
            }
            if (viewportInfo != null)
            {
                this.sharedState.Add(sheetView, viewportInfo);
            }
            else
            {
                // A null viewport drops the sheet's entry, so the next GetViewportInfo builds a
                // new default one.
                this.sharedState.Remove(sheetView);
            }

            // Layout is reset only for the sheet currently shown. activeSheetIndex is forced to 0
            // for the duration of ResetLayout and restored right after, so the change does not
            // persist.
            if (updateActiveViewport && sheetView == GetSheetView())
            {
                int previousState = activeSheetIndex;
                activeSheetIndex = 0;
                ResetLayout();
                activeSheetIndex = previousState;
            }
        }

		/// <summary>
		/// Gets the virtual x and y coordinates for the rows and columns.
		/// </summary>
		/// <param name="row">The row, starting at 0. To specify a frozen row, specify -1.</param>
		/// <param name="column">The column, starting at 0. To specify a frozen column, specify -1.</param>
		/// <param name="virtualX">The x-coordinate in pixels.</param>
		/// <param name="virtualY">The y-coordinate in pixels.</param>
        internal void GetViewportVirtualOffsets(int row, int column, out double virtualX, out double virtualY)
		{
            SheetView sheetView = GetSheetView();
            SpreadViewportInfo viewport = GetViewportInfo(sheetView);

			// Row ( virtualY )
			if (row < 0)
			{
				virtualY = viewport.FrozenVirtualY;
			}
			else 
			{
				// A row past the cached array grows it to row + 1 entries. The new slot is marked
				// -1 so the lookup below is treated as not yet computed. Example: with Length 10
				// and row 14, the array becomes 15 long and VirtualY[14] becomes -1.
				if (row >= viewport.VirtualY.Length)
				{
					int newSize = row + 1;
					Array.Resize(ref viewport.VirtualY, newSize);
					viewport.VirtualY[row] = -1; 
				}

				virtualY = viewport.VirtualY[row];
			}  

			// -1 means "not computed". The whole virtual Y table is rebuilt once and then read
			// again for the requested row or for the frozen region.
			if (virtualY == -1)
			{
                viewport.UpdatedViewportVirtualY(sheetView);
				virtualY = (row < 0) ? viewport.FrozenVirtualY : viewport.VirtualY[row];
			}

			// Column ( virtualX )
			if (column < 0)
			{
				virtualX = viewport.FrozenVirtualX;
			}
			else 
			{
				// This follows the same rule as rows: grow the array to column + 1 entries and
				// mark the new slot -1 so the recompute below fills it.
				if (column >= viewport.VirtualX.Length)
				{
					int newSize = column + 1;
					Array.Resize(ref viewport.VirtualX, newSize);
					viewport.VirtualX[column] = -1; 
				}

				virtualX = viewport.VirtualX[column];
			}  

			if (virtualX == -1)
			{
				viewport.UpdatedViewportVirtualX(sheetView);
				virtualX = (column < 0) ? viewport.FrozenVirtualX : viewport.VirtualX[column];
			}
			// Any negative result left after recomputing is clamped to 0, so callers never receive
			// a negative virtual coordinate.
			if (virtualX < 0) virtualX = 0;
			if (virtualY < 0) virtualY = 0;
		}

		#region RowViewport

		/// <summary>
		/// Gets the number of row viewports in the sheet.
		/// </summary>
		/// <returns>The number of row viewports in the sheet.</returns>
		/// <remarks>
		/// All sheets have at least one row viewport and one column viewport which are continuous 
		/// with the frozen viewport. 
		/// <para>If there are additional viewports to the right or bottom of the sheet, these 
		/// viewports are considered separate from the original row and column viewport. </para>
		/// </remarks>
		public int GetRowViewportCount()
		{
			// The active sheet's count comes back 0 when there is no current viewport.
			return GetActiveSheetRowPaneCount();
		}

		/// <summary>
		/// Gets the number of row viewports in the sheet.
		/// </summary>
		/// <param name="sheetIndex">The index (0-based) of the sheet to check.</param>
		/// <returns>The number of row viewports in the sheet.</returns>
		/// <remarks>
		/// All sheets have at least one row viewport and one column viewport which are continuous 
		/// with the frozen viewport. 
		/// <para>If there are additional viewports to the right or bottom of the sheet, these 
		/// viewports are considered separate from the original row and column viewport. </para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		public int GetRowViewportCount(int sheetIndex)
		{
			// Valid sheet indexes run from 0 to Sheets.Count - 1. The message appends that upper
			// bound; for example, with 3 sheets it ends in "2".
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((Sheets.Count - 1)).ToString());
			}
			return GetRowPaneCountForSheet(sheetViews[sheetIndex]);
		}

		/// <summary>
		/// Gets the number of row viewports in the active sheet.
		/// </summary>
		private int GetActiveSheetRowPaneCount()
		{
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (viewport != null)
			{
				return viewport.RowPaneCount;
			}
			return 0;
		}

		/// <summary>
		/// Gets the number of row viewports in a sheet.
		/// </summary>
		private int GetRowPaneCountForSheet(SheetView sheetView)
		{
			SpreadViewportInfo viewport = GetViewportInfo(sheetView);
			if (viewport != null)
			{
				return viewport.RowPaneCount;
			}
			return 0;
		}

		#endregion

		#region ColumnViewport

		/// <summary>
		/// Gets the number of column viewports in the sheet.
		/// </summary>
		/// <returns>The number of column viewports in the sheet.</returns>
		/// <remarks>
		/// All sheets have at least one row viewport and one column viewport which are continuous with 
		/// the frozen viewport. 
		/// <para>If there exists other viewports to the right or bottom of the sheet, these viewports 
		/// are considered separately from the original row and column viewport. </para>
		/// </remarks>
		public int GetColumnViewportCount()
		{
			return GetActiveSheetColumnPaneCount();
		}

		/// <summary>
		/// Gets the number of column viewports in the sheet.
		/// </summary>
		/// <param name="sheetIndex">The index (0-based) of the sheet to check.</param>
		/// <returns>The number of column viewports in the sheet.</returns>
		/// <remarks>
		/// All sheets have at least one row viewport and one column viewport which are continuous 
		/// with the frozen viewport. 
		/// <para>If there are additional viewports to the right or bottom of the sheet, these viewports are considered separate from the original row and 
		/// column viewport. </para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		public int GetColumnViewportCount(int sheetIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((Sheets.Count - 1)).ToString());
			}
			return GetColumnPaneCountForSheet(sheetViews[sheetIndex]);
		}

		/// <summary>
		/// Gets the number of column viewports in the active sheet.
		/// </summary>
		private int GetActiveSheetColumnPaneCount()
		{
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (viewport != null)
			{
				// This reads GetCurrentViewportInfo a second time instead of using the local, so
				// it relies on both calls returning the same object.
				return GetCurrentViewportInfo().ColumnPaneCount;
			}
			return 0;
		}

		/// <summary>
		/// Gets the number of column viewports in a sheet.
		/// </summary>
		private int GetColumnPaneCountForSheet(SheetView sheetView)
		{
			SpreadViewportInfo viewport = GetViewportInfo(sheetView);
			if (viewport != null)
			{
				return viewport.ColumnPaneCount;
			}
			return 0;
		}

		#endregion

		#region ActiveRowViewport

		private int GetClampedActiveRowPane()
		{
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (viewport != null)
			{
				// The active pane is clamped into 0..RowPaneCount-1. A frozen pane (-1) or a
				// trailing pane (RowPaneCount) therefore maps to the nearest scrollable pane.
				// Example: ActiveRowPane = -1 returns 0, and ActiveRowPane = 3 with 3 panes
				// returns 2. The method returns -1 only when there is no viewport.
				return Math.Max(0, Math.Min(viewport.ActiveRowPane, viewport.RowPaneCount-1));
			}
			return -1;
		}

		private int GetClampedActiveColumnPane()
		{
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (viewport != null)
			{
				// This is the column form of the same clamp. Example: ActiveColumnPane = 2 with 2
				// panes returns 1.
				return Math.Max(0, Math.Min(viewport.ActiveColumnPane, viewport.ColumnPaneCount-1));
			}
			return -1;
		}

		/// <summary>
		/// Gets the active row viewport in a sheet.
		/// </summary>
		/// <returns>
		/// The index of the active row viewport or, if the sheet does not exist, -1. 
		/// The index value ranges from 0 up to the number of viewports minus 1 in the sheet. 
		/// </returns>
		/// <remarks>
		///	<para>The <see cref="GetActiveRowViewportIndex()" /> method gets the active row viewport for the 
		///	active sheet. If there are multiple sheets then the <i>sheetIndex</i> argument must be passed to the method.</para>
		/// </remarks>
		public int GetActiveRowViewportIndex()
		{
			return GetActiveRowPaneIndex();
		}

		internal int GetActiveRowPaneIndex()
		{
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (viewport != null)
			{
				// Unlike the clamped helper, this returns the raw value, which can be -1 for the
				// frozen pane or RowPaneCount for the trailing frozen pane.
				return viewport.ActiveRowPane;
			}
			return -1;
		}

		private int GetActiveRowPaneIndexForSheet(SheetView sheetView)
		{
			SpreadViewportInfo viewport = GetViewportInfo(sheetView);
			if (viewport != null)
			{
				return viewport.ActiveRowPane;
			}
			return -1;
		}

		/// <summary>
		/// Gets the active row viewport in a sheet.
		/// </summary>
		/// <param name="sheetIndex">The index (0-based) of the sheet to check.</param>
		/// <returns>
		/// The index of the active row viewport or, if the sheet does not exist, -1. 
		/// The index value ranges from 0 up to the number of viewports minus 1 in the sheet. 
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		public int GetActiveRowViewportIndex(int sheetIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((Sheets.Count - 1)).ToString());
			}
			return GetActiveRowPaneIndexForSheet(sheetViews[sheetIndex]);
		}

		#endregion

		#region ActiveColumnViewport

		/// <summary>
		/// Gets the active column viewport in a sheet specified with its index.
		/// </summary>
		/// <returns>
		/// The index of the active column viewport or, if the sheet does not exist, -1. 
		/// The index value ranges from 0 up to the number of viewports minus 1 in the sheet.
		/// </returns>
		/// <remarks>
		///	<para>The <see cref="GetActiveColumnViewportIndex()" /> method gets the active column viewport for the 
		///	active sheet. If there are multiple sheets then the <i>sheetIndex</i> argument must be passed to the method.</para>
		/// </remarks>
		public int GetActiveColumnViewportIndex()
		{
			return GetActiveColumnPaneIndex();
		}

		internal int GetActiveColumnPaneIndex()
		{
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (viewport != null)
			{
				return viewport.ActiveColumnPane;
			}
			return -1;
		}

		private int GetActiveColumnPaneIndexForSheet(SheetView sheetView)
		{
			SpreadViewportInfo viewport = GetViewportInfo(sheetView);
			if (viewport != null)
			{
				return viewport.ActiveColumnPane;
			}
			return -1;
		}

		/// <summary>
		/// Gets the active column viewport in a sheet.
		/// </summary>
		/// <param name="sheetIndex">The index (0-based) of the sheet to check.</param>
		/// <returns>
		/// The index of the active column viewport or, if the sheet does not exist, -1. 
		/// The index value ranges from 0 up to the number of viewports minus 1 in the sheet.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		public int GetActiveColumnViewportIndex(int sheetIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((Sheets.Count - 1)).ToString());
			}
			return GetActiveColumnPaneIndexForSheet(sheetViews[sheetIndex]);
		}

		#endregion

		/// <summary>
		/// Sets the active viewport.
		/// </summary>
		/// <param name="rowViewportIndex">The index (0-based) of the row viewport to make the active viewport. This viewport is in the active sheet.</param>
		/// <param name="columnViewportIndex">The index (0-based) of the column viewport to make the active viewport. This viewport is in the active sheet.</param>
		/// <remarks>
		/// Use the GetActiveRowViewportIndex and GetActiveColumnViewportIndex methods to return the indices of the active row and 
		/// column viewports. Use the SetActiveViewport method to change these indices. The active row and column viewports 
		/// specify where the active cell is located.
		/// <para>Row and column indexes are values from 0 up to the number of viewports minus 1 in a sheet.</para>
		/// </remarks>
		public void SetActiveViewport(int rowViewportIndex, int columnViewportIndex)
		{
			// doEndEdit is true here, so a call that names the pane that is already active does
			// nothing.
			SetActiveViewportInternal(rowViewportIndex, columnViewportIndex, true);
		}

		/// <summary>
		/// Sets the active viewport.
		/// </summary>
		/// <param name="sheetIndex">The index (0-based) of the sheet that contains the viewport.</param>
		/// <param name="rowViewportIndex">The index (0-based) of the row viewport to make active. This viewport is in the specified sheet.</param>
		/// <param name="columnViewportIndex">The index (0-based) of the column viewport to make active. This viewport is in the specified sheet.</param>
		/// <remarks>
		/// The <see cref="GetActiveRowViewportIndex()" /> and <see cref="GetActiveColumnViewportIndex()" /> methods return the indices of the active Row and 
		/// Column viewports. To change these indices, use the SetActiveViewport method. The active row and column viewports 
		/// specify where the active cell is located.
		/// <para>Row and column indexes are values from 0 up to the number of viewports minus 1 in a sheet.</para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		public void SetActiveViewport(int sheetIndex, int rowViewportIndex, int columnViewportIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((Sheets.Count - 1)).ToString());
			}
			SetActiveViewportForSheet(sheetViews[sheetIndex], rowViewportIndex, columnViewportIndex);
		}

		private void SetActiveViewportInternal(int rowViewportIndex, int columnViewportIndex, bool doEndEdit = true)
		{
			SpreadViewportInfo details = GetCurrentViewportInfo();
			// With doEndEdit false, the pane is reapplied even when the indexes are unchanged.
			// That forces the frozen and trailing corrections and the refresh below to run.
			if (!doEndEdit || details.ActiveRowPane != rowViewportIndex || details.ActiveColumnPane != columnViewportIndex)
			{
				SheetView activeSheet = GetSheetView();
				int[] rowFrozenIndexes = activeSheet.GetPinnedIndexesAfterFrozen(true);
				int[] columnFrozenIndexes = activeSheet.GetPinnedIndexesAfterFrozen(false);
				// A row pinned after the frozen area counts as "dirty" and is treated like a
				// frozen row, whatever its index.
				bool dirtyrow = ContainsPinnedIndex(activeRowCache, rowFrozenIndexes);
				bool dirtycolumn = ContainsPinnedIndex(activeColumnCache, columnFrozenIndexes);
				// The requested pane is overridden by where the cached active row actually lies.
				// In the leading frozen rows it becomes -1. In the trailing frozen rows it becomes
				// RowPaneCount. A request for -1 or RowPaneCount that is made while the row lies
				// in the scrollable area is pulled back to the first or last scrollable pane.
				// Example: with 2 frozen rows, RowCount 100, 3 trailing rows and activeRowCache
				// 98, the pane becomes RowPaneCount.
				if (0 <= activeRowCache && (activeRowCache < frozenRowCount || dirtyrow))
				{
					rowViewportIndex = -1;
				}
				else if ((GetSheetView().RowCount - frozenTrailingRowCount) <= activeRowCache && !dirtyrow)
				{
					rowViewportIndex = details.RowPaneCount;
				}
				else if (frozenRowCount <= activeRowCache && rowViewportIndex == -1 && !dirtyrow)
				{
					rowViewportIndex = 0;
				}
				else if (activeRowCache < (GetSheetView().RowCount - frozenTrailingRowCount) && rowViewportIndex == details.RowPaneCount && !dirtyrow)
				{
					rowViewportIndex = details.RowPaneCount - 1;
				}

				// This applies the same row rules to columns, using activeColumnCache and the
				// frozen and trailing column counts.
				if (0 <= activeColumnCache && (activeColumnCache < frozenColumnCount || dirtycolumn))
				{
					columnViewportIndex = -1;
				}
				else if ((GetSheetView().ColumnCount - frozenTrailingColumnCount) <= activeColumnCache && !dirtycolumn)
				{
					columnViewportIndex = details.ColumnPaneCount;
				}
				else if (frozenColumnCount <= activeColumnCache && columnViewportIndex == -1 && !dirtycolumn)
				{
					columnViewportIndex = 0;
				}
				else if (activeColumnCache < (GetSheetView().ColumnCount - frozenTrailingColumnCount) && columnViewportIndex == details.ColumnPaneCount && !dirtycolumn)
				{
					columnViewportIndex = details.ColumnPaneCount - 1;
				}
			    // With permanent edit mode and a real pane change, the filter bar and cell editors
			    // are stopped before the pane indexes change. The cell editor is restarted
			    // afterwards so that it reopens in the new pane. Reversing that order would leave
			    // the editor attached to the old pane.
			    if (this.EditModePermanentInternal && (rowViewportIndex != details.ActiveRowPane || columnViewportIndex != details.ActiveColumnPane))
			    {
			        if (this.FilterBarEditingControl != null)
			        {
			            StopFilterBarEditing();
			        }
                    bool isEditing = this.EditMode;
                    if (isEditing)
                    {
                        StopCellEditing();
                    }
                    details.ActiveRowPane = rowViewportIndex;
			        details.ActiveColumnPane = columnViewportIndex;
			        if (isEditing)
			        {
			            StartCellEditing(null, CanEditFormulaAtActiveCell());
			        }
			    }
			    else
			    {
			        details.ActiveRowPane = rowViewportIndex;
			        details.ActiveColumnPane = columnViewportIndex;
			    }
                // The selection is repainted and any edit is ended on every pane switch, whether
                // or not permanent edit mode is on.
                RefreshSelection(false);
			    EndCellEdit();
			    SheetView sheetView  = GetSheetView();
			    if (sheetView.dataValidationNote != null)
			    {
			        sheetView.dataValidationNote.CellActiveChanged(sheetView);
			    }
			}
		}

		private void SetActiveViewportForSheet(SheetView sheetView, int rowViewportIndex, int columnViewportIndex)
        {
			SpreadViewportInfo details = GetViewportInfo(sheetView);
			if (details.ActiveRowPane != rowViewportIndex || details.ActiveColumnPane != columnViewportIndex)
			{
				int[] rowFrozenIndexes = sheetView.GetPinnedIndexesAfterFrozen(true);
				int[] columnFrozenIndexes = sheetView.GetPinnedIndexesAfterFrozen(false);
				bool dirtyrow = ContainsPinnedIndex(activeRowCache, rowFrozenIndexes);
				bool dirtycolumn = ContainsPinnedIndex(activeColumnCache, columnFrozenIndexes);
				// This differs from the active-sheet path in two ways. It uses cachedActiveRow and
				// cachedActiveColumn, which GetViewportInfo captures only for the active sheet. It
				// also has no 0 <= guard, so a negative cached row is always sent to the frozen
				// pane (-1). The dirty check still reads activeRowCache and activeColumnCache.
				if (cachedActiveRow < frozenRowCount || dirtyrow)
				{
					rowViewportIndex = -1;
				}
				else if ((sheetView.RowCount - frozenTrailingRowCount) <= cachedActiveRow && !dirtyrow)
				{
					rowViewportIndex = details.RowPaneCount;
				}
				else if (frozenRowCount <= cachedActiveRow && rowViewportIndex == -1 && !dirtyrow)
				{
					rowViewportIndex = 0;
				}
				else if (cachedActiveRow < (sheetView.RowCount - frozenTrailingRowCount) && rowViewportIndex == details.RowPaneCount && !dirtyrow)
				{
					rowViewportIndex = details.RowPaneCount - 1;
				}

				if (cachedActiveColumn < frozenColumnCount || dirtycolumn)
				{
					columnViewportIndex = -1;
				}
				else if ((sheetView.ColumnCount - frozenTrailingColumnCount) <= cachedActiveColumn && !dirtycolumn)
				{
					columnViewportIndex = details.ColumnPaneCount;
				}
				else if (frozenColumnCount <= cachedActiveColumn && columnViewportIndex == -1 && !dirtycolumn)
				{
					columnViewportIndex = 0;
				}
				else if (cachedActiveColumn < (sheetView.ColumnCount - frozenTrailingColumnCount) && columnViewportIndex == details.ColumnPaneCount && !dirtycolumn)
				{
					columnViewportIndex = details.ColumnPaneCount - 1;
				}

				// The pane is stored without touching the editor, because this path targets a
				// sheet given by index rather than the live active one.
				details.ActiveRowPane = rowViewportIndex;
                details.ActiveColumnPane = columnViewportIndex;
				RefreshSelection(false);
			}
		}

		/// <summary>
		/// This maps a y offset to a row pane, starting at the leading frozen pane (-1) when frozen
		/// rows exist. It also adjusts y when the offset falls in a gap or past the content.
		/// </summary>
		private void FindRowAtOffset(ref int viewportIndex, ref int y)
		{
			SheetView sheet = GetSheetView();
			GrapeCity.Spreadsheet.Worksheet workSheet = sheet.Worksheet;

			double scaleX = this.ScaleDimensionX;
			double scaleY;

			GrapeCity.Spreadsheet.Drawing.AnchorPoint leftTopPoint;
            double width;
            int rowViewportCount = GetActiveSheetRowPaneCount();
            // The loop bound grows by one when trailing frozen rows exist, so index RowPaneCount,
            // the trailing pane, is also examined.
            if (sheet.FrozenTrailingRowCount > 0)
            {
                rowViewportCount++;
            }
            int preHeight;
            int origin = 0;
            int rowViewportIndex = (sheet.FrozenRowCount == 0) ? 0 : -1;
            GrapeCity.Spreadsheet.Drawing.AnchorPoint rightBottomPoint;
            double height;
            for (; rowViewportIndex < rowViewportCount; rowViewportIndex++)
            {
                origin = this.GetViewportY(rowViewportIndex);
                // An offset that lies before this pane's origin belongs in the gap above it. y is
                // moved back no further than the pane's scrolled distance, and the pane is
                // returned.
                if (origin > y)
                {
                    leftTopPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(
                        this.GetViewportTopRow(rowViewportIndex),
                        this.GetViewportTopOffset(rowViewportIndex), 0, 0);

                    ShapeResolver.GetAnchorDistance(workSheet.Drawing, in GrapeCity.Spreadsheet.Drawing.AnchorPoint.Origin, in leftTopPoint, out width, out scaleY, scaleX, true);
                    if ((origin - y) > scaleY)
                    {
                        y = origin - (int)Math.Round(scaleY, MidpointRounding.AwayFromZero);
                    }
                    viewportIndex = rowViewportIndex;
                    return;
                }
                preHeight = this.GetViewportHeight(rowViewportIndex, true);
                // A pane with zero height is skipped. When y falls inside the pane's drawn height
                // but beyond its actual row extent, y is clamped to the last row pixel, origin +
                // extent - 1.
                if (preHeight > 0 && y < origin + preHeight)
                {
                    preHeight = GetRowViewportExtent(rowViewportIndex);
                    if (y >= origin + preHeight)   //its in a hidden zone...
                    {
                        y = origin + preHeight - 1;
                    }
                    viewportIndex = rowViewportIndex;
                    return;
                }
            }
            // When no pane matched, y is past every pane. The last pane examined is used, and y is
            // clamped to its origin plus the remaining sheet height minus 1.
            rowViewportIndex--;
            viewportIndex = rowViewportIndex;
            leftTopPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(
                this.GetViewportTopRow(rowViewportIndex),
                this.GetViewportTopOffset(rowViewportIndex), 0, 0);
            rightBottomPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(((GrapeCity.Spreadsheet.WorksheetBase)workSheet).RowCount, 0.0, 0, 0.0);
            workSheet.Drawing.GetDistance(ref leftTopPoint, ref rightBottomPoint, out scaleY, out height, 1.0, 1.0);
            if ((y - origin) > height)
            {
                y = origin + (int)Math.Round(height, MidpointRounding.AwayFromZero) - 1;
            }
        }

        /// <summary>
        /// This is the column form of FindRowAtOffset. In right-to-left layout the pane extent is
        /// measured from the far edge, so the hidden-zone clamp mirrors the left-to-right one.
        /// </summary>
        private void FindColumnAtOffset(ref int viewportIndex, ref int x)
        {
            SheetView sheet = GetSheetView();
            GrapeCity.Spreadsheet.Worksheet workSheet = sheet.Worksheet;

            double scaleX = this.ScaleDimensionX;
            double scaleY;

            GrapeCity.Spreadsheet.Drawing.AnchorPoint rightTopPoint;
            GrapeCity.Spreadsheet.Drawing.AnchorPoint leftBottomPoint;
            double width, height;
            int columnViewportCount = GetActiveSheetColumnPaneCount();
            if (sheet.FrozenTrailingColumnCount > 0)
            {
                columnViewportCount++;
            }
            int origin = 0;
            int preWidth;
            int columnViewportIndex = (sheet.FrozenColumnCount == 0) ? 0 : -1;
            for (; columnViewportIndex < columnViewportCount; columnViewportIndex++)
            {
                if (!this.IsRightToLeftLayout())
                {
                    origin = this.GetViewportX(columnViewportIndex);
                    if (origin > x)
                    {
                        rightTopPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(
                            0,
                            0, this.GetViewportLeftColumn(columnViewportIndex),
                            this.GetViewportLeftOffset(columnViewportIndex));
                        ShapeResolver.GetAnchorDistance(workSheet.Drawing, in GrapeCity.Spreadsheet.Drawing.AnchorPoint.Origin, in rightTopPoint, out width, out scaleY, scaleX, true);
                        if ((origin - x) > width)
                        {
                            x = origin - (int)Math.Round(width, MidpointRounding.AwayFromZero);
                        }
                        viewportIndex = columnViewportIndex;
                        return;
                    }
                    preWidth = this.GetViewportWidth(columnViewportIndex, true);
                    if (preWidth > 0 && x < origin + preWidth)
                    {
                        preWidth = GetColumnViewportExtent(columnViewportIndex);
                        if (x >= origin + preWidth)   //its in a hidden zone...
                        {
                            x = origin + preWidth - 1;
                        }
                        viewportIndex = columnViewportIndex;
                        return;
                    }
                }
                else
                {
                    origin = this.GetViewportX(columnViewportIndex);
                    preWidth = this.GetViewportWidth(columnViewportIndex, true);
                    // Right-to-left: an offset at or beyond this pane's width clamps x to origin +
                    // width and returns this pane.
                    if (x - origin >= preWidth)
                    {
                        preWidth = this.GetViewportWidth(columnViewportIndex, true);
                        if (x >= preWidth + origin)
                        {
                            x = preWidth + origin;
                        }
                        viewportIndex = columnViewportIndex;
                        return;
                    }
                    preWidth = this.GetViewportWidth(columnViewportIndex, true);
                    if (preWidth > 0 && x > origin)
                    {
                        int hiddenMovingValue = GetColumnViewportExtent(columnViewportIndex);
                        // Right-to-left: the hidden zone sits at the start of the pane, so x is
                        // pushed up to just before the visible extent begins.
                        if (x - origin <= preWidth - hiddenMovingValue)
                        {
                            x = preWidth + origin - hiddenMovingValue - 1;
                        }
                        viewportIndex = columnViewportIndex;
                        return;
                    }
                }
            }
            columnViewportIndex--;
            viewportIndex = columnViewportIndex;
            leftBottomPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(
                0,
                0, this.GetViewportLeftColumn(columnViewportIndex),
                this.GetViewportLeftOffset(columnViewportIndex));

            rightTopPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(0, 0.0, ((GrapeCity.Spreadsheet.WorksheetBase)workSheet).ColumnCount, 0.0);
            workSheet.Drawing.GetDistance(ref leftBottomPoint, ref rightTopPoint, out width, out height, 1.0, 1.0);
            if ((x - origin) > width)
            {
                x = origin + (int)Math.Round(width, MidpointRounding.AwayFromZero) - 1;
            }
        }

        private int FindRowViewportAt(int y)
        {
            int rowViewportCount = GetActiveSheetRowPaneCount();

            int position;
            int height;
            // The loop runs to rowViewportCount inclusive, so the trailing pane is checked. Any y
            // below that last pane also maps to it. The method returns -1 only when y matches no
            // pane, such as above the first.
            for (int rowViewportIndex = 0; rowViewportIndex < rowViewportCount + 1; rowViewportIndex++)
            {
                position = this.GetViewportY(rowViewportIndex);
                height = this.GetViewportHeight(rowViewportIndex, true);
                if ((position <= y && y < position + height) ||
                    (rowViewportIndex == rowViewportCount &&
                    (y > position + height)))
                {
                    return rowViewportIndex;
                }
            }
            return -1;
        }

        private int FindColumnViewportAt(int x)
        {
            bool rightToLeft = this.IsRightToLeftLayout();
            int columnViewportCount = GetActiveSheetColumnPaneCount();

            int position;
            int width;
            for (int columnViewportIndex = 0; columnViewportIndex < columnViewportCount + 1; columnViewportIndex++)
            {
                position = this.GetViewportX(columnViewportIndex);
                width = this.GetViewportWidth(columnViewportIndex, true);
                // The last pane also catches points beyond it. In right-to-left layout "beyond"
                // means x less than position + width instead of greater.
                if ((position <= x && x < position + width)
                    || (columnViewportIndex == columnViewportCount &&
                    ((!rightToLeft && (x > position + width))
                    || (rightToLeft && (x < position + width)))))
                {
                    return columnViewportIndex;
                }
            }
            return -1;
        }

		#region PreferredPaneWidths

		/// <summary>
		/// Returns the width of a column viewport.
		/// </summary>
		/// <param name="columnViewportIndex">The column viewport index value. The range of allowed index values is from 0 up to the number of viewports minus 1.</param>
		/// <returns>The width of the viewport or, if the columnViewportIndex parameter does not identify a valid viewport, -1.</returns>
		public int GetViewportPreferredWidth(int columnViewportIndex)
		{
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			// Only scrollable panes 0..ColumnPaneCount-1 have a preferred width. Frozen and
			// trailing indexes return -1.
			if (0 <= columnViewportIndex && columnViewportIndex < viewport.ColumnPaneCount)
			{
				return viewport.PreferredWidth[columnViewportIndex];
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Gets the width of the column viewport with the specified index.
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet that contains the viewport.</param>
		/// <param name="columnViewportIndex">The column viewport index. The range of values is 0 up to the number of viewports minus 1. </param>
		/// <returns>The width of the the viewport or, if indexes specified are not valid, -1.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		public int GetViewportPreferredWidth(int sheetIndex, int columnViewportIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((Sheets.Count - 1)).ToString());
			}
			SpreadViewportInfo viewport = GetViewportInfo(sheetViews[sheetIndex]);
			if (viewport != null && 0 <= columnViewportIndex && columnViewportIndex < viewport.ColumnPaneCount)
			{
				return viewport.PreferredWidth[columnViewportIndex];
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Sets the width for a column viewport.
		/// </summary>
		/// <param name="columnViewportIndex">The index of the viewport. This index value is 0 up to the number of viewports minus 1.</param>
		/// <param name="value">The column viewport width. This number is in pixels.</param>
		public void SetViewportPreferredWidth(int columnViewportIndex, int value)
		{
			SetColumnPreferredWidthInternal(columnViewportIndex, value);

			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (0 <= columnViewportIndex && columnViewportIndex < viewport.ColumnPaneCount)
			{
				SheetView sheetView = this.GetSheetView();
				// Zoom-to-fit chartsheets push every row pane's top offset to the canvas height
				// after a width change. The internal setter already did the same for this column's
				// left offset.
				if (sheetView.IsChartsheet && ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.ZoomToFit)
				{
					int rowCount = viewport.RowPaneCount;
					int height = sheetView.RalraNo.ChartsheetOffsetY;
					for (int i = 0; i < rowCount; i++)
					{
						viewport.TopOffset[i] = height;
					}
				}
				// The surface is refreshed only for valid indexes. An invalid index has already
				// been reported or thrown by the internal setter.
				this.spreadControl.FindDrawingSurface()?.RefreshLayout(false);
			}
		}

		private void SetColumnPreferredWidthInternal(int columnViewportIndex, int value)
		{
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (0 <= columnViewportIndex && columnViewportIndex < viewport.ColumnPaneCount)
			{
                viewport.PreferredWidth[columnViewportIndex] = value;
                var sheetView = this.GetSheetView();
                if (sheetView.IsChartsheet && ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.ZoomToFit)
                {
                    viewport.LeftOffset[columnViewportIndex] = sheetView.RalraNo.ChartsheetOffsetX;
                }
                this.ResetLayout();
			}
			else
			{
				Exception ex = new ArgumentOutOfRangeException("columnViewportIndex", columnViewportIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((viewport.ColumnPaneCount - 1)).ToString());
                // An out-of-range index is first offered to the control's error handler. The
                // exception is thrown only when that handler does not report the error as handled.
                if (!this.spreadControl.RaiseErrorWithDefaults(this, false, default(EditError), -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
			}
		}

		/// <summary>
		/// Sets the width of a column viewport. 
		/// </summary>
		/// <param name="sheetIndex">The index (0-based) of the sheet that contains the viewport.</param>
		/// <param name="columnViewportIndex">The index (0-based) of the viewport. The index values range from 0 up to the number of viewports minus 1. </param>
		/// <param name="value">The column viewport width. The value is specified in pixels.</param>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		public void SetViewportPreferredWidth(int sheetIndex, int columnViewportIndex, int value)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((this.Sheets.Count - 1)).ToString());
			}
			SheetView sheetView = sheetViews[sheetIndex];
			SpreadViewportInfo viewport = GetViewportInfo(sheetView);
			if (0 <= columnViewportIndex && columnViewportIndex < viewport.ColumnPaneCount)
			{
				// Unlike the active-sheet overload, this skips the chartsheet offset adjustment
				// and the drawing-surface refresh, and relies on ResetLayout.
				viewport.PreferredWidth[columnViewportIndex] = value;
				this.ResetLayout();
			}
			else
			{
				Exception ex = new ArgumentOutOfRangeException("columnViewportIndex", columnViewportIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((viewport.ColumnPaneCount - 1)).ToString());
				if (!this.spreadControl.RaiseErrorWithDefaults(this, false, default(EditError), -1, -1, ex.Message, ex, false))
				{
					throw ex;
				}
			}
		}
		#endregion
		#region PreferredPaneHeights

		/// <summary>
		/// Gets the height of a row viewport.
		/// </summary>
		/// <param name="rowViewportIndex">The row viewport index. The range of allowed index values is 0 up to the number of viewports minus 1.</param>
		/// <returns>The height of the viewport or -1 if the index values are not within range.</returns>
		public int GetViewportPreferredHeight(int rowViewportIndex)
		{
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (0 <= rowViewportIndex && rowViewportIndex < viewport.RowPaneCount)
			{
				return viewport.PreferredHeight[rowViewportIndex];
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Gets the height of the row viewport with the specified index.
		/// </summary>
		/// <param name="sheetIndex">The index (0-based) of the sheet you are working with.</param>
		/// <param name="rowViewportIndex">The index (0-based) of the row viewport. The range of index values is from 0 up to the number of viewports minus 1.</param>
		/// <returns>The height of the viewport or, if the indexes are not valid, -1.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		public int GetViewportPreferredHeight(int sheetIndex, int rowViewportIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((this.Sheets.Count - 1)).ToString());
			}
			SpreadViewportInfo viewport = GetViewportInfo(sheetViews[sheetIndex]);
			if (viewport != null && 0 <= rowViewportIndex && rowViewportIndex < viewport.RowPaneCount)
			{
				return viewport.PreferredHeight[rowViewportIndex];
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Sets the height of the specified row viewport.
		/// </summary>
		/// <param name="rowViewportIndex">The index (0-based) of the viewport for which you want to specify the height. 
		/// The range of index values is from 0 up to the number of viewports minus 1.</param>
		/// <param name="value">The viewport height (in pixels).</param>
		public void SetViewportPreferredHeight(int rowViewportIndex, int value)
		{
			SetRowPreferredHeightInternal(rowViewportIndex, value);

			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (0 <= rowViewportIndex && rowViewportIndex < viewport.RowPaneCount)
            {
                var sheetView = this.GetSheetView();
                // This mirrors the width setter: after a height change on a zoom-to-fit
                // chartsheet, every column pane's left offset is set to the canvas width.
                if (sheetView.IsChartsheet && ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.ZoomToFit)
                {
                    int columnCount = viewport.ColumnPaneCount;
                    int width = sheetView.RalraNo.ChartsheetOffsetX;
                    for (int i = 0; i < columnCount; i++)
                    {
                        viewport.LeftOffset[i] = width;
                    }
                }
				this.spreadControl.FindDrawingSurface()?.RefreshLayout(false);
			}
		}

		/// <summary>
		/// Sets the height of the specified row viewport.
		/// </summary>
		/// <param name="rowViewportIndex">The index (0-based) of the row viewport. 
		/// The range of index values is from 0 up to the number of row viewports minus 1.</param>
		/// <param name="value">The viewport height (in pixels).</param>
		private void SetRowPreferredHeightInternal(int rowViewportIndex, int value)
		{
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
			if (0 <= rowViewportIndex && rowViewportIndex < viewport.RowPaneCount)
			{
				viewport.PreferredHeight[rowViewportIndex] = value;
				SheetView sheetView = this.GetSheetView();
				if (sheetView.IsChartsheet && ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.ZoomToFit)
				{
					viewport.TopOffset[rowViewportIndex] = sheetView.RalraNo.ChartsheetOffsetY;
                }
                this.ResetLayout();
			}
			else
			{
				Exception ex = new ArgumentOutOfRangeException("rowViewportIndex", rowViewportIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((viewport.RowPaneCount - 1)).ToString());
                if (!this.spreadControl.RaiseErrorWithDefaults(this, false, default(EditError), -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
			}
		}

		/// <summary>
		/// Sets the height of the specified row viewport. 
		/// </summary>
		/// <param name="sheetIndex">The index (0-based) of the sheet.</param>
		/// <param name="rowViewportIndex">The index (0-based) of the row viewport. 
		/// The range of index values is from 0 up to the number of viewports minus 1.</param>
		/// <param name="value">The viewport height (in pixels).</param>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		public void SetViewportPreferredHeight(int sheetIndex, int rowViewportIndex, int value)
		{
			if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((this.Sheets.Count - 1)).ToString());
			}
			SheetView sheetView = sheetViews[sheetIndex];
			SpreadViewportInfo viewport = GetViewportInfo(sheetView);
			if (0 <= rowViewportIndex && rowViewportIndex < viewport.RowPaneCount)
			{
				viewport.PreferredHeight[rowViewportIndex] = value;
                this.ResetLayout();
			}
			else
			{
				Exception ex = new ArgumentOutOfRangeException("rowViewportIndex", rowViewportIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((viewport.RowPaneCount - 1)).ToString());
                if (!this.spreadControl.RaiseErrorWithDefaults(this, false, default(EditError), -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
			}
		}
		#endregion
		#region LeftColumn

		/// <summary>
		/// Gets the index of the left-most column in the specified column viewport.
		/// </summary>
		/// <param name="columnViewportIndex">The index (0-based) of the column viewport. The index values range from 0 up to the number of viewports minus 1. </param>
		/// <returns>The index of the left-most column in the specified viewport or, if the sheet has no visible columns, -1.</returns>
		/// <remarks>
		/// <para>Each viewport shows a rectangular area of the sheet, that is, a portion of one or more sheet columns. </para>
		/// <para>The left most column is the left edge of the viewport. If the viewport is clipped at the left and part of the column before it is 
		/// displayed, the column index is still considered to be the left most column.</para>
		/// </remarks>
		public int GetViewportLeftColumn(int columnViewportIndex)
		{
			SheetView sheetView = GetSheetView();
			return GetLeftColumnForViewport(columnViewportIndex, sheetView);
		}

		/// <param name="columnViewportIndex">The index (0-based) of the column viewport. The index values range from 0 up to the number of viewports minus 1. </param>
		/// <param name="sheetView">The sheet view.</param>
		/// <returns>The index of the left-most column in the specified viewport or, if the sheet has no visible columns, -1.</returns>
		private int GetLeftColumnForViewport(int columnViewportIndex, SheetView sheetView)
		{
			if (sheetView == null || !sheetView.IsColumnVisibleAvailable)
				return -1;

			SpreadViewportInfo viewport = GetViewportInfo(sheetView);
			// -1 selects the frozen pane and returns FrozenLeftColumn. Indexes
			// 0..ColumnPaneCount-1 read the stored left column of that pane.
			if (viewport != null && -1 <= columnViewportIndex && columnViewportIndex < viewport.ColumnPaneCount)
			{
				if (columnViewportIndex != -1)
				{
					return viewport.LeftColumn[columnViewportIndex];
				}

				return viewport.FrozenLeftColumn;
			}

			// Index ColumnPaneCount is the trailing frozen pane. It starts at ColumnCount -
			// FrozenTrailingColumnCount, but never before the leading frozen columns. Example:
			// with 20 columns, 3 leading frozen and 2 trailing, it returns 18.
			if (columnViewportIndex == viewport.ColumnPaneCount) //Frozen Trailing pane
			{
				return Math.Max(sheetView.FrozenColumnCount, sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount);
			}

			return 0;
		}

		/// <summary>
		/// Gets the index of the left most column in a specified viewport for a specified sheet.
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet.</param>
		/// <param name="columnViewportIndex">The index of the column viewport.</param>
		/// <returns>Return the index of the left most column in the specified viewport or -1 if the sheet has no visible columns.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		public int GetViewportLeftColumn(int sheetIndex, int columnViewportIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((Sheets.Count - 1)).ToString());
			}
			SheetView sheet = sheetViews[sheetIndex];
			return GetLeftColumnForViewport(columnViewportIndex, sheet);
		}

		/// <summary>
		/// Gets the index of the right most column in a viewport.
		/// </summary>
		/// <param name="columnViewportIndex">The index of the viewport to check.</param>
		/// <returns>
		/// The index of the right most column in the viewport or, if the sheet has no visible columns, -1.
		/// </returns>
		/// <remarks>
		///	<para>If the viewport is clipped at the right and part of another column after the last complete column
		///	in the viewport is displayed, the column index is still considered to be the last or right most column.</para>
		///	</remarks>
		public int GetViewportRightColumn(int columnViewportIndex)
		{
            SheetView sheet = GetSheetView();
            if (sheet == null || !sheet.IsColumnVisibleAvailable)
				return -1;

            SpreadViewportInfo viewport = GetCurrentViewportInfo();
            // Unlike the left-column getter, this accepts index ColumnPaneCount, the trailing
            // pane.
            if (viewport != null && -1 <= columnViewportIndex && columnViewportIndex <= viewport.ColumnPaneCount)
            {
                bool modifyLeftToRight = HasHorizontalChildRelations();
                int leftIndex = this.GetViewportLeftColumn(columnViewportIndex);
                int pos = GetVisibleColumn(leftIndex, false, false);
                // The left offset is applied only for the frozen column pane, or when there are no
                // horizontal child relations.
                int posOffset = columnViewportIndex == frozenColumnPane || !modifyLeftToRight
                                    ? this.GetViewportLeftOffset(columnViewportIndex)
                                    : 0;
                int colIndex = 0;
                bool colIndexFound = false;
                ColumnSegmentList avlList = null;
                int avlListCount;

                if (columnViewportIndex >= 0 && columnViewportIndex < viewport.ColumnPaneCount)
                {
                    if ((avlList = GetColumnPane(columnViewportIndex, false)) != null)
                    {
                        if ((avlListCount = avlList.Count) > 0)
                        {
                            ColumnSegment lastCol = avlList[avlListCount - 1];
                            colIndex = lastCol.Index;
                            // The last laid-out segment counts as past the pane when it ends at or
                            // before the pane's right edge. In that case the result is the next
                            // column index.
                            if (lastCol.Start + lastCol.Width <= this.GetViewportX(columnViewportIndex) + this.GetViewportWidth(columnViewportIndex, true))
                            {
                                colIndex++;
                            }
                            colIndexFound = true;
                        }
                    }
                }

                if (!colIndexFound)
                {
                    // Pane 0 reuses the value cached by its previous computation, until
                    // SetViewportLeftColumnCore clears the cache to -1 on a scroll.
                    if (columnViewportIndex == 0 && activeScrollBarIndex != -1)
                    {
                        return activeScrollBarIndex;
                    }

                    colIndex = pos + CountVisibleColumnsWithPadding(columnViewportIndex, pos, posOffset);
                }

                // Scrollable panes stop before the trailing frozen columns. The trailing pane may
                // reach ColumnCount. Example: with 20 columns and 2 trailing, a scrollable pane is
                // capped at 18.
                int colCount = columnViewportIndex < this.GetActiveSheetColumnPaneCount()
                                   ? sheet.ColumnCount - sheet.FrozenTrailingColumnCount
                                   : sheet.ColumnCount;
                if (columnViewportIndex == 0)
                {
                    // The clamped result for pane 0 is stored so that the next call can return it
                    // directly.
                    activeScrollBarIndex = Math.Min(colCount, colIndex);
                    return activeScrollBarIndex;
                }
                return Math.Min(colCount, colIndex);
            }
			return 0;
		}

		/// <summary>
		/// Gets the index of the right most column in a viewport.
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet.</param>
		/// <param name="columnViewportIndex">The index of the column viewport.</param>
		/// <returns>Returns the index of the right most column in the viewport or -1 if the sheet has no visible columns.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The <i>sheetIndex</i> argument specifies a sheet that does not exist.</exception>
		/// <remarks>
		///	<para>If the viewport is clipped at the right and part of another column after the last complete column
		///	in the viewport is displayed, the column index is still considered to be the last or right most column.</para>
		///	</remarks>
		public int GetViewportRightColumn(int sheetIndex, int columnViewportIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + ((Sheets.Count - 1)).ToString());
			}
			SheetView sheet = sheetViews[sheetIndex];
			if (sheet == null || !sheet.IsColumnVisibleAvailable)
				return -1;

			SpreadViewportInfo viewport = GetViewportInfo(sheet);
            if (viewport != null && -1 <= columnViewportIndex && columnViewportIndex <= viewport.ColumnPaneCount)
			{
				int leftIndex = this.GetViewportLeftColumn(sheetIndex, columnViewportIndex);
				int pos = this.FindVisibleColumn(leftIndex, sheet, false, false);
                return pos + CountColumnsInSheet(sheet, columnViewportIndex, leftIndex);
			}
			return 0;
		}

		private void ApplyViewportLeftColumn(SheetView sheet, int columnViewportIndex, int value, bool includeFrozenViewport)
		{
			if (includeFrozenViewport)
			{
				// When the requested column lands on the frozen boundary, the pane is scrolled to
				// FrozenColumnCount, the first column after the frozen area, instead.
				if (!IsFrozenColumnBoundary(sheet, value))
				{
					SetViewportLeftColumn(columnViewportIndex, value, false);
				}
				else
				{
					SetViewportLeftColumn(columnViewportIndex, sheet.FrozenColumnCount, false);
				}
			}
			else
			{
				SetViewportLeftColumn(columnViewportIndex, value, false);
			}
		}

		/// <summary>
		/// Sets the index of the column that is at the left side of the specified viewport. 
		/// </summary>
		/// <param name="columnViewportIndex">The index (0-based) of the column viewport. The index values range from 0 up to the number of viewports minus 1. </param>
		/// <param name="value">The index (0-based) of the column to be shown at the far left in the specified viewport. </param>
		/// <param name="includeFrozenViewport">if set to <c>true</c>, also sets the viewport left column of frozen view. Else, ignores frozen portion.</param>
		/// <remarks>
		/// <para>A viewport shows a rectangular area of the sheet, that is, a portion of one or more sheet columns. 
		/// The far left column is the left edge of the viewport. </para>
		/// <para>If the <i>value</i> parameter is greater than the number of columns in the sheet, the viewport displays no data because this column 
		/// is outside the valid range.</para>
		///	</remarks>
		public void SetViewportLeftColumn(int columnViewportIndex, int value, bool includeFrozenViewport = false)
		{
			SetViewportLeftColumnCore(columnViewportIndex, value, false, true, includeFrozenViewport);
		}

		/// <summary>
		/// Sets the index of the column that is at the far left in the specified viewport. 
		/// </summary>
		/// <param name="columnViewportIndex">The index of the column viewport.</param>
		/// <param name="value">The index of the column to be shown in the far left position in the specified viewport. </param>
		/// <param name="forceScrollbar">True to update the scroll bar.</param>
		/// <param name="updateVirtualPosition">True to update virtual position.</param>
		/// <param name="includeFrozenViewport">True to also set the left column of the frozen viewport.</param>
		internal void SetViewportLeftColumnCore(int columnViewportIndex, int value, bool forceScrollbar, bool updateVirtualPosition = true, bool includeFrozenViewport = false)
		{
			InvalidateDragFillMenu();

			dragFillOrigin = Point.Empty;
            // The touch gripper flag is cleared while scrolling and restored afterwards, so no
            // gripper is painted at an intermediate position.
            var pretouchgripper = this.touchSelectionGripperShouldBePainted;
            touchSelectionGripperShouldBePainted = false;
			// The selection is extended or repainted before scrolling, and only when
			// updateVirtualPosition is set and HasSheetView reports false.
			if (updateVirtualPosition && !HasSheetView())
			{
                if (IsTouchStatus)
                {
                    GetActiveWorkbook().RefreshSelectionPaint();
                }
                else
                {
                    this.ExtendSelectionToActiveRange(false);
                }
			}
            // Scrolling pane 0 invalidates the cached right column that GetViewportRightColumn
            // keeps for it.
            if (columnViewportIndex == 0)
			{
				this.activeScrollBarIndex = -1;
			}

		    // forceScrollbar is passed both as the force flag and as the update-scrollbar flag.
		    ScrollViewportRaw(columnViewportIndex, value, 0, forceScrollbar, forceScrollbar, includeFrozenViewport);
			touchSelectionGripperShouldBePainted = pretouchgripper;
            InvalidateDragFillMenu();

			RefreshSelection(false);
			SpreadViewportInfo viewport = GetCurrentViewportInfo();
            // The viewport cache is cleared last, after scrolling and the selection refresh, so
            // later reads see the new scroll position.
            ClearViewportInfoCache();
		}

		private void ScrollViewportWithLayout(int columnViewportIndex, int value, int offset, bool forceScrollbar)
		{
			ScrollViewportRaw(columnViewportIndex, value, offset, forceScrollbar, forceScrollbar, false);
		}

		private void ScrollViewportRaw(int columnViewportIndex, int value, int offset, bool forceScrollbar, bool updateScrollbar, bool includeFrozenViewport = false)
		{
			ScrollColumnPane(columnViewportIndex, value, offset, forceScrollbar, updateScrollbar, false, includeFrozenViewport);
		}

        #endregion
		#endregion
	}
}
