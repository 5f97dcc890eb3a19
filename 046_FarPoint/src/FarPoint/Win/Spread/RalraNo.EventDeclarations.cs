/*
 * Declares the spreadsheet control's drag, print, painting, tab strip, cell navigation, text tip
 * and hyperlink events, each backed by its own private delegate field. Every add and remove
 * accessor updates its field without a lock. It takes a snapshot of the field, builds a new
 * combined list from it, and publishes that list with Interlocked.CompareExchange, retrying on the
 * value it gets back when another thread changed the field first. Only HyperLinkClicked has a
 * raise path here. RaiseHyperLinkClicked builds the argument object and passes it through the
 * virtual OnHyperLinkClicked, which reads the field once and calls the subscribers. It then
 * returns the same argument object to its caller.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a control that can be used as a high-performance, versatile grid control in an application, providing all of the functionality needed to work like a spreadsheet, including multiple sheets, shared formulas, and calculations.
	/// </summary>
	public partial class RalraNo: System.Windows.Forms.Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, 
		ISerializePresentation2, ISerializePresentation, IInternalCommunication, System.ComponentModel.ISupportInitialize, ISerializeSupport3, 
		ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, 
		ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
		#region Spread Events


		/// <summary>
		/// Holds the invocation list for DragDropBlockCompleted. It is null until the first
		/// subscriber is added and becomes null again when the last one is removed. The accessors
		/// only ever replace it as a whole and never edit it in place.
		/// </summary>
		private DragDropBlockCompletedEventHandler  dragDropBlockCompletedHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/DragDropBlockCompleted/*'/>
		[FpDescription("RalraNo.DragDropBlockCompleted")]
		public event DragDropBlockCompletedEventHandler DragDropBlockCompleted
		{
			// Subscribes without a lock. It builds a new combined delegate from a snapshot of the
			// field and publishes it only if the field still holds that snapshot.
			add
			{
				// Takes the first snapshot. Later passes of the loop reuse the value that
				// CompareExchange hands back instead of rereading the field.
				DragDropBlockCompletedEventHandler d = dragDropBlockCompletedHandler;
				DragDropBlockCompletedEventHandler nd;
				do
				{
					// nd is the snapshot this pass builds on and compares against. It has to be
					// copied here because d is overwritten by the exchange result below.
					nd = d;
					// Combine leaves nd untouched and returns a new delegate. With an empty list
					// (nd null) it returns value itself, and with a null value it returns nd, so
					// the exchange just writes the same list back. Example: if nd holds A and
					// value is B, ndd holds A then B.
					DragDropBlockCompletedEventHandler ndd = (DragDropBlockCompletedEventHandler)System.Delegate.Combine(nd, value);
					// Writes ndd only if the field still holds nd, and in either case returns what
					// the field held. If another thread subscribed in between, nothing is written
					// and that newer list becomes d, so the next pass combines onto it and keeps
					// that thread's handler.
					d = System.Threading.Interlocked.CompareExchange(ref dragDropBlockCompletedHandler, ndd, nd);
				} while (d != nd);
			}
			// Unsubscribes with the same snapshot-and-swap loop as add, with Delegate.Remove
			// taking the place of Combine.
			remove
			{
				// Snapshot of the current list. Removal always works on a snapshot, because the
				// field itself may change while the new list is being built.
				DragDropBlockCompletedEventHandler d = dragDropBlockCompletedHandler;
				DragDropBlockCompletedEventHandler nd;
				do
				{
					nd = d;
					// Remove returns a new delegate without the last occurrence of value. Removing
					// the only handler yields null, and a handler that was never added leaves the
					// list as it is. Example: with A, B, A subscribed, removing A leaves A, B.
					DragDropBlockCompletedEventHandler nv = (DragDropBlockCompletedEventHandler)System.Delegate.Remove(nd, value);
					// A failed exchange means another thread changed the list. The loop then
					// repeats the removal on the list returned here, so that thread's change is
					// not overwritten.
					d = System.Threading.Interlocked.CompareExchange(ref dragDropBlockCompletedHandler, nv, nd);
				} while (d != nd);
			}
		}


		/// <summary>
		/// Backs DragFillBlockCompleted under the same rules as the drag-drop field: null until
		/// subscribed, and replaced as a whole.
		/// </summary>
		private DragFillBlockCompletedEventHandler  dragFillBlockCompletedHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/DragFillBlockCompleted/*'/>
		[FpDescription("RalraNo.DragFillBlockCompleted")]
		public event DragFillBlockCompletedEventHandler DragFillBlockCompleted
		{
			// Uses the same compare-and-swap subscription as DragDropBlockCompleted. Adding one
			// handler twice puts it in the list twice, so it is then called twice each time the
			// event is raised.
			add
			{
				DragFillBlockCompletedEventHandler d = dragFillBlockCompletedHandler;
				DragFillBlockCompletedEventHandler nd;
				do
				{
					nd = d;
					DragFillBlockCompletedEventHandler ndd = (DragFillBlockCompletedEventHandler)System.Delegate.Combine(nd, value);
					// CompareExchange compares references, so the write happens only when
					// dragFillBlockCompletedHandler is still the exact instance captured in nd.
					d = System.Threading.Interlocked.CompareExchange(ref dragFillBlockCompletedHandler, ndd, nd);
				} while (d != nd);
			}
			// A handler subscribed twice loses only one copy per removal, so it must be removed as
			// often as it was added before it stops being called.
			remove
			{
				DragFillBlockCompletedEventHandler d = dragFillBlockCompletedHandler;
				DragFillBlockCompletedEventHandler nd;
				do
				{
					nd = d;
					DragFillBlockCompletedEventHandler nv = (DragFillBlockCompletedEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref dragFillBlockCompletedHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Column and row drag-move events use separate fields of the same delegate type, so a
		/// handler attached to ColumnDragMove is not called through RowDragMove.
		/// </summary>
		private DragMoveEventHandler columnDragMoveHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/ColumnDragMove/*'/>
		[FpDescription("RalraNo.ColumnDragMove")]
		public event DragMoveEventHandler ColumnDragMove
		{
			add
			{
				DragMoveEventHandler d = columnDragMoveHandler;
				DragMoveEventHandler nd;
				do
				{
					nd = d;
					// Combine returns a plain Delegate, so the result is cast back to
					// DragMoveEventHandler before it can be stored. Both operands have that type,
					// so the cast holds.
					DragMoveEventHandler ndd = (DragMoveEventHandler)System.Delegate.Combine(nd, value);
					// The field is passed by ref, so CompareExchange reads and writes
					// columnDragMoveHandler itself rather than a local copy.
					d = System.Threading.Interlocked.CompareExchange(ref columnDragMoveHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				DragMoveEventHandler d = columnDragMoveHandler;
				DragMoveEventHandler nd;
				do
				{
					nd = d;
					DragMoveEventHandler nv = (DragMoveEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref columnDragMoveHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the row drag-move subscribers apart from the column ones declared above.
		/// </summary>
		private DragMoveEventHandler rowDragMoveHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/RowDragMove/*'/>
		[FpDescription("RalraNo.RowDragMove")]
		public event DragMoveEventHandler RowDragMove
		{
			add
			{
				DragMoveEventHandler d = rowDragMoveHandler;
				DragMoveEventHandler nd;
				do
				{
					nd = d;
					DragMoveEventHandler ndd = (DragMoveEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref rowDragMoveHandler, ndd, nd);
				} while (d != nd);
			}
			// Removing a handler that only ColumnDragMove holds leaves this list unchanged,
			// because Remove finds nothing to take out of it.
			remove
			{
				DragMoveEventHandler d = rowDragMoveHandler;
				DragMoveEventHandler nd;
				do
				{
					nd = d;
					DragMoveEventHandler nv = (DragMoveEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref rowDragMoveHandler, nv, nd);
				} while (d != nd);
			}
		}


		/// <summary>
		/// Holds the ColumnDragMoveCompleting list. Its delegate type is shared with the row field
		/// below, but the two lists are kept apart.
		/// </summary>
		private DragMoveCompletingEventHandler columnDragMoveCompletingHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/ColumnDragMoveCompletingEvent/*'/>
		[FpDescription("RalraNo.ColumnDragMoveCompleting")]
		public event DragMoveCompletingEventHandler ColumnDragMoveCompleting
		{
			add
			{
				DragMoveCompletingEventHandler d = columnDragMoveCompletingHandler;
				DragMoveCompletingEventHandler nd;
				do
				{
					nd = d;
					DragMoveCompletingEventHandler ndd = (DragMoveCompletingEventHandler)System.Delegate.Combine(nd, value);
					// Concurrent subscribers cannot both win the exchange: the loser sees the
					// winner's list come back and combines onto it on its next pass.
					d = System.Threading.Interlocked.CompareExchange(ref columnDragMoveCompletingHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				DragMoveCompletingEventHandler d = columnDragMoveCompletingHandler;
				DragMoveCompletingEventHandler nd;
				do
				{
					nd = d;
					DragMoveCompletingEventHandler nv = (DragMoveCompletingEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref columnDragMoveCompletingHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Row counterpart of the completing list above, updated by the same accessor pattern.
		/// </summary>
		private DragMoveCompletingEventHandler rowDragMoveCompletingHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/RowDragMoveCompletingEvent/*'/>
		[FpDescription("RalraNo.RowDragMoveCompleting")]
		public event DragMoveCompletingEventHandler RowDragMoveCompleting
		{
			add
			{
				DragMoveCompletingEventHandler d = rowDragMoveCompletingHandler;
				DragMoveCompletingEventHandler nd;
				do
				{
					nd = d;
					DragMoveCompletingEventHandler ndd = (DragMoveCompletingEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref rowDragMoveCompletingHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				DragMoveCompletingEventHandler d = rowDragMoveCompletingHandler;
				DragMoveCompletingEventHandler nd;
				do
				{
					nd = d;
					DragMoveCompletingEventHandler nv = (DragMoveCompletingEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref rowDragMoveCompletingHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the ColumnDragMoveCompleted list, separate from the row version.
		/// </summary>
		private DragMoveCompletedEventHandler columnDragMoveCompletedHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/ColumnDragMoveCompleted/*'/>
		[FpDescription("RalraNo.ColumnDragMoveCompleted")]
		public event DragMoveCompletedEventHandler ColumnDragMoveCompleted
		{
			add
			{
				DragMoveCompletedEventHandler d = columnDragMoveCompletedHandler;
				DragMoveCompletedEventHandler nd;
				do
				{
					nd = d;
					DragMoveCompletedEventHandler ndd = (DragMoveCompletedEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref columnDragMoveCompletedHandler, ndd, nd);
				} while (d != nd);
			}
			// Removing the last subscriber makes Remove return null, so the field goes back to its
			// initial empty state.
			remove
			{
				DragMoveCompletedEventHandler d = columnDragMoveCompletedHandler;
				DragMoveCompletedEventHandler nd;
				do
				{
					nd = d;
					DragMoveCompletedEventHandler nv = (DragMoveCompletedEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref columnDragMoveCompletedHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Row counterpart of the completed list above.
		/// </summary>
		private DragMoveCompletedEventHandler rowDragMoveCompletedHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/RowDragMoveCompleted/*'/>
		[FpDescription("RalraNo.RowDragMoveCompleted")]
		public event DragMoveCompletedEventHandler RowDragMoveCompleted
		{
			add
			{
				DragMoveCompletedEventHandler d = rowDragMoveCompletedHandler;
				DragMoveCompletedEventHandler nd;
				do
				{
					nd = d;
					DragMoveCompletedEventHandler ndd = (DragMoveCompletedEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref rowDragMoveCompletedHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				DragMoveCompletedEventHandler d = rowDragMoveCompletedHandler;
				DragMoveCompletedEventHandler nd;
				do
				{
					nd = d;
					DragMoveCompletedEventHandler nv = (DragMoveCompletedEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref rowDragMoveCompletedHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the Advance subscribers, which start as null.
		/// </summary>
		private AdvanceEventHandler advanceHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/Advance/*'/>
		[FpDescription("RalraNo.Advance")]
		public event AdvanceEventHandler Advance
		{
			add
			{
				AdvanceEventHandler d = advanceHandler;
				AdvanceEventHandler nd;
				do
				{
					nd = d;
					AdvanceEventHandler ndd = (AdvanceEventHandler)System.Delegate.Combine(nd, value);
					// The loop usually runs once. It repeats only when another thread changes
					// advanceHandler between the snapshot and the exchange.
					d = System.Threading.Interlocked.CompareExchange(ref advanceHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				AdvanceEventHandler d = advanceHandler;
				AdvanceEventHandler nd;
				do
				{
					nd = d;
					AdvanceEventHandler nv = (AdvanceEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref advanceHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the PrintAbort subscribers.
		/// </summary>
		private PrintAbortEventHandler printAbortHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PrintAbort/*'/>
		[FpDescription("RalraNo.PrintAbort")]
		public event PrintAbortEventHandler PrintAbort
		{
			add
			{
				PrintAbortEventHandler d = printAbortHandler;
				PrintAbortEventHandler nd;
				do
				{
					nd = d;
					PrintAbortEventHandler ndd = (PrintAbortEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printAbortHandler, ndd, nd);
				} while (d != nd);
			}
			// Removing from an empty list is harmless. Remove(null, value) returns null, the
			// exchange writes null over null, and the loop ends after one pass.
			remove
			{
				PrintAbortEventHandler d = printAbortHandler;
				PrintAbortEventHandler nd;
				do
				{
					nd = d;
					PrintAbortEventHandler nv = (PrintAbortEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printAbortHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the PrintMessageBox subscribers.
		/// </summary>
		private PrintMessageBoxEventHandler printMessageBoxHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PrintMessageBox/*'/>
		[FpDescription("RalraNo.PrintMessageBox")]
		public event PrintMessageBoxEventHandler PrintMessageBox
		{
			add
			{
				PrintMessageBoxEventHandler d = printMessageBoxHandler;
				PrintMessageBoxEventHandler nd;
				do
				{
					nd = d;
					PrintMessageBoxEventHandler ndd = (PrintMessageBoxEventHandler)System.Delegate.Combine(nd, value);
					// Any number of handlers may be attached. Each pass allocates one new combined
					// delegate, so a retried pass simply discards its earlier attempt.
					d = System.Threading.Interlocked.CompareExchange(ref printMessageBoxHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				PrintMessageBoxEventHandler d = printMessageBoxHandler;
				PrintMessageBoxEventHandler nd;
				do
				{
					nd = d;
					PrintMessageBoxEventHandler nv = (PrintMessageBoxEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printMessageBoxHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the PrintDocument subscribers. The event keeps the name PrintDocument even though
		/// System.Drawing.Printing, which declares a type of that name, is imported above.
		/// </summary>
		private PrintDocumentEventHandler printDocumentHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PrintDocument/*'/>
		[FpDescription("RalraNo.PrintDocument")]
		public event PrintDocumentEventHandler PrintDocument
		{
			add
			{
				PrintDocumentEventHandler d = printDocumentHandler;
				PrintDocumentEventHandler nd;
				do
				{
					nd = d;
					PrintDocumentEventHandler ndd = (PrintDocumentEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printDocumentHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				PrintDocumentEventHandler d = printDocumentHandler;
				PrintDocumentEventHandler nd;
				do
				{
					nd = d;
					PrintDocumentEventHandler nv = (PrintDocumentEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printDocumentHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the PaintGrayArea subscribers.
		/// </summary>
		private PaintGrayAreaEventHandler paintGrayAreaHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PaintGrayArea/*'/>
		[FpDescription("RalraNo.PaintGrayArea")]
		public event PaintGrayAreaEventHandler PaintGrayArea
		{
			add
			{
				PaintGrayAreaEventHandler d = paintGrayAreaHandler;
				PaintGrayAreaEventHandler nd;
				do
				{
					nd = d;
					PaintGrayAreaEventHandler ndd = (PaintGrayAreaEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref paintGrayAreaHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				PaintGrayAreaEventHandler d = paintGrayAreaHandler;
				PaintGrayAreaEventHandler nd;
				do
				{
					nd = d;
					PaintGrayAreaEventHandler nv = (PaintGrayAreaEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref paintGrayAreaHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the PaintTabStripTab subscribers, kept separate from the whole-strip and button
		/// painting lists that follow.
		/// </summary>
		private PaintTabStripTabEventHandler paintTabStripTabHandler; 
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PaintTabStripTab/*'/>
		[FpDescription("RalraNo.PaintTabStripTab")]
		public event PaintTabStripTabEventHandler PaintTabStripTab
		{
			add
			{
				PaintTabStripTabEventHandler d = paintTabStripTabHandler;
				PaintTabStripTabEventHandler nd;
				do
				{
					nd = d;
					PaintTabStripTabEventHandler ndd = (PaintTabStripTabEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref paintTabStripTabHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				PaintTabStripTabEventHandler d = paintTabStripTabHandler;
				PaintTabStripTabEventHandler nd;
				do
				{
					nd = d;
					PaintTabStripTabEventHandler nv = (PaintTabStripTabEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref paintTabStripTabHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the PaintTabStrip subscribers.
		/// </summary>
		private PaintTabStripEventHandler paintTabStripHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PaintTabStrip/*'/>
		[FpDescription("RalraNo.PaintTabStrip")]
		public event PaintTabStripEventHandler PaintTabStrip
		{
			add
			{
				PaintTabStripEventHandler d = paintTabStripHandler;
				PaintTabStripEventHandler nd;
				do
				{
					nd = d;
					PaintTabStripEventHandler ndd = (PaintTabStripEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref paintTabStripHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				PaintTabStripEventHandler d = paintTabStripHandler;
				PaintTabStripEventHandler nd;
				do
				{
					nd = d;
					PaintTabStripEventHandler nv = (PaintTabStripEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref paintTabStripHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the PaintTabStripButton subscribers.
		/// </summary>
		private PaintTabStripButtonEventHandler paintTabStripButtonHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PaintTabStripButton/*'/>
		[FpDescription("RalraNo.PaintTabStripButton")]
		public event PaintTabStripButtonEventHandler PaintTabStripButton
		{
			add
			{
				PaintTabStripButtonEventHandler d = paintTabStripButtonHandler;
				PaintTabStripButtonEventHandler nd;
				do
				{
					nd = d;
					PaintTabStripButtonEventHandler ndd = (PaintTabStripButtonEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref paintTabStripButtonHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				PaintTabStripButtonEventHandler d = paintTabStripButtonHandler;
				PaintTabStripButtonEventHandler nd;
				do
				{
					nd = d;
					PaintTabStripButtonEventHandler nv = (PaintTabStripButtonEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref paintTabStripButtonHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the PrintBackground subscribers.
		/// </summary>
		private PrintBackgroundEventHandler printBackgroundHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PrintBackground/*'/>
		[FpDescription("RalraNo.PrintBackground")]
		public event PrintBackgroundEventHandler PrintBackground
		{
			add
			{
				PrintBackgroundEventHandler d = printBackgroundHandler;
				PrintBackgroundEventHandler nd;
				do
				{
					nd = d;
					PrintBackgroundEventHandler ndd = (PrintBackgroundEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printBackgroundHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				PrintBackgroundEventHandler d = printBackgroundHandler;
				PrintBackgroundEventHandler nd;
				do
				{
					nd = d;
					PrintBackgroundEventHandler nv = (PrintBackgroundEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printBackgroundHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the PrintCancelled subscribers.
		/// </summary>
		private PrintCancelledEventHandler printCancelledHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PrintCancelled/*'/>
		[FpDescription("RalraNo.PrintCancelled")]
		public event PrintCancelledEventHandler PrintCancelled
		{
			add
			{
				PrintCancelledEventHandler d = printCancelledHandler;
				PrintCancelledEventHandler nd;
				do
				{
					nd = d;
					PrintCancelledEventHandler ndd = (PrintCancelledEventHandler)System.Delegate.Combine(nd, value);
					// Readers never see a half-built list. The field changes in one atomic
					// exchange from the old delegate to the fully built new one.
					d = System.Threading.Interlocked.CompareExchange(ref printCancelledHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				PrintCancelledEventHandler d = printCancelledHandler;
				PrintCancelledEventHandler nd;
				do
				{
					nd = d;
					PrintCancelledEventHandler nv = (PrintCancelledEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printCancelledHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the HyperLinkClicked subscribers. OnHyperLinkClicked below reads this field to
		/// raise the event.
		/// </summary>
		private HyperLinkClickedEventHandler hyperLinkClickedHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/HyperLinkClicked/*'/>
		[FpDescription("RalraNo.HyperLinkClicked")]
		public event HyperLinkClickedEventHandler HyperLinkClicked
		{
			add
			{
				HyperLinkClickedEventHandler d = hyperLinkClickedHandler;
				HyperLinkClickedEventHandler nd;
				do
				{
					nd = d;
					HyperLinkClickedEventHandler ndd = (HyperLinkClickedEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref hyperLinkClickedHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				HyperLinkClickedEventHandler d = hyperLinkClickedHandler;
				HyperLinkClickedEventHandler nd;
				do
				{
					nd = d;
					HyperLinkClickedEventHandler nv = (HyperLinkClickedEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref hyperLinkClickedHandler, nv, nd);
				} while (d != nd);
			}
		}
		/// <summary>
		/// Raises the <see cref="RalraNo.HyperLinkClicked"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="HyperLinkClickedEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnHyperLinkClicked(HyperLinkClickedEventArgs e)
		{
			// Reads the field once into a local. A concurrent removal that sets the field to null
			// between the check and the call therefore cannot cause a null invocation. The
			// handlers called are the ones subscribed at this read.
			HyperLinkClickedEventHandler v = this.hyperLinkClickedHandler;
			// With no subscribers the list is null and nothing is called. RaiseHyperLinkClicked
			// still returns the argument object unchanged.
			if (v != null)
			{
				// Calls the handlers in subscription order, with this control as sender. An
				// exception from one handler propagates to the caller and skips the handlers after
				// it.
				v(this, e);
			}
		}
		/// <summary>
		/// Builds the arguments, raises the event through the virtual OnHyperLinkClicked, and
		/// returns the same argument object so the caller can read what handlers left on it. The
		/// sender parameter is stored in the arguments, while the delegate's own sender is always
		/// this control. An override of OnHyperLinkClicked that does not call the base method stops
		/// subscribers from being called.
		/// </summary>
		internal HyperLinkClickedEventArgs RaiseHyperLinkClicked(SpreadView pane, System.Windows.Forms.Control sender, int row, int column, int subRow, string uri)
		{
			HyperLinkClickedEventArgs ev = new HyperLinkClickedEventArgs(pane, sender, row, column, subRow, uri);
			this.OnHyperLinkClicked(ev);
			return ev;
		}
		/// <summary>
		/// Holds the PrintPreviewShowing subscribers.
		/// </summary>
		private PrintPreviewShowingEventHandler printPreviewShowingHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PrintPreviewShowing/*'/>
		[FpDescription("RalraNo.PrintPreviewShowing")]
		public event PrintPreviewShowingEventHandler PrintPreviewShowing
		{
			add
			{
				PrintPreviewShowingEventHandler d = printPreviewShowingHandler;
				PrintPreviewShowingEventHandler nd;
				do
				{
					nd = d;
					PrintPreviewShowingEventHandler ndd = (PrintPreviewShowingEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printPreviewShowingHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				PrintPreviewShowingEventHandler d = printPreviewShowingHandler;
				PrintPreviewShowingEventHandler nd;
				do
				{
					nd = d;
					PrintPreviewShowingEventHandler nv = (PrintPreviewShowingEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printPreviewShowingHandler, nv, nd);
				} while (d != nd);
			}
		}


		/// <summary>
		/// Holds the PrintHeaderFooterArea subscribers.
		/// </summary>
		private PrintHeaderFooterAreaEventHandler printHeaderFooterAreaHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/PrintHeaderFooterArea/*'/>
		[FpDescription("RalraNo.PrintHeaderFooterArea")]
		public event PrintHeaderFooterAreaEventHandler PrintHeaderFooterArea
		{
			add
			{
				PrintHeaderFooterAreaEventHandler d = printHeaderFooterAreaHandler;
				PrintHeaderFooterAreaEventHandler nd;
				do
				{
					nd = d;
					PrintHeaderFooterAreaEventHandler ndd = (PrintHeaderFooterAreaEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printHeaderFooterAreaHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				PrintHeaderFooterAreaEventHandler d = printHeaderFooterAreaHandler;
				PrintHeaderFooterAreaEventHandler nd;
				do
				{
					nd = d;
					PrintHeaderFooterAreaEventHandler nv = (PrintHeaderFooterAreaEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref printHeaderFooterAreaHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the LeaveCell subscribers. LeaveCell and EnterCell use different delegate types
		/// and separate fields.
		/// </summary>
		private LeaveCellEventHandler  leaveCellHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/LeaveCell/*'/>
		[FpDescription("RalraNo.LeaveCell")]
		public event LeaveCellEventHandler LeaveCell
		{
			add
			{
				LeaveCellEventHandler d = leaveCellHandler;
				LeaveCellEventHandler nd;
				do
				{
					nd = d;
					LeaveCellEventHandler ndd = (LeaveCellEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref leaveCellHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				LeaveCellEventHandler d = leaveCellHandler;
				LeaveCellEventHandler nd;
				do
				{
					nd = d;
					LeaveCellEventHandler nv = (LeaveCellEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref leaveCellHandler, nv, nd);
				} while (d != nd);
			}
		}

		/// <summary>
		/// Holds the EnterCell subscribers.
		/// </summary>
		private EnterCellEventHandler enterCellHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/EnterCell/*'/>
		[FpDescription("RalraNo.EnterCell")]
		public event EnterCellEventHandler EnterCell
		{
			add
			{
				EnterCellEventHandler d = enterCellHandler;
				EnterCellEventHandler nd;
				do
				{
					nd = d;
					EnterCellEventHandler ndd = (EnterCellEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref enterCellHandler, ndd, nd);
				} while (d != nd);
			}
			remove
			{
				EnterCellEventHandler d = enterCellHandler;
				EnterCellEventHandler nd;
				do
				{
					nd = d;
					EnterCellEventHandler nv = (EnterCellEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref enterCellHandler, nv, nd);
				} while (d != nd);
			}
		}


		/// <summary>
		/// Holds the TextTipFetch subscribers.
		/// </summary>
		private TextTipFetchEventHandler textTipFetchHandler;
		/// <include file='CodeDoc/RalraNo.xml' path='CodeDoc/TextTipFetch/*'/>
		[FpDescription("RalraNo.TextTipFetch")]
		public event TextTipFetchEventHandler TextTipFetch
		{
			add
			{
				TextTipFetchEventHandler d = textTipFetchHandler;
				TextTipFetchEventHandler nd;
				do
				{
					nd = d;
					TextTipFetchEventHandler ndd = (TextTipFetchEventHandler)System.Delegate.Combine(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref textTipFetchHandler, ndd, nd);
				} while (d != nd);
			}
			// Unsubscribes under the same snapshot-and-swap rules as every other event here: one
			// copy removed per call, null once the list is empty, and a retry whenever another
			// thread changed the field first.
			remove
			{
				TextTipFetchEventHandler d = textTipFetchHandler;
				TextTipFetchEventHandler nd;
				do
				{
					nd = d;
					TextTipFetchEventHandler nv = (TextTipFetchEventHandler)System.Delegate.Remove(nd, value);
					d = System.Threading.Interlocked.CompareExchange(ref textTipFetchHandler, nv, nd);
				} while (d != nd);
			}
		}

		#endregion
    }
}
