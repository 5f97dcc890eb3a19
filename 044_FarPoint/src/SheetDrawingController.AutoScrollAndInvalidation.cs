/*
 * Keeps the view in step with a drawing object while it is being resized or moved with the mouse,
 * and maps resize handles to cursors, rotated handles, anchor points and handle coordinates. On
 * each auto-scroll timer tick, OnAutoScrollTick shifts the active viewport one row or column
 * toward the dragged handle. It measures how far the viewport's top-left anchor moved and adds
 * that distance to the tracking sizes (baseSize and originalSize, or shapeSize), calling the
 * resize, move or invalidate helpers before and after each change. For an object inside a
 * scrollable form control, the tick scrolls that control instead of the sheet. EndEditing closes
 * the session by making the mode's helper call once more, disposing the timer and clearing the
 * pending anchor. The invalidation helpers walk every row and column viewport, including frozen
 * leading and trailing ones, and ask the control to repaint the object's area.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using Control = System.Windows.Forms.Control;
using Cursors = System.Windows.Forms.Cursors;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;
using ScrollableControl = GrapeCity.Spreadsheet.FormControls.ScrollableControl;
using ScrollBar = GrapeCity.Spreadsheet.FormControls.ScrollBar;
using Shape = GrapeCity.Spreadsheet.Drawing.Shape;
using Size = GrapeCity.Drawing.Size;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

internal sealed partial class SheetDrawingController {

    /// <summary>
    /// Handles one timer tick during a drag. The pending resize anchor selects the scroll direction
    /// on each axis independently, so a corner handle can scroll both a column and a row in one
    /// tick. The distance scrolled then feeds the size update for the current editMode.
    /// </summary>
    void OnAutoScrollTick(object aSender, EventArgs aArgs)
    {
        if (this.editMode == TrackingMode.Mode4 && (object)this.editingObject2 != null)
        {
            // An object tracked through editingObject2 scrolls its own container control, so the
            // sheet viewport is left untouched.
            this.ScrollObjectContainer(this.editingObject2, this.pendingResizeAnchor);
            return;
        }
        RalraNo rThis = this.spreadControl;
        int num = rThis.ActiveSheetIndex;
        SpreadView spreadView = rThis.ActiveView;
        int aViewportIdx = this.AnchorRow;
        int num2 = this.AnchorColumn;
        // Anchor of the viewport's top-left before this tick scrolls anything; the tick's distance
        // is measured from it.
        AnchorPoint aSource = CreateViewportAnchor(spreadView, aViewportIdx, num2);
        AnchorPoint anchorPoint3 = aSource;
        ResizeAnchor eAnchor = this.pendingResizeAnchor;
        // Left-side handles scroll one column toward column 0 and stop once column 0 is already
        // the left edge.
        if (eAnchor == ResizeAnchor.TopLeft || eAnchor == ResizeAnchor.BottomLeft || eAnchor == ResizeAnchor.Left)
        {
            int viewportLeftColumn = spreadView.GetViewportLeftColumn(num2);
            if (viewportLeftColumn > 0)
            {
                spreadView.SetViewportLeftColumn(num, num2, viewportLeftColumn - 1);
                // The left column is read again because the scroll request may not take effect.
                // Only a confirmed move updates the anchor. For example, left column 5 is set to
                // 4, and if it now reads 4 the anchor becomes column 4, offset 0. Otherwise the
                // anchor stays put and the measured distance is zero.
                if (spreadView.GetViewportLeftColumn(num2) < viewportLeftColumn)
                {
                    anchorPoint3.Column = viewportLeftColumn - 1;
                    anchorPoint3.ColumnOffset = 0.0;
                }
            }
        }
        else if (eAnchor == ResizeAnchor.TopRight || eAnchor == ResizeAnchor.Right || eAnchor == ResizeAnchor.BottomRight)
        {
            int viewportRightColumn = spreadView.GetViewportRightColumn(num2);
            // Scrolls right only while the column after the right edge still lies before the
            // frozen trailing columns. With 50 columns and 2 frozen trailing, scrolling stops once
            // the right column is 47, because 48 is not below 48.
            if (viewportRightColumn + 1 < rThis.Sheets[num].ColumnCount - rThis.Sheets[num].FrozenTrailingColumnCount)
            {
                int viewportLeftColumn = spreadView.GetViewportLeftColumn(num2);
                spreadView.SetViewportLeftColumn(num, num2, viewportLeftColumn + 1);
                anchorPoint3.Column = viewportLeftColumn + 1;
                anchorPoint3.ColumnOffset = 0.0;
            }
        }

        // The vertical axis is decided separately from the horizontal one, so TopLeft can scroll
        // both up and left in the same tick.
        if (eAnchor == ResizeAnchor.TopLeft || eAnchor == ResizeAnchor.Top || eAnchor == ResizeAnchor.TopRight)
        {
            int viewportTopRow = spreadView.GetViewportTopRow(aViewportIdx);
            if (viewportTopRow > 0)
            {
                spreadView.SetViewportTopRow(num, aViewportIdx, viewportTopRow - 1);
                if (spreadView.GetViewportTopRow(aViewportIdx) < viewportTopRow)
                {
                    anchorPoint3.Row = viewportTopRow - 1;
                    anchorPoint3.RowOffset = 0.0;
                }
            }
        }
        else if (eAnchor == ResizeAnchor.BottomLeft || eAnchor == ResizeAnchor.Bottom || eAnchor == ResizeAnchor.BottomRight)
        {
            int viewportBottomRow = spreadView.GetViewportBottomRow(aViewportIdx);
            // The same bound as for columns: the row after the bottom edge must lie before the
            // frozen trailing rows.
            if (viewportBottomRow + 1 < rThis.Sheets[num].RowCount - rThis.Sheets[num].FrozenTrailingRowCount)
            {
                int viewportTopRow = spreadView.GetViewportTopRow(aViewportIdx);
                spreadView.SetViewportTopRow(num, aViewportIdx, viewportTopRow + 1);
                anchorPoint3.Row = viewportTopRow + 1;
                anchorPoint3.RowOffset = 0.0;
            }
        }

        Worksheet worksheet = spreadView.GetSheetView().Worksheet;
        WorksheetDrawing drawing = worksheet.Drawing;
        bool displayFormulas = worksheet.View.DisplayFormulas;
        // Scale value derived from the viewport size; it is passed both to the distance
        // calculation and to the resize preview.
        double floatValue = this.GetDisplayWidth(worksheet, spreadView, spreadView.GetViewportWidth(num2, true), spreadView.GetViewportHeight(aViewportIdx, true));
        // Converts the gap between the old and new top-left anchors into width and height deltas
        // in drawing units.
        ShapePrinter.ComputeAnchorDistance(drawing, ref aSource, ref anchorPoint3, out var aWidthDelta, out var aHeightDelta, floatValue, displayFormulas);
        // When neither axis actually scrolled, both deltas are zero and nothing is resized or
        // repainted.
        if (aWidthDelta != 0.0 || aHeightDelta != 0.0)
        {
            // Mode1 keeps originalSize as an absolute size and baseSize as its ratio to the
            // object's current rectangle, with the divisor clamped to at least 1. Example: width
            // 120 plus a delta of 30 gives 150, and against a rectangle 100 wide baseSize.Width
            // becomes 1.5. A rectangle 0.4 wide divides by 1 instead.
            if (this.editMode == TrackingMode.Mode1)
            {
                GrapeCity.Drawing.Rectangle rectangleFromAnchorPoints = worksheet.Drawing.GetRectangleFromAnchorPoints((GrapeCity.Drawing.IDrawingContext)null, this.editingObject, displayFormulas, true, 1.0);
                // Called once with the old baseSize and again below with the new one, so the
                // helper runs on both sides of the size change.
                this.ResizeSelectedShapes(spreadView, worksheet, this.baseSize, true);
                this.originalSize.Width += aWidthDelta;
                this.originalSize.Height += aHeightDelta;
                this.baseSize.Width = this.originalSize.Width / Math.Max(rectangleFromAnchorPoints.Width, 1.0);
                this.baseSize.Height = this.originalSize.Height / Math.Max(rectangleFromAnchorPoints.Height, 1.0);
                this.ResizeSelectedShapes(spreadView, worksheet, this.baseSize, true);
                // The resize preview runs only when the drawing's editing data says Resize;
                // holding Control is passed on as a flag.
                if ((object)drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Resize)
                {
                    this.ApplyResizePreview((Control.ModifierKeys & Keys.Control) != 0, floatValue);
                }
            }
            else if (this.editMode == TrackingMode.Mode5)
            {
                // Mode5 grows shapeSize by the scrolled distance between two MoveSelectedShapes
                // calls, the same bracketing pattern used for Mode1.
                this.MoveSelectedShapes(spreadView, worksheet, false, true);
                this.shapeSize.Width += aWidthDelta;
                this.shapeSize.Height += aHeightDelta;
                this.MoveSelectedShapes(spreadView, worksheet, false, true);
                if ((object)drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Resize)
                {
                    this.ApplyResizePreview((Control.ModifierKeys & Keys.Control) != 0, floatValue);
                }
            }
            else
            {
                // Reserved6 changes the editing shape's own size. The scroll delta is in sheet
                // axes, so it is passed with the negated shape rotation and a zero origin to
                // RotatePointInPlace to express it along the shape's axes.
                if (this.editMode != TrackingMode.Mode2 && this.editMode == TrackingMode.Reserved6)
                {
                    Shape shape = drawing.ShapeEditingData.Shape;
                    // Invalidated before the size changes so the area at the old size is
                    // repainted.
                    this.InvalidateObject(spreadView, worksheet, shape);
                    Point e = new Point(aWidthDelta, aHeightDelta);
                    Point origin = default(Point);
                    RotatePointInPlace(-shape.Rotation, ref e, ref origin);
                    // A flipped shape grows in the opposite direction on that axis, so the delta
                    // component is subtracted instead of added.
                    if (shape.HorizontalFlip)
                    {
                        this.shapeSize.Width -= e.X;
                    }
                    else
                    {
                        this.shapeSize.Width += e.X;
                    }

                    if (shape.VerticalFlip)
                    {
                        this.shapeSize.Height -= e.Y;
                    }
                    else
                    {
                        this.shapeSize.Height += e.Y;
                    }

                    // Invalidated again after the change so the area at the new size is repainted
                    // too.
                    this.InvalidateObject(spreadView, worksheet, drawing.ShapeEditingData.Shape);
                }
            }
        }
    }
    /// <summary>
    /// Scrolls the form control that contains the editing object by one step per tick. Only Top and
    /// Bottom handles act, and every other anchor returns without repainting. The step stays inside
    /// the scroll bar's Min and TopMax. An object with no scrollable control does nothing, while a
    /// missing scroll bar still causes the object to be repainted.
    /// </summary>
    void ScrollObjectContainer(DrawingObject aEditingObject, ResizeAnchor aResizeAnchor)
    {
        ScrollableControl scrollableControl = aEditingObject.GetScrollableControl();
        if ((object)scrollableControl != null)
        {
            RalraNo ralraNo = this.spreadControl;
            SpreadView spreadView = ralraNo.ActiveView;
            Worksheet worksheet = spreadView.GetSheetView().Worksheet;
            ScrollBar scrollBar = scrollableControl.GetScrollBar(true);
            if (aResizeAnchor == ResizeAnchor.Top)
            {
                if ((object)scrollBar != null && ((GrapeCity.Spreadsheet.FormControls.Control)scrollableControl).Value > ((IScrollBar)scrollBar).Min)
                {
                    scrollableControl.Decrement();
                }
            }
            else if (aResizeAnchor == ResizeAnchor.Bottom)
            {
                if ((object)scrollBar != null && ((GrapeCity.Spreadsheet.FormControls.Control)scrollableControl).Value < scrollBar.TopMax)
                {
                    scrollableControl.Increment();
                }
            }
            else
            {
                return;
            }

            // The root is repainted, so a grouped object is redrawn as a whole after its container
            // scrolls.
            this.InvalidateObject(spreadView, worksheet, aEditingObject.Root);
        }
    }
    /// <summary>
    /// Ends a drag session. Mode1 and Mode5 get one final ResizeSelectedShapes or
    /// MoveSelectedShapes call with the current sizes. The auto-scroll timer is disposed and set to
    /// null, so a later call with no timer skips that step. The pending anchor is reset so
    /// OnAutoScrollTick no longer picks a direction.
    /// </summary>
    internal void EndEditing()
    {
        RalraNo ralraNo = this.spreadControl;
        SpreadView spreadView = ralraNo.ActiveView;
        Worksheet worksheet = spreadView.GetSheetView().Worksheet;
        if (this.editMode == TrackingMode.Mode1)
        {
            this.ResizeSelectedShapes(spreadView, worksheet, this.baseSize, true);
        }
        else if (this.editMode == TrackingMode.Mode5)
        {
            this.MoveSelectedShapes(spreadView, worksheet, false, true);
        }
        if (this._resizeTimer != null)
        {
            this._resizeTimer.Dispose();
            this._resizeTimer = null;
        }
        this.pendingResizeAnchor = ResizeAnchor.None;
    }
    /// <summary>
    /// Builds an anchor at a viewport's top-left cell and offset. Negative values are clamped to 0,
    /// so a top row of -1 yields row 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static AnchorPoint CreateViewportAnchor(SpreadView aView, int aViewportIdx, int aColumnViewportIdx)
    {
        int viewportTopRow = aView.GetViewportTopRow(aViewportIdx);
        int viewportTopOffset = aView.GetViewportTopOffset(aViewportIdx);
        int viewportLeftColumn = aView.GetViewportLeftColumn(aColumnViewportIdx);
        int viewportLeftOffset = aView.GetViewportLeftOffset(aColumnViewportIdx);
        return new AnchorPoint((viewportTopRow < 0) ? 0 : viewportTopRow, (viewportTopOffset < 0) ? 0 : viewportTopOffset, (viewportLeftColumn < 0) ? 0 : viewportLeftColumn, (double)((viewportLeftOffset < 0) ? 0 : viewportLeftOffset));
    }
    /// <summary>
    /// Picks the double-arrow cursor for a handle, taking the shape's rotation into account. The
    /// cursor is reassigned only when the anchor changes or bForce is set, and None clears it.
    /// Rotation is split into 45-degree sectors centred on multiples of 45. Opposite sectors, for
    /// example around 0 and 180, share a cursor because a double arrow looks the same turned
    /// half-way. Each step of 45 degrees moves a handle's cursor one place along the sequence NWSE,
    /// NS, NESW, WE.
    /// </summary>
    void UpdateResizeCursor(ResizeAnchor aAnchor, bool bForce = false)
    {
        double fNum = 0.0;
        IShape shapeObject = (object)this.activeDrawingObject as IShape;
        if ((object)shapeObject != null)
        {
            // Only shapes contribute a rotation; any other drawing object is treated as unrotated.
            fNum = GrapeCity.Drawing.GeometryHelper.ToPositiveDegree(((IShapeBase)shapeObject).Rotation);
        }
        ResizeAnchor eAnchor = this.resizeAnchor;
        if (eAnchor != aAnchor || bForce)
        {
            this.resizeAnchor = aAnchor;
            switch (aAnchor)
            {
            default:
                return;

            case ResizeAnchor.None:
                this.spreadControl.Cursor = null;
                return;

            // Corner handles on the main diagonal. Example: at 30 degrees the value falls in the
            // 22.5 to 67.5 sector, so TopLeft shows SizeNS.
            case ResizeAnchor.TopLeft:
            case ResizeAnchor.BottomRight:
                if (fNum <= 22.5 || fNum > 337.5 || (fNum > 157.5 && fNum <= 202.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNWSE;
                    return;
                }
                if ((fNum > 22.5 && fNum <= 67.5) || (fNum > 202.5 && fNum <= 247.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNS;
                    return;
                }
                if ((fNum > 67.5 && fNum <= 112.5) || (fNum > 247.5 && fNum <= 292.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNESW;
                    return;
                }
                if ((fNum > 112.5 && fNum <= 157.5) || (fNum > 292.5 && fNum <= 337.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeWE;
                }
                return;

            // Edge handles on top and bottom start from the vertical arrow at no rotation.
            case ResizeAnchor.Top:
            case ResizeAnchor.Bottom:
                if (fNum <= 22.5 || fNum > 337.5 || (fNum > 157.5 && fNum <= 202.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNS;
                    return;
                }
                if ((fNum > 22.5 && fNum <= 67.5) || (fNum > 202.5 && fNum <= 247.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNESW;
                    return;
                }
                if ((fNum > 67.5 && fNum <= 112.5) || (fNum > 247.5 && fNum <= 292.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeWE;
                    return;
                }
                if ((fNum > 112.5 && fNum <= 157.5) || (fNum > 292.5 && fNum <= 337.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNWSE;
                }
                return;

            // Corner handles on the anti-diagonal start from SizeNESW.
            case ResizeAnchor.TopRight:
            case ResizeAnchor.BottomLeft:
                if (fNum <= 22.5 || fNum > 337.5 || (fNum > 157.5 && fNum <= 202.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNESW;
                    return;
                }
                if ((fNum > 22.5 && fNum <= 67.5) || (fNum > 202.5 && fNum <= 247.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeWE;
                    return;
                }
                if ((fNum > 67.5 && fNum <= 112.5) || (fNum > 247.5 && fNum <= 292.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNWSE;
                    return;
                }
                if ((fNum > 112.5 && fNum <= 157.5) || (fNum > 292.5 && fNum <= 337.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNS;
                }
                return;

            // Side handles start from the horizontal arrow and follow the same sector steps.
            case ResizeAnchor.Right:
            case ResizeAnchor.Left:
                if (fNum <= 22.5 || fNum > 337.5 || (fNum > 157.5 && fNum <= 202.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeWE;
                    return;
                }
                if ((fNum > 22.5 && fNum <= 67.5) || (fNum > 202.5 && fNum <= 247.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNWSE;
                    return;
                }
                if ((fNum > 67.5 && fNum <= 112.5) || (fNum > 247.5 && fNum <= 292.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNS;
                    return;
                }
                if ((fNum > 112.5 && fNum <= 157.5) || (fNum > 292.5 && fNum <= 337.5))
                {
                    this.spreadControl.Cursor = Cursors.SizeNESW;
                }
                break;
            }
        }
    }
    /// <summary>
    /// Maps a handle to the handle it lies on after the shape is rotated by fDegree. Adding 45
    /// before truncating to whole quarter turns rounds to the nearest quarter. Example: 100 degrees
    /// gives 145 / 90, truncated to 1, so Top becomes Right. 320 degrees gives 365 / 90, truncated
    /// to 4, which matches no branch and so leaves the handle unchanged, the same as 0. Each
    /// quarter turn moves a handle one position clockwise.
    /// </summary>
    ResizeAnchor RotateResizeAnchor(ResizeAnchor aAnchor, double fDegree)
    {
        fDegree = GrapeCity.Drawing.GeometryHelper.ToPositiveDegree(fDegree) + 45.0;
        fDegree = (int)(fDegree / 90.0);
        if (fDegree == 1.0)
        {
            switch (aAnchor)
            {
            case ResizeAnchor.TopLeft:
                aAnchor = ResizeAnchor.TopRight;
                break;

            case ResizeAnchor.TopRight:
                aAnchor = ResizeAnchor.BottomRight;
                break;

            case ResizeAnchor.BottomRight:
                aAnchor = ResizeAnchor.BottomLeft;
                break;

            case ResizeAnchor.BottomLeft:
                aAnchor = ResizeAnchor.TopLeft;
                break;

            case ResizeAnchor.Top:
                aAnchor = ResizeAnchor.Right;
                break;

            case ResizeAnchor.Right:
                aAnchor = ResizeAnchor.Bottom;
                break;

            case ResizeAnchor.Bottom:
                aAnchor = ResizeAnchor.Left;
                break;

            case ResizeAnchor.Left:
                aAnchor = ResizeAnchor.Top;
                break;
            }
        }
        else if (fDegree == 2.0)
        {
            switch (aAnchor)
            {
            case ResizeAnchor.TopLeft:
                aAnchor = ResizeAnchor.BottomRight;
                break;

            case ResizeAnchor.TopRight:
                aAnchor = ResizeAnchor.BottomLeft;
                break;

            case ResizeAnchor.BottomRight:
                aAnchor = ResizeAnchor.TopLeft;
                break;

            case ResizeAnchor.BottomLeft:
                aAnchor = ResizeAnchor.TopRight;
                break;

            case ResizeAnchor.Top:
                aAnchor = ResizeAnchor.Bottom;
                break;

            case ResizeAnchor.Right:
                aAnchor = ResizeAnchor.Left;
                break;

            case ResizeAnchor.Bottom:
                aAnchor = ResizeAnchor.Top;
                break;

            case ResizeAnchor.Left:
                aAnchor = ResizeAnchor.Right;
                break;
            }
        }
        else if (fDegree == 3.0)
        {
            switch (aAnchor)
            {
            case ResizeAnchor.TopLeft:
                aAnchor = ResizeAnchor.BottomLeft;
                break;

            case ResizeAnchor.TopRight:
                aAnchor = ResizeAnchor.TopLeft;
                break;

            case ResizeAnchor.BottomRight:
                aAnchor = ResizeAnchor.TopRight;
                break;

            case ResizeAnchor.BottomLeft:
                aAnchor = ResizeAnchor.BottomRight;
                break;

            case ResizeAnchor.Top:
                aAnchor = ResizeAnchor.Left;
                break;

            case ResizeAnchor.Right:
                aAnchor = ResizeAnchor.Top;
                break;

            case ResizeAnchor.Bottom:
                aAnchor = ResizeAnchor.Right;
                break;

            case ResizeAnchor.Left:
                aAnchor = ResizeAnchor.Bottom;
                break;
            }
        }

        return aAnchor;
    }
    /// <summary>
    /// Returns the anchor at the corner that a handle controls, built from the object's start and
    /// end anchors. TopLeft and Top use the start. Right handles take the end's column with the
    /// start's row. Left handles take the end's row with the start's column. Every other value,
    /// including Bottom and BottomRight, returns the end anchor.
    /// </summary>
    internal AnchorPoint GetAnchorPointForEdge(DrawingObject aEditingObject, ResizeAnchor aResizeAnchor)
    {
        switch (aResizeAnchor)
        {
        case ResizeAnchor.TopLeft:
        case ResizeAnchor.Top:
            return aEditingObject.StartAnchorPoint;

        case ResizeAnchor.TopRight:
        case ResizeAnchor.Right:
        {
            AnchorPoint startAnchorPoint = aEditingObject.StartAnchorPoint;
            AnchorPoint endAnchorPoint = aEditingObject.EndAnchorPoint;
            startAnchorPoint.Column = endAnchorPoint.Column;
            startAnchorPoint.ColumnOffset = endAnchorPoint.ColumnOffset;
            return startAnchorPoint;
        }

        case ResizeAnchor.BottomLeft:
        case ResizeAnchor.Left:
        {
            AnchorPoint startAnchorPoint2 = aEditingObject.StartAnchorPoint;
            AnchorPoint endAnchorPoint2 = aEditingObject.EndAnchorPoint;
            startAnchorPoint2.Row = endAnchorPoint2.Row;
            startAnchorPoint2.RowOffset = endAnchorPoint2.RowOffset;
            return startAnchorPoint2;
        }

        default:
            return aEditingObject.EndAnchorPoint;
        }
    }
    /// <summary>
    /// Returns where a handle sits on a rectangle. Edge handles use the midpoint of that edge, for
    /// example X 10 and width 40 give a midpoint of 30. Any unknown anchor yields the default
    /// point.
    /// </summary>
    internal Point GetHandlePoint(Rectangle aRect, ResizeAnchor aResizeAnchor)
    {
        double num =  aRect.X + aRect.Width / 2.0;
        double num2 = aRect.Y + aRect.Height / 2.0;
        switch (aResizeAnchor)
        {
        case ResizeAnchor.TopLeft:
            return aRect.Location;

        case ResizeAnchor.Top:
            return new Point(num, aRect.Y);

        case ResizeAnchor.TopRight:
            return new Point(aRect.Right, aRect.Y);

        case ResizeAnchor.Right:
            return new Point(aRect.Right, num2);

        case ResizeAnchor.BottomRight:
            return new Point(aRect.Right, aRect.Bottom);

        case ResizeAnchor.Bottom:
            return new Point(num, aRect.Bottom);

        case ResizeAnchor.BottomLeft:
            return new Point(aRect.X, aRect.Bottom);

        case ResizeAnchor.Left:
            return new Point(aRect.X, num2);

        default:
            return default(Point);
        }
    }
    /// <summary>
    /// Repaints one drawing object in every viewport. A Cell-type sheet repaints the whole view
    /// instead. Index -1 is included when frozen leading rows or columns exist, and the count
    /// itself when frozen trailing ones exist. For example, two row viewports with both kinds of
    /// frozen rows loop rows -1 through 2, four passes. Each pass paints directly, so no visibility
    /// query is made.
    /// </summary>
    void InvalidateObject(SpreadView aView, Worksheet aTsv, DrawingObject aObject)
    {
        if (((ISheet)aTsv).Type == WorksheetType.Cell)
        {
            aView.Invalidate();
            return;
        }
        int rowViewportCount = aView.GetRowViewportCount();
        int columnViewportCount = aView.GetColumnViewportCount();
        SheetView sheetView = ((SpreadWorksheetAdapter)(object)aTsv).ActiveView;
        int num = (sheetView.FrozenRowCount == 0)? 0:-1;
        int viewportRowIndex = (sheetView.FrozenTrailingRowCount == 0)? (rowViewportCount-1):rowViewportCount;
        int num2 = (sheetView.FrozenColumnCount == 0)? 0:-1;
        int num3 = (sheetView.FrozenTrailingColumnCount == 0)? (columnViewportCount-1):columnViewportCount;
        for (int i = num; i <= viewportRowIndex; i++)
        {
            for (int j = num2; j <= num3; j++)
            {
                this.PaintObjectInCells(aView, i, j, aTsv, aObject, false, true);
            }
        }
    }
    /// <summary>
    /// Invalidates the bounds of every drawing object that overlaps one viewport's visible area. A
    /// viewport whose layout has no width or height is skipped. The query range starts at the
    /// viewport offsets clamped to 0 and spans the visible column width and row height.
    /// </summary>
    internal void PaintObjectsInCell(SpreadView aView, int aRowViewportIdx, int aColumnViewportIdx, Worksheet aTsv)
    {
        SheetView sheetView = ((SpreadWorksheetAdapter)(object)aTsv).ActiveView;
        CellBounds rectangle = this.GetShapeLayout(aView, aRowViewportIdx, aColumnViewportIdx, sheetView, false, false);
        if (rectangle.Height > 0 && rectangle.Width > 0)
        {
            double viewportLeftBase;
            double viewportTopBase;
            aView.GetViewportOffsets(aRowViewportIdx, aColumnViewportIdx, out viewportLeftBase, out viewportTopBase);
            WorksheetDrawing worksheetDrawing = aTsv.Drawing;
            QueryShapeType queryShapeType = QueryShapeType.All;
            DrawingObject[] paintObjects = worksheetDrawing.QueryPaintObjects(Math.Max(0.0, viewportLeftBase), Math.Max(0.0, viewportTopBase), viewportLeftBase + this.GetVisibleColumnWidth(aView, aColumnViewportIdx), viewportTopBase + this.GetVisibleRowHeight(aView, aRowViewportIdx), false, queryShapeType);
            if (paintObjects == null)
            {
                return;
            }
            if (paintObjects != null)
            {
                for (int i = 0; i < paintObjects.Length; i ++)
                {
                    DrawingObject drawingObject = paintObjects[i];
                    float floatValue = this.GetDisplayWidth(aTsv, aView, aView.GetViewportWidth(aColumnViewportIdx, true), aView.GetViewportHeight(aRowViewportIdx, true));
                    bool isRightToLeft = aView.IsRightToLeft();
                    GrapeCity.Drawing.Rectangle rectangle2 = this.GetShapeBounds(aView, aRowViewportIdx, aColumnViewportIdx, drawingObject, floatValue, isRightToLeft);
                    this.spreadControl.InvalidateDrawingRect(rectangle2, false);
                }
            }
        }
    }
    /// <summary>
    /// Paints one target object, carrying the shared arguments in a PaintState. With bDirect only
    /// the given viewport is painted. Otherwise every viewport, using the same frozen-inclusive
    /// index range as InvalidateObject, is queried for visible objects. The target is painted
    /// wherever it appears by reference in that result.
    /// </summary>
    internal void PaintObjectInCells(SpreadView aView, int aRowViewportIdx, int aColumnViewportIdx, Worksheet aTsv, DrawingObject aObject, bool bRestore, bool bDirect)
    {
        PaintState h;
        h.Owner = this;
        h.Worksheet = aTsv;
        h.View = aView;
        h.ColumnViewport = aColumnViewportIdx;
        h.RowViewport = aRowViewportIdx;
        h.Target = aObject;
        h.Restore = bRestore;
        if (bDirect)
        {
            PaintObjectInViewport(h.RowViewport, h.ColumnViewport, ref h);
            return;
        }
        int rowViewportCount = h.View.GetRowViewportCount();
        int columnViewportCount = h.View.GetColumnViewportCount();
        SheetView sheetView = ((SpreadWorksheetAdapter)(object)h.Worksheet).ActiveView;
        int num = (sheetView.FrozenRowCount == 0)? 0:-1;
        int viewportRowIndex = (sheetView.FrozenTrailingRowCount == 0)? (rowViewportCount -1):rowViewportCount ;
        int num2 = (sheetView.FrozenColumnCount == 0)? 0:-1;
        int num3 = (sheetView.FrozenTrailingColumnCount == 0)? (columnViewportCount -1):columnViewportCount;
        for (int i = num; i <= viewportRowIndex; i++)
        {
            for (int j = num2; j <= num3; j++)
            {
                CellBounds rectangle = this.GetShapeLayout(h.View, i, j, sheetView, false, false);
                if (rectangle.Height > 0 && rectangle.Width > 0)
                {
                    double viewportLeftBase;
                    double viewportTopBase;
                    h.View.GetViewportOffsets(i, j, out viewportLeftBase, out viewportTopBase);
                    // When CanQueryChildren is set and the target belongs to a group, the query
                    // asks only for shapes, and the result is narrowed through GetSelectedShapes
                    // before the target is looked for in it.
                    bool bGroup = this.CanQueryChildren && ((object)h.Target != (object)h.Target.Root);
                    WorksheetDrawing worksheetDrawing = h.Worksheet.Drawing;
                    QueryShapeType queryShapeType = bGroup ? QueryShapeType.Shape : QueryShapeType.All;
                    DrawingObject[] paintObjects = worksheetDrawing.QueryPaintObjects(Math.Max(0.0, viewportLeftBase), Math.Max(0.0, viewportTopBase), viewportLeftBase + this.GetVisibleColumnWidth(h.View, j), viewportTopBase + this.GetVisibleRowHeight(h.View, i), false, queryShapeType);
                    if (paintObjects != null)
                    {
                        if (bGroup)
                        {
                            List<Shape> list = new List<Shape>(paintObjects.Length);
                            for (int k = 0; k < paintObjects .Length; k ++)
                            {
                                list.Add((Shape)(object)paintObjects[k]);
                            }

                            DrawingObject[] paintObjects2 = this.GetSelectedShapes(list.ToArray(), true);
                            paintObjects = paintObjects2;
                        }
                        if (paintObjects != null)
                        {
                            for (int l = 0; l < paintObjects .Length; l ++)
                            {
                                // The match is by reference, so only this exact object instance
                                // triggers painting in this viewport.
                                if ((object)paintObjects[l] == (object)h.Target)
                                {
                                    PaintObjectInViewport(i, j, ref h);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Invalidates the screen area covered by a freeform shape's outline. The path is adjusted when
    /// a node is given and adjustEditingType is nonzero, and is otherwise the builder's plain path.
    /// The path is built in the shape's local box, transformed by rotation, flips and position, and
    /// offset to the viewport's screen origin. It is then widened by 10 on each side before
    /// repainting.
    /// </summary>
    internal void InvalidateFreeFormObject(SpreadView aView, int aRowViewportIdx, int aColumnViewportIdx, Worksheet aTsv, DrawingObject aObject, FreeFormNode? aNode)
    {
        WorksheetDrawing worksheetDrawing = aTsv.Drawing;
        int num2 = this.GetColumnLeft(aView, aColumnViewportIdx);
        int num3 = this.GetRowTop(aView, aRowViewportIdx);
        float floatValue = this.GetDisplayWidth(aTsv, aView, aView.GetViewportWidth(aColumnViewportIdx, true), aView.GetViewportHeight(aRowViewportIdx, true));
        GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder freeFormBuilder = this.CreateFreeFormBuilder(worksheetDrawing.Worksheet, (Shape)(object)aObject, aView, aRowViewportIdx, aColumnViewportIdx, floatValue);
        bool flag = aNode.HasValue && (int)this.adjustEditingType > 0;
        GraphicsPath graphicsPath;
        if (flag)
        {
            Size size = this.shapeSize;
            int num = this.PendingRow;
            int num4 = this.PendingColumn;
            int num5 = this.PendingRowEnd;
            int node = this.PendingColumnEnd;
            Size widthAndHeight = size;
            AdjustEditingShapeTypes value2 = this.adjustEditingType;
            // The adjusted path is built from the pending row and column range and the current
            // shapeSize, so it reflects the in-progress edit.
            graphicsPath = _hitTester.siteLayer.GetAdjustedPath(aNode, num, num4, num5, node, widthAndHeight, value2, freeFormBuilder);
        }
        else
        {
            graphicsPath = DrawingLayoutEngine.CreatePath(freeFormBuilder);
        }
        Matrix matrix = new Matrix();
        GrapeCity.Drawing.Rectangle rectangle = this.GetShapeBounds(aObject, worksheetDrawing, aView, aRowViewportIdx, aColumnViewportIdx, floatValue);
        Shape shape;
        if ((object)(shape = (object)aObject as Shape) != null)
        {
            double rotation = shape.Rotation;
            bool verticalFlip = shape.VerticalFlip;
            bool horizontalFlip = shape.HorizontalFlip;
            if (rotation != 0.0)
            {
                // Rotation is about the centre of the local box (width / 2, height / 2), because
                // the path has not yet been moved to the rectangle's position.
                matrix.RotateAt((float)rotation, new System.Drawing.PointF((float)rectangle.Width / 2f, (float)rectangle.Height / 2f));
            }
            if (horizontalFlip || verticalFlip)
            {
                // The translate is prepended, so points are shifted first and then negated,
                // mirroring within the box. Example: width 100, x 20 becomes 100 - 20 = 80.
                matrix.Scale(horizontalFlip ? -1:1,(float)(verticalFlip ? -1:1));
                matrix.Translate(horizontalFlip ? (-(float)rectangle.Width):0f,verticalFlip ? (-(float)rectangle.Height):0f);
            }
        }
        // Appended so the move to the rectangle's position happens after rotation and flipping.
        matrix.Translate((float)rectangle.X, (float)rectangle.Y, MatrixOrder.Append);
        graphicsPath.Transform(matrix);
        System.Drawing.RectangleF bounds = graphicsPath.GetBounds();
        bounds.Offset(num2, num3);
        // Grows the area by 10 on every side, 20 in total per dimension, before it is truncated to
        // whole pixels.
        bounds.Inflate(10f, 10f);
        aView.Invalidate(System.Drawing.Rectangle.Truncate(bounds));
        graphicsPath.Dispose();
        matrix.Dispose();
    }
    /// <summary>
    /// Invalidates the object's bounds in every viewport, using the same frozen-inclusive index
    /// range as InvalidateObject. The scale value is recomputed from each viewport's own size.
    /// </summary>
    void InvalidateAllCells(DrawingObject aObject, SpreadView aView, Worksheet aTsv, GrapeCity.Drawing.Size aShapeSize)
    {
        int rowViewportCount = aView.GetRowViewportCount();
        int columnViewportCount = aView.GetColumnViewportCount();
        SheetView sheetView = ((SpreadWorksheetAdapter)(object)aTsv).ActiveView;
        int num = (sheetView.FrozenRowCount == 0)? 0:-1;
        int viewportRowIndex = (sheetView.FrozenTrailingRowCount == 0)? (rowViewportCount -1):rowViewportCount;
        int num2 = (sheetView.FrozenColumnCount == 0)? 0:-1;
        int num3 = (sheetView.FrozenTrailingColumnCount == 0)? (columnViewportCount - 1):columnViewportCount;
        for (int i = num; i <= viewportRowIndex; i++)
        {
            for (int j = num2; j <= num3; j++)
            {
                float floatValue = this.GetDisplayWidth(aTsv, aView, aView.GetViewportWidth(j, true), aView.GetViewportHeight(i, true));
                GrapeCity.Drawing.Rectangle rectangle = this.GetShapeBounds(aView, i, j, aObject, floatValue, aView.IsRightToLeft());
                this.spreadControl.InvalidateDrawingRect(rectangle, false);
            }
        }
    }
}
