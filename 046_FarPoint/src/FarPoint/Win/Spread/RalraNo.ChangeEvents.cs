/*
 * Exposes this control's change notifications: range group state, column and row sizes, viewport
 * sizes, error text, table and custom name changes, selection, formula entry, change and drag
 * operations. Each event also has internal helpers that raise it. Every event keeps its handlers
 * in a delegate field, updated by a lock-free compare-and-swap loop so concurrent add and remove
 * calls don't overwrite each other's handlers. Most events follow one path: an internal Raise
 * method builds the event args and hands them to a protected virtual On method, which invokes the
 * handler field with this control as sender. For the cancelable "changing" events, the Raise
 * method returns the args' Cancel flag as it stands after the handlers have run.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Touch;

namespace FarPoint.Win.Spread
{
	public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
		/// <summary>
		/// Handlers live in rangeGroupStateChangedHandler. NotifyRangeGroupStateChanged and
		/// RaiseRangeGroupStateChanged reach them through OnRangeGroupStateChanged.
		/// </summary>
		[FpDescription("RalraNo.RangeGroupStateChanged")]
		public event RangeGroupStateChangedEventHandler RangeGroupStateChanged
		{
			// Retries until the swap succeeds. CompareExchange writes the combined delegate only
			// if the field still equals seen. If another thread changed the field in between,
			// CompareExchange returns that newer value and the loop repeats with it, so no
			// concurrent subscription is lost.
			add
			{
				// seen is the value this pass expects to replace; observed is what the field
				// actually held when CompareExchange ran.
				RangeGroupStateChangedEventHandler seen;
				RangeGroupStateChangedEventHandler observed = rangeGroupStateChangedHandler;
				do
				{
					seen = observed;
					// Delegate.Combine builds a new invocation list and leaves seen intact, so a
					// failed swap leaves nothing to undo. When seen is null the result is value
					// itself.
					observed = Interlocked.CompareExchange(ref rangeGroupStateChangedHandler, (RangeGroupStateChangedEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			// Same retry loop as add. Delegate.Remove takes out the last occurrence of value and
			// yields null once the list is empty, which the null checks in the On methods read as
			// no subscribers. Removing a handler that was never added leaves the list as it was.
			remove
			{
				RangeGroupStateChangedEventHandler seen;
				RangeGroupStateChangedEventHandler observed = rangeGroupStateChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref rangeGroupStateChangedHandler, (RangeGroupStateChangedEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// Cancelable counterpart of RangeGroupStateChanged. Whether its handler field is null also
		/// decides whether CanChangeRangeGroupState does any work at all.
		/// </summary>
		[FpDescription("RalraNo.RangeGroupStateChanging")]
		public event RangeGroupStateChangingEventHandler RangeGroupStateChanging
		{
			// Same compare-and-swap accessors as RangeGroupStateChanged, acting on
			// rangeGroupStateChangingHandler.
			add
			{
				RangeGroupStateChangingEventHandler seen;
				RangeGroupStateChangingEventHandler observed = rangeGroupStateChangingHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref rangeGroupStateChangingHandler, (RangeGroupStateChangingEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				RangeGroupStateChangingEventHandler seen;
				RangeGroupStateChangingEventHandler observed = rangeGroupStateChangingHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref rangeGroupStateChangingHandler, (RangeGroupStateChangingEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// Protected virtual, so a subclass can observe or replace the dispatch. With no
		/// subscriber, e is left untouched and its Cancel keeps whatever value the args constructor
		/// gave it.
		/// </summary>
		protected virtual void OnRangeGroupStateChanging(RangeGroupStateChangingEventArgs e)
		{
			if (rangeGroupStateChangingHandler != null)
			{
				rangeGroupStateChangingHandler(this, e);
			}
		}

		/// <summary>
		/// Returns true when some handler cancelled. It looks up the groups at level for rows or
		/// columns and raises RangeGroupStateChanging for each group whose Start and End equal
		/// start and end, OR-ing the Cancel results. With no Changing subscriber, no groups at that
		/// level, or no matching span, it returns false without raising anything. For example, two
		/// groups spanning 4..9 at level 1 give two events, and one cancel among them yields true.
		/// </summary>
		internal bool CanChangeRangeGroupState(SheetView sheet, int level, int start, int end, bool isRowGroup)
		{
			bool result = false;
			if (rangeGroupStateChangingHandler != null)
			{
				// The sheet's range group model is used as a WorkSheetRangeGroupModel. The args
				// carry the root workbook view rather than the view this call came through.
				WorkSheetRangeGroupModel workSheetRangeGroupModel = sheet.RangeGroupModel as WorkSheetRangeGroupModel;
				RangeGroupInfo[] rangeGroupInfo = workSheetRangeGroupModel.GetRangeGroupInfo(level, isRowGroup);
				if (rangeGroupInfo != null)
				{
					RangeGroupInfo[] array = rangeGroupInfo;
					foreach (RangeGroupInfo group in array)
					{
						if (group.Start == start && group.End == end)
						{
							// Once |= sets result to true it stays true, so later matches still
							// raise the event but can't undo an earlier cancel.
							result |= RaiseRangeGroupStateChanging(GetRootWorkbook(), group, isRowGroup);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Raises RangeGroupStateChanged only for the first group at level whose span equals
		/// start..end, then returns. Duplicate spans therefore give one Changed event, while
		/// CanChangeRangeGroupState raises Changing for each of them. Nothing is raised without a
		/// Changed subscriber or a match.
		/// </summary>
		internal void NotifyRangeGroupStateChanged(SheetView sheet, int level, int start, int end, bool isRowGroup)
		{
			if (this.rangeGroupStateChangedHandler != null)
			{
				WorkSheetRangeGroupModel workSheetRangeGroupModel = sheet.RangeGroupModel as WorkSheetRangeGroupModel;
				// The root workbook view is fetched before the group lookup, so it is obtained
				// even when no group matches.
				SpreadView rootWorkbook = GetRootWorkbook();
				RangeGroupInfo[] rangeGroupInfo = workSheetRangeGroupModel.GetRangeGroupInfo(level, isRowGroup);
				if (rangeGroupInfo != null)
				{
					RangeGroupInfo[] array = rangeGroupInfo;
					foreach (RangeGroupInfo group in array)
					{
						if (group.Start == start && group.End == end)
						{
							RaiseRangeGroupStateChanged(rootWorkbook, group, isRowGroup);
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// True if either the Changed or the Changing event has a subscriber; this check needs no
		/// sheet or group lookup.
		/// </summary>
		internal bool HasRangeGroupStateListeners()
		{
			return this.rangeGroupStateChangedHandler != null || rangeGroupStateChangingHandler != null;
		}

		/// <summary>
		/// Builds args for one group and returns their Cancel flag as read after
		/// OnRangeGroupStateChanging has run. All handlers share that one args object, so the value
		/// reflects the last handler that set it.
		/// </summary>
		internal bool RaiseRangeGroupStateChanging(SpreadView view, RangeGroupInfo group, bool isRowGroup)
		{
			RangeGroupStateChangingEventArgs rangeGroupStateChangingEventArgs = new RangeGroupStateChangingEventArgs(view, group, isRowGroup);
			OnRangeGroupStateChanging(rangeGroupStateChangingEventArgs);
			return rangeGroupStateChangingEventArgs.Cancel;
		}

		/// <summary>
		/// Invokes the handler list with this control as sender; like the other On methods, it does
		/// nothing when the field is null.
		/// </summary>
		protected virtual void OnRangeGroupStateChanged(RangeGroupStateChangedEventArgs e)
		{
			if (this.rangeGroupStateChangedHandler != null)
			{
				this.rangeGroupStateChangedHandler(this, e);
			}
		}

		/// <summary>
		/// Unlike RaiseRangeGroupStateChanging, nothing is read back from the args after the
		/// handlers run, so there is no return value.
		/// </summary>
		internal void RaiseRangeGroupStateChanged(SpreadView view, RangeGroupInfo group, bool isRowGroup)
		{
			RangeGroupStateChangedEventArgs e = new RangeGroupStateChangedEventArgs(view, group, isRowGroup);
			OnRangeGroupStateChanged(e);
		}

		/// <summary>
		/// Handlers get the columns being resized and the width; RaiseColumnWidthChanging returns
		/// any cancel they set on the args.
		/// </summary>
		[FpDescription("RalraNo.ColumnWidthChanging")]
		public event ColumnWidthChangingEventHandler ColumnWidthChanging
		{
			add
			{
				ColumnWidthChangingEventHandler seen;
				ColumnWidthChangingEventHandler observed = columnWidthChangingHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref columnWidthChangingHandler, (ColumnWidthChangingEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				ColumnWidthChangingEventHandler seen;
				ColumnWidthChangingEventHandler observed = columnWidthChangingHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref columnWidthChangingHandler, (ColumnWidthChangingEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// Handlers run in subscription order on one shared args object, so each sees Cancel as the
		/// previous handler left it.
		/// </summary>
		protected virtual void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
		{
			if (this.columnWidthChangingHandler != null)
			{
				this.columnWidthChangingHandler(this, e);
			}
		}

		/// <summary>
		/// columnList, width and state go into the args unchanged. The returned Cancel is the value
		/// left by the last handler that wrote it.
		/// </summary>
		internal bool RaiseColumnWidthChanging(SpreadView view, System.Collections.ArrayList columnList, int width, bool state)
		{
			ColumnWidthChangingEventArgs columnWidthChangingEventArgs = new ColumnWidthChangingEventArgs(view, columnList, width, state);
			OnColumnWidthChanging(columnWidthChangingEventArgs);
			return columnWidthChangingEventArgs.Cancel;
		}

		/// <summary>
		/// Row counterpart of ColumnWidthChanging, with its own handler field and the same
		/// compare-and-swap accessors.
		/// </summary>
		[FpDescription("RalraNo.RowHeightChanging")]
		public event RowHeightChangingEventHandler RowHeightChanging
		{
			add
			{
				RowHeightChangingEventHandler seen;
				RowHeightChangingEventHandler observed = rowHeightChangingHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref rowHeightChangingHandler, (RowHeightChangingEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				RowHeightChangingEventHandler seen;
				RowHeightChangingEventHandler observed = rowHeightChangingHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref rowHeightChangingHandler, (RowHeightChangingEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// Invoked by RaiseRowHeightChanging with this control as sender.
		/// </summary>
		protected virtual void OnRowHeightChanging(RowHeightChangingEventArgs e)
		{
			if (this.rowHeightChangingHandler != null)
			{
				this.rowHeightChangingHandler(this, e);
			}
		}

		/// <summary>
		/// Works like RaiseColumnWidthChanging but carries one more flag, extraState, which is
		/// handed to the args as it stands.
		/// </summary>
		internal bool RaiseRowHeightChanging(SpreadView view, System.Collections.ArrayList rowList, int height, bool state, bool extraState)
		{
			RowHeightChangingEventArgs rowHeightChangingEventArgs = new RowHeightChangingEventArgs(view, rowList, height, state, extraState);
			OnRowHeightChanging(rowHeightChangingEventArgs);
			return rowHeightChangingEventArgs.Cancel;
		}

		/// <summary>
		/// Non-cancelable notification. Its args carry only the view, the column list and state,
		/// with no width value.
		/// </summary>
		[FpDescription("RalraNo.ColumnWidthChanged")]
		public event ColumnWidthChangedEventHandler ColumnWidthChanged
		{
			add
			{
				ColumnWidthChangedEventHandler seen;
				ColumnWidthChangedEventHandler observed = columnWidthChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref columnWidthChangedHandler, (ColumnWidthChangedEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				ColumnWidthChangedEventHandler seen;
				ColumnWidthChangedEventHandler observed = columnWidthChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref columnWidthChangedHandler, (ColumnWidthChangedEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// Reached from RaiseColumnWidthChanged; overriding it lets a subclass intercept every
		/// ColumnWidthChanged dispatch.
		/// </summary>
		protected virtual void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			if (this.columnWidthChangedHandler != null)
			{
				this.columnWidthChangedHandler(this, e);
			}
		}

		internal void RaiseColumnWidthChanged(SpreadView view, System.Collections.ArrayList columnList, bool state)
		{
			ColumnWidthChangedEventArgs e = new ColumnWidthChangedEventArgs(view, columnList, state);
			OnColumnWidthChanged(e);
		}

		/// <summary>
		/// Raised through RaiseRowViewportHeightChanged with the viewport index and its size.
		/// </summary>
		[FpDescription("RalraNo.RowViewportHeightChanged")]
		public event RowViewportHeightChangedEventHandler RowViewportHeightChanged
		{
			add
			{
				RowViewportHeightChangedEventHandler seen;
				RowViewportHeightChangedEventHandler observed = rowViewportHeightChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref rowViewportHeightChangedHandler, (RowViewportHeightChangedEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				RowViewportHeightChangedEventHandler seen;
				RowViewportHeightChangedEventHandler observed = rowViewportHeightChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref rowViewportHeightChangedHandler, (RowViewportHeightChangedEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		protected virtual void OnRowViewportHeightChanged(RowViewportHeightChangedEventArgs e)
		{
			if (this.rowViewportHeightChangedHandler != null)
			{
				this.rowViewportHeightChangedHandler(this, e);
			}
		}

		/// <summary>
		/// Refreshes the drawing surface layout before building the args, so handlers run after the
		/// layout has been recomputed. If FindDrawingSurface returns null the refresh is skipped,
		/// but the event is still raised. The false argument is passed to RefreshLayout as it
		/// stands.
		/// </summary>
		internal void RaiseRowViewportHeightChanged(SpreadView view, int index, int size)
		{
			FindDrawingSurface()?.RefreshLayout(false);
			RowViewportHeightChangedEventArgs e = new RowViewportHeightChangedEventArgs(view, index, size);
			OnRowViewportHeightChanged(e);
		}

		/// <summary>
		/// Unlike most events here, this one has no protected virtual On method.
		/// RaiseCellErrorTextChanged goes straight to the private FireCellErrorTextChanged, so a
		/// subclass can't intercept it by overriding.
		/// </summary>
		[FpDescription("RalraNo.CellErrorTextEventHandler")]
		public event CellErrorTextEventHandler CellErrorTextChanged
		{
			add
			{
				CellErrorTextEventHandler seen;
				CellErrorTextEventHandler observed = cellErrorTextHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref cellErrorTextHandler, (CellErrorTextEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				CellErrorTextEventHandler seen;
				CellErrorTextEventHandler observed = cellErrorTextHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref cellErrorTextHandler, (CellErrorTextEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// The args take row and column and then sheet, instead of the leading SpreadView used by
		/// the view-based events.
		/// </summary>
		internal void RaiseCellErrorTextChanged(int row, int column, SheetView sheet)
		{
			FireCellErrorTextChanged(new CellErrorTextChangedEventArgs(row, column, sheet));
		}

		private void FireCellErrorTextChanged(CellErrorTextChangedEventArgs e)
		{
			if (this.cellErrorTextHandler != null)
			{
				this.cellErrorTextHandler(this, e);
			}
		}

		/// <summary>
		/// Row-level counterpart of CellErrorTextChanged, dispatched the same way through a private
		/// Fire method.
		/// </summary>
		[FpDescription("RalraNo.RowErrorTextEventHandler")]
		public event RowErrorTextEventHandler RowErrorTextChanged
		{
			add
			{
				RowErrorTextEventHandler seen;
				RowErrorTextEventHandler observed = rowErrorTextHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref rowErrorTextHandler, (RowErrorTextEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				RowErrorTextEventHandler seen;
				RowErrorTextEventHandler observed = rowErrorTextHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref rowErrorTextHandler, (RowErrorTextEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// Only the row index and the sheet reach the args; no column is involved.
		/// </summary>
		internal void RaiseRowErrorTextChanged(int row, SheetView sheet)
		{
			FireRowErrorTextChanged(new RowErrorTextChangedEventArgs(row, sheet));
		}

		private void FireRowErrorTextChanged(RowErrorTextChangedEventArgs e)
		{
			if (this.rowErrorTextHandler != null)
			{
				this.rowErrorTextHandler(this, e);
			}
		}

		/// <summary>
		/// Width counterpart of RowViewportHeightChanged, raised with the viewport index and size.
		/// </summary>
		[FpDescription("RalraNo.ColumnViewportWidthChanged")]
		public event ColumnViewportWidthChangedEventHandler ColumnViewportWidthChanged
		{
			add
			{
				ColumnViewportWidthChangedEventHandler seen;
				ColumnViewportWidthChangedEventHandler observed = columnViewportWidthChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref columnViewportWidthChangedHandler, (ColumnViewportWidthChangedEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				ColumnViewportWidthChangedEventHandler seen;
				ColumnViewportWidthChangedEventHandler observed = columnViewportWidthChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref columnViewportWidthChangedHandler, (ColumnViewportWidthChangedEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		protected virtual void OnColumnViewportWidthChanged(ColumnViewportWidthChangedEventArgs e)
		{
			if (this.columnViewportWidthChangedHandler != null)
			{
				this.columnViewportWidthChangedHandler(this, e);
			}
		}

		/// <summary>
		/// Same order as RaiseRowViewportHeightChanged: an optional layout refresh first, then the
		/// event.
		/// </summary>
		internal void RaiseColumnViewportWidthChanged(SpreadView view, int index, int size)
		{
			FindDrawingSurface()?.RefreshLayout(false);
			ColumnViewportWidthChangedEventArgs e = new ColumnViewportWidthChangedEventArgs(view, index, size);
			OnColumnViewportWidthChanged(e);
		}

		/// <summary>
		/// Has no description attribute and no On method; RaiseTableChanged invokes the handlers
		/// directly.
		/// </summary>
		public event TableChangedEventHandler TableChanged
		{
			add
			{
				TableChangedEventHandler seen;
				TableChangedEventHandler observed = tableChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref tableChangedHandler, (TableChangedEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				TableChangedEventHandler seen;
				TableChangedEventHandler observed = tableChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref tableChangedHandler, (TableChangedEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// The caller's sender is forwarded unchanged instead of this control, so handlers may
		/// receive an object other than the RalraNo.
		/// </summary>
		internal void RaiseTableChanged(object sender, TableChangedEventArgs e)
		{
			if (this.tableChangedHandler != null)
			{
				this.tableChangedHandler(sender, e);
			}
		}

		/// <summary>
		/// Same shape as TableChanged: RaiseCustomNameChanged raises it with a sender and args
		/// supplied by the caller.
		/// </summary>
		public event CustomNameEventHandle CustomNameChanged
		{
			add
			{
				CustomNameEventHandle seen;
				CustomNameEventHandle observed = customNameHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref customNameHandler, (CustomNameEventHandle)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				CustomNameEventHandle seen;
				CustomNameEventHandle observed = customNameHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref customNameHandler, (CustomNameEventHandle)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// Like RaiseTableChanged, it builds nothing itself. The given sender and args reach the
		/// handlers as they are, and the call does nothing when no handler is attached.
		/// </summary>
		internal void RaiseCustomNameChanged(object sender, CustomNameChangedEventArgs e)
		{
			if (this.customNameHandler != null)
			{
				this.customNameHandler(sender, e);
			}
		}

		/// <summary>
		/// Raised by RaiseSelectionChanged after any worksheet-level notification has been made.
		/// </summary>
		[FpDescription("RalraNo.SelectionChanged")]
		public event SelectionChangedEventHandler SelectionChanged
		{
			add
			{
				SelectionChangedEventHandler seen;
				SelectionChangedEventHandler observed = selectionChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref selectionChangedHandler, (SelectionChangedEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				SelectionChangedEventHandler seen;
				SelectionChangedEventHandler observed = selectionChangedHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref selectionChangedHandler, (SelectionChangedEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			if (this.selectionChangedHandler != null)
			{
				this.selectionChangedHandler(this, e);
			}
		}

		/// <summary>
		/// For a view with no parent, the worksheet behind its sheet is told of the change first,
		/// and only then is SelectionChanged raised on this control. Child views skip the worksheet
		/// step, as does a parentless view whose GetSheetView returns null.
		/// </summary>
		internal void RaiseSelectionChanged(SpreadView view, FarPoint.Win.Spread.Model.CellRange range)
		{
			if (view.Parent == null)
			{
				SheetView sheetView = view.GetSheetView();
				if (sheetView != null)
				{
					((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).FireSelectionChange();
				}
			}
			SelectionChangedEventArgs e = new SelectionChangedEventArgs(view, range);
			OnSelectionChanged(e);
		}

		/// <summary>
		/// Cancelable selection event. RaiseSelectionChanging returns the handlers' Cancel after
		/// repainting the active view's selection.
		/// </summary>
		[FpDescription("RalraNo.SelectionChanging")]
		public event SelectionChangingEventHandler SelectionChanging
		{
			add
			{
				SelectionChangingEventHandler seen;
				SelectionChangingEventHandler observed = selectionChangingHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref selectionChangingHandler, (SelectionChangingEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				SelectionChangingEventHandler seen;
				SelectionChangingEventHandler observed = selectionChangingHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref selectionChangingHandler, (SelectionChangingEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		protected virtual void OnSelectionChanging(SelectionChangingEventArgs e)
		{
			if (selectionChangingHandler != null)
			{
				selectionChangingHandler(this, e);
			}
		}

		/// <summary>
		/// Raises SelectionChanging, repaints the selection of the active spread view whether or
		/// not a handler cancelled, then returns Cancel. If there is no active view, the repaint is
		/// skipped.
		/// </summary>
		internal bool RaiseSelectionChanging(SpreadView view, FarPoint.Win.Spread.Model.CellRange range, int row, int column)
		{
			SelectionChangingEventArgs selectionChangingEventArgs = new SelectionChangingEventArgs(view, range, row, column);
			OnSelectionChanging(selectionChangingEventArgs);
			// Queried after the handlers run, so it need not be the view passed in, and it
			// reflects any change a handler made to the active view.
			SpreadView spreadView = GetActiveSpreadView();
			if (spreadView != null)
			{
				spreadView.RefreshSelectionPaint();
			}
			return selectionChangingEventArgs.Cancel;
		}

		/// <summary>
		/// A second cancelable check on a fresh args object, raised through the internal
		/// AfterSelectionChanging event. A cancel set during SelectionChanging does not carry over,
		/// and no repaint follows.
		/// </summary>
		internal bool CheckAfterSelectionChanging(SpreadView view, FarPoint.Win.Spread.Model.CellRange range, int row, int column)
		{
			SelectionChangingEventArgs selectionChangingEventArgs = new SelectionChangingEventArgs(view, range, row, column);
			FireAfterSelectionChanging(selectionChangingEventArgs);
			return selectionChangingEventArgs.Cancel;
		}

		private void FireAfterSelectionChanging(SelectionChangingEventArgs e)
		{
			if (this.afterSelectionChangingHandler != null)
			{
				this.afterSelectionChangingHandler(this, e);
			}
		}

		/// <summary>
		/// Internal event that shares the SelectionChangingEventHandler delegate type with
		/// SelectionChanging but keeps its own field, so only code in this assembly can subscribe.
		/// </summary>
		internal event SelectionChangingEventHandler AfterSelectionChanging
		{
			add
			{
				SelectionChangingEventHandler seen;
				SelectionChangingEventHandler observed = afterSelectionChangingHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref afterSelectionChangingHandler, (SelectionChangingEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				SelectionChangingEventHandler seen;
				SelectionChangingEventHandler observed = afterSelectionChangingHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref afterSelectionChangingHandler, (SelectionChangingEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// Raised for a single cell or a rectangular range through RaiseUserFormulaEntered and
		/// FireUserFormulaEntered.
		/// </summary>
		[FpDescription("RalraNo.UserFormulaEntered")]
		public event UserFormulaEnteredEventHandler UserFormulaEntered
		{
			add
			{
				UserFormulaEnteredEventHandler seen;
				UserFormulaEnteredEventHandler observed = userFormulaEnteredHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref userFormulaEnteredHandler, (UserFormulaEnteredEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				UserFormulaEnteredEventHandler seen;
				UserFormulaEnteredEventHandler observed = userFormulaEnteredHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref userFormulaEnteredHandler, (UserFormulaEnteredEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		protected virtual void OnUserFormulaEntered(UserFormulaEnteredEventArgs e)
		{
			if (this.userFormulaEnteredHandler != null)
			{
				this.userFormulaEnteredHandler(this, e);
			}
		}

		/// <summary>
		/// Single-cell form: the cell is passed as both corners, so row 3, column 4 becomes the
		/// range 3,4 to 3,4.
		/// </summary>
		internal void RaiseUserFormulaEntered(SpreadView view, int row, int column)
		{
			FireUserFormulaEntered(view, row, column, row, column);
		}

		/// <summary>
		/// Range form; the corners go to the args as given, in start-then-end order, without being
		/// reordered or checked here.
		/// </summary>
		internal void FireUserFormulaEntered(SpreadView view, int startRow, int startColumn, int endRow, int endColumn)
		{
			UserFormulaEnteredEventArgs e = new UserFormulaEnteredEventArgs(view, startRow, startColumn, endRow, endColumn);
			OnUserFormulaEntered(e);
		}

		/// <summary>
		/// Only the subscription side of Change is here; handlers are kept in changeHandler by the
		/// same compare-and-swap accessors.
		/// </summary>
		[FpDescription("RalraNo.Change")]
		public event ChangeEventHandler Change
		{
			add
			{
				ChangeEventHandler seen;
				ChangeEventHandler observed = changeHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref changeHandler, (ChangeEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				ChangeEventHandler seen;
				ChangeEventHandler observed = changeHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref changeHandler, (ChangeEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// Subscription side only; handlers are stored in dragDropBlockHandler with the usual retry
		/// loop.
		/// </summary>
		[FpDescription("RalraNo.DragDropBlock")]
		public event DragDropBlockEventHandler DragDropBlock
		{
			add
			{
				DragDropBlockEventHandler seen;
				DragDropBlockEventHandler observed = dragDropBlockHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref dragDropBlockHandler, (DragDropBlockEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				DragDropBlockEventHandler seen;
				DragDropBlockEventHandler observed = dragDropBlockHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref dragDropBlockHandler, (DragDropBlockEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}

		/// <summary>
		/// Subscription side only; handlers are stored in dragFillBlockHandler with the same retry
		/// loop as every other event here.
		/// </summary>
		[FpDescription("RalraNo.DragFillBlock")]
		public event DragFillBlockEventHandler DragFillBlock
		{
			add
			{
				DragFillBlockEventHandler seen;
				DragFillBlockEventHandler observed = dragFillBlockHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref dragFillBlockHandler, (DragFillBlockEventHandler)Delegate.Combine(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
			remove
			{
				DragFillBlockEventHandler seen;
				DragFillBlockEventHandler observed = dragFillBlockHandler;
				do
				{
					seen = observed;
					observed = Interlocked.CompareExchange(ref dragFillBlockHandler, (DragFillBlockEventHandler)Delegate.Remove(seen, value), seen);
				}
				while (!ReferenceEquals(observed, seen));
			}
		}
	}
}
