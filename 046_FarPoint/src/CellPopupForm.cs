/*
 * Shows a borderless popup window beside a spreadsheet cell and runs its delayed show and hide
 * cycle. ShowAt records the view and cell. PositionPopup clips the cell's rectangle to the
 * viewport, converts it to screen coordinates and picks a spot next to it on the working area.
 * ScheduleShow and ScheduleHide start one shared Timer, and tip_Tick acts on the PopupState field
 * when it fires. OnVisibleChanged rewrites that state from Visible, so Show and Hide calls settle
 * the pending states; mouse entry, leaving and clicks set _IsMouseEnter and AutoHide, which decide
 * whether a pending hide goes through.
 */
using Drawing2D = System.Drawing.Drawing2D;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;
#nullable disable

/// <summary>
/// Internal tip window.
/// </summary>
internal class CellPopupForm : Form
{
    /// <summary>
    /// Hidden and Shown follow the window's visibility; Showing and Hiding mean the shared timer is
    /// running toward a show or a hide. OnVisibleChanged overwrites the field with Hidden or Shown
    /// whenever visibility changes.
    /// </summary>
    internal enum PopupState
    {
        Hidden,
        Shown,
        Hiding,
        Showing
    }

    internal const int FocusBorderWidth = 2;
    internal const int NormalBorderWidth = 2;
    private const int borderWidthExpanded = 4;
    internal const int ContentMargin = 4;

    private const int WM_ACTIVATE = 0x0006;
    private const int WM_SHOWWINDOW = 0x0018;
    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int WM_NCPAINT = 0x0085;
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int SW_PARENTCLOSING = 1;
    private const int CS_DROPSHADOW = 0x00020000;

    private bool _isFlat;
    private protected PopupState state = PopupState.Hidden;
    /// <summary>
    /// Set on mouse entry by KeepOpen and cleared when the cursor leaves the form or visibility
    /// changes; HideIfMouseLeft acts only while it is set.
    /// </summary>
    private bool _IsMouseEnter;
    /// <summary>
    /// Timer interval in milliseconds for a pending hide; _visibleDelay is the interval for a
    /// pending show.
    /// </summary>
    private int _delay;
    private int _visibleDelay;
    /// <summary>
    /// Cell area in view coordinates after clipping, then in screen coordinates once PositionPopup
    /// offsets it; the hide checks compare it with the screen cursor position.
    /// </summary>
    private Rectangle _position;
    private int _rowIndex;
    private int _colIndex;
    private SpreadView _view;
    private Timer _timer;
    /// <summary>
    /// Kept so that the LocationChanged and SizeChanged handlers added on show can be removed from
    /// the same form on hide.
    /// </summary>
    private Form _parentForm;
    private bool _hasShown;
    /// <summary>
    /// When false, scheduled hides are skipped or cancelled. Clicks on the popup clear it, and
    /// OnVisibleChanged resets it to true unless HasShown is set.
    /// </summary>
    private bool _autoHide = true;
    internal bool keepOpen;
    internal bool focusOnShow = true;
    /// <summary>
    /// Viewport indexes passed to ShowAt; they pick which viewport's rectangle and bounds
    /// PositionPopup uses.
    /// </summary>
    internal int viewRow;
    internal int viewColumn;
    private EventHandler _visibilityChanged;

    [DllImport("dwmapi.dll")]
    internal static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref NativeMethods2.FrameMargins pMarInset);

    [DllImport("dwmapi.dll")]
    internal static extern int DwmSetWindowAttribute(IntPtr hWnd, int attr, ref int attrValue, int attrSize);

    [DllImport("dwmapi.dll")]
    internal static extern int DwmIsCompositionEnabled(ref int fEnabled);

    internal virtual int Row
    {
        get { return _rowIndex; }
        set { _rowIndex = value; }
    }

    internal virtual int Column
    {
        get { return _colIndex; }
        set { _colIndex = value; }
    }

    internal SpreadView View
    {
        get { return _view; }
        private set { _view = value; }
    }

    internal bool IsPendingShow => state == PopupState.Showing;

    internal bool IsFlat
    {
        get { return _isFlat; }
        set { _isFlat = value; }
    }

    internal bool HasShown
    {
        get { return _hasShown; }
        set { _hasShown = value; }
    }

    public bool AutoHide
    {
        get { return _autoHide; }
        set { _autoHide = value; }
    }

    /// <summary>
    /// Stops and drops the timer after base disposal so that no further tip_Tick runs against this
    /// window.
    /// </summary>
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
    /// Stores the two delays and sets up a frameless window kept out of the taskbar; nothing is
    /// shown until ShowAt.
    /// </summary>
    public CellPopupForm(int delay, int visibleDelay)
    {
        this.ShowInTaskbar = false;
        IsFlat = true;
        this.FormBorderStyle = FormBorderStyle.None;
        this.ControlBox = false;
        this._delay = delay;
        this._visibleDelay = visibleDelay;
    }

    /// <summary>
    /// True when the popup's cell is the active cell of the owner's active sheet; View must be set.
    /// </summary>
    bool FollowView => View.Owner.ActiveSheet.ActiveRowIndex == Row && View.Owner.ActiveSheet.ActiveColumnIndex == Column;

    /// <summary>
    /// Draws a 1 px outer rectangle, then an anti-aliased outline with 8 px corners over it. With
    /// the 1 px pen, scaledBrderWidth is ceil(0.5) = 1. On a 100 x 50 client area the arcs start at
    /// x 0 and 91 and y 0 and 41, and the rectangle is 99 x 49, so the right and bottom lines stay
    /// inside the client area.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        var _pen = new Pen(Color.FromArgb(255, 225, 223, 221), 1f);

        const int cornerRadius = 8;
        var diameter = new Size(cornerRadius, cornerRadius);
        var arc = new Rectangle(ClientRectangle.Location, diameter);
        var scaledBrderWidth = (int)Math.Ceiling(_pen.Width / 2f);
        var path = new Drawing2D.GraphicsPath();
        path.AddArc(arc, 180, 90);
        arc.X = ClientRectangle.Right - cornerRadius - scaledBrderWidth;
        path.AddArc(arc, 270, 90);
        arc.Y = ClientRectangle.Bottom - cornerRadius - scaledBrderWidth;
        path.AddArc(arc, 0, 90);
        arc.X = ClientRectangle.Left;
        path.AddArc(arc, 90, 90);
        path.CloseFigure();

        // Save and Restore keep the anti-aliasing setting to this paint pass only.
        var state = e.Graphics.Save();
        var realtangle = ClientRectangle;
        realtangle.Width = realtangle.Width - scaledBrderWidth;
        realtangle.Height = realtangle.Height - scaledBrderWidth;
        var rectPen = new Pen(Color.FromArgb(255, 210, 210, 210),_pen.Width);
        e.Graphics.DrawRectangle(rectPen, realtangle);

        e.Graphics.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;
        e.Graphics.DrawPath(_pen, path);
        e.Graphics.Restore(state);
        _pen.Dispose();
        path.Dispose();
    }

    private bool isAppThemed;

    /// <summary>
    /// Read when the window handle is created, so isAppThemed is fixed at that point, and the later
    /// WM_NCPAINT handling depends on it. The class drop shadow is requested only when desktop
    /// composition is off.
    /// </summary>
    protected override CreateParams CreateParams
    {
        get
        {
            this.isAppThemed = CanUseComposition();
            CreateParams cp = base.CreateParams;

            if (!this.isAppThemed)
            {
                cp.ClassStyle |= CS_DROPSHADOW;
            }
            return cp;
        }
    }

    /// <summary>
    /// Returns true only on OS major version 6 or later, and only when the DWM call writes 1 into
    /// the flag; if the call leaves the flag at 0, the result is false.
    /// </summary>
    internal static bool CanUseComposition()
    {
        if (System.Environment.OSVersion.Version.Major >= 6)
        {
            int compositionEnabled = 0;
            DwmIsCompositionEnabled(ref compositionEnabled);
            return compositionEnabled == 1;
        }
        return false;
    }

    protected override void WndProc(ref Message m)
    {
        bool? wasFocusLocked = null;
        switch (m.Msg)
        {
            // With composition on, each non-client paint sets a DWM window attribute and extends
            // the DWM frame into the client area before default processing.
            case WM_NCPAINT:
                if (isAppThemed)
                {
                    var bit = 2;
                    var handle = this.Handle;
                    DwmSetWindowAttribute(handle, 2, ref bit, 4);
                    var margins = new NativeMethods2.FrameMargins(1);
                    DwmExtendFrameIntoClientArea(handle, ref margins);
                }
                break;
            // A mouse click or activation by mouse turns AutoHide off, so the popup stays up after
            // the cursor leaves.
            case WM_MOUSEACTIVATE:
            case WM_LBUTTONDOWN:
                AutoHide = false;
                break;
            // Hides the popup when the message reports that its owner window is closing.
            case WM_SHOWWINDOW:
                if ((int)m.LParam == SW_PARENTCLOSING)
                {
                    HidePopup();
                }
                break;
            // The view's focusLocked is forced to true while the base handler processes
            // activation. The previous value is put back after base.WndProc; wasFocusLocked is set
            // only in this case.
            case WM_ACTIVATE:
                SpreadView view = View;
                if (view != null)
                {
                    wasFocusLocked = view.focusLocked;
                    view.focusLocked = true;
                }
                break;
        }
        base.WndProc(ref m);
        if (wasFocusLocked.HasValue)
            View.focusLocked = wasFocusLocked.Value;
    }

    internal SheetView CurrentSheet
    {
        get
        {
            // Null when no view is attached; otherwise the sheet at the view's activeSheet index.
            return View == null ? null : View.Sheets[View.activeSheet];
        }
    }

    /// <summary>
    /// Expands the cell to its merged range, gets that range's rectangle in the chosen viewport and
    /// trims it to the viewport. With updatePosition true, any part falling outside the viewport
    /// hides the popup instead of trimming it.
    /// </summary>
    internal void PositionPopup(bool updatePosition = false)
    {
        int row = Row;
        int col = Column;
        int endRow, endCol;
        GrapeCity.Spreadsheet.Reference reference;
        // A one-cell query: if the cell lies in a merged block, the whole block is used. For
        // example, cell (5,3) in a merge of rows 4-6 and columns 2-3 gives row 4, col 2, endRow 6
        // and endCol 3.
        if (CurrentSheet.Worksheet.Layout.FindMergedCell(row, col, row, col, out reference))
        {
            row = reference.Row;
            col = reference.Column;
            endRow = reference.Row2;
            endCol = reference.Column2;
        }
        else
        {
            endRow = row;
            endCol = col;
        }
        _position = View.GetRangeRectangle(row, col, endRow, endCol, viewRow, viewColumn, true, true);

        bool isRightToLeft = View.IsRightToLeftLayout();
        int viewX = View.GetViewportX(viewColumn);
        int viewY = View.GetViewportY(viewRow);
        // When the top edge is above the viewport, the height shrinks by the overlap and the top
        // moves down. For example, Y 80 with viewY 100 and height 50 gives Y 100 and height 30.
        if (_position.Y < viewY)
        {
            if (updatePosition)
            {
                HidePopup();
                return;
            }

            _position.Height -= viewY - _position.Y;
            _position.Y = viewY;
        }
        if (_position.X < viewX)
        {
            if (updatePosition)
            {
                HidePopup();
                return;
            }

            _position.Width -= viewX - _position.X;
            _position.X = viewX;
        }
        // right and bottom are the viewport's far edges; the next two checks trim Bottom and Right
        // the same way without moving the origin.
        int right = viewX + View.GetViewportWidth(viewColumn, true);
        int bottom = viewY + View.GetViewportHeight(viewRow, true);
        if (_position.Bottom > bottom)
        {
            if (updatePosition)
            {
                HidePopup();
                return;
            }

            _position.Height -= _position.Bottom - bottom;
        }
        if (_position.Right > right)
        {
            if (updatePosition)
            {
                HidePopup();
                return;
            }

            _position.Width -= _position.Right - right;
        }

        // From here _position is in screen coordinates, matching the Control.MousePosition values
        // used by the hide checks.
        var viewPos = View.Owner.PointToScreen(Point.Empty);
        StartPosition = FormStartPosition.Manual;
        _position.Offset(viewPos);

        var viewArea = View.Owner.ClientRectangle;
        viewArea.Offset(viewPos);
        // Also clips the right edge to the owner control's client area.
        if (_position.Right > viewArea.Right)
        {
            _position.Width -= _position.Right - viewArea.Right;
        }

        // Tries beside the cell first: right then left, or left then right for a right-to-left
        // layout. x and y are offsets from the working area's origin and are added back in
        // SetDesktopLocation. For example, with a working area of 0-1920, a cell right edge of
        // 1800 and a popup width of 200, the check 1920 > 2000 fails, so the left side is tried.
        var screen = Screen.FromControl(View.Owner).WorkingArea;
        int x, y;
        bool placed = isRightToLeft
            ? TryPlaceLeft(screen, out x, out y) || TryPlaceRight(screen, out x, out y)
            : TryPlaceRight(screen, out x, out y) || TryPlaceLeft(screen, out x, out y);
        // When neither side fits, the popup's right edge is aligned to the working area's right
        // edge. It goes below the cell if it ends above the working area's bottom, otherwise above
        // the cell.
        if (!placed)
        {
            if (screen.Bottom > _position.Bottom + Height)
            {
                x = screen.Right - Width - screen.X;
                y = _position.Bottom - screen.Y;
            }
            else
            {
                x = screen.Right - Width - screen.X;
                y = _position.Top - Height - screen.Y;
            }
        }

        SetDesktopLocation(x + screen.Left, y + screen.Top);
    }

    /// <summary>
    /// Succeeds when the popup fits between the working area's left edge and the cell. It then
    /// aligns with the cell's top, or sits flush with the working area's bottom if top alignment
    /// would pass it; the outputs are relative to the working area.
    /// </summary>
    private bool TryPlaceLeft(Rectangle screen, out int x, out int y)
    {
        x = 0;
        y = 0;
        if (screen.Left < _position.Left - Width)
        {
            if(screen.Bottom > _position.Top + Height)
            {
                x = _position.Left - Width - screen.X;
                y = _position.Top - screen.Y;
            }
            else
            {
                x = _position.Left - Width - screen.X;
                y = screen.Bottom - Height - screen.Y;
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirror of TryPlaceLeft on the cell's right edge. For example, a cell right edge of 600, a
    /// width of 200 and a working-area right edge of 1920 give x = 600 - screen.X, and y stays at
    /// the cell top when Top + Height is above screen.Bottom.
    /// </summary>
    private bool TryPlaceRight(Rectangle screen, out int x, out int y)
    {
        x = 0;
        y = 0;
        if (screen.Right > _position.Right + Width)
        {
            if (screen.Bottom > _position.Top + Height)
            {
                x = _position.Right - screen.X;
                y = _position.Top - screen.Y;
            }
            else
            {
                x = _position.Right - screen.X;
                y = screen.Bottom - Height - screen.Y;
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// View and the indexes must be set before PositionPopup, which reads them all. fw and fk
    /// become viewRow and viewColumn. An already visible popup is only moved; a hidden one gets a
    /// delayed show.
    /// </summary>
    internal void ShowAt(SpreadView view, int fw, int fk, int rowIndex, int colIndex)
    {
        viewRow = fw;
        viewColumn = fk;
        Row = rowIndex;
        Column = colIndex;
        View = view;
        PositionPopup();

        if (!Visible)
        {
            ScheduleShow();
        }
    }

    /// <summary>
    /// Acts only outside edit mode and only when the cell can be selected. It clears the shape
    /// selection (with the enhanced shape engine), the windowless object and any child control
    /// before making the cell active. nCommentFocus true marks the cell as the temporarily expanded
    /// comment cell, null clears that mark with Empty, and false leaves it unchanged.
    /// </summary>
    internal void ExpandComment(Nullable<bool> nCommentFocus = true)
    {
        SpreadView view = View;
        RalraNo owner = view.Owner;
        SheetView sheet = owner.ActiveSheet;
        int row = Row;
        int col = Column;
        if (!view.EditMode && view.CanSelectRange(sheet, row, col, row, col))
        {
            if (owner.Features.EnhancedShapeEngine)
            {
                owner.AnnotationHandler.ClearShapeSelection(view, sheet.Worksheet);
            }
            owner.ActiveWindowlessObject = null;
            view.DetachActiveChildControl(sheet);
            sheet.SetActiveCell(row, col);
            if (nCommentFocus != null && nCommentFocus.Value)
            {
                view.TemporaryExpandedCommentCell = new GrapeCity.Spreadsheet.WorksheetReference(sheet.AsWorksheet(), row, col);
            }
            else if (nCommentFocus == null)
            {
                view.TemporaryExpandedCommentCell = GrapeCity.Spreadsheet.WorksheetReference.Empty;
            }
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);

        HideIfMouseLeft();
    }

    /// <summary>
    /// Acts once per entry. If the cursor is still inside the form's bounds, nothing changes.
    /// Otherwise the entry flag clears and a hide is scheduled, unless AutoHide is off or the
    /// cursor is over the cell's screen rectangle.
    /// </summary>
    internal void HideIfMouseLeft()
    {
        if (_IsMouseEnter)
        {
            if (Bounds.Contains(MousePosition))
            {
                return;
            }
            _IsMouseEnter = false;
            if (AutoHide && !_position.Contains(System.Windows.Forms.Control.MousePosition))
            {
                ScheduleHide();
            }
        }
    }

    internal event EventHandler VisibilityChanged
    {
        add { _visibilityChanged += value; }
        remove { _visibilityChanged -= value; }
    }

    /// <summary>
    /// Syncs state with Visible, so Show and Hide settle the Showing and Hiding states. While the
    /// popup is visible it listens to the owner form's moves and resizes, which hide it at once.
    /// View must be set before showing, because View.Owner is read here.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);

        state = Visible ? PopupState.Shown : PopupState.Hidden;
        // Unless HasShown is set, every visibility change turns AutoHide back on, undoing a click
        // that pinned the popup.
        if (!HasShown)
        {
            AutoHide = true;
        }

        _IsMouseEnter = false;

        if(Visible)
        {
            _parentForm = View.Owner.FindForm();
            if (_parentForm != null)
            {
                _parentForm.LocationChanged += OnParentForm_LocationChanged;
                _parentForm.SizeChanged += OnParentForm_SizeChanged;
            }
        }
        else
        {
            if (_parentForm != null)
            {
                _parentForm.LocationChanged -= OnParentForm_LocationChanged;
                _parentForm.SizeChanged -= OnParentForm_SizeChanged;
            }
        }

        _visibilityChanged?.Invoke(this, e);
    }

    private void OnParentForm_SizeChanged(object sender, EventArgs e)
    {
        Hide();
    }

    private void OnParentForm_LocationChanged(object sender, EventArgs e)
    {
        Hide();
    }

    /// <summary>
    /// Repaints only for an auto-hiding popup whose cell is not the active cell; OnLostFocus does
    /// the same.
    /// </summary>
    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
        if (AutoHide && FollowView == false)
        {
            this.Refresh();
        }
    }

    protected override void OnLostFocus(EventArgs e)
    {
        base.OnLostFocus(e);
        if (AutoHide && FollowView == false)
        {
            this.Refresh();
        }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        KeepOpen();
    }

    /// <summary>
    /// On first entry, cancels a pending hide by returning to Shown and stopping the timer; the
    /// timer object is kept for reuse.
    /// </summary>
    internal void KeepOpen()
    {
        if (!_IsMouseEnter)
        {
            _IsMouseEnter = true;
            if (state == PopupState.Hiding)
            {
                state = PopupState.Shown;
                _timer?.Stop();
            }
        }
    }

    /// <summary>
    /// Stops and drops the timer and detaches the view before base close handling.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
        if (_timer != null)
        {
            _timer.Stop();
            _timer = null;
        }
        this.View = null;
        base.OnClosed(e);
    }

    /// <summary>
    /// Hides immediately. A pending show is cancelled by stopping the timer, and a call while
    /// already Hidden does nothing.
    /// </summary>
    internal void HidePopup()
    {
        if (state == PopupState.Hidden)
            return;

        if (state == PopupState.Showing)
            _timer?.Stop();

        Hide();
        state = PopupState.Hidden;
    }

    /// <summary>
    /// Starts or restarts the single shared timer with the hide delay; a call while Hiding or
    /// Hidden is ignored. Called during Showing, it turns the pending show into a pending hide.
    /// </summary>
    internal void ScheduleHide()
    {
        if (state == PopupState.Hiding || state == PopupState.Hidden)
            return;

        state = PopupState.Hiding;
        if (_timer == null)
        {
            _timer = new Timer();
            _timer.Tick += tip_Tick;
        }
        else
        {
            _timer.Stop();
        }

        _timer.Interval = this._delay;
        _timer.Start();
    }

    /// <summary>
    /// Same pattern with the show delay: ignored while Showing or Shown, and a pending hide is
    /// replaced by a pending show.
    /// </summary>
    internal void ScheduleShow()
    {
        if (state == PopupState.Showing || state == PopupState.Shown)
            return;

        state = PopupState.Showing;
        if (_timer == null)
        {
            _timer = new Timer();
            _timer.Tick += tip_Tick;
        }
        else
        {
            _timer.Stop();
        }

        _timer.Interval = this._visibleDelay;
        _timer.Start();
    }

    /// <summary>
    /// The timer keeps ticking after a Show or Hide. Because OnVisibleChanged then sets Shown or
    /// Hidden, the next tick reaches the default branch, which stops and drops the timer.
    /// </summary>
    void tip_Tick(object sender, EventArgs e)
    {
        switch (state)
        {
            case PopupState.Hiding:
                if (Visible)
                {
                    // A hide goes through only when the cursor is off the cell's screen rectangle
                    // and AutoHide is on; otherwise the popup stays and the timer is discarded.
                    if(!_position.Contains(System.Windows.Forms.Control.MousePosition)
                        && AutoHide == true)
                    {
                        Hide();
                    }
                    else
                    {
                        state = PopupState.Shown;
                        _timer.Stop();
                        _timer = null;
                    }

                    return;
                }
                break;
            case PopupState.Showing:
                if (!Visible)
                {
                    // The window is made visible through the native call before ShowOverOwner
                    // attaches the owner; focusOnShow then hands focus back to the spreadsheet
                    // control.
                    NativeMethods.ShowWindow(this.Handle, NativeMethods.Eight);  // SW_SHOWNA
                    ShowOverOwner();
                    if (focusOnShow)
                    {
                        View.Owner.Focus();
                    }
                    return;
                }
                break;
            default:
                _timer.Stop();
                _timer = null;
                break;
        }
    }

    /// <summary>
    /// Overridable hook that shows the form with View.Owner as its owner.
    /// </summary>
    private protected virtual void ShowOverOwner()
    {
        Show(View.Owner);
    }
}
