/*
 * Provides a Windows Forms control for typing a new threaded comment or a reply. It is a multiline
 * text box inside bordered panels, with a placeholder label and with post and cancel buttons that
 * show only while the control is expanded. Clicking or focusing the text box goes through
 * RaiseActivation, which either expands the control and raises ActionStart or, when the control is
 * not available, raises ActionCancel. Typing enables posting, and changes in line count or size
 * recompute the height for up to five visible lines. Posting by button or Ctrl+Enter raises
 * PostRequested and then resets and collapses the control. The expanded and confirmationShown
 * flags are shared with the paint handlers, which pick the border colour from them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint;

using GrapeCity.Spreadsheet;
using FontStyle = System.Drawing.FontStyle;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

internal class ThreadedCommentInput : UserControl
{
    #region EventHandler

    /// <summary>
    /// Raised by PostComment with a TextEventArgs carrying the typed text, and only when that text
    /// is non-empty.
    /// </summary>
    public event EventHandler PostRequested;


    /// <summary>
    /// Carries an IndexEventArgs whose index is ActionClose, ActionStart or ActionCancel, so
    /// subscribers tell the requested action apart by that value.
    /// </summary>
    public event EventHandler ActionRequested;


    /// <summary>
    /// Raised after the text box resizes and AdjustHeight has recomputed this control's height, so
    /// a host can lay itself out again.
    /// </summary>
    public event EventHandler LayoutChanged;


    /// <summary>
    /// Raised once per hover when the pointer enters this control or one of its watched children.
    /// </summary>
    internal event EventHandler Entered;


    /// <summary>
    /// Raised only when the pointer is really outside this control's screen rectangle, not when it
    /// merely moves onto a child.
    /// </summary>
    internal event EventHandler Left;

    #endregion

    #region private

    MultilingualResourcesManager resources;


    /// <summary>
    /// When null there is no existing thread: the "start a conversation" texts are used, and both
    /// the Escape cancel and the lost-focus cancel are skipped.
    /// </summary>
    internal ICommentThreaded Comment;

    private string placeholderText;

    private string postToolTip;

    private string cancelToolTip;

    /// <summary>
    /// Font height of the text box in pixels; AdjustHeight multiplies it by the visible line count.
    /// </summary>
    private int lineHeight = 0;

    private const int MaxVisibleLines = 5;

    private const int TextBoxTopSpacing = 2;

    private const int TextBoxBottomSpacing = 5;

    private const int ActionClose = 0;

    private const int ActionStart = 1;

    private const int ActionCancel = 2;

    /// <summary>
    /// When true, TxtComment_Click returns early and the placeholder reads "another comment in
    /// progress".
    /// </summary>
    private bool commentInProgress;

    private bool isActive = false;

    /// <summary>
    /// Set by ShowConfirmation and cleared by ResetComment; while it is true the container border
    /// is drawn in dark red.
    /// </summary>
    bool confirmationShown = false;

    private bool isHovered = false;

    /// <summary>
    /// Keeps Child_MouseEnter from raising Entered again when the pointer moves between child
    /// controls.
    /// </summary>
    bool childHovered = false;

    /// <summary>
    /// Whether the buttons are shown and the placeholder is hidden; it is written only inside
    /// SetExpanded.
    /// </summary>
    bool expanded = false;

    /// <summary>
    /// The constructor sets this to the inverse of isNewComment; RaiseActivation expands only when
    /// it is true and raises a cancel otherwise.
    /// </summary>
    private bool isAvailable;

    #endregion

    #region public properties

    internal bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;
            // Repainting the children lets PanelComment_Paint draw or remove the dashed outline.
            Invalidate(true);
        }
    }

    public override string Text
    {
        get
        {
            return txtComment.Text;
        }
        set
        {
            txtComment.Text = value;
        }
    }

    internal bool IsHovered
    {
        get
        {
            return this.isHovered;
        }
        set
        {
            this.isHovered = value;
        }
    }

    internal bool ButtonsVisible
    {
        get
        {
            return tblButtons.Visible;
        }
    }

    internal bool IsAvailable
    {
        get
        {
            return this.isAvailable;
        }
        set
        {
            this.isAvailable = value;
        }
    }
    #endregion

    #region constructor

    public ThreadedCommentInput(ICommentThreaded comment, bool isNewComment = false)
    {
        this.commentInProgress = isNewComment;
        // A control created for a new comment starts unavailable, so focusing its text box raises
        // ActionCancel instead of expanding.
        IsAvailable = !this.commentInProgress;
        this.Comment = comment;

        // Child controls must exist before AttachEvents and LoadTexts use them, and resources must
        // be created before LoadTexts reads strings from it.
        InitializeComponent();
        AttachEvents();
        resources = new MultilingualResourcesManager(typeof(ThreadedCommentInput));
        LoadTexts();

        this.txtComment.TabStop = false;
        // Read after InitializeComponent has assigned the text box font.
        this.lineHeight = this.txtComment.Font.Height;
    }
    #endregion

    #region Public Method
    // Update the placeholder text for the current comment state
    internal void SetCommentInProgress(bool isNewComment)
    {
        // The in-progress text wins here even when Comment is null; LoadTexts checks Comment
        // first.
        if (isNewComment)
        {
            this.placeholderText = resources.GetString("ThreadedCommentInput.AnotherCommentInProgress");
        }
        else if (this.Comment == null)
        {
            this.placeholderText = resources.GetString("ThreadedCommentInput.StartAConversation");
        }
        else
        {
            this.placeholderText = resources.GetString("ThreadedCommentInput.Reply");
        }
        this.commentInProgress = isNewComment;

        lblPlaceHolderText.Text = this.placeholderText;
        this.txtComment.TabStop = false;

        // This only shows the placeholder; it never hides it when text is present.
        ShowPlaceholderIfEmpty();
    }

    /// <summary>
    /// Show the confirmation hint and focus on the text area
    /// </summary>
    internal void ShowConfirmation()
    {
        // Together with swapping the tip label for the error label, this flag makes the border
        // repaint in dark red.
        this.confirmationShown = true;
        this.labelTip.Hide();
        this.lblError.Show();

        this.txtComment.Focus();
        this.txtComment.DeselectAll();

        this.panelCommentContainer.Invalidate(true);
    }

    /// <summary>
    /// Focus on text area
    /// </summary>
    internal void FocusCommentBox()
    {
        this.txtComment.Focus();
    }

    // Shrink the UserControl and clear the text
    internal void ResetComment(bool fireCancelEvent = true)
    {
        labelTip.Visible = true;
        // Clearing the flag returns the border to its normal colour on the next paint.
        lblError.Visible = this.confirmationShown = false;
        // Emptying the box fires TextChanged, which disables btnPost.
        this.txtComment.Text = null;

        ShowPlaceholderIfEmpty();
        SetExpanded(false);

        if (fireCancelEvent)
        {
            // Callers that reset as a side step, such as ActivateComment, pass false so no cancel
            // event is raised.
            this.ActionRequested?.Invoke(this, new IndexEventArgs(ActionCancel));
        }
    }


    internal void ActivateComment(bool focus = true)
    {
        if (Visible)
        {
            if (focus)
            {
                // Moving focus to btnCancel pulls it off the text box, and TxtComment_LostFocus
                // skips its cancel when btnCancel is focused.
                this.btnCancel.Focus();
            }
            // Only an empty draft collapses; a control holding typed text stays expanded.
            if (String.IsNullOrEmpty(this.txtComment.Text))
            {
                ResetComment(false);
            }
        }
    }
    #endregion

    #region Override method

    // Lost focus process for button cancel and send
    protected override bool ProcessTabKey(bool forward)
    {
        // The LostFocus handler is detached while tabbing so that tabbing from an empty box to the
        // buttons doesn't cancel the draft. It is reattached so that mouse-driven focus loss still
        // cancels.
        this.txtComment.LostFocus -= new EventHandler(this.TxtComment_LostFocus);
        bool returnValue = base.ProcessTabKey(forward);
        this.txtComment.LostFocus += new EventHandler(this.TxtComment_LostFocus);
        return returnValue;
    }

    // Check ESC and Ctrl+Enter
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {

        // Escape cancels only a reply to an existing comment while the buttons are visible.
        // Focusing btnCancel first keeps TxtComment_LostFocus from cancelling a second time.
        if (keyData == Keys.Escape && this.Comment != null && this.ButtonsVisible)
        {
            this.btnCancel.Focus();
            CancelComment();
            return true;
        }
        else if (keyData == (Keys.Control | Keys.Return))
        {
            // The keystroke is consumed even when empty text makes PostComment do nothing.
            PostComment();
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
        this.IsActive = true;
    }


    protected override void OnLostFocus(EventArgs e)
    {
        base.OnLostFocus(e);
        this.IsActive = false;
    }
    #endregion

    #region Private Method

    private void LoadTexts()
    {
       // The error text is read from ThreadedCommentView's resources, not from this control's.
       lblError.Text = new MultilingualResourcesManager(typeof(ThreadedCommentView)).GetString("ConfirmPost_Text");

        // A null Comment gets the new-thread texts; otherwise the reply texts are used, with the
        // placeholder depending on commentInProgress.
        if (this.Comment == null)
        {
            this.placeholderText = resources.GetString("ThreadedCommentInput.StartAConversation");
            this.postToolTip = resources.GetString("ThreadedCommentInput.PostComment");
            this.cancelToolTip = resources.GetString("ThreadedCommentInput.CancelNewComment");
        }
        else
        {
            if (this.commentInProgress)
            {
                this.placeholderText = resources.GetString("ThreadedCommentInput.AnotherCommentInProgress");
            }
            else
            {
                this.placeholderText = resources.GetString("ThreadedCommentInput.Reply");
            }
            this.postToolTip = resources.GetString("ThreadedCommentInput.PostReply");
            this.cancelToolTip = resources.GetString("ThreadedCommentInput.CancelDraft");
        }

        this.labelTip.Text = resources.GetString("ThreadedCommentInput.LabelTip");
        this.lblPlaceHolderText.Text = this.placeholderText;                                   // "Reply"
        this.toolTip.SetToolTip(this.btnPost, this.postToolTip);    // "Post Reply"
        this.toolTip.SetToolTip(this.btnCancel, this.cancelToolTip);  // "Cancel Draft"
        ShowPlaceholderIfEmpty();
    }

    /// <summary>
    /// Returns whether the box is empty, so callers use it both to show the placeholder and as a
    /// test for emptiness.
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
    #endregion

    #region Event
    /// <summary>
    /// Clicks on the container and on the placeholder both focus the text box, and the children's
    /// mouse enter and leave events feed one shared hover state.
    /// </summary>
    private void AttachEvents()
    {
        this.txtComment.TextChanged += new System.EventHandler(this.TxtComment_TextChanged);
        this.txtComment.LineCountChanged += new System.EventHandler(this.TxtComment_LineCountChanged);
        this.txtComment.SizeChanged += new System.EventHandler(this.TxtComment_SizeChanged);
        this.txtComment.Click += new System.EventHandler(this.TxtComment_Click);
        this.txtComment.GotFocus += new System.EventHandler(this.TxtComment_GotFocus);
        this.txtComment.LostFocus += new System.EventHandler(this.TxtComment_LostFocus);
        this.btnPost.Click += new System.EventHandler(this.BtnPost_Click);
        this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);

        this.panelCommentContainer.Click += new System.EventHandler(this.FocusTextBox_Click);
        this.panelCommentContainer.Paint += new PaintEventHandler(this.PanelCommentContainer_Paint);

        this.lblPlaceHolderText.Click += new System.EventHandler(this.FocusTextBox_Click);

        this.MouseEnter += new System.EventHandler(this.Control_MouseEnter);
        this.panelComment.MouseEnter += new System.EventHandler(this.Child_MouseEnter);
        this.panelCommentContainer.MouseEnter += new System.EventHandler(this.Child_MouseEnter);
        this.lblPlaceHolderText.MouseEnter += new System.EventHandler(this.Child_MouseEnter);
        this.txtComment.MouseEnter += new System.EventHandler(this.Child_MouseEnter);
        this.MouseLeave += new System.EventHandler(this.Control_MouseLeave);
        this.panelComment.MouseLeave += new System.EventHandler(this.Child_MouseLeave);
        this.panelCommentContainer.MouseLeave += new System.EventHandler(this.Child_MouseLeave);
        this.lblPlaceHolderText.MouseLeave += new System.EventHandler(this.Child_MouseLeave);
        this.txtComment.MouseLeave += new System.EventHandler(this.Child_MouseLeave);

        this.panelComment.Paint += new PaintEventHandler(PanelComment_Paint);
        this.panelComment.Click += new EventHandler(Panel_Click);
        this.tblButtons.Click += new EventHandler(Panel_Click);
    }

    private void PanelComment_Paint(Object sender, PaintEventArgs e)
    {
        // The outline is drawn only while the control is active. For a 300x40 panel the dashed
        // rectangle sits at (6,7) with size 287x31 (300-1-12 by 40-7-2).
        if (this.IsActive)
        {
            Panel control = sender as Panel;
            int width = control.Width;
            int height = control.Height;
            int startOffset = 6;
            int startPos = 7;

            // e.Graphics belongs to the framework and is not disposed here.
            var graphic = e.Graphics;
            {
                using (var solidColorBrush = new SolidBrush(Color.FromArgb(138, 136, 134)))
                {
                    graphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    // Each dash is 2 pixels on, then 2 pixels off.
                    float[] dashValues = { 2, 2 };
                    Pen p = new Pen(solidColorBrush, 1f);
                    p.DashPattern = dashValues;

                    graphic.DrawRectangle(p, startOffset, startPos, width - 1 - 2 * startOffset, height - startPos - 2);
                }
            }
        }
    }

    private void Control_MouseEnter(Object sender, EventArgs e)
    {
        if (!this.IsHovered)
        {
            this.Entered?.Invoke(this, null);
            this.IsHovered = true;
        }
    }

    private void Control_MouseLeave(Object sender, EventArgs e)
    {
        // MouseLeave also fires when the pointer moves onto a child, so the cursor is checked
        // against the whole control before Left is raised.
        if (!this.RectangleToScreen(this.ClientRectangle).Contains(Cursor.Position))
        {
            this.Left?.Invoke(this, null);
            this.IsHovered = false;
        }
    }

    private void Child_MouseEnter(Object sender, EventArgs e)
    {
        if (!childHovered)
        {
            // Children pass this control as the sender, so hover is tracked only at the control
            // level.
            Control_MouseEnter(this, e);
            childHovered = true;
        }
    }

    private void Child_MouseLeave(Object sender, EventArgs e)
    {
        // Only the container's rectangle is checked here; Control_MouseLeave still tests the whole
        // control before raising Left.
        if (!this.panelCommentContainer.RectangleToScreen(this.panelCommentContainer.ClientRectangle).Contains(Cursor.Position))
        {
            Control_MouseLeave(this, e);
            childHovered = false;
        }
    }

    /// <summary>
    /// Click on the panels around the text area
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Panel_Click(Object sender, EventArgs e)
    {
        // A click over the disabled post button is ignored; every other click on the surrounding
        // panels requests ActionClose.
        if (!this.btnPost.Enabled)
        {
            if (this.btnPost.RectangleToScreen(this.btnPost.ClientRectangle).Contains(Cursor.Position))
            {
                return;
            }
        }

        this.ActionRequested?.Invoke(this, new IndexEventArgs(ActionClose));
    }

    private void BtnCancel_Click(Object sender, EventArgs e)
    {
        CancelComment();
    }

    private void BtnPost_Click(Object sender, EventArgs e)
    {
        PostComment();
    }

    /// <summary>
    /// Confirm button or Ctrl + Enter
    /// </summary>
    private void PostComment()
    {
        string text = this.txtComment.Text;
        // Empty text raises no event and leaves the draft as it is.
        if (!String.IsNullOrEmpty(text))
        {
            this.PostRequested.Invoke(this, new TextEventArgs(text));
            // Focus goes to btnCancel before the reset so the emptied text box losing focus
            // doesn't call CancelComment again.
            this.btnCancel.Focus();
            // ResetComment also raises ActionCancel, after PostRequested has been raised.
            ResetComment();
            this.placeholderText = resources.GetString("ThreadedCommentInput.Reply");
        }
    }

    /// <summary>
    /// Adjust the control height to the number of text lines
    /// </summary>
    private void AdjustHeight()
    {
        // Adjust control height and focus on txt
        int originHeight = this.txtComment.GetLineCount();
        // Visible lines are capped at 5. Past that a vertical scrollbar appears and the box
        // scrolls to the caret so the typing position stays in view.
        if (originHeight > 5)
        {
            originHeight = 5;
            this.txtComment.ScrollBars = ScrollBars.Vertical;
            this.txtComment.ScrollToCaret();
        }
        else
        {
            this.txtComment.ScrollBars = ScrollBars.None;
        }

        // With lineHeight 15 and 3 lines: 45+2+5, plus panelComment's bottom margin 3, plus the
        // container's vertical padding 5 (4+1), gives 60. The error label's height is added while
        // it is visible.
        int aboveHeight = originHeight * this.lineHeight + 2 + 5 + (this.panelComment.Padding.Vertical + this.panelComment.Margin.Bottom)
                    + this.panelCommentContainer.Padding.Vertical + (this.lblError.Visible ? this.lblError.Height : 0);

        // The button row is 32 pixels scaled by the DPI factor (48 at 1.5) and 0 while hidden.
        int belowHeight = this.tblButtons.Visible ? (int)(32 * this.AutoScaleFactor.Height) : 0;

        this.tblMain.RowStyles[1].Height = belowHeight;

        // The border is repainted only when the text row's height actually changes.
        if (this.tblMain.RowStyles[0].Height != aboveHeight)
        {
            this.tblMain.RowStyles[0].Height = aboveHeight;
            this.panelCommentContainer.Invalidate(false);
        }
        this.tblMain.Height = belowHeight + aboveHeight;
        this.Height = belowHeight + aboveHeight;
    }

    private void FocusTextBox_Click(Object sender, EventArgs e)
    {
        this.txtComment.Focus();
    }

    private void TxtComment_GotFocus(Object sender, EventArgs e)
    {
        RaiseActivation();
    }

    private void TxtComment_Click(Object sender, EventArgs e)
    {
        if (this.commentInProgress) return;

        // Activation is raised only on the first click of a collapsed box; SetExpanded(true) still
        // hides the placeholder on later clicks.
        if (!expanded)
        {
            RaiseActivation();
        }
        SetExpanded(true);
    }

    /// <summary>
    /// Fire Event
    /// </summary>
    private void RaiseActivation()
    {
        // Text box focus also comes here, so a control that isn't available answers every
        // activation with ActionCancel.
        if (IsAvailable)
        {
            SetExpanded(true);
            this.ActionRequested?.Invoke(this, new IndexEventArgs(ActionStart));
        }
        else
        {
            this.ActionRequested?.Invoke(this, new IndexEventArgs(ActionCancel));
        }
    }

    /// <summary>
    /// Grow or shrink the control
    /// </summary>
    /// <param name="active"></param>
    private void SetExpanded(bool active)
    {
        // Only real transitions change TabStop, the buttons and the repaint. A repeated expand
        // just hides the placeholder again, and collapsing leaves TabStop as it is.
        if (expanded != active)
        {
            if (active)
            {
                this.txtComment.TabStop = true;
                this.lblPlaceHolderText.Hide();
                this.SetButtonsVisible(true);
            }
            else
            {
                expanded = false;
                this.lblPlaceHolderText.Show();
                this.SetButtonsVisible(false);
            }
            expanded = active;
            // The repaint makes the border colour follow the new expanded state.
            this.panelCommentContainer.Invalidate(true);
        }
        else
        {
            if (active)
            {
                this.lblPlaceHolderText.Hide();
            }
        }
    }

    internal void CancelComment()
    {
        // Tab then skips the empty box until SetExpanded(true) turns TabStop back on.
        this.txtComment.TabStop = false;
        ResetComment();
    }

    // LostFocus Method for textbox of control, will trigger event in this event
    private void TxtComment_LostFocus(Object sender, EventArgs e)
    {
        // Auto-cancel needs all three: an empty box (which also shows the placeholder), focus not
        // moved to btnCancel, and a reply to an existing comment.
        if (this.ShowPlaceholderIfEmpty() && !this.btnCancel.Focused && this.Comment != null)
        {
            this.CancelComment();
        }
    }
    #endregion

    #region Helper Method

    private void SetButtonsVisible(bool vis)
    {
        // ButtonsVisible and AdjustHeight both read this visibility.
        this.tblButtons.Visible = vis;
    }
    #endregion

    #region Paint Event
    private void PanelCommentContainer_Paint(Object sender, PaintEventArgs e)
    {
        // Say the text area is surrounded by a rectangle,
        // this method is draw the border of the rectangle
        int width = this.panelCommentContainer.Width;
        int height = this.panelCommentContainer.Height;

        int offset = 1;


        var graphic = e.Graphics;
        {
            // Border colour priority: dark red for the confirmation state, then darker grey when
            // expanded, then light grey.
            using (var solidColorBrush = new SolidBrush(this.confirmationShown ? Color.FromArgb(165, 0, 0) :
                                                        this.expanded ? Color.FromArgb(50, 49, 48) :
                                                        Color.FromArgb(138, 136, 134)))
            {
                Pen p = new Pen(solidColorBrush, 1f);
                // One pixel is subtracted so the right and bottom edges stay inside the panel; a
                // 280x10 panel gets a 279x9 rectangle.
                graphic.DrawRectangle(p, 0, 0, width - offset, height - offset);
                p.Dispose();
            }
        }
    }

    private void TxtComment_LineCountChanged(Object sender, EventArgs e)
    {
        AdjustHeight();
    }

    private void TxtComment_TextChanged(Object sender, EventArgs e)
    {
        bool textExist = this.txtComment.TextLength > 0;

        // Enabled is written only when its value would actually change.
        if (this.btnPost.Enabled != textExist)
        {
            if (textExist)
            {
                this.btnPost.Enabled = true;
            }
            else
            {
                this.btnPost.Enabled = false;
            }
        }
    }

    private void TxtComment_SizeChanged(Object sender, EventArgs e)
    {
        AdjustHeight();
        // Raised after the height is updated, passing the text box's size event args through.
        this.LayoutChanged?.Invoke(this, e);
    }
    #endregion

    #region IDisposable

    protected override void Dispose(bool disposing)
    {
        // components owns the tooltip created in InitializeComponent.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Component Designer code

    private IContainer components = null;
    private TableLayoutPanel tblMain = null;
    private Panel panelComment = null;
    /// <summary>
    /// Provides LineCountChanged and GetLineCount, which drive AdjustHeight.
    /// </summary>
    private LineCountTextBox txtComment = null;
    private TableLayoutPanel tblButtons = null;
    private HoverButton btnPost = null;
    private HoverButton btnCancel = null;
    private ToolTip toolTip = null;
    private Panel panelCommentContainer = null;
    private Label lblPlaceHolderText = null;
    private Label lblError = null;
    private Label labelTip = null;

    /// <summary>
    /// tblMain holds panelComment in row 0 and the hidden tblButtons in row 1. tblButtons spans the
    /// tip label across its first row and puts post and cancel in auto-sized columns to the right
    /// of a filling column. The initial 40-pixel row 0 height is later overwritten by AdjustHeight.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.panelComment = new Panel();
        this.panelCommentContainer = new Panel();
        this.lblPlaceHolderText = new Label();
        this.txtComment = new LineCountTextBox();
        this.lblError = new Label();
        this.tblMain = new TableLayoutPanel();
        this.tblButtons = new TableLayoutPanel();
        this.btnPost = new HoverButton();
        this.btnCancel = new HoverButton();
        this.labelTip = new Label();
        this.toolTip = new ToolTip(this.components);
        this.panelComment.SuspendLayout();
        this.panelCommentContainer.SuspendLayout();
        this.tblMain.SuspendLayout();
        this.tblButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // panelComment
        // 
        this.panelComment.AutoSize = true;
        this.panelComment.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.panelComment.Controls.Add(this.panelCommentContainer);
        this.panelComment.Controls.Add(this.lblError);
        this.panelComment.Dock = DockStyle.Fill;
        this.panelComment.Location = new Point(0, 0);
        this.panelComment.Margin = new Padding(0);
        this.panelComment.Name = "panelComment";
        this.panelComment.Padding = new Padding(0);
        this.panelComment.Margin = new Padding(0, 0, 0, 3);
        this.panelComment.Size = new Size(300, 40);
        this.panelComment.TabIndex = 0;

        // 
        // panelCommentContainer
        // 
        this.panelCommentContainer.AutoSize = true;
        this.panelCommentContainer.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.panelCommentContainer.BackColor = Color.White;
        this.panelCommentContainer.Controls.Add(this.lblPlaceHolderText);
        this.panelCommentContainer.Controls.Add(this.txtComment);
        this.panelCommentContainer.Cursor = Cursors.IBeam;
        this.panelCommentContainer.Dock = DockStyle.Fill;
        this.panelCommentContainer.Location = new Point(10, 10);
        this.panelCommentContainer.Name = "panelCommentContainer";
        this.panelCommentContainer.Padding = new Padding(11, 4, 11, 1);
        this.panelCommentContainer.Size = new Size(280, 10);
        this.panelCommentContainer.TabIndex = 2;
        // 
        // lblPlaceHolderText
        // 
        this.lblPlaceHolderText.AutoSize = true;
        this.lblPlaceHolderText.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblPlaceHolderText.ForeColor = Color.FromArgb(96, 94, 92);
        this.lblPlaceHolderText.Location = new Point(7, 4);
        this.lblPlaceHolderText.Name = "lblPlaceHolderText";
        this.lblPlaceHolderText.Size = new Size(38, 15);
        this.lblPlaceHolderText.TabIndex = 2;
        this.lblPlaceHolderText.Text = "Reply";
        // 
        // txtComment
        // 
        this.txtComment.AcceptsReturn = true;
        this.txtComment.BorderStyle = BorderStyle.None;
        this.txtComment.Dock = DockStyle.Fill;
        this.txtComment.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.txtComment.Location = new Point(11, 4);
        this.txtComment.Margin = new Padding(0);
        this.txtComment.Multiline = true;
        this.txtComment.Name = "txtComment";
        this.txtComment.Size = new Size(258, 5);
        this.txtComment.TabIndex = 3;
        // 
        // lblError
        // 
        this.lblError.AutoSize = true;
        this.lblError.Dock = DockStyle.Bottom;
        this.lblError.Margin = new Padding(0, 3, 0, 3);
        this.lblError.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblError.ForeColor = Color.FromArgb(165, 0, 0);
        this.lblError.Location = new Point(10, 20);
        this.lblError.Name = "lblError";
        this.lblError.Size = new Size(226, 15);
        this.lblError.TabIndex = 3;
        this.lblError.Text = "Please post your comment (Ctrl + Enter).";
        this.lblError.Visible = false;
        // 
        // tblMain
        // 
        this.tblMain.AutoSize = true;
        this.tblMain.ColumnCount = 1;
        this.tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tblMain.Controls.Add(this.panelComment, 0, 0);
        this.tblMain.Controls.Add(this.tblButtons, 0, 1);
        this.tblMain.Dock = DockStyle.Bottom;
        this.tblMain.Location = new Point(0, 0);
        this.tblMain.Padding = new Padding(0);
        this.tblMain.Name = "tblMain";
        this.tblMain.RowCount = 2;
        this.tblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.Size = new Size(300, 77);
        this.tblMain.TabIndex = 0;
        // 
        // tblButtons
        // 
        this.tblButtons.AutoSize = true;
        this.tblButtons.ColumnCount = 3;
        this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tblButtons.Controls.Add(this.btnPost, 1, 1);
        this.tblButtons.Controls.Add(this.btnCancel, 2, 1);
        this.tblButtons.Controls.Add(this.labelTip, 0, 0);
        this.tblButtons.SetColumnSpan(this.labelTip, 3);
        this.tblButtons.Dock = DockStyle.Fill;
        this.tblButtons.Location = new Point(0, 40);
        this.tblButtons.Margin = new Padding(0);
        this.tblButtons.Name = "tblButtons";
        this.tblButtons.RowCount = 3;
        this.tblButtons.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tblButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
        this.tblButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
        this.tblButtons.Size = new Size(300, 37);
        this.tblButtons.TabIndex = 2;
        this.tblButtons.Visible = false;
        // 
        // btnPost
        // 
        this.btnPost.Dock = DockStyle.Fill;
        this.btnPost.Enabled = false;
        this.btnPost.Location = new Point(202, 0);
        this.btnPost.Margin = new Padding(0, 0, 2, 0);
        this.btnPost.Name = "btnPost";
        this.btnPost.Size = new Size(40, 27);
        this.btnPost.TabIndex = 0;
        this.btnPost.UseVisualStyleBackColor = true;
        this.btnPost.BackColor = Color.FromArgb(-14585018);
        this.btnPost.HighlightColor = -15836113;
        this.btnPost.BorderColor = -3026479;
        this.btnPost.LabelText = "\"";
        // 
        // btnCancel
        // 
        this.btnCancel.Dock = DockStyle.Fill;
        this.btnCancel.Location = new Point(250, 0);
        this.btnCancel.Margin = new Padding(0);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new Size(40, 27);
        this.btnCancel.TabIndex = 1;
        this.btnCancel.Text = "X";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.BorderColor = -3026479;
        this.btnCancel.HighlightColor = -3026479;
        // 
        // labelTip
        // 
        this.labelTip.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.labelTip.AutoSize = true;
        this.labelTip.Margin = new Padding(0, 3, 0, 3);
        this.labelTip.Padding = new Padding(0);
        this.labelTip.Name = "labelTip";
        this.labelTip.TextAlign = ContentAlignment.MiddleLeft;
        this.labelTip.TabIndex = 2;
        this.labelTip.Text = "label1";
        // 
        // toolTip
        // 
        this.toolTip.ShowAlways = true;
        // 
        // ThreadedCommentInput
        // 
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.Controls.Add(this.tblMain);
        this.Margin = new Padding(0);
        this.Name = "ThreadedCommentInput";
        this.Size = new Size(300, 77);
        this.Padding = new Padding(8, 0, 8, 3);
        this.panelComment.ResumeLayout(false);
        this.panelComment.PerformLayout();
        this.panelCommentContainer.ResumeLayout(false);
        this.panelCommentContainer.PerformLayout();
        this.tblMain.ResumeLayout(false);
        this.tblMain.PerformLayout();
        this.tblButtons.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
}
