/*
 * Raises the control's printing, painting, editor, error, scrolling and search-dialog
 * notifications, and writes the workbook to XML for two serialization interfaces. Each internal
 * Raise method packs its arguments into an event-args object and passes it to a protected virtual
 * On method. That On method calls the stored handler delegate when one is subscribed, and the
 * Raise method then reports the handler's decision back, usually as the args' Cancel value. The
 * paint and print-drawing raisers save the Graphics state before the handler and restore it
 * afterwards. The editor raisers also keep the subEditorActive flag in step with combo lists and
 * sub-editors opening and closing. The serialization methods either embed the workbook as one
 * OOXML stream or write separate settings, styles, presentation, drawing and data sections,
 * depending on the Style bit of legacyBehaviors.
 */
using GrapeCity.Spreadsheet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using static FarPoint.Win.Spread.Model.Parser;
using FarPoint.Win.Touch;
using FarPoint.Win.Spread;
using SpreadView = FarPoint.Win.Spread.SpreadView;

namespace FarPoint.Win.Spread 
{
#pragma warning disable CS1591

    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        #region Events
        /// <summary>
        /// Called when control wants to display a message.
        /// </summary>
        internal bool RaisePrintMessageBox(SpreadView sender, string message, int printPageNum, bool printing, bool promptOnError)
        {
            // The caller gets back whatever Cancel value the args hold after the handlers have
            // run, so a handler can veto the message by setting Cancel.
            var e = new PrintMessageBoxEventArgs(sender, message, printPageNum, printing, promptOnError);
            OnPrintMessageBox(e);
            return e.Cancel;
        }

        /// <summary>
        /// Each On method follows this shape: the handler field is null while nothing is
        /// subscribed, and a derived class can override the method to inspect or change the args
        /// around the handler call.
        /// </summary>
        protected virtual void OnPrintDocument(PrintDocumentEventArgs e)
        {
            if (printDocumentHandler != null)
            {
                printDocumentHandler(this, e);
            }
        }

        /// <summary>
        /// Called at a stage of printing the document.
        /// </summary>
        internal bool RaisePrintDocument(System.Drawing.Printing.PrintAction printAction, PrintDocumentEventType eventType, int pageNumber, int pageCount, bool isPreview, int sheetIndex)
        {
            // The result is the Cancel value left by the handlers, so printing code can stop at
            // this stage when a handler asks it to.
            var e = new PrintDocumentEventArgs(printAction, eventType, pageNumber, pageCount, isPreview, sheetIndex);
            OnPrintDocument(e);
            return e.Cancel;
        }

        internal bool RaisePrintDocumentByFlag(System.Drawing.Printing.PrintAction printAction, bool flag, int pageNumber, int pageCount, bool isPreview, int sheetIndex)
        {
            // Differs from RaisePrintDocument only in building the args from a boolean flag
            // instead of a PrintDocumentEventType, using the other PrintDocumentEventArgs
            // constructor.
            var e = new PrintDocumentEventArgs(printAction, flag, pageNumber, pageCount, isPreview, sheetIndex);
            OnPrintDocument(e);
            return e.Cancel;
        }

        protected virtual void OnPrintAbort(PrintAbortEventArgs e)
        {
            if (printAbortHandler != null)
            {
                printAbortHandler(this, e);
            }
        }

        /// <summary>
        /// Called to ask whether printing should be aborted.
        /// </summary>
        internal void RaisePrintAbort(SpreadView sender, ref bool abort)
        {
            // abort is both input and output: its current value seeds the args, and after the
            // handlers run it is overwritten with e.Abort, so a handler can either request an
            // abort or clear one already requested.
            var e = new PrintAbortEventArgs(sender, abort);
            OnPrintAbort(e);
            abort = e.Abort;
        }

        protected virtual void OnPrintPreviewShowing(PrintPreviewShowingEventArgs e)
        {
            if (printPreviewShowingHandler != null)
            {
                printPreviewShowingHandler(this, e);
            }
        }

        /// <summary>
        /// Called before the print preview dialog is shown.
        /// </summary>
        internal bool RaisePrintPreviewShowing(SpreadView sender, System.Windows.Forms.PrintPreviewDialog dialog, System.Windows.Forms.PrintPreviewControl previewControl)
        {
            // The dialog and its preview control are handed to the handler before display, and a
            // Cancel set by the handler is returned to the caller.
            var e = new PrintPreviewShowingEventArgs(sender, dialog, previewControl);
            OnPrintPreviewShowing(e);
            return e.Cancel;
        }

        protected virtual void OnPaintGrayArea(PaintGrayAreaEventArgs e)
        {
            if (paintGrayAreaHandler != null)
            {
                paintGrayAreaHandler(this, e);
            }
        }

        /// <summary>
        /// Called when the gray area is painted.
        /// </summary>
        internal void RaisePaintGrayArea(SpreadView sender, System.Drawing.Graphics g, System.Drawing.Rectangle rect)
        {
            var e = new PaintGrayAreaEventArgs(sender, g, rect);
            // Saving the Graphics state first means that any transform, clip or rendering setting
            // a handler changes is undone by Restore, so the control's own drawing afterwards
            // starts from the state it had before the event.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            OnPaintGrayArea(e);
            g.Restore(state);
        }

        protected virtual void OnPaintTabStripTab(PaintTabStripTabEventArgs e)
        {
            if (paintTabStripTabHandler != null)
            {
                paintTabStripTabHandler(this, e);
            }
        }

        /// <summary>
        /// Called when a sheet tab is painted.
        /// </summary>
        internal bool RaisePaintTabStripTab(SpreadView sender, System.Drawing.Graphics g, int tabIndex, System.Drawing.Rectangle rect, System.Drawing.Drawing2D.GraphicsPath path)
        {
            var e = new PaintTabStripTabEventArgs(sender, g, tabIndex, rect, path);
            // Same save and restore as RaisePaintGrayArea; the state is restored before Cancel is
            // returned, so the caller's drawing is unaffected whether or not the handler cancels.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            OnPaintTabStripTab(e);
            g.Restore(state);
            return e.Cancel;
        }

        protected virtual void OnPaintTabStrip(PaintTabStripEventArgs e)
        {
            if (paintTabStripHandler != null)
            {
                paintTabStripHandler(this, e);
            }
        }

        /// <summary>
        /// Called when the tab strip is painted.
        /// </summary>
        internal void RaisePaintTabStrip(SpreadView sender, System.Drawing.Graphics g, System.Drawing.Rectangle rect)
        {
            var e = new PaintTabStripEventArgs(sender, g, rect);
            // Handler drawing on the whole tab strip is isolated by the same Graphics save and
            // restore.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            OnPaintTabStrip(e);
            g.Restore(state);
        }

        protected virtual void OnPaintTabStripButton(PaintTabStripButtonEventArgs e)
        {
            if (paintTabStripButtonHandler != null)
            {
                paintTabStripButtonHandler(this, e);
            }
        }

        /// <summary>
        /// Called when a tab strip button is painted.
        /// </summary>
        internal bool RaisePaintTabStripButton(SpreadView sender, System.Drawing.Graphics g, System.Drawing.Rectangle rect, TabStripButton button, bool enabled)
        {
            var e = new PaintTabStripButtonEventArgs(sender, g, rect, button, enabled);
            // The enabled flag tells the handler how the button is to appear; Cancel comes back
            // after the Graphics state has been restored.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            OnPaintTabStripButton(e);
            g.Restore(state);
            return e.Cancel;
        }

        protected virtual void OnPrintBackground(PrintBackgroundEventArgs e)
        {
            if (printBackgroundHandler != null)
            {
                printBackgroundHandler(this, e);
            }
        }

        /// <summary>
        /// Called when the background of a printed page is painted.
        /// </summary>
        internal void RaisePrintBackground(SpreadView sender, System.Drawing.Graphics g, System.Drawing.Rectangle rect, int pageNumber)
        {
            var e = new PrintBackgroundEventArgs(sender, g, rect, pageNumber);
            // pageNumber identifies the printed page whose background the handler is drawing; the
            // Graphics state is restored afterwards as in the paint raisers.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            OnPrintBackground(e);
            g.Restore(state);
        }

        protected virtual void OnPrintCancelled(PrintCancelledEventArgs e)
        {
            if (printCancelledHandler != null)
            {
                printCancelledHandler(this, e);
            }
        }

        /// <summary>
        /// Called when printing has been cancelled.
        /// </summary>
        internal void RaisePrintCancelled(SpreadView sender)
        {
            // Carries only the view, and no result is read back, so this is a pure notification.
            var e = new PrintCancelledEventArgs(sender);
            OnPrintCancelled(e);
        }

        protected virtual void OnPrintHeaderFooterArea(PrintHeaderFooterAreaEventArgs e)
        {
            if (printHeaderFooterAreaHandler != null)
            {
                printHeaderFooterAreaHandler(this, e);
            }
        }

        /// <summary>
        /// Called when the header or footer area of a printed page is painted.
        /// </summary>
        internal bool RaisePrintHeaderFooterArea(SpreadView sender, System.Drawing.Graphics g, bool isHeader, System.Drawing.Rectangle rect, int pageNumber, FarPoint.Win.Spread.Model.CellRange cellRange)
        {
            var e = new PrintHeaderFooterAreaEventArgs(sender, g, isHeader, rect, pageNumber, cellRange);
            // isHeader selects header or footer and cellRange is passed to the handler unchanged;
            // the Graphics state is restored before Cancel is returned.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            OnPrintHeaderFooterArea(e);
            g.Restore(state);
            return e.Cancel;
        }

        protected virtual void OnButtonClicked(EditorNotifyEventArgs e)
        {
            if (buttonClickedHandler != null)
            {
                buttonClickedHandler(this, e);
            }
        }

        /// <summary>
        /// Called when a button in a cell is clicked.
        /// </summary>
        internal void RaiseButtonClicked(SpreadView sender, System.Windows.Forms.Control editingControl, int row, int col)
        {
            // A notification only: handlers get the editing control and the cell position, and
            // nothing is read back.
            var e = new EditorNotifyEventArgs(sender, editingControl, row, col);
            OnButtonClicked(e);
        }

        protected virtual void OnComboCloseUp(EditorNotifyEventArgs e)
        {
            if (comboCloseUpHandler != null)
            {
                comboCloseUpHandler(this, e);
            }
        }

        /// <summary>
        /// Called when the combo box list closes.
        /// </summary>
        internal void RaiseComboCloseUp(SpreadView sender, System.Windows.Forms.Control editingControl, int row, int col)
        {
            var e = new EditorNotifyEventArgs(sender, editingControl, row, col);
            OnComboCloseUp(e);
            // Closing the list ends the sub-editor phase that RaiseComboDropDown started, so
            // subEditorActive is cleared after the handlers run.
            subEditorActive = false;
            // If the control still holds mouse capture once the list has closed, it also takes
            // keyboard focus back.
            if (base.Capture)
            {
                base.Focus();
            }
        }

        protected virtual void OnComboDropDown(EditorNotifyEventArgs e)
        {
            if (comboDropDownHandler != null)
            {
                comboDropDownHandler(this, e);
            }
        }

        /// <summary>
        /// Called when the combo box list drops down.
        /// </summary>
        internal void RaiseComboDropDown(SpreadView sender, System.Windows.Forms.Control editingControl, int row, int col)
        {
            var e = new EditorNotifyEventArgs(sender, editingControl, row, col);
            OnComboDropDown(e);
            // The flag is set only after the handlers have run, so during the handler call
            // subEditorActive still holds its earlier value.
            subEditorActive = true;
        }

        protected virtual void OnSubEditorClosed(SubEditorClosedEventArgs e)
        {
            if (subEditorClosedHandler != null)
            {
                subEditorClosedHandler(this, e);
            }
        }

        /// <summary>
        /// Called when a sub-editor has closed.
        /// </summary>
        internal void RaiseSubEditorClosed(SpreadView sender, System.Windows.Forms.Control editingControl, System.Windows.Forms.Control subEditor, int row, int col)
        {
            var e = new SubEditorClosedEventArgs(sender, editingControl, subEditor, row, col);
            OnSubEditorClosed(e);
            // Mirrors RaiseSubEditorOpening: once the closed notification is out, the sub-editor
            // no longer counts as active.
            subEditorActive = false;
        }

        protected virtual void OnSubEditorOpening(SubEditorOpeningEventArgs e)
        {
            if (subEditorOpeningHandler != null)
            {
                subEditorOpeningHandler(this, e);
            }
        }

        /// <summary>
        /// Called when a sub-editor is about to open.
        /// </summary>
        internal bool RaiseSubEditorOpening(SpreadView sender, System.Windows.Forms.Control editingControl, System.Windows.Forms.Control subEditor, int row, int col)
        {
            var e = new SubEditorOpeningEventArgs(sender, editingControl, subEditor, row, col);
            OnSubEditorOpening(e);
            // A cancelled opening leaves subEditorActive unchanged, so a sub-editor that a handler
            // refused is not marked as open.
            if (!e.Cancel)
            {
                subEditorActive = true;
            }
            return e.Cancel;
        }

        /// <summary>
        /// Occurs when the Search dialog box is closing.
        /// </summary>
        [FpDescription("RalraNo.SearchDialogClosing")]
        public event System.ComponentModel.CancelEventHandler SearchDialogClosing { add { searchDialogClosingHandler = (System.ComponentModel.CancelEventHandler)System.Delegate.Combine(searchDialogClosingHandler, value); } remove { searchDialogClosingHandler = (System.ComponentModel.CancelEventHandler)System.Delegate.Remove(searchDialogClosingHandler, value); } }

        /// <summary>
        /// Invokes whatever handlers the SearchDialogClosing accessors have combined into
        /// searchDialogClosingHandler.
        /// </summary>
        protected virtual void OnSearchDialogClosing(System.ComponentModel.CancelEventArgs e) { if (searchDialogClosingHandler != null)searchDialogClosingHandler(this, e); }

        /// <summary>
        /// Called when a Search dialog wants to close
        /// </summary>
        internal void RaiseSearchDialogClosing(object sender, System.ComponentModel.CancelEventArgs e)
        { 
            // Fresh args start with Cancel false, so handlers do not see the incoming e.Cancel
            // value; only their final choice is copied back onto the caller's args.
            var args=new System.ComponentModel.CancelEventArgs(false);
            OnSearchDialogClosing(args);                    
            e.Cancel=args.Cancel;           
        }

        /// <summary>
        /// Called when a cell is about to be expanded
        /// </summary>
        internal bool RaiseExpand(SpreadView sender, bool expand, int rowIndex)
        {
            // Handlers receive the row and whether it is being expanded or collapsed; a true
            // result means a handler cancelled the change.
            var e = new ExpandEventArgs(sender, expand, rowIndex);
            OnExpand(e);
            return e.Cancel;
        }
        protected virtual void OnExpand(ExpandEventArgs e)
        {
            if (expandHandler != null)
            {
                expandHandler(this, e);
            }
        }
        /// <summary>
        /// Called on change of combo box item.
        /// </summary>
        internal void RaiseComboSelChange(SpreadView sender, System.Windows.Forms.Control editingControl, int row, int col)
        {
            // Selection changes in a combo editor reuse EditorNotifyEventArgs, the same args type
            // as the other editor notifications.
            var e= new EditorNotifyEventArgs(sender, editingControl, row, col);
            OnComboSelChange(e);
        }
        protected virtual void OnComboSelChange(EditorNotifyEventArgs e)
        {
            if(comboSelChangeHandler!=null)
            {
                comboSelChangeHandler(this, e);
            }
        }

        /// <summary>
        /// Called when the editing control gets the focus.
        /// </summary>
        internal void RaiseEditorFocused(SpreadView sender, System.Windows.Forms.Control editingControl, int row, int col)
        {
            // Notification only; the args carry the editing control that received focus and its
            // cell.
            var e= new EditorNotifyEventArgs(sender, editingControl, row, col);
            OnEditorFocused(e);
        }
        protected virtual void OnEditorFocused(EditorNotifyEventArgs e)
        {
            if(editorFocusedHandler!=null)
            {
                editorFocusedHandler(this, e);
            }
        }

        /// <summary>
        /// On change when in edit mode.
        /// </summary>
        internal void RaiseEditChange(SpreadView sender, System.Windows.Forms.Control editingControl, int row, int col)
        {
            // Raised for changes while a cell is in edit mode; nothing is read back from the args.
            var e= new EditorNotifyEventArgs(sender, editingControl, row, col);
            OnEditChange(e);
        }
        protected virtual void OnEditChange(EditorNotifyEventArgs e)
        {
            if(editChangeHandler!=null)
            {
                editChangeHandler(this, e);
            }
        }

        /// <summary>
        /// When there is an invalid value during editing.
        /// </summary>
        internal void RaiseEditError(SpreadView sender, EditError editError, int row, int col)
        {
            // The EditError value describes the invalid input; handlers cannot cancel anything
            // through these args.
            var e= new EditErrorEventArgs(sender, editError, row, col);
            OnEditError(e);
        }
        protected virtual void OnEditError(EditErrorEventArgs e)
        {
            if(editErrorHandler!=null)
            {
                editErrorHandler(this, e);
            }
        }

        /// <summary>
        /// When there is an invalid value during EditModePermanent mode.
        /// </summary>
        internal bool HasCellValueCommitErrorHandler()
        {
            // RaiseCellValueCommitError calls the delegate directly, without a null check or a
            // virtual On method, so callers use this test before raising it.
            return (cellValueCommitErrorHandler != null);
        }
        internal bool RaiseCellValueCommitError(SpreadView sender, int row, int col, bool invalidFormula)
        {
            // Needs a subscribed handler (see HasCellValueCommitErrorHandler). InvalidFormula is
            // set after construction because the constructor takes only the view and position.
            var e = new CellValueCommitErrorArgs(sender, row, col);
			e.InvalidFormula = invalidFormula;
            cellValueCommitErrorHandler(this, e);
            return e.Cancel;
        }

        /// <summary>
        /// On error.
        /// </summary>
        internal bool RaiseError(SpreadView sender, bool isCommit, EditError editError, int oldRow, int oldCol, int newRow, int newCol, string msg, Exception e, bool cancel = false)
        {
            // The args are built from the old position only. Cancel is preset from the cancel
            // parameter, so the caller can propose a default that handlers may still reverse
            // either way.
            var ea = new ErrorEventArgs(sender, isCommit, editError, oldRow, oldCol, msg, e);
            ea.Cancel = cancel;
            OnError(ea);
            return ea.Cancel;
        }
        internal bool RaiseErrorWithDefaults(SpreadView sender, bool isCommit, EditError editError, int oldRow, int oldCol, string msg, Exception e, bool cancel = false)
        {
            // Passes the old position as both old and new, so oldRow 4, oldCol 2 is forwarded as
            // 4, 2, 4, 2.
            return RaiseError(sender, isCommit, editError, oldRow, oldCol, oldRow, oldCol, msg, e, cancel);
        }
        protected virtual void OnError(ErrorEventArgs e)
        {
            if(errorHandler!=null)
            {
                errorHandler(this, e);
            }
        }

        /// <summary>
        /// When the sheet is scrolled vertically and there are no more cells to show.
        /// </summary>
        internal bool RaiseTopChange(SpreadView sender, int row, int rowViewportIndex, int sheetViewportIndex)
        {
            // While layout is resuming, the event is suppressed and false returned; otherwise it
            // is raised and true returned, so the result says whether the notification went out,
            // not whether anything was cancelled.
            if (resumingLayout) return false;

            var e= new TopChangeEventArgs( sender, row, rowViewportIndex, sheetViewportIndex);
            OnTopChange(e);
            return true;
        }

        protected virtual void OnTopChange(TopChangeEventArgs e)
        {
            if(topChangeHandler!=null)
            {
                topChangeHandler(this, e);
            }
        }

        /// <summary>
        /// When the sheet is scrolled horizontally and there are no more cells to show.
        /// </summary>
        internal bool RaiseLeftChange(SpreadView sender, int col, int columnViewportIndex, int sheetViewportIndex)
        {
            // Same suppression rule as RaiseTopChange: false during a layout resume, true once the
            // event has been raised.
            if (resumingLayout) return false;

            var e= new LeftChangeEventArgs( sender, col, columnViewportIndex, sheetViewportIndex);
            OnLeftChange(e);
            return true;
        }

        protected virtual void OnLeftChange(LeftChangeEventArgs e)
        {
            if(leftChangeHandler!=null)
            {
                leftChangeHandler(this, e);
            }
        }


        /// <summary>
        /// Occurs when the string is converted to the cell value.
        /// </summary>
        [FpDescription("RalraNo_CellValidateInfoNeeded")]
        [Category("Action")]
		public event EventHandler<CellValidateInfoNeededEventArgs> CellValidateInfoNeeded { add { cellValidateInfoNeededHandler = (System.EventHandler<CellValidateInfoNeededEventArgs>)System.Delegate.Combine(cellValidateInfoNeededHandler, value); } remove { cellValidateInfoNeededHandler = (System.EventHandler<CellValidateInfoNeededEventArgs>)System.Delegate.Remove(cellValidateInfoNeededHandler, value); } }

        /// <summary>
        /// Hidden from the editor's member lists; being protected internal, it can be raised from
        /// elsewhere in the assembly as well as overridden by derived controls.
        /// </summary>
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected internal virtual void OnCellValidateInfoNeeded(CellValidateInfoNeededEventArgs e){ if (cellValidateInfoNeededHandler != null)cellValidateInfoNeededHandler(this, e); }
        #endregion

        #region Properties
        /// <summary>This member overrides ISerializationCode(ISerializationCode).</summary>
        bool ISerializeSupport3.Serialize3(XmlTextWriter writer)
        {
            // Layout stays suspended for the whole method, and each of the three return paths
            // calls ResumeLayout(true) before returning, so the suspension ends with the call.
            SuspendLayout();

            Serializer.SerializeEnum(LegacyBehaviors, "LegacyBehaviors", writer);
            // With the Style bit of legacyBehaviors clear, the whole workbook is saved as one
            // OOXML package embedded in the XML; with it set, the section-by-section format in the
            // else branch is written.
            if ((legacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                System.IO.Stream stream = new GrapeCity.Core.ChunkedMemoryStream();
                try
                {
                    // A false result or any exception from SaveExcel makes the method report
                    // failure; after the LegacyBehaviors element nothing more is written in that
                    // case.
                    if (!SaveExcel(stream, global::FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat))
                    {
                        ResumeLayout(true);
                        return false;
                    }
                }
                catch
                {
                    ResumeLayout(true);
                    return false;
                }

                // Rewinds the stream so SerializeObject reads the package from its first byte
                // rather than from the end where SaveExcel left the position.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                Serializer.SerializeObject(stream, "WorkbookData", writer);
                stream.Dispose();
            }
            else
            {
                NamedStyleCollection namedStyles = this.NamedStyles;

                writer.WriteComment("Settings Section - This section contains the workbook properties, and the sheet objects, properties and selections.");
                Serializer.SerializeSettings(this, "Settings", writer);

                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                // Presentation goes into this separate UTF-8 buffer rather than into writer, so it
                // can be produced before SerializeStyles2 and fill the style maps that call needs.
                var cellWriter = new XmlTextWriter(ms, Encoding.UTF8);                
                int count = Sheets.Count;

                // StyleInfo keys are ordered and matched by StyleInfoComparer; this map collects
                // styles for the workbook as a whole.
                var rootStyleMap = new SortedList<StyleInfo, NamedStyle>(new StyleInfoComparer());

                var styleMapList = new List<SortedList<StyleInfo, NamedStyle>>();

                // One map per sheet, then the workbook map appended last: with 3 sheets the list
                // holds 4 maps, indices 0 to 2 for the sheets and 3 for the workbook.
                for (int i = 0; i < count; i++)
                    styleMapList.Add(new SortedList<StyleInfo, NamedStyle>(new StyleInfoComparer()));

                styleMapList.Add(rootStyleMap);

                writer.WriteComment("Presentation Section - This section contains the column and row properties, cell spans, and the sheet, column, row, and cell styles.");
                // This call fills styleMapList while it writes cell presentation, using a style
                // name table built from the current named styles.
                Serializer.SerializePresentation(this, "Presentation", cellWriter, SparklineHelper.CreateStyleNameTable(namedStyles), styleMapList);
                writer.WriteComment("Styles Section - This section contains the workbook and sheet named style collections.");
                // Must come after SerializePresentation, because it reads the style maps that call
                // has populated.
                Serializer.SerializeStyles2(this, "Styles", writer, styleMapList);
                // The buffered presentation output is passed with the main writer to
                // SparklineHelper.CopyStream, after the styles section has been written.
                SparklineHelper.CopyStream(cellWriter, writer);

                // Drawing and data are written directly to writer after the copied presentation,
                // keeping the sections in the order this method expects.
                writer.WriteComment("Drawing Section - This section contains the drawing objects and their properties.");
                Serializer.SerializeDrawing(this, "Drawing", writer);
                writer.WriteComment("Data Section - This section contains the sheet data.");
                Serializer.SerializeData(this, "Data", writer);
            }

            ResumeLayout(true);
            return true;
        }
        #endregion
        /// <summary>
        /// This member overrides <see cref="SpreadView.ISerializationCode"/>.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            // The parser's shared ignoreLocalSupport flag is captured here and restored in finally
            // on every exit, including the early false returns and exceptions.
            bool oldValue = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
            try
            {
                Serializer.SerializeEnum(LegacyBehaviors, "LegacyBehaviors", writer);
                // Same branch choice as Serialize3: with the Style bit clear, the workbook is
                // embedded as an OOXML package under the WorkbookData element.
                if ((legacyBehaviors & LegacyBehaviors.Style) == 0)
                {
                    System.IO.Stream stream = new GrapeCity.Core.ChunkedMemoryStream();
                    try
                    {
                        // A false result or exception ends the method with false, and finally
                        // still puts back the captured parser flag.
                        if (!SaveExcel(stream, global::FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat))
                            return false;
                    }
                    catch
                    {
                        return false;
                    }

                    // Rewinds so the embedded package is read from its start.
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    Serializer.SerializeObject(stream, "WorkbookData", writer);
                    stream.Dispose();
                }
                else
                {
                    // Set to true only while the legacy sections are written; finally restores the
                    // captured value afterwards.
                    FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
                    NamedStyleCollection namedStyles = NamedStyles;
                    SuspendLayout();

                    // Unlike Serialize3, every section goes straight to writer in the order
                    // Settings, Styles, Presentation, Drawing, Data, through SerializeStyles and
                    // SerializePresentation without shared style maps.
                    writer.WriteComment("Settings Section - This section contains the workbook properties, and the sheet objects, properties and selections.");
                    Serializer.SerializeSettings(this, "Settings", writer);
                    writer.WriteComment("Styles Section - This section contains the workbook and sheet named style collections.");
                    Serializer.SerializeStyles(this, "Styles", writer);
                    writer.WriteComment("Presentation Section - This section contains the column and row properties, cell spans, and the sheet, column, row, and cell styles.");
                    Serializer.SerializePresentation(this, "Presentation", writer);
                    writer.WriteComment("Drawing Section - This section contains the drawing objects and their properties.");
                    Serializer.SerializeDrawing(this, "Drawing", writer);
                    writer.WriteComment("Data Section - This section contains the sheet data.");
                    Serializer.SerializeData(this, "Data", writer);
                }
                // Runs once either branch completes; the OOXML branch reaches it only when
                // SaveExcel succeeded.
                ResumeLayout(true);
            }
            finally
            {
                FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = oldValue;
            }
            return true;
        }

        private bool ShouldSerializeInputMap(
            Dictionary<string, InputMap> needSerializeList,
            Dictionary<string, InputMap> buildInParentList)
        {
            // A null target dictionary means nothing can be collected, so the method reports that
            // nothing needs serializing.
            if (needSerializeList == null)
                return false;

            bool serialize = false;
            InputMap im;
            InputMap parent;

            // Each InputMapMode and OperationMode pair is compared with the built-in map that
            // GetBuildInInputMap returns for the Default option.
            foreach (InputMapMode mode in Enum.GetValues(typeof(InputMapMode)))
            {
                foreach (OperationMode oper in Enum.GetValues(typeof(OperationMode)))
                {
                    im = this.spreadView.GetInputMap(mode, oper);
                    parent = this.GetBuildInInputMap(SpreadView.SetInputMapOption.Default, mode, oper);
                    // Only maps that differ from the built-in ones are recorded, and
                    // buildInParentList gets the built-in map's Parent under the same key.
                    // Dictionary.Add throws on a key already present, so neither dictionary may
                    // already hold these names.
                    if (!InputMapPersistence.AreInputMapsEqual(im, parent))
                    {
                        // The key joins mode and operation, so mode X with operation Y gives
                        // InputMap.X_Y.
                        string name = "InputMap." + mode.ToString() + "_" + oper.ToString();
                        needSerializeList.Add(name, im);
                        buildInParentList.Add(name, parent.Parent);
                        serialize = true;
                    }
                }
            }

            // The two focus-specific maps lie outside the mode and operation grid; they are
            // compared the same way and stored under fixed keys.
            im = this.spreadView.GetInputMapWhenChildHasFocus();
            parent = this.GetBuildInInputMapWhenChildHasFocus();
            if (!InputMapPersistence.AreInputMapsEqual(im, parent))
            {
                string name = "InputMap.WhenChildHasFocus";
                needSerializeList.Add(name, im);
                buildInParentList.Add(name, parent.Parent);
                serialize = true;
            }

            im = this.spreadView.GetInputMapWhenShapeHasFocus();
            parent = this.GetBuildInInputMapWhenShapeHasFocus();
            if (!InputMapPersistence.AreInputMapsEqual(im, parent))
            {
                string name = "InputMap.WhenShapeHasFocus";
                needSerializeList.Add(name, im);
                buildInParentList.Add(name, parent.Parent);
                serialize = true;
            }
            // True when at least one map differs from its built-in counterpart, meaning both
            // dictionaries received at least one entry.
            return serialize;
        }
    }
#pragma warning restore CS1591
}
