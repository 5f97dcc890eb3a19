/*
 * Measures rows and cells to find their preferred heights and sizes for best fit and printing, and
 * answers row and column size queries that take visibility, grouping, filtering and preview rows
 * into account. GetPreferredPrintRowHeight builds a printing context and hands off to
 * CalcPreferredRowHeight. That method works out how many rows a span covers and calls
 * MeasureRowHeight for each row, bottom row first. MeasureRowHeight asks the renderer of each
 * row-header and data cell for its preferred size and stores the row's result in a dictionary
 * shared across the span. GetPreferredCellSize and CalcPreferredCellExtent size single cells,
 * converting between zoom and scale factors around the renderer call, while GetRangeSize sums axis
 * sizes over a range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
    public partial class SheetView :
        Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2,
        ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport,
        ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2,
        IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Gets the preferred height of the specified row.
        /// </summary>
        /// <param name="g">The graphics to use.</param>
        /// <param name="row">The number of the row.</param>
        /// <returns>The preferred height.</returns>
        public float GetPreferredPrintRowHeight(Graphics g, int row)
        {
            GrapeCity.Native.WindowsGraphics wg = new SpreadWindowGraphics(g, 96);
            // The context wraps the caller's Graphics, and CalcPreferredRowHeight passes it down
            // to MeasureRowHeight, where renderers measure with it.
            CellPaintingContext context = new CellPaintingContext(wg, g, this, true, null, false);
            // A zero effective zoom leaves the context's own zoom in place; any other value
            // replaces it, so measuring uses the print zoom.
            float s = PrintInfo.EffectiveZoomFactor;
            if (s != 0)
            {
                context.ZoomFactorIncludeDpi = s;
            }

            // Spans are included only when PrintInfo.BestFitWithSpan is set; otherwise excludeSpan
            // is true and the row is measured on its own with a span of 1.
            return CalcPreferredRowHeight(context, row, !PrintInfo.BestFitWithSpan);
        }

        /// <summary>
        /// Returns the preferred height of viewRow, measuring every row covered by a span that
        /// starts there or in a run of hidden rows just above it. Example: viewRow 5 has span 1,
        /// but hidden row 4 starts a span of 3; span becomes max(1, 4 + 3 - 5) = 2, so rows 6 and
        /// then 5 are measured.
        /// </summary>
        internal float CalcPreferredRowHeight(CellPaintingContext context, int viewRow, bool excludeSpan)
        {
            int span = 1;
            Dictionary<int, float> spanRowSizes = null;
            Dictionary<int, float> computedSpan = null;
            if (!excludeSpan)
            {
                // When spans have been prepared, the cached dictionaries are shared across calls
                // and rowGroupLevels gives each row's span length; a row with no entry has a span
                // of 1.
                if (bestFitSpansReady)
                {
                    spanRowSizes = cachedColumnWidths;
                    computedSpan = cachedPrintValues;

                    if (!rowGroupLevels.TryGetValue(viewRow, out span))
                    {
                        span = 1;
                    }

                    // Walk upward through hidden rows: a span starting at a hidden row can reach
                    // past viewRow, and the part of it from viewRow down (left + rc - viewRow) may
                    // be longer than viewRow's own span.
                    int left = viewRow - 1;
                    int rc = 1;
                    while (left >= 0 && !GetRowVisible(left))
                    {
                        if (rowGroupLevels.TryGetValue(left, out rc))
                        {
                            span = Math.Max(span, left + rc - viewRow);
                        }
                        left--;
                    }
                }
                else
                {
                    // Without prepared spans, new dictionaries are made, so stored results last
                    // only for this call, and span lengths come from SpanCalculator for viewRow
                    // and for each hidden row above it.
                    spanRowSizes = new Dictionary<int, float>();
                    computedSpan = new Dictionary<int, float>();
                    span = SpanCalculator.GetRowSpanLength(viewRow, SpanCalculator.GetRowSpanModels(this));
                    for (var s = viewRow - 1; s >= 0 && !GetRowVisible(s); s--)
                    {
                        span = Math.Max(span,
                            s + SpanCalculator.GetRowSpanLength(s, SpanCalculator.GetRowSpanModels(this)) - viewRow);
                    }
                }
            }
            else
            {
                // When spans are excluded, span stays 1, but the same cache choice applies, so
                // MeasureRowHeight can still reuse results stored earlier.
                if (bestFitSpansReady)
                {
                    spanRowSizes = cachedColumnWidths;
                    computedSpan = cachedPrintValues;
                }
                else
                {
                    spanRowSizes = new Dictionary<int, float>();
                    computedSpan = new Dictionary<int, float>();
                }
            }

            float result = 0;
            // Rows are measured from the last spanned row up to viewRow. Only the last pass,
            // viewRow's own height, is returned; earlier passes leave their results in
            // computedSpan, which MeasureRowHeight checks first. Both dictionaries are also passed
            // on to ResolvePrintColumnSpan.
            for (int s = viewRow + span - 1; s >= viewRow; s--)
            {
                result = MeasureRowHeight(context, s, excludeSpan, spanRowSizes, computedSpan);
            }

            return result;
        }

        /// <summary>
        /// Finds one row's preferred height: the largest grid-adjusted preferred cell height across
        /// the shown row-header columns and the data columns up to the last non-empty one. The zoom
        /// is then divided out and the result stored in computedSpan under viewRow. A row already
        /// in computedSpan returns the stored value at once, so each row is measured at most once
        /// per dictionary.
        /// </summary>
        private float MeasureRowHeight(CellPaintingContext context, int viewRow, bool excludeSpan,
            Dictionary<int, float> spanRowSizes, Dictionary<int, float> computedSpan)
        {
            Graphics g = context.Graphics;
            float result = 0F;
            if (computedSpan.TryGetValue(viewRow, out result))
            {
                return result;
            }

            var modelRow = GetModelRowFromViewRow(viewRow);
            int col;
            int width = 0;
            int hlxsize = 0;
            int hlysize = 0;

            StyleInfo style = new StyleInfo();
            var spread = this.RalraNo;
            var rootSheet = spread?.GetRootWorkbook();
            bool rtol = spread != null && spread.RightToLeft == RightToLeft.Yes;
            bool archN = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;

            Appearance appearance = new Appearance();
            appearance.skipSerialize = printInfo.PrintToPdf;
            appearance.SizeDirection = FarPoint.Win.Text.PreferredSizeDirection.Other;
            IRenderer rend;
            ExtraRendererSettings extraRendererSettings = null;

            // The row header's text column defaults to the last header column when
            // RowHeaderAutoTextIndex is -1.
            var textIndex = RowHeaderAutoTextIndex;
            bool blnRowHeaderNotVisible = !PrintInfo.ResolveHeaderVisible(RowHeaderVisible);
            Size rsize;
            FarPoint.Win.Spread.Model.CellRange range;
            Size offSize;
            // PDF output measures at zoom 1. Other printing measures at the effective print zoom,
            // which is divided back out at the end.
            float zoomFactorWhole = PrintInfo.PrintToPdf ? 1 : PrintInfo.EffectiveZoomFactor;

            if (textIndex == -1)
            {
                textIndex = RowHeaderColumnCount - 1;
            }

            int columnVisibleSize;
            // The Graphics state is saved and its clip and transform cleared, so the caller's clip
            // or transform does not affect the measurements; both return paths restore the state.
            GraphicsState state = g.Save();
            g.ResetClip();
            g.ResetTransform();
            // The row's current stored size is the available height passed in when grid-line space
            // is taken out of each cell below.
            int modelRowSize = RowAxisModel.GetSize(modelRow);

            // The active skin supplies the fallback renderer for header and data cells whose style
            // has none; with no spread it is null and those cells are skipped.
            SpreadSkin activeSkin = spread?.ActiveSkin;
            if (!blnRowHeaderNotVisible)
            {
                for (int headerColumn = 0; headerColumn < RowHeader.ColumnCount; headerColumn++)
                {
                    // When ResolvePrintColumnSpan reports that the column should be skipped, the
                    // loop jumps past the whole range it returned. Otherwise range names the cell
                    // or span anchor to measure, columnVisibleSize is the width given to grid-line
                    // sizing, and offSize is added to the measuring width and taken off the result
                    // height.
                    if (ResolvePrintColumnSpan(excludeSpan, true, context, modelRow, headerColumn, spanRowSizes,
                            computedSpan, activeSkin, out columnVisibleSize, out offSize, out range))
                    {
                        headerColumn = range.Column + range.ColumnCount - 1;
                        continue;
                    }

                    var tblRow = modelRow;
                    int tblCol = headerColumn;
                    // With spans included, style and value come from the span's anchor cell at
                    // range.Row and range.Column, not from the current cell.
                    if (!excludeSpan)
                    {
                        tblRow = range.Row;
                        tblCol = range.Column;
                    }

                    // Row header wordwrap
                    bool rowHeaderWordWrap = true;
                    // Under the non-legacy style behavior, a SubDefaultSheetStyleModel reports
                    // word wrap together with the composite style; otherwise word wrap comes from
                    // a ColumnHeaderRenderer's WordWrap2, or true when it is unset or the renderer
                    // is another type.
                    SubDefaultSheetStyleModel subS = archN
                        ? RowHeaderStyleModel as SubDefaultSheetStyleModel
                        : null;
                    if (subS != null)
                    {
                        subS.GetCompositeInfo(tblRow, tblCol, style, out rowHeaderWordWrap);
                        ApplyConditionalFormat(tblRow, tblCol, RowHeaderStyleModel, RowHeaderDataModel, style);
                        rend = style.Renderer;
                        if (rend == null)
                        {
                            rend = activeSkin?.RowHeaderRenderer;
                        }
                    }
                    else
                    {
                        // The alternating-style index is the view row modulo AltRowCount; with
                        // AltRowCount 2, view rows 0, 2 and 4 share one alternate style.
                        var viewRowIndex = GetViewRowFromModelRow(tblRow) % RowHeaderStyleModel.AltRowCount;

                        RowHeaderStyleModel.GetCompositeInfo(tblRow, tblCol, viewRowIndex, style);
                        ApplyConditionalFormat(tblRow, tblCol, RowHeaderStyleModel, RowHeaderDataModel, style);
                        rend = style.Renderer;
                        if (rend == null)
                        {
                            rend = activeSkin?.RowHeaderRenderer;
                        }

                        ColumnHeaderRenderer chr = rend as ColumnHeaderRenderer;
                        if (chr != null)
                        {
                            rowHeaderWordWrap = chr.WordWrap2 ?? true;
                        }
                    }

                    // Any non-empty cell padding is set to 0 before the appearance is built, so
                    // header padding adds nothing to the measured height.
                    if (!style.CellPadding.IsEmpty)
                    {
                        style.CellPadding.All = 0;
                    }

                    style.GetAppearance(appearance);
                    appearance.IsPreferredSizeCached = rowHeaderWordWrap;
                    appearance.RightToLeft = rtol;
                    appearance.DrawPrimaryButton = appearance.DrawSecondaryButton = true;
                    // With no font in the style, the owner control of the first SpreadView is
                    // used, or the Windows Forms default font when the sheet has no views.
                    if (appearance.Font == null) // Fall back on set owner
                    {
                        if (spreadViews.Count > 0)
                        {
                            appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                        }
                        else
                        {
                            appearance.Font = Control.DefaultFont;
                        }
                    }

                    if (rend != null)
                    {
                        // Get size
                        ComputeGridLineSize(rootSheet, rtol, style, RowHeaderVerticalGridLine,
                            RowHeaderHorizontalGridLine, columnVisibleSize, modelRowSize, false, out hlxsize,
                            out hlysize);
                        // The measuring size starts from the space left after grid lines, widened
                        // by offSize.Width, with the row's current size as the available height.
                        rsize = new Size(hlxsize + offSize.Width, hlysize);

                        appearance.ApplyDpiScaling();

                        object value = null;
                        // With spans excluded, the text column shows the row label when the
                        // renderer is a RowHeaderRenderer and the header value otherwise; other
                        // header columns read the header data model, and CalcError values are
                        // mapped to what they display.
                        if (excludeSpan)
                        {
                            if (headerColumn == textIndex)
                            {
                                value = rend is RowHeaderRenderer
                                    ? GetRowLabel(viewRow, headerColumn)
                                    : GetRowHeaderValue<object>(viewRow, headerColumn);
                            }
                            else
                            {
                                value = RowHeaderDataModel.GetValue(viewRow, headerColumn);
                                if (value != null && value is CalcError)
                                {
                                    CalcError ce = (CalcError)value;
                                    value = CalcValueHelper.MapError(ce);
                                }
                            }
                        }
                        else
                        {
                            if (range.Column == textIndex)
                            {
                                value = rend is RowHeaderRenderer
                                    ? GetRowLabel(GetViewRowFromModelRow(range.Row), range.Column)
                                    : GetRowHeaderValue<object>(GetViewRowFromModelRow(range.Row), range.Column);
                            }
                            else
                            {
                                value = RowHeaderDataModel.GetValue(range.Row, range.Column);
                                if (value != null && value is CalcError)
                                {
                                    CalcError ce = (CalcError)value;
                                    value = CalcValueHelper.MapError(ce);
                                }
                            }
                        }

                        // Fonts are reset after each measurement because one appearance object is
                        // reused for every cell in the row.
                        rsize = rend.GetPreferredSize(g, rsize, appearance, value, zoomFactorWhole);
                        appearance.ResetFonts();

                        // A positive preferred height is grown by the horizontal grid line and
                        // then reduced by offSize.Height; the row keeps the largest value over all
                        // its cells.
                        if (rsize.Height > 0)
                        {
                            ComputeGridLineSize(rootSheet, rtol, style, ColumnHeaderVerticalGridLine,
                                RowHeaderHorizontalGridLine, 0, rsize.Height, true, out hlxsize, out hlysize);
                            result = Math.Max(hlysize - offSize.Height, result);
                        }
                    }

                    // Move past the rest of the range, so a header span is measured only once.
                    headerColumn = range.Column + range.ColumnCount - 1;
                }
            }

            // With no data columns, only header heights count, and this path returns them as
            // measured.
            if (ColumnCount == 0)
            {
                g.Restore(state);
                return result;
            }

            // Data columns are scanned only up to the last column holding data or style; a row
            // with its own direct style on a sheet where no column has content still measures
            // column 0.
            int displayLastColumn = GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);
            if (HasDirectStyle(viewRow, -1) && displayLastColumn == -1)
            {
                displayLastColumn = 0;
            }

            CfExecutedResult cfr = CfExecutedResult.Empty;
            for (width = 0; width <= displayLastColumn; width++)
            {
                if (ResolvePrintColumnSpan(excludeSpan, false, context, modelRow, width, spanRowSizes, computedSpan,
                        activeSkin, out columnVisibleSize, out offSize, out range))
                {
                    width = range.Column + range.ColumnCount - 1;
                    continue;
                }

                // The view index of the span's anchor row, used to resolve the anchor's style when
                // spans are included.
                var viewRowIndex = GetViewRowFromModelRow(range.Row);

                if (excludeSpan)
                {
                    col = GetViewColumnFromModelColumn(width);
                    style = ResolveStyleInfo(viewRow, col, style, GetTable(modelRow, width), modelRow, width,
                        out cfr, true);
                }
                else
                {
                    col = GetViewColumnFromModelColumn(range.Column);
                    style = ResolveStyleInfo(viewRowIndex, col, style, GetTable(range.Row, range.Column), range.Row,
                        range.Column, out cfr, true);
                }

                object value;
                if (excludeSpan)
                {
                    value = DataModel.GetValue(modelRow, width);
                }
                else
                {
                    value = DataModel.GetValue(range.Row, range.Column);
                }

                if (value != null && value is CalcError)
                {
                    CalcError ce = (CalcError)value;
                    value = CalcValueHelper.MapError(ce);
                }

                // Conditional-format results for the cell become extra renderer settings for an
                // IEnhancedRenderer; the same settings object is passed back in for each cell.
                extraRendererSettings = ConditionalFormatBridge.BuildRendererSettings(cfr, this, modelRow, width,
                    ref extraRendererSettings);

                rend = style.Renderer;
                if (rend == null)
                {
                    rend = activeSkin?.Renderer;
                }

                Image iconImage = null;
                bool needClose = false;
                // For PDF output under the non-legacy style behavior, a UniversalCellType is
                // replaced before measuring. A value that resolves to an image uses imageCell; any
                // other value uses generalCell, created on first use, with text rotation applied,
                // and the value is formatted as text by the root workbook.
                if (archN && appearance.skipSerialize)
                {
                    if (rend is UniversalCellType)
                    {
                        iconImage = value != null ? SpreadView.ResolveImage(ref imageCell, ref value, out needClose) : null;
                        if (iconImage != null)
                        {
                            rend = imageCell;
                        }
                        else
                        {
                            if (generalCell == null)
                            {
                                generalCell = new GeneralCellType();
                            }

                            rend = SpreadView.ApplyTextRotation(generalCell, ref cfr.Format);
                            if (value != null)
                            {
                                value = rootSheet.FormatCellValue(value, ref cfr.Format, Worksheet);
                            }
                        }
                    }
                }

                // Get size
                style.GetAppearance(appearance);
                appearance.RightToLeft = rtol;
                appearance.DrawPrimaryButton = true;
                appearance.DrawSecondaryButton = true;
                // DisplayZero is copied into the appearance, since it changes how zero values are
                // shown and so how wide or tall they measure.
                appearance.DisplayZero = DisplayZero;

                if (appearance.Font == null) // Fall back on set owner
                {
                    if (spreadViews.Count > 0)
                    {
                        appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                    }
                    else
                    {
                        appearance.Font = Control.DefaultFont;
                    }
                }

                // Locked cells measure with the style's LockFont, or else with the sheet's
                // LockFont; with neither, the font chosen above stays.
                if (style.Locked)
                {
                    if (style.LockFont != null)
                    {
                        appearance.Font = style.LockFont;
                    }
                    else if (LockFont != null)
                    {
                        appearance.Font = LockFont;
                    }
                }

                if (rend != null)
                {
                    ComputeGridLineSize(rootSheet, rtol, style, VerticalGridLine, HorizontalGridLine,
                        columnVisibleSize, modelRowSize, false, out hlxsize, out hlysize);
                    rsize = new Size(hlxsize + offSize.Width, hlysize);

                    appearance.ApplyDpiScaling();
                    // An IUniversalCellType is given the height negated, the same sign
                    // CalcPreferredCellExtent uses for the height when horizontal is true. A null
                    // value measures as empty, so it adds nothing to the row.
                    var uct = rend as IUniversalCellType;
                    if (uct != null)
                    {
                        if (value != null)
                        {
                            rsize.Height = -rsize.Height;
                            rsize = uct.GetPreferredSize(context, rsize, value, ref cfr);
                        }
                        else
                        {
                            rsize = Size.Empty;
                        }
                    }
                    else
                    {
                        // Other renderers get the extra conditional-format settings only when they
                        // implement IEnhancedRenderer; plain renderers measure from the appearance
                        // alone.
                        var er = rend as IEnhancedRenderer;
                        if (er != null)
                        {
                            rsize = er.GetPreferredSize(g, rsize, appearance, value, zoomFactorWhole,
                                extraRendererSettings);
                        }
                        else
                        {
                            rsize = rend.GetPreferredSize(g, rsize, appearance, value, zoomFactorWhole);
                        }
                    }

                    appearance.ResetFonts();

                    if (rsize.Height > 0)
                    {
                        ComputeGridLineSize(rootSheet, rtol, style, VerticalGridLine, HorizontalGridLine, 0,
                            rsize.Height, true, out hlxsize, out hlysize);
                        result = Math.Max(hlysize - offSize.Height, result);
                    }
                }

                // An image that ResolveImage reports as needing closing is disposed once the cell
                // has been measured.
                if (needClose)
                {
                    iconImage.Dispose();
                }

                width = range.Column + range.ColumnCount - 1;
            }

            g.Restore(state);

            // A shown row with nothing to measure falls back to the axis default size,
            // GetSize(-1), which is not divided by zoom. Otherwise the zoomed measurement is
            // scaled back, so 30 at zoom 1.5 gives 20.
            if (result == 0 && GetRowVisible(viewRow))
            {
                result = RowAxisModel.GetSize(-1);
            }
            else
            {
                result /= zoomFactorWhole;
            }

            // Storing the result lets later passes over the same span, and calls sharing the
            // cached dictionaries, skip measuring this row again.
            computedSpan[viewRow] = result;

            return result;
        }

        /// <summary>
        /// Gets the preferred size for the cell in the specified position.
        /// </summary>
        /// <param name="row">The row index of the cell.</param>
        /// <param name="col">The column index of the cell.</param>
        /// <returns>The preferred size.</returns>
        public Size GetPreferredCellSize(int row, int col)
        {
            // Grid-line space is added to the measured size at the end; a cell that measures empty
            // returns (0, 0).
            int gridWidth = 0;
            int gridHeight = 0;

            var modelRow = GetModelRowFromViewRow(row);
            var modelColumn = GetModelColumnFromViewColumn(col);
            int hlxsize = 0;
            int hlysize = 0;
            int width;
            int height;
            StyleInfo style = new StyleInfo();
            var spread = this.RalraNo;
            bool rtol = spread != null && spread.RightToLeft == RightToLeft.Yes;
            bool archN = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;

            Appearance appearance = new Appearance();

            IRenderer rend;

            var bgcr = ScaleDimensionX;

            // The work area of the screen holding the point (0, 0) sizes a scratch bitmap whose
            // Graphics is used only for measuring.
            Rectangle workArea = Screen.GetWorkingArea(new Point(0, 0));
            GrapeCity.Spreadsheet.CfExecutedResult cfr;

            Bitmap bmp = null;
            float zoomFactor = worksheet.ZoomFactor;
            Graphics grph = null;

            RalraNoWorkbook wb = worksheet.SpreadWorkbook;
            // A WorksheetStyleModel resolves the style and conditional formatting together into
            // style and cfr, and in legacy mode the resolved format is also copied into the
            // StyleInfo. Other style models fill style directly and leave cfr empty.
            if (styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel)
            {
                ResolveStyleInfo(row, col, style, GetTable(row, col), modelRow, modelColumn, out cfr, true);

                if (!archN)
                {
                    wb.ConvertToStyleInfo(ref cfr.Format, style);
                }
            }
            else
            {
                styleModel.GetCompositeInfo(modelRow, modelColumn, row % StyleModel.AltRowCount, style);
                cfr = default(CfExecutedResult);
            }

            // Legacy behavior applies conditional formats onto the StyleInfo and builds the
            // appearance from it; the non-legacy path builds the appearance straight from
            // cfr.Format through StyleBridge.
            if (!archN)
            {
                ApplyConditionalFormat(modelRow, modelColumn, StyleModel, DataModel, style);
            }

            if (archN)
            {
                StyleBridge.ApplyToAppearance(ref cfr.Format, wb, ref appearance, true);
            }
            else
            {
                style.GetAppearance(appearance);
            }

            appearance.RightToLeft = rtol;

            var book = spread?.GetRootWorkbook();
            if (book != null)
            {
                // Buttons are included in the measurement only where the root workbook would draw
                // them for this cell; without a workbook both are assumed.
                appearance.DrawPrimaryButton = book.ShouldDrawButtonAt(this, row, col);
                appearance.DrawSecondaryButton = book.CanDrawSecondaryButton(this, row, col);
            }
            else
            {
                appearance.DrawPrimaryButton = appearance.DrawSecondaryButton = true;
            }

            // The appearance scale is the owner's ScaleFactor when the owner font is used, and
            // otherwise ScaleDimensionX divided by the sheet zoom.
            if (appearance.Font == null) // Fall back on set owner
            {
                if (spreadViews.Count > 0)
                {
                    appearance.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.ScaleFactor;
                    appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                }
                else
                {
                    appearance.ScaleDimensionX = bgcr / zoomFactor;
                    appearance.Font = Control.DefaultFont;
                }
            }
            else
            {
                appearance.ScaleDimensionX = bgcr / zoomFactor;
            }

            rend = style.Renderer;
            // Non-legacy sheets fall back on the shared UniversalCellType instance, so a cell with
            // no renderer is still measured; in legacy mode a null renderer gives (0, 0).
            if (archN && rend == null)
            {
                rend = UniversalCellType.Instance;
            }

            if (rend != null)
            {
                // A hidden row or column gives 0 as the available size. Sizes are multiplied by
                // the zoom and rounded up before grid-line space is taken out.
                width = ColumnAxisModel.GetVisible(modelColumn) ? ColumnAxisModel.GetSize(modelColumn) : 0;
                height = RowAxisModel.GetVisible(modelRow) ? RowAxisModel.GetSize(modelRow) : 0;

                int fwidth = DoubleMath.CeilToInt(width * zoomFactor);
                int fheight = DoubleMath.CeilToInt(height * zoomFactor);
                ComputeGridLineSize(book, rtol, style, VerticalGridLine, HorizontalGridLine, fwidth, fheight, false,
                    out hlxsize, out hlysize);
                Size size = new Size(hlxsize, hlysize);

                appearance.ApplyDpiScaling();
                object value = DataModel.GetValue(modelRow, modelColumn);

                if (value != null && value is CalcError)
                {
                    CalcError ce = (CalcError)value;
                    value = CalcValueHelper.MapError(ce);
                }

                UniversalCellType rendu = rend as UniversalCellType;
                // The bitmap-backed Graphics is created only when the renderer is not a
                // UniversalCellType or an icon set rule applies; otherwise grph stays null.
                if (rendu == null || cfr.IconSetRule != null)
                {
                    bmp = new Bitmap(workArea.Width, workArea.Height);
                    grph = Graphics.FromImage(bmp);
                }

                if (rendu != null)
                {
                    GrapeCity.Native.WindowsGraphics graph = new SpreadWindowGraphics(grph, 0);
                    CellPaintingContext context = new CellPaintingContext(graph, grph, this,
                        spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);

                    // When the scale factor differs from the zoom, the size is converted into
                    // scale-factor units before measuring and back afterwards. For example, width
                    // 100 at zoom 1 and scale 1.5 becomes 150, and a result of 150 comes back as
                    // 100.
                    if (ScaleDimensionX != zoomFactor)
                    {
                        size.Width = DoubleMath.CeilToInt(size.Width * ScaleDimensionX / zoomFactor);
                        size.Height = DoubleMath.CeilToInt(size.Height * ScaleDimensionX / zoomFactor);
                    }

                    // Both dimensions are passed negated, and the horizontal alignment the call
                    // reports is discarded.
                    size = rendu.GetPreferredSize(context, new Size(-size.Width, -size.Height), ref cfr, value,
                        out GrapeCity.Spreadsheet.HorizontalAlignment _);
                    if (ScaleDimensionX != zoomFactor)
                    {
                        size.Width = DoubleMath.CeilToInt(size.Width * zoomFactor / ScaleDimensionX);
                        size.Height = DoubleMath.CeilToInt(size.Height * zoomFactor / ScaleDimensionX);
                    }

                    graph.Dispose();
                }
                else
                {
                    size = rend.GetPreferredSize(grph, size, appearance, value, zoomFactor);
                }

                // Results are brought back to unzoomed pixels, rounding up: 45 at zoom 2 gives 23.
                if (zoomFactor != 1)
                {
                    size = new Size((int)(Math.Ceiling(size.Width / zoomFactor)),
                        (int)(Math.Ceiling(size.Height / zoomFactor)));
                }

                appearance.ResetFonts();

                // A non-empty size is grown by the grid lines, so the returned size includes them.
                if (size.IsEmpty)
                {
                    gridWidth = gridHeight = 0;
                }
                else
                {
                    // Column width can fit outline button area and cell with multiple lines, adding extra width
                    ComputeGridLineSize(book, rtol, style, VerticalGridLine, HorizontalGridLine, size.Width,
                        size.Height, true, out hlxsize, out hlysize);
                    gridWidth = Math.Max(hlxsize, gridWidth);
                    gridHeight = Math.Max(hlysize, gridHeight);
                }
            }

            // The scratch bitmap and its Graphics are released together; grph is non-null exactly
            // when bmp is.
            if (bmp != null)
            {
                bmp.Dispose();
                grph.Dispose();
            }

            return new Size(gridWidth, gridHeight);
        }

        /// <summary>
        /// Measures one cell's preferred extent from an already resolved conditional-format result.
        /// With horizontal true, the width is held at the cell's zoomed width and the height is
        /// measured; otherwise the height is held and the width measured. Both outputs are set from
        /// the grid-adjusted result, and callers read the one they need.
        /// </summary>
        internal void CalcPreferredCellExtent(int row, int col, ref CfExecutedResult cfr, object value,
            bool horizontal, out int height, out int width)
        {
            // Visualization data reports a 1 by 1 extent without being measured.
            if (value is VisualizationData)
            {
                height = width = 1;
                return;
            }

            int gridWidth = 0;
            int gridHeight = 0;
            height = 0;
            width = 0;

            RalraNo spread = GetRootSheet().RalraNo;
            bool rtol = spread != null && spread.RightToLeft == RightToLeft.Yes;
            Appearance appearance = new Appearance();
            Bitmap bmp = null;
            float zoomFactor = worksheet.ZoomFactor;
            Graphics grph = null;
            // The sheet's grid lines are read once and used both to shrink the cell size before
            // measuring and to grow the result after it.
            GridLine htf = HorizontalGridLine;
            GridLine vtf = VerticalGridLine;

            RalraNoWorkbook wb = worksheet.SpreadWorkbook;
            StyleBridge.ApplyToAppearance(ref cfr.Format, wb, ref appearance, true);

            appearance.RightToLeft = rtol;
            appearance.DisplayZero = DisplayZero;

            var rModel = RowAxisModel;

            var book = spread?.GetRootWorkbook();
            if (book != null)
            {
                appearance.DrawPrimaryButton = book.ShouldDrawButtonAt(this, row, col);
                appearance.DrawSecondaryButton = book.CanDrawSecondaryButton(this, row, col);
            }
            else
            {
                appearance.DrawPrimaryButton = appearance.DrawSecondaryButton = true;
            }

            if (appearance.Font == null) // Fall back on set owner
            {
                if (spreadViews.Count > 0)
                {
                    appearance.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.ScaleFactor;
                    appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                }
                else
                {
                    appearance.ScaleDimensionX = ScaleDimensionX / zoomFactor;
                    appearance.Font = Control.DefaultFont;
                }
            }
            else
            {
                appearance.ScaleDimensionX = ScaleDimensionX / zoomFactor;
            }

            // Renderer order: the format's own renderer, then the active skin's, then
            // GeneralCellType when there is no spread or legacy style behavior is on, and
            // otherwise the shared UniversalCellType.
            IRenderer rend = StyleBridge.GetRenderer(ref cfr.Format);
            if (rend == null)
            {
                if (spread != null)
                {
                    rend = spread.ActiveSkin.Renderer;
                }

                // If still no renderer, try use default
                if (rend == null)
                {
                    if (spread == null || (spread.LegacyBehaviors & LegacyBehaviors.Style) != 0)
                    {
                        rend = new GeneralCellType();
                    }
                    else
                    {
                        rend = UniversalCellType.Instance;
                    }
                }
            }

            UniversalCellType uct = rend as UniversalCellType;

            if (uct == null || cfr.IconSetRule != null)
            {
                // The bitmap exists only to supply a Graphics for measuring, so a 1 by 1 bitmap is
                // enough.
                bmp = new Bitmap(1, 1);
                grph = Graphics.FromImage(bmp);
            }

            IBorder rb = StyleBridge.GetBorderFromStyle(ref cfr.Format, wb, false);
            int width1 = ColumnAxisModel.GetSize(col);
            // When formulas are displayed, the column width is doubled before measuring.
            if (Worksheet.View.DisplayFormulas)
            {
                width1 *= 2;
            }

            int height1 = RowAxisModel.GetSize(row);

            var w1 = DoubleMath.CeilToInt(width1 * zoomFactor);
            var h1 = DoubleMath.CeilToInt(height1 * zoomFactor);
            // The workbook shrinks the zoomed cell size by borders and grid lines here (false) and
            // grows the measurement by them afterwards (true).
            if (book != null)
            {
                Size offSize = book.GetBorderAdjustedSize(this, rtol, rb, vtf, htf, w1, h1, false);
                w1 = offSize.Width;
                h1 = offSize.Height;
            }

            Size sizeR;
            if (uct != null)
            {
                // Zero sizes are raised to 1, because negating 0 still gives 0 and would lose the
                // sign that marks the measured dimension.
                if (w1 == 0)
                {
                    w1 = 1;
                }

                if (h1 == 0)
                {
                    h1 = 1;
                }

                // The negated dimension is the one being measured: the height when horizontal is
                // true, the width otherwise.
                if (horizontal)
                {
                    sizeR = new Size(w1, -h1);
                }
                else
                {
                    sizeR = new Size(-w1, h1);
                }

                GrapeCity.Native.WindowsGraphics graph = new SpreadWindowGraphics(grph, 0);
                CellPaintingContext context = new CellPaintingContext(graph, grph, this,
                    spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
                // Same conversion between the zoom and scale-factor units as in
                // GetPreferredCellSize, applied before and after the universal renderer measures.
                if (ScaleDimensionX != zoomFactor)
                {
                    sizeR.Width = DoubleMath.CeilToInt(sizeR.Width * ScaleDimensionX / zoomFactor);
                    sizeR.Height = DoubleMath.CeilToInt(sizeR.Height * ScaleDimensionX / zoomFactor);
                }

                sizeR = uct.GetPreferredSize(context, sizeR, ref cfr, value,
                    out GrapeCity.Spreadsheet.HorizontalAlignment _);
                if (ScaleDimensionX != zoomFactor)
                {
                    sizeR.Width = DoubleMath.CeilToInt(sizeR.Width * zoomFactor / ScaleDimensionX);
                    sizeR.Height = DoubleMath.CeilToInt(sizeR.Height * zoomFactor / ScaleDimensionX);
                }

                graph.Dispose();
            }
            else
            {
                // For other renderers, the dimension being measured is given int.MaxValue, so it
                // is not limited.
                if (horizontal)
                {
                    sizeR = new Size(w1, int.MaxValue /*the height */);
                }
                else
                {
                    sizeR = new Size(int.MaxValue /*the width*/, h1);
                }

                appearance.ApplyDpiScaling();
                sizeR = rend.GetPreferredSize(grph, sizeR, appearance, value, zoomFactor);
                appearance.ResetFonts();
            }

            // The measurement is brought back to unzoomed pixels, rounding up each dimension.
            if (zoomFactor != 1)
            {
                sizeR = new Size((int)(Math.Ceiling(sizeR.Width / zoomFactor)),
                    (int)(Math.Ceiling(sizeR.Height / zoomFactor)));
            }

            // A shown row whose measurement is empty gets the row axis default size for both width
            // and height.
            if (sizeR.IsEmpty && rModel.GetVisible(row))
            {
                height = width = rModel.GetSize(-1);
            }
            else
            {
                // Column width can fit outline button area and cell with multiple lines, adding extra width
                if (book != null)
                {
                    Size offSize = book.GetBorderAdjustedSize(this, rtol, rb, vtf, htf, sizeR.Width, sizeR.Height,
                        true);
                    gridWidth = offSize.Width;
                    gridHeight = offSize.Height;
                }
                else
                {
                    gridWidth = sizeR.Width;
                    gridHeight = sizeR.Height;
                }

                width = Math.Max(gridWidth, width);
                height = Math.Max(gridHeight, height);
            }

            if (bmp != null)
            {
                bmp.Dispose();
                grph.Dispose();
            }
        }

        /// <summary>
        /// Reports whether the row holds any data. With viewByData, row is a view index and is
        /// first mapped to the model. A data model with IOptimizedEnumerationSupport5 answers
        /// directly; otherwise each column is checked for a non-null value, so a sheet with no
        /// columns reports no content.
        /// </summary>
        internal bool HasRowContent(int row, bool viewByData)
        {
            row = (viewByData ? GetModelRowFromViewRow(row) : row);

            if (dataModel is IOptimizedEnumerationSupport5 opt)
            {
                return opt.IsRowUsed(row, false, false, false);
            }

            var colCount = ColumnCount;
            for (int col = 0; col < colCount; col++)
            {
                if (dataModel.GetValue(row, col) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads from columnAxisModel: 0 when the index is hidden, the stored size when set, and
        /// rowHeight when the stored size is -1.
        /// </summary>
        internal int GetRowSizeOrDefault(int row, int rowHeight)
        {
            int size = columnAxisModel.GetVisible(row) ? columnAxisModel.GetSize(row) : 0;
            return size != -1 ? size : rowHeight;
        }

        /// <summary>
        /// Reads from columnFooterAxisModel: 0 when the index is hidden, the stored size when set,
        /// and columnWidth when the stored size is -1.
        /// </summary>
        internal int GetColumnSizeOrDefault(int col, int columnWidth)
        {
            int size = columnFooterAxisModel.GetVisible(col) ? columnFooterAxisModel.GetSize(col) : 0;
            return size != -1 ? size : columnWidth;
        }

        /// <summary>
        /// Writes the size to columnAxisModel directly, with none of the visibility checks the
        /// getters make.
        /// </summary>
        internal void SetRowSizeInternal(int i, int rowHeight)
        {
            columnAxisModel.SetSize(i, rowHeight);
        }

        /// <summary>
        /// Writes the size to columnFooterAxisModel directly, with none of the visibility checks
        /// the getters make.
        /// </summary>
        internal void SetColumnSizeInternal(int i, int columnWidth)
        {
            columnFooterAxisModel.SetSize(i, columnWidth);
        }

        /// <summary>
        /// Gets the height of the specified row.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <returns>The row height.</returns>
        public int GetRowHeight(int row)
        {
            return GetRowHeightInternal(row, true);
        }

        /// <summary>
        /// Returns 0 for a row that is not shown, and otherwise the model row's stored size. Group
        /// rows from an IGroupSupport data model are hidden only by row visibility or the row
        /// filter; every other row goes through ComputeRowVisibility, which receives
        /// excludeOnRowHeightZero negated.
        /// </summary>
        internal int GetRowHeightInternal(int viewRow, bool excludeOnRowHeightZero)
        {
            int modelRow = GetModelRowFromViewRow(viewRow);
            FarPoint.Win.Spread.Model.IGroupSupport rdm = Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
            if (rdm != null && rdm.IsGroup(viewRow))
            {
                if (!GetRowVisible(viewRow)
                    || (rowFilter != null && rowFilter.IsRowFilteredOut(modelRow)))
                {
                    return 0;
                }

                return rowAxisModel.GetSize(modelRow);
            }

            if (!ComputeRowVisibility(viewRow, modelRow, -1, !excludeOnRowHeightZero))
            {
                return 0;
            }

            return rowAxisModel.GetSize(modelRow);
        }

        /// <summary>
        /// Allows the optimized row-axis path only for an IOptimizedSheetAxisModelSupport4 axis,
        /// and only when none of these apply: a grouping data model, custom row sizes, a hiding
        /// filter with an auto filter applied, row range groups, or a visible preview row.
        /// </summary>
        internal bool CanOptimizeRowAxis(FarPoint.Win.Spread.Model.ISheetAxisModel axis)
        {
            if (!(axis is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport4))
            {
                return false;
            }

            FarPoint.Win.Spread.Model.IGroupSupport rdm = Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
            if (rdm != null)
            {
                return false;
            }

            if (rowLayout.CustomSizeCount > 0)
            {
                return false;
            }

            if (rowFilter is HideRowFilter && HasAppliedAutoFilter())
            {
                return false;
            }

            if (rangeGroupModel.GetGroupLevels(true) > 0)
            {
                return false;
            }

            if (previewRowInfo != null && previewRowInfo.Visible)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The column counterpart of CanOptimizeRowAxis: it needs an
        /// IOptimizedSheetAxisModelSupport4 axis, no custom column sizes and no column range
        /// groups.
        /// </summary>
        internal bool IsOptimizedAxisSupported(FarPoint.Win.Spread.Model.ISheetAxisModel axis)
        {
            if (!(axis is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport4))
            {
                return false;
            }

            if (columnLayout.CustomSizeCount > 0)
            {
                return false;
            }

            if (rangeGroupModel.GetGroupLevels(false) > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sums the zoomed sizes of indices from start up to but not including end. Only the
        /// indices that NextNonEmptyIndex returns are visited one by one; all others are charged
        /// the default size GetSize(-1), and only when the default is visible. A size of -1 means
        /// viewDetail is used. The axis must implement IOptimizedSheetAxisModelSupport4.
        /// </summary>
        internal int GetRangeSize(int start, int end, float zoomFactor,
            FarPoint.Win.Spread.Model.ISheetAxisModel axis, int viewDetail = -1,
            int splitModelIndex = -1, int splitModelSize = 0)
        {
            // A negative start is clamped to 0, and an empty or reversed range sums to 0.
            if (start < 0)
            {
                start = 0;
            }

            if (end <= start)
            {
                return 0;
            }

            // split row or column support
            FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport4 m =
                axis as FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport4;
            int result = 0;
            int n1, n2;
            int visibleIndex = start - 1;
            int visibleCount = 0;
            // The split index gets splitModelSize in place of its own size; this flag remembers
            // that it lies inside the range and has not yet been counted.
            bool findSplitModelIndex = (splitModelIndex >= start && splitModelIndex <= end);
            visibleIndex = m.NextNonEmptyIndex(visibleIndex);
            // Example: start 0, end 10, visible non-empty indices 2 and 5 of sizes 30 and 40,
            // default 20, zoom 1, no split. The loop adds 70, then 8 remaining indices times 20
            // adds 160, for 230.
            while (visibleIndex > -1 && visibleIndex < end)
            {
                if (axis.GetVisible(visibleIndex))
                {
                    if (visibleIndex == splitModelIndex)
                    {
                        result += splitModelSize;
                        findSplitModelIndex = false;
                    }
                    else
                    {
                        n1 = axis.GetSize(visibleIndex);
                        result += DoubleMath.CeilToInt((n1 == -1 ? viewDetail : n1) * zoomFactor);
                    }
                }

                // Every visited index is counted, shown or not, so a hidden non-empty index is
                // charged neither its own size nor the default.
                visibleCount++;
                visibleIndex = m.NextNonEmptyIndex(visibleIndex);
            }

            // Consider the situation where the last row is split.
            if (axis.GetVisible(-1))
            {
                // A split index not met in the loop adds splitModelSize here and is counted, so
                // the default-sized remainder leaves it out.
                if (findSplitModelIndex && visibleCount <= splitModelIndex && end > splitModelIndex)
                {
                    result += splitModelSize;
                    visibleCount++; // so the split model is not counted twice below
                }

                n2 = axis.GetSize(-1);
                // Each default-sized index is rounded up on its own before multiplying, which
                // matches the per-index rounding in the loop.
                result += (end - start - visibleCount) * DoubleMath.CeilToInt((n2 == -1 ? viewDetail : n2) * zoomFactor);
            }

            return result;
        }

        /// <summary>
        /// Gets the visible height of the specified row.
        /// </summary>
        /// <param name="row">The target row.</param>
        /// <returns>The visible height of the row.</returns>
        /// <remarks>
        /// If a PreviewRow is displayed, the return value may exceed
        /// the result returned from GetRowHeight().
        /// </remarks>
        internal int GetRowHeightWithPreview(int row)
        {
            // The preview height is added only to rows that are shown and are not group rows.
            int height = GetRowHeightInternal(row, true);
            bool rowgroup = false;
            FarPoint.Win.Spread.Model.IGroupSupport rdm = Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
            if (rdm != null)
            {
                rowgroup = rdm.IsGroup(row);
            }

            if (PreviewRowInfo.Visible && (height != 0) && !rowgroup)
            {
                height += PreviewRowInfo.Height;
            }

            return height;
        }

        /// <summary>
        /// Returns only the preview height: 0 for group rows or when previews are off. Unlike
        /// GetRowHeightWithPreview, it does not check whether the row is shown.
        /// </summary>
        internal int GetPreviewRowHeight(int row)
        {
            bool rowgroup = false;
            FarPoint.Win.Spread.Model.IGroupSupport rdm = Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
            if (rdm != null)
            {
                rowgroup = rdm.IsGroup(row);
            }

            return (PreviewRowInfo.Visible && !rowgroup) ? PreviewRowInfo.Height : 0;
        }

        /// <summary>
        /// Row height and preview height are zoomed and rounded up separately; 15 and 10 at zoom
        /// 1.25 give 19 + 13 = 32. A row that scales to 0 gets no preview height.
        /// </summary>
        internal int GetScaledRowHeight(int row, float zoomFactor)
        {
            int size = DoubleMath.CeilToInt(GetRowHeightInternal(row, true) * zoomFactor);
            bool rowgroup = false;
            FarPoint.Win.Spread.Model.IGroupSupport rdm = Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
            if (rdm != null)
            {
                rowgroup = rdm.IsGroup(row);
            }

            if (PreviewRowInfo.Visible && (size != 0) && (!rowgroup))
            {
                size += DoubleMath.CeilToInt(PreviewRowInfo.Height * zoomFactor);
            }

            return size;
        }
    }
}
