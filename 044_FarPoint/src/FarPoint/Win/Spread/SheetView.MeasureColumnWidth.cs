/*
 * Measures how wide a sheet column must be to show its column-header, column-footer and data
 * cells. It also measures how wide a row-header column and how tall a column-footer row must be.
 * MeasureColumnWidth resolves each cell's composite style into an Appearance and a renderer, asks
 * the renderer for a preferred size, and keeps the largest width left after ComputeGridLineSize
 * takes grid lines back out. Data cells go to MeasureCellSize, which shares the running maximum
 * and the grid-line outputs with its caller through ref parameters. MeasureColumnWidth caches its
 * results per view column in a dictionary the caller supplies. MeasureRowHeaderWidth and
 * MeasureColumnFooterHeight follow the same style-to-renderer pattern over rows or columns, using
 * a screen Graphics that they create and dispose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Text;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using FarPoint.Win;
using Image = System.Drawing.Image;
using CalcError = GrapeCity.CalcEngine.CalcError;
using CfExecutedResult = GrapeCity.Spreadsheet.CfExecutedResult;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the properties and display characteristics of a spreadsheet worksheet.
    /// </summary>
    partial class SheetView
    {
        /// <summary>
        /// Returns the width view column p_b needs and memoizes it in p_d, keyed by view column.
        /// When p_c is true, each cell is read at its own row and model column; when it is false,
        /// the cell is read at the anchor of the span that ResolvePrintRowSpan returns in
        /// t_refmerg. The result is the largest width that any header, footer or data cell asks
        /// for, net of grid lines and of the span size. If no cell asks for width and the column is
        /// visible, the default column width is used.
        /// </summary>
        private float MeasureColumnWidth(global::CellPaintingContext p_ai, int p_b, bool p_c, Dictionary<int,float> p_d)
        {
            Graphics t_g = p_ai.Graphics;
            float t_f = 0;
            // A cached width returns before the graphics state is touched. p_d is written only at
            // the end of the full path, so cached entries come from that path and never from the
            // RowCount == 0 early return.
            if (p_d.TryGetValue(p_b, out t_f))
                return t_f;

            int t_ak1 = 0;
            int t_al1 = 0;
            StyleInfo t_ak = new StyleInfo();

            RalraNo t_s = RalraNo;
            SpreadView t_w = t_s != null ? t_s.GetRootWorkbook() : null;
            bool t_w1 = t_s != null ? t_s.RightToLeft == RightToLeft.Yes : false;
            // True only when a RalraNo exists and its LegacyBehaviors lacks the Style flag. It
            // selects the SubDefaultSheetStyleModel lookup below, which also reports through an
            // out parameter whether the cell wraps.
            bool t_x = t_s != null && (t_s.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            Appearance t_al = new Appearance();
            // skipSerialize mirrors PrintToPdf. MeasureCellSize reads it to decide whether to swap
            // in the image or general cell type used for PDF output.
            t_al.skipSerialize = printInfo.PrintToPdf;
            t_al.SizeDirection = PreferredSizeDirection.Horizontal;
            // t_btmp is the negation of the header-visibility test, so the header loop runs when
            // headers are shown. t_btmp2 is not negated, so the footer loop runs when footers are
            // shown.
            bool t_btmp = !PrintInfo.GetShowColumnHeader(ColumnHeaderVisible);
            bool t_btmp2 = PrintInfo.GetShowColumnFooter(ColumnFooterVisible);
            IRenderer t_ay = null;
            ExtraRendererSettings t_aw = null;
            Size t_av;
            int t_iheadindex = ColumnHeaderAutoTextIndex;
            // The caller's clip and transform are cleared so they do not affect measurement. Both
            // returns below restore t_rs1 before leaving.
            GraphicsState t_rs1 = t_g.Save();
            t_g.ResetClip();
            t_g.ResetTransform();
            // When no auto-text row is configured (-1), the last column-header row is the one that
            // gets the generated column label.
            if (t_iheadindex == -1)
                t_iheadindex = ColumnHeaderRowCount - 1;

            int t_imcol = GetModelColumnFromViewColumn(p_b);
            FarPoint.Win.Spread.Model.CellRange t_refmerg;
            Size t_sz;
            int t_iswidth;
            bool t_bcvis = GetColumnVisible(p_b);
            // Zoom is forced to 1 for PDF output. t_wzoomed is the column's model width scaled by
            // that zoom, so 80 at zoom 1.5 gives 120; it is the starting width given to
            // ComputeGridLineSize.
            float t_fzoomed = PrintInfo.PrintToPdf ? 1 : PrintInfo.EffectiveZoomFactor;
            int t_wzoomed = (int)(ColumnAxisModel.GetSize(t_imcol) * t_fzoomed);
            SpreadSkin t_skin = t_s?.ActiveSkin;

            if (!t_btmp) // 1st row is column header
            {
                // Each header row is either skipped as part of a span that ResolvePrintRowSpan
                // handles, with ri set to the span's last row, or measured here. The loop's ri++
                // then lands on the first row after the span.
                for (int ri = 0; ri < ColumnHeader.RowCount; ri++)
                {
                    if (ResolvePrintRowSpan(p_c, ri, t_imcol, true, false, p_d, t_skin, out t_iswidth, out t_sz, out t_refmerg))
                        ri = t_refmerg.Row + t_refmerg.RowCount - 1;
                    else
                    {
                        int ri2 = ri;
                        int t_mcol2 = t_imcol;
                        // With p_c false, style lookups use the anchor cell of t_refmerg instead
                        // of the current row and model column.
                        if (!(p_c))
                        {
                            ri2 = t_refmerg.Row;
                            t_mcol2 = t_refmerg.Column;
                        }

                        bool t_wrap = true;
                        bool t_styled = false;
                        // Non-legacy path: the SubDefaultSheetStyleModel fills t_ak and sets
                        // t_wrap directly. When the cell style has no renderer, the skin's
                        // column-header renderer is used.
                        if (t_x)
                        {
                            FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel t_b = ColumnHeaderStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
                            if (t_b != null)
                            {
                                t_b.GetCompositeInfo(ri2, t_mcol2, t_ak, out t_wrap);
                                ApplyConditionalFormat(ri2, t_mcol2, ColumnHeaderStyleModel, ColumnHeaderDataModel, t_ak);
                                t_ay = t_ak.Renderer;
                                if (t_ay == null)
                                    t_ay = t_skin != null ? t_skin.ColumnHeaderRenderer : null;
                                t_styled = true;
                            }
                        }
                        // Fallback lookup using the alternating-row index ri2 % AltRowCount. Wrap
                        // comes from the renderer: a ColumnHeaderRenderer's WordWrap2 (true when
                        // unset), otherwise IWordWrapSupport.WordWrap, otherwise false.
                        if (!t_styled)
                        {
                            ColumnHeaderStyleModel.GetCompositeInfo(ri2, t_mcol2, ri2 % ColumnHeaderStyleModel.AltRowCount, t_ak);
                            ApplyConditionalFormat(ri2, t_mcol2, ColumnHeaderStyleModel, ColumnHeaderDataModel, t_ak);
                            t_ay = t_ak.Renderer;
                            if (t_ay == null)
                                t_ay = t_skin != null ? t_skin.ColumnHeaderRenderer : null;

                            var t_renderer1 = t_ay as ColumnHeaderRenderer;
                            if (t_renderer1 != null)
                                t_wrap = t_renderer1.WordWrap2 ?? true;
                            else
                                t_wrap = t_ay is IWordWrapSupport && ((IWordWrapSupport)t_ay).WordWrap;
                        }
                        // Non-empty cell padding is zeroed, so padding is left out of the
                        // preferred width.
                        if (!(t_ak.CellPadding.IsEmpty))
                            t_ak.CellPadding.All = 0;
                        t_ak.GetAppearance(t_al);
                        t_al.IsPreferredSizeCached = t_wrap;
                        t_al.RightToLeft = t_w1;
                        t_al.DrawPrimaryButton = t_al.DrawSecondaryButton = true;
                        // Font fallback: the owner font of the first spread view, or
                        // Control.DefaultFont when there are no views, so the renderer always
                        // measures with a font.
                        if (t_al.Font == null)
                        {
                            if (spreadViews.Count > 0)
                                t_al.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                            else
                                t_al.Font = Control.DefaultFont;
                        }

                        // Only non-wrapping header cells are measured. A wrapping cell adds
                        // nothing to t_f, and ri is not advanced past its span here.
                        if (!t_wrap)
                        {
                            if (t_ay != null)
                            {
                                ComputeGridLineSize(t_w, t_w1, t_ak, ColumnHeaderVerticalGridLine, ColumnHeaderHorizontalGridLine, t_wzoomed, t_iswidth, false,
                                    out t_ak1, out t_al1);
                                // The starting size is the column width after grid lines plus the
                                // span size t_sz. A hidden column starts at width 0, while the
                                // height still gets its grid-line adjustment.
                                t_av = new Size(!t_bcvis ? 0 : t_ak1 + t_sz.Width, t_al1 + t_sz.Height);

                                object t_objtmp = null;
                                t_al.ApplyDpiScaling();
                                if (p_c)
                                {
                                    // On the auto-text row, a ColumnHeaderRenderer measures the
                                    // generated column label and other renderers measure the
                                    // header value. Other rows read the raw data-model value, with
                                    // a CalcError mapped through MapError so its display form is
                                    // what gets measured.
                                    if (ri == t_iheadindex)
                                        t_objtmp = t_ay is ColumnHeaderRenderer
                                            ? GetColumnLabel(ri, p_b)
                                            : this.GetColumnHeaderValue<object>(ri, p_b);
                                    else
                                    {
                                        t_objtmp = ColumnHeaderDataModel.GetValue(ri, t_imcol);
                                        if (t_objtmp != null && t_objtmp is CalcError)
                                        {
                                            CalcError t_err2 = (CalcError)t_objtmp;
                                            t_objtmp = global::CalcValueHelper.MapError(t_err2);
                                        }
                                    }
                                }
                                else
                                {
                                    // Same choice as above, made for the span's anchor row, with
                                    // the anchor model column converted back to a view column for
                                    // the label lookups.
                                    if (t_refmerg.Row == t_iheadindex)
                                        t_objtmp = t_ay is ColumnHeaderRenderer
                                            ? GetColumnLabel(t_refmerg.Row, GetViewColumnFromModelColumn(t_refmerg.Column))
                                            : this.GetColumnHeaderValue<object>(t_refmerg.Row,
                                                GetViewColumnFromModelColumn(t_refmerg.Column));
                                    else
                                    {
                                        t_objtmp = ColumnHeaderDataModel.GetValue(t_refmerg.Row, t_refmerg.Column);
                                        if (t_objtmp != null && t_objtmp is CalcError)
                                        {
                                            CalcError t_err2 = (CalcError)t_objtmp;
                                            t_objtmp = global::CalcValueHelper.MapError(t_err2);
                                        }
                                    }
                                }

                                // The renderer receives the starting size, the appearance, the
                                // value and the zoom. ResetFonts follows, so every measurement
                                // starts from the appearance as GetAppearance filled it.
                                t_av = t_ay.GetPreferredSize(t_g, t_av, t_al, t_objtmp, t_fzoomed);
                                t_al.ResetFonts();

                                // The preferred width goes back through ComputeGridLineSize in
                                // reverse mode (true), and the span size is subtracted before
                                // taking the maximum. For example, if t_f is 60, t_ak1 is 95 and
                                // t_sz.Width is 20, t_f becomes max(75, 60) = 75.
                                if (t_av.Width > 0)
                                {
                                    ComputeGridLineSize(t_w, t_w1, t_ak, ColumnHeaderVerticalGridLine, ColumnHeaderHorizontalGridLine, t_av.Width, 0, true,
                                        out t_ak1, out t_al1);
                                    t_f = Math.Max(t_ak1 - t_sz.Width, t_f);
                                }
                            }
                            // Skips the rest of the anchor's span so that merged rows are measured
                            // once.
                            ri = t_refmerg.Row + t_refmerg.RowCount - 1;
                        }
                    }
                }
            }

            if (t_btmp2)
            {
                for (int ri = 0; ri < ColumnFooter.RowCount; ri++)
                {
                    // The footer pass mirrors the header pass but uses the footer style, data
                    // models and grid lines, with the skin's ColumnFooterRenderer as fallback.
                    // Footer values are always read from ColumnFooterDataModel, with no generated
                    // label.
                    if (ResolvePrintRowSpan(p_c, ri, t_imcol, false, true, p_d, t_skin, out t_iswidth, out t_sz, out t_refmerg))
                        ri = t_refmerg.Row + t_refmerg.RowCount - 1;
                    else
                    {
                        bool t_wrap = true;
                        int ri2 = ri;
                        int t_mcol2 = t_imcol;
                        if (!(p_c))
                        {
                            ri2 = t_refmerg.Row;
                            t_mcol2 = t_refmerg.Column;
                        }

                        bool t_styled = false;
                        if (t_x)
                        {
                            FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel t_b = ColumnFooterStyleModel as global::FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
                            if (t_b != null)
                            {
                                t_b.GetCompositeInfo(ri2, t_mcol2, t_ak, out t_wrap);
                                ApplyConditionalFormat(ri2, t_mcol2, ColumnFooterStyleModel, ColumnFooterDataModel, t_ak);
                                t_ay = t_ak.Renderer;
                                if (t_ay == null)
                                    t_ay = t_skin != null ? t_skin.ColumnFooterRenderer : null;
                                t_styled = true;
                            }
                        }
                        if (!t_styled)
                        {
                            ColumnFooterStyleModel.GetCompositeInfo(ri2, t_mcol2, ri2 % ColumnFooterStyleModel.AltRowCount, t_ak);
                            ApplyConditionalFormat(ri2, t_mcol2, ColumnFooterStyleModel, ColumnFooterDataModel, t_ak);
                            t_ay = t_ak.Renderer;
                            if (t_ay == null)
                                t_ay = t_skin != null ? t_skin.ColumnFooterRenderer : null;

                            // A footer renderer that is a ColumnHeaderRenderer supplies wrap
                            // through WordWrap2 (true when unset), the same as in the header pass.
                            ColumnHeaderRenderer t_renderer = t_ay as ColumnHeaderRenderer;
                            if (t_renderer != null)
                                t_wrap = t_renderer.WordWrap2 ?? true;
                            else
                                t_wrap = t_ay is IWordWrapSupport && ((IWordWrapSupport)t_ay).WordWrap;
                        }
                        if (!(t_ak.CellPadding.IsEmpty))
                            t_ak.CellPadding.All = 0;
                        t_ak.GetAppearance(t_al);
                        t_al.IsPreferredSizeCached = t_wrap;
                        t_al.RightToLeft = t_w1;
                        t_al.DrawPrimaryButton = t_al.DrawSecondaryButton = true;
                        if (t_al.Font == null)
                        {
                            if (spreadViews.Count > 0)
                                t_al.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                            else
                                t_al.Font = Control.DefaultFont;
                        }

                        // As in the header pass, wrapping footer cells are not measured and do not
                        // move ri past their span.
                        if (!t_wrap)
                        {
                            if (t_ay != null)
                            {
                                ComputeGridLineSize(t_w, t_w1, t_ak, ColumnFooterVerticalGridLine, ColumnFooterHorizontalGridLine, t_wzoomed, t_iswidth, false,
                                  out t_ak1, out t_al1);

                                // The starting size is the column width after grid lines plus the
                                // span size, with width 0 when the column is hidden.
                                t_av = new Size(!t_bcvis ? 0 : t_ak1 + t_sz.Width,
                                    t_al1 + t_sz.Height);

                                object t_obj = null;
                                t_al.ApplyDpiScaling();
                                if (p_c)
                                    t_obj = ColumnFooterDataModel.GetValue(ri, t_imcol);
                                else
                                    t_obj = ColumnFooterDataModel.GetValue(t_refmerg.Row, t_refmerg.Column);

                                if (t_obj != null && t_obj is CalcError)
                                {
                                    CalcError t_err2 = (CalcError)t_obj;
                                    t_obj = global::CalcValueHelper.MapError(t_err2);
                                }

                                // The footer preferred width is converted back through
                                // ComputeGridLineSize and reduced by the span size before joining
                                // the maximum.
                                t_av = t_ay.GetPreferredSize(t_g, t_av, t_al, t_obj, t_fzoomed);
                                t_al.ResetFonts();
                                if (t_av.Width > 0)
                                {
                                    ComputeGridLineSize(t_w, t_w1, t_ak, ColumnFooterVerticalGridLine, ColumnFooterHorizontalGridLine, t_av.Width,
                                        0, true, out t_ak1, out t_al1);
                                    t_f = Math.Max(t_ak1 - t_sz.Width, t_f);
                                }
                            }
                            ri = t_refmerg.Row + t_refmerg.RowCount - 1;
                        }
                    }
                }
            }

            // If no data, use Column Header only
            if (RowCount == 0)
            {
                // The graphics state is restored before this early return. A zero result on a
                // visible column becomes the default column width; it is neither divided by zoom
                // nor stored in p_d.
                t_g.Restore(t_rs1);
                if (t_f == 0 && ColumnAxisModel.GetVisible(t_imcol))
                {
                    t_f = ColumnAxisModel.GetSize(-1);
                }
                return t_f;
            }

            // The last data row and the last styled row bound the scan; the check below treats -1
            // as "no such row". For example, with data through row 9 and styles through row 14,
            // rows 0 to 14 are visited.
            int t_widthRows = GetLastNonEmptyRow(NonEmptyItemFlag.Data);
            DefaultSheetStyleModel t_diSheet = this.styleModel as DefaultSheetStyleModel;
            int t_maxIndex;
            if (t_diSheet != null)
                t_maxIndex = Math.Max(t_widthRows, t_diSheet.GetNonEmptyCellStyleRowCount());
            else
            {
                int t_styleMaxRow = GetLastNonEmptyRow(NonEmptyItemFlag.Style);
                t_maxIndex = Math.Max(t_styleMaxRow, t_widthRows);
            }

            // When the column itself carries a direct style but no row has data or style, row 0 is
            // still scanned so that the column style can contribute a width.
            bool t_col = HasDirectStyle(-1, p_b);
            if (t_col && t_maxIndex == -1)
            {
                t_maxIndex = 0;
            }
            // -1 means no cell without its own renderer has been measured yet. It keeps the
            // styled-empty-cell measurement to a single row.
            int t_prevWidth = -1;
            int t_viewRow;

            for (int ri = 0; ri <= t_maxIndex; ri++)
            {
                // Data rows skip spans the same way as the header rows. Style resolution takes the
                // view row converted from the model row together with the view column p_b, and it
                // produces the conditional-format result t_efmt2.
                if (ResolvePrintRowSpan(p_c, ri, t_imcol, false, false, p_d, t_skin, out t_iswidth, out t_sz, out t_refmerg))
                    ri = t_refmerg.Row+t_refmerg.RowCount-1;
                else
                { 
                    CfExecutedResult t_efmt2;
                    if (p_c)
                    {
                        t_viewRow = GetViewRowFromModelRow(ri);
                        t_ak = ResolveStyleInfo(t_viewRow, p_b, t_ak, GetTable(ri, t_imcol), ri, t_imcol, out t_efmt2, true);
                    }
                    else
                    {
                        t_viewRow = GetViewRowFromModelRow(t_refmerg.Row);
                        t_ak = ResolveStyleInfo(t_viewRow, p_b, t_ak, GetTable(t_refmerg.Row, t_refmerg.Column), t_refmerg.Row, t_refmerg.Column, out t_efmt2, true);
                    }

                    object t_obj;
                    if (p_c)
                        t_obj = DataModel.GetValue(ri, t_imcol);
                    else
                        t_obj = DataModel.GetValue(t_refmerg.Row, t_refmerg.Column);

                    // Error values are mapped to their display form before measurement, as in the
                    // header and footer passes.
                    if (t_obj != null && t_obj is CalcError)
                    {
                        CalcError t_err2 = (CalcError)t_obj;
                        t_obj = global::CalcValueHelper.MapError(t_err2);
                    }

                    // Extra renderer settings are built from this row's conditional-format result.
                    // t_aw is passed by ref and reassigned, so one instance carries from row to
                    // row.
                    t_aw = global::ConditionalFormatBridge.BuildRendererSettings(t_efmt2, this, ri, t_imcol, ref t_aw);

                    t_ak.GetAppearance(t_al);
                    t_al.RightToLeft = t_w1;
                    t_al.DrawPrimaryButton = true;
                    t_al.DrawSecondaryButton = true;
                    if (t_al.Font == null)
                    {
                        if (spreadViews.Count > 0)
                            t_al.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                        else
                            t_al.Font = Control.DefaultFont;
                    }
                    // Locked cells are measured with the cell's LockFont when set, otherwise with
                    // the sheet's LockFont, otherwise with the font chosen above.
                    if (t_ak.Locked)
                    {
                        if (t_ak.LockFont != null)
                            t_al.Font = t_ak.LockFont;
                        else if (LockFont != null)
                            t_al.Font = LockFont;
                    }

                    t_ay = t_ak.Renderer;
                    bool bnull = t_obj == null;
                    bool trenderer = t_ay == null;

                    // A cell is measured when it has a value, when it has its own renderer, or
                    // when the column is styled and no renderer-less cell has been measured yet.
                    // For example, an empty styled column with no cell renderers measures row 0
                    // and then skips the remaining rows.
                    if (!bnull || !trenderer || (t_col && t_prevWidth == -1))
                    {
                        // MeasureCellSize raises t_f and overwrites t_ak1 and t_al1 through its
                        // ref parameters, and it returns the preferred size.
                        Size t_size = MeasureCellSize(ri, t_imcol, p_ai, t_obj, t_ay, t_al, t_ak, t_efmt2, t_sz, t_bcvis, t_aw, t_fzoomed,
                            t_w1, t_x, t_wzoomed, t_iswidth, ref t_f, ref t_ak1, ref t_al1);

                        if (trenderer & trenderer)
                            t_prevWidth = t_size.Width;
                        // ri is advanced past the span only for measured cells.
                        ri = t_refmerg.Row + t_refmerg.RowCount - 1;
                    }
                }
            }           

            // A styled column with rows beyond the scanned range, where no renderer-less cell was
            // measured, gets one extra row measured with a null value so that its style still
            // counts. For example, with t_maxIndex 4 and RowCount 10, model row 5 is used.
            if (t_maxIndex < RowCount - 1 & t_col && t_prevWidth == -1)
            {
                int t_row = GetViewRowFromModelRow(++t_maxIndex);

                if (!(ResolvePrintRowSpan(p_c, t_row, t_imcol, false, false, p_d, t_skin, out t_iswidth, out t_sz, out t_refmerg)))
                {
                    CfExecutedResult t_format2;
                    if (p_c)
                    {
                        t_viewRow = GetViewRowFromModelRow(t_row);
                        t_ak = ResolveStyleInfo(t_viewRow, p_b, t_ak, GetTable(t_row, t_imcol), t_row, t_imcol, out t_format2, true);
                    }
                    else
                    {
                        t_viewRow = GetViewRowFromModelRow(t_refmerg.Row);
                        t_ak = ResolveStyleInfo(t_viewRow, p_b, t_ak, GetTable(t_refmerg.Row, t_refmerg.Column), t_refmerg.Row, t_refmerg.Column, out t_format2, true);
                    }

                    t_ay = t_ak.Renderer;

                    // This passes a null value. In MeasureCellSize, universal cell types then
                    // return Size.Empty, while other renderers still report a size based on the
                    // style.
                    t_av = MeasureCellSize(t_viewRow, t_imcol, p_ai, null, t_ay, t_al, t_ak, t_format2, t_sz, t_bcvis, t_aw, t_fzoomed,
                               t_w1, t_x, t_wzoomed, t_iswidth, ref t_f, ref t_ak1, ref t_al1);
                }
            }

            t_g.Restore(t_rs1);

            // A visible column that nothing widened falls back to the default width, doubled when
            // formulas are displayed. Otherwise the zoom is divided out, so 150 measured at zoom
            // 1.5 becomes 100.
            if (t_f == 0 & t_bcvis)
            {
                // Add extra size if displaying formulas
                t_f = ColumnAxisModel.GetSize(-1) * (((Worksheet)worksheet).View.DisplayFormulas ? 2 : 1);
            }
            else
                t_f /= t_fzoomed;

            // The result is stored under view column p_b, so later calls with the same dictionary
            // return it through the check at the top.
            p_d[p_b] = t_f;
            return t_f;
        }

        /// <summary>
        /// Measures one data cell and folds its width into the caller's running maximum p_cq, net
        /// of grid lines and of the span width p_ci.Width. p_cr and p_cs receive the
        /// ComputeGridLineSize outputs. p_ch.Format can be rewritten in place by the PDF
        /// substitution and by the formula display. The method returns the renderer's preferred
        /// size, or Size.Empty for wrapping rich text and for universal cells with no value.
        /// </summary>
        private Size MeasureCellSize(int p_b, int p_c, global::CellPaintingContext p_cb, object p_cc, IRenderer p_cd, Appearance p_ce,
            StyleInfo p_cg, CfExecutedResult p_ch,
            Size p_ci, bool p_cj, ExtraRendererSettings p_ck, float p_cl, bool p_cm,
            bool p_cn, int p_co, int p_cp, ref float p_cq, ref int p_cr, ref int p_cs)
        {
            Size t_dc = Size.Empty;
            RalraNo t_bx = RalraNo;
            SpreadView t_bz = t_bx?.GetRootWorkbook();
            SpreadSkin t_cl = t_bx?.ActiveSkin;

            Graphics t_an = p_cb.Graphics;
            // A null renderer falls back to the skin's default renderer. When there is no skin,
            // p_cd stays null and nothing is measured.
            if (p_cd == null)
                p_cd = t_cl != null ? t_cl.Renderer : null;

            // Handle printToPdf
            Image t_im = null;
            bool t_bdn = false;
            // The PDF substitution applies only when p_cn is set, skipSerialize (PrintToPdf) is
            // set, and the renderer is a UniversalCellType. An image value is measured with
            // imageCell; any other value gets the lazily created shared generalCell with text
            // rotation taken from the format and is pre-formatted through the workbook.
            if (p_cn && p_ce.skipSerialize && p_cd is UniversalCellType)
            {
                t_im = p_cc != null
                    ? SpreadView.ResolveImage(ref imageCell, ref p_cc, out t_bdn)
                    : null;

                if (t_im != null)
                {
                    // Just display the image
                    p_cd = imageCell;
                }
                else
                {
                    if (generalCell == null)
                        generalCell = new GeneralCellType();
                    p_cd = SpreadView.ApplyTextRotation(generalCell, ref p_ch.Format);
                    if (p_cc != null)
                        p_cc = t_bz.FormatCellValue(p_cc, ref p_ch.Format, Worksheet);
                }
            }

            p_ce.workbook = worksheet.SpreadBook;
            p_ce.DisplayZero = DisplayZero;

            // A word-wrapping rich-text renderer returns Size.Empty at once and leaves p_cq
            // unchanged.
            if (p_cd is RichTextCellType && p_cd is IWordWrapSupport && ((IWordWrapSupport)p_cd).WordWrap)
                return t_dc;

            if (p_cd != null)
            {
                ComputeGridLineSize(t_bz, p_cm, p_cg, 
                    VerticalGridLine, HorizontalGridLine, p_co, p_cp, false,
                    out p_cr, out p_cs);
                // The starting size is the column width after grid lines plus the span size, with
                // width 0 when the column is hidden.
                t_dc = new Size(!p_cj ? 0 : p_cr + p_ci.Width, p_cs + p_ci.Height);

                p_ce.ApplyDpiScaling();
                IUniversalCellType t_uct = p_cd as IUniversalCellType;
                // For universal cell types with a value, the starting width is passed negated, and
                // formula text may replace the value when formulas are displayed. These types
                // measure through the painting context and the conditional-format result. Without
                // a value they return Size.Empty, so empty universal cells never widen the column.
                if (t_uct != null)
                {
                    if (p_cc != null)
                    {
                        t_dc.Width = -t_dc.Width;
                        bool t_showFormula = p_cc != null && ((Worksheet)worksheet).View.DisplayFormulas && t_uct.SupportDisplayFormulas;
                        t_bz?.TryGetFormulaDisplay(this, p_b, p_c, t_showFormula, ref p_ch.Format, ref p_cc);

                        t_dc = t_uct.GetPreferredSize(p_cb, t_dc, p_cc, ref p_ch);
                    }
                    else
                    {
                        t_dc = Size.Empty;
                    }
                }
                else
                {
                    IEnhancedRenderer t_renderer = p_cd as IEnhancedRenderer;
                    // Other renderers show formulas only when they implement
                    // IDisplayFormulaSupport. An IEnhancedRenderer also receives the
                    // conditional-format extra settings in p_ck.
                    bool t_showFormula = p_cc != null && ((Worksheet)worksheet).View.DisplayFormulas && p_cd is IDisplayFormulaSupport;
                    t_bz?.TryGetFormulaDisplay(this, p_b, p_c, t_showFormula, ref p_ch.Format, ref p_cc);

                    if (t_renderer != null)
                        t_dc = t_renderer.GetPreferredSize(t_an, t_dc, p_ce, p_cc, p_cl, p_ck);
                    else
                        t_dc = p_cd.GetPreferredSize(t_an, t_dc, p_ce, p_cc, p_cl);
                }
                // Fonts are reset after measuring, which pairs with ApplyDpiScaling above.
                p_ce.ResetFonts();

                // Compute new column width based value returned from GetPreferredSize
                if (t_dc.Width > 0)
                {
                    ComputeGridLineSize(t_bz, p_cm, p_cg, VerticalGridLine, 
                        HorizontalGridLine, t_dc.Width, 0, true,
                        out p_cr, out p_cs);

                    // Same reverse grid-line step as in the caller, with the span width subtracted
                    // before comparing with p_cq.
                    p_cq = Math.Max(p_cr - p_ci.Width, p_cq);
                }
            }

            // t_bdn, set by ResolveImage, tells whether the resolved image must be disposed here.
            if (t_bdn)
            {
                t_im.Dispose ();
            }
            return t_dc;
        }

        /// <summary>
        /// Returns the width that row-header column p_b needs over every view row, using the
        /// largest non-wrapping cell after grid lines. It returns 35 when the sheet has no rows.
        /// When nothing was measured, it returns the row-header axis default size if that axis
        /// model exists.
        /// </summary>
        internal float MeasureRowHeaderWidth (int p_b)
        {
            float rn = 0;
            int ri1 = 0;
            int ri2 = 0;
            int ri3 = 0;
            int ri4 = 0;
            StyleInfo ri = new StyleInfo ();

            RalraNo r = RalraNo;
            SpreadView ra = r != null ? r.GetRootWorkbook () : null;
            bool rb = r != null ? r.RightToLeft == RightToLeft.Yes : false;
            Appearance re = new Appearance ();
            IRenderer rh;
            float rj = worksheet.ZoomFactor;
            Graphics rl = null;
            Size rm;
            int rp = RowHeaderAutoTextIndex;
            
            Image rt = null;
            Image ru = null;
            // Plus and minus bitmaps exist only when child relations exist. They are sized for
            // ScaleDimensionX divided by zoom, measured beside the generated label, and disposed
            // before returning.
            if (ChildRelationCount > 0)
            {
                rt = SpreadView.minusBitmaps.GetBitmap (ScaleDimensionX / rj);
                ru = SpreadView.plusBitmaps.GetBitmap (ScaleDimensionX / rj);
            }
            if (rp == -1) {
                rp = RowHeaderColumnCount - 1;
            }

            SpreadSkin rv = r?.ActiveSkin;
            int rw = rv.DefaultRowHeaderColumnWidth;
            // A screen Graphics created from a zero window handle is used for all measurements.
            // The finally block disposes it even when measurement throws.
            rl = Graphics.FromHwnd ((IntPtr)0);
            try
            {
                for (int rx = 0; rx < RowCount; rx++) {
                    int sa = GetModelRowFromViewRow (rx);
                    // ri4 is this header column's width, falling back to the skin default through
                    // GetSizeOrFallback; ri3 is the row height. Either is 0 when hidden.
                    ri4 = RowHeaderColumnAxisModel.GetVisible (p_b) ? GetSizeOrFallback (RowHeaderColumnAxisModel, p_b, rw) : 0;
                    ri3 = RowAxisModel.GetVisible (sa) ? RowAxisModel.GetSize (sa) : 0;

                    // The style is looked up by model row sa, while the alternating-row index uses
                    // the view row rx.
                    RowHeaderStyleModel.GetCompositeInfo (sa, p_b, rx % RowHeaderStyleModel.AltRowCount, ri);
                    ApplyConditionalFormat (sa, p_b, RowHeaderStyleModel, RowHeaderDataModel, ri);
                    if (!(ri.CellPadding.IsEmpty))
                        ri.CellPadding.All = 0;
                    ri.GetAppearance (re);
                    re.RightToLeft = rb;
                    re.DrawPrimaryButton = re.DrawSecondaryButton = true;
                    // ScaleDimensionX comes from the owner's ScaleFactor when the owner font is
                    // used, and otherwise from the sheet's ScaleDimensionX divided by zoom.
                    if (re.Font == null) {
                        if (spreadViews.Count > 0) {
                            re.ScaleDimensionX = ((SpreadView)spreadViews [0]).Owner.ScaleFactor;
                            re.Font = ((SpreadView)spreadViews [0]).Owner.Font;
                        } else {
                            re.ScaleDimensionX = ScaleDimensionX / rj;
                            re.Font = Control.DefaultFont;
                        }
                    } else {
                        re.ScaleDimensionX = ScaleDimensionX / rj;
                    }

                    rh = ri.Renderer;
                    // Without a cell renderer, row headers fall back to the skin's
                    // ColumnHeaderRenderer.
                    if (rh == null) {
                        rh = rv != null ? rv.ColumnHeaderRenderer : null;
                    }

                    if (rh != null) {
                        // Word-wrapping renderers are not measured, matching the column-width
                        // pass.
                        if (!(rh is IWordWrapSupport) || !((IWordWrapSupport)rh).WordWrap) {
                            ComputeGridLineSize (ra, rb, ri, RowHeaderVerticalGridLine, RowHeaderHorizontalGridLine, ri4, ri3, false,
                                out ri1, out ri2);
                            rm = new Size (ri1, ri2);
                            int sd = rm.Width;
                            // On the auto-text column, a ColumnHeaderRenderer measures the
                            // generated row label through FpButton with the expand and collapse
                            // bitmaps. Other renderers measure the label or the header value.
                            if (p_b == rp) {
                                if (rh is ColumnHeaderRenderer) {
                                    ColumnHeaderRenderer se = (ColumnHeaderRenderer)rh;
                                    // A wrapping ColumnHeaderRenderer keeps the grid-line width sd
                                    // instead of measuring text.
                                    if (se.WordWrap) {
                                        rm.Width = sd;
                                    } else {
                                        // scale the font to get more accurate size.
                                        if (rj != 1F) {
                                            re.Font = global::FontScaler.Scale (re.Font, rj);
                                        }
                                        re.ApplyDpiScaling ();
                                        rm = FpButton.GetPreferredSize (rl, rm, re.Font, GetRowLabel (rx, p_b), (string)null,
                                            ButtonTextAlign.TextLeftPictureRight, se.WordWrap, 0, ru, rt);
                                        re.ResetFonts ();

                                        // Same zoom test as the font scaling above; re.Font is
                                        // disposed only in that case.
                                        if (rj != 1F) {
                                            re.Font.Dispose ();
                                        }
                                    }
                                } else {
                                    re.ApplyDpiScaling ();
                                    rm = rh.GetPreferredSize (rl, rm, re, rh is RowHeaderRenderer
                                        ? GetRowLabel (rx, p_b)
                                        : this.GetRowHeaderValue<object> (rx, p_b), rj);
                                    // Zoom is divided out and rounded up. For example, width 63 at
                                    // zoom 1.25 becomes ceiling(50.4) = 51.
                                    if (rj != 1F) {
                                        rm = new Size ((int)Math.Ceiling (rm.Width / rj), (int)Math.Ceiling (rm.Height / rj));
                                    }
                                    re.ResetFonts ();
                                }
                            } else {
                                re.ApplyDpiScaling ();
                                // Non-auto-text columns measure the cell value stored in the row
                                // header at view row rx.
                                rm = rh.GetPreferredSize (rl, rm, re, this.RowHeader.Cells [rx, p_b].Value,rj);
                                if (rj != 1F) {
                                    rm = new Size ((int)Math.Ceiling (rm.Width / rj), (int)Math.Ceiling (rm.Height / rj));
                                }
                                re.ResetFonts ();
                            }

                            // The preferred width goes back through the reverse grid-line step,
                            // and the largest result across rows is kept.
                            if (rm.Width > 0) {
                                ComputeGridLineSize (ra, rb, ri, RowHeaderVerticalGridLine, RowHeaderHorizontalGridLine, rm.Width, 0, true,
                                    out ri1, out ri2);
                                rn = Math.Max (ri1, rn);
                            }
                        }
                    }
                }

                if (RowCount == 0) {
                    rn = 35;
                } else if (rn == 0 && rowHeaderAxisModel != null) {
                    rn = rowHeaderAxisModel.GetSize (-1);
                }
                if (rt != null) {
                    rt.Dispose ();
                }
                if (ru != null) {
                    ru.Dispose ();
                }
                return rn;
            } finally {
                rl.Dispose ();
            }
        }

        /// <summary>
        /// Returns the height that column-footer row p_ai needs across every view column, as the
        /// largest preferred height after grid lines. It returns 0 when there are no columns or no
        /// renderer is found.
        /// </summary>
        internal float MeasureColumnFooterHeight (int p_ai)
        {
            float rn = 0;
            int ri1 = 0;
            int ri2 = 0;
            int ri3 = 0;
            int ri4 = 0;
            StyleInfo ri = new StyleInfo ();

            RalraNo r = RalraNo;
            SpreadView ra = r != null ? r.GetRootWorkbook () : null;
            bool rb = r != null ? r.RightToLeft == RightToLeft.Yes : false;
            Appearance re = new Appearance ();
            IRenderer rh = null;
            float rj = worksheet.ZoomFactor;
            Graphics rl = null;
            Size rm;
            int rp;
            // Same non-legacy style flag as in MeasureColumnWidth. It selects the
            // SubDefaultSheetStyleModel lookup, which also reports the wrap flag sc.
            bool ru = r != null && (r.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            SpreadSkin rv = r?.ActiveSkin;
            // rw is -1 when no skin is active and is passed as the default to GetSizeOrDefault.
            int rw = rv != null ? rv.DefaultColumnFooterRowHeight : -1;
            rl = Graphics.FromHwnd ((IntPtr)0);
            try {
                for (int rx = 0; rx < ColumnCount; rx++) {
                    rp = GetModelColumnFromViewColumn (rx);
                    // ri4 is the model column's width and ri3 the footer row's height, each 0 when
                    // hidden.
                    ri4 = ColumnAxisModel.GetVisible (rp) ? ColumnAxisModel.GetSize (rp) : 0;
                    ri3 = ColumnFooterRowAxisModel.GetVisible (p_ai) ? GetSizeOrDefault (ColumnFooterRowAxisModel, p_ai, rw) : 0;
                    bool sc = true;
                    bool sf = false;
                    if (ru) {
                        FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel sd = ColumnFooterStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
                        if (sd != null) {
                            sd.GetCompositeInfo (p_ai, rp, ri, out sc);
                            rh = ri.Renderer;
                            if (rh == null) {
                                rh = rv != null ? rv.ColumnFooterRenderer : null;
                            }
                            sf = true;
                        }
                    }
                    // Fallback lookup using the alternating index from view column rx. sc comes
                    // from a ColumnHeaderRenderer's WordWrap2 (true when unset); for other
                    // renderer types it stays true.
                    if (!sf) {
                        ColumnFooterStyleModel.GetCompositeInfo (p_ai, rp, rx % ColumnFooterStyleModel.AltRowCount, ri);

                        rh = ri.Renderer;
                        if (rh == null) {
                            rh = rv != null ? rv.ColumnFooterRenderer : null;
                        }

                        ColumnHeaderRenderer se = rh as ColumnHeaderRenderer;
                        if (se != null) {
                            sc = se.WordWrap2 ?? true;
                        }
                    }

                    // Conditional formatting is applied after either lookup path and before the
                    // appearance is built.
                    ApplyConditionalFormat (p_ai, rp, ColumnFooterStyleModel, ColumnFooterDataModel, ri);
                    if (!(ri.CellPadding.IsEmpty)) {
                        ri.CellPadding.All = 0;
                    }
                    ri.GetAppearance (re);
                    // Unlike the width passes, wrapping cells are measured here as well; sc only
                    // sets IsPreferredSizeCached.
                    re.IsPreferredSizeCached = sc;
                    re.RightToLeft = rb;
                    re.DrawPrimaryButton = re.DrawSecondaryButton = true;
                    if (re.Font == null) {
                        if (spreadViews.Count > 0) {
                            re.ScaleDimensionX = ((SpreadView)spreadViews [0]).Owner.ScaleFactor;
                            re.Font = ((SpreadView)spreadViews [0]).Owner.Font;
                        } else {
                            re.ScaleDimensionX = ScaleDimensionX / rj;
                            re.Font = Control.DefaultFont;
                        }
                    } else {
                        re.ScaleDimensionX = ScaleDimensionX / rj;
                    }

                    if (rh != null) {
                        ComputeGridLineSize (ra, rb, ri, ColumnFooterVerticalGridLine, ColumnFooterHorizontalGridLine, ri4, ri3, false,
                            out ri1, out ri2);
                        rm = new Size (ri1, ri2);
                        re.ApplyDpiScaling ();
                        // Each footer cell's value at row p_ai and view column rx is measured,
                        // then zoom is divided out with rounding up, as in MeasureRowHeaderWidth.
                        rm = rh.GetPreferredSize (rl, rm, re, this.ColumnFooter.Cells [p_ai, rx].Value, rj);
                        if (rj != 1F) {
                            rm = new Size ((int)Math.Ceiling (rm.Width / rj), (int)Math.Ceiling (rm.Height / rj));
                        }
                        re.ResetFonts ();

                        // Only the height goes through the reverse grid-line step (width 0), and
                        // its height output ri2 joins the running maximum.
                        if (rm.Height > 0) {
                            ComputeGridLineSize (ra, rb, ri, ColumnFooterVerticalGridLine, ColumnFooterHorizontalGridLine, 0, rm.Height, true,
                                out ri1, out ri2);
                            rn = Math.Max (ri2, rn);
                        }
                    }
                }

                return rn;
            } finally {
                rl.Dispose ();
            }
        }
    }
}
