/*
 * Paints one printed or PDF-exported page of a sheet and provides the geometry and formatting
 * helpers that painting uses. PaintPrintPage builds a CellPaintingContext and paints only the
 * header/footer bands and shapes for chart sheets. For other sheets it can start
 * BorderLayoutEngine instances for the column header, row header, column footer and cells, and
 * writes centering offsets and header/footer rectangle positions into the sheet's PrintInfo. It
 * then paints the corner, title bands, headers, cell regions, footer and sheet contents, with
 * engine passes before and after the cells. The context's columnCache is shared across these steps
 * and is saved and restored around passes that replace it.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using System.Runtime.ExceptionServices;

namespace FarPoint.Win.Spread
{
   public partial class SpreadView
   {
      /// <summary>
      /// Runs the whole page paint, with pdfGraphics null for device printing and set for PDF
      /// export. Border engines are started before any pass that uses them and stopped after
      /// PrintSheetContents. Header and footer engines run a gridline pass before the regular
      /// header painting and a second pass without gridlines after the cell regions. The cells
      /// engine runs its second pass last, before PrintSheetContents. The finally block releases
      /// cached images and the native graphics wrapper on every exit, including the early returns.
      /// </summary>
      internal void PaintPrintPage( System.Drawing.Graphics graphics, SheetView sheet, System.Drawing.Graphics bufferGraphics, FarPoint.PDF.PdfGraphics pdfGraphics = null )
      {
         GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
         var isChartSheet = ( ( GrapeCity.Spreadsheet.ISheet )sheet.Worksheet ).Type
            == GrapeCity.Spreadsheet.WorksheetType.Chart;
         FarPoint.Win.Spread.PrintInfo printInfo = sheet.PrintInfo;

         // Wraps the page Graphics at 96 DPI for the painting context; it is disposed in the
         // finally block, so nothing may keep it past this call.
         GrapeCity.Native.WindowsGraphics windowsGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics( graphics, 96 );

         // The context carries the print zoom from EffectiveZoomFactor and turns grayscale on when
         // PrintInfo.ShowColor is false, so every painter below sees the same print settings.
         global::CellPaintingContext context = new global::CellPaintingContext( windowsGraphics, graphics, sheet,
            sheet.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, pdfGraphics, true )
            {
               RightToLeft = spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes,
               EnableDiagonalLine = sheet.EnableDiagonalLine,
               ZoomFactorIncludeDpi = printInfo.EffectiveZoomFactor,
               IsGrayscale = !printInfo.ShowColor,
               BufferGraphics = bufferGraphics,
               SpreadViewHost = this
            };

         // Read once; this flag alone decides whether any BorderLayoutEngine is created and
         // whether the extra layout passes below run.
         var enhancedBorders = spreadControl.UsesEnhancedBorderCollapse();

         var isPdfExport = spreadControl.IsPdfExport;
         try
         {
            // An invisible sheet paints nothing, but the finally block still disposes the graphics
            // wrapper and the image cache.
            if( !IsSheetVisible( sheet ) )
               return;

            // Chart sheets have no cells to lay out, so only the header/footer bands and the
            // shapes painted by m_er are drawn before returning.
            if( isChartSheet )
            {
               PaintHeaderFooter( context, sheet, bufferGraphics, pdfGraphics );
               spreadControl._shapeRenderer.m_er( context, pdfGraphics, sheet );
               return;
            }

            // Each engine stays null unless enhanced borders are on and its section is shown, and
            // the later null checks rely on that. The cells engine is created whenever enhanced
            // borders are on.
            GrapeCity.Spreadsheet.UI.BorderLayoutEngine cellsEngine = null,
               rowHeaderEngine = null, footerEngine = null, columnHeaderEngine = null;
            if( enhancedBorders )
            {
               // Each header or footer engine is built over its own worksheet part (p_b, p_d, p_c)
               // and started at once, because ConfigurePaintPass uses the engines before any cell
               // is painted.
               if( printInfo.GetShowColumnHeader( sheet.EffectiveColumnHeaderVisible ) )
               {
                  columnHeaderEngine = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(
                  ( GrapeCity.Spreadsheet.Worksheet )sheet.Worksheet.p_b, false, false );
                  columnHeaderEngine.StartPainting();
               }
               if( printInfo.GetShowRowHeader( sheet.EffectiveRowHeaderVisible ) )
               {
                  rowHeaderEngine = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(
                     ( GrapeCity.Spreadsheet.Worksheet )sheet.Worksheet.p_d, false, false );
                  rowHeaderEngine.StartPainting();
               }
               
               if( printInfo.GetShowColumnFooter( sheet.ColumnFooterVisible ) )
               {
                  footerEngine = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(
                     ( GrapeCity.Spreadsheet.Worksheet )sheet.Worksheet.p_c, false, false );
                  footerEngine.StartPainting();
               }

               cellsEngine = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(
                  ( GrapeCity.Spreadsheet.Worksheet )sheet.Worksheet, false, false );
               cellsEngine.StartPainting();
            }

            // p_n is set for the duration of the page paint and cleared again after
            // PrintSheetContents.
            spreadControl.p_n = true;

            // The active windowless object is detached while the page paints and reattached at the
            // end of the try block, after PrintSheetContents.
            ElementWindowless activeObject = spreadControl.ActiveWindowlessObject;
            spreadControl.ActiveWindowlessObject = null;

            //Centering
            if( printInfo.Centering == Centering.Both
               || printInfo.Centering == Centering.Horizontal )
            {
               // The subtitle width and printOffsetCol2 cancel out, so the value is half of
               // columnHeaderRect.Width minus p_e for this page. For example, 801 and 600 give
               // 100.5, which rounds away from zero to 101.
               printInfo.headerMarginValue = ( int )System.Math.Round( ( printInfo.subtitleRect.Width
                  + printInfo.columnHeaderRect.Width + printInfo.printOffsetCol2 - ( printInfo.subtitleRect.Width + printInfo.printOffsetCol2 + printInfo.printState[printInfo.pageNumber].p_e )
                  ) / 2f, MidpointRounding.AwayFromZero );
            }
            // Vertical centering writes a different field depending on the mode. PDF export and
            // the ordinary case use footerMarginValue. A first page with a distinct first-page
            // header/footer uses cachedWidth, and odd pageNumber values with odd/even headers use
            // cachedHeight. PDF export is tested first, so it wins over both page-specific modes.
            if( printInfo.Centering == Centering.Both
               || printInfo.Centering == Centering.Vertical )
            {
               if( isPdfExport )
               {
                  // The title height and printOffsetRow2 cancel, leaving half of
                  // columnHeaderRect.Height minus p_f. For example, 500 and 420 give 40.
                  printInfo.footerMarginValue = ( int )System.Math.Round( ( printInfo.titleRect.Height
                     + printInfo.columnHeaderRect.Height + printInfo.printOffsetRow2 - ( printInfo.titleRect.Height + printInfo.printOffsetRow2 + printInfo.printState[printInfo.pageNumber].p_f )
                     ) / 2f, MidpointRounding.AwayFromZero );
               }
               else if( worksheet.PageSetup.DifferentFirstPageHeaderFooter == true
                  && printInfo.pageNumber == 0 )
               {
                  // Same halving as above, computed from _bf.Height and p_f, with _bv.Height
                  // cancelling out; the result goes into cachedWidth.
                  printInfo.cachedWidth = ( int )System.Math.Round( ( printInfo._bv.Height
                     + printInfo._bf.Height + printInfo.printOffsetRow2 - ( printInfo._bv.Height + printInfo.printOffsetRow2 + printInfo.printState[printInfo.pageNumber].p_f )
                     ) / 2f, MidpointRounding.AwayFromZero );
               }
               else if( worksheet.PageSetup.OddAndEvenPagesHeaderFooter == true
                  && printInfo.pageNumber % 2 == 1 )
               {
                  // Same halving, from _bg.Height and p_f with _bw.Height cancelling; the result
                  // goes into cachedHeight.
                  printInfo.cachedHeight = ( int )System.Math.Round( ( printInfo._bw.Height
                     + printInfo._bg.Height + printInfo.printOffsetRow2 - ( printInfo._bw.Height + printInfo.printOffsetRow2 + printInfo.printState[printInfo.pageNumber].p_f )
                     ) / 2f, MidpointRounding.AwayFromZero );
               }
               else
               {
                  printInfo.footerMarginValue = ( int )System.Math.Round( ( printInfo.titleRect.Height
                     + printInfo.columnHeaderRect.Height + printInfo.printOffsetRow2 - ( printInfo.titleRect.Height + printInfo.printOffsetRow2 + printInfo.printState[printInfo.pageNumber].p_f )
                     ) / 2f, MidpointRounding.AwayFromZero );
               }
            }

            SpreadViewportInfo viewportInfo;
            global::AxisBandList savedColumns;
            // Filled per pane by PaintPrintRegion and later handed to PrintSheetContents.
            Rectangle[,] paneBounds;
            if( enhancedBorders )
            {
               int headerOffset;
               // headerOffset from MeasureHeaderBounds feeds every header rectangle Y computed
               // below.
               MeasureHeaderBounds( context, sheet.PrintInfo.ShowBorder, out headerOffset );
               // With ShowBorder on, each Y below is one unit lower than in the else branch
               // because of the extra -1f term. For example, titleRect.Y 100, printAreaRect.Height
               // 50, headerOffset 10, headerRect.Height 20, colEndCache 15 and br 5 give 58 here
               // and 59 without the border.
               if( sheet.PrintInfo.ShowBorder )
               {
                  // Without an active workbook the header and footer rectangle Y values are left
                  // as they were.
                  if( spreadControl.HasActiveWorkbook )
                  {
                     if( isPdfExport )
                     {
                        sheet.PrintInfo.headerRect.Y = ( int )sheet.PrintInfo.titleRect.Y
                           - ( int )sheet.PrintInfo.printAreaRect.Height - 1
                           + headerOffset - sheet.PrintInfo.headerRect.Height - 1f + sheet.PrintInfo.colEndCache + sheet.PrintInfo.br;
                        // The footer rectangle is given the same Y as the header rectangle. Each
                        // branch pairs its rectangles the same way: _ag follows _ad, and _ah
                        // follows _ae.
                        sheet.PrintInfo.footerRect.Y = sheet.PrintInfo.headerRect.Y;
                     }
                     else if( worksheet.PageSetup.DifferentFirstPageHeaderFooter == true
                        && printInfo.pageNumber == 0 )
                     {
                        // First-page variant of the same formula, using _bv, _bl and _ad instead
                        // of titleRect, printAreaRect and headerRect.
                        sheet.PrintInfo._ad.Y = ( int )sheet.PrintInfo._bv.Y
                           - ( int )sheet.PrintInfo._bl.Height - 1
                           + headerOffset - sheet.PrintInfo._ad.Height - 1f + sheet.PrintInfo.colEndCache + sheet.PrintInfo.br;
                        sheet.PrintInfo._ag.Y = sheet.PrintInfo._ad.Y;
                     }
                     else if( worksheet.PageSetup.OddAndEvenPagesHeaderFooter == true
                        && printInfo.pageNumber % 2 == 1 )
                     {
                        // Odd-page variant, using _bw, _bm and _ae.
                        sheet.PrintInfo._ae.Y = ( int )sheet.PrintInfo._bw.Y
                           - ( int )sheet.PrintInfo._bm.Height - 1
                           + headerOffset - sheet.PrintInfo._ae.Height - 1f + sheet.PrintInfo.colEndCache + sheet.PrintInfo.br;
                        sheet.PrintInfo._ah.Y = sheet.PrintInfo._ae.Y;
                     }
                     else
                     {
                        sheet.PrintInfo.headerRect.Y = ( int )sheet.PrintInfo.titleRect.Y
                           - ( int )sheet.PrintInfo.printAreaRect.Height - 1
                           + headerOffset - sheet.PrintInfo.headerRect.Height - 1f + sheet.PrintInfo.colEndCache + sheet.PrintInfo.br;
                        sheet.PrintInfo.footerRect.Y = sheet.PrintInfo.headerRect.Y;
                     }
                  }
               }
               else
               {
                  if( spreadControl.HasActiveWorkbook )
                  {
                     if( isPdfExport )
                     {
                        sheet.PrintInfo.headerRect.Y = ( int )sheet.PrintInfo.titleRect.Y
                           - ( int )sheet.PrintInfo.printAreaRect.Height - 1
                           + headerOffset - sheet.PrintInfo.headerRect.Height + sheet.PrintInfo.colEndCache + sheet.PrintInfo.br;
                        sheet.PrintInfo.footerRect.Y = sheet.PrintInfo.headerRect.Y;
                     }
                     else if( worksheet.PageSetup.DifferentFirstPageHeaderFooter == true
                        && printInfo.pageNumber == 0 )
                     {
                        sheet.PrintInfo._ad.Y = ( int )sheet.PrintInfo._bv.Y
                           - ( int )sheet.PrintInfo._bl.Height - 1
                           + headerOffset - sheet.PrintInfo._ad.Height + sheet.PrintInfo.colEndCache + sheet.PrintInfo.br;
                        sheet.PrintInfo._ag.Y = sheet.PrintInfo._ad.Y;
                     }
                     else if( worksheet.PageSetup.OddAndEvenPagesHeaderFooter == true
                        && printInfo.pageNumber % 2 == 1 )
                     {
                        sheet.PrintInfo._ae.Y = ( int )sheet.PrintInfo._bw.Y
                           - ( int )sheet.PrintInfo._bm.Height - 1
                           + headerOffset - sheet.PrintInfo._ae.Height + sheet.PrintInfo.colEndCache + sheet.PrintInfo.br;
                        sheet.PrintInfo._ah.Y = sheet.PrintInfo._ae.Y;
                     }
                     else
                     {
                        sheet.PrintInfo.headerRect.Y = ( int )sheet.PrintInfo.titleRect.Y
                           - ( int )sheet.PrintInfo.printAreaRect.Height - 1
                           + headerOffset - sheet.PrintInfo.headerRect.Height + sheet.PrintInfo.colEndCache + sheet.PrintInfo.br;
                        sheet.PrintInfo.footerRect.Y = sheet.PrintInfo.headerRect.Y;
                     }
                  }
               }

               // The header passes below repoint context.columnCache, so it is saved here and put
               // back at the end so the later header painting starts from the same cache.
               global::AxisBandList savedColumnCache = context.columnCache;

               if( columnHeaderEngine != null )
               {
                  // First pass with gridlines on. The same engine is run again after the cell
                  // regions with PaintGridlines false.
                  columnHeaderEngine.PaintGridlines = true;
                  // The pane loops run exactly twice, for pane -1 and pane 0. Column header and
                  // footer passes keep the row pane at 0, and row header passes keep the column
                  // pane at 0.
                  for( int columnPane = -1; columnPane < 1; columnPane++ )
                  {
                     ConfigurePaintPass( context,
                        GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader,
                        0, columnPane, columnHeaderEngine );
                     PaintSheetSection( context, true, false, true );
                  }
               }

               if( footerEngine != null )
               {
                  footerEngine.PaintGridlines = true;

                  for( int columnPane = -1; columnPane < 1; columnPane++ )
                  {
                     ConfigurePaintPass( context,
                        GrapeCity.Spreadsheet.WorksheetSubType.Footer,
                        0, columnPane,
                        footerEngine );
                     PaintSheetSection( context, true, false, true );
                  }
               }

               if( rowHeaderEngine != null )
               {
                  rowHeaderEngine.PaintGridlines = true;

                  for( int rowPane = -1; rowPane < 1; rowPane++ )
                  {
                     ConfigurePaintPass( context,
                        GrapeCity.Spreadsheet.WorksheetSubType.RowHeader,
                        rowPane, 0,
                        rowHeaderEngine );
                     PaintSheetSection( context, true, false, true );
                  }
               }

               context.columnCache = savedColumnCache;
            }

            // The PDF surface follows the print color setting so exported colors match the
            // grayscale choice made in the context.
            if( pdfGraphics != null )
               pdfGraphics.ShowColor = printInfo.ShowColor;

            // viewportInfo is used only to size paneBounds below.
            viewportInfo = GetViewportInfo( sheet );

            // The corner is painted only when both the column and the row headers are printed.
            if( printInfo.GetShowColumnHeader( sheet.EffectiveColumnHeaderVisible )
               && printInfo.GetShowRowHeader( sheet.EffectiveRowHeaderVisible ) )
            {
               PaintSheetCorner( context, sheet, pdfGraphics );
            }

            // PaintHeaderFooter sets context.columnCache through GetContentWidth and restores it
            // before returning, so the header loops below see the cache unchanged.
            PaintHeaderFooter( context, sheet, bufferGraphics, pdfGraphics );
            for( int columnPane = -1; columnPane < 1; columnPane++ )
            {
               if( printInfo.GetShowColumnHeader( sheet.EffectiveColumnHeaderVisible ) )
                  PaintColumnHeaders( context, sheet, columnPane, bufferGraphics, pdfGraphics );
            }
            for( int rowPane = -1; rowPane < 1; rowPane++ )
            {
               if( printInfo.GetShowRowHeader( sheet.EffectiveRowHeaderVisible ) )
                  PaintRowHeaders( context, sheet, rowPane, pdfGraphics );
            }

            // savedColumns is the cache after header painting. Both column panes start from it,
            // because pane -1 inherits it and pane 0 restores it after the null reset at the end
            // of each pane.
            savedColumns = context.columnCache;

            // Attaching the cells engine to the context lets PaintPrintRegion route cell borders
            // through it during the gridline pass.
            if( enhancedBorders )
            {
               cellsEngine.PaintGridlines = true;
               context.subType = GrapeCity.Spreadsheet.WorksheetSubType.Cells;
               context.BorderLayout = cellsEngine;
            }

            // Sized two larger than the pane counts in each dimension; PaintPrintRegion fills it
            // through ref.
            paneBounds = new Rectangle[viewportInfo.RowPaneCount + 2, viewportInfo.ColumnPaneCount + 2];
            for( int columnPane = -1; columnPane < 1; columnPane++ )
            {
               if( columnPane == 0 )
                  context.columnCache = savedColumns;

               for( int rowPane = -1; rowPane < 1; rowPane++ )
               {
                  PaintPrintRegion( context, sheet, rowPane, columnPane, ref paneBounds );
               }

               // The column footer is painted per column pane only when it is visible and
               // ShouldPrintColumnFooterOnPage allows it for this page.
               if( printInfo.GetShowColumnFooter( sheet.ColumnFooterVisible ) && printInfo.ShouldPrintColumnFooterOnPage() )
               {
                  PaintColumnFooter( context, sheet, columnPane, pdfGraphics );
               }

               // Cleared after each column pane, so after the loop the cache is null.
               context.columnCache = null;
            }

            if( enhancedBorders )
            {
               // At this point columnCache is null from the pane loop, and it is put back to null
               // after the row header passes.
               global::AxisBandList savedColumnCache = context.columnCache;

               if( rowHeaderEngine != null )
               {
                  // Second pass of each header or footer engine with gridlines off, running after
                  // the cell regions. The order is row header, then column header, then footer.
                  rowHeaderEngine.PaintGridlines = false;

                  for( int rowPane = -1; rowPane < 1; rowPane++ )
                  {
                     ConfigurePaintPass( context,
                        GrapeCity.Spreadsheet.WorksheetSubType.RowHeader,
                        rowPane, 0,
                        rowHeaderEngine );
                     PaintSheetSection( context, true, false, false );
                  }
               }

               context.columnCache = savedColumnCache;

               if( columnHeaderEngine != null )
               {
                  columnHeaderEngine.PaintGridlines = false;

                  for( int columnPane = -1; columnPane < 1; columnPane++ )
                  {
                     ConfigurePaintPass( context,
                        GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader,
                        0, columnPane, columnHeaderEngine );
                     PaintSheetSection( context, true, false, false );
                  }
               }

               if( footerEngine != null )
               {
                  footerEngine.PaintGridlines = false;

                  for( int columnPane = -1; columnPane < 1; columnPane++ )
                  {
                     ConfigurePaintPass( context,
                        GrapeCity.Spreadsheet.WorksheetSubType.Footer,
                        0, columnPane,
                        footerEngine );
                     PaintSheetSection( context, true, false, false );
                  }
               }
            }

            // The footer corner follows the same two conditions as the per-pane footer above.
            if( printInfo.GetShowColumnFooter( sheet.ColumnFooterVisible ) && printInfo.ShouldPrintColumnFooterOnPage() )
            {
               PaintColumnFooterCorner( context, sheet, pdfGraphics );
            }

            if( enhancedBorders )
            {
               // The final cells pass runs over all four pane combinations with gridlines off.
               cellsEngine.PaintGridlines = false;

               for( int columnPane = -1; columnPane < 1; columnPane++ )
               {
                  for( int rowPane = -1; rowPane < 1; rowPane++ )
                  {
                     ConfigurePaintPass( context, GrapeCity.Spreadsheet.WorksheetSubType.Cells,
                        rowPane, columnPane, cellsEngine );
                     PaintSheetSection( context, true, false, false );
                     // LayoutHeader runs only when the pass produced at least one row and one
                     // column, so empty panes skip it.
                     if( context.rowCache.Count > 0 && context.columnCache.Count > 0 )
                     {
                        LayoutHeader( context, true );
                     }
                  }
               }
            }

            // Uses the pane rectangles gathered by PaintPrintRegion above.
            PrintSheetContents( context, sheet, pdfGraphics, paneBounds );

            spreadControl.ActiveWindowlessObject = activeObject;
            spreadControl.p_n = false;

            // Each started engine is stopped here after all passes. The null checks match the
            // conditional creation above.
            if( enhancedBorders )
            {
               if( footerEngine != null )
               {
                  footerEngine.StopPainting();
               }
               if( columnHeaderEngine != null )
               {
                  columnHeaderEngine.StopPainting();
               }
               if( rowHeaderEngine != null )
               {
                  rowHeaderEngine.StopPainting();
               }
               if( cellsEngine != null )
               {
                  cellsEngine.StopPainting();
               }
            }
         }
         finally
         {
            // Each non-null cached entry is disposed as an Image, and the field is then set to
            // null so the next page paint starts without a cache.
            if( imageCache != null )
            {
               for( int index = 0; index < imageCache.Count; index++ )
               {
                  if( imageCache[index] != null )
                     ( ( System.Drawing.Image )imageCache[index] ).Dispose();
               }

               imageCache.Clear();
               imageCache = null;
            }

            windowsGraphics.Dispose();
         }
      }

      /// <summary>
      /// When sheetTitle is false, the spread-level TitleInfo is used, but it counts as 0 height
      /// whenever the sheet has a Parent. A visible title's Height is scaled by ScaleDimensionX and
      /// rounded up. For example, Height 20 at scale 1.3 gives 26, and a hidden title gives 0.
      /// </summary>
      private int GetTitleHeight( SheetView sheet, bool sheetTitle )
      {
         if( sheetTitle == false && sheet.Parent != null )
            return 0;

         FarPoint.Win.Spread.TitleInfo titleInfo = sheetTitle == true ? sheet.TitleInfo : this.TitleInfo;
         return global::DoubleMath.CeilToInt( titleInfo.Visible == true ? titleInfo.Height * ScaleDimensionX : 0f );
      }

      /// <summary>
      /// Returns 0 while pendingSheet is set; otherwise adds the spread title height and the sheet
      /// title height.
      /// </summary>
      internal float GetTotalTitleHeight( SheetView sheet )
      {
         if( pendingSheet != null )
            return 0;

         float spreadTitleHeight = GetTitleHeight( sheet, false );
         float sheetTitleHeight = GetTitleHeight( sheet, true );
         return spreadTitleHeight + sheetTitleHeight;
      }

      /// <summary>
      /// Convenience form of ComputeCellBounds that drops the top and bottom space outputs.
      /// </summary>
      private Rectangle GetCellBounds( SheetView sheet, IBorder border, GridLine verticalGridLine, GridLine horizontalGridLine, int x, int y, int width, int height )
      {
         int topSpace = 0, bottomSpace = 0;
         return ComputeCellBounds( sheet, border, verticalGridLine, horizontalGridLine, x, y, width, height, out topSpace, out bottomSpace );
      }

      /// <summary>
      /// Shrinks a cell rectangle to its content area. Each side takes the larger of the gridline
      /// inset and the border inset, less the collapse amount. For example, gridLeft 1, borderLeft
      /// 3 and collapseLeft 1 give max(1, 2) = 2. The bottom side is not reduced by collapse. With
      /// x 10, width 50, left 2 and right 1, the result is x 12 and width 47.
      /// </summary>
      private Rectangle ComputeCellBounds( SheetView sheet, IBorder border, GridLine verticalGridLine, GridLine horizontalGridLine,
         int x, int y, int width, int height, out int topSpace, out int bottomSpace )
      {
         int borderTop = 0, borderLeft = 0;
         int borderRight = 0, borderBottom = 0;
         int gridTop = 0, gridLeft = 0, gridRight = 0, gridBottom = 0;
         int collapseLeft = 0, collapseRight = 0, collapseTop = 0;

         GetBorderSizes( sheet, border, verticalGridLine, horizontalGridLine, out borderTop, out borderLeft, out borderRight, out borderBottom );
         GetGridLineSizes( sheet, verticalGridLine, horizontalGridLine, out gridTop, out gridLeft, out gridRight, out gridBottom );
         GetCollapsedBorderSizes( gridLeft, gridRight, gridBottom, out collapseLeft, out collapseRight, out collapseTop );

         topSpace = System.Math.Max( gridTop, borderTop - collapseTop );
         bottomSpace = System.Math.Max( gridBottom, borderBottom );
         // Width and height are clamped to 0. When a dimension collapses to 0, the matching origin
         // is left unshifted.
         width = System.Math.Max( 0, width - System.Math.Max( gridLeft, borderLeft - collapseLeft ) - System.Math.Max( gridRight, borderRight - collapseRight ) );
         height = System.Math.Max( 0, height - topSpace - bottomSpace );

         x = width == 0 ? x : x + System.Math.Max( gridLeft, borderLeft - collapseLeft );
         y = height == 0 ? y : y + System.Math.Max( gridTop, borderTop - collapseTop );

         return new System.Drawing.Rectangle( x, y, width, height );
      }

      /// <summary>
      /// Applies the control's current right-to-left setting to ComputeCollapsedBorderSizes.
      /// </summary>
      private void GetCollapsedBorderSizes( int gridLeft, int gridRight, int gridBottom, out int collapseLeft, out int collapseRight, out int collapseTop )
      {
         ComputeCollapsedBorderSizes( IsRightToLeft(), gridLeft, gridRight, gridBottom, out collapseLeft, out collapseRight, out collapseTop );
      }

      /// <summary>
      /// Collapsing applies when borderCollapseMode is its default value or Enhanced, and every
      /// output is 0 otherwise.
      /// </summary>
      internal void ComputeCollapsedBorderSizes( bool rightToLeft, int gridLeft, int gridRight, int gridBottom, out int collapseLeft,
         out int collapseRight, out int collapseTop )
      {
         bool collapse = ( borderCollapseMode == default( BorderCollapse ) || borderCollapseMode == FarPoint.Win.Spread.BorderCollapse.Enhanced );

         // In left-to-right layout only the left side collapses, by the neighbor's right gridline
         // width, or by 1 when that width is 0. Right-to-left mirrors this onto collapseRight
         // using gridLeft. For example, gridRight 0 gives 1 and gridRight 2 gives 2.
         collapseLeft = collapse == true && !rightToLeft ?
            gridRight == 0 ? 1 : gridRight : 0;

         collapseRight = collapse == true && rightToLeft == true ?
            gridLeft == 0 ? 1 : gridLeft : 0;

         // Top collapse follows gridBottom the same way in both directions.
         collapseTop = collapse == true ?
            gridBottom == 0 ? 1 : gridBottom : 0;
      }

      /// <summary>
      /// Applies the control's right-to-left setting to ComputeGridLineSizes.
      /// </summary>
      private void GetGridLineSizes( SheetView sheet, GridLine verticalGridLine, GridLine horizontalGridLine, out int top, out int left, out int right, out int bottom )
      {
         ComputeGridLineSizes( sheet, IsRightToLeft(), verticalGridLine, horizontalGridLine, out top, out left,
            out right, out bottom );
      }

      /// <summary>
      /// All outputs are 0 if the sheet or either grid line is null.
      /// </summary>
      internal void ComputeGridLineSizes( SheetView sheet, bool rightToLeft, GridLine verticalGridLine, GridLine horizontalGridLine,
         out int top, out int left, out int right, out int bottom )
      {
         top = 0;
         left = 0;
         right = 0;
         bottom = 0;

         if( sheet == null || verticalGridLine == null || horizontalGridLine == null )
            return;

         // Right-to-left swaps which vertical grid line inset counts as left and which counts as
         // right.
         left = rightToLeft ? verticalGridLine.TopInset() : verticalGridLine.LeadingInset();
         right = rightToLeft ? verticalGridLine.LeadingInset() : verticalGridLine.TopInset();

         top = horizontalGridLine.TrailingInset();

         bottom = horizontalGridLine.BottomInset();
      }

      /// <summary>
      /// Applies the control's right-to-left setting to ComputeBorderSizes.
      /// </summary>
      private void GetBorderSizes( SheetView sheet, IBorder border, GridLine verticalGridLine, GridLine horizontalGridLine, out int top, out int left, out int right, out int bottom )
      {
         ComputeBorderSizes( sheet, IsRightToLeft(), border, verticalGridLine, horizontalGridLine, out top, out left,
            out right, out bottom );
      }

      /// <summary>
      /// Returns all zeros when the sheet or either grid line is null, even if a border is given.
      /// Otherwise the four sides come from the GetBorderInset helpers, and left and right depend
      /// on rightToLeft.
      /// </summary>
      internal void ComputeBorderSizes( SheetView sheet, bool rightToLeft, IBorder border, GridLine verticalGridLine,
         GridLine horizontalGridLine, out int top, out int left, out int right, out int bottom )
      {
         top = 0;
         left = 0;
         right = 0;
         bottom = 0;

         if( sheet == null || verticalGridLine == null || horizontalGridLine == null )
            return;

         int gridLeft = 0, gridRight = 0, gridTop = 0, gridBottom = 0;
         ComputeGridLineSizes( sheet, rightToLeft, verticalGridLine, horizontalGridLine, out gridTop, out gridLeft, out gridRight, out gridBottom );

         left = GetBorderInsetLeft( border, rightToLeft );
         right = GetBorderInsetRight( border, rightToLeft );

         top = GetBorderInsetTop( border );
         bottom = GetBorderInsetBottom( border );
      }

      /// <summary>
      /// Creates the default general cell type and the image cell type; ResetCellTypes sets both
      /// back to null.
      /// </summary>
      internal void InitializeCellTypes()
      {
         DefaultCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
         imageCellType = new FarPoint.Win.Spread.CellType.ImageCellType();
      }

      internal void ResetCellTypes()
      {
         DefaultCellType = null; imageCellType = null;
      }

      /// <summary>
      /// VisualizationData is returned unchanged. Other values are formatted with the workbook
      /// culture, using the 1904 date system when the workbook sets Date1904. A failed or
      /// whitespace-only result becomes null text. A value with a rich image is wrapped together
      /// with that text; otherwise the text or null is returned.
      /// </summary>
      internal object FormatCellValue( object value, ref GrapeCity.Spreadsheet.StyleFormat format, GrapeCity.Spreadsheet.Worksheet worksheet )
      {
         if( value is GrapeCity.CalcEngine.VisualizationData )
            return value;

         var workbook = worksheet.Workbook;
         var result = format.GetFormatter( workbook, workbook.WorkbookSet.Culture
            ).Format( value, workbook.Date1904 ? GrapeCity.Spreadsheet.FormatOptions.Date1904 : GrapeCity.Spreadsheet.FormatOptions.None );
         string text;
         if( result.Success )
         {
            string unformattedText = result.UnformattedText;
            text = string.IsNullOrWhiteSpace( unformattedText ) ? null : unformattedText;
         }
         else
         {
            text = null;
         }

         if( FarPoint.Win.Spread.CellType.UniversalCellType.HasRichImage( value, ref format, worksheet, true ) )
         {
            return CreateRichValueWrapper( ( GrapeCity.CalcEngine.IRichValue )value, text );
         }

         return text;
      }

      /// <summary>
      /// Paints the spread title band of height br, then the sheet title band of height colEndCache
      /// directly below it, skipping any band with zero height.
      /// </summary>
      private void PaintHeaderFooter( global::CellPaintingContext context, SheetView sheet, System.Drawing.Graphics bufferGraphics, FarPoint.PDF.PdfGraphics pdfGraphics )
      {
         System.Drawing.Graphics graphics = context.Graphics;

         RectangleF bounds = new RectangleF();
         // The top edge starts from printAreaRect for PDF export and from the bottom of
         // rowHeaderRect for printing, and footerMarginValue is added in both cases.
         if( spreadControl.IsPdfExport )
         {
            bounds.Y = sheet.PrintInfo.printAreaRect.Y + sheet.PrintInfo.footerMarginValue;
         }
         else
         {
            bounds.Y = sheet.PrintInfo.rowHeaderRect.Y + sheet.PrintInfo.rowHeaderRect.Height + sheet.PrintInfo.footerMarginValue;
         }

         // GetContentWidth overwrites context.columnCache, so it is saved here and restored at the
         // end.
         global::AxisBandList savedColumns = context.columnCache;

         bounds.Width = GetContentWidth( context, bufferGraphics, sheet );

         // In right-to-left layout the band is aligned to the right edge. For example,
         // rowFooterRect X 0 and Width 1000, band width 600 and headerMarginValue 50 give X 350,
         // while left-to-right gives X 50.
         bounds.X = IsLeftToRight() == true ? sheet.PrintInfo.rowFooterRect.X + sheet.PrintInfo.headerMarginValue : sheet.PrintInfo.rowFooterRect.X + sheet.PrintInfo.rowFooterRect.Width - bounds.Width - sheet.PrintInfo.headerMarginValue;

         bounds.Height = ( float )sheet.PrintInfo.br;
         if( bounds.Height > 0 )
         {
            PaintTitleBand( graphics, pdfGraphics, sheet, bounds, false );
         }

         bounds.Y += bounds.Height;
         bounds.Height = ( float )sheet.PrintInfo.colEndCache;
         if( bounds.Height > 0 )
         {
            PaintTitleBand( graphics, pdfGraphics, sheet, bounds, true );
         }

         context.columnCache = savedColumns;
      }

      /// <summary>
      /// A sheet with the default style uses columnHeaderRect.Width. Otherwise the page's column
      /// segments are built, stored in context.columnCache as a side effect, and their p_c values
      /// are summed. For example, columns of 100 and 150, subtitle width 40 and printOffsetCol2 10
      /// give 300.
      /// </summary>
      private float GetContentWidth( global::CellPaintingContext context, System.Drawing.Graphics bufferGraphics, SheetView sheet )
      {
         if( sheet.HasDefaultStyle == true )
            return sheet.PrintInfo.columnHeaderRect.Width;

         global::AxisBandList columns = BuildColumnPrintSegments( context, bufferGraphics, sheet, 0 );
         context.columnCache = columns;

         float width = 0f;
         for( int index = 0; index < columns.Count; index++ )
         {
            width += columns[index].p_c;
         }

         return width + sheet.PrintInfo.subtitleRect.Width + sheet.PrintInfo.printOffsetCol2;
      }

      /// <summary>
      /// Paints one title band through its cell renderer on a new StyleInfo filled by CopyFrom.
      /// Padding is cleared to 0 and a general cell type is supplied if none is set. Nothing is
      /// painted when the style has no renderer. Missing fonts fall back to the control font, an
      /// empty fore color becomes black, and the back color is cleared when ShowShadows is off.
      /// </summary>
      private void PaintTitleBand( System.Drawing.Graphics graphics, FarPoint.PDF.PdfGraphics pdfGraphics, SheetView sheet, System.Drawing.RectangleF bounds, bool sheetTitle )
      {
         IBorder border = null;
         FarPoint.Win.Spread.Appearance appearance = new FarPoint.Win.Spread.Appearance();
         appearance.IsGrayscale = !sheet.PrintInfo.ShowColor;

         FarPoint.Win.Spread.TitleInfo titleInfo = sheetTitle == true ? sheet.TitleInfo : this.TitleInfo;

         FarPoint.Win.Spread.StyleInfo style = new StyleInfo();
         style.CopyFrom( ( object )titleInfo.StyleInfo );

         if( !style.CellPadding.IsEmpty )
            style.CellPadding.All = 0;

         if( style.CellType == null )
            style.CellType = new FarPoint.Win.Spread.CellType.GeneralCellType();

         FarPoint.Win.Spread.CellType.IRenderer renderer = style.Renderer;
         if( renderer == null )
            return;

         style.GetAppearance( appearance );

         if( appearance.Font == null )
            appearance.Font = spreadControl.Font;

         if( style.Border != null )
            border = style.Border;

         if( sheet.PrintInfo.ShowShadows == false )
         {
            appearance.BackColor = Color.Empty;
         }

         if( style.ForeColor.IsEmpty == true )
         {
            appearance.ForeColor = Color.Black;
         }
         else
         {
            appearance.ForeColor = style.ForeColor;
         }

         appearance.DrawPrimaryButton = true;
         appearance.DrawSecondaryButton = true;
         appearance.RightToLeft = IsRightToLeft();

         appearance.DisplayZero = true;

         // The graphics state is saved and the band is clipped to its bounds, so the renderer
         // cannot paint outside the band; the state is restored at the end.
         System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
         graphics.SetClip( bounds );

         // The content rectangle is the band inset by the border's Inset on each side, while the
         // border itself is painted over the full band bounds.
         float cellX = bounds.X + ( border != null ? border.Inset.Left : 0 );
         float cellY = bounds.Y + ( border != null ? border.Inset.Top : 0 );
         float cellWidth = bounds.Width - ( border != null ? border.Inset.Left : 0 ) - ( border != null ? border.Inset.Right : 0 );
         float cellHeight = bounds.Height - ( border != null ? border.Inset.Top : 0 ) - ( border != null ? border.Inset.Bottom : 0 );

         if( bounds.Width > 0 && bounds.Height > 0 )
         {
            // With a PDF surface the content is painted only if the renderer supports IPdfSupport,
            // using float coordinates. Without one, the content goes to GDI+ with coordinates
            // truncated to integers.
            if( pdfGraphics != null
               && renderer is FarPoint.Win.Spread.CellType.IPdfSupport )
            {
               ( ( FarPoint.Win.Spread.CellType.IPdfSupport )renderer ).PaintCell(
                  pdfGraphics,
                  new System.Drawing.RectangleF( cellX + 0, cellY + 0, cellWidth - 0, cellHeight - 0 ),
                  appearance,
                  titleInfo.Value,
                  false,
                  false, sheet.PrintInfo.EffectiveZoomFactor );
            }

            if( graphics != null && pdfGraphics == null
               && renderer != null )
            {
               System.Drawing.Rectangle cellRectangle = new System.Drawing.Rectangle(
                  ( int )( cellX ),
                  ( int )( cellY ),
                  ( int )( cellWidth ),
                  ( int )( cellHeight ) );
               style.Renderer.PaintCell( graphics, cellRectangle, appearance, titleInfo.Value, false,
                  false, sheet.PrintInfo.EffectiveZoomFactor );
            }

            if( border != null )
            {
               // In grayscale output the border is switched to grayscale for painting. The value
               // returned by GetBorderGrayscale is passed back afterwards so the border ends as it
               // was.
               bool previousGrayscale = false;
               if( appearance.IsGrayscale == true )
               {
                  previousGrayscale = GetBorderGrayscale( border, appearance.IsGrayscale );
               }

               // The PDF surface needs an IBorder3 border, and GDI+ painting without a PDF surface
               // needs an IBorder2 border.
               if( pdfGraphics != null && border is IBorder3 )
               {
                  ( ( IBorder3 )border ).Paint( ( IBorderGraphics )pdfGraphics, bounds.X - 0, bounds.Y - 0, bounds.Width + 0, bounds.Height + 0, false );
               }

               if( pdfGraphics == null && graphics != null
                  && border is IBorder2 )
               {
                  ( ( IBorder2 )border ).Paint( graphics, ( int )bounds.X, ( int )bounds.Y, ( int )bounds.Width, ( int )bounds.Height, false );
               }

               if( appearance.IsGrayscale == true )
               {
                  GetBorderGrayscale( border, previousGrayscale );
               }
            }
         }

         graphics.Restore( state );
      }
   }
}
