using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
namespace FarPoint.Win.Spread
{
	public partial class SheetView : Component, ICloneable, IDisposable, ISupportInitialize, ISerializable, IDeserializationCallback, ISerializeSupport, ISerializeSupport3, ISerializeSettings, ISerializeData, ISerializeStyles, ISerializeStyles2, ISerializePresentation, ISerializePresentation2, ISerializeDrawing, IRangeGroupSupport, IFilterSupport, IImportState, ICustomTypeDescriptor
	{
		//
		// Summary:
		//     Occurs when any note has finished moving.
		//
		// Remarks:
		//     For details how to use Notes, see Using Annotation.
		[FpDescriptionAttribute("SheetView.NoteMoved")]
		public event NoteEventHandler NoteMoved
		{
			// Adding and removing handlers is lock-free: each accessor builds a new combined
			// delegate and publishes it with a compare-and-swap retry loop.
			add
			{
				NoteEventHandler noteEventHandler = noteMovedHandler;
				NoteEventHandler noteEventHandler2;
				do
				{
					noteEventHandler2 = noteEventHandler;
					NoteEventHandler value2 = (NoteEventHandler)Delegate.Combine(noteEventHandler2, value);
					// The exchange succeeds only if the field still holds the delegate read above.
					// If another thread changed it in between, the loop retries with the new
					// value, so no subscriber is lost and no lock is taken.
					noteEventHandler = Interlocked.CompareExchange(ref noteMovedHandler, value2, noteEventHandler2);
				}
				while (noteEventHandler != noteEventHandler2);
			}
			remove
			{
				NoteEventHandler noteEventHandler = noteMovedHandler;
				NoteEventHandler noteEventHandler2;
				do
				{
					noteEventHandler2 = noteEventHandler;
					NoteEventHandler value2 = (NoteEventHandler)Delegate.Remove(noteEventHandler2, value);
					noteEventHandler = Interlocked.CompareExchange(ref noteMovedHandler, value2, noteEventHandler2);
				}
				while (noteEventHandler != noteEventHandler2);
			}
		}

		internal void FireNoteMoved(CellNote note)
		{
			if (noteMovedHandler != null)
			{
				// The style info is read before the handlers run and written back afterwards, so
				// changes a handler makes to the event args' style info are stored on the cell's
				// note. Without subscribers, nothing is read or written.
				StickyNoteStyleInfo stickyNoteStyleInfo = GetStickyNoteStyleInfo(note.Row, note.Column);
				noteMovedHandler(this, new NoteEventArgs(stickyNoteStyleInfo));
				SetStickyNoteStyleInfo(note.Row, note.Column, stickyNoteStyleInfo);
			}
		}

		//
		// Summary:
		//     Handles the sizing of a note. Fires the SheetView.NoteSized event.
		//
		// Parameters:
		//   sender:
		//     The event sender.
		//
		//   e:
		//     The event arguments.
		protected void OnNoteSized(object sender, EventArgs e)
		{
			if (sender is CellNote)
			{
				FireNoteSized((CellNote)sender);
			}
		}

		//
		// Summary:
		//     Occurs when any note has finished sizing.
		//
		// Remarks:
		//     For details how to use Notes, see Using Annotation.
		[FpDescriptionAttribute("SheetView.NoteSized")]
		public event NoteEventHandler NoteSized
		{
			add
			{
				// This event is stored in noteChangedHandler, not in a field named after
				// NoteSized; FireNoteSized reads the same field.
				NoteEventHandler noteEventHandler = noteChangedHandler;
				NoteEventHandler noteEventHandler2;
				do
				{
					noteEventHandler2 = noteEventHandler;
					NoteEventHandler value2 = (NoteEventHandler)Delegate.Combine(noteEventHandler2, value);
					noteEventHandler = Interlocked.CompareExchange(ref noteChangedHandler, value2, noteEventHandler2);
				}
				while (noteEventHandler != noteEventHandler2);
			}
			remove
			{
				NoteEventHandler noteEventHandler = noteChangedHandler;
				NoteEventHandler noteEventHandler2;
				do
				{
					noteEventHandler2 = noteEventHandler;
					NoteEventHandler value2 = (NoteEventHandler)Delegate.Remove(noteEventHandler2, value);
					noteEventHandler = Interlocked.CompareExchange(ref noteChangedHandler, value2, noteEventHandler2);
				}
				while (noteEventHandler != noteEventHandler2);
			}
		}

		internal void FireNoteSized(CellNote note)
		{
			if (noteChangedHandler != null)
			{
				StickyNoteStyleInfo stickyNoteStyleInfo = GetStickyNoteStyleInfo(note.Row, note.Column);
				noteChangedHandler(this, new NoteEventArgs(stickyNoteStyleInfo));
				SetStickyNoteStyleInfo(note.Row, note.Column, stickyNoteStyleInfo);
			}
		}

		private bool IsStickyNote(object sender)
		{
			// A note counts as sticky only if it belongs to a sheet and that sheet's note style,
			// at the view position mapped from the note's model row and column, is StickyNote.
			if (!(sender is CellNote cellNote) || cellNote.Sheet == null)
			{
				return false;
			}
			NoteStyle noteStyle = cellNote.Sheet.GetNoteStyle(cellNote.Sheet.GetViewRowFromModelRow(cellNote.Row), cellNote.Sheet.GetViewColumnFromModelColumn(cellNote.Column));
			if (noteStyle == NoteStyle.StickyNote)
			{
				return true;
			}
			return false;
		}

		//
		// Summary:
		//     Handles the creation of a note. Fires the SheetView.StickyNoteCreated event.
		//
		// Parameters:
		//   sender:
		//     The event sender.
		//
		//   e:
		//     The event arguments.
		protected void OnStickyNoteCreated(object sender, EventArgs e)
		{
			// No created event is raised while a move is in progress, so a note that is recreated
			// during a move is not reported as new.
			if (!isMoveInProgress && IsStickyNote(sender))
			{
				FireStickyNoteCreated((CellNote)sender);
			}
		}

		//
		// Summary:
		//     Occurs when a sticky note has been created.
		//
		// Remarks:
		//     For details how to use Notes, see Using Annotation.
		[FpDescriptionAttribute("SheetView.StickyNoteCreated")]
		public event StickyNoteEventHandler StickyNoteCreated
		{
			add
			{
				// Handlers for StickyNoteCreated live in stickyNoteAddedHandler.
				StickyNoteEventHandler stickyNoteEventHandler = stickyNoteAddedHandler;
				StickyNoteEventHandler stickyNoteEventHandler2;
				do
				{
					stickyNoteEventHandler2 = stickyNoteEventHandler;
					StickyNoteEventHandler value2 = (StickyNoteEventHandler)Delegate.Combine(stickyNoteEventHandler2, value);
					stickyNoteEventHandler = Interlocked.CompareExchange(ref stickyNoteAddedHandler, value2, stickyNoteEventHandler2);
				}
				while (stickyNoteEventHandler != stickyNoteEventHandler2);
			}
			remove
			{
				StickyNoteEventHandler stickyNoteEventHandler = stickyNoteAddedHandler;
				StickyNoteEventHandler stickyNoteEventHandler2;
				do
				{
					stickyNoteEventHandler2 = stickyNoteEventHandler;
					StickyNoteEventHandler value2 = (StickyNoteEventHandler)Delegate.Remove(stickyNoteEventHandler2, value);
					stickyNoteEventHandler = Interlocked.CompareExchange(ref stickyNoteAddedHandler, value2, stickyNoteEventHandler2);
				}
				while (stickyNoteEventHandler != stickyNoteEventHandler2);
			}
		}

		internal void FireStickyNoteCreated(CellNote note)
		{
			if (stickyNoteAddedHandler != null)
			{
				StickyNoteStyleInfo stickyNoteStyleInfo = GetStickyNoteStyleInfo(note.Row, note.Column);
				stickyNoteAddedHandler(this, new StickyNoteEventArgs(stickyNoteStyleInfo));
				SetStickyNoteStyleInfo(note.Row, note.Column, stickyNoteStyleInfo);
			}
		}

		//
		// Summary:
		//     Handles the moving of a note. Fires the SheetView.StickyNoteMoved event.
		//
		// Parameters:
		//   sender:
		//     The event sender.
		//
		//   e:
		//     The event arguments.
		protected void OnStickyNoteMoved(object sender, EventArgs e)
		{
			if (IsStickyNote(sender))
			{
				FireStickyNoteMoved((CellNote)sender);
			}
		}

		//
		// Summary:
		//     Occurs when any note has finished moving.
		//
		// Remarks:
		//     For details how to use Notes, see Using Annotation.
		[FpDescriptionAttribute("SheetView.StickyNoteMoved")]
		public event StickyNoteEventHandler StickyNoteMoved
		{
			add
			{
				StickyNoteEventHandler stickyNoteEventHandler = stickyNoteMovedHandler;
				StickyNoteEventHandler stickyNoteEventHandler2;
				do
				{
					stickyNoteEventHandler2 = stickyNoteEventHandler;
					StickyNoteEventHandler value2 = (StickyNoteEventHandler)Delegate.Combine(stickyNoteEventHandler2, value);
					stickyNoteEventHandler = Interlocked.CompareExchange(ref stickyNoteMovedHandler, value2, stickyNoteEventHandler2);
				}
				while (stickyNoteEventHandler != stickyNoteEventHandler2);
			}
			remove
			{
				StickyNoteEventHandler stickyNoteEventHandler = stickyNoteMovedHandler;
				StickyNoteEventHandler stickyNoteEventHandler2;
				do
				{
					stickyNoteEventHandler2 = stickyNoteEventHandler;
					StickyNoteEventHandler value2 = (StickyNoteEventHandler)Delegate.Remove(stickyNoteEventHandler2, value);
					stickyNoteEventHandler = Interlocked.CompareExchange(ref stickyNoteMovedHandler, value2, stickyNoteEventHandler2);
				}
				while (stickyNoteEventHandler != stickyNoteEventHandler2);
			}
		}

		internal void FireStickyNoteMoved(CellNote note)
		{
			if (stickyNoteMovedHandler != null)
			{
				StickyNoteStyleInfo stickyNoteStyleInfo = GetStickyNoteStyleInfo(note.Row, note.Column);
				stickyNoteMovedHandler(this, new StickyNoteEventArgs(stickyNoteStyleInfo));
				SetStickyNoteStyleInfo(note.Row, note.Column, stickyNoteStyleInfo);
			}
		}

		//
		// Summary:
		//     Handles the sizing of a note. Fires the SheetView.StickyNoteSized event.
		//
		// Parameters:
		//   sender:
		//     The event sender.
		//
		//   e:
		//     The event arguments.
		protected void OnStickyNoteSized(object sender, EventArgs e)
		{
			if (IsStickyNote(sender))
			{
				FireStickyNoteSized((CellNote)sender);
			}
		}

		//
		// Summary:
		//     Occurs when any note has finished sizing.
		//
		// Remarks:
		//     For details how to use Notes, see Using Annotation.
		[FpDescriptionAttribute("SheetView.StickyNoteSized")]
		public event StickyNoteEventHandler StickyNoteSized
		{
			add
			{
				StickyNoteEventHandler stickyNoteEventHandler = stickyNoteChangedHandler;
				StickyNoteEventHandler stickyNoteEventHandler2;
				do
				{
					stickyNoteEventHandler2 = stickyNoteEventHandler;
					StickyNoteEventHandler value2 = (StickyNoteEventHandler)Delegate.Combine(stickyNoteEventHandler2, value);
					stickyNoteEventHandler = Interlocked.CompareExchange(ref stickyNoteChangedHandler, value2, stickyNoteEventHandler2);
				}
				while (stickyNoteEventHandler != stickyNoteEventHandler2);
			}
			remove
			{
				StickyNoteEventHandler stickyNoteEventHandler = stickyNoteChangedHandler;
				StickyNoteEventHandler stickyNoteEventHandler2;
				do
				{
					stickyNoteEventHandler2 = stickyNoteEventHandler;
					StickyNoteEventHandler value2 = (StickyNoteEventHandler)Delegate.Remove(stickyNoteEventHandler2, value);
					stickyNoteEventHandler = Interlocked.CompareExchange(ref stickyNoteChangedHandler, value2, stickyNoteEventHandler2);
				}
				while (stickyNoteEventHandler != stickyNoteEventHandler2);
			}
		}

		internal void FireStickyNoteSized(CellNote note)
		{
			if (stickyNoteChangedHandler != null)
			{
				StickyNoteStyleInfo stickyNoteStyleInfo = GetStickyNoteStyleInfo(note.Row, note.Column);
				stickyNoteChangedHandler(this, new StickyNoteEventArgs(stickyNoteStyleInfo));
				SetStickyNoteStyleInfo(note.Row, note.Column, stickyNoteStyleInfo);
			}
		}

		//
		// Summary:
		//     Occurs when a property of Spread is changed.
		[FpDescriptionAttribute("SheetView.PropertyChanged")]
		public event SheetViewPropertyChangeEventHandler PropertyChanged
		{
			add
			{
				SheetViewPropertyChangeEventHandler sheetViewPropertyChangeEventHandler = propertyChangeHandler;
				SheetViewPropertyChangeEventHandler sheetViewPropertyChangeEventHandler2;
				do
				{
					sheetViewPropertyChangeEventHandler2 = sheetViewPropertyChangeEventHandler;
					SheetViewPropertyChangeEventHandler value2 = (SheetViewPropertyChangeEventHandler)Delegate.Combine(sheetViewPropertyChangeEventHandler2, value);
					sheetViewPropertyChangeEventHandler = Interlocked.CompareExchange(ref propertyChangeHandler, value2, sheetViewPropertyChangeEventHandler2);
				}
				while (sheetViewPropertyChangeEventHandler != sheetViewPropertyChangeEventHandler2);
			}
			remove
			{
				SheetViewPropertyChangeEventHandler sheetViewPropertyChangeEventHandler = propertyChangeHandler;
				SheetViewPropertyChangeEventHandler sheetViewPropertyChangeEventHandler2;
				do
				{
					sheetViewPropertyChangeEventHandler2 = sheetViewPropertyChangeEventHandler;
					SheetViewPropertyChangeEventHandler value2 = (SheetViewPropertyChangeEventHandler)Delegate.Remove(sheetViewPropertyChangeEventHandler2, value);
					sheetViewPropertyChangeEventHandler = Interlocked.CompareExchange(ref propertyChangeHandler, value2, sheetViewPropertyChangeEventHandler2);
				}
				while (sheetViewPropertyChangeEventHandler != sheetViewPropertyChangeEventHandler2);
			}
		}

		internal event Model.PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				Model.PropertyChangingEventHandler propertyChangingEventHandler = propertyChangingHandler;
				Model.PropertyChangingEventHandler propertyChangingEventHandler2;
				do
				{
					propertyChangingEventHandler2 = propertyChangingEventHandler;
					Model.PropertyChangingEventHandler value2 = (Model.PropertyChangingEventHandler)Delegate.Combine(propertyChangingEventHandler2, value);
					propertyChangingEventHandler = Interlocked.CompareExchange(ref propertyChangingHandler, value2, propertyChangingEventHandler2);
				}
				while (propertyChangingEventHandler != propertyChangingEventHandler2);
			}
			remove
			{
				Model.PropertyChangingEventHandler propertyChangingEventHandler = propertyChangingHandler;
				Model.PropertyChangingEventHandler propertyChangingEventHandler2;
				do
				{
					propertyChangingEventHandler2 = propertyChangingEventHandler;
					Model.PropertyChangingEventHandler value2 = (Model.PropertyChangingEventHandler)Delegate.Remove(propertyChangingEventHandler2, value);
					propertyChangingEventHandler = Interlocked.CompareExchange(ref propertyChangingHandler, value2, propertyChangingEventHandler2);
				}
				while (propertyChangingEventHandler != propertyChangingEventHandler2);
			}
		}

		private void FirePropertyChanging(string propertyName, object value)
		{
			if (this.propertyChangingHandler != null)
			{
				this.propertyChangingHandler(this, new Model.PropertyChangingEventArgs(propertyName, value));
			}
		}

		//
		// Summary:
		//     Raises the System.EventHandler.PropertyChanged event directly.
		//
		// Parameters:
		//   propertyName:
		//     The name of the property that changed. Set propertyName to an empty string or
		//     null to indicate that all properties have changed.
		protected internal void FirePropertyChanged(string propertyName)
		{
			// Nothing is raised while automatic row heights are being updated. This stops the
			// layout work below from triggering itself again.
			if (isAutoRowHeight)
			{
				return;
			}
			// Nothing is raised during initialization either.
			if (propertyChangeHandler != null && !isInitializing)
			{
				if (propertyName != null)
				{
					if (propertyName.Length > 0)
					{
						propertyChangeHandler(this, new SheetViewPropertyChangeEventArgs(propertyName));
						// Frozen trailing column or row changes refresh the contained shapes and
						// return early, skipping the grid-line and active-cell handling.
						if (propertyName == "FrozenTrailingColumnCount")
						{
							DrawingContainer.RefreshContainedShapes(false);
							return;
						}
						if (propertyName == "FrozenTrailingRowCount")
						{
							DrawingContainer.RefreshContainedShapes(true);
							return;
						}
						if (propertyName == "HorizontalGridLine" || propertyName == "VerticalGridLine")
						{
							if (!isLayoutDirty)
							{
								RalraNo ralraNo = this.RalraNo;
								if (ralraNo != null)
								{
									// The first character tells HorizontalGridLine apart from
									// VerticalGridLine. Only a horizontal grid line change
									// recomputes automatic row heights. That happens only when the
									// legacy AutoRowHeight behavior is off and the default row
									// (-1) has no custom size.
									if (propertyName[0] == 'H' && (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == LegacyBehaviors.None && !worksheet.SpreadLayout.RowAxis.HasCustomSize(-1))
									{
										UpdateAutoRowHeight();
										ralraNo.ActiveView.ResetAllLayouts(false);
									}
									else
									{
										ralraNo.ActiveView.ResetAllLayouts(false);
									}
								}
							}
						}
						else if (propertyName == "ActiveCell")
						{
							RalraNo ralraNo2 = this.RalraNo;
							// The formula text box is refreshed only when this sheet is the active
							// sheet of its owning control.
							if (ralraNo2 != null && this == ralraNo2.ActiveSheet)
							{
								RalraNo.ActiveView2.RefreshFormulaTextBox(false);
							}
						}
						return;
					}
				}
				// A null or empty name means all properties changed. That broadcast reaches only
				// internal listeners (views, child control, shape and note containers, chart range
				// data), not user handlers. One args object is shared across those calls.
				Delegate[] invocationList = this.propertyChangeHandler.GetInvocationList();
				SheetViewPropertyChangeEventArgs e = null;
				Delegate[] array = invocationList;
				foreach (Delegate @delegate in array)
				{
					object target = @delegate.Target;
					if (target is SpreadView || target is SpreadChildControlContainer || target is FarPoint.Win.Spread.Chart.CellRangeSegmentData || target is SpreadShapesContainer || target is SpreadNotesContainer)
					{
						if (e == null)
						{
							e = new SheetViewPropertyChangeEventArgs(propertyName);
						}
						((SheetViewPropertyChangeEventHandler)@delegate)(this, e);
					}
				}
			}
		}

		internal event ChangeHandler ShapeChanged
		{
			add
			{
				ChangeHandler eventHandler = backgroundCache;
				ChangeHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					ChangeHandler value2 = (ChangeHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref backgroundCache, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				ChangeHandler eventHandler = backgroundCache;
				ChangeHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					ChangeHandler value2 = (ChangeHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref backgroundCache, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		private void FireShapeChanged(object sender, PaintShapeEventArgs e)
		{
			if (this.backgroundCache != null)
			{
				this.backgroundCache(sender, e);
			}
		}

		//
		// Summary:
		//     Occurs when a change has been made to the sheet view.
		[FpDescriptionAttribute("SheetView.Changed")]
		public event SheetViewEventHandler Changed
		{
			add
			{
				SheetViewEventHandler sheetViewEventHandler = changedHandler;
				SheetViewEventHandler sheetViewEventHandler2;
				do
				{
					sheetViewEventHandler2 = sheetViewEventHandler;
					SheetViewEventHandler value2 = (SheetViewEventHandler)Delegate.Combine(sheetViewEventHandler2, value);
					sheetViewEventHandler = Interlocked.CompareExchange(ref changedHandler, value2, sheetViewEventHandler2);
				}
				while (sheetViewEventHandler != sheetViewEventHandler2);
			}
			remove
			{
				SheetViewEventHandler sheetViewEventHandler = changedHandler;
				SheetViewEventHandler sheetViewEventHandler2;
				do
				{
					sheetViewEventHandler2 = sheetViewEventHandler;
					SheetViewEventHandler value2 = (SheetViewEventHandler)Delegate.Remove(sheetViewEventHandler2, value);
					sheetViewEventHandler = Interlocked.CompareExchange(ref changedHandler, value2, sheetViewEventHandler2);
				}
				while (sheetViewEventHandler != sheetViewEventHandler2);
			}
		}

		internal void FireChanged()
		{
			if (changedHandler != null)
			{
				// Sheet-wide change: both row and column are -1.
				changedHandler(this, new SheetViewEventArgs(-1, -1));
			}
		}

		//
		// Summary:
		//     Occurs after a row has been added to or removed from the SheetView.
		[FpDescriptionAttribute("SheetView.RowChanged")]
		public event SheetViewEventHandler RowChanged
		{
			add
			{
				SheetViewEventHandler sheetViewEventHandler = onRowRemovedHandler;
				SheetViewEventHandler sheetViewEventHandler2;
				do
				{
					sheetViewEventHandler2 = sheetViewEventHandler;
					SheetViewEventHandler value2 = (SheetViewEventHandler)Delegate.Combine(sheetViewEventHandler2, value);
					sheetViewEventHandler = Interlocked.CompareExchange(ref onRowRemovedHandler, value2, sheetViewEventHandler2);
				}
				while (sheetViewEventHandler != sheetViewEventHandler2);
			}
			remove
			{
				SheetViewEventHandler sheetViewEventHandler = onRowRemovedHandler;
				SheetViewEventHandler sheetViewEventHandler2;
				do
				{
					sheetViewEventHandler2 = sheetViewEventHandler;
					SheetViewEventHandler value2 = (SheetViewEventHandler)Delegate.Remove(sheetViewEventHandler2, value);
					sheetViewEventHandler = Interlocked.CompareExchange(ref onRowRemovedHandler, value2, sheetViewEventHandler2);
				}
				while (sheetViewEventHandler != sheetViewEventHandler2);
			}
		}

		private void FireRowChanged(int newRow)
		{
			// A single-row change is reported as a count of 1.
			FireRowChangedDetail(newRow, 1);
		}

		internal void FireRowChangedDetail(int newRow, int rowCount)
		{
			// Row and column change events are suppressed while the filter is locked. The unused
			// axis is passed as -1 with a count of 0.
			if (!filterLocked && onRowRemovedHandler != null)
			{
				onRowRemovedHandler(this, new SheetViewEventArgs(newRow, -1, rowCount, 0));
			}
		}

		//
		// Summary:
		//     Occurs after a column has been added to or removed from the SheetView.
		[FpDescriptionAttribute("SheetView.ColumnChanged")]
		public event SheetViewEventHandler ColumnChanged
		{
			add
			{
				SheetViewEventHandler sheetViewEventHandler = columnChangedHandler;
				SheetViewEventHandler sheetViewEventHandler2;
				do
				{
					sheetViewEventHandler2 = sheetViewEventHandler;
					SheetViewEventHandler value2 = (SheetViewEventHandler)Delegate.Combine(sheetViewEventHandler2, value);
					sheetViewEventHandler = Interlocked.CompareExchange(ref columnChangedHandler, value2, sheetViewEventHandler2);
				}
				while (sheetViewEventHandler != sheetViewEventHandler2);
			}
			remove
			{
				SheetViewEventHandler sheetViewEventHandler = columnChangedHandler;
				SheetViewEventHandler sheetViewEventHandler2;
				do
				{
					sheetViewEventHandler2 = sheetViewEventHandler;
					SheetViewEventHandler value2 = (SheetViewEventHandler)Delegate.Remove(sheetViewEventHandler2, value);
					sheetViewEventHandler = Interlocked.CompareExchange(ref columnChangedHandler, value2, sheetViewEventHandler2);
				}
				while (sheetViewEventHandler != sheetViewEventHandler2);
			}
		}

		internal void FireColumnChangedDetail(int newColumn, int columnCount)
		{
			if (!filterLocked && columnChangedHandler != null)
			{
				columnChangedHandler(this, new SheetViewEventArgs(-1, newColumn, 0, columnCount));
			}
		}

		private void FireColumnChanged(int newColumn)
		{
			FireColumnChangedDetail(newColumn, 1);
		}

		//
		// Summary:
		//    Gets the number of visible rows. See SheetView.RowCount.
		//
		// Returns:
		//     The number of visible rows.
		internal int rowVisibleCount => GetVisibleRowCount();

		protected internal bool IsRowVisibleAvailable
		{
			get
			{
				// Checks whether any row in 0..RowCount-1 has no explicit visibility setting. An
				// empty sheet returns false rather than querying an empty range.
				if (Worksheet.RowCount > 0)
				{
					return Worksheet.SpreadLayout.GetRowAxisVisibility().ContainsUnset(0, Worksheet.RowCount - 1);
				}
				return false;
			}
		}

		protected internal bool IsColumnVisibleAvailable
		{
			get
			{
				// Same check for columns. It returns false when the sheet has no columns.
				if (Worksheet.ColumnCount > 0)
				{
					return Worksheet.SpreadLayout.GetColumnAxisVisibility().ContainsUnset(0, worksheet.ColumnCount - 1);
				}
				return false;
			}
		}

		//
		// Summary:
		//     Retrieves the number of visible rows in the sheet.
		//
		// Returns:
		//     The number of visible rows in the sheet.
		protected int GetRowVisibleCount()
		{
			return GetVisibleRowCount();
		}

		//
		// Summary:
		//     Retrieves the number of visible columns in the sheet.
		//
		// Returns:
		//     The number of visible columns in the sheet.
		protected int GetColumnVisibleCount()
		{
			return GetVisibleColumnCount();
		}

		protected bool IsInitializing => isInitializing;

		private void ApplyNamedStyle(string parentName, string currentName, bool isRC, StyleInfo info = null)
		{
			RalraNo parent = GetFirstOwner();
			// The flag is true when the owning control's legacy Style behavior is on. Without an
			// owner, it is true when the book flattens its styles. When true, the style is treated
			// as row/column-applied and its changes are tracked.
			bool flag = !((parent != null) ? ((parent.LegacyBehaviors & LegacyBehaviors.Style) == 0) : ((worksheet != null && worksheet.SpreadBook != null) ? worksheet.SpreadBook.Styles.IsFlattenStyles : false));
			isRC = isRC || flag;
			// The previous style is detached and unsubscribed before it is replaced, so the old
			// instance stops raising change callbacks.
			if (footerCellStyle != null)
			{
				footerCellStyle.DetachSourceStyle();
				footerCellStyle.Changed -= OnSheetCornerStyleChanged;
			}
			footerCellStyle = new SheetNamedStyle(this, parentName, currentName, info);
			// A vertical alignment of Center is supplied only when the named style does not set
			// one.
			if (!footerCellStyle.IsVerticalAlignmentSet())
			{
				footerCellStyle.VerticalAlignment = CellVerticalAlignment.Center;
			}
			if (flag)
			{
				footerCellStyle.Changed += OnSheetCornerStyleChanged;
			}
			if (isRC)
			{
				// The style is stored as the direct info at (-1, -1), the sheet-wide entry of the
				// filter style model.
				FilterStyleModel.SetDirectInfo(-1, -1, footerCellStyle);
			}
		}

		private void ApplyCellStyle(string parentName, string currentName, StyleInfo info, bool isRC)
		{
			RalraNo parent = GetFirstOwner();
			bool flag = !((parent != null) ? ((parent.LegacyBehaviors & LegacyBehaviors.Style) == 0) : ((worksheet != null && worksheet.SpreadBook != null) ? worksheet.SpreadBook.Styles.IsFlattenStyles : false));
			isRC = isRC || flag;
			// The cached style is rebuilt only in row/column mode. Otherwise the existing
			// instance, possibly null, is kept.
			if (isRC)
			{
				if (cachedCellStyle != null)
				{
					cachedCellStyle.DetachSourceStyle();
					cachedCellStyle.Changed -= OnCornerStyleChanged;
				}
				cachedCellStyle = new SheetNamedStyle(this, parentName, currentName, info);
				cachedCellStyle.Changed += OnCornerStyleChanged;
			}
		}

		private void ApplyDefaultStyle(string parentName, string currentName, StyleInfo info = null)
		{
			if (defaultCellStyle != null)
			{
				defaultCellStyle.DetachSourceStyle();
				defaultCellStyle.Changed -= SyncFilterBarHeaderStyle;
			}
			defaultCellStyle = new SheetNamedStyle(this, parentName, currentName, info);
			defaultCellStyle.Changed += SyncFilterBarHeaderStyle;
		}

		internal void ResetStyles()
		{
			// The default style is created only when none exists. The style models are rebound
			// first so the new default style attaches to them.
			if (!HasDefaultStyle)
			{
				RebindStyleModels();
				ApplyDefaultStyle(null, "");
			}
			if (this.RalraNo != null)
			{
				RalraNo ralraNo = this.RalraNo;
				// Without an owning control, the book's legacy behaviors are used; with neither,
				// all legacy behaviors are assumed. Here RalraNo is already known to be non-null,
				// so the owner's value is always taken.
				LegacyBehaviors legacyBehaviors = ((ralraNo != null) ? ralraNo.LegacyBehaviors : ((worksheet != null && worksheet.SpreadBook != null) ? worksheet.SpreadBook.LegacyBehaviors : LegacyBehaviors.All));
				SetLockedStyles((legacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None, (legacyBehaviors & LegacyBehaviors.Protect) != LegacyBehaviors.None, false);
			}
			// The cached sheet style is cleared last, so it is rebuilt from the styles set above.
			worksheet.ClearCachedSheetStyle(false);
		}

		internal bool CanApplySpreadSkin
		{
			get
			{
				// A skin may be applied only when applying skins is not being ignored and
				// calculation is suspended.
				if (!ignoreApplySkin)
				{
					return IsCalculationSuspended;
				}
				return false;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected bool IgnoreApplySpreadSkin
		{
			get
			{
				return ignoreApplySkin;
			}
			set
			{
				ignoreApplySkin = value;
			}
		}

		//
		// Summary:
		//     Returns the number of visible columns in the spreadsheet.
		//
		// Returns:
		//     The number of visible columns in the spreadsheet.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetVisibleColumnCount()
		{
			// Axis models that support the optimized count answer directly. Otherwise the count
			// starts from the default visibility (-1) and is adjusted once per column that differs
			// from it.
			if (rowAxisModel2 is Model.IOptimizedSheetAxisModelSupport)
			{
				return ((Model.IOptimizedSheetAxisModelSupport)rowAxisModel2).GetVisibleCount(ColumnCount);
			}
			bool visible = rowAxisModel2.GetVisible(-1);
			int columnCount = ColumnCount;
			// For example, with 10 columns visible by default and 2 hidden, the count is 10 - 2 =
			// 8. With columns hidden by default and 3 shown, the count is 0 + 3 = 3.
			int num = (visible ? columnCount : 0);
			for (int i = 0; i < columnCount; i++)
			{
				if (GetColumnVisible(i))
				{
					if (!visible)
					{
						num++;
					}
				}
				else if (visible)
				{
					num--;
				}
			}
			return num;
		}

		//
		// Summary:
		//     Returns the number of visible rows in the spreadsheet.
		//
		// Returns:
		//     The number of visible rows in the spreadsheet.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetVisibleRowCount()
		{
			if (rowFilter is HideRowFilter)
			{
				// When a hide-row filter is active and reports filtered-in rows, only those rows
				// are counted, and only if they are also visible. A null list means no filtering
				// applies, so every row is checked.
				int[] intersectedFilteredInRows = rowFilter.GetIntersectedFilteredInRows();
				int num = 0;
				if (intersectedFilteredInRows == null)
				{
					if (rowAxisModel is Model.IOptimizedSheetAxisModelSupport)
					{
						return ((Model.IOptimizedSheetAxisModelSupport)rowAxisModel).GetVisibleCount(RowCount);
					}
					bool visible = rowAxisModel.GetVisible(-1);
					int rowCount = RowCount;
					num = (visible ? rowCount : 0);
					for (int i = 0; i < rowCount; i++)
					{
						if (GetRowVisible(i))
						{
							if (!visible)
							{
								num++;
							}
						}
						else if (visible)
						{
							num--;
						}
					}
					return num;
				}
				int[] array = intersectedFilteredInRows;
				foreach (int index in array)
				{
					if (GetRowVisible(index))
					{
						num++;
					}
				}
				return num;
			}
			if (rowAxisModel is Model.IOptimizedSheetAxisModelSupport)
			{
				return ((Model.IOptimizedSheetAxisModelSupport)rowAxisModel).GetVisibleCount(RowCount);
			}
			// Without a hide-row filter, the default visibility comes from Rows.Default instead of
			// the axis model's -1 entry.
			bool visible2 = Rows.Default.Visible;
			int num2 = (visible2 ? RowCount : 0);
			for (int j = 0; j < RowCount; j++)
			{
				if (GetRowVisible(j))
				{
					if (!visible2)
					{
						num2++;
					}
				}
				else if (visible2)
				{
					num2--;
				}
			}
			return num2;
		}

		//
		// Summary:
		//     Occurs when a change has been made to the contents of a cell.
		[FpDescriptionAttribute("SheetView.CellChanged")]
		public event SheetViewEventHandler CellChanged
		{
			add
			{
				SheetViewEventHandler sheetViewEventHandler = cellChangedHandler;
				SheetViewEventHandler sheetViewEventHandler2;
				do
				{
					sheetViewEventHandler2 = sheetViewEventHandler;
					SheetViewEventHandler value2 = (SheetViewEventHandler)Delegate.Combine(sheetViewEventHandler2, value);
					sheetViewEventHandler = Interlocked.CompareExchange(ref cellChangedHandler, value2, sheetViewEventHandler2);
				}
				while (sheetViewEventHandler != sheetViewEventHandler2);
			}
			remove
			{
				SheetViewEventHandler sheetViewEventHandler = cellChangedHandler;
				SheetViewEventHandler sheetViewEventHandler2;
				do
				{
					sheetViewEventHandler2 = sheetViewEventHandler;
					SheetViewEventHandler value2 = (SheetViewEventHandler)Delegate.Remove(sheetViewEventHandler2, value);
					sheetViewEventHandler = Interlocked.CompareExchange(ref cellChangedHandler, value2, sheetViewEventHandler2);
				}
				while (sheetViewEventHandler != sheetViewEventHandler2);
			}
		}

		private void FireCellChanged(int row, int column)
		{
			// Suppressed while the filter is locked, unlike the public RaiseCellChanged methods,
			// which always raise when a handler exists.
			if (!filterLocked && cellChangedHandler != null)
			{
				cellChangedHandler(this, new SheetViewEventArgs(row, column));
			}
		}

		internal void FireCellChangedDetail(int row, int column, int rowCount, int columnCount)
		{
			if (!filterLocked && cellChangedHandler != null)
			{
				cellChangedHandler(this, new SheetViewEventArgs(row, column, rowCount, columnCount));
			}
		}

		//
		// Summary:
		//     Raises the CellChanged event for a cell.
		//
		// Parameters:
		//   row:
		//     The zero-based index of the row.
		//
		//   column:
		//     The zero-based index of the column.
		public void RaiseCellChanged(int row, int column)
		{
			// Raises the event even while the filter is locked.
			if (cellChangedHandler != null)
			{
				cellChangedHandler(this, new SheetViewEventArgs(row, column));
			}
		}

		//
		// Summary:
		//     Raises the CellChanged event for a range of cells.
		//
		// Parameters:
		//   row:
		//     The zero-based index of the first row.
		//
		//   column:
		//     The zero-based index of the first column.
		//
		//   rowCount:
		//     The number of rows.
		//
		//   columnCount:
		//     The number of columns.
		public void RaiseCellChanged(int row, int column, int rowCount, int columnCount)
		{
			if (cellChangedHandler != null)
			{
				cellChangedHandler(this, new SheetViewEventArgs(row, column, rowCount, columnCount));
			}
		}

		//
		// Summary:
		//     Raises the PropertyChanged event.
		//
		// Parameters:
		//   propertyName:
		//     The name of the property that changed. Specify an empty string ("") or null to
		//     indicate that multiple properties have changed.
		public void RaisePropertyChanged(string propertyName)
		{
			// Unlike FirePropertyChanged, this calls every subscriber and ignores initialization
			// and row-height suppression.
			if (propertyChangeHandler != null)
			{
				propertyChangeHandler(this, new SheetViewPropertyChangeEventArgs(propertyName));
			}
		}

		//
		// Summary:
		//     Performs a multi-column sort using an array of sorted column information.
		//
		// Parameters:
		//   row:
		//     The zero-based index of the first row in the range that is being sorted.
		//
		//   column:
		//     The zero-based index of the first column in the range that is being sorted.
		//
		//   rowCount:
		//     The number of rows in the range that are being sorted.
		//
		//   columnCount:
		//     The number of columns in the range that are being sorted.
		//
		//   byRows:
		//     If true, rows are sorted; if false, columns are sorted.
		//
		//   sortInfo:
		//     An array that contains information about the columns or rows that are being sorted.
		//
		// Returns:
		//     A Boolean value that indicates whether the sort is successful.
		public bool SortRange(int row, int column, int rowCount, int columnCount, bool byRows, SortInfo[] sortInfo)
		{
			// The sort counts as successful when SortCellRange returns a non-null result.
			return SortCellRange(row, column, rowCount, columnCount, byRows, sortInfo, null, true, null, null) != null;
		}
	}
}
