/*
 * Measures how tall a sheet row or a column-header row must be to fit its content, and works out
 * how merged spans widen or heighten the area that is measured or printed. For each cell, the
 * measuring methods resolve the composite style and pick a renderer, using the skin's renderer
 * when the style has none. They then fill a shared Appearance with font and scale settings and ask
 * the renderer for a preferred size in a Graphics taken from the desktop handle. The largest
 * height, after grid-line adjustment, is kept. The public GetPreferredRowHeight overloads pass
 * through a chain of internal methods that turn booleans into PreferredSizeRowOptions flags before
 * MeasurePreferredRowHeight does the work. The span helpers report a span anchor's combined width
 * or height, or that a cell should be skipped; the print variants also apply the print zoom and
 * cached print sizes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;


namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        #region Methods

        /// <summary>
        /// Returns the preferred height, in pixels, of the column header row (<i>rowHeaderRow</i>).
        /// </summary>
        /// <param name="rowHeaderRow">The row index.</param>
        /// <returns>The preferred height, in pixels, of the row.</returns>
        internal float MeasurePreferredColumnHeaderHeight(int rowHeaderRow)
        {
            // pref is the running maximum over all measured columns. It stays 0 when no column is
            // visible or no renderer is found, so an empty or fully hidden header row yields 0.
            float pref = 0;

            // width and height receive the outputs of ComputeGridLineSize, which is called twice
            // per column. The first call sizes the space handed to the renderer; the second turns
            // the measured height back into a row height.
            int width = 0, height = 0;

            int widthCol, heightCol;
            bool wordWrap;
            // One StyleInfo and one Appearance are created once and refilled for every column, so
            // a value set in one iteration can carry into the next unless it is overwritten.
            StyleInfo style = new StyleInfo();

            // sp may be null. In that case root is null, rtl is false, skin is null and the legacy
            // style path is taken, so every use below has a fallback.
            RalraNo sp = this.RalraNo;
            SpreadView root = sp != null ? sp.GetRootWorkbook() : null;
            bool rtl = sp != null && sp.RightToLeft == RightToLeft.Yes;
            Appearance app = new Appearance();

            // The auto-text row is the header row whose cells are measured from GetColumnLabel
            // instead of stored values. When the index is -1, the last header row is used; for
            // example, with ColumnHeaderRowCount 3, row 2 becomes the auto-text row.
            int autoText = this.ColumnHeaderAutoTextIndex;
            int viewCol;
            // Renderers measure at the worksheet zoom, and each result is divided back by zoom so
            // that pref is in unzoomed pixels.
            float zoom = worksheet.ZoomFactor;
            Graphics mg = null;
            Size size;

            if (autoText == -1)
            {
                autoText = ColumnHeaderRowCount - 1;
            }

            Image imgExpand = null;
            Image imgCollapse = null;
            // The expand and collapse bitmaps are loaded only when the sheet has child relations
            // and are otherwise null. They are scaled by ScaleDimensionX / zoom and later passed
            // to FpButton.GetPreferredSize for the auto-text row.
            if (ChildRelationCount > 0)
            {
                imgCollapse = SpreadView.minusBitmaps.GetBitmap(ScaleDimensionX / zoom);
                imgExpand = SpreadView.plusBitmaps.GetBitmap(ScaleDimensionX / zoom);
            }


            SpreadSkin skin = sp?.ActiveSkin;
            // sp?.ActiveSkin can yield null, in which case -1 is used as the default; later
            // uses of skin still guard against null.
            int defaultRowHeight = skin != null ? skin.DefaultColumnHeaderRowHeight : -1;

            // A Graphics from the desktop window handle gives a measuring context without needing
            // a visible control. The finally block disposes it even if a renderer throws.
            mg = Graphics.FromHwnd(IntPtr.Zero);
            try
            {
                // Merged styles are used only when a parent control exists and its Style
                // legacy-behavior flag is clear; otherwise each column takes the legacy
                // composite-style path.
                bool useMergedStyles = sp != null && (sp.LegacyBehaviors & LegacyBehaviors.Style) == 0;

                // Find the preferred height of each cell in specified row and with max height save always (RalraNoDev010005)
                for (int i = 0; i < ColumnCount; i++)
                {
                    // Hidden columns and zero-width columns are skipped entirely, so they never
                    // raise the header height.
                    if (Columns[i].Visible && Columns[i].Width != 0)
                    {
                        // i is the view column and viewCol is the model column. viewCol drives the
                        // axis, style and conditional-format lookups, while i is still used for
                        // the label, the header value and the alternating-style index.
                        viewCol = GetModelColumnFromViewColumn(i);

                        // A hidden column or a hidden header row gives a size of 0. The header row
                        // size goes through GetSizeOrDefault with the skin's default header row
                        // height, or -1 when there is no skin.
                        widthCol = ColumnAxisModel.GetVisible(viewCol) ? ColumnAxisModel.GetSize(viewCol) : 0;
                        heightCol = ColumnHeaderRowAxisModel.GetVisible(rowHeaderRow) ? GetSizeOrDefault(ColumnHeaderRowAxisModel, rowHeaderRow, defaultRowHeight) : 0;
                        // wordWrap starts true and is then set by whichever style path runs below.
                        wordWrap = true;

                        IRenderer renderer;
                        var subStyleModel = ColumnHeaderStyleModel as Model.SubDefaultSheetStyleModel;
                        // Merged path: the sub-default style model fills style and reports the
                        // word-wrap choice through its out parameter. If the style names no
                        // renderer, the skin's ColumnHeaderRenderer is used.
                        if (useMergedStyles && subStyleModel != null)
                        {
                            subStyleModel.GetCompositeInfo(rowHeaderRow, viewCol, style, out wordWrap);
                            renderer = style.Renderer;
                            if (renderer == null)
                                renderer = skin != null ? skin.ColumnHeaderRenderer : null;
                        }
                        else
                        {
                            // Legacy path: the alternating style index is i modulo AltRowCount, so
                            // with AltRowCount 2, columns 0, 2 and 4 use index 0 and columns 1, 3
                            // and 5 use index 1. Word wrap then comes from the renderer: WordWrap2
                            // of a ColumnHeaderRenderer (true when unset), else WordWrap of an
                            // IWordWrapSupport, else false.
                            ColumnHeaderStyleModel.GetCompositeInfo(rowHeaderRow, viewCol, i % ColumnHeaderStyleModel.AltRowCount, style);
                            renderer = style.Renderer;
                            if (renderer == null)
                                renderer = skin != null ? skin.ColumnHeaderRenderer : null;

                            var chr = renderer as ColumnHeaderRenderer;
                            if (chr != null)
                            {
                                wordWrap = chr.WordWrap2 ?? true;
                            }
                            else
                            {
                                wordWrap = renderer is IWordWrapSupport && ((IWordWrapSupport)renderer).WordWrap;
                            }
                        }

                        // style then carries the conditional format into the appearance built
                        // below, while the renderer picked above stays as it is for this column.
                        ApplyConditionalFormat(rowHeaderRow, viewCol, ColumnHeaderStyleModel, ColumnHeaderDataModel, style);

                        // Padding is set to zero so that it does not enter the measured size. The
                        // IsEmpty check skips the write when there is no padding to clear.
                        if (!style.CellPadding.IsEmpty)
                        {
                            style.CellPadding.All = 0;
                        }

                        style.GetAppearance(app);

                        // IsPreferredSizeCached receives the word-wrap decision, which is how that
                        // choice reaches the renderer's measurement; the row-height method does
                        // the same with its own flag.
                        app.IsPreferredSizeCached = wordWrap;
                        app.RightToLeft = rtl;

                        app.DrawPrimaryButton = app.DrawSecondaryButton = true;

                        // When the style has no font, the font and scale come from the owner of
                        // the first attached SpreadView, or from Control.DefaultFont and
                        // ScaleDimensionX / zoom when no view is attached. When the style has a
                        // font, only the scale is set. For example, ScaleDimensionX 1.5 with zoom
                        // 1.25 gives a scale of 1.2.
                        if (app.Font == null)
                        {
                            if (spreadViews.Count > 0)
                            {
                                app.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.ScaleFactor;
                                app.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                            }
                            else
                            {
                                app.ScaleDimensionX = ScaleDimensionX / zoom;
                                app.Font = Control.DefaultFont;
                            }
                        }
                        else
                        {
                            app.ScaleDimensionX = ScaleDimensionX / zoom;
                        }

                        if (renderer != null)
                        {
                            // With its flag false, ComputeGridLineSize adjusts the column width
                            // and the header row height for the header grid lines. The result is
                            // the starting size given to the renderer.
                            ComputeGridLineSize(root, rtl, style, ColumnHeaderVerticalGridLine, ColumnHeaderHorizontalGridLine,
                                        widthCol, heightCol, false, out width, out height);

                            size = new Size(width, height);

                            // Only the auto-text row is measured from generated labels; every
                            // other header row is measured from the value stored in its header
                            // cell.
                            if (rowHeaderRow == autoText)
                            {
                                // A ColumnHeaderRenderer is measured as a button, using the label
                                // text, centered alignment, the renderer's WordWrap and the
                                // expand/collapse images. When zoom is not 1, the font is scaled
                                // by zoom first, and this branch does not divide the result by
                                // zoom afterward, unlike the other two branches.
                                if (renderer is ColumnHeaderRenderer)
                                {
                                    if (zoom != 1f)
                                    {
                                        app.Font = FontScaler.Scale(app.Font, zoom);
                                    }

                                    // ApplyDpiScaling is paired with ResetFonts around each
                                    // measurement, so the shared appearance is put back before the
                                    // next column reuses it.
                                    app.ApplyDpiScaling();
                                    size = FpButton.GetPreferredSize(mg, size, app.Font,
                                                                        GetColumnLabel(rowHeaderRow, i), null,
                                                                        ButtonTextAlign.Center,
                                                                        ((ColumnHeaderRenderer)renderer).WordWrap,
                                                                        0,
                                                                        imgExpand, imgCollapse);
                                    app.ResetFonts();

                                    if (zoom != 1f)
                                    {
                                        app.Font.Dispose();
                                    }
                                }
                                else
                                {
                                    app.ApplyDpiScaling();
                                    // Other renderers on the auto-text row measure
                                    // GetColumnHeaderValue for view column i. A zoomed result is
                                    // divided by zoom and rounded up; for example, a height of 25
                                    // at zoom 1.5 becomes ceil(16.67) = 17.
                                    size = renderer.GetPreferredSize(mg, size, app, this.GetColumnHeaderValue<object>(rowHeaderRow, i), zoom);
                                    if (zoom != 1f)
                                    {
                                        // Resize to cell size measurement
                                        size = new Size((int)Math.Ceiling((float)size.Width / zoom),
                                                        (int)Math.Ceiling((float)size.Height / zoom));
                                    }
                                    app.ResetFonts();
                                }
                            }
                            else
                            {
                                app.ApplyDpiScaling();
                                // Ordinary header rows measure the header cell's Value, with the
                                // same zoom division and rounding as the branch above.
                                size = renderer.GetPreferredSize(mg, size, app, ColumnHeader.Cells[rowHeaderRow, i].Value, zoom);
                                if (zoom != 1f)
                                {
                                    // Resize to cell size measurement
                                    size = new Size((int)Math.Ceiling((float)size.Width / zoom),
                                                    (int)Math.Ceiling((float)size.Height / zoom));
                                }
                                app.ResetFonts();
                            }
                            // A zero or negative measured height is ignored. Otherwise
                            // ComputeGridLineSize, called with true, maps the content height back
                            // to a row height through the grid-line settings, and that height
                            // competes for the maximum.
                            if (size.Height > 0)
                            {
                                ComputeGridLineSize(root, rtl, style, ColumnHeaderVerticalGridLine, ColumnHeaderHorizontalGridLine,
                                                    0, size.Height, true, out width, out height);
                                pref = Math.Max((float)height, pref);
                            }
                        }
                    }
                }

                // The result is in unzoomed pixels; 0 means that no visible column produced a
                // positive height.
                return pref;
            }
            finally
            {
                mg.Dispose();
            }
        }

        /// <summary>
        /// Returns the preferred height, in pixels, of the specified row.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <returns>The preferred height, in pixels, of the row.</returns>
        public float GetPreferredRowHeight(int row)
        {
            // By default headers and spans are included, and word-wrapping renderers are not
            // excluded through useGetPreferredHeightValues.
            return GetPreferredRowHeight(row, false, false);
        }

        /// <overload cref="SheetView.GetPreferredRowHeight(System.Int32)" />
        public float GetPreferredRowHeight(int row, bool ignoreHeaders)
        {
            return GetPreferredRowHeight(row, ignoreHeaders, false);
        }

        /// <overload cref="SheetView.GetPreferredRowHeight(System.Int32)" />
        public float GetPreferredRowHeight(int row, bool ignoreHeaders, bool ignoreSpans)
        {
            // The overloads pass through ComputePreferredRowHeight,
            // ComputePreferredRowHeightWithFlags and BuildPreferredRowHeightOptions, each fixing
            // one more argument to false. Every public call therefore reaches
            // MeasurePreferredRowHeight with isPrint false and checkEditing false.
            return ComputePreferredRowHeight(row, ignoreHeaders, ignoreSpans, false);
        }

        internal float ComputePreferredRowHeight(int row, bool ignoreHeaders, bool ignoreSpans, bool useGetPreferredHeightValues)
        {
            return ComputePreferredRowHeightWithFlags(row, ignoreHeaders, ignoreSpans, useGetPreferredHeightValues, false);
        }

        internal float ComputePreferredRowHeightWithFlags(int row, bool ignoreHeaders, bool ignoreSpans, bool useGetPreferredHeightValues, bool awareOfWordWrapSetting)
        {
            return BuildPreferredRowHeightOptions(row, ignoreHeaders, ignoreSpans, useGetPreferredHeightValues, awareOfWordWrapSetting, false);
        }

        internal float BuildPreferredRowHeightOptions(int row, bool ignoreHeaders, bool ignoreSpans, bool useGetPreferredHeightValues, bool awareOfWordWrapSetting, bool isPrint)
        {
            // The method starts from IncludeAll and ORs in exclusion bits, so ignoreHeaders maps
            // to ExcludeHeaders and ignoreSpans to ExcludeSpans. MeasurePreferredRowHeight decodes
            // them again, so the boolean and flag entry points share one implementation.
            PreferredSizeRowOptions flags = PreferredSizeRowOptions.IncludeAll;
            if (ignoreHeaders)
            {
                flags |= PreferredSizeRowOptions.ExcludeHeaders;
            }

            if (ignoreSpans)
            {
                flags |= PreferredSizeRowOptions.ExcludeSpans;
            }

            return MeasurePreferredRowHeight(row, flags, useGetPreferredHeightValues, awareOfWordWrapSetting, isPrint, false);
        }

        /// <summary>
        /// Returns the preferred height, in pixels, of the specified row.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="flags">A enumeration value from PreferredSizeRowOptions.</param>
        /// <returns>The preferred height, in pixels, of the row.</returns>
        public float GetPreferredRowHeight(int row, PreferredSizeRowOptions flags)
        {
            // The caller's flags are used as given; useGetPreferredHeightValues,
            // awareOfWordWrapSetting, isPrint and checkEditing are all false.
            return MeasurePreferredRowHeight(row, flags, false, false, false, false);
        }

        /// <summary>
        /// Measures one view row in two passes: first every row-header column, then each data
        /// column up to the last non-empty column, keeping the largest grid-adjusted preferred
        /// height. ResolveColumnSpanExtent decides, column by column, whether a cell is skipped,
        /// measured on its own width, or measured as a span anchor with the span's combined width.
        /// The loop index then jumps to the span's last column.
        /// </summary>
        internal float MeasurePreferredRowHeight(int row, PreferredSizeRowOptions flags, bool useGetPreferredHeightValues, bool awareOfWordWrapSetting, bool isPrint, bool checkEditing = false)
        {
            bool ignoreHeaders = (flags & PreferredSizeRowOptions.ExcludeHeaders) != 0;
            bool ignoreSpans = (flags & PreferredSizeRowOptions.ExcludeSpans) != 0;
            bool ignoreOff = (flags & PreferredSizeRowOptions.Off) != 0;

            // The Off flag forces headers and spans to be ignored and useGetPreferredHeightValues
            // to be true, and the method then returns the current row height without measuring
            // anything.
            if (ignoreOff)
            {
                ignoreHeaders = true;
                ignoreSpans = true;
                useGetPreferredHeightValues = true;
            }

            float pref = 0;

            int width = 0, height = 0;
            int modelRow;
            StyleInfo style = new StyleInfo();

            RalraNo sp = RalraNo;
            SpreadView root = sp != null ? sp.GetRootWorkbook() : null;
            bool rtl = sp != null && sp.RightToLeft == RightToLeft.Yes;
            Appearance app = new Appearance();
            // Here the appearance is measured in both directions; the column-header method leaves
            // SizeDirection as a new Appearance sets it.
            app.SizeDirection = FarPoint.Win.Text.PreferredSizeDirection.Both;
            bool mergeScale = false;

            IRenderer renderer;
            ExtraRendererSettings extraSettings = null;

            // The row-header auto-text column is measured from GetRowLabel when its renderer is a
            // RowHeaderRenderer. When the index is -1, the last row-header column is used; for
            // example, with RowHeaderColumnCount 2, column 1 is used.
            int autoColumn = RowHeaderAutoTextIndex;
            float zoom = worksheet.ZoomFactor;
            Graphics mg = null;

            // row is a view row and modelRow the model row. modelRow drives styles, data, spans
            // and visibility; row is still used for labels, header values, the alternating-style
            // index, ResolveStyleInfo and GetRowHeight.
            modelRow = GetModelRowFromViewRow(row);

            if (autoColumn == -1)
            {
                autoColumn = RowHeaderColumnCount - 1;
            }

            Size size;
            bool bAnyProtectingCf = false;
            // bAnyProtectingCf is true when any row or column layout entry exists. It is passed as
            // skipSpans for data columns, which turns off span lookup, so every data cell is
            // measured on its own column width.
            if (rowLayout.Count > 0 || columnLayout.Count > 0)
            {
                bAnyProtectingCf = true;
            }

            int lastVisibleCol, srcColWidth;

            // Get height of current row (RalraNoDev010005)
            int currentRowHeight = GetRowHeight(row);
            // With Off, the height from GetRowHeight is returned before the Graphics is created,
            // so this early return has nothing to dispose.
            if (ignoreOff)
            {
                // No point getting preferred height.
                return currentRowHeight;
            }

            bool useMergedStyles = sp != null && (sp.LegacyBehaviors & LegacyBehaviors.Style) == 0;

            // The desktop Graphics is shared by every cell of the row and released in the finally
            // block.
            mg = Graphics.FromHwnd(IntPtr.Zero);

            SpreadSkin skin = sp?.ActiveSkin;

            try
            {
                #region row headers

                // The row-header pass is skipped when ExcludeHeaders or Off is set.
                if (!ignoreHeaders)
                {
                    // k holds the row-header column count. When a column is skipped or measured, j
                    // is moved to lastVisibleCol, and ++j then continues after the span.
                    for (int k = this.RowHeader.ColumnCount, j = 0; j < k; ++j)
                    {
                        // This returns true only when spans are ignored and the cell lies in a
                        // span; the loop then jumps past the span's last column without measuring
                        // it.
                        if (ResolveColumnSpanExtent(false, ignoreSpans, true, modelRow, j, skin, out srcColWidth, out lastVisibleCol))
                        {
                            j = lastVisibleCol;
                            continue;
                        }

                        // wwExplicitlySet starts true. It is taken from the merged style model, or
                        // on the legacy path from a ColumnHeaderRenderer's WordWrap2 (true when
                        // unset); for other renderers on the legacy path it stays true. It later
                        // sets IsPreferredSizeCached.
                        var wwExplicitlySet = true;
                        var subStyleModel = RowHeaderStyleModel as SubDefaultSheetStyleModel;
                        if (useMergedStyles && subStyleModel != null)
                        {
                            subStyleModel.GetCompositeInfo(modelRow, j, style, out wwExplicitlySet);
                            renderer = style.Renderer;
                            if (renderer == null)
                                renderer = skin != null ? skin.RowHeaderRenderer : null;
                        }
                        else
                        {
                            // Legacy path: the alternating style index is the view row modulo
                            // AltRowCount; for example, row 5 with AltRowCount 2 uses index 1.
                            RowHeaderStyleModel.GetCompositeInfo(modelRow, j, row % RowHeaderStyleModel.AltRowCount, style);
                            renderer = style.Renderer;
                            if (renderer == null)
                                renderer = skin != null ? skin.RowHeaderRenderer : null;

                            var chr = renderer as ColumnHeaderRenderer;
                            if (chr != null)
                            {
                                wwExplicitlySet = chr.WordWrap2 ?? true;
                            }
                        }

                        // The renderer is read again after conditional formatting, so a renderer
                        // from the formatted style wins, again falling back to the skin's
                        // RowHeaderRenderer.
                        ApplyConditionalFormat(modelRow, j, RowHeaderStyleModel, RowHeaderDataModel, style);
                        renderer = style.Renderer;
                        if (renderer == null)
                            renderer = skin != null ? skin.RowHeaderRenderer : null;

                        // A column is measured unless its renderer supports word wrap, has
                        // WordWrap on, and awareOfWordWrapSetting is true; TextCellType and
                        // GeneralCellType are measured regardless. For example, a word-wrapping
                        // custom renderer with awareOfWordWrapSetting true does not raise the
                        // height.
                        if (!(renderer is IWordWrapSupport && ((IWordWrapSupport)renderer).WordWrap && awareOfWordWrapSetting)
                            || renderer is TextCellType || renderer is GeneralCellType)
                        {
                            // avoid GC allocation
                            if (!style.CellPadding.IsEmpty)
                            {
                                style.CellPadding.All = 0;
                            }

                            // GetAppearance refills the shared appearance from style, and the
                            // per-cell values for direction, buttons and the word-wrap decision
                            // are then written over it.
                            style.GetAppearance(app);

                            app.RightToLeft = rtl;
                            app.DrawPrimaryButton = app.DrawSecondaryButton = true;

                            app.IsPreferredSizeCached = wwExplicitlySet;

                            if (app.Font == null)
                            {
                                if (spreadViews.Count > 0)
                                {
                                    app.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.ScaleFactor;
                                    app.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                                }
                                else
                                {
                                    app.ScaleDimensionX = ScaleDimensionX / zoom;
                                    app.Font = Control.DefaultFont;
                                }
                            }
                            else
                            {
                                app.ScaleDimensionX = ScaleDimensionX / zoom;
                            }

                            // mergeScale is true when the DPI scale differs from zoom, and only
                            // then are ApplyDpiScaling and ResetFonts called around the
                            // measurement. For example, ScaleDimensionX 1.0 with zoom 1.0 skips
                            // both, while ScaleDimensionX 1.5 with zoom 1.0 applies them.
                            mergeScale = ScaleDimensionX != zoom;

                            if (renderer != null)
                            {
                                // The column width (summed across a one-row span when spans are
                                // kept) and the current row height are multiplied by zoom and
                                // rounded up. For example, width 64 at zoom 1.25 gives 80. The
                                // renderer's result is divided by zoom again below.
                                int cellWidth = DoubleMath.CeilToInt(srcColWidth * zoom);
                                int cellHeight = DoubleMath.CeilToInt(currentRowHeight * zoom);

                                ComputeGridLineSize(root, rtl, style, RowHeaderVerticalGridLine, RowHeaderHorizontalGridLine,
                                            cellWidth, cellHeight, false, out width, out height);

                                size = new Size(width, height);

                                if (mergeScale)
                                {
                                    app.ApplyDpiScaling();
                                }

                                object valueAt = null;

                                // In the auto-text column, a RowHeaderRenderer gets GetRowLabel
                                // and other renderers get GetRowHeaderValue, both by view row.
                                // Other columns read RowHeaderDataModel by model row, and a
                                // CalcError is replaced by what CalcValueHelper.MapError returns.
                                if (j == autoColumn)
                                {
                                    valueAt = renderer is RowHeaderRenderer ? GetRowLabel(row, j) : GetRowHeaderValue<object>(row, j);
                                }
                                else
                                {
                                    valueAt = RowHeaderDataModel.GetValue(modelRow, j);
                                    var error = valueAt as GrapeCity.CalcEngine.CalcError;
                                    if (error != null)
                                    {
                                        valueAt = CalcValueHelper.MapError(error);
                                    }
                                }
                                size = renderer.GetPreferredSize(mg, size, app, valueAt, zoom);
                                if (zoom != 1f)
                                {
                                    // Resize to cell size measurement
                                    size = new Size((int)Math.Ceiling((float)size.Width / zoom),
                                                    (int)Math.Ceiling((float)size.Height / zoom));
                                }

                                if (mergeScale)
                                {
                                    app.ResetFonts();
                                }

                                // Only positive heights count; the grid-adjusted height updates
                                // the running maximum.
                                if (size.Height > 0)
                                {
                                    ComputeGridLineSize(root, rtl, style, RowHeaderVerticalGridLine, RowHeaderHorizontalGridLine,
                                                        0, size.Height, true, out width, out height);
                                    pref = Math.Max((float)height, pref);
                                }
                            }

                            // j moves to the span's last column, or stays put when there is no
                            // span, so ++j resumes after the span.
                            j = lastVisibleCol;
                        }
                    }
                }

                #endregion

                #region columns

                // Data columns are measured only when checkEditing is false, the sheet has
                // columns, and either GetNextDataRow(-1, modelRow - 1) returns modelRow or
                // styleModel.IsRowUsed(modelRow) is true. A row that fails these checks
                // contributes nothing and may fall back to the axis size at the end.
                if (!checkEditing && ColumnCount > 0 && (GetNextDataRow(-1, modelRow - 1) == modelRow || styleModel.IsRowUsed(modelRow)))
                {
                    GrapeCity.Spreadsheet.Workbook workbook = worksheet.Workbook;
                    // The loop stops at the last column that holds data or style, so columns
                    // beyond it are never measured.
                    int to = GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);
                    for (int j = 0, viewCol; j <= to; j++)
                    {
                        viewCol = GetModelColumnFromViewColumn(j);
                        // viewCol here holds the model column from
                        // GetModelColumnFromViewColumn(j). It feeds the span, data and
                        // renderer-settings lookups, while j feeds ResolveStyleInfo and GetTable.
                        if (ResolveColumnSpanExtent(bAnyProtectingCf, ignoreSpans, false, modelRow, viewCol, skin, out srcColWidth, out lastVisibleCol))
                        {
                            j = lastVisibleCol;
                            continue;
                        }

                        // srcColWidth is 0 for hidden columns, so they are passed over without
                        // measuring and without moving j.
                        if (srcColWidth != 0)
                        {
                            GrapeCity.Spreadsheet.CfExecutedResult cfResult;

                            // ResolveStyleInfo fills style and reports the conditional-format
                            // outcome in cfResult. That outcome then feeds BuildRendererSettings
                            // and, for UniversalCellType, its own GetPreferredSize call.
                            ResolveStyleInfo(row, j, style, GetTable(row, j), modelRow, viewCol, out cfResult, true);

                            // A CalcError value is replaced by what CalcValueHelper.MapError
                            // returns before it is measured.
                            var valueToUse = DataModel.GetValue(modelRow, viewCol);
                            var error = valueToUse as GrapeCity.CalcEngine.CalcError;
                            if (error != null)
                            {
                                valueToUse = CalcValueHelper.MapError(error);
                            }

                            // extraSettings is both passed by ref and reassigned from the result,
                            // so the same variable carries across columns. It reaches a renderer
                            // only through IEnhancedRenderer.GetPreferredSize.
                            extraSettings = ConditionalFormatBridge.BuildRendererSettings(cfResult, this, modelRow, viewCol, ref extraSettings);
                            renderer = style.Renderer;

                            // A cell is measured unless its renderer supports word wrap, has
                            // WordWrap on, and useGetPreferredHeightValues is true. TextCellType
                            // and GeneralCellType are always measured, and an IWordWrapSupport2
                            // with AllowGetPreferredRowHeigh set is measured too. A null renderer
                            // passes the first test and may become UniversalCellType below.
                            if (!(renderer is IWordWrapSupport && ((IWordWrapSupport)renderer).WordWrap && useGetPreferredHeightValues)
                              || renderer is TextCellType || renderer is GeneralCellType
                              || (renderer is IWordWrapSupport2 && ((IWordWrapSupport2)renderer).AllowGetPreferredRowHeigh))
                            {
                                style.GetAppearance(app);

                                app.RightToLeft = rtl;

                                app.DrawPrimaryButton = true;
                                app.DrawSecondaryButton = true;

                                // DisplayZero, NullFont and SelectionFont are copied from the
                                // sheet onto the shared appearance for every measured cell.
                                app.DisplayZero = DisplayZero;
                                app.NullFont = NullFont;

                                // On a protected sheet, a locked cell is measured with the cell's
                                // LockFont, else the sheet's LockFont, else its style font. For
                                // example, with Protect and Locked both true, no cell LockFont and
                                // a sheet LockFont set, the sheet LockFont is used.
                                if (Protect && style.Locked)
                                {
                                    if (style.LockFont != null)
                                    {
                                        app.Font = style.LockFont;
                                    }
                                    else if (LockFont != null)
                                    {
                                        app.Font = LockFont;
                                    }
                                }

                                app.SelectionFont = SelectionFont;

                                if (app.Font == null)
                                {
                                    if (spreadViews.Count > 0)
                                    {
                                        app.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.ScaleFactor;
                                        app.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                                    }
                                    else
                                    {
                                        app.ScaleDimensionX = ScaleDimensionX / zoom;
                                        app.Font = Control.DefaultFont;
                                    }
                                }
                                else
                                {
                                    app.ScaleDimensionX = ScaleDimensionX / zoom;
                                }

                                // bIsScaled marks a DPI scale that differs from zoom. It controls
                                // ApplyDpiScaling and ResetFonts here and the scale conversion
                                // around UniversalCellType.
                                bool bIsScaled = ScaleDimensionX != zoom;

                                mergeScale = bIsScaled;

                                // With no renderer and the Style legacy flag clear,
                                // UniversalCellType.Instance measures the cell; with the flag set,
                                // the renderer stays null and the cell is not measured.
                                if (renderer == null && (sp.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                                {
                                    renderer = UniversalCellType.Instance;
                                }

                                // When printing, ImageCellType cells are skipped, so images do not
                                // raise a printed row height; j still jumps to the span end.
                                if (isPrint && renderer is ImageCellType)
                                {
                                    j = lastVisibleCol;
                                    continue;
                                }

                                if (renderer != null)
                                {
                                    // As in the row-header pass, the starting size is the zoomed,
                                    // rounded-up column width and row height, adjusted for the
                                    // sheet's grid lines.
                                    int cellWidth = DoubleMath.CeilToInt(srcColWidth * zoom);
                                    int cellHeight = DoubleMath.CeilToInt(currentRowHeight * zoom);
                                    ComputeGridLineSize(root, rtl, style, VerticalGridLine, HorizontalGridLine,
                                                cellWidth, cellHeight, false, out width, out height);

                                    size = new Size(width, height);

                                    if (app.HorizontalAlignment == CellHorizontalAlignment.Distributed || app.HorizontalAlignment == CellHorizontalAlignment.Justify)
                                    {
                                        // Make wordwrap always true while preferred height calculation.
                                        app.IsPreferredSizeCached = true;
                                    }
                                    if (bIsScaled)
                                    {
                                        app.ApplyDpiScaling();
                                    }
                                    // There are three measuring routes: UniversalCellType through
                                    // a CellPaintingContext, any other IEnhancedRenderer with
                                    // extraSettings, and a plain IRenderer with the cell value.
                                    var enhanced = renderer as IEnhancedRenderer;

                                    if (enhanced != null)
                                    {
                                        UniversalCellType ic = renderer as UniversalCellType;
                                        if (ic != null)
                                        {
                                            // A SpreadWindowGraphics wraps mg for the painting
                                            // context and is disposed after the call. The
                                            // context's ZoomDpiSupport flag follows the control's
                                            // SpreadScaleMode.
                                            var g = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(mg, 0);
                                            var state = new CellPaintingContext(g, mg, this, sp.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
                                            size.Height = -size.Height;
                                            // The size is multiplied by ScaleDimensionX / zoom
                                            // before the call and by zoom / ScaleDimensionX after
                                            // it, each rounded up. For example, a width of 100
                                            // with ScaleDimensionX 1.5 and zoom 1.0 becomes 150,
                                            // and a result of 150 becomes 100 again.
                                            if (ScaleDimensionX != zoom)
                                            {
                                                size.Width = DoubleMath.CeilToInt(size.Width * ScaleDimensionX / zoom);
                                                size.Height = DoubleMath.CeilToInt(size.Height * ScaleDimensionX / zoom);
                                            }
                                            GrapeCity.Spreadsheet.HorizontalAlignment resultHorizontalAlignment; // this value is not used here.
                                            size = ic.GetPreferredSize(state, size, ref cfResult, valueToUse, out resultHorizontalAlignment);
                                            if (ScaleDimensionX != zoom)
                                            {
                                                // Revert the size to suit ScaleDimensionX.
                                                size.Width = DoubleMath.CeilToInt(size.Width * zoom / ScaleDimensionX);
                                                size.Height = DoubleMath.CeilToInt(size.Height * zoom / ScaleDimensionX);
                                            }
                                            g.Dispose();
                                        }
                                        else
                                        {
                                            size = enhanced.GetPreferredSize(mg, size, app, valueToUse, zoom, extraSettings);
                                        }
                                    }
                                    else
                                    {
                                        // Plain renderers read the value again from DataModel and
                                        // map a CalcError through CalcValueHelper.MapError, as
                                        // valueToUse was mapped.
                                        object cellValue = DataModel.GetValue(modelRow, viewCol);
                                        if (cellValue != null && cellValue is GrapeCity.CalcEngine.CalcError)
                                        {
                                            GrapeCity.CalcEngine.CalcError err = (GrapeCity.CalcEngine.CalcError)cellValue;
                                            cellValue = CalcValueHelper.MapError(err);
                                        }
                                        size = renderer.GetPreferredSize(mg, size, app, cellValue, zoom);
                                    }

                                    // Every route ends here: the zoomed size is divided by zoom
                                    // and rounded up. For example, a height of 30 at zoom 2 gives
                                    // 15.
                                    if (zoom != 1f)
                                    {
                                        // Resize to cell size measurement
                                        size = new Size((int)Math.Ceiling((float)size.Width / zoom),
                                                        (int)Math.Ceiling((float)size.Height / zoom));
                                    }

                                    if (bIsScaled)
                                    {
                                        app.ResetFonts();
                                    }

                                    // Only positive heights count; the grid-adjusted height
                                    // updates the running maximum.
                                    if (size.Height > 0)
                                    {
                                        ComputeGridLineSize(root, rtl, style, VerticalGridLine, HorizontalGridLine,
                                                            0, size.Height, true, out width, out height);
                                        pref = Math.Max((float)height, pref);
                                    }
                                }

                                // j jumps to the span's last column so the next iteration starts
                                // after the span.
                                j = lastVisibleCol;
                            }
                        }
                    }
                }

                #endregion

                // When nothing produced a height and the model row is visible, pref takes
                // RowAxisModel.GetSize(-1). A hidden row with no measured height returns 0.
                if (pref == 0f && RowAxisModel.GetVisible(modelRow))
                    pref = RowAxisModel.GetSize(-1);

                return pref;
            }
            finally
            {
                mg.Dispose();
            }
        }

        /// <summary>
        /// Gets the width of the specified cell, including the columns it spans, and the last column of its span.
        /// </summary>
        /// <param name="skipSpans">The boolean value indicating to skip the span lookup.</param>
        /// <param name="ignoreSpans">The boolean value indicating to skip cells that belong to a span.</param>
        /// <param name="isRowHeader">The boolean value indicating to scan the row header.</param>
        /// <param name="r">The model row index.</param>
        /// <param name="srcCol">The model column index.</param>
        /// <param name="skin">The <see cref="SpreadSkin" />.</param>
        /// <param name="srcColWidth">The width of the column that is being scanned.</param>
        /// <param name="lastVisibleCol">The column index that is the right end of the span of the cell.</param>
        /// <returns>True if the cell belongs to a span and is to be skipped.</returns>
        private bool ResolveColumnSpanExtent(bool skipSpans, bool ignoreSpans, bool isRowHeader, int r, int srcCol, SpreadSkin skin, out int srcColWidth, out int lastVisibleCol)
        {
            // The row-header column axis and span model are used for row headers, and the sheet's
            // axis and span model otherwise. srcColsPerLayoutColumn caps how far a span's widths
            // are summed.
            ISheetAxisModel axis = isRowHeader ? RowHeaderColumnAxisModel : ColumnAxisModel;
            ISheetSpanModel span = isRowHeader ? this.RowHeaderSpanModel : SpanModel;
            int srcColsPerLayoutColumn = isRowHeader ? RowHeader.ColumnCount : ColumnCount;
            bool skip = false;
            lastVisibleCol = srcCol;

            // A hidden column has width 0. A row-header column sized -1 takes the skin's
            // DefaultRowHeaderColumnWidth when a skin exists.
            srcColWidth = axis.GetVisible(srcCol) ? axis.GetSize(srcCol) : 0;
            if (srcColWidth == -1 && isRowHeader && skin != null)
            {
                srcColWidth = skin.DefaultRowHeaderColumnWidth;
            }
            // When skipSpans is true or the span model is empty, no lookup happens, and the method
            // returns false with lastVisibleCol equal to srcCol.
            if (skipSpans == false && !span.IsEmpty())
            {
                var cellspan = span.Find(r, srcCol);

                if (cellspan != null)
                {
                    // lastVisibleCol becomes the span's last column; for example, a span starting
                    // at column 2 with ColumnCount 3 ends at column 4.
                    lastVisibleCol = cellspan.Column + cellspan.ColumnCount - 1;
                    // With spans kept, only the anchor of a one-row span adds the widths of the
                    // span's later columns, stopping at the column count. For example, an anchor
                    // at column 2 spanning widths 60, 0 (hidden) and 40 gives 100. Other span
                    // cells keep their own width when spans are kept, and are reported as skipped
                    // when spans are ignored.
                    if (!ignoreSpans && r == cellspan.Row && srcCol == cellspan.Column && cellspan.RowCount == 1)
                    {
                        int spanSrcColWidth;
                        for (int x = cellspan.Column + 1; x <= lastVisibleCol && x < srcColsPerLayoutColumn; x++)
                        {
                            spanSrcColWidth = axis.GetVisible(x) ? axis.GetSize(x) : 0;
                            if (spanSrcColWidth == -1 && isRowHeader && skin != null)
                            {
                                spanSrcColWidth = skin.DefaultRowHeaderColumnWidth;
                            }
                            srcColWidth += spanSrcColWidth;
                        }
                    }
                    else if (ignoreSpans)
                    {
                        skip = true;
                    }
                }
            }
            return skip;
        }

        /// <summary>
        /// Computes a cell's printed width, scaled by 1 when printing to PDF and otherwise by
        /// AutoTextPrintZoomFactor. For merged cells it either reports the extra span size or asks
        /// the caller to skip the cell. It returns true only for a span cell that is not the one
        /// chosen to carry the span, and range is the span, or a 1x1 range when there is none.
        /// </summary>
        private bool ResolvePrintColumnSpan(bool isBestFit, bool isRowHeader, CellPaintingContext graphics, int row, int col,
            Dictionary<int, float> dic_x, Dictionary<int, float> dic_y, SpreadSkin skin,
            out int width, out Size span, out CellRange range
        )
        {
            var mg = graphics.Graphics;
            int viewCol = GetViewColumnFromModelColumn(col);
            span = Size.Empty;
            range = new CellRange(row, col, 1, 1);
            ISheetAxisModel columnAxis = isRowHeader ? RowHeaderColumnAxisModel : ColumnAxisModel;
            // headerWidth is the skin's default row-header column width for row headers and -1
            // otherwise or without a skin; it is the fallback size given to GetSizeOrFallback.
            int headerWidth = skin == null ? -1 : isRowHeader ? skin.DefaultRowHeaderColumnWidth : -1;
            float printToPdfForBestFitCol1 = PrintInfo.PrintToPdf ? 1f : PrintInfo.AutoTextPrintZoomFactor;
            if (isRowHeader)
            {
                width = columnAxis.GetVisible(col) ? (int)(GetSizeOrFallback(columnAxis, col, headerWidth) * printToPdfForBestFitCol1) : 0;
            }
            else
            {
                width = GetPrintColumnWidth(isBestFit, graphics, viewCol, col, printToPdfForBestFitCol1, dic_x);
            }

            // Span handling is bypassed, and only the single-cell width is returned, when any row
            // view index is set or, for data cells, when any column view index is set.
            if (!isRowHeader && Models.IsAnyColumnViewIndexSet() || Models.IsAnyRowViewIndexSet())
                return false;

            #region merge
            var rowAxis = RowAxisModel;
            var span1 = isRowHeader ? RowHeaderSpanModel : SpanModel;
            int rowCount = RowCount;
            int columnCount = ColumnCount;
            if (!span1.IsEmpty())
            {
                var cellspan = span1.Find(row, col);
                if (cellspan != null)
                {
                    range = cellspan;
                    int lastRow = cellspan.Row + cellspan.RowCount - 1, lastCol = cellspan.Column + cellspan.ColumnCount - 1;
                    int v, w;
                    // v ends at the first visible row of the span and w at the first visible
                    // column; if none is visible, each ends one past the span.
                    for (v = cellspan.Row; v <= lastRow; v++)
                    {
                        if (GetRowVisible(v))
                            break;
                    }
                    for (w = cellspan.Column; w <= lastCol; w++)
                    {
                        if (isRowHeader ? columnAxis.GetVisible(w) : GetColumnVisible(w))
                            break;
                    }

                    int dWidth;
                    // When not fitting, the cell in the first visible span row whose column lies
                    // between the span start and w carries the span. Its width becomes column w's
                    // width, and span collects the later rows' heights and later columns' widths,
                    // all times the print zoom. For example, rows 3 to 5 of 20 each at zoom 1 give
                    // span.Height 40.
                    if (!isBestFit && v == row && w >= col && cellspan.Column <= col)
                    {
                        if (isRowHeader)
                        {
                            width = columnAxis.GetVisible(w) ? (int)(GetSizeOrFallback(columnAxis, w, headerWidth) * printToPdfForBestFitCol1) : 0;
                        }
                        else
                        {
                            width = GetPrintColumnWidth(isBestFit, graphics, w, w, printToPdfForBestFitCol1, dic_x);
                        }
                        // Later rows' heights come from dic_y when it holds the row, and from the
                        // row axis otherwise; hidden rows add 0.
                        for (int h = v + 1; h <= lastRow && h < rowCount; h++)
                        {
                            span.Height += GetRowVisible(h) ? (int)((dic_y.ContainsKey(h) ? dic_y[h] : rowAxis.GetSize(h)) * printToPdfForBestFitCol1) : 0;
                        }
                        for (int q = w + 1; q <= lastCol && q < columnCount; q++)
                        {
                            if (isRowHeader)
                            {
                                dWidth = columnAxis.GetVisible(q) ? (int)(GetSizeOrFallback(columnAxis, q, headerWidth) * printToPdfForBestFitCol1) : 0;
                                span.Width += dWidth;
                            }
                            else
                            {
                                span.Width += GetPrintColumnWidth(isBestFit, graphics, q, q, printToPdfForBestFitCol1, dic_x);
                            }
                        }
                        return false;
                    }
                    else if (isBestFit && cellspan.Row == row && cellspan.Column == col && cellspan.RowCount == 1)
                    {
                        for (int x = cellspan.Column + 1; x <= lastCol && x < columnCount; x++)
                        {
                            if (isRowHeader)
                            {
                                dWidth = columnAxis.GetVisible(x) ? (int)(GetSizeOrFallback(columnAxis, x, headerWidth) * printToPdfForBestFitCol1) : 0;
                                width = width + dWidth;
                            }
                            else
                            {
                                width = width + GetPrintColumnWidth(isBestFit, graphics, x, x, printToPdfForBestFitCol1, dic_x);
                            }
                        }
                        return false;
                    }
                    else
                    {
                        // Every other cell in a span reports true so the caller skips it.
                        return true;
                    }
                }
            }
            #endregion merge
            return false;
        }

        /// <summary>
        /// A hidden view column gives 0. With BestFitCols the width comes from
        /// MeasureColumnWidthForRendering, otherwise from the column axis at col; it is then
        /// multiplied by the print zoom and truncated. For example, 75 at 0.9 gives 67.
        /// </summary>
        private int GetPrintColumnWidth(bool isBestFit, CellPaintingContext graphics, int viewCol, int col, float printZoom, Dictionary<int, float> dic_x)
        {
            if (!GetColumnVisible(viewCol))
            {
                return 0;
            }
            return (int)((PrintInfo.BestFitCols ? MeasureColumnWidthForRendering(graphics, viewCol, isBestFit, dic_x) : ColumnAxisModel.GetSize(col)) * printZoom);
        }

        /// <summary>
        /// Gets the height of the specified cell, including the rows it spans, and the last row of its span.
        /// </summary>
        /// <param name="skipSpans">The boolean value indicating to skip the span lookup.</param>
        /// <param name="ignoreSpans">The boolean value indicating to skip cells that belong to a span.</param>
        /// <param name="isColumnHeader">true if we are in column header else false</param>
        /// <param name="isColumnFooter">true if we are in column footer else false</param>
        /// <param name="r">The model row index.</param>
        /// <param name="c">The model column index.</param>
        /// <param name="skin">The <see cref="SpreadSkin" />.</param>
        /// <param name="srcRowHeight">The height of the row that is being scanned.</param>
        /// <param name="lastVisibleRow">The row index that is the bottom end of the span of the cell.</param>
        /// <returns>True if the cell belongs to a span and is to be skipped.</returns>
        private bool ResolveRowSpanExtent(bool skipSpans, bool ignoreSpans, bool isColumnHeader, bool isColumnFooter, int r, int c, SpreadSkin skin, out int srcRowHeight, out int lastVisibleRow)
        {
            // The column-header, column-footer or sheet row axis, span model and row count are
            // chosen, with the skin's default header or footer row height as the fallback.
            ISheetAxisModel axis = isColumnHeader ? ColumnHeaderRowAxisModel : isColumnFooter ? ColumnFooterRowAxisModel : RowAxisModel;
            ISheetSpanModel span = isColumnHeader ? ColumnHeaderSpanModel : isColumnFooter ? ColumnFooterSpanModel : SpanModel;
            int rowCount = isColumnHeader ? ColumnHeader.RowCount : isColumnFooter ? ColumnFooter.RowCount : RowCount;
            bool skip = false;
            lastVisibleRow = r;
            int defaultHeight = skin == null ? -1 : isColumnHeader ? skin.DefaultColumnHeaderRowHeight : isColumnFooter ? skin.DefaultColumnFooterRowHeight : -1;
            // A hidden row has height 0; a visible row is sized through GetSizeOrDefault with the
            // chosen default.
            srcRowHeight = axis.GetVisible(r) ? GetSizeOrDefault(axis, r, defaultHeight) : 0;
            if (!skipSpans && !span.IsEmpty())
            {
                var cellspan = span.Find(r, c);
                if (cellspan != null)
                {
                    lastVisibleRow = cellspan.Row + cellspan.RowCount - 1;
                    // With spans kept, only the anchor of a one-column span adds its later rows'
                    // heights, stopping at the row count. For example, an anchor spanning rows of
                    // 20, 20 and a hidden row gives 40. With spans ignored, any span cell is
                    // reported as skipped.
                    if (!ignoreSpans && cellspan.Row == r && cellspan.Column == c && cellspan.ColumnCount == 1)
                    {
                        int spanRowHeight;
                        for (int y = cellspan.Row + 1; y <= lastVisibleRow && y < rowCount; y++)
                        {
                            spanRowHeight = axis.GetVisible(y) ? GetSizeOrDefault(axis, y, defaultHeight) : 0;
                            srcRowHeight += spanRowHeight;
                        }
                    }
                    else if (ignoreSpans)
                    {
                        skip = true;
                    }
                }
            }
            return skip;
        }

        /// <summary>
        /// Gets the printed height of the specified cell and the size of the area that its span adds.
        /// </summary>
        /// <param name="isBestFit">true if the columns are measured for best fit</param>
        /// <param name="r">The model row index.</param>
        /// <param name="c">The model column index.</param>
        /// <param name="isColumnHeader">true if we are in column header else false</param>
        /// <param name="isColumnFooter">true if we are in column footer else false</param>
        /// <param name="dic_x">Dictionary containing the widths of the columns while in print.</param>
        /// <param name="skin">The <see cref="SpreadSkin" />.</param>
        /// <param name="lastVisibleRow">The printed height of the cell.</param>
        /// <param name="size">The size of the spanned area</param>
        /// <param name="cr">The cell range of the merged cells</param>
        private bool ResolvePrintRowSpan(bool isBestFit, int r, int c, bool isColumnHeader, bool isColumnFooter,
            Dictionary<int, float> dic_x, SpreadSkin skin,
            out int lastVisibleRow, out Size size, out CellRange cr)
        {
            // Header and footer rows are used as given, while sheet rows are mapped to a view row
            // for the visibility check.
            int viewRow = isColumnHeader || isColumnFooter ? r : GetViewRowFromModelRow(r);

            size = Size.Empty;
            cr = new CellRange(r, c, 1, 1);
            float printZoom = PrintInfo.PrintToPdf ? 1f : PrintInfo.AutoTextPrintZoomFactor;

            var rowHeader = (isColumnHeader ? ColumnHeaderRowAxisModel : (isColumnFooter ? ColumnFooterRowAxisModel : RowAxisModel));
            int headerHeight = skin == null ? -1 : isColumnHeader ? skin.DefaultColumnHeaderRowHeight : isColumnFooter ? skin.DefaultColumnFooterRowHeight : -1;

            // lastVisibleRow receives the printed height of row r, multiplied by printZoom and
            // truncated, or 0 when the row is hidden.
            lastVisibleRow = (isColumnHeader || isColumnFooter ? rowHeader.GetVisible(r) : GetRowVisible(viewRow)) ? (int)(GetSizeOrDefault(rowHeader, r, headerHeight) * printZoom) : 0;

            // Span handling is bypassed when any column view index is set or, for sheet rows, when
            // any row view index is set.
            if (Models.IsAnyColumnViewIndexSet() || (!isColumnHeader && !isColumnFooter && Models.IsAnyRowViewIndexSet()))
                return false;

            #region merge
            var columnAxis = ColumnAxisModel;
            var span = isColumnHeader ? ColumnHeaderSpanModel : (isColumnFooter ? ColumnFooterSpanModel : SpanModel);
            int rowCount = isColumnHeader ? ColumnHeader.RowCount : (isColumnFooter ? ColumnFooter.RowCount : RowCount);
            int columnCount = ColumnCount;
            if (!span.IsEmpty())
            {
                var cellspan = span.Find(r, c);
                if (cellspan != null)
                {
                    cr = cellspan;
                    int lastRow = cellspan.Row + cellspan.RowCount - 1, lastCol = cellspan.Column + cellspan.ColumnCount - 1;
                    int v, w;
                    // v ends at the first visible span row and w at the first visible span column,
                    // each one past the span when none is visible.
                    for (v = cellspan.Row; v <= lastRow; v++)
                    {
                        if (isColumnHeader || isColumnFooter ? rowHeader.GetVisible(v) : GetRowVisible(v))
                            break;
                    }
                    for (w = cellspan.Column; w <= lastCol; w++)
                    {
                        if (GetColumnVisible(w))
                            break;
                    }
                    // When not fitting, the cell in column w whose row lies between the span start
                    // and v carries the span. lastVisibleRow becomes row v's printed height, and
                    // size collects the later rows' heights and the later columns' widths, taking
                    // widths from dic_x when present.
                    if (!isBestFit && v >= r && cellspan.Row <= r && w == c)
                    {
                        lastVisibleRow = (isColumnHeader || isColumnFooter ? rowHeader.GetVisible(v) : GetRowVisible(v)) ? (int)(GetSizeOrDefault(rowHeader, v, headerHeight) * printZoom) : 0;
                        {
                            int height = 0;
                            for (int u = v + 1; u <= lastRow && u < rowCount; u++)
                            {
                                height = (isColumnHeader || isColumnFooter ? rowHeader.GetVisible(u) : GetRowVisible(u)) ? (int)(GetSizeOrDefault(rowHeader, u, headerHeight) * printZoom) : 0;
                                size.Height += height;
                            }
                            for (int z = w + 1; z <= lastCol && z < columnCount; z++)
                            {
                                size.Width = size.Width + (GetColumnVisible(z) ? (int)((dic_x.ContainsKey(z) ? dic_x[z] : columnAxis.GetSize(z)) * printZoom) : 0);
                            }
                        }
                        return false;
                    }
                    else if (isBestFit && cellspan.Row == r && cellspan.Column == c && cellspan.ColumnCount == 1)
                    {
                        for (int u = cellspan.Row + 1; u <= lastRow && u < rowCount; u++)
                        {
                            lastVisibleRow = lastVisibleRow + ((isColumnHeader || isColumnFooter ? rowHeader.GetVisible(u) : GetRowVisible(u)) ? (int)(GetSizeOrDefault(rowHeader, u, headerHeight) * printZoom) : 0);
                        }
                        return false;
                    }
                    else
                    {
                        // Any other span cell returns true so the caller skips it.
                        return true;
                    }
                }
            }
            #endregion merge
            return false;
        }
        #endregion
    }
}
