/*
 * Paints one printed or previewed page of a sheet onto GDI+ graphics, and also onto PDF graphics
 * when those are supplied. PaintSheetPage is the entry point: it computes centering offsets into
 * the sheet's PrintInfo, then paints the corner, the title bands, the row and column headers, the
 * cells and the column footer, and hands the pane rectangles it gathered to PrintSheetPage. When
 * enhanced borders are on, border layout engines for the headers, the footer and the body run two
 * passes: one with gridlines before the content and one without gridlines after it. The painter's
 * ColumnLayout is shared mutable state, so several steps save it and put it back. The remaining
 * helpers shrink a cell rectangle by its grid-line and border insets, format a cell value for
 * display, and paint the sheet and view title bands.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using GrapeCity.Native;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : IPageLayoutMetrics, ISerializable, IDisposable
    {
        /// <summary>
        /// Parameter a is the target graphics, b the sheet, c a secondary graphics used for
        /// measuring and headers, and d an optional PDF surface; when d is set, PDF-capable
        /// renderers draw to it instead of a.
        /// </summary>
        internal void PaintSheetPage(System.Drawing.Graphics a, SheetView b, System.Drawing.Graphics c, FarPoint.PDF.PdfGraphics d = null)
        {
            GrapeCity.Spreadsheet.Worksheet az = b.Worksheet;
            bool by = ((GrapeCity.Spreadsheet.ISheet)az).Type == WorksheetType.ChartSheet;
            PrintInfo js = b.PrintInfo;
            // The native graphics wrapper is fixed at 96 DPI and is disposed in the finally block,
            // so every exit path releases it.
            GrapeCity.Native.WindowsGraphics jt = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(a, 96);

            // Printing zoom comes from PrintInfo rather than the view zoom, and ShowColor false
            // turns the painter to grayscale.
            SpreadCellPainter ju = new SpreadCellPainter(jt, a, b, b.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, d, true)
            {
                RightToLeft = this.spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes,
                EnableDiagonalLine = b.EnableDiagonalLine,
                ZoomFactorIncludeDpi = js.PrintingZoomFactor,
                IsGrayscale = !js.ShowColor,
                SecondaryGraphics = c,
                ActiveView = this,
            };
            // jv selects the enhanced-border path, which drives the two-pass border engines below;
            // aab selects the Excel-style page layout used by the centering and header math.
            bool jv = this.spreadControl.UsesEnhancedBorders();
            bool aab = this.spreadControl.IsExcelLayout;
            try {
                // A hidden sheet paints nothing, but the finally block still clears the image
                // cache and disposes jt.
                if (!IsSheetShown(b))
                {
                    return;
                }
                // A chart sheet has no cells, so only the header, footer and annotations are
                // painted.
                if (by)
                {
                    PaintHeaderAndFooter(ju, b, c, d);
                    this.spreadControl.AnnotationHandler.PrintSheetDrawings(ju, d, b);
                    return;
                }

                // Engines exist only when jv is set; header and footer engines are created only
                // when PrintInfo says that part is visible, while the body engine acs is always
                // created. Each StartPainting is matched by a StopPainting at the end.
                GrapeCity.Spreadsheet.UI.BorderLayoutEngine aaf = null, abs = null, acq = null, acs = null;
                if (jv)
                {
                    if (js.GetColumnHeaderVisible(b.ColumnHeaderVisibleInternal))
                    {
                        aaf = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(b.Worksheet.ColumnHeader, 1, false, false);
                        aaf.StartPainting();
                    }
                    if (js.GetRowHeaderVisible(b.RowHeaderVisibleInternal))
                    {
                        acq = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(b.Worksheet.RowHeader, 1, false, false);
                        acq.StartPainting();
                    }
                    if (js.GetColumnFooterVisible(b.ColumnFooterVisible))
                    {
                        abs = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(b.Worksheet.ColumnFooter, 1, false, false);
                        abs.StartPainting();
                    }
                    acs = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(b.Worksheet, 1, false, false);
                    acs.StartPainting();
                }

                // IsSearchPending stays true while the page is painted and is reset right after
                // PrintSheetPage.
                this.spreadControl.IsSearchPending = true;

                // The active windowless element is detached for the duration of painting and put
                // back after PrintSheetPage.
                ElementWindowless add = this.spreadControl.ActiveWindowlessObject;
                this.spreadControl.ActiveWindowlessObject = null;

                // The expression cancels down to (PrintableBounds.Width - page width) / 2, rounded
                // away from zero: printable 800 and page 600 give 100, and a difference of 101
                // gives 50.5, which rounds to 51.
                if (js.Centering == Centering.Both || js.Centering == Centering.Horizontal)
                {
                    js.HeaderOffset = (int)Math.Round((double)((js.SpanBounds.Width + js.PrintableBounds.Width + js.CurrentRow - (js.SpanBounds.Width + js.CurrentRow + js.printSession[js.currentPageIndex].Width)) / 2f), MidpointRounding.AwayFromZero);
                }
                // Vertical centering uses the same half-difference on heights, but which field
                // receives it depends on the layout: Excel layout wins first, then a different
                // first page (index 0), then odd/even pages (odd indexes, which are the 2nd, 4th
                // and later pages), and otherwise FooterOffset.
                if (js.Centering == Centering.Both || js.Centering == Centering.Vertical)
                {
                    if (aab)
                    {
                        js.FooterOffset = (int)Math.Round((double)((js.ShapeBounds.Height + js.PrintableBounds.Height + js.CurrentColumn - (js.ShapeBounds.Height + js.CurrentColumn + js.printSession[js.currentPageIndex].Height)) / 2f), MidpointRounding.AwayFromZero);
                    }
                    else if (az.PageSetup.DifferentFirstPageHeaderFooter && js.currentPageIndex == 0)
                    {
                        // Cancels down to (PageBodyBounds.Height - page height) / 2, stored in
                        // ContentWidth.
                        js.ContentWidth = (int)Math.Round((double)((js.CornerBounds.Height + js.PageBodyBounds.Height + js.CurrentColumn - (js.CornerBounds.Height + js.CurrentColumn + js.printSession[js.currentPageIndex].Height)) / 2f), MidpointRounding.AwayFromZero);
                    }
                    else if (az.PageSetup.OddAndEvenPagesHeaderFooter && js.currentPageIndex % 2 == 1)
                    {
                        // Cancels down to (PageMarginBounds.Height - page height) / 2, stored in
                        // ContentHeight.
                        js.ContentHeight = (int)Math.Round((double)((js.ContentAreaBounds.Height + js.PageMarginBounds.Height + js.CurrentColumn - (js.ContentAreaBounds.Height + js.CurrentColumn + js.printSession[js.currentPageIndex].Height)) / 2f), MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        js.FooterOffset = (int)Math.Round((double)((js.ShapeBounds.Height + js.PrintableBounds.Height + js.CurrentColumn - (js.ShapeBounds.Height + js.CurrentColumn + js.printSession[js.currentPageIndex].Height)) / 2f), MidpointRounding.AwayFromZero);
                    }
                }

                SpreadViewportInfo adg;
                System.Drawing.Rectangle[,] aez;
                if (jv)
                {
                    // aki is the only output used here, and it feeds the header Y positions that
                    // follow.
                    System.Drawing.RectangleF agp = GetPrintRegion(ju, b.PrintInfo.ShowBorder, out int aki);
                    // The header positions are rewritten only during print preview, and the
                    // bordered and borderless branches differ by a single extra -1 when the border
                    // is shown.
                    if (b.PrintInfo.ShowBorder)
                    {
                        if (this.spreadControl.IsPrintPreviewShowing)
                        {
                            if (aab)
                            {
                                // Example: ShapeBounds.Y 200, title height 20, aki 5, header
                                // height 30, RowBreakCount 10 and ColumnBreakCount 15 give
                                // 200-20-1+5-30-1+10+15 = 178 (179 without a border). These two
                                // counts are the same values PaintHeaderAndFooter uses as title
                                // band heights.
                                b.PrintInfo.ColumnHeaderBounds.Y = (int)b.PrintInfo.ShapeBounds.Y - (int)b.PrintInfo.ColumnTitleBounds.Height - 1 + aki - b.PrintInfo.ColumnHeaderBounds.Height - 1 + b.PrintInfo.RowBreakCount + b.PrintInfo.ColumnBreakCount;
                                b.PrintInfo.RowFooterBounds.Y = b.PrintInfo.ColumnHeaderBounds.Y;
                            }
                            else if (az.PageSetup.DifferentFirstPageHeaderFooter && js.currentPageIndex == 0)
                            {
                                b.PrintInfo.ColumnFooterBounds.Y = (int)b.PrintInfo.CornerBounds.Y - (int)b.PrintInfo.RowTitleBounds.Height - 1 + aki - b.PrintInfo.ColumnFooterBounds.Height - 1 + b.PrintInfo.RowBreakCount + b.PrintInfo.ColumnBreakCount;
                                b.PrintInfo.TitleBounds.Y = b.PrintInfo.ColumnFooterBounds.Y;
                            }
                            else if (az.PageSetup.OddAndEvenPagesHeaderFooter && js.currentPageIndex % 2 == 1)
                            {
                                b.PrintInfo.RowHeaderBounds.Y = (int)b.PrintInfo.ContentAreaBounds.Y - (int)b.PrintInfo.NotesBounds.Height - 1 + aki - b.PrintInfo.RowHeaderBounds.Height - 1 + b.PrintInfo.RowBreakCount + b.PrintInfo.ColumnBreakCount;
                                b.PrintInfo.SubtitleBounds.Y = b.PrintInfo.RowHeaderBounds.Y;
                            }
                            else
                            {
                                b.PrintInfo.ColumnHeaderBounds.Y = (int)b.PrintInfo.ShapeBounds.Y - (int)b.PrintInfo.ColumnTitleBounds.Height - 1 + aki - b.PrintInfo.ColumnHeaderBounds.Height - 1 + b.PrintInfo.RowBreakCount + b.PrintInfo.ColumnBreakCount;
                                b.PrintInfo.RowFooterBounds.Y = b.PrintInfo.ColumnHeaderBounds.Y;
                            }
                        }
                    }
                    else
                    {
                        if (this.spreadControl.IsPrintPreviewShowing)
                        {
                            if (aab)
                            {
                                b.PrintInfo.ColumnHeaderBounds.Y = (int)b.PrintInfo.ShapeBounds.Y - (int)b.PrintInfo.ColumnTitleBounds.Height - 1 + aki - b.PrintInfo.ColumnHeaderBounds.Height + b.PrintInfo.RowBreakCount + b.PrintInfo.ColumnBreakCount;
                                b.PrintInfo.RowFooterBounds.Y = b.PrintInfo.ColumnHeaderBounds.Y;
                            }
                            else if (az.PageSetup.DifferentFirstPageHeaderFooter && js.currentPageIndex == 0)
                            {
                                b.PrintInfo.ColumnFooterBounds.Y = (int)b.PrintInfo.CornerBounds.Y - (int)b.PrintInfo.RowTitleBounds.Height - 1 + aki - b.PrintInfo.ColumnFooterBounds.Height + b.PrintInfo.RowBreakCount + b.PrintInfo.ColumnBreakCount;
                                b.PrintInfo.TitleBounds.Y = b.PrintInfo.ColumnFooterBounds.Y;
                            }
                            else if (az.PageSetup.OddAndEvenPagesHeaderFooter && js.currentPageIndex % 2 == 1)
                            {
                                b.PrintInfo.RowHeaderBounds.Y = (int)b.PrintInfo.ContentAreaBounds.Y - (int)b.PrintInfo.NotesBounds.Height - 1 + aki - b.PrintInfo.RowHeaderBounds.Height + b.PrintInfo.RowBreakCount + b.PrintInfo.ColumnBreakCount;
                                b.PrintInfo.SubtitleBounds.Y = b.PrintInfo.RowHeaderBounds.Y;
                            }
                            else
                            {
                                b.PrintInfo.ColumnHeaderBounds.Y = (int)b.PrintInfo.ShapeBounds.Y - (int)b.PrintInfo.ColumnTitleBounds.Height - 1 + aki - b.PrintInfo.ColumnHeaderBounds.Height + b.PrintInfo.RowBreakCount + b.PrintInfo.ColumnBreakCount;
                                b.PrintInfo.RowFooterBounds.Y = b.PrintInfo.ColumnHeaderBounds.Y;
                            }
                        }
                    }

                    // The header passes can leave a different column layout on the painter, so it
                    // is saved here and restored after them.
                    var alg = ju.ColumnLayout;

                    if (aaf != null)
                    {
                        // The first border pass runs with gridlines on and a final argument of
                        // true; the matching second pass later in this method runs with gridlines
                        // off and false.
                        aaf.PaintGridlines = true;
                        // The loop visits -1 and 0, passed as the column argument of
                        // SetRenderContext; the row header loop passes the same values as the row
                        // argument.
                        for (int all = -1; all < 1; all++)
                        {
                            SetRenderContext(ju, WorksheetSubType.CornerHeader, 0, all, aaf);
                            PaintHeaderRenderer(ju, true, false, true);
                        }
                    }

                    if (abs != null)
                    {
                        abs.PaintGridlines = true;
                        for (int amt = -1; amt < 1; amt++)
                        {
                            SetRenderContext(ju, WorksheetSubType.CornerFooter, 0, amt, abs);
                            PaintHeaderRenderer(ju, true, false, true);
                        }
                    }

                    if (acq != null)
                    {
                        acq.PaintGridlines = true;
                        for (int and = -1; and < 1; and++)
                        {
                            SetRenderContext(ju, WorksheetSubType.RowHeader, and, 0, acq);
                            PaintHeaderRenderer(ju, true, false, true);
                        }
                    }

                    ju.ColumnLayout = alg;
                }

                // PDF output follows the same color or grayscale choice as the GDI painter.
                if (d != null)
                {
                    d.ShowColor = js.ShowColor;
                }

                // The viewport's pane counts size the rectangle array that PaintPrintPage fills.
                adg = GetViewportInfo(b);
                // The corner is drawn only when both the row headers and the column headers print.
                if (js.GetColumnHeaderVisible(b.ColumnHeaderVisibleInternal) && js.GetRowHeaderVisible(b.RowHeaderVisibleInternal))
                {
                    PaintSheetCorner(ju, b, d);
                }

                PaintHeaderAndFooter(ju, b, c, d);
                // Visibility is checked on each iteration, so a hidden column header skips both
                // the -1 and the 0 calls.
                for (int aoe = -1; aoe < 1; aoe++)
                {
                    if (js.GetColumnHeaderVisible(b.ColumnHeaderVisibleInternal))
                    {
                        PaintColumnHeaders(ju, b, aoe, c, d);
                    }
                }

                for (int aoo = -1; aoo < 1; aoo++)
                {
                    if (js.GetRowHeaderVisible(b.RowHeaderVisibleInternal))
                    {
                        PaintRowHeaders(ju, b, aoo, d);
                    }
                }

                // aed holds the layout left by header painting; the cell loop reapplies it at
                // index 0 because each iteration ends by clearing ColumnLayout.
                var aed = ju.ColumnLayout;

                // Cells paint through the body border engine with no header subtype.
                if (jv)
                {
                    acs.PaintGridlines = true;
                    ju.SheetSubType = WorksheetSubType.None;
                    ju.BorderEngine = acs;
                }

                // Each dimension is the pane count plus 2. PaintPrintPage fills the array by ref
                // and PrintSheetPage reads it to finish the page.
                aez = new System.Drawing.Rectangle[adg.RowPaneCount + 2, adg.ColumnPaneCount + 2];
                // On the -1 pass the painter still carries aed; after each pass ColumnLayout is
                // set to null, so the 0 pass must restore aed first.
                for (int aow = -1; aow < 1; aow++)
                {
                    if (aow == 0)
                    {
                        ju.ColumnLayout = aed;
                    }

                    for (int aqp = -1; aqp < 1; aqp++)
                    {
                        PaintPrintPage(ju, b, aqp, aow, ref aez);
                    }

                    // The column footer for each pass is painted only when it is visible and this
                    // page is one that carries the footer.
                    if (js.GetColumnFooterVisible(b.ColumnFooterVisible) && js.IsColumnFooterPage())
                    {
                        PaintColumnFooter(ju, b, aow, d);
                    }

                    ju.ColumnLayout = null;
                }

                // The second border pass, with gridlines off, runs after the cells so that borders
                // draw over cell content: row header first, then column header, then footer.
                if (jv)
                {
                    var aqq = ju.ColumnLayout;

                    if (acq != null)
                    {
                        acq.PaintGridlines = false;
                        for (int aqs = -1; aqs < 1; aqs++)
                        {
                            SetRenderContext(ju, WorksheetSubType.RowHeader, aqs, 0, acq);
                            PaintHeaderRenderer(ju, true, false, false);
                        }
                    }

                    ju.ColumnLayout = aqq;
                    var aqr = ju.SheetSubType;
                    if (aaf != null)
                    {
                        aaf.PaintGridlines = false;
                        for (int aqt = -1; aqt < 1; aqt++)
                        {
                            SetRenderContext(ju, WorksheetSubType.CornerHeader, 0, aqt, aaf);
                            PaintHeaderRenderer(ju, true, false, false);
                        }
                    }

                    if (abs != null)
                    {
                        abs.PaintGridlines = false;
                        for (int aqu = -1; aqu < 1; aqu++)
                        {
                            SetRenderContext(ju, WorksheetSubType.CornerFooter, 0, aqu, abs);
                            PaintHeaderRenderer(ju, true, false, false);
                        }
                    }
                }

                // The footer corner follows the same visibility and page test as the footer rows.
                if (js.GetColumnFooterVisible(b.ColumnFooterVisible) && js.IsColumnFooterPage())
                {
                    PaintColumnFooterCorner(ju, b, d);
                }

                // The body engine repaints for all four combinations of -1 and 0 on rows and
                // columns; DrawBorder runs only when both layouts hold at least one entry.
                if (jv)
                {
                    acs.PaintGridlines = false;
                    for (int aqv = -1; aqv < 1; aqv++)
                    {
                        for (int aqw = -1; aqw < 1; aqw++)
                        {
                            SetRenderContext(ju, WorksheetSubType.None, aqw, aqv, acs);
                            PaintHeaderRenderer(ju, true, false, false);
                            if (ju.RowLayout.Count > 0 && ju.ColumnLayout.Count > 0)
                            {
                                DrawBorder(ju, true);
                            }
                        }
                    }
                }

                PrintSheetPage(ju, b, d, aez);

                this.spreadControl.ActiveWindowlessObject = add;
                this.spreadControl.IsSearchPending = false;

                // Null-conditional calls are used because header and footer engines exist only
                // when their parts were visible.
                if (jv)
                {
                    abs?.StopPainting();
                    aaf?.StopPainting();
                    acq?.StopPainting();
                    acs?.StopPainting();
                }
            }
            finally
            {
                // Runs on every exit, including the early returns: each cached image is disposed,
                // then the cache is cleared and dropped so the next page builds a fresh one.
                if (imageCache != null)
                {
                    for (int aqx = 0; aqx < imageCache.Count; aqx++)
                    {
                        if (imageCache[aqx] != null)
                        {
                            ((Image)imageCache[aqx]).Dispose();
                        }
                    }
                    imageCache.Clear();
                    imageCache = null;
                }
                jt.Dispose();
            }
        }

        /// <summary>
        /// With b true, the sheet's own title height is returned; with b false, the view title
        /// height is returned, or 0 when the sheet has a Parent. A hidden title counts as 0, and a
        /// visible one is scaled by ScaleDimensionX before being rounded by CeilingRounded.
        /// </summary>
        int GetTitleHeight(SheetView a, bool b)
        {
            if (!b && a.Parent != null)
            {
                return 0;
            }
            TitleInfo az = b ? a.TitleInfo : this.TitleInfo;
            return DoubleMath.CeilingRounded(az.Visible ? az.Height * ScaleDimensionX : 0f);
        }

        /// <summary>
        /// Returns 0 whenever lastSheetView is set; otherwise the view title height plus the sheet
        /// title height.
        /// </summary>
        internal float GetTotalTitleHeight(SheetView a)
        {
            if (lastSheetView != null)
            {
                return 0;
            }
            float az = GetTitleHeight(a, false);
            float by = GetTitleHeight(a, true);
            return az + by;
        }

        /// <summary>
        /// Same rectangle as ComputeCellRectangle, with its top and bottom inset outputs discarded.
        /// </summary>
        System.Drawing.Rectangle GetCellRectangle2(SheetView a, IBorder b, GridLine c, GridLine d, int e, int f, int g, int h)
        {
            int az = 0, by = 0;
            return ComputeCellRectangle(a, b, c, d, e, f, g, h, out az, out by);
        }

        /// <summary>
        /// Shrinks the rectangle (x e, y f, width g, height h) so content sits inside the grid
        /// lines and border, taking the larger of grid inset and border inset on each side.
        /// Example, no collapse and left to right: grid insets left 1, right 0, top 1, bottom 0;
        /// border insets 2 on all sides; input (10,20,100,30). Then i = 2, j = 2, width 100-2-2 =
        /// 96, height 30-2-2 = 26, giving (12,22,96,26).
        /// </summary>
        System.Drawing.Rectangle ComputeCellRectangle(SheetView a, IBorder b, GridLine c, GridLine d, int e, int f, int g, int h, out int i, out int j)
        {
            int az = 0, by = 0, js = 0, jt = 0, ju = 0, jv = 0, aab = 0, aaf = 0, abs = 0, acq = 0, acs = 0;
            bool add = IsRightToLeftLayout();
            GetBorderGridSizes(a, b, c, d, out az, out by, out js, out jt);
            GetGridLineSizes(a, c, d, out ju, out jv, out aab, out aaf);
            // In collapse modes the left border inset is reduced by abs (from the right grid line)
            // and the top border inset by acs (from the bottom grid line) before being compared
            // with the grid insets.
            ComputeBorderSizes(jv, aab, aaf, out abs, out acq, out acs);
            i = Math.Max(ju, az - acs);
            j = Math.Max(aaf, jt);
            g = Math.Max(0, g - Math.Max(jv, by - abs) - Math.Max(aab, js - acq));
            h = Math.Max(0, h - i - j);
            // When the width or height shrinks to 0, the matching origin is left unshifted.
            e = (g == 0) ? e : (e + Math.Max(jv, by - abs));
            f = (h == 0) ? f : (f + Math.Max(ju, az - acs));
            return new System.Drawing.Rectangle(e, f, g, h);
        }

        void ComputeBorderSizes(int a, int b, int c, out int d, out int e, out int f)
        {
            ComputeCollapsedBorders(IsRightToLeftLayout(), a, b, c, out d, out e, out f);
        }

        /// <summary>
        /// Only Collapse and Enhanced modes give nonzero values, and a zero-width grid line counts
        /// as 1. e is set only left to right and f only right to left. Example: Collapse, left to
        /// right, b 2, c 0, d 3 gives e 1, f 0, g 3.
        /// </summary>
        internal void ComputeCollapsedBorders(bool a, int b, int c, int d, out int e, out int f, out int g)
        {
            bool az = (borderCollapseMode == BorderCollapse.Collapse || borderCollapseMode == BorderCollapse.Enhanced);
            e = az && !a ? c == 0 ? 1 : c : 0;
            f = az && a ? b == 0 ? 1 : b : 0;
            g = az ? d == 0 ? 1 : d : 0;
        }

        void GetGridLineSizes(SheetView a, GridLine b, GridLine c, out int d, out int e, out int f, out int g)
        {
            ReadGridLineSizes(a, IsRightToLeftLayout(), b, c, out d, out e, out f, out g);
        }

        /// <summary>
        /// c is the vertical grid line and d the horizontal one. Right to left swaps c's left and
        /// right insets, and all four outputs stay 0 if the sheet or either line is null.
        /// </summary>
        internal void ReadGridLineSizes(SheetView a, bool b, GridLine c, GridLine d, out int e, out int f, out int g, out int h)
        {
            e = f = g = h = 0;
            if (a == null || c == null || d == null)
            {
                return;
            }
            f = b ? c.GetRightInset() : c.GetLeftInset();
            g = b ? c.GetLeftInset() : c.GetRightInset();
            e = d.GetTopInset();
            h = d.GetBottomInset();
        }

        void GetBorderGridSizes(SheetView a, IBorder b, GridLine c, GridLine d, out int e, out int f, out int g, out int h)
        {
            ReadBorderMetrics(a, IsRightToLeftLayout(), b, c, d, out e, out f, out g, out h);
        }

        /// <summary>
        /// Outputs are top f, left g, right h and bottom i, taken from border c with the
        /// right-to-left flag passed to the side lookups. All four stay 0 when the sheet or either
        /// grid line is null.
        /// </summary>
        internal void ReadBorderMetrics(SheetView a, bool b, IBorder c, GridLine d, GridLine e, out int f, out int g, out int h, out int i)
        {
            f = g = h = i = 0;
            if (a == null || d == null || e == null)
            {
                return;
            }
            int az = 0, by = 0, js = 0, jt = 0;
            ReadGridLineSizes(a, b, d, e, out js, out az, out by, out jt);
            g = GetBorderLeftInset(c, b);
            h = GetBorderRightInset(c, b);
            f = GetBorderTopInset(c);
            i = GetBorderBottomInset(c);
        }

        /// <summary>
        /// Creates the two shared cell types that ReleaseCellTypes clears.
        /// </summary>
        internal void CreateCellTypes()
        {
            DefaultCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
            ImageCellType = new FarPoint.Win.Spread.CellType.ImageCellType();
        }

        internal void ReleaseCellTypes()
        {
            DefaultCellType = null;
            ImageCellType = null;
        }

        /// <summary>
        /// Visualization data is returned unchanged. Other values are formatted with the workbook
        /// culture and the 1904 date option, and the text is kept only on success when it is a
        /// non-blank string, otherwise null. Rich values carrying an image are wrapped together
        /// with that text.
        /// </summary>
        internal object FormatCellValue(object a, ref GrapeCity.Spreadsheet.StyleFormat b, GrapeCity.Spreadsheet.Worksheet c)
        {
            if (a is GrapeCity.CalcEngine.VisualizationData)
            {
                return a;
            }
            GrapeCity.Spreadsheet.IWorkbook az = c.Workbook;
            GrapeCity.Spreadsheet.FormatResult by = b.GetFormatter(az, az.WorkbookSet.Culture).Format(a, az.Date1904 ? GrapeCity.Spreadsheet.FormatOptions.Date1904 : GrapeCity.Spreadsheet.FormatOptions.None);
            string js = by.Success ? by.UnformattedText is string jt && !string.IsNullOrWhiteSpace(jt) ? jt : null : null;
            if (FarPoint.Win.Spread.CellType.UniversalCellType.HasRichImage(a, ref b, c, true))
            {
                return CreateRichValueWrapper((GrapeCity.CalcEngine.IRichValue)a, js);
            }
            return js;
        }

        /// <summary>
        /// Builds the band rectangle for the view title and the sheet title, placed with the
        /// offsets that the centering step stored in PrintInfo.
        /// </summary>
        void PaintHeaderAndFooter(SpreadCellPainter a, SheetView b, System.Drawing.Graphics c, FarPoint.PDF.PdfGraphics d)
        {
            System.Drawing.Graphics az = a.Graphics;
            System.Drawing.RectangleF by = new System.Drawing.RectangleF();
            // The Excel layout starts at the column title bounds; the other layout starts just
            // below the header area.
            if (this.spreadControl.IsExcelLayout)
            {
                by.Y = b.PrintInfo.ColumnTitleBounds.Y + b.PrintInfo.FooterOffset;
            }
            else
            {
                by.Y = b.PrintInfo.HeaderAreaBounds.Y + b.PrintInfo.HeaderAreaBounds.Height + b.PrintInfo.FooterOffset;
            }
            // MeasureSheetWidth replaces the painter's column layout, so the current one is kept
            // and restored at the end.
            ColumnSegmentList js = a.ColumnLayout;
            by.Width = MeasureSheetWidth(a, c, b);
            // Right to left mirrors the band from the right edge: X 50, width 700, band 500 and
            // offset 20 give 230.
            if (IsLeftToRight())
            {
                by.X = b.PrintInfo.SheetBounds.X + b.PrintInfo.HeaderOffset;
            }
            else
            {
                by.X = b.PrintInfo.SheetBounds.X + b.PrintInfo.SheetBounds.Width - by.Width - b.PrintInfo.HeaderOffset;
            }
            by.Height = b.PrintInfo.ColumnBreakCount;
            // ColumnBreakCount is the view title band height; a zero height skips it.
            if (by.Height > 0)
            {
                PaintTitleBand(az, d, b, by, false);
            }
            by.Y += by.Height;
            by.Height = b.PrintInfo.RowBreakCount;
            // The sheet title band is stacked directly below, with RowBreakCount as its height.
            if (by.Height > 0)
            {
                PaintTitleBand(az, d, b, by, true);
            }
            a.ColumnLayout = js;
        }

        float MeasureSheetWidth(SpreadCellPainter a, System.Drawing.Graphics b, SheetView c)
        {
            // A chart sheet has no columns, so the printable width is used.
            if (c.IsChartsheet)
            {
                return c.PrintInfo.PrintableBounds.Width;
            }
            // Side effect: the painter's ColumnLayout becomes this page's layout.
            ColumnSegmentList az = GetColumnPrintLayout(a, b, c, 0);
            a.ColumnLayout = az;
            float by = 0;
            for (int js = 0; js < az.Count; js++)
            {
                by += az[js].Width;
            }
            // Example: columns 64, 64 and 100 with SpanBounds.Width 40 and CurrentRow 0 give 268.
            return by + c.PrintInfo.SpanBounds.Width + c.PrintInfo.CurrentRow;
        }

        /// <summary>
        /// e chooses the sheet title (true) or the view title (false). The title style is copied
        /// first so that zeroing the padding and defaulting the cell type never change the stored
        /// TitleInfo.
        /// </summary>
        void PaintTitleBand(System.Drawing.Graphics a, FarPoint.PDF.PdfGraphics b, SheetView c, System.Drawing.RectangleF d, bool e)
        {
            IBorder az = null;
            Appearance by = new Appearance();
            by.IsGrayscale = !c.PrintInfo.ShowColor;
            // The title's Value is what gets rendered.
            TitleInfo js = e ? c.TitleInfo : this.TitleInfo;
            StyleInfo jt = new StyleInfo();
            jt.CopyFrom(js.StyleInfo);
            if (!jt.CellPadding.IsEmpty)
            {
                jt.CellPadding.All = 0;
            }
            if (jt.CellType == null)
            {
                jt.CellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
            }
            // Without a renderer the band is skipped entirely.
            FarPoint.Win.Spread.CellType.IRenderer ju = jt.Renderer;
            if (ju == null)
            {
                return;
            }
            jt.GetAppearance(by);
            if (by.Font == null)
            {
                by.Font = this.spreadControl.Font;
            }
            if (jt.Border != null)
            {
                az = jt.Border;
            }
            if (!c.PrintInfo.ShowShadows)
            {
                by.BackColor = System.Drawing.Color.Empty;
            }
            // An unset fore color falls back to black.
            if (jt.ForeColor.IsEmpty)
            {
                by.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                by.ForeColor = jt.ForeColor;
            }
            by.DrawPrimaryButton = true;
            by.DrawSecondaryButton = true;
            by.RightToLeft = IsRightToLeftLayout();
            by.DisplayZero = true;

            // Graphics state is saved before clipping to the band and restored at the end, so the
            // clip does not leak to later painting.
            System.Drawing.Drawing2D.GraphicsState jv = a.Save();
            a.SetClip(d);
            // Content is inset by the border on each side: band (10,20,300,40) with a 1-pixel
            // border gives (11,21,298,38).
            float aab = d.X + (az?.Inset.Left ?? 0);
            float aaf = d.Y + (az?.Inset.Top ?? 0);
            float abs = d.Width - (az?.Inset.Left ?? 0) - (az?.Inset.Right ?? 0);
            float acq = d.Height - (az?.Inset.Top ?? 0) - (az?.Inset.Bottom ?? 0);
            // Empty bands paint nothing.
            if (d.Width > 0 && d.Height > 0)
            {
                // A PDF surface takes the PDF rendering path, and GDI rendering happens only when
                // no PDF surface is given.
                if (b != null && ju is FarPoint.Win.Spread.CellType.IPdfSupport pdfCellType)
                {
                    pdfCellType.PaintCell(b, new System.Drawing.RectangleF(aab, aaf, abs, acq), by, js.Value, false, false,
                                          c.PrintInfo.PrintingZoomFactor);
                }
                if (a != null && b == null && ju != null)
                {
                    System.Drawing.Rectangle adq = new System.Drawing.Rectangle((int)aab, (int)aaf, (int)abs, (int)acq);
                    jt.Renderer.PaintCell(a, adq, by, js.Value, false, false, c.PrintInfo.PrintingZoomFactor);
                }

                // The border is painted over the full band, not the inset content rectangle.
                if (az != null)
                {
                    bool ads = false;
                    // In grayscale, GetBorderGrayscale is called before painting and again
                    // afterward with the value that the first call returned.
                    if (by.IsGrayscale)
                    {
                        ads = GetBorderGrayscale(az, by.IsGrayscale);
                    }

                    if (b != null && az is IBorder3 border3)
                    {
                        border3.Paint(new PdfBorderGraphics(b), d.X, d.Y, d.Width, d.Height, false);
                    }

                    if (b == null && a != null && az is IBorder2 border2)
                    {
                        border2.Paint(a, (int)d.X, (int)d.Y, (int)d.Width, (int)d.Height, false);
                    }

                    if (by.IsGrayscale)
                    {
                        GetBorderGrayscale(az, ads);
                    }
                }
            }
            a.Restore(jv);
        }
    }
}
