/*
 * Hosts a threaded-comment panel in a popup anchored to a spreadsheet cell. LoadThread disposes
 * any previous panel, builds a new one for the given comment, binds the cell address, and
 * populates it; later Row or Column changes forward to the panel through UpdateAddress. The
 * forwarding members do nothing while no panel is loaded, except ShowOverOwner, so LoadThread must
 * run before the popup is shown. While shown, the popup subscribes to the owner spread's LostFocus
 * to hide itself and redirects mouse activation so focus lands on the spread. Two icon bitmaps are
 * created lazily on first access and disposed with the form.
 */
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using System;
using System.Drawing;
using System.Windows.Forms;

internal class ThreadedCommentContainer : CellPopupForm
{
    internal const string ExclamationMarkText = "!";
    internal const string DoubleQuoteText = "\"";
    internal const string NumberSignText = "#";
    internal const string DollarSignText = "$";
    internal const string PercentSignText = "%";
    internal const int ThreadAccentColor = -14585018;
    internal const int ThreadHeaderColor = -15836113;
    internal const int ThreadTextColor = -3026479;

    /// <summary>
    /// Win32 mouse-activation and left-button-down messages intercepted in WndProc.
    /// </summary>
    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int WM_LBUTTONDOWN = 0x0201;

    #region filed

    private ThreadedCommentPanel threadedCommentList;
    private Bitmap resolved;
    private Bitmap delete;
    private Size minSize;

    #endregion

    #region Constructors
    public ThreadedCommentContainer(int col, int row) : base(col, row) { }

    #endregion

    #region Properties
    /// <summary>
    /// Setting the row re-syncs the panel's address; without a panel only the base value changes.
    /// </summary>
    internal override int Row
    {
        get
        {
            return base.Row;
        }

        set
        {
            base.Row = value;
            if (threadedCommentList != null)
            {
                threadedCommentList.UpdateAddress();
            }
        }
    }

    internal override int Column
    {
        get
        {
            return base.Column;
        }

        set
        {
            base.Column = value;
            if (threadedCommentList != null)
            {
                threadedCommentList.UpdateAddress();
            }
        }
    }

    #endregion

    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        // On hiding, or before any popup state is set, the LostFocus handler is detached so a
        // hidden popup does not react to the spread.
        if (state == default(PopupState) || state == PopupState.Hiding)
        {
            base.View.Owner.LostFocus -= EditControl_LostFocusSpread;
            return;
        }
        base.View.Owner.LostFocus += EditControl_LostFocusSpread;
    }

    /// <summary>
    /// Hides the popup when the owner spread loses focus.
    /// </summary>
    private void EditControl_LostFocusSpread(object sender, EventArgs e)
    {
        // Hides only when AutoHide is off, the popup is showing or shown, and focus has not moved
        // into the popup itself.
        bool isOpen = state == PopupState.Showing || state == PopupState.Shown;
        if (!AutoHide && isOpen && !this.ContainsFocus)
        {
            HidePopup();
        }
    }

    protected override void WndProc(ref Message m)
    {
        RalraNo spread;
        switch (m.Msg)
        {
            case WM_MOUSEACTIVATE:
            case WM_LBUTTONDOWN:
                spread = base.View.Owner;
                // Runs before base processing; a click on the popup moves focus to the owner
                // spread only when neither the spread nor the popup already has it.
                if (!spread.ContainsFocus && !this.ContainsFocus)
                {
                    spread.Focus();
                }
                break;
        }
        base.WndProc(ref m);
    }


    protected override void OnClientSizeChanged(EventArgs e)
    {
        base.OnClientSizeChanged(e);

        //Set visible scroll bary.
        var threadedCommentListActive = this.threadedCommentList;
        if (threadedCommentListActive != null)
        {

            // The form auto-sizes up to MaximumSize (400 pixels high after LoadThread); once the
            // client height reaches it, the panel switches to scrolling instead of growing.
            if (this.ClientSize.Height >= this.MaximumSize.Height)
            {
                threadedCommentListActive.SetAutoScroll(true);
            }
            else
            {
                threadedCommentListActive.SetAutoScroll(false);
            }
        }


        //If ClientSize value is changed, the screen must be redrewn.
        Invalidate();
    }

    /// <summary>
    /// The previous thread panel is removed and disposed, so each call starts with a new panel.
    /// </summary>
    internal void LoadThread(IWorkbook wookbook, ICommentThreaded threadedComment, int row, int column, ToolStripRenderer render, bool move = false)
    {
        SuspendLayout();
        focusOnShow = true;
        // Old controls are removed before the old panel is disposed, so the form never holds a
        // disposed child.
        this.Controls.Clear();
        threadedCommentList?.Dispose();

        Padding = new Padding(4);
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        // Width is pinned to 290 by equal minimum and maximum; height may vary from 80 to 400 and
        // starts at 100.
        MaximumSize = new Size(290, 400);
        MinimumSize = new Size(290, 80);
        this.Size = new Size(290, 100);
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;

        threadedCommentList = new ThreadedCommentPanel(wookbook, threadedComment, render, move);
        threadedCommentList.Dock = DockStyle.Fill;
        this.Controls.Add(threadedCommentList);
        ResumeLayout(false);

        //bind address
        base.Row = row;
        base.Column = column;

        threadedCommentList.Populate();
        PerformLayout();
    }

    /// <summary>
    /// The value is only kept in minSize and returned; it is not passed to the base form.
    /// </summary>
    public override System.Drawing.Size MinimumSize
    {
        get
        {
            return this.minSize;
        }

        set
        {
            this.minSize = value;
        }
    }

    internal void UpdateThread(bool reset = false)
    {
        var listActive = this.threadedCommentList;
        if (listActive != null)
        {
            listActive.ActivateEditor(reset);
        }

    }

    /// <summary>
    /// Returns the comment the panel is editing, or null when no panel is loaded.
    /// </summary>
    internal new ICommentThreaded IsFlat
    {
        get
        {
            var listActive = this.threadedCommentList;
            if (listActive == null)
            { 
                return null;
            }
            return listActive.EditingComment;
        }

    }

    internal new bool HasShown
    {
        get
        {
            var listActive = this.threadedCommentList;
            // True only when a panel exists and reports content.
            return (listActive != null) && (listActive.HasContent);
        }

    }

    internal void ApplyCommand(ThreadedCommandAction action, ICommentThreaded commentthreaded)
    {
        if (threadedCommentList != null)
        {
            threadedCommentList.OnCommandExecuted(action, commentthreaded);
        }

    }

    internal void ClearEditor()
    {
        if (threadedCommentList != null)
        {
            threadedCommentList.RefreshLayout();
        }
    }

    internal void SetEditMode(bool cancel)
    {
        if (threadedCommentList != null)
        {
            threadedCommentList.CancelCompose(cancel);
        }
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        if (disposing)
        {
            if (resolved != null)
            {
                resolved.Dispose();
            }
            if (delete != null)
            {
                delete.Dispose();
            }
        }
    }


    /// <summary>
    /// Panel layout is suspended and flagged while the base positions the popup, then resumed; this
    /// dereferences the panel without a null check.
    /// </summary>
    private protected override void ShowOverOwner()
    {
        threadedCommentList.SuspendLayout();
        threadedCommentList.SetLayoutSuspended(true);
        base.ShowOverOwner();
        threadedCommentList.ResumeLayout();
        threadedCommentList.SetLayoutSuspended(false);
    }

    internal new Bitmap View
    {
        get
        {
            // Loaded once from an embedded resource of the assembly that defines RalraNo, cached
            // in resolved, and disposed in Dispose.
            return resolved ?? (resolved = new Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.ThreadedComment.resolve.ico")));
        }
    }

    internal new Bitmap IsPendingShow
    {
        get
        {
            return delete ?? (delete = new Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.ThreadedComment.delete.ico")));
        }
    }
}
