/*
 * Paints the focus marquee around the grip range in one pane, drives the animated copy and cut
 * clipboard UI, repaints copy source and formula reference ranges, and tracks the hover anchor of
 * the chart data indicator. To paint the marquee, PaintFocusIndicator decides whether the
 * selection reaches the pane, treating pinned rows and columns one axis at a time.
 * DrawFocusIndicator then asks ComputeFocusBounds for the pixel rectangle and four edge flags,
 * widens the clip so border pixels on pane edges survive, and hands the work to the renderer.
 * SetCopySelecting starts or stops the workbook set's clipboard UI. It shares the borderPainter
 * field and the paint timer with the rest of the view, and the IsUICopySelecting getter reads that
 * state back from the workbook set.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Spd = FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;


namespace FarPoint.Win.Spread
{
	/// <summary>
    /// Represents a spread sheet display work within the spread component.  
    /// The SpreadView object provides methods for manipulating data in a spreadsheet. 
    /// It is both the visual presenter for the data, and the visual editor as well. 
    /// </summary>
    public partial class SpreadView
    {
        /// <summary>
        /// Draws the marquee only in the pane given by (viewportIndexY, viewportIndexX), clipped to
        /// that pane. Its GraphicsState is saved before any clip change and restored at the end, so
        /// later painting sees the caller's clip.
        /// </summary>
        private void PaintFocusIndicator( Graphics gr, int viewportIndexY, int viewportIndexX, Rectangle clipBounds )
        {
            SheetView activeSheet = GetSheetView();
            // Exits early when there is no sheet view, when the grip cannot be shown, or when
            // HasSheetView() reports true.
            if( activeSheet == null || !CanShowSelectionGrip() || HasSheetView() )
                return;
            // Unless the Protect legacy behavior flag is set, the marquee is painted only when the
            // worksheet lock check passes.
            if( ( activeSheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect ) == 0 && !IsEditAllowed( activeSheet.Worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)16384 ) )
                return;
            // The pane's row and column lists give the visible index span, and an empty list means
            // nothing can be painted.
            SegmentList rowViewportInfos = GetRowPane( viewportIndexY, true );
            AxisBandList columnViewportInfos = GetColumnPane( viewportIndexX, true );

            if( rowViewportInfos == null || rowViewportInfos.Count == 0 || columnViewportInfos == null || columnViewportInfos.Count == 0 )
                return;

            int viewportLeftColumn = columnViewportInfos != null && columnViewportInfos.Count > 0 ? columnViewportInfos[0].Index : 0;
            int viewportRightColumn = columnViewportInfos != null && columnViewportInfos.Count > 0 ? columnViewportInfos[columnViewportInfos.Count - 1].Index : 0;

            int viewportTopRow = rowViewportInfos != null && rowViewportInfos.Count > 0 ? rowViewportInfos[0].Index : 0;
            int viewportBottomRow = rowViewportInfos != null && rowViewportInfos.Count > 0 ? rowViewportInfos[rowViewportInfos.Count - 1].Index : 0;

            int frozenRowCount = activeSheet.FrozenRowCount;
            int frozenColumnCount = activeSheet.FrozenColumnCount;

            GridLayout headerLayout = GetRowHeaderPane( true );
            int[] pinnedRowArray = headerLayout.columnOrder;

            bool pinnedRow = IsPinnedRowAvailable();

            int[] pinnedColumnArray = headerLayout.rowOrder;

            bool pinnedColumn = IsPinnedColumnAvailable();

            // In pane 0, the left bound moves back one visible column when the pane is scrolled,
            // so a selection that ends just left of the pane still counts as touching it. For
            // example, a first pane column of 5 becomes FindVisibleColumnBackward(4), which is 4
            // when column 4 is visible.
            if( viewportIndexX == 0 && viewportLeftColumn > 0 )
                viewportLeftColumn = FindVisibleColumnBackward( --viewportLeftColumn, false, false );

            // In pane -1 with frozen columns, the right bound moves forward to the next visible
            // column, the counterpart of the step above.
            if( viewportIndexX == -1 && frozenColumnCount > 0 && viewportRightColumn < activeSheet.ColumnCount - 1 )
                viewportRightColumn = GetVisibleColumnIndex( ++viewportRightColumn, false, false );

            // The top bound of pane 0 is extended backwards in the same way as the left bound, so
            // a selection ending just above the pane still touches it.
            if( viewportIndexY == 0 && viewportTopRow > 0 )
                viewportTopRow = FindVisibleRowBackward( --viewportTopRow, false );

            // In pane -1 with frozen rows, the bottom bound moves forward to the next visible row.
            if( viewportIndexY == -1 && frozenRowCount > 0 && viewportBottomRow < activeSheet.RowCount - 1 )
                viewportBottomRow = FindVisibleRowForward( ++viewportBottomRow, false );

            CellRange selection = null;
            // A Row or Column of -1 in the grip range means the selection spans every row or every
            // column.
            selection = GetGripRange( false );

            // With pinned rows or columns present, a successful TryExpandSelection shrinks the
            // marquee to the active cell alone.
            if( selection.Row != -1 && selection.Column != -1 && ( pinnedColumn || pinnedRow ) )
            {
                List<CellRange> ranges;
                if( TryExpandSelection( activeSheet, selection.Row, selection.Column, selection.Row2, selection.Column2, out ranges, pinnedRowArray, pinnedColumnArray ) )
                    selection = new CellRange( activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex, 1, 1 );
            }

            // For example, top row 10, bottom row 30, left column 2 and right column 6 give
            // CellRange(10, 2, 21, 5).
            CellRange viewRange = new CellRange( viewportTopRow, viewportLeftColumn, viewportBottomRow - viewportTopRow + 1, viewportRightColumn - viewportLeftColumn + 1 );

            GraphicsState savedState = gr.Save();

            bool selectionOutsideViewport = false;
            Rectangle clipbounds = Rectangle.Truncate( gr.ClipBounds );
            // Compares the active cell rectangle with the header layout origins to find out
            // whether the marquee sits flush against the pane edge.
            Rectangle viewportRect = GetActiveCellRectangle( activeSheet );
            bool drawSelectionBorderAroundChest = false;
            // For a whole-row selection flush with the pane edge, the clip is widened by 2 pixels
            // on that edge so the border is not cut off. In right-to-left layout only the width
            // grows, while left-to-right layout also moves X left by 2.
            if( selection.Column == -1 )
            {
                if( IsRightToLeft() )
                {
                    if( headerLayout.OriginX == viewportRect.Right )
                    {

                        clipbounds.Width += 2;
                        gr.SetClip( clipbounds, CombineMode.Replace );
                    }
                }
                else
                {
                    if( headerLayout.RowsScrolled == viewportRect.X )
                    {
                        clipbounds.X -= 2;
                        clipbounds.Width += 2;
                        gr.SetClip( clipbounds, CombineMode.Replace );
                    }
                }
            }
            // The top of the clip is extended by 2 pixels for whole-column selections, or when the
            // active cell sits at the pane's top origin.
            if( selection.Row == -1 || headerLayout.ColumnsScrolled == viewportRect.Y )
            {
                clipbounds.Y -= 2;
                clipbounds.Height += 2;
                gr.SetClip( clipbounds, CombineMode.Replace );
            }

            if( selection.Row != -1 && selection.Column != -1 )
            {
                selectionOutsideViewport = true;
                // Only a range with a real row and column is passed through ResolvePreviewRange;
                // whole-row or whole-column ranges keep their -1 markers.
                selection = activeSheet.ResolvePreviewRange( selection );
            }

            // With pinned rows or columns, visibility is decided one axis at a time, columns
            // first, because pinned bands break the plain index overlap test.
            if( pinnedColumn || pinnedRow )
            {
                if( selection.Column >= 0 && pinnedColumn )
                {
                    // In pane 0, a selection that ends on a pinned column is drawn only when pane
                    // 0 has no left offset and its first visible band after the leading one is the
                    // first visible column after the frozen ones.
                    if( viewportIndexX == 0 && IsIndexPinned( selection.Column2, pinnedColumnArray ) )
                    {
                        AxisBand viewportInfo;
                        drawSelectionBorderAroundChest = GetViewportLeftOffset( 0 ) == 0 && ( viewportInfo = columnViewportInfos.FindNextVisible( columnViewportInfos[ 0 ].Index ) ) != null ? viewportInfo.Index == GetVisibleColumnIndex( frozenColumnCount, true, true ) : false;
                    }
                    else if( viewportIndexX == -1 )
                    {
                        AxisBandList viewportColumns = GetColumnPane( 0, true );
                        AxisBandList pinnedColumnInfos = viewportColumns;
                        // In pane -1, a selection starting exactly at pane 0's first column
                        // applies the same pinned test against pane 0's bands.
                        if( viewportColumns != null && pinnedColumnInfos.Count > 0 && selection.Column == pinnedColumnInfos[ 0 ].Index && pinnedColumnInfos[ 0 ].Index == selection.Column )
                        {
                            AxisBand viewportInfo;
                            drawSelectionBorderAroundChest = GetViewportLeftOffset( 0 ) == 0 && ( viewportInfo = pinnedColumnInfos.FindNextVisible( pinnedColumnInfos[ 0 ].Index ) ) != null ? GetVisibleColumnIndex( frozenColumnCount, true, true ) == viewportInfo.Index : false;
                        }
                        else
                        {
                            // Min(Column2, right) < Max(Column, left) means the spans are
                            // disjoint. For example, a selection of columns 3 to 5 against a view
                            // of 6 to 12 gives 5 < 6, so nothing is drawn, while 3 to 8 gives 8 <
                            // 6, which is false, so the marquee is drawn.
                            drawSelectionBorderAroundChest = selection.Column == -1 || !( Math.Min( selection.Column2, viewportRightColumn ) < Math.Max( selection.Column, viewportLeftColumn ) );
                        }
                    }
                    else
                        drawSelectionBorderAroundChest = selection.Column == -1 || !( Math.Min( selection.Column2, viewportRightColumn ) < Math.Max( selection.Column, viewportLeftColumn ) );
                }
                else
                    drawSelectionBorderAroundChest = selection.Column == -1 || !( Math.Min( selection.Column2, viewportRightColumn ) < Math.Max( selection.Column, viewportLeftColumn ) );

                // The row axis is checked only after the column axis passes, and it mirrors the
                // column logic with the top offset and FindVisibleRowForward.
                if( drawSelectionBorderAroundChest )
                {
                    if( selection.Row >= 0 && pinnedRow )
                    {
                        if( viewportIndexY == 0 && IsIndexPinned( selection.Row2, pinnedRowArray ) )
                        {
                            SheetSegment viewportInfo;
                            drawSelectionBorderAroundChest = GetViewportTopOffset( 0 ) == 0 && ( viewportInfo = rowViewportInfos.FindNextVisible( rowViewportInfos[ 0 ].Index ) ) != null ? viewportInfo.Index == FindVisibleRowForward( frozenRowCount, true ) : false;
                        }
                        else if( viewportIndexY == -1 )
                        {
                            SegmentList viewportRows = GetRowPane( 0, true );
                            SegmentList pinnedRowInfos = viewportRows;
                            if( viewportRows != null && pinnedRowInfos.Count > 0 && pinnedRowInfos[ 0 ].Index == selection.Row )
                            {
                                SheetSegment viewportInfo;
                                drawSelectionBorderAroundChest = GetViewportTopOffset( 0 ) == 0 && ( viewportInfo = pinnedRowInfos.FindNextVisible( pinnedRowInfos[ 0 ].Index ) ) != null ? FindVisibleRowForward( frozenRowCount, true ) == viewportInfo.Index : false;
                            }
                            else
                            {
                                // For example, rows 20 to 25 against a view of 0 to 19 give
                                // Min(25, 19) = 19 < Max(20, 0) = 20, so the row axis fails and
                                // nothing is drawn.
                                drawSelectionBorderAroundChest = selection.Row == -1 || !( Math.Min( selection.Row2, viewportBottomRow ) < Math.Max( selection.Row, viewportTopRow ) );
                            }
                        }
                        else
                            drawSelectionBorderAroundChest = selection.Row == -1 || !( Math.Min( selection.Row2, viewportBottomRow ) < Math.Max( selection.Row, viewportTopRow ) );
                    }
                    else
                        drawSelectionBorderAroundChest = selection.Row == -1 || !( Math.Min( selection.Row2, viewportBottomRow ) < Math.Max( selection.Row, viewportTopRow ) );
                }
            }
            else
                drawSelectionBorderAroundChest = selection.Intersects( viewRange );

            if( drawSelectionBorderAroundChest )
            {
                // A zero width or height from ComputeRangeRectangle means the range is off screen,
                // so drawing is skipped outside touch mode.
                Rectangle selRect = ComputeRangeRectangle( selection.Row, selection.Column, selection.Row2, selection.Column2, viewportIndexY, viewportIndexX, true, false );
                if( FocusRenderer != null )
                {
                    if( IsTouchStatus || selRect.Width > 0 && selRect.Height > 0 ) //this if condition is added to avoid drawing of active cell frame when it is off screen
                    {
                        bool draw3D = false, drawFlat = false, focusVertical = false, focusHorizontal = false;
                        // The out flags are discarded here; DrawFocusIndicator recomputes them
                        // internally through ComputeFocusBounds.
                        DrawFocusIndicator( gr, viewportIndexY, viewportIndexX, selection, FocusRenderer, out draw3D, out drawFlat, out focusVertical, out focusHorizontal, true, false );
                    }
                }
            }
            gr.Restore( savedState );
        }
        #region ActiveCell Drawing
        /// <summary>
        /// Paints the active cell marquee.
        /// </summary>
        /// <param name="gr"><see cref="System.Drawing.Graphics"/> graphics object where the cell indicator is to be drawn.</param>
        /// <param name="viewportIndexY">The viewport y index.</param>
        /// <param name="viewportIndexX">The viewport x index.</param>
        /// <param name="range"><see cref="FarPoint.Win.Spread.Model.CellRange"/> range to be painted.</param>
        /// <param name="renderer"><see cref="IFocusIndicatorRenderer"/> render that represents a focus indicator.</param>
        /// <param name="draw3D">Whether to draw focus in 3D.</param>
        /// <param name="drawFlat">Whether to draw focus in flat.</param>
        /// <param name="focusVertical">Whether to include vertical focus.</param>
        /// <param name="focusHorizontal">Whether to include horizontal focus.</param>
        /// <param name="clipFocus">A value determining if the drawn result should be clipped to the painted rectangle.</param>
        /// <param name="forceShow">if set to <c>true</c> [force show].</param>
        /// <returns>The rectangle for the active cell marquee.</returns>
        private Rectangle DrawFocusIndicator( Graphics gr, int viewportIndexY, int viewportIndexX, CellRange range, IFocusIndicatorRenderer renderer, out bool draw3D, out bool drawFlat, out bool focusVertical, out bool focusHorizontal, bool clipFocus = true, bool forceShow = false )
        {
            SheetView activeSheet = GetSheetView();
            SegmentList rowViewportInfos = GetRowPane( viewportIndexY, true );
            AxisBandList columnViewportInfos = GetColumnPane( viewportIndexX, true );
            GridLayout headerLayout = GetRowHeaderPane( true );
            // usableBounds starts as the pane rectangle and grows by one border width on edges
            // that touch the pane boundary, so the marquee's outer pixels are not clipped away
            // there.
            Rectangle usableBounds = GetViewportRectangle( viewportIndexY, viewportIndexX, false );

            bool shouldDrawMinus = false;
            // The 2-pixel border scales with DPI and rounds away from zero: 96 DPI gives 2, 120
            // DPI gives 2.5 and so 3, and 144 DPI gives 3.
            int borderWidth = (int)Math.Round( 2f * gr.DpiX / 96f, MidpointRounding.AwayFromZero );
            bool rightToLeft = IsRightToLeft();

            int frozenColumnCount = activeSheet.FrozenColumnCount;
            int frozenRowCount = activeSheet.FrozenRowCount;
            // ComputeFocusBounds supplies the pixel rectangle plus the edge flags: draw3D for the
            // top edge, focusVertical for the bottom, drawFlat for the left and focusHorizontal
            // for the right.
            Rectangle fr = ComputeFocusBounds( range, viewportIndexY, viewportIndexX, out draw3D, out focusHorizontal, out focusVertical, out drawFlat, forceShow );
            // Vertical growth is wanted for whole-column ranges or ranges ending on the pane's
            // last row by origin. For a whole-column range, the trailing frozen row pane (index
            // equal to headerLayout.ColumnCount) is left out.
            if( ( range.Row == -1 || range.Row2 == rowViewportInfos.GetLastByOrigin( false ).Index ) )
            {
                shouldDrawMinus = true;
                if( range.Row == -1 && viewportIndexY == headerLayout.ColumnCount && activeSheet.FrozenTrailingRowCount > 0 )
                    shouldDrawMinus = false;
            }
            else if( range.Row == rowViewportInfos.GetFirstByOrigin( false ).Index )
            {
                if( ( viewportIndexY == -1 ||
                    ( viewportIndexY == 0 && frozenRowCount == 0 ) ||
                    ( viewportIndexY == headerLayout.ColumnCount && activeSheet.FrozenTrailingRowCount > 0 ) ) )
                    shouldDrawMinus = true;
            }

            FlatFocusIndicatorRenderer flatRenderer = renderer as FlatFocusIndicatorRenderer;
            // Only the flat renderer grows vertically: up by one border width when the top edge is
            // drawn, and down when the bottom edge is drawn. The flag is then cleared because the
            // column branches below only ever set it to true.
            if( shouldDrawMinus && flatRenderer != null )
            {
                if( draw3D )
                {
                    usableBounds.Y -= borderWidth;
                    usableBounds.Height += borderWidth;
                }
                if( focusVertical )
                {
                    usableBounds.Height += borderWidth;
                }
                shouldDrawMinus = false;
            }

            // Horizontal growth mirrors the row logic, with the smallest and largest band swapped
            // in right-to-left layout.
            if( ( range.Column == -1 || range.Column2 == columnViewportInfos.GetLargestBand( false ).Index ) )
            {
                shouldDrawMinus = true;
                if( range.Column == -1 && viewportIndexX == headerLayout.RowCount && activeSheet.FrozenTrailingColumnCount > 0 )
                    shouldDrawMinus = false;
            }
            else
            {
                if( ( !rightToLeft && ( range.Column == columnViewportInfos.GetSmallestBand( false ).Index || range.Column2 == columnViewportInfos.GetLargestBand( false ).Index ) ) ||
                    ( rightToLeft && ( range.Column == columnViewportInfos.GetLargestBand( false ).Index || range.Column2 == columnViewportInfos.GetSmallestBand( false ).Index ) ) )
                {
                    if( ( viewportIndexX == -1 ||
                          ( viewportIndexX == 0 && frozenColumnCount == 0 ) ||
                            ( viewportIndexX == headerLayout.RowCount && activeSheet.FrozenTrailingColumnCount > 0 ) ) )
                        shouldDrawMinus = true;
                }
            }

            if( shouldDrawMinus )
            {
                // Left growth applies only to the flat renderer. Right growth applies to the flat
                // renderer, or to any renderer when the range ends on the pane's outermost column
                // on the reading-order end.
                if( drawFlat && flatRenderer != null )
                {
                    usableBounds.X -= borderWidth;
                    usableBounds.Width += borderWidth;
                }
                if( focusHorizontal )
                {
                    if( flatRenderer != null || ( !rightToLeft && range.Column2 == columnViewportInfos.GetLargestBand( false ).Index || rightToLeft && range.Column == columnViewportInfos.GetSmallestBand( false ).Index ) )
                        usableBounds.Width += borderWidth;
                }
            }
            Region saveRegion = null;
            // The clip becomes the focus rectangle inflated by one border width and intersected
            // with usableBounds. For example, fr (100, 50, 64, 20) with a border width of 2
            // becomes (98, 48, 68, 24).
            if( clipFocus )
            {
                saveRegion = gr.Clip;
                Rectangle activeCellBoundingRectangle = fr;
                activeCellBoundingRectangle.Inflate( borderWidth, borderWidth );
                usableBounds.Intersect( activeCellBoundingRectangle );
                gr.SetClip( usableBounds, CombineMode.Replace );
            }
            // The flat renderer also receives the range; other renderers get only the rectangle
            // and the four edge flags.
            if( flatRenderer != null )
                flatRenderer.Paint( gr, fr.X, fr.Y, fr.Width, fr.Height, drawFlat, draw3D, focusHorizontal, focusVertical, range );
            else
                renderer.Paint( gr, fr.X, fr.Y, fr.Width, fr.Height, drawFlat, draw3D, focusHorizontal, focusVertical );

            // Restores the region captured before clipping, so the caller's clip is unchanged
            // after painting.
            if( clipFocus )
                gr.SetClip( saveRegion, CombineMode.Replace );

            return fr;
        }

        /// <summary>
        /// Returns the pixel rectangle of the range in the given pane and sets four edge flags.
        /// draw3D is the top edge, focusVertical the bottom, drawFlat the left and focusHorizontal
        /// the right, with left and right swapped in right-to-left layout. An edge is turned off
        /// when it falls outside the pane or lies on a pane boundary another pane draws.
        /// </summary>
        private Rectangle ComputeFocusBounds( CellRange range, int viewportIndexY, int viewportIndexX, out bool draw3D, out bool focusHorizontal, out bool focusVertical, out bool drawFlat, bool forceShow = false )
        {
            SheetView activeSheet = GetSheetView();
            // A -1 start means the whole axis, so the span runs from 0 across the sheet's count
            // and is clamped to the last index. For example, Row 5 with RowCount 3 gives rows 5 to
            // 7, and RowCount -1 on a 100-row sheet gives rows 0 to 99.
            int cr1Row = range.Row == -1 ? 0 : range.Row;
            int cr1Col = range.Column == -1 ? 0 : range.Column;
            int cr2Row = cr1Row + ( range.RowCount == -1 ? activeSheet.RowCount - 1 : range.RowCount - 1 );
            int cr2Col = cr1Col + ( range.ColumnCount == -1 ? activeSheet.ColumnCount - 1 : range.ColumnCount - 1 );
            cr2Row = Math.Min( activeSheet.RowCount - 1, cr2Row );
            cr2Col = Math.Min( activeSheet.ColumnCount - 1, cr2Col );

            CellRange fr = new CellRange( cr1Row, cr1Col, range.RowCount == -1 ? activeSheet.RowCount : range.RowCount, range.ColumnCount == -1 ? activeSheet.ColumnCount : range.ColumnCount );
            // For multi-column or multi-row ranges, the ends are moved inward past hidden columns
            // and rows, so edge tests use the outermost visible ones.
            if( ( range.Column != -1 && range.ColumnCount > 1 ) || ( range.Column == -1 && activeSheet.ColumnCount > 1 ) )
            {
                cr1Col = FindNextVisibleColumn( cr1Col, range );
                cr2Col = FindPreviousVisibleColumn( cr2Col, range );
            }
            if( ( range.Row > -1 && range.RowCount > 1 ) || ( range.Row == -1 && activeSheet.RowCount > 1 ) )
            {
                cr1Row = FindNextVisibleRow( cr1Row, range );
                cr2Row = FindPreviousVisibleRow( cr2Row, range );
            }

            SegmentList rowViewportInfos = GetRowPane( viewportIndexY, true );
            AxisBandList columnViewportInfos = GetColumnPane( viewportIndexX, true );

            int viewportTopRow = rowViewportInfos != null && rowViewportInfos.Count > 0 ? rowViewportInfos[ 0 ].Index : 0;
            int viewportBottomRow = rowViewportInfos != null && rowViewportInfos.Count > 0 ? rowViewportInfos[ rowViewportInfos.Count - 1 ].Index : 0;

            int viewportLeftColumn = columnViewportInfos != null && columnViewportInfos.Count > 0 ? columnViewportInfos[ 0 ].Index : 0;
            int viewportRightColumn = columnViewportInfos != null && columnViewportInfos.Count > 0 ? columnViewportInfos[ columnViewportInfos.Count - 1 ].Index : 0;

            if( ( range.Row > -1 && range.RowCount > 1 ) || ( range.Row == -1 && activeSheet.RowCount > 1 ) )
            {
                cr1Row = FindNextVisibleRow( cr1Row, range );
            }

            int viewportLeftOffset = GetViewportLeftOffset( viewportIndexX );
            int viewportTopOffset = GetViewportTopOffset( viewportIndexY );

            bool pinnedRow = IsPinnedRowAvailable();
            bool pinnedColumn = IsPinnedColumnAvailable();

            // The top edge shows when the range starts below the pane's first row, or on it while
            // the pane has no partial scroll offset.
            draw3D = ( cr1Row > viewportTopRow ) || ( cr1Row == viewportTopRow && viewportTopOffset == 0 );
            // The right edge shows when the last column lies within the pane (or just left of it
            // with zero offset), and is either before the pane's last column or on it with the
            // bands fitting the viewport width. For example, a last band at 300 with size 80, a
            // first band at 0 and offset 0 give 380, which fits a width of 400.
            focusHorizontal = ( ( ( cr2Col >= viewportLeftColumn ) || ( cr2Col == ( viewportLeftColumn - 1 ) && viewportLeftOffset == 0 ) )
                && ( ( cr2Col < viewportRightColumn ) || ( cr2Col == viewportRightColumn && columnViewportInfos.Count > 0 && !( ( columnViewportInfos[ columnViewportInfos.Count - 1 ].Start + columnViewportInfos[ columnViewportInfos.Count - 1 ].Size - columnViewportInfos[ 0 ].Start - viewportLeftOffset ) > GetViewportWidth( viewportIndexX, false ) ) ) ) );

            // The left edge uses the same test as the top edge, applied to the first column and
            // the left offset.
            drawFlat = ( cr1Col > viewportLeftColumn ) || ( cr1Col == viewportLeftColumn && viewportLeftOffset == 0 );
            // The bottom edge mirrors the right edge test, using the last row's BodyEnd minus the
            // first row's Origin against the viewport height.
            focusVertical = ( ( ( cr2Row >= viewportTopRow ) || ( cr2Row == ( viewportTopRow - 1 ) && viewportTopOffset == 0 ) )
                && ( ( cr2Row < viewportBottomRow ) || ( cr2Row == viewportBottomRow && rowViewportInfos.Count > 0 && !( rowViewportInfos[ rowViewportInfos.Count - 1 ].BodyEnd - rowViewportInfos[ 0 ].Origin - viewportTopOffset > GetViewportHeight( viewportIndexY, false ) ) ) ) );

            Rectangle rect = GetRangeRectangle( range, viewportIndexY, viewportIndexX, true, forceShow );
            Rectangle bounds = rect;

            // With forceShow, the rectangle is clipped to the pane. In right-to-left layout the
            // pane gains 1 pixel of width first when the range runs past its right side.
            if( forceShow )
            {
                Rectangle viewportRectangle = GetViewportRectangle( viewportIndexY, viewportIndexX, false );
                if( viewportRectangle.Width > 0 && viewportRectangle.Height > 0 )
                {
                    if( IsRightToLeft() && viewportRectangle.Right < bounds.Right )
                        viewportRectangle.Width += 1;
                    bounds.Intersect( viewportRectangle );
                }
            }

            // In right-to-left layout columns run right to left, so the column-derived left and
            // right flags trade places.
            if( IsRightToLeft() )
            {
                var temp = drawFlat;
                drawFlat = focusHorizontal;
                focusHorizontal = temp;
            }

            Rectangle r = bounds;
            // If the pane starts right of or below the rectangle, that edge is cut off and its
            // flag is cleared.
            if( GetViewportX( viewportIndexX ) > r.X )
            {
                drawFlat = false;
            }
            if( GetViewportY( viewportIndexY ) > r.Y )
            {
                draw3D = false;
            }
            int colHeader = activeSheet.FrozenColumnCount;
            int rowHeader = activeSheet.FrozenRowCount;
            AxisBandList firstColumns;
            AxisBand firstColumnInfo;
            SegmentList firstRows;
            SheetSegment firstRowInfo;
            // A rectangle edge lying on the boundary between pane -1 and pane 0 is shown only when
            // the neighboring pane is unscrolled. With pinned columns, pane 0's first following
            // band must also be the first visible column after the frozen ones.
            if( IsRightToLeft() )
            {
                if( r.X == GetViewportX( -1 ) )
                {
                    if( pinnedColumn )
                    {
                        drawFlat = GetViewportLeftOffset( 0 ) == 0 && ( firstColumns = GetColumnPane( 0, true ) ) != null && firstColumns.Count > 0 && ( firstColumnInfo = firstColumns.FindNextVisible( firstColumns[ 0 ].Index ) ) != null && firstColumnInfo.Index == GetVisibleColumnIndex( colHeader, false, true );
                    }
                    else
                    {
                        // Without pinned columns, the boundary edge is kept only when the range
                        // ends on the last visible frozen column and pane 0 is not scrolled past
                        // it.
                        if( colHeader == 0 || cr2Col != FindVisibleColumnBackward( colHeader - 1, false, false ) || cr2Col < FindVisibleColumnBackward( GetViewportLeftColumn( 0 ) - 1, false, false ) || ( cr2Col == FindVisibleColumnBackward( GetViewportLeftColumn( 0 ) - 1, false, false ) && GetViewportLeftOffset( 0 ) != 0 ) )
                            drawFlat = false;
                    }
                }
                else if( pinnedColumn && r.Right == GetViewportX( -1 ) )
                {
                    focusHorizontal = GetViewportLeftOffset( 0 ) == 0 && ( firstColumns = GetColumnPane( 0, true ) ) != null && firstColumns.Count > 0 && ( firstColumnInfo = firstColumns.FindNextVisible( firstColumns[ 0 ].Index ) ) != null && firstColumnInfo.Index == GetVisibleColumnIndex( colHeader, false, true );
                }
            }
            else
            {
                if( r.Right == GetViewportX( 0 ) )
                {
                    if( pinnedColumn )
                    {
                        focusHorizontal = GetViewportLeftOffset( 0 ) == 0 && ( firstColumns = GetColumnPane( 0, true ) ) != null && firstColumns.Count > 0 && ( firstColumnInfo = firstColumns.FindNextVisible( firstColumns[ 0 ].Index ) ) != null && firstColumnInfo.Index == GetVisibleColumnIndex( colHeader, false, true );
                    }
                    else
                    {
                        if( colHeader == 0 || cr2Col != FindVisibleColumnBackward( colHeader - 1, false, false ) || cr2Col < FindVisibleColumnBackward( GetViewportLeftColumn( 0 ) - 1, false, false ) || ( cr2Col == FindVisibleColumnBackward( GetViewportLeftColumn( 0 ) - 1, false, false ) && GetViewportLeftOffset( 0 ) != 0 ) )
                            focusHorizontal = false;
                    }
                }
                else if( pinnedColumn && r.X == GetViewportX( 0 ) )
                {
                    drawFlat = GetViewportLeftOffset( 0 ) == 0 && ( firstColumns = GetColumnPane( 0, true ) ) != null && firstColumns.Count > 0 && ( firstColumnInfo = firstColumns.FindNextVisible( firstColumns[ 0 ].Index ) ) != null && firstColumnInfo.Index == GetVisibleColumnIndex( colHeader, false, true );
                }
            }
            // Rows get the same boundary test at the top of pane 0, pinned or not.
            if( r.Bottom == GetViewportY( 0 ) )
            {
                if( pinnedRow )
                {
                    focusVertical = GetViewportTopOffset( 0 ) == 0 && ( firstRows = GetRowPane( 0, true ) ) != null && firstRows.Count > 0 && ( firstRowInfo = firstRows.FindNextVisible( firstRows[ 0 ].Index ) ) != null && firstRowInfo.Index == FindVisibleRowForward( rowHeader, true );
                }
                else
                {
                    if( rowHeader == 0 || cr2Row != FindVisibleRowBackward( rowHeader - 1, false ) || cr2Row < FindVisibleRowBackward( GetViewportTopRow( 0 ) - 1, false ) || ( cr2Row == FindVisibleRowBackward( GetViewportTopRow( 0 ) - 1, false ) && GetViewportTopOffset( 0 ) != 0 ) )
                        focusVertical = false;
                }
            }
            else if( pinnedRow && r.Y == GetViewportY( 0 ) )
            {
                draw3D = GetViewportTopOffset( 0 ) == 0 && ( firstRows = GetRowPane( 0, true ) ) != null && firstRows.Count > 0 && ( firstRowInfo = firstRows.FindNextVisible( firstRows[ 0 ].Index ) ) != null && firstRowInfo.Index == FindVisibleRowForward( rowHeader, true );
            }

            bool rightToLeft = IsRightToLeft();
            bool drawLeft = false, drawRight = false;
            int startingPoint = 0;
            // startingPoint is the first visible scrollable column, at least MinColumnIndex, and
            // endingPoint is the last visible column before the trailing frozen ones. drawLeft and
            // drawRight record whether the range reaches either end.
            if( colHeader > 0 )
                startingPoint = colHeader;

            if( startingPoint < MinColumnIndex )
                startingPoint = MinColumnIndex;

            startingPoint = GetVisibleColumnIndex( startingPoint, false, false );
            int endingPoint = Math.Max( activeSheet.ColumnCount - 1 - activeSheet.FrozenTrailingColumnCount, 0 );
            endingPoint = FindVisibleColumnBackward( endingPoint, false, false );

            drawLeft = ( !rightToLeft && cr1Col <= startingPoint ) || ( rightToLeft && ( cr2Col >= endingPoint ) );
            drawRight = ( !rightToLeft && endingPoint <= cr2Col ) || ( rightToLeft && !( cr1Col > startingPoint ) );
            // A rectangle at most 1 pixel wide that reaches neither end is nudged right by one
            // pixel, and one at most 1 pixel high is nudged down by one.
            bounds.X = bounds.X
                        + ( rect.Width > 1 || drawLeft || drawRight ? 0 : 1 );
            bounds.Y = bounds.Y + ( rect.Height <= 1 ? 1 : 0 );

            // Unless forceShow is set, a rectangle at most 1 pixel wide loses its left edge (its
            // right edge in right-to-left layout), and one at most 1 pixel high loses its top
            // edge.
            if( !forceShow )
            {
                if( bounds.Width <= 1 )
                {
                    if( !rightToLeft )
                        drawFlat = false;
                    else
                        focusHorizontal = false;
                }
                if( bounds.Height <= 1 )
                {
                    draw3D = false;
                }
            }

            return bounds;
        }
        #endregion

        #region Copy UI Drawing

        internal bool ShowGrippersInEditingStatus
        {
            get
            {
                // Without a hosting control, grippers are shown while editing by default.
                if( spreadControl == null )
                    return true;
                return spreadControl.ShowGrippersInEditingStatus;
            }
        }

        /// <summary>
        /// Reads back the clipboard UI state: 0 when this control's workbook is not the copying
        /// one, 1 while copying and 2 while cutting. Setting the property goes through
        /// SetCopySelecting with no view.
        /// </summary>
        internal Byte IsUICopySelecting
		{
			get
			{
				RalraNoWorkbook owner = spreadControl.Workbook;
				WorkbookSet wbset = owner.WorkbookSet;

                Workbook wb = wbset.CopyingWorkbook;
                if( wb == spreadControl.Workbook )
                {
                    if( !wb.IsClipboardCutting )
                        return 1;
                    return 2;
                }
                return 0;
            }
			set
			{
				SetCopySelecting( value, null );
			}
		}

		/// <summary>
		/// Sets the IsUICopySelecting state, optionally for a given sheet view.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="view"></param>
		internal void SetCopySelecting( Byte value, SheetView view = null )
		{
			// Does nothing when the state is unchanged, unless an explicit view is passed, which
			// forces the clipboard UI to be rebuilt from that view.
			if( IsUICopySelecting != value || view != null )
			{
				RalraNo fpspd = spreadControl;
				RalraNoWorkbook wb = fpspd.Workbook;
				WorkbookSet wbset = wb.WorkbookSet;

				// Any non-zero value starts the clipboard UI; zero stops it and releases the
				// border painter.
				if( value != 0 )
				{
					// Start animated clipboard UI.

					// If another control owns the copy, turn off its copy UI first.
					RalraNoWorkbook copyingworkbook = wbset.CopyingWorkbook as RalraNoWorkbook;
					SheetView clipview = null;
					if( copyingworkbook != null )
					{
						if( copyingworkbook.SpreadControl != fpspd )
							copyingworkbook.SpreadControl.ActiveView.IsUICopySelecting = 0;

						// When the copy source worksheet is a SpreadWorksheetAdapter, its active
						// view supplies the ranges; otherwise the given view or the current sheet
						// view is used.
						SpreadWorksheetAdapter planningsheet = copyingworkbook.CopyingRanges[ 0 ].Worksheet as SpreadWorksheetAdapter;
						if( planningsheet != null )
							clipview = planningsheet.ActiveView;
					}
					if( clipview == null )
						clipview = view != null ? view : GetSheetView();

					// Builds one WorksheetReference per selected range and passes a cut flag that
					// is true for any value other than 1, so 2 starts a cut.
					int count = clipview.SelectedRanges.Length;
					WorksheetReference[] worksheetrefs = new WorksheetReference[ count ];
					for( int i = 0; i < count; i++ )
					{
						CellRange range = clipview.SelectedRanges[ i ];
						worksheetrefs[ i ] = range.ToWorksheetReference( clipview.Worksheet );
					}
					wbset.StartClipboardUI( worksheetrefs, value != 1 );

                    // The painter is created lazily: the skin's clipboard renderer when there is
                    // one, or else a new dashed renderer that this view owns.
                    if( borderPainter == null )
                       borderPainter = fpspd.ActiveSkin.ClipboardIndicatorRenderer != null ? fpspd.ActiveSkin.ClipboardIndicatorRenderer : new DashedFocusIndicatorRenderer();

					// Only the original spread view need invalidate.
					if( clipview == GetSheetView() && clipview.SelectedRanges != null && clipview.SelectedRanges.Length > 0 )
					{
						// Each selected range is invalidated with the merged-range stretch, so the
						// marching border around it gets repainted.
						for( int i = 0; i < clipview.SelectedRanges.Length; i++ ) 
						{
							CellRange range = clipview.SelectedRanges[i];
							fpspd.ActiveView.InvalidateCellRange( range.Row, range.Column, range.RowCount, range.ColumnCount, true );
						}
					}

					// The paint timer runs only while the clipboard UI is active, and the stop
					// branch halts it before anything else.
					StartPaintTimer();
				}
				else
				{
					StopPaintTimer();

					Workbook wbCopy = wbset.CopyingWorkbook;
					// Clears the copy source view's SelectedRanges, which PaintSelection2 reads
					// when it paints the copy range.
					if( wbCopy.CopyingRanges != null && wbCopy.CopyingRanges[ 0 ].Worksheet is SpreadWorksheetAdapter )
					{
						SpreadWorksheetAdapter planningSheet = wbCopy.CopyingRanges[ 0 ].Worksheet as SpreadWorksheetAdapter;
						SheetView copySheetView = planningSheet != null ? planningSheet.ActiveView : null;
						if( copySheetView != null )
							copySheetView.SelectedRanges = null;
					}

					SheetView viewActive = GetSheetView();
					// Invalidation happens only when the first copying range lies on this view's
					// worksheet.
					if( viewActive != null && wbCopy.CopyingRanges != null && wbCopy.CopyingRanges[0].Worksheet == viewActive.Worksheet )
					{
						// Stop animated clipboard UI.
						for( int i = 0; i < wbCopy.CopyingRanges.Length; i++ )
						{
							Reference drawRange = wbCopy.CopyingRanges[ i ].Range;
							InvalidateCellRange( drawRange.Row, drawRange.Column, drawRange.RowCount, drawRange.ColumnCount, true );
						}
					}
						
					// Runs after the invalidation loop, because InvalidateCellRange itself reads
					// the workbook's CopyingRanges[0].
					wbset.StopClipboardUI();

                    // The skin's renderer is shared, so only a renderer created here is disposed.
                    if( borderPainter != null )
                    {
                        if( fpspd.ActiveSkin.ClipboardIndicatorRenderer != borderPainter )
                            borderPainter.Dispose();

                        borderPainter = null;
                    }
                }
			}
		}

		/// <summary>
		/// Repaints a cell block, optionally stretched to cover the copy border, in this view and
		/// then in each child workbook view.
		/// </summary>
		private void InvalidateCellRange( int row, int column, int rowCount, int columnCount, bool usingMergedRange )
		{
			if( usingMergedRange )
			{
				// With usingMergedRange, the block grows one row up and one column left (unless
				// already at index 0), and then one more row and column at the far end while under
				// the copied view's counts. For example, row 3 with count 2 becomes row 2 with
				// count 3, and then count 4.
				if( row > 0 )
				{
					row--;
					rowCount++;
				}

				if( column > 0 )
				{
					column--;
					columnCount++;
				}
				// 'Stretch' this range so that the inner range blanks-out any pasted UI overlaps
				WorksheetReference rgeCopied = spreadControl.Workbook.CopyingRanges[0];
				SheetView viewCopied = ( (SpreadWorksheetAdapter)( rgeCopied.Worksheet ) ).View;
				if( viewCopied != null )
				{
					int rowMax = viewCopied.RowCount;
					if( rowCount < rowMax )
						rowCount++;
						
					int columnMax = viewCopied.ColumnCount;
					if( columnCount < columnMax )
						columnCount++;
				}
				else
					return;
			}

			InvalidateCells( row, column, rowCount, columnCount );

			foreach( SpreadView child in GetChildWorkbooks() )
			{
				// Children receive the already stretched block with usingMergedRange false, so it
				// is not stretched again.
				child.InvalidateCellRange( row, column, rowCount, columnCount, false );
			}
		}

        /// <summary>
        /// Turns off the copy UI of the workbook that is currently copying.
        /// </summary>
        internal void ResetCopySelecting()
		{
			RalraNoWorkbook wbCopying = spreadControl.Workbook.WorkbookSet.CopyingWorkbook as RalraNoWorkbook;

            if( wbCopying != null )
			{
                SpreadView spview = wbCopying.SpreadControl.ActiveView;
                spview.IsUICopySelecting = 0; // shut off copy UI
            }
		}

		/// <summary>
		/// True whenever any workbook in the set is copying, unlike IsUICopySelecting, which looks
		/// only at this control's workbook.
		/// </summary>
		internal bool IsCopyingSelection()
		{
            return spreadControl.Workbook.WorkbookSet.CopyingWorkbook != null;
        }

		/// <summary>
		/// With paintCopyRange set, paints the copy source sheet's SelectedRanges; otherwise it
		/// paints formula editor references or the default selection model. Every range goes
		/// through InvalidateRange, which shares one LayoutState.
		/// </summary>
		private void PaintSelection2( Graphics gr, int viewportIndexY, int viewportIndexX, bool paintCopyRange )
		{
			LayoutState ui = new LayoutState();
			ui.hasSheet = paintCopyRange;
			ui.owner = this;
			ui.startRow = viewportIndexY;
			ui.startColumn = viewportIndexX;
			ui.graphics = gr;

			ui.sheet = GetSheetView();

			// Exits when there is nothing to paint. Outside copy mode that means no default
			// selection and no usable editor references; in copy mode it means this sheet is not
			// the copy source or has no selected ranges.
			if( ui.sheet == null || HasSheetView() || ( !ui.hasSheet && ( ( defaultSelectionModel == null || defaultSelectionModel.Count == 0 ) && ( ( ActiveCellEditor == null ) || ( !ActiveCellEditor.IsValid && !spreadControl.ContainsFocus ) || ( ActiveCellEditor.References == null || ActiveCellEditor.References.Length == 0 ) ) ) ) ||
				( ui.hasSheet && ( ui.sheet.Worksheet != spreadControl.Workbook.WorkbookSet.CopyingWorkbook.CopyingRanges[ 0 ].Worksheet || ui.sheet.SelectedRanges == null ) ) )
				return;

			GridLayout headerLayout = GetRowHeaderPane( true );
			ui.rowSizes = headerLayout.columnOrder;
			ui.columnSizes = headerLayout.rowOrder;

			ui.isRowMode = IsPinnedRowAvailable();
			ui.isColumnMode = IsPinnedColumnAvailable();

			if( headerLayout != null )
			{
				AxisBandList viewportColumns;
				// Here trailingSize and leadingSize hold the pane's left and right column bounds.
				// For pane -1 with pinned columns they come from its bands, with the right bound
				// one past the last band, so bands 0 to 3 give 0 and 4.
				if( ui.startColumn == -1 && ui.isColumnMode && ( viewportColumns = GetColumnPane( ui.startColumn, true ) ).Count > 0 )
				{
					ui.trailingSize = viewportColumns[ 0 ].Index;
					ui.leadingSize = viewportColumns[ viewportColumns.Count - 1].Index + 1;
				}
				else
				{
					ui.trailingSize = GetViewportLeftColumn( ui.startColumn );
					ui.leadingSize = GetViewportRightColumn( ui.startColumn );
				}

				SegmentList viewportRows;
				// Here endRow and endColumn hold the pane's top and bottom row bounds, taken the
				// same way as the column bounds.
				if( ui.startRow == -1 && ui.isRowMode && ( viewportRows = GetRowPane( ui.startRow, true ) ).Count > 0 )
				{
					ui.endRow = viewportRows[ 0 ].Index;
					ui.endColumn = viewportRows[ viewportRows.Count - 1 ].Index + 1;
				}
				else
				{
					ui.endRow = GetViewportTopRow( ui.startRow );
					ui.endColumn = GetViewportBottomRow( ui.startRow );
				}
			}
			else
			{
				ui.trailingSize = GetViewportLeftColumn( ui.startColumn );
				ui.leadingSize = GetViewportRightColumn( ui.startColumn );
				ui.endRow = GetViewportTopRow( ui.startRow );
				ui.endColumn = GetViewportBottomRow( ui.startRow );
			}

			// For example, top row 10, bottom row 40, left column 2 and right column 9 give
			// CellRange(10, 2, 31, 8).
			ui.range = new CellRange( ui.endRow, ui.trailingSize, ui.endColumn - ui.endRow + 1, ui.leadingSize - ui.trailingSize + 1 );
			ui.layoutManager = ui.sheet.Worksheet.SpreadLayout;
			GraphicsState state = ui.graphics.Save();

			if( ui.hasSheet )
			{
				if( ui.sheet.SelectedRanges != null )
				{
					for( int i = 0; i < ui.sheet.SelectedRanges.Length; i++ )
					{
						InvalidateRange( ui.sheet.SelectedRanges[ i ], ref ui );
					}
				}
			}
			else
			{
				IFormulaEditor2 pervCopy = ActiveCellEditor;
				if( ( pervCopy != null ) && ( pervCopy.References != null ) && ( pervCopy.References.Length > 0 ) )
				{
					// While the editor is busy, each reference on this sheet that RemoveReference
					// accepts has its ranges repainted, and then the active reference is repainted
					// if it is not empty.
					if( pervCopy.IsBusy )
					{
						foreach( FormulaReference printFills in pervCopy.References )
						{
							if( printFills.IsOnSheet( ui.sheet ) && pervCopy.RemoveReference( printFills ) )
							{
								CellRange[] ranges = printFills.GetRanges( Owner );
								if( ranges != null && ranges.Length > 0 )
								{	
									foreach( CellRange r in ranges )
									{
										InvalidateRange( r, ref ui );
									}
								}
							}
						}
					}
					CellRange selectedRange = new CellRange( pervCopy.ActiveReference );
					if( !selectedRange.IsEmpty() )
						InvalidateRange( selectedRange, ref ui );
				}
				else
				{
					// Without editor references, the default selection model's ranges are painted.
					foreach( CellRange range in defaultSelectionModel )
					{
						InvalidateRange( range, ref ui );
					}
				}
			}
			ui.graphics.Restore( state );
		}
        #endregion

		private object AssociatedChartObject
		{
			get
			{
                // With the enhanced shape engine, the value comes from the single selected shape's
                // chart and the setter is ignored; otherwise the stored fallback field is used.
                if( spreadControl.Features.EnhancedShapeEngine )
                {
					SheetView view = GetSheetView();
					if( view != null )
					{
						GrapeCity.Spreadsheet.Drawing.Shape s = SpreadWinUIManager.GetSingleSelectedShape( view.Worksheet, false );
						if( s != null )
						{
							return ((GrapeCity.Spreadsheet.Charts.ChartObject)((GrapeCity.Spreadsheet.Drawing.GraphicFrame)s).GraphicObject).AssociatedObject;
						}
					}

					return null;
                }
                else
	                    return chartObjectFallback;
			}
			set
			{
                if (!spreadControl.Features.EnhancedShapeEngine)
                    chartObjectFallback = value;
            }
		}

		/// <summary>
		/// Hides a chart indicator.
		/// </summary>
		[ Browsable( false ) ]
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void HideChartIndicator()
		{
			// Invalidates the indicator ranges while the indicator fields are still set. The host
			// is kept in a local so DestoryIndicator can run after the fields are cleared.
			if( indicatorHost != null )
			{
				IIndicatorProvider indicator = indicatorHost;
				InvalidateIndicatorRanges( true, true, true );
				indicatorHost = null;
				chartIndicator = null;
                if (!spreadControl.Features.EnhancedShapeEngine)
                    AssociatedChartObject = null;
                chartIndicatorState = null;
				indicator.DestoryIndicator();
				spreadControl.UpdateIndicatorState();
			}
		}

        /// <summary>
        /// Enumerates the chart data cell ranges for the given hovering type.
        /// </summary>
        /// <param name="type"></param>
		private IEnumerable<Spd.Chart.SheetCellRange> EnumerateIndicatorRanges( ChartDataIndicatorHoveringType type )
        {
            // The enumerator yields the chart ranges for the hovering type, with this view as its
            // owner.
            return new ChartRangeEnumerator( -2 ) { owner = this, requestedHoveringType = type };
        }

        /// <summary>
        /// Calculates the anchor row and column of the chart data indicator from the hovered position.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="ey"></param>
        /// <param name="ox"></param>
        /// <param name="oy"></param>
        /// <param name="chartIndicatorPaint"></param>
        /// <param name="chartIndicatorValue"></param>
        internal void UpdateChartIndicatorHover( int ex, int ey, int ox, int oy, int chartIndicatorPaint, int chartIndicatorValue )
        {
            // Stores the two pane indexes, hit-tests the point into anchorRow6 and anchorColumn6,
            // and then picks the hovered chart range: the first one for a legend or title, or else
            // the HoveredChartDataIndex-th one.
            ActiveRowPane = ex;
            formulaPressColumnPane = ey;

            HitTestCell( chartIndicatorPaint, chartIndicatorValue, ex, ey, out this.anchorRow6, out this.anchorColumn6 );

            CellRange range = null;
            if( hoveringType == ChartDataIndicatorHoveringType.Legend || hoveringType == ChartDataIndicatorHoveringType.Title )
            {
                foreach( Spd.Chart.SheetCellRange sr in EnumerateIndicatorRanges( hoveringType ) )
                {
                    range = sr;
                    break;
                }
            }
            else
            {
                int index = 0;
                foreach( Spd.Chart.SheetCellRange sr in EnumerateIndicatorRanges( hoveringType ) )
                {
                    if( index == HoveredChartDataIndex )
                    {
                        range = sr;
                        break;
                    }
                    ++index;
                }
            }

            SheetView view = GetSheetView();
            // A -1 row or column means the whole axis, so it starts at 0 and spans the sheet's row
            // or column count.
            int row = range.Row == -1 ? 0 : range.Row;
            int column = range.Column == -1 ? 0 : range.Column;
            int rowCount = range.Row == -1 ? view.RowCount : range.RowCount;
            int columnCount = range.Column == -1 ? view.ColumnCount : range.ColumnCount;

            // The second anchor is the far end from the hit cell. For rows 4 to 6, a hit on row 4
            // gives 6, and a hit on row 6 gives 4.
            if( this.anchorRow6 == row  )
                this.anchorRow5 = row + rowCount - 1;
            else
                this.anchorRow5 = row;

            if( this.anchorColumn6 == column )
                this.anchorColumn5 = column + columnCount - 1;
            else
                this.anchorColumn5 = column;

            // Puts the view into corner dragging mode once both anchors are set.
            IsCornerDragging = true;
        }

	}
}
