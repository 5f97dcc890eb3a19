/*
 * Converts between GDI+ drawing data and the spreadsheet file's DrawingML structures, and places
 * imported picture shapes on a sheet. Graphics paths become scaled path elements through a pair of
 * scaling helpers whose math is the inverse of each other, and shadow offsets are turned into a
 * direction, distance and angle. Row and column helpers turn fractional cell positions into pixel
 * offsets and back, adjusting for header rows or columns when save flags ask for it. Picture
 * import keeps a per-sheet cache of shape ids so the same shape is added only once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using System.Numerics;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using System.Text;
using FarPoint.Excel.EntityClassLibrary.ChartML;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.ThreadedComment;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
#region Spread Shape

	/// <summary>
	/// Emits a single path whose width and height are the sheet size in path units; each GDI+ point
	/// is shifted by the offset and scaled into those units. A null path yields an empty array
	/// rather than a path with no elements.
	/// </summary>
	private CT_Path2D[] ConvertGraphicsPath(GraphicsPath gp, float offsetX, float offsetY, float sheetWidth, float sheetHeight)
	{
		if (gp == null)
		{
			return new CT_Path2D[0];
		}

		CT_Path2D path = new CT_Path2D();
		path.w = (long)(sheetWidth * 914400f / ColumnEmuFactor);
		path.h = (long)(sheetHeight * 914400f / RowEmuFactor);
		path.fill = ST_PathFillMode.norm;

		List<object> cPaths = new List<object>();
		List<ItemsChoiceType> elementsName = new List<ItemsChoiceType>();

		// Items and ItemsElementName are filled in parallel, one name per element, so their
		// indexes must stay aligned.
		for (int i = 0; i < gp.PointCount; i++)
		{
			// Only the low type bits are compared; the flag bits, such as the close marker, are
			// tested separately below.
			if ((gp.PathTypes[i] & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Start)
			{
				CT_Path2DMoveTo cMoveTo = new CT_Path2DMoveTo();
				cMoveTo.pt = ToAdjPoint2D(gp.PathPoints[i], path.w, path.h, 
				                  offsetX, offsetY, sheetWidth, sheetHeight);

				cPaths.Add(cMoveTo);
				elementsName.Add(ItemsChoiceType.moveTo);

			}
			else if ((gp.PathTypes[i] & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Line)
			{
				CT_Path2DLineTo cLineTo = new CT_Path2DLineTo();
				cLineTo.pt = ToAdjPoint2D(gp.PathPoints[i], path.w, path.h, 
				                  offsetX, offsetY, sheetWidth, sheetHeight);
				cPaths.Add(cLineTo);
				elementsName.Add(ItemsChoiceType.lnTo);
			}
			else if ((gp.PathTypes[i] & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Bezier)
			{
				CT_Path2DCubicBezierTo cBezierTo = new CT_Path2DCubicBezierTo();
				cBezierTo.pt = new CT_AdjPoint2D[3];
				cBezierTo.pt[0] = ToAdjPoint2D(gp.PathPoints[i], path.w, path.h, 
				                       offsetX, offsetY, sheetWidth, sheetHeight);
				if (++i < gp.PointCount)
				{
					cBezierTo.pt[1] = ToAdjPoint2D(gp.PathPoints[i], path.w, path.h, 
					                       offsetX, offsetY, sheetWidth, sheetHeight);
				}
				if (++i < gp.PointCount)
				{
					cBezierTo.pt[2] = ToAdjPoint2D(gp.PathPoints[i], path.w, path.h, 
					                       offsetX, offsetY, sheetWidth, sheetHeight);
				}
				cPaths.Add(cBezierTo);
				elementsName.Add(ItemsChoiceType.cubicBezTo);
			}

			// close the shape
			if ((gp.PathTypes[i] & (byte)PathPointType.CloseSubpath) == (byte)PathPointType.CloseSubpath)
			{
				CT_Path2DClose close = new CT_Path2DClose();
				cPaths.Add(close);
				elementsName.Add(ItemsChoiceType.close);
			}
		}
		
		path.Items = cPaths.ToArray();
		path.ItemsElementName = elementsName.ToArray();

		return new CT_Path2D[] { path };
	}

	/// <summary>
	/// Reverse of ToAdjPoint2D: a path coordinate is scaled back to sheet units and the offset is
	/// added again.
	/// </summary>
	static PointF ToPointF(CT_AdjPoint2D point, long sheetWidth, long sheetHeight, 
		                 int offsetX, int offsetY, int sheetWidth1, int sheetHeight1)
	{
		float x = (float)(GetScaledValue(point.x, sheetWidth, sheetWidth1) + offsetX);
		float y = (float)(GetScaledValue(point.y, sheetHeight, sheetHeight1) + offsetY);
		
		return new PointF(x, y);
	}

	/// <summary>
	/// Example: point.X 150, offsetX 100, sheetWidth1 200, path width 10000 gives
	/// (150-100)/200*10000 = 2500, written as "2500".
	/// </summary>
	static CT_AdjPoint2D ToAdjPoint2D(PointF point, long sheetWidth, long sheetHeight, 
		                        float offsetX, float offsetY, float sheetWidth1, float sheetHeight1)
	{
		CT_AdjPoint2D p = new CT_AdjPoint2D();

		p.x = FormatScaledValue(point.X - offsetX, sheetWidth, sheetWidth1);
		p.y = FormatScaledValue(point.Y - offsetY, sheetHeight, sheetHeight1);

		return p;
	}

	/// <summary>
	/// Maps a path coordinate string to sheet units, e.g. "2500" with size1 10000 and size 200
	/// gives 50. An unparsable string counts as 0, and a zero path size returns 0 instead of
	/// dividing.
	/// </summary>
	static double GetScaledValue(string point, long size1, long size)
	{
		if (size1 == 0)
		{
			return 0.0;
		}
		
		return ParseDouble(point) / size1 * size;
	}

	/// <summary>
	/// Truncates toward zero when casting to long, so 2500.9 becomes "2500"; invariant culture
	/// keeps the digits free of locale grouping.
	/// </summary>
	static string FormatScaledValue(double point, long size1, float size)
	{
		if (size == 0)
		{
			return "0";
		}
		
		return ((long)(point / size * size1)).ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Uses the current culture for parsing, and any failure is reported as 0 rather than thrown.
	/// </summary>
	static double ParseDouble(string point)
	{
		double val = 0;
		if (double.TryParse(point, out val))
		{
			return val;
		}
		return 0;
	}

	/// <summary>
	/// Axis-aligned directions use only the matching component, so Right with X 4 and Y 3 gives 4;
	/// diagonal and unknown directions use the full length, 5 for the same values.
	/// </summary>
	static float GetShadowDistance(ShadowDirection direct, float X, float Y)
	{
		switch (direct)
		{
			case ShadowDirection.None:
				return 0;
			case ShadowDirection.Right:
				return Math.Abs(X);
			case ShadowDirection.Bottom:
				return Math.Abs(Y);
			case ShadowDirection.Left:
				return Math.Abs(X);
			case ShadowDirection.Top:
				return Math.Abs(Y);
			default:
				return (float)Math.Sqrt(X * X + Y * Y);
		}
	}

	/// <summary>
	/// Axis directions return fixed angles; diagonals compute an arctangent of the offsets and add
	/// the quadrant base, e.g. X 3 and Y 3 give 45 for BottomRight and 45+90 = 135 for BottomLeft.
	/// </summary>
	static int GetShadowAngle(ShadowDirection direct, float X, float Y)
	{
		int direction = 1;
		switch (direct)
		{
			case ShadowDirection.None:
				return 0;
			case ShadowDirection.Right:
				return 0;
			case ShadowDirection.BottomRight:
				direction = 1;
				break;
			case ShadowDirection.Bottom:
				return 90;
			case ShadowDirection.BottomLeft:
				direction = 2;
				break;
			case ShadowDirection.Left:
				return 180;
			case ShadowDirection.TopLeft:
				direction = 3;
				break;
			case ShadowDirection.Top:
				return 270;
			case ShadowDirection.TopRight:
				direction = 4;
				break;
			default:
				return 0;
		}

		// A divisor of zero gives a division by zero, which Atan takes to plus or minus 90 degrees,
		// not an exception. The cast truncates toward zero, so 44.9 becomes 44. Directions 1 and 3
		// measure from the horizontal, 2 and 4 from the vertical.
		int tempangle = (int)(Math.Atan(X / Y) * 180 / Math.PI);
		int horizontalAngle = (int)(Math.Atan(Y / X) * 180 / Math.PI);
		if (direction == 1)
		{
			return horizontalAngle;
		}
		else if (direction == 2)
		{
			return tempangle + 90;
		}
		else if (direction == 3)
		{
			return horizontalAngle + 180;
		}
		else if (direction == 4)
		{
			return tempangle + 270;
		}
		return 0;
	}

	/// <summary>
	/// Tests the eight compass angles in order from 0 to 315 with a tolerance argument of 23; the
	/// first that matches wins, and anything unmatched falls back to Right.
	/// </summary>
	static ShadowDirection GetShadowDirection(int direct)
	{
		if (IsAngleNear(0, direct, 23))
		{
			return ShadowDirection.Right;
		}

		if (IsAngleNear(45, direct, 23))
		{
			return ShadowDirection.BottomRight;
		}

		if (IsAngleNear(90, direct, 23))
		{
			return ShadowDirection.Bottom;
		}

		if (IsAngleNear(135, direct, 23))
		{
			return ShadowDirection.BottomLeft;
		}

		if (IsAngleNear(180, direct, 23))
		{
			return ShadowDirection.Left;
		}

		if (IsAngleNear(225, direct, 23))
		{
			return ShadowDirection.TopLeft;
		}

		if (IsAngleNear(270, direct, 23))
		{
			return ShadowDirection.Top;
		}

		if (IsAngleNear(315, direct, 23))
		{
			return ShadowDirection.TopRight;
		}

		return ShadowDirection.Right;
	}

	/// <summary>
	/// Splits a distance into absolute X and Y parts for an angle in degrees, e.g. distance 10 at
	/// 45 gives about 7.07 for both; signs are dropped, so the direction must be tracked
	/// separately.
	/// </summary>
	static void GetRotatedExtents(int direct, float dis, out float XoffSet, out float YoffSet)
	{
		XoffSet = Math.Abs((float)(dis * Math.Cos(direct * Math.PI / 180)));
		YoffSet = Math.Abs((float)(dis * Math.Sin(direct * Math.PI / 180)));
	}

	/// <summary>
	/// Starting from bRow and rCol, adds whole row heights and column widths until the next would
	/// exceed the given height or width. The refs then hold the first row and column that do not
	/// fit entirely, and the out values the space left over. Example: height 50 with rows of 20
	/// stops after two rows, leaving 10.
	/// </summary>
	static bool ComputeCellSpan(SheetView sv, double width, double height, 
		                         ref int bRow, ref int rCol, out double botomSpace, out double rightSpace, 
		                         bool addHeader, ExcelSaveFlags flag, PSShape shp, bool frombottom)
	{
		int row = bRow;
		
		int col = rCol;
		bRow = -1;
		rCol = -1;

		botomSpace = 0;
		rightSpace = 0;

		double totalHeight = 0;
		// With the OOXML flag set and the shape not following cells, row sizes come from
		// GetRowSize; otherwise hidden-state choice is made inline below.
		bool unhide = ((flag & ExcelSaveFlags.UseOOXMLFormat) == ExcelSaveFlags.UseOOXMLFormat);
		// frombottom chooses which shape setting governs the walk: moving with cells for the
		// bottom edge, sizing with cells otherwise.
		bool move = frombottom ? shp.DynamicMove : shp.DynamicSize;
		while (true)
		{
			bool isVisable = sv.IsRowHiddenByFilter(row);
			bool cond = sv.GetRowVisibleInverse(row, false);
			double height1 = 0;
			if (unhide && !move)
			{
				height1 = GetRowSize(row, sv, addHeader, isVisable, cond);
			}
			else
			{
				// Rows past the sheet's row count use the default height, so a span can extend
				// beyond existing rows.
				height1 = (row < sv.RowCount) ?
					(isVisable && cond && !addHeader) ? sv.GetRowHeightInternal(row, false) : sv.GetRowHeightInternal(row, true)
					: DefaultRowHeight;
			}
				

			if (totalHeight + height1 > height)
			{
				break;
			}

			totalHeight += height1;
			row++;
		}
		bRow = row;
		botomSpace = height - totalHeight;

		double totalWidth = 0;
		while (true)
		{
			// Columns past the column count use the default width, like rows above.
			double width1 = (col < sv.ColumnCount) ? sv.GetColumnWidthInternal(col, true) : DefaultColumnWidth;

			if (totalWidth + width1 > width)
			{
				break;
			}
			totalWidth += width1;
			col++;
		}

		rCol = col;
		rightSpace = width - totalWidth;
		
		if (bRow == -1 || rCol == -1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Grows the sheet so a marker's row and column exist, making the count index+1 when the marker
	/// is at or past it. isFreezing is cleared for each assignment and set to true afterwards,
	/// whatever it was before.
	/// </summary>
	private void EnsureSheetSize(SheetView sv, CT_Marker2 temp)
	{
		if (sv != null && temp != null)
		{
			if (temp.row >= sv.RowCount)
			{
				sv.isFreezing = false;
				sv.RowCount = temp.row + 1;
				sv.isFreezing = true;
			}
			
			if (temp.col >= sv.ColumnCount)
			{
				sv.isFreezing = false;
				sv.ColumnCount = temp.col + 1;
				sv.isFreezing = true;
			}
		}
	}
#endregion

	/// <summary>
	/// Adds a warning only when none exists for the same sheet, row, column and code; the message
	/// text is not compared, so a second message for that cell and code is dropped. Nothing happens
	/// when warnings is null.
	/// </summary>
	public void AddExportWarningMessage(short sheetIndex, int row, int col, string message, ExcelWarningCode code)
	{
		if (warnings != null)
		{
			// The message argument is a resource key; the localized text is what gets stored.
			string warningMessage = resourceManager.GetString(message);

			bool exists = false;
			for (int i = 0; i < warnings.WarningList.Count; i++)
			{
				ExcelWarning warning = warnings.WarningList[i] as ExcelWarning;
				if (warning != null)
				{
					if (warning.Sheet == sheetIndex && warning.Row == row && warning.Column == col && warning.Code == code)
					{ exists = true; break; }
				}
			}
			
			if (!exists)
			{
				warnings.AddWarning(warningMessage, code, sheetIndex, row, col);
			}
		}
	}
	
	/// <summary>
	/// Returns the index plus the fraction of the cell covered by the leftover pixels, e.g. index
	/// 3, 16 pixels in a 64-pixel row gives 3.25. A zero-size row or column returns the bare index.
	/// </summary>
	public double ExcelGetBasedIndexPosition(short sheetIndex, int index, int leftOverPelWidth, bool isRow)
	{
		SheetView sv = GetSheet(sheetIndex);
		double pelWidth = 0;
		if (isRow)
		{
			pelWidth = sv.RowAxisModel.GetSize(sv.GetModelRowFromViewRow(index));
		}
		else
		{
			pelWidth = sv.ColumnAxisModel.GetSize(sv.GetModelColumnFromViewColumn(index));
		}

		double position = index;
		if (pelWidth != 0)
		{
			position += (double)leftOverPelWidth / pelWidth;
		}
		return position;
	}
	
	/// <summary>
	/// Get Offset as the unit is pel
	/// </summary>
	public int ExcelGetOffset(short sheetIndex, int index, double offset, bool isRow)
	{
		int ret = 0;
		SheetView sv = GetSheet(sheetIndex);
		bool optimized = ((saveFlags & ExcelSaveFlags.UseOOXMLFormat) == ExcelSaveFlags.UseOOXMLFormat);
		int index1 = index;
		if (isRow)
		{
			if (HasSaveFlag4())
			{
				index1 -= sv.ColumnHeader.RowCount;
			}
			// Rows beyond the row count fall back to 20 pixels.
			float rowHeight = 20;
			if (index1 < sv.RowCount)
			{
				rowHeight = optimized ? sv.BuildPreferredRowHeightOptions(index1, false, false, false, false, true) : sv.RowAxisModel.GetSize(sv.GetModelRowFromViewRow(index1));
			}
			
			ret = (int)Math.Floor(rowHeight * offset);
		}
		else
		{
			if (HasSaveFlag2())
			{
				index1 -= sv.RowHeader.ColumnCount;
			}

			float columnWidth = (index1 < sv.ColumnCount) ? 
				sv.ColumnAxisModel.GetSize(sv.GetModelColumnFromViewColumn(index1)) : DefaultColumnWidth;
			ret = (int)Math.Floor(columnWidth * offset);
		}
		return ret;
	}
	
	/// <summary>
	/// Get Offset as the unit is pel
	/// </summary>
	public int ExcelGetOffset(short sheetIndex, double offset, bool isRow)
	{
		int ret = 0;
		SheetView sv = GetSheet(sheetIndex);
		int index = (int)Math.Floor(offset);
		if (isRow)
		{
			if (HasSaveFlag4())
			{
				offset -= sv.ColumnHeader.RowCount;
				index -= sv.ColumnHeader.RowCount;
			}
			ret = (int)Math.Floor(sv.RowAxisModel.GetSize(sv.GetModelRowFromViewRow(index)) * (offset - index));
		}
		else
		{
			if (HasSaveFlag2())
			{
				offset -= sv.RowHeader.ColumnCount;
				index -= sv.RowHeader.ColumnCount;
			}
			ret = (int)Math.Floor(sv.ColumnAxisModel.GetSize(sv.GetModelColumnFromViewColumn(index)) * (offset - index));
		}
		return ret;
	}

	/// <summary>
	/// Builds a camera shape or a rectangle picture from an imported picture record, sizes and
	/// places it from its cell anchor, and attaches it to the sheet. Returns false only for a null
	/// shape; an id already seen on this sheet returns true without adding anything.
	/// </summary>
	public bool ExcelAddPictShape(short sheet, ExcelPictShape shape)
	{
		if (shape == null)
		{ return false; }
		// Without a spread control, the active sheet index is used for the id cache instead of the
		// given sheet number.
		short sheetIndex = this.spreadControl != null ? sheet : (short)activeSheetIndex;
		List<string> spidList = this.imageCache[sheetIndex] as List<string>;
		if (spidList == null)
		{
			spidList = new List<string>();
			this.imageCache.Add(sheetIndex, spidList);
		}
		if (!string.IsNullOrEmpty(shape.SpId) && spidList.Contains(shape.SpId))
		{ return true; }

		SheetView sv = null;
		if (this.spreadControl != null)
		{ sv = this.spreadControl.Sheets[MapSheetIndex(sheet)]; }
		else
		{ sv = sheetView; }
		if (sv != null)
		{
			List<SpreadCameraShape> shapeList = null;
			if (!this.CameraShapes.ContainsKey(sv.SheetName))
			{
				shapeList = new List<SpreadCameraShape>();
				this.CameraShapes.Add(sv.SheetName, shapeList);
			}
			else
			{
				shapeList = (List<SpreadCameraShape>)this.CameraShapes[sv.SheetName];
			}

			PSShape shp = null;
			Image srcImage = null;
			if (shape != null && shape.Blip != null && shape.Blip.Stream != null)
			{
				// The blip stream is rewound so the image is read from its start even if it was
				// read before.
				if (shape.Blip.Stream.Position != 0)
				{ shape.Blip.Stream.Position = 0; }
				srcImage = Image.FromStream(shape.Blip.Stream);
			}

			// A formula with no "#REF!" makes a camera shape that keeps the decoded image as its
			// cached picture; otherwise the image becomes the fill of a plain rectangle.
			if (!string.IsNullOrEmpty(shape.Formula) && !shape.Formula.Contains("#REF!"))
			{
				shp = new SpreadCameraShape(shape.Formula, true);
				if (srcImage != null)
				{
					(shp as SpreadCameraShape).SetCachedImage(srcImage);
				}
			}
			else
			{
				shp = new RectangleShape();
				shp.Picture = srcImage;
			}

			shp.ShapeOutlineStyle = shape.SpreadLineDashing;
			shp.ShapeOutlineColor = shape.LineColor;
			if (shape.SpreadLineWeight > 0)
			{
				shp.ShapeOutlineThickness = shape.SpreadLineWeight;
			}
			shp.FlipVertical = shape.FlippedVertical;
			shp.FlipHorizontal = shape.FlippedHorizontal;

			shp.CanPrint = shape.PrintObject;
			shp.DynamicMove = shape.MoveWithCells;
			shp.DynamicSize = shape.SizeWithCells;
			
			if (shp is SpreadCameraShape)
			{
				(shp as SpreadCameraShape).needsSizeSet = shape.AutoPict;
			}

			int width = 0;
			int height = 0;
			int leftX = 0;
			int topY = 0;
			int rightX = 0;
			int bottomY = 0;

			// Row and column anchor values are copied for later use, but the anchor is attached
			// only when the shape moves with cells.
			ShapeAnchor anchor = new ShapeAnchor();
			anchor.p_a = shape.TopRow;
			anchor.p_c = (int)shape.TopOffSet;
			anchor.p_e = shape.BottomRow;
			anchor.p_g = (int)shape.BotomOffSet;
			anchor.p_b = shape.LeftColumn;
			anchor.p_d = (int)shape.LeftOffSet;
			anchor.p_f = shape.RightColumn;
			anchor.p_h = (int)shape.RightOffSet;

			
			if (shape != null)
			{
				// Pixel edges are sums of the sizes of all earlier rows or columns plus the
				// in-cell offset, which is clamped to the size of that anchor row or column.
				for (int i = 0; i < shape.LeftColumn; i++)
				{
					leftX += sv.GetColumnWidth(i);
				}
				
				for (int i = 0; i < shape.TopRow; i++)
				{
					topY += sv.GetRowHeight(i);
				}
				
				leftX += Math.Min((int)shape.LeftOffSet, sv.GetColumnWidth(shape.LeftColumn));
				topY += Math.Min((int)shape.TopOffSet, sv.GetRowHeight(shape.TopRow));
				
				for (int i = 0; i < shape.RightColumn; i++)
				{
					rightX += sv.GetColumnWidth(i);
				}
				
				for (int i = 0; i < shape.BottomRow; i++)
				{
					bottomY += sv.GetRowHeight(i);
				}
				
				rightX += Math.Min((int)shape.RightOffSet, sv.GetColumnWidth(shape.RightColumn));
				bottomY += Math.Min((int)shape.BotomOffSet, sv.GetRowHeight(shape.BottomRow));
				
				width = rightX - leftX;
				height = bottomY - topY;
			}
			
			RectangleF rec = new RectangleF(leftX, topY, width, height);
			// Each flip mirrors the angle, e.g. 30 becomes 330; with both flips it returns to 30
			// after wrapping.
			float angle = shape.RotateAngle / 65596f;
			if (shape.FlippedHorizontal)
			{
				angle = 360 - angle;
			}
			if (shape.FlippedVertical)
			{
				angle = 360 - angle;
			}

			// Repeated wrapping keeps the angle within 0 to 360 inclusive, however far outside the
			// input lies.
			while (angle < 0 || angle > 360)
			{
				if (angle < 0)
				{
					angle += 360;
				}
				if (angle > 360)
				{
					angle -= 360;
				}
			}
			
			if (ExcelGeometryHelper.m_g(angle))
			{
				ExcelGeometryHelper.m_e(-90, ref rec);
			}
			int orientation = 0;
			bool swapSides = (orientation == 90 || orientation == 270);
			if (swapSides)
			{
				ExcelGeometryHelper.m_e(-orientation, ref rec);
			}
			
			if (shp != null)
			{
				// Only an inside shadow is imported. Offsets are scaled from EMUs by the axis
				// factors and stored as absolute values, so the direction carries the sign.
				if (shape.ShadowOn && shape.ShadowType == MsoShadowType.mso_shadow_style_inside_shadow)
				{
					shp.ShadowColor = shape.ShadowColor;
					float p1 = (float)(shape.ShadowOffSetX * ColumnEmuFactor / 914400d);
					float p2 = (float)(shape.ShadowOffSetY * RowEmuFactor / 914400d);
					
					shp.ShadowOffsetX = Math.Abs(p1);
					shp.ShadowOffsetY = Math.Abs(p2);
					
					shp.AlphaBlendShadowColor = (int)(ExcelGeometryHelper.m_a(shape.ShadowOpacity) * 255);
					
					// Indexed by the sign of X then Y, where 0 is negative, 1 zero and 2 positive;
					// e.g. positive X and zero Y give [2,1], Right.
					ShadowDirection[,] directionArray = { { ShadowDirection.TopLeft,    ShadowDirection.Left,   ShadowDirection.BottomLeft  }, 
						{ ShadowDirection.Top,    ShadowDirection.None,   ShadowDirection.Bottom  }, 
						{ ShadowDirection.TopRight,   ShadowDirection.Right,  ShadowDirection.BottomRight } };
					
					int sa = 0;
					if (p1 < 0)
					{
						sa = 0;
					}
					else if (p1 > 0)
					{
						sa = 2;
					}
					else
					{
						sa = 1;
					}

					int sb = 0;
					if (p2 < 0)
					{
						sb = 0;
					}
					else if (p2 > 0)
					{
						sb = 2;
					}
					else
					{
						sb = 1;
					}
					shp.ShadowDirection = directionArray[sa, sb];
				}
				// The id is recorded only once a shape exists, so later calls with the same id are
				// skipped.
				if (!string.IsNullOrEmpty(shape.SpId))
				{
					spidList.Add(shape.SpId);
				}
				shp.Left = (int)rec.Left;
				shp.Top = (int)rec.Top;
				// A width or height that truncates to zero is raised to 1 so the shape keeps a
				// nonzero size.
				shp.Width = ((int)rec.Width == 0 ? 1 : (int)rec.Width);
				shp.Height = ((int)rec.Height == 0 ? 1 : (int)rec.Height);
				if (orientation != 0)
				{
					shp.Rotate(orientation);
				}
				shp.RotationAngle = angle;
				shp.BackColor = shape.FillBackColor;
				shp.Name = shape.Name;
				if (shp.DynamicMove)
				{
					shp.bkd = anchor;
				}

				// Camera shapes are gathered per sheet name rather than added to the drawing
				// container here.
				if (shp is SpreadCameraShape)
				{
					shapeList.Add(shp as SpreadCameraShape);
				}
				else
				{
					sv.DrawingContainer.AddShape(shp);
				}
			}
		}

		return true;
	}
}
