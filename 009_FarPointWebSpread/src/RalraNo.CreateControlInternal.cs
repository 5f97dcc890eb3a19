/*
 * Builds the server-side HTML table that lays out the spreadsheet control for non-Firefox
 * rendering; Firefox without Safari is handed to a separate builder. Rows are added top to bottom:
 * a hidden sizing row, then an optional title bar, top pager, group bar, top command bar and
 * hierarchy bar, then the column header row, the body row holding the row header and viewports,
 * the column footer, and finally the bottom command bar and bottom pager. Widths and heights are
 * worked out along the way in two running values, `w` and `h`, which give the main viewport the
 * space left over when the control is sized in pixels. Last, the method stamps the outer control
 * with CSS and custom attributes that the client-side script reads, including a behavior file URL
 * when the page is not a callback.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Web.Caching;
using System.Security.Cryptography;
using System.Text;

using FarPoint.Web.Spread.Model;
using System.Globalization;
using System.Web.UI.HtmlControls;
using FarPoint.Web.Spread.Design;
using FarPoint.Excel;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Spread control.
	/// </summary>
	[ToolboxBitmapAttribute(typeof(RalraNo),"RalraNo4.bmp")]
	[ToolboxData("<{0}:RalraNo Width=400 Height=200 BorderColor=\"Black\" BorderStyle=\"Solid\" BorderWidth=\"1px\" runat=server><CommandBar ButtonShadowColor=\"ControlDark\" ButtonFaceColor=\"Control\" ButtonHighlightColor=\"ControlLightLight\" BackColor=\"Control\"></CommandBar><Sheets><{0}:SheetView SheetName=\"Sheet1\"></{0}:SheetView></Sheets></{0}:RalraNo>")]
	[LicenseProvider(typeof(SpreadSoftwareSecureLicenseProvider))]
	[DefaultEvent("UpdateCommand")]
	[ParseChildren(true)]
	[Designer(typeof(SpreadDesigner))]
    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
	{
		/// <summary>
		/// Returns the outer table. The method also sets the `viewport` field and adds attributes
		/// and CSS to this control itself. The frozen flags decide whether extra header, viewport
		/// and footer cells are created, so they must be settled before any row is built.
		/// </summary>
		private Table CreateControlInternal(bool designMode)
		{
            // Firefox without Safari follows a separate layout path. For the rest of this method,
            // `firefox` can only be true when `safari` is true as well.
            if (firefox && !safari) return CreateControlInternalFirefox(designMode);
            int frozenColumns = ActiveSheetView.FrozenColumnCount;
            int frozenRows = ActiveSheetView.FrozenRowCount;
            // Freezing is turned off in the designer, on the Firefox path, and for a sheet with no
            // columns. In those cases the frozen counts become 0 and the loops below leave both
            // flags false.
            if (designMode || firefox || ActiveSheetView.ColumnCount == 0)
            {
                frozenColumns = frozenRows = 0;
            }

            // A frozen column region is built only if at least one of the frozen columns is
            // visible. For example, freezing two columns that are both hidden gives no frozen
            // cell.
            bool frozenCol = false;
            for (int i = 0; i < frozenColumns; i++)
            {
                if (ActiveSheetView.GetColumnVisible(i))
                {
                    frozenCol = true;
                    break;
                }
            }

            // The same rule applies to rows: a frozen row region needs at least one visible frozen
            // row.
            bool frozenRow = false;
            for (int i = 0; i < frozenRows; i++)
            {
                if (ActiveSheetView.GetRowVisible(i))
                {
                    frozenRow = true;
                    break;
                }
            }


            new Appearance();
            Table outterTable = null;
                IsUpperLevel(); 
                if (firefox)
            {
                outterTable = new TopTable(this);
            }
            else
            {
                outterTable = new System.Web.UI.WebControls.Table();
            }

			// `cols` is the number of grid columns in the outer table: one for the viewport, plus
			// one for the row header and one for the frozen columns. For example, with a row
			// header and frozen columns it is 3. The full-width rows below use the same count as
			// their ColumnSpan.
			int cols = 1;
			if (RowHeaderVisible) cols++;
            if (ActiveSheetView != null)
            {
                if (frozenCol) cols++;
            }

			outterTable.Attributes.Add("COLS", cols.ToString());// add this attribute for scroll speed
 			outterTable.CellPadding = 0;
			outterTable.CellSpacing = 0;
			outterTable.BorderWidth = 0;
		    outterTable.BorderStyle = BorderStyle.Solid;
			// With `table-layout: fixed`, the browser takes column widths from the first row
			// rather than from cell content. That is why the hidden sizing row below carries the
			// widths.
			outterTable.Attributes.CssStyle.Add("border-collapse", "separate");
            outterTable.Attributes.CssStyle.Add("TABLE-LAYOUT", "fixed");

            // A back color is applied only when the sheet sets a real color. Empty or transparent
            // leaves the table without one.
            if (ActiveSheetView.BackColor != Color.Transparent && ActiveSheetView.BackColor != Color.Empty)
                outterTable.BackColor = ActiveSheetView.BackColor;

			TableRow tr;
			TableCell tc;
			// `w` and `h` start as the control's Width and Height values cast to int whatever
			// their unit. They are later applied to the viewport only when the unit is pixels.
			int w = (int)Width.Value;
			int h = (int)Height.Value;

			//for test page
           
			tr = new TableRow();
            // This first row is never displayed and has zero height. Its cells hold the widths of
            // the row header, frozen and viewport columns, which the fixed table layout then uses
            // for every row below.
            outterTable.Rows.Add(tr);//for test page
			tr.Attributes.CssStyle.Add("display", "none");
			tr.Height = Unit.Pixel(0);
			int rowHeaderWidth = 0;
            int frozenColWidth = 0;

			// The row header sizing cell is also created for a spread nested under a parent
			// spread, even when its own row headers are hidden.
			if (RowHeaderVisible || GetParentSpread() != null)
			{
				tc = new TableCell();
				tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
				tr.Cells.Add(tc);
				tc.Text = "h";
                if (ActiveSheetView != null)
                {
                    // In cell layout, the width is the sum of the visible row header columns. In
                    // row template layout, only the last row header column's size counts. One
                    // CellSpacing is added at the end. For example, two visible 20px columns with
                    // spacing 1 give 41.
                    if (RowHeaderVisible)
                    {
                        for (int i = 0; i < ActiveSheetView.RowHeaderDataModel.ColumnCount; i++)
                        {
                            if (ActiveSheetView.RowHeaderColumnAxisModel.GetVisible(i) && ActiveSheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                            {
                                rowHeaderWidth += ActiveSheetView.RowHeaderColumnAxisModel.GetVisible(i) ? ActiveSheetView.RowHeaderColumnAxisModel.GetSize(i) : 0;
                            }
                            else if (ActiveSheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode && i == (ActiveSheetView.RowHeaderDataModel.ColumnCount - 1))
                            {
                                rowHeaderWidth += ActiveSheetView.RowHeaderColumnAxisModel.GetSize(i);
                            }
                        }
                        rowHeaderWidth += ActiveSheetView.CellSpacing;
                    }
                    tc.Width = rowHeaderWidth;
                    // The row header width comes out of the width left for the viewport: 400 wide
                    // with a 41px header leaves 359.
                    w = (int)Width.Value - rowHeaderWidth;
                }
                else
                {
                    // With no active sheet, the control's own RowHeaderWidth property supplies the
                    // width instead.
                    tc.Width = RowHeaderWidth;
                    w = (int)Width.Value - RowHeaderWidth;
                }
			}

			if (frozenCol)
			{
				tc = new TableCell();
				tc.ID = "hidencol2";
				tr.Cells.Add(tc);
				tc.Text = "h";
                frozenColWidth = 0;
                // The frozen width is each visible frozen column's width plus one CellSpacing. For
                // example, two 100px columns with spacing 1 give 202, which is also taken from
                // `w`.
                for (int i = 0; i < frozenColumns; i++)
                {
                    if (ActiveSheetView.GetColumnVisible(i))
                        frozenColWidth += ActiveSheetView.GetColumnWidth2(i) + ActiveSheetView.CellSpacing;
                }
                w -= frozenColWidth;
				tc.Width = frozenColWidth;
			}

			// This sizing cell gets no width, so under fixed layout it takes whatever table width
			// remains for the viewport column.
			tc = new TableCell();
            tc.ID = "hidencol3";
			tr.Cells.Add(tc);
			tc.Text = "h";

			TitleBar titleBar = null;
            // The title bar appears when either the control's or the active sheet's title is
            // visible. It spans every grid column.
            if (TitleInfo.Visible || ActiveSheetView.TitleInfo.Visible)
            {
                titleBar = new TitleBar(this, designMode);
                titleBar.ID = "titleBar";
                tc = new TableCell();
                tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
                tc.ColumnSpan = cols;
                tc.Controls.Add(titleBar);
                tr = new TableRow();
                tr.Cells.Add(tc);
                outterTable.Rows.Add(tr);
            }

			Pager pagerTop = null, pagerBottom = null;
			if (ActiveSheetView != null && ActiveSheetView.AllowPage)
			{
				// A top pager row is added for the Top, TopBottom and TopCommandBar positions. Its
				// height is deducted from `h` further down, not here.
				if (Pager.Position == PagerPosition.Top || Pager.Position == PagerPosition.TopBottom || Pager.Position == PagerPosition.TopCommandBar)
				{
					pagerTop = new Pager(this, designMode, true);
					pagerTop.ID = "pager1";
					tr = new TableRow();
					outterTable.Rows.Add(tr);
					tr.Cells.Add(pagerTop);
					int cs = 1;
                    if (frozenCol)
						cs++;
					if (RowHeaderVisible)
						cs++;
					pagerTop.ColumnSpan = cs;

				}
			}

            SSPanel groupBar = null;
			// The group bar uses the sheet's group bar height and color and spans every grid
			// column.
			if (GroupBarVisible && ActiveSheetView != null)
			{
				groupBar = new GroupBar(this);
				groupBar.ID = "groupBar";
				groupBar.Height = ActiveSheetView.GroupBarHeight;
				groupBar.BackColor = ActiveSheetView.GroupBarBackColor;
				tr = new TableRow();
				outterTable.Rows.Add(tr);
				tc = new TableCell();
				tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
				tr.Cells.Add(tc);
				tc.Controls.Add(groupBar);
				int cs = 1;
				if (frozenCol)
					cs++;
				if (RowHeaderVisible)
					cs++;
				tc.ColumnSpan = cs;
			}


            bool tabCommandBarOnBottom = true;
            tabCommandBarOnBottom = this.CommandBarOnBottom;
            int commandBarHeight = 27;
			CommandBar commandBarTop = null;
            // A command bar is placed above the grid only when the bar is not configured for the
            // bottom. It is shown if the bar is visible or the tab policy needs tabs: Always, or
            // AsNeeded with more than one tab.
            if (!tabCommandBarOnBottom)
            {
                if (this.CommandBar.Visible || Tab.TabControlPolicy == TabControlPolicy.Always || (Tab.TabControlPolicy == TabControlPolicy.AsNeeded && Tab.Count > 1))
                {
                    commandBarTop = new CommandBar(this, designMode);
                    commandBarTop.ID = "commandBar";
                    if (designMode && Pager.Position != PagerPosition.Bottom && Pager.Position != PagerPosition.TopBottom)
                    {
                        commandBarTop.Height = 60;
                    }
                    // The bar is made as wide as the control minus the left and right borders.
                    // This happens only when that difference is positive.
                    if ((int)Width.Value > GetBorderWidth() * 2)
                    {
                        commandBarTop.Width = (int)Width.Value - GetBorderWidth() * 2;
                    }
                    tr = new TableRow();
                    if (firefox)
                    {
                        tr.Attributes.CssStyle.Add("background-color", GetColorValue(this.CommandBar.BackColor));
                    }
                    else
                    {
                        tr.BackColor = this.CommandBar.BackColor;
                    }
                    outterTable.Rows.Add(tr);
                    tc = new TableCell();
                    tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
                    int cs = 1;
                    if (frozenCol)
                        cs++;
                    if (RowHeaderVisible)
                        cs++;
                    tc.ColumnSpan = cs;
                    tc.Attributes.Add("align", "left");
                    tr.Cells.Add(tc);
                    tc.Controls.Add(commandBarTop);
                    // For text or link buttons, the bar height is picked from the font size
                    // keyword, for example Large gives 43. A size with no entry, and image
                    // buttons, keep the default of 27.
                    if (this.CommandBar.ButtonType != ButtonType.ImageButton)
                    {
                        if (this.CommandBar.Font.Size.Type == FontSize.XXSmall)
                            commandBarHeight = 23;
                        else if (this.CommandBar.Font.Size.Type == FontSize.Small)
                            commandBarHeight = 30;
                        else if (this.CommandBar.Font.Size.Type == FontSize.Larger)
                            commandBarHeight = 33;
                        else if (this.CommandBar.Font.Size.Type == FontSize.Medium)
                            commandBarHeight = 33;
                        else if (this.CommandBar.Font.Size.Type == FontSize.Large)
                            commandBarHeight = 43;
                        else if (this.CommandBar.Font.Size.Type == FontSize.XLarge)
                            commandBarHeight = 57;
                        else if (this.CommandBar.Font.Size.Type == FontSize.XXLarge)
                            commandBarHeight = 85;
                    }
                    commandBarTop.Height = commandBarHeight;
                }
            }

            // The index is range-checked before `Sheets` is read. A hierarchy bar is shown only
            // when the active sheet has a child view.
            bool spreadIsParent = ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < Sheets.Count && Sheets[ActiveSheetViewIndex].ChildView != null;
			HierBar hierBar;
			if (spreadIsParent)
			{
				hierBar = new HierBar(this, designMode);
				hierBar.ID = "hierBar";
				tr = new TableRow();
				outterTable.Rows.Add(tr);
				tr.Cells.Add(hierBar);
				int cs = 1;
				if (frozenCol) cs++;
				if (RowHeaderVisible) cs++;
				hierBar.ColumnSpan = cs;
			}
			SpreadSheetCorner corner = null;
			SpreadColumnHeader columnHeader = null;
			if (ColumnHeaderVisible)
			{
				tr = new TableRow();
				outterTable.Rows.Add(tr);
				int rowHeaderHeight = 0;
                // In cell layout, the header height sums each visible column header row plus one
                // CellSpacing. For example, two 20px rows with spacing 1 give 42.
                for (int k = 0; k < ActiveSheetView.ColumnHeader.RowCount; k++)
                {
                    if (ActiveSheetView.ColumnHeaderRowAxisModel.GetVisible(k) && ActiveSheetView.LayoutMode==SheetView.LayoutModeType.CellLayoutMode)
                        rowHeaderHeight += (ActiveSheetView.ColumnHeaderRowAxisModel.GetVisible(k) ? ActiveSheetView.ColumnHeaderRowAxisModel.GetSize(k) : 0) + ActiveSheetView.CellSpacing;
                }
                // In row template layout, the template's visible layout rows are summed instead,
                // again adding CellSpacing for each row.
                if (ActiveSheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                {
                    for (int k = 0; k < ActiveSheetView.RowTemplate.RowCount; k++)
                    {
                        if(ActiveSheetView.RowTemplate.LayoutRowAxisModel.GetVisible(k))
                            rowHeaderHeight += (ActiveSheetView.RowTemplate.LayoutRowAxisModel.GetVisible(k) ? ActiveSheetView.RowTemplate.LayoutRowAxisModel.GetSize(k) : 0) + ActiveSheetView.CellSpacing;
                    }
                }
                tr.Height = rowHeaderHeight;
                // The corner sits above the row header. It is given the header height and the row
                // header width plus one extra CellSpacing.
                if (RowHeaderVisible || GetParentSpread() != null)
				{
					tc = new TableCell();
					tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
					tr.Cells.Add(tc);
					tc.VerticalAlign = VerticalAlign.Top;
					corner = new SpreadSheetCorner(this, designMode);
					corner.AllowTableCorner = ActiveSheetView.AllowTableCorner;
					corner.ID = "corner";
					tc.Controls.Add(corner);
					corner.Height = rowHeaderHeight;
					corner.Width = rowHeaderWidth + ActiveSheetView.CellSpacing;
				}

				// Above the frozen columns sits a separate frozen column header with overflow
				// visible. Its cell has the same width as the frozen sizing cell.
				if (frozenCol)
				{
					tc = new TableCell();
					tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
					tr.Cells.Add(tc);
					tc.VerticalAlign = VerticalAlign.Top;
					tc.HorizontalAlign = HorizontalAlign.Left;
					tc.Width = frozenColWidth;
					columnHeader = new SpreadColumnHeader(this, designMode, true);
					columnHeader.ID = "frozColHeader";
					columnHeader.Height = rowHeaderHeight;
					columnHeader.Attributes.CssStyle.Add("overflow", "visible");
					tc.Controls.Add(columnHeader);

				}

				tc = new TableCell();
				tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
				tr.Cells.Add(tc);
				tc.VerticalAlign = VerticalAlign.Top;
				tc.HorizontalAlign = HorizontalAlign.Left;
				columnHeader = new SpreadColumnHeader(this, designMode);
				columnHeader.ID = "colHeader";

                // The scrolling column header gets the remaining width only when `w` is positive
                // and the control's width is in pixels.
                if (w > 0)
                {
                    if (Width.Type == UnitType.Pixel)
                        columnHeader.Width = w;
                }
                columnHeader.Height = rowHeaderHeight;
                // A Firefox child spread whose parent sheet has child relations lets its header
                // overflow. Every other case clips it.
                if (firefox && GetParentSpread() != null && GetParentSpread().ActiveSheetView.ChildRelationCount > 0)
                {
                    columnHeader.Attributes.CssStyle.Add("overflow", "visible");
                }
                else
                {
                    columnHeader.Attributes.CssStyle.Add("overflow", "hidden");
                }
				// Only spreads below the top spread get a gray-area cursor on the header cell. A
				// configured image URL is put before the named cursor as a CSS fallback list,
				// `auto` becomes `default`, and an empty or `notset` value adds no cursor style.
				if (GetTopSpread() != this)
				{

					string cursorType = EnumConvorterToString(ActiveSheetView.GrayAreaCursorType);
					if (ActiveSheetView.GrayAreaCursorImageUrl != null && ActiveSheetView.GrayAreaCursorImageUrl.Length > 0)
					{
						cursorType = "url('" + ActiveSheetView.GrayAreaCursorImageUrl + "')," + cursorType;
					}
					if (cursorType.ToLowerInvariant() == "auto") 
						cursorType = "default";
					if (cursorType.Length > 0 && cursorType != "notset") 
						tc.Attributes.CssStyle.Add("cursor", cursorType);
				}
				tc.Controls.Add(columnHeader);
				
				//Add the remainder of the height into the viewport.
				h = (int)Height.Value - rowHeaderHeight;
			}


			SpreadRowHeader rowHeader = null;
			// This row holds the row header and the viewports. When there is frozen content, `tr`
			// is later switched to a row of an inner table, so the viewport cells added below land
			// there and not in this row.
			tr = new TableRow();
			outterTable.Rows.Add(tr);
            if (RowHeaderVisible || GetParentSpread() != null)       
            {
				// With frozen rows, the row header cell holds a two-row table. The frozen row
				// header is on top with overflow visible, and the scrolling row header is below it
				// with overflow clipped.
				if (frozenRow)
				{
					tc = new TableCell();
					tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
					tr.Cells.Add(tc);
					tc.VerticalAlign = VerticalAlign.Top;
					tc.HorizontalAlign = HorizontalAlign.Left;
					Table table1 = new Table();
					table1.CellPadding = 0;
					table1.CellSpacing = 0;
					table1.BorderWidth = 0;
					tc.Controls.Add(table1);

					TableRow tr1 = new TableRow();
					table1.Rows.Add(tr1);
					TableCell dc1 = new TableCell();
					tr1.Cells.Add(dc1);

					dc1.VerticalAlign = VerticalAlign.Top;
					dc1.HorizontalAlign = HorizontalAlign.Left;
					rowHeader = new SpreadRowHeader(this, designMode, true);
					rowHeader.ID = "frozRowHeader";
					rowHeader.Width = rowHeaderWidth + ActiveSheetView.CellSpacing;
					rowHeader.Attributes.CssStyle.Add("overflow", "visible");
					dc1.Controls.Add(rowHeader);

					tr1 = new TableRow();
					table1.Rows.Add(tr1);
					dc1 = new TableCell();
					tr1.Cells.Add(dc1);
					dc1.VerticalAlign = VerticalAlign.Top;
					dc1.HorizontalAlign = HorizontalAlign.Left;
					rowHeader = new SpreadRowHeader(this, designMode);
					rowHeader.ID = "rowHeader";
                    // Under Safari the row header is made one pixel wider. This changes
                    // `rowHeaderWidth` itself, so the later use of that value is wider as well.
                    if (safari) rowHeaderWidth++;
					rowHeader.Width = rowHeaderWidth + ActiveSheetView.CellSpacing;
					rowHeader.Attributes.CssStyle.Add("overflow", "hidden");
					dc1.Controls.Add(rowHeader);
				}
				else
				{
					tc = new TableCell();
					tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
					tr.Cells.Add(tc);
					tc.VerticalAlign = VerticalAlign.Top;
					tc.HorizontalAlign = HorizontalAlign.Left;
					rowHeader = new SpreadRowHeader(this, designMode);
					rowHeader.ID = "rowHeader";
                    if (safari) rowHeaderWidth++;
					rowHeader.Width = rowHeaderWidth + ActiveSheetView.CellSpacing;
					rowHeader.Attributes.CssStyle.Add("overflow", "hidden");
					tc.Controls.Add(rowHeader);
				}
			}
			

			// When anything is frozen, one cell holds two layers. The first is a hidden,
			// relatively positioned `scrollvp` panel that carries the scrollbar colors, and the
			// scroll policy for a top-level spread. The second is an absolutely positioned
			// `vpholder` holding a table of viewports. The cell spans both the frozen and the
			// scrolling grid columns.
			if (frozenRow || frozenCol)
			{
				tc = new TableCell();
				tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
				tr.Cells.Add(tc);
				tc.VerticalAlign = VerticalAlign.Top;
				tc.HorizontalAlign = HorizontalAlign.Left;
				tc.Wrap = false;
				if (frozenCol)
					tc.ColumnSpan = 2;	// refers to the cell of the frozen column and the cell of viewport.0
				Panel scrollvp = new Panel();// put sync scoller in front
				scrollvp.ID = "scrollvp";
				tc.Controls.Add(scrollvp);
				scrollvp.Attributes.CssStyle.Add("position", "relative");
                scrollvp.Attributes.CssStyle.Add("display", "none");
                ApplyScrollbarColors(scrollvp);
				if (GetParentSpread() == null)
				{
					ApplyScrollbarPolicy(scrollvp);
				}
               
				// The `dummy` panel fills the scroll panel at 100% width and height.
				Panel dummy = new Panel();
				dummy.ID = "dummy";
				scrollvp.Controls.Add(dummy);

				dummy.Width = Unit.Percentage(100);
				dummy.Height = Unit.Percentage(100);

				Panel holder = new Panel();
				holder.ID = "vpholder";
				holder.Attributes.CssStyle.Add("position", "absolute");
				tc.Controls.Add(holder);

				Table table = new Table();
				table.BorderWidth = 0;
				table.CellPadding = 0;
				table.CellSpacing = 0;
				holder.Controls.Add(table);

				// The first inner row holds the frozen row viewports. `vp0` covers the frozen
				// corner and is added only when columns are also frozen; `vp1` covers the frozen
				// rows over the scrolling columns.
				if (frozenRow)
				{
					tr = new TableRow();
					table.Rows.Add(tr);
					if (frozenCol)
					{
						tc = new TableCell();
						tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
						tc.VerticalAlign = VerticalAlign.Top;
						tc.HorizontalAlign = HorizontalAlign.Left;
						tr.Cells.Add(tc);
						Viewport viewport0 = new Viewport(this, designMode, 0);
						viewport0.ID = "vp0";
						tc.Controls.Add(viewport0);
					}

					tc = new TableCell();
					tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
					tr.Cells.Add(tc);
					tc.VerticalAlign = VerticalAlign.Top;
					tc.HorizontalAlign = HorizontalAlign.Left;
					Viewport viewport1 = new Viewport(this, designMode, 1);
					viewport1.ID = "vp1";
					tc.Controls.Add(viewport1);
				}
				// `tr` now points at the second inner row. The frozen column viewport and the main
				// viewport are added to it, below `vp0` and `vp1`.
				tr = new TableRow();
				table.Rows.Add(tr);

			}


			// `vp2` shows the frozen columns beside the main viewport.
			if (frozenCol)
			{
				tc = new TableCell();
				tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
				tr.Cells.Add(tc);
				tc.VerticalAlign = VerticalAlign.Top;
				tc.HorizontalAlign = HorizontalAlign.Left;

				Viewport viewport2 = new Viewport(this, designMode, 2);
				viewport2.ID = "vp2";
				tc.Controls.Add(viewport2);
			}




			tc = new TableCell();
			tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
			tc.HorizontalAlign = HorizontalAlign.Left;
			tr.Cells.Add(tc);
			tc.VerticalAlign = VerticalAlign.Top;
            // The main viewport is stored in the `viewport` field. Its size is set near the end of
            // this method, and the design-mode row height step below reaches its grandparent row
            // through it.
            viewport = new Viewport(this, designMode);
            // A top-level spread, or a child whose parent sheet has no child relations, either
            // clips the main viewport when something is frozen, because scrolling then goes
            // through `scrollvp`, or applies the normal scrollbar policy. Any other child lets
            // content overflow.
            if (GetParentSpread() == null || GetParentSpread().ActiveSheetView.ChildRelationCount==0)
            {
                if (frozenRow || frozenCol)
                {
                    viewport.Attributes.CssStyle.Add("overflow", "hidden");
                }
                else
                {
                    ApplyScrollbarPolicy(viewport);
                }
            }
            else
            {
                viewport.Attributes.CssStyle.Add("overflow", "visible");
            }
            viewport.ID = "view";
			tc.Controls.Add(viewport);

			SpreadSheetCorner footerCorner = null;
			SpreadColumnFooter footerColumn = null;
			if (ColumnFooterVisible)
			{
				tr = new TableRow();
				outterTable.Rows.Add(tr);
				int footerRowHeight = 0;
				// In cell layout, the footer height sums each visible footer row plus CellSpacing.
				// In row template layout, each visible footer row adds the template's total row
				// height plus CellSpacing for each visible template row.
				for (int k = 0; k < ActiveSheetView.ColumnFooter.RowCount; k++)
				{
					if (ActiveSheetView.ColumnFooterRowAxisModel.GetVisible(k))
					{
						if (ActiveSheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
						{
							footerRowHeight += (ActiveSheetView.ColumnFooterRowAxisModel.GetVisible(k) ? ActiveSheetView.ColumnFooterRowAxisModel.GetSize(k) : 0) + ActiveSheetView.CellSpacing;
						}
						else
						{
							footerRowHeight += ActiveSheetView.RowTemplate.GetTotalRowHeight() + ActiveSheetView.RowTemplate.VisibleRowCount * ActiveSheetView.CellSpacing;
						}
					}
				}
				tr.Height = footerRowHeight;
				// The footer corner never acts as a table corner and is marked as the footer
				// corner. It sits under the row header column.
				if (RowHeaderVisible || GetParentSpread() != null)
				{
					tc = new TableCell();
					tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
					tr.Cells.Add(tc);
					tc.VerticalAlign = VerticalAlign.Top;
					footerCorner = new SpreadSheetCorner(this, designMode);
					footerCorner.AllowTableCorner = false;
					footerCorner.IsFooterCorner = true;
					footerCorner.ID = "footerCorner";
					tc.Controls.Add(footerCorner);

					footerCorner.Height = footerRowHeight;
				}

				if (frozenCol)
				{
					tc = new TableCell();
					tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
					tr.Cells.Add(tc);
					tc.VerticalAlign = VerticalAlign.Top;
					tc.HorizontalAlign = HorizontalAlign.Left;
					tc.Wrap = false;
					tc.Width = frozenColWidth;
					footerColumn = new SpreadColumnFooter(this, designMode, true);
					footerColumn.ID = "frozColFooter";
					footerColumn.Height = footerRowHeight;
					footerColumn.Attributes.CssStyle.Add("overflow", "visible");
					tc.Controls.Add(footerColumn);

				}

				tc = new TableCell();
				tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
				tr.Cells.Add(tc);
				tc.VerticalAlign = VerticalAlign.Top;
				tc.HorizontalAlign = HorizontalAlign.Left;
				tc.Wrap = false;
				footerColumn = new SpreadColumnFooter(this, designMode);
				footerColumn.ID = "colFooter";

                // As with the column header, the footer is given the remaining width only for a
                // positive `w` in pixel units. Its height is then taken from `h`.
                if (w > 0)
                {
                    if (Width.Type == UnitType.Pixel)
                        footerColumn.Width = w;
                }
				footerColumn.Height = footerRowHeight;
                if (firefox && GetParentSpread() != null && GetParentSpread().ActiveSheetView.ChildRelationCount > 0)
                {
                    footerColumn.Attributes.CssStyle.Add("overflow", "visible");
                }
                else
                {
                    footerColumn.Attributes.CssStyle.Add("overflow", "hidden");
                }
				tc.Controls.Add(footerColumn);
				h -= footerRowHeight;
				
				
			}

			

            // The bottom command bar repeats the visibility, width and font-based height rules of
            // the top one. Its height is also deducted from `h`.
            commandBarHeight = 27;
            commandBarTop = null;
            if (tabCommandBarOnBottom)
            {
                if (this.CommandBar.Visible || Tab.TabControlPolicy == TabControlPolicy.Always || ( Tab.TabControlPolicy == TabControlPolicy.AsNeeded && Tab.Count > 1))
                {
                    commandBarTop = new CommandBar(this, designMode);
                    commandBarTop.ID = "commandBar";
                    if (designMode && Pager.Position != PagerPosition.Bottom && Pager.Position != PagerPosition.TopBottom)
                    {
                        commandBarTop.Height = 60;
                    }
                    if ((int)Width.Value > GetBorderWidth() * 2)
                    {
                        commandBarTop.Width = (int)Width.Value - GetBorderWidth() * 2;
                    }
                    tr = new TableRow();
                    
                    // Outside Firefox, the row gets the bar color only when row headers are
                    // visible or the page is in strict mode.
                    if(!firefox)
                    {
                        if (RowHeaderVisible || IsStrictMode())
                        {
                            tr.BackColor = this.CommandBar.BackColor;
                        }
                    }
                   
                    outterTable.Rows.Add(tr);

                    tc = new TableCell();
                    tc.Attributes.CssStyle.Add(HtmlTextWriterStyle.Padding, "0px");
                    // A white top border separates the bar from the grid, in the designer or in
                    // strict mode outside Firefox.
                    if (this.Site != null && Site.DesignMode)
                    {
                        tc.Style.Add("border-top", "1px solid white");
                    }
                    else
                        if (IsStrictMode() && !firefox)
                        {
                            tc.Style.Add("border-top", "1px solid white");
                        }
                    int cs = 1;
                    if (frozenCol)
                        cs++;
                    if (RowHeaderVisible)
                        cs++;
                    tc.ColumnSpan = cs;
                    tc.Attributes.Add("align", "left");
                    tr.Cells.Add(tc);
                    tc.Controls.Add(commandBarTop);
                    if (this.CommandBar.ButtonType != ButtonType.ImageButton)
                    {
                        if (this.CommandBar.Font.Size.Type == FontSize.XXSmall)
                            commandBarHeight = 23;
                        else if (this.CommandBar.Font.Size.Type == FontSize.Small)
                            commandBarHeight = 30;
                        else if (this.CommandBar.Font.Size.Type == FontSize.Larger)
                            commandBarHeight = 33;
                        else if (this.CommandBar.Font.Size.Type == FontSize.Medium)
                            commandBarHeight = 33;
                        else if (this.CommandBar.Font.Size.Type == FontSize.Large)
                            commandBarHeight = 43;
                        else if (this.CommandBar.Font.Size.Type == FontSize.XLarge)
                            commandBarHeight = 57;
                        else if (this.CommandBar.Font.Size.Type == FontSize.XXLarge)
                            commandBarHeight = 85;
                    }
                    commandBarTop.Height = commandBarHeight;
                    h -= commandBarHeight;
                }
            }

			// Both borders come off the viewport height. `commandBarHeight` is reused from here on
			// as the estimated pager height.
			h -= GetBorderWidth() * 2;
			commandBarHeight = 24;
			// The estimate comes from the pager font keyword, for example Large gives 32; a size
			// with no entry keeps 24.
			if (Pager.Font.Size.Type == FontSize.XXSmall)
				commandBarHeight = 16;
			else if (Pager.Font.Size.Type == FontSize.XSmall)
				commandBarHeight = 20;
			else if (Pager.Font.Size.Type == FontSize.Smaller)
				commandBarHeight = 21;
			else if (Pager.Font.Size.Type == FontSize.Small)
				commandBarHeight = 22;
			else if (Pager.Font.Size.Type == FontSize.Larger)
				commandBarHeight = 26;
			else if (Pager.Font.Size.Type == FontSize.Medium)
				commandBarHeight = 25;
			else if (Pager.Font.Size.Type == FontSize.Large)
				commandBarHeight = 32;
			else if (Pager.Font.Size.Type == FontSize.XLarge)
				commandBarHeight = 42;
			else if (Pager.Font.Size.Type == FontSize.XXLarge)
				commandBarHeight = 61;

			// An explicit pixel size replaces the estimate with size + 3, so 12px gives 15. A
			// point size uses 1.5 × size + 3, so 10pt gives 18.
			if (Pager.Font.Size.Unit.Type == UnitType.Pixel)
			{
				if (Pager.Font.Size.Unit.Value > 0)
					commandBarHeight = (int)Pager.Font.Size.Unit.Value + 3;
			}
			if (Pager.Font.Size.Unit.Type == UnitType.Point)
			{
				if (Pager.Font.Size.Unit.Value > 0)
					commandBarHeight = (int)(1.5 * Pager.Font.Size.Unit.Value) + 3;
			}

			// A top pager's estimated height is taken from `h`. The pager height is set explicitly
			// only in the designer.
			if (pagerTop != null) 
			{
				if (Pager.Position == PagerPosition.Top || Pager.Position == PagerPosition.TopBottom || Pager.Position == PagerPosition.TopCommandBar)
				{
					h -= commandBarHeight;
					if (designMode) 
					{
						pagerTop.Height = commandBarHeight;
					}
				}
			}
			// A bottom pager is added for the Bottom and TopBottom positions. Its estimated height
			// is likewise taken from `h`.
			if (ActiveSheetView != null && ActiveSheetView.AllowPage) 
			{
				if (Pager.Position == PagerPosition.Bottom || Pager.Position == PagerPosition.TopBottom)
				{
					pagerBottom = new Pager(this, designMode, false);
					pagerBottom.ID = "pager2";
					if (!firefox)
					{
						pagerBottom.Style.Add("border-top", "1px solid white");
					}
					tr = new TableRow();
					outterTable.Rows.Add(tr);
					tr.Cells.Add(pagerBottom);
					int cs = 1;
					if (frozenCol)
						cs++;
					if (RowHeaderVisible)
						cs++;
					pagerBottom.ColumnSpan = cs;
					h -= commandBarHeight;
					if (designMode) 
					{
						pagerBottom.Height = commandBarHeight;
					}
				}
			}
		    

            // Only a top-level spread sizes its viewport here. A non-positive remainder is clamped
            // to 1px. For example, Height 200 with a 42px header, a 27px bottom command bar and
            // 1px borders leaves 129.
            if (GetParentSpread() == null)
			{
				if (h < 0) h = 1;
				if (Height.Type == UnitType.Pixel)
				{
					viewport.Height = h;
					if (rowHeader != null)
						rowHeader.Height = h;
					// In the designer, the row containing the viewport's cell is also given the
					// height. That row is the viewport's grandparent.
					if (designMode)
					{
						((TableRow)viewport.Parent.Parent).Height = h;
					}
				}
				// The width left after headers and frozen columns also loses both borders and is
				// clamped to 1px. For example, 400 − 41 − 202 − 2 leaves 155.
				if (Width.Type == UnitType.Pixel)
				{
					w -= GetBorderWidth()  * 2;
					if (w < 0) w = 1;
					viewport.Width = w;
				}
			}


            // The client behavior is attached only at run time, and only if this spread and every
            // parent spread above it has at least one sheet.
            if (!designMode && ActiveSheetView != null)
            {
                RalraNo spread = this;
                bool skynow = true;
                while (spread != null)
                {
                    if (spread.Sheets.Count == 0)
                    {
                        skynow = false;
                        break;
                    }
                    spread = spread.GetParentSpread();
                }
                if (skynow)
                {
                    string ver = GetAssemblyVersion();
                    if (!firefox)
                    {
                        string behavefile;
                        bool loadFromDll = LoadFromDll(this.Page);
                        // The behavior file comes either from the assembly's embedded web resource
                        // or from the client files folder under a versioned path. Spaces are
                        // escaped as %20 before the URL goes into CSS.
                        if (loadFromDll)
                        {
                            behavefile = Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.htc.ralrano.htc");
                        }
                        else
                        {
                            behavefile = ResolveUrl(GetFpClientLocation(true) + "/ralrano/" + ver + "/htc/ralrano.htc");
                        }
                        behavefile = behavefile.Replace(" ", "%20");
                        Attributes.CssStyle.Add("behavior", "url(" + behavefile + ") url('#default#userData')");
                    }
                    try
                    {
                        // On a top-level callback request, marked by the `fpcallback` form value
                        // "true", the behavior is removed again unless an `mcctCellType` attribute
                        // is set. Any exception while reading the request leaves the style
                        // unchanged.
                        if (GetParentSpread() == null && Page != null && Page.Request.Form["fpcallback"] == "true")
                        {
                            if (Attributes["mcctCellType"] == null || Attributes["mcctCellType"].Length <= 0)
                            {
                                Attributes.CssStyle.Remove("behavior");
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }



            // The attributes below describe the grid to the client script. They include the
            // visible header row and column counts, tab handling, and whether insert and delete
            // are allowed.
            Attributes.CssStyle.Add("direction", "ltr");
			Attributes.Add("RalraNo", "Spread");
            if (!CommandBarOnBottom)
            {
                Attributes.Add("cmdTop", "true");
            }
            Attributes.Add("RowHeaders", GetVisibleColCount(true).ToString());
			Attributes.Add("ColHeaders", GetVisibleRowCount(true).ToString());
			Attributes.Add("ProcessTab", ProcessTab.ToString());
			// Formula entry is advertised only when user formulas are allowed and the sheet's data
			// model implements IExpressionSupport.
			if (ActiveSheetView != null && AllowUserFormulas && ActiveSheetView.DataModel is IExpressionSupport)
			{
				Attributes.Add("AcceptFormula", "true");
			}
			string fullname = typeof(RalraNo).Assembly.FullName;
			if (fullname.IndexOf("FarPoint.Web.PelvoNor") >= 0)
			{
				Attributes.Add("lcidMsg", spreadRes.GetString("htcMsg1"));
			}
			if (EditModeReplace) 
			{
				// add the attribute 'EditMode' to indicate this is the edit mode of replacing(overwriting), rather than inserting (adding).
				Attributes.Add("EditMode", "replace");
			}
			else
			{
				// The attribute is removed in overwrite-off mode so that a value set by an earlier
				// call does not remain on the control's attribute collection.
				Attributes.Remove("EditMode");
			}
			
			// Boolean values are written in lower case with the invariant culture, as "true" or
			// "false".
			Attributes.Add("AllowInsert", ActiveSheetView.AllowInsert.ToString().ToLower(CultureInfo.InvariantCulture));
			Attributes.Add("AllowDelete", ActiveSheetView.AllowDelete.ToString().ToLower(CultureInfo.InvariantCulture));

			// The outer element lets content overflow under Firefox and clips it otherwise.
			if (firefox)
			{
				Attributes.CssStyle.Add("overflow", "visible");
			}
			else
			{
				Attributes.CssStyle.Add("overflow", "hidden");
			}
			return outterTable;
		}

	}
}
