/*
 * Part of a spreadsheet-to-Excel converter that translates shapes, pictures and positions between
 * a Spread sheet and the Excel drawing model, in both directions. GraphicsPath figures become
 * DrawingML paths whose coordinates are rescaled into the path's own width and height. Shadow
 * offsets are turned into a distance, an angle and an eight-way direction, and pixel offsets are
 * turned into a cell plus a remainder. Offsets are also converted to and from fractional row or
 * column indexes. Imported picture records become camera or rectangle shapes, tracked per sheet in
 * the shared cachedValues and cameraShapesBySheet tables.
 */
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using EntityClassLibrary = FarPoint.Excel.EntityClassLibrary;

internal partial class SpreadExcelExporter: JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
	/// <summary>
	/// Returns an empty array for a null path, otherwise a single CT_Path2D holding every figure of
	/// the path. Its w and h are the extents scaled by 914400 (EMUs per inch) over ColumnWidthScale
	/// and PixelsPerInch, and every point is expressed in that space by ToAdjPoint.
	/// </summary>
	private EntityClassLibrary.DrawingML.CT_Path2D[] ConvertGraphicsPath(GraphicsPath path, float offxEmu, float offyEmu, float extxEmu, float extyEmu)
	{
		if (path == null)
		{
			return new EntityClassLibrary.DrawingML.CT_Path2D[0];
		}
		EntityClassLibrary.DrawingML.CT_Path2D cT_Path2D = new EntityClassLibrary.DrawingML.CT_Path2D();
		cT_Path2D.w = (long)(extxEmu * 914400f / ColumnWidthScale);
		cT_Path2D.h = (long)(extyEmu * 914400f / PixelsPerInch);
		cT_Path2D.fill = EntityClassLibrary.DrawingML.ST_PathFillMode.norm;
		List<object> list = new List<object>();
		List<EntityClassLibrary.DrawingML.ItemsChoiceType> list2 = new List<EntityClassLibrary.DrawingML.ItemsChoiceType>();
		// PathTypes masked with 7 gives the GDI+ point type: 0 starts a figure, 1 is a line and 3
		// is a Bezier point. Bit 128 marks the end of a closed subpath and is checked separately,
		// so one point can add both a segment and a close.
		for (int i = 0; i < path.PointCount; i++)
		{
			if ((path.PathTypes[i] & 7) == 0)
			{
				EntityClassLibrary.DrawingML.CT_Path2DMoveTo cT_Path2DMoveTo = new EntityClassLibrary.DrawingML.CT_Path2DMoveTo();
				cT_Path2DMoveTo.pt = ToAdjPoint(path.PathPoints[i], cT_Path2D.w, cT_Path2D.h, offxEmu, offyEmu, extxEmu, extyEmu);
				list.Add(cT_Path2DMoveTo);
				list2.Add(EntityClassLibrary.DrawingML.ItemsChoiceType.moveTo);
			}
			else if ((path.PathTypes[i] & 7) == 1)
			{
				EntityClassLibrary.DrawingML.CT_Path2DLineTo cT_Path2DLineTo = new EntityClassLibrary.DrawingML.CT_Path2DLineTo();
				cT_Path2DLineTo.pt = ToAdjPoint(path.PathPoints[i], cT_Path2D.w, cT_Path2D.h, offxEmu, offyEmu, extxEmu, extyEmu);
				list.Add(cT_Path2DLineTo);
				list2.Add(EntityClassLibrary.DrawingML.ItemsChoiceType.lnTo);
			}
			else if ((path.PathTypes[i] & 7) == 3)
			{
				// A Bezier segment consumes three points, so i is advanced inside this branch. A
				// path that ends early leaves the trailing pt entries null.
				EntityClassLibrary.DrawingML.CT_Path2DCubicBezierTo cT_Path2DCubicBezierTo = new EntityClassLibrary.DrawingML.CT_Path2DCubicBezierTo();
				cT_Path2DCubicBezierTo.pt = new EntityClassLibrary.DrawingML.CT_AdjPoint2D[3];
				cT_Path2DCubicBezierTo.pt[0] = ToAdjPoint(path.PathPoints[i], cT_Path2D.w, cT_Path2D.h, offxEmu, offyEmu, extxEmu, extyEmu);
				if (++i < path.PointCount)
				{
					cT_Path2DCubicBezierTo.pt[1] = ToAdjPoint(path.PathPoints[i], cT_Path2D.w, cT_Path2D.h, offxEmu, offyEmu, extxEmu, extyEmu);
				}
				if (++i < path.PointCount)
				{
					cT_Path2DCubicBezierTo.pt[2] = ToAdjPoint(path.PathPoints[i], cT_Path2D.w, cT_Path2D.h, offxEmu, offyEmu, extxEmu, extyEmu);
				}
				list.Add(cT_Path2DCubicBezierTo);
				list2.Add(EntityClassLibrary.DrawingML.ItemsChoiceType.cubicBezTo);
			}
			// This test uses the index of the last point consumed, so for a Bezier the close flag
			// is read from its third point.
			if ((path.PathTypes[i] & 128) == 128)
			{
				EntityClassLibrary.DrawingML.CT_Path2DClose cT_Path2DClose = new EntityClassLibrary.DrawingML.CT_Path2DClose();
				list.Add(cT_Path2DClose);
				list2.Add(EntityClassLibrary.DrawingML.ItemsChoiceType.close);
			}
		}
		cT_Path2D.Items = list.ToArray();
		cT_Path2D.ItemsElementName = list2.ToArray();
		return new EntityClassLibrary.DrawingML.CT_Path2D[1]
		{
			cT_Path2D
		};
	}

	/// <summary>
	/// Reverses ToAdjPoint: each stored coordinate is divided by the path size, multiplied by the
	/// target extent and shifted by the target location.
	/// </summary>
	private static PointF ToPointF(EntityClassLibrary.DrawingML.CT_AdjPoint2D point, long xInte, long yInte, int locx, int locy, int width, int height)
	{
		return new PointF((float)(ScaleCoordinate(point.x, xInte, width) + (double)locx), (float)(ScaleCoordinate(point.y, yInte, height) + (double)locy));
	}

	/// <summary>
	/// Makes the point relative to the shape origin, then scales it into path units. Example: X
	/// 150, locx 100, width 200 and xInte 1000000 give (50 / 200) * 1000000 = "250000".
	/// </summary>
	private static EntityClassLibrary.DrawingML.CT_AdjPoint2D ToAdjPoint(PointF point, long xInte, long yInte, float locx, float locy, float width, float height)
	{
		return new EntityClassLibrary.DrawingML.CT_AdjPoint2D
		{
			x = FormatCoordinate(point.X - locx, xInte, width),
			y = FormatCoordinate(point.Y - locy, yInte, height)
		};
	}

	/// <summary>
	/// A zero path size yields 0 instead of dividing by zero, and unparsable text counts as 0
	/// through ParseCoordinate.
	/// </summary>
	private static double ScaleCoordinate(string value, long inte, long extNum)
	{
		if (inte == 0)
		{
			return 0.0;
		}
		return ParseCoordinate(value) / (double)inte * (double)extNum;
	}
	/// <summary>
	/// A zero extent gives "0" instead of dividing by zero. The result is truncated to a whole
	/// number and written with the invariant culture, so the text never holds a decimal point.
	/// </summary>
	private static string FormatCoordinate(double value, long inte, float extNum)
	{
		if (extNum == 0f)
		{
			return "0";
		}
		return ((long)(value / (double)extNum * (double)inte)).ToString(CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// Converts the string value to the double value.
	/// </summary>
	private static double ParseCoordinate(string value)
	{
		double result = 0.0;
		if (double.TryParse(value, out result))
		{
			return result;
		}
		return 0.0;
	}
	/// <summary>
	/// Straight directions use only the offset along their own axis, while diagonal and unknown
	/// directions use the Euclidean length. Example: dx 3, dy 4 gives 4 for Bottom and 5 for
	/// BottomRight.
	/// </summary>
	private static float GetShadowDistance(ShadowDirection direction, float dx, float dy)
	{
		switch (direction)
		{
		case ShadowDirection.None:
			return 0f;
		case ShadowDirection.Right:
			return Math.Abs(dx);
		case ShadowDirection.Bottom:
			return Math.Abs(dy);
		case ShadowDirection.Left:
			return Math.Abs(dx);
		case ShadowDirection.Top:
			return Math.Abs(dy);
		default:
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}
	}
	/// <summary>
	/// Straight directions return fixed angles (0, 90, 180, 270) and diagonals compute one from the
	/// offsets, all measured clockwise from the right in screen coordinates.
	/// </summary>
	private static int GetShadowAngle(ShadowDirection direction, float dx, float dy)
	{
		int num = 1;
		switch (direction)
		{
		case ShadowDirection.None:
			return 0;
		case ShadowDirection.Right:
			return 0;
		case ShadowDirection.BottomRight:
			num = 1;
			break;
		case ShadowDirection.Bottom:
			return 90;
		case ShadowDirection.BottomLeft:
			num = 2;
			break;
		case ShadowDirection.Left:
			return 180;
		case ShadowDirection.TopLeft:
			num = 3;
			break;
		case ShadowDirection.Top:
			return 270;
		case ShadowDirection.TopRight:
			num = 4;
			break;
		default:
			return 0;
		}
		// A zero divisor does not throw: float division gives infinity and Atan returns plus or
		// minus 90. For example, BottomRight with dx equal to dy gives 45. The cast truncates
		// toward zero. Directions 1 and 3 measure from the horizontal, 2 and 4 from the vertical.
		int num2 = (int)(Math.Atan(dx / dy) * 180.0 / Math.PI);
		int horizontalAngle = (int)(Math.Atan(dy / dx) * 180.0 / Math.PI);
		if (num == 1)
		{
			return horizontalAngle;
		}
		if (num == 2)
		{
			return num2 + 90;
		}
		if (num == 3)
		{
			return horizontalAngle + 180;
		}
		if (num == 4)
		{
			return num2 + 270;
		}
		return 0;
	}

	/// <summary>
	/// Tries the eight compass angles in order with a tolerance of 23 and returns the first one
	/// that matches. Any angle that matches none of them falls back to Right.
	/// </summary>
	private static ShadowDirection GetShadowDirectionFromAngle(int angle)
	{
		if (IsAngleWithin(0, angle, 23))
		{
			return ShadowDirection.Right;
		}
		if (IsAngleWithin(45, angle, 23))
		{
			return ShadowDirection.BottomRight;
		}
		if (IsAngleWithin(90, angle, 23))
		{
			return ShadowDirection.Bottom;
		}
		if (IsAngleWithin(135, angle, 23))
		{
			return ShadowDirection.BottomLeft;
		}
		if (IsAngleWithin(180, angle, 23))
		{
			return ShadowDirection.Left;
		}
		if (IsAngleWithin(225, angle, 23))
		{
			return ShadowDirection.TopLeft;
		}
		if (IsAngleWithin(270, angle, 23))
		{
			return ShadowDirection.Top;
		}
		if (IsAngleWithin(315, angle, 23))
		{
			return ShadowDirection.TopRight;
		}
		return ShadowDirection.Right;
	}
	/// <summary>
	/// Splits a distance into its absolute horizontal and vertical parts. Example: angle 90 and
	/// distance 10 give xOff near 0 and yOff 10.
	/// </summary>
	private static void GetRotatedExtent(int angle, float dOffA, out float xOff, out float yOff)
	{
		xOff = Math.Abs((float)((double)dOffA * Math.Cos((double)angle * Math.PI / 180.0)));
		yOff = Math.Abs((float)((double)dOffA * Math.Sin((double)angle * Math.PI / 180.0)));
	}

	/// <summary>
	/// Starting at the given row and column, walks forward while the running total of sizes stays
	/// within the pixel offset. It returns the cell where the offset lands and the remaining offset
	/// inside it. Example: rows of 20 and an offset of 50 move two rows ahead and leave offyInv 10.
	/// </summary>
	private static bool FitRangeToBounds(SheetView sv, double offxSht, double offySht, ref int row, ref int col, out double offyInv, out double offxInv, bool isSkipHidden, ExcelSaveFlags flags, PSShape shape, bool toSave)
	{
		int value = row;
		int value2 = col;
		bool value3 = (flags & ExcelSaveFlags.UseOOXMLFormat) == ExcelSaveFlags.UseOOXMLFormat;
		// When saving, the move flag picks the row measurement; otherwise the size flag does.
		// OOXML output with that flag off uses the export row size.
		bool value4 = toSave ? shape.DynamicMove : shape.DynamicSize;
		row = -1;
		col = -1;
		offyInv = 0.0;
		offxInv = 0.0;
		double num = 0.0;
		while (true)
		{
			bool flag = sv.IsRowFilteredOut(value);
			bool isFiteredRow = sv.GetRowVisibleForFilter(value, false);
			int num2;
			if (value3 && !value4)
			{
				num2 = GetRowSizeForExport(value, sv, isSkipHidden, flag, isFiteredRow);
			}
			else
			{
				// Rows past RowCount count as 20 pixels. Filtered-out rows keep their height only
				// when hidden rows are not skipped.
				num2 = ((value < sv.RowCount) ? ((flag && isFiteredRow && !isSkipHidden) ? sv.GetRowHeightInternal(value, false) : sv.GetRowHeightInternal(value, true)) : 20);
			}
			double num3 = num2;
			if (!(num + num3 <= offySht))
			{
				break;
			}
			num += num3;
			value++;
		}
		row = value;
		offyInv = offySht - num;
		double num4 = 0.0;
		while (true)
		{
			// Columns past ColumnCount count as 60 pixels, matching the default used by
			// ExcelGetOffset.
			int num5 = (value2 < sv.ColumnCount) ? sv.GetColumnWidthCore(value2, true) : 60;
			double num6 = num5;
			if (!(num4 + num6 <= offxSht))
			{
				break;
			}
			num4 += num6;
			value2++;
		}
		col = value2;
		offxInv = offxSht - num4;
		if (row == -1 || col == -1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Grows the sheet so the marker's row and column exist. The deserializing flag is cleared only
	/// while a count changes, and it is set to true afterwards whatever it was before.
	/// </summary>
	private void EnsureSheetSize(SheetView sv, EntityClassLibrary.DrawingML.CT_Marker2 m)
	{
		if (sv != null && m != null)
		{
			if (m.row >= sv.RowCount)
			{
				sv.deserializing = false;
				sv.RowCount = m.row + 1;
				sv.deserializing = true;
			}
			if (m.col >= sv.ColumnCount)
			{
				sv.deserializing = false;
				sv.ColumnCount = m.col + 1;
				sv.deserializing = true;
			}
		}
	}
	/// <summary>
	/// Does nothing when no warning collection exists. message is used as a resource key, and a
	/// warning is skipped when one with the same sheet, row, column and code is already listed,
	/// whatever its text.
	/// </summary>
	public void AddExportWarningMessage(short sheet, int row, int column, string message, ExcelWarningCode code)
	{
		if (warnings != null)
		{
			string message2 = resourceManager.GetString(message);
			bool flag = false;
			for (int i = 0; i < warnings.WarningList.Count; i++)
			{
				if (warnings.WarningList[i] is ExcelWarning excelWarning && excelWarning.Sheet == sheet && excelWarning.Row == row && excelWarning.Column == column && excelWarning.Code == code)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				warnings.AddWarning(message2, code, sheet, row, column);
			}
		}
	}

	/// <summary>
	/// Turns a cell index plus a pixel offset into a fractional index using the model size of that
	/// row or column. Example: index 3, offset 5 and size 20 give 3.25. A zero size returns the
	/// bare index.
	/// </summary>
	public double ExcelGetBasedIndexPosition(short sheetIndex, int index, int offset, bool isRow)
	{
		SheetView sheetView = GetSheetView(sheetIndex);
		double num = 0.0;
		num = ((!isRow) ? sheetView.ColumnAxisModel.GetSize(sheetView.GetModelColumnFromViewColumn(index)) : sheetView.RowAxisModel.GetSize(sheetView.GetModelRowFromViewRow(index)));
		double num2 = index;
		if (num != 0.0)
		{
			num2 += (double)offset / num;
		}
		return num2;
	}

	/// <summary>
	/// Returns the pixel offset that is the given fraction of a row or column. Indexes are first
	/// shifted back past header rows or columns when the matching save flag is set. Example: a
	/// 20-pixel row with percent 0.5 gives 10.
	/// </summary>
	public int ExcelGetOffset(short sheetIndex, int index, double percent, bool isRow)
	{
		SheetView sheetView = GetSheetView(sheetIndex);
		bool flag = (saveFlags & ExcelSaveFlags.UseOOXMLFormat) == ExcelSaveFlags.UseOOXMLFormat;
		int num3;
		int num2;
		if (isRow)
		{
			if (IsSaveCompatibilityFlagSet())
			{
				index -= sheetView.ColumnHeader.RowCount;
			}
			// Rows past RowCount are 20 pixels. For OOXML the preferred computed height is used
			// instead of the stored axis size.
			num3 = 20;
			if (index < sheetView.RowCount)
			{
				num3 = (int)(flag ? sheetView.ComputePreferredRowHeightFromFlags(index, false, false, false, false, true) : sheetView.RowAxisModel.GetSize(sheetView.GetModelRowFromViewRow(index)));
			}
			num2 = (int)Math.Floor((float)num3 * percent);
		}
		else
		{
			if (IsSaveStylesFlagSet())
			{
				index -= sheetView.RowHeader.ColumnCount;
			}
			num2 = ((index < sheetView.ColumnCount) ? sheetView.ColumnAxisModel.GetSize(sheetView.GetModelColumnFromViewColumn(index)) : 60);
			num2 = (int)Math.Floor((double)num2 * percent);
		}
		return num2;
	}

	/// <summary>
	/// Reverses ExcelGetBasedIndexPosition: the whole part picks the row or column and the fraction
	/// scales its size. Example: 3.25 on a 20-pixel row gives floor(20 * 0.25) = 5.
	/// </summary>
	public int ExcelGetOffset(short sheetIndex, double index, bool isRow)
	{
		int num = 0;
		SheetView sheetView = GetSheetView(sheetIndex);
		int num2 = (int)Math.Floor(index);
		if (isRow)
		{
			if (IsSaveCompatibilityFlagSet())
			{
				index -= (double)sheetView.ColumnHeader.RowCount;
				num2 -= sheetView.ColumnHeader.RowCount;
			}
			num = (int)Math.Floor((double)sheetView.RowAxisModel.GetSize(sheetView.GetModelRowFromViewRow(num2)) * (index - (double)num2));
		}
		else
		{
			if (IsSaveStylesFlagSet())
			{
				index -= (double)sheetView.RowHeader.ColumnCount;
				num2 -= sheetView.RowHeader.ColumnCount;
			}
			num = (int)Math.Floor((double)sheetView.ColumnAxisModel.GetSize(sheetView.GetModelColumnFromViewColumn(num2)) * (index - (double)num2));
		}
		return num;
	}

	/// <summary>
	/// Returns false only for a null shape. A shape whose SpId was already imported for the sheet
	/// is skipped but still reports true, as does a missing sheet view.
	/// </summary>
	public bool ExcelAddPictShape(short sheet, ExcelPictShape shape)
	{
		if (shape == null)
		{
			return false;
		}
		// Without a spread control the active sheet's index is the cache key, so the SpId list
		// matches the sheet view chosen below.
		short key = (spreadControl != null) ? sheet : ((short)ActiveSheetIndex);
		List<string> list = cachedValues[key] as List<string>;
		if (list == null)
		{
			list = new List<string>();
			cachedValues.Add(key, list);
		}
		if (!string.IsNullOrEmpty(shape.SpId) && list.Contains(shape.SpId))
		{
			return true;
		}
		SheetView sheetView = null;
		if (spreadControl != null)
		{
			sheetView = spreadControl.Sheets[MapSheetIndex(sheet)];
		}
		else
		{
			sheetView = activeSheet;
		}
		if (sheetView != null)
		{
			List<SpreadCameraShape> list2 = null;
			if (!cameraShapesBySheet.ContainsKey(sheetView.SheetName))
			{
				list2 = new List<SpreadCameraShape>();
				cameraShapesBySheet.Add(sheetView.SheetName, list2);
			}
			else
			{
				list2 = (List<SpreadCameraShape>)cameraShapesBySheet[sheetView.SheetName];
			}
			PSShape pSShape = null;
			Image value = null;
			// The stream is rewound before decoding because an earlier read may have left its
			// position at the end.
			if (shape != null && shape.Blip != null && shape.Blip.Stream != null)
			{
				if (shape.Blip.Stream.Position != 0)
				{
					shape.Blip.Stream.Position = 0L;
				}
				value = Image.FromStream(shape.Blip.Stream);
			}
			// A usable formula, one without a broken #REF! reference, makes a camera shape with
			// any decoded image as its cached picture. Otherwise the image goes on a plain
			// rectangle.
			if (!string.IsNullOrEmpty(shape.Formula) && !shape.Formula.Contains("#REF!"))
			{
				pSShape = new SpreadCameraShape(shape.Formula, true);
				if (value != null)
				{
					((SpreadCameraShape)pSShape).SetCachedImage(value);
				}
			}
			else
			{
				pSShape = new RectangleShape();
				pSShape.Picture = value;
			}
			pSShape.ShapeOutlineStyle = shape.SpreadLineDashing;
			pSShape.ShapeOutlineColor = shape.LineColor;
			if (shape.SpreadLineWeight > 0f)
			{
				pSShape.ShapeOutlineThickness = shape.SpreadLineWeight;
			}
			pSShape.FlipVertical = shape.FlippedVertical;
			pSShape.FlipHorizontal = shape.FlippedHorizontal;
			pSShape.CanPrint = shape.PrintObject;
			pSShape.DynamicMove = shape.MoveWithCells;
			pSShape.DynamicSize = shape.SizeWithCells;
			if (pSShape is SpreadCameraShape)
			{
				((SpreadCameraShape)pSShape).needSetSize = shape.AutoPict;
			}
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			int num5 = 0;
			int num6 = 0;
			CellAnchor anchor = new CellAnchor();
			anchor.StartRow = shape.TopRow;
			anchor.Order = (int)shape.TopOffSet;
			anchor.EndRow = shape.BottomRow;
			anchor.RowSpanExtra = (int)shape.BotomOffSet;
			anchor.StartColumn = shape.LeftColumn;
			anchor.Index = (int)shape.LeftOffSet;
			anchor.EndColumn = shape.RightColumn;
			anchor.ColumnSpanExtra = (int)shape.RightOffSet;
			// Left and top are the summed widths and heights of the cells before the anchor plus
			// an offset clamped to the anchor cell's size, and right and bottom are computed the
			// same way. Example: two 64-pixel columns and offset 10 give left 138.
			if (shape != null)
			{
				for (int i = 0; i < shape.LeftColumn; i++)
				{
					num4 += sheetView.GetColumnWidth(i);
				}
				for (int j = 0; j < shape.TopRow; j++)
				{
					num3 += sheetView.GetRowHeight(j);
				}
				num4 += Math.Min((int)shape.LeftOffSet, sheetView.GetColumnWidth(shape.LeftColumn));
				num3 += Math.Min((int)shape.TopOffSet, sheetView.GetRowHeight(shape.TopRow));
				for (int k = 0; k < shape.RightColumn; k++)
				{
					num5 += sheetView.GetColumnWidth(k);
				}
				for (int l = 0; l < shape.BottomRow; l++)
				{
					num6 += sheetView.GetRowHeight(l);
				}
				num5 += Math.Min((int)shape.RightOffSet, sheetView.GetColumnWidth(shape.RightColumn));
				num6 += Math.Min((int)shape.BotomOffSet, sheetView.GetRowHeight(shape.BottomRow));
				num = num5 - num4;
				num2 = num6 - num3;
			}
			RectangleF rectangleF = new RectangleF(num4, num3, num, num2);
			// Each flip mirrors the angle to 360 minus itself, so setting both flips restores it.
			// The loop then brings the angle into the 0 to 360 range.
			float num7 = shape.RotateAngle / 65596f;
			if (shape.FlippedHorizontal)
			{
				num7 = 360f - num7;
			}
			if (shape.FlippedVertical)
			{
				num7 = 360f - num7;
			}
			while (num7 < 0f || num7 > 360f)
			{
				if (num7 < 0f)
				{
					num7 += 360f;
				}
				if (num7 > 360f)
				{
					num7 -= 360f;
				}
			}
			// For sideways angles the bounds are turned back by 90 degrees.
			if (RotationMath.IsSidewaysAngle(num7))
			{
				RotationMath.RotateBounds(-90f, ref rectangleF);
			}
			int num8 = 0;
			bool num9 = 90 == num8 || 270 == num8;
			if (num9)
			{
				RotationMath.RotateBounds(-num8, ref rectangleF);
			}
			if (pSShape != null)
			{
				if (shape.ShadowOn && shape.ShadowType == MsoShadowType.MSO_SHADOW_OFFSET)
				{
					pSShape.ShadowColor = shape.ShadowColor;
					// Offsets are scaled from EMUs by ColumnWidthScale and PixelsPerInch and
					// stored as magnitudes, so their signs are kept only through the direction.
					float num10 = (float)((double)shape.ShadowOffSetX * ColumnWidthScale / 914400.0);
					float num11 = (float)((double)shape.ShadowOffSetY * PixelsPerInch / 914400.0);
					pSShape.ShadowOffsetX = Math.Abs(num10);
					pSShape.ShadowOffsetY = Math.Abs(num11);
					pSShape.AlphaBlendShadowColor = (int)(RotationMath.FromFixedPoint(shape.ShadowOpacity) * 255f);
					// Indexed by [sign of x, sign of y], where 0 means negative, 1 zero and 2
					// positive. Example: positive x and negative y select [2, 0], TopRight.
					ShadowDirection[,] array = new ShadowDirection[3, 3]
					{
						{
							ShadowDirection.TopLeft,
							ShadowDirection.Left,
							ShadowDirection.BottomLeft
						},
						{
							ShadowDirection.Top,
							ShadowDirection.None,
							ShadowDirection.Bottom
						},
						{
							ShadowDirection.TopRight,
							ShadowDirection.Right,
							ShadowDirection.BottomRight
						}
					};
					int num12 = 0;
					if ((double)num10 < 0.0)
					{
						num12 = 0;
					}
					else if ((double)num10 > 0.0)
					{
						num12 = 2;
					}
					else
					{
						num12 = 1;
					}
					int num13 = 0;
					if ((double)num11 < 0.0)
					{
						num13 = 0;
					}
					else if ((double)num11 > 0.0)
					{
						num13 = 2;
					}
					else
					{
						num13 = 1;
					}
					pSShape.ShadowDirection = array[num12, num13];
				}
				// The SpId is recorded only once a shape has been built, so later records with the
				// same id are ignored.
				if (!string.IsNullOrEmpty(shape.SpId))
				{
					list.Add(shape.SpId);
				}
				pSShape.Left = (int)rectangleF.Left;
				pSShape.Top = (int)rectangleF.Top;
				// A width or height that truncates to 0 is raised to 1.
				pSShape.Width = (((int)rectangleF.Width == 0) ? 1 : ((int)rectangleF.Width));
				pSShape.Height = (((int)rectangleF.Height == 0) ? 1 : ((int)rectangleF.Height));
				if (num8 != 0)
				{
					pSShape.Rotate(num8);
				}
				pSShape.RotationAngle = num7;
				pSShape.BackColor = shape.FillBackColor;
				pSShape.Name = shape.Name;
				// The cell anchor is attached only to shapes that move with cells. The others keep
				// only the pixel position set above.
				if (pSShape.DynamicMove)
				{
					pSShape.ShapeLocator = anchor;
				}
				// Camera shapes are queued per sheet name rather than added to the drawing
				// container here. All other shapes are added to the sheet directly.
				if (pSShape is SpreadCameraShape)
				{
					list2.Add((SpreadCameraShape)pSShape);
				}
				else
				{
					sheetView.DrawingContainer.AddShape(pSShape);
				}
			}
		}
		return true;
	}
}
