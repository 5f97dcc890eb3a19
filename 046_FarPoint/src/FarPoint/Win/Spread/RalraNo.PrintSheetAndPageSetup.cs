/*
 * Prints sheets of the RalraNo control, shows its page-setup dialog, and lets a caller measure and
 * draw pages onto its own Graphics. The public PrintSheet overloads lead into PrintSheetCore.
 * PrintSheetCore checks the sheet index and either prints a preview on the calling thread or
 * checks the PDF target and starts a print thread. A sheet that the control does not hold is
 * printed through a temporary RalraNo whose print events are passed on to this control. The
 * owner-print methods swap in a fresh PrintState, lay out the sheet and copy the results out.
 * These paths share several fields: printSheetIndex, requestedPrintSheet, cachedActiveRow,
 * PageState, printQueue, allowEditing and IsLayoutSuspended2.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using FarPoint.Win;
using FarPoint.Win.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;
using System.CodeDom;
using FarPoint.Win.Spread.DrawingSpace;
using System.Linq;
using System.Text;
using FarPoint.Win.Touch;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the Win spread.
	/// </summary>
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, global::FarPoint.Win.Touch.IManipulationEvents, global::FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        /// <summary>
        /// Builds the index of drawing regions to print for the sheet. Shapes are included when
        /// PrintShapes is set, and comment shapes when PrintNotes is AsDisplayed. With neither
        /// option set, it returns an empty index without reading the worksheet. Every region is
        /// added through AddShapeDrawingRegion.
        /// </summary>
        private RangeIndex<GrapeCity.Spreadsheet.Drawing.DrawingObject> CollectPrintDrawings(System.Drawing.Graphics g, WindowsGraphics wig, SheetView sheet)
        {
            RangeIndex<GrapeCity.Spreadsheet.Drawing.DrawingObject> list = new RangeIndex<GrapeCity.Spreadsheet.Drawing.DrawingObject>();
            bool flag = sheet.PrintInfo.PrintShapes;
            bool flag2 = sheet.PrintInfo.PrintNotes == PrintNotes.AsDisplayed;
            if (flag || flag2)
            {
                WorksheetDrawing drawing = ((Worksheet)sheet.Worksheet).Drawing;
                IShapes shapes = ((IWorksheet)sheet.Worksheet).Shapes;
                int count = shapes.Count;
                // One drawing context, built at the printing zoom factor and flagged as printing,
                // is shared by every shape and comment so that all regions are measured the same
                // way.
                GraphicsDrawingContext obj = new GraphicsDrawingContext(wig, sheet.Worksheet.WorkbookImpl, sheet.PrintInfo.PrintingZoomFactor, false);
                obj.IsPrinting = true;
                if (flag && count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        IShape shape = shapes[i];
                        AddShapeDrawingRegion(g, sheet, obj, list, shape);
                    }
                }
                // The comments collection is read even when only shapes are printed, but its loop
                // runs only when notes are printed as displayed.
                IComments comments = ((IWorksheet)sheet.Worksheet).Comments;
                int count2 = comments.Count;
                if (flag2 && comments.Count > 0)
                {
                    for (int j = 0; j < count2; j++)
                    {
                        IComment comment = comments[j];
                        // A comment is printed through its shape, so it takes the same region path
                        // as an ordinary shape.
                        AddShapeDrawingRegion(g, sheet, obj, list, comment.Shape as GrapeCity.Spreadsheet.Drawing.IShape);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Turns the document-wide start page into a sheet and a page within that sheet. It walks
        /// PageSheetIndexes from CurrentPrintPage. A sheet holds printSession.Count pages, plus
        /// currentRow note pages when notes print AtEnd. Example: PageStart is 5 and the first two
        /// sheets have 3 and 4 pages. num2 starts at 4; since 4 &gt;= 3 it becomes 1 and the next
        /// sheet is taken. Since 1 &lt; 4, that sheet's currentPageIndex is set to 1, its second
        /// page.
        /// </summary>
        private void ApplyPageSettings(PrintDocument doc)
        {
            PrintInfo info = PageState.PrintInfo;
            int pageStart = info.PageStart;
            // PageStart counts from 1, while the offset that the loop subtracts from counts from
            // 0.
            int num2 = pageStart - 1;
            while (printSheetIndex >= 0)
            {
                SheetView sheet = Sheets[printSheetIndex];
                PrintInfo info2 = sheet.PrintInfo;
                // The offset skips past every page of this sheet, so those pages are subtracted
                // and the walk moves on to the next entry in PageSheetIndexes.
                if (num2 >= (info2.printSession.Count + ((info2.PrintNotes == PrintNotes.AtEnd) ? info2.currentRow : 0)))
                {
                    num2 -= info2.printSession.Count + ((info2.PrintNotes == PrintNotes.AtEnd) ? info2.currentRow : 0);
                    CurrentPrintPage++;
                    if (CurrentPrintPage >= PageSheetIndexes.Length)
                    {
                        // When the list runs out, printSheetIndex becomes -1 and the method
                        // returns before touching the document's settings.
                        printSheetIndex = -1;
                        return;
                    }
                    printSheetIndex = PageSheetIndexes[CurrentPrintPage];
                }
                else
                {
                    // The target page lies in this sheet. Its measure caches are cleared so that
                    // the sheet is measured again for this page.
                    info2.currentPageIndex = num2;
                    sheet.ClearMeasureCaches();
                    break;
                }
            }
            // Landscape comes from PageState.GetSheetVisible for the current print page, and paper
            // settings come from the PrintInfo of the sheet found by the loop.
            doc.DefaultPageSettings.Landscape = PageState.GetSheetVisible(CurrentPrintPage);
            ApplyPaperSettings(doc.DefaultPageSettings, Sheets[printSheetIndex].PrintInfo);
        }

        /// <summary>
        /// Detaches this handler from the dialog's Closing event. It removes the
        /// PrintSettingsChanged handler only when the sheet at cachedActiveRow has EnhancePreview
        /// or ShowPageSetupButton set. It then unhooks the document's print events. Here
        /// cachedActiveRow is used as a sheet index.
        /// </summary>
        private void OnPrintPreviewDialogClosing(object sender, CancelEventArgs e)
        {
            if (printPreviewDialog != null)
            {
                ((Form)printPreviewDialog).Closing -= new CancelEventHandler(OnPrintPreviewDialogClosing);
                if (printPreviewDialog is SpreadPrintPreviewDialog)
                {
                    if (Sheets[cachedActiveRow].PrintInfo.EnhancePreview || Sheets[cachedActiveRow].PrintInfo.ShowPageSetupButton)
                    {
                        ((SpreadPrintPreviewDialog)printPreviewDialog).PrintSettingsChanged -= new EventHandler(OnPreviewPageSetupRequested);
                    }
                }
                UnsubscribePrintEvents();
            }
        }

        /// <summary>
        /// Clears two flags that the print path relies on. allowEditing is set to true before a
        /// preview reprint, and IsLayoutSuspended2 decides whether PrintSheet uses the queue and
        /// which thread PrintSheetCore starts.
        /// </summary>
        internal void ResetPrintState()
        {
            allowEditing = false;
            IsLayoutSuspended2 = false;
        }

        /// <summary>
        /// Reprints into the preview dialog's document after its print settings have changed. While
        /// skipAbortMessage is true, ForwardPrintMessageBox does not raise PrintMessageBox, so no
        /// abort message appears during the reprint. RefreshAll and the sheet list are read only
        /// from PrintRefreshEventArgs.
        /// </summary>
        private void OnPreviewPageSetupRequested(object sender, EventArgs e)
        {
            skipAbortMessage = true;
            int[] array = null;
            if (e is SpreadPrintPreviewDialog.PrintRefreshEventArgs)
            {
                refreshAllSheets = ((SpreadPrintPreviewDialog.PrintRefreshEventArgs)e).RefreshAll;
                array = ((SpreadPrintPreviewDialog.PrintRefreshEventArgs)e).SheetIndexes;
            }
            PrintInfo info = Sheets[cachedActiveRow].PrintInfo;
            // PageState.PrintInfo is cleared, and the document's default page settings are
            // reloaded from PageState before printing again.
            PageState.PrintInfo = null;
            printPreviewDialog.Document.DefaultPageSettings.Landscape = PageState.IsCustomPaper;
            printPreviewDialog.Document.DefaultPageSettings.PaperSize = PageState.PaperSize;
            printPreviewDialog.Document.DefaultPageSettings.PaperSource = PageState.PaperSource;
            // With more than one sheet index, printing starts from cachedActiveRow and the whole
            // list is passed on; otherwise only the single listed sheet is reprinted.
            if ((array != null) && (array.Length > 1))
            {
                int count = Sheets.Count;
                allowEditing = true;
                PrintSheetByIndex(cachedActiveRow, false, printPreviewDialog.Document, array);
            }
            else
            {
                int activeRow = cachedActiveRow;
                // Clearing this sheet's printSession makes its pages be laid out again.
                // cachedActiveRow is saved before the call and put back after it, so the reprint
                // does not leave it changed.
                Sheets[array[0]].PrintInfo.printSession = null;
                allowEditing = true;
                PrintSheetByIndex(array[0], false, printPreviewDialog.Document, null);
                cachedActiveRow = activeRow;
            }
            // Once the reprint is done, abort messages are raised again.
            skipAbortMessage = false;
        }
        
        /// <summary>
        /// Hooks OnPrintPage, HandlePrintPage on BeginPrint, and OnEndPrint to printDocument; with
        /// no document it does nothing. Each call adds another set of handlers, so calls must be
        /// balanced by UnsubscribePrintEvents.
        /// </summary>
        private void SubscribePrintEvents()
        {
            if (printDocument != null)
            {
                printDocument.PrintPage += new PrintPageEventHandler(OnPrintPage);
                printDocument.BeginPrint += new PrintEventHandler(HandlePrintPage);
                printDocument.EndPrint += new PrintEventHandler(OnEndPrint);
            }
        }

        /// <summary>
        /// Removes the same three handlers. Removing a delegate that is not attached leaves an
        /// event unchanged, so this can run even when nothing was hooked.
        /// </summary>
        private void UnsubscribePrintEvents()
        {
            if (printDocument != null)
            {
                printDocument.PrintPage -= new PrintPageEventHandler(OnPrintPage);
                printDocument.BeginPrint -= new PrintEventHandler(HandlePrintPage);
                printDocument.EndPrint -= new PrintEventHandler(OnEndPrint);
            }
        }
        /// <summary>
        /// Gets the print preview.
        /// </summary>
        /// <returns>
        /// PrintPreviewDialog
        /// </returns>
        public virtual PrintPreviewDialog GetPrintPreview()
        {
            // Returns the dialog held in printPreviewDialog, the same field the preview handlers
            // in this class work with.
            return printPreviewDialog;
        }
        /// <summary>
        /// Sets the print preview.
        /// </summary>
        /// <param name="dialog">PrintPreviewDialog</param>
        public virtual void SetPrintPreview(PrintPreviewDialog dialog)
        {
            // Replaces the dialog that OnPrintPreviewDialogClosing and OnPreviewPageSetupRequested
            // later read and unhook.
            printPreviewDialog = dialog;
        }

        /// <summary>
        /// Displays the PageSetup dialog for the specified sheet.
        /// </summary>
        /// <param name="sheet">[in] Index of the sheet to display page setup settings for.</param>
        /// <param name="showPrintButton">[in] Determines whether to show the Print button.</param>
        /// <param name="showPreviewButton">[in] Determines whether to show the Preview button.</param>
        public DialogResult ShowPageSetup(int sheet, bool showPrintButton, bool showPreviewButton)
        {
            // Opens the dialog with no printer settings, editing enabled and the selected option
            // off.
            return ShowPageSetupForSheet(sheet, showPrintButton, showPreviewButton, null, false, false);
        }
        /// <summary>
        /// Displays the PageSetup dialog for the specified sheet.
        /// </summary>
        /// <param name="sheet">[in] Index of the sheet to display page setup settings for.</param>
        /// <param name="showPrintButton">[in] Determines whether to show the Print button.</param>
        /// <param name="showPreviewButton">[in] Determines whether to show the Preview button.</param>
        public DialogResult ShowPageSetup(SheetView sheet, bool showPrintButton, bool showPreviewButton)
        {
            // A sheet view that this control does not hold is shown through a temporary control,
            // as ShowPageSetupForSheetView does.
            return ShowPageSetupForSheetView(sheet, showPrintButton, showPreviewButton);
        }

        /// <summary>
        /// The valid range is 0 to SheetCount - 1, so with no sheets every index fails. Example:
        /// with 3 sheets, index 3 gives the message "between 0 and 2". The error goes to
        /// RaiseErrorWithDefaults and is thrown only when that returns false; otherwise Abort is
        /// returned.
        /// </summary>
        internal DialogResult ShowPageSetupForSheet(int sheet, bool showPrintButton, bool showPreviewButton, PrinterSettings printerSettings = null, bool editDisabledByViewer = false, bool selected = false)
        {
            if ((sheet >= 0) && (sheet <= (this.SheetCount - 1)))
            {
                // Both print-sheet fields are set before the modal PageSetup opens on its Page
                // tab, so the dialog's print or preview buttons start from this sheet.
                this.printSheetIndex = sheet;
                this.requestedPrintSheet = sheet;
                PageSetup setup = new PageSetup(this, sheet, showPrintButton, showPreviewButton, printerSettings, editDisabledByViewer, PageSetup.PageSetupTab.Page, selected);
                return setup.ShowDialog();
            }          
            Exception value = new ArgumentOutOfRangeException("sheet", sheet, "Invalid sheet specified (must be between 0 and " + (this.SheetCount - 1).ToString() + ").");
            if (!this.RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, value.Message, value, false))
            {
                throw value;
            }
            return DialogResult.Abort;
            
        }

        internal DialogResult ShowPageSetupForSheetView(SheetView sheet, bool showPrintButton, bool showPreviewButton)
        {
            // A sheet from outside this control is added to a new RalraNo whose handle is created
            // first, and the dialog opens on index 0 of that control.
            if (Sheets.Contains(sheet))
            {
                return this.ShowPageSetupForSheet(Sheets.IndexOf(sheet), showPrintButton, showPreviewButton, null, false, false);
            }          
            RalraNo spread = new RalraNo();
            spread.CreateControl();
            spread.Sheets.Add(sheet);
            return spread.ShowPageSetupForSheet(0, showPrintButton, showPreviewButton, null, false, false);           
        }
        /// <summary>
        /// Prints the specified sheet.
        /// </summary>
        /// <param name="sheet">[in] Index of the sheet to print.</param>
        public void PrintSheet(int sheet)
        {
            // Prints on a new thread, with the print area set to the selected sheets.
            this.PrintSheet(sheet, true);
        }
        /// <summary>
        /// Prints the specified sheet.
        /// </summary>
        /// <param name="sheet">[in] Index of the sheet to print.</param>
        /// <param name="newThread">[in] Determines whether to print on a new thread.</param>
        public void PrintSheet(int sheet, bool newThread)
        {
            // Index -1 means the selected sheets (any other index prints that sheet), unless the
            // caller passes an explicit print area.
            PrintArea printArea = PrintArea.SelectedSheets;
            this.PrintSheet(sheet, newThread, printArea);
        }
        /// <summary>
        /// Prints the specified sheet.
        /// </summary>
        /// <param name="sheet">[in] Index of the sheet to print.</param>
        /// <param name="newThread">[in] Determines whether to print on a new thread.</param>
        /// <param name="printArea">[in] PrintArea</param>
        public void PrintSheet(int sheet, bool newThread, PrintArea printArea)
        {
            // The print area is kept in a field. PrintSheetCore reads it to choose which sheet's
            // PrintInfo governs the job when the index is -1. Only the pair of -1 and
            // SelectedSheets turns on PrintSelectionOnly.
            this.printArea = printArea;
            this.PrintSelectionOnly = sheet == -1 && printArea == PrintArea.SelectedSheets;
            if (newThread)
            {
                // Unless IsLayoutSuspended2 is set, each request is queued under a lock, and only
                // the call that makes the queue length 1 goes on. Example: two quick calls both
                // enqueue; the first sees count 1 and prints, while the second sees count 2 and
                // returns, leaving its entry queued. When IsLayoutSuspended2 is set, the queue is
                // bypassed.
                if (!IsLayoutSuspended2)
                {
                    lock (printQueue)
                    {
                        printQueue.Enqueue(sheet);
                        if (printQueue.Count > 1)
                        {
                            return;
                        }
                    }
                }
                // PrintSheetCore still decides whether a thread is started; a preview runs on the
                // calling thread even here.
                this.PrintSheetCore(sheet, false);
            }
            else
            {
                // Without a new thread, the work is handed to SafePrint together with this control
                // and the index.
                SafePrint(this, sheet);
            }
        }

        /// <summary>
        /// Accepts -1, meaning several sheets, or any index up to SheetCount - 1. Index -1 also
        /// needs at least one sheet. Each error goes to RaiseErrorWithDefaults and is thrown only
        /// when not handled. A preview without KeepPrintDocument prints at once and removes one
        /// queue entry. Any other job checks the PDF target and then starts a print thread.
        /// </summary>
        private void PrintSheetCore(int sheet, bool removeSheetAfterPrint)
        {
            // The cancel flag is reset for each new request.
            IsPrintCancelled = false;
            if (sheet < -1 || sheet > this.SheetCount - 1)
            {
                Exception value = new ArgumentOutOfRangeException("sheet", sheet, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSheetIndex"), (this.SheetCount - 1).ToString()));
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, value.Message, value, false))
                {
                    throw value;
                }
                return;
            }
            if (sheet == -1 && this.SheetCount == 0)
            {
                Exception value = new ArgumentOutOfRangeException("sheet", sheet, SpreadResources.ResourceStrings2.GetString("RalraNo.PrintEmptySpread"));
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, value.Message, value, false))
                {
                    throw value;
                }
                return;
            }
            // The print-dialog setting is taken from sheet 0 only when no sheet was being printed
            // before. This must run before printSheetIndex is overwritten just below.
            if (printSheetIndex == -1)
            {
                showPrintDialogSetting = Sheets[0].PrintInfo.ShowPrintDialog;
            }
            printSheetIndex = sheet;
            requestedPrintSheet = sheet;
            // Chooses the sheet whose PrintInfo governs the job. Example: index -1 with
            // EntireWorkbook uses sheet 0; index -1 with another area uses the active sheet; index
            // 2 uses sheet 2.
            if (this.Sheets[((this.printSheetIndex == -1) ? ((this.printArea == PrintArea.EntireWorkbook) ? 0 : this.ActiveSheetIndex) : this.printSheetIndex)].PrintInfo.Preview && !this.KeepPrintDocument)
            {
                abortRequested = false;
                PrintSheets(sheet, false);
                // One queued entry is removed once the preview is done. The count check matters
                // because Dequeue on an empty queue throws, and no entry was queued when
                // IsLayoutSuspended2 was set.
                lock (printQueue)
                {
                    if (printQueue.Count > 0)
                    {
                        printQueue.Dequeue();
                    }
                }
            }
            else
            {
                Thread thread;
                PrintInfo info = this.Sheets[((this.printSheetIndex == -1) ? ((this.printArea == PrintArea.EntireWorkbook) ? 0 : this.ActiveSheetIndex) : this.printSheetIndex)].PrintInfo;
                // The PDF target is checked on the calling thread, so errors reach the caller
                // before any thread starts. Each failed check clears IsLayoutSuspended2 and
                // returns.
                if (info.PrintToPdf)
                {
                    switch(info.PdfWriteTo)
                    {
                        case PdfWriteTo.File:
                            string path = info.PdfFileName;
                            // In New write mode, a null file name raises ArgumentNullException and
                            // an empty one raises ArgumentException. In other write modes, both
                            // checks are skipped and the file is still opened with Create.
                            if ((path == null) && (info.PdfWriteMode == PdfWriteMode.New))
                            {
                                Exception value = new ArgumentNullException("fileName");
                                if (!this.RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, value.Message, value, false))
                                {
                                    throw value;
                                }
                                IsLayoutSuspended2 = false;
                                return;
                            }
                            if ((path != null) && (path.Length == 0) && (info.PdfWriteMode == PdfWriteMode.New))
                            {
                                Exception value = new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                                if (!this.RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, value.Message, value, false))
                                {
                                    throw value;
                                }
                                IsLayoutSuspended2 = false;
                                return;
                            }
                            // The file is only opened and closed here, which creates or truncates
                            // it and checks that the path can be written before the print thread
                            // starts. If opening fails, pdfFlag is set.
                            FileStream file = null;
                            try
                            {
                                file = System.IO.File.Open(path, FileMode.Create);
                            }
                            catch (Exception exc)
                            {
                                this.pdfFlag = true;
                                if (!this.RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, exc.Message, exc, false))
                                {
                                    throw exc;
                                }
                                IsLayoutSuspended2 = false;
                                return;
                            }
                            finally
                            {
                                // The finally block also runs on the early return from the catch
                                // block; file is still null there, so only a stream that actually
                                // opened is closed.
                                if (file != null)
                                {
                                    file.Close();
                                    file.Dispose();
                                }
                            }
                            break;
                        case PdfWriteTo.Stream:
                            // For a stream target, only a null stream in New mode is rejected; the
                            // stream itself is not opened or checked here.
                            Stream pdfStream = info.PdfStream;
                            if ((pdfStream == null) && (info.PdfWriteMode == PdfWriteMode.New))
                            {
                                Exception exc = new ArgumentNullException("PdfStream");
                                if (!this.RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, exc.Message, exc, false))
                                {
                                    throw exc;
                                }
                                IsLayoutSuspended2 = false;
                                return;
                            }
                            break;
                    }
                }
                thread = null;
                // With IsLayoutSuspended2 set, the suspend count is raised and the thread runs
                // BeginPrintSheet. Otherwise it runs RemoveCurrentSheetAfterPrint for a temporary
                // control, or PrintQueuedSheets. A new Thread is a foreground thread by default,
                // so a running print keeps the process alive.
                if (IsLayoutSuspended2)
                {
                    this.AdjustSuspendCount(true);
                    thread = new Thread(new ThreadStart(this.BeginPrintSheet));
                }
                else
                {
                    thread = new Thread(removeSheetAfterPrint ? new ThreadStart(this.RemoveCurrentSheetAfterPrint) : new ThreadStart(this.PrintQueuedSheets));
                }
                thread.Start();
            }
        }

        /// <summary>
        /// Prints the sheet at the given index without a new thread, then removes it from that
        /// control's collection; this is how a temporary control gives the sheet back after
        /// printing.
        /// </summary>
        private void RemoveSheetAfterPrint(RalraNo spread, int index)
        {
            spread.PrintSheets(index, false);
            spread.Sheets.RemoveAt(index);            
        }
        /// <summary>
        /// Runs on the print thread. When InvokeRequired is true, the removal is moved to the UI
        /// thread with Invoke. When the control has no handle, it starts one more thread with
        /// RemoveSheetThreadProc, passing the control and the index in an object array. Any
        /// exception is shown in a warning message box and is not rethrown.
        /// </summary>
        internal void RemoveCurrentSheetAfterPrint()
        {
            try
            {
                abortRequested = false;
                if (this.InvokeRequired)
                {
                    // printSheetIndex is read when this call is made, so it is the value that
                    // PrintSheetCore stored: 0 for a temporary control.
                    this.Invoke(new SheetRemovalHandler(this.RemoveSheetAfterPrint), new object[] { this, this.printSheetIndex });
                }
                else
                {
                    if (this.IsHandleCreated)
                    {
                        this.RemoveSheetAfterPrint(this, this.printSheetIndex);
                    }
                    else
                    {
                        ParameterizedThreadStart par = new ParameterizedThreadStart(RemoveSheetThreadProc);
                        Thread newThread = new System.Threading.Thread(par);

                        object obj = new object[] { this, this.printSheetIndex };
                        newThread.Start(obj);
                    }

                }
            }
            catch (Exception FILT)
            {
                System.Windows.Forms.MessageBox.Show(FILT.Message, "RalraNo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Prints the specified spreadsheet.
        /// </summary>
        /// <param name="sheet">[in] Sheet to print.</param>
        public void PrintSheet(SheetView sheet)
        {
            // A sheet this control holds is printed by its index through the queued path.
            if (this.Sheets.Contains(sheet))
            {
                this.PrintSheet(this.Sheets.IndexOf(sheet));
            }
            else
            {
                // The temporary control takes its legacy behaviors from the sheet's current owner,
                // or all of them when the sheet has no owner, and it copies this control's
                // RightToLeft.
                LegacyBehaviors legacyBehaviors = LegacyBehaviors.All;
                if (sheet.RalraNo != null)
                    legacyBehaviors = sheet.RalraNo.LegacyBehaviors;

                RalraNo spread = new RalraNo(legacyBehaviors);
                spread.RightToLeft = this.RightToLeft;
                spread.Sheets.Add(sheet);
                // Six print events are passed on, so handlers attached to this control also see
                // printing done by the temporary one.
                spread.PrintAbort += new PrintAbortEventHandler(this.ForwardPrintAbort);
                spread.PrintCancelled += new PrintCancelledEventHandler(this.ForwardPrintCancelled);
                spread.PrintMessageBox += new PrintMessageBoxEventHandler(this.ForwardPrintMessageBox);
                spread.PrintBackground += new PrintBackgroundEventHandler(this.ForwardPrintBackground);
                spread.PrintPreviewShowing += new PrintPreviewShowingEventHandler(this.ForwardPrintPreviewShowing);
                spread.PrintHeaderFooterArea += new PrintHeaderFooterAreaEventHandler(this.ForwardPrintHeaderFooterArea);
                // Passing true makes the print thread remove the sheet from the temporary control
                // afterwards. This path does not use printQueue.
                spread.PrintSheetCore(0, true);
            }
        }

        /// <summary>
        /// Each forwarding handler acts only when the sender is a RalraNo. It raises the same event
        /// on this control with the sender's view and, where there is one, copies the cancel or
        /// abort result back to the sender.
        /// </summary>
        private void ForwardPrintHeaderFooterArea(object sender, PrintHeaderFooterAreaEventArgs e)
        {
            if (sender is RalraNo)
            {
                SpreadView view = ((RalraNo)sender).spreadView;
                bool cancel = this.RaisePrintHeaderFooterArea(view, e.Graphics, e.IsHeader, e.Rectangle, e.PageNumber, e.Cells);
                e.Cancel = cancel;
            }
        }

        private void ForwardPrintPreviewShowing(object sender, PrintPreviewShowingEventArgs e)
        {
            if (sender is RalraNo)
            {
                SpreadView view = ((RalraNo)sender).spreadView;
                this.RaisePrintPreviewShowing(view, e.PreviewDialog, e.PreviewControl);
            }
        }

        private void ForwardPrintMessageBox(object sender, PrintMessageBoxEventArgs e)
        {
            if (sender is RalraNo)
            {
                SpreadView view = ((RalraNo)sender).spreadView;
                // While a preview reprint runs, the event is not raised and e.Cancel is left as
                // the sender set it.
                if (!this.skipAbortMessage)
                {
                    bool cancel = this.RaisePrintMessageBox(view, e.AbortMessage, e.Id, e.BeginPrinting, e.IsPreview);
                    e.Cancel = cancel;
                }
            }
        }

        private void ForwardPrintBackground(object sender, PrintBackgroundEventArgs e)
        {
            if (sender is RalraNo)
            {
                SpreadView view = ((RalraNo)sender).spreadView;
                this.RaisePrintBackground(view, e.Graphics, e.SheetRectangle, e.PageNumber);
            }
        }

        private void ForwardPrintCancelled(object sender, PrintCancelledEventArgs e)
        {
            if (sender is RalraNo)
            {
                SpreadView view = ((RalraNo)sender).spreadView;
                this.RaisePrintCancelled(view);
            }
        }

        private void ForwardPrintAbort(object sender, PrintAbortEventArgs e)
        {
            if (sender is RalraNo)
            {
                SpreadView view = ((RalraNo)sender).spreadView;
                // The flag starts as false, so the sender aborts only when a handler on this
                // control sets it.
                bool flag = false;
                this.RaisePrintAbort(view, ref flag);
                e.Abort = flag;
            }
        }
        /// <summary>
        /// Sets the print information.
        /// </summary>
        /// <param name="pi">Print info.</param>
        /// <param name="sheet">Sheet index.</param>
        public void SetPrintInfo(PrintInfo pi, int sheet)
        {
            // Index -1 applies the settings to every sheet, starting at 0; any other index applies
            // them to that one sheet. Each sheet receives its own Clone result, not pi itself.
            // Example: with 3 sheets and -1, sheets 0, 1 and 2 are set; with no sheets, the loop
            // does not run.
            int count;
            if (sheet == -1)
            {
                count = Sheets.Count;
                sheet = 0;
            }
            else
            {
                count = 1;
            }
            for (int i = sheet; i < sheet + count; i++)
            {
                Sheets[i].PrintInfo = (PrintInfo)pi.Clone();
            }
        }

        /// <summary>
        /// Runs the whole layout of GetOwnerPrintInfo and keeps only its page count.
        /// </summary>
        public int GetOwnerPrintPageCount(System.Drawing.Graphics g, Rectangle rect, int sheet)
        {
            return GetOwnerPrintInfo(g, rect, sheet).PageCount;
        }

        /// <summary>
        /// Lays the sheet out against g and rect and returns the results as an OwnerPrintInfo. The
        /// layout steps fill fields of the sheet's PrintInfo. Those fields are copied out and then
        /// reset, so nothing from this measurement is left on the sheet. printSheetIndex and
        /// printZoomOverride are left set as side effects.
        /// </summary>
        public OwnerPrintInfo GetOwnerPrintInfo(System.Drawing.Graphics g, Rectangle rect, int sheet)
        {
            WindowsGraphics windowsGraphics = new SpreadWindowGraphics(g, 0);            
            printSheetIndex = sheet;
           
            SheetView sheetView = Sheets[sheet];
            // The PrintInfo zoom is saved here and written back once the results have been copied.
            float zoomFactor = sheetView.PrintInfo.ZoomFactor;
            // A zoom of zero in PrintInfo falls back to the sheet's own zoom. Example: PrintInfo
            // zoom 0 and sheet zoom 1.5 give 1.5; any nonzero PrintInfo zoom is used as is.
            printZoomOverride = sheetView.PrintInfo.ZoomFactor != 0f ? sheetView.PrintInfo.ZoomFactor : sheetView.ZoomFactor;
           

            SpreadCellPainter paintEnvironment = new SpreadCellPainter(windowsGraphics, g, sheetView, sheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
            paintEnvironment.RightToLeft = RightToLeft == System.Windows.Forms.RightToLeft.Yes;
            paintEnvironment.SourceSheetView = sheetView;
            paintEnvironment.EnableDiagonalLine = sheetView.EnableDiagonalLine;
            paintEnvironment.ZoomFactorIncludeDpi = sheetView.PrintInfo.ZoomFactor;
            // Grayscale is the opposite of ShowColor.
            paintEnvironment.IsGrayscale = !sheetView.PrintInfo.ShowColor;

            // The current PageState is put aside and a new one filled by CapturePrintSettings. The
            // old object is put back before the results are read, so a print already running keeps
            // its own state.
            PrintState currentPrintInfo2 = PageState;
            PageState = new PrintState();
            CapturePrintSettings();

            // Drawings are stored in the new state under this sheet's index, for the layout calls
            // that follow.
            PageState.DrawingObjects[sheet] = CollectPrintDrawings(g, windowsGraphics, sheetView);
            
            RenderPage(g, rect, sheetView);
            ComputePrintBounds(paintEnvironment, sheetView);
            // The result of page layout becomes the PrintInColor value of the returned info.
            bool printInColor = LayoutPrintPages(paintEnvironment, sheetView.PrintInfo.UseSmartPrint);

            PageState = currentPrintInfo2;

            // Page count: CurrentPage gives 1. PageRange gives PageEnd - PageStart + 1, for
            // example 3 to 7 gives 5, with no check against the real number of pages. Any other
            // type uses the number of pages laid out in printSession.
            int pageCount;
            if (sheetView.PrintInfo.PrintType == PrintType.CurrentPage)
            {
                pageCount = 1;
            }
            else if (sheetView.PrintInfo.PrintType == PrintType.PageRange)
            {
                pageCount = sheetView.PrintInfo.PageEnd - sheetView.PrintInfo.PageStart + 1;
            }
            else
            {
                pageCount = sheetView.PrintInfo.printSession.Count;
            }
            // Every member of the returned info is copied from the PrintInfo member named on the
            // same line; the pairing goes by these assignments, not by the names.
            OwnerPrintInfo ownerPrintInfo = new OwnerPrintInfo(pageCount);

            ownerPrintInfo.PrintableArea = sheetView.PrintInfo.ColumnHeaderBounds;
            ownerPrintInfo.HeaderArea = sheetView.PrintInfo.ShapeBounds;
            ownerPrintInfo.FooterArea = sheetView.PrintInfo.SpanBounds;
            ownerPrintInfo.ColumnHeaderArea = sheetView.PrintInfo.PrintableBounds;
            ownerPrintInfo.RowHeaderArea = sheetView.PrintInfo.HeaderAreaBounds;
            ownerPrintInfo.CornerArea = sheetView.PrintInfo.FirstPageBounds;
            ownerPrintInfo.ContentArea = sheetView.PrintInfo.SheetBounds;
            ownerPrintInfo.PageNumber = sheetView.PrintInfo.CurrentColumn;
            ownerPrintInfo.SheetIndex = sheetView.PrintInfo.CurrentRow;
            ownerPrintInfo.ColumnCount = sheetView.PrintInfo.RowsOnPage;
            ownerPrintInfo.RowCount = sheetView.PrintInfo.ColumnsOnPage;
            ownerPrintInfo.LeftOffset = sheetView.PrintInfo.col1;
            ownerPrintInfo.RightOffset = sheetView.PrintInfo.row1;
            ownerPrintInfo.TopOffset = sheetView.PrintInfo.col2;
            ownerPrintInfo.BottomOffset = sheetView.PrintInfo.row2;
            ownerPrintInfo.RowSpan = sheetView.PrintInfo.tempCol1;
            ownerPrintInfo.ColumnSpan = sheetView.PrintInfo.tempRow1;
            ownerPrintInfo.Settings = sheetView.PrintInfo.printSession;
            ownerPrintInfo.FirstRow = sheetView.PrintInfo.footerHeightValue;
            ownerPrintInfo.ViewportArea = sheetView.PrintInfo.RowFooterBounds;
            ownerPrintInfo.FirstColumn = sheetView.PrintInfo.headerHeightValue;
            ownerPrintInfo.ScaleX = sheetView.PrintInfo.HeaderScale;
            ownerPrintInfo.ScaleY = sheetView.PrintInfo.FooterScale;
            ownerPrintInfo.TopMargin = sheetView.PrintInfo.CellHeightScale;
            ownerPrintInfo.BottomMargin = sheetView.PrintInfo.CellWidthScale;
            ownerPrintInfo.ZoomPercent = sheetView.PrintInfo.ColumnBreakCount;
            ownerPrintInfo.ClipArea = sheetView.PrintInfo.ColumnTitleBounds;
            ownerPrintInfo.Copies = sheetView.PrintInfo.RowBreakCount;
            ownerPrintInfo.SelectionArea = sheetView.PrintInfo.ClipBounds;
            ownerPrintInfo.HeaderHeight = sheetView.PrintInfo.HeaderOffset;
            ownerPrintInfo.FooterHeight = sheetView.PrintInfo.FooterOffset;
            ownerPrintInfo.ShowGrid = sheetView.PrintInfo.PrintObjects;
            ownerPrintInfo.MaxRowsPerPage = sheetView.PrintInfo.currentRow;
            ownerPrintInfo.GridLineWidth = sheetView.PrintInfo.currentCol;
            ownerPrintInfo.MaxColumnsPerPage = sheetView.PrintInfo.PageColumnCount;
            ownerPrintInfo.FirstPageNumber = sheetView.PrintInfo.PageRowCount;
            ownerPrintInfo.PrintOrder = sheetView.PrintInfo.pagesAcross;
            ownerPrintInfo.LastPageNumber = sheetView.PrintInfo.pagesDown;
            ownerPrintInfo.PrintInColor = printInColor;

            // After copying, the saved zoom is restored, the page index and counters go back to 0,
            // the bounds are emptied and printSession is cleared, so the next layout starts fresh.
            sheetView.PrintInfo.ZoomFactor = zoomFactor;
            sheetView.PrintInfo.currentPageIndex = 0;
            sheetView.PrintInfo.ColumnHeaderBounds = new RectangleF(0, 0, 0, 0);
            sheetView.PrintInfo.ShapeBounds = new RectangleF(0, 0, 0, 0);
            sheetView.PrintInfo.SpanBounds = new RectangleF(0, 0, 0, 0);
            sheetView.PrintInfo.PrintableBounds = new RectangleF(0, 0, 0, 0);
            sheetView.PrintInfo.HeaderAreaBounds = new RectangleF(0, 0, 0, 0);
            sheetView.PrintInfo.FirstPageBounds = new RectangleF(0, 0, 0, 0);
            sheetView.PrintInfo.SheetBounds = new RectangleF(0, 0, 0, 0);
            sheetView.PrintInfo.CurrentColumn = 0;
            sheetView.PrintInfo.CurrentRow = 0;
            sheetView.PrintInfo.RowsOnPage = 0;
            sheetView.PrintInfo.ColumnsOnPage = 0;
            // The extra bounds and the total row and column counts are reset only when the Excel
            // layout is not in use.
            if (!IsExcelLayout)
            {
                sheetView.PrintInfo.CornerBounds = sheetView.PrintInfo.PaperBounds = sheetView.PrintInfo.PageBodyBounds = sheetView.PrintInfo.FooterAreaBounds = sheetView.PrintInfo.EvenPageBounds = sheetView.PrintInfo.HeaderBodyBounds = new RectangleF(0, 0, 0, 0);
                sheetView.PrintInfo.TotalColumns = 0;
                sheetView.PrintInfo.ContentAreaBounds = sheetView.PrintInfo.SpreadBounds = sheetView.PrintInfo.PageMarginBounds = sheetView.PrintInfo.ContentBounds = sheetView.PrintInfo.OddPageBounds = sheetView.PrintInfo.FooterBodyBounds = new RectangleF(0, 0, 0, 0);
                sheetView.PrintInfo.TotalRows = 0;
            }
            sheetView.PrintInfo.col1 = 0;
            sheetView.PrintInfo.row1 = 0;
            sheetView.PrintInfo.col2 = 0;
            sheetView.PrintInfo.row2 = 0;
            sheetView.PrintInfo.tempCol1 = 0;
            sheetView.PrintInfo.tempRow1 = 0;
            sheetView.PrintInfo.printSession = null;

            // Only the wrapper made here is disposed; g belongs to the caller.
            windowsGraphics.Dispose();

            return ownerPrintInfo;
        }
        /// <summary>
        /// Gets the owner print column page breaks.
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="rect">Rectangle to display.</param>
        /// <param name="sheet">Sheet index.</param>
        /// <param name="reCalc">Force recalculation of located data.</param>
        /// <returns>Integer array</returns>
        public int[] GetOwnerPrintColumnPageBreaks(System.Drawing.Graphics g, Rectangle rect, int sheet, bool reCalc)
        {
            // The short overload passes no OwnerPrintInfo.
            return GetOwnerPrintColumnPageBreaks(g, rect, sheet, reCalc, null);
        }

        /// <summary>
        /// Gets the owner print column page breaks.
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="rect">Rectangle to display.</param>
        /// <param name="sheet">Sheet index.</param>
        /// <param name="reCalc">Force recalculation of located data.</param>
        /// <param name="info">OwnerPrintInfo instance</param>
        /// <returns>Integer array</returns>
        public int[] GetOwnerPrintColumnPageBreaks(System.Drawing.Graphics g, Rectangle rect, int sheet, bool reCalc, OwnerPrintInfo info)
        {
            // With reCalc, the breaks are measured again by running PrintSheet2 in measure mode on
            // page 0; without it, the cached array for the sheet is returned as it stands.
            if (reCalc)
            {
                SpreadWindowGraphics windowsGraphics = new SpreadWindowGraphics(g, 0);
                PrintSheet2(windowsGraphics, rect, sheet, 0, true, info);
                windowsGraphics.Dispose();
            }
            return PageSheetCache[sheet];
        }
        /// <summary>
        /// Gets the owner print row page breaks.
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="rect">Rectangle to display.</param>
        /// <param name="sheet">Sheet index.</param>
        /// <param name="reCalc">Force recalculation of located data.</param>
        /// <returns>Integer array</returns>
        public int[] GetOwnerPrintRowPageBreaks(System.Drawing.Graphics g, Rectangle rect, int sheet, bool reCalc)
        {
            // The short overload passes no OwnerPrintInfo.
            return GetOwnerPrintRowPageBreaks(g, rect, sheet, reCalc, null);
        }

        /// <summary>
        /// Gets the owner print row page breaks.
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="rect">Rectangle to display.</param>
        /// <param name="sheet">Sheet index.</param>
        /// <param name="reCalc">Force recalculation of located data.</param>
        /// <param name="info">OwnerPrintInfo instance</param>
        /// <returns>Integer array</returns>
        public int[] GetOwnerPrintRowPageBreaks(System.Drawing.Graphics g, Rectangle rect, int sheet, bool reCalc, OwnerPrintInfo info)
        {
            // Same as the column version, but the result comes from PageRangeCache.
            if (reCalc)
            {
                SpreadWindowGraphics windowsGraphics = new SpreadWindowGraphics(g, 0);
                PrintSheet2(windowsGraphics, rect, sheet, 0, true, info);
                windowsGraphics.Dispose();
            }
            return PageRangeCache[sheet];
        }
        /// <summary>
        /// Prints the owner page
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="rect">Rectangle to print.</param>
        /// <param name="sheet">Sheet index.</param>
        /// <param name="page">Page to draw.</param>
        public void OwnerPrintDraw(System.Drawing.Graphics g, Rectangle rect, int sheet, int page)
        {
            // With Excel-compatible printing, the page is drawn only when IsValidPrintTarget
            // accepts the sheet and page; otherwise nothing is drawn and no error is raised. The
            // wrapper made here is used only by the other branch but is disposed on both.
            SpreadWindowGraphics windowsGraphics = new SpreadWindowGraphics(g, 0);
            if (this.Features.ExcelCompatiblePrinting)
            {
                if (this.IsValidPrintTarget(sheet, page))
                {
                    // A one-sheet print list, a new PrintState holding a copy of the sheet's
                    // PrintInfo, and the printing zoom are set up before PrintSheetRange draws the
                    // page straight onto g.
                    this.printSheetIndex = sheet;
                    this.PageSheetIndexes = new int[] { sheet };
                    SheetView sheet2 = this.Sheets[sheet];
                    this.PageState = new PrintState();
                    this.CapturePrintSettings();
                    this.PageState.PrintInfo = (PrintInfo)sheet2.PrintInfo.Clone();
                    this.printZoomOverride = sheet2.PrintInfo.PrintingZoomFactor;
                    this.PrintSheetRange(sheet, false, null, rect, null, g, page);
                }
            }
            else
            {
                this.PrintSheet2(windowsGraphics, rect, sheet, page, false, null);
            }
            windowsGraphics.Dispose();
        }
        /// <summary>
        /// Prints the owner page
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="rect">Rectangle to print.</param>
        /// <param name="sheet">Sheet index.</param>
        /// <param name="page">Page to draw.</param>
        /// <param name="info">OwnerPrintInfo instance</param>
        public void OwnerPrintDraw(System.Drawing.Graphics g, Rectangle rect, int sheet, int page, OwnerPrintInfo info)
        {
            SpreadWindowGraphics windowsGraphics = new SpreadWindowGraphics(g, 0);
            // This overload always goes through PrintSheet2, whatever the Excel-compatible
            // printing setting is.
            PrintSheet2(windowsGraphics, rect, sheet, page, false, info);
            windowsGraphics.Dispose();
        }
        /// <summary>
        /// Decides which part of the sheet to print for print slot sheetIndex. A flag that stays true means
        /// no data cell, or span, reaches past row frozenRowCount and column frozenColumnCount together, so the full row and
        /// column counts are used. Otherwise a CellRange print type clips to the configured range.
        /// </summary>
        private void UpdatePageBreakRanges(SheetView sheet, int sheetIndex, int frozenRowCount, int frozenColumnCount)
        {
            int num = sheetIndex;
            bool flag = false;
            int num2 = -1;
            int num3 = -1;
            int num4 = -1;
            // The last data row is -1 when the sheet holds no data; the scan is then skipped and
            // flag stays false.
            int num5 = sheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
            bool nextmust = true;
            // The fast path needs a model that supports optimized enumeration, no horizontal grid
            // lines and no column mapping. It visits only non-empty cells and skips formulas,
            // tags, notes and error text. Any other sheet gets a full GetValue scan of every cell
            // up to the last data row and column.
            IOptimizedEnumerationSupport6 supports = sheet.DataModel as IOptimizedEnumerationSupport6;
            if (num5 > -1)
            {
                flag = true;
                bool flag3 = sheet.HasHorizontalGridLines;
                bool flag4 = sheet.HasColumnMapping;
                if (((supports != null) && !flag4) && !flag3)
                {                    
                    ExcludeContents ec = ExcludeContents.Formula | ExcludeContents.Tag | ExcludeContents.Note|ExcludeContents.ErrorText;
                    // Starting from -1 yields the first non-empty row; the column enumeration
                    // starts the same way, and each loop ends when -1 comes back.
                    num3 = supports.NextNonEmptyRow(num3, ec);                    
                    while (num3 != -1 && nextmust)
                    {
                        int row = num3;
                        num2 = supports.NextNonEmptyColumnInRow(num3, -1,ec);                        
                        while (num2 != -1)
                        {
                            int column = num2;
                            // Example with frozenRowCount 2 and frozenColumnCount 3: a value at
                            // (1, 5) does not decide it because its row is below 2, but a value at
                            // (2, 3) clears the flag and stops the scan.
                            if (column >= frozenColumnCount && row >= frozenRowCount)
                            {
                                flag = nextmust = false;
                                break;
                            }
                            // A span anchored inside the first rows and columns still counts when
                            // its last row and last column both reach past them. Example: a span
                            // at (0, 0) covering 3 rows and 4 columns, with 2 and 3 frozen, ends
                            // at row 2 and column 3, so it clears the flag.
                            CellRange spanCell = sheet.GetSpanCell(row, column);
                            if ((spanCell != null) && (((spanCell.Column + spanCell.ColumnCount) - 1) >= frozenColumnCount) && (((spanCell.Row + spanCell.RowCount) - 1) >= frozenRowCount))
                            {
                                flag = nextmust = false;
                                break;
                            }
                            num2 = supports.NextNonEmptyColumnInRow(num3, num2, ec);
                        }
                        num3 = supports.NextNonEmptyRow(num3, ec);
                    }
                    // In the fast path, the last data column is looked up only when the flag is
                    // still true.
                    if (flag)
                    {
                        num4 = sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
                    }
                }
                else
                {
                    num4 = sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
                    // The slow path checks the same two conditions cell by cell with GetValue, and
                    // once one of them hits, every remaining row stops at its first cell.
                    for (int i = 0; i <= num5; i++)
                    {
                        for (int j = 0; j <= num4; j++)
                        {
                            object obj2 = sheet.GetValue(i, j);
                            if (obj2 != null)
                            {
                                if (j >= frozenColumnCount && i >= frozenRowCount)
                                {
                                    flag = nextmust = false;
                                    break;
                                }
                                CellRange range2 = sheet.GetSpanCell(i, j);
                                if ((range2 != null) && (((range2.Column + range2.ColumnCount) - 1) >= frozenColumnCount) && (((range2.Row + range2.RowCount) - 1) >= frozenRowCount))
                                {
                                    flag = nextmust = false;
                                    break;
                                }
                            }
                            if (!nextmust)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // num9 and num10 are this slot's values from RowHeights and ColumnWidths. Zero means
            // nothing is pending; once a value is used, its slot is set to 0.
            int num9 = this.PageState.RowHeights[num];
            int num10 = this.PageState.ColumnWidths[num];
            // When the flag holds, each range starts at 0 and ends at the larger of the count
            // minus 1 and the repeat end. Example: num9 of 10 with RepeatColEnd 12 gives 12; with
            // RepeatColEnd -1 it gives 9.
            if (flag)
            {
                if (num9 != 0)
                {
                    this.PageState.RowBreaks[num] = 0;
                    this.PageState.ColumnBreaks[num] = Math.Max((int)(num9 - 1), sheet.PrintInfo.RepeatColEnd);
                    this.PageState.RowHeights[num] = 0;
                }
                if (num10 != 0)
                {
                    this.PageState.RowStarts[num] = 0;
                    this.PageState.ColumnStarts[num] = Math.Max((int)(num10 - 1), sheet.PrintInfo.RepeatRowEnd);
                    this.PageState.ColumnWidths[num] = 0;
                }
            }
            else if ((sheet.PrintInfo.PrintType == PrintType.CellRange) && ((sheet.RowCount > 0) && (sheet.ColumnCount > 0)))
            {
                if ((((sheet.PrintInfo.ColEnd >= sheet.PrintInfo.ColStart) && (sheet.PrintInfo.ColStart >= 0)) && (sheet.PrintInfo.ColEnd < num9)) || (((sheet.PrintInfo.RowEnd >= sheet.PrintInfo.RowStart) && (sheet.PrintInfo.RowStart >= 0)) && (sheet.PrintInfo.RowEnd < num10)))
                {
                    // Row side: a negative end means the last row, a negative start means 0, and
                    // an end before the start also means the last row; the end is then clamped to
                    // RowCount - 1. Example: RowCount 100, RowStart 5, RowEnd 20, num10 50 and
                    // RepeatRowEnd -1 store a start of 5 and an end of min(20, 49) = 20.
                    if (num10 > 0)
                    {
                        int num11 = sheet.RowCount;
                        int num12 = (sheet.PrintInfo.RowEnd < 0) ? (num11 - 1) : sheet.PrintInfo.RowEnd;
                        int num13 = (sheet.PrintInfo.RowStart < 0) ? 0 : sheet.PrintInfo.RowStart;
                        num12 = Math.Min((int)(num11 - 1), (int)((num12 >= num13) ? num12 : (num11 - 1)));
                        this.PageState.RowStarts[num] = num13;
                        this.PageState.ColumnStarts[num] = Math.Min(num12, Math.Max((int)(num10 - 1), sheet.PrintInfo.RepeatRowEnd));
                        this.PageState.ColumnWidths[num] = 0;
                    }
                    // The column side follows the same rules. Example: ColumnCount 10, ColStart
                    // -1, ColEnd 30 and num9 8 give a start of 0 and an end clamped to 9, then
                    // stored as min(9, 7) = 7.
                    if (num9 > 0)
                    {
                        int num14 = sheet.ColumnCount;
                        int num15 = (sheet.PrintInfo.ColEnd < 0) ? (num14 - 1) : sheet.PrintInfo.ColEnd;
                        int num16 = (sheet.PrintInfo.ColStart < 0) ? 0 : sheet.PrintInfo.ColStart;
                        num15 = Math.Min((int)(num14 - 1), (int)((num15 >= num16) ? num15 : (num14 - 1)));
                        this.PageState.RowBreaks[num] = num16;
                        this.PageState.ColumnBreaks[num] = Math.Min(num15, Math.Max((int)(num9 - 1), sheet.PrintInfo.RepeatColEnd));
                        this.PageState.RowHeights[num] = 0;
                    }
                }
            }
            // A sheet with no data but with drawings still gets full ranges from 0 to the count
            // minus 1, with no repeat adjustment. The checks use the local copies read earlier, so
            // this block overwrites whatever the CellRange branch wrote.
            if (num5 < 0)
            {
                if ((num9 > 0) || (num10 > 0))
                {
                    if ((sheet.DrawingContainer.Count > 0) || ((IShapes)((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing).Count > 0)
                    {
                        if (num9 != 0)
                        {
                            this.PageState.RowBreaks[num] = 0;
                            this.PageState.ColumnBreaks[num] = num9 - 1;
                            this.PageState.RowHeights[num] = 0;
                        }
                        if (num10 != 0)
                        {
                            this.PageState.RowStarts[num] = 0;
                            this.PageState.ColumnStarts[num] = num10 - 1;
                            this.PageState.ColumnWidths[num] = 0;
                        }
                    }
                }
            }
        }
    }
}
