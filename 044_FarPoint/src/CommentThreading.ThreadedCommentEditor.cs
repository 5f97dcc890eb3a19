/*
 * Shows a comment thread anchored on a cell of the RalraNo owner in an auto-hiding popup that
 * hosts a single ThreadedCommentPanel. ShowThread throws away any previous panel, builds a new
 * one, sizes the popup, sets the anchor and then binds the thread, so most other members only
 * forward to that panel and do nothing before the first ShowThread. While the popup is visible it
 * listens to the owner's LostFocus and hides itself when auto-hide is off and neither control
 * holds focus. The two icon bitmaps are loaded on first use and released in Dispose.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread;
using System.Drawing;

/// <summary>
/// A popup used to display a threaded comment on the RalraNo sheet.
/// </summary>
internal class ThreadedCommentPopup : AutoHidePopup
{
    internal const string ExclamationMarker = "!";
    internal const string QuoteMarker = "\"";
    internal const string HashMarker = "#";
    internal const string DollarMarker = "$";
    internal const string PercentMarker = "%";
    internal const int PrimaryColor = -14585018;
    internal const int SecondaryColor = -15836113;
    internal const int TertiaryColor = -3026479;

    private ThreadedCommentPanel threadedCommentControl;

    internal const string pinIcon = "FarPoint.Win.Spread.SpreadResources.ThreadedComment.resolve.ico";
    internal const string deleteIcon = "FarPoint.Win.Spread.SpreadResources.ThreadedComment.delete.ico";

    /// <summary>
    /// Keeps the panel's displayed cell address in step with the anchor; the null-conditional
    /// covers anchors set before ShowThread has created a panel.
    /// </summary>
    internal override int AnchorRow
    {
        get { return base.AnchorRow; }
        set
        {
            base.AnchorRow = value;
            threadedCommentControl?.RefreshAnchorAddress();
        }
    }

    internal override int AnchorColumn
    {
        get { return base.AnchorColumn; }
        set
        {
            base.AnchorColumn = value;
            threadedCommentControl?.RefreshAnchorAddress();
        }
    }

    Bitmap pin = null;
    Bitmap delete = null;
    Size calculatedMinimumSize;

    /// <summary>
    /// Loads the pin icon from a manifest resource of the assembly that defines RalraNo on first
    /// read, then returns the same cached bitmap, which Dispose releases.
    /// </summary>
    internal new Bitmap View
    {
        get
        {
            return pin ?? (pin = new Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream(
                ThreadedCommentPopup.pinIcon)));
        }
    }

    /// <summary>
    /// Same lazy load and caching as View, but for the delete icon.
    /// </summary>
    internal Bitmap IsPendingShow
    {
        get
        {
            return delete ?? (delete = new Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream(
                ThreadedCommentPopup.deleteIcon)));
        }
    }

    public ThreadedCommentPopup(int horizontalOffset, int verticalOffset) :
        base(horizontalOffset, verticalOffset)
    {

    }

    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        // The default state counts as hidden along with HidePending, so the LostFocus handler is
        // detached whenever the popup is not showing.
        bool isHidden = state == default(PopupState) || state == PopupState.HidePending;

        if (isHidden)
        {
            base.View.Owner.LostFocus -= _onSheetLostFocus;
            return;
        }
        base.View.Owner.LostFocus += _onSheetLostFocus;
    }

    void _onSheetLostFocus(object sender, EventArgs e)
    {
        bool isShowing = state == PopupState.ShowPending || state == PopupState.Shown;
        // The popup stays open when it holds focus itself, for example while a reply is typed;
        // closing on focus loss only applies when auto-hide is off.
        if (!AutoHideEnabled && isShowing && !ContainsFocus)
        {
            HidePopup();
        }
    }

    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            // A mouse activation or left click moves focus to the owner only if neither the owner
            // nor the popup has it; the message then always reaches the base handler.
            case 0x21: //WM_MOUSEACTIVATE
            case 0x201: //WM_LBUTTONDOWN
                {
                    RalraNo spread = base.View.Owner;
                    if (!spread.ContainsFocus && !ContainsFocus)
                    {
                        spread.Focus();
                    }
                }
                break;
        }
        base.WndProc(ref m);
    }

    protected override void OnClientSizeChanged(EventArgs e)
    {
        base.OnClientSizeChanged(e);

        if (threadedCommentControl != null)
        {
            // Once the auto-sized popup reaches its 400 px maximum height it cannot grow, so the
            // panel scrolls instead; below that it grows with its content.
            if (ClientSize.Height >= MaximumSize.Height)
            {
                threadedCommentControl.SetAutoScroll(true);
            }
            else
            {
                threadedCommentControl.SetAutoScroll(false);
            }
        }

        Invalidate(false);
    }

    internal void ShowThread(IWorkbook workbook, ICommentThreaded comment, int row, int col,
        ToolStripRenderer toolStripRenderer, bool hideButton = false)
    {
        // Layout stays suspended while the old panel is removed and disposed and the 290 px width
        // and the 80 to 400 px height range are applied, so all of it takes effect in one pass.
        SuspendLayout();
        focusOwnerOnShow = true;
        Controls.Clear();
        threadedCommentControl?.Dispose();
        Padding = new Padding(4);
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        MaximumSize = new Size(290, 400);
        MinimumSize = new Size(290, 80);
        Size = new Size(290, 100);
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        threadedCommentControl = new ThreadedCommentPanel(workbook, comment, toolStripRenderer, hideButton);
        threadedCommentControl.Dock = DockStyle.Fill;
        Controls.Add(threadedCommentControl);
        ResumeLayout(false);

        //Set the row and col values. This is done early before drawing the arrow properly.
        base.AnchorRow = row;
        // The base setters are used so RefreshAnchorAddress is not called on the new panel before
        // BindThread has run.
        base.AnchorColumn = col;

        //Finally set the control up
        threadedCommentControl.BindThread();
        PerformLayout();

    }

    /// <summary>
    /// Reads and writes only calculatedMinimumSize; base.MinimumSize is never called.
    /// </summary>
    public override Size MinimumSize
    {
        get
        {
            return calculatedMinimumSize;
        }
        set
        {
            calculatedMinimumSize = value;
        }
    }

    internal void UpdateEditor(bool value = false)
    {
        if (threadedCommentControl != null)
        {
            threadedCommentControl.ActivateEditor(value);
        }
    }

    internal ICommentThreaded BorderEnabled
    {
        get
        {
            if (threadedCommentControl == null)
                return null;
            return threadedCommentControl.ActiveComment;
        }
    }

    internal bool LayoutInitialized
    {
        get
        {
            // False when no panel exists yet; otherwise it reports whether the panel holds a
            // draft.
            return (threadedCommentControl != null && threadedCommentControl.HasDraft);
        }
    }

    internal void ExecuteCommand(ThreadedCommandAction action, ICommentThreaded comment)
    {
        threadedCommentControl?.ApplyThreadCommand(action, comment);
    }

    internal void ResetEditor()
    {
        threadedCommentControl?.RefreshLayout();
    }

    internal void SetEditorMode(bool value)
    {
        threadedCommentControl?.ResetView(value);
    }

    /// <summary>
    /// Dereferences the panel without a null check, so ShowThread must have run first; the panel's
    /// layout and its SuspendAll state are held while the base positions the popup.
    /// </summary>
    private protected override void ShowOverOwner()
    {
        threadedCommentControl.SuspendLayout();
        threadedCommentControl.SuspendAll(true);
        base.ShowOverOwner();
        threadedCommentControl.ResumeLayout();
        threadedCommentControl.SuspendAll(false);
    }

    /// <summary>
    /// Bitmaps that were never read are still null and are skipped.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (disposing)
        {
            if (pin != null)
                pin.Dispose();
            if (delete != null)
                delete.Dispose();
        }
    }
}
