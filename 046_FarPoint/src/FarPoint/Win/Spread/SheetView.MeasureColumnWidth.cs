/*
 * Computes best-fit widths for sheet columns and for one row-header column, mostly for printing.
 * RefreshSpanCache fills RowStyleIndexes and rowSpanCache with span lengths and sets hasRowCache.
 * While hasRowCache is set, GetPreferredPrintColumnWidth uses the shared ColumnWidths cache and
 * MeasureColumnWidth reads spans from the cache instead of the span models; ResetMeasurements
 * clears all of this. MeasureColumnWidth widens a request over columns a span covers and calls
 * MeasureCellWidth for each one. MeasureCellWidth measures header, footer and data cells through
 * their renderers, handing data cells to MeasureCellSize, and keeps the widest result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Rebuilds the span-length caches that MeasureColumnWidth reads, then marks them ready by
        /// setting hasRowCache. RowStyleIndexes receives column span lengths keyed by column, and
        /// rowSpanCache receives row span lengths keyed by row.
        /// </summary>
        internal void RefreshSpanCache()
        {
            // Both caches are emptied even when BestFitWithSpan is off. hasRowCache still ends up
            // true, so MeasureColumnWidth finds no entries and gives every column a span length of
            // 1.
            RowStyleIndexes.Clear();
            rowSpanCache.Clear();
            if (PrintInfo.BestFitWithSpan)
            {
                bool isColumnHeaderPrint = printInfo.GetColumnHeaderVisible(ColumnHeaderVisible),
                    isColumnFooterPrint = printInfo.GetColumnFooterVisible(ColumnFooterVisible),
                    isRowHeaderPrint = printInfo.GetRowHeaderVisible(RowHeaderVisible);
                // When any column view index is set, the column span cache is left empty; the same
                // holds for rows and the row span cache.
                bool isColumnViewIndexSet = Models.IsAnyColumnViewIndexSet(),
                    isRowViewIndexSet = Models.IsAnyRowViewIndexSet();
                if (!isColumnViewIndexSet)
                {
                    var spanItems = SpanHelper.GetColumnSpanModels(this);
                    // ResetSpanColumns determines which column keys exist. The loop below then
                    // replaces each key's value with the span length that ColumnSpanLength reports
                    // for that column.
                    SpanHelper.ResetSpanColumns(spanItems, RowStyleIndexes);

                    if (RowStyleIndexes.Count > 0)
                    {
                        // The keys are copied to an array first, so the loop can assign values
                        // without enumerating the dictionary it is writing to.
                        var keys = new int[RowStyleIndexes.Count];
                        RowStyleIndexes.Keys.CopyTo(keys, 0);
                        foreach (var key in keys)
                        {
                            RowStyleIndexes[key] = SpanHelper.ColumnSpanLength(key, spanItems);
                        }
                    }
                }

                if (!isRowViewIndexSet)
                {
                    var spanItems = SpanHelper.GetRowSpanModels(this);
                    // This mirrors the column pass: ResetSpanRows sets the keys, and each key then
                    // receives RowSpanLength for its row.
                    SpanHelper.ResetSpanRows(spanItems, rowSpanCache);

                    if (rowSpanCache.Count > 0)
                    {
                        var keys = new int[rowSpanCache.Count];
                        rowSpanCache.Keys.CopyTo(keys, 0);
                        foreach (var key in keys)
                        {
                            rowSpanCache[key] = SpanHelper.RowSpanLength(key, spanItems);
                        }
                    }
                }
            }

            // hasRowCache is set on every path. Later width requests then share ColumnWidths
            // across calls and take span lengths from RowStyleIndexes rather than recomputing
            // them.
            hasRowCache = true;
        }

        /// <summary>
        /// Clears the measured widths and heights, then keeps a clone of the current print settings
        /// for RestorePrintInfo. When printInfo is null, nothing is saved.
        /// </summary>
        internal void SavePrintInfo()
        {
            ClearMeasureCaches();

            if (printInfo != null)
            {
                savedPrintInfo = (PrintInfo)printInfo.Clone();
            }
        }

        /// <summary>
        /// Clears the measure caches and copies back only the column range, the row range and
        /// PrintType from the saved clone; every other print setting keeps its current value. If
        /// SavePrintInfo was never called, only the caches are cleared.
        /// </summary>
        internal void RestorePrintInfo()
        {
            ClearMeasureCaches();

            if (savedPrintInfo != null)
            {
                printInfo.ColStart = savedPrintInfo.ColStart;
                printInfo.ColEnd = savedPrintInfo.ColEnd;
                printInfo.RowStart = savedPrintInfo.RowStart;
                printInfo.RowEnd = savedPrintInfo.RowEnd;
                printInfo.PrintType = savedPrintInfo.PrintType;
            }
        }

        /// <summary>
        /// Empties the cached column widths and row heights, so the next measurement recomputes
        /// them.
        /// </summary>
        internal void ClearMeasureCaches()
        {
            ColumnWidths.Clear();
            RowHeights.Clear();
        }

        /// <summary>
        /// Drops the span caches and clears hasRowCache, then resets the active view's layout.
        /// Afterwards, width requests compute spans from the span models on each call and measure
        /// into a throwaway cache.
        /// </summary>
        internal void ResetMeasurements()
        {
            rowSpanCache.Clear();
            RowStyleIndexes.Clear();
            hasRowCache = false;
            this.RalraNo.ActiveView.ResetLayout();
        }

        /// <summary>
        /// Returns the print best-fit width of a view column. It wraps g in a painter flagged for
        /// printing and hands it to MeasureColumnWidth.
        /// </summary>
        public float GetPreferredPrintColumnWidth(Graphics g, int column)
        {
            // With hasRowCache set, results go into ColumnWidths and are reused by later calls
            // until the caches are cleared. Otherwise a fresh dictionary is used, so nothing
            // persists between calls.
            Dictionary<int, float> cacheInfo = null;
            if (hasRowCache) cacheInfo = this.ColumnWidths;
            else cacheInfo = new Dictionary<int, float>();

            var g2 = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(g, 96);
            var data = new SpreadCellPainter(g2, g, this, true, null, false);
            data.IsPrinting = true;
            // A zero PrintingZoomFactor leaves the painter's own zoom in place.
            float printingZoomFactor = this.PrintInfo.PrintingZoomFactor;
            if (printingZoomFactor != 0.0)
                data.ZoomFactorIncludeDpi = printingZoomFactor;
            // Spans are ignored unless PrintInfo.BestFitWithSpan is set.
            return MeasureColumnWidth(data, column, !this.PrintInfo.BestFitWithSpan, cacheInfo);
        }

        /// <summary>
        /// Returns the best-fit width of view column column. It first counts how many columns,
        /// starting at column, must be measured because a span starts at column or at a hidden
        /// column just to its left. With isIgnoreSpan the count stays 1 and only column itself is
        /// measured.
        /// </summary>
        internal float MeasureColumnWidth(SpreadCellPainter context, int column, bool isIgnoreSpan, Dictionary<int, float> cacheInfo)
        {
            var g = context.Graphics;

            int augmentedVisibleColumn = 1;
            if (!isIgnoreSpan)
            {
                if (hasRowCache)
                {
                    // A column with no cached entry starts no span and counts as 1.
                    if (!RowStyleIndexes.TryGetValue(column, out augmentedVisibleColumn))
                    {
                        augmentedVisibleColumn = 1;
                    }

                    // Hidden columns directly to the left can start a span that reaches past
                    // column, and i + groupCount - column is how many columns from column that
                    // span still covers. Example: column 3 has span 2 and hidden column 2 has span
                    // 4, so 2 + 4 - 3 = 3 and columns 3 to 5 are measured. The walk stops at the
                    // first visible column.
                    int i = column - 1;
                    int groupCount = 1;
                    while (i >= 0 && !GetColumnVisible(i))
                    {
                        if (RowStyleIndexes.TryGetValue(i, out groupCount))
                        {
                            augmentedVisibleColumn = Math.Max(augmentedVisibleColumn, i + groupCount - column);
                        }
                        i--;
                    }
                }
                else
                {
                    // Without the cache, span models are read on each call and the same leftward
                    // walk over hidden columns is applied.
                    var spanItems = SpanHelper.GetColumnSpanModels(this);
                    augmentedVisibleColumn = SpanHelper.ColumnSpanLength(column, spanItems);

                    int i = column - 1;
                    while (i >= 0 && !GetColumnVisible(i))
                    {
                        augmentedVisibleColumn = Math.Max(augmentedVisibleColumn, i + SpanHelper.ColumnSpanLength(i, spanItems) - column);
                        i--;
                    }
                }
            }

            // This is the last column to measure; with a count of 1 it is column itself.
            int augmentedColumn = column + augmentedVisibleColumn - 1;
            float preferredWidth = 0;

            // Columns are measured from right to left, so MeasureCellWidth runs for each covered
            // column before column itself and each run can store its result in cacheInfo. The
            // value returned is the last one measured, which is the width of column.
            for (int i = augmentedColumn; i >= column; i--)
            {
                preferredWidth = MeasureCellWidth(context, i, isIgnoreSpan, cacheInfo);
            }

            return preferredWidth;
        }

        /// <summary>
        /// Measures one view column across the printed column header rows, the printed column
        /// footer rows and the data rows up to the last non-empty one. It keeps the widest content
        /// width in preferredWidth, converts it back to unzoomed units, stores it in cacheInfo
        /// under column, and returns it. A cached entry is returned at once, without measuring.
        /// </summary>
        private float MeasureCellWidth(SpreadCellPainter context, int column, bool isIgnoreSpan, Dictionary<int, float> cacheInfo)
        {
            var g = context.Graphics;

            float preferredWidth = 0;
            if (cacheInfo.TryGetValue(column, out preferredWidth))
            {
                return preferredWidth;
            }

            int cx = 0;
            int cy = 0;

            var style = new StyleInfo();

            RalraNo ralraNo = this.RalraNo;
            var book = ralraNo?.GetRootWorkbook();

            bool rightToLeft = (object)ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes;

            bool enhancedRenderering = (object)ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0;

            var appearance = new Appearance();
            // IsInitialized follows PrintToPdf. MeasureCellSize checks it before swapping a
            // UniversalCellType renderer for an image or general cell type.
            appearance.IsInitialized = printInfo.PrintToPdf;
            appearance.AutoSizeDirection = FarPoint.Win.Text.PreferredSizeDirection.NotSet;

            bool printColumnHeader = PrintInfo.GetColumnHeaderVisible(ColumnHeaderVisible);
            bool printColumnFooter = PrintInfo.GetColumnFooterVisible(ColumnFooterVisible);

            IRenderer renderer;
            ExtraRendererSettings extraRendererSettings = null;
            System.Drawing.Size size;
            int autoTextRow = ColumnHeaderAutoTextIndex;
            int r, c;

            // Clip and transform are reset so the caller's drawing state does not affect
            // measuring. The saved state is restored on both return paths below.
            var savedState = g.Save();
            g.ResetClip();
            g.ResetTransform();

            // When no auto-text row is set, the last column header row is the one that shows
            // column labels.
            if (autoTextRow == -1)
            {
                autoTextRow = ColumnHeaderRowCount - 1;
            }

            // Style and data models are indexed by the model column c, while visibility, labels
            // and the cache use the view column.
            c = GetModelColumnFromViewColumn(column);
            CellRange range;
            System.Drawing.Size merge_units;
            int merge_range_end_row;

            bool isVisible = GetColumnVisible(column);
            // PDF output is measured at zoom 1. Otherwise the printing zoom scales the column's
            // current width, which seeds each renderer call, and the final result is divided by
            // that zoom.
            float zoomFactor = PrintInfo.PrintToPdf ? 1 : PrintInfo.PrintingZoomFactor;
            int width = (int)(ColumnAxisModel.GetSize(c) * zoomFactor);

            var skin = ralraNo?.ActiveSkin;

            // print ColumnHeader
            if (printColumnHeader)
            {
                // When GetPrintCellSize returns true, this cell is not measured and r jumps to the
                // last row of the returned range. It also fills merge_units and
                // merge_range_end_row, which are added to the seed size and taken off the result
                // further down.
                for (r = 0; r < ColumnHeader.RowCount; ++r)
                {
                    if (GetPrintCellSize(isIgnoreSpan, r, c, true, false, cacheInfo, skin,
                        out merge_range_end_row, out merge_units, out range))
                    {
                        r = range.Row + range.RowCount - 1;
                        continue;
                    }

                    // When spans are honoured, style lookups use the range's anchor cell instead
                    // of the current row and column.
                    int row = r;
                    int column1 = c;
                    if (!isIgnoreSpan)
                    {
                        row = range.Row;
                        column1 = range.Column;
                    }
                    bool wordWrap = true;

                    // get wordwrap and renderer
                    if (enhancedRenderering)
                    {
                        // A SubDefaultSheetStyleModel reports word wrap directly from the
                        // composite style. Any other style model gets its wrap setting from the
                        // resolved renderer instead.
                        var headerStyleModel = ColumnHeaderStyleModel as SubDefaultSheetStyleModel;
                        if (headerStyleModel != null)
                        {
                            headerStyleModel.GetCompositeInfo(row,
                                column1,
                                style,
                                out wordWrap);

                            ApplyConditionalFormat(row,
                                column1,
                                ColumnHeaderStyleModel,
                                ColumnHeaderDataModel,
                                style);
                            renderer = style.Renderer;
                            if (renderer == null)
                            {
                                // A cell without a renderer of its own falls back to the skin's
                                // column header renderer, which is null when there is no skin.
                                renderer = skin?.ColumnHeaderRenderer;
                            }
                        }
                        else
                        {
                            ColumnHeaderStyleModel.GetCompositeInfo(row,
                                column1,
                                row % ColumnHeaderStyleModel.AltRowCount,
                                style);

                            ApplyConditionalFormat(row,
                                column1,
                                ColumnHeaderStyleModel,
                                ColumnHeaderDataModel,
                                style);
                            renderer = style.Renderer;
                            if (renderer == null)
                            {
                                renderer = skin?.ColumnHeaderRenderer;
                            }

                            if (renderer is ColumnHeaderRenderer )
                            {
                                var colHeaderRenderer = ((ColumnHeaderRenderer)renderer);
                                // A ColumnHeaderRenderer whose WordWrap2 is unset counts as
                                // wrapping. Other renderers wrap only when they implement
                                // IWordWrapSupport with WordWrap on.
                                wordWrap = colHeaderRenderer.WordWrap2 ?? true;
                            }
                            else
                            {
                                wordWrap =
                                    (renderer is IWordWrapSupport) ? ((IWordWrapSupport)renderer).WordWrap : false;
                            }
                        }
                    }
                    else
                    {
                        // When LegacyBehaviors includes Style, or there is no RalraNo, the
                        // composite style is always read with the alternating-row index and wrap
                        // comes from the renderer.
                        ColumnHeaderStyleModel.GetCompositeInfo(row,
                            column1,
                            row % ColumnHeaderStyleModel.AltRowCount,
                            style);

                        ApplyConditionalFormat(row,
                            column1,
                            ColumnHeaderStyleModel,
                            ColumnHeaderDataModel,
                            style);

                        renderer = style.Renderer;
                        if (renderer == null)
                        {
                            renderer = skin?.ColumnHeaderRenderer;
                        }

                        if (renderer is ColumnHeaderRenderer)
                        {
                            var colHeaderRenderer = ((ColumnHeaderRenderer)renderer);
                            wordWrap = colHeaderRenderer.WordWrap2 ?? true;
                        }
                        else
                        {
                            wordWrap =
                                (renderer is IWordWrapSupport) ? ((IWordWrapSupport)renderer).WordWrap : false;
                        }
                    }

                    if (!style.CellPadding.IsEmpty)
                        style.CellPadding.All = 0;

                    style.GetAppearance(appearance);
                    appearance.NeedsRefresh = wordWrap;
                    appearance.RightToLeft = rightToLeft;
                    appearance.DrawPrimaryButton = appearance.DrawSecondaryButton = true;
                    // If the style has no font, the first view's owner font is used, or the
                    // Windows Forms default font when the sheet has no views.
                    if (appearance.Font == null)
                    {
                        if (spreadViews.Count > 0)
                        {
                            appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                        }
                        else
                        {
                            appearance.Font = System.Windows.Forms.Control.DefaultFont;
                        }
                    }

                    // Wrapping header cells are skipped and add nothing to the width.
                    if (wordWrap)
                    {
                        continue;
                    }

                    if (renderer != null)
                    {
                        // GetCellPreferredSize with false turns the column width into the seed
                        // size the renderer starts from. A hidden column seeds width 0, and
                        // merge_units is added to both dimensions.
                        GetCellPreferredSize(book, rightToLeft, style, ColumnHeaderVerticalGridLine,
                            ColumnHeaderHorizontalGridLine, width, merge_range_end_row, false, out cx, out cy);
                        size = new System.Drawing.Size((isVisible ? (cx + merge_units.Width) : 0), (cy + merge_units.Height));

                        // Fonts are backed up before the renderer call and restored after it,
                        // around the renderer's own use of appearance.
                        appearance.BackupFonts();

                        object value = null;
                        if (isIgnoreSpan)
                        {
                            // On the auto-text row, a ColumnHeaderRenderer measures the column
                            // label and any other renderer measures the header cell. Other rows
                            // measure the stored value, with calc errors converted through
                            // ValueConverter first.
                            if (r == autoTextRow)
                            {
                                value = (renderer is ColumnHeaderRenderer) ? GetColumnLabel(r, column) : GetColumnHeaderCell<object>(r, column);
                            }
                            else
                            {
                                value = ColumnHeaderDataModel.GetValue(r, c);
                                if (value != null && (value is CalcError))
                                {
                                    var error = (CalcError)value;
                                    value = ValueConverter.ToFarPointError(error);
                                }
                            }
                        }
                        else
                        {
                            if (range.Row == autoTextRow)
                            {
                                // The same choice is made for the span's anchor cell, whose model
                                // column is mapped back to a view column for the label lookup.
                                value = (renderer is ColumnHeaderRenderer) ?
                                    GetColumnLabel(range.Row, GetViewColumnFromModelColumn(range.Column)) :
                                    GetColumnHeaderCell<object>(range.Row, GetViewColumnFromModelColumn(range.Column));
                            }
                            else
                            {
                                value = ColumnHeaderDataModel.GetValue(range.Row, range.Column);
                                if (value != null && (value is CalcError))
                                {
                                    var error = (CalcError)value;
                                    value = ValueConverter.ToFarPointError(error);
                                }
                            }
                        }

                        size = renderer.GetPreferredSize(g, size, appearance, value, zoomFactor);

                        appearance.RestoreFonts();

                        // A positive renderer width is turned back through GetCellPreferredSize
                        // with true, and merge_units.Width is removed before it competes with
                        // preferredWidth. A zero or negative width adds nothing.
                        if (size.Width > 0)
                        {
                            this.GetCellPreferredSize(book, rightToLeft, style, ColumnHeaderVerticalGridLine,
                                ColumnHeaderHorizontalGridLine, size.Width, 0, true, out cx, out cy);
                            preferredWidth = Math.Max(cx - merge_units.Width, preferredWidth);
                        }
                    }
                    // This skips the remaining rows of the current range.
                    r = range.Row + range.RowCount - 1;
                }
            }

            // print ColumnFooter
            if (printColumnFooter)
            {
                // Footer rows follow the header steps, using the footer style model and the skin's
                // footer renderer. Footers have no auto-text row, so every measured value comes
                // from ColumnFooterDataModel.
                for (r = 0; r < ColumnFooter.RowCount; ++r)
                {
                    if (GetPrintCellSize(isIgnoreSpan, r, c, false, true, cacheInfo, skin,
                            out merge_range_end_row, out merge_units, out range))
                    {
                        r = range.Row + range.RowCount - 1;
                        continue;
                    }

                    bool wordWrap = true;

                    int row = r;
                    int column1 = c;

                    if (!isIgnoreSpan)
                    {
                        row = range.Row;
                        column1 = range.Column;
                    }

                    // get wordwrap and renderer
                    if (enhancedRenderering)
                    {
                        var footerStyleModel = ColumnFooterStyleModel as SubDefaultSheetStyleModel;
                        if (footerStyleModel != null)
                        {
                            footerStyleModel.GetCompositeInfo(row,
                                column1,
                                style,
                                out wordWrap);

                            ApplyConditionalFormat(row,
                                column1,
                                ColumnFooterStyleModel,
                                ColumnHeaderDataModel,
                                style);
                            renderer = style.Renderer;
                            if (renderer == null)
                            {
                                renderer = skin?.ColumnFooterRenderer;
                            }
                        }
                        else
                        {
                            ColumnFooterStyleModel.GetCompositeInfo(row,
                                column1,
                                row % ColumnFooterStyleModel.AltRowCount,
                                style);

                            ApplyConditionalFormat(row,
                                column1,
                                ColumnFooterStyleModel,
                                ColumnFooterDataModel,
                                style);
                            renderer = style.Renderer;
                            if (renderer == null)
                            {
                                renderer = skin?.ColumnFooterRenderer;
                            }

                            // A ColumnHeaderRenderer used in the footer is still checked through
                            // WordWrap2.
                            if (renderer is ColumnHeaderRenderer)
                            {
                                var colHeaderRenderer = ((ColumnHeaderRenderer)renderer);
                                wordWrap = colHeaderRenderer.WordWrap2 ?? true;
                            }
                            else
                            {
                                wordWrap =
                                    (renderer is IWordWrapSupport) ? ((IWordWrapSupport)renderer).WordWrap : false;
                            }
                        }
                    }
                    else
                    {
                        ColumnFooterStyleModel.GetCompositeInfo(row,
                            column1,
                            row % ColumnFooterStyleModel.AltRowCount,
                            style);

                        ApplyConditionalFormat(row,
                            column1,
                            ColumnFooterStyleModel,
                            ColumnFooterDataModel,
                            style);
                        renderer = style.Renderer;
                        if (renderer == null)
                        {
                            renderer = skin?.ColumnFooterRenderer;
                        }

                        if (renderer is ColumnHeaderRenderer)
                        {
                            var colHeaderRenderer = ((ColumnHeaderRenderer)renderer);
                            wordWrap = colHeaderRenderer.WordWrap2 ?? true;
                        }
                        else
                        {
                            wordWrap =
                                (renderer is IWordWrapSupport) ? ((IWordWrapSupport)renderer).WordWrap : false;
                        }
                    }

                    if (!style.CellPadding.IsEmpty)
                        style.CellPadding.All = 0;

                    style.GetAppearance(appearance);
                    appearance.NeedsRefresh = wordWrap;
                    appearance.RightToLeft = rightToLeft;
                    appearance.DrawPrimaryButton = appearance.DrawSecondaryButton = true;
                    if (appearance.Font == null)
                    {
                        if (spreadViews.Count > 0)
                        {
                            appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                        }
                        else
                        {
                            appearance.Font = System.Windows.Forms.Control.DefaultFont;
                        }
                    }

                    if (wordWrap)
                    {
                        continue;
                    }

                    if (renderer != null)
                    {
                        GetCellPreferredSize(book, rightToLeft, style, ColumnFooterVerticalGridLine,
                            ColumnFooterHorizontalGridLine, width, merge_range_end_row, false, out cx, out cy);
                        size = new System.Drawing.Size((isVisible ? (cx + merge_units.Width) : 0), (cy + merge_units.Height));

                        appearance.BackupFonts();

                        object value = null;
                        if (isIgnoreSpan)
                        {
                            value = ColumnFooterDataModel.GetValue(r, c);
                        }
                        else
                        {
                            value = ColumnFooterDataModel.GetValue(range.Row, range.Column);
                        }

                        if (value != null && (value is CalcError))
                        {
                            var error = (CalcError)value;
                            value = ValueConverter.ToFarPointError(error);
                        }
                        size = renderer.GetPreferredSize(g, size, appearance, value, zoomFactor);

                        appearance.RestoreFonts();

                        if (size.Width > 0)
                        {
                            this.GetCellPreferredSize(book, rightToLeft, style, ColumnFooterVerticalGridLine,
                                ColumnFooterHorizontalGridLine, size.Width, 0, true, out cx, out cy);
                            preferredWidth = Math.Max(cx - merge_units.Width, preferredWidth);
                        }
                    }
                    r = range.Row + range.RowCount - 1;
                }
            }

            // With no data rows, only the header and footer widths count, and a visible column
            // that measured nothing gets the default column width. This path returns without
            // writing to cacheInfo and without dividing by zoomFactor.
            if (RowCount == 0)
            {
                g.Restore(savedState);

                if (preferredWidth == 0 && ColumnAxisModel.GetVisible(c))
                {
                    preferredWidth = ColumnAxisModel.GetSize(-1);
                }
                return preferredWidth;
            }

            int lastR, lastC;

            // lastC briefly holds the last row containing data. Rows are measured up to the larger
            // of that and the last row carrying a cell style, so styled but empty cells are
            // included.
            lastC = GetLastNonEmptyRow(NonEmptyItemFlag.Data);
            var model = styleModel as DefaultSheetStyleModel;
            if (model != null)
            {
                lastR = Math.Max(lastC, model.GetNonEmptyCellStyleRowCount() - 1);
            }
            else
            {
                var lastR1 = GetLastNonEmptyRow(NonEmptyItemFlag.Style);
                lastR = Math.Max(lastR1, lastC);
            }

            var isAutoFit = HasDirectStyle(-1, column);
            // When HasDirectStyle(-1, column) holds, row 0 is measured even on an empty sheet.
            if (isAutoFit && lastR == -1)
            {
                lastR = 0;
            }

            // bestFitWidth stays -1 until a cell without a renderer has been measured. While it is
            // -1 and isAutoFit holds, cells with neither a value nor a renderer are still
            // measured.
            int bestFitWidth = -1;
            // print cells
            for (r = 0; r <= lastR; ++r)
            {
                if (GetPrintCellSize(isIgnoreSpan, r, c, false, false, cacheInfo, skin,
                    out merge_range_end_row, out merge_units, out range))
                {
                    r = range.Row + range.RowCount - 1;
                    continue;
                }

                GrapeCity.Spreadsheet.CfExecutedResult executedResult;
                if (isIgnoreSpan)
                {
                    // The style is computed for the view row but the model row and column.
                    // executedResult carries the conditional-format result used for the renderer
                    // settings and, in MeasureCellSize, for the number format.
                    lastC = GetViewRowFromModelRow(r);
                    style = ComputeStyleInfo(lastC, column, style, GetTable(r, c), r, c, out executedResult, true);
                }
                else
                {
                    lastC = GetViewRowFromModelRow(range.Row);
                    style = ComputeStyleInfo(lastC, column, style, GetTable(range.Row, range.Column),
                        range.Row, range.Column, out executedResult, true);
                }

                object value;
                if (isIgnoreSpan)
                {
                    value = DataModel.GetValue(r, c);
                }
                else
                {
                    value = DataModel.GetValue(range.Row, range.Column);
                }
                if (value != null && (value is CalcError))
                {
                    var error = (CalcError)value;
                    value = ValueConverter.ToFarPointError(error);
                }

                // Conditional-format renderer settings are refreshed for each cell and passed on
                // to enhanced renderers.
                extraRendererSettings = CfValueConverter.GetRendererSettings(executedResult, this, r, c, ref extraRendererSettings);

                style.GetAppearance(appearance);
                appearance.RightToLeft = rightToLeft;
                appearance.DrawPrimaryButton = true;
                appearance.DrawSecondaryButton = true;
                if (appearance.Font == null)
                {
                    if (spreadViews.Count > 0)
                    {
                        appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                    }
                    else
                    {
                        appearance.Font = System.Windows.Forms.Control.DefaultFont;
                    }
                }
                // Locked cells are measured in a lock font: the style's own LockFont first, then
                // the sheet's LockFont, and otherwise the font already chosen.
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

                renderer = style.Renderer;
                bool b1 = (value == null);
                bool b2 = (renderer == null);
                if (!b1 || !b2 || (isAutoFit && bestFitWidth == -1))
                {
                    // MeasureCellSize raises preferredWidth through ref and returns the renderer's
                    // raw size.
                    var mergeUnitsWidth = MeasureCellSize(r, c,
                        context, value, renderer, appearance, style, executedResult, merge_units, isVisible, extraRendererSettings,
                        zoomFactor, rightToLeft, enhancedRenderering,
                        width, merge_range_end_row, ref preferredWidth, ref cx, ref cy);

                    if (b2 && b2)
                    {
                        bestFitWidth = mergeUnitsWidth.Width;
                    }

                    r = range.Row + range.RowCount - 1;
                }
            }

            // If rows remain past lastR, isAutoFit holds and no cell without a renderer has been
            // measured yet, one more row is measured with a null value, so the column's direct
            // style still contributes a width.
            if (lastR < RowCount - 1 & isAutoFit && bestFitWidth == -1)
            {
                r = GetViewRowFromModelRow(lastR = lastR + 1);
                if (!GetPrintCellSize(isIgnoreSpan, r, c, false, false, cacheInfo, skin,
                        out merge_range_end_row, out merge_units, out range))
                {
                    GrapeCity.Spreadsheet.CfExecutedResult executedResult;
                    {
                        if (isIgnoreSpan)
                        {
                            lastC = GetViewRowFromModelRow(r);
                            style = ComputeStyleInfo(lastC, column, style, GetTable(r, c), r, c, out executedResult, true);
                        }
                        else
                        {
                            lastC = GetViewRowFromModelRow(range.Row);
                            style = ComputeStyleInfo(lastC, column, style, GetTable(range.Row, range.Column),
                                range.Row, range.Column, out executedResult, true);
                        }
                    }

                    renderer = style.Renderer;
                    var mergeUnitsWidth = MeasureCellSize(lastC, c,
                        context, null, renderer, appearance, style, executedResult, merge_units, isVisible, extraRendererSettings,
                        zoomFactor, rightToLeft, enhancedRenderering,
                        width, merge_range_end_row, ref preferredWidth, ref cx, ref cy);
                }
            }

            // The graphics state is restored before the final conversion.
            g.Restore(savedState);

            // If a visible column measured nothing, it gets the default column width, doubled
            // while the worksheet displays formulas. Otherwise the zoomed width is converted back:
            // a measured 150 at zoom 1.5 gives 100.
            if (preferredWidth == 0 & isVisible)
            {
                preferredWidth = ColumnAxisModel.GetSize(-1) * (((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayFormulas ? 2 : 1);
            }
            else
            {
                preferredWidth /= zoomFactor;
            }
            // The result is cached so later requests for this column, including spans that reach
            // it, skip measuring.
            cacheInfo[column] = preferredWidth;
            return preferredWidth;
        }

        /// <summary>
        /// Measures one data cell and raises preferredWidth through ref when the content needs more
        /// room. It returns the renderer's raw preferred size, or Size.Empty when nothing was
        /// measured. cx and cy are overwritten as scratch output.
        /// </summary>
        System.Drawing.Size MeasureCellSize(int r, int c,
            SpreadCellPainter context, object value, FarPoint.Win.Spread.CellType.IRenderer renderer, Appearance appearance, StyleInfo style, GrapeCity.Spreadsheet.CfExecutedResult executedResult,
            System.Drawing.Size mergeUnits, bool isVisible, ExtraRendererSettings extraRendererSettings,
            float zoomFactor, bool rightToLeft, bool enhancedRenderering,
            int width, int merge_range_end_row, ref float preferredWidth, ref int cx, ref int cy)
        {
            var size = System.Drawing.Size.Empty;

            RalraNo ralraNo = this.RalraNo;
            var book = ralraNo?.GetRootWorkbook();
            var skin = ralraNo?.ActiveSkin;
            var g = context.Graphics;
            // A cell without a renderer uses the skin's default renderer; with no skin it
            // contributes nothing.
            if (renderer == null)
            {
                renderer = skin?.Renderer;
            }

            Image replacedPredefinedSymbolImageCache = null;
            bool isDisposable = false;
            // A UniversalCellType is replaced only with enhanced rendering and IsInitialized set.
            // It becomes imageCellType when the value yields an image; otherwise it becomes the
            // shared GeneralCellType with the format's text orientation, and a non-null value is
            // formatted through FormatCellValue.
            if (enhancedRenderering && appearance.IsInitialized)
            {
                if (renderer is FarPoint.Win.Spread.CellType.UniversalCellType)
                {
                    replacedPredefinedSymbolImageCache = (value != null) ?
                        SpreadView.TryGetImageFromValue(ref imageCellType, ref value, out isDisposable) : null;
                    if (replacedPredefinedSymbolImageCache != null)
                    {
                        renderer = imageCellType;
                    }
                    else
                    {
                        // The GeneralCellType is created once and reused for later cells.
                        if (generalCellType == null)
                            generalCellType = new GeneralCellType();
                        renderer = SpreadView.ApplyTextOrientation(generalCellType, ref executedResult.Format);
                        if (value != null)
                            value = book.FormatCellValue(value, ref executedResult.Format, Worksheet);
                    }
                }
            }

            appearance.SpreadWorkbook = worksheet.Workbook;
            appearance.DisplayZero = DisplayZero;

            // A word-wrapping RichTextCellType is not measured and returns an empty size.
            if ((renderer is RichTextCellType) && (renderer is IWordWrapSupport) && ((IWordWrapSupport)renderer).WordWrap)
            {
                return size;
            }
            else
            {
                if (renderer != null)
                {
                    GetCellPreferredSize(book, rightToLeft, style, VerticalGridLine,
                        HorizontalGridLine, width, merge_range_end_row, false, out cx, out cy);
                    size = new System.Drawing.Size((isVisible ? (cx + mergeUnits.Width) : 0), (cy + mergeUnits.Height));

                    appearance.BackupFonts();

                    var universalRenderer = renderer as IUniversalCellType;
                    if (universalRenderer != null)
                    {
                        if (value != null)
                        {
                            // IUniversalCellType renderers receive the seed width negated and work
                            // from the painter context rather than the appearance.
                            size.Width = -size.Width;

                            var displayFormulas = (value != null && ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayFormulas && universalRenderer.SupportDisplayFormulas);
                            // TryGetFormulaDisplay receives value and format by ref.
                            // displayFormulas says whether the worksheet shows formulas and the
                            // renderer supports showing them.
                            book?.TryGetFormulaDisplay(this, r, c, displayFormulas, ref executedResult.Format, ref value);

                            size = universalRenderer.GetPreferredSize(context, size, value, ref executedResult);
                        }
                        else
                        {
                            // For these renderers a null value measures as empty and leaves
                            // preferredWidth unchanged.
                            size = System.Drawing.Size.Empty;
                        }
                    }
                    else
                    {
                        var enhancedRenderer = renderer as IEnhancedRenderer;
                        var displayFormulas = (value != null && ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayFormulas && (renderer is IDisplayFormulaSupport));
                        book?.TryGetFormulaDisplay(this, r, c, displayFormulas, ref executedResult.Format, ref value);

                        // Renderers implementing IEnhancedRenderer also receive the
                        // conditional-format renderer settings; the rest use the plain IRenderer
                        // call.
                        if (enhancedRenderer != null)
                        {
                            size = enhancedRenderer.GetPreferredSize(g, size, appearance,
                                value, zoomFactor, extraRendererSettings);
                        }
                        else
                        {
                            size = renderer.GetPreferredSize(g, size, appearance,
                                value, zoomFactor);
                        }
                    }

                    appearance.RestoreFonts();

                    if (size.Width > 0)
                    {
                        this.GetCellPreferredSize(book, rightToLeft, style, VerticalGridLine,
                            HorizontalGridLine, size.Width, 0, true, out cx, out cy);
                        preferredWidth = Math.Max(cx - mergeUnits.Width, preferredWidth);
                    }
                }
            }

            // An image obtained from the value is disposed once measured, when
            // TryGetImageFromValue marked it disposable.
            if (isDisposable)
                replacedPredefinedSymbolImageCache.Dispose();

            return size;
        }

        /// <summary>
        /// Returns the best-fit width of one row header column, measured over every view row on a
        /// Graphics for the desktop window at the worksheet's zoom. Unlike the print path, it uses
        /// no width cache and no spans.
        /// </summary>
        internal float GetPreferredRowHeaderWidth(int column)
        {
            float width = 0;
            int cx = 0;
            int cy = 0;

            var style = new StyleInfo();

            RalraNo ralraNo = this.RalraNo;
            var book = ralraNo?.GetRootWorkbook();
            bool rightToLeft = (object)ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes;

            var appearance = new Appearance();

            FarPoint.Win.Spread.CellType.IRenderer renderer;

            float zoomFactor = worksheet.ZoomFactor;

            // This Graphics is disposed in the finally block.
            var g = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero);
            System.Drawing.Size size;
            int autoTextRow = RowHeaderAutoTextIndex;
            int r;

            System.Drawing.Image onImage = null;
            System.Drawing.Image offImage = null;
            // With child relations, the expand and collapse images are sized for the unzoomed
            // scale and passed to the button measurement; both are disposed before returning.
            if (ChildRelationCount > 0)
            {
                onImage = SpreadView.minusBitmaps.GetBitmap(ScaleDimensionX / zoomFactor);
                offImage = SpreadView.plusBitmaps.GetBitmap(ScaleDimensionX / zoomFactor);
            }

            // When no auto-text index is set, the last row header column shows the row labels.
            if (autoTextRow == -1)
            {
                autoTextRow = RowHeaderColumnCount - 1;
            }

            var skin = ralraNo?.ActiveSkin;
            int rowHeaderDefaultWidth = skin != null ? skin.DefaultRowHeaderColumnWidth : 0;
            try
            {
                for (int i = 0; i < RowCount; i++)
                {
                    r = GetModelRowFromViewRow(i);
                    // The seed size is the header column's width, from GetAxisSizeOrDefault with
                    // the skin's default, by the row's height. A hidden column or row seeds 0.
                    cx = (RowHeaderColumnAxisModel.GetVisible(column)) ?
                        GetAxisSizeOrDefault(RowHeaderColumnAxisModel, column, rowHeaderDefaultWidth) : 0;
                    cy = (RowAxisModel.GetVisible(r)) ? RowAxisModel.GetSize(r) : 0;

                    // The alternating style index uses the view row i, while the models are read
                    // with the model row r.
                    RowHeaderStyleModel.GetCompositeInfo(r,
                        column,
                        i % RowHeaderStyleModel.AltRowCount,
                        style);

                    ApplyConditionalFormat(r,
                        column,
                        RowHeaderStyleModel,
                        RowHeaderDataModel,
                        style);

                    if (!style.CellPadding.IsEmpty)
                        style.CellPadding.All = 0;
                    style.GetAppearance(appearance);
                    appearance.RightToLeft = rightToLeft;
                    appearance.DrawPrimaryButton = appearance.DrawSecondaryButton = true;
                    // ScaleDimensionX takes the owner's effective zoom only when the style has no
                    // font and a view exists. In every other case it is ScaleDimensionX divided by
                    // the worksheet zoom.
                    if (appearance.Font == null)
                    {
                        if (spreadViews.Count > 0)
                        {
                            appearance.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.EffectiveZoomFactor;
                            appearance.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                        }
                        else
                        {
                            appearance.ScaleDimensionX = ScaleDimensionX / zoomFactor;
                            appearance.Font = System.Windows.Forms.Control.DefaultFont;
                        }
                    }
                    else
                    {
                        appearance.ScaleDimensionX = ScaleDimensionX / zoomFactor;
                    }

                    renderer = style.Renderer;
                    if (renderer == null)
                    {
                        // Row header cells without a renderer fall back to the skin's column
                        // header renderer.
                        renderer = skin?.ColumnHeaderRenderer;
                    }

                    if (renderer != null)
                    {
                        // Word-wrapping renderers are skipped, as in the column measurements.
                        if (!((renderer is IWordWrapSupport) && ((IWordWrapSupport)renderer).WordWrap))
                        {
                            this.GetCellPreferredSize(book, rightToLeft, style, RowHeaderVerticalGridLine,
                                RowHeaderHorizontalGridLine, cx, cy, false, out cx, out cy);
                            size = new System.Drawing.Size(cx, cy);

                            int bestFitWidth = size.Width;

                            // In the auto-text column, the row label is measured.
                            if (column == autoTextRow)
                            {
                                if (renderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)
                                {
                                    var colHeaderRenderer = ((FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)renderer);
                                    if (colHeaderRenderer.WordWrap)
                                    {
                                        size.Width = bestFitWidth;
                                    }
                                    else
                                    {
                                        // A non-wrapping ColumnHeaderRenderer measures the label
                                        // as button text with the expand images, using a font
                                        // scaled to the zoom. That scaled font is disposed
                                        // afterwards.
                                        if (zoomFactor != 1f)
                                        {
                                            appearance.Font = FontScaler.Scale(appearance.Font, zoomFactor);
                                        }
                                        appearance.BackupFonts();
                                        size = FpButton.GetPreferredSize(g, size, appearance.Font,
                                            GetRowLabel(i, column),
                                            null,
                                            ButtonTextAlign.TextLeftPictRight, colHeaderRenderer.WordWrap, 0, offImage, onImage);
                                        appearance.RestoreFonts();

                                        if (zoomFactor != 1f)
                                        {
                                            appearance.Font.Dispose();
                                        }
                                    }
                                }
                                else
                                {
                                    appearance.BackupFonts();
                                    size = renderer.GetPreferredSize(g, size, appearance,
                                        (renderer is FarPoint.Win.Spread.CellType.RowHeaderRenderer) ? GetRowLabel(i, column) : GetRowHeaderValue<object>(i, column),
                                        zoomFactor);

                                    // Zoomed sizes are divided back and rounded up: width 75 at
                                    // zoom 2 gives 38.
                                    if (zoomFactor != 1f)
                                    {
                                        size = new System.Drawing.Size((int)Math.Ceiling(size.Width / zoomFactor),
                                            (int)Math.Ceiling(size.Height / zoomFactor));
                                    }

                                    appearance.RestoreFonts();
                                }
                            }
                            else
                            {
                                appearance.BackupFonts();
                                size = renderer.GetPreferredSize(g, size, appearance,
                                    RowHeader.Cells[i, column].Value,
                                    zoomFactor);

                                if (zoomFactor != 1f)
                                {
                                    size = new System.Drawing.Size((int)Math.Ceiling(size.Width / zoomFactor),
                                        (int)Math.Ceiling(size.Height / zoomFactor));
                                }

                                appearance.RestoreFonts();
                            }

                            // The widest converted width across all rows is kept.
                            if (size.Width > 0)
                            {
                                this.GetCellPreferredSize(book, rightToLeft, style, RowHeaderVerticalGridLine,
                                    RowHeaderHorizontalGridLine, size.Width, 0, true, out cx, out cy);
                                width = Math.Max(cx, width);
                            }
                        }
                    }
                }

                // With no rows the width is a fixed 35. When nothing measurable was found, the row
                // header axis default is used.
                if (RowCount == 0)
                {
                    width = 35;
                }
                else if (width == 0 && rowHeaderAxisModel != null)
                {
                    width = rowHeaderAxisModel.GetSize(-1);
                }

                if (onImage != null) onImage.Dispose();
                if (offImage != null) offImage.Dispose();

                return width;
            }
            finally
            {
                g.Dispose();
            }
        }
    }
}
