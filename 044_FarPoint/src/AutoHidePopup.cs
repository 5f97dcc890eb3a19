/*
 * Shows a borderless popup window beside a spreadsheet cell, and shows and hides it after delays
 * using one WinForms timer and a four-value PopupState. ShowForCell stores the anchor cell,
 * viewport and view, then PositionPopup computes screen bounds and ScheduleShow starts the timer.
 * OnTimerTick then slides the window in. Leaving the popup calls ScheduleHide, whose tick hides it
 * unless the pointer is over the cell. OnVisibleChanged keeps the state in step with Visible and
 * hides the popup when the owner form moves or resizes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;

internal class AutoHidePopup : Form
{
	internal const int NcRenderingPolicyDisabled = 2;

	internal const int NcRenderingPolicyAttribute = 2;

	private const int AttributeSize = 4;

	internal const int IntSizeBytes = 4;

	/// <summary>
	/// Cached by CreateParams and read in WndProc, so it reflects composition as it stood when the
	/// handle was created.
	/// </summary>
	private bool _compositionEnabled;

	/// <summary>
	/// The pending values decide what OnTimerTick does; derived classes can also read and set it.
	/// </summary>
	private protected PopupState state;

	/// <summary>
	/// Timer intervals in milliseconds for ScheduleHide and ScheduleShow; a quarter of _showDelay
	/// is also the slide-in animation time.
	/// </summary>
	private int _hideDelay;

	private int _showDelay;

	/// <summary>
	/// Anchor cell rectangle; PositionPopup leaves it in screen coordinates, which HideIfMouseLeft
	/// and OnTimerTick compare with Control.MousePosition.
	/// </summary>
	private Rectangle _cellBounds;

	private int _anchorRow;

	private int _anchorColumn;

	private SpreadView _view;

	/// <summary>
	/// Set by StartHover and cleared when the pointer leaves or visibility changes, so
	/// HideIfMouseLeft acts once per visit.
	/// </summary>
	private bool _mouseInside;

	private bool _borderEnabled;

	/// <summary>
	/// One timer shared by show and hide; it is created lazily and set to null when a cycle ends,
	/// so each use checks for null.
	/// </summary>
	private Timer _timer;

	private Form _ownerForm;

	private bool _layoutInitialized;

	internal bool locked;

	/// <summary>
	/// Viewport indexes of the anchor cell, used to clip its rectangle to that pane.
	/// </summary>
	internal int viewportRow;

	internal int viewportColumn;

	private bool _autoHideEnabled = true;

	/// <summary>
	/// When true, the show tick gives focus back to the view's owner after the popup appears.
	/// </summary>
	internal bool focusOwnerOnShow = true;

	internal virtual int AnchorRow
	{
		get
		{
			return _anchorRow;
		}
		set
		{
			_anchorRow = value;
		}
	}

	internal virtual int AnchorColumn
	{
		get
		{
			return _anchorColumn;
		}
		set
		{
			_anchorColumn = value;
		}
	}

	internal SpreadView View
	{
		get
		{
			return _view;
		}
		private set
		{
			_view = value;
		}
	}

	internal bool IsPendingShow => state == PopupState.ShowPending;

	internal bool BorderEnabled
	{
		get
		{
			return _borderEnabled;
		}
		set
		{
			_borderEnabled = value;
		}
	}

	internal bool LayoutInitialized
	{
		get
		{
			return _layoutInitialized;
		}
		set
		{
			_layoutInitialized = value;
		}
	}

	public bool AutoHideEnabled
	{
		get
		{
			return _autoHideEnabled;
		}
		set
		{
			_autoHideEnabled = value;
		}
	}

	/// <summary>
	/// The callers below do not check the HRESULT values these functions return.
	/// </summary>
	[DllImport("dwmapi.dll")]
	internal static extern int DwmExtendFrameIntoClientArea(nint hwnd, ref NativeMethods.FrameMargins margins);

	[DllImport("dwmapi.dll")]
	internal static extern int DwmSetWindowAttribute(nint hwnd, int attribute, ref int value, int size);

	[DllImport("dwmapi.dll")]
	internal static extern int DwmIsCompositionEnabled(ref int enabled);

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		if (_timer != null)
		{
			_timer.Stop();
			_timer = null;
		}
	}

	/// <summary>
	/// Delays are only stored here; no timer exists until the first ScheduleShow or ScheduleHide.
	/// </summary>
	public AutoHidePopup(int hideDelay, int showDelay)
	{
		ShowInTaskbar = false;
		BorderEnabled = true;
		FormBorderStyle = FormBorderStyle.None;
		ControlBox = false;
		_hideDelay = hideDelay;
		_showDelay = showDelay;
	}

	/// <summary>
	/// True only when the owner's active cell on the active sheet is exactly the anchor cell; View
	/// must be set.
	/// </summary>
	private bool IsAnchorActive
	{
		get
		{
			if (View.Owner.ActiveSheet.ActiveRowIndex == AnchorRow)
			{
				return View.Owner.ActiveSheet.ActiveColumnIndex == AnchorColumn;
			}
			return false;
		}
	}

	/// <summary>
	/// The border shows state. It is grey when the border is off, or when auto-hide is on and
	/// neither the anchor cell is active nor the popup holds focus. It is purple at 1 px when
	/// auto-hide is on and the anchor is active or focused, and purple at 2 px once auto-hide is
	/// off.
	/// </summary>
	protected override void OnPaint(PaintEventArgs e)
	{
		Pen pen = null;
		if (!BorderEnabled)
		{
			pen = new Pen(Color.FromArgb(255, 225, 223, 221), 1f);
		}
		else if (AutoHideEnabled)
		{
			pen = ((!IsAnchorActive && !ContainsFocus) ? new Pen(Color.FromArgb(255, 225, 223, 221), 1f) : new Pen(Color.FromArgb(255, 189, 103, 201), 1f));
		}
		else
		{
			pen = new Pen(Color.FromArgb(255, 189, 103, 201), 2f);
		}
		int cornerSize = 8;
		Size size = new Size(cornerSize, cornerSize);
		Rectangle cornerRect = new Rectangle(ClientRectangle.Location, size);
		// Half the pen width rounded up keeps the right and bottom strokes inside the client area;
		// both 1 px and 2 px pens give an inset of 1.
		int inset = (int)Math.Ceiling(pen.Width / 2f);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddArc(cornerRect, 180f, 90f);
		// With a 200×100 client and inset 1, the right arcs start at x = 200 − 8 − 1 = 191 and the
		// bottom arcs at y = 91; the top-left arc sits at the client origin.
		cornerRect.X = ClientRectangle.Right - cornerSize - inset;
		graphicsPath.AddArc(cornerRect, 270f, 90f);
		cornerRect.Y = ClientRectangle.Bottom - cornerSize - inset;
		graphicsPath.AddArc(cornerRect, 0f, 90f);
		cornerRect.X = ClientRectangle.Left;
		graphicsPath.AddArc(cornerRect, 90f, 90f);
		graphicsPath.CloseFigure();
		// A square grey frame is drawn first and the anti-aliased rounded path over it; Save and
		// Restore keep anti-aliasing from carrying over to later drawing.
		GraphicsState gstate = e.Graphics.Save();
		Rectangle clientRectangle = ClientRectangle;
		clientRectangle.Width -= inset;
		clientRectangle.Height -= inset;
		using (Pen pen2 = new Pen(Color.FromArgb(255, 210, 210, 210), pen.Width))
		{
			e.Graphics.DrawRectangle(pen2, clientRectangle);
		}
		e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
		e.Graphics.DrawPath(pen, graphicsPath);
		e.Graphics.Restore(gstate);
		pen.Dispose();
		graphicsPath.Dispose();
	}

	/// <summary>
	/// Read when the handle is created; class-style bit 131072 is added only when composition is
	/// off.
	/// </summary>
	protected override CreateParams CreateParams
	{
		get
		{
			_compositionEnabled = CheckCompositionEnabled();
			CreateParams createParams = base.CreateParams;
			if (!_compositionEnabled)
			{
				createParams.ClassStyle |= 131072;
			}
			return createParams;
		}
	}

	/// <summary>
	/// Returns false on OS major versions below 6 without calling dwmapi; otherwise only a reported
	/// value of exactly 1 counts as enabled.
	/// </summary>
	internal static bool CheckCompositionEnabled()
	{
		if (Environment.OSVersion.Version.Major >= 6)
		{
			int enabled = 0;
			DwmIsCompositionEnabled(ref enabled);
			return enabled == 1;
		}
		return false;
	}

	/// <summary>
	/// All cases run before base handling. Message 133 with composition on sets the
	/// rendering-policy attribute and extends the frame by a one-unit margin. Messages 33 and 513
	/// turn auto-hide off until OnVisibleChanged resets it. Message 24 with LParam 1 hides the
	/// popup. Message 6 forces the view's IsStoppingEdit to true during base processing.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		bool? previousStoppingEdit = null;
		switch (m.Msg)
		{
		case 133:
			if (_compositionEnabled)
			{
				// The literals 2, 2 and 4 equal NcRenderingPolicyDisabled,
				// NcRenderingPolicyAttribute and AttributeSize.
				int policy = 2;
				nint handle = base.Handle;
				DwmSetWindowAttribute(handle, 2, ref policy, 4);
				NativeMethods.FrameMargins margins = new NativeMethods.FrameMargins(1);
				DwmExtendFrameIntoClientArea(handle, ref margins);
			}
			break;
		case 33:
		case 513:
			AutoHideEnabled = false;
			break;
		case 24:
			if ((int)m.LParam == 1)
			{
				HidePopup();
			}
			break;
		case 6:
		{
			SpreadView view = View;
			if (view != null)
			{
				previousStoppingEdit = view.IsStoppingEdit;
				view.IsStoppingEdit = true;
			}
			break;
		}
		}
		base.WndProc(ref m);
		// Restores the saved flag only when message 6 captured one; View is read again here, so it
		// must still be set after base processing.
		if (previousStoppingEdit.HasValue)
		{
			View.IsStoppingEdit = previousStoppingEdit.Value;
		}
	}

	internal SheetView ActiveSheetView
	{
		get
		{
			// Null when no view is set; otherwise the sheet at the view's activeSheet index.
			return View?.Sheets[View.activeSheet];
		}
	}

	/// <summary>
	/// Needs View, the anchor and the viewport indexes to be set. The anchor is widened to its
	/// merged range and clipped to the viewport; if hideIfClipped is set and any edge is cut, the
	/// popup is hidden instead. The bounds are then moved to screen coordinates and trimmed on the
	/// right to the owner's client area before placement.
	/// </summary>
	internal void PositionPopup(bool hideIfClipped = false)
	{
		int row = AnchorRow;
		int column = AnchorColumn;
		int row2;
		int column2;
		if (ActiveSheetView.Worksheet.Layout.FindMergedCell(row, column, row, column, out var merged))
		{
			row = merged.Row;
			column = merged.Column;
			row2 = merged.Row2;
			column2 = merged.Column2;
		}
		else
		{
			row2 = row;
			column2 = column;
		}
		_cellBounds = View.ComputeRangeRectangle(row, column, row2, column2, viewportRow, viewportColumn, true, true);
		bool rightToLeft = View.IsRightToLeft();
		int viewportX = View.GetViewportX(viewportColumn);
		int viewportY = View.GetViewportY(viewportRow);
		// Each clip shrinks the size before moving the edge: a cell at y 40 with height 30, in a
		// viewport starting at 50, becomes y 50 with height 20.
		if (_cellBounds.Y < viewportY)
		{
			if (hideIfClipped)
			{
				HidePopup();
				return;
			}
			_cellBounds.Height -= viewportY - _cellBounds.Y;
			_cellBounds.Y = viewportY;
		}
		if (_cellBounds.X < viewportX)
		{
			if (hideIfClipped)
			{
				HidePopup();
				return;
			}
			_cellBounds.Width -= viewportX - _cellBounds.X;
			_cellBounds.X = viewportX;
		}
		int viewportRight = viewportX + View.GetViewportWidth(viewportColumn);
		int viewportBottom = viewportY + View.GetViewportHeight(viewportRow);
		if (_cellBounds.Bottom > viewportBottom)
		{
			if (hideIfClipped)
			{
				HidePopup();
				return;
			}
			_cellBounds.Height -= _cellBounds.Bottom - viewportBottom;
		}
		if (_cellBounds.Right > viewportRight)
		{
			if (hideIfClipped)
			{
				HidePopup();
				return;
			}
			_cellBounds.Width -= _cellBounds.Right - viewportRight;
		}
		// From here _cellBounds is in screen coordinates, matching Control.MousePosition in the
		// hide logic.
		Point point = View.Owner.PointToScreen(Point.Empty);
		StartPosition = FormStartPosition.Manual;
		_cellBounds.Offset(point);
		Rectangle clientRectangle = View.Owner.ClientRectangle;
		clientRectangle.Offset(point);
		if (_cellBounds.Right > clientRectangle.Right)
		{
			_cellBounds.Width -= _cellBounds.Right - clientRectangle.Right;
		}
		Rectangle workingArea = Screen.FromControl(View.Owner).WorkingArea;
		int x;
		int y;
		// Right-to-left views try the left side first and others the right side first; a try fails
		// only when the popup does not fit horizontally.
		bool placed = rightToLeft
			? (TryPlaceLeft(workingArea, out x, out y) || TryPlaceRight(workingArea, out x, out y))
			: (TryPlaceRight(workingArea, out x, out y) || TryPlaceLeft(workingArea, out x, out y));
		// When neither side fits, the popup is aligned to the working area's right edge, below the
		// cell if there is room and otherwise above it.
		if (!placed)
		{
			if (workingArea.Bottom > _cellBounds.Bottom + base.Height)
			{
				x = workingArea.Right - base.Width - workingArea.X;
				y = _cellBounds.Bottom - workingArea.Y;
			}
			else
			{
				x = workingArea.Right - base.Width - workingArea.X;
				y = _cellBounds.Top - base.Height - workingArea.Y;
			}
		}
		// x and y are relative to the working area and converted back here; a working area at left
		// 1920 with x 100 gives desktop x 2020.
		SetDesktopLocation(x + workingArea.Left, y + workingArea.Top);
	}

	/// <summary>
	/// Succeeds only when the popup fits strictly left of the cell. It lines up with the cell top,
	/// or rests on the working area's bottom edge if a top-aligned popup would reach past it.
	/// </summary>
	private bool TryPlaceLeft(Rectangle workingArea, out int x, out int y)
	{
		x = 0;
		y = 0;
		if (workingArea.Left < _cellBounds.Left - base.Width)
		{
			if (workingArea.Bottom > _cellBounds.Top + base.Height)
			{
				x = _cellBounds.Left - base.Width - workingArea.X;
				y = _cellBounds.Top - workingArea.Y;
			}
			else
			{
				x = _cellBounds.Left - base.Width - workingArea.X;
				y = workingArea.Bottom - base.Height - workingArea.Y;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Mirror of TryPlaceLeft, with the popup's left edge on the cell's right edge. In a 1920-wide
	/// area, a cell ending at 1800 and a 200-wide popup give 1920 &gt; 2000, which is false, so
	/// this fails.
	/// </summary>
	private bool TryPlaceRight(Rectangle workingArea, out int x, out int y)
	{
		x = 0;
		y = 0;
		if (workingArea.Right > _cellBounds.Right + base.Width)
		{
			if (workingArea.Bottom > _cellBounds.Top + base.Height)
			{
				x = _cellBounds.Right - workingArea.X;
				y = _cellBounds.Top - workingArea.Y;
			}
			else
			{
				x = _cellBounds.Right - workingArea.X;
				y = workingArea.Bottom - base.Height - workingArea.Y;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// View and the anchor must be stored before PositionPopup, which reads both; an already
	/// visible popup is only moved, not rescheduled.
	/// </summary>
	internal void ShowForCell(SpreadView view, int rowViewport, int columnViewport, int row, int column)
	{
		viewportRow = rowViewport;
		viewportColumn = columnViewport;
		AnchorRow = row;
		AnchorColumn = column;
		View = view;
		PositionPopup();
		if (!Visible)
		{
			ScheduleShow();
		}
	}

	/// <summary>
	/// Does nothing while the view is editing or when the anchor cannot be selected. Otherwise it
	/// ends any active shape, clears the windowless object and child control, and makes the anchor
	/// active. The selected reference is then set to the anchor when selectCell is true, left as is
	/// when false, and emptied when null.
	/// </summary>
	internal void ActivateCell(bool? selectCell = true)
	{
		SpreadView view = View;
		RalraNo owner = view.Owner;
		SheetView activeSheet = owner.ActiveSheet;
		int row = AnchorRow;
		int column = AnchorColumn;
		if (!view.EditMode && view.IsCellSelectionAllowed(activeSheet, row, column, row, column))
		{
			if (owner.Features.EnhancedShapeEngine)
			{
				owner._shapeRenderer.EndActiveShape(view, activeSheet.Worksheet);
			}
			owner.ActiveWindowlessObject = null;
			view.DetachActiveChildControl(activeSheet);
			activeSheet.SetActiveCell(row, column);
			if (selectCell.HasValue)
			{
				if (selectCell.Value)
				{
					view.SelectedCellReference = new WorksheetReference(activeSheet.AsWorksheet(), row, column);
				}
			}
			else
			{
				view.SelectedCellReference = WorksheetReference.Empty;
			}
		}
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		HideIfMouseLeft();
	}

	/// <summary>
	/// Acts only after StartHover. While the pointer is inside the popup nothing changes; a hide is
	/// scheduled only if auto-hide is on and the pointer is not over the anchor cell.
	/// </summary>
	internal void HideIfMouseLeft()
	{
		if (_mouseInside)
		{
			if (Bounds.Contains(Control.MousePosition))
			{
				return;
			}
			_mouseInside = false;
			if (AutoHideEnabled && !_cellBounds.Contains(Control.MousePosition))
			{
				ScheduleHide();
			}
		}
	}

	internal event EventHandler PopupVisibilityChanged;

	/// <summary>
	/// Each show or hide resets state and the hover flag, and turns auto-hide back on unless
	/// LayoutInitialized is set. Owner-form handlers are added on show and removed on hide, from
	/// the form stored at show time.
	/// </summary>
	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);
		state = (Visible ? PopupState.Shown : PopupState.Hidden);
		if (!LayoutInitialized)
		{
			AutoHideEnabled = true;
		}
		_mouseInside = false;
		if (Visible)
		{
			_ownerForm = View.Owner.FindForm();
			if (_ownerForm != null)
			{
				_ownerForm.LocationChanged += OnOwnerFormChanged;
				_ownerForm.SizeChanged += OnOwnerFormChanged;
			}
		}
		else if (_ownerForm != null)
		{
			_ownerForm.LocationChanged -= OnOwnerFormChanged;
			_ownerForm.SizeChanged -= OnOwnerFormChanged;
		}
		PopupVisibilityChanged?.Invoke(this, e);
	}

	private void OnOwnerFormChanged(object sender, EventArgs e)
	{
		Hide();
	}

	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		if (AutoHideEnabled && !IsAnchorActive)
		{
			Refresh();
		}
	}

	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);
		if (AutoHideEnabled && !IsAnchorActive)
		{
			Refresh();
		}
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		base.OnMouseEnter(e);
		StartHover();
	}

	/// <summary>
	/// Entering the popup while a hide is pending cancels the hide by returning to Shown and
	/// stopping the timer.
	/// </summary>
	internal void StartHover()
	{
		if (!_mouseInside)
		{
			_mouseInside = true;
			if (state == PopupState.HidePending)
			{
				state = PopupState.Shown;
				_timer?.Stop();
			}
		}
	}

	protected override void OnClosed(EventArgs e)
	{
		if (_timer != null)
		{
			_timer.Stop();
			_timer = null;
		}
		View = null;
		base.OnClosed(e);
	}

	/// <summary>
	/// Does nothing when already Hidden; a pending show has its timer stopped. State is set
	/// explicitly because Hide on a never-shown popup changes no visibility, so OnVisibleChanged
	/// would not run.
	/// </summary>
	internal void HidePopup()
	{
		if (state != PopupState.Hidden)
		{
			if (state == PopupState.ShowPending)
			{
				_timer?.Stop();
			}
			Hide();
			state = PopupState.Hidden;
		}
	}

	/// <summary>
	/// Starts only from Shown or ShowPending; the timer is created on first use, or stopped and
	/// reused, so a pending show is replaced by the hide.
	/// </summary>
	internal void ScheduleHide()
	{
		if (state == PopupState.HidePending || state == PopupState.Hidden)
		{
			return;
		}
		state = PopupState.HidePending;
		Timer timer = _timer;
		if (timer == null)
		{
			timer = new Timer();
			timer.Tick += OnTimerTick;
			_timer = timer;
		}
		else
		{
			timer.Stop();
		}
		timer.Interval = _hideDelay;
		timer.Start();
	}

	/// <summary>
	/// Starts only from Hidden or HidePending and reuses the timer the same way, so a pending hide
	/// is replaced by the show.
	/// </summary>
	internal void ScheduleShow()
	{
		if (state == PopupState.ShowPending || state == PopupState.Shown)
		{
			return;
		}
		state = PopupState.ShowPending;
		Timer timer = _timer;
		if (timer == null)
		{
			timer = new Timer();
			timer.Tick += OnTimerTick;
			_timer = timer;
		}
		else
		{
			timer.Stop();
		}
		timer.Interval = _showDelay;
		timer.Start();
	}

	/// <summary>
	/// The timer keeps ticking until a branch stops it. After a successful hide or show,
	/// OnVisibleChanged has set state to Hidden or Shown, so the next tick reaches the default
	/// branch, which stops and drops the timer.
	/// </summary>
	private void OnTimerTick(object sender, EventArgs e)
	{
		switch (state)
		{
		case PopupState.HidePending:
			if (Visible)
			{
				// If the pointer is back over the anchor cell, or auto-hide is off, the popup
				// stays and the hide cycle ends.
				if (!_cellBounds.Contains(Control.MousePosition) && _autoHideEnabled)
				{
					Hide();
				}
				else
				{
					state = PopupState.Shown;
					_timer.Stop();
					_timer = null;
				}
			}
			break;
		case PopupState.ShowPending:
			if (!Visible)
			{
				// The slide-in lasts a quarter of the show delay; 400 ms gives 100 ms.
				NativeMethods.AnimateWindow(Handle, _showDelay / 4, NativeMethods.AnimateWindowFlags.VerticalPositive | NativeMethods.AnimateWindowFlags.Slide);
				ShowOverOwner();
				if (focusOwnerOnShow)
				{
					View.Owner.Focus();
				}
			}
			break;
		default:
			_timer.Stop();
			_timer = null;
			break;
		}
	}

	/// <summary>
	/// Shows with the view's owner as owner window; derived classes may override it.
	/// </summary>
	private protected virtual void ShowOverOwner()
	{
		Show(View.Owner);
	}

	internal enum PopupState
	{
		Hidden,
		Shown,
		HidePending,
		ShowPending
	}
}
