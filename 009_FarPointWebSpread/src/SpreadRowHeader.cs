/*
 * Builds the row header of a spread view as a server-side HTML table, either for the frozen top
 * rows or for the scrolling rows below them. CreateSheetHeader counts visible rows and header
 * columns and builds a LayoutModel for span lookup. It then walks sheet rows from the first row to
 * show, adding a table row for each visible row plus new-row, preview and child-view spacer rows,
 * and stops at paging or load-on-demand limits. CreateHeaderRow fills each table row with
 * RowHeaderCell cells and skips cells covered by a span. The control tree is cleared and rebuilt
 * on every OnPreRender, and in the constructor only in design mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	internal class SpreadRowHeader : SSPanel
    {
		RalraNo theSpread;
		Appearance style;
		/// <summary>
		/// Computed at the start of each CreateSheetHeader and reused when the layout model is
		/// built.
		/// </summary>
		int visibleRows;
		int visibleCols;
		/// <summary>
		/// Rebuilt on each render; CreateHeaderRow queries it for spans, so it must exist before
		/// any header row is created.
		/// </summary>
		private LayoutModel rowHeaderLayoutModel;
		/// <summary>
		/// True renders the frozen top rows into a table with id frh; false renders the scrolling
		/// rows into id rh.
		/// </summary>
		private bool frozenRows;
		
		public SpreadRowHeader(RalraNo spread, bool designMode) : this(spread, designMode ,false)
		{
			
		}
		/// <summary>
		/// View state is off because the control tree is rebuilt on each render; outside design
		/// mode nothing is built until OnPreRender.
		/// </summary>
		public SpreadRowHeader(RalraNo spread, bool designMode, bool frozenRows) : base("DIV")
		{
			theSpread = spread;
			EnableViewState = false;
			this.frozenRows = frozenRows;
			if (designMode)
			{
				CreateControl(designMode);
			}
		}
		/// <summary>
		/// Counts the visible rows among the frozen rows. A sheet with no columns has no frozen
		/// rows, and under safari the result is always 0. For example, FrozenRowCount 3 with row 1
		/// hidden gives 2.
		/// </summary>
		private int GetVisibleFrozRowCount()
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int visibleCount = 0;
			if (!theSpread.safari)
			{
				int frozenRowCount = ( (sheetView.ColumnCount == 0) ? 0 : sheetView.FrozenRowCount );
				for (int i = 0; i < frozenRowCount ; i++)
				{
					if (sheetView.GetRowVisible(i))
					{
						visibleCount += 1;
					}
				}
			}
			return visibleCount;
		}
		private int GetVisibleRowCount()
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int count = sheetView.RowCount;
			int top = sheetView.TopRow;
			return GetVisibleRowCount(top, count);
		}
		/// <summary>
		/// Counts visible rows among count rows from start. With paging on, it stops once the count
		/// reaches PageSize minus the frozen rows (nothing is subtracted under safari), so PageSize
		/// 10 with 2 frozen rows caps the result at 8.
		/// </summary>
		private int GetVisibleRowCount(int start, int count)
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int visibleCount = 0;
			for(int i = 0; i < count ; i++)
			{				
				if (sheetView.GetRowVisible(start + i))
				{
					visibleCount += 1;
				}
                int offset = ((sheetView.ColumnCount == 0) ? 0 : sheetView.FrozenRowCount);
				if (theSpread.safari)
					offset = 0;
                if (sheetView.AllowPage && (visibleCount >= (sheetView.PageSize - offset)))
                {
                    break;
                }
			}          
			return visibleCount;
		}
		/// <summary>
		/// Number of row-header columns whose axis model marks them visible.
		/// </summary>
		private int GetVisibleColCount()
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int visibleCount = 0;
			int count = sheetView.RowHeader.ColumnCount;
			for(int i = 0; i < count ; i++)
			{				
				if (sheetView.RowHeaderColumnAxisModel.GetVisible(i))
				{
					visibleCount += 1;
				}
			}
			return visibleCount;
		}
		private int GetBottomRow()
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			return sheetView.GetLastVisibleRow();
		}
		protected void CreateControl(bool designMode)
		{
			this.Controls.Clear();
			if (theSpread != null)
			{				
				CreateSheetHeader(designMode);
			}
		}
		protected void CreateSheetHeader(bool designMode)
		{
			int top,i;
			SheetView sheetView = theSpread.ActiveSheetView;
			if (sheetView == null)
			{
				return;
			}
			visibleRows = GetVisibleRowCount();
			visibleCols = GetVisibleColCount();			
			// With a new row pending, editRow becomes its position among visible rows counted from
			// TopRow. For example, TopRow 4, EditRow 7 and row 5 hidden give 2. The layout model
			// reserves that slot as a temporary row.
			int editRow = -1;
			if (theSpread.IsNewRow)
			{
				editRow = 0;
				for (i = sheetView.TopRow; i < sheetView.EditRow; i++)
				{
					if (sheetView.GetRowVisible(i))
					{
						editRow += 1;
					}
				}
			}

			rowHeaderLayoutModel = new LayoutModel(theSpread);
			if (editRow >= 0) {
				rowHeaderLayoutModel.TempRows.Add(editRow);
			}
			
			int bottom = GetBottomRow();
			// A sheet with no columns renders no frozen rows, so every frozen count in this class
			// is guarded the same way.
			int frozRowCount = ( (sheetView.ColumnCount == 0) ? 0 : sheetView.FrozenRowCount );
			
			if (frozenRows)
			{
				int rowCount = GetVisibleFrozRowCount();
				
				rowHeaderLayoutModel.CreateLayoutModel(rowCount, visibleCols,   0, 0,  frozRowCount, visibleCols,  sheetView.RowHeaderSpanModel, sheetView.RowAxisModel, sheetView.RowHeaderColumnAxisModel, true, false);
			}
			else
			{
				// The scrolling part starts below the frozen rows even when TopRow is smaller.
				// Safari starts at TopRow itself, since frozen counts are zeroed for it.
				int startRow = System.Math.Max(sheetView.TopRow, frozRowCount);
				if (theSpread.safari)
					startRow = sheetView.TopRow;

				rowHeaderLayoutModel.CreateLayoutModel(visibleRows, visibleCols, startRow, 0, bottom, sheetView.RowHeader.ColumnCount, sheetView.RowHeaderSpanModel, sheetView.RowAxisModel, sheetView.RowHeaderColumnAxisModel, true, false);
			}

			style = new Appearance();

			Table spreadRow = new RowHeaderTable(theSpread);
			// Any sheet grid line setting other than None is rendered as grid lines in both
			// directions.
			spreadRow.Attributes.CssStyle.Add("TABLE-LAYOUT", "fixed");
			spreadRow.CellPadding = 0;
			spreadRow.CellSpacing = sheetView.CellSpacing;
			spreadRow.BorderWidth = new Unit(0);
			if(sheetView.GridLines == GridLines.None)
				spreadRow.GridLines = System.Web.UI.WebControls.GridLines.None;
			else
				spreadRow.GridLines = System.Web.UI.WebControls.GridLines.Both;
			if (sheetView.RowHeaderAutoTextIndex != -1)
				spreadRow.Attributes.Add("RowTextIndex", sheetView.RowHeaderAutoTextIndex.ToString());

			if (frozenRows)    // frozen row header
				
				spreadRow.ID = "frh";
			else
				spreadRow.ID = "rh";

			Controls.Add(spreadRow);

			spreadRow.Width = Unit.Percentage(100);

			TableRow row = null;
			TableCell cell = null;

			// Under firefox with nonzero cell spacing, table grid lines are turned off even if
			// they were set just above.
			if (theSpread.firefox && sheetView.CellSpacing > 0)
			{
				spreadRow.GridLines = System.Web.UI.WebControls.GridLines.None;
			}

			int rowIndex = 0;			
			bool firstShown = true;
			int rc = sheetView.RowCount;
			top = 0;
			// Keeps the real frozen row count as the bound of the frozen part, because
			// frozRowCount itself is zeroed for safari below.
			int bottomTrailingFrozRow = frozRowCount;
			if (!frozenRows)
			{
				top = System.Math.Max(sheetView.TopRow, frozRowCount);
				if (theSpread.safari)
					top = sheetView.TopRow;
			}
			// Design mode always renders from row 0.
			if (designMode)
				top = 0;

			if (theSpread.safari)
				frozRowCount = 0;

			// With incremental loading on a sheet without child relations, rendering resumes at
			// LastLoadedRow, so rows already sent are not emitted again.
			if (theSpread.IncrementLoad && sheetView.ChildRelationCount == 0 && !frozenRows && top < theSpread.LastLoadedRow)
			{
				top = theSpread.LastLoadedRow;
			}
			

            // rowIndex counts emitted header rows, including the new-row row, and is the position
            // passed to CreateHeaderRow for layout lookup.
            for (i = top; i < rc; i++)
            {                
                if (sheetView.GetRowVisible(i))
                {                    
					bool nowrender = true;
                    // The frozen part always stops at the frozen bound. For the scrolling part, a
                    // first load (LastLoadedRow 0) sends the first LoadInitRowCount rows.
                    if (theSpread.AllowLoadOnDemand)
                    {
                        // A later incremental load sends up to LoadRowIncrement rows. With paging,
                        // it stops when already loaded visible rows plus emitted rows reach
                        // PageSize minus frozen rows. For example, PageSize 20, 2 frozen rows and
                        // 10 loaded rows stop it when rowIndex reaches 8.
                        if (theSpread.IncrementLoad)
                        {
                            int startRow = System.Math.Max(sheetView.TopRow, theSpread.safari ? 0 : frozRowCount);
                            nowrender =
                                frozenRows ?
                                (i < bottomTrailingFrozRow) :
                                (theSpread.LastLoadedRow == 0 ?
                                (rowIndex < theSpread.LoadInitRowCount) :
                                (rowIndex < theSpread.LoadRowIncrement && (!sheetView.AllowPage ||
                                    GetVisibleRowCount(startRow, theSpread.LastLoadedRow - startRow) + rowIndex < sheetView.PageSize - frozRowCount))
                                );
                        }
                        else
                        {
                            // A later non-incremental load re-sends rows below LastLoadedRow,
                            // capped by the page size less frozen rows when paging is on.
                            nowrender =
                                frozenRows ?
                                (i < bottomTrailingFrozRow) :
                                (theSpread.LastLoadedRow == 0 ?
                                (rowIndex < theSpread.LoadInitRowCount) :
                                (i < theSpread.LastLoadedRow && (!sheetView.AllowPage || rowIndex < sheetView.PageSize - frozRowCount)));
                        }
                    }

                    else
					{
                        // Without load on demand only paging limits the scrolling part; for
                        // example, PageSize 10 with 2 frozen rows stops after 8 rows.
                        nowrender = frozenRows ? (i < bottomTrailingFrozRow) : (sheetView.AllowPage ? (rowIndex < (sheetView.PageSize - frozRowCount)) : true);
					}
					// Breaks instead of skipping, so once a row falls outside the limit no later
					// row is emitted.
					if (!nowrender)
						break ;

					// append a row
					if (theSpread.IsNewRow && sheetView.EditRow == i)
					{                    
						// The pending new row is inserted before the sheet row it occupies, keyed
						// newRow instead of a row index.
						row = new TableRowEx(sheetView, TableRowEx.SpreadPart.RowHeader);
						row.Attributes.Add("RalraNo","rh");
						
                        row.Attributes.Add("FpKey","newRow");
						
						spreadRow.Rows.Add(row);
						if (sheetView.GridLines == GridLines.Both || sheetView.GridLines == GridLines.Horizontal)
                        {
							if (theSpread.RowHeaderVisible && sheetView.CellSpacing == 0) 
							{
								if (firstShown)
								{
                                    if (!IsLastVisibleRow(i, frozenRows ? bottomTrailingFrozRow : rc))
									{
										firstShown = false;
										row.Height = sheetView.GetRowHeight(i);
									} 
									else
									{
										row.Height = sheetView.GetRowHeight(i);
									}

								} 
								else
								{
                                    if (IsLastVisibleRow(i, frozenRows ? bottomTrailingFrozRow : rc) && firstShown == false)
									{
										row.Height = sheetView.GetRowHeight(i);
									} 
									else
									{
										row.Height = sheetView.GetRowHeight(i);
									}          
								}
							} 
							else
							{
								row.Height = sheetView.GetRowHeight(i);
							}
						}
						else
						{
							row.Height = sheetView.GetRowHeight(i);
						}
						// Under firefox in cell layout mode the height is also written as an
						// inline CSS height.
						if (theSpread.firefox && sheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
						{
							row.Attributes.CssStyle.Add("height", row.Height.ToString());
						}
						CreateHeaderRow(i, rowIndex, row, true);
						rowIndex += 1;
					}
					// Group rows get a plain TableRow, while other rows get TableRowEx.
					IGroupSupport model = sheetView.DataModel as IGroupSupport;                    
					if (model != null && model.IsGroup(i))
					{
						row = new TableRow();
					}
					else
					{
						row = new TableRowEx(sheetView, TableRowEx.SpreadPart.RowHeader);
					}					
					row.Attributes.Add("RalraNo","rh");
					// FpKey records the view row index i.
					row.Attributes.Add("FpKey",i.ToString());
					spreadRow.Rows.Add(row);
					if (sheetView.GetRowHeight(i) > 0)
                    {
						if (sheetView.GridLines == GridLines.Both || sheetView.GridLines == GridLines.Horizontal)
                        {
							if (theSpread.RowHeaderVisible && sheetView.CellSpacing == 0) 
							{
								if (firstShown)
								{
                                    if (!IsLastVisibleRow(i, frozenRows ? bottomTrailingFrozRow : rc))
									{
										firstShown = false;
										row.Height = sheetView.GetRowHeight(i);
									} 
									else
									{
										row.Height = sheetView.GetRowHeight(i);
									}
								} 
								else
								{
                                    if (IsLastVisibleRow(i, frozenRows ? bottomTrailingFrozRow : rc) && firstShown == false)
									{
										row.Height = sheetView.GetRowHeight(i);
									} 
									else
									{
										row.Height = sheetView.GetRowHeight(i);
									}             
								}
							} 
							else
							{
								row.Height = sheetView.GetRowHeight(i);
							}
						} 
						else
						{
							row.Height = sheetView.GetRowHeight(i);
						}
					} 
					else
					{
						row.Height = sheetView.GetRowHeight(i);
					}
                    if (theSpread.safari)
                        row.Height = sheetView.GetRowHeight(i);

					// Rows the sheet marks as not sizeable are flagged Sizable=false.
					if (!sheetView.GetRowSizeable(i))
						row.Attributes.Add("Sizable", "false");
                    if (theSpread.firefox && sheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                    {
                        row.Attributes.CssStyle.Add("height", row.Height.ToString());
                    }
					CreateHeaderRow(i, rowIndex, row, false);
					rowIndex += 1;

					// In preview row mode each ordinary data row is followed by a preview header
					// row; group and group footer rows never get one.
					bool showPreviewRow = false;
					if (model != null)
					{
						if (model.IsGroup(i) || model.IsGroupFooter(i)) showPreviewRow = true;
					}
					if (!showPreviewRow && Viewport.IsPreviewRowMode(sheetView))
					{
						TableRow previewRow = new TableRow();
						spreadRow.Rows.Add(previewRow);
						previewRow.Attributes.Add("previewRow", "true");

						CreateHeaderRow(i, rowIndex, previewRow, false, true);
					}

					// In hierarchical view, an expanded row gets one spacer header row per visible
					// child relation.
					bool hasChildView = theSpread.HierarchicalView && sheetView.ChildRelationCount > 0;
					if (hasChildView)
						hasChildView = sheetView.IsRowExpanded(i);
                    
					if (hasChildView)
					{
						for (int childIndex = 0; childIndex < sheetView.ChildRelationCount; childIndex++)
						{
                            RalraNo childSpread = CreateChildSpread(sheetView, i, childIndex);
                            if (childSpread == null)
                                continue;

                            if (!sheetView.GetChildVisible(childSpread.ActiveSheetView))
                                continue;

							row = new TableRow();
							spreadRow.Rows.Add(row);
							cell = new TableCell();
							// Spacer cells take the header's default composite style (row and
							// column -1) and hold a non-breaking space across all row-header
							// columns.
							StyleInfo lsi = sheetView.RowHeaderStyleModel.GetCompositeInfo(-1, -1, -1, null);

							if (lsi.IsPropertySet(SheetStyleProperty.BackColor))
								cell.BackColor = lsi.BackColor;
							if(cell.BackColor != Color.Empty)
                                cell.Attributes.CssStyle.Add("background-color", RalraNo.GetColorValue(cell.BackColor));
							if (lsi.Border != null)
								Border.ApplyBorder(cell, lsi.Border);

							cell.ColumnSpan = sheetView.RowHeader.ColumnCount;
							row.Cells.Add(cell);

							cell.Text = "&nbsp;";

							row.Attributes.Add("Sizable", "false");
							row.Attributes.Add("RalraNo", "rh");
                            // The id joins the model row, the relation index and rh, so it matches
                            // the child spread's id with rh appended.
                            row.ID = sheetView.GetModelRowFromViewRow(i).ToString() + "_" + childIndex + "rh";
						}
					}
				}
			}

			// A new row past the last sheet row is appended after the loop, only in the scrolling
			// part, with the default height from row -1 and index RowCount.
			if (!frozenRows && theSpread.IsNewRow && sheetView.EditRow >= sheetView.RowCount)
			{                    
				row = new TableRowEx(sheetView, TableRowEx.SpreadPart.RowHeader);
				row.Attributes.Add("RalraNo","rh");
				
                row.Attributes.Add("FpKey","newRow");
				
				spreadRow.Rows.Add(row);
				
				row.Height = sheetView.GetRowHeight(-1);
				
				if (theSpread.firefox)
				{
					row.Attributes.CssStyle.Add("height", row.Height.ToString());
				}
				CreateHeaderRow(sheetView.RowCount, rowIndex, row, true);
				rowIndex += 1;
			}

			// Only a top-level spread, or one whose parent has no child relations, gets the filler
			// row below the data, and the frozen part never does.
			if (theSpread.GetParentSpread() == null || theSpread.GetParentSpread().ActiveSheetView.ChildRelationCount == 0)
			{
				if (!frozenRows)
				{
					TableCell noData = null;
					row = new TableRow();
					spreadRow.Rows.Add(row);
					if (theSpread.safari)
					{
						noData = new TableCell();
						row.Cells.Add(noData);
					}

					noData = new TableCell();
					// An unset gray area color falls back to the system control color, while
					// Transparent leaves BackColor unset.
					if (sheetView.HeaderGrayAreaColor.IsEmpty)
						noData.BackColor = System.Drawing.SystemColors.Control;
					else if (sheetView.HeaderGrayAreaColor != Color.Transparent)
						noData.BackColor = sheetView.HeaderGrayAreaColor;
					if (sheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
						noData.ColumnSpan = visibleCols;
					row.Cells.Add(noData);
					
					noData.Attributes.Add("RalraNo", "rowpadding");
					// A custom cursor image URL is prefixed as url('...') before the cursor
					// keyword. A cursor of auto becomes default, and an empty or notset cursor
					// adds no style.
					string cursor = RalraNo.EnumConvorterToString(theSpread.ActiveSheetView.GrayAreaCursorType);
					if (theSpread.ActiveSheetView.GrayAreaCursorImageUrl != null &&
						theSpread.ActiveSheetView.GrayAreaCursorImageUrl.Length > 0)
					{
						cursor = "url('" + theSpread.ActiveSheetView.GrayAreaCursorImageUrl +
						"')" + cursor;
					}
					if(cursor.ToLowerInvariant() == "auto")
						cursor = "default";
					if (cursor.Length > 0 && cursor != "notset")
						noData.Attributes.CssStyle.Add("cursor", cursor);
					noData.Attributes.CssStyle.Add(HtmlTextWriterStyle.BackgroundImage, ((theSpread.safari || theSpread.firefox) ? "none" : ""));
					if (!(theSpread.safari || theSpread.firefox))
						noData.Attributes.CssStyle.Add(HtmlTextWriterStyle.Filter, "");
					// The 999-pixel filler height is skipped only when the site is in design mode
					// and the spread height is a percentage.
					if (theSpread.Site == null || !theSpread.Site.DesignMode || theSpread.Height.Type != UnitType.Percentage)
						row.Height = Unit.Pixel(999);
					if (theSpread.safari)
					{
						noData.Attributes.CssStyle.Add("height", "1000px");
 						noData.Attributes.CssStyle.Add("border-left", "0px");
					} else if (theSpread.firefox) {
						noData.Attributes.CssStyle.Add("background-color", RalraNo.GetColorValue(noData.BackColor));
						row.Attributes.CssStyle.Add("height", "1000px");
					}
			
				}
			}
			BackColor = theSpread.BackColor;
		}
        /// <summary>
        /// Returns the child spread for a view row and relation. A spread found by id (model row,
        /// underscore, relation index) is reused; otherwise a new one is created and registered.
        /// Returns null when there is no child view at that row. Any row span in the cells or row
        /// header throws InvalidOperationException first.
        /// </summary>
        private RalraNo CreateChildSpread(SheetView theView, int row, int relationIndex)
        {
            IEnumerator iterSpans = theView.SpanModel.GetEnumerator(0, 0, theView.RowCount, theView.ColumnCount);
            for (; iterSpans.MoveNext(); )
            {
		        CellRange r  = (CellRange) iterSpans.Current;
                if (r.RowCount > 1)
                {
                    throw new InvalidOperationException("The row span is not supported for hierarchical view!");
                }
            }
            iterSpans = theView.RowHeaderSpanModel.GetEnumerator(0, 0, theView.RowCount, theView.RowHeaderColumnCount);
            for (; iterSpans.MoveNext(); )
            {
		        CellRange r  = (CellRange) iterSpans.Current;
                if (r.RowCount > 1)
                {
                    throw new InvalidOperationException("The row span is not supported for hierarchical view!");
                }
            }
            string id = theView.GetModelRowFromViewRow(row) + "_" + relationIndex;
            RalraNo childSpread = theSpread.FindChildSpread(id);
            if (childSpread == null)
            {
                SheetView childView = theView.GetChildView(row, relationIndex);
                if (childView == null)
                {
                    return null;
                }
                childSpread = new RalraNo();
                childSpread.ID = id;
                childSpread.Sheets.Add(childView);
                childSpread.Sheets[0].IsTrackingViewState = true;
                childSpread.HierarchicalView = true;
                theSpread.AddChildSpread(childSpread);
            }
            else
            {
                SheetView childView = theView.GetChildView(row, relationIndex);
                if (childView == null)
                {
                    return null;
                }
                // A reused child spread whose active sheet is not the current child view has its
                // sheets replaced by that view.
                if (childSpread.ActiveSheetView != childView)
                {
                    childSpread.Sheets.Clear();
                    childSpread.Sheets.Add(childView);
                }
            }
            // Every call, for new and reused children alike, re-applies the parent's styles,
            // header width and grid settings, turns off paging and the command bar, then notifies
            // the top spread.
            childSpread.CommandBar.Visible = false;
            childSpread.EnableClientScript = theSpread.EnableClientScript;
            childSpread.EncodeValue = theSpread.EncodeValue;
            childSpread.Sheets[0].AllowPage = false;
            childSpread.Sheets[0].ColumnHeader.DefaultStyle.CopyFrom(theSpread.ActiveSheetView.ColumnHeader.DefaultStyle);
            childSpread.Sheets[0].RowHeader.DefaultStyle.CopyFrom(theSpread.ActiveSheetView.RowHeader.DefaultStyle);
            childSpread.Sheets[0].DefaultStyle.CopyFrom(theSpread.ActiveSheetView.DefaultStyle);
            
            childSpread.Sheets[0].RowHeader.Width = theSpread.ActiveSheetView.RowHeader.Width;
            childSpread.Sheets[0].SheetCornerStyle.CopyFrom(theSpread.ActiveSheetView.SheetCornerStyle);
            childSpread.Sheets[0].GridLineColor = theSpread.ActiveSheetView.GridLineColor;
            childSpread.Sheets[0].GridLines = theSpread.ActiveSheetView.GridLines;
            theSpread.GetTopSpread().OnChildViewCreated(childSpread.Sheets[0], childSpread.Pager);
            return childSpread;
        }
        /// <summary>
        /// True only when r is visible and is the last visible row below rc. The downward scan
        /// stops at row 0; for example, rc 5 with rows 3 and 4 hidden returns true for r 2.
        /// </summary>
        private bool IsLastVisibleRow(int r, int rc)
        {
            SheetView sheetView = theSpread.ActiveSheetView;
            if (r < 0 || r >= rc)
                return false;
            if (sheetView.GetRowVisible(r) == false)
            {
                return false;
            }
            int curr = rc - 1;
            while (!sheetView.GetRowVisible(curr) && curr > 0)
                curr--;
            return r == curr;
        }

		protected void CreateHeaderRow(int index, int visibleRowIndex, TableRow row, bool newRow)
		{
			CreateHeaderRow(index, visibleRowIndex, row, newRow, false);
		}
		protected void CreateHeaderRow(int index, int visibleRowIndex, TableRow row, bool newRow, bool previewRowHeader)
        {            
			SheetView sheetView = theSpread.ActiveSheetView;
			RowHeaderCell cell = null;
			StyleInfo lsi = new StyleInfo();
			int start,end,j;
			// The loop covers RowHeader.ColumnCount header columns, starting at firstCol.
			start = sheetView.firstCol;			
			end = sheetView.RowHeader.ColumnCount;
            int viewIdx = 0;

			if (theSpread.safari)
			{
				cell = new RowHeaderCell(theSpread);
				row.Cells.Add(cell);
			}

			bool bLoadHeight = false;
			// Hidden header columns are skipped only in cell layout mode, and in row template mode
			// only the last column produces a cell.
			for (j = start; j < end + start; j++)
			{
	
				if ( sheetView.RowHeaderColumnAxisModel.GetVisible(j) || sheetView.LayoutMode != SheetView.LayoutModeType.CellLayoutMode )
				{
					if (!(sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode) || j == (end + start - 1))
					{
						// With incremental loading past the frozen rows, count is the number of
						// visible rows already loaded from the first scrolling row, and it is
						// added to visibleRowIndex for span lookup.
						int count = 0;
						if (theSpread.IncrementLoad && sheetView.ChildRelationCount == 0 && !frozenRows && theSpread.LastLoadedRow > (sheetView.ColumnCount == 0 ? 0 : sheetView.FrozenRowCount))
						{
							int bottomFrozRow = (sheetView.ColumnCount == 0 ? 0 : sheetView.FrozenRowCount);
							int startRow = System.Math.Max(sheetView.TopRow, theSpread.safari ? 0 : bottomFrozRow);
							count = GetVisibleRowCount(startRow, theSpread.LastLoadedRow - startRow);
						}

                        CellRange range = null;
                        IGroupSupport model = sheetView.DataModel as IGroupSupport;
                        if (sheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode
                            || (model != null && model.IsGroup(index))
                            )
                        {
                            // viewIdx is the position among emitted header columns. A cell covered
                            // by a span that starts elsewhere is skipped and only advances
                            // viewIdx, while the anchor cell later gets RowSpan and ColumnSpan.
                            range = rowHeaderLayoutModel.Find(count + visibleRowIndex, viewIdx);
                            // In preview row mode a multi-row span is cut to its first row, and
                            // rows below that first row get no span.
                            if (Viewport.IsPreviewRowMode(sheetView) && (range != null) && (range.RowCount > 1))
                            {
                                if (range.Row != count + visibleRowIndex)
                                {
                                    range = null;
                                }
                                else
                                {
                                    range = new CellRange(range.Row, range.Column, 1, range.ColumnCount);
                                }
                            }                                
                            if (range != null && (range.RowCount > 1 || range.ColumnCount > 1))
                            {
                                if (range.Row != count + visibleRowIndex || range.Column != viewIdx)
                                {
                                    viewIdx++;
                                    continue;
                                }
                            }
                        }

                        cell = new RowHeaderCell(theSpread);
						row.Cells.Add(cell);
						bool bSafari = theSpread.safari;
                        // Under safari only the first created cell copies the row height.
                        if (bSafari && !bLoadHeight)
                        {							
							bLoadHeight = true;
                            cell.Height = row.Height;
                        }
						// lsi is reused and reset for each cell. A new row takes the column's
						// default style (row -1) and no label. Other rows use the model row and an
						// alternating index of index modulo AltRowCount.
						lsi.Reset();
						if (newRow)
						{
							sheetView.RowHeaderStyleModel.GetCompositeInfo(-1, j,-1, lsi);
                            cell.CreateHeaderCell(index, j, lsi, null, true);
						} 
						else
						{
							sheetView.RowHeaderStyleModel.GetCompositeInfo(sheetView.GetModelRowFromViewRow(index), j, index % sheetView.RowHeaderStyleModel.AltRowCount, lsi);
							if (previewRowHeader)
							{
								cell.CreateHeaderCell(index, j, lsi, null, false, true);
							}
							else
							{
								string label = sheetView.GetRowLabel(index, j);
								cell.CreateHeaderCell(index, j, lsi, label, false);
							}
						}
                        if (range != null)
                        {
                            if (range.RowCount > 1 || range.ColumnCount > 1)
                            {
                                if (range.Row == count + visibleRowIndex && range.Column == viewIdx)
                                {
                                    cell.RowSpan = range.RowCount;
                                    cell.ColumnSpan = range.ColumnCount;
                                    cell.Attributes.Add("col", j.ToString());
                                    cell.Attributes.Add("scol", (viewIdx + start).ToString());
                                }
                            }
                        }
                        viewIdx++;
					}
				}
			}
		}
		/// <summary>
		/// Drops earlier controls and child view state, then rebuilds only if this spread and every
		/// parent up the chain has at least one sheet.
		/// </summary>
		protected override void OnPreRender(EventArgs e) 
		{			
			this.Controls.Clear();
			ClearChildViewState();
			RalraNo spread = theSpread;
			bool hasSheet = !(spread == null);
			while (spread != null)
			{
				if (spread.Sheets.Count == 0)
				{
					hasSheet = false;
					break;
				}
				spread = spread.GetParentSpread();
			}
			if (hasSheet)
				CreateControl(false);
			base.OnPreRender(e);	
		}
    }
}
