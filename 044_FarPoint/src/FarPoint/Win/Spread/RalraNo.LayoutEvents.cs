/*
 * Publishes the control's layout, error-text, table, name, selection, formula and drag events
 * through custom add and remove accessors, which combine subscriber delegates into per-event
 * backing fields. Internal Raise, Notify and Invoke methods pack the caller's values into an
 * event-args object and hand it either to a protected virtual On method or to a private Invoke
 * method. Each of those checks the delegate for null before calling it. The viewport raise methods
 * first reset a span flag on the active sheet view, and selection raising can also notify the
 * worksheet. The selection-changing raise methods return the args' Cancel value so the caller can
 * abandon the change.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Text;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, System.ComponentModel.ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        [FpDescription("RalraNo.ColumnWidthChanged")]
        public event ColumnWidthChangedEventHandler ColumnWidthChanged
        {
            // Subscribing the same handler twice makes it run twice. Removing it takes out only
            // the last matching occurrence.
            add { columnWidthChangedHandler += value; }
            remove { columnWidthChangedHandler -= value; }
        }
        /// <summary>
        /// Because this is virtual, a derived control can intercept or suppress the event. Calling
        /// base keeps subscribers notified.
        /// </summary>
        protected virtual void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            // The null check is required because the delegate becomes null once every handler has
            // been removed, and calling it then would throw.
            if (columnWidthChangedHandler != null)
                columnWidthChangedHandler(this, e);
        }
        /// <summary>
        /// The column list and the pixels flag are passed to the args exactly as the caller
        /// supplies them, with no copying or validation here.
        /// </summary>
        internal void RaiseColumnWidthChanged(SpreadView spreadView, ArrayList columns, bool pixels)
        {
            ColumnWidthChangedEventArgs el = new ColumnWidthChangedEventArgs(spreadView, columns, pixels);
            this.OnColumnWidthChanged(el);
        }

        [FpDescription("RalraNo.RowViewportHeightChanged")]
        public event RowViewportHeightChangedEventHandler RowViewportHeightChanged
        {
            add { rowViewportHeightChangedHandler += value; }
            remove { rowViewportHeightChangedHandler -= value; }
        }
        protected virtual void OnRowViewportHeightChanged(RowViewportHeightChangedEventArgs e)
        {
            if (rowViewportHeightChangedHandler != null)
                rowViewportHeightChangedHandler(this, e);
        }
        /// <summary>
        /// fromIndex and toIndex reach subscribers unchanged. This method does not check their
        /// order or range.
        /// </summary>
        internal void RaiseRowViewportHeightChanged(SpreadView spreadView, int fromIndex, int toIndex)
        {
            // The span-converted flag on the active sheet view is set to false before subscribers
            // run. If there is no active sheet view, this step is skipped and the event still
            // fires.
            var activeSheetView = this.GetActiveSheetView();
            if (activeSheetView != null)
                activeSheetView.SetSpanConverted(false);
            RowViewportHeightChangedEventArgs e = new RowViewportHeightChangedEventArgs(spreadView, fromIndex, toIndex);
            this.OnRowViewportHeightChanged(e);
        }

        [FpDescription("RalraNo.CellErrorTextEventHandler")]
        public event CellErrorTextEventHandler CellErrorTextChanged
        {
            add { cellErrorTextChangedHandler += value; }
            remove { cellErrorTextChangedHandler -= value; }
        }
        /// <summary>
        /// Parameters arrive as column then row. The args are built in that same order.
        /// </summary>
        internal void NotifyCellErrorTextChanged(int col, int row, SheetView sheetView)
        {
            this.InvokeCellErrorTextChanged(new CellErrorTextChangedEventArgs(col, row, sheetView));
        }
        /// <summary>
        /// This method is private and not virtual, so unlike the On methods a derived class cannot
        /// override how this event is delivered.
        /// </summary>
        private void InvokeCellErrorTextChanged(CellErrorTextChangedEventArgs e)
        {
            if (cellErrorTextChangedHandler != null)
                cellErrorTextChangedHandler(this, e);
        }
        [FpDescription("RalraNo.RowErrorTextEventHandler")]
        public event RowErrorTextEventHandler RowErrorTextChanged
        {
            add { rowErrorTextChangedHandler += value; }
            remove { rowErrorTextChangedHandler -= value; }
        }
        /// <summary>
        /// This event carries only a row index and the sheet, with no column.
        /// </summary>
        internal void NotifyRowErrorTextChanged(int row, SheetView sheetView)
        {
            this.InvokeRowErrorTextChanged(new RowErrorTextChangedEventArgs(row, sheetView));
        }
        private void InvokeRowErrorTextChanged(RowErrorTextChangedEventArgs e)
        {
            if (rowErrorTextChangedHandler != null)
                rowErrorTextChangedHandler(this, e);
        }

        [FpDescription("RalraNo.ColumnViewportWidthChanged")]
        public event ColumnViewportWidthChangedEventHandler ColumnViewportWidthChanged
        {
            add { columnViewportWidthChangedHandler += value; }
            remove { columnViewportWidthChangedHandler -= value; }
        }
        protected virtual void OnColumnViewportWidthChanged(ColumnViewportWidthChangedEventArgs e)
        {
            if (columnViewportWidthChangedHandler != null)
                columnViewportWidthChangedHandler(this, e);
        }
        /// <summary>
        /// This mirrors the row viewport raise: the same span-flag reset on the active sheet view
        /// runs first, then the args are built from the unchanged indices.
        /// </summary>
        internal void RaiseColumnViewportWidthChanged(SpreadView spreadView, int fromIndex, int toIndex)
        {
            var activeSheetView = this.GetActiveSheetView();
            if (activeSheetView != null)
                activeSheetView.SetSpanConverted(false);
            ColumnViewportWidthChangedEventArgs e = new ColumnViewportWidthChangedEventArgs(spreadView, fromIndex, toIndex);
            this.OnColumnViewportWidthChanged(e);
        }

        public event Model.TableChangedEventHandler TableChanged
        {
            add { tableChangedHandler += value; }
            remove { tableChangedHandler -= value; }
        }
        /// <summary>
        /// The sender is forwarded as given rather than replaced by this control, so handlers see
        /// whichever object originated the table change.
        /// </summary>
        internal void InvokeTableChanged(object sender, Model.TableChangedEventArgs e)
        {
            if (tableChangedHandler != null)
                tableChangedHandler(sender, e);
        }

        public event CustomNameEventHandle CustomNameChanged
        {
            add { customNameChangedHandler += value; }
            remove { customNameChangedHandler -= value; }
        }
        /// <summary>
        /// Like TableChanged, the caller's sender is passed through untouched.
        /// </summary>
        internal void InvokeCustomNameChanged(object sender, CustomNameChangedEventArgs e)
        {
            if (customNameChangedHandler != null)
                customNameChangedHandler(sender, e);
        }

        [FpDescription("RalraNo.SelectionChanged")]
        public event SelectionChangedEventHandler SelectionChanged
        {
            add { selectionChangedHandler += value; }
            remove { selectionChangedHandler -= value; }
        }
        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (this.selectionChangedHandler != null)
                this.selectionChangedHandler(this, e);
        }
        /// <summary>
        /// A spread view with no parent first triggers the worksheet's own selection notification,
        /// and only then are the control's subscribers called. The explicit cast throws
        /// InvalidCastException if the sheet's Worksheet is not a GrapeCity.Spreadsheet.Worksheet.
        /// </summary>
        internal void RaiseSelectionChanged(SpreadView spreadView, CellRange range)
        {
            if (spreadView.Parent == null)
            {
                SheetView view = spreadView.GetSheetView();
                if (view != null)
                {
                    ((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).FireSelectionChange();
                }
            }
            SelectionChangedEventArgs e = new SelectionChangedEventArgs(spreadView, range);
            this.OnSelectionChanged(e);
        }

        [FpDescription("RalraNo.SelectionChanging")]
        public event SelectionChangingEventHandler SelectionChanging
        {
            add { selectionChangingHandler += value; }
            remove { selectionChangingHandler -= value; }
        }
        protected virtual void OnSelectionChanging(SelectionChangingEventArgs e)
        {
            if (this.selectionChangingHandler != null)
                this.selectionChangingHandler(this, e);
        }
        /// <summary>
        /// The range and the lead cell are given to handlers before the selection is applied. The
        /// returned value is e.Cancel, so true means a handler asked the caller to drop the change.
        /// </summary>
        internal bool RaiseSelectionChanging(SpreadView spreadView, CellRange range, int leadColumn, int leadRow)
        {
            SelectionChangingEventArgs e = new SelectionChangingEventArgs(spreadView, range, leadColumn, leadRow);
            this.OnSelectionChanging(e);

            // The active spread view can differ from the spreadView argument. Its selection
            // borders are refreshed after the handlers run, even when the change was cancelled.
            SpreadView activeSpreadView = this.GetActiveSpreadView();
            if (activeSpreadView != null)
            {
                activeSpreadView.UpdateSelectionBorders();
            }

            return e.Cancel;
        }
        /// <summary>
        /// This has the same args shape as RaiseSelectionChanging but goes only to the internal
        /// AfterSelectionChanging subscribers. It does no border refresh and returns their Cancel
        /// decision.
        /// </summary>
        internal bool RaiseAfterSelectionChanging(SpreadView spreadView, CellRange range, int leadColumn, int leadRow)
        {
            SelectionChangingEventArgs args = new SelectionChangingEventArgs(spreadView, range, leadColumn, leadRow);
            this.InvokeAfterSelectionChanging(args);
            return args.Cancel;
        }
        private void InvokeAfterSelectionChanging(SelectionChangingEventArgs e)
        {
            if (this.afterSelectionChangingHandler != null)
                this.afterSelectionChangingHandler(this, e);
        }
        /// <summary>
        /// Because this event is internal, only code inside the same assembly can subscribe to it.
        /// </summary>
        internal event SelectionChangingEventHandler AfterSelectionChanging
        {
            add { afterSelectionChangingHandler += value; }
            remove { afterSelectionChangingHandler -= value; }
        }

        [FpDescription("RalraNo.UserFormulaEntered")]
        public event UserFormulaEnteredEventHandler UserFormulaEntered
        {
            add { userFormulaEnteredHandler += value; }
            remove { userFormulaEnteredHandler -= value; }
        }
        protected virtual void OnUserFormulaEntered(UserFormulaEnteredEventArgs e)
        {
            if (userFormulaEnteredHandler != null)
                userFormulaEnteredHandler(this, e);
        }

        /// <summary>
        /// A single cell is reported as a one-cell range by using it as both lead and anchor. For
        /// example, column 3 and row 5 produce args with lead (3,5) and anchor (3,5).
        /// </summary>
        internal void RaiseUserFormulaEntered(SpreadView spreadView, int column, int row)
        {
            this.RaiseUserFormulaEnteredRange(spreadView, column, row, column, row);
        }
        /// <summary>
        /// The arguments go lead first, then anchor. A multi-cell formula entry passes distinct
        /// corners, and the args keep them in that order.
        /// </summary>
        internal void RaiseUserFormulaEnteredRange(SpreadView spreadView, int leadColumn, int leadRow, int anchorColumn, int anchorRow)
        {
            UserFormulaEnteredEventArgs e = new UserFormulaEnteredEventArgs(spreadView, leadColumn, leadRow, anchorColumn, anchorRow);
            this.OnUserFormulaEntered(e);
        }

        [FpDescription("RalraNo.Change")]
        public event ChangeEventHandler Change
        {
            add { changeHandler += value; }
            remove { changeHandler -= value; }
        }

        /// <summary>
        /// Block drag-and-drop and drag-fill each have a start event and a separate Completed
        /// event, each with its own handler type and backing field.
        /// </summary>
        [FpDescription("RalraNo.DragDropBlock")]
        public event DragDropBlockEventHandler DragDropBlock
        {
            add { dragDropBlockHandler += value; }
            remove { dragDropBlockHandler -= value; }
        }
        [FpDescription("RalraNo.DragFillBlock")]
        public event DragFillBlockEventHandler DragFillBlock
        {
            add { dragFillBlockHandler += value; }
            remove { dragFillBlockHandler -= value; }
        }
        [FpDescription("RalraNo.DragDropBlockCompleted")]
        public event DragDropBlockCompletedEventHandler DragDropBlockCompleted
        {
            add { dragDropBlockCompletedHandler += value; }
            remove { dragDropBlockCompletedHandler -= value; }
        }
        [FpDescription("RalraNo.DragFillBlockCompleted")]
        public event DragFillBlockCompletedEventHandler DragFillBlockCompleted
        {
            add { dragFillBlockCompletedHandler += value; }
            remove { dragFillBlockCompletedHandler -= value; }
        }
        /// <summary>
        /// Column and row drag-move share DragMoveEventHandler but keep separate backing fields, so
        /// a handler subscribed to one does not receive the other.
        /// </summary>
        [FpDescription("RalraNo.ColumnDragMove")]
        public event DragMoveEventHandler ColumnDragMove
        {
            add { columnDragMoveHandler += value; }
            remove { columnDragMoveHandler -= value; }
        }
        [FpDescription("RalraNo.RowDragMove")]
        public event DragMoveEventHandler RowDragMove
        {
            add { rowDragMoveHandler += value; }
            remove { rowDragMoveHandler -= value; }
        }
        /// <summary>
        /// The Completing events use their own handler type, DragMoveCompletingEventHandler, which
        /// is different from the Completed type below.
        /// </summary>
        [FpDescription("RalraNo.ColumnDragMoveCompleting")]
        public event DragMoveCompletingEventHandler ColumnDragMoveCompleting
        {
            add { columnDragMoveCompletingHandler += value; }
            remove { columnDragMoveCompletingHandler -= value; }
        }
        [FpDescription("RalraNo.RowDragMoveCompleting")]
        public event DragMoveCompletingEventHandler RowDragMoveCompleting
        {
            add { rowDragMoveCompletingHandler += value; }
            remove { rowDragMoveCompletingHandler -= value; }
        }
        [FpDescription("RalraNo.ColumnDragMoveCompleted")]
        public event DragMoveCompletedEventHandler ColumnDragMoveCompleted
        {
            add { columnDragMoveCompletedHandler += value; }
            remove { columnDragMoveCompletedHandler -= value; }
        }

    }
}
