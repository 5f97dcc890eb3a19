/*
 * Lays out the rectangles for printing one sheet page and stores them in the sheet's PrintInfo.
 * LayoutPrintArea starts from the margin bounds and stacks areas top to bottom: the area sized
 * from PrintInfo.Header, the title, the column header, the cell area, the column footer and the
 * area sized from PrintInfo.Footer. The row header is placed beside the column header and the cell
 * area, and in right-to-left mode each rectangle is mirrored against the right edge. When ps1 is
 * false, parallel first-page and even-page copies are kept, and their X and Width are copied from
 * the default rectangles in a final step that must stay last. HasNonEmptyCellAt is a separate
 * probe of the sheet's data model.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel.Design;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using GrapeCity.Common;
using GrapeCity.Spreadsheet;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

using Cell = FarPoint.Win.Spread.Cell;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData,
            ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize,
            ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport,
            FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider,
        ISheetViewInitializer, ICustomTypeDescriptor
    {
        /////////////////////////////////////////////////////////////
        /// printing methods
        /////////////////////////////////////////////////////////////

        private void LayoutPrintArea(Graphics g, RectangleF marginBounds, SheetView sheet, bool firstRow, bool lastRow)
        {
            // Working copy of the margin bounds, possibly shrunk for the border. Its X, Width and
            // Height seed every rectangle below, and marginBounds itself is never changed.
            RectangleF BoundsColumnHeader = new RectangleF(marginBounds.X, marginBounds.Y, marginBounds.Width, marginBounds.Height);
            // A non-zero printScale overrides the sheet's p_i. For example, printScale 0 with p_i
            // 0.8 gives 0.8, while printScale 1.5 gives 1.5 whatever p_i holds. Every column, row
            // and header size below is multiplied by this value.
            float zoomPrint = ((this.printScale != 0f) ? this.printScale : sheet.PrintInfo.p_i);
            bool showFormula;
            int pixWidthZoomFactor;

            //----------------------------------
            // pre-computing heights, widths and filling in information into the object model
            //----------------------------------

            showFormula = ((Worksheet)(sheet.Worksheet)).View.DisplayFormulas;
            // When formulas are displayed, stored column widths count double in the non-best-fit
            // width sum below. For example, a width of 64 at zoom 1 counts as 128. Best-fit widths
            // do not use this factor.
            pixWidthZoomFactor = showFormula ? 2 : 1;
            //---------------------------------------------------------------------------------------
            // pre-computing the size of the header area
            if (sheet.PrintInfo.ShowBorder) BoundsColumnHeader.Inflate(-1, -1);
            // When IsPdfExport is true, no rectangle whose name starts with an underscore is
            // assigned anywhere in this method. Header and footer heights are not measured either.
            bool ps1 = this.IsPdfExport;
            // Header and footer lines are scaled by the print zoom only when ps1 and p_d are both
            // true; otherwise they are laid out at scale 1.
            bool zoomHeaderFooter = ps1 ? sheet.PrintInfo.p_d : false;
            // X, Y and Width come from the bounds after the optional border inset of 1 on each
            // side, so a 600-wide area becomes 598 wide and starts 1 further right. Height starts
            // at 0 and is only computed below when ps1 is false, so with ps1 true it stays 0.
            sheet.PrintInfo.af.X = BoundsColumnHeader.X;
            sheet.PrintInfo.af.Y = BoundsColumnHeader.Y;
            sheet.PrintInfo.af.Width = BoundsColumnHeader.Width;
            sheet.PrintInfo.af.Height = 0;
            //
            int index = sheet.RalraNo.Sheets.IndexOf(sheet);
            // The default, first-page and even-page header rectangles all share the same top edge.
            if (!ps1)
            {
                // Y
                sheet.PrintInfo.af.Y = sheet.PrintInfo._bi.Y = sheet.PrintInfo._bj.Y = BoundsColumnHeader.Y;
            }
            // When firstRow is true, all three header heights are forced to 0. Otherwise they are
            // measured, or taken from bv.
            if (!ps1)
            {
                // height

                if (!firstRow)
                {
                    // bv == -1 means measure. Any other bv value is used as one fixed height for
                    // all three header rectangles.
                    if (sheet.PrintInfo.bv == -1)
                    {
                        Worksheet workbook = sheet.Worksheet;
                        // The first-page height is measured only when the page setup asks for a
                        // distinct first page. Otherwise _bi.Height keeps whatever value it
                        // already held. The even-page height below follows the same rule with
                        // OddAndEvenPagesHeaderFooter.
                        if (workbook.PageSetup.DifferentFirstPageHeaderFooter)
                        {
                            // The height is the value returned by LayoutHeaderFooterLines plus
                            // Margin.Header, and the margin is added only when m_g returns
                            // non-null. For example, a measured 40 plus a margin of 10 gives 50.
                            sheet.PrintInfo._bi.Height = (float)(this.LayoutHeaderFooterLines(g, 
                                sheet.PrintInfo.m_g(workbook.PageSetup.FirstPage, true), 
                                sheet.PrintInfo._bi, this.Font, 
                                0, 0, zoomHeaderFooter ? ((this.printScale != 0f) ? this.printScale : sheet.PrintInfo.p_i) : 1f, 
                                true, 
                                sheet.PrintInfo.FirstImages, sheet.PrintInfo.FirstColors, 
                                null, sheet.PrintInfo.ShowColor) + 
                                ((sheet.PrintInfo.m_g(workbook.PageSetup.FirstPage, true) == null) ? 0 : sheet.PrintInfo.Margin.Header));
                        }
                        if (workbook.PageSetup.OddAndEvenPagesHeaderFooter)
                        {
                            sheet.PrintInfo._bj.Height = (float)(this.LayoutHeaderFooterLines(g, 
                                sheet.PrintInfo.m_g(workbook.PageSetup.EvenPage, true), sheet.PrintInfo._bj, this.Font, 
                                0, 0, zoomHeaderFooter ? ((this.printScale != 0f) ? this.printScale : sheet.PrintInfo.p_i) : 1f, 
                                true, 
                                sheet.PrintInfo.EvenImages, sheet.PrintInfo.EvenColors, 
                                null, sheet.PrintInfo.ShowColor) + 
                                ((sheet.PrintInfo.m_g(workbook.PageSetup.EvenPage, true) == null) ? 0 : sheet.PrintInfo.Margin.Header));
                        }
                        // The default header is always measured in this branch, from
                        // PrintInfo.Header with Images and Colors. Margin.Header is added only
                        // when Header is non-null.
                        sheet.PrintInfo.af.Height = (float)(this.LayoutHeaderFooterLines(g, sheet.PrintInfo.Header, 
                            sheet.PrintInfo.af, this.Font, 
                            0, 0, zoomHeaderFooter ? ((this.printScale != 0f) ? this.printScale : sheet.PrintInfo.p_i) : 1f, 
                            true, 
                            sheet.PrintInfo.Images, sheet.PrintInfo.Colors,
                            null, sheet.PrintInfo.ShowColor) + 
                            ((sheet.PrintInfo.Header == null) ? 0 : sheet.PrintInfo.Margin.Header));
                    }
                    else
                    {
                        sheet.PrintInfo.af.Height = sheet.PrintInfo._bi.Height = sheet.PrintInfo._bj.Height = 
                            sheet.PrintInfo.bv;
                    }
                }
                else
                {
                    sheet.PrintInfo.af.Height = sheet.PrintInfo._bi.Height = sheet.PrintInfo._bj.Height = 
                        0f;
                }

            }


            //---------------------------------------------------------
            // X and Width for footer
            sheet.PrintInfo.ag.X = BoundsColumnHeader.X;
            // Footer X and Width are set in both modes. Footer Y is set only near the end, because
            // it depends on the finished height of the cell area.
            sheet.PrintInfo.ag.Width = BoundsColumnHeader.Width;

            // Mirrors the header logic using lastRow, bw and Margin.Footer. lastRow true zeroes
            // the three footer heights, bw == -1 measures them, and any other bw value is used as
            // is for all three.
            if (!ps1)
            {
                // height for footer
                if (!lastRow)
                {
                    if (sheet.PrintInfo.bw == -1)
                    {
                        Worksheet workbook = sheet.Worksheet;
                        if (workbook.PageSetup.DifferentFirstPageHeaderFooter)
                        {
                            sheet.PrintInfo._bs.Height = (float)(this.LayoutHeaderFooterLines(g, 
                                sheet.PrintInfo.m_g(workbook.PageSetup.FirstPage, false), 
                                sheet.PrintInfo._bs, this.Font, 
                                0, 0, zoomHeaderFooter ? ((this.printScale != 0f) ? this.printScale : sheet.PrintInfo.p_i) : 1f, 
                                true, 
                                sheet.PrintInfo.FirstImages, sheet.PrintInfo.FirstColors,
                                null, sheet.PrintInfo.ShowColor) + 
                                ((sheet.PrintInfo.m_g(workbook.PageSetup.FirstPage, false) == null) ? 0 : sheet.PrintInfo.Margin.Footer));
                        }
                        if (workbook.PageSetup.OddAndEvenPagesHeaderFooter)
                        {
                            sheet.PrintInfo._bt.Height = (float)(this.LayoutHeaderFooterLines(g, 
                                sheet.PrintInfo.m_g(workbook.PageSetup.EvenPage, false), 
                                sheet.PrintInfo._bt, this.Font, 
                                0, 0, zoomHeaderFooter ? ((this.printScale != 0f) ? this.printScale : sheet.PrintInfo.p_i) : 1f, 
                                true, 
                                sheet.PrintInfo.EvenImages, sheet.PrintInfo.EvenColors, 
                                null, sheet.PrintInfo.ShowColor) + 
                                ((sheet.PrintInfo.m_g(workbook.PageSetup.EvenPage, false) == null) ? 0 : sheet.PrintInfo.Margin.Footer));
                        }
                        sheet.PrintInfo.ag.Height = (float)(this.LayoutHeaderFooterLines(g, sheet.PrintInfo.Footer, 
                            sheet.PrintInfo.ag, this.Font,
                            0, 0, zoomHeaderFooter ? ((this.printScale != 0f) ? this.printScale : sheet.PrintInfo.p_i) : 1f, 
                            true, 
                            sheet.PrintInfo.Images, sheet.PrintInfo.Colors, 
                            null, sheet.PrintInfo.ShowColor) + 
                            ((sheet.PrintInfo.Footer == null) ? 0 : sheet.PrintInfo.Margin.Footer));
                    }
                    else
                    {
                        sheet.PrintInfo.ag.Height = sheet.PrintInfo._bs.Height = sheet.PrintInfo._bt.Height = 
                            sheet.PrintInfo.bw;
                    }
                }
                else
                {
                    sheet.PrintInfo.ag.Height = sheet.PrintInfo._bs.Height = sheet.PrintInfo._bt.Height = 0;
                }
            }


            //--------------------------------------
            // Column header
            sheet.PrintInfo.ah.X = sheet.PrintInfo.af.X;
            if (ps1)
            {
                // With ps1 true, af.Height is still 0, so the column header simply starts at the
                // bounds top.
                sheet.PrintInfo.ah.Y = BoundsColumnHeader.Y;
            }
            else
            {
                // Starts just below the header. The title height is added a few steps later, once
                // it is known.
                sheet.PrintInfo.ah.Y = sheet.PrintInfo.af.Y + sheet.PrintInfo.af.Height; // this is just a default value

                // Y
                sheet.PrintInfo._bv.Y = sheet.PrintInfo._bi.Bottom; // this is just a default value
                sheet.PrintInfo._bw.Y = sheet.PrintInfo._bj.Bottom; // this is just a default value
            }

            // internal sheetname
            sheet.PrintInfo.bq.Y = sheet.PrintInfo.af.Y + sheet.PrintInfo.af.Height; // this is just a default value

            sheet.PrintInfo.bq.X = BoundsColumnHeader.X;
            sheet.PrintInfo.bq.Width = BoundsColumnHeader.Width;
            // bq sits directly under the default header, and its height comes from
            // GetTotalTitleHeight. The _bl and _bm copies get the same height under their own
            // headers.
            float heightSheetName = this.GetTotalTitleHeight(sheet);
            sheet.PrintInfo.bq.Height = heightSheetName;

            if (!ps1)
            {
                // Y,height
                sheet.PrintInfo._bl.Y = sheet.PrintInfo._bi.Bottom;
                sheet.PrintInfo._bm.Y = sheet.PrintInfo._bj.Bottom;

                sheet.PrintInfo._bl.Height = sheet.PrintInfo._bm.Height = heightSheetName;
            }

            // br and bs receive GetTitleHeight for the false and true flags. The layout itself
            // only uses the combined bq height.
            sheet.PrintInfo.br = this.GetTitleHeight(sheet, false);
            sheet.PrintInfo.bs = this.GetTitleHeight(sheet, true);

            // Pushes the column header top below the title. For example, a header bottom at 50
            // plus a title of 15 gives 65.
            sheet.PrintInfo.ah.Y += sheet.PrintInfo.bq.Height;

            if (!ps1)
            {
                sheet.PrintInfo._bv.Y += sheet.PrintInfo._bl.Height;
                sheet.PrintInfo._bw.Y += sheet.PrintInfo._bm.Height;
            }

            //-----------------------------------------
            sheet.PrintInfo.bo.X = sheet.PrintInfo.af.X;
            // bo, _ad and _ae start at 0 because the column-footer loop below adds to them with
            // +=. Without this reset, a second layout pass would add onto the previous totals.
            sheet.PrintInfo.bo.Height = 0;
            sheet.PrintInfo.bo.Width = 0;
            if (!ps1)
            {
                sheet.PrintInfo._ad.Height = sheet.PrintInfo._ae.Height = 0;
            }

            //--------------------------------------------
            // Row header
            sheet.PrintInfo.ai.X = sheet.PrintInfo.af.X;
            // The row header starts level with the column header. It is moved below it once the
            // column header height is known.
            sheet.PrintInfo.ai.Y = sheet.PrintInfo.ah.Y;
            // ai.Width, ah.Height and the _bv/_bw heights are likewise zeroed before the header
            // loops accumulate into them.
            sheet.PrintInfo.ai.Width = 0;
            sheet.PrintInfo.ah.Height = 0;
            if (!ps1)
            {
                // Y
                sheet.PrintInfo._by.Y = sheet.PrintInfo._bv.Y;
                sheet.PrintInfo._bz.Y = sheet.PrintInfo._bw.Y;

                // height
                sheet.PrintInfo._bv.Height = sheet.PrintInfo._bw.Height = 0;
            }

            // Only the first countColumns columns and countRows rows are measured. Each count is
            // capped both by a LayoutCache entry for this sheet's index and by the sheet's own
            // column or row count.
            int countColumns = System.Math.Min(this.LayoutCache.RowHeights[index], sheet.ColumnCount);
            int countRows = System.Math.Min(this.LayoutCache.ColumnWidths[index], sheet.RowCount);

            // width for all columns
            if (countColumns > 0)
            {
                float temp = 0f;
                sheet.PrintInfo.am = 0;
                for (int i = 0; i < countColumns; i++)
                {
                    // Hidden columns add 0. With BestFitCols or aw set, the preferred print width
                    // times zoom is used, without the formula factor. Otherwise the stored width
                    // times zoom and pixWidthZoomFactor is used. Each term, and then the total,
                    // goes through SpreadView.ToPixels.
                    if (sheet.PrintInfo.BestFitCols || sheet.PrintInfo.aw)
                        temp += SpreadView.ToPixels(sheet.GetColumnVisible(i) ? sheet.GetPreferredPrintColumnWidth(g, i) * zoomPrint : 0);
                    else
                        temp += SpreadView.ToPixels(sheet.GetColumnVisible(i) ? sheet.GetColumnWidth(i) * zoomPrint * pixWidthZoomFactor : 0);
                }
                // When countColumns is 0, this block is skipped, so am is not assigned here and
                // keeps its earlier value.
                sheet.PrintInfo.am = SpreadView.ToPixels(temp);
            }

            // height for all rows.

            if (countRows > 0)
            {
                sheet.PrintInfo.an = 0;
                float temp = 0f;
                for (int i = 0; i < countRows; i++)
                {

                    // Same pattern for rows. BestFitRows selects GetPreferredPrintRowHeight over
                    // the stored row height, and hidden rows add 0.
                    if (sheet.PrintInfo.BestFitRows)
                        temp += SpreadView.ToPixels(sheet.GetRowVisible(i) ? sheet.GetPreferredPrintRowHeight(g, i) * zoomPrint : 0);
                    else
                        temp += SpreadView.ToPixels(sheet.GetRowVisible(i) ? sheet.GetRowHeight(i) * zoomPrint : 0);

                    // A preview row's height is added after a row only when preview rows are
                    // visible, the running total is non-zero and the row is not grouped. Because
                    // temp is cumulative, leading rows of zero height get no preview. For example,
                    // with rows 0 and 1 hidden and row 2 at 20, previews are added only from row 2
                    // onward.
                    if (sheet.PreviewRowInfo.Visible && temp != 0 && !this.spreadView.IsRowGrouped(sheet, i))
                    {
                        if (sheet.PrintInfo.BestFitRows)
                            temp += SpreadView.ToPixels((sheet.MeasurePreviewRowHeight(g, i) * zoomPrint));
                        else
                            temp += SpreadView.ToPixels((sheet.PreviewRowInfo.Height * zoomPrint));
                    }
                }
                // As with am, when countRows is 0, an keeps its earlier value.
                sheet.PrintInfo.an = SpreadView.ToPixels(temp);
            }


            // bounds position
            sheet.PrintInfo.ak = SpreadView.ToPixels(sheet.PrintInfo.ai.X);

            // ak and al hold ToPixels forms of the row header's left edge and the column header's
            // top. Both are advanced below when headers are shown, and ak is recomputed in
            // right-to-left mode.
            sheet.PrintInfo.al = SpreadView.ToPixels(sheet.PrintInfo.ah.Y);

            // The origin of ae is offset from the header edges by the full measured cell width
            // (am) and height (an).
            sheet.PrintInfo.ae.X = sheet.PrintInfo.ai.X + sheet.PrintInfo.am;
            sheet.PrintInfo.ae.Y = sheet.PrintInfo.ah.Y + sheet.PrintInfo.an;
            if (!ps1)
            {
                // _cf and _cg play the role of al for the first-page and even-page copies, and are
                // advanced by the same header heights below.
                sheet.PrintInfo._cf = SpreadView.ToPixels(sheet.PrintInfo._bv.Y);
                sheet.PrintInfo._cg = SpreadView.ToPixels(sheet.PrintInfo._bw.Y);
                sheet.PrintInfo._bf.Y = sheet.PrintInfo._bv.Y + sheet.PrintInfo.an;
                sheet.PrintInfo._bg.Y = sheet.PrintInfo._bw.Y + sheet.PrintInfo.an;
            }

            // When m_n returns true for EffectiveRowHeaderVisible, the row header width is the sum
            // of the visible row-header columns. Each column uses GetAxisSizeOrDefault with the
            // skin default, times zoom. For example, two visible columns of 40 at zoom 0.5 give
            // 40.
            if (sheet.PrintInfo.m_n(sheet.EffectiveRowHeaderVisible))
            {
                int defaultRowHeaderWidthInPixel = ActiveSkin.DefaultRowHeaderColumnWidth;

                for (int e = 0; e < sheet.RowHeaderColumnCount; e++)
                {
                    float curRowHeaderWidth = SpreadView.ToPixels((sheet.RowHeaderColumnAxisModel.GetVisible(e) ? sheet.GetAxisSizeOrDefault(e, defaultRowHeaderWidthInPixel) : 0) * zoomPrint);
                    sheet.PrintInfo.ai.Width += curRowHeaderWidth;
                }
            }
            // When m_l returns true for EffectiveColumnHeaderVisible, the visible column-header
            // row heights are summed into ah.Height. The same amounts are added to _bv and _bw.
            if (sheet.PrintInfo.m_l(sheet.EffectiveColumnHeaderVisible))
            {
                int defaultColumnHeaderRowHeight = ActiveSkin.DefaultColumnHeaderRowHeight;

                for (int r = 0; r < sheet.ColumnHeaderRowCount; r++)
                {
                    float curColumnHeaderRowHeight = SpreadView.ToPixels((sheet.ColumnHeaderRowAxisModel.GetVisible(r) ? sheet.GetRowSizeOrDefault(r, defaultColumnHeaderRowHeight) : 0) * zoomPrint);
                    sheet.PrintInfo.ah.Height += curColumnHeaderRowHeight;

                    if (!ps1)
                    {
                        sheet.PrintInfo._bv.Height += curColumnHeaderRowHeight;
                        sheet.PrintInfo._bw.Height += curColumnHeaderRowHeight;
                    }
                }
            }
            // When m_j returns true for ColumnFooterVisible, the visible column-footer rows are
            // summed into bo.Height, and also into _ad and _ae when ps1 is false.
            if (sheet.PrintInfo.m_j(sheet.ColumnFooterVisible))
            {
                int defaultColumnFooterRowHeight = ActiveSkin.DefaultColumnFooterRowHeight;

                for (int c = 0; c < sheet.ColumnFooterRowCount; c++)
                {
                    float curColumnFooterRowHeight = SpreadView.ToPixels((sheet.ColumnFooterRowAxisModel.GetVisible(c) ? sheet.GetColumnSizeOrDefault(c, defaultColumnFooterRowHeight) : 0) * zoomPrint);
                    sheet.PrintInfo.bo.Height += curColumnFooterRowHeight;

                    if (!ps1)
                    {
                        sheet.PrintInfo._ad.Height += curColumnFooterRowHeight;
                        sheet.PrintInfo._ae.Height += curColumnFooterRowHeight;
                    }
                }
            }

            // true height calculation
            if (ps1)
            {
                // With ps1 true, only an is subtracted, because af and ag take no part. For
                // example, bounds of 1000 with an of 600 leave 400.
                sheet.PrintInfo.ae.Height = BoundsColumnHeader.Height - sheet.PrintInfo.an;
            }
            else
            {
                // Each copy subtracts its own header and footer heights plus the cell height. For
                // example, 1000 − (50 + 40 + 600) leaves 310 for ae.
                sheet.PrintInfo.ae.Height = BoundsColumnHeader.Height - (sheet.PrintInfo.af.Height + sheet.PrintInfo.ag.Height + sheet.PrintInfo.an);
                sheet.PrintInfo._bf.Height = BoundsColumnHeader.Height - (sheet.PrintInfo._bi.Height + sheet.PrintInfo._bs.Height + sheet.PrintInfo.an);
                sheet.PrintInfo._bg.Height = BoundsColumnHeader.Height - (sheet.PrintInfo._bj.Height + sheet.PrintInfo._bt.Height + sheet.PrintInfo.an);
            }
            // When the column header is shown, its height comes off the remaining height, and ae,
            // al and the copies' tops move down by it. Continuing the example, a header of 20
            // leaves 290.
            if (sheet.PrintInfo.m_l(sheet.EffectiveColumnHeaderVisible))
            {
                sheet.PrintInfo.ae.Height -= SpreadView.ToPixels(sheet.PrintInfo.ah.Height);
                sheet.PrintInfo.ae.Y += SpreadView.ToPixels(sheet.PrintInfo.ah.Height);
                sheet.PrintInfo.al += SpreadView.ToPixels(sheet.PrintInfo.ah.Height);
                if (!ps1)
                {
                    sheet.PrintInfo._bf.Height -= sheet.PrintInfo._bv.Height;
                    sheet.PrintInfo._bg.Height -= sheet.PrintInfo._bw.Height;
                    sheet.PrintInfo._bf.Y += sheet.PrintInfo._bv.Height;
                    sheet.PrintInfo._bg.Y += sheet.PrintInfo._bw.Height;
                    sheet.PrintInfo._cf += SpreadView.ToPixels(sheet.PrintInfo._bv.Height);
                    sheet.PrintInfo._cg += SpreadView.ToPixels(sheet.PrintInfo._bw.Height);
                }
            }
            // The title height comes off last, e.g. 290 − 15 = 275.
            sheet.PrintInfo.ae.Height -= sheet.PrintInfo.bq.Height;
            // The remaining width is the bounds width minus the cell width, reduced again below by
            // the row header width. For example, 598 − 400 − 40 = 158.
            sheet.PrintInfo.ae.Width = BoundsColumnHeader.Width - sheet.PrintInfo.am;

            if (!ps1)
            {
                sheet.PrintInfo._bf.Height -= sheet.PrintInfo._bl.Height;
                sheet.PrintInfo._bg.Height -= sheet.PrintInfo._bm.Height;
            }

            if (sheet.PrintInfo.m_n(sheet.EffectiveRowHeaderVisible))
            {
                sheet.PrintInfo.ae.X += SpreadView.ToPixels(sheet.PrintInfo.ai.Width);
                sheet.PrintInfo.ak += SpreadView.ToPixels(sheet.PrintInfo.ai.Width);

                sheet.PrintInfo.ae.Width -= SpreadView.ToPixels(sheet.PrintInfo.ai.Width);
            }

            // Y
            if (!ps1)
            {
                // The footers sit right under the bottom of ae and its copies, plus Margin.Footer
                // when PrintInfo.Footer is non-null. All three lines test that same Footer
                // property.
                sheet.PrintInfo.ag.Y = sheet.PrintInfo.ae.Y + sheet.PrintInfo.ae.Height + (sheet.PrintInfo.Footer == null ? 0 : sheet.PrintInfo.Margin.Footer);
                sheet.PrintInfo._bs.Y = sheet.PrintInfo._bf.Y + sheet.PrintInfo._bf.Height + (sheet.PrintInfo.Footer == null ? 0 : sheet.PrintInfo.Margin.Footer);
                sheet.PrintInfo._bt.Y = sheet.PrintInfo._bg.Y + sheet.PrintInfo._bg.Height + (sheet.PrintInfo.Footer == null ? 0 : sheet.PrintInfo.Margin.Footer);
            }

            // The row header spans the cell height plus the remaining height. The column header
            // then moves right by the row header width, so the two do not overlap in left-to-right
            // layout.
            if (sheet.PrintInfo.m_n(sheet.EffectiveRowHeaderVisible))
            {
                // height
                sheet.PrintInfo.ai.Height = sheet.PrintInfo.ae.Height + sheet.PrintInfo.an;
                sheet.PrintInfo.ah.X += sheet.PrintInfo.ai.Width; // column headers are on the right
                if (!ps1)
                {
                    sheet.PrintInfo._by.Height = sheet.PrintInfo._bf.Height + sheet.PrintInfo.an;
                    sheet.PrintInfo._bz.Height = sheet.PrintInfo._bg.Height + sheet.PrintInfo.an;
                }
            }
            // The column header spans am plus the remaining width. The row header moves down by
            // the column header height, e.g. a top of 65 plus 20 gives 85.
            if (sheet.PrintInfo.m_l(sheet.EffectiveColumnHeaderVisible))
            {
                // width
                sheet.PrintInfo.ah.Width = sheet.PrintInfo.ae.Width + sheet.PrintInfo.am;
                sheet.PrintInfo.ai.Y += sheet.PrintInfo.ah.Height;
                if (!ps1)
                {
                    sheet.PrintInfo._by.Y += sheet.PrintInfo._bv.Height;
                    sheet.PrintInfo._bz.Y += sheet.PrintInfo._bw.Height;
                }
            }
            // bo takes the column header's X and width and sits under ae. bp takes the row
            // header's X and width, with bo's height. _ag and _ah copy the footer heights here,
            // while their X and Width are copied at the end.
            if (sheet.PrintInfo.m_j(sheet.ColumnFooterVisible))
            {
                sheet.PrintInfo.bo.Width = sheet.PrintInfo.ae.Width + sheet.PrintInfo.am;
                sheet.PrintInfo.bp.X = sheet.PrintInfo.ai.X;
                sheet.PrintInfo.bo.X = sheet.PrintInfo.ah.X;

                sheet.PrintInfo.bo.Y = sheet.PrintInfo.ae.Y + sheet.PrintInfo.ae.Height;
                sheet.PrintInfo.bp.Width = sheet.PrintInfo.ai.Width;
                sheet.PrintInfo.bp.Height = sheet.PrintInfo.bo.Height;

                if (!ps1)
                {
                    sheet.PrintInfo._ag.Height = sheet.PrintInfo._ad.Height;
                    sheet.PrintInfo._ah.Height = sheet.PrintInfo._ae.Height;
                }
            }

            // aj takes the row header's width and the column header's height at the left edge.
            // When ps1 is false, its top is rebuilt from af and bq, which gives the same value as
            // ah.Y.
            sheet.PrintInfo.aj.X = sheet.PrintInfo.af.X;
            if (ps1)
            {
                sheet.PrintInfo.aj.Y = sheet.PrintInfo.ah.Y;
            }
            else
            {
                sheet.PrintInfo.aj.Y = sheet.PrintInfo.af.Y + sheet.PrintInfo.af.Height;
                sheet.PrintInfo.aj.Y += sheet.PrintInfo.bq.Height; // sheetname
                sheet.PrintInfo._cb.Y = sheet.PrintInfo._bi.Y + sheet.PrintInfo._bi.Height;
                sheet.PrintInfo._cc.Y = sheet.PrintInfo._bj.Y + sheet.PrintInfo._bj.Height;
                sheet.PrintInfo._cb.Y += sheet.PrintInfo._bl.Height; // sheetname
                sheet.PrintInfo._cc.Y += sheet.PrintInfo._bm.Height; // sheetname

                // height
                sheet.PrintInfo._cb.Height = sheet.PrintInfo._bv.Height;
                sheet.PrintInfo._cc.Height = sheet.PrintInfo._bw.Height;
            }
            sheet.PrintInfo.aj.Width = sheet.PrintInfo.ai.Width;
            sheet.PrintInfo.aj.Height = sheet.PrintInfo.ah.Height;

            // Each rectangle is mirrored so that it ends at the right bound, shifted left by
            // whatever lies to its right. For example, with right = 600 and ai.Width = 40, ai
            // moves to 560 and ah ends at 560.
            if (RightToLeft == RightToLeft.Yes)
            {
                float right = BoundsColumnHeader.X + BoundsColumnHeader.Width;
                sheet.PrintInfo.af.X = right - sheet.PrintInfo.af.Width;
                sheet.PrintInfo.ag.X = right - sheet.PrintInfo.ag.Width;
                sheet.PrintInfo.aj.X = right - sheet.PrintInfo.aj.Width;
                sheet.PrintInfo.ai.X = right - sheet.PrintInfo.ai.Width;
                sheet.PrintInfo.ah.X = right - sheet.PrintInfo.ah.Width - sheet.PrintInfo.ai.Width;
                sheet.PrintInfo.bo.X = right - sheet.PrintInfo.bo.Width - sheet.PrintInfo.ai.Width;
                sheet.PrintInfo.bp.X = right - sheet.PrintInfo.bp.Width;
                sheet.PrintInfo.ae.X = right - sheet.PrintInfo.ae.Width - sheet.PrintInfo.ai.Width - sheet.PrintInfo.am;

                // ak is recomputed as the right edge minus the cell width and the row header
                // width.
                sheet.PrintInfo.ak = SpreadView.ToPixels(right - sheet.PrintInfo.am - sheet.PrintInfo.ai.Width);
            }

            // The first-page and even-page copies take the final X and Width of their default
            // counterparts. This block must stay after the right-to-left step, or the copies would
            // keep unmirrored positions.
            if (!ps1)
            {
                sheet.PrintInfo._bj.X = sheet.PrintInfo._bi.X = sheet.PrintInfo.af.X;
                sheet.PrintInfo._bj.Width = sheet.PrintInfo._bi.Width = sheet.PrintInfo.af.Width;
                sheet.PrintInfo._bt.X = sheet.PrintInfo._bs.X = sheet.PrintInfo.ag.X;
                sheet.PrintInfo._bt.Width = sheet.PrintInfo._bs.Width = sheet.PrintInfo.ag.Width;
                sheet.PrintInfo._cc.X = sheet.PrintInfo._cb.X = sheet.PrintInfo.aj.X;
                sheet.PrintInfo._cc.Width = sheet.PrintInfo._cb.Width = sheet.PrintInfo.aj.Width;
                sheet.PrintInfo._bz.X = sheet.PrintInfo._by.X = sheet.PrintInfo.ai.X;
                sheet.PrintInfo._bz.Width = sheet.PrintInfo._by.Width = sheet.PrintInfo.ai.Width;
                sheet.PrintInfo._bw.X = sheet.PrintInfo._bv.X = sheet.PrintInfo.ah.X;
                sheet.PrintInfo._bw.Width = sheet.PrintInfo._bv.Width = sheet.PrintInfo.ah.Width;
                sheet.PrintInfo._ae.X = sheet.PrintInfo._ad.X = sheet.PrintInfo.bo.X;
                sheet.PrintInfo._ae.Width = sheet.PrintInfo._ad.Width = sheet.PrintInfo.bo.Width;
                sheet.PrintInfo._ah.X = sheet.PrintInfo._ag.X = sheet.PrintInfo.bp.X;
                sheet.PrintInfo._ah.Width = sheet.PrintInfo._ag.Width = sheet.PrintInfo.bp.Width;
                sheet.PrintInfo._bg.X = sheet.PrintInfo._bf.X = sheet.PrintInfo.ae.X;
                sheet.PrintInfo._bg.Width = sheet.PrintInfo._bf.Width = sheet.PrintInfo.ae.Width;
                sheet.PrintInfo._bm.X = sheet.PrintInfo._bl.X = sheet.PrintInfo.bq.X;
                sheet.PrintInfo._bm.Width = sheet.PrintInfo._bl.Width = sheet.PrintInfo.bq.Width;
            }
        }

        /// <summary>
        /// Returns false only when the data model implements IOptimizedEnumerationSupport2 and
        /// NextNonEmptyColumnInRow(-1, endRow - 1) returns something other than endRow. Any other
        /// data model yields true without any lookup.
        /// </summary>
        internal bool HasNonEmptyCellAt(SheetView sheetView, int endRow)
        {
            bool result = true;

            if (sheetView.DataModel is IOptimizedEnumerationSupport2)
            {
                if (((IOptimizedEnumerationSupport2)sheetView.DataModel).NextNonEmptyColumnInRow(-1, endRow - 1) == endRow)
                    return true;
                else
                    result = false;
            }
            return result;
        }
    }
}
