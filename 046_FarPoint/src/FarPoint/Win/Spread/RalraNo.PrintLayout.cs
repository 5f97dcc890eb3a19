/*
 * Computes where each printed region of a sheet sits on a page (header, footer, title band, row
 * and column headers, column footer and the cell area) and writes the results into the sheet's
 * PrintInfo rectangles and counters. Header and footer heights come first, then the title band,
 * then the sums of leading column widths and row heights, then the header and footer strips. The
 * cell area's size is what remains of the page. Right-to-left mirroring is applied last, after
 * which the non-Excel twin rectangles copy the finished X and Width values. A small helper asks
 * the data model whether a column is the next non-empty column in a row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        /// <summary>
        /// Fills the sheet's PrintInfo rectangles for one page layout. Without Excel layout, each
        /// region also gets first-page and even-page twins (FooterAreaBounds/ContentBounds, EvenPageBounds/OddPageBounds, RowTitleBounds/NotesBounds, CornerBounds/ContentAreaBounds, PaperBounds/SpreadBounds,
        /// HeaderBodyBounds/FooterBodyBounds, ColumnFooterBounds/RowHeaderBounds, TitleBounds/SubtitleBounds, PageBodyBounds/PageMarginBounds). These share the default region's X and Width and differ
        /// only in Y and Height.
        /// </summary>
        private void CalculatePrintLayout(Graphics graphics, RectangleF printingBounds, SheetView sheet, bool noHeaders, bool noFooters)
    {
      // Working copy of the page area. Every region below is placed inside it, and each later X, Y
      // and height is derived from these values.
      RectangleF bounds = new RectangleF(printingBounds.X, printingBounds.Y, printingBounds.Width, printingBounds.Height);
      // A printZoomOverride of 0 means no override, so the sheet's PrintingZoomFactor is used. For
      // example, an override of 0 with a factor of 0.75 gives 0.75, while an override of 1.5 gives
      // 1.5 whatever the sheet says.
      float zoomFactor = this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride;
      bool displayFormulas = ((GrapeCity.Spreadsheet.Worksheet) sheet.Worksheet).View.DisplayFormulas;
      // Doubles column widths while formulas are displayed. Only the non-best-fit width path uses
      // it, so a 64-unit column at zoom 1 counts as 128.
      int widthMultiplier = displayFormulas ? 2 : 1;
      // Inflate(-1, -1) takes one unit off each side. A 798×598 area at (50, 50) becomes 796×596
      // at (51, 51), which leaves room for the border line.
      if (sheet.PrintInfo.ShowBorder)
        bounds.Inflate(-1f, -1f);
      bool isExcelLayout = this.IsExcelLayout;
      // True only when Excel layout is on and ScaleWithDocHeaderFooter is set. It decides whether
      // header and footer measurements use the print zoom or a scale of 1.
      bool scaleHeaderFooter = isExcelLayout && sheet.PrintInfo.ScaleWithDocHeaderFooter;
      // The header strip spans the full width at the top, with a height of 0 until it is measured
      // below.
      sheet.PrintInfo.HeaderAreaBounds.X = bounds.X;
      sheet.PrintInfo.HeaderAreaBounds.Y = bounds.Y;
      sheet.PrintInfo.HeaderAreaBounds.Width = bounds.Width;
      sheet.PrintInfo.HeaderAreaBounds.Height = 0.0f;
      // Position of this sheet in its collection. It selects the sheet's entries in
      // PageState.RowHeights and PageState.ColumnWidths further down.
      int index = sheet.RalraNo.Sheets.IndexOf(sheet);
      // In Excel layout, header and footer heights are not computed here, and HeaderAreaBounds.Height stays 0.
      if (!isExcelLayout)
      {
        // The default, first-page and even-page header strips all start at the top of the page
        // area.
        sheet.PrintInfo.HeaderAreaBounds.Y = sheet.PrintInfo.FooterAreaBounds.Y = sheet.PrintInfo.ContentBounds.Y = bounds.Y;
        if (!noHeaders)
        {
          // A headerHeightValue of -1 means the header height is measured. Any other value is used as a fixed
          // height for all three header variants.
          if (sheet.PrintInfo.headerHeightValue == -1)
          {
            GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
            // The first-page header height goes into FooterAreaBounds. It is the measured text
            // height plus Margin.Header when the text is non-null. For example, a measurement of
            // 14 with a margin of 10 gives 24, and null text gives the measurement plus 0.
            if (worksheet.PageSetup.DifferentFirstPageHeaderFooter)
              sheet.PrintInfo.FooterAreaBounds.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.GetHeaderFooterText(worksheet.PageSetup.FirstPage, true), sheet.PrintInfo.FooterAreaBounds, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.FirstImages, sheet.PrintInfo.FirstColors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.GetHeaderFooterText(worksheet.PageSetup.FirstPage, true) == null ? 0.0f : (float) sheet.PrintInfo.Margin.Header));
            // The even-page header height is stored in ContentBounds. It is computed the same way
            // as the first-page header, but from the EvenPage text, images and colors.
            if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter)
              sheet.PrintInfo.ContentBounds.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.GetHeaderFooterText(worksheet.PageSetup.EvenPage, true), sheet.PrintInfo.ContentBounds, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.EvenImages, sheet.PrintInfo.EvenColors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.GetHeaderFooterText(worksheet.PageSetup.EvenPage, true) == null ? 0.0f : (float) sheet.PrintInfo.Margin.Header));
            // The default header is measured on every pass through this branch. Its two twins are
            // recalculated only when their PageSetup flag is set.
            sheet.PrintInfo.HeaderAreaBounds.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.Header, sheet.PrintInfo.HeaderAreaBounds, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.Images, sheet.PrintInfo.Colors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.Header == null ? 0.0f : (float) sheet.PrintInfo.Margin.Header));
          }
          else
          {
            // A fixed header height is copied to all three variants.
            sheet.PrintInfo.HeaderAreaBounds.Height = sheet.PrintInfo.FooterAreaBounds.Height = sheet.PrintInfo.ContentBounds.Height = (float) sheet.PrintInfo.headerHeightValue;
          }
        }
        else
        {
          // With noHeaders, all three header heights are 0, so the title band and headers start at
          // bounds.Y.
          sheet.PrintInfo.HeaderAreaBounds.Height = sheet.PrintInfo.FooterAreaBounds.Height = sheet.PrintInfo.ContentBounds.Height = 0.0f;
        }
      }
      // FirstPageBounds holds the default footer. Its height is measured from Footer below, and
      // its Y is set later to just under the cell area.
      sheet.PrintInfo.FirstPageBounds.X = bounds.X;
      sheet.PrintInfo.FirstPageBounds.Width = bounds.Width;
      if (!isExcelLayout)
      {
        if (!noFooters)
        {
          // A footerHeightValue of -1 means the footer height is measured; any other value fixes all three footer
          // variants.
          if (sheet.PrintInfo.footerHeightValue == -1)
          {
            GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
            // The first-page footer height goes into EvenPageBounds. It is measured from the
            // FirstPage footer text (the false argument) and adds Margin.Footer instead of
            // Margin.Header.
            if (worksheet.PageSetup.DifferentFirstPageHeaderFooter)
              sheet.PrintInfo.EvenPageBounds.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.GetHeaderFooterText(worksheet.PageSetup.FirstPage, false), sheet.PrintInfo.EvenPageBounds, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.FirstImages, sheet.PrintInfo.FirstColors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.GetHeaderFooterText(worksheet.PageSetup.FirstPage, false) == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer));
            // The even-page footer height goes into OddPageBounds.
            if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter)
              sheet.PrintInfo.OddPageBounds.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.GetHeaderFooterText(worksheet.PageSetup.EvenPage, false), sheet.PrintInfo.OddPageBounds, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.EvenImages, sheet.PrintInfo.EvenColors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.GetHeaderFooterText(worksheet.PageSetup.EvenPage, false) == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer));
            sheet.PrintInfo.FirstPageBounds.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.Footer, sheet.PrintInfo.FirstPageBounds, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.Images, sheet.PrintInfo.Colors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.Footer == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer));
          }
          else
          {
            // A fixed footer height is copied to all three footer variants.
            sheet.PrintInfo.FirstPageBounds.Height = sheet.PrintInfo.EvenPageBounds.Height = sheet.PrintInfo.OddPageBounds.Height = (float) sheet.PrintInfo.footerHeightValue;
          }
        }
        else
        {
          // With noFooters, the footer heights are 0, so the cell area may extend to the bottom of
          // bounds.
          sheet.PrintInfo.FirstPageBounds.Height = sheet.PrintInfo.EvenPageBounds.Height = sheet.PrintInfo.OddPageBounds.Height = 0.0f;
        }
      }
      // ShapeBounds is the column header band. Its X starts at the left edge and is moved past the
      // row header strip once that width is known.
      sheet.PrintInfo.ShapeBounds.X = sheet.PrintInfo.HeaderAreaBounds.X;
            if (!isExcelLayout) {
                // The band starts below the header, and below the title band once the title height
                // is added. CornerBounds and ContentAreaBounds do the same under the first-page
                // and even-page headers.
                sheet.PrintInfo.ShapeBounds.Y = sheet.PrintInfo.HeaderAreaBounds.Y + sheet.PrintInfo.HeaderAreaBounds.Height;
                sheet.PrintInfo.CornerBounds.Y = sheet.PrintInfo.FooterAreaBounds.Bottom;
                sheet.PrintInfo.ContentAreaBounds.Y = sheet.PrintInfo.ContentBounds.Bottom;
            } else {
                // In Excel layout no header height is reserved here, so the band starts at the top
                // of the page area.
                sheet.PrintInfo.ShapeBounds.Y = bounds.Y;
            }
            // The title band sits directly under the header strip. In Excel layout the header
            // height is 0, so the band is at bounds.Y.
            sheet.PrintInfo.ColumnTitleBounds.Y = sheet.PrintInfo.HeaderAreaBounds.Y + sheet.PrintInfo.HeaderAreaBounds.Height;
      sheet.PrintInfo.ColumnTitleBounds.X = bounds.X;
      sheet.PrintInfo.ColumnTitleBounds.Width = bounds.Width;
      // One title height is shared by the default, first-page and even-page title bands.
      float titleHeight = this.GetTitleHeights(sheet);
      sheet.PrintInfo.ColumnTitleBounds.Height = titleHeight;
            if (!isExcelLayout) {
                sheet.PrintInfo.RowTitleBounds.Y = sheet.PrintInfo.FooterAreaBounds.Bottom;
                sheet.PrintInfo.NotesBounds.Y = sheet.PrintInfo.ContentBounds.Bottom;
                sheet.PrintInfo.RowTitleBounds.Height = sheet.PrintInfo.NotesBounds.Height = titleHeight;
            }
            sheet.PrintInfo.RowBreakCount = this.GetTitleHeight(sheet, false);
            sheet.PrintInfo.ColumnBreakCount = this.GetTitleHeight(sheet, true);
            // Moves the column header band below the title band.
            sheet.PrintInfo.ShapeBounds.Y += sheet.PrintInfo.ColumnTitleBounds.Height;
            if (!isExcelLayout) {
                sheet.PrintInfo.CornerBounds.Y += sheet.PrintInfo.RowTitleBounds.Height;
                sheet.PrintInfo.ContentAreaBounds.Y += sheet.PrintInfo.NotesBounds.Height;
            }
      // ColumnHeaderBounds holds the column footer band. Its height is summed from the column
      // footer rows and its width is set once the cell area width is known.
      sheet.PrintInfo.ColumnHeaderBounds.X = sheet.PrintInfo.HeaderAreaBounds.X;
      sheet.PrintInfo.ColumnHeaderBounds.Height = 0.0f;
      sheet.PrintInfo.ColumnHeaderBounds.Width = 0.0f;
            if (!isExcelLayout) {
                sheet.PrintInfo.ColumnFooterBounds.Height = sheet.PrintInfo.RowHeaderBounds.Height = 0.0f;
            }
      // SpanBounds is the row header strip. It starts at the column header band's Y and moves
      // below that band once the band's height is known.
      sheet.PrintInfo.SpanBounds.X = sheet.PrintInfo.HeaderAreaBounds.X;
      sheet.PrintInfo.SpanBounds.Y = sheet.PrintInfo.ShapeBounds.Y;
      sheet.PrintInfo.SpanBounds.Width = 0.0f;
      // Cleared so that the column header row loop can add to it.
      sheet.PrintInfo.ShapeBounds.Height = 0.0f;
            if (!isExcelLayout) {
                // PaperBounds and SpreadBounds are the row header strips for the first-page and
                // even-page layouts.
                sheet.PrintInfo.PaperBounds.Y = sheet.PrintInfo.CornerBounds.Y;
                sheet.PrintInfo.SpreadBounds.Y = sheet.PrintInfo.ContentAreaBounds.Y;
                // Cleared before the column header row heights are added to them.
                sheet.PrintInfo.CornerBounds.Height = sheet.PrintInfo.ContentAreaBounds.Height = 0.0f;
            }
      // The count for the column loop comes from PageState.RowHeights, and the count for the row
      // loop from PageState.ColumnWidths. Each count is capped by the sheet's size. For example, a
      // value of 3 on a 10-column sheet sums the first 3 columns.
      int columnCount = Math.Min(this.PageState.RowHeights[index], sheet.ColumnCount);
      int rowCount = Math.Min(this.PageState.ColumnWidths[index], sheet.RowCount);
      // When the count is 0 or negative, the width block is skipped.
      if (columnCount > 0)
      {
        float val = 0.0f;
        sheet.PrintInfo.CurrentRow = 0;
        // Each width is rounded before it is added, so the total is a sum of rounded widths, and
        // hidden columns add 0. With widths 64, 64 and one hidden column at zoom 0.75, the total
        // is 48 + 48 + 0 = 96.
        for (int columnIndex = 0; columnIndex < columnCount; ++columnIndex)
        {
          if (sheet.PrintInfo.BestFitCols || sheet.PrintInfo.useBestFitCols)
            val += SpreadView.RoundToInt(sheet.GetColumnVisible(columnIndex) ? sheet.GetPreferredPrintColumnWidth(graphics, columnIndex) * zoomFactor : 0.0f);
          else
            val += SpreadView.RoundToInt(sheet.GetColumnVisible(columnIndex) ? sheet.GetColumnWidth(columnIndex) * zoomFactor * widthMultiplier : 0.0f);
        }
        // CurrentRow stores the total width of these leading columns. Later steps use it to offset
        // the cell area and to size the header bands.
        sheet.PrintInfo.CurrentRow = SpreadView.RoundToInt(val);
      }
      if (rowCount > 0)
      {
        // CurrentColumn stores the total height of the leading rows. It is used as a vertical
        // offset in the same way.
        sheet.PrintInfo.CurrentColumn = 0;
        float val = 0.0f;
        for (int rowIndex = 0; rowIndex < rowCount; ++rowIndex)
        {
          val += SpreadView.RoundToInt(sheet.GetRowVisible(rowIndex) ? (sheet.PrintInfo.BestFitRows ? sheet.GetPreferredPrintRowHeight(graphics, rowIndex) : sheet.GetRowHeight(rowIndex)) * zoomFactor : 0.0f);
          // Adds a preview row after each row once the running total is non-zero, except for
          // grouped rows. For two 20-unit rows with a preview height of 15 at zoom 1, the total is
          // 20 + 15 + 20 + 15 = 70.
          if (sheet.PreviewRowInfo.Visible && (double) val != 0.0 && !this.spreadView.IsRowGrouped(sheet, rowIndex))
                        val += SpreadView.RoundToInt((sheet.PrintInfo.BestFitRows ? sheet.MeasurePreviewRowHeight(graphics, rowIndex) : sheet.PreviewRowInfo.Height) * zoomFactor);
        }
        sheet.PrintInfo.CurrentColumn = SpreadView.RoundToInt(val);
      }
      // RowsOnPage and ColumnsOnPage hold the rounded origin of the frozen cell area. They move later, once the
      // header sizes are known.
      sheet.PrintInfo.RowsOnPage = SpreadView.RoundToInt(sheet.PrintInfo.SpanBounds.X);
      // Starts as the column header band's Y and is pushed down by that band's height when column
      // headers are visible.
      sheet.PrintInfo.ColumnsOnPage = SpreadView.RoundToInt(sheet.PrintInfo.ShapeBounds.Y);
      // The scrollable cell area starts right after the frozen CurrentRow by CurrentColumn block.
      sheet.PrintInfo.PrintableBounds.X = sheet.PrintInfo.SpanBounds.X + sheet.PrintInfo.CurrentRow;
      sheet.PrintInfo.PrintableBounds.Y = sheet.PrintInfo.ShapeBounds.Y + sheet.PrintInfo.CurrentColumn;
            if (!isExcelLayout) {
                // The first-page and even-page counterparts of ColumnsOnPage and of the cell
                // area's Y.
                sheet.PrintInfo.TotalColumns = SpreadView.RoundToInt(sheet.PrintInfo.CornerBounds.Y);
                sheet.PrintInfo.TotalRows = SpreadView.RoundToInt(sheet.PrintInfo.ContentAreaBounds.Y);
                sheet.PrintInfo.PageBodyBounds.Y = sheet.PrintInfo.CornerBounds.Y + sheet.PrintInfo.CurrentColumn;
                sheet.PrintInfo.PageMarginBounds.Y = sheet.PrintInfo.ContentAreaBounds.Y + sheet.PrintInfo.CurrentColumn;
            }
      if (sheet.PrintInfo.GetRowHeaderVisible(sheet.RowHeaderVisibleInternal))
      {
        // The skin's default width stands in for any row header column whose width is not set.
        int defaultRowHeaderWidth = this.ActiveSkin.DefaultRowHeaderColumnWidth;
        for (int headerColumnIndex = 0; headerColumnIndex < sheet.RowHeaderColumnCount; ++headerColumnIndex)
        {
          // Only visible row header columns count. Each is scaled by the zoom and rounded, so two
          // 40-unit columns at zoom 0.75 add 30 + 30 = 60.
          float headerColumnWidth = SpreadView.RoundToInt((sheet.RowHeaderColumnAxisModel.GetVisible(headerColumnIndex) ? sheet.GetRowHeaderColumnWidthOrDefault(headerColumnIndex, defaultRowHeaderWidth) : 0) * zoomFactor);
          sheet.PrintInfo.SpanBounds.Width += headerColumnWidth;
        }
      }
      if (sheet.PrintInfo.GetColumnHeaderVisible(sheet.ColumnHeaderVisibleInternal))
      {
        // The skin's default height stands in for column header rows without their own height.
        int headerRowHeight = this.ActiveSkin.DefaultColumnHeaderRowHeight;
        for (int headerRowIndex = 0; headerRowIndex < sheet.ColumnHeaderRowCount; ++headerRowIndex)
        {
          float rowHeight = SpreadView.RoundToInt((sheet.ColumnHeaderRowAxisModel.GetVisible(headerRowIndex) ? sheet.GetColumnHeaderRowHeightOrDefault(headerRowIndex, headerRowHeight) : 0) * zoomFactor);
          // ShapeBounds and both twin bands get the same rounded height for each visible header
          // row.
          sheet.PrintInfo.ShapeBounds.Height += rowHeight;
                    if (!isExcelLayout) {
                        sheet.PrintInfo.CornerBounds.Height += rowHeight;
                        sheet.PrintInfo.ContentAreaBounds.Height += rowHeight;
                    }
        }
      }
      if (sheet.PrintInfo.GetColumnFooterVisible(sheet.ColumnFooterVisible))
      {
        // The skin's default height stands in for column footer rows without their own height.
        int footerRowHeight = this.ActiveSkin.DefaultColumnFooterRowHeight;
        for (int footerRowIndex = 0; footerRowIndex < sheet.ColumnFooterRowCount; ++footerRowIndex)
        {
          float rowHeight = SpreadView.RoundToInt((sheet.ColumnFooterRowAxisModel.GetVisible(footerRowIndex) ? sheet.GetColumnFooterRowHeightOrDefault(footerRowIndex, footerRowHeight) : 0) * zoomFactor);
          // Each visible footer row's rounded height is added to the footer band and to both
          // twins.
          sheet.PrintInfo.ColumnHeaderBounds.Height += rowHeight;
                    if (!isExcelLayout) {
                        sheet.PrintInfo.ColumnFooterBounds.Height += rowHeight;
                        sheet.PrintInfo.RowHeaderBounds.Height += rowHeight;
                    }
        }
      }
            if (isExcelLayout) {
                // In Excel layout, only the leading rows' height is taken from the page height.
                sheet.PrintInfo.PrintableBounds.Height = bounds.Height - sheet.PrintInfo.CurrentColumn;
            } else {
                // The cell area is what is left after the header, the footer and the leading rows.
                // For example, 1000 − (24 + 20 + 70) = 886, before the column header and title
                // heights are taken off.
                sheet.PrintInfo.PrintableBounds.Height = bounds.Height - (sheet.PrintInfo.HeaderAreaBounds.Height + sheet.PrintInfo.FirstPageBounds.Height + sheet.PrintInfo.CurrentColumn);
                // The same subtraction using the first-page header and footer heights.
                sheet.PrintInfo.PageBodyBounds.Height = bounds.Height - (sheet.PrintInfo.FooterAreaBounds.Height + sheet.PrintInfo.EvenPageBounds.Height + sheet.PrintInfo.CurrentColumn);
                // The same subtraction using the even-page header and footer heights.
                sheet.PrintInfo.PageMarginBounds.Height = bounds.Height - (sheet.PrintInfo.ContentBounds.Height + sheet.PrintInfo.OddPageBounds.Height + sheet.PrintInfo.CurrentColumn);
            }
            if (sheet.PrintInfo.GetColumnHeaderVisible(sheet.ColumnHeaderVisibleInternal)) {
                // The rounded column header height is moved out of the cell area. Its height, its
                // Y and ColumnsOnPage all change by the same amount.
                sheet.PrintInfo.PrintableBounds.Height -= SpreadView.RoundToInt(sheet.PrintInfo.ShapeBounds.Height);
                sheet.PrintInfo.PrintableBounds.Y += SpreadView.RoundToInt(sheet.PrintInfo.ShapeBounds.Height);
                sheet.PrintInfo.ColumnsOnPage += SpreadView.RoundToInt(sheet.PrintInfo.ShapeBounds.Height);
                if (!isExcelLayout) {
                    // The same shift for the twins, using their own column header heights.
                    sheet.PrintInfo.PageBodyBounds.Height -= sheet.PrintInfo.CornerBounds.Height;
                    sheet.PrintInfo.PageMarginBounds.Height -= sheet.PrintInfo.ContentAreaBounds.Height;
                    sheet.PrintInfo.PageBodyBounds.Y += sheet.PrintInfo.CornerBounds.Height;
                    sheet.PrintInfo.PageMarginBounds.Y += sheet.PrintInfo.ContentAreaBounds.Height;
                    sheet.PrintInfo.TotalColumns += SpreadView.RoundToInt(sheet.PrintInfo.CornerBounds.Height);
                    sheet.PrintInfo.TotalRows += SpreadView.RoundToInt(sheet.PrintInfo.ContentAreaBounds.Height);
                }
            }
      // The title band height is also taken from the cell area. Continuing the example with a
      // 30-unit column header and a 20-unit title, 886 − 30 − 20 = 836.
      sheet.PrintInfo.PrintableBounds.Height -= sheet.PrintInfo.ColumnTitleBounds.Height;
      // The width left after the leading columns. The row header width is taken off next if the
      // row headers are shown.
      sheet.PrintInfo.PrintableBounds.Width = bounds.Width - sheet.PrintInfo.CurrentRow;
            if (!isExcelLayout) {
                // Removes the title band height from both twin cell areas.
                sheet.PrintInfo.PageBodyBounds.Height -= sheet.PrintInfo.RowTitleBounds.Height;
                sheet.PrintInfo.PageMarginBounds.Height -= sheet.PrintInfo.NotesBounds.Height;
            }
            if (sheet.PrintInfo.GetRowHeaderVisible(sheet.RowHeaderVisibleInternal)) {
                // The cell area and RowsOnPage move right by the rounded row header width, and the
                // cell area's width shrinks by the same amount.
                sheet.PrintInfo.PrintableBounds.X += SpreadView.RoundToInt(sheet.PrintInfo.SpanBounds.Width);
                sheet.PrintInfo.RowsOnPage += SpreadView.RoundToInt(sheet.PrintInfo.SpanBounds.Width);
                sheet.PrintInfo.PrintableBounds.Width -= SpreadView.RoundToInt(sheet.PrintInfo.SpanBounds.Width);
            }
            if (!isExcelLayout) {
                // The footer starts just under the cell area, plus Margin.Footer whenever Footer
                // is non-null. The twins follow the same rule from their own cell areas.
                sheet.PrintInfo.FirstPageBounds.Y = sheet.PrintInfo.PrintableBounds.Y + sheet.PrintInfo.PrintableBounds.Height + (sheet.PrintInfo.Footer == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer);
                sheet.PrintInfo.EvenPageBounds.Y = sheet.PrintInfo.PageBodyBounds.Y + sheet.PrintInfo.PageBodyBounds.Height + (sheet.PrintInfo.Footer == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer);
                sheet.PrintInfo.OddPageBounds.Y = sheet.PrintInfo.PageMarginBounds.Y + sheet.PrintInfo.PageMarginBounds.Height + (sheet.PrintInfo.Footer == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer);
            }
            if (sheet.PrintInfo.GetRowHeaderVisible(sheet.RowHeaderVisibleInternal)) {
                // The row header strip is as tall as the leading rows plus the cell area.
                sheet.PrintInfo.SpanBounds.Height = sheet.PrintInfo.PrintableBounds.Height + sheet.PrintInfo.CurrentColumn;
                // Moves the column header band right, past the row header strip.
                sheet.PrintInfo.ShapeBounds.X += sheet.PrintInfo.SpanBounds.Width;
                if (!isExcelLayout) {
                    sheet.PrintInfo.PaperBounds.Height = sheet.PrintInfo.PageBodyBounds.Height + sheet.PrintInfo.CurrentColumn;
                    sheet.PrintInfo.SpreadBounds.Height = sheet.PrintInfo.PageMarginBounds.Height + sheet.PrintInfo.CurrentColumn;
                }
            }
            if (sheet.PrintInfo.GetColumnHeaderVisible(sheet.ColumnHeaderVisibleInternal)) {
                // The column header band spans the leading columns plus the cell area.
                sheet.PrintInfo.ShapeBounds.Width = sheet.PrintInfo.PrintableBounds.Width + sheet.PrintInfo.CurrentRow;
                // Moves the row header strip down so it begins under the column headers.
                sheet.PrintInfo.SpanBounds.Y += sheet.PrintInfo.ShapeBounds.Height;
                if (!isExcelLayout) {
                    // Moves the twin row header strips down under their own column header bands.
                    sheet.PrintInfo.PaperBounds.Y += sheet.PrintInfo.CornerBounds.Height;
                    sheet.PrintInfo.SpreadBounds.Y += sheet.PrintInfo.ContentAreaBounds.Height;
                }
            }
            if (sheet.PrintInfo.GetColumnFooterVisible(sheet.ColumnFooterVisible)) {
                // The column footer band spans the same width as the column header band and starts
                // at the same X.
                sheet.PrintInfo.ColumnHeaderBounds.Width = sheet.PrintInfo.PrintableBounds.Width + sheet.PrintInfo.CurrentRow;
                sheet.PrintInfo.RowFooterBounds.X = sheet.PrintInfo.SpanBounds.X;
                sheet.PrintInfo.ColumnHeaderBounds.X = sheet.PrintInfo.ShapeBounds.X;
                // The column footer sits directly below the cell area. RowFooterBounds is its corner under the
                // row headers.
                sheet.PrintInfo.ColumnHeaderBounds.Y = sheet.PrintInfo.PrintableBounds.Y + sheet.PrintInfo.PrintableBounds.Height;
                // The footer corner matches the row header strip in width and the footer band in
                // height.
                sheet.PrintInfo.RowFooterBounds.Width = sheet.PrintInfo.SpanBounds.Width;
                sheet.PrintInfo.RowFooterBounds.Height = sheet.PrintInfo.ColumnHeaderBounds.Height;
                if (!isExcelLayout) {
                    // The twin footer corners take the twin footer band heights.
                    sheet.PrintInfo.TitleBounds.Height = sheet.PrintInfo.ColumnFooterBounds.Height;
                    sheet.PrintInfo.SubtitleBounds.Height = sheet.PrintInfo.RowHeaderBounds.Height;
                }
            }
      // SheetBounds is the corner cell where the row headers and the column headers meet.
      sheet.PrintInfo.SheetBounds.X = sheet.PrintInfo.HeaderAreaBounds.X;
            // In Excel layout, the corner shares the column header band's Y.
            if (isExcelLayout) {
                sheet.PrintInfo.SheetBounds.Y = sheet.PrintInfo.ShapeBounds.Y;
            } else {
                sheet.PrintInfo.SheetBounds.Y = sheet.PrintInfo.HeaderAreaBounds.Y + sheet.PrintInfo.HeaderAreaBounds.Height;
                sheet.PrintInfo.SheetBounds.Y += sheet.PrintInfo.ColumnTitleBounds.Height;
                // The corner's first-page and even-page twins sit under their own headers and
                // title bands and take their own column header heights.
                sheet.PrintInfo.HeaderBodyBounds.Y = sheet.PrintInfo.FooterAreaBounds.Y + sheet.PrintInfo.FooterAreaBounds.Height;
                sheet.PrintInfo.FooterBodyBounds.Y = sheet.PrintInfo.ContentBounds.Y + sheet.PrintInfo.ContentBounds.Height;
                sheet.PrintInfo.HeaderBodyBounds.Y += sheet.PrintInfo.RowTitleBounds.Height;
                sheet.PrintInfo.FooterBodyBounds.Y += sheet.PrintInfo.NotesBounds.Height;
                sheet.PrintInfo.HeaderBodyBounds.Height = sheet.PrintInfo.CornerBounds.Height;
                sheet.PrintInfo.FooterBodyBounds.Height = sheet.PrintInfo.ContentAreaBounds.Height;
            }
            // The corner is as wide as the row header strip and as tall as the column header band.
            sheet.PrintInfo.SheetBounds.Width = sheet.PrintInfo.SpanBounds.Width;
            sheet.PrintInfo.SheetBounds.Height = sheet.PrintInfo.ShapeBounds.Height;
      // In right-to-left mode, every X is measured back from the right edge. With bounds at X 50
      // and width 800, x is 850. A 60-unit row header strip then starts at 790, and a 700-unit
      // column header band starts at 850 − 700 − 60 = 90.
      if (this.RightToLeft == RightToLeft.Yes)
      {
        float x = bounds.X + bounds.Width;
        sheet.PrintInfo.HeaderAreaBounds.X = x - sheet.PrintInfo.HeaderAreaBounds.Width;
        sheet.PrintInfo.FirstPageBounds.X = x - sheet.PrintInfo.FirstPageBounds.Width;
        sheet.PrintInfo.SheetBounds.X = x - sheet.PrintInfo.SheetBounds.Width;
        sheet.PrintInfo.SpanBounds.X = x - sheet.PrintInfo.SpanBounds.Width;
        sheet.PrintInfo.ShapeBounds.X = x - sheet.PrintInfo.ShapeBounds.Width - sheet.PrintInfo.SpanBounds.Width;
        sheet.PrintInfo.ColumnHeaderBounds.X = x - sheet.PrintInfo.ColumnHeaderBounds.Width - sheet.PrintInfo.SpanBounds.Width;
        sheet.PrintInfo.RowFooterBounds.X = x - sheet.PrintInfo.RowFooterBounds.Width;
        // The cell area ends where the leading columns begin, which is to the left of the row
        // headers.
        sheet.PrintInfo.PrintableBounds.X = x - sheet.PrintInfo.PrintableBounds.Width - sheet.PrintInfo.SpanBounds.Width - sheet.PrintInfo.CurrentRow;
        // RowsOnPage is moved to the right-to-left position as well, just left of the row header
        // strip.
        sheet.PrintInfo.RowsOnPage = SpreadView.RoundToInt(x - sheet.PrintInfo.CurrentRow - sheet.PrintInfo.SpanBounds.Width);
      }
            // This copying runs after the right-to-left step, so the twins receive the mirrored X
            // values as well as the widths.
            if (!isExcelLayout) {
                sheet.PrintInfo.FooterAreaBounds.X = sheet.PrintInfo.ContentBounds.X = sheet.PrintInfo.HeaderAreaBounds.X;
                sheet.PrintInfo.FooterAreaBounds.Width = sheet.PrintInfo.ContentBounds.Width = sheet.PrintInfo.HeaderAreaBounds.Width;
                sheet.PrintInfo.EvenPageBounds.X = sheet.PrintInfo.OddPageBounds.X = sheet.PrintInfo.FirstPageBounds.X;
                sheet.PrintInfo.EvenPageBounds.Width = sheet.PrintInfo.OddPageBounds.Width = sheet.PrintInfo.FirstPageBounds.Width;
                sheet.PrintInfo.HeaderBodyBounds.X = sheet.PrintInfo.FooterBodyBounds.X = sheet.PrintInfo.SheetBounds.X;
                sheet.PrintInfo.HeaderBodyBounds.Width = sheet.PrintInfo.FooterBodyBounds.Width = sheet.PrintInfo.SheetBounds.Width;
                sheet.PrintInfo.PaperBounds.X = sheet.PrintInfo.SpreadBounds.X = sheet.PrintInfo.SpanBounds.X;
                sheet.PrintInfo.PaperBounds.Width = sheet.PrintInfo.SpreadBounds.Width = sheet.PrintInfo.SpanBounds.Width;
                sheet.PrintInfo.CornerBounds.X = sheet.PrintInfo.ContentAreaBounds.X = sheet.PrintInfo.ShapeBounds.X;
                sheet.PrintInfo.CornerBounds.Width = sheet.PrintInfo.ContentAreaBounds.Width = sheet.PrintInfo.ShapeBounds.Width;
                sheet.PrintInfo.ColumnFooterBounds.X = sheet.PrintInfo.RowHeaderBounds.X = sheet.PrintInfo.ColumnHeaderBounds.X;
                sheet.PrintInfo.ColumnFooterBounds.Width = sheet.PrintInfo.RowHeaderBounds.Width = sheet.PrintInfo.ColumnHeaderBounds.Width;
                sheet.PrintInfo.TitleBounds.X = sheet.PrintInfo.SubtitleBounds.X = sheet.PrintInfo.RowFooterBounds.X;
                sheet.PrintInfo.TitleBounds.Width = sheet.PrintInfo.SubtitleBounds.Width = sheet.PrintInfo.RowFooterBounds.Width;
                sheet.PrintInfo.PageBodyBounds.X = sheet.PrintInfo.PageMarginBounds.X = sheet.PrintInfo.PrintableBounds.X;
                sheet.PrintInfo.PageBodyBounds.Width = sheet.PrintInfo.PageMarginBounds.Width = sheet.PrintInfo.PrintableBounds.Width;
                sheet.PrintInfo.RowTitleBounds.X = sheet.PrintInfo.NotesBounds.X = sheet.PrintInfo.ColumnTitleBounds.X;
                sheet.PrintInfo.RowTitleBounds.Width = sheet.PrintInfo.NotesBounds.Width = sheet.PrintInfo.ColumnTitleBounds.Width;
            }
    }

    /// <summary>
    /// Reports whether column is the next non-empty column in a row, as found by the data model's
    /// optimized enumeration starting from the column just before it.
    /// </summary>
    internal bool IsColumnEndOfRow(SheetView sheet, int column)
        {
            // Stays true when the data model does not implement the optimized enumeration
            // interface, so every column then counts as a row end.
            bool flag = true;
            FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 enumerationSupport = sheet.DataModel as FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
            if (enumerationSupport != null)
            {
                // Asks for the next non-empty column after column − 1, passing −1 as the row
                // argument. The method returns true only when that column is column itself.
                if (enumerationSupport.NextNonEmptyColumnInRow(-1, column - 1) == column)
                    return true;
                flag = false;
            }
                        return flag;
        }
    }
}
