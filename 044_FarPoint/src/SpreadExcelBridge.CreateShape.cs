/*
 * Converts one imported Excel drawing object into a Spread drawing shape, and tests whether a cell
 * span lies inside a collapsed row or column group. CreateShape first picks a PSShape subclass and
 * a base rotation from the Excel shape type. It then walks the shape's chain of parent groups,
 * turning the outermost level's cell anchor into pixels and each nested level's fractional
 * coordinates into a smaller rectangle. After that it applies the per-level rotations, text,
 * anchoring, gradient fill, image, outline, shadow and flips, and hands back the cell anchor
 * through the out parameter. It reads bridge state such as ExportContext, the default row and
 * column sizes and the EMU factors, and it advances the biffVersion and finishedCount counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;
using FarPoint.Excel;

internal partial class SpreadExcelBridge
{
        /// <summary>
        /// Returns null when the type is not converted (text boxes, charts and unlisted types); r
        /// is still null in that case. It also returns null when a picture or group path cannot be
        /// built, but by then r already holds the computed anchor. Otherwise it returns a
        /// positioned, styled shape, and r holds the anchor of the outermost group level.
        /// </summary>
        private PSShape CreateShape(ExcelShape aShape, SheetView sheet, int iSheet, out ShapeAnchor r)
        {
            r = null;
            bool bShapeNotConvert = false;
            bool bShapeGroup = false;
            
            // Set only in the camera branch; at the end it switches outline handling to the rule
            // that applies an outline only when line properties were explicitly set.
            bool bCharShape = false;
            PSShape newShape = null;
            // Base orientation in degrees for types that share one Spread class and differ only in
            // direction. For example, ArrowShape is used as is for a right arrow, with 90 for
            // down, 180 for left and 270 for up.
            int rotate = 0;

            // Each case either chooses the Spread class (plus rotate or side count) or only raises
            // a flag, for pictures, text boxes and charts, that is acted on after the switch.
            switch (aShape.Type)
            {
                case ShapeType.msoShapeTypeUnknown: // Picture
                    bShapeGroup = true;
                    break;

                case ShapeType.msoShapeRectangle:
                case ShapeType.msoShapeFlowchartProcess:
                    newShape = new RectangleShape();
                    break;

                case ShapeType.msoShapeOval:
                case ShapeType.msoShapeFlowchartConnector:
                    {
                        newShape = new EllipseShape();
                        break;
                    }

                case ShapeType.msoShapeRoundedRectangle:
				case ShapeType.msoShapeFlowchartAlternateProcess:
                    newShape = new RoundedRectangleShape();
                    break;

                case ShapeType.msoShapeLine:
				case ShapeType.msoShapeLineInverse:
                    newShape = new LineShape();
                    break;

                // The arc also has its height halved after sizing, further below.
                case ShapeType.msoShapeArc:
                    newShape = new ArcShape();
                    rotate = 180;
                    break;

                case ShapeType.msoShapeWedgeRectCallout:
                    newShape = new SquareCaptionBalloonShape();
                    break;

                case ShapeType.msoShapeWedgeEllipseCallout:
                    newShape = new CaptionBalloonShape();
                    break;

                case ShapeType.msoShapeDiamond:
                case ShapeType.msoShapeFlowchartDecision:
                    newShape = new DiamondShape();
                    break;

                case ShapeType.msoShapeMoon:
                    newShape = new CrescentShape();
                    break;

                case ShapeType.msoShapeHeart:
                    newShape = new HeartShape();
                    break;

                case ShapeType.msoShapeLightningBolt:
                    newShape = new LightningBoltShape();
                    break;

                case ShapeType.msoShapeFlowchartPunchedTape:
                    newShape = new BannerShape();
                    break;

                case ShapeType.msoShapeDonut:
                    newShape = new DonutShape();
                    break;

                case ShapeType.msoShapeNoSymbol:
                    newShape = new UniversalNoShape();
                    break;

                // The callout arrow uses rotate 0 for the down case, then 90, 180 and 270 for
                // left, up and right, so its zero orientation differs from that of ArrowShape.
                case ShapeType.msoShapeDownArrowCallout:
                    newShape = new CalloutArrowShape();
                    break;

                case ShapeType.msoShapeLeftArrowCallout:
                    rotate = 90;
                    newShape = new CalloutArrowShape();
                    break;

                case ShapeType.msoShapeUpArrowCallout:
                    rotate = 180;
                    newShape = new CalloutArrowShape();
                    break;

                case ShapeType.msoShapeRightArrowCallout:
                    rotate = 270;
                    newShape = new CalloutArrowShape();
                    break;

                case ShapeType.msoShapeRightArrow:
                    newShape = new ArrowShape();
                    break;

                case ShapeType.msoShapeDownArrow:
                    {
                        rotate = 90;
                        newShape = new ArrowShape();
                        break;
                    }

                case ShapeType.msoShapeLeftArrow:
                    {
                        rotate = 180;
                        newShape = new ArrowShape();
                        break;
                    }

                case ShapeType.msoShapeUpArrow:
                    {
                        rotate = 270;
                        newShape = new ArrowShape();
                        break;
                    }

                case ShapeType.msoShapeLeftRightArrow:
                    newShape = new TwoWayArrowShape();
                    break;

                case ShapeType.msoShapeUpDownArrow:
                    {
                        rotate = 90;
                        newShape = new TwoWayArrowShape();
                        break;
                    }

                case ShapeType.msoShapeLeftRightUpArrow:
                    newShape = new ThreeWayArrowShape();
                    break;

                case ShapeType.msoShapeQuadArrow:
                    newShape = new FourWayArrowShape();
                    break;

                case ShapeType.msoShapeTextBox:
                    bShapeNotConvert = true;
                    break;

                // Only the hexagon gets an extra 270 rotation; the octagon and pentagon keep their
                // default orientation.
                case ShapeType.msoShapeHexagon:
                    newShape = new MultiSideShape();
                    ((MultiSideShape)newShape).Sides = 6;
                    rotate = 270;
                    break;

                case ShapeType.msoShapeOctagon:
                    newShape = new MultiSideShape();
                    ((MultiSideShape)newShape).Sides = 8;
                    break;

                case ShapeType.msoShapePentagon:
                    newShape = new MultiSideShape();
                    ((MultiSideShape)newShape).Sides = 5;
                    break;

				case ShapeType.msoShapeIsoscelesTriangle:
                case ShapeType.msoShapeFlowchartExtract:
                case ShapeType.msoShapeFlowchartMerge:
                    newShape = new TriangleShape();
                    // Merge shares the triangle class with extract and differs only by being
                    // turned upside down.
                    if (ShapeType.msoShapeFlowchartMerge == aShape.Type)
                    {
                        rotate = 180;
                    }

                    break;

                case ShapeType.msoShapeExplosion2:
                case ShapeType.msoShapeExplosion1:
                    newShape = new BurstShape();
                    break;

				case ShapeType.msoShapeStar:
                    newShape = new FivePointStarShape();
                    break;

                case ShapeType.msoShapeCamera:
                    {
                        // ResolveCameraFormula fills _source, and its item count selects the
                        // constructor: one item is a source string, or an ErrorExpression that
                        // falls back to a plain rectangle; two is sheet and range; three and four
                        // add bool flags. Any other count also yields a rectangle.
                        if (null != aShape.FormulaData)
                        {
                            List<object> _source = new List<object>();
                            ResolveCameraFormula(sheet, iSheet, aShape.FormulaData, _source);
                            if (1 == _source.Count)
                            {
                                if (_source[0] is ErrorExpression)
                                {
                                    newShape = new RectangleShape();
                                }
                                else
                                {
                                    newShape = new SpreadCameraShape((string)_source[0]);
                                }
                            }
                            else if (2 == _source.Count)
                            {
                                newShape = new SpreadCameraShape((SheetView)_source[0], (CellRange)_source[1]);
                            }
                            else if (3 == _source.Count)
                            {
                                newShape = new SpreadCameraShape((SheetView)_source[0], (CellRange)_source[1], (bool)_source[2]);
                            }
                            else if (4 == _source.Count)
                            {
                                newShape = new SpreadCameraShape((SheetView)_source[0], (CellRange)_source[1], (bool)_source[2], (bool)_source[3]);
                            }
                            else
                            {
                                newShape = new RectangleShape();
                            }
                        }
                        else if (ExportContext != null && aShape.IsChartShape)
                        {
                            bShapeNotConvert = true;
                            ExportContext.ExcelAddChart((Int16)iSheet, biffVersion++, aShape.Name, true);
                        }
						else
						{
							newShape = new RectangleShape();
						}

						// Marked for every camera branch, including the chart branch, although
						// that branch returns null before the flag is used.
						bCharShape = true;
                        break;
                    }

                case ShapeType.msoShapeBentUpArrow:
                    newShape = new BentArrowShape();
                    break;
                case ShapeType.msoPicture:
                    bShapeGroup = true;
                    break;
                // Charts are never converted here; they are registered only when an export context
                // exists.
                case ShapeType.msoChart:
                    bShapeNotConvert = true;
                    if (ExportContext != null && aShape.IsChartShape)
                    {
                        ExportContext.ExcelAddChart((Int16)iSheet, biffVersion++, aShape.Name, true);
                    }
                    break;
                // All of these text effect types become a TextShape that draws the geometry text,
                // not the cell-style text set further below.
                case ShapeType.msoShapeTextSimple:
                case ShapeType.msoShapeTextOctagon:
                case ShapeType.msoShapeTextHexagon:
                case ShapeType.msoShapeTextCurve:
                case ShapeType.msoShapeTextWave:
                case ShapeType.msoShapeTextRing:
                case ShapeType.msoShapeTextOnCurve:
                case ShapeType.msoShapeTextOnRing:
                case ShapeType.msoShapeTextPlainText:
                case ShapeType.msoShapeTextStop:
                case ShapeType.msoShapeTextTriangle:
                case ShapeType.msoShapeTextTriangleInverted:
                case ShapeType.msoShapeTextChevron:
                case ShapeType.msoShapeTextChevronInverted:
                case ShapeType.msoShapeTextRingInside:
                case ShapeType.msoShapeTextRingOutside:
                case ShapeType.msoShapeTextArchUpCurve:
                case ShapeType.msoShapeTextArchDownCurve:
                case ShapeType.msoShapeTextCircleCurve:
                case ShapeType.msoShapeTextButtonCurve:
                case ShapeType.msoShapeTextArchUpPour:
                case ShapeType.msoShapeTextArchDownPour:
                case ShapeType.msoShapeTextCirclePour:
                case ShapeType.msoShapeTextButtonPour:
                case ShapeType.msoShapeTextCurveUp:
                case ShapeType.msoShapeTextCurveDown:
                case ShapeType.msoShapeTextCascadeUp:
                case ShapeType.msoShapeTextCascadeDown:
                case ShapeType.msoShapeTextWave1:
                case ShapeType.msoShapeTextWave2:
                case ShapeType.msoShapeTextWave3:
                case ShapeType.msoShapeTextWave4:
                case ShapeType.msoShapeTextInflate:
                case ShapeType.msoShapeTextDeflate:
                case ShapeType.msoShapeTextInflateBottom:
                case ShapeType.msoShapeTextDeflateBottom:
                case ShapeType.msoShapeTextInflateTop:
                case ShapeType.msoShapeTextDeflateTop:
                case ShapeType.msoShapeTextDeflateInflate:
                case ShapeType.msoShapeTextDeflateInflateDeflate:
                case ShapeType.msoShapeTextFadeRight:
                case ShapeType.msoShapeTextFadeLeft:
                case ShapeType.msoShapeTextFadeUp:
                case ShapeType.msoShapeTextFadeDown:
                case ShapeType.msoShapeTextSlantUp:
                case ShapeType.msoShapeTextSlantDown:
                case ShapeType.msoShapeTextCanUp:
                case ShapeType.msoShapeTextCanDown:
                    {
                        newShape = new TextShape();
                        break;
                    }
                // Unlisted types are skipped, so the method returns null for them.
                default:
                    bShapeNotConvert = true;
                    break;

            }
            // Pictures and unknown types become a CustomShape whose outline is replaced further
            // below by a path built from the shape's segment data.
            if (bShapeGroup == true)
            {
                newShape = new CustomShape();
            }

            if (bShapeNotConvert == true)
            {
                return null;
            }

            // The TextShape gets its font from the geometry text attributes; bold and italic are
            // OR-ed into one FontStyle.
            if (newShape is TextShape)
            {
                float size = ExcelGeometryHelper.FixedToSingle(aShape.GeoTextSize);

                // Font construction throws for invalid input, such as a size of zero or less. The
                // empty catch then leaves the shape's default font, and the text is still assigned
                // after the block.
                try
                {
                    FontStyle style = FontStyle.Regular;

                    if (aShape.GeoTextFBold)
                        style = (style | FontStyle.Bold);
                    if (aShape.GeoTextFItalic)
                        style = (style | FontStyle.Italic);

                    System.Drawing.Font font = new System.Drawing.Font(aShape.GeoTextFont, size, style, GraphicsUnit.Point);
                    (newShape as TextShape).Font = font;
                }
                catch { }
                (newShape as TextShape).Text = aShape.GeoText;
            }

            // alShape is filled outermost group first, because each parent is inserted at index 0.
            // alRotate is appended innermost first, starting with aShape itself. This ordering
            // lets alRotate line up with alRotatePoints, which is also built innermost first.
            ArrayList alRotate = new ArrayList();
            ArrayList alShape = new ArrayList();

            ExcelShape _shape;

            for (_shape = aShape; (_shape != null); _shape = _shape.Parent)
            {
                alShape.Insert(0, _shape);
                alRotate.Add(ExcelGeometryHelper.FixedToSingle(_shape.RotateAngle));
			}

            // Narrowed level by level: pixels for the outermost level, then each child's share of
            // its parent's rectangle.
            System.Drawing.RectangleF groupRect = new System.Drawing.RectangleF();
            ArrayList alRotatePoints = new ArrayList();

            int nCount = alShape.Count;
            r = null;
            bool bSaveAnchor = true;
            for (int j = 0; j < nCount; j++)
            {
                ExcelShape shape = (ExcelShape)alShape[j];
                bool isFirst = (j == 0);

                // Only the outermost level is anchored to cells; deeper levels are positioned
                // relative to it.
                if (isFirst)
                {
                    int RowStart = shape.Top_New;
                    int RowEnd = shape.Bottom_New;
                    int ColStart = shape.Left_New;
                    int ColEnd = shape.Right_New;

					// A size of zero, as for a hidden row or column, is replaced by the default
					// size so the fractional offsets below still produce a non-zero pixel offset.
					int iStartRowSize = sheet.RowAxisModel.GetSize(RowStart);
                    if (iStartRowSize == 0)
                        iStartRowSize = DefaultRowHeight;
                    int iStartColSize = sheet.ColumnAxisModel.GetSize(ColStart);
                    if (iStartColSize == 0)
                        iStartColSize = DefaultColumnWidth;
                    int iEndRowSize = sheet.RowAxisModel.GetSize(RowEnd);
                    if (iEndRowSize == 0)
                        iEndRowSize = DefaultRowHeight;
                    int iEndColSize = sheet.ColumnAxisModel.GetSize(ColEnd);
                    if (iEndColSize == 0)
                        iEndColSize = DefaultColumnWidth;

                    // Offsets are the fraction of the start or end cell, rounded half away from
                    // zero. For example, a 20-pixel row with TopOffset 0.225 gives 4.5, which
                    // rounds to 5.
                    int yStartOffset = (int)System.Math.Round(iStartRowSize * shape.TopOffset, MidpointRounding.AwayFromZero);
                    int xStartOffset = (int)System.Math.Round(iStartColSize * shape.LeftOffset, MidpointRounding.AwayFromZero);
                    int yEndOffset = (int)System.Math.Round(iEndRowSize * shape.BottomOffset, MidpointRounding.AwayFromZero);
                    int xEndOffset = (int)System.Math.Round(iEndColSize * shape.RightOffset, MidpointRounding.AwayFromZero);

                    r = new ShapeAnchor();
                    r.RowStart = RowStart;
                    r.ColStart = ColStart;
                    r.RowEnd = RowEnd;
                    r.ColEnd = ColEnd;
                    r.xEndOffset = xEndOffset;
                    r.yStartOffset = yStartOffset;
                    r.xStartOffset = xStartOffset;
                    r.yEndOffset = yEndOffset;

                    // For lines, ToVisibleRectangle receives true as its second argument when the
                    // anchor is converted to a visible rectangle.
                    bool bUnsetCap = newShape is LineShape;
                    System.Drawing.Rectangle _tempRect;
                    _tempRect = sheet.DrawingContainer.ToVisibleRectangle(r, bUnsetCap);
                    
                    groupRect.Y = _tempRect.Top;
                    groupRect.X = _tempRect.Left;
                    groupRect.Width = _tempRect.Width;
                    groupRect.Height = _tempRect.Height;
                }
                else
                {
                    // Each child maps its coordinate plus offset as a fraction of the parent's
                    // rectangle. For example, with a parent at X 100 and width 200, Left_New 0
                    // with LeftOffset 0.25 gives X 150, and Right_New 0 with RightOffset 0.75
                    // gives a right edge of 250, so the width is 100.
                    RectangleF _grect = groupRect;
                    groupRect.X = (float)(_grect.Left + (shape.Left_New + shape.LeftOffset) * _grect.Width);
                    groupRect.Width = (float)(_grect.Left + (shape.Right_New + shape.RightOffset) * _grect.Width) - groupRect.X;
                    groupRect.Y = (float)(_grect.Top + (shape.Top_New + shape.TopOffset) * _grect.Height);
                    groupRect.Height = (float)(_grect.Top + (shape.Bottom_New + shape.BottomOffset) * _grect.Height) - groupRect.Y;
                }




                // When the helper reports true for this level's angle, the rectangle is
                // transformed by -90 before its center is taken. That center is the pivot used for
                // this level's rotation further below.
                float angle = ExcelGeometryHelper.FixedToSingle(shape.RotateAngle);
                if (ExcelGeometryHelper.IsNotRotate(angle) == true)
                {
                    ExcelGeometryHelper.AffineRectangle(-90, ref groupRect);
                }
                // Convert.ChangeType from float to int rounds to the nearest integer with ties to
                // even, so a center of 150.5 becomes 150 and 151.5 becomes 152.
                int x = (int)System.Convert.ChangeType((groupRect.Left + (groupRect.Width / 2)), typeof(int));
                int y = (int)System.Convert.ChangeType((groupRect.Top + (groupRect.Height / 2)), typeof(int));
                // Inserting at the front reverses the outermost-first loop order, so index i here
                // matches index i in alRotate.
                alRotatePoints.Insert(0, new Point(x, y));
            }
            // Only quarter turns swap width and height; 0 and 180 keep the box as is.
            bool bFlipRect = (rotate == 90 || rotate == 270);

            // shape 회전 시 width를 기준으로 사각형을 그림
            if (bFlipRect == true)
            {
                // The box is counter-transformed by the base angle before the shape is sized, and
                // the shape is then turned back by rotate further below.
                ExcelGeometryHelper.AffineRectangle(-rotate, ref groupRect);
            }
            newShape.Left = (int)System.Math.Round(groupRect.Left);
            newShape.Top = (int)System.Math.Round(groupRect.Top);

			int iHeight = (int)System.Math.Round(groupRect.Height);
			int iWidth = (int)groupRect.Width;

			// A zero height becomes 1 for every shape except lines, because a horizontal line
			// legitimately has zero height.
			if (iHeight == 0 && newShape is LineShape == false)
				newShape.Height = 1;
			else
				newShape.Height = iHeight;

            // The arc's height is halved after the zero check, so a 1-pixel arc ends up with a
            // height of 0.
            if (newShape is ArcShape)
                newShape.Height = newShape.Height / 2;

			if (iWidth == 0 && newShape is LineShape == false)
				newShape.Width = 1;
			else
				newShape.Width = iWidth;

            // The base orientation is applied only after the size is set, so the rotation acts on
            // the final bounds.
            if (rotate != 0)
            {
                newShape.Rotate(rotate);
            }
            // The lightning bolt is always mirrored. If the source is also flipped horizontally,
            // the second flip further below cancels this one.
            if (newShape is LightningBoltShape)
            {
                newShape.FlipShapeHorizontal();
            }

            if (bShapeGroup == true)
            {
                //Group Shape 처리시 도형이 변경될 경우가 있으므로 Boounds 변경
                GraphicsPath gr = BuildGraphicsPath(aShape.GraphicsSegmentInfo, aShape.GPoints, newShape.Left, newShape.Top, newShape.Width, newShape.Height, (aShape.GeoRight - aShape.GeoLeft), (aShape.GeoBottom - aShape.GeoTop));

                // If no path could be built from the segment data, the whole picture or group
                // shape is dropped and null is returned.
                if (gr != null)
                {
                    newShape.Shape = gr;
                    newShape.SetBounds(newShape.Left, newShape.Top, newShape.Width, newShape.Height);
                }
                else
                    return null;
            }

            // Rotations are applied innermost first: the shape's own angle about its own center,
            // then each enclosing group's angle about that group's center. Levels with an angle of
            // 0 are skipped.
            for (int i = 0; i < alRotate.Count; i++)
            {
                Point pt = (Point)alRotatePoints[i];
                float _angle = (float)alRotate[i];

                if (_angle != 0)
                {
                    newShape.Rotate(pt, _angle);
                }
            }
            // Camera shapes are named from the source Id modulo 1024. Other shapes take the
            // running finishedCount, which advances only on this branch. Both names are replaced
            // further below when the source has a non-empty name.
            if (newShape is SpreadCameraShape)
            {
                newShape.Name = "Picture " + (aShape.Id % 1024);
            }
            else
            {
                newShape.Name = "Shape " + this.finishedCount++;
            }
            // Non-text shapes render the cell-style text with wrapping turned on. Font and fore
            // color are copied only when present, so their defaults are kept otherwise.
            if (!(newShape is TextShape))
            {
                newShape.CanRenderText = true;
                newShape.Text = aShape.Text;

                if (aShape.Font != null)
                {
                    newShape.Font = aShape.Font;
                }
                if (Color.Empty != aShape.ForeColor)
                {
                    newShape.ForeColor = aShape.ForeColor;
                }
                newShape.AlignHorz = ToHorizontalAlignment(aShape.TextHorizontalAlignment);
                newShape.AlignVert = ToVerticalAlignment(aShape.TextVerticalAlignment);
                newShape.TextOrientation = ToTextOrientation(aShape.TextRotation);
                newShape.TextWrap = true;
            }

            // Anchor values not listed here leave DynamicMove and DynamicSize at the shape's
            // defaults. These values decide whether the cell anchor is stored at the end.
            switch (aShape.Anchor)
            {
                case AnchorProperties.MoveSizeCell:
                    newShape.DynamicMove = true;
                    newShape.DynamicSize = true;
                    break;
                case AnchorProperties.NoSize:
                    newShape.DynamicSize = false;
                    newShape.DynamicMove = true;
                    break;
                case AnchorProperties.NoMoveSize:
                    newShape.DynamicMove = false;
                    newShape.DynamicSize = false;
                    break;
            }

            if (newShape is SpreadCameraShape)
            {
                ((SpreadCameraShape)newShape).needsSizeSet = aShape.AutoPict;
            }

            // BackColor 
            newShape.BackColor = aShape.FillColor;
            // The opacity is scaled to 0–255 and rounded up; a helper result of 0.5 gives 127.5,
            // which becomes 128.
            newShape.AlphaBlendBackColor = (int)System.Math.Ceiling(ExcelGeometryHelper.FixedToSingle(aShape.FillOpacity) * 255);

			// A gradient is built only when a second fill color exists; otherwise the shape keeps
			// a solid BackColor.
			if (Color.Empty != aShape.FillBackColor)
			{
				PSGradient psg = new PSGradient();
                
				// contains fill color ?
				Color fc = aShape.FillColor;
				int fcAlphaBlend = newShape.AlphaBlendBackColor;

				Color tc = aShape.FillBackColor;

                int tcAlphaBlend = (int)System.Math.Ceiling(ExcelGeometryHelper.FixedToSingle(aShape.FillBackOpacity) * 255);

                // is fill color normal direction ?
                bool IsFillColorNormalDirection = true;
                // get fill angle
                float fillAngle = ExcelGeometryHelper.FixedToSingle(aShape.FillAngle);

                // For shaded fills, the angle and FillFocus (0 or 100) choose the direction. For
                // example, an angle of 90 with focus 100 gives LinearLeftRight with the fill color
                // first. Combinations that are not listed keep the PSGradient default style.
                if ((aShape.FillType == MsoFillType.msoFillShadeScale) ||
                    (aShape.FillType == MsoFillType.msoFillShade))
                {
                    // linear gradient
                    if (fillAngle == 0)
                    {
                        if ( 100 == aShape.FillFocus)
                        {
                            psg.Style = GradientStyle.LinearTopDown;
                        }
                        else if ( 0 == aShape.FillFocus )
                        {
                            psg.Style = GradientStyle.LinearBottomUp;
                        }
                    }
                    else if ((fillAngle == -45) ||
                        (fillAngle == 135))
                    {
                        psg.Style = GradientStyle.LinearTopRightBottomLeft;

                        if ( 100 == aShape.FillFocus )
                        {
                            IsFillColorNormalDirection = false;
                        }
                    }
                    else if ((fillAngle == -90) ||
                        (fillAngle == 90))
                    {
                        if (100 == aShape.FillFocus)
                        {
                            psg.Style = GradientStyle.LinearLeftRight;
                        }
                        else if (aShape.FillFocus == 0)
                        {
                            psg.Style = GradientStyle.LinearRightLeft;
                        }
                    }
                    else if ((fillAngle == -135) ||
                        (fillAngle == 45))
                    {
                        psg.Style = GradientStyle.LinearTopLeftBottomRight;
                        if ( aShape.FillFocus == 0 )
                        {
                            IsFillColorNormalDirection = false;
                        }
                    }
                }
				// center gradient
				else if ((aShape.FillType == MsoFillType.msoFillShadeShape) ||
					(aShape.FillType == MsoFillType.msoFillShadeCenter))
				{
					// For shape and center fills, the four FillTo values together choose the
					// style. All four at 32768 give a radial style when the focus is 100 or 0.
					// Other combinations that are not listed keep the default style.
					if ((aShape.FillToLeft == 32768) &&
						(aShape.FillToRight == 32768) &&
						(aShape.FillToTop == 32768) &&
                        (aShape.FillToBottom == 32768))
					{
                        if (100 == aShape.FillFocus)
                        {
                            psg.Style = GradientStyle.RadialFromCenter;
                        }
                        else if ( aShape.FillFocus == 0 )
                        {
                            psg.Style = GradientStyle.RadialIntoCenter;
                        }
					}
					// linear
					else if ((aShape.FillToLeft == 0) &&
						(aShape.FillToRight == 0) &&
						(aShape.FillToTop == 0) &&
                        (aShape.FillToBottom == 0))
					{
						psg.Style = GradientStyle.LinearTopLeftBottomRight;
					}
					else if ((aShape.FillToLeft == 65536) &&
						(aShape.FillToRight == 65536) &&
						(aShape.FillToTop == 0) &&
						(aShape.FillToBottom == 0))
					{
						psg.Style = GradientStyle.LinearTopRightBottomLeft;
					}
					else if ((aShape.FillToLeft == 0) &&
						(aShape.FillToRight == 0) &&
						(aShape.FillToTop == 65536) &&
						(aShape.FillToBottom == 65536))
					{
						psg.Style = GradientStyle.LinearTopRightBottomLeft;
						IsFillColorNormalDirection = false;
					}
					else if ((aShape.FillToLeft == 65536) &&
						(aShape.FillToRight == 65536) &&
						(aShape.FillToTop == 65536) &&
                        (aShape.FillToBottom == 65536))
					{
						psg.Style = GradientStyle.LinearTopLeftBottomRight;
						IsFillColorNormalDirection = false;
					}
				}

				// The two sections hold the fill and back colors with their own alpha values; when
				// IsFillColorNormalDirection is false, the order is swapped.
				GradientSection gsectionTop = new GradientSection(IsFillColorNormalDirection ? fc : tc);
				gsectionTop.AlphaBlend = IsFillColorNormalDirection ? fcAlphaBlend : tcAlphaBlend;
				GradientSection gsectionBottom = new GradientSection(IsFillColorNormalDirection ? tc : fc);
				gsectionBottom.AlphaBlend = IsFillColorNormalDirection ? tcAlphaBlend : fcAlphaBlend;
				GradientSection[] gSections = new GradientSection[2];

				gSections[0] = gsectionTop;
				gSections[1] = gsectionBottom;

				psg.Sections = gSections;

				newShape.Gradient = psg;
			}
            // Image bytes, when present, are decoded with GDI+; any decode or assignment failure
            // is swallowed, and the shape keeps its fill.
            byte[] imageData = aShape.ImageData;

            if (imageData != null)
            {
                try
                {
                    // The stream is left open; an image created by Image.FromStream needs its
                    // stream for the image's lifetime.
                    MemoryStream stream = new MemoryStream(imageData);
                    Image image = Image.FromStream(stream);
                    if (newShape is SpreadCameraShape)
                    {
                        if (image != null)
                        {
                            ((SpreadCameraShape)newShape).SetCachedImage(image);
                        }
                    }
                    else
                    {
                        newShape.BackgroundImage = new FarPoint.Win.Picture(image);
                    }

                    // The stretch style is set only when a background image exists; camera shapes
                    // get a cached image instead of a background image on this branch.
                    if (newShape.BackgroundImage != null)
                    {
                        if (aShape.FillType == MsoFillType.msoFillTexture)
                        {
                            newShape.BackgroundImage.Style = FarPoint.Win.RenderStyle.StretchAndScale;
                        }
                        else if (aShape.FillType == MsoFillType.msoFillPicture)
                        {
                            newShape.BackgroundImage.Style = FarPoint.Win.RenderStyle.Stretch;
                        }
                    }
                }
                catch
                {
                }
            }

            // Charts don't have line placeholders. This causes the transparent shape on the outline.
            if (!bCharShape)
            {
                // The width is scaled by ColumnEmuFactor divided by 914400; for example, 12700 EMU
                // with a factor of 96 gives 12700 × 96 / 914400 ≈ 1.33.
                newShape.ShapeOutlineColor = aShape.LineColor;
                newShape.ShapeOutlineThickness = (float)(aShape.LineWidthEMU * ColumnEmuFactor / 914400d);
                newShape.ShapeOutlineStyle = aShape.SpreadLineDashing;

                // Start and end caps apply only to line shapes.
                if (newShape is LineShape)
                {
                    (newShape as LineShape).StartCap = aShape.SpreadStartCap;
                }

                if (newShape is LineShape)
                {
                    (newShape as LineShape).EndCap = aShape.SpreadEndCap;
                }

            }
            else
            {
                // Camera shapes get an outline only when line properties are explicitly set. Here
                // the EMU width is divided by 12700, so 25400 EMU gives a thickness of 2.
                if (aShape.IsLinePropertiesSet)
                {
                    newShape.ShapeOutlineColor = aShape.LineColor;
                    newShape.ShapeOutlineThickness = (float)(aShape.LineWidthEMU / 12700.0);
                    newShape.ShapeOutlineStyle = aShape.SpreadLineDashing;
                }
                else
                {
                    // Without explicit line properties, a rectangle fallback is drawn with no
                    // outline.
                    if (newShape is RectangleShape)
                    {
                        (newShape as RectangleShape).ShapeOutlineThickness = 0;
                    }
                }
            }

            // Only offset-type shadows are converted. The offsets are scaled by the column and row
            // factors and stored as absolute values, and their signs choose the direction instead.
            if (aShape.ShadowOn && aShape.ShadowType == MsoShadowType.msoShadowOffset)
            {
                newShape.ShadowColor = aShape.ShadowColor;
                float _shadowOffsetX = (float)(aShape.ShadowOffSetX * ColumnEmuFactor / 914400d);
                float _shadowOffsetY = (float)(aShape.ShadowOffSetY * RowEmuFactor / 914400d);
                newShape.ShadowOffsetX = System.Math.Abs(_shadowOffsetX);
                newShape.ShadowOffsetY = System.Math.Abs(_shadowOffsetY);
                // Here the alpha is truncated rather than rounded up, so 0.5 gives 127.
                newShape.AlphaBlendShadowColor = (int)(ExcelGeometryHelper.FixedToSingle(aShape.ShadowOpacity) * 255);

                // The table is indexed as [x, y], where 0 means a negative offset, 1 means zero
                // and 2 means positive.
                ShadowDirection[,] _dic = new
                    ShadowDirection[,]
                   {
                      { ShadowDirection.TopLeft,     ShadowDirection.Left,     ShadowDirection.BottomLeft },
                      { ShadowDirection.Top,         ShadowDirection.None,     ShadowDirection.Bottom },
                      { ShadowDirection.TopRight,    ShadowDirection.Right,    ShadowDirection.BottomRight }
                   };

                // A zero offset maps to the middle index, so a shadow with both offsets at zero
                // gets ShadowDirection.None.
                int x = 0;
                if (_shadowOffsetX == 0)
                {
                    x = 1;
                }
                else if (_shadowOffsetX < 0)
                {
                    x = 0;
                }
                else
                {
                    x = 2;
                }


                int y = 0;
                if (_shadowOffsetY == 0)
                {
                    y = 1;
                }
                else if (_shadowOffsetY < 0)
                {
                    y = 0;
                }
                else
                {
                    y = 2;
                }
                // For example, a positive X with a positive Y gives [2,2], BottomRight, and a
                // negative X with a zero Y gives [0,1], Left.
                newShape.ShadowDirection = _dic[x, y];
            }
            // Source flips are applied last, after all rotations and the shadow setup.
            if (aShape.FlippedVertical)
            {
                newShape.FlipShapeVertical();
            }
            if (aShape.FlippedHorizontal)
            {
                newShape.FlipShapeHorizontal();
            }

            newShape.CanPrint = aShape.PrintObject;
            // An explicit source name replaces the generated "Picture"/"Shape" name.
            if (!string.IsNullOrEmpty(aShape.Name))
            {
                newShape.Name = aShape.Name;
            }

            // The cell anchor is kept only for shapes that move with cells and end up with a
            // rotation angle of 0; other shapes keep only their pixel bounds.
            if (bSaveAnchor == true && newShape.DynamicMove == true && newShape.RotationAngle == 0)
            {
                newShape.cellAnchor = r;
            }

            return newShape;
        }

		/// <summary>
		/// Returns true when a collapsed row group or a collapsed column group fully covers the
		/// given span. At each group level it takes the group found at the start row or column and
		/// checks that the group reaches the end. For example, a collapsed row group covering rows
		/// 5–10 hides a span of rows 6–8 but not a span of rows 6–12. Every level is checked even
		/// after a match.
		/// </summary>
		private bool IsHiddenByCollapsedGroup(SheetView sheet, PSShape shape, int startColumn, int endColumn, int startRow, int endRow) 
		{
			bool retVal = false;

			// Rows가 숨겨 있을 경우 Shape is invisible
			{
				// Levels are numbered from 1 up to the level count, so a sheet without row groups
				// skips this loop.
				int nGroupLevel = sheet.RangeGroupModel.GetGroupLevels(false);
				for (int j = 1; j <= nGroupLevel; j++)
				{
					RangeGroupInfo info = sheet.FindRangeGroupAt(j, startRow, false);

					// The group must start at or before the span's start and end at or after its
					// end; a partly covered span is not treated as hidden.
					if (info != null && (info.Start <= startRow && info.End >= endRow) && info.State == GroupState.Collapsed)
					{
						retVal = true;
					}
				}
			}
			// Columns가 숨겨 있을 경우 Shape is invisible
			{
				// The same test is repeated for column groups, and its result is OR-ed into the
				// row result.
				int nGroupLevel = sheet.RangeGroupModel.GetGroupLevels(true);
				for (int j = 1; j <= nGroupLevel; j++)
				{
					RangeGroupInfo info = sheet.FindRangeGroupAt(j, startColumn, true);

					if (info != null && (info.Start <= startColumn && info.End >= endColumn) && info.State == GroupState.Collapsed)
					{
						retVal = true;
					}
				}
			}

			// False when neither direction has a collapsed group covering the span.
			return retVal;
		}
}
