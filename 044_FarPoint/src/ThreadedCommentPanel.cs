/*
 * Shows one comment thread inside its parent AutoHidePopup: a header view at the top, a
 * fill-docked scrolling container holding the first comment and its replies, and an input at the
 * bottom. BindThread must run after construction to build these; until then the view fields are
 * null. Views and the input raise index-coded events, which OnViewCommandRequested and
 * OnInputActionRequested turn into changes to editingView, highlightedView and activeView, view
 * suspension and popup calls. Posted text runs as a ThreadedCommentCommand through the undo
 * manager, and ApplyThreadCommand brings views in line with added, edited, deleted or resolved
 * comments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;

internal class ThreadedCommentPanel : UserControl
{
	private ThreadedCommentView headerView;

	private ThreadedCommentView threadView;

	private ThreadedCommentInput input;

	private ICommentThreaded thread;

	private IWorkbook workbook;

	private ToolStripRenderer renderer;

	/// <summary>
	/// True when the panel opens a brand-new comment: views start suspended, and cancelling from
	/// the input hides the popup instead of ending an edit.
	/// </summary>
	private bool newCommentMode;

	private Panel hiddenLinkPanel;

	private Label moreRepliesLabel;

	private string oneMoreReplyText;

	private string moreRepliesFormat;

	/// <summary>
	/// Reply views in reverse screen order: AddReplyView inserts each at index 0 here and in the
	/// container's controls, so the last item sits directly under threadView. Null until the first
	/// reply is added.
	/// </summary>
	private List<ThreadedCommentView> replyViews;

	/// <summary>
	/// The view whose text is being edited in place; while set, ActiveComment returns its comment
	/// and HandleNavigationKey leaves keys to the editor.
	/// </summary>
	private ThreadedCommentView editingView;

	private ThreadedCommentView highlightedView;

	/// <summary>
	/// The view that last reported interaction through command 0 or 12; while it is non-null, arrow
	/// keys are not used for navigation.
	/// </summary>
	private ThreadedCommentView activeView;

	/// <summary>
	/// Lets the nested controls' enter and leave events start hover and hide the popup only once
	/// per visit to the panel.
	/// </summary>
	private bool isPointerInside;

	private IContainer components;

	private ContentContainer contentContainer;

	private MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(ThreadedCommentPanel));

	/// <summary>
	/// Pixels of vertical scroll up to which the header keeps its action buttons shown.
	/// </summary>
	private int scrollThreshold = 5;

	internal IWorkbook Workbook => workbook;

	/// <summary>
	/// Without an AutoHidePopup parent, both anchor properties fall back to row 0 and column 0.
	/// </summary>
	private int AnchorRow
	{
		get
		{
			if (Popup == null)
			{
				return 0;
			}
			return Popup.AnchorRow;
		}
	}

	private int AnchorColumn
	{
		get
		{
			if (Popup == null)
			{
				return 0;
			}
			return Popup.AnchorColumn;
		}
	}

	private AutoHidePopup Popup => base.Parent as AutoHidePopup;

	internal ICommentThreaded ActiveComment
	{
		get
		{
			if (editingView == null)
			{
				return null;
			}
			return editingView.Comment;
		}
	}

	/// <summary>
	/// There is unsaved work when the input has text, or when no thread exists yet and the input's
	/// action buttons are showing.
	/// </summary>
	internal bool HasDraft
	{
		get
		{
			if (input != null && ((thread == null && input.IsActionsVisible) || !string.IsNullOrEmpty(input.Text)))
			{
				return true;
			}
			return false;
		}
	}

	public ThreadedCommentPanel()
	{
		InitializeComponent();
	}

	public ThreadedCommentPanel(IWorkbook workbook, ICommentThreaded thread, ToolStripRenderer renderer, bool newCommentMode = false)
		: this()
	{
		this.newCommentMode = newCommentMode;
		this.renderer = renderer;
		this.thread = thread;
		this.workbook = workbook;
	}

	/// <summary>
	/// Expands all replies and resumes the views when nothing is being edited or typed. Then it
	/// either drops an empty open input and focuses the thread, or highlights the first comment so
	/// arrow navigation starts there.
	/// </summary>
	private void OnMoreRepliesClick(object sender, EventArgs e)
	{
		RefreshLayout();
		if (!newCommentMode && editingView == null && string.IsNullOrEmpty(input?.Text))
		{
			SetSuspended(false);
		}
		ActivatePopupCell();
		if (input != null && input.IsActionsVisible)
		{
			if (string.IsNullOrEmpty(input.Text))
			{
				input.CancelInput();
				threadView.FocusDate();
			}
		}
		else
		{
			threadView.Highlighted = true;
			threadView.FocusDate();
			highlightedView = threadView;
		}
		Popup?.Invalidate(invalidateChildren: true);
	}

	/// <summary>
	/// Builds the more-replies link row and gives it threadView's child index, which pushes
	/// threadView one index higher, so top docking puts the link just below the first comment.
	/// threadView must already be in the container.
	/// </summary>
	private void CreateHiddenLinkPanel()
	{
		hiddenLinkPanel = new Panel();
		moreRepliesLabel = new Label();
		hiddenLinkPanel.SuspendLayout();
		SuspendLayout();
		hiddenLinkPanel.Controls.Add(moreRepliesLabel);
		hiddenLinkPanel.Dock = DockStyle.Top;
		hiddenLinkPanel.Location = new Point(0, 0);
		hiddenLinkPanel.Name = "pnlHiddenLink";
		hiddenLinkPanel.AutoSize = true;
		hiddenLinkPanel.TabIndex = 4;
		moreRepliesLabel.AutoSize = true;
		moreRepliesLabel.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
		moreRepliesLabel.ForeColor = Color.FromArgb(33, 115, 70);
		moreRepliesLabel.Location = new Point(42, 1);
		moreRepliesLabel.Margin = new Padding(0);
		moreRepliesLabel.Name = "lnkMoreReply";
		moreRepliesLabel.Size = new Size(80, 15);
		moreRepliesLabel.TabStop = false;
		contentContainer.Controls.Add(hiddenLinkPanel);
		contentContainer.Controls.SetChildIndex(hiddenLinkPanel, contentContainer.Controls.GetChildIndex(threadView));
		moreRepliesLabel.Click += OnMoreRepliesClick;
		moreRepliesLabel.MouseEnter += OnMoreRepliesMouseEnter;
		moreRepliesLabel.MouseLeave += OnMoreRepliesMouseLeave;
		hiddenLinkPanel.MouseEnter += OnPointerEntered;
		hiddenLinkPanel.MouseLeave += OnPointerLeft;
		hiddenLinkPanel.ResumeLayout(false);
		hiddenLinkPanel.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// The header and input are created first so the thread view and the resolved branch can use
	/// them. With no thread there is only the input, and it gets focus. A resolved thread gets a
	/// suspended header and a hidden input. Scroll handlers are attached last.
	/// </summary>
	internal void BindThread()
	{
		oneMoreReplyText = resources.GetString("One_More_Reply");
		moreRepliesFormat = resources.GetString("Multi_More_Replies");
		IWorkbook activeBook = workbook;
		ICommentThreaded viewModel = thread;
		CreateHeaderView();
		CreateInput();
		if (viewModel != null)
		{
			CreateThreadView(activeBook, viewModel);
			if (viewModel.Resolved)
			{
				headerView.Suspended = true;
				input.Hide();
			}
			ActiveControl = threadView;
		}
		else
		{
			input.FocusInput();
		}
		AttachScrollEvents();
	}

	private void CreateHeaderView()
	{
		SuspendLayout();
		// The header shows the anchor cell's address, formatted with the calculation engine's
		// reference style.
		headerView = new ThreadedCommentView(workbook, thread, renderer, ActionFlags.Primary, workbook.ActiveSheet.Cells[AnchorRow, AnchorColumn].Address(false, false, workbook.WorkbookSet.CalculationEngine.ReferenceStyle, false, null), newCommentMode);
		headerView.TabIndex = 0;
		headerView.Suspended = newCommentMode;
		headerView.Dock = DockStyle.Top;
		headerView.CommandRequested += OnViewCommandRequested;
		headerView.HoverEntered += OnPointerEntered;
		headerView.HoverLeft += OnPointerLeft;
		Controls.Add(headerView);
		ResumeLayout(false);
		PerformLayout();
	}

	private void CreateInput()
	{
		SuspendLayout();
		input = new ThreadedCommentInput(thread, newCommentMode);
		input.Dock = DockStyle.Bottom;
		input.TabIndex = 2;
		input.Posted += OnInputPosted;
		input.ActionRequested += OnInputActionRequested;
		input.PointerEntered += OnPointerEntered;
		input.PointerLeft += OnPointerLeft;
		// When the input changes size, the popup is repainted.
		input.Resized += OnContentSizeChanged;
		input.TabStop = true;
		Controls.Add(input);
		ResumeLayout(false);
		PerformLayout();
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		base.OnMouseEnter(e);
		OnPointerEntered(this, e);
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		OnPointerLeft(this, e);
	}

	/// <summary>
	/// The address depends on the parent popup's anchor, so it is refreshed on every reparent; this
	/// does nothing when there is no popup.
	/// </summary>
	protected override void OnParentChanged(EventArgs e)
	{
		base.OnParentChanged(e);
		RefreshAnchorAddress();
	}

	/// <summary>
	/// Escape and the arrows go to HandleNavigationKey and fall through to the base only when it
	/// declines. Tab keeps focus on the highlighted view when the header's menu or delete-thread
	/// button is active; Shift+Tab keeps it when the highlighted view holds focus.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// True for Tab, false for Shift+Tab.
		bool flag = true;
		switch (keyData)
		{
		case Keys.Escape:
		case Keys.Left:
		case Keys.Up:
		case Keys.Right:
		case Keys.Down:
			if (HandleNavigationKey(keyData))
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		case Keys.Shift | Keys.Tab:
			flag = false;
			break;
		case Keys.Tab:
			break;
		default:
			return base.ProcessCmdKey(ref msg, keyData);
		}
		if (flag)
		{
			if (ActiveControl == headerView && (headerView.ActiveControl == headerView.menuButton || headerView.ActiveControl == headerView.deleteThreadButton) && highlightedView != null)
			{
				highlightedView.Highlighted = true;
				highlightedView.FocusDate();
				return true;
			}
		}
		else if (ActiveControl == highlightedView && highlightedView.FocusActive)
		{
			highlightedView.Highlighted = true;
			highlightedView.FocusDate();
			return true;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	internal void RefreshAnchorAddress()
	{
		if (Popup != null)
		{
			headerView?.SetAddressText(workbook.ActiveSheet.Cells[AnchorRow, AnchorColumn].Address(false, false, workbook.WorkbookSet.CalculationEngine.ReferenceStyle, false, null));
		}
	}

	/// <summary>
	/// Adds the first comment's view, then one view per reply. Each reply lands at child index 0,
	/// so the screen order follows Replies while replyViews runs backwards. Example: replies r0 and
	/// r1 give controls [r1, r0, thread], shown as thread, r0, r1.
	/// </summary>
	private void CreateThreadView(IWorkbook book, ICommentThreaded comment, bool initial = true)
	{
		contentContainer.SuspendLayout();
		SuspendLayout();
		threadView = new ThreadedCommentView(book, comment, renderer, ActionFlags.Secondary, null, false);
		threadView.Interactive = true;
		threadView.CommandRequested += OnViewCommandRequested;
		threadView.HoverEntered += OnPointerEntered;
		threadView.HoverLeft += OnPointerLeft;
		threadView.ContentSizeChanged += OnContentSizeChanged;
		threadView.Dock = DockStyle.Top;
		threadView.AutoSize = true;
		threadView.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		contentContainer.Controls.Add(threadView);
		int count = ((ICommentsThreaded)comment).Count;
		for (int i = 0; i < count; i++)
		{
			AddReplyView(comment.Replies[i]);
		}
		contentContainer.ResumeLayout(false);
		contentContainer.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// Switches the link between a disabled color and the normal color that OnMoreRepliesMouseLeave
	/// also restores.
	/// </summary>
	private void SetMoreRepliesDisabled(bool disabled)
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

	private void AttachScrollEvents()
	{
		contentContainer.MouseWheel += OnContentMouseWheel;
		contentContainer.Scroll += OnContentScroll;
		contentContainer.ViewportChanged += OnViewportChanged;
	}

	/// <summary>
	/// Raised only by ContentContainer.SetScrollPosition. A scroll value of 5 keeps the header
	/// actions; 6 hides them.
	/// </summary>
	private void OnViewportChanged(object sender, EventArgs e)
	{
		headerView?.SetShowActions(contentContainer.VerticalScroll.Value <= scrollThreshold);
	}

	/// <summary>
	/// Hover colors change only on unresolved threads, so thread must be set here.
	/// </summary>
	private void OnMoreRepliesMouseLeave(object sender, EventArgs e)
	{
		if (!thread.Resolved)
		{
			moreRepliesLabel.ForeColor = Color.FromArgb(33, 115, 70);
		}
	}

	private void OnMoreRepliesMouseEnter(object sender, EventArgs e)
	{
		if (!thread.Resolved)
		{
			moreRepliesLabel.ForeColor = Color.FromArgb(0, 75, 28);
		}
	}

	private void OnInputActionRequested(object sender, EventArgs e)
	{
		if (!(e is IndexEventArgs args))
		{
			return;
		}
		switch (args.Index)
		{
		// Clears the active view; with an existing thread, it lays out all replies again, returns
		// focus to the input and reactivates the anchor cell.
		case 0:
			activeView = null;
			if (thread != null)
			{
				RefreshLayout();
				input.RestoreFocus(true);
				ActivatePopupCell();
			}
			break;
		// Suspends the header and reply views, drops any highlight and activates the cell with a
		// null argument.
		case 1:
			activeView = null;
			SetSuspended(true);
			ClearHighlight();
			ActivatePopupCell(null);
			break;
		case 2:
			// The branches are checked in order: an in-place edit wins, then a new-comment popup,
			// then an existing thread, then a thread not yet created.
			if (editingView != null)
			{
				editingView.FocusEditorIfEditing();
				editingView.PerformLayout();
				contentContainer.ScrollIntoView(editingView);
			}
			else if (newCommentMode)
			{
				if (Popup != null)
				{
					Popup.HidePopup();
					Popup.View.CancelThreadedCommentEdit();
				}
			}
			else if (thread != null)
			{
				SetSuspended(false);
				ClearHighlight();
				if (Popup != null)
				{
					Popup.View.EndThreadedCommentEdit(false, false, true);
				}
			}
			else if (Popup != null)
			{
				Popup.HidePopup();
				Popup.View.EndThreadedCommentEdit(true, true, true);
			}
			if (Popup != null)
			{
				Popup.LayoutInitialized = false;
			}
			break;
		}
		Popup?.Invalidate(invalidateChildren: false);
	}

	/// <summary>
	/// Creates an interactive reply view that is not a tab stop and is suspended in new-comment
	/// mode, and inserts it at the same position in the controls and in replyViews; -1 means
	/// position 0. The two positions match only while replies hold the lowest child indices.
	/// </summary>
	private ThreadedCommentView AddReplyView(ICommentThreaded reply, int index = -1)
	{
		bool flag = index == -1;
		ThreadedCommentView view = new ThreadedCommentView(workbook, reply, renderer, ActionFlags.Both, null, false)
		{
			Dock = DockStyle.Top,
			Interactive = true,
			Suspended = newCommentMode,
			TabStop = false
		};
		view.CommandRequested += OnViewCommandRequested;
		view.HoverEntered += OnPointerEntered;
		view.HoverLeft += OnPointerLeft;
		view.ContentSizeChanged += OnContentSizeChanged;
		contentContainer.Controls.Add(view);
		List<ThreadedCommentView> list = replyViews;
		if (list == null)
		{
			list = (replyViews = new List<ThreadedCommentView>());
		}
		if (flag)
		{
			contentContainer.Controls.SetChildIndex(view, 0);
			list.Insert(0, view);
		}
		else
		{
			contentContainer.Controls.SetChildIndex(view, index);
			list.Insert(index, view);
		}
		return view;
	}

	/// <summary>
	/// The posted text arrives in args.Name, and both branches run it as a ThreadedCommentCommand
	/// through the spread control's undo manager.
	/// </summary>
	private void OnInputPosted(object sender, EventArgs e)
	{
		if (e is CustomNameChangedEventArgs2 args)
		{
			if (thread != null)
			{
				Worksheet worksheet = (Worksheet)(object)workbook.ActiveSheet;
				int row = AnchorRow;
				int col = AnchorColumn;
				string text = args.Name;
				ThreadedCommentCommand command = new ThreadedCommentCommand(worksheet, row, col, text);
				((RalraNoWorkbook)(object)workbook).SpreadControl.UndoManager.Execute(command);
			}
			else
			{
				// With no thread yet, the new thread is read back from the anchor cell only after
				// the command succeeds. It is then wired into a new threadView, the header and the
				// input, and the input leaves reply mode.
				Worksheet worksheet2 = (Worksheet)(object)workbook.ActiveSheet;
				int row = AnchorRow;
				int col = AnchorColumn;
				string text = args.Name;
				ThreadedCommentCommand command = new ThreadedCommentCommand(worksheet2, row, col, text);
				if (((RalraNoWorkbook)(object)workbook).SpreadControl.UndoManager.Execute(command).Success)
				{
					thread = workbook.ActiveSheet.Cells[AnchorRow, AnchorColumn].CommentThreaded;
					CreateThreadView(workbook, thread, false);
					headerView.Comment = thread;
					input.thread = thread;
					input.SetReplyMode(false);
					threadView.PerformLayout();
				}
			}
		}
		if (Popup != null)
		{
			Popup.LayoutInitialized = false;
		}
	}

	/// <summary>
	/// Stops the header and first comment from responding, suspends the views and hides the input;
	/// ApplyUnresolvedState reverses these steps.
	/// </summary>
	private void ApplyResolvedState()
	{
		headerView.Interactive = false;
		threadView.Interactive = false;
		SetSuspended(true);
		input?.Hide();
	}

	private void ApplyUnresolvedState()
	{
		headerView.Interactive = true;
		threadView.Interactive = true;
		UpdateHiddenLink();
		SetSuspended(false);
		input.Show();
	}

	private void OnViewCommandRequested(object sender, EventArgs e)
	{
		if (!(e is IndexEventArgs args))
		{
			return;
		}
		switch (args.Index)
		{
		// From the header, this starts editing the first comment. From any other view, that view
		// becomes editingView and activeView, the views are suspended and the input switches to
		// reply mode. Its button row is scrolled into view before the header's action state is
		// read from the new scroll value.
		case 0:
		{
			ThreadedCommentView view = sender as ThreadedCommentView;
			if (view == null)
			{
				break;
			}
			if (view == headerView)
			{
				headerView.SetShowActions(true);
				threadView.EditComment();
				break;
			}
			ClearHighlight();
			RefreshLayout();
			view.PerformLayout(view, "Bounds");
			activeView = (editingView = view);
			input.IsNewComment = false;
			SetSuspended(true);
			SetReplyMode(true);
			contentContainer.ScrollIntoView(view.buttonsPanel);
			headerView.SetShowActions(contentContainer.VerticalScroll.Value < scrollThreshold);
			ActivatePopupCell();
			input.Invalidate(invalidateChildren: true);
			break;
		}
		// The view is scrolled to while editingView still holds it, and only afterwards are both
		// fields cleared; ScrollIntoView ignores null, so this also works when nothing was being
		// edited.
		case 2:
		case 3:
			input.IsNewComment = true;
			SetSuspended(false);
			SetReplyMode(false);
			ClearHighlight();
			if (Popup != null)
			{
				Popup.LayoutInitialized = false;
				Popup.View.EndThreadedCommentEdit(false, false, true);
			}
			contentContainer.ScrollIntoView(editingView);
			editingView = (activeView = null);
			headerView.SetShowActions(contentContainer.VerticalScroll.Value < scrollThreshold);
			break;
		// Drops the active view, activates the cell with null and repaints the header, input and
		// popup.
		case 4:
		case 5:
			activeView = null;
			ActivatePopupCell(null);
			headerView?.Invalidate(invalidateChildren: false);
			input?.Invalidate(invalidateChildren: true);
			Popup?.Invalidate(invalidateChildren: true);
			break;
		// Highlights the sender. As in OnMoreRepliesClick, views resume only outside new-comment
		// mode with nothing being edited or typed.
		case 6:
		{
			activeView = null;
			ThreadedCommentView view = sender as ThreadedCommentView;
			if (view != null)
			{
				ClearHighlight();
				highlightedView = view;
				if (!newCommentMode && editingView == null && string.IsNullOrEmpty(input?.Text))
				{
					SetSuspended(false);
				}
				RefreshLayout();
				input?.RestoreFocus(false);
				ActivatePopupCell();
				input?.Invalidate(invalidateChildren: true);
				Popup?.Invalidate();
			}
			else
			{
				highlightedView = null;
			}
			break;
		}
		case 7:
		{
			// Only the sender keeps its hover look; the other reply views are cleared.
			ThreadedCommentView view = sender as ThreadedCommentView;
			if (view != null)
			{
				ClearOtherHovers(view);
			}
			break;
		}
		case 8:
			Popup?.HidePopup();
			break;
		case 9:
			activeView = null;
			ClearHighlight();
			break;
		case 10:
			if (Popup != null)
			{
				Popup.BorderEnabled = false;
				Popup.Invalidate(invalidateChildren: false);
			}
			break;
		case 11:
			if (Popup != null)
			{
				Popup.BorderEnabled = true;
				Popup.Invalidate(invalidateChildren: false);
			}
			break;
		// Records the sender as active and updates the header actions for the current scroll
		// value.
		case 12:
		{
			if (!(sender is ThreadedCommentView view))
			{
				break;
			}
			activeView = view;
			headerView?.SetShowActions(contentContainer.VerticalScroll.Value <= scrollThreshold);
			break;
		}
		}
	}

	/// <summary>
	/// Auto-hide is turned off first, so the popup stays open once the user interacts with it.
	/// </summary>
	private void ActivatePopupCell(bool? activate = true)
	{
		if (Popup != null)
		{
			Popup.AutoHideEnabled = false;
			Popup.ActivateCell(activate);
		}
	}

	private void OnPointerEntered(object sender, EventArgs e)
	{
		if (!isPointerInside)
		{
			isPointerInside = true;
			Popup?.StartHover();
		}
	}

	/// <summary>
	/// Moving between child controls fires a leave before the next enter, so a leave counts only
	/// when the cursor is outside the panel's screen rectangle. Then hover flags clear and the
	/// popup decides whether to hide.
	/// </summary>
	private void OnPointerLeft(object sender, EventArgs e)
	{
		if (isPointerInside && !RectangleToScreen(ClientRectangle).Contains(Control.MousePosition))
		{
			isPointerInside = false;
			ClearHoverState();
			Popup?.HideIfMouseLeft();
		}
	}

	/// <summary>
	/// Returns true when the key is consumed. It returns false while a view is active, an edit runs
	/// or the input shows its actions, so the focused editor gets the keys. Without threadView,
	/// only Escape is handled.
	/// </summary>
	private bool HandleNavigationKey(Keys key)
	{
		bool noThread = threadView == null;
		if (!noThread)
		{
			if (activeView != null || editingView != null || (input != null && input.IsActionsVisible))
			{
				return false;
			}
			bool isUpKey = false;
			switch (key)
			{
			case Keys.Escape:
			{
				AutoHidePopup popup = Popup;
				if (popup != null)
				{
					popup.HidePopup();
				}
				return true;
			}
			case Keys.Left:
				BeginNavigation();
				if (highlightedView != null)
				{
					highlightedView.Highlighted = false;
					highlightedView = null;
				}
				return true;
			case Keys.Up:
				isUpKey = true;
				break;
			case Keys.Right:
			case Keys.Down:
				break;
			default:
				return true;
			}
			// Up moves to a higher replyViews index, because the list runs from bottom to top.
			// Right behaves like Down. Example with replies [r2, r1, r0]: Down from threadView
			// highlights r0 at index 2; Up from r0 returns to threadView; Down from r1 goes to r2;
			// Down from r2 stays.
			ThreadedCommentView current = highlightedView;
			if (replyViews != null && replyViews.Count > 0)
			{
				if (current == threadView)
				{
					if (!isUpKey)
					{
						threadView.Highlighted = false;
						replyViews[replyViews.Count - 1].Highlighted = true;
						highlightedView = replyViews[replyViews.Count - 1];
						contentContainer.ScrollIntoView(highlightedView);
					}
				}
				else
				{
					// BinarySearch needs replyViews sorted by ThreadedCommentComparer; a negative
					// result leaves the highlight unchanged.
					int num = replyViews.BinarySearch(current, new ThreadedCommentComparer());
					if (num >= 0)
					{
						int count = replyViews.Count;
						if (isUpKey)
						{
							if (num == count - 1)
							{
								current.Highlighted = false;
								threadView.Highlighted = true;
								highlightedView = threadView;
								contentContainer.ScrollIntoView(highlightedView);
								return true;
							}
							num++;
						}
						else
						{
							num--;
						}
						if (num >= 0 && num < count)
						{
							current.Highlighted = false;
							replyViews[num].Highlighted = true;
							highlightedView = replyViews[num];
							contentContainer.ScrollIntoView(highlightedView);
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

	private void OnContentSizeChanged(object sender, EventArgs e)
	{
		Popup?.Invalidate(invalidateChildren: false);
	}

	/// <summary>
	/// headerView must exist, so this is valid only after BindThread.
	/// </summary>
	private void ClearHoverState()
	{
		headerView.IsHovered = false;
		if (threadView != null)
		{
			threadView.IsHovered = false;
		}
		if (replyViews != null)
		{
			int i = 0;
			for (int count = replyViews.Count; i < count; i++)
			{
				replyViews[i].IsHovered = false;
			}
		}
		if (input != null)
		{
			input.IsPointerInside = false;
		}
	}

	/// <summary>
	/// Resolved threads get a different background from the white one; thread must be set.
	/// </summary>
	private void UpdateBackColor()
	{
		BackColor = (thread.Resolved ? Color.FromArgb(245, 245, 245) : Color.White);
	}

	/// <summary>
	/// Hides every reply view and makes it unresponsive, then labels the link. A count of 1 uses
	/// the singular text; any other count is formatted in, so 4 gives moreRepliesFormat filled with
	/// 4.
	/// </summary>
	private void CollapseReplies()
	{
		if (replyViews != null)
		{
			int i = 0;
			for (int count = replyViews.Count; i < count; i++)
			{
				replyViews[i].Hide();
				replyViews[i].Interactive = false;
			}
		}
		int count2 = ((ICommentsThreaded)thread).Count;
		moreRepliesLabel.Text = ((count2 == 1) ? oneMoreReplyText : string.Format(moreRepliesFormat, count2));
	}

	private void UpdateHiddenLink()
	{
	}

	/// <summary>
	/// Lays out the thread again without flicker. WM_SETREDRAW with 0 stops the popup repainting;
	/// every reply is shown and made interactive and the link row hidden. A first pass lays out the
	/// container, panel and popup, and a second lays out the thread and each reply view. Redraw
	/// comes back on only at the end, followed by a full invalidate and repositioning.
	/// </summary>
	internal void RefreshLayout()
	{
		if (Popup != null)
		{
			NativeMethods.SendMessage(Popup.Handle, NativeMethods.WindowMessages.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
			Popup.SuspendLayout();
			Popup.ScheduleHide();
		}
		contentContainer.SuspendLayout();
		SuspendLayout();
		SetRepliesInteractive();
		if (replyViews != null)
		{
			int i = 0;
			for (int count = replyViews.Count; i < count; i++)
			{
				replyViews[i].Show();
			}
		}
		if (hiddenLinkPanel != null)
		{
			hiddenLinkPanel.Hide();
		}
		contentContainer.ResumeLayout(false);
		contentContainer.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
		Popup?.ResumeLayout(false);
		Popup?.PerformLayout();
		contentContainer.SuspendLayout();
		SuspendLayout();
		Popup?.SuspendLayout();
		threadView?.PerformLayout();
		if (replyViews != null)
		{
			foreach (ThreadedCommentView item in replyViews)
			{
				item.PerformLayout();
			}
		}
		contentContainer.ResumeLayout(false);
		contentContainer.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
		if (Popup != null)
		{
			NativeMethods.SendMessage(Popup.Handle, NativeMethods.WindowMessages.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
			Popup.ResumeLayout(false);
			Popup.PerformLayout();
			Popup.Invalidate(invalidateChildren: true);
			Popup.PositionPopup(false);
			Popup.ScheduleShow();
		}
	}

	private void BeginNavigation()
	{
	}

	/// <summary>
	/// Returns the panel to its opening state and scrolls to the top. Setting AutoScrollPosition
	/// directly does not raise ViewportChanged, so header actions are set explicitly.
	/// </summary>
	internal void ResetView(bool resetInput)
	{
		if (resetInput)
		{
			input?.ResetInput(false);
			ActiveControl = null;
		}
		headerView?.SetShowActions(true);
		ClearHighlight();
		RefreshAnchorAddress();
		contentContainer.AutoScrollPosition = new Point(0, 0);
	}

	private void SetRepliesInteractive(bool interactive = true)
	{
		if (threadView != null)
		{
			threadView.Interactive = interactive;
		}
		if (replyViews != null)
		{
			foreach (ThreadedCommentView item in replyViews)
			{
				item.Interactive = interactive;
			}
		}
	}

	/// <summary>
	/// Also clears FocusActive, which ProcessCmdKey checks for Shift+Tab.
	/// </summary>
	private void ClearHighlight()
	{
		if (highlightedView != null)
		{
			highlightedView.Highlighted = false;
			highlightedView.FocusActive = false;
			highlightedView = null;
		}
	}

	private void ClearOtherHovers(ThreadedCommentView hoveredView)
	{
		if (replyViews != null)
		{
			foreach (ThreadedCommentView item in replyViews)
			{
				if (item != hoveredView)
				{
					item.SetHovered(false);
				}
			}
		}
	}

	private void SetActionsVisible(bool visible)
	{
		headerView.SetActionsVisible(visible);
		if (replyViews != null)
		{
			foreach (ThreadedCommentView item in replyViews)
			{
				item.SetActionsVisible(visible);
			}
		}
	}

	/// <summary>
	/// Covers the header and reply views but not threadView, whose state is controlled through
	/// Interactive.
	/// </summary>
	private void SetSuspended(bool suspended)
	{
		headerView.Suspended = suspended;
		if (replyViews != null)
		{
			foreach (ThreadedCommentView item in replyViews)
			{
				item.Suspended = suspended;
			}
		}
	}

	private void SetReplyMode(bool replyMode)
	{
		input.SetReplyMode(replyMode);
	}

	/// <summary>
	/// A negative Delta means scrolling down. Header actions follow the scroll position, reply
	/// icons are repainted, and the container is refreshed when it overlaps the input.
	/// </summary>
	private void OnContentMouseWheel(object sender, MouseEventArgs e)
	{
		if (!(sender is ScrollableControl scrollableControl))
		{
			return;
		}
		bool flag = e.Delta < 0;
		bool? flag2 = GetHeaderActionsState(flag, scrollableControl.AutoScrollPosition.Y);
		if (flag2.HasValue)
		{
			headerView?.SetShowActions(flag2.Value);
		}
		InvalidateReplyIcons();
		RefreshIfOverlapping();
	}

	/// <summary>
	/// AutoScrollPosition.Y is negative when scrolled, so with a threshold of 5: scrolling down at
	/// Y -8 gives false; scrolling up at Y -3 gives true; scrolling down at Y -2 gives null, which
	/// leaves the header as it is.
	/// </summary>
	private bool? GetHeaderActionsState(bool scrollingDown, int scrollY)
	{
		if (scrollingDown && scrollY <= -scrollThreshold)
		{
			return false;
		}
		if (!scrollingDown && scrollY >= -scrollThreshold)
		{
			return true;
		}
		return null;
	}

	/// <summary>
	/// Only a vertical move that changes the value updates the header actions. The header's
	/// pressedControl is cleared and repainted on every scroll event.
	/// </summary>
	private void OnContentScroll(object sender, ScrollEventArgs e)
	{
		ThreadedCommentView view = headerView;
		if (e.NewValue != e.OldValue && e.ScrollOrientation == ScrollOrientation.VerticalScroll)
		{
			view?.SetShowActions(e.NewValue <= scrollThreshold);
			InvalidateReplyIcons();
			RefreshIfOverlapping();
		}
		if (view != null)
		{
			Control control;
			if ((control = view.pressedControl) != null)
			{
				view.pressedControl = null;
				control.Invalidate(invalidateChildren: false);
			}
		}
	}

	/// <summary>
	/// Forces an immediate repaint of the container when its screen area intersects the area
	/// computed for the input.
	/// </summary>
	private void RefreshIfOverlapping()
	{
		if (input != null && contentContainer.RectangleToScreen(contentContainer.ClientRectangle).IntersectsWith(RectangleToScreen(input.ClientRectangle)))
		{
			contentContainer.Refresh();
		}
	}

	/// <summary>
	/// Each reply view gets the container's visible screen rectangle to invalidate its icon area
	/// against.
	/// </summary>
	private void InvalidateReplyIcons()
	{
		Rectangle parentControlScreenCoordinate = contentContainer.RectangleToScreen(contentContainer.ClientRectangle);
		if (replyViews != null)
		{
			int i = 0;
			for (int count = replyViews.Count; i < count; i++)
			{
				replyViews[i].InvalidateIconArea(parentControlScreenCoordinate);
			}
		}
	}

	/// <summary>
	/// Turning scrolling off always shows the header actions: GetHeaderActionsState(false, 0)
	/// checks 0 &gt;= -5 and returns true.
	/// </summary>
	internal void SetAutoScroll(bool autoScroll)
	{
		contentContainer.AutoScroll = autoScroll;
		if (!autoScroll)
		{
			bool? flag = GetHeaderActionsState(false, 0);
			if (flag.HasValue)
			{
				headerView.SetShowActions(flag.Value);
			}
		}
	}

	/// <summary>
	/// Priority goes to an in-place edit, then the error display, then the input.
	/// </summary>
	internal void ActivateEditor(bool showError = false)
	{
		if (editingView != null)
		{
			editingView.FocusEditorIfEditing();
		}
		else if (showError)
		{
			input?.ShowError();
		}
		else
		{
			input?.FocusInput();
		}
	}

	/// <summary>
	/// A throwaway view built from the comment serves only as the search key for
	/// ThreadedCommentComparer, against threadView or the sorted replyViews.
	/// </summary>
	internal void ApplyThreadCommand(ThreadedCommandAction action, ICommentThreaded comment)
	{
		ThreadedCommentView item = new ThreadedCommentView(comment);
		ThreadedCommentComparer comparer = new ThreadedCommentComparer();
		switch (action)
		{
		case ThreadedCommandAction.Add:
		{
			// A miss returns the complement of the insertion point, so ~num gives it back: -3
			// becomes index 2, and with no list -1 becomes 0. A hit means the reply is already
			// shown and nothing is added.
			int num = ((replyViews != null) ? replyViews.BinarySearch(item, comparer) : (-1));
			if (num < 0)
			{
				ThreadedCommentView view = AddReplyView(comment, ~num);
				view.PerformLayout();
			}
			break;
		}
		case ThreadedCommandAction.Edit:
			// The view being edited in place is skipped, so incoming text does not replace what
			// the user is typing.
			if (comparer.Compare(threadView, item) == 0 && threadView != editingView)
			{
				headerView.Comment = (threadView.Comment = comment);
				thread = comment;
				threadView.CommentText = comment.Text(null, -1, null);
			}
			else
			{
				int num = ((replyViews != null) ? replyViews.BinarySearch(item, comparer) : (-1));
				if (num >= 0 && replyViews[num] != editingView)
				{
					replyViews[num].Comment = comment;
					replyViews[num].CommentText = comment.Text(null, -1, null);
				}
			}
			break;
		case ThreadedCommandAction.Delete:
			// When the first comment itself matches, the popup is hidden and the edit ended
			// instead of removing a view.
			if (comparer.Compare(threadView, item) == 0)
			{
				if (Popup != null)
				{
					Popup.HidePopup();
					Popup.View.EndThreadedCommentEdit(true, true, true);
				}
				break;
			}
			if (replyViews != null)
			{
				int num = replyViews.BinarySearch(item, comparer);
				if (num >= 0)
				{
					ThreadedCommentView removed = replyViews[num];
					replyViews.RemoveAt(num);
					// Disposing the view also removes it from the container. When a scrollbar
					// shows, the reply now at the same index, the one that sat just above it, is
					// scrolled to; otherwise the header actions are shown.
					removed.Dispose();
					threadView.FocusDate();
					if (contentContainer.VerticalScroll.Visible)
					{
						if (replyViews.Count > num)
						{
							contentContainer.ScrollControlIntoView(replyViews[num]);
						}
					}
					else
					{
						headerView.SetShowActions(true);
					}
					InvalidateReplyIcons();
				}
			}
			break;
		// Only the first comment carries the resolved state; the header and panel switch between
		// the resolved and unresolved layouts.
		case ThreadedCommandAction.Resolve:
			if (comparer.Compare(threadView, item) == 0)
			{
				headerView.Comment = (threadView.Comment = comment);
				thread = comment;
				headerView.RefreshState();
				if (thread.Resolved)
				{
					ApplyResolvedState();
				}
				else
				{
					ApplyUnresolvedState();
				}
			}
			break;
		}
	}

	/// <summary>
	/// Calls with true and false must come in pairs; ResumeLayout with no argument also runs any
	/// pending layout.
	/// </summary>
	internal void SuspendAll(bool suspend)
	{
		if (headerView != null)
		{
			if (suspend)
			{
				headerView.SuspendLayout();
			}
			else
			{
				headerView.ResumeLayout();
			}
		}
		if (threadView != null)
		{
			if (suspend)
			{
				threadView.SuspendLayout();
			}
			else
			{
				threadView.ResumeLayout();
			}
		}
		if (replyViews != null && replyViews.Count > 0)
		{
			if (suspend)
			{
				int i = 0;
				for (int count = replyViews.Count; i < count; i++)
				{
					replyViews[i].SuspendLayout();
				}
			}
			else
			{
				int j = 0;
				for (int count2 = replyViews.Count; j < count2; j++)
				{
					replyViews[j].ResumeLayout();
				}
			}
		}
		if (input != null)
		{
			if (suspend)
			{
				input.SuspendLayout();
			}
			else
			{
				input.ResumeLayout();
			}
		}
	}

	/// <summary>
	/// Child controls are disposed by the base call; only the designer container needs explicit
	/// disposal.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The container is added first, so it has the lowest child index. It is docked after the
	/// header and input that BindThread adds later, and fills the space between them.
	/// </summary>
	private void InitializeComponent()
	{
		contentContainer = new ContentContainer();
		contentContainer.SuspendLayout();
		contentContainer.AutoScroll = true;
		contentContainer.AutoSize = true;
		contentContainer.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		contentContainer.Dock = DockStyle.Fill;
		contentContainer.Location = new Point(0, 0);
		contentContainer.Padding = new Padding(0, 0, 3, 0);
		contentContainer.Name = "pnlContentContainer";
		contentContainer.Size = new Size(0, 20);
		contentContainer.TabIndex = 1;
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.AutoSize = true;
		AutoSizeMode = AutoSizeMode.GrowAndShrink;
		BackColor = Color.White;
		base.Controls.Add(contentContainer);
		base.Name = "ThreadedCommentPanel";
		base.Size = new Size(0, 20);
		contentContainer.ResumeLayout(false);
		contentContainer.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}
}
