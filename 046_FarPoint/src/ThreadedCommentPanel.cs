/*
 * Shows one cell's threaded comment inside a CellPopupForm. A header view is docked at the top of
 * this control and an input box at the bottom, with a scrolling content panel between them. That
 * panel holds the root comment view and one view per reply. Populate must run after construction
 * to build the views; after that, the input and the views raise index-coded action events, and
 * OnCommandExecuted brings the views in line with each executed comment command. The panel keeps
 * selection, edit, active and hover state in shared fields and pushes lock, active and hover flags
 * to the views as a group. Scroll handlers show the header only while the content sits within
 * scrollThreshold pixels of the top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;

internal class ThreadedCommentPanel : UserControl
{
    /// <summary>
    /// Supplies the localized single-reply and multi-reply link texts that Populate reads.
    /// </summary>
    private readonly FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof(ThreadedCommentPanel));
    /// <summary>
    /// Scroll offset in pixels up to which the header stays visible. It is compared directly to
    /// VerticalScroll.Value, which is positive when scrolled, and in negated form to
    /// AutoScrollPosition.Y, which is negative when scrolled.
    /// </summary>
    private int scrollThreshold = 5;
    private ThreadedCommentView headerView;
    private ThreadedCommentView rootView;
    private ThreadedCommentInput input;
    /// <summary>
    /// Null until a thread exists. OnPostRequested sets it once a new thread is created, and Edit
    /// or Resolve notifications replace it.
    /// </summary>
    private ICommentThreaded comment;
    private IWorkbook workbook;
    private ToolStripRenderer renderer;
    /// <summary>
    /// True when the panel was opened to start a new thread. Reply views and the header then start
    /// locked, and the cancel code hides the popup instead of resetting the thread.
    /// </summary>
    private bool isNew;
    private Panel hiddenLinkPanel;
    private Label moreRepliesLabel;
    private int reserved;
    private string oneMoreReplyText;
    private string moreRepliesFormat;
    /// <summary>
    /// Created lazily by the first AddReplyView, so it stays null for a thread without replies, and
    /// every reader checks for null. Entries follow their child order in contentPanel. Top-docked
    /// controls stack from the highest child index downward, so entry 0 is the bottom-most reply
    /// and the last entry sits directly below the root view.
    /// </summary>
    private List<ThreadedCommentView> replyViews;
    /// <summary>
    /// Set by view action code 0 while a view's editor is open, and cleared by codes 2 and 3. While
    /// it is set, arrow keys are passed on and Edit notifications leave this view's text alone.
    /// </summary>
    private ThreadedCommentView editingView;
    /// <summary>
    /// The highlighted view used for arrow and Tab navigation. ClearSelection resets its highlight
    /// and focus flags.
    /// </summary>
    private ThreadedCommentView selectedView;
    /// <summary>
    /// Set by action code 12 or while editing. While it is non-null, ProcessNavigationKey declines
    /// arrow keys.
    /// </summary>
    private ThreadedCommentView activeView;
    /// <summary>
    /// Collapses enter and leave events from many child controls into one KeepOpen call and one
    /// HideIfMouseLeft call on the popup.
    /// </summary>
    private bool isMouseInside;
    private System.ComponentModel.IContainer components;
    private ScrollablePanel contentPanel;

    public ThreadedCommentPanel()
    {
        InitializeComponent();
    }

    internal IWorkbook Workbook
    {
        get { return workbook; }
    }

    /// <summary>
    /// Chains to the parameterless constructor so contentPanel exists, but builds no views;
    /// Populate must be called next. Until the control is parented to a CellPopupForm, Row and
    /// Column read 0.
    /// </summary>
    public ThreadedCommentPanel(IWorkbook workbook, ICommentThreaded comment, ToolStripRenderer renderer, bool isNew = false)
        : this()
    {
        this.isNew = isNew;
        this.renderer = renderer;
        this.comment = comment;
        this.workbook = workbook;
    }

    /// <summary>
    /// Cell coordinates come from the hosting popup. With no popup parent, Row and Column both fall
    /// back to 0, so addresses and commands built then refer to row 0, column 0.
    /// </summary>
    private int Row
    {
        get
        {
            if (Popup == null)
                return 0;
            return Popup.Row;
        }
    }

    private int Column
    {
        get
        {
            if (Popup == null)
                return 0;
            return Popup.Column;
        }
    }

    /// <summary>
    /// Only the direct parent is checked. When the parent is anything other than a CellPopupForm
    /// this returns null, and every popup call in the panel is skipped.
    /// </summary>
    private CellPopupForm Popup
    {
        get
        {
            CellPopupForm popup = Parent as CellPopupForm;
            if (popup is not null)
                return popup;
            return null;
        }
    }

    /// <summary>
    /// Re-shows collapsed replies through RefreshLayout. It unlocks the views only for an existing
    /// thread with no open editor and an empty input. If the input's buttons are showing with an
    /// empty box, the unused draft is cancelled; otherwise the root view is highlighted and becomes
    /// the keyboard selection.
    /// </summary>
    private void OnMoreRepliesClick(object sender, EventArgs e)
    {
        RefreshLayout();
        if (!isNew && editingView is null)
        {
            if (string.IsNullOrEmpty(input?.Text))
            {
                SetLocked(false);
            }
        }

        ExpandPopup();
        if (input is not null && input.ButtonsVisible)
        {
            if (string.IsNullOrEmpty(input.Text))
            {
                input.CancelComment();
                rootView.FocusDateLabel();
            }
        }
        else
        {
            rootView.IsHighlighted = true;
            rootView.FocusDateLabel();
            selectedView = rootView;
        }
        Popup?.Invalidate(true);
    }

    /// <summary>
    /// Builds the more-replies link panel and places it in contentPanel at the root view's child
    /// index, so rootView must already be in contentPanel when this runs. Mouse enter and leave on
    /// the panel feed the same hover tracking as the other children.
    /// </summary>
    private void InitializeHiddenLink()
    {
        this.hiddenLinkPanel = new Panel();
        this.moreRepliesLabel = new Label();
        hiddenLinkPanel.SuspendLayout();
        SuspendLayout();
        hiddenLinkPanel.Controls.Add(moreRepliesLabel);
        hiddenLinkPanel.Dock = DockStyle.Top;
        hiddenLinkPanel.Location = new Point(0, 0);
        hiddenLinkPanel.Name = "pnlHiddenLink";
        hiddenLinkPanel.AutoSize = true;
        hiddenLinkPanel.TabIndex = 4;
        moreRepliesLabel.AutoSize = true;
        moreRepliesLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
        moreRepliesLabel.ForeColor = Color.FromArgb(33, 115, 70);
        moreRepliesLabel.Location = new Point(42, 1);
        moreRepliesLabel.Margin = new Padding(0);
        moreRepliesLabel.Name = "lnkMoreReply";
        moreRepliesLabel.Size = new Size(80, 15);
        moreRepliesLabel.TabStop = false;
        contentPanel.Controls.Add(hiddenLinkPanel);
        // Taking the root's index pushes the root up by one. With top docking, the link then lands
        // just below the root view and above the replies.
        contentPanel.Controls.SetChildIndex(hiddenLinkPanel, contentPanel.Controls.GetChildIndex(this.rootView));
        moreRepliesLabel.Click += OnMoreRepliesClick;
        moreRepliesLabel.MouseEnter += OnLinkMouseEnter;
        moreRepliesLabel.MouseLeave += OnLinkMouseLeave;
        hiddenLinkPanel.MouseEnter += OnChildMouseEnter;
        hiddenLinkPanel.MouseLeave += OnChildMouseLeave;
        hiddenLinkPanel.ResumeLayout(false);
        hiddenLinkPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Loads the link texts, then creates the header and the input before the comment views. For a
    /// resolved thread the header is locked and the input hidden. With no thread yet, focus goes to
    /// the comment box. Scroll handlers are attached last, once contentPanel's content exists.
    /// </summary>
    internal void Populate()
    {
        this.oneMoreReplyText = resources.GetString("One_More_Reply");
        this.moreRepliesFormat = resources.GetString("Multi_More_Replies");
        var currentWorkbook = this.workbook;
        var currentComment = this.comment;

        CreateHeaderView();
        CreateInput();
        if (currentComment is not null)
        {
            CreateCommentViews(currentWorkbook, currentComment);
            if (currentComment.Resolved)
            {
                this.headerView.IsLocked = true;
                input.Hide();
            }
            // Starts keyboard focus on the root view so arrow navigation begins from the top
            // comment.
            ActiveControl = rootView;
        }
        else
        {
            input.FocusCommentBox();
        }
        AttachScrollHandlers();
    }

    private void CreateHeaderView()
    {
        this.SuspendLayout();
        // If the panel is not parented yet, Row and Column read 0 here; OnParentChanged later
        // calls UpdateAddress to rewrite the address. The header, the root and the replies are
        // each created with a different Marker value.
        this.headerView = new ThreadedCommentView(this.workbook, this.comment, this.renderer, Marker.Marker1, this.workbook.ActiveSheet.Cells[Row, Column].Address(false, false, this.workbook.WorkbookSet.CalculationEngine.ReferenceStyle, false, null), this.isNew);
        this.headerView.TabIndex = 0;
        // A new thread starts with the header locked until a first comment is posted.
        this.headerView.IsLocked = this.isNew;
        this.headerView.Dock = DockStyle.Top;
        this.headerView.ActionRequested += OnViewActionRequested;
        this.headerView.HoverStarted += OnChildMouseEnter;
        this.headerView.HoverEnded += OnChildMouseLeave;
        this.Controls.Add(headerView);

        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private void CreateInput()
    {
        SuspendLayout();
        // comment is null when starting a new thread. OnPostRequested rebinds the input once the
        // thread exists.
        input = new ThreadedCommentInput(comment, isNew);
        input.Dock = DockStyle.Bottom;
        input.TabIndex = 2;
        input.PostRequested += OnPostRequested;
        input.ActionRequested += OnInputActionRequested;
        // The input's focus events join the hover tracking, so typing in the box keeps the popup
        // open like pointer hover does.
        input.Entered += OnChildMouseEnter;
        input.Left += OnChildMouseLeave;
        // Size changes in the input only repaint the popup, through OnContentResized.
        input.LayoutChanged += OnContentResized;
        input.TabStop = true;
        Controls.Add(input);
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Routes the control's own enter and leave events through the child handlers, so one flag
    /// covers the whole panel.
    /// </summary>
    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        OnChildMouseEnter(this, e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        OnChildMouseLeave(this, e);
    }

    /// <summary>
    /// Reparenting into the popup is when Row and Column become known, so the header address is
    /// refreshed here.
    /// </summary>
    protected override void OnParentChanged(EventArgs e)
    {
        base.OnParentChanged(e);
        UpdateAddress();
    }

    /// <summary>
    /// Arrow keys and Escape go to ProcessNavigationKey first and reach the base handler only when
    /// it declines. Tab returns focus to the selected view when pressed from the header's menu or
    /// delete button; Shift+Tab does the same while the selected view itself holds focus. All other
    /// keys, and Tab cases that don't match, fall through to the base handler.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        var isForward = true;
        switch (keyData)
        {
            case Keys.Escape:
            case Keys.Left:
            case Keys.Up:
            case Keys.Right:
            case Keys.Down:
                if (ProcessNavigationKey(keyData))
                    return true;
                return base.ProcessCmdKey(ref msg, keyData);
            case Keys.Tab | Keys.Shift:
                isForward = false;
                break;
            case Keys.Tab:
                break;
            default:
                return base.ProcessCmdKey(ref msg, keyData);
        }

        if (isForward)
        {
            if (ActiveControl == headerView && (headerView.ActiveControl == headerView.menuButton || headerView.ActiveControl == headerView.deleteThreadButton) && selectedView is not null)
            {
                selectedView.IsHighlighted = true;
                selectedView.FocusDateLabel();
                return true;
            }
        }
        else if (ActiveControl == selectedView && selectedView.IsFocused)
        {
            selectedView.IsHighlighted = true;
            selectedView.FocusDateLabel();
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Does nothing without a popup parent, so the header keeps whatever address it got in
    /// CreateHeaderView.
    /// </summary>
    internal void UpdateAddress()
    {
        if (Popup is not null)
        {
            headerView?.SetAddress(this.workbook.ActiveSheet.Cells[Row, Column].Address(false, false, this.workbook.WorkbookSet.CalculationEngine.ReferenceStyle, false, null));
        }
    }

    /// <summary>
    /// Adds the root view first and then each reply through AddReplyView, inside one suspended
    /// layout on both contentPanel and this control, so they are laid out once. Called from
    /// Populate for an existing thread and from OnPostRequested right after a new thread is
    /// created; rootView stays null until then.
    /// </summary>
    private void CreateCommentViews(IWorkbook targetWorkbook, ICommentThreaded thread, bool initial = true)
    {
        contentPanel.SuspendLayout();
        SuspendLayout();
        rootView = new ThreadedCommentView(targetWorkbook, thread, renderer, Marker.Marker2, null, false);
        rootView.IsActive = true;
        rootView.ActionRequested += OnViewActionRequested;
        rootView.HoverStarted += OnChildMouseEnter;
        rootView.HoverEnded += OnChildMouseLeave;
        rootView.ContentResized += OnContentResized;
        rootView.Dock = DockStyle.Top;
        rootView.AutoSize = true;
        rootView.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        contentPanel.Controls.Add(rootView);
        // Count is the number of replies and is read once. For example, with 3 replies this adds
        // views for Replies[0], [1] and [2], each pushed to child index 0, so Replies[0] ends up
        // directly below the root.
        var count = thread.Count;
        for (int index = 0, total = count; index < total; index++)
        {
            AddReplyView(thread.Replies[index]);
        }
        contentPanel.ResumeLayout(false);
        contentPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Greys the link when disabled and restores the normal green otherwise.
    /// </summary>
    private void SetLinkDisabled(bool disabled)
    {
        if (disabled)
        {
            moreRepliesLabel.ForeColor = Color.FromArgb(113, 112, 112);
        }
        else
        {
            moreRepliesLabel.ForeColor = Color.FromArgb(33, 115, 70);
        }
    }

    private void AttachScrollHandlers()
    {
        contentPanel.MouseWheel += OnContentMouseWheel;
        contentPanel.Scroll += OnContentScroll;
        contentPanel.ScrollPositionChanged += OnScrollPositionChanged;
    }

    /// <summary>
    /// VerticalScroll.Value is the positive offset from the top. With a threshold of 5, a value of
    /// 5 still shows the header and 6 hides it.
    /// </summary>
    private void OnScrollPositionChanged(object sender, EventArgs e)
    {
        headerView?.SetHeaderVisible(contentPanel.VerticalScroll.Value <= scrollThreshold);
    }

    /// <summary>
    /// The link colour changes on hover only for an unresolved thread; a resolved thread keeps the
    /// colour set elsewhere.
    /// </summary>
    private void OnLinkMouseLeave(object sender, EventArgs e)
    {
        if (!comment.Resolved)
            moreRepliesLabel.ForeColor = Color.FromArgb(33, 115, 70);
    }

    private void OnLinkMouseEnter(object sender, EventArgs e)
    {
        if (!comment.Resolved)
            moreRepliesLabel.ForeColor = Color.FromArgb(0, 75, 28);
    }

    /// <summary>
    /// Handles index codes raised by the input. Code 0 expands the popup, but only for an existing
    /// thread. Code 1 locks the views, drops the selection and calls ExpandPopup(null). Code 2
    /// takes the first path that applies: resume an open editor, close a new-thread popup, unlock
    /// an existing thread, or hide and fully reset. Every code, handled or not, ends with a popup
    /// repaint.
    /// </summary>
    private void OnInputActionRequested(object sender, EventArgs e)
    {
        var args = e as IndexEventArgs;
        if (args is not null)
        {
            var action = args.Index;
            switch (action)
            {
                case 0:
                    activeView = null;
                    if (comment is not null)
                    {
                        RefreshLayout();
                        input.ActivateComment(true);
                        ExpandPopup();
                    }
                    break;
                case 1:
                    activeView = null;
                    SetLocked(true);
                    ClearSelection();
                    ExpandPopup(null);
                    break;
                case 2:
                    if (editingView is not null)
                    {
                        editingView.ActivateEditor();
                        editingView.PerformLayout();
                        contentPanel.EnsureControlVisible(editingView);
                    }
                    else if (isNew)
                    {
                        if (Popup is not null)
                        {
                            Popup.HidePopup();
                            Popup.View.ActivateCommentingSheet();
                        }
                    }
                    else if (comment is not null)
                    {
                        SetLocked(false);
                        ClearSelection();
                        if (Popup is not null)
                        {
                            Popup.View.ResetCommentState(false, false, true);
                        }
                    }
                    else
                    {
                        if (Popup is not null)
                        {
                            Popup.HidePopup();
                            Popup.View.ResetCommentState(true, true, true);
                        }
                    }

                    if (Popup is not null)
                        Popup.HasShown = false;
                    break;
            }
            Popup?.Invalidate(false);
        }
    }

    /// <summary>
    /// An index of -1 appends: the view gets child index 0 and list index 0, which stacks it below
    /// all existing replies. Any other index inserts at the same position in both contentPanel's
    /// children and replyViews. OnCommandExecuted passes the complement of a failed BinarySearch
    /// here, so a search result of -3 inserts at 2. New views start locked when the thread is new
    /// and are kept out of the tab order.
    /// </summary>
    private ThreadedCommentView AddReplyView(ICommentThreaded reply, int index = -1)
    {
        var append = index == -1;
        var view = new ThreadedCommentView(workbook, reply, renderer, Marker.Marker3, null, false){Dock = DockStyle.Top, IsActive = true, IsLocked = isNew, TabStop = false};
        view.ActionRequested += OnViewActionRequested;
        view.HoverStarted += OnChildMouseEnter;
        view.HoverEnded += OnChildMouseLeave;
        view.ContentResized += OnContentResized;
        this.contentPanel.Controls.Add(view);
        var views = this.replyViews;
        if (views is null)
            views = this.replyViews = new List<ThreadedCommentView>();
        if (append)
        {
            contentPanel.Controls.SetChildIndex(view, 0);
            views.Insert(0, view);
        }
        else
        {
            contentPanel.Controls.SetChildIndex(view, index);
            views.Insert(index, view);
        }
        return view;
    }

    /// <summary>
    /// Sends the posted text as a command through the spreadsheet's undo manager. With an existing
    /// thread, the text goes as a reply and no view is created here. Without a thread, the command
    /// creates one. Only on success is the thread read back from the cell, its views built, and the
    /// header and input rebound to it, so later posts take the reply branch.
    /// </summary>
    private void OnPostRequested(object sender, EventArgs e)
    {
        var args = e as TextEventArgs;
        if (args is not null)
        {
            if (comment != null)
            {
                var replyCommand = new ThreadedCommentCommand((Worksheet)workbook.ActiveSheet, Row, Column, args.Text);
                ((SpreadWorkbookImpl)workbook).spreadControl.UndoManager.Execute(replyCommand);
            }
            else
            {
                var threadCommand = new ThreadedCommentCommand((Worksheet)workbook.ActiveSheet, Row, Column, args.Text);
                if (((SpreadWorkbookImpl)workbook).spreadControl.UndoManager.Execute(threadCommand).Success)
                {
                    this.comment = this.workbook.ActiveSheet.Cells[Row, Column].CommentThreaded;
                    CreateCommentViews(this.workbook, this.comment, false);
                    headerView.Comment = comment;
                    input.Comment = comment;
                    input.SetCommentInProgress(false);
                    rootView.PerformLayout();
                }
            }
        }
        if (Popup is not null)
            Popup.HasShown = false;
    }

    /// <summary>
    /// Deactivates the header and root, locks the header and replies, and hides the input. Reply
    /// views keep their active flag.
    /// </summary>
    private void LockForResolved()
    {
        headerView.IsActive = false;
        rootView.IsActive = false;
        SetLocked(true);
        input?.Hide();
    }

    /// <summary>
    /// Reverses LockForResolved. input is used without a null check, so Populate must have run.
    /// </summary>
    private void UnlockForReopened()
    {
        headerView.IsActive = true;
        rootView.IsActive = true;
        PrepareReopen();
        SetLocked(false);
        input.Show();
    }

    /// <summary>
    /// Dispatches index codes raised by the header, root and reply views, with sender being the
    /// view that raised the code. Code 0 begins an edit, 2 and 3 end it, 4 and 5 call
    /// ExpandPopup(null) and repaint, 6 selects the sender, 7 clears hover on the other replies, 8
    /// hides the popup, 9 clears the selection, 10 and 11 set the popup's IsFlat to false and true,
    /// and 12 records the sender as active. Codes 1 and above 12 do nothing.
    /// </summary>
    private void OnViewActionRequested(object sender, EventArgs e)
    {
        var args = e as IndexEventArgs;
        if (args is not null)
        {
            var action = args.Index;
            switch (action)
            {
                case 0:
                    var editView = sender as ThreadedCommentView;
                    if (editView is not null)
                    {
                        // Edit requested from the header edits the root comment: the header is
                        // forced visible and rootView opens its editor, without entering the
                        // panel-wide edit state below.
                        if (editView == headerView)
                        {
                            headerView.SetHeaderVisible(true);
                            rootView.BeginEdit();
                        }
                        else
                        {
                            // Panel-wide edit state: other views are locked, the input is
                            // disabled, the edited view's buttons are scrolled into view and the
                            // popup stays expanded until code 2 or 3 arrives.
                            ClearSelection();
                            RefreshLayout();
                            editView.PerformLayout(editView, "Bounds");
                            this.editingView = this.activeView = editView;
                            input.IsAvailable = false;
                            SetLocked(true);
                            SetInputInProgress(true);
                            contentPanel.EnsureControlVisible(editView.buttonsPanel);
                            headerView.SetHeaderVisible(contentPanel.VerticalScroll.Value < scrollThreshold);
                            ExpandPopup();
                            input.Invalidate(true);
                        }
                    }
                    break;
                case 2:
                case 3:
                    // Undoes the state set by code 0. editingView is scrolled into view before it
                    // is cleared, so the view just edited stays visible.
                    input.IsAvailable = true;
                    SetLocked(false);
                    SetInputInProgress(false);
                    ClearSelection();
                    if (Popup is not null)
                    {
                        Popup.HasShown = false;
                        Popup.View.ResetCommentState(false, false, true);
                    }
                    contentPanel.EnsureControlVisible(editingView);
                    this.editingView = this.activeView = null;
                    headerView.SetHeaderVisible(contentPanel.VerticalScroll.Value < scrollThreshold);
                    break;
                case 4:
                case 5:
                    this.activeView = null;
                    ExpandPopup(null);
                    headerView?.Invalidate();
                    input?.Invalidate(true);
                    Popup?.Invalidate(true);
                    break;
                case 6:
                    this.activeView = null;
                    var selected = sender as ThreadedCommentView;
                    if (selected is not null)
                    {
                        ClearSelection();
                        selectedView = selected;
                        // Selecting a view unlocks the others only for an existing thread with no
                        // open editor and an empty input, so a draft in progress keeps them
                        // locked.
                        if (!isNew && editingView is null)
                        {
                            if (string.IsNullOrEmpty(input?.Text))
                            {
                                SetLocked(false);
                            }
                        }
                        RefreshLayout();
                        input?.ActivateComment(false);
                        ExpandPopup();
                        input?.Invalidate(true);
                        Popup?.Invalidate();
                    }
                    else
                    {
                        selectedView = null;
                    }
                    break;
                case 7:
                    var hovered = sender as ThreadedCommentView;
                    if (hovered is not null)
                    {
                        ClearOtherHovers(hovered);
                    }
                    break;
                case 8:
                    Popup?.HidePopup();
                    break;
                case 9:
                    this.activeView = null;
                    ClearSelection();
                    break;
                case 10:
                    if (Popup is not null)
                    {
                        Popup.IsFlat = false;
                        Popup.Invalidate(false);
                    }
                    break;
                case 11:
                    if (Popup is not null)
                    {
                        Popup.IsFlat = true;
                        Popup.Invalidate(false);
                    }
                    break;
                case 12:
                    var active = sender as ThreadedCommentView;
                    if (active is not null)
                    {
                        this.activeView = active;
                        // Uses the same inclusive threshold test as the scroll-position handler.
                        headerView?.SetHeaderVisible(contentPanel.VerticalScroll.Value <= scrollThreshold);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// expand is passed straight to ExpandComment: true by default, and null from input code 1 and
    /// view codes 4 and 5. AutoHide is switched off first in every case.
    /// </summary>
    private void ExpandPopup(bool? expand = true)
    {
        if (Popup is not null)
        {
            Popup.AutoHide = false;
            Popup.ExpandComment(expand);
        }
    }

    /// <summary>
    /// Only the first enter after the pointer was outside asks the popup to stay open.
    /// </summary>
    private void OnChildMouseEnter(object sender, EventArgs e)
    {
        if (!isMouseInside)
        {
            isMouseInside = true;
            Popup?.KeepOpen();
        }
    }

    /// <summary>
    /// A leave from one child often fires while the pointer moves onto another child. The flag is
    /// therefore cleared only when the cursor is outside this control's screen rectangle; then
    /// hover is cleared on every view and the popup may hide.
    /// </summary>
    private void OnChildMouseLeave(object sender, EventArgs e)
    {
        if (isMouseInside)
        {
            if (!RectangleToScreen(ClientRectangle).Contains(MousePosition))
            {
                isMouseInside = false;
                ClearHover();
                Popup?.HideIfMouseLeft();
            }
        }
    }

    /// <summary>
    /// Returns true when the key is consumed. With a root view, keys are declined while a view is
    /// active or being edited or while the input shows its buttons; otherwise every key that gets
    /// here is consumed, even if the selection does not move. Without a root view, only Escape is
    /// handled.
    /// </summary>
    private bool ProcessNavigationKey(Keys key)
    {
        var noRoot = rootView is null;
        if (noRoot is false)
        {
            if (activeView is not null || editingView is not null || input is not null && input.ButtonsVisible)
            {
                return false;
            }

            var isUp = false;
            switch (key)
            {
                case Keys.Escape:
                    Popup?.HidePopup();
                    break;

                case Keys.Left:
                    OnNavigateLeft();
                    if (selectedView is not null)
                    {
                        selectedView.IsHighlighted = false;
                        selectedView = null;
                    }
                    break;

                case Keys.Up:
                    isUp = true;
                    break;

                case Keys.Right:
                case Keys.Down:
                    break;

                default:
                    break;
            }

            // Right moves like Down. Down from the root goes to the last list entry, the reply
            // directly below the root. Among the replies, Up raises the list index, Down lowers
            // it, and Up from the last entry returns to the root. Example with three replies: at
            // index 1, Down selects index 0; Down again gives -1, which is out of range, so the
            // selection stays.
            if (key == Keys.Up || key == Keys.Down || key == Keys.Right)
            {
                var current = selectedView;
                if (this.replyViews is not null)
                {
                    if (current == rootView)
                    {
                        if (!isUp && this.replyViews.Count > 0)
                        {
                            this.rootView.IsHighlighted = false;
                            this.replyViews[this.replyViews.Count - 1].IsHighlighted = true;
                            this.selectedView = this.replyViews[this.replyViews.Count - 1];
                            this.contentPanel.EnsureControlVisible(selectedView);
                        }
                    }
                    else
                    {
                        // BinarySearch relies on replyViews being ordered by
                        // ThreadedCommentComparer. A negative result leaves the selection
                        // unchanged.
                        var index = replyViews.BinarySearch(current, new ThreadedCommentComparer());
                        if (index >= 0)
                        {
                            var count = replyViews.Count;
                            if (isUp)
                            {
                                if (index == count - 1)
                                {
                                    current.IsHighlighted = false;
                                    this.rootView.IsHighlighted = true;
                                    this.selectedView = rootView;
                                    this.contentPanel.EnsureControlVisible(selectedView);
                                    return true;
                                }

                                index++;
                            }
                            else
                            {
                                index--;
                            }

                            if (index >= 0 && index < count)
                            {
                                current.IsHighlighted = false;
                                this.replyViews[index].IsHighlighted = true;
                                this.selectedView = this.replyViews[index];
                                this.contentPanel.EnsureControlVisible(selectedView);
                            }
                        }
                    }
                }
            }

            return true;
        }
        if (key == Keys.Escape)
        {
            Popup?.HidePopup();
            return true;
        }
        return false;
    }

    private void OnContentResized(object sender, EventArgs e)
    {
        Popup?.Invalidate(false);
    }

    /// <summary>
    /// headerView is used without a check, so CreateHeaderView must have run. The other views and
    /// the input are skipped when absent.
    /// </summary>
    private void ClearHover()
    {
        headerView.IsHovered = false;
        if (rootView is not null)
            rootView.IsHovered = false;
        if (replyViews is not null)
        {
            var index = 0;
            var count = replyViews.Count;
            while (index < count)
            {
                replyViews[index].IsHovered = false;
                index++;
            }
        }
        if (input is not null)
            input.IsHovered = false;
    }

    /// <summary>
    /// Resolved threads get a light grey background, others white; comment must be non-null.
    /// </summary>
    private void UpdateBackColor()
    {
        BackColor = comment.Resolved ? Color.FromArgb(245, 245, 245) : Color.White;
    }

    /// <summary>
    /// Hides and deactivates every reply view and sets the link text from comment.Count. Exactly 1
    /// uses the single-reply text; any other count, including 0, is formatted into the multi-reply
    /// pattern, so 4 fills in 4. moreRepliesLabel must already exist.
    /// </summary>
    private void CollapseReplies()
    {
        if (replyViews is not null)
        {
            var index = 0;
            var total = replyViews.Count;
            while (index < total)
            {
                replyViews[index].Hide();
                replyViews[index].IsActive = false;
                index++;
            }
        }
        var count = comment.Count;
        moreRepliesLabel.Text = count == 1
            ? oneMoreReplyText
            : string.Format(moreRepliesFormat, count);
    }

    private void PrepareReopen()
    {
    }

    /// <summary>
    /// Shows every reply view and hides the link in two layout passes. The first lays out
    /// contentPanel, this control and the popup with the replies visible. The second has the root
    /// and each reply lay themselves out again before the outer layout is rerun. Redraw on the
    /// popup window is off for the whole sequence; at the end it is repainted, repositioned and
    /// scheduled to show.
    /// </summary>
    internal void RefreshLayout()
    {
        if (Popup is not null)
        {
            // A WM_SETREDRAW wParam of 0 stops painting; the matching call near the end passes 1
            // to allow it again.
            NativeMethods2.SendMessage(Popup.Handle, NativeMethods2.WindowMessage.SetRedraw, IntPtr.Zero, IntPtr.Zero);
            Popup.SuspendLayout();
            Popup.ScheduleHide();
        }

        contentPanel.SuspendLayout();
        SuspendLayout();
        SetViewsActive(true);

        if (replyViews is not null)
        {
            var index = 0;
            var count = replyViews.Count;
            while (index < count)
            {
                replyViews[index].Show();
                index++;
            }
        }

        hiddenLinkPanel?.Hide();
        contentPanel.ResumeLayout(false);
        contentPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
        Popup?.ResumeLayout(false);
        Popup?.PerformLayout();

        contentPanel.SuspendLayout();
        SuspendLayout();
        Popup?.SuspendLayout();
        rootView?.PerformLayout();
        if (replyViews is not null)
        {
            foreach (var view in replyViews)
            {
                view.PerformLayout();
            }
        }
        contentPanel.ResumeLayout(false);
        contentPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
        if (Popup is not null)
        {
            NativeMethods2.SendMessage(Popup.Handle, NativeMethods2.WindowMessage.SetRedraw, new IntPtr(1), IntPtr.Zero);
            Popup.ResumeLayout(false);
            Popup.PerformLayout();
            Popup.Invalidate(true);

            Popup.PositionPopup(false);
            Popup.ScheduleShow();
        }
    }

    private void OnNavigateLeft()
    {
    }

    /// <summary>
    /// With reset true, the input draft is cleared and focus is dropped. In every case the header
    /// is shown, the selection cleared, the address refreshed and the content scrolled back to the
    /// top, which matches the header being visible.
    /// </summary>
    internal void CancelCompose(bool reset)
    {
        if (reset)
        {
            input?.ResetComment(false);
            ActiveControl = null;
        }
        headerView?.SetHeaderVisible(true);
        ClearSelection();
        UpdateAddress();
        contentPanel.AutoScrollPosition = new Point(0, 0);
    }

    /// <summary>
    /// Covers the root and the replies; the header's active flag is set only by the resolve and
    /// reopen paths.
    /// </summary>
    private void SetViewsActive(bool active = true)
    {
        if (rootView is not null)
        {
            rootView.IsActive = active;
        }
        if (replyViews is not null)
        {
            foreach (var view in replyViews)
            {
                view.IsActive = active;
            }
        }
    }

    /// <summary>
    /// Clears both the highlight and the focus flag so the view draws as unselected before the
    /// reference is dropped.
    /// </summary>
    private void ClearSelection()
    {
        if (selectedView is not null)
        {
            this.selectedView.IsHighlighted = false;
            this.selectedView.IsFocused = false;
            this.selectedView = null;
        }
    }

    /// <summary>
    /// Only reply views are cleared; the header and root keep their hover state.
    /// </summary>
    private void ClearOtherHovers(ThreadedCommentView hovered)
    {
        if (replyViews is not null)
        {
            foreach (var view in replyViews)
            {
                if (view != hovered)
                {
                    view.SetHovered(false);
                }
            }
        }
    }

    /// <summary>
    /// Applies to the header and the replies but not to the root view.
    /// </summary>
    private void SetButtonsVisible(bool visible)
    {
        headerView.SetButtonsVisible(visible);
        if (replyViews is not null)
        {
            foreach (var view in replyViews)
            {
                view.SetButtonsVisible(visible);
            }
        }
    }

    /// <summary>
    /// Applies to the header and the replies; the root view's lock flag is not changed here.
    /// </summary>
    private void SetLocked(bool locked)
    {
        this.headerView.IsLocked = locked;
        if (replyViews is not null)
        {
            foreach (var view in replyViews)
            {
                view.IsLocked = locked;
            }
        }
    }

    private void SetInputInProgress(bool inProgress)
    {
        input.SetCommentInProgress(inProgress);
    }

    /// <summary>
    /// A negative Delta means the wheel is scrolling down. After the header decision, replies
    /// within the visible area are repainted and the panel is refreshed if the input overlaps it.
    /// </summary>
    private void OnContentMouseWheel(object sender, MouseEventArgs e)
    {
        var scrollable = sender as ScrollableControl;
        if (scrollable is not null)
        {
            var scrollingDown = e.Delta < 0;
            var headerVisible = GetHeaderVisibility(scrollingDown, scrollable.AutoScrollPosition.Y);
            if (headerVisible.HasValue)
            {
                headerView?.SetHeaderVisible(headerVisible.Value);
            }
            InvalidateVisibleReplies();
            RefreshIfInputVisible();
        }
    }

    /// <summary>
    /// position is AutoScrollPosition.Y, which is negative when scrolled. With a threshold of 5:
    /// scrolling down at -8 gives false (hide); scrolling up at -3 gives true (show); scrolling
    /// down at -2 gives null, so the header is left as it is.
    /// </summary>
    private bool? GetHeaderVisibility(bool scrollingDown, int position)
    {
        if (scrollingDown && position <= -scrollThreshold)
        {
            return false;
        }
        if (!scrollingDown && position >= -scrollThreshold)
        {
            return true;
        }
        return null;
    }

    /// <summary>
    /// Only actual vertical moves update the header and repaint. On every scroll event, horizontal
    /// ones included, the header's remembered focused control is cleared and repainted.
    /// </summary>
    private void OnContentScroll(object sender, ScrollEventArgs e)
    {
        var header = headerView;

        var newValue = e.NewValue;
        var oldValue = e.OldValue;
        if (newValue != oldValue && e.ScrollOrientation == ScrollOrientation.VerticalScroll)
        {
            header?.SetHeaderVisible(newValue <= scrollThreshold);
            InvalidateVisibleReplies();
            RefreshIfInputVisible();
        }
        if (header is not null)
        {
            Control focused;
            if ((focused = header.focusedControl) is not null)
            {
                header.focusedControl = null;
                focused.Invalidate();
            }
        }
    }

    /// <summary>
    /// Refreshes contentPanel synchronously only when its screen area intersects the rectangle
    /// computed for the input.
    /// </summary>
    private void RefreshIfInputVisible()
    {
        if (this.input is not null)
        {
            var panelBounds = contentPanel.RectangleToScreen(contentPanel.ClientRectangle);
            if (panelBounds.IntersectsWith(this.RectangleToScreen(input.ClientRectangle)))
            {
                this.contentPanel.Refresh();
            }
        }
    }

    /// <summary>
    /// Passes contentPanel's screen bounds to each reply, and each view decides for itself whether
    /// to repaint.
    /// </summary>
    private void InvalidateVisibleReplies()
    {
        var bounds = contentPanel.RectangleToScreen(contentPanel.ClientRectangle);
        if (replyViews is not null)
        {
            var index = 0;
            var count = replyViews.Count;
            while (index < count)
            {
                replyViews[index].InvalidateIfContains(bounds);
                index++;
            }
        }
    }

    /// <summary>
    /// Turning auto-scroll off puts the header back: GetHeaderVisibility(false, 0) tests 0 &gt;=
    /// -5, which yields true.
    /// </summary>
    internal void SetAutoScroll(bool autoScroll)
    {
        this.contentPanel.AutoScroll = autoScroll;
        if (!autoScroll)
        {
            var headerVisible = GetHeaderVisibility(false, 0);
            if (headerVisible.HasValue)
            {
                headerView.SetHeaderVisible(headerVisible.Value);
            }
        }
    }

    /// <summary>
    /// Null unless a view's editor is open.
    /// </summary>
    internal ICommentThreaded EditingComment
    {
        get
        {
            if (editingView is null)
            {
                return null;
            }
            return editingView.Comment;
        }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true when the input has text, or when no thread
    /// exists yet and the input's buttons are showing even with an empty box. It is false when
    /// there is no input.
    /// </summary>
    internal bool HasContent
    {
        get
        {
            return input is not null && (comment is null && input.ButtonsVisible || !string.IsNullOrEmpty(input.Text));
        }
    }

    /// <summary>
    /// Prefers an open editor, then the confirmation prompt when confirm is true, and otherwise
    /// focuses the comment box.
    /// </summary>
    internal void ActivateEditor(bool confirm = false)
    {
        if (this.editingView is not null)
        {
            editingView.ActivateEditor();
        }
        else if (confirm)
        {
            input?.ShowConfirmation();
        }
        else
        {
            input?.FocusCommentBox();
        }
    }

    /// <summary>
    /// Brings the views in line with a command's result. probe wraps the changed comment and serves
    /// only as a search key for ThreadedCommentComparer, which must also order replyViews for
    /// BinarySearch. Edit and Resolve update views that match; Delete of the root closes and resets
    /// the popup, and Delete of a reply removes its view.
    /// </summary>
    internal void OnCommandExecuted(ThreadedCommandAction action, ICommentThreaded changed)
    {
        var probe = new ThreadedCommentView(changed);
        var comparer = new ThreadedCommentComparer();
        switch (action)
        {
            case ThreadedCommandAction.Add:
                var insertIndex = replyViews is not null ? this.replyViews.BinarySearch(probe, comparer) : -1;
                if (insertIndex < 0)
                {
                    // ~insertIndex turns a negative BinarySearch result into the insertion point,
                    // so -3 becomes 2. With no list yet, -1 becomes 0. A comment already present
                    // (non-negative result) is not added twice.
                    var added = AddReplyView(changed, ~insertIndex);
                    added.PerformLayout();
                }
                break;
            case ThreadedCommandAction.Edit:
                var rootCompare = comparer.Compare(this.rootView, probe);
                // A view with an open editor is skipped, so an edit the user is still typing is
                // not replaced by the new text.
                if (rootCompare == 0 && rootView != editingView)
                {
                    this.headerView.Comment = this.rootView.Comment = changed;
                    this.comment = changed;
                    this.rootView.CommentText = changed.Text();
                    return;
                }
                else
                {
                    var editIndex = replyViews is not null ? this.replyViews.BinarySearch(probe, comparer) : -1;
                    if (editIndex >= 0 && replyViews[editIndex] != editingView)
                    {
                        this.replyViews[editIndex].Comment = changed;
                        this.replyViews[editIndex].CommentText = changed.Text();
                        return;
                    }
                }
                break;
            case ThreadedCommandAction.Delete:
                var deleteCompare = comparer.Compare(this.rootView, probe);
                if (deleteCompare == 0)
                {
                    if (Popup is not null)
                    {
                        Popup.HidePopup();
                        Popup.View.ResetCommentState(true, true, true);
                    }
                }
                else
                {
                    var deleteIndex = this.replyViews is not null ? this.replyViews.BinarySearch(probe, comparer) : -1;
                    if (deleteIndex >= 0)
                    {
                        var removed = this.replyViews[deleteIndex];
                        this.replyViews.RemoveAt(deleteIndex);
                        // Disposing the view also removes it from contentPanel's children.
                        removed.Dispose();
                        this.rootView.FocusDateLabel();

                        // After removal, the entry now at deleteIndex is the next one in list
                        // order, and it is scrolled into view only if that index still exists.
                        // Without a scrollbar, the header is simply shown.
                        if (contentPanel.VerticalScroll.Visible)
                        {
                            if (this.replyViews.Count > deleteIndex)
                            {
                                contentPanel.ScrollControlIntoView(replyViews[deleteIndex]);
                            }
                        }
                        else
                        {
                            headerView.SetHeaderVisible(true);
                        }
                        InvalidateVisibleReplies();
                        return;
                    }
                }
                break;
            case ThreadedCommandAction.Resolve:
                var resolveCompare = comparer.Compare(this.rootView, probe);
                if (resolveCompare == 0)
                {
                    this.headerView.Comment = this.rootView.Comment = changed;
                    this.comment = changed;
                    headerView.RefreshMenu();

                    // The comment's new Resolved flag decides between locking and reopening the
                    // panel.
                    if (comment.Resolved)
                    {
                        LockForResolved();
                    }
                    else
                    {
                        UnlockForReopened();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Suspends or resumes layout on the header, the root, each reply and the input together. Calls
    /// must be paired, because SuspendLayout nests. ResumeLayout() also performs any layout that
    /// was deferred.
    /// </summary>
    internal void SetLayoutSuspended(bool suspended)
    {
        if (this.headerView is not null)
        {
            if (suspended)
            {
                this.headerView.SuspendLayout();
            }
            else
            {
                this.headerView.ResumeLayout();
            }
        }
        if (rootView is not null)
        {
            if (suspended)
                rootView.SuspendLayout();
            else
                rootView.ResumeLayout();
        }
        if (replyViews is not null && replyViews.Count > 0)
        {
            if (suspended)
            {
                var index = 0;
                var count = replyViews.Count;
                while (index < count)
                {
                    replyViews[index].SuspendLayout();
                    index++;
                }
            }
            else
            {
                var index = 0;
                var count = replyViews.Count;
                while (index < count)
                {
                    replyViews[index].ResumeLayout();
                    index++;
                }
            }
        }
        if (input is not null)
        {
            if (suspended)
                input.SuspendLayout();
            else
                input.ResumeLayout();
        }
    }

    /// <summary>
    /// Child views in Controls are disposed by the base class along with this control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates contentPanel, the fill-docked scrolling area that ends up between the header and the
    /// input. It sets this control to size itself to its content, with DPI scaling. Populate adds
    /// the header, input and comment views later.
    /// </summary>
    private void InitializeComponent()
    {
        this.contentPanel = new ScrollablePanel();
        contentPanel.SuspendLayout();

        contentPanel.AutoScroll = true;
        contentPanel.AutoSize = true;
        contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        contentPanel.Dock = DockStyle.Fill;
        contentPanel.Location = new Point(0, 0);
        contentPanel.Padding = new Padding(0, 0, 3, 0);
        contentPanel.Name = "pnlContentContainer";
        contentPanel.Size = new Size(0, 20);
        contentPanel.TabIndex = 1;

        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BackColor = Color.White;
        Controls.Add(contentPanel);
        Name = "ThreadedCommentPanel";
        Size = new Size(0, 20);
        contentPanel.ResumeLayout(false);
        contentPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
