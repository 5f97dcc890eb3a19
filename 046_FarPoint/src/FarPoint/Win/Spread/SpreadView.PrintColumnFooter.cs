/*
 * Paints the printed column footer and its sheet-corner cell onto a page, through either a GDI+
 * Graphics or a PdfGraphics when one is passed. PaintColumnFooter briefly points the shared
 * SpreadCellPainter at the footer row bands, column layout and span layout. It walks each visible
 * row band and column segment, builds each cell's style and appearance, and hands the cell to a
 * renderer. It then restores the painter's earlier fields. PaintColumnFooterCorner draws the one
 * corner cell from a composed corner style. Both methods fill the uncovered parts of their print
 * bounds with the brush wmc and restore the Graphics state saved before clipping.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Drawing;
using System.Runtime.Serialization;
using GrapeCity.CalcEngine;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Drawing.Drawing2D;
using PdfGraphics = FarPoint.PDF.PdfGraphics;

public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
  {
  #region Rendering
  /// <summary>
  /// Draws one column viewport of the footer for the current print page. When pdfGraphics is
  /// non-null, gridlines, clips, borders and IPdfSupport renderers go to the PDF surface; other
  /// renderers still paint through painter.Graphics.
  /// </summary>
  private void PaintColumnFooter(SpreadCellPainter painter, SheetView sheet, int columnViewportIndex, PdfGraphics pdfGraphics)
  {
    Graphics g = painter.Graphics;
    GridLine horizontalLine = sheet.ColumnFooterHorizontalGridLine;
    GridLine verticalLine = sheet.ColumnFooterVerticalGridLine;
    bool isRTL = IsRightToLeftLayout();

    var leftFrozenColumnCount = 0;
    var rightFrozenColumnCount = 0;
    var viewportWidth = 0;
    var viewportHeight = 0;
    // Fills the frozen column counts and viewport sizes from the footer gridlines;
    // ComputeBorderSizes below turns them into the corner spans that widen cell clips and border
    // rectangles.
    GetGridLineSizes(sheet, verticalLine, horizontalLine, out viewportWidth, out leftFrozenColumnCount, out rightFrozenColumnCount, out viewportHeight);
    var leftCornerSpan = 0;
    var rightCornerSpan = 0;
    var topCornerSpan = 0;
    ComputeBorderSizes(leftFrozenColumnCount, rightFrozenColumnCount, viewportHeight, out leftCornerSpan, out rightCornerSpan, out topCornerSpan);
    RowSegmentList rowSpan = GetFooterRowBands(sheet);
    // Viewport 0 reuses the column layout already held by the painter; any other viewport, or a
    // null layout, gets a print layout computed for that viewport.
    ColumnSegmentList columnSpan = columnViewportIndex == 0 ? painter.ColumnLayout : null;
    if ((object)columnSpan == null)
      columnSpan = GetColumnPrintLayout(painter, null, sheet, columnViewportIndex);
    CellLayout spanModel = GetColumnFooterSpans(g, sheet, columnViewportIndex, rowSpan, columnSpan);
    // These painter fields are overwritten just below so that cell painting resolves footer rows,
    // columns and spans; the saved values are put back at the end of the method.
    int oldBaseRow = painter.BaseRow;
    int oldBaseColumn = painter.BaseColumn;
    RowSegmentList oldRowLayout = painter.RowLayout;
    ColumnSegmentList oldColumnLayout = painter.ColumnLayout;
    CellLayout oldMergeLayout = painter.MergeLayout;
    GrapeCity.Spreadsheet.WorksheetSubType oldSubType = painter.SheetSubType;
    painter.BaseRow = 0;
    painter.BaseColumn = columnViewportIndex;
    painter.RowLayout = rowSpan;
    painter.ColumnLayout = columnSpan;
    painter.MergeLayout = spanModel;
    painter.SheetSubType = GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter;
    BandRange rowBand;
    ColumnSegment columnSegment;
    CellSpanInfo spanInfo;
    GraphicsState gs = null;
    GraphicsState cellState = null;
    StyleInfo info = new StyleInfo();
    Appearance als = new Appearance();
    als.IsGrayscale = !sheet.PrintInfo.ShowColor;
    Color ktm = Color.FromArgb(((int)(0)), ((int)(255)), ((int)(255)), ((int)(255)));
    SolidBrush wmc = new SolidBrush(ktm);
    Rectangle adt;
    // Gives the footer's print rectangle on the current page; only its Y and Height are used for
    // adt, while X and Width come from the column header bounds.
    RectangleF rectangle = spreadControl.GetColumnFooterPrintBounds(sheet, sheet.PrintInfo.currentPageIndex, true);
    // HeaderOffset is added in left-to-right layout and subtracted otherwise. For example,
    // ColumnHeaderBounds.X 50 and HeaderOffset 10 give an adt.X of 60 in left-to-right and 40 in
    // right-to-left.
    if (IsLeftToRight())
      adt = new Rectangle(((int)(sheet.PrintInfo.ColumnHeaderBounds.X)) + ((int)(sheet.PrintInfo.HeaderOffset)), ((int)(rectangle.Y)), ((int)(sheet.PrintInfo.ColumnHeaderBounds.Width)), ((int)(rectangle.Height)));
    else
      adt = new Rectangle(((int)(sheet.PrintInfo.ColumnHeaderBounds.X)) - ((int)(sheet.PrintInfo.HeaderOffset)), ((int)(rectangle.Y)), ((int)(sheet.PrintInfo.ColumnHeaderBounds.Width)), ((int)(rectangle.Height)));
    Rectangle pdfColumnViewport = Rectangle.Empty;
    Rectangle pdfCol = Rectangle.Empty;
    if (pdfGraphics != null)
    {
      // The PDF path clips to the visible band area once, and without enhanced borders it draws
      // the footer gridlines here in one pass; the GDI path draws them per cell further down.
      pdfColumnViewport = ComputeVisibleBounds(rowSpan, columnSpan, adt);
      pdfGraphics.SetClip(pdfColumnViewport);
      if (!spreadControl.UsesEnhancedBorders())
        PaintPrintGridLines(pdfGraphics, sheet, horizontalLine, verticalLine, rowSpan, columnSpan, spanModel, (RectangleF)adt, isRTL);
    }
    int row, column, x, y, width, height, ctlX, ctlY, ctlWidth, ctlHeight;
    object val;
    IBorder oldBorder = null;
    gs = g.Save();
    // The clip is half a unit narrower than adt, so painting stops just short of its right edge.
    RectangleF clip = new RectangleF((float)adt.X, (float)adt.Y, adt.Width - .5f, (float)adt.Height);
    g.IntersectClip(clip);
    // With no row bands or no column segments, nothing is painted per cell and the else branch
    // fills the whole footer area instead.
    if (rowSpan.Count > 0 && columnSpan.Count > 0)
    {
      // Since && binds tighter than ||, this is true when borders are off and the row header is
      // either hidden outright or set to Inherit while not visible.
      bool printRowHeader = !sheet.PrintInfo.ShowBorder && (
          sheet.PrintInfo.ShowRowHeader == PrintHeader.Hide ||
          sheet.PrintInfo.ShowRowHeader == PrintHeader.Inherit && !sheet.RowHeader.Visible);
      GridLine fakeRHLeftGL = printRowHeader ? new GridLine(GridLineType.None) : null;
      // True when the Style bit is clear in LegacyBehaviors; it picks the
      // SubDefaultSheetStyleModel path below.
      bool StyleLegacy = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
      SpreadSkin skin = Owner.ActiveSkin;
      for (int r = 0; r < rowSpan.Count; r++)
      {
        rowBand = rowSpan[r];
        if (rowBand.OverlapsCoreBands(adt))
        {
          for (int v = 0; v < columnSpan.Count; v++)
          {
            columnSegment = columnSpan[v];
            if (columnSegment.Intersects(adt))
            {
              // Because this resets to -1 for every cell, the check at 140 sets it to v, which is
              // zero or more. The fake-edge drawing therefore runs for every cell while
              // printRowHeader is true.
              int rowFakeLeftEdgeIndex = -1;
              // A non-null span means the cell at this row band origin and column index is part of
              // a merge, so its geometry comes from the span rather than the segment.
              spanInfo = spanModel.GetSpan(rowBand.Origin, columnSegment.Index);
              IRenderer renderer;
              int leftPadding;
              int rightPadding;
              int leftHiddenEdgeWidth;
              if (spanInfo != null)
              {
                // The clip widens by the left and right corner spans when the span's Row matches
                // this segment's index, and grows upward by topCornerSpan when its Column matches
                // the band origin.
                leftPadding = spanInfo.Row == columnSegment.Index ? leftCornerSpan : 0;
                rightPadding = spanInfo.Row == columnSegment.Index ? rightCornerSpan : 0;
                leftHiddenEdgeWidth = spanInfo.Column == rowBand.Origin ? topCornerSpan : 0;
                row = spanInfo.Level;
                column = spanInfo.Depth;
                x = spanInfo.ViewColumn;
                y = spanInfo.ViewRow;
                width = spanInfo.ViewColumnCount;
                height = spanInfo.ViewRowCount;
                // The Graphics state is saved per spanned cell so the narrower clip can be undone
                // at 257 before the next cell.
                cellState = g.Save();
                if (pdfGraphics != null)
                {
                  // Example: Start 100, Width 60, leftPadding 2 and rightPadding 1 give a clip
                  // from x 98 with width 63. The result is cut to the viewport rectangle so the
                  // span cannot draw outside it.
                  pdfCol = new Rectangle(columnSegment.Start - leftPadding, rowBand.Start - leftHiddenEdgeWidth, columnSegment.Width + leftPadding + rightPadding, rowBand.Count + leftHiddenEdgeWidth);
                  pdfCol.Intersect(pdfColumnViewport);
                  pdfGraphics.SetClip(pdfCol, CombineMode.Replace);
                }
                else
                {
                  g.IntersectClip(new Rectangle(columnSegment.Start - leftPadding, rowBand.Start - leftHiddenEdgeWidth, columnSegment.Width + leftPadding + rightPadding, rowBand.Count + leftHiddenEdgeWidth));
                }
              }
              else
              {
                // An unmerged cell takes its position and size straight from the band and segment;
                // on PDF its clip stays the whole viewport.
                row = rowBand.Origin;
                column = columnSegment.Index;
                x = columnSegment.Start;
                y = rowBand.Start;
                width = columnSegment.Width;
                height = rowBand.Count;
                if (pdfGraphics != null)
                  pdfCol = pdfColumnViewport;
              }
              if (printRowHeader)
              {
                if (rowFakeLeftEdgeIndex == -1)
                  rowFakeLeftEdgeIndex = v;
                else
                  rowFakeLeftEdgeIndex = -2;
              }
              bool wordWrap = true;
              // The submodel path returns wordWrap from the composite lookup. The other path
              // passes row % AltRowCount, so row 5 with AltRowCount 2 uses alternate index 1.
              // There wordWrap comes from a ColumnHeaderRenderer's WordWrap2 and defaults to true.
              if (StyleLegacy && sheet.ColumnFooterStyleModel is SubDefaultSheetStyleModel submodel)
              {
                submodel.GetCompositeInfo(row, sheet.GetModelColumnFromViewColumn(column), info, out wordWrap);
                renderer = info.Renderer;
                if (renderer == null)
                  renderer = skin.ColumnFooterRenderer;
              }
              else
              {
                sheet.ColumnFooterStyleModel.GetCompositeInfo(row, sheet.GetModelColumnFromViewColumn(column), row % sheet.ColumnFooterStyleModel.AltRowCount, info);
                renderer = info.Renderer;
                if (renderer == null)
                  renderer = skin.ColumnFooterRenderer;
                if (info.Renderer is ColumnHeaderRenderer colHeaderRenderer)
                  wordWrap = colHeaderRenderer.WordWrap2.HasValue ? colHeaderRenderer.WordWrap2.Value : true;
              }
              // Any non-empty cell padding is forced to zero before the appearance is built.
              if (!info.CellPadding.IsEmpty)
                info.CellPadding.All = 0;
              // With enhanced borders oldBorder stays null, so the per-cell border block at 237 is
              // skipped.
              oldBorder = spreadControl.UsesEnhancedBorders() ? null : info.Border;
              VisualStyles vis = defaultVisualStyles;
              if (sheet != null && sheet.VisualStyles != VisualStyles.Auto)
                vis = sheet.VisualStyles;
              info.GetAppearance(als);
              // NeedsRefresh carries the wordWrap result to the renderer; IsFocused mirrors
              // whether enhanced borders are on.
              als.NeedsRefresh = wordWrap;
              als.IsFocused = spreadControl.UsesEnhancedBorders();
              if (!IsLeftToRight())
                als.RightToLeft = true;
              // Empty colours, General alignments and a null font fall back to skin header
              // colours, centring and the control font, so unstyled footer cells print like
              // headers.
              if (als.BackColor.IsEmpty)
                als.BackColor = skin.GetHeaderBackColor();

              if (als.ForeColor.IsEmpty)
                als.ForeColor = skin.GetHeaderForeColor();

              if (als.HorizontalAlignment == CellHorizontalAlignment.General)
                als.HorizontalAlignment = CellHorizontalAlignment.Center;

              if (als.VerticalAlignment == CellVerticalAlignment.General)
                als.VerticalAlignment = CellVerticalAlignment.Center;
              als.DisplayZero = true;
              if (als.Font == null)
                als.Font = spreadControl.Font;

              als.DrawPrimaryButton = true;
              als.DrawSecondaryButton = true;
              als.VisualStyles = als.VisualStyles == VisualStyles.Auto ? vis : als.VisualStyles;
              // The value is read at the model column mapped from the view column; a CalcError
              // from the calc engine becomes the spreadsheet's own error value before painting.
              val = sheet.ColumnFooterDataModel.GetValue(row, sheet.GetModelColumnFromViewColumn(column));
              if (val != null && val is CalcError error)
                val = ValueConverter.ToFarPointError(error);
              // Shrinks the cell rectangle by the border and gridline insets, giving the area the
              // renderer paints into.
              Rectangle controlRect = GetCellRectangle2(sheet, oldBorder, verticalLine, horizontalLine, x, y, width, height);

              ctlX = controlRect.X;
              ctlY = controlRect.Y;
              ctlWidth = controlRect.Width;
              ctlHeight = controlRect.Height;
              // With shadows off, the back colour is cleared; this affects both the gridline fill
              // below and the renderer's background.
              if (!sheet.PrintInfo.ShowShadows)
                als.BackColor = Color.Empty;

              if (pdfGraphics == null && !spreadControl.UsesEnhancedBorders())
              {
                PaintGridLines(g, x, y, width, height, horizontalLine, verticalLine, als.BackColor, als.IsGrayscale);
                if (printRowHeader && rowFakeLeftEdgeIndex >= 0)
                  DrawGridLines(g, x - width + verticalLine.GetRightInset(), y, width, height, fakeRHLeftGL, verticalLine, als.BackColor, isRTL, als.IsGrayscale);
              }

              // Cells whose inner rectangle collapsed to zero or negative size after insets are
              // not rendered.
              if (ctlWidth > 0 && ctlHeight > 0)
              {
                Rectangle rect = new Rectangle(ctlX, ctlY, ctlWidth, ctlHeight);
                // Renderers that paint their own gridlines get the full cell rectangle instead of
                // the inset one.
                if (renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine)
                {
                  rect = new Rectangle(x, y, width, height);
                }
                // A PDF target with a renderer lacking IPdfSupport falls through to the GDI
                // CellPainter path on g.
                if (pdfGraphics != null && renderer is IPdfSupport pdfRenderer)
                {
                  pdfRenderer.PaintCell(pdfGraphics, new RectangleF(ctlX, ctlY, ctlWidth, ctlHeight), als, val, false, sheet.Protect && info.Locked, sheet.PrintInfo.PrintingZoomFactor);
                }
                else
                {
                  if (renderer != null)
                    CellPainter.PaintCell(renderer, sheet, PaintingLocation.ColumnFooter, row, column, g, rect, als, val, false, sheet.Protect && info.Locked, sheet.PrintInfo.PrintingZoomFactor, null);
                  // For gridline-aware renderers, a line of the vertical right-inset width is
                  // painted at the cell's left edge to stand in for the hidden row header's edge.
                  if (printRowHeader && rowFakeLeftEdgeIndex >= 0 && renderer is IRenderCellGridLine rcgl)
                  {
                    int vWidth = verticalLine.GetRightInset();
                    rcgl.PaintCellGridLine(g, rect.X, rect.Y, vWidth, rect.Height, als);
                  }
                }
                // The background image obtained for this cell is disposed after painting, so the
                // next cell's appearance does not carry it over.
                if (als.BackgroundImage != null)
                {
                  als.BackgroundImage.Dispose();
                  als.BackgroundImage = null;
                }
              }
              if (oldBorder != null)
              {
                // The value returned by the first GetBorderGrayscale call is passed back at 250,
                // so the border's grayscale setting holds only while this cell's border is drawn.
                bool te = false;
                if (als.IsGrayscale)
                  te = GetBorderGrayscale(oldBorder, als.IsGrayscale);
                if (pdfGraphics != null && oldBorder is IBorder3)
                {
                  // The border rectangle grows by the corner spans on the left, right and top;
                  // after PrintBorder the PDF clip is set back to this cell's clip.
                  PrintBorder(pdfGraphics, x - leftCornerSpan, y - topCornerSpan, width + leftCornerSpan + rightCornerSpan, height + topCornerSpan, oldBorder, IsRightToLeftLayout());
                  pdfGraphics.SetClip(pdfCol, CombineMode.Replace);
                }
                else
                  PaintBorder(g, x - leftCornerSpan, y - topCornerSpan, width + leftCornerSpan + rightCornerSpan, height + topCornerSpan, oldBorder, IsRightToLeftLayout(), als.IsGrayscale, true);
                if (als.IsGrayscale)
                  GetBorderGrayscale(oldBorder, te);
              }
              // Undoes the per-span clip: PDF returns to the viewport clip, GDI restores the state
              // saved at 115.
              if (spanInfo != null)
              {
                if (pdfGraphics != null)
                  pdfGraphics.SetClip(pdfColumnViewport);
                else
                  g.Restore(cellState);
              }
            }
          }
        }
      }
      // columnSegment now holds the last segment; the first band and segment give the top-left of
      // the drawn area. Example: the first segment at 0 with width 50 and the last at 200 with
      // width 40 give a viewWidth of 240.
      columnSegment = columnSpan[columnSpan.Count - 1];
      BandRange firstRowBand = rowSpan[0];
      ColumnSegment firstColumnSegment = columnSpan[0];
      int viewX = firstColumnSegment.Start;
      int viewY = firstRowBand.Start;
      int viewWidth = firstColumnSegment.Width;
      if (columnSpan.Count > 1)
        viewWidth = columnSegment.Start - viewX + columnSegment.Width;

      // In right-to-left layout the last segment lies leftmost, so viewX is its start clamped at 0
      // and the width reaches to the first segment's right edge.
      if (IsRightToLeftLayout())
      {
        viewX = columnSegment.Start > 0 ? columnSegment.Start : 0;
        viewWidth = firstColumnSegment.Start + firstColumnSegment.Width;
      }


      // A negative horizontal line width is treated as 1; the strip drawn below is one line high
      // across the top of the footer.
      int width2 = horizontalLine.Width < 0 ? 1 : horizontalLine.Width;
      if (!spreadControl.UsesEnhancedBorders())
      {
        if (pdfGraphics == null)
        {
          DrawGridLines(g, viewX, viewY, viewWidth, width2, horizontalLine, verticalLine, als.BackColor, isRTL, als.IsGrayscale);
        }
        else
        {
          PaintPrintGridLines(pdfGraphics, sheet, horizontalLine, verticalLine, null, null, null, new RectangleF(viewX, viewY, viewWidth, width2), isRTL);
        }
      }

      rowBand = rowSpan[rowSpan.Count - 1];
      // Fills the gap right of the last segment up to the header bounds' right edge. Example: X
      // 50, HeaderOffset 10 and Width 500 put that edge at 560; a last segment ending at 480 gets
      // an 80-wide fill.
      if (columnSegment.Start + columnSegment.Width < sheet.PrintInfo.ColumnHeaderBounds.X + sheet.PrintInfo.HeaderOffset + sheet.PrintInfo.ColumnHeaderBounds.Width)
      {
        float fillY = rectangle.Y;
        float fillHeight = rectangle.Height;
        if (pdfGraphics != null)
          pdfGraphics.FillRectangle(wmc, (float)(columnSegment.Start + columnSegment.Width), fillY, sheet.PrintInfo.ColumnHeaderBounds.X + sheet.PrintInfo.HeaderOffset + sheet.PrintInfo.ColumnHeaderBounds.Width - (columnSegment.Start + columnSegment.Width), fillHeight);
        else
          g.FillRectangle(wmc, (float)(columnSegment.Start + columnSegment.Width), fillY, sheet.PrintInfo.ColumnHeaderBounds.X + sheet.PrintInfo.HeaderOffset + sheet.PrintInfo.ColumnHeaderBounds.Width - (columnSegment.Start + columnSegment.Width), fillHeight);
      }

      // Fills from the bottom of the last row band to the bottom of the footer rectangle when the
      // bands end above the header bounds plus FooterOffset.
      if (rowBand.Start + rowBand.Count < sheet.PrintInfo.ColumnHeaderBounds.Y + sheet.PrintInfo.FooterOffset + sheet.PrintInfo.ColumnHeaderBounds.Height)
      {
        float x2 = rectangle.Bottom - (rowBand.Start + rowBand.Count);
        if (pdfGraphics != null)
          pdfGraphics.FillRectangle(wmc, sheet.PrintInfo.ColumnHeaderBounds.X + sheet.PrintInfo.HeaderOffset, (float)(rowBand.Start + rowBand.Count), sheet.PrintInfo.ColumnHeaderBounds.Width, x2);
        else
          g.FillRectangle(wmc, sheet.PrintInfo.ColumnHeaderBounds.X + sheet.PrintInfo.HeaderOffset, (float)(rowBand.Start + rowBand.Count), sheet.PrintInfo.ColumnHeaderBounds.Width, x2);
      }
    }
    else
    {
      // No bands to paint, so the whole footer strip across the header width is filled.
      float y2 = rectangle.Y;
      float height2 = rectangle.Height;
      if (pdfGraphics != null)
        pdfGraphics.FillRectangle(wmc, sheet.PrintInfo.ColumnHeaderBounds.X + sheet.PrintInfo.HeaderOffset, y2, sheet.PrintInfo.ColumnHeaderBounds.Width, height2);
      else
        g.FillRectangle(wmc, sheet.PrintInfo.ColumnHeaderBounds.X + sheet.PrintInfo.HeaderOffset, y2, sheet.PrintInfo.ColumnHeaderBounds.Width, height2);
    }
    // The brush is freed and the Graphics state saved before clipping is restored; the PDF clip is
    // reset and the painter's original layout fields are put back.
    wmc.Dispose();
    g.Restore(gs);
    if (pdfGraphics != null)
      pdfGraphics.ResetClip();

    painter.BaseRow = oldBaseRow;
    painter.BaseColumn = oldBaseColumn;
    painter.RowLayout = oldRowLayout;
    painter.ColumnLayout = oldColumnLayout;
    painter.MergeLayout = oldMergeLayout;
    painter.SheetSubType = oldSubType;
  }

  /// <summary>
  /// Draws the single footer corner cell at the row-header side of the footer. It has no data
  /// value; its look comes from the composed corner style, and its top edge gets a footer gridline
  /// strip.
  /// </summary>
  private void PaintColumnFooterCorner(SpreadCellPainter painter, SheetView sheet, PdfGraphics pdfGraphics)
  {
    GridLine horizontalLine = sheet.ColumnFooterSheetCornerHorizontalGridLine;
    GridLine verticalLine = sheet.ColumnFooterSheetCornerVerticalGridLine;
    bool isRTL = IsRightToLeftLayout();

    var leftFrozenColumnCount = 0;
    var rightFrozenColumnCount = 0;
    var viewportWidth = 0;
    var viewportHeight = 0;
    // The out arguments here are passed in a different order than in PaintColumnFooter; the values
    // that land in viewportWidth feed ComputeBorderSizes below.
    GetGridLineSizes(sheet, verticalLine, horizontalLine, out viewportHeight, out leftFrozenColumnCount, out rightFrozenColumnCount, out viewportWidth);
    var leftCornerSpan = 0;
    var rightCornerSpan = 0;
    var topCornerSpan = 0;
    ComputeBorderSizes(leftFrozenColumnCount, rightFrozenColumnCount, viewportWidth, out leftCornerSpan, out rightCornerSpan, out topCornerSpan);
    Graphics g = painter.Graphics;
    RowSegmentList rowSpan = GetFooterRowBands(sheet);
    // Column bands come from the row header, since the corner sits in line with it.
    ColumnSegmentList columnSpan = GetRowHeaderColumnBands(sheet);

    GraphicsState gs = null;
    IBorder oldBorder;
    Appearance appearance = new Appearance();
    appearance.IsGrayscale = !sheet.PrintInfo.ShowColor;
    // PDF printing marks the appearance as initialized and passes the PDF quality mode into
    // rendering.
    bool pdfPrinting = sheet.PrintInfo.PrintToPdf;
    appearance.IsInitialized = sheet.PrintInfo.PrintToPdf;
    if (pdfPrinting)
      appearance.RenderQuality = sheet.PrintInfo.PdfQualityMode;
    StyleInfo info2 = new StyleInfo();
    Color ktm = Color.FromArgb(((int)(0)), ((int)(255)), ((int)(255)), ((int)(255)));
    SolidBrush wmc = new SolidBrush(ktm);
    int startX;
    int startY;

    int width;
    int height;
    int ctlX;
    int ctlY;
    int ctlWidth;
    int ctlHeight;
    object value;
    RectangleF vp = spreadControl.GetColumnFooterCornerPrintBounds(sheet, sheet.PrintInfo.currentPageIndex, true);
    startX = (int)vp.X;
    startY = (int)vp.Y;
    width = (int)vp.Width;
    height = (int)vp.Height;
    // In right-to-left layout the corner moves left by HeaderOffset, matching the footer's shift.
    if (!IsLeftToRight())
    {
      startX = (int)vp.X - ((int)(sheet.PrintInfo.HeaderOffset));
    }

    // The parent corner style, queried at -1 indexes, forms the base; the footer corner's own
    // style is then composed on top, through NamedStyles when the sheet has them.
    if (sheet.SheetCornerStyleModel is IParentStyleModelSupport hasParent)
    {
      ISheetStyleModel scsModel = hasParent.Parent;
      if (scsModel != null)
        scsModel.GetCompositeInfo(-1, -1, -1, info2);
    }

    if (sheet.NamedStyles != null)
      sheet.NamedStyles.Compose(sheet.ColumnFooterSheetCornerStyleInternal, info2);
    else
      info2.Compose(sheet.ColumnFooterSheetCornerStyleInternal);

    var clip = new RectangleF(startX, startY, width, height);
    gs = g.Save();
    g.IntersectClip(clip);
    if (rowSpan.Count > 0 && columnSpan.Count > 0)
    {
      BorderPainter renderer = EnhancedBorderRenderer;
      if (!info2.CellPadding.IsEmpty)
        info2.CellPadding.All = 0;
      // Unlike the footer, the corner keeps its border even under enhanced borders, so the block
      // at 509 can still run.
      oldBorder = info2.Border;

      VisualStyles vis = defaultVisualStyles;
      if (sheet != null && sheet.VisualStyles != VisualStyles.Auto)
        vis = sheet.VisualStyles;

      info2.GetAppearance(appearance);
      appearance.IsFocused = spreadControl.UsesEnhancedBorders();
      SpreadSkin skin = Owner.ActiveSkin;
      if (appearance.BackColor.IsEmpty)
      {
        appearance.BackColor = skin.GetHeaderBackColor();
      }

      if (appearance.ForeColor.IsEmpty)
      {
        appearance.ForeColor = skin.GetHeaderForeColor();
      }
      appearance.DisplayZero = true;
      if (appearance.Font == null)
      {
        appearance.Font = spreadControl.Font;
      }

      appearance.DrawPrimaryButton = true;
      appearance.DrawSecondaryButton = true;
      appearance.VisualStyles = appearance.VisualStyles == VisualStyles.Auto ? vis : appearance.VisualStyles;
      if (!IsLeftToRight())
      {
        appearance.RightToLeft = true;
      }
      value = null;
      Rectangle controlRect = GetCellRectangle2(sheet, oldBorder, verticalLine, horizontalLine, startX, startY, width, height);
      ctlX = controlRect.X;
      ctlY = controlRect.Y;
      ctlWidth = controlRect.Width;
      ctlHeight = controlRect.Height;
      bool printRH = !sheet.PrintInfo.ShowBorder;

      if (pdfGraphics != null)
      {
        if (spreadControl.UsesEnhancedBorders())
        {
          // With enhanced borders, the right and bottom edges are drawn as NoLine at half-pixel
          // positions, for example x = startX + width - 0.5, instead of drawing gridlines.
          renderer.DrawBorderLine(painter, GrapeCity.Spreadsheet.BorderLine.NoLine, new double[] { startX + width - .5, startX + width - .5 }, new double[] { startY, startY + height }, null, null, null, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.BordersIndex.EdgeRight, null);
          renderer.DrawBorderLine(painter, GrapeCity.Spreadsheet.BorderLine.NoLine, new double[] { startX, startX + width }, new double[] { startY + height - .5, startY + height - .5 }, null, null, null, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.BordersIndex.EdgeBottom, null);
        }
        else
        {
          PaintPrintGridLines(pdfGraphics, sheet, horizontalLine, verticalLine, null, null, null, new RectangleF(startX, startY, width, height), isRTL);
        }
      }
      else
      {
        if (spreadControl.UsesEnhancedBorders())
        {
          renderer.DrawBorderLine(painter, GrapeCity.Spreadsheet.BorderLine.NoLine, new double[] { startX + width - .5, startX + width - .5 }, new double[] { startY, startY + height }, null, null, null, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.BordersIndex.EdgeRight, null);
          renderer.DrawBorderLine(painter, GrapeCity.Spreadsheet.BorderLine.NoLine, new double[] { startX, startX + width }, new double[] { startY + height - .5, startY + height - .5 }, null, null, null, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.BordersIndex.EdgeBottom, null);
        }
        else
        {
          DrawGridLines(g, startX, startY, width, height, horizontalLine, verticalLine, appearance.BackColor, isRTL, appearance.IsGrayscale);
        }
        if (printRH)
        {
          var rhGL = new GridLine(GridLineType.None);
          PaintGridLines(g, startX - width + verticalLine.GetRightInset(), startY, width, height, rhGL, verticalLine, appearance.BackColor, isRTL);
        }
      }
      if (!sheet.PrintInfo.ShowShadows)
        appearance.BackColor = Color.Empty;
      if (ctlWidth > 0 && ctlHeight > 0)
      {
        Rectangle bounds = new Rectangle(ctlX, ctlY, ctlWidth, ctlHeight);
        IRenderer renderer2 = info2.Renderer;
        if (renderer2 == null)
          renderer2 = skin.FooterCornerRenderer;
        // Gridline-aware renderers get the full corner rectangle. When IsFocused is true (enhanced
        // borders), this is replaced by one grown a pixel up and left: startX 10 with width 40
        // becomes X 9 with width 41.
        if (renderer2 is IRenderCellGridLine)
        {
          bounds = new Rectangle(startX, startY, width, height);
        }
        if (appearance.IsFocused)
        {
          bounds = new Rectangle(startX - 1, startY - 1, width + 1, height + 1);
        }
        if (pdfGraphics != null && renderer2 is IPdfSupport pdfRenderer)
        {
          pdfRenderer.PaintCell(pdfGraphics, new RectangleF(ctlX, ctlY, ctlWidth, ctlHeight), appearance, value, false, sheet.Protect && info2.Locked, sheet.PrintInfo.PrintingZoomFactor);
        }
        else
        {
          // The corner is painted as viewport cell 0,0 with a null value, so only style,
          // background and renderer decoration appear.
          if (renderer2 != null)
            CellPainter.PaintCell(renderer2, sheet, PaintingLocation.Viewport, 0, 0, g, bounds, appearance, value, false, sheet.Protect && info2.Locked, sheet.PrintInfo.PrintingZoomFactor, null);

          if (renderer2 is IRenderCellGridLine && printRH)
          {
            int vWidth = verticalLine.GetRightInset();
            ((IRenderCellGridLine)renderer2).PaintCellGridLine(g, bounds.X, bounds.Y, vWidth, bounds.Height, appearance);
          }
        }
        if (appearance.BackgroundImage != null)
        {
          appearance.BackgroundImage.Dispose();
          appearance.BackgroundImage = null;
        }
      }
      // The border is drawn over the rectangle widened by the corner spans, with the same
      // grayscale save-and-restore as footer cells.
      if (oldBorder != null)
      {
        bool te = false;
        if (appearance.IsGrayscale)
          te = GetBorderGrayscale(oldBorder, appearance.IsGrayscale);
        if (pdfGraphics != null && oldBorder is IBorder3)
          PrintBorder(pdfGraphics, startX - leftCornerSpan, startY - topCornerSpan, width + leftCornerSpan + rightCornerSpan, height + topCornerSpan, oldBorder, IsRightToLeftLayout());
        else
          PaintBorder(g, startX - leftCornerSpan, startY - topCornerSpan, width + leftCornerSpan + rightCornerSpan, height + topCornerSpan, oldBorder, IsRightToLeftLayout(), appearance.IsGrayscale, true);
        if (appearance.IsGrayscale)
          GetBorderGrayscale(oldBorder, te);
      }
      // Switches to the footer's own gridlines so the corner's top line matches the strip drawn
      // across the footer's top.
      horizontalLine = sheet.ColumnFooterHorizontalGridLine;
      verticalLine = sheet.ColumnFooterVerticalGridLine;
      int lineHeight = horizontalLine.Width < 0 ? 1 : horizontalLine.Width;
      if (pdfGraphics != null)
        PaintPrintGridLines(pdfGraphics, sheet, horizontalLine, verticalLine, null, null, null, new RectangleF(startX, startY, width, lineHeight), isRTL);
      else
        DrawGridLines(g, startX, startY, width, lineHeight, horizontalLine, verticalLine, appearance.BackColor, isRTL, appearance.IsGrayscale);
    }
    else
    {
      // With no row or column bands, the corner bounds are only filled with the brush.
      g.FillRectangle(wmc, vp.X, vp.Y, vp.Width, vp.Height);
    }
    wmc.Dispose();
    g.Restore(gs);
  }
  #endregion
}
