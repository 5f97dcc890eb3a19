/*
 * Draws the editing adornments for a selected chart element and hit-tests pointer positions
 * against them. Paint and HitTest both store the incoming ChartDragState in activeGrip before
 * anything else, and every helper reads the selection and layout from there, so the helpers are
 * only valid inside those two calls. For series selections, the layout's runtime type picks a
 * Paint* method, which draws outlines and fills gripPoints or gripRectangles. PaintSeriesSelection
 * then draws those as round grips or, when IsActive is true, flat grips. Axis selections get
 * outlined label areas, and any other selection gets eight resize grips around the drag bounds,
 * rotated for angled labels. HitTest follows the same split: series layouts go to a matching
 * HitTest* method that builds small square hit boxes, and everything else goes to
 * HitTestDragDirection, which returns a resize direction, Move or None.
 */
#pragma warning disable 1591
namespace FarPoint.Win.Chart
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// 2D 编辑绘制器
    /// </summary>
    internal class ChartGripRenderer : ChartGripBase
    {
        /// <summary>
        /// Nominal grip edge length in unscaled units. Paint widens the series clip by 5 ×
        /// ChartScale / 2 using a literal 5, so changing this constant on its own does not change
        /// that margin or any drawn grip size.
        /// </summary>
        public const float GripSize = 5f;
        /// <summary>
        /// Base padding around grips and edges for hit testing. HitTestDragDirection computes 3 ×
        /// ChartScale with its own literal, so the padding it uses is the same value but is not
        /// read from this constant.
        /// </summary>
        public const float HitPadding = 3f;
        /// <summary>
        /// Extra margin of 1.5 around a grip, matching the literal 1.5 that Paint uses to inflate
        /// the series clip and that DrawRoundGrip uses to widen its own clip past the grip square.
        /// </summary>
        private const float ClipPadding = 1.5f;
        /// <summary>
        /// Hands the chart to the base constructor and does no other setup. The helpers rely on
        /// Paint or HitTest assigning activeGrip before any of them run.
        /// </summary>
        public ChartGripRenderer( RallaTec chart )
            : base( chart )
        {
        }
        /// <summary>
        /// Returns the chart's 2D renderer. Paint reaches the same object through Chart.Renderer2D
        /// when it needs axis label rectangles.
        /// </summary>
        public Chart2DRenderer Renderer2D
        {
            get
            {
                return Chart.Renderer2D;
            }
        }
        /// <summary>
        /// Convenience overload that shows every side and corner grip by passing true for all eight
        /// flags to the full Paint.
        /// </summary>
        public override void Paint( Graphics graphics, ChartDragState dragState, Rectangle bounds )
        {
            Paint( graphics, dragState, bounds, true, true, true, true, true, true, true, true );
        }
        /// <summary>
        /// Draws all adornments for one drag state. The eight flags choose which edge and corner
        /// grips appear on rectangular selections; series and axis selections ignore them.
        /// </summary>
        public override void Paint( Graphics graphics, ChartDragState dragState, Rectangle bounds, bool showLeft, bool showRight, bool showTop, bool showBottom, bool showTopLeft, bool showBottomLeft, bool showTopRight, bool showBottomRight )
        {
            // Nothing to draw without a state, or when the state has neither drag bounds nor a
            // layout. A state with only a layout still goes on to the series branch below.
            if ( ( dragState == null ) || ( dragState.DragBounds == RectangleF.Empty && dragState.Layout == null ) )
            {
                return;
            }
            // Later helpers read the selection, layout and bounds through activeGrip rather than
            // taking them as parameters. This assignment must come before any of them runs, and
            // HitTest overwrites the same field.
            this.activeGrip = dragState;
            // Saves the graphics state so the smoothing mode and clip changes below are undone by
            // the Restore at the end, and the caller's Graphics comes back unchanged.
            GraphicsState state = graphics.Save();
            // During a captured drag, a dashed outline marks where the element started. It is
            // drawn before anti-aliasing is switched on.
            if ( dragState.IsCaptured )
            {
                DrawDragOutline( graphics, dragState.DragStartBounds );
            }
            // Every grip and outline drawn after this point is anti-aliased, including the
            // per-point series adornments.
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Clears the grip lists filled by the previous paint. If the series painters below set
            // nothing, PaintSeriesSelection finds null and draws no stale grips.
            this.gripPoints = null;
            this.gripRectangles = null;
            // Series selections that carry a layout get per-point adornments. A series with a
            // Count of zero draws nothing in this branch.
            if ( dragState.Layout != null && dragState.Selection is SeriesInfo )
            {
                SeriesInfo seriesInfo = dragState.Selection as SeriesInfo;
                if ( seriesInfo.Series.Count > 0 )
                {
                    // Keeps the caller's clip region so it can be put back once the series
                    // painting, which narrows it, is done.
                    Region clip = graphics.Clip;
                    // Half of a 5-unit grip, scaled and rounded up to a whole pixel. With
                    // ChartScale 1.5 this is ceil(3.75) = 4; with ChartScale 1 it is ceil(2.5) =
                    // 3.
                    int width = (int)Math.Ceiling( (double)( 5f * base.ChartScale / 2f ) );
                    RectangleF rect = dragState.DragBounds;
                    // The drag bounds grow by 1.5 and then by the half grip on every side. A
                    // 100-wide series area with width 4 becomes 100 + 3 + 8 = 111 wide, so grips
                    // centred on its outer edges are not cut in half.
                    rect.Inflate( 1.5f, 1.5f );
                    rect.Inflate(width, width);
                    // Intersects instead of replacing the clip, so the caller's own clip still
                    // limits the series adornments.
                    graphics.IntersectClip( rect );
                    PaintSeriesSelection( graphics );
                    // Restores the pre-series clip so the axis and rectangle grips below are not
                    // confined to the series area.
                    graphics.Clip = clip;
                }
            }
            // Axis and rectangle grips are drawn when no drag is captured, or when a captured drag
            // works from a cached image. During an uncached captured drag, only the dashed start
            // outline appears.
            if ( !dragState.IsCaptured || dragState.IsImageCached )
            {
                // Requires drag bounds, no layout and a non-series selection, so this branch never
                // repeats the series painting done above.
                if ( dragState.DragBounds != RectangleF.Empty && dragState.Layout == null && !( dragState.Selection is SeriesInfo ) )
                {
                    // Axis selections outline their label areas with corner grips instead of
                    // getting the eight resize handles.
                    if ( dragState.Selection is AxisInfo )
                    {
                        AxisInfo axisInfo = (AxisInfo)dragState.Selection;
                        RectangleF[] arcs = null;
                        // Y axes produce one label rectangle. X axes can produce several through
                        // the detailed bounds call. Any other axis type leaves arcs null, which
                        // DrawAxisSelection treats as nothing to draw.
                        if ( axisInfo.Type == AxisInfo.AxisType.Y )
                        {
                            arcs = new RectangleF[] {
								Chart.Renderer2D.GetAxisLabelBounds( graphics, bounds, Chart.Model, axisInfo.PlotArea, axisInfo.Axis )
							};
                        }
                        else if ( axisInfo.Type == AxisInfo.AxisType.X )
                        {
                            // The renderer's detailed bounds call also receives
                            // Chart.IsEmptyDesignerChart() as its last argument, with the same
                            // bounds and plot area as the Y-axis call.
                            arcs = Chart.Renderer2D.GetAxisBoundsDetailed( graphics, bounds, Chart.Model, axisInfo.PlotArea, axisInfo.Axis, Chart.IsEmptyDesignerChart() );
                        }
                        DrawAxisSelection( graphics, arcs );
                    }
                    else
                    {
                        // Every other kind of selection gets the resize grips, filtered by the
                        // show flags.
                        DrawSelectionGrips( graphics, showLeft, showRight, showTop, showBottom, showTopLeft, showBottomLeft, showTopRight, showBottomRight );
                    }
                }
            }
            // Undoes the smoothing mode and clip changes made in this call, including any left
            // over if the series branch returned early.
            graphics.Restore( state );
        }
        /// <summary>
        /// Outlines each rectangle in the shadow colour and puts a round grip on its four corners.
        /// A null or empty array draws nothing.
        /// </summary>
        private void DrawAxisSelection( Graphics graphics, RectangleF[] rects )
        {
            if ( ( rects != null ) && ( rects.Length != 0 ) )
            {
                // Grip size is 4 at 96 DPI and scales with the device's horizontal DPI, so it is 6
                // at 144 DPI. It ignores ChartScale, unlike the series grips.
                float size = 4f * graphics.DpiX / 96f;
                foreach ( RectangleF rect in rects )
                {
                    float x = rect.X;
                    float y = rect.Y;
                    float right = rect.Right;
                    float bottom = rect.Bottom;
                    // One pen per rectangle, disposed before the grips are drawn.
                    using ( Pen pen = new Pen( ShadowColor ) )
                    {
                        graphics.DrawRectangle( pen, x, y, rect.Width, rect.Height );
                    }
                    // Each grip is centred on a corner and then nudged: x by −0.5, the top grips'
                    // y by +0.5, the bottom grips' y by −1. With size 4 and a top-left corner at
                    // (10, 20), the grip box starts at (7.5, 18.5).
                    DrawRoundGrip( graphics, ( x - ( size / 2f ) ) - 0.5f, ( y - ( size / 2f ) ) + 0.5f, size, size );
                    DrawRoundGrip( graphics, ( x - ( size / 2f ) ) - 0.5f, ( bottom - ( size / 2f ) ) - 1f, size, size );
                    DrawRoundGrip( graphics, ( right - ( size / 2f ) ) - 0.5f, ( y - ( size / 2f ) ) + 0.5f, size, size );
                    DrawRoundGrip( graphics, ( right - ( size / 2f ) ) - 0.5f, ( bottom - ( size / 2f ) ) - 1f, size, size );
                }
            }
        }
        /// <summary>
        /// Draws grips for an angled label from four corner points produced by Target.OffsetPoints.
        /// corners[0] to corners[3] are used as top-right, bottom-right, bottom-left and top-left,
        /// and edge grips sit midway between neighbouring corners. The array is modified in place.
        /// </summary>
        private void DrawRotatedGrips( Graphics graphics, PointF[] corners, float angle, bool showLeft, bool showRight, bool showTop, bool showBottom, bool showTopLeft, bool showBottomLeft, bool showTopRight, bool showBottomRight )
        {
            // Flat grips are 7 and round grips 9 at 96 DPI. The offset is half of whichever size
            // applies, so each grip box ends up centred on its point.
            float scale = graphics.DpiX / 96f;
            float width = 7f * scale;
            float roundSize = 9f * scale;
            float offset = IsActive ? ( width / 2f ) : ( roundSize / 2f );
            // Shifts every corner up and left by the offset, so afterwards the caller's array
            // holds grip-box origins rather than label corners. A midpoint of two shifted corners
            // is the true midpoint minus the same offset, so edge grips stay centred: (a − o + b −
            // o) / 2 = (a + b) / 2 − o.
            for ( int i = 0, count = corners.Length; i < count; i++ )
            {
                corners[i].X -= offset;
                corners[i].Y -= offset;
            }
            // When active, every grip is an axis-aligned flat square even on an angled label. Only
            // the inactive edge grips follow the angle.
            if ( IsActive )
            {
                if ( showTopRight )
                {
                    DrawFlatGrip( graphics, corners[0].X, corners[0].Y, width, width );
                }
                if ( showBottomRight )
                {
                    DrawFlatGrip( graphics, corners[1].X, corners[1].Y, width, width );
                }
                if ( showBottomLeft )
                {
                    DrawFlatGrip( graphics, corners[2].X, corners[2].Y, width, width );
                }
                if ( showTopLeft )
                {
                    DrawFlatGrip( graphics, corners[3].X, corners[3].Y, width, width );
                }
                if ( showTop )
                {
                    // The top edge grip sits between corners 0 and 3. Shifted corners at (40, 10)
                    // and (0, 10) put it at (20, 10).
                    DrawFlatGrip( graphics, ( corners[0].X + corners[3].X ) / 2f, ( corners[0].Y + corners[3].Y ) / 2f, width, width );
                }
                if ( showRight )
                {
                    // The right edge grip sits between corners 0 and 1, the top-right and
                    // bottom-right corners of the rotated shape.
                    DrawFlatGrip( graphics, ( corners[0].X + corners[1].X ) / 2f, ( corners[0].Y + corners[1].Y ) / 2f, width, width );
                }
                if ( showBottom )
                {
                    // The bottom edge grip uses corners 1 and 2, and the left edge grip below uses
                    // corners 2 and 3.
                    DrawFlatGrip( graphics, ( corners[1].X + corners[2].X ) / 2f, ( corners[1].Y + corners[2].Y ) / 2f, width, width );
                }
                if ( showLeft )
                {
                    DrawFlatGrip( graphics, ( corners[2].X + corners[3].X ) / 2f, ( corners[2].Y + corners[3].Y ) / 2f, width, width );
                }
            }
            else
            {
                // Inactive corner grips are round, so they look the same at any angle and need no
                // rotation.
                if ( showTopRight )
                {
                    DrawRoundGrip( graphics, corners[0].X, corners[0].Y, roundSize, roundSize );
                }
                if ( showBottomRight )
                {
                    DrawRoundGrip( graphics, corners[1].X, corners[1].Y, roundSize, roundSize );
                }
                if ( showBottomLeft )
                {
                    DrawRoundGrip( graphics, corners[2].X, corners[2].Y, roundSize, roundSize );
                }
                if ( showTopLeft )
                {
                    DrawRoundGrip( graphics, corners[3].X, corners[3].Y, roundSize, roundSize );
                }
                if ( showTop )
                {
                    // Inactive edge grips are squares turned by the label angle about their own
                    // centre, so they line up with the slanted edges.
                    DrawRotatedSquareGrip( graphics, ( corners[0].X + corners[3].X ) / 2f, ( corners[0].Y + corners[3].Y ) / 2f, roundSize, roundSize, angle );
                }
                if ( showRight )
                {
                    DrawRotatedSquareGrip( graphics, ( corners[0].X + corners[1].X ) / 2f, ( corners[0].Y + corners[1].Y ) / 2f, roundSize, roundSize, angle );
                }
                if ( showBottom )
                {
                    DrawRotatedSquareGrip( graphics, ( corners[1].X + corners[2].X ) / 2f, ( corners[1].Y + corners[2].Y ) / 2f, roundSize, roundSize, angle );
                }
                if ( showLeft )
                {
                    DrawRotatedSquareGrip( graphics, ( corners[2].X + corners[3].X ) / 2f, ( corners[2].Y + corners[3].Y ) / 2f, roundSize, roundSize, angle );
                }
            }
        }
        /// <summary>
        /// Draws up to eight axis-aligned grips for a rectangle given by its four edges. Each grip
        /// is centred on a corner or edge midpoint by subtracting half its size from both
        /// coordinates.
        /// </summary>
        private void DrawRectangleGrips( Graphics graphics, float top, float bottom, float left, float right, bool showLeft, bool showRight, bool showTop, bool showBottom, bool showTopLeft, bool showBottomLeft, bool showTopRight, bool showBottomRight )
        {
            // Round grips are 9 and flat grips 7 at 96 DPI. At 120 DPI the scale is 1.25, giving
            // 11.25 and 8.75.
            float scale = graphics.DpiX / 96f;
            float roundSize = scale * 9f;
            float flatSize = scale * 7f;
            // Inactive grips are round at the corners and square at the edge midpoints. The active
            // branch below uses flat grips everywhere.
            if ( !IsActive )
            {
                if ( showTopLeft )
                {
                    // With top 10, left 20 and roundSize 9, the top-left grip box starts at (15.5,
                    // 5.5) and spans to (24.5, 14.5), centred on the corner.
                    float y = top;
                    y -= roundSize / 2f;
                    float x = left;
                    x -= roundSize / 2f;
                    DrawRoundGrip( graphics, x, y, roundSize, roundSize );
                }
                if ( showBottomLeft )
                {
                    float y = bottom;
                    y -= roundSize / 2f;
                    float x = left;
                    x -= roundSize / 2f;
                    DrawRoundGrip( graphics, x, y, roundSize, roundSize );
                }
                if ( showBottomRight )
                {
                    float y = bottom;
                    y -= roundSize / 2f;
                    float x = right;
                    x -= roundSize / 2f;
                    DrawRoundGrip( graphics, x, y, roundSize, roundSize );
                }
                if ( showTopRight )
                {
                    float y = top;
                    y -= roundSize / 2f;
                    float x = right;
                    x -= roundSize / 2f;
                    DrawRoundGrip( graphics, x, y, roundSize, roundSize );
                }
                if ( showLeft )
                {
                    // Edge grip centred vertically: with top 10 and bottom 50, y is 30 before the
                    // half-size shift, then 25.5 for a 9-unit grip.
                    float y = ( top + bottom ) / 2f;
                    y -= roundSize / 2f;
                    float x = left;
                    x -= roundSize / 2f;
                    DrawSquareGrip( graphics, x, y, roundSize, roundSize );
                }
                if ( showRight )
                {
                    float y = ( top + bottom ) / 2f;
                    y -= roundSize / 2f;
                    float x = right;
                    x -= roundSize / 2f;
                    DrawSquareGrip( graphics, x, y, roundSize, roundSize );
                }
                if ( showTop )
                {
                    float y = top;
                    y -= roundSize / 2f;
                    // The top grip sits midway between left and right. With left 0 and right 100,
                    // x is 50, then 45.5 after centring.
                    float x = ( left + right ) / 2f;
                    x -= roundSize / 2f;
                    DrawSquareGrip( graphics, x, y, roundSize, roundSize );
                }
                if ( showBottom )
                {
                    float y = bottom;
                    y -= roundSize / 2f;
                    float x = ( left + right ) / 2f;
                    x -= roundSize / 2f;
                    DrawSquareGrip( graphics, x, y, roundSize, roundSize );
                }
            }
            else
            {
                // Active style: all eight positions use the smaller flat grip, centred the same
                // way as the inactive ones.
                if ( showTopLeft )
                {
                    float y = top;
                    y -= flatSize / 2f;
                    float x = left;
                    x -= flatSize / 2f;
                    DrawFlatGrip( graphics, x, y, flatSize, flatSize );
                }
                if ( showBottomLeft )
                {
                    float y = bottom;
                    y -= flatSize / 2f;
                    float x = left;
                    x -= flatSize / 2f;
                    DrawFlatGrip( graphics, x, y, flatSize, flatSize );
                }
                if ( showBottomRight )
                {
                    float y = bottom;
                    y -= flatSize / 2f;
                    float x = right;
                    x -= flatSize / 2f;
                    DrawFlatGrip( graphics, x, y, flatSize, flatSize );
                }
                if ( showTopRight )
                {
                    float y = top;
                    y -= flatSize / 2f;
                    float x = right;
                    x -= flatSize / 2f;
                    DrawFlatGrip( graphics, x, y, flatSize, flatSize );
                }
                if ( showLeft )
                {
                    // Same midpoint placement as the inactive side grip, but offset by half of
                    // flatSize. Top 10 and bottom 50 with flatSize 7 gives y 26.5.
                    float y = ( top + bottom ) / 2f;
                    y -= flatSize / 2f;
                    float x = left;
                    x -= flatSize / 2f;
                    DrawFlatGrip( graphics, x, y, flatSize, flatSize );
                }
                if ( showRight )
                {
                    float y = ( top + bottom ) / 2f;
                    y -= flatSize / 2f;
                    float x = right;
                    x -= flatSize / 2f;
                    DrawFlatGrip( graphics, x, y, flatSize, flatSize );
                }
                if ( showTop )
                {
                    float y = top;
                    y -= flatSize / 2f;
                    float x = ( left + right ) / 2f;
                    x -= flatSize / 2f;
                    DrawFlatGrip( graphics, x, y, flatSize, flatSize );
                }
                if ( showBottom )
                {
                    float y = bottom;
                    y -= flatSize / 2f;
                    float x = ( left + right ) / 2f;
                    x -= flatSize / 2f;
                    DrawFlatGrip( graphics, x, y, flatSize, flatSize );
                }
            }
        }
        /// <summary>
        /// Draws the resize grips around activeGrip.DragBounds after snapping them outward to whole
        /// pixels. While interacting, it also draws a plain outline first.
        /// </summary>
        private void DrawSelectionGrips( Graphics graphics, bool showLeft, bool showRight, bool showTop, bool showBottom, bool showTopLeft, bool showBottomLeft, bool showTopRight, bool showBottomRight )
        {
            // Floors the origin and ceils the far edges, so the pixel box always covers the float
            // bounds. X 10.4 with Width 20.2 gives x 10 and width ceil(30.6) − 10 = 21.
            float x = (float)Math.Floor( (double)this.activeGrip.DragBounds.X );
            float y = (float)Math.Floor( (double)this.activeGrip.DragBounds.Y );
            float boundsWidth = ( (float)Math.Ceiling( (double)( this.activeGrip.DragBounds.X + this.activeGrip.DragBounds.Width ) ) ) - x;
            float boundsHeight = ( (float)Math.Ceiling( (double)( this.activeGrip.DragBounds.Y + this.activeGrip.DragBounds.Height ) ) ) - y;
            float top = y;
            float bottom = y + boundsHeight;
            float left = x;
            float right = x + boundsWidth;
            float scale = graphics.DpiX / 96f;
            float flatSize = 7f * scale;
            float roundSize = 9f * scale;
            // The minimum size is one grip: 7 at 96 DPI when active, 9 otherwise. A selection
            // narrower or shorter than that gets no grips and no outline.
            float minSize = IsActive ? flatSize : roundSize;
            if ( ( boundsWidth >= minSize ) && ( boundsHeight >= minSize ) )
            {
                // While interacting, a non-series selection is outlined with its unsnapped bounds,
                // origin clamped by ClampCoordinate and cut to the clip bounds. An empty
                // intersection draws no outline.
                if ( IsInteracting && ( ( this.activeGrip.Selection != null ) && !( this.activeGrip.Selection is SeriesInfo ) ) )
                {
                    RectangleF outline = new RectangleF( ChartDrawingHelpers.ClampCoordinate( this.activeGrip.DragBounds.X ), ChartDrawingHelpers.ClampCoordinate( this.activeGrip.DragBounds.Y ), this.activeGrip.DragBounds.Width, this.activeGrip.DragBounds.Height );
                    outline = RectangleF.Intersect( graphics.ClipBounds, outline );
                    if ( outline != RectangleF.Empty )
                    {
                        using ( Pen pen = new Pen( ShadowColor, 1f ) )
                        {
                            graphics.DrawRectangle( pen, outline.X, outline.Y, outline.Width, outline.Height );
                        }
                    }
                }
                // Label selections with a target may be angled. The target's LineCount value is
                // what gets passed on as the rotation angle.
                if ( this.activeGrip.Selection is LabelArea && this.activeGrip.Target != null )
                {
                    float angle = this.activeGrip.Target.LineCount;
                    // Angles 0, 90 and −90 leave the label axis-aligned, so they fall through to
                    // DrawRectangleGrips. Any other angle uses the rotated corner points.
                    if (angle != 0f && angle != 90f && angle != -90f)
                    {
                        // OffsetPoints turns the drag bounds into the four rotated corners used by
                        // DrawRotatedGrips. The return skips the rectangular grips so the two sets
                        // are never drawn together.
                        PointF[] points = this.activeGrip.Target.OffsetPoints(this.activeGrip.DragBounds);
                        DrawRotatedGrips(graphics, points, angle, showLeft, showRight, showTop, showBottom, showTopLeft, showBottomLeft, showTopRight, showBottomRight);
                        return;
                    }
                }
                // The axis-aligned grips use the pixel-snapped edges computed at the top, matching
                // the hit boxes HitTest builds from the same snapping.
                DrawRectangleGrips(graphics, top, bottom, left, right, showLeft, showRight, showTop, showBottom, showTopLeft, showBottomLeft, showTopRight, showBottomRight);
            }
        }
        /// <summary>
        /// A plain square grip is the rotated variant at angle 0, which takes its unrotated,
        /// self-clipped path.
        /// </summary>
        private void DrawSquareGrip( Graphics graphics, float x, float y, float width, float height )
        {
            DrawRotatedSquareGrip( graphics, x, y, width, height, 0f );
        }
        /// <summary>
        /// Draws a square grip whose centre is (x + width / 2, y + height / 2), turned about that
        /// centre when the angle is anything but 0, 90 or −90.
        /// </summary>
        private void DrawRotatedSquareGrip( Graphics graphics, float x, float y, float width, float height, float angle )
        {
            GraphicsState state = graphics.Save();
            // The translation is appended after the current transform and the rotation is
            // prepended before it. A point is therefore rotated about the origin first, goes
            // through any existing transform, and is translated last; with an identity transform
            // the square spins about its own centre.
            graphics.TranslateTransform( x + ( width / 2f ), y + ( height / 2f ), MatrixOrder.Append );
            // Quarter turns count as unrotated, since a square turned by 90 degrees covers the
            // same pixels.
            bool rotated = ( ( angle != 0f ) && ( angle != 90f ) ) && ( angle != -90f );
            if ( rotated )
            {
                graphics.RotateTransform( angle, MatrixOrder.Prepend );
            }
            // The square is built around the origin, which the translation has placed at the grip
            // centre. A 9-unit grip spans −4.5 to 4.5 on both axes.
            RectangleF rect = new RectangleF( -width / 2f, -height / 2f, width, height );
            if ( !rotated )
            {
                // Unrotated grips clip to themselves plus 1 on each side. That is enough for the
                // 1-pixel border and still keeps the fill inside the caller's clip, because the
                // mode is Intersect.
                RectangleF clipRect = RectangleF.Inflate( rect, 1f, 1f );
                graphics.SetClip( clipRect, CombineMode.Intersect );
            }
            // Rotated grips are always drawn. Unrotated grips are drawn only when part of the
            // square survives the clip, which skips grips scrolled off or outside the series area.
            if ( rotated || graphics.IsVisible( rect ) )
            {
                FillGripBackground( graphics, rect );
                using ( Pen pen = new Pen( BorderColor, 1f ) )
                {
                    graphics.DrawRectangle( pen, rect.X, rect.Y, rect.Width, rect.Height );
                }
            }
            // Restore removes the translation, rotation and clip together, so the next grip starts
            // from the caller's state.
            graphics.Restore( state );
        }
        /// <summary>
        /// Draws a round grip: a gradient-filled square behind a 1-pixel circle outline drawn
        /// slightly larger than the square.
        /// </summary>
        private void DrawRoundGrip( Graphics graphics, float x, float y, float width, float height )
        {
            RectangleF gripRect = new RectangleF( x, y, width, height );
            // The outline circle is the grip inflated by 1 on each side, so a 9 × 9 grip gets an
            // 11 × 11 circle.
            RectangleF ellipseRect = RectangleF.Inflate( gripRect, 1f, 1f );
            // The clip reaches 1.5 past the grip. The circle lies 1 outside and its 1-pixel stroke
            // extends half a pixel further, which ends exactly at 1.5.
            RectangleF clipRect = RectangleF.Inflate( gripRect, 1.5f, 1.5f );
            GraphicsState state = graphics.Save();
            graphics.IntersectClip( clipRect );
            // Skips the grip when its circle lies entirely outside the current clip, which
            // includes the series clip set by Paint.
            if ( graphics.IsVisible( ellipseRect ) )
            {
                FillGripBackground( graphics, gripRect );
                using ( Pen pen = new Pen( BorderColor, 1f ) )
                {
                    graphics.DrawEllipse( pen, ellipseRect );
                }
            }
            graphics.Restore( state );
        }
        /// <summary>
        /// Paints a white base, then overlays a vertical gradient that stays white near the top and
        /// bottom and reaches FillColor at mid-height, giving a tinted band across the middle.
        /// </summary>
        private static void FillGripBackground( Graphics graphics, RectangleF rect )
        {
            using ( SolidBrush brush = new SolidBrush( Color.White ) )
            {
                graphics.FillRectangle( brush, rect );
            }
            // The start and end colours given to the brush are replaced once InterpolationColors
            // is assigned, so only the five-stop blend below decides the colours.
            using ( LinearGradientBrush brush2 = new LinearGradientBrush( rect, FillColor, Color.White, LinearGradientMode.Vertical ) )
            {
                ColorBlend blend = new ColorBlend();
                blend.Colors = new Color[] { Color.White, Color.White, FillColor, Color.White, Color.White };
                // Stops at 0, 0.2, 0.5, 0.8 and 1. On a 10-high grip the colour is white down to
                // 2, reaches FillColor at 5, and is white again from 8 to the bottom.
                blend.Positions = new float[] { 0f, 0.2f, 0.5f, 0.8f, 1f };
                brush2.InterpolationColors = blend;
                graphics.FillRectangle( brush2, rect );
            }
        }
        /// <summary>
        /// Draws a flat grip: a white fill plus four separate border lines in OutlineColor that
        /// stop one pixel short of every corner, leaving the corner pixels open.
        /// </summary>
        private void DrawFlatGrip( Graphics graphics, float x, float y, float width, float height )
        {
            // Edges are truncated to integers for the border lines, while the fill keeps the float
            // rectangle. x 3.7 with width 7 gives left 3 and right (int)10.7 = 10.
            int top = (int)y;
            int bottom = (int)( y + height );
            int left = (int)x;
            int right = (int)( x + width );
            // The clip is the grip widened by 1 on each side, so the border lines at the truncated
            // right and bottom edges still fall inside it.
            RectangleF clipRect = new RectangleF( x - 1f, y - 1f, width + 2f, height + 2f );
            GraphicsState state = graphics.Save();
            // SetClip replaces the current clip instead of intersecting with it, so a flat grip
            // can draw beyond the series clip set in Paint, as long as it is within the Graphics'
            // visible area.
            graphics.SetClip( clipRect );
            if ( graphics.IsVisible( clipRect ) )
            {
                using ( Pen pen = new Pen( OutlineColor, 1f ) )
                {
                    using ( Brush brush = new SolidBrush( Color.White ) )
                    {
                        graphics.FillRectangle( brush, x, y, width, height );
                    }
                    // Top and bottom lines run from left + 1 to right − 1, and the side lines
                    // below from top + 1 to bottom − 1, which is what leaves the four corner
                    // pixels unpainted.
                    graphics.DrawLine( pen, new Point( left + 1, top ), new Point( right - 1, top ) );
                    graphics.DrawLine( pen, new Point( left + 1, bottom ), new Point( right - 1, bottom ) );
                    graphics.DrawLine( pen, new Point( left, top + 1 ), new Point( left, bottom - 1 ) );
                    graphics.DrawLine( pen, new Point( right, top + 1 ), new Point( right, bottom - 1 ) );
                }
            }
            graphics.Restore( state );
        }
        /// <summary>
        /// Marks the bounds a captured drag started from with a dashed dark-grey rectangle. Empty
        /// bounds draw nothing.
        /// </summary>
        private void DrawDragOutline( Graphics graphics, RectangleF bounds )
        {
            if ( bounds.IsEmpty )
            {
                return;
            }
            // Clips to the bounds plus 1, intersected with the caller's clip, so the dashed stroke
            // along the edges survives but nothing beyond it is touched.
            RectangleF clipRect = RectangleF.Inflate( bounds, 1f, 1f );
            GraphicsState state = graphics.Save();
            graphics.SetClip( clipRect, CombineMode.Intersect );
            if ( graphics.IsVisible( bounds ) )
            {
                using ( Pen pen = new Pen( Color.DarkGray ) )
                {
                    pen.DashStyle = DashStyle.Dash;
                    graphics.DrawRectangle( pen, bounds.X, bounds.Y, bounds.Width, bounds.Height );
                }
            }
            graphics.Restore( state );
        }
        /// <summary>
        /// Maps a point to the resize direction of the grip under it, to Move when the point is on
        /// an edge strip, or to None. Grips are tested in a fixed order (left, right, top, bottom,
        /// then the four corners) and the first hit wins.
        /// </summary>
        private DragDirection HitTestDragDirection( float x, float y, float width, float height, float pointX, float pointY, bool showLeft, bool showRight, bool showTop, bool showBottom, bool showTopLeft, bool showBottomLeft, bool showTopRight, bool showBottomRight )
        {
            float top = y;
            float bottom = y + height;
            float left = x;
            float right = x + width;
            // Hit sizes scale with ChartScale, while the drawn grips scale with DPI. With
            // ChartScale 1 and an inactive grip, each hit box is 9 plus 3 padding on every side,
            // so 15 square.
            float flatSize = 7f * base.ChartScale;
            float roundSize = 9f * base.ChartScale;
            float padding = 3f * base.ChartScale;
            float size = IsActive ? flatSize : roundSize;
            // Bounds smaller than one grip in either direction return None, so small elements
            // cannot be resized or moved from here. This mirrors the size check that makes
            // DrawSelectionGrips draw nothing.
            if ( ( width < size ) || ( height < size ) )
            {
                return DragDirection.None;
            }
            if ( showLeft )
            {
                // The left grip is centred on the left edge's midpoint. With y 0, height 40, size
                // 9 and padding 3, its hit box spans y 12.5 to 27.5 and x from −7.5 to 7.5 around
                // a left edge at 0.
                float gripY = ( top + bottom ) / 2f;
                gripY -= size / 2f;
                float gripX = left;
                gripX -= size / 2f;
                RectangleF gripRect = new RectangleF( gripX, gripY, size, size );
                gripRect.Inflate( padding, padding );
                if ( gripRect.Contains( pointX, pointY ) )
                {
                    return DragDirection.Left;
                }
            }
            // The right grip uses the same vertical centre at the right edge. Because edges come
            // before corners, on a short selection the side box can overlap a corner box and win
            // it.
            if ( showRight )
            {
                float gripY = ( top + bottom ) / 2f;
                gripY -= size / 2f;
                float gripX = right;
                gripX -= size / 2f;
                RectangleF gripRect = new RectangleF( gripX, gripY, size, size );
                gripRect.Inflate( padding, padding );
                if ( gripRect.Contains( pointX, pointY ) )
                {
                    return DragDirection.Right;
                }
            }
            if ( showTop )
            {
                float gripY = top;
                gripY -= size / 2f;
                float gripX = ( left + right ) / 2f;
                gripX -= size / 2f;
                RectangleF gripRect = new RectangleF( gripX, gripY, size, size );
                gripRect.Inflate( padding, padding );
                if ( gripRect.Contains( pointX, pointY ) )
                {
                    return DragDirection.Top;
                }
            }
            if ( showBottom )
            {
                float gripY = bottom;
                gripY -= size / 2f;
                float gripX = ( left + right ) / 2f;
                gripX -= size / 2f;
                RectangleF gripRect = new RectangleF( gripX, gripY, size, size );
                gripRect.Inflate( padding, padding );
                if ( gripRect.Contains( pointX, pointY ) )
                {
                    return DragDirection.Bottom;
                }
            }
            // Corner boxes are checked last among the grips, so a point inside both an edge box
            // and a corner box resolves to the edge direction.
            if ( showTopLeft )
            {
                float gripY = top;
                gripY -= size / 2f;
                float gripX = left;
                gripX -= size / 2f;
                RectangleF gripRect = new RectangleF( gripX, gripY, size, size );
                gripRect.Inflate( padding, padding );
                if ( gripRect.Contains( pointX, pointY ) )
                {
                    return DragDirection.TopLeft;
                }
            }
            if ( showBottomLeft )
            {
                float gripY = bottom;
                gripY -= size / 2f;
                float gripX = left;
                gripX -= size / 2f;
                RectangleF gripRect = new RectangleF( gripX, gripY, size, size );
                gripRect.Inflate( padding, padding );
                if ( gripRect.Contains( pointX, pointY ) )
                {
                    return DragDirection.BottomLeft;
                }
            }
            if ( showBottomRight )
            {
                float gripY = bottom;
                gripY -= size / 2f;
                float gripX = right;
                gripX -= size / 2f;
                RectangleF gripRect = new RectangleF( gripX, gripY, size, size );
                gripRect.Inflate( padding, padding );
                if ( gripRect.Contains( pointX, pointY ) )
                {
                    return DragDirection.BottomRight;
                }
            }
            if ( showTopRight )
            {
                float gripY = top;
                gripY -= size / 2f;
                float gripX = right;
                gripX -= size / 2f;
                RectangleF gripRect = new RectangleF( gripX, gripY, size, size );
                gripRect.Inflate( padding, padding );
                if ( gripRect.Contains( pointX, pointY ) )
                {
                    return DragDirection.TopRight;
                }
            }
            // Move strips are 2 × padding thick and straddle each edge. With x 0, width 100, y 0
            // and padding 3, the top strip covers x 0 to 100 and y −3 to 3; the side strips span
            // only the height.
            RectangleF topEdge = new RectangleF( x, y - padding, width, padding * 2f );
            RectangleF rightEdge = new RectangleF( x + width - padding, y, padding * 2f, height );
            RectangleF leftEdge = new RectangleF( x - padding, y, padding * 2f, height );
            RectangleF bottomEdge = new RectangleF( x, y + height - padding, width, padding * 2f );
            // A point on any strip that missed the grips means Move. Points well inside the
            // bounds, away from all edges, return None.
            if ( ( ( topEdge.Contains( pointX, pointY ) || rightEdge.Contains( pointX, pointY ) ) || leftEdge.Contains( pointX, pointY ) ) || bottomEdge.Contains( pointX, pointY ) )
            {
                return DragDirection.Move;
            }
            return DragDirection.None;
        }
        /// <summary>
        /// Hit-tests a point against the current drag state. It returns null when nothing is hit, a
        /// series hit wrapped in GripHitTest for series layouts, or a drag direction otherwise.
        /// </summary>
        public override GripHitTest HitTest( ChartDragState dragState, float x, float y )
        {
            // Sets activeGrip the same way Paint does, because every series hit-test helper reads
            // the selection and layout through it.
            this.activeGrip = dragState;
            RectangleF rect = this.activeGrip.DragBounds;
            // Snaps the bounds outward to whole pixels exactly as DrawSelectionGrips does, so the
            // hit boxes line up with the drawn grips.
            float left = (float)Math.Floor( (double)rect.X );
            float top = (float)Math.Floor( (double)rect.Y );
            float width = ( (float)Math.Ceiling( (double)( rect.X + rect.Width ) ) ) - left;
            float height = ( (float)Math.Ceiling( (double)( rect.Y + rect.Height ) ) ) - top;
            GripHitTest hitTest = null;
            // Series selections with a layout are tested only against per-point handles. An empty
            // series, or a miss, returns null with no fallback to the resize grips.
            if ( this.activeGrip.Layout != null && this.activeGrip.Selection is SeriesInfo )
            {
                SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
                if ( seriesInfo.Series.Count > 0 )
                {
                    SeriesHitTest seriesHitTest = HitTestSeries( x, y );
                    if ( seriesHitTest != null )
                    {
                        hitTest = new GripHitTest( seriesHitTest );
                    }
                }
            }
            else
            {
                // All eight grips are tested whatever show flags Paint was given, so a hidden grip
                // can still answer a hit.
                DragDirection direction = HitTestDragDirection( left, top, width, height, x, y, true, true, true, true, true, true, true, true );
                if ( direction != DragDirection.None )
                {
                    hitTest = new GripHitTest( direction );
                }
            }
            return hitTest;
        }

        /// <summary>
        /// Hit-tests the corner handles of point markers and reports the matched marker's Order as
        /// the point index.
        /// </summary>
        private SeriesHitTest HitTestPointMarkers(PointLayoutData layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            // Handles are 6 × ChartScale when active and 5 × ChartScale otherwise, and each is a
            // square centred on a corner.
            float activeSize = base.ChartScale * 6f;
            float inactiveSize = base.ChartScale * 5f;
            float size = IsActive ? activeSize : inactiveSize;
            // The plot area is read as a YPlotArea. When it is not vertical, the marker's Top and
            // Bottom give the x coordinate and Left and Right give the y.
            bool vertical = (seriesInfo.PlotArea as YPlotArea).Vertical;
            // A PointIndex of −1 means the whole series is selected. Any other value restricts
            // testing to that one point.
            if (seriesInfo.PointIndex != -1)
            {
                int pointIndex = seriesInfo.PointIndex;
                // The index is compared against the array length, but the marker is then found by
                // matching its Order, not by position. If no marker matches, the result is null.
                if (pointIndex < layout.Markers.Length)
                {
                    MarkerElement marker = null;
                    foreach (MarkerElement candidate in layout.Markers)
                    {
                        if (candidate != null && candidate.Order == pointIndex)
                        {
                            marker = candidate;
                            break;
                        }
                    }
                    if (marker != null)
                    {
                        // Corners go in as top-left, bottom-left, top-right, bottom-right in
                        // layout terms. The first box containing the point wins.
                        list.Clear();
                        if (vertical)
                        {
                            list.Add(new RectangleF(marker.Left - size / 2f, marker.Top - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Left - size / 2f, marker.Bottom - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Right - size / 2f, marker.Top - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Right - size / 2f, marker.Bottom - size / 2f, size, size));
                        }
                        else
                        {
                            // Non-vertical plot: the same four corners with x and y swapped,
                            // matching the way AddCornerPoints maps them for painting.
                            list.Add(new RectangleF(marker.Top - size / 2f, marker.Left - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Bottom - size / 2f, marker.Left - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Top - size / 2f, marker.Right - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Bottom - size / 2f, marker.Right - size / 2f, size, size));
                        }
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, marker.Order);
                                return result;
                            }
                        }
                    }
                }
            }
            else
            {
                // Whole-series case: markers are tested in array order, and the first hit reports
                // that marker's Order rather than its position j.
                for (int j = 0; j < layout.Markers.Length; j++)
                {
                    MarkerElement marker = layout.Markers[j];
                    list.Clear();
                    if (marker != null)
                    {
                        if (vertical)
                        {
                            list.Add(new RectangleF(marker.Left - size / 2f, marker.Top - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Left - size / 2f, marker.Bottom - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Right - size / 2f, marker.Top - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Right - size / 2f, marker.Bottom - size / 2f, size, size));
                        }
                        else
                        {
                            list.Add(new RectangleF(marker.Top - size / 2f, marker.Left - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Bottom - size / 2f, marker.Left - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Top - size / 2f, marker.Right - size / 2f, size, size));
                            list.Add(new RectangleF(marker.Bottom - size / 2f, marker.Right - size / 2f, size, size));
                        }
                        for (int k = 0; k < list.Count; k++)
                        {
                            if (list[k].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, marker.Order);
                                return result;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Corner-handle test for box layouts. Boxes are taken by array position, and a hit reports
        /// the position, not any Order value.
        /// </summary>
        private SeriesHitTest HitTestBoxes(BoxLayoutData layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            float activeSize = 6f * base.ChartScale;
            float inactiveSize = 5f * base.ChartScale;
            float size = IsActive ? activeSize : inactiveSize;
            bool vertical = (seriesInfo.PlotArea as YPlotArea).Vertical;
            if (seriesInfo.PointIndex != -1)
            {
                int pointIndex = seriesInfo.PointIndex;
                if (pointIndex < layout.Items.Length)
                {
                    // Unlike the marker test, the box is read straight from PointIndex without a
                    // search.
                    BoxElement box = layout.Items[pointIndex];
                    if (box != null)
                    {
                        list.Clear();
                        if (vertical)
                        {
                            // In this layout the box's Order value supplies the left-hand
                            // coordinate and Right the right-hand one, with Top and Bottom for the
                            // other axis.
                            list.Add(new RectangleF(box.Order - size / 2f, box.Top - size / 2f, size, size));
                            list.Add(new RectangleF(box.Order - size / 2f, box.Bottom - size / 2f, size, size));
                            list.Add(new RectangleF(box.Right - size / 2f, box.Top - size / 2f, size, size));
                            list.Add(new RectangleF(box.Right - size / 2f, box.Bottom - size / 2f, size, size));
                        }
                        else
                        {
                            list.Add(new RectangleF(box.Top - size / 2f, box.Order - size / 2f, size, size));
                            list.Add(new RectangleF(box.Bottom - size / 2f, box.Order - size / 2f, size, size));
                            list.Add(new RectangleF(box.Top - size / 2f, box.Right - size / 2f, size, size));
                            list.Add(new RectangleF(box.Bottom - size / 2f, box.Right - size / 2f, size, size));
                        }
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, pointIndex);
                                return result;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < layout.Items.Length; j++)
                {
                    BoxElement box = layout.Items[j];
                    list.Clear();
                    if (box != null)
                    {
                        if (vertical)
                        {
                            list.Add(new RectangleF(box.Order - size / 2f, box.Top - size / 2f, size, size));
                            list.Add(new RectangleF(box.Order - size / 2f, box.Bottom - size / 2f, size, size));
                            list.Add(new RectangleF(box.Right - size / 2f, box.Top - size / 2f, size, size));
                            list.Add(new RectangleF(box.Right - size / 2f, box.Bottom - size / 2f, size, size));
                        }
                        else
                        {
                            list.Add(new RectangleF(box.Top - size / 2f, box.Order - size / 2f, size, size));
                            list.Add(new RectangleF(box.Bottom - size / 2f, box.Order - size / 2f, size, size));
                            list.Add(new RectangleF(box.Top - size / 2f, box.Right - size / 2f, size, size));
                            list.Add(new RectangleF(box.Bottom - size / 2f, box.Right - size / 2f, size, size));
                        }
                    }
                    // The handle loop also runs after a null box. The list was cleared just
                    // before, so it is empty and nothing matches.
                    for (int k = 0; k < list.Count; k++)
                    {
                        if (list[k].Contains(new PointF(x, y)))
                        {
                            result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, j);
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Tests two handles at the start of every group and, for the final group, two more at its
        /// end. Each pair sits at the smaller and larger of two values along the group's position.
        /// </summary>
        private SeriesHitTest HitTestGroupedAreas(GroupedLayoutData layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            float activeSize = 6f * base.ChartScale;
            float inactiveSize = 5f * base.ChartScale;
            float size = IsActive ? activeSize : inactiveSize;
            bool vertical = (seriesInfo.PlotArea as YPlotArea).Vertical;
            for (int i = 0; i < layout.Groups.Length; i++)
            {
                list.Clear();
                LayoutGroup group = layout.Groups[i];
                if (group != null)
                {
                    // group.Order is indexed as an array of TrianglePoints. Element 0 gives the
                    // start handles, and its own Order value is the position along the category
                    // axis.
                    TrianglePoints first = group.Order[0];
                    if (first != null)
                    {
                        if (vertical)
                        {
                            // Min and Max order the pair, so the first handle is always the
                            // smaller coordinate whichever of X3 and Y1 is larger. X3 10 and Y1 40
                            // put handles at 10 and 40.
                            list.Add(new RectangleF(first.Order - size / 2f, Math.Min(first.X3, first.Y1) - size / 2f, size, size));
                            list.Add(new RectangleF(first.Order - size / 2f, Math.Max(first.X3, first.Y1) - size / 2f, size, size));
                        }
                        else
                        {
                            list.Add(new RectangleF(Math.Min(first.X3, first.Y1) - size / 2f, first.Order - size / 2f, size, size));
                            list.Add(new RectangleF(Math.Max(first.X3, first.Y1) - size / 2f, first.Order - size / 2f, size, size));
                        }
                    }
                    // Only the final array slot adds end handles, using the last TrianglePoints'
                    // X2 as position and Y3 and Y2 as the two values.
                    if (i == layout.Groups.Length - 1)
                    {
                        TrianglePoints last = group.Order[group.Order.Length - 1];
                        if (last != null)
                        {
                            if (vertical)
                            {
                                list.Add(new RectangleF(last.X2 - size / 2f, Math.Min(last.Y3, last.Y2) - size / 2f, size, size));
                                list.Add(new RectangleF(last.X2 - size / 2f, Math.Max(last.Y3, last.Y2) - size / 2f, size, size));
                            }
                            else
                            {
                                list.Add(new RectangleF(Math.Min(last.Y3, last.Y2) - size / 2f, last.X2 - size / 2f, size, size));
                                list.Add(new RectangleF(Math.Max(last.Y3, last.Y2) - size / 2f, last.X2 - size / 2f, size, size));
                            }
                        }
                    }
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (list[j].Contains(new PointF(x, y)))
                        {
                            // The reported index is the group's OrderedItem Order for the final
                            // slot and Order − 1 for any other. A non-final group with Order 3
                            // reports point 2.
                            if (i == layout.Groups.Length - 1)
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, ((OrderedItem)group).Order);
                            }
                            else
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, ((OrderedItem)group).Order - 1);
                            }
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Two handles per box at SecondValue and ThirdValue along Order, plus two end handles on
        /// the final slot at FourthValue spanning FifthValue and SixthValue. A hit reports the
        /// box's array position.
        /// </summary>
        private SeriesHitTest HitTestStackedBoxes(StackedBoxLayoutData layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            float activeSize = 6f * base.ChartScale;
            float inactiveSize = 5f * base.ChartScale;
            float size = IsActive ? activeSize : inactiveSize;
            bool vertical = (seriesInfo.PlotArea as YPlotArea).Vertical;
            for (int i = 0; i < layout.Boxes.Length; i++)
            {
                list.Clear();
                AxisLayout item = layout.Boxes[i];
                if (item != null)
                {
                    if (vertical)
                    {
                        list.Add(new RectangleF(item.Order - size / 2f, item.SecondValue - size / 2f, size, size));
                        list.Add(new RectangleF(item.Order - size / 2f, item.ThirdValue - size / 2f, size, size));
                    }
                    else
                    {
                        list.Add(new RectangleF(item.SecondValue - size / 2f, item.Order - size / 2f, size, size));
                        list.Add(new RectangleF(item.ThirdValue - size / 2f, item.Order - size / 2f, size, size));
                    }
                    if (i == layout.Boxes.Length - 1)
                    {
                        if (vertical)
                        {
                            // The end handles use the smaller and larger of FifthValue and
                            // SixthValue, so their order does not depend on which value is bigger.
                            list.Add(new RectangleF(item.FourthValue - size / 2f, Math.Min(item.FifthValue, item.SixthValue) - size / 2f, size, size));
                            list.Add(new RectangleF(item.FourthValue - size / 2f, Math.Max(item.FifthValue, item.SixthValue) - size / 2f, size, size));
                        }
                        else
                        {
                            list.Add(new RectangleF(Math.Min(item.FifthValue, item.SixthValue) - size / 2f, item.FourthValue - size / 2f, size, size));
                            list.Add(new RectangleF(Math.Max(item.FifthValue, item.SixthValue) - size / 2f, item.FourthValue - size / 2f, size, size));
                        }
                    }
                    // Start and end handles of the final box share one list, and any of them
                    // reports index i.
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (list[j].Contains(new PointF(x, y)))
                        {
                            result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, i);
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Forwards to HitTestElements, swapping axes when the plot area is not vertical, the same
        /// way PaintExtendedLabels does for drawing.
        /// </summary>
        private SeriesHitTest HitTestExtendedLabels(ExtendedLayoutData layout, float x, float y)
        {
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            bool vertical = (seriesInfo.PlotArea as YPlotArea).Vertical;
            return HitTestElements(layout.Labels, x, y, !vertical);
        }

        /// <summary>
        /// Same forwarding as the extended labels, for the plain label layout.
        /// </summary>
        private SeriesHitTest HitTestLabels(LabelLayoutData layout, float x, float y)
        {
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            bool vertical = (seriesInfo.PlotArea as YPlotArea).Vertical;
            return HitTestElements(layout.Labels, x, y, !vertical);
        }

        /// <summary>
        /// Tests whole element rectangles instead of corner handles. An element counts only when
        /// both its width and its height are non-zero.
        /// </summary>
        private SeriesHitTest HitTestElements(IndexedElement[] elements, float x, float y, bool horizontal)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            // With a point selected, the element whose TextDirectionValue equals PointIndex is
            // found by search. The length check only rejects indexes past the array size.
            if (seriesInfo.PointIndex != -1)
            {
                if (seriesInfo.PointIndex < elements.Length)
                {
                    IndexedElement element = null;
                    foreach (IndexedElement candidate in elements)
                    {
                        if (candidate != null && candidate.TextDirectionValue == seriesInfo.PointIndex)
                        {
                            element = candidate;
                            break;
                        }
                    }
                    list.Clear();
                    // An element whose left and right margins, or top and bottom margins, are
                    // equal has no area, so it produces no rectangle and cannot be hit.
                    if (element != null && element.LeftMargin != element.RightMargin && element.TopMargin != element.BottomMargin)
                    {
                        if (!horizontal)
                        {
                            // Min and Abs give a positive rectangle even when the margins are
                            // reversed. Left 30 and right 10 give x 10 and width 20.
                            list.Add(new RectangleF(
                                Math.Min(element.LeftMargin, element.RightMargin)
                                , Math.Min(element.TopMargin, element.BottomMargin)
                                , Math.Abs(element.RightMargin - element.LeftMargin)
                                , Math.Abs(element.BottomMargin - element.TopMargin)));
                        }
                        else
                        {
                            // Horizontal case: the top and bottom margins become x and width, and
                            // the left and right margins become y and height.
                            list.Add(new RectangleF(
                                Math.Min(element.TopMargin, element.BottomMargin)
                                , Math.Min(element.LeftMargin, element.RightMargin)
                                , Math.Abs(element.BottomMargin - element.TopMargin)
                                , Math.Abs(element.RightMargin - element.LeftMargin)));
                        }
                    }
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].Contains(new PointF(x, y)))
                        {
                            result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, seriesInfo.PointIndex);
                            return result;
                        }
                    }
                }
            }
            else
            {
                // Whole-series case scans from the last element backwards, so where rectangles
                // overlap the later element wins. A hit reports that element's TextDirectionValue.
                for (int j = elements.Length - 1; j >= 0; j--)
                {
                    list.Clear();
                    IndexedElement element = elements[j];
                    if (element != null && element.LeftMargin != element.RightMargin && element.TopMargin != element.BottomMargin)
                    {
                        if (!horizontal)
                        {
                            list.Add(new RectangleF(
                                Math.Min(element.LeftMargin, element.RightMargin)
                                , Math.Min(element.TopMargin, element.BottomMargin)
                                , Math.Abs(element.RightMargin - element.LeftMargin)
                                , Math.Abs(element.BottomMargin - element.TopMargin)));
                        }
                        else
                        {
                            list.Add(new RectangleF(
                                Math.Min(element.TopMargin, element.BottomMargin)
                                , Math.Min(element.LeftMargin, element.RightMargin)
                                , Math.Abs(element.BottomMargin - element.TopMargin)
                                , Math.Abs(element.RightMargin - element.LeftMargin)));
                        }
                        // The list holds at most one rectangle here, so the reverse inner loop is
                        // a single containment test.
                        for (int index = list.Count - 1; index >= 0; index--)
                        {
                            if (list[index].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, element.TextDirectionValue);
                                return result;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Three handles per point: the upper bar's left side at its top and bottom margins, and
        /// the lower bar's bottom-right corner. Both bars must exist.
        /// </summary>
        private SeriesHitTest HitTestHighLow(HighLowLayoutData layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            float activeSize = base.ChartScale * 6f;
            float inactiveSize = base.ChartScale * 5f;
            float size = IsActive ? activeSize : inactiveSize;
            bool vertical = (seriesInfo.PlotArea as YPlotArea).Vertical;
            if (seriesInfo.PointIndex != -1)
            {
                // The selected index must be within both arrays; otherwise the method returns
                // null.
                if (seriesInfo.PointIndex < layout.UpperBars.Length && seriesInfo.PointIndex < layout.LowerBars.Length)
                {
                    SelectableMarker upper = layout.UpperBars[seriesInfo.PointIndex];
                    SelectableMarker lower = layout.LowerBars[seriesInfo.PointIndex];
                    list.Clear();
                    if (upper != null && lower != null)
                    {
                        if (vertical)
                        {
                            list.Add(new RectangleF(upper.LeftMargin - size / 2f, upper.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(upper.LeftMargin - size / 2f, upper.BottomMargin - size / 2f, size, size));
                            list.Add(new RectangleF(lower.RightMargin - size / 2f, lower.BottomMargin - size / 2f, size, size));
                        }
                        else
                        {
                            // In the horizontal case, the second handle takes its y from
                            // upper.RightMargin while the first uses LeftMargin, so it is not a
                            // pure swap of the vertical layout.
                            list.Add(new RectangleF(upper.TopMargin - size / 2f, upper.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(upper.BottomMargin - size / 2f, upper.RightMargin - size / 2f, size, size));
                            list.Add(new RectangleF(lower.BottomMargin - size / 2f, lower.RightMargin - size / 2f, size, size));
                        }
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, seriesInfo.PointIndex);
                                return result;
                            }
                        }
                    }
                }
            }
            else
            {
                // The loop length comes from UpperBars, and LowerBars is indexed with the same j.
                for (int j = 0; j < layout.UpperBars.Length; j++)
                {
                    SelectableMarker upper = layout.UpperBars[j];
                    SelectableMarker lower = layout.LowerBars[j];
                    list.Clear();
                    if (upper != null && lower != null)
                    {
                        if (vertical)
                        {
                            list.Add(new RectangleF(upper.LeftMargin - size / 2f, upper.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(upper.LeftMargin - size / 2f, upper.BottomMargin - size / 2f, size, size));
                            list.Add(new RectangleF(lower.RightMargin - size / 2f, lower.BottomMargin - size / 2f, size, size));
                        }
                        else
                        {
                            list.Add(new RectangleF(upper.TopMargin - size / 2f, upper.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(upper.BottomMargin - size / 2f, upper.RightMargin - size / 2f, size, size));
                            list.Add(new RectangleF(lower.BottomMargin - size / 2f, lower.RightMargin - size / 2f, size, size));
                        }
                        for (int k = 0; k < list.Count; k++)
                        {
                            if (list[k].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, j);
                                return result;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Four handles per point from three bars: the first bar's top-left, the second bar's
        /// top-left and bottom-left, and the third bar's bottom-right. All three bars must be
        /// non-null.
        /// </summary>
        private SeriesHitTest HitTestThreeBars(ThreeBarLayoutData layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            float activeSize = base.ChartScale * 6f;
            float inactiveSize = base.ChartScale * 5f;
            float size = IsActive ? activeSize : inactiveSize;
            bool vertical = (seriesInfo.PlotArea as YPlotArea).Vertical;
            if (seriesInfo.PointIndex != -1)
            {
                // The selected index must fall within all three arrays before any bar is read.
                if (seriesInfo.PointIndex < layout.FirstBars.Length && seriesInfo.PointIndex < layout.SecondBars.Length && seriesInfo.PointIndex < layout.ThirdBars.Length)
                {
                    SelectableMarker first = layout.FirstBars[seriesInfo.PointIndex];
                    SelectableMarker second = layout.SecondBars[seriesInfo.PointIndex];
                    SelectableMarker third = layout.ThirdBars[seriesInfo.PointIndex];
                    list.Clear();
                    if (first != null && second != null && third != null)
                    {
                        if (vertical)
                        {
                            list.Add(new RectangleF(first.LeftMargin - size / 2f, first.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(second.LeftMargin - size / 2f, second.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(second.LeftMargin - size / 2f, second.BottomMargin - size / 2f, size, size));
                            list.Add(new RectangleF(third.RightMargin - size / 2f, third.BottomMargin - size / 2f, size, size));
                        }
                        else
                        {
                            list.Add(new RectangleF(first.TopMargin - size / 2f, first.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(second.TopMargin - size / 2f, second.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(second.BottomMargin - size / 2f, second.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(third.BottomMargin - size / 2f, third.RightMargin - size / 2f, size, size));
                        }
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, seriesInfo.PointIndex);
                                return result;
                            }
                        }
                    }
                }
            }
            else
            {
                // FirstBars sets the loop length, and SecondBars and ThirdBars are read with the
                // same index.
                for (int j = 0; j < layout.FirstBars.Length; j++)
                {
                    SelectableMarker first = layout.FirstBars[j];
                    SelectableMarker second = layout.SecondBars[j];
                    SelectableMarker third = layout.ThirdBars[j];
                    list.Clear();
                    if (first != null && second != null && third != null)
                    {
                        if (vertical)
                        {
                            list.Add(new RectangleF(first.LeftMargin - size / 2f, first.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(second.LeftMargin - size / 2f, second.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(second.LeftMargin - size / 2f, second.BottomMargin - size / 2f, size, size));
                            list.Add(new RectangleF(third.RightMargin - size / 2f, third.BottomMargin - size / 2f, size, size));
                        }
                        else
                        {
                            list.Add(new RectangleF(first.TopMargin - size / 2f, first.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(second.TopMargin - size / 2f, second.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(second.BottomMargin - size / 2f, second.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(third.BottomMargin - size / 2f, third.RightMargin - size / 2f, size, size));
                        }
                        for (int k = 0; k < list.Count; k++)
                        {
                            if (list[k].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, j);
                                return result;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Six handles per point: the body's four corners plus the bar's top-left and bottom-right.
        /// Bar and body must both be present.
        /// </summary>
        private SeriesHitTest HitTestCandlesticks(CandlestickLayoutData layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            float activeSize = base.ChartScale * 6f;
            float inactiveSize = base.ChartScale * 5f;
            float size = IsActive ? activeSize : inactiveSize;
            bool vertical = (seriesInfo.PlotArea as YPlotArea).Vertical;
            if (seriesInfo.PointIndex != -1)
            {
                if (seriesInfo.PointIndex < layout.Bars.Length && seriesInfo.PointIndex < layout.Bodies.Length)
                {
                    SelectableMarker bar = layout.Bars[seriesInfo.PointIndex];
                    SelectableLabel body = layout.Bodies[seriesInfo.PointIndex];
                    list.Clear();
                    if (bar != null && body != null)
                    {
                        if (vertical)
                        {
                            // Handles are listed as body top-left, body top-right, bar top-left,
                            // bar bottom-right, body bottom-right, body bottom-left. Any of them
                            // reports the same point.
                            list.Add(new RectangleF(body.LeftMargin - size / 2f, body.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.RightMargin - size / 2f, body.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(bar.LeftMargin - size / 2f, bar.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(bar.RightMargin - size / 2f, bar.BottomMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.RightMargin - size / 2f, body.BottomMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.LeftMargin - size / 2f, body.BottomMargin - size / 2f, size, size));
                        }
                        else
                        {
                            list.Add(new RectangleF(body.TopMargin - size / 2f, body.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.TopMargin - size / 2f, body.RightMargin - size / 2f, size, size));
                            list.Add(new RectangleF(bar.TopMargin - size / 2f, bar.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(bar.BottomMargin - size / 2f, bar.RightMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.BottomMargin - size / 2f, body.RightMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.BottomMargin - size / 2f, body.LeftMargin - size / 2f, size, size));
                        }
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, seriesInfo.PointIndex);
                                return result;
                            }
                        }
                    }
                }
            }
            else
            {
                // Bodies is read with the index from the Bars loop, so the two arrays are paired
                // by position.
                for (int j = 0; j < layout.Bars.Length; j++)
                {
                    SelectableMarker bar = layout.Bars[j];
                    SelectableLabel body = layout.Bodies[j];
                    list.Clear();
                    if (bar != null && body != null)
                    {
                        if (vertical)
                        {
                            list.Add(new RectangleF(body.LeftMargin - size / 2f, body.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.RightMargin - size / 2f, body.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(bar.LeftMargin - size / 2f, bar.TopMargin - size / 2f, size, size));
                            list.Add(new RectangleF(bar.RightMargin - size / 2f, bar.BottomMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.RightMargin - size / 2f, body.BottomMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.LeftMargin - size / 2f, body.BottomMargin - size / 2f, size, size));
                        }
                        else
                        {
                            list.Add(new RectangleF(body.TopMargin - size / 2f, body.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.TopMargin - size / 2f, body.RightMargin - size / 2f, size, size));
                            list.Add(new RectangleF(bar.TopMargin - size / 2f, bar.LeftMargin - size / 2f, size, size));
                            list.Add(new RectangleF(bar.BottomMargin - size / 2f, bar.RightMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.BottomMargin - size / 2f, body.RightMargin - size / 2f, size, size));
                            list.Add(new RectangleF(body.BottomMargin - size / 2f, body.LeftMargin - size / 2f, size, size));
                        }
                        for (int k = 0; k < list.Count; k++)
                        {
                            if (list[k].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, j);
                                return result;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Point error-bar layouts are tested by element rectangle with no axis swap, whatever the
        /// plot orientation.
        /// </summary>
        private SeriesHitTest HitTestXYPoints(XYPointErrorBars layout, float x, float y)
        {
            return HitTestElements(layout.Points, x, y, false);
        }

        /// <summary>
        /// Line error-bar layouts use the same element-rectangle test without swapping axes.
        /// </summary>
        private SeriesHitTest HitTestXYLines(XYLineErrorBars layout, float x, float y)
        {
            return HitTestElements(layout.Points, x, y, false);
        }

        /// <summary>
        /// Four corner handles on each bubble's bounding box. No orientation check is made, so
        /// coordinates are used as they are.
        /// </summary>
        private SeriesHitTest HitTestBubbles(XYBubbleErrorBars layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            float activeSize = base.ChartScale * 6f;
            float inactiveSize = base.ChartScale * 5f;
            float size = IsActive ? activeSize : inactiveSize;
            if (seriesInfo.PointIndex != -1)
            {
                if (seriesInfo.PointIndex < layout.Bubbles.Length)
                {
                    BubblePoint bubble = layout.Bubbles[seriesInfo.PointIndex];
                    list.Clear();
                    if (bubble != null)
                    {
                        // Corners in the order top-left, bottom-left, top-right, bottom-right. The
                        // first box holding the point decides the result.
                        list.Add(new RectangleF(bubble.Left - size / 2f, bubble.Top - size / 2f, size, size));
                        list.Add(new RectangleF(bubble.Left - size / 2f, bubble.Bottom - size / 2f, size, size));
                        list.Add(new RectangleF(bubble.Right - size / 2f, bubble.Top - size / 2f, size, size));
                        list.Add(new RectangleF(bubble.Right - size / 2f, bubble.Bottom - size / 2f, size, size));
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, seriesInfo.PointIndex);
                                return result;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < layout.Bubbles.Length; j++)
                {
                    BubblePoint bubble = layout.Bubbles[j];
                    list.Clear();
                    if (bubble != null)
                    {
                        list.Add(new RectangleF(bubble.Left - size / 2f, bubble.Top - size / 2f, size, size));
                        list.Add(new RectangleF(bubble.Left - size / 2f, bubble.Bottom - size / 2f, size, size));
                        list.Add(new RectangleF(bubble.Right - size / 2f, bubble.Top - size / 2f, size, size));
                        list.Add(new RectangleF(bubble.Right - size / 2f, bubble.Bottom - size / 2f, size, size));
                        for (int k = 0; k < list.Count; k++)
                        {
                            if (list[k].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, j);
                                return result;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Point-group layouts reuse the element-rectangle test with no swap, like the other group
        /// layouts that follow.
        /// </summary>
        private SeriesHitTest HitTestPointGroup(PointGroup2 layout, float x, float y)
        {
            return HitTestElements(layout.Points, x, y, false);
        }

        /// <summary>
        /// Bar-group layouts hit-test their element rectangles directly.
        /// </summary>
        private SeriesHitTest HitTestBarGroup(BarGroup layout, float x, float y)
        {
            return HitTestElements(layout.Points, x, y, false);
        }

        /// <summary>
        /// Scatter-group layouts hit-test their element rectangles directly.
        /// </summary>
        private SeriesHitTest HitTestScatterGroup(ScatterGroup layout, float x, float y)
        {
            return HitTestElements(layout.Points, x, y, false);
        }

        /// <summary>
        /// Scatter-series-group layouts hit-test their element rectangles directly.
        /// </summary>
        private SeriesHitTest HitTestScatterSeriesGroup(ScatterSeriesGroup layout, float x, float y)
        {
            return HitTestElements(layout.Points, x, y, false);
        }

        /// <summary>
        /// Tests area vertices. When the contour is open, an optional start handle comes from the
        /// first non-null segment; then each segment's first vertex is tested, and finally the end
        /// vertex of the last array slot.
        /// </summary>
        private SeriesHitTest HitTestAreaGroup(AreaGroup layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            float activeSize = base.ChartScale * 6f;
            float inactiveSize = base.ChartScale * 5f;
            float size = IsActive ? activeSize : inactiveSize;
            list.Clear();
            // The series is cast to PolarAreaSeries. The start handle is considered only when
            // CloseContour is false.
            if (!((PolarAreaSeries)seriesInfo.Series).CloseContour)
            {
                // Only the first non-null segment is looked at. A negative or NaN X stops the
                // search, a miss on its handle also stops it, and a hit reports point 0.
                for (int i = 0; i < layout.Areas.Length; i++)
                {
                    AreaSegment segment = layout.Areas[i];
                    if (segment != null)
                    {
                        PointF point = new PointF(segment.FifthValue, segment.SixthValue);
                        if (!(point.X >= 0f))
                        {
                            break;
                        }
                        list.Add(new RectangleF(point.X - size / 2f, point.Y - size / 2f, size, size));
                        if (!list[0].Contains(new PointF(x, y)))
                        {
                            break;
                        }
                        result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, 0);
                        return result;
                    }
                }
            }
            // Each non-null segment's start vertex (FirstValue, SecondValue) reports its array
            // index j.
            for (int j = 0; j < layout.Areas.Length; j++)
            {
                AreaSegment segment = layout.Areas[j];
                if (segment != null)
                {
                    list.Clear();
                    list.Add(new RectangleF(segment.FirstValue - size / 2f, segment.SecondValue - size / 2f, size, size));
                    if (list[0].Contains(new PointF(x, y)))
                    {
                        result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, j);
                        return result;
                    }
                    // The end vertex is checked only when the last array slot is non-null. A hit
                    // on it reports point 0.
                    if (j == layout.Areas.Length - 1)
                    {
                        list.Clear();
                        list.Add(new RectangleF(segment.ThirdValue - size / 2f, segment.FourthValue - size / 2f, size, size));
                        if (list[0].Contains(new PointF(x, y)))
                        {
                            result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, 0);
                            return result;
                        }
                    }
                }
            } return result;
        }

        private SeriesHitTest HitTestLabelGroup(LabelGroup layout, float x, float y)
        {
            return HitTestElements(layout.Points, x, y, false);
        }

        private SeriesHitTest HitTestLabelSeriesGroup(LabelSeriesGroup layout, float x, float y)
        {
            return HitTestElements(layout.Points, x, y, false);
        }

        /// <summary>
        /// Radar-area version of the vertex test. It needs at least two non-null items and a start
        /// point, then checks an optional start handle, each item's first vertex, and the last
        /// slot's end vertex.
        /// </summary>
        private SeriesHitTest HitTestBoundsGroup(BoundsGroup layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            float activeSize = base.ChartScale * 6f;
            float inactiveSize = base.ChartScale * 5f;
            float size = IsActive ? activeSize : inactiveSize;
            PointF start = PointF.Empty;
            int count = 0;
            for (int i = 0; i < layout.Items.Length; i++)
            {
                BoundsItem item = layout.Items[i];
                if (item != null)
                {
                    // The first non-null item supplies the start point. PointF.Empty marks it as
                    // unset, so an item whose FifthValue and SixthValue are both 0 leaves it unset
                    // and the next item is used.
                    if (start == PointF.Empty)
                    {
                        start = new PointF(item.FifthValue, item.SixthValue);
                    }
                    count++;
                }
            }
            // With fewer than two items, or no usable start, the method returns null without
            // testing any handle.
            if (start == PointF.Empty || count < 2)
            {
                return null;
            }
            list.Clear();
            // The series is cast to RadarAreaSeries. The start handle counts only for an open
            // contour whose start X is not negative.
            if (!((RadarAreaSeries)seriesInfo.Series).CloseContour && start.X >= 0f)
            {
                list.Add(new RectangleF(start.X - size / 2f, start.Y - size / 2f, size, size));
                if (list[0].Contains(new PointF(x, y)))
                {
                    result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, 0);
                    return result;
                }
            }
            for (int j = 0; j < layout.Items.Length; j++)
            {
                BoundsItem item = layout.Items[j];
                if (item != null)
                {
                    list.Clear();
                    list.Add(new RectangleF(item.FirstValue - size / 2f, item.SecondValue - size / 2f, size, size));
                    if (list[0].Contains(new PointF(x, y)))
                    {
                        result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, j);
                        return result;
                    }
                    if (j == layout.Items.Length - 1)
                    {
                        list.Clear();
                        list.Add(new RectangleF(item.ThirdValue - size / 2f, item.FourthValue - size / 2f, size, size));
                        if (list[0].Contains(new PointF(x, y)))
                        {
                            result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, 0);
                            return result;
                        }
                    }
                }
            } return result;
        }

        /// <summary>
        /// Builds handles for each line's metrics through AngleMarkRenderer, picking the simple set
        /// when ThirdValue and FourthValue are both zero and the double set otherwise.
        /// </summary>
        private SeriesHitTest HitTestLineGroup(LineGroup layout, float x, float y)
        {
            SeriesHitTest result = null;
            List<RectangleF> list = new List<RectangleF>();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            float activeSize = base.ChartScale * 6f;
            float inactiveSize = base.ChartScale * 5f;
            float size = IsActive ? activeSize : inactiveSize;
            if (seriesInfo.PointIndex != -1)
            {
                if (seriesInfo.PointIndex < layout.Lines.Length)
                {
                    LayoutMetrics metrics = layout.Lines[seriesInfo.PointIndex];
                    list.Clear();
                    if (metrics != null)
                    {
                        if (metrics.ThirdValue == 0f && metrics.FourthValue == 0f)
                        {
                            // PointF.Empty is passed as the previous point when a single line is
                            // tested on its own.
                            AngleMarkRenderer.CollectSimpleHandles(metrics, size, list, PointF.Empty);
                        }
                        else
                        {
                            AngleMarkRenderer.CollectDoubleHandles(metrics, size, list, PointF.Empty);
                        }
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].Contains(new PointF(x, y)))
                            {
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, seriesInfo.PointIndex);
                                return result;
                            }
                        }
                    }
                }
            }
            else
            {
                // In the whole-series case, each Collect call returns a point that is passed into
                // the call for the next line, starting from PointF.Empty.
                PointF prevPt = PointF.Empty;
                for (int j = 0; j < layout.Lines.Length; j++)
                {
                    LayoutMetrics metrics = layout.Lines[j];
                    list.Clear();
                    if (metrics != null)
                    {
                        if (metrics.ThirdValue == 0f && metrics.FourthValue == 0f)
                        {
                            prevPt = AngleMarkRenderer.CollectSimpleHandles(metrics, size, list, prevPt);
                        }
                        else
                        {
                            prevPt = AngleMarkRenderer.CollectDoubleHandles(metrics, size, list, prevPt);
                        }
                        for (int k = 0; k < list.Count; k++)
                        {
                            if (list[k].Contains(new PointF(x, y)))
                            {
                                // A hit reports the line's array position j, not any value held in
                                // its metrics.
                                result = new SeriesHitTest(seriesInfo.PlotArea, seriesInfo.SeriesGroup, seriesInfo.Series, j);
                                return result;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 请求序列中的点及其附近是否包含指定点的测试结果
        /// </summary>
        private SeriesHitTest HitTestSeries( float x, float y )
        {
            // Layout types are checked in this order and the first match is used; an unmatched
            // type returns null. There is no StackedLayoutData branch, so stacked layouts, which
            // PaintStacked passes on as PointLayoutData, are hit-tested as point markers.
            SeriesHitTest seriesHitTest = null;
            if ( this.activeGrip.Layout is PointLayoutData )
            {
                seriesHitTest = HitTestPointMarkers( this.activeGrip.Layout as PointLayoutData, x, y );
            }
            else if ( this.activeGrip.Layout is BoxLayoutData )
            {
                seriesHitTest = HitTestBoxes( this.activeGrip.Layout as BoxLayoutData, x, y );
            }
            else if ( this.activeGrip.Layout is GroupedLayoutData )
            {
                seriesHitTest = HitTestGroupedAreas( this.activeGrip.Layout as GroupedLayoutData, x, y );
            }
            else if ( this.activeGrip.Layout is StackedBoxLayoutData )
            {
                seriesHitTest = HitTestStackedBoxes( this.activeGrip.Layout as StackedBoxLayoutData, x, y );
            }
            else if ( this.activeGrip.Layout is ExtendedLayoutData )
            {
                seriesHitTest = HitTestExtendedLabels( this.activeGrip.Layout as ExtendedLayoutData, x, y );
            }
            else if ( this.activeGrip.Layout is LabelLayoutData )
            {
                seriesHitTest = HitTestLabels( this.activeGrip.Layout as LabelLayoutData, x, y );
            }
            else if ( this.activeGrip.Layout is HighLowLayoutData )
            {
                seriesHitTest = HitTestHighLow( this.activeGrip.Layout as HighLowLayoutData, x, y );
            }
            else if ( this.activeGrip.Layout is ThreeBarLayoutData )
            {
                seriesHitTest = HitTestThreeBars( this.activeGrip.Layout as ThreeBarLayoutData, x, y );
            }
            else if ( this.activeGrip.Layout is CandlestickLayoutData )
            {
                seriesHitTest = HitTestCandlesticks( this.activeGrip.Layout as CandlestickLayoutData, x, y );
            }
            else if ( this.activeGrip.Layout is XYPointErrorBars )
            {
                seriesHitTest = HitTestXYPoints( this.activeGrip.Layout as XYPointErrorBars, x, y );
            }
            else if ( this.activeGrip.Layout is XYLineErrorBars )
            {
                seriesHitTest = HitTestXYLines( this.activeGrip.Layout as XYLineErrorBars, x, y );
            }
            else if ( this.activeGrip.Layout is XYBubbleErrorBars )
            {
                seriesHitTest = HitTestBubbles( this.activeGrip.Layout as XYBubbleErrorBars, x, y );
            }
            else if ( this.activeGrip.Layout is PointGroup2 )
            {
                seriesHitTest = HitTestPointGroup( this.activeGrip.Layout as PointGroup2, x, y );
            }
            else if ( this.activeGrip.Layout is BarGroup )
            {
                seriesHitTest = HitTestBarGroup( this.activeGrip.Layout as BarGroup, x, y );
            }
            else if ( this.activeGrip.Layout is ScatterGroup )
            {
                seriesHitTest = HitTestScatterGroup( this.activeGrip.Layout as ScatterGroup, x, y );
            }
            else if ( this.activeGrip.Layout is ScatterSeriesGroup )
            {
                seriesHitTest = HitTestScatterSeriesGroup( this.activeGrip.Layout as ScatterSeriesGroup, x, y );
            }
            else if ( this.activeGrip.Layout is AreaGroup )
            {
                seriesHitTest = HitTestAreaGroup( this.activeGrip.Layout as AreaGroup, x, y );
            }
            else if ( this.activeGrip.Layout is LabelGroup )
            {
                seriesHitTest = HitTestLabelGroup( this.activeGrip.Layout as LabelGroup, x, y );
            }
            else if ( this.activeGrip.Layout is LabelSeriesGroup )
            {
                seriesHitTest = HitTestLabelSeriesGroup( this.activeGrip.Layout as LabelSeriesGroup, x, y );
            }
            else if ( this.activeGrip.Layout is BoundsGroup )
            {
                seriesHitTest = HitTestBoundsGroup( this.activeGrip.Layout as BoundsGroup, x, y );
            }
            else if ( this.activeGrip.Layout is LineGroup )
            {
                seriesHitTest = HitTestLineGroup( this.activeGrip.Layout as LineGroup, x, y );
            }
            return seriesHitTest;
        }
        /// <summary>
        /// Draws series-level outlines according to the layout type, then draws whatever grip
        /// points and rectangles that painter left in gripPoints and gripRectangles.
        /// </summary>
        private void PaintSeriesSelection( Graphics graphics )
        {
            // Saves the clip, because several painters below reset or replace it.
            Region clip = graphics.Clip;
            // StackedLayoutData is checked before PointLayoutData. PaintStacked passes a stacked
            // layout on as a PointLayoutData, so reversing the order would send stacked layouts
            // down the plain marker branch and lose their connector lines.
            if ( this.activeGrip.Layout is StackedLayoutData )
            {
                PaintStacked( graphics, this.activeGrip.Layout as StackedLayoutData );
            }
            else if ( this.activeGrip.Layout is PointLayoutData )
            {
                PaintPointMarkers( graphics, this.activeGrip.Layout as PointLayoutData );
            }
            else if ( this.activeGrip.Layout is BoxLayoutData )
            {
                PaintBoxes( graphics, this.activeGrip.Layout as BoxLayoutData );
            }
            else if ( this.activeGrip.Layout is GroupedLayoutData )
            {
                PaintGroupedAreas( graphics, this.activeGrip.Layout as GroupedLayoutData );
            }
            else if ( this.activeGrip.Layout is StackedBoxLayoutData )
            {
                PaintStackedBoxes( graphics, this.activeGrip.Layout as StackedBoxLayoutData );
            }
            else if ( this.activeGrip.Layout is ExtendedLayoutData )
            {
                PaintExtendedLabels( graphics, this.activeGrip.Layout as ExtendedLayoutData );
            }
            else if ( this.activeGrip.Layout is LabelLayoutData )
            {
                PaintLabels( graphics, this.activeGrip.Layout as LabelLayoutData );
            }
            else if ( this.activeGrip.Layout is HighLowLayoutData )
            {
                PaintHighLow( graphics, this.activeGrip.Layout as HighLowLayoutData );
            }
            else if ( this.activeGrip.Layout is ThreeBarLayoutData )
            {
                PaintThreeBars( graphics, this.activeGrip.Layout as ThreeBarLayoutData );
            }
            else if ( this.activeGrip.Layout is CandlestickLayoutData )
            {
                PaintCandlesticks( graphics, this.activeGrip.Layout as CandlestickLayoutData );
            }
            else if ( this.activeGrip.Layout is XYPointErrorBars )
            {
                PaintXYPoints( graphics, this.activeGrip.Layout as XYPointErrorBars );
            }
            else if ( this.activeGrip.Layout is XYLineErrorBars )
            {
                PaintXYLines( graphics, this.activeGrip.Layout as XYLineErrorBars );
            }
            else if ( this.activeGrip.Layout is XYBubbleErrorBars )
            {
                PaintBubbles( graphics, this.activeGrip.Layout as XYBubbleErrorBars );
            }
            else if ( this.activeGrip.Layout is PointGroup2 )
            {
                PaintPointGroup( graphics, this.activeGrip.Layout as PointGroup2 );
            }
            else if ( this.activeGrip.Layout is BarGroup )
            {
                PaintBarGroup( graphics, this.activeGrip.Layout as BarGroup );
            }
            else if ( this.activeGrip.Layout is ScatterGroup )
            {
                PaintScatterGroup( graphics, this.activeGrip.Layout as ScatterGroup );
            }
            else if ( this.activeGrip.Layout is ScatterSeriesGroup )
            {
                PaintScatterSeriesGroup( graphics, this.activeGrip.Layout as ScatterSeriesGroup );
            }
            else if ( this.activeGrip.Layout is AreaGroup )
            {
                PaintAreaGroup( graphics, this.activeGrip.Layout as AreaGroup );
            }
            else if ( this.activeGrip.Layout is LabelGroup )
            {
                PaintLabelGroup( graphics, this.activeGrip.Layout as LabelGroup );
            }
            else if ( this.activeGrip.Layout is LabelSeriesGroup )
            {
                PaintLabelSeriesGroup( graphics, this.activeGrip.Layout as LabelSeriesGroup );
            }
            else if ( this.activeGrip.Layout is BoundsGroup )
            {
                PaintBoundsGroup( graphics, this.activeGrip.Layout as BoundsGroup );
            }
            else if ( this.activeGrip.Layout is LineGroup )
            {
                PaintLineGroup( graphics, this.activeGrip.Layout as LineGroup );
            }
            else if ( this.activeGrip.Layout is ChartTreeMap )
            {
                PaintTreeMap( graphics, this.activeGrip.Layout as ChartTreeMap );
            }
            else if ( this.activeGrip.Layout is TreeNodeLayout )
            {
                // Tree node layouts: a whole-series selection (PointIndex −1) gets grips around
                // the drag bounds, and a single point gets grips around each node box with that
                // point index.
                if ( ( (SeriesInfo)this.activeGrip.Selection ).PointIndex == -1 )
                {
                    DrawBoxGrips( graphics, this.activeGrip.DragBounds );
                }
                else
                {
                    PaintTreeNodeLayout( graphics, this.activeGrip.Layout as TreeNodeLayout, ( (SeriesInfo)this.activeGrip.Selection ).PointIndex );
                }
            }
            else if ( this.activeGrip.Layout is SeriesLayoutData )
            {
                PaintSeriesLayout( graphics, this.activeGrip.Layout as SeriesLayoutData );
            }
            // Puts the series clip from Paint back before the grips are drawn, so painters that
            // reset or replaced the clip do not affect grip drawing.
            graphics.Clip = clip;
            // Grip point sizes are 5 (round) and 6 (flat) × ChartScale for most layouts.
            // SeriesLayoutData uses the smaller 3 and 4, and rectangle corners always use the
            // smaller pair.
            float roundSize = 5f * base.ChartScale;
            float smallRoundSize = 3f * base.ChartScale;
            float smallFlatSize = 4f * base.ChartScale;
            float flatSize = 6f * base.ChartScale;
            if ( ( this.gripPoints != null ) && ( this.gripPoints.Length != 0 ) )
            {
                for ( int i = 0; i < this.gripPoints.Length; i++ )
                {
                    PointF point = this.gripPoints[i];
                    if ( !IsActive )
                    {
                        float width = !( this.activeGrip.Layout is SeriesLayoutData ) ? roundSize : smallRoundSize;
                        // Grip origins are truncated to whole pixels after centring. A point at
                        // (10.8, 4.2) with width 5 gets origin (8, 1).
                        DrawRoundGrip( graphics, (int)( point.X - ( width / 2f ) ), (int)( point.Y - ( width / 2f ) ), width, width );
                    }
                    else
                    {
                        float size = !( this.activeGrip.Layout is SeriesLayoutData ) ? flatSize : smallFlatSize;
                        DrawFlatGrip( graphics, (int)( point.X - ( size / 2f ) ), (int)( point.Y - ( size / 2f ) ), size, size );
                    }
                }
            }
            // Each collected rectangle gets a 1-pixel border and a small grip on each of its four
            // corners.
            if ( ( this.gripRectangles != null ) && ( this.gripRectangles.Length != 0 ) )
            {
                using ( Pen pen = new Pen( BorderColor, 1f ) )
                {
                    for ( int i = 0; i < this.gripRectangles.Length; i++ )
                    {
                        RectangleF rect = this.gripRectangles[i];
                        // ResetClip removes all clipping, so these outlines and grips can extend
                        // past the series area and the caller's clip.
                        graphics.ResetClip();
                        // Edges are clamped with ClampCoordinate, then the origin is floored and
                        // the size rounded up. Left 2.3 and Right 9.1 give x 2 and width ceil(6.8)
                        // = 7.
                        Rectangle outline = new Rectangle( (int)Math.Floor( (double)ChartDrawingHelpers.ClampCoordinate( rect.Left ) ), (int)Math.Floor( (double)ChartDrawingHelpers.ClampCoordinate( rect.Top ) ), (int)Math.Ceiling( (double)( ChartDrawingHelpers.ClampCoordinate( rect.Right ) - ChartDrawingHelpers.ClampCoordinate( rect.Left ) ) ), (int)Math.Ceiling( (double)( ChartDrawingHelpers.ClampCoordinate( rect.Bottom ) - ChartDrawingHelpers.ClampCoordinate( rect.Top ) ) ) );
                        graphics.DrawRectangle( pen, outline );
                        if ( !IsActive )
                        {
                            DrawRoundGrip( graphics, (int)( rect.Left - ( smallRoundSize / 2f ) ), (int)( rect.Top - ( smallRoundSize / 2f ) ), smallRoundSize, smallRoundSize );
                            DrawRoundGrip( graphics, (int)( rect.Left - ( smallRoundSize / 2f ) ), (int)( rect.Bottom - ( smallRoundSize / 2f ) ), smallRoundSize, smallRoundSize );
                            DrawRoundGrip( graphics, (int)( rect.Right - ( smallRoundSize / 2f ) ), (int)( rect.Top - ( smallRoundSize / 2f ) ), smallRoundSize, smallRoundSize );
                            DrawRoundGrip( graphics, (int)( rect.Right - ( smallRoundSize / 2f ) ), (int)( rect.Bottom - ( smallRoundSize / 2f ) ), smallRoundSize, smallRoundSize );
                        }
                        else
                        {
                            DrawFlatGrip( graphics, (int)( rect.Left - ( smallFlatSize / 2f ) ), (int)( rect.Top - ( smallFlatSize / 2f ) ), smallFlatSize, smallFlatSize );
                            DrawFlatGrip( graphics, (int)( rect.Left - ( smallFlatSize / 2f ) ), (int)( rect.Bottom - ( smallFlatSize / 2f ) ), smallFlatSize, smallFlatSize );
                            DrawFlatGrip( graphics, (int)( rect.Right - ( smallFlatSize / 2f ) ), (int)( rect.Top - ( smallFlatSize / 2f ) ), smallFlatSize, smallFlatSize );
                            DrawFlatGrip( graphics, (int)( rect.Right - ( smallFlatSize / 2f ) ), (int)( rect.Bottom - ( smallFlatSize / 2f ) ), smallFlatSize, smallFlatSize );
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draws a stacked layout's markers and grips as point markers, then, for whole-series
        /// selections only, a connector line for each bar in layout.Count.
        /// </summary>
        private void PaintStacked( Graphics graphics, StackedLayoutData layout )
        {
            PaintPointMarkers( graphics, layout );
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            // Connector lines appear only when no single point is selected and the Count
            // collection exists.
            if ( seriesInfo.PointIndex == -1 && layout.Count != null )
            {
                foreach ( SelectableMarker bar in layout.Count )
                {
                    if ( bar != null )
                    {
                        using ( Pen pen = new Pen( ShadowColor, 1f ) )
                        {
                            // Each line runs from (LeftMargin, TopMargin) to (RightMargin,
                            // BottomMargin). It is skipped entirely unless both ends lie within
                            // the clip bounds plus 1.
                            DrawClippedLine( graphics, pen, bar.LeftMargin, bar.TopMargin, bar.RightMargin, bar.BottomMargin );
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Outlines visible markers and collects their corner points into gripPoints. When a point
        /// is selected, only the marker whose Order matches it is used.
        /// </summary>
        private void PaintPointMarkers( Graphics graphics, PointLayoutData layout )
        {
            ArrayList arrayList = new ArrayList();
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            bool vertical = ( seriesInfo.PlotArea as YPlotArea ).Vertical;
            if ( seriesInfo.PointIndex != -1 )
            {
                int pointIndex = seriesInfo.PointIndex;
                if ( pointIndex < layout.Markers.Length )
                {
                    MarkerElement found = null;
                    foreach ( MarkerElement marker in layout.Markers )
                    {
                        if ( marker != null && marker.Order == pointIndex )
                        {
                            found = marker;
                            break;
                        }
                    }
                    if ( ( found != null ) && found.IsVisible )
                    {
                        // layout.IsStacked is passed as addCenter, so stacked layouts get a fifth
                        // grip point on an edge midpoint of each marker.
                        RectangleF rect = AddCornerPoints( arrayList, found.Bounds.Left, found.Bounds.Right, found.Bounds.Top, found.Bounds.Bottom, vertical, layout.IsStacked );
                        using ( Pen pen = new Pen( ShadowColor, 1f ) )
                        {
                            DrawClippedRectangle( graphics, pen, rect );
                        }
                    }
                }
            }
            else
            {
                using ( Pen pen = new Pen( ShadowColor, 1f ) )
                {
                    for ( int i = 0; i < layout.Markers.Length; i++ )
                    {
                        MarkerElement marker = layout.Markers[i];
                        if ( ( marker != null ) && marker.IsVisible )
                        {
                            RectangleF rect = AddCornerPoints( arrayList, marker.Bounds.Left, marker.Bounds.Right, marker.Bounds.Top, marker.Bounds.Bottom, vertical, layout.IsStacked );
                            DrawClippedRectangle( graphics, pen, rect );
                        }
                    }
                }
            }
            // gripPoints is replaced even when the list is empty, so an empty array means no grips
            // for this paint.
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// Four-corner variant with no centre point, used by boxes and series layouts.
        /// </summary>
        private RectangleF AddCornerPoints( ArrayList points, float left, float right, float top, float bottom, bool vertical )
        {
            return AddCornerPoints( points, left, right, top, bottom, vertical, false );
        }
        /// <summary>
        /// Appends four clamped corner points to the list and returns the clamped rectangle. For a
        /// non-vertical plot, x and y are swapped so the layout's coordinates map onto screen axes.
        /// </summary>
        private RectangleF AddCornerPoints( ArrayList points, float left, float right, float top, float bottom, bool vertical, bool addCenter )
        {
            RectangleF rect = RectangleF.Empty;
            float x1 = ChartDrawingHelpers.ClampCoordinate( left );
            float y1 = ChartDrawingHelpers.ClampCoordinate( top );
            float x2 = ChartDrawingHelpers.ClampCoordinate( right );
            float y2 = ChartDrawingHelpers.ClampCoordinate( bottom );
            if ( vertical )
            {
                // Vertical order is top-left, bottom-left, top-right, bottom-right.
                // PaintSeriesSelection draws them in that order.
                points.Add( new PointF( x1, y1 ) );
                points.Add( new PointF( x1, y2 ) );
                points.Add( new PointF( x2, y1 ) );
                points.Add( new PointF( x2, y2 ) );
                if ( addCenter )
                {
                    // The extra point is the midpoint of the top edge: left 10 and right 30 at top
                    // 5 give (20, 5).
                    points.Add( new PointF( ( x1 + x2 ) / 2f, y1 ) );
                }
                // Min and Abs give a positive rectangle whatever order the edges come in, so
                // reversed bars still get a valid outline.
                rect = new
                    RectangleF(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
            }
            else
            {
                points.Add( new PointF( y1, x1 ) );
                points.Add( new PointF( y2, x1 ) );
                points.Add( new PointF( y1, x2 ) );
                points.Add( new PointF( y2, x2 ) );
                if ( addCenter )
                {
                    // Swapped case: the extra point is placed at screen x y2 and at the midpoint
                    // of x1 and x2 on the other axis.
                    points.Add( new PointF( y2, ( x1 + x2 ) / 2f ) );
                }
                rect = new
                    RectangleF(Math.Min(y1, y2), Math.Min(x1, x2), Math.Abs(y2 - y1), Math.Abs(x2 - x1));
            }
            return rect;
        }
        /// <summary>
        /// Draws only the part of the rectangle inside the clip bounds. A marker partly outside
        /// therefore gets its border drawn along the clip edge instead of its own edge.
        /// </summary>
        private static void DrawClippedRectangle( Graphics graphics, Pen pen, RectangleF rect )
        {
            rect = RectangleF.Intersect( rect, graphics.ClipBounds );
            if ( rect != RectangleF.Empty )
            {
                graphics.DrawRectangle( pen, rect.X, rect.Y, rect.Width, rect.Height );
            }
        }
        /// <summary>
        /// Draws the line only when both ends are inside the clip bounds widened by 1. A line with
        /// one end outside is skipped, not shortened.
        /// </summary>
        private static void DrawClippedLine(Graphics graphics, Pen pen, float x1, float y1, float x2, float y2)
        {
            RectangleF clipRect = new RectangleF(graphics.ClipBounds.X, graphics.ClipBounds.Y, graphics.ClipBounds.Width, graphics.ClipBounds.Height);
            clipRect.Inflate(1, 1);
            if (clipRect.Contains(x1, y1) && clipRect.Contains(x2, y2))
            graphics.DrawLine(pen, x1, y1, x2, y2);
        }
        /// <summary>
        /// Skips empty rectangles; otherwise draws the ellipse that fits inside rect.
        /// </summary>
        private static void DrawEllipseOutline( Graphics graphics, Pen pen, RectangleF rect )
        {
            if ( rect != RectangleF.Empty )
            {
                graphics.DrawEllipse( pen, rect );
            }
        }
        /// <summary>
        /// Box version of PaintPointMarkers: outlines visible boxes and collects their corner grip
        /// points. Boxes are indexed by position and never get a centre point.
        /// </summary>
        private void PaintBoxes(Graphics graphics, BoxLayoutData layout)
        {
            ArrayList arrayList = new ArrayList();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            bool vertical = (seriesInfo.PlotArea as YPlotArea).Vertical;
            if (seriesInfo.PointIndex != -1)
            {
                int pointIndex = seriesInfo.PointIndex;
                if (pointIndex < layout.Items.Length)
                {
                    // The selected box is read directly by PointIndex after the length check, with
                    // no search by order.
                    BoxElement box = layout.Items[pointIndex];
                    if (box != null && box.IsVisible)
                    {
                        RectangleF rect = AddCornerPoints(arrayList, box.Bounds.Left, box.Bounds.Right, box.Bounds.Top, box.Bounds.Bottom, vertical);
                        using (Pen pen = new Pen(ShadowColor, 1f))
                        {
                            DrawClippedRectangle(graphics, pen, rect);
                        }
                    }
                }
            }
            else
            {
                using (Pen pen = new Pen(ShadowColor, 1f))
                {
                    for (int i = 0; i < layout.Items.Length; i++)
                    {
                        BoxElement box = layout.Items[i];
                        if (box != null && box.IsVisible)
                        {
                            RectangleF rect = AddCornerPoints(arrayList, box.Bounds.Left, box.Bounds.Right, box.Bounds.Top, box.Bounds.Bottom, vertical);
                            DrawClippedRectangle(graphics, pen, rect);
                        }
                    }
                }
            }
            PointF[] array = (PointF[])arrayList.ToArray(typeof(PointF));
            this.gripPoints = array;
        }
        /// <summary>
        /// Collects the start pair for each group and an end pair wherever a run of groups ends.
        /// The pairs are two points on the value axis at the group's category position.
        /// </summary>
        private void PaintGroupedAreas( Graphics graphics, GroupedLayoutData layout )
        {
            ArrayList arrayList = new ArrayList();
            ArrayList outline = new ArrayList();
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            AreaSeries series = (AreaSeries)seriesInfo.Series;
            bool vertical = ( seriesInfo.PlotArea as YPlotArea ).Vertical;
            for ( int i = 0; i < layout.Groups.Length; i++ )
            {
                LayoutGroup group = layout.Groups[i];
                if ( group != null )
                {
                    TrianglePoints first = group.Order[0];
                    if ( first != null )
                    {
                        if ( vertical )
                        {
                            arrayList.Add( new PointF( first.Order, first.X3 ) );
                            arrayList.Add( new PointF( first.Order, first.Y1 ) );
                        }
                        else
                        {
                            arrayList.Add( new PointF( first.X3, first.Order ) );
                            arrayList.Add( new PointF( first.Y1, first.Order ) );
                        }
                    }
                    // A run ends at the last slot or just before a null group. A gap therefore
                    // splits the series into separate runs, each with its own end handles.
                    if ( ( i == layout.Groups.Length - 1 ) || ( ( i < ( layout.Groups.Length - 1 ) ) && ( layout.Groups[i + 1] == null ) ) )
                    {
                        TrianglePoints last = group.Order[group.Order.Length - 1];
                        if ( last != null )
                        {
                            if ( vertical )
                            {
                                arrayList.Add( new PointF( last.X2, last.Y3 ) );
                                arrayList.Add( new PointF( last.X2, last.Y2 ) );
                            }
                            else
                            {
                                arrayList.Add( new PointF( last.Y3, last.X2 ) );
                                arrayList.Add( new PointF( last.Y2, last.X2 ) );
                            }
                        }
                        // DrawAreaOutline draws only when outline holds at least two points; the
                        // list is then merged into the grips and cleared for the next run.
                        DrawAreaOutline( graphics, outline );
                        arrayList.AddRange( outline );
                        outline.Clear();
                    }
                }
            }
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// Treats the list as pairs, even indexes on one side and odd on the other. With six points
        /// p0 to p5 it draws p0–p1, p0–p2, p2–p4, p4–p5, p1–p3 and p3–p5, closing a band.
        /// </summary>
        private static void DrawAreaOutline( Graphics graphics, ArrayList points )
        {
            if ( points.Count > 1 )
            {
                using ( Pen pen = new Pen( ShadowColor, 1f ) )
                {
                    graphics.DrawLine( pen, (PointF)points[0], (PointF)points[1] );
                    PointF previous = (PointF)points[0];
                    for ( int i = 1; i < ( points.Count / 2 ); i++ )
                    {
                        graphics.DrawLine( pen, previous, (PointF)points[2 * i] );
                        previous = (PointF)points[2 * i];
                    }
                    graphics.DrawLine( pen, (PointF)points[points.Count - 2], (PointF)points[points.Count - 1] );
                    previous = (PointF)points[1];
                    for ( int j = 1; j < ( points.Count / 2 ); j++ )
                    {
                        graphics.DrawLine( pen, previous, (PointF)points[( 2 * j ) + 1] );
                        previous = (PointF)points[( 2 * j ) + 1];
                    }
                }
            }
        }
        /// <summary>
        /// Stacked-box version of the grouped-area grips: two points per box along Order, plus an
        /// end pair on the box that ends each run of non-null boxes.
        /// </summary>
        private void PaintStackedBoxes( Graphics graphics, StackedBoxLayoutData layout )
        {
            ArrayList arrayList = new ArrayList();
            ArrayList outline = new ArrayList();
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            bool vertical = ( seriesInfo.PlotArea as YPlotArea ).Vertical;
            for ( int i = 0; i < layout.Boxes.Length; i++ )
            {
                AxisLayout item = layout.Boxes[i];
                if ( item != null )
                {
                    if ( vertical )
                    {
                        arrayList.Add( new PointF( item.Order, item.SecondValue ) );
                        arrayList.Add( new PointF( item.Order, item.ThirdValue ) );
                    }
                    else
                    {
                        arrayList.Add( new PointF( item.SecondValue, item.Order ) );
                        arrayList.Add( new PointF( item.ThirdValue, item.Order ) );
                    }
                    // As with grouped areas, a null neighbour ends the run, so each separated run
                    // gets its own end pair at FourthValue.
                    if ( ( i == layout.Boxes.Length - 1 ) || ( ( i < ( layout.Boxes.Length - 1 ) ) && ( layout.Boxes[i + 1] == null ) ) )
                    {
                        if ( vertical )
                        {
                            arrayList.Add( new PointF( item.FourthValue, item.FifthValue ) );
                            arrayList.Add( new PointF( item.FourthValue, item.SixthValue ) );
                        }
                        else
                        {
                            arrayList.Add( new PointF( item.FifthValue, item.FourthValue ) );
                            arrayList.Add( new PointF( item.SixthValue, item.FourthValue ) );
                        }
                        DrawAreaOutline( graphics, outline );
                        arrayList.AddRange( outline );
                        outline.Clear();
                    }
                }
            }
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// Fills gripRectangles with the rectangles of elements that have area, either the selected
        /// point's element or all of them. Nothing is drawn here; PaintSeriesSelection outlines
        /// them later.
        /// </summary>
        private void CollectElementRectangles(Graphics graphics, IndexedElement[] elements, bool horizontal)
        {
            ArrayList arrayList = new ArrayList();
            SeriesInfo seriesInfo = activeGrip.Selection as SeriesInfo;
            if (seriesInfo.PointIndex != -1)
            {
                if (seriesInfo.PointIndex < elements.Length)
                {
                    int found = -1;
                    int i = 0;
                    int count = elements.Length;
                    while (i < count)
                    {
                        IndexedElement candidate = elements[i];
                        if (candidate != null && candidate.TextDirectionValue == seriesInfo.PointIndex)
                        {
                            found = i;
                            break;
                        }
                        i++;
                    }
                    // If no element matches the selected point, the method returns without setting
                    // gripRectangles. Paint cleared it to null, so no rectangles are drawn.
                    if (found == -1)
                    {
                        return;
                    }
                    IndexedElement element = elements[found];
                    if (element != null && element.LeftMargin != element.RightMargin && element.TopMargin != element.BottomMargin)
                    {
                        if (!horizontal)
                        {
                            arrayList.Add(new RectangleF(Math.Min(element.LeftMargin, element.RightMargin), Math.Min(element.TopMargin, element.BottomMargin), Math.Abs(element.RightMargin - element.LeftMargin), Math.Abs(element.BottomMargin - element.TopMargin)));
                        }
                        else
                        {
                            arrayList.Add(new RectangleF(Math.Min(element.TopMargin, element.BottomMargin), Math.Min(element.LeftMargin, element.RightMargin), Math.Abs(element.BottomMargin - element.TopMargin), Math.Abs(element.RightMargin - element.LeftMargin)));
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < elements.Length; j++)
                {
                    IndexedElement element = elements[j];
                    if (element != null && element.LeftMargin != element.RightMargin && element.TopMargin != element.BottomMargin)
                    {
                        if (!horizontal)
                        {
                            arrayList.Add(new RectangleF(Math.Min(element.LeftMargin, element.RightMargin), Math.Min(element.TopMargin, element.BottomMargin), Math.Abs(element.RightMargin - element.LeftMargin), Math.Abs(element.BottomMargin - element.TopMargin)));
                        }
                        else
                        {
                            arrayList.Add(new RectangleF(Math.Min(element.TopMargin, element.BottomMargin), Math.Min(element.LeftMargin, element.RightMargin), Math.Abs(element.BottomMargin - element.TopMargin), Math.Abs(element.RightMargin - element.LeftMargin)));
                        }
                    }
                }
            }
            RectangleF[] value = (RectangleF[])arrayList.ToArray(typeof(RectangleF));
            gripRectangles = value;
        }
        /// <summary>
        /// Label layouts swap axes for a non-vertical plot area, matching HitTestLabels.
        /// </summary>
        private void PaintLabels( Graphics graphics, LabelLayoutData layout )
        {
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            bool vertical = ( seriesInfo.PlotArea as YPlotArea ).Vertical;
            CollectElementRectangles( graphics, layout.Labels, !vertical );
        }
        /// <summary>
        /// Extended label layouts use the same swap rule as the plain labels.
        /// </summary>
        private void PaintExtendedLabels( Graphics graphics, ExtendedLayoutData layout )
        {
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            bool vertical = ( seriesInfo.PlotArea as YPlotArea ).Vertical;
            CollectElementRectangles( graphics, layout.Labels, !vertical );
        }
        /// <summary>
        /// Collects three grip points per point without drawing any outlines. A corner is added
        /// only when its bar is visible and the corner falls inside that bar's Bounds.
        /// </summary>
        private void PaintHighLow( Graphics graphics, HighLowLayoutData layout )
        {
            ArrayList arrayList = new ArrayList();
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            bool vertical = ( seriesInfo.PlotArea as YPlotArea ).Vertical;
            // The three-slot array is replaced before it is read on every path, so its initial
            // zero points are never used.
            PointF[] corners = new PointF[3];
            if ( seriesInfo.PointIndex != -1 )
            {
                int i = seriesInfo.PointIndex;
                if ( i < layout.UpperBars.Length && i < layout.LowerBars.Length )
                {
                    SelectableMarker upper = layout.UpperBars[i];
                    SelectableMarker lower = layout.LowerBars[i];
                    if ( upper != null && lower != null )
                    {
                        if ( vertical )
                        {
                            corners = new PointF[]{
								new PointF(upper.LeftMargin, upper.TopMargin), 
								new PointF(upper.RightMargin, upper.BottomMargin), 
								new PointF(lower.RightMargin, lower.BottomMargin)
							};
                        }
                        else
                        {
                            corners = new PointF[]{
								new PointF(upper.TopMargin, upper.LeftMargin), 
								new PointF(upper.BottomMargin, upper.RightMargin), 
								new PointF(lower.BottomMargin, lower.RightMargin)
							};
                        }
                        if ( upper.IsVisible )
                        {
                            // RectangleF.Contains includes the left and top edges but excludes the
                            // right and bottom ones. A corner lying exactly on a bar's right or
                            // bottom edge fails the test and gets no grip.
                            if ( upper.Bounds.Contains( corners[0] ) )
                            {
                                arrayList.Add( corners[0] );
                            }
                        }
                        if ( upper.IsVisible )
                        {
                            if ( upper.Bounds.Contains( corners[1] ) )
                            {
                                arrayList.Add( corners[1] );
                            }
                        }
                        if ( lower.IsVisible )
                        {
                            if ( lower.Bounds.Contains( corners[2] ) )
                            {
                                arrayList.Add( corners[2] );
                            }
                        }
                    }
                }
            }
            else
            {
                for ( int j = 0; j < layout.UpperBars.Length; j++ )
                {
                    SelectableMarker upper = layout.UpperBars[j];
                    SelectableMarker lower = layout.LowerBars[j];
                    if ( upper != null && lower != null )
                    {
                        if ( vertical )
                        {
                            corners = new PointF[]{
								new PointF(upper.LeftMargin, upper.TopMargin), 
								new PointF(upper.RightMargin, upper.BottomMargin), 
								new PointF(lower.RightMargin, lower.BottomMargin)
							};
                        }
                        else
                        {
                            corners = new PointF[]{
								new PointF(upper.TopMargin, upper.LeftMargin), 
								new PointF(upper.BottomMargin, upper.RightMargin), 
								new PointF(lower.BottomMargin, lower.RightMargin)
							};
                        }
                        if ( upper.IsVisible )
                        {
                            if ( upper.Bounds.Contains( corners[0] ) )
                            {
                                arrayList.Add( corners[0] );
                            }
                        }
                        if ( upper.IsVisible )
                        {
                            if ( upper.Bounds.Contains( corners[1] ) )
                            {
                                arrayList.Add( corners[1] );
                            }
                        }
                        if ( lower.IsVisible )
                        {
                            if ( lower.Bounds.Contains( corners[2] ) )
                            {
                                arrayList.Add( corners[2] );
                            }
                        }
                    }
                }
            }
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// Collects four grip points per point from three bars, with the same visible-and-inside
        /// rule as the high-low layout; no outlines are drawn.
        /// </summary>
        private void PaintThreeBars( Graphics graphics, ThreeBarLayoutData layout )
        {
            ArrayList arrayList = new ArrayList();
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            bool vertical = ( seriesInfo.PlotArea as YPlotArea ).Vertical;
            PointF[] corners = new PointF[4];
            if ( seriesInfo.PointIndex != -1 )
            {
                int i = seriesInfo.PointIndex;
                if ( i < layout.FirstBars.Length && i < layout.SecondBars.Length && i < layout.ThirdBars.Length )
                {
                    SelectableMarker first = layout.FirstBars[i];
                    SelectableMarker second = layout.SecondBars[i];
                    SelectableMarker third = layout.ThirdBars[i];
                    if ( first != null && second != null && third != null )
                    {
                        if ( vertical )
                        {
                            corners = new PointF[]{
								new PointF(first.LeftMargin, first.TopMargin), 
								new PointF(second.LeftMargin, second.TopMargin), 
								new PointF(second.RightMargin, second.BottomMargin), 
								new PointF(third.RightMargin, third.BottomMargin)
							};
                        }
                        else
                        {
                            corners = new PointF[]{
								new PointF(first.TopMargin, first.LeftMargin), 
								new PointF(second.TopMargin, second.LeftMargin), 
								new PointF(second.BottomMargin, second.RightMargin), 
								new PointF(third.BottomMargin, third.RightMargin)
							};
                        }
                        if ( first.IsVisible )
                        {
                            if ( first.Bounds.Contains( corners[0] ) )
                            {
                                arrayList.Add( corners[0] );
                            }
                        }
                        // The second bar contributes two points, its top-left and bottom-right,
                        // and each needs the bar to be visible.
                        if ( second.IsVisible )
                        {
                            if ( second.Bounds.Contains( corners[1] ) )
                            {
                                arrayList.Add( corners[1] );
                            }
                        }
                        if ( second.IsVisible )
                        {
                            if ( second.Bounds.Contains( corners[2] ) )
                            {
                                arrayList.Add( corners[2] );
                            }
                        }
                        if ( third.IsVisible )
                        {
                            if ( third.Bounds.Contains( corners[3] ) )
                            {
                                arrayList.Add( corners[3] );
                            }
                        }
                    }
                }
            }
            else
            {
                for ( int j = 0; j < layout.FirstBars.Length; j++ )
                {
                    SelectableMarker first = layout.FirstBars[j];
                    SelectableMarker second = layout.SecondBars[j];
                    SelectableMarker third = layout.ThirdBars[j];
                    if ( first != null && second != null && third != null )
                    {
                        if ( vertical )
                        {
                            corners = new PointF[]{
								new PointF(first.LeftMargin, first.TopMargin), 
								new PointF(second.LeftMargin, second.TopMargin), 
								new PointF(second.RightMargin, second.BottomMargin), 
								new PointF(third.RightMargin, third.BottomMargin)
							};
                        }
                        else
                        {
                            corners = new PointF[]{
								new PointF(first.TopMargin, first.LeftMargin), 
								new PointF(second.TopMargin, second.LeftMargin), 
								new PointF(second.BottomMargin, second.RightMargin), 
								new PointF(third.BottomMargin, third.RightMargin)
							};
                        }
                        if ( first.IsVisible )
                        {
                            if ( first.Bounds.Contains( corners[0] ) )
                            {
                                arrayList.Add( corners[0] );
                            }
                        }
                        if ( second.IsVisible )
                        {
                            if ( second.Bounds.Contains( corners[1] ) )
                            {
                                arrayList.Add( corners[1] );
                            }
                        }
                        if ( second.IsVisible )
                        {
                            if ( second.Bounds.Contains( corners[2] ) )
                            {
                                arrayList.Add( corners[2] );
                            }
                        }
                        if ( third.IsVisible )
                        {
                            if ( third.Bounds.Contains( corners[3] ) )
                            {
                                arrayList.Add( corners[3] );
                            }
                        }
                    }
                }
            }
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// Collects up to six grip points per point from a candlestick's body and bar, adding only
        /// corners that lie inside the visible element they belong to.
        /// </summary>
        private void PaintCandlesticks( Graphics graphics, CandlestickLayoutData layout )
        {
            ArrayList arrayList = new ArrayList();
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            bool vertical = ( seriesInfo.PlotArea as YPlotArea ).Vertical;
            PointF[] corners = new PointF[6];
            if ( seriesInfo.PointIndex != -1 )
            {
                int i = seriesInfo.PointIndex;
                if ( i < layout.Bars.Length && i < layout.Bodies.Length )
                {
                    SelectableMarker bar = layout.Bars[i];
                    SelectableLabel body = layout.Bodies[i];
                    if ( bar != null && body != null )
                    {
                        if ( vertical )
                        {
                            corners = new PointF[]{
								new PointF( body.LeftMargin, body.TopMargin ), 
								new PointF( body.RightMargin, body.TopMargin ), 
								new PointF( bar.LeftMargin, bar.TopMargin ), 
								new PointF( bar.RightMargin, bar.BottomMargin ), 
								new PointF( body.RightMargin, body.BottomMargin ), 
								new PointF( body.LeftMargin, body.BottomMargin )
							};
                        }
                        else
                        {
                            corners = new PointF[]{
								new PointF( body.TopMargin, body.LeftMargin ), 
								new PointF( body.TopMargin, body.RightMargin ), 
								new PointF( bar.TopMargin, bar.LeftMargin ), 
								new PointF( bar.BottomMargin, bar.RightMargin ), 
								new PointF( body.BottomMargin, body.RightMargin ), 
								new PointF( body.BottomMargin, body.LeftMargin )
							};
                        }
                        // Body corners are indexes 0, 1, 4 and 5, and bar corners are 2 and 3.
                        // Points are added grouped by element rather than in index order.
                        if ( body.IsVisible )
                        {
                            if ( body.Bounds.Contains( corners[0] ) )
                            {
                                arrayList.Add( corners[0] );
                            }
                            if ( body.Bounds.Contains( corners[1] ) )
                            {
                                arrayList.Add( corners[1] );
                            }
                            if ( body.Bounds.Contains( corners[4] ) )
                            {
                                arrayList.Add( corners[4] );
                            }
                            if ( body.Bounds.Contains( corners[5] ) )
                            {
                                arrayList.Add( corners[5] );
                            }
                        }
                        if ( bar.IsVisible )
                        {
                            if ( bar.Bounds.Contains( corners[2] ) )
                            {
                                arrayList.Add( corners[2] );
                            }
                            if ( bar.Bounds.Contains( corners[3] ) )
                            {
                                arrayList.Add( corners[3] );
                            }
                        }
                    }
                }
            }
            else
            {
                // Bodies is read with the Bars loop index, pairing the two arrays by position.
                for ( int j = 0; j < layout.Bars.Length; j++ )
                {
                    SelectableMarker bar = layout.Bars[j];
                    SelectableLabel body = layout.Bodies[j];
                    if ( bar != null && body != null )
                    {
                        if ( vertical )
                        {
                            corners = new PointF[]{
								new PointF(body.LeftMargin, body.TopMargin), 
								new PointF(body.RightMargin, body.TopMargin), 
								new PointF(bar.LeftMargin, bar.TopMargin), 
								new PointF(bar.RightMargin, bar.BottomMargin), 
								new PointF(body.RightMargin, body.BottomMargin), 
								new PointF(body.LeftMargin, body.BottomMargin)
							};
                        }
                        else
                        {
                            corners = new PointF[]{
								new PointF(body.TopMargin, body.LeftMargin), 
								new PointF(body.TopMargin, body.RightMargin), 
								new PointF(bar.TopMargin, bar.LeftMargin), 
								new PointF(bar.BottomMargin, bar.RightMargin), 
								new PointF(body.BottomMargin, body.RightMargin), 
								new PointF(body.BottomMargin, body.LeftMargin)
							};
                        }
                        if ( body.IsVisible )
                        {
                            if ( body.Bounds.Contains( corners[0] ) )
                            {
                                arrayList.Add( corners[0] );
                            }
                            if ( body.Bounds.Contains( corners[1] ) )
                            {
                                arrayList.Add( corners[1] );
                            }
                            if ( body.Bounds.Contains( corners[4] ) )
                            {
                                arrayList.Add( corners[4] );
                            }
                            if ( body.Bounds.Contains( corners[5] ) )
                            {
                                arrayList.Add( corners[5] );
                            }
                        }
                        if ( bar.IsVisible )
                        {
                            if ( bar.Bounds.Contains( corners[2] ) )
                            {
                                arrayList.Add( corners[2] );
                            }
                            if ( bar.Bounds.Contains( corners[3] ) )
                            {
                                arrayList.Add( corners[3] );
                            }
                        }
                    }
                }
            }
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// XY point error bars collect element rectangles without an axis swap.
        /// </summary>
        private void PaintXYPoints( Graphics graphics, XYPointErrorBars layout )
        {
            CollectElementRectangles( graphics, layout.Points, false );
        }
        /// <summary>
        /// XY line error bars collect element rectangles without an axis swap.
        /// </summary>
        private void PaintXYLines( Graphics graphics, XYLineErrorBars layout )
        {
            CollectElementRectangles( graphics, layout.Points, false );
        }
        /// <summary>
        /// Collects clamped bounding-box corners of bubbles as grip points and outlines each bubble
        /// as an ellipse. No axis swap is applied.
        /// </summary>
        private void PaintBubbles( Graphics graphics, XYBubbleErrorBars layout )
        {
            ArrayList arrayList = new ArrayList();
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            if ( seriesInfo.PointIndex != -1 )
            {
                if ( layout.Bubbles.Length > seriesInfo.PointIndex )
                {
                    BubblePoint bubble = layout.Bubbles[seriesInfo.PointIndex];
                    if ( bubble != null )
                    {
                        float left = ChartDrawingHelpers.ClampCoordinate( bubble.Left );
                        float right = ChartDrawingHelpers.ClampCoordinate( bubble.Right );
                        float top = ChartDrawingHelpers.ClampCoordinate( bubble.Top );
                        float bottom = ChartDrawingHelpers.ClampCoordinate( bubble.Bottom );
                        arrayList.Add( new PointF( left, top ) );
                        arrayList.Add( new PointF( left, bottom ) );
                        arrayList.Add( new PointF( right, top ) );
                        arrayList.Add( new PointF( right, bottom ) );
                        // Min and Abs keep the ellipse box positive whatever the order of the
                        // clamped edges.
                        RectangleF rect = new RectangleF( Math.Min( left, right ), Math.Min( top, bottom ), Math.Abs( left - right ), Math.Abs( top - bottom ) );
                        using ( Pen pen = new Pen( ShadowColor, 1f ) )
                        {
                            DrawEllipseOutline( graphics, pen, rect );
                        }
                    }
                }
            }
            else
            {
                using ( Pen pen = new Pen( ShadowColor, 1f ) )
                {
                    for ( int i = 0; i < layout.Bubbles.Length; i++ )
                    {
                        BubblePoint bubble = layout.Bubbles[i];
                        if ( bubble != null )
                        {
                            float left = ChartDrawingHelpers.ClampCoordinate( bubble.Left );
                            float right = ChartDrawingHelpers.ClampCoordinate( bubble.Right );
                            float top = ChartDrawingHelpers.ClampCoordinate( bubble.Top );
                            float bottom = ChartDrawingHelpers.ClampCoordinate( bubble.Bottom );
                            arrayList.Add( new PointF( left, top ) );
                            arrayList.Add( new PointF( left, bottom ) );
                            arrayList.Add( new PointF( right, top ) );
                            arrayList.Add( new PointF( right, bottom ) );
                            RectangleF rect = new RectangleF( Math.Min( left, right ), Math.Min( top, bottom ), Math.Abs( left - right ), Math.Abs( top - bottom ) );
                            DrawEllipseOutline( graphics, pen, rect );
                        }
                    }
                }
            }
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// Point groups collect element rectangles as grip rectangles.
        /// </summary>
        private void PaintPointGroup( Graphics graphics, PointGroup2 layout )
        {
            CollectElementRectangles( graphics, layout.Points, false );
        }
        /// <summary>
        /// Bar groups collect element rectangles as grip rectangles.
        /// </summary>
        private void PaintBarGroup( Graphics graphics, BarGroup layout )
        {
            CollectElementRectangles( graphics, layout.Points, false );
        }
        /// <summary>
        /// Series layouts combine marker outlines, element rectangles, connector segments and
        /// per-point index rectangles. Both gripPoints and gripRectangles are set, and
        /// PaintSeriesSelection draws their grips at the smaller size.
        /// </summary>
        private void PaintSeriesLayout( Graphics graphics, SeriesLayoutData layout )
        {
            ArrayList arrayList = new ArrayList();
            ArrayList rectangles = new ArrayList();
            RectangleF clipBounds = RectangleF.Empty;
            // The clip becomes the layout bounds grown by 1 vertically only, and SetClip replaces
            // Paint's clip. The same bounds later decide which segment end points become grips.
            clipBounds = layout.Bounds;
            clipBounds.Inflate( 0f, 1f );
            graphics.SetClip( clipBounds );
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            bool vertical = ( seriesInfo.PlotArea as YPlotArea ).Vertical;
            if ( seriesInfo.PointIndex != -1 )
            {
                MarkerElement marker;
                // The selected point's index list is walked twice with the same body, so each
                // qualifying rectangle is added to the list twice.
                foreach ( IndexedElement element in layout.IndexLists[seriesInfo.PointIndex] )
                {
                    if ( element != null && element.LeftMargin != element.RightMargin && element.TopMargin != element.BottomMargin )
                    {
                        if ( vertical )
                        {
                            rectangles.Add( new RectangleF( Math.Min( element.LeftMargin, element.RightMargin ), Math.Min( element.TopMargin, element.BottomMargin ), Math.Abs( element.RightMargin - element.LeftMargin ), Math.Abs( element.BottomMargin - element.TopMargin ) ) );
                        }
                        else
                        {
                            rectangles.Add( new RectangleF( Math.Min( element.TopMargin, element.BottomMargin ), Math.Min( element.LeftMargin, element.RightMargin ), Math.Abs( element.BottomMargin - element.TopMargin ), Math.Abs( element.RightMargin - element.LeftMargin ) ) );
                        }
                    }
                }
                foreach ( IndexedElement element in layout.IndexLists[seriesInfo.PointIndex] )
                {
                    if ( element != null && element.LeftMargin != element.RightMargin && element.TopMargin != element.BottomMargin )
                    {
                        if ( vertical )
                        {
                            rectangles.Add( new RectangleF( Math.Min( element.LeftMargin, element.RightMargin ), Math.Min( element.TopMargin, element.BottomMargin ), Math.Abs( element.RightMargin - element.LeftMargin ), Math.Abs( element.BottomMargin - element.TopMargin ) ) );
                        }
                        else
                        {
                            rectangles.Add( new RectangleF( Math.Min( element.TopMargin, element.BottomMargin ), Math.Min( element.LeftMargin, element.RightMargin ), Math.Abs( element.BottomMargin - element.TopMargin ), Math.Abs( element.RightMargin - element.LeftMargin ) ) );
                        }
                    }
                }
                // The point's Indexes entry adds one more rectangle with no zero-size check. It is
                // read only when the array is not empty.
                if ( ( layout.Indexes.Length != 0 ) && ( layout.Indexes[seriesInfo.PointIndex] != null ) )
                {
                    IndexedElement element = layout.Indexes[seriesInfo.PointIndex];
                    if ( vertical )
                    {
                        rectangles.Add( new RectangleF( Math.Min( element.LeftMargin, element.RightMargin ), Math.Min( element.TopMargin, element.BottomMargin ), Math.Abs( element.RightMargin - element.LeftMargin ), Math.Abs( element.BottomMargin - element.TopMargin ) ) );
                    }
                    else
                    {
                        rectangles.Add( new RectangleF( Math.Min( element.TopMargin, element.BottomMargin ), Math.Min( element.LeftMargin, element.RightMargin ), Math.Abs( element.BottomMargin - element.TopMargin ), Math.Abs( element.RightMargin - element.LeftMargin ) ) );
                    }
                }
                // Segments use X and Y as one end and Width and Height as the other. Each is drawn
                // as a line, and an end becomes a grip only if it lies within the clip bounds.
                if ( layout.PointLists[seriesInfo.PointIndex] != null )
                {
                    foreach ( LayoutRectangle segment in layout.PointLists[seriesInfo.PointIndex] )
                    {
                        PointF[] pts = new PointF[2];
                        if ( vertical )
                        {
                            pts = new PointF[]{
								new PointF(segment.X, segment.Y), 
								new PointF(segment.Width, segment.Height)
							};
                        }
                        else
                        {
                            pts = new PointF[]{
								new PointF(segment.Y, segment.X), 
								new PointF(segment.Height, segment.Width)
							};
                        }
                        using ( Pen pen = new Pen( ShadowColor, 1f ) )
                        {
                            // The line is drawn from the segment values as stored, while the grip
                            // points in pts are swapped for a horizontal plot.
                            DrawClippedLine( graphics, pen, segment.X, segment.Y, segment.Width, segment.Height );
                        }
                        if ( !clipBounds.IsEmpty && clipBounds.Contains( pts[0] ) )
                        {
                            arrayList.Add( pts[0] );
                        }
                        if ( !clipBounds.IsEmpty && clipBounds.Contains( pts[1] ) )
                        {
                            arrayList.Add( pts[1] );
                        }
                    }
                }
                // The point's marker adds its corner grips and outline last.
                marker = layout.Markers[seriesInfo.PointIndex];
                if ( marker != null && marker.IsVisible )
                {
                    RectangleF rect = AddCornerPoints( arrayList, marker.Bounds.Left, marker.Bounds.Right, marker.Bounds.Top, marker.Bounds.Bottom, vertical );
                    using ( Pen pen2 = new Pen( ShadowColor, 1f ) )
                    {
                        DrawClippedRectangle( graphics, pen2, rect );
                    }
                }
            }
            else
            {
                // Whole-series case: every visible marker is outlined and contributes its four
                // corners.
                foreach ( MarkerElement marker in layout.Markers )
                {
                    if ( marker != null && marker.IsVisible )
                    {
                        RectangleF rect = AddCornerPoints( arrayList, marker.Bounds.Left, marker.Bounds.Right, marker.Bounds.Top, marker.Bounds.Bottom, vertical );
                        using ( Pen pen3 = new Pen( ShadowColor, 1f ) )
                        {
                            DrawClippedRectangle( graphics, pen3, rect );
                        }
                    }
                }
                // Walks MarkerCount slots, using the same index into IndexLists, PointLists and
                // Indexes.
                for ( int index = 0; index < layout.MarkerCount; index++ )
                {
                    if ( layout.IndexLists[index] != null )
                    {
                        foreach ( IndexedElement element in layout.IndexLists[index] )
                        {
                            if ( element != null && element.LeftMargin != element.RightMargin && element.TopMargin != element.BottomMargin )
                            {
                                if ( vertical )
                                {
                                    rectangles.Add( new RectangleF( Math.Min( element.LeftMargin, element.RightMargin ), Math.Min( element.TopMargin, element.BottomMargin ), Math.Abs( element.RightMargin - element.LeftMargin ), Math.Abs( element.BottomMargin - element.TopMargin ) ) );
                                }
                                else
                                {
                                    rectangles.Add( new RectangleF( Math.Min( element.TopMargin, element.BottomMargin ), Math.Min( element.LeftMargin, element.RightMargin ), Math.Abs( element.BottomMargin - element.TopMargin ), Math.Abs( element.RightMargin - element.LeftMargin ) ) );
                                }
                            }
                        }
                    }
                    if ( layout.IndexLists[index] != null )
                    {
                        foreach ( IndexedElement element in layout.IndexLists[index] )
                        {
                            if ( element != null && element.LeftMargin != element.RightMargin && element.TopMargin != element.BottomMargin )
                            {
                                if ( vertical )
                                {
                                    rectangles.Add( new RectangleF( Math.Min( element.LeftMargin, element.RightMargin ), Math.Min( element.TopMargin, element.BottomMargin ), Math.Abs( element.RightMargin - element.LeftMargin ), Math.Abs( element.BottomMargin - element.TopMargin ) ) );
                                }
                                else
                                {
                                    rectangles.Add( new RectangleF( Math.Min( element.TopMargin, element.BottomMargin ), Math.Min( element.LeftMargin, element.RightMargin ), Math.Abs( element.BottomMargin - element.TopMargin ), Math.Abs( element.RightMargin - element.LeftMargin ) ) );
                                }
                            }
                        }
                    }
                    if ( layout.PointLists[index] != null )
                    {
                        foreach ( LayoutRectangle segment in layout.PointLists[index] )
                        {
                            PointF[] pts = new PointF[2];
                            if ( vertical )
                            {
                                pts = new PointF[]{
									new PointF(segment.X, segment.Y), 
									new PointF(segment.Width, segment.Height)
								};
                            }
                            else
                            {
                                pts = new PointF[]{
									new PointF(segment.Y, segment.X), 
									new PointF(segment.Height, segment.Width)
								};
                            }
                            // Segment ends are added as grips before the line is drawn; the order
                            // differs from the single-point branch but gives the same result.
                            if ( !clipBounds.IsEmpty && clipBounds.Contains( pts[0] ) )
                            {
                                arrayList.Add( pts[0] );
                            }
                            if ( !clipBounds.IsEmpty && clipBounds.Contains( pts[1] ) )
                            {
                                arrayList.Add( pts[1] );
                            }
                            using ( Pen pen4 = new Pen( ShadowColor, 1f ) )
                            {
                                DrawClippedLine( graphics, pen4, segment.X, segment.Y, segment.Width, segment.Height );
                            }
                        }
                    }
                    if ( ( layout.Indexes.Length != 0 ) && ( layout.Indexes[index] != null ) )
                    {
                        IndexedElement element = layout.Indexes[index];
                        if ( vertical )
                        {
                            rectangles.Add( new RectangleF( Math.Min( element.LeftMargin, element.RightMargin ), Math.Min( element.TopMargin, element.BottomMargin ), Math.Abs( element.RightMargin - element.LeftMargin ), Math.Abs( element.BottomMargin - element.TopMargin ) ) );
                        }
                        else
                        {
                            rectangles.Add( new RectangleF( Math.Min( element.TopMargin, element.BottomMargin ), Math.Min( element.LeftMargin, element.RightMargin ), Math.Abs( element.BottomMargin - element.TopMargin ), Math.Abs( element.RightMargin - element.LeftMargin ) ) );
                        }
                    }
                }
            }
            // Both arrays are replaced together, so grips from a previous layout do not remain.
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
            RectangleF[] rects = (RectangleF[])(rectangles.ToArray(typeof(RectangleF)));
            this.gripRectangles = rects;
        }
        /// <summary>
        /// Clears the clip and lets AngleMarkRenderer draw each line's mark and append its grip
        /// points, either for the selected line or for every line.
        /// </summary>
        private void PaintLineGroup( Graphics graphics, LineGroup layout )
        {
            ArrayList arrayList = new ArrayList();
            graphics.ResetClip();
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            if ( seriesInfo.PointIndex != -1 )
            {
                // A selected index past the end of Lines draws nothing and leaves gripPoints as an
                // empty array.
                if ( seriesInfo.PointIndex < layout.Lines.Length )
                {
                    LayoutMetrics metrics = layout.Lines[seriesInfo.PointIndex];
                    AngleMarkRenderer.DrawAngleMark( graphics, ShadowColor, metrics, arrayList );
                }
            }
            else
            {
                for ( int i = 0; i < layout.Lines.Length; i++ )
                {
                    LayoutMetrics metrics = layout.Lines[i];
                    AngleMarkRenderer.DrawAngleMark( graphics, ShadowColor, metrics, arrayList );
                }
            }
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// Reads the selection as IndexedSeriesInfo. A set ExtraIndex picks the entry ahead of
        /// PointIndex; no selection, or PointIndex −1, paints from the root and so covers the whole
        /// tree.
        /// </summary>
        private void PaintTreeMap( Graphics graphics, ChartTreeMap treeMap )
        {
            IndexedSeriesInfo seriesInfo = this.activeGrip.Selection as IndexedSeriesInfo;
            ArrayList arrayList = new ArrayList();
            graphics.ResetClip();
            if ( seriesInfo != null && seriesInfo.PointIndex != -1 )
            {
                if ( seriesInfo.ExtraIndex != -1 )
                {
                    PaintTreeEntry( graphics, treeMap.GetEntry( seriesInfo.ExtraIndex ), arrayList );
                }
                else
                {
                    PaintTreeEntry( graphics, treeMap.GetEntry( seriesInfo.PointIndex ), arrayList );
                }
            }
            else
            {
                PaintTreeEntry( graphics, treeMap.Root, arrayList );
            }
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// Draws an arc mark for the entry and then for all its descendants, depth first, gathering
        /// grip points into the shared list.
        /// </summary>
        private void PaintTreeEntry( Graphics graphics, TreeEntry entry, ArrayList points )
        {
            LayoutMetrics metrics = entry.Item;
            AngleMarkRenderer.DrawArcMark( graphics, ShadowColor, metrics, points );
            for ( int i = 0; i < entry.Children.Count; i++ )
            {
                PaintTreeEntry( graphics, entry.Children[i], points );
            }
        }
        /// <summary>
        /// Visits each top-level node and lets PaintTreeNodeBox recurse into children, drawing
        /// grips on every box whose PointIndex matches.
        /// </summary>
        private void PaintTreeNodeLayout( Graphics graphics, TreeNodeLayout layout, int pointIndex )
        {
            if ( layout.Nodes != null )
            {
                for ( int i = 0; i < layout.Nodes.Count; i++ )
                {
                    PaintTreeNodeBox( graphics, layout.Nodes[i], pointIndex );
                }
            }
        }
        /// <summary>
        /// A matching box gets grips on its ContentBounds. Children are always visited, so nested
        /// matches are drawn too.
        /// </summary>
        private void PaintTreeNodeBox( Graphics graphics, TreeNodeBox box, int pointIndex )
        {
            if ( box.PointIndex == pointIndex )
            {
                DrawBoxGrips( graphics, box.ContentBounds );
            }
            if ( box.Children != null )
            {
                for ( int i = 0; i < box.Children.Count; i++ )
                {
                    PaintTreeNodeBox( graphics, box.Children[i], pointIndex );
                }
            }
        }
        /// <summary>
        /// Visits every top-level node and hands the label option on to the recursive box painter.
        /// </summary>
        private void PaintTreeLabels( Graphics graphics, TreeNodeLayout layout, LabelOption option, int pointIndex )
        {
            if ( layout.Nodes != null )
            {
                for ( int i = 0; i < layout.Nodes.Count; i++ )
                {
                    PaintTreeLabelBox( graphics, layout.Nodes[i], option, pointIndex );
                }
            }
        }
        private void PaintTreeLabelBox( Graphics graphics, TreeNodeBox box, LabelOption option, int pointIndex )
        {
            // A box gets grips when it is the selected point, or, with nothing selected, when its
            // bounds are non-empty and it either has no children or the label option is not None.
            if ( ( pointIndex == -1 && ( ( !box.Bounds.IsEmpty && ( ( box.Children == null ) || ( ( box.Children != null ) && ( option != LabelOption.None ) ) ) ) ) ) || ( pointIndex == box.PointIndex ) )
            {
                DrawBoxGrips( graphics, box.Bounds );
            }
            if ( box.Children != null )
            {
                for ( int i = 0; i < box.Children.Count; i++ )
                {
                    PaintTreeLabelBox( graphics, box.Children[i], option, pointIndex );
                }
            }
        }
        /// <summary>
        /// Draws a shadow outline inset by half the default line width, plus four corner grips
        /// centred on the original, non-inset corners.
        /// </summary>
        private void DrawBoxGrips(Graphics graphics, RectangleF bounds)
        {
            // DpiX is a float, so dividing by 96 gives a fractional scale; 120 DPI gives 1.25.
            float scale = graphics.DpiX / 96;
            RectangleF outline = new RectangleF(bounds.Location, bounds.Size);
            float roundSize = 5f * scale;
            float flatSize = 6f * scale;
            // Insetting by half the line width keeps the thick outline's stroke inside the bounds.
            // The outline is skipped when IsValidRect rejects the shrunken rectangle.
            outline.Inflate(-ChartDrawingHelpers.DefaultLineWidth / 2f, -ChartDrawingHelpers.DefaultLineWidth / 2f);
            if (ChartDrawingHelpers.IsValidRect(outline))
            {
                using (Pen pen = new Pen(ShadowColor, ChartDrawingHelpers.DefaultLineWidth))
                {
                    graphics.DrawRectangle(pen, outline.Left, outline.Top, outline.Width, outline.Height);
                }
            }
            if (!IsActive)
            {
                DrawRoundGrip(graphics, (int)(bounds.Left - roundSize / 2f), (int)(bounds.Top - roundSize / 2f), roundSize, roundSize);
                DrawRoundGrip(graphics, (int)(bounds.Left - roundSize / 2f), (int)(bounds.Bottom - roundSize / 2f), roundSize, roundSize);
                DrawRoundGrip(graphics, (int)(bounds.Right - roundSize / 2f), (int)(bounds.Top - roundSize / 2f), roundSize, roundSize);
                DrawRoundGrip(graphics, (int)(bounds.Right - roundSize / 2f), (int)(bounds.Bottom - roundSize / 2f), roundSize, roundSize);
            }
            else
            {
                DrawFlatGrip(graphics, (int)(bounds.Left - flatSize / 2f), (int)(bounds.Top - flatSize / 2f), flatSize, flatSize);
                DrawFlatGrip(graphics, (int)(bounds.Left - flatSize / 2f), (int)(bounds.Bottom - flatSize / 2f), flatSize, flatSize);
                DrawFlatGrip(graphics, (int)(bounds.Right - flatSize / 2f), (int)(bounds.Top - flatSize / 2f), flatSize, flatSize);
                DrawFlatGrip(graphics, (int)(bounds.Right - flatSize / 2f), (int)(bounds.Bottom - flatSize / 2f), flatSize, flatSize);
            }
        }
        /// <summary>
        /// Label groups collect element rectangles as grip rectangles.
        /// </summary>
        private void PaintLabelGroup( Graphics graphics, LabelGroup layout )
        {
            CollectElementRectangles( graphics, layout.Points, false );
        }
        /// <summary>
        /// Label series groups collect element rectangles as grip rectangles.
        /// </summary>
        private void PaintLabelSeriesGroup( Graphics graphics, LabelSeriesGroup layout )
        {
            CollectElementRectangles( graphics, layout.Points, false );
        }
        /// <summary>
        /// Builds a polyline through the start point (when the contour is open), each item's first
        /// vertex and the last slot's end vertex, draws it, and stores the vertices as grips.
        /// </summary>
        private void PaintBoundsGroup( Graphics graphics, BoundsGroup layout )
        {
            ArrayList arrayList = new ArrayList();
            PointF start = PointF.Empty;
            int count = 0;
            foreach ( BoundsItem item in layout.Items )
            {
                if ( item != null )
                {
                    if ( start == PointF.Empty )
                    {
                        start = new PointF( item.FifthValue, item.SixthValue );
                    }
                    count++;
                }
            }
            // Returns before touching gripPoints when fewer than two items exist or no start was
            // found, so Paint's null value stays and no grips are drawn.
            if ( start == PointF.Empty || count < 2 )
            {
                return;
            }
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            // The series is cast to RadarAreaSeries, and the start point leads the polyline only
            // for an open contour with non-negative X.
            if ( !((RadarAreaSeries)seriesInfo.Series).CloseContour && start.X >= 0f )
            {
                arrayList.Add( start );
            }
            for ( int i = 0; i < layout.Items.Length; i++ )
            {
                BoundsItem item = layout.Items[i];
                if ( item != null )
                {
                    arrayList.Add( new PointF( item.FirstValue, item.SecondValue ) );
                    if ( i == layout.Items.Length - 1 )
                    {
                        arrayList.Add( new PointF( item.ThirdValue, item.FourthValue ) );
                    }
                }
            }
            // The list is non-empty here: at least two non-null items exist, and each adds its
            // first vertex.
            PointF pointF = (PointF)arrayList[0];
            if ( arrayList.Count > 1 )
            {
                using ( Pen pen = new Pen( ShadowColor, 1f ) )
                {
                    for ( int j = 1; j < arrayList.Count; j++ )
                    {
                        graphics.DrawLine( pen, pointF, (PointF)arrayList[j] );
                        pointF = (PointF)arrayList[j];
                    }
                }
            }
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// Collects vertices only, drawing no lines. It adds an optional start from the first
        /// non-null segment when its X is not negative, each segment's start, and the end of the
        /// last slot.
        /// </summary>
        private void PaintAreaGroup( Graphics graphics, AreaGroup layout )
        {
            ArrayList arrayList = new ArrayList();
            SeriesInfo seriesInfo = this.activeGrip.Selection as SeriesInfo;
            if ( !((PolarAreaSeries)seriesInfo.Series).CloseContour )
            {
                for ( int i = 0; i < layout.Areas.Length; i++ )
                {
                    AreaSegment segment = layout.Areas[i];
                    if ( segment != null )
                    {
                        PointF start = new PointF( segment.FifthValue, segment.SixthValue );
                        // The negated comparison also stops on NaN. Either way only the first
                        // non-null segment is examined.
                        if ( !( start.X >= 0f ) )
                        {
                            break;
                        }
                        arrayList.Add( start );
                        break;
                    }
                }
            }
            for ( int j = 0; j < layout.Areas.Length; j++ )
            {
                AreaSegment segment = layout.Areas[j];
                if ( segment != null )
                {
                    arrayList.Add( new PointF( segment.FirstValue, segment.SecondValue ) );
                    // The end vertex is added only when the last array slot is non-null, matching
                    // the end-handle check in HitTestAreaGroup.
                    if ( j == layout.Areas.Length - 1 )
                    {
                        arrayList.Add( new PointF( segment.ThirdValue, segment.FourthValue ) );
                    }
                }
            }
            PointF[] points = (PointF[])(arrayList.ToArray(typeof(PointF)));
            this.gripPoints = points;
        }
        /// <summary>
        /// Scatter series groups collect element rectangles as grip rectangles.
        /// </summary>
        private void PaintScatterSeriesGroup( Graphics graphics, ScatterSeriesGroup layout )
        {
            CollectElementRectangles( graphics, layout.Points, false );
        }
        /// <summary>
        /// Scatter groups collect element rectangles as grip rectangles.
        /// </summary>
        private void PaintScatterGroup( Graphics graphics, ScatterGroup layout )
        {
            CollectElementRectangles( graphics, layout.Points, false );
        }

    }
}
