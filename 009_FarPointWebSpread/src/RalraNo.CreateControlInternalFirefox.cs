/*
 * Builds the outer HTML table that lays out one rendering of the spreadsheet control. Rows are
 * appended to that table in the order the code creates them: a hidden row of width-only cells,
 * then the optional title bar, top pager, group bar, command bar, hierarchy bar and column header.
 * After those come the data row holding the row headers and the viewports, then the column footer,
 * the command bar in its other position and the bottom pager. Visible frozen rows or columns split
 * the data area into nested tables holding extra viewports. Two running budgets, pw and ph, start
 * from the control's Width and Height and shrink by each header, bar, pager and border. When there
 * is no parent spread, what is left sizes the main viewport and row header. Last, the method
 * writes client-side settings as attributes on the control itself.
 */
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Caching;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Design;
using System.Xml.Serialization;
using System.Security.Permissions;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Represents an ASP.NET web server control that provides the functionality of FarPoint Spread.
    /// </summary>
    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {
        #region Internal Render Methods

        /// <summary>
        /// Returns the outer table and also stores the main viewport in the viewport field. tmpRow
        /// is reused as the current row throughout, so each block adds its cells to whichever row
        /// was appended last.
        /// </summary>
        private Table CreateControlInternalFirefox(bool designMode)
        {
            IsUpperLevel();
            // Counts of leading frozen columns and rows on the active sheet; the loops below check
            // whether any of them is actually visible.
            int fc = ActiveSheetView.FrozenColumnCount;
            int fr = ActiveSheetView.FrozenRowCount;

            // bFrozen is true only when at least one of the first fc columns is visible. For
            // example, FrozenColumnCount 2 with both columns hidden leaves it false, so no frozen
            // column cell, header or viewport is built.
            bool bFrozen = false;
            for (int j = 0; j < fc; j++)
            {
                if (ActiveSheetView.GetColumnVisible(j))
                {
                    bFrozen = true;
                    break;
                }
            }
            // Same test for frozen rows; bFrozenRow decides whether the row header and viewports
            // get a top frozen band.
            bool bFrozenRow = false;
            for (int j = 0; j < fr; j++)
            {
                if (ActiveSheetView.GetRowVisible(j))
                {
                    bFrozenRow = true;
                    break;
                }
            }

            Appearance a = new Appearance();

            Table tmpTable = null;

            IsUpperLevel();
            
            // colspan counts the layout columns: the data column always, plus one for row headers
            // and one for a visible frozen column. With both present it becomes 3, which is
            // written to the COLS attribute.
            tmpTable = new TopTable(this);
            int colspan = 1;
            if (RowHeaderVisible) colspan++;

            if (ActiveSheetView != null)
            {
                if (bFrozen) colspan++;
            }
            tmpTable.Attributes.Add("COLS", "" + colspan);

            // No padding, spacing or border on the outer table, so the pixel sums computed below
            // line up with the cells they size.
            tmpTable.CellPadding = 0;
            tmpTable.CellSpacing = 0;
            tmpTable.BorderWidth = 0;
            tmpTable.BorderStyle = BorderStyle.Solid;

            // With table-layout fixed, column widths come from the first row's cells rather than
            // from content, which is why the hidden first row carries the widths.
            tmpTable.Attributes.CssStyle.Add("border-collapse", "separate");
            tmpTable.Attributes.CssStyle.Add("TABLE-LAYOUT", "fixed");
            
            // The sheet's back color is copied only when it is an actual color; Empty or
            // Transparent leave the table background unset.
            if (ActiveSheetView.BackColor != Color.Transparent && ActiveSheetView.BackColor != Color.Empty)
            {
                tmpTable.BackColor = ActiveSheetView.BackColor;
            }

            // add top dummy
            TableRow tmpRow = new TableRow();
            // First row of the table, hidden and zero high; its cells only carry the column widths
            // and the IDs hidencol2 and hidencol3.
            tmpTable.Rows.Add(tmpRow);
            tmpRow.Attributes.CssStyle.Add("display", "none");
            tmpRow.Height = Unit.Pixel(0);
            // rowHeaderW and frozenColW are filled in below and reused later for the corner, row
            // header and footer widths.
            int rowHeaderW = 0;
            int frozenColW = 0;

            // Pixel budgets for the main viewport, taken from the raw Width and Height values
            // (truncated to int). They are applied only at the end and only for pixel units.
            int pw = (int)Width.Value;
            int ph = (int)Height.Value;

            // add left dummy
            if (RowHeaderVisible || GetParentSpread() != null)
            {
                // Left cell for the row header column; it is also added when the control has a
                // parent spread, even without visible row headers.
                TableCell tc = new TableCell();
                tmpRow.Cells.Add(tc);
                tc.Text = "h";

                if (ActiveSheetView != null)
                {
                    if (RowHeaderVisible)
                    {
                        // In cell layout mode the sizes of all visible row-header columns are
                        // summed. In row template mode only the last row-header column's size
                        // counts, whether visible or not. Example: visible columns of 40 and 20
                        // with CellSpacing 1 give 40 + 20 + 1 = 61.
                        for (int i = 0; i < ActiveSheetView.RowHeaderDataModel.ColumnCount; i++)
                        {
                            if (ActiveSheetView.RowHeaderColumnAxisModel.GetVisible(i) && ActiveSheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                            {
                                rowHeaderW += (ActiveSheetView.RowHeaderColumnAxisModel.GetVisible(i) ? ActiveSheetView.RowHeaderColumnAxisModel.GetSize(i) : 0);
                            }
                            else if (ActiveSheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode && i == ActiveSheetView.RowHeaderDataModel.ColumnCount - 1)
                            {
                                rowHeaderW += (ActiveSheetView.RowHeaderColumnAxisModel.GetSize(i));
                            }
                        }
                        // A single CellSpacing is added for the whole row header, not one per
                        // column.
                        rowHeaderW += ActiveSheetView.CellSpacing;
                    }
                    tc.Width = rowHeaderW;
                    // The data area width is reduced by the row header width, so pw starts as
                    // Width minus rowHeaderW.
                    pw = (int)this.Width.Value - rowHeaderW;
                }
                else
                {
                    // Without an active sheet, the control's RowHeaderWidth property supplies the
                    // width instead.
                    tc.Width = RowHeaderWidth;
                    pw = (int)this.Width.Value - RowHeaderWidth;
                }

            }
            // Dummy cell for the frozen column block, present only when a frozen column is
            // visible.
            if (bFrozen)
            {
                TableCell tc = new TableCell();
                tc.ID = "hidencol2";
                tmpRow.Cells.Add(tc);
                tc.Text = "h";
                frozenColW = 0;
                for (int j = 0; j < fc; j++)
                {
                    if (ActiveSheetView.GetColumnVisible(j))
                    {
                        // Each visible frozen column adds its width plus CellSpacing; for widths
                        // 80 and 60 with spacing 0, frozenColW is 140.
                        frozenColW += ActiveSheetView.GetColumnWidth(j) + ActiveSheetView.CellSpacing;
                    }
                }
                // pw is reduced before the single-column adjustment, so the extra pixel below
                // widens only the cell and does not change the budget.
                pw = pw - frozenColW;
                // With exactly one frozen column, the cell gets one more pixel; for a width of 80
                // the cell is 81 while pw drops by 80.
                if (fc == 1)
                {
                    frozenColW++;
                }
                tc.Width = frozenColW;
            }

            // add the middle dummy column
            TableCell dtd = new TableCell();
            dtd.ID = "hidencol3";
            tmpRow.Cells.Add(dtd);
            dtd.Text = "h";

            TitleBar titleBar = null;
            // The title bar appears if either the control-level or the sheet-level TitleInfo is
            // visible. It spans all colspan columns in its own row.
            if (TitleInfo.Visible || ActiveSheetView.TitleInfo.Visible)
            {
                titleBar = new TitleBar(this, designMode);
                titleBar.ID = "titleBar";
                dtd = new TableCell();
                dtd.ColumnSpan = colspan;
                dtd.Controls.Add(titleBar);
                tmpRow = new TableRow();
                tmpRow.Cells.Add(dtd);
                tmpTable.Rows.Add(tmpRow);
            }

            // get pagers
            Pager top_pager = null, bottom_pager = null;
            // A top pager is built only for paged sheets whose pager position is Top, TopBottom or
            // TopCommandBar. Its span uses the same rule as colspan.
            if (ActiveSheetView != null)
            {
                if (ActiveSheetView.AllowPage)
                {
                    if (Pager.Position == PagerPosition.Top || Pager.Position == PagerPosition.TopBottom || Pager.Position == PagerPosition.TopCommandBar)
                    {
                        top_pager = new Pager(this, designMode, true);
                        top_pager.ID = "pager1";
                        tmpRow = new TableRow();
                        tmpTable.Rows.Add(tmpRow);
                        tmpRow.Cells.Add(top_pager);
                        int padd = 1;
                        if (bFrozen)
                        {
                            padd++;
                        }
                        if (RowHeaderVisible)
                        {
                            padd++;
                        }
                        top_pager.ColumnSpan = padd;
                    }
                }
            }

            // The group bar takes its height and back color from the active sheet and spans all
            // layout columns.
            GroupBar groupBar = null;
            if (GroupBarVisible && ActiveSheetView != null)
            {
                groupBar = new GroupBar(this);
                groupBar.ID = "groupBar";
                groupBar.Height = ActiveSheetView.GroupBarHeight;
                groupBar.BackColor = ActiveSheetView.GroupBarBackColor;
                // add to main table
                tmpRow = new TableRow();
                tmpTable.Rows.Add(tmpRow);
                dtd = new TableCell();
                tmpRow.Cells.Add(dtd);
                dtd.Controls.Add(groupBar);
                int padd = 1;
                if (bFrozen)
                {
                    padd++;
                }
                if (RowHeaderVisible)
                {
                    padd++;
                }
                dtd.ColumnSpan = padd;
            }


            // bTop holds CommandBarOnBottom. When it is false the command bar row is added here,
            // above the headers. When it is true the block after the footers adds it instead, so
            // only one of the two blocks runs.
            bool bTop = true;
            bTop = this.CommandBarOnBottom;
            // Default command bar height, kept when the font size type is not matched below or
            // when the buttons are images.
            int tha = 27;
            CommandBar commandBar = null;
            if (!bTop)
            {
                // The bar is needed if it is visible, if tabs are always shown, or if tabs are
                // shown as needed and there is more than one sheet tab.
                if (this.CommandBar.Visible ||
                    this.Tab.TabControlPolicy == TabControlPolicy.Always ||
                    (this.Tab.TabControlPolicy == TabControlPolicy.AsNeeded && this.Tab.Count > 1))
                {
                // get the commandbar
                    commandBar = new CommandBar(this, designMode);
                    commandBar.ID = "commandBar";
                    if (designMode)
                    {
                        if (this.Pager.Position != PagerPosition.Bottom && this.Pager.Position != PagerPosition.TopBottom)
                        {
                            commandBar.Height = 60;
                        }
                    }
                    // The bar's width is the control width minus both borders, set only when that
                    // result is positive. For example, Width 400 with a border of 1 gives 398.
                    if ((int)Width.Value > GetBorderWidth() * 2)
                    {
                        commandBar.Width = (int)Width.Value - GetBorderWidth() * 2;
                    }

                    tmpRow = new TableRow();
                    // When the firefox flag is set, the row color is written as a CSS
                    // background-color string; otherwise the BackColor property is used.
                    if (firefox)
                    {
                        tmpRow.Attributes.CssStyle.Add("background-color", GetColorValue(CommandBar.BackColor));
                    }
                    else
                    {
                        tmpRow.BackColor = CommandBar.BackColor;
                    }
                    tmpTable.Rows.Add(tmpRow);
                    
                    // The cell spans all layout columns and is left aligned so the bar starts at
                    // the left edge.
                    TableCell tc = new TableCell();
                    colspan = 1;
                    if (bFrozen)
                    {
                        colspan++;
                    }
                    if (RowHeaderVisible)
                    {
                        colspan++;
                    }
                    tc.ColumnSpan = colspan;
                    tc.Attributes.Add("align", "left");
                    tmpRow.Cells.Add(tc);
                    tc.Controls.Add(commandBar);
                    
                    // Height by font size for non-image buttons: XXSmall 23, Small 30, Medium and
                    // Larger 33, Large 43, XLarge 57, XXLarge 85. Other sizes keep 27. In this
                    // position the height is not taken from ph.
                    if (CommandBar.ButtonType != ButtonType.ImageButton)
                    {
                        if (CommandBar.Font.Size.Type == FontSize.XXSmall)
                        {
                            tha = 23;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.Small)
                        {
                            tha = 30;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.Larger)
                        {
                            tha = 33;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.Medium)
                        {
                            tha = 33;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.Large)
                        {
                            tha = 43;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.XLarge)
                        {
                            tha = 57;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.XXLarge)
                        {
                            tha = 85;
                        }
                    }
                    commandBar.Height = tha;
                }
            }
            // The hierarchy bar is shown only when the active index is in range and that sheet has
            // a ChildView.
            bool hierBarVisible = (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < Sheets.Count && Sheets[ActiveSheetViewIndex].ChildView != null);
            if (hierBarVisible)
            {
                HierBar hierBar = new HierBar(this, designMode);
                hierBar.ID = "hierBar";
                // add to main table
                tmpRow = new TableRow();
                tmpTable.Rows.Add(tmpRow);
                tmpRow.Cells.Add(hierBar);
                int colspans = 1;
                if (bFrozen)
                {
                    colspans++;
                }
                if (RowHeaderVisible)
                {
                    colspans++;
                }
                hierBar.ColumnSpan = colspans;
            }

            SpreadSheetCorner corner = null;
            SpreadColumnHeader colH = null;
            // Column header row. hh becomes the shared height of the row, the corner and both
            // column headers.
            if (ColumnHeaderVisible)
            {
                tmpRow = new TableRow();
                tmpTable.Rows.Add(tmpRow);

                TableCell tc;
                int hh = 0;
                // In row template mode the visible template layout rows are summed; otherwise the
                // visible column header rows are summed. Each counted row adds its size plus
                // CellSpacing. Example: two visible header rows of 20 with spacing 1 give hh = 42.
                if (ActiveSheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                {
                    for (int i = 0; i < ActiveSheetView.RowTemplate.RowCount; i++)
                    {
                        if (ActiveSheetView.RowTemplate.LayoutRowAxisModel.GetVisible(i))
                        {
                            hh += (ActiveSheetView.RowTemplate.LayoutRowAxisModel.GetSize(i) + ActiveSheetView.CellSpacing);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < ActiveSheetView.ColumnHeader.RowCount; i++)
                    {
                        if (ActiveSheetView.ColumnHeaderRowAxisModel.GetVisible(i))
                        {
                            hh += ((ActiveSheetView.ColumnHeaderRowAxisModel.GetVisible(i) ? ActiveSheetView.ColumnHeaderRowAxisModel.GetSize(i) : 0) + ActiveSheetView.CellSpacing);
                        }
                    }
                }
                tmpRow.Height = hh;
                // The corner cell follows the same condition as the left dummy cell, so the header
                // row has as many leading cells as the hidden first row.
                if (RowHeaderVisible || GetParentSpread() != null)
                {
                    tc = new TableCell();
                    tmpRow.Cells.Add(tc);
                    tc.VerticalAlign = VerticalAlign.Top;

                    corner = new SpreadSheetCorner(this, designMode);
                    corner.AllowTableCorner = ActiveSheetView.AllowTableCorner;
                    corner.ID = "corner";
                    tc.Controls.Add(corner);
                    corner.Height = hh;
                    // The corner width is rowHeaderW plus one more CellSpacing; rowHeaderW 61 with
                    // spacing 1 gives 62.
                    corner.Width = rowHeaderW + ActiveSheetView.CellSpacing;
                }

                // The frozen column header uses overflow visible and the frozenColW width computed
                // for the hidden row.
                if (bFrozen)
                {
                    tc = new TableCell();
                    tmpRow.Cells.Add(tc);
                    tc.VerticalAlign = VerticalAlign.Top;
                    tc.HorizontalAlign = HorizontalAlign.Left;
                    tc.Wrap = false;
                    tc.Width = frozenColW;

                    colH = new SpreadColumnHeader(this, designMode, true);
                    colH.ID = "frozColHeader";
                    colH.Height = hh;
                    colH.Attributes.CssStyle.Add("overflow", "visible");
                    tc.Controls.Add(colH);
                }
                
                // create column header
                tc = new TableCell();
                tmpRow.Cells.Add(tc);
                tc.VerticalAlign = VerticalAlign.Top;
                tc.HorizontalAlign = HorizontalAlign.Left;
                tc.Wrap = false;
                // The scrolling column header clips with overflow hidden. It uses overflow visible
                // only when the firefox flag is set and the parent spread's sheet has child
                // relations.
                colH = new SpreadColumnHeader(this, designMode);
                colH.ID = "colHeader";
                colH.Height = hh;
                if (firefox && GetParentSpread() != null && GetParentSpread().ActiveSheetView.ChildRelationCount > 0)
                {
                    colH.Attributes.CssStyle.Add("overflow", "visible");
                }
                else
                {
                    colH.Attributes.CssStyle.Add("overflow", "hidden");
                }
                // Builds the CSS cursor for the gray area. An image URL, if given, is put in front
                // as url('...'), followed by the enum value as the fallback. The value auto is
                // mapped to default, and empty or notset values add no cursor style.
                string gasCur = EnumConvorterToString(ActiveSheetView.GrayAreaCursorType);
                if (ActiveSheetView.GrayAreaCursorImageUrl != null && ActiveSheetView.GrayAreaCursorImageUrl.Length > 0)
                {
                    gasCur = "url('" + ActiveSheetView.GrayAreaCursorImageUrl + "')," + gasCur;
                }
                if (gasCur.ToLowerInvariant() == "auto")
                {
                    gasCur = "default";
                }
                if (gasCur.Length > 0 && gasCur != "notset")
                {
                    tc.Attributes.CssStyle.Add("cursor", gasCur);
                }
                tc.Controls.Add(colH);
                // The header height comes out of the viewport height budget.
                ph -= hh;
            }
            SpreadRowHeader rowH = null;
            // The data row is always added, whatever headers or bars are present.
            tmpRow = new TableRow();
            tmpTable.Rows.Add(tmpRow);
            if (RowHeaderVisible || GetParentSpread() != null)
            {
                // With frozen rows, the row header cell holds a nested table. Its top row holds
                // the frozen row header with overflow visible, and its bottom row holds the
                // scrolling row header with overflow hidden.
                if (bFrozenRow)
                {
                    TableCell tc = new TableCell();
                    tmpRow.Cells.Add(tc);
                    tc.VerticalAlign = VerticalAlign.Top;
                    tc.HorizontalAlign = HorizontalAlign.Left;
                    tc.Wrap = false;

                    Table tbl = new Table();
                    tbl.CellPadding = 0;
                    tbl.CellSpacing = 0;
                    tbl.BorderWidth = 0;
                    tc.Controls.Add(tbl);
                    // The outer row is saved here and restored after the nested table, so the
                    // viewport cells that follow go into the outer data row.
                    TableRow outerRow = tmpRow;

                    tmpRow = new TableRow();
                    tbl.Rows.Add(tmpRow);
                    tc = new TableCell();
                    tmpRow.Cells.Add(tc);
                    tc.VerticalAlign = VerticalAlign.Top;
                    tc.HorizontalAlign = HorizontalAlign.Left;
                    tc.Wrap = false;
                    rowH = new SpreadRowHeader(this, designMode, true);
                    rowH.ID = "frozRowHeader";
                    rowH.Width = rowHeaderW + ActiveSheetView.CellSpacing;
                    rowH.Attributes.CssStyle.Add("overflow", "visible");
                    tc.Controls.Add(rowH);

                    tmpRow = new TableRow();
                    tbl.Rows.Add(tmpRow);
                    tc = new TableCell();
                    tmpRow.Cells.Add(tc);
                    tc.VerticalAlign = VerticalAlign.Top;
                    tc.HorizontalAlign = HorizontalAlign.Left;
                    tc.Wrap = false;
                    rowH = new SpreadRowHeader(this, designMode);
                    rowH.ID = "rowHeader";
                    rowH.Width = rowHeaderW + ActiveSheetView.CellSpacing;
                    rowH.Attributes.CssStyle.Add("overflow", "hidden");
                    tc.Controls.Add(rowH);
                    tmpRow = outerRow;


                }
                else
                {
                    // Without frozen rows, a single scrolling row header fills the cell. In both
                    // branches rowH ends up as the scrolling header, which is the one sized from
                    // ph later.
                    TableCell tc = new TableCell();
                    tmpRow.Cells.Add(tc);
                    tc.VerticalAlign = VerticalAlign.Top;
                    tc.HorizontalAlign = HorizontalAlign.Left;
                    tc.Wrap = false;
                    rowH = new SpreadRowHeader(this, designMode);
                    rowH.ID = "rowHeader";
                    rowH.Width = rowHeaderW + ActiveSheetView.CellSpacing;
                    rowH.Attributes.CssStyle.Add("overflow", "hidden");
                    tc.Controls.Add(rowH);
                }
            }

            // When anything is frozen, the viewports go into a nested table inside one cell. That
            // cell spans two layout columns if a frozen column is visible.
            if (bFrozenRow || bFrozen)
            {
                TableCell tc = new TableCell();
                tmpRow.Cells.Add(tc);
                tc.VerticalAlign = VerticalAlign.Top;
                tc.HorizontalAlign = HorizontalAlign.Left;
                tc.Wrap = false;
                if (bFrozen) tc.ColumnSpan = 2;

                Table tbl2 = new Table();
                tbl2.BorderWidth = 0;
                tbl2.CellPadding = 0;
                tbl2.CellSpacing = 0;

                tc.Controls.Add(tbl2);

                // The first nested row holds the frozen-row viewports: vp0 top-left when a column
                // is also frozen, and vp1 top-right.
                if (bFrozenRow)
                {
                    tmpRow = new TableRow();
                    tbl2.Rows.Add(tmpRow);



                    if (bFrozen)
                    {
                        tc = new TableCell();
                        tc.VerticalAlign = VerticalAlign.Top;
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tmpRow.Cells.Add(tc);

                        Viewport frozenVp = new Viewport(this, designMode, (int)RalraNoQuadrant.TopLeft);
                        frozenVp.ID = "vp0";
                        tc.Controls.Add(frozenVp);
                    }

                    tc = new TableCell();
                    tmpRow.Cells.Add(tc);
                    tc.VerticalAlign = VerticalAlign.Top;
                    tc.HorizontalAlign = HorizontalAlign.Left;
                    Viewport vp = new Viewport(this, designMode, (int)RalraNoQuadrant.TopRight);
                    vp.ID = "vp1";
                    tc.Controls.Add(vp);
                }


                // A new nested row becomes tmpRow, so the bottom-left and main viewports are
                // placed inside the nested table. With only frozen columns, this is the nested
                // table's single row.
                tmpRow = new TableRow();
                tbl2.Rows.Add(tmpRow);


            }

            // Bottom-left viewport vp2 holds the frozen columns beside the scrolling rows.
            if (bFrozen)
            {
                TableCell tc = new TableCell();
                tmpRow.Cells.Add(tc);
                tc.VerticalAlign = VerticalAlign.Top;
                tc.HorizontalAlign = HorizontalAlign.Left;
                Viewport vp = new Viewport(this, designMode, (int)RalraNoQuadrant.BottomLeft);
                vp.ID = "vp2";
                tc.Controls.Add(vp);

            }

            // Cell for the main scrolling viewport. It lands in the outer data row when nothing is
            // frozen, and in the nested table otherwise.
            TableCell tcm = new TableCell();
            tcm.HorizontalAlign = HorizontalAlign.Left;
            tmpRow.Cells.Add(tcm);
            tcm.VerticalAlign = VerticalAlign.Top;
            // add viewport
            viewport = new Viewport(this, designMode);
            // Scrollbar policy applies to a top-level spread or to one whose parent sheet has no
            // child relations. Otherwise the viewport uses overflow visible so child content is
            // not clipped.
            if (GetParentSpread() == null || GetParentSpread().ActiveSheetView.ChildRelationCount == 0)
            {
                ApplyScrollbarPolicy(viewport);
            }
            else
            {
                viewport.Attributes.CssStyle.Add("overflow", "visible");
            }
            viewport.ID = "view";
            tcm.Controls.Add(viewport);

            // add footers
            SpreadSheetCorner cornerFooter = null;
            SpreadColumnFooter colF = null;
            // Column footer row; it mirrors the header row with a corner cell, an optional frozen
            // footer and a scrolling footer.
            if (ColumnFooterVisible)
            {

                tmpRow = new TableRow();
                tmpTable.Rows.Add(tmpRow);

                // column footer height
                int hh = 0;
                // Each visible footer row adds its size plus CellSpacing in cell layout mode. In
                // other modes each visible footer row adds the whole template's total row height;
                // two visible rows with a total of 30 give hh = 60.
                for (int i = 0; i < ActiveSheetView.ColumnFooter.RowCount; i++)
                {
                    if (ActiveSheetView.ColumnFooterRowAxisModel.GetVisible(i))
                    {
                        if (ActiveSheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                        {
                            hh += (ActiveSheetView.ColumnFooterRowAxisModel.GetVisible(i) ? ActiveSheetView.ColumnFooterRowAxisModel.GetSize(i) : 0) + ActiveSheetView.CellSpacing;
                        }
                        else
                        {
                            hh += ActiveSheetView.RowTemplate.GetTotalRowHeight();
                        }
                    }
                }
                tmpRow.Height = hh;
                if (RowHeaderVisible || GetParentSpread() != null)
                {
                    tcm = new TableCell();
                    tmpRow.Cells.Add(tcm);
                    tcm.VerticalAlign = VerticalAlign.Top;

                    // The footer corner is flagged as a footer corner and never acts as the table
                    // corner.
                    cornerFooter = new SpreadSheetCorner(this, designMode);
                    cornerFooter.AllowTableCorner = false;
                    cornerFooter.IsFooterCorner = true;
                    cornerFooter.ID = "footerCorner";
                    tcm.Controls.Add(cornerFooter);
                    cornerFooter.Height = hh;
                    cornerFooter.Width = rowHeaderW + ActiveSheetView.CellSpacing;
                }

                if (bFrozen)
                {
                    tcm = new TableCell();
                    tmpRow.Cells.Add(tcm);
                    tcm.VerticalAlign = VerticalAlign.Top;
                    tcm.HorizontalAlign = HorizontalAlign.Left;
                    tcm.Wrap = false;
                    tcm.Width = frozenColW;

                    colF = new SpreadColumnFooter(this, designMode, true);
                    colF.ID = "frozColFooter";
                    colF.Height = hh;
                    colF.Attributes.CssStyle.Add("overflow", "visible");
                    tcm.Controls.Add(colF);
                }

                // create column footer
                TableCell tc = new TableCell();
                tmpRow.Cells.Add(tc);
                tc.VerticalAlign = VerticalAlign.Top;
                tc.HorizontalAlign = HorizontalAlign.Left;
                tc.Wrap = false;
                colF = new SpreadColumnFooter(this, designMode);
                colF.ID = "colFooter";
                colF.Height = hh;

                // The footer uses the same overflow rule as the column header, so the two scroll
                // and clip the same way.
                if (firefox && GetParentSpread() != null && GetParentSpread().ActiveSheetView.ChildRelationCount > 0)
                {
                    colF.Attributes.CssStyle.Add("overflow", "visible");
                }
                else
                {
                    colF.Attributes.CssStyle.Add("overflow", "hidden");
                }
                tc.Controls.Add(colF);

                ph -= hh;
            }
            // Resets the height and reference for the other command bar position.
            tha = 27;
            commandBar = null;
            // This position is used when CommandBarOnBottom is true; the same size table applies
            // as above.
            if (bTop)
            {
                if (this.CommandBar.Visible ||
                    this.Tab.TabControlPolicy == TabControlPolicy.Always ||
                    (this.Tab.TabControlPolicy == TabControlPolicy.AsNeeded && this.Tab.Count > 1))
                {
                    // get the commandbar
                    commandBar = new CommandBar(this, designMode);
                    commandBar.ID = "commandBar";
                    if (designMode)
                    {
                        if (this.Pager.Position != PagerPosition.Bottom && this.Pager.Position != PagerPosition.TopBottom)
                        {
                            commandBar.Height = 60;
                        }
                    }
                    if ((int)Width.Value > GetBorderWidth() * 2)
                    {
                        commandBar.Width = (int)Width.Value - GetBorderWidth() * 2;
                    }

                    tmpRow = new TableRow();
                    // The row gets the bar color only when the firefox flag is clear and row
                    // headers are visible.
                    if (!firefox && RowHeaderVisible)
                    {
                        tmpRow.BackColor = CommandBar.BackColor;
                    }
                    tmpTable.Rows.Add(tmpRow);
                    TableCell tc = new TableCell();
                    // On a design surface the bar cell gets a solid white top border.
                    if (Site != null)
                    {
                        if (Site.DesignMode)
                        {
                            // dottedline is not supported well in browsers so use solid instead
                            tc.Style.Add("border-top", "1px solid white");
                        }
                    }
                    colspan = 1;
                    if (bFrozen)
                    {
                        colspan++;
                    }
                    if (RowHeaderVisible)
                    {
                        colspan++;
                    }
                    tc.ColumnSpan = colspan;
                    tc.Attributes.Add("align", "left");
                    tmpRow.Cells.Add(tc);
                    tc.Controls.Add(commandBar);

                    if (CommandBar.ButtonType != ButtonType.ImageButton)
                    {
                        if (CommandBar.Font.Size.Type == FontSize.XXSmall)
                        {
                            tha = 23;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.Small)
                        {
                            tha = 30;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.Larger)
                        {
                            tha = 33;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.Medium)
                        {
                            tha = 33;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.Large)
                        {
                            tha = 43;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.XLarge)
                        {
                            tha = 57;
                        }
                        else if (CommandBar.Font.Size.Type == FontSize.XXLarge)
                        {
                            tha = 85;
                        }
                    }
                    commandBar.Height = tha;
                    // In this position the bar height is subtracted from the viewport height
                    // budget.
                    ph -= tha;
                }
            }

            // Top and bottom borders come out of the height budget.
            ph -= GetBorderWidth() * 2;

            // Pager row height from named font sizes, 24 by default. An explicit pixel size gives
            // size + 3, and an explicit point size gives size × 1.5 truncated + 3. For example,
            // 10pt gives 15 + 3 = 18 and 12px gives 15.
            tha = 24;
            if (Pager.Font.Size.Type == FontSize.XXSmall)
            {
                tha = 16;
            }
            else if (Pager.Font.Size.Type == FontSize.XSmall)
            {
                tha = 20;
            }
            else if (Pager.Font.Size.Type == FontSize.Smaller)
            {
                tha = 21;
            }
            else if (Pager.Font.Size.Type == FontSize.Small)
            {
                tha = 22;
            }
            else if (Pager.Font.Size.Type == FontSize.Larger)
            {
                tha = 26;
            }
            else if (Pager.Font.Size.Type == FontSize.Medium)
            {
                tha = 25;
            }
            else if (Pager.Font.Size.Type == FontSize.Large)
            {
                tha = 32;
            }
            else if (Pager.Font.Size.Type == FontSize.XLarge)
            {
                tha = 42;
            }
            else if (Pager.Font.Size.Type == FontSize.XXLarge)
            {
                tha = 61;
            }
            if (Pager.Font.Size.Unit.Type == UnitType.Pixel)
            {
                if (Pager.Font.Size.Unit.Value > 0)
                {
                    tha = (int)Pager.Font.Size.Unit.Value + 3;
                }
            }
            if (Pager.Font.Size.Unit.Type == UnitType.Point)
            {
                if (Pager.Font.Size.Unit.Value > 0)
                {
                    tha = ((int)(Pager.Font.Size.Unit.Value * 1.5)) + 3;
                }
            }
            // The top pager's height is subtracted from ph; only in design mode is it also set on
            // the pager itself.
            if (top_pager != null)
            {
                if (Pager.Position == PagerPosition.Top || Pager.Position == PagerPosition.TopBottom || Pager.Position == PagerPosition.TopCommandBar)
                {

                    ph -= tha;
                    if (designMode)
                    {
                        top_pager.Height = tha;
                    }
                }
            }
            // A bottom pager is built for paged sheets with position Bottom or TopBottom. When the
            // firefox flag is clear it gets a white top border.
            if (ActiveSheetView != null)
            {
                if (ActiveSheetView.AllowPage)
                {
                    if (Pager.Position == PagerPosition.Bottom || Pager.Position == PagerPosition.TopBottom)
                    {
                        bottom_pager = new Pager(this, designMode, false);
                        bottom_pager.ID = "pager2";
                        if (!firefox)
                        {
                            bottom_pager.Style.Add("border-top", "1px solid white");
                        }
                        tmpRow = new TableRow();
                        tmpTable.Rows.Add(tmpRow);
                        tmpRow.Cells.Add(bottom_pager);
                        int padd = 1;
                        if (bFrozen)
                        {
                            padd++;
                        }
                        if (RowHeaderVisible)
                        {
                            padd++;
                        }
                        bottom_pager.ColumnSpan = padd;
                        ph -= tha;
                        if (designMode)
                        {
                            bottom_pager.Height = tha;
                        }
                    }
                }
            }
            // Final sizing happens only for a top-level control. A negative budget is clamped to
            // 1. For example, Height 200 minus a 42 header, 2 for borders and a 24 pager leaves ph
            // = 132 for the viewport and row header.
            if (GetParentSpread() == null)
            {
                if (ph < 0)
                {
                    ph = 1;
                }
                if (Height.Type == UnitType.Pixel)
                {
                    viewport.Height = ph;
                    if (rowH != null) rowH.Height = ph;
                    // In design mode the height is also set on the table row holding the
                    // viewport's cell.
                    if (designMode)
                    {
                        ((TableRow)viewport.Parent.Parent).Height = ph;
                    }
                }

                // The width budget loses both borders and is clamped to 1 before being set on the
                // viewport.
                if (Width.Type == UnitType.Pixel)
                {
                    pw -= GetBorderWidth() * 2;
                    if (pw < 0)
                    {
                        pw = 1;
                    }
                    viewport.Width = pw;
                }

            }

            // At runtime the parent chain is walked, and any level without sheets skips this
            // block.
            if (!designMode && ActiveSheetView != null)
            {
                RalraNo view = this;
                bool check = true;
                while (view != null)
                {
                    if (view.Sheets.Count == 0)
                    {
                        check = false;
                        break;
                    }
                    view = view.GetParentSpread();
                }
                if (check)
                {
                    GetAssemblyVersion();
                    try
                    {
                        // On a top-level callback post, where the fpcallback form value is "true",
                        // the CSS behavior style is removed unless a non-empty mcctCellType
                        // attribute is present. Any exception here is swallowed so rendering
                        // continues.
                        if (GetParentSpread() == null && Page != null)
                        {
                            string check1 = Page.Request.Form["fpcallback"];
                            if (check1 == "true")
                            {
                                if (!(Attributes["mcctCellType"] != null && Attributes["mcctCellType"].Length > 0))
                                {
                                    Attributes.CssStyle.Remove("behavior");
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // These attributes on the control itself are what client-side script reads: header
            // counts, tab handling, formula support and edit options.
            Attributes.CssStyle.Add("direction", "ltr");
            
            // client side settings 
            Attributes.Add("RalraNo", "Spread");
            // cmdTop is written only when CommandBarOnBottom is false, matching the top placement
            // chosen above.
            if (!CommandBarOnBottom)
            {
                Attributes.Add("cmdTop", "true");
            }
            Attributes.Add("RowHeaders", GetVisibleColCount(true) + "");
            Attributes.Add("ColHeaders", GetVisibleRowCount(true) + "");
            Attributes.Add("ProcessTab", ProcessTab.ToString());
            // AcceptFormula is written only when user formulas are allowed and the data model
            // implements IExpressionSupport.
            if (ActiveSheetView != null && AllowUserFormulas && ActiveSheetView.DataModel is FarPoint.Web.Spread.Model.IExpressionSupport)
            {
                Attributes.Add("AcceptFormula", "true");
            }
            // The assembly's full name is tested for a marker string. When it is found, an lcidMsg
            // attribute is filled from the htcMsg1 resource.
            string asi = typeof(FarPoint.Web.Spread.RalraNo).Assembly.FullName;
            if (asi.IndexOf("FarPoint.Web.PelvoNor") >= 0)
            {
                Attributes.Add("lcidMsg", spreadRes.GetString("htcMsg1"));
            }
            // EditMode is removed when it does not apply, so a value already in the attribute
            // collection is not kept.
            if (EditModeReplace)
            {
                Attributes.Add("EditMode", "replace");
            }
            else
            {
                Attributes.Remove("EditMode");
            }
            // Booleans are lowercased with the invariant culture, giving true or false regardless
            // of server culture.
            Attributes.Add("AllowInsert", ActiveSheetView.AllowInsert.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture));
            Attributes.Add("AllowDelete", ActiveSheetView.AllowDelete.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture));
            // Overflow visible on the control lets content that extends past the table's bounds
            // show instead of being clipped.
            Attributes.CssStyle.Add("overflow", "visible");
            return tmpTable;
        }
        #endregion
    }
}
