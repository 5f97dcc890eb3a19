/*
 * Exposes the control's public events for row drag-moves, advancing, printing, gray-area and
 * tab-strip painting, cell entry and exit, tooltips, clicks and editor notifications. Each event
 * uses explicit add and remove accessors that combine the subscriber into, or remove it from, a
 * matching handler delegate field. Of these events, only HyperLinkClicked has raising code here.
 * RaiseHyperLinkClicked builds the argument object and passes it to the virtual
 * OnHyperLinkClicked, which invokes the subscribers. It then returns that same object, so the
 * caller can read whatever the handlers changed on it.
 */
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.ChartMan;
using FarPoint.Win.Pdf;
using FarPoint.Win.Spread.CalcEngine;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DataBinding;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.MultiPlan;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Touch;
using GrapeCity.Common;
using GrapeCity.CultureSettings;
using GrapeCity.Localization;
using GrapeCity.Properties.General;
using GrapeCity.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
		[FpDescription("RalraNo.RowDragMoveCompleted")]
		public event DragMoveCompletedEventHandler RowDragMoveCompleted
		{
			// Adding the same handler twice puts it in the invocation list twice, and each removal
			// takes out one occurrence, starting from the last added; removing a handler that was
			// never added leaves the field as it was.
			add { rowDragMoveCompletedHandler += value; }
			remove { rowDragMoveCompletedHandler -= value; }
		}

		[FpDescription("RalraNo.Advance")]
		public event AdvanceEventHandler Advance
		{
			add { advanceHandler += value; }
			remove { advanceHandler -= value; }
		}

		[FpDescription("RalraNo.PrintAbort")]
		public event PrintAbortEventHandler PrintAbort
		{
			add { printAbortHandler += value; }
			remove { printAbortHandler -= value; }
		}

		[FpDescription("RalraNo.PrintMessageBox")]
		public event PrintMessageBoxEventHandler PrintMessageBox
		{
			add { printMessageBoxHandler += value; }
			remove { printMessageBoxHandler -= value; }
		}

		[FpDescription("RalraNo.PrintDocument")]
		public event PrintDocumentEventHandler PrintDocument
		{
			add { printDocumentHandler += value; }
			remove { printDocumentHandler -= value; }
		}

		[FpDescription("RalraNo.PaintGrayArea")]
		public event PaintGrayAreaEventHandler PaintGrayArea
		{
			add { paintGrayAreaHandler += value; }
			remove { paintGrayAreaHandler -= value; }
		}

		/// <summary>
		/// The three tab-strip paint events each keep their own subscriber list, so handling tab
		/// painting does not receive strip or button painting.
		/// </summary>
		[FpDescription("RalraNo.PaintTabStripTab")]
		public event PaintTabStripTabEventHandler PaintTabStripTab
		{
			add { paintTabStripTabHandler += value; }
			remove { paintTabStripTabHandler -= value; }
		}

		[FpDescription("RalraNo.PaintTabStrip")]
		public event PaintTabStripEventHandler PaintTabStrip
		{
			add { paintTabStripHandler += value; }
			remove { paintTabStripHandler -= value; }
		}

		[FpDescription("RalraNo.PaintTabStripButton")]
		public event PaintTabStripButtonEventHandler PaintTabStripButton
		{
			add { paintTabStripButtonHandler += value; }
			remove { paintTabStripButtonHandler -= value; }
		}

		[FpDescription("RalraNo.PrintBackground")]
		public event PrintBackgroundEventHandler PrintBackground
		{
			add { printBackgroundHandler += value; }
			remove { printBackgroundHandler -= value; }
		}

		[FpDescription("RalraNo.PrintCancelled")]
		public event PrintCancelledEventHandler PrintCancelled
		{
			add { printCancelledHandler += value; }
			remove { printCancelledHandler -= value; }
		}

		/// <summary>Occurs when the user clicks on a URL cell.</summary>
		[FpDescription("RalraNo.HyperLinkClicked")]
		public event HyperLinkClickedEventHandler HyperLinkClicked
		{
			add { hyperLinkClickedHandler += value; }
			remove { hyperLinkClickedHandler -= value; }
		}

		/// <summary>
		/// Derived classes that override this should call the base method, or subscribers to
		/// HyperLinkClicked stop being notified.
		/// </summary>
		protected virtual void OnHyperLinkClicked(HyperLinkClickedEventArgs e)
		{
			// The field is null when nobody has subscribed or every handler was removed; invoking
			// it then would throw NullReferenceException.
			if (hyperLinkClickedHandler != null)
			{
				// Handlers run synchronously in subscription order on this thread; an exception
				// from one skips the rest and reaches the caller of RaiseHyperLinkClicked.
				hyperLinkClickedHandler(this, e);
			}
		}

		/// <summary>
		/// The caller supplies the view, the hosting control, the cell's row and column, which link
		/// was hit and its text; all handlers have finished before the arguments come back.
		/// </summary>
		internal HyperLinkClickedEventArgs RaiseHyperLinkClicked(SpreadView view, Control control, int row, int column, int linkIndex, string text)
		{
			HyperLinkClickedEventArgs args = new HyperLinkClickedEventArgs(view, control, row, column, linkIndex, text);
			// Dispatching through the virtual method rather than the field lets subclasses
			// intercept the event before or instead of subscribers.
			OnHyperLinkClicked(args);
			return args;
		}

		[FpDescription("RalraNo.PrintPreviewShowing")]
		public event PrintPreviewShowingEventHandler PrintPreviewShowing
		{
			add { printPreviewShowingHandler += value; }
			remove { printPreviewShowingHandler -= value; }
		}

		[FpDescription("RalraNo.PrintHeaderFooterArea")]
		public event PrintHeaderFooterAreaEventHandler PrintHeaderFooterArea
		{
			add { printHeaderFooterAreaHandler += value; }
			remove { printHeaderFooterAreaHandler -= value; }
		}

		/// <summary>
		/// LeaveCell and EnterCell have separate subscriber lists, so a handler must be attached to
		/// each to see both sides of a cell change.
		/// </summary>
		[FpDescription("RalraNo.LeaveCell")]
		public event LeaveCellEventHandler LeaveCell
		{
			add { leaveCellHandler += value; }
			remove { leaveCellHandler -= value; }
		}

		[FpDescription("RalraNo.EnterCell")]
		public event EnterCellEventHandler EnterCell
		{
			add { enterCellHandler += value; }
			remove { enterCellHandler -= value; }
		}

		/// <summary>Occurs when a ToolTip is requested for a cell.</summary>
		[FpDescription("RalraNo.TextTipFetch")]
		public event TextTipFetchEventHandler TextTipFetch
		{
			add { textTipFetchHandler += value; }
			remove { textTipFetchHandler -= value; }
		}

		[FpDescription("RalraNo.CellClick")]
		public event CellClickEventHandler CellClick
		{
			add { cellClickHandler += value; }
			remove { cellClickHandler -= value; }
		}

		/// <summary>
		/// CellDoubleClick shares the CellClickEventHandler delegate type with CellClick, so one
		/// method can serve both events while their subscriber lists stay separate.
		/// </summary>
		[FpDescription("RalraNo.CellDoubleClick")]
		public event CellClickEventHandler CellDoubleClick
		{
			add { cellDoubleClickHandler += value; }
			remove { cellDoubleClickHandler -= value; }
		}

		/// <summary>
		/// ButtonClicked, ComboCloseUp, ComboDropDown, ComboSelChange and EditChange all use
		/// EditorNotifyEventHandler, so a single handler method can be attached to any of them.
		/// </summary>
		[FpDescription("RalraNo.ButtonClicked")]
		public event EditorNotifyEventHandler ButtonClicked
		{
			add { buttonClickedHandler += value; }
			remove { buttonClickedHandler -= value; }
		}

		[FpDescription("RalraNo.ComboCloseUp")]
		public event EditorNotifyEventHandler ComboCloseUp
		{
			add { comboCloseUpHandler += value; }
			remove { comboCloseUpHandler -= value; }
		}

		[FpDescription("RalraNo.ComboDropDown")]
		public event EditorNotifyEventHandler ComboDropDown
		{
			add { comboDropDownHandler += value; }
			remove { comboDropDownHandler -= value; }
		}

		[FpDescription("RalraNo.ComboSelChange")]
		public event EditorNotifyEventHandler ComboSelChange
		{
			add { comboSelChangeHandler += value; }
			remove { comboSelChangeHandler -= value; }
		}

		[FpDescription("RalraNo.EditChange")]
		public event EditorNotifyEventHandler EditChange
		{
			add { editChangeHandler += value; }
			remove { editChangeHandler -= value; }
		}

		/// <summary>
		/// Unlike the editor notifications above, EditError has its own delegate type, so it needs
		/// a handler with a matching signature.
		/// </summary>
		[FpDescription("RalraNo.EditError")]
		public event EditErrorEventHandler EditError
		{
			add { editErrorHandler += value; }
			remove { editErrorHandler -= value; }
		}
	}
}
