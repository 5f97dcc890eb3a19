/*
 * Exports one sheet, or every sheet, of a RalraNo spread to PDF. It lays each sheet out against
 * page bounds taken from the sheet's PrintInfo, then drives a FarPoint.PDF.PdfPrintDocument whose
 * event handlers paint the pages. Export picks the output (a file it creates, or the caller's
 * stream), raises the static RalraNo.InWebBasedDesignerPrintPDF flag around StartDoc, and StartDoc
 * calls StartSheet on each sheet before printing it. StartSheet sizes the printable rectangle from
 * bounds minus margins, runs CalcRects, CalcRange and CalcPages, and retries under the smart print
 * rules when the layout is not enough. The shared state lives in the instance fields and in
 * PrintInfo; the page handlers read it, and ppd_EndPrint resets it.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Web.Spread.Model;
using FarPoint.PDF;

namespace FarPoint.Web.Spread
{
    internal partial class PdfExport
    {
        /// <summary>
        /// Index of the sheet being laid out or printed. StartDoc and StartSheet set it, and the
        /// print handlers look the sheet up through it; at -1, ppd_PrintPage reports no more pages.
        /// </summary>
        private int printSheet = -1;
        /// <summary>
        /// StartSheet sets this to the sheet index only when that sheet's PrintInfo.Preview is on.
        /// </summary>
        private int previewSheet = -1;
        private RalraNo spread;

        /// <summary>
        /// StartSheet clears this at its start and ppd_EndPrint clears it at the end of printing;
        /// FirePrintAbort sets it after each page. While it is true, StartSheet returns -1 at its
        /// checkpoints and StartDoc's loop stops.
        /// </summary>
        private bool cancelPrint = false;
        /// <summary>
        /// True while note pages printed at the end of the sheet still remain; it is set from
        /// notePageCount before printing and takes PrintSheetNotes' answer after each note page.
        /// </summary>
        private bool hasMoreNotes = false;
        /// <summary>
        /// Note printing cursor, together with printNoteCol; both start at -1 and are set to 0
        /// after note counting and again in ppd_EndPrint.
        /// </summary>
        private int printNoteRow = -1;
        private int printNoteCol = -1;
        /// <summary>
        /// Zoom used while measuring the layout. It starts as PrintInfo.ZoomFactor, or 1 when that
        /// is 0, and a ScaleRule steps it down. At the end of StartSheet it trades places with
        /// ZoomFactor, so this field holds the original zoom for ppd_EndPrint to write back.
        /// </summary>
        private float printCalcZoom = 1f;
        /// <summary>
        /// Row or column where each new page begins after the first one, built at the end of
        /// StartSheet from the layout model; ppd_EndPrint clears it, along with rowPageBreaks.
        /// </summary>
        private int[] columnPageBreaks = null;
        private int[] rowPageBreaks = null;

        public PdfExport(RalraNo spread)
        {
            // Every sheet lookup in this class goes through this spread's Sheets collection.
            this.spread = spread;
        }

        private int SheetCount
        {
            get { return spread.Sheets.Count; }
        }

        private SheetViewCollection Sheets
        {
            get { return spread.Sheets; }
        }

        /// <summary>
        /// Checks a target path by creating the file and closing it straight away: null throws
        /// ArgumentNullException, an empty string throws ArgumentException, and any failure to open
        /// is thrown on to the caller. It returns true only when none of these happens.
        /// </summary>
        internal bool CheckFileName(string fileName)
        {
            if (fileName is null)
            {
                 ArgumentNullException exception = new ArgumentNullException("fileName");
                 throw exception;
            }

            if (fileName.Length == 0)
            {
                ArgumentException exception = new ArgumentException("A file name must be provided.", "fileName");
                throw exception;
            }

            if ((fileName != null) && (fileName.Length > 0))
            {
                FileStream f = null;
                try
                {
                    // FileMode.Create truncates an existing file, so this check empties the file
                    // even though nothing is written to it.
                    f = File.Open(fileName, FileMode.Create);
                }
                catch (Exception exception)
                {
                    throw exception;
                }
                finally
                {
                    if (f != null)
                    {
                        f.Close();
                        f.Dispose();
                    }
                }

            }
            return true;
        }
        
        /// <summary>
        /// Throws ArgumentNullException for null and ArgumentException unless the stream can both
        /// write and seek, which is the same pair of conditions Export demands of a caller's
        /// stream; otherwise it returns true.
        /// </summary>
        internal bool CheckStream(Stream stream)
        {
            if (stream == null)
            {
                ArgumentNullException exception = new ArgumentNullException("stream");
                throw exception;
            }
            else if ((stream.CanWrite == false) || (stream.CanSeek == false))
            {
                ArgumentException exception = new ArgumentException("Stream must be writable and seekable.", "stream");
                throw exception;
            }
            
            return true;
        }

        /// <summary>
        /// Writes the given sheet, or every sheet when sheet is -1, to fileName when that name is
        /// non-empty, and to stream otherwise. A file name takes precedence over a stream. The file
        /// is created here and closed afterwards, while a caller's stream is left open. It returns
        /// true once StartDoc has run, whatever page count StartDoc returned.
        /// </summary>
        public bool Export(int sheet, string fileName, Stream stream)
        {
            // -1 also turns on all-in-one mode in StartDoc, so the sheets are queued in the
            // PdfPrintDocument and written to the stream once, after the last sheet.
            bool bAllInOne = (sheet == -1);
            bool openStream = false;
            if (fileName != null && fileName.Length > 0)
            {
                openStream = true;
                stream = File.Open(fileName, FileMode.Create);
            }

            else if (stream == null || (stream.CanWrite == false) || (stream.CanSeek == false))
            {
                // Reached only when there is no file name and the stream is null, cannot write or
                // cannot seek.
                ArgumentException exception = new ArgumentException("A file name or stream must be provided, writable and seekable.", "fileName and stream");
                throw exception;
            }
            try
            {
                // The static flag is on only while StartDoc runs; the finally block lowers it even
                // when layout or printing throws.
                RalraNo.InWebBasedDesignerPrintPDF = true;
                StartDoc(sheet, stream, bAllInOne);
            }
            finally
            {
                RalraNo.InWebBasedDesignerPrintPDF = false;
            }

            // Only a stream opened from fileName is closed here; a stream supplied by the caller
            // stays open for the caller to use.
            if (openStream)
            {
                // this Export could only be called from web server, and can't be canceled
                // there is no useful reason to check exception here, otherwise, exception
                // happened, stream would never get a chance to close.
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }

            return true;
        }

        // return total spread pages
        private int StartDoc(int sheet, Stream stream, bool allInOne)
        {
            // total is the number of sheets to process: the sheet count starting from sheet 0 when
            // sheet is -1, otherwise 1. The method returns the sum of the per-sheet page counts,
            // or -1 once a sheet's StartSheet reported a cancel; that return happens after that
            // sheet was already handed to the print document.
            int total;
            int totalPages = 0;
            int sumPages = 0;
            // A single PdfPrintDocument serves every sheet. Its three handlers are attached before
            // each sheet is printed and detached at the end of the iteration, so a later sheet
            // does not fire them twice.
            FarPoint.PDF.PdfPrintDocument ppd = new FarPoint.PDF.PdfPrintDocument();

            if (sheet == -1)
            {
                total = Sheets.Count;
                sheet = 0;
            }
            else
            {
                total = 1;
            }

            for (int i = sheet; (i < sheet + total) && cancelPrint == false; i++)
            {
                SheetView sv = Sheets[i];
                // A fresh PrintDocument holds this sheet's page settings during layout; only its
                // DefaultPageSettings are copied into ppd afterwards.
                PrintDocument pd = new PrintDocument();

                // Set before StartSheet so the handlers fired by ppd find this sheet; StartSheet
                // sets the same index again from IndexOf.
                printSheet = i;

                // Passing true makes StartSheet also count note pages printed at the end and fill
                // rowPageBreaks and columnPageBreaks.
                sumPages = StartSheet(sv, true, pd);

                // setup pd.DefaultPageSettings using sheetPD
                // note - the pd in calculation phase is created internally.
                // therefore, we need to copy relevent things to the user exposed pd.
                // these includes pageSettings and page handlers, etc
                ppd.DefaultPageSettings = new FarPoint.PDF.PdfPageSettings(pd.DefaultPageSettings);

                // paper size selected in print dialog takes precedence
                if (sv.PrintInfo.PaperSize != null)
                {
                    // Because this runs after the copy, a non-null PrintInfo.PaperSize also
                    // replaces a custom paper size that a SmartPaperRule put on pd during layout.
                    ppd.DefaultPageSettings.PaperSize = sv.PrintInfo.PaperSize;
                }

                ppd.BeginPrint += new PrintEventHandler(ppd_BeginPrint);
                ppd.PrintPage += new PdfPrintPageEventHandler(ppd_PrintPage);
                ppd.EndPrint += new PrintEventHandler(ppd_EndPrint);

                // Primes the note flag so that ppd_PrintPage goes on to note pages once the cell
                // pages run out; ppd_BeginPrint makes the same check when printing starts.
                if (sv.PrintInfo.notePageCount > 0)
                {
                    hasMoreNotes = true;
                }

                // Export always supplies a stream, so this branch is taken exactly when every
                // sheet is exported. The single-sheet export hands the stream straight to Print.
                if (allInOne && stream != null)
                {
                    ppd.BeforePrintAllInOne();
                    ppd.PrintAllInOne();
                    ppd.AfterPrintAllInOne();
                }
                else
                {
                    ppd.Print(stream);
                }

                if (sumPages == -1)
                {
                    return sumPages;
                }

                // The layout model is dropped only after printing, because ppd_PrintPage reads it
                // for every page.
                sv.PrintInfo.pageLayoutModel = null;
                pd.Dispose();
                pd = null;

                totalPages += sumPages;

                ppd.BeginPrint -= new PrintEventHandler(ppd_BeginPrint);
                ppd.PrintPage -= new PdfPrintPageEventHandler(ppd_PrintPage);
                ppd.EndPrint -= new PrintEventHandler(ppd_EndPrint);
            }

            if (allInOne && stream != null)
            {
                // Runs once, after every sheet has been queued; it is the only all-in-one call
                // that receives the stream.
                ppd.FinishPrintAllInOne(stream);
            }

            return totalPages;
        }

        /// <summary>
        /// Overload for callers without a print dialog: the landscape flag is false, so the dialog
        /// part of the orientation swap test never applies.
        /// </summary>
        private int StartSheet(SheetView sheetView, bool bCalc, PrintDocument pd)
        {
            bool printDialogLandscapeSetting = false;
            return StartSheet(sheetView, bCalc, pd, ref printDialogLandscapeSetting);
        }

        /// <summary>
        /// Lays out one sheet and returns its page count: the layout model's pages plus, when bCalc
        /// is set and notes print at the end, the note pages. It returns -1 when cancelPrint is
        /// found set at a checkpoint. It configures pd from PrintInfo, derives the printable rect,
        /// applies the smart print rules, and leaves the chosen zoom in PrintInfo.ZoomFactor.
        /// </summary>
        private int StartSheet(SheetView sheetView, bool bCalc, PrintDocument pd, ref bool printDialogLandscapeSetting)
        {
            int index = Sheets.IndexOf(sheetView);
            int totalPages = 0;

            // Cleared so that a cancel left over from earlier work does not stop this sheet.
            cancelPrint = false;

            bool landscapeRuleOn = false;

            printSheet = index;

            if (sheetView.PrintInfo.Preview)
            {
                previewSheet = index;
            }

            // A ZoomFactor of 0 is treated as 1.
            printCalcZoom = ((sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1);

            // Page settings from PrintInfo are written both to DefaultPageSettings and to
            // PrinterSettings.DefaultPageSettings, so the two copies agree when either is read
            // later.
            pd.PrintController = new StandardPrintController();
            pd.DocumentName = sheetView.PrintInfo.JobName;
            pd.DefaultPageSettings.Color = sheetView.PrintInfo.ShowColor;
            pd.DefaultPageSettings.PaperSize = sheetView.PrintInfo.PaperSize;
            pd.DefaultPageSettings.PaperSource = sheetView.PrintInfo.PaperSource;
            pd.PrinterSettings.DefaultPageSettings.PaperSource = sheetView.PrintInfo.PaperSource;
            pd.PrinterSettings.DefaultPageSettings.PaperSize = sheetView.PrintInfo.PaperSize;
            pd.PrinterSettings.DefaultPageSettings.Color = sheetView.PrintInfo.ShowColor;

            // Landscape always yields true and Portrait always yields false; only Auto depends on
            // the previous value.
            bool oldLandscape = pd.DefaultPageSettings.Landscape;
            // Auto keeps whatever orientation the page settings already had.
            pd.DefaultPageSettings.Landscape = (sheetView.PrintInfo.Orientation == PrintOrientation.Landscape ||
                (sheetView.PrintInfo.Orientation == PrintOrientation.Auto && oldLandscape));

            Graphics g = null;

                // A named printer is used only when it matches an installed printer name exactly
                // under a case-sensitive String.Compare; an unmatched name leaves the printer name
                // as it was.
                if ((sheetView.PrintInfo.Printer != null) && (sheetView.PrintInfo.Printer.Length != 0))
                {
                    
                        for (int i = 0; i < System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count; i++)
                        {
                            if(String.Compare(System.Drawing.Printing.PrinterSettings.InstalledPrinters[i], sheetView.PrintInfo.Printer) == 0)
                            {
                                pd.PrinterSettings.PrinterName = sheetView.PrintInfo.Printer;
                                break;
                            }
                        }
                    
                }
                else
                {
                    // A null or empty Printer falls back to the printer name that the page
                    // settings report.
                    pd.PrinterSettings.PrinterName = pd.DefaultPageSettings.PrinterSettings.PrinterName;
                }
            
            Rectangle pageBounds;
            // Reading the bounds or creating the measurement graphics can throw, for example when
            // the printer settings are not valid. The catch then builds the bounds itself and
            // measures on a bitmap instead.
            try
            {
                pageBounds = pd.DefaultPageSettings.Bounds;
                g = pd.PrinterSettings.CreateMeasurementGraphics();
            }
            catch (Exception)
            {
                // use a default default-page-settings for a potentially infinitly growing page
                if (sheetView.PrintInfo.PaperSize == null)
                {
                    // Without a PaperSize, fixed 850 by 1100 bounds are used, swapped to 1100 by
                    // 850 in landscape.
                    pageBounds = (pd.DefaultPageSettings.Landscape) ? new Rectangle(0, 0, 1100, 850) : new Rectangle(0, 0, 850, 1100);
                }
                else
                {
                    // The PaperSize width and height are swapped in landscape, so pageBounds.Width
                    // is always the horizontal extent.
                    pageBounds = (pd.DefaultPageSettings.Landscape) ?
                        new Rectangle(0, 0, sheetView.PrintInfo.PaperSize.Height, sheetView.PrintInfo.PaperSize.Width)
                        : new Rectangle(0, 0, sheetView.PrintInfo.PaperSize.Width, sheetView.PrintInfo.PaperSize.Height);

                }
                // use a graph from an arbitrary image
                g = Graphics.FromImage(new Bitmap(pageBounds.Width, pageBounds.Height));
                // now g.MeasureString will measure at 100%, like using GDI+Graphics
            }

            // Both bounds grow by one unit before the margins are subtracted; for example, 850 by
            // 1100 becomes 851 by 1101.
            pageBounds.Height += 1;
            pageBounds.Width += 1;

            // Both expansions are 0, so every Math.Max(0, Margin - 0) below is the margin clamped
            // at zero, and Math.Max(Margin, 0) counts a negative margin as 0.
            int expansionX = 0;
            int expansionY = 0;

            // expand margins to make room for borders
            pd.DefaultPageSettings.Margins.Left = Math.Max(0, sheetView.PrintInfo.Margin.Left - (expansionX / 2));
            pd.DefaultPageSettings.Margins.Right = Math.Max(0, sheetView.PrintInfo.Margin.Right - (expansionX / 2));
            pd.DefaultPageSettings.Margins.Top = Math.Max(0, sheetView.PrintInfo.Margin.Top - (expansionY / 2));
            pd.DefaultPageSettings.Margins.Bottom = Math.Max(0, sheetView.PrintInfo.Margin.Bottom - (expansionY / 2));

            // rect is the printable area handed to CalcRects: its origin is at the left and top
            // margins, and its size is the bounds minus both margins on each axis.
            RectangleF rect = new RectangleF(0, 0, 0, 0);
            rect.X = pageBounds.X + (float)Math.Max(0, sheetView.PrintInfo.Margin.Left - (expansionX / 2));
            rect.Y = pageBounds.Y + (float)Math.Max(0, sheetView.PrintInfo.Margin.Top - (expansionY / 2));

            // invert the sizes to print at the angle
            if ((sheetView.PrintInfo.Orientation == PrintOrientation.Landscape) && !pd.DefaultPageSettings.Landscape ||
             sheetView.PrintInfo.ShowPrintDialog && printDialogLandscapeSetting != false && sheetView.PrintInfo.Orientation == PrintOrientation.Portrait)
            {
                // The axes trade places when Landscape was requested but pd still reports
                // portrait, or when a dialog chose landscape for a Portrait sheet. For example,
                // 851 by 1101 bounds with margins of 100 all round give a rect 901 wide and 651
                // high.
                rect.Height = (float)(pageBounds.Width - (Math.Max(sheetView.PrintInfo.Margin.Left, expansionX / 2) + Math.Max(sheetView.PrintInfo.Margin.Right, expansionX / 2)));
                rect.Width = (float)(pageBounds.Height - (Math.Max(sheetView.PrintInfo.Margin.Top, expansionY / 2) + Math.Max(sheetView.PrintInfo.Margin.Bottom, expansionY / 2)));
            }
            else
            {
                // Normal case: 851 by 1101 bounds with margins of 100 give a rect 651 wide and 901
                // high.
                rect.Width = (float)(pageBounds.Width - (Math.Max(sheetView.PrintInfo.Margin.Left, expansionX / 2) + Math.Max(sheetView.PrintInfo.Margin.Right, expansionX / 2)));
                rect.Height = (float)(pageBounds.Height - (Math.Max(sheetView.PrintInfo.Margin.Top, expansionY / 2) + Math.Max(sheetView.PrintInfo.Margin.Bottom, expansionY / 2)));
            }

            if (cancelPrint)
            {
                // -1 tells StartDoc to stop after this sheet.
                return -1;
            }
            // Every layout attempt calls CalcRects, CalcRange and CalcPages in this order, using
            // the current rect and printCalcZoom. CalcPages' result says whether the layout is
            // enough, and that result decides whether the smart print rules run.
            CalcRects(g, rect, sheetView);
            CalcRange(g, sheetView);
            bool enough = CalcPages(g, sheetView);

            if (cancelPrint)
            {
                return -1;
            }

            // The rules are tried in collection order only when the plain layout is not enough.
            // The first rule that makes it enough ends the loop, and that rule's changes stay in
            // place.
            if (sheetView.PrintInfo.UseSmartPrint && enough == false)
            {

                foreach (SmartPrintRule smartPrintRule in sheetView.PrintInfo.SmartPrintRules)
                {
                    if (cancelPrint)
                    {
                        return -1;
                    }

                    // Each rule starts from not enough, so a rule that does not apply leaves the
                    // loop going.
                    enough = false;

                    //Use BestFitColumn method, If is not BestFitColumn print
                    if (smartPrintRule is BestFitColumnRule)
                    {
                        // Skipped when PrintInfo.BestFitCols is already on; otherwise the
                        // temporary useBestFitCols flag switches best-fit widths on for the retry.
                        if (!sheetView.PrintInfo.BestFitCols)
                        {
                            sheetView.PrintInfo.useBestFitCols = true;
                            CalcRects(g, rect, sheetView);
                            CalcRange(g, sheetView);
                            enough = CalcPages(g, sheetView);
                            if (!enough)
                            {
                                // ResetOption Current undoes only this rule's change. All also
                                // clears landscapeRuleOn and restores the starting zoom. None
                                // keeps the change in place for the rules that follow.
                                if (smartPrintRule.ResetOption == ResetOption.Current)
                                {
                                    sheetView.PrintInfo.useBestFitCols = false;
                                }
                                else if (smartPrintRule.ResetOption == ResetOption.All)
                                {
                                    sheetView.PrintInfo.useBestFitCols = false;
                                    landscapeRuleOn = false;
                                    printCalcZoom = (sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1;
                                }
                            }
                        }
                    }
                    else if (smartPrintRule is ScaleRule)
                    {
                        // The zoom walks down from StartFactor by Interval until a layout is
                        // enough or the zoom falls below EndFactor. For example, Start 1, End 0.5
                        // and Interval 0.25 try 1, 0.75 and 0.5; if 0.5 also fails, the zoom is
                        // 0.25 when the loop exits.
                        printCalcZoom = ((ScaleRule)smartPrintRule).StartFactor;

                        while (printCalcZoom >= ((ScaleRule)smartPrintRule).EndFactor && (enough == false))
                        {
                            CalcRects(g, rect, sheetView);
                            CalcRange(g, sheetView);
                            enough = CalcPages(g, sheetView);
                            if (!enough)
                            {
                                printCalcZoom -= ((ScaleRule)smartPrintRule).Interval;
                            }
                        }
                        if (!enough)
                        {
                            if (smartPrintRule.ResetOption == ResetOption.Current)
                            {
                                printCalcZoom = ((sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1);
                            }
                            else if (smartPrintRule.ResetOption == ResetOption.All)
                            {
                                sheetView.PrintInfo.useBestFitCols = false;
                                landscapeRuleOn = false;
                                printCalcZoom = ((sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1);
                            }
                            else
                            {
                                // With None, the zoom settles on EndFactor instead of the value
                                // one step below it that the loop left behind.
                                printCalcZoom = ((ScaleRule)smartPrintRule).EndFactor;
                            }
                        }
                    }
                    else if (smartPrintRule is LandscapeRule)
                    {
                        // Applies only when the sheet is not already set to Landscape. It turns pd
                        // to landscape and re-reads the bounds from the page settings, keeping the
                        // rect origin computed earlier.
                        if (sheetView.PrintInfo.Orientation != PrintOrientation.Landscape)
                        {
                            landscapeRuleOn = true;
                            pd.DefaultPageSettings.Landscape = true;
                            pageBounds = pd.DefaultPageSettings.Bounds;

                            // switching orientation, need to recalculate rects of sheetView
                            rect.Width = (float)(pageBounds.Width - (Math.Max(sheetView.PrintInfo.Margin.Left, expansionX / 2) + Math.Max(sheetView.PrintInfo.Margin.Right, expansionX / 2)));
                            rect.Height = (float)(pageBounds.Height - (Math.Max(sheetView.PrintInfo.Margin.Top, expansionY / 2) + Math.Max(sheetView.PrintInfo.Margin.Bottom, expansionY / 2)));

                            CalcRects(g, rect, sheetView);
                            CalcRange(g, sheetView);
                            enough = CalcPages(g, sheetView);
                        }
                        if (!enough)
                        {
                            //Reset option
                            if (smartPrintRule.ResetOption == ResetOption.Current)
                            {
                                landscapeRuleOn = false;
                            }
                            else if (smartPrintRule.ResetOption == ResetOption.All)
                            {
                                sheetView.PrintInfo.useBestFitCols = false;
                                landscapeRuleOn = false;
                                printCalcZoom = ((sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1);
                            }
                            // Every option except None returns pd to portrait and recomputes rect
                            // from the new bounds; with None the landscape page stays for the
                            // rules that follow.
                            if (smartPrintRule.ResetOption != ResetOption.None)
                            {
                                //drop orientation if necessary
                                pd.DefaultPageSettings.Landscape = false;
                                pageBounds = pd.DefaultPageSettings.Bounds;
                                // Landscape was just set to false on pd, so this branch is taken
                                // whenever the sheet asked for Landscape, and rect is then
                                // swapped.
                                if (sheetView.PrintInfo.Orientation == PrintOrientation.Landscape && !pd.DefaultPageSettings.Landscape)
                                {
                                    rect.Height = (float)(pageBounds.Width - (Math.Max(sheetView.PrintInfo.Margin.Left, expansionX / 2) + Math.Max(sheetView.PrintInfo.Margin.Right, expansionX / 2)));
                                    rect.Width = (float)(pageBounds.Height - (Math.Max(sheetView.PrintInfo.Margin.Top, expansionY / 2) + Math.Max(sheetView.PrintInfo.Margin.Bottom, expansionY / 2)));
                                }
                                else
                                {
                                    rect.Width = (float)(pageBounds.Width - (Math.Max(sheetView.PrintInfo.Margin.Left, expansionX / 2) + Math.Max(sheetView.PrintInfo.Margin.Right, expansionX / 2)));
                                    rect.Height = (float)(pageBounds.Height - (Math.Max(sheetView.PrintInfo.Margin.Top, expansionY / 2) + Math.Max(sheetView.PrintInfo.Margin.Bottom, expansionY / 2)));
                                }
                            }
                        }
                    }
                    else if (smartPrintRule is SmartPaperRule && sheetView.PrintInfo.PrintToPdf) // invalid for smart print engine using GDI+
                    {
                        // Grows the paper to fit the content instead. CalcRealRect measures the
                        // whole printed sheet at printCalcZoom, the margins are added, and the sum
                        // becomes a custom paper size. CalcPages' result is ignored, and the rule
                        // always counts as enough. For example, content of 700 by 1500 with
                        // margins of 50 gives 800 by 1600 paper in portrait.
                        RectangleF realRect = CalcRealRect(g, sheetView);

                        realRect.Width += (Math.Max(sheetView.PrintInfo.Margin.Left, expansionX / 2) + Math.Max(sheetView.PrintInfo.Margin.Right, expansionX / 2));
                        realRect.Height += (Math.Max(sheetView.PrintInfo.Margin.Top, expansionY / 2) + Math.Max(sheetView.PrintInfo.Margin.Bottom, expansionY / 2));

                        // make new paper size
                        if (pd.DefaultPageSettings.Landscape)
                        {
                            // In landscape the paper and bounds take the content height as their
                            // width; with the example above, the paper becomes 1600 by 800.
                            pd.DefaultPageSettings.PaperSize = new PaperSize("Custom", (int)realRect.Height, (int)realRect.Width);
                            pageBounds = new Rectangle(0, 0, (int)realRect.Height, (int)realRect.Width);
                        }
                        else
                        {
                            pd.DefaultPageSettings.PaperSize = new PaperSize("Custom", (int)realRect.Width, (int)realRect.Height);
                            pageBounds = new Rectangle(0, 0, (int)realRect.Width, (int)realRect.Height);
                        }

                        // The printer's copy of the page settings gets the same custom size, so
                        // both copies agree.
                        pd.PrinterSettings.DefaultPageSettings.PaperSize = pd.DefaultPageSettings.PaperSize;

                        rect.X = pageBounds.X + Math.Max(0, sheetView.PrintInfo.Margin.Left - (expansionX / 2));
                        rect.Y = pageBounds.Y + Math.Max(0, sheetView.PrintInfo.Margin.Top - (expansionY / 2));

                        // invert the sizes to print at the angle
                        if ((sheetView.PrintInfo.Orientation == PrintOrientation.Landscape) && !pd.DefaultPageSettings.Landscape ||
                        sheetView.PrintInfo.ShowPrintDialog && printDialogLandscapeSetting != false && sheetView.PrintInfo.Orientation == PrintOrientation.Portrait)
                        {
                            rect.Height = (float)(pageBounds.Width - (Math.Max(sheetView.PrintInfo.Margin.Left, expansionX / 2) + Math.Max(sheetView.PrintInfo.Margin.Right, expansionX / 2)));
                            rect.Width = (float)(pageBounds.Height - (Math.Max(sheetView.PrintInfo.Margin.Top, expansionY / 2) + Math.Max(sheetView.PrintInfo.Margin.Bottom, expansionY / 2)));
                        }
                        else
                        {
                            rect.Width = (float)(pageBounds.Width - (Math.Max(sheetView.PrintInfo.Margin.Left, expansionX / 2) + Math.Max(sheetView.PrintInfo.Margin.Right, expansionX / 2)));
                            rect.Height = (float)(pageBounds.Height - (Math.Max(sheetView.PrintInfo.Margin.Top, expansionY / 2) + Math.Max(sheetView.PrintInfo.Margin.Bottom, expansionY / 2)));
                        }

                        CalcRects(g, rect, sheetView);
                        CalcRange(g, sheetView);
                        CalcPages(g, sheetView);
                        enough = true;
                    }

                    if (enough == true)
                    {
                        break;
                    }
                }

                if (cancelPrint)
                {
                    return -1;
                }

                // When no rule reached enough, every rule effect is dropped: best fit goes off,
                // the zoom returns to the sheet's factor, and landscape is undone if a rule turned
                // it on. A final plain layout is then computed so that pages still exist.
                if (!enough)
                {
                    sheetView.PrintInfo.useBestFitCols = false;
                    printCalcZoom = sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : 1;
                    if (sheetView.PrintInfo.Orientation != PrintOrientation.Landscape)
                    {
                        if (landscapeRuleOn == true)
                        {
                            landscapeRuleOn = false;
                            pd.DefaultPageSettings.Landscape = false;
                            pageBounds = pd.DefaultPageSettings.Bounds;
                            if (sheetView.PrintInfo.Orientation == PrintOrientation.Landscape && !pd.DefaultPageSettings.Landscape)
                            {
                                rect.Height = (float)(pageBounds.Width - (Math.Max(sheetView.PrintInfo.Margin.Left, expansionX / 2) + Math.Max(sheetView.PrintInfo.Margin.Right, expansionX / 2)));
                                rect.Width = (float)(pageBounds.Height - (Math.Max(sheetView.PrintInfo.Margin.Top, expansionY / 2) + Math.Max(sheetView.PrintInfo.Margin.Bottom, expansionY / 2)));
                            }
                            else
                            {
                                rect.Width = (float)(pageBounds.Width - (Math.Max(sheetView.PrintInfo.Margin.Left, expansionX / 2) + Math.Max(sheetView.PrintInfo.Margin.Right, expansionX / 2)));
                                rect.Height = (float)(pageBounds.Height - (Math.Max(sheetView.PrintInfo.Margin.Top, expansionY / 2) + Math.Max(sheetView.PrintInfo.Margin.Bottom, expansionY / 2)));
                            }
                        }
                    }
                    CalcRects(g, rect, sheetView);
                    CalcRange(g, sheetView);
                    enough = CalcPages(g, sheetView);
                }
            }

            // When notes print at the end, PrintSheetNotes is called with true and no target
            // graphics. The count it leaves in notePages is added to the total. For PDF output the
            // page cursor is saved and restored around the call, and the count is kept in
            // notePageCount, which later sets hasMoreNotes.
            if (bCalc && sheetView.PrintInfo.PrintNotes == PrintNotes.AtEnd)
            {
                int pg = 0;

                if (sheetView.PrintInfo.PrintToPdf)
                {
                    if (bCalc)
                    {
                        pg = sheetView.PrintInfo.page;
                    }
                }

                PrintSheetNotes(g, sheetView, true, null);

                totalPages += sheetView.PrintInfo.notePages;
                hasMoreNotes = false;
                printNoteRow = 0;
                printNoteCol = 0;

                if (sheetView.PrintInfo.PrintToPdf)
                {
                    if (bCalc)
                    {
                        sheetView.PrintInfo.page = pg;
                        sheetView.PrintInfo.notePageCount = sheetView.PrintInfo.notePages;
                    }

                }
                // After this, only notePageCount keeps the note count.
                sheetView.PrintInfo.notePages = 0;
            }

            // Swaps the zooms. For example, with ZoomFactor 0 and a ScaleRule that settled at
            // 0.75, ZoomFactor becomes 0.75 for printing and printCalcZoom holds 1. ppd_EndPrint
            // writes that 1 back, so a factor of 0 returns as 1.
            float cachedPrintCalcZoom = ((sheetView.PrintInfo.ZoomFactor) != 0 ? sheetView.PrintInfo.ZoomFactor : 1);
            sheetView.PrintInfo.ZoomFactor = printCalcZoom;
            printCalcZoom = cachedPrintCalcZoom;

            if (cancelPrint)
            {
                return -1;
            }

            // The measurement graphics is no longer needed once layout and note counting are done.
            g.Dispose();

            if (sheetView.PrintInfo.pageLayoutModel != null)
            {
                totalPages += sheetView.PrintInfo.pageLayoutModel.Count;
            }

            if (bCalc)
            {
                // Collects each distinct column start and row start among the laid-out pages in
                // first-seen order, then drops the first of each, which belongs to the first page.
                // For example, pages starting at (row 0, col 0), (0, 10), (40, 0) and (40, 10)
                // give column breaks [10] and row breaks [40].
                ArrayList rowPages = new ArrayList();
                ArrayList colPages = new ArrayList();

                for (int i = 0; i < sheetView.PrintInfo.pageLayoutModel.Count; i++)
                {
                    int clPg = sheetView.PrintInfo.pageLayoutModel[i].ColumnStart;
                    int roPg = sheetView.PrintInfo.pageLayoutModel[i].RowStart;
                    if (!colPages.Contains(clPg))
                    {
                        colPages.Add(clPg);
                    }
                    if (!rowPages.Contains(roPg))
                    {
                        rowPages.Add(roPg);
                    }
                }

                if (colPages.Count > 0)
                {
                    colPages.RemoveAt(0);
                }

                if (rowPages.Count > 0)
                {
                    rowPages.RemoveAt(0);
                }

                rowPageBreaks = (int[])rowPages.ToArray(typeof(int));
                columnPageBreaks = (int[])colPages.ToArray(typeof(int));
            }

            return totalPages;
        }

        /// <summary>
        /// Raises the spread's print background event with the sheet rectangle and page number. The
        /// graphics state is saved before and restored after, so a handler's changes to transforms
        /// or clipping do not carry into later drawing.
        /// </summary>
        internal void FirePrintBackground(Graphics g, Rectangle sheetRectangle, int pageNum)
        {
            PrintBackgroundEventArgs e = new PrintBackgroundEventArgs(spread, g, sheetRectangle, pageNum);
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            spread.OnPrintBackground(e);
            g.Restore(state);
        }

        /// <summary>
        /// The event arguments start with the current abort value, and whatever Abort the handlers
        /// leave is copied back to the caller's variable.
        /// </summary>
        internal void FirePrintAbort(ref bool abort)
        {
            PrintAbortEventArgs e = new PrintAbortEventArgs(spread, abort);
            spread.OnPrintAbort(e);
            abort = e.Abort;
        }

        /// <summary>
        /// Puts the sheet back when printing ends. The page cursor goes to 0 and ZoomFactor to the
        /// value saved in printCalcZoom; best fit goes off. Cached rectangles, frozen sizes,
        /// ranges, offsets, note state and page breaks are cleared, title pixel heights are set to
        /// -1, and cancelPrint is cleared.
        /// </summary>
        private void ppd_EndPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            SheetView sv = Sheets[printSheet];

            sv.PrintInfo.page = 0;
            sv.PrintInfo.ZoomFactor = printCalcZoom;
            sv.PrintInfo.useBestFitCols = false;
            sv.PrintInfo.colHeadRect = new RectangleF(0, 0, 0, 0);
            sv.PrintInfo.rowHeadRect = new RectangleF(0, 0, 0, 0);
            sv.PrintInfo.viewRect = new RectangleF(0, 0, 0, 0);
            sv.PrintInfo.headRect = new RectangleF(0, 0, 0, 0);
            sv.PrintInfo.footRect = new RectangleF(0, 0, 0, 0);
            sv.PrintInfo.cornerRect = new RectangleF(0, 0, 0, 0);
            sv.PrintInfo.frozenHeight = 0;
            sv.PrintInfo.frozenWidth = 0;
            sv.PrintInfo.frozenX = 0;
            sv.PrintInfo.frozenY = 0;
            sv.PrintInfo.col1 = 0;
            sv.PrintInfo.row1 = 0;
            sv.PrintInfo.col2 = 0;
            sv.PrintInfo.row2 = 0;
            sv.PrintInfo.tempcol1 = 0;
            sv.PrintInfo.temprow1 = 0;
            sv.PrintInfo.notePages = 0;
            sv.PrintInfo.notePageCount = 0;
            hasMoreNotes = false;
            printNoteRow = 0;
            printNoteCol = 0;
            sv.PrintInfo.offsetX = 0;
            sv.PrintInfo.offsetY = 0;
            columnPageBreaks = null;
            rowPageBreaks = null;
            sv.TitleInfo.PixelHeight = -1;
            sv.RalraNo.TitleInfo.PixelHeight = -1;
            cancelPrint = false;
        }

        /// <summary>
        /// Prints one page per call: a cell page while the page cursor is inside the layout model,
        /// otherwise a note page while notes remain. After the abort event it sets HasMorePages.
        /// </summary>
        private void ppd_PrintPage(object sender, PdfPrintPageEventArgs e)
        {
            if (printSheet == -1)
            {
                e.HasMorePages = false;
                return;
            }

            SheetView sv = Sheets[printSheet];

            if (sv.PrintInfo.page < sv.PrintInfo.pageLayoutModel.Count)
            {
                PrintPdfPage(e.Graphics, sv);
            }
            else if ((sv.PrintInfo.PrintNotes == PrintNotes.AtEnd) && hasMoreNotes)
            {
                // Notes are measured with the PDF library's internal GDI+ graphics and drawn on
                // the PDF page; the return value says whether more note pages follow.
                hasMoreNotes = PrintSheetNotes(FarPoint.PDF.PaintHelper.InternalGDIPlusGraphics, sv, false, e.Graphics);
            }

            FirePrintAbort(ref cancelPrint);

            // Cell pages end on a cancel, at the end of the layout, or when a page range reaches
            // PageEnd. Printing still continues into note pages if some remain and no cancel was
            // requested.
            if (cancelPrint || sv.PrintInfo.page >= sv.PrintInfo.pageLayoutModel.Count ||
                (sv.PrintInfo.PrintType == PrintType.PageRange && sv.PrintInfo.page == sv.PrintInfo.PageEnd))
            {
                if ((sv.PrintInfo.PrintNotes == PrintNotes.AtEnd) && hasMoreNotes && !cancelPrint)
                {
                    e.HasMorePages = true;
                    return;
                }

                e.HasMorePages = false;
            }
            else
            {
                e.HasMorePages = true;
            }
        }

        /// <summary>
        /// Sets hasMoreNotes again from notePageCount when printing starts, so the notes counted
        /// during layout print after the cell pages.
        /// </summary>
        private void ppd_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            if (Sheets[printSheet].PrintInfo.notePageCount > 0)
            {
                hasMoreNotes = true;
            }
        }

        /// <summary>
        /// Measures the size the sheet would take printed on one page at printCalcZoom, without
        /// margins. Height sums the header and footer (each plus its margin when present), the
        /// title, visible column header rows, frozen rows, the row range and visible column footer
        /// rows. Width sums visible row header columns, frozen columns and the column range.
        /// </summary>
        private RectangleF CalcRealRect(Graphics g, SheetView sheetView)
        {
            // X and Y stay 0; only Width and Height grow.
            RectangleF sView = Rectangle.Empty;
            sView.X = 0;
            sView.Y = 0;

            // header
            sView.Height += PrintHeaderFooter(g, sheetView.PrintInfo.Header, sheetView.PrintInfo.headRect,
                GetFontFromFontInfo(null, null), 0, 0, 100, true,
                sheetView.PrintInfo.Images, sheetView.PrintInfo.Colors, null)
                + (sheetView.PrintInfo.Header == null ? 0 : sheetView.PrintInfo.Margin.Header);
            // footer
            sView.Height += PrintHeaderFooter(g, sheetView.PrintInfo.Footer, sheetView.PrintInfo.footRect,
                GetFontFromFontInfo(null, null), 0, 0, 100, true,
                sheetView.PrintInfo.Images, sheetView.PrintInfo.Colors, null)
                + (sheetView.PrintInfo.Footer == null ? 0 : sheetView.PrintInfo.Margin.Footer);

            sView.Height += this.GetTitleHeight(sheetView);

            if (sheetView.PrintInfo.GetColumnHeaderPrinted(sheetView.ColumnHeaderVisible))
            {
                for (int i = 0; i < sheetView.ColumnHeaderRowCount; i++)
                {
                    // Header and footer rows add their unrounded size times zoom, while the frozen
                    // and range rows and columns below are each rounded by Convert.ToInt32. For
                    // example, 65 at zoom 0.75 adds 49, and 10 at zoom 0.25 adds 2, because halves
                    // round to even.
                    float heightColumnHeader = (sheetView.ColumnHeaderRowAxisModel.GetVisible(i) ? sheetView.ColumnHeaderRowAxisModel.GetSize(i) : 0)
                        * printCalcZoom;
                    sView.Height += heightColumnHeader;
                }
            }

            if (sheetView.PrintInfo.GetRowHeaderPrinted(sheetView.RowHeaderVisible))
            {
                for (int i = 0; i < sheetView.RowHeaderColumnCount; i++)
                {
                    float widthRowHeader = (sheetView.RowHeaderColumnAxisModel.GetVisible(i) ? sheetView.RowHeaderColumnAxisModel.GetSize(i) : 0)
                        * printCalcZoom;
                    sView.Width += widthRowHeader;
                }
            }

            // Frozen counts are capped by the sheet size; for example, 5 frozen columns in a
            // 3-column sheet count as 3.
            int frozenColPrint = Math.Min(sheetView.FrozenColumnCount, sheetView.ColumnCount);
            int frozenRowPrint = Math.Min(sheetView.FrozenRowCount, sheetView.RowCount);

            if (frozenColPrint > 0)
            {
                float frozenWidth = 0;

                for (int i = 0; i < frozenColPrint; i++)
                {
                    // Best-fit width applies when either BestFitCols or the temporary
                    // useBestFitCols from a BestFitColumnRule is on; rows use BestFitRows alone.
                    if (sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols)
                    {
                        frozenWidth += Convert.ToInt32(sheetView.GetColumnVisible(i) ? GetPreferredPrintColumnWidth(sheetView, g, i) * printCalcZoom : 0);
                    }
                    else
                    {
                        frozenWidth += Convert.ToInt32(sheetView.GetColumnVisible(i) ? sheetView.ColumnAxisModel.GetSize(i) * printCalcZoom : 0);
                    }
                }

                sView.Width += frozenWidth;
            }

            if (frozenRowPrint > 0)
            {
                float frozenHeight = 0;

                for (int i = 0; i < frozenRowPrint; i++)
                {
                    if (sheetView.PrintInfo.BestFitRows)
                    {
                        frozenHeight += Convert.ToInt32(sheetView.GetRowVisible(i) ? GetPreferredPrintRowHeight(sheetView, g, i) * printCalcZoom : 0);
                    }
                    else
                    {
                        frozenHeight += Convert.ToInt32(sheetView.GetRowVisible(i) ? sheetView.RowAxisModel.GetSize(i) * printCalcZoom : 0);
                    }
                }

                sView.Height += frozenHeight;
            }

            // not using sheetView.PrintInfo.Range to calculate smart print range
            // because we don't know the base start
            CalcRange(g, sheetView);

            // CalcRange has just set col1..col2 and row1..row2; both loops sum these inclusive
            // ranges, and hidden rows and columns add 0.
            for (int i = sheetView.PrintInfo.col1; i <= sheetView.PrintInfo.col2; i++)
            {
                if (sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols)
                {
                    sView.Width += Convert.ToInt32(sheetView.GetColumnVisible(i) ? GetPreferredPrintColumnWidth(sheetView, g, i) * printCalcZoom : 0);
                }
                else
                {
                    sView.Width += Convert.ToInt32(sheetView.GetColumnVisible(i) ? sheetView.ColumnAxisModel.GetSize(i) * printCalcZoom : 0);
                }
            }

            for (int i = sheetView.PrintInfo.row1; i <= sheetView.PrintInfo.row2; i++)
            {
                if (sheetView.PrintInfo.BestFitRows)
                {
                    sView.Height += Convert.ToInt32(sheetView.GetRowVisible(i) ? GetPreferredPrintRowHeight(sheetView, g, i) * printCalcZoom : 0);
                }
                else
                {
                    sView.Height += Convert.ToInt32(sheetView.GetRowVisible(i) ? sheetView.RowAxisModel.GetSize(i) * printCalcZoom : 0);
                }
            }

            // A printed border adds 2 units on each axis.
            if (sheetView.PrintInfo.ShowBorder)
            {
                sView.Width += 2;
                sView.Height += 2;
            }

            if (sheetView.PrintInfo.GetColumnFooterPrinted(sheetView.ColumnFooterVisible))
            {
                for (int i = 0; i < sheetView.ColumnFooterRowCount; i++)
                {
                    float heightColumnFooter = (sheetView.ColumnFooterRowAxisModel.GetVisible(i) ? sheetView.ColumnFooterRowAxisModel.GetSize(i) : 0)
                        * printCalcZoom;
                    sView.Height += heightColumnFooter;
                }
            }

            // The result is the content size SmartPaperRule uses before margins are added.
            return sView;
        }
    }
}
