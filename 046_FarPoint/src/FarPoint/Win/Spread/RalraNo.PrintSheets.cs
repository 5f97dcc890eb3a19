/*
 * Prints or previews spreadsheet sheets, or exports them to PDF, and works out the page geometry
 * that the printing uses. PrintSheets picks the sheets for the job from the print area and
 * selection settings. Each sheet then goes through PrintSheetByIndex, or through a PdfExporter
 * whose BeginPrint, PageRendering and EndPrint events run HandlePrintPage and OnEndPrint. The job
 * shares state through PageState, printDocument, IsPrinting, IsWritingPdf and printSheetIndex, and
 * PrintSheets resets that state after its loop. The margin helpers measure the printer's hard
 * offsets from the printable area and subtract them from the requested margins, working in
 * hundredths of an inch and converting to 96-dpi pixels for layout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Touch;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace FarPoint.Win.Spread
{
  public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication,
    ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
  {

    #region methods

    /// <summary>
    /// Returns the total page count, or -1 when a sheet reports an error. num1 is the number of
    /// loop passes. linkSheets makes each pass hand sheetIndices to PrintSheetByIndex. endsWithEnd
    /// makes all PDF output collect in shared exporters that are flushed after the loop. With
    /// EntireWorkbook and a sheetIndex of -1, every sheet from 0 gets its own pass; otherwise only
    /// one pass runs.
    /// </summary>
    int PrintSheets(int sheetIndex, bool print)
    {
      // The page caches are cleared so this job measures its pages again and does not reuse a
      // previous job's ranges.
      this.PageRangeCache = null;
      this.PageSheetCache = null;
      this.IsPrintCancelled = false;
      int num1 = 0;
      int num2 = 0;
      int totalPages = 0;
      bool linkSheets = false;
      int[] sheetIndices = null;
      var endsWithEnd = false;
      // beginIndex keeps the caller's value, which can be -1, while sheetIndex and sheetAt may be
      // rewritten below.
      int beginIndex = sheetIndex, sheetAt = sheetIndex;
      
      if (this.printArea == PrintArea.EntireWorkbook)
      {
        // Entire workbook.
        if (sheetIndex == -1)
        {
          num1 = this.Sheets.Count;
          sheetIndex = 0;
          sheetAt = 0;
          endsWithEnd = true;
        }
        else
        {
          linkSheets = true;
          // There is one pass at the caller's sheet, but the visible sheet list goes with it;
          // merged PDF output is needed only when that list holds more than one sheet.
          sheetIndices = this.GetVisibleSheetIndexes(false);
          sheetIndex = sheetAt;
          num1 = 1;
          endsWithEnd = sheetIndices.Length > 1;
        }
      }
      else if (this.PrintSelectionOnly) // Selected sheets
      {
        // The selection case always starts at the active sheet, whatever sheetIndex was passed.
        sheetIndices = this.GetVisibleSheetIndexes(true);
        linkSheets = true;
        num1 = 1;
        sheetAt = this.ActiveSheetIndex;
        sheetIndex = sheetAt;
        endsWithEnd = sheetIndices.Length > 1;
      }
      else // Entire sheet.
        num1 = 1;

      FirstPrintSheet = beginIndex;
      // pdfDoc collects merged output bound for a file and pdfMergeDoc collects output bound for a
      // stream. pdfMergeFilename and pdfMergeStream track the current merge target.
      PdfExporter pdfDoc = new PdfExporter();
      PdfExporter pdfMergeDoc = new PdfExporter();
      string pdfMergeFilename = string.Empty;
      Stream pdfMergeStream = null;
      // PageState is created once and reused across jobs; its per-job fields are reset after the
      // loop.
      if (this.PageState == null)
        this.PageState = new PrintState();
      
      CapturePrintSettings();
      this.printDocument = new PrintDocument();
      // IsPrinting stays true until the loop ends, including when a sheet breaks out with -1.
      this.IsPrinting = true;
      
      // For each sheet.
      for (int i = sheetIndex; i < (sheetIndex + num1) && !this.IsPrintCancelled; ++i)
      {
        // The loop stops before the next sheet once IsPrintCancelled is set. Each pass clears
        // PageState.PrintInfo before it handles its sheet.
        this.PageState.PrintInfo = null;
        SheetView sheetView = this.Sheets[i];

        this.PageState.RowBreaks[i] = sheetView.PrintInfo.RepeatColStart;
        this.PageState.ColumnBreaks[i] = sheetView.PrintInfo.RepeatColEnd;
        this.PageState.RowStarts[i] = sheetView.PrintInfo.RepeatRowStart;
        this.PageState.ColumnStarts[i] = sheetView.PrintInfo.RepeatRowEnd;
        // The finally block runs ResetMeasurements after every pass, including the passes that
        // leave through continue or break.
        try
        {
          sheetView.RefreshSpanCache();
          int frozenCols = sheetView.FrozenColumnCount;
          int frozenRows = sheetView.FrozenRowCount;
          // PDF export happens only when not printing to a device, when the sheet asks for
          // PrintToPdf, and when the sheet is not in preview or KeepPrintDocument is set.
          bool printPdf = !print && (!sheetView.PrintInfo.Preview || this.KeepPrintDocument) && sheetView.PrintInfo.PrintToPdf;


          // Frozen rows or columns change how pages break, so the break ranges are updated before
          // the sheet is measured.
          if (frozenCols != 0 || frozenRows != 0)
          {
            UpdatePageBreakRanges(sheetView, i, frozenRows, frozenCols);
          }



          // A sheet that is not displayed is skipped. Its pages add nothing to the total.
          if (!IsSheetDisplayed(sheetView))
            continue;

          if (printPdf)
          {
            // The sheet's PDF target is checked before any page is rendered.
            ValidatePdfOutput(sheetView.PrintInfo);
            this.IsWritingPdf = true;
            if (linkSheets)
              num2 = PrintSheetByIndex(sheetAt, true, this.printDocument, sheetIndices);
            else
              num2 = PrintSheetView(sheetView, true, this.printDocument);
            // A negative page count skips this sheet's PDF output, and -1 ends the job as an error.
            if (num2 < 0)
            {
              this.IsWritingPdf = false;
              if (num2 != -1)
                continue;
              totalPages = -1;
              endsWithEnd = false;
              break;
            }
            
            // Orientation comes from PageState for the current print page. Paper size and source
            // come from the PrintInfo of the sheet that owns that page, looked up through
            // PageSheetIndexes.
            this.printDocument.DefaultPageSettings.Landscape = this.PageState.GetSheetVisible(this.CurrentPrintPage);
            ApplyPaperSettings(this.printDocument.DefaultPageSettings, this.Sheets[this.PageSheetIndexes[this.CurrentPrintPage]].PrintInfo);

          PdfExporter pdfWriteDoc = null;
            // In merge mode, successive sheets feed one shared exporter instead of each sheet
            // saving its own document.
            if (endsWithEnd)
            {
            switch (sheetView.PrintInfo.PdfWriteTo)
            {
              case PdfWriteTo.File:
                // WriteTo PDF file.
                pdfWriteDoc = pdfDoc;
                // In append mode, a change of file name first writes the accumulated document to
                // the old file. For example, if sheets A and B target "a.pdf" and C targets
                // "b.pdf", pdfDoc is written to "a.pdf" when C is reached, and "b.pdf" is written
                // after the loop.
                if (sheetView.PrintInfo.PdfWriteMode == PdfWriteMode.Append)
                {
                  if (pdfMergeFilename != string.Empty && sheetView.PrintInfo.PdfFileName != pdfMergeFilename)
                  {
                    this.WriteToFile(pdfWriteDoc, pdfMergeFilename);
                       pdfMergeFilename = string.Empty;
                  }
                      pdfMergeFilename = sheetView.PrintInfo.PdfFileName;
                    }
                    else if (pdfMergeFilename == null || pdfMergeFilename.Length == 0)
                    {
                      if (sheetView.PrintInfo.PdfFileName != null && sheetView.PrintInfo.PdfFileName.Length > 0)
                      {
                        pdfMergeFilename = sheetView.PrintInfo.PdfFileName;
                      }
                      else if (pdfMergeFilename == null)
                      {
                        ArgumentNullException ex1 = new ArgumentNullException("PdfFileName");
                        if (!this.RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, ex1.Message, (Exception)ex1, false))
                          throw ex1;
                      }
                      else if (pdfMergeFilename.Length == 0)
                      {
                        ArgumentException ex2 = new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "PdfFileName");
                        if (!this.RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, ex2.Message, (Exception)ex2, false))
                          throw ex2;
                      }
                    }
                    break;
                  case PdfWriteTo.Stream:
                    // WriteTo PDF stream.
                    pdfWriteDoc = pdfMergeDoc;
                    
                      if (sheetView.PrintInfo.PdfWriteMode == PdfWriteMode.Append)
                      {
                        
                        // This is the stream version of the append rule. A change of stream
                        // flushes the accumulated pages to the old stream before the new one is
                        // tracked.
                        if (pdfMergeStream != null && sheetView.PrintInfo.PdfStream != pdfMergeStream)
                        {
                          pdfWriteDoc.WriteTo(pdfMergeStream, false, true);
                          pdfMergeStream = null;
                        }
                        pdfMergeStream = sheetView.PrintInfo.PdfStream;
                      }
                      else if (pdfMergeStream == null)
                      {
                        // Outside append mode, the first non-null stream is kept. A null stream is
                        // reported, and thrown only when RaiseErrorWithDefaults returns false.
                        if (sheetView.PrintInfo.PdfStream != null)
                        {
                          pdfMergeStream = sheetView.PrintInfo.PdfStream;
                        }
                        else
                        {
                          ArgumentNullException ex = new ArgumentNullException("PdfStream");
                          if (!this.RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, ex.Message, (Exception)ex, false))
                            throw ex;
                        }
                      }
                      break;
                    }

              // The exporter takes page settings copied from the print document's defaults, so PDF
              // pages match the orientation and paper that were applied above.
              pdfWriteDoc.PageSettings = new FarPoint.PDF.PdfPageSettings(this.printDocument.DefaultPageSettings);
              pdfWriteDoc.Security = sheetView.PrintInfo.PdfSecurity;
              pdfWriteDoc.BeginPrint += new PrintEventHandler(HandlePrintPage);
              pdfWriteDoc.PageRendering += new DataChangedHandler2(HandlePrintPage);
              pdfWriteDoc.EndPrint += new PrintEventHandler(OnEndPrint);
              // TryBeginPrint makes the exporter raise its print events, which run HandlePrintPage
              // to render the pages before accumulation starts.
              pdfWriteDoc.TryBeginPrint();
              pdfWriteDoc.StartAccumulation();

              // Only the stream exporter writes during the loop. File output waits for
              // WriteToFile.
              if (pdfMergeStream != null && (object)pdfWriteDoc == (object)pdfMergeDoc)
              {
                pdfWriteDoc.WriteTo(pdfMergeStream, false, false);
              }

              pdfWriteDoc.TryEndPrint();

              // A stream that the write closed is forgotten, so it is neither written again nor
              // reset after the loop.
              if (IsStreamClosed(pdfMergeStream))
                pdfMergeStream = (Stream)null;
              // The same exporter is reused on the next pass, which adds the handlers again.
              // Removing them here keeps each page from being rendered twice.
              pdfWriteDoc.BeginPrint -= new PrintEventHandler(HandlePrintPage);
              pdfWriteDoc.PageRendering -= new DataChangedHandler2(HandlePrintPage);
              pdfWriteDoc.EndPrint -= new PrintEventHandler(OnEndPrint);

              this.printSheetIndex = i;
            }
            else // WriteTo PDF
            {
              // Without merging, every sheet gets a fresh exporter that is saved straight to that
              // sheet's own file or stream.
              PdfExporter pdfDocument = new PdfExporter();
              pdfDocument.PageSettings = new FarPoint.PDF.PdfPageSettings(this.printDocument.DefaultPageSettings);
              pdfDocument.BeginPrint += new PrintEventHandler(HandlePrintPage);
              pdfDocument.PageRendering += new DataChangedHandler2(HandlePrintPage);
              pdfDocument.EndPrint += new PrintEventHandler(OnEndPrint);
              pdfDocument.Security = sheetView.PrintInfo.PdfSecurity;
              this.printSheetIndex = i;
              
              // A current row above 0 marks the export as having split pages.
              if (sheetView.PrintInfo.currentRow > 0)
                this.HasPdfSplitPages = true;

              // WriteTo PDF file.
              if (sheetView.PrintInfo.PdfWriteTo == PdfWriteTo.File)
              {
                // Write out PDF.
                pdfDocument.SaveToFile(sheetView.PrintInfo.PdfFileName);
              }
              else if (sheetView.PrintInfo.PdfWriteTo == PdfWriteTo.Stream)
              {
                // WriteTo PDF stream.
                pdfDocument.SaveToStream(sheetView.PrintInfo.PdfStream);
              }
            }
            // IsWritingPdf is cleared once this sheet's export is done.
            this.IsWritingPdf = false;
          }
          else
          {
            // Not PDF
            if (linkSheets)
              num2 = PrintSheetByIndex(sheetAt, print, this.printDocument, sheetIndices);
            else
              num2 = PrintSheetView(sheetView, print, this.printDocument);
          }

          // -1 on error: the print state is still reset below, and -1 is returned with no merged file.
          if (num2 == -1)
          {
            // -1 stops the loop. It also clears endsWithEnd, so no merged file is written for a
            // failed job.
            totalPages = -1;
            endsWithEnd = false;
            break;
          }
          // Page counts from the sheets are summed. For example, sheets that report 3, 0 and 2
          // pages give 5.
          totalPages += num2;
        }
        finally
        {
          // This runs on every exit from a pass, so measurements made for printing do not carry
          // over into later display or into the next sheet.
          sheetView.ResetMeasurements();
        }
      }
      // After the loop, any override orientation and the default paper are cleared, and both
      // current indexes are set to -2.
      this.IsPrinting = false;
      this.PageState.OverrideVisible = new bool?();
      this.PageState.DefaultPaperSize = (PaperSize)null;
      this.PageState.DefaultPaperSource = (PaperSource)null;
      this.PageState.CurrentPageIndex = this.PageState.CurrentSheetIndex = -2;
      // The print document is kept only when KeepPrintDocument is set; otherwise its events are
      // unsubscribed before it is disposed.
      if (this.printDocument != null && !this.KeepPrintDocument)
      {
        UnsubscribePrintEvents();
        this.printDocument.Dispose();
        this.printDocument = (PrintDocument)null;
      }
      if (endsWithEnd)
      {
        // The last tracked file gets the accumulated pdfDoc. The stream exporter has already
        // written its pages, so it is only reset.
        if (pdfMergeFilename != string.Empty)
        {
          // WriteTo PDF file.
          this.WriteToFile(pdfDoc, pdfMergeFilename);
        }

        if ((object)pdfMergeStream != null)
        {
          pdfMergeDoc.ResetDocument();
        }
      }
      return totalPages;
    }

    /// <summary>
    /// Sets the page margins so that, added to the printer's hard margin, they equal the requested
    /// margin, clamped at 0. For example, a requested 50 with a hard margin of 25 gives 25. left and top
    /// return the left and top hard offsets.
    /// </summary>
    private void ApplyPrintMargins(PageSettings pageSettings, PrintInfo info, out int left, out int top)
    {
      int right;
      int bottom;
      // right and bottom are worked out as well, but only left and top are handed back to the
      // caller.
      this.ComputePrintableMargins(pageSettings, info, out left, out top, out right, out bottom);
      pageSettings.Margins.Left = Math.Max(0, info.Margin.Left - left);
      pageSettings.Margins.Right = Math.Max(0, info.Margin.Right - right);
      pageSettings.Margins.Top = Math.Max(0, info.Margin.Top - top);
      pageSettings.Margins.Bottom = Math.Max(0, info.Margin.Bottom - bottom);
    }

    /// <summary>
    /// Uses the printable area from GetPrintableArea, together with the orientation and bounds of
    /// the same page settings.
    /// </summary>
    private void ComputePrintableMargins(PageSettings pageSettings, PrintInfo info, out int left, out int top, out int right, out int bottom)
    {
      this.ComputeMarginOffsets(GetPrintableArea(pageSettings), pageSettings.Landscape, pageSettings.Bounds, info, out left, out top, out right, out bottom);
    }

    /// <summary>
    /// Rounds the area away from zero and swaps its width and height in landscape, keeping X and Y.
    /// For example, bounds of 850x1100 and an area at (25,25) sized 800x1050 give left 25, top 25,
    /// right 850-825=25 and bottom 1100-1075=25.
    /// </summary>
    private void ComputeMarginOffsets(RectangleF area, bool landscape, Rectangle bounds, PrintInfo info, out int left, out int top, out int right, out int bottom)
    {
      try
      {
        int num1 = (int)Math.Round((double)area.X, MidpointRounding.AwayFromZero);
        int num2 = (int)Math.Round((double)area.Y, MidpointRounding.AwayFromZero);
        int num3 = (int)Math.Round((double)area.Width, MidpointRounding.AwayFromZero);
        int num4 = (int)Math.Round((double)area.Height, MidpointRounding.AwayFromZero);
        Rectangle rectangle;
        if (landscape)
        {
          int num5 = num3;
          int num6 = num4;
          rectangle = new Rectangle(num1, num2, num6, num5);
        }
        else
          rectangle = new Rectangle(num1, num2, num3, num4);
        left = Convert.ToInt32(rectangle.X);
        top = Convert.ToInt32(rectangle.Y);
        right = bounds.Right - Convert.ToInt32(rectangle.Right);
        bottom = bounds.Bottom - Convert.ToInt32(rectangle.Bottom);
      }
      catch
      {
        // If the calculation throws and the sheet prints to PDF, the same math is repeated on
        // NoPrinterSetting's printable area and bounds. Any other failure is rethrown.
        if (info.PrintToPdf)
        {
          Rectangle printableArea = info.NoPrinterSetting.PrintableArea;
          int num1 = printableArea.X;
          int num2 = printableArea.Y;
          int num3 = printableArea.Width;
          int num4 = printableArea.Height;
          if (landscape)
          {
            int num5 = num3;
            int num6 = num4;
            printableArea = new Rectangle(num1, num2, num6, num5);
          }
          else
            printableArea = new Rectangle(num1, num2, num3, num4);
          left = printableArea.X;
          top = printableArea.Y;
          right = info.NoPrinterSetting.Bounds.Right - printableArea.Right;
          bottom = info.NoPrinterSetting.Bounds.Bottom - printableArea.Bottom;
        }
        else
          throw;
      }
    }

    /// <summary>
    /// Paper with a RawKind of 0 is treated as custom paper. Its area is the page bounds inset on
    /// each side by the hard margins, rounded with RoundToInt, with width and height swapped in
    /// landscape. For example, bounds of 850x1100 with hard margins of 25 give (25,25,800,1050).
    /// Any other paper uses PrintableArea unchanged.
    /// </summary>
    internal static RectangleF GetPrintableArea(PageSettings pageSettings)
    {
      PaperSize paperSize = pageSettings.PaperSize;
      if (paperSize.RawKind != 0)
        return pageSettings.PrintableArea;
      RectangleF rectangleF = (RectangleF)pageSettings.Bounds;
      int num1 = SpreadView.RoundToInt(pageSettings.HardMarginX);
      int num2 = SpreadView.RoundToInt(pageSettings.HardMarginY);
      rectangleF.Inflate((float)-num1, (float)-num2);
      if (pageSettings.Landscape)
      {
        float width = rectangleF.Width;
        float height = rectangleF.Height;
        rectangleF = new RectangleF(rectangleF.X, rectangleF.Y, height, width);
      }
      return rectangleF;
    }

    /// <summary>
    /// With a document, the geometry comes from its default page settings. Without one, bounds
    /// serves as printable area, paper bounds and the starting page rectangle, and info.Orientation
    /// decides landscape.
    /// </summary>
    bool PrintSheetPage(SpreadCellPainter painter, System.Drawing.Graphics graphics, SheetView sheet, PrintInfo info, PrintDocument doc, Rectangle bounds, bool alignMarginsHeaderFooter, ref RectangleF pageRectangle, ref RectangleF marginBounds, ref int marginWidth, ref int marginHeight, bool smartPrint, bool reuseLayout = true)
    {
      if (doc != null)
        return this.LayoutPrintPage(painter, graphics, sheet, info, doc, RalraNo.GetPrintableArea(doc.DefaultPageSettings), doc.DefaultPageSettings.Landscape, doc.DefaultPageSettings.Bounds, bounds, alignMarginsHeaderFooter, ref pageRectangle, ref marginBounds, ref marginWidth, ref marginHeight, smartPrint, reuseLayout);
      pageRectangle = (RectangleF)bounds;
      return this.LayoutPrintPage(painter, graphics, sheet, info, (PrintDocument)null, (RectangleF)bounds, info.Orientation == PrintOrientation.Landscape, bounds, bounds, alignMarginsHeaderFooter, ref pageRectangle, ref marginBounds, ref marginWidth, ref marginHeight, smartPrint, reuseLayout);
    }

    /// <summary>
    /// Lays out and renders one page and returns the result of LayoutPrintPages. When reuseLayout is false, the page
    /// rectangle pageRectangle and the pixel margin totals marginWidth and marginHeight are recomputed first.
    /// </summary>
    bool LayoutPrintPage(SpreadCellPainter painter, System.Drawing.Graphics graphics, SheetView sheet, PrintInfo info, PrintDocument doc, RectangleF printableArea, bool landscape, Rectangle paperBounds, Rectangle bounds, bool alignMarginsHeaderFooter, ref RectangleF pageRectangle, ref RectangleF marginBounds, ref int marginWidth, ref int marginHeight, bool smartPrint, bool reuseLayout = true)
    {
      bool isExcelLayout = this.IsExcelLayout;
      int output;
      int width1;
      int num5;
      int height;
      // The four outputs are the left, top, right and bottom hard offsets, in that order, even
      // though their names do not say so.
      this.ComputeMarginOffsets(printableArea, landscape, paperBounds, info, out output, out width1, out num5, out height);
      if (!reuseLayout)
      {
        int num2 = info.Margin.Left;
        int num3 = info.Margin.Top;
        if (doc != null)
        {
          int output2;
          int num4;
          // The document's margins are set first, so the totals below use the margins that remain
          // after the hard offsets.
          this.ApplyPrintMargins(doc.DefaultPageSettings, info, out output2, out num4);
          Rectangle output3;
          pageRectangle = (RectangleF)this.GetPageRectangle(printableArea, doc.DefaultPageSettings, out output3);
          num2 = output + doc.DefaultPageSettings.Margins.Left;
          int num6 = num2 + num5 + doc.DefaultPageSettings.Margins.Right;
          num3 = width1 + doc.DefaultPageSettings.Margins.Top;
          int num7 = num3 + height + doc.DefaultPageSettings.Margins.Bottom;
          // Each total is the offset plus the margin on both sides, in hundredths of an inch. For
          // example, offsets of 25 and margins of 50 on each side give 150, which is 1.5 inches
          // and becomes pixels at 96 dpi.
          marginWidth = (int)Math.Round(UnitConverter.InchesToPixels((double)num6 / 100.0, 96), MidpointRounding.AwayFromZero);
          marginHeight = (int)Math.Round(UnitConverter.InchesToPixels((double)num7 / 100.0, 96), MidpointRounding.AwayFromZero);
        }
        else
        {
          int output2;
          int num4;
          int num6;
          int num7;
          // Passing false means no landscape swap here, because the rectangle printableArea is already
          // oriented. The margins that remain after the hard offsets inset printableArea, with the size
          // clamped at 0.
          this.ComputeMarginOffsets(printableArea, false, paperBounds, info, out output2, out num4, out num6, out num7);
          int num8 = Math.Max(0, num2 - output2);
          int num9 = Math.Max(0, num3 - num4);
          int num10 = Math.Max(0, info.Margin.Right - num6);
          int num11 = Math.Max(0, info.Margin.Bottom - num7);
          int x = (int)Math.Round((double)printableArea.X, MidpointRounding.AwayFromZero);
          int y = (int)Math.Round((double)printableArea.Y, MidpointRounding.AwayFromZero);
          int val1_1 = (int)Math.Round((double)printableArea.Right, MidpointRounding.AwayFromZero);
          int val1_2 = (int)Math.Round((double)printableArea.Bottom, MidpointRounding.AwayFromZero);
          int num12 = x + num8;
          int num13 = y + num9;
          int val2_1 = val1_1 - num10;
          int val2_2 = val1_2 - num11;
          // With a printable area of (25,25,800,1050), paper bounds of 850x1100 and margins of 50,
          // every offset is 25, so every inset is 25, giving (50,50,750,1000). Width and height
          // never go below 0.
          pageRectangle = new RectangleF((float)num12, (float)num13, (float)Math.Max(val2_1 - num12, 0), (float)Math.Max(0, val2_2 - num13));
        }
      }
      this.RenderPage(graphics, pageRectangle, sheet);
      if (isExcelLayout)
      {
        int dpi;
        int width2;
        // In Excel layout the header and footer rectangles need the left and right margins in
        // pixels, but only when alignMarginsHeaderFooter is set. Otherwise both are 0.
        if (alignMarginsHeaderFooter)
        {
          int val2_1;
          int val2_2;
          if (doc != null)
          {
            val2_1 = doc.DefaultPageSettings.Margins.Left;
            val2_2 = doc.DefaultPageSettings.Margins.Right;
          }
          else
          {
            int output2;
            int num2;
            int num3;
            int num4;
            this.ComputeMarginOffsets(printableArea, false, paperBounds, info, out output2, out num2, out num3, out num4);
            val2_1 = Math.Max(0, info.Margin.Left - output2);
            val2_2 = Math.Max(0, info.Margin.Right - num3);
          }
          dpi = (int)Math.Round(UnitConverter.InchesToPixels((double)val2_1 / 100.0, 96), MidpointRounding.AwayFromZero);
          width2 = (int)Math.Round(UnitConverter.InchesToPixels((double)val2_2 / 100.0, 96), MidpointRounding.AwayFromZero);
        }
        else
          dpi = width2 = 0;
        // Each of the header and footer margins is reduced by the hard offset held in width1,
        // converted to pixels, and the result is clamped at 0.
        int width3 = Math.Max(0, sheet.PrintInfo.Margin.Header - (int) Math.Round(UnitConverter.InchesToPixels((double)width1 / 100.0, 96), MidpointRounding.AwayFromZero));
        int width4 = Math.Max(0, sheet.PrintInfo.Margin.Footer - (int) Math.Round(UnitConverter.InchesToPixels((double)width1 / 100.0, 96), MidpointRounding.AwayFromZero));
        this.SetHeaderFooterRects(printableArea, sheet, dpi, width2, width3, width4);
      }
      // Print bounds are computed after the page rectangle and the header and footer rectangles
      // are set. LayoutPrintPages then produces this method's return value.
      this.ComputePrintBounds(painter, sheet);
      return this.LayoutPrintPages(painter, smartPrint);
    }



    /// <summary>
    /// Builds the page in hundredths of an inch. Driver-default paper uses
    /// PrintInfo.DefaultPaperSize, custom paper uses the sheet's PaperSize, and other sizes are
    /// converted from 96-dpi pixels with ×100/96, so 816x1056 pixels become 850x1100. The result is
    /// the area left for cells after the margins and the printed headers.
    /// </summary>
    internal RectangleF GetPrintRectangle(SheetView sheetView)
    {
      var pi = sheetView.PrintInfo;
      SpreadWorksheet2 sheet = sheetView.Worksheet;
      GrapeCity.Spreadsheet.Printing.PaperSize paperSize = ((Worksheet)sheet).PageSetup.PaperSize;
      float width1;
      float height1;
      if (paperSize == GrapeCity.Spreadsheet.Printing.PaperSize.PrintDriverDefault)
      {
        width1 = (float) PrintInfo.DefaultPaperSize.Width;
        height1 = (float) PrintInfo.DefaultPaperSize.Height;
      }
      else if (paperSize == GrapeCity.Spreadsheet.Printing.PaperSize.Custom)
      {
        System.Drawing.Printing.PaperSize paperSize1 = pi.PaperSize;
        width1 = (float) paperSize1.Width;
        height1 = (float) paperSize1.Height;
      }
      else
      {
        GrapeCity.Drawing.Size size = sheet.GetPaperSize(paperSize, 96);
        width1 = (float) size.Width * 100f / 96f;
        height1 = (float) size.Height * 100f / 96f;
      }
      // In landscape, width and height are swapped before the margins are applied.
      if (pi.Orientation == PrintOrientation.Landscape)
      {
        float width2 = width1;
        width1 = height1;
        height1 = width2;
      }
      RectangleF rectangleF = new RectangleF(0.0f, 0.0f, width1, height1);
      PrintMargin margin = pi.Margin;
      float hardMarginX = pi.PrinterHardMarginX;
      float hardMarginY = pi.PrinterHardMarginY;
      // No margin is allowed to be smaller than the printer's hard margin on its axis. The
      // remaining width and height are clamped at 0.
      float num1 = Math.Max(hardMarginX, (float) margin.Left);
      float num2 = Math.Max(hardMarginY, (float) margin.Top);
      float num3 = Math.Max(hardMarginX, (float) margin.Right);
      float num4 = Math.Max(hardMarginY, (float) margin.Bottom);
      float x = Math.Max(0.0f, rectangleF.Width - num1 - num3);
      float height2 = Math.Max(0.0f, rectangleF.Height - num2 - num4);
      RectangleF bounds = new RectangleF(rectangleF.X + num1, rectangleF.Y + num2, x, height2);
      float val1_1 = bounds.X;
      float val1_2 = bounds.Width;
      float val1_3 = bounds.Y;
      float val1_4 = bounds.Height;
      // A print zoom of 0 means the sheet's own zoom is used.
      float num5 = sheetView.PrintInfo.ZoomFactor != 0.0f ? sheetView.PrintInfo.ZoomFactor : sheetView.ZoomFactor;
      RectangleF rectangleF1;
      if (sheetView.PrintInfo.GetColumnHeaderVisible(sheetView.ColumnHeaderVisibleInternal))
      {
        float num6 = 0.0f;
        int num7 = this.ActiveSkin.DefaultColumnHeaderRowHeight;
        for (int index = 0; index < sheetView.ColumnHeaderRowCount; ++index)
        {
          // Hidden header rows count as 0. Visible rows use their height, or the skin's default
          // height, times the zoom. For example, two visible rows of 20 at zoom 1.5 remove 60 from
          // the top.
          float num8 = (sheetView.ColumnHeaderRowAxisModel.GetVisible(index) ? sheetView.GetColumnHeaderRowHeightOrDefault(index, num7) : 0) * num5;
          num6 += num8;
        }
       
        float val2 = val1_3 + num6;
        float val2_1 = val1_4 - num6;
        rectangleF1 = new RectangleF(val1_1, val2, val1_2, val2_1);
        val1_3 = rectangleF1.Y;
        val1_4 = rectangleF1.Height;
      }
      if (sheetView.PrintInfo.GetRowHeaderVisible(sheetView.RowHeaderVisibleInternal))
      {
        float num6 = 0.0f;
        int num7 = this.ActiveSkin.DefaultRowHeaderColumnWidth;
        for (int index = 0; index < sheetView.RowHeaderColumnCount; ++index)
        {
          // Row header columns are summed the same way, and the result narrows the area from the
          // left.
          float num8 = (sheetView.RowHeaderColumnAxisModel.GetVisible(index) ? sheetView.GetRowHeaderColumnWidthOrDefault(index, num7) : 0) * num5;
          num6 += num8;
        }
        
        float val2 = val1_1 + num6;
        float val2_1 = val1_2 - num6;
        rectangleF1 = new RectangleF(val2, val1_3, val2_1, val1_4);
        val1_1 = rectangleF1.X;
        val1_2 = rectangleF1.Width;
      }
      return new RectangleF(val1_1, val1_3, val1_2, val1_4);
    }

    int PrintSheetView(SheetView sheetView, bool showProgress, PrintDocument doc)
    {
      // The sheet's index is found with IndexOf, and no linked sheet list is passed.
      int num = this.Sheets.IndexOf(sheetView);
      return this.PrintSheetByIndex(num, showProgress, doc, (int[]) null);
    }

    RectangleF ApplyMarginsToRectangle(RectangleF rect, PageSettings pageSettings)
    {
      // Each margin is converted from hundredths of an inch to 96-dpi pixels. The rectangle moves
      // by the left and top margins and shrinks by their sums with the opposite sides. For
      // example, margins of 100 move it 96 pixels and shrink it by 192.
      rect.X += (float) (int) Math.Round(UnitConverter.InchesToPixels((double) pageSettings.Margins.Left / 100.0, 96), MidpointRounding.AwayFromZero);
      rect.Width -= (float) (int) Math.Round(UnitConverter.InchesToPixels((double) (pageSettings.Margins.Left + pageSettings.Margins.Right) / 100.0, 96), MidpointRounding.AwayFromZero);
      rect.Y += (float) (int) Math.Round(UnitConverter.InchesToPixels((double) pageSettings.Margins.Top / 100.0, 96), MidpointRounding.AwayFromZero);
      rect.Height -= (float) (int) Math.Round(UnitConverter.InchesToPixels((double) (pageSettings.Margins.Top + pageSettings.Margins.Bottom) / 100.0, 96), MidpointRounding.AwayFromZero);
      return rect;
    }

    /// <summary>
    /// Orientation, margins and paper are always copied. Color and grid settings are copied only in
    /// Excel-compatible printing.
    /// </summary>
    private void CopyPrintSettings(SheetView sheet, PrintInfo target)
    {
      bool excelCompatiblePrinting = this.Features.ExcelCompatiblePrinting;
      PrintInfo printInfo = sheet.PrintInfo;
      target.Orientation = printInfo.Orientation;
      target.Margin = printInfo.Margin;
      target.PaperSize = printInfo.PaperSize;
      target.PaperSource = printInfo.PaperSource;
      if (!excelCompatiblePrinting)
        return;
      target.ShowColor = printInfo.ShowColor;
      target.ShowGrid = printInfo.ShowGrid;
    }

    /// <summary>
    /// A PageState override replaces orientation, paper size and source. Otherwise, orientation
    /// comes from SheetVisibility for the current print page and the paper comes from the sheet.
    /// Margins are then adjusted for the hard offsets, which are discarded.
    /// </summary>
    internal void ApplyPageSettings(PageSettings pageSettings, SheetView sheet)
    {
      PrintInfo printInfo = sheet.PrintInfo;
      bool excelCompatiblePrinting = this.Features.ExcelCompatiblePrinting;
      if (this.PageState.HasOverride())
      {
        pageSettings.Landscape = this.PageState.OverrideVisible.Value;
        pageSettings.PaperSize = this.PageState.DefaultPaperSize;
        pageSettings.PaperSource = this.PageState.DefaultPaperSource;
      }
      else
      {
        pageSettings.Landscape = this.PageState.SheetVisibility[this.CurrentPrintPage];
        pageSettings.PaperSize = printInfo.PaperSize;
        pageSettings.PaperSource = printInfo.PaperSource;
      }
      int output1;
      int output2;
      this.ApplyPrintMargins(pageSettings, printInfo, out output1, out output2);
      if (!excelCompatiblePrinting)
        return;
      pageSettings.Color = printInfo.ShowColor;
    }

    /// <summary>
    /// For both paper size and paper source, the order is the PageState override first, then the
    /// sheet's non-null setting, then the PageState value.
    /// </summary>
    private void ApplyPaperSettings(PageSettings pageSettings, PrintInfo printInfo)
    {
      if (this.PageState.HasOverride())
        pageSettings.PaperSize = this.PageState.DefaultPaperSize;
      else if (printInfo.PaperSize != null)
        pageSettings.PaperSize = printInfo.PaperSize;
      else
        pageSettings.PaperSize = this.PageState.PaperSize;
      if (this.PageState.HasOverride())
        pageSettings.PaperSource = this.PageState.DefaultPaperSource;
      else if (printInfo.PaperSource != null)
        pageSettings.PaperSource = printInfo.PaperSource;
      else
        pageSettings.PaperSource = this.PageState.PaperSource;
    }

    /// <summary>
    /// Registers the shape in drawingRanges over the cell range covered by its display rectangle, walking from
    /// the origin to its top-left corner and then by its size. The end cell is inclusive, hence the
    /// +1.
    /// </summary>
    private void AddShapeDrawingRegion(System.Drawing.Graphics graphics, SheetView sheet, GraphicsDrawingContext context, RangeIndex<GrapeCity.Spreadsheet.Drawing.DrawingObject> drawingRanges, GrapeCity.Spreadsheet.Drawing.IShape shape)
    {
      GrapeCity.Spreadsheet.Drawing.Placement placement = shape.Placement;
      GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = ((Worksheet)sheet.Worksheet).Drawing;
      GrapeCity.Drawing.Rectangle point1 = GrapeCity.Drawing.Rectangle.Empty;
      GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject = (GrapeCity.Spreadsheet.Drawing.DrawingObject) shape;
      GrapeCity.Drawing.Rectangle displayRectangle = drawing.GetDisplayRectangle((GrapeCity.Drawing.IDrawingContext) context, drawingObject);
      // The scale covers both zoom and DPI, so the anchor walk matches the drawn size on this
      // context.
      double scale = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi((GrapeCity.Drawing.IDrawingContext) context);
      AnchorPoint point2 = AnchorPoint.Origin;
      drawing.MoveBy(ref point2, (float) displayRectangle.X, (float) displayRectangle.Y, scale, ((Worksheet) sheet.Worksheet).View.DisplayFormulas);
      AnchorPoint point3 = point2;
      // The second move starts at the top-left anchor, so point3 ends at the bottom-right cell.
      // For example, columns 2 to 4 on row 3 register a width of 3 and a height of 1.
      drawing.MoveBy(ref point3, (float) displayRectangle.Width, (float) displayRectangle.Height, scale, ((Worksheet) sheet.Worksheet).View.DisplayFormulas);
      drawingRanges.Add(point2.Column, point2.Row, point3.Column - point2.Column + 1, point3.Row - point2.Row + 1, drawingObject);
    }

    /// <summary>
    /// Forwards to PrintSheetRange with Rectangle.Empty, null and -1 as the remaining arguments,
    /// passing the linked sheet indices unchanged.
    /// </summary>
    private int PrintSheetByIndex(int sheetIndex, bool showProgress, PrintDocument doc, int[] sheetIndices = null)
    {
      return this.PrintSheetRange(sheetIndex, showProgress, doc, Rectangle.Empty, sheetIndices, null, -1);
    }

    #endregion




  }
}
