/*
 * Converts the drawing-layer shapes of a SheetView into ExcelShape records for export. It picks a
 * ShapeType for each shape class, then copies geometry, fill, outline, shadow, text and image
 * settings. Placement is held in a ShapeBounds as start and end cell indices plus fractional
 * offsets. GetShapeAnchor reads it from the drawing container's export anchor for unrotated
 * shapes. ComputeShapeAnchor otherwise walks column widths and row heights across the shape's
 * pixel rectangle. BuildExcelShape combines the two, may add header row and column counts, and
 * clamps chart shapes; several steps depend on the saveFlags field shared across the partial
 * class.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Reads the cell anchor that DrawingContainer.GetExportAnchor reports for the shape. Returns null when
    /// sheet or shape is null, or when no anchor comes back. The integer fields take the anchor
    /// cells as they stand: Left = StartRow, Top = StartColumn, Order = EndRow, Index = EndColumn.
    /// Width, Height, X and Y hold pixel offsets divided by the size of their row or column, so an
    /// offset of 10 in a 40-pixel row gives 0.25.
    /// </summary>
    private ShapeBounds GetShapeAnchor(SheetView sheet, PSShape shape, out CellAnchor p)
    {
        // The out anchor is cleared first, so callers get null in it on the early return for a
        // null sheet or shape.
        p = null;
        if (sheet == null || shape == null)
        {
            return null;
        }

        bool bMerge = true;
        // DefaultZoomLimit and ArrowLineCap are also the values this method substitutes below for
        // a missing or zero-sized column and row.
        sheet.DrawingContainer.GetExportAnchor(shape, DefaultZoomLimit, ArrowLineCap, out p, out bMerge);
        if (p == null)
        {
            return null;
        }

        ShapeBounds e = new ShapeBounds();
        e.Left = p.StartRow;
        e.Top = p.StartColumn;
        e.Order = p.EndRow;
        e.Index = p.EndColumn;

        float h;
        // With SaveIndividualPixels set, the start row's size is recomputed through
        // ComputePreferredRowHeightFromFlags. Otherwise it is read from RowAxisModel after mapping
        // the view row to its model row. Rows at or past RowCount use ArrowLineCap.
        if ((saveFlags & ExcelSaveFlags.SaveIndividualPixels) == ExcelSaveFlags.SaveIndividualPixels)
        {
            h = p.StartRow < sheet.RowCount ? sheet.ComputePreferredRowHeightFromFlags(p.StartRow, false, false, false, false, true) : ArrowLineCap;
        }
        else
        {
            h = p.StartRow < sheet.RowCount ? sheet.RowAxisModel.GetSize(sheet.GetModelRowFromViewRow(p.StartRow)) : ArrowLineCap;
        }

        // A zero size would turn the division below into infinity or NaN, so ArrowLineCap replaces
        // it.
        if (h == 0)
        {
            h = ArrowLineCap;
        }

        e.Width = p.Order / h;
        float w;
        // The column size has no SaveIndividualPixels branch: it is always read from
        // ColumnAxisModel through the model column. e.Top already holds p.StartColumn here.
        if (p.StartColumn < sheet.ColumnCount)
        {
            w = sheet.ColumnAxisModel.GetSize(sheet.GetModelColumnFromViewColumn(e.Top));
        }
        else
        {
            w = DefaultZoomLimit;
        }

        if (w == 0)
        {
            w = DefaultZoomLimit;
        }

        e.Height = p.Index / w;
        // The end row uses the same measurement choice as the start row, so both row fractions are
        // taken on the same scale.
        if ((saveFlags & ExcelSaveFlags.SaveIndividualPixels) == ExcelSaveFlags.SaveIndividualPixels)
        {
            h = p.EndRow < sheet.RowCount ? sheet.ComputePreferredRowHeightFromFlags(p.EndRow, false, false, false, false, true) : ArrowLineCap;
        }
        else
        {
            h = p.EndRow < sheet.RowCount ? sheet.RowAxisModel.GetSize(sheet.GetModelRowFromViewRow(p.EndRow)) : ArrowLineCap;
        }

        if (h == 0)
        {
            h = ArrowLineCap;
        }

        // For example, a RowSpanExtra of 5 in a 20-pixel end row gives X = 0.25.
        e.X = p.RowSpanExtra / h;
        w = p.EndColumn < sheet.ColumnCount ? sheet.ColumnAxisModel.GetSize(sheet.GetModelColumnFromViewColumn(p.EndColumn)) : DefaultZoomLimit;
        if (w == 0)
        {
            w = DefaultZoomLimit;
        }

        e.Y = p.ColumnSpanExtra / w;
        return e;
    }

    /// <summary>
    /// Builds with handleRowOffset true and outside false. It returns BuildExcelShape's result
    /// unchanged, including null for shapes that cannot be exported.
    /// </summary>
    private ExcelShape CreateExcelShape(PSShape shape, SheetView sheet, int tab)
    {
        return BuildExcelShape(shape, sheet, true, false, tab);
    }

    /// <summary>
    /// Returns null for shapes that GetShapeType maps to NIL, and for path-exported shapes that
    /// have no path. Otherwise the order is: choose the ExcelShape subclass, fix the bounding
    /// rectangle, compute the cell anchor, then copy the styling properties.
    /// </summary>
    private ExcelShape BuildExcelShape(PSShape shape, SheetView sheet, bool handleRowOffset, bool outside, int tab)
    {
        bool bIsLine = false;
        bool bIsGeometric = false;
        // NIL marks a shape with no export mapping, so the whole method returns null. MIN marks a
        // shape written as a freeform path (bIsGeometric). LINE is tracked separately because
        // lines skip rotation and take their flips from path points.
        ShapeType st = GetShapeType(shape);
        bool bIsLineShape = st == ShapeType.LINE;
        if (st == ShapeType.NIL)
        {
            bIsLine = true;
        }
        else if (st == ShapeType.MIN)
        {
            bIsGeometric = true;
        }

        // A joined shape is always written as a freeform path, whatever GetShapeType returned, and
        // its type is reset to 0.
        if (shape.IsJoinedShape)
        {
            bIsGeometric = true;
            st = 0;
        }

        if (!bIsLine)
        {
            ExcelShape es = null;
            // Charts and camera shapes need subclasses that hold a chart name or picture data.
            // Every other type uses the base ExcelShape.
            if (st == ShapeType.HOST_CONTROL)
            {
                es = new ExcelChartShape();
            }
            else if (st == ShapeType.PICTURE_FRAME)
            {
                es = new ExcelPictShape();
            }
            else
            {
                es = new ExcelShape();
            }

            es.Type = st;
            // j is 90 for a six-sided MultiSideShape and 0 otherwise. It is added to the shape's
            // own rotation before normalising.
            int j = GetHexagonRotation(shape);
            RectangleF rectNew;
            float angle = shape.RotationAngle + j;
            if ((bIsGeometric || bIsLineShape))
            {
                // Path and line shapes take the bounds of their current GraphicsPath when there is
                // one. Their angle is never normalised, because they get no RotateAngle later.
                if (shape.Shape != null)
                {
                    rectNew = (shape.Shape as GraphicsPath).GetBounds();
                }
                else
                {
                    rectNew = shape.OriginalBounds;
                }
            }
            else
            {
                rectNew = shape.OriginalBounds;
                // Brings angle into the range 0 to 360 inclusive. For example, -450 becomes -90
                // and then 270, while 720 becomes 360 and stops there.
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

                // When RotationMath.IsSidewaysAngle accepts the normalised angle, the unrotated
                // bounds are turned by 90 degrees before anchoring.
                if (RotationMath.IsSidewaysAngle(angle))
                {
                    RotationMath.RotateBounds(90, ref rectNew);
                }

                // The hexagon's extra rotation from GetHexagonRotation is applied to the bounds as
                // well.
                if ((90 == j) || (270 == j))
                {
                    RotationMath.RotateBounds(j, ref rectNew);
                }

                // Clamping to zero means ComputeShapeAnchor never takes its backwards walk
                // (negative Left or Top) for these non-path shapes.
                if (rectNew.X < 0)
                {
                    rectNew.X = 0;
                }
                if (rectNew.Y < 0)
                {
                    rectNew.Y = 0;
                }

            }

            // A LineShape with a width or height of exactly 1 pixel is written with 0 extent in
            // that direction.
            if (shape is LineShape)
            {
                if (rectNew.Width == 1)
                {
                    rectNew.Width = 0;
                }

                if (rectNew.Height == 1)
                {
                    rectNew.Height = 0;
                }
            }

            ShapeBounds p = null;
            CellAnchor p2 = null;
            // This result is passed to ComputeShapeAnchor as mergeRO. There it decides whether the
            // container anchor's end cell and offsets are kept as they are, or recomputed from the
            // rectangle.
            bool bReallyMerges = sheet.DrawingContainer.IsSizingIgnoredCamera(shape);
            bool bDynamicMove = shape != null ? shape.DynamicMove : false;

            // These get messed up with Rotation. Only do it with no Rotation.
            if (shape.RotationAngle == 0)
            {
                p = GetShapeAnchor(sheet, shape, out p2);
            }

            // The bounds are computed from the rectangle when the shape is rotated, when
            // GetShapeAnchor found nothing, or when IsSizingIgnoredCamera is false. p2 still passes on any anchor
            // that was obtained.
            if (p == null || !bReallyMerges)
            {
                // The walk starts from column 0 and row 0 whenever p2 is null. With an anchor, the
                // start cell comes from p2 instead.
                p = ComputeShapeAnchor(p2, rectNew, sheet, handleRowOffset, outside, bReallyMerges, bDynamicMove, 0, 0, true);
            }

            // When the styles flag is set, row-header columns count as sheet columns and shift
            // every column index right. For example, one row-header column turns start column 3
            // into 4. The compatibility flag does the same for rows, using ColumnHeader.RowCount.
            bool bROHUsesRO = IsSaveStylesFlagSet();
            bool bCHUsesCH = IsSaveCompatibilityFlagSet();
            // ShapeBounds fields cross over: Top carries the column and Height its fraction, while
            // Left carries the row and Width its fraction. That is why Left_New reads p.Top and
            // TopOffset reads p.Width.
            es.Left_New = p.Top + (((bROHUsesRO)) ? sheet.RowHeader.ColumnCount : 0);
            es.LeftOffset = p.Height;
            es.Right_New = p.Index + (((bROHUsesRO)) ? sheet.RowHeader.ColumnCount : 0);
            es.RightOffset = p.Y;
            es.Top_New = p.Left + (((bCHUsesCH)) ? sheet.ColumnHeader.RowCount : 0);
            es.TopOffset = p.Width;
            es.Bottom_New = p.Order + (((bCHUsesCH)) ? sheet.ColumnHeader.RowCount : 0);
            es.BottomOffset = p.X;
            if (es is ExcelChartShape)
            {
                // A chart past ColumnLimit is slid left by its overshoot and its right edge is
                // pinned to ColumnLimit. For example, Left_New 10 and Right_New ColumnLimit+5
                // become 5 and ColumnLimit. If the overshoot exceeds Left_New, Left_New becomes 0
                // instead.
                if (es.Left_New + es.LeftOffset > ColumnLimit || es.Right_New + es.RightOffset > ColumnLimit)
                {
                    if (es.Right_New - ColumnLimit <= es.Left_New)
                    {
                        es.Left_New -= es.Right_New - ColumnLimit;
                    }
                    else
                    {
                        es.Left_New = 0;
                    }
                    es.Right_New = ColumnLimit;
                }

                // Rows are clamped the same way against Excel2003MaxRows, sliding the chart up by
                // its overshoot or setting Top_New to 0.
                if (es.Top_New + es.TopOffset > Excel2003MaxRows || es.Bottom_New + es.BottomOffset > Excel2003MaxRows)
                {
                    if (es.Bottom_New - Excel2003MaxRows <= es.Top_New)
                    {
                        es.Top_New -= es.Bottom_New - Excel2003MaxRows;
                    }
                    else
                    {
                        es.Top_New = 0;
                    }
                    es.Bottom_New = Excel2003MaxRows;
                }
            }

            // If shape was supposed to be a line don't assign rotate,
            // native Excel overloads rotate to mean #of degrees for
            // slope of the line.
            if (!bIsGeometric && !bIsLineShape)
            {
                es.RotateAngle = RotationMath.ToFixedPoint(angle);
            }

            // A gradient with sections overwrites FillColor and FillOpacity further down. Alpha
            // 0–255 is scaled to 0–1 before RotationMath.ToFixedPoint, so 255 maps to 1.0 and 0
            // maps to 0.
            es.FillColor = shape.BackColor;
            es.FillOpacity = RotationMath.ToFixedPoint(shape.AlphaBlendBackColor / (float)255);
            // The written Id is the shape's UniqueIdentifier offset by 1024.
            es.Id = shape.UniqueIdentifier + 1024;

            // Both dynamic flags give move-and-size, and DynamicMove alone gives move-only.
            // DynamicSize without DynamicMove falls to no-move-or-size.
            if (shape.DynamicSize && shape.DynamicMove)
            {
                es.Anchor = AnchorProperties.MOVE_AND_SIZE_WITH_CELLS;
            }
            else if (shape.DynamicMove)
            {
                es.Anchor = AnchorProperties.MOVE_BUT_NO_SIZE_WITH_CELLS;
            }
            else
            {
                es.Anchor = AnchorProperties.NO_MOVE_OR_SIZE_WITH_CELLS;
            }

            es.LineColor = shape.ShapeOutlineColor;
            // The thickness is multiplied by 914400 (EMUs per inch) and divided by
            // ColumnWidthScale. The int cast truncates toward zero.
            es.LineWidthEMU = (int)(shape.ShapeOutlineThickness * 914400f / ColumnWidthScale);
            es.SpreadLineDashing = shape.ShapeOutlineStyle;
            // Only LineShape has start and end caps. Other shapes leave the ExcelShape cap values
            // untouched.
            if (shape is LineShape)
            {
                es.SpreadStartCap = ((LineShape)shape).StartCap;
            }

            if (shape is LineShape)
            {
                es.SpreadEndCap = ((LineShape)shape).EndCap;
            }

            if (!bIsGeometric)
            {
                // A line's flips come from the order of its first two path points. For example, a
                // path from (50,10) to (20,30) is flipped horizontally but not vertically. The
                // path needs at least two points.
                if (bIsLineShape)
                {
                    GraphicsPath pth = shape.Shape != null ? (shape.Shape as GraphicsPath) : shape.OriginalGraphicsPath;

                    if (pth.PathPoints[1].X < pth.PathPoints[0].X)
                    {
                        es.FlippedHorizontal = true;
                    }

                    if (pth.PathPoints[1].Y < pth.PathPoints[0].Y)
                    {
                        es.FlippedVertical = true;
                    }
                }
                else
                {
                    es.FlippedHorizontal = shape.FlipHorizontal;
                    es.FlippedVertical = shape.FlipVertical;
                }
            }

            // The direction sets the sign of each offset. Left-side directions give a negative X
            // and right-side directions a positive X, while Top and Bottom directions do the same
            // for Y. Pure Top or Bottom leaves X at 0. For example, BottomLeft with offsets 4 and
            // 3 gives -4 and +3 before conversion.
            if (shape.ShadowDirection != FarPoint.Win.Spread.DrawingSpace.ShadowDirection.None)
            {
                es.ShadowOn = true;
                es.ShadowType = 0;
                es.ShadowColor = shape.ShadowColor;
                es.ShadowOpacity = RotationMath.ToFixedPoint(shape.AlphaBlendShadowColor / (float)255);

                float xOffSet = 0f;
                if ((FarPoint.Win.Spread.DrawingSpace.ShadowDirection.Left == shape.ShadowDirection) || (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.BottomLeft == shape.ShadowDirection) || (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.TopLeft == shape.ShadowDirection))
                {
                    xOffSet = -shape.ShadowOffsetX;
                }
                else if ((FarPoint.Win.Spread.DrawingSpace.ShadowDirection.Right == shape.ShadowDirection) || (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.BottomRight == shape.ShadowDirection) || (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.TopRight == shape.ShadowDirection))
                {
                    xOffSet = shape.ShadowOffsetX;
                }

                // X is converted with ColumnWidthScale as the divisor, matching the outline width
                // above. Y below divides by PixelsPerInch instead.
                es.ShadowOffSetX = (int)(xOffSet * 914400f / ColumnWidthScale);

                float yOffSet = 0f;
                if ((FarPoint.Win.Spread.DrawingSpace.ShadowDirection.Top == shape.ShadowDirection) || (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.TopLeft == shape.ShadowDirection) || (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.TopRight == shape.ShadowDirection))
                {
                    yOffSet = -shape.ShadowOffsetY;
                }
                else if ((FarPoint.Win.Spread.DrawingSpace.ShadowDirection.Bottom == shape.ShadowDirection) || (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.BottomLeft == shape.ShadowDirection) || (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.BottomRight == shape.ShadowDirection))
                {
                    yOffSet = shape.ShadowOffsetY;
                }

                es.ShadowOffSetY = (int)(yOffSet * 914400f / PixelsPerInch);
            }
            else
            {
                es.ShadowOn = false;
            }

            // TextShape text is written through the GeoText fields further down, so plain text,
            // font, colour and alignment are copied only for other shapes. Camera shapes get no
            // Text.
            if (!(shape is FarPoint.Win.Spread.DrawingSpace.TextShape))
            {
                // GetShapeType maps ChartShape to HOST_CONTROL, which made es an ExcelChartShape
                // above; this copies the shape's name into ChartName.
                if (shape is ChartShape)
                {
                    ((ExcelChartShape)es).ChartName = shape.Name;
                }


                if (!(shape is SpreadCameraShape))
                {
                    es.Text = shape.Text;
                }

                es.Font = shape.Font;
                es.ForeColor = shape.ForeColor;
                es.TextHorizontalAlignment = ToExcelHorizontalAlignment(shape.AlignHorz);
                es.TextVerticalAlignment = ToExcelVerticalAlignment(shape.AlignVert);
                es.TextRotation = ToExcelTextRotation(shape.TextOrientation);
            }

            // bFilled records whether an image fill type is written. The image is taken from, in
            // this order: a camera metafile, Picture, then BackgroundImage.Image. A camera's
            // metafile is attached but leaves bFilled false.
            bool bFilled = true;
            if (shape is SpreadCameraShape)
            {
                SpreadCameraShape sc = (SpreadCameraShape)shape;
                // CreateMetafile gets true only when the sheet has a background image laid out as
                // Tile.
                es.Image = (Image)sc.CreateMetafile(sheet.GetBackgroundImage(false) != null && sheet.BackgroundImageLayout == FarPoint.Win.Spread.SheetView.ImageLayout.Tile);
                // The reference expression is offset by the same header counts that were added to
                // the anchor indices. The first element of the list from ExcelGetCellFormula is
                // stored as the formula bytes.
                Expression expr = sc.GetReferenceExpression(bCHUsesCH ? sheet.ColumnHeader.RowCount : 0, bROHUsesRO ? sheet.RowHeader.ColumnCount : 0);
                if (expr != null)
                {
                    ArrayList retList = ExcelGetCellFormula((short)tab, 0, 0, expr);
                    if (retList != null)
                    {
                        es.FormulaData = (byte[])retList[0];
                    }
                }

                bFilled = false;
            }
            else if (shape.Picture != null)
            {
                es.Image = shape.Picture;
            }
            else if (shape.BackgroundImage != null && shape.BackgroundImage.Image != null)
            {
                es.Image = shape.BackgroundImage.Image;
            }
            else
            {
                bFilled = false;
            }

            if (shape is SpreadCameraShape)
            {
                es.AutoPict = ((SpreadCameraShape)shape).needSetSize;
            }

            // A gradient is considered only when no picture fill was set. A camera shape counts as
            // unfilled, so it can still get a gradient.
            bool bGradient = !bFilled && shape.Gradient != null && shape.Gradient.Style != FarPoint.Win.Spread.DrawingSpace.GradientStyle.None;
            if (bFilled)
            {
                // A tiled background image gives a texture fill. A Picture with no tiled
                // background, or any other image, gives a picture fill.
                if (shape.BackgroundImage != null && shape.BackgroundImage.Style == FarPoint.Win.RenderStyle.Tile)
                {
                    es.FillType = MsoFillType.MSO_FILL_TEXTURE;
                }
                else
                {
                    es.FillType = MsoFillType.MSO_FILL_PICTURE;
                }
            }
            else if (bGradient)
            {
                // Both radial styles map to shade-from-center. Every linear style maps to a plain
                // shade.
                if (FarPoint.Win.Spread.DrawingSpace.GradientStyle.RadialFromCenter == shape.Gradient.Style || FarPoint.Win.Spread.DrawingSpace.GradientStyle.RadialIntoCenter == shape.Gradient.Style)
                {
                    es.FillType = MsoFillType.MSO_FILL_SHADE_CENTER;
                }
                else
                {
                    es.FillType = MsoFillType.MSO_FILL_SHADE;
                }
            }

            if (bGradient)
            {
                // The reversed linear styles share a FillAngle with their forward partner
                // (BottomUp with TopDown, RightLeft with LeftRight). FillFocus 0 versus 100 is the
                // only field that tells each pair apart here.
                if (FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearTopRightBottomLeft == shape.Gradient.Style ||
                    FarPoint.Win.Spread.DrawingSpace.GradientStyle.RadialIntoCenter == shape.Gradient.Style ||
                    FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearBottomUp == shape.Gradient.Style ||
                    FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearRightLeft == shape.Gradient.Style)
                {
                    es.FillFocus = 0;
                }
                else
                {
                    es.FillFocus = 100;
                }

                float fillAngle = 0;
                // The radial styles and any unlisted style keep angle 0.
                switch (shape.Gradient.Style)
                {
                    case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearTopDown:
                    case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearBottomUp:
                        fillAngle = 0;
                        break;
                    case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearLeftRight:
                    case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearRightLeft:
                        fillAngle = -90;
                        break;
                    case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearTopRightBottomLeft:
                        fillAngle = -45;
                        break;
                    case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearTopLeftBottomRight:
                        fillAngle = -135;
                        break;
                    default:
                        break;
                }

                es.FillAngle = RotationMath.ToFixedPoint(fillAngle);
                // Only the first and last sections are exported, as fore and back colours with
                // their opacities. A single section yields the same colour for both. An empty or
                // null array keeps the BackColor fill set earlier.
                if (shape.Gradient.Sections != null && shape.Gradient.Sections.Length != 0)
                {
                    es.FillColor = shape.Gradient.Sections[0].Color;
                    es.FillOpacity = RotationMath.ToFixedPoint(shape.Gradient.Sections[0].AlphaBlend / (float)255);
                    es.FillBackColor = shape.Gradient.Sections[shape.Gradient.Sections.Length - 1].Color;
                    es.FillBackOpacity = RotationMath.ToFixedPoint(shape.Gradient.Sections[shape.Gradient.Sections.Length - 1].AlphaBlend / (float)255);
                }
            }

            if (shape is FarPoint.Win.Spread.DrawingSpace.TextShape)
            {
                // Font size, name, bold and italic are copied only when Font is set. GeoText is
                // written even when the font is null.
                es.GeoText = shape.Text;

                if (shape.Font != null)
                {
                    es.GeoTextSize = RotationMath.ToFixedPoint(shape.Font.Size);
                    es.GeoTextFont = shape.Font.Name;
                    es.GeoTextFBold = shape.Font.Bold;
                    es.GeoTextFItalic = shape.Font.Italic;
                }
            }

            if (bIsGeometric)
            {
                // Points are rescaled from the shape's Left/Top/Width/Height to the span between
                // es.GeoLeft/GeoRight and GeoTop/GeoBottom. This method never sets those four
                // fields.
                GraphicsPath pth = shape.Shape != null ? (shape.Shape as GraphicsPath) : shape.OriginalGraphicsPath;

                if (pth != null)
                {
                    Point[] pathPts = ScalePoints(pth.PathPoints, shape.Left, shape.Top, shape.Width, shape.Height, es.GeoRight - es.GeoLeft, es.GeoBottom - es.GeoTop);
                    MsoPathEscapeInfo[] pathEscapeInfo = GetPathEscapeInfo(pth);
                    // If ScalePoints or GetPathEscapeInfo returns null, the shape is still
                    // returned, but without points or a path type.
                    if (pathPts != null && pathEscapeInfo != null)
                    {
                        es.GPoints = pathPts;
                        es.GraphicsSegmentInfo = pathEscapeInfo;

                        es.Path = MsoShapePath.MSO_SHAPE_LINES_CLOSED;
                    }
                }
                else
                {
                    // A path shape with neither a current nor an original path is dropped, and the
                    // record built so far is discarded.
                    return null;
                }
            }

            es.PrintObject = shape.CanPrint;
            // Locked is copied only for chart records.
            if (es is ExcelChartShape)
            {
                es.Locked = shape.Locked;
            }
            es.Name = shape.Name;
            return es;
        }

        // Reached only when the type was NIL.
        return null;
    }

    /// <summary>
    /// The first matching type test wins, so a shape that passes several tests gets the earliest
    /// mapping. MIN sends the shape to freeform path export in BuildExcelShape. Anything unmatched
    /// becomes NIL and is not exported.
    /// </summary>
    private ShapeType GetShapeType(PSShape shape)
    {
        ShapeType ret = ShapeType.NIL;
        if (shape is RectangleShape)
        {
            ret = ShapeType.TEXT_BOX;
        }
        else if (shape is SpreadCameraShape)
        {
            ret = ShapeType.PICTURE_FRAME;
        }
        else if (shape is RoundedRectangleShape)
        {
            ret = ShapeType.ROUND_RECTANGLE;
        }
        else if (shape is EllipseShape)
        {
            ret = ShapeType.ELLIPSE;
        }
        else if (shape is LineShape)
        {
            ret = ShapeType.LINE;
        }
        else if (shape is ArcShape)
        {
            ret = ShapeType.MIN;
        }
        else if (shape is SquareCaptionBalloonShape)
        {
            ret = ShapeType.MIN;
        }
        else if (shape is ThoughtBalloonShape)
        {
            ret = ShapeType.MIN;
        }
        else if (shape is DiamondShape)
        {
            ret = ShapeType.DIAMOND;
        }
        else if (shape is CrescentShape)
        {
            ret = ShapeType.MOON;
        }
        else if (shape is HeartShape)
        {
            ret = ShapeType.HEART;
        }
        else if (shape is LightningBoltShape)
        {
            ret = ShapeType.MIN;
        }
        else if (shape is BannerShape)
        {
            ret = ShapeType.HORIZONTAL_SCROLL;
        }
        else if (shape is DonutShape)
        {
            ret = ShapeType.DONUT;
        }

        // Action Button
        else if (shape is UniversalNoShape)
        {
            ret = ShapeType.NO_SMOKING;
        }

        // Arrows
        else if (shape is CalloutArrowShape)
        {
            ret = ShapeType.MIN;
        }
        else if (shape is TwoWayArrowShape)
        {
            ret = ShapeType.LEFT_RIGHT_ARROW;
        }
        else if (shape is ThreeWayArrowShape)
        {
            ret = ShapeType.LEFT_RIGHT_UP_ARROW;
        }
        else if (shape is FourWayArrowShape)
        {
            ret = ShapeType.QUAD_ARROW;
        }
        else if (shape is BentArrowShape)
        {
            ret = ShapeType.BENT_ARROW;
        }
        else if (shape is CurvedArrowShape)
        {
            ret = ShapeType.MIN;
        }
        else if (shape is ArrowShape)
        {
            ret = ShapeType.ARROW;
        }
        else if (shape is FarPoint.Win.Spread.DrawingSpace.TextShape)
        {
            ret = ShapeType.TEXT_PLAIN_TEXT;
        }

        // Polygon
        else if (shape is MultiSideShape)
        {
            // Only 5, 6 and 8 sides have preset types. Any other side count is exported as a
            // freeform path.
            if (5 == ((MultiSideShape)shape).Sides)
            {
                ret = ShapeType.PENTAGON;
            }
            else if (6 == ((MultiSideShape)shape).Sides)
            {
                ret = ShapeType.HEXAGON;
            }
            else if (8 == ((MultiSideShape)shape).Sides)
            {
                ret = ShapeType.OCTAGON;
            }
            else
            {
                ret = ShapeType.MIN;
            }
        }

        // Star
        else if (shape is TriangleShape)
        {
            ret = ShapeType.ISOCELES_TRIANGLE;
        }
        else if (shape is BurstShape)
        {
            ret = ShapeType.IRREGULAR_SEAL1;
        }
        else if (shape is FivePointStarShape)
        {
            ret = ShapeType.STAR;
        }
        else if (
            shape is XShape ||
            shape is EditorCalloutShape ||
            shape is CheckmarkShape ||
            shape is ChevronShape ||
            shape is ExclamationBalloonShape ||
            shape is CustomShape ||
            shape is LineShape2)
        {
            ret = ShapeType.MIN;
        }
        else if (shape is CaptionBalloonShape)
        {
            ret = ShapeType.MIN;
        }

        // Chart Shape
        else if (shape is ChartShape)
        {
            ret = ShapeType.HOST_CONTROL;
        }
        else
        {
            ret = ShapeType.NIL;
        }

        return ret;
    }

    /// <summary>
    /// Paired with the HEXAGON mapping in GetShapeType: BuildExcelShape adds this 90 to the shape's
    /// rotation and rotates its bounds to match.
    /// </summary>
    private int GetHexagonRotation(PSShape shape)
    {
        int angle = 0;
        if (shape is MultiSideShape && 6 == ((MultiSideShape)shape).Sides)
        {
            angle = 90;
        }

        return angle;
    }

    /// <summary>
    /// An in-range row gets a computed height only when useDBNullValue is true and the two layout
    /// flags are not both true; otherwise it returns 0. For example, (true, true, true) gives 0,
    /// while (false, true, true) computes the height. Rows at or past RowCount return ArrowLineCap.
    /// </summary>
    public static int GetRowSizeForExport(int row, SheetView sheet, bool useLayoutAllSmartSize, bool useLayoutAll, bool useDBNullValue)
    {
        int height = 0;
        if (row < sheet.RowCount)
        {
            if (useDBNullValue && (!useLayoutAllSmartSize || !useLayoutAll))
            {
                height = (int)sheet.ComputePreferredRowHeightFromFlags(row, false, false, false, false, true);
            }
        }
        else
        {
            height = ArrowLineCap;
        }

        return height;
    }

    /// <summary>
    /// Builds a ShapeBounds in four phases: start column, end column, start row, end row. The field
    /// mapping is the same as in GetShapeAnchor. Start cells come from pNew whenever it is present.
    /// End cells come from pNew only when mergeRO is also true. Otherwise each is found by walking
    /// cell sizes from the initConsidered index across the rectangle's pixels.
    /// </summary>
    private ShapeBounds ComputeShapeAnchor(CellAnchor pNew, RectangleF area, SheetView sv, bool handleRowOffset, bool outside, bool mergeRO, bool dynamicMove, int initConsideredColumnCount, int initConsideredRowCount, bool allowColumnToExceedSheetMax)
    {
        ShapeBounds pCalculated = new ShapeBounds();

        int sum = 0;
        int s = 0;
        int interval = 0;
        int height = 0;
        bool restrictRowHeight = false;
        // SaveAsViewed decides which height a filtered-out row contributes during the row walks
        // below.
        bool layoutSmartWithCell = ((saveFlags & ExcelSaveFlags.SaveAsViewed) == ExcelSaveFlags.SaveAsViewed);
        bool showHidden = false;

        if ((saveFlags & ExcelSaveFlags.DataOnly) == ExcelSaveFlags.DataOnly)
        {
            allowColumnToExceedSheetMax = true;
        }

        if (pNew != null)
        {
            pCalculated.Top = pNew.StartColumn;
            float width = pNew.StartColumn < sv.ColumnCount ? sv.ColumnAxisModel.GetSize(sv.GetModelColumnFromViewColumn(pCalculated.Top)) : DefaultZoomLimit;
            initConsideredColumnCount = pCalculated.Top;
            float thresholdWidth = pNew.StartColumn < sv.ColumnCount ? sv.GetColumnWidthCore(pNew.StartColumn, false) : DefaultZoomLimit;
            // sum approximates the pixel position of the start column's left edge: the rectangle's
            // left minus the anchor's offset into that column, capped at the column width. For
            // example, Left 130 with offset 30 gives sum 100, which the end-column phase then
            // uses.
            sum = (int)(Math.Abs(area.Left) - ((pNew.Index > thresholdWidth) ? thresholdWidth : pNew.Index));
            if (width == 0)
            {
                width = DefaultZoomLimit;
            }

            pCalculated.Height = pNew.Index / width;
        }
        else
        {
            bool backwards = area.Left < 0;
            bool cont = true;
            float x = Math.Abs(area.Left);
            // Whole columns are added while they still fit before x. For example, with 64-pixel
            // columns and x = 100, column 0 fits (sum 64) and column 1 would reach 128, so the
            // start is column 1 with fraction 36/64 = 0.5625. A negative Left walks toward lower
            // columns.
            while (cont && initConsideredColumnCount > -1)
            {
                s = initConsideredColumnCount < sv.ColumnCount ? sv.GetColumnWidthCore(initConsideredColumnCount, handleRowOffset) : DefaultZoomLimit;
                // Without outside, a zero-width column adds nothing and the walk steps past it.
                // With outside, it counts as DefaultZoomLimit.
                if (s == 0 && outside)
                {
                    s = DefaultZoomLimit;
                }

                if (sum + s <= x)
                {
                    sum += s;
                    if (backwards)
                    {
                        initConsideredColumnCount--;
                    }
                    else
                    {
                        initConsideredColumnCount++;
                    }
                }
                else
                {
                    cont = false;
                }
            }

            // A backwards walk can step to -1 before stopping, so the index is clamped back to the
            // first column.
            if (initConsideredColumnCount < 0)
            {
                initConsideredColumnCount = 0;
            }

            s = initConsideredColumnCount < sv.ColumnCount ? sv.GetColumnWidthCore(initConsideredColumnCount, handleRowOffset) : DefaultZoomLimit;
            if (s == 0)
            {
                s = DefaultZoomLimit;
            }

            pCalculated.Top = initConsideredColumnCount;
            pCalculated.Height = (float)(x - sum) / s;
        }

        // The anchor's own end column and offset are kept only when mergeRO is true. Otherwise the
        // end is measured from the rectangle's width.
        if (pNew != null && mergeRO)
        {
            float endWidth = pNew.EndColumn < sv.ColumnCount ? sv.ColumnAxisModel.GetSize(sv.GetModelColumnFromViewColumn(pNew.EndColumn)) : DefaultZoomLimit;
            if (endWidth == 0)
            {
                endWidth = DefaultZoomLimit;
            }

            pCalculated.Index = pNew.EndColumn;
            pCalculated.Y = pNew.ColumnSpanExtra / endWidth;
        }
        else
        {
            bool cont = true;
            bool backwards = area.Left < 0;
            // x becomes the rectangle's offset inside the start column. On a backwards walk, it is
            // taken from the opposite side of that column.
            float x = (float)(Math.Abs(area.Left) - sum);
            if (backwards)
            {
                x = Math.Abs((float)(sv.GetColumnWidth(initConsideredColumnCount) - x));
            }

            // The walk restarts at the start column and counts whole columns up to offset + width.
            // Continuing the example, offset 36 plus width 100 gives target 136. Columns 1 and 2
            // make 128, column 3 would exceed it, so the end is column 3 with fraction 8/64 =
            // 0.125.
            float target = x + area.Width;
            sum = 0;
            do
            {
                s = initConsideredColumnCount < sv.ColumnCount ? sv.GetColumnWidthCore(initConsideredColumnCount, handleRowOffset) : DefaultZoomLimit;
                if (s == 0 && outside)
                {
                    s = DefaultZoomLimit;
                }

                if (sum + s <= target)
                {
                    sum += s;
                    initConsideredColumnCount++;
                }
                else
                {
                    cont = false;
                }
            } while (cont && initConsideredColumnCount > -1);

            s = initConsideredColumnCount < sv.ColumnCount ? sv.GetColumnWidthCore(initConsideredColumnCount, handleRowOffset) : DefaultZoomLimit;
            if (s == 0)
            {
                s = DefaultZoomLimit;
            }

            // An end past the last Excel 2007 column is pinned there, and the start column is
            // moved left by the same amount so the span is kept.
            if (initConsideredColumnCount > Excel2007ColumnCount - 1)
            {
                int rem = initConsideredColumnCount - Excel2007ColumnCount + 1;
                pCalculated.Top -= rem;
                pCalculated.Index = Excel2007ColumnCount - 1;
            }
            else
            {
                pCalculated.Index = initConsideredColumnCount;
            }

            pCalculated.Y = (float)(target - sum) / s;
        }

        if (pNew != null)
        {
            pCalculated.Left = pNew.StartRow;
            float height1 = pNew.StartRow < sv.RowCount ? sv.RowAxisModel.GetSize(sv.GetModelRowFromViewRow(pCalculated.Left)) : ArrowLineCap;
            initConsideredRowCount = pCalculated.Left;
            float thresholdHeight = pNew.StartRow < sv.RowCount ? sv.GetRowHeight(pNew.StartRow) : ArrowLineCap;
            // interval is the row counterpart of sum above; it uses GetRowHeight to cap the
            // anchor's offset into the start row.
            interval = (int)(Math.Abs(area.Top) - ((pNew.Order > thresholdHeight) ? thresholdHeight : pNew.Order));
            if (height1 == 0)
            {
                height1 = ArrowLineCap;
            }

            pCalculated.Width += pNew.Order / height1;
        }
        else
        {
            bool backwards = area.Top < 0;
            // Unlike the column walk, a backwards row walk starts one row above
            // initConsideredRowCount.
            if (backwards)
            {
                initConsideredRowCount--;
            }

            bool cont = true;
            float y = Math.Abs(area.Top);
            while (cont && initConsideredRowCount > -1)
            {
                // A row that is filtered out but reported visible by GetRowVisibleForFilter is
                // measured with false instead of handleRowOffset, except under SaveAsViewed. The
                // same rule is repeated at every row measurement below.
                restrictRowHeight = sv.IsRowFilteredOut(initConsideredRowCount);
                showHidden = sv.GetRowVisibleForFilter(initConsideredRowCount, false);
                height = initConsideredRowCount < sv.RowCount ? ((restrictRowHeight && showHidden) && !layoutSmartWithCell ? sv.GetRowHeightInternal(initConsideredRowCount, false) : sv.GetRowHeightInternal(initConsideredRowCount, handleRowOffset)) : ArrowLineCap;
                if (height == 0 && outside)
                {
                    height = ArrowLineCap;
                }

                if (interval + height <= y)
                {
                    interval += height;
                    if (backwards)
                    {
                        initConsideredRowCount--;
                    }
                    else
                    {
                        initConsideredRowCount++;
                    }
                }
                else
                {
                    cont = false;
                }
            }

            if (initConsideredRowCount < 0)
            {
                initConsideredRowCount = 0;
            }

            restrictRowHeight = sv.IsRowFilteredOut(initConsideredRowCount);
            showHidden = sv.GetRowVisibleForFilter(initConsideredRowCount, false);
            height = initConsideredRowCount < sv.RowCount ? (restrictRowHeight && showHidden && !layoutSmartWithCell ? sv.GetRowHeightInternal(initConsideredRowCount, false) : sv.GetRowHeightInternal(initConsideredRowCount, handleRowOffset)) : ArrowLineCap;
            if (height == 0)
            {
                height = ArrowLineCap;
            }

            pCalculated.Left = initConsideredRowCount;
            pCalculated.Width = (float)(y - interval) / height;
        }

        if (pNew != null && mergeRO)
        {
            pCalculated.Order = pNew.EndRow;
            float endHeight = pNew.EndRow < sv.RowCount ? sv.RowAxisModel.GetSize(sv.GetModelRowFromViewRow(pNew.EndRow)) : ArrowLineCap;
            if (endHeight == 0)
            {
                endHeight = ArrowLineCap;
            }

            pCalculated.X = pNew.RowSpanExtra / endHeight;
        }
        else
        {
            bool cont = true;
            bool backwards = area.Top < 0;
            float y = (float)(Math.Abs(area.Top) - interval);
            // The index is clamped before GetRowHeight is called on a backwards walk.
            if (initConsideredRowCount < 0)
            {
                initConsideredRowCount = 0;
            }

            if (backwards)
            {
                y = Math.Abs((float)(sv.GetRowHeight(initConsideredRowCount) - y));
            }

            // Mirrors the end-column walk: whole rows are counted from the start row until the
            // next one would pass offset + height.
            float target = y + area.Height;
            interval = 0;
            do
            {
                restrictRowHeight = sv.IsRowFilteredOut(initConsideredRowCount);
                showHidden = sv.GetRowVisibleForFilter(initConsideredRowCount, false);

                height = initConsideredRowCount < sv.RowCount ? ((restrictRowHeight && showHidden && !layoutSmartWithCell) ? sv.GetRowHeightInternal(initConsideredRowCount, false) : sv.GetRowHeightInternal(initConsideredRowCount, handleRowOffset)) : ArrowLineCap;
                if (height == 0 && outside)
                {
                    height = ArrowLineCap;
                }

                if (interval + height <= target)
                {
                    interval += height;
                    initConsideredRowCount++;
                }
                else
                {
                    cont = false;
                }
            } while (cont && initConsideredRowCount > -1);

            restrictRowHeight = sv.IsRowFilteredOut(initConsideredRowCount);
            showHidden = sv.GetRowVisibleForFilter(initConsideredRowCount, false);
            height = initConsideredRowCount < sv.RowCount ? ((restrictRowHeight && showHidden && !layoutSmartWithCell) ? sv.GetRowHeightInternal(initConsideredRowCount, false) : sv.GetRowHeightInternal(initConsideredRowCount, handleRowOffset)) : ArrowLineCap;
            if (height == 0)
            {
                height = ArrowLineCap;
            }

            // An end past the last Excel 2007 row is pinned there, and the start row is moved up
            // by the overshoot so the span is kept.
            if (initConsideredRowCount > Excel2007MaxRows - 1)
            {
                pCalculated.Order = Excel2007MaxRows - 1;
                int rem = initConsideredRowCount - Excel2007MaxRows + 1;
                pCalculated.Left -= rem;
            }
            else
            {
                pCalculated.Order = Math.Min(initConsideredRowCount, Excel2007MaxRows - 1);
            }

            // The end fraction is the part of target left after the counted rows, divided by the
            // end row's height.
            pCalculated.X = (float)(target - interval) / height;
        }

        return pCalculated;
    }

}
