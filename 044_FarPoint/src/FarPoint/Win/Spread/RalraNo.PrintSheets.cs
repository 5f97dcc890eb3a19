/*
 * Lays out one or more sheets for printing, then prints them, opens a print preview, counts their
 * pages, or draws a single page onto caller-supplied graphics. It saves each listed sheet's print
 * settings before starting. Next it copies the settings from a shared PrintInfo onto a
 * PrintDocument and may show a print dialog. It then obtains measurement graphics and runs
 * ComputePageLayout for each sheet, trying frozen-area and smart-print passes where they apply.
 * Several control fields, such as LayoutCache, printScale, printSheetOrder, isInitialized and
 * cancelPrint, carry state between calls and to the page-printing code. The finally block ends the
 * print, restores every saved sheet and resets IsPrinting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.CompatibilitySpread;
using FarPoint.Win.Spread.DesignerActions;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Interfaces;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Touch;
using FarPoint.Win.Spread.UI;
using FarPoint.Win.Spread.UI.ScrollBar;
using GrapeCity.Common;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Bindings;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Data.Builder.Browser;
using GrapeCity.Spreadsheet.UserInterface;
using GrapeCity.Spreadsheet.Win.Accessibility;

namespace FarPoint.Win.Spread
{
    /// <summary>
    ///     Represents the Windows Spread control.
    /// </summary>
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData,
        ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3,
        ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, IManipulationEvents,
        ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        #region Print Property

        /// <summary>
        /// Returns the number of pages: the PageCount of each sheet's printState, plus note pages
        /// found in count-only runs with PrintNotes.AtEnd. It returns 0 when no printer is
        /// installed and isClipboardEnabled is off, and -1 when cancelPrint is set at a checkpoint.
        /// A non-null document drives the PrintDocument path. With a null document, graphics and
        /// bounds are used, and page previewPage is drawn when it does not exceed the counted
        /// pages.
        /// </summary>
        private int PrintSheets(int printIndex,
            bool countOnly,
            PrintDocument document,
            Rectangle bounds,
            int[] sheetIndexes = null,
            System.Drawing.Graphics graphics = null,
            int previewPage = -1)
        {
            // Selects the branch for the rest of the method: printer settings, the dialog,
            // margins, orientation changes and the final print or preview only happen when a
            // PrintDocument is given.
            bool fromPrintDocument = document != null;
            // The caller's IsPrinting value is kept and put back in finally, so a nested or
            // repeated call leaves the flag as it found it.
            bool tempSpreadIsPrinting = IsPrinting;
            IsPrinting = true;
            // The shared PrintInfo in LayoutCache is only created, as a clone of the printIndex
            // sheet's settings, when none exists. Values written to it in an earlier call, such as
            // a page range chosen in the dialog, therefore carry over.
            if (LayoutCache.PrintInfo == null)
            {
                LayoutCache.PrintInfo = (PrintInfo) Sheets[printIndex].PrintInfo.Clone();
            }

            PrintInfo info = LayoutCache.PrintInfo;
            // A CurrentPageIndex of -2 means no stored range. Any other value, with
            // CurrentSheetIndex as the end page (both are written together further down when the
            // dialog asks for some pages), turns the job into a PageRange print.
            if (LayoutCache.CurrentPageIndex != -2)
            {
                info.PageStart = LayoutCache.CurrentPageIndex;
                info.PageEnd = LayoutCache.CurrentSheetIndex;
                info.PrintType = PrintType.PageRange;
            }

            // With no list given, only printIndex is printed. length is also used by the finally
            // block to restore the same sheets.
            if (sheetIndexes == null) sheetIndexes = new int[1] {printIndex};
            int length = sheetIndexes.Length;
            // Every listed sheet saves its PrintInfo before the try block. RestorePrintInfo in
            // finally walks the same indexes, so edits made below (selection ranges, frozen-area
            // CellRange limits, zoom changes) are paired with a restore even on early return.
            for (int i = 0; i < length; i++)
            {
                var sheetIndex = sheetIndexes[i];
                Sheets[sheetIndex].SavePrintInfo();
            }

            try
            {
                // BeginPrint here and EndPrint in finally run under the same LegacyBehaviors.Style
                // test, so they stay paired as long as the flag does not change during the call.
                if ((LegacyBehaviors & LegacyBehaviors.Style) == 0)
                {
                    spreadView.BeginPrint();
                }

                // The no-printer check only applies when isClipboardEnabled is off and the
                // installed-printer list is present but empty. The error dialog is shown and 0
                // returned; finally still ends the print and restores the sheets.
                if (!isClipboardEnabled && PrinterSettings.InstalledPrinters != null &&
                    PrinterSettings.InstalledPrinters.Count == 0)
                {
                    string noPrinterInstalledStr = SpreadResources.Strings.GetString("RalraNo.NoPrinterInstalled");
                    ShowErrorMessageDialog(spreadView,
                        false,
                        EditError.None,
                        -1,
                        -1,
                        noPrinterInstalledStr,
                        new Exception(noPrinterInstalledStr),
                        false);
                    return 0;
                }

                // totalPages collects note pages from count-only runs, and pageCount is added at
                // the end. cancelPrint is cleared so that a cancel from an earlier run does not
                // stop this one; it is polled at several checkpoints below.
                int totalPages = 0;
                Rectangle rectangle = new Rectangle(0, 0, 0, 0);
                cancelPrint = false;

                // These fields publish the print order to the rest of the control:
                // currentPrintSheet holds the number of sheets, printSheetOrder the index list,
                // and PrintSheetIndex restarts at the first entry.
                currentPrintSheet = length;
                printSheetOrder = sheetIndexes;
                PrintSheetIndex = 0;
                // For EntireWorkbook, printSheetIndex is printIndex when printSheetSelection is -1
                // and 0 otherwise. For any other area it is the first entry of the order, e.g.
                // sheetIndexes {2, 5} gives 2.
                if (printArea == PrintArea.EntireWorkbook)
                {
                    printSheetIndex = ((printSheetSelection == -1) ? printIndex : 0);
                }
                else
                {
                    printSheetIndex = printSheetOrder[PrintSheetIndex];
                }

                printDialogSheetIndex = printIndex;
                if (info.Preview)
                {
                    printSheetNumber = printIndex;
                }

                // Both graphics objects are disposed at the end of the try block.
                // spreadWindowGraphics always wraps measureGraphics at 96 DPI, so each time
                // measureGraphics is replaced the wrapper is rebuilt.
                System.Drawing.Graphics measureGraphics = null;
                GrapeCity.Spreadsheet.Win.SpreadWindowGraphics spreadWindowGraphics = null;
                // confirmPrint only turns false when the print dialog is cancelled. It later gates
                // the progress-dialog thread and the call to document.Print.
                bool defaultLandscape = false;
                bool confirmPrint = true;
                if (fromPrintDocument)
                {
                    // A fresh StandardPrintController is set for each run. The preview path swaps
                    // in a PreviewPrintController further down, and the direct-print branch reads
                    // PrintController.IsPreview to pick its page range.
                    document.PrintController = new StandardPrintController();
                    document.DocumentName = info.JobName;

                    // Reading SupportsColor can throw when the printer is not usable. The catch
                    // then takes the colour flag from NoPrinterSetting for PDF output, or turns
                    // colour on otherwise.
                    try
                    {
                        if (document.PrinterSettings.SupportsColor)
                        {
                            document.DefaultPageSettings.Color = info.ShowColor;
                        }
                    }
                    catch
                    {
                        if (info.PrintToPdf)
                        {
                            document.DefaultPageSettings.Color = info.NoPrinterSetting.SupportColor;
                        }
                        else
                        {
                            document.DefaultPageSettings.Color = true;
                        }
                    }

                    // The document's own paper size and source are kept in LayoutCache before the
                    // values from info overwrite them.
                    LayoutCache.PaperSize = document.DefaultPageSettings.PaperSize;
                    LayoutCache.PaperSource = document.DefaultPageSettings.PaperSource;
                    // Duplex, copies, collation, paper and colour are written both through
                    // DefaultPageSettings.PrinterSettings and through document.PrinterSettings, so
                    // either object read later carries the job's values.
                    document.DefaultPageSettings.PrinterSettings.Duplex = info.Duplex;
                    document.PrinterSettings.Duplex = info.Duplex;
                    document.PrinterSettings.Copies = info.Copies;
                    document.DefaultPageSettings.PrinterSettings.Collate = info.Collated;
                    document.PrinterSettings.Collate = info.Collated;
                    document.DefaultPageSettings.PaperSize = info.PaperSize;
                    document.DefaultPageSettings.PaperSource = info.PaperSource;
                    document.PrinterSettings.DefaultPageSettings.PaperSource = info.PaperSource;
                    document.PrinterSettings.DefaultPageSettings.PaperSize = info.PaperSize;
                    document.PrinterSettings.DefaultPageSettings.Color = info.ShowColor;
                    // defaultLandscape records the document's orientation before info is applied.
                    // Auto orientation falls back to it here, in the per-sheet decision and when a
                    // LandscapeRule is reset. Example: Auto on a landscape default gives
                    // landscape; Portrait gives portrait whatever the default.
                    defaultLandscape = document.DefaultPageSettings.Landscape;
                    LayoutCache.IsCustomPaper = defaultLandscape;
                    document.DefaultPageSettings.Landscape = info.Orientation == PrintOrientation.Landscape ||
                                                             (info.Orientation == PrintOrientation.Auto && defaultLandscape);
                    // Outside a preview, and when no preview session is open,
                    // _isPrintPreviewActive is cleared for this run.
                    if (!info.Preview && !isInitialized)
                    {
                        _isPrintPreviewActive = false;
                    }

                    // A named printer is applied only when it exactly matches an installed printer
                    // and differs from the current one; an unknown name leaves the current
                    // printer. A null or empty name falls back to the printer named in
                    // DefaultPageSettings.
                    if (info.Printer != null && info.Printer.Length != 0)
                    {
                        for (int m = 0; m < PrinterSettings.InstalledPrinters.Count; m++)
                        {
                            if (string.Compare(PrinterSettings.InstalledPrinters[m], info.Printer) == 0 &&
                                document.PrinterSettings.PrinterName != info.Printer)
                            {
                                document.PrinterSettings.PrinterName = info.Printer;
                                break;
                            }
                        }
                    }
                    else if (document.PrinterSettings.PrinterName != info.Printer)
                    {
                        document.PrinterSettings.PrinterName =
                            document.DefaultPageSettings.PrinterSettings.PrinterName;
                    }

                    // The dialog appears only for a real print run (not countOnly) with
                    // ShowPrintDialog set. Preview must have an open session, and EnhancePreview
                    // must be off in that session. isFocusRectVisible also suppresses it, and
                    // finally clears that flag, so the suppression lasts one call.
                    if (info.ShowPrintDialog && (!info.Preview || isInitialized) &&
                        !countOnly && (!isInitialized || !info.EnhancePreview) &&
                        !isFocusRectVisible)
                    {
                        var printDialog = new PrintDialog();
                        printDialog.Document = document;
                        printDialog.AllowPrintToFile = false;
                        printDialog.AllowSelection = true;
                        printDialog.ShowNetwork = true;
                        printDialog.AllowSomePages = true;
                        // The page range is limited to 1..9999, and -1 at either end means
                        // unbounded. Example: PageStart 3 and PageEnd -1 open the dialog at pages
                        // 3 to 9999.
                        printDialog.PrinterSettings.MaximumPage = 9999;
                        printDialog.PrinterSettings.MinimumPage = 1;
                        printDialog.PrinterSettings.FromPage = info.PageStart == -1 ? 1 : info.PageStart;
                        printDialog.PrinterSettings.ToPage = info.PageEnd == -1 ? 9999 : info.PageEnd;
                        // Orientation is read from the per-sheet flags left by the previous run,
                        // at position printIndex, when that array is long enough.
                        if (LayoutCache.SheetVisibility != null &&
                            LayoutCache.SheetVisibility.Length > printIndex)
                        {
                            printDialog.Document.DefaultPageSettings.Landscape =
                                LayoutCache.SheetVisibility[printIndex];
                        }

                        // The dialog's owner is the preview dialog while a preview session is
                        // open, and the control itself otherwise.
                        if (isInitialized)
                        {
                            confirmPrint = printDialog.ShowDialog(printPreviewDialog) == DialogResult.OK;
                        }
                        else
                        {
                            confirmPrint = printDialog.ShowDialog(this) == DialogResult.OK;
                        }

                        // Cancelling the dialog from inside an open preview clears
                        // IsAbortRequested.
                        if (!confirmPrint && isInitialized) IsAbortRequested = false;
                        // After the dialog, measurement uses the chosen printer and its default
                        // page bounds. Setting OverrideVisible makes the chosen orientation, paper
                        // size and paper source apply to every sheet in the layout loop.
                        measureGraphics = printDialog.Document.PrinterSettings.CreateMeasurementGraphics();
                        PageSettings defaultPageSettings = printDialog.Document.DefaultPageSettings;
                        rectangle = defaultPageSettings.Bounds;
                        spreadWindowGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(measureGraphics, 96);
                        LayoutCache.OverrideVisible = defaultPageSettings.Landscape;
                        LayoutCache.DefaultPaperSize = defaultPageSettings.PaperSize;
                        LayoutCache.DefaultPaperSource = defaultPageSettings.PaperSource;
                        PrinterSettings prinetrSetting = printDialog.Document.PrinterSettings;
                        // For Selection, each sheet's first selection becomes a CellRange print; a
                        // sheet with no selection is left as it was. Example: a selection starting
                        // at row 4 with 3 rows gives RowStart 4 and RowEnd 6. The printer range is
                        // then set back to AllPages, because the selection now lives in each
                        // sheet's PrintInfo.
                        if (prinetrSetting.PrintRange == System.Drawing.Printing.PrintRange.Selection)
                        {
                            for (int pageIndex = 0; pageIndex < length; pageIndex++)
                            {
                                int sheetIndex = sheetIndexes[pageIndex];
                                SheetView sheetView = Sheets[sheetIndex];
                                FarPoint.Win.Spread.Model.CellRange cellRange = sheetView.GetSelection(0);
                                if (cellRange != null)
                                {
                                    sheetView.PrintInfo.PrintType = PrintType.CellRange;
                                    sheetView.PrintInfo.ColStart = cellRange.Column;
                                    sheetView.PrintInfo.ColEnd = cellRange.Column + cellRange.ColumnCount - 1;
                                    sheetView.PrintInfo.RowStart = cellRange.Row;
                                    sheetView.PrintInfo.RowEnd = cellRange.Row + cellRange.RowCount - 1;
                                }
                            }

                            printDialog.PrinterSettings.PrintRange = System.Drawing.Printing.PrintRange.AllPages;
                        }
                        else if (prinetrSetting.PrintRange == System.Drawing.Printing.PrintRange.SomePages)
                        {
                            // A chosen page range goes into info and into the LayoutCache pair
                            // that the step near the top reads again on the next call. That is how
                            // a preview rebuild keeps the range.
                            LayoutCache.CurrentPageIndex = info.PageStart = prinetrSetting.FromPage;
                            LayoutCache.CurrentSheetIndex = info.PageEnd = prinetrSetting.ToPage;
                            info.PrintType = PrintType.PageRange;
                        }
                    }
                }
                else
                {
                    // Direct drawing: the caller's graphics and bounds are used as they are, with
                    // no printer or dialog involved.
                    measureGraphics = graphics;
                    spreadWindowGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(measureGraphics, 96);
                    rectangle = bounds;
                }

                // Measurement graphics are still missing when a document was given without showing
                // the dialog, or when graphics was null. Clipboard output and PDF preview measure
                // on a 96 DPI bitmap the size of NoPrinterSetting.Bounds; other cases ask the
                // printer.
                if (measureGraphics == null)
                {
                    try
                    {
                        if (isClipboardEnabled || (info.Preview && info.PrintToPdf))
                        {
                            Bitmap image = new Bitmap(info.NoPrinterSetting.Bounds.Width, info.NoPrinterSetting.Bounds.Height);
                            image.SetResolution(96, 96);
                            measureGraphics = System.Drawing.Graphics.FromImage(image);
                            image.Dispose();
                        }
                        else
                        {
                            measureGraphics = document.PrinterSettings.CreateMeasurementGraphics(
                                                            document.DefaultPageSettings);
                        }

                        // Page bounds come from the document's default page settings whichever
                        // graphics source was used.
                        rectangle = document.DefaultPageSettings.Bounds;
                    }
                    catch (InvalidPrinterException)
                    {
                        // With an invalid printer, the no-printer bounds are used when no bounds
                        // were set yet. Measurement then uses a control's graphics.
                        if (rectangle.IsEmpty)
                        {
                            rectangle = info.NoPrinterSetting.Bounds;
                        }

                        // The off-screen control is 850 by 1100 and is created only to obtain a
                        // screen Graphics; it is disposed right after.
                        var invalidPrinterLbl = new Control("", -900, -1200, 850, 1100);
                        measureGraphics = invalidPrinterLbl.CreateGraphics();
                        invalidPrinterLbl.Dispose();
                    }
                    catch
                    {
                        // Any other failure also measures on a control's graphics, and always
                        // resets the bounds to 850 by 1100, replacing any bounds set earlier.
                        var lbl = new Control("", -900, -1200, 850, 1100);
                        measureGraphics = lbl.CreateGraphics();
                        lbl.Dispose();
                        rectangle = new Rectangle(0, 0, 850, 1100);
                    }

                    spreadWindowGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(measureGraphics, 96);
                }

                // rectBound keeps the base page bounds, and every sheet starts its layout from
                // them again, since orientation and smart-print rules change rectangle per sheet.
                Rectangle rectBound = rectangle;
                // The start notification runs only for a real print or clipboard output, and only
                // when _skipFirstPageStart is off.
                if (!countOnly || isClipboardEnabled)
                {
                    if (!_skipFirstPageStart)
                    {
                        // RaisePrintMessageBox reports whether the handler cancelled. With no
                        // cancel, a non-empty AbortMessage and a confirmed print, the progress
                        // dialog runs on its own highest-priority thread. A cancel raises
                        // PrintCancelled instead.
                        bool cancelled = RaisePrintMessageBox(ActiveView, info.AbortMessage, printDialogSheetIndex, true,
                            info.Preview && !isInitialized);
                        if (!cancelled && info.AbortMessage != null &&
                            info.AbortMessage.Length > 0 && confirmPrint)
                        {
                            var thread = new Thread(ShowPrintProgressDialog)
                            {
                                Priority = ThreadPriority.Highest
                            };
                            thread.Start();
                        }
                        else if (cancelled)
                        {
                            RaisePrintCancelled(ActiveView);
                        }
                    }
                }

                int printableWidth;
                int printableHeight;
                // Margins are only computed with a PrintDocument. Otherwise both printable sizes
                // are 0; they are copied into each sheet's rowEndCache and colStartCache below.
                if (fromPrintDocument)
                {
                    ApplyPrintMargins(document.DefaultPageSettings, info, out printableWidth, out printableHeight);
                }
                else
                {
                    printableWidth = (printableHeight = 0);
                }

                int pageCount = 0;
                int notePageCount = 0;
                // One painting context is built for the first listed sheet and reused for all of
                // them. sheetView, diagonal lines, zoom and grayscale are switched per sheet in
                // the loop.
                var renderer = new CellPaintingContext(spreadWindowGraphics, measureGraphics, Sheets[sheetIndexes[0]],
                    true, null, true)
                {
                    RightToLeft = (RightToLeft == RightToLeft.Yes)
                };
                // The margin-alignment flag is read once from the printIndex sheet's page setup
                // and used for every sheet's layout.
                bool align = ((Worksheet)Sheets[printIndex].Worksheet).PageSetup.AlignMarginsHeaderFooter;
                // The per-sheet orientation flags are reallocated with one entry per position in
                // sheetIndexes. They are read again by the next call's dialog, by the
                // LandscapeRule and when printing starts.
                LayoutCache.SheetVisibility = new bool[length];
                // printScale is the working zoom during the loop, and tempzoom restores its prior
                // value after all sheets.
                float tempzoom = printScale;
                for (int printingIndex = 0; printingIndex < length; printingIndex++)
                {
                    int sheetIndex = sheetIndexes[printingIndex];
                    SheetView sheetView = Sheets[sheetIndex];
                    ApplyPrintInfoToSheetView(sheetView, info);
                    // When FirstPageNumberValue is -4105, the sheet's page-count cache starts at
                    // the pages already counted on earlier sheets, including note pages; otherwise
                    // it starts at 0. Example: two earlier pages and one note page give 3.
                    sheetView.PrintInfo.printCountCache = sheetView.PrintInfo.FirstPageNumberValue == -4105 ? pageCount + notePageCount : 0;
                    rectangle = rectBound;
                    bool isLandscape;
                    // An orientation chosen in the dialog wins and also brings its paper size and
                    // source into info. Otherwise Landscape, or Auto with a landscape default or a
                    // Form worksheet, gives landscape. Example: Auto, portrait default and a Form
                    // worksheet print landscape.
                    if (LayoutCache.OverrideVisible.HasValue)
                    {
                        isLandscape = LayoutCache.OverrideVisible.Value;
                        info.PaperSize = LayoutCache.DefaultPaperSize;
                        info.PaperSource = LayoutCache.DefaultPaperSource;
                    }
                    else
                    {
                        isLandscape = (info.Orientation == PrintOrientation.Landscape) ||
                                      ((info.Orientation == PrintOrientation.Auto) && (defaultLandscape ||
                                       sheetView.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.Form));
                    }

                    LayoutCache.SheetVisibility[printingIndex] = isLandscape;
                    // With a document, the sheet's orientation and settings are applied first, so
                    // that rectangle is re-read from bounds that match that orientation.
                    if (fromPrintDocument)
                    {
                        document.DefaultPageSettings.Landscape = isLandscape;
                        SetPrintSetting(document.DefaultPageSettings, info);
                        rectangle = document.DefaultPageSettings.Bounds;
                    }

                    renderer.sheetView = sheetView;
                    renderer.EnableDiagonalLine = sheetView.EnableDiagonalLine;
                    // zoomFactor keeps the sheet's configured zoom so it can be restored when no
                    // smart-print rule succeeds.
                    float zoomFactor = sheetView.PrintInfo.ZoomFactor;
                    sheetView.PrintInfo.EffectiveZoomFactor = zoomFactor;
                    // Form worksheets always render at zoom 1.0. A configured zoom of 0 leaves the
                    // renderer at whatever zoom the previous sheet used.
                    var isPhysicalPrint = sheetView.Worksheet.Type == WorksheetType.Form;
                    if (isPhysicalPrint)
                    {
                        renderer.ZoomFactorIncludeDpi = 1.0f;
                    }
                    else if (zoomFactor != 0.0f)
                    {
                        renderer.ZoomFactorIncludeDpi = zoomFactor;
                    }

                    renderer.IsGrayscale = !sheetView.PrintInfo.ShowColor;
                    // printState is cleared so that a sheet whose layout does not fill it adds 0
                    // to pageCount.
                    sheetView.PrintInfo.printState = null;
                    printScale = sheetView.PrintInfo.EffectiveZoomFactor;
                    sheetView.PrintInfo.rowEndCache = printableWidth;
                    sheetView.PrintInfo.colStartCache = printableHeight;
                    RectangleF pageContentSize = new RectangleF(0, 0, 0, 0);
                    RectangleF contentBounds = rectangle;
                    int paperWidthMargin = 0;
                    int paperHeightMargin = 0;

                    // For PDF export, the first-page and odd/even frozen-area blocks below are
                    // skipped.
                    bool isPdfExport = IsPdfExport;
                    // A cancel detected before layout raises PrintCancelled and returns -1;
                    // finally still restores every sheet.
                    if (cancelPrint)
                    {
                        RaisePrintCancelled(ActiveView);
                        if (!_skipFirstPageStart)
                        {
                            RaisePrintMessageBox(ActiveView, sheetView.PrintInfo.AbortMessage, sheetIndex, false,
                                sheetView.PrintInfo.Preview && !isInitialized);
                        }

                        return -1;
                    }

                    // Drawing objects are measured per sheet and cached under its sheet index
                    // before the layout pass.
                    LayoutCache.DrawingObjects[sheetIndex] = GetPrintPageArray(measureGraphics, spreadWindowGraphics, sheetView);

                    // The bool result of ComputePageLayout decides what follows. Smart-print rules
                    // are tried only when UseSmartPrint is on and the result is false, and the
                    // rule loop stops at the first rule after which it is true.
                    bool dividedByWidth =
                        ComputePageLayout(renderer, measureGraphics, sheetView, info,
                            document, rectangle, align, ref pageContentSize, ref contentBounds, ref paperWidthMargin, ref paperHeightMargin,
                            sheetView.PrintInfo.UseSmartPrint, false);
                    // When layout gave the column header no width and the sheet has frozen
                    // columns, the header and footer areas and offsets are zeroed. The print is
                    // limited to the frozen columns as a CellRange and the cached row height is
                    // reset. Example: 2 frozen columns give ColStart 0 and ColEnd 1. The sheet is
                    // laid out again below.
                    int frozenColumnCount = sheetView.FrozenColumnCount;
                    int frozenRowCount = sheetView.FrozenRowCount;
                    bool hasForzenHeaderFooter = false;

                    if (sheetView.PrintInfo.columnHeaderRect.Width <= 0 && frozenColumnCount > 0)
                    {
                        sheetView.PrintInfo.headerRect = sheetView.PrintInfo.subtitleRect =
                            sheetView.PrintInfo.columnHeaderRect =
                                sheetView.PrintInfo.rowHeaderRect =
                                    sheetView.PrintInfo.colFooterRect =
                                        sheetView.PrintInfo.rowFooterRect =
                                            new RectangleF(0, 0, 0, 0);
                        sheetView.PrintInfo.printOffsetRow2 = sheetView.PrintInfo.printOffsetCol2 =
                            sheetView.PrintInfo.printOffsetCol = sheetView.PrintInfo.printOffsetRow = 0;
                        sheetView.PrintInfo.ColStart = 0;
                        sheetView.PrintInfo.ColEnd = frozenColumnCount - 1;
                        LayoutCache.RowHeights[sheetIndex] = 0;
                        sheetView.PrintInfo.PrintType = PrintType.CellRange;
                        hasForzenHeaderFooter = true;
                    }

                    // The same frozen-column reduction for the separate first-page header and
                    // footer areas, used when the page setup asks for a different first page.
                    if (!isPdfExport
                        && ((Worksheet)sheetView.Worksheet).PageSetup.DifferentFirstPageHeaderFooter
                        && sheetView.PrintInfo.firstPageColumnHeaderRect.Width <= 0
                        && frozenColumnCount > 0)
                    {
                        sheetView.PrintInfo.firstPageHeaderRect = sheetView.PrintInfo.firstPageSubtitleRect =
                                sheetView.PrintInfo.firstPageColumnHeaderRect =
                                    sheetView.PrintInfo.firstPageRowHeaderRect =
                                        sheetView.PrintInfo.firstPageColFooterRect =
                                            sheetView.PrintInfo.firstPageRowFooterRect = new RectangleF(0, 0, 0, 0);
                        sheetView.PrintInfo.firstPageOffset =
                            sheetView.PrintInfo.printOffsetCol2 =
                                sheetView.PrintInfo.printOffsetRow2 = 0;
                        sheetView.PrintInfo.ColStart = 0;
                        sheetView.PrintInfo.ColEnd = frozenColumnCount - 1;
                        LayoutCache.RowHeights[sheetIndex] = 0;
                        sheetView.PrintInfo.PrintType = PrintType.CellRange;
                        hasForzenHeaderFooter = true;
                    }

                    // The same reduction for the even-page areas with odd/even headers. Its test
                    // reads the general columnHeaderRect width, like the first block.
                    if (!isPdfExport
                        && ((Worksheet)sheetView.Worksheet).PageSetup.OddAndEvenPagesHeaderFooter &&
                        sheetView.PrintInfo.columnHeaderRect.Width <= 0 && frozenColumnCount > 0)
                    {
                        sheetView.PrintInfo.evenPageHeaderRect = sheetView.PrintInfo.evenPageSubtitleRect =
                                sheetView.PrintInfo.evenPageColumnHeaderRect = sheetView.PrintInfo.evenPageRowHeaderRect =
                                    sheetView.PrintInfo.evenPageColFooterRect = sheetView.PrintInfo.evenPageRowFooterRect =
                                        new RectangleF(0, 0, 0, 0);
                        sheetView.PrintInfo.evenPageOffset =
                            sheetView.PrintInfo.printOffsetCol2 =
                                sheetView.PrintInfo.printOffsetRow2 = 0;
                        sheetView.PrintInfo.ColStart = 0;
                        sheetView.PrintInfo.ColEnd = frozenColumnCount - 1;
                        LayoutCache.RowHeights[sheetIndex] = 0;
                        sheetView.PrintInfo.PrintType = PrintType.CellRange;
                        hasForzenHeaderFooter = true;
                    }

                    // The row counterpart: a zero-height column header with frozen rows limits the
                    // print to rows 0 to frozenRowCount-1 and resets the cached column width. A
                    // sheet with both frozen rows and frozen columns gets both limits.
                    if (sheetView.PrintInfo.columnHeaderRect.Height <= 0 && frozenRowCount > 0)
                    {
                        sheetView.PrintInfo.headerRect = sheetView.PrintInfo.subtitleRect =
                            sheetView.PrintInfo.columnHeaderRect =
                                sheetView.PrintInfo.rowHeaderRect =
                                    sheetView.PrintInfo.colFooterRect =
                                        sheetView.PrintInfo.rowFooterRect =
                                            new RectangleF(0, 0, 0, 0);
                        sheetView.PrintInfo.printOffsetRow2 = sheetView.PrintInfo.printOffsetCol2 =
                            sheetView.PrintInfo.printOffsetCol = sheetView.PrintInfo.printOffsetRow = 0;
                        sheetView.PrintInfo.RowStart = 0;
                        sheetView.PrintInfo.RowEnd = frozenRowCount - 1;
                        LayoutCache.ColumnWidths[sheetIndex] = 0;
                        sheetView.PrintInfo.PrintType = PrintType.CellRange;
                        hasForzenHeaderFooter = true;
                    }

                    // Row counterpart for the first-page areas, gated by
                    // DifferentFirstPageHeaderFooter and skipped for PDF export.
                    if (!isPdfExport
                        && ((Worksheet)sheetView.Worksheet).PageSetup.DifferentFirstPageHeaderFooter &&
                        sheetView.PrintInfo.columnHeaderRect.Height <= 0 && frozenRowCount > 0)
                    {
                        sheetView.PrintInfo.firstPageHeaderRect = sheetView.PrintInfo.firstPageSubtitleRect =
                                sheetView.PrintInfo.firstPageColumnHeaderRect =
                                    sheetView.PrintInfo.firstPageRowHeaderRect =
                                        sheetView.PrintInfo.firstPageColFooterRect =
                                            sheetView.PrintInfo.firstPageRowFooterRect = new RectangleF(0, 0, 0, 0);
                        sheetView.PrintInfo.firstPageOffset =
                            sheetView.PrintInfo.printOffsetCol2 =
                                sheetView.PrintInfo.printOffsetRow2 = 0;
                        sheetView.PrintInfo.RowStart = 0;
                        sheetView.PrintInfo.RowEnd = frozenRowCount - 1;
                        LayoutCache.ColumnWidths[sheetIndex] = 0;
                        sheetView.PrintInfo.PrintType = PrintType.CellRange;
                        hasForzenHeaderFooter = true;
                    }

                    // Row counterpart for the even-page areas, gated by
                    // OddAndEvenPagesHeaderFooter and skipped for PDF export.
                    if (!isPdfExport
                        && ((Worksheet)sheetView.Worksheet).PageSetup.OddAndEvenPagesHeaderFooter &&
                        sheetView.PrintInfo.columnHeaderRect.Height <= 0 && frozenRowCount > 0)
                    {
                        sheetView.PrintInfo.evenPageHeaderRect = sheetView.PrintInfo.evenPageSubtitleRect =
                                sheetView.PrintInfo.evenPageColumnHeaderRect = sheetView.PrintInfo.evenPageRowHeaderRect =
                                    sheetView.PrintInfo.evenPageColFooterRect = sheetView.PrintInfo.evenPageRowFooterRect =
                                        new RectangleF(0, 0, 0, 0);
                        sheetView.PrintInfo.evenPageOffset =
                            sheetView.PrintInfo.printOffsetCol2 =
                                sheetView.PrintInfo.printOffsetRow2 = 0;
                        sheetView.PrintInfo.RowStart = 0;
                        sheetView.PrintInfo.RowEnd = frozenRowCount - 1;
                        LayoutCache.ColumnWidths[sheetIndex] = 0;
                        sheetView.PrintInfo.PrintType = PrintType.CellRange;
                        hasForzenHeaderFooter = true;
                    }

                    //Re-Print
                    if (hasForzenHeaderFooter)
                    {
                        // The reduced frozen-area range is laid out again with the smart-print
                        // argument off.
                        dividedByWidth = ComputePageLayout(renderer, measureGraphics, sheetView, info,
                            document, rectangle, align, ref pageContentSize, ref contentBounds, ref paperWidthMargin, ref paperHeightMargin,
                            false, true);
                    }

                    // A cancel during re-layout returns -1; this checkpoint shows the message box
                    // without testing _skipFirstPageStart.
                    if (cancelPrint)
                    {
                        RaisePrintCancelled(ActiveView);
                        RaisePrintMessageBox(ActiveView, sheetView.PrintInfo.AbortMessage, printSheetIndex, false,
                            sheetView.PrintInfo.Preview && !isInitialized);
                        return -1;
                    }

                    // Each rule starts from cleared print caches and a false result, and is
                    // checked for cancel first. A rule that leaves dividedByWidth true ends the
                    // loop, and the settings it chose are kept.
                    if (sheetView.PrintInfo.UseSmartPrint && !dividedByWidth)
                    {
                        foreach (SmartPrintRule rule in sheetView.PrintInfo.SmartPrintRules)
                        {
                            sheetView.ClearPrintCaches();
                            if (cancelPrint)
                            {
                                RaisePrintCancelled(ActiveView);
                                if (!_skipFirstPageStart)
                                {
                                    RaisePrintMessageBox(ActiveView, sheetView.PrintInfo.AbortMessage, printSheetIndex, false,
                                        sheetView.PrintInfo.Preview && !isInitialized);
                                }

                                return -1;
                            }

                            dividedByWidth = false;
                            if (rule is BestFitColumnRule)
                            {
                                // Best-fit columns are tried only when the sheet does not already
                                // use them. On failure, Current and All turn best fit off again,
                                // and All also reloads printScale; None leaves best fit on for the
                                // following rules.
                                if (!sheetView.PrintInfo.BestFitCols)
                                {
                                    sheetView.PrintInfo.useBestFitCols = true;
                                    dividedByWidth = ComputePageLayout(renderer, measureGraphics, sheetView,
                                        info, document, rectangle, align, ref pageContentSize,
                                        ref contentBounds, ref paperWidthMargin, ref paperHeightMargin, true, true);
                                    if (!dividedByWidth)
                                    {
                                        if (rule.ResetOption == ResetOption.Current)
                                        {
                                            sheetView.PrintInfo.useBestFitCols = false;
                                        }
                                        else if (rule.ResetOption == ResetOption.All)
                                        {
                                            sheetView.PrintInfo.useBestFitCols = false;
                                            printScale = sheetView.PrintInfo.EffectiveZoomFactor;
                                        }
                                    }
                                }
                            }
                            else if (rule is ScaleRule)
                            {
                                // Scaling steps down from StartFactor by Interval until the page
                                // fits or the factor falls below EndFactor. Example: Start 1.0,
                                // Interval 0.1, End 0.5 tries 1.0, 0.9, ..., 0.5. An Interval of 0
                                // or less stops after the first try.
                                var scaleRule = (ScaleRule) rule;
                                // order keeps the renderer's zoom for the reset cases. The bounds
                                // and orientation are taken once from the document, or from the
                                // caller's bounds and the sheet's flag, and passed to
                                // LayoutPageContent on every try. Each factor is computed from
                                // StartFactor instead of by repeated subtraction, so rounding does
                                // not build up over the steps.
                                printScale = scaleRule.StartFactor;
                                var scaleTimes = 0;
                                var order = renderer.ZoomFactorIncludeDpi;
                                var landscapeBoundchange = fromPrintDocument
                                    ? GetPrintableBounds(document.DefaultPageSettings)
                                    : (RectangleF) bounds;
                                var isLndscape = fromPrintDocument
                                    ? document.DefaultPageSettings.Landscape
                                    : isLandscape;
                                var printableBounds = fromPrintDocument
                                    ? document.DefaultPageSettings.Bounds
                                    : bounds;

                                while (printScale >= scaleRule.EndFactor && !dividedByWidth)
                                {
                                    // Each try stores the factor on the sheet, clears the caches
                                    // and sets the renderer to the same zoom before laying out
                                    // again.
                                    sheetView.PrintInfo.EffectiveZoomFactor = printScale;
                                    sheetView.ClearPrintCaches();
                                    renderer.ZoomFactorIncludeDpi = sheetView.PrintInfo.EffectiveZoomFactor;
                                    dividedByWidth = LayoutPageContent(renderer, measureGraphics, sheetView,
                                        info, document, landscapeBoundchange, isLndscape,
                                        printableBounds, rectangle, align, ref pageContentSize, ref contentBounds, ref paperWidthMargin, ref paperHeightMargin,
                                        true, true);
                                    if (!dividedByWidth)
                                    {
                                        if (scaleRule.Interval <= 0)
                                        {
                                            break;
                                        }

                                        ++scaleTimes;
                                        printScale = scaleRule.StartFactor - scaleTimes * scaleRule.Interval;
                                    }
                                }

                                // When no factor fits, Current and All set printScale from
                                // EffectiveZoomFactor, which now holds the last factor tried, and
                                // put back the renderer zoom saved in order; All also turns best
                                // fit off. None leaves both at EndFactor.
                                if (!dividedByWidth)
                                {
                                    if (rule.ResetOption == ResetOption.Current)
                                    {
                                        printScale = sheetView.PrintInfo.EffectiveZoomFactor;
                                        renderer.ZoomFactorIncludeDpi = order;
                                    }
                                    else if (rule.ResetOption == ResetOption.All)
                                    {
                                        sheetView.PrintInfo.useBestFitCols = false;
                                        printScale = sheetView.PrintInfo.EffectiveZoomFactor;
                                        renderer.ZoomFactorIncludeDpi = order;
                                    }
                                    else
                                    {
                                        printScale = scaleRule.EndFactor;
                                        renderer.ZoomFactorIncludeDpi = scaleRule.EndFactor;
                                    }
                                }
                            }
                            else if (rule is LandscapeRule)
                            {
                                // LandscapeRule only acts with a PrintDocument; without one the
                                // result stays false. A portrait page is switched to landscape,
                                // and the flag is recorded unless an override orientation is set.
                                // A page already landscape is laid out with the caller's bounds.
                                bool originalOrientation = LayoutCache.GetSheetVisible(printingIndex);
                                bool isMixPageSet = LayoutCache.HasOverride();
                                RectangleF lst2LstSize = pageContentSize;
                                if (fromPrintDocument)
                                {
                                    if (!document.DefaultPageSettings.Landscape)
                                    {
                                        if (!isMixPageSet)
                                        {
                                            LayoutCache.SheetVisibility[printingIndex] = true;
                                        }

                                        document.DefaultPageSettings.Landscape = true;
                                        rectangle = document.DefaultPageSettings.Bounds;
                                    }
                                    else
                                    {
                                        rectangle = bounds;
                                    }

                                    dividedByWidth =
                                        ComputePageLayout(renderer, measureGraphics, sheetView, info, document,
                                            rectangle, align, ref pageContentSize, ref contentBounds, ref paperWidthMargin, ref paperHeightMargin,
                                            true, false);
                                }

                                // On failure with a reset option, the orientation goes back to the
                                // override value or to defaultLandscape with the saved flag, and
                                // the earlier content size is restored. All also drops best fit
                                // and reloads printScale.
                                if (!dividedByWidth)
                                {
                                    if (rule.ResetOption == ResetOption.All)
                                    {
                                        sheetView.PrintInfo.useBestFitCols = false;
                                        printScale = sheetView.PrintInfo.EffectiveZoomFactor;
                                    }

                                    if (rule.ResetOption != ResetOption.None)
                                    {
                                        if (fromPrintDocument)
                                        {
                                            if (isMixPageSet)
                                            {
                                                document.DefaultPageSettings.Landscape = LayoutCache.OverrideVisible.Value;
                                            }
                                            else
                                            {
                                                document.DefaultPageSettings.Landscape = defaultLandscape;
                                                LayoutCache.SheetVisibility[printingIndex] =
                                                    originalOrientation;
                                            }

                                            rectangle = document.DefaultPageSettings.Bounds;
                                        }

                                        pageContentSize = lst2LstSize;
                                    }
                                }
                            }
                            else if (sheetView.PrintInfo.PrintToPdf &&
                                     rule is SmartPaperRule) //If user choose print to PDF, we add case SmartPaperRule
                            {
                                // SmartPaperRule is only used for PDF output: the needed content
                                // size plus the margins becomes a custom paper. If either side
                                // exceeds 19200, the printer's default paper size is used instead.
                                // In landscape the width and height are swapped, because PaperSize
                                // is given in portrait terms.
                                var bestPaperSize = GetPrintBounds(renderer, sheetView);
                                bestPaperSize.Width = bestPaperSize.Width + paperWidthMargin;
                                bestPaperSize.Height = bestPaperSize.Height + paperHeightMargin;
                                if (fromPrintDocument)
                                {
                                    if (bestPaperSize.Width > 19200f ||
                                        bestPaperSize.Height > 19200f)
                                    {
                                        bestPaperSize.Width =
                                            document.PrinterSettings.DefaultPageSettings.PaperSize.Width;
                                        bestPaperSize.Height =
                                            document.PrinterSettings.DefaultPageSettings.PaperSize.Height;
                                    }

                                    if (document.DefaultPageSettings.Landscape)
                                    {
                                        document.DefaultPageSettings.PaperSize =
                                            new PaperSize("Custom", (int) bestPaperSize.Height,
                                                (int) bestPaperSize.Width);
                                    }
                                    else
                                    {
                                        document.DefaultPageSettings.PaperSize =
                                            new PaperSize("Custom", (int) bestPaperSize.Width,
                                                (int) bestPaperSize.Height);
                                    }

                                    document.PrinterSettings.DefaultPageSettings.PaperSize =
                                        document.DefaultPageSettings.PaperSize;
                                }

                                // The layout with the new paper counts as a success whatever
                                // ComputePageLayout returns, so no later rule runs.
                                ComputePageLayout(renderer, measureGraphics, sheetView, info, document,
                                    rectangle, align, ref pageContentSize, ref contentBounds, ref paperWidthMargin, ref paperHeightMargin,
                                    true, false);
                                dividedByWidth = true;
                            }

                            if (dividedByWidth)
                            {
                                break;
                            }
                        }

                        // A cancel during the rule loop returns -1 after the usual notifications.
                        if (cancelPrint)
                        {
                            RaisePrintCancelled(ActiveView);
                            if (!_skipFirstPageStart)
                            {
                                RaisePrintMessageBox(ActiveView, sheetView.PrintInfo.AbortMessage, printSheetIndex, false,
                                    sheetView.PrintInfo.Preview && !isInitialized);
                            }

                            return -1;
                        }

                        // When every rule failed, the sheet goes back to its configured state:
                        // caches cleared, best fit off, the original zoom and orientation
                        // restored. It is then laid out once more with the smart-print argument
                        // off.
                        if (!dividedByWidth)
                        {
                            sheetView.ClearPrintCaches();
                            sheetView.PrintInfo.useBestFitCols = false;
                            sheetView.PrintInfo.EffectiveZoomFactor = zoomFactor;
                            renderer.ZoomFactorIncludeDpi = sheetView.PrintInfo.EffectiveZoomFactor;
                            printScale = sheetView.PrintInfo.EffectiveZoomFactor;
                            if (LayoutCache.SheetVisibility[printingIndex] != isLandscape)
                            {
                                LayoutCache.SheetVisibility[printingIndex] = isLandscape;
                            }

                            if (fromPrintDocument)
                            {
                                document.DefaultPageSettings.Landscape = isLandscape;
                                rectangle = document.DefaultPageSettings.Bounds;
                            }
                            else
                            {
                                rectangle = bounds;
                            }

                            dividedByWidth = ComputePageLayout(renderer, measureGraphics, sheetView, info,
                                document, rectangle, align, ref pageContentSize, ref contentBounds, ref paperWidthMargin, ref paperHeightMargin,
                                false, false);
                        }
                    }

                    // In count-only runs with notes at the end, PrintSheetPage leaves the note
                    // page count in zoomFactorCache. That count is added to totalPages and the
                    // pending-note fields are reset. For PDF output the page number is put back,
                    // and the count is kept in pageStartCache.
                    if (countOnly && sheetView.PrintInfo.PrintNotes == PrintNotes.AtEnd)
                    {
                        int pageidx = 0;
                        if (sheetView.PrintInfo.PrintToPdf & countOnly)
                        {
                            pageidx = sheetView.PrintInfo.pageNumber;
                        }

                        PrintSheetPage(measureGraphics, sheetView, true);
                        totalPages += sheetView.PrintInfo.zoomFactorCache;
                        hasPendingNotes = false;
                        pendingCount = -1;
                        pendingOddPageCount = -1;
                        if (sheetView.PrintInfo.PrintToPdf & countOnly)
                        {
                            sheetView.PrintInfo.pageNumber = pageidx;
                            sheetView.PrintInfo.pageStartCache = sheetView.PrintInfo.zoomFactorCache;
                        }

                        sheetView.PrintInfo.zoomFactorCache = 0;
                    }

                    // Swaps the two zooms: the sheet's effective zoom takes printScale and
                    // printScale takes the previous effective zoom. Example: effective 0.8 and
                    // printScale 1.0 become effective 1.0 and printScale 0.8.
                    zoomFactor = sheetView.PrintInfo.EffectiveZoomFactor;
                    sheetView.PrintInfo.EffectiveZoomFactor = printScale;
                    printScale = zoomFactor;
                    if (cancelPrint)
                    {
                        RaisePrintCancelled(ActiveView);
                        if (!_skipFirstPageStart)
                        {
                            RaisePrintMessageBox(ActiveView, sheetView.PrintInfo.AbortMessage, printSheetIndex, false,
                                sheetView.PrintInfo.Preview && !isInitialized);
                        }

                        return -1;
                    }

                    if (fromPrintDocument)
                    {
                        // For a valid printer or a preview, notes at the end are measured the same
                        // way in a real run. The page number is restored, and the note pages are
                        // added to notePageCount, which later feeds the preview name and the next
                        // sheet's page-number seed.
                        if (document.PrinterSettings.IsValid || info.Preview)
                        {
                            if (!countOnly && sheetView.PrintInfo.PrintNotes == PrintNotes.AtEnd)
                            {
                                int pageidx = sheetView.PrintInfo.pageNumber;
                                PrintSheetPage(measureGraphics, sheetView, true);
                                hasPendingNotes = false;
                                pendingCount = -1;
                                pendingOddPageCount = -1;
                                sheetView.PrintInfo.pageNumber = pageidx;
                                notePageCount += sheetView.PrintInfo.zoomFactorCache;
                                sheetView.PrintInfo.pageStartCache = sheetView.PrintInfo.zoomFactorCache;
                                sheetView.PrintInfo.zoomFactorCache = 0;
                            }
                        }
                    }

                    // Only the page count from the sheet's layout state goes into pageCount; note
                    // pages were counted separately above.
                    pageCount +=
                        sheetView.PrintInfo.printState != null
                            ? sheetView.PrintInfo.printState.PageCount
                            : 0;
                    // When counting, the distinct row and column page numbers of the sheet's pages
                    // are collected in the order they appear, and the first of each is dropped.
                    // The rest are stored as the sheet's page breaks. Example: RowPageNumber
                    // values 1, 1, 12, 12 give row breaks {12}.
                    if (countOnly && sheetView.PrintInfo.printState != null)
                    {
                        var copedPrintingAreaRow = new ArrayList();
                        var copedPrintingAreaCol = new ArrayList();
                        for (int i = 0; i < sheetView.PrintInfo.printState.PageCount; i++)
                        {
                            int printingAreaRow =
                                sheetView.PrintInfo.printState[i].RowPageNumber;
                            int printingAreaCol =
                                sheetView.PrintInfo.printState[i].ColPageNumber;
                            if (!copedPrintingAreaRow.Contains(printingAreaRow))
                            {
                                copedPrintingAreaRow.Add(printingAreaRow);
                            }

                            if (!copedPrintingAreaCol.Contains(printingAreaCol))
                            {
                                copedPrintingAreaCol.Add(printingAreaCol);
                            }
                        }

                        if (copedPrintingAreaRow.Count > 0)
                        {
                            copedPrintingAreaRow.RemoveAt(0);
                        }

                        if (copedPrintingAreaCol.Count > 0)
                        {
                            copedPrintingAreaCol.RemoveAt(0);
                        }

                        if (pageColumnBreaks == null)
                        {
                            pageColumnBreaks = new Dictionary<int, int[]>();
                        }

                        if (pageRowBreaks == null)
                        {
                            pageRowBreaks = new Dictionary<int, int[]>();
                        }

                        // Dictionary.Add throws when the sheet index is already present, so a
                        // sheet index listed twice, or left from an earlier count, is not
                        // accepted.
                        pageColumnBreaks.Add(sheetIndex, (int[]) copedPrintingAreaCol.ToArray(typeof (int)));
                        pageRowBreaks.Add(sheetIndex, (int[]) copedPrintingAreaRow.ToArray(typeof (int)));
                    }
                }

                // Restores the working zoom saved before the sheet loop.
                printScale = tempzoom;
                if (fromPrintDocument)
                {
                    // Printing and preview need a valid printer or a preview request, and a run
                    // that is not countOnly. The document takes the first sheet's orientation and
                    // settings before printing starts.
                    if ((document.PrinterSettings.IsValid || info.Preview) && !countOnly)
                    {
                        document.DefaultPageSettings.Landscape = LayoutCache.GetSheetVisible(0);
                        SetPrintSetting(document.DefaultPageSettings,
                            Sheets[printSheetOrder[0]].PrintInfo);
                        if (info.EnhancePreview || info.ShowPageSetupButton)
                        {
                            ResetPrintPageSettings();
                        }

                        InitPrintingSettings();
                        // Opens a new preview session unless one is already open or
                        // _skipFirstPageStart is set.
                        if (info.Preview && !isInitialized && !_skipFirstPageStart)
                        {
                            bool showPageSetupButton =
                                info.EnhancePreview ||
                                info.ShowPageSetupButton;
                            // With the page-setup button or any type other than PageRange, the
                            // preview shows all pages. Otherwise the range is clamped and applied
                            // to the document. Example: PageStart 0 and PageEnd -5 become 1 and
                            // -1.
                            if (showPageSetupButton || info.PrintType != PrintType.PageRange)
                            {
                                info.PageStart = 1;
                                info.PageEnd = -1;
                            }
                            else
                            {
                                info.PageStart = Math.Max(1, info.PageStart);
                                info.PageEnd = Math.Max(-1, info.PageEnd);
                                SetFromPageAndToPage(document);
                            }

                            // The host form's Closing handler is attached for the preview session
                            // and removed again on every exit path of this block.
                            if (TopLevelControl is Form)
                            {
                                ((Form) TopLevelControl).Closing += OnUseFormClosing;
                            }

                            // isInitialized marks the open preview session and routes printing
                            // through a PreviewPrintController.
                            isInitialized = true;
                            document.PrintController = new PreviewPrintController();
                            // The existing preview dialog is reused unless there is none, it needs
                            // a new control for this sheet and settings, or the page-setup button
                            // is wanted on a plain dialog.
                            bool needNewControl = printPreviewDialog is SpreadPrintPreviewDialog &&
                                                 ((SpreadPrintPreviewDialog) printPreviewDialog).NeedCreateNewControl(
                                                     printIndex, info);
                            if ((printPreviewDialog == null) || needNewControl ||
                                (!(printPreviewDialog is SpreadPrintPreviewDialog) && showPageSetupButton))
                            {
                                printPreviewDialog = showPageSetupButton ? new SpreadPrintPreviewDialog(this) : new PrintPreviewDialog();
                                printPreviewDialog.Text = Localizer.Instance.GetLocalizedText(
                                    printPreviewDialog, "Caption", ResourceHolder.Resources.GetString("PrintPreviewDialog"));
                                printPreviewDialog.StartPosition = FormStartPosition.CenterScreen;
                                printPreviewDialog.ShowInTaskbar = true;
                            }

                            printPreviewDialog.Document = document;
                            PrintPreviewControl previewControl = null;
                            var control = printPreviewDialog as SpreadPrintPreviewDialog;
                            if (control != null)
                            {
                                previewControl = control.PrintPreviewControl;
                            }
                            else
                            {
                                // For a plain PrintPreviewDialog, the preview control is found
                                // among the dialog's controls and reset to zoom 1.0 at the first
                                // page. In a split button with ImageIndex 1, every menu item is
                                // unchecked and then the fifth is checked.
                                foreach (object obj in printPreviewDialog.Controls)
                                {
                                    if (obj is PrintPreviewControl)
                                    {
                                        previewControl = (PrintPreviewControl) obj;
                                        previewControl.Zoom = 1.0;
                                        previewControl.StartPage = 0;
                                    }
                                    else
                                    {
                                        if (obj is ToolStrip)
                                        {
                                            foreach (object obj2 in ((ToolStrip) obj).Items)
                                            {
                                                if (obj2 is ToolStripSplitButton)
                                                {
                                                    var item = (ToolStripSplitButton) obj2;
                                                    if (item.ImageIndex == 1)
                                                    {
                                                        foreach (ToolStripMenuItem item2 in item.DropDownItems)
                                                        {
                                                            item2.Checked = false;
                                                        }

                                                        if (item.DropDownItems[4] is ToolStripMenuItem)
                                                        {
                                                            ((ToolStripMenuItem) item.DropDownItems[4]).Checked =
                                                                true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The dialog is shown only when RaisePrintPreviewShowing returns
                            // false.
                            if (!RaisePrintPreviewShowing(ActiveView, printPreviewDialog, previewControl))
                            {
                                try
                                {
                                    // An empty document name is filled with the total page count,
                                    // note pages included, while the dialog is open, and cleared
                                    // again afterwards.
                                    bool isDocumentNameEmpty = string.IsNullOrEmpty(printPreviewDialog.Document.DocumentName);
                                    if (isDocumentNameEmpty && pageCount != 0)
                                    {
                                        printPreviewDialog.Document.DocumentName = (pageCount + notePageCount).ToString();
                                    }

                                    printPreviewDialog.Closing += OnPrintPreviewControlClosing;
                                    if (printPreviewDialog is SpreadPrintPreviewDialog)
                                    {
                                        if (info.EnhancePreview || info.ShowPageSetupButton)
                                        {
                                            ((SpreadPrintPreviewDialog) printPreviewDialog)
                                                .EnhancePreviewButtonClicked += OnPageSetupButtonClicked;
                                        }
                                    }

                                    // isRowHeaderVisible is true only while the preview dialog is
                                    // open, and the finally block below clears it. The outer
                                    // finally reads it to decide _isPrintPreviewActive.
                                    isRowHeaderVisible = true;
                                    printPreviewDialog.ShowDialog(this);
                                    if (isDocumentNameEmpty)
                                    {
                                        printPreviewDialog.Document.DocumentName = string.Empty;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An InvalidOperationException is shown as it is; any other
                                    // failure is shown as an out-of-memory error with a resource
                                    // message. The session is then closed and the dialog disposed
                                    // so the next preview builds a new one.
                                    if (printPreviewDialog != null)
                                    {
                                        Exception exception;
                                        if (ex is InvalidOperationException)
                                        {
                                            exception = ex;
                                        }
                                        else
                                        {
                                            exception =
                                                new OutOfMemoryException(
                                                    SpreadResources.Strings.GetString("RalraNo.InsufficientMemory"));
                                        }

                                        ShowErrorMessageDialog(spreadView, false, EditError.None,
                                            -1, -1, exception.Message, exception,
                                            false);
                                        isInitialized = false;
                                        _isPrintPreviewActive = true;
                                        IsAbortRequested = false;
                                        if (TopLevelControl is Form)
                                        {
                                            ((Form) TopLevelControl).Closing -= OnUseFormClosing;
                                        }

                                        printPreviewDialog.Dispose();
                                        printPreviewDialog = null;
                                    }
                                }
                                finally
                                {
                                    isRowHeaderVisible = false;
                                }
                            }

                            // After the dialog closes, the session flags are reset and the form
                            // handler is detached. A pending recalculation also disposes the
                            // dialog, so the next preview recreates it.
                            isInitialized = false;
                            _isPrintPreviewActive = true;
                            IsAbortRequested = false;
                            if (TopLevelControl is Form)
                            {
                                ((Form) TopLevelControl).Closing -= OnUseFormClosing;
                            }

                            if (isRecalcPending)
                            {
                                if (printPreviewDialog != null)
                                {
                                    printPreviewDialog.Dispose();
                                    printPreviewDialog = null;
                                }

                                isRecalcPending = false;
                            }
                        }
                        else if (!_skipFirstPageStart)
                        {
                            // A direct print clamps the page range, except for preview controllers
                            // and non-PageRange jobs, which print all pages.
                            if (document.PrintController.IsPreview || info.PrintType != PrintType.PageRange)
                            {
                                info.PageStart = 1;
                                info.PageEnd = -1;
                            }
                            else
                            {
                                info.PageStart = Math.Max(1, info.PageStart);
                                info.PageEnd = Math.Max(-1, info.PageEnd);
                            }

                            // A confirmed print restarts at the first sheet in the order and calls
                            // document.Print. A printSheetIndex of -1 resets the page settings
                            // instead, and a cancelled dialog raises PrintCancelled.
                            if (confirmPrint)
                            {
                                PrintSheetIndex = 0;
                                printSheetIndex = printSheetOrder[PrintSheetIndex];
                                if (!document.PrintController.IsPreview)
                                {
                                    SetFromPageAndToPage(document);
                                }

                                if (printSheetIndex != -1)
                                {
                                    document.Print();
                                }
                                else
                                {
                                    ResetPrintPageSettings();
                                }
                            }
                            else
                            {
                                RaisePrintCancelled(ActiveView);
                            }
                        }
                        else if (confirmPrint)
                        {
                            // With _skipFirstPageStart and a confirmed print, the open preview is
                            // refreshed in place: all pages, and the document name set to
                            // pageCount when empty.
                            PrintSheetIndex = 0;
                            printSheetIndex = printSheetOrder[PrintSheetIndex];
                            info.PageStart = 1;
                            info.PageEnd = -1;
                            if (printPreviewDialog is SpreadPrintPreviewDialog)
                            {
                                bool isDocumentNameEmpty = string.IsNullOrEmpty(printPreviewDialog.Document.DocumentName);
                                if (isDocumentNameEmpty && pageCount != 0)
                                {
                                    printPreviewDialog.Document.DocumentName = pageCount.ToString();
                                }

                                ((SpreadPrintPreviewDialog) printPreviewDialog).ChangePrintPreviewNewControl();
                            }
                        }
                    }
                    else if (info.PrintToPdf)
                    {
                        // With no valid printer and no preview, PDF output still has its page
                        // range normalised and applied.
                        if (info.PrintType == PrintType.PageRange)
                        {
                            info.PageStart = Math.Max(1, info.PageStart);
                            info.PageEnd = Math.Max(-1, info.PageEnd);
                            SetFromPageAndToPage(document);
                        }
                        else
                        {
                            info.PageStart = 1;
                            info.PageEnd = -1;
                        }
                    }
                }
                else if (previewPage <= pageCount)
                {
                    // Draws one page on the caller's graphics. pageNumber is zero-based and offset
                    // by PageStart for page ranges. Example: PageStart 3 and previewPage 2 give
                    // pageNumber 3; without a range, previewPage 2 gives 1.
                    var temp = Sheets[printSheetIndex];

                    if (temp.PrintInfo.PrintType == PrintType.PageRange)
                    {
                        temp.PrintInfo.pageNumber = temp.PrintInfo.PageStart - 1 + (previewPage - 1);
                    }
                    else
                    {
                        temp.PrintInfo.pageNumber = previewPage - 1;
                    }

                    PrintSheetView(spreadWindowGraphics, temp, null,
                        temp.PrintInfo.Orientation == PrintOrientation.Landscape);
                }

                // Both graphics objects are disposed, and the count-only note pages plus the
                // layout page count are returned.
                spreadWindowGraphics.Dispose();
                measureGraphics.Dispose();
                totalPages += pageCount;
                return totalPages;
            }
            finally
            {
                // Runs on every exit, including the early returns of 0 and -1.
                if ((LegacyBehaviors & LegacyBehaviors.Style) == 0)
                {
                    spreadView.EndPrint();
                }

                // _isPrintPreviewActive is set unless an abort is pending or the preview dialog is
                // still marked visible.
                if (!IsAbortRequested && !isRowHeaderVisible)
                {
                    _isPrintPreviewActive = true;
                }

                // Each listed sheet gets back the PrintInfo saved before the try block.
                for (int i = 0; i < length; i++)
                {
                    var sheetIndex = sheetIndexes[i];
                    Sheets[sheetIndex].RestorePrintInfo();
                }

                // The dialog suppression flag lasts one call, and IsPrinting returns to the
                // caller's value.
                isFocusRectVisible = false;
                IsPrinting = tempSpreadIsPrinting;
            }
        }

        #endregion Print Property
    }
}
