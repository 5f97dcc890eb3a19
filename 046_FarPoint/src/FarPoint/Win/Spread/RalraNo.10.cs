using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        /// <summary>
        /// Fills the sheet's PrintInfo rectangles for one page layout. Without Excel layout, each
        /// region also gets first-page and even-page twins (cv/cw, cz/c0, cx/cy, c1/c2, c3/c4,
        /// c5/c6, co/cp, cq/cr, ct/cu). These share the default region's X and Width and differ
        /// only in Y and Height.
        /// </summary>
        private void CalculatePrintLayout(Graphics graphics, RectangleF printingBounds, SheetView sheet, bool noHeaders, bool noFooters)
    {
      // Works on a copy so the border inset below does not alter the caller's printingBounds.
      RectangleF bounds = new RectangleF(printingBounds.X, printingBounds.Y, printingBounds.Width, printingBounds.Height);
      // A zero override means no override, and the sheet's own printing zoom applies.
      float zoomFactor = this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride;
      bool displayFormulas = ((GrapeCity.Spreadsheet.Worksheet) sheet.Worksheet).View.DisplayFormulas;
      // When formulas are shown, fixed column widths print at double width. Best-fit widths are
      // not doubled.
      int widthMultiplier = displayFormulas ? 2 : 1;
      // Shrinks the usable area by one unit on each side so the border line stays inside the page
      // bounds.
      if (sheet.PrintInfo.ShowBorder)
        bounds.Inflate(-1f, -1f);
      bool isExcelLayout = this.IsExcelLayout;
      bool scaleHeaderFooter = isExcelLayout && sheet.PrintInfo.ScaleWithDocHeaderFooter;
      sheet.PrintInfo.af.X = bounds.X;
      sheet.PrintInfo.af.Y = bounds.Y;
      sheet.PrintInfo.af.Width = bounds.Width;
      sheet.PrintInfo.af.Height = 0.0f;
      int index = sheet.RalraNo.Sheets.IndexOf(sheet);
      // In Excel layout, header and footer heights are not computed here, and af.Height stays 0.
      if (!isExcelLayout)
      {
        sheet.PrintInfo.af.Y = sheet.PrintInfo.cv.Y = sheet.PrintInfo.cw.Y = bounds.Y;
        if (!noHeaders)
        {
          // A bk of -1 means the header height is measured. Any other value is used as a fixed
          // height for all three header variants.
          if (sheet.PrintInfo.bk == -1)
          {
            GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
            // The page setup margin is added only when a header exists, so an absent header takes
            // no space.
            if (worksheet.PageSetup.DifferentFirstPageHeaderFooter)
              sheet.PrintInfo.cv.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.m_g(worksheet.PageSetup.FirstPage, true), sheet.PrintInfo.cv, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.FirstImages, sheet.PrintInfo.FirstColors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.m_g(worksheet.PageSetup.FirstPage, true) == null ? 0.0f : (float) sheet.PrintInfo.Margin.Header));
            if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter)
              sheet.PrintInfo.cw.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.m_g(worksheet.PageSetup.EvenPage, true), sheet.PrintInfo.cw, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.EvenImages, sheet.PrintInfo.EvenColors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.m_g(worksheet.PageSetup.EvenPage, true) == null ? 0.0f : (float) sheet.PrintInfo.Margin.Header));
            // Header items are measured at the zoom only when scaling with the document is on;
            // otherwise they use a factor of 1.
            sheet.PrintInfo.af.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.Header, sheet.PrintInfo.af, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.Images, sheet.PrintInfo.Colors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.Header == null ? 0.0f : (float) sheet.PrintInfo.Margin.Header));
          }
          else
          {
            sheet.PrintInfo.af.Height = sheet.PrintInfo.cv.Height = sheet.PrintInfo.cw.Height = (float) sheet.PrintInfo.bk;
          }
        }
        else
        {
          sheet.PrintInfo.af.Height = sheet.PrintInfo.cv.Height = sheet.PrintInfo.cw.Height = 0.0f;
        }
      }
      sheet.PrintInfo.ag.X = bounds.X;
      sheet.PrintInfo.ag.Width = bounds.Width;
      if (!isExcelLayout)
      {
        if (!noFooters)
        {
          // A bl of -1 means the footer height is measured; any other value fixes all three footer
          // variants.
          if (sheet.PrintInfo.bl == -1)
          {
            GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
            if (worksheet.PageSetup.DifferentFirstPageHeaderFooter)
              sheet.PrintInfo.cz.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.m_g(worksheet.PageSetup.FirstPage, false), sheet.PrintInfo.cz, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.FirstImages, sheet.PrintInfo.FirstColors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.m_g(worksheet.PageSetup.FirstPage, false) == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer));
            if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter)
              sheet.PrintInfo.c0.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.m_g(worksheet.PageSetup.EvenPage, false), sheet.PrintInfo.c0, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.EvenImages, sheet.PrintInfo.EvenColors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.Footer == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer));
            sheet.PrintInfo.ag.Height = (float) (this.MeasureHeaderFooterHeight(graphics, sheet.PrintInfo.Footer, sheet.PrintInfo.ag, this.Font, 0, 0, scaleHeaderFooter ? (this.printZoomOverride == 0.0f ? sheet.PrintInfo.PrintingZoomFactor : this.printZoomOverride) : 1f, true, sheet.PrintInfo.Images, sheet.PrintInfo.Colors, null, sheet.PrintInfo.ShowColor) + (double) (sheet.PrintInfo.Footer == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer));
          }
          else
          {
            sheet.PrintInfo.ag.Height = sheet.PrintInfo.cz.Height = sheet.PrintInfo.c0.Height = (float) sheet.PrintInfo.bl;
          }
        }
        else
        {
          sheet.PrintInfo.ag.Height = sheet.PrintInfo.cz.Height = sheet.PrintInfo.c0.Height = 0.0f;
        }
      }
      sheet.PrintInfo.ah.X = sheet.PrintInfo.af.X;
            if (!isExcelLayout) {
                // Column headers start below the page header. In Excel layout there is no page
                // header, so they start at the top of bounds.
                sheet.PrintInfo.ah.Y = sheet.PrintInfo.af.Y + sheet.PrintInfo.af.Height;
                sheet.PrintInfo.c1.Y = sheet.PrintInfo.cv.Bottom;
                sheet.PrintInfo.c2.Y = sheet.PrintInfo.cw.Bottom;
            } else {
                sheet.PrintInfo.ah.Y = bounds.Y;
            }
            sheet.PrintInfo.bx.Y = sheet.PrintInfo.af.Y + sheet.PrintInfo.af.Height;
      sheet.PrintInfo.bx.X = bounds.X;
      sheet.PrintInfo.bx.Width = bounds.Width;
      float titleHeight = this.GetTitleHeights(sheet);
      sheet.PrintInfo.bx.Height = titleHeight;
            if (!isExcelLayout) {
                sheet.PrintInfo.cx.Y = sheet.PrintInfo.cv.Bottom;
                sheet.PrintInfo.cy.Y = sheet.PrintInfo.cw.Bottom;
                sheet.PrintInfo.cx.Height = sheet.PrintInfo.cy.Height = titleHeight;
            }
            sheet.PrintInfo.by = this.GetTitleHeight(sheet, false);
            sheet.PrintInfo.bz = this.GetTitleHeight(sheet, true);
            // Titles sit between the page header and the column headers, so the column header band
            // moves down by the title height.
            sheet.PrintInfo.ah.Y += sheet.PrintInfo.bx.Height;
            if (!isExcelLayout) {
                sheet.PrintInfo.c1.Y += sheet.PrintInfo.cx.Height;
                sheet.PrintInfo.c2.Y += sheet.PrintInfo.cy.Height;
            }
      sheet.PrintInfo.bv.X = sheet.PrintInfo.af.X;
      sheet.PrintInfo.bv.Height = 0.0f;
      sheet.PrintInfo.bv.Width = 0.0f;
            if (!isExcelLayout) {
                sheet.PrintInfo.co.Height = sheet.PrintInfo.cp.Height = 0.0f;
            }
      sheet.PrintInfo.ai.X = sheet.PrintInfo.af.X;
      sheet.PrintInfo.ai.Y = sheet.PrintInfo.ah.Y;
      sheet.PrintInfo.ai.Width = 0.0f;
      // Header and footer band sizes are accumulated below, so they start from zero here.
      sheet.PrintInfo.ah.Height = 0.0f;
            if (!isExcelLayout) {
                sheet.PrintInfo.c3.Y = sheet.PrintInfo.c1.Y;
                sheet.PrintInfo.c4.Y = sheet.PrintInfo.c2.Y;
                sheet.PrintInfo.c1.Height = sheet.PrintInfo.c2.Height = 0.0f;
            }
      // The page state can ask for more columns or rows than the sheet has, so the count is
      // clamped to the sheet size.
      int columnCount = Math.Min(this.PageState._o[index], sheet.ColumnCount);
      int rowCount = Math.Min(this.PageState._n[index], sheet.RowCount);
      if (columnCount > 0)
      {
        float val = 0.0f;
        sheet.PrintInfo.am = 0;
        // Each width is rounded before it is added, so the total matches the sum of the drawn
        // pixel widths. For example, 10.4 + 10.4 gives 20, not 21. Hidden columns add 0.
        for (int columnIndex = 0; columnIndex < columnCount; ++columnIndex)
        {
          if (sheet.PrintInfo.BestFitCols || sheet.PrintInfo.bd)
            val += SpreadView.RoundToInt(sheet.GetColumnVisible(columnIndex) ? sheet.GetPreferredPrintColumnWidth(graphics, columnIndex) * zoomFactor : 0.0f);
          else
            val += SpreadView.RoundToInt(sheet.GetColumnVisible(columnIndex) ? sheet.GetColumnWidth(columnIndex) * zoomFactor * widthMultiplier : 0.0f);
        }
        sheet.PrintInfo.am = SpreadView.RoundToInt(val);
      }
      if (rowCount > 0)
      {
        sheet.PrintInfo.an = 0;
        float val = 0.0f;
        for (int rowIndex = 0; rowIndex < rowCount; ++rowIndex)
        {
          val += SpreadView.RoundToInt(sheet.GetRowVisible(rowIndex) ? (sheet.PrintInfo.BestFitRows ? sheet.GetPreferredPrintRowHeight(graphics, rowIndex) : sheet.GetRowHeight(rowIndex)) * zoomFactor : 0.0f);
          // A preview row adds height only after some visible height has built up, and never for
          // grouped rows.
          if (sheet.PreviewRowInfo.Visible && (double) val != 0.0 && !this.spreadView.IsRowGrouped(sheet, rowIndex))
                        val += SpreadView.RoundToInt((sheet.PrintInfo.BestFitRows ? sheet.MeasurePreviewRowHeight(graphics, rowIndex) : sheet.PreviewRowInfo.Height) * zoomFactor);
        }
        sheet.PrintInfo.an = SpreadView.RoundToInt(val);
      }
      // ak and al hold the rounded origin of the frozen cell area. They move later, once the
      // header sizes are known.
      sheet.PrintInfo.ak = SpreadView.RoundToInt(sheet.PrintInfo.ai.X);
      sheet.PrintInfo.al = SpreadView.RoundToInt(sheet.PrintInfo.ah.Y);
      // The scrollable cell area starts right after the frozen am by an block.
      sheet.PrintInfo.ae.X = sheet.PrintInfo.ai.X + sheet.PrintInfo.am;
      sheet.PrintInfo.ae.Y = sheet.PrintInfo.ah.Y + sheet.PrintInfo.an;
            if (!isExcelLayout) {
                sheet.PrintInfo.c7 = SpreadView.RoundToInt(sheet.PrintInfo.c1.Y);
                sheet.PrintInfo.c8 = SpreadView.RoundToInt(sheet.PrintInfo.c2.Y);
                sheet.PrintInfo.ct.Y = sheet.PrintInfo.c1.Y + sheet.PrintInfo.an;
                sheet.PrintInfo.cu.Y = sheet.PrintInfo.c2.Y + sheet.PrintInfo.an;
            }
      if (sheet.PrintInfo.m_n(sheet.RowHeaderVisibleInternal))
      {
        int defaultRowHeaderWidth = this.ActiveSkin.DefaultRowHeaderColumnWidth;
        for (int headerColumnIndex = 0; headerColumnIndex < sheet.RowHeaderColumnCount; ++headerColumnIndex)
        {
          // Hidden header columns add 0. Columns without a set size use the skin default before
          // zooming.
          float headerColumnWidth = SpreadView.RoundToInt((sheet.RowHeaderColumnAxisModel.GetVisible(headerColumnIndex) ? sheet.GetColumnSizeOrDefault2(headerColumnIndex, defaultRowHeaderWidth) : 0) * zoomFactor);
          sheet.PrintInfo.ai.Width += headerColumnWidth;
        }
      }
      if (sheet.PrintInfo.m_l(sheet.ColumnHeaderVisibleInternal))
      {
        int headerRowHeight = this.ActiveSkin.DefaultColumnHeaderRowHeight;
        for (int headerRowIndex = 0; headerRowIndex < sheet.ColumnHeaderRowCount; ++headerRowIndex)
        {
          float rowHeight = SpreadView.RoundToInt((sheet.ColumnHeaderRowAxisModel.GetVisible(headerRowIndex) ? sheet.GetColumnSizeOrDefault(headerRowIndex, headerRowHeight) : 0) * zoomFactor);
          sheet.PrintInfo.ah.Height += rowHeight;
                    if (!isExcelLayout) {
                        sheet.PrintInfo.c1.Height += rowHeight;
                        sheet.PrintInfo.c2.Height += rowHeight;
                    }
        }
      }
      if (sheet.PrintInfo.m_j(sheet.ColumnFooterVisible))
      {
        int footerRowHeight = this.ActiveSkin.DefaultColumnFooterRowHeight;
        for (int footerRowIndex = 0; footerRowIndex < sheet.ColumnFooterRowCount; ++footerRowIndex)
        {
          float rowHeight = SpreadView.RoundToInt((sheet.ColumnFooterRowAxisModel.GetVisible(footerRowIndex) ? sheet.GetRowHeaderSizeOrDefault(footerRowIndex, footerRowHeight) : 0) * zoomFactor);
          sheet.PrintInfo.bv.Height += rowHeight;
                    if (!isExcelLayout) {
                        sheet.PrintInfo.co.Height += rowHeight;
                        sheet.PrintInfo.cp.Height += rowHeight;
                    }
        }
      }
            if (isExcelLayout) {
                // The cell area gets what is left after the frozen rows. Non-Excel layout also
                // subtracts the page header and footer heights.
                sheet.PrintInfo.ae.Height = bounds.Height - sheet.PrintInfo.an;
            } else {
                sheet.PrintInfo.ae.Height = bounds.Height - (sheet.PrintInfo.af.Height + sheet.PrintInfo.ag.Height + sheet.PrintInfo.an);
                sheet.PrintInfo.ct.Height = bounds.Height - (sheet.PrintInfo.cv.Height + sheet.PrintInfo.cz.Height + sheet.PrintInfo.an);
                sheet.PrintInfo.cu.Height = bounds.Height - (sheet.PrintInfo.cw.Height + sheet.PrintInfo.c0.Height + sheet.PrintInfo.an);
            }
            if (sheet.PrintInfo.m_l(sheet.ColumnHeaderVisibleInternal)) {
                // Visible column headers push the cell area down and shorten it by their rounded
                // height.
                sheet.PrintInfo.ae.Height -= SpreadView.RoundToInt(sheet.PrintInfo.ah.Height);
                sheet.PrintInfo.ae.Y += SpreadView.RoundToInt(sheet.PrintInfo.ah.Height);
                sheet.PrintInfo.al += SpreadView.RoundToInt(sheet.PrintInfo.ah.Height);
                if (!isExcelLayout) {
                    sheet.PrintInfo.ct.Height -= sheet.PrintInfo.c1.Height;
                    sheet.PrintInfo.cu.Height -= sheet.PrintInfo.c2.Height;
                    sheet.PrintInfo.ct.Y += sheet.PrintInfo.c1.Height;
                    sheet.PrintInfo.cu.Y += sheet.PrintInfo.c2.Height;
                    sheet.PrintInfo.c7 += SpreadView.RoundToInt(sheet.PrintInfo.c1.Height);
                    sheet.PrintInfo.c8 += SpreadView.RoundToInt(sheet.PrintInfo.c2.Height);
                }
            }
      // The title band also takes height from the cell area.
      sheet.PrintInfo.ae.Height -= sheet.PrintInfo.bx.Height;
      sheet.PrintInfo.ae.Width = bounds.Width - sheet.PrintInfo.am;
            if (!isExcelLayout) {
                sheet.PrintInfo.ct.Height -= sheet.PrintInfo.cx.Height;
                sheet.PrintInfo.cu.Height -= sheet.PrintInfo.cy.Height;
            }
            // Visible row headers shift the cell area right and narrow it by their rounded width.
            if (sheet.PrintInfo.m_n(sheet.RowHeaderVisibleInternal)) {
                sheet.PrintInfo.ae.X += SpreadView.RoundToInt(sheet.PrintInfo.ai.Width);
                sheet.PrintInfo.ak += SpreadView.RoundToInt(sheet.PrintInfo.ai.Width);
                sheet.PrintInfo.ae.Width -= SpreadView.RoundToInt(sheet.PrintInfo.ai.Width);
            }
            if (!isExcelLayout) {
                // The page footer sits below the cell area. The footer margin is added only when a
                // footer exists.
                sheet.PrintInfo.ag.Y = sheet.PrintInfo.ae.Y + sheet.PrintInfo.ae.Height + (sheet.PrintInfo.Footer == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer);
                sheet.PrintInfo.cz.Y = sheet.PrintInfo.ct.Y + sheet.PrintInfo.ct.Height + (sheet.PrintInfo.Footer == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer);
                sheet.PrintInfo.c0.Y = sheet.PrintInfo.cu.Y + sheet.PrintInfo.cu.Height + (sheet.PrintInfo.Footer == null ? 0.0f : (float) sheet.PrintInfo.Margin.Footer);
            }
            if (sheet.PrintInfo.m_n(sheet.RowHeaderVisibleInternal)) {
                // Row headers run the whole height of the frozen rows plus the scrollable cells.
                sheet.PrintInfo.ai.Height = sheet.PrintInfo.ae.Height + sheet.PrintInfo.an;
                sheet.PrintInfo.ah.X += sheet.PrintInfo.ai.Width;
                if (!isExcelLayout) {
                    sheet.PrintInfo.c3.Height = sheet.PrintInfo.ct.Height + sheet.PrintInfo.an;
                    sheet.PrintInfo.c4.Height = sheet.PrintInfo.cu.Height + sheet.PrintInfo.an;
                }
            }
            if (sheet.PrintInfo.m_l(sheet.ColumnHeaderVisibleInternal)) {
                // Column headers and column footers span the frozen columns plus the scrollable
                // width.
                sheet.PrintInfo.ah.Width = sheet.PrintInfo.ae.Width + sheet.PrintInfo.am;
                sheet.PrintInfo.ai.Y += sheet.PrintInfo.ah.Height;
                if (!isExcelLayout) {
                    sheet.PrintInfo.c3.Y += sheet.PrintInfo.c1.Height;
                    sheet.PrintInfo.c4.Y += sheet.PrintInfo.c2.Height;
                }
            }
            if (sheet.PrintInfo.m_j(sheet.ColumnFooterVisible)) {
                sheet.PrintInfo.bv.Width = sheet.PrintInfo.ae.Width + sheet.PrintInfo.am;
                sheet.PrintInfo.bw.X = sheet.PrintInfo.ai.X;
                sheet.PrintInfo.bv.X = sheet.PrintInfo.ah.X;
                // The column footer sits directly below the cell area. bw is its corner under the
                // row headers.
                sheet.PrintInfo.bv.Y = sheet.PrintInfo.ae.Y + sheet.PrintInfo.ae.Height;
                sheet.PrintInfo.bw.Width = sheet.PrintInfo.ai.Width;
                sheet.PrintInfo.bw.Height = sheet.PrintInfo.bv.Height;
                if (!isExcelLayout) {
                    sheet.PrintInfo.cq.Height = sheet.PrintInfo.co.Height;
                    sheet.PrintInfo.cr.Height = sheet.PrintInfo.cp.Height;
                }
            }
      // aj is the corner cell where the row headers and the column headers meet.
      sheet.PrintInfo.aj.X = sheet.PrintInfo.af.X;
            if (isExcelLayout) {
                sheet.PrintInfo.aj.Y = sheet.PrintInfo.ah.Y;
            } else {
                sheet.PrintInfo.aj.Y = sheet.PrintInfo.af.Y + sheet.PrintInfo.af.Height;
                sheet.PrintInfo.aj.Y += sheet.PrintInfo.bx.Height;
                sheet.PrintInfo.c5.Y = sheet.PrintInfo.cv.Y + sheet.PrintInfo.cv.Height;
                sheet.PrintInfo.c6.Y = sheet.PrintInfo.cw.Y + sheet.PrintInfo.cw.Height;
                sheet.PrintInfo.c5.Y += sheet.PrintInfo.cx.Height;
                sheet.PrintInfo.c6.Y += sheet.PrintInfo.cy.Height;
                sheet.PrintInfo.c5.Height = sheet.PrintInfo.c1.Height;
                sheet.PrintInfo.c6.Height = sheet.PrintInfo.c2.Height;
            }
            sheet.PrintInfo.aj.Width = sheet.PrintInfo.ai.Width;
            sheet.PrintInfo.aj.Height = sheet.PrintInfo.ah.Height;
      // For right-to-left pages, each region is mirrored against the right edge. Row headers go
      // rightmost, and the frozen columns sit just left of them.
      if (this.RightToLeft == RightToLeft.Yes)
      {
        float x = bounds.X + bounds.Width;
        sheet.PrintInfo.af.X = x - sheet.PrintInfo.af.Width;
        sheet.PrintInfo.ag.X = x - sheet.PrintInfo.ag.Width;
        sheet.PrintInfo.aj.X = x - sheet.PrintInfo.aj.Width;
        sheet.PrintInfo.ai.X = x - sheet.PrintInfo.ai.Width;
        sheet.PrintInfo.ah.X = x - sheet.PrintInfo.ah.Width - sheet.PrintInfo.ai.Width;
        sheet.PrintInfo.bv.X = x - sheet.PrintInfo.bv.Width - sheet.PrintInfo.ai.Width;
        sheet.PrintInfo.bw.X = x - sheet.PrintInfo.bw.Width;
        sheet.PrintInfo.ae.X = x - sheet.PrintInfo.ae.Width - sheet.PrintInfo.ai.Width - sheet.PrintInfo.am;
        sheet.PrintInfo.ak = SpreadView.RoundToInt(x - sheet.PrintInfo.am - sheet.PrintInfo.ai.Width);
      }
            // This runs after the mirroring so the page variants copy the final X positions.
            if (!isExcelLayout) {
                sheet.PrintInfo.cv.X = sheet.PrintInfo.cw.X = sheet.PrintInfo.af.X;
                sheet.PrintInfo.cv.Width = sheet.PrintInfo.cw.Width = sheet.PrintInfo.af.Width;
                sheet.PrintInfo.cz.X = sheet.PrintInfo.c0.X = sheet.PrintInfo.ag.X;
                sheet.PrintInfo.cz.Width = sheet.PrintInfo.c0.Width = sheet.PrintInfo.ag.Width;
                sheet.PrintInfo.c5.X = sheet.PrintInfo.c6.X = sheet.PrintInfo.aj.X;
                sheet.PrintInfo.c5.Width = sheet.PrintInfo.c6.Width = sheet.PrintInfo.aj.Width;
                sheet.PrintInfo.c3.X = sheet.PrintInfo.c4.X = sheet.PrintInfo.ai.X;
                sheet.PrintInfo.c3.Width = sheet.PrintInfo.c4.Width = sheet.PrintInfo.ai.Width;
                sheet.PrintInfo.c1.X = sheet.PrintInfo.c2.X = sheet.PrintInfo.ah.X;
                sheet.PrintInfo.c1.Width = sheet.PrintInfo.c2.Width = sheet.PrintInfo.ah.Width;
                sheet.PrintInfo.co.X = sheet.PrintInfo.cp.X = sheet.PrintInfo.bv.X;
                sheet.PrintInfo.co.Width = sheet.PrintInfo.cp.Width = sheet.PrintInfo.bv.Width;
                sheet.PrintInfo.cq.X = sheet.PrintInfo.cr.X = sheet.PrintInfo.bw.X;
                sheet.PrintInfo.cq.Width = sheet.PrintInfo.cr.Width = sheet.PrintInfo.bw.Width;
                sheet.PrintInfo.ct.X = sheet.PrintInfo.cu.X = sheet.PrintInfo.ae.X;
                sheet.PrintInfo.ct.Width = sheet.PrintInfo.cu.Width = sheet.PrintInfo.ae.Width;
                sheet.PrintInfo.cx.X = sheet.PrintInfo.cy.X = sheet.PrintInfo.bx.X;
                sheet.PrintInfo.cx.Width = sheet.PrintInfo.cy.Width = sheet.PrintInfo.bx.Width;
            }
    }

    /// <summary>
    /// Returns true when the data model cannot enumerate, so callers treat every column as a row
    /// end. With enumeration support, the result depends only on whether the first filled cell at
    /// or after this column is the column itself.
    /// </summary>
    internal bool IsColumnEndOfRow(SheetView sheet, int column)
        {
            bool flag = true;
            FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 enumerationSupport = sheet.DataModel as FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
            if (enumerationSupport != null)
            {
                // The search starts after column - 1, so it begins at the column itself; column 3
                // returns true only when cell 3 in row -1 is the next non-empty one.
                if (enumerationSupport.NextNonEmptyColumnInRow(-1, column - 1) == column)
                    return true;
                flag = false;
            }
                        return flag;
        }
    }
}
