/*
 * Keeps the shapes that are anchored to sheet cells, tracks which part of the sheet each viewport
 * pane shows, and draws those shapes for printing and PDF output. Each pane's viewport lives in
 * paneStates as a ten-slot int array keyed by Point(RowPane, ColumnPane). LoadPaneState copies
 * that array into the cached fields and SavePaneState copies the fields back, so the viewport
 * setters follow a load, change, save pattern. UpdateViewport reads pane bounds from a SpreadView
 * and passes them to SetViewport. ApplyZoom recomputes the per-pane fractional offsets when the
 * zoom changes. The PDF Print method paints each shape into an offscreen GDI bitmap and draws that
 * bitmap into the PDF page.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using System.ComponentModel;
using System.Runtime.Serialization;
using FarPoint.Win;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Drawing;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Chart;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using FarPoint.PDF;


namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The container class that holds spread shapes. 
    /// </summary>
    public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
    {
        private Dictionary<int, PSObject> shapesById = new Dictionary<int, PSObject>();
        /// <summary>
        /// Current row and column pane indices, both -1 until UpdateViewport or a caller sets them.
        /// Together they form the paneStates key that LoadPaneState and SavePaneState use.
        /// </summary>
        private int rowPane = -1;
        private int columnPane = -1;
        /// <summary>
        /// Maps Point(rowPane, columnPane) to an int[10] laid out as: top row, bottom row, top
        /// pixels, left column, right column, left pixels, horizontal remainder, print vertical
        /// offset, top offset, left offset. ClearPaneStates empties it.
        /// </summary>
        private Hashtable paneStates = new Hashtable();

        /// <summary>
        /// Creates an empty anchor store only: there is no sheet view, no camera binder and no
        /// property-change subscription.
        /// </summary>
        internal SpreadShapesContainer()
        {
            this.cellAnchors = new global::CellAnchorStore();
        }

        /// <summary>
        /// Unsubscribes first so that repeated calls leave only one handler attached. Delegates
        /// built from the same target and method compare equal, so the -= removes any earlier
        /// registration.
        /// </summary>
        private void SubscribeSheetViewChanges()
        {
            if (this.sheetView != null)
            {
                UnsubscribeSheetViewChanges();
                this.sheetView.PropertyChanged += new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
            }
        }

        private void UnsubscribeSheetViewChanges()
        {
            if (this.sheetView != null)
            {
                this.sheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
            }
        }

        /// <summary>
        /// Reacts only to a "columnIndexes" change. It discards every pane's cached viewport, so
        /// LoadPaneState yields zeroed values for each pane until SetViewport saves new ones.
        /// </summary>
        private void OnSheetViewPropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            if (e.PropertyName == "columnIndexes")
            {
                ClearPaneStates();
            }
        }

        public SpreadShapesContainer(SheetView sheetView)
        {
            this.sheetView = sheetView;
            if (this.sheetView != null)
            {
                // Assigning through the property runs ApplyZoom, which creates and registers the
                // axis size cache for this sheet if none exists yet.
                this.ZoomFactor = this.sheetView.ScaleDimensionX;
            }
            SubscribeSheetViewChanges();
            this.cellAnchors = new global::CellAnchorStore();
            // The camera binder is built for the given sheet view, which may be null if the caller
            // passed null.
            this.cameraBinder = new global::CameraBinder(sheetView);
        }

        /// <summary>
        /// Restores the two shifts and the zoom. No camera binder is created here, so RefreshCamera
        /// and RestoreCamera do nothing until Reset builds one.
        /// </summary>
        protected SpreadShapesContainer(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key "xOffset" is read into cachedRowShift and "yOffset" into cachedColumnShift,
            // matching the pairing in GetObjectData. Both methods must be changed together or
            // saved data will load into the wrong fields.
            cachedRowShift = info.GetInt32("xOffset");
            cachedColumnShift = info.GetInt32("yOffset");
            this.ZoomFactor = info.GetSingle("zoom");
            this.cellAnchors = new global::CellAnchorStore();
        }

        /// <summary>
        /// Writes exactly the three keys that the serialization constructor reads back, after the
        /// base class data.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("xOffset", this.cachedRowShift);
            info.AddValue("yOffset", this.cachedColumnShift);
            info.AddValue("zoom", this.ZoomFactor);
        }

        /// <summary>
        /// After the base XML load, every contained chart is added to the sheet's Charts
        /// collection. In design mode with a site container, each chart not already in that
        /// container is also added to it under a generated unique name. Charts.isLoading stays true
        /// for the whole loop.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            bool result = base.Deserialize(r);
            this.SheetView.Charts.isLoading = true;
            INameCreationService nameService = null;
            IComponent[] components;
            string chartName;
            // With a site named "sheet1" the candidate names are "sheet1_SpreadChart1",
            // "sheet1_SpreadChart2", and so on. When there is no site the prefix is null and the
            // names are just the numbers.
            string namePrefix = this.SheetView.Site == null ? null : this.SheetView.Site.Name + "_SpreadChart";
            // The counter is shared by all charts, so each chart's name search continues from the
            // index after the last name tried.
            int nameIndex = 1;
            // The foreach casts every contained object to PSShape, so each element must be a
            // PSShape or the cast throws.
            foreach (PSShape shape in ContainedObjects)
            {
                SpreadChart chart = shape as SpreadChart;
                if (chart != null)
                {
                    this.SheetView.Charts.Add(chart);
                    if (this.SheetView.DesignMode && this.SheetView.Site.Container != null)
                    {
                        if (nameService == null)
                        {
                            nameService = (INameCreationService)this.SheetView.Site.GetService(typeof(INameCreationService));
                        }
                        // Tries successive indices until the name service accepts one. For
                        // example, if "…1" is rejected, the loop tries "…2". The index is used up
                        // even when the chart is later found to be in the container already.
                        do
                        {
                            chartName = namePrefix + nameIndex.ToString();
                            nameIndex++;
                        } while (!nameService.IsValidName(chartName));
                        // Takes a snapshot of the design container's components to test whether
                        // this chart is already sited. Only charts not found there are added and
                        // given the new name.
                        components = new IComponent[this.SheetView.Site.Container.Components.Count];
                        this.SheetView.Site.Container.Components.CopyTo(components, 0);
                        if (Array.IndexOf(components, chart) < 0)
                        {
                            this.SheetView.Site.Container.Add(chart);
                            chart.Site.Name = chartName;
                        }
                    }
                }
            }
            this.SheetView.Charts.isLoading = false;
            return result;
        }

        /// <summary>
        /// When a camera shape's Formula is about to change, the binder is pointed at that shape's
        /// DataSource.
        /// </summary>
        private void OnCameraPropertyChanging(object sender, FarPoint.Win.Spread.Model.PropertyChangingEventArgs e)
        {
            if (sender is SpreadCameraShape && e.PropertyName == "Formula")
            {
                cameraBinder.UpdateSource(((SpreadCameraShape)sender).DataSource);
            }
        }

        /// <summary>
        /// Does nothing when no binder exists, for example after deserialization and before Reset.
        /// </summary>
        internal void RefreshCamera()
        {
            if (cameraBinder != null)
            {
                cameraBinder.Refresh();
            }
        }

        internal void RestoreCamera()
        {
            if (cameraBinder != null)
            {
                cameraBinder.Restore();
            }
        }

        /// <summary>
        /// After the base reset, a new binder is created for the current SheetView, replacing the
        /// old one.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            cameraBinder = new global::CameraBinder(this.SheetView);
        }

        /// <summary>
        /// Draws an image of the container to the specified graphics context and clips it to the specified rectangle.
        /// </summary>
        /// <param name="g">A graphics context.</param>
        /// <param name="rectangle">A rectangle.</param>
        public virtual void Print(Graphics g, Rectangle rectangle)
        {
            // Uses a zoom of 1.0, so shapes print at their model size.
            this.PrintElements(g, rectangle, 1.0f);
        }



        /// <summary>
        /// Draws an image of the container to the specified graphics context, clips it to the specified rectangle, and scales 
        /// its size by the specified zoom factor.
        /// </summary>
        /// <param name="g">A graphics context.</param>
        /// <param name="rectangle">A rectangle.</param>
        /// <param name="zoomFactor">Shape size is multiplyed by this factor.</param>
        public virtual void Print(Graphics g, Rectangle rectangle, float zoomFactor)
        {
            this.PrintElements(g, rectangle, zoomFactor);
        }

        /// <summary>
        /// Returns the cell range from (0,0) that must print so every visible, printable shape
        /// fits. Shapes that are both dynamic and adjust-size-only add their anchor end cells. All
        /// other shapes add pixel extents, which GetPrintCellRange turns into cells.
        /// </summary>
        internal FarPoint.Win.Spread.Model.CellRange GetPrintRange(SpreadView view, SheetView sheet, Graphics graphics)
        {
            int maxRight = 0;
            int maxBottom = 0;
            int lastRow = 0;
            int lastColumn = 0;
            float printingZoomFactor = sheet.PrintInfo.PrintingZoomFactor;
            List<PSShape> printShapes = new List<PSShape>();
            foreach (global::CellAnchor data in this.cellAnchors)
            {
                // The anchor's Name holds the shape id as a decimal string. Convert.ToInt32 throws
                // FormatException when it is not numeric.
                PSShape obj = Find(Convert.ToInt32(data.Name)) as PSShape;
                if ((obj != null) && (obj.Visible && obj.CanPrint))
                {
                    if (obj.DynamicMove && IsAdjustSizeOnlyShape(obj))
                    {
                        // An anchor that spills past its end cell counts one more column. For
                        // example, EndColumn 4 with ColumnSpanExtra 10 gives 5, while
                        // ColumnSpanExtra 0 gives 4. Rows are handled the same way below.
                        if ((data.EndColumn + ((data.ColumnSpanExtra > 0) ? 1 : 0)) > lastColumn)
                        {
                            lastColumn = data.EndColumn + ((data.ColumnSpanExtra > 0) ? 1 : 0);
                        }
                        if ((data.EndRow + ((data.RowSpanExtra > 0) ? 1 : 0)) > lastRow)
                        {
                            lastRow = data.EndRow + ((data.RowSpanExtra > 0) ? 1 : 0);
                        }
                        printShapes.Add(obj);
                    }
                    else
                    {
                        // Dynamic shapes are measured at their best-fit print bounds, and fixed
                        // shapes at their current rectangle. Rectangle.Round rounds to whole
                        // pixels.
                        Rectangle rect = obj.DynamicMove ? Rectangle.Round(GetBestFitPrintBounds(graphics, obj, data)) : obj.Rectangle;
                        if ((rect.Left + rect.Width) > maxRight)
                        {
                            maxRight = rect.Left + rect.Width;
                        }
                        if ((rect.Top + rect.Height) > maxBottom)
                        {
                            maxBottom = rect.Top + rect.Height;
                        }
                        printShapes.Add(obj);
                    }
                }
            }
            // Scales the pixel extents by the printing zoom and truncates. For example, a right
            // edge of 401 at zoom 0.5 becomes 200.
            maxRight = (int)(maxRight * printingZoomFactor);
            maxBottom = (int)(maxBottom * printingZoomFactor);
            // If either extent is zero, the pixel-based shapes add nothing and only the
            // anchor-based cells count. With no shapes at all, the result is (0,0,0,0).
            if ((maxRight != 0) && (maxBottom != 0))
            {
                FarPoint.Win.Spread.Model.CellRange range2 = view.GetPrintCellRange(graphics, sheet, maxRight, maxBottom);
                lastRow = Math.Max(lastRow, range2.Row);
                lastColumn = Math.Max(lastColumn, range2.Column);
            }
            return new FarPoint.Win.Spread.Model.CellRange(0, 0, lastRow, lastColumn);
        }

        /// <summary>
        /// Draws each visible, printable shape in the viewport into the PDF face rectangle. For
        /// each shape it computes the bounds (best fit when needed), widens them for the shadow,
        /// and temporarily applies the best-fit bounds. It then maps the bounds into face
        /// coordinates, renders the shape into a 32-bit DIB keyed for transparency, and draws the
        /// image. Finally it restores the shape's bounds and flags.
        /// </summary>
        public override void Print(PdfGraphics g, Rectangle faceRect, float zoomFactor)
        {
            RalraNo spread = Parent as RalraNo;
            bool rightToLeft = false;
            // Mirroring applies only when the parent is a RalraNo whose RightToLeft is Yes.
            if (spread != null && spread.RightToLeft == RightToLeft.Yes)
            {
                rightToLeft = true;
            }
            // A GDI measuring context used for best-fit measurement, because GetBestFitPrintBounds
            // takes a Graphics rather than the PdfGraphics.
            Graphics measureGraphics = global::GraphicsRenderer.MeasureGraphics;
            foreach (global::CellAnchor anchor in this.cellAnchors)
            {
                PSShape shape = FindShapeInViewport(anchor) as PSShape;
                if (shape != null && shape.Visible && shape.CanPrint)
                {
                    bool isChart = shape is FarPoint.Win.Spread.Chart.ChartShape;
                    // Covers both shapes that move with cells and shapes that only adjust their
                    // size.
                    bool isDynamic = shape.DynamicMove || IsAdjustSizeOnlyShape(shape);
                    RectangleF originalBounds = shape.Rectangle;
                    // When neither best-fit flag is set, even dynamic shapes use their current
                    // rectangle.
                    RectangleF bounds = isDynamic && (this.SheetView.PrintInfo.BestFitRows || this.SheetView.PrintInfo.BestFitCols) ? GetBestFitPrintBounds(measureGraphics, shape, anchor) : (RectangleF)shape.Rectangle;

                    // Widens the bounds for the horizontal part of the shadow. Right-side shadows
                    // add width only; left-side shadows also move X left. For example, X 100,
                    // width 50, ShadowOffsetX 4 with Left gives X 96 and width 54. Top and Bottom
                    // shadows match no case here.
                    switch (shape.ShadowDirection)
                    {
                        case ShadowDirection.Right:
                        case ShadowDirection.BottomRight:
                        case ShadowDirection.TopRight:
                            bounds.Width += shape.ShadowOffsetX;
                            break;
                        case ShadowDirection.BottomLeft:
                        case ShadowDirection.Left:
                        case ShadowDirection.TopLeft:
                            bounds.X -= shape.ShadowOffsetX;
                            bounds.Width += shape.ShadowOffsetX;
                            break;
                    }
                    // The vertical counterpart: bottom shadows add height, and top shadows also
                    // move Y up. Pure Left and Right shadows match no case here.
                    switch (shape.ShadowDirection)
                    {
                        case ShadowDirection.BottomRight:
                        case ShadowDirection.Bottom:
                        case ShadowDirection.BottomLeft:
                            bounds.Height += shape.ShadowOffsetY;
                            break;
                        case ShadowDirection.TopLeft:
                        case ShadowDirection.Top:
                        case ShadowDirection.TopRight:
                            bounds.Y -= shape.ShadowOffsetY;
                            bounds.Height += shape.ShadowOffsetY;
                            break;
                    }

                    // Saves the container update flag and both suppress flags, so the restore
                    // block at the end can put them back exactly.
                    bool updateState = m_Update;
                    bool relocateState = shape.suppressRelocate;
                    bool boundsUpdateState = shape.suppressBoundsUpdate;
                    if (isDynamic)
                    {
                        if (this.SheetView.PrintInfo.BestFitRows || this.SheetView.PrintInfo.BestFitCols)
                        {
                            // A shape keeps its best-fit location only if it moves with cells, and
                            // its best-fit size only if it is adjust-size-only. The other part
                            // reverts to the original rectangle.
                            if (!shape.DynamicMove)
                            {
                                bounds.Location = originalBounds.Location;
                            }
                            if (!IsAdjustSizeOnlyShape(shape))
                            {
                                bounds.Size = originalBounds.Size;
                            }
                            // The flags are raised while SetBounds applies the temporary print
                            // bounds. The block after drawing sets the original bounds back and
                            // restores the flags.
                            m_Update = true;
                            shape.suppressBoundsUpdate = true;
                            shape.suppressRelocate = true;
                            shape.SetBounds(bounds);
                        }
                    }

                    // The viewport's scrolled-away pixels, scaled and truncated. For example, 250
                    // left pixels at zoom 1.5 gives 375.
                    int leftPixels = (int)(this.cachedLeftPixels * zoomFactor);
                    int topPixels = (int)(this.cachedTopPixels * zoomFactor);
                    bounds.X *= zoomFactor;
                    bounds.Y *= zoomFactor;
                    bounds.Width *= zoomFactor;
                    bounds.Height *= zoomFactor;
                    // Moves the zoomed bounds into face coordinates. For example, at zoom 1 a
                    // shape at X 400 with 300 left pixels and face X 50 lands at 150.
                    bounds.Offset(faceRect.X - leftPixels, faceRect.Y - topPixels);
                    Rectangle clipRect = new Rectangle(faceRect.X, faceRect.Y, faceRect.Width, faceRect.Height);
                    Rectangle shapeRect = Rectangle.Truncate(bounds);
                    SpreadView rootView = spread.GetRootWorkbook();
                    SheetView rootSheet = rootView.GetSheetView();
                    // Switches to pane (1,1) only long enough to measure the root view's shifts,
                    // then restores the pane indices. The setters just assign, so no pane state is
                    // loaded or saved here.
                    int savedColumnPane = columnPane;
                    int savedRowPane = rowPane;
                    ColumnPane = 1;
                    RowPane = 1;
                    int xShift = GetXShift(rootView);
                    int yShift = GetFrozenRowOffset(rootView);
                    ColumnPane = savedColumnPane;
                    RowPane = savedRowPane;
                    // The clip grows to twice its width plus the shift, and likewise in height.
                    // For example, width 500 and xShift 40 become 1040.
                    clipRect.Width += clipRect.Width + xShift;
                    clipRect.Height += clipRect.Height + yShift;
                    if (clipRect.IntersectsWith(shapeRect))
                    {
                        if (!isChart)
                        {
                            // Non-chart shapes get a 5-pixel margin on every side: a 100x50
                            // rectangle at X 150 becomes 110x60 at X 145. Charts are clipped
                            // tightly.
                            shapeRect.Inflate(5, 5);
                        }
                        // The origin is taken before Intersect shrinks clipRect; it is needed
                        // later to position the painting inside the bitmap.
                        int originX = clipRect.X - leftPixels;
                        int originY = clipRect.Y - topPixels;
                        // After this call clipRect is the visible overlap. It sets both the bitmap
                        // size and where the image lands on the PDF page.
                        clipRect.Intersect(shapeRect);
                        if (rightToLeft)
                        {
                            // Mirrors within the face: x' = 2*faceX + faceWidth - x - width. With
                            // face X 0, width 1000, and a clip at X 100 with width 200, the result
                            // is X 700.
                            clipRect.X = 2 * faceRect.X + (faceRect.Width - clipRect.X - clipRect.Width);
                            shapeRect.X = 2 * faceRect.X + (faceRect.Width - shapeRect.X - shapeRect.Width);
                        }
                        System.Drawing.Bitmap image = null;
                        // A screen device context is borrowed only to create a compatible memory
                        // DC, and it is released straight away.
                        Graphics screenGraphics = Graphics.FromHwndInternal(IntPtr.Zero);
                        IntPtr screenDC = screenGraphics.GetHdc();
                        IntPtr memoryDC = global::NativeMethods2.CreateCompatibleDC(screenDC);
                        screenGraphics.ReleaseHdc(screenDC);
                        // When the PDF preserves image colours and a rectangle shape carries a
                        // picture or background image, white is used as the fill and key colour
                        // instead of the renderer's transparent colour.
                        bool keepWhiteBackground = false;
                        if (g.PreserveImageColors)
                        {
                            RectangleShape rectangleShape = shape as RectangleShape;
                            if (rectangleShape != null)
                            {
                                keepWhiteBackground = rectangleShape.Picture != null || (rectangleShape.BackgroundImage != null && rectangleShape.BackgroundImage.Image != null);
                            }
                        }
                        Color transparentColor = keepWhiteBackground ? Color.White : global::GraphicsRenderer.TransparentColor;
                        // If the memory DC or the DIB cannot be created, image stays null and
                        // nothing is drawn for this shape.
                        if (memoryDC != IntPtr.Zero)
                        {
                            // The DIB covers only the clipped overlap, at 32 bits per pixel with
                            // no compression.
                            global::NativeMethods2.BitmapInfo bitmapInfo = new global::NativeMethods2.BitmapInfo(clipRect.Width, clipRect.Height, 32, global::NativeMethods2.BitmapDefaults.BI_RGB);
                            IntPtr bits = IntPtr.Zero;
                            IntPtr hBitmap = global::NativeMethods2.CreateDIBSection(memoryDC, bitmapInfo, 0u, out bits, IntPtr.Zero, 0u);
                            if (hBitmap != IntPtr.Zero)
                            {
                                IntPtr oldBitmap = global::NativeMethods2.SelectObject(memoryDC, hBitmap);
                                Graphics bitmapGraphics = Graphics.FromHdc(memoryDC);
                                bitmapGraphics.SmoothingMode = SmoothingMode.HighQuality;
                                // Fills the bitmap and strokes its outline with the key colour, so
                                // every pixel the shape does not paint becomes transparent later.
                                // DrawRectangle also reaches the right and bottom edge pixels.
                                using (System.Drawing.Brush brush = new SolidBrush(transparentColor))
                                {
                                    bitmapGraphics.FillRectangle(brush, 0, 0, clipRect.Width, clipRect.Height);
                                    using (System.Drawing.Pen pen = new System.Drawing.Pen(brush))
                                    {
                                        bitmapGraphics.DrawRectangle(pen, 0, 0, clipRect.Width, clipRect.Height);
                                    }
                                }
                                // For right-to-left, the origin shift is combined with a
                                // horizontal flip of the shape's own rectangle. When leftPixels is
                                // 0 the X origin term is added as in left-to-right; otherwise it
                                // is negated.
                                if (rightToLeft)
                                {
                                    if (leftPixels == 0)
                                    {
                                        bitmapGraphics.TranslateTransform(originX - clipRect.X, originY - clipRect.Y);
                                    }
                                    else
                                    {
                                        bitmapGraphics.TranslateTransform(-originX - clipRect.X, originY - clipRect.Y);
                                    }
                                    bitmapGraphics.TranslateTransform(faceRect.Width - (2 * shape.Rectangle.Left + shape.Rectangle.Width) * zoomFactor, 0f);
                                }
                                else
                                {
                                    // Maps model coordinates into the bitmap. For example, with
                                    // face X 50 and 300 left pixels, originX is -250. If the clip
                                    // now starts at 150, the translation is -400, so a shape at
                                    // model X 400 paints at bitmap x 0.
                                    bitmapGraphics.TranslateTransform(originX - clipRect.X, originY - clipRect.Y);
                                }
                                // The scale is applied after the translation, so the offsets are
                                // in device pixels while the shape paints in unzoomed model units.
                                if (zoomFactor != 1f)
                                {
                                    bitmapGraphics.ScaleTransform(zoomFactor, zoomFactor);
                                }
                                bitmapGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                                // Paints with shape.Rectangle, which at this point may be the
                                // temporary best-fit bounds set above.
                                Rectangle paintRect = shape.Rectangle;
                                float savedScale = shape.TempScaleDimensionX;
                                // Scales the shape's rendering to the PDF resolution during
                                // painting, then puts the old value back. For example, 300 DPI
                                // gives 3.125.
                                shape.TempScaleDimensionX = g.Dpi / 96f;
                                shape.OnPaintBackground(bitmapGraphics, paintRect);
                                shape.OnPaint(bitmapGraphics, paintRect);
                                shape.TempScaleDimensionX = savedScale;
                                // The Graphics is disposed before FromHbitmap so that all drawing
                                // into the DIB is complete.
                                bitmapGraphics.Dispose();
                                // FromHbitmap copies the DIB into a GDI+ bitmap without its alpha
                                // channel. The key colour is therefore made transparent
                                // explicitly, and the GDI bitmap and DC can be freed afterwards.
                                image = System.Drawing.Image.FromHbitmap(hBitmap);
                                if (image != null)
                                {
                                    image.MakeTransparent(transparentColor);
                                }
                                global::NativeMethods2.SelectObject(memoryDC, oldBitmap);
                            }
                            global::NativeMethods2.DeleteObject(hBitmap);
                        }
                        global::NativeMethods2.DeleteDC(memoryDC);
                        screenGraphics.Dispose();

                        if (image != null)
                        {
                            // Anchors touching the frozen trailing columns are shifted by xShift
                            // in the PDF transform (the sign depends on direction), and the shift
                            // is undone after drawing. For example, with ColumnCount 20 and 2
                            // trailing frozen columns, columns 18 and 19 qualify.
                            if (xShift != 0)
                            {
                                if (anchor.StartColumn >= rootSheet.ColumnCount - rootSheet.FrozenTrailingColumnCount || anchor.EndColumn >= rootSheet.ColumnCount - rootSheet.FrozenTrailingColumnCount)
                                {
                                    if (rightToLeft)
                                    {
                                        g.TranslateTransform(xShift, 0f);
                                    }
                                    else
                                    {
                                        g.TranslateTransform(-xShift, 0f);
                                    }
                                }
                            }
                            if (yShift != 0)
                            {
                                // Anchors touching the frozen trailing rows are shifted up by
                                // yShift, and the shift is undone after drawing.
                                if (anchor.StartRow >= rootSheet.RowCount - rootSheet.FrozenTrailingRowCount || anchor.EndRow >= rootSheet.RowCount - rootSheet.FrozenTrailingRowCount)
                                {
                                    g.TranslateTransform(0f, -yShift);
                                }
                            }
                            MemoryStream stream = new MemoryStream();
                            // Charts are re-encoded as PNG. The loop searches the decoder list for
                            // the PNG format id and saves with quality 100. If none matches, the
                            // default PNG save is used.
                            if (shape is FarPoint.Win.Spread.Chart.ChartShape)
                            {
                                Guid pngGuid = ImageFormat.Png.Guid;
                                ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
                                bool saved = false;
                                foreach (ImageCodecInfo codec in codecs)
                                {
                                    if (codec.FormatID == pngGuid)
                                    {
                                        EncoderParameters parameters = new EncoderParameters(1);
                                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
                                        stream = new MemoryStream();
                                        image.Save(stream, codec, parameters);
                                        stream.Position = 0L;
                                        saved = true;
                                    }
                                }
                                if (!saved)
                                {
                                    image.Save(stream, ImageFormat.Png);
                                }
                                // The stream is disposed only after drawing, because an image
                                // loaded with FromStream keeps reading from its stream.
                                System.Drawing.Image pngImage = System.Drawing.Image.FromStream(stream);
                                g.DrawImage(pngImage, clipRect.X, clipRect.Y, true);
                            }
                            else
                            {
                                System.Drawing.Image drawImage;
                                // Memory and BMP bitmaps are drawn directly. Any other format is
                                // first copied into a new Bitmap, which is disposed right after
                                // drawing.
                                if (image.RawFormat.Equals(ImageFormat.MemoryBmp) || image.RawFormat.Equals(ImageFormat.Bmp))
                                {
                                    drawImage = image;
                                }
                                else
                                {
                                    drawImage = new System.Drawing.Bitmap(image);
                                }
                                g.DrawImage(drawImage, clipRect.X, clipRect.Y, true);
                                if (drawImage != image)
                                {
                                    drawImage.Dispose();
                                }
                            }
                            // Reverses the earlier translations with the opposite signs, leaving
                            // the PDF transform as it was before this shape.
                            if (xShift != 0)
                            {
                                if (anchor.StartColumn >= rootSheet.ColumnCount - rootSheet.FrozenTrailingColumnCount || anchor.EndColumn >= rootSheet.ColumnCount - rootSheet.FrozenTrailingColumnCount)
                                {
                                    if (rightToLeft)
                                    {
                                        g.TranslateTransform(-xShift, 0f);
                                    }
                                    else
                                    {
                                        g.TranslateTransform(xShift, 0f);
                                    }
                                }
                            }
                            if (yShift != 0)
                            {
                                if (anchor.StartRow >= rootSheet.RowCount - rootSheet.FrozenTrailingRowCount || anchor.EndRow >= rootSheet.RowCount - rootSheet.FrozenTrailingRowCount)
                                {
                                    g.TranslateTransform(0f, yShift);
                                }
                            }
                            stream.Dispose();
                            image.Dispose();
                        }
                    }
                    // Puts back the original rectangle and the three saved flags, but only in the
                    // same case that changed them.
                    if (isDynamic)
                    {
                        if (this.SheetView.PrintInfo.BestFitRows || this.SheetView.PrintInfo.BestFitCols)
                        {
                            shape.SetBounds(originalBounds);
                            shape.suppressBoundsUpdate = boundsUpdateState;
                            shape.suppressRelocate = relocateState;
                            m_Update = updateState;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the JPEG encoder once and caches it in jpegEncoder. If no encoder has the MIME
        /// type "image/jpeg", it returns null and searches again on every call.
        /// </summary>
        private ImageCodecInfo GetJpegEncoder()
        {
            if (jpegEncoder == null)
            {
                ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
                foreach (ImageCodecInfo encoder in encoders)
                {
                    if (encoder.MimeType == "image/jpeg")
                    {
                        jpegEncoder = encoder;
                        break;
                    }
                }
            }
            return jpegEncoder;
        }

        /// <summary>
        /// Prefers the sheet's view whose Owner is this container's Parent. Otherwise it uses the
        /// parent's ActiveView, which throws InvalidCastException if Parent is not a RalraNo. It
        /// returns null when there is no sheet view.
        /// </summary>
        private SpreadView FindSpreadView()
        {
            if (this.SheetView == null)
            {
                return null;
            }

            foreach (SpreadView view in this.SheetView.SpreadViews)
            {
                if (view.Owner == Parent)
                {
                    return view;
                }
            }

            if (Parent != null)
            {
                return ((RalraNo)Parent).ActiveView;
            }

            return null;
        }

        /// <summary>
        /// Setting the zoom always goes through ApplyZoom with viewport updating enabled.
        /// </summary>
        internal override float ZoomFactor
        {
            get
            {
                return base.ZoomFactor;
            }
            set
            {
                this.ApplyZoom(value, true);
            }
        }

        /// <summary>
        /// Always keeps the axis cache's zoom current. Only on a real change does it recompute each
        /// saved pane's fractional offsets, update the viewport, pass the zoom to every contained
        /// object, restore the current pane, and refresh the shapes.
        /// </summary>
        internal void ApplyZoom(float zoom, bool updateViewport = true)
        {
            // The axis cache is created lazily once a sheet view exists and is registered with the
            // sheet's cache manager. Later calls only update its zoom, even when the zoom is
            // unchanged.
            if (this.axisSizeCache == null)
            {
                if (SheetView != null)
                {
                    this.axisSizeCache = new global::LinearRangeAxisCache(this.SheetView, true, zoom);
                    this.SheetView.CachedLinearRangeAxisManager.AddChild(this.axisSizeCache);
                }
            }
            else
            {
                this.axisSizeCache.ZoomFactor = zoom;
            }

            // Everything below runs only when the zoom differs from the stored value, so setting
            // 1.5 twice does the work once.
            if (ZoomFactor != zoom)
            {
                // need to backup column pane and row pane
                int columnPaneBackup = ColumnPane;
                int rowPaneBackup = RowPane;


                base.ZoomFactor = zoom;
                if (Parent is RalraNo)
                {
                    // True for zooms such as 1.5 and false for 2.0. With a whole-number zoom, each
                    // saved pane's remainder and vertical offset are stored as 0.
                    bool isFractionalZoom = (Math.Truncate((double)this.ZoomFactor) != this.ZoomFactor);
                    bool hasChildRelations = (SheetView.ChildRelationCount > 0);
                    RalraNo owner = (RalraNo)Parent;
                    SpreadView ssView = owner.ActiveView;
                    int sheetIndex = ssView.Sheets.IndexOf(SheetView);
                    if (sheetIndex >= 0)
                    {
                        int[] rowOffsets = null;
                        int[] columnOffsets = null;
                        // Pane indices run from -1 to the viewport count inclusive, so the arrays
                        // hold count+2 slots indexed by pane+1. For example, count 2 covers panes
                        // -1 to 2 in slots 0 to 3.
                        int rowViewportCount = ssView.GetRowViewportCount(sheetIndex);
                        for (int i = -1; i <= rowViewportCount; i++)
                        {
                            // The arrays are filled with -1, meaning "not yet computed", on their
                            // first use.
                            if (rowOffsets == null)
                            {
                                rowOffsets = new int[rowViewportCount + 2];
                                for (int index = 0; index < rowViewportCount + 2; index++)
                                {
                                    rowOffsets[index] = -1;
                                }
                            }

                            // The column count is read again for every row pane, but columnOffsets
                            // is allocated only once.
                            int columnViewportCount = ssView.GetColumnViewportCount(sheetIndex);
                            for (int j = -1; j <= columnViewportCount; j++)
                            {
                                if (columnOffsets == null)
                                {
                                    columnOffsets = new int[columnViewportCount + 2];
                                    for (int k = 0; k < columnViewportCount + 2; k++)
                                    {
                                        columnOffsets[k] = -1;
                                    }
                                }

                                // Only panes that already have saved state are revisited; panes
                                // never viewed are skipped.
                                System.Drawing.Point key = new System.Drawing.Point(i, j);
                                object state = paneStates[key];
                                if (state != null)
                                {
                                    // Switching the pane and loading its state makes LeftColumn
                                    // and TopRow refer to that pane.
                                    RowPane = i;
                                    ColumnPane = j;
                                    LoadPaneState();
                                    this.horizontalRemainder = 0;
                                    this.printVerticalOffset = 0;
                                    if (isFractionalZoom)
                                    {
                                        // The first pane in each column pane computes the
                                        // horizontal remainder, and later panes reuse it. For
                                        // example, panes (0,1) and (1,1) share columnOffsets[2].
                                        if (columnOffsets[j + 1] == -1)
                                        {
                                            if (LeftColumn > 0)
                                            {
                                                // Adds the axis cache's zoomed column span from 0 to
                                                // LeftColumn.
                                                this.horizontalRemainder += axisSizeCache.GetZoomedColumnSpan(0, LeftColumn);
                                            }
                                            columnOffsets[j + 1] = this.horizontalRemainder;
                                        }
                                        else
                                        {
                                            this.horizontalRemainder = columnOffsets[j + 1];
                                        }
                                        // The same sharing applies to rows: one vertical offset
                                        // per row pane, stored in rowOffsets[i + 1].
                                        if (rowOffsets[i + 1] == -1)
                                        {
                                            if (TopRow > 0)
                                            {
                                                // Adds the axis cache's zoomed row span from 0 to
                                                // TopRow.
                                                this.printVerticalOffset += axisSizeCache.GetZoomedRowSpan(0, TopRow);
                                            }
                                            // With child relations, the heights of expanded child
                                            // rows above the top row are added to the vertical
                                            // offset before it is cached for the other panes.
                                            if (hasChildRelations)
                                            {
                                                for (int row = 0; row < TopRow; row++)
                                                {
                                                    // GetChildRowExtent gives the height added by row's
                                                    // child rows; it is summed for every row above
                                                    // TopRow.
                                                    int childExtent = this.GetChildRowExtent(row);
                                                    this.printVerticalOffset += childExtent;
                                                }
                                            }
                                            rowOffsets[i + 1] = this.printVerticalOffset;
                                        }
                                        else
                                        {
                                            this.printVerticalOffset = rowOffsets[i + 1];
                                        }
                                    }
                                    // Writes the recomputed offsets back into this pane's array.
                                    SavePaneState();
                                }
                            }
                        }
                    }
                }
                // Forces UpdateViewport to treat both axes as changed, whatever the pane edges
                // are.
                HasChanges = true;
                // Passes the pane that the loop left current, or the original pane if no saved
                // state was found.
                this.UpdateViewport(null, rowPane, columnPane, false, updateViewport);
                foreach (PSObject ps in ContainedObjects)
                {
                    // Every contained object receives the new zoom.
                    ps.ZoomFactor = zoom;
                }

                // Restores the pane that was current on entry and reloads its state into the
                // cached fields.
                ColumnPane = columnPaneBackup;
                RowPane = rowPaneBackup;
                LoadPaneState();
                // When the view has child workbooks, the camera is refreshed first and the shapes
                // are refreshed with false. Otherwise the default refresh runs.
                if (this.spreadView != null && this.spreadView.GetChildWorkbooks().Count > 0)
                {
                    this.RefreshCamera();
                    this.RefreshAllShapes(false);
                }
                else
                {
                    this.RefreshAllShapes();
                }
            }
        }

        /// <summary>
        /// The row of viewport. 
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowPane
        {
            // The pane setters only assign the index. Callers must call LoadPaneState to make the
            // cached fields match the new pane.
            get { return rowPane; }
            set { rowPane = value; }
        }

        /// <summary>
        /// The column of viewport.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnPane
        {
            get { return columnPane; }
            set { columnPane = value; }
        }

        /// <summary>
        /// Clears eight cached fields, then copies all ten slots in if the current pane has saved
        /// state. Without saved state, cachedTopOffset and cachedLeftOffset keep their previous
        /// values.
        /// </summary>
        internal void LoadPaneState()
        {
            // Marks the container changed on every load, so the next UpdateViewport does its full
            // update.
            HasChanges = true;
            this.cachedTopRow = 0;
            this.cachedBottomRow = 0;
            this.cachedTopPixels = 0;
            this.cachedLeftColumn = 0;
            this.cachedRightColumn = 0;
            this.cachedLeftPixels = 0;
            this.horizontalRemainder = 0;
            this.printVerticalOffset = 0;
            int[] array = null;
            object state = paneStates[new System.Drawing.Point(RowPane, ColumnPane)];
            if (state != null)
            {
                array = (int[])state;
                this.cachedTopRow = array[0];
                this.cachedBottomRow = array[1];
                this.cachedTopPixels = array[2];
                this.cachedLeftColumn = array[3];
                this.cachedRightColumn = array[4];
                this.cachedLeftPixels = array[5];
                this.horizontalRemainder = array[6];
                this.printVerticalOffset = array[7];
                this.cachedTopOffset = array[8];
                this.cachedLeftOffset = array[9];
            }
        }

        /// <summary>
        /// The count of shapes in current spread container. 
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            // Counts the cell anchors, not ContainedObjects.
            get
            {
                return this.cellAnchors.Count;
            }
        }

        /// <summary>
        /// Creates the pane's ten-slot array on its first save. Point keys compare by value, so the
        /// same pane indices always reach the same entry.
        /// </summary>
        private void SavePaneState()
        {
            int[] array = null;
            object state = paneStates[new System.Drawing.Point(RowPane, ColumnPane)];
            if (state == null)
            {
                array = new int[10];
                paneStates[new System.Drawing.Point(RowPane, ColumnPane)] = array;
            }
            else
            {
                array = (int[])state;
            }
            array[0] = this.cachedTopRow;
            array[1] = this.cachedBottomRow;
            array[2] = this.cachedTopPixels;
            array[3] = this.cachedLeftColumn;
            array[4] = this.cachedRightColumn;
            array[5] = this.cachedLeftPixels;
            array[6] = this.horizontalRemainder;
            array[7] = this.printVerticalOffset;
            array[8] = this.cachedTopOffset;
            array[9] = this.cachedLeftOffset;
        }

        /// <summary>
        /// Marking changes makes the next UpdateViewport rebuild the viewport even if the pane and
        /// edges match.
        /// </summary>
        internal void ClearPaneStates()
        {
            this.paneStates.Clear();

            HasChanges = true;
        }

        internal SpreadView SpreadView
        {
            get
            {
                return this.spreadView;
            }
        }

        /// <summary>
        /// Returns early with no Parent or no view. Otherwise it records the view, finds out
        /// whether the column or row pane or its edges changed, refreshes the X and Y offsets from
        /// the view layout, and pushes the new bounds through SetViewport.
        /// </summary>
        internal void UpdateViewport(SpreadView view, int rowPaneIndex, int columnPaneIndex, bool updateShapes, bool updateViewport = true)
        {
            if (Parent == null)
            {
                return;
            }

            if (view == null)
            {
                view = FindSpreadView();
            }

            if (view == null)
            {
                return;
            }

            this.spreadView = view;
            bool updateState = m_Update;
            // m_Update is held true for the whole update and restored before the optional shape
            // refresh.
            m_Update = true;
            // A change means pending changes, a different pane, or an edge that differs from the
            // view's. When HasChanges is set, short-circuiting skips the view queries.
            bool columnChanged = HasChanges || ColumnPane != columnPaneIndex || this.cachedRightColumn != view.GetViewportRightColumn(columnPaneIndex) || this.cachedLeftColumn != view.GetViewportLeftColumn(columnPaneIndex);
            if (columnChanged)
            {
                ColumnPane = columnPaneIndex;
                if (view.IsViewportLayoutCreated())
                {
                    // The offsets are read only once the view has built its viewport layout;
                    // otherwise the previous values remain.
                    XOffset = view.GetViewportX(columnPaneIndex);
                }
            }
            bool rowChanged = HasChanges || RowPane != rowPaneIndex || this.cachedBottomRow != view.GetViewportBottomRow(rowPaneIndex) || this.cachedTopRow != view.GetViewportTopRow(rowPaneIndex);
            if (rowChanged)
            {
                RowPane = rowPaneIndex;
                if (view.IsViewportLayoutCreated())
                {
                    YOffset = view.GetViewportY(rowPaneIndex);
                }
            }
            // The pane indices are assigned whether or not anything changed.
            ColumnPane = columnPaneIndex;
            RowPane = rowPaneIndex;
            // SetViewport runs only when requested and at least one axis changed. ColumnPane
            // already equals columnPaneIndex here.
            if (updateViewport && (columnChanged || rowChanged))
            {
                this.SetViewport(view.GetViewportLeftColumn(columnPaneIndex), view.GetViewportTopRow(rowPaneIndex), view.GetViewportRightColumn(columnPaneIndex), view.GetViewportBottomRow(rowPaneIndex), view.GetViewportTopOffset(rowPaneIndex), view.GetViewportLeftOffset(this.ColumnPane));
            }
            // Clearing the flag means a repeat call with the same pane and edges does no viewport
            // work.
            if (HasChanges)
            {
                HasChanges = false;
            }
            m_Update = updateState;
            if (updateShapes)
            {
                this.UpdateShapesCollection(null);
            }
        }

        /// <summary>
        /// The top row of viewport.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopRow
        {
            get
            {
                return cachedTopRow;
            }
            // Ignored when no shapes are contained. It resets TopOffset (which loads and saves on
            // its own), loads the pane, sets the row, updates the scroll offsets with -1 for the
            // column argument, and saves.
            set
            {
                if (ContainedObjects.Count == 0)
                {
                    return;
                }
                TopOffset = 0;
                LoadPaneState();
                int oldTopRow = this.cachedTopRow;
                this.cachedTopRow = value;
                this.UpdateScrollOffsets(oldTopRow, -1);
                SavePaneState();
            }
        }

        /// <summary>
        /// The top offset of viewport.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopOffset
        {
            get
            {
                return cachedTopOffset;
            }
            // Ignored when empty. Otherwise it loads the pane, changes one field, and saves, so
            // other fields of the pane are kept.
            set
            {
                if (ContainedObjects.Count == 0)
                {
                    return;
                }

                LoadPaneState();
                this.cachedTopOffset = value;
                SavePaneState();
            }
        }

        /// <summary>
        /// The left offset of viewport.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LeftOffset
        {
            get
            {
                return cachedLeftOffset;
            }
            set
            {
                if (ContainedObjects.Count == 0)
                {
                    return;
                }
                LoadPaneState();
                this.cachedLeftOffset = value;
                this.SavePaneState();
            }
        }

        /// <summary>
        /// The left column of viewport
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LeftColumn
        {
            get
            {
                return cachedLeftColumn;
            }
            // The column counterpart of TopRow: it resets LeftOffset and passes -1 for the row
            // argument.
            set
            {
                if (ContainedObjects.Count == 0)
                {
                    return;
                }
                LeftOffset = 0;
                LoadPaneState();
                int oldLeftColumn = this.cachedLeftColumn;
                this.cachedLeftColumn = value;
                this.UpdateScrollOffsets(-1, oldLeftColumn);
                SavePaneState();
            }
        }

        /// <summary>
        /// The bottom row of viewport.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BottomRow
        {
            get
            {
                return cachedBottomRow;
            }
            set
            {
                // Writes only the cached field. The value reaches the pane state at the next
                // SavePaneState and is lost if LoadPaneState runs first.
                cachedBottomRow = value;
            }
        }

        /// <summary>
        /// The right column of viewport.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RightColumn
        {
            get
            {
                return cachedRightColumn;
            }
            set
            {
                cachedRightColumn = value;
            }
        }

        /// <summary>
        /// Skipped when there are no shapes and no pending changes. Otherwise it loads the pane,
        /// overwrites all six edges and offsets, updates the scroll offsets with the old top row
        /// and left column, and saves.
        /// </summary>
        internal void SetViewport(int leftColumn, int topRow, int rightColumn, int bottomRow, int topOffset, int leftOffset)
        {
            if (this.ContainedObjects.Count == 0 && !HasChanges)
            {
                return;
            }
            this.LoadPaneState();
            int oldTopRow = this.cachedTopRow;
            int oldLeftColumn = this.cachedLeftColumn;
            this.cachedLeftColumn = leftColumn;
            this.cachedTopRow = topRow;
            this.cachedRightColumn = rightColumn;
            this.cachedBottomRow = bottomRow;
            this.cachedTopOffset = topOffset;
            this.cachedLeftOffset = leftOffset;
            this.UpdateScrollOffsets(oldTopRow, oldLeftColumn);
            this.SavePaneState();
        }

        /// <summary>
        /// Sets the edges directly, without loading or saving pane state, so the print viewport is
        /// not stored in paneStates.
        /// </summary>
        internal void SetPrintViewport(Graphics g, int leftColumn, int topRow, int rightColumn, int bottomRow)
        {
            this.cachedLeftColumn = leftColumn;
            this.cachedTopRow = topRow;
            this.cachedRightColumn = rightColumn;
            this.cachedBottomRow = bottomRow;
            this.ComputePrintOffsets(g);
        }

        /// <summary>
        /// Sums the heights of the rows above TopRow and the widths of the columns left of
        /// LeftColumn. Best-fit print sizes are truncated before adding. For example, TopRow 3 with
        /// rows of height 20 gives 60 top pixels.
        /// </summary>
        private void ComputePrintOffsets(Graphics g)
        {
            this.cachedLeftPixels = 0;
            this.cachedTopPixels = 0;
            for (int i = 0; i < TopRow; i++)
            {
                this.cachedTopPixels += this.sheetView.PrintInfo.BestFitRows ? ((int)this.sheetView.GetPreferredPrintRowHeight(g, i)) + this.sheetView.MeasurePreviewRowHeight(g, i) : this.sheetView.GetRowHeightWithPreview(i);
            }
            for (int j = 0; j < LeftColumn; j++)
            {
                this.cachedLeftPixels += this.sheetView.PrintInfo.useBestFitCols || this.sheetView.PrintInfo.BestFitCols ? ((int)this.sheetView.GetPreferredPrintColumnWidth(g, j)) : this.sheetView.GetColumnWidth(j);
            }
        }

        /// <summary>
        /// If the active windowless object belongs to this container and the point hits one of its
        /// grab handles or its rotate handle, that object wins. Otherwise the base hit test
        /// decides.
        /// </summary>
        public override PSObject ChildContains(System.Drawing.Point pt, bool ignoreTransparency)
        {
            if (Parent != null && Parent is IWindowlessChildSupport)
            {
                object obj = ((IWindowlessChildSupport)Parent).ActiveWindowlessObject;
                PSObject activeObj = obj as PSObject;
                if (activeObj != null && GetShape(activeObj.Name) != null)
                {
                    if (activeObj.GrabHandleFromPoint(pt) != -1 || activeObj.PointInRotateHandle(pt))
                    {
                        return activeObj;
                    }
                }
            }
            return base.ChildContains(pt, ignoreTransparency);
        }

        /// <summary>
        /// Checks whether the shape is in view.
        /// </summary>
        /// <param name="shape">The current shape to check.</param>
        /// <param name="topRow">The top row of the shape.</param>
        /// <param name="leftColumn">The left column of the shape.</param>
        /// <param name="bottomRow">The bottom row of the shape.</param>
        /// <param name="rightColumn">The right column of the shape.</param>
        /// <returns>true if the shape is in the current view; otherwise, false.</returns>
        public virtual bool IsShapeInView(PSShape shape, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            if (shape != null)
            {
                global::CellAnchor si = this.cellAnchors.Find(shape.UniqueIdentifier.ToString());
                if (si != null)
                {
                    if (((((si.StartRow >= topRow) && (si.StartRow <= bottomRow)) || ((si.EndRow >= topRow) && (si.EndRow <= bottomRow))) || ((((si.StartRow < topRow) && (si.EndRow > bottomRow)) || ((topRow == -1) && (bottomRow == -1))))) &&
                        ((((si.StartColumn >= leftColumn) && (si.StartColumn <= rightColumn)) || ((si.EndColumn >= leftColumn) && (si.EndColumn <= rightColumn))) || ((((si.StartColumn < leftColumn) && (si.EndColumn > rightColumn)) || ((leftColumn == -1) && (rightColumn == -1))))))
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }


        /// <summary>
        /// Tests for containment rather than overlap: the anchor's start and end must both lie in
        /// range. For example, anchor rows 5–8 in range 0–6 fails here but passes IsShapeInView.
        /// </summary>
        internal bool IsShapeWithinRange(PSShape shape, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            if (shape != null)
            {
                global::CellAnchor info = this.cellAnchors.Find(shape.UniqueIdentifier.ToString());
                return IsEntryWithinRange(info, topRow, leftColumn, bottomRow, rightColumn);
            }
            return false;
        }

        private bool IsEntryWithinRange(global::CellAnchor anchor, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            if (anchor != null)
            {
                // A -1 top row or left column leaves that axis unbounded. An anchor end of -1 is
                // accepted on either axis.
                if (topRow == -1 || (anchor.StartRow >= topRow && anchor.StartRow <= bottomRow))
                {
                    if (leftColumn == -1 || (anchor.StartColumn >= leftColumn && anchor.StartColumn <= rightColumn))
                    {
                        if (topRow == -1 || anchor.EndRow == -1 || (anchor.EndRow >= topRow && anchor.EndRow <= bottomRow))
                        {
                            if (leftColumn == -1 || anchor.EndColumn == -1 || (anchor.EndColumn >= leftColumn && anchor.EndColumn <= rightColumn))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With no row list, it sums the view heights of the visible rows from startRow to endRow
        /// inclusive, skipping rows inside a collapsed child group. With a list, it sums the axis
        /// model sizes of the listed rows with no visibility or group check. An empty range gives
        /// 0.
        /// </summary>
        private int GetVisibleRowsHeight(RangeGroupInfo group, int startRow, int endRow, int[] rows)
        {
            int height = 0;
            if (rows == null)
            {
                 for (int i = startRow; i <= endRow; i++)
                 {
                    bool collapsed = false;
                    if (group != null)
                    {
                        foreach (RangeGroupInfo info in group.ChildGroups)
                        {
                            // Group bounds are inclusive, so a collapsed group with Start 3 and
                            // End 5 hides rows 3, 4 and 5.
                            if (((info.State == GroupState.Collapsed) && (info.Start <= i)) && (info.End >= i))
                            {
                                collapsed = true;
                                break;
                            }
                        }
                    }
                    if (!collapsed && this.sheetView.GetRowVisible(i))
                    {
                        height += this.sheetView.GetViewRowHeight(i, true);
                    }
                 }
            }
            else
            {
                 foreach (int row in rows)
                 {
                    height += this.sheetView.RowAxisModel.GetSize(row);
                 }
            }
            return height;
        }

        /// <summary>
        /// The column counterpart, except that even in the range case each column's size comes from
        /// the column axis model.
        /// </summary>
        private int GetVisibleColumnsWidth(RangeGroupInfo group, int startColumn, int endColumn, int[] columns)
        {
            int width = 0;
            if (columns == null)
            {
                for (int i = startColumn; i <= endColumn; i++)
                {
                    bool collapsed = false;
                    if (group != null)
                    {
                        foreach (RangeGroupInfo info in group.ChildGroups)
                        {
                            if (((info.State == GroupState.Collapsed) && (info.Start <= i)) && (info.End >= i))
                            {
                                collapsed = true;
                                break;
                            }
                        }
                    }
                    if (!collapsed && this.sheetView.GetColumnVisible(i))
                    {
                        width += this.sheetView.ColumnAxisModel.GetSize(i);
                    }
                }
            }
            else
            {
                 foreach (int column in columns)
                 {
                    width += this.sheetView.ColumnAxisModel.GetSize(column);
                 }
            }
            return width;
        }


    }
}
