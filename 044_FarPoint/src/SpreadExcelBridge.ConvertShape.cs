/*
 * Turns Spread drawing shapes into Excel shape records for export, each positioned by a cell
 * anchor. ConvertShape calls ConvertShapeWithOptions. That method picks an Excel ShapeType with
 * GetShapeType and works out the shape's bounds and rotation. It anchors the shape either through
 * GetShapeAnchor, which reads a cell position from the sheet's drawing container, or through
 * GetCellRange, which walks column widths and row heights in pixels. It then copies line, shadow,
 * text, picture, gradient and freeform path data onto the result. Both anchor methods read the
 * class's saveFlags, so the same shape can anchor differently under different save options.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using ShapeType = FarPoint.Excel.ShapeType;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
  /// <summary>
  /// Builds a cell anchor from the position the drawing container reports for the shape. Returns
  /// null when either argument is null or the container gives no result. The fields are filled
  /// cross-wise: OffsetX and Width are fractions of a row height (top row, bottom row), while
  /// OffsetY and Height are fractions of a column width (left column, right column). The raw
  /// container result is also handed out through processShapeResult so GetCellRange can reuse it.
  /// </summary>
  private CellAnchor GetShapeAnchor(SheetView sheet, PSShape spreadShape, out ShapeAnchor processShapeResult)
  {
    processShapeResult = null;
    if (sheet == null || spreadShape == null)
    {
      return null;
    }

    bool b = true;

    // As used below, p_a and p_e are the top and bottom rows and p_b and p_f the left and right
    // columns; p_c, p_d, p_g and p_h are pixel amounts divided by the matching row height or
    // column width.
    sheet.DrawingContainer.m_c(spreadShape, SpreadExcelBridge.DefaultColumnWidth, SpreadExcelBridge.DefaultRowHeight, out processShapeResult, out b);
    if (processShapeResult == null)
    {
      return null;
    }

    CellAnchor anchor = new CellAnchor();
    anchor.Row = processShapeResult.p_a;
    anchor.Column = processShapeResult.p_b;
    anchor.Span = processShapeResult.p_e;
    anchor.Count = processShapeResult.p_f;

    float num;
    // With save flag bit 4096 set, the row height comes from BuildPreferredRowHeightOptions;
    // otherwise it comes from the row axis model at the model row. Rows past RowCount count as 20,
    // and a zero height also becomes 20 so the division below never divides by zero. Example: p_c
    // of 10 in a 20-pixel row gives OffsetX 0.5.
    if (((int)saveFlags & 4096) == 4096)
    {
      num = ((processShapeResult.p_a < sheet.RowCount) ? sheet.BuildPreferredRowHeightOptions(processShapeResult.p_a, false, false, false, false, true) : 20f);
    }
    else
    {
      num = ((processShapeResult.p_a < sheet.RowCount) ? sheet.RowAxisModel.GetSize(sheet.GetModelRowFromViewRow(processShapeResult.p_a)) : 20f);
    }

    if (num == 0f)
    {
      num = 20f;
    }

    anchor.OffsetX = processShapeResult.p_c / num;
    // Columns past ColumnCount, or of zero width, count as 60. Example: p_d of 15 in a 60-pixel
    // column gives OffsetY 0.25.
    float num2 = ((processShapeResult.p_b < sheet.ColumnCount) ? sheet.ColumnAxisModel.GetSize(sheet.GetModelColumnFromViewColumn(processShapeResult.p_b)) : 60f);
    if (num2 == 0f)
    {
      num2 = 60f;
    }

    anchor.OffsetY = processShapeResult.p_d / num2;
    // The bottom row p_e is measured under the same flag rule as the top row, and Width is p_g as
    // a fraction of it.
    if (((int)saveFlags & 4096) == 4096)
    {
      num = ((processShapeResult.p_e < sheet.RowCount) ? sheet.BuildPreferredRowHeightOptions(processShapeResult.p_e, false, false, false, false, true) : 20f);
    }
    else
    {
      num = ((processShapeResult.p_e < sheet.RowCount) ? sheet.RowAxisModel.GetSize(sheet.GetModelRowFromViewRow(processShapeResult.p_e)) : 20f);
    }

    if (num == 0f)
    {
      num = 20f;
    }

    anchor.Width = processShapeResult.p_g / num;
    // The right column p_f is measured like the left one, and Height is p_h as a fraction of its
    // width.
    num2 = ((processShapeResult.p_f < sheet.ColumnCount) ? sheet.ColumnAxisModel.GetSize(sheet.GetModelColumnFromViewColumn(processShapeResult.p_f)) : 60f);
    if (num2 == 0f)
    {
      num2 = 60f;
    }

    anchor.Height = processShapeResult.p_h / num2;
    return anchor;
  }

  /// <summary>
  /// Converts an ordinary sheet shape with the size cache on and chart handling off.
  /// </summary>
  private ExcelShape ConvertShape(PSShape spreadShape, SheetView view, int sheetIndex)
  {
    return ConvertShapeWithOptions(spreadShape, view, useCache: true, isChart: false, sheetIndex);
  }

  /// <summary>
  /// Returns null for shapes GetShapeType cannot map and for path shapes without any GraphicsPath.
  /// Otherwise it returns an ExcelShape whose concrete class follows the shape type.
  /// </summary>
  private ExcelShape ConvertShapeWithOptions(PSShape spreadShape, SheetView view, bool useCache, bool isChart, int sheetIndex)
  {
    bool isArrowShape = false;
    bool isPathShape = false;
    ShapeType shapeType = GetShapeType(spreadShape);
    // Lines are tracked by isArrowShape2: they take their bounds from their path, carry no
    // rotation, and take their flips from the direction of their first segment.
    bool isArrowShape2 = shapeType == ShapeType.LINE;
    // An unmapped shape sets isArrowShape, which skips all conversion and reaches the null return
    // at the end.
    if (shapeType == ShapeType.NOTHINGDEFINED)
    {
      isArrowShape = true;
    }
    else if (shapeType == ShapeType.FREEFORM)
    {
      isPathShape = true;
    }

    // Joined shapes are exported as paths under NOTPRIMITIVE, whatever type was found above, so
    // they take the path point branch later.
    if (spreadShape.IsJoinedShape)
    {
      isPathShape = true;
      shapeType = ShapeType.NOTPRIMITIVE;
    }

    if (!isArrowShape)
    {
      ExcelShape excelShape = null;
      // HOSTCONTROL comes from chart shapes and gets ExcelChartShape; PICTUREFRAME comes from
      // camera shapes and gets ExcelPictShape. The ChartName cast below relies on this pairing.
      if (shapeType == ShapeType.HOSTCONTROL)
      {
        excelShape = new ExcelChartShape();
      }
      else if (shapeType == ShapeType.PICTUREFRAME)
      {
        excelShape = new ExcelPictShape();
      }
      else
      {
        excelShape = new ExcelShape();
      }

      excelShape.Type = shapeType;
      // Six-sided shapes get 90 added to their rotation here; every other shape gets 0.
      int num = GetShapeRotationCorrection(spreadShape);
      float num2 = spreadShape.RotationAngle + (float)num;
      RectangleF originalBounds;
      // Paths and lines use the bounds of the current GraphicsPath when one is set, else
      // OriginalBounds, and their angle is not normalized.
      if (isPathShape || isArrowShape2)
      {
        originalBounds = ((spreadShape.Shape == null) ? spreadShape.OriginalBounds : (spreadShape.Shape as GraphicsPath).GetBounds());
      }
      else
      {
        originalBounds = spreadShape.OriginalBounds;
        // Brings the angle into 0 to 360 by whole turns. For example, -30 becomes 330, and 725
        // becomes 365 and then 5. Exactly 360 is left as is.
        while (num2 < 0f || num2 > 360f)
        {
          if (num2 < 0f)
          {
            num2 += 360f;
          }

          if (num2 > 360f)
          {
            num2 -= 360f;
          }
        }

        // m_g tests the normalized angle; when it passes, m_e is applied to the bounds with 90. A
        // correction of 90 or 270 is then applied the same way with its own value.
        if (ExcelGeometryHelper.m_g(num2))
        {
          ExcelGeometryHelper.m_e(90f, ref originalBounds);
        }

        if (90 == num || 270 == num)
        {
          ExcelGeometryHelper.m_e(num, ref originalBounds);
        }

        // Negative coordinates are clamped to zero, so GetCellRange sees a non-negative origin for
        // these shapes.
        if (originalBounds.X < 0f)
        {
          originalBounds.X = 0f;
        }

        if (originalBounds.Y < 0f)
        {
          originalBounds.Y = 0f;
        }
      }

      // A line extent of exactly 1 is set to 0, so a horizontal or vertical line is exported with
      // zero height or zero width.
      if (spreadShape is FarPoint.Win.Spread.DrawingSpace.LineShape)
      {
        if (originalBounds.Width == 1f)
        {
          originalBounds.Width = 0f;
        }

        if (originalBounds.Height == 1f)
        {
          originalBounds.Height = 0f;
        }
      }

      CellAnchor anchor = null;
      ShapeAnchor processShapeResult = null;
      // m_al's result is passed to GetCellRange as isFixedWidth and decides whether the
      // container's right and bottom cells can be reused. Rotated shapes skip GetShapeAnchor, so
      // processShapeResult stays null and GetCellRange places them from the bounds alone.
      bool flag = view.DrawingContainer.m_al(spreadShape);
      bool flag2 = spreadShape != null && spreadShape.DynamicMove;
      if (spreadShape.RotationAngle == 0f)
      {
        anchor = GetShapeAnchor(view, spreadShape, out processShapeResult);
      }

      // GetCellRange runs when no anchor was found or when m_al reported false. In the second case
      // the container result still fixes the top-left cell.
      if (anchor == null || !flag)
      {
        anchor = GetCellRange(processShapeResult, originalBounds, view, useCache, isChart, flag, flag2, 0, 0, isForceDestination: true);
      }

      // When HasSaveFlag2 holds, every column index is shifted right by the row header's column
      // count. When HasSaveFlag4 holds, every row index is shifted down by the column header's row
      // count. The cross-wise CellAnchor fields are unpacked here: OffsetY and Height are column
      // fractions, OffsetX and Width are row fractions.
      bool rowHeader = HasSaveFlag2();
      bool colHeader = HasSaveFlag4();
      excelShape.Left_New = anchor.Column + (rowHeader ? view.RowHeader.ColumnCount : 0);
      excelShape.LeftOffset = anchor.OffsetY;
      excelShape.Right_New = anchor.Count + (rowHeader ? view.RowHeader.ColumnCount : 0);
      excelShape.RightOffset = anchor.Height;
      excelShape.Top_New = anchor.Row + (colHeader ? view.ColumnHeader.RowCount : 0);
      excelShape.TopOffset = anchor.OffsetX;
      excelShape.Bottom_New = anchor.Span + (colHeader ? view.ColumnHeader.RowCount : 0);
      excelShape.BottomOffset = anchor.Width;
      // Chart shapes are kept within 256 columns. If either edge passes the limit, the right edge
      // is pinned at 256 and the left edge moves back by the overflow when it can, otherwise it
      // becomes 0; the offsets keep their values. Example: Left 250 and Right 260 give an overflow
      // of 4, so Left becomes 246 and Right 256.
      if (excelShape is ExcelChartShape)
      {
        if ((double)excelShape.Left_New + excelShape.LeftOffset > 256.0 || (double)excelShape.Right_New + excelShape.RightOffset > 256.0)
        {
          if (excelShape.Right_New - 256 <= excelShape.Left_New)
          {
            excelShape.Left_New -= excelShape.Right_New - 256;
          }
          else
          {
            excelShape.Left_New = 0;
          }

          excelShape.Right_New = 256;
        }

        // Rows follow the same rule with 65536. Example: Top 65530 and Bottom 65540 become 65526
        // and 65536.
        if ((double)excelShape.Top_New + excelShape.TopOffset > 65536.0 || (double)excelShape.Bottom_New + excelShape.BottomOffset > 65536.0)
        {
          if (excelShape.Bottom_New - 65536 <= excelShape.Top_New)
          {
            excelShape.Top_New -= excelShape.Bottom_New - 65536;
          }
          else
          {
            excelShape.Top_New = 0;
          }

          excelShape.Bottom_New = 65536;
        }
      }

      // Only shapes that are neither paths nor lines carry a rotation: the normalized angle plus
      // the correction.
      if (!isPathShape && !isArrowShape2)
      {
        excelShape.RotateAngle = ExcelGeometryHelper.m_b(num2);
      }

      excelShape.FillColor = spreadShape.BackColor;
      // The 0 to 255 alpha is divided by 255 before m_b, so 255 gives 1 and 128 gives about 0.502.
      excelShape.FillOpacity = ExcelGeometryHelper.m_b(spreadShape.AlphaBlendBackColor / 255f);
      // The Spread identifier offset by 1024 becomes the Excel shape Id.
      excelShape.Id = spreadShape.UniqueIdentifier + 1024;
      // Both dynamic flags give move-and-size and DynamicMove alone gives move-only. DynamicSize
      // without DynamicMove falls to do-not-move-or-resize.
      if (spreadShape.DynamicSize && spreadShape.DynamicMove)
      {
        excelShape.Anchor = AnchorProperties.MoveAndSizeWithCells;
      }
      else if (spreadShape.DynamicMove)
      {
        excelShape.Anchor = AnchorProperties.MoveWithCells;
      }
      else
      {
        excelShape.Anchor = AnchorProperties.DoNotMoveOrResizeWithCells;
      }

      excelShape.LineColor = spreadShape.ShapeOutlineColor;
      // Outline thickness is multiplied by 914400, the number of EMUs per inch in DrawingML,
      // divided by ColumnEmuFactor, and truncated to int.
      excelShape.LineWidthEMU = (int)(spreadShape.ShapeOutlineThickness * 914400f / SpreadExcelBridge.ColumnEmuFactor);
      excelShape.SpreadLineDashing = spreadShape.ShapeOutlineStyle;
      if (spreadShape is FarPoint.Win.Spread.DrawingSpace.LineShape)
      {
        excelShape.SpreadStartCap = ((FarPoint.Win.Spread.DrawingSpace.LineShape)spreadShape).StartCap;
      }

      if (spreadShape is FarPoint.Win.Spread.DrawingSpace.LineShape)
      {
        excelShape.SpreadEndCap = ((FarPoint.Win.Spread.DrawingSpace.LineShape)spreadShape).EndCap;
      }

      // Path shapes get no flip flags. Lines read flips from their first two path points, so the
      // path needs at least two points. For example, a line from (10,5) to (2,8) is flipped
      // horizontally but not vertically. Other shapes copy FlipHorizontal and FlipVertical.
      if (!isPathShape)
      {
        if (isArrowShape2)
        {
          GraphicsPath graphicsPath = ((spreadShape.Shape == null) ? spreadShape.OriginalGraphicsPath : (spreadShape.Shape as GraphicsPath));
          if (graphicsPath.PathPoints[1].X < graphicsPath.PathPoints[0].X)
          {
            excelShape.FlippedHorizontal = true;
          }

          if (graphicsPath.PathPoints[1].Y < graphicsPath.PathPoints[0].Y)
          {
            excelShape.FlippedVertical = true;
          }
        }
        else
        {
          excelShape.FlippedHorizontal = spreadShape.FlipHorizontal;
          excelShape.FlippedVertical = spreadShape.FlipVertical;
        }
      }

      if (spreadShape.ShadowDirection != FarPoint.Win.Spread.DrawingSpace.ShadowDirection.None)
      {
        excelShape.ShadowOn = true;
        excelShape.ShadowType = MsoShadowType.msoShadowOffset;
        excelShape.ShadowColor = spreadShape.ShadowColor;
        excelShape.ShadowOpacity = ExcelGeometryHelper.m_b(spreadShape.AlphaBlendShadowColor / 255f);
        // The X offset is negative for the three left-facing directions, positive for the three
        // right-facing ones, and 0 for Top and Bottom. It is scaled with ColumnEmuFactor, while Y
        // uses RowEmuFactor. Example: BottomLeft with offsets 4 and 3 exports X from -4 and Y from
        // +3.
        float num3 = 0f;
        if (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.Left == spreadShape.ShadowDirection || FarPoint.Win.Spread.DrawingSpace.ShadowDirection.BottomLeft == spreadShape.ShadowDirection || FarPoint.Win.Spread.DrawingSpace.ShadowDirection.TopLeft == spreadShape.ShadowDirection)
        {
          num3 = 0f - spreadShape.ShadowOffsetX;
        }
        else if (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.Right == spreadShape.ShadowDirection || FarPoint.Win.Spread.DrawingSpace.ShadowDirection.BottomRight == spreadShape.ShadowDirection || FarPoint.Win.Spread.DrawingSpace.ShadowDirection.TopRight == spreadShape.ShadowDirection)
        {
          num3 = spreadShape.ShadowOffsetX;
        }

        excelShape.ShadowOffSetX = (int)(num3 * 914400f / SpreadExcelBridge.ColumnEmuFactor);
        float num4 = 0f;
        // The Y offset is negative for the three top-facing directions, positive for the three
        // bottom-facing ones, and 0 for Left and Right.
        if (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.Top == spreadShape.ShadowDirection || FarPoint.Win.Spread.DrawingSpace.ShadowDirection.TopLeft == spreadShape.ShadowDirection || FarPoint.Win.Spread.DrawingSpace.ShadowDirection.TopRight == spreadShape.ShadowDirection)
        {
          num4 = 0f - spreadShape.ShadowOffsetY;
        }
        else if (FarPoint.Win.Spread.DrawingSpace.ShadowDirection.Bottom == spreadShape.ShadowDirection || FarPoint.Win.Spread.DrawingSpace.ShadowDirection.BottomLeft == spreadShape.ShadowDirection || FarPoint.Win.Spread.DrawingSpace.ShadowDirection.BottomRight == spreadShape.ShadowDirection)
        {
          num4 = spreadShape.ShadowOffsetY;
        }

        excelShape.ShadowOffSetY = (int)(num4 * 914400f / SpreadExcelBridge.RowEmuFactor);
      }
      else
      {
        excelShape.ShadowOn = false;
      }

      // Non-text shapes carry ordinary text formatting; TextShape instead gets the GeoText fields
      // further down. Camera shapes keep font, color and alignment but no Text.
      if (!(spreadShape is FarPoint.Win.Spread.DrawingSpace.TextShape))
      {
        // The cast holds because ChartShape maps to HOSTCONTROL, which created an ExcelChartShape
        // above.
        if (spreadShape is FarPoint.Win.Spread.Chart.ChartShape)
        {
          ((ExcelChartShape)excelShape).ChartName = spreadShape.Name;
        }

        if (!(spreadShape is FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape))
        {
          excelShape.Text = spreadShape.Text;
        }

        excelShape.Font = spreadShape.Font;
        excelShape.ForeColor = spreadShape.ForeColor;
        excelShape.TextHorizontalAlignment = ToDrawingHorizontalAlignment(spreadShape.AlignHorz);
        excelShape.TextVerticalAlignment = ToDrawingVerticalAlignment(spreadShape.AlignVert);
        excelShape.TextRotation = ToDrawingRotation(spreadShape.TextOrientation);
      }

      // flag3 records whether a picture fill type applies. Camera shapes get an image and a
      // formula but leave flag3 false, so a gradient can still apply to them.
      bool flag3 = true;
      if (spreadShape is FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)
      {
        FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape spreadCameraShape = (FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)spreadShape;
        // The metafile is told whether the sheet has a tiled background image. The reference
        // expression uses the same header offsets as the anchor indexes above. Its Excel formula
        // conversion puts the bytes in the first list element.
        excelShape.Image = spreadCameraShape.CreateMetafile(view.GetTiledBackgroundImage(false) != null && view.BackgroundImageLayout == SheetView.ImageLayout.Tile);
        FarPoint.CalcEngine.Expression expression = spreadCameraShape.CreateReferenceExpression(colHeader ? view.ColumnHeader.RowCount : 0, rowHeader ? view.RowHeader.ColumnCount : 0);
        if (expression != null)
        {
          ArrayList arrayList = ExcelGetCellFormula((short)sheetIndex, 0, 0, expression);
          if (arrayList != null)
          {
            excelShape.FormulaData = (byte[])arrayList[0];
          }
        }

        flag3 = false;
      }
      else if (spreadShape.Picture != null)
      {
        excelShape.Image = spreadShape.Picture;
      }
      else if (spreadShape.BackgroundImage != null && spreadShape.BackgroundImage.Image != null)
      {
        excelShape.Image = spreadShape.BackgroundImage.Image;
      }
      else
      {
        flag3 = false;
      }

      if (spreadShape is FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)
      {
        excelShape.AutoPict = ((FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)spreadShape).needsSizeSet;
      }

      // A gradient is used only when there is no picture fill and its style is not None.
      bool flag4 = !flag3 && spreadShape.Gradient != null && spreadShape.Gradient.Style != FarPoint.Win.Spread.DrawingSpace.GradientStyle.None;
      if (flag3)
      {
        // The tile test reads BackgroundImage even when the image came from Picture. Tiled
        // backgrounds become texture fills; everything else becomes a picture fill.
        if (spreadShape.BackgroundImage != null && spreadShape.BackgroundImage.Style == FarPoint.Win.RenderStyle.Tile)
        {
          excelShape.FillType = MsoFillType.msoFillTexture;
        }
        else
        {
          excelShape.FillType = MsoFillType.msoFillPicture;
        }
      }
      else if (flag4)
      {
        // Radial gradients export as shape shading; linear ones export as scale shading.
        if (FarPoint.Win.Spread.DrawingSpace.GradientStyle.RadialFromCenter == spreadShape.Gradient.Style || FarPoint.Win.Spread.DrawingSpace.GradientStyle.RadialIntoCenter == spreadShape.Gradient.Style)
        {
          excelShape.FillType = MsoFillType.msoFillShadeShape;
        }
        else
        {
          excelShape.FillType = MsoFillType.msoFillShadeScale;
        }
      }

      if (flag4)
      {
        // FillFocus is 0 for BottomUp, RightLeft, TopRightBottomLeft and RadialIntoCenter, and 100
        // otherwise. So TopDown and BottomUp share an angle and differ only in focus.
        if (FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearTopRightBottomLeft == spreadShape.Gradient.Style || FarPoint.Win.Spread.DrawingSpace.GradientStyle.RadialIntoCenter == spreadShape.Gradient.Style || FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearBottomUp == spreadShape.Gradient.Style || FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearRightLeft == spreadShape.Gradient.Style)
        {
          excelShape.FillFocus = 0;
        }
        else
        {
          excelShape.FillFocus = 100;
        }

        float angle = 0f;
        // Vertical styles map to 0, horizontal ones to -90, and the diagonals to -45 and -135;
        // radial styles keep 0.
        switch (spreadShape.Gradient.Style)
        {
          case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearTopDown:
          case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearBottomUp:
            angle = 0f;
            break;
          case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearLeftRight:
          case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearRightLeft:
            angle = -90f;
            break;
          case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearTopRightBottomLeft:
            angle = -45f;
            break;
          case FarPoint.Win.Spread.DrawingSpace.GradientStyle.LinearTopLeftBottomRight:
            angle = -135f;
            break;
          case FarPoint.Win.Spread.DrawingSpace.GradientStyle.None:
          case FarPoint.Win.Spread.DrawingSpace.GradientStyle.RadialFromCenter:
          case FarPoint.Win.Spread.DrawingSpace.GradientStyle.RadialIntoCenter:
            break;
        }

        excelShape.FillAngle = ExcelGeometryHelper.m_b(angle);
        // The first section replaces the FillColor and FillOpacity set earlier from BackColor, and
        // the last section gives the back color. A single section gives the same color for both.
        if (spreadShape.Gradient.Sections != null && spreadShape.Gradient.Sections.Length != 0)
        {
          excelShape.FillColor = spreadShape.Gradient.Sections[0].Color;
          excelShape.FillOpacity = ExcelGeometryHelper.m_b(spreadShape.Gradient.Sections[0].AlphaBlend / 255f);
          excelShape.FillBackColor = spreadShape.Gradient.Sections[spreadShape.Gradient.Sections.Length - 1].Color;
          excelShape.FillBackOpacity = ExcelGeometryHelper.m_b(spreadShape.Gradient.Sections[spreadShape.Gradient.Sections.Length - 1].AlphaBlend / 255f);
        }
      }

      // TextShape text goes to GeoText, along with font size, name, bold and italic when a Font is
      // set.
      if (spreadShape is FarPoint.Win.Spread.DrawingSpace.TextShape)
      {
        excelShape.GeoText = spreadShape.Text;
        if (spreadShape.Font != null)
        {
          excelShape.GeoTextSize = ExcelGeometryHelper.m_b(spreadShape.Font.Size);
          excelShape.GeoTextFont = spreadShape.Font.Name;
          excelShape.GeoTextFBold = spreadShape.Font.Bold;
          excelShape.GeoTextFItalic = spreadShape.Font.Italic;
        }
      }

      // A path shape with no current or original GraphicsPath aborts the whole conversion with
      // null. Points are scaled from the shape's Left, Top, Width and Height onto the GeoRight
      // minus GeoLeft by GeoBottom minus GeoTop extent. If either the points or the escapes come
      // back null, the shape is still returned, without points and without a complex path.
      if (isPathShape)
      {
        GraphicsPath graphicsPath2 = ((spreadShape.Shape == null) ? spreadShape.OriginalGraphicsPath : (spreadShape.Shape as GraphicsPath));
        if (graphicsPath2 != null)
        {
          Point[] pathPoints = ScalePoints(graphicsPath2.PathPoints, spreadShape.Left, spreadShape.Top, spreadShape.Width, spreadShape.Height, excelShape.GeoRight - excelShape.GeoLeft, excelShape.GeoBottom - excelShape.GeoTop);
          MsoPathEscapeInfo[] array = GetPathEscapes(graphicsPath2);
          if (pathPoints != null && array != null)
          {
            excelShape.GPoints = pathPoints;
            excelShape.GraphicsSegmentInfo = array;
            excelShape.Path = MsoShapePath.msoShapeComplex;
          }
        }
        else
        {
          return null;
        }
      }

      // Locked is copied only for chart shapes.
      excelShape.PrintObject = spreadShape.CanPrint;
      if (excelShape is ExcelChartShape)
      {
        excelShape.Locked = spreadShape.Locked;
      }

      excelShape.Name = spreadShape.Name;
      return excelShape;
    }

    return null;
  }

  /// <summary>
  /// Maps a Spread shape class to an Excel preset type. The first matching is test wins, so a class
  /// derived from one tested earlier gets the earlier type. Shapes with no matching preset become
  /// FREEFORM, which ConvertShapeWithOptions exports as a path. Multi-sided shapes map by side
  /// count: 5, 6 and 8 give presets and any other count gives FREEFORM. Unmatched classes give
  /// NOTHINGDEFINED, which makes the conversion return null.
  /// </summary>
  private ShapeType GetShapeType(PSShape spreadShape)
  {
    ShapeType result = ShapeType.NOTHINGDEFINED;
    if (spreadShape is FarPoint.Win.Spread.DrawingSpace.RectangleShape)
    {
      result = ShapeType.RECT;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)
    {
      result = ShapeType.PICTUREFRAME;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.RoundedRectangleShape)
    {
      result = ShapeType.ROUNDRECT;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.EllipseShape)
    {
      result = ShapeType.ELLIPSE;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.LineShape)
    {
      result = ShapeType.LINE;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.ArcShape)
    {
      result = ShapeType.FREEFORM;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.SquareCaptionBalloonShape)
    {
      result = ShapeType.FREEFORM;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.ThoughtBalloonShape)
    {
      result = ShapeType.FREEFORM;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.DiamondShape)
    {
      result = ShapeType.DIAMOND;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.CrescentShape)
    {
      result = ShapeType.CRESCENT_MOON;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.HeartShape)
    {
      result = ShapeType.HEART;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.LightningBoltShape)
    {
      result = ShapeType.FREEFORM;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.BannerShape)
    {
      result = ShapeType.BANNER;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.DonutShape)
    {
      result = ShapeType.DONUT;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.UniversalNoShape)
    {
      result = ShapeType.NOSMOKING;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.CalloutArrowShape)
    {
      result = ShapeType.FREEFORM;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.TwoWayArrowShape)
    {
      result = ShapeType.LEFTRIGHTARROW;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.ThreeWayArrowShape)
    {
      result = ShapeType.LEFTRIGHTUPARROW;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.FourWayArrowShape)
    {
      result = ShapeType.QUADARROW;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.BentArrowShape)
    {
      result = ShapeType.BENTARROW;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.CurvedArrowShape)
    {
      result = ShapeType.FREEFORM;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.ArrowShape)
    {
      result = ShapeType.ARROW;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.TextShape)
    {
      result = ShapeType.TEXTBOXSHAPE;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.MultiSideShape)
    {
      if (5 == ((FarPoint.Win.Spread.DrawingSpace.MultiSideShape)spreadShape).Sides)
      {
        result = ShapeType.PENTAGON;
      }
      else if (6 == ((FarPoint.Win.Spread.DrawingSpace.MultiSideShape)spreadShape).Sides)
      {
        result = ShapeType.HEXAGON;
      }
      else if (8 == ((FarPoint.Win.Spread.DrawingSpace.MultiSideShape)spreadShape).Sides)
      {
        result = ShapeType.OCTAGON;
      }
      else
      {
        result = ShapeType.FREEFORM;
      }
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.TriangleShape)
    {
      result = ShapeType.ISCELES_TRIANGLE;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.BurstShape)
    {
      result = ShapeType.SEAL8;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.FivePointStarShape)
    {
      result = ShapeType.STAR;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.XShape || spreadShape is FarPoint.Win.Spread.DrawingSpace.EditorCalloutShape || spreadShape is FarPoint.Win.Spread.DrawingSpace.CheckmarkShape || spreadShape is FarPoint.Win.Spread.DrawingSpace.ChevronShape || spreadShape is FarPoint.Win.Spread.DrawingSpace.ExclamationBalloonShape || spreadShape is FarPoint.Win.Spread.DrawingSpace.CustomShape || spreadShape is LineShape2)
    {
      result = ShapeType.FREEFORM;
    }
    else if (spreadShape is FarPoint.Win.Spread.DrawingSpace.CaptionBalloonShape)
    {
      result = ShapeType.FREEFORM;
    }
    else if (spreadShape is FarPoint.Win.Spread.Chart.ChartShape)
    {
      result = ShapeType.HOSTCONTROL;
    }
    else
    {
      result = ShapeType.NOTHINGDEFINED;
    }

    return result;
  }

  /// <summary>
  /// Returns 90 for six-sided shapes and 0 for all others; ConvertShapeWithOptions adds it to the
  /// rotation angle.
  /// </summary>
  private int GetShapeRotationCorrection(PSShape spreadShape)
  {
    int result = 0;
    if (spreadShape is FarPoint.Win.Spread.DrawingSpace.MultiSideShape && 6 == ((FarPoint.Win.Spread.DrawingSpace.MultiSideShape)spreadShape).Sides)
    {
      result = 90;
    }

    return result;
  }

  /// <summary>
  /// For rows inside RowCount, returns the truncated preferred height only when
  /// optimizeCompatibility is set and onlyVisible and paintRow are not both true; otherwise it
  /// returns 0. Rows past RowCount return 20.
  /// </summary>
  public static int GetRowSize(int rowIndex, SheetView sheet, bool onlyVisible, bool paintRow, bool optimizeCompatibility)
  {
    int result = 0;
    if (rowIndex < sheet.RowCount)
    {
      if (optimizeCompatibility && (!onlyVisible || !paintRow))
      {
        result = (int)sheet.BuildPreferredRowHeightOptions(rowIndex, false, false, false, false, true);
      }
    }
    else
    {
      result = 20;
    }

    return result;
  }

  /// <summary>
  /// Turns a pixel rectangle into a cell anchor in four separate steps: left column, right column,
  /// top row and bottom row. A non-null ws gives the top-left cell directly, and with isFixedWidth
  /// also the bottom-right. Otherwise each edge is found by summing widths or heights from the
  /// start index, which the caller passes as 0.
  /// </summary>
  private CellAnchor GetCellRange(ShapeAnchor ws, RectangleF spreadRect, SheetView sheet, bool useCache, bool isChart, bool isFixedWidth, bool dynamicMove, int startColumnIndex, int startRowIndex, bool isForceDestination)
  {
    CellAnchor anchor = new CellAnchor();
    int num = 0;
    int num2 = 0;
    int num3 = 0;
    int num4 = 0;
    bool flag = false;
    bool paintRow = false;
    // SaveAsFiltered sets onlyVisible, which decides how filtered-out rows are measured;
    // SaveAsViewed forces isForceDestination.
    bool onlyVisible = (saveFlags & ExcelSaveFlags.SaveAsFiltered) == ExcelSaveFlags.SaveAsFiltered;
    if ((saveFlags & ExcelSaveFlags.SaveAsViewed) == ExcelSaveFlags.SaveAsViewed)
    {
      isForceDestination = true;
    }

    if (ws != null)
    {
      // num becomes the pixels before the left column: Left minus the container offset, capped at
      // the column width. It is needed later to find the offset inside the start column.
      anchor.Column = ws.p_b;
      float num5 = ((ws.p_b < sheet.ColumnCount) ? sheet.ColumnAxisModel.GetSize(sheet.GetModelColumnFromViewColumn(anchor.Column)) : 60f);
      startColumnIndex = anchor.Column;
      float num6 = ((ws.p_b < sheet.ColumnCount) ? sheet.GetColumnWidthInternal(ws.p_b, false) : 60f);
      num = (int)(Math.Abs(spreadRect.Left) - ((ws.p_d > num6) ? num6 : ws.p_d));
      if (num5 == 0f)
      {
        num5 = 60f;
      }

      anchor.OffsetY = ws.p_d / num5;
    }
    else
    {
      bool flag2 = spreadRect.Left < 0f;
      bool flag3 = true;
      float num7 = Math.Abs(spreadRect.Left);
      // Adds whole column widths while they fit inside Left, moving leftward for negative Left.
      // Example: columns of 60 and Left 150 pass columns 0 and 1 (120 pixels) and stop at column
      // 2. OffsetY is then 30/60 = 0.5. Zero-width columns add nothing unless isChart, where they
      // count as 60.
      while (flag3 && startColumnIndex > -1)
      {
        num4 = ((startColumnIndex < sheet.ColumnCount) ? sheet.GetColumnWidthInternal(startColumnIndex, useCache) : 60);
        if (0 == num4 & isChart)
        {
          num4 = 60;
        }

        if ((float)(num + num4) <= num7)
        {
          num += num4;
          if (flag2)
          {
            startColumnIndex--;
          }
          else
          {
            startColumnIndex++;
          }
        }
        else
        {
          flag3 = false;
        }
      }

      // A leftward walk from column 0 ends at -1, so the index is clamped back to 0.
      if (startColumnIndex < 0)
      {
        startColumnIndex = 0;
      }

      num4 = ((startColumnIndex < sheet.ColumnCount) ? sheet.GetColumnWidthInternal(startColumnIndex, useCache) : 60);
      if (0 == num4)
      {
        num4 = 60;
      }

      anchor.Column = startColumnIndex;
      anchor.OffsetY = (num7 - (float)num) / (float)num4;
    }

    if (ws != null && isFixedWidth)
    {
      float num8 = ((ws.p_f < sheet.ColumnCount) ? sheet.ColumnAxisModel.GetSize(sheet.GetModelColumnFromViewColumn(ws.p_f)) : 60f);
      if (num8 == 0f)
      {
        num8 = 60f;
      }

      anchor.Count = ws.p_f;
      anchor.Height = ws.p_h / num8;
    }
    else
    {
      // num10 is the right edge measured from the start of the start column, and the walk adds
      // whole columns up to it. Continuing the example with Width 100: num10 = 30 + 100 = 130.
      // Columns 2 and 3 fit (120), column 4 does not, so Count is 4 and Height is 10/60, about
      // 0.167.
      bool flag4 = true;
      bool flag5 = spreadRect.Left < 0f;
      float num9 = (float)Math.Abs(spreadRect.Left) - (float)num;
      // For a negative Left, the inner offset is measured from the start column's width instead.
      if (flag5)
      {
        num9 = Math.Abs((float)sheet.GetColumnWidth(startColumnIndex) - num9);
      }

      float num10 = num9 + spreadRect.Width;
      num = 0;
      do
      {
        num4 = ((startColumnIndex < sheet.ColumnCount) ? sheet.GetColumnWidthInternal(startColumnIndex, useCache) : 60);
        if (0 == num4 & isChart)
        {
          num4 = 60;
        }

        if ((float)(num + num4) <= num10)
        {
          num += num4;
          startColumnIndex++;
          continue;
        }

        flag4 = false;
        break;
      }
      while (flag4 && startColumnIndex > -1);
      num4 = ((startColumnIndex < sheet.ColumnCount) ? sheet.GetColumnWidthInternal(startColumnIndex, useCache) : 60);
      if (0 == num4)
      {
        num4 = 60;
      }

      // 16383 is the last column index of an xlsx sheet. On overflow, Count is pinned there and
      // the left column moves back by the excess. Example: an end index of 16385 gives 2, so
      // Column drops by 2.
      if (startColumnIndex > 16383)
      {
        int num11 = startColumnIndex - 16384 + 1;
        anchor.Column -= num11;
        anchor.Count = 16383;
      }
      else
      {
        anchor.Count = startColumnIndex;
      }

      anchor.Height = (num10 - (float)num) / (float)num4;
    }

    if (ws != null)
    {
      // As with columns, num2 holds the pixels above the top row, and OffsetX is added to, not
      // replaced.
      anchor.Row = ws.p_a;
      float num12 = ((ws.p_a < sheet.RowCount) ? sheet.RowAxisModel.GetSize(sheet.GetModelRowFromViewRow(ws.p_a)) : 20f);
      startRowIndex = anchor.Row;
      float num13 = ((ws.p_a < sheet.RowCount) ? sheet.GetRowHeight(ws.p_a) : 20f);
      num2 = (int)(Math.Abs(spreadRect.Top) - ((ws.p_c > num13) ? num13 : ws.p_c));
      if (num12 == 0f)
      {
        num12 = 20f;
      }

      anchor.OffsetX += ws.p_c / num12;
    }
    else
    {
      // A negative Top steps the start row back by one before walking upward. From row 0 this
      // gives -1, the loop does not run, and the index is clamped to 0.
      bool flag6 = spreadRect.Top < 0f;
      if (flag6)
      {
        startRowIndex--;
      }

      bool flag7 = true;
      float num14 = Math.Abs(spreadRect.Top);
      while (flag7 && startRowIndex > -1)
      {
        // Rows that are hidden by the filter and flagged by GetRowVisibleInverse are measured with
        // the cache off, unless SaveAsFiltered is set; all other rows use useCache. Rows past
        // RowCount count as 20. Example: rows of 20 and Top 50 pass rows 0 and 1 and stop at row
        // 2, with OffsetX 10/20 = 0.5.
        flag = sheet.IsRowHiddenByFilter(startRowIndex);
        paintRow = sheet.GetRowVisibleInverse(startRowIndex, false);
        num3 = ((startRowIndex < sheet.RowCount) ? ((flag && paintRow && !onlyVisible) ? sheet.GetRowHeightInternal(startRowIndex, false) : sheet.GetRowHeightInternal(startRowIndex, useCache)) : 20);
        if (0 == num3 & isChart)
        {
          num3 = 20;
        }

        if ((float)(num2 + num3) <= num14)
        {
          num2 += num3;
          if (flag6)
          {
            startRowIndex--;
          }
          else
          {
            startRowIndex++;
          }

          continue;
        }

        flag7 = false;
        break;
      }

      if (startRowIndex < 0)
      {
        startRowIndex = 0;
      }

      flag = sheet.IsRowHiddenByFilter(startRowIndex);
      paintRow = sheet.GetRowVisibleInverse(startRowIndex, false);
      num3 = ((startRowIndex < sheet.RowCount) ? ((flag && paintRow && !onlyVisible) ? sheet.GetRowHeightInternal(startRowIndex, false) : sheet.GetRowHeightInternal(startRowIndex, useCache)) : 20);
      // After the walk, a zero height becomes 20 so the fraction below never divides by zero;
      // during the walk, zero-height rows are passed over with no pixels unless isChart.
      if (0 == num3)
      {
        num3 = 20;
      }

      anchor.Row = startRowIndex;
      anchor.OffsetX = (num14 - (float)num2) / (float)num3;
    }

    if (ws != null && isFixedWidth)
    {
      anchor.Span = ws.p_e;
      float num15 = ((ws.p_e < sheet.RowCount) ? sheet.RowAxisModel.GetSize(sheet.GetModelRowFromViewRow(ws.p_e)) : 20f);
      if (num15 == 0f)
      {
        num15 = 20f;
      }

      anchor.Width = ws.p_g / num15;
    }
    else
    {
      // Mirrors the right-column walk for the bottom edge. Continuing with Height 30: num17 = 10 +
      // 30 = 40. Rows 2 and 3 fit exactly (40), so Span is 4 and Width is 0/20 = 0.
      bool flag8 = true;
      bool flag9 = spreadRect.Top < 0f;
      float num16 = (float)Math.Abs(spreadRect.Top) - (float)num2;
      if (startRowIndex < 0)
      {
        startRowIndex = 0;
      }

      if (flag9)
      {
        num16 = Math.Abs((float)sheet.GetRowHeight(startRowIndex) - num16);
      }

      float num17 = num16 + spreadRect.Height;
      num2 = 0;
      do
      {
        flag = sheet.IsRowHiddenByFilter(startRowIndex);
        paintRow = sheet.GetRowVisibleInverse(startRowIndex, false);
        num3 = ((startRowIndex < sheet.RowCount) ? ((flag && paintRow && !onlyVisible) ? sheet.GetRowHeightInternal(startRowIndex, false) : sheet.GetRowHeightInternal(startRowIndex, useCache)) : 20);
        if (0 == num3 & isChart)
        {
          num3 = 20;
        }

        if ((float)(num2 + num3) <= num17)
        {
          num2 += num3;
          startRowIndex++;
          continue;
        }

        flag8 = false;
        break;
      }
      while (flag8 && startRowIndex > -1);
      flag = sheet.IsRowHiddenByFilter(startRowIndex);
      paintRow = sheet.GetRowVisibleInverse(startRowIndex, false);
      num3 = ((startRowIndex < sheet.RowCount) ? ((flag && paintRow && !onlyVisible) ? sheet.GetRowHeightInternal(startRowIndex, false) : sheet.GetRowHeightInternal(startRowIndex, useCache)) : 20);
      if (0 == num3)
      {
        num3 = 20;
      }

      // 1048575 is the last row index of an xlsx sheet. On overflow, Span is pinned there and the
      // top row moves up by the excess.
      if (startRowIndex > 1048575)
      {
        anchor.Span = 1048575;
        int num18 = startRowIndex - 1048576 + 1;
        anchor.Row -= num18;
      }
      else
      {
        anchor.Span = Math.Min(startRowIndex, 1048575);
      }

      anchor.Width = (num17 - (float)num2) / (float)num3;
    }

    return anchor;
  }
}
