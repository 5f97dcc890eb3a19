/*
 * Measures how wide a sheet column must be to fit its content, both for best fit on screen and for
 * printing. MeasurePreferredColumnWidth handles the screen case. It walks the column header rows,
 * then the footer rows, then a chosen set of data rows. For each cell it resolves the style and
 * renderer, asks the renderer for a preferred size at the current zoom, and keeps the widest
 * result after grid lines are added. For printing, UpdateBestFitSpans fills columnGroupLevels and
 * rowGroupLevels with span lengths and sets bestFitSpansReady; GetPreferredPrintColumnWidth and
 * MeasureColumnWidthForRendering then read them, and ResetPrintState empties them again.
 * SavePrintInfo and RestorePrintInfo bracket a print run, and each clears the width and value
 * caches first.
 */
using System;
using GrapeCity.Spreadsheet;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport
        , IImportState
    {
        /// <summary>
        /// Returns the preferred width of view column column in unzoomed units. When singleRow is
        /// -1, it measures data rows from startRow up to endRow; otherwise it measures only
        /// singleRow. The options flags decide which headers, footers, spans, wrapped cells and
        /// hidden rows take part. ignoreTableFilters suppresses the extra width for table filter
        /// buttons, but the worksheet AutoFilter button is still counted. With the Off flag, the
        /// method returns the column's current size without measuring anything.
        /// </summary>
        internal float MeasurePreferredColumnWidth(int startRow, int endRow, int column, PreferredSizeColumnOptions options, bool ignoreTableFilters, int singleRow)
        {
            // Each exclusion is decoded once from the flags enum; Off below overrides all of them.
            bool excludeHeaders = (options & PreferredSizeColumnOptions.ExcludeHeaders) != 0;

            bool excludeFooters = (options & PreferredSizeColumnOptions.ExcludeFooters) != 0;

            bool excludeSpans = (options & PreferredSizeColumnOptions.ExcludeSpans) != 0;

            bool excludeWordWrap = (options & PreferredSizeColumnOptions.ExcludeWordWrap) != 0;

            bool isOff = (options & PreferredSizeColumnOptions.Off) != 0;

            // Off forces every exclusion on. The method still returns early at the Off check
            // inside the try block, so these assignments only matter if that early return is
            // moved.
            if (isOff)
            {
                excludeHeaders = true;

                excludeFooters = true;

                excludeSpans = true;

                excludeWordWrap = true;

                ignoreTableFilters = true;
            }

            // Running maximum over every measured cell; header, footer and data rows all feed the
            // same value.
            float maxWidth = 0f;

            StyleInfo style = new StyleInfo();

            // spread may be null here, so the lines that follow read it through null-conditional
            // access and fall back to false or null.
            RalraNo spread = RalraNo;

            SpreadView rootView = spread?.GetRootWorkbook();

            bool rightToLeft = spread?.RightToLeft == RightToLeft.Yes;

            // A single Appearance instance is reused for every cell. Each cell refills it through
            // style.GetAppearance, and the scaled fonts are reset after each measurement so they
            // do not leak into the next cell.
            Appearance appearance = new Appearance();

            appearance.workbook = worksheet.SpreadBook;

            appearance.SizeDirection = FarPoint.Win.Text.PreferredSizeDirection.Horizontal;

            bool scaled = false;

            bool scaledCell = false;

            IRenderer renderer;

            float zoom = worksheet.ZoomFactor;

            Graphics graphics = null;

            Size size;

            // Row of the column header that shows the automatic label. A value of -1 means the
            // last header row, so with 3 header rows the label row becomes row 2.
            int autoTextRow = ColumnHeaderAutoTextIndex;

            if (autoTextRow == -1)
            {
                autoTextRow = ColumnHeaderRowCount - 1;
            }

            int modelColumn, modelRow;

            bool hasLayout = false;

            // hasLayout is passed to ResolveRowSpanExtent only for data rows; header and footer
            // rows always pass false.
            if (rowLayout.UsedLength > 0 || columnLayout.UsedLength > 0)
            {
                hasLayout = true;
            }

            int spanEndRow, rowHeight;

            int cellWidth = 0;

            int cellHeight = 0;

            // Graphics created from the desktop window handle (IntPtr.Zero) for text measurement.
            // It is disposed in the finally block, which also covers the early returns.
            graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);

            SparseMatrix validationMatrix = ValidationsInternal?._a;

            // The validation lookup inside the data-row loop runs only when the validation matrix
            // exists and holds at least one element.
            bool hasValidations = validationMatrix != null && validationMatrix.ElementCount > 0;

            SpreadSkin skin = spread?.ActiveSkin;

            // Without the legacy Style behavior flag, style resolution goes through
            // SubDefaultSheetStyleModel, and a cell with no renderer falls back to
            // UniversalCellType.
            bool useStyleModel = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;

            try
            {
                // column stays in view coordinates for view-based queries such as labels, filter
                // and sort flags, and the AutoFilter range. modelColumn addresses the axis, style
                // and data models.
                modelColumn = GetModelColumnFromViewColumn(column);

                bool columnVisible = ColumnAxisModel.GetVisible(modelColumn);

                // Current column width in unzoomed units. It is the available width for wrapped
                // text, and the value returned when Off is set.
                int columnSize = ColumnAxisModel.GetSize(modelColumn);

                if (isOff)// simplified best fit opt
                {
                    return columnSize;
                }

                // When formulas are displayed, the available width doubles; for example, a 64-unit
                // column is measured against 128.
                if (((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.DisplayFormulas)
                {
                    columnSize *= 2;
                }

                if (!excludeHeaders)
                {
                    // headerRow is set to spanEndRow before each loop increment, so rows covered
                    // by a row span are visited only once, through the row that starts the span.
                    for (int headerRow = 0; headerRow < this.ColumnHeader.RowCount; headerRow++)
                    {
                        // A true result skips this header row and resumes after spanEndRow.
                        // Otherwise the call supplies the rowHeight and spanEndRow used in the
                        // measurement below.
                        if (ResolveRowSpanExtent(false, excludeSpans, true, false, headerRow, modelColumn, skin, out rowHeight, out spanEndRow))
                        {
                            headerRow = spanEndRow;

                            continue;
                        }

                        bool wordWrap = true;

                        var headerStyleModel = ColumnHeaderStyleModel;

                        if (useStyleModel && headerStyleModel is SubDefaultSheetStyleModel)
                        {
                            (headerStyleModel as SubDefaultSheetStyleModel).GetCompositeInfo(headerRow, modelColumn, style, out wordWrap);

                            renderer = style.Renderer ?? skin?.ColumnHeaderRenderer;
                        }
                        else
                        {
                            // The legacy path selects the alternating style by row index. With 2
                            // alternating styles, header row 3 uses index 1.
                            headerStyleModel.GetCompositeInfo(headerRow, modelColumn, headerRow % ColumnHeaderStyleModel.AltRowCount, style);

                            renderer = style.Renderer ?? skin?.ColumnHeaderRenderer;

                            if (renderer is ColumnHeaderRenderer)
                            {
                                // A ColumnHeaderRenderer whose WordWrap2 is unset counts as
                                // wrapping. Any other renderer wraps only if it implements
                                // IWordWrapSupport and reports WordWrap.
                                wordWrap = (renderer as ColumnHeaderRenderer).WordWrap2 ?? true;
                            }
                            else
                            {
                                wordWrap = renderer is IWordWrapSupport && (renderer as IWordWrapSupport).WordWrap;
                            }
                        }

                        this.ApplyConditionalFormat(headerRow, modelColumn, ColumnHeaderStyleModel, ColumnHeaderDataModel, style);

                        // Non-empty padding is zeroed so that padding does not add to the measured
                        // header width.
                        if (!style.CellPadding.IsEmpty)
                        {
                            style.CellPadding.All = 0;
                        }

                        // With ExcludeWordWrap, a wrapping header row contributes nothing; its
                        // width depends on the column width rather than on its text.
                        if (wordWrap && excludeWordWrap)
                        {
                            continue;
                        }

                        style.GetAppearance(appearance);

                        appearance.IsPreferredSizeCached = wordWrap;

                        appearance.RightToLeft = rightToLeft;

                        appearance.DrawSecondaryButton = appearance.DrawPrimaryButton = true;

                        // When the style gives no font, the font and scale factor come from the
                        // owner of the first attached view. With no attached view,
                        // Control.DefaultFont is used, and the scale is the sheet scale divided by
                        // zoom.
                        if (appearance.Font == null)
                        {
                            if (this.spreadViews.Count > 0)
                            {
                                appearance.ScaleDimensionX = ((SpreadView)this.spreadViews[0]).Owner.ScaleFactor;

                                appearance.Font = ((SpreadView)this.spreadViews[0]).Owner.Font;
                            }
                            else
                            {
                                appearance.ScaleDimensionX = this.ScaleDimensionX / zoom;

                                appearance.Font = Control.DefaultFont;
                            }
                        }
                        else
                        {
                            appearance.ScaleDimensionX = this.ScaleDimensionX / zoom;
                        }

                        // scaled is true when the sheet scale differs from the zoom. In that case
                        // the appearance is DPI-scaled just before measuring and its fonts are
                        // reset right after.
                        scaled = this.ScaleDimensionX != zoom;

                        if (renderer == null)
                        {
                            headerRow = spanEndRow;

                            continue;
                        }

                        // Filter and sort states are set so that the header is measured in the
                        // state that shows those indicators.
                        if (GetColumnAllowFilter(column))
                        {
                            appearance.FilterState = FilterState.FilterInactive;
                        }

                        if (GetColumnAllowAutoSort(column))
                        {
                            appearance.SortState = SortState.Unsorted;
                        }

                        // Wrapped text is measured against the current column width, while
                        // unwrapped text gets 10000 so its width is not constrained. For example,
                        // 64 at zoom 1.5 gives 96, and unwrapped text at zoom 1.5 gives 15000.
                        int availableWidth = DoubleMath.CeilToInt((wordWrap ? columnSize : 10000) * zoom);

                        int availableHeight = DoubleMath.CeilToInt(rowHeight * zoom);

                        // The final flag is false here, where the available area becomes the size
                        // handed to the renderer. It is true after measuring, where the measured
                        // width becomes the width counted toward the maximum.
                        ComputeGridLineSize(rootView, rightToLeft, style, ColumnHeaderVerticalGridLine, ColumnHeaderHorizontalGridLine, availableWidth, availableHeight, false, out cellWidth, out cellHeight);

                        // A hidden column passes zero width to the renderer but keeps the cell
                        // height.
                        size = new Size(columnVisible ? cellWidth : 0, cellHeight);

                        bool wrapText = renderer is IWordWrapSupport && (renderer as IWordWrapSupport).WordWrap && !excludeWordWrap;

                        if (scaled)
                        {
                            appearance.ApplyDpiScaling();
                        }

                        object headerValue = null;

                        // Only the automatic label row shows generated text. A
                        // ColumnHeaderRenderer gets the column label; other renderers get the
                        // header value. The remaining rows read the header data model directly.
                        if (headerRow == autoTextRow)
                        {
                            headerValue = renderer is ColumnHeaderRenderer ? GetColumnLabel(headerRow, column) : this.GetColumnHeaderValue<object>(headerRow, column);
                        }
                        else
                        {
                            headerValue = ColumnHeaderDataModel.GetValue(headerRow, modelColumn);

                            // Formula errors are replaced by their display form before measuring,
                            // so the error text is what gets sized.
                            if (headerValue != null && headerValue is GrapeCity.CalcEngine.CalcError)
                            {
                                GrapeCity.CalcEngine.CalcError headerError = (GrapeCity.CalcEngine.CalcError)headerValue;

                                headerValue = CalcValueHelper.MapError(headerError);
                            }
                        }

                        // The renderer measures in zoomed pixels.
                        size = renderer.GetPreferredSize(graphics, size, appearance, headerValue, zoom);

                        if (zoom != 1f)
                        {
                            // Converts the size back to unzoomed units and rounds up. For example,
                            // 150 pixels at zoom 1.5 becomes 100.
                            size = new Size((int)System.Math.Ceiling(size.Width / zoom), (int)System.Math.Ceiling(size.Height / zoom));
                        }

                        if (scaled)
                        {
                            appearance.ResetFonts();
                        }

                        // A renderer reporting no width leaves the maximum unchanged.
                        if (size.Width <= 0)
                        {
                            headerRow = spanEndRow;

                            continue;
                        }

                        ComputeGridLineSize(rootView, rightToLeft, style, ColumnHeaderVerticalGridLine, ColumnHeaderHorizontalGridLine, size.Width, 0, true, out cellWidth, out cellHeight);

                        maxWidth = System.Math.Max(cellWidth, maxWidth);

                        headerRow = spanEndRow;
                    }
                }

                if (!excludeFooters)
                {
                    // Footer rows follow the same sequence as the header rows, but use the footer
                    // style, data, renderer and grid line settings, and have no automatic label
                    // row.
                    for (int footerRow = 0; footerRow < this.ColumnFooter.RowCount; footerRow++)
                    {
                        // When ExcludeSpans is set and the footer span model has a span at this
                        // footer row and view column, the row is skipped. In every other case it
                        // is measured.
                        if (ColumnFooterSpanModel.IsEmpty() || !excludeSpans || ColumnFooterSpanModel.Find(footerRow, column) == null)
                        {
                            if (ResolveRowSpanExtent(false, excludeSpans, false, true, footerRow, modelColumn, skin, out rowHeight, out spanEndRow))
                            {
                                footerRow = spanEndRow;

                                continue;
                            }

                            bool footerWordWrap = true;

                            if (useStyleModel && ColumnFooterStyleModel is SubDefaultSheetStyleModel)
                            {
                                (ColumnFooterStyleModel as SubDefaultSheetStyleModel).GetCompositeInfo(footerRow, modelColumn, style, out footerWordWrap);

                                renderer = style.Renderer ?? skin?.ColumnFooterRenderer;
                            }
                            else
                            {
                                ColumnFooterStyleModel.GetCompositeInfo(footerRow, modelColumn, footerRow % ColumnFooterStyleModel.AltRowCount, style);

                                renderer = style.Renderer ?? skin?.ColumnFooterRenderer;

                                if (renderer is ColumnHeaderRenderer)
                                {
                                    footerWordWrap = (renderer as ColumnHeaderRenderer).WordWrap2 ?? true;
                                }
                                else
                                {
                                    footerWordWrap = renderer is IWordWrapSupport && (renderer as IWordWrapSupport).WordWrap;
                                }
                            }

                            this.ApplyConditionalFormat(footerRow, modelColumn, ColumnFooterStyleModel, ColumnFooterDataModel, style);

                            if (!style.CellPadding.IsEmpty)
                            {
                                style.CellPadding.All = 0;
                            }

                            // A wrapping footer row is skipped under ExcludeWordWrap; it moves on
                            // to the next row without applying spanEndRow.
                            if (footerWordWrap && excludeWordWrap)
                            {
                                continue;
                            }

                            style.GetAppearance(appearance);

                            appearance.IsPreferredSizeCached = footerWordWrap;

                            appearance.RightToLeft = rightToLeft;

                            appearance.DrawSecondaryButton = appearance.DrawPrimaryButton = true;

                            if (appearance.Font == null)
                            {
                                if (this.spreadViews.Count > 0)
                                {
                                    appearance.ScaleDimensionX = ((SpreadView)this.spreadViews[0]).Owner.ScaleFactor;

                                    appearance.Font = ((SpreadView)this.spreadViews[0]).Owner.Font;
                                }
                                else
                                {
                                    appearance.ScaleDimensionX = this.ScaleDimensionX / zoom;

                                    appearance.Font = Control.DefaultFont;
                                }
                            }
                            else
                            {
                                appearance.ScaleDimensionX = this.ScaleDimensionX / zoom;
                            }

                            scaled = this.ScaleDimensionX != zoom;

                            if (renderer == null)
                            {
                                footerRow = spanEndRow;

                                continue;
                            }

                            // Same rule as for headers: wrapped text gets the column width, and
                            // unwrapped text gets 10000, both scaled by zoom.
                            int footerWidth = DoubleMath.CeilToInt((footerWordWrap ? columnSize : 10000) * zoom);

                            int footerHeight = DoubleMath.CeilToInt(rowHeight * zoom);

                            ComputeGridLineSize(rootView, rightToLeft, style, ColumnFooterVerticalGridLine, ColumnFooterHorizontalGridLine, footerWidth, footerHeight, false, out cellWidth, out cellHeight);

                            size = new Size(columnVisible ? cellWidth : 0, cellHeight);

                            if (scaled)
                            {
                                appearance.ApplyDpiScaling();
                            }

                            // Footers have no automatic text row; every footer value comes from
                            // the footer data model, with formula errors mapped to display text.
                            object footerValue = ColumnFooterDataModel.GetValue(footerRow, modelColumn);

                            if (footerValue != null && footerValue is GrapeCity.CalcEngine.CalcError)
                            {
                                GrapeCity.CalcEngine.CalcError footerError = (GrapeCity.CalcEngine.CalcError)footerValue;

                                footerValue = CalcValueHelper.MapError(footerError);
                            }

                            size = renderer.GetPreferredSize(graphics, size, appearance, footerValue, zoom);

                            if (zoom != 1f)
                            {
                                size = new Size((int)System.Math.Ceiling(size.Width / zoom), (int)System.Math.Ceiling(size.Height / zoom));
                            }

                            if (scaled)
                            {
                                appearance.ResetFonts();
                            }

                            if (size.Width <= 0)
                            {
                                footerRow = spanEndRow;

                                continue;
                            }

                            ComputeGridLineSize(rootView, rightToLeft, style, ColumnFooterVerticalGridLine, ColumnFooterHorizontalGridLine, size.Width, 0, true, out cellWidth, out cellHeight);

                            maxWidth = System.Math.Max(cellWidth, maxWidth);

                            footerRow = spanEndRow;
                        }
                    }
                }

                // A sheet without data rows returns the header and footer maximum. If that is zero
                // for a visible column, the default column size from GetSize(-1) is returned
                // without the formula doubling applied at the end of the method.
                if (RowCount == 0)
                {
                    if (maxWidth == 0f && ColumnAxisModel.GetVisible(modelColumn))
                    {
                        maxWidth = ColumnAxisModel.GetSize(-1);
                    }

                    return maxWidth;
                }

                // Last row holding either data or style; -1 means no such row.
                int lastRow = GetLastNonEmptyRow(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);

                bool hasColumnStyle = HasDirectStyle(-1, modelColumn);

                // A column-level style with no other content still lets row 0 be considered, so
                // the styled empty cell can be measured.
                if (hasColumnStyle && lastRow == -1)
                {
                    lastRow = 0;
                }

                ArrayList rows = new ArrayList();

                // When singleRow is -1, two ascending row streams are merged: rows returned by
                // GetNextDataRow and rows returned by GetNextRowInColumnWithData. Both start after
                // startRow - 1 and stop at rowLimit.
                if (singleRow == -1)
                {
                    if (lastRow > -1)
                    {
                        int firstRow = startRow >= 0 ? startRow - 1 : -1;

                        int nextDataRow = firstRow, nextColumnDataRow = firstRow;

                        nextDataRow = GetNextDataRow(modelColumn, nextDataRow);

                        nextColumnDataRow = GetNextRowInColumnWithData(modelColumn, nextColumnDataRow);

                        // endRow of zero or less means the last sheet row.
                        int rowLimit = endRow > 0 ? endRow : RowCount - 1;

                        int currentRow = -1;

                        // For example, if the streams yield 2 and 5, currentRow becomes 5. Row 2
                        // is added because it lies below 5, then row 5 is added, and only the
                        // column stream advances past 5. The next pass continues from the larger
                        // of the remaining rows.
                        while ((nextDataRow != -1 || nextColumnDataRow != -1) && currentRow < rowLimit)
                        {
                            // At least one stream is not -1 here, so currentRow is a real row
                            // clamped to rowLimit.
                            currentRow = System.Math.Min(rowLimit, System.Math.Max(nextDataRow, nextColumnDataRow));

                            if (nextDataRow != currentRow)
                            {
                                while (nextDataRow != -1 && nextDataRow < currentRow)
                                {
                                    rows.Add(nextDataRow);

                                    nextDataRow = GetNextDataRow(modelColumn, nextDataRow);
                                }
                            }
                            else
                            {
                                while (nextColumnDataRow != -1 && nextColumnDataRow < currentRow)
                                {
                                    rows.Add(nextColumnDataRow);

                                    nextColumnDataRow = GetNextRowInColumnWithData(modelColumn, nextColumnDataRow);
                                }
                            }

                            rows.Add(currentRow);

                            // Each stream that reached or passed currentRow continues from
                            // currentRow, so the next pass starts strictly after it.
                            if (nextDataRow != -1 && nextDataRow <= currentRow)
                            {
                                nextDataRow = GetNextDataRow(modelColumn, currentRow);
                            }

                            if (nextColumnDataRow != -1 && nextColumnDataRow <= currentRow)
                            {
                                nextColumnDataRow = GetNextRowInColumnWithData(modelColumn, currentRow);
                            }
                        }
                    }

                    // With a column-level style, one row not already listed is added so an empty
                    // styled cell is measured too. Nothing is added if every sheet row is listed,
                    // and row 0 is added if the list is empty.
                    if (hasColumnStyle)
                    {
                        int lowRow = 0;

                        int highRow = RowCount - 1;

                        if (highRow >= 0)
                        {
                            if (rows.Count > 0)
                            {
                                if (rows.Count != RowCount)
                                {
                                    int lowIndex = 0;

                                    int highIndex = rows.Count - 1;

                                    // Walks inward while the list ends match consecutive rows from
                                    // both ends. With RowCount 10 and rows [0,1,5,9]: the first
                                    // step matches 0 and 9, the second stops at 5 versus 8. Low
                                    // row 1 is already present, so row 8 is added.
                                    while (lowRow == (int)rows[lowIndex] && highRow == (int)rows[highIndex] && lowIndex < highIndex)
                                    {
                                        lowRow++;

                                        highRow--;

                                        lowIndex++;

                                        highIndex--;
                                    }

                                    if (lowRow != (int)rows[lowIndex])
                                    {
                                        rows.Add(lowRow);
                                    }
                                    else if (highRow != (int)rows[highIndex])
                                    {
                                        rows.Add(highRow);
                                    }
                                }
                            }
                            else
                            {
                                rows.Add(0);
                            }
                        }
                    }
                }
                else
                {
                    // A single requested row skips the scan entirely and is measured even if it is
                    // empty.
                    rows.Add(singleRow);
                }

                ExtraRendererSettings rendererSettings = null;

                List<int> filterButtonRows = new List<int>();

                // Collects the first rows of tables whose header row and filter button are
                // visible. Only tables overlapping this column (or the single requested cell) are
                // considered.
                if (!ignoreTableFilters && this.tableRanges3.TableCount > 0)
                {
                    List<ITableRange> tables = null;

                    if (singleRow != -1)
                    {
                        tables = this.tableRanges3.Find(singleRow, modelColumn, 1, 1);
                    }
                    else
                    {
                        tables = this.tableRanges3.Find(-1, modelColumn, -1, 1);
                    }

                    if (tables != null)
                    {
                        for (int i = 0; i < tables.Count; i++)
                        {
                            TableView table = tables[i] as TableView;

                            if (table != null && table.HeaderRowVisible && table.FilterButtonVisible)
                            {
                                filterButtonRows.Add(table.DataRange.Row);
                            }
                        }

                        if (filterButtonRows.Count > 0)
                        {
                            filterButtonRows.Sort();
                        }
                    }
                }

                // The worksheet AutoFilter adds its first row when its column range covers this
                // view column. This happens even when table filters are ignored.
                var autoFilter = this.Worksheet.AutoFilter;

                if (autoFilter is not null)
                {
                    var filterRange = autoFilter.Range;

                    if (filterRange.Column <= column && column <= filterRange.Column2)
                    {
                        filterButtonRows.Add(filterRange.Row);
                    }
                }

                var dataModel = this.DataModel;

                // The reference style decides whether displayed formulas are written in A1 or R1C1
                // form.
                var isA1 = this.worksheet.BookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;

                var displayFormulas = ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.DisplayFormulas;

                // The filter button allowance is added at most once per column, however many
                // listed rows carry a button.
                var filterButtonAdded = false;

                var workbook = worksheet.SpreadBook;

                foreach (int listedRow in rows)
                {
                    modelRow = listedRow;

                    // Data rows hidden by spans or layout are skipped without measuring.
                    if (ResolveRowSpanExtent(hasLayout, excludeSpans, false, false, modelRow, modelColumn, skin, out rowHeight, out spanEndRow))
                    {
                        continue;
                    }

                    // A zero-height row counts only when the IncludeHidden flag is set.
                    if (rowHeight == 0 && (options & PreferredSizeColumnOptions.IncludeHidden) == 0)
                    {
                        continue;
                    }

                    // Group rows of a grouped data model do not contribute to the width.
                    if (dataModel is IGroupSupport && (dataModel as IGroupSupport).IsGroup(modelRow))
                    {
                        continue;
                    }

                    int viewRow = this.GetViewRowFromModelRow(modelRow);

                    // Resolves the full style for the cell, including conditional formats.
                    // cfResult provides the renderer and any function visualizer used below.
                    style = this.ResolveStyleInfo(viewRow, column, style, this.GetTable(viewRow, column), modelRow, modelColumn, out CfExecutedResult cfResult, true);

                    object value;

                    bool showsFormula = false;

                    // With formulas displayed, a cell whose expression is not shared is measured
                    // as "=" followed by its formula text. Other cells are measured by their
                    // value.
                    if (displayFormulas)
                    {
                        var expression = this.Worksheet.GetExpression2(modelRow, modelColumn, out var isShared);

                        if (expression is not null && !isShared)
                        {
                            value = "=" + this.Worksheet.GetFormula(modelRow, modelColumn, expression, asA1Style: isA1);

                            showsFormula = true;
                        }
                        else
                        {
                            value = dataModel.GetValue(modelRow, modelColumn);
                        }
                    }
                    else
                    {
                        value = dataModel.GetValue(modelRow, modelColumn);
                    }

                    // If IFunctionVisualizer is registered and it doesn't need to show a formula result, a column width should not be counted.
                    var visualizer = cfResult.FunctionVisualizer;

                    if (!showsFormula && visualizer is not null && visualizer.IsVisual && !visualizer.IsShowCell(value))
                    {
                        continue;
                    }
                    // Renderer settings are derived from the conditional format result, and the
                    // same instance is passed back by ref for reuse on the next row.
                    rendererSettings = ConditionalFormatBridge.BuildRendererSettings(cfResult, this, modelRow, modelColumn, ref rendererSettings);

                    AppearanceStyleInfo invalidStyle = null;

                    // Looks up the validation actions stored for this cell to find a style for
                    // invalid values.
                    if (hasValidations)
                    {
                        if (validationMatrix[modelRow, modelColumn] is List<ConditionalAction> actions && actions.Count > 0)
                        {
                            var actionCount = actions.Count;

                            // The list is searched from the end, so the last matching action
                            // supplies the invalid cell style.
                            for (var k = actionCount - 1; k >= 0; k--)
                            {
                                var action = actions[k];

                                if (action._a == LayoutMode.Flexible)
                                {
                                    invalidStyle = (action._b as IInvalidStyleSource).InvalidCellStyle;

                                    break;
                                }
                            }
                        }
                    }

                    if (invalidStyle is not null)
                    {
                        style.m_p(invalidStyle);
                    }

                    // The renderer comes from the resolved format rather than from the style
                    // object.
                    renderer = StyleBridge.GetRenderer(ref cfResult.Format);

                    // Under ExcludeWordWrap, wrapping data cells are skipped just like wrapping
                    // header and footer cells.
                    if (renderer is IWordWrapSupport && (renderer as IWordWrapSupport).WordWrap && excludeWordWrap)
                    {
                        continue;
                    }

                    style.GetAppearance(appearance);

                    appearance.RightToLeft = rightToLeft;

                    appearance.DrawPrimaryButton = true;

                    appearance.DrawSecondaryButton = true;

                    appearance.DisplayZero = DisplayZero;

                    appearance.DrawEditButton = true;

                    appearance.NullFont = NullFont;

                    // On a protected sheet, a locked cell uses its own LockFont, or else the sheet
                    // LockFont.
                    if (Protect && style.Locked)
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

                    appearance.SelectionFont = SelectionFont;

                    if (appearance.Font == null)
                    {
                        if (this.spreadViews.Count > 0)
                        {
                            appearance.ScaleDimensionX = ((SpreadView)this.spreadViews[0]).Owner.ScaleFactor;

                            appearance.Font = ((SpreadView)this.spreadViews[0]).Owner.Font;
                        }
                        else
                        {
                            appearance.ScaleDimensionX = this.ScaleDimensionX / zoom;

                            appearance.Font = Control.DefaultFont;
                        }
                    }
                    else
                    {
                        appearance.ScaleDimensionX = this.ScaleDimensionX / zoom;
                    }

                    scaledCell = this.ScaleDimensionX != zoom;

                    scaled = scaledCell;

                    // A cell with no renderer is measured by UniversalCellType when the style
                    // model is in use. Formula errors are mapped to display text only on the other
                    // branch; UniversalCellType receives the raw value.
                    if (renderer == null && useStyleModel)
                    {
                        renderer = UniversalCellType.Instance;
                    }
                    else if (value != null && value is GrapeCity.CalcEngine.CalcError)
                    {
                        GrapeCity.CalcEngine.CalcError valueError = (GrapeCity.CalcEngine.CalcError)value;

                        value = CalcValueHelper.MapError(valueError);
                    }

                    if (renderer != null)
                    {
                        // Data cells are always measured against the current column width; the
                        // 10000 no-wrap width used for headers and footers does not apply here.
                        int dataWidth = DoubleMath.CeilToInt(columnSize * zoom);

                        int dataHeight = DoubleMath.CeilToInt(rowHeight * zoom);

                        ComputeGridLineSize(rootView, rightToLeft, style, VerticalGridLine, HorizontalGridLine, dataWidth, dataHeight, false, out cellWidth, out cellHeight);

                        size = new Size(columnVisible ? cellWidth : 0, cellHeight);

                        if (scaled)
                        {
                            appearance.ApplyDpiScaling();
                        }

                        if (renderer is IEnhancedRenderer enhancedRenderer)
                        {
                            if (renderer is UniversalCellType universalCellType)
                            {
                                // UniversalCellType measures through a painting context bound to
                                // the same screen graphics and to this cell's model row and
                                // column.
                                var windowGraphics = new global::GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 0);

                                var paintContext = new CellPaintingContext(windowGraphics, graphics, this, spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);

                                paintContext.Column = modelColumn;

                                paintContext.Row = modelRow;

                                size.Width = -size.Width;

                                // Converts the size into the sheet scale before measuring and back
                                // afterwards. With zoom 1.5 and scale 1.0, a width of -96 becomes
                                // -64; a measured 80 becomes 120, and the zoom division below
                                // turns it back into 80.
                                if (this.ScaleDimensionX != zoom)
                                {
                                    size.Width = DoubleMath.CeilToInt(size.Width * this.ScaleDimensionX / zoom);

                                    size.Height = DoubleMath.CeilToInt(size.Height * this.ScaleDimensionX / zoom);
                                }

                                size = universalCellType.GetPreferredSize(paintContext, size, ref cfResult, value, out _);

                                if (this.ScaleDimensionX != zoom)
                                {
                                    size.Width = DoubleMath.CeilToInt(size.Width * zoom / this.ScaleDimensionX);

                                    size.Height = DoubleMath.CeilToInt(size.Height * zoom / this.ScaleDimensionX);
                                }

                                // Only the wrapper is disposed here; the underlying graphics is
                                // disposed once in the finally block.
                                windowGraphics.Dispose();
                            }
                            else
                            {
                                size = enhancedRenderer.GetPreferredSize(graphics, size, appearance, value, zoom, rendererSettings);
                            }
                        }
                        else
                        {
                            size = renderer.GetPreferredSize(graphics, size, appearance, value, zoom);
                        }

                        if (zoom != 1f)
                        {
                            size = new Size((int)System.Math.Ceiling(size.Width / zoom), (int)System.Math.Ceiling(size.Height / zoom));
                        }

                        if (scaled)
                        {
                            appearance.ResetFonts();
                        }

                        // Grid lines are added to the measured width before it competes with the
                        // running maximum.
                        if (size.Width > 0)
                        {
                            ComputeGridLineSize(rootView, rightToLeft, style, VerticalGridLine, HorizontalGridLine, size.Width, 0, true, out cellWidth, out cellHeight);

                            maxWidth = System.Math.Max(cellWidth, maxWidth);
                        }
                    }

                    // The first listed row that is a filter button row adds 17 to the width found
                    // so far. For example, 80 becomes 97; later rows can still raise the maximum.
                    if (filterButtonAdded || !filterButtonRows.Contains(listedRow))
                    {
                        continue;
                    }

                    maxWidth += 17;

                    filterButtonAdded = true;
                }

                // A visible column with no measurable content falls back to the default column
                // size, doubled when formulas are displayed.
                if (maxWidth == 0f && ColumnAxisModel.GetVisible(modelColumn))
                {
                    maxWidth = ColumnAxisModel.GetSize(-1) * (((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.DisplayFormulas ? 2 : 1);
                }
            }
            finally
            {
                graphics.Dispose();
            }

            return maxWidth;
        }

        /// <summary>
        /// Collects the span lengths of the sheet columns and rows used by the best-fit column width when printing.
        /// </summary>
        internal void UpdateBestFitSpans()
        {
            // Both maps are cleared on every call. When span best fit is off, bestFitSpansReady
            // still becomes true with empty maps, so span lookups fall back to a length of 1.
            this.rowGroupLevels.Clear();

            this.columnGroupLevels.Clear();

            if (this.PrintInfo.BestFitWithSpan)
            {
                bool showColumnHeader = this.printInfo.GetShowColumnHeader(this.ColumnHeaderVisible);

                bool showColumnFooter = this.printInfo.GetShowColumnFooter(this.ColumnFooterVisible);

                bool showRowHeader = this.printInfo.GetShowRowHeader(this.RowHeaderVisible);

                // Span lengths are collected only when no custom view ordering is set for that
                // axis.
                bool columnIndexSet = this.Models.IsAnyColumnViewIndexSet();

                bool rowIndexSet = this.Models.IsAnyRowViewIndexSet();

                if (!columnIndexSet)
                {
                    List<ISheetSpanModel> columnSpanModels = SpanCalculator.GetColumnSpanModels(this);

                    // ClearSpanColumns is expected to fill columnGroupLevels with the spanned
                    // columns; each of those keys then receives its span length.
                    SpanCalculator.ClearSpanColumns(columnSpanModels, this.columnGroupLevels);

                    if (this.columnGroupLevels.Count > 0)
                    {
                        // The keys are copied into an array first, because assigning values while
                        // enumerating Keys would invalidate the enumeration.
                        int[] columns = new int[this.columnGroupLevels.Count];

                        this.columnGroupLevels.Keys.CopyTo(columns, 0);

                        foreach (int col in columns)
                        {
                            this.columnGroupLevels[col] = SpanCalculator.GetColumnSpanLength(col, columnSpanModels);
                        }
                    }
                }

                if (!rowIndexSet)
                {
                    List<ISheetSpanModel> rowSpanModels = SpanCalculator.GetRowSpanModels(this);

                    SpanCalculator.ClearSpanRows(rowSpanModels, this.rowGroupLevels);

                    if (this.rowGroupLevels.Count > 0)
                    {
                        // Same pattern for rows: the keys are copied before their values are
                        // replaced with row span lengths.
                        int[] rowKeys = new int[this.rowGroupLevels.Count];

                        this.rowGroupLevels.Keys.CopyTo(rowKeys, 0);

                        foreach (int r in rowKeys)
                        {
                            this.rowGroupLevels[r] = SpanCalculator.GetRowSpanLength(r, rowSpanModels);
                        }
                    }
                }
            }

            bestFitSpansReady = true;
        }

        /// <summary>
        /// Keeps a full clone of the print settings so that RestorePrintInfo can bring back the
        /// range and print type after printing.
        /// </summary>
        internal void SavePrintInfo()
        {
            this.ClearPrintCaches();
            if (this.printInfo != null)
            {
                this.printInfoCopy = (PrintInfo)this.printInfo.Clone();
            }
        }
        /// <summary>
        /// Only the column and row range and the print type are copied back; every other PrintInfo
        /// change made since SavePrintInfo remains in place.
        /// </summary>
        internal void RestorePrintInfo()
        {
            this.ClearPrintCaches();
            if (this.printInfoCopy != null)
            {
                this.printInfo.ColStart = this.printInfoCopy.ColStart;
                this.printInfo.ColEnd = this.printInfoCopy.ColEnd;
                this.printInfo.RowStart = this.printInfoCopy.RowStart;
                this.printInfo.RowEnd = this.printInfoCopy.RowEnd;
                this.printInfo.PrintType = this.printInfoCopy.PrintType;
            }
        }
        /// <summary>
        /// Drops cached column widths and print values so the next measurement recomputes them.
        /// </summary>
        internal void ClearPrintCaches()
        {
            cachedColumnWidths.Clear();

            cachedPrintValues.Clear();
        }
        /// <summary>
        /// Clears the span maps and the ready flag, so span lookups are recomputed until
        /// UpdateBestFitSpans runs again, and resets the active view layout. RalraNo and its
        /// ActiveView are dereferenced directly here.
        /// </summary>
        internal void ResetPrintState()
        {
            this.rowGroupLevels.Clear();
            this.columnGroupLevels.Clear();
            this.bestFitSpansReady = false;
            this.RalraNo.ActiveView.ResetLayout();
        }
        /// <summary>
        /// Measures a column for printing on the given graphics. The shared width cache is used
        /// only after UpdateBestFitSpans has run; otherwise each call gets a fresh dictionary, so
        /// nothing is retained between calls.
        /// </summary>
        public float GetPreferredPrintColumnWidth(System.Drawing.Graphics g, int column)
        {
            Dictionary<int, float> widthCache = null;

            if (this.bestFitSpansReady)
            {
                widthCache = this.cachedColumnWidths;
            }
            else
            {
                widthCache = new Dictionary<int, float>();
            }

            var windowGraphics = new global::GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(g, 96);

            CellPaintingContext paintContext = new CellPaintingContext(windowGraphics, g, this, true, null, false);

            paintContext.IsPrintMode = true;

            float zoomFactor = this.PrintInfo.EffectiveZoomFactor;

            // A zero effective zoom leaves the painting context's own zoom unchanged.
            if (zoomFactor != 0)
            {
                paintContext.ZoomFactorIncludeDpi = zoomFactor;
            }

            // Spans count only when the print settings enable best fit with spans.
            return this.MeasureColumnWidthForRendering(paintContext, column, !this.PrintInfo.BestFitWithSpan, widthCache);
        }
        /// <summary>
        /// Returns the width of column measured with MeasureColumnWidth. When spans are considered,
        /// the columns covered by its span are measured first, from the far end back to column.
        /// </summary>
        internal float MeasureColumnWidthForRendering(CellPaintingContext context, int column, bool ignoreSpans, Dictionary<int, float> cache)
        {
            Graphics graphics = context.Graphics;

            int spanLength = 1;

            if (!ignoreSpans)
            {
                if (this.bestFitSpansReady)
                {
                    // A column without a recorded span has length 1.
                    if (!this.columnGroupLevels.TryGetValue(column, out spanLength))
                    {
                        spanLength = 1;
                    }

                    int previousColumn = column - 1;

                    int previousSpan = 1;

                    while (previousColumn >= 0 && !GetColumnVisible(previousColumn))
                    {
                        if (this.columnGroupLevels.TryGetValue(previousColumn, out previousSpan))
                        {
                            // Hidden columns to the left can have spans that reach past this
                            // column. With column 5 and a hidden column 4 spanning 3, the span
                            // length becomes 4 + 3 - 5 = 2.
                            spanLength = System.Math.Max(spanLength, previousColumn + previousSpan - column);
                        }

                        previousColumn--;
                    }
                }
                else
                {
                    // Without prepared maps, span lengths are computed directly from the span
                    // models, with the same extension for hidden columns to the left.
                    spanLength = SpanCalculator.GetColumnSpanLength(column, SpanCalculator.GetColumnSpanModels(this));
                    for (int hiddenColumn = column - 1; hiddenColumn >= 0 && !GetColumnVisible(hiddenColumn); hiddenColumn--)
                    {
                        spanLength = System.Math.Max(spanLength, hiddenColumn + SpanCalculator.GetColumnSpanLength(hiddenColumn, SpanCalculator.GetColumnSpanModels(this)) - column);
                    }
                }
            }

            float width = 0;
            // width keeps only the last call's result, which is the measurement of column itself.
            for (int spannedColumn = column + spanLength - 1; spannedColumn >= column; spannedColumn--)
            {
                width = this.MeasureColumnWidth(context, spannedColumn, ignoreSpans, cache);
            }

            return width;
        }
    }
}
