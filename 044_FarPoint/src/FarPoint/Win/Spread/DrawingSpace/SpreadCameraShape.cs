/*
 * Shows a live picture of a block of spreadsheet cells as a drawing shape, with a cached bitmap
 * standing in when no range is bound. ParseFormula turns the formula into a range and
 * SetDataSource stores it, keeping sourceRange as given and capturedSource widened over merges,
 * then sizes the four-point path from the cells. OnPaint calls RenderImage, which builds a layout
 * cache once through CreateLayout and draws the cells with PaintRange into a bitmap that is
 * rotated and stretched into the shape. Any zoom, scale or side-length change must call
 * ClearLayout. Serialization stores the formula in R1C1 and restores it without throwing on stale
 * references.
 */
namespace FarPoint.Win.Spread.DrawingSpace
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using FarPoint.CalcEngine;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Chart;
    using FarPoint.Win.Spread.DrawingSpace.Internal;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Native;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Win;
    using Appearance = FarPoint.Win.Spread.Appearance;
    using CellRange = FarPoint.Win.Spread.Model.CellRange;
    using Color = System.Drawing.Color;
    using FillMode = System.Drawing.Drawing2D.FillMode;
    using Font = System.Drawing.Font;
    using Image = System.Drawing.Image;
    using PropertyChangingEventArgs = FarPoint.Win.Spread.Model.PropertyChangingEventArgs;
    using PropertyChangingEventHandler = FarPoint.Win.Spread.Model.PropertyChangingEventHandler;
    using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;

    /// <summary>
    /// Two persistence paths exist side by side: GetObjectData with the SerializationInfo
    /// constructor, and SerializeProps with DeserializeObjectProps for XML. Each writes the cached
    /// image, the NeedSetLoc and NeedSetSize flags, the path points, the merge-combining flag,
    /// pictureSize and the formula, and each reader depends on the order its own writer uses.
    /// </summary>
    [Serializable]
    public class SpreadCameraShape : PSShape, ISerializable, IDisposable
    {
        /// <summary>
        /// Cleared together with moveInProgress on mouse up; while either is true, OnMouseMove
        /// keeps routing pointer moves to DoSize, DoRotate or DoMove even without parent capture.
        /// </summary>
        [NonSerialized]
        private bool resizeInProgress = false;
        [NonSerialized]
        private bool moveInProgress = false;
        /// <summary>
        /// When true, removing the source (a null range in SetDataSource or an empty formula in
        /// ParseFormula's unbound branch) first renders the current cells into cachedImage, so the
        /// shape keeps showing its last content instead of going blank.
        /// </summary>
        internal bool shouldCacheImage = true;
        /// <summary>
        /// Backing delegate for PropertyChanging; the accessors replace it with compare-and-swap
        /// instead of plain assignment.
        /// </summary>
        private PropertyChangingEventHandler propertyChanging;
        /// <summary>
        /// Makes GetSourceSize measure capturedSource instead of sourceRange. SetDataSource sets it
        /// for a single cell lying inside a larger merge, uses it for one size refresh, then clears
        /// it and turns automatic sizing off so that merged size sticks.
        /// </summary>
        private bool useCapturedRangeSize = false;
        /// <summary>
        /// The range actually painted: sourceRange grown over every merged cell it touches through
        /// GetMergedCellRange. Null while unbound; RenderImage, CreateLayout and CreateMetafile all
        /// read from it.
        /// </summary>
        private SheetCellRange capturedSource = null;
        /// <summary>
        /// The range as the formula or constructor gave it, after SetDataSource has clamped
        /// whole-row or whole-column references and capped counts. GetFormulaText rebuilds Formula
        /// from it, so its counts decide the text shown.
        /// </summary>
        private SheetCellRange sourceRange = null;
        /// <summary>
        /// Raw formula text held while no range is bound, for example before an owner sheet exists;
        /// SetDataSource sets it to null once a range is bound, after which Formula is produced
        /// from sourceRange.
        /// </summary>
        private string formulaText;
        /// <summary>
        /// While true, UpdateShapeBounds moves the shape to the sheet position of the range's
        /// top-left cell and then clears it. Any assignment to Left, Top or Location clears it, so
        /// a hand-placed shape stays put until Reset or deserialization sets the flag again.
        /// </summary>
        private bool needsLocationSet = true;
        /// <summary>
        /// While true, UpdateShapeBounds resizes the path to pictureSize, so the shape follows the
        /// pixel size of its cells. Explicit sizing with an owner sheet, DoSize, xjxs and the
        /// merged-cell case in SetDataSource clear it; Reset and ResetShape set it again.
        /// </summary>
        internal bool needsSizeSet = true;
        /// <summary>
        /// Read only in ParseFormula's unbound branch: the current Formula is then read in R1C1 and
        /// written back into formulaText after SetUnboundFormula, so the old text survives the
        /// change.
        /// </summary>
        internal bool preserveFormula = false;
        /// <summary>
        /// Sheet that hosts the shape; null while detached. Parsing and reference style come from
        /// it, while the painted cells come from sourceRange's own sheet, which may be a different
        /// one.
        /// </summary>
        private SheetView ownerSheet = null;
        /// <summary>
        /// When true, storedReferenceStyle replaces the owner sheet's reference style both for
        /// parsing and for writing Formula. Serialization switches it to R1C1 around each Formula
        /// read, and a successful bind clears it so later text follows the sheet.
        /// </summary>
        private bool useStoredReferenceStyle = false;
        /// <summary>
        /// Meaningful only while useStoredReferenceStyle is true; A1 is the resting value.
        /// </summary>
        private ReferenceStyle storedReferenceStyle = ReferenceStyle.A1;
        /// <summary>
        /// Zoom the layout cache was built at; ClearLayout resets it to 1 and UpdateDiagonalLayout
        /// passes it to TextRotationCache.LayoutRange.
        /// </summary>
        private float layoutScale = 1;
        /// <summary>
        /// Image shown when there is no live range: restored from serialization, set through
        /// SetCachedImage, or rendered by RenderCachedImage when the source is removed. OnPaint
        /// draws a clone or grayscale copy of it, not the field itself.
        /// </summary>
        private Image cachedImage;
        /// <summary>
        /// The last picture rendered while the shape is moving; OnPaint reuses it instead of
        /// rendering every frame until the mouse is released, and OnMouseUp, Reset and Dispose
        /// release it.
        /// </summary>
        private Image dragImage = null;
        /// <summary>
        /// True when cachedImage is meant to stand for the shape, set by SetCachedImage and by
        /// deserialization. With it set, SetDataSource trims an out-of-range reference to the sheet
        /// instead of throwing, and ParseFormula drops a bad formula and keeps the image.
        /// </summary>
        private bool isCachedImageSet = false;
        /// <summary>
        /// EMF built by CreateMetafile and handed back on later calls until ClearMetafile disposes
        /// it.
        /// </summary>
        private Metafile metafile;
        /// <summary>
        /// Unzoomed pixel size of the source cells as GetSourceSize measured them at the last size
        /// refresh. OnPaint divides the shape's side lengths by it to find the render zoom, and
        /// UpdateShapeBounds sizes the path to it.
        /// </summary>
        private Size pictureSize = Size.Empty;
        /// <summary>
        /// Pixel size of the cached layout at layoutScale, taken by CreateLayout from where the
        /// last column band and row segment end; RenderImage and CreateMetafile size their drawing
        /// surface from it.
        /// </summary>
        private Size layoutSize = Size.Empty;
        /// <summary>
        /// True only during OnPaint. PaintRange skips any other camera shape with it set, so two
        /// cameras that show each other's cells do not paint each other endlessly.
        /// </summary>
        internal bool isPainting;
        /// <summary>
        /// Set by another camera's PaintRange while it paints this shape inside its picture;
        /// OnPaint then leaves dragImage alone and disposes the image it rendered right after
        /// drawing it.
        /// </summary>
        internal bool isDrawingCameraContent = false;
        /// <summary>
        /// Chooses between range form and single-cell form when CreateReferenceExpression rebuilds
        /// the formula; ParseFormula sets it from the kind of expression parsed.
        /// </summary>
        private bool isRangeReference = true;
        /// <summary>
        /// When true, SetDataSource widens a multi-cell source over merged cells before storing it.
        /// Serialization writes it as CombindingSpanCellWhenInit so a reloaded shape repeats the
        /// same choice; SetDataSource and Reset set it back to true.
        /// </summary>
        private bool combineSpanCellsOnInit = true;
        /// <summary>
        /// Path corner that stays fixed while a handle is dragged, picked in OnMouseDown as the
        /// corner opposite the grabbed handle and held in unzoomed shape coordinates, the units
        /// DoSize works in.
        /// </summary>
        private PointF resizeAnchor;
        /// <summary>
        /// Set on mouse down over an enabled, selectable shape; OnMouseMove turns it into
        /// isDragging only while the left button is held.
        /// </summary>
        private bool isMouseDown = false;
        /// <summary>
        /// Together with the root view's own drag state, decides in OnPaint whether dragImage may
        /// be reused.
        /// </summary>
        private bool isDragging = false;
        /// <summary>
        /// Reading direction the layout cache was built for; LayoutCreated reports false when the
        /// current direction differs, so switching RightToLeft forces a rebuild.
        /// </summary>
        private bool layoutRightToLeft = false;
        /// <summary>
        /// The layout cache built by CreateLayout: row segments, column bands, merge and overflow
        /// spans and the text rotation cache. They are set and cleared together, and PaintRange
        /// hands them to the painting context.
        /// </summary>
        private SegmentList rowSegments;
        private AxisBandList columnBands;
        private SpanList2 cellSpans;
        private TextRotationCache textRotationCache = null;
        /// <summary>
        /// True only while UpdateShapeBounds commits its own bounds through base.SetBoundsFloat;
        /// IsAdjustSizeOnly exposes it so other code can tell that change apart from a user resize.
        /// </summary>
        [NonSerialized]
        private bool isAdjustingSizeOnly;
        /// <summary>
        /// When true, CreateReferenceExpression writes the external, sheet-qualified form even if
        /// the cells sit on the owner sheet.
        /// </summary>
        private bool isExternalReference;
        /// <summary>
        /// Set while a serialized formula is being applied. ParseFormula then returns false on
        /// failure instead of throwing, SetDataSource keeps the size when pictureSize still matches
        /// the cells, and SetDataSource clears the flag after the first bind.
        /// </summary>
        private bool isRestoringFormula;


        /// <summary>
        /// Lets other classes raise Changed without a property change, with empty event arguments.
        /// </summary>
        internal void NotifyChanged()
        {
            this.OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Add and remove are compare-and-swap loops: read the delegate, build the combined or
        /// reduced one, and store it only if the field still holds what was read; otherwise retry
        /// with the newer value. Two threads subscribing at once therefore both end up in the list.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler previous;
                PropertyChangingEventHandler handler = this.propertyChanging;
                do
                {
                    previous = handler;
                    PropertyChangingEventHandler combined = (PropertyChangingEventHandler)Delegate.Combine(previous, value);
                    handler = Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.propertyChanging, combined, previous);
                }
                while (handler != previous);
            }
            remove
            {
                PropertyChangingEventHandler previous;
                PropertyChangingEventHandler handler = this.propertyChanging;
                do
                {
                    previous = handler;
                    PropertyChangingEventHandler remaining = (PropertyChangingEventHandler)Delegate.Remove(previous, value);
                    handler = Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.propertyChanging, remaining, previous);
                }
                while (handler != previous);
            }
        }

        /// <summary>
        /// Raised by ParseFormula's unbound branch and by SetDataSource before they change the
        /// formula, carrying the new text, or null when the source is removed.
        /// </summary>
        protected virtual void OnPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (this.propertyChanging != null)
            {
                this.propertyChanging(sender, e);
            }
        }

        /// <summary>
        /// Puts the shape in the unbound state: keeps the text as typed without parsing it, drops
        /// both ranges and the layout, and returns the reference flags to their defaults, so
        /// GetFormulaText falls back to this text until a later parse binds a range.
        /// </summary>
        private void SetUnboundFormula(string formula)
        {
            this.isExternalReference = false;

            this.isRangeReference = true;
            this.formulaText = formula;
            this.capturedSource = this.sourceRange = null;
            this.ClearLayout();
        }

        /// <summary>
        /// True while the shape still takes its size from its cells and a range is bound.
        /// ApplyFormulaText uses it to force a size refresh when a parse binds the first range.
        /// </summary>
        internal bool IgnoreSizing
        {
            get
            {
                return (this.needsSizeSet && (this.sourceRange != null));
            }
        }

        /// <summary>
        /// Nothing to show: no formula text, no bound range and no cached image.
        /// </summary>
        internal bool IsEmpty
        {
            get
            {
                return (((string.IsNullOrEmpty(this.formulaText) && (this.sourceRange == null)) && (this.cachedImage == null)));
            }
        }

        internal SheetView SheetView
        {
            get
            {
                return this.ownerSheet;
            }
            set
            {
                // Assigning the current sheet again does nothing.
                if (this.SheetView != value)
                {
                    // A bound range must stay within one RalraNo: when the new sheet has an owner
                    // and the range's sheet is not among that owner's Sheets, the assignment is
                    // refused before anything changes.
                    if (this.sourceRange != null && value != null && value.GetFirstOwner() != null)
                    {
                        RalraNo spread = value.GetFirstOwner();
                        if (!spread.Sheets.Contains(this.sourceRange.SheetView))
                        {
                            throw new ArgumentException(SpreadResources.Strings.GetString("SpreadCameraShape.InvalidSheetView"));
                        }
                    }
                    // The previous sheet is kept so a failed parse can undo the switch; the
                    // exception then reaches the caller with the old owner back in place.
                    SheetView previousSheet = this.ownerSheet;
                    this.ownerSheet = value;
                    // Formula is read after the new owner is assigned, so unless a stored
                    // reference style is in effect the text comes out in the new sheet's style and
                    // is parsed back in that same style.
                    string str = this.Formula;
                    if (this.ownerSheet != null)
                    {
                        try
                        {
                            this.ParseFormula(str);
                        }
                        catch
                        {
                            this.ownerSheet = previousSheet;
                            throw;
                        }
                    }
                    else
                    {
                        // Detaching keeps the formula only as text and resets the style and merge
                        // flags, so attaching to another sheet later parses it afresh.
                        this.SetUnboundFormula(str);
                        this.useStoredReferenceStyle = false;
                        this.storedReferenceStyle = ReferenceStyle.A1;
                        this.combineSpanCellsOnInit = true;
                        this.isRestoringFormula = false;
                    }
                }
            }
        }

        /// <summary>
        /// Looks for the RalraNo in three places, first match wins: a parent that is one, the p_a
        /// of the ShapeProps form holding a DrawingSpaceHost parent, or the first owner of the
        /// owner sheet. Returns null when none applies.
        /// </summary>
        private RalraNo GetSpread()
        {
            RalraNo spreadv = null;
            if (this.Parent is RalraNo)
            {
                spreadv = (RalraNo)this.Parent;
            }
            else if (this.Parent is DrawingSpaceHost)
            {
                // A DrawingSpaceHost parent must sit on a ShapeProps form; any other form, or
                // none, makes these lines throw.
                ShapeProps props = (ShapeProps)this.Parent.FindForm();
                spreadv = props.p_a;
            }
            else if (this.ownerSheet != null)
            {
                spreadv = this.ownerSheet.GetFirstOwner();
            }
            return spreadv;
        }

        /// <summary>
        /// Measures the cells in unzoomed pixels by summing column widths, doubled while the
        /// worksheet displays formulas, and row heights including preview rows. Example: two
        /// 64-pixel columns by three 20-pixel rows give 128 by 60, or 256 by 60 with formulas
        /// shown. Each side is at least 1; with no range to measure the result is Size.Empty.
        /// </summary>
        private Size GetSourceSize()
        {
            int width = 0;
            int height = 0;
            SheetCellRange range = this.sourceRange;
            if (this.useCapturedRangeSize)
            {
                range = this.capturedSource;
            }
            if (range == null)
            {
                return Size.Empty;
            }
            int column = range.Column;
            int columnCount = range.ColumnCount;
            int row = range.Row;
            int rowCount = range.RowCount;
            SheetView sheetView = range.SheetView;
            int widthFactor = (((Worksheet)sheetView.Worksheet).View.DisplayFormulas ? 2 : 1);
            for (int i = column; i < (column + columnCount); i++)
            {
                width += sheetView.GetColumnWidth(i) * widthFactor;
            }
            for (int j = row; j < (row + rowCount); j++)
            {
                height += sheetView.GetRowHeightWithPreview(j);
            }
            return new Size((width > 1) ? width : 1, (height > 1) ? height : 1);
        }

        /// <summary>
        /// Sheet position of a range's top-left cell: the widths of all columns before it and the
        /// heights of all rows before it, with the same formula doubling and preview rows as
        /// GetSourceSize. Example: a range starting at column 2 behind two 64-pixel columns has x =
        /// 128.
        /// </summary>
        private Point GetRangeLocation(SheetCellRange range)
        {
            int x = 0;
            int y = 0;
            int column = range.Column;
            int row = range.Row;
            SheetView sheetView = range.SheetView;
            int widthFactor = (((Worksheet)sheetView.Worksheet).View.DisplayFormulas ? 2 : 1);
            for (int i = 0; i < column; i++)
            {
                x += sheetView.GetColumnWidth(i) * widthFactor;
            }
            for (int j = 0; j < row; j++)
            {
                y += sheetView.GetRowHeightWithPreview(j);
            }
            return new Point(x, y);
        }

        private Point GetCapturedLocation()
        {
            return this.GetRangeLocation(this.capturedSource);
        }

        private Point GetSourceLocation()
        {
            return this.GetRangeLocation(this.sourceRange);
        }

        /// <summary>
        /// Scales the captured position and truncates toward zero, so (101, 41) at scale 0.5
        /// becomes (50, 20).
        /// </summary>
        private Point GetScaledCapturedLocation(float scale)
        {
            Point point = this.GetCapturedLocation();
            return new Point((int)(point.X * scale), (int)(point.Y * scale));
        }

        /// <summary>
        /// True only when a RalraNo is found and its RightToLeft is Yes; Inherit counts as not
        /// mirrored.
        /// </summary>
        private bool IsRightToLeft()
        {
            RalraNo spread = this.GetSpread();
            return ((spread != null) && (spread.RightToLeft == RightToLeft.Yes));
        }

        /// <summary>
        /// Scales the shape's two sides by a and b: ResizePath measures edges 0-1 and 0-3,
        /// multiplies each by its factor and rebuilds the path with corner 0 fixed. Example: a 100
        /// by 50 shape with a = 2 and b = 0.5 becomes 200 by 25. A factor of 0 or less leaves the
        /// requested length at 0, which ResizePath raises to 1. Base bounds follow the new path,
        /// and automatic sizing is switched off so a later refresh keeps this size.
        /// </summary>
        internal override void xjxs(float a, float b)
        {
            GraphicsPath path = (GraphicsPath)this.theShape;
            int[] corners = new int[] { 0, 1, 2, 3 };
            this.theShape = this.ResizePath(path, corners, 0f, 0f, false, a, b);
            path = (GraphicsPath)this.theShape;
            RectangleF bounds = path.GetBounds();
            base.SetBoundsFloat(bounds.X, bounds.Y, bounds.Width, bounds.Height, false, true);
            this.needsSizeSet = false;
        }

        /// <summary>
        /// Only a real scale drops the layout cache, because the next paint needs it at a different
        /// render zoom; a 1 by 1 call keeps it.
        /// </summary>
        public override void Scale(float scaleX, float scaleY, bool repaint)
        {
            if ((scaleX != 1f) || (scaleY != 1f))
            {
                this.ClearLayout();
            }
            base.Scale(scaleX, scaleY, repaint);
        }

        /// <summary>
        /// With a path present, the requested size becomes growth relative to the current bounds,
        /// applied along the shape's own sides so a rotated shape stretches in its own directions.
        /// Example: bounds 100 by 50 and a request for 120 by 50 give +20 on the first edge chosen
        /// by GetCornerOrder and +0 on the other. The base then receives the path's resulting
        /// bounds, not the requested size, and the layout is dropped only if a side length changed.
        /// An empty path falls back to plain bounds.
        /// </summary>
        protected override void SetBoundsFloat(float x, float y, float width, float height, bool adjustRegion, bool recursive)
        {
            GraphicsPath theShape = (GraphicsPath)this.theShape;
            bool isEmptyPath = ((theShape == null) || (theShape.PointCount <= 0));
            if (isEmptyPath)
            {
                base.SetBoundsFloat(x, y, width, height, adjustRegion, recursive);
            }
            else
            {
                RectangleF bounds = theShape.GetBounds();
                width -= bounds.Width;
                height -= bounds.Height;
                int[] corners = this.GetCornerOrder(theShape.PathPoints, bounds);
                SizeF size = this.GetShapeSize();
                this.theShape = this.ResizePath(theShape, corners, width, height, true, -1f, -1f);
                theShape = (GraphicsPath)this.theShape;
                bounds = theShape.GetBounds();
                SizeF newSize = this.GetShapeSize();
                base.SetBoundsFloat(x, y, bounds.Width, bounds.Height, false, recursive);
                if ((size.Width != newSize.Width) || (size.Height != newSize.Height))
                {
                    this.ClearLayout();
                }
            }
        }

        /// <summary>
        /// Orders the four corners so that, of the two edges meeting at order[0], the one to
        /// order[1] is more in line with +X and the one to order[3] is the other; ResizePath grows
        /// width along the first and height along the second. It starts from the highest point
        /// (smallest Y, first index on ties) and the rightmost of the rest. Example: (0,0),
        /// (100,0), (100,50), (0,50) gives top 0, right 1 and the order 0, 1, 2, 3. A path without
        /// exactly four points keeps the identity order.
        /// </summary>
        private int[] GetCornerOrder(PointF[] points, RectangleF bounds)
        {
            int[] order = new int[] { 0, 1, 2, 3 };
            int count = 4;
            if ((points != null) && (points.Length == count))
            {
                float minY = float.MaxValue;
                int top = -1;
                for (int i = 0; i < count; i++)
                {
                    PointF point = points[i];
                    if (minY > point.Y)
                    {
                        minY = point.Y;
                        top = i;
                    }
                }
                float maxX = float.MinValue;
                int right = -1;
                for (int j = 0; j < count; j++)
                {
                    if (j != top)
                    {
                        PointF point = points[j];
                        if (maxX < point.X)
                        {
                            maxX = point.X;
                            right = j;
                        }
                    }
                }
                // Opposite corners are two apart in the ring of four, so a rightmost corner
                // diagonal to the top one shares no edge with it; the next-rightmost remaining
                // corner is taken instead.
                if (((top + 2) % count) == right)
                {
                    int next = -1;
                    maxX = float.MinValue;
                    for (int k = 0; k < count; k++)
                    {
                        if ((k != top) && (k != right))
                        {
                            PointF point = points[k];
                            if (maxX < point.X)
                            {
                                maxX = point.X;
                                next = k;
                            }
                        }
                    }
                    right = next;
                }
                order[0] = top;
                order[1] = right;
                order[2] = (top + 2) % count;
                order[3] = (right + 2) % count;
                // Compares the cosines with +X of the two edges at order[0]: from order[3] to
                // order[0] and from order[0] to order[1]. If the second is smaller the ring is
                // rotated by one place, so the edge with the larger cosine becomes order[0] to
                // order[1]. In the rectangle example the cosines are 0 and 1, so nothing moves.
                Vector2D horizontal = new Vector2D(bounds.Width, 0f);
                horizontal = horizontal.Normalized;
                PointF first = points[order[0]];
                PointF last = points[order[3]];
                Vector2D edge = new Vector2D(last, first);
                edge = edge.Normalized;
                float leftDot = Vector2D.Dot(edge, horizontal);
                PointF second = points[order[1]];
                edge = new Vector2D(first, second);
                edge = edge.Normalized;
                float topDot = Vector2D.Dot(horizontal, edge);
                if (topDot < leftDot)
                {
                    top = order[2];
                    order[2] = order[1];
                    order[1] = order[0];
                    order[0] = order[3];
                    order[3] = top;
                }
            }
            return order;
        }

        /// <summary>
        /// The handle position comes from the path itself, so it follows rotation rather than the
        /// axis-aligned bounds passed in.
        /// </summary>
        internal override RectangleF GetRotateHandleRectangle(RectangleF bounds)
        {
            GraphicsPath path = theShape as GraphicsPath;
            return this.GetRotateHandleBounds(bounds, path, base.ScaleFactor);
        }

        /// <summary>
        /// The handle is a circle of radius 5 times scale, or 15 times scale on a touch parent,
        /// around GetRotateHandleCenter. Only the centre is multiplied by the zoom, not the radius.
        /// Example: centre (50, -20), scale 1, zoom 2 gives the rectangle (95, -45, 10, 10).
        /// Returns empty when p_g is set, rotation is off or there is no path.
        /// </summary>
        private RectangleF GetRotateHandleBounds(RectangleF bounds, GraphicsPath path, float scale)
        {
            if (!this.p_g && this.CanRotate)
            {
                PointF center = this.GetRotateHandleCenter(path, scale);
                if (center == PointF.Empty)
                {
                    return RectangleF.Empty;
                }
                RectangleF empty = RectangleF.Empty;
                float radius = 5f * scale;
                if ((this.Parent is ITouchStatusProvider) && (this.Parent as ITouchStatusProvider).IsTouchStatus)
                {
                    radius = 15f * scale;
                }
                float zoomFactor = this.ZoomFactor;
                if (zoomFactor == 1f)
                {
                    empty = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
                }
                else
                {
                    empty = new RectangleF(center.X * zoomFactor - radius, center.Y * zoomFactor - radius, radius * 2f, radius * 2f);
                }
                return empty;
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Midpoint of the edge from point 0 to point 1, pushed along the direction from point 3 to
        /// point 0 by 15 plus half of 10, both times scale and divided by zoom. Example: a
        /// rectangle from (0,0) to (100,50) at scale 1 and zoom 1 puts the centre at (50, -20), 20
        /// units past the top edge, and the offset turns with the shape. Needs at least four path
        /// points.
        /// </summary>
        private PointF GetRotateHandleCenter(GraphicsPath path, float scale)
        {
            if (path == null)
            {
                return PointF.Empty;
            }
            PointF[] points = path.PathPoints;
            PointF topCenter = new PointF((points[1].X + points[0].X) / 2f, (points[1].Y + points[0].Y) / 2f);
            Vector2D side = new Vector2D(points[3], points[0]);
            Vector2D direction = side.Normalized;
            float zoomFactor = this.ZoomFactor;
            direction.Scale((15f * scale) / zoomFactor + (((10f * scale) / 2f) / zoomFactor));
            PointF center = direction.Translate(topCenter);
            return new PointF(center.X, center.Y);
        }

        /// <summary>
        /// Does nothing when there is no drag image.
        /// </summary>
        internal void DisposeDragImage()
        {
            if (this.dragImage != null)
            {
                this.dragImage.Dispose();
                this.dragImage = null;
            }
        }

        /// <summary>
        /// Drawn only for the parent's active windowless object, when p_g is not set and rotation
        /// is allowed. The circle comes from GetRotateHandleBounds in zoomed units and is divided
        /// by the zoom here, while the stem runs 15 units times the DPI ratio over the zoom outward
        /// from the top-edge midpoint. On a touch parent the circle shrinks by 10 on each side and
        /// the stem starts 5 units out from the edge.
        /// </summary>
        internal override void PaintRotateHandle(Graphics g, RectangleF clip)
        {
            if (!this.p_g && (this.Parent != null) && (this.Parent is IWindowlessChildSupport) && (((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject == this))
            {
                // DPI ratio against 96, the same factor passed as scale to GetRotateHandleBounds
                // below.
                float dpiScale = g.DpiX / 96f;
                if (this.CanRotate)
                {
                    GraphicsPath path = this.GetDisplayPath();
                    if (path != null)
                    {
                        PointF[] pathPoints = path.PathPoints;
                        PointF topCenter = new PointF((pathPoints[1].X + pathPoints[0].X) / 2f, (pathPoints[1].Y + pathPoints[0].Y) / 2f);
                        RectangleF handleBounds = this.GetRotateHandleBounds(this.Rectangle, path, g.DpiX / 96f);
                        if ((this.Parent is ITouchStatusProvider) && (this.Parent as ITouchStatusProvider).IsTouchStatus)
                        {
                            handleBounds.Inflate(-10f, -10f);
                        }
                        float zoomFactor = this.ZoomFactor;
                        if (zoomFactor != 1f)
                        {
                            handleBounds.Y = handleBounds.Y / zoomFactor;
                            // Height is divided once and copied into Width; the rectangle is
                            // square, so both sides match.
                            handleBounds.Height = handleBounds.Width = handleBounds.Height / zoomFactor;
                            handleBounds.X = handleBounds.X / zoomFactor;
                        }
                        Vector2D side = new Vector2D(pathPoints[3], pathPoints[0]);
                        Vector2D direction = side.Normalized;
                        direction.Scale((15f * dpiScale) / zoomFactor);
                        PointF lineEnd = direction.Translate(topCenter);
                        PointF lineStart = topCenter;
                        if ((this.Parent is ITouchStatusProvider) && (this.Parent as ITouchStatusProvider).IsTouchStatus)
                        {
                            Vector2D offset = side.Normalized;
                            offset.Scale((5f * dpiScale) / zoomFactor);
                            lineStart = offset.Translate(topCenter);
                        }
                        bool isZoomed = zoomFactor != 1f;
                        g.FillEllipse(Brushes.Lime, handleBounds);
                        // A zoomed draw creates its own pen of width 1/zoom and disposes it at the
                        // end; the unzoomed case borrows the shared Pens.Black, which must not be
                        // disposed.
                        Pen penv = isZoomed ? new Pen(Brushes.Black, 1f / zoomFactor) : Pens.Black;
                        SmoothingMode smoothingMode = g.SmoothingMode;
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.DrawEllipse(penv, handleBounds);
                        g.SmoothingMode = smoothingMode;
                        g.DrawLine(penv, lineStart.X, lineStart.Y, lineEnd.X, lineEnd.Y);
                        if (isZoomed)
                        {
                            penv.Dispose();
                        }
                    }
                }
            }
        }

        internal override float ZoomFactor
        {
            get
            {
                return base.ZoomFactor;
            }
            // Every assignment drops the layout, since the cached row and column sizes were
            // computed at the previous zoom.
            set
            {
                base.ZoomFactor = value;
                this.ClearLayout();
            }
        }

        /// <summary>
        /// Frees the cached image only while formula text is present; an image standing in for a
        /// shape without formula text is kept.
        /// </summary>
        internal void DisposeCachedImage()
        {
            if ((this.cachedImage != null) && !string.IsNullOrEmpty(this.formulaText))
            {
                this.cachedImage.Dispose();
                this.cachedImage = null;
            }
        }

        /// <summary>
        /// Draws the captured cells and everything floating over them: first the sheet content
        /// through PaintSheetContent with this shape's layout cache, then the sheet's child
        /// controls with their viewport narrowed to the range, then other shapes whose anchors meet
        /// the range, then cell notes in the range. Each container's temporary settings are put
        /// back afterwards. bounds is the drawing surface at the origin; targetBounds is the same
        /// area at the range's scaled sheet position.
        /// </summary>
        private void PaintRange(Graphics graphics, Rectangle bounds, Rectangle targetBounds, SpreadView spreadView, SheetView sheet, CellRange range, float zoom, float scale, float dpiScale, bool printing)
        {
            // Without a worksheet or its p_f nothing is drawn and the surface stays as the caller
            // cleared it.
            if ((sheet.Worksheet == null) || (sheet.Worksheet.p_f == null))
            {
                return;
            }
            bool rightToLeft = this.IsRightToLeft();
            WindowsGraphics windowsGraphics = new SpreadWindowGraphics(graphics, 0);
            // The context carries the cached rows, column bands and spans, so cells are placed at
            // the positions CreateLayout computed, starting at 0 for the first captured row and
            // column.
            CellPaintingContext context = new CellPaintingContext(windowsGraphics, graphics, sheet, sheet.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
            context.RightToLeft = rightToLeft;
            context.EnableDiagonalLine = sheet.EnableDiagonalLine;
            context.ZoomFactorIncludeDpi = zoom;
            context.rowLayout = null;
            context.rowCache = this.rowSegments;
            context.columnCache = this.columnBands;
            context.mergeState = this.cellSpans;
            context.SpreadViewHost = spreadView;
            spreadView.PaintSheetContent(context, bounds, this.textRotationCache, this.rowSegments, this.columnBands, this.cellSpans, this.GetSpread(), sheet, rightToLeft, zoom, scale, printing);
            SpreadChildControlContainer controlContainer = sheet.ControlContainer;
            if ((controlContainer != null) && (controlContainer.Count > 0))
            {
                // The container's current viewport is saved and put back after painting.
                // InitializeViewport takes inclusive last indices, so a range at column 2 with 3
                // columns becomes 2 to 4.
                int leftColumn = controlContainer.LeftColumn;
                int topRow = controlContainer.TopRow;
                int rightColumn = controlContainer.RightColumn;
                int bottomRow = controlContainer.BottomRow;
                controlContainer.InitializeViewport(range.Column, range.Row, (range.Column + range.ColumnCount) - 1, (range.Row + range.RowCount) - 1);
                bool wasPrinting = controlContainer.isPrinting;
                float zoomFactor = controlContainer.ZoomFactor;
                controlContainer.ZoomFactor = zoom;
                // Controls are painted with printing switched on and this zoom, then both values
                // are restored.
                controlContainer.isPrinting = true;
                controlContainer.Paint(graphics, bounds);
                controlContainer.isPrinting = wasPrinting;
                controlContainer.ZoomFactor = zoomFactor;
                controlContainer.InitializeViewport(leftColumn, topRow, rightColumn, bottomRow);
            }
            SpreadShapesContainer drawingContainer = sheet.DrawingContainer;
            if ((drawingContainer != null) && (drawingContainer.Count > 0))
            {
                // Shapes are painted in container order. Skipped are this shape, shapes whose
                // anchor misses the range, and camera shapes already inside OnPaint, which stops
                // mutual cameras from recursing.
                foreach (PSShape shapev in drawingContainer.ContainedObjects)
                {
                    ShapeAnchor anchor = drawingContainer.GetShapeAnchorById(shapev.UniqueIdentifier);
                    if (((shapev != this) && range.Intersects(anchor.p_a, anchor.p_b, (anchor.p_e - anchor.p_a) + 1, (anchor.p_f - anchor.p_b) + 1)) && !(shapev is SpreadCameraShape && ((SpreadCameraShape)shapev).isPainting))
                    {
                        GraphicsState gstate = graphics.Save();
                        // Translating by minus the target's top-left maps scaled sheet positions
                        // into the bitmap, so a range starting at (128, 40) at zoom 1 moves to the
                        // origin. Right-to-left instead mirrors each shape from the target's right
                        // edge: with a right edge of 200, left 10 and width 30, the translation is
                        // 150 and the shape lands at 160 to 190.
                        if (rightToLeft)
                        {
                            graphics.TranslateTransform((targetBounds.Left + targetBounds.Width) - (((shapev.Width + (2 * shapev.Left)) * zoom)), (float)-targetBounds.Top);
                        }
                        else
                        {
                            graphics.TranslateTransform((float)-targetBounds.Left, (float)-targetBounds.Top);
                        }
                        if (shapev is SpreadCameraShape)
                        {
                            ((SpreadCameraShape)shapev).isDrawingCameraContent = true;
                        }
                        graphics.ScaleTransform(zoom, zoom);
                        // TempScaleDimensionX is set to the DPI ratio for this draw and restored
                        // afterwards; the camera flag tells a nested camera shape it is being
                        // painted inside a picture.
                        float tempScaleDimensionX = shapev.TempScaleDimensionX;
                        shapev.TempScaleDimensionX = graphics.DpiX / 96f;
                        shapev.OnPaintBackground(graphics, shapev.Rectangle);
                        shapev.OnPaint(graphics, shapev.Rectangle);
                        shapev.TempScaleDimensionX = tempScaleDimensionX;
                        if (shapev is SpreadCameraShape)
                        {
                            ((SpreadCameraShape)shapev).isDrawingCameraContent = false;
                        }
                        graphics.Restore(gstate);
                    }
                }
            }
            // The notes container is moved to the drawing container's panes with the range's
            // top-left as its origin, the notes are painted, then every saved value is restored.
            SpreadNotesContainer notesContainer = sheet.NotesContainer;
            if ((notesContainer != null) && (notesContainer.ContainedObjects.Count > 0))
            {
                int savedLeftColumn = notesContainer.LeftColumn;
                int savedTopRow = notesContainer.TopRow;
                int rowPane = notesContainer.RowPane;
                int columnPane = notesContainer.ColumnPane;
                notesContainer.RowPane = sheet.DrawingContainer.RowPane;
                notesContainer.ColumnPane = sheet.DrawingContainer.ColumnPane;
                notesContainer.LeftColumn = range.Column;
                notesContainer.TopRow = range.Row;
                foreach (CellNote note in notesContainer.ContainedObjects)
                {
                    if (range.Intersects(note.CellRange))
                    {
                        Point anchorPoint = note.AnchorPoint;
                        note.cameraDrawing = true;
                        PointF location = new PointF((float)(anchorPoint.X + note.X), (float)(anchorPoint.Y + note.Y));
                        SizeF size = new SizeF((float)note.Width, (float)note.Height);
                        // Note geometry is held at the note's own zoom, so it is rescaled by zoom
                        // over that zoom: a note at zoom 2 drawn at zoom 1 is halved.
                        float noteScale = zoom / note.ZoomFactor;
                        // In right-to-left the location and anchor point are shifted using the
                        // owner sheet's drawing viewport width and the target width converted to
                        // the note's zoom, before scaling.
                        if (rightToLeft && (this.ownerSheet != null))
                        {
                            int viewportWidth = this.ownerSheet.DrawingContainer.ViewportWidth;
                            location.X -= (((2f * note.X) + note.Width) + viewportWidth) - (targetBounds.Width * (note.ZoomFactor / zoom));
                            anchorPoint = new Point(anchorPoint.X - (viewportWidth - ((int)(targetBounds.Width * (note.ZoomFactor / zoom)))), anchorPoint.Y);
                        }
                        anchorPoint.X = (int)(anchorPoint.X * noteScale);
                        anchorPoint.Y = (int)(anchorPoint.Y * noteScale);
                        note.AnchorPoint = anchorPoint;
                        RectangleF noteBounds = new RectangleF(location, size);
                        noteBounds = new RectangleF(noteScale * noteBounds.X, noteScale * noteBounds.Y, noteScale * noteBounds.Width, noteScale * noteBounds.Height);
                        float zoomFactor = 0f;
                        float scaleDimension = 0f;
                        // The note's temporary zoom and scale dimension are saved, replaced for
                        // this draw and put back; cameraDrawing is set only for the duration.
                        note.GetTemporaryZoomFactorAndScaleDimension(out zoomFactor, out scaleDimension);
                        note.SetTemporaryZoomFactorAndScaleDimension(zoom, graphics.DpiX / 96f);
                        note.OnPaintBackground(graphics, Rectangle.Round(noteBounds));
                        note.OnPaint(graphics, Rectangle.Round(noteBounds));
                        note.cameraDrawing = false;
                        note.SetTemporaryZoomFactorAndScaleDimension(zoomFactor, scaleDimension);
                    }
                }
                notesContainer.RowPane = rowPane;
                notesContainer.ColumnPane = columnPane;
                notesContainer.LeftColumn = savedLeftColumn;
                notesContainer.TopRow = savedTopRow;
            }
            windowsGraphics.Dispose();
        }

        /// <summary>
        /// Takes ownership of image: the previous cache is disposed first, and the new one is
        /// marked as deliberately set, which lets later parsing and binding fall back to it.
        /// </summary>
        internal void SetCachedImage(Image image)
        {
            if (this.cachedImage != null)
            {
                this.cachedImage.Dispose();
                this.cachedImage = null;
            }
            this.cachedImage = image;
            this.isCachedImageSet = true;
        }

        /// <summary>
        /// Renders the captured cells at zoom 1 from the root workbook view. The layout is cleared
        /// before and after, so this zoom-1 layout is neither reused from nor left behind for
        /// on-screen painting at another zoom. Returns null without a RalraNo, and a copy of the
        /// current cached image when there is no captured range.
        /// </summary>
        internal Image RenderCachedImage()
        {
            Image image = null;
            RalraNo spread = this.GetSpread();
            if (spread != null)
            {
                SpreadView rootWorkbook = spread.GetRootWorkbook();
                this.ClearLayout();
                image = this.RenderImage(rootWorkbook, 1f, 1f);
                this.ClearLayout();
            }
            return image;
        }

        /// <summary>
        /// Rebuilds the layout at zoom 1; CreateMetafile reads layoutSize, so this (or a paint)
        /// must run first for a metafile of live cells.
        /// </summary>
        internal void RefreshLayout()
        {
            this.ClearLayout();
            this.CreateLayout(1f);
        }

        /// <summary>
        /// Makes an EMF+ picture of the shape once and keeps it. With a captured range it paints
        /// the cells at scale 1 onto a surface of layoutSize, so a layout must already exist; with
        /// an empty layoutSize nothing is drawn and null is returned. Without a range it copies the
        /// cached image at its own pixel size. The picture is referenced against the screen device
        /// context, which is released afterwards.
        /// </summary>
        internal Metafile CreateMetafile(bool printing)
        {
            Metafile metafile = this.metafile;
            if (metafile != null)
            {
                return metafile;
            }
            Graphics g = Graphics.FromHwndInternal(IntPtr.Zero);
            IntPtr hdc = g.GetHdc();
            if (hdc != IntPtr.Zero)
            {
                SheetView view = null;
                int width = 0;
                int height = 0;
                RalraNo spread = this.GetSpread();
                SpreadView spreadView = null;
                Rectangle rect = Rectangle.Empty;
                Rectangle destRect = Rectangle.Empty;
                float scale = 1f;
                // Live cells also need the root workbook view; otherwise only the cached image can
                // be used.
                bool hasSource = (spread != null) && (this.capturedSource != null) && spread.GetRootWorkbook() != null;
                if (hasSource)
                {
                    spreadView = spread.GetRootWorkbook();
                    view = this.capturedSource.SheetView;
                    Size size = this.layoutSize;
                    Point point = this.GetScaledCapturedLocation(scale);
                    rect = new Rectangle(new Point(0, 0), size);
                    destRect = new Rectangle(point, size);
                    width = size.Width;
                    height = size.Height;
                }
                else if (this.cachedImage != null)
                {
                    width = this.cachedImage.Width;
                    height = this.cachedImage.Height;
                    rect = new Rectangle(new Point(0, 0), new Size(width, height));
                }
                if ((width > 0) && (height > 0))
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // The frame is given in pixels as 0 to width by 0 to height, matching the
                        // clip set below.
                        metafile = new Metafile(stream, hdc, new RectangleF(0f, 0f, (float)width, (float)height), MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
                        using (Graphics metafileGraphics = Graphics.FromImage(metafile))
                        {
                            metafileGraphics.SmoothingMode = SmoothingMode.HighQuality;
                            metafileGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            metafileGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                            metafileGraphics.CompositingQuality = CompositingQuality.HighQuality;
                            metafileGraphics.PageUnit = GraphicsUnit.Pixel;
                            metafileGraphics.SetClip(new RectangleF(0f, 0f, (float)width, (float)height));
                            // A white fill keeps areas the cells do not cover from staying
                            // transparent.
                            metafileGraphics.Clear(Color.White);
                            if (hasSource)
                            {
                                CellRange cellRange = new CellRange(this.capturedSource.Row, this.capturedSource.Column, this.capturedSource.RowCount, this.capturedSource.ColumnCount);
                                this.PaintRange(metafileGraphics, rect, destRect, spreadView, view, cellRange, scale, scale, metafileGraphics.DpiX / 96f, printing);
                            }
                            else if (this.cachedImage != null)
                            {
                                metafileGraphics.DrawImage(this.cachedImage, rect);
                            }
                        }
                    }
                }
            }
            g.ReleaseHdc(hdc);
            g.Dispose();
            // A failed build stores null, so the next call tries again.
            this.metafile = metafile;
            return metafile;
        }

        /// <summary>
        /// Disposes the stored metafile and drops the layout, so RefreshLayout or a paint is needed
        /// again before CreateMetafile can draw live cells.
        /// </summary>
        internal void ClearMetafile()
        {
            if (this.metafile != null)
            {
                this.metafile.Dispose();
                this.metafile = null;
            }
            this.ClearLayout();
        }

        /// <summary>
        /// Renders the captured cells into a new image at zoom; the caller owns it. It starts from
        /// a copy of cachedImage, which is what comes back when there is no view, no captured
        /// range, no memory DC, or the range no longer fits its sheet. The layout is built at zoom
        /// only when none exists, so callers must ClearLayout whenever the zoom changes. Drawing
        /// goes into a 32-bit DIB section selected into a memory DC.
        /// </summary>
        private Image RenderImage(SpreadView spreadView, float zoom, float scale)
        {
            Image image = (this.cachedImage == null) ? null : ((Image)this.cachedImage.Clone());
            if ((spreadView != null) && (this.capturedSource != null))
            {
                Graphics graphics = Graphics.FromHwndInternal(IntPtr.Zero);
                IntPtr hdc = graphics.GetHdc();
                IntPtr memoryDC = NativeMethods.CreateCompatibleDC(hdc);
                graphics.ReleaseHdc(hdc);
                if (memoryDC != IntPtr.Zero)
                {
                    SheetView sheet = this.capturedSource.SheetView;
                    // Rows or columns removed since binding can leave the range past the sheet's
                    // end; then the fallback copy is returned.
                    if (((this.capturedSource.Row + this.capturedSource.RowCount) <= sheet.RowCount) && ((this.capturedSource.Column + this.capturedSource.ColumnCount) <= sheet.ColumnCount))
                    {
                        if (!this.LayoutCreated)
                        {
                            this.CreateLayout(zoom);
                        }
                        // The target rectangle is the range's sheet position at this zoom with the
                        // layout's size; PaintRange uses it to translate floating shapes.
                        Point point = this.GetScaledCapturedLocation(zoom);
                        Rectangle dest = new Rectangle(new Point(0, 0), this.layoutSize);
                        Rectangle destRect = new Rectangle(point, this.layoutSize);
                        int width = this.layoutSize.Width;
                        int height = this.layoutSize.Height;
                        NativeMethods.BitmapInfo bitmapInfo = new NativeMethods.BitmapInfo(width, height, 32, NativeMethods.BitmapCompression.Rgb);
                        IntPtr bits = IntPtr.Zero;
                        IntPtr bitmap = NativeMethods.CreateDIBSection(memoryDC, bitmapInfo, 0, out bits, IntPtr.Zero, 0);
                        if (bitmap != IntPtr.Zero)
                        {
                            IntPtr previousObject = NativeMethods.SelectObject(memoryDC, bitmap);
                            Graphics bitmapGraphics = Graphics.FromHdc(memoryDC);
                            bitmapGraphics.SetClip(dest);
                            bitmapGraphics.Clear(Color.White);
                            CellRange area = new CellRange(this.capturedSource.Row, this.capturedSource.Column, this.capturedSource.RowCount, this.capturedSource.ColumnCount);
                            this.PaintRange(bitmapGraphics, dest, destRect, spreadView, sheet, area, zoom, scale, bitmapGraphics.DpiX / 96f, true);
                            bitmapGraphics.Dispose();
                            // FromHbitmap copies the pixels into a managed image, which is why the
                            // GDI bitmap can be deleted below.
                            image = Image.FromHbitmap(bitmap);
                            Image original = image;
                            if (base.IsGrayscale)
                            {
                                // ToGrayscale may return a new image, so the colour one is
                                // disposed only when a different object came back.
                                image = ElementWindowless.ToGrayscale(image);
                            }
                            if (original != image)
                            {
                                original.Dispose();
                            }
                            // The original object is selected back into the DC before the bitmap
                            // and the DC are deleted.
                            NativeMethods.SelectObject(memoryDC, previousObject);
                        }
                        NativeMethods.DeleteObject(bitmap);
                    }
                }
                NativeMethods.DeleteDC(memoryDC);
                graphics.Dispose();
            }
            return image;
        }

        /// <summary>
        /// True side lengths of the shape, from path point 0 to points 1 and 3, unlike bounds,
        /// which grow when the shape is rotated. Example: a 100 by 50 rectangle turned 90 degrees
        /// still gives 100 by 50. Requires a path of at least four points.
        /// </summary>
        private SizeF GetShapeSize()
        {
            GraphicsPath path = this.theShape as GraphicsPath;
            PointF[] points = path.PathPoints;
            Vector2D top = new Vector2D(points[0], points[1]);
            Vector2D left = new Vector2D(points[0], points[3]);
            return new SizeF((float)top.Length, (float)left.Length);
        }

        /// <summary>
        /// Content is drawn only when not rotating or resizing; during those only the outline
        /// shows. A cached image is copied, in grayscale when printing a grayscale shape. With a
        /// live range the cells are rendered at the zoom that makes the picture at least as large
        /// as the shape in both directions, then drawn rotated about the shape's centre into its
        /// unrotated rectangle and clipped to it. The outline is painted last whenever the shape is
        /// visible.
        /// </summary>
        public override void OnPaint(Graphics g, Rectangle rectInput)
        {
            if (this.Visible && this.Redraw)
            {
                this.isPainting = true;
                Rectangle clientRectangle = this.GetClientRectangle(rectInput);
                bool usesDragImage = false;
                bool reusesDragImage = false;
                if ((this.rotating == 0) && (this.resizeHandle == -1))
                {
                    Image sourceImage;
                    RalraNo spread = this.GetSpread();
                    if (spread != null)
                    {
                        if (this.cachedImage != null)
                        {
                            if (spread.IsPrinting && base.IsGrayscale)
                            {
                                sourceImage = ElementWindowless.ToGrayscale(this.cachedImage);
                            }
                            else
                            {
                                sourceImage = (Image)this.cachedImage.Clone();
                            }
                        }
                        else
                        {
                            sourceImage = null;
                        }
                        Image image = sourceImage;
                        SpreadView rootWorkbook = spread.GetRootWorkbook();
                        RectangleF originalBounds = this.OriginalBounds;
                        SizeF size = this.GetShapeSize();
                        // Keeps the stored position but takes GetShapeSize, so the picture is laid
                        // out at the shape's real side lengths and the rotation below turns it
                        // into place.
                        originalBounds = new RectangleF(new PointF(originalBounds.X, originalBounds.Y), size);
                        if ((rootWorkbook != null) && (this.capturedSource != null))
                        {
                            Size sourceSize = this.pictureSize;
                            float scaleX = originalBounds.Width / ((float)sourceSize.Width);
                            float scaleY = originalBounds.Height / ((float)sourceSize.Height);
                            // Render zoom is the view zoom times the larger of the two ratios
                            // between shape side and cell size. Example: cells of 200 by 100 in a
                            // 300 by 120 shape at zoom 1 give 1.5 and 1.2, so the cells render at
                            // 1.5 and are squeezed vertically when drawn.
                            float renderZoom = Math.Max((float)(this.ZoomFactor * scaleX), (float)(this.ZoomFactor * scaleY));
                            bool isMovingShape = this.isDragging || rootWorkbook.IsDragingAndMove;
                            // While the shape or the root view is dragging and the mouse is still
                            // down, the previous picture is reused instead of rendering every
                            // frame. A shape painted inside another camera never uses or replaces
                            // it.
                            if (!this.isDrawingCameraContent && isMovingShape && (this.dragImage != null) && !rootWorkbook.IsMouseUp)
                            {
                                image = this.dragImage;
                                usesDragImage = true;
                                reusesDragImage = true;
                            }
                            else
                            {
                                // A fresh render becomes the new dragImage; if no move is in
                                // progress it is disposed again right after drawing, further down
                                // this block.
                                usesDragImage = isMovingShape;
                                if (this.dragImage != null && !this.isDrawingCameraContent)
                                {
                                    this.dragImage.Dispose();
                                    this.dragImage = null;
                                }
                                image = this.RenderImage(rootWorkbook, renderZoom, this.ZoomFactor);
                                if (!this.isDrawingCameraContent)
                                {
                                    this.dragImage = image;
                                }
                            }
                        }
                        if (image != null)
                        {
                            PointF center = new PointF(originalBounds.X + (originalBounds.Width / 2f), originalBounds.Y + (originalBounds.Height / 2f));
                            GraphicsState gstate = g.Save();
                            Matrix matrix = g.Transform.Clone();
                            // Flips mirror the angle: a horizontal flip negates it, a vertical
                            // flip takes it from 360, and the result is brought into 0 to 360.
                            // Example: 30 degrees with a horizontal flip becomes -30, then 330.
                            // Right-to-left negates the final angle again.
                            float angle = this.rotatedAngle % 360f;
                            if (this.FlipHorizontal)
                            {
                                // The drag image was flipped in place when first drawn, so a
                                // reused one is not flipped a second time.
                                if (!reusesDragImage)
                                {
                                    image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                                }
                                angle = -1f * angle;
                            }
                            if (this.FlipVertical)
                            {
                                if (!reusesDragImage)
                                {
                                    // Rotate180FlipX amounts to a vertical flip.
                                    image.RotateFlip(RotateFlipType.Rotate180FlipX);
                                }
                                angle = 360f - angle;
                            }
                            angle = angle % 360f;
                            if (angle < 0f)
                            {
                                angle += 360f;
                            }
                            if (this.IsRightToLeft())
                            {
                                angle = -1f * angle;
                            }
                            matrix.RotateAt(angle, center);
                            g.Transform = matrix;
                            // The clip is intersected after the rotation is set, so it is the
                            // rotated rectangle that limits drawing.
                            g.IntersectClip(originalBounds);
                            g.DrawImage(image, Rectangle.Round(originalBounds));
                            // An image rendered for a nested camera draw is kept nowhere, so it is
                            // disposed at once.
                            if (this.isDrawingCameraContent && image != null)
                            {
                                image.Dispose();
                                image = null;
                            }
                            if ((!this.isDrawingCameraContent && (this.dragImage != null)) && !usesDragImage)
                            {
                                this.dragImage.Dispose();
                                this.dragImage = null;
                            }
                            g.Restore(gstate);
                        }
                        // The clone or grayscale copy of cachedImage is released here unless it is
                        // the cached image itself, whether it was drawn or replaced by a fresh
                        // render.
                        if ((sourceImage != null) && (sourceImage != this.cachedImage))
                        {
                            sourceImage.Dispose();
                        }
                    }
                }
                this.PaintOutline(g, clientRectangle);
                this.isPainting = false;
            }
        }

        /// <summary>
        /// Converts a zoomed point back to shape units by dividing by the zoom and rounding: (150,
        /// 75) at zoom 1.5 becomes (100, 50).
        /// </summary>
        internal override Point cvrz(Point a)
        {
            float zoomFactor = this.ZoomFactor;
            PointF point = new PointF(((float)a.X) / zoomFactor, ((float)a.Y) / zoomFactor);
            return Point.Round(point);
        }

        /// <summary>
        /// Orthogonal projection of the direction vector onto the line through origin along axis,
        /// returned as a point. Example: axis (0, 10) and direction (3, 4) give cosine 0.8 and
        /// distance 4, so the result is origin plus (0, 4). For an obtuse angle the axis is
        /// reversed so the distance stays positive; the projected point is the same either way.
        /// Coordinates within 0.03 of zero snap to 0, so a point a hair below zero from rounding
        /// still passes ArePointsValid.
        /// </summary>
        private PointF ProjectPoint(PointF origin, Vector2D axis, PointF target, Vector2D direction)
        {
            float axisLength = axis.Length;
            float directionLength = direction.Length;
            float dot = Vector2D.Dot(axis, direction);
            float cosine = dot / (axisLength * directionLength);
            if (cosine < 0f)
            {
                axis.Scale(-1f);
                dot = Vector2D.Dot(axis, direction);
                cosine = dot / (axisLength * directionLength);
            }
            float distance = directionLength * cosine;
            Vector2D unit = axis.Normalized;
            unit.Scale(distance);
            PointF result = unit.Translate(origin);
            result.Y = (Math.Abs((double)(result.Y - 0f)) < 0.03) ? 0f : result.Y;
            result.X = (Math.Abs((double)(result.X - 0f)) < 0.03) ? 0f : result.X;
            return result;
        }

        /// <summary>
        /// Resizes by moving corners relative to the fixed resizeAnchor. The pointer is turned into
        /// unzoomed coordinates and ignored unless it is at least 1 unit from the anchor on both
        /// axes and has positive coordinates. Corner handles 0, 2, 5 and 7 put their corner on the
        /// pointer and project the two neighbouring corners onto the sides from the anchor; edge
        /// handles 1, 3, 4 and 6 project the pointer onto one side and shift that whole edge by the
        /// same offset.
        /// </summary>
        protected override void DoSize(int resizeHandle, Point pt)
        {
            float zoomFactor = this.ZoomFactor;
            bool proportional = this.SizeProportional;
            GraphicsPath theShape = (GraphicsPath)this.theShape;
            PointF target = new PointF(((float)pt.X) / zoomFactor, ((float)pt.Y) / zoomFactor);
            PointF[] pathPoints = theShape.PathPoints;
            if (((Math.Abs((double)(target.X - this.resizeAnchor.X)) >= 1.0) && (Math.Abs((double)(target.Y - this.resizeAnchor.Y)) >= 1.0)) && ((pt.X > 0) && (pt.Y > 0)))
            {
                this.PrepareForMovingResizing();
                Vector2D side;
                Vector2D diagonal;
                PointF point;
                Vector2D offset;
                switch (resizeHandle)
                {
                    // Handle on point 0, anchored at point 2: point 0 follows the pointer while
                    // points 3 and 1 slide along the sides from the anchor.
                    case 0:
                        side = new Vector2D(this.resizeAnchor, pathPoints[3]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        pathPoints[3] = point;
                        pathPoints[0] = target;
                        side = new Vector2D(this.resizeAnchor, pathPoints[1]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        pathPoints[1] = point;
                        break;

                    // Handle between points 0 and 1, anchored at point 3: the pointer is projected
                    // onto the side through point 0, and point 1 moves by the same offset, so the
                    // edge shifts without tilting.
                    case 1:
                        side = new Vector2D(this.resizeAnchor, pathPoints[0]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        offset = new Vector2D(pathPoints[0], point);
                        pathPoints[0] = point;
                        pathPoints[1] = offset.Translate(pathPoints[1]);
                        break;

                    // Handle on point 1, anchored at point 3: point 1 follows the pointer while
                    // points 0 and 2 are projected onto the sides from the anchor.
                    case 2:
                        side = new Vector2D(this.resizeAnchor, pathPoints[0]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        offset = new Vector2D(pathPoints[0], point);
                        pathPoints[0] = point;
                        pathPoints[1] = target;
                        side = new Vector2D(this.resizeAnchor, pathPoints[2]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        pathPoints[2] = point;
                        break;

                    // Handle between points 3 and 0, anchored at point 1: point 0 is projected
                    // onto the side from the anchor and point 3 moves by the same offset.
                    case 3:
                        side = new Vector2D(this.resizeAnchor, pathPoints[0]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        offset = new Vector2D(pathPoints[0], point);
                        pathPoints[0] = point;
                        pathPoints[3] = offset.Translate(pathPoints[3]);
                        break;

                    // Handle between points 1 and 2, anchored at point 0: point 1 is projected
                    // along the side from the anchor and point 2 follows by the same offset.
                    case 4:
                        side = new Vector2D(this.resizeAnchor, pathPoints[1]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        offset = new Vector2D(pathPoints[1], point);
                        pathPoints[1] = point;
                        pathPoints[2] = offset.Translate(pathPoints[2]);
                        break;

                    // Handle on point 2, anchored at point 0: point 2 follows the pointer while
                    // points 1 and 3 are projected onto the sides from the anchor.
                    case 5:
                        side = new Vector2D(this.resizeAnchor, pathPoints[1]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        offset = new Vector2D(pathPoints[1], point);
                        pathPoints[1] = point;
                        pathPoints[2] = target;
                        side = new Vector2D(this.resizeAnchor, pathPoints[3]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        pathPoints[3] = point;
                        break;

                    // Handle between points 2 and 3, anchored at point 0: point 3 is projected
                    // along the side from the anchor and point 2 follows by the same offset.
                    case 6:
                        side = new Vector2D(this.resizeAnchor, pathPoints[3]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        offset = new Vector2D(pathPoints[3], point);
                        pathPoints[3] = point;
                        pathPoints[2] = offset.Translate(pathPoints[2]);
                        break;

                    // Handle on point 3, anchored at point 1: point 3 follows the pointer while
                    // points 2 and 0 are projected onto the sides from the anchor.
                    case 7:
                        side = new Vector2D(this.resizeAnchor, pathPoints[2]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        pathPoints[2] = point;
                        pathPoints[3] = target;
                        side = new Vector2D(this.resizeAnchor, pathPoints[0]);
                        diagonal = new Vector2D(this.resizeAnchor, target);
                        point = this.ProjectPoint(this.resizeAnchor, side, target, diagonal);
                        pathPoints[0] = point;
                        break;
                }
                // PathPoints returned a copy, so rejected points leave the shape untouched;
                // accepted ones replace the path, update the base bounds, stop automatic sizing
                // and refresh the height-to-width ratio kept for proportional sizing.
                if (this.ArePointsValid(pathPoints))
                {
                    this.ClearLayout();
                    this.theShape = new GraphicsPath(pathPoints, theShape.PathTypes, theShape.FillMode);
                    theShape = (GraphicsPath)this.theShape;
                    RectangleF bounds = theShape.GetBounds();
                    base.SetBoundsFloat(bounds.X, bounds.Y, bounds.Width, bounds.Height, false, true);
                    this.needsSizeSet = false;
                    if (proportional)
                    {
                        this._currentRatio = ((float)base.Height) / ((float)base.Width);
                    }
                }
            }
        }

        /// <summary>
        /// Only the first four points are checked, and only for negative coordinates, which keeps
        /// the shape from being dragged past the top or left of its surface.
        /// </summary>
        private bool ArePointsValid(PointF[] points)
        {
            for (int i = 0; i < 4; i++)
            {
                if ((points[i].X < 0f) || (points[i].Y < 0f))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Ends every gesture state and drops the drag picture, so the next paint renders fresh
        /// content.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.resizeInProgress = this.moveInProgress = false;
            this.isMouseDown = this.isDragging = false;
            if (this.dragImage != null)
            {
                this.dragImage.Dispose();
                this.dragImage = null;
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// The anchor is the corner that must stay put for the grabbed handle, in the numbering of
        /// ComputeGrabHandles: point 2 for handle 0, point 3 for handles 1 and 2, point 1 for
        /// handles 3 and 7, point 0 for handles 4, 5 and 6.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!this.p_g && (this.Selectable && this.Enabled))
            {
                this.isMouseDown = true;
                Point pt = new Point(e.X, e.Y);
                this.resizeHandle = this.GrabHandleFromPoint(pt);
                if ((this.resizeHandle != -1) && (this.theShape is GraphicsPath))
                {
                    GraphicsPath theShape = (GraphicsPath)this.theShape;
                    switch (this.resizeHandle)
                    {
                        case 0:
                            this.resizeAnchor = theShape.PathPoints[2];
                            break;

                        case 1:
                        case 2:
                            this.resizeAnchor = theShape.PathPoints[3];
                            break;

                        case 3:
                        case 7:
                            this.resizeAnchor = theShape.PathPoints[1];
                            break;

                        case 4:
                        case 5:
                        case 6:
                            this.resizeAnchor = theShape.PathPoints[0];
                            break;
                    }
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// In right-to-left the handles and cursors are worked out on the path returned by m_m
        /// rather than the stored one.
        /// </summary>
        private GraphicsPath GetDisplayPath()
        {
            GraphicsPath path = this.theShape as GraphicsPath;
            if (!this.IsRightToLeft())
            {
                return path;
            }
            GraphicsPath mirroredPath = this.m_m(path);
            return mirroredPath;
        }

        /// <summary>
        /// Grab handles from the display path; on a touch parent each non-empty handle shrinks by
        /// 10 on every side, so a 30-unit touch square becomes 10 across.
        /// </summary>
        internal override void bfxd(RectangleF bounds, ref RectangleF[] handle)
        {
            GraphicsPath path = this.GetDisplayPath();
            this.ComputeGrabHandles(bounds, ref handle, path);
            if ((this.Parent is ITouchStatusProvider) && (this.Parent as ITouchStatusProvider).IsTouchStatus)
            {
                for (int i = 0; i < handle.Length; i++)
                {
                    RectangleF rect = handle[i];
                    if (!rect.IsEmpty)
                    {
                        rect.Inflate(-10f, -10f);
                        handle[i] = rect;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a direction angle in degrees to a resize cursor in 45-degree sectors: near 0 or 180
        /// gives SizeWE, near 45 or 225 SizeNESW, near 90 SizeNS, and anything not matched earlier,
        /// such as near 135 or 315, SizeNWSE. An exact border such as 22.5 falls to the last case.
        /// </summary>
        private Cursor GetResizeCursor(double angle)
        {
            if (((337.5 < angle) || (angle < 22.5)) || ((angle > 157.5) && (angle < 202.5)))
            {
                return Cursors.SizeWE;
            }
            if (((angle > 22.5) && (angle < 67.5)) || ((angle > 202.5) && (angle < 247.5)))
            {
                return Cursors.SizeNESW;
            }
            if (((angle > 67.5) && (angle < 112.5)) || ((angle > 202.5) && (angle < 292.5)))
            {
                return Cursors.SizeNS;
            }
            return Cursors.SizeNWSE;
        }

        /// <summary>
        /// Translates grab-handle numbers, where corners are 0, 2, 5, 7 and edge midpoints 1, 3, 4,
        /// 6, into a ring of eight following the path order: even entries are path point entry / 2,
        /// odd entries the edge from point (entry - 1) / 2 to the next. Example: handle 4, between
        /// points 1 and 2, becomes 3; handle 3, between points 3 and 0, becomes 7.
        /// </summary>
        private int MapHandleIndex(int handle)
        {
            if (handle == 0)
            {
                return 0;
            }
            if (handle == 1)
            {
                return 1;
            }
            if (handle == 2)
            {
                return 2;
            }
            if (handle == 3)
            {
                return 7;
            }
            if (handle == 4)
            {
                return 3;
            }
            if (handle == 5)
            {
                return 4;
            }
            if (handle == 6)
            {
                return 5;
            }
            return 6;
        }

        /// <summary>
        /// Beyond the base call, work happens only while resizeHandle is -1. Each move then picks a
        /// cursor: from the handle's direction on the shape, from CursorFactory over the rotate
        /// circle, or from the hit test elsewhere. Afterwards, if a gesture is flagged or the
        /// parent holds capture, it is driven, resizing before rotating before moving.
        /// SkipMouseProcessing starts true on every move and is cleared only where the pointer is
        /// not over the shape's movable content.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point point = new Point(e.X, e.Y);
            int handle = -1;
            if (this.resizeHandle == -1)
            {
                // A move with the left button down after a mouse down counts as dragging, which
                // OnPaint uses to reuse its drag picture.
                if (this.isMouseDown && (e.Button == MouseButtons.Left))
                {
                    this.isDragging = true;
                }
                else
                {
                    this.isDragging = false;
                }
                Cursor current = Cursor.Current;
                if ((this.Parent != null) && (this.Parent.Cursor != null))
                {
                    current = this.Parent.Cursor;
                }
                if (this.Parent is IWindowlessChildSupport)
                {
                    (this.Parent as IWindowlessChildSupport).SkipMouseProcessing = true;
                }
                handle = this.GrabHandleFromPoint(point);
                float zoomFactor = this.ZoomFactor;
                // While rotating no handle is reported, so the handle cursors are skipped.
                if (this.rotating != 0)
                {
                    handle = -1;
                }
                if (handle != -1)
                {
                    int mapped = this.MapHandleIndex(handle);
                    GraphicsPath path = this.GetDisplayPath();
                    PointF[] pathPoints = path.PathPoints;
                    // At a corner the cursor follows the bisector of the two edges meeting there,
                    // measured with Y flipped. Neighbours wrap around: corner 0 uses points 3 and
                    // 1.
                    if ((mapped % 2) == 0)
                    {
                        int index = mapped / 2;
                        PointF corner = pathPoints[index];
                        PointF previous = pathPoints[(index - 1) < 0 ? 3 : (index - 1)];
                        PointF next = pathPoints[(index + 1) > 3 ? 0 : (index + 1)];
                        Vector2D toPrevious = Vector2D.FromPointsFlippedY(previous, corner);
                        Vector2D toNext = Vector2D.FromPointsFlippedY(next, corner);
                        toPrevious = toPrevious.Normalized;
                        toNext = toNext.Normalized;
                        Vector2D bisector = toPrevious + toNext;
                        bisector = bisector.Normalized;
                        double angle = bisector.Angle();
                        current = this.GetResizeCursor(angle);
                    }
                    else
                    {
                        // On an edge the cursor follows the edge's normal; entry 7 joins point 3
                        // back to point 0.
                        int startIndex = (mapped - 1) / 2;
                        int endIndex = (mapped != 7) ? ((mapped + 1) / 2) : 0;
                        PointF start = pathPoints[startIndex];
                        PointF end = pathPoints[endIndex];
                        Vector2D edge = Vector2D.FromPointsFlippedY(start, end);
                        Vector2D normal = edge.Perpendicular;
                        normal = normal.Normalized;
                        double angle = normal.Angle();
                        current = this.GetResizeCursor(angle);
                    }
                    Cursor.Current = current;
                    if (this.Parent != null)
                    {
                        this.Parent.Cursor = current;
                    }
                }
                else if (this.rotating == 0)
                {
                    Rectangle rec = (zoomFactor != 1f) ? Rectangle.Round(this.zoomedRectangle) : this.Rectangle;
                    // When zoomed, the rotate circle is tested against the zoomed rectangle the
                    // handle was placed from.
                    if (this.CanRotate && this.GetRotateHandleRectangle(rec).Contains(point))
                    {
                        current = SpreadResources.CursorFactory.m_t(null);
                    }
                    else if (!this.p_g && (this.CanMove != 0))
                    {
                        // When HitTestTransparentShape reports no hit, the parent's cursor or the
                        // default is shown and the parent handles the mouse; otherwise the parent
                        // keeps skipping mouse processing and its cursor is shown.
                        if (!this.HitTestTransparentShape(point, true))
                        {
                            if ((this.Parent != null) && (this.Parent.Cursor != null))
                            {
                                current = this.Parent.Cursor;
                            }
                            else
                            {
                                current = Cursors.Default;
                            }
                            if (this.Parent is IWindowlessChildSupport)
                            {
                                (this.Parent as IWindowlessChildSupport).SkipMouseProcessing = false;
                            }
                        }
                        else if (this.Parent is IWindowlessChildSupport)
                        {
                            (this.Parent as IWindowlessChildSupport).SkipMouseProcessing = true;
                            current = this.Parent.Cursor;
                        }
                    }
                    else
                    {
                        if ((this.Parent != null) && (this.Parent.Cursor != null))
                        {
                            current = this.Parent.Cursor;
                        }
                        else
                        {
                            current = Cursors.Default;
                        }
                        if (this.Parent is IWindowlessChildSupport)
                        {
                            (this.Parent as IWindowlessChildSupport).SkipMouseProcessing = false;
                        }
                    }
                }
                // m_ag is called whenever the left button is not held.
                if (Control.MouseButtons != MouseButtons.Left)
                {
                    this.m_ag(e, true);
                }
                if (!this.p_g && (this.Parent != null))
                {
                    // Gestures continue only while a resize, move or rotation is flagged or the
                    // parent has captured the mouse; a move also needs a recorded click point and
                    // shows the four-way cursor.
                    if ((this.resizeInProgress || this.moveInProgress) || (this.Rotating || this.Parent.Capture))
                    {
                        if ((this.resizeHandle != -1) && (this.CanSize != 0))
                        {
                            this.DoSize(this.resizeHandle, point);
                        }
                        else if (this.rotating != 0)
                        {
                            this.DoRotate(point);
                        }
                        else if ((this.CanMove != 0) && !this.clickPt.IsEmpty)
                        {
                            this.DoMove(point);
                            Cursor.Current = Cursors.SizeAll;
                            this.Parent.Cursor = Cursors.SizeAll;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles for the stored path, without the right-to-left mirroring or touch shrinking that
        /// bfxd applies.
        /// </summary>
        internal override void GetGrabHandleRectangles(RectangleF bounds, ref RectangleF[] handle)
        {
            GraphicsPath path = this.theShape as GraphicsPath;
            this.ComputeGrabHandles(bounds, ref handle, path);
        }

        /// <summary>
        /// Fills eight handle slots as squares of twice the handle size: slots 0, 2, 5 and 7 on
        /// path points 0, 1, 2 and 3; slots 1 and 6 on the midpoints of edges 0-1 and 2-3; slots 3
        /// and 4 on edges 0-3 and 1-2. Slots the shape does not allow are then emptied. handles
        /// needs room for eight entries and the path at least four points; with p_g set every slot
        /// is empty.
        /// </summary>
        private void ComputeGrabHandles(RectangleF bounds, ref RectangleF[] handles, GraphicsPath path)
        {
            if (!this.p_g)
            {
                if (path == null)
                {
                    return;
                }
                // Half size of each square: PSObject.l, or 15 on a touch parent.
                float handleSize = PSObject.l;
                if ((this.Parent is ITouchStatusProvider) && (this.Parent as ITouchStatusProvider).IsTouchStatus)
                {
                    handleSize = 15f;
                }
                List<RectangleF> list = new List<RectangleF>();
                PointF[] pathPoints = path.PathPoints;
                foreach (PointF corner in pathPoints)
                {
                    list.Add(new RectangleF(corner.X - handleSize, corner.Y - handleSize, handleSize * 2f, handleSize * 2f));
                }
                handles[0] = list[0];
                handles[1] = RectangleF.Empty;
                handles[2] = list[1];
                handles[3] = RectangleF.Empty;
                handles[4] = RectangleF.Empty;
                handles[5] = list[2];
                handles[6] = RectangleF.Empty;
                handles[7] = list[3];
                // Slots 1 and 6 exist unless sizing is limited to width, slots 3 and 4 unless
                // limited to height; either limit also removes the four corner slots.
                if (this.CanSize != Sizing.Width)
                {
                    PointF topCenter = new PointF((pathPoints[0].X + pathPoints[1].X) / 2f, (pathPoints[1].Y + pathPoints[0].Y) / 2f);
                    PointF bottomCenter = new PointF((pathPoints[2].X + pathPoints[3].X) / 2f, (pathPoints[2].Y + pathPoints[3].Y) / 2f);
                    handles[1] = new RectangleF(topCenter.X - handleSize, topCenter.Y - handleSize, handleSize * 2f, handleSize * 2f);
                    handles[6] = new RectangleF(bottomCenter.X - handleSize, bottomCenter.Y - handleSize, handleSize * 2f, handleSize * 2f);
                }
                if (this.CanSize != Sizing.Height)
                {
                    PointF leftCenter = new PointF((pathPoints[0].X + pathPoints[3].X) / 2f, (pathPoints[0].Y + pathPoints[3].Y) / 2f);
                    PointF rightCenter = new PointF((pathPoints[1].X + pathPoints[2].X) / 2f, (pathPoints[1].Y + pathPoints[2].Y) / 2f);
                    handles[3] = new RectangleF(leftCenter.X - handleSize, leftCenter.Y - handleSize, handleSize * 2f, handleSize * 2f);
                    handles[4] = new RectangleF(rightCenter.X - handleSize, rightCenter.Y - handleSize, handleSize * 2f, handleSize * 2f);
                }
                if ((this.CanSize == Sizing.Width) || (this.CanSize == Sizing.Height))
                {
                    handles[0] = RectangleF.Empty;
                    handles[2] = RectangleF.Empty;
                    handles[5] = RectangleF.Empty;
                    handles[7] = RectangleF.Empty;
                }
                // Anchor bits empty fixed groups: 2 empties slots 0, 1, 2; 8 empties 5, 6, 7; 1
                // empties 0, 3, 5; 4 empties 2, 4, 7. Proportional sizing then also empties slots
                // 0 and 2.
                if ((this.Anchor & 2) != 0)
                {
                    handles[0] = RectangleF.Empty;
                    handles[1] = RectangleF.Empty;
                    handles[2] = RectangleF.Empty;
                }
                if ((this.Anchor & 8) != 0)
                {
                    handles[5] = RectangleF.Empty;
                    handles[6] = RectangleF.Empty;
                    handles[7] = RectangleF.Empty;
                }
                if ((this.Anchor & 1) != 0)
                {
                    handles[0] = RectangleF.Empty;
                    handles[3] = RectangleF.Empty;
                    handles[5] = RectangleF.Empty;
                }
                if ((this.Anchor & 4) != 0)
                {
                    handles[2] = RectangleF.Empty;
                    handles[4] = RectangleF.Empty;
                    handles[7] = RectangleF.Empty;
                }
                if (this.SizeProportional)
                {
                    handles[0] = RectangleF.Empty;
                    handles[2] = RectangleF.Empty;
                }
            }
            else
            {
                handles[0] = RectangleF.Empty;
                handles[1] = RectangleF.Empty;
                handles[2] = RectangleF.Empty;
                handles[3] = RectangleF.Empty;
                handles[4] = RectangleF.Empty;
                handles[5] = RectangleF.Empty;
                handles[6] = RectangleF.Empty;
                handles[7] = RectangleF.Empty;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Left
        {
            get
            {
                return base.Left;
            }
            // Placing the shape by hand stops UpdateShapeBounds from moving it back to its cells.
            set
            {
                base.Left = value;
                this.needsLocationSet = false;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Top
        {
            get
            {
                return base.Top;
            }
            // Same rule as Left.
            set
            {
                base.Top = value;
                this.needsLocationSet = false;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Width
        {
            get
            {
                return base.Width;
            }
            // Counts as a user size only once an owner sheet is set; before that, the first
            // binding still sizes the shape from its cells.
            set
            {
                base.Width = value;
                if (this.ownerSheet != null)
                {
                    this.needsSizeSet = false;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Height
        {
            get
            {
                return base.Height;
            }
            // Same rule as Width.
            set
            {
                base.Height = value;
                if (this.ownerSheet != null)
                {
                    this.needsSizeSet = false;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size Size
        {
            get
            {
                return base.Size;
            }
            // Same rule as Width.
            set
            {
                base.Size = value;
                if (this.ownerSheet != null)
                {
                    this.needsSizeSet = false;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Point Location
        {
            get
            {
                return base.Location;
            }
            // Same rule as Left.
            set
            {
                base.Location = value;
                this.needsLocationSet = false;
            }
        }

        /// <summary>
        /// The cache is usable only when all three layout parts exist and were built for the
        /// current reading direction; the zoom is not part of this check.
        /// </summary>
        private bool LayoutCreated
        {
            get
            {
                return (((this.rowSegments != null) && (this.columnBands != null)) && ((this.cellSpans != null) && (this.IsRightToLeft() == this.layoutRightToLeft)));
            }
        }

        /// <summary>
        /// Cap on the rows a source may take; SetDataSource applies the same value 200 as a
        /// literal.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public const int RowMax = 200;

        /// <summary>
        /// Cap on the columns a source may take, applied the same way.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public const int ColMax = 200;

        /// <summary>
        /// Returns a new range on the same sheet grown by GetMergedCellRange to cover merged cells
        /// it touches; null for a null source or one with neither rows nor columns.
        /// </summary>
        private SheetCellRange GetMergedSource(SheetCellRange source)
        {
            SheetCellRange rangev = null;
            if (source != null)
            {
                if ((source.ColumnCount > 0) || (source.RowCount > 0))
                {
                    CellRange merged = new CellRange(source.Row, source.Column, source.RowCount, source.ColumnCount);
                    merged = source.SheetView.GetMergedCellRange(merged, false);
                    rangev = new SheetCellRange(source.SheetView, merged.Row, merged.Column, merged.RowCount, merged.ColumnCount);
                }
            }
            return rangev;
        }

        /// <summary>
        /// Recomputes the painted range from sourceRange, for when merges on the source sheet
        /// change; the size is not refreshed here.
        /// </summary>
        internal void UpdateCapturedSource()
        {
            this.capturedSource = this.GetMergedSource(this.sourceRange);
        }

        /// <summary>
        /// Patches the text rotation cache for a block of edited cells without rebuilding the
        /// layout. Applies only to the owner sheet with diagonal lines on, a model that is not
        /// IGroupSupport, no table being added and an existing cache.
        /// </summary>
        private void UpdateDiagonalLayout(SheetView sheet, int row, int column, int rowCount, int columnCount)
        {
            if ((sheet == this.ownerSheet) && ((sheet != null) && (sheet.EnableDiagonalLine && !(sheet.DataModel is IGroupSupport))) && !sheet.isAddingTable && (this.textRotationCache != null))
            {
                TextRotationCache.LayoutRange(this.textRotationCache, sheet, this.rowSegments, row, column, rowCount, columnCount, this.layoutScale, null, this.IsRightToLeft());
            }
        }

        /// <summary>
        /// With force set the shape is refitted even if the measured size is unchanged.
        /// </summary>
        internal void RefreshSize(bool force)
        {
            this.UpdateSizeAndDiagonal(force, null, -1, -1, -1, -1);
        }

        /// <summary>
        /// When the measured size changed, or force is set, the layout is dropped, pictureSize
        /// updated and the shape refitted; otherwise, if an edited block is given, only its
        /// rotation data is patched. Example: widening a source column from 64 to 80 changes the
        /// width by 16, so the shape is refitted.
        /// </summary>
        internal void UpdateSizeAndDiagonal(bool force, SheetView sheet, int row, int column, int rowCount, int columnCount)
        {
            Size size = this.GetSourceSize();
            if (force || ((size.Width != this.pictureSize.Width) || (size.Height != this.pictureSize.Height)))
            {
                this.ClearLayout();
                this.pictureSize = size;
                this.UpdateShapeBounds();
            }
            else if (sheet != null)
            {
                this.UpdateDiagonalLayout(sheet, row, column, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Clearing any part makes LayoutCreated false, so the next RenderImage rebuilds the whole
        /// layout.
        /// </summary>
        private void ClearLayout()
        {
            this.cellSpans = null;
            this.rowSegments = null;
            this.columnBands = null;
            this.textRotationCache = null;
            this.layoutScale = 1f;
            this.layoutSize = Size.Empty;
        }

        /// <summary>
        /// Builds the layout for the captured range at zoom: row segments, column bands, the
        /// rotation cache, then spans measured with the workbook's measuring graphics. layoutSize
        /// is where the last column and row end, at least 1 by 1. Example: bands of 64 and 80 end
        /// at 144; mirrored they start at 80 and 0, so the first band's end gives the same 144.
        /// Without a captured range, sheet or RalraNo the layout stays cleared.
        /// </summary>
        private void CreateLayout(float zoom)
        {
            this.ClearLayout();
            if (this.capturedSource != null)
            {
                SheetView sheetView = this.capturedSource.SheetView;
                if (sheetView != null)
                {
                    RalraNo spread = sheetView.RalraNo;
                    if (spread != null)
                    {
                        this.rowSegments = this.CreateRowSegments(sheetView, this.capturedSource.Row, this.capturedSource.RowCount, zoom);
                        this.columnBands = this.CreateColumnBands(sheetView, this.capturedSource.Column, this.capturedSource.ColumnCount, zoom);
                        this.textRotationCache = this.CreateTextRotationCache(sheetView, zoom, this.rowSegments);
                        this.layoutScale = zoom;
                        WindowsGraphics currentMeasureGraphics = WindowsGraphics.GetMeasuringGraphics((Workbook)spread.Workbook);
                        CellPaintingContext context = new CellPaintingContext(currentMeasureGraphics, null, sheetView, spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
                        this.cellSpans = this.CreateCellSpans(context, sheetView, this.capturedSource.Row, this.capturedSource.Column, this.capturedSource.RowCount, this.capturedSource.ColumnCount, this.rowSegments, this.columnBands, zoom, this.textRotationCache);
                        currentMeasureGraphics.Dispose();
                        this.layoutRightToLeft = this.IsRightToLeft();
                        if (this.columnBands.Count > 0)
                        {
                            if (this.layoutRightToLeft)
                            {
                                this.layoutSize.Width = this.columnBands[0].Start + this.columnBands[0].Size;
                            }
                            else
                            {
                                this.layoutSize.Width = this.columnBands[this.columnBands.Count - 1].Start + this.columnBands[this.columnBands.Count - 1].Size;
                            }
                        }
                        if (this.rowSegments.Count > 0)
                        {
                            // The height includes the last segment's Extra, so a trailing preview
                            // row is inside the picture.
                            this.layoutSize.Height = (this.rowSegments[this.rowSegments.Count - 1].Origin + this.rowSegments[this.rowSegments.Count - 1].Size) + this.rowSegments[this.rowSegments.Count - 1].Extra;
                        }
                        if (this.layoutSize.Width < 1)
                        {
                            this.layoutSize.Width = 1;
                        }
                        if (this.layoutSize.Height < 1)
                        {
                            this.layoutSize.Height = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Built only when diagonal lines are on and the model is not IGroupSupport; otherwise
        /// null, which UpdateDiagonalLayout treats as nothing to patch.
        /// </summary>
        private TextRotationCache CreateTextRotationCache(SheetView sheet, float zoom, SegmentList rows)
        {
            if (sheet.EnableDiagonalLine && !(sheet.DataModel is IGroupSupport))
            {
                return TextRotationCache.BuildCache(sheet, null, null, rows, null, zoom, this.IsRightToLeft());
            }
            return null;
        }

        /// <summary>
        /// Lays rows end to end from 0 at zoom, truncating each height; a visible preview row adds
        /// its height after every row of non-zero height. Example at zoom 1.5 with heights 20, 0
        /// and 20 and no preview: origins and sizes (0, 30), (30, 0), (30, 30).
        /// </summary>
        private SegmentList CreateRowSegments(SheetView sheet, int startRow, int rowCount, float zoom)
        {
            SegmentList segments = new SegmentList();
            int viewIndex;
            int y = 0;
            int rowHeight = 0;
            int previewHeight = 0;
            for (viewIndex = startRow; viewIndex < (startRow + rowCount); viewIndex++)
            {
                rowHeight = (int)(sheet.GetRowHeight(viewIndex) * zoom);
                if (sheet.PreviewRowInfo.Visible && (rowHeight != 0))
                {
                    previewHeight = (int)(sheet.PreviewRowInfo.Height * zoom);
                    segments.Add(new SheetSegment(viewIndex, y, rowHeight, previewHeight));
                    y += previewHeight;
                }
                else
                {
                    segments.Add(new SheetSegment(viewIndex, y, rowHeight));
                }
                y += rowHeight;
            }
            return segments;
        }

        /// <summary>
        /// Lays columns end to end at zoom, truncating each width and doubling it while formulas
        /// are displayed. In right-to-left the bands are mirrored across the total width: (0, 64)
        /// and (64, 80) become (80, 64) and (0, 80), so the first captured column sits on the
        /// right.
        /// </summary>
        private AxisBandList CreateColumnBands(SheetView sheet, int startColumn, int columnCount, float zoom)
        {
            AxisBandList bands = new AxisBandList();
            int viewIndex;
            int x = 0;
            int widthFactor = ((Worksheet)sheet.Worksheet).View.DisplayFormulas ? 2 : 1;
            for (viewIndex = startColumn; viewIndex < (startColumn + columnCount); viewIndex++)
            {
                int width = (int)((sheet.GetColumnWidth(viewIndex) * zoom) * widthFactor);
                bands.Add(new AxisBand(viewIndex, x, width));
                x += width;
            }
            if (this.IsRightToLeft() && ((bands != null) && (bands.Count > 0)))
            {
                AxisBandList mirrored = new AxisBandList();
                int count = bands.Count;
                int totalWidth = bands[count - 1].Start + bands[count - 1].Size;
                for (int i = 0; i < count; i++)
                {
                    AxisBand band = bands[i];
                    mirrored.Add(new AxisBand(band.Index, (totalWidth - band.Start) - band.Size, band.Size));
                }
                bands = mirrored;
            }
            return bands;
        }

        /// <summary>
        /// Builds the span list in three passes: spans from the sheet's span model (skipped when
        /// any row or column view index is set), automatic merges of equal neighbouring text built
        /// into a fresh model, and text overflow into empty neighbours when the view allows it.
        /// Each span's x and y are measured from the first band and segment by adding the columns
        /// and rows in between, so a span starting one 64-pixel column left of the range gets x =
        /// -64.
        /// </summary>
        private SpanList2 CreateCellSpans(CellPaintingContext context, SheetView sheet, int startRow, int startColumn, int rowCount, int columnCount, SegmentList rows, AxisBandList columns, float zoom, TextRotationCache rotationCache)
        {
            bool hasViewIndex = sheet.Models.IsAnyColumnViewIndexSet() || sheet.Models.IsAnyRowViewIndexSet();
            ISheetSpanModel spanModel = sheet.Models.Span;
            ISheetSpanModel mergeModel = new DefaultSheetSpanModel();
            CellOverflowMap overflowMap = new CellOverflowMap();
            SpanList2 spans = new SpanList2();
            bool allowCellOverflow = false;
            int columnIndex;
            int rowIndex;
            SegmentList[] paneRows = new SegmentList[1];
            AxisBandList[] paneColumns = new AxisBandList[1];
            SpanList2[,] paneSpans = new SpanList2[1, 1];
            // Defaults when the sheet sits in no view: no overflow, 1200 pixels of overflow reach
            // and the control default font.
            int maximumCellOverflowWidth = 1200;
            Font defaultFont = Control.DefaultFont;
            bool rightToLeft = this.IsRightToLeft();
            int widthFactor = (((Worksheet)sheet.Worksheet).View.DisplayFormulas ? 2 : 1);
            if (sheet.ContainingViews.Length != 0)
            {
                allowCellOverflow = sheet.ContainingViews[0].AllowCellOverflow;
                maximumCellOverflowWidth = sheet.ContainingViews[0].GetMaximumCellOverflowWidth();
                defaultFont = sheet.ContainingViews[0].Owner.Font;
            }
            if ((rows.Count > 0) && (columns.Count > 0))
            {
                int firstRow = rows[0].Index;
                int firstColumn = columns[0].Index;
                int lastRow = rows[rows.Count - 1].Index;
                int lastColumn = columns[columns.Count - 1].Index;
                // Row merges are built first, so the column pass finds them in mergeModel and does
                // not merge across them.
                this.AddRowMergeSpans(sheet, mergeModel, firstRow, firstColumn, lastRow, lastColumn);
                this.AddColumnMergeSpans(sheet, mergeModel, firstRow, firstColumn, lastRow, lastColumn);
                if (allowCellOverflow)
                {
                    this.BuildOverflow(context, sheet, overflowMap, firstRow, firstColumn, lastRow, lastColumn, mergeModel, 0, 0, ref paneSpans, ref paneRows, ref paneColumns, maximumCellOverflowWidth, defaultFont, rotationCache);
                }
                if (!hasViewIndex)
                {
                    IEnumerator enumerator = spanModel.GetEnumerator(firstRow, firstColumn, (lastRow - firstRow) + 1, (lastColumn - firstColumn) + 1);
                    while (enumerator.MoveNext())
                    {
                        CellRange current = (CellRange)enumerator.Current;
                        if (current.Intersects(firstRow, firstColumn, (lastRow - firstRow) + 1, (lastColumn - firstColumn) + 1))
                        {
                            // With preview rows shown, only the first row of a span is kept.
                            if (sheet.PreviewRowInfo.Visible)
                            {
                                CellRange firstLine = new CellRange(current.Row, current.Column, 1, current.ColumnCount);
                                current = firstLine;
                            }
                            int x = columns[0].Start;
                            int y = rows[0].Origin;
                            int width = 0;
                            int height = 0;
                            for (columnIndex = current.Column; columnIndex < firstColumn; columnIndex++)
                            {
                                x -= (int)((sheet.GetColumnWidth(columnIndex) * zoom) * widthFactor);
                            }
                            for (columnIndex = firstColumn; columnIndex < current.Column; columnIndex++)
                            {
                                x += (int)((sheet.GetColumnWidth(columnIndex) * zoom) * widthFactor);
                            }
                            for (rowIndex = current.Row; rowIndex < firstRow; rowIndex++)
                            {
                                y -= (int)(sheet.GetRowHeightWithPreview(rowIndex) * zoom);
                            }
                            for (rowIndex = firstRow; rowIndex < current.Row; rowIndex++)
                            {
                                y += (int)(sheet.GetRowHeightWithPreview(rowIndex) * zoom);
                            }
                            // In this pass widths and heights are summed only up to the sheet's
                            // last column and row.
                            for (columnIndex = current.Column; (columnIndex < (current.Column + current.ColumnCount)) && (columnIndex < sheet.ColumnCount); columnIndex++)
                            {
                                width += (int)((sheet.GetColumnWidth(columnIndex) * zoom) * widthFactor);
                            }
                            for (rowIndex = current.Row; (rowIndex < (current.Row + current.RowCount)) && (rowIndex < sheet.RowCount); rowIndex++)
                            {
                                height += (int)(sheet.GetRowHeight(rowIndex) * zoom);
                            }
                            // In right-to-left the x offset is mirrored within the first band:
                            // twice its start plus its size, minus x and the span width.
                            if (rightToLeft)
                            {
                                spans.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, (2 * columns[0].Start) + columns[0].Size - x - width, y, width, height));
                            }
                            else
                            {
                                spans.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, x, y, width, height));
                            }
                        }
                    }
                }
                // Built merges are measured like sheet spans but are added even when view indexes
                // are set.
                IEnumerator mergeEnumerator = mergeModel.GetEnumerator(firstRow, firstColumn, (lastRow - firstRow) + 1, (lastColumn - firstColumn) + 1);
                while (mergeEnumerator.MoveNext())
                {
                    CellRange merged = (CellRange)mergeEnumerator.Current;
                    if (merged.Intersects(firstRow, firstColumn, (lastRow - firstRow) + 1, (lastColumn - firstColumn) + 1))
                    {
                        if (sheet.PreviewRowInfo.Visible)
                        {
                            CellRange firstLine = new CellRange(merged.Row, merged.Column, 1, merged.ColumnCount);
                            merged = firstLine;
                        }
                        int x = columns[0].Start;
                        int y = rows[0].Origin;
                        int width = 0;
                        int height = 0;
                        for (columnIndex = merged.Column; columnIndex < firstColumn; columnIndex++)
                        {
                            x -= (int)((sheet.GetColumnWidth(columnIndex) * zoom) * widthFactor);
                        }
                        for (columnIndex = firstColumn; columnIndex < merged.Column; columnIndex++)
                        {
                            x += (int)((sheet.GetColumnWidth(columnIndex) * zoom) * widthFactor);
                        }
                        for (rowIndex = merged.Row; rowIndex < firstRow; rowIndex++)
                        {
                            y -= (int)(sheet.GetRowHeightWithPreview(rowIndex) * zoom);
                        }
                        for (rowIndex = firstRow; rowIndex < merged.Row; rowIndex++)
                        {
                            y += (int)(sheet.GetRowHeightWithPreview(rowIndex) * zoom);
                        }
                        for (columnIndex = merged.Column; columnIndex < (merged.Column + merged.ColumnCount); columnIndex++)
                        {
                            width += (int)((sheet.GetColumnWidth(columnIndex) * zoom) * widthFactor);
                        }
                        for (rowIndex = merged.Row; rowIndex < (merged.Row + merged.RowCount); rowIndex++)
                        {
                            height += (int)(sheet.GetRowHeight(rowIndex) * zoom);
                        }
                        if (rightToLeft)
                        {
                            spans.Add(new CellSpan(merged.Row, merged.Column, merged.RowCount, merged.ColumnCount, (2 * columns[0].Start) + columns[0].Size - x - width, y, width, height, merged.Row, merged.Column, 1, -1, -1, -1, -1, -1, -1));
                        }
                        else
                        {
                            // Merge spans carry 1 and their own top-left row and column in the
                            // trailing arguments; overflow spans below carry 2 and the overflowing
                            // cell.
                            spans.Add(new CellSpan(merged.Row, merged.Column, merged.RowCount, merged.ColumnCount, x, y, width, height, merged.Row, merged.Column, 1, -1, -1, -1, -1, -1, -1));
                        }
                    }
                }
                IEnumerator overflowEnumerator = overflowMap.m_c(firstRow, firstColumn, (lastRow - firstRow) + 1, (lastColumn - firstColumn) + 1);
                while (overflowEnumerator.MoveNext())
                {
                    ExtendedCellRange current = (ExtendedCellRange)overflowEnumerator.Current;
                    if (!hasViewIndex)
                    {
                        // Overflow enumeration stops at the first run whose start cell is inside a
                        // sheet span beginning elsewhere; later runs are not added.
                        CellRange found = spanModel.Find(current.Row, current.Column);
                        if ((found != null) && ((found.Row != current.Row) || (found.Column != current.Column)))
                        {
                            break;
                        }
                    }
                    if (current.Intersects(firstRow, firstColumn, (lastRow - firstRow) + 1, (lastColumn - firstColumn) + 1))
                    {
                        int x = columns[0].Start;
                        int y = rows[0].Origin;
                        int width = 0;
                        int height = 0;
                        for (columnIndex = current.Column; columnIndex < firstColumn; columnIndex++)
                        {
                            x -= (int)((sheet.GetColumnWidth(columnIndex) * zoom) * widthFactor);
                        }
                        for (columnIndex = firstColumn; columnIndex < current.Column; columnIndex++)
                        {
                            x += (int)((sheet.GetColumnWidth(columnIndex) * zoom) * widthFactor);
                        }
                        for (rowIndex = current.Row; rowIndex < firstRow; rowIndex++)
                        {
                            y -= (int)(sheet.GetRowHeightWithPreview(rowIndex) * zoom);
                        }
                        // Offsets inside the range come from the row segments' sizes, falling back
                        // to sheet heights when a segment is missing.
                        for (rowIndex = firstRow; rowIndex < current.Row; rowIndex++)
                        {
                            SheetSegment segment = rows[rowIndex - firstRow];
                            if (segment != null)
                            {
                                y += segment.Size;
                            }
                            else
                            {
                                y += (int)(sheet.GetRowHeightWithPreview(rowIndex) * zoom);
                            }
                        }
                        for (columnIndex = current.Column; columnIndex < (current.Column + current.ColumnCount); columnIndex++)
                        {
                            width += (int)((sheet.GetColumnWidth(columnIndex) * zoom) * widthFactor);
                        }
                        for (rowIndex = current.Row; rowIndex < (current.Row + current.RowCount); rowIndex++)
                        {
                            height += (int)(sheet.GetRowHeight(rowIndex) * zoom);
                        }
                        if (rightToLeft)
                        {
                            spans.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, (2 * columns[0].Start) + columns[0].Size - x - width, y, width, height, current.AnchorRow, current.AnchorColumn, 2, -1, -1, -1, -1, -1, -1));
                        }
                        else
                        {
                            spans.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, x, y, width, height, current.AnchorRow, current.AnchorColumn, 2, -1, -1, -1, -1, -1, -1));
                        }
                    }
                }
            }
            return spans;
        }

        /// <summary>
        /// Builds vertical merges: in each column whose merge policy is not None, runs of two or
        /// more equal, non-empty texts down the column become one span in mergeModel. startColumn
        /// first moves left across columns whose policy is neither None nor Always, so a Restricted
        /// column sees merges of the columns to its left. Example: texts A, A, A, B down a column
        /// give one span of three rows.
        /// </summary>
        private void BuildColumnMergeSpans(SheetView sheet, ISheetSpanModel mergeModel, int startRow, int startColumn, int endRow, int endColumn)
        {
            for (; startColumn > 0; startColumn--)
            {
                MergePolicy mergePolicy = sheet.Models.ColumnAxis.GetMergePolicy(sheet.GetModelColumnFromViewColumn(startColumn));
                if ((mergePolicy == MergePolicy.None) || (mergePolicy == MergePolicy.Always))
                {
                    break;
                }
            }
            for (int column = startColumn; column <= endColumn; column++)
            {
                MergePolicy policy = sheet.Models.ColumnAxis.GetMergePolicy(sheet.GetModelColumnFromViewColumn(column));
                if (policy != MergePolicy.None)
                {
                    int row = startRow;
                    // A run that starts above the range is followed upward while the text repeats
                    // and the cell above is not already spanned, so it is merged whole rather than
                    // cut at the range's first row.
                    string text = sheet.GetText(startRow, column);
                    if ((text != null) && (text.Length > 0))
                    {
                        row = startRow;
                        for (; row > 0; row--)
                        {
                            string previousText = sheet.GetText(row - 1, column);
                            if ((previousText == null) || ((previousText.Length == 0) || !text.Equals(previousText)))
                            {
                                break;
                            }
                            if (column > 0)
                            {
                                CellRange range = sheet.Models.Span.Find(row - 1, column);
                                if (range == null)
                                {
                                    range = mergeModel.Find(row - 1, column);
                                }
                                if (range != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    int extra = 0;
                    for (; row <= endRow; row += extra + 1)
                    {
                        // Cells already in a sheet span or a built merge are skipped one row at a
                        // time.
                        CellRange existing = sheet.Models.Span.Find(row, column);
                        if (existing == null)
                        {
                            existing = mergeModel.Find(row, column);
                        }
                        if (existing != null)
                        {
                            extra = 0;
                            continue;
                        }
                        // A text lookup that throws counts as an empty cell.
                        try
                        {
                            text = sheet.GetText(row, column);
                        }
                        catch
                        {
                            text = null;
                        }
                        if ((text == null) || (text.Length == 0))
                        {
                            extra = 0;
                            continue;
                        }
                        // Under Restricted a cell merges only if its left neighbour is in a merge,
                        // and the run stops where that neighbour's merge ends.
                        if ((policy == MergePolicy.Restricted) && (column > 0))
                        {
                            existing = mergeModel.Find(row, column - 1);
                            if (existing == null)
                            {
                                extra = 0;
                                continue;
                            }
                        }
                        CellRange next = null;
                        extra = 0;
                        // The run grows while the next row's text is equal, that cell is not
                        // already spanned and the Restricted rule still holds; it never passes the
                        // sheet's last row.
                        for (; (row + extra + 1) < sheet.RowCount; extra++)
                        {
                            string nextText = sheet.GetText(row + (extra + 1), column);
                            if ((nextText == null) || ((nextText.Length == 0) || !text.Equals(nextText)))
                            {
                                break;
                            }
                            if (column >= 0)
                            {
                                next = sheet.Models.Span.Find(row + (extra + 1), column);
                                if (next == null)
                                {
                                    next = mergeModel.Find(row + (extra + 1), column);
                                }
                                if (next != null)
                                {
                                    break;
                                }
                            }
                            if ((policy == MergePolicy.Restricted) && (column > 0))
                            {
                                next = mergeModel.Find(row + (extra + 1), column - 1);
                                if ((next == null) || ((existing == null) || !next.Equals(existing)))
                                {
                                    break;
                                }
                            }
                        }
                        // A run of one row adds nothing; the loop then jumps past the whole run.
                        if (extra > 0)
                        {
                            mergeModel.Add(row, column, extra + 1, 1);
                        }
                    }
                }
            }
        }

        private void AddColumnMergeSpans(SheetView sheet, ISheetSpanModel mergeModel, int startRow, int startColumn, int endRow, int endColumn)
        {
            this.BuildColumnMergeSpans(sheet, mergeModel, startRow, startColumn, endRow, endColumn);
        }

        /// <summary>
        /// The horizontal counterpart: runs of equal text along a row, in rows whose policy is not
        /// None, with Restricted rows bound by the merges of the row above. When a row's first cell
        /// is empty, scanning starts from column 0 instead of startColumn. Example: texts X, X, Y
        /// across a row give one span of two columns.
        /// </summary>
        private void BuildRowMergeSpans(SheetView sheet, ISheetSpanModel mergeModel, int startRow, int startColumn, int endRow, int endColumn)
        {
            for (; startRow > 0; startRow--)
            {
                MergePolicy mergePolicy = sheet.Models.RowAxis.GetMergePolicy(sheet.GetModelRowFromViewRow(startRow));
                if ((mergePolicy == MergePolicy.None) || (mergePolicy == MergePolicy.Always))
                {
                    break;
                }
            }
            for (int row = startRow; row <= endRow; row++)
            {
                MergePolicy policy = sheet.Models.RowAxis.GetMergePolicy(sheet.GetModelRowFromViewRow(row));
                if (policy != MergePolicy.None)
                {
                    int column = 0;
                    string text = sheet.GetText(row, startColumn);
                    if ((text != null) && (text.Length > 0))
                    {
                        column = startColumn;
                        for (; column > 0; column--)
                        {
                            string previousText = sheet.GetText(row, column - 1);
                            if ((previousText == null) || ((previousText.Length == 0) || !text.Equals(previousText)))
                            {
                                break;
                            }
                            if (row > 0)
                            {
                                CellRange range = sheet.Models.Span.Find(row, column - 1);
                                if (range == null)
                                {
                                    range = mergeModel.Find(row, column - 1);
                                }
                                if (range != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    int extra = 0;
                    for (; column <= endColumn; column += extra + 1)
                    {
                        CellRange existing = sheet.Models.Span.Find(row, column);
                        if (existing == null)
                        {
                            existing = mergeModel.Find(row, column);
                        }
                        if (existing != null)
                        {
                            extra = 0;
                            continue;
                        }
                        text = sheet.GetText(row, column);
                        if ((text == null) || (text.Length == 0))
                        {
                            extra = 0;
                            continue;
                        }
                        if ((policy == MergePolicy.Restricted) && (row > 0))
                        {
                            existing = mergeModel.Find(row - 1, column);
                            if (existing == null)
                            {
                                extra = 0;
                                continue;
                            }
                        }
                        CellRange next = null;
                        extra = 0;
                        for (; (column + extra + 1) < sheet.ColumnCount; extra++)
                        {
                            string nextText = sheet.GetText(row, column + (extra + 1));
                            if ((nextText == null) || ((nextText.Length == 0) || !text.Equals(nextText)))
                            {
                                break;
                            }
                            if (row > 0)
                            {
                                next = sheet.Models.Span.Find(row, column + (extra + 1));
                                if (next == null)
                                {
                                    next = mergeModel.Find(row, column + (extra + 1));
                                }
                                if (next != null)
                                {
                                    break;
                                }
                            }
                            if ((policy == MergePolicy.Restricted) && (row > 0))
                            {
                                next = mergeModel.Find(row - 1, column + (extra + 1));
                                if ((next == null) || ((existing == null) || !next.Equals(existing)))
                                {
                                    break;
                                }
                            }
                        }
                        if (extra > 0)
                        {
                            mergeModel.Add(row, column, 1, extra + 1);
                        }
                    }
                }
            }
        }

        private void AddRowMergeSpans(SheetView sheet, ISheetSpanModel mergeModel, int startRow, int startColumn, int endRow, int endColumn)
        {
            this.BuildRowMergeSpans(sheet, mergeModel, startRow, startColumn, endRow, endColumn);
        }

        /// <summary>
        /// For every visible row of non-zero height up to the last row with data or style, finds
        /// cells whose text may spill into the range: the nearest text cell left of startColumn,
        /// every cell from startColumn to endColumn, and the nearest text cell from endColumn
        /// rightward, each handed to AddCellOverflow. Side scans skip hidden, zero-width and
        /// spanned columns and give up once more than maxOverflowWidth pixels of empty columns have
        /// been passed.
        /// </summary>
        private void BuildOverflowCore(CellPaintingContext context, SheetView sheet, CellOverflowMap overflowMap, int startRow, int startColumn, int endRow, int endColumn, ISheetSpanModel spanModel, int rowPane, int columnPane, ref SpanList2[,] paneSpans, ref SegmentList[] paneRows, ref AxisBandList[] paneColumns, int maxOverflowWidth, Font defaultFont, TextRotationCache rotationCache)
        {
            if (sheet != null)
            {
                int firstRow = startRow;
                int lastRow = endRow;
                // As called from CreateCellSpans the pane arrays hold only null entries, so the
                // pane-based trimming of rows and columns does not apply.
                if (paneSpans != null)
                {
                    SpanList2 spans = paneSpans[rowPane, columnPane];
                    if (spans != null)
                    {
                        int count = spans.Count;
                        for (int index = 0; index < count; index++)
                        {
                            CellSpan span = spans[index];
                            if (((span.p_e == 2) && (span.p_f >= startRow)) && (span.p_f <= endRow))
                            {
                                overflowMap.m_e(span.p_f, span.p_i, span.p_j, span.p_k, span.p_c, span.p_d, -1, -1);
                            }
                        }
                    }
                    if (((paneRows != null) && (paneRows[rowPane] != null)) && (paneRows[rowPane].Count > 0))
                    {
                        if ((paneRows[rowPane][0].Index >= startRow) && (paneRows[rowPane][0].Index < endRow))
                        {
                            lastRow = paneRows[rowPane][0].Index - 1;
                        }
                        else if ((paneRows[rowPane][paneRows[rowPane].Count - 1].Index >= startRow) && (paneRows[rowPane][paneRows[rowPane].Count - 1].Index < endRow))
                        {
                            firstRow = paneRows[rowPane][paneRows[rowPane].Count - 1].Index + 1;
                        }
                    }
                }

                bool expandLeft = true;
                bool expandRight = true;
                if (paneRows == null && paneColumns != null && paneColumns[columnPane] != null && paneColumns[columnPane].Count > 0)
                {
                    AxisBandList bands = paneColumns[columnPane];
                    if (paneSpans != null && paneSpans[rowPane, columnPane] != null && bands[0].Index < startColumn && startColumn < bands[bands.Count - 1].Index)
                    {
                        expandLeft = false;
                        startColumn = bands[bands.Count - 1].Index + 1;
                    }
                    if (paneSpans != null && paneSpans[rowPane, columnPane] != null && bands[0].Index < endColumn && endColumn < bands[bands.Count - 1].Index)
                    {
                        expandRight = false;
                        endColumn = bands[0].Index - 1;
                    }
                }

                RangeIndex<RotatedRun> rotatedRuns = null;
                if (rotationCache != null)
                {
                    rotatedRuns = rotationCache.RowRuns;
                }
                // Rows past the last one holding data or style cannot overflow.
                int lastDataRow = Math.Min(lastRow, sheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style));
                for (int row = firstRow; row <= lastDataRow; row++)
                {
                    if (sheet.Rows[row].Visible && (sheet.GetRowHeight(row) != 0))
                    {
                        int scannedWidth = 0;
                        bool hasColumnViewIndex = sheet.Models.IsAnyColumnViewIndexSet();
                        int column;
                        if (expandLeft)
                        {
                            int leftStart = 0;
                            if (hasColumnViewIndex)
                            {
                                leftStart = Math.Min(startColumn, sheet.ColumnCount - 1);
                            }
                            else
                            {
                                leftStart = Math.Min(startColumn, sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style));
                            }
                            // The left scan starts at startColumn or at the last column with data
                            // or style, whichever is smaller, unless view indexes are set.
                            for (column = leftStart; column >= 0; column--)
                            {
                                int columnWidth = sheet.GetColumnWidth(column);
                                if (sheet.Columns[column].Visible && (columnWidth != 0) && (sheet.Models.Span.Find(row, column) == null))
                                {
                                    if ((paneSpans != null) && (paneSpans[rowPane, columnPane] != null))
                                    {
                                        if (paneSpans[rowPane, columnPane].FindFirstSpan(row, column) != null)
                                        {
                                            break;
                                        }
                                    }
                                    // Hyperlink cells that do not use their model value show their
                                    // own Text, so that is what gets measured; a lookup that
                                    // throws leaves the text empty.
                                    string text = string.Empty;
                                    try
                                    {
                                        ICellType cellType = sheet.Cells[row, column].CellType;
                                        if (!((cellType is HyperLinkCellType) && !((HyperLinkCellType)cellType).UseModelValueAsText))
                                        {
                                            text = sheet.GetText(row, column);
                                        }
                                        else
                                        {
                                            text = ((HyperLinkCellType)sheet.Cells[row, column].CellType).Text;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    if ((text != null) && (text.Length > 0))
                                    {
                                        this.AddCellOverflow(context, sheet, overflowMap, row, column, text, spanModel, maxOverflowWidth, defaultFont, rotatedRuns);
                                        break;
                                    }
                                    // Example: with a 1200-pixel reach and empty 64-pixel columns,
                                    // the scan stops at the 19th, when 1216 passes 1200.
                                    scannedWidth += columnWidth;
                                    if (scannedWidth > maxOverflowWidth)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        int middleEnd = 0;
                        if (hasColumnViewIndex)
                        {
                            middleEnd = Math.Min(sheet.ColumnCount - 1, endColumn);
                        }
                        else
                        {
                            // The middle stops at the last column with data only, while the side
                            // scans also count style.
                            middleEnd = Math.Min(sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data), endColumn);
                        }
                        for (column = startColumn; column <= middleEnd; column++)
                        {
                            if (sheet.Columns[column].Visible && (sheet.GetColumnWidth(column) != 0) && (sheet.Models.Span.Find(row, column) == null))
                            {
                                string text = string.Empty;
                                try
                                {
                                    ICellType cellType = sheet.Cells[row, column].CellType;
                                    if (!((cellType is HyperLinkCellType) && !((HyperLinkCellType)cellType).UseModelValueAsText))
                                    {
                                        text = sheet.GetText(row, column);
                                    }
                                    else
                                    {
                                        text = ((HyperLinkCellType)sheet.Cells[row, column].CellType).Text;
                                    }
                                }
                                catch
                                {
                                }
                                if ((text != null) && (text.Length > 0))
                                {
                                    this.AddCellOverflow(context, sheet, overflowMap, row, column, text, spanModel, maxOverflowWidth, defaultFont, rotatedRuns);
                                }
                            }
                        }
                        scannedWidth = 0;
                        if (expandRight)
                        {
                            int rightEnd = 0;
                            if (hasColumnViewIndex)
                            {
                                rightEnd = sheet.ColumnCount - 1;
                            }
                            else
                            {
                                rightEnd = sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);
                            }
                            for (column = endColumn; column <= rightEnd; column++)
                            {
                                int columnWidth = sheet.GetColumnWidth(column);
                                if (sheet.Columns[column].Visible && (columnWidth != 0) && (sheet.Models.Span.Find(row, column) == null))
                                {
                                    if ((paneSpans != null) && (paneSpans[rowPane, columnPane] != null))
                                    {
                                        if (paneSpans[rowPane, columnPane].FindFirstSpan(row, column) != null)
                                        {
                                            break;
                                        }
                                    }
                                    string text = string.Empty;
                                    try
                                    {
                                        ICellType cellType = sheet.Cells[row, column].CellType;
                                        if (!((cellType is HyperLinkCellType) && !((HyperLinkCellType)cellType).UseModelValueAsText))
                                        {
                                            text = sheet.GetText(row, column);
                                        }
                                        else
                                        {
                                            text = ((HyperLinkCellType)sheet.Cells[row, column].CellType).Text;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    if ((text != null) && (text.Length > 0))
                                    {
                                        this.AddCellOverflow(context, sheet, overflowMap, row, column, text, spanModel, maxOverflowWidth, defaultFont, rotatedRuns);
                                        break;
                                    }
                                    scannedWidth += columnWidth;
                                    if (scannedWidth > maxOverflowWidth)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void BuildOverflow(CellPaintingContext context, SheetView sheet, CellOverflowMap overflowMap, int startRow, int startColumn, int endRow, int endColumn, ISheetSpanModel spanModel, int rowPane, int columnPane, ref SpanList2[,] paneSpans, ref SegmentList[] paneRows, ref AxisBandList[] paneColumns, int maxOverflowWidth, Font defaultFont, TextRotationCache rotationCache)
        {
            this.BuildOverflowCore(context, sheet, overflowMap, startRow, startColumn, endRow, endColumn, spanModel, rowPane, columnPane, ref paneSpans, ref paneRows, ref paneColumns, maxOverflowWidth, defaultFont, rotationCache);
        }

        /// <summary>
        /// Works out how far one cell's text spills and records the run in overflowMap. Nothing
        /// happens when the cell wraps text (unless the Style legacy behaviour is on), its renderer
        /// cannot overflow, or it shrinks to fit. The untrimmed preferred width, capped at
        /// maxWidth, is used up column by column: rightward for left or general alignment, leftward
        /// for right, half each way for centre. The walk stops at a spanned or non-empty neighbour
        /// or one that cannot be overflowed; hidden columns are crossed without using width.
        /// </summary>
        private void AddCellOverflow(CellPaintingContext context, SheetView sheet, CellOverflowMap overflowMap, int row, int column, string text, ISheetSpanModel spanModel, int maxWidth, Font defaultFont, RangeIndex<RotatedRun> rotatedRuns)
        {
            StyleFormat styleFormat = sheet.GetStyleFormat(row, column);
            bool isStyleCompatible = (sheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            if (!isStyleCompatible || !styleFormat.Alignment.WrapText)
            {
                IRenderer renderer = StyleBridge.GetRenderer(ref styleFormat);
                // In flatten style mode a missing renderer falls back to UniversalCellType.
                if ((renderer == null) && sheet.Worksheet.p_f.IsFlattenStyleMode())
                {
                    renderer = UniversalCellType.Instance;
                }
                ICellType styleCellType = StyleBridge.GetCellType(ref styleFormat);
                if (((renderer != null) && renderer.CanOverflow()) && (!(styleCellType is IShrinkToFitSupport) || !((IShrinkToFitSupport)styleCellType).ShrinkToFit))
                {
                    Graphics g = Graphics.FromHwnd(IntPtr.Zero);
                    // The renderer's StringTrim property, when it has one, is set to None for the
                    // measurement and restored afterwards, so the full text width is measured.
                    PropertyDescriptor descriptor = TypeDescriptor.GetProperties(renderer)["StringTrim"];
                    StringTrimming none = StringTrimming.None;
                    if ((descriptor != null) && descriptor.PropertyType.Equals(typeof(StringTrimming)))
                    {
                        none = (StringTrimming)descriptor.GetValue(renderer);
                        descriptor.SetValue(renderer, StringTrimming.None);
                    }
                    Appearance appearance = new Appearance();
                    StyleBridge.ApplyToAppearance(ref styleFormat, sheet.Worksheet.p_f, ref appearance, true);
                    if (appearance.Font == null)
                    {
                        appearance.Font = defaultFont;
                    }
                    appearance.DrawSecondaryButton = true;
                    // Padding on the side the text flows toward is zeroed: right for left or
                    // general, both for centre, left for right.
                    CellPadding cellPadding = appearance.CellPadding;
                    CellHorizontalAlignment hAlign = StyleBridge.GetHorizontalAlignment(ref styleFormat);
                    if ((hAlign == CellHorizontalAlignment.Left) || (hAlign == CellHorizontalAlignment.General))
                    {
                        cellPadding.Right = 0;
                    }
                    else if (hAlign == CellHorizontalAlignment.Center)
                    {
                        cellPadding.Left = 0;
                        cellPadding.Right = 0;
                    }
                    else if (hAlign == CellHorizontalAlignment.Right)
                    {
                        cellPadding.Left = 0;
                    }
                    Size preferredSize;
                    ICellType cellType = sheet.Cells[row, column].CellType;
                    // Hyperlink cells measure their Text, UniversalCellType measures the value
                    // within the cell's zoomed size, and other renderers measure the value in a
                    // 10000-wide box.
                    if (((cellType is HyperLinkCellType) && !((HyperLinkCellType)cellType).UseModelValueAsText))
                    {
                        preferredSize = renderer.GetPreferredSize(g, new Size(10000, sheet.GetRowHeight(row)), appearance, ((HyperLinkCellType)sheet.Cells[row, column].CellType).Text, 1f);
                    }
                    else if (renderer is UniversalCellType)
                    {
                        Alignment alignment = styleFormat.Alignment;
                        // Justify, Fill and shrink-to-fit give an empty size and Distributed
                        // alignment, which none of the branches below handles, so such cells never
                        // overflow.
                        if ((((alignment.HAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Justify) || (alignment.HAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Fill)) || alignment.ShrinkToFit))
                        {
                            preferredSize = Size.Empty;
                            hAlign = CellHorizontalAlignment.Distributed;
                        }
                        else
                        {
                            CfExecutedResult result = default(CfExecutedResult);
                            result.Format = styleFormat;
                            Size maximumSize = new Size(-sheet.GetColumnWidth(column), sheet.GetRowHeight(row));
                            float zoomFactor = sheet.ZoomFactor;
                            maximumSize.Width = DoubleMath.CeilToInt(maximumSize.Width * zoomFactor);
                            maximumSize.Height = DoubleMath.CeilToInt(maximumSize.Height * zoomFactor);
                            // The size is converted into the sheet's scale dimension for measuring
                            // and back afterwards, then divided by the zoom so it compares with
                            // unzoomed column widths. Example: at zoom 2 with equal scale
                            // dimension, a measured 300 becomes 150.
                            if (sheet.ScaleDimensionX != sheet.ZoomFactor)
                            {
                                maximumSize.Width = (int)Math.Ceiling((double)((maximumSize.Width * sheet.ScaleDimensionX) / sheet.ZoomFactor));
                                maximumSize.Height = (int)Math.Ceiling((double)((maximumSize.Height * sheet.ScaleDimensionX) / sheet.ZoomFactor));
                            }
                            GrapeCity.Spreadsheet.HorizontalAlignment resolvedAlignment;
                            preferredSize = ((UniversalCellType)renderer).GetPreferredSize(context, maximumSize, ref result, sheet.GetValue(row, column), out resolvedAlignment);
                            if (sheet.ScaleDimensionX != sheet.ZoomFactor)
                            {
                                preferredSize.Width = (int)Math.Ceiling((double)((preferredSize.Width * sheet.ZoomFactor) / sheet.ScaleDimensionX));
                                preferredSize.Height = (int)Math.Ceiling((double)((preferredSize.Height * sheet.ZoomFactor) / sheet.ScaleDimensionX));
                            }
                            if (zoomFactor != 1f)
                            {
                                preferredSize = new Size((int)Math.Ceiling((double)(((float)preferredSize.Width) / zoomFactor)), (int)Math.Ceiling((double)(((float)preferredSize.Height) / zoomFactor)));
                            }
                            hAlign = DifferentialFormatExtensions.ToCellHorizontalAlignment(resolvedAlignment);
                        }
                    }
                    else
                    {
                        preferredSize = renderer.GetPreferredSize(g, new Size(10000, sheet.GetRowHeight(row)), appearance, sheet.GetValue(row, column), 1f);
                    }
                    g.Dispose();
                    appearance.ResetFonts();
                    if ((descriptor != null) && descriptor.PropertyType.Equals(typeof(StringTrimming)))
                    {
                        descriptor.SetValue(renderer, none);
                    }
                    if (preferredSize.Width > maxWidth)
                    {
                        preferredSize.Width = maxWidth;
                    }
                    int end = column;
                    int columnWidth = sheet.GetColumnWidth(end);
                    // General alignment is resolved by the renderer from the cell's value before
                    // the direction is chosen.
                    if ((hAlign == CellHorizontalAlignment.General) && (renderer is IRenderAlignment))
                    {
                        object val = sheet.GetValue(row, column);
                        hAlign = ((IRenderAlignment)renderer).GetHorizontalAlignment(val);
                    }
                    // Example: a 150-pixel text in a 64-pixel column leaves 86, the next 64-pixel
                    // column leaves 22, and the one after goes negative, so the run covers three
                    // columns.
                    if ((hAlign == CellHorizontalAlignment.Left) || (hAlign == CellHorizontalAlignment.General))
                    {
                        preferredSize.Width -= columnWidth;
                        while ((preferredSize.Width > 0) && ((end + 1) < sheet.ColumnCount))
                        {
                            if (sheet.GetColumnVisible(end + 1))
                            {
                                CellRange range = sheet.Models.Span.Find(row, end + 1);
                                if (range == null)
                                {
                                    range = spanModel.Find(row, end + 1);
                                }
                                // A span in mergeModel on the current end cell also stops the
                                // walk.
                                if (range == null)
                                {
                                    range = spanModel.Find(row, end);
                                }
                                if (range != null)
                                {
                                    break;
                                }
                                StyleFormat style = sheet.GetStyleFormat(row, end + 1);
                                // Neighbours are tested with the overflowing cell's formatter; any
                                // visible text there stops the run.
                                string str = sheet.GetFormattedText(row, end + 1, StyleBridge.GetFormatter(ref styleFormat));
                                if ((str != null) && (str.Length > 0))
                                {
                                    break;
                                }
                                renderer = StyleBridge.GetRenderer(ref style);
                                if ((renderer == null) && sheet.Worksheet.p_f.IsFlattenStyleMode())
                                {
                                    renderer = UniversalCellType.Instance;
                                }
                                if ((renderer == null) || !renderer.CanBeOverflown())
                                {
                                    break;
                                }
                                columnWidth = sheet.GetColumnWidth(end + 1);
                                preferredSize.Width -= columnWidth;
                            }
                            end++;
                        }
                        // A run is recorded only if it reached at least one more column and
                        // contains no rotated text.
                        if ((end > column) && ((rotatedRuns == null) || !rotatedRuns.HasEntriesInRange(row, column, (end - column) + 1)))
                        {
                            overflowMap.m_d(row, column, 1, (end - column) + 1);
                        }
                    }
                    else if (hAlign == CellHorizontalAlignment.Right)
                    {
                        // Right alignment mirrors the left case, walking leftward and recording
                        // the run together with the overflowing cell.
                        preferredSize.Width -= columnWidth;
                        while ((preferredSize.Width > 0) && (end > 0))
                        {
                            if (sheet.GetColumnVisible(end - 1))
                            {
                                CellRange range = sheet.Models.Span.Find(row, end - 1);
                                if (range == null)
                                {
                                    range = spanModel.Find(row, end - 1);
                                }
                                if (range == null)
                                {
                                    range = spanModel.Find(row, end);
                                }
                                if (range != null)
                                {
                                    break;
                                }
                                StyleFormat style = sheet.GetStyleFormat(row, end - 1);
                                string str = sheet.GetFormattedText(row, end - 1, StyleBridge.GetFormatter(ref styleFormat));
                                if ((str != null) && (str.Length > 0))
                                {
                                    break;
                                }
                                renderer = StyleBridge.GetRenderer(ref style);
                                if ((renderer == null) || !renderer.CanBeOverflown())
                                {
                                    break;
                                }
                                columnWidth = sheet.GetColumnWidth(end - 1);
                                preferredSize.Width -= columnWidth;
                            }
                            end--;
                        }
                        if ((end < column) && ((rotatedRuns == null) || !rotatedRuns.HasEntriesInRange(row, end, (column - end) + 1)))
                        {
                            overflowMap.m_e(row, end, 1, (column - end) + 1, row, column, -1, -1);
                        }
                    }
                    else if (hAlign == CellHorizontalAlignment.Center)
                    {
                        // Centre halves the width with integer division. Example: 200 pixels gives
                        // 100 per side; minus half of a 64-pixel cell leaves 68, one neighbour
                        // leaves 4, the next goes negative, so the run takes two columns each
                        // side, five in all.
                        float width = preferredSize.Width / 2;
                        columnWidth = sheet.GetColumnWidth(end) / 2;
                        width -= columnWidth;
                        while ((width > 0f) && ((end + 1) < sheet.ColumnCount))
                        {
                            if (sheet.GetColumnVisible(end + 1))
                            {
                                CellRange range = sheet.Models.Span.Find(row, end + 1);
                                if (range == null)
                                {
                                    range = spanModel.Find(row, end + 1);
                                }
                                if (range == null)
                                {
                                    range = spanModel.Find(row, end);
                                }
                                if (range != null)
                                {
                                    break;
                                }
                                StyleFormat style = sheet.GetStyleFormat(row, end + 1);
                                string str = sheet.GetFormattedText(row, end + 1, StyleBridge.GetFormatter(ref styleFormat));
                                if ((str != null) && (str.Length > 0))
                                {
                                    break;
                                }
                                renderer = StyleBridge.GetRenderer(ref style);
                                if ((renderer == null) || !renderer.CanBeOverflown())
                                {
                                    break;
                                }
                                columnWidth = sheet.GetColumnWidth(end + 1);
                                width -= columnWidth;
                            }
                            end++;
                        }
                        width = preferredSize.Width / 2;
                        int start = column;
                        columnWidth = sheet.GetColumnWidth(start) / 2;
                        width -= columnWidth;
                        while ((width > 0f) && (start > 0))
                        {
                            if (sheet.GetColumnVisible(start - 1))
                            {
                                CellRange range = sheet.Models.Span.Find(row, start - 1);
                                if (range == null)
                                {
                                    range = spanModel.Find(row, start - 1);
                                }
                                if (range == null)
                                {
                                    range = spanModel.Find(row, start);
                                }
                                if (range != null)
                                {
                                    break;
                                }
                                StyleFormat style = sheet.GetStyleFormat(row, start - 1);
                                string str = sheet.GetFormattedText(row, start - 1, StyleBridge.GetFormatter(ref styleFormat));
                                if ((str != null) && (str.Length > 0))
                                {
                                    break;
                                }
                                renderer = StyleBridge.GetRenderer(ref style);
                                if ((renderer == null) || !renderer.CanBeOverflown())
                                {
                                    break;
                                }
                                columnWidth = sheet.GetColumnWidth(start - 1);
                                width -= columnWidth;
                            }
                            start--;
                        }
                        // Recorded only when the run grew on at least one side and contains no
                        // rotated text.
                        if ((start < end) && ((rotatedRuns == null) || !rotatedRuns.HasEntriesInRange(row, start, (end - start) + 1)))
                        {
                            overflowMap.m_e(row, start, 1, (end - start) + 1, row, column, -1, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The designer writes Formula only when it is non-empty.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeFormula()
        {
            return !string.IsNullOrEmpty(this.Formula);
        }

        internal SheetCellRange CapturedSource
        {
            get
            {
                return this.capturedSource;
            }
        }

        /// <summary>
        /// Reports sourceRange only once capturedSource exists; assigning goes through
        /// SetDataSource with its clamping, merge handling and exceptions.
        /// </summary>
        internal SheetCellRange DataSource
        {
            get
            {
                if (this.capturedSource != null)
                {
                    return this.sourceRange;
                }
                return null;
            }
            set
            {
                this.SetDataSource(value);
            }
        }

        /// <summary>
        /// Re-applies the stored formulaText. While the owner is missing, initializing or freezing,
        /// the text is read as R1C1, the form serialization stores. If parsing fails or throws and
        /// allowCachedImage is set with a cached image present, the formula is dropped, the image
        /// stays and true is returned; otherwise the earlier style settings come back and false is
        /// returned.
        /// </summary>
        internal bool ApplyFormulaText(bool allowCachedImage)
        {
            bool previousUseStored = this.useStoredReferenceStyle;
            ReferenceStyle previousStyle = this.storedReferenceStyle;
            if ((this.ownerSheet == null) || (this.ownerSheet.isInitializing || this.ownerSheet.isFreezing))
            {
                this.useStoredReferenceStyle = true;
                this.storedReferenceStyle = ReferenceStyle.R1C1;
            }
            // A first-time bind while automatic sizing is still on forces a size refresh at the
            // end.
            bool hadNoSource = this.sourceRange == null;
            try
            {
                bool parsed = this.ParseFormula(this.formulaText);
                if (!parsed)
                {
                    if (allowCachedImage && (this.cachedImage != null))
                    {
                        this.formulaText = null;
                        this.isRestoringFormula = false;
                        this.combineSpanCellsOnInit = true;
                        this.useStoredReferenceStyle = false;
                        this.storedReferenceStyle = ReferenceStyle.A1;
                        return true;
                    }
                    this.useStoredReferenceStyle = previousUseStored;
                    this.storedReferenceStyle = previousStyle;
                    return false;
                }
            }
            catch
            {
                if (allowCachedImage && (this.cachedImage != null))
                {
                    this.formulaText = null;
                    this.isRestoringFormula = false;
                    this.combineSpanCellsOnInit = true;
                    this.useStoredReferenceStyle = false;
                    this.storedReferenceStyle = ReferenceStyle.A1;
                    return true;
                }
                this.useStoredReferenceStyle = previousUseStored;
                this.storedReferenceStyle = previousStyle;
                return false;
            }
            // An empty formula leaves the shape unbound, so the style and merge flags go back to
            // defaults.
            if (string.IsNullOrEmpty(this.formulaText))
            {
                this.useStoredReferenceStyle = false;
                this.storedReferenceStyle = ReferenceStyle.A1;
                this.isRestoringFormula = false;
                this.combineSpanCellsOnInit = true;
            }
            else
            {
                this.useStoredReferenceStyle = previousUseStored;
                this.storedReferenceStyle = previousStyle;
            }
            if (this.IgnoreSizing && hadNoSource)
            {
                this.RefreshSize(true);
            }
            return true;
        }

        /// <summary>
        /// Records the pair of scope and name in visited, creating the table on first use, and
        /// returns false if the pair was already there; this is how ResolveNameExpression notices a
        /// name chain that loops.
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
        /// Follows defined names until a non-name expression is reached, using the sheet's model
        /// scope first and then workbook names. A name that refers back to itself resolves to
        /// null; visitedNames holds the names already followed and starts null.
        /// </summary>
        private Expression ResolveNameExpression(Expression expression, Hashtable visitedNames)
        {
            if (expression is NameExpression)
            {
                Expression resolved = null;
                NameExpression nameExpression = (NameExpression)expression;
                if (!this.MarkNameVisited(ref visitedNames, this.ownerSheet.DataModel, nameExpression.Name))
                {
                    return null;
                }
                if (this.ownerSheet.DataModel is IEnhancedCustomNameSupport)
                {
                    IEnhancedCustomNameSupport nameSupport = (IEnhancedCustomNameSupport)this.ownerSheet.DataModel;
                    resolved = nameSupport.GetModelScopeCustomName(nameExpression.Name);
                }
                if (resolved == null)
                {
                    resolved = ((DefaultSheetDataModel)this.ownerSheet.DataModel).GetCustomNameInternal(nameExpression.Name);
                }
                expression = resolved;
            }
            else if ((expression is ExternalNameExpression) && (((ExternalNameExpression)expression).Source is IEnhancedCustomNameSupport))
            {
                // An external name is looked up in its own source model, falling back to the owner
                // sheet's names.
                Expression resolved = null;
                ExternalNameExpression externalName = (ExternalNameExpression)expression;
                IEnhancedCustomNameSupport source = (IEnhancedCustomNameSupport)externalName.Source;
                if (!this.MarkNameVisited(ref visitedNames, externalName.Source, externalName.Name))
                {
                    return null;
                }
                resolved = source.GetModelScopeCustomName(externalName.Name);
                if (resolved == null)
                {
                    resolved = ((DefaultSheetDataModel)this.ownerSheet.DataModel).GetCustomNameInternal(externalName.Name);
                }
                expression = resolved;
            }
            // The table created on the first visit is passed along, so every step of the chain
            // shares it.
            if ((expression is NameExpression) || (expression is ExternalNameExpression))
            {
                return this.ResolveNameExpression(expression, visitedNames);
            }
            return expression;
        }

        /// <summary>
        /// Parses formula and binds the shape to the range it names, or keeps it as plain text when
        /// it cannot be parsed yet. Parsing needs non-empty text, an owner RalraNo that is not
        /// initializing and has sheets, and an owner sheet that is not initializing. Accepted
        /// results are a cell or range on the owner sheet or another sheet, after following defined
        /// names and expanding multi-ranges. Returns false when a bad formula gives way to a cached
        /// image or during restore; other failures throw.
        /// </summary>
        private bool ParseFormula(string formula)
        {
            RalraNo spread = this.ownerSheet.GetFirstOwner();
            if (!string.IsNullOrEmpty(formula) && (spread != null) && !spread.IsInitializing && (spread.Sheets.Count > 0) && !this.ownerSheet.isInitializing)
            {
                SheetViewCollection sheets = spread.Sheets;
                ArrayList names = new ArrayList();
                Hashtable allCustomNames = null;
                bool r1C1 = false;
                Expression expression = null;
                r1C1 = (this.useStoredReferenceStyle ? this.storedReferenceStyle : this.ownerSheet.ReferenceStyle) == ReferenceStyle.R1C1;
                // Every sheet whose model supports names is offered to the parser so
                // sheet-qualified references resolve.
                foreach (SheetView view in sheets)
                {
                    if (view.DataModel is INameSupport)
                    {
                        names.Add(view.DataModel);
                    }
                }
                DefaultSheetDataModel model = this.ownerSheet.DataModel as DefaultSheetDataModel;
                // A sheet name ending in parentheses right before '!' is quoted. Example:
                // Sheet(2)!A1 has '(' at 5, ')' at 7 and '!' at 8, so it becomes 'Sheet(2)'!A1.
                int sheetSeparator = formula.IndexOf('!');
                int closeParen = formula.IndexOf(')');
                int openParen = formula.IndexOf('(');
                if (((sheetSeparator == (closeParen + 1)) && (openParen > 1)) && (openParen < closeParen))
                {
                    formula = "'" + formula.Insert(closeParen + 1, "'");
                }
                SheetCellRange range = null;
                Parser parser = new Parser();
                parser.UseLocalCulture = true;
                parser.Source = model;
                bool isInvalidFormula = false;
                try
                {
                    // A parse failure in the current style is retried in the other style, so A1
                    // text on an R1C1 sheet still binds.
                    try
                    {
                        expression = parser.Parse(formula, 0, 0, r1C1, (Hashtable)null, allCustomNames, names);
                    }
                    catch
                    {
                        isInvalidFormula = true;
                        expression = parser.Parse(formula, 0, 0, !r1C1, (Hashtable)null, allCustomNames, names);
                        isInvalidFormula = false;
                    }
                    // From here until the range is built any failure is reported as an invalid
                    // formula; failures from SetDataSource, such as an out-of-range exception,
                    // pass through unchanged.
                    isInvalidFormula = true;
                    expression = this.ResolveNameExpression(expression, null);
                    if (expression is MultiRangeExpression)
                    {
                        // A multi-range is expanded at (0, 0) before its kind is checked.
                        expression = ExpressionResolver.ExpandMultiRange(0, 0, (MultiRangeExpression)expression, this.ownerSheet.DataModel);
                    }
                    if (expression is ExternalRangeExpression)
                    {
                        ExternalReferenceExpression reference = (ExternalReferenceExpression)expression;
                        // Sheet-qualified references take the sheet named by their source model; a
                        // model without INameSupport leaves the sheet null.
                        SheetView source = (reference.Source is INameSupport) ? sheets[((INameSupport)reference.Source).Name] : null;
                        // A relative reference that would start before the first row or column is
                        // refused.
                        if ((reference.ColumnRelative && (reference.ColumnCount > 0) && (reference.Column < 0)) || (reference.RowRelative && (reference.RowCount > 0) && (reference.Row < 0)))
                        {
                            throw new ArgumentException(SpreadResources.Strings.GetString("SpreadCameraShape.InvalidFormula"));
                        }
                        range = new SheetCellRange(source, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
                        this.isExternalReference = true;
                        this.isRangeReference = true;
                    }
                    else if (expression is ExternalCellExpression)
                    {
                        ExternalReferenceExpression reference = (ExternalReferenceExpression)expression;
                        SheetView source = (reference.Source is INameSupport) ? sheets[((INameSupport)reference.Source).Name] : null;
                        if ((reference.ColumnRelative && (reference.ColumnCount > 0) && (reference.Column < 0)) || (reference.RowRelative && (reference.RowCount > 0) && (reference.Row < 0)))
                        {
                            throw new ArgumentException(SpreadResources.Strings.GetString("SpreadCameraShape.InvalidFormula"));
                        }
                        range = new SheetCellRange(source, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
                        this.isExternalReference = true;
                        this.isRangeReference = false;
                    }
                    else if (expression is RangeExpression)
                    {
                        ReferenceExpression reference = (ReferenceExpression)expression;
                        // Unqualified references bind to the owner sheet.
                        SheetView sheet = this.ownerSheet;
                        if ((reference.ColumnRelative && (reference.ColumnCount > 0) && (reference.Column < 0)) || (reference.RowRelative && (reference.RowCount > 0) && (reference.Row < 0)))
                        {
                            throw new ArgumentException(SpreadResources.Strings.GetString("SpreadCameraShape.InvalidFormula"));
                        }
                        range = new SheetCellRange(sheet, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
                        this.isExternalReference = false;
                        this.isRangeReference = true;
                    }
                    else if (expression is CellExpression)
                    {
                        ReferenceExpression reference = (ReferenceExpression)expression;
                        SheetView sheet = this.ownerSheet;
                        if ((reference.ColumnRelative && (reference.ColumnCount > 0) && (reference.Column < 0)) || (reference.RowRelative && (reference.RowCount > 0) && (reference.Row < 0)))
                        {
                            throw new ArgumentException(SpreadResources.Strings.GetString("SpreadCameraShape.InvalidFormula"));
                        }
                        range = new SheetCellRange(sheet, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
                        this.isExternalReference = false;
                        this.isRangeReference = false;
                    }
                    else
                    {
                        // A sheet reference for which m_d(true) holds is written back as text at
                        // the owner's active cell and parsed again.
                        if ((expression is SheetReferenceExpression) && ((SheetReferenceExpression)expression).m_d(true))
                        {
                            string dataFormula = ((WorksheetDataModel)this.ownerSheet.DataModel).UnparseFormula(this.ownerSheet.ActiveRowIndex, this.ownerSheet.ActiveColumnIndex, expression);
                            return this.ParseFormula(dataFormula);
                        }
                        throw new ArgumentException(SpreadResources.Strings.GetString("SpreadCameraShape.InvalidFormula"));
                    }
                    isInvalidFormula = false;
                    this.SetDataSource(range);
                }
                catch
                {
                    // On any failure a deliberately set cached image wins: the formula is dropped,
                    // the image stays and false is returned. During restore failures also return
                    // false, leaving the shape as it was.
                    if ((this.cachedImage != null) && this.isCachedImageSet)
                    {
                        this.isCachedImageSet = false;
                        this.formulaText = null;
                        this.useStoredReferenceStyle = false;
                        this.storedReferenceStyle = this.ownerSheet.ReferenceStyle;
                        this.isRestoringFormula = false;
                        this.combineSpanCellsOnInit = true;
                        return false;
                    }
                    if (this.isRestoringFormula)
                    {
                        return false;
                    }
                    if (isInvalidFormula)
                    {
                        throw new ArgumentException(SpreadResources.Strings.GetString("SpreadCameraShape.InvalidFormula"));
                    }
                    throw;
                }
                // After a successful bind the stored style is cleared, so Formula follows the
                // owner sheet's current style from now on.
                this.useStoredReferenceStyle = false;
                this.storedReferenceStyle = this.ownerSheet.ReferenceStyle;
            }
            else
            {
                // Text that cannot be parsed yet is stored as is, but only when it differs from
                // the current Formula, read in R1C1 when preserveFormula is set.
                bool previousUseStored = this.useStoredReferenceStyle;
                ReferenceStyle previousStyle = this.storedReferenceStyle;
                if (this.preserveFormula)
                {
                    this.useStoredReferenceStyle = true;
                    this.storedReferenceStyle = ReferenceStyle.R1C1;
                }
                string currentFormula = this.Formula;
                this.useStoredReferenceStyle = previousUseStored;
                this.storedReferenceStyle = previousStyle;
                if (formula != currentFormula)
                {
                    // The old cached image goes; when the formula is being cleared a new one is
                    // rendered from the captured range, which is still bound at this point, so the
                    // shape keeps its last picture.
                    if (this.cachedImage != null)
                    {
                        this.cachedImage.Dispose();
                        this.cachedImage = null;
                    }
                    if (string.IsNullOrEmpty(formula) && this.shouldCacheImage)
                    {
                        this.cachedImage = this.RenderCachedImage();
                    }
                    // Listeners see the new text before SetUnboundFormula drops the range.
                    this.OnPropertyChanging(this, new PropertyChangingEventArgs("Formula", formula));
                    this.SetUnboundFormula(formula);
                    if (this.preserveFormula)
                    {
                        this.formulaText = currentFormula;
                    }
                    this.OnChanged(this, EventArgs.Empty);
                    this.OnPropertyChanged(this, new PropertyChangedEventArgs("Formula"));
                }
            }
            return true;
        }

        /// <summary>
        /// Commits source as the shape's range, or unbinds when it is null. The argument is changed
        /// in place: whole-row or whole-column references (index -1) start at 0, and counts are
        /// capped at 200 or the sheet's count if smaller. Sheets with child relations are refused,
        /// and ranges past the sheet's end throw unless a cached image is set, in which case they
        /// are trimmed. The cached image is replaced, listeners are told before and after, and the
        /// size is refreshed.
        /// </summary>
        private void SetDataSource(SheetCellRange source)
        {
            if ((source != null) && ((source.SheetView != null) && (source.SheetView.ChildRelationCount > 0)))
            {
                throw new ArgumentException(SpreadResources.Strings.GetString("SpreadCameraShape.NotSupportChildView"));
            }
            SheetCellRange range = null;
            this.useCapturedRangeSize = false;
            if (source != null)
            {
                int rowCount = source.SheetView.RowCount;
                int columnCount = source.SheetView.ColumnCount;
                // Example: column -1 on a sheet of 50 columns becomes column 0 with 50 columns;
                // 500 rows on a 1000-row sheet become 200.
                if (source.Row == -1)
                {
                    source.Row = 0;
                    source.RowCount = (200 > rowCount) ? rowCount : 200;
                }
                if (source.Column == -1)
                {
                    source.Column = 0;
                    source.ColumnCount = (200 > columnCount) ? columnCount : 200;
                }
                if (source.RowCount > 200)
                {
                    source.RowCount = (200 > rowCount) ? rowCount : 200;
                }
                if (source.ColumnCount > 200)
                {
                    source.ColumnCount = (200 > columnCount) ? columnCount : 200;
                }
                // With combining on, a multi-cell source itself is widened over merges. A single
                // cell inside a larger merge keeps its own reference but sizes the shape to the
                // whole merge, unless a restore runs with automatic sizing still on.
                if ((source.ColumnCount > 0) || (source.RowCount > 0))
                {
                    CellRange merged = new CellRange(source.Row, source.Column, source.RowCount, source.ColumnCount);
                    merged = source.SheetView.GetMergedCellRange(merged, false);
                    if (this.combineSpanCellsOnInit && ((source.ColumnCount > 1) || (source.RowCount > 1)))
                    {
                        source.Column = merged.Column;
                        source.ColumnCount = merged.ColumnCount;
                        source.Row = merged.Row;
                        source.RowCount = merged.RowCount;
                    }
                    else if (((source.ColumnCount == 1) && (source.RowCount == 1)) && (!this.isRestoringFormula || !this.needsSizeSet))
                    {
                        this.useCapturedRangeSize = (source.ColumnCount != merged.ColumnCount) || (source.RowCount != merged.RowCount);
                    }
                    // The painted range is the merged one in every case.
                    range = new SheetCellRange(source.SheetView, merged.Row, merged.Column, merged.RowCount, merged.ColumnCount);
                }
                // Zero rows or zero columns also count as out of range.
                if ((((source.Row + source.RowCount) > rowCount) || ((source.Column + source.ColumnCount) > columnCount)) || (source.RowCount == 0) || (source.ColumnCount == 0))
                {
                    bool outOfRange = true;
                    // With a cached image set, a range running past the sheet is cut at its last
                    // row or column instead of throwing, provided something is left.
                    if (this.isCachedImageSet && ((source.RowCount != 0) && (source.ColumnCount != 0)))
                    {
                        if ((source.Row + source.RowCount) > rowCount)
                        {
                            source.RowCount = rowCount - source.Row;
                            range.RowCount = rowCount - range.Row;
                        }
                        if ((source.Column + source.ColumnCount) > columnCount)
                        {
                            source.ColumnCount = columnCount - source.Column;
                            range.ColumnCount = columnCount - range.Column;
                        }
                        if ((source.RowCount > 0) && (source.ColumnCount > 0))
                        {
                            outOfRange = false;
                        }
                    }
                    if (outOfRange)
                    {
                        throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("SpreadCameraShape.CellRangeOutOfRange"));
                    }
                }
            }
            // Binding discards any cached image; removing the source renders a new one from the
            // old captured range, still in place at this point.
            if (this.cachedImage != null)
            {
                this.cachedImage.Dispose();
                this.cachedImage = null;
                this.isCachedImageSet = false;
            }
            if ((source == null) && this.shouldCacheImage)
            {
                this.cachedImage = this.RenderCachedImage();
            }
            this.OnPropertyChanging(this, new PropertyChangingEventArgs("Formula", (source != null) ? source.ToString() : null));
            this.sourceRange = source;
            this.capturedSource = range;
            // During a restore the size is kept when it still matches the cells, so a loaded
            // layout is not disturbed.
            if (!this.isRestoringFormula || !this.pictureSize.Equals(this.GetSourceSize()))
            {
                this.RefreshSize(true);
            }
            // After sizing to the merge, automatic sizing is switched off so the merged size
            // sticks.
            if (this.useCapturedRangeSize)
            {
                this.useCapturedRangeSize = false;
                this.needsSizeSet = false;
            }
            // A bound shape builds Formula from sourceRange, so the stored text and restore state
            // are reset.
            this.formulaText = null;
            this.isRestoringFormula = false;
            this.combineSpanCellsOnInit = true;
            this.OnChanged(this, EventArgs.Empty);
            this.OnPropertyChanged(this, new PropertyChangedEventArgs("Formula"));
        }

        internal bool IsAdjustSizeOnly
        {
            get
            {
                return this.isAdjustingSizeOnly;
            }
        }

        /// <summary>
        /// Needs a bound range. True when at least one column and one row of the range are visible;
        /// each out value tells which axis has a visible member.
        /// </summary>
        internal bool IsRangeVisible(out bool rowVisible, out bool columnVisible)
        {
            int column = this.sourceRange.Column;
            int row = this.sourceRange.Row;
            int lastColumn = (this.sourceRange.Column + this.sourceRange.ColumnCount) - 1;
            int lastRow = (this.sourceRange.Row + this.sourceRange.RowCount) - 1;
            SheetView sheetView = this.sourceRange.SheetView;
            columnVisible = false;
            for (int i = column; i <= lastColumn; i++)
            {
                columnVisible = sheetView.GetColumnVisible(i);
                if (columnVisible)
                {
                    break;
                }
            }
            rowVisible = false;
            for (int j = row; j <= lastRow; j++)
            {
                rowVisible = sheetView.GetRowVisible(j);
                if (rowVisible)
                {
                    break;
                }
            }
            return (rowVisible & columnVisible);
        }

        /// <summary>
        /// Fits the shape to its cells: moves it to the range's sheet position if that is still
        /// pending, resizes the path to pictureSize if automatic sizing is on, then commits the
        /// bounds with isAdjustingSizeOnly and _ch held true, restoring both even if the base
        /// throws. PointF.IsEmpty is true for (0, 0), so a range at the sheet origin keeps the
        /// path's current X and Y. Does nothing while unbound.
        /// </summary>
        private void UpdateShapeBounds()
        {
            if (this.sourceRange != null)
            {
                PointF empty = PointF.Empty;
                bool locationPending = this.needsLocationSet;
                if (this.needsLocationSet)
                {
                    empty = this.GetSourceLocation();
                    this.needsLocationSet = false;
                }
                GraphicsPath path = (GraphicsPath)this.theShape;
                if (this.needsSizeSet)
                {
                    float width = this.pictureSize.Width;
                    float height = this.pictureSize.Height;
                    int[] corners = new int[] { 0, 1, 2, 3 };
                    this.theShape = this.ResizePath(path, corners, width, height, false, -1f, -1f);
                    path = (GraphicsPath)this.theShape;
                }
                RectangleF bounds = path.GetBounds();
                if (empty.IsEmpty)
                {
                    empty.X = bounds.X;
                    empty.Y = bounds.Y;
                }
                if (locationPending || this.needsSizeSet)
                {
                    bool previousAdjusting = this.isAdjustingSizeOnly;
                    this.isAdjustingSizeOnly = true;
                    bool ch = this._ch;
                    this._ch = true;
                    try
                    {
                        base.SetBoundsFloat(empty.X, empty.Y, bounds.Width, bounds.Height, false, true);
                    }
                    finally
                    {
                        this._ch = ch;
                        this.isAdjustingSizeOnly = previousAdjusting;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds a parallelogram with corners[0] fixed: the edge to corners[1] is set to width
        /// and the edge to corners[3] to height, each keeping its direction, and corners[2] is
        /// corners[1] moved by the height edge. relative adds to the current lengths, a positive
        /// scale multiplies them, otherwise the values are absolute; every length is at least 1.
        /// Example: a 100 by 50 rectangle with relative width 20 gets a 120-long first edge and
        /// keeps height 50.
        /// </summary>
        private GraphicsPath ResizePath(GraphicsPath path, int[] corners, float width, float height, bool relative, float scaleX, float scaleY)
        {
            PointF[] pathPoints = path.PathPoints;
            Vector2D edge = new Vector2D(pathPoints[corners[0]], pathPoints[corners[1]]);
            if (relative)
            {
                width = edge.Length + width;
            }
            else if (scaleX > 0f)
            {
                width = edge.Length * scaleX;
            }
            Vector2D direction = edge.Normalized;
            direction.Scale((width > 1f) ? width : 1f);
            pathPoints[corners[1]] = direction.Translate(pathPoints[corners[0]]);
            edge = new Vector2D(pathPoints[corners[0]], pathPoints[corners[3]]);
            if (relative)
            {
                height = edge.Length + height;
            }
            else if (scaleY > 0f)
            {
                height = edge.Length * scaleY;
            }
            direction = edge.Normalized;
            direction.Scale((height > 1f) ? height : 1f);
            pathPoints[corners[3]] = direction.Translate(pathPoints[corners[0]]);
            pathPoints[corners[2]] = direction.Translate(pathPoints[corners[1]]);
            return new GraphicsPath(pathPoints, path.PathTypes, path.FillMode);
        }

        /// <summary>
        /// Builds the reference for the source shifted by the offsets: a local range or cell when
        /// the source is on the owner sheet and not marked external, otherwise the external form
        /// tied to the source's data model. Returns null when unbound or when that model does not
        /// support names.
        /// </summary>
        internal Expression CreateReferenceExpression(int rowOffset, int columnOffset)
        {
            if (this.sourceRange == null)
            {
                return null;
            }
            SheetView sheetView = this.sourceRange.SheetView;
            object dataModel = sheetView.DataModel;
            if (!(dataModel is INameSupport))
            {
                return null;
            }
            if ((sheetView == this.ownerSheet) && !this.isExternalReference)
            {
                if (this.isRangeReference)
                {
                    return new RangeExpression(this.sourceRange.Row + rowOffset, this.sourceRange.Column + columnOffset, this.sourceRange.RowCount, this.sourceRange.ColumnCount);
                }
                return new CellExpression(this.sourceRange.Row + rowOffset, this.sourceRange.Column + columnOffset);
            }
            if (this.isRangeReference)
            {
                return new ExternalRangeExpression(dataModel, this.sourceRange.Row + rowOffset, this.sourceRange.Column + columnOffset, this.sourceRange.RowCount, this.sourceRange.ColumnCount);
            }
            return new ExternalCellExpression(dataModel, this.sourceRange.Row + rowOffset, this.sourceRange.Column + columnOffset);
        }

        /// <summary>
        /// The bound range as a plain CellRange; null while capturedSource is null.
        /// </summary>
        internal CellRange ReferredCellRange
        {
            get
            {
                if (this.DataSource != null)
                {
                    return new CellRange(this.DataSource.Row, this.DataSource.Column, this.DataSource.RowCount, this.DataSource.ColumnCount);
                }
                return null;
            }
        }

        /// <summary>
        /// Opens the data-selection dialog modelessly over parentForm and returns it, leaving the
        /// caller to close it.
        /// </summary>
        public static Form ShowSelectDataForm(Form parentForm, RalraNo spread, SpreadCameraShape cameraShape)
        {
            CameraShapeDataDialog dialog = new CameraShapeDataDialog(cameraShape, spread);
            dialog.Show(parentForm);
            return dialog;
        }

        /// <summary>
        /// Unbound shapes return formulaText, except null when a cached image exists that was never
        /// marked as set. Bound shapes unparse the reference at (0, 0) in the stored style if set,
        /// else the owner's, else the source sheet's, and every "$?" in the result is removed.
        /// </summary>
        internal string GetFormulaText(int rowOffset, int columnOffset)
        {
            if ((this.sourceRange == null) || (this.sourceRange.SheetView == null))
            {
                if ((this.cachedImage != null) && !this.isCachedImageSet)
                {
                    return null;
                }
                return this.formulaText;
            }
            Expression expression = this.CreateReferenceExpression(rowOffset, columnOffset);
            SheetView sheetView = this.sourceRange.SheetView;
            if ((expression == null) || (sheetView == null))
            {
                return this.formulaText;
            }
            Parser parser = Parser.LocalSupport;
            bool displayR1C1 = (this.useStoredReferenceStyle ? this.storedReferenceStyle : ((this.ownerSheet != null) ? this.ownerSheet.ReferenceStyle : sheetView.ReferenceStyle)) == ReferenceStyle.R1C1;
            return parser.Unparse(expression, 0, 0, displayR1C1).Replace("$?", string.Empty);
        }

        [Browsable(true), Category("Data"), FpDescriptionAttribute("SpreadCameraShape.Formula")]
        public string Formula
        {
            get
            {
                return this.GetFormulaText(0, 0);
            }
            // Detached shapes keep any text. Attached shapes parse only when the text differs from
            // the current Formula; setting the same text again ends a stored reference style, so
            // later reads use the sheet's own.
            set
            {
                if (this.ownerSheet == null)
                {
                    this.SetUnboundFormula(value);
                }
                else if (this.Formula != value)
                {
                    this.ParseFormula(value);
                }
                else if (this.useStoredReferenceStyle && (this.sourceRange != null))
                {
                    this.useStoredReferenceStyle = false;
                    this.storedReferenceStyle = this.ownerSheet.ReferenceStyle;
                }
            }
        }

        /// <summary>
        /// Writes, in order: the cached image and its flag, the merge-combining flag, pictureSize,
        /// the path points, types and fill mode, NeedSetLoc, NeedSetSize, the formula in R1C1, and
        /// the EndOfCameraProps marker that tells DeserializeObjectProps to stop. The combining
        /// flag of a bound shape is true when source and painted range have equal counts, so
        /// reloading repeats the same widening.
        /// </summary>
        public override void SerializeProps(XmlTextWriter w)
        {
            base.SerializeProps(w);
            if (this.cachedImage != null)
            {
                Serializer.SerializeObject(this.cachedImage, "CachedImage", w);
                w.WriteElementString("IsCachedImageSet", this.isCachedImageSet.ToString(CultureInfo.InvariantCulture));
            }
            if (((this.sourceRange != null) && (this.capturedSource != null)) || !this.combineSpanCellsOnInit)
            {
                bool combine = (this.sourceRange != null) && (this.capturedSource != null) ? ((this.sourceRange.ColumnCount == this.capturedSource.ColumnCount) && (this.sourceRange.RowCount == this.capturedSource.RowCount)) : this.combineSpanCellsOnInit;
                w.WriteElementString("CombindingSpanCellWhenInit", combine.ToString(CultureInfo.InvariantCulture));
            }
            if (!this.pictureSize.IsEmpty)
            {
                Serializer.SerializeObject(this.pictureSize, "PictureSize", w);
            }
            if ((this.theShape != null) && (this.theShape is GraphicsPath))
            {
                GraphicsPath path = (GraphicsPath)this.theShape;
                Serializer.SerializeObject(path.PathPoints, "GraphicsPathPoints", w);
                Serializer.SerializeObject(path.PathTypes, "GraphicsPathTypes", w);
                Serializer.SerializeEnum(path.FillMode, "GraphicsPathFillMode", w);
            }
            w.WriteElementString("NeedSetLoc", this.needsLocationSet.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("NeedSetSize", this.needsSizeSet.ToString(CultureInfo.InvariantCulture));
            // The R1C1 switch lasts just for this read, keeping the saved text independent of the
            // sheet's style.
            if (!string.IsNullOrEmpty(this.Formula))
            {
                bool previousUseStored = this.useStoredReferenceStyle;
                this.useStoredReferenceStyle = true;
                ReferenceStyle previousStyle = this.storedReferenceStyle;
                this.storedReferenceStyle = ReferenceStyle.R1C1;
                w.WriteElementString("Formula", this.Formula.ToString(CultureInfo.InvariantCulture));
                this.useStoredReferenceStyle = previousUseStored;
                this.storedReferenceStyle = previousStyle;
            }
            w.WriteElementString("EndOfCameraProps", "");
        }

        /// <summary>
        /// Reads elements in a loop until EndOfCameraProps or the end of input, using flags to
        /// route the text of simple elements. Elements read whole by Serializer set readNext false,
        /// so the next pass looks at the node the reader is on without calling Read first. The path
        /// is rebuilt when the fill mode arrives, which the writer puts after the points and types.
        /// The formula is applied with isRestoringFormula and R1C1 set, so a stale reference does
        /// not throw.
        /// </summary>
        public override void DeserializeObjectProps(XmlNodeReader r)
        {
            base.DeserializeObjectProps(r);
            bool isDone = false;
            bool inFormula = false;
            bool readNext = true;
            bool inNeedSetLoc = false;
            bool inNeedSetSize = false;
            bool inCachedImageSet = false;
            bool inCombineSpan = false;
            PointF[] points = null;
            byte[] types = null;
            System.Drawing.Drawing2D.FillMode fillMode = FillMode.Alternate;
            bool inFillMode = false;
            while (!isDone)
            {
                if (readNext)
                {
                    if (!r.Read())
                    {
                        return;
                    }
                }
                else
                {
                    readNext = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            if (r.Name.Equals("CachedImage"))
                            {
                                this.cachedImage = (Image)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Image));
                                readNext = false;
                                break;
                            }
                            if (r.Name.Equals("CombindingSpanCellWhenInit"))
                            {
                                inCombineSpan = true;
                                break;
                            }
                            if (r.Name.Equals("Formula"))
                            {
                                inFormula = true;
                                break;
                            }
                            if (r.Name.Equals("EndOfCameraProps"))
                            {
                                isDone = true;
                                break;
                            }
                            if (r.Name.Equals("NeedSetLoc"))
                            {
                                inNeedSetLoc = true;
                                break;
                            }
                            if (r.Name.Equals("NeedSetSize"))
                            {
                                inNeedSetSize = true;
                                break;
                            }
                            if (r.Name.Equals("IsCachedImageSet"))
                            {
                                inCachedImageSet = true;
                                break;
                            }
                            if (r.Name.Equals("GraphicsPathPoints"))
                            {
                                points = (PointF[])Serializer.CreateObjectInstanceAndDeserialize(r, typeof(PointF[]));
                                readNext = false;
                                break;
                            }
                            if (r.Name.Equals("GraphicsPathTypes"))
                            {
                                types = (byte[])Serializer.CreateObjectInstanceAndDeserialize(r, typeof(byte[]));
                                readNext = false;
                                break;
                            }
                            if (r.Name.Equals("GraphicsPathFillMode"))
                            {
                                inFillMode = true;
                                break;
                            }
                            if (r.Name.Equals("PictureSize"))
                            {
                                this.pictureSize = (Size)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Size));
                                readNext = false;
                            }
                            break;
                        }
                    case XmlNodeType.Text:
                        {
                            if (inFormula)
                            {
                                this.isRestoringFormula = true;
                                this.useStoredReferenceStyle = true;
                                this.storedReferenceStyle = ReferenceStyle.R1C1;
                                this.Formula = r.Value;
                            }
                            else if (inCombineSpan)
                            {
                                this.combineSpanCellsOnInit = bool.Parse(r.Value);
                            }
                            else if (inNeedSetLoc)
                            {
                                this.needsLocationSet = bool.Parse(r.Value);
                            }
                            else if (inNeedSetSize)
                            {
                                this.needsSizeSet = bool.Parse(r.Value);
                            }
                            else if (inCachedImageSet)
                            {
                                this.isCachedImageSet = bool.Parse(r.Value);
                            }
                            else if (inFillMode)
                            {
                                fillMode = (System.Drawing.Drawing2D.FillMode)Serializer.DeserializeEnumValue(r.Value, typeof(System.Drawing.Drawing2D.FillMode));
                                if ((points != null) && (types != null))
                                {
                                    this.theShape = new GraphicsPath(points, types, fillMode);
                                    if (this.theShape != null)
                                    {
                                        RectangleF bounds = ((GraphicsPath)this.theShape).GetBounds();
                                        base.SetBoundsFloat(bounds.X, bounds.Y, bounds.Width, bounds.Height, false, true);
                                    }
                                }
                            }
                            break;
                        }
                    case XmlNodeType.EndElement:
                        {
                            if (inFormula && r.Name.Equals("Formula"))
                            {
                                inFormula = false;
                            }
                            else if (inNeedSetLoc && r.Name.Equals("NeedSetLoc"))
                            {
                                inNeedSetLoc = false;
                            }
                            else if (inNeedSetSize && r.Name.Equals("NeedSetSize"))
                            {
                                inNeedSetSize = false;
                            }
                            else if (inCachedImageSet && r.Name.Equals("IsCachedImageSet"))
                            {
                                inCachedImageSet = false;
                            }
                            else if (inFillMode && r.Name.Equals("GraphicsPathFillMode"))
                            {
                                inFillMode = false;
                            }
                            else if (inCombineSpan && r.Name.Equals("CombindingSpanCellWhenInit"))
                            {
                                inCombineSpan = false;
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The target receives only the text; its own Formula setter parses it against its own
        /// sheet.
        /// </summary>
        public override void CopyTo(object target)
        {
            base.CopyTo(target);
            if (target is SpreadCameraShape)
            {
                ((SpreadCameraShape)target).Formula = this.Formula;
            }
        }

        /// <summary>
        /// Without an owner sheet the base reset runs. Otherwise the shape is refitted to its cells
        /// by forcing automatic sizing for one UpdateShapeBounds; a bound shape stays in automatic
        /// sizing, an unbound one gets its previous flag back.
        /// </summary>
        public override void ResetShape()
        {
            this.ClearLayout();
            if (this.ownerSheet == null)
            {
                base.ResetShape();
            }
            else
            {
                bool needSetSize = this.needsSizeSet;
                this.needsSizeSet = true;
                this.UpdateShapeBounds();
                if (this.sourceRange == null)
                {
                    this.needsSizeSet = needSetSize;
                }
            }
        }

        /// <summary>
        /// Returns location and size to automatic. A detached shape also loses its images, ranges,
        /// text and stored style; an attached one keeps them.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.resizeAnchor = Point.Empty;
            this.isPainting = false;
            this.needsLocationSet = true;
            this.needsSizeSet = true;
            if (this.ownerSheet == null)
            {
                if (this.cachedImage != null)
                {
                    this.cachedImage.Dispose();
                    this.cachedImage = null;
                }
                if (this.dragImage != null)
                {
                    this.dragImage.Dispose();
                    this.dragImage = null;
                }
                this.capturedSource = this.sourceRange = null;
                this.formulaText = null;
                this.useStoredReferenceStyle = false;
                this.storedReferenceStyle = ReferenceStyle.A1;
            }
            this.isRestoringFormula = false;
            this.combineSpanCellsOnInit = true;
        }

        /// <summary>
        /// A presence flag precedes each optional value, and the constructor reads them in the same
        /// order. The formula is always written, in R1C1, possibly as null.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            bool hasCachedImage = false;
            if (this.cachedImage != null)
            {
                hasCachedImage = true;
            }
            info.AddValue("HasCacheImage", hasCachedImage);
            if (hasCachedImage)
            {
                info.AddValue("CachedImage", this.cachedImage);
                info.AddValue("IsCachedImageSet", this.isCachedImageSet);
            }
            info.AddValue("NeedSetLoc", this.needsLocationSet);
            info.AddValue("NeedSetSize", this.needsSizeSet);
            bool hasGraphicsPath = this.theShape is GraphicsPath;
            info.AddValue("HasGraphicsPath", hasGraphicsPath);
            if (hasGraphicsPath)
            {
                GraphicsPath theShape = (GraphicsPath)this.theShape;
                info.AddValue("PathPoints", theShape.PathPoints);
                info.AddValue("PathTypes", theShape.PathTypes);
                info.AddValue("FillMode", theShape.FillMode);
            }
            bool hasCombineSpan = (this.sourceRange != null) && (this.capturedSource != null) || !this.combineSpanCellsOnInit;
            info.AddValue("HasCombindingSpanCellWhenInit", hasCombineSpan);
            if (hasCombineSpan)
            {
                bool combine = (this.sourceRange != null) && (this.capturedSource != null) ? ((this.sourceRange.ColumnCount == this.capturedSource.ColumnCount) && (this.sourceRange.RowCount == this.capturedSource.RowCount)) : this.combineSpanCellsOnInit;
                info.AddValue("CombindingSpanCellWhenInit", combine);
            }
            bool hasPictureSize = !this.pictureSize.IsEmpty;
            info.AddValue("HasPictureSize", hasPictureSize);
            if (hasPictureSize)
            {
                info.AddValue("PictureSize", this.pictureSize);
            }
            bool previousUseStored = this.useStoredReferenceStyle;
            this.useStoredReferenceStyle = true;
            ReferenceStyle previousStyle = this.storedReferenceStyle;
            this.storedReferenceStyle = ReferenceStyle.R1C1;
            info.AddValue("Formula", this.Formula);
            this.useStoredReferenceStyle = previousUseStored;
            this.storedReferenceStyle = previousStyle;
        }

        /// <summary>
        /// Rebuilds the state GetObjectData wrote, setting the base bounds from the restored path.
        /// A non-empty formula goes through the Formula setter with isRestoringFormula and R1C1
        /// set; while ownerSheet is null the setter only stores the text, and those flags remain
        /// for the later parse.
        /// </summary>
        public SpreadCameraShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            bool hasCachedImage = info.GetBoolean("HasCacheImage");
            if (hasCachedImage)
            {
                this.cachedImage = (Image)info.GetValue("CachedImage", typeof(Image));
                this.isCachedImageSet = info.GetBoolean("IsCachedImageSet");
            }
            this.needsLocationSet = info.GetBoolean("NeedSetLoc");
            this.needsSizeSet = info.GetBoolean("NeedSetSize");
            bool hasGraphicsPath = info.GetBoolean("HasGraphicsPath");
            if (hasGraphicsPath)
            {
                PointF[] points = (PointF[])info.GetValue("PathPoints", typeof(PointF[]));
                byte[] types = (byte[])info.GetValue("PathTypes", typeof(byte[]));
                FillMode mode = (FillMode)info.GetValue("FillMode", typeof(FillMode));
                if ((points != null) && (types != null))
                {
                    this.theShape = new GraphicsPath(points, types, mode);
                    if (this.theShape != null)
                    {
                        RectangleF bounds = ((GraphicsPath)this.theShape).GetBounds();
                        base.SetBoundsFloat(bounds.X, bounds.Y, bounds.Width, bounds.Height, false, true);
                    }
                }
            }
            bool hasCombineSpan = info.GetBoolean("HasCombindingSpanCellWhenInit");
            if (hasCombineSpan)
            {
                this.combineSpanCellsOnInit = info.GetBoolean("CombindingSpanCellWhenInit");
            }
            bool hasPictureSize = info.GetBoolean("HasPictureSize");
            if (hasPictureSize)
            {
                this.pictureSize = (Size)info.GetValue("PictureSize", typeof(Size));
            }
            string str = info.GetString("Formula");
            if (!string.IsNullOrEmpty(str))
            {
                this.isRestoringFormula = true;
                this.useStoredReferenceStyle = true;
                this.storedReferenceStyle = ReferenceStyle.R1C1;
                this.Formula = str;
            }
        }

        public SpreadCameraShape()
        {
        }

        /// <summary>
        /// The text stays unparsed until an owner sheet exists and is then read in that sheet's
        /// reference style.
        /// </summary>
        public SpreadCameraShape(string formula) : this(formula, false)
        {
        }

        /// <summary>
        /// useA1Style makes later parsing read the text as A1 regardless of the sheet's style.
        /// </summary>
        internal SpreadCameraShape(string formula, bool useA1Style)
        {
            this.formulaText = formula;
            if (useA1Style)
            {
                this.useStoredReferenceStyle = useA1Style;
                this.storedReferenceStyle = ReferenceStyle.A1;
            }
        }

        /// <summary>
        /// Keeps the range only when the sheet model supports names, which
        /// CreateReferenceExpression needs; a single cell gives the cell form. capturedSource stays
        /// null until UpdateCapturedSource or SetDataSource runs, so DataSource reports null until
        /// then.
        /// </summary>
        public SpreadCameraShape(SheetView sheetView, CellRange cellRange)
        {
            if ((sheetView != null) && ((cellRange != null) && (sheetView.DataModel is INameSupport)))
            {
                this.sourceRange = new SheetCellRange(sheetView, cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                this.isRangeReference = (cellRange.RowCount != 1) || (cellRange.ColumnCount != 1);
            }
        }

        internal SpreadCameraShape(SheetView sheetView, CellRange cellRange, bool isLocal, bool isRange)
            : this(sheetView, cellRange, isLocal)
        {
            this.isRangeReference = isRange;
        }

        /// <summary>
        /// isLocal false marks the reference as external, so Formula names the sheet.
        /// </summary>
        internal SpreadCameraShape(SheetView sheetView, CellRange cellRange, bool isLocal)
            : this(sheetView, cellRange)
        {
            this.isExternalReference = !isLocal;
        }

        /// <summary>
        /// A 0x4b-square rectangle at the origin; AddRectangle lists its corners top-left,
        /// top-right, bottom-right, bottom-left, the order the sizing and handle code numbers 0 to
        /// 3.
        /// </summary>
        protected override void SetInitialShape()
        {
            this.SetBounds(0, 0, 0x4b, 0x4b);
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(this.Rectangle);
            this.theShape = path;
        }

        /// <summary>
        /// Releases the cached and drag images.
        /// </summary>
        public void Dispose()
        {
            if (this.cachedImage != null)
            {
                this.cachedImage.Dispose();
                this.cachedImage = null;
            }
            if (this.dragImage != null)
            {
                this.dragImage.Dispose();
                this.dragImage = null;
            }
        }

        /// <summary>
        /// Win32 GDI calls and structures RenderImage uses to draw into a DIB section.
        /// </summary>
        internal static class NativeMethods
        {
            public const int RgbColors = 0;
            public const int SourceCopy = 13369376;
            public const int PalColors = 1;
            public const int PlaneCount = 1;

            public static int DibPaletteIndex = 2;
            public static int DibPaletteRgb = 4;

            public enum BitmapCompression
                : int
            {
                Rgb = 0,
                Rle8 = 1,
                Rle4 = 2,
                Bitfields = 3,
                Jpeg = 4,
                Png = 5
            }

            /// <summary>
            /// Explicit offsets lay the fields out as the 40-byte Windows bitmap info header; Size2
            /// receives the marshalled size of this class.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public class BitmapInfoHeader
            {
                public BitmapInfoHeader(int width, int height, int bitCount, BitmapCompression compression)
                {
                    this.Size2 = (uint)Marshal.SizeOf(typeof(NativeMethods.BitmapInfoHeader));
                    this.Width2 = width;
                    this.Height2 = height;
                    this.Planes = 1;
                    this.BitCount = (short)bitCount;
                    this.Compression = (uint)compression;
                    this.MathHelper = this.ClrUsed = this.ClrImportant = 0U;
                    this.XPelsPerMeter = this.YPelsPerMeter = 0;
                }

                [FieldOffset(0)]
                public uint Size2;

                [FieldOffset(4)]
                public int Width2;

                [FieldOffset(8)]
                public int Height2;

                [FieldOffset(12)]
                public short Planes;

                [FieldOffset(14)]
                public short BitCount;

                [FieldOffset(16)]
                public uint Compression;

                [FieldOffset(20)]
                public uint MathHelper;

                [FieldOffset(24)]
                public int XPelsPerMeter;

                [FieldOffset(28)]
                public int YPelsPerMeter;

                [FieldOffset(32)]
                public uint ClrUsed;

                [FieldOffset(36)]
                public uint ClrImportant;
            }

            /// <summary>
            /// The header followed at byte 40 by a 256-entry colour table, marshalled by value.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public class BitmapInfo
            {
                public BitmapInfo(int width, int height, int bitCount, BitmapCompression compression)
                {
                    this.Header = new NativeMethods.BitmapInfoHeader(width, height, bitCount, compression);
                    this.ColorTable = new uint[256];
                }

                [FieldOffset(0)]
                public NativeMethods.BitmapInfoHeader Header;

                [FieldOffset(40)]
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
                public uint[] ColorTable;
            }

            [DllImport("gdi32.dll")]
            public static extern IntPtr DeleteDC(IntPtr hdc);

            [DllImport("gdi32.dll")]
            public static extern IntPtr DeleteObject(IntPtr hObject);

            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

            [DllImport("gdi32.dll")]
            public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);

            [DllImport("user32.dll")]
            public static extern IntPtr ReleaseDC(IntPtr hdc);

            /// <summary>
            /// RenderImage passes usage 0, the RgbColors value, and receives the pixel pointer in
            /// bits.
            /// </summary>
            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateDIBSection(IntPtr hdc, [In, MarshalAs(UnmanagedType.LPStruct)] NativeMethods.BitmapInfo bitmapInfo, uint usage, out IntPtr bits, IntPtr section, uint offset);
        }
    }
}
