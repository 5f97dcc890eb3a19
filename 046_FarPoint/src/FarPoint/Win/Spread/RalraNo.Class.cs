/*
 * Lays out and then prints, previews or renders one page of a set of sheets. Print settings are
 * cloned once into the shared PageState, each sheet's own PrintInfo is saved, and the
 * PrintDocument is set up from the shared settings, optionally through a PrintDialog. A
 * measurement Graphics comes from the dialog, the caller, a bitmap or a fallback control. For each
 * sheet the code then runs PrintSheetPage or LayoutPrintPage passes, including smart print rules,
 * and adds up page counts. Afterwards it shows a preview dialog, calls doc.Print, or draws one
 * page onto the caller's graphics, and a finally block restores the saved per-sheet and printing
 * state.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Threading;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using GrapeCity.Spreadsheet.Data;
using FarPoint.Win;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;


namespace FarPoint.Win.Spread
{
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        #region printing
        /// <summary>
        /// Lays out the sheets in sheetIndices, or only sheetIndex when that is null, then prints
        /// or previews them through doc. With no doc it draws the page numbered pageNoInBand onto
        /// gr. It returns the laid-out page count plus any notes pages counted during progress
        /// layout. It returns 0 when no printer is installed and no PDF is being written, and -1
        /// when a cancellation check fires. sheetIndices must hold at least one entry, because
        /// sheetIndices[0] is read without a length check.
        /// </summary>
        private int PrintSheetRange(int sheetIndex, bool showProgress, PrintDocument doc, Rectangle defaultBounds, int[] sheetIndices = null, System.Drawing.Graphics gr = null, int pageNoInBand = -1)
        {
            // Every printer-specific branch below keys on this flag. When it is false, the
            // caller-supplied gr and defaultBounds take the place of the document's printer and
            // page settings.
            bool searchingForPrinter = doc != null;
            // The incoming IsPrinting value is kept so the finally block can put it back. A nested
            // call made while printing therefore ends with the flag still true.
            bool prevPrintLock = this.IsPrinting;
            this.IsPrinting = true;

            // The main PrintInfo is cloned only while PageState.PrintInfo is empty, so later calls reuse
            // the same clone, including page ranges written into it by an earlier dialog.
            if (this.PageState.PrintInfo == null)
            {
                // The clone is taken from sheetIndex's PrintInfo. Later edits, such as dialog page
                // ranges or preview paper choices, are made on this shared copy and not on the
                // sheet's own settings.
                this.PageState.PrintInfo = (PrintInfo)this.Sheets[sheetIndex].PrintInfo.Clone();
            }
            PrintInfo mainSheetInfo = this.PageState.PrintInfo;

            // A PageState.CurrentPageIndex value other than -2 means a page range was stored earlier, for
            // example from the dialog's SomePages branch below. That range is forced back onto the
            // main settings as a PageRange print.
            if (this.PageState.CurrentPageIndex != -2)
            {
                mainSheetInfo.PageStart = this.PageState.CurrentPageIndex;
                mainSheetInfo.PageEnd = this.PageState.CurrentSheetIndex;
                mainSheetInfo.PrintType = PrintType.PageRange;
            }

            if (sheetIndices == null)
            {
                // With no explicit list, only the requested sheet is laid out, so sheetCount is 1
                // and sheetIndices[0] equals sheetIndex.
                sheetIndices = new int[] { sheetIndex };
            }
            int sheetCount = sheetIndices.Length;

            int index;
            int num2;
            // Each sheet's PrintInfo is saved before any changes are made. The selection ranges,
            // frozen-area overrides and smart print flags written during layout are undone by the
            // matching RestorePrintInfo loop in finally.
            for (index = 0; index < sheetCount; index++)
            {
                num2 = sheetIndices[index];
                this.Sheets[num2].SavePrintInfo();
            }

            try
            {
                if ((this.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
                {
                    this.spreadView.CreateCellTypes();
                }

                // The printer check is skipped while a PDF is written. Otherwise an empty
                // installed-printer list raises a localized error through the error event and
                // returns 0. That return still runs the finally block.
                if (!this.IsWritingPdf && PrinterSettings.InstalledPrinters != null && PrinterSettings.InstalledPrinters.Count == 0)
                {
                    string Message = SpreadResources.ResourceStrings2.GetString("RalraNo.NoPrinterInstalled");
                    this.RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, Message, new Exception(Message), false);
                    return 0;
                }

                int firstSheetIdx = sheetIndices[0];

                // Counts notes pages produced by the progress-layout notes pass. num8 is added to
                // it at the end to form the return value.
                int printSheetCount = 0;

                bool pdfAllPages = true;
                pdfAllPages = !this.IsWritingPdf;

                // Holds the result of the print message box event. True means the handler asked to
                // cancel.
                bool flag3 = false;

                Rectangle printerDefBounds = new Rectangle(0, 0, 0, 0);

                // The cancel flag and page cursor are reset before layout so that a cancellation
                // left from an earlier job does not stop this one at the first check.
                this.IsPrintCancelled = false;
                bool useEmbededPaperSizeSetting = false;
                this.PrintSheetCount = sheetCount;
                this.PageSheetIndexes = sheetIndices;
                this.CurrentPrintPage = 0;
                // For an entire-workbook print the starting sheet is sheetIndex when
                // FirstPrintSheet is -1, and otherwise sheet 0. For other print areas it is the
                // first entry of the list. For example, sheetIndices {3, 5} starts at sheet 3.
                if (this.printArea == PrintArea.EntireWorkbook)
                {
                    this.printSheetIndex = this.FirstPrintSheet == -1 ? sheetIndex : 0;
                }
                else
                {
                    this.printSheetIndex = this.PageSheetIndexes[this.CurrentPrintPage];
                }

                // The sheet index is stored in cachedActiveRow, and that value is what is passed
                // to the first RaisePrintMessageBox call below.
                this.cachedActiveRow = sheetIndex;
                if (mainSheetInfo.Preview)
                {
                    // A preview records the sheet it was requested for.
                    this.requestedPrintSheet = sheetIndex;
                    pdfAllPages = false;
                }

                // graphics and g are filled from one of three sources: the print dialog's printer,
                // the caller's gr, or the fallback block further down.
                Graphics graphics = null;
                GrapeCity.Native.WindowsGraphics g = null;
                bool defLandscape = false;
                // Stays true unless a print dialog is shown and dismissed. When no dialog appears,
                // printing proceeds as if it had been accepted.
                bool showPrintDialog = true;
                if (searchingForPrinter)
                {
                    // The standard controller prints without a status window. For a preview it is
                    // replaced by a PreviewPrintController before the dialog opens.
                    doc.PrintController = new StandardPrintController();
                    doc.DocumentName = mainSheetInfo.JobName;
                    // Reading SupportsColor queries the printer and can throw. In that case the
                    // color choice falls back to the no-printer setting for PDF output, or to
                    // color for everything else.
                    try
                    {
                        if (doc.PrinterSettings.SupportsColor)
                            doc.DefaultPageSettings.Color = mainSheetInfo.ShowColor;
                    }
                    catch
                    {
                        if (mainSheetInfo.PrintToPdf)
                            doc.DefaultPageSettings.Color = mainSheetInfo.NoPrinterSetting.SupportColor;
                        else
                            doc.DefaultPageSettings.Color = true;
                    }
                    // The document's current paper size and source are stored before the main
                    // settings overwrite them below.
                    this.PageState.PaperSize = doc.DefaultPageSettings.PaperSize;
                    this.PageState.PaperSource = doc.DefaultPageSettings.PaperSource;
                    // Duplex and collation are written both to the page settings' printer settings
                    // and to the document's printer settings. The two may be separate objects, so
                    // both are kept in agreement.
                    doc.DefaultPageSettings.PrinterSettings.Duplex = mainSheetInfo.Duplex;
                    doc.PrinterSettings.Duplex = mainSheetInfo.Duplex;
                    doc.PrinterSettings.Copies = mainSheetInfo.Copies;
                    doc.DefaultPageSettings.PrinterSettings.Collate = mainSheetInfo.Collated;
                    doc.PrinterSettings.Collate = mainSheetInfo.Collated;
                    doc.DefaultPageSettings.PaperSize = mainSheetInfo.PaperSize;
                    doc.DefaultPageSettings.PaperSource = mainSheetInfo.PaperSource;
                    doc.PrinterSettings.DefaultPageSettings.PaperSource = mainSheetInfo.PaperSource;
                    doc.PrinterSettings.DefaultPageSettings.PaperSize = mainSheetInfo.PaperSize;
                    doc.PrinterSettings.DefaultPageSettings.Color = mainSheetInfo.ShowColor;
                    // The printer's default orientation is captured before being overwritten. It
                    // decides Auto orientation here and in the per-sheet loop, and it is restored
                    // by a reset LandscapeRule. The value is also stored as
                    // PageState.IsCustomPaper.
                    defLandscape = doc.DefaultPageSettings.Landscape;
                    this.PageState.IsCustomPaper = defLandscape;
                    // Landscape is used when the setting is Landscape, or when it is Auto and the
                    // printer default is landscape. Portrait and Auto with a portrait default give
                    // portrait.
                    doc.DefaultPageSettings.Landscape = mainSheetInfo.Orientation == PrintOrientation.Landscape || (mainSheetInfo.Orientation == PrintOrientation.Auto && defLandscape);

                    // Editing is switched off only for a real print that is not re-entered from an
                    // open preview. The finally block switches it back on when no preview holds
                    // the control.
                    if (!mainSheetInfo.Preview && !this.KeepPrintDocument)
                        this.allowEditing = false;
                    // A named printer is selected only when it exactly matches an installed
                    // printer name (case-sensitive string.Compare) and differs from the current
                    // one. An unknown name leaves the current printer unchanged.
                    if (mainSheetInfo.Printer != null && mainSheetInfo.Printer.Length != 0)
                    {
                        for (int j = 0; j < PrinterSettings.InstalledPrinters.Count; j++)
                        {
                            if (string.Compare(PrinterSettings.InstalledPrinters[j], mainSheetInfo.Printer) == 0
                                && doc.PrinterSettings.PrinterName != mainSheetInfo.Printer)
                            {
                                doc.PrinterSettings.PrinterName = mainSheetInfo.Printer;
                                break;
                            }
                        }
                    }
                    else if (doc.PrinterSettings.PrinterName != mainSheetInfo.Printer)
                    {
                        // With no printer named, the document takes the printer name held by its
                        // default page settings.
                        doc.PrinterSettings.PrinterName = doc.DefaultPageSettings.PrinterSettings.PrinterName;
                    }

                    // The dialog is shown only when requested, not during progress layout, and not
                    // while suppressPrintDialog suppresses it. For a preview it is shown only when re-entered from
                    // an existing preview that is not the enhanced one.
                    if (mainSheetInfo.ShowPrintDialog && (!mainSheetInfo.Preview || this.KeepPrintDocument) && !showProgress
                        && (!this.KeepPrintDocument || !mainSheetInfo.EnhancePreview) && !this.suppressPrintDialog)
                    {
                        // The dialog allows selection and page ranges over pages 1 to 9999. A
                        // PageStart or PageEnd of -1 maps to the open end. For example, PageStart
                        // -1 and PageEnd 5 preset the range 1 to 5.
                        PrintDialog printDialog = new PrintDialog();
                        printDialog.Document = doc;
                        printDialog.AllowPrintToFile = false;
                        printDialog.AllowSelection = true;
                        printDialog.ShowNetwork = true;
                        printDialog.AllowSomePages = true;
                        printDialog.PrinterSettings.MaximumPage = 9999;
                        printDialog.PrinterSettings.MinimumPage = 1;
                        printDialog.PrinterSettings.FromPage = (mainSheetInfo.PageStart == -1) ? 1 : mainSheetInfo.PageStart;
                        printDialog.PrinterSettings.ToPage = (mainSheetInfo.PageEnd == -1) ? 9999 : mainSheetInfo.PageEnd;

                        // A landscape state left in PageState.SheetVisibility by an earlier pass
                        // seeds the dialog's orientation. The length check guards against an array
                        // built for fewer positions.
                        if (this.PageState.SheetVisibility != null && this.PageState.SheetVisibility.Length > sheetIndex)
                        {
                            printDialog.Document.DefaultPageSettings.Landscape = this.PageState.SheetVisibility[sheetIndex];
                        }

                        // When re-entered from an open preview, the dialog is owned by that
                        // preview window so it appears over it instead of over the control.
                        if (this.KeepPrintDocument)
                        {
                            showPrintDialog = printDialog.ShowDialog(this.printPreviewDialog) == DialogResult.OK;
                        }
                        else
                        {
                            showPrintDialog = printDialog.ShowDialog(this) == DialogResult.OK;
                        }

                        // A cancelled dialog over an open preview clears IsLayoutSuspended2. This
                        // lets the finally block re-enable editing.
                        if (!showPrintDialog && this.KeepPrintDocument)
                        {
                            IsLayoutSuspended2 = false;
                        }

                        // The measurement graphics and bounds are taken from the dialog's printer
                        // even when the dialog was cancelled. graphics is then non-null, so the
                        // fallback block below is skipped.
                        graphics = printDialog.Document.PrinterSettings.CreateMeasurementGraphics();
                        PageSettings pageSettings = printDialog.Document.DefaultPageSettings;
                        printerDefBounds = pageSettings.Bounds;
                        g = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 96);

                        // Setting OverrideVisible makes the per-sheet loop use the dialog's
                        // orientation and paper for every sheet instead of each sheet's own
                        // Orientation setting.
                        this.PageState.OverrideVisible = pageSettings.Landscape;
                        this.PageState.DefaultPaperSize = pageSettings.PaperSize;
                        this.PageState.DefaultPaperSource = pageSettings.PaperSource;

                        PrinterSettings pSettings = printDialog.Document.PrinterSettings;
                        // For Selection, each listed sheet's first selection becomes an inclusive
                        // cell range. For example, Column 2 with ColumnCount 3 gives ColStart 2
                        // and ColEnd 4. Sheets with no selection keep their settings. The range is
                        // then reset to AllPages so every page of the restricted area prints.
                        if (pSettings.PrintRange == PrintRange.Selection)
                        {
                            for (int idx = 0; idx < sheetCount; idx++)
                            {
                                int i = sheetIndices[idx];
                                SheetView sheetView = this.Sheets[i];
                                CellRange cellRange = sheetView.GetSelection(0);
                                if (cellRange != null)
                                {
                                    sheetView.PrintInfo.PrintType = PrintType.CellRange;
                                    sheetView.PrintInfo.ColStart = cellRange.Column;
                                    sheetView.PrintInfo.ColEnd = cellRange.Column + cellRange.ColumnCount - 1;
                                    sheetView.PrintInfo.RowStart = cellRange.Row;
                                    sheetView.PrintInfo.RowEnd = cellRange.Row + cellRange.RowCount - 1;
                                }
                            }

                            printDialog.PrinterSettings.PrintRange = PrintRange.AllPages;
                        }
                        else
                        {
                            if (pSettings.PrintRange == PrintRange.SomePages)
                            {
                                // SomePages is stored both on the main settings and in
                                // PageState.CurrentPageIndex and CurrentSheetIndex, so a later call reapplies it through the
                                // check at the top.
                                mainSheetInfo.PageStart = this.PageState.CurrentPageIndex = pSettings.FromPage;
                                mainSheetInfo.PageEnd = this.PageState.CurrentSheetIndex = pSettings.ToPage;
                                mainSheetInfo.PrintType = PrintType.PageRange;
                            }
                        }
                    }
                }
                else
                {
                    // Without a document, the caller's graphics and bounds are used directly. If
                    // gr is null, graphics stays null and the block below provides one.
                    graphics = gr;
                    g = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 96);
                    printerDefBounds = defaultBounds;
                }
                // graphics is still null when a document was given but no dialog was shown, or
                // when no gr was supplied.
                if (graphics == null)
                {
                    try
                    {
                        // PDF output, or a PDF preview, measures against a bitmap the size of the
                        // no-printer bounds at 96 DPI instead of a real printer.
                        if (this.IsWritingPdf || (mainSheetInfo.Preview && mainSheetInfo.PrintToPdf))
                        {
                            Bitmap img;
                            try
                            {
                                img = new Bitmap(mainSheetInfo.NoPrinterSetting.Bounds.Width, mainSheetInfo.NoPrinterSetting.Bounds.Height);
                            }
                            catch
                            {
                                throw;
                            }
                            img.SetResolution(96f, 96f);
                            graphics = Graphics.FromImage(img);
                            img.Dispose();
                        }
                        else
                        {
                            // Otherwise text is measured against the selected printer, using the
                            // page settings configured above.
                            graphics = doc.PrinterSettings.CreateMeasurementGraphics(doc.DefaultPageSettings);
                        }

                        printerDefBounds = doc.DefaultPageSettings.Bounds;
                    }
                    catch (InvalidPrinterException)
                    {
                        // An invalid printer keeps any bounds already found and only falls back to
                        // the no-printer bounds when none were found. A temporary off-screen
                        // control supplies the graphics and is disposed right away.
                        if (printerDefBounds.IsEmpty)
                            printerDefBounds = mainSheetInfo.NoPrinterSetting.Bounds;
                        Control control = new Control("", -900, -1200, 850, 1100);
                        graphics = control.CreateGraphics();
                        control.Dispose();
                    }
                    catch
                    {
                        // Any other failure uses the same temporary-control graphics but forces
                        // bounds of 850 by 1100, whatever was found earlier.
                        Control control = new Control("", -900, -1200, 850, 1100);
                        graphics = control.CreateGraphics();
                        control.Dispose();
                        control = null;
                        printerDefBounds = new Rectangle(0, 0, 850, 1100);
                    }
                    g = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 96);
                }

                // The printer's default bounds are the starting point. They are re-read for each
                // sheet after its orientation and paper are applied.
                Rectangle finalBounds = printerDefBounds;
                // The print message event is raised only outside progress layout, or while writing
                // a PDF, and not when skipAbortMessage is set. A cancel from the handler raises
                // the cancelled event but does not return here; the later IsPrintCancelled checks
                // decide whether layout stops.
                if (!showProgress || this.IsWritingPdf)
                {
                    if (!this.skipAbortMessage)
                    {
                        flag3 = this.RaisePrintMessageBox(ActiveView, mainSheetInfo.AbortMessage, this.cachedActiveRow, true, mainSheetInfo.Preview && !this.KeepPrintDocument);
                        if (!flag3 && mainSheetInfo.AbortMessage != null && mainSheetInfo.AbortMessage.Length > 0 && showPrintDialog)
                        {
                            // The abort dialog runs on its own high-priority thread so it can be
                            // shown while layout continues on this thread. It appears only for a
                            // non-empty abort message and an accepted or absent dialog.
                            Thread t = new Thread(new ThreadStart(this.ShowAbortDialog));
                            t.Priority = ThreadPriority.Highest;
                            t.Start();
                        }
                        else if (flag3)
                        {
                            this.RaisePrintCancelled(ActiveView);
                        }
                    }
                }

                int pdfPageCount;
                int shouldSkippedCount;
                if (searchingForPrinter)
                {
                    // ApplyPrintMargins produces two counts that are later stored on each sheet as
                    // PageColumnCount and PageRowCount. Without a document both are 0.
                    this.ApplyPrintMargins(doc.DefaultPageSettings, mainSheetInfo, out pdfPageCount, out shouldSkippedCount);
                }
                else
                {
                    pdfPageCount = shouldSkippedCount = 0;
                }

                // num8 totals the pages laid out across sheets, taken from each printSession. num9
                // totals notes pages from the non-progress notes pass. Their sum seeds totalPages
                // for later sheets whose first-page number is -4105. For example, a first sheet
                // with 3 pages and 1 notes page gives the next such sheet a totalPages of 4.
                int num8 = 0;
                int num9 = 0;
                // One painter is shared by every sheet. It is built from the first listed sheet,
                // and its source sheet, zoom, grayscale and diagonal settings are replaced at the
                // start of each sheet's pass.
                SpreadCellPainter workbook = new SpreadCellPainter(g, graphics, this.Sheets[sheetIndices[0]], true, null, true);
                workbook.RightToLeft = this.RightToLeft == RightToLeft.Yes;
                // The header/footer margin alignment is read once from sheetIndex and applied to
                // every sheet in the list.
                bool alignMarginsHeaderFooter = Sheets[sheetIndex].Worksheet.PageSetup.AlignMarginsHeaderFooter;

                // PageState.SheetVisibility holds the chosen landscape state for each position in sheetIndices,
                // not for each sheet index.
                this.PageState.SheetVisibility = new bool[sheetCount];
                // The zoom override is saved because each sheet's pass overwrites it. It is
                // restored after the loop.
                float num11 = this.printZoomOverride;
                bool excelCompatiblePrinting = this.Features.ExcelCompatiblePrinting;
                for (int i = 0; i < sheetCount; i++)
                {
                    int idx = sheetIndices[i];
                    SheetView sheetView1 = this.Sheets[idx];

                    // Each sheet receives the shared main settings before it is laid out, so
                    // dialog choices such as copies or page range reach every listed sheet.
                    this.CopyPrintSettings(sheetView1, mainSheetInfo);

                    // Only sheets whose first page number is the value -4105 continue numbering
                    // from earlier sheets. Every other sheet starts its total at 0.
                    sheetView1.PrintInfo.totalPages = (sheetView1.PrintInfo.FirstPageNumberInteral == -4105) ? num8 + num9 : 0;

                    finalBounds = printerDefBounds;
                    bool isLandscap;
                    // The dialog's orientation and paper take precedence when a dialog was shown.
                    // Without one, a sheet is landscape when set to Landscape, or when set to Auto
                    // and either the printer default is landscape or the sheet is a chart sheet.
                    if (this.PageState.OverrideVisible.HasValue && this.PageState.OverrideVisible.HasValue)
                    {
                        isLandscap = this.PageState.OverrideVisible.Value;
                        mainSheetInfo.PaperSize = this.PageState.DefaultPaperSize;
                        mainSheetInfo.PaperSource = this.PageState.DefaultPaperSource;
                    }
                    else
                    {
                        isLandscap = mainSheetInfo.Orientation == PrintOrientation.Landscape || ( mainSheetInfo.Orientation == PrintOrientation.Auto 
                            && (defLandscape || ((GrapeCity.Spreadsheet.ISheet)sheetView1.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet));
                    }
                    this.PageState.SheetVisibility[i] = isLandscap;
                    // Orientation and paper are applied to the document before the bounds are
                    // re-read, because the page bounds depend on the landscape setting.
                    if (searchingForPrinter)
                    {
                        doc.DefaultPageSettings.Landscape = isLandscap;
                        this.ApplyPaperSettings(doc.DefaultPageSettings, mainSheetInfo);
                        finalBounds = doc.DefaultPageSettings.Bounds;
                    }

                    workbook.SourceSheetView = sheetView1;
                    workbook.EnableDiagonalLine = sheetView1.EnableDiagonalLine;
                    // Chart sheets always use a zoom of 1. A zoom of 0 leaves the painter at its
                    // previous zoom, which may come from an earlier sheet.
                    float zoomFactor = sheetView1.PrintInfo.ZoomFactor;
                    sheetView1.PrintInfo.PrintingZoomFactor = zoomFactor;
                    bool isChart = ((GrapeCity.Spreadsheet.ISheet)sheetView1.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
                    if (isChart)
                        workbook.ZoomFactorIncludeDpi = 1f;
                    else if (zoomFactor != 0.0)
                        workbook.ZoomFactorIncludeDpi = zoomFactor;
                    workbook.IsGrayscale = !sheetView1.PrintInfo.ShowColor;
                    // The page session is cleared so the count added to num8 after layout covers
                    // only this sheet's current pass.
                    sheetView1.PrintInfo.printSession = null;
                    // printZoomOverride now holds this sheet's zoom. Smart print rules change it,
                    // and the swap after layout writes it back into the sheet.
                    this.printZoomOverride = sheetView1.PrintInfo.PrintingZoomFactor;

                    sheetView1.PrintInfo.PageColumnCount = pdfPageCount;
                    sheetView1.PrintInfo.PageRowCount = shouldSkippedCount;
                    // The page bounds, margin bounds and the two page cursors are passed by
                    // reference through every layout call for this sheet. Each rule builds on the
                    // previous pass, and the paper rule adds the cursors to the computed area.
                    RectangleF pageBounds = new RectangleF(0, 0, 0, 0);
                    RectangleF marginBounds = finalBounds;

                    int currentPageI, currentPageJ;
                    currentPageI = currentPageJ = 0;
                    // An Excel-style layout skips the header/footer-specific overrides below.
                    bool flag5 = this.IsExcelLayout;
                    // A cancellation found before layout raises the cancelled event and, unless
                    // suppressed, the message box. It then returns -1, and the finally block still
                    // restores the saved state.
                    if (this.IsPrintCancelled)
                    {
                        this.RaisePrintCancelled(ActiveView);
                        if (!this.skipAbortMessage)
                        {
                            this.RaisePrintMessageBox(ActiveView, sheetView1.PrintInfo.AbortMessage, idx, false, sheetView1.PrintInfo.Preview && !this.KeepPrintDocument);
                        }
                        return -1;
                    }

                    // Drawing objects are measured once per sheet and stored under the sheet index
                    // for use when pages are drawn.
                    this.PageState.DrawingObjects[idx] = this.CollectPrintDrawings(graphics, g, sheetView1);

                    bool stopPrint = false;
                    // First layout pass. A true result means layout should stop, which skips all
                    // smart print rules for this sheet.
                    stopPrint = this.PrintSheetPage(workbook, graphics, sheetView1, mainSheetInfo, doc, finalBounds, alignMarginsHeaderFooter, ref pageBounds, ref marginBounds, ref currentPageI, ref currentPageJ, sheetView1.PrintInfo.UseSmartPrint, false);
                    int firstFrozenColumnCount = sheetView1.FrozenColumnCount;
                    int firstFrozenRowCount = sheetView1.FrozenRowCount;

                    bool overriden = false;
                    //auto override empty print area if there are freeze rows or columns
                    if (sheetView1.PrintInfo.PrintableBounds.Width <= 0 && firstFrozenColumnCount > 0)
                    {
                        // A zero-width printable area with frozen columns is replaced by a cell
                        // range over only the frozen columns. For example, FrozenColumnCount 2
                        // gives ColStart 0 and ColEnd 1. All bounds and cursors are cleared first
                        // so the second pass starts fresh.
                        sheetView1.PrintInfo.ColumnHeaderBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.SpanBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.PrintableBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.HeaderAreaBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.FirstPageBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.SheetBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.CurrentColumn = 0;
                        sheetView1.PrintInfo.CurrentRow = 0;
                        sheetView1.PrintInfo.RowsOnPage = 0;
                        sheetView1.PrintInfo.ColumnsOnPage = 0;
                        sheetView1.PrintInfo.ColStart = 0;
                        sheetView1.PrintInfo.ColEnd = firstFrozenColumnCount - 1;
                        this.PageState.RowHeights[idx] = 0;
                        sheetView1.PrintInfo.PrintType = PrintType.CellRange;
                        overriden = true;
                    }
                    // The same column override also applies when DifferentFirstPageHeaderFooter is
                    // set and the page body width is empty. It clears the first-page and even-page
                    // bounds instead.
                    if (!flag5 && sheetView1.Worksheet.PageSetup.DifferentFirstPageHeaderFooter && sheetView1.PrintInfo.PageBodyBounds.Width <= 0 && firstFrozenColumnCount > 0)
                    {
                        sheetView1.PrintInfo.ColumnFooterBounds = sheetView1.PrintInfo.PaperBounds = sheetView1.PrintInfo.PageBodyBounds = sheetView1.PrintInfo.FooterAreaBounds = sheetView1.PrintInfo.EvenPageBounds = sheetView1.PrintInfo.HeaderBodyBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.CurrentColumn = sheetView1.PrintInfo.CurrentRow = sheetView1.PrintInfo.TotalColumns = 0;
                        sheetView1.PrintInfo.ColStart = 0;
                        sheetView1.PrintInfo.ColEnd = firstFrozenColumnCount - 1;
                        this.PageState.RowHeights[idx] = 0;
                        sheetView1.PrintInfo.PrintType = PrintType.CellRange;
                        overriden = true;
                    }
                    // Because the first column block has already zeroed PrintableBounds, this
                    // check passes whenever that block ran and the sheet uses odd/even headers and
                    // footers. The odd-page bounds are then cleared too.
                    if (!flag5 && sheetView1.Worksheet.PageSetup.OddAndEvenPagesHeaderFooter && sheetView1.PrintInfo.PrintableBounds.Width <= 0 && firstFrozenColumnCount > 0)
                    {
                        sheetView1.PrintInfo.RowHeaderBounds = sheetView1.PrintInfo.SpreadBounds = sheetView1.PrintInfo.PageMarginBounds = sheetView1.PrintInfo.ContentBounds = sheetView1.PrintInfo.OddPageBounds = sheetView1.PrintInfo.FooterBodyBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.CurrentColumn = sheetView1.PrintInfo.CurrentRow = sheetView1.PrintInfo.TotalRows = 0;
                        sheetView1.PrintInfo.ColStart = 0;
                        sheetView1.PrintInfo.ColEnd = firstFrozenColumnCount - 1;
                        this.PageState.RowHeights[idx] = 0;
                        sheetView1.PrintInfo.PrintType = PrintType.CellRange;
                        overriden = true;
                    }

                    // Because PrintableBounds may already be zeroed by a column block, a sheet
                    // with both frozen rows and frozen columns and an empty width ends up limited
                    // to both the frozen rows and the frozen columns.
                    if (sheetView1.PrintInfo.PrintableBounds.Height <= 0 && firstFrozenRowCount > 0)
                    {
                        sheetView1.PrintInfo.ColumnHeaderBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.SpanBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.PrintableBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.HeaderAreaBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.FirstPageBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.SheetBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.CurrentColumn = 0;
                        sheetView1.PrintInfo.CurrentRow = 0;
                        sheetView1.PrintInfo.RowsOnPage = 0;
                        sheetView1.PrintInfo.ColumnsOnPage = 0;
                        sheetView1.PrintInfo.RowStart = 0;
                        sheetView1.PrintInfo.RowEnd = firstFrozenRowCount - 1;
                        this.PageState.ColumnWidths[idx] = 0;
                        sheetView1.PrintInfo.PrintType = PrintType.CellRange;
                        overriden = true;
                    }
                    // The row-side counterpart of the first-page header/footer override. It also
                    // tests PrintableBounds, so it can follow any earlier block that zeroed those
                    // bounds.
                    if (!flag5 && sheetView1.Worksheet.PageSetup.DifferentFirstPageHeaderFooter && sheetView1.PrintInfo.PrintableBounds.Height <= 0 && firstFrozenRowCount > 0)
                    {
                        sheetView1.PrintInfo.ColumnFooterBounds = sheetView1.PrintInfo.PaperBounds = sheetView1.PrintInfo.PageBodyBounds = sheetView1.PrintInfo.FooterAreaBounds = sheetView1.PrintInfo.EvenPageBounds = sheetView1.PrintInfo.HeaderBodyBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.CurrentColumn = sheetView1.PrintInfo.CurrentRow = sheetView1.PrintInfo.TotalColumns = 0;
                        sheetView1.PrintInfo.RowStart = 0;
                        sheetView1.PrintInfo.RowEnd = firstFrozenRowCount - 1;
                        this.PageState.ColumnWidths[idx] = 0;
                        sheetView1.PrintInfo.PrintType = PrintType.CellRange;
                        overriden = true;
                    }
                    if (!flag5 && sheetView1.Worksheet.PageSetup.OddAndEvenPagesHeaderFooter && sheetView1.PrintInfo.PrintableBounds.Height <= 0 && firstFrozenRowCount > 0)
                    {
                        sheetView1.PrintInfo.RowHeaderBounds = sheetView1.PrintInfo.SpreadBounds = sheetView1.PrintInfo.PageMarginBounds = sheetView1.PrintInfo.ContentBounds = sheetView1.PrintInfo.OddPageBounds = sheetView1.PrintInfo.FooterBodyBounds = new RectangleF(0, 0, 0, 0);
                        sheetView1.PrintInfo.CurrentColumn = sheetView1.PrintInfo.CurrentRow = sheetView1.PrintInfo.TotalRows = 0;
                        sheetView1.PrintInfo.RowStart = 0;
                        sheetView1.PrintInfo.RowEnd = firstFrozenRowCount - 1;
                        this.PageState.ColumnWidths[idx] = 0;
                        sheetView1.PrintInfo.PrintType = PrintType.CellRange;
                        overriden = true;
                    }

                    // After any override, the sheet is laid out again with smart print off and the
                    // final flag set. The new result replaces the first pass's stop decision.
                    if (overriden)
                    {
                        stopPrint = this.PrintSheetPage(workbook, graphics, sheetView1, mainSheetInfo, doc, finalBounds, alignMarginsHeaderFooter, ref pageBounds, ref marginBounds, ref currentPageI, ref currentPageJ, false, true);
                    }

                    if (this.IsPrintCancelled)
                    {
                        this.RaisePrintCancelled(ActiveView);
                        this.RaisePrintMessageBox(ActiveView, sheetView1.PrintInfo.AbortMessage, this.printSheetIndex, false, sheetView1.PrintInfo.Preview && !this.KeepPrintDocument);
                        return -1;
                    }

                    // Smart print rules run in list order, and each one starts from cleared
                    // measure caches. The first rule that returns a stop ends the loop, so later
                    // rules are not applied.
                    if (sheetView1.PrintInfo.UseSmartPrint && !stopPrint)
                    {
                        foreach (SmartPrintRule rule in sheetView1.PrintInfo.SmartPrintRules)
                        {
                            sheetView1.ClearMeasureCaches();

                            if (this.IsPrintCancelled)
                            {
                                this.RaisePrintCancelled(ActiveView);
                                if (!this.skipAbortMessage)
                                {
                                    this.RaisePrintMessageBox(ActiveView, sheetView1.PrintInfo.AbortMessage, this.printSheetIndex, false, sheetView1.PrintInfo.Preview && !this.KeepPrintDocument);
                                }
                                return -1;
                            }

                            // stopPrint is reset for each rule, so a rule that does nothing leaves
                            // it false and the loop moves on.
                            stopPrint = false;

                            if (rule is BestFitColumnRule)
                            {
                                // Best-fit columns are tried only when the sheet does not already
                                // fit columns itself. With ResetOption None, the best-fit flag
                                // stays on for the rules that follow.
                                if (!sheetView1.PrintInfo.BestFitCols)
                                {
                                    sheetView1.PrintInfo.useBestFitCols = true;

                                    stopPrint = this.PrintSheetPage(workbook, graphics, sheetView1, mainSheetInfo, doc, finalBounds, alignMarginsHeaderFooter, ref pageBounds, ref marginBounds, ref currentPageI, ref currentPageJ, true, true);
                                    if (!stopPrint)
                                    {
                                        if (rule.ResetOption == ResetOption.Current)
                                        {
                                            sheetView1.PrintInfo.useBestFitCols = false;
                                        }
                                        else if (rule.ResetOption == ResetOption.All)
                                        {
                                            sheetView1.PrintInfo.useBestFitCols = false;
                                            useEmbededPaperSizeSetting = false;
                                            this.printZoomOverride = sheetView1.PrintInfo.PrintingZoomFactor;
                                        }
                                    }
                                }
                            }
                            else if(rule is ScaleRule)
                            {
                                // The scale rule steps the zoom down from StartFactor by Interval
                                // until a layout stops or the zoom drops below EndFactor. For
                                // example, a start of 1.0, an interval of 0.1 and an end of 0.7
                                // try about 1.0, 0.9, 0.8 and 0.7.
                                ScaleRule scaleRule = (ScaleRule)rule;
                                printZoomOverride = scaleRule.StartFactor;
                                int multiIndex = 0;
                                // The painter's zoom is kept for a reset. Printable area,
                                // orientation and page bounds come from the document or, without
                                // one, from defaultBounds and the sheet's orientation.
                                float prevSizeFactor = workbook.ZoomFactorIncludeDpi;
                                RectangleF pBounds = searchingForPrinter ? GetPrintableArea(doc.DefaultPageSettings) : defaultBounds;
                                bool landscape = searchingForPrinter ? doc.DefaultPageSettings.Landscape : isLandscap;
                                Rectangle pagebounds = searchingForPrinter ? doc.DefaultPageSettings.Bounds : defaultBounds;
                                // The loop only ends when a zoom fits or falls below EndFactor.
                                // With Interval 0 or less it stops after the first try.
                                while ((printZoomOverride >= scaleRule.EndFactor) && !stopPrint)
                                {
                                    // Each attempt writes the zoom into the sheet and the painter
                                    // and clears caches, so measurement uses the new size and not
                                    // cached sizes from the previous attempt.
                                    sheetView1.PrintInfo.PrintingZoomFactor = printZoomOverride;
                                    
                                    sheetView1.ClearMeasureCaches();

                                    workbook.ZoomFactorIncludeDpi = sheetView1.PrintInfo.PrintingZoomFactor;

                                    stopPrint = this.LayoutPrintPage(workbook, graphics, sheetView1, mainSheetInfo, doc, pBounds, landscape, pagebounds, finalBounds, alignMarginsHeaderFooter, ref pageBounds, ref marginBounds, ref currentPageI, ref currentPageJ, true, true);

                                    if (!stopPrint)
                                    {
                                        if (scaleRule.Interval <= 0)
                                        {
                                            break;
                                        }
                                        multiIndex++;
                                        printZoomOverride = (scaleRule.StartFactor - (multiIndex * scaleRule.Interval));
                                    }
                                }
                                // When no attempt fit, Current and All put the painter back to its
                                // previous zoom. printZoomOverride takes the sheet's printing
                                // zoom, which by now is the last factor tried. With no reset
                                // option, both are left at EndFactor.
                                if (!stopPrint)
                                {
                                    if (rule.ResetOption == ResetOption.Current)
                                    {
                                        printZoomOverride = sheetView1.PrintInfo.PrintingZoomFactor;
                                        workbook.ZoomFactorIncludeDpi = prevSizeFactor;
                                    }
                                    else if (rule.ResetOption == ResetOption.All)
                                    {
                                        sheetView1.PrintInfo.useBestFitCols = false;
                                        useEmbededPaperSizeSetting = false;
                                        printZoomOverride = sheetView1.PrintInfo.PrintingZoomFactor;
                                        workbook.ZoomFactorIncludeDpi = prevSizeFactor;
                                    }
                                    else
                                    {
                                        printZoomOverride = scaleRule.EndFactor;
                                        workbook.ZoomFactorIncludeDpi = scaleRule.EndFactor;
                                    }
                                }
                            }
                            else if (rule is LandscapeRule)
                            {
                                // The landscape state stored for this sheet is captured before the
                                // rule changes it. If the rule is reset, that state can be
                                // restored into PageState.SheetVisibility.
                                var searchingForPrinter2 = this.PageState.GetSheetVisible(i);
                                // m_a decides which orientation a reset returns to. When it is
                                // true, the dialog's choice in PageState.OverrideVisible is used. Otherwise the
                                // printer's default orientation and the captured per-sheet state
                                // are used.
                                var initialConditionalConditionInternal = this.PageState.HasOverride();
                                // The page bounds from before the rule are kept so a reset can put
                                // them back.
                                var origPageBounds = pageBounds;
                                // The rule only lays out again when a document is present. Without
                                // one, stopPrint stays false and only the reset handling below can
                                // change pageBounds.
                                if (searchingForPrinter)
                                {
                                    // A portrait page is turned to landscape and its bounds are
                                    // re-read. The sheet's stored state is updated only when no
                                    // dialog override exists. A page that is already landscape is
                                    // laid out within defaultBounds.
                                    if (!doc.DefaultPageSettings.Landscape)
                                    {
                                        useEmbededPaperSizeSetting = true;
                                        if (!initialConditionalConditionInternal)
                                        {
                                            this.PageState.SheetVisibility[i] = true;
                                        }
                                        doc.DefaultPageSettings.Landscape = true;
                                        finalBounds = doc.DefaultPageSettings.Bounds;
                                    }
                                    else
                                    {
                                        finalBounds = defaultBounds;
                                    }
                                    stopPrint = this.PrintSheetPage(workbook, graphics, sheetView1, mainSheetInfo, doc, finalBounds, alignMarginsHeaderFooter, ref pageBounds, ref marginBounds, ref currentPageI, ref currentPageJ, true, false);
                                }
                                if (!stopPrint)
                                {
                                    if (rule.ResetOption == ResetOption.Current)
                                        useEmbededPaperSizeSetting = false;
                                    else if (rule.ResetOption == ResetOption.All)
                                    {
                                        sheetView1.PrintInfo.useBestFitCols = false;
                                        useEmbededPaperSizeSetting = false;
                                        this.printZoomOverride = sheetView1.PrintInfo.PrintingZoomFactor;
                                    }
                                    if (rule.ResetOption != ResetOption.None)
                                    {
                                        if (searchingForPrinter)
                                        {
                                            if (initialConditionalConditionInternal)
                                            {
                                                doc.DefaultPageSettings.Landscape = this.PageState.OverrideVisible.Value;
                                            }
                                            else
                                            {
                                                doc.DefaultPageSettings.Landscape = defLandscape;
                                                this.PageState.SheetVisibility[i] = searchingForPrinter2;
                                            }
                                            // After the orientation is restored, the bounds are
                                            // re-read so the next rule lays out against the
                                            // restored page size.
                                            finalBounds = doc.DefaultPageSettings.Bounds;
                                        }
                                        pageBounds = origPageBounds;
                                    }
                                }
                            }
                            else if (sheetView1.PrintInfo.PrintToPdf && rule is SmartPaperRule)
                            {
                                // The paper rule is used only for PDF output. The measured print
                                // area, plus the current page cursors, becomes a custom paper size
                                // for the document.
                                RectangleF size = this.ComputePrintArea(workbook, sheetView1);

                                size.Width = size.Width + currentPageI;
                                size.Height = size.Height + currentPageJ;
                                if (searchingForPrinter)
                                {
                                    // An area wider or taller than 19200 falls back to the
                                    // printer's default paper size instead of a custom size.
                                    if ((size.Width > 19200f)
                                        || (size.Height > 19200f))
                                    {
                                        size.Width = doc.PrinterSettings.DefaultPageSettings.PaperSize.Width;
                                        size.Height = doc.PrinterSettings.DefaultPageSettings.PaperSize.Height;
                                    }
                                    // For landscape, the width and height are swapped in the
                                    // custom size. For example, an 800 by 1200 area becomes
                                    // PaperSize("Custom", 1200, 800).
                                    if (doc.DefaultPageSettings.Landscape)
                                        doc.DefaultPageSettings.PaperSize = new PaperSize("Custom", (int)size.Height, (int)size.Width);
                                    else
                                        doc.DefaultPageSettings.PaperSize = new PaperSize("Custom", (int)size.Width, (int)size.Height);
                                    doc.PrinterSettings.DefaultPageSettings.PaperSize = doc.DefaultPageSettings.PaperSize; 
                                }
                                stopPrint = this.PrintSheetPage(workbook, graphics, sheetView1, mainSheetInfo, doc, finalBounds, alignMarginsHeaderFooter, ref pageBounds, ref marginBounds, ref currentPageI, ref currentPageJ, true, false);
                                // The paper rule always ends the rule loop, whatever its layout
                                // pass returned.
                                stopPrint = true;

                            }

                            if (stopPrint)
                                break;
                        }
                        // Cancellation is checked once more after the rules, with the same event,
                        // message box and -1 return as the earlier checks.
                        if (this.IsPrintCancelled)
                        {
                            this.RaisePrintCancelled(ActiveView);
                            if (!this.skipAbortMessage)
                            {
                                this.RaisePrintMessageBox(ActiveView, sheetView1.PrintInfo.AbortMessage, this.printSheetIndex, false, sheetView1.PrintInfo.Preview && !this.KeepPrintDocument);
                            }
                            return -1;
                        }
                        // When no rule produced a fitting layout, the sheet falls back to its
                        // original zoom, turns off best fit and returns to its chosen orientation.
                        // It is then laid out once more with both layout flags off.
                        if (!stopPrint)
                        {
                            sheetView1.ClearMeasureCaches();

                            sheetView1.PrintInfo.useBestFitCols = false;

                            sheetView1.PrintInfo.PrintingZoomFactor = zoomFactor;
                            workbook.ZoomFactorIncludeDpi = sheetView1.PrintInfo.PrintingZoomFactor;
                            printZoomOverride = sheetView1.PrintInfo.PrintingZoomFactor;
                            if (this.PageState.SheetVisibility[i] != isLandscap)
                            {
                                this.PageState.SheetVisibility[i] = isLandscap;
                            }
                            if (searchingForPrinter)
                            {
                                doc.DefaultPageSettings.Landscape = isLandscap;
                                finalBounds = doc.DefaultPageSettings.Bounds;
                            }
                            else
                            {
                                finalBounds = defaultBounds;
                            }
                            stopPrint = this.PrintSheetPage(workbook, graphics, sheetView1, mainSheetInfo, doc, finalBounds, alignMarginsHeaderFooter,ref pageBounds, ref marginBounds, ref currentPageI, ref currentPageJ, false, false);
                        }
                    }

                    // During progress layout, end-of-sheet notes are laid out at once. The notes
                    // page count left in currentCol is added to the return value, and currentCol
                    // is cleared for the next sheet.
                    if (showProgress && sheetView1.PrintInfo.PrintNotes == PrintNotes.AtEnd)
                    {
                        int num10 = 0;
                        // For PDF output the page index is saved and restored around the notes
                        // pass, and the notes count is copied into currentRow.
                        if (sheetView1.PrintInfo.PrintToPdf & showProgress)
                        {
                            num10 = sheetView1.PrintInfo.currentPageIndex;
                        }
                        this.TryPrintPage(graphics, sheetView1, true);
                        printSheetCount += sheetView1.PrintInfo.currentCol;
                        this.HasPdfSplitPages = false;
                        this.lastClickRow = -1;
                        this.lastClickColumn = -1;
                        if (sheetView1.PrintInfo.PrintToPdf & showProgress)
                        {
                            sheetView1.PrintInfo.currentPageIndex = num10;
                            sheetView1.PrintInfo.currentRow = sheetView1.PrintInfo.currentCol;
                        }
                        sheetView1.PrintInfo.currentCol = 0;
                    }

                    // The sheet's printing zoom and printZoomOverride are exchanged. For example,
                    // a sheet zoom of 0.8 and an override of 1.0 leave the sheet at 1.0 and the
                    // override at 0.8.
                    float printingZoomFactor = sheetView1.PrintInfo.PrintingZoomFactor;
                    sheetView1.PrintInfo.PrintingZoomFactor = this.printZoomOverride;
                    this.printZoomOverride = printingZoomFactor;

                    if (this.IsPrintCancelled)
                    {
                        this.RaisePrintCancelled(ActiveView);
                        if (!this.skipAbortMessage)
                        {
                            this.RaisePrintMessageBox(ActiveView, sheetView1.PrintInfo.AbortMessage, this.printSheetIndex, false, sheetView1.PrintInfo.Preview && !this.KeepPrintDocument);
                        }

                        return -1;
                    }

                    if (searchingForPrinter)
                    {
                        if (doc.PrinterSettings.IsValid || mainSheetInfo.Preview)
                        {
                            // Outside progress layout, a valid printer or preview also lays out
                            // end notes here. Their count goes into num9 instead of the return
                            // value, and the page index is restored afterward.
                            if (!showProgress && (sheetView1.PrintInfo.PrintNotes == PrintNotes.AtEnd))
                            {
                                int prevOutputSheetViewNumber = sheetView1.PrintInfo.currentPageIndex;
                                this.TryPrintPage(graphics, sheetView1, true);
                                this.HasPdfSplitPages = false;
                                this.lastClickRow = -1;
                                this.lastClickColumn = -1;
                                sheetView1.PrintInfo.currentPageIndex = prevOutputSheetViewNumber;

                                num9 += sheetView1.PrintInfo.currentCol;
                                sheetView1.PrintInfo.currentRow = sheetView1.PrintInfo.currentCol;
                                sheetView1.PrintInfo.currentCol = 0;
                            }
                        }
                    }

                    // num8 grows by the pages in this sheet's final page session. A sheet with no
                    // session adds nothing.
                    num8 += sheetView1.PrintInfo.printSession != null ? sheetView1.PrintInfo.printSession.Count : 0;

                    // During progress layout, page breaks are derived from the distinct start
                    // columns and start rows of the laid-out pages, dropping the first value of
                    // each. For example, start columns 0, 0, 5, 5 give the breaks [5].
                    if (showProgress && sheetView1.PrintInfo.printSession != null)
                    {
                        ArrayList columnPageBreaks = new ArrayList();
                        ArrayList rowPageBreaks = new ArrayList();
                        for (int d = 0; d < sheetView1.PrintInfo.printSession.Count; d++)
                        {
                            int j = sheetView1.PrintInfo.printSession[d].StartColumn;
                            int endCol = sheetView1.PrintInfo.printSession[d].StartRow;
                            if (!columnPageBreaks.Contains(j))
                            {
                                columnPageBreaks.Add(j);
                            }
                            if (!rowPageBreaks.Contains(endCol))
                            {
                                rowPageBreaks.Add(endCol);
                            }
                        }
                        if (columnPageBreaks.Count > 0)
                        {
                            columnPageBreaks.RemoveAt(0);
                        }
                        if (rowPageBreaks.Count > 0)
                        {
                            rowPageBreaks.RemoveAt(0);
                        }

                        if (this.PageRangeCache == null)
                        {
                            this.PageRangeCache = new Dictionary<int, int[]>();
                        }
                        if (this.PageSheetCache == null)
                        {
                            this.PageSheetCache = new Dictionary<int, int[]>();
                        }
                        // Dictionary.Add throws on a key that is already present, so a sheet index
                        // may appear only once in sheetIndices, and neither cache may still hold
                        // it from an earlier call.
                        this.PageRangeCache.Add(idx, (int[])rowPageBreaks.ToArray(typeof(int)));
                        this.PageSheetCache.Add(idx, (int[])columnPageBreaks.ToArray(typeof(int)));
                    }
                }

                // The zoom override saved before the loop is restored once all sheets are laid
                // out.
                this.printZoomOverride = num11;

                if (searchingForPrinter)
                {
                    if ((doc.PrinterSettings.IsValid || mainSheetInfo.Preview) && !showProgress)
                    {
                        // The document is left with the first position's orientation and the first
                        // listed sheet's paper, so printing or preview starts on the right page
                        // setup.
                        doc.DefaultPageSettings.Landscape = this.PageState.GetSheetVisible(0);
                        this.ApplyPaperSettings(doc.DefaultPageSettings, Sheets[this.PageSheetIndexes[0]].PrintInfo);
                        // Unsubscribing before subscribing leaves a single set of print handlers
                        // when an earlier call already attached them for the enhanced preview or
                        // page setup button.
                        if (mainSheetInfo.EnhancePreview || mainSheetInfo.ShowPageSetupButton)
                        {
                            this.UnsubscribePrintEvents();
                        }
                        this.SubscribePrintEvents();
                        if (mainSheetInfo.Preview && !this.KeepPrintDocument && !this.skipAbortMessage)
                        {
                            bool buildPageSetupButton = mainSheetInfo.EnhancePreview || mainSheetInfo.ShowPageSetupButton;
                            // An enhanced preview, or any print that is not a page range, previews
                            // the whole document, from page 1 to -1. A page range is clamped so
                            // the start is at least 1 and the end at least -1.
                            if (buildPageSetupButton || mainSheetInfo.PrintType != PrintType.PageRange)
                            {
                                mainSheetInfo.PageStart = 1;
                                mainSheetInfo.PageEnd = -1;
                            }
                            else
                            {
                                mainSheetInfo.PageStart = Math.Max(1, mainSheetInfo.PageStart);
                                mainSheetInfo.PageEnd = Math.Max(-1, mainSheetInfo.PageEnd);
                                this.ApplyPageSettings(doc);
                            }
                            // The owner form's Closing event is watched while the preview is open.
                            // The handler is removed after the preview, or in the error path.
                            Form form = base.TopLevelControl as Form;
                            if (form != null)
                            {
                                form.Closing += new CancelEventHandler(this.OnOwnerFormClosing);
                            }
                            // KeepPrintDocument marks that a preview owns the document. Calls made
                            // from inside the preview see it, show their dialog over the preview
                            // and leave editing disabled.
                            this.KeepPrintDocument = true;
                            doc.PrintController = new PreviewPrintController();
                            SpreadPrintPreviewDialog myPreview = this.printPreviewDialog as SpreadPrintPreviewDialog;
                            // The preview dialog is rebuilt when none exists, when an existing
                            // enhanced dialog reports changed print settings, or when a plain
                            // dialog exists but a page setup button is now required.
                            if (this.printPreviewDialog == null || myPreview != null && myPreview.IsPrintInfoChange(sheetIndex, mainSheetInfo) || myPreview == null && buildPageSetupButton)
                            {
                                this.printPreviewDialog = buildPageSetupButton ? new SpreadPrintPreviewDialog(this) : new PrintPreviewDialog();
                                printPreviewDialog.Text = Localizer.Instance.GetLocalizedText(this.printPreviewDialog, "Caption", SpreadResources.ResourceStrings2.GetString("PrintPreviewDialog"));
                                this.printPreviewDialog.StartPosition = FormStartPosition.CenterScreen;
                                this.printPreviewDialog.ShowInTaskbar = true;
                            }
                            this.printPreviewDialog.Document = doc;
                            PrintPreviewControl printPreviewControl = null;
                            SpreadPrintPreviewDialog myPage = this.printPreviewDialog as SpreadPrintPreviewDialog;
                            if (myPage != null)
                            {
                                printPreviewControl = myPage.PrintPreviewControl;
                            }
                            else
                            {
                                // For a plain preview dialog, the preview control is found among
                                // its child controls and set to 100% zoom from the first page. In
                                // the toolbar's split button whose ImageIndex is 1, only the fifth
                                // drop-down item is left checked.
                                foreach (object obj in this.printPreviewDialog.Controls)
                                {
                                    if (obj is PrintPreviewControl)
                                    {
                                        printPreviewControl = (PrintPreviewControl)obj;
                                        printPreviewControl.Zoom = 1.0;
                                        printPreviewControl.StartPage = 0;
                                    }
                                    else if (obj is ToolStrip)
                                    {
                                        foreach (object obj2 in ((ToolStrip)obj).Items)
                                        {
                                            if (obj2 is ToolStripSplitButton)
                                            {
                                                ToolStripSplitButton toolStripSplitButton = (ToolStripSplitButton)obj2;
                                                if (toolStripSplitButton.ImageIndex == 1)
                                                {
                                                    foreach (ToolStripMenuItem toolStripMenuItem in toolStripSplitButton.DropDownItems)
                                                    {
                                                        toolStripMenuItem.Checked = false;
                                                    }
                                                    if (toolStripSplitButton.DropDownItems[4] is ToolStripMenuItem)
                                                    {
                                                        ((ToolStripMenuItem)toolStripSplitButton.DropDownItems[4]).Checked = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // A true result from the showing event means a handler took over, and
                            // the dialog is not shown. The cleanup after this block runs either
                            // way.
                            if (!this.RaisePrintPreviewShowing(ActiveView, this.printPreviewDialog, printPreviewControl))
                            {
                                try
                                {
                                    // An unnamed document is given the total page count as its
                                    // name while the preview is open. For example, 5 pages and 2
                                    // notes pages give "7". The name is cleared again after the
                                    // dialog closes.
                                    bool flag7 = string.IsNullOrEmpty(this.printPreviewDialog.Document.DocumentName);
                                    if (flag7 && num8 != 0)
                                    {
                                        this.printPreviewDialog.Document.DocumentName = (num8 + num9).ToString();
                                    }
                                    printPreviewDialog.Closing += new CancelEventHandler(OnPrintPreviewDialogClosing);
                                    if (this.printPreviewDialog is SpreadPrintPreviewDialog)
                                    {
                                        if (mainSheetInfo.EnhancePreview || mainSheetInfo.ShowPageSetupButton)
                                        {
                                            ((SpreadPrintPreviewDialog)this.printPreviewDialog).PrintSettingsChanged += new EventHandler(this.OnPreviewPageSetupRequested);
                                        }
                                    }
                                    // previewModal stays true only while the preview dialog is modal. The
                                    // finally block below reads it so that editing is not switched
                                    // back on during the preview.
                                    this.previewModal = true;
                                    printPreviewDialog.ShowDialog(this);

                                    if (flag7)
                                    {
                                        this.printPreviewDialog.Document.DocumentName = string.Empty;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // If showing the preview fails, an InvalidOperationException
                                    // is reported as it is. Any other exception is reported as a
                                    // localized out-of-memory error. The preview state is then
                                    // reset and the dialog disposed so the next preview builds a
                                    // new one.
                                    if (this.printPreviewDialog != null)
                                    {
                                        Exception exceptionToPass;
                                        if (ex is InvalidOperationException)
                                            exceptionToPass = ex;
                                        else
                                            exceptionToPass = new OutOfMemoryException(SpreadResources.ResourceStrings2.GetString("RalraNo.InsufficientMemory"));

                                        RaiseErrorWithDefaults(spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, exceptionToPass.Message, exceptionToPass, false);
                                        KeepPrintDocument = false;
                                        allowEditing = true;
                                        IsLayoutSuspended2 = false;
                                        Form form2 = base.TopLevelControl as Form;
                                        if (form2 != null)
                                        {
                                            form2.Closing -= new CancelEventHandler(this.OnOwnerFormClosing);
                                        }
                                        this.printPreviewDialog.Dispose();
                                        this.printPreviewDialog = null;
                                    }
                                }
                                finally
                                {
                                    this.previewModal = false;
                                }
                            }
                            // Once the preview closes, the preview-ownership flag, editing and
                            // layout suspension are reset, and the owner form's Closing handler is
                            // removed.
                            KeepPrintDocument = false;
                            allowEditing = true;
                            IsLayoutSuspended2 = false;
                            form = base.TopLevelControl as Form;
                            if (form != null)
                            {
                                form.Closing -= new CancelEventHandler(this.OnOwnerFormClosing);
                            }
                            // When discardPreviewDialog is set, the preview dialog is discarded after use instead
                            // of being kept for the next preview.
                            if (this.discardPreviewDialog)
                            {
                                if (this.printPreviewDialog != null)
                                {
                                    this.printPreviewDialog.Dispose();
                                    this.printPreviewDialog = null;
                                }
                                this.discardPreviewDialog = false;
                            }
                        }
                        else if (!this.skipAbortMessage)
                        {
                            // For a real print, a preview controller or any print that is not a
                            // page range prints the whole document. A page range is clamped to a
                            // start of at least 1 and an end of at least -1.
                            if (doc.PrintController.IsPreview || mainSheetInfo.PrintType != PrintType.PageRange)
                            {
                                mainSheetInfo.PageStart = 1;
                                mainSheetInfo.PageEnd = -1;
                            }
                            else
                            {
                                mainSheetInfo.PageStart = Math.Max(1, mainSheetInfo.PageStart);
                                mainSheetInfo.PageEnd = Math.Max(-1, mainSheetInfo.PageEnd);
                            }
                            // An accepted or absent dialog starts printing from the first listed
                            // sheet. A printSheetIndex of -1 detaches the print handlers instead
                            // of printing. A cancelled dialog only raises the cancelled event.
                            if (showPrintDialog)
                            {
                                this.CurrentPrintPage = 0;
                                this.printSheetIndex = this.PageSheetIndexes[this.CurrentPrintPage];
                                if (!doc.PrintController.IsPreview)
                                {
                                    this.ApplyPageSettings(doc);
                                }
                                if (this.printSheetIndex != -1)
                                {
                                    doc.Print();
                                }
                                else
                                {
                                    this.UnsubscribePrintEvents();
                                }
                            }
                            else
                            {
                                this.RaisePrintCancelled(ActiveView);
                            }
                        }
                        else if (showPrintDialog)
                        {
                            // With skipAbortMessage set, no new preview is opened. An existing
                            // enhanced preview is reset to the whole document and refreshed,
                            // taking num8 as its name when it has none.
                            this.CurrentPrintPage = 0;
                            this.printSheetIndex = this.PageSheetIndexes[this.CurrentPrintPage];
                            mainSheetInfo.PageStart = 1;
                            mainSheetInfo.PageEnd = -1;
                            if (this.printPreviewDialog is SpreadPrintPreviewDialog)
                            {
                                bool flag19 = string.IsNullOrEmpty(this.printPreviewDialog.Document.DocumentName);
                                if (flag19 && num8 != 0)
                                {
                                    this.printPreviewDialog.Document.DocumentName = num8.ToString();
                                }
                                ((SpreadPrintPreviewDialog)this.printPreviewDialog).RefreshPreview();
                            }
                        }
                    }
                    else
                    {
                        // With an invalid printer and no preview, nothing is printed here. Only
                        // PDF output has its page range normalized, and a page range is applied to
                        // the document.
                        if (mainSheetInfo.PrintToPdf)
                        {
                            if (mainSheetInfo.PrintType == PrintType.PageRange)
                            {
                                mainSheetInfo.PageStart = Math.Max(1, mainSheetInfo.PageStart);
                                mainSheetInfo.PageEnd = Math.Max(-1, mainSheetInfo.PageEnd);
                                this.ApplyPageSettings(doc);
                            }
                            else
                            {
                                mainSheetInfo.PageStart = 1;
                                mainSheetInfo.PageEnd = -1;
                            }
                        }
                    }
                }
                else if (pageNoInBand <= num8)
                {
                    // Without a document, one page of the current print sheet is drawn onto the
                    // caller's graphics. pageNoInBand is 1-based and is offset by PageStart for
                    // page ranges. For example, PageStart 3 and pageNoInBand 2 give page index 3.
                    SheetView view = Sheets[this.printSheetIndex];
                    if (view.PrintInfo.PrintType == PrintType.PageRange)
                    {
                        view.PrintInfo.currentPageIndex = (view.PrintInfo.PageStart - 1) + (pageNoInBand - 1);
                    }
                    else
                    {
                        view.PrintInfo.currentPageIndex = pageNoInBand - 1;
                    }
                    this.PrintPageWithHeaderFooter((GrapeCity.Spreadsheet.Win.SpreadWindowGraphics)g, view, null, view.PrintInfo.Orientation == PrintOrientation.Landscape);
                }
                // Both graphics wrappers are disposed here on the normal path, whether they came
                // from the dialog, the caller, a bitmap or a fallback control.
                g.Dispose();
                graphics.Dispose();

                // The return value is the laid-out page total plus any notes pages counted during
                // progress layout.
                printSheetCount += num8;
                return printSheetCount;
            }
            finally
            {
                // The finally block runs on every exit path, including the early returns of 0 and
                // -1 and any exception. It undoes the m_wh call, restores each sheet's saved
                // PrintInfo, clears suppressPrintDialog and puts back the IsPrinting value seen on entry. Nested
                // calls therefore leave the outer printing flag intact.
                if ((this.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
                {
                    this.spreadView.ReleaseCellTypes();
                }
                // Editing is re-enabled here only when no preview still owns the control.
                // IsLayoutSuspended2 or previewModal being set means a dialog is open or pending, and that
                // dialog re-enables editing itself.
                if ((!IsLayoutSuspended2) && (!this.previewModal))
                {
                    this.allowEditing = true;
                }
                for (int j = 0; j < sheetCount; j++)
                {
                    int num4 = sheetIndices[j];
                    this.Sheets[num4].RestorePrintInfo();
                }
                this.suppressPrintDialog = false;
                this.IsPrinting = prevPrintLock;
            }
        }
        #endregion
    }
}
