/*
 * Shows a rectangle of spreadsheet cells as a live picture inside a rotatable four-point shape. A
 * formula or SheetCellRange is parsed by ReloadFormula, and SetDataSource clamps it and keeps two
 * ranges: the referenced range, which names what was asked for, and the captured source, which is
 * widened to cover spans and is what gets drawn. ResetLayout and FitShapeToDataSource then size
 * the GraphicsPath to the range's pixel size. When painting, CreateNeededLayouts builds cached
 * row, column and span layouts, and CopyCells draws cells, child controls, other shapes and notes
 * into a GDI bitmap or EMF+ metafile, which OnPaint then draws rotated and flipped. The layout
 * caches are dropped whenever size, zoom or source changes and are rebuilt lazily, and persistence
 * writes the formula in R1C1 style by switching the capture flags for a moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Represents a special type of PSShape that will capture an area of the spreadsheet to use as an image 
    /// displayed in the control.
    /// </summary>
    [Serializable]
    public class SpreadCameraShape : PSShape, ISerializable, IDisposable
    {
        /// <summary>
        /// Drag flags are cleared on mouse up and read in OnMouseMove as one condition for
        /// resizing, rotating or moving; NonSerialized keeps a half-finished drag out of persisted
        /// state.
        /// </summary>
        [NonSerialized]
        private bool m_dragResizing;
        [NonSerialized]
        private bool m_dragMoving;

        /// <summary>
        /// Backing delegate for PropertyChanging; the add and remove accessors change it with a
        /// compare-exchange loop instead of a lock.
        /// </summary>
        private FarPoint.Win.Spread.Model.PropertyChangingEventHandler propertyChangingEventHandler;
        /// <summary>
        /// Set by SetDataSource when a single cell is referenced but its span is larger, so
        /// GetSizeForLayout measures the span-expanded captured source; SetDataSource clears it
        /// again right after its layout reset.
        /// </summary>
        private bool m_needCombineSpanCell;
        /// <summary>
        /// Referenced range widened by ExpandToSpans; this is the range that is measured for
        /// layouts and drawn into the image.
        /// </summary>
        private FarPoint.Win.Spread.Chart.SheetCellRange m_capturedSource;
        /// <summary>
        /// Range named by the formula after clamping; it drives the formula text, the anchor
        /// position and visibility checks, and may be smaller than the captured source.
        /// </summary>
        private FarPoint.Win.Spread.Chart.SheetCellRange m_referedCellRange;
        /// <summary>
        /// Formula text still waiting to be parsed, such as before a sheet is attached;
        /// SetDataSource sets it to null once a range exists, after which the text is rebuilt from
        /// the range.
        /// </summary>
        private string m_formula;
        /// <summary>
        /// When set, the empty or not-ready branch of ReloadFormula compares against and keeps the
        /// formula in R1C1 form.
        /// </summary>
        internal bool isR1C1Forced;
        private SheetView m_sheet;
        /// <summary>
        /// While m_capturing is true, m_capturingReferenceStyle replaces the sheet's ReferenceStyle
        /// when parsing and unparsing; serialization and loading set it to R1C1 for a moment.
        /// </summary>
        private bool m_capturing;
        private FarPoint.Win.Spread.Model.ReferenceStyle m_capturingReferenceStyle;
        /// <summary>
        /// Rotate handle circle diameter and its distance from the top edge, in 96-dpi units; both
        /// are scaled by the dpi factor and divided by the zoom.
        /// </summary>
        private const int RotateHandleSize = 10;
        private const int RotateHandleDistance = 15;
        /// <summary>
        /// Static picture used when no live range is shown: taken by CaptureImage when the source
        /// is cleared, given through SetCachedImage, or restored from persisted data.
        /// </summary>
        private System.Drawing.Image m_cachedImage;
        /// <summary>
        /// Last image rendered by OnPaint, reused while the shape or view is being dragged so each
        /// mouse move avoids a full cell render; mouse up disposes it.
        /// </summary>
        private System.Drawing.Image m_imageDraw;
        /// <summary>
        /// True when the cached image was given explicitly or restored; it lets SetDataSource clip
        /// an oversize range instead of throwing, and lets ReloadFormula fall back to the image
        /// when parsing fails.
        /// </summary>
        private bool m_cachedImageSet;
        /// <summary>
        /// Result of CreateMetafile, returned by later calls until ClearMetafile disposes it.
        /// </summary>
        private System.Drawing.Imaging.Metafile m_metafile;
        /// <summary>
        /// isPainting is true during this shape's OnPaint, so a camera that draws this sheet skips
        /// this shape and cannot recurse; isExporting marks a camera being drawn inside another
        /// one's CopyCells.
        /// </summary>
        internal bool isPainting;
        internal bool isExporting;
        /// <summary>
        /// ResizePath never makes an edge shorter than this length.
        /// </summary>
        private const int MinimumPathLength = 1;
        /// <summary>
        /// Fixed point opposite the grabbed handle, in unzoomed coordinates, chosen in OnMouseDown;
        /// DoSize measures every change against it.
        /// </summary>
        private PointF m_lastPoint;
        private bool m_mousedown;
        private bool m_mouseMove;
        /// <summary>
        /// Right-to-left direction at the time the layouts were built; LayoutCreated compares it
        /// with the current direction, so a direction change forces a rebuild.
        /// </summary>
        private bool m_isRightToLeft;
        /// <summary>
        /// Layouts of the captured range at the zoom in zoomFactorDpiEffect; CreateNeededLayouts
        /// fills them and ClearLayouts drops them together.
        /// </summary>
        private global::RowSegmentList rowLayouts;
        private global::ColumnSegmentList columnLayouts;
        private global::CellLayout spanLayout;
        private global::CellRenderContext diagonalLineDrawModel;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public const int RowMax = 200;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public const int ColMax = 200;

        [NonSerialized]
        private bool m_adjustingSizeOnly;
        /// <summary>
        /// True when the formula named another sheet, so GetReferenceExpression builds external
        /// expressions even if the sheets match.
        /// </summary>
        private bool isHostingSheetDifferent;
        /// <summary>
        /// Set while a persisted formula is being restored; parse failures then return false
        /// instead of throwing, and SetDataSource skips the layout reset when the picture size is
        /// unchanged.
        /// </summary>
        private bool m_readingFormula;

        /// <summary>
        /// When true, clearing the source takes a snapshot of the current picture into the cached
        /// image so the shape keeps showing it.
        /// </summary>
        internal bool shouldCaptureImage = true;
        /// <summary>
        /// Until a location is set explicitly, FitShapeToDataSource moves the shape onto the
        /// referenced range's position in the sheet.
        /// </summary>
        private bool m_needSetLoc = true;
        /// <summary>
        /// While true, FitShapeToDataSource resizes the path to m_pictureSize; an explicit size on
        /// an attached shape, a user resize or ApplyPathScale clears it.
        /// </summary>
        internal bool needSetSize = true;
        /// <summary>
        /// Zoom used when the layouts were built; passed on when diagonal lines are redrawn.
        /// </summary>
        private float zoomFactorDpiEffect = 1f;
        /// <summary>
        /// Unzoomed pixel size of the source range at the last layout reset; OnPaint divides the
        /// shape's edge lengths by it to get the render scale.
        /// </summary>
        private Size m_pictureSize = Size.Empty;
        /// <summary>
        /// Pixel size of the built layouts at their zoom, which is the size of the rendered bitmap
        /// or metafile; empty when layouts are cleared.
        /// </summary>
        private Size sizeForLayouts = Size.Empty;
        /// <summary>
        /// True for a range reference and false for a single cell, which selects a range or a cell
        /// expression when the formula is rebuilt.
        /// </summary>
        private bool m_isAllColumnAndAllRow = true;
        /// <summary>
        /// When true, SetDataSource widens a multi-cell range to cover any span it touches;
        /// persisted under the CombindingSpanCellWhenInit name.
        /// </summary>
        private bool combineSpanCellWhenInit = true;

        /// <summary>
        /// Starting size used by SetInitialShape before any range sizes the shape.
        /// </summary>
        private const int DEFAULT_SHAPE_WIDTH = 75;
        private const int DEFAULT_SHAPE_HEIGHT = 75;

        internal void NotifyChanged()
        {
            // Lets code outside the shape raise the base Changed notification.
            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when a property value is about to change.
        /// </summary>
        public event FarPoint.Win.Spread.Model.PropertyChangingEventHandler PropertyChanging
        {
            // Lock-free add: combine with the current delegate and publish it with
            // CompareExchange; if another thread replaced the field in between, the loop retries
            // with that newer value.
            add { FarPoint.Win.Spread.Model.PropertyChangingEventHandler eventHandler = this.propertyChangingEventHandler;
            FarPoint.Win.Spread.Model.PropertyChangingEventHandler lastEventHandler;
            do
            {
                lastEventHandler = eventHandler;
                FarPoint.Win.Spread.Model.PropertyChangingEventHandler eventInstance = (FarPoint.Win.Spread.Model.PropertyChangingEventHandler) System.Delegate.Combine(lastEventHandler, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChangingEventHandler, eventInstance, lastEventHandler);
            }
            while (eventHandler != lastEventHandler);
            }
            // Lock-free remove, with the same retry loop as add but using Delegate.Remove.
            remove { FarPoint.Win.Spread.Model.PropertyChangingEventHandler eventHandler = this.propertyChangingEventHandler;
            FarPoint.Win.Spread.Model.PropertyChangingEventHandler lastEventHandler;
            do
            {
                lastEventHandler = eventHandler;
                FarPoint.Win.Spread.Model.PropertyChangingEventHandler eventInstance = (FarPoint.Win.Spread.Model.PropertyChangingEventHandler) System.Delegate.Remove(lastEventHandler, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChangingEventHandler, eventInstance, lastEventHandler);
            }
            while (eventHandler != lastEventHandler);
            }
            
        }
        
        /// <summary>
        /// Raises the PropertyChanging event. 
        /// Derived classes must call the OnPropertyChanging method of the base 
        /// class to raise the event.
        /// </summary>
        /// <param name="e">An <see cref="FarPoint.Win.Spread.Model.PropertyChangingEventArgs"/> that contains the event data.</param>
        protected virtual void OnPropertyChanging(object sender, FarPoint.Win.Spread.Model.PropertyChangingEventArgs e)
        {
            // Handlers run synchronously; with no subscriber nothing happens.
            if (propertyChangingEventHandler != null) propertyChangingEventHandler(sender, e);
        }

        /// <summary>
        /// Drops the parsed reference and the layouts but keeps the formula text, so it can be
        /// parsed again once a sheet is available.
        /// </summary>
        private void ClearReference(string formula)
        {
            isHostingSheetDifferent = false;
            m_isAllColumnAndAllRow = true;
            m_formula = formula;
            m_capturedSource = m_referedCellRange = null;
            ClearLayouts();
        }

        /// <summary>
        /// True while the shape's size still follows the referenced range rather than a size set by
        /// the user.
        /// </summary>
        internal bool IgnoreSizing
        {
            get
            {
                return needSetSize && this.m_referedCellRange != null;
            }
        }

        /// <summary>
        /// True only when there is no formula text, no range and no cached image, so nothing at all
        /// could be drawn.
        /// </summary>
        internal bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(m_formula) && this.m_referedCellRange == null && this.m_cachedImage == null;
            }
        }

        /// <summary>
        /// Hosting sheet; formulas without a sheet name resolve against it, and its reference style
        /// decides how the formula text reads.
        /// </summary>
        internal SheetView SheetView
        {
            get { return m_sheet; }
            set
            {
                if (SheetView != value)
                {
                    // A referenced range on a sheet outside the new sheet's spread is refused
                    // before any state changes.
                    if (m_referedCellRange != null && value != null && value.GetFirstOwnerSpread() != null)
                    {
                        RalraNo ralraNo = value.GetFirstOwnerSpread();
                        if (!ralraNo.Sheets.Contains(m_referedCellRange.SheetView))
                        {
                            throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("SpreadCameraShape.InvalidSheetView"));
                        }
                    }
                    SheetView oldSheet = m_sheet;
                    m_sheet = value;
                    // Read after the sheet is assigned, so the text is unparsed in the new sheet's
                    // reference style before being parsed again against it.
                    string formula = this.Formula;
                    if (m_sheet != null)
                    {
                        try
                        {
                            // A parse failure restores the previous sheet and rethrows, leaving
                            // the shape as it was.
                            ReloadFormula(formula);
                        }
                        catch
                        {
                            m_sheet = oldSheet;
                            throw;
                        }
                    }
                    else
                    {
                        // Detaching keeps only the formula text and resets the capture flags to
                        // their defaults, ready for the next sheet.
                        ClearReference(formula);
                        m_capturing = false;
                        m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                        combineSpanCellWhenInit = true;
                        m_readingFormula = false;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the spread that hosts the shape: the parent itself, the designer form's spread
        /// when the parent is a DrawingSurface2, or else the sheet's first owner; null when none
        /// applies.
        /// </summary>
        private RalraNo GetHostingRalraNo()
        {
            RalraNo ralraNo = null;
            if (this.Parent is RalraNo)
            {
                ralraNo = (RalraNo)this.Parent;
            }
            else if (this.Parent is global::DrawingSurface2)
            {
                ShapeProps shapeProps = (ShapeProps)this.Parent.FindForm();
                ralraNo = shapeProps.SpreadControl;
            }
            else if (m_sheet != null)
            {
                ralraNo = m_sheet.GetFirstOwnerSpread();
            }
            return ralraNo;
        }

        /// <summary>
        /// Unzoomed pixel size of the source range: the sum of its column widths and of its row
        /// heights including preview rows. For example, columns of 64 and 80 with DisplayFormulas
        /// on give 2*144=288 wide. Returns Size.Empty with no range, and at least 1x1 otherwise.
        /// </summary>
        private Size GetSizeForLayout()
        {
            int width = 0;
            int height = 0;
            FarPoint.Win.Spread.Chart.SheetCellRange dataRange = m_referedCellRange;
            // Only during SetDataSource's reset for a single spanned cell is the span-expanded
            // range measured, so the picture takes the span's size.
            if (m_needCombineSpanCell)
            {
                dataRange = this.m_capturedSource;
            }
            if (dataRange == null)
            {
                return Size.Empty;
            }
            int column = dataRange.Column;
            int columnCount = dataRange.ColumnCount;
            int row = dataRange.Row;
            int rowCount = dataRange.RowCount;
            SheetView sheet = dataRange.SheetView;
            // DisplayFormulas doubles column widths here as in the column and span layouts, so
            // every size agrees.
            int displayFormulaMultiple = sheet.Worksheet.View.DisplayFormulas ? 2 : 1;
            for (int viewCol = column; viewCol < column + columnCount; viewCol++)
            {
                width += sheet.GetColumnWidth(viewCol) * displayFormulaMultiple;
            }
            for (int viewRow = row; viewRow < row + rowCount; viewRow++)
            {
                height += sheet.GetRowHeightWithPreview(viewRow);
            }
            return new Size(width > 1 ? width : 1, height > 1 ? height : 1);
        }

        /// <summary>
        /// Unzoomed offset of the range's top-left cell from the sheet's origin: the widths of all
        /// columns and heights of all rows before it. For column 2 after widths 64 and 80, X is
        /// 144.
        /// </summary>
        private Point GetAnchorPoint(FarPoint.Win.Spread.Chart.SheetCellRange cellRange)
        {
            int width = 0;
            int height = 0;
            int column = cellRange.Column;
            int row = cellRange.Row;
            SheetView sheet = cellRange.SheetView;
            int displayFormulaMultiple = sheet.Worksheet.View.DisplayFormulas ? 2 : 1;
            for (int viewCol = 0; viewCol < column; viewCol++)
            {
                width += sheet.GetColumnWidth(viewCol) * displayFormulaMultiple;
            }
            for (int viewRow = 0; viewRow < row; viewRow++)
            {
                height += sheet.GetRowHeightWithPreview(viewRow);
            }
            return new Point(width, height);
        }

        private Point GetDataRangeAnchorPoint()
        {
            return GetAnchorPoint(this.m_capturedSource);
        }

        private Point GetRefrenceRangeAnchorPoint()
        {
            return GetAnchorPoint(this.m_referedCellRange);
        }

        /// <summary>
        /// Anchor of the captured source scaled by zoom, with each coordinate truncated to whole
        /// pixels.
        /// </summary>
        private Point GetAnchorPoint(float cameraShapeZoomFactor)
        {
            Point dataRangeAnchorPoint = GetDataRangeAnchorPoint();
            return new Point((int)(dataRangeAnchorPoint.X * cameraShapeZoomFactor), (int)(dataRangeAnchorPoint.Y * cameraShapeZoomFactor));
        }

        private bool IsSheetRightToLeft()
        {
            RalraNo ralraNo = GetHostingRalraNo();
            return ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes;
        }

        /// <summary>
        /// Scales both edges by x and y relative to their current lengths, keeping point 0 fixed
        /// and the stored point order; the bounds are then taken from the new path and the size
        /// counts as chosen by the user.
        /// </summary>
        internal override void ApplyPathScale(float x, float y)
        {
            GraphicsPath path = (GraphicsPath)this.theShape;
            int[] drawOrder = new int[] { 0, 1, 2, 3 };
            theShape = ResizePath(path, drawOrder, 0, 0, false, x, y);
            path = (GraphicsPath)theShape;
            RectangleF bounds = path.GetBounds();
            base.SetBoundsFloat(bounds.X, bounds.Y, bounds.Width, bounds.Height, false, true);
            this.needSetSize = false;
        }

        public override void Scale(float scaleX, float scaleY, bool repaint)
        {
            // A scale of exactly 1 on both axes keeps the cached layouts.
            if (scaleX != 1 || scaleY != 1)
            {
                ClearLayouts();
            }
            base.Scale(scaleX, scaleY, repaint);
        }

        /// <summary>
        /// Turns a bounds change into length changes along the shape's own edges, so a rotated
        /// shape keeps its angle. The requested width and height become deltas against the old
        /// bounding box; for example, a 100x50 box asked to become 120x50 lengthens the width edge
        /// by 20.
        /// </summary>
        protected override void SetBoundsFloat(float x, float y, float width, float height, bool adjustRegion, bool recursive)
        {
            GraphicsPath path = (GraphicsPath)theShape;
            // With no path yet there are no edges to resize, so only the base properties change.
            bool needSetPropertyOnly = (path == null || path.PointCount <= 0);
            if (needSetPropertyOnly)
            {
                base.SetBoundsFloat(x, y, width, height, adjustRegion, recursive);
                return;
            }
            RectangleF oldBounds = path.GetBounds();
            width -= oldBounds.Width;
            height -= oldBounds.Height;
            // GetDrawOrder decides which edge counts as width and which as height for the current
            // rotation.
            int[] drawOrder = GetDrawOrder(path.PathPoints, oldBounds);
            SizeF oldSize = GetShapeSize();
            theShape = ResizePath(path, drawOrder, width, height, true, -1, -1);
            path = (GraphicsPath)theShape;
            oldBounds = path.GetBounds();
            SizeF newSize = GetShapeSize();
            // The base receives the new path's real bounding box, not the requested size, because
            // a rotated path's box differs from its edge lengths.
            base.SetBoundsFloat(x, y, oldBounds.Width, oldBounds.Height, false, recursive);
            // Only a change in edge length invalidates the layouts; a pure move keeps them.
            if (oldSize.Width != newSize.Width || oldSize.Height != newSize.Height)
            {
                ClearLayouts();
            }
        }

        /// <summary>
        /// Orders the four path points so order[0] to order[1] is the edge treated as width and
        /// order[0] to order[3] as height. For the axis-aligned path (0,0),(100,0),(100,50),(0,50)
        /// the result is 0,1,2,3.
        /// </summary>
        private int[] GetDrawOrder(System.Drawing.PointF[] p, RectangleF r)
        {
            int[] newDrawOrder = new int[] { 0, 1, 2, 3 };
            int gd = 4;
            // Paths without exactly four points keep the identity order.
            if (p != null && p.Length == gd)
            {
                // Topmost point by smallest Y; on a tie the first one found wins because the
                // comparison is strict.
                float y = float.MaxValue;
                int topPoint = -1;
                for (int i = 0; i < gd; i++)
                {
                    PointF g = p[i];
                    if (y > g.Y)
                    {
                        y = g.Y;
                        topPoint = i;
                    }
                }

                // Rightmost of the other three points becomes the neighbour along the width edge.
                float x = float.MinValue;
                int rightAngle = -1;
                for (int i = 0; i < gd; i++)
                {
                    if (i != topPoint)
                    {
                        PointF g = p[i];
                        if (x < g.X)
                        {
                            x = g.X;
                            rightAngle = i;
                        }
                    }
                }

                // If the rightmost point is diagonally opposite the top point, it cannot share an
                // edge with it, so the rightmost of the two remaining points is used instead.
                if ((topPoint + 2) % gd == rightAngle)
                {
                    int topRightAngle = -1;
                    x = float.MinValue;
                    for (int i = 0; i < gd; i++)
                    {
                        if (i != topPoint && i != rightAngle)
                        {
                            PointF g = p[i];
                            if (x < g.X)
                            {
                                x = g.X;
                                topRightAngle = i;
                            }
                        }
                    }
                    rightAngle = topRightAngle;
                }

                newDrawOrder[0] = topPoint;
                newDrawOrder[1] = rightAngle;
                // Points 2 and 3 are diagonally opposite points 0 and 1, which closes the order
                // around the quadrilateral.
                newDrawOrder[2] = (topPoint + 2) % gd;
                newDrawOrder[3] = (rightAngle + 2) % gd;

                // The horizontal edge must be the longer one; compare them by cross products.
                global::Vector2D vert = new global::Vector2D(r.Width, 0f);
                // The unit X axis is compared by dot products with the edge into order[0] and the
                // edge out of it; if the incoming edge is closer to horizontal, the order shifts
                // by one so that edge becomes the width.
                vert = vert.Normalized;

                PointF ctmpp0 = p[newDrawOrder[0]];
                PointF ctmpp3 = p[newDrawOrder[3]];
                global::Vector2D cv = new global::Vector2D(ctmpp3, ctmpp0);
                cv = cv.Normalized;

                float l1 = global::Vector2D.Dot(cv, vert);

                PointF ctmp1 = p[newDrawOrder[1]];
                cv = new global::Vector2D(ctmpp0, ctmp1);
                cv = cv.Normalized;

                float l2 = global::Vector2D.Dot(vert, cv);
                if (l2 < l1)
                {
                    int t = newDrawOrder[2];
                    newDrawOrder[2] = newDrawOrder[1];
                    newDrawOrder[1] = newDrawOrder[0];
                    newDrawOrder[0] = newDrawOrder[3];
                    newDrawOrder[3] = t;
                }
            }
            return newDrawOrder;
        }

        /// <summary>
        /// Hit rectangle of the rotate handle in zoomed coordinates, using the shape's current
        /// scale factor.
        /// </summary>
        internal override RectangleF GetRotateHandleRectangle(RectangleF rc)
        {
            GraphicsPath thePath = this.theShape as GraphicsPath;
            return GetRotateHandleRectangle(rc, thePath, base.ScaleFactor);
        }

        private RectangleF GetRotateHandleRectangle(RectangleF rc, GraphicsPath thePath, float extraScaleFactor)
        {
            // Locked or non-rotatable shapes have no rotate handle and return an empty rectangle.
            if (!this.IsLockObject && this.CanRotate)
            {
                PointF a = GetRotatePoint(thePath, extraScaleFactor);
                if (a == System.Drawing.PointF.Empty)
                {
                    return RectangleF.Empty;
                }
                RectangleF newRC = RectangleF.Empty;
                // Half-size of the square is 5 units, or 15 on touch, times the extra scale,
                // centred on the rotate point.
                float delta = 5 * extraScaleFactor;
                if (this.Parent is ITouchStatusProvider && (this.Parent as ITouchStatusProvider).IsTouchStatus)
                {
                    delta = 15 * extraScaleFactor;
                }
                float zoomFactor = this.ZoomFactor;
                if (zoomFactor == 1)
                {
                    newRC = new RectangleF(a.X - delta, a.Y - delta, delta * 2, delta * 2);
                }
                else
                {
                    // The rotate point is in unzoomed coordinates, so it is multiplied by zoom
                    // while the half-size stays fixed in screen units.
                    newRC = new RectangleF(a.X * zoomFactor - delta, a.Y * zoomFactor - delta, delta * 2, delta * 2);
                }
                return newRC;
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Rotate handle centre: the midpoint of edge 0 to 1 moved outward along the direction from
        /// point 3 to point 0. At scale 1 and zoom 1 the distance is 15 plus half of 10, which is
        /// 20 units; dividing by zoom keeps the on-screen distance constant.
        /// </summary>
        private PointF GetRotatePoint(GraphicsPath thePath, float extraScaleFactor)
        {
            if (thePath == null)
            {
                return PointF.Empty;
            }
            PointF[] p = thePath.PathPoints;
            PointF gr = new PointF((p[1].X + p[0].X) / 2, (p[1].Y + p[0].Y) / 2);
            global::Vector2D angleV = new global::Vector2D(p[3], p[0]);
            global::Vector2D normalV = angleV.Normalized;
            float zoomFactor = this.ZoomFactor;
            normalV.Scale((RotateHandleDistance * extraScaleFactor) / zoomFactor + (RotateHandleSize * extraScaleFactor) / 2 / zoomFactor);
            PointF tmppp = normalV.Translate(gr);
            return new PointF(tmppp.X, tmppp.Y);
        }

        /// <summary>
        /// Drops the image kept for drag repaints so the next paint renders fresh cells.
        /// </summary>
        internal void DisposeCachedPaintImage()
        {
            if (this.m_imageDraw != null)
            {
                this.m_imageDraw.Dispose();
                this.m_imageDraw = null;
            }
        }

        /// <summary>
        /// Paint rotate handle.
        /// </summary>
        /// <param name="g">The graphics object where to paint on.</param>
        /// <param name="rc">The rectangle.</param>
        internal override void PaintRotateHandle(Graphics g, RectangleF rc)
        {
            // Only the shape that is the parent's active windowless object draws a rotate handle.
            if (!this.IsLockObject && this.Parent != null && this.Parent is IWindowlessChildSupport && ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject == this)
            {
                // Device dpi over 96, for example 1.5 at 144 dpi, so the handle keeps its physical
                // size.
                float dpiEffect = g.DpiX / 96;
                if (this.CanRotate)
                {
                    // In right-to-left sheets the handle follows the mirrored path.
                    GraphicsPath thePath = GetRotateHandlePath();
                    if (thePath == null)
                    {
                        return;
                    }
                    PointF[] p = thePath.PathPoints;
                    PointF gr = new PointF((p[1].X + p[0].X) / 2, (p[1].Y + p[0].Y) / 2);
                    RectangleF newRC;
                    newRC = new RectangleF();
                    // The rectangle comes back in zoomed coordinates; the division below maps it
                    // into the unzoomed space in which the path points and the connecting line are
                    // drawn.
                    newRC = this.GetRotateHandleRectangle(this.Rectangle, thePath, g.DpiX / 96);
                    if (this.Parent is ITouchStatusProvider && (this.Parent as ITouchStatusProvider).IsTouchStatus)
                    {
                        // On touch the hit area of half-size 15 is shrunk by 10 per side, so the
                        // drawn circle stays small.
                        newRC.Inflate(-10, -10);
                    }
                    float zoomFactor = this.ZoomFactor;
                    if (zoomFactor != 1)
                    {
                        newRC.Y = newRC.Y / zoomFactor;
                        // Width is set from height so the circle stays round after the division.
                        newRC.Width = newRC.Height = (newRC.Height / zoomFactor);
                        newRC.X = newRC.X / zoomFactor;
                    }
                    global::Vector2D angleV = new global::Vector2D(p[3], p[0]);
                    global::Vector2D normalV = angleV.Normalized;
                    // The line is 15 units long while the circle's centre sits at 20 with radius
                    // 5, so at scale 1 the line ends on the circle's rim.
                    normalV.Scale((RotateHandleDistance * dpiEffect) / zoomFactor);
                    PointF tmppp = normalV.Translate(gr);
                    PointF lineToPoint = gr;
                    // On touch the line starts 5 units further out, clear of the larger grab
                    // handles.
                    if (this.Parent is ITouchStatusProvider && (this.Parent as ITouchStatusProvider).IsTouchStatus)
                    {
                        global::Vector2D v = angleV.Normalized;
                        v.Scale((5 * dpiEffect) / zoomFactor);
                        lineToPoint = v.Translate(gr);
                    }
                    bool zoomChanged = zoomFactor != 1;
                    g.FillEllipse(Brushes.Lime, newRC);
                    // A pen 1/zoom wide draws one device pixel under zoom; only the pen made here
                    // is disposed, never the stock one.
                    Pen p1 = zoomChanged ? new Pen(Brushes.Black, 1 / zoomFactor) : Pens.Black;
                    SmoothingMode sm = g.SmoothingMode;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.DrawEllipse(p1, newRC);
                    g.SmoothingMode = sm;
                    g.DrawLine(p1, lineToPoint.X, lineToPoint.Y, tmppp.X, tmppp.Y);
                    if (zoomChanged)
                    {
                        p1.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Changing zoom clears the layouts because they are built at a fixed zoom.
        /// </summary>
        internal override float ZoomFactor
        {
            get
            {
                return base.ZoomFactor;
            }
            set
            {
                base.ZoomFactor = value;
                ClearLayouts();
            }
        }

        /// <summary>
        /// Drops the cached image only while formula text is pending; a cached image with no
        /// formula behind it is kept.
        /// </summary>
        internal void DisposeCachedImage()
        {
            if (this.m_cachedImage != null && !string.IsNullOrEmpty(m_formula))
            {
                m_cachedImage.Dispose();
                m_cachedImage = null;
            }
        }

        /// <summary>
        /// Renders the cell range into g at bounds, then draws over it child controls, other shapes
        /// and notes that lie in the range. paintingRectangle is the range's position in sheet
        /// space; translating by its negative moves sheet-positioned objects into image
        /// coordinates.
        /// </summary>
        private void CopyCells(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.Rectangle paintingRectangle, SpreadView view, SheetView sheet, FarPoint.Win.Spread.Model.CellRange viewportRange, float zoomFactor, float extraZoomFactor, float dpiScale, bool printing)
        {
            // Without a workbook behind the sheet there is nothing to render and g is left
            // untouched.
            if (sheet.Worksheet == null || sheet.Worksheet.WorkbookImpl == null)
                return;
            bool rightToLeft = IsSheetRightToLeft();
            GrapeCity.Native.WindowsGraphics win = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(g, 0);
            global::SpreadCellPainter painter = new global::SpreadCellPainter(win, g, sheet, sheet.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false)
            {
                RightToLeft = rightToLeft,
                EnableDiagonalLine = sheet.EnableDiagonalLine,
                ZoomFactorIncludeDpi = zoomFactor,
                HeaderLayout = null,
                RowLayout = this.rowLayouts,
                ColumnLayout = this.columnLayouts,
                MergeLayout = this.spanLayout,
                ActiveView = view
            };

            // The cached row, column and span layouts must match the zoom given here, since
            // PaintCellBounds places cells from them.
            view.PaintCellBounds(painter, bounds, diagonalLineDrawModel, rowLayouts, columnLayouts, spanLayout, GetHostingRalraNo(), sheet, rightToLeft, zoomFactor, extraZoomFactor, printing);

            SpreadChildControlContainer cc = sheet.ControlContainer;
            if (cc != null && cc.Count > 0)
            {
                // The control container's viewport, zoom and printing flag are switched to the
                // captured range for this paint and restored afterward, so the live sheet is
                // unaffected.
                int orignalLeftColumn = cc.LeftColumn;
                int orignalTopRow = cc.TopRow;
                int orignalRightColumn = cc.RightColumn;
                int orignalBottomRow = cc.BottomRow;
                cc.InitializeViewport(viewportRange.Column, viewportRange.Row, viewportRange.Column + viewportRange.ColumnCount - 1, viewportRange.Row + viewportRange.RowCount - 1);
                bool originalPrinting = cc.isPrinting;
                float orginalZoomFactor = cc.ZoomFactor;
                cc.ZoomFactor = zoomFactor;
                cc.isPrinting = true;
                cc.Paint(g, bounds);
                cc.isPrinting = originalPrinting;
                cc.ZoomFactor = orginalZoomFactor;
                cc.InitializeViewport(orignalLeftColumn, orignalTopRow, orignalRightColumn, orignalBottomRow);
            }

            SpreadShapesContainer shapeContainer = sheet.DrawingContainer;
            if (shapeContainer != null && shapeContainer.Count > 0)
            {
                foreach (PSShape shape in shapeContainer.ContainedObjects)
                {
                    global::CellAnchor shapeLayout = shapeContainer.GetShapeLayout(shape.UniqueIdentifier);
                    // Only shapes whose anchor cells intersect the range are drawn, and the camera
                    // never draws itself.
                    if (shape != this && viewportRange.Intersects(shapeLayout.StartRow, shapeLayout.StartColumn, shapeLayout.EndRow - shapeLayout.StartRow + 1, shapeLayout.EndColumn - shapeLayout.StartColumn + 1))
                    {
                        SpreadCameraShape cameraShape = shape is SpreadCameraShape ? (SpreadCameraShape)shape : null;
                        // A camera already inside its own OnPaint is skipped, so two cameras
                        // showing each other cannot recurse without end.
                        bool canPaint = !(cameraShape != null && cameraShape.isPainting);
                        if (canPaint)
                        {
                            System.Drawing.Drawing2D.GraphicsState state = g.Save();
                            if (rightToLeft)
                            {
                                // In right-to-left sheets the X offset mirrors the shape across
                                // the painting rectangle's width.
                                g.TranslateTransform(paintingRectangle.Left + paintingRectangle.Width - (shape.Width + 2 * shape.Left) * zoomFactor, -paintingRectangle.Top);
                            }
                            else
                            {
                                g.TranslateTransform(-paintingRectangle.Left, -paintingRectangle.Top);
                            }
                            if (cameraShape != null)
                            {
                                // isExporting makes the nested camera render a fresh image and
                                // dispose it, leaving its drag image alone.
                                cameraShape.isExporting = true;
                            }
                            g.ScaleTransform(zoomFactor, zoomFactor);
                            float origianlScaleDimensionX = shape.TempScaleDimensionX;
                            // Each shape's scale dimension is set to the target dpi factor for
                            // this draw and then restored.
                            shape.TempScaleDimensionX = g.DpiX / 96;
                            shape.OnPaintBackground(g, shape.Rectangle);
                            shape.OnPaint(g, shape.Rectangle);
                            shape.TempScaleDimensionX = origianlScaleDimensionX;
                            if (cameraShape != null)
                            {
                                cameraShape.isExporting = false;
                            }
                            g.Restore(state);
                        }
                    }
                }
            }

            SpreadNotesContainer notemodel = sheet.NotesContainer;
            if (notemodel != null && notemodel.ContainedObjects.Count > 0)
            {
                int originalLeftColumn = notemodel.LeftColumn;
                int orignalTopRow = notemodel.TopRow;

                int orignalRowPane = notemodel.RowPane;
                int orignalColumnPane = notemodel.ColumnPane;

                // Notes are positioned as if they belonged to the drawing container's pane with
                // the range's top-left cell as viewport origin; panes and origin are restored
                // after the loop.
                notemodel.RowPane = sheet.DrawingContainer.RowPane;
                notemodel.ColumnPane = sheet.DrawingContainer.ColumnPane;

                notemodel.LeftColumn = viewportRange.Column;
                notemodel.TopRow = viewportRange.Row;
                foreach (FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note in notemodel.ContainedObjects)
                {
                    if (viewportRange.Intersects(note.CellRange))
                    {
                        System.Drawing.Point noteOriPoint = note.AnchorPoint;
                        note.cameraDrawing = true;
                        PointF noteTempPoint = new PointF(noteOriPoint.X + note.X, noteOriPoint.Y + note.Y);
                        SizeF noteSize = new SizeF(note.Width, note.Height);
                        // Converts the note from its own zoom to the camera's; a camera at zoom 1
                        // drawing a note at zoom 2 gives 0.5.
                        float moveNoteZoom = zoomFactor / note.ZoomFactor;
                        if (rightToLeft && m_sheet != null)
                        {
                            int zooedWidth = m_sheet.DrawingContainer.ViewportWidth;
                            noteTempPoint.X = noteTempPoint.X - 2 * note.X - note.Width - (zooedWidth - paintingRectangle.Width * (note.ZoomFactor / zoomFactor));
                            noteOriPoint = new Point(noteOriPoint.X - (zooedWidth - (int)(paintingRectangle.Width * (note.ZoomFactor / zoomFactor))), noteOriPoint.Y);
                        }

                        noteOriPoint.X = (int)(noteOriPoint.X * moveNoteZoom);
                        noteOriPoint.Y = (int)(noteOriPoint.Y * moveNoteZoom);
                        note.AnchorPoint = noteOriPoint;
                        RectangleF noteRect = new RectangleF(noteTempPoint, noteSize);
                        noteRect = new RectangleF(moveNoteZoom * noteRect.X, moveNoteZoom * noteRect.Y, moveNoteZoom * noteRect.Width, moveNoteZoom * noteRect.Height);
                        float zoomFactorTemp;
                        float scalDimensionX;
                        // The note's temporary zoom and scale dimension are saved, replaced for
                        // this draw and restored afterward.
                        note.GetTemporaryZoomFactorAndScaleDimension(out zoomFactorTemp, out scalDimensionX);
                        note.SetTemporaryZoomFactorAndScaleDimension(zoomFactor, g.DpiX / 96);
                        note.OnPaintBackground(g, Rectangle.Round(noteRect));
                        note.OnPaint(g, Rectangle.Round(noteRect));
                        note.cameraDrawing = false;
                        note.SetTemporaryZoomFactorAndScaleDimension(zoomFactorTemp, scalDimensionX);
                    }
                }

                notemodel.RowPane = orignalRowPane;
                notemodel.ColumnPane = orignalColumnPane;

                notemodel.LeftColumn = originalLeftColumn;
                notemodel.TopRow = orignalTopRow;
            }
            // Releases the native graphics wrapper created for the cell painter.
            win.Dispose();
        }

        /// <summary>
        /// Takes ownership of the image and disposes any previous one; the image now counts as
        /// explicitly given.
        /// </summary>
        internal void SetCachedImage(System.Drawing.Image i)
        {
            if (m_cachedImage != null)
            {
                m_cachedImage.Dispose();
                m_cachedImage = null;
            }
            m_cachedImage = i;
            m_cachedImageSet = true;
        }

        /// <summary>
        /// Snapshot of the source range at zoom 1, or a copy of the cached image when there is no
        /// live source; null without a hosting spread. Layouts are cleared before and after, so
        /// painting later rebuilds them at its own zoom.
        /// </summary>
        internal System.Drawing.Image CaptureImage()
        {
            System.Drawing.Image image = null;
            RalraNo spread = GetHostingRalraNo();
            if (spread != null)
            {
                SpreadView view = spread.GetRootWorkbook();
                ClearLayouts();
                image = GetDefaultImage(view, 1, 1);
                ClearLayouts();
            }
            return image;
        }

        internal void RefreshLayout()
        {
            ClearLayouts();
            // Rebuilds the layouts at zoom 1.
            CreateNeededLayouts(1);
        }

        /// <summary>
        /// Renders the captured range into an EMF+ metafile the size of the built layouts, or of
        /// the cached image when there is no live source, and caches it. If the layouts are
        /// cleared, sizeForLayouts is empty, no metafile is made and null is cached.
        /// </summary>
        internal System.Drawing.Imaging.Metafile CreateMetafile(bool printing)
        {
            System.Drawing.Imaging.Metafile meta = m_metafile;
            if (meta != null)
            {
                return meta;
            }
            // A screen Graphics provides the reference device context the metafile is created
            // against.
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwndInternal(System.IntPtr.Zero);
            System.IntPtr thdc = graphics.GetHdc();
            if (thdc != System.IntPtr.Zero)
            {
                SheetView sheet = null;
                int width = 0;
                int height = 0;
                RalraNo spread = GetHostingRalraNo();
                SpreadView view = null;
                Rectangle boundsSheetView = Rectangle.Empty;
                Rectangle boundsMetafile = Rectangle.Empty;
                float extraZoomFactor = 1f;

                // Live rendering needs a spread, a captured source and a root workbook view.
                bool isValid = spread != null && this.m_capturedSource != null && spread.GetRootWorkbook() != null;
                if (isValid)
                {
                    view = spread.GetRootWorkbook();
                    sheet = this.m_capturedSource.SheetView;
                    Size size = this.sizeForLayouts;
                    // Zoom 1 is used throughout, so the metafile holds the range at its unzoomed
                    // size.
                    Point p = GetAnchorPoint(extraZoomFactor);
                    boundsSheetView = new Rectangle(new Point(0, 0), size);
                    boundsMetafile = new Rectangle(p, size);
                    width = size.Width;
                    height = size.Height;
                }
                else if (m_cachedImage != null)
                {
                    width = this.m_cachedImage.Width;
                    height = this.m_cachedImage.Height;
                    boundsSheetView = new Rectangle(new Point(0, 0), new Size(width, height));
                }
                if ((width > 0) && (height > 0))
                {
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        // The frame is set in pixels, so one metafile unit maps to one layout
                        // pixel.
                        meta = new System.Drawing.Imaging.Metafile(ms, thdc, new RectangleF(0, 0, (float)width, (float)height), MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusOnly);
                        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(meta))
                        {
                            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                            MetafileHeader mfHeader = meta.GetMetafileHeader();
                            g.PageUnit = GraphicsUnit.Pixel;
                            g.SetClip(new RectangleF(0, 0, width, height));
                            // Clear to white so areas no cell covers are white rather than
                            // transparent.
                            g.Clear(Color.White);
                            if (isValid)
                            {
                                CopyCells(g, boundsSheetView, boundsMetafile, view, sheet, new FarPoint.Win.Spread.Model.CellRange(this.m_capturedSource.Row, this.m_capturedSource.Column, this.m_capturedSource.RowCount, this.m_capturedSource.ColumnCount), extraZoomFactor, extraZoomFactor, g.DpiX / 96, printing);
                            }
                            else if (m_cachedImage != null)
                            {
                                g.DrawImage(this.m_cachedImage, boundsSheetView);
                            }
                        }
                    }
                }
            }
            // The device context is released whether or not a metafile was made.
            graphics.ReleaseHdc(thdc);
            graphics.Dispose();
            // Cached even when null, so callers always read the same result until ClearMetafile.
            this.m_metafile = meta;
            return meta;
        }

        /// <summary>
        /// Resets the internal metafile.
        /// </summary>
        internal void ClearMetafile()
        {
            if (this.m_metafile != null)
            {
                ((System.Drawing.Image)this.m_metafile).Dispose();
                // Layouts are cleared with the metafile so the next render rebuilds both.
                this.m_metafile = null;
            }
            ClearLayouts();
        }

        /// <summary>
        /// Renders the captured range at zoomFactor into a 32-bit DIB on a memory DC compatible
        /// with the screen, then copies it into a managed Image. It starts from a copy of the
        /// cached image, which is returned when there is no view or source, when the range no
        /// longer fits the sheet, or when GDI allocation fails.
        /// </summary>
        private System.Drawing.Image GetDefaultImage(SpreadView view, float zoomFactor, float extraZoomFactor)
        {
            System.Drawing.Image result = this.m_cachedImage == null ? null : (System.Drawing.Image)this.m_cachedImage.Clone();
            if (view != null && this.m_capturedSource != null)
            {
                System.Drawing.Graphics gd = System.Drawing.Graphics.FromHwndInternal(System.IntPtr.Zero);
                System.IntPtr hDc = gd.GetHdc();
                System.IntPtr hdc = GdiNative.CreateCompatibleDC(hDc);
                // The screen DC is needed only to create a compatible DC, so it is released at
                // once.
                gd.ReleaseHdc(hDc);
                if (hdc != System.IntPtr.Zero)
                {
                    SheetView sheet = this.m_capturedSource.SheetView;
                    // A range that now runs past the sheet's rows or columns, for example after
                    // rows were deleted, is not rendered.
                    if (this.m_capturedSource.Row + this.m_capturedSource.RowCount <= sheet.RowCount && this.m_capturedSource.Column + this.m_capturedSource.ColumnCount <= sheet.ColumnCount)
                    {
                        // Layouts are built only when missing, so a layout built at another zoom
                        // and not cleared is reused.
                        if (!this.LayoutCreated)
                        {
                            this.CreateNeededLayouts(zoomFactor);
                        }
                        Point loc = GetAnchorPoint(zoomFactor);
                        // Cells are painted at the bitmap's origin, while the range's sheet
                        // position is used to place shapes and notes.
                        Rectangle sheetViewBounds = new Rectangle(new Point(0, 0), this.sizeForLayouts);
                        Rectangle metaBounds = new Rectangle(loc, this.sizeForLayouts);
                        int width = this.sizeForLayouts.Width;
                        int height = this.sizeForLayouts.Height;

                        // 32 bits per pixel at the layout size, with value 0 in the compression
                        // field, which Windows reads as uncompressed RGB.
                        GdiNative.BitmapInfoBuffer mi = new GdiNative.BitmapInfoBuffer(width, height, 32, GdiNative.DibUsage.RgbColors);
                        System.IntPtr ii = System.IntPtr.Zero;
                        IntPtr dib = GdiNative.CreateDIBSection(hdc, mi, 0, out ii, System.IntPtr.Zero, 0);
                        if (dib != System.IntPtr.Zero)
                        {
                            // The DIB is selected into the memory DC so the Graphics made from
                            // that DC draws into it; the old bitmap is selected back before the
                            // DIB is deleted.
                            System.IntPtr oldBmp = GdiNative.SelectObject(hdc, dib);
                            Graphics g = Graphics.FromHdc(hdc);
                            g.SetClip(sheetViewBounds);
                            g.Clear(Color.White);
                            CopyCells(g, sheetViewBounds, metaBounds, view, sheet, new FarPoint.Win.Spread.Model.CellRange(this.m_capturedSource.Row, this.m_capturedSource.Column, this.m_capturedSource.RowCount, this.m_capturedSource.ColumnCount), zoomFactor, extraZoomFactor, g.DpiX / 96, true);
                            g.Dispose();
                            // Image.FromHbitmap makes a managed copy, which is why the DIB can be
                            // deleted right after.
                            result = System.Drawing.Image.FromHbitmap(dib);
                            Image tmp = result;
                            // Grayscale conversion returns a new image, so the color one is
                            // disposed.
                            result = base.IsGrayscale ? ElementWindowless.ToGrayscale(result) : result;
                            if (tmp != result)
                            {
                                tmp.Dispose();
                            }
                            GdiNative.SelectObject(hdc, oldBmp);
                        }
                        GdiNative.DeleteObject(dib);
                    }
                }
                GdiNative.DeleteDC(hdc);
                gd.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Gets the size of the shape along its own (possibly rotated) edges.
        /// </summary>
        private System.Drawing.SizeF GetShapeSize()
        {
            // Lengths of edge 0 to 1 and edge 0 to 3, so a shape rotated by 90 degrees still
            // reports its own width and height rather than its bounding box.
            GraphicsPath gp = this.theShape as GraphicsPath;
            PointF[] p = gp.PathPoints;
            global::Vector2D vl = new global::Vector2D(p[0], p[1]);
            global::Vector2D vs = new global::Vector2D(p[0], p[3]);
            return new SizeF(vl.Length, vs.Length);
        }

        /// <summary>
        /// Paint the shape to the specified drawing surface with the specified rectangle.
        /// </summary>
        /// <param name="g">The drawing surface to paint the shape.</param>
        /// <param name="rectInput">The rectangle to paint the shape.</param>
        public override void OnPaint(System.Drawing.Graphics g, System.Drawing.Rectangle rectInput)
        {
            // isPainting stays true for the whole paint so a camera drawing this sheet skips this
            // one.
            if (Visible && Redraw)
            {
                isPainting = true;
                Rectangle rc = GetClientRectangle(rectInput);
                bool capturedForPaintingPhrase = false;
                bool useDragImage = false;
                // While rotating or resizing, only the outline is drawn and no picture.
                if (rotating == 0 && resizeHandle == -1)
                {
                    RalraNo spread = GetHostingRalraNo();
                    if (spread != null)
                    {
                        System.Drawing.Image image = null;
                        // The cached image is the starting picture: a grayscale copy when printing
                        // in grayscale, otherwise a clone; that copy is disposed at the end.
                        if (this.m_cachedImage != null)
                        {
                            image = spread.IsPrinting && IsGrayscale ? ElementWindowless.ToGrayscale(this.m_cachedImage) : (System.Drawing.Image)this.m_cachedImage.Clone();
                        }
                        System.Drawing.Image copy = image;
                        SpreadView view = spread.GetRootWorkbook();
                        RectangleF rcDraw = OriginalBounds;
                        SizeF newSize = GetShapeSize();
                        // Unrotated rectangle at the original position with the edge lengths;
                        // rotation comes from the transform below.
                        rcDraw = new RectangleF(new PointF(rcDraw.X, rcDraw.Y), newSize);
                        if (view != null && this.m_capturedSource != null)
                        {
                            Size originalSize = m_pictureSize;
                            // The render zoom follows the larger stretch of the shape over the
                            // picture size: a 200x100 picture in a 400x150 shape at zoom 1 gives
                            // scales 2 and 1.5 and a render at 2, so the bitmap is not blurred by
                            // enlargement.
                            float scaleX = rcDraw.Width / originalSize.Width;
                            float scaleY = rcDraw.Height / originalSize.Height;
                            float zoomFactor = Math.Max(ZoomFactor * scaleX, ZoomFactor * scaleY);

                            // While the shape or view is dragged and the mouse is down, the image
                            // from the previous frame is reused instead of rendering the cells
                            // again.
                            if (!isExporting && (this.m_mouseMove || view.IsDragingAndMove) && this.m_imageDraw != null && !view.IsMouseUp)
                            {
                                image = this.m_imageDraw;
                                capturedForPaintingPhrase = true;
                                useDragImage = true;
                            }
                            if (!useDragImage)
                            {
                                // Records whether this fresh render happens mid-drag and must
                                // therefore be kept for the next frames.
                                capturedForPaintingPhrase = this.m_mouseMove || view.IsDragingAndMove;
                                if (this.m_imageDraw != null && !isExporting)
                                {
                                    this.m_imageDraw.Dispose();
                                    this.m_imageDraw = null;
                                }
                                // The extra zoom passed is the shape's own ZoomFactor.
                                image = GetDefaultImage(view, zoomFactor, ZoomFactor);
                                if (!isExporting)
                                {
                                    // Outside export the new image is kept in m_imageDraw; it is
                                    // released after drawing unless a drag is under way.
                                    this.m_imageDraw = image;
                                }
                            }
                        }
                        if (image != null)
                        {
                            PointF center = new PointF(rcDraw.X + rcDraw.Width / 2, rcDraw.Y + rcDraw.Height / 2);
                            System.Drawing.Drawing2D.GraphicsState gState = g.Save();
                            System.Drawing.Drawing2D.Matrix pMatrix = g.Transform.Clone();
                            // Flips mirror the image and reverse the rotation direction: 30
                            // degrees with FlipHorizontal gives -30, which is normalized to 330.
                            float rotateAngle = rotatedAngle % 360;
                            if (this.FlipHorizontal)
                            {
                                if (!useDragImage)
                                {
                                    // A reused drag image was already flipped in place when it was
                                    // first drawn, so flipping it again would undo that.
                                    image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                                }
                                rotateAngle = -1 * rotateAngle;
                            }
                            if (this.FlipVertical)
                            {
                                if (!useDragImage)
                                {
                                    image.RotateFlip(RotateFlipType.RotateNoneFlipY);
                                }
                                rotateAngle = 360 - rotateAngle;
                            }
                            rotateAngle = rotateAngle % 360;
                            if (rotateAngle < 0)
                            {
                                rotateAngle = rotateAngle + 360;
                            }
                            // A right-to-left sheet mirrors the display, which reverses the
                            // rotation direction again.
                            if (IsSheetRightToLeft())
                            {
                                rotateAngle = -1 * rotateAngle;
                            }
                            pMatrix.RotateAt(rotateAngle, center);
                            g.Transform = pMatrix;
                            // Clipping to the unrotated rectangle under the rotated transform
                            // keeps the picture inside the shape's rotated outline.
                            g.IntersectClip(rcDraw);
                            g.DrawImage(image, Rectangle.Round(rcDraw));
                            // Images rendered for export belong to nobody else and are released at
                            // once.
                            if (isExporting && image != null)
                            {
                                image.Dispose();
                                image = null;
                            }
                            if (!isExporting && m_imageDraw != null && !capturedForPaintingPhrase)
                            {
                                m_imageDraw.Dispose();
                                m_imageDraw = null;
                            }
                            g.Restore(gState);
                        }
                        // Disposes the cached-image copy, which is the drawn image itself when
                        // there was no live source.
                        if (copy != null)
                        {
                            copy.Dispose();
                        }
                    }
                }

                // The outline is drawn in every state, including while rotating or resizing.
                PaintOutline(g, rc);
                isPainting = false;
            }
        }

        /// <summary>
        /// Divides by zoom and rounds to the nearest point.
        /// </summary>
        internal override Point ToUnzoomedPoint(Point loc)
        {
            float scaleFactor = this.ZoomFactor;
            PointF p = new PointF(loc.X / scaleFactor, loc.Y / scaleFactor);
            return Point.Round(p);
        }

        /// <summary>
        /// Projects v onto the line through r along cv, turning cv around if it points away from v
        /// so the result lies on v's side. For r=(0,0), cv=(0,50) and v=(30,40), the cosine is 0.8
        /// and the result is (0,40); coordinates within 0.03 of zero snap to 0.
        /// </summary>
        private PointF ProjectOntoAxis(PointF r, global::Vector2D cv, PointF relativePoint, global::Vector2D v)
        {
            float lv = cv.Length;
            float l = v.Length;
            float mul = global::Vector2D.Dot(cv, v);

            float rate = mul / (lv * l);
            if (rate < 0)
            {
                cv.Scale(-1);
                mul = global::Vector2D.Dot(cv, v);
                rate = mul / (lv * l);
            }

            float newLen = l * rate;
            global::Vector2D tmst = cv.Normalized;
            tmst.Scale(newLen);
            PointF resultP = tmst.Translate(r);

            resultP.Y = Math.Abs(resultP.Y - 0) < 0.03 ? 0 : resultP.Y;
            resultP.X = Math.Abs(resultP.X - 0) < 0.03 ? 0 : resultP.X;
            return resultP;
        }

        /// <summary>
        /// Resizes the possibly rotated shape while m_lastPoint stays fixed. A corner handle takes
        /// the mouse point, and the two neighbouring corners are projected onto the edges leaving
        /// the fixed point; an edge handle projects the mouse onto the axis from the fixed point
        /// and moves that edge's two points by the same offset.
        /// </summary>
        protected override void DoSize(int resizeHandle, Point pt)
        {
            int penWidthOffset = (int)(ShapeOutlineThickness < 1 ? 2 : (ShapeOutlineThickness * 2));
            float x = 0;
            float y = 0;
            float width = 0;
            float height = 0;
            float zoomFactor = ZoomFactor;
            bool sProp = SizeProportional;
            GraphicsPath aliasedPath = (GraphicsPath)theShape;
            // Mouse coordinates are zoomed, and the path is unzoomed.
            PointF pp = new PointF(pt.X / zoomFactor, pt.Y / zoomFactor);
            if (CanSize != Sizing.Height)
            {
                width = (float)Math.Abs(pp.X - m_lastPoint.X);
            }
            if (CanSize != Sizing.Width)
            {
                height = (float)Math.Abs(pp.Y - m_lastPoint.Y);
            }
            x = Math.Min(m_lastPoint.X, pp.X);
            y = Math.Min(m_lastPoint.Y, pp.Y);
            PointF tmpP = new PointF(pt.X / zoomFactor, pt.Y / zoomFactor);
            PointF[] pPoints = aliasedPath.PathPoints;

            // Moves of less than one unit along either axis, and points at or beyond the control's
            // top or left edge, change nothing.
            if (Math.Abs(tmpP.X - m_lastPoint.X) < 1 || Math.Abs(tmpP.Y - m_lastPoint.Y) < 1 || pt.X <= 0 || pt.Y <= 0)
            {
                return;
            }
            PrepareForMovingResizing();

            global::Vector2D vTmp;
            PointF newPoint;
            global::Vector2D nv;
            // Handle slots: 0, 2, 5 and 7 are the corners at path points 0, 1, 2 and 3; 1 and 6
            // are the midpoints of edges 0-1 and 2-3; 3 and 4 are the midpoints of edges 0-3 and
            // 1-2.
            switch (resizeHandle)
            {
                // Top-left corner: p2 is fixed, p0 follows the mouse, and p3 and p1 are projected
                // onto the edges from p2.
                case 0:
                    vTmp = new global::Vector2D(m_lastPoint, pPoints[3]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    pPoints[3] = newPoint;

                    pPoints[0] = tmpP;

                    vTmp = new global::Vector2D(m_lastPoint, pPoints[1]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    pPoints[1] = newPoint;
                    break;
                // Edge 0-1 midpoint: the mouse is projected onto the p3-to-p0 axis and p0 and p1
                // move by the same offset, changing height only.
                case 1:
                    vTmp = new global::Vector2D(m_lastPoint, pPoints[0]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    nv = new global::Vector2D(pPoints[0], newPoint);

                    pPoints[0] = newPoint;
                    pPoints[1] = nv.Translate(pPoints[1]);
                    break;
                case 2:
                    vTmp = new global::Vector2D(m_lastPoint, pPoints[0]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    nv = new global::Vector2D(pPoints[0], newPoint);

                    pPoints[0] = newPoint;
                    pPoints[1] = tmpP;

                    vTmp = new global::Vector2D(m_lastPoint, pPoints[2]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    pPoints[2] = newPoint;
                    break;
                case 3:
                    vTmp = new global::Vector2D(m_lastPoint, pPoints[0]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    nv = new global::Vector2D(pPoints[0], newPoint);

                    pPoints[0] = newPoint;
                    pPoints[3] = nv.Translate(pPoints[3]);
                    break;
                case 4:
                    vTmp = new global::Vector2D(m_lastPoint, pPoints[1]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    nv = new global::Vector2D(pPoints[1], newPoint);

                    pPoints[1] = newPoint;
                    pPoints[2] = nv.Translate(pPoints[2]);
                    break;
                case 5:
                    vTmp = new global::Vector2D(m_lastPoint, pPoints[1]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    nv = new global::Vector2D(pPoints[1], newPoint);

                    pPoints[1] = newPoint;
                    pPoints[2] = tmpP;

                    vTmp = new global::Vector2D(m_lastPoint, pPoints[3]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    pPoints[3] = newPoint;
                    break;
                case 6:
                    vTmp = new global::Vector2D(m_lastPoint, pPoints[3]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    nv = new global::Vector2D(pPoints[3], newPoint);

                    pPoints[3] = newPoint;
                    pPoints[2] = nv.Translate(pPoints[2]);
                    break;
                case 7:
                    vTmp = new global::Vector2D(m_lastPoint, pPoints[2]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    pPoints[2] = newPoint;

                    pPoints[3] = tmpP;

                    vTmp = new global::Vector2D(m_lastPoint, pPoints[0]);
                    newPoint = ProjectOntoAxis(m_lastPoint, vTmp, tmpP, new global::Vector2D(m_lastPoint, tmpP));
                    pPoints[0] = newPoint;
                    break;
            }
            // A result with any negative coordinate is thrown away and the shape keeps its
            // previous path.
            bool validate = ValidateObject(pPoints);
            if (validate)
            {
                ClearLayouts();
                theShape = new GraphicsPath(pPoints, aliasedPath.PathTypes, aliasedPath.FillMode);
                aliasedPath = (GraphicsPath)theShape;
                RectangleF r = aliasedPath.GetBounds();
                // Bounds follow the new path's box; the size now counts as chosen by the user, so
                // fitting to the source stops resizing it.
                base.SetBoundsFloat(r.X, r.Y, r.Width, r.Height, false, true);
                needSetSize = false;
                if (sProp)
                {
                    // The new height-to-width ratio becomes the one kept for proportional sizing.
                    _currentRatio = (float)Height / (float)Width;
                }
            }
        }

        /// <summary>
        /// True only when all four points have non-negative X and Y.
        /// </summary>
        private bool ValidateObject(PointF[] points)
        {
            for (int i = 0; i < 4; i++)
            {
                if (points[i].X < 0 || points[i].Y < 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Ends any drag and drops the drag image, so the next paint renders the cells again.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_dragResizing = m_dragMoving = false;
            m_mousedown = m_mouseMove = false;
            if (m_imageDraw != null)
            {
                m_imageDraw.Dispose();
                m_imageDraw = null;
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!IsLockObject && Selectable && Enabled)
            {
                // m_mousedown lets OnMouseMove tell a left-button drag from a hover.
                m_mousedown = true;
                Point click = new Point(e.X, e.Y);
                resizeHandle = GrabHandleFromPoint(click);
                if (resizeHandle != -1 && theShape is GraphicsPath)
                {
                    GraphicsPath aliasedPath = (GraphicsPath)theShape;
                    float zoomFactor = ZoomFactor;
                    // The fixed point is the one opposite the handle: p2 for corner 0, p3 for
                    // slots 1 and 2, p1 for slots 3 and 7, p0 for slots 4, 5 and 6, matching what
                    // DoSize keeps still.
                    switch (resizeHandle)
                    {
                        case 0:
                            m_lastPoint = aliasedPath.PathPoints[2];
                            break;
                        case 1:
                        case 2:
                            m_lastPoint = aliasedPath.PathPoints[3];
                            break;
                        case 3:
                        case 7:
                            m_lastPoint = aliasedPath.PathPoints[1];
                            break;
                        case 4:
                        case 5:
                        case 6:
                            m_lastPoint = aliasedPath.PathPoints[0];
                            break;
                    }
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// In right-to-left sheets the handles use the path returned by RTLFlipPath instead of theShape, so
        /// they sit where the mirrored shape is shown.
        /// </summary>
        private GraphicsPath GetRotateHandlePath()
        {
            GraphicsPath thePath = theShape as GraphicsPath;
            if (!IsSheetRightToLeft())
            {
                return thePath;
            }
            return RTLFlipPath(thePath);
        }

        /// <summary>
        /// Touch handles are made with half-size 15 for hit testing and returned shrunk by 10 per
        /// side for drawing.
        /// </summary>
        internal override void GetTouchHandleRectangles(RectangleF rc, ref RectangleF[] handleRectangles)
        {
            GraphicsPath thePath = GetRotateHandlePath();
            GetGrabHandleRectangles(rc, ref handleRectangles, thePath);
            if (this.Parent is ITouchStatusProvider && (this.Parent as ITouchStatusProvider).IsTouchStatus)
            {
                for (int i = 0; i < handleRectangles.Length; i++)
                {
                    RectangleF r = handleRectangles[i];
                    if (!r.IsEmpty)
                    {
                        r.Inflate(-10, -10);
                        handleRectangles[i] = r;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a resize cursor from a direction angle in degrees: near 0 or 180 gives
        /// left-right arrows, near 45 or 225 diagonal NE-SW, near 90 up-down, and the remaining
        /// bands NW-SE.
        /// </summary>
        private Cursor GetResizeCursor(double rV)
        {
            if (337.5 < rV || rV < 22.5 || (157.5 < rV && 202.5 > rV))
            {
                return Cursors.SizeWE;
            }
            if ((22.5 < rV && 67.5 > rV) || (202.5 < rV && 247.5 > rV))
            {
                return Cursors.SizeNESW;
            }
            if ((67.5 < rV && 112.5 > rV) || (202.5 < rV && 292.5 > rV))
            {
                return Cursors.SizeNS;
            }
            return Cursors.SizeNWSE;
        }

        /// <summary>
        /// Maps a grab-handle slot to a clockwise index: even values are corners at path point
        /// index/2, and odd values are edges between points (i-1)/2 and (i+1)/2, with 7 lying
        /// between point 3 and point 0. Slot 3, the midpoint of edge 0-3, maps to 7.
        /// </summary>
        private int MapHandleIndex(int handle)
        {
            if (handle == 0)
            {
                return 0;
            }
            else if (handle == 1)
            {
                return 1;
            }
            else if (handle == 2)
            {
                return 2;
            }
            else if (handle == 3)
            {
                return 7;
            }
            else if (handle == 4)
            {
                return 3;
            }
            else if (handle == 5)
            {
                return 4;
            }
            else if (handle == 6)
            {
                return 5;
            }
            return 6;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool isRightoLeft = false;
            if (this.Parent != null && this.Parent.RightToLeft == RightToLeft.Yes)
            {
                isRightoLeft = true;
            }
            base.OnMouseMove(e);
            Point clickPoint = new Point(e.X, e.Y);
            int resizeHandle1 = -1;
            // Cursor updates and dragging happen only while no resize handle is held from
            // OnMouseDown.
            if (resizeHandle == -1)
            {
                if (m_mousedown && e.Button == MouseButtons.Left)
                {
                    m_mouseMove = true;
                }
                else
                {
                    m_mouseMove = false;
                }
                Cursor newCursor = Cursor.Current;
                if (Parent != null && Parent.Cursor != null)
                {
                    newCursor = Parent.Cursor;
                }
                // Mouse processing by the parent is held back while the pointer is over this
                // shape, unless the later hit tests allow it again.
                if (Parent is IWindowlessChildSupport)
                {
                    ((IWindowlessChildSupport)Parent).SkipMouseProcessing = true;
                }
                resizeHandle1 = GrabHandleFromPoint(clickPoint);
                RectangleF[] rc = new RectangleF[8];
                GetGrabHandleRectangles(base.RectangleF, ref rc);
                float zf = ZoomFactor;

                // During rotation no resize cursor is shown.
                if (rotating != 0)
                {
                    resizeHandle1 = -1;
                }

                if (resizeHandle1 != -1)
                {
                    int i = MapHandleIndex(resizeHandle1);

                    GraphicsPath aliasedPath = GetRotateHandlePath();
                    PointF[] pPoints = aliasedPath.PathPoints;

                    // Corner handle: the cursor follows the bisector of the two edges meeting
                    // there, with Y flipped into math orientation, so a rotated corner gets a
                    // matching diagonal arrow.
                    if (i % 2 == 0)
                    {
                        int cursorIndex = i / 2;
                        PointF ps = pPoints[cursorIndex];
                        PointF ps1 = pPoints[((cursorIndex - 1) < 0 ? 3 : (cursorIndex - 1))];
                        PointF ps2 = pPoints[((cursorIndex + 1) > 3 ? 0 : (cursorIndex + 1))];

                        global::Vector2D cv = global::Vector2D.FromPointsFlippedY(ps1, ps);
                        global::Vector2D cv1 = global::Vector2D.FromPointsFlippedY(ps2, ps);

                        cv = cv.Normalized;
                        cv1 = cv1.Normalized;

                        global::Vector2D cv2 = cv + cv1;
                        cv2 = cv2.Normalized;
                        double rV = cv2.Angle();
                        newCursor = GetResizeCursor(rV);
                    }
                    else
                    {
                        // Edge handle: the cursor follows the edge's perpendicular, which is the
                        // direction that handle drags in.
                        int cursorIndex1 = (i - 1) / 2;
                        int cursorIndex2 = i == 7 ? 0 : ((i + 1) / 2);

                        PointF ps = pPoints[cursorIndex1];
                        PointF ps1 = pPoints[cursorIndex2];

                        global::Vector2D cv = global::Vector2D.FromPointsFlippedY(ps, ps1);
                        global::Vector2D cv1 = cv.Perpendicular;
                        cv1 = cv1.Normalized;

                        double rV = cv1.Angle();
                        newCursor = GetResizeCursor(rV);
                    }

                    Cursor.Current = newCursor;
                    if (Parent != null) Parent.Cursor = newCursor;
                }
                else if (rotating == 0)
                {
                    // The rotate handle is tested in zoomed coordinates because the mouse point is
                    // zoomed.
                    Rectangle r_shape = zf != 1 ? Rectangle.Round(zoomedRectangle) : Rectangle;
                    if (CanRotate && GetRotateHandleRectangle(r_shape).Contains(clickPoint))
                    {
                        newCursor = global::SpreadResources.CursorLoader.GetRotateCursor();
                    }
                    else if (!this.IsLockObject && CanMove != Moving.None)
                    {
                        // Over a transparent part of the shape the parent's cursor is kept and the
                        // parent handles the mouse.
                        if (this.HitTestTransparentShape(clickPoint, true, null) == false)
                        {
                            if (this.Parent != null && this.Parent.Cursor != null)
                            {
                                newCursor = this.Parent.Cursor;
                            }
                            else
                            {
                                newCursor = Cursors.Default;
                            }

                            if (Parent is IWindowlessChildSupport)
                            {
                                ((IWindowlessChildSupport)Parent).SkipMouseProcessing = false;
                            }
                        }
                        else if (Parent is IWindowlessChildSupport)
                        {
                            ((IWindowlessChildSupport)Parent).SkipMouseProcessing = true;
                            newCursor = Parent.Cursor;
                        }
                    }
                    else
                    {
                        if (Parent != null && Parent.Cursor != null)
                        {
                            newCursor = Parent.Cursor;
                        }
                        else
                        {
                            newCursor = Cursors.Default;
                        }
                        if (Parent is IWindowlessChildSupport)
                        {
                            ((IWindowlessChildSupport)Parent).SkipMouseProcessing = false;
                        }
                    }
                }
                // If the left button was released outside this shape, the drag ends as if a mouse
                // up had arrived.
                if (Control.MouseButtons != MouseButtons.Left)
                {
                    OnMouseUp(e);
                }

                if (IsLockObject == false && Parent != null)
                {
                    // Size, rotate and move happen only during a drag or while the parent holds
                    // mouse capture, and only the first one that applies runs.
                    if (m_dragResizing || m_dragMoving || Rotating || Parent.Capture)
                    {
                        if (resizeHandle != -1 && CanSize != Sizing.None)
                        {
                            DoSize(resizeHandle, clickPoint);
                            return;
                        }
                        if (rotating != 0)
                        {
                            DoRotate(clickPoint);
                            return;
                        }
                        if (CanMove != Moving.None && !clickPt.IsEmpty)
                        {
                            DoMove(clickPoint);
                            Cursor.Current = Cursors.SizeAll;
                            Parent.Cursor = Cursors.SizeAll;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Grab-handle rectangles built from the current path, so they follow rotation.
        /// </summary>
        internal override void GetGrabHandleRectangles(RectangleF rc, ref RectangleF[] gripRectangles)
        {
            GraphicsPath gp = theShape as GraphicsPath;
            GetGrabHandleRectangles(rc, ref gripRectangles, gp);
        }

        /// <summary>
        /// Fills eight slots from the path points (see DoSize for the slot layout) as squares of
        /// half-size HandleRadius, or 15 on touch, then empties slots that the sizing mode, the
        /// Anchor bits or proportional sizing disallow. A locked shape gets eight empty slots.
        /// </summary>
        private void GetGrabHandleRectangles(RectangleF rc, ref RectangleF[] gripRectangles, GraphicsPath gp)
        {
            if (!this.IsLockObject)
            {
                if (gp == null)
                {
                    return;
                }
                float delta = PSObject.HandleRadius;
                if (this.Parent is ITouchStatusProvider && (this.Parent as ITouchStatusProvider).IsTouchStatus)
                {
                    delta = 15;
                }

                List<RectangleF> r2 = new List<RectangleF>();
                PointF[] p = gp.PathPoints;
                foreach (PointF po in p)
                {
                    r2.Add(new RectangleF(po.X - delta, po.Y - delta, delta * 2, delta * 2));
                }
                gripRectangles[0] = r2[0];
                gripRectangles[1] = RectangleF.Empty;
                gripRectangles[2] = r2[1];
                gripRectangles[3] = RectangleF.Empty;
                gripRectangles[4] = RectangleF.Empty;
                gripRectangles[5] = r2[2];
                gripRectangles[6] = RectangleF.Empty;
                gripRectangles[7] = r2[3];

                // When height may change, handles appear on the midpoints of edges 0-1 and 2-3,
                // which move along the height axis.
                if (CanSize != Sizing.Width)
                {
                    PointF ap1 = new PointF((p[0].X + p[1].X) / 2, (p[1].Y + p[0].Y) / 2);
                    PointF ap2 = new PointF((p[2].X + p[3].X) / 2, (p[2].Y + p[3].Y) / 2);
                    gripRectangles[1] = new RectangleF(ap1.X - delta, ap1.Y - delta, delta * 2, delta * 2);
                    gripRectangles[6] = new RectangleF(ap2.X - delta, ap2.Y - delta, delta * 2, delta * 2);
                }

                // When width may change, handles appear on the midpoints of edges 0-3 and 1-2.
                if (CanSize != Sizing.Height)
                {
                    PointF ap1 = new PointF((p[0].X + p[3].X) / 2, (p[0].Y + p[3].Y) / 2);
                    PointF ap2 = new PointF((p[1].X + p[2].X) / 2, (p[1].Y + p[2].Y) / 2);
                    gripRectangles[3] = new RectangleF(ap1.X - delta, ap1.Y - delta, delta * 2, delta * 2);
                    gripRectangles[4] = new RectangleF(ap2.X - delta, ap2.Y - delta, delta * 2, delta * 2);
                }

                // Sizing along one axis only removes all corner handles.
                if (CanSize == Sizing.Width || CanSize == Sizing.Height)
                {
                    gripRectangles[0] = RectangleF.Empty;
                    gripRectangles[2] = RectangleF.Empty;
                    gripRectangles[5] = RectangleF.Empty;
                    gripRectangles[7] = RectangleF.Empty;
                }
                // Each Anchor bit removes the three handles on one side: bit 2 slots 0-1-2, bit 8
                // slots 5-6-7, bit 1 slots 0-3-5, bit 4 slots 2-4-7.
                if (((int)Anchor & 2) != 0)
                {
                    gripRectangles[0] = RectangleF.Empty;
                    gripRectangles[1] = RectangleF.Empty;
                    gripRectangles[2] = RectangleF.Empty;
                }

                if (((int)Anchor & 8) != 0)
                {
                    gripRectangles[5] = RectangleF.Empty;
                    gripRectangles[6] = RectangleF.Empty;
                    gripRectangles[7] = RectangleF.Empty;
                }

                if (((int)Anchor & 1) != 0)
                {
                    gripRectangles[0] = RectangleF.Empty;
                    gripRectangles[3] = RectangleF.Empty;
                    gripRectangles[5] = RectangleF.Empty;
                }

                if (((int)Anchor & 4) != 0)
                {
                    gripRectangles[2] = RectangleF.Empty;
                    gripRectangles[4] = RectangleF.Empty;
                    gripRectangles[7] = RectangleF.Empty;
                }

                // Proportional sizing removes corner slots 0 and 2.
                if (SizeProportional)
                {
                    gripRectangles[0] = RectangleF.Empty;
                    gripRectangles[2] = RectangleF.Empty;
                }
            }
            else
            {
                gripRectangles[0] = RectangleF.Empty;
                gripRectangles[1] = RectangleF.Empty;
                gripRectangles[2] = RectangleF.Empty;
                gripRectangles[3] = RectangleF.Empty;
                gripRectangles[4] = RectangleF.Empty;
                gripRectangles[5] = RectangleF.Empty;
                gripRectangles[6] = RectangleF.Empty;
                gripRectangles[7] = RectangleF.Empty;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Left
        {
            get { return base.Left; }
            // Any explicit position stops FitShapeToDataSource from moving the shape onto the
            // range's position.
            set
            {
                base.Left = value;
                this.m_needSetLoc = false;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Top
        {
            get { return base.Top; }
            set
            {
                base.Top = value;
                this.m_needSetLoc = false;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Width
        {
            get { return base.Width; }
            // An explicit size on a shape attached to a sheet stops the automatic sizing; before a
            // sheet is attached the flag stays set.
            set
            {
                base.Width = value;
                if (this.m_sheet != null)
                {
                    needSetSize = false;
                }
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Height
        {
            get { return base.Height; }
            set
            {
                base.Height = value;
                if (this.m_sheet != null)
                {
                    needSetSize = false;
                }
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size Size
        {
            get { return base.Size; }
            set
            {
                base.Size = value;
                if (this.m_sheet != null)
                {
                    needSetSize = false;
                }
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Point Location
        {
            get { return base.Location; }
            set
            {
                base.Location = value;
                this.m_needSetLoc = false;
            }
        }

        /// <summary>
        /// Layouts count as ready only when all three exist and were built for the current
        /// right-to-left direction.
        /// </summary>
        private bool LayoutCreated
        {
            get
            {
                return rowLayouts != null && columnLayouts != null && spanLayout != null && (IsSheetRightToLeft() == m_isRightToLeft);
            }
        }

        /// <summary>
        /// Copy of the range widened to cover any spans it touches; null for a null range or one
        /// with no rows and no columns.
        /// </summary>
        private FarPoint.Win.Spread.Chart.SheetCellRange GetCorrectedRange(FarPoint.Win.Spread.Chart.SheetCellRange cellsDataSource)
        {
            FarPoint.Win.Spread.Chart.SheetCellRange cellRange = null;
            if (cellsDataSource != null)
            {
                if (cellsDataSource.ColumnCount > 0 || cellsDataSource.RowCount > 0)
                {
                    FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(cellsDataSource.Row, cellsDataSource.Column, cellsDataSource.RowCount, cellsDataSource.ColumnCount);
                    range = cellsDataSource.SheetView.ExpandToSpans(range, false);
                    cellRange = new FarPoint.Win.Spread.Chart.SheetCellRange(cellsDataSource.SheetView, range.Row, range.Column, range.RowCount, range.ColumnCount);
                }
            }
            return cellRange;
        }

        internal void RefreshSourceRange()
        {
            this.m_capturedSource = GetCorrectedRange(this.m_referedCellRange);
        }

        /// <summary>
        /// Redraws diagonal lines for the changed cells, only for the hosting sheet with diagonals
        /// enabled, a non-grouped model, axes not being updated, and a built diagonal model.
        /// </summary>
        private void UpdateDiagonalLines(SheetView sheetView, int rowIndex, int rowCount, int columnIndex, int columnCount)
        {
            if (this.m_sheet == sheetView && sheetView != null && sheetView.EnableDiagonalLine && !(sheetView.DataModel is FarPoint.Win.Spread.Model.IGroupSupport) && !sheetView.isUpdatingAxes && diagonalLineDrawModel != null)
            {
                global::CellRenderContext.DrawDiagonalLines(diagonalLineDrawModel, sheetView, rowLayouts, rowIndex, rowCount, columnIndex, columnCount, zoomFactorDpiEffect, null, IsSheetRightToLeft());
            }
        }

        internal void ResetLayout(bool recalculateLayout)
        {
            UpdateLayoutIfNeeded(recalculateLayout, null, -1, -1, -1, -1);
        }

        /// <summary>
        /// A forced reset, or a change in the source range's pixel size, clears the layouts, stores
        /// the new picture size and refits the shape; otherwise only diagonal lines of the changed
        /// cells are redrawn.
        /// </summary>
        internal void UpdateLayoutIfNeeded(bool recalculateLayout, SheetView sheetView, int rowIndex, int rowCount, int columnIndex, int columnCount)
        {
            Size newSize = GetSizeForLayout();
            if (recalculateLayout || (newSize.Width != m_pictureSize.Width) || (newSize.Height != m_pictureSize.Height))
            {
                ClearLayouts();
                this.m_pictureSize = newSize;
                FitShapeToDataSource();
                return;
            }
            if (sheetView != null)
            {
                UpdateDiagonalLines(sheetView, rowIndex, rowCount, columnIndex, columnCount);
            }
        }

        /// <summary>
        /// zoomFactorDpiEffect goes back to 1 and sizeForLayouts to empty, so a missing layout is
        /// detected and rebuilt at the next use.
        /// </summary>
        private void ClearLayouts()
        {
            this.spanLayout = null;
            this.rowLayouts = null;
            this.columnLayouts = null;
            this.diagonalLineDrawModel = null;
            this.zoomFactorDpiEffect = 1;
            this.sizeForLayouts = Size.Empty;
        }

        /// <summary>
        /// Builds row, column, diagonal and span layouts for the captured source at zoomFactor,
        /// then sets sizeForLayouts from the end of the last row and of the outermost column, at
        /// least 1x1.
        /// </summary>
        private void CreateNeededLayouts(float zoomFactor)
        {
            ClearLayouts();
            if (this.m_capturedSource != null)
            {
                SheetView sheet = this.m_capturedSource.SheetView;
                if (sheet != null)
                {
                    RalraNo spread = sheet.RalraNo;
                    if (spread != null)
                    {
                        this.rowLayouts = CreateRowLayoutCollection(sheet, this.m_capturedSource.Row, this.m_capturedSource.RowCount, zoomFactor);
                        this.columnLayouts = CreateColumnLayoutCollection(sheet, this.m_capturedSource.Column, this.m_capturedSource.ColumnCount, zoomFactor);
                        this.diagonalLineDrawModel = CreateDiagonalLineDrawModel(sheet, zoomFactor, this.rowLayouts);
                        this.zoomFactorDpiEffect = zoomFactor;
                        // A measuring graphics of the workbook serves the span layout's text
                        // measurement and is released right after.
                        GrapeCity.Native.WindowsGraphics win = GrapeCity.Native.WindowsGraphics.GetMeasuringGraphics(spread.Workbook);
                        global::SpreadCellPainter painter = new global::SpreadCellPainter(win, null, sheet, spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
                        this.spanLayout = CreateSpanLayout(painter, sheet, this.m_capturedSource.Row, this.m_capturedSource.Column, this.m_capturedSource.RowCount, this.m_capturedSource.ColumnCount, this.rowLayouts, this.columnLayouts, zoomFactor, this.diagonalLineDrawModel);
                        win.Dispose();
                        this.m_isRightToLeft = IsSheetRightToLeft();

                        // In right-to-left layouts the first column segment lies rightmost, so its
                        // end gives the total width.
                        if (columnLayouts.Count > 0)
                        {
                            if (this.m_isRightToLeft)
                            {
                                sizeForLayouts.Width = columnLayouts[0].Start + columnLayouts[0].Width;
                            }
                            else
                            {
                                sizeForLayouts.Width = columnLayouts[columnLayouts.Count - 1].Start + columnLayouts[columnLayouts.Count - 1].Width;
                            }
                        }
                        if (rowLayouts.Count > 0)
                        {
                            // The last row's start plus its height plus its trailing preview
                            // height gives the total height.
                            sizeForLayouts.Height = rowLayouts[rowLayouts.Count - 1].Start + rowLayouts[rowLayouts.Count - 1].Count + rowLayouts[rowLayouts.Count - 1].Trailing;
                        }
                        if (sizeForLayouts.Width < 1)
                        {
                            sizeForLayouts.Width = 1;
                        }
                        if (sizeForLayouts.Height < 1)
                        {
                            sizeForLayouts.Height = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Diagonal-line map only when the sheet enables diagonal lines and its model does not
        /// support grouping; null otherwise.
        /// </summary>
        private global::CellRenderContext CreateDiagonalLineDrawModel(SheetView sheetView, float zoomFactor, global::RowSegmentList rowLayouts)
        {
            if (sheetView.EnableDiagonalLine && !(sheetView.DataModel is FarPoint.Win.Spread.Model.IGroupSupport))
            {
                return global::CellRenderContext.CreateDiagonalLineMap(sheetView, null, null, rowLayouts, null, zoomFactor, IsSheetRightToLeft());
            }
            return null;
        }

        /// <summary>
        /// One band per row, with the start offset accumulating row height plus any preview height,
        /// all zoomed and truncated. At zoom 1.5 with rows of 20 and a visible preview of 10, row 0
        /// starts at 0 with height 30 and preview 15, and row 1 starts at 45.
        /// </summary>
        private global::RowSegmentList CreateRowLayoutCollection(SheetView view, int firstViewRow, int rowCount, float zoomFactor)
        {
            global::RowSegmentList result = new global::RowSegmentList();
            int modelRow = view.RowCount;

            int num = 0;
            int rowHeight = 0;
            int previewHeight = 0;
            int num2 = firstViewRow;
            while (num2 < firstViewRow + rowCount)
            {
                rowHeight = (int)(view.GetRowHeight(num2) * zoomFactor);
                // Rows of zero height get no preview band.
                if (view.PreviewRowInfo.Visible && rowHeight != 0)
                {
                    previewHeight = (int)(view.PreviewRowInfo.Height * zoomFactor);
                    result.Add(new global::BandRange(num2, num, rowHeight, previewHeight));
                    num += previewHeight;
                }
                else
                {
                    result.Add(new global::BandRange(num2, num, rowHeight));
                }
                num2++;
                num += rowHeight;
            }
            return result;
        }

        /// <summary>
        /// One segment per column, zoomed and doubled when formulas are displayed; in right-to-left
        /// sheets the starts are mirrored. Widths 64 and 80 start at 0 and 64, or at 80 and 0 when
        /// mirrored.
        /// </summary>
        private global::ColumnSegmentList CreateColumnLayoutCollection(SheetView view, int firstViewColumn, int columnCount, float zoomFactor)
        {
            global::ColumnSegmentList columnLayoutModel = new global::ColumnSegmentList();
            int modelColumn = view.ColumnCount;

            int num = 0;
            int width;

            int displayFormulaMultiple = view.Worksheet.View.DisplayFormulas ? 2 : 1;
            for (int viewCol = firstViewColumn; viewCol < firstViewColumn + columnCount; viewCol++)
            {
                width = (int)(view.GetColumnWidth(viewCol) * zoomFactor * displayFormulaMultiple);
                columnLayoutModel.Add(new global::ColumnSegment(viewCol, num, width));
                num += width;
            }
            if (IsSheetRightToLeft() && columnLayoutModel != null && columnLayoutModel.Count > 0)
            {
                global::ColumnSegmentList newcolumnLayoutModel = new global::ColumnSegmentList();
                int count = columnLayoutModel.Count;
                int totolWidth = columnLayoutModel[count - 1].Start + columnLayoutModel[count - 1].Width;
                for (int i = 0; i < count; i++)
                {
                    global::ColumnSegment layout = columnLayoutModel[i];
                    newcolumnLayoutModel.Add(new global::ColumnSegment(layout.Index, totolWidth - layout.Start - layout.Width, layout.Width));
                }
                columnLayoutModel = newcolumnLayoutModel;
            }
            return columnLayoutModel;
        }

        /// <summary>
        /// Collects three kinds of cell span info relative to the first layout cell: sheet spans,
        /// merges computed from the merge policies, and text overflow regions. Cells that begin
        /// left of or above the range get negative offsets, and right-to-left positions are
        /// mirrored.
        /// </summary>
        private global::CellLayout CreateSpanLayout(global::SpreadCellPainter painter, SheetView view, int firstViewRow, int firstViewColumn, int rowCount, int columnCount, global::RowSegmentList rowLayouts, global::ColumnSegmentList columnLayouts, float zoomFactor, global::CellRenderContext renderContext)
        {
            // When any row or column has a view index set, sheet spans are left out and overflow
            // regions are not checked against them.
            bool hasAnyViewIndexSet = view.Models.IsAnyColumnViewIndexSet() || view.Models.IsAnyRowViewIndexSet();
            FarPoint.Win.Spread.Model.ISheetSpanModel spanModel = view.Models.Span;
            FarPoint.Win.Spread.Model.ISheetSpanModel mergeSpanModel = new FarPoint.Win.Spread.Model.DefaultSheetSpanModel();
            global::CellIterator overflowCells = new global::CellIterator();
            global::CellLayout result = new global::CellLayout();
            bool canOverflow = false;
            global::RowSegmentList[] rowLayoutPanes = new global::RowSegmentList[1];
            global::ColumnSegmentList[] columnLayoutPanes = new global::ColumnSegmentList[1];
            global::CellLayout[,] paneLayouts = new global::CellLayout[1, 1];
            // Defaults used when the sheet has no containing view: no overflow and a maximum
            // overflow width of 1200.
            int maxOverflowWidth = 1200;
            Font viewFont = Control.DefaultFont;
            bool rightToLeft = IsSheetRightToLeft();
            int displayFormulaMultiple = view.Worksheet.View.DisplayFormulas ? 2 : 1;
            if (view.ContainingViews.Length != 0)
            {
                canOverflow = view.ContainingViews[0].AllowCellOverflow;
                maxOverflowWidth = view.ContainingViews[0].GetMaximumCellOverflowWidth();
                viewFont = view.ContainingViews[0].Owner.Font;
            }

            if (rowLayouts.Count > 0 && columnLayouts.Count > 0)
            {
                int topRow = rowLayouts[0].Origin;
                int leftColumn = columnLayouts[0].Index;
                int bottomRow = rowLayouts[rowLayouts.Count - 1].Origin;
                int rightColumn = columnLayouts[columnLayouts.Count - 1].Index;

                // Merges are built into a separate temporary span model, leaving the sheet's own
                // spans unchanged.
                CreateRowMergeSpans(view, mergeSpanModel, topRow, leftColumn, bottomRow, rightColumn);
                CreateColumnMergeSpans(view, mergeSpanModel, topRow, leftColumn, bottomRow, rightColumn);
                if (canOverflow)
                {
                    FindOverflowCells(painter, view, overflowCells, topRow, leftColumn, bottomRow, rightColumn, mergeSpanModel, 0, 0, ref paneLayouts, ref rowLayoutPanes, ref columnLayoutPanes, maxOverflowWidth, viewFont, renderContext);
                }

                int left = columnLayouts[0].Start;
                int top = rowLayouts[0].Start;

                if (!hasAnyViewIndexSet)
                {
                    IEnumerator enumerator = spanModel.GetEnumerator(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1);
                    while (enumerator.MoveNext())
                    {
                        FarPoint.Win.Spread.Model.CellRange span = (FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
                        if (span.Intersects(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1))
                        {
                            if (view.PreviewRowInfo.Visible)
                            {
                                // With preview rows showing, a span is cut to its first row.
                                span = new FarPoint.Win.Spread.Model.CellRange(span.Row, span.Column, 1, span.ColumnCount);
                            }
                            int x = left;
                            int y = top;
                            int width = 0;
                            int height = 0;
                            // x starts at the first layout column and moves left for each column a
                            // span begins before it; with leftColumn 3, a span at column 1 and
                            // widths 64, x is -128.
                            for (int col = span.Column; col < leftColumn; col++)
                            {
                                x -= (int)(view.GetColumnWidth(col) * zoomFactor * displayFormulaMultiple);
                            }
                            for (int col = leftColumn; col < span.Column; col++)
                            {
                                x += (int)(view.GetColumnWidth(col) * zoomFactor * displayFormulaMultiple);
                            }
                            for (int row = span.Row; row < topRow; row++)
                            {
                                y -= (int)(view.GetRowHeightWithPreview(row) * zoomFactor);
                            }
                            for (int row = topRow; row < span.Row; row++)
                            {
                                y += (int)(view.GetRowHeightWithPreview(row) * zoomFactor);
                            }
                            // A span's width and height stop at the sheet's last column and row.
                            for (int col = span.Column; col < span.Column + span.ColumnCount && col < view.ColumnCount; col++)
                            {
                                width += (int)(view.GetColumnWidth(col) * zoomFactor * displayFormulaMultiple);
                            }
                            for (int row = span.Row; row < span.Row + span.RowCount && row < view.RowCount; row++)
                            {
                                height += (int)(view.GetRowHeight(row) * zoomFactor);
                            }
                            if (rightToLeft)
                            {
                                // Mirrors x across the layout: with columns of 64 and 80 right to
                                // left, the first segment starts at 80, so a span on the second
                                // column at x=144, width 80, lands at 80*2+64-144-80 = 0.
                                result.Add(new global::CellSpanInfo(span.Row, span.Column, span.RowCount, span.ColumnCount, 2 * columnLayouts[0].Start + columnLayouts[0].Width - x - width, y, width, height));
                            }
                            else
                            {
                                result.Add(new global::CellSpanInfo(span.Row, span.Column, span.RowCount, span.ColumnCount, x, y, width, height));
                            }
                        }
                    }
                }

                // Merges are added with mode 1, and overflow regions below with mode 2.
                IEnumerator mergeEnumerator = mergeSpanModel.GetEnumerator(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1);
                while (mergeEnumerator.MoveNext())
                {
                    FarPoint.Win.Spread.Model.CellRange span = (FarPoint.Win.Spread.Model.CellRange)mergeEnumerator.Current;
                    if (span.Intersects(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1))
                    {
                        if (view.PreviewRowInfo.Visible)
                        {
                            span = new FarPoint.Win.Spread.Model.CellRange(span.Row, span.Column, 1, span.ColumnCount);
                        }
                        int x = left;
                        int y = top;
                        int width = 0;
                        int height = 0;
                        for (int col = span.Column; col < leftColumn; col++)
                        {
                            x -= (int)(view.GetColumnWidth(col) * zoomFactor * displayFormulaMultiple);
                        }
                        for (int col = leftColumn; col < span.Column; col++)
                        {
                            x += (int)(view.GetColumnWidth(col) * zoomFactor * displayFormulaMultiple);
                        }
                        for (int row = span.Row; row < topRow; row++)
                        {
                            y -= (int)(view.GetRowHeightWithPreview(row) * zoomFactor);
                        }
                        for (int row = topRow; row < span.Row; row++)
                        {
                            y += (int)(view.GetRowHeightWithPreview(row) * zoomFactor);
                        }
                        for (int col = span.Column; col < span.Column + span.ColumnCount; col++)
                        {
                            width += (int)(view.GetColumnWidth(col) * zoomFactor * displayFormulaMultiple);
                        }
                        for (int row = span.Row; row < span.Row + span.RowCount; row++)
                        {
                            height += (int)(view.GetRowHeight(row) * zoomFactor);
                        }
                        if (rightToLeft)
                        {
                            result.Add(new global::CellSpanInfo(span.Row, span.Column, span.RowCount, span.ColumnCount, 2 * columnLayouts[0].Start + columnLayouts[0].Width - x - width, y, width, height, span.Row, span.Column, 1, -1, -1, -1, -1, -1, -1));
                        }
                        else
                        {
                            result.Add(new global::CellSpanInfo(span.Row, span.Column, span.RowCount, span.ColumnCount, x, y, width, height, span.Row, span.Column, 1, -1, -1, -1, -1, -1, -1));
                        }
                    }
                }

                IEnumerator overflowEnumerator = overflowCells.GetEnumerator(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1);
                while (overflowEnumerator.MoveNext())
                {
                    global::ExtendedCellRange region = (global::ExtendedCellRange)overflowEnumerator.Current;
                    if (!hasAnyViewIndexSet)
                    {
                        // Reaching an overflow region whose cell lies inside a sheet span it does
                        // not start ends the overflow loop.
                        FarPoint.Win.Spread.Model.CellRange spanTemp = spanModel.Find(region.Row, region.Column);
                        if (spanTemp != null && (spanTemp.Row != region.Row || spanTemp.Column != region.Column))
                        {
                            break;
                        }
                    }
                    if (region.Intersects(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1))
                    {
                        int x = left;
                        int y = top;
                        int width = 0;
                        int height = 0;
                        for (int col = region.Column; col < leftColumn; col++)
                        {
                            x -= (int)(view.GetColumnWidth(col) * zoomFactor * displayFormulaMultiple);
                        }
                        for (int col = leftColumn; col < region.Column; col++)
                        {
                            x += (int)(view.GetColumnWidth(col) * zoomFactor * displayFormulaMultiple);
                        }
                        for (int row = region.Row; row < topRow; row++)
                        {
                            y -= (int)(view.GetRowHeightWithPreview(row) * zoomFactor);
                        }
                        for (int row = topRow; row < region.Row; row++)
                        {
                            // Row offsets inside the range come from the built row bands.
                            global::BandRange rowLayout = rowLayouts[row - topRow];
                            if (rowLayout != null)
                            {
                                y += rowLayout.Count;
                            }
                            else
                            {
                                y += (int)(view.GetRowHeightWithPreview(row) * zoomFactor);
                            }
                        }
                        for (int col = region.Column; col < region.Column + region.ColumnCount; col++)
                        {
                            width += (int)(view.GetColumnWidth(col) * zoomFactor * displayFormulaMultiple);
                        }
                        for (int row = region.Row; row < region.Row + region.RowCount; row++)
                        {
                            height += (int)(view.GetRowHeight(row) * zoomFactor);
                        }
                        if (rightToLeft)
                        {
                            result.Add(new global::CellSpanInfo(region.Row, region.Column, region.RowCount, region.ColumnCount, 2 * columnLayouts[0].Start + columnLayouts[0].Width - x - width, y, width, height, region.ViewColumn, region.ViewRow, 2, -1, -1, -1, -1, -1, -1));
                        }
                        else
                        {
                            result.Add(new global::CellSpanInfo(region.Row, region.Column, region.RowCount, region.ColumnCount, x, y, width, height, region.ViewColumn, region.ViewRow, 2, -1, -1, -1, -1, -1, -1));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds vertical merges: runs of equal non-empty text down a column whose merge policy is
        /// not None. The start moves left past Restricted columns so their left neighbour can be
        /// checked, and runs that cross the top row are followed upward to their real start. Texts
        /// A, A, A, B in rows 0 to 3 give a three-row merge at row 0, and scanning resumes at row
        /// 3.
        /// </summary>
        private void MergeCellsByColumnPolicy(SheetView view, FarPoint.Win.Spread.Model.ISheetSpanModel spanModel, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            for (; leftColumn > 0; leftColumn--)
            {
                FarPoint.Win.Spread.Model.MergePolicy mergePolicy = view.Models.ColumnAxis.GetMergePolicy(view.GetModelColumnFromViewColumn(leftColumn));
                if (mergePolicy == FarPoint.Win.Spread.Model.MergePolicy.None || mergePolicy == FarPoint.Win.Spread.Model.MergePolicy.Always)
                {
                    break;
                }
            }
            for (int column = leftColumn; column <= rightColumn; column++)
            {
                FarPoint.Win.Spread.Model.MergePolicy policy = view.Models.ColumnAxis.GetMergePolicy(view.GetModelColumnFromViewColumn(column));
                if (policy == FarPoint.Win.Spread.Model.MergePolicy.None)
                {
                    continue;
                }

                int startRow = topRow;
                // An equal text above the top row extends the run upward, stopping at an empty
                // cell, a different text or an existing span.
                string text = view.GetText(topRow, column);
                if (text != null && text.Length > 0)
                {
                    startRow = topRow;
                    for (; startRow > 0; startRow--)
                    {
                        string text1 = view.GetText(startRow - 1, column);
                        if (text1 == null || text1.Length == 0 || !text.Equals(text1))
                        {
                            break;
                        }
                        if (column > 0)
                        {
                            FarPoint.Win.Spread.Model.CellRange span = view.Models.Span.Find(startRow - 1, column);
                            if (span == null)
                            {
                                span = spanModel.Find(startRow - 1, column);
                            }
                            if (span != null)
                            {
                                break;
                            }
                        }
                    }
                }
                int mergeRangeRowCount = 0;
                // Each step skips past the run just measured: the run's extra row count plus one.
                for (; startRow <= bottomRow; startRow += mergeRangeRowCount + 1)
                {
                    FarPoint.Win.Spread.Model.CellRange tempRegion = view.Models.Span.Find(startRow, column);
                    if (tempRegion == null)
                    {
                        tempRegion = spanModel.Find(startRow, column);
                    }
                    // Cells already inside a sheet span or an earlier merge are not merged again.
                    if (tempRegion != null)
                    {
                        mergeRangeRowCount = 0;
                        continue;
                    }
                    // A cell whose text cannot be read is treated as empty.
                    try
                    {
                        text = view.GetText(startRow, column);
                    }
                    catch
                    {
                        text = null;
                    }
                    if (text == null || text.Length == 0)
                    {
                        mergeRangeRowCount = 0;
                        continue;
                    }
                    // Under the Restricted policy a cell merges only when the cell to its left is
                    // itself merged.
                    if (policy == FarPoint.Win.Spread.Model.MergePolicy.Restricted && column > 0)
                    {
                        tempRegion = spanModel.Find(startRow, column - 1);
                        if (tempRegion == null)
                        {
                            mergeRangeRowCount = 0;
                            continue;
                        }
                    }
                    FarPoint.Win.Spread.Model.CellRange originalTempRange = null;
                    mergeRangeRowCount = 0;
                    // A run may continue below bottomRow up to the sheet's last row, so the merge
                    // has its full height.
                    for (; startRow + mergeRangeRowCount + 1 < view.RowCount; mergeRangeRowCount++)
                    {
                        string text1 = view.GetText(startRow + mergeRangeRowCount + 1, column);
                        if (text1 == null || text1.Length == 0 || !text.Equals(text1))
                        {
                            break;
                        }
                        if (column >= 0)
                        {
                            originalTempRange = view.Models.Span.Find(startRow + mergeRangeRowCount + 1, column);
                            if (originalTempRange == null)
                            {
                                originalTempRange = spanModel.Find(startRow + mergeRangeRowCount + 1, column);
                            }
                            if (originalTempRange != null)
                            {
                                break;
                            }
                        }
                        // Under Restricted, the run stops where the left neighbour's merge
                        // changes, so it never crosses a boundary of the column to its left.
                        if (policy == FarPoint.Win.Spread.Model.MergePolicy.Restricted && column > 0)
                        {
                            originalTempRange = spanModel.Find(startRow + mergeRangeRowCount + 1, column - 1);
                            if (originalTempRange == null || tempRegion == null || !originalTempRange.Equals(tempRegion))
                            {
                                break;
                            }
                        }
                    }
                    if (mergeRangeRowCount > 0)
                    {
                        // Only runs of two or more rows become merges.
                        spanModel.Add(startRow, column, mergeRangeRowCount + 1, 1);
                    }
                }
            }
        }

        private void CreateColumnMergeSpans(SheetView view, FarPoint.Win.Spread.Model.ISheetSpanModel spanModel, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            MergeCellsByColumnPolicy(view, spanModel, topRow, leftColumn, bottomRow, rightColumn);
        }

        /// <summary>
        /// Horizontal counterpart of MergeCellsByColumnPolicy: runs of equal non-empty text along
        /// rows whose merge policy is not None, with Restricted rows needing the row above to be
        /// merged.
        /// </summary>
        private void MergeCellsByRowPolicy(SheetView view, FarPoint.Win.Spread.Model.ISheetSpanModel spanModel, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            for (; topRow > 0; topRow--)
            {
                FarPoint.Win.Spread.Model.MergePolicy mergePolicy = view.Models.RowAxis.GetMergePolicy(view.GetModelRowFromViewRow(topRow));
                if (mergePolicy == FarPoint.Win.Spread.Model.MergePolicy.None || mergePolicy == FarPoint.Win.Spread.Model.MergePolicy.Always)
                {
                    break;
                }
            }
            for (int viewRowIndex = topRow; viewRowIndex <= bottomRow; viewRowIndex++)
            {
                FarPoint.Win.Spread.Model.MergePolicy policy = view.Models.RowAxis.GetMergePolicy(view.GetModelRowFromViewRow(viewRowIndex));
                if (policy == FarPoint.Win.Spread.Model.MergePolicy.None)
                {
                    continue;
                }

                // Scanning starts at column 0 when the left edge cell is empty; otherwise it moves
                // left while the text repeats, to find a run crossing the left edge.
                int column = 0;
                string text = view.GetText(viewRowIndex, leftColumn);
                if (text != null && text.Length > 0)
                {
                    column = leftColumn;
                    for (; column > 0; column--)
                    {
                        string text1 = view.GetText(viewRowIndex, column - 1);
                        if (text1 == null || text1.Length == 0 || !text.Equals(text1))
                        {
                            break;
                        }
                        if (viewRowIndex > 0)
                        {
                            FarPoint.Win.Spread.Model.CellRange span = view.Models.Span.Find(viewRowIndex, column - 1);
                            if (span == null)
                            {
                                span = spanModel.Find(viewRowIndex, column - 1);
                            }
                            if (span != null)
                            {
                                break;
                            }
                        }
                    }
                }
                int columnCount = 0;
                for (; column <= rightColumn; column += columnCount + 1)
                {
                    FarPoint.Win.Spread.Model.CellRange spanOnRow = view.Models.Span.Find(viewRowIndex, column);
                    if (spanOnRow == null)
                    {
                        spanOnRow = spanModel.Find(viewRowIndex, column);
                    }
                    if (spanOnRow != null)
                    {
                        columnCount = 0;
                        continue;
                    }
                    text = view.GetText(viewRowIndex, column);
                    if (text == null || text.Length == 0)
                    {
                        columnCount = 0;
                        continue;
                    }
                    if (policy == FarPoint.Win.Spread.Model.MergePolicy.Restricted && viewRowIndex > 0)
                    {
                        spanOnRow = spanModel.Find(viewRowIndex - 1, column);
                        if (spanOnRow == null)
                        {
                            columnCount = 0;
                            continue;
                        }
                    }
                    FarPoint.Win.Spread.Model.CellRange lastSpan = null;
                    columnCount = 0;
                    for (; column + columnCount + 1 < view.ColumnCount; columnCount++)
                    {
                        string text1 = view.GetText(viewRowIndex, column + columnCount + 1);
                        if (text1 == null || text1.Length == 0 || !text.Equals(text1))
                        {
                            break;
                        }
                        if (viewRowIndex > 0)
                        {
                            lastSpan = view.Models.Span.Find(viewRowIndex, column + columnCount + 1);
                            if (lastSpan == null)
                            {
                                lastSpan = spanModel.Find(viewRowIndex, column + columnCount + 1);
                            }
                            if (lastSpan != null)
                            {
                                break;
                            }
                        }
                        if (policy == FarPoint.Win.Spread.Model.MergePolicy.Restricted && viewRowIndex > 0)
                        {
                            lastSpan = spanModel.Find(viewRowIndex - 1, column + columnCount + 1);
                            if (lastSpan == null || spanOnRow == null || !lastSpan.Equals(spanOnRow))
                            {
                                break;
                            }
                        }
                    }
                    if (columnCount > 0)
                    {
                        // Only runs of two or more columns become merges.
                        spanModel.Add(viewRowIndex, column, 1, columnCount + 1);
                    }
                }
            }
        }

        private void CreateRowMergeSpans(SheetView view, FarPoint.Win.Spread.Model.ISheetSpanModel spanModel, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            MergeCellsByRowPolicy(view, spanModel, topRow, leftColumn, bottomRow, rightColumn);
        }

        /// <summary>
        /// For each visible, non-empty row in the range, finds cells whose text may spill across
        /// neighbours. Left of leftColumn and right of rightColumn it stops at the first text cell
        /// found or after more than maxOverflowWidth of empty width; inside the range every text
        /// cell is checked.
        /// </summary>
        private void FindOverflowCellsCore(global::SpreadCellPainter painter, SheetView view, global::CellIterator overflowCells, int topRow, int leftColumn, int bottomRow, int rightColumn, FarPoint.Win.Spread.Model.ISheetSpanModel mergeSpanModel, int rowPane, int columnPane, ref global::CellLayout[,] paneLayouts, ref global::RowSegmentList[] rowLayoutPanes, ref global::ColumnSegmentList[] columnLayoutPanes, int maxOverflowWidth, Font viewFont, global::CellRenderContext renderContext)
        {
            if (view == null)
            {
                return;
            }
            int firstRow = topRow;
            int lastRow = bottomRow;
            // From CreateSpanLayout the pane arrays hold only nulls, so these pane checks find
            // nothing to trim.
            if (paneLayouts != null)
            {
                global::CellLayout layout = paneLayouts[rowPane, columnPane];
                if (layout != null)
                {
                    for (int count = layout.Count, index = 0; index < count; index++)
                    {
                        global::CellSpanInfo info = layout[index];
                        if (info.Mode == 2 && info.Column >= topRow && info.Column <= bottomRow)
                        {
                            overflowCells.AddOverflowRange(info.Column, info.Row, info.ColumnCount, info.RowCount, info.Level, info.Depth, -1, -1);
                        }
                    }
                }
                if (rowLayoutPanes != null && rowLayoutPanes[rowPane] != null && rowLayoutPanes[rowPane].Count > 0)
                {
                    global::RowSegmentList paneRows = rowLayoutPanes[rowPane];
                    if (paneRows[0].Origin >= topRow && paneRows[0].Origin < bottomRow)
                    {
                        lastRow = paneRows[0].Origin - 1;
                    }
                    else if (paneRows[paneRows.Count - 1].Origin >= topRow && paneRows[paneRows.Count - 1].Origin < bottomRow)
                    {
                        firstRow = paneRows[paneRows.Count - 1].Origin + 1;
                    }
                }
            }
            bool searchLeft = true;
            bool searchRight = true;
            if (rowLayoutPanes == null && columnLayoutPanes != null && columnLayoutPanes[columnPane] != null && columnLayoutPanes[columnPane].Count > 0)
            {
                global::ColumnSegmentList paneColumns = columnLayoutPanes[columnPane];
                if (paneLayouts != null && paneLayouts[rowPane, columnPane] != null && paneColumns[0].Index < leftColumn && leftColumn < paneColumns[paneColumns.Count - 1].Index)
                {
                    searchLeft = false;
                    leftColumn = paneColumns[paneColumns.Count - 1].Index + 1;
                }
                if (paneLayouts != null && paneLayouts[rowPane, columnPane] != null && paneColumns[0].Index < rightColumn && rightColumn < paneColumns[paneColumns.Count - 1].Index)
                {
                    searchRight = false;
                    rightColumn = paneColumns[0].Index - 1;
                }
            }
            global::SpanIndex<global::ColumnSpanLayout> columnSpans = null;
            if (renderContext != null)
            {
                columnSpans = renderContext.SpanLayouts;
            }
            // Rows after the last row with data or style hold no text and are skipped.
            int lastNonEmptyRow = Math.Min(lastRow, view.GetLastNonEmptyRow(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style));
            for (int row = firstRow; row <= lastNonEmptyRow; row++)
            {
                if (!view.Rows[row].Visible || view.GetRowHeight(row) == 0)
                {
                    continue;
                }
                int overflowWidth = 0;
                bool hasColumnViewIndex = view.Models.IsAnyColumnViewIndexSet();
                int column;
                int lastColumn;
                if (searchLeft)
                {
                    int startColumn;
                    if (hasColumnViewIndex)
                    {
                        startColumn = Math.Min(leftColumn, view.ColumnCount - 1);
                    }
                    else
                    {
                        // Without view indexes the leftward scan starts no further right than the
                        // last non-empty column.
                        startColumn = Math.Min(leftColumn, view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style));
                    }
                    for (column = startColumn; column >= 0; column--)
                    {
                        int columnWidth = view.GetColumnWidth(column);
                        if (view.Columns[column].Visible && columnWidth != 0 && view.Models.Span.Find(row, column) == null)
                        {
                            if (paneLayouts != null && paneLayouts[rowPane, columnPane] != null && paneLayouts[rowPane, columnPane].GetSpan(row, column) != null)
                            {
                                break;
                            }
                            string text = string.Empty;
                            try
                            {
                                ICellType cellType = view.Cells[row, column].CellType;
                                // Hyperlink cells that show their own text use that text instead
                                // of the model value.
                                if (!(cellType is HyperLinkCellType) || ((HyperLinkCellType)cellType).UseModelValueAsText)
                                {
                                    text = view.GetText(row, column);
                                }
                                else
                                {
                                    text = ((HyperLinkCellType)view.Cells[row, column].CellType).Text;
                                }
                            }
                            catch
                            {
                            }
                            if (text != null && text.Length > 0)
                            {
                                AddOverflowRange(painter, view, overflowCells, row, column, text, mergeSpanModel, maxOverflowWidth, viewFont, columnSpans);
                                break;
                            }
                            overflowWidth += columnWidth;
                            // Empty width past the maximum means no text further away could reach
                            // the range.
                            if (overflowWidth > maxOverflowWidth)
                            {
                                break;
                            }
                        }
                    }
                }
                if (hasColumnViewIndex)
                {
                    lastColumn = Math.Min(view.ColumnCount - 1, rightColumn);
                }
                else
                {
                    lastColumn = Math.Min(view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data), rightColumn);
                }
                for (column = leftColumn; column <= lastColumn; column++)
                {
                    if (view.Columns[column].Visible && view.GetColumnWidth(column) != 0 && view.Models.Span.Find(row, column) == null)
                    {
                        string text = string.Empty;
                        try
                        {
                            ICellType cellType = view.Cells[row, column].CellType;
                            if (!(cellType is HyperLinkCellType) || ((HyperLinkCellType)cellType).UseModelValueAsText)
                            {
                                text = view.GetText(row, column);
                            }
                            else
                            {
                                text = ((HyperLinkCellType)view.Cells[row, column].CellType).Text;
                            }
                        }
                        catch
                        {
                        }
                        if (text != null && text.Length > 0)
                        {
                            AddOverflowRange(painter, view, overflowCells, row, column, text, mergeSpanModel, maxOverflowWidth, viewFont, columnSpans);
                        }
                    }
                }
                overflowWidth = 0;
                if (searchRight)
                {
                    if (hasColumnViewIndex)
                    {
                        lastColumn = view.ColumnCount - 1;
                    }
                    else
                    {
                        lastColumn = view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);
                    }
                    for (column = rightColumn; column <= lastColumn; column++)
                    {
                        int columnWidth = view.GetColumnWidth(column);
                        if (view.Columns[column].Visible && columnWidth != 0 && view.Models.Span.Find(row, column) == null)
                        {
                            if (paneLayouts != null && paneLayouts[rowPane, columnPane] != null && paneLayouts[rowPane, columnPane].GetSpan(row, column) != null)
                            {
                                break;
                            }
                            string text = string.Empty;
                            try
                            {
                                ICellType cellType = view.Cells[row, column].CellType;
                                if (!(cellType is HyperLinkCellType) || ((HyperLinkCellType)cellType).UseModelValueAsText)
                                {
                                    text = view.GetText(row, column);
                                }
                                else
                                {
                                    text = ((HyperLinkCellType)view.Cells[row, column].CellType).Text;
                                }
                            }
                            catch
                            {
                            }
                            if (text != null && text.Length > 0)
                            {
                                AddOverflowRange(painter, view, overflowCells, row, column, text, mergeSpanModel, maxOverflowWidth, viewFont, columnSpans);
                                break;
                            }
                            overflowWidth += columnWidth;
                            if (overflowWidth > maxOverflowWidth)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void FindOverflowCells(global::SpreadCellPainter painter, SheetView view, global::CellIterator overflowCells, int topRow, int leftColumn, int bottomRow, int rightColumn, FarPoint.Win.Spread.Model.ISheetSpanModel mergeSpanModel, int rowPane, int columnPane, ref global::CellLayout[,] paneLayouts, ref global::RowSegmentList[] rowLayoutPanes, ref global::ColumnSegmentList[] columnLayoutPanes, int maxOverflowWidth, Font viewFont, global::CellRenderContext renderContext)
        {
            FindOverflowCellsCore(painter, view, overflowCells, topRow, leftColumn, bottomRow, rightColumn, mergeSpanModel, rowPane, columnPane, ref paneLayouts, ref rowLayoutPanes, ref columnLayoutPanes, maxOverflowWidth, viewFont, renderContext);
        }

        /// <summary>
        /// Measures the cell text's preferred width and then uses up neighbour columns while they
        /// are visible, unspanned, empty and can be overflown. Left-aligned text of width 150 in a
        /// 64-wide column with 64-wide neighbours takes two neighbours: 150-64=86, 22, then -42, so
        /// the region is three columns wide.
        /// </summary>
        private void AddOverflowRange(global::SpreadCellPainter painter, SheetView view, global::CellIterator overflowCells, int row, int column, string text, FarPoint.Win.Spread.Model.ISheetSpanModel mergeSpanModel, int maxOverflowWidth, Font viewFont, global::SpanIndex<global::ColumnSpanLayout> columnSpans)
        {
            GrapeCity.Spreadsheet.StyleFormat style = view.GetStyleFormat(row, column);
            bool useStyleBehavior = (view.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            // Wrapped text never overflows when the style behavior is on.
            if (useStyleBehavior && style.Alignment.WrapText)
            {
                return;
            }
            IRenderer renderer = global::CellPainter.GetRenderer(ref style);
            if (renderer == null && view.Worksheet.WorkbookImpl.IsFlattenStyleMode())
            {
                renderer = UniversalCellType.Instance;
            }
            ICellType styleCellType = global::CellPainter.GetCellType(ref style);
            // Cells without an overflowing renderer, or with shrink-to-fit, have no overflow.
            if (renderer == null || !renderer.CanOverflow() || styleCellType is IShrinkToFitSupport && ((IShrinkToFitSupport)styleCellType).ShrinkToFit)
            {
                return;
            }
            Graphics g = Graphics.FromHwnd(IntPtr.Zero);
            // StringTrim is switched off on the renderer through reflection so the measurement
            // returns the full text width; the old value is restored after measuring.
            PropertyDescriptor trimProperty = TypeDescriptor.GetProperties(renderer)["StringTrim"];
            StringTrimming oldTrimming = StringTrimming.None;
            if (trimProperty != null && trimProperty.PropertyType.Equals(typeof(StringTrimming)))
            {
                oldTrimming = (StringTrimming)trimProperty.GetValue(renderer);
                trimProperty.SetValue(renderer, StringTrimming.None);
            }
            Appearance appearance = new Appearance();
            global::CellPainter.ApplyAppearance(ref style, view.Worksheet.WorkbookImpl, ref appearance, true);
            if (appearance.Font == null)
            {
                appearance.Font = viewFont;
            }
            appearance.DrawSecondaryButton = true;
            CellPadding padding = appearance.CellPadding;
            CellHorizontalAlignment alignment = global::CellPainter.GetHorizontalAlignment(ref style);
            // Padding on the side the text spills toward is set to zero, so measuring does not
            // block the spill.
            if (alignment == CellHorizontalAlignment.Left || alignment == CellHorizontalAlignment.General)
            {
                padding.Right = 0;
            }
            else if (alignment == CellHorizontalAlignment.Center)
            {
                padding.Left = 0;
                padding.Right = 0;
            }
            else if (alignment == CellHorizontalAlignment.Right)
            {
                padding.Left = 0;
            }
            ICellType cellType = view.Cells[row, column].CellType;
            Size preferredSize;
            if (cellType is HyperLinkCellType && !((HyperLinkCellType)cellType).UseModelValueAsText)
            {
                preferredSize = renderer.GetPreferredSize(g, new Size(10000, view.GetRowHeight(row)), appearance, ((HyperLinkCellType)view.Cells[row, column].CellType).Text, 1f);
            }
            else
            {
                UniversalCellType universalCellType = renderer as UniversalCellType;
                if (universalCellType != null)
                {
                    GrapeCity.Spreadsheet.Alignment styleAlignment = style.Alignment;
                    // Justify, fill and shrink-to-fit give an empty size and Distributed
                    // alignment, which none of the branches below extend.
                    if (styleAlignment.HAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Justify || styleAlignment.HAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Fill || styleAlignment.ShrinkToFit)
                    {
                        preferredSize = Size.Empty;
                        alignment = CellHorizontalAlignment.Distributed;
                    }
                    else
                    {
                        GrapeCity.Spreadsheet.CfExecutedResult formatResult = default(GrapeCity.Spreadsheet.CfExecutedResult);
                        formatResult.Format = style;
                        Size cellSize = new Size(-view.GetColumnWidth(column), view.GetRowHeight(row));
                        // The cell size is zoomed and adjusted for the scale dimension for
                        // measuring, and the result is converted back to unzoomed units.
                        float zoom = view.ZoomFactor;
                        cellSize.Width = global::DoubleMath.CeilingRounded(cellSize.Width * zoom);
                        cellSize.Height = global::DoubleMath.CeilingRounded(cellSize.Height * zoom);
                        if (view.ScaleDimensionX != view.ZoomFactor)
                        {
                            cellSize.Width = (int)Math.Ceiling((double)(cellSize.Width * view.ScaleDimensionX / view.ZoomFactor));
                            cellSize.Height = (int)Math.Ceiling((double)(cellSize.Height * view.ScaleDimensionX / view.ZoomFactor));
                        }
                        GrapeCity.Spreadsheet.HorizontalAlignment actualAlignment;
                        preferredSize = universalCellType.GetPreferredSize(painter, cellSize, ref formatResult, view.GetValue(row, column), out actualAlignment);
                        if (view.ScaleDimensionX != view.ZoomFactor)
                        {
                            preferredSize.Width = (int)Math.Ceiling((double)(preferredSize.Width * view.ZoomFactor / view.ScaleDimensionX));
                            preferredSize.Height = (int)Math.Ceiling((double)(preferredSize.Height * view.ZoomFactor / view.ScaleDimensionX));
                        }
                        if (zoom != 1f)
                        {
                            preferredSize = new Size((int)Math.Ceiling((double)(preferredSize.Width / zoom)), (int)Math.Ceiling((double)(preferredSize.Height / zoom)));
                        }
                        alignment = AlignmentHelper.ToCellHorizontalAlignment(actualAlignment);
                    }
                }
                else
                {
                    preferredSize = renderer.GetPreferredSize(g, new Size(10000, view.GetRowHeight(row)), appearance, view.GetValue(row, column), 1f);
                }
            }
            g.Dispose();
            appearance.RestoreFonts();
            if (trimProperty != null && trimProperty.PropertyType.Equals(typeof(StringTrimming)))
            {
                trimProperty.SetValue(renderer, oldTrimming);
            }
            // Overflow is capped at the maximum width so distant columns are never claimed.
            if (preferredSize.Width > maxOverflowWidth)
            {
                preferredSize.Width = maxOverflowWidth;
            }
            int currentColumn = column;
            int columnWidth = view.GetColumnWidth(currentColumn);
            // General alignment is resolved from the cell's value by the renderer before the
            // direction is chosen.
            if (alignment == CellHorizontalAlignment.General && renderer is IRenderAlignment)
            {
                object value = view.GetValue(row, column);
                alignment = ((IRenderAlignment)renderer).GetHorizontalAlignment(value);
            }
            if (alignment == CellHorizontalAlignment.Left || alignment == CellHorizontalAlignment.General)
            {
                preferredSize.Width -= columnWidth;
                // Extending stops at the first neighbour that is spanned, merged, holds text or
                // cannot be overflown; hidden columns are passed over without using up width.
                for (; preferredSize.Width > 0 && currentColumn + 1 < view.ColumnCount; currentColumn++)
                {
                    if (view.GetColumnVisible(currentColumn + 1))
                    {
                        FarPoint.Win.Spread.Model.CellRange span = view.Models.Span.Find(row, currentColumn + 1);
                        if (span == null)
                        {
                            span = mergeSpanModel.Find(row, currentColumn + 1);
                        }
                        if (span == null)
                        {
                            span = mergeSpanModel.Find(row, currentColumn);
                        }
                        if (span != null)
                        {
                            break;
                        }
                        GrapeCity.Spreadsheet.StyleFormat nextStyle = view.GetStyleFormat(row, currentColumn + 1);
                        string nextText = view.GetFormattedText(row, currentColumn + 1, global::CellPainter.GetFormatter(ref style));
                        if (nextText != null && nextText.Length > 0)
                        {
                            break;
                        }
                        renderer = global::CellPainter.GetRenderer(ref nextStyle);
                        if (renderer == null && view.Worksheet.WorkbookImpl.IsFlattenStyleMode())
                        {
                            renderer = UniversalCellType.Instance;
                        }
                        if (renderer == null || !renderer.CanBeOverflown())
                        {
                            break;
                        }
                        columnWidth = view.GetColumnWidth(currentColumn + 1);
                        preferredSize.Width -= columnWidth;
                    }
                }
                // An overflow region is recorded only when it covers more than one column and no
                // column span in the render context overlaps it.
                if (currentColumn > column && (columnSpans == null || !columnSpans.HasOverlappingSpans(row, column, currentColumn - column + 1)))
                {
                    overflowCells.AddOverflow(row, column, 1, currentColumn - column + 1);
                }
            }
            else if (alignment == CellHorizontalAlignment.Right)
            {
                preferredSize.Width -= columnWidth;
                for (; preferredSize.Width > 0 && currentColumn > 0; currentColumn--)
                {
                    if (view.GetColumnVisible(currentColumn - 1))
                    {
                        FarPoint.Win.Spread.Model.CellRange span = view.Models.Span.Find(row, currentColumn - 1);
                        if (span == null)
                        {
                            span = mergeSpanModel.Find(row, currentColumn - 1);
                        }
                        if (span == null)
                        {
                            span = mergeSpanModel.Find(row, currentColumn);
                        }
                        if (span != null)
                        {
                            break;
                        }
                        GrapeCity.Spreadsheet.StyleFormat previousStyle = view.GetStyleFormat(row, currentColumn - 1);
                        string previousText = view.GetFormattedText(row, currentColumn - 1, global::CellPainter.GetFormatter(ref style));
                        if (previousText != null && previousText.Length > 0)
                        {
                            break;
                        }
                        renderer = global::CellPainter.GetRenderer(ref previousStyle);
                        if (renderer == null || !renderer.CanBeOverflown())
                        {
                            break;
                        }
                        columnWidth = view.GetColumnWidth(currentColumn - 1);
                        preferredSize.Width -= columnWidth;
                    }
                }
                if (currentColumn < column && (columnSpans == null || !columnSpans.HasOverlappingSpans(row, currentColumn, column - currentColumn + 1)))
                {
                    overflowCells.AddOverflowRange(row, currentColumn, 1, column - currentColumn + 1, row, column, -1, -1);
                }
            }
            else if (alignment == CellHorizontalAlignment.Center)
            {
                // Centred text spills by half its width on each side, less half its own column:
                // width 200 in a 64 column leaves 68 each way, which uses two 64-wide neighbours
                // per side.
                float halfWidth = preferredSize.Width / 2;
                columnWidth = view.GetColumnWidth(currentColumn) / 2;
                halfWidth -= columnWidth;
                for (; halfWidth > 0 && currentColumn + 1 < view.ColumnCount; currentColumn++)
                {
                    if (view.GetColumnVisible(currentColumn + 1))
                    {
                        FarPoint.Win.Spread.Model.CellRange span = view.Models.Span.Find(row, currentColumn + 1);
                        if (span == null)
                        {
                            span = mergeSpanModel.Find(row, currentColumn + 1);
                        }
                        if (span == null)
                        {
                            span = mergeSpanModel.Find(row, currentColumn);
                        }
                        if (span != null)
                        {
                            break;
                        }
                        GrapeCity.Spreadsheet.StyleFormat nextStyle = view.GetStyleFormat(row, currentColumn + 1);
                        string nextText = view.GetFormattedText(row, currentColumn + 1, global::CellPainter.GetFormatter(ref style));
                        if (nextText != null && nextText.Length > 0)
                        {
                            break;
                        }
                        renderer = global::CellPainter.GetRenderer(ref nextStyle);
                        if (renderer == null || !renderer.CanBeOverflown())
                        {
                            break;
                        }
                        columnWidth = view.GetColumnWidth(currentColumn + 1);
                        halfWidth -= columnWidth;
                    }
                }
                halfWidth = preferredSize.Width / 2;
                int leftmostColumn = column;
                columnWidth = view.GetColumnWidth(leftmostColumn) / 2;
                halfWidth -= columnWidth;
                for (; halfWidth > 0 && leftmostColumn > 0; leftmostColumn--)
                {
                    if (view.GetColumnVisible(leftmostColumn - 1))
                    {
                        FarPoint.Win.Spread.Model.CellRange span = view.Models.Span.Find(row, leftmostColumn - 1);
                        if (span == null)
                        {
                            span = mergeSpanModel.Find(row, leftmostColumn - 1);
                        }
                        if (span == null)
                        {
                            span = mergeSpanModel.Find(row, leftmostColumn);
                        }
                        if (span != null)
                        {
                            break;
                        }
                        GrapeCity.Spreadsheet.StyleFormat previousStyle = view.GetStyleFormat(row, leftmostColumn - 1);
                        string previousText = view.GetFormattedText(row, leftmostColumn - 1, global::CellPainter.GetFormatter(ref style));
                        if (previousText != null && previousText.Length > 0)
                        {
                            break;
                        }
                        renderer = global::CellPainter.GetRenderer(ref previousStyle);
                        if (renderer == null || !renderer.CanBeOverflown())
                        {
                            break;
                        }
                        columnWidth = view.GetColumnWidth(leftmostColumn - 1);
                        halfWidth -= columnWidth;
                    }
                }
                if (leftmostColumn < currentColumn)
                {
                    if (columnSpans == null || !columnSpans.HasOverlappingSpans(row, leftmostColumn, currentColumn - leftmostColumn + 1))
                    {
                        overflowCells.AddOverflowRange(row, leftmostColumn, 1, currentColumn - leftmostColumn + 1, row, column, -1, -1);
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeFormula()
        {
            // Formula is persisted only when it has text.
            return !string.IsNullOrEmpty(Formula);
        }

        internal FarPoint.Win.Spread.Chart.SheetCellRange CapturedSource
        {
            get { return this.m_capturedSource; }
        }

        internal FarPoint.Win.Spread.Chart.SheetCellRange DataSource
        {
            // Returns the referenced range, but only once a captured source exists; the setter
            // goes through SetDataSource with all its checks.
            get
            {
                if (this.m_capturedSource != null)
                {
                    return this.m_referedCellRange;
                }
                return null;
            }
            set
            {
                SetDataSource(value);
            }
        }

        /// <summary>
        /// Parses the stored formula again, in R1C1 while the sheet is missing, loading or
        /// deserializing. On failure, with keepCachedImage and an image present, it drops the
        /// formula and returns true so the image stays shown; otherwise it restores the capture
        /// flags and returns false.
        /// </summary>
        internal bool TryApplyFormula(bool keepCachedImage)
        {
            bool oldCap = m_capturing;
            FarPoint.Win.Spread.Model.ReferenceStyle oldRs = this.m_capturingReferenceStyle;
            if (this.m_sheet == null || this.m_sheet.isLoading || this.m_sheet.deserializing)
            {
                m_capturing = true;
                this.m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            }

            bool noReference = this.m_referedCellRange == null;
            try
            {
                bool flag = ReloadFormula(this.m_formula);
                if (!flag)
                {
                    if (keepCachedImage && this.m_cachedImage != null)
                    {
                        m_formula = null;
                        m_readingFormula = false;
                        combineSpanCellWhenInit = true;
                        m_capturing = false;
                        this.m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                        return true;
                    }
                    m_capturing = oldCap;
                    this.m_capturingReferenceStyle = oldRs;
                    return false;
                }
            }
            catch
            {
                if (keepCachedImage && this.m_cachedImage != null)
                {
                    m_formula = null;
                    m_readingFormula = false;
                    combineSpanCellWhenInit = true;
                    m_capturing = false;
                    this.m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    return true;
                }
                m_capturing = oldCap;
                this.m_capturingReferenceStyle = oldRs;
                return false;
            }

            // Once the formula text is consumed, the capture override ends; while text remains,
            // the earlier flags come back.
            if (string.IsNullOrEmpty(m_formula))
            {
                m_capturing = false;
                this.m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                m_readingFormula = false;
                combineSpanCellWhenInit = true;
            }
            else
            {
                m_capturing = oldCap;
                this.m_capturingReferenceStyle = oldRs;
            }
            // A range that appeared where none existed before, with automatic sizing on, triggers
            // a full layout reset so the shape takes the range's size.
            if (IgnoreSizing & noReference)
            {
                ResetLayout(true);
            }
            return true;
        }

        /// <summary>
        /// Records a (scope, name) pair; returns false when the pair was already seen, which stops
        /// name definitions that refer back to themselves.
        /// </summary>
        private bool MarkNameVisited(ref Hashtable visited, object scope, object name)
        {
            if (visited == null)
            {
                visited = new Hashtable();
            }
            DictionaryEntry key = new DictionaryEntry(scope, name);
            if (visited.ContainsKey(key))
            {
                return false;
            }
            visited.Add(key, null);
            return true;
        }

        /// <summary>
        /// Replaces a name with its definition, repeating until the result is no longer a name; a
        /// name without definition, or one that refers back to itself, yields null.
        /// </summary>
        private FarPoint.CalcEngine.Expression UnparseExpressionIfItsANameExpression(FarPoint.CalcEngine.Expression ce, Hashtable functions)
        {
            if (ce is FarPoint.CalcEngine.NameExpression)
            {
                FarPoint.CalcEngine.Expression newcEpr = null;
                FarPoint.CalcEngine.NameExpression nameExpression = (FarPoint.CalcEngine.NameExpression)ce;
                if (!MarkNameVisited(ref functions, m_sheet.DataModel, nameExpression.Name))
                {
                    return null;
                }
                if (m_sheet.DataModel is FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)
                {
                    FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport cn = (FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)m_sheet.DataModel;
                    // Names scoped to the sheet's model are tried first, then the default model's
                    // internal names.
                    newcEpr = cn.GetModelScopeCustomName(nameExpression.Name);
                }
                if (newcEpr == null)
                {
                    newcEpr = ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)m_sheet.DataModel).GetCustomNameInternal(nameExpression.Name);
                }
                ce = newcEpr;
            }
            else if (ce is FarPoint.CalcEngine.ExternalNameExpression && ((FarPoint.CalcEngine.ExternalNameExpression)ce).Source is FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)
            {
                FarPoint.CalcEngine.Expression newcEpr = null;
                FarPoint.CalcEngine.ExternalNameExpression nameExpression = (FarPoint.CalcEngine.ExternalNameExpression)ce;
                FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport cn = (FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)nameExpression.Source;
                if (!MarkNameVisited(ref functions, nameExpression.Source, nameExpression.Name))
                {
                    return null;
                }

                newcEpr = cn.GetModelScopeCustomName(nameExpression.Name);

                if (newcEpr == null)
                {
                    newcEpr = ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)m_sheet.DataModel).GetCustomNameInternal(nameExpression.Name);
                }
                ce = newcEpr;
            }
            if (ce is FarPoint.CalcEngine.NameExpression || ce is FarPoint.CalcEngine.ExternalNameExpression)
            {
                // Resolution repeats while the result is still a name, sharing the same visited
                // set.
                return UnparseExpressionIfItsANameExpression(ce, functions);
            }
            return ce;
        }

        /// <summary>
        /// With a formula and a ready spread, the text is parsed, names and multi-ranges are
        /// resolved, and the result is turned into a SheetCellRange for SetDataSource. Otherwise
        /// the text is only stored, with the reference dropped and change events raised when it
        /// differs from the current text.
        /// </summary>
        private bool ReloadFormula(string formula)
        {
            RalraNo spread = m_sheet.GetFirstOwnerSpread();
            if (!string.IsNullOrEmpty(formula) && (spread != null) && !spread.initializing && spread.Sheets.Count > 0 && !m_sheet.isLoading)
            {
                SheetViewCollection sheets = spread.Sheets;
                ArrayList arraylist = new ArrayList();
                Hashtable functionList = null;
                // The capture override, when on, decides the reference style instead of the
                // sheet's.
                bool isR1C1 = (m_capturing ? m_capturingReferenceStyle : m_sheet.ReferenceStyle) == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                FarPoint.CalcEngine.Expression ce = null;
                foreach (SheetView item in sheets)
                {
                    // Sheet models that support names are passed to the parser so sheet-qualified
                    // references resolve.
                    if (item.DataModel is FarPoint.Win.Spread.Model.INameSupport)
                    {
                        arraylist.Add(item.DataModel);
                    }
                }
                FarPoint.Win.Spread.Model.DefaultSheetDataModel dataModel = this.m_sheet.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
                // A sheet name ending in ')' right before '!' is quoted: "My(1)!A1" becomes
                // "'My(1)'!A1", so the parser reads the parentheses as part of the name.
                int index1 = formula.IndexOf('!');
                int index2 = formula.IndexOf(')');
                int index3 = formula.IndexOf('(');
                if (index1 == index2 + 1 && index3 > 1 && index3 < index2)
                {
                    formula = "'" + formula.Insert(index2 + 1, "'");
                }
                FarPoint.Win.Spread.Chart.SheetCellRange captuedSource = null;
                FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();
                parser.UseLocalCulture = true;
                parser.Source = dataModel;
                bool designerParseError = false;
                try
                {
                    try
                    {
                        // A parse in the expected style that throws is retried in the other style;
                        // if the retry throws too, designerParseError stays true and an
                        // InvalidFormula error is reported.
                        ce = parser.Parse(formula, 0, 0, isR1C1, null, functionList, arraylist);
                    }
                    catch
                    {
                        designerParseError = true;
                        ce = parser.Parse(formula, 0, 0, !isR1C1, null, functionList, arraylist);
                        designerParseError = false;
                    }
                    // From here until SetDataSource, any failure is reported as an invalid
                    // formula.
                    designerParseError = true;
                    ce = UnparseExpressionIfItsANameExpression(ce, functionList);
                    if (ce is FarPoint.CalcEngine.MultiRangeExpression)
                    {
                        ce = global::MultiRangeEvaluator.ResolveMultiRange(0, 0, (FarPoint.CalcEngine.MultiRangeExpression)ce, m_sheet.DataModel);
                    }
                    if (ce is FarPoint.CalcEngine.ExternalRangeExpression)
                    {
                        FarPoint.CalcEngine.ExternalRangeExpression rxpr = (FarPoint.CalcEngine.ExternalRangeExpression)ce;
                        SheetView externalSheet =
                            rxpr.Source is FarPoint.Win.Spread.Model.INameSupport ? spread.Sheets[((FarPoint.Win.Spread.Model.INameSupport)rxpr.Source).Name] : null;
                        // Relative references are parsed at row 0 and column 0, so a negative
                        // index points before the sheet's first row or column and is rejected.
                        if (rxpr.ColumnRelative && rxpr.ColumnCount > 0 && rxpr.Column < 0
                            || rxpr.RowRelative && rxpr.RowCount > 0 && rxpr.Row < 0)
                        {
                            throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("SpreadCameraShape.InvalidFormula"));
                        }
                        captuedSource = new FarPoint.Win.Spread.Chart.SheetCellRange(
                            externalSheet, rxpr.Row, rxpr.Column, rxpr.RowCount, rxpr.ColumnCount);
                        // A range on another sheet: the reference is external and keeps range
                        // form.
                        isHostingSheetDifferent = true;
                        this.m_isAllColumnAndAllRow = true;
                    }
                    else if (ce is FarPoint.CalcEngine.ExternalCellExpression)
                    {
                        FarPoint.CalcEngine.ExternalCellExpression cpxr = (FarPoint.CalcEngine.ExternalCellExpression)ce;
                        SheetView externalSheet =
                            cpxr.Source is FarPoint.Win.Spread.Model.INameSupport ? spread.Sheets[((FarPoint.Win.Spread.Model.INameSupport)cpxr.Source).Name] : null;
                        if (cpxr.ColumnRelative && cpxr.ColumnCount > 0 && cpxr.Column < 0
                            || cpxr.RowRelative && cpxr.RowCount > 0 && cpxr.Row < 0)
                        {
                            throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("SpreadCameraShape.InvalidFormula"));
                        }
                        captuedSource = new FarPoint.Win.Spread.Chart.SheetCellRange(
                            externalSheet, cpxr.Row, cpxr.Column, cpxr.RowCount, cpxr.ColumnCount);
                        isHostingSheetDifferent = true;
                        // A single cell on another sheet: the reference is external and keeps cell
                        // form.
                        this.m_isAllColumnAndAllRow = false;
                    }
                    else if (ce is FarPoint.CalcEngine.RangeExpression)
                    {
                        FarPoint.CalcEngine.RangeExpression rxpr = (FarPoint.CalcEngine.RangeExpression)ce;
                        SheetView hostedSheet = this.m_sheet;
                        if (rxpr.ColumnRelative && rxpr.ColumnCount > 0 && rxpr.Column < 0
                            || rxpr.RowRelative && rxpr.RowCount > 0 && rxpr.Row < 0)
                        {
                            throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("SpreadCameraShape.InvalidFormula"));
                        }
                        captuedSource = new FarPoint.Win.Spread.Chart.SheetCellRange(
                            hostedSheet, rxpr.Row, rxpr.Column, rxpr.RowCount, rxpr.ColumnCount);
                        isHostingSheetDifferent = false;
                        this.m_isAllColumnAndAllRow = true;
                    }
                    else if (ce is FarPoint.CalcEngine.CellExpression)
                    {
                        FarPoint.CalcEngine.CellExpression cpxr = (FarPoint.CalcEngine.CellExpression)ce;
                        SheetView hostedSheet = this.m_sheet;
                        if (cpxr.ColumnRelative && cpxr.ColumnCount > 0 && cpxr.Column < 0
                            || cpxr.RowRelative && cpxr.RowCount > 0 && cpxr.Row < 0)
                        {
                            throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("SpreadCameraShape.InvalidFormula"));
                        }
                        captuedSource = new FarPoint.Win.Spread.Chart.SheetCellRange(
                            hostedSheet, cpxr.Row, cpxr.Column, cpxr.RowCount, cpxr.ColumnCount);
                        isHostingSheetDifferent = false;
                        this.m_isAllColumnAndAllRow = false;
                    }
                    else
                    {
                        // Other direct sheet references are unparsed at the active cell and parsed
                        // again through this method.
                        if (ce is global::SheetExpression && ((global::SheetExpression)ce).IsDirectReference(true))
                        {
                            string unparsedFormula = ((FarPoint.Win.Spread.Model.WorksheetDataModel)m_sheet.DataModel).UnparseFormula(m_sheet.ActiveRowIndex, m_sheet.ActiveColumnIndex, ce);
                            return ReloadFormula(unparsedFormula);
                        }
                        throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("SpreadCameraShape.InvalidFormula"));
                    }
                    designerParseError = false;
                    SetDataSource(captuedSource);
                }
                catch
                {
                    // An explicitly given image wins over a bad formula: the formula is dropped,
                    // the image kept, and false returned.
                    if (this.m_cachedImage != null && m_cachedImageSet)
                    {
                        m_cachedImageSet = false;
                        m_formula = null;
                        this.m_capturing = false;
                        this.m_capturingReferenceStyle = this.m_sheet.ReferenceStyle;
                        m_readingFormula = false;
                        combineSpanCellWhenInit = true;
                        return false;
                    }
                    // A failure while restoring a persisted formula returns false without an
                    // exception.
                    if (m_readingFormula)
                    {
                        return false;
                    }
                    if (designerParseError)
                    {
                        throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("SpreadCameraShape.InvalidFormula"));
                    }
                    throw;
                }
                // A successful parse ends the capture override and goes back to the sheet's style.
                this.m_capturing = false;
                this.m_capturingReferenceStyle = this.m_sheet.ReferenceStyle;
            }
            else
            {
                bool originalIsCapturingForRange = this.m_capturing;
                FarPoint.Win.Spread.Model.ReferenceStyle originalCaptureForRangeReferenceStyle = this.m_capturingReferenceStyle;
                // isR1C1Forced reads the current text in R1C1 for the comparison; the flags are
                // restored right after.
                if (isR1C1Forced)
                {
                    m_capturing = true;
                    m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                }
                string originalFormula = this.Formula;
                m_capturing = originalIsCapturingForRange;
                this.m_capturingReferenceStyle = originalCaptureForRangeReferenceStyle;

                if (formula != originalFormula)
                {
                    if (this.m_cachedImage != null)
                    {
                        this.m_cachedImage.Dispose();
                        m_cachedImage = null;
                    }
                    // The snapshot is taken before ClearReference, so CaptureImage still renders
                    // the old range.
                    if (string.IsNullOrEmpty(formula) && shouldCaptureImage)
                    {
                        this.m_cachedImage = CaptureImage();
                    }
                    // PropertyChanging fires before the state changes; Changed and PropertyChanged
                    // follow after.
                    OnPropertyChanging(this, new FarPoint.Win.Spread.Model.PropertyChangingEventArgs("Formula", formula));
                    ClearReference(formula);
                    // When forced, the stored text stays in its R1C1 form.
                    if (isR1C1Forced)
                    {
                        m_formula = originalFormula;
                    }
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Formula"));
                }
            }
            return true;
        }

        /// <summary>
        /// Captures the cells of the sheet specified by the range to use as an image in the SpreadCamera.
        /// </summary>
        /// <param name="value">A <see cref="FarPoint.Win.Spread.Chart.SheetCellRange"/> that represents a range of
        /// cells on a worksheet to capture as an image.</param>
        private void SetDataSource(FarPoint.Win.Spread.Chart.SheetCellRange value)
        {
            // Sheets with child relations cannot be captured.
            if (value != null && value.SheetView != null && value.SheetView.ChildRelationCount > 0)
            {
                throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("SpreadCameraShape.NotSupportChildView"));
            }
            FarPoint.Win.Spread.Chart.SheetCellRange newCellRange = null;
            this.m_needCombineSpanCell = false;
            if (value != null)
            {
                int allRowCount = value.SheetView.RowCount;
                int allColumnCount = value.SheetView.ColumnCount;
                // Row -1 means whole columns and becomes rows 0 to 199, or fewer on a smaller
                // sheet: 500 rows give 200, 50 give 50. Column -1 is handled the same way; the
                // range object passed in is modified in place.
                if (value.Row == -1)
                {
                    value.Row = 0;
                    value.RowCount = RowMax > allRowCount ? allRowCount : RowMax;
                }
                if (value.Column == -1)
                {
                    value.Column = 0;
                    value.ColumnCount = ColMax > allColumnCount ? allColumnCount : ColMax;
                }
                if (value.RowCount > RowMax)
                {
                    value.RowCount = RowMax > allRowCount ? allRowCount : RowMax;
                }
                if (value.ColumnCount > ColMax)
                {
                    value.ColumnCount = ColMax > allColumnCount ? allColumnCount : ColMax;
                }
                if (value.ColumnCount > 0 || value.RowCount > 0)
                {
                    FarPoint.Win.Spread.Model.CellRange region = new FarPoint.Win.Spread.Model.CellRange(value.Row, value.Column, value.RowCount, value.ColumnCount);
                    region = value.SheetView.ExpandToSpans(region, false);
                    // A multi-cell range is widened to cover its spans; a single cell keeps its
                    // one-cell reference while the captured source takes the span, with
                    // m_needCombineSpanCell sizing the picture to the span.
                    if (combineSpanCellWhenInit && (value.ColumnCount > 1 || value.RowCount > 1))
                    {
                        value.Column = region.Column;
                        value.ColumnCount = region.ColumnCount;
                        value.Row = region.Row;
                        value.RowCount = region.RowCount;
                    }
                    else if (value.ColumnCount == 1 && value.RowCount == 1)
                    {
                        if (!m_readingFormula || !needSetSize)
                        {
                            m_needCombineSpanCell = (value.ColumnCount != region.ColumnCount || value.RowCount != region.RowCount);
                        }
                    }
                    newCellRange = new FarPoint.Win.Spread.Chart.SheetCellRange(value.SheetView, region.Row, region.Column, region.RowCount, region.ColumnCount);
                }
                // A range past the sheet or with zero rows or columns throws, unless an explicitly
                // given image exists and both counts are non-zero; then both ranges are clipped,
                // for example rows 90 to 109 on a 100-row sheet become rows 90 to 99.
                if (value.Row + value.RowCount > allRowCount || value.Column + value.ColumnCount > allColumnCount
                    || value.RowCount == 0 || value.ColumnCount == 0)
                {
                    bool exep = true;
                    if (m_cachedImageSet && value.RowCount != 0 && value.ColumnCount != 0)
                    {
                        if (value.Row + value.RowCount > allRowCount)
                        {
                            value.RowCount = allRowCount - value.Row;
                            newCellRange.RowCount = allRowCount - newCellRange.Row;
                        }
                        if (value.Column + value.ColumnCount > allColumnCount)
                        {
                            value.ColumnCount = allColumnCount - value.Column;
                            newCellRange.ColumnCount = allColumnCount - newCellRange.Column;
                        }
                        if (value.RowCount > 0 && value.ColumnCount > 0)
                        {
                            exep = false;
                        }
                    }
                    if (exep)
                    {
                        throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("SpreadCameraShape.CellRangeOutOfRange"));
                    }
                }
            }
            // Any cached image is dropped; for a null value a snapshot is taken first, while the
            // old range is still assigned, so the previous picture stays on screen.
            if (this.m_cachedImage != null)
            {
                this.m_cachedImage.Dispose();
                m_cachedImage = null;
                m_cachedImageSet = false;
            }
            if (value == null && shouldCaptureImage)
            {
                this.m_cachedImage = CaptureImage();
            }

            OnPropertyChanging(this, new FarPoint.Win.Spread.Model.PropertyChangingEventArgs("Formula", value != null ? value.ToString() : null));
            m_referedCellRange = value;
            m_capturedSource = newCellRange;

            // While a persisted formula is restored and the saved picture size still matches, the
            // saved shape geometry is kept without a reset.
            if (!m_readingFormula || !this.m_pictureSize.Equals(GetSizeForLayout()))
            {
                ResetLayout(true);
            }
            // The spanned-cell sizing applies only to that reset, and the resulting size then
            // counts as fixed.
            if (m_needCombineSpanCell)
            {
                m_needCombineSpanCell = false;
                needSetSize = false;
            }
            // Formula text is dropped since it is now rebuilt from the range.
            m_formula = null;
            m_readingFormula = false;
            combineSpanCellWhenInit = true;
            OnChanged(this, EventArgs.Empty);
            OnPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Formula"));
        }

        internal bool IsAdjustSizeOnly { get { return m_adjustingSizeOnly; } }

        /// <summary>
        /// True when at least one column and at least one row of the referenced range are visible;
        /// each output reports its own axis. Needs a referenced range.
        /// </summary>
        internal bool IsRangeVisible(out bool rowVisible, out bool columnVisible)
        {
            int columnIndex = this.m_referedCellRange.Column;
            int rowIndex = this.m_referedCellRange.Row;
            int rightBottomColumnIndex = this.m_referedCellRange.Column + this.m_referedCellRange.ColumnCount - 1;
            int rightBottomRowIndex = this.m_referedCellRange.Row + this.m_referedCellRange.RowCount - 1;
            SheetView sourceSheet = this.m_referedCellRange.SheetView;
            columnVisible = false;
            for (int colIndex = columnIndex; colIndex <= rightBottomColumnIndex; colIndex++)
            {
                columnVisible = sourceSheet.GetColumnVisible(colIndex);
                if (columnVisible)
                {
                    break;
                }
            }
            rowVisible = false;
            for (int rowIndexTemp = rowIndex; rowIndexTemp <= rightBottomRowIndex; rowIndexTemp++)
            {
                rowVisible = sourceSheet.GetRowVisible(rowIndexTemp);
                if (rowVisible)
                {
                    break;
                }
            }
            return rowVisible & columnVisible;
        }

        /// <summary>
        /// Moves the shape onto the range's position on the first fit only, and resizes its edges
        /// to the picture size while automatic sizing is on; does nothing without a referenced
        /// range.
        /// </summary>
        private void FitShapeToDataSource()
        {
            if (this.m_referedCellRange == null)
            {
                return;
            }
            PointF location = PointF.Empty;
            bool needSetLocation = m_needSetLoc;
            if (m_needSetLoc)
            {
                location = GetRefrenceRangeAnchorPoint();
                m_needSetLoc = false;
            }
            GraphicsPath gp = (GraphicsPath)theShape;
            if (needSetSize)
            {
                float width = m_pictureSize.Width;
                float height = m_pictureSize.Height;
                int[] drawOrder = new int[] { 0, 1, 2, 3 };
                // The fixed order 0,1,2,3 keeps point 0 in place and sets the width and height
                // edges directly.
                theShape = ResizePath(gp, drawOrder, width, height, false, -1, -1);
                gp = (GraphicsPath)theShape;
            }
            RectangleF bnd = gp.GetBounds();
            // A range position of (0,0) also counts as empty, and the path's own position is then
            // kept.
            if (location.IsEmpty)
            {
                location.X = bnd.X;
                location.Y = bnd.Y;
            }
            if (needSetLocation || needSetSize)
            {
                // IsAdjustSizeOnly and suppressLocatorUpdate are raised only for this bounds
                // change and restored in the finally block even when it throws.
                bool oldAdjustingSizeOnly = this.m_adjustingSizeOnly;
                this.m_adjustingSizeOnly = true;
                bool oldFlag = this.suppressLocatorUpdate;
                this.suppressLocatorUpdate = true;
                try
                {
                    base.SetBoundsFloat(location.X, location.Y, bnd.Width, bnd.Height, false, true);
                }
                finally
                {
                    this.suppressLocatorUpdate = oldFlag;
                    this.m_adjustingSizeOnly = oldAdjustingSizeOnly;
                }
            }
        }

        /// <summary>
        /// Keeps point order[0] fixed and sets the width edge toward order[1] and the height edge
        /// toward order[3], keeping their directions; order[2] is order[1] plus the height vector.
        /// Lengths are absolute, current plus delta when relative, or current times the scale when
        /// a scale above 0 is given, and never below 1. A 100x50 rectangle with relative +20 and 0
        /// becomes 120x50.
        /// </summary>
        private GraphicsPath ResizePath(GraphicsPath gp, int[] drawOrder, float newWidth,
            float newHeight, bool isRelativeChange, float relativeWidthScale, float relativeHeightScale)
        {
            PointF[] p = gp.PathPoints;
            global::Vector2D v1 = new global::Vector2D(p[drawOrder[0]], p[drawOrder[1]]);
            if (isRelativeChange)
            {
                newWidth = v1.Length + newWidth;
            }
            else if (relativeWidthScale > 0)
            {
                newWidth = v1.Length * relativeWidthScale;
            }
            v1 = v1.Normalized;
            v1.Scale(newWidth > MinimumPathLength ? newWidth : MinimumPathLength);
            p[drawOrder[1]] = v1.Translate(p[drawOrder[0]]);

            v1 = new global::Vector2D(p[drawOrder[0]], p[drawOrder[3]]);
            if (isRelativeChange)
            {
                newHeight = v1.Length + newHeight;
            }
            else if (relativeHeightScale > 0)
            {
                newHeight = v1.Length * relativeHeightScale;
            }
            v1 = v1.Normalized;
            v1.Scale(newHeight > MinimumPathLength ? newHeight : MinimumPathLength);
            p[drawOrder[3]] = v1.Translate(p[drawOrder[0]]);
            p[drawOrder[2]] = v1.Translate(p[drawOrder[1]]);
            return new GraphicsPath(p, gp.PathTypes, gp.FillMode);
        }

        /// <summary>
        /// Creates the reference expression of the captured range, offset by the specified rows and columns.
        /// </summary>
        internal FarPoint.CalcEngine.Expression GetReferenceExpression(int rowIndex, int columnIndex)
        {
            if (this.m_referedCellRange == null)
            {
                return null;
            }
            SheetView sheetView = this.m_referedCellRange.SheetView;
            object obj = sheetView.DataModel;
            if (!(obj is FarPoint.Win.Spread.Model.INameSupport))
            {
                return null;
            }

            // A reference on the hosting sheet that was not written with another sheet's name
            // gives a local expression; anything else is external and keeps the source model.
            if (sheetView == this.m_sheet && !isHostingSheetDifferent)
            {
                if (this.m_isAllColumnAndAllRow)
                {
                    return new FarPoint.CalcEngine.RangeExpression(this.m_referedCellRange.Row + rowIndex, this.m_referedCellRange.Column + columnIndex, this.m_referedCellRange.RowCount, this.m_referedCellRange.ColumnCount);
                }
                return new FarPoint.CalcEngine.CellExpression(this.m_referedCellRange.Row + rowIndex, this.m_referedCellRange.Column + columnIndex);
            }
            if (this.m_isAllColumnAndAllRow)
            {
                return new FarPoint.CalcEngine.ExternalRangeExpression(obj, this.m_referedCellRange.Row + rowIndex, this.m_referedCellRange.Column + columnIndex, this.m_referedCellRange.RowCount, this.m_referedCellRange.ColumnCount);
            }
            return new FarPoint.CalcEngine.ExternalCellExpression(obj, this.m_referedCellRange.Row + rowIndex, this.m_referedCellRange.Column + columnIndex);
        }

        internal FarPoint.Win.Spread.Model.CellRange ReferredCellRange
        {
            get
            {
                // Null while no captured source exists, through DataSource.
                if (this.DataSource != null)
                {
                    return new FarPoint.Win.Spread.Model.CellRange(this.DataSource.Row, this.DataSource.Column, this.DataSource.RowCount, this.DataSource.ColumnCount);
                }
                return null;
            }
        }

        public static Form ShowSelectDataForm(Form parentForm, RalraNo spread, SpreadCameraShape cameraShape)
        {
            // Shown modeless, owned by parentForm; the caller receives the form.
            global::CameraShapeSelectForm spreadCameraShapeForm = new global::CameraShapeSelectForm(cameraShape, spread);
            spreadCameraShapeForm.Show(parentForm);
            return spreadCameraShapeForm;
        }

        internal string GetFormulaAt(int rowIndex, int columnIndex)
        {
            // With no range, the stored text is returned, or null when the image is a snapshot
            // rather than one given explicitly.
            if (this.m_referedCellRange == null || this.m_referedCellRange.SheetView == null)
            {
                if (m_cachedImage != null && !m_cachedImageSet)
                {
                    return null;
                }
                return this.m_formula;
            }
            FarPoint.CalcEngine.Expression expression = GetReferenceExpression(rowIndex, columnIndex);
            SheetView sheetView = this.m_referedCellRange.SheetView;
            if (expression == null || sheetView == null)
            {
                return this.m_formula;
            }
            FarPoint.Win.Spread.Model.Parser defaultParser = FarPoint.Win.Spread.Model.Parser.LocalSupport;
            // Reference style order: the capture override, then the hosting sheet, then the source
            // sheet.
            bool isR1C1 = (this.m_capturing ? this.m_capturingReferenceStyle : ((this.m_sheet != null) ? this.m_sheet.ReferenceStyle : sheetView.ReferenceStyle)) == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            // Occurrences of "$?" are removed from the unparsed text.
            return defaultParser.Unparse(expression, 0, 0, isR1C1).Replace("$?", string.Empty);
        }

        /// <summary>
        /// Captures the cells of the sheet specified in the Formula property to use as an image in the SpreadCamera. If Formula is empty, then it means capturing all the sheet cells;  this also will create an automatic link between the selection and any changes in the Formula.
        /// </summary>
        /// <value>A <see cref="System.String"/> that identifies a range of cells on a specific sheet to show as an image.</value>
        [Browsable(true), Category("Data"),
            FpDescription("SpreadCameraShape.Formula")]
        public string Formula
        {
            get
            {
                return GetFormulaAt(0, 0);
            }
            set
            {
                // Without a sheet only the text is stored, to be parsed when SheetView is set.
                if (m_sheet == null)
                {
                    ClearReference(value);
                    return;
                }
                if (Formula != value)
                {
                    ReloadFormula(value);
                    return;
                }
                // Setting the same text ends the capture override once a range exists.
                if (this.m_capturing && m_referedCellRange != null)
                {
                    this.m_capturing = false;
                    this.m_capturingReferenceStyle = m_sheet.ReferenceStyle;
                }
            }
        }

        /// <summary>
        /// Writes the cached image, span-combining flag, picture size, path points, types and fill
        /// mode, the sizing flags, and the formula in R1C1, then an end marker. Fill mode is
        /// written after points and types because DeserializeObjectProps rebuilds the path when it
        /// reads the fill mode.
        /// </summary>
        public override void SerializeProps(XmlTextWriter w)
        {
            base.SerializeProps(w);
            if (this.m_cachedImage != null)
            {
                Serializer.SerializeObject(this.m_cachedImage, "CachedImage", w);
                w.WriteElementString("IsCachedImageSet", m_cachedImageSet.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (m_referedCellRange != null && m_capturedSource != null || !combineSpanCellWhenInit)
            {
                // True when the captured source is as large as the reference, meaning no span
                // widening happened; otherwise the stored flag is written.
                bool need = (m_referedCellRange != null && m_capturedSource != null) ? ((m_referedCellRange.ColumnCount == m_capturedSource.ColumnCount) && (m_referedCellRange.RowCount == m_capturedSource.RowCount)) : combineSpanCellWhenInit;
                w.WriteElementString("CombindingSpanCellWhenInit", need.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (!this.m_pictureSize.IsEmpty)
            {
                Serializer.SerializeObject(this.m_pictureSize, "PictureSize", w);
            }
            if (theShape != null && theShape is GraphicsPath)
            {
                GraphicsPath p = (GraphicsPath)theShape;
                Serializer.SerializeObject(p.PathPoints, "GraphicsPathPoints", w);
                Serializer.SerializeObject(p.PathTypes, "GraphicsPathTypes", w);
                Serializer.SerializeEnum(p.FillMode, "GraphicsPathFillMode", w);
            }
            w.WriteElementString("NeedSetLoc", m_needSetLoc.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("NeedSetSize", needSetSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(Formula))
            {
                bool isCachingForRange1 = m_capturing;
                // Capture flags switch to R1C1 only while the formula element is written, so the
                // saved text is independent of the sheet's style.
                m_capturing = true;
                FarPoint.Win.Spread.Model.ReferenceStyle captureForRangeReferenceStyle1 = this.m_capturingReferenceStyle;
                this.m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                w.WriteElementString("Formula", Formula.ToString(System.Globalization.CultureInfo.InvariantCulture));
                m_capturing = isCachingForRange1;
                this.m_capturingReferenceStyle = captureForRangeReferenceStyle1;
            }
            w.WriteElementString("EndOfCameraProps", "");
        }

        /// <summary>
        /// Reads elements until the EndOfCameraProps marker or the end of the reader. An element
        /// name sets a flag and the following text node is parsed for that flag; after the helper
        /// reads an object, the next Read is skipped so the node it left is handled next.
        /// </summary>
        public override void DeserializeObjectProps(XmlNodeReader r)
        {
            base.DeserializeObjectProps(r);

            bool endCamera = false;
            bool caseFormula = false;
            bool isRead = true;
            bool needSetLocSet = false;
            bool needSetSizeSet = false;
            bool m_cachedImageSetSet = false;
            bool needCombinSpanCellWhenInitSet = false;
            PointF[] points = null;
            byte[] pathTypes = null;
            FillMode fillMode = FillMode.Alternate;
            bool gpFillModeSet = false;
            while (!endCamera)
            {
                if (isRead && !r.Read())
                {
                    return;
                }
                else
                {
                    isRead = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("CachedImage"))
                        {
                            this.m_cachedImage = (Image)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Image));
                            isRead = false;
                        }
                        else if (r.Name.Equals("CombindingSpanCellWhenInit"))
                        {
                            needCombinSpanCellWhenInitSet = true;
                        }
                        else if (r.Name.Equals("Formula"))
                        {
                            caseFormula = true;
                        }
                        else if (r.Name.Equals("EndOfCameraProps"))
                        {
                            endCamera = true;
                        }
                        else if (r.Name.Equals("NeedSetLoc"))
                        {
                            needSetLocSet = true;
                        }
                        else if (r.Name.Equals("NeedSetSize"))
                        {
                            needSetSizeSet = true;
                        }
                        else if (r.Name.Equals("IsCachedImageSet"))
                        {
                            m_cachedImageSetSet = true;
                        }
                        else if (r.Name.Equals("GraphicsPathPoints"))
                        {
                            points = (PointF[])Serializer.CreateObjectInstanceAndDeserialize(r, typeof(PointF[]));
                            isRead = false;
                        }
                        else if (r.Name.Equals("GraphicsPathTypes"))
                        {
                            pathTypes = (byte[])Serializer.CreateObjectInstanceAndDeserialize(r, typeof(byte[]));
                            isRead = false;
                        }
                        else if (r.Name.Equals("GraphicsPathFillMode"))
                        {
                            gpFillModeSet = true;
                        }
                        else if (r.Name.Equals("PictureSize"))
                        {
                            this.m_pictureSize = (Size)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Size));
                            isRead = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (caseFormula)
                        {
                            m_readingFormula = true;
                            m_capturing = true;
                            this.m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                            // With a sheet attached, the formula is parsed with the reading flags
                            // on, so a failure returns quietly; without a sheet only the text is
                            // stored.
                            Formula = r.Value;
                        }
                        else if (needCombinSpanCellWhenInitSet)
                        {
                            combineSpanCellWhenInit = bool.Parse(r.Value);
                        }
                        else if (needSetLocSet)
                        {
                            m_needSetLoc = bool.Parse(r.Value);
                        }
                        else if (needSetSizeSet)
                        {
                            needSetSize = bool.Parse(r.Value);
                        }
                        else if (m_cachedImageSetSet)
                        {
                            m_cachedImageSet = bool.Parse(r.Value);
                        }
                        else if (gpFillModeSet)
                        {
                            fillMode = (FillMode)Serializer.DeserializeEnumValue(r.Value, typeof(FillMode));
                            if (points != null && pathTypes != null)
                            {
                                // The path is rebuilt only if points and types were read before
                                // the fill mode.
                                theShape = new GraphicsPath(points, pathTypes, fillMode);
                                if (theShape != null)
                                {
                                    RectangleF RectF = ((GraphicsPath)theShape).GetBounds();
                                    base.SetBoundsFloat(RectF.X, RectF.Y, RectF.Width, RectF.Height, false, true);
                                }
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (caseFormula && r.Name.Equals("Formula"))
                        {
                            caseFormula = false;
                        }
                        else if (needSetLocSet && r.Name.Equals("NeedSetLoc"))
                        {
                            needSetLocSet = false;
                        }
                        else if (needSetSizeSet && r.Name.Equals("NeedSetSize"))
                        {
                            needSetSizeSet = false;
                        }
                        else if (m_cachedImageSetSet && r.Name.Equals("IsCachedImageSet"))
                        {
                            m_cachedImageSetSet = false;
                        }
                        else if (gpFillModeSet && r.Name.Equals("GraphicsPathFillMode"))
                        {
                            gpFillModeSet = false;
                        }
                        else if (needCombinSpanCellWhenInitSet && r.Name.Equals("CombindingSpanCellWhenInit"))
                        {
                            needCombinSpanCellWhenInitSet = false;
                        }
                        break;
                }
            }
        }

        public override void CopyTo(object target)
        {
            base.CopyTo(target);
            if (target is SpreadCameraShape)
            {
                SpreadCameraShape cameraShape = (SpreadCameraShape)target;
                // Only the formula is copied beyond the base state; the target parses it against
                // its own sheet.
                cameraShape.Formula = this.Formula;
            }
        }

        public override void ResetShape()
        {
            // Without a sheet the base default shape is used; with one, the shape is fitted to the
            // range's size, and the old sizing flag comes back when there is no range.
            ClearLayouts();
            if (m_sheet == null)
            {
                base.ResetShape();
                return;
            }
            bool needSetSizeOldValue = needSetSize;
            needSetSize = true;
            FitShapeToDataSource();
            if (this.m_referedCellRange == null)
            {
                needSetSize = needSetSizeOldValue;
            }
        }

        /// <summary>
        /// Restores the pictures.
        /// </summary>
        public override void Reset()
        {
            // Clears drag and fit state; with no sheet it also drops both images, the reference
            // and the formula.
            base.Reset();
            m_lastPoint = PointF.Empty;
            isPainting = false;
            m_needSetLoc = true;
            needSetSize = true;
            if (m_sheet == null)
            {
                if (m_cachedImage != null)
                {
                    m_cachedImage.Dispose();
                    m_cachedImage = null;
                }
                if (m_imageDraw != null)
                {
                    m_imageDraw.Dispose();
                    m_imageDraw = null;
                }
                m_capturedSource = m_referedCellRange = null;
                m_formula = null;
                m_capturing = false;
                this.m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            }
            m_readingFormula = false;
            combineSpanCellWhenInit = true;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each optional value is preceded by a Has flag so the deserialization constructor
            // reads only what was written.
            base.GetObjectData(info, context);
            bool hasCacheImage = false;
            if (this.m_cachedImage != null)
            {
                hasCacheImage = true;
            }
            info.AddValue("HasCacheImage", hasCacheImage);
            if (hasCacheImage)
            {
                info.AddValue("CachedImage", this.m_cachedImage);
                info.AddValue("IsCachedImageSet", m_cachedImageSet);
            }
            info.AddValue("NeedSetLoc", m_needSetLoc);
            info.AddValue("NeedSetSize", needSetSize);
            bool hasGraphicsPath = theShape is GraphicsPath;
            info.AddValue("HasGraphicsPath", hasGraphicsPath);
            if (hasGraphicsPath)
            {
                GraphicsPath p = (GraphicsPath)theShape;
                info.AddValue("PathPoints", p.PathPoints);
                info.AddValue("PathTypes", p.PathTypes);
                info.AddValue("FillMode", p.FillMode);
            }

            bool hasCombindingSpanCellWhenInit = (m_referedCellRange != null && m_capturedSource != null) || !this.combineSpanCellWhenInit;
            info.AddValue("HasCombindingSpanCellWhenInit", hasCombindingSpanCellWhenInit);
            if (hasCombindingSpanCellWhenInit)
            {
                bool CombindingSpanCellWhenInit = (m_referedCellRange != null && m_capturedSource != null) ? (m_referedCellRange.ColumnCount == m_capturedSource.ColumnCount) && (m_referedCellRange.RowCount == m_capturedSource.RowCount) : this.combineSpanCellWhenInit;
                info.AddValue("CombindingSpanCellWhenInit", CombindingSpanCellWhenInit);
            }
            bool hasPictureSize = !this.m_pictureSize.IsEmpty;
            info.AddValue("HasPictureSize", hasPictureSize);
            if (hasPictureSize)
            {
                info.AddValue("PictureSize", this.m_pictureSize);
            }
            // The formula is written in R1C1 by switching the capture flags for this one read.
            bool origianlIsCapturingForRange = m_capturing;
            m_capturing = true;
            FarPoint.Win.Spread.Model.ReferenceStyle originalReferenceStyle = this.m_capturingReferenceStyle;
            this.m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            info.AddValue("Formula", this.Formula);
            m_capturing = origianlIsCapturingForRange;
            this.m_capturingReferenceStyle = originalReferenceStyle;
        }

        /// <summary>
        /// Reads values in the same order and under the same names as GetObjectData; the formula
        /// goes through the Formula setter with the reading flags set, so a failure there returns
        /// quietly.
        /// </summary>
        public SpreadCameraShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            bool hasCacheImage = info.GetBoolean("HasCacheImage");
            if (hasCacheImage)
            {
                this.m_cachedImage = (Image)info.GetValue("CachedImage", typeof(Image));
                m_cachedImageSet = info.GetBoolean("IsCachedImageSet");
            }
            m_needSetLoc = info.GetBoolean("NeedSetLoc");
            needSetSize = info.GetBoolean("NeedSetSize");
            bool hasGraphicsPath = info.GetBoolean("HasGraphicsPath");
            if (hasGraphicsPath)
            {
                PointF[] pPoints = (PointF[])info.GetValue("PathPoints", typeof(PointF[]));
                byte[] pathTypes = (byte[])info.GetValue("PathTypes", typeof(byte[]));
                FillMode fillMode = (FillMode)info.GetValue("FillMode", typeof(FillMode));
                if (pPoints != null && pathTypes != null)
                {
                    theShape = new GraphicsPath(pPoints, pathTypes, fillMode);
                    if (theShape != null)
                    {
                        RectangleF RectF = ((GraphicsPath)theShape).GetBounds();
                        base.SetBoundsFloat(RectF.X, RectF.Y, RectF.Width, RectF.Height, false, true);
                    }
                }
            }
            bool hasCombindingSpanCellWhenInit = info.GetBoolean("HasCombindingSpanCellWhenInit");
            if (hasCombindingSpanCellWhenInit)
            {
                combineSpanCellWhenInit = info.GetBoolean("CombindingSpanCellWhenInit");
            }
            bool hasPictureSize = info.GetBoolean("HasPictureSize");
            if (hasPictureSize)
            {
                this.m_pictureSize = (Size)info.GetValue("PictureSize", typeof(Size));
            }
            string formula = info.GetString("Formula");
            if (!string.IsNullOrEmpty(formula))
            {
                m_readingFormula = true;
                m_capturing = true;
                this.m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                Formula = formula;
            }
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="SpreadCameraShape"/> class.
        /// </summary>
        public SpreadCameraShape()
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="SpreadCameraShape"/> class with the specified formula to capture, must specify sheet's name.
        /// </summary>
        /// <param name="formula">A formula that identify a region in a spreadsheet to capture.</param>
        /// <remarks>"Sheet1!(A1:B2)".</remarks>
        public SpreadCameraShape(string formula)
            : this(formula, false)
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="SpreadCameraShape"/> class with the specified formula to capture.
        /// </summary>
        /// <param name="formula">A formula that identify a region in a spreadsheet to capture.</param>
        /// <param name="isFormula">Value indicating whether the formula is captured with the A1 reference style.</param>
        internal SpreadCameraShape(string formula, bool isFormula)
        {
            // The formula is only stored here and is parsed once the shape gets a sheet.
            m_formula = formula;
            if (isFormula)
            {
                // isFormula makes later parsing use A1 style instead of the sheet's.
                m_capturing = isFormula;
                this.m_capturingReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            }
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="SpreadCameraShape"/> class to capture a cell of a specified sheet.
        /// </summary>
        /// <param name="sheetView">A SheetView object that present a sheet.</param>
        /// <param name="cellRange">A cell range on that sheet.</param>
        public SpreadCameraShape(SheetView sheetView, FarPoint.Win.Spread.Model.CellRange cellRange)
        {
            // The range is kept only when the sheet's model supports names; a 1x1 range becomes a
            // single-cell reference.
            if (sheetView != null && cellRange != null && sheetView.DataModel is FarPoint.Win.Spread.Model.INameSupport)
            {
                m_referedCellRange = new FarPoint.Win.Spread.Chart.SheetCellRange(sheetView, cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                this.m_isAllColumnAndAllRow = !(cellRange.RowCount == 1 && cellRange.ColumnCount == 1);
            }
        }

        internal SpreadCameraShape(SheetView sheetView, FarPoint.Win.Spread.Model.CellRange cellRange, bool TheSheetView, bool isEnteringUnionRange)
            : this(sheetView, cellRange, TheSheetView)
        {
            // Runs after the chained constructors, so the explicit flag replaces the one derived
            // from the range size.
            this.m_isAllColumnAndAllRow = isEnteringUnionRange;
        }

        internal SpreadCameraShape(SheetView sheetView, FarPoint.Win.Spread.Model.CellRange cellRange, bool TheSheetView)
            : this(sheetView, cellRange)
        {
            // Marks the reference as belonging to another sheet when the caller says it is not the
            // hosting one.
            isHostingSheetDifferent = !TheSheetView;
        }

        protected override void SetInitialShape()
        {
            // A 75x75 rectangle path at the origin, its four points in the order the rest of the
            // code expects.
            SetBounds(0, 0, DEFAULT_SHAPE_WIDTH, DEFAULT_SHAPE_HEIGHT);
            GraphicsPath gp = new GraphicsPath();
            gp.AddRectangle(Rectangle);
            theShape = gp;
        }

        /// <summary>
        /// Releases both images held by the shape.
        /// </summary>
        public void Dispose()
        {
            if (m_cachedImage != null)
            {
                m_cachedImage.Dispose();
                m_cachedImage = null;
            }
            if (m_imageDraw != null)
            {
                m_imageDraw.Dispose();
                m_imageDraw = null;
            }
        }

        /// <summary>
        /// GDI platform calls used to render the captured range into a bitmap.
        /// </summary>
        internal static class GdiNative
        {
            public const int DibRgbColors = 0;
            public const int SrcCopy = 0x00CC0020;
            public const int DibPalColors = 1;
            public const int Planes = 1;

            [DllImport("gdi32.dll")]
            public static extern IntPtr DeleteDC(IntPtr hDc);
            [DllImport("gdi32.dll")]
            public static extern IntPtr DeleteObject(IntPtr hObject);
            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
            [DllImport("gdi32.dll")]
            public static extern IntPtr SelectObject(IntPtr hdc, IntPtr bmp);
            [DllImport("user32.dll")]
            public static extern IntPtr ReleaseDC(IntPtr hWnd);
            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateDIBSection(IntPtr hdc, [In, MarshalAs(UnmanagedType.LPStruct)] BitmapInfoBuffer pbmi, uint iUsage, out IntPtr ppvBits, IntPtr hSection, uint dwOffset);

            public static int BitDepthIndex = 2;
            public static int BitDepthRgb = 4;

            /// <summary>
            /// Explicit 40-byte layout matching the Windows BITMAPINFOHEADER passed to
            /// CreateDIBSection; HeaderSize is measured with Marshal.SizeOf.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public class BitmapInfoHeader
            {
                [FieldOffset(0)]
                public uint HeaderSize;
                [FieldOffset(4)]
                public int Width3;
                [FieldOffset(8)]
                public int Height3;
                [FieldOffset(12)]
                public short Planes;
                [FieldOffset(14)]
                public short BitCount;
                [FieldOffset(16)]
                public uint Compression;
                [FieldOffset(20)]
                public uint SizeImage;
                [FieldOffset(24)]
                public int XPelsPerMeter;
                [FieldOffset(28)]
                public int YPelsPerMeter;
                [FieldOffset(32)]
                public uint ClrUsed;
                [FieldOffset(36)]
                public uint ClrImportant;

                public BitmapInfoHeader(int width, int height, int bpp, DibUsage compression)
                {
                    // Planes is 1 and the image size is 0, which Windows accepts for uncompressed
                    // bitmaps.
                    this.HeaderSize = (uint)Marshal.SizeOf(typeof(BitmapInfoHeader));
                    this.Width3 = width;
                    this.Height3 = height;
                    this.Planes = 1;
                    this.BitCount = (short)bpp;
                    this.Compression = (uint)compression;
                    this.SizeImage = this.ClrUsed = this.ClrImportant = 0;
                    this.XPelsPerMeter = this.YPelsPerMeter = 0;
                }
            }

            /// <summary>
            /// Header at offset 0 followed by room for 256 color table entries from byte 40, as
            /// CreateDIBSection expects.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public class BitmapInfoBuffer
            {
                [FieldOffset(0)]
                public BitmapInfoHeader Header;
                [FieldOffset(40), MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
                public uint[] Colors;

                public BitmapInfoBuffer(int width, int height, int bpp, DibUsage compression)
                {
                    this.Header = new BitmapInfoHeader(width, height, bpp, compression);
                    this.Colors = new uint[256];
                }
            }

            public enum DibUsage : int
            {
                RgbColors = 0,
                PaletteColors = 1,
                PaletteIndexed = 2,
                Reserved3 = 3,
                Reserved4 = 4,
                Reserved5 = 5
            }
        }
    }
}
