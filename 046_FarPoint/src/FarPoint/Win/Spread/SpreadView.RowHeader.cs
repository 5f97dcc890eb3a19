/*
 * Paints the row header of one row viewport. For each visible row band and header column, it
 * resolves the composite style, the value or generated row label, the selection, hover and
 * row-selector state, and the expand picture, then hands the cell to its renderer through
 * CellPainter.PaintCell. After each cell it draws grid lines, borders, note and error indicators,
 * move markers and the selection overlay. It then restores the span clip and any swapped picture.
 * After the loop it fills uncovered parts of the header bounds with the gray area. The Graphics
 * state is saved first and restored last, so clips set inside never reach the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.Serialization;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// headerViewRow selects the row viewport to paint. A negative value skips the cached pane
        /// lookup used for expanded child rows, skips the detail-area checks, and is the only case
        /// where isMerge can be true.
        /// </summary>
        private void PaintRowHeaders( SpreadCellPainter paintData, int headerViewRow, float scaleFactor = 1f )
        {
            SheetView sheetView = GetSheetView();
            // Without a sheet view there is nothing to paint, so the method returns before
            // touching the Graphics state.
            if( sheetView == null) return;
            GrapeCity.Native.WindowsGraphics wdg = paintData.WindowGraphics;
            Graphics graphics = paintData.Graphics;
            // The move-marker triangle sizes scale with OwnerScaleDimension and are truncated to
            // int. At 1.0 they are 5 and 6; at 1.5 they are 7 and 9.
            int triX = ( int ) ( 5 * OwnerScaleDimension );
            int triY = ( int ) ( 3 * 2 * OwnerScaleDimension );

            GridLine hGrLine = sheetView.RowHeaderHorizontalGridLine;
            GridLine vGrLine = sheetView.RowHeaderVerticalGridLine;
            // rowRange holds the row bands to paint, and rowHeaderPosition gives the full band
            // positions used for expanded detail areas. colRange holds the header columns, and
            // outerSpan answers span lookups per row and column.
            RowSegmentList rowRange = GetRowPane( headerViewRow, true );
            RowSegmentList rowHeaderPosition = headerViewRow >= 0 ? GetCachedRowPane( headerViewRow ) : null;
            ColumnSegmentList colRange = GetColumnPanes();
            global::CellLayout outerSpan = GetRowSpanCache( headerViewRow );

            // One StyleInfo and one Appearance are created here and refilled for every cell in the
            // loops below.
            StyleInfo style = new StyleInfo();
            Appearance appearance = new Appearance();

            // The default visual style is forced to Off when header painting is disabled. An
            // explicit, non-Auto VisualStyles on the sheet overrides both.
            VisualStyles visualstyle = defaultVisualStyles;
            if( headerPaintingDisabled )
                visualstyle = VisualStyles.Off;
            if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
                visualstyle = sheetView.VisualStyles;

            bool useVisualStyle = false;
            // GetHdc locks the Graphics until ReleaseHdc, so the device capability is read in
            // between and the handle is released before any further drawing.
            IntPtr hdc = graphics.GetHdc();

            appearance.Style = (LevelKind)VisualStyle.GetDeviceCaps(hdc, 2);
            bool isHighColor = appearance.Style == LevelKind.Level1;

            graphics.ReleaseHdc(hdc);

            bool isOutline = IsPrintColumnExcluded( headerViewRow );

            // Visual styles are only queried when the device check above yields Level1; otherwise
            // useVisualStyle stays false and the sheet's grid lines are kept.
            if( isHighColor )
            {
                useVisualStyle = VisualStyle.UseVisualStyles( Application.VisualStyleState, visualstyle );
            }

            if ( useVisualStyle && isHighColor )
            {
                VisualStyles savedVisualstyle = visualstyle;
                // The style of the first row band and first header column decides whether the
                // header's own VisualStyles overrides the resolved one. With no rows or columns,
                // the resolved style is used.
                if( rowRange != null && rowRange.Count > 0 && colRange != null && colRange.Count > 0 )
                {
                    sheetView.RowHeaderStyleModel.GetCompositeInfo( sheetView.GetModelRowFromViewRow( rowRange[0].Origin ), colRange[0].Index, colRange[0].Index % sheetView.RowHeaderStyleModel.AltRowCount, style );
                    style.GetAppearance( appearance );
                    savedVisualstyle = appearance.VisualStyles == VisualStyles.Auto ? visualstyle : appearance.VisualStyles;
                }
                // With an active visual style, both header grid lines become GridLineType.None, so
                // the sizes computed next and the DrawGridLines calls later work with no lines.
                if( savedVisualstyle != VisualStyles.Off )
                {
                    hGrLine = new GridLine(GridLineType.None);
                    vGrLine = new GridLine(GridLineType.None);
                }
            }
            bool rightToLeft = IsRightToLeftLayout();
            int leftOuterSpan = 0;
            int rightOuterSpan = 0;
            int outerSpanTop = 0;
            int outerSpanBottom = 0;

            // Grid line thicknesses are computed once for the whole header. ComputeBorderSizes
            // then derives from them how far a cell border may reach past its cell on the left,
            // right and bottom.
            GetGridLineSizes( sheetView, vGrLine, hGrLine, out outerSpanTop, out leftOuterSpan, out rightOuterSpan, out outerSpanBottom );

            int overSpanLeft = 0;
            int overSpanRight = 0;
            int overSpanBottom = 0;

            ComputeBorderSizes( leftOuterSpan, rightOuterSpan, outerSpanBottom, out overSpanLeft, out overSpanRight, out overSpanBottom );

            bool selected = false;
            bool containsSelection = false;
            ColumnSegment col = null;
            CellSpanInfo overSpan = null;
            GraphicsState save = null;
            GraphicsState spanSave = null;

            int spanRow = 0, spanColumn = 0;
            int left0 = 0, top0 = 0, width0 = 0, height0 = 0;
            object value;

            int rowHeaderAutoTextIndex = sheetView.RowHeader.AutoTextIndex;
            OperationMode operationmode = sheetView.OperationModeInternal;
            Rectangle RowHeaderBound = new Rectangle( GetRowHeaderAreaHeight(), GetRowPaneYOffset( headerViewRow ),
                                                      GetRowHeaderWidth(), GetRowPaneHeight( headerViewRow ) );

            // The clip is widened by the border overhang, so cells just outside the clip whose
            // borders reach into it are still painted. Example: clip (100,50,200,300) with
            // overhangs 1,1,1 becomes (99,50,202,301).
            Rectangle clip = Rectangle.Truncate( graphics.ClipBounds );
            Rectangle clipbounds = new Rectangle( clip.X - overSpanRight, clip.Y,
                                                    clip.Width + overSpanLeft + overSpanRight, clip.Height + overSpanBottom );

            // protect gates all selection state below. paintHeader additionally requires that
            // selection blocks may be painted, and it drives the selected, hover and dirty looks.
            bool protect = (sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || IsSheetUnlockedFor( sheetView.Worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)16384 );
            bool paintHeader = CanPaintSelectionBlock() && protect;
            Color backColor = Color.Empty;
            bool showRowSelector = sheetView.ShowRowSelector;
            bool showEditingRowSelector = sheetView.ShowEditingRowSelector;
            // Clamps the selector column. -1 or an index past the last header column both become
            // the last column. Example: with 3 columns, 5 and -1 give 2, while 1 stays 1.
            int rowHeaderSelectorIndex = sheetView.RowHeader.SelectorIndex != -1 ? sheetView.RowHeader.SelectorIndex > sheetView.RowHeader.ColumnCount - 1 ? sheetView.RowHeader.ColumnCount - 1 : sheetView.RowHeader.SelectorIndex : sheetView.RowHeader.ColumnCount - 1;
            // tempRowHeaderSelectorIndex is reset for each column, because a span may move it to
            // the span's first column.
            int tempRowHeaderSelectorIndex = rowHeaderSelectorIndex;
            appearance.IsEnabled = showRowSelector;

            // This state is restored once, at the very end, undoing the header clip and any other
            // clip left over from the loops.
            save = graphics.Save();

            // While printing, the default header back color and the skin selection painter are
            // both skipped.
            bool visualStylesWorkaround = spreadControl.IsPrinting;
            IContentPainter selectionPainter = spreadControl.ActiveSkinPalette;

            // paintData carries the current layout to the skin selection painter, which receives
            // it when it paints selected range cells.
            paintData.SheetSubType = (GrapeCity.Spreadsheet.WorksheetSubType)2;
            paintData.BaseRow = headerViewRow;
            paintData.BaseColumn = 0;
            paintData.RowLayout = rowRange;
            paintData.ColumnLayout = colRange;
            paintData.MergeLayout = outerSpan;
            // The SubDefaultSheetStyleModel path is used only when the legacy Style behavior flag
            // is clear; otherwise the plain style model path is taken.
            bool useSubStyleModel = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            // Clipping to the header bounds keeps cells from drawing over the sheet. When header
            // painting is disabled, the clip is left wider.
            if( !headerPaintingDisabled )
            {
                graphics.IntersectClip( RowHeaderBound );
            }

            // An unset (-1) or out-of-range auto-text column falls back to the last data model
            // column. Example: with 2 columns, index 4 becomes 1.
            if( rowHeaderAutoTextIndex == -1 || rowHeaderAutoTextIndex >= sheetView.RowHeaderDataModel.ColumnCount )
            {
                rowHeaderAutoTextIndex = sheetView.RowHeaderDataModel.ColumnCount - 1;
            }
            // Cells are painted only when there are both row bands and header columns and rows are
            // visible. Otherwise the whole header is filled gray.
            if( ( rowRange.Count > 0 ) && ( colRange.Count > 0 ) && sheetView.IsRowVisibleAvailable )
            {
                int rowPaneCount = GetActiveSheetRowPaneCount();
                bool isActiveRow = false;
                // When the editing row selector is on, isActiveRow makes the selector column of
                // every row draw pressed.
                if( editingRowSelector )
                {
                    isActiveRow = true;
                }
                // In merge mode, the last row is the last visible sheet row found backward from
                // RowCount - 1, not simply the last band in this pane. It feeds IsReadOnly.
                bool mergeRowHeader = HasSheetView();
                int lastSpanModelRow = -1;
                if( mergeRowHeader )
                {
                    lastSpanModelRow = FindPreviousVisibleRow( sheetView.RowCount - 1, false );
                }

                int[] merges = sheetView.GetPinnedIndexesAfterFrozen( true );
                // ssr is the last header column index. Cells there in a negative viewport can be
                // flagged as merged against the pinned indexes.
                int ssr = sheetView.RowHeader.ColumnCount - 1;
                for( int i = 0, n = rowRange.Count; i < n; i++ )
                {
                    BandRange row = rowRange[i];
                    bool bHideResizeLine = false;
                    bool bVisible = false;
                    // A band outside the clip is skipped, unless it is expanded and its detail
                    // area still meets the clip. In Enhanced resize mode, skipped bands still
                    // reach the grip logic, and bVisible records the test result.
                    if( !row.OverlapsAllBands( clipbounds ) )
                    {
                        bool bRow = true;
                        if( headerViewRow >= 0 && sheetView.ChildRelationCount > 0 && sheetView.IsRowExpanded( row.Origin ) )
                        {
                            Rectangle detailBound = new Rectangle( GetRowHeaderAreaHeight(), rowHeaderPosition[i].Start, Bounds.Width, rowHeaderPosition[i].Count + row.Trailing );

                            bRow = !detailBound.IntersectsWith( clipbounds );
                        }

                        // In Default mode, the continue also skips the detail gray area and
                        // preview row painting for this band.
                        if( bRow && ResizeZeroIndicator == ResizeZeroIndicator.Default )
                            continue;
                        bVisible = bRow;
                    }

                    // In Enhanced mode, ShouldShowRowGrip may set bHideResizeLine through ref.
                    // When it returns true, no cells are painted for the band, but the detail and
                    // preview painting after the column loop still run.
                    if( ResizeZeroIndicator != ResizeZeroIndicator.Enhanced || !ShouldShowRowGrip( row, bVisible, rowRange.Count, rowRange, i, ref bHideResizeLine, clipbounds ) )
                    {
                        for( int j = 0, jn = colRange.Count; j < jn; j++ )
                        {
                            tempRowHeaderSelectorIndex = rowHeaderSelectorIndex;
                            col = colRange[j];
                            if( !col.Intersects( clipbounds ) )
                                continue;
                            // A span hit makes the cell paint over the span's whole view
                            // rectangle. The clip set below limits it to this band's slice.
                            overSpan = outerSpan.GetSpan( row.Origin, col.Index );
                            int this_left, this_top, this_width, this_height;
                            if( overSpan != null )
                            {
                                // The extra clip on the left and right applies only when
                                // overSpan.Row equals this column index. The extra clip upward
                                // applies only when overSpan.Column equals this row's origin.
                                int vo = overSpan.Row == col.Index ? overSpanLeft : 0;
                                int vp = overSpan.Row == col.Index ? overSpanRight : 0;
                                int loc = overSpan.Column == row.Origin ? overSpanBottom : 0;
                                spanRow = overSpan.Level;
                                spanColumn = overSpan.Depth;
                                // A selector index inside the span's columns moves to the span's
                                // first column. Example: selector 2 with Depth 1 and RowCount 3
                                // covers 1..3, so it becomes 1.
                                if( tempRowHeaderSelectorIndex >= spanColumn && tempRowHeaderSelectorIndex < spanColumn + overSpan.RowCount )
                                {
                                    tempRowHeaderSelectorIndex = spanColumn;
                                }
                                left0 = overSpan.ViewColumn;
                                top0 = overSpan.ViewRow;
                                width0 = overSpan.ViewColumnCount;
                                height0 = overSpan.ViewRowCount;
                                int gripTop = row.Start;
                                int gripHeight = row.Count;
                                bool fit = true;
                                GrapeCity.Drawing.Rect gripRectangle;
                                // A false return skips the column before spanSave is taken, so no
                                // Restore is owed for it.
                                if( ResizeZeroIndicator == ResizeZeroIndicator.Enhanced && !CalculateRowGripRect( bHideResizeLine, i, overSpan, row, col, ref gripTop, ref top0, ref gripHeight, ref height0, ref fit, rowRange.Count, rowRange, false, out gripRectangle ) )
                                    continue;
                                // The span clip is saved separately and restored at the end of the
                                // column body. fit widens the clip by the border overhang;
                                // otherwise the clip is exactly the grip slice.
                                spanSave = graphics.Save();
                                if( fit )
                                    graphics.IntersectClip( new Rectangle( col.Start - vo, gripTop - loc, col.Width + vo + vp, gripHeight + loc ) );
                                else
                                    graphics.IntersectClip( new Rectangle( col.Start, gripTop, col.Width, gripHeight ) );
                            }
                            else
                            {
                                // Unspanned cells use their own band and column. In Enhanced mode
                                // their top and height may be adjusted around a zero-height
                                // neighbor.
                                spanRow = row.Origin;
                                spanColumn = col.Index;
                                left0 = col.Start;
                                top0 = row.Start;
                                width0 = col.Width;
                                height0 = row.Count;
                                if( ResizeZeroIndicator == ResizeZeroIndicator.Enhanced )
                                {
                                    AdjustRowGripBounds( bHideResizeLine, i, spanRow, rowRange.Count, rowRange, ref top0, ref height0 );
                                }
                            }

                            bool isMerge = headerViewRow == -1 && spanColumn == ssr;
                            // Styles, data and notes are looked up by model row, while selection
                            // and labels use the view row spanRow.
                            int men = sheetView.GetModelRowFromViewRow( spanRow );
                            bool merge = false;

                            // The sub-style model returns the merge flag directly. The other path
                            // takes it from the renderer's WordWrap2 and treats null as true. Both
                            // paths fall back to the skin's row header renderer.
                            SubDefaultSheetStyleModel subsheetstyle = useSubStyleModel ? sheetView.RowHeaderStyleModel as SubDefaultSheetStyleModel : null;
                            if ( subsheetstyle != null )
                            {
                                subsheetstyle.GetCompositeInfo( men, spanColumn, style, out merge );
                                if ( style.Renderer == null )
                                    style.Renderer = Owner.ActiveSkin.RowHeaderRenderer;
                            }
                            else
                            {
                                sheetView.RowHeaderStyleModel.GetCompositeInfo( men, spanColumn, spanRow % sheetView.RowHeaderStyleModel.AltRowCount, style );
                                if ( style.Renderer == null )
                                    style.Renderer = Owner.ActiveSkin.RowHeaderRenderer;
                                ColumnHeaderRenderer entryRenderer = style.Renderer as ColumnHeaderRenderer;
                                if ( entryRenderer != null )
                                    merge = (entryRenderer.WordWrap2 ?? true);
                            }

                            // Any non-empty padding is zeroed, so header text is laid out against
                            // the full cell.
                            if ( !( style.CellPadding.IsEmpty ) )
                            {
                                style.CellPadding.All = 0;
                            }

                            // No border is used while printing, so the insets and the later
                            // PaintBorder call get null.
                            IBorder cellBorder = spreadControl.IsPrinting ? null : style.Border;

                            int borderLeft = GetBorderLeftInset( cellBorder, IsRightToLeftLayout() );
                            int borderRight = GetBorderRightInset( cellBorder, IsRightToLeftLayout() );
                            int borderTop = GetBorderTopInset( cellBorder );
                            int borderBottom = GetBorderBottomInset( cellBorder );

                            style.GetAppearance( appearance );
                            appearance.NeedsRefresh = merge;
                            appearance.IsFocused = spreadControl.IsPrinting;
                            SpreadSkin currentSkin = Owner.Skin ?? Owner.ActiveSkin;

                            // The skin back color fills an empty back color only when not
                            // printing. The fore color fallback is written to both style and
                            // appearance, because style.ForeColor later keys the indicator
                            // bitmaps.
                            if ( !visualStylesWorkaround )
                            {
                                if ( appearance.BackColor.IsEmpty )
                                    appearance.BackColor = currentSkin.GetHeaderBackColor();
                            }
                            if ( appearance.ForeColor.IsEmpty )
                                style.ForeColor = appearance.ForeColor = currentSkin.GetHeaderForeColor();

                            // General alignment resolves to centered on both axes. A missing font
                            // falls back to the control font.
                            if ( appearance.HorizontalAlignment == CellHorizontalAlignment.General )
                                appearance.HorizontalAlignment = CellHorizontalAlignment.Center;
                            if ( appearance.VerticalAlignment == CellVerticalAlignment.General )
                                appearance.VerticalAlignment = CellVerticalAlignment.Center;
                            appearance.DisplayZero = true;
                            if ( appearance.Font == null )
                                appearance.Font = spreadControl.Font;

                            appearance.DrawPrimaryButton = true;
                            appearance.DrawSecondaryButton = true;
                            appearance.VisualStyles = appearance.VisualStyles == VisualStyles.Auto ? visualstyle : appearance.VisualStyles;
                            if( !IsLeftToRight() )
                                appearance.RightToLeft = true;
                            // These flags are set from the cell's position: IsLocked marks the
                            // first band and IsHovered the first column. IsSelected marks the last
                            // column, and IsReadOnly marks the last row unless isOutline is set.
                            appearance.IsLocked = i == 0;
                            appearance.IsReadOnly = !isOutline && ( ( mergeRowHeader && row.Origin == lastSpanModelRow ) || !mergeRowHeader && i == rowRange.Count - 1 );
                            appearance.IsHovered = j == 0;
                            appearance.IsSelected = j == colRange.Count - 1;
                            BandRange maxRows = rowRange[rowRange.Count-1];
                            int maxRow;
                            // When the last band extends past the header bottom, the row before it
                            // counts as the last one for IsActive. Example: the bottom is 220 and
                            // the last band spans 200..230, so origin - 1 is used.
                            if( maxRows.Start + maxRows.Count > RowHeaderBound.Y + RowHeaderBound.Height )
                                maxRow = maxRows.Origin - 1;
                            else
                                maxRow = maxRows.Origin;

                            appearance.IsActive = row.Origin == maxRow;

                            if( !bHideResizeLine )
                            {
                                // Explicit data model values win. A null value falls back to the
                                // row label for RowHeaderRenderer, or to the header value
                                // otherwise. CalcError values are converted to the control's error
                                // type. Grip-only cells get no value.
                                value = sheetView.RowHeaderDataModel.GetValue( men, spanColumn );
                                if( value == null )
                                {
                                    value = style.Renderer is RowHeaderRenderer ? sheetView.GetRowLabel( spanRow, spanColumn ) :
                                        sheetView.GetRowHeaderValue<object>( spanRow, spanColumn );
                                }
                                else if( value is GrapeCity.CalcEngine.CalcError )
                                {
                                    GrapeCity.CalcEngine.CalcError e = ( GrapeCity.CalcEngine.CalcError ) value;
                                    value = global::ValueConverter.ToFarPointError( e );
                                }
                            }
                            else
                            {
                                value = null;
                            }

                            // Grip-only cells shrink by the grid line sizes, clamped at 0.
                            // Example: width 40 with lines of 1 and 1 gives 38, while width 1
                            // gives 0 and is then not painted.
                            if( bHideResizeLine )
                            {
                                this_left = left0;
                                this_top = top0;
                                this_width = Math.Max( 0, width0 - leftOuterSpan - rightOuterSpan );
                                this_height = Math.Max( 0, height0 - outerSpanTop - outerSpanBottom );
                            }
                            else
                            {
                                Rectangle cellRectangle = GetCellRectangle2( sheetView, style.Border, vGrLine, hGrLine, left0, top0, width0, height0 );
                                this_left = cellRectangle.X;
                                this_top = cellRectangle.Y;
                                this_width = cellRectangle.Width;
                                this_height = cellRectangle.Height;
                            }

                            // selected means the whole row is selected, or it is the active row in
                            // RowMode. containsSelection also needs the editing sheet to be this
                            // one and is only recomputed outside ReadOnly mode.
                            if( protect )
                            {
                                selected = spreadControl.PaintSelectionHeader && (sheetView.SelectionModel.IsSelected( spanRow, -1 ) || (operationmode == OperationMode.RowMode && spanRow == sheetView.ActiveRowIndex));
                                if ( sheetView.OperationModeInternal != OperationMode.ReadOnly )
                                {
                                    containsSelection = ( spreadControl.PaintSelectionHeader && (
                                        (EditingSheetViewIndex == -1 ||
                                        EditingSheetViewIndex == ActiveSheetIndex) &&
                                         (sheetView.SelectionModel.IsAnyCellInRowSelected( spanRow ) || sheetView.ActiveRowIndex == spanRow ) ) );
                                }

                                if ( PaintSelectionBorder && spreadControl.PaintSelectionHeader )
                                {
                                    // Under IgnoreSpan, or a non-zero span policy outside the
                                    // listed select modes, selection is tested on this band's own
                                    // row instead of the span's first row.
                                    if ( CellSpanSelectionPolicy == CellSpanSelectionPolicy.IgnoreSpan ||
                                        (cellSpanPolicy != 0 && sheetView.OperationModeInternal != OperationMode.MultiSelect &&
                                         sheetView.OperationModeInternal != OperationMode.RowMode && sheetView.OperationModeInternal != OperationMode.SingleSelect) )
                                    {
                                        selected = sheetView.SelectionModel.IsSelected( row.Origin, -1 );
                                        containsSelection = sheetView.SelectionModel.IsAnyCellInRowSelected( row.Origin ) || sheetView.ActiveRowIndex == row.Origin;
                                    }
                                }
                            }

                            appearance.IsMerged = isMerge && ContainsPinnedIndex( spanRow, merges );

                            // Each skin header style, when present, supplies one color pair: the
                            // selected style gives BorderColor and FocusColor, hover gives the
                            // highlight pair, and contains-selected gives the shadow pair.
                            if ( currentSkin.HeaderSelectedStyle != null )
                            {
                                appearance.BorderColor = currentSkin.HeaderSelectedStyle.BackColor;
                                appearance.FocusColor = currentSkin.HeaderSelectedStyle.ForeColor;
                            }
                            if ( currentSkin.HeaderHoverStyle != null )
                            {
                                appearance.BorderHighlightColor = currentSkin.HeaderHoverStyle.BackColor;
                                appearance.HoverColor = currentSkin.HeaderHoverStyle.ForeColor;
                            }
                            if ( currentSkin.HeaderContainsSelectedStyle != null )
                            {
                                appearance.BorderShadowColor = currentSkin.HeaderContainsSelectedStyle.BackColor;
                                appearance.PressedColor = currentSkin.HeaderContainsSelectedStyle.ForeColor;
                            }
                            appearance.SelectionBackColor = sheetView.SelectionBackColor;
                            appearance.SelectionForeColor = sheetView.SelectionForeColor;
                            appearance.SelectionFont = sheetView.SelectionFont;
                            // Sheet lock colors and font only fill values the style left empty.
                            if ( appearance.LockBackColor == Color.Empty )
                                appearance.LockBackColor = sheetView.LockBackColor;
                            if ( appearance.LockForeColor == Color.Empty )
                                appearance.LockForeColor = sheetView.LockForeColor;
                            if ( appearance.LockFont == null )
                                appearance.LockFont = sheetView.LockFont;

                            Color noteIndicatorColor = style.NoteIndicatorColor;
                            Size noteIndicatorSize = style.NoteIndicatorSize;

                            if ( headerPaintingDisabled )
                            {
                                // A disabled header is tinted with translucent yellow (alpha 60)
                                // for back, selection and lock colors.
                                appearance.SelectionBackColor = appearance.LockBackColor = Color.FromArgb( 60, Color.Yellow );
                                appearance.BackColor = Color.FromArgb( 60, Color.Yellow );
                            }

                            Image backupImage = null;
                            bool savePicture = false;
                            // Expandable rows get an expand/collapse picture on the auto-text
                            // column. The indicator bitmaps are rebuilt only when the fore color
                            // differs from the last one used, which backColor caches.
                            if ( sheetView.ChildRelationCount > 0
                            && spanColumn == rowHeaderAutoTextIndex && style.Renderer is ColumnHeaderRenderer && sheetView.GetRowExpandable( spanRow ) )
                            {
                                if ( !backColor.Equals( style.ForeColor ) )
                                {
                                    UpdateIndicatorBitmaps( style );
                                    backColor = style.ForeColor;
                                }

                                // When any span exists in the sheet or row header span model, the
                                // picture is cleared and not backed up. Otherwise the old picture
                                // is saved and restored after the cell is painted.
                                bool isAllChildSpanModel = !CheckNoRowSpans( sheetView.SpanModel, 0, 0, sheetView.RowCount, sheetView.ColumnCount, false ) ||
                                    !CheckNoRowSpans( sheetView.RowHeaderSpanModel, 0, 0, sheetView.RowCount, sheetView.RowHeaderColumnCount, false );
                                ColumnHeaderRenderer entryRenderer = ( ColumnHeaderRenderer )style.Renderer;
                                if( isAllChildSpanModel )
                                {
                                    entryRenderer.Picture = null;
                                }
                                else if( sheetView.IsRowExpanded( spanRow ) )
                                {
                                    backupImage = entryRenderer.Picture;
                                    savePicture = true;
                                    // Expanded rows use images 2 or 3 and collapsed rows use 0 or
                                    // 1. Owner.Enabled chooses between each pair.
                                    if( Owner.Enabled )
                                        entryRenderer.Picture = GetImage( 2 );
                                    else
                                        entryRenderer.Picture = GetImage( 3 );
                                }
                                else
                                {
                                    backupImage = entryRenderer.Picture;
                                    savePicture = true;
                                    if( Owner.Enabled )
                                        entryRenderer.Picture = GetImage( 0 );
                                    else
                                        entryRenderer.Picture = GetImage( 1 );
                                }
                            }

                            // Cells reduced to zero width or height by grid lines or grip trimming
                            // get none of the painting in this block.
                            if( this_width > 0 && this_height > 0 )
                            {
                                Point posPt = spreadControl.PointToClient( Control.MousePosition );
                                BandRange mouseOverRow = HitTestRowResize( headerViewRow, posPt.Y );

                                bool isMouseOverMergeRow = false;
                                HitTestInformation hitTestInformation = HitTestAt( posPt.X, posPt.Y, true, HitTestType.RowHeader );
                                if( hitTestInformation.Type == HitTestType.RowHeader )
                                {
                                    isMouseOverMergeRow = hitTestInformation.HeaderInfo.Row == spanRow;
                                }
                                // A row resize hit overrides the header hit test. While resizing,
                                // the resized row counts unless ResizeRegion is -2. The result
                                // then needs paintHeader and an active mouse.
                                if( mouseOverRow != null && !IsResizing )
                                {
                                    isMouseOverMergeRow = mouseOverRow.Origin == spanRow;
                                }
                                else if( IsResizing )
                                {
                                    isMouseOverMergeRow = ResizeRowIndex == spanRow && ResizeRegion != -2;
                                }
                                isMouseOverMergeRow &= paintHeader && IsMouseActive;
                                bool isActiveRowMergedRow = overSpan != null && rowHeaderAutoTextIndex >= overSpan.Row && rowHeaderAutoTextIndex < overSpan.Row + overSpan.RowCount;
                                appearance.MouseOver = isMouseOverMergeRow && IsRowResizing && FindRowViewportAt( posPt.Y ) == headerViewRow;
                                if( style.Renderer is IRangeSelectionRenderer && CellSpanSelectionPolicy != 0 )
                                {
                                    // Range-selection renderers show hover only over the same
                                    // header column. Range selection with the mouse turns hover
                                    // off.
                                    appearance.MouseOver &= hitTestInformation.Type == HitTestType.RowHeader && hitTestInformation.HeaderInfo.Column == spanColumn;
                                }
                                if( isMouseRangeSelecting )
                                {
                                    appearance.MouseOver = false;
                                }
                                appearance.ShowActive = appearance.MouseOver;
                                if( CellSpanSelectionPolicy == 0 )
                                {
                                    // With policy 0, the active look is limited to the auto-text
                                    // column or to a span covering it. The `==` binds before the
                                    // non-short-circuit `|`.
                                    appearance.ShowActive &= j == rowHeaderAutoTextIndex | isActiveRowMergedRow;
                                }
                                else
                                {
                                    appearance.ShowActive &= hitTestInformation.Type == HitTestType.RowHeader && hitTestInformation.HeaderInfo.Column == spanColumn;
                                }
                                // Range-selection renderers show the active look only for selected
                                // rows, ignoring hover. A disabled header never shows it.
                                if( style.Renderer is IRangeSelectionRenderer )
                                {
                                    appearance.ShowActive = paintHeader && selected;
                                }
                                appearance.IsDirty = paintHeader && selected;
                                if( headerPaintingDisabled )
                                {
                                    appearance.ShowActive = false;
                                }

                                Rectangle paintBounds = new Rectangle( this_left, this_top, this_width, this_height );

                                bool bChangeScaleDimension;
                                if( protect )
                                {
                                    bool containsSelectionInRow = IsRowSpanSelected( row, spanRow );
                                    if( style.Renderer is IRangeSelectionRenderer )
                                    {
                                        // For range-selection renderers, the contains-selection
                                        // look is dropped on a selected row when the viewport is
                                        // scrolled horizontally and no columns are frozen. Other
                                        // renderers never show it on a fully selected row.
                                        appearance.ContainsSelection = paintHeader && (containsSelection || containsSelectionInRow && spreadControl.PaintSelectionHeader);
                                        int xLeftCol = GetViewportLeftColumn( 0 );
                                        if ( selected && xLeftCol != 0 && sheetView.FrozenColumnCount == 0 )
                                        {
                                            appearance.ContainsSelection = false;
                                        }
                                    }
                                    else
                                    {
                                        appearance.ContainsSelection = paintHeader && (containsSelection || containsSelectionInRow && spreadControl.PaintSelectionHeader) && !selected;
                                    }
                                }

                                // Renderers that draw their own grid lines get the untrimmed cell
                                // rectangle, and the DrawGridLines call below is skipped for them.
                                if( style.Renderer is IRenderCellGridLine )
                                {
                                    paintBounds = new Rectangle( left0, top0, width0, height0 );
                                }

                                // Header image renderers receive the scaled image set only when
                                // scaled bitmaps exist; otherwise they get null.
                                if( style.Renderer is IHeaderImages )
                                {
                                    if( bitmapsByScale.Count > 0 )
                                        ( ( IHeaderImages )style.Renderer ).Images = GetAllImages();
                                    else
                                        ( ( IHeaderImages )style.Renderer ).Images = null;
                                }

                                if ( isActiveRow && j == tempRowHeaderSelectorIndex )
                                {
                                    appearance.IsPressed = true;
                                }
                                else
                                {
                                    appearance.IsPressed = false;
                                }

                                // Outside a span, or when the selector is not on the span's first
                                // column, only the selector column of the active row gets Editing
                                // or Active. Other selector columns get Unused. In a span, the
                                // active test uses the span's row range.
                                if( overSpan == null || overSpan != null && tempRowHeaderSelectorIndex != overSpan.Row )
                                {
                                    bool isActiveCol = (sheetView.ActiveRowIndex == row.Origin && sheetView.IsColumnVisibleAvailable);
                                    if ( showEditingRowSelector && editingRowSelector )
                                    {
                                        if( isActiveCol && j == tempRowHeaderSelectorIndex )
                                        {
                                            appearance.RowSelector = RowSelectorState.Editing;
                                        }
                                    }
                                    else if( showRowSelector && j == tempRowHeaderSelectorIndex && isActiveCol )
                                    {
                                        if( Owner.Enabled )
                                            appearance.RowSelector = RowSelectorState.Active;
                                        else
                                            appearance.RowSelector = RowSelectorState.Disabled;
                                    }
                                    else if( showRowSelector || (showEditingRowSelector && appearance.IsPressed) )
                                    {
                                        if( j == tempRowHeaderSelectorIndex && sheetView.IsColumnVisibleAvailable )
                                            appearance.RowSelector = RowSelectorState.Unused;
                                        else
                                            appearance.RowSelector = RowSelectorState.None;
                                    }
                                    else
                                        appearance.RowSelector = RowSelectorState.None;
                                }
                                else
                                {
                                    bool isActiveCol = (sheetView.ActiveRowIndex >= overSpan.Column && sheetView.ActiveRowIndex < overSpan.Column + overSpan.ColumnCount && sheetView.IsColumnVisibleAvailable);
                                    if ( showEditingRowSelector && editingRowSelector && isActiveCol )
                                    {
                                        appearance.RowSelector = RowSelectorState.Editing;
                                    }
                                    else if( showRowSelector && isActiveCol )
                                    {
                                        if( Owner.Enabled )
                                            appearance.RowSelector = RowSelectorState.Active;
                                        else
                                            appearance.RowSelector = RowSelectorState.Disabled;
                                    }
                                    else if( (showRowSelector || showEditingRowSelector) && sheetView.IsColumnVisibleAvailable )
                                    {
                                        appearance.RowSelector = RowSelectorState.Unused;
                                    }
                                    else
                                        appearance.RowSelector = RowSelectorState.None;
                                }

                                // When the scale differs from the zoom, fonts are backed up before
                                // painting and restored right after, so the scaling change does
                                // not persist on the appearance.
                                bChangeScaleDimension = ScaleDimensionX != ZoomFactor;
                                appearance.ScaleDimensionX = spreadControl.BaseZoomFactor;
                                if( bChangeScaleDimension )
                                    appearance.BackupFonts();

                                // For the SelectionRenderer style (or 0), the renderer is told the
                                // cell is not selected. The SelectionRenderer overlay painted
                                // later draws the highlight instead. Disabled controls and locked
                                // cells on protected sheets are painted as locked.
                                if ( paintHeader && selected &&
                                    ( sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == 0 ) )
                                {
                                    IRenderer r = style.Renderer;
                                    if( r != null )
                                        global::CellPainter.PaintCell( r, sheetView, PaintingLocation.RowHeader, spanRow, spanColumn,
                                                          graphics, paintBounds, appearance, value,
                                                          false, spreadControl != null && !spreadControl.Enabled || (sheetView.Protect && style.Locked), ScaleDimensionX, null );
                                }
                                else
                                {
                                    IRenderer r = style.Renderer;
                                    if( r != null )
                                        global::CellPainter.PaintCell( r, sheetView, PaintingLocation.RowHeader, spanRow, spanColumn,
                                                          graphics, paintBounds, appearance, value,
                                                          paintHeader && selected, spreadControl != null && !spreadControl.Enabled || (sheetView.Protect && style.Locked), ScaleDimensionX, null );
                                }

                                // The skin selection painter adds the range highlight only on the
                                // last header column, and never while printing.
                                if( style.Renderer is IRangeSelectionRenderer && appearance.ContainsSelection &&
                                    appearance.IsSelected && !visualStylesWorkaround && selectionPainter != null )
                                {
                                    selectionPainter.PaintCellContent( paintData, paintBounds, Shape2.Shape22 );
                                }

                                if( bChangeScaleDimension )
                                {
                                    appearance.RestoreFonts();
                                }

                                // Row error icons are drawn only in the last header column and
                                // only for cells larger than 14 by 14 times the zoom. Example: at
                                // zoom 1, a 15-pixel-wide, 20-pixel-high cell qualifies.
                                if ( !bHideResizeLine && showRowErrors && sheetView.DataModel is IErrorTextSupport && spanColumn == jn - 1 )
                                {
                                    string error = GetViewCellText( sheetView, spanRow, -1 );
                                    if ( !String.IsNullOrEmpty( error ) && this_width > 14f * ZoomFactor && this_height > 14f * ZoomFactor )
                                    {
                                        Rectangle rect = Rectangle.Empty;
                                        IErrorIconSupport errorIconSupport = style.CellType as IErrorIconSupport;
                                        if ( errorIconSupport != null )
                                        {
                                            rect = new Rectangle( this_left, this_top, this_width, this_height );
                                            rect = errorIconSupport.GetErrorIconBound( graphics, appearance, rect, ScaleDimensionX );
                                        }
                                        else
                                        {
                                            // The default icon is 12 by 11, scaled, placed 17
                                            // units from the right and vertically near the middle.
                                            // Example: at scale 1 with bounds (0,0,40,20), it
                                            // lands at (23,5,12,11).
                                            rect = new Rectangle( paintBounds.Left + paintBounds.Width - ( int )( 17f * ScaleDimensionX ), paintBounds.Top + paintBounds.Height / 2 - ( int )( 5f * ScaleDimensionX ),
                                                ( int )( 12f * ScaleDimensionX ), ( int )( 11f * ScaleDimensionX ) );
                                        }

                                        // The icon is painted only when it starts strictly inside
                                        // the bounds. The clip to paintBounds is undone right
                                        // after painting.
                                        if ( rect != Rectangle.Empty && rect.X > paintBounds.X && rect.Y > paintBounds.Y )
                                        {
                                            GraphicsState previousState = graphics.Save();
                                            graphics.SetClip( paintBounds );
                                            errorIconRenderer.Paint( graphics, rect );
                                            graphics.Restore( previousState );
                                        }
                                    }
                                }
                            }

                            if( !spreadControl.IsPrinting && !( style.Renderer is IRenderCellGridLine ) )
                            {
                                DrawGridLines( graphics, left0, top0, width0, height0, hGrLine, vGrLine, appearance.BackColor, IsRightToLeftLayout(), appearance.IsGrayscale );
                            }

                            if (!bHideResizeLine)
                            {
                                // The border covers the cell plus its overhang, matching the
                                // widened clip used for spans and the clip bounds.
                                PaintBorder(graphics, left0 - overSpanLeft, top0 - overSpanBottom, width0 + overSpanLeft + overSpanRight, height0 + overSpanBottom, cellBorder, rightToLeft, appearance.IsGrayscale, false);
                                if (showNoteIndicators && sheetView.RowHeaderDataModel.GetNote(sheetView.GetModelRowFromViewRow(spanRow), spanColumn) != null)
                                {
                                    // The note indicator is clamped to the cell, then scaled and
                                    // rounded up. Right-to-left places it at the cell's left edge,
                                    // left-to-right at the right edge. Example: left 0, width 40,
                                    // indicator 6 gives x = 34 + measures[0].
                                    int width = Math.Min(noteIndicatorSize.Width, this_width);
                                    int height = Math.Min(noteIndicatorSize.Height, this_height);
                                    width = DoubleMath.CeilingRounded(width * ScaleDimensionX);
                                    height = DoubleMath.CeilingRounded(height * ScaleDimensionX);
                                    int[] measures = GetNoteIndicatorPoints(row, col, overSpan, style.NoteIndicatorPosition, width, height);
                                    // The enhanced renderer is used when the feature is on and the
                                    // header data model does not support groups. Renderers
                                    // implementing the third interface also get the position and
                                    // the direction.
                                    bool isEnhanced = (spreadControl.Features.EnhancedShapeEngine && !(sheetView.RowHeaderDataModel is IGroupSupport));
                                    INoteIndicatorRenderer2 noteRenderer = (isEnhanced ? NoteIndicatorRenderer : defaultNoteRenderer) as INoteIndicatorRenderer2;
                                    if (noteRenderer != null)
                                    {
                                        var r3 = noteRenderer as INoteIndicatorRenderer3;
                                        if (!IsLeftToRight())
                                        {
                                            if (r3 != null)
                                            {
                                                r3.Paint(graphics, this_left + measures[0], this_top + measures[1], width, height,
                                                    noteIndicatorColor, style.NoteIndicatorPosition, true);
                                            }
                                            else
                                                noteRenderer.Paint(graphics, this_left + measures[0], this_top + measures[1], width, height, noteIndicatorColor);
                                        }
                                        else
                                        {
                                            if (r3 != null)
                                            {
                                                r3.Paint(graphics, this_left + (this_width - width) + measures[0], this_top + measures[1],
                                                    width, height, noteIndicatorColor, style.NoteIndicatorPosition, false);
                                            }
                                            else
                                                noteRenderer.Paint(graphics, this_left + (this_width - width) + measures[0], this_top + measures[1],
                                                    width, height, noteIndicatorColor);

                                        }
                                    }
                                    else
                                    {
                                        NoteIndicatorRenderer.Paint(graphics, this_left + (this_width - width) + measures[0], this_top + measures[1], width, height);
                                    }
                                }
                            }
                            if( drawMoveMarkers && anchorRow != -1 && spanColumn == rowHeaderAutoTextIndex )
                            {
                                // Red triangles mark the drop position only when
                                // columnSelectionIndex is outside the anchor range. Example:
                                // anchorRow 5 and count 2 allow indexes below 5 or from 8 up.
                                if( columnSelectionIndex < anchorRow || columnSelectionIndex >= anchorRow + columnViewportCount + 1 )
                                {
                                    if( columnSelectionIndex == spanRow )
                                    {
                                        graphics.FillPolygon( Brushes.Red, new Point[] { new Point( left0, top0 - triX ), new Point( left0, top0 + triX - 1 ), new Point( left0 + triX, top0 - 1 ) }, FillMode.Winding );
                                        graphics.FillPolygon( Brushes.Red, new Point[] { new Point( left0 + width0, top0 - triY ), new Point( left0 + width0, top0 + triY - 2 ), new Point( left0 + width0 - triY, top0 - 1 ) }, FillMode.Winding );
                                    }
                                    else if( columnSelectionIndex == spanRow + 1 && rowRange.Count > 0 && spanRow == rowRange[rowRange.Count - 1].Origin )
                                    {
                                        graphics.FillPolygon( Brushes.Red, new Point[] { new Point( left0, top0 + height0 - triX ), new Point( left0, top0 + height0 + triX - 1 ), new Point( left0 + triX, top0 + height0 - 1 ) }, FillMode.Winding );
                                        graphics.FillPolygon( Brushes.Red, new Point[] { new Point( left0 + width0, top0 + height0 - triY ), new Point( left0 + width0, top0 + height0 + triY - 2 ), new Point( left0 + width0 - triY, top0 + height0 - 1 ) }, FillMode.Winding );
                                    }
                                }
                            }

                            // The swapped expand picture is put back, so the shared renderer keeps
                            // its own picture for other cells.
                            if( style.Renderer is ColumnHeaderRenderer && savePicture )
                            {
                                ( ( ColumnHeaderRenderer )style.Renderer ).Picture = backupImage;
                            }

                            // The separate selection overlay is drawn for SelectionRenderer and
                            // Both styles. An ISelectionPainter gets its row-header-specific call.
                            if( paintHeader && selected )
                            {
                                if( sheetView.SelectionStyle == SelectionStyles.SelectionRenderer ||
                                    sheetView.SelectionStyle == SelectionStyles.Both )
                                {
                                    if( null != SelectionRenderer )
                                    {
                                        if( SelectionRenderer is ISelectionPainter )
                                            ( ( ISelectionPainter )SelectionRenderer ).PaintRowHeaderSelection( graphics, left0, top0, width0, height0 );
                                        else
                                            SelectionRenderer.PaintSelection( graphics, left0, top0, width0, height0 );
                                    }
                                }
                            }

                            if( overSpan != null )
                            {
                                graphics.Restore( spanSave );
                            }
                        }
                    }

                    // For expanded rows in a non-negative viewport, the detail area across the
                    // full control width is painted gray. Its height replaces the cell height when
                    // placing the preview row.
                    spanRow = row.Origin;
                    int topHeader = height0;
                    if( headerViewRow >= 0 && sheetView.ChildRelationCount > 0 && sheetView.IsRowExpanded( spanRow ) )
                    {
                        BandRange rowHeaderPos = rowHeaderPosition[i];
                        left0 = GetRowHeaderAreaHeight();
                        top0 = rowHeaderPos.Start;

                        PaintGrayArea( graphics, left0, top0, Bounds.Width, rowHeaderPos.Count );
                        topHeader = rowHeaderPos.Count;
                    }

                    if( sheetView.PreviewRowInfo.Visible )
                    {
                        int previewHeight = row.Trailing;

                        int wid = GetRowHeaderWidth();

                        int x;
                        if (rightToLeft)
                            x = colRange[colRange.Count - 1].Start;
                        else
                            x = colRange[0].Start;
                        // The preview row sits under the band. When top0 is 0, it uses the span's
                        // bottom or the band's bottom instead. Example: a band at 40 with count 20
                        // and no span gives y = 60.
                        int y = top0 == 0 ? overSpan != null ? overSpan.ViewRow + overSpan.ViewRowCount : row.Start + row.Count : top0 + topHeader;
                        Rectangle RHVL = new Rectangle( x, y, wid, previewHeight );
                        PaintPreviewRow( graphics, sheetView, RHVL, row.Origin, 0, true, false, false );
                    }
                }

                // An expanded last row uses its full position, so the gray fill below starts after
                // its detail area.
                int n2 = rowRange.Count - 1;
                BandRange lastRow = rowRange[n2];
                int lastPreviewHeight = lastRow.Trailing;
                if (headerViewRow >= 0 && sheetView.IsRowExpanded(lastRow.Origin))
                {
                    lastRow = rowHeaderPosition[n2];
                }
                col = colRange[colRange.Count - 1];
                ColumnSegment firstCol = colRange[0];
                // The gaps beside the header columns are filled gray. Which side is the first
                // column depends on layout direction.
                if (IsLeftToRight())
                {
                    if (col.Start + col.Width < RowHeaderBound.X + RowHeaderBound.Width)
                    {
                        PaintGrayArea(graphics, col.Start + col.Width, RowHeaderBound.Y, RowHeaderBound.X + RowHeaderBound.Width - (col.Start + col.Width), RowHeaderBound.Height);
                    }
                    if (firstCol.Start > RowHeaderBound.X)
                        PaintGrayArea(graphics, RowHeaderBound.X, RowHeaderBound.Y, firstCol.Start - RowHeaderBound.X, RowHeaderBound.Height);
                }
                else
                {
                    if (RowHeaderBound.X < col.Start)
                        PaintGrayArea(graphics, RowHeaderBound.X, RowHeaderBound.Y, col.Start - RowHeaderBound.X, RowHeaderBound.Height);
                    if (firstCol.Start + firstCol.Width < RowHeaderBound.Right)
                        PaintGrayArea(graphics, firstCol.Start + firstCol.Width, RowHeaderBound.Y, RowHeaderBound.Right - firstCol.Start - firstCol.Width, RowHeaderBound.Height);
                }
                // The space below the last row is filled gray. When preview rows are visible, the
                // space starts after the last row's preview.
                if (sheetView.PreviewRowInfo.Visible)
                {
                    int maxTop = lastRow.Start + lastRow.Count + lastPreviewHeight;
                    if (maxTop < RowHeaderBound.Y + RowHeaderBound.Height)
                        PaintGrayArea(graphics, RowHeaderBound.X, maxTop, RowHeaderBound.Width, RowHeaderBound.Y + RowHeaderBound.Height - maxTop);
                }
                else if (lastRow.Start + lastRow.Count < RowHeaderBound.Y + RowHeaderBound.Height)
                {
                    PaintGrayArea(graphics, RowHeaderBound.X, lastRow.Start + lastRow.Count, RowHeaderBound.Width, RowHeaderBound.Y + RowHeaderBound.Height - (lastRow.Start + lastRow.Count));
                }
                // Any space above the first band inside the header bounds is also filled gray.
                BandRange rt = rowRange[0];
                if (rt.Start > RowHeaderBound.Top)
                    PaintGrayArea(graphics, RowHeaderBound.X, RowHeaderBound.Top, RowHeaderBound.Width, rt.Start - RowHeaderBound.Y);
            }
            else
            {
                // With no rows or columns to show, the whole header area is filled gray.
                PaintGrayArea(graphics, RowHeaderBound.X, RowHeaderBound.Y, RowHeaderBound.Width, RowHeaderBound.Height);
            }
            graphics.Restore(save);
        }
    }
}
