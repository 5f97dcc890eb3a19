/*
 * Keeps shape editing going when the pointer sits at a viewport edge, turns resize handles into
 * cursors and rotated handles, finds the anchor points and locations of handles, and repaints the
 * screen areas that shapes cover. Each auto-scroll tick moves the active viewport by one row or
 * column toward resizeAnchor. It measures how far the view moved with
 * ShapeResolver.GetAnchorDistance and adds that distance to PendingOffset/ResizeRatio or
 * pendingSize, with one preview call before the change and one after. EndResize makes one last
 * preview call, disposes autoScrollTimer and clears resizeAnchor. The invalidation helpers walk
 * every row and column viewport, including the frozen leading (-1) and frozen trailing (count)
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using FormControls = GrapeCity.Spreadsheet.FormControls;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Point = GrapeCity.Drawing.Point;
using PointF = System.Drawing.PointF;
using Rectangle = GrapeCity.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Size = GrapeCity.Drawing.Size;

internal sealed partial class ShapeEditor
{
    /// <summary>
    /// Timer callback for auto-scroll during a drag. It scrolls by at most one column and one row
    /// per tick, then moves the pending resize, move or adjust state by the distance the view
    /// actually scrolled.
    /// </summary>
    private void OnAutoScrollTick(object sender, EventArgs e)
    {
        // While a hovered form control is being worked with, its own content scrolls instead of
        // the sheet, and the sheet viewport is left alone.
        if (CurrentInteraction == ShapeInteraction.Interacting && hoverObject != null)
        {
            ScrollTowardAnchor(hoverObject, resizeAnchor);
            return;
        }
        RalraNo spreadControl = spread;
        int activeSheetIndex = spreadControl.ActiveSheetIndex;
        SpreadView sv = spreadControl.ActiveView;
        int rowViewport = ActiveRow;
        int columnViewport = ActiveColumn;
        // The start point is the viewport's top-left cell and pixel offset before scrolling. end
        // begins as a copy, so if nothing scrolls the distance below is zero and the tick changes
        // nothing.
        AnchorPoint start = CreateAnchorPoint(sv, rowViewport, columnViewport);
        AnchorPoint end = start;
        ResizeAnchor anchor = resizeAnchor;
        bool scrollUp = false;
        bool scrollDown = false;
        switch (anchor)
        {
            case ResizeAnchor.TopLeft:
            case ResizeAnchor.BottomLeft:
            case ResizeAnchor.Left:
                {
                    // Left-side handles scroll one column left, but only when the viewport is not
                    // already at column 0.
                    int v4 = sv.GetViewportLeftColumn(columnViewport);
                    if (v4 > 0)
                    {
                        sv.SetViewportLeftColumn(activeSheetIndex, columnViewport, v4 - 1);
                        // The left column is read back after setting it, and end is updated only
                        // if the viewport really moved. For example, left column 5 becomes 4 and
                        // end becomes column 4 with offset 0.
                        if (sv.GetViewportLeftColumn(columnViewport) < v4)
                        {
                            end.Column = v4 - 1;
                            end.ColumnOffset = 0.0;
                        }
                    }

                    // Corner handles also scroll vertically, so TopLeft moves up and BottomLeft
                    // moves down on the same tick.
                    scrollUp = anchor == ResizeAnchor.TopLeft;
                    scrollDown = anchor == ResizeAnchor.BottomLeft;
                    break;
                }
            case ResizeAnchor.Top:
                scrollUp = true;
                break;
            case ResizeAnchor.TopRight:
            case ResizeAnchor.Right:
            case ResizeAnchor.BottomRight:
                {
                    int v2 = sv.GetViewportRightColumn(columnViewport);
                    // Scrolls right only while the column after the right-most visible one lies
                    // before the frozen trailing columns. With 100 columns, 2 frozen trailing and
                    // right column 96, 97 < 98 scrolls; with right column 97, 98 < 98 stops.
                    if (v2 + 1 < spreadControl.Sheets[activeSheetIndex].ColumnCount - spreadControl.Sheets[activeSheetIndex].FrozenTrailingColumnCount)
                    {
                        int v3 = sv.GetViewportLeftColumn(columnViewport);
                        sv.SetViewportLeftColumn(activeSheetIndex, columnViewport, v3 + 1);
                        // end takes the new left column that was requested. Unlike the left case,
                        // the value is not read back.
                        end.Column = v3 + 1;
                        end.ColumnOffset = 0.0;
                    }

                    scrollUp = anchor == ResizeAnchor.TopRight;
                    scrollDown = anchor == ResizeAnchor.BottomRight;
                    break;
                }
            case ResizeAnchor.Bottom:
                scrollDown = true;
                break;
            default:
                break;
        }

        if (scrollUp)
        {
            // Scrolling up follows the same rule as scrolling left: only above row 0, and end
            // changes only if the top row really moved.
            int v5 = sv.GetViewportTopRow(rowViewport);
            if (v5 > 0)
            {
                sv.SetViewportTopRow(activeSheetIndex, rowViewport, v5 - 1);
                if (sv.GetViewportTopRow(rowViewport) < v5)
                {
                    end.Row = v5 - 1;
                    end.RowOffset = 0.0;
                }
            }
        }

        if (scrollDown)
        {
            int num = sv.GetViewportBottomRow(rowViewport);
            // Scrolling down follows the same rule as scrolling right, bounded by RowCount minus
            // the frozen trailing rows.
            if (num + 1 < spreadControl.Sheets[activeSheetIndex].RowCount - spreadControl.Sheets[activeSheetIndex].FrozenTrailingRowCount)
            {
                int num2 = sv.GetViewportTopRow(rowViewport);
                sv.SetViewportTopRow(activeSheetIndex, rowViewport, num2 + 1);
                end.Row = num2 + 1;
                end.RowOffset = 0.0;
            }
        }

        Worksheet sheetView = sv.GetSheetView().Worksheet;
        WorksheetDrawing drawing = sheetView.Drawing;
        bool displayFormulas = sheetView.View.DisplayFormulas;
        // The zoom scale comes from the active viewport's size and is passed on, so the distance
        // is measured at the current zoom.
        float num3 = GetZoomScale(sheetView, sv, sv.GetViewportWidth(columnViewport, true), sv.GetViewportHeight(rowViewport, true));
        // offset is the horizontal distance and offset2 the vertical distance between the viewport
        // position before and after scrolling.
        ShapeResolver.GetAnchorDistance(drawing, in start, in end, out var offset, out var offset2, num3, displayFormulas);
        // If neither axis scrolled (for example at the sheet edge), nothing pending changes and
        // nothing is repainted.
        if (!(offset == 0.0 && offset2 == 0.0))
        {
            switch (CurrentInteraction)
            {
                case ShapeInteraction.Resizing:
                    {
                        // Unscaled bounds of dragTarget. Its width and height turn the total
                        // pending pixel offset into a resize ratio.
                        Rectangle rectangleFromAnchorPoints = sheetView.Drawing.GetRectangleFromAnchorPoints(null, dragTarget, displayFormulas, true, 1.0);
                        // The preview is applied with the old ratio before PendingOffset changes
                        // and again with the new ratio afterward, so each step works from the
                        // state that matches it.
                        ResizeSelectedShapes(sv, sheetView, ResizeRatio, true);
                        // PendingOffset adds up the scroll distance over all ticks of one drag,
                        // not just this tick.
                        PendingOffset.Width += offset;
                        PendingOffset.Height += offset2;
                        // Math.Max with 1 keeps a zero-width or zero-height target from dividing
                        // by zero. For example, an offset of 30 on a 120-wide target gives a ratio
                        // of 0.25.
                        ResizeRatio.Width = PendingOffset.Width / Math.Max(rectangleFromAnchorPoints.Width, 1.0);
                        ResizeRatio.Height = PendingOffset.Height / Math.Max(rectangleFromAnchorPoints.Height, 1.0);
                        ResizeSelectedShapes(sv, sheetView, ResizeRatio, true);
                        // In point-editing mode the point preview is rebuilt as well, and the Ctrl
                        // key state is passed through as a modifier.
                        if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.EditPoints)
                        {
                            ApplyResizePreview((System.Windows.Forms.Control.ModifierKeys & Keys.Control) != Keys.None, num3);
                        }

                        break;
                    }
                case ShapeInteraction.Moving:
                    // Moving uses the same bracket: one preview call before pendingSize grows by
                    // the scrolled distance and one after.
                    MoveSelectedShapes(sv, sheetView, false, true);
                    pendingSize.Width += offset;
                    pendingSize.Height += offset2;
                    MoveSelectedShapes(sv, sheetView, false, true);
                    if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.EditPoints)
                    {
                        ApplyResizePreview((System.Windows.Forms.Control.ModifierKeys & Keys.Control) != Keys.None, num3);
                    }

                    break;
                case ShapeInteraction.Adjusting:
                    {
                        Shape shape = drawing.ShapeEditingData.Shape;
                        // The shape is invalidated before and after pendingSize changes, so both
                        // its old and new areas repaint.
                        InvalidateObject(sv, sheetView, shape);
                        Point point = new Point(offset, offset2);
                        Point center = default(Point);
                        // The scroll offset is rotated by the negative of the shape's rotation
                        // about the origin, which expresses it along the shape's own axes.
                        RotatePoint(-shape.Rotation, ref point, ref center);
                        // On a flipped axis the local direction is reversed, so the component is
                        // subtracted instead of added.
                        if (shape.HorizontalFlip)
                        {
                            pendingSize.Width -= point.X;
                        }
                        else
                        {
                            pendingSize.Width += point.X;
                        }

                        if (shape.VerticalFlip)
                        {
                            pendingSize.Height -= point.Y;
                        }
                        else
                        {
                            pendingSize.Height += point.Y;
                        }

                        InvalidateObject(sv, sheetView, drawing.ShapeEditingData.Shape);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Auto-scrolls the contents of a scrollable form control. Only the Top and Bottom handles do
    /// anything; every other handle returns at once without a repaint.
    /// </summary>
    private void ScrollTowardAnchor(DrawingObject drawingObject, ResizeAnchor anchor)
    {
        FormControls.ScrollableControl scrollableControl = drawingObject.GetScrollableControl();
        // Objects without a scrollable control are ignored.
        if (scrollableControl == null)
        {
            return;
        }

        RalraNo spreadControl = spread;
        SpreadView view = spreadControl.ActiveView;
        Worksheet worksheet = view.GetSheetView().Worksheet;
        FormControls.ScrollBar scrollBar = scrollableControl.GetScrollBar(true);
        switch (anchor)
        {
            case ResizeAnchor.Top:
                // Steps back one unit while the control's value is above the scroll bar's Min.
                // With no scroll bar nothing scrolls, but the repaint below still runs.
                if (scrollBar != null && ((FormControls.Control)scrollableControl).Value > ((FormControls.IScrollBar)scrollBar).Min)
                {
                    scrollableControl.Decrement();
                }

                break;
            case ResizeAnchor.Bottom:
                // Steps forward one unit while the value is below TopMax.
                if (scrollBar != null && ((FormControls.Control)scrollableControl).Value < scrollBar.TopMax)
                {
                    scrollableControl.Increment();
                }

                break;
            default:
                return;
        }

        // The Root of the object is invalidated, so a grouped control repaints together with its
        // whole group.
        InvalidateObject(view, worksheet, drawingObject.Root);
    }

    /// <summary>
    /// Ends an auto-scrolling drag. It applies the current resize or move state once more, then
    /// stops the timer so no further ticks change pending offsets. CurrentInteraction is not reset
    /// here.
    /// </summary>
    internal void EndResize()
    {
        RalraNo spreadControl = spread;
        SpreadView spreadView = spreadControl.ActiveView;
        Worksheet worksheet = spreadView.GetSheetView().Worksheet;
        if (CurrentInteraction == ShapeInteraction.Resizing)
        {
            ResizeSelectedShapes(spreadView, worksheet, ResizeRatio, true);
        }
        else if (CurrentInteraction == ShapeInteraction.Moving)
        {
            MoveSelectedShapes(spreadView, worksheet, false, true);
        }

        // The timer is disposed and set to null, so the next drag must create a new one.
        if (autoScrollTimer != null)
        {
            autoScrollTimer.Dispose();
            autoScrollTimer = null;
        }

        resizeAnchor = ResizeAnchor.None;
    }

    /// <summary>
    /// Builds an anchor from a viewport's top-left visible row and column and their pixel offsets,
    /// in the order row, row offset, column, column offset. Any negative value is clamped to 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static AnchorPoint CreateAnchorPoint(SpreadView view, int rowViewport, int columnViewport)
    {
        int viewportTopRow = view.GetViewportTopRow(rowViewport);
        int viewportTopOffset = view.GetViewportTopOffset(rowViewport);
        int viewportLeftColumn = view.GetViewportLeftColumn(columnViewport);
        int viewportLeftOffset = view.GetViewportLeftOffset(columnViewport);
        return new AnchorPoint((viewportTopRow >= 0) ? viewportTopRow : 0, (viewportTopOffset >= 0) ? viewportTopOffset : 0, (viewportLeftColumn >= 0) ? viewportLeftColumn : 0, (viewportLeftOffset >= 0) ? viewportLeftOffset : 0);
    }

    /// <summary>
    /// Chooses the resize cursor for a handle, taking the active shape's rotation into account.
    /// resizeAnchor2 caches the last handle, so a change in rotation alone needs force set to true
    /// to update the cursor.
    /// </summary>
    private void UpdateCursor(ResizeAnchor anchor, bool force = false)
    {
        double num = 0.0;
        // Objects that are not IShape are treated as unrotated (0°).
        if (ActiveDrawingObject is IShape shape)
        {
            num = GeometryHelper.ToPositiveDegree(((IShapeBase)shape).Rotation);
        }

        // The rotation is split into 45° sectors centred on multiples of 45°. Sectors near 0° and
        // 180° keep the handle's base cursor, and each 45° step moves to the next of the four
        // cursors. For example, TopLeft at 30° gives SizeNS.
        if (resizeAnchor2 != anchor || force)
        {
            // The cache is updated before the switch, so an anchor value the switch does not
            // handle still counts as the current one.
            resizeAnchor2 = anchor;
            switch (anchor)
            {
                default:
                    return;
                case ResizeAnchor.None:
                    // No handle means the spread falls back to its default cursor.
                    spread.Cursor = null;
                    return;
                case ResizeAnchor.TopLeft:
                case ResizeAnchor.BottomRight:
                    if (num <= 22.5 || num > 337.5 || (num > 157.5 && num <= 202.5))
                    {
                        spread.Cursor = Cursors.SizeNWSE;
                    }
                    else if ((num > 22.5 && num <= 67.5) || (num > 202.5 && num <= 247.5))
                    {
                        spread.Cursor = Cursors.SizeNS;
                    }
                    else if ((num > 67.5 && num <= 112.5) || (num > 247.5 && num <= 292.5))
                    {
                        spread.Cursor = Cursors.SizeNESW;
                    }
                    else if ((num > 112.5 && num <= 157.5) || (num > 292.5 && num <= 337.5))
                    {
                        spread.Cursor = Cursors.SizeWE;
                    }

                    break;
                // Edge handles use the same sector bounds as the corners, starting from SizeNS.
                case ResizeAnchor.Top:
                case ResizeAnchor.Bottom:
                    if (num <= 22.5 || num > 337.5 || (num > 157.5 && num <= 202.5))
                    {
                        spread.Cursor = Cursors.SizeNS;
                    }
                    else if ((num > 22.5 && num <= 67.5) || (num > 202.5 && num <= 247.5))
                    {
                        spread.Cursor = Cursors.SizeNESW;
                    }
                    else if ((num > 67.5 && num <= 112.5) || (num > 247.5 && num <= 292.5))
                    {
                        spread.Cursor = Cursors.SizeWE;
                    }
                    else if ((num > 112.5 && num <= 157.5) || (num > 292.5 && num <= 337.5))
                    {
                        spread.Cursor = Cursors.SizeNWSE;
                    }

                    break;
                case ResizeAnchor.TopRight:
                case ResizeAnchor.BottomLeft:
                    // The TopRight/BottomLeft diagonal starts from SizeNESW.
                    if (num <= 22.5 || num > 337.5 || (num > 157.5 && num <= 202.5))
                    {
                        spread.Cursor = Cursors.SizeNESW;
                    }
                    else if ((num > 22.5 && num <= 67.5) || (num > 202.5 && num <= 247.5))
                    {
                        spread.Cursor = Cursors.SizeWE;
                    }
                    else if ((num > 67.5 && num <= 112.5) || (num > 247.5 && num <= 292.5))
                    {
                        spread.Cursor = Cursors.SizeNWSE;
                    }
                    else if ((num > 112.5 && num <= 157.5) || (num > 292.5 && num <= 337.5))
                    {
                        spread.Cursor = Cursors.SizeNS;
                    }

                    break;
                case ResizeAnchor.Right:
                case ResizeAnchor.Left:
                    // Left and right edges start from SizeWE.
                    if (num <= 22.5 || num > 337.5 || (num > 157.5 && num <= 202.5))
                    {
                        spread.Cursor = Cursors.SizeWE;
                    }
                    else if ((num > 22.5 && num <= 67.5) || (num > 202.5 && num <= 247.5))
                    {
                        spread.Cursor = Cursors.SizeNWSE;
                    }
                    else if ((num > 67.5 && num <= 112.5) || (num > 247.5 && num <= 292.5))
                    {
                        spread.Cursor = Cursors.SizeNS;
                    }
                    else if ((num > 112.5 && num <= 157.5) || (num > 292.5 && num <= 337.5))
                    {
                        spread.Cursor = Cursors.SizeNESW;
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Maps a handle to the handle in the same screen position after rotation, in whole quarter
    /// turns. (deg + 45) / 90 is truncated, so 44° gives 0, 100° gives 1 (TopLeft becomes TopRight)
    /// and 315° gives 4, which falls to default and leaves the handle unchanged.
    /// </summary>
    private ResizeAnchor RotateAnchor(ResizeAnchor anchor, double rotation)
    {
        switch ((int)(GeometryHelper.ToPositiveDegree(rotation) + 45.0) / 90)
        {
            // A quarter turn moves each handle one position clockwise.
            case 1:
                switch (anchor)
                {
                    case ResizeAnchor.TopLeft:
                        return ResizeAnchor.TopRight;
                    case ResizeAnchor.TopRight:
                        return ResizeAnchor.BottomRight;
                    case ResizeAnchor.BottomRight:
                        return ResizeAnchor.BottomLeft;
                    case ResizeAnchor.BottomLeft:
                        return ResizeAnchor.TopLeft;
                    case ResizeAnchor.Top:
                        return ResizeAnchor.Right;
                    case ResizeAnchor.Right:
                        return ResizeAnchor.Bottom;
                    case ResizeAnchor.Bottom:
                        return ResizeAnchor.Left;
                    case ResizeAnchor.Left:
                        return ResizeAnchor.Top;
                    default:
                        return anchor;
                }
            // A half turn swaps each handle with the one opposite it.
            case 2:
                switch (anchor)
                {
                    case ResizeAnchor.TopLeft:
                        return ResizeAnchor.BottomRight;
                    case ResizeAnchor.TopRight:
                        return ResizeAnchor.BottomLeft;
                    case ResizeAnchor.BottomRight:
                        return ResizeAnchor.TopLeft;
                    case ResizeAnchor.BottomLeft:
                        return ResizeAnchor.TopRight;
                    case ResizeAnchor.Top:
                        return ResizeAnchor.Bottom;
                    case ResizeAnchor.Right:
                        return ResizeAnchor.Left;
                    case ResizeAnchor.Bottom:
                        return ResizeAnchor.Top;
                    case ResizeAnchor.Left:
                        return ResizeAnchor.Right;
                    default:
                        return anchor;
                }
            // Three quarter turns move each handle one position counter-clockwise.
            case 3:
                switch (anchor)
                {
                    case ResizeAnchor.TopLeft:
                        return ResizeAnchor.BottomLeft;
                    case ResizeAnchor.TopRight:
                        return ResizeAnchor.TopLeft;
                    case ResizeAnchor.BottomRight:
                        return ResizeAnchor.TopRight;
                    case ResizeAnchor.BottomLeft:
                        return ResizeAnchor.BottomRight;
                    case ResizeAnchor.Top:
                        return ResizeAnchor.Left;
                    case ResizeAnchor.Right:
                        return ResizeAnchor.Top;
                    case ResizeAnchor.Bottom:
                        return ResizeAnchor.Right;
                    case ResizeAnchor.Left:
                        return ResizeAnchor.Bottom;
                    default:
                        return anchor;
                }
            default:
                return anchor;
        }
    }

    /// <summary>
    /// Gives the anchor that a handle stands on. It combines the start and end anchors into the
    /// matching corner: TopRight takes the start row with the end column, and BottomLeft takes the
    /// start column with the end row. Edge handles map to a corner of their edge: Top to the start
    /// point, Right to top-right, Left to bottom-left.
    /// </summary>
    internal AnchorPoint GetAnchorPoint(DrawingObject drawingObject, ResizeAnchor anchor)
    {
        switch (anchor)
        {
            case ResizeAnchor.TopLeft:
            case ResizeAnchor.Top:
                return drawingObject.StartAnchorPoint;
            case ResizeAnchor.TopRight:
            case ResizeAnchor.Right:
                {
                    AnchorPoint startAnchorPoint = drawingObject.StartAnchorPoint;
                    AnchorPoint endAnchorPoint2 = drawingObject.EndAnchorPoint;
                    startAnchorPoint.Column = endAnchorPoint2.Column;
                    startAnchorPoint.ColumnOffset = endAnchorPoint2.ColumnOffset;
                    return startAnchorPoint;
                }
            case ResizeAnchor.BottomLeft:
            case ResizeAnchor.Left:
                {
                    AnchorPoint startAnchorPoint = drawingObject.StartAnchorPoint;
                    AnchorPoint endAnchorPoint = drawingObject.EndAnchorPoint;
                    startAnchorPoint.Row = endAnchorPoint.Row;
                    startAnchorPoint.RowOffset = endAnchorPoint.RowOffset;
                    return startAnchorPoint;
                }
            default:
                // BottomRight, Bottom and any other value use the end anchor.
                return drawingObject.EndAnchorPoint;
        }
    }

    /// <summary>
    /// Finds a handle's position on a rectangle: the corners, or the midpoints of the edges. For a
    /// rectangle at (10,20) sized 100×40, Top is (60,20) and Right is (110,40).
    /// </summary>
    internal Point GetAnchorLocation(Rectangle rect, ResizeAnchor anchor)
    {
        double value = rect.X + rect.Width / 2.0;
        double value2 = rect.Y + rect.Height / 2.0;
        switch (anchor)
        {
            case ResizeAnchor.TopLeft:
                return rect.Location;
            case ResizeAnchor.Top:
                return new Point(value, rect.Y);
            case ResizeAnchor.TopRight:
                return new Point(rect.Right, rect.Y);
            case ResizeAnchor.Right:
                return new Point(rect.Right, value2);
            case ResizeAnchor.BottomRight:
                return new Point(rect.Right, rect.Bottom);
            case ResizeAnchor.Bottom:
                return new Point(value, rect.Bottom);
            case ResizeAnchor.BottomLeft:
                return new Point(rect.X, rect.Bottom);
            case ResizeAnchor.Left:
                return new Point(rect.X, value2);
            default:
                // An unknown handle gives the default Point instead of throwing.
                return default(Point);
        }
    }

    /// <summary>
    /// Repaints one object in every viewport of the view. Chart sheets have no viewport grid, so
    /// the whole view is invalidated instead.
    /// </summary>
    private void InvalidateObject(SpreadView view, Worksheet worksheet, DrawingObject drawingObject)
    {
        if (((ISheet)worksheet).Type == WorksheetType.ChartSheet)
        {
            view.Invalidate();
            return;
        }

        int rowViewportCount = view.GetRowViewportCount();
        int columnViewportCount = view.GetColumnViewportCount();
        // The cast requires the worksheet to be a SpreadWorksheet2; any other type throws
        // InvalidCastException.
        FarPoint.Win.Spread.SheetView sheet = ((SpreadWorksheet2)worksheet).SheetView;
        // Index -1 is the frozen leading viewport and index count is the frozen trailing one. With
        // 2 row viewports and 1 frozen top row, rows run from -1 to 1.
        int rowViewportIndex = ((sheet.FrozenRowCount == 0) ? 0 : (-1));
        int lastRow = ((sheet.FrozenTrailingRowCount == 0) ? (rowViewportCount - 1) : rowViewportCount);
        int columnViewportIndex = ((sheet.FrozenColumnCount == 0) ? 0 : (-1));
        int lastColumn = ((sheet.FrozenTrailingColumnCount == 0) ? (columnViewportCount - 1) : columnViewportCount);
        for (int i = rowViewportIndex; i <= lastRow; i++)
        {
            for (int j = columnViewportIndex; j <= lastColumn; j++)
            {
                // singleViewport is true, so each viewport is invalidated directly, without
                // checking whether the object is visible there.
                PaintObjectInViewports(view, i, j, worksheet, drawingObject, false, true);
            }
        }
    }

    /// <summary>
    /// Invalidates the on-screen bounds of every drawing object that overlaps the visible area of
    /// one viewport.
    /// </summary>
    internal void PaintObjectAt(SpreadView view, int rowViewport, int columnViewport, Worksheet worksheet)
    {
        FarPoint.Win.Spread.SheetView sheet = ((SpreadWorksheet2)worksheet).SheetView;
        ShapeEditState viewportInfoInThisWindow = GetShapeInfoAt(view, rowViewport, columnViewport, sheet, false, false);
        // Viewports whose state reports a non-positive Layer or Height are skipped.
        if (viewportInfoInThisWindow.Layer <= 0 || viewportInfoInThisWindow.Height <= 0)
        {
            return;
        }

        view.GetViewportVirtualOffsets(rowViewport, columnViewport, out var left, out var top);
        // The query area starts at the viewport's virtual offsets, clamped at 0, and spans the
        // visible width and height.
        DrawingObject[] array = worksheet.Drawing.QueryPaintObjects(Math.Max(0.0, left), Math.Max(0.0, top), left + GetVisibleWidth(view, columnViewport), top + GetVisibleHeight(view, rowViewport), false, QueryShapeType.All);
        if (array == null)
        {
            return;
        }

        if (array != null)
        {
            for (int i = 0; i < array.Length; i++)
            {
                DrawingObject drawingObject = array[i];
                // Zoom and layout direction come from this viewport, so the bounds match what is
                // drawn there.
                float scaleX = GetZoomScale(worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
                bool rightToLeft = view.IsRightToLeftLayout();
                Rectangle boundingRectangle = GetShapeBounds(view, rowViewport, columnViewport, drawingObject, scaleX, rightToLeft);
                spread.InvalidateRectangle(boundingRectangle, false);
            }
        }
    }

    /// <summary>
    /// Invalidates a drawing object's bounds, either in one viewport or in every viewport where a
    /// paint query returns the object.
    /// </summary>
    internal void PaintObjectInViewports(SpreadView view, int rowViewport, int columnViewport, Worksheet worksheet, DrawingObject drawingObject, bool includeConnectors, bool singleViewport)
    {
        BoundsContext ag = default(BoundsContext);
        ag.Owner = this;
        ag.Sheet = worksheet;
        ag.View = view;
        // In this context Row holds the column viewport and Column holds the row viewport.
        // InvalidateShapeBounds(arg.Column, arg.Row, ...) therefore receives them as row, then
        // column.
        ag.Row = columnViewport;
        ag.Column = rowViewport;
        ag.Target = drawingObject;
        ag.IncludeConnectors = includeConnectors;
        BoundsContext arg = ag;
        // In single-viewport mode the bounds are invalidated without checking whether the object
        // is visible in that viewport.
        if (singleViewport)
        {
            InvalidateShapeBounds(arg.Column, arg.Row, ref arg);
            return;
        }

        int rowViewportCount = arg.View.GetRowViewportCount();
        int columnViewportCount = arg.View.GetColumnViewportCount();
        FarPoint.Win.Spread.SheetView sheet = ((SpreadWorksheet2)arg.Sheet).SheetView;
        int rowViewportIndex = ((sheet.FrozenRowCount == 0) ? 0 : (-1));
        int lastRow = ((sheet.FrozenTrailingRowCount == 0) ? (rowViewportCount - 1) : rowViewportCount);
        int columnViewportIndex = ((sheet.FrozenColumnCount == 0) ? 0 : (-1));
        int lastColumn = ((sheet.FrozenTrailingColumnCount == 0) ? (columnViewportCount - 1) : columnViewportCount);
        for (int i = rowViewportIndex; i <= lastRow; i++)
        {
            for (int j = columnViewportIndex; j <= lastColumn; j++)
            {
                ShapeEditState viewportInfoInThisWindow = GetShapeInfoAt(arg.View, i, j, sheet, false, false);
                if (viewportInfoInThisWindow.Layer <= 0 || viewportInfoInThisWindow.Height <= 0)
                {
                    continue;
                }

                arg.View.GetViewportVirtualOffsets(i, j, out var left, out var top);
                // When rotation is allowed and the target is a child rather than its own root,
                // only shapes are queried and the result is narrowed through GetSelectedShapes.
                bool flag = AllowsRotate && arg.Target != arg.Target.Root;
                DrawingObject[] array = arg.Sheet.Drawing.QueryPaintObjects(Math.Max(0.0, left), Math.Max(0.0, top), left + GetVisibleWidth(arg.View, j), top + GetVisibleHeight(arg.View, i), false, flag ? QueryShapeType.Shape : QueryShapeType.All);
                if (array == null)
                {
                    continue;
                }

                if (flag)
                {
                    List<Shape> list = new List<Shape>(array.Length);
                    int k;
                    for (k = 0; k < array.Length; k++)
                    {
                        // The cast relies on QueryShapeType.Shape returning only Shape instances;
                        // anything else would throw InvalidCastException.
                        list.Add((Shape)array[k]);
                    }

                    DrawingObject[] array2 = GetSelectedShapes(list.ToArray(), true);
                    array = array2;
                }

                if (array == null)
                {
                    continue;
                }

                for (int l = 0; l < array.Length; l++)
                {
                    // Objects are compared by reference, and the bounds are invalidated only in
                    // viewports where the target itself was found.
                    if (array[l] == arg.Target)
                    {
                        // The loop indices are passed directly, because arg's Row and Column still
                        // hold the caller's viewport values.
                        InvalidateShapeBounds(i, j, ref arg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repaints the screen area of a freeform shape's outline. When a node is being edited with
    /// AdjustModifiers above 0, only the segment around that node is used, built from pendingSize;
    /// otherwise the whole geometry path is used.
    /// </summary>
    internal void InvalidateFreeFormArea(SpreadView view, int rowViewport, int columnViewport, Worksheet worksheet, DrawingObject drawingObject, FreeFormNode? node)
    {
        WorksheetDrawing drawing = worksheet.Drawing;
        int grid_x = GetLeftEdge(view, columnViewport);
        int grid_y = GetTopEdge(view, rowViewport);
        float scaleX = GetZoomScale(worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
        FreeFormBuilder ffb = CreateFreeFormBuilder(drawing.Worksheet, (Shape)drawingObject, view, rowViewport, columnViewport, scaleX);
        GraphicsPath graphicsPath;
        if (node.HasValue && AdjustModifiers > 0)
        {
            Size size = pendingSize;
            graphicsPath = anchorManager.FreeFormEditor.BuildSegmentPath(node, NodeRowIndex, NodeColumnIndex, freeFormPrevIndex, bendIndex, size, AdjustModifiers, ffb);
        }
        else
        {
            graphicsPath = DrawingLayoutEngine.CreateGeometryPath(ffb);
        }

        // Matrix calls default to prepend, so points are transformed in this order: shifted by the
        // flip translation, mirrored, rotated about the box centre, and finally moved to
        // rectangle.X/Y by the appended translation.
        Matrix matrix = new Matrix();
        Rectangle rectangle = GetShapeBounds(drawingObject, drawing, view, rowViewport, columnViewport, scaleX);
        if (drawingObject is Shape shape)
        {
            double rotation = shape.Rotation;
            bool verticalFlip = shape.VerticalFlip;
            bool horizontalFlip = shape.HorizontalFlip;
            if (rotation != 0.0)
            {
                matrix.RotateAt((float)rotation, new PointF((float)rectangle.Width / 2f, (float)rectangle.Height / 2f));
            }

            if (horizontalFlip || verticalFlip)
            {
                // The flip mirrors the point inside the shape box. With width 100 and a horizontal
                // flip, x = 10 becomes 10 - 100 = -90, then 90.
                matrix.Scale(horizontalFlip ? (-1) : 1, verticalFlip ? (-1) : 1);
                matrix.Translate(horizontalFlip ? (0f - (float)rectangle.Width) : 0f, verticalFlip ? (0f - (float)rectangle.Height) : 0f);
            }
        }

        matrix.Translate((float)rectangle.X, (float)rectangle.Y, MatrixOrder.Append);
        graphicsPath.Transform(matrix);
        RectangleF bounds = graphicsPath.GetBounds();
        // The bounds are shifted by the viewport's left and top edges into view coordinates, then
        // grown by 10 pixels on each side to cover strokes and handles.
        bounds.Offset(grid_x, grid_y);
        bounds.Inflate(10f, 10f);
        // Truncate drops the fractional parts of the float bounds before invalidating.
        view.Invalidate(System.Drawing.Rectangle.Truncate(bounds));
        graphicsPath.Dispose();
        matrix.Dispose();
    }

    /// <summary>
    /// Invalidates a drawing object's bounds in every viewport, including the frozen ones, without
    /// checking whether the object is visible in each.
    /// </summary>
    private void InvalidateAllViewports(DrawingObject drawingObject, SpreadView view, Worksheet worksheet, Size size)
    {
        int rowViewportCount = view.GetRowViewportCount();
        int columnViewportCount = view.GetColumnViewportCount();
        FarPoint.Win.Spread.SheetView sheet = ((SpreadWorksheet2)worksheet).SheetView;
        int rowViewportIndex = ((sheet.FrozenRowCount == 0) ? 0 : (-1));
        int lastRow = ((sheet.FrozenTrailingRowCount == 0) ? (rowViewportCount - 1) : rowViewportCount);
        int columnViewportIndex = ((sheet.FrozenColumnCount == 0) ? 0 : (-1));
        int lastColumn = ((sheet.FrozenTrailingColumnCount == 0) ? (columnViewportCount - 1) : columnViewportCount);
        for (int i = rowViewportIndex; i <= lastRow; i++)
        {
            for (int j = columnViewportIndex; j <= lastColumn; j++)
            {
                // Zoom is computed for each viewport from that viewport's own size.
                float scaleX = GetZoomScale(worksheet, view, view.GetViewportWidth(j, true), view.GetViewportHeight(i, true));
                bool rightToLeft = view.IsRightToLeftLayout();
                Rectangle boundingRectangle = GetShapeBounds(view, i, j, drawingObject, scaleX, rightToLeft);
                spread.InvalidateRectangle(boundingRectangle, false);
            }
        }
    }
}
