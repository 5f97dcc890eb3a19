/*
 * Computes auto-fit heights for three kinds of row: one column-footer row, one column-header row,
 * and one sheet row (row-header cells plus data cells). Each height method walks the cells of the
 * row and fills one reused StyleInfo and Appearance per cell. It asks the cell's renderer for a
 * preferred size at the current zoom, divides the result back to unzoomed units, adds grid-line
 * extents through GetCellPreferredSize, and keeps the largest height. The public
 * GetPreferredRowHeight overloads pass through a chain of flag-converting methods into
 * ComputePreferredRowHeightCore. TryGetSpanSize supplies the width a cell is measured at, and
 * GetCellPrintSize does the same for printing. Each height method measures with a screen Graphics
 * that it disposes in a finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
	public partial class SheetView
	{
		#region Internal Methods

        /// <summary>
        /// Returns the largest preferred height over every view column of one column-footer row, in
        /// unzoomed units. It returns 0 when there are no columns or no renderer reports a positive
        /// height, so callers must handle a zero result.
        /// </summary>
        internal float GetColumnFooterPreferredHeight(int footerRow)
        {
            // Running maximum. It only grows when a cell's final height, grid lines included,
            // exceeds it.
            float height = 0;
            int widthGridLine = 0;
            int heightGridLine = 0;
            int rowHeight = 0;
            int columnWidth = 0;
            // One StyleInfo is refilled by GetCompositeInfo for every column, so nothing set on it
            // for one cell may be relied on for the next.
            StyleInfo lastStyle = new StyleInfo();
            RalraNo owner = this.RalraNo;
            SpreadView rootWorkbook = owner != null ? owner.GetRootWorkbook() : null;
            bool rtl = owner != null && owner.RightToLeft == RightToLeft.Yes;
            Appearance appr = new Appearance();
            FarPoint.Win.Spread.CellType.IRenderer cellTypRend;
            // Renderers are measured at this zoom and their results are divided by it again, so
            // the returned height does not depend on the current zoom.
            float zoomFactor = worksheet.ZoomFactor;
            Graphics g = null;
            Size size;
            int modelColumn;
            // The fast style path is taken only when an owner exists and its LegacyBehaviors do
            // not include the Style flag.
            bool fastMode = owner != null && (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            SpreadSkin skin = owner?.ActiveSkin;
            // The skin's default footer row height, or -1 with no skin; GetSizeOrDefault falls
            // back to it for the footer row's size.
            int footerRowHeight = skin != null ? skin.DefaultColumnFooterRowHeight : -1;

            // The Graphics comes from the desktop window handle and is used only to measure; the
            // finally block disposes it even if a renderer throws.
            g = Graphics.FromHwnd(IntPtr.Zero);

            try
            {
                for (int viewColumn = 0; viewColumn < ColumnCount; viewColumn++)
                {
                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                    // A hidden column is measured with width 0 rather than skipped.
                    columnWidth = ColumnAxisModel.GetVisible(modelColumn) ? ColumnAxisModel.GetSize(modelColumn) : 0;
                    // A hidden footer row gives every cell a starting height of 0.
                    rowHeight = ColumnFooterRowAxisModel.GetVisible(footerRow) ? GetSizeOrDefault(ColumnFooterRowAxisModel, footerRow, footerRowHeight) : 0;

                    // get the style info
                    bool hasText = true;

                    // The cast yields null outside fast mode or when the footer style model is
                    // another type, and either case uses the general GetCompositeInfo below.
                    Model.SubDefaultSheetStyleModel subDefaultSheetStyleModel = fastMode ? ColumnFooterStyleModel as Model.SubDefaultSheetStyleModel : null;
                    
                    if (subDefaultSheetStyleModel != null)
                    {
                        // This overload also reports hasText directly, so the word-wrap check of
                        // the general branch is not needed here.
                        subDefaultSheetStyleModel.GetCompositeInfo(footerRow, modelColumn, lastStyle, out hasText);
                        cellTypRend = lastStyle.Renderer;
                        // With no renderer on the composite style, the active skin's footer
                        // renderer is used; with no skin the cell is not measured at all.
                        if (cellTypRend == null)
                            cellTypRend = skin?.ColumnFooterRenderer;
                    }
                    else
                    {
                        // The alternating-row index for a footer cell is taken from the column:
                        // with AltRowCount 2, view column 3 uses alternate style 1.
                        ColumnFooterStyleModel.GetCompositeInfo(footerRow, modelColumn, viewColumn % ColumnFooterStyleModel.AltRowCount, lastStyle);
                        cellTypRend = lastStyle.Renderer;
                        if (cellTypRend == null)
                            cellTypRend = skin?.ColumnFooterRenderer;

                        FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderCellTypeRend = cellTypRend as FarPoint.Win.Spread.CellType.ColumnHeaderRenderer;
                        if (columnHeaderCellTypeRend != null)
                        {
                            // An unset WordWrap2 counts as true, so hasText stays true unless word
                            // wrap was explicitly turned off.
                            hasText = columnHeaderCellTypeRend.WordWrap2.HasValue ? columnHeaderCellTypeRend.WordWrap2.Value : true;
                        }
                    }

                    // renderer used to calculate size
                    ApplyConditionalFormat(footerRow, modelColumn, ColumnFooterStyleModel, ColumnFooterDataModel, lastStyle);
                    // Padding is zeroed on this cell's StyleInfo only, so the measured size leaves
                    // padding out.
                    if (!lastStyle.CellPadding.IsEmpty)
                        lastStyle.CellPadding.All = 0;
                    lastStyle.GetAppearance(appr);
                    // The hasText decision reaches the renderer through the appearance's
                    // NeedsRefresh flag.
                    appr.NeedsRefresh = hasText;
                    appr.RightToLeft = rtl;
                    appr.DrawPrimaryButton = appr.DrawSecondaryButton = true;
                    // Without a style font, the first view's owner font and its effective zoom are
                    // used; with no views, Control.DefaultFont and ScaleDimensionX / zoomFactor
                    // are used, e.g. 1.5 / 1.25 = 1.2.
                    if (appr.Font == null)
                        if (spreadViews.Count > 0)
                        {
                            appr.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.EffectiveZoomFactor;
                            appr.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                        }
                        else
                        {
                            appr.ScaleDimensionX = ScaleDimensionX / zoomFactor;
                            appr.Font = Control.DefaultFont;
                        }
                    else
                        appr.ScaleDimensionX = ScaleDimensionX / zoomFactor;

                    if (cellTypRend != null)
                    {
                        // The first call, with the real column width and row height and the final
                        // argument false, gives the area that is passed to the renderer as its
                        // starting size.
                        GetCellPreferredSize(rootWorkbook, rtl, lastStyle, ColumnFooterVerticalGridLine, ColumnFooterHorizontalGridLine, columnWidth, rowHeight, false, out widthGridLine, out heightGridLine);

                        size = new Size(widthGridLine, heightGridLine);
                        // The renderer's font changes are confined to the BackupFonts/RestoreFonts
                        // pair around the measurement.
                        appr.BackupFonts();

                        // preferrd size is zoomed at this point.
                        size = cellTypRend.GetPreferredSize(g, size, appr, ColumnFooter.Cells[footerRow, viewColumn].Value, zoomFactor);

                        // gave the renderer/celltype scaled rect, revert back to original to see if it fits
                        if (zoomFactor != 1f)
                        {
                            // Rounding up keeps text from being clipped: a height of 50 at zoom
                            // 1.5 becomes ceil(33.3) = 34.
                            size = new Size((int)Math.Ceiling(size.Width / zoomFactor), (int)Math.Ceiling(size.Height / zoomFactor));
                        }

                        appr.RestoreFonts();

                        // A zero or negative height means the renderer has no opinion, and that
                        // cell does not affect the result.
                        if (size.Height > 0)
                        {
                            // This adds in the grid lines and whatnot.  PreferredSize return is zoomed already.
                            GetCellPreferredSize(rootWorkbook, rtl, lastStyle, ColumnFooterVerticalGridLine, ColumnFooterHorizontalGridLine, 0, size.Height, true, out widthGridLine, out heightGridLine);
                            // The grid-line-adjusted height from the second call, not the raw
                            // renderer height, competes for the maximum.
                            height = Math.Max((float)heightGridLine, height);
                        }
                    }
                }
                return height;
            }
            finally
            {
                g.Dispose();
            }
        }

        /// <summary>
        /// Returns the largest preferred height of one column-header row over the visible,
        /// non-zero-width columns, in unzoomed units. The caption row is measured as a button
        /// label, which includes the child-relation mark images when relations exist.
        /// </summary>
        internal float GetColumnHeaderPreferredHeight(int capRow)
        {
            float height = 0;
            int widthGridLine = 0;
            int heightGridLine = 0;
            int rowHeight = 0;
            int columnWidth = 0;
            StyleInfo lastStyle = new StyleInfo();
            RalraNo owner = this.RalraNo;
            SpreadView rootWorkbook = owner != null ? owner.GetRootWorkbook() : null;
            bool rtl = owner != null && owner.RightToLeft == RightToLeft.Yes;
            Appearance appr = new Appearance();
            FarPoint.Win.Spread.CellType.IRenderer cellTypRend;
            float zoomFactor = worksheet.ZoomFactor;
            Graphics g = null;
            Size size;
            // The row that shows automatic column labels; -1 means the last header row, so with 3
            // header rows the caption row is 2.
            int modelCaptionIndex = ColumnHeaderAutoTextIndex;
            int modelColumn;
            Image childMarkImage = null, childMarkImageFilter = null;
            // The mark images are loaded only when the sheet has child relations, at the unzoomed
            // scale ScaleDimensionX / zoomFactor, so that the caption measurement leaves room for
            // them.
            if (ChildRelationCount > 0)
            {
                childMarkImage = SpreadView.minusBitmaps.GetBitmap(ScaleDimensionX / zoomFactor);
                childMarkImageFilter = SpreadView.plusBitmaps.GetBitmap(ScaleDimensionX / zoomFactor);
            }

            if (modelCaptionIndex == -1)
                modelCaptionIndex = ColumnHeaderRowCount - 1;

            SpreadSkin skin = owner?.ActiveSkin;
            // Skin default for header row height, or -1 without a skin; it is the fallback size
            // for the header row.
            int headerRowHeight = skin != null ? skin.DefaultColumnHeaderRowHeight : -1;
            g = Graphics.FromHwnd(IntPtr.Zero);

            try
            {
                bool fastMode = owner != null && (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0;

                for (int i = 0; i < ColumnCount; i++)
                {
                    // Unlike the footer, hidden or zero-width columns are skipped before any style
                    // lookup, so they never raise the height.
                    if ((Columns[i].Visible) && (Columns[i].Width != 0))
                    {
                        modelColumn = GetModelColumnFromViewColumn(i);
                        columnWidth = ColumnAxisModel.GetVisible(modelColumn) ? ColumnAxisModel.GetSize(modelColumn) : 0;
                        rowHeight = ColumnHeaderRowAxisModel.GetVisible(capRow) ? GetSizeOrDefault(ColumnHeaderRowAxisModel, capRow, headerRowHeight) : 0;

                        // get the style info
                        bool hasText = true;

                        Model.SubDefaultSheetStyleModel subDefaultSheetStyleModel = fastMode ? ColumnHeaderStyleModel as Model.SubDefaultSheetStyleModel : null;
                        if (subDefaultSheetStyleModel != null)
                        {
                            subDefaultSheetStyleModel.GetCompositeInfo(capRow, modelColumn, lastStyle, out hasText);
                            cellTypRend = lastStyle.Renderer;
                            if (cellTypRend == null)
                                cellTypRend = skin?.ColumnHeaderRenderer;
                        }
                        else
                        {
                            // The alternating index again comes from the view column: i %
                            // AltRowCount.
                            ColumnHeaderStyleModel.GetCompositeInfo(capRow, modelColumn, i % ColumnHeaderStyleModel.AltRowCount, lastStyle);
                            cellTypRend = lastStyle.Renderer;
                            if (cellTypRend == null)
                                cellTypRend = skin?.ColumnHeaderRenderer;

                            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderCellTypeRend = cellTypRend as FarPoint.Win.Spread.CellType.ColumnHeaderRenderer;
                            if (columnHeaderCellTypeRend != null)
                            {
                                // For header renderers an unset WordWrap2 counts as text that
                                // needs measuring.
                                hasText = columnHeaderCellTypeRend.WordWrap2.HasValue ? columnHeaderCellTypeRend.WordWrap2.Value : true;
                            }
                            else
                            {
                                // Any other renderer counts as having text only if it supports
                                // word wrap and has it turned on; a null renderer gives false.
                                hasText = cellTypRend is FarPoint.Win.Spread.CellType.IWordWrapSupport && ((FarPoint.Win.Spread.CellType.IWordWrapSupport)cellTypRend).WordWrap;
                            }
                        }

                        // renderer used to calculate size
                        ApplyConditionalFormat(capRow, modelColumn, ColumnHeaderStyleModel, ColumnHeaderDataModel, lastStyle);
                        if (!lastStyle.CellPadding.IsEmpty)
                            lastStyle.CellPadding.All = 0;
                        // The appearance is refilled from the style after padding is zeroed, so
                        // the zero padding reaches the renderer.
                        lastStyle.GetAppearance(appr);
                        appr.NeedsRefresh = hasText;
                        appr.RightToLeft = rtl;
                        appr.DrawPrimaryButton = appr.DrawSecondaryButton = true;
                        if (appr.Font == null)
                        {
                            if (spreadViews.Count > 0)
                            {
                                appr.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.EffectiveZoomFactor;
                                appr.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                            }
                            else
                            {
                                appr.ScaleDimensionX = ScaleDimensionX / zoomFactor;
                                appr.Font = Control.DefaultFont;
                            }
                        }
                        else
                            appr.ScaleDimensionX = ScaleDimensionX / zoomFactor;

                        if (cellTypRend != null)
                        {
                            GetCellPreferredSize(rootWorkbook, rtl, lastStyle, ColumnHeaderVerticalGridLine, ColumnHeaderHorizontalGridLine, columnWidth, rowHeight, false, out widthGridLine, out heightGridLine);

                            size = new Size(widthGridLine, heightGridLine);

                            // Only the caption row gets label-based sizing; the other header rows
                            // measure their stored cell values.
                            if (capRow == modelCaptionIndex)
                            {
                                if (cellTypRend is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)
                                {
                                    if (zoomFactor != 1f)
                                    {
                                        // The caption size comes from FpButton.GetPreferredSize,
                                        // which takes no zoom argument, so the zoom is applied by
                                        // measuring with a scaled copy of the font.
                                        appr.Font = FontScaler.Scale(appr.Font, zoomFactor);
                                    }

                                    appr.BackupFonts();

                                    // The label is measured as left-aligned text with the filter
                                    // and child marks to its right, wrapping according to the
                                    // header renderer's WordWrap.
                                    size = FpButton.GetPreferredSize(g, size, appr.Font, GetColumnLabel(capRow, i), null, ButtonTextAlign.TextLeftPictRight, ((FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)cellTypRend).WordWrap, 0, childMarkImageFilter, childMarkImage);

                                    appr.RestoreFonts();

                                    if (zoomFactor != 1f)
                                    {
                                        // Only the font produced by FontScaler.Scale is disposed.
                                        // At zoom 1 appr.Font still refers to a font owned by the
                                        // style or the control.
                                        appr.Font.Dispose();
                                    }
                                }
                                else
                                {
                                    appr.BackupFonts();
                                    // A caption cell with a non-header renderer measures the
                                    // header cell's value instead of the generated label, and is
                                    // divided back from zoom like the other cells.
                                    size = cellTypRend.GetPreferredSize(g, size, appr, GetColumnHeaderCell<object>(capRow, i), zoomFactor);
                                    // gave the renderer/celltype scaled rect, revert back to original to see if it fits
                                    if (zoomFactor != 1f)
                                    {
                                        size = new Size((int)Math.Ceiling(size.Width / zoomFactor), (int)Math.Ceiling(size.Height / zoomFactor));
                                    }

                                    appr.RestoreFonts();
                                }
                            }
                            else
                            {
                                appr.BackupFonts();

                                // preferrd size is zoomed at this point.
                                size = cellTypRend.GetPreferredSize(g, size, appr, ColumnHeader.Cells[capRow, i].Value, zoomFactor);

                                // gave the renderer/celltype scaled rect, revert back to original to see if it fits
                                if (zoomFactor != 1f)
                                {
                                    size = new Size((int)Math.Ceiling(size.Width / zoomFactor), (int)Math.Ceiling(size.Height / zoomFactor));
                                }

                                appr.RestoreFonts();
                            }

                            if (size.Height > 0)
                            {
                                // This adds in the grid lines and whatnot.  PreferredSize return is zoomed already.
                                GetCellPreferredSize(rootWorkbook, rtl, lastStyle, ColumnHeaderVerticalGridLine, ColumnHeaderHorizontalGridLine, 0, size.Height, true, out widthGridLine, out heightGridLine);
                                // The height is raised only by the adjusted height that includes
                                // grid lines.
                                height = Math.Max((float)heightGridLine, height);
                            }
                        }
                    }
                }
                return height;
            }
            finally
            {
                g.Dispose();
            }
        }

        /// <summary>
        /// Default overload: row-header cells and spans both take part in the measurement.
        /// </summary>
        public float GetPreferredRowHeight(int row)
        {
            return GetPreferredRowHeight(row, false, false);
        }

        /// <summary>
        /// Lets the caller leave the row-header cells out; spans are still honoured.
        /// </summary>
        public float GetPreferredRowHeight(int row, bool ignoreHeaders)
        {
            return GetPreferredRowHeight(row, ignoreHeaders, false);
        }

        /// <summary>
        /// Each overload in this chain adds one more option set to false, ending in
        /// ComputePreferredRowHeightCore.
        /// </summary>
        public float GetPreferredRowHeight(int row, bool ignoreHeaders, bool ignoreSpans)
        {
            return ComputePreferredRowHeight(row, ignoreHeaders, ignoreSpans, false);
        }

        /// <summary>
        /// Comments are not ignored unless a caller passes true here.
        /// </summary>
        internal float ComputePreferredRowHeight(int row, bool ignoreHeaders, bool ignoreSpans, bool ignoreComments)
        {
            return ComputePreferredRowHeightExt(row, ignoreHeaders, ignoreSpans, ignoreComments, false);
        }

        /// <summary>
        /// displayOnly makes the row-header loop skip word-wrapping renderers other than text and
        /// general cells.
        /// </summary>
        internal float ComputePreferredRowHeightExt(int row, bool ignoreHeaders, bool ignoreSpans, bool ignoreComments, bool displayOnly)
        {
            return ComputePreferredRowHeightFromFlags(row, ignoreHeaders, ignoreSpans, ignoreComments, displayOnly, false);
        }

        /// <summary>
        /// Converts the two boolean options into PreferredSizeRowOptions bits added to IncludeAll.
        /// ignoreComments, displayOnly and ignoreDataValidation pass through unchanged.
        /// </summary>
        internal float ComputePreferredRowHeightFromFlags(int row, bool ignoreHeaders, bool ignoreSpans, bool ignoreComments, bool displayOnly, bool ignoreDataValidation)
        {
            PreferredSizeRowOptions options = PreferredSizeRowOptions.IncludeAll;
            if (ignoreHeaders)
                options |= PreferredSizeRowOptions.ExcludeHeaders;
            if (ignoreSpans)
                options |= PreferredSizeRowOptions.ExcludeSpans;
            return ComputePreferredRowHeightCore(row, options, ignoreComments, displayOnly, ignoreDataValidation, false);
        }

        /// <summary>
        /// The flags overload never ignores comments, display-only renderers or data validation
        /// images.
        /// </summary>
        public float GetPreferredRowHeight(int row, PreferredSizeRowOptions flags)
        {
            return ComputePreferredRowHeightCore(row, flags, false, false, false, false);
        }

        /// <summary>
        /// Returns the preferred height of a view row, in unzoomed units. Row-header cells are
        /// measured first, then data cells up to the last column holding data or style. The result
        /// is the largest cell height, or the default row size when nothing was measured and the
        /// row is visible. With calc true, only the row-header cells are measured.
        /// </summary>
        internal float ComputePreferredRowHeightCore(int row, PreferredSizeRowOptions flags, bool ignoreComments, bool displayOnly, bool ignoreDataValidation, bool calc = false)
        {
            bool ignoreHeaders = (flags & PreferredSizeRowOptions.ExcludeHeaders) != 0;
            bool ignoreSpans = (flags & PreferredSizeRowOptions.ExcludeSpans) != 0;
            // The Off flag turns on all three ignore options and, further down, returns the
            // current row height without measuring anything.
            bool off = (flags & PreferredSizeRowOptions.Off) != 0;
            if (off)
            {
                ignoreHeaders = true;
                ignoreSpans = true;
                ignoreComments = true;
            }

            float height = 0;
            int totalWidth = 0;
            int totalHeight = 0;
            int modelColumn, modelRow;
            StyleInfo lastStyle = new StyleInfo();
            RalraNo owner = this.RalraNo;
            SpreadView rootWorkbook = owner != null ? owner.GetRootWorkbook() : null;
            bool rtl = owner != null && owner.RightToLeft == RightToLeft.Yes;
            Appearance appr = new Appearance();
            // Every renderer in this method measures for row auto-sizing through this appearance
            // setting.
            appr.AutoSizeDirection = FarPoint.Win.Text.PreferredSizeDirection.Row;
            bool isZoom = false;
            FarPoint.Win.Spread.CellType.IRenderer cellTypRend;
            ExtraRendererSettings extraSettings = null;
            // The row-header column that shows automatic labels; -1 selects the last row-header
            // column.
            int autoTextIndex = RowHeaderAutoTextIndex;
            float zoomFactor = worksheet.ZoomFactor;

            Graphics g = null;
            // The row argument is a view index; style and data lookups use the model row, while
            // labels and header values use the view row.
            modelRow = GetModelRowFromViewRow(row);

            if (autoTextIndex == -1)
            {
                autoTextIndex = RowHeaderColumnCount - 1;
            }

            Size size;
            bool isMerging = false;
            // When any row or column view-index mapping exists, this flag is passed to
            // TryGetSpanSize as its fastMode argument, so data-cell span widening and skipping are
            // switched off.
            if (RowIndexes.Count > 0 || this.ColumnIndexes.Count > 0)
            {
                isMerging = true;
            }
            int lastViewColumnInRange, width;

            // The current row height serves both as the Off result and as the starting cell height
            // for every renderer.
            int rowHeight = GetRowHeight(row);
            if (off)
            {
                // Off returns before any Graphics is created, so nothing needs disposing on this
                // path.
                return rowHeight;
            }

            bool fastMode = owner != null && (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            g = Graphics.FromHwnd(IntPtr.Zero);
            SpreadSkin skin = owner?.ActiveSkin;
            try
            {
                if (!ignoreHeaders)
                {
                    // header column
                    int count = RowHeader.ColumnCount;
                    int i = 0;
                    for (; i < count; i++)
                    {
                        // Header column i is passed as a model column. A true result means spans
                        // are ignored and the cell is inside one, so the loop jumps to the span's
                        // last column and continues after it.
                        if (TryGetSpanSize(false, ignoreSpans, true, modelRow, i, skin, out width, out lastViewColumnInRange))
                        {
                            i = lastViewColumnInRange;
                            continue;
                        }

                        Model.ISheetStyleModel styleModel = RowHeaderStyleModel;
                        // get the style info
                        bool hasText = true;

                        Model.SubDefaultSheetStyleModel subDefaultSheetStyleModel = fastMode ? styleModel as Model.SubDefaultSheetStyleModel : null;
                        if (subDefaultSheetStyleModel != null)
                        {
                            subDefaultSheetStyleModel.GetCompositeInfo(modelRow, i, lastStyle, out hasText);
                            cellTypRend = lastStyle.Renderer;
                            if (cellTypRend == null)
                                cellTypRend = skin?.RowHeaderRenderer;
                        }
                        else
                        {
                            // Row-header alternating styles cycle by the view row: row %
                            // AltRowCount.
                            styleModel.GetCompositeInfo(modelRow, i, row % RowHeaderStyleModel.AltRowCount, lastStyle);
                            cellTypRend = lastStyle.Renderer;
                            if (cellTypRend == null)
                                cellTypRend = skin?.RowHeaderRenderer;

                            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderCellTypeRend = cellTypRend as FarPoint.Win.Spread.CellType.ColumnHeaderRenderer;
                            if (columnHeaderCellTypeRend != null)
                            {
                                hasText = columnHeaderCellTypeRend.WordWrap2.HasValue ? columnHeaderCellTypeRend.WordWrap2.Value : true;
                            }
                        }

                        // renderer used to calculate size
                        ApplyConditionalFormat(modelRow, i, RowHeaderStyleModel, RowHeaderDataModel, lastStyle);
                        // The renderer is read again, and the skin fallback applied again, because
                        // ApplyConditionalFormat works on lastStyle and may change its renderer.
                        cellTypRend = lastStyle.Renderer;
                        if (cellTypRend == null)
                            cellTypRend = skin?.RowHeaderRenderer;

                        // In display-only mode, word-wrapping renderers other than text and
                        // general cell types are left out of the height.
                        if (((cellTypRend is FarPoint.Win.Spread.CellType.IWordWrapSupport && ((FarPoint.Win.Spread.CellType.IWordWrapSupport)cellTypRend).WordWrap)
                            && displayOnly)
                            && (!(cellTypRend is FarPoint.Win.Spread.CellType.TextCellType))
                            && (!(cellTypRend is FarPoint.Win.Spread.CellType.GeneralCellType)))
                        {
                            continue;
                        }

                        if (!lastStyle.CellPadding.IsEmpty)
                            lastStyle.CellPadding.All = 0;
                        lastStyle.GetAppearance(appr);
                        appr.RightToLeft = rtl;
                        appr.DrawPrimaryButton = appr.DrawSecondaryButton = true;
                        appr.NeedsRefresh = hasText;
                        if (appr.Font == null)
                        {
                            if (spreadViews.Count > 0)
                            {
                                appr.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.EffectiveZoomFactor;
                                appr.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                            }
                            else
                            {
                                appr.ScaleDimensionX = ScaleDimensionX / zoomFactor;
                                appr.Font = Control.DefaultFont;
                            }
                        }
                        else
                            appr.ScaleDimensionX = ScaleDimensionX / zoomFactor;

                        // Fonts are backed up and restored only when the scale differs from the
                        // zoom; equal values need no font adjustment around the measurement.
                        isZoom = (ScaleDimensionX != zoomFactor);

                        if (cellTypRend != null)
                        {
                            // calculate size
                            GetCellPreferredSize(rootWorkbook,
                                rtl, lastStyle, RowHeaderVerticalGridLine,
                                RowHeaderHorizontalGridLine, DoubleMath.CeilingRounded(width * zoomFactor), DoubleMath.CeilingRounded(rowHeight * zoomFactor), false, out totalWidth, out totalHeight);

                            size = new Size(totalWidth, totalHeight);

                            if (isZoom)
                            {
                                appr.BackupFonts();
                            }

                            object value = null;

                            // On the auto-text column a RowHeaderRenderer gets the generated row
                            // label and other renderers get the header value. Every other column
                            // reads the header data model, with calc-engine errors converted
                            // first.
                            if (i == autoTextIndex)
                            {
                                if (cellTypRend is FarPoint.Win.Spread.CellType.RowHeaderRenderer)
                                {
                                    value = GetRowLabel(row, i);
                                }
                                else
                                {
                                    value = GetRowHeaderValue<object>(row, i);
                                }
                            }
                            else
                            {
                                value = RowHeaderDataModel.GetValue(modelRow, i);
                                if (value != null && value is GrapeCity.CalcEngine.CalcError)
                                {
                                    GrapeCity.CalcEngine.CalcError error = (GrapeCity.CalcEngine.CalcError)value;
                                    value = ValueConverter.ToFarPointError(error);
                                }
                            }
                            // preferrd size is zoomed at this point.
                            size = cellTypRend.GetPreferredSize(g, size, appr, value, zoomFactor);

                            // gave the renderer/celltype scaled rect, revert back to original to see if it fits
                            if (zoomFactor != 1f)
                            {
                                // Divides back from zoom with rounding up, matching the
                                // column-header and footer methods.
                                size = new Size((int)Math.Ceiling(size.Width / zoomFactor), (int)Math.Ceiling(size.Height / zoomFactor));
                            }

                            if (isZoom)
                            {
                                appr.RestoreFonts();
                            }

                            if (size.Height > 0)
                            {
                                // This adds in the grid lines and whatnot.  PreferredSize return is zoomed already.
                                GetCellPreferredSize(rootWorkbook,
                                    rtl, lastStyle, RowHeaderVerticalGridLine,
                                    RowHeaderHorizontalGridLine,
                                    0, size.Height, true, out totalWidth, out totalHeight);
                                height = Math.Max((float)totalHeight, height);
                            }
                        }
                        // For a cell outside a span this leaves i unchanged. For a cell inside one
                        // it skips the span's remaining columns after this cell has been measured.
                        i = lastViewColumnInRange;
                    }
                }

                // data columns
                if (!calc && ColumnCount > 0)
                {
                    // The row counts as having content when searching for a non-empty row after
                    // modelRow - 1 lands on modelRow itself, or when the style model reports the
                    // row as used. Otherwise no data cell is measured.
                    bool isZeroDataRow = FindNextNonEmptyRowInColumn(-1, modelRow - 1) == modelRow;
                    if (!isZeroDataRow)
                        isZeroDataRow = this.styleModel.IsRowUsed(modelRow);
                    if (isZeroDataRow)
                    {
                        // Only view columns 0 to the last column holding data or style are
                        // visited; later columns cannot contribute a height.
                        for (int viewColumn = GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style), i = 0; i <= viewColumn; i++)
                        {
                            modelColumn = GetModelColumnFromViewColumn(i);
                            // When a view-index mapping exists (isMerging), spans are neither
                            // skipped nor widened here.
                            if (TryGetSpanSize(isMerging, ignoreSpans, false, modelRow, modelColumn, skin, out width, out lastViewColumnInRange))
                            {
                                i = lastViewColumnInRange;
                                continue;
                            }

                            // Hidden or zero-width columns are skipped, so a span whose total
                            // width is 0 adds nothing.
                            if (width == 0 || !columnAxisModel.GetVisible(modelColumn))
                                continue;

                            GrapeCity.Spreadsheet.CfExecutedResult cfResult;
                            // Fills lastStyle for this cell and returns the conditional-format
                            // result, which is used for renderer settings and for
                            // UniversalCellType measurement.
                            ComputeStyleInfo(row, i, lastStyle, GetTable(row, i), modelRow, modelColumn, out cfResult, true);

                            object value = DataModel.GetValue(modelRow, modelColumn);
                            if (value != null && value is GrapeCity.CalcEngine.CalcError)
                            {
                                GrapeCity.CalcEngine.CalcError error = (GrapeCity.CalcEngine.CalcError)value;
                                value = ValueConverter.ToFarPointError(error);
                            }

                            // extraSettings is reused across cells by reference and reaches only
                            // IEnhancedRenderer implementations.
                            extraSettings = CfValueConverter.GetRendererSettings(cfResult, this, modelRow, modelColumn, ref extraSettings);

                            cellTypRend = lastStyle.Renderer;
                            // When ignoreComments is set, word-wrapping renderers are skipped
                            // unless they are text or general cell types, or they opt in through
                            // IWordWrapSupport2.AllowGetPreferredRowHeigh.
                            if (((cellTypRend is FarPoint.Win.Spread.CellType.IWordWrapSupport && ((FarPoint.Win.Spread.CellType.IWordWrapSupport)cellTypRend).WordWrap)
                                && ignoreComments) && (!(cellTypRend is FarPoint.Win.Spread.CellType.TextCellType))
                            && (!(cellTypRend is FarPoint.Win.Spread.CellType.GeneralCellType))
                            && !(cellTypRend is FarPoint.Win.Spread.CellType.IWordWrapSupport2 && ((FarPoint.Win.Spread.CellType.IWordWrapSupport2)cellTypRend).AllowGetPreferredRowHeigh))
                            {
                                continue;
                            }

                            lastStyle.GetAppearance(appr);
                            appr.RightToLeft = rtl;
                            appr.DrawPrimaryButton = true;
                            appr.DrawSecondaryButton = true;
                            appr.DisplayZero = DisplayZero;
                            appr.NullFont = NullFont;
                            // On a protected sheet a locked cell is measured with its own
                            // LockFont, otherwise the sheet's LockFont, otherwise its normal font.
                            if (Protect && lastStyle.Locked)
                            {
                                if (lastStyle.LockFont != null)
                                {
                                    appr.Font = lastStyle.LockFont;
                                }
                                else
                                {
                                    if (LockFont != null)
                                    {
                                        appr.Font = LockFont;
                                    }
                                }
                            }
                            appr.SelectionFont = SelectionFont;
                            if (appr.Font == null)
                            {
                                if (spreadViews.Count > 0)
                                {
                                    appr.ScaleDimensionX = ((SpreadView)spreadViews[0]).Owner.EffectiveZoomFactor;
                                    appr.Font = ((SpreadView)spreadViews[0]).Owner.Font;
                                }
                                else
                                {
                                    appr.ScaleDimensionX = ScaleDimensionX / zoomFactor;
                                    appr.Font = Control.DefaultFont;
                                }
                            }
                            else
                            {
                                appr.ScaleDimensionX = ScaleDimensionX / zoomFactor;
                            }

                            isZoom = (ScaleDimensionX != zoomFactor);
                            // In fast mode a cell without a renderer is measured with the shared
                            // UniversalCellType; outside fast mode such a cell is not measured.
                            if (cellTypRend == null && fastMode)
                            {
                                cellTypRend = FarPoint.Win.Spread.CellType.UniversalCellType.Instance;
                            }

                            // With ignoreDataValidation set, image cells are left out; all other
                            // renderers are still measured.
                            if (!ignoreDataValidation || !(cellTypRend is FarPoint.Win.Spread.CellType.ImageCellType))
                            {
                                if (cellTypRend != null)
                                {
                                    // calculate size
                                    GetCellPreferredSize(rootWorkbook,
                                        rtl, lastStyle, VerticalGridLine,
                                        HorizontalGridLine,
                                        DoubleMath.CeilingRounded(width * zoomFactor), DoubleMath.CeilingRounded(rowHeight * zoomFactor), false, out totalWidth, out totalHeight);

                                    size = new Size(totalWidth, totalHeight);
                                    // Distributed and justified text is always treated as needing
                                    // text measurement, whatever the style said.
                                    if (appr.HorizontalAlignment == CellHorizontalAlignment.Distributed || appr.HorizontalAlignment == CellHorizontalAlignment.Justify)
                                    {
                                        appr.NeedsRefresh = true;
                                    }
                                    if (isZoom)
                                    {
                                        appr.BackupFonts();
                                    }

                                    IEnhancedRenderer enhancedRenderer = cellTypRend as IEnhancedRenderer;
                                    if (enhancedRenderer != null)
                                    {
                                        FarPoint.Win.Spread.CellType.UniversalCellType uCell =
                                            cellTypRend as FarPoint.Win.Spread.CellType.UniversalCellType;

                                        if (uCell != null)
                                        {
                                            // UniversalCellType measures through a native graphics
                                            // wrapper and a SpreadCellPainter built on the same
                                            // screen Graphics; the wrapper is disposed after the
                                            // measurement.
                                            GrapeCity.Native.WindowsGraphics graphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(g, 0);
                                            SpreadCellPainter painter = new SpreadCellPainter(graphics, g, this, owner.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);

                                            // The height is passed to uCell.GetPreferredSize
                                            // negated; only the width and height values, not this
                                            // sign convention, are rescaled below.
                                            size.Height = -size.Height;

                                            // The size is converted by ScaleDimensionX /
                                            // zoomFactor before the call and back afterwards: with
                                            // ScaleDimensionX 1.5 and zoom 1.25, width 80 becomes
                                            // 96 and then 80 again.
                                            if (ScaleDimensionX != zoomFactor)
                                            {
                                                size.Width = DoubleMath.CeilingRounded(size.Width * ScaleDimensionX / zoomFactor);
                                                size.Height = DoubleMath.CeilingRounded(size.Height * ScaleDimensionX / zoomFactor);
                                            }

                                            GrapeCity.Spreadsheet.HorizontalAlignment phAlignment;
                                            size = uCell.GetPreferredSize(painter, size, ref cfResult, value, out phAlignment);
                                            if (ScaleDimensionX != zoomFactor)
                                            {
                                                size.Width = DoubleMath.CeilingRounded(size.Width * zoomFactor / ScaleDimensionX);
                                                size.Height = DoubleMath.CeilingRounded(size.Height * zoomFactor / ScaleDimensionX);
                                            }
                                            graphics.Dispose();
                                        }
                                        else
                                        {
                                            // Other enhanced renderers also receive the
                                            // conditional-format settings collected for this cell.
                                            size = enhancedRenderer.GetPreferredSize(g, size, appr, value, zoomFactor, extraSettings);
                                        }
                                    }
                                    else
                                    {
                                        // Plain renderers get the model value read again, with any
                                        // calc-engine error converted, and no extra settings.
                                        object value1 = DataModel.GetValue(modelRow, modelColumn);
                                        if (value1 != null && value1 is GrapeCity.CalcEngine.CalcError)
                                        {
                                            GrapeCity.CalcEngine.CalcError error = (GrapeCity.CalcEngine.CalcError)value1;
                                            value1 = ValueConverter.ToFarPointError(error);
                                        }
                                        size = cellTypRend.GetPreferredSize(g, size, appr, value1, zoomFactor);
                                    }
                                    if (zoomFactor != 1f)
                                    {
                                        // Every data-cell size goes back to unzoomed units with
                                        // rounding up before grid lines are added.
                                        size = new Size((int)Math.Ceiling(size.Width / zoomFactor), (int)Math.Ceiling(size.Height / zoomFactor));
                                    }

                                    if (isZoom)
                                    {
                                        appr.RestoreFonts();
                                    }

                                    if (size.Height > 0)
                                    {
                                        // This adds in the grid lines and whatnot.  PreferredSize return is zoomed already.
                                        GetCellPreferredSize(rootWorkbook,
                                            rtl, lastStyle,
                                            VerticalGridLine,
                                            HorizontalGridLine,
                                            0, size.Height, true, out totalWidth, out totalHeight);

                                        height = Math.Max((float)totalHeight, height);
                                    }
                                }
                            }
                            i = lastViewColumnInRange;
                        }
                    }
                }
                // When no cell produced a height and the row is visible, the axis size at index -1
                // becomes the result; a hidden row with nothing measured returns 0.
                if (height == 0 && RowAxisModel.GetVisible(modelRow))
                {
                    height = RowAxisModel.GetSize(-1);
                }

                return height;
            }
            finally
            {
                // Runs on every path after Graphics creation, including the early continue paths
                // and exceptions.
                g.Dispose();
            }
        }

        /// <summary>
        /// Gives the width a cell is measured at and whether the caller should skip it. The width
        /// is the cell's own width, or the summed width of a single-row span that the cell anchors.
        /// The result is true only when fastMode is off, spans are ignored and the cell lies inside
        /// a span. lastViewColumnInRange is the span's last column, or the cell's own column when
        /// it is not in a span.
        /// </summary>
        private bool TryGetSpanSize(bool fastMode, bool ignoreSpans, bool isRowHeader, int modelRow, int modelColumn, SpreadSkin skin, out int width, out int lastViewColumnInRange)
        {
            Model.ISheetAxisModel axisModel = isRowHeader ? RowHeaderColumnAxisModel : ColumnAxisModel;
            Model.ISheetSpanModel spanModel = isRowHeader ? RowHeaderSpanModel : SpanModel;
            int columnCount = isRowHeader ? RowHeader.ColumnCount : ColumnCount;

            bool skipMerged = false;
            lastViewColumnInRange = modelColumn;
            // A hidden column has width 0. A row-header column reporting -1 takes the skin's
            // default row-header width.
            width = axisModel.GetVisible(modelColumn) ? axisModel.GetSize(modelColumn) : 0;
            if (width == -1 && isRowHeader && skin != null)
            {
                width = skin.DefaultRowHeaderColumnWidth;
            }

            // compute width if in span,
            if (!fastMode && !spanModel.IsEmpty())
            {
                Model.CellRange r = spanModel.Find(modelRow, modelColumn);
                if (r != null)
                {
                    // Set for any span that contains the cell, so callers skip past the span even
                    // when the cell is not widened.
                    lastViewColumnInRange = r.Column + r.ColumnCount - 1;
                    // Widening happens only at the span's top-left cell and only for single-row
                    // spans. For a span over columns 2 to 4 with widths 60, hidden and 70, the
                    // width is 60 + 0 + 70 = 130.
                    if (!ignoreSpans && r.Row == modelRow && r.Column == modelColumn && r.RowCount == 1)
                    {
                        int columnWidth;
                        // Summing stops at the last column that exists, so a span reaching past
                        // ColumnCount does not read beyond it.
                        for (int i = r.Column + 1; i <= lastViewColumnInRange && i < columnCount; i++)
                        {
                            columnWidth = axisModel.GetVisible(i) ? axisModel.GetSize(i) : 0;
                            if (columnWidth == -1 && isRowHeader && skin != null)
                            {
                                columnWidth = skin.DefaultRowHeaderColumnWidth;
                            }
                            width += columnWidth;
                        }
                    }
                    else if (ignoreSpans)
                    {
                        skipMerged = true;
                    }
                }
            }
            return skipMerged;
        }

        /// <summary>
        /// Computes a cell's printed width at the print zoom and reports its span. r is the
        /// containing span or a 1×1 range, and totalSize is the extra height and width the span
        /// adds. It returns true only for a cell inside a span that is neither at the span's first
        /// visible row and column (non-fast mode) nor the anchor of a single-row span (fast mode).
        /// </summary>
        private bool GetCellPrintSize(bool fastMode, bool isRowHeader, SpreadCellPainter painter, int modelRow, int modelColumn, Dictionary<int, float> columnWidths, Dictionary<int, float> rowHeights, SpreadSkin skin, out int width, out Size totalSize, out Model.CellRange r)
        {
            int viewColumn = GetViewColumnFromModelColumn(modelColumn);
            totalSize = Size.Empty;
            // The default is a one-cell range at the requested cell, so r is meaningful even when
            // no span is found.
            r = new Model.CellRange(modelRow, modelColumn, 1, 1);

            Model.ISheetAxisModel axisModel = isRowHeader ? RowHeaderColumnAxisModel : ColumnAxisModel;
            int defaultRowHeaderColumnWidth = skin == null ? -1 : (isRowHeader ? skin.DefaultRowHeaderColumnWidth : -1);
            // PDF output is measured at zoom 1; other printing uses PrintingZoomFactor, and the
            // row-header width cast truncates (64 × 0.75 = 48).
            float zoom = this.PrintInfo.PrintToPdf ? 1 : this.PrintInfo.PrintingZoomFactor;
            if (isRowHeader)
                width = axisModel.GetVisible(modelColumn) ? (int)(GetAxisSizeOrDefault(axisModel, modelColumn, defaultRowHeaderColumnWidth) * zoom) : 0;
            else
                width = ComputeColumnWidth(fastMode, painter, viewColumn, modelColumn, zoom, columnWidths);

            // bail out as soon as a view index is set
            if (!isRowHeader && Models.IsAnyColumnViewIndexSet() || Models.IsAnyRowViewIndexSet())
            {
                return false;
            }

            Model.ISheetAxisModel rowAxisModel = RowAxisModel;
            Model.ISheetSpanModel span = isRowHeader ? RowHeaderSpanModel : SpanModel;
            int rowCount = RowCount;
            int columnCount = ColumnCount;

            // compute width if in span,
            if (!span.IsEmpty())
            {
                Model.CellRange range = span.Find(modelRow, modelColumn);
                if (range != null)
                {
                    r = range;
                    // The inclusive last row and column of the span: a span at row 5 with RowCount
                    // 3 ends at row 7.
                    int lastRow = range.Row + range.RowCount - 1;
                    int lastColumn = range.Column + range.ColumnCount - 1;

                    // since the renderer only operates on viewrow/col, get first visible row and column in range.
                    int viewRow;
                    // Finds the first visible row of the span; if none is visible, viewRow ends
                    // one past lastRow.
                    for (viewRow = range.Row; viewRow <= lastRow; viewRow++)
                    {
                        if (GetRowVisible(viewRow))
                            break;
                    }

                    int firstColumn;
                    // Row-header columns are checked on their own axis model, data columns through
                    // GetColumnVisible.
                    for (firstColumn = range.Column; firstColumn <= lastColumn; firstColumn++)
                    {
                        if (isRowHeader ? axisModel.GetVisible(firstColumn) : GetColumnVisible(firstColumn))
                            break;
                    }

                    int columnWidth;
                    // In non-fast mode only the span's first visible row counts, and only for a
                    // cell between the span's first column and its first visible column. The width
                    // then becomes that visible column's width.
                    if (!fastMode && viewRow == modelRow && firstColumn >= modelColumn && range.Column <= modelColumn)
                    {
                        if (isRowHeader)
                            width = axisModel.GetVisible(firstColumn) ? (int)(GetAxisSizeOrDefault(axisModel, firstColumn, defaultRowHeaderColumnWidth) * zoom) : 0;
                        else
                            width = ComputeColumnWidth(fastMode, painter, firstColumn, firstColumn, zoom, columnWidths);

                        // Height added by the span's later rows; a value cached in rowHeights
                        // takes priority over the axis size, and hidden rows add 0.
                        for (int i = viewRow + 1; i <= lastRow && i < rowCount; i++)
                        {
                            totalSize.Height += GetRowVisible(i) ? (int)((rowHeights.ContainsKey(i) ? rowHeights[i] : rowAxisModel.GetSize(i)) * zoom) : 0;
                        }
                        // The widths of the span's remaining columns go into totalSize.Width
                        // rather than width, so the caller gets the first column and the rest
                        // separately.
                        for (int i = firstColumn + 1; i <= lastColumn && i < columnCount; i++)
                        {
                            if (isRowHeader)
                            {
                                columnWidth = axisModel.GetVisible(i) ? (int)(GetAxisSizeOrDefault(axisModel, i, defaultRowHeaderColumnWidth) * zoom) : 0;
                                totalSize.Width += columnWidth;
                            }
                            else
                            {
                                totalSize.Width += ComputeColumnWidth(fastMode, painter, i, i, zoom, columnWidths);
                            }
                        }
                        return false;
                    }
                    // In fast mode only the top-left cell of a single-row span is widened, and the
                    // extra columns are added into width itself.
                    if (fastMode && range.Row == modelRow && range.Column == modelColumn && range.RowCount == 1)
                    {
                        for (int i = range.Column + 1; i <= lastColumn && i < columnCount; i++)
                        {
                            if (isRowHeader)
                            {
                                columnWidth = axisModel.GetVisible(i) ? (int)(GetAxisSizeOrDefault(axisModel, i, defaultRowHeaderColumnWidth) * zoom) : 0;
                                width += columnWidth;
                            }
                            else
                            {
                                width += ComputeColumnWidth(fastMode, painter, i, i, zoom, columnWidths);
                            }
                        }
                        return false;
                    }
                    // The cell is covered by a span but is not the cell that measures it, so the
                    // caller should skip it.
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
