/*
 * Lets user code observe and steer the spread control's reactions to clicks, cell navigation, drag
 * moves, printing, tab strip painting and cell editors. Each event has a handler field, which a
 * public event accessor updates where one is declared here. A protected virtual On method calls
 * that handler only when it is non-null. An internal Raise method builds the event arguments and
 * calls the On method. The Raise method then returns or copies back whatever the handlers changed,
 * such as Cancel, ShowTip or updated ref values, so the calling view can act on it. IME state and
 * the formula editor are also updated around some of these events.
 */
namespace FarPoint.Win.Spread {
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Drawing.Printing;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using FarPoint.Win.Spread.CellType;
	using FarPoint.Win.Spread.DrawingSpace;
	using FarPoint.Win;
	using FarPoint.Win.Spread.TreeNodeLayout;
	using FarPoint.Win.Spread.InternalCommunication;
	using FarPoint.Win.Spread.Design;
	using GrapeCity.Common;
	using ListDictionary=System.Collections.Specialized.ListDictionary;
	using FarPoint.Win.Spread.Model;
	using FarPoint.CalcEngine;

	/// <summary>
	/// <para>Represents a spread surface. This class is a single spread component that can display and manage multiple sheets for worksheets, tab strips, splits, and so on.</para>
	/// </summary>
	public partial class RalraNo : Control, 	
		ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, 
		ISerializePresentation2, ISerializePresentation,
		IInternalCommunication, ISupportInitialize, ISerializeSupport3, 
		ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, 
		FarPoint.Win.Spread.DrawingSpace.IHostChildControls,
        FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer,ICustomTypeDescriptor
    {
        /// <summary>
        /// IME mode in effect now, with `imeModeSaved` as the last remembered mode that can be
        /// restored later.
        /// </summary>
        internal ImeSentenceMode CurrentImeMode {
			get { return imeModeValue; }
			set {
				// The new mode is always stored, but it is remembered in `imeModeSaved` only when
				// it is not Disable and the condition below holds. Example: if the saved mode is
				// Auto and Hiragana is set, the saved mode becomes Hiragana. If the saved mode is
				// Off and the default is On, the saved mode stays Off.
				imeModeValue = value;
				if (value != ImeSentenceMode.Disable) {
					if (imeModeSaved == ImeSentenceMode.Auto || (imeModeSaved != ImeSentenceMode.Disable && (defaultImeSentenceMode == ImeSentenceMode.Disable || defaultImeSentenceMode == ImeSentenceMode.Auto))) {
						// `CurrentImeMode` was just assigned, so this copies the incoming value.
						imeModeSaved = CurrentImeMode;
					}
				}
			}
		}

        /// <summary>
        /// Gives direct access to the remembered mode without the filtering that the
        /// `CurrentImeMode` setter applies.
        /// </summary>
        internal ImeSentenceMode LastSentenceMode { get { return imeModeSaved; } set { imeModeSaved = value; } }

		#region Event Delegates

		[Category("Behavior")]
		[FpDescription("RalraNo.ChildViewCreated")]
		public event ChildViewCreatedEventHandler ChildViewCreated {
			add { childViewCreatedHandler += value; }
			remove { childViewCreatedHandler -= value; }
		}
		/// <summary>
		/// Subclasses that override this should call the base method, or handlers attached through
		/// `ChildViewCreated` will not run.
		/// </summary>
		protected virtual void OnChildViewCreated(ChildViewCreatedEventArgs e) {
			if (childViewCreatedHandler != null)
				childViewCreatedHandler(this, e);
		}
		/// <summary>
		/// Returns true whatever the handlers do.
		/// </summary>
		internal bool RaiseChildViewCreated(SheetView childView) {
			ChildViewCreatedEventArgs args = new ChildViewCreatedEventArgs (childView);
			this.OnChildViewCreated(args);
			return true;
		}

		protected virtual void OnTextTipFetch(TextTipFetchEventArgs e) {
			if (textTipFetchHandler != null)
				textTipFetchHandler(this, e);
		}
		/// <summary>
		/// Builds fresh arguments and always returns true, so callers that need the handlers'
		/// decision should use `ShouldShowTextTip` instead.
		/// </summary>
		internal bool RaiseTextTipFetch(FarPoint.Win.Spread.SpreadView view, string text, int row, int column, bool show, int lastTextTipDelay, bool visualStyles, bool multiLine, bool wordWrap, bool hideTabs) {
			TextTipFetchEventArgs args = new TextTipFetchEventArgs(view, text, row, column, show, lastTextTipDelay, visualStyles, multiLine, wordWrap, hideTabs);
			this.OnTextTipFetch(args);
			return true;
		}
		/// <summary>
		/// Passes the caller's own arguments to the handlers, so any text or delay they change
		/// stays visible to the caller. Only the final `ShowTip` is returned.
		/// </summary>
		internal bool ShouldShowTextTip(FarPoint.Win.Spread.TextTipFetchEventArgs args) {
			this.OnTextTipFetch(args);
			return args.ShowTip;
		}

		[FpDescription("RalraNo.ScrollTipFetch")]
		public event ScrollTipFetchEventHandler ScrollTipFetch {
			add { scrollTipFetchHandler += value; }
			remove { scrollTipFetchHandler -= value; }
		}
		protected virtual void OnScrollTipFetch(ScrollTipFetchEventArgs e) {
			if (scrollTipFetchHandler != null)
				scrollTipFetchHandler(this, e);
		}
		/// <summary>
		/// Always returns true; use `ShouldShowScrollTip` when the handlers' choice matters.
		/// </summary>
		internal bool RaiseScrollTipFetch(FarPoint.Win.Spread.SpreadView view, string text, int row, int column, bool rtl) {
			ScrollTipFetchEventArgs args = new ScrollTipFetchEventArgs (view, text, row, column, rtl);
			this.OnScrollTipFetch(args);
			return true;
		}
		/// <summary>
		/// Same pattern as `ShouldShowTextTip`: the caller keeps the arguments object and reads
		/// back `ShowTip` after handlers ran.
		/// </summary>
		internal bool ShouldShowScrollTip(FarPoint.Win.Spread.ScrollTipFetchEventArgs args) {
			this.OnScrollTipFetch(args);
			return args.ShowTip;
		}

		[FpDescription("RalraNo.PreviewRowFetch")]
		public event PreviewRowFetchEventHandler PreviewRowFetch {
			add { previewRowFetchHandler += value; }
			remove { previewRowFetchHandler -= value; }
		}
		protected virtual void OnPreviewRowFetch(PreviewRowFetchEventArgs e) {
			if (previewRowFetchHandler != null)
				previewRowFetchHandler(this, e);
		}
		/// <summary>
		/// Passes the caller's arguments straight through, so the caller reads any changes made by
		/// handlers from that same object.
		/// </summary>
		internal void RaisePreviewRowFetch(FarPoint.Win.Spread.PreviewRowFetchEventArgs args) {
			this.OnPreviewRowFetch(args);
		}

		protected virtual void OnGrouping(GroupingEventArgs e) {
			if (this.groupingHandler != null)
				groupingHandler(this, e);
		}

		/// <summary>
		/// Returns true regardless of handler outcome; callers inspect `args` themselves if they
		/// need what handlers set.
		/// </summary>
		internal bool RaiseGrouping(FarPoint.Win.Spread.GroupingEventArgs args) {
			this.OnGrouping(args);
			return true;
		}

		protected virtual void OnGrouped(EventArgs e) {
			// `isAutoFilterEnabled` is set only while the handlers run. The finally block resets
			// it to false even if a handler throws, and when no handler is attached it is not
			// touched at all.
			if (grouped != null) {
				this.isAutoFilterEnabled = true;
				try {
					this.grouped(this, e);
				} finally {
					this.isAutoFilterEnabled = false;
				}
			}
		}
		internal bool RaiseGrouped() {
			this.OnGrouped(EventArgs.Empty);
			return true;
		}

		protected virtual void OnUngrouped(EventArgs e) {
			if (this.sheetMovedHandler != null) {
				this.sheetMovedHandler(this, e);
			}
		}
		internal bool RaiseUngrouped() {
			this.OnUngrouped(EventArgs.Empty);
			return true;
		}

		protected virtual void OnPaintGroupBarBackground(PaintGroupBarBackgroundEventArgs e) {
			if (this.paintGroupBarBackgroundHandler != null)
				paintGroupBarBackgroundHandler(this, e);
		}
		/// <summary>
		/// Returns `Handled`, so true means a handler painted the background and the caller's
		/// default painting can be skipped.
		/// </summary>
		internal bool RaisePaintGroupBarBackground(FarPoint.Win.Spread.PaintGroupBarBackgroundEventArgs args) {
			OnPaintGroupBarBackground(args);
			return args.Handled;
		}

		/// <summary>
		/// Returns `Cancel`: true means a handler vetoed the default filter bar action for this
		/// click.
		/// </summary>
		internal bool RaiseFilterBarClick(FarPoint.Win.Spread.SpreadView view, int row, int column, int modelColumn, System.Windows.Forms.MouseButtons button) {
			FilterBarEventArgs args = new FilterBarEventArgs(view, row, column, modelColumn, button);
			OnFilterBarClick(args);
			return args.Cancel;
		}
		protected virtual void OnFilterBarClick(FilterBarEventArgs e) {
			if (filterBarClickHandler != null) {
				filterBarClickHandler(this, e);
			}
		}
		[FpDescription("RalraNo.FilterBarClick")]
		public event FilterBarClickEventHandler FilterBarClick {
			add { filterBarClickHandler += value; }
			remove { filterBarClickHandler -= value; }
		}

		/// <summary>
		/// Uses the same argument type as a single click; a true return stops the default
		/// double-click behaviour.
		/// </summary>
		internal bool RaiseFilterBarDoubleClick(FarPoint.Win.Spread.SpreadView view, int row, int column, int modelColumn, System.Windows.Forms.MouseButtons button) {
			FilterBarEventArgs args = new FilterBarEventArgs(view, row, column, modelColumn, button);
			OnFilterBarDoubleClick(args);
			return args.Cancel;
		}
		protected virtual void OnFilterBarDoubleClick(FilterBarEventArgs e) {
			if (filterBarDoubleClickHandler != null)
				filterBarDoubleClickHandler(this, e);
		}
		[FpDescription("RalraNo.FilterBarDoubleClick")]
		public event FilterBarClickEventHandler FilterBarDoubleClick {
			add { filterBarDoubleClickHandler += value; }
			remove { filterBarDoubleClickHandler -= value; }
		}

		protected virtual void OnCellClick(CellClickEventArgs e) {
			if (cellClickHandler != null)
				cellClickHandler(this, e);
		}
		/// <summary>
		/// Before raising the public event, a click on a top-level view (no `Parent`) is forwarded
		/// to the worksheet object that owns the clicked area. The event is raised for every view
		/// either way, and `Cancel` is returned.
		/// </summary>
		internal bool RaiseCellClick(SpreadView view, int row, int column, int x, int y, MouseButtons button, bool columnHeader, bool rowHeader, bool columnFooter, int modelRow, int modelColumn) {
			CellClickEventArgs args;
			if (view.Parent == null) {
				SheetView sheet = view.GetSheetView();
				if (sheet != null) {
					GrapeCity.Spreadsheet.Worksheet worksheet;
					// A click with both header flags set is the corner cell; it is given no
					// worksheet, so nothing is forwarded.
					if (columnHeader && rowHeader) {
						worksheet = null;
					} else if (columnHeader) {
						// Header and footer parts are cast with `as`, so a part that is not a
						// Worksheet yields null and the forward is skipped.
						worksheet = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).ColumnHeader as GrapeCity.Spreadsheet.Worksheet;
					} else if (rowHeader) {
						worksheet = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).RowHeader as GrapeCity.Spreadsheet.Worksheet;
					} else if (columnFooter) {
						worksheet = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).ColumnFooter as GrapeCity.Spreadsheet.Worksheet;
					} else {
						worksheet = (GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet;
					}
					if (worksheet != null) {
						worksheet.OnCellClick(row, column);
					}
				}
			}
			// The worksheet call above has already run by this point, so setting `Cancel` in a
			// handler does not undo that notification.
			args = new CellClickEventArgs(view, row, column, x, y, button, columnHeader, rowHeader, columnFooter, modelRow, modelColumn);
			OnCellClick(args);
			return args.Cancel;
		}

		protected virtual void OnCellDoubleClick(CellClickEventArgs e) {
			if (cellDoubleClickHandler != null)
				cellDoubleClickHandler(this, e);
		}
		/// <summary>
		/// Only data-area double clicks on a top-level view consult the worksheet's
		/// `OnBeforeDoubleClick`. Either that result or a handler's `Cancel` can stop the default
		/// action.
		/// </summary>
		internal bool RaiseCellDoubleClick(SpreadView view, int row, int column, int x, int y, MouseButtons button, bool columnHeader, bool rowHeader, bool columnFooter, int modelRow, int modelColumn) {
			CellClickEventArgs args = new CellClickEventArgs(view, row, column, x, y, button, columnHeader, rowHeader, columnFooter, modelRow, modelColumn);
			bool handled = false;
			if (!columnHeader && !rowHeader && !columnFooter && args.View.Parent == null) {
				SheetView sheet = args.View.GetSheetView();
				if (sheet != null) {
					handled = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).OnBeforeDoubleClick(row, column);
				}
			}
			OnCellDoubleClick(args);
			// For example, if the worksheet returns true and no handler sets `Cancel`, the result
			// is still true.
			return args.Cancel || handled;
		}

		protected virtual void OnAdvance(AdvanceEventArgs e) {
			if (advanceHandler != null)
				advanceHandler(this, e);
		}
		/// <summary>
		/// Starts with `Cancel` already true, so the advance is cancelled unless a handler clears
		/// it.
		/// </summary>
		internal bool RaiseAdvance(SpreadView view, bool forward) {
			return RaiseAdvanceWithCancel(view, forward, true);
		}
		/// <summary>
		/// The `cancel` argument is the initial `Cancel` value that handlers see; the returned
		/// value is whatever they leave it at.
		/// </summary>
		internal bool RaiseAdvanceWithCancel(SpreadView view, bool forward, bool cancel) {
			AdvanceEventArgs args = new AdvanceEventArgs(view, forward);
			args.Cancel = cancel;
			OnAdvance(args);
			return args.Cancel;
		}

		protected virtual void OnChange(ChangeEventArgs e) {
			if (changeHandler != null)
				changeHandler(this, e);
		}
		internal void RaiseChange(SpreadView view, int row, int column) {
			ChangeEventArgs args = new ChangeEventArgs(view, row, column);
			OnChange(args);
		}

		protected virtual void OnLeaveCell(LeaveCellEventArgs e) {
			if (leaveCellHandler != null)
				leaveCellHandler(this, e);
		}
		/// <summary>
		/// Handlers may redirect navigation by changing `NewRow`/`NewColumn`; those values are
		/// copied back through the ref parameters even when `Cancel` is set.
		/// </summary>
		internal bool RaiseLeaveCell(SpreadView view, int row, int column, ref int newRow, ref int newColumn) {
			LeaveCellEventArgs args = new LeaveCellEventArgs(view, row, column, newRow, newColumn);
			OnLeaveCell(args);
			newRow = args.NewRow;
			newColumn = args.NewColumn;
			return args.Cancel;
		}

		protected virtual void OnEnterCell(EnterCellEventArgs e) {
			// Keeps the formula text box in sync with the cell being entered. Handlers therefore
			// run after the editor already shows the new cell.
			if (!IsNavigationSuppressed) {
				SheetView sheet = e.View.GetSheetView();
				if (e.View.FormulaTextBox != null && sheet != null) {
					// The editor is refreshed only if the entered cell differs from the sheet's
					// active cell. Row and column are converted from view to model indices because
					// sorting or filtering can make them differ.
					if (e.Row != sheet.ActiveRowIndex || e.Column != sheet.ActiveColumnIndex) {
						e.View.UpdateFormulaEditor(sheet.GetModelRowFromViewRow(e.Row), sheet.GetModelColumnFromViewColumn(e.Column), true);
					}
				}
			}
			if (enterCellHandler != null)
				enterCellHandler(this, e);
		}
		internal void RaiseEnterCell(SpreadView view, int row, int column) {
			EnterCellEventArgs args = new EnterCellEventArgs(view, row, column);
			OnEnterCell(args);
		}

		protected virtual void OnDragDropBlock(DragDropBlockEventArgs e) {
			if (dragDropBlockHandler != null)
				dragDropBlockHandler(this, e);
		}
		/// <summary>
		/// Handlers can change the action, the data-only flag and the cancel decision. All three
		/// are written back through the ref parameters so the caller performs the drop as finally
		/// decided.
		/// </summary>
		internal bool RaiseDragDropBlock(SpreadView view, int row, int column, int toRow, int toColumn, int rowCount, int columnCount, int modelRow, int modelColumn, bool copy, ref int action, ref bool dataOnly, ref bool cancel) {
			DragDropBlockEventArgs args = new DragDropBlockEventArgs(view, row, column, toRow, toColumn, rowCount, columnCount, modelRow, modelColumn, copy, action, dataOnly, cancel);
			OnDragDropBlock(args);
			dataOnly = args.DataOnly;
			action = args.Action;
			cancel = args.Cancel;
			return args.Cancel;
		}

		protected virtual void OnDragDropBlockCompleted(DragDropBlockCompletedEventArgs e) {
			if (dragDropBlockCompletedHandler != null)
				dragDropBlockCompletedHandler(this, e);
		}
		internal void RaiseDragDropBlockCompleted(SpreadView view, int row, int column, int toRow, int toColumn, int rowCount, int columnCount, int modelRow, int modelColumn, bool copy, int action, bool dataOnly) {
			DragDropBlockCompletedEventArgs args = new DragDropBlockCompletedEventArgs(view, row, column, toRow, toColumn, rowCount, columnCount, modelRow, modelColumn, copy, action, dataOnly);
			OnDragDropBlockCompleted(args);
		}

		protected virtual void OnDragFillBlockCompleted(DragFillBlockCompletedEventArgs e) {
			if (dragFillBlockCompletedHandler != null)
				dragFillBlockCompletedHandler(this, e);
		}
		/// <summary>
		/// Notification only: nothing is returned and the argument values are not read back.
		/// </summary>
		internal void RaiseDragFillBlockCompleted(SpreadView view, int row, int column, int rowCount, int columnCount, int fillCount, FillDirection direction, bool dataOnly) {
			DragFillBlockCompletedEventArgs args = new DragFillBlockCompletedEventArgs(view, row, column, rowCount, columnCount, fillCount, direction, dataOnly);
			OnDragFillBlockCompleted(args);
		}

		protected virtual void OnColumnDragMove(DragMoveEventArgs e) {
			if (columnDragMoveHandler != null)
				columnDragMoveHandler(this, e);
		}
		/// <summary>
		/// When the root workbook's sheet is data bound, `moveContent` starts false. A handler can
		/// still set `MoveContent` back to true, and that value is returned through the ref
		/// parameter.
		/// </summary>
		internal bool RaiseColumnDragMove(SpreadView view, int fromIndex, int toIndex, ref bool moveContent, bool allowMove) {
			bool isBound = view.GetRootWorkbook().GetSheetView().DataSource != null;
			if (isBound) {
				moveContent = false;
			}
			DragMoveEventArgs args = new DragMoveEventArgs(view, fromIndex, toIndex, moveContent, allowMove);
			OnColumnDragMove(args);
			moveContent = args.MoveContent;
			return args.Cancel;
		}

		protected virtual void OnRowDragMove(DragMoveEventArgs e) {
			if (rowDragMoveHandler != null)
				rowDragMoveHandler(this, e);
		}
		/// <summary>
		/// Unlike the column case, `moveContent` is forced to false again after the handlers when
		/// the sheet is bound. Example: bound sheet, handler sets `MoveContent` true, and the
		/// caller still receives false.
		/// </summary>
		internal bool RaiseRowDragMove(SpreadView view, int fromIndex, int toIndex, ref bool moveContent, bool allowMove) {
			bool isBound = view.GetRootWorkbook().GetSheetView().DataSource != null;
			if (isBound) {
				moveContent = false;
			}
			DragMoveEventArgs args = new DragMoveEventArgs(view, fromIndex, toIndex, moveContent, allowMove);
			OnRowDragMove(args);
			if (isBound) {
				moveContent = false;
			} else {
				moveContent = args.MoveContent;
			}
			return args.Cancel;
		}

		protected virtual void OnColumnDragMoveCompleted(DragMoveCompletedEventArgs e) {
			if (columnDragMoveCompletedHandler != null)
				columnDragMoveCompletedHandler(this, e);
		}
		internal void RaiseColumnDragMoveCompleted(SpreadView view, int fromIndex, int toIndex, int count) {
			DragMoveCompletedEventArgs args = new DragMoveCompletedEventArgs(view, fromIndex, toIndex, count);
			OnColumnDragMoveCompleted(args);
		}

		protected virtual void OnRowDragMoveCompleted(DragMoveCompletedEventArgs e) {
			if (rowDragMoveCompletedHandler != null)
				rowDragMoveCompletedHandler(this, e);
		}
		internal void RaiseRowDragMoveCompleted(SpreadView view, int fromIndex, int toIndex, int count) {
			DragMoveCompletedEventArgs args = new DragMoveCompletedEventArgs(view, fromIndex, toIndex, count);
			OnRowDragMoveCompleted(args);
		}

		protected virtual void OnColumnDragMoveCompleting(DragMoveCompletingEventArgs e) {
			if (columnDragMoveCompletingHandler != null)
				columnDragMoveCompletingHandler(this, e);
		}
		/// <summary>
		/// Raised before a column move is applied; a true return cancels it.
		/// </summary>
		internal bool RaiseColumnDragMoveCompleting(SpreadView view, int fromIndex, int toIndex, int count) {
			DragMoveCompletingEventArgs args = new DragMoveCompletingEventArgs(view, fromIndex, toIndex, count);
			OnColumnDragMoveCompleting(args);
			return args.Cancel;
		}

		protected virtual void OnRowDragMoveCompleting(DragMoveCompletingEventArgs e) {
			if (rowDragMoveCompletingHandler != null)
				rowDragMoveCompletingHandler(this, e);
		}
		/// <summary>
		/// Raised before a row move is applied; a true return cancels it.
		/// </summary>
		internal bool RaiseRowDragMoveCompleting(SpreadView view, int fromIndex, int toIndex, int count) {
			DragMoveCompletingEventArgs args = new DragMoveCompletingEventArgs(view, fromIndex, toIndex, count);
			OnRowDragMoveCompleting(args);
			return args.Cancel;
		}

		protected virtual void OnDragFillBlock(DragFillBlockEventArgs e) {
			if (dragFillBlockHandler != null)
				dragFillBlockHandler(this, e);
		}
		/// <summary>
		/// Copies `DataOnly` and `Cancel` back through the ref parameters and also returns
		/// `Cancel`, so callers can use either.
		/// </summary>
		internal bool RaiseDragFillBlock(SpreadView view, int row, int column, int rowCount, int columnCount, int fillCount, FillDirection direction, ref bool dataOnly, ref bool cancel) {
			DragFillBlockEventArgs args = new DragFillBlockEventArgs(view, row, column, rowCount, columnCount, fillCount, direction, dataOnly, cancel);
			OnDragFillBlock(args);
			dataOnly = args.DataOnly;
			cancel = args.Cancel;
			return args.Cancel;
		}

		protected virtual void OnPrintMessageBox(PrintMessageBoxEventArgs e) {
			if (printMessageBoxHandler != null)
				printMessageBoxHandler(this, e);
		}
		/// <summary>
		/// A true return tells the caller to skip its default print message box.
		/// </summary>
		internal bool RaisePrintMessageBox(SpreadView view, string message, int page, bool opening, bool preview) {
			PrintMessageBoxEventArgs args = new PrintMessageBoxEventArgs(view, message, page, opening, preview);
			OnPrintMessageBox(args);
			return args.Cancel;
		}

		protected virtual void OnPrintDocument(PrintDocumentEventArgs e) {
			if (printDocumentHandler != null)
				printDocumentHandler(this, e);
		}
		/// <summary>
		/// Two overloads raise the same event. This one takes an explicit event type, while
		/// `RaisePrintDocumentWithFlag` takes a begin/end flag.
		/// </summary>
		internal bool RaisePrintDocument(PrintAction action, PrintDocumentEventType eventType, int fromPage, int toPage, bool preview, int pageCount) {
			PrintDocumentEventArgs args = new PrintDocumentEventArgs(action, eventType, fromPage, toPage, preview, pageCount);
			OnPrintDocument(args);
			return args.Cancel;
		}
		internal bool RaisePrintDocumentWithFlag(PrintAction action, bool beginPrint, int fromPage, int toPage, bool preview, int pageCount) {
			PrintDocumentEventArgs args = new PrintDocumentEventArgs(action, beginPrint, fromPage, toPage, preview, pageCount);
			OnPrintDocument(args);
			return args.Cancel;
		}

		protected virtual void OnPrintAbort(PrintAbortEventArgs e) {
			if (printAbortHandler != null)
				printAbortHandler(this, e);
		}
		/// <summary>
		/// Handlers signal an abort by setting `Abort`; the result is copied back into the caller's
		/// ref variable.
		/// </summary>
		internal void RaisePrintAbort(SpreadView view, ref bool abort) {
			PrintAbortEventArgs args = new PrintAbortEventArgs(view, abort);
			OnPrintAbort(args);
			abort = args.Abort;
		}

		protected virtual void OnPrintPreviewShowing(PrintPreviewShowingEventArgs e) {
			if (printPreviewShowingHandler != null)
				printPreviewShowingHandler(this, e);
		}
		/// <summary>
		/// Handlers get the preview dialog and control before they are shown and may customize them
		/// or cancel the preview.
		/// </summary>
		internal bool RaisePrintPreviewShowing(SpreadView view, PrintPreviewDialog dialog, PrintPreviewControl control) {
			PrintPreviewShowingEventArgs args = new PrintPreviewShowingEventArgs(view, dialog, control);
			OnPrintPreviewShowing(args);
			return args.Cancel;
		}

		protected virtual void OnPaintGrayArea(PaintGrayAreaEventArgs e) {
			if (paintGrayAreaHandler != null)
				paintGrayAreaHandler(this, e);
		}
		/// <summary>
		/// Each paint event saves the Graphics state before the handlers and restores it after.
		/// Transforms, clips or other state changes a handler makes are undone before the control
		/// keeps drawing with the same Graphics.
		/// </summary>
		internal void RaisePaintGrayArea(SpreadView view, Graphics g, Rectangle rect) {
			PaintGrayAreaEventArgs args = new PaintGrayAreaEventArgs(view, g, rect);
			GraphicsState state = g.Save();
			OnPaintGrayArea(args);
			g.Restore(state);
		}

		protected virtual void OnPaintTabStripTab(PaintTabStripTabEventArgs e) {
			if (paintTabStripTabHandler != null)
				paintTabStripTabHandler(this, e);
		}
		/// <summary>
		/// Same save/restore around the handlers; a true return means the handler drew the tab and
		/// default drawing is skipped.
		/// </summary>
		internal bool RaisePaintTabStripTab(SpreadView view, Graphics g, int sheetIndex, Rectangle rect, GraphicsPath path) {
			PaintTabStripTabEventArgs args = new PaintTabStripTabEventArgs(view, g, sheetIndex, rect, path);
			GraphicsState state = g.Save();
			OnPaintTabStripTab(args);
			g.Restore(state);
			return args.Cancel;
		}

		protected virtual void OnPaintTabStrip(PaintTabStripEventArgs e) {
			if (paintTabStripHandler != null)
				paintTabStripHandler(this, e);
		}
		/// <summary>
		/// Graphics state is restored after the handlers, as in the other paint events.
		/// </summary>
		internal void RaisePaintTabStrip(SpreadView view, Graphics g, Rectangle rect) {
			PaintTabStripEventArgs args = new PaintTabStripEventArgs(view, g, rect);
			GraphicsState state = g.Save();
			OnPaintTabStrip(args);
			g.Restore(state);
		}

		protected virtual void OnPaintTabStripButton(PaintTabStripButtonEventArgs e) {
			if (paintTabStripButtonHandler != null)
				paintTabStripButtonHandler(this, e);
		}
		/// <summary>
		/// A true return means a handler drew the button and default drawing is skipped.
		/// </summary>
		internal bool RaisePaintTabStripButton(SpreadView view, Graphics g, Rectangle rect, TabStripButton button, bool pressed) {
			PaintTabStripButtonEventArgs args = new PaintTabStripButtonEventArgs(view, g, rect, button, pressed);
			GraphicsState state = g.Save();
			OnPaintTabStripButton(args);
			g.Restore(state);
			return args.Cancel;
		}

		protected virtual void OnPrintBackground(PrintBackgroundEventArgs e) {
			if (printBackgroundHandler != null)
				printBackgroundHandler(this, e);
		}
		/// <summary>
		/// Handlers draw the page background; state changes they make on `g` are rolled back
		/// afterwards.
		/// </summary>
		internal void RaisePrintBackground(SpreadView view, Graphics g, Rectangle rect, int pageNumber) {
			PrintBackgroundEventArgs args = new PrintBackgroundEventArgs(view, g, rect, pageNumber);
			GraphicsState state = g.Save();
			OnPrintBackground(args);
			g.Restore(state);
		}

		protected virtual void OnPrintCancelled(PrintCancelledEventArgs e) {
			if (printCancelledHandler != null)
				printCancelledHandler(this, e);
		}
		/// <summary>
		/// Notification only; nothing is read back from the handlers.
		/// </summary>
		internal void RaisePrintCancelled(SpreadView view) {
			PrintCancelledEventArgs args = new PrintCancelledEventArgs(view);
			OnPrintCancelled(args);
		}

		protected virtual void OnPrintHeaderFooterArea(PrintHeaderFooterAreaEventArgs e) {
			if (printHeaderFooterAreaHandler != null)
				printHeaderFooterAreaHandler(this, e);
		}
		/// <summary>
		/// `isHeader` tells handlers whether the header or the footer area of the page is being
		/// printed. A true return skips default drawing of that area.
		/// </summary>
		internal bool RaisePrintHeaderFooterArea(SpreadView view, Graphics g, bool isHeader, Rectangle rect, int pageNumber, CellRange range) {
			PrintHeaderFooterAreaEventArgs args = new PrintHeaderFooterAreaEventArgs(view, g, isHeader, rect, pageNumber, range);
			GraphicsState state = g.Save();
			OnPrintHeaderFooterArea(args);
			g.Restore(state);
			return args.Cancel;
		}

		protected virtual void OnButtonClicked(EditorNotifyEventArgs e) {
			if (buttonClickedHandler != null)
				buttonClickedHandler(this, e);
		}
		internal void RaiseButtonClicked(SpreadView view, Control editor, int row, int column) {
			EditorNotifyEventArgs args = new EditorNotifyEventArgs(view, editor, row, column);
			OnButtonClicked(args);
		}

		protected virtual void OnComboCloseUp(EditorNotifyEventArgs e) {
			if (comboCloseUpHandler != null)
				comboCloseUpHandler(this, e);
		}
		/// <summary>
		/// Handlers run first. IME is then turned off for the control, and if the control still
		/// holds mouse capture it takes focus back from the closed list.
		/// </summary>
		internal void RaiseComboCloseUp(SpreadView view, Control editor, int row, int column) {
			EditorNotifyEventArgs args = new EditorNotifyEventArgs(view, editor, row, column);
			OnComboCloseUp(args);
			this.isImeEnabled = false;
			if (Capture) {
				Focus();
			}
		}

		protected virtual void OnComboDropDown(EditorNotifyEventArgs e) {
			if (comboDropDownHandler != null)
				comboDropDownHandler(this, e);
		}
		/// <summary>
		/// IME is enabled after the handlers run, while the dropdown is open.
		/// </summary>
		internal void RaiseComboDropDown(SpreadView view, Control editor, int row, int column) {
			EditorNotifyEventArgs args = new EditorNotifyEventArgs(view, editor, row, column);
			OnComboDropDown(args);
			this.isImeEnabled = true;
		}

		protected virtual void OnSubEditorClosed(SubEditorClosedEventArgs e) {
			if (subEditorClosedHandler != null)
				subEditorClosedHandler(this, e);
		}
		/// <summary>
		/// Mirrors `RaiseSubEditorOpening`: IME is turned off once the sub-editor has closed.
		/// </summary>
		internal void RaiseSubEditorClosed(SpreadView view, Control editor, Control subEditor, int row, int column) {
			SubEditorClosedEventArgs args = new SubEditorClosedEventArgs(view, editor, subEditor, row, column);
			OnSubEditorClosed(args);
			this.isImeEnabled = false;
		}

		protected virtual void OnSubEditorOpening(SubEditorOpeningEventArgs e) {
			if (subEditorOpeningHandler != null)
				subEditorOpeningHandler(this, e);
		}
		/// <summary>
		/// IME is enabled only when no handler cancelled the opening; a cancelled opening leaves
		/// the IME flag unchanged.
		/// </summary>
		internal bool RaiseSubEditorOpening(SpreadView view, Control editor, Control subEditor, int row, int column) {
			SubEditorOpeningEventArgs args = new SubEditorOpeningEventArgs(view, editor, subEditor, row, column);
			OnSubEditorOpening(args);
			if (!args.Cancel) {
				this.isImeEnabled = true;
			}
			return args.Cancel;
		}

		[FpDescription("RalraNo.SearchDialogClosing")]
		public event CancelEventHandler SearchDialogClosing {
			add { closingHandler += value; }
			remove { closingHandler -= value; }
		}
		protected virtual void OnSearchDialogClosing(CancelEventArgs e) {
			if (closingHandler != null)
				closingHandler(this, e);
		}
		/// <summary>
		/// Handlers see a fresh argument that starts uncancelled, not the incoming `e`. Their
		/// decision then overwrites `e.Cancel`, so whatever value `e` had before is discarded.
		/// </summary>
		internal void RaiseSearchDialogClosing(object sender, CancelEventArgs e) {
			CancelEventArgs args = new CancelEventArgs(false);
			OnSearchDialogClosing(args);
			e.Cancel = args.Cancel;
		}

		protected virtual void OnExpand(ExpandEventArgs e) {
			if (expandHandler != null)
				expandHandler(this, e);
		}
		/// <summary>
		/// `expanded` carries the requested state for the row; a true return vetoes the expand or
		/// collapse.
		/// </summary>
		internal bool RaiseExpand(SpreadView view, bool expanded, int row) {
			ExpandEventArgs args = new ExpandEventArgs(view, expanded, row);
			OnExpand(args);
			return args.Cancel;
		}

		protected virtual void OnComboSelChange(EditorNotifyEventArgs e) {
			if (comboSelChangeHandler != null)
				comboSelChangeHandler(this, e);
		}
		/// <summary>
		/// Notification only; nothing is read back from the handlers.
		/// </summary>
		internal void RaiseComboSelChange(SpreadView view, Control editor, int row, int column) {
			EditorNotifyEventArgs args = new EditorNotifyEventArgs(view, editor, row, column);
			OnComboSelChange(args);
		}

		protected virtual void OnEditorFocused(EditorNotifyEventArgs e) {
			if (editorFocused != null)
				editorFocused(this, e);
		}
		/// <summary>
		/// Notification only; the editor control is passed so handlers can work with it directly.
		/// </summary>
		internal void RaiseEditorFocused(SpreadView view, Control editor, int row, int column) {
			EditorNotifyEventArgs args = new EditorNotifyEventArgs(view, editor, row, column);
			OnEditorFocused(args);
		}

		protected virtual void OnEditChange(EditorNotifyEventArgs e) {
			if (editChangeHandler != null)
				editChangeHandler(this, e);
		}
		/// <summary>
		/// Raised as the editor's content changes; nothing is read back from the handlers.
		/// </summary>
		internal void RaiseEditChange(SpreadView view, Control editor, int row, int column) {
			EditorNotifyEventArgs args = new EditorNotifyEventArgs(view, editor, row, column);
			OnEditChange(args);
		}

		#endregion
	}
}
