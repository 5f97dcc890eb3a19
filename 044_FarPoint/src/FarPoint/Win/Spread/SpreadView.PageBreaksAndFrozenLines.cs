/*
 * Paints the whole visible content of a spreadsheet view onto a GDI+ Graphics in back-to-front
 * layers: titles, group and range-group areas, corner, headers and footers, cell panes with
 * optional page-break lines, frozen-line bars, scroll-bar backgrounds, split boxes and bars, the
 * tab strip, and finally touch, selection and auto-fill adornments. PaintContent drives everything
 * and reads one pane layout from GetRowHeaderPane, looping over pane indexes from -1 up to the
 * layout's counts. ShouldShowPageBreaks gates GetPageBreakPositions, whose per-pane offset lists
 * are handed to the shared painting context before each region is painted. DrawPageBreaks draws
 * such lists as solid or dashed lines. PaintFrozenRowLine and PaintFrozenColumnLine draw the
 * frozen bars. IsActiveRowOnPage, which relies on GetActiveViewRow, gates text-cache pruning and
 * the final adornments. Exceptions thrown while painting are caught and may be reported as a
 * centered red message.
 */
using System;
using System.Data;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security;

using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using System.Runtime.Serialization;
using GrapeCity.Native;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class is used to paint the SpreadSheet object.
    /// </summary>
    public partial class SpreadView : global::IFormulaContext, ISerializable, IDisposable
    {
        #region Internal Methods

        /// <summary>
        /// Paints every layer in a fixed order, so later layers cover earlier ones: chrome and
        /// headers first, then cell regions, then frozen lines, then scroll and tab-strip chrome,
        /// then adornments. One CellPaintingContext is built per call and reused by every pass;
        /// ConfigurePaintPass changes its subtype, pane indexes and border engine between passes.
        /// Pane loops run from -1 to the count inclusive, so a count of 1 visits indexes -1, 0 and
        /// 1.
        /// </summary>
        internal void PaintContent(System.Drawing.Graphics a)
        {
            // While layout is suspended or invalidation is deferred, the method returns before
            // touching the Graphics.
            if (this.LayoutSuspended || this.invalidationDeferred == true)
            {
                return;
            }
            SheetView a2 = this.GetSheetView();
            // A sheet with grouping enabled is not painted by this method at all.
            if (a2 != null && a2.isGroupingEnabled == true)
            {
                return;
            }
            // A sheet of type WorksheetAsBomb gets only its titles and a placeholder. Everything
            // inside the non-bomb branch is skipped, including the frozen lines.
            bool bombSheet = a2 != null && ((ISheet)a2.Worksheet).Type == WorksheetType.WorksheetAsBomb;
            // Only a top-level view whose active row is on the page prunes its cached text
            // rectangles. The keys are first copied to a separate list because removing entries
            // while enumerating the same key collection would invalidate the enumerator.
            if (!bombSheet && this.parentView == null && this.IsActiveRowOnPage())
            {
                RectangleF clipBounds = a.ClipBounds;
                List<Rectangle> removeList = new List<Rectangle>();
                foreach (Rectangle rect in this.cachedTextRects.Keys)
                {
                    // Contains keeps only rectangles lying wholly inside the clip bounds.
                    // Rectangles that merely overlap the clip stay cached.
                    if (clipBounds.Contains(rect))
                    {
                        removeList.Add(rect);
                    }
                }
                foreach (Rectangle rect2 in removeList)
                {
                    this.cachedTextRects.Remove(rect2);
                }
            }
            // The using block disposes the native graphics wrapper after all painting, including
            // when one of the catch clauses below runs.
            using (WindowsGraphics windowsGraphics = new SpreadWindowGraphics(a, 0))
            {
                try
                {
                    // Without a sheet view there are no cells to paint, so only the title is drawn
                    // when it is visible.
                    if (a2 == null)
                    {
                        if (this.TitleInfo.Visible)
                        {
                            this.PaintTitleInfo(a, false);
                        }
                    }
                    else
                    {
                        // The context carries both the native wrapper and the managed Graphics,
                        // plus the zoom-DPI flag. RightToLeft and SpreadViewHost are set once here
                        // and then apply to every pass that uses obj.
                        global::CellPaintingContext obj = new global::CellPaintingContext(windowsGraphics, a, a2, a2.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false)
                        {
                            RightToLeft = this.IsRightToLeft(),
                            SpreadViewHost = this
                        };
                        // flag selects the enhanced border-collapse path. Column header, column
                        // footer and row header sheets then get a first pass with gridlines
                        // (PaintGridlines true, last argument true). Later they get a second pass
                        // without gridlines, followed by selection painting. Their shared engines
                        // are created lazily and started once, then stopped only at the end of the
                        // path.
                        bool flag = !bombSheet && this.spreadControl.UsesEnhancedBorderCollapse();
                        BorderLayoutEngine borderLayoutEngine = null;
                        BorderLayoutEngine borderLayoutEngine2 = null;
                        BorderLayoutEngine borderLayoutEngine3 = null;
                        bool flag2 = this.IsRightToLeft();
                        // simpleRenderInfo is read once and reused by every later loop. Its
                        // RowCount and ColumnCount bound the pane loops, and its frame and edge
                        // values position the scroll-bar and tab-strip chrome.
                        global::GridLayout simpleRenderInfo = this.GetRowHeaderPane(true);
                        if (bombSheet)
                        {
                            if (this.TitleInfo.Visible)
                            {
                                this.PaintTitleInfo(a, false);
                            }
                            if (this.SubTitleVisible)
                            {
                                this.PaintTitleInfo(a, true);
                            }
                            this.PaintSheetPlaceholder(obj);
                        }
                        else
                        {
                            if (this.GroupBarVisible)
                            {
                                this.PaintGroupBar(a);
                            }
                            // Range-group corner background and level boxes are drawn only outside
                            // classic style; the two calls differ only in their boolean argument.
                            if (!this.forceClassicStyle)
                            {
                                this.PaintCornerRangeGroupBackground(a);
                                this.PaintRangeGroupLevelBoxes(a, true);
                                this.PaintRangeGroupLevelBoxes(a, false);
                            }
                            if (this.TitleInfo.Visible)
                            {
                                this.PaintTitleInfo(a, false);
                            }
                            if (this.SubTitleVisible)
                            {
                                this.PaintTitleInfo(a, true);
                            }
                            SpreadSkin spreadSkin = Owner.Skin ?? Owner.ActiveSkin;
                            // The corner sheet is painted through PaintHeaders only on the
                            // enhanced path. PaintSheetCorner runs in both modes.
                            if (flag)
                            {
                                this.PaintHeaders(a, WorksheetSubType.Corner);
                            }
                            this.PaintSheetCorner(a, 1f);
                            this.PaintFilterBarHeader(a);
                            if (this.ColumnFooterVisible)
                            {
                                this.PaintCornerFooter(a, 1f);
                            }
                            bool useHighlightInfo = false;
                            CellRange cellRange = null;
                            bool flag4 = false, flag5 = false, flag6 = false, flag7 = false;
                            if (flag)
                            {
                                // First enhanced pass over column-header panes. The engine is
                                // built for the column header sheet on the first iteration and
                                // started once; PaintGridlines is set on every iteration because
                                // the same engine is reused later with gridlines off.
                                for (int k = -1; k <= simpleRenderInfo.RowCount; k++)
                                {
                                    if (borderLayoutEngine3 == null)
                                    {
                                        borderLayoutEngine3 = new BorderLayoutEngine((GrapeCity.Spreadsheet.Worksheet)a2.Worksheet.ColumnHeaderSheet, false, a2.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                        borderLayoutEngine3.StartPainting();
                                    }
                                    borderLayoutEngine3.PaintGridlines = true;
                                    this.ConfigurePaintPass(obj, WorksheetSubType.ColumnHeader, 0, k, borderLayoutEngine3);
                                    this.PaintSheetSection(obj, false, true, true);
                                }
                                // Same first pass for the column footer sheet, with its own lazily
                                // started engine held in borderLayoutEngine.
                                for (int l = -1; l <= simpleRenderInfo.RowCount; l++)
                                {
                                    if (borderLayoutEngine == null)
                                    {
                                        borderLayoutEngine = new BorderLayoutEngine((GrapeCity.Spreadsheet.Worksheet)a2.Worksheet.ColumnFooterSheet, false, a2.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                        borderLayoutEngine.StartPainting();
                                    }
                                    borderLayoutEngine.PaintGridlines = true;
                                    this.ConfigurePaintPass(obj, WorksheetSubType.ColumnFooter, 0, l, borderLayoutEngine);
                                    this.PaintSheetSection(obj, false, true, true);
                                }
                            }
                            // Per pane index, range groups, the filter bar, column headers and
                            // column footers are painted in that order, so footers and headers
                            // cover the filter bar where they overlap.
                            for (int m = -1; m <= simpleRenderInfo.RowCount; m++)
                            {
                                if (!this.forceClassicStyle)
                                {
                                    this.PaintRangeGroups(a, m, false);
                                }
                                this.DrawFilterBar(a, m);
                                this.PaintColumnHeaders(obj, m);
                                this.PaintColumnFooter(obj, m, 1f);
                            }
                            if (!this.forceClassicStyle)
                            {
                                this.PaintRowRangeGroupBackground(a);
                            }
                            // The sparse arrays are created only when missing, sized to the
                            // sheet's current row and column counts. Nothing here resizes them
                            // once they exist.
                            if (a2 != null)
                            {
                                if (this.rowSparseData == null)
                                {
                                    this.rowSparseData = new global::SparseArray2(a2.RowCount);
                                }
                                if (this.columnSparseData == null)
                                {
                                    this.columnSparseData = new global::SparseArray2(a2.ColumnCount);
                                }
                            }
                            // Builds a highlight range for an insert or drag marker when no skin
                            // is applied and a focus renderer exists. In the note branch, a target
                            // outside the split band is used. With left-to-right layout,
                            // RowSplitIndex 3, insertMarkerCount 2 and target 7: 7 >= 3+2+1, and 7
                            // > 3 makes the XOR true, so num is 6 and flag6 is set. Target 1 gives
                            // num 1 and flag4.
                            if (!this.IsSkinApplied && (this.IsNoteVisible || this.IsDragFilling2) && this.CellFocusRenderer != null)
                            {
                                if (this.IsNoteVisible)
                                {
                                    if (this.insertMarkerTarget > -2 && (this.insertMarkerTarget < this.RowSplitIndex || this.insertMarkerTarget >= (this.RowSplitIndex + this.insertMarkerCount) + (!flag2 ? 1 : 0)))
                                    {
                                        int num = -1;
                                        if (flag2 ^ this.insertMarkerTarget > this.RowSplitIndex)
                                        {
                                            num = this.insertMarkerTarget + (flag2 ? 1 : -1);
                                            flag6 = true;
                                        }
                                        else
                                        {
                                            num = this.insertMarkerTarget;
                                            flag4 = true;
                                        }
                                        cellRange = new CellRange(-1, num, -1, 1);
                                    }
                                }
                                else if (this.pendingColumn > -1 && (this.pendingColumn < this.ColumnSplitIndex || this.pendingColumn >= (this.ColumnSplitIndex + this.FocusedRowIndex) + 1))
                                {
                                    int num2 = -1;
                                    if (this.pendingColumn > this.ColumnSplitIndex)
                                    {
                                        num2 = this.pendingColumn - 1;
                                        flag7 = true;
                                    }
                                    else
                                    {
                                        num2 = this.pendingColumn;
                                        flag5 = true;
                                    }
                                    cellRange = new CellRange(num2, -1, 1, -1);
                                }
                                // Each branch that builds a range sets exactly one of the four
                                // edge flags. The highlight is therefore painted only when a range
                                // was actually built.
                                useHighlightInfo = cellRange != null && (flag4 || flag5 || flag6 || flag7);
                            }
                            // The horizontal scale is read once and passed for both scale
                            // arguments of PaintSheetRegion and to PaintSheet.
                            float scaleDimensionX = this.ScaleDimensionX;
                            if (flag)
                            {
                                for (int n = -1; n <= simpleRenderInfo.ColumnCount; n++)
                                {
                                    if (borderLayoutEngine2 == null)
                                    {
                                        borderLayoutEngine2 = new BorderLayoutEngine((GrapeCity.Spreadsheet.Worksheet)a2.Worksheet.RowHeaderSheet, false, a2.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                        borderLayoutEngine2.StartPainting();
                                    }
                                    borderLayoutEngine2.PaintGridlines = true;
                                    this.ConfigurePaintPass(obj, WorksheetSubType.RowHeader, n, 0, borderLayoutEngine2);
                                    this.PaintSheetSection(obj, false, true, true);
                                }
                            }
                            List<int>[] snapshotData = null;
                            List<int>[] snapshotData2 = null;
                            // Page-break offsets are computed once per paint, rows and columns
                            // separately. When they are not shown, obj.RowBreaks and ColumnBreaks
                            // are never assigned and keep the context's initial values.
                            if (this.ShouldShowPageBreaks())
                            {
                                snapshotData = this.GetPageBreakPositions(true);
                                snapshotData2 = this.GetPageBreakPositions(false);
                            }
                            for (int num3 = -1; num3 <= simpleRenderInfo.ColumnCount; num3++)
                            {
                                if (!this.forceClassicStyle)
                                {
                                    this.PaintRangeGroups(a, num3, true);
                                }
                                this.PaintRowHeaders(obj, num3, 1f);
                                if (snapshotData != null)
                                {
                                    // The index is shifted by one because pane indexes start at
                                    // -1. Panes with no visible rows leave a null entry, and that
                                    // null is assigned here.
                                    obj.RowBreaks = snapshotData[num3 + 1];
                                }
                                for (int num4 = -1; num4 <= simpleRenderInfo.RowCount; num4++)
                                {
                                    if (snapshotData2 != null)
                                    {
                                        obj.ColumnBreaks = snapshotData2[num4 + 1];
                                    }
                                    // The cell region for this pane pair is painted before the
                                    // highlight, so the marker edge is drawn on top of the cells.
                                    this.PaintSheetRegion(obj, num3, num4, scaleDimensionX, scaleDimensionX, true);
                                    if (useHighlightInfo)
                                    {
                                        Rectangle rect = Rectangle.Empty;
                                        Rectangle rect2 = Rectangle.Empty;
                                        // GetRangeBounds gives Rectangle.Empty when the highlight
                                        // range does not fall in this pane pair, and painting is
                                        // then skipped.
                                        rect = this.GetRangeBounds(cellRange, num3, num4, ref rect2, true);
                                        if (rect != Rectangle.Empty)
                                        {
                                            int viewportTopOffset = this.GetViewportTopOffset(num3);
                                            // In the note case, the top edge moves down by the
                                            // viewport's top offset while the bottom stays fixed.
                                            // With Y 20, height 100 and offset 5, the result is Y
                                            // 25, height 95, bottom still 120.
                                            if (this.IsNoteVisible)
                                            {
                                                rect.Y = rect.Y + viewportTopOffset;
                                                rect.Height = rect.Height - viewportTopOffset;
                                            }
                                            this.CellFocusRenderer.Paint(a, rect.X, rect.Y, rect.Width, rect.Height, flag4, flag5, flag6, flag7);
                                        }
                                    }
                                }
                            }
                            // Second enhanced pass: for each non-empty column pane, the
                            // column-header sheet is repainted without gridlines and column
                            // selection headers are drawn over it.
                            if (flag)
                            {
                                global::AxisBandList rowHeights = null;
                                for (int num5 = -1; num5 <= simpleRenderInfo.RowCount; num5++)
                                {
                                    if ((rowHeights = this.GetColumnPane(num5, true)).Count > 0)
                                    {
                                        borderLayoutEngine3.PaintGridlines = false;
                                        this.ConfigurePaintPass(obj, WorksheetSubType.ColumnHeader, 0, num5, borderLayoutEngine3);
                                        this.PaintSheetSection(obj, false, true, false);
                                        this.PaintColumnSelectionHeaders(obj, num5);
                                    }
                                }
                            }
                            if (flag)
                            {
                                global::SegmentList colWidths = null;
                                for (int num6 = -1; num6 <= simpleRenderInfo.ColumnCount; num6++)
                                {
                                    // Same second pass for row-header panes, followed by row
                                    // selection headers.
                                    if ((colWidths = this.GetRowPane(num6, true)).Count > 0)
                                    {
                                        borderLayoutEngine2.PaintGridlines = false;
                                        this.ConfigurePaintPass(obj, WorksheetSubType.RowHeader, num6, 0, borderLayoutEngine2);
                                        this.PaintSheetSection(obj, false, true, false);
                                        this.PaintSelectionHeaders(obj, num6);
                                    }
                                }
                                // Cell sections are painted only for pane pairs where both the row
                                // pane and the column pane are non-empty. Each pair's own engine
                                // is configured, then started and stopped tightly around its
                                // section.
                                for (int num7 = -1; num7 <= simpleRenderInfo.ColumnCount; num7++)
                                {
                                    global::SegmentList colWidths2 = this.GetRowPane(num7, true);
                                    if (colWidths2.Count > 0)
                                    {
                                        for (int num8 = -1; num8 <= simpleRenderInfo.RowCount; num8++)
                                        {
                                            global::AxisBandList rowHeights2 = this.GetColumnPane(num8, true);
                                            if (rowHeights2.Count > 0)
                                            {
                                                BorderLayoutEngine borderLayoutEngine4 = this.GetBorderLayoutEngine(a2, num7, num8);
                                                borderLayoutEngine4.PaintGridlines = false;
                                                this.ConfigurePaintPass(obj, WorksheetSubType.Cell, num7, num8, borderLayoutEngine4);
                                                borderLayoutEngine4.StartPainting();
                                                this.PaintSheetSection(obj, false, true, false);
                                                borderLayoutEngine4.StopPainting();
                                            }
                                        }
                                    }
                                }
                                global::AxisBandList rowHeights3 = null;
                                // Footer second pass, followed by the footer selection range.
                                for (int num9 = -1; num9 <= simpleRenderInfo.RowCount; num9++)
                                {
                                    if ((rowHeights3 = this.GetColumnPane(num9, true)).Count > 0)
                                    {
                                        borderLayoutEngine.PaintGridlines = false;
                                        this.ConfigurePaintPass(obj, WorksheetSubType.ColumnFooter, 0, num9, borderLayoutEngine);
                                        this.PaintSheetSection(obj, false, true, false);
                                        this.PaintColumnFooterSelectionRange(obj, num9);
                                    }
                                }
                                // Final selection pass over every pane pair. The four bounds all
                                // start at 0, GetSelectionBounds fills them in from the viewport
                                // pane counts, and PaintSheet draws with them.
                                SpreadViewportInfo viewportInfo = this.GetViewportInfo(a2);
                                int rowPaneCount = viewportInfo.RowPaneCount;
                                int columnPaneCount = viewportInfo.ColumnPaneCount;
                                obj.subType = WorksheetSubType.Cell;
                                for (int num10 = -1; num10 <= simpleRenderInfo.ColumnCount; num10++)
                                {
                                    for (int num11 = -1; num11 <= simpleRenderInfo.RowCount; num11++)
                                    {
                                        BorderLayoutEngine borderLayoutEngine5 = this.GetBorderLayoutEngine(a2, num10, num11);
                                        this.ConfigurePaintPass(obj, WorksheetSubType.Cell, num10, num11, borderLayoutEngine5);
                                        borderLayoutEngine5.StartPainting();
                                        int a3 = 0;
                                        int num12, num13, num14;
                                        int num15 = a3;
                                        num14 = a3;
                                        num13 = a3;
                                        num12 = a3;
                                        this.GetSelectionBounds(obj, rowPaneCount, columnPaneCount, ref num12, ref num13, ref num14, ref num15);
                                        this.PaintSheet(obj, true, num12, num13, num14, num15, scaleDimensionX);
                                        borderLayoutEngine5.StopPainting();
                                    }
                                }
                                // The three shared header and footer engines are stopped only
                                // here, after every pass that used them. Each one was started when
                                // it was created in the first pass.
                                if (borderLayoutEngine != null)
                                {
                                    borderLayoutEngine.StopPainting();
                                }
                                if (borderLayoutEngine3 != null)
                                {
                                    borderLayoutEngine3.StopPainting();
                                }
                                if (borderLayoutEngine2 != null)
                                {
                                    borderLayoutEngine2.StopPainting();
                                }
                            }
                            // A frozen-line brush exists only when the worksheet defines a color.
                            // Lines are still drawn without a brush when the thickness exceeds 1,
                            // and then only their gray part is painted. The brush is shared by up
                            // to four lines and disposed once afterwards.
                            GrapeCity.Spreadsheet.Color frozenLineColor = ((GrapeCity.Spreadsheet.Worksheet)a2.Worksheet).Options.FrozenLineColor;
                            int frozenLineThickness = ((GrapeCity.Spreadsheet.Worksheet)a2.Worksheet).Options.FrozenLineThickness;
                            Brush brush = frozenLineColor.IsNoDefinedColor() ? null : new SolidBrush(frozenLineColor.ToDrawingColor((GrapeCity.Spreadsheet.Workbook)a2.Worksheet.Workbook));
                            if (brush != null || frozenLineThickness > 1)
                            {
                                if (a2.FrozenRowCount > 0)
                                {
                                    this.PaintFrozenRowLine(a, ref brush, frozenLineThickness, false);
                                }
                                if (a2.FrozenTrailingRowCount > 0)
                                {
                                    this.PaintFrozenRowLine(a, ref brush, frozenLineThickness, true);
                                }
                                if (a2.FrozenColumnCount > 0)
                                {
                                    this.PaintFrozenColumnLine(a, ref brush, frozenLineThickness, false);
                                }
                                if (a2.FrozenTrailingColumnCount > 0)
                                {
                                    this.PaintFrozenColumnLine(a, ref brush, frozenLineThickness, true);
                                }
                                if (brush != null)
                                {
                                    brush.Dispose();
                                }
                            }
                        }
                        // Everything in this block is non-classic chrome drawn over the panes:
                        // scroll-bar background strips, split boxes, the tab-strip resize box and
                        // padding, the scroll corner, border lines, split bars and finally the tab
                        // strip.
                        if (!this.forceClassicStyle)
                        {
                            int a4 = 0;
                            // a4 is the group-bar height, or 0 when the bar is hidden. It and
                            // HeaderWidth are added to the rectangle's top and subtracted from its
                            // height, so the bottom stays fixed. With FrozenColumns 0, a4 20,
                            // HeaderWidth 25 and FrameX 300, the top is 45 and the height 255,
                            // ending at 300.
                            a4 = ((!this.GroupBarVisible) ? 0 : this.GroupBarHeight);
                            global::GridLayout simpleRenderInfo2 = this.GetRowHeaderPane(true);
                            // The strip is painted only when FrameY exceeds the vertical scroll
                            // bar's width. The color falls back from the flat renderer's back
                            // color, to a non-empty tab-strip back color, to SystemColors.Control.
                            // The clip is saved and restored so the intersection does not leak
                            // into later layers.
                            if (simpleRenderInfo2.FrameY > this.GetVerticalScrollBarWidth())
                            {
                                GraphicsState gstate = a.Save();
                                a.IntersectClip(new Rectangle(simpleRenderInfo2.RowAreaHeight, simpleRenderInfo.FrozenColumns + a4 + simpleRenderInfo.HeaderWidth, simpleRenderInfo2.FrameY, simpleRenderInfo2.FrameX - a4 - simpleRenderInfo.HeaderWidth));
                                Color color = SystemColors.Control;
                                FlatInterfaceRenderer flatInterfaceRenderer = this.InterfaceRenderer as FlatInterfaceRenderer;
                                if (flatInterfaceRenderer != null)
                                {
                                    color = flatInterfaceRenderer.BackColor;
                                }
                                else if (this.Owner.TabStrip.BackColor != Color.Empty)
                                {
                                    color = this.Owner.TabStrip.BackColor;
                                }
                                Brush brush2 = new SolidBrush(color);
                                a.FillRectangle(brush2, simpleRenderInfo2.RowAreaHeight, simpleRenderInfo.FrozenColumns + a4 + simpleRenderInfo.HeaderWidth, simpleRenderInfo2.FrameY, simpleRenderInfo2.FrameX - a4 - simpleRenderInfo.HeaderWidth);
                                brush2.Dispose();
                                a.Restore(gstate);
                            }
                            if (simpleRenderInfo2.FrameWidth > this.GetHorizontalScrollBarHeight())
                            {
                                GraphicsState gstate2 = a.Save();
                                int width = 0, x;
                                // In right-to-left layout the strip starts after
                                // RowAreaHeight+FrameY and reaches LeftEdge, widened by RightEdge
                                // when the tab strip is on top. In left-to-right layout it starts
                                // at 0 with the tab strip on top, or at LeftEdge otherwise, and
                                // ends at RowAreaHeight.
                                if (flag2)
                                {
                                    x = simpleRenderInfo2.RowAreaHeight + simpleRenderInfo2.FrameY;
                                    width = simpleRenderInfo2.LeftEdge - x;
                                    if (this.tabStripPlacement == TabStripPlacement.Top)
                                    {
                                        width += simpleRenderInfo2.RightEdge;
                                    }
                                }
                                else
                                {
                                    x = ((this.tabStripPlacement == TabStripPlacement.Top) ? 0 : simpleRenderInfo2.LeftEdge);
                                    width = simpleRenderInfo2.RowAreaHeight - x;
                                }
                                a.IntersectClip(new Rectangle(x, simpleRenderInfo2.FrameX, width, simpleRenderInfo2.FrameWidth));
                                Color color2 = SystemColors.Control;
                                FlatInterfaceRenderer flatInterfaceRenderer2 = this.InterfaceRenderer as FlatInterfaceRenderer;
                                if (flatInterfaceRenderer2 != null)
                                {
                                    color2 = flatInterfaceRenderer2.BackColor;
                                }
                                else if (this.Owner.TabStrip.BackColor != Color.Empty)
                                {
                                    color2 = this.Owner.TabStrip.BackColor;
                                }
                                Brush brush3 = new SolidBrush(color2);
                                // The fill starts one pixel below FrameX although the clip starts
                                // at FrameX. That leaves the row at FrameX unfilled, and the
                                // border line drawn later lies on that row.
                                a.FillRectangle(brush3, x, simpleRenderInfo2.FrameX + 1, width, simpleRenderInfo2.FrameWidth);
                                brush3.Dispose();
                                a.Restore(gstate2);
                            }
                            // One split box is drawn per row band and one per column band, each
                            // sized from the band's own start and size.
                            for (int num16 = 0; num16 < simpleRenderInfo.RowCount; num16++)
                            {
                                this.DrawSplitBox(a, simpleRenderInfo.GetRowBandStart(num16), simpleRenderInfo.FrameX, simpleRenderInfo.GetRowBandSize(num16), simpleRenderInfo.FrameWidth);
                            }
                            for (int num17 = 0; num17 < simpleRenderInfo.ColumnCount; num17++)
                            {
                                this.DrawSplitBox(a, simpleRenderInfo.RowAreaHeight, simpleRenderInfo.GetColumnBandStart(num17), simpleRenderInfo.FrameY, simpleRenderInfo.GetColumnBandSize(num17));
                            }
                            if (this.InterfaceRenderer is global::ITabstripRenderer)
                            {
                                // The resize box needs a non-zero FrameWidth and a tab strip that
                                // is shown: either always, or as needed when there is more than
                                // one sheet view.
                                if (simpleRenderInfo.FrameWidth > 0 && ((this.TabStripVisibility3 == TabStripPolicy.Always) || ((this.TabStripVisibility3 == TabStripPolicy.AsNeeded) && (this.sheetViews.Count > 1))))
                                {
                                    ((global::ITabstripRenderer)this.InterfaceRenderer).PaintTabstripResizeBox(a, simpleRenderInfo.HitWidth, simpleRenderInfo.FrameX, simpleRenderInfo.HitHeight, simpleRenderInfo.FrameWidth);
                                }
                                // Padding background is drawn only when the skin defines padding
                                // and HitHeight is positive. In right-to-left layout it sits just
                                // before HitWidth; in left-to-right layout it sits after
                                // HitWidth+HitHeight.
                                if (this.spreadControl.ActiveSkin.TabStripPadding > 0 && simpleRenderInfo.HitHeight > 0)
                                {
                                    if (flag2)
                                    {
                                        ((global::ITabstripRenderer)this.InterfaceRenderer).PaintTabStripBackground(a, simpleRenderInfo.HitWidth - this.spreadControl.ActiveSkin.TabStripPadding, simpleRenderInfo.FrameX, this.spreadControl.ActiveSkin.TabStripPadding, simpleRenderInfo.FrameWidth, this.tabStripPlacement);
                                    }
                                    else
                                    {
                                        ((global::ITabstripRenderer)this.InterfaceRenderer).PaintTabStripBackground(a, simpleRenderInfo.HitWidth + simpleRenderInfo.HitHeight, simpleRenderInfo.FrameX, this.spreadControl.ActiveSkin.TabStripPadding, simpleRenderInfo.FrameWidth, this.tabStripPlacement);
                                    }
                                }
                            }
                            else
                            {
                                // Renderers without tab-strip support get a plain split box in the
                                // tab-strip slot.
                                this.DrawSplitBox(a, simpleRenderInfo.HitWidth, simpleRenderInfo.FrameX, simpleRenderInfo.HitHeight, simpleRenderInfo.FrameWidth);
                            }
                            this.PaintScrollCorner(a, simpleRenderInfo.RowAreaHeight, simpleRenderInfo.FrameX, simpleRenderInfo.FrameY, simpleRenderInfo.FrameWidth);
                            // Vertical border line beside the scroll strip, spanning from the
                            // first to the end of the last column pane. With start 10, last start
                            // 200 and size 50, the line runs from 10 over 241 pixels. A visible
                            // column header extends it one pixel up and one pixel longer.
                            if (simpleRenderInfo2.FrameY > this.GetVerticalScrollBarWidth())
                            {
                                GraphicsState gstate3 = a.Save();
                                int value = simpleRenderInfo2.GetColumnStart(-1);
                                int num21 = simpleRenderInfo2.GetColumnStart(simpleRenderInfo2.ColumnCount) + simpleRenderInfo2.GetColumnSize(simpleRenderInfo2.ColumnCount);
                                int num22 = value;
                                int num23 = num21 - value + 1;
                                if (a2.ColumnHeader.Visible)
                                {
                                    num22--;
                                    num23++;
                                }
                                int num24 = simpleRenderInfo2.RowAreaHeight;
                                if (flag2)
                                {
                                    num24 += simpleRenderInfo2.FrameY;
                                }
                                a.IntersectClip(new Rectangle(num24, num22, simpleRenderInfo2.FrameY, num23));
                                Color color3 = SystemColors.Control;
                                Color color4 = SystemColors.ControlDark;
                                FlatInterfaceRenderer flatInterfaceRenderer3 = this.InterfaceRenderer as FlatInterfaceRenderer;

                                if (flatInterfaceRenderer3 != null)
                                {
                                    color4 = flatInterfaceRenderer3.BorderColor;
                                }
                                Pen pen = new Pen(color4, 1f);
                                a.DrawLine(pen, num24, num22, num24, num22 + num23);
                                a.Restore(gstate3);
                            }
                            // Horizontal border line at FrameX, over the same span that the second
                            // background strip above used. It covers the row that fill left
                            // unpainted.
                            if (simpleRenderInfo2.FrameWidth > this.GetHorizontalScrollBarHeight())
                            {
                                GraphicsState gstate4 = a.Save();
                                int num20 = 0, num25;
                                if (flag2)
                                {
                                    num25 = simpleRenderInfo2.RowAreaHeight + simpleRenderInfo2.FrameY;
                                    num20 = simpleRenderInfo2.LeftEdge - num25;
                                    if (this.tabStripPlacement == TabStripPlacement.Top)
                                    {
                                        num20 += simpleRenderInfo2.RightEdge;
                                    }
                                }
                                else
                                {
                                    num25 = ((this.tabStripPlacement == TabStripPlacement.Top) ? 0 : simpleRenderInfo2.LeftEdge);
                                    num20 = simpleRenderInfo2.RowAreaHeight - num25;
                                }
                                a.IntersectClip(new Rectangle(num25, simpleRenderInfo2.FrameX, num20, simpleRenderInfo2.FrameWidth));
                                Color color5 = SystemColors.ControlDark;
                                FlatInterfaceRenderer flatInterfaceRenderer4 = this.InterfaceRenderer as FlatInterfaceRenderer;
                                if (flatInterfaceRenderer4 != null)
                                {
                                    color5 = flatInterfaceRenderer4.BorderColor;
                                }
                                Pen pen2 = new Pen(color5, 1f);
                                a.DrawLine(pen2, num25, simpleRenderInfo2.FrameX, num25 + num20, simpleRenderInfo2.FrameX);
                                a.Restore(gstate4);
                            }
                            // There is one split bar for each gap between consecutive bands, which
                            // is the count minus one. No bars are drawn with one band or fewer. A
                            // corner is painted at every crossing of a column gap with a row gap.
                            for (int num18 = 0; num18 < simpleRenderInfo.ColumnCount - 1; num18++)
                            {
                                this.PaintSplitBar(a, simpleRenderInfo.FrozenRows, simpleRenderInfo.GetColumnSpanStart(num18), simpleRenderInfo.ViewportRows, simpleRenderInfo.GetColumnSpanSize(num18));
                                for (int num19 = 0; num19 < simpleRenderInfo.RowCount - 1; num19++)
                                {
                                    this.PaintSplitBarCorner(a, simpleRenderInfo.GetRowSpanStart(num19), simpleRenderInfo.GetColumnSpanStart(num18), simpleRenderInfo.GetRowSpanSize(num19), simpleRenderInfo.GetColumnSpanSize(num18));
                                }
                            }
                            for (int num20 = 0; num20 < simpleRenderInfo.RowCount - 1; num20++)
                            {
                                // Horizontal split bars use the same group-bar and header
                                // adjustment as the first background strip, so they start below
                                // those areas.
                                this.PaintSplitBar(a, simpleRenderInfo.GetRowSpanStart(num20), simpleRenderInfo.FrozenColumns + a4 + simpleRenderInfo.HeaderWidth, simpleRenderInfo.GetRowSpanSize(num20), simpleRenderInfo.ViewportColumns - a4 - simpleRenderInfo.HeaderWidth);
                            }
                            // The tab strip is painted after the backgrounds, split boxes and
                            // border lines, so it covers them where they overlap.
                            this.PaintTabStrip(a);
                        }
                        // Touch grippers, drop-down button, validation note and selection grips
                        // come from the active workbook view. They are drawn only by a top-level
                        // view whose active row is on the page, the same condition used for cache
                        // pruning.
                        if (this.parentView == null && this.IsActiveRowOnPage())
                        {
                            SpreadView a5 = this.GetActiveWorkbook();
                            a5.PaintTouchGrippers(a);
                            a5.PaintDropDownButton(a);
                            a5.PaintValidationNote(a);
                            a5.PaintSelectionGrips(a);
                        }
                        SpreadView activeWorkbook = this.GetActiveWorkbook();
                        // The auto-fill indicator image is drawn only while isPrintPreviewOpen is
                        // set and no scrolling is active. The clip is replaced by a region around
                        // the frozen and viewport area and then restored from the saved clip.
                        if (activeWorkbook.spreadControl.isPrintPreviewOpen && !activeWorkbook.spreadControl.isScrollingActive)
                        {
                            GrapeCity.Spreadsheet.UI.FillDirection direction;
                            int num26;
                            int num27;
                            Rectangle fillDirectionDrawRect = activeWorkbook.CalculateAutoFillIndicatorBounds(false, out direction, out num26, out num27);
                            if (!fillDirectionDrawRect.IsEmpty)
                            {
                                Rectangle rect3 = new Rectangle(simpleRenderInfo.FrozenRows, simpleRenderInfo.FrozenColumns, simpleRenderInfo.FrozenRows + simpleRenderInfo.ViewportRows - simpleRenderInfo.FrameY, simpleRenderInfo.FrozenColumns + simpleRenderInfo.ViewportColumns - simpleRenderInfo.FrameWidth);
                                Region clip = a.Clip;
                                using (Region clip2 = new Region(rect3))
                                {
                                    a.Clip = clip2;
                                    using (new Pen(Color.Black, 2f))
                                    {
                                        using (Image fillDirectionBitmap = this.GetAutoFillIndicatorImage(direction))
                                        {
                                            a.DrawImage(fillDirectionBitmap, fillDirectionDrawRect);
                                        }
                                    }
                                }
                                a.Clip = clip;
                            }
                        }
                    }
                }
                catch (OutOfMemoryException)
                {
                    // Out-of-memory failures replace the remaining paint with a centered red
                    // message.
                    this.PaintLowMemoryError(a);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentException)
                {
                    this.PaintLowMemoryError(a);
                }
                catch
                {
                    // Any other exception is swallowed. Text appears only when layout is suspended
                    // at this point; it is centered by halving the leftover space, so a 400-pixel
                    // client width and a 100-pixel message give x 150.
                    if (this.LayoutSuspended)
                    {
                        string message = global::ResourceHolder.Resources.GetString("LayoutSuspended");
                        SizeF messageSize = a.MeasureString(message, Control.DefaultFont);
                        Point position = new Point((int)((float)this.clientBounds.Width - messageSize.Width) / 2, (int)((float)this.clientBounds.Height - messageSize.Height) / 2);
                        SolidBrush messageBrush = new SolidBrush(Color.Red);
                        a.ResetClip();
                        a.DrawString(message, Control.DefaultFont, messageBrush, position);
                        messageBrush.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Returns one list of pixel offsets per pane, indexed by pane+1 and sized count+2. a true
        /// means row breaks measured against page height; false means column breaks against page
        /// width. For each non-empty pane, breaks are walked from 0 until one is negative or past
        /// the pane's last index. Breaks before the pane's first index are skipped but the walk
        /// continues. Each remaining break maps to the first visible segment at or after it.
        /// </summary>
        private List<int>[] GetPageBreakPositions(bool a)
        {
            global::GridLayout simpleRenderInfo = this.GetRowHeaderPane(true);
            List<int>[] array = new List<int>[a ? simpleRenderInfo.ColumnCount + 2 : simpleRenderInfo.RowCount + 2];
            SheetView a2 = this.GetSheetView();
            LayoutManager layoutManager = a2.Worksheet.LayoutManager;
            PrintInfo printInfo = a2.PrintInfo;
            // The print zoom factor is used unless it is 0, in which case the sheet's zoom factor
            // applies.
            double num = (printInfo.ZoomFactor != 0f) ? ((double)printInfo.ZoomFactor) : ((double)a2.ZoomFactor);
            RectangleF pageSize = this.spreadControl.GetPageSize(a2);
            bool flag = false;
            if (a)
            {
                float height = pageSize.Height;
                for (int i = -1; i <= simpleRenderInfo.ColumnCount; i++)
                {
                    global::SegmentList renderRowHeights = this.GetRowPane(i, true);
                    if (renderRowHeights.Count > 0)
                    {
                        List<int> list = new List<int>();
                        int num2 = renderRowHeights[0].Index;
                        int num3 = renderRowHeights[renderRowHeights.Count - 1].Index;
                        int nextPageBreak = layoutManager.GetNextPageBreak(0, height, num, true, out flag);
                        // Example: a pane with indexes 10 to 30 and breaks at 5, 18 and 40. Break
                        // 5 is skipped, 18 records its segment's origin, and 40 ends the loop.
                        while (nextPageBreak >= 0 && nextPageBreak <= num3)
                        {
                            if (nextPageBreak >= num2)
                            {
                                global::SheetSegment renderRowInfo = renderRowHeights.FindNextVisible(nextPageBreak);
                                if (renderRowInfo == null)
                                {
                                    // With no visible segment at or after the break, the pane's
                                    // walk stops. The list gathered so far is still stored.
                                    break;
                                }
                                int viewOffset = renderRowInfo.Origin;
                                // When GetNextPageBreak sets its out flag, the offset is stored
                                // negated. DrawPageBreaks draws negative entries with a solid pen
                                // at the negated position.
                                if (flag)
                                {
                                    viewOffset = -viewOffset;
                                }
                                list.Add(viewOffset);
                            }
                            nextPageBreak = layoutManager.GetNextPageBreak(nextPageBreak, height, num, true, out flag);
                        }
                        array[i + 1] = list;
                    }
                }
            }
            else
            {
                float width = pageSize.Width;
                // When formulas are displayed, the column scale is doubled before breaks are
                // located.
                if (((GrapeCity.Spreadsheet.Worksheet)a2.Worksheet).View.DisplayFormulas)
                {
                    num *= 2.0;
                }
                bool rightToLeft = this.IsRightToLeft();
                for (int j = -1; j <= simpleRenderInfo.RowCount; j++)
                {
                    global::AxisBandList renderColInfos = this.GetColumnPane(j, true);
                    if (renderColInfos.Count > 0)
                    {
                        List<int> list2 = new List<int>();
                        int num4 = renderColInfos[0].Index;
                        int num5 = renderColInfos[renderColInfos.Count - 1].Index;
                        int nextPageBreak2 = layoutManager.GetNextPageBreak(0, width, num, false, out flag);
                        while (nextPageBreak2 >= 0 && nextPageBreak2 <= num5)
                        {
                            if (nextPageBreak2 >= num4)
                            {
                                global::AxisBand renderColInfo = renderColInfos.FindNextVisible(nextPageBreak2);
                                if (renderColInfo == null)
                                {
                                    break;
                                }
                                // Right-to-left layout records the band's End as the offset, and
                                // left-to-right layout records its Start.
                                int viewOffset2 = rightToLeft ? renderColInfo.End : renderColInfo.Start;
                                if (flag)
                                {
                                    viewOffset2 = -viewOffset2;
                                }
                                list2.Add(viewOffset2);
                            }
                            nextPageBreak2 = layoutManager.GetNextPageBreak(nextPageBreak2, width, num, false, out flag);
                        }
                        array[j + 1] = list2;
                    }
                }
            }
            return array;
        }
        /// <summary>
        /// True only when all of these hold: IsSheetViewMissing, Excel-compatible printing, no
        /// best-fit rows or columns, DisplayPageBreaks on, and fit-to-pages off. Any pinned row or
        /// column index turns it back off.
        /// </summary>
        private bool ShouldShowPageBreaks()
        {
            SheetView a = this.GetSheetView();
            PrintInfo printInfo = a.PrintInfo;
            bool flag = this.IsSheetViewMissing() && this.spreadControl.Features.ExcelCompatiblePrinting && !printInfo.BestFitCols && !printInfo.useBestFitCols && !a.PrintInfo.BestFitRows && ((IWorksheet)a.Worksheet).DisplayPageBreaks && !((GrapeCity.Spreadsheet.Worksheet)a.Worksheet).PageSetup.FitToPages;
            if (flag && (a.GetPinnedAxisIndexes(true).Length > 0 || a.GetPinnedAxisIndexes(false).Length > 0))
            {
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// Draws row offsets d as horizontal lines across the viewport width and column offsets e
        /// as vertical lines across its height, in gray (158, 158, 158). Negative entries use a
        /// solid pen at the negated position; other entries use a 4.5/1.5 dashed pen. Nothing is
        /// drawn unless a list has entries and IsSheetViewMissing is true.
        /// </summary>
        private void DrawPageBreaks(Graphics a, int b, int c, List<int> d, List<int> e)
        {
            if ((d != null && d.Count != 0) || (e != null && e.Count != 0))
            {
                if (this.IsSheetViewMissing())
                {
                    int viewportX = this.GetViewportX(c);
                    int viewportY = this.GetViewportY(b);
                    int viewportWidth = this.GetViewportWidth(c, false);
                    int viewportHeight = this.GetViewportHeight(b, false);
                    SheetView sheetView = this.GetSheetView();
                    Reference printArea = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).PageSetup.PrintArea;
                    Region region = null;
                    // With a print area, the clip is narrowed to its rectangle in this pane, and
                    // the saved clip is restored at the end. Without a print area the clip is
                    // never changed, so there is nothing to restore.
                    if (!printArea.IsEmpty())
                    {
                        region = a.Clip;
                        Rectangle rect = this.GetRangeRectangle(new CellRange(printArea), b, c, true, false);
                        a.IntersectClip(rect);
                    }
                    if (!a.ClipBounds.IsEmpty)
                    {
                        Brush brush = new SolidBrush(Color.FromArgb(158, 158, 158));
                        Pen pen = new Pen(brush);
                        Pen pen2 = new Pen(brush);
                        pen2.DashStyle = DashStyle.Custom;
                        pen2.DashPattern = new float[]
                        {
                            4.5f,
                            1.5f
                        };
                        // Horizontal lines take their dash offset from the viewport's left offset,
                        // because their dashes run along x. The offset is switched to the top
                        // offset before the vertical lines are drawn.
                        pen2.DashOffset = (float)this.GetViewportLeftOffset(c);
                        if (d != null && d.Count > 0)
                        {
                            for (int i = 0; i < d.Count; i++)
                            {
                                int num = d[i];
                                if (num < 0)
                                {
                                    a.DrawLine(pen, (float)viewportX, (float)(-(float)num), (float)(viewportX + viewportWidth), (float)(-(float)num));
                                }
                                else
                                {
                                    a.DrawLine(pen2, (float)viewportX, (float)num, (float)(viewportX + viewportWidth), (float)num);
                                }
                            }
                        }
                        if (e != null && e.Count > 0)
                        {
                            pen2.DashOffset = (float)this.GetViewportTopOffset(b);
                            for (int j = 0; j < e.Count; j++)
                            {
                                int num2 = e[j];
                                if (num2 < 0)
                                {
                                    a.DrawLine(pen, (float)(-(float)num2), (float)viewportY, (float)(-(float)num2), (float)(viewportY + viewportHeight));
                                }
                                else
                                {
                                    a.DrawLine(pen2, (float)num2, (float)viewportY, (float)num2, (float)(viewportY + viewportHeight));
                                }
                            }
                        }
                        brush.Dispose();
                        pen.Dispose();
                        pen2.Dispose();
                    }
                    if (region != null)
                    {
                        a.Clip = region;
                    }
                }
            }
        }
        /// <summary>
        /// Draws a frozen row line of thickness c. When d is true the line is placed at
        /// ColumnAreaX-1; when false it ends at TrailingX+TrailingWidth, starting c pixels before.
        /// A brush that is not a fully opaque SolidBrush gets a gray area painted first, so it is
        /// seen over gray.
        /// </summary>
        private void PaintFrozenRowLine(Graphics a, ref Brush b, int c, bool d)
        {
            global::GridLayout simpleRenderInfo = this.GetRowHeaderPane(true);
            int value;
            if (d)
            {
                value = simpleRenderInfo.ColumnAreaX - 1;
            }
            else
            {
                value = simpleRenderInfo.TrailingX + simpleRenderInfo.TrailingWidth - c;
            }
            int frozenRows = simpleRenderInfo.FrozenRows;
            int viewportRows = simpleRenderInfo.ViewportRows;
            if (b != null)
            {
                if (!(b is SolidBrush) || ((SolidBrush)b).Color.A != 255)
                {
                    this.PaintGrayArea(a, frozenRows, value, viewportRows, c);
                }
                a.FillRectangle(b, new Rectangle(frozenRows, value, viewportRows, c));
                return;
            }
            // Without a brush, only c-1 pixels of gray are painted, one pixel past the line's
            // start. With c 3 that is 2 pixels starting at value+1; with c 1 nothing is drawn.
            if (c > 1)
            {
                this.PaintGrayArea(a, frozenRows, value + 1, viewportRows, c - 1);
            }
        }
        /// <summary>
        /// Column counterpart of PaintFrozenRowLine. The line's length num2 is
        /// ScrollX+ScrollViewportY minus frozenColumns, and its position depends on right-to-left
        /// layout and on trailing versus leading. Without a brush the c-1 gray pixels begin at num
        /// in right-to-left layout and at num+1 otherwise.
        /// </summary>
        private void PaintFrozenColumnLine(Graphics a, ref Brush b, int c, bool d)
        {
            global::GridLayout simpleRenderInfo = this.GetRowHeaderPane(true);
            int num;
            int frozenColumns = simpleRenderInfo.FrozenColumns;
            int num2 = simpleRenderInfo.ScrollX + simpleRenderInfo.ScrollViewportY - frozenColumns;
            if (this.IsRightToLeft())
            {
                if (d)
                {
                    num = simpleRenderInfo.TrailingHeight + simpleRenderInfo.RowAreaY - c + 1;
                }
                else
                {
                    num = simpleRenderInfo.WidthTotal;
                }
            }
            else if (d)
            {
                num = simpleRenderInfo.TrailingHeight - 1;
            }
            else
            {
                num = simpleRenderInfo.WidthTotal + simpleRenderInfo.TrailingY - c;
            }
            if (b != null)
            {
                if (!(b is SolidBrush) || ((SolidBrush)b).Color.A != 255)
                {
                    this.PaintGrayArea(a, num, frozenColumns, c, num2);
                }
                a.FillRectangle(b, new Rectangle(num, frozenColumns, c, num2));
                return;
            }
            if (c > 1)
            {
                if (this.IsRightToLeft())
                {
                    this.PaintGrayArea(a, num, frozenColumns, c - 1, num2);
                    return;
                }
                this.PaintGrayArea(a, num + 1, frozenColumns, c - 1, num2);
            }
        }
        /// <summary>
        /// Returns true when there is no active parent row (-1). Otherwise it searches the root
        /// workbook's row panes for one whose index span contains the row. The first pane holding a
        /// segment with exactly that index decides the result: true unless the segment's origin
        /// lies at or beyond the pane's end (start plus size). A span hit without an exact segment
        /// moves on to the next pane.
        /// </summary>
        private bool IsActiveRowOnPage()
        {
            int num = this.GetActiveViewRow();
            bool result = true;
            if (num != -1)
            {
                result = false;
                SpreadView rootWorkbook = this.GetRootWorkbook();
                global::GridLayout simpleRenderInfo = rootWorkbook.GetRowHeaderPane(true);
                for (int i = -1; i <= simpleRenderInfo.ColumnCount; i++)
                {
                    global::SegmentList renderRowHeights = rootWorkbook.GetRowPane(i, true);
                    if (renderRowHeights != null && renderRowHeights.Count > 0 && num >= renderRowHeights[0].Index && num <= renderRowHeights[renderRowHeights.Count - 1].Index)
                    {
                        global::SheetSegment renderRowInfo = null;
                        for (int j = 0; j < renderRowHeights.Count; j++)
                        {
                            if (renderRowHeights[j].Index == num)
                            {
                                renderRowInfo = renderRowHeights[j];
                                break;
                            }
                        }
                        if (renderRowInfo != null)
                        {
                            int num2 = simpleRenderInfo.GetColumnStart(i);
                            int num3 = simpleRenderInfo.GetColumnSize(i);
                            // Example: a pane starting at 0 with size 300 and a segment origin of
                            // 320 gives false, because 320 >= 300.
                            if (renderRowInfo.Origin >= num2 + num3)
                            {
                                break;
                            }
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Walks up the Parent chain from the active workbook's sheet until it reaches the sheet
        /// whose parent has no parent. It returns that top-level sheet's view row for the child's
        /// ParentRowIndex. For a chain C to B to A, the first step moves to B, and the second
        /// returns A's view row for B.ParentRowIndex. Returns -1 when there is no sheet or no
        /// parent.
        /// </summary>
        private int GetActiveViewRow()
        {
            SpreadView activeWorkbook = this.GetActiveWorkbook();
            SheetView sheetView = activeWorkbook.GetSheetView();
            if (sheetView != null && sheetView.Parent != null)
            {
                while (sheetView.Parent != null)
                {
                    if (sheetView.Parent.Parent == null)
                    {
                        return sheetView.Parent.GetViewRowFromModelRow(sheetView.ParentRowIndex);
                    }
                    sheetView = sheetView.Parent;
                }
            }
            return -1;
        }
        /// <summary>
        /// Draws the resource message centered on the client bounds in red with the default font.
        /// The clip is reset so the message shows regardless of the current clip. The method runs
        /// inside PaintContent's catch clauses, and its own catch keeps any failure here from
        /// leaving them.
        /// </summary>
        private void PaintLowMemoryError(Graphics a)
        {
            try
            {
                string @string = global::ResourceHolder.Resources.GetString("RalraNo.LowMemoryPaintError");
                SizeF sizeF = a.MeasureString(@string, Control.DefaultFont);
                Point p = new Point((int)((float)this.clientBounds.Width - sizeF.Width) / 2, (int)((float)this.clientBounds.Height - sizeF.Height) / 2);
                SolidBrush brush = new SolidBrush(Color.Red);
                a.ResetClip();
                a.DrawString(@string, Control.DefaultFont, brush, p);
                brush.Dispose();
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
