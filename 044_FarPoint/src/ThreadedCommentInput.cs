/*
 * Provides a comment entry box that starts a conversation when no thread is given and replies to
 * the thread otherwise; the Post and Cancel buttons show only while editing. Focus, clicks and
 * keys move it between idle and editing through BeginInput, SetEditing, CancelInput and
 * ResetInput. Each transition is reported to the host through ActionRequested with one of the
 * action codes. Line-count and size changes resize the layout rows, so the box grows to five lines
 * before it scrolls. Mouse movement across the control and its children is collapsed into single
 * PointerEntered and PointerLeft notifications.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class ThreadedCommentInput : System.Windows.Forms.UserControl
{
    private const int MaxVisibleLines = 5;
    private const int BorderHeight = 2;
    private const int ExtraHeight = 5;
    /// <summary>
    /// These are the codes sent through ActionRequested: a click in the button area, the start of a
    /// new input, and a reset of the input.
    /// </summary>
    private const int ActionAreaClicked = 0;
    private const int ActionInputStarted = 1;
    private const int ActionInputReset = 2;

    private FarPoint.MultilingualResourcesManager resources;
    /// <summary>
    /// Null means the box starts a new conversation. Otherwise it posts replies, and only then do
    /// Escape and losing focus while empty cancel the draft.
    /// </summary>
    internal GrapeCity.Spreadsheet.ICommentThreaded thread;
    private string placeholderText;
    private string postToolTip;
    private string cancelToolTip;
    private int lineHeight;
    /// <summary>
    /// While set, clicks in the text box are ignored and the placeholder says another comment is in
    /// progress.
    /// </summary>
    private bool anotherCommentInProgress;
    private bool hasFocus;
    private bool errorShown;
    /// <summary>
    /// Both flags stop PointerEntered from firing again while the pointer moves between the control
    /// and its children.
    /// </summary>
    private bool pointerInside;
    private bool pointerInsideChild;
    /// <summary>
    /// True while the button row is shown; it also selects the darker container border.
    /// </summary>
    private bool editing;
    private bool newComment;

    /// <summary>
    /// Posted carries the entered text, ActionRequested carries an action code, and Resized follows
    /// a size change of the text box.
    /// </summary>
    public event System.EventHandler Posted;
    public event System.EventHandler ActionRequested;
    public event System.EventHandler Resized;
    internal event System.EventHandler PointerEntered;
    internal event System.EventHandler PointerLeft;

    /// <summary>
    /// Setting it repaints the control and its children, so PanelComment_Paint adds or removes the
    /// dashed focus rectangle.
    /// </summary>
    internal bool HasFocus
    {
        get
        {
            return this.hasFocus;
        }
        set
        {
            this.hasFocus = value;
            base.Invalidate(true);
        }
    }
    /// <summary>
    /// IsNewComment starts as the opposite of inProgress. A box created while another comment is in
    /// progress therefore only reports resets when focused.
    /// </summary>
    public ThreadedCommentInput(GrapeCity.Spreadsheet.ICommentThreaded thread, bool inProgress = false)
    {
        this.anotherCommentInProgress = inProgress;
        IsNewComment = !this.anotherCommentInProgress;

        this.thread = thread;

        // The child controls must exist before events are attached and texts are localised.
        // lineHeight is read afterwards from the text box font and drives UpdateLayoutHeight.
        InitializeComponent();
        AttachEvents();

        resources = new FarPoint.MultilingualResourcesManager(typeof(ThreadedCommentInput));
        LocalizeTexts();
        // The text box stays out of the tab order until SetEditing turns editing on.
        this.txtComment.TabStop = false;
        this.lineHeight = this.txtComment.Font.Height;
    }

    public override string Text
    {
        get { return this.txtComment.Text; }
        set { this.txtComment.Text = value; }
    }

    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
    {
        switch (keyData)
        {
            case System.Windows.Forms.Keys.Escape:
                // Escape acts only for a reply box whose buttons are showing; otherwise normal key
                // handling continues.
                if (this.thread != null)
                {
                    if (this.tblButtons.Visible)
                    {
                        // Cancel gets focus first, so the text box loses focus while Cancel is
                        // focused and TxtComment_LostFocus does not cancel a second time.
                        this.btnCancel.Focus();
                        CancelInput();
                        return true;
                    }
                }
                break;
            // Ctrl+Enter posts in every mode. Returning true stops further handling of the key.
            case System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Enter:
                PostComment();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }
    protected override void OnGotFocus(System.EventArgs e)
    {
        base.OnGotFocus(e);
        HasFocus = true;
    }
    protected override void OnLostFocus(System.EventArgs e)
    {
        base.OnLostFocus(e);
        HasFocus = false;
    }

    private void LocalizeTexts()
    {
        // The error text comes from the resources of ThreadedCommentView; the other strings use
        // this control's own resources.
        lblError.Text = new FarPoint.MultilingualResourcesManager(typeof(ThreadedCommentView)).GetString("ConfirmPost_Text");
        // A null thread selects the new-conversation strings. Otherwise the placeholder depends on
        // whether another comment is in progress.
        if (this.thread == null)
        {
            this.placeholderText = this.resources.GetString("ThreadedCommentInput.StartAConversation");
            postToolTip = this.resources.GetString("ThreadedCommentInput.PostComment");
            this.cancelToolTip = this.resources.GetString("ThreadedCommentInput.CancelNewComment");
        }
        else
        {
            if (anotherCommentInProgress)
                placeholderText = this.resources.GetString("ThreadedCommentInput.AnotherCommentInProgress");
            else
                placeholderText = this.resources.GetString("ThreadedCommentInput.Reply");

            postToolTip = this.resources.GetString("ThreadedCommentInput.PostReply");
            this.cancelToolTip = this.resources.GetString("ThreadedCommentInput.CancelDraft");
        }

        this.labelTip.Text = this.resources.GetString("ThreadedCommentInput.LabelTip");

        this.lblPlaceHolderText.Text = this.placeholderText;
        toolTip.SetToolTip(this.btnPost, postToolTip);
        toolTip.SetToolTip(this.btnCancel, this.cancelToolTip);

        ShowPlaceholderIfEmpty();
    }

    /// <summary>
    /// Switches the placeholder when another comment starts or ends, without changing IsNewComment.
    /// The placeholder label is shown again only if the box is empty.
    /// </summary>
    internal void SetReplyMode(bool inProgress)
    {
        if (inProgress)
            this.placeholderText = this.resources.GetString("ThreadedCommentInput.AnotherCommentInProgress");
        else
        {
            if (this.thread == null)
                this.placeholderText = this.resources.GetString("ThreadedCommentInput.StartAConversation");
            else
                this.placeholderText = this.resources.GetString("ThreadedCommentInput.Reply");
        }
        this.anotherCommentInProgress = inProgress;
        this.lblPlaceHolderText.Text = this.placeholderText;

        this.txtComment.TabStop = false;
        ShowPlaceholderIfEmpty();
    }
    /// <summary>
    /// Returns true when the box is empty and the placeholder is now shown; TxtComment_LostFocus
    /// uses this to decide whether to cancel.
    /// </summary>
    private bool ShowPlaceholderIfEmpty()
    {
        if (this.txtComment.TextLength == 0)
        {
            this.lblPlaceHolderText.Show();
            return true;
        }
        return false;
    }

    private void AttachEvents()
    {
        this.txtComment.TextChanged += new System.EventHandler(TxtComment_TextChanged);
        this.txtComment.LineCountChanged += new System.EventHandler(TxtComment_LineCountChanged);
        this.txtComment.SizeChanged += new System.EventHandler(this.TxtComment_SizeChanged);
        this.txtComment.Click += new EventHandler(TxtComment_Click);
        this.txtComment.GotFocus += new EventHandler(TxtComment_GotFocus);
        this.txtComment.LostFocus += new EventHandler(TxtComment_LostFocus);

        this.btnPost.Click += new EventHandler(BtnPost_Click);
        this.btnCancel.Click += new EventHandler(BtnCancel_Click);

        this.panelCommentContainer.Click += new EventHandler(Container_Click);
        this.panelCommentContainer.Paint += new PaintEventHandler(this.PanelCommentContainer_Paint);

        this.lblPlaceHolderText.Click += new EventHandler(Container_Click);
        // The control and each child share the enter and leave handlers, because moving onto a
        // child raises MouseLeave on its parent.
        this.MouseEnter += new EventHandler(Control_MouseEnter);
        this.panelComment.MouseEnter += new EventHandler(Child_MouseEnter);
        this.panelCommentContainer.MouseEnter += new EventHandler(Child_MouseEnter);
        this.lblPlaceHolderText.MouseEnter += new EventHandler(Child_MouseEnter);
        this.txtComment.MouseEnter += new EventHandler(Child_MouseEnter);

        this.MouseLeave += new EventHandler(Control_MouseLeave);
        this.panelComment.MouseLeave += new EventHandler(Child_MouseLeave);
        this.panelCommentContainer.MouseLeave += new EventHandler(Child_MouseLeave);
        this.lblPlaceHolderText.MouseLeave += new EventHandler(Child_MouseLeave);
        this.txtComment.MouseLeave += new EventHandler(Child_MouseLeave);

        this.panelComment.Paint += new PaintEventHandler(PanelComment_Paint);

        this.panelComment.Click += new EventHandler(Actions_Click);
        this.tblButtons.Click += new EventHandler(Actions_Click);
    }
    private void PanelComment_Paint(object sender, PaintEventArgs e)
    {
        if (hasFocus)
        {
            Panel p = sender as Panel;
            int width = p.Width;
            int height = p.Height;
            // The dashed rectangle is inset 6 pixels at the sides and starts 7 pixels down. For a
            // 300 by 40 panel it spans x 6 to 293 and y 7 to 38.
            int margin = 6;
            int top = 7;
            // e.Graphics belongs to the framework and is not disposed here.
            Graphics g = e.Graphics;
            {
                using (SolidBrush rectBrush = new SolidBrush(Color.FromArgb(138, 136, 134)))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    float[] pattern = new float[] { 2f, 2f };
                    Pen rectPen = new Pen(rectBrush, 1);
                    rectPen.DashPattern = pattern;
                    g.DrawRectangle(rectPen, margin, top, width - 1 - 2 * margin, height - top - 2);
                }
            }
        }
    }
    /// <summary>
    /// Marks the error state, so the container border takes the error colour and the error label
    /// replaces the tip. Focus returns to the text with nothing selected.
    /// </summary>
    internal void ShowError()
    {
        errorShown = true;
        this.labelTip.Hide();
        lblError.Show();

        this.txtComment.Focus();
        this.txtComment.DeselectAll();
        this.panelCommentContainer.Invalidate(true);
    }

    internal void FocusInput()
    {
        this.txtComment.Focus();
    }
    internal bool IsPointerInside
    {
        get
        {
            return this.pointerInside;
        }
        set { this.pointerInside = value; }
    }
    private void Control_MouseEnter(object sender, System.EventArgs e)
    {
        // PointerEntered fires only on the first entry, until a real leave clears the flag.
        if (!this.pointerInside)
        {
            if (this.PointerEntered != null)
                this.PointerEntered(this,null);
            this.pointerInside = true;
        }
    }
    private void Control_MouseLeave(object sender, System.EventArgs e)
    {
        // MouseLeave also arrives when the pointer moves onto a child. The pointer's screen
        // position is therefore checked against the whole control before a leave is reported.
        if (!this.RectangleToScreen(ClientRectangle).Contains(Control.MousePosition))
        {
            if (this.PointerLeft != null)
                this.PointerLeft(this, null);
            this.pointerInside = false;
        }
    }
    private void Child_MouseEnter(object sender, System.EventArgs e)
    {
        if (!this.pointerInsideChild)
        {
            Control_MouseEnter(this, e);
            this.pointerInsideChild = true;
        }
    }
    private void Child_MouseLeave(object sender, System.EventArgs e)
    {
        // Leaving a child counts only when the pointer is also outside the comment container.
        if (!this.panelCommentContainer.RectangleToScreen(this.panelCommentContainer.ClientRectangle).Contains(Control.MousePosition))
        {
            Control_MouseLeave(this, e);
            this.pointerInsideChild = false;
        }
    }
    // We don't want to cancel when someone is click on the button on borders.
    private void Actions_Click(object sender, System.EventArgs e)
    {
        // A click that lands on the disabled Post button is swallowed; any other click in the
        // panel or button row reports ActionAreaClicked.
        if (!this.btnPost.Enabled)
        {
            if (this.btnPost.RectangleToScreen(this.btnPost.ClientRectangle).Contains(Control.MousePosition))
                return;
        }
        if (this.ActionRequested != null)
            this.ActionRequested(this, new IndexEventArgs(ActionAreaClicked));
    }
    private void BtnCancel_Click(object sender, System.EventArgs e)
    {
        this.CancelInput();
    }
    /// <summary>
    /// Returns the box to idle: the tip shows, the error clears, and the emptied text disables Post
    /// through TxtComment_TextChanged. The placeholder then shows and the buttons hide. Passing
    /// notify as false skips the reset report, as RestoreFocus does.
    /// </summary>
    internal void ResetInput(bool notify = true)
    {
        this.labelTip.Visible = true;
        this.errorShown = this.lblError.Visible = false;
        this.txtComment.Text = null;
        this.ShowPlaceholderIfEmpty();
        this.SetEditing(false);

        if (notify)
        {
            if (this.ActionRequested != null)
                this.ActionRequested(this, new IndexEventArgs(ActionInputReset));
        }
    }
    private void BtnPost_Click(object sender, System.EventArgs e)
    {
        PostComment();
    }

    private void PostComment()
    {
        string text = this.txtComment.Text;

        // Empty text is ignored. After posting, focus moves to Cancel before the reset, so the
        // text box's LostFocus handler sees Cancel focused and does not cancel again.
        if (!string.IsNullOrEmpty(text))
        {
            this.Posted(this, new CustomNameChangedEventArgs2(text));

            this.btnCancel.Focus();
            ResetInput();

            this.placeholderText = this.resources.GetString("ThreadedCommentInput.Reply");
        }
    }
    private void UpdateLayoutHeight()
    {
        // Height is the visible line count, capped at five with a vertical scroll bar beyond that,
        // times the line height. Border, extra space, padding, margin and any visible error label
        // are added. With a 15-pixel line and three lines: 45 + 2 + 5 + 3 + 5 = 60.
        int numberOfLines = txtComment.GetLineCount();
        if (numberOfLines > 5)
        {
            numberOfLines = 5;
            this.txtComment.ScrollBars = ScrollBars.Vertical;
            this.txtComment.ScrollToCaret();
        }
        else
            this.txtComment.ScrollBars = ScrollBars.None;

        int commentHeight = numberOfLines * lineHeight +
            2 + 5 + (this.panelComment.Padding.Top + this.panelComment.Padding.Bottom + this.panelComment.Margin.Bottom) +
            this.panelCommentContainer.Padding.Top + this.panelCommentContainer.Padding.Bottom +
            (lblError.Visible ? lblError.Height : 0);

        // The button row is 32 pixels scaled by AutoScaleFactor, for example 48 at a factor of
        // 1.5, and zero while the buttons are hidden.
        int buttonHeight = this.tblButtons.Visible ? (int)(32 * AutoScaleFactor.Height) : 0;
        this.tblMain.RowStyles[1].Height = buttonHeight;
        // The container is repainted only when the comment row height actually changes.
        if (this.tblMain.RowStyles[0].Height != commentHeight)
        {
            this.tblMain.RowStyles[0].Height = commentHeight;
            this.panelCommentContainer.Invalidate(false);
        }

        // Not setting the height of the user control saw it to the bottom.
        this.tblMain.Height = buttonHeight + commentHeight;
        this.Height = buttonHeight + commentHeight;
    }
    private void Container_Click(object sender, System.EventArgs e)
    {
        this.txtComment.Focus();
    }
    private void TxtComment_GotFocus(object sender, System.EventArgs e)
    {
        BeginInput();
    }

    private void TxtComment_Click(object sender, System.EventArgs e)
    {
        // Clicks do nothing while another comment is in progress. Otherwise they force editing on,
        // even for a box whose BeginInput only reports a reset.
        if (anotherCommentInProgress)
            return;

        if (!this.editing)
            BeginInput();
        SetEditing(true);
    }
    private void BeginInput()
    {
        // A new comment enters editing and reports ActionInputStarted; any other box only reports
        // ActionInputReset.
        if (IsNewComment)
        {
            this.SetEditing(true);

            if (this.ActionRequested != null)
                this.ActionRequested(this, new IndexEventArgs(ActionInputStarted));
        }
        else
            if (this.ActionRequested != null)
                this.ActionRequested(this, new IndexEventArgs(ActionInputReset));
    }

    private void SetEditing(bool enable)
    {
        // Only a real change swaps the placeholder and buttons, sets the tab stop when turning on,
        // and repaints the border. A repeated enable still hides the placeholder in case it was
        // shown again.
        if (editing != enable)
        {
            if (enable)
            {
                txtComment.TabStop = true;
                lblPlaceHolderText.Hide();
                ShowActions(true);
            }
            else
            {
                editing = false;
                lblPlaceHolderText.Show();
                ShowActions(false);
            }
            editing = enable;
            panelCommentContainer.Invalidate(true);
            return;
        }

        if (enable)
            lblPlaceHolderText.Hide();
    }

    internal void CancelInput()
    {
        // Takes the text box out of the tab order, then resets with notification.
        txtComment.TabStop = false;
        ResetInput();
    }
    protected override bool ProcessTabKey(bool forward)
    {
        // The LostFocus handler is detached while Tab moves focus, so leaving the box by keyboard
        // does not cancel an empty draft.
        txtComment.LostFocus -= new EventHandler(TxtComment_LostFocus);

        bool result = base.ProcessTabKey(forward);

        txtComment.LostFocus += new EventHandler(TxtComment_LostFocus);

        return result;
    }
    private void TxtComment_LostFocus(object sender, System.EventArgs e)
    {
        // An empty box shows the placeholder. A reply box is then cancelled unless focus went to
        // Cancel, whose own click does the cancelling. A new-conversation box stays open.
        if (this.ShowPlaceholderIfEmpty())
        {
            if (!this.btnCancel.Focused)
            {
                if (this.thread != null)
                {
                    this.CancelInput();
                }
            }
        }
    }
    internal bool IsActionsVisible
    {
        get
        {
            return tblButtons.Visible;
        }
    }
    private void ShowActions(bool show)
    {
        this.tblButtons.Visible = show;
    }
    private void PanelCommentContainer_Paint(object sender, PaintEventArgs e)
    {
        int width = this.panelCommentContainer.Width;
        int height = this.panelCommentContainer.Height;

        Graphics g = e.Graphics;
        {
            // The border colour follows a priority: error first, then editing, then idle.
            using (SolidBrush penBrush =
                new SolidBrush(this.errorShown ? Color.FromArgb(165, 0, 0) :
                    this.editing ? Color.FromArgb(50, 49, 48) : Color.FromArgb(138, 136, 134)))
            {
                // The pen is disposed here; e.Graphics is left to the framework.
                Pen rectPen = new Pen(penBrush, 1);
                g.DrawRectangle(rectPen, 0, 0, width - 1, height - 1);
                rectPen.Dispose();
            }
        }
    }
    private void TxtComment_LineCountChanged(object sender, System.EventArgs e)
    {
        this.UpdateLayoutHeight();
    }
    private void TxtComment_TextChanged(object sender, System.EventArgs e)
    {
        Button postButton = this.btnPost;
        // Post is enabled exactly when the box holds text.
        bool enable = txtComment.TextLength > 0;
        if (postButton.Enabled != enable)
        {
            if (enable)
                postButton.Enabled = true;
            else
                postButton.Enabled = false;
        }
    }
    private void TxtComment_SizeChanged(object sender, System.EventArgs e)
    {
        // The rows are recomputed before the host is told through Resized.
        this.UpdateLayoutHeight();
        if (this.Resized != null)
            this.Resized(this, e);
    }
    internal bool IsNewComment
    {
        get
        {
            return this.newComment;
        }
        set
        {
            this.newComment = value;
        }
    }
    internal void RestoreFocus(bool focusCancel = true)
    {
        // Acts only while visible. An empty box is returned to idle without reporting the reset.
        if (this.Visible)
        {
            if (focusCancel)
                btnCancel.Focus();
            if (string.IsNullOrEmpty(txtComment.Text))
                ResetInput(false);
        }
    }
    #region Component Designer generated code
    ////// Required by Designer
    ////// 
    IContainer components;
    System.Windows.Forms.TableLayoutPanel tblMain;
    System.Windows.Forms.Panel panelComment;
    /// <summary>
    /// Its LineCountChanged and SizeChanged events both drive UpdateLayoutHeight.
    /// </summary>
    LineCountTextBox txtComment;
    System.Windows.Forms.TableLayoutPanel tblButtons;
    ActionButton btnPost;
    ActionButton btnCancel;
    System.Windows.Forms.ToolTip toolTip;
    System.Windows.Forms.Panel panelCommentContainer;
    System.Windows.Forms.Label lblPlaceHolderText;
    System.Windows.Forms.Label lblError;
    System.Windows.Forms.Label labelTip;
    ////// Clean up any resources being used.
    ////// 
    protected override void Dispose(bool disposing)
    {
        // Disposes the container that owns the tool tip.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    ////// Required method for Designer support
    /// - do not modify
    /// the contents of this method with the code editor.
    ////// 
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        this.panelComment = new System.Windows.Forms.Panel();
        this.panelCommentContainer = new System.Windows.Forms.Panel();
        this.lblPlaceHolderText = new System.Windows.Forms.Label();
        this.txtComment = new LineCountTextBox();
        lblError = new System.Windows.Forms.Label();
        tblMain = new System.Windows.Forms.TableLayoutPanel();
        this.tblButtons = new System.Windows.Forms.TableLayoutPanel();
        this.btnPost = new ActionButton();
        this.btnCancel = new ActionButton();
        this.labelTip = new System.Windows.Forms.Label();
        this.toolTip = new System.Windows.Forms.ToolTip(components);
        this.panelComment.SuspendLayout();
        this.panelCommentContainer.SuspendLayout();
        tblMain.SuspendLayout();
        this.tblButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // panelComment
        // 
        this.panelComment.AutoSize = true;
        this.panelComment.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.panelComment.Controls.Add(this.panelCommentContainer);
        this.panelComment.Controls.Add(lblError);
        this.panelComment.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panelComment.Location = new System.Drawing.Point(0, 0);
        this.panelComment.Margin = new System.Windows.Forms.Padding(0);
        this.panelComment.Name = "panelComment";
        this.panelComment.Padding = new System.Windows.Forms.Padding(0);
        this.panelComment.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
        this.panelComment.Size = new System.Drawing.Size(300, 40);
        this.panelComment.TabIndex = 0;
        // 
        // panelCommentContainer
        // 
        this.panelCommentContainer.AutoSize = true;
        this.panelCommentContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.panelCommentContainer.BackColor = System.Drawing.Color.White;
        this.panelCommentContainer.Controls.Add(this.lblPlaceHolderText);
        this.panelCommentContainer.Controls.Add(this.txtComment);
        this.panelCommentContainer.Cursor = System.Windows.Forms.Cursors.IBeam;
        this.panelCommentContainer.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panelCommentContainer.Location = new System.Drawing.Point(10, 10);
        this.panelCommentContainer.Name = "panelCommentContainer";
        this.panelCommentContainer.Padding = new System.Windows.Forms.Padding(11, 4, 11, 1);
        this.panelCommentContainer.Size = new System.Drawing.Size(280, 10);
        this.panelCommentContainer.TabIndex = 2;
        // 
        // lblPlaceHolderText
        // 
        this.lblPlaceHolderText.AutoSize = true;
        this.lblPlaceHolderText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblPlaceHolderText.ForeColor = System.Drawing.Color.FromArgb(96, 94, 92);
        this.lblPlaceHolderText.Location = new System.Drawing.Point(7, 4);
        this.lblPlaceHolderText.Name = "lblPlaceHolderText";
        this.lblPlaceHolderText.Size = new System.Drawing.Size(38, 15);
        this.lblPlaceHolderText.TabIndex = 2;
        this.lblPlaceHolderText.Text = "Reply";
        // 
        // txtComment
        // 
        this.txtComment.AcceptsReturn = true;
        this.txtComment.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.txtComment.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.txtComment.Location = new System.Drawing.Point(11, 4);
        this.txtComment.Margin = new System.Windows.Forms.Padding(0);
        this.txtComment.Multiline = true;
        this.txtComment.Name = "txtComment";
        this.txtComment.Size = new System.Drawing.Size(258, 5);
        this.txtComment.TabIndex = 3;
        // 
        // lblError
        // 
        lblError.AutoSize = true;
        lblError.Dock = System.Windows.Forms.DockStyle.Bottom;
        lblError.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        lblError.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        lblError.ForeColor = System.Drawing.Color.FromArgb(165, 0, 0);
        lblError.Location = new System.Drawing.Point(10, 20);
        lblError.Name = "lblError";
        lblError.Size = new System.Drawing.Size(226, 15);
        lblError.TabIndex = 3;
        lblError.Text = "Please post your comment (Ctrl + Enter).";
        lblError.Visible = false;
        // 
        // tblMain
        // 
        tblMain.AutoSize = true;
        tblMain.ColumnCount = 1;
        tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tblMain.Controls.Add(this.panelComment, 0, 0);
        tblMain.Controls.Add(this.tblButtons, 0, 1);
        tblMain.Dock = System.Windows.Forms.DockStyle.Bottom;
        tblMain.Location = new System.Drawing.Point(0, 0);
        tblMain.Padding = new System.Windows.Forms.Padding(0);
        tblMain.Name = "tblMain";
        tblMain.RowCount = 2;
        tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
        tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblMain.Size = new System.Drawing.Size(300, 77);
        tblMain.TabIndex = 0;
        // 
        // tblButtons
        // 
        this.tblButtons.AutoSize = true;
        this.tblButtons.ColumnCount = 3;
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblButtons.Controls.Add(this.btnPost, 1, 1);
        this.tblButtons.Controls.Add(this.btnCancel, 2, 1);
        this.tblButtons.Controls.Add(this.labelTip, 0, 0);
        this.tblButtons.SetColumnSpan(this.labelTip, 3);
        this.tblButtons.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblButtons.Location = new System.Drawing.Point(0, 40);
        this.tblButtons.Margin = new System.Windows.Forms.Padding(0);
        this.tblButtons.Name = "tblButtons";
        this.tblButtons.RowCount = 3;
        this.tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
        this.tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.tblButtons.Size = new System.Drawing.Size(300, 37);
        this.tblButtons.TabIndex = 2;
        this.tblButtons.Visible = false;
        // 
        // btnPost
        // 
        this.btnPost.Dock = System.Windows.Forms.DockStyle.Fill;
        this.btnPost.Enabled = false;
        this.btnPost.Location = new System.Drawing.Point(202, 0);
        this.btnPost.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
        this.btnPost.Name = "btnPost";
        this.btnPost.Size = new System.Drawing.Size(40, 27);
        this.btnPost.TabIndex = 0;
        this.btnPost.UseVisualStyleBackColor = true;
        this.btnPost.BackColor = System.Drawing.Color.FromArgb(-14585018);
        this.btnPost.focusBackColor = -15836113;
        this.btnPost.borderColor = -3026479;
        this.btnPost.labelText = "\"";
        // 
        // btnCancel
        // 
        this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.btnCancel.Location = new System.Drawing.Point(250, 0);
        this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(40, 27);
        this.btnCancel.TabIndex = 1;
        this.btnCancel.Text = "X";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.borderColor = -3026479;
        this.btnCancel.focusBackColor = -3026479;
        // 
        // labelTip
        // 
        this.labelTip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.labelTip.AutoSize = true;
        this.labelTip.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.labelTip.Padding = new System.Windows.Forms.Padding(0);
        this.labelTip.Name = "labelTip";
        this.labelTip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.labelTip.TabIndex = 2;
        this.labelTip.Text = "label1";
        // 
        // toolTip
        // 
        this.toolTip.ShowAlways = true;
        // 
        // ThreadedCommentInput
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.Controls.Add(tblMain);
        this.Margin = new System.Windows.Forms.Padding(0);
        this.Name = "ThreadedCommentInput";
        this.Size = new System.Drawing.Size(300, 77);
        this.Padding = new Padding(8, 0, 8, 3);
        this.panelComment.ResumeLayout(false);
        this.panelComment.PerformLayout();
        this.panelCommentContainer.ResumeLayout(false);
        this.panelCommentContainer.PerformLayout();
        tblMain.ResumeLayout(false);
        tblMain.PerformLayout();
        this.tblButtons.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
