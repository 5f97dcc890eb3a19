/*
 * Paints a selection frame with eight resize handles for a drawing object and maps a pointer
 * position to the handle under it. CreateHandlePaths builds one path per handle in a fixed index
 * order: corner L-shapes and edge-midpoint bars, each 24 long and 6 thick, lying inside the
 * rectangle. Midpoint bars are left null when their side is shorter than 48. PaintFrame draws the
 * frame and fills each path. HitTestAnchor rebuilds the same paths, undoes the shape's rotation on
 * the hit point and turns the matching path index into a ResizeAnchor. InflateBounds widens
 * rectangles shorter than 48 on a side up to 48.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using Microsoft.Win32;

#pragma warning disable 1591
internal class SelectionFramePainter : HandlePainterBase
{
	private const float HandleThickness = 6f;

	private const int HandleLength = 24;

	/// <summary>
	/// The index order (0 top-left, 1 top, 2 top-right, 3 right, 4 bottom-right, 5 bottom, 6
	/// bottom-left, 7 left) must match the switch in HitTestAnchor. The caller owns and disposes
	/// the returned paths.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath[] CreateHandlePaths(GrapeCity.Drawing.Rectangle rect)
	{
		System.Drawing.Drawing2D.GraphicsPath[] graphicsPathArray = new System.Drawing.Drawing2D.GraphicsPath[8];
		float x = (float)rect.X;
		float y = (float)rect.Y;
		float right = (float)rect.Right;
		float bottom = (float)rect.Bottom;
		float num1 = (float)((double)rect.X + rect.Width / 2.0);
		float num2 = (float)((double)rect.Y + rect.Height / 2.0);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		// Corner handle: six points tracing a 24-long arm along each edge, 6 thick, closed back to
		// the corner.
		graphicsPath.AddLines(new PointF[6]
		{
	  new PointF(x, y),
	  new PointF(x + 24f, y),
	  new PointF(x + 24f, y + 6f),
	  new PointF(x + 6f, y + 6f),
	  new PointF(x + 6f, y + 24f),
	  new PointF(x, y + 24f)
		});
		graphicsPath.CloseFigure();
		graphicsPathArray[0] = graphicsPath;
		// A side under 48 gets no midpoint bar; for example, width 40 leaves indices 1 and 5 null
		// while the corners remain. Callers must skip null entries.
		if (rect.Width < 48.0)
		{
			graphicsPathArray[1] = null;
		}
		else
		{
			graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			// The bar starts 12 before the side's centre and spans 24, so it is centred on the
			// side.
			float num3 = num1 - 12f;
			graphicsPath.AddLines(new PointF[4]
			{
		new PointF(num3, y),
		new PointF(num3 + 24f, y),
		new PointF(num3 + 24f, y + 6f),
		new PointF(num3, y + 6f)
			});
			graphicsPath.CloseFigure();
			graphicsPathArray[1] = graphicsPath;
		}
		graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddLines(new PointF[6]
		{
	  new PointF(right, y),
	  new PointF(right, y + 24f),
	  new PointF(right - 6f, y + 24f),
	  new PointF(right - 6f, y + 6f),
	  new PointF(right - 24f, y + 6f),
	  new PointF(right - 24f, y)
		});
		graphicsPath.CloseFigure();
		graphicsPathArray[2] = graphicsPath;
		if (rect.Height < 48.0)
		{
			graphicsPathArray[3] = null;
		}
		else
		{
			graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			float num3 = num2 - 12f;
			graphicsPath.AddLines(new PointF[4]
			{
		new PointF(right, num3),
		new PointF(right, num3 + 24f),
		new PointF(right - 6f, num3 + 24f),
		new PointF(right - 6f, num3)
			});
			graphicsPath.CloseFigure();
			graphicsPathArray[3] = graphicsPath;
		}
		graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddLines(new PointF[6]
		{
	  new PointF(right, bottom - 24f),
	  new PointF(right, bottom),
	  new PointF(right - 24f, bottom),
	  new PointF(right - 24f, bottom - 6f),
	  new PointF(right - 6f, bottom - 6f),
	  new PointF(right - 6f, bottom - 24f)
		});
		graphicsPath.CloseFigure();
		graphicsPathArray[4] = graphicsPath;
		if (rect.Width < 48.0)
		{
			graphicsPathArray[5] = null;
		}
		else
		{
			graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			float num3 = num1 - 12f;
			graphicsPath.AddLines(new PointF[4]
			{
		new PointF(num3, bottom),
		new PointF(num3 + 24f, bottom),
		new PointF(num3 + 24f, bottom - 6f),
		new PointF(num3, bottom - 6f)
			});
			graphicsPath.CloseFigure();
			graphicsPathArray[5] = graphicsPath;
		}
		graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddLines(new PointF[6]
		{
	  new PointF(x, bottom - 24f),
	  new PointF(x + 6f, bottom - 24f),
	  new PointF(x + 6f, bottom - 6f),
	  new PointF(x + 24f, bottom - 6f),
	  new PointF(x + 24f, bottom),
	  new PointF(x, bottom)
		});
		graphicsPath.CloseFigure();
		graphicsPathArray[6] = graphicsPath;
		if (rect.Height < 48.0)
		{
			graphicsPathArray[7] = null;
		}
		else
		{
			graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			float num3 = num2 - 12f;
			graphicsPath.AddLines(new PointF[4]
			{
		new PointF(x, num3),
		new PointF(x + 6f, num3),
		new PointF(x + 6f, num3 + 24f),
		new PointF(x, num3 + 24f)
			});
			graphicsPath.CloseFigure();
			graphicsPathArray[7] = graphicsPath;
		}
		return graphicsPathArray;
	}

	public override void PaintFrame(GraphicsDrawingContext paintInfo, DrawingObject obj, GrapeCity.Drawing.Rectangle rect, bool printFlag, double zoomFactor, bool withoutAdorners, bool allowSelect)
	{
		Graphics targetGraphics = paintInfo.Canvas;
		// The returned matrix, if any, is assigned back to Transform after drawing. When flag is
		// set, antialiasing is turned on for this paint and the previous smoothing mode is
		// restored afterwards.
		System.Drawing.Drawing2D.Matrix matrix = this.ApplyRotation(targetGraphics, obj, ref rect, out bool flag);
		float x = (float)rect.X;
		float y = (float)rect.Y;
		float right = (float)rect.Right;
		float bottom = (float)rect.Bottom;
		System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-7237231));
		System.Drawing.Drawing2D.SmoothingMode smoothingMode;
		if (flag)
		{
			smoothingMode = targetGraphics.SmoothingMode;
			targetGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		}
		else
			smoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
		// With width right - x + 1, the outline's far edges fall at Right + 1 and Bottom + 1.
		targetGraphics.DrawRectangle(pen, x, y, right - x + 1f, bottom - y + 1f);
		System.Drawing.Drawing2D.GraphicsPath[] graphicsPathArray = this.CreateHandlePaths(rect);
		for (int index = 0; index < graphicsPathArray.Length; ++index)
		{
			if (graphicsPathArray[index] != null)
			{
				// Each handle is filled black and outlined white, and its path is disposed
				// straight away.
				targetGraphics.FillPath(System.Drawing.Brushes.Black, graphicsPathArray[index]);
				targetGraphics.DrawPath(System.Drawing.Pens.White, graphicsPathArray[index]);
				graphicsPathArray[index].Dispose();
			}
		}
		pen.Dispose();
		if (matrix != null)
		{
			targetGraphics.Transform = matrix;
			matrix.Dispose();
		}
		if (!flag)
			return;
		targetGraphics.SmoothingMode = smoothingMode;
	}

	public override ResizeAnchor HitTestAnchor(DrawingObject obj, GrapeCity.Drawing.Rectangle rect, int hitX, int hitY, float zoomFactor)
	{
		System.Drawing.Drawing2D.GraphicsPath[] graphicsPathArray = this.CreateHandlePaths(rect);
		// For a rotated shape, the hit point is rotated about the rect centre by minus the
		// rotation, with degrees converted to radians. This brings it into the unrotated frame the
		// paths use, and the result is truncated to int.
		if (obj is GrapeCity.Spreadsheet.Drawing.Shape shape && shape.Rotation != 0.0)
		{
			GrapeCity.Drawing.Point tarPt = GrapeCity.Drawing.GeometryHelper.Rotate(new GrapeCity.Drawing.Point(rect.Left + rect.Width * 0.5, rect.Top + rect.Height * 0.5), new GrapeCity.Drawing.Point(hitX, hitY), -shape.Rotation * Math.PI / 180.0);
			hitX = (int)tarPt.X;
			hitY = (int)tarPt.Y;
		}
		ResizeAnchor resizeAnchor = ResizeAnchor.None;
		int length = graphicsPathArray.Length;
		// The loop walks from index 7 down to 0 and overwrites the result on every hit, so where
		// paths overlap the lowest index wins. For example, a point in both the top-left corner
		// (0) and the top bar (1) returns TopLeft. If nothing is hit, the result stays None.
		for (int index = length - 1; index >= 0; --index)
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = graphicsPathArray[index];
			if (graphicsPath != null && graphicsPath.IsVisible(hitX, hitY))
			{
				switch (index)
				{
					case 0:
						resizeAnchor = ResizeAnchor.TopLeft;
						break;
					case 1:
						resizeAnchor = ResizeAnchor.Top;
						break;
					case 2:
						resizeAnchor = ResizeAnchor.TopRight;
						break;
					case 3:
						resizeAnchor = ResizeAnchor.Right;
						break;
					case 4:
						resizeAnchor = ResizeAnchor.BottomRight;
						break;
					case 5:
						resizeAnchor = ResizeAnchor.Bottom;
						break;
					case 6:
						resizeAnchor = ResizeAnchor.BottomLeft;
						break;
					case 7:
						resizeAnchor = ResizeAnchor.Left;
						break;
				}
			}
		}
		// The paths are rebuilt on every call and released here.
		for (int index = 0; index < graphicsPathArray.Length; ++index)
			graphicsPathArray[index]?.Dispose();
		return resizeAnchor;
	}

	public override void InflateBounds(DrawingObject obj, ref GrapeCity.Drawing.Rectangle rect, GrapeCity.Drawing.Rectangle maxRect, bool withoutAdorners, float zoomFactor)
	{
		// A side under 48 grows to exactly 48 around its centre. For example, width 20 inflates by
		// 24 - 10 = 14 on each side, giving 48.
		if (rect.Width < 48.0)
			rect.Inflate(24.0 - rect.Width / 2.0, 0.0);
		if (rect.Height < 48.0)
			rect.Inflate(0.0, 24.0 - rect.Height / 2.0);
		base.InflateBounds(obj, ref rect, maxRect, withoutAdorners, zoomFactor);
	}
}
