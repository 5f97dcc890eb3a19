/*
 * Keeps connectors attached to shapes during a resize drag, works out drawing rectangles (with a
 * special path for chart sheets), drops references to detached drawing objects, and prints drawing
 * objects to PDF or window graphics. During a drag, UpdateConnectorLayout re-routes each
 * unselected connector against the preview rectangles of the shapes it joins. Before drawing state
 * is used, UpdateDrawingState runs ClearStaleReferences first and then ends any open edits. For
 * printing, PrintPdfPage covers a single printable area, while PrintSheetPages walks the leading
 * and body areas of the current page. For each area, PrintSheetPages gets cell ranges and pixel
 * offsets from CalculatePrintAnchors and packs them with CreatePrintRegion for the shape printer.
 * The controller's edit mode, editing object and resize anchor fields are read and reset across
 * these methods, so their order matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.PDF;
using FarPoint.Win;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;

internal sealed partial class SheetDrawingController
{
    /// <summary>
    /// Re-routes connectors joined to the shapes in ds so they follow a resize in progress. For
    /// every connector that is unselected and connected at one or both ends, it builds a target
    /// rectangle for each end. If the connected shape is selected, that rectangle is its preview
    /// resize rectangle; if only its root is selected, it is a root rectangle adjusted for
    /// rotation; otherwise it is the shape's current rectangle. A free end gets a 1x1 rectangle at
    /// the connector's own end point. It then calls AutoLayout and repaints.
    /// </summary>
    private void UpdateConnectorLayout(FarPoint.Win.Spread.SpreadView sv, int column, int row, GrapeCity.Spreadsheet.Worksheet worksheet, GrapeCity.Spreadsheet.Drawing.DrawingObject[] ds, GrapeCity.Spreadsheet.Drawing.DrawingObject dragObject, GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, GrapeCity.Drawing.Size resizeScale, bool maintainAspectRatio)
    {

        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wd = worksheet.Drawing;
        bool isFormula = (worksheet).View.DisplayFormulas;
        // The explicit cast requires editingObject to be a Shape or null. Its Rotation is read
        // only in the branches where a connected shape's root is selected but the shape itself is
        // not.
        GrapeCity.Spreadsheet.Drawing.Shape connDragObject = (GrapeCity.Spreadsheet.Drawing.Shape)editingObject;

        for (int i = 0; i < ds.Length; i++)
        {
            GrapeCity.Spreadsheet.Drawing.Shape shape = ds[i] as GrapeCity.Spreadsheet.Drawing.Shape;
            if (shape == null)
            {
                // Only Shape instances expose Connectors; every other drawing object in ds is
                // passed over.
                continue;
            }

            var conns = shape.Connectors;
            int count = conns.Length;
            for (int j = 0; j < count; j++)
            {
                GrapeCity.Spreadsheet.Drawing.ConnectionShape conn = conns[j];
                // Selected connectors are skipped, so this loop only re-routes connectors that are
                // outside the selection.
                if (((GrapeCity.Spreadsheet.Drawing.Shape)conn).Selected)
                {
                    continue;
                }

                // A connector with neither end connected has no shape to follow, so its layout is
                // left unchanged.
                if (!(conn.IsBeginConnected() || conn.IsEndConnected()))
                {
                    continue;
                }

                // The connector is painted here and again after AutoLayout, so both its old and
                // its new extent go through PaintObjectInCells.
                PaintObjectInCells(sv, column, row, worksheet, conns[j], false, false);

                GrapeCity.Spreadsheet.Drawing.Shape begin = conn.BeginConnectedShape;
                GrapeCity.Spreadsheet.Drawing.Shape end = conn.EndConnectedShape;

                var groupShape = ((GrapeCity.Spreadsheet.Drawing.Shape)conns[j]).Root as GrapeCity.Spreadsheet.Drawing.GroupShape;
                // If the connector sits in a group whose root is selected as a whole, with no
                // selected child, it is not re-routed. The first paint above has already run for
                // it.
                if (groupShape != null && ((GrapeCity.Spreadsheet.Drawing.Shape)groupShape).Selected && !groupShape.ContainsSelectedChild())
                {
                    continue;
                }

                // The connector's own rectangle and its begin and end points are taken before any
                // layout. bStart and bEnd are the fallback targets for an unconnected end.
                GrapeCity.Drawing.Rectangle bRect = wd.GetRectangleFromAnchorPoints(null, conn, isFormula, true, 1);
                GrapeCity.Drawing.Point bStart, bEnd;

                wd.GetConnectionLocation(conn, bRect, out bStart, out bEnd);

                GrapeCity.Drawing.Rectangle beginRect, endRect;

                // These flags record which temporary flips were applied to each end, so the same
                // flips can be repeated after AutoLayout.
                bool doBFlipV = false, doEFlipV = false, doBFlipH = false, doEFlipH = false;

                if (begin != null)
                {
                    // The rectangle is taken for the root of the connected shape, which is the
                    // group or the shape itself. On a chart sheet its location is reset to (0,0)
                    // before CalculateRect maps the child inside it.
                    GrapeCity.Drawing.Rectangle temp = wd.GetRectangleFromAnchorPoints(null, begin.Root, isFormula, true, 1);
                    if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Chart)
                    {
                        temp.Location = new GrapeCity.Drawing.Point();
                    }

                    GrapeCity.Drawing.Rectangle temp2 = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)begin.Root).CalculateRect(null, begin, temp, 1d);

                    beginRect = temp2;
                    // When the connected shape is itself selected, its preview rectangle under the
                    // current resizeAnchor and resizeScale is used, so the connector routes to
                    // where the shape is being dragged.
                    if (begin.Selected)
                    {
                        beginRect = ((GrapeCity.Spreadsheet.Worksheet)worksheet).Drawing.GetPreviewResizeRectangle(connDragObject, begin, temp2, resizeAnchor, resizeScale, maintainAspectRatio, true);
                        if (((GrapeCity.Spreadsheet.Drawing.DrawingObject)begin).ShowRotation)
                        {
                            // Old and scaled sizes are passed to the flip tests. For example,
                            // Height 40 with resizeScale.Height 1.5 passes 40 and 60.
                            // FlipShape(begin, false) pairs with the vertical flag and
                            // FlipShape(begin, true) with the horizontal flag. The same calls are
                            // made again after AutoLayout.
                            doBFlipV = wd.ShouldFlipV(resizeAnchor, temp2.Height, temp2.Height * resizeScale.Height, maintainAspectRatio);
                            doBFlipH = wd.ShouldFlipH(resizeAnchor, temp2.Width, temp2.Width * resizeScale.Width, maintainAspectRatio);
                            if (doBFlipV)
                            {
                                wd.FlipShape(begin, false);
                            }

                            if (doBFlipH)
                            {
                                wd.FlipShape(begin, true);
                            }
                        }
                    }
                    else if (begin.Root.Selected && ((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Parent == null)
                    {
                        // This branch runs when only the root of the begin shape is selected and
                        // the shape taken from ds has no parent. The drag anchor and scale are
                        // normalised for the rotation difference between that root and the dragged
                        // object; for example, a root rotation of 90 with a drag rotation of 0
                        // passes 90. The root rectangle is then scaled, and the child rectangle is
                        // recomputed inside it.
                        ResizeAnchor anchor;
                        GrapeCity.Drawing.Size size;
                        ((GrapeCity.Spreadsheet.Worksheet)worksheet).Drawing.NormalizeResizeAnchor(resizeAnchor, resizeScale, begin.Root.Rotation - connDragObject.Rotation, out anchor, out size);
                        this.AdjustRectangleForAnchor(ref temp, anchor, temp.Width * size.Width, temp.Height * size.Height, false);
                        beginRect = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)begin.Root).CalculateRect(null, begin, temp, 1d);
                    }
                }
                else
                {
                    // With no begin shape, a 1x1 rectangle at the connector's current begin point
                    // serves as the target, so that end stays where it is.
                    beginRect = new GrapeCity.Drawing.Rectangle(bStart, new GrapeCity.Drawing.Size(1, 1));
                }

                if (end != null)
                {
                    // This mirrors the begin-side logic for the end shape, with its own flip
                    // flags.
                    GrapeCity.Drawing.Rectangle temp = wd.GetRectangleFromAnchorPoints(null, end.Root, isFormula, true, 1);
                    if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Chart)
                    {
                        temp.Location = new GrapeCity.Drawing.Point();
                    }

                    GrapeCity.Drawing.Rectangle temp2 = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)end.Root).CalculateRect(null, end, temp, 1d);

                    endRect = temp2;

                    if (end.Selected)
                    {
                        endRect = ((GrapeCity.Spreadsheet.Worksheet)worksheet).Drawing.GetPreviewResizeRectangle(connDragObject, end, temp2, resizeAnchor, resizeScale, maintainAspectRatio, true);

                        if (((GrapeCity.Spreadsheet.Drawing.DrawingObject)end).ShowRotation)
                        {
                            doEFlipV = wd.ShouldFlipV(resizeAnchor, temp2.Height, temp2.Height * resizeScale.Height, maintainAspectRatio);
                            doEFlipH = wd.ShouldFlipH(resizeAnchor, temp2.Width, temp2.Width * resizeScale.Width, maintainAspectRatio);

                            if (doEFlipV)
                            {
                                wd.FlipShape(end, false);
                            }

                            if (doEFlipH)
                            {
                                wd.FlipShape(end, true);
                            }
                        }
                    }
                    else if (end.Root.Selected && ((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Parent == null)
                    {
                        ResizeAnchor anchor;
                        GrapeCity.Drawing.Size size;
                        ((GrapeCity.Spreadsheet.Worksheet)worksheet).Drawing.NormalizeResizeAnchor(resizeAnchor, resizeScale, end.Root.Rotation - connDragObject.Rotation, out anchor, out size);
                        this.AdjustRectangleForAnchor(ref temp, anchor, temp.Width * size.Width, temp.Height * size.Height, false);
                        endRect = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)end.Root).CalculateRect(null, end, temp, 1d);
                    }
                }

                else
                {
                    // With no end shape, a 1x1 rectangle at the connector's current end point
                    // keeps that end in place.
                    endRect = new GrapeCity.Drawing.Rectangle(bEnd, new GrapeCity.Drawing.Size(1, 1));
                }

                // Layout runs while any temporary flips are in effect, so the connection sites are
                // read from the flipped shapes.
                conns[j].AutoLayout(beginRect, endRect, true, true, isFormula, true, null);
                this.PaintObjectInCells(sv, column, row, worksheet, conns[j], false, false);
                // The flips recorded before layout are applied again with the same arguments. The
                // flags can only be true when the shape is selected and shows rotation, and
                // ShowRotation is checked again here.
                if (begin != null && ((GrapeCity.Spreadsheet.Drawing.DrawingObject)begin).ShowRotation)
                {
                    if (doBFlipV)
                    {
                        wd.FlipShape(begin, false);
                    }

                    if (doBFlipH)
                    {
                        wd.FlipShape(begin, true);
                    }
                }
                if (end != null && ((GrapeCity.Spreadsheet.Drawing.DrawingObject)end).ShowRotation)
                {
                    if (doEFlipV)
                    {
                        wd.FlipShape(end, false);
                    }

                    if (doEFlipH)
                    {
                        wd.FlipShape(end, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a horizontal scale factor, not a width. On a chart sheet with ZoomToFit, it is the
    /// fit zoom times the owner's ScaleFactor; for example, 0.5 and 1.25 give 0.625. Every other
    /// case returns the view's ScaleDimensionX.
    /// </summary>
    internal float GetDisplayWidth(GrapeCity.Spreadsheet.Worksheet sheet, SpreadView sv, int row, int column)
    {
        float zfX;
        if (((GrapeCity.Spreadsheet.ISheet)sheet).Type == GrapeCity.Spreadsheet.WorksheetType.Chart && sheet.View.ZoomToFit)
        {
            zfX = (float)ShapePrinter.GetZoomScale(sheet, row, column) * sv.Owner.ScaleFactor;
        }
        else
        {
            zfX = sv.ScaleDimensionX;
        }

        return zfX;
    }

    /// <summary>
    /// On a chart sheet, the rectangle comes from the printer's fit rectangle instead of cell
    /// anchors. That rectangle is rescaled from the display scale to zoomFactor, and shapes other
    /// than the root chart are placed inside it through CalculateRect. The cast requires the first
    /// shape of the drawing to be an ICompositeShape. On other sheets the anchor-based rectangle is
    /// returned, and rounding and isFormulaView only matter there.
    /// </summary>
    internal GrapeCity.Drawing.Rectangle GetDrawingRectangle(FarPoint.Win.Spread.SpreadView view, int row, int column, GrapeCity.Drawing.IDrawingContext context, GrapeCity.Spreadsheet.Drawing.DrawingObject shape, GrapeCity.Spreadsheet.Worksheet ws, bool isFormulaView, bool rounding = true, double zoomFactor = 1d)
    {
        if (((GrapeCity.Spreadsheet.ISheet)ws).Type == GrapeCity.Spreadsheet.WorksheetType.Chart)
        {
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wd = ws.Drawing;
            GrapeCity.Spreadsheet.Drawing.ICompositeShape rootChart = (GrapeCity.Spreadsheet.Drawing.ICompositeShape)((GrapeCity.Spreadsheet.Drawing.IShapes)wd)[0];
            GrapeCity.Drawing.Rectangle savedBounds = ShapePrinter.GetFitRectangle(ws, row, column);

            var xdpi = this.GetDisplayWidth(ws, view, row, column);

            // When zoomFactor differs from the display scale, the fit rectangle is scaled by their
            // ratio. For example, a zoomFactor of 1 with a display scale of 0.625 scales both axes
            // by 1.6. The comparison is exact, so any difference triggers scaling.
            if (zoomFactor != xdpi)
            {
                var ratio = zoomFactor / xdpi;
                savedBounds.Scale(ratio, ratio);
            }

            if ((object)shape != rootChart)
            {
                return rootChart.CalculateRect(context, shape, savedBounds, zoomFactor);
            }
            return savedBounds;
        }
        return ws.Drawing.GetRectangleFromAnchorPoints(context, shape, isFormulaView, rounding, zoomFactor);
    }

    /// <summary>
    /// A WorksheetDrawing of null marks an object as no longer attached to a drawing; each
    /// controller field that points at such an object is reset. The view and ws arguments are not
    /// read here.
    /// </summary>
    private void ClearStaleReferences(FarPoint.Win.Spread.SpreadView view, GrapeCity.Spreadsheet.Worksheet ws)
    {
        // Clearing the active object also drops its adjust handle. Because this runs before the
        // resizeAnchor check below, the anchor is reset in the same call.
        if (this.activeDrawingObject != null && this.activeDrawingObject.WorksheetDrawing == null)
        {
            this.activeDrawingObject = null;
            this.adjustHandle = null;
        }
        if (this.editingObject2 != null && this.editingObject2.Root.WorksheetDrawing == null)
        {
            this.EndHover();
        }
        // A detached editing object also ends the tracking mode and releases mouse capture on the
        // control, so no further mouse input is routed to the removed object.
        if (this.editingObject != null && this.editingObject.Root.WorksheetDrawing == null)
        {
            this.editMode = TrackingMode.Mode0;
            this.spreadControl.Capture = false;
            this.editingObject = null;
        }
        // The resize anchor is reset whenever no object is active, whether it was cleared just
        // above or was already null.
        if (this.activeDrawingObject == null)
        {
            this.resizeAnchor = default(GrapeCity.Spreadsheet.Drawing.ResizeAnchor);
        }
        if (this.adjustHandle != null)
        {
            // A handle that survived the first check is still dropped if its shape is null or has
            // been detached.
            if (this.adjustHandle.Shape == null || ((GrapeCity.Spreadsheet.Drawing.DrawingObject)this.adjustHandle.Shape).WorksheetDrawing == null)
            {
                this.adjustHandle = null;
            }
        }

        if (this._editingShape != null && ((GrapeCity.Spreadsheet.Drawing.DrawingObject)this._editingShape).WorksheetDrawing == null)
        {
            this._editingShape = null;
        }
    }

    /// <summary>
    /// Stale references are cleared first so the steps after it do not act on detached objects. It
    /// then ends a dirty text edit, or else clears the editing shape when CanStartChartEdit holds,
    /// and ends formula editing unless ignoreEditor is set. Next it clears the active object at the
    /// anchor cell, and finally finishes rectangle selection when pdfPrinting is set and CanHitTest
    /// holds.
    /// </summary>
    internal void UpdateDrawingState(FarPoint.Win.Spread.SpreadView view, GrapeCity.Spreadsheet.Worksheet ws, bool ignoreEditor, bool pdfPrinting = true)
    {
        this.ClearStaleReferences(view, ws);

        if (this.IsDirty)
        {
            // The dirty check comes first; the chart-edit branch runs only when there is no dirty
            // text edit.
            this.EndTextEdit(view, false);
        }
        else if (this.CanStartChartEdit)
        {
            this.ClearEditingShape();
        }

        if (!ignoreEditor && this.IsFormulaEditing)
        {
            this.EndFormulaEdit(view, false);
        }

        if (this.activeDrawingObject != null)
        {
            this.ClearActiveObject(view, ws, this.AnchorRow, this.AnchorColumn);
        }

        if (pdfPrinting && this.CanHitTest)
        {
            this.FinishRectangleSelection(true);
        }
    }

    internal void ShowContextMenu(System.Windows.Forms.ContextMenuStrip cms, System.Windows.Forms.Control ctrl, System.Drawing.Point pnt)
    {
        // While the strip is shown, editMode is Reserved9; the Closed handler puts it back to
        // Mode0. A handler is subscribed on every call.
        cms.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(OnContextMenuClosed);
        cms.Show(ctrl, pnt);
        cms.Focus();
        this.editMode = TrackingMode.Reserved9;
    }

    private void OnContextMenuClosed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
    {
        this.editMode = TrackingMode.Mode0;
    }

    /// <summary>
    /// Prints the shapes for one printable area using a single region. The area starts at the sheet
    /// origin, with an end anchor of (-1,0,-1,0) whose offsets are the area width and height in
    /// pixels. The position comes from PrintableArea shifted by the centering offsets: for example,
    /// X 50 with HorizontalCenter 10 gives ToPixels(60) left to right and ToPixels(40) right to
    /// left. Nothing is printed when either size is zero or less.
    /// </summary>
    internal void PrintPdfPage(CellPaintingContext state, FarPoint.PDF.PdfGraphics pdfGraphics, FarPoint.Win.Spread.SheetView sheetView)
    {
        int x, y;
        int width, height;
        FarPoint.Win.Spread.RalraNo spread = sheetView.RalraNo;
        System.Drawing.Graphics g = state.Graphics;
        SpreadWindowGraphics wg = (SpreadWindowGraphics)(object)state.nativeGraphics;
        int column = 0, row = 0;
        if (spread.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
        {
            x = SpreadView.ToPixels(sheetView.PrintInfo.PrintableArea.X - sheetView.PrintInfo.HorizontalCenter);
        }
        else
        {
            x = SpreadView.ToPixels(sheetView.PrintInfo.PrintableArea.X + sheetView.PrintInfo.HorizontalCenter);
        }
        width = SpreadView.ToPixels(sheetView.PrintInfo.PrintableArea.Width);

        y = SpreadView.ToPixels(sheetView.PrintInfo.PrintableArea.Y + sheetView.PrintInfo.VerticalCenter);
        height = SpreadView.ToPixels(sheetView.PrintInfo.PrintableArea.Height);
        GrapeCity.Spreadsheet.Drawing.AnchorPoint sa = GrapeCity.Spreadsheet.Drawing.AnchorPoint.Origin;
        GrapeCity.Spreadsheet.Drawing.AnchorPoint ea = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(-1, 0, -1, 0);
        ea.ColumnOffset = (double)width;
        ea.RowOffset = (double)height;
        if (width > 0 && height > 0)
        {
            // No CellPaintingContext is passed, so the region's Extra is null. Rotation is then
            // overwritten with 1, replacing the ShapeScale set by CreatePrintRegion.
            ShapeAnchorData context = this.CreatePrintRegion(sheetView, sa, ea, column, row, x, y, width, height, null);
            context.Rotation = 1f;
            if (pdfGraphics != null)
            {
                // The colour flag is the inverse of IsGrayscale, and the PDF graphics' ShowColor
                // is set to match before printing.
                var isColor = !state.IsGrayscale;
                pdfGraphics.ShowColor = isColor;
                sheetView.RalraNo._shapeRenderer.Printer.PrintToPdf(pdfGraphics, ref context, isColor);
            }
            else
            {
                sheetView.RalraNo._shapeRenderer.Printer.PrintToWindow(wg, ref context, !state.IsGrayscale);
            }
        }
    }

    /// <summary>
    /// Prints the shapes for the current page of sheetView, working through up to four areas. Index
    /// -1 is the leading columns or rows and index 0 is the page body, and each area's rectangle is
    /// read from areas[rowArea + 1, columnArea + 1]. For each area it first prints shapes in the
    /// repeated row/column block into a clip made from their bands. It then prints the body with
    /// that block excluded and shifted past. The state offsets and caches are changed during the
    /// loop and restored at the end.
    /// </summary>
    internal void PrintSheetPages(CellPaintingContext state, FarPoint.PDF.PdfGraphics pdfGraphics, FarPoint.Win.Spread.SpreadView view, SegmentList rows, AxisBandList columns, FarPoint.Win.Spread.SheetView sheetView, System.Drawing.Rectangle[,] areas)
    {
        int x, y, width, height;
        int offsetX = 0;
        int offsetY = 0;
        GrapeCity.Spreadsheet.Drawing.AnchorPoint startAnchor, endAnchor;
        System.Drawing.Graphics g = state.Graphics;
        float zoom = state.ZoomFactorIncludeDpi;
        // When formulas are displayed, column widths are scaled by twice the zoom;
        // CalculatePrintAnchors uses the same rule.
        float columnZoom = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.DisplayFormulas ? zoom * 2f : zoom;
        SpreadWindowGraphics wg = (SpreadWindowGraphics)(object)state.nativeGraphics;
        List<float> pageHeights = view.Owner.GetPageMeasures(sheetView, false, false);
        List<float> pageWidths = view.Owner.GetPageMeasures(sheetView, true, false);
        FarPoint.Win.Spread.RalraNo spread = sheetView.GetFirstOwner();
        int sheetIndex = spread.Sheets.IndexOf(sheetView);
        // These four state fields are overwritten for each area below and are written back after
        // both loops finish.
        int savedRowOffset = state.firstRowOffset;
        int savedColumnOffset = state.firstColumnOffset;
        AxisBandList savedColumnCache = state.columnCache;
        SegmentList savedRowCache = state.rowCache;
        // When no buffer graphics is available, column segments are measured against the target
        // graphics.
        System.Drawing.Graphics measureGraphics = state.BufferGraphics ?? g;

        // columnArea and rowArea each take -1 and then 0. For example, rowArea -1 with columnArea
        // 0 reads areas[0,1], the leading rows of the page's body columns.
        for (int columnArea = -1; columnArea < 1; columnArea++)
        {
            state.firstColumnOffset = columnArea;
            // The state caches are rebuilt for each area. The FindByIndex and FindSegment lookups
            // further down use the rows and columns parameters instead.
            state.columnCache = view.BuildColumnPrintSegments(state, measureGraphics, sheetView, columnArea);
            for (int rowArea = -1; rowArea < 1; rowArea++)
            {
                state.firstRowOffset = rowArea;
                state.rowCache = view.BuildRowPrintSegments(state, sheetView, rowArea);
                offsetY = 0;
                offsetX = 0;
                System.Drawing.Rectangle area = areas[rowArea + 1, columnArea + 1];
                x = area.X;
                y = area.Y;
                width = area.Width;
                height = area.Height;
                // An empty area is skipped before any graphics state is saved, so there is nothing
                // to restore.
                if (width <= 0 || height <= 0)
                {
                    continue;
                }

                System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(x, y, width, height);
                System.Drawing.RectangleF clip = new System.Drawing.RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
                // In the body column area, the clip width becomes the page width, truncated to
                // int. Right to left, X is moved so the right edge stays fixed: for example, X
                // 100, width 500 and a page width of 300 give X 300.
                if (columnArea == 0)
                {
                    if (view.IsRightToLeft())
                    {
                        clip.X = clip.Right - (int)pageWidths[sheetView.PrintInfo.CurrentPageIndex];
                    }
                    clip.Width = (float)(int)pageWidths[sheetView.PrintInfo.CurrentPageIndex];
                }
                if (rowArea == 0)
                {
                    // In the body row area, the clip height becomes the page height, minus the
                    // column footer when it is printed.
                    clip.Height = pageHeights[sheetView.PrintInfo.CurrentPageIndex];
                    if (sheetView.PrintInfo.IsColumnFooterPrinted(sheetView.ColumnFooterVisible))
                    {
                        clip.Height -= sheetView.PrintInfo.ColumnFooterBounds.Height;
                    }
                }

                // Each Save here is matched by the Restore after the repeated-block pass, or by the
                // one before an empty page is skipped, for the screen graphics and for the PDF graphics.
                GraphicsState outerState = g.Save();
                object outerPdfState = pdfGraphics == null ? null : ((FarPoint.Win.IBorderGraphics)pdfGraphics).Save();
                // The PDF clip is set only when the PDF graphics state was saved, which keeps both
                // targets in step.
                g.SetClip(clip);
                if (outerPdfState != null)
                {
                    pdfGraphics.SetClip(clip);
                }

                // The leading area spans from index 0 up to the lesser of the leading count and
                // the sheet's count; for example, LeadingColumnCount 2 with 10 columns gives 0..1,
                // and a leading count of 0 gives an empty range ending at -1. The body area uses
                // the current page's range.
                int startColumn = columnArea == -1 ? 0 : sheetView.PrintInfo.PageRanges[sheetView.PrintInfo.CurrentPageIndex].ColumnStart;
                int startRow = rowArea == -1 ? 0 : sheetView.PrintInfo.PageRanges[sheetView.PrintInfo.CurrentPageIndex].RowStart;
                int endColumn = columnArea == -1 ? Math.Min(spread.LayoutCache.LeadingColumnCount[sheetIndex], sheetView.ColumnCount) - 1 : sheetView.PrintInfo.PageRanges[sheetView.PrintInfo.CurrentPageIndex].ColumnEnd;
                int endRow = rowArea == -1 ? Math.Min(spread.LayoutCache.LeadingRowCount[sheetIndex], sheetView.RowCount) - 1 : sheetView.PrintInfo.PageRanges[sheetView.PrintInfo.CurrentPageIndex].RowEnd;
                int repeatColumnStart = spread.LayoutCache.RepeatColumnStart[sheetIndex];
                // A repeat start of -1 means no repeat. Otherwise the start is raised to at least
                // the leading count, so the repeated block never overlaps the leading area; for
                // example, a start of 1 with 2 leading columns becomes 2.
                if (repeatColumnStart >= 0)
                {
                    repeatColumnStart = Math.Max(repeatColumnStart, spread.LayoutCache.LeadingColumnCount[sheetIndex]);
                }
                int repeatRowStart = spread.LayoutCache.RepeatRowStart[sheetIndex];
                if (repeatRowStart >= 0)
                {
                    repeatRowStart = Math.Max(repeatRowStart, spread.LayoutCache.LeadingRowCount[sheetIndex]);
                }
                int repeatColumnEnd = spread.LayoutCache.RepeatColumnEnd[sheetIndex];
                int repeatRowEnd = spread.LayoutCache.RepeatRowEnd[sheetIndex];

                GrapeCity.Drawing.Size translate = new GrapeCity.Drawing.Size(0d, 0d);
                System.Drawing.Region repeatRegion = null;
                System.Drawing.Region pdfRepeatRegion = null;
                // The page rectangle is the printable area moved by the centering offsets, sized
                // by this page's measured width and height.
                System.Drawing.RectangleF pageBounds = sheetView.PrintInfo.PrintableArea;
                pageBounds.Offset(sheetView.PrintInfo.HorizontalCenter, sheetView.PrintInfo.VerticalCenter);
                pageBounds.Width = pageWidths[sheetView.PrintInfo.CurrentPageIndex];
                pageBounds.Height = pageHeights[sheetView.PrintInfo.CurrentPageIndex];
                // A body area on a page of zero width or height is skipped. Both saved graphics
                // states are restored first, so every Save is still matched.
                if ((columnArea >= 0 && pageBounds.Width == 0f) || (rowArea >= 0 && pageBounds.Height == 0f))
                {
                    g.Restore(outerState);
                    if (outerPdfState != null)
                    {
                        ((FarPoint.Win.IBorderGraphics)pdfGraphics).Restore(outerPdfState);
                    }
                    continue;
                }

                if (rowArea == 0 && sheetView.ColumnFooter.Visible)
                {
                    pageBounds.Height -= sheetView.PrintInfo.ColumnFooterBounds.Height;
                }
                // With a border, the page rectangle shrinks by one unit in each direction.
                if (sheetView.PrintInfo.ShowBorder)
                {
                    pageBounds.Width--;
                    pageBounds.Height--;
                }

                // Since && binds tighter than ||, the block runs when the first column band is the
                // repeat column start, or when the first row segment is the repeat row start.
                // columns and rows must therefore each hold at least one entry.
                if (repeatColumnStart != -1 && columns[0].Index == repeatColumnStart || repeatRowStart != -1 && rows[0].Index == repeatRowStart)
                {
                    if (bounds.Width > 0 && bounds.Height > 0)
                    {
                        GraphicsState repeatState = g.Save();
                        object repeatPdfState = pdfGraphics == null ? null : ((FarPoint.Win.IBorderGraphics)pdfGraphics).Save();
                        int anchorStartColumn, anchorEndColumn, anchorStartRow, anchorEndRow;
                        // If the page starts at or before the repeated columns, or none repeat,
                        // the page's own range is used. Otherwise the repeated range is used, and
                        // its end falls back to the page end when it is -1; for example, repeats
                        // 2..3 with a page starting at column 10 anchor 2..3.
                        if (startColumn <= repeatColumnStart || repeatColumnStart == -1)
                        {
                            anchorStartColumn = startColumn;
                            anchorEndColumn = endColumn;
                        }
                        else
                        {
                            anchorStartColumn = repeatColumnStart;
                            anchorEndColumn = repeatColumnEnd == -1 ? endColumn : repeatColumnEnd;
                        }
                        if (startRow <= repeatRowStart || repeatRowStart == -1)
                        {
                            anchorStartRow = startRow;
                            anchorEndRow = endRow;
                        }
                        else
                        {
                            anchorStartRow = repeatRowStart;
                            anchorEndRow = repeatRowEnd == -1 ? endRow : repeatRowEnd;
                        }
                        this.CalculatePrintAnchors(sheetView, state, anchorStartColumn, anchorStartRow, anchorEndColumn, anchorEndRow, out startAnchor, out endAnchor, out offsetX, out offsetY);

                        repeatRegion = null;
                        // Repeated columns get a clip only on pages after the first, and only when
                        // the page starts past them. Each repeated band found is added to the
                        // region and its width to translate.Width. The walk stops at the first
                        // band not present in columns.
                        if (repeatColumnStart != -1 && sheetView.PrintInfo.CurrentPageIndex > 0)
                        {
                            int lastRepeatColumn = repeatColumnEnd == -1 ? endColumn : repeatColumnEnd;
                            if (startColumn > repeatColumnStart)
                            {
                                for (int repeatColumn = repeatColumnStart; repeatColumn <= lastRepeatColumn; repeatColumn++)
                                {
                                    AxisBand band = columns.FindByIndex(repeatColumn);
                                    if (band == null)
                                    {
                                        break;
                                    }
                                    if (repeatRegion == null)
                                    {
                                        repeatRegion = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
                                    }
                                    repeatRegion.Union(new System.Drawing.Rectangle(band.Start, bounds.Y, band.Size, bounds.Height));
                                    translate.Width += band.Size;
                                }
                            }
                        }
                        // The same walk over row segments collects a row region and adds up
                        // translate.Height.
                        if (repeatRowStart != -1 && sheetView.PrintInfo.CurrentPageIndex > 0)
                        {
                            int lastRepeatRow = repeatRowEnd == -1 ? endRow : repeatRowEnd;
                            if (startRow > repeatRowStart)
                            {
                                System.Drawing.Region rowRegion = null;
                                for (int repeatRow = repeatRowStart; repeatRow <= lastRepeatRow; repeatRow++)
                                {
                                    SheetSegment segment = rows.FindSegment(repeatRow);
                                    if (segment == null)
                                    {
                                        break;
                                    }
                                    if (rowRegion == null)
                                    {
                                        rowRegion = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
                                    }
                                    rowRegion.Union(new System.Drawing.Rectangle(bounds.X, segment.Origin, bounds.Width, segment.Size));
                                    translate.Height += segment.Size;
                                }
                                // When both columns and rows repeat, the two regions are
                                // intersected, leaving only the corner where they cross. When only
                                // rows repeat, the row region is used unchanged.
                                if (rowRegion != null)
                                {
                                    if (repeatRegion == null)
                                    {
                                        repeatRegion = rowRegion;
                                    }
                                    else
                                    {
                                        repeatRegion.Intersect(rowRegion);
                                        rowRegion.Dispose();
                                    }
                                }
                            }
                        }
                        if (repeatRegion != null)
                        {
                            g.SetClip(repeatRegion, CombineMode.Intersect);
                        }
                        // The translation is applied after the clip is set, and it is removed by
                        // the Restore below.
                        g.TranslateTransform((float)x, (float)y);
                        if (pdfGraphics != null)
                        {
                            // The PDF graphics gets its own clone of the region. Its clip bounds
                            // are then intersected with the page rectangle, so repeated shapes
                            // cannot run past the page.
                            pdfRepeatRegion = repeatRegion == null ? null : repeatRegion.Clone();
                            if (pdfRepeatRegion != null)
                            {
                                pdfGraphics.SetClip(pdfRepeatRegion, CombineMode.Intersect);
                            }
                            System.Drawing.RectangleF pdfClip = pdfGraphics.Clip.GetBounds(g);
                            pdfClip.Intersect(pageBounds);
                            pdfGraphics.SetClip(pdfClip);
                        }
                        ShapeAnchorData repeatData = this.CreatePrintRegion(sheetView, startAnchor, endAnchor, offsetX, offsetY, x, y, width, height, state);
                        if (pdfGraphics != null)
                        {
                            sheetView.RalraNo._shapeRenderer.Printer.PrintToPdf(pdfGraphics, ref repeatData, !state.IsGrayscale);
                        }
                        else
                        {
                            // Window output takes its colour flag from PrintInfo.ShowColor, while
                            // PDF output uses the inverse of IsGrayscale.
                            sheetView.RalraNo._shapeRenderer.Printer.PrintToWindow(wg, ref repeatData, sheetView.PrintInfo.ShowColor);
                        }
                        g.Restore(repeatState);
                        if (repeatPdfState != null)
                        {
                            ((FarPoint.Win.IBorderGraphics)pdfGraphics).Restore(repeatPdfState);
                        }
                    }
                }
                // The outer state is restored before the body pass. repeatRegion is kept so the
                // body pass can exclude it from the clip below.
                g.Restore(outerState);
                if (outerPdfState != null)
                {
                    ((FarPoint.Win.IBorderGraphics)pdfGraphics).Restore(outerPdfState);
                }

                bool bestFitRows = sheetView.PrintInfo.BestFitRows;
                // With best-fit rows or any zoom other than 1, the clip height is recomputed as
                // the sum of this area's row heights, each truncated to int; for example, 30.6 and
                // 20.4 add up to 50. A best-fit height cached in LayoutCache is used when present,
                // and must be a boxed float.
                if (bestFitRows || zoom != 1f)
                {
                    int totalHeight = 0;
                    System.Collections.Specialized.HybridDictionary rowHeights = null;
                    if (bestFitRows)
                    {
                        rowHeights = sheetView.RalraNo.LayoutCache.RowHeights[sheetIndex];
                    }
                    float rowHeight;
                    for (int r = startRow; r <= endRow; r++)
                    {
                        if (bestFitRows)
                        {
                            object cached = rowHeights[r];
                            rowHeight = cached != null ? (float)cached : sheetView.GetPreferredPrintRowHeight(g, r) * zoom;
                        }
                        else
                        {
                            rowHeight = SpreadView.ToPixels(sheetView.GetRowHeight(r) * zoom);
                        }
                        totalHeight += (int)rowHeight;
                    }
                    clip.Height = (float)totalHeight;
                    int firstRepeatRow = spread.LayoutCache.RepeatRowStart[sheetIndex];
                    int lastRepeatRow = spread.LayoutCache.RepeatRowEnd[sheetIndex];
                    // If all repeated rows lie above this page's first row, clip.Y is moved down
                    // by their heights, so the body clip starts below the repeated rows.
                    if (firstRepeatRow >= 0 && lastRepeatRow < startRow)
                    {
                        for (int r = firstRepeatRow; r <= lastRepeatRow; r++)
                        {
                            if (bestFitRows)
                            {
                                object cached = rowHeights[r];
                                rowHeight = cached != null ? (float)cached : sheetView.GetPreferredPrintRowHeight(g, r) * zoom;
                            }
                            else
                            {
                                rowHeight = SpreadView.ToPixels(sheetView.GetRowHeight(r) * zoom);
                            }
                            clip.Y += rowHeight;
                        }
                    }
                }

                bool bestFitColumns = sheetView.PrintInfo.BestFitCols;
                // Column widths are handled the same way using columnZoom. The X shift past
                // repeated columns applies only to the body column area and only left to right.
                if (bestFitColumns || columnZoom != 1f)
                {
                    int totalWidth = 0;
                    System.Collections.Specialized.HybridDictionary columnWidths = null;
                    if (bestFitColumns)
                    {
                        columnWidths = sheetView.RalraNo.LayoutCache.ColumnWidths[sheetIndex];
                    }
                    float columnWidth;
                    for (int c = startColumn; c <= endColumn; c++)
                    {
                        if (bestFitColumns)
                        {
                            object cached = columnWidths[c];
                            columnWidth = cached != null ? (float)cached : sheetView.GetPreferredPrintColumnWidth(g, c) * columnZoom;
                        }
                        else
                        {
                            columnWidth = SpreadView.ToPixels(sheetView.GetColumnWidth(c) * columnZoom);
                        }
                        totalWidth += (int)columnWidth;
                    }
                    clip.Width = (float)totalWidth;
                    if (columnArea >= 0 && !view.IsRightToLeft())
                    {
                        int firstRepeatColumn = spread.LayoutCache.RepeatColumnStart[sheetIndex];
                        int lastRepeatColumn = spread.LayoutCache.RepeatColumnEnd[sheetIndex];
                        if (firstRepeatColumn >= 0 && lastRepeatColumn < startColumn)
                        {
                            for (int c = firstRepeatColumn; c <= lastRepeatColumn; c++)
                            {
                                if (bestFitColumns)
                                {
                                    object cached = columnWidths[c];
                                    columnWidth = cached != null ? (float)cached : sheetView.GetPreferredPrintColumnWidth(g, c) * columnZoom;
                                }
                                else
                                {
                                    columnWidth = SpreadView.ToPixels(sheetView.GetColumnWidth(c) * columnZoom);
                                }
                                clip.X += columnWidth;
                            }
                        }
                    }
                }

                GraphicsState bodyState = g.Save();
                object bodyPdfState = pdfGraphics == null ? null : ((FarPoint.Win.IBorderGraphics)pdfGraphics).Save();
                g.SetClip(clip);
                if (bodyPdfState != null)
                {
                    pdfGraphics.SetClip(clip);
                }
                // The repeated block is excluded only from the screen graphics clip. The PDF clip
                // is trimmed separately below.
                if (repeatRegion != null)
                {
                    g.ExcludeClip(repeatRegion);
                }
                // The column footer area, extended down to the bottom of the page, is excluded so
                // body shapes do not draw over the footer.
                if (rowArea == 0 && sheetView.PrintInfo.IsColumnFooterPrinted(sheetView.ColumnFooterVisible))
                {
                    System.Drawing.RectangleF footer = sheetView.PrintInfo.ColumnFooterBounds;
                    footer.Offset(sheetView.PrintInfo.HorizontalCenter, sheetView.PrintInfo.VerticalCenter);
                    footer.Height = pageBounds.Bottom - footer.Y;
                    g.ExcludeClip(System.Drawing.Rectangle.Round(footer));
                }
                g.TranslateTransform((float)x, (float)y);
                // When a repeated region was used, the PDF clip is trimmed so it starts at the
                // first body row and column. For example, a clip at Y 0 with height 500 and a
                // first segment at origin 80 becomes Y 80 with height 420. The result is then
                // limited to the page rectangle.
                if (pdfRepeatRegion != null)
                {
                    System.Drawing.Region pdfClipRegion = pdfGraphics.Clip;
                    System.Drawing.RectangleF bodyClip = pdfClipRegion.GetBounds(g);
                    SheetSegment firstSegment = rows.FindSegment(startRow);
                    if (firstSegment != null && firstSegment.Origin > bodyClip.Y)
                    {
                        bodyClip.Height -= firstSegment.Origin - bodyClip.Y;
                        bodyClip.Y = (float)firstSegment.Origin;
                    }
                    AxisBand firstBand = columns.FindByIndex(startColumn);
                    if (firstBand != null && firstBand.Start > bodyClip.X)
                    {
                        bodyClip.Width -= firstBand.Start - bodyClip.X;
                        bodyClip.X = (float)firstBand.Start;
                    }
                    bodyClip.Intersect(pageBounds);
                    pdfGraphics.ResetClip();
                    pdfGraphics.SetClip(bodyClip);
                }
                else if (pdfGraphics != null && columnArea >= 0 && rowArea >= 0)
                {
                    pdfGraphics.SetClip(pageBounds);
                }

                // On later pages, a body whose start falls strictly inside the repeated range
                // starts just after that range. For example, repeated rows 2..4 with startRow 3
                // give bodyStartRow 5. A start of 0, or one at or before the repeat start, or one
                // past the repeat end, is left unchanged.
                if (sheetView.PrintInfo.CurrentPageIndex > 0)
                {
                    int bodyStartColumn = startColumn == 0 || startColumn > repeatColumnEnd || startColumn <= repeatColumnStart ? startColumn : repeatColumnEnd + 1;
                    int bodyStartRow = startRow == 0 || startRow > repeatRowEnd || startRow <= repeatRowStart ? startRow : repeatRowEnd + 1;
                    this.CalculatePrintAnchors(sheetView, state, bodyStartColumn, bodyStartRow, endColumn, endRow, out startAnchor, out endAnchor, out offsetX, out offsetY);
                }
                else
                {
                    this.CalculatePrintAnchors(sheetView, state, startColumn, startRow, endColumn, endRow, out startAnchor, out endAnchor, out offsetX, out offsetY);
                }

                // Body shapes are shifted by the size of the repeated block, with the X shift
                // negated right to left.
                if (view.IsRightToLeft())
                {
                    g.TranslateTransform((float)(-translate.Width), (float)translate.Height);
                }
                else
                {
                    g.TranslateTransform((float)translate.Width, (float)translate.Height);
                }
                if (bounds.Width > 0 && bounds.Height > 0)
                {
                    ShapeAnchorData bodyData = this.CreatePrintRegion(sheetView, startAnchor, endAnchor, offsetX, offsetY, x, y, width, height, state);
                    if (pdfGraphics != null)
                    {
                        sheetView.RalraNo._shapeRenderer.Printer.PrintToPdf(pdfGraphics, ref bodyData, !state.IsGrayscale);
                    }
                    else
                    {
                        sheetView.RalraNo._shapeRenderer.Printer.PrintToWindow(wg, ref bodyData, sheetView.PrintInfo.ShowColor);
                    }
                }
                // The opposite shift is applied before the body state is restored.
                if (view.IsRightToLeft())
                {
                    g.TranslateTransform((float)translate.Width, (float)(-translate.Height));
                }
                else
                {
                    g.TranslateTransform((float)(-translate.Width), (float)(-translate.Height));
                }
                g.Restore(bodyState);
                if (bodyPdfState != null)
                {
                    ((FarPoint.Win.IBorderGraphics)pdfGraphics).Restore(bodyPdfState);
                }
            }
        }
        // The state offsets and caches are restored so later cell painting does not see the last
        // area's values.
        state.firstRowOffset = savedRowOffset;
        state.firstColumnOffset = savedColumnOffset;
        state.rowCache = savedRowCache;
        state.columnCache = savedColumnCache;
    }

    /// <summary>
    /// Builds anchors from the top-left of startRow/startColumn to the far edge of
    /// endRow/endColumn; the end offsets are that column's width and that row's height in sheet
    /// units. offsetY and offsetX add up the pixel sizes of the visible rows and columns from the
    /// leading count up to, but not including, the start. Any that lie inside the repeat range are
    /// skipped; with repeat rows 2..2, a leading count of 1 and a start of 4, only rows 1 and 3
    /// count. With a repeat range of -1..-1, every row or column from index 0 up counts.
    /// </summary>
    private void CalculatePrintAnchors(FarPoint.Win.Spread.SheetView sheetView, CellPaintingContext state, int startColumn, int startRow, int endColumn, int endRow, out GrapeCity.Spreadsheet.Drawing.AnchorPoint startAnchor, out GrapeCity.Spreadsheet.Drawing.AnchorPoint endAnchor, out int offsetX, out int offsetY)
    {
        System.Drawing.Graphics g = state.Graphics;
        float zoom = state.ZoomFactorIncludeDpi;
        float columnZoom = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.DisplayFormulas ? zoom * 2f : zoom;
        startAnchor = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(startRow, 0d, startColumn, 0d);
        endAnchor = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(endRow, 0d, endColumn, 0d);
        endAnchor.ColumnOffset = (double)sheetView.GetColumnWidth(endColumn);
        endAnchor.RowOffset = (double)sheetView.GetRowHeightWithPreview(endRow);
        offsetX = 0;
        offsetY = 0;
        FarPoint.Win.Spread.RalraNo spread = sheetView.GetFirstOwner();
        int sheetIndex = spread.Sheets.IndexOf(sheetView);
        int firstRow = spread.LayoutCache.LeadingRowCount[sheetIndex];
        int repeatRowStart = spread.LayoutCache.RepeatRowStart[sheetIndex];
        int repeatRowEnd = spread.LayoutCache.RepeatRowEnd[sheetIndex];
        int firstColumn = spread.LayoutCache.LeadingColumnCount[sheetIndex];
        int repeatColumnStart = spread.LayoutCache.RepeatColumnStart[sheetIndex];
        int repeatColumnEnd = spread.LayoutCache.RepeatColumnEnd[sheetIndex];

        System.Collections.Specialized.HybridDictionary rowHeights = null;
        bool bestFitRows = sheetView.PrintInfo.BestFitRows;
        if (bestFitRows)
        {
            rowHeights = sheetView.RalraNo.LayoutCache.RowHeights[sheetIndex];
        }
        for (int row = firstRow; row < startRow; row++)
        {
            if (sheetView.GetRowVisible(row) && (row < repeatRowStart || row > repeatRowEnd))
            {
                if (bestFitRows)
                {
                    // A best-fit height cached in LayoutCache is used when present; otherwise the
                    // preferred print height is scaled by zoom. Each value is truncated to int
                    // before it is added.
                    offsetY += (int)(rowHeights[row] != null ? (float)rowHeights[row] : sheetView.GetPreferredPrintRowHeight(g, row) * zoom);
                }
                else
                {
                    offsetY += SpreadView.ToPixels(sheetView.GetRowHeightWithPreview(row) * zoom);
                }
            }
        }

        bool bestFitColumns = sheetView.PrintInfo.BestFitCols;
        System.Collections.Specialized.HybridDictionary columnWidths = null;
        if (bestFitColumns)
        {
            columnWidths = sheetView.RalraNo.LayoutCache.ColumnWidths[sheetIndex];
        }
        for (int column = firstColumn; column < startColumn; column++)
        {
            if (sheetView.GetColumnVisible(column) && (column < repeatColumnStart || column > repeatColumnEnd))
            {
                if (bestFitColumns)
                {
                    // Columns follow the same pattern. The non-best-fit branch scales by
                    // columnZoom, which is doubled while formulas are displayed.
                    offsetX += (int)(columnWidths[column] != null ? (float)columnWidths[column] : sheetView.GetPreferredPrintColumnWidth(g, column) * zoom);
                }
                else
                {
                    offsetX += SpreadView.ToPixels(sheetView.GetColumnWidth(column) * columnZoom);
                }
            }
        }
    }

    /// <summary>
    /// Packs one print region for the shape printer. The size limits come from the originalSize and
    /// baseSize fields, and the target from chartTarget. The resize anchor is passed only once
    /// _hasMoved is set. The pixel offsets travel in RowIndex (offsetX) and ColumnIndex (offsetY),
    /// and state travels in Extra, which may be null.
    /// </summary>
    private ShapeAnchorData CreatePrintRegion(FarPoint.Win.Spread.SheetView sheetView, GrapeCity.Spreadsheet.Drawing.AnchorPoint startAnchor, GrapeCity.Spreadsheet.Drawing.AnchorPoint endAnchor, int offsetX, int offsetY, int x, int y, int width, int height, CellPaintingContext state)
    {
        // IsPrintable is set when columns are best-fit or fitted to the page, IsVisible follows
        // best-fit rows, and Rotation carries PrintInfo.ShapeScale.
        return new ShapeAnchorData()
        {
            Owner = sheetView.Worksheet,
            MinimumSize = this.originalSize,
            MaximumSize = this.baseSize,
            LeftOffset = x,
            TopOffset = y,
            RightOffset = width,
            BottomOffset = height,
            StartAnchor = startAnchor,
            EndAnchor = endAnchor,
            ResizeMode = this._hasMoved ? this.resizeAnchor : default(GrapeCity.Spreadsheet.Drawing.ResizeAnchor),
            TargetShape = this.chartTarget,
            Rotation = sheetView.PrintInfo.ShapeScale,
            RowIndex = offsetX,
            ColumnIndex = offsetY,
            IsPrintable = sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.FitColumnsToPage,
            IsVisible = sheetView.PrintInfo.BestFitRows,
            Extra = state
        };
    }
}
