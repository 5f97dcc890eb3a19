/*
 * Converts Spread drawing content to Excel structures and back. Cell notes become cell-anchored
 * text-box shapes, whose position comes from the note's zoomed coordinates walked back onto sheet
 * rows and columns. Sheet charts are collected as chart shapes, with warnings for unsupported
 * types, and chart anchors are paired index by index with blips. Static helpers convert between
 * GDI+ paths and Office path segment lists, and between Spread and Excel alignment and text
 * rotation values. Tab color and right-to-left settings go through the spread control when one is
 * set, otherwise through the owner of the active sheet's first view.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using HorizontalAlignment = FarPoint.Win.HorizontalAlignment;
using VerticalAlignment = FarPoint.Win.VerticalAlignment;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
	/// <summary>
	/// Builds the Excel text-box shape for one cell note. The note's X and Y are zoomed positions.
	/// The code removes the indicator-side offset and divides by zoom to get unzoomed sheet units.
	/// It then walks left or up through columns and rows until the box origin is non-negative
	/// relative to a chosen cell, and hands that cell and area to ComputeShapeAnchor.
	/// </summary>
	private ExcelNoteShape CreateNoteShape(FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note, SheetView sheet, NoteIndicatorPosition indicatorPosition, int rowCount, int columnCount, NoteStyle noteStyle)
	{
		ExcelNoteShape excelNoteShape = new ExcelNoteShape();
		// The shape Id is the note's unique identifier plus 1024; for example, identifier 5 gives
		// Id 1029.
		excelNoteShape.Id = note.UniqueIdentifier + 1024;
		float offsetX = 0f;
		float offsetY = 0f;
		int viewColumn = sheet.GetViewColumnFromModelColumn(note.Column);
		int viewRow = sheet.GetViewRowFromModelRow(note.Row);
		float zoomFactor = note.ZoomFactor;
		// Left-side indicators add the zoomed widths of columnCount columns, starting at the
		// note's view column, into offsetX. Bottom indicators do the same with row heights into
		// offsetY. Example: columnCount 2, widths 64 and 80, zoom 1.5 give offsetX 216.
		if (indicatorPosition == NoteIndicatorPosition.TopLeft || indicatorPosition == NoteIndicatorPosition.BottomLeft)
		{
			for (int i = 0; i < columnCount; i++)
			{
				offsetX += sheet.GetColumnWidth(viewColumn + i) * zoomFactor;
			}
		}
		if (indicatorPosition == NoteIndicatorPosition.BottomLeft || indicatorPosition == NoteIndicatorPosition.BottomRight)
		{
			for (int j = 0; j < rowCount; j++)
			{
				offsetY += sheet.GetRowHeight(viewRow + j) * zoomFactor;
			}
		}
		// With bit 8 of saveFlags set, the hidden flags and Visibility come from the note cell's
		// row and column; otherwise they keep the shape's defaults. Visibility is later passed to
		// ComputeShapeAnchor.
		if (((int)saveFlags & 8) == 8)
		{
			excelNoteShape.RowHidden = !sheet.GetRowVisible(viewRow);
			excelNoteShape.ColumnHidden = !sheet.GetColumnVisible(viewColumn);
			excelNoteShape.Visibility = (!excelNoteShape.RowHidden && !excelNoteShape.ColumnHidden);
		}
		excelNoteShape.Anchor = AnchorProperties.MOVE_AND_SIZE_WITH_CELLS;
		float width = note.Width;
		float height = note.Height;
		// For popup and hidden notes the width is 120 times zoom, which the division below turns
		// back into 120. Height is multiplied by zoom and then divided by it, so it ends equal to
		// note.Height. Other styles divide both stored sizes by zoom. Example: zoom 2 and height
		// 60 give 60 for a popup note and 30 otherwise.
		if (noteStyle == NoteStyle.PopupNote || noteStyle == NoteStyle.Hidden)
		{
			width = 120f * note.ZoomFactor;
			height *= note.ZoomFactor;
		}
		// The indicator offset is subtracted from X but added to Y before both are divided by
		// zoom.
		RectangleF area = new RectangleF((note.X - offsetX) / note.ZoomFactor, (note.Y + offsetY) / note.ZoomFactor, width / note.ZoomFactor, height / note.ZoomFactor);
		int columnOffset = 0;
		int rowOffset = 0;
		// A negative X walks left. Each pass adds the width of column viewColumn + columnOffset
		// and then decrements, and the final increment undoes the last decrement. Example: X -30
		// with 20-wide columns adds viewColumn and viewColumn-1, reaching 10, and leaves
		// columnOffset -1.
		if (area.X < 0f)
		{
			for (; area.X < 0f; columnOffset--)
			{
				area.X += sheet.GetColumnWidth(viewColumn + columnOffset);
			}
			columnOffset++;
		}
		else
		{
			// A non-negative X anchors one column to the right. It combines with columnCount - 1
			// in the ComputeShapeAnchor call below.
			columnOffset = 1;
		}
		// A negative Y walks upward, starting at the row above the note and adding row heights
		// until Y is non-negative. The walk stops before row index -1, so at the top row Y can
		// stay negative. Example: Y -15 with 10-high rows adds rows viewRow-1 and viewRow-2,
		// reaching 5, and leaves rowOffset -2.
		if (area.Y < 0f)
		{
			rowOffset = -1;
			while (area.Y < 0f)
			{
				int previousRow = viewRow + rowOffset;
				if (previousRow < 0)
				{
					break;
				}
				area.Y += sheet.GetRowHeight(viewRow + rowOffset);
				rowOffset--;
			}
			rowOffset++;
		}
		else
		{
			rowOffset = 0;
		}
		// The anchor column is the last column of the span plus columnOffset, and the anchor row
		// is viewRow plus rowOffset. Example: columnCount 1 with a non-negative X gives viewColumn
		// + 1.
		ShapeBounds bounds = ComputeShapeAnchor(null, area, sheet, true, false, false, true, viewColumn + columnCount - 1 + columnOffset, viewRow + rowOffset, excelNoteShape.Visibility);
		bool addRowHeaderColumns = IsSaveStylesFlagSet();
		bool addColumnHeaderRows = IsSaveCompatibilityFlagSet();
		// Each ShapeBounds member is copied to a differently named field: Top to Left_New, Height
		// to LeftOffset, Left to Top_New, and so on. Column indexes gain the row-header column
		// count, and row indexes the column-header row count, when the matching flag check holds.
		excelNoteShape.Left_New = bounds.Top + (addRowHeaderColumns ? sheet.RowHeader.ColumnCount : 0);
		excelNoteShape.LeftOffset = bounds.Height;
		excelNoteShape.Top_New = bounds.Left + (addColumnHeaderRows ? sheet.ColumnHeader.RowCount : 0);
		excelNoteShape.TopOffset = bounds.Width;
		excelNoteShape.Right_New = bounds.Index + (addRowHeaderColumns ? sheet.RowHeader.ColumnCount : 0);
		excelNoteShape.RightOffset = bounds.Y;
		excelNoteShape.Bottom_New = bounds.Order + (addColumnHeaderRows ? sheet.ColumnHeader.RowCount : 0);
		excelNoteShape.BottomOffset = bounds.X;
		// View indexes are used only when bits 0x08 and 0x80 of saveFlags are both set. The row
		// also requires a data model without IGroupSupport; otherwise the note's stored row and
		// column are written.
		bool useViewIndexes = ((int)saveFlags & 0x88) == 136;
		excelNoteShape.FillColor = note.BackColor;
		excelNoteShape.Type = FarPoint.Excel.ShapeType.TEXT_BOX;
		excelNoteShape.Row = ((!(sheet.DataModel is IGroupSupport) & useViewIndexes) ? sheet.GetViewRowFromModelRow(note.Row) : note.row) + (addColumnHeaderRows ? sheet.ColumnHeader.RowCount : 0);
		excelNoteShape.Column = (useViewIndexes ? sheet.GetViewColumnFromModelColumn(note.Column) : note.Column) + (addRowHeaderColumns ? sheet.RowHeader.ColumnCount : 0);
		excelNoteShape.Text = note.Text;
		excelNoteShape.Font = note.Font;
		excelNoteShape.ForeColor = note.ForeColor;
		// Show is read from the cell's current note style, not from the noteStyle argument; only
		// StickyNote shows the note.
		if (sheet.GetNoteStyle(viewRow, viewColumn) == NoteStyle.StickyNote)
		{
			excelNoteShape.Show = true;
		}
		else
		{
			excelNoteShape.Show = false;
		}
		// Justify maps to Justified and Distributed to Distributed. The reverse converters below
		// use the same pairing, so a round trip keeps the value.
		if (note.AlignHorz == HorizontalAlignment.Left)
		{
			excelNoteShape.TextHorizontalAlignment = DrawingTextHorizontalAlignment.Left;
		}
		else if (note.AlignHorz == HorizontalAlignment.Center)
		{
			excelNoteShape.TextHorizontalAlignment = DrawingTextHorizontalAlignment.Center;
		}
		else if (note.AlignHorz == HorizontalAlignment.Right)
		{
			excelNoteShape.TextHorizontalAlignment = DrawingTextHorizontalAlignment.Right;
		}
		else if (note.AlignHorz == HorizontalAlignment.Justify)
		{
			excelNoteShape.TextHorizontalAlignment = DrawingTextHorizontalAlignment.Justified;
		}
		else if (note.AlignHorz == HorizontalAlignment.Distributed)
		{
			excelNoteShape.TextHorizontalAlignment = DrawingTextHorizontalAlignment.Distributed;
		}
		// Vertical Center maps to Middle. For both axes, an alignment outside the five listed
		// values leaves the shape's property as constructed.
		if (note.AlignVert == VerticalAlignment.Top)
		{
			excelNoteShape.TextVerticalAlignment = DrawingTextVerticalAlignment.Top;
		}
		else if (note.AlignVert == VerticalAlignment.Center)
		{
			excelNoteShape.TextVerticalAlignment = DrawingTextVerticalAlignment.Middle;
		}
		else if (note.AlignVert == VerticalAlignment.Bottom)
		{
			excelNoteShape.TextVerticalAlignment = DrawingTextVerticalAlignment.Bottom;
		}
		else if (note.AlignVert == VerticalAlignment.Justify)
		{
			excelNoteShape.TextVerticalAlignment = DrawingTextVerticalAlignment.Justified;
		}
		else if (note.AlignVert == VerticalAlignment.Distributed)
		{
			excelNoteShape.TextVerticalAlignment = DrawingTextVerticalAlignment.Distributed;
		}
		return excelNoteShape;
	}

	/// <summary>
	/// Returns true as soon as any sheet of the control has a non-empty ChartList. It returns false
	/// without a control or when no sheet has one.
	/// </summary>
	public bool IsSpreadContainChart()
	{
		if (spreadControl == null)
		{
			return false;
		}
		foreach (SheetView sheet in spreadControl.Sheets)
		{
			if (sheet != null && sheet.ChartList != null && sheet.ChartList.Count > 0)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsSpreadChart(object value)
	{
		if (value != null)
		{
			return value is SpreadChart;
		}
		return false;
	}

	/// <summary>
	/// CreateExcelShape may return null or a shape of another kind; only ExcelChartShape results
	/// are appended to the caller's list.
	/// </summary>
	private void AddChartShape(SheetView sheet, int sheetIndex, FarPoint.Win.Spread.DrawingSpace.PSShape shape, ref List<ExcelChartShape> chartShapes)
	{
		ExcelShape excelShape = CreateExcelShape(shape, sheet, sheetIndex);
		if (excelShape != null && excelShape is ExcelChartShape)
		{
			chartShapes.Add((ExcelChartShape)excelShape);
		}
	}

	/// <summary>
	/// A shape counts as supported only if it is a SpreadChart and ExcelChartHandler accepts its
	/// chart type.
	/// </summary>
	private bool IsSupportedChart(FarPoint.Win.Spread.DrawingSpace.PSShape shape)
	{
		if (shape is SpreadChart)
		{
			return ExcelChartHandler.IsSupportedChartType((SpreadChart)shape, false);
		}
		return false;
	}

	/// <summary>
	/// Reads the chart anchor at anchorIndex for the sheet and turns it into a blip. When no anchor
	/// exists, null is appended so that blips keeps one entry per index. anchors receives the
	/// anchor only when EnhancedShapeEngine is off. anchorIndex advances in every case, so
	/// consecutive calls read consecutive anchors.
	/// </summary>
	private void AddTwoCellAnchorBlip(short sheetIndex, FarPoint.Win.Spread.DrawingSpace.PSShape shape, ref int anchorIndex, ref List<CT_TwoCellAnchor> anchors, ref List<BlipChart> blips)
	{
		ExcelChartWriter.ExcelGetChartAnchor(sheetIndex, anchorIndex, out string chartName, out CT_TwoCellAnchor anchor);
		if (anchor != null)
		{
			BlipChart item = CreateBlipChart(shape, chartName, anchor.Item);
			blips.Add(item);
			if (!EnhancedShapeEngine)
			{
				anchors.Add(anchor);
			}
		}
		else
		{
			blips.Add(null);
		}
		anchorIndex++;
	}

	/// <summary>
	/// Follows the same steps as AddTwoCellAnchorBlip for absolute anchors, which are obtained by
	/// casting ExportContext to JalneFenChartWriter7.
	/// </summary>
	private void AddAbsoluteAnchorBlip(short sheetIndex, FarPoint.Win.Spread.DrawingSpace.PSShape shape, ref int anchorIndex, ref List<CT_AbsoluteAnchor> anchors, ref List<BlipChart> blips)
	{
		((JalneFenChartWriter7)ExportContext).ExcelGetChartAnchor(sheetIndex, anchorIndex, out string chartName, out CT_AbsoluteAnchor anchor);
		if (anchor != null)
		{
			BlipChart item = CreateBlipChart(shape, chartName, anchor.Item);
			blips.Add(item);
			if (!EnhancedShapeEngine)
			{
				anchors.Add(anchor);
			}
		}
		else
		{
			blips.Add(null);
		}
		anchorIndex++;
	}

	/// <summary>
	/// Scans the drawing container's objects in order and skips anything that is not a chart shape.
	/// Supported charts become ExcelChartShape entries, while unsupported ones add a warning with
	/// the shape name and sheet index instead. The returned list can be empty.
	/// </summary>
	public List<ExcelChartShape> ExcelGetChartShape(int sheetIndex)
	{
		SheetView sheet = GetSheetView((short)sheetIndex);
		List<ExcelChartShape> list = new List<ExcelChartShape>();
		Elements containedObjects = sheet.DrawingContainer.ContainedObjects;
		for (int i = 0; i < containedObjects.Count; i++)
		{
			FarPoint.Win.Spread.DrawingSpace.PSShape shape = containedObjects[i] as FarPoint.Win.Spread.DrawingSpace.PSShape;
			if (shape == null || !IsSpreadChart(shape))
			{
				continue;
			}
			if (IsSupportedChart(shape))
			{
				AddChartShape(sheet, sheetIndex, shape, ref list);
				continue;
			}
			chartHost.AddChartWarningIfMissing(true, resourceManager.GetString("ExcelNotSupportChartType"), shape.Name, sheetIndex, -1);
		}
		return list;
	}

	/// <summary>
	/// Maps points from a pathWidth by pathHeight coordinate space into the target rectangle and
	/// replays the segment list into a GDI+ path. Each segment consumes points in order from one
	/// shared index, so escapeInfo and points must agree or indexing throws. Null inputs or a zero
	/// path size return null before any division.
	/// </summary>
	private static GraphicsPath BuildGraphicsPath(MsoPathEscapeInfo[] escapeInfo, Point[] points, int left, int top, int width, int height, int pathWidth, int pathHeight)
	{
		if (escapeInfo == null || points == null)
		{
			return null;
		}
		if (pathWidth == 0 || pathHeight == 0)
		{
			return null;
		}
		PointF[] array = new PointF[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			Point point = points[i];
			array[i] = default(PointF);
			// Example: point (500, 250) in a 1000 by 1000 path, with left 10, top 20, width 200
			// and height 100, maps to (110, 45).
			array[i].X = (float)left + (float)point.X / (float)pathWidth * (float)width;
			array[i].Y = (float)top + (float)point.Y / (float)pathHeight * (float)height;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.FillMode = FillMode.Alternate;
		int pointIndex = 0;
		graphicsPath.StartFigure();
		PointF current = PointF.Empty;
		for (int j = 0; j < escapeInfo.Length; j++)
		{
			// Close ends the current figure, and End does nothing. CurveTo consumes two control
			// points and an end point, while LineTo and MoveTo consume one point each. Every drawn
			// segment updates current, which is the start of the next segment.
			if (escapeInfo[j].pathType == MsoPathType.Close)
			{
				graphicsPath.CloseFigure();
			}
			else if (escapeInfo[j].pathType == MsoPathType.CurveTo)
			{
				PointF control1 = array[pointIndex];
				pointIndex++;
				PointF control2 = array[pointIndex];
				pointIndex++;
				PointF end = array[pointIndex];
				pointIndex++;
				graphicsPath.AddBezier(current, control1, control2, end);
				current = end;
			}
			else if (escapeInfo[j].pathType != MsoPathType.End)
			{
				if (escapeInfo[j].pathType == MsoPathType.Escape || escapeInfo[j].pathType == MsoPathType.ClientEscape)
				{
					MsoPathEscape escape = escapeInfo[j].escape;
					// The unsigned subtraction admits only escape values 3 through 6, since
					// smaller values wrap to large numbers. These consume four points: the
					// bounding box's two corners, then the arc's start and end points. Other
					// escapes consume no points.
					if ((uint)(escape - 3) <= 3u)
					{
						current = array[pointIndex];
						pointIndex++;
						PointF corner = array[pointIndex];
						pointIndex++;
						PointF startPoint = array[pointIndex];
						pointIndex++;
						PointF endPoint = array[pointIndex];
						pointIndex++;
						RectangleF rectangleF = new RectangleF(current, new SizeF(corner.X - current.X, corner.Y - current.Y));
						float startAngle = (float)GetArcAngle(rectangleF, startPoint);
						float endAngle = (float)GetArcAngle(rectangleF, endPoint);
						float sweepAngle = 0f;
						// A start and end at the same angle draw the full ellipse.
						if (Math.Abs(endAngle - startAngle) < 0.001)
						{
							sweepAngle = 360f;
						}
						else
						{
							if (endAngle < startAngle)
							{
								endAngle += 360f;
							}
							// Clockwise arc escapes sweep positively; the others sweep
							// negatively. For example, start 30 and end 90 give +60 in the
							// positive case and -300 in the negative case.
							bool positiveSweep = escapeInfo[j].escape == MsoPathEscape.ClockwiseArcTo || escapeInfo[j].escape == MsoPathEscape.ClockwiseArc;
							if (positiveSweep)
							{
								if (startAngle < endAngle)
								{
									sweepAngle = endAngle - startAngle;
								}
								else
								{
									sweepAngle = startAngle - endAngle;
								}
							}
							else if (startAngle < endAngle)
							{
								sweepAngle = endAngle - startAngle - 360f;
							}
							else
							{
								sweepAngle = 360f - (startAngle - endAngle);
							}
						}
						graphicsPath.AddArc(rectangleF, startAngle, sweepAngle);
						current = endPoint;
					}
				}
				else if (escapeInfo[j].pathType == MsoPathType.LineTo)
				{
					PointF lineEnd = array[pointIndex];
					pointIndex++;
					graphicsPath.AddLine(current, lineEnd);
					current = lineEnd;
				}
				else if (escapeInfo[j].pathType == MsoPathType.MoveTo)
				{
					graphicsPath.StartFigure();
					current = array[pointIndex];
					pointIndex++;
				}
			}
		}
		return graphicsPath;
	}

	/// <summary>
	/// Returns the angle of point around the rectangle's centre, in degrees from 0 up to 360,
	/// measured with Y growing downward so angles increase clockwise on screen. Example: for centre
	/// (0, 0), the points (10, 10), (-10, 10), (-10, -10) and (10, -10) give 45, 135, 225 and 315.
	/// A point straight below the centre has dx 0, and Atan of the infinite ratio gives 90.
	/// </summary>
	private static double GetArcAngle(RectangleF bounds, PointF point)
	{
		float centerY = (bounds.Top + bounds.Bottom) / 2f;
		float centerX = (bounds.Left + bounds.Right) / 2f;
		float dy = point.Y - centerY;
		float dx = point.X - centerX;
		if (dy >= 0f && dx >= 0f)
		{
			double angle = Math.Atan(dy / dx);
			return angle * 180.0 / Math.PI;
		}
		if (dy >= 0f && dx < 0f)
		{
			double angle2 = Math.Atan(dy / (0f - dx));
			return 180.0 - angle2 * 180.0 / Math.PI;
		}
		if (dy < 0f && dx < 0f)
		{
			double angle3 = Math.Atan(-dy / (0f - dx));
			return 180.0 + angle3 * 180.0 / Math.PI;
		}
		if (dy < 0f && dx >= 0f)
		{
			double angle4 = Math.Atan(-dy / dx);
			return 360.0 - angle4 * 180.0 / Math.PI;
		}
		// Reached only when every comparison fails, which happens for NaN differences.
		return 0.0;
	}

	/// <summary>
	/// Inverts the scaling in BuildGraphicsPath, truncating to whole path units. Example: (110, 45)
	/// with left 10, top 20, width 200, height 100 and a 1000 by 1000 path gives (500, 250). Null
	/// or empty input gives an empty array.
	/// </summary>
	private static Point[] ScalePoints(PointF[] points, int left, int top, int width, int height, int pathWidth, int pathHeight)
	{
		if (points == null || points.Length == 0)
		{
			return new Point[0];
		}
		Point[] array = new Point[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			array[i] = default(Point);
			array[i].X = (int)((float)((points[i].X - (float)left) / (float)width) * (float)pathWidth);
			array[i].Y = (int)((float)((points[i].Y - (float)top) / (float)height) * (float)pathHeight);
		}
		return array;
	}

	/// <summary>
	/// Turns the GDI+ point types of path into a segment list. The low three bits mark a start (0),
	/// a line (1) or a Bezier (3), and the 0x80 flag marks the end of a closed subpath. Each Bezier
	/// segment covers three points, so the index skips the two that follow and the close check then
	/// reads the third. An End entry is always appended; a null path gives null.
	/// </summary>
	private static MsoPathEscapeInfo[] GetPathEscapeInfo(GraphicsPath path)
	{
		if (path == null)
		{
			return null;
		}
		List<MsoPathEscapeInfo> list = new List<MsoPathEscapeInfo>();
		for (int i = 0; i < path.PointCount; i++)
		{
			if ((path.PathTypes[i] & 7) == 0)
			{
				MsoPathEscapeInfo item = new MsoPathEscapeInfo
				{
					pathType = MsoPathType.MoveTo,
					segments = 0
				};
				list.Add(item);
			}
			else if ((path.PathTypes[i] & 7) == 1)
			{
				MsoPathEscapeInfo item2 = new MsoPathEscapeInfo
				{
					pathType = MsoPathType.LineTo,
					segments = 1
				};
				list.Add(item2);
			}
			else if ((path.PathTypes[i] & 7) == 3)
			{
				MsoPathEscapeInfo item3 = new MsoPathEscapeInfo
				{
					pathType = MsoPathType.CurveTo,
					segments = 1
				};
				list.Add(item3);
				i += 2;
			}
			if ((path.PathTypes[i] & 0x80) == 128)
			{
				MsoPathEscapeInfo item4 = new MsoPathEscapeInfo
				{
					pathType = MsoPathType.Close,
					segments = 1
				};
				list.Add(item4);
			}
		}
		MsoPathEscapeInfo item5 = new MsoPathEscapeInfo
		{
			pathType = MsoPathType.End,
			segments = 0
		};
		list.Add(item5);
		return list.ToArray();
	}

	/// <summary>
	/// Unknown values fall back to Center. Each of the five named values round-trips through
	/// ToExcelHorizontalAlignment.
	/// </summary>
	private static HorizontalAlignment ToWinHorizontalAlignment(DrawingTextHorizontalAlignment alignment)
	{
		switch (alignment)
		{
		case DrawingTextHorizontalAlignment.Left:
			return HorizontalAlignment.Left;
		case DrawingTextHorizontalAlignment.Center:
			return HorizontalAlignment.Center;
		case DrawingTextHorizontalAlignment.Right:
			return HorizontalAlignment.Right;
		case DrawingTextHorizontalAlignment.Distributed:
			return HorizontalAlignment.Distributed;
		case DrawingTextHorizontalAlignment.Justified:
			return HorizontalAlignment.Justify;
		default:
			return HorizontalAlignment.Center;
		}
	}

	private static DrawingTextHorizontalAlignment ToExcelHorizontalAlignment(HorizontalAlignment alignment)
	{
		switch (alignment)
		{
		case HorizontalAlignment.Left:
			return DrawingTextHorizontalAlignment.Left;
		case HorizontalAlignment.Center:
			return DrawingTextHorizontalAlignment.Center;
		case HorizontalAlignment.Right:
			return DrawingTextHorizontalAlignment.Right;
		case HorizontalAlignment.Distributed:
			return DrawingTextHorizontalAlignment.Distributed;
		case HorizontalAlignment.Justify:
			return DrawingTextHorizontalAlignment.Justified;
		default:
			return DrawingTextHorizontalAlignment.Center;
		}
	}

	/// <summary>
	/// Middle maps to Center, and unknown values also become Center. The five named values
	/// round-trip with ToExcelVerticalAlignment.
	/// </summary>
	private static VerticalAlignment ToWinVerticalAlignment(DrawingTextVerticalAlignment alignment)
	{
		switch (alignment)
		{
		case DrawingTextVerticalAlignment.Top:
			return VerticalAlignment.Top;
		case DrawingTextVerticalAlignment.Middle:
			return VerticalAlignment.Center;
		case DrawingTextVerticalAlignment.Bottom:
			return VerticalAlignment.Bottom;
		case DrawingTextVerticalAlignment.Distributed:
			return VerticalAlignment.Distributed;
		case DrawingTextVerticalAlignment.Justified:
			return VerticalAlignment.Justify;
		default:
			return VerticalAlignment.Center;
		}
	}

	private static DrawingTextVerticalAlignment ToExcelVerticalAlignment(VerticalAlignment alignment)
	{
		switch (alignment)
		{
		case VerticalAlignment.Top:
			return DrawingTextVerticalAlignment.Top;
		case VerticalAlignment.Center:
			return DrawingTextVerticalAlignment.Middle;
		case VerticalAlignment.Bottom:
			return DrawingTextVerticalAlignment.Bottom;
		case VerticalAlignment.Distributed:
			return DrawingTextVerticalAlignment.Distributed;
		case VerticalAlignment.Justify:
			return DrawingTextVerticalAlignment.Justified;
		default:
			return DrawingTextVerticalAlignment.Middle;
		}
	}

	/// <summary>
	/// The three rotated values map to vertical orientations and round-trip with
	/// ToExcelTextRotation; any other rotation becomes horizontal.
	/// </summary>
	private static TextOrientation ToWinTextOrientation(DrawingTextRotation rotation)
	{
		switch (rotation)
		{
		case DrawingTextRotation.None:
			return TextOrientation.TextHorizontal;
		case DrawingTextRotation.RotateDownVert90:
			return TextOrientation.TextVerticalFlipped;
		case DrawingTextRotation.Rotate90Hort:
			return TextOrientation.TextVertical;
		case DrawingTextRotation.RotateUpVert270:
			return TextOrientation.TextTopDown;
		default:
			return TextOrientation.TextHorizontal;
		}
	}

	/// <summary>
	/// Orientations with no drawing rotation (flipped, right-to-left, custom) collapse to horizontal.
	/// Converting back therefore does not restore them.
	/// </summary>
	private static DrawingTextRotation ToExcelTextRotation(TextOrientation orientation)
	{
		switch (orientation)
		{
		case TextOrientation.TextTopDown:
			return DrawingTextRotation.RotateUpVert270;
		case TextOrientation.TextVertical:
			return DrawingTextRotation.Rotate90Hort;
		case TextOrientation.TextVerticalFlipped:
			return DrawingTextRotation.RotateDownVert90;
		default:
			return DrawingTextRotation.None;
		}
	}

	/// <summary>
	/// An empty color returns false and changes nothing. Without a spread control, the tab is found
	/// through the owner of the active sheet's first view. There the index is recomputed from the
	/// active sheet's position, so sheetIndex is ignored. True is returned even when neither branch
	/// applies.
	/// </summary>
	public bool ExcelSetSheetTabColor(short sheetIndex, Color color)
	{
		if (color.IsEmpty)
		{
			return false;
		}
		if (spreadControl != null)
		{
			spreadControl.TabStrip[sheetIndex].BackColor = color;
		}
		else if (activeSheet.SpreadViews.Count > 0 && ((SpreadView)activeSheet.SpreadViews[0]).Owner != null)
		{
			sheetIndex = (short)((SpreadView)activeSheet.SpreadViews[0]).Sheets.IndexOf(activeSheet);
			((SpreadView)activeSheet.SpreadViews[0]).Owner.TabStrip[sheetIndex].BackColor = color;
		}
		return true;
	}

	/// <summary>
	/// Returns true only when a non-empty color is found; a missing tab in the control's strip
	/// leaves Color.Empty. The fallback uses the same active-sheet lookup as ExcelSetSheetTabColor.
	/// </summary>
	public bool ExcelGetSheetTabColor(short sheetIndex, out Color color)
	{
		color = Color.Empty;
		if (spreadControl != null)
		{
			SheetTab sheetTab = spreadControl.TabStrip[sheetIndex];
			color = ((sheetTab != null) ? sheetTab.BackColor : Color.Empty);
		}
		else if (activeSheet.SpreadViews.Count > 0 && ((SpreadView)activeSheet.SpreadViews[0]).Owner != null)
		{
			sheetIndex = (short)((SpreadView)activeSheet.SpreadViews[0]).Sheets.IndexOf(activeSheet);
			color = ((SpreadView)activeSheet.SpreadViews[0]).Owner.TabStrip[sheetIndex].BackColor;
		}
		return !color.IsEmpty;
	}

	/// <summary>
	/// Stores the flag and always reports success.
	/// </summary>
	public bool ExcelSetDrawingObjetsVisible(bool visible)
	{
		drawingObjectsVisible = visible;
		return true;
	}

	/// <summary>
	/// Returns true in every case.
	/// </summary>
	public bool ExcelGetDrawingObjectVisble()
	{
		return true;
	}

	/// <summary>
	/// Sets the shape, blip and anchor lists to null together.
	/// </summary>
	public void ClearShapeLists()
	{
		shapeList = null;
		blipList = null;
		anchorList = null;
	}

	/// <summary>
	/// Reads right-to-left from the control, or else from the owner of the active sheet's first
	/// view. Returns false when neither exists.
	/// </summary>
	public bool ExcelGetRightToLeft()
	{
		if (spreadControl != null)
		{
			return spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
		}
		if (activeSheet != null && activeSheet.SpreadViews.Count > 0 && ((SpreadView)activeSheet.SpreadViews[0]).Owner != null)
		{
			return ((SpreadView)activeSheet.SpreadViews[0]).Owner.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
		}
		return false;
	}

	/// <summary>
	/// Created on first read with the control's workbook, or without a control the active sheet's
	/// workbook (null when there is no active sheet). Assigning a handler points its XmlRead back
	/// at this exporter. Assigning null clears it, so the next read creates a new handler.
	/// </summary>
	internal ExcelFileHandler FileHandler
	{
		get
		{
			if (fileHandler == null)
			{
				fileHandler = new ExcelFileHandler(this, spreadControl != null ? spreadControl.Workbook : activeSheet?.Worksheet.Workbook);
			}
			return fileHandler;
		}
		set
		{
			fileHandler = value;
			if (fileHandler != null)
			{
				fileHandler.XmlRead = this;
			}
		}
	}

	/// <summary>
	/// Both entry points share ProcessDrawingAnchors. This one passes blips as a Hashtable with a
	/// null list, while ExcelSetShapes passes a list with a null Hashtable.
	/// </summary>
	public bool ExcelSetShapeBlips(short sheetIndex, CT_OfficeStyleSheet styleSheet, CT_Drawing1 drawing, Hashtable blips)
	{
		return ProcessDrawingAnchors(sheetIndex, styleSheet, drawing, null, blips);
	}

	public bool ExcelSetShapes(short sheetIndex, CT_OfficeStyleSheet styleSheet, CT_Drawing1 drawing, List<Blip> blips)
	{
		return ProcessDrawingAnchors(sheetIndex, styleSheet, drawing, blips, null);
	}
}
