/*
 * Keeps connectors attached while shapes are resized, measures drawing objects and zoom on chart
 * sheets, drops editor references to objects that have left their worksheet, tracks the context
 * menu, and renders drawing objects when a sheet is printed. During a resize preview,
 * AutoLayoutConnectors takes each shape's connectors and lays them out again between the previewed
 * rectangles of their end shapes, flipping those shapes for the duration of the layout only.
 * RefreshOverlay calls ValidateReferences first, so the later edit-ending calls never work on
 * removed objects. For printing, ComputePrintAnchors turns a cell range into anchor points and
 * pixel offsets, CreatePrintContext packs them into a ShapeLayoutInfo, and RenderOneDrawingObject
 * draws with it onto either PDF or window graphics. PrintSheetPages changes the painter's BaseRow,
 * BaseColumn and layouts for each region and puts all four back at the end.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using GcSpread = GrapeCity.Spreadsheet;
using GcSpreadDrawing = GrapeCity.Spreadsheet.Drawing;
using GcWinSpread = GrapeCity.Spreadsheet.Win;
using GcDrawing = GrapeCity.Drawing;

internal sealed partial class ShapeEditor {
    #region private method
    /// <summary>
    /// Re-lays out the connectors attached to the given shapes while they are resized.
    /// </summary>
    private void AutoLayoutConnectors(SpreadView spreadView, int ri, int ci, GcSpread.Worksheet sheet, GcSpreadDrawing.DrawingObject[] drawingObjects, GcSpreadDrawing.DrawingObject drawingObject, GcSpreadDrawing.ResizeAnchor flipAnchor, GcDrawing.Size scale, bool isFlip)
    {
        // The drawing and the DisplayFormulas flag are read once and reused for every rectangle
        // query in both loops.
        var drawing = sheet.Drawing;
        var displayFormulas = sheet.View.DisplayFormulas;
        // The explicit cast requires dragTarget to be a Shape. Its Rotation is the reference angle
        // when a resize anchor is normalized for other root objects below.
        var preDrawing = (GcSpreadDrawing.Shape)dragTarget;
        for (var i = 0; i < drawingObjects.Length; i++)
        {
            // Only Shape exposes Connectors, so any other kind of drawing object gives null from
            // the as-cast and is skipped.
            var shape = drawingObjects[i] as GcSpreadDrawing.Shape;
            if (shape == null) continue;
            var connectors = shape.Connectors;
            var length = connectors.Length;
            for (var j = 0; j != length; ++j)
            {
                var connector = connectors[j];
                // Selected connectors are left as they are. Only unselected connectors that follow
                // their shapes are laid out again.
                if (connector.Selected)
                {
                    continue;
                }
                // A connector with neither end attached has no shape to follow, so it keeps its
                // position.
                if (!connector.IsBeginConnected() && !connector.IsEndConnected())
                {
                    continue;
                }
                // The connector is painted here and again after AutoLayout, which covers both its
                // old and its new position in every viewport.
                this.PaintObjectInViewports(spreadView, ri, ci, sheet, connectors[j], false, false);
                var beginShape = connector.BeginConnectedShape;
                var endShape = connector.EndConnectedShape;

                // A connector whose root group is selected but contains no selected child is
                // skipped. This test comes after the first repaint, so such a connector is still
                // painted once.
                var group = connectors[j].Root as GcSpreadDrawing.GroupShape;
                if (group != null && group.Selected && !group.ContainsSelectedChild()) continue;

                // p0 and p1 are the connector's current begin and end points. A side that is not
                // attached uses its point as a 1x1 rectangle further down.
                var cRect = drawing.GetRectangleFromAnchorPoints(null, connector, displayFormulas);
                drawing.GetConnectionLocation(connector, cRect, out var p0, out var p1);

                GcDrawing.Rectangle beginRect;
                GcDrawing.Rectangle endRect;
                // These flags record the temporary flips made for the preview so the same flips
                // can be repeated after AutoLayout.
                var flipV1 = false;
                var flipV2 = false;
                var flipH1 = false;
                var flipH2 = false;
                if (beginShape != null)
                {
                    // Anchor points belong to the root object, so the root's rectangle is measured
                    // first and the connected child is placed inside it by CalculateRect.
                    var rect = drawing.GetRectangleFromAnchorPoints(null, beginShape.Root, displayFormulas);
                    // On a chart sheet the root rectangle is moved to (0,0) before the child's
                    // rectangle is calculated from it.
                    if (sheet.Type == GcSpread.WorksheetType.ChartSheet) rect.Location = new GcDrawing.Point(0, 0);

                    var calcRect = beginShape.Root.CalculateRect(null, beginShape, rect, 1);
                    beginRect = calcRect;
                    if (beginShape.Selected)
                    {
                        // A selected end shape is being resized, so the connector is laid out
                        // against its preview rectangle instead of its stored one.
                        beginRect = sheet.Drawing.GetPreviewResizeRectangle(preDrawing, beginShape, calcRect, flipAnchor, scale, isFlip, true);
                        if (beginShape.ShowRotation)
                        {
                            // With rotation shown, the shape is flipped in each direction that
                            // ShouldFlipV or ShouldFlipH reports for the old size compared with
                            // the scaled size. Layout then sees the orientation the preview shows.
                            flipV1 = drawing.ShouldFlipV(flipAnchor, calcRect.Height, calcRect.Height * scale.Height, isFlip);
                            flipH1 = drawing.ShouldFlipH(flipAnchor, calcRect.Width, calcRect.Width * scale.Width, isFlip);
                            if (flipV1) drawing.FlipShape(beginShape, false);
                            if (flipH1) drawing.FlipShape(beginShape, true);
                        }
                    }
                    else if (beginShape.Root.Selected && drawingObjects[i].Parent == null)
                    {
                        // The drag anchor and scale are normalized by the angle between this root
                        // and the dragged shape. ApplyResizeDelta then grows the root rectangle by
                        // its size times the normalized scale; a width of 100 with svalue.Width
                        // 0.5 gives a delta of 50.
                        sheet.Drawing.NormalizeResizeAnchor(flipAnchor, scale, beginShape.Root.Rotation - preDrawing.Rotation, out GcSpreadDrawing.ResizeAnchor anchor, out GcDrawing.Size svalue);
                        ApplyResizeDelta(ref rect, anchor, (rect.Width * svalue.Width), (rect.Height * svalue.Height), false);
                        beginRect = beginShape.Root.CalculateRect(null, beginShape, rect, 1);
                    }
                }
                else
                {
                    // With no begin shape, a 1x1 rectangle at the connector's current begin point
                    // keeps that end where it is during layout.
                    beginRect = new GcDrawing.Rectangle(p0, new GcDrawing.Size(1, 1));
                }

                if (endShape != null)
                {
                    // This mirrors the begin-shape branch for the end side, with its own flip
                    // flags flipV2 and flipH2.
                    var rect = drawing.GetRectangleFromAnchorPoints(null, endShape.Root, displayFormulas);
                    if (sheet.Type == GcSpread.WorksheetType.ChartSheet) rect.Location = new GcDrawing.Point(0, 0);

                    var calcRect = endShape.Root.CalculateRect(null, endShape, rect, 1);
                    endRect = calcRect;
                    if (endShape.Selected)
                    {
                        endRect = sheet.Drawing.GetPreviewResizeRectangle(preDrawing, endShape, calcRect, flipAnchor, scale, isFlip, true);
                        if (endShape.ShowRotation)
                        {
                            flipV2 = drawing.ShouldFlipV(flipAnchor, calcRect.Height, calcRect.Height * scale.Height, isFlip);
                            flipH2 = drawing.ShouldFlipH(flipAnchor, calcRect.Width, calcRect.Width * scale.Width, isFlip);
                            if (flipV2) drawing.FlipShape(endShape, false);
                            if (flipH2) drawing.FlipShape(endShape, true);
                        }
                    }
                    else if (endShape.Root.Selected && drawingObjects[i].Parent == null)
                    {
                        sheet.Drawing.NormalizeResizeAnchor(flipAnchor, scale, endShape.Root.Rotation - preDrawing.Rotation, out GcSpreadDrawing.ResizeAnchor anchor, out GcDrawing.Size svalue);
                        ApplyResizeDelta(ref rect, anchor, (rect.Width * svalue.Width), (rect.Height * svalue.Height), false);
                        endRect = endShape.Root.CalculateRect(null, endShape, rect, 1);
                    }
                }
                else
                {
                    // With no end shape, the end is held at its current point p1 in the same way.
                    endRect = new GcDrawing.Rectangle(p1, new GcDrawing.Size(1, 1));
                }

                // The connector is laid out between the two rectangles found above, both
                // preview-adjusted where their shapes are affected by the resize.
                connectors[j].AutoLayout(beginRect, endRect, true, true, displayFormulas, true);

                this.PaintObjectInViewports(spreadView, ri, ci, sheet, connectors[j], false, false);
                // Each temporary flip made before AutoLayout is applied again from the saved
                // flags, so the preview flip is not left on the shape.
                if (beginShape != null && beginShape.ShowRotation)
                {
                    if (flipV1) drawing.FlipShape(beginShape, false);
                    if (flipH1) drawing.FlipShape(beginShape, true);
                }
                if (endShape != null && endShape.ShowRotation)
                {
                    if (flipV2) drawing.FlipShape(endShape, false);
                    if (flipH2) drawing.FlipShape(endShape, true);
                }
            }
        }
    }
    /// <summary>
    /// Only a chart sheet with ZoomToFit gets the paper zoom times the owner's effective zoom, for
    /// example 0.5 × 1.25 = 0.625. Every other sheet uses the view's horizontal scale alone.
    /// </summary>
    internal float GetZoomScale(GcSpread.Worksheet worksheet, SpreadView spreadView, int ri, int ci)
    {
        float factor;
        if (worksheet.Type == GcSpread.WorksheetType.ChartSheet && worksheet.View.ZoomToFit)
        {
            factor = ((float)ShapeResolver.PaperZoomFactor(worksheet, ri, ci) * spreadView.Owner.EffectiveZoomFactor);
        }
        else
        {
            factor = spreadView.ScaleDimensionX;
        }
        return factor;
    }
    /// <summary>Gets the rectangle of a drawing object; on page sheets it is measured on the paper.</summary>
    internal GcDrawing.Rectangle GetObjectRectangle(SpreadView spreadView, int ri, int ci, GcDrawing.IDrawingContext context, GcSpreadDrawing.DrawingObject drawingObject, GcSpread.Worksheet sheet, bool displayFormulas, bool normalize = true, double zoomFactor = 1)
    {
        // On a chart sheet, drawing[0] is cast to the composite paper shape, and every other
        // object is measured relative to the paper's anchor rectangle.
        if (sheet.Type == GcSpread.WorksheetType.ChartSheet)
        {
            var drawing = sheet.Drawing;
            var paper = (GcSpreadDrawing.ICompositeShape)drawing[0];
            var anchorPoints = ShapeResolver.PaperAnchorPoint(sheet, ri, ci);
            var sheetZoomFactor = GetZoomScale(sheet, spreadView, ri, ci);
            // If the requested zoom differs from the sheet's, the paper rectangle is rescaled by
            // their ratio. A requested zoom of 1 against a sheet zoom of 0.625 scales it by 1.6.
            if (zoomFactor != sheetZoomFactor)
            {
                var rate = zoomFactor / sheetZoomFactor;
                anchorPoints.Scale(rate, rate);
            }
            // The paper itself returns its anchor rectangle directly. Any other object is placed
            // inside that rectangle by the paper's CalculateRect.
            if (drawingObject != paper) return paper.CalculateRect(context, drawingObject, anchorPoints, zoomFactor);
            else return anchorPoints;
        }
        return sheet.Drawing.GetRectangleFromAnchorPoints(context, drawingObject, displayFormulas, normalize, zoomFactor);
    }
    /// <summary>Drops references to drawing objects that are no longer part of a worksheet.</summary>
    private void ValidateReferences(SpreadView spreadView, GcSpread.Worksheet sheet)
    {
        // Each reference is checked by whether its object, or for hover and drag its root, still
        // has a WorksheetDrawing. Clearing the active object also clears the adjust handle.
        if (ActiveDrawingObject != null)
        {
            if (ActiveDrawingObject.WorksheetDrawing == null)
            {
                ActiveDrawingObject = null;
                adjustHandle = null;
            }
        }

        if (hoverObject != null)
        {
            if (hoverObject.Root.WorksheetDrawing == null)
            {
                // A hover object that has been removed ends editing here; the field itself is not
                // cleared directly.
                EndEditing();
            }
        }

        if (dragTarget != null)
        {
            if (dragTarget.Root.WorksheetDrawing == null)
            {
                // If the dragged object has been removed, the interaction is cancelled and mouse
                // capture is released, so no later mouse move works on a detached object.
                CurrentInteraction = ShapeInteraction.None;
                spread.Capture = false;
                dragTarget = null;
            }
        }
        if (ActiveDrawingObject == null)
        {
            // resizeAnchor2 is reset whenever no object is active, whether it was just cleared or
            // was already null.
            resizeAnchor2 = 0;

        }
        if (adjustHandle != null)
        {
            // A handle is dropped when it has no shape, or when its shape no longer belongs to a
            // worksheet drawing.
            if (adjustHandle.Shape == null || adjustHandle.Shape.WorksheetDrawing == null)
            {
                adjustHandle = null;
            }
        }
        if (selectedShape != null && selectedShape.WorksheetDrawing == null)
        {
            selectedShape = null;
        }
    }
    #endregion
    #region internal method
    /// <summary>Drops stale references and ends pending edits before the drawing layer is refreshed.</summary>
    internal void RefreshOverlay(SpreadView spreadView, GcSpread.Worksheet sheet, bool onMouse, bool updateConnector = true)
    {
        // Validation runs first, so the edit-ending calls that follow never reach a removed
        // object.
        ValidateReferences(spreadView, sheet);
        // A pending text edit is ended. Only when there is none, but some other update is pending,
        // is the editing shape cleared.
        if (IsPendingUpdate)
            EndTextEdit(spreadView, false);
        else if (HasPendingUpdate)
            ClearEditingShape();

        // Formula editing is ended only when the refresh is not caused by the mouse.
        if (!onMouse && IsFormulaEditing)
            EndFormulaEdit(spreadView, false);
        if (ActiveDrawingObject != null)
            ClearActiveObject(spreadView, sheet, ActiveRow, ActiveColumn);
        // Rectangle selection is ended only when connectors are to be updated and text editing is
        // allowed.
        if (updateConnector && AllowsTextEdit)
            EndRectangleSelection(true);
    }

    /// <summary>
    /// Shows a context menu and marks the interaction as context menu mode
    /// </summary>
    /// <param name="menuStrip"></param>
    internal void ShowContextMenu(ContextMenuStrip menuStrip, System.Windows.Forms.Control control, System.Drawing.Point location)
    {
        // The Closed handler sets CurrentInteraction back to None when the menu goes away.
        menuStrip.Closed += OnContextMenuClosed;
        menuStrip.Show(control, location);
        menuStrip.Focus();
        // ContextMenuStrip.Show returns at once, so the mode is set while the menu is still open.
        CurrentInteraction = ShapeInteraction.ContextMenu;
    }

    /// <summary>
    /// Reset draw mode to default
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
    {
        // Every close reason returns the editor to no interaction.
        CurrentInteraction = ShapeInteraction.None;
    }

    /// <summary>
    /// Prints the drawing objects of the sheet onto the printable area of the page
    /// </summary>
    internal void PrintSheetDrawings(SpreadCellPainter spreadView, FarPoint.PDF.PdfGraphics pdfGraphics, SheetView activeSheet)
    {
        int x;
        int y;
        int w;
        int h;

        // The sheet's spread is used here only for its RightToLeft setting.
        var sp = activeSheet.RalraNo;
        var anm = (GcWinSpread.SpreadWindowGraphics)spreadView.WindowGraphics;
        int ri = 0;
        int ci = 0;

        // Right-to-left pages subtract the header offset from the printable X, and left-to-right
        // pages add it. X 50 with offset 10 gives 40 or 60.
        if (sp.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
        {
            x = SpreadView.RoundToInt(activeSheet.PrintInfo.PrintableBounds.X - activeSheet.PrintInfo.HeaderOffset);
        }
        else
        {
            x = SpreadView.RoundToInt(activeSheet.PrintInfo.PrintableBounds.X + activeSheet.PrintInfo.HeaderOffset);
        }

        w = SpreadView.RoundToInt(activeSheet.PrintInfo.PrintableBounds.Width);
        y = SpreadView.RoundToInt(activeSheet.PrintInfo.PrintableBounds.Y + activeSheet.PrintInfo.FooterOffset);
        h = SpreadView.RoundToInt(activeSheet.PrintInfo.PrintableBounds.Height);

        // The range starts at the origin anchor, and the end anchor's offsets carry the printable
        // width and height in pixels.
        GcSpreadDrawing.AnchorPoint startPoint = GcSpreadDrawing.AnchorPoint.Origin;
        GcSpreadDrawing.AnchorPoint endPoint = new GcSpreadDrawing.AnchorPoint(-1, 0, -1, 0);
        endPoint.ColumnOffset = w;
        endPoint.RowOffset = h;
        // An empty printable area renders nothing.
        if (w > 0 && h > 0)
        {
            var drawInfo = CreatePrintContext(activeSheet, startPoint, endPoint, ri, ci, x, y, w, h, null);
            // Scale is forced to 1 after CreatePrintContext has set it to the printing zoom
            // factor.
            drawInfo.Scale = 1f;
            if (pdfGraphics != null)
            {
                // Grayscale printing turns colour off on the PDF graphics and for the renderer
                // alike.
                var showColor = !spreadView.IsGrayscale;
                pdfGraphics.ShowColor = showColor;
                activeSheet.RalraNo.AnnotationHandler.History.RenderOneDrawingObject(pdfGraphics, ref drawInfo, showColor);
            }
            else
            {
                activeSheet.RalraNo.AnnotationHandler.History.RenderOneDrawingObject(anm, ref drawInfo, !spreadView.IsGrayscale);
            }
        }
    }

    /// <summary>
    /// Prints the drawing objects of each header and cell region of the current page
    /// </summary>
    internal void PrintSheetPages(SpreadCellPainter spreadView, FarPoint.PDF.PdfGraphics pdfGraphics, SpreadView view, RowSegmentList vertPageSpan, ColumnSegmentList horizPageSpan, SheetView activeSheet, Rectangle[,] drawRects)
    {
        int x, y, w, h;
        int startRow = 0, startCol = 0;
        GcSpreadDrawing.AnchorPoint startPoint, endPoint;

        var g = spreadView.Graphics;
        // Column widths are measured with double the zoom when formulas are displayed. Row heights
        // always use the plain zoom.
        var zoomFactor = spreadView.ZoomFactorIncludeDpi;
        var drawingZoomFactor = activeSheet.Worksheet.View.DisplayFormulas ? zoomFactor * 2 : zoomFactor;
        var anm = (GcWinSpread.SpreadWindowGraphics)spreadView.WindowGraphics;
        // Both lists are indexed by the current page. The first is used for region heights and the
        // second for region widths.
        var colHeaderSizesInPoints = view.Owner.GetPageEnds(activeSheet, false, false);
        var rowHeaderSizesInPoints = view.Owner.GetPageEnds(activeSheet, true, false);


        var sheet = activeSheet.GetFirstOwnerSpread();
        var index = sheet.Sheets.IndexOf(activeSheet);
        // The painter's base row, base column and both layouts are changed inside the loops and
        // restored after them.
        var oldStartHorizRegion = spreadView.BaseRow;
        var oldStartVertRegion = spreadView.BaseColumn;
        var oldHorizPageSpan = spreadView.ColumnLayout;
        var oldVertPageSpan = spreadView.RowLayout;

        // Column print layouts are measured with the secondary graphics when there is one, and
        // with the main graphics otherwise.
        var startRegionGraphics = spreadView.SecondaryGraphics ?? g;
        // i and j each take -1 and 0, so four regions are printed. Adding 1 to each gives its cell
        // in drawRects.
        for (int i = -1; i < 1; i++)
        {
            spreadView.BaseColumn = i;
            spreadView.ColumnLayout = view.GetColumnPrintLayout(spreadView, startRegionGraphics, activeSheet, i);

            for (int j = -1; j < 1; j++)
            {
                spreadView.BaseRow = j;
                spreadView.RowLayout = view.GetRowPrintLayout(spreadView, activeSheet, j);

                startRow = 0;
                startCol = 0;
                // The region's pixel rectangle for this pass comes from drawRects.
                var previewRegion = drawRects[j + 1, i + 1];
                x = previewRegion.X;
                y = previewRegion.Y;
                w = previewRegion.Width;
                h = previewRegion.Height;

                // A region with no width or height is skipped, so nothing is saved or clipped for
                // it.
                if (w > 0 && h > 0)
                {
                    var rect = new Rectangle(x, y, w, h);
                    var fRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);

                    // For i = 0 the clip width becomes the page's width. In right-to-left layout X
                    // moves so the right edge stays put: right 500 with width 300 gives X 200.
                    if (i == 0)
                    {
                        if (view.IsRightToLeftLayout())
                        {
                            fRect.X = fRect.Right - (int)rowHeaderSizesInPoints[activeSheet.PrintInfo.currentPageIndex];
                        }
                        fRect.Width = (int)rowHeaderSizesInPoints[activeSheet.PrintInfo.currentPageIndex];
                    }
                    // For j = 0 the clip height becomes the page's height, less the column footer
                    // when one is printed.
                    if (j == 0)
                    {
                        fRect.Height = colHeaderSizesInPoints[activeSheet.PrintInfo.currentPageIndex];
                        if (activeSheet.PrintInfo.GetColumnFooterVisible(activeSheet.ColumnFooterVisible))
                        {
                            fRect.Height -= activeSheet.PrintInfo.ColumnFooterBounds.Height;
                        }
                    }
                    // For index -1 the range starts at 0 and ends at the PageState value capped by
                    // the sheet count, minus one. A value of 3 with 10 columns ends at column 2.
                    // For index 0 the range comes from the current page's print session.
                    var suggestInColumn = i == -1 ? 0 : activeSheet.PrintInfo.printSession[activeSheet.PrintInfo.currentPageIndex].StartColumn;
                    var suggestInRow = j == -1 ? 0 : activeSheet.PrintInfo.printSession[activeSheet.PrintInfo.currentPageIndex].StartRow;
                    int suggestOutColumn = i == -1 ? Math.Min((sheet.PageState.RowHeights[index]), activeSheet.ColumnCount) - 1 : activeSheet.PrintInfo.printSession[activeSheet.PrintInfo.currentPageIndex].EndColumn;
                    int suggestOutRow = j == -1 ? Math.Min((sheet.PageState.ColumnWidths[index]), activeSheet.RowCount) - 1 : activeSheet.PrintInfo.printSession[activeSheet.PrintInfo.currentPageIndex].EndRow;
                    // PageState supplies the repeated range, with -1 for none. A set start is
                    // raised to at least the limit used for the -1 region.
                    int preInColumn = sheet.PageState.RowBreaks[index];
                    if (preInColumn >= 0) preInColumn = Math.Max(preInColumn, sheet.PageState.RowHeights[index]);
                    int preInRow = sheet.PageState.RowStarts[index];
                    if (preInRow >= 0) preInRow = Math.Max(preInRow, sheet.PageState.ColumnWidths[index]);
                    int preOutColumn = sheet.PageState.ColumnBreaks[index];
                    int preOutRow = sheet.PageState.ColumnStarts[index];

                    // This collects the width of the repeated columns and the height of the
                    // repeated rows. The page body is later moved by these amounts.
                    GcDrawing.Size cumulativeFloatingUsed = new GcDrawing.Size();
                    Region activeClippingRegion = null;
                    Region overflowClippingRegion = null;
                    System.Drawing.RectangleF printRect = System.Drawing.RectangleF.Empty;

                    // printRect is the printable bounds moved by the header and footer offsets and
                    // sized to the current page.
                    printRect = activeSheet.PrintInfo.PrintableBounds;
                    printRect.Offset(activeSheet.PrintInfo.HeaderOffset, activeSheet.PrintInfo.FooterOffset);
                    printRect.Width = rowHeaderSizesInPoints[activeSheet.PrintInfo.currentPageIndex];
                    printRect.Height = colHeaderSizesInPoints[activeSheet.PrintInfo.currentPageIndex];
                    // A body region on a page of zero width or height is skipped before any
                    // graphics state is saved.
                    if ((i >= 0 && printRect.Width == 0.0f) || (j >= 0 && printRect.Height == 0.0f))
                    {
                        continue;
                    }

                    // Both graphics states are saved before clipping to the region and are
                    // restored after the repeated block.
                    var oldGState = g.Save();
                    var oldPdfGState = (pdfGraphics == null) ? null : ((IBorderGraphics)pdfGraphics).Save();

                    g.SetClip(fRect);
                    if (oldPdfGState != null)
                        pdfGraphics.SetClip(fRect);

                    if (j == 0 && activeSheet.ColumnFooter.Visible) printRect.Height -= activeSheet.PrintInfo.ColumnFooterBounds.Height;

                    // A printed border takes one pixel off the clip's width and height.
                    if (activeSheet.PrintInfo.ShowBorder) { printRect.Width -= 1; printRect.Height -= 1; }
                    // repeated rows or columns start this page
                    if ((preInColumn != -1 && horizPageSpan[0].Index == preInColumn) ||
                        (preInRow != -1 && vertPageSpan[0].Origin == preInRow))
                    {
                        // When repeated rows or columns start the page, they are drawn first with
                        // their own anchors and clip.
                        if (rect.Width > 0 && rect.Height > 0)
                        {
                            var oldState = g.Save();
                            var oldOverflowState = (pdfGraphics == null) ? null : ((IBorderGraphics)pdfGraphics).Save();
                            int drawStartColumn, drawEndColumn, drawStartRow, drawEndRow;

                            drawStartColumn = preInColumn;
                            drawEndColumn = (preOutColumn == -1) ? suggestOutColumn : preOutColumn;

                            drawStartRow = preInRow;
                            drawEndRow = (preOutRow == -1) ? suggestOutRow : preOutRow;
                            // If the page starts past the repeated start, the repeated range is
                            // drawn. Otherwise the page's own range is used. With repeated columns
                            // 0–1 and the page starting at column 5, columns 0 to 1 are drawn.
                            if (suggestInColumn > drawStartColumn && preInColumn != -1)
                            {
                                drawStartColumn = preInColumn;
                                drawEndColumn = (preOutColumn == -1) ? suggestOutColumn : preOutColumn;
                            }
                            else
                            {
                                drawStartColumn = suggestInColumn;
                                drawEndColumn = suggestOutColumn;
                            }

                            if (suggestInRow > drawStartRow && preInRow != -1)
                            {
                                drawStartRow = preInRow;
                                drawEndRow = (preOutRow == -1) ? suggestOutRow : preOutRow;
                            }
                            else
                            {
                                drawStartRow = suggestInRow;
                                drawEndRow = suggestOutRow;
                            }

                            // Anchors and pixel start offsets are computed for the range chosen
                            // above.
                            ComputePrintAnchors(activeSheet, spreadView, drawStartColumn, drawStartRow, drawEndColumn, drawEndRow, out startPoint, out endPoint, out startCol, out startRow);
                            activeClippingRegion = null;
                            // collect the repeated columns
                            if (preInColumn != -1 && activeSheet.PrintInfo.currentPageIndex > 0)
                            {

                                drawStartColumn = preInColumn;
                                int drawStartColM = (preOutColumn == -1) ? suggestOutColumn : preOutColumn;
                                drawEndColumn = drawStartColM;


                                if (suggestInColumn > drawStartColumn)
                                {
                                    for (int counter = drawStartColumn; counter <= drawEndColumn; ++counter)
                                    {
                                        var cwpos = horizPageSpan.GetSegment(counter);
                                        if (cwpos == null) break;
                                        if (null == activeClippingRegion) activeClippingRegion = new Region(Rectangle.Empty);
                                        activeClippingRegion.Union(new Rectangle(cwpos.Start, rect.Y, cwpos.Width, rect.Height));
                                        cumulativeFloatingUsed.Width += cwpos.Width;
                                    }

                                }
                            }
                            // collect the repeated rows
                            if (preInRow != -1 && activeSheet.PrintInfo.currentPageIndex > 0)
                            {
                                drawStartRow = preInRow;
                                int drawStartRowM = (preOutRow == -1) ? suggestOutRow : preOutRow;
                                drawEndRow = drawStartRowM;


                                if (suggestInRow > drawStartRow)
                                {
                                    Region heightRegion = null;
                                    for (int counter = drawStartRow; counter <= drawEndRow; ++counter)
                                    {
                                        var rwpos = vertPageSpan.GetSegment(counter);
                                        if (rwpos == null) break;
                                        if (null == heightRegion) heightRegion = new Region(Rectangle.Empty);
                                        heightRegion.Union(new Rectangle(rect.X, rwpos.Start, rect.Width, rwpos.Count));
                                        cumulativeFloatingUsed.Height += rwpos.Count;
                                    }
                                    // If repeated columns were also collected, the two regions are
                                    // intersected and the row region is disposed. Otherwise the
                                    // row region becomes the clip on its own.
                                    if (heightRegion != null)
                                    {
                                        if (null == activeClippingRegion) activeClippingRegion = heightRegion;
                                        else
                                        {
                                            activeClippingRegion.Intersect(heightRegion);
                                            heightRegion.Dispose();
                                        }

                                        heightRegion = null;
                                    }
                                }
                            }

                            if (activeClippingRegion != null)
                            {
                                // The repeated area is combined with the region clip by
                                // intersection, so drawing stays inside both.
                                g.SetClip(activeClippingRegion, CombineMode.Intersect);
                            }

                            // Drawing coordinates are moved to the region origin.
                            g.TranslateTransform(x, y);
                            if (pdfGraphics != null)
                            {
                                // The PDF graphics receives its own clone of the region. Its clip
                                // bounds are then cut to printRect and set again as a rectangle.
                                overflowClippingRegion = (activeClippingRegion == null) ? null : activeClippingRegion.Clone();
                                if (overflowClippingRegion != null)
                                    pdfGraphics.SetClip(overflowClippingRegion, CombineMode.Intersect);
                                var geometry = pdfGraphics.Clip.GetBounds(g);
                                geometry.Intersect(printRect);
                                pdfGraphics.SetClip(geometry);
                            }
                            var currentShapesInfo = CreatePrintContext(activeSheet, startPoint, endPoint, startCol, startRow, x, y, w, h, spreadView);

                            if (pdfGraphics != null)
                                activeSheet.RalraNo.AnnotationHandler.History.RenderOneDrawingObject(pdfGraphics, ref currentShapesInfo, !spreadView.IsGrayscale);
                            else
                                activeSheet.RalraNo.AnnotationHandler.History.RenderOneDrawingObject(anm, ref currentShapesInfo, activeSheet.PrintInfo.ShowColor);
                            // The repeated-block state is restored before the outer state, in the
                            // reverse order of the saves.
                            g.Restore(oldState);

                            if (oldOverflowState != null)
                                ((IBorderGraphics)pdfGraphics).Restore(oldOverflowState);
                        }
                    }
                    // to restore save state
                    g.Restore(oldGState);
                    if (oldPdfGState != null)
                        ((IBorderGraphics)pdfGraphics).Restore(oldPdfGState);

                    // With best fit or a zoom other than 1, the clip height is recomputed as the
                    // sum of the page's row heights. Cached best-fit heights are taken as they
                    // are, and the rest are scaled: a row of 20 at zoom 1.5 counts 30.
                    var isBestFitRows = activeSheet.PrintInfo.BestFitRows;
                    if (isBestFitRows || zoomFactor != 1)
                    {
                        int cumulativeRowsHeight = 0;

                        HybridDictionary itemsCumulativeRowsHeight = null;
                        if (isBestFitRows)
                            itemsCumulativeRowsHeight = activeSheet.RalraNo.PageState.ColumnDictionaries[index];
                        for (int currentRow = suggestInRow; currentRow <= suggestOutRow; currentRow++)
                        {
                            float preferredRowHeight;
                            if (isBestFitRows)
                            {
                                var cumulativeRowHeight = itemsCumulativeRowsHeight[currentRow];
                                preferredRowHeight = (cumulativeRowHeight != null) ? (float)cumulativeRowHeight :
                                    activeSheet.GetPreferredPrintRowHeight(g, currentRow) * zoomFactor;
                            }
                            else
                            {
                                int rowHeight = activeSheet.GetRowHeight(currentRow);
                                preferredRowHeight = SpreadView.RoundToInt(rowHeight * zoomFactor);
                            }
                            cumulativeRowsHeight += (int)preferredRowHeight;
                        }
                        fRect.Height = cumulativeRowsHeight;
                        // When a repeated row range lies before the page's first row, its heights
                        // move the clip's top down.
                        int tmpR1 = sheet.PageState.RowStarts[index];
                        int tmpR2 = sheet.PageState.ColumnStarts[index];
                        if (tmpR1 >= 0 && tmpR2 < suggestInRow)
                        {
                            for (int k = tmpR1; k <= tmpR2; k++)
                            {
                                float itemHeight;
                                if (isBestFitRows)
                                {
                                    var cumulativeRowHeight = itemsCumulativeRowsHeight[k];
                                    itemHeight = (cumulativeRowHeight != null) ? (float)cumulativeRowHeight :
                                        activeSheet.GetPreferredPrintRowHeight(g, k) * zoomFactor;
                                }
                                else
                                {
                                    int rowHeight = activeSheet.GetRowHeight(k);
                                    itemHeight = SpreadView.RoundToInt(rowHeight * zoomFactor);
                                }
                                fRect.Y += itemHeight;
                            }
                        }
                    }
                    // Column widths are summed the same way with the column zoom, which is doubled
                    // when formulas are displayed.
                    var isBestFitCols = activeSheet.PrintInfo.BestFitCols;
                    if (isBestFitCols || drawingZoomFactor != 1)
                    {
                        int columnsWidth = 0;

                        HybridDictionary itemsCalculateRowHeader = null;
                        if (isBestFitCols)
                            itemsCalculateRowHeader = activeSheet.RalraNo.PageState.RowDictionaries[index];
                        for (int currentCol = suggestInColumn; currentCol <= suggestOutColumn; currentCol++)
                        {
                            float preferredColumnWidth;
                            if (isBestFitCols)
                            {
                                var cumulativeColHeight = itemsCalculateRowHeader[currentCol];
                                preferredColumnWidth = (cumulativeColHeight != null) ? (float)cumulativeColHeight :
                                    activeSheet.GetPreferredPrintColumnWidth(g, currentCol) * drawingZoomFactor;
                            }
                            else
                            {
                                int columnWidth = activeSheet.GetColumnWidth(currentCol);
                                preferredColumnWidth = SpreadView.RoundToInt(columnWidth * drawingZoomFactor);
                            }
                            columnsWidth += (int)preferredColumnWidth;
                        }
                        fRect.Width = columnsWidth;

                        // The clip's X is moved past earlier repeated columns only for i >= 0 in
                        // left-to-right layout.
                        if (i >= 0 && !view.IsRightToLeftLayout())
                        {
                            int tmpR1 = sheet.PageState.RowBreaks[index];
                            int tmpR2 = sheet.PageState.ColumnBreaks[index];
                            if (tmpR1 >= 0 && tmpR2 < suggestInColumn)
                            {
                                for (int k = tmpR1; k <= tmpR2; k++)
                                {
                                    float itemCalculateRowWidth;
                                    if (isBestFitCols)
                                    {
                                        var cumulativeColHeight = itemsCalculateRowHeader[k];
                                        itemCalculateRowWidth = (cumulativeColHeight != null) ? (float)cumulativeColHeight :
                                            activeSheet.GetPreferredPrintColumnWidth(g, k) * drawingZoomFactor;
                                    }
                                    else
                                    {
                                        int columnWidth = activeSheet.GetColumnWidth(k);
                                        itemCalculateRowWidth = SpreadView.RoundToInt(columnWidth * drawingZoomFactor);
                                    }
                                    fRect.X += itemCalculateRowWidth;
                                }
                            }
                        }
                    }

                    // The body region gets a fresh save and clip. The repeated area is then
                    // excluded, so the body does not draw over it.
                    var saveState = g.Save();
                    var oldOverFlowState = (pdfGraphics == null) ? null : ((IBorderGraphics)pdfGraphics).Save();

                    g.SetClip(fRect);
                    if (oldOverFlowState != null) pdfGraphics.SetClip(fRect);
                    // exclude the repeated region
                    if (activeClippingRegion != null)
                    {
                        g.ExcludeClip(activeClippingRegion);
                    }
                    // exclude the column footer area
                    if (j == 0 && activeSheet.PrintInfo.GetColumnFooterVisible(activeSheet.ColumnFooterVisible))
                    {
                        // The excluded footer area runs from the footer's top down to the bottom
                        // of printRect.
                        System.Drawing.RectangleF rcCOlFooter = activeSheet.PrintInfo.ColumnFooterBounds;
                        rcCOlFooter.Offset(activeSheet.PrintInfo.HeaderOffset, activeSheet.PrintInfo.FooterOffset);
                        rcCOlFooter.Height = printRect.Bottom - rcCOlFooter.Y;
                        g.ExcludeClip(Rectangle.Round(rcCOlFooter));
                    }

                    g.TranslateTransform(x, y);

                    // When a repeated-area clip was set on the PDF, its bounds are cut to start at
                    // the page's first row and column. Clip Y 10 with the row starting at 30 gives
                    // Y 30 and a height 20 smaller.
                    if (overflowClippingRegion != null)
                    {
                        Region clipRegion = pdfGraphics.Clip;
                        System.Drawing.RectangleF newRect = clipRegion.GetBounds(g);

                        var rowPageSpan = vertPageSpan.GetSegment(suggestInRow);
                        if (rowPageSpan != null && rowPageSpan.Start > newRect.Y)
                        {
                            newRect.Height -= (rowPageSpan.Start) - newRect.Y;
                            newRect.Y = rowPageSpan.Start;
                        }

                        var colPageSpan = horizPageSpan.GetSegment(suggestInColumn);
                        if (colPageSpan != null && colPageSpan.Start > newRect.X)
                        {
                            newRect.Width -= (colPageSpan.Start) - newRect.X;
                            newRect.X = colPageSpan.Start;
                        }

                        newRect.Intersect(printRect);
                        pdfGraphics.ResetClip();
                        pdfGraphics.SetClip(newRect);
                    }
                    else if (pdfGraphics != null && i >= 0 && j >= 0)
                        pdfGraphics.SetClip(printRect);

                    // On later pages a start inside the repeated range moves past it. With
                    // repeated 0–1 and a suggested start of 1, none of the three tests hold, so
                    // the start becomes 2.
                    if (activeSheet.PrintInfo.currentPageIndex > 0)
                    {
                        ComputePrintAnchors(activeSheet, spreadView, (suggestInColumn == 0 ||
                            suggestInColumn > preOutColumn || suggestInColumn <= preInColumn) ?
                            suggestInColumn : (preOutColumn + 1), (suggestInRow == 0 || suggestInRow > preOutRow || suggestInRow <= preInRow) ?
                            suggestInRow : (preOutRow + 1), suggestOutColumn, suggestOutRow, out startPoint, out endPoint, out startCol, out startRow);
                    }
                    else
                    {
                        ComputePrintAnchors(activeSheet, spreadView, suggestInColumn, suggestInRow, suggestOutColumn, suggestOutRow, out startPoint, out endPoint, out startCol, out startRow);
                    }

                    // The body is moved past the repeated columns and rows, with the horizontal
                    // shift negated for right-to-left. The move is undone after rendering.
                    if (view.IsRightToLeftLayout()) g.TranslateTransform((float)-cumulativeFloatingUsed.Width, (float)cumulativeFloatingUsed.Height);
                    else g.TranslateTransform((float)cumulativeFloatingUsed.Width, (float)cumulativeFloatingUsed.Height);
                    if (rect.Width > 0 && rect.Height > 0)
                    {
                        var currentShapeInfo = CreatePrintContext(activeSheet, startPoint, endPoint, startCol, startRow, x, y, w, h, spreadView);

                        if (pdfGraphics != null)
                            activeSheet.RalraNo.AnnotationHandler.History.RenderOneDrawingObject(pdfGraphics, ref currentShapeInfo, !spreadView.IsGrayscale);
                        else
                            activeSheet.RalraNo.AnnotationHandler.History.RenderOneDrawingObject(anm, ref currentShapeInfo, activeSheet.PrintInfo.ShowColor);
                    }
                    if (view.IsRightToLeftLayout()) g.TranslateTransform((float)cumulativeFloatingUsed.Width, (float)-cumulativeFloatingUsed.Height);
                    else g.TranslateTransform((float)-cumulativeFloatingUsed.Width, (float)-cumulativeFloatingUsed.Height);
                    // Restoring the saved state also drops the clip and transforms applied since
                    // the save.
                    g.Restore(saveState);
                }
            }
        }

        // The painter's base row, base column and layouts are put back exactly as they were on
        // entry.
        spreadView.BaseRow = oldStartHorizRegion;
        spreadView.BaseColumn = oldStartVertRegion;
        spreadView.RowLayout = oldVertPageSpan;
        spreadView.ColumnLayout = oldHorizPageSpan;
    }
    /// <summary>
    /// Each anchor covers a whole cell, the end one carrying the full width and height of the last
    /// cell. startRow and startCol add up the pixel size of the visible rows and columns between
    /// the PageState start and the range start.
    /// </summary>
    private void ComputePrintAnchors(SheetView activeSheet, SpreadCellPainter printSpreadView, int cs, int rs, int ce, int re, out GcSpreadDrawing.AnchorPoint startPoint, out GcSpreadDrawing.AnchorPoint endPoint, out int startCol, out int startRow)
    {
        var g = printSpreadView.Graphics;
        var zoomFactor = printSpreadView.ZoomFactorIncludeDpi;
        var displayFormulasZoomFactor = zoomFactor;
        // Only column widths taken from GetColumnWidth use the doubled formula-view zoom. Best-fit
        // values and row heights use the plain zoom.
        var drawingZoomFactor = activeSheet.Worksheet.View.DisplayFormulas ? displayFormulasZoomFactor * 2 : displayFormulasZoomFactor;
        startPoint = new GcSpreadDrawing.AnchorPoint(rs, 0, cs, 0);
        endPoint = new GcSpreadDrawing.AnchorPoint(re, 0, ce, 0);
        endPoint.ColumnOffset = activeSheet.GetColumnWidth(ce);
        endPoint.RowOffset = activeSheet.GetRowHeightWithPreview(re);
        startCol = 0;
        startRow = 0;

        var sheet = activeSheet.GetFirstOwnerSpread();
        var index = sheet.Sheets.IndexOf(activeSheet);
        var sheetrbreak = sheet.PageState.ColumnWidths[index];
        var sheetcbreak = sheet.PageState.RowStarts[index];
        var sheetermid = sheet.PageState.ColumnStarts[index];
        var sheetecmid = sheet.PageState.RowHeights[index];
        var sheetedmid = sheet.PageState.RowBreaks[index];
        var sheetecend = sheet.PageState.ColumnBreaks[index];
        HybridDictionary tmpBestFit = null;
        var isBestFitRows = activeSheet.PrintInfo.BestFitRows;
        if (isBestFitRows)
            tmpBestFit = activeSheet.RalraNo.PageState.ColumnDictionaries[index];
        // Hidden rows are skipped, and so are rows from sheetcbreak to sheetermid. Starting at 0
        // with rs 3 and three visible rows of 20 at zoom 1, startRow is 60.
        for (int i = sheetrbreak; i < rs; i++)
        {
            if (activeSheet.GetRowVisible(i))
            {
                if (i < sheetcbreak || i > sheetermid)
                {
                    if (isBestFitRows)
                    {
                        // A cached best-fit height is used as it is. Otherwise the preferred print
                        // height is scaled, and each row's value is cut to an integer.
                        startRow += (int)((tmpBestFit[i] != null) ? (float)tmpBestFit[i] : activeSheet.GetPreferredPrintRowHeight(g, i) * displayFormulasZoomFactor);
                    }
                    else startRow += SpreadView.RoundToInt(activeSheet.GetRowHeightWithPreview(i) * displayFormulasZoomFactor);
                }
            }
        }

        var isBestFitCols = activeSheet.PrintInfo.BestFitCols;
        HybridDictionary dCalcWidth = null;
        if (isBestFitCols)
            dCalcWidth = activeSheet.RalraNo.PageState.RowDictionaries[index];
        // Columns are summed the same way, skipping hidden columns and those from sheetedmid to
        // sheetecend.
        for (int j = sheetecmid; j < cs; j++)
        {
            if (activeSheet.GetColumnVisible(j))
            {
                if (j < sheetedmid || j > sheetecend)
                {
                    if (isBestFitCols)
                    {
                        startCol += (int)((dCalcWidth[j] != null) ? (float)dCalcWidth[j] : activeSheet.GetPreferredPrintColumnWidth(g, j) * displayFormulasZoomFactor);
                    }
                    else startCol += SpreadView.RoundToInt(activeSheet.GetColumnWidth(j) * drawingZoomFactor);
                }
            }
        }
    }

    // Builds the layout info used to render the drawing objects of a print region.
    private ShapeLayoutInfo CreatePrintContext(SheetView activeSheet, GcSpreadDrawing.AnchorPoint startPoint, GcSpreadDrawing.AnchorPoint endPoint, int startCol, int startRow, int x, int y, int w, int h, SpreadCellPainter printSpreadView)
    {
        // The anchors, the region numbers, the start offsets, the best-fit flags and the printing
        // zoom are packed together with the editor's pending offset, resize ratio and connection
        // target. ResizeMode carries resizeAnchor2 only after a move.
        var info = new ShapeLayoutInfo()
        {
            Worksheet = activeSheet.Worksheet,
            Size = PendingOffset,
            OriginalSize = ResizeRatio,
            StartAnchor = startPoint,
            EndAnchor = endPoint,
            StartRow = x,
            StartColumn = y,
            EndRow = w,
            EndColumn = h,
            ZOrder = startCol,
            Rotation = startRow,
            IsPrinted = activeSheet.PrintInfo.BestFitCols || activeSheet.PrintInfo.useBestFitCols,
            IsVisible = activeSheet.PrintInfo.BestFitRows,
            ResizeMode = hasMoved ? resizeAnchor2 : 0,
            ShapeRef = ConnectionTarget,
            Scale = activeSheet.PrintInfo.PrintingZoomFactor,
            Transform = printSpreadView,
        };
        return info;
    }
    #endregion
}
