/*
 * Moves drawing objects between a Spread workbook and Excel drawing structures. It builds Excel
 * note shapes from cell notes and collects the exportable charts on a sheet with their anchors. It
 * converts between GDI+ graphics paths and Office path escape lists, and maps text alignment and
 * rotation enums both ways. It also reads and writes sheet tab colors and applies imported drawing
 * anchors back to a sheet. Most members work from shared instance state: saveFlags and openFlags
 * bit masks, spreadControl or sheetView as the source of sheets, and anchoredShapes as the list of
 * imported anchors already taken by a shape. BuildGraphicsPath reads an escape list of the kind
 * GetPathEscapes produces together with a point array, taking points in escape order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;


#pragma warning disable 0108
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0660
#pragma warning disable 0661
#pragma warning disable 1591
#pragma warning disable 1574

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    #region Shape related methods
    /// <summary>
    /// Builds an Excel note shape for a cell note. Its position is found by offsetting the note's
    /// rectangle from the note cell, then walking left or up through columns and rows until the
    /// rectangle's origin is no longer negative. GetCellRange turns the result into a cell anchor,
    /// and header row and column counts are added to every index when the matching save flag is
    /// set.
    /// </summary>
    private ExcelNoteShape CreateNoteShape(FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note, SheetView view, NoteIndicatorPosition position, int rowSpans, int colSpans, FarPoint.Win.Spread.NoteStyle style)
    {
        ExcelNoteShape sh = new ExcelNoteShape();

        // The shape id is the note's unique identifier plus 1024, so a non-negative identifier
        // never gives an id below 1024.
        sh.Id = note.UniqueIdentifier + 1024;
        float x = 0;
        float y = 0;

        int col = view.GetViewColumnFromModelColumn(note.Column);
        int row = view.GetViewRowFromModelRow(note.Row);

        // When saveFlags has every bit of mask 136 set, the note's column and row are given as
        // view indices. Otherwise the model indices of the note are used.
        int leftcolumn = (((int)saveFlags & 136) == 136) ? col : note.Column;
        int top = (((int)saveFlags & 136) == 136) ? row : note.Row;
        float zoom = note.ZoomFactor;

        // For position 0 or BottomLeft, x is the zoomed width of every spanned column. For
        // example, spans of widths 64 and 80 at zoom 1 give x = 144, which is later subtracted
        // from note.X.
        if (position == (NoteIndicatorPosition)0 || position == NoteIndicatorPosition.BottomLeft)
        {
            for (int i = 0; i < colSpans; i++)
            {
                x += view.GetColumnWidth(col + i) * zoom;
            }
        }
        // For BottomLeft or BottomRight, y is the zoomed height of every spanned row, and it is
        // added to note.Y.
        if (position == NoteIndicatorPosition.BottomLeft || position == NoteIndicatorPosition.BottomRight)
        {
            for (int j = 0; j < rowSpans; j++)
            {
                y += view.GetRowHeight(row + j) *  zoom;
            }
        }
        // Visibility is only computed when saveFlags has bit 8 set. Otherwise it keeps the shape's
        // default, and that value is still passed to GetCellRange.
        if ((((int)saveFlags & 8) == 8))
        {
            sh.RowHidden = !view.GetRowVisible(row);
            sh.ColumnHidden = !view.GetColumnVisible(col);
            sh.Visibility = !sh.RowHidden && !sh.ColumnHidden;
        }
        sh.Anchor = AnchorProperties.AnchorBothMoveAndSizeWithCell;

        float width = note.Width;
        float height = note.Height;

        // Popup notes and style 0 get a fixed width of 120 times the zoom. Because the rectangle
        // below divides by the zoom again, the exported width is 120 at any zoom. For example,
        // zoom 1.5 gives 180 / 1.5 = 120.
        if (style == FarPoint.Win.Spread.NoteStyle.PopupNote || style == (FarPoint.Win.Spread.NoteStyle)0)
        {

            width = 120*note.ZoomFactor;
            height = height * note.ZoomFactor; 
        }
        // Every rectangle component is divided by the note's zoom factor, which turns zoomed
        // pixels back into unzoomed sheet units. A zoom factor of zero would divide by zero here.
        RectangleF rect = new RectangleF((note.X - x)/note.ZoomFactor, (note.Y + y)/note.ZoomFactor, width/note.ZoomFactor, height/note.ZoomFactor);

        int extraColumns = 0, extraRows = 0;
        // A negative X means the note starts left of the anchor column. Column widths are added,
        // starting with the column itself and then moving left, until X is non-negative. The final
        // increment undoes the last decrement. For example, X = -44 with width(col) = 64 gives X =
        // 20 after one step, extraColumns = -1, then 0. A non-negative X uses an offset of 1.
        if (rect.X < 0)
        {
            while (rect.X < 0)
            {
                rect.X = rect.X + view.GetColumnWidth(col + extraColumns);
                extraColumns--;
            }
            extraColumns++;
        }
        else
        {
            extraColumns = 1;
        }
        // Rows are walked upward from the row above the note row. The walk stops early if the
        // index would go below 0, so X may stay negative at the top of the sheet. For example, Y =
        // -10 at row 5 with height(4) = 20 gives Y = 10, extraRows = -2, then -1. A non-negative Y
        // keeps offset 0.
        if (rect.Y < 0)
        {
            extraRows = -1;
            while (rect.Y < 0)
            {
                int r = row + extraRows;
                if (r < 0)
                {
                    break;
                }
                rect.Y = rect.Y + view.GetRowHeight(row + extraRows);
                extraRows--;
            }
            extraRows++;
        }
        else
        {
            extraRows = 0;
        }

        // The anchor column is the last spanned column shifted by extraColumns, and the anchor row
        // is the note row shifted by extraRows.
        CellAnchor location = GetCellRange(null, rect, view, true, false, false, true, col + colSpans - 1 + extraColumns, row + extraRows, sh.Visibility);
        bool rowHeaderVisible = HasSaveFlag2();
        bool columnHeaderVisible = HasSaveFlag4();
        // The CellAnchor fields are copied crosswise into the shape: Column to Left_New, OffsetY
        // to LeftOffset, Row to Top_New, OffsetX to TopOffset, Count to Right_New, Height to
        // RightOffset, Span to Bottom_New, Width to BottomOffset. A change to either side must
        // keep this pairing.
        sh.Left_New = location.Column + (rowHeaderVisible ? view.RowHeader.ColumnCount : 0);
        sh.LeftOffset = location.OffsetY;
        sh.Top_New = location.Row + (columnHeaderVisible ? view.ColumnHeader.RowCount : 0);
        sh.TopOffset = location.OffsetX;
        sh.Right_New = location.Count + (rowHeaderVisible ? view.RowHeader.ColumnCount : 0);
        sh.RightOffset = location.Height;
        sh.Bottom_New = location.Span + (columnHeaderVisible ? view.ColumnHeader.RowCount : 0);
        sh.BottomOffset = location.Width;

        sh.FillColor = note.BackColor;
        sh.Type = ShapeType.NoteDataValidationObject;
        // The shape's row comes from the note's row field for IMapper data models and from
        // note.Row for IGroupSupport models. Otherwise it comes from the row chosen by the
        // saveFlags test above, with header rows added in every case.
        if (view.DataModel is FarPoint.Win.Spread.Model.IMapper)
        {
            sh.Row = note.row + (columnHeaderVisible ? view.ColumnHeader.RowCount : 0);
        }
        else
        {
            sh.Row = (view.DataModel is IGroupSupport ? note.Row : top) + (columnHeaderVisible ? view.ColumnHeader.RowCount : 0);
        }

        sh.Column = leftcolumn + (rowHeaderVisible ? view.RowHeader.ColumnCount : 0);
        sh.Text = note.Text;

        // The numeric alignment values are matched one by one. A value that matches none of them
        // leaves the shape's default horizontal alignment.
        if (note.AlignHorz == (FarPoint.Win.HorizontalAlignment)1)
            sh.TextHorizontalAlignment = DrawingTextHorizontalAlignment.Center;
        else if (note.AlignHorz == (FarPoint.Win.HorizontalAlignment)4)
            sh.TextHorizontalAlignment = DrawingTextHorizontalAlignment.Distributed;
        else if (note.AlignHorz == (FarPoint.Win.HorizontalAlignment)3)
            sh.TextHorizontalAlignment = DrawingTextHorizontalAlignment.Justify;
        else if ((short)note.AlignHorz == 0)
            sh.TextHorizontalAlignment = DrawingTextHorizontalAlignment.Left;
        else if (note.AlignHorz == (FarPoint.Win.HorizontalAlignment)2)
            sh.TextHorizontalAlignment = DrawingTextHorizontalAlignment.Right;

        sh.Font = note.Font;

        // As with horizontal alignment, an unmatched vertical value leaves the shape's default
        // alignment unchanged.
        if (note.AlignVert == (FarPoint.Win.VerticalAlignment)2)
            sh.TextVerticalAlignment = DrawingTextVerticalAlignment.Bottom;
        else if (note.AlignVert == (FarPoint.Win.VerticalAlignment)1)
            sh.TextVerticalAlignment = DrawingTextVerticalAlignment.Middle;
        else if (note.AlignVert == (FarPoint.Win.VerticalAlignment)4)
            sh.TextVerticalAlignment = DrawingTextVerticalAlignment.Distributed;
        else if (note.AlignVert == (FarPoint.Win.VerticalAlignment)3)
            sh.TextVerticalAlignment = DrawingTextVerticalAlignment.Justify;
        else if ((short)note.AlignVert == 0)
            sh.TextVerticalAlignment = DrawingTextVerticalAlignment.Top;

        sh.ForeColor = note.ForeColor;

        // Only notes whose view cell has the StickyNote style are exported as shown. Every other
        // style, popup included, is exported hidden.
        if (view.GetNoteStyle(row,col) == FarPoint.Win.Spread.NoteStyle.StickyNote)
        {
            sh.Show = true;
        }
        else
        { 
            sh.Show = false; 
        }

        return sh;
    }
    #endregion
    #region charts

    /// <summary>
    /// Returns true as soon as any sheet has a non-empty chartList. It returns false when there is
    /// no control or no sheet has charts.
    /// </summary>
    public bool IsSpreadContainChart()
    {
        if (spreadControl == null)
        {
            return false;
        }
        foreach (SheetView view in spreadControl.Sheets)
        {
            if ((view != null) && (view.chartList != null) && (view.chartList.Count > 0))
            {
                return true;
            }
        }
        return false;
    }

    // Private Method to check the chart object is spread chart or not ...
    private bool IsSpreadChart(object obj)
    {
        // The null test is redundant with the type test, since a null reference is never a
        // SpreadChart.
        return (((obj != null) && (obj is SpreadChart)));
    }

    // Private Method to get the instance of the chart and add to the List<ExcelChartShape> chartshapes
    private void AddChartShape(SheetView sheetview, int sheetindex,PSShape chartobj, ref List<ExcelChartShape> chartshapes)
    {
        // ConvertShape can return other shape kinds or null. Only an ExcelChartShape result is
        // added, and anything else is dropped without a warning.
        ExcelShape sh = ConvertShape(chartobj,sheetview, sheetindex);
        if (sh != null && sh is ExcelChartShape)
        {
            chartshapes.Add((ExcelChartShape)sh);
        }
        return;
    }

    // Private Method to check the type of chart...the type should be "SpreadChart"...
    private bool CanExportChart(PSShape objShape)
    {
        // A chart is exported only if it is a SpreadChart and ExcelChartAdapter reports visible
        // plot data for it.
        return ((objShape is SpreadChart) && (ExcelChartAdapter.HasVisiblePlotData((SpreadChart)objShape,false)));
    }

    /// <summary>
    /// Fetches the two-cell anchor for the current chart index from the chart writer and records a
    /// blip for it. A null blip is added when no anchor exists, so the blip list stays aligned
    /// one-to-one with the charts processed. The counter advances in both cases.
    /// </summary>
    private void AddTwoCellAnchor(short sheet, PSShape shape, ref int attributeCounter, ref List<CT_TwoCellAnchor> twoCellAnchorCollection, ref List<BlipChart> shapeBlipCollection)
    {
        string attribute = null;
        CT_TwoCellAnchor twoCellAnchor = null;
        ExcelChartWriter.ExcelGetChartAnchor(sheet, attributeCounter, out attribute, out twoCellAnchor);

        if (twoCellAnchor != null)
        {
            BlipChart blip = this.CreateChartBlip(shape, attribute, twoCellAnchor.Item);
            shapeBlipCollection.Add(blip);

            // With the enhanced shape engine the anchor is not collected here. Only the blip is
            // kept.
            if (!this.EnhancedShapeEngine)
            {
                twoCellAnchorCollection.Add(twoCellAnchor);
            }
        }
        else
        {
            shapeBlipCollection.Add(null);
        }
        attributeCounter = attributeCounter + 1;
    }

    /// <summary>
    /// Works like AddTwoCellAnchor, but takes an absolute anchor from ExportContext. ExportContext
    /// must implement JalneFenChartWriter7, or the cast throws InvalidCastException.
    /// </summary>
    private void AddAbsoluteAnchor(short sheet, PSShape shape, ref int attributeCounter, ref List<CT_AbsoluteAnchor> absoluteAnchorCollection, ref List<BlipChart> shapeBlipCollection)
    {
        string attribute = null;
        CT_AbsoluteAnchor anchor = null;
        ((JalneFenChartWriter7)this.ExportContext).ExcelGetChartAnchor(sheet, attributeCounter, out attribute, out anchor);

        if (anchor != null)
        {
            BlipChart blip = this.CreateChartBlip(shape, attribute, anchor.Item);
            shapeBlipCollection.Add(blip);

            if (!this.EnhancedShapeEngine)
            {
                absoluteAnchorCollection.Add(anchor);
            }
        }
        else
        {
            shapeBlipCollection.Add(null);
        }
        // The counter advances even when no anchor came back, so the next call asks for the next
        // index.
        attributeCounter = attributeCounter + 1;
    }

    /// <summary>
    /// Scans the sheet's drawing container for Spread charts. Exportable charts are converted and
    /// returned in container order. Each chart that cannot be exported adds a warning with its name
    /// and the sheet index, and shapes that are not charts are ignored.
    /// </summary>
    public List<ExcelChartShape> ExcelGetChartShape(int sheetIndex)
    {
        SheetView sheetview = this.GetSheet((short)sheetIndex);
        List<ExcelChartShape> colChartshape = new List<ExcelChartShape>();
        
        FarPoint.Win.Elements objCont = sheetview.DrawingContainer.ContainedObjects;
        for (int i = 0; i < objCont.Count; i++)
        {
            PSShape obj1 = objCont[i] as PSShape;
            if (obj1 != null && this.IsSpreadChart(obj1))
            {
                if (this.CanExportChart(obj1))
                {
                    this.AddChartShape(sheetview,sheetIndex, obj1, ref colChartshape);
                }
                else
                {
                    this.ChartHandler.AddChartWarning(true, SpreadExcelBridge.resourceManager.GetString("ExcelNotSupportChartType"), obj1.Name, sheetIndex, -1);
                }
            }
        }
        return colChartshape;
    }

    /// <summary>
    /// Creating graphics path using the mso path escape info array and the polygon points
    /// </summary>
    /// <param name="pathArray">the mso path escape info array</param>
    /// <param name="polygon">the polygon points array</param>
    /// <param name="shapeXInSheet">the x position of the shape in the sheet</param>
    /// <param name="shapeYInSheet">the y position of the shape in the sheet</param>
    /// <param name="shapeWidthInSheet">the shape width in the sheet(not including the gap between cells)</param>
    /// <param name="shapeHeightInSheet">the shape height in the sheet(not including the gap between cells)</param>
    /// <param name="adjustedShapeWidth">the shape width in the sheet(including the gap between cells)</param>
    /// <param name="adjustedShapeHeight">the shape height in the sheet(including the gap between cells)</param>
    /// <returns>created graphics path</returns>
    private static System.Drawing.Drawing2D.GraphicsPath BuildGraphicsPath(MsoPathEscapeInfo[] pathArray, System.Drawing.Point[] polygon, int shapeXInSheet, int shapeYInSheet, int shapeWidthInSheet, int shapeHeightInSheet, int adjustedShapeWidth, int adjustedShapeHeight)
    {
        // Null inputs return null. A zero adjusted size also returns null, which keeps the
        // division in the scaling step from dividing by zero.
        if (pathArray == null || polygon == null)
        {
            return null;
        }
        if (adjustedShapeWidth == 0 || adjustedShapeHeight == 0)
        {
            return null;
        }
        // Each polygon point is mapped from the adjusted shape box into the shape's sheet
        // rectangle. For example, point.X = 50 with an adjusted width of 100, a shape width of 90
        // and shapeX = 10 gives 10 + 50 / 100 * 90 = 55.
        PointF[] p = new PointF[polygon.Length];
        for (int i = 0; i < polygon.Length; i++)
        {
            System.Drawing.Point point = polygon[i];
            p[i] = new PointF();
            p[i].X = shapeXInSheet + (float)point.X / adjustedShapeWidth * shapeWidthInSheet;
            p[i].Y = shapeYInSheet + (float)point.Y / adjustedShapeHeight * shapeHeightInSheet;
        }
        System.Drawing.Drawing2D.GraphicsPath returnGp = new System.Drawing.Drawing2D.GraphicsPath();
        // Alternate fill mode means overlapping subpaths cut holes instead of filling solid.
        returnGp.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
        // pointCount is a cursor into p. Moveto and Line use 1 point, CurveTo uses 3, arc escapes
        // use 4, and close uses none. An escape list that needs more points than the polygon has
        // throws IndexOutOfRangeException.
        int pointCount = 0;
        returnGp.StartFigure();
        // lastPoint starts at (0,0), so a line or curve before the first Moveto starts from the
        // origin.
        PointF lastPoint = PointF.Empty;

        for (int i = 0; i < pathArray.Length; i++)
        {
            // Path types other than those handled below, such as End, use no points and add
            // nothing.
            MsoPathEscapeInfo currentPath = pathArray[i];
            if (currentPath.pathType == MsoPathType.ClosedSubpath)
            {
                returnGp.CloseFigure();
            }
            else if (currentPath.pathType == MsoPathType.CurveTo)
            {
                // The three points are the two control points and the end point. The curve starts
                // at the previous end point.
                PointF firstPoint = p[pointCount];
                pointCount++;
                PointF secondPoint = p[pointCount];
                pointCount++;
                PointF thirdPoint = p[pointCount];
                pointCount++;
                returnGp.AddBezier(lastPoint, firstPoint, secondPoint, thirdPoint);
                lastPoint = thirdPoint;
            }
            else if (currentPath.pathType == MsoPathType.Escape || currentPath.pathType == MsoPathType.ClientEscape)
            {
                // For arc escapes, the four points are two opposite corners of the ellipse's
                // bounding box, the arc's start point and its end point. Other escape codes use no
                // points.
                if (currentPath.escape == MsoPathEscape.Angle || currentPath.escape == MsoPathEscape.Elliptical || currentPath.escape == MsoPathEscape.ClockwiseElliptical || currentPath.escape ==MsoPathEscape.CounterClockwiseElliptical)
                {
                    PointF firstPoint = p[pointCount];
                    pointCount++;
                    PointF point = p[pointCount];
                    pointCount++;
                    PointF thirdPoint = p[pointCount];
                    pointCount++;
                    PointF currentPoint = p[pointCount];
                    pointCount++;
                    System.Drawing.RectangleF arcRect = new RectangleF(firstPoint, new SizeF(point.X-firstPoint.X, point.Y-firstPoint.Y));
                    float lastPointAngle = (float)ComputeArcAngle(arcRect, thirdPoint);
                    float currentPointAngle = (float)ComputeArcAngle(arcRect, currentPoint);
                    float transitionAngle = 0;
                    // Start and end at the same angle, within 0.001 degrees, are drawn as a full
                    // ellipse.
                    if (Math.Abs(currentPointAngle - lastPointAngle) < 0.001)
                    {
                        transitionAngle = 360;
                    }
                    else
                    {
                        //after we calculate the start and end angle, the angles will not be in the standard system ,so I calculate the clockwise way here.
                        if (currentPointAngle < lastPointAngle)
                        {
                            // The end angle is raised by 360 when it is below the start, so the
                            // end is never less than the start. For example, start 30 and end 10
                            // become 30 and 370.
                            currentPointAngle = currentPointAngle+360;
                        }
                        bool isClockwise = (currentPath.escape == MsoPathEscape.ClockwiseElliptical || currentPath.escape == MsoPathEscape.Elliptical);
                        // Clockwise escapes sweep forward by the difference, which is 340 in the
                        // example. Counterclockwise escapes get a negative sweep, 370 - 30 - 360 =
                        // -20, and AddArc draws a negative sweep counterclockwise.
                        if(isClockwise)
                        {
                            if(lastPointAngle < currentPointAngle)
                            {
                                transitionAngle = currentPointAngle-lastPointAngle;
                            }
                            else
                            {
                                transitionAngle = lastPointAngle-currentPointAngle;
                            }
                        }
                        else
                        {
                            if (lastPointAngle < currentPointAngle)
                            {
                                transitionAngle = currentPointAngle-lastPointAngle-360;
                            }
                            else
                            {
                                transitionAngle = 360 - (lastPointAngle - currentPointAngle);
                            }
                        }
                    }
                    returnGp.AddArc(arcRect,lastPointAngle,transitionAngle);
                    // The next segment starts from the given end point, not from where the arc
                    // actually ends.
                    lastPoint = currentPoint;
                }

            }
            else if (currentPath.pathType == MsoPathType.Line)
            {
                PointF currentPoint = p[pointCount];
                pointCount++;
                returnGp.AddLine(lastPoint, currentPoint);
                lastPoint = currentPoint;
            }
            else if (currentPath.pathType == MsoPathType.Moveto)
            {
                // Each Moveto starts a new figure, so the next line or curve does not join the
                // previous one.
                returnGp.StartFigure();
                lastPoint = p[pointCount];
                pointCount++;
            }
        }
        return returnGp;
    }

    //this is calculating the angle of the point in a circle.
    private static double ComputeArcAngle(RectangleF ellipseRect, PointF point)
    {
        // The point's offsets are taken from the rectangle's midpoints: the vertical midpoint is
        // subtracted from point.Y and the horizontal midpoint from point.X.
        float centerX = (ellipseRect.Top + ellipseRect.Bottom) / 2;
        float centerY = (ellipseRect.Left + ellipseRect.Right) / 2;
        float y = point.Y - centerX;
        float x = point.X - centerY;
        // The result is in degrees from 0 up to 360, measured from the positive x axis toward
        // positive y. Because y grows downward on screen, this turns clockwise as drawn, like the
        // angles AddArc takes. For example, offsets (10, 10) give 45 and (-10, 10) give 135.
        if(y >=0 && x>=0)
        {
            double result = Math.Atan(y/x);
            return (result*180/Math.PI);
        }
        else if(y>=0 && x<0)
        {
            x = -x;
            double result = Math.Atan(y / x);
            return 180-(result * 180 / Math.PI);
        }
        else if(y<0 && x<0)
        {
            y = -y;
            x = -x;
            double result = Math.Atan(y / x);
            return 180+(result * 180 / Math.PI);
        }
        else if(y<0 && x >= 0)
        {
            y = -y;
            double result = Math.Atan(y / x);
            return 360 - (result * 180 / Math.PI);
        }
        // Reached only when the offsets fail every comparison, which happens when an offset is
        // NaN.
        return 0;
    }

    // this method scales the canvas path points relative to the given origin and size
    // to the shape width and height.
    private static System.Drawing.Point[] ScalePoints(PointF[] canvasPath, int initialX, int initialY, int width, int height, int shapeWidth, int shapeHeight)
    {
        // A null or empty input gives an empty array, not null.
        if (canvasPath == null || canvasPath.Length == 0) { return new Point[0]; }

        Point[] newArray = new Point[canvasPath.Length];
        for (int i = 0; i < canvasPath.Length; i++)
        {
            newArray[i] = new Point();
            // Works opposite to the scaling in BuildGraphicsPath: it subtracts the origin, divides
            // by the canvas size and multiplies by the shape size, and the cast truncates toward
            // zero. For example, X = 30, origin 10, width 40 and shape width 200 give 20 / 40 *
            // 200 = 100.
            newArray[i].X = (int)(((float)(canvasPath[i].X - initialX) / width) * shapeWidth);
            newArray[i].Y = (int)((float)(canvasPath[i].Y - initialY) / height * shapeHeight);
        }
        return newArray;
    }

    // this method is to create the excel shape array with gp path from Spread
    private static MsoPathEscapeInfo[] GetPathEscapes(System.Drawing.Drawing2D.GraphicsPath graphicsPath)
    {
        // Returns null, not an empty list, when there is no path.
        if (graphicsPath == null)
        {
            return null;
        }
        List<MsoPathEscapeInfo> pathArray = new List<MsoPathEscapeInfo>();
        for (int i = 0; i < graphicsPath.PointCount; i++)
        {
            // The low three bits of a GDI+ path point type give the point kind: 0 starts a figure,
            // 1 is a line, and 3 is a Bezier point.
            if ((graphicsPath.PathTypes[i] & 7) == 0)
            {
                MsoPathEscapeInfo mpInfo = new MsoPathEscapeInfo();
                mpInfo.pathType = MsoPathType.Moveto;
                mpInfo.segments = 0;
                pathArray.Add(mpInfo);
                // add moveto to the mso path info.
            }
            else if ((graphicsPath.PathTypes[i] & 7) == 1)
            {
                MsoPathEscapeInfo mpInfo = new MsoPathEscapeInfo();
                mpInfo.pathType = MsoPathType.Line;
                mpInfo.segments = 1;
                pathArray.Add(mpInfo);
                // add line to the mso path info.
            }
            else if ((graphicsPath.PathTypes[i] & 7) == 3)
            {
                MsoPathEscapeInfo mpInfo = new MsoPathEscapeInfo();
                mpInfo.pathType = MsoPathType.CurveTo;
                mpInfo.segments = 1;
                pathArray.Add(mpInfo);
                // add curve to the mso path info.
                i = i + 2;
            }
            // The 0x80 bit marks the last point of a closed subpath. It can be set on any point
            // kind, so it is tested separately after the kind.
            if ((graphicsPath.PathTypes[i] & 128) == 128)
            {
                MsoPathEscapeInfo mpInfo = new MsoPathEscapeInfo();
                mpInfo.pathType = MsoPathType.ClosedSubpath;
                mpInfo.segments = 1;
                pathArray.Add(mpInfo);
                // close sub path to the mso path info.
            }
        }
        // The list always ends with an End entry, even when the path has no points.
        MsoPathEscapeInfo eInfo = new MsoPathEscapeInfo();
        eInfo.pathType = MsoPathType.End;
        eInfo.segments = 0;
        pathArray.Add(eInfo);
        // end to the mso path info.
        return pathArray.ToArray();
    }

    /// <summary>
    /// Maps drawing alignment to Spread alignment. Any value not listed becomes Center.
    /// </summary>
    private static FarPoint.Win.HorizontalAlignment ToHorizontalAlignment(DrawingTextHorizontalAlignment horzAlign)
    {
        switch (horzAlign)
        {
            case DrawingTextHorizontalAlignment.Left:
                return FarPoint.Win.HorizontalAlignment.Left;
            case DrawingTextHorizontalAlignment.Center:
                return FarPoint.Win.HorizontalAlignment.Center;
            case DrawingTextHorizontalAlignment.Right:
                return FarPoint.Win.HorizontalAlignment.Right;
            case DrawingTextHorizontalAlignment.Distributed:
                return FarPoint.Win.HorizontalAlignment.Distributed;
            case DrawingTextHorizontalAlignment.Justify:
                return FarPoint.Win.HorizontalAlignment.Justified;
            default:
                return FarPoint.Win.HorizontalAlignment.Center;
        }
    }

    /// <summary>
    /// The reverse mapping, where unlisted Spread values become Center.
    /// </summary>
    private static DrawingTextHorizontalAlignment ToDrawingHorizontalAlignment(FarPoint.Win.HorizontalAlignment horzAlign)
    {
        switch (horzAlign)
        {
            case FarPoint.Win.HorizontalAlignment.Left:
                return DrawingTextHorizontalAlignment.Left;
            case FarPoint.Win.HorizontalAlignment.Center:
                return DrawingTextHorizontalAlignment.Center;
            case FarPoint.Win.HorizontalAlignment.Right:
                return DrawingTextHorizontalAlignment.Right;
            case FarPoint.Win.HorizontalAlignment.Distributed:
                return DrawingTextHorizontalAlignment.Distributed;
            case FarPoint.Win.HorizontalAlignment.Justified:
                return DrawingTextHorizontalAlignment.Justify;
            default:
                return DrawingTextHorizontalAlignment.Center;
        }
    }

    /// <summary>
    /// Converts an instance of <see cref="DrawingTextVerticalAlignment"/> enum to a value from the <see cref="FarPoint.Win.VerticalAlignment"/> enum.
    /// </summary>
    /// <param name="vertAlign">A member of the <see cref="DrawingTextVerticalAlignment"/> enum.</param>
    /// <returns>A member of the <see cref="FarPoint.Win.VerticalAlignment"/> enum.</returns>
    private static FarPoint.Win.VerticalAlignment ToVerticalAlignment(DrawingTextVerticalAlignment vertAlign)
    {
        // Middle maps to Center. Unlisted values also become Center.
        switch (vertAlign)
        {
            case DrawingTextVerticalAlignment.Top:
                return FarPoint.Win.VerticalAlignment.Top;
            case DrawingTextVerticalAlignment.Middle:
                return FarPoint.Win.VerticalAlignment.Center;
            case DrawingTextVerticalAlignment.Bottom:
                return FarPoint.Win.VerticalAlignment.Bottom;
            case DrawingTextVerticalAlignment.Distributed:
                return FarPoint.Win.VerticalAlignment.Distributed;
            case DrawingTextVerticalAlignment.Justify:
                return FarPoint.Win.VerticalAlignment.Justified;
            default:
                return FarPoint.Win.VerticalAlignment.Center;
        }
    }

    /// <summary>
    /// Converts an instance of <see cref="FarPoint.Win.VerticalAlignment"/> enum to a value from the <see cref="DrawingTextVerticalAlignment"/> enum.
    /// </summary>
    /// <param name="vertAlign">A member of the <see cref="FarPoint.Win.VerticalAlignment"/> enum.</param>
    /// <returns>A member of the <see cref="DrawingTextVerticalAlignment"/> enum.</returns>
    private static DrawingTextVerticalAlignment ToDrawingVerticalAlignment(FarPoint.Win.VerticalAlignment vertAlign)
    {
        // Center maps to Middle, and unlisted values become Middle as well.
        switch (vertAlign)
        {
            case FarPoint.Win.VerticalAlignment.Top:
                return DrawingTextVerticalAlignment.Top;
            case FarPoint.Win.VerticalAlignment.Center:
                return DrawingTextVerticalAlignment.Middle;
            case FarPoint.Win.VerticalAlignment.Bottom:
                return DrawingTextVerticalAlignment.Bottom;
            case FarPoint.Win.VerticalAlignment.Distributed:
                return DrawingTextVerticalAlignment.Distributed;
            case FarPoint.Win.VerticalAlignment.Justified:
                return DrawingTextVerticalAlignment.Justify;
            default:
                return DrawingTextVerticalAlignment.Middle;
        }
    }

    /// <summary>
    /// Only four rotations are recognized, and every other rotation becomes Horizontal.
    /// </summary>
    private static FarPoint.Win.TextOrientation ToTextOrientation(DrawingTextRotation textRotation)
    {
        switch (textRotation)
        {
            case DrawingTextRotation.RotateHorizontal:
                return FarPoint.Win.TextOrientation.Horizontal;
            case DrawingTextRotation.RotateTxtDown270:
                return FarPoint.Win.TextOrientation.DownwardDiagonal;
            case DrawingTextRotation.RotateTxtUp90:
                return FarPoint.Win.TextOrientation.VerticalBottomToTop;
            case DrawingTextRotation.RotateTxtXWordArtDeflate:
                return FarPoint.Win.TextOrientation.VerticalTopToBottom;
            default:
                return FarPoint.Win.TextOrientation.Horizontal;
        }
    }

    /// <summary>
    /// Conversion from Spread TextOrientation to Microsoft Excel TextRotation
    /// </summary>
    /// <param name="textOrientation">Spread TextOrientation</param>
    /// <returns>A TextRotation  instance</returns>
    private static DrawingTextRotation ToDrawingRotation(FarPoint.Win.TextOrientation textOrientation)
    {
        // Several orientations collapse into one rotation: Vertical and Diagonal become
        // RotateHorizontal, and both diagonals become RotateTxtDown270. A round trip through
        // ToTextOrientation therefore turns UpwardDiagonal into DownwardDiagonal.
        switch (textOrientation)
        {
            case FarPoint.Win.TextOrientation.Horizontal:
                return DrawingTextRotation.RotateHorizontal;
            case FarPoint.Win.TextOrientation.Vertical:
                return DrawingTextRotation.RotateHorizontal;
            case FarPoint.Win.TextOrientation.VerticalTopToBottom:
                return DrawingTextRotation.RotateTxtXWordArtDeflate;
            case FarPoint.Win.TextOrientation.VerticalBottomToTop:
                return DrawingTextRotation.RotateTxtUp90;
            case FarPoint.Win.TextOrientation.UpwardDiagonal:
                return DrawingTextRotation.RotateTxtDown270;
            case FarPoint.Win.TextOrientation.DownwardDiagonal:
                return DrawingTextRotation.RotateTxtDown270;
            case FarPoint.Win.TextOrientation.Diagonal:
                return DrawingTextRotation.RotateHorizontal;
            default:
                return DrawingTextRotation.RotateHorizontal;
        }
    }

    #endregion

    public bool ExcelSetSheetTabColor(short sheet, Color color)
    {
        // An empty color is rejected and nothing is changed.
        if (color.IsEmpty){
            return false;   
        }
        // With a control, the given sheet index is used directly. Without one, the color goes to
        // the owner of the first SpreadView that shows this sheetView, and the sheet argument is
        // replaced by this sheet's index there. True is returned even if neither branch ran.
        if (spreadControl != null)
        {
            spreadControl.TabStrip[sheet].BackColor = color;
        }
        else if (sheetView.SpreadViews.Count > 0 && ((SpreadView)sheetView.SpreadViews[0]).Owner != null)
        {
            sheet = (short)((SpreadView)sheetView.SpreadViews[0]).Sheets.IndexOf(sheetView);
            ((SpreadView)sheetView.SpreadViews[0]).Owner.TabStrip[sheet].BackColor = color;
        }
        
        return true;
    }

    public bool ExcelGetSheetTabColor(short sheet, out Color color)
    {
        color = Color.Empty;

        // Takes the color from the same place the setter writes it. Both a missing tab and an
        // empty color result in false.
        if (spreadControl != null)
        {
            SheetTab tab = spreadControl.TabStrip[sheet];
            color = (tab != null) ? tab.BackColor : Color.Empty;
        }
        else if (sheetView.SpreadViews.Count > 0 && ((SpreadView)sheetView.SpreadViews[0]).Owner != null)
        {
            sheet = (short)((SpreadView)sheetView.SpreadViews[0]).Sheets.IndexOf(sheetView);
            color = ((SpreadView)sheetView.SpreadViews[0]).Owner.TabStrip[sheet].BackColor;
        }

        return !color.IsEmpty;
    }

    public bool ExcelSetDrawingObjetsVisible(bool val)
    {
        this.drawingObjectsVisible = val;
        return true;
    }

    /// <summary>
    /// Always reports true, and does not read the flag stored by ExcelSetDrawingObjetsVisible.
    /// </summary>
    public bool ExcelGetDrawingObjectVisble()
    {
        bool sheetShowObjects = true;
        return sheetShowObjects;

    }

    /// <summary>
    /// Close of the excelexport
    /// </summary>
    public void ClearPendingLists()
    {
        // Drops the pending shape, header row count and note lists by setting them to null, not by
        // emptying them.
        this.pendingShapes = null;
        this.columnHeaderRowCounts = null;
        this.pendingNotes = null;
    }

    public bool ExcelGetRightToLeft()
    {
        // Only an explicit Yes counts as right-to-left, so Inherit gives false. spreadControl must
        // not be null here.
        return (spreadControl.RightToLeft == RightToLeft.Yes );
    }

    internal FarPoint.Excel.ExcelFileHandler FileHandler
    {
        get
        {
            // Created on first use with the control's workbook, or else the sheetView's workbook,
            // or null when neither exists.
            if (this.fileHandler == null)
            {
                this.fileHandler = new ExcelFileHandler(this, (spreadControl == null ? (sheetView != null ? sheetView.Worksheet.Workbook : null) : spreadControl.Workbook));
            }
            return this.fileHandler;
        }
        set
        {
            this.fileHandler = value;
            if (fileHandler != null)
            {
                // A handler set from outside gets this instance as its XmlRead. A null value just
                // clears the cached handler, so the next get builds a new one.
                fileHandler.XmlRead = this;
            }
        }
    }

    public bool ExcelSetShapeBlips(short sheet, CT_OfficeStyleSheet theme, CT_Drawing1 drawing, System.Collections.Hashtable blipTable)
    {
        // Passes a blip table and no shape list. ExcelSetShapes does the reverse, and both share
        // ApplyShapes.
        return this.ApplyShapes(sheet, theme, drawing, null, blipTable);
    }

    public bool ExcelSetShapes(short sheet, CT_OfficeStyleSheet theme, CT_Drawing1 drawing, List<Blip> shapes)
    {
        return this.ApplyShapes(sheet, theme, drawing, shapes, null);
    }

    private bool ApplyShapes(short sheet, CT_OfficeStyleSheet theme, CT_Drawing1 drawing, List<Blip> shapes, System.Collections.Hashtable blipTable)
    {
        // Results are combined with a non-short-circuit AND, so every anchor is still processed
        // after a failure, and the final result is false if any one failed.
        bool retValue = true;

        List<CT_AbsoluteAnchor> newAbsoluteAnchors = new List<CT_AbsoluteAnchor>();
        List<CT_OneCellAnchor> newOneCellAnchors = new List<CT_OneCellAnchor>();
        List<CT_TwoCellAnchor> newTwoCellAnchors = new List<CT_TwoCellAnchor>();

        object obj = null;

        // When openFlags has bit 2048 set, every anchor is collected so the drawing can be
        // rewritten afterwards.
        bool isComment = (((int)openFlags & 2048) == 2048);
        // Absolute, one-cell and two-cell anchors are processed in that order, and a null array is
        // skipped.
        for (int i = 0; (drawing.absoluteAnchor != null) && (i < drawing.absoluteAnchor.Length); i++)
        {
            obj = drawing.absoluteAnchor[i];
            retValue = retValue & this.ProcessAbsoluteAnchor(sheet, theme, (CT_AbsoluteAnchor)obj, shapes, blipTable);

            if (isComment)
            {
                newAbsoluteAnchors.Add((CT_AbsoluteAnchor)obj);
            }
        }

        for (int i = 0; (drawing.oneCellAnchor != null) && (i < drawing.oneCellAnchor.Length); i++)
        {
            obj = drawing.oneCellAnchor[i];
            retValue = retValue & this.ProcessOneCellAnchor(sheet, theme, (CT_OneCellAnchor)obj, shapes, blipTable);

            if (isComment)
            {
                newOneCellAnchors.Add((CT_OneCellAnchor)obj);
            }
        }

        for (int i = 0; (drawing.twoCellAnchor != null) && (i < drawing.twoCellAnchor.Length); i++)
        {
            obj = drawing.twoCellAnchor[i];
            retValue = retValue & this.ProcessTwoCellAnchor(sheet, theme, (CT_TwoCellAnchor)obj, shapes, blipTable);

            if (isComment)
            {
                newTwoCellAnchors.Add((CT_TwoCellAnchor)obj);
            }
        }

        if (isComment)
        {
            // Anchors listed in anchoredShapes are removed from the collected lists. The drawing
            // then keeps only the anchors not in that list, and an empty kind becomes null.
            for (int i = 0; (anchoredShapes != null) && i < anchoredShapes.Count; i++)
            {
                obj = anchoredShapes[i];
                if (obj is CT_AbsoluteAnchor)
                {
                    newAbsoluteAnchors.Remove((CT_AbsoluteAnchor)obj);
                }
                else if (obj is CT_OneCellAnchor)
                {
                    newOneCellAnchors.Remove((CT_OneCellAnchor)obj);
                }
                else if (obj is CT_TwoCellAnchor)
                {
                    newTwoCellAnchors.Remove((CT_TwoCellAnchor)obj);
                }

            }

            drawing.absoluteAnchor = (newAbsoluteAnchors.Count > 0) ? newAbsoluteAnchors.ToArray() : null;
            drawing.oneCellAnchor= (newOneCellAnchors.Count > 0) ?newOneCellAnchors.ToArray() : null;
            drawing.twoCellAnchor = (newTwoCellAnchors.Count > 0) ?newTwoCellAnchors.ToArray() : null;

            // anchoredShapes is cleared afterwards, so entries from this sheet do not remove
            // anchors when the next sheet is applied.
            if (anchoredShapes != null)
            {
                anchoredShapes.Clear();
            }
        }

        return retValue;

    }

}
