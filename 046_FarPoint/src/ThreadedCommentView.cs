/*
 * Shows one threaded comment as a composite WinForms control, built in one of three layouts chosen
 * by the Marker mode. Marker1 builds only the header row and, for resolved threads, a resolved
 * strip; Marker2 builds only the body with text, date and save/cancel row; any other mode builds
 * both. Clicks, keys and menu items are turned into integer action codes that go through
 * PerformAction, which runs edits, deletions and resolve toggles as ThreadedCommentCommand objects
 * on the root workbook's UndoManager and then forwards the code to ActionRequested listeners. The
 * hover, highlight, focus, lock and active flags are shared state that UpdateButtons reads to
 * decide whether the header buttons show. Edit mode starts with BeginEdit or the edit button and
 * ends with save or cancel, from the buttons or from Ctrl+Enter and Escape.
 */
#nullable disable
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FontStyle = System.Drawing.FontStyle;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

internal partial class ThreadedCommentView : UserControl
{
	/// <summary>
	/// Cast to Workbook in SetEditMode and to SpreadWorkbookImpl in PerformAction, so it must be an
	/// instance of both for editing and commands to work.
	/// </summary>
	private IWorkbook workbook;

	/// <summary>
	/// May be null: PerformAction then does nothing, IsThreadRoot is true, IsResolved is false and
	/// the header shows the workbook set's user name.
	/// </summary>
	private ICommentThreaded comment;

	/// <summary>
	/// Set by the edit action and cleared by save and cancel; OnLoad, ActivateEditor and
	/// GetCaretLocation read it.
	/// </summary>
	private bool isEditing;

	/// <summary>
	/// Action codes travel as plain ints through PerformAction, button and menu item Tags and
	/// IndexEventArgs; the code mostly uses the literal numbers, so these values must stay in step
	/// with them.
	/// </summary>
	private const int ActionEdit = 0;

	private const int ActionDelete = 1;

	private const int ActionSave = 2;

	private const int ActionCancel = 3;

	private const int ActionResolve = 4;

	private const int ActionReopen = 5;

	private const int ActionSelect = 6;

	/// <summary>
	/// Sent on mouse entry only to notify listeners; PerformAction has no case for it.
	/// </summary>
	private const int ActionHover = 7;

	/// <summary>
	/// Raised directly from the date label's Escape key rather than through PerformAction.
	/// </summary>
	private const int ActionEscape = 8;

	/// <summary>
	/// Codes 9 to 11 report the menu being shown, opened and closed, and 12 a click on the comment
	/// text; all are raised straight to listeners.
	/// </summary>
	private const int ActionMenuShown = 9;

	private const int ActionMenuOpened = 10;

	private const int ActionMenuClosed = 11;

	private const int ActionTextClicked = 12;

	/// <summary>
	/// These three sizes are static, so they are measured once from font heights and shared by
	/// every instance; zero means not yet measured.
	/// </summary>
	private static int nameIconSize;

	private static int headerButtonSize;

	private static int editButtonHeight;

	/// <summary>
	/// Same height cap that IsActive applies to the content panel when the view becomes inactive.
	/// </summary>
	private const int CollapsedMaxHeight = 62;

	private const int SmallGlyphSize = 12;

	private const int LargeGlyphSize = 14;

	private const int ResolvedButtonWidth = 35;

	private static Color MenuDotColor = Color.FromArgb(37, 36, 35);

	private static Color HoverBackColor = Color.FromArgb(210, 208, 206);

	private static Color FocusBorderColor = Color.Black;

	private static Color PressedBackColor = Color.FromArgb(179, 176, 173);

	/// <summary>
	/// Chooses which parts exist: Marker1 has the header only, Marker2 the body only, other values
	/// both; controls of the missing part stay null, which is why many members check the mode or
	/// test for null.
	/// </summary>
	private Marker mode;

	/// <summary>
	/// Handed to the context menu when CreateContextMenu builds it.
	/// </summary>
	private ToolStripRenderer renderer;

	/// <summary>
	/// Null until CreateResolvedPanel runs, either from Initialize for a resolved comment in
	/// Marker1 or later from RefreshMenu.
	/// </summary>
	private Panel resolvedPanel;

	private Panel resolvedIconPanel;

	private Button reopenButton;

	internal Button deleteThreadButton;

	private Label resolvedLabel;

	private Label nameLabel;

	private PictureBox iconPictureBox;

	private FlowLayoutPanel topLeftPanel;

	private Panel topPanel;

	internal CueOverrideButton menuButton;

	private Panel topRightPanel;

	private Label addressLabel;

	private AutoGrowTextBox commentTextBox;

	private Panel bottomPanel;

	private Panel contentContainerPanel;

	private Panel contentPanel;

	/// <summary>
	/// Holds the save and cancel buttons; it is hidden except while editing.
	/// </summary>
	internal Panel buttonsPanel;

	private HoverButton saveButton;

	private HoverButton cancelButton;

	internal CueOverrideButton editButton;

	/// <summary>
	/// Shows the localized save prompt below the text while editing.
	/// </summary>
	private Panel confirmSavePanel;

	private Label confirmSaveLabel;

	private Panel datePanel;

	private Label dateLabel;

	/// <summary>
	/// Built lazily on the first left click of the menu button.
	/// </summary>
	private ContextMenuStripEx contextMenu;

	/// <summary>
	/// Tells the menu button click to hide the menu instead of showing it; also drives the menu
	/// button's pressed background.
	/// </summary>
	private bool menuShown;

	/// <summary>
	/// Backing fields for the four internal events, each replaced atomically by the custom
	/// accessors.
	/// </summary>
	private EventHandler actionRequested;

	private EventHandler hoverStarted;

	private EventHandler hoverEnded;

	private EventHandler contentResized;

	private bool isHovered;

	/// <summary>
	/// The header button that draws a focus rectangle after a left mouse press; cleared when that
	/// button loses focus.
	/// </summary>
	internal Control focusedControl;

	private bool isHighlighted;

	private bool isFocused;

	/// <summary>
	/// While set, hover changes are ignored and UpdateButtons hides the header buttons.
	/// </summary>
	private bool isLocked;

	/// <summary>
	/// Set to true by Initialize; when false the content is height-capped and underlined, and
	/// clicks on the text move focus to the date label.
	/// </summary>
	private bool isActive;

	private FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof(ThreadedCommentView));

	private System.ComponentModel.IContainer components;

	private ToolTip toolTip;

	/// <summary>
	/// Toggled by SetHeaderVisible; in Marker1 a hidden header makes OnPaint draw a bottom
	/// separator line.
	/// </summary>
	private bool headerVisible = true;

	/// <summary>
	/// Replacing the comment refreshes only the author name and button visibility, not the text or
	/// date; outside Marker2 the value must not be null because its Author is read.
	/// </summary>
	internal ICommentThreaded Comment
	{
		get
		{
			return this.comment;
		}
		set
		{
			this.comment = value;
			if (this.mode != Marker.Marker2)
			{
				this.nameLabel.Text = value.Author.Name;
			}
			this.UpdateButtons();
		}
	}

	/// <summary>
	/// The date lives only in the label text, formatted with the current culture's short date and
	/// time pattern ("g"); the getter parses it back, so seconds are lost and text that does not
	/// parse yields null.
	/// </summary>
	public DateTime? CommentDate
	{
		get
		{
			DateTime dateTime;
			if (DateTime.TryParseExact(this.dateLabel.Text, "g", null, DateTimeStyles.None, out dateTime))
			{
				return new DateTime?(dateTime);
			}
			return null;
		}
		set
		{
			// A null value leaves the label without text.
			this.dateLabel.Text = (value.HasValue ? value.Value.ToString("g") : null);
		}
	}

	/// <summary>
	/// The setter normalizes line breaks for the multiline text box; the getter returns the box
	/// contents as typed, including unsaved edits.
	/// </summary>
	public string CommentText
	{
		get
		{
			return this.commentTextBox.Text;
		}
		set
		{
			this.commentTextBox.Text = this.NormalizeNewLines(value);
		}
	}

	/// <summary>
	/// Example with Environment.NewLine as "\r\n": "a\r\nb\nc" becomes "a\nb\nc" and then
	/// "a\r\nb\r\nc".
	/// </summary>
	private string NormalizeNewLines(string text)
	{
		// Null passes through as null. Existing "\r\n" pairs are first reduced to "\n", so they
		// are not given a second "\r".
		return text?.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
	}

	/// <summary>
	/// Fill colour of the author's round initials icon.
	/// </summary>
	private Color IconColor
	{
		get
		{
			return Color.FromArgb(192, 0, 192);
		}
	}

	/// <summary>
	/// Builds only the tool tip container; header and body controls are created by Initialize,
	/// which only the public constructor with a workbook runs.
	/// </summary>
	public ThreadedCommentView()
	{
		this.InitializeComponent();
	}

	/// <summary>
	/// Stores the comment without building header or body, so those controls stay null on such an
	/// instance.
	/// </summary>
	internal ThreadedCommentView(ICommentThreaded comment) : this()
	{
		this.comment = comment;
	}

	public ThreadedCommentView(IWorkbook workbook, ICommentThreaded comment, ToolStripRenderer renderer, Marker mode = Marker.Marker3, string address = null, bool readOnly = false) : this()
	{
		this.Initialize(workbook, comment, renderer, mode, address, readOnly);
	}

	/// <summary>
	/// Stores the shared state first, because CreateBody, CreateHeader and UpdateButtons read
	/// comment, mode and workbook.
	/// </summary>
	private void Initialize(IWorkbook workbook, ICommentThreaded comment, ToolStripRenderer renderer, Marker mode, string address, bool readOnly)
	{
		this.renderer = renderer;
		this.isActive = true;
		this.mode = mode;
		this.workbook = workbook;
		this.comment = comment;
		if (mode != Marker.Marker1)
		{
			if (mode != Marker.Marker2)
			{
				// The body is added before the header: with Dock Top the control added last docks
				// first, so the header ends up above the body.
				this.CreateBody();
				this.CreateHeader();
				this.UpdateButtons();
			}
			else
			{
				this.CreateBody();
			}
		}
		else
		{
			this.CreateHeader();
			if (this.IsResolved)
			{
				// Added after the header, so it docks above it.
				this.CreateResolvedPanel(readOnly);
			}
			this.UpdateButtons();
			// A null or empty address leaves the label with no text.
			if (!string.IsNullOrEmpty(address))
			{
				this.addressLabel.Text = address;
			}
			else
			{
				this.addressLabel.Text = string.Empty;
			}
		}
		// Replies are indented 26 px on the left; a thread root, or a view without a comment, is
		// not indented.
		base.Padding = new Padding(this.IsThreadRoot ? 0 : 26, 0, 0, 0);
	}

	/// <summary>
	/// Builds the strip shown for a resolved thread: icon on the left, label, then reopen and
	/// delete thread buttons docked right. It is added to the view last, so it docks above the
	/// controls already there.
	/// </summary>
	private void CreateResolvedPanel(bool readOnly = false)
	{
		this.resolvedPanel = new Panel();
		this.resolvedLabel = new Label();
		this.reopenButton = new Button();
		this.deleteThreadButton = new Button();
		this.resolvedIconPanel = new Panel();
		this.resolvedPanel.SuspendLayout();
		base.SuspendLayout();
		this.resolvedPanel.AutoSize = true;
		this.resolvedPanel.Controls.Add(this.resolvedLabel);
		this.resolvedPanel.Controls.Add(this.reopenButton);
		this.resolvedPanel.Controls.Add(this.deleteThreadButton);
		this.resolvedPanel.Controls.Add(this.resolvedIconPanel);
		this.resolvedPanel.Dock = DockStyle.Top;
		this.resolvedPanel.Location = new Point(0, 0);
		this.resolvedPanel.MinimumSize = new Size(0, 28);
		this.resolvedPanel.Name = "pnlResolved";
		this.resolvedPanel.Size = new Size(767, 28);
		this.resolvedPanel.TabIndex = 0;
		this.resolvedLabel.AutoSize = true;
		this.resolvedLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.resolvedLabel.Location = new Point(37, 8);
		this.resolvedLabel.Name = "lblResolved";
		this.resolvedLabel.Size = new Size(60, 13);
		this.resolvedLabel.TabIndex = 6;
		this.resolvedLabel.Text = "Resolved";
		this.reopenButton.Dock = DockStyle.Right;
		this.reopenButton.FlatStyle = FlatStyle.Flat;
		this.reopenButton.FlatAppearance.BorderSize = 0;
		this.reopenButton.Location = new Point(664, 0);
		this.reopenButton.Name = "btnReopen";
		this.reopenButton.Size = new Size(35, 28);
		this.reopenButton.UseVisualStyleBackColor = true;
		// readOnly disables both buttons; RefreshMenu always passes false.
		this.reopenButton.Enabled = !readOnly;
		this.deleteThreadButton.Dock = DockStyle.Right;
		this.deleteThreadButton.FlatStyle = FlatStyle.Flat;
		this.deleteThreadButton.FlatAppearance.BorderSize = 0;
		this.deleteThreadButton.Location = new Point(719, 0);
		this.deleteThreadButton.Name = "btnDeleteThread";
		this.deleteThreadButton.Size = new Size(35, 28);
		this.deleteThreadButton.UseVisualStyleBackColor = true;
		this.deleteThreadButton.Enabled = !readOnly;
		this.resolvedIconPanel.Dock = DockStyle.Left;
		this.resolvedIconPanel.Location = new Point(0, 0);
		this.resolvedIconPanel.MinimumSize = new Size(30, 0);
		this.resolvedIconPanel.Name = "pnlResolvedIcon";
		this.resolvedIconPanel.Size = new Size(31, 28);
		base.Controls.Add(this.resolvedPanel);
		this.resolvedPanel.MouseEnter += this.OnChildMouseEnter;
		this.resolvedLabel.MouseEnter += this.OnChildMouseEnter;
		this.resolvedIconPanel.MouseEnter += this.OnChildMouseEnter;
		this.resolvedPanel.MouseLeave += this.OnChildMouseLeave;
		this.resolvedLabel.MouseLeave += this.OnChildMouseLeave;
		this.resolvedIconPanel.MouseLeave += this.OnChildMouseLeave;
		this.resolvedPanel.Click += this.OnChildClick;
		this.resolvedLabel.Click += this.OnChildClick;
		this.resolvedIconPanel.Click += this.OnChildClick;
		this.reopenButton.Click += this.OnButtonClick;
		this.deleteThreadButton.Click += this.OnButtonClick;
		this.resolvedIconPanel.Paint += this.OnResolvedIconPaint;
		this.deleteThreadButton.Paint += this.OnDeleteThreadButtonPaint;
		this.reopenButton.Paint += this.OnReopenButtonPaint;
		this.toolTip.SetToolTip(this.reopenButton, this.resources.GetString("Reopen_Text"));
		this.toolTip.SetToolTip(this.deleteThreadButton, this.resources.GetString("Delete_Thread_Text"));
		// OnButtonClick unboxes these Tags as action codes: 5 reopens the thread, 1 deletes it.
		this.reopenButton.Tag = 5;
		this.deleteThreadButton.Tag = 1;
		// Localized text replaces the placeholder set above.
		this.resolvedLabel.Text = this.resources.GetString("Resolved_Text");
		this.resolvedPanel.ResumeLayout(false);
		this.resolvedPanel.PerformLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	/// <summary>
	/// The button has no text; its face is a single glyph painted centered at 14 pt.
	/// </summary>
	private void OnDeleteThreadButtonPaint(object sender, PaintEventArgs e)
	{
		GraphicsDrawingContext.DrawCenteredString(e.Graphics, this.deleteThreadButton.ClientRectangle, Control.DefaultForeColor, "$", 14f);
	}

	/// <summary>
	/// Same scheme as the delete button, with its own glyph at 12 pt.
	/// </summary>
	private void OnReopenButtonPaint(object sender, PaintEventArgs e)
	{
		GraphicsDrawingContext.DrawCenteredString(e.Graphics, this.reopenButton.ClientRectangle, Control.DefaultForeColor, "%", 12f);
	}

	/// <summary>
	/// Builds the header row: the icon panel docked left, the name after it and a right panel
	/// holding address, edit and menu buttons. The name comes from the comment's author, or from
	/// the workbook set's user name when there is no comment.
	/// </summary>
	private void CreateHeader()
	{
		this.nameLabel = new Label();
		this.iconPictureBox = new PictureBox();
		this.topLeftPanel = new FlowLayoutPanel();
		this.topPanel = new Panel();
		this.topRightPanel = new Panel();
		this.addressLabel = new Label();
		this.menuButton = new CueOverrideButton(false, false);
		this.editButton = new CueOverrideButton(false, false);
		((ISupportInitialize)this.iconPictureBox).BeginInit();
		this.topLeftPanel.SuspendLayout();
		this.topPanel.SuspendLayout();
		this.topRightPanel.SuspendLayout();
		base.SuspendLayout();
		this.nameLabel.Dock = DockStyle.Left;
		this.nameLabel.Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 9.5f, FontStyle.Bold, GraphicsUnit.Point, 128);
		this.nameLabel.ForeColor = Color.FromArgb(37, 36, 35);
		this.nameLabel.Margin = new Padding(0);
		this.nameLabel.Name = "lblName";
		this.nameLabel.AutoSize = true;
		this.nameLabel.Padding = new Padding(4, 0, 0, 0);
		this.nameLabel.TextAlign = ContentAlignment.MiddleLeft;
		this.nameLabel.Click += this.OnChildClick;
		if (ThreadedCommentView.nameIconSize == 0)
		{
			// Height of "T" in the bold name font plus 4 px; both the icon square and the header
			// height derive from it.
			ThreadedCommentView.nameIconSize = TextRenderer.MeasureText("T", this.nameLabel.Font, new Size(0, 0), TextFormatFlags.TextBoxControl).Height + 4;
		}
		this.iconPictureBox.BackColor = Color.Purple;
		this.topLeftPanel.SetFlowBreak(this.iconPictureBox, true);
		this.iconPictureBox.Name = "picIcon";
		this.iconPictureBox.Size = new Size(ThreadedCommentView.nameIconSize, ThreadedCommentView.nameIconSize);
		this.iconPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
		this.iconPictureBox.TabIndex = 0;
		this.iconPictureBox.TabStop = false;
		this.iconPictureBox.Click += this.OnChildClick;
		this.topLeftPanel.Controls.Add(this.iconPictureBox);
		this.topLeftPanel.Dock = DockStyle.Left;
		this.topLeftPanel.Location = new Point(0, 0);
		this.topLeftPanel.Name = "pnlTopLeft";
		this.topLeftPanel.AutoSize = true;
		this.topPanel.BackColor = Color.Transparent;
		// Dock order runs from the last added control: topLeftPanel docks left first,
		// topRightPanel right, and nameLabel fills in after the icon.
		this.topPanel.Controls.Add(this.nameLabel);
		this.topPanel.Controls.Add(this.topRightPanel);
		this.topPanel.Controls.Add(this.topLeftPanel);
		this.topPanel.Dock = DockStyle.Top;
		this.topPanel.Margin = new Padding(0);
		this.topPanel.Padding = new Padding(2, 2, 6, 2);
		// The extra 6 px covers the 2 px top and bottom padding plus margin, e.g. an icon size of
		// 20 gives a 26 px header.
		this.topPanel.Height = ThreadedCommentView.nameIconSize + 6;
		this.topPanel.Name = "pnlTop";
		this.topPanel.TabIndex = 0;
		this.topRightPanel.Controls.Add(this.addressLabel);
		this.topRightPanel.Controls.Add(this.editButton);
		// The menu button is added last, so it docks rightmost, with the edit button to its left
		// and the address to the left of that.
		this.topRightPanel.Controls.Add(this.menuButton);
		this.topRightPanel.Dock = DockStyle.Right;
		this.topRightPanel.Name = "pnlTopRight";
		this.topRightPanel.AutoSize = true;
		if (this.mode == Marker.Marker1)
		{
			// In Marker1 the right panel shrinks to its content instead of keeping a minimum size.
			this.topRightPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		}
		this.topRightPanel.TabIndex = 0;
		this.addressLabel.Dock = DockStyle.Right;
		this.addressLabel.Font = new Font("Microsoft Sans Serif", 6.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.addressLabel.ForeColor = Color.FromArgb(37, 36, 35);
		this.addressLabel.Location = new Point(0, 6);
		this.addressLabel.Name = "lblAddress";
		this.addressLabel.Padding = new Padding(0);
		this.addressLabel.Text = string.Empty;
		this.addressLabel.TextAlign = ContentAlignment.MiddleRight;
		if (headerButtonSize == 0)
		{
			Font font = new Font(DrawingHelpers.EmbeddedFontFamily, 12f);
			// Height of "T" in the embedded 12 pt font plus 4 px; sets the square edit button and
			// the menu button height.
			headerButtonSize = TextRenderer.MeasureText("T", font, new Size(0, 0), TextFormatFlags.TextBoxControl).Height + 4;
			font.Dispose();
		}
		this.menuButton.Dock = DockStyle.Right;
		this.menuButton.FlatAppearance.BorderSize = 0;
		this.menuButton.FlatAppearance.MouseOverBackColor = ThreadedCommentView.HoverBackColor;
		this.menuButton.FlatAppearance.MouseDownBackColor = ThreadedCommentView.PressedBackColor;
		this.menuButton.FlatStyle = FlatStyle.Flat;
		this.menuButton.Name = "btnMenu";
		this.menuButton.Padding = new Padding(0);
		this.menuButton.TabIndex = 1;
		// The menu button is four thirds as wide as it is tall, e.g. size 21 gives a width of 28.
		this.menuButton.Width = (int)(ThreadedCommentView.headerButtonSize * 1.3333334f);
		this.menuButton.Height = ThreadedCommentView.headerButtonSize;
		// In Marker3 the header buttons stay out of the tab order until IsHighlighted turns them
		// on.
		this.menuButton.TabStop = !(this.mode == Marker.Marker3);
		this.editButton.Dock = DockStyle.Right;
		this.editButton.FlatAppearance.BorderSize = 0;
		this.editButton.FlatAppearance.MouseOverBackColor = ThreadedCommentView.HoverBackColor;
		this.editButton.FlatAppearance.MouseDownBackColor = ThreadedCommentView.PressedBackColor;
		this.editButton.FlatStyle = FlatStyle.Flat;
		this.editButton.Name = "btnEdit";
		this.editButton.Padding = new Padding(0);
		this.editButton.TabIndex = 0;
		this.editButton.Width = ThreadedCommentView.headerButtonSize;
		this.editButton.Height = ThreadedCommentView.headerButtonSize;
		this.editButton.TextAlign = ContentAlignment.MiddleCenter;
		this.editButton.TabStop = !(this.mode == Marker.Marker3);
		base.Controls.Add(this.topPanel);
		this.iconPictureBox.Paint += this.OnIconPaint;
		this.iconPictureBox.MouseEnter += this.OnChildMouseEnter;
		this.topPanel.MouseEnter += this.OnChildMouseEnter;
		this.topRightPanel.MouseEnter += this.OnChildMouseEnter;
		this.topLeftPanel.MouseEnter += this.OnChildMouseEnter;
		this.addressLabel.MouseEnter += this.OnChildMouseEnter;
		this.nameLabel.MouseEnter += this.OnChildMouseEnter;
		this.iconPictureBox.MouseLeave += this.OnChildMouseLeave;
		this.topPanel.MouseLeave += this.OnChildMouseLeave;
		this.topLeftPanel.MouseLeave += this.OnChildMouseLeave;
		this.topRightPanel.MouseLeave += this.OnChildMouseLeave;
		this.nameLabel.MouseLeave += this.OnChildMouseLeave;
		this.topPanel.Click += this.OnChildClick;
		this.topRightPanel.Click += this.OnChildClick;
		this.topLeftPanel.Click += this.OnChildClick;
		this.nameLabel.Click += this.OnChildClick;
		this.addressLabel.Click += this.OnChildClick;
		this.toolTip.SetToolTip(this.editButton, this.resources.GetString("Edit_Comment_Text"));
		this.editButton.Click += this.OnEditButtonClick;
		this.editButton.Paint += this.OnEditButtonPaint;
		this.editButton.MouseDown += this.OnEditButtonMouseDown;
		this.editButton.LostFocus += this.OnButtonLostFocus;
		// A thread root gets the thread-level menu tool tip; replies get the comment-level one,
		// matching the items CreateContextMenu builds.
		this.toolTip.SetToolTip(this.menuButton, this.IsThreadRoot ? this.resources.GetString("More_Action_Tooltip") : this.resources.GetString("MoreAction_Comment_Tooltip"));
		this.menuButton.Click += this.OnMenuButtonClick;
		this.menuButton.Paint += this.OnMenuButtonPaint;
		this.menuButton.MouseDown += this.OnMenuButtonMouseDown;
		this.menuButton.LostFocus += this.OnButtonLostFocus;
		((ISupportInitialize)this.iconPictureBox).EndInit();
		if (this.comment == null)
		{
			// With no comment yet, the current user's name fills the header; this assumes workbook
			// is set.
			this.nameLabel.Text = this.workbook.WorkbookSet.UserName;
		}
		else
		{
			this.nameLabel.Text = this.comment.Author.Name;
		}
		this.topLeftPanel.ResumeLayout(false);
		this.topPanel.ResumeLayout(false);
		this.topRightPanel.ResumeLayout(false);
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	private void OnEditButtonClick(object sender, EventArgs e)
	{
		this.PerformAction(0);
	}

	/// <summary>
	/// Builds the body: a content container with the text box and, below it, a bottom panel
	/// stacking date, save prompt and save/cancel buttons. Text and date come from the comment when
	/// there is one; otherwise the placeholders remain.
	/// </summary>
	private void CreateBody()
	{
		this.bottomPanel = new Panel();
		this.buttonsPanel = new Panel();
		this.saveButton = new HoverButton();
		this.cancelButton = new HoverButton();
		this.confirmSavePanel = new Panel();
		this.confirmSaveLabel = new Label();
		this.datePanel = new Panel();
		this.dateLabel = new Label();
		this.contentPanel = new Panel();
		this.commentTextBox = new AutoGrowTextBox();
		this.contentContainerPanel = new Panel();
		this.bottomPanel.SuspendLayout();
		this.buttonsPanel.SuspendLayout();
		this.confirmSavePanel.SuspendLayout();
		this.datePanel.SuspendLayout();
		this.contentPanel.SuspendLayout();
		this.contentContainerPanel.SuspendLayout();
		base.SuspendLayout();
		this.bottomPanel.AutoSize = true;
		this.bottomPanel.BackColor = Color.Transparent;
		this.bottomPanel.Controls.Add(this.buttonsPanel);
		this.bottomPanel.Controls.Add(this.confirmSavePanel);
		// Added last, so the date panel docks topmost, with the save prompt below it and the
		// buttons row at the bottom.
		this.bottomPanel.Controls.Add(this.datePanel);
		this.bottomPanel.Dock = DockStyle.Top;
		this.bottomPanel.Location = new Point(0, 20);
		this.bottomPanel.Margin = new Padding(0);
		this.bottomPanel.Name = "pnlBottom";
		this.bottomPanel.Size = new Size(767, 57);
		this.bottomPanel.TabIndex = 1;
		if (ThreadedCommentView.editButtonHeight == 0)
		{
			Font font = new Font(DrawingHelpers.EmbeddedFontFamily, 14f);
			// Height of "T" in the embedded 14 pt font, without padding; used as the height of the
			// save and cancel buttons.
			ThreadedCommentView.editButtonHeight = TextRenderer.MeasureText("T", font, new Size(0, 0), TextFormatFlags.TextBoxControl).Height;
			font.Dispose();
		}
		// Buttons are 1.5 times as wide as they are tall, e.g. a height of 25 gives a width of 37.
		int num = (int)(ThreadedCommentView.editButtonHeight * 1.5f);
		this.buttonsPanel.Controls.Add(this.saveButton);
		this.buttonsPanel.Controls.Add(this.cancelButton);
		this.buttonsPanel.Dock = DockStyle.Top;
		this.buttonsPanel.Location = new Point(0, 30);
		this.buttonsPanel.Padding = new Padding(0, 3, 12, 3);
		this.buttonsPanel.Name = "pnlButtons";
		this.buttonsPanel.Size = new Size(767, ThreadedCommentView.editButtonHeight + 6);
		this.buttonsPanel.TabIndex = 0;
		this.buttonsPanel.Visible = false;
		this.buttonsPanel.LocationChanged += this.OnButtonsPanelLocationChanged;
		this.saveButton.Anchor = AnchorStyles.Right;
		// Places the save button left of the right-docked cancel button, e.g. with width 37 the x
		// position is 767 - 74 - 17 = 676; the right anchor keeps that gap when the panel resizes.
		this.saveButton.Location = new Point(this.buttonsPanel.Width - num * 2 - 17, 3);
		this.saveButton.Cursor = Cursors.Hand;
		this.saveButton.Name = "btnEditSave";
		this.saveButton.AutoSize = false;
		this.saveButton.Height = ThreadedCommentView.editButtonHeight;
		this.saveButton.Width = num;
		this.saveButton.TabIndex = 0;
		// Replaced by an int later in this method; OnButtonClick unboxes the Tag, so the final
		// value must be an int.
		this.saveButton.Tag = "Edit";
		this.saveButton.BackColor = Color.FromArgb(33, 115, 70);
		this.saveButton.HighlightColor = -15836113;
		this.saveButton.BorderColor = -15836113;
		this.saveButton.LabelText = "#";
		this.cancelButton.Dock = DockStyle.Right;
		this.cancelButton.Cursor = Cursors.Hand;
		this.cancelButton.Name = "btnDelete";
		this.cancelButton.TabIndex = 1;
		this.cancelButton.Tag = "Delete";
		this.cancelButton.AutoSize = false;
		this.cancelButton.Height = ThreadedCommentView.editButtonHeight;
		this.cancelButton.Width = num;
		this.cancelButton.BackColor = Control.DefaultBackColor;
		this.cancelButton.BorderColor = -3026479;
		this.cancelButton.HighlightColor = -3026479;
		this.confirmSavePanel.AutoSize = true;
		this.confirmSavePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.confirmSavePanel.Controls.Add(this.confirmSaveLabel);
		this.confirmSavePanel.Dock = DockStyle.Top;
		this.confirmSavePanel.Location = new Point(0, 15);
		this.confirmSavePanel.Margin = new Padding(0);
		this.confirmSavePanel.Name = "pnlConfirmSave";
		this.confirmSavePanel.Size = new Size(767, 15);
		this.confirmSavePanel.TabIndex = 1;
		this.confirmSaveLabel.AutoSize = true;
		this.confirmSaveLabel.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.confirmSaveLabel.ForeColor = Color.FromArgb(165, 0, 0);
		this.confirmSaveLabel.Location = new Point(43, 0);
		this.confirmSaveLabel.Margin = new Padding(0);
		this.confirmSaveLabel.Name = "lblConfirmSave";
		this.confirmSaveLabel.Size = new Size(222, 15);
		this.confirmSaveLabel.TabIndex = 0;
		// Placeholder text; the localized string set near the end of this method replaces it.
		this.confirmSaveLabel.Text = "Please save your comment (Ctrl+Enter).";
		this.confirmSaveLabel.TextAlign = ContentAlignment.MiddleLeft;
		this.datePanel.AutoSize = true;
		this.datePanel.Controls.Add(this.dateLabel);
		this.datePanel.Dock = DockStyle.Top;
		this.datePanel.Location = new Point(0, 0);
		this.datePanel.Margin = new Padding(0);
		this.datePanel.Name = "pnlDate";
		this.datePanel.Size = new Size(767, 15);
		this.datePanel.TabIndex = 2;
		this.dateLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.dateLabel.Font = new Font("Segoe UI", 7f, FontStyle.Regular, GraphicsUnit.Point, 128);
		this.dateLabel.ForeColor = Color.FromArgb(96, 94, 92);
		this.dateLabel.Location = new Point(43, 0);
		this.dateLabel.Margin = new Padding(0);
		this.dateLabel.Name = "lblDate";
		this.dateLabel.AutoSize = true;
		this.dateLabel.TabIndex = 0;
		// Placeholder text, replaced through CommentDate when a comment is present.
		this.dateLabel.Text = "5/18/2021 2:40PM";
		this.dateLabel.LostFocus += this.OnDateLabelLostFocus;
		this.contentPanel.AutoSize = true;
		this.contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.contentPanel.Controls.Add(this.commentTextBox);
		this.contentPanel.Dock = DockStyle.Top;
		this.contentPanel.Location = new Point(0, 0);
		this.contentPanel.Margin = new Padding(0);
		this.contentPanel.Name = "pnlContent";
		this.contentPanel.Padding = new Padding(40, 1, 12, 0);
		this.contentPanel.Size = new Size(767, 20);
		this.contentPanel.TabIndex = 0;
		this.commentTextBox.AcceptsReturn = true;
		this.commentTextBox.BackColor = Color.White;
		this.commentTextBox.Dock = DockStyle.Top;
		this.commentTextBox.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
		this.commentTextBox.ForeColor = Color.FromArgb(38, 38, 38);
		this.commentTextBox.Location = new Point(40, 1);
		this.commentTextBox.Margin = new Padding(0);
		this.commentTextBox.MinimumSize = new Size(2, 15);
		this.commentTextBox.Multiline = true;
		this.commentTextBox.Name = "txtComment";
		// The text box starts read-only; SetTextBoxEditable switches it during editing.
		this.commentTextBox.ReadOnly = true;
		this.commentTextBox.Size = new Size(715, 20);
		this.commentTextBox.TabIndex = 0;
		this.commentTextBox.TabStop = false;
		this.contentContainerPanel.AutoSize = true;
		this.contentContainerPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.contentContainerPanel.BackColor = Color.Transparent;
		this.contentContainerPanel.Controls.Add(this.contentPanel);
		this.contentContainerPanel.Dock = DockStyle.Top;
		this.contentContainerPanel.Location = new Point(0, 60);
		this.contentContainerPanel.Margin = new Padding(0);
		this.contentContainerPanel.Name = "pnlContentContainer";
		this.contentContainerPanel.Size = new Size(767, 77);
		this.contentContainerPanel.TabIndex = 0;
		base.Controls.Add(this.bottomPanel);
		// Added after the bottom panel, so the content docks above the date and buttons.
		base.Controls.Add(this.contentContainerPanel);
		this.contentPanel.MouseEnter += this.OnChildMouseEnter;
		this.commentTextBox.MouseEnter += this.OnChildMouseEnter;
		this.datePanel.MouseEnter += this.OnChildMouseEnter;
		this.dateLabel.MouseEnter += this.OnChildMouseEnter;
		this.contentPanel.MouseLeave += this.OnChildMouseLeave;
		this.commentTextBox.MouseLeave += this.OnChildMouseLeave;
		this.datePanel.MouseLeave += this.OnChildMouseLeave;
		this.dateLabel.MouseLeave += this.OnChildMouseLeave;
		this.contentPanel.Click += this.OnChildClick;
		this.datePanel.Click += this.OnChildClick;
		this.dateLabel.Click += this.OnChildClick;
		this.dateLabel.PreviewKeyDown += this.OnDateLabelPreviewKeyDown;
		this.commentTextBox.Click += this.OnCommentTextBoxClick;
		this.commentTextBox.GotFocus += this.OnCommentTextBoxGotFocus;
		this.commentTextBox.LostFocus += this.OnCommentTextBoxLostFocus;
		this.commentTextBox.SizeChanged += this.OnCommentTextBoxSizeChanged;
		this.saveButton.Click += this.OnButtonClick;
		this.cancelButton.Click += this.OnButtonClick;
		if (this.comment != null)
		{
			this.CommentDate = this.comment.Date;
			this.CommentText = this.comment.Text();
		}
		this.confirmSavePanel.Visible = false;
		this.confirmSaveLabel.Text = this.resources.GetString("ConfirmPost_Text");
		this.toolTip.SetToolTip(this.cancelButton, this.resources.GetString("Cancel_Text"));
		this.toolTip.SetToolTip(this.saveButton, this.resources.GetString("EditSave_Text"));
		// Action codes for OnButtonClick: 2 saves, 3 cancels.
		this.saveButton.Tag = 2;
		this.cancelButton.Tag = 3;
		this.cancelButton.Text = "X";
		this.cancelButton.TextAlign = ContentAlignment.MiddleCenter;
		this.bottomPanel.ResumeLayout(false);
		this.bottomPanel.PerformLayout();
		this.buttonsPanel.ResumeLayout(false);
		this.confirmSavePanel.ResumeLayout(false);
		this.confirmSavePanel.PerformLayout();
		this.datePanel.ResumeLayout(false);
		this.contentPanel.ResumeLayout(false);
		this.contentPanel.PerformLayout();
		this.contentContainerPanel.ResumeLayout(false);
		this.contentContainerPanel.PerformLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	/// <summary>
	/// Repaints the buttons panel and its children whenever layout moves it.
	/// </summary>
	private void OnButtonsPanelLocationChanged(object sender, EventArgs e)
	{
		this.buttonsPanel.Invalidate(this.bottomPanel.ClientRectangle, true);
	}

	/// <summary>
	/// Leaving the date label clears the dashed highlight, but only outside edit mode.
	/// </summary>
	private void OnDateLabelLostFocus(object sender, EventArgs e)
	{
		if (this.commentTextBox.ReadOnly)
		{
			this.isHighlighted = false;
			base.Invalidate(true);
		}
	}

	/// <summary>
	/// Outside edit mode, losing text focus clears isFocused and may hide the header buttons.
	/// </summary>
	private void OnCommentTextBoxLostFocus(object sender, EventArgs e)
	{
		if (this.commentTextBox.ReadOnly)
		{
			this.isFocused = false;
			this.UpdateButtons();
		}
	}

	/// <summary>
	/// Escape is only forwarded to listeners as code 8; the view itself does not change state.
	/// </summary>
	private void OnDateLabelPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
	{
		Keys keyCode = e.KeyCode;
		if (keyCode == Keys.Escape)
		{
			EventHandler eventHandler = this.actionRequested;
			if (eventHandler == null)
			{
				return;
			}
			eventHandler(this, new IndexEventArgs(8));
		}
	}

	private bool IsThreadRoot
	{
		get
		{
			// A view without a comment counts as a root.
			return this.comment == null || this.comment.Parent == null;
		}
	}

	private bool IsResolved
	{
		get
		{
			// A reply counts as resolved when its parent thread is resolved.
			return this.comment != null && (this.comment.Resolved || (this.comment.Parent != null && this.comment.Parent.Resolved));
		}
	}

	/// <summary>
	/// Switches between read and edit layout; in Marker1 there is no body, so it returns at once.
	/// </summary>
	private void SetEditMode(bool editing = false)
	{
		if (this.mode == Marker.Marker1)
		{
			return;
		}
		if (editing)
		{
			base.SuspendLayout();
			this.buttonsPanel.Visible = true;
			((Workbook)this.workbook).EditingCommentThreaded = this.comment;
			this.SetTextBoxEditable(editing);
			this.datePanel.Visible = false;
			// The prompt shows only if the text box already had focus before the Focus call below.
			this.confirmSavePanel.Visible = this.commentTextBox.Focused;
			this.commentTextBox.Focus();
			// Puts the caret after the last character with no selection.
			this.commentTextBox.Select(this.commentTextBox.Text.Length, 0);
			base.ResumeLayout(true);
			return;
		}
		base.SuspendLayout();
		this.buttonsPanel.Visible = false;
		((Workbook)this.workbook).EditingCommentThreaded = null;
		this.SetTextBoxEditable(editing);
		this.datePanel.Visible = true;
		this.confirmSavePanel.Visible = false;
		base.ResumeLayout(true);
	}

	private void SetTextBoxEditable(bool editable)
	{
		// Invalidates the whole view so the read-only and editable backgrounds are redrawn.
		base.Invalidate();
		if (editable)
		{
			this.commentTextBox.BackColor = Color.White;
			this.commentTextBox.ReadOnly = false;
			this.commentTextBox.TabStop = true;
			return;
		}
		// Read-only text takes the view's back colour so it blends in; OnBackColorChanged keeps
		// this in step.
		this.commentTextBox.BackColor = this.BackColor;
		this.commentTextBox.ReadOnly = true;
		this.commentTextBox.TabStop = false;
	}

	/// <summary>
	/// Shows the resolved strip only on a resolved thread root with a comment; resolvedPanel must
	/// exist, which RefreshMenu ensures.
	/// </summary>
	private void UpdateResolvedPanel()
	{
		if (this.IsResolved)
		{
			if (this.comment != null && this.IsThreadRoot)
			{
				this.resolvedPanel.Show();
				return;
			}
			this.resolvedPanel.Hide();
			return;
		}
		else
		{
			this.resolvedPanel.Hide();
		}
	}

	/// <summary>
	/// Runs an action code and then forwards the same code to ActionRequested listeners; with no
	/// comment nothing runs and nothing is forwarded. Codes without a case, such as 7, are only
	/// forwarded.
	/// </summary>
	private void PerformAction(int action)
	{
		if (this.comment == null)
		{
			return;
		}
		// Commands go to the root workbook's UndoManager, so deletes, edits and resolve toggles
		// can be undone from there.
		SpreadView rootWorkbook = ((SpreadWorkbookImpl)this.workbook).spreadControl.GetRootWorkbook();
		switch (action)
		{
		case 0:
			// Marker1 has no text box, so the edit action is not applied there.
			if (this.mode != Marker.Marker1)
			{
				bool c = this.isEditing = true;
				this.SetEditMode(c);
			}
			break;
		case 1:
			rootWorkbook.UndoManager.Execute(new ThreadedCommentCommand(this.comment, null, ThreadedCommandAction.DeleteComment));
			break;
		case 2:
		{
			// Sets the text box's own Focused property before the command reads the edited text.
			this.commentTextBox.Focused = false;
			ThreadedCommentCommand command = new ThreadedCommentCommand(this.comment, this.commentTextBox.Text, ThreadedCommandAction.EditComment);
			rootWorkbook.UndoManager.Execute(command);
			bool c = this.isEditing = false;
			this.SetEditMode(c);
			// Moves focus off the text box to the date label, which is what the read-only focus
			// handlers react to.
			this.dateLabel.Focus();
			break;
		}
		case 3:
			this.commentTextBox.Focused = false;
			// Cancel discards typed text by reloading it from the comment.
			this.commentTextBox.Text = this.NormalizeNewLines(this.comment.Text());
			bool c2 = this.isEditing = false;
			this.SetEditMode(c2);
			this.commentTextBox.DeselectAll();
			this.dateLabel.Focus();
			break;
		case 4:
			// Resolve and reopen run the same command; RefreshMenu then creates the resolved strip
			// if needed and updates its visibility and the buttons.
			rootWorkbook.UndoManager.Execute(new ThreadedCommentCommand(this.comment, null, ThreadedCommandAction.ResolveThread));
			this.RefreshMenu();
			break;
		case 5:
			rootWorkbook.UndoManager.Execute(new ThreadedCommentCommand(this.comment, null, ThreadedCommandAction.ResolveThread));
			this.RefreshMenu();
			break;
		case 6:
			// Selecting highlights the view and focuses the date label, but only for an active
			// view outside Marker1.
			if (this.mode != Marker.Marker1 && this.isActive)
			{
				this.IsHighlighted = true;
				this.dateLabel.Focus();
				base.Invalidate(true);
			}
			break;
		}
		EventHandler eventHandler = this.actionRequested;
		if (eventHandler == null)
		{
			return;
		}
		eventHandler(this, new IndexEventArgs(action));
	}

	/// <summary>
	/// Called after resolve or reopen: creates the resolved strip if it does not exist yet, with
	/// buttons enabled, then shows or hides it.
	/// </summary>
	internal void RefreshMenu()
	{
		if (this.resolvedPanel == null)
		{
			this.CreateResolvedPanel(false);
		}
		this.UpdateResolvedPanel();
		this.UpdateButtons();
	}

	/// <summary>
	/// Header buttons show only when unlocked, not resolved, with a comment, and either active or a
	/// root. A root shows them in Marker1, with the edit button following headerVisible, and is
	/// left unchanged in other modes; a reply shows both while highlighted, focused or hovered;
	/// every other case hides them.
	/// </summary>
	private void UpdateButtons()
	{
		bool isThreadRoot = this.IsThreadRoot;
		if (!this.isLocked && (this.IsActive || isThreadRoot) && this.comment != null && !this.IsResolved)
		{
			if (this.isHighlighted || this.isFocused || isThreadRoot || this.isHovered)
			{
				if (isThreadRoot)
				{
					if (this.mode == Marker.Marker1)
					{
						this.menuButton.Visible = true;
						this.editButton.Visible = this.headerVisible;
					}
					return;
				}
				this.SetButtonsVisible(true);
				return;
			}
		}
		this.SetButtonsVisible(false);
	}

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		// Reapplies the current editing flag once the control loads, so the layout matches
		// isEditing.
		this.SetEditMode(this.isEditing);
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		int width = base.Width;
		int height = base.Height;
		Graphics graphics = e.Graphics;
		// Marker1 draws plain separator lines instead of the highlight frame.
		if (this.mode == Marker.Marker1)
		{
			using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(224, 222, 220)))
			{
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				Pen pen = new Pen(solidBrush, 1f);
				if (!this.headerVisible)
				{
					// With the header hidden, a line along the bottom edge separates the row.
					graphics.DrawLine(pen, 0, height - 1, width - 1, height - 1);
				}
				if (this.IsResolved)
				{
					int y = this.topPanel.Location.Y;
					// For a resolved thread, a line at the header's top edge separates it from the
					// resolved strip above.
					graphics.DrawLine(pen, 0, y, width - 1, y);
				}
			}
			return;
		}
		if (this.isHighlighted && !this.isFocused)
		{
			int num = 4;
			using (SolidBrush solidBrush2 = new SolidBrush(Color.FromArgb(147, 146, 144)))
			{
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				float[] dashPattern = new float[]
				{
					2f,
					2f
				};
				Pen pen2 = new Pen(solidBrush2, 1f);
				pen2.DashPattern = dashPattern;
				// Dashed frame inset 4 px on each side, e.g. a width of 300 gives a rectangle from
				// x 4 with width 291.
				graphics.DrawRectangle(pen2, num, 0, width - 1 - 2 * num, height - 1);
			}
		}
	}

	protected override void OnBackColorChanged(EventArgs e)
	{
		base.OnBackColorChanged(e);
		// Only read-only text follows the back colour; the editable box stays white.
		if (this.commentTextBox != null && this.commentTextBox.ReadOnly)
		{
			this.commentTextBox.BackColor = this.BackColor;
		}
		if (this.reopenButton != null)
		{
			this.reopenButton.FlatAppearance.BorderColor = this.BackColor;
		}
	}

	protected override void OnResize(EventArgs e)
	{
		// Caps the save prompt at the text box width and 30 px height, so it wraps instead of
		// widening the view.
		if (this.confirmSaveLabel != null)
		{
			this.confirmSaveLabel.MaximumSize = new Size(this.commentTextBox.Width, 30);
		}
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		base.OnMouseEnter(e);
		// Mouse events on the view itself go through the same handlers as its children, so hover
		// and selection behave alike.
		this.OnChildMouseEnter(this, e);
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		this.OnChildMouseLeave(this, e);
	}

	protected override void OnClick(EventArgs e)
	{
		base.OnClick(e);
		this.OnChildClick(this, e);
	}

	/// <summary>
	/// While editing, Ctrl+Enter saves and Escape cancels; returning true stops the multiline box,
	/// which accepts Return, from inserting a line break.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		if (this.commentTextBox != null && !this.commentTextBox.ReadOnly)
		{
			if (keyData != Keys.Escape)
			{
				if (keyData == (Keys.Enter | Keys.Control))
				{
					this.PerformAction(2);
					return true;
				}
			}
			else
			{
				this.PerformAction(3);
				return true;
			}
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	private void OnMenuButtonClick(object sender, EventArgs e)
	{
		MouseEventArgs mouseEventArgs = e as MouseEventArgs;
		// A keyboard click gives plain EventArgs and is accepted; right and middle mouse clicks
		// are ignored.
		if (mouseEventArgs == null || mouseEventArgs.Button == MouseButtons.Left)
		{
			Control control = (Control)sender;
			if (this.menuShown)
			{
				// A second click hides the open menu and keeps the focus rectangle on the button.
				this.focusedControl = this.menuButton;
				this.menuButton.Invalidate(false);
				this.contextMenu.Hide();
				this.menuShown = false;
				return;
			}
			// Clears the mouse focus rectangle and menuShown before showing the menu.
			this.OnButtonLostFocus(this.menuButton, EventArgs.Empty);
			if (this.contextMenu == null)
			{
				this.CreateContextMenu();
			}
			ContextMenuStripEx menu = this.contextMenu;
			Point point = this.menuButton.PointToScreen(Point.Empty);
			Rectangle workingArea = Screen.FromControl(this).WorkingArea;
			int num;
			// Keeps the menu on screen: if it would cross the working area's right edge it is
			// right-aligned with the button, e.g. a button at x 900 with width 28 and a menu width
			// 150 on a screen ending at 1000 gives x 778.
			if (workingArea.Right < point.X + menu.Width)
			{
				num = point.X + this.menuButton.Width - menu.Width;
			}
			else
			{
				num = point.X;
			}
			int num2;
			// Likewise, a menu that would cross the bottom edge opens above the button instead of
			// below.
			if (workingArea.Bottom < point.Y + this.menuButton.Height + menu.Height)
			{
				num2 = point.Y - menu.Height;
			}
			else
			{
				num2 = point.Y + this.menuButton.Height;
			}
			menu.Show(num, num2);
			this.menuShown = true;
			EventHandler eventHandler = this.actionRequested;
			if (eventHandler == null)
			{
				return;
			}
			eventHandler(this, new IndexEventArgs(9));
		}
	}

	/// <summary>
	/// A root gets delete thread (1) and resolve thread (4); a reply gets delete comment (1). The
	/// hosting form must be a ThreadedCommentContainer, since its IsPendingShow and View images
	/// become item icons.
	/// </summary>
	private void CreateContextMenu()
	{
		ContextMenuStripEx contextMenuStripEx = this.contextMenu = new ContextMenuStripEx();
		contextMenuStripEx.Renderer = this.renderer;
		ThreadedCommentContainer container = (ThreadedCommentContainer)base.FindForm();
		contextMenuStripEx.Opened += this.OnContextMenuOpened;
		contextMenuStripEx.Closed += this.OnContextMenuClosed;
		if (this.IsThreadRoot)
		{
			ToolStripItem toolStripItem;
			(toolStripItem = contextMenuStripEx.Items.Add(this.resources.GetString("Delete_Thread_Text"))).Tag = 1;
			ToolStripItem toolStripItem2;
			(toolStripItem2 = contextMenuStripEx.Items.Add(this.resources.GetString("Resolve_Thread_Text"))).Tag = 4;
			toolStripItem.Click += this.OnMenuItemClick;
			toolStripItem2.Click += this.OnMenuItemClick;
			// Forces layout so the item heights are known before the icon size is taken from them.
			contextMenuStripEx.PerformLayout(contextMenuStripEx, "Bounds");
			// Icons are three quarters of the item height, e.g. an item of 22 px gets a 16 px
			// icon.
			int num = (int)(toolStripItem.Height * 0.75f);
			toolStripItem.Image = new Bitmap(container.IsPendingShow, new Size(num, num));
			toolStripItem2.Image = new Bitmap(container.View, new Size(num, num));
			return;
		}
		ToolStripItem toolStripItem3;
		(toolStripItem3 = contextMenuStripEx.Items.Add(this.resources.GetString("Delete_Comment_Text"))).Tag = 1;
		toolStripItem3.Click += this.OnMenuItemClick;
		contextMenuStripEx.PerformLayout(contextMenuStripEx, "Bounds");
		{
			int num2 = (int)(toolStripItem3.Height * 0.75f);
			toolStripItem3.Image = new Bitmap(container.IsPendingShow, new Size(num2, num2));
		}
	}

	/// <summary>
	/// Shared by both header buttons: any focus loss marks the menu as hidden, and the focus
	/// rectangle is cleared only if it belonged to that button.
	/// </summary>
	private void OnButtonLostFocus(object sender, EventArgs e)
	{
		this.menuShown = false;
		Control control = (Control)sender;
		if (this.focusedControl == control)
		{
			this.focusedControl = null;
			control.Invalidate(false);
		}
	}

	private void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
	{
		EventHandler eventHandler = this.actionRequested;
		if (eventHandler == null)
		{
			return;
		}
		eventHandler(this, new IndexEventArgs(11));
	}

	private void OnContextMenuOpened(object sender, EventArgs e)
	{
		EventHandler eventHandler = this.actionRequested;
		if (eventHandler == null)
		{
			return;
		}
		eventHandler(this, new IndexEventArgs(10));
	}

	private void OnButtonClick(object sender, EventArgs e)
	{
		// The sender's Tag must hold a boxed int action code.
		this.PerformAction((int)((Button)sender).Tag);
	}

	/// <summary>
	/// Lock-free accessors: each retries the Combine or Remove until no other thread has changed
	/// the field between the read and the CompareExchange.
	/// </summary>
	internal event EventHandler ActionRequested
	{
		add
		{
			EventHandler eventHandler = this.actionRequested;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.actionRequested, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this.actionRequested;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.actionRequested, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	internal event EventHandler HoverStarted
	{
		add
		{
			EventHandler eventHandler = this.hoverStarted;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.hoverStarted, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this.hoverStarted;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.hoverStarted, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	internal event EventHandler HoverEnded
	{
		add
		{
			EventHandler eventHandler = this.hoverEnded;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.hoverEnded, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this.hoverEnded;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.hoverEnded, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	internal event EventHandler ContentResized
	{
		add
		{
			EventHandler eventHandler = this.contentResized;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.contentResized, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this.contentResized;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.contentResized, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	private void OnMenuItemClick(object sender, EventArgs e)
	{
		// Menu item Tags hold the action codes set in CreateContextMenu.
		int command = (int)((ToolStripMenuItem)sender).Tag;
		this.PerformAction(command);
	}

	/// <summary>
	/// The letters shown in the author's round icon: null for no name, the first letters of the first
	/// two words of a name of several words ("alpha  beta gamma" gives "AB"), else the first two
	/// letters of the one word, upper-cased.
	/// </summary>
	private static string GetInitials(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}

		string initials = string.Empty;
		// A name of only spaces trims to empty and returns the empty string, so no letters are
		// drawn.
		name = name.Trim();
		if (name.Length > 0)
		{
			if (name.Any(char.IsWhiteSpace))
			{
				initials = name.Substring(0, 1);
				name = name.Substring(name.IndexOf(' ') + 1);
				// Repeated spaces between the first and the second word are skipped.
				while (name.StartsWith(" "))
				{
					name = name.Substring(1);
				}
				if (name.Length > 0)
				{
					initials += name.Substring(0, 1);
				}
			}
			else
			{
				// A single word gives its first two letters, e.g. "bo" gives "BO"; a one-letter
				// word gives one letter.
				initials = name.Substring(0, Math.Min(2, name.Length));
			}
			initials = initials.ToUpper();
		}
		return initials;
	}

	private void OnIconPaint(object sender, PaintEventArgs e)
	{
		// Initials come from the displayed name, so SetAddress and the Comment setter need no
		// extra repaint logic here.
		string text = GetInitials(this.nameLabel.Text);
		int width = e.ClipRectangle.Width;
		Graphics graphics = e.Graphics;
		// Clearing to the view's back colour hides the picture box's own background around the
		// circle.
		graphics.Clear(base.BackColor);
		using (SolidBrush solidBrush = new SolidBrush(this.IconColor))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// The circle's diameter is the painted width minus 2 px, with white initials centered
			// in the box.
			graphics.FillEllipse(solidBrush, 0, 0, width - 2, width - 2);
			if (!string.IsNullOrEmpty(text))
			{
				Font font = new Font(Control.DefaultFont.Name, 8f);
				StringFormat stringFormat = new StringFormat();
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Alignment = StringAlignment.Center;
				using (SolidBrush solidBrush2 = new SolidBrush(Color.White))
				{
					graphics.DrawString(text, font, solidBrush2, this.iconPictureBox.ClientRectangle, stringFormat);
				}
				font.Dispose();
				stringFormat.Dispose();
			}
		}
	}

	/// <summary>
	/// Draws the resolved strip's icon glyph centered at 14 pt.
	/// </summary>
	private void OnResolvedIconPaint(object sender, PaintEventArgs e)
	{
		GraphicsDrawingContext.DrawCenteredString(e.Graphics, e.ClipRectangle, Control.DefaultForeColor, "#", 14f);
	}

	/// <summary>
	/// Draws three 3 px dots centered at width/2 - 6, width/2 and width/2 + 6, e.g. a width of 28
	/// puts their left edges at 2.5, 8.5 and 14.5, on the pressed background while the menu is
	/// open.
	/// </summary>
	private void OnMenuButtonPaint(object sender, PaintEventArgs e)
	{
		Rectangle clipRectangle = e.ClipRectangle;
		int width = clipRectangle.Width;
		int height = clipRectangle.Height;
		Graphics graphics = e.Graphics;
		using (SolidBrush solidBrush = new SolidBrush(ThreadedCommentView.MenuDotColor))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			if (this.menuShown)
			{
				using (Brush brush = new SolidBrush(ThreadedCommentView.HoverBackColor))
				{
					graphics.FillRectangle(brush, 0, 0, width, height);
				}
			}
			graphics.FillRectangle(solidBrush, width / 2 - 1.5f, height / 2 - 1.5f, 3f, 3f);
			graphics.FillRectangle(solidBrush, width / 2 - 7.5f, height / 2 - 1.5f, 3f, 3f);
			graphics.FillRectangle(solidBrush, width / 2 + 4.5f, height / 2 - 1.5f, 3f, 3f);
			// The focus frame shows after a mouse press or, with keyboard cues on, while the
			// button holds focus.
			if (this.focusedControl == sender || (base.ShowFocusCues && this.menuButton.Focused))
			{
				using (Pen pen = new Pen(ThreadedCommentView.FocusBorderColor, 1f))
				{
					graphics.DrawRectangle(pen, 0, 0, width - 1, height - 1);
				}
			}
		}
	}

	/// <summary>
	/// Paints the edit glyph in the button's fore colour, plus the same focus frame rule as the
	/// menu button.
	/// </summary>
	private void OnEditButtonPaint(object sender, PaintEventArgs e)
	{
		Control control = (Control)sender;
		Rectangle clipRectangle = control.ClientRectangle;
		Graphics graphics = e.Graphics;
		GraphicsDrawingContext.DrawCenteredString(graphics, clipRectangle, control.ForeColor, "!", 12f);
		if (this.focusedControl == sender || (base.ShowFocusCues && control.Focused))
		{
			using (Pen pen = new Pen(ThreadedCommentView.FocusBorderColor, 1f))
			{
				graphics.DrawRectangle(pen, 0, 0, clipRectangle.Width - 1, clipRectangle.Height - 1);
			}
		}
	}

	/// <summary>
	/// Records a left press so the paint handler draws the focus rectangle even without keyboard
	/// cues.
	/// </summary>
	private void OnMenuButtonMouseDown(object sender, EventArgs e)
	{
		MouseEventArgs mouseEventArgs = e as MouseEventArgs;
		if (mouseEventArgs != null && mouseEventArgs.Button == MouseButtons.Left)
		{
			this.focusedControl = this.menuButton;
			this.menuButton.Invalidate(false);
		}
	}

	private void OnEditButtonMouseDown(object sender, EventArgs e)
	{
		MouseEventArgs mouseEventArgs = e as MouseEventArgs;
		if (mouseEventArgs != null && mouseEventArgs.Button == MouseButtons.Left)
		{
			this.focusedControl = this.editButton;
			this.editButton.Invalidate(false);
		}
	}

	/// <summary>
	/// Sets the flag without updating the buttons; SetHovered is the variant that refreshes them.
	/// </summary>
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

	/// <summary>
	/// MouseLeave also fires when the pointer moves onto a child, so hover ends only when the
	/// pointer is really outside the view's screen bounds.
	/// </summary>
	private void OnChildMouseLeave(object sender, EventArgs e)
	{
		if (this.isHovered && !base.RectangleToScreen(base.ClientRectangle).Contains(Control.MousePosition))
		{
			if (!this.isLocked && !this.IsThreadRoot)
			{
				this.SetHovered(false);
			}
			this.RaiseHover(false);
		}
	}

	/// <summary>
	/// A locked view keeps its hover state and sends no code 7, but still raises HoverStarted; a
	/// root never sets isHovered here.
	/// </summary>
	private void OnChildMouseEnter(object sender, EventArgs e)
	{
		if (!this.isHovered)
		{
			if (!this.isLocked)
			{
				if (!this.IsThreadRoot)
				{
					this.SetHovered(true);
				}
				this.PerformAction(7);
			}
			this.RaiseHover(true);
		}
	}

	/// <summary>
	/// Raises HoverStarted or HoverEnded with null event args.
	/// </summary>
	private void RaiseHover(bool started = true)
	{
		if (started)
		{
			EventHandler handler = this.hoverStarted;
			if (handler == null)
			{
				return;
			}
			handler(this, null);
			return;
		}
		else
		{
			EventHandler handler2 = this.hoverEnded;
			if (handler2 == null)
			{
				return;
			}
			handler2(this, null);
			return;
		}
	}

	internal bool IsFocused
	{
		get
		{
			return this.isFocused;
		}
		// Clearing focus also takes the text box out of the tab order.
		set
		{
			this.isFocused = value;
			if (!value && this.commentTextBox != null)
			{
				this.commentTextBox.TabStop = false;
			}
		}
	}

	/// <summary>
	/// An unfocused click selects the view through code 6, then focus moves to the view itself.
	/// </summary>
	private void OnChildClick(object sender, EventArgs e)
	{
		if (!this.isFocused)
		{
			this.PerformAction(6);
		}
		base.Focus();
	}

	/// <summary>
	/// An inactive view moves focus to the date label first; listeners then get codes 6 and 12
	/// directly, without the view highlighting itself.
	/// </summary>
	private void OnCommentTextBoxClick(object sender, EventArgs e)
	{
		if (!this.isActive)
		{
			this.FocusDateLabel();
		}
		if (this.actionRequested != null)
		{
			this.actionRequested(this, new IndexEventArgs(6));
			this.actionRequested(this, new IndexEventArgs(12));
		}
	}

	private void OnCommentTextBoxGotFocus(object sender, EventArgs e)
	{
		// Only a read-only text box in an active view counts as focused; focusing it clears the
		// dashed highlight.
		if (this.commentTextBox.ReadOnly && this.isActive)
		{
			this.isFocused = true;
			this.isHighlighted = false;
			base.Invalidate(true);
		}
	}

	/// <summary>
	/// Forwarded only while visible and when someone listens; in edit mode the view also repaints.
	/// </summary>
	private void OnCommentTextBoxSizeChanged(object sender, EventArgs e)
	{
		if (base.Visible && this.contentResized != null)
		{
			this.contentResized(this, null);
			if (!this.commentTextBox.ReadOnly)
			{
				base.Invalidate(true);
			}
		}
	}

	internal bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		// Acts only on a real change, then recomputes button visibility.
		set
		{
			if (this.isLocked != value)
			{
				this.isLocked = value;
				this.UpdateButtons();
			}
		}
	}

	/// <summary>
	/// Marker2 has no header buttons, so the call does nothing there.
	/// </summary>
	internal void SetButtonsVisible(bool visible)
	{
		if (this.mode != Marker.Marker2)
		{
			this.menuButton.Visible = visible;
			this.editButton.Visible = visible;
		}
	}

	internal void BeginEdit()
	{
		this.PerformAction(0);
	}

	/// <summary>
	/// Hides the name and icon together; the edit button follows unless locked, and the repaint
	/// lets Marker1 draw its bottom line.
	/// </summary>
	internal void SetHeaderVisible(bool visible)
	{
		if (this.headerVisible != visible)
		{
			this.headerVisible = visible;
			this.nameLabel.Visible = (this.iconPictureBox.Visible = visible);
			if (!this.isLocked)
			{
				this.editButton.Visible = visible;
			}
			base.Invalidate(false);
		}
	}

	/// <summary>
	/// Repaints the icon and menu button only when the given screen rectangle fully covers the
	/// icon.
	/// </summary>
	internal void InvalidateIfContains(Rectangle screenRectangle)
	{
		if (screenRectangle.Contains(this.iconPictureBox.RectangleToScreen(this.iconPictureBox.ClientRectangle)))
		{
			this.iconPictureBox.Invalidate(true);
			this.menuButton.Invalidate(true);
		}
	}

	internal bool IsActive
	{
		get
		{
			return this.isActive;
		}
		// Outside Marker1, an inactive view caps the content at 62 px and underlines the text; an
		// active one removes the cap and shows the buttons.
		set
		{
			if (this.isActive != value)
			{
				this.isActive = value;
				if (this.mode != Marker.Marker1)
				{
					if (value)
					{
						this.SetButtonsVisible(true);
						this.contentPanel.MaximumSize = Size.Empty;
						this.commentTextBox.Underlined = false;
					}
					else
					{
						this.contentPanel.MaximumSize = new Size(0, 62);
						this.commentTextBox.Underlined = true;
					}
					// Forces the content panel to lay out again at once under the new size limit.
					this.contentPanel.PerformLayout(this.contentPanel, "Bounds");
				}
			}
		}
	}

	/// <summary>
	/// Only while editing: refocuses the text box and shows the save prompt.
	/// </summary>
	internal void ActivateEditor()
	{
		if (this.isEditing)
		{
			this.commentTextBox.Focused = true;
			this.confirmSavePanel.Visible = true;
			this.commentTextBox.Focus();
		}
	}

	internal bool IsHighlighted
	{
		get
		{
			return this.isHighlighted;
		}
		set
		{
			// Acts only on a change; the view, its text box and, in Marker3, the header buttons
			// join the tab order only while highlighted.
			if (value != this.isHighlighted)
			{
				this.isHighlighted = value;
				if (this.mode != Marker.Marker2)
				{
					this.UpdateButtons();
				}
				if (this.mode == Marker.Marker3)
				{
					this.menuButton.TabStop = value;
					this.editButton.TabStop = value;
				}
				base.TabStop = value;
				if (this.commentTextBox != null)
				{
					this.commentTextBox.TabStop = value;
				}
				base.Invalidate(true);
			}
		}
	}

	/// <summary>
	/// Unlike IsHovered, this refreshes the buttons, except in Marker2, which has none.
	/// </summary>
	internal void SetHovered(bool hovered)
	{
		if (hovered != this.isHovered)
		{
			this.isHovered = hovered;
			if (this.mode != Marker.Marker2)
			{
				this.UpdateButtons();
			}
		}
	}

	/// <summary>
	/// Undimming restores the name colour set in CreateHeader.
	/// </summary>
	internal void SetNameDimmed(bool dimmed)
	{
		if (dimmed)
		{
			this.nameLabel.ForeColor = Color.FromArgb(109, 108, 107);
			return;
		}
		this.nameLabel.ForeColor = Color.FromArgb(37, 36, 35);
	}

	/// <summary>
	/// Undimming restores the text colour set in CreateBody.
	/// </summary>
	internal void SetCommentDimmed(bool dimmed)
	{
		if (dimmed)
		{
			this.commentTextBox.ForeColor = Color.FromArgb(109, 109, 109);
			return;
		}
		this.commentTextBox.ForeColor = Color.FromArgb(38, 38, 38);
	}

	/// <summary>
	/// Needs the header, so it cannot be used in Marker2.
	/// </summary>
	internal void SetAddress(string address)
	{
		this.addressLabel.Text = address;
	}

	/// <summary>
	/// Returns Point.Empty when not editing or when the text box cannot report a caret position.
	/// </summary>
	internal Point GetCaretLocation()
	{
		Point result;
		if (this.isEditing && this.commentTextBox.GetCaretLocation(out result))
		{
			return result;
		}
		return Point.Empty;
	}

	/// <summary>
	/// Zero in Marker2, which has no header row.
	/// </summary>
	internal int GetHeaderHeight()
	{
		if (this.topPanel == null)
		{
			return 0;
		}
		return this.topPanel.Height;
	}

	/// <summary>
	/// Zero in Marker1, which has no text box; otherwise the text font's line height.
	/// </summary>
	internal int GetCommentLineHeight()
	{
		if (this.commentTextBox == null)
		{
			return 0;
		}
		return this.commentTextBox.Font.Height;
	}

	/// <summary>
	/// Making the date label the active control keeps focus inside this view when it lands there;
	/// does nothing in Marker1.
	/// </summary>
	internal void FocusDateLabel()
	{
		if (this.dateLabel != null)
		{
			base.ActiveControl = this.dateLabel;
			this.dateLabel.Focus();
		}
	}

	protected override void Dispose(bool disposing)
	{
		// components holds the tool tip, so disposing it releases that too.
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates only the tool tip container and DPI scaling at 96 dpi; header and body are added
	/// later by Initialize.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.toolTip = new ToolTip(this.components);
		base.SuspendLayout();
		this.toolTip.ShowAlways = true;
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoSize = true;
		base.Margin = new Padding(0);
		base.Name = "ThreadedCommentView";
		base.Size = new Size(767, 284);
		base.ResumeLayout(false);
	}
}
