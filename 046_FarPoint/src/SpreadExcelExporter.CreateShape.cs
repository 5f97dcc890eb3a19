/*
 * Converts one imported Excel drawing object (ExcelShape) into a Spread drawing shape (PSShape)
 * and works out the cell anchor for it. CreateShape first maps the Excel shape type to a Spread
 * shape class plus a fixed base rotation, and returns null for types it hands to the export
 * context or does not map. It then walks the shape's parent group chain to nest bounds from the
 * top ancestor down and to collect rotation angles. It then copies text, fill and gradient, image,
 * outline, shadow, flips and name. IsHiddenByCollapsedGroup separately tests whether a cell span
 * lies inside a collapsed range group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;

using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using GradientStyle = FarPoint.Win.Spread.DrawingSpace.GradientStyle;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized,
	JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7,
	JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8,
	FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4  {

	/// <summary>
	/// Returns null when the type sets bExcel, and for a custom shape whose path cannot be built.
	/// In every other case it returns the built shape. itemData stays null on the early bExcel
	/// return; otherwise it holds the anchor computed for the outermost ancestor.
	/// </summary>
	private PSShape CreateShape(ExcelShape eShape, SheetView view, int sheetIndex, out CellAnchor itemData) {
		itemData = null;
		// Set for types that produce no Spread shape; the method returns null right after the
		// switch when it is true.
		bool bExcel = false;
		// True only for PICTURE_FRAME; later it switches the outline code to the chart rules,
		// which keep Excel's line only when line properties were set.
		bool bChart = false;
		bool bCustomShape = false;
		PSShape shape = null;
		// Fixed rotation used to get a shape from a base class, e.g. DOWN_ARROW is an ArrowShape
		// turned 90 degrees, LEFT_ARROW one turned 180.
		int nRotation = 0;

		ShapeType shapeType = eShape.Type;
		switch (shapeType) {
			// MIN means a free-form shape; its CustomShape is created after the switch and its
			// outline is built from the stored geometry segments.
			case ShapeType.MIN:
				bCustomShape = true;
				break;
			case ShapeType.RECTANGLE:
			case ShapeType.TEXT_BOX:
				shape = new RectangleShape();
				break;
			case ShapeType.ELLIPSE:
			case ShapeType.FLOW_CHART_CONNECTOR:
				shape = new EllipseShape();
				break;
			case ShapeType.ROUND_RECTANGLE:
			case ShapeType.FLOW_CHART_ALTERNATE_PROCESS:
				shape = new RoundedRectangleShape();
				break;
			case ShapeType.LINE:
			case ShapeType.STRAIGHT_CONNECTOR1:
				shape = new LineShape();
				break;
			case ShapeType.ARC:
				shape = new ArcShape();
				// The arc is turned 180 degrees and its height is later halved, so the arc drawn
				// in the lower half fits the Excel box.
				nRotation = 180;
				break;
			case ShapeType.WEDGE_RECT_CALLOUT:
				shape = new SquareCaptionBalloonShape();
				break;
			case ShapeType.WEDGE_R_RECT_CALLOUT:
				shape = new CaptionBalloonShape();
				break;
			case ShapeType.DIAMOND:
			case ShapeType.FLOW_CHART_DECISION:
				shape = new DiamondShape();
				break;
			case ShapeType.MOON:
				shape = new CrescentShape();
				break;
			case ShapeType.HEART:
				shape = new HeartShape();
				break;
			case ShapeType.LIGHTNING_BOLT:
				shape = new LightningBoltShape();
				break;
			case ShapeType.HORIZONTAL_SCROLL:
				shape = new BannerShape();
				break;
			case ShapeType.DONUT:
				shape = new DonutShape();
				break;
			case ShapeType.NO_SMOKING:
				shape = new UniversalNoShape();
				break;
			case ShapeType.RIGHT_ARROW_CALLOUT:
				shape = new CalloutArrowShape();
				break;
			case ShapeType.DOWN_ARROW_CALLOUT:
				nRotation = 90;
				shape = new CalloutArrowShape();
				break;
			case ShapeType.LEFT_ARROW_CALLOUT:
				nRotation = 180;
				shape = new CalloutArrowShape();
				break;
			case ShapeType.UP_ARROW_CALLOUT:
				nRotation = 270;
				shape = new CalloutArrowShape();
				break;
			case ShapeType.ARROW:
				shape = new ArrowShape();
				break;
			case ShapeType.DOWN_ARROW:
				nRotation = 90;
				shape = new ArrowShape();
				break;
			case ShapeType.LEFT_ARROW:
				nRotation = 180;
				shape = new ArrowShape();
				break;
			case ShapeType.UP_ARROW:
				nRotation = 270;
				shape = new ArrowShape();
				break;
			case ShapeType.LEFT_RIGHT_ARROW:
				shape = new TwoWayArrowShape();
				break;
			case ShapeType.UP_DOWN_ARROW:
				nRotation = 90;
				shape = new TwoWayArrowShape();
				break;
			case ShapeType.LEFT_RIGHT_UP_ARROW:
				shape = new ThreeWayArrowShape();
				break;
			case ShapeType.QUAD_ARROW:
				shape = new FourWayArrowShape();
				break;
			case ShapeType.TEXT_SIMPLE:
			case ShapeType.TEXT_OCTAGON:
			case ShapeType.TEXT_HEXAGON:
			case ShapeType.TEXT_CURVE:
			case ShapeType.TEXT_WAVE:
			case ShapeType.TEXT_RING:
			case ShapeType.TEXT_ON_CURVE:
			case ShapeType.TEXT_ON_RING:
			case ShapeType.TEXT_PLAIN_TEXT:
			case ShapeType.TEXT_STOP:
			case ShapeType.TEXT_TRIANGLE:
			case ShapeType.TEXT_TRIANGLE_INVERTED:
			case ShapeType.TEXT_CHEVRON:
			case ShapeType.TEXT_CHEVRON_INVERTED:
			case ShapeType.TEXT_RING_INSIDE:
			case ShapeType.TEXT_RING_OUTSIDE:
			case ShapeType.TEXT_ARCH_UP_CURVE:
			case ShapeType.TEXT_ARCH_DOWN_CURVE:
			case ShapeType.TEXT_CIRCLE_CURVE:
			case ShapeType.TEXT_BUTTON_CURVE:
			case ShapeType.TEXT_ARCH_UP_POUR:
			case ShapeType.TEXT_ARCH_DOWN_POUR:
			case ShapeType.TEXT_CIRCLE_POUR:
			case ShapeType.TEXT_BUTTON_POUR:
			case ShapeType.TEXT_CURVE_UP:
			case ShapeType.TEXT_CURVE_DOWN:
			case ShapeType.TEXT_CASCADE_UP:
			case ShapeType.TEXT_CASCADE_DOWN:
			case ShapeType.TEXT_WAVE1:
			case ShapeType.TEXT_WAVE2:
			case ShapeType.TEXT_WAVE3:
			case ShapeType.TEXT_WAVE4:
			case ShapeType.TEXT_INFLATE:
			case ShapeType.TEXT_DEFLATE:
			case ShapeType.TEXT_INFLATE_BOTTOM:
			case ShapeType.TEXT_DEFLATE_BOTTOM:
			case ShapeType.TEXT_INFLATE_TOP:
			case ShapeType.TEXT_DEFLATE_TOP:
			case ShapeType.TEXT_DEFLATE_INFLATE:
			case ShapeType.TEXT_DEFLATE_INFLATE_DEFLATE:
			case ShapeType.TEXT_FADE_RIGHT:
			case ShapeType.TEXT_FADE_LEFT:
			case ShapeType.TEXT_FADE_UP:
			case ShapeType.TEXT_FADE_DOWN:
			case ShapeType.TEXT_SLANT_UP:
			case ShapeType.TEXT_SLANT_DOWN:
			case ShapeType.TEXT_CAN_UP:
			case ShapeType.TEXT_CAN_DOWN:
				shape = new FarPoint.Win.Spread.DrawingSpace.TextShape();
				break;
			case ShapeType.HEXAGON:
				shape = new MultiSideShape();
				((MultiSideShape)shape).Sides = 6;
				// Six-sided MultiSideShape turned 270 degrees; octagon and pentagon keep their
				// default orientation.
				nRotation = 270;
				break;
			case ShapeType.OCTAGON:
				shape = new MultiSideShape();
				((MultiSideShape)shape).Sides = 8;
				break;
			case ShapeType.PENTAGON:
				shape = new MultiSideShape();
				((MultiSideShape)shape).Sides = 5;
				break;
			case ShapeType.ISOCELES_TRIANGLE:
			case ShapeType.RIGHT_TRIANGLE:
			case ShapeType.FLOW_CHART_MERGE:
				shape = new TriangleShape();
				// A flowchart merge is the same triangle turned upside down.
				if (ShapeType.FLOW_CHART_MERGE == eShape.Type)
					nRotation = 180;
				break;
			case ShapeType.IRREGULAR_SEAL1:
			case ShapeType.IRREGULAR_SEAL2:
				shape = new BurstShape();
				break;
			case ShapeType.STAR:
				shape = new FivePointStarShape();
				break;
			case ShapeType.PICTURE_FRAME:
				// The formula resolves into a list read by its count: one item is an error (plain
				// rectangle) or a name string; two are sheet and range; three or four add bool
				// flags. Any other count falls back to a rectangle.
				if (eShape.FormulaData != null) {
					List<object> result = new List<object>();
					BuildReferenceList(view, sheetIndex, eShape.FormulaData, result);
					if (1 == result.Count) {
						if (result[0] is ErrorExpression)
							shape = new RectangleShape();
						else
							shape = new SpreadCameraShape((string)result[0]);
					} else if (2 == result.Count) {
						shape = new SpreadCameraShape((SheetView)result[0], (CellRange)result[1]);
					} else if (3 == result.Count) {
						shape = new SpreadCameraShape((SheetView)result[0], (CellRange)result[1], (bool)result[2]);
					} else if (4 == result.Count) {
						shape = new SpreadCameraShape((SheetView)result[0], (CellRange)result[1], (bool)result[2], (bool)result[3]);
					} else
						shape = new RectangleShape();
				} else if (this.ExportContext != null && eShape.IsChartShape) {
					bExcel = true;
					this.ExportContext.ExcelAddChart((short)sheetIndex, this.pageCount++, eShape.Name, true);
				} else {
					shape = new RectangleShape();
				}
				bChart = true;
				break;
			case ShapeType.BENT_ARROW:
				shape = new BentArrowShape();
				break;
			case ShapeType.HOST_CONTROL:
				// Host controls never yield a Spread shape; a chart is registered only when a
				// context exists and the shape is a chart.
				bExcel = true;
				if (this.ExportContext != null && eShape.IsChartShape) {
					this.ExportContext.ExcelAddChart((short)sheetIndex, this.pageCount++, eShape.Name, true);
				}
				break;
			default:
				bExcel = true;
				break;
		}

		if (bCustomShape)
			shape = new CustomShape();

		if (bExcel)
			return null;

		// Size comes from a fixed-point value. If Font construction throws, for example on an
		// unknown family, the shape keeps its default font, but the text is still assigned.
		if (shape is FarPoint.Win.Spread.DrawingSpace.TextShape) {
			float fontSize = RotationMath.FromFixedPoint(eShape.GeoTextSize);

			try {
				FontStyle fs = 0;
				if (eShape.GeoTextFBold)
					fs |= FontStyle.Bold;
				if (eShape.GeoTextFItalic)
					fs |= FontStyle.Italic;
				Font font = new Font(eShape.GeoTextFont, fontSize, fs, GraphicsUnit.Point);
				((FarPoint.Win.Spread.DrawingSpace.TextShape)shape).Font = font;
			} catch { }
			((FarPoint.Win.Spread.DrawingSpace.TextShape)shape).Text = eShape.GeoText;
		}

		// list1 gathers rotation angles from the shape itself up to the top ancestor; list2 holds
		// the same chain in reverse, top ancestor first.
		ArrayList list1 = new ArrayList();
		ArrayList list2 = new ArrayList();

		for (ExcelShape current = eShape; current != null; current = current.Parent) {
			list2.Insert(0, current);
			list1.Add(RotationMath.FromFixedPoint(current.RotateAngle));
		}

		RectangleF bounds = new RectangleF();
		ArrayList all_centers = new ArrayList();

		int count = list2.Count;
		CellAnchor itemData1 = null;
		bool locatorAllowed = true;
		// The index 0 item is the top ancestor and is placed from cell anchors; each later item is
		// placed inside the previous bounds. After the loop, bounds hold eShape's own rectangle.
		for (int i = 0; i < count; i++) {
			ExcelShape shape1 = (ExcelShape)list2[i];
			bool isOwner = i == 0;

			if (isOwner) {
				int top = shape1.Top_New;
				int bottom = shape1.Bottom_New;
				int left = shape1.Left_New;
				int right = shape1.Right_New;

				// A row or column size of 0 is replaced by a constant so that a fractional offset
				// still gives a pixel distance.
				int nRowHeight = view.RowAxisModel.GetSize(top);
				if (nRowHeight == 0) nRowHeight = ArrowLineCap;

				int nColumnWidth = view.ColumnAxisModel.GetSize(left);
				if (nColumnWidth == 0) nColumnWidth = DefaultZoomLimit;

				int nBottomRowHeight = view.RowAxisModel.GetSize(bottom);
				if (nBottomRowHeight == 0) nBottomRowHeight = ArrowLineCap;

				int nRightColumnWidth = view.ColumnAxisModel.GetSize(right);
				if (nRightColumnWidth == 0) nRightColumnWidth = DefaultZoomLimit;

				// Offsets are fractions of the cell size; e.g. a 20-pixel row with TopOffset 0.5
				// gives 10, and 0.525 gives 10.5, which rounds away from zero to 11.
				int nTopOffset = (int)(Math.Round(nRowHeight * shape1.TopOffset, MidpointRounding.AwayFromZero));
				int nLeftOffset = (int)(Math.Round(nColumnWidth * shape1.LeftOffset, MidpointRounding.AwayFromZero));
				int nBottomOffset = (int)(Math.Round(nBottomRowHeight * shape1.BottomOffset, MidpointRounding.AwayFromZero));
				int nRightOffset = (int)(Math.Round(nRightColumnWidth * shape1.RightOffset, MidpointRounding.AwayFromZero));
				// The same anchor object goes out through itemData and may later become the
				// shape's ShapeLocator.
				itemData1 = new CellAnchor();

				itemData1.StartRow = top;
				itemData1.StartColumn = left;
				itemData1.EndRow = bottom;
				itemData1.EndColumn = right;
				itemData1.Index = nLeftOffset;
				itemData1.Order = nTopOffset;
				itemData1.ColumnSpanExtra = nRightOffset;
				itemData1.RowSpanExtra = nBottomOffset;
				itemData = itemData1;

				// The cell anchor becomes a pixel rectangle; the LineShape flag is passed so a
				// line's box is resolved as a line.
				Rectangle bounds2 = view.DrawingContainer.GetAnchorRectangle(itemData1, (shape is LineShape));
				bounds.Y = bounds2.Top;
				bounds.X = bounds2.Left;
				bounds.Width = bounds2.Width;
				bounds.Height = bounds2.Height;
			} else {
				// Child coordinates are fractions of the parent box, e.g. parent X 100 and width
				// 200 with Left_New 0 and LeftOffset 0.25 give X 150.
				RectangleF rect = bounds;
				bounds.X = (float)(rect.Left + (shape1.Left_New + shape1.LeftOffset) * rect.Width);
				bounds.Width = (float)(rect.Left + (shape1.Right_New + shape1.RightOffset) * rect.Width) - bounds.X;
				bounds.Y = (float)(rect.Top + (shape1.Top_New + shape1.TopOffset) * rect.Height);
				bounds.Height = (float)(rect.Top + (shape1.Bottom_New + shape1.BottomOffset) * rect.Height) - bounds.Y;
			}

			// Now compensate for virtual transform
			float ang = RotationMath.FromFixedPoint(shape1.RotateAngle);
			// For a sideways angle the box is turned by -90 degrees so that it describes the
			// unrotated shape before its centre is taken.
			if (RotationMath.IsSidewaysAngle(ang))
				RotationMath.RotateBounds(-90f, ref bounds);
			// Convert.ChangeType rounds to the nearest int with ties to even, so a centre at 12.5
			// becomes 12.
			int x = (int)Convert.ChangeType(bounds.Left + (bounds.Width / 2f), typeof(int));
			int y = (int)Convert.ChangeType(bounds.Top + (bounds.Height / 2f), typeof(int));

			// insert at beginning because first processed is deepest descendent, last processed is highest ancestor
			all_centers.Insert(0, new Point(x, y));
		}

		// Only quarter turns swap width and height, so only 90 and 270 need the box pre-rotated;
		// 180 keeps the same extent.
		bool transpose = 90 == nRotation || 270 == nRotation;

		// pre-compensate for post transform
		if (transpose) {
			// Rotating the box back by nRotation means the later shape.Rotate(nRotation) lands the
			// shape in the Excel rectangle.
			RotationMath.RotateBounds(-nRotation, ref bounds);
		}
		// Left, top and height are rounded but width is truncated. A zero size becomes 1 except
		// for lines, which may be perfectly flat.
		shape.Left = (int)Math.Round(bounds.Left);
		shape.Top = (int)Math.Round(bounds.Top);
		int heighProperty = (int)Math.Round(bounds.Height);
		int width = (int)bounds.Width;
		shape.Height = (0 == heighProperty && !(shape is LineShape)) ? 1 : heighProperty;
		if (shape is ArcShape)
			shape.Height /= 2;
		shape.Width = (0 == width && !(shape is LineShape)) ? 1 : width;
		// The base orientation is applied before the custom path and before the Excel rotations
		// from the group chain.
		if (nRotation != 0)
			shape.Rotate(nRotation);
		if (shape is LightningBoltShape) {
			shape.FlipShapeHorizontal();
		}
		// The path is built inside the shape's pixel rectangle and scaled from the geometry
		// extents; without a path the whole shape is dropped.
		if (bCustomShape) {
			GraphicsPath path = BuildGraphicsPath(eShape.GraphicsSegmentInfo, eShape.GPoints, shape.Left, shape.Top, shape.Width, shape.Height, eShape.GeoRight - eShape.GeoLeft, eShape.GeoBottom - eShape.GeoTop);
			if (path != null) {
				shape.Shape = path;
				shape.SetBounds(shape.Left, shape.Top, shape.Width, shape.Height);
			} else {
				return null;
			}
		}

		// Rotations are applied from the shape's own angle up through each ancestor; zero angles
		// are skipped.
		for (int k = 0; k < list1.Count; k++) {
			Point point = (Point)all_centers[k];
			float num7 = (float)list1[k];
			if (num7 != 0f) {
				shape.Rotate(num7);
			}
		}

		// A negative box origin moves the shape by that amount a second time.
		if (bounds.Left < 0) {
			shape.Left += (int)bounds.Left;
		}
		if (bounds.Top < 0) {
			shape.Top += (int)bounds.Top;
		}

		// Camera shapes are named from the Excel id modulo 1024; others use a running counter that
		// is advanced even when an Excel name later replaces this name.
		if ((shape is SpreadCameraShape))
			shape.Name = string.Concat("Picture ", (eShape.Id % 1024).ToString());
		else
			shape.Name = string.Concat("Shape ", (this.pendingCellCount++).ToString());

		// TextShape already carries its geometric text and font; every other shape gets Excel's
		// text box text, colour, alignment and orientation, with wrapping turned on.
		if (!(shape is FarPoint.Win.Spread.DrawingSpace.TextShape)) {
			shape.CanRenderText = true;
			shape.Text = eShape.Text;
			if (null != eShape.Font)
				shape.Font = eShape.Font;
			if (Color.Empty != eShape.ForeColor)
				shape.ForeColor = eShape.ForeColor;
			shape.AlignHorz = ToWinHorizontalAlignment(eShape.TextHorizontalAlignment);
			shape.AlignVert = ToWinVerticalAlignment(eShape.TextVerticalAlignment);
			shape.TextOrientation = ToWinTextOrientation(eShape.TextRotation);
			shape.TextWrap = true;
		}

			// Any other anchor value leaves the shape's own move and size defaults.
			switch (eShape.Anchor) {
				case AnchorProperties.MOVE_AND_SIZE_WITH_CELLS:		// 1
					shape.DynamicMove = true;
					shape.DynamicSize = true;
					break;
				case AnchorProperties.MOVE_BUT_NO_SIZE_WITH_CELLS:	// 2
					shape.DynamicSize = false;
					shape.DynamicMove = true;
					break;
				case AnchorProperties.NO_MOVE_OR_SIZE_WITH_CELLS:		// 3
					shape.DynamicMove = false;
					shape.DynamicSize = false;
					break;
				default:
					break;
			}

		if (shape is SpreadCameraShape)
			((SpreadCameraShape)shape).needSetSize = eShape.AutoPict;

		shape.BackColor = eShape.FillColor;
		// Opacity is fixed point scaled to 0-255 and rounded up, e.g. 0.5 gives 127.5, which
		// becomes 128.
		shape.AlphaBlendBackColor = (int)Math.Ceiling(RotationMath.FromFixedPoint(eShape.FillOpacity) * 255f);
		// A gradient is built only when a second fill colour exists. If no angle or focus case
		// matches, the style stays at PSGradient's default.
		if (Color.Empty != eShape.FillBackColor) {
			PSGradient gradient = new PSGradient();
			Color fillColor = eShape.FillColor;
			int fillOpacity = shape.AlphaBlendBackColor;
			Color fillBackColor = eShape.FillBackColor;
			int fillBackOpacity = (int)Math.Ceiling(RotationMath.FromFixedPoint(eShape.FillBackOpacity) * 255f);
			bool top = true;
			float fillAngle = RotationMath.FromFixedPoint(eShape.FillAngle);
			if (MsoFillType.MSO_FILL_SHADE_SCALE == eShape.FillType || MsoFillType.MSO_FILL_SHADE == eShape.FillType) {
				// Shade fills choose a linear direction from the fill angle; the focus (0 or 100)
				// picks which end starts, and other focus values leave the style unset.
				if (0f == fillAngle) {
					if (100 == eShape.FillFocus)
						gradient.Style = GradientStyle.LinearTopDown;
					else if (0 == eShape.FillFocus)
						gradient.Style = GradientStyle.LinearBottomUp;
				} else if (-45f == fillAngle || 135f == fillAngle) {
					gradient.Style = GradientStyle.LinearTopRightBottomLeft;
					if (100 == eShape.FillFocus)
						top = false;
				} else if (-90f == fillAngle || 90f == fillAngle) {
					if (100 == eShape.FillFocus)
						gradient.Style = GradientStyle.LinearLeftRight;
					else if (0 == eShape.FillFocus)
						gradient.Style = GradientStyle.LinearRightLeft;
				} else if (-135f == fillAngle || 45f == fillAngle) {
					gradient.Style = GradientStyle.LinearTopLeftBottomRight;
					if (0 == eShape.FillFocus)
						top = false;
				}
			} else if (MsoFillType.MSO_FILL_SHADE_SHAPE == eShape.FillType || MsoFillType.MSO_FILL_SHADE_CENTER == eShape.FillType) {
				// Shape and centre fills are matched by the four fill-to values; only the listed
				// combinations set a style.
				if (32768 == eShape.FillToLeft && 32768 == eShape.FillToRight && 32768 == eShape.FillToTop && 32768 == eShape.FillToBottom) {
					if (100 == eShape.FillFocus)
						gradient.Style = GradientStyle.RadialFromCenter;
					else if (0 == eShape.FillFocus)
						gradient.Style = GradientStyle.RadialIntoCenter;
				} else if (0 == eShape.FillToLeft && 0 == eShape.FillToRight && 0 == eShape.FillToTop && 0 == eShape.FillToBottom) {
					gradient.Style = GradientStyle.LinearTopLeftBottomRight;
				} else if (65536 == eShape.FillToLeft && 65536 == eShape.FillToRight && 0 == eShape.FillToTop && 0 == eShape.FillToBottom) {
					gradient.Style = GradientStyle.LinearTopRightBottomLeft;
				} else if (0 == eShape.FillToLeft && 0 == eShape.FillToRight && 65536 == eShape.FillToTop && 65536 == eShape.FillToBottom) {
					gradient.Style = GradientStyle.LinearTopRightBottomLeft;
					top = false;
				} else if (65536 == eShape.FillToLeft && 65536 == eShape.FillToRight && 65536 == eShape.FillToTop && 65536 == eShape.FillToBottom) {
					gradient.Style = GradientStyle.LinearTopLeftBottomRight;
					top = false;
				}
			}
			// When top is false the two colours swap, so the back colour comes first and the fill
			// colour last, each keeping its own opacity.
			GradientSection section1 = new GradientSection(top ? fillColor : fillBackColor);
			section1.AlphaBlend = top ? fillOpacity : fillBackOpacity;
			GradientSection section2 = new GradientSection(top ? fillBackColor : fillColor);
			section2.AlphaBlend = top ? fillBackOpacity : fillOpacity;
			GradientSection[] sections = new GradientSection[] { section1, section2 };
			gradient.Sections = sections;
			shape.Gradient = gradient;
		}

		byte[] imageData = eShape.ImageData;
		if (imageData != null) {
			// Any failure while decoding the image is swallowed, and the shape is kept without a
			// picture.
			try {
				MemoryStream stream = new MemoryStream(imageData);
				Image image = Image.FromStream(stream);
				// A camera shape stores the picture as its cached image instead of a background,
				// so the style check below normally skips it.
				if (shape is SpreadCameraShape) {
					if (image != null)
						((SpreadCameraShape)shape).SetCachedImage(image);
					} else {
					shape.BackgroundImage = new FarPoint.Win.Picture(image);
				}
				// Texture fills stretch and scale the picture; picture fills stretch it; other
				// fill types keep the picture's default style.
				if (null != shape.BackgroundImage) {
					if (eShape.FillType == MsoFillType.MSO_FILL_TEXTURE)
						shape.BackgroundImage.Style = RenderStyle.StretchAndScale;
					else if (eShape.FillType == MsoFillType.MSO_FILL_PICTURE)
						shape.BackgroundImage.Style = RenderStyle.Stretch;
				}
			} catch { }
		}

		if (!bChart) {
			shape.ShapeOutlineColor = eShape.LineColor;
			// Line width in EMU divided by 914400 gives inches, then ColumnWidthScale converts it;
			// the chart branch below divides by 12700 to get points, e.g. 12700 gives 1.
			shape.ShapeOutlineThickness = (float)((eShape.LineWidthEMU * ColumnWidthScale) / 914400);
			shape.ShapeOutlineStyle = eShape.SpreadLineDashing;
			if (shape is LineShape) {
				((LineShape)shape).StartCap = eShape.SpreadStartCap;
			}
			if (shape is LineShape) {
				((LineShape)shape).EndCap = eShape.SpreadEndCap;
			}
		} else {
			if (eShape.IsLinePropertiesSet) {
				shape.ShapeOutlineColor = eShape.LineColor;
				shape.ShapeOutlineThickness = (float)eShape.LineWidthEMU / 12700f;
				shape.ShapeOutlineStyle = eShape.SpreadLineDashing;
				} else if (shape is RectangleShape) {
				//Chart with no line formatting so use equivalent no line shape
				((RectangleShape)shape).ShapeOutlineThickness = 0f;
			}
		}

		#region Shadow
		// Only offset shadows are carried over; other shadow types leave the shape without a
		// shadow.
		if (eShape.ShadowOn && eShape.ShadowType == MsoShadowType.MSO_SHADOW_OFFSET) {
			shape.ShadowColor = eShape.ShadowColor;
			float offsets = (float)(eShape.ShadowOffSetX * ColumnWidthScale / 914400);
			float offsetto = (float)(eShape.ShadowOffSetY * PixelsPerInch / 914400);

			// Offsets are stored as magnitudes; their signs choose ShadowDirection from the table
			// below.
			shape.ShadowOffsetX = Math.Abs(offsets);
			shape.ShadowOffsetY = Math.Abs(offsetto);

			shape.AlphaBlendShadowColor = (int)(RotationMath.FromFixedPoint(eShape.ShadowOpacity) * 255);

			ShadowDirection[][] shadowDirAngles = new ShadowDirection[3][] {
				new ShadowDirection[3] {
					ShadowDirection.TopLeft, ShadowDirection.Left, ShadowDirection.BottomLeft
				},
				new ShadowDirection[3] {
					ShadowDirection.Top, ShadowDirection.None, ShadowDirection.Bottom
				},
				new ShadowDirection[3] { 
					ShadowDirection.TopRight, ShadowDirection.Right, ShadowDirection.BottomRight
				}
		};

			// The sign of each offset picks column and row, e.g. positive X and Y give [2][2]
			// BottomRight, negative X with zero Y gives [0][1] Left, and both zero give None.
			int ox = 0;
			if (offsets < 0)
				ox = 0;
			else if (offsets > 0)
				ox = 2;
			else
				ox = 1;

			int oy = 0;
			if (offsetto < 0)
				oy = 0;
			else if (offsetto > 0)
				oy = 2;
			else
				oy = 1;

			shape.ShadowDirection = shadowDirAngles[ox][oy];
		}
		#endregion Shadow


		// Flips come last, after every rotation has been applied.
		if (eShape.FlippedVertical)
			shape.FlipShapeVertical();
		if (eShape.FlippedHorizontal)
			shape.FlipShapeHorizontal();
		shape.CanPrint = eShape.PrintObject;
		// A non-empty Excel name replaces the generated "Picture" or "Shape" name.
		if (!string.IsNullOrEmpty(eShape.Name))
			shape.Name = eShape.Name;
		// The cell anchor is kept as locator only for shapes that move with cells and end up
		// unrotated.
		if (locatorAllowed && shape.DynamicMove && 0f == shape.RotationAngle)
			shape.ShapeLocator = itemData1;

		return shape;
	}

	// Checks whether the shape is hidden by collapsed row or column groups.
	private bool IsHiddenByCollapsedGroup(SheetView view, PSShape shape, int nTop, int nBottom, int nLeft, int nRight )
	{
		// Once any level finds a collapsed group spanning the range, the result stays true; later
		// levels never clear it.
		bool bHidden = false;
		int nRowGroupLevels = view.RangeGroupModel.GetGroupLevels(false);
		// Group levels are numbered from 1, so a sheet with no groups skips both loops and returns
		// false.
		for (int i = 1; i <= nRowGroupLevels; i++)
		{
			RangeGroupInfo info = view.FindGroupAt(i, nLeft, false);
			if (info != null)
			{
				if (info.Start <= nLeft && info.End >= nRight && info.State == GroupState.Collapsed)
					bHidden = true;
			}
		}
		int nColGroupLevels = view.RangeGroupModel.GetGroupLevels(true);
		for (int i = 1; i <= nColGroupLevels; i++)
		{
			RangeGroupInfo info = view.FindGroupAt(i, nTop, true);
			if (info != null)
			{
				if (info.Start <= nTop && info.End >= nBottom && info.State == GroupState.Collapsed)
					bHidden = true;
			}
		}

		return bHidden;
	}
}
