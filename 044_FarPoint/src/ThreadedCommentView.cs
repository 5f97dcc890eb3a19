/*
 * Shows one threaded spreadsheet comment, or the header of its thread, and lets the user edit,
 * delete, resolve or reopen it. Initialize picks the parts to build from the ActionFlags value:
 * Primary builds the header (avatar, author, address, edit and menu buttons) plus a resolved
 * banner, Secondary builds the body (text box, date, save and cancel buttons, save prompt), and
 * Both builds the body and then the header. Clicks, hover, keys and menu items all funnel into
 * ExecuteCommand as integer codes. Changes run as ThreadedCommentCommand objects through the root
 * workbook's UndoManager, and every handled code is then raised to the host through
 * CommandRequested. The highlighted, focusActive, isHovered, suspended, interactive and
 * showActions flags feed UpdateActionsVisibility, which decides whether the header buttons show.
 */
using GrapeCity.Spreadsheet.Commands;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

    // <summary>
    // Summary description for ThreadedCommentView.
    // </summary>
    internal class ThreadedCommentView : UserControl
    {
        FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof(ThreadedCommentView));
        private GrapeCity.Spreadsheet.IWorkbook workbook;
        private GrapeCity.Spreadsheet.ICommentThreaded comment;
        private bool isEditing;

        /// <summary>
        /// Command codes handled by ExecuteCommand and passed to the host inside IndexEventArgs;
        /// buttons and menu items carry them in their Tag. Codes 6 and below get local handling in
        /// ExecuteCommand, while Hover, Escape, MakeVisible, MenuOpened, MenuClosed and Focused are
        /// only raised to the host.
        /// </summary>
        private const int CommandPost = 0;//Post
        private const int CommandDelete = 1;//Delete
        private const int CommandSaveEdit = 2;//Save Edit
        private const int CommandCancelEdit = 3;//Cancel Edit
        private const int CommandResolve = 4;//Resolved
        private const int CommandReopen = 5;//Reopened
        private const int CommandSelect = 6;//Select
        private const int CommandHover = 7;//Hover
        private const int CommandEscape = 8;//Escape
        private const int CommandMakeVisible = 9;//MakeVisible
        private const int CommandMenuOpened = 10;//MenuOpened
        private const int CommandMenuClosed = 11;//MenuClosed
        private const int CommandFocused = 12;//Focused

        /// <summary>
        /// Pixel sizes measured from font text heights the first time a header or body is built,
        /// then shared by every instance; zero means not yet measured.
        /// </summary>
        private static int paletteSize;//Pallete Size
        private static int menuButtonSize;//Button Menu Size
        private static int buttonsSectionHeight;//Comment View Buttons Section Height

        /// <summary>
        /// Maximum content height, in pixels, applied while the view is not interactive so that
        /// long comments are cut short.
        /// </summary>
        private const int ExpandMaxHeight = 62;//Expand Button Visible Maximum Size
        private const int AccountNameLeftPadding = 12;//Account Name Left Padding
        private const int IconMargin = 14;//Icon Margin
        private const int ResolvedButtonSize = 35;//Resolved Action Button Size;

    /// <summary>
    /// Which parts were built; later methods check it before touching header or body controls,
    /// because the parts that were not built stay null.
    /// </summary>
    private ActionFlags mode;

    private ToolStripRenderer renderer;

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
        private BorderedTextBox commentTextBox;
        private Panel bottomPanel;
        private Panel contentContainerPanel;
        private Panel contentPanel;
        internal Panel buttonsPanel;
        private ActionButton editSaveButton;
        private ActionButton cancelButton;
        internal CueOverrideButton editButton;
        private Panel confirmSavePanel;
        private Label confirmSaveLabel;
        private Panel datePanel;
        private Label dateLabel;
        private FarPoint.Win.Spread.Controls.ContextMenuStripEx contextMenu;
        /// <summary>
        /// True while the context menu opened by the menu button is showing; the menu button click
        /// uses it to toggle, and the paint handler uses it to draw the pressed background.
        /// </summary>
        private bool menuOpen;
        private bool isHovered;
        /// <summary>
        /// The header button last pressed with the left mouse button; its paint handler draws a
        /// focus border around it until OnButtonLostFocus clears this field.
        /// </summary>
        internal Control pressedControl;
        private bool highlighted;
        private bool focusActive;
        private bool suspended;
        private bool interactive;
        private bool showActions = true;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip;
        private static Color menuDotsColor = Color.FromArgb(37, 36, 35);
        private static Color hoverBackColor = Color.FromArgb(210, 208, 206);
        private static Color focusBorderColor = Color.Black;
        private static Color pressedBackColor = Color.FromArgb(179, 176, 173);

        /// <summary>
        /// Setting the comment refreshes the author name, but only in modes that built a header,
        /// and re-evaluates which actions are visible.
        /// </summary>
        internal GrapeCity.Spreadsheet.ICommentThreaded Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
                if (mode != ActionFlags.Secondary)
                {
                    // Secondary views have no nameLabel, which is why this assignment is guarded
                    // by the mode check.
                    nameLabel.Text = value.Author.Name;
                }
                UpdateActionsVisibility();
            }
        }

        /// <summary>
        /// The date is kept only as label text: the getter parses it back with the current
        /// culture's short "g" pattern and returns null when the text does not parse, while the
        /// setter clears the label for a null value.
        /// </summary>
        public DateTime? Date
        {
            get
            {
                DateTime date;
                if (DateTime.TryParseExact(dateLabel.Text, "g", null, System.Globalization.DateTimeStyles.None, out date))
                {
                    return date;
                }
                return null;
            }
            set
            {
                dateLabel.Text = value.HasValue ? value.Value.ToString("g") : null;
            }
        }

        public string CommentText
        {
            get
            {
                return commentTextBox.Text;
            }
            set
            {
                // For example "a\r\nb\nc" first becomes "a\nb\nc" and then has each LF replaced by
                // Environment.NewLine, so a multiline text box shows a real line break at each
                // position.
                commentTextBox.Text = NormalizeNewLines(value);
            }
        }

        private string NormalizeNewLines(string text)
        {
            // Existing CR+LF pairs are first reduced to LF, so they are not given a second CR.
            return text?.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }

        private Color AvatarColor
        {
            get
            {
                return Color.FromArgb(192, 0, 192);
            }
        }

        /// <summary>
        /// Builds only the tooltip and container settings; no header or body exists until
        /// Initialize runs through the full constructor.
        /// </summary>
        public ThreadedCommentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the comment without building any parts and without calling Initialize.
        /// </summary>
        internal ThreadedCommentView(GrapeCity.Spreadsheet.ICommentThreaded comment)
            : this()
        {
            this.comment = comment;
        }

        /// <summary>
        /// Main constructor. The flags choose the parts to build, the address fills the header's
        /// address label, and disabled greys out the resolved banner's buttons.
        /// </summary>
        public ThreadedCommentView(GrapeCity.Spreadsheet.IWorkbook workbook, GrapeCity.Spreadsheet.ICommentThreaded comment, ToolStripRenderer renderer, ActionFlags flags = ActionFlags.Both, string address = null, bool disabled = false)
            : this()
        {
            Initialize(workbook, comment, renderer, flags, address, disabled);
        }

        /// <summary>
        /// The fields must be set before the switch, because CreateHeader, CreateBody and
        /// IsResolved read comment, workbook and mode while they build.
        /// </summary>
        private void Initialize(GrapeCity.Spreadsheet.IWorkbook workbook, GrapeCity.Spreadsheet.ICommentThreaded comment, ToolStripRenderer renderer, ActionFlags flags, string address, bool disabled)
        {
            this.renderer = renderer;
            interactive = true;
            mode = flags;
            this.workbook = workbook;
            this.comment = comment;

            // Each Dock=Top panel added later is docked first, so in the Both case the body is
            // added before the header to put the header above the text. In the Primary case the
            // resolved banner is added after the header and therefore sits above it.
            switch (flags)
            {
                case ActionFlags.Primary:
                    CreateHeader();
                    if (IsResolved)
                    {
                        CreateResolvedPanel(disabled);
                    }
                // Run after the header exists, because UpdateActionsVisibility sets the visibility
                // of the header's buttons.
                UpdateActionsVisibility();
                    if (!string.IsNullOrEmpty(address))
                    {
                        addressLabel.Text = address;
                    }
                    else
                    {
                    addressLabel.Text = string.Empty;
                    }
                break;

                case ActionFlags.Secondary:
                    CreateBody();
                break;

                case ActionFlags.Both:
                    CreateBody();
                    CreateHeader();
                UpdateActionsVisibility();
                break;
            }

            // Replies are indented 26 pixels so that they sit below the thread root's avatar,
            // while the root and a view with no comment get no indent.
            Padding = new Padding(IsThreadRoot ? 0 : 26, 0, 0, 0);
        }

    /// <summary>
    /// Builds the "Resolved" banner with reopen and delete-thread buttons. The constructor calls it
    /// for a resolved Primary view, and RefreshState calls it lazily the first time it runs when
    /// the view was not resolved at construction.
    /// </summary>
    private void CreateResolvedPanel(bool disabled = false)
    {
        resolvedPanel = new Panel();
        resolvedLabel = new Label();
        reopenButton = new Button();
        deleteThreadButton = new Button();
        resolvedIconPanel = new Panel();
        resolvedPanel.SuspendLayout();

        SuspendLayout();
        // 
        // pnlResolved
        // 
        resolvedPanel.AutoSize = true;
        resolvedPanel.Controls.Add(resolvedLabel);
        resolvedPanel.Controls.Add(reopenButton);
        resolvedPanel.Controls.Add(deleteThreadButton);
        resolvedPanel.Controls.Add(resolvedIconPanel);
        resolvedPanel.Dock = DockStyle.Top;
        resolvedPanel.Location = new Point(0, 0);
        resolvedPanel.MinimumSize = new Size(0, 28);
        resolvedPanel.Name = "pnlResolved";
        resolvedPanel.Size = new Size(767, 28);
        resolvedPanel.TabIndex = 0;
        // 
        // lblResolved
        // 
        resolvedLabel.AutoSize = true;
        resolvedLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
        resolvedLabel.Location = new Point(37, 8);
        resolvedLabel.Name = "lblResolved";
        resolvedLabel.Size = new Size(60, 13);
        resolvedLabel.TabIndex = 6;
        resolvedLabel.Text = "Resolved";
        // 
        // btnReopen
        // 
        reopenButton.Dock = DockStyle.Right;
        reopenButton.FlatStyle = FlatStyle.Flat;
        reopenButton.FlatAppearance.BorderSize = 0;
        reopenButton.Location = new Point(664, 0);
        reopenButton.Name = "btnReopen";
        reopenButton.Size = new Size(ThreadedCommentView.ResolvedButtonSize, 28);
        reopenButton.UseVisualStyleBackColor = true;
        // A disabled view still shows the banner, but its two command buttons cannot be clicked.
        reopenButton.Enabled = !disabled;
        // 
        // btnDeleteThread
        // 
        deleteThreadButton.Dock = DockStyle.Right;
        deleteThreadButton.FlatStyle = FlatStyle.Flat;
        deleteThreadButton.FlatAppearance.BorderSize = 0;
        deleteThreadButton.Location = new Point(719, 0);
        deleteThreadButton.Name = "btnDeleteThread";
        deleteThreadButton.Size = new Size(ThreadedCommentView.ResolvedButtonSize, 28);
        deleteThreadButton.UseVisualStyleBackColor = true;
        deleteThreadButton.Enabled = !disabled;
        resolvedIconPanel.Dock = DockStyle.Left;
        resolvedIconPanel.Location = new Point(0, 0);
        resolvedIconPanel.MinimumSize = new Size(30, 0);
        resolvedIconPanel.Name = "pnlResolvedIcon";
        resolvedIconPanel.Size = new Size(31, 28);
        // The banner is added after any panel already docked, so it docks above them at the very
        // top of the view.
        Controls.Add(resolvedPanel);
        // 
        // MouseEvents
        // 
        resolvedPanel.MouseEnter += new EventHandler(OnChildMouseEnter);
        resolvedLabel.MouseEnter += new EventHandler(OnChildMouseEnter);
        resolvedIconPanel.MouseEnter += new EventHandler(OnChildMouseEnter);
        
        resolvedPanel.MouseLeave += new EventHandler(OnChildMouseLeave);
        resolvedLabel.MouseLeave += new EventHandler(OnChildMouseLeave);
        resolvedIconPanel.MouseLeave += new EventHandler(OnChildMouseLeave);
        
        resolvedPanel.Click += new EventHandler(OnChildClick);
        resolvedLabel.Click += new EventHandler(OnChildClick);
        resolvedIconPanel.Click += new EventHandler(OnChildClick);
        reopenButton.Click += new EventHandler(OnCommandButtonClick);
        deleteThreadButton.Click += new EventHandler(OnCommandButtonClick);

        resolvedIconPanel.Paint += new PaintEventHandler(OnResolvedIconPaint);
        deleteThreadButton.Paint += new PaintEventHandler(OnDeleteThreadButtonPaint);
        reopenButton.Paint += new PaintEventHandler(OnReopenButtonPaint);
        toolTip.SetToolTip(reopenButton, resources.GetString("Reopen_Text"));
        toolTip.SetToolTip(deleteThreadButton, resources.GetString("Delete_Thread_Text"));
        // These Tags route the two buttons through OnCommandButtonClick, which unboxes the Tag as
        // an int command code.
        reopenButton.Tag = CommandReopen;
        deleteThreadButton.Tag = CommandDelete;
        resolvedLabel.Text = resources.GetString("Resolved_Text");
        resolvedPanel.ResumeLayout(false);
        resolvedPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    private void OnDeleteThreadButtonPaint(object sender, PaintEventArgs e)
    {
        // The glyph is drawn centered in the button with the shared text helper at size 14, using
        // the default fore color.
        SpreadDrawingContext.DrawCenteredText(e.Graphics, deleteThreadButton.ClientRectangle, DefaultForeColor, "$", 14);
    }

    private void OnReopenButtonPaint(object sender, PaintEventArgs e)
    {
        SpreadDrawingContext.DrawCenteredText(e.Graphics, reopenButton.ClientRectangle, DefaultForeColor, "%", 12);
    }

    /// <summary>
    /// Builds the header row: avatar and author name on the left, then the address label, edit
    /// button and menu button on the right. The header's static sizes are measured here on first
    /// use.
    /// </summary>
    private void CreateHeader()
    {

        nameLabel = new Label();
        iconPictureBox = new PictureBox();
        topLeftPanel = new FlowLayoutPanel();
        topPanel = new Panel();
        topRightPanel = new Panel();
        addressLabel = new Label();
        menuButton = new CueOverrideButton(false, false);
        editButton = new CueOverrideButton(false, false);
        ((System.ComponentModel.ISupportInitialize)iconPictureBox).BeginInit();
        topLeftPanel.SuspendLayout();
        topPanel.SuspendLayout();
        topRightPanel.SuspendLayout();
        SuspendLayout();
        // 
        // lblName
        // 
        nameLabel.Dock = DockStyle.Left;
        nameLabel.Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 9.5F, FontStyle.Bold, GraphicsUnit.Point, (byte)128);
        nameLabel.ForeColor = Color.FromArgb(37, 36, 35);
        nameLabel.Margin = new Padding(0);
        nameLabel.Name = "lblName";
        nameLabel.AutoSize = true;
        nameLabel.Padding = new Padding(4, 0, 0, 0);
        nameLabel.TextAlign = ((System.Drawing.ContentAlignment)(System.Drawing.ContentAlignment.MiddleLeft));
        nameLabel.Click += new EventHandler(OnChildClick);

        if (paletteSize == 0)
        {
            // The avatar side is the height of one line in the bold name font plus 4; for a
            // 16-pixel line the avatar is 20 by 20 and the header panel below is 26 high.
            paletteSize = TextRenderer.MeasureText("T", nameLabel.Font, new Size(0, 0), TextFormatFlags.TextBoxControl).Height + 4;
        }

        // 
        // picIcon
        // 
        iconPictureBox.BackColor = Color.Purple;
        // The flow break keeps the avatar alone on its row inside the flow panel.
        topLeftPanel.SetFlowBreak(iconPictureBox, true);
        iconPictureBox.Name = "picIcon";
        iconPictureBox.Size = new Size(paletteSize, paletteSize);
        iconPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
        iconPictureBox.TabIndex = 0;
        iconPictureBox.TabStop = false;
        iconPictureBox.Click += new EventHandler(OnChildClick);
        // 
        // pnlTopLeft
        // 
        topLeftPanel.Controls.Add(iconPictureBox);
        topLeftPanel.Dock = DockStyle.Left;
        topLeftPanel.Location = new Point(0, 0);
        topLeftPanel.Name = "pnlTopLeft";
        topLeftPanel.AutoSize = true;
        // 
        // pnlTop
        // 
        topPanel.BackColor = Color.Transparent;
        topPanel.Controls.Add(nameLabel);
        topPanel.Controls.Add(topRightPanel);
        topPanel.Controls.Add(topLeftPanel);
        topPanel.Dock = DockStyle.Top;
        topPanel.Margin = new Padding(0);
        topPanel.Padding = new Padding(2, 2, 6, 2);
        topPanel.Height = paletteSize + 6;
        topPanel.Name = "pnlTop";
        topPanel.TabIndex = 0;
        // 
        // pnlTopRight
        // 
        topRightPanel.Controls.Add(addressLabel);
        topRightPanel.Controls.Add(editButton);
        topRightPanel.Controls.Add(menuButton);
        topRightPanel.Dock = DockStyle.Right;
        topRightPanel.Name = "pnlTopRight";
        topRightPanel.AutoSize = true;
        // Only a Primary header lets the right-hand panel shrink as well as grow, so it tracks the
        // address text as it changes.
        if (mode == ActionFlags.Primary)
        {
            topRightPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }
        topRightPanel.TabIndex = 0;
        // 
        // lblAddress
        // 
        addressLabel.Dock = DockStyle.Right;
        addressLabel.Font = new Font("Microsoft Sans Serif", 6.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        addressLabel.ForeColor = System.Drawing.Color.FromArgb(37, 36, 35);
        addressLabel.Location = new System.Drawing.Point(0, 6);
        addressLabel.Name = "lblAddress";
        addressLabel.Padding = new Padding(0);
        addressLabel.Text = string.Empty;
        addressLabel.TextAlign = ((System.Drawing.ContentAlignment)(ContentAlignment.MiddleRight));
        // 
        // btnMenu
        // 
        if (menuButtonSize == 0)
        {
            // The measuring font is disposed right after use, because only the height of its text
            // is kept.
            var measureFont = new Font(DrawingHelpers.EmbeddedFontFamily, 12);
            menuButtonSize = TextRenderer.MeasureText("T", measureFont, new Size(0, 0), TextFormatFlags.TextBoxControl).Height + 4;
            measureFont.Dispose();
        }

        menuButton.Dock = DockStyle.Right;
        menuButton.FlatAppearance.BorderSize = 0;
        menuButton.FlatAppearance.MouseOverBackColor = hoverBackColor;
        menuButton.FlatAppearance.MouseDownBackColor = pressedBackColor;
        menuButton.FlatStyle = FlatStyle.Flat;
        menuButton.Name = "btnMenu";
        menuButton.Padding = new Padding(0);
        menuButton.TabIndex = 1;
        // The menu button is four thirds as wide as it is tall; for a 24-pixel size it is 32 by
        // 24, while the edit button stays square.
        menuButton.Width = (int)(menuButtonSize * 1.3333334f);
        menuButton.Height = menuButtonSize;
        // In the Both mode the header buttons start outside the tab order; the Highlighted setter
        // adds them back while the view is highlighted.
        menuButton.TabStop = !(mode == ActionFlags.Both);
        // 
        // btnEdit
        // 
        
        editButton.Dock = DockStyle.Right;
        editButton.FlatAppearance.BorderSize = 0;
        editButton.FlatAppearance.MouseOverBackColor = hoverBackColor;
        editButton.FlatAppearance.MouseDownBackColor = pressedBackColor;
        editButton.FlatStyle = FlatStyle.Flat;
        editButton.Name = "btnEdit";
        editButton.Padding = new Padding(0);
        editButton.TabIndex = 0;
        editButton.Width = menuButtonSize;
        editButton.Height = menuButtonSize;
        editButton.TextAlign = ((System.Drawing.ContentAlignment)(ContentAlignment.MiddleCenter));
        editButton.TabStop = !(mode == ActionFlags.Both);
        // 
        // ThreadedCommentView
        // 
        Controls.Add(topPanel);
        iconPictureBox.Paint += new PaintEventHandler(OnIconPaint);

        // 
        // MouseEvents
        // 
        iconPictureBox.MouseEnter += new EventHandler(OnChildMouseEnter);
        topPanel.MouseEnter += new EventHandler(OnChildMouseEnter);
        topRightPanel.MouseEnter += new EventHandler(OnChildMouseEnter);
        topLeftPanel.MouseEnter += new EventHandler(OnChildMouseEnter);
        addressLabel.MouseEnter += new EventHandler(OnChildMouseEnter);
        nameLabel.MouseEnter += new EventHandler(OnChildMouseEnter);

        iconPictureBox.MouseLeave += new EventHandler(OnChildMouseLeave);
        topPanel.MouseLeave += new EventHandler(OnChildMouseLeave);
        topLeftPanel.MouseLeave += new EventHandler(OnChildMouseLeave);
        topRightPanel.MouseLeave += new EventHandler(OnChildMouseLeave);
        nameLabel.MouseLeave += new EventHandler(OnChildMouseLeave);

        topPanel.Click += new EventHandler(OnChildClick);
        topRightPanel.Click += new EventHandler(OnChildClick);
        topLeftPanel.Click += new EventHandler(OnChildClick);
        nameLabel.Click += new EventHandler(OnChildClick);
        addressLabel.Click += new EventHandler(OnChildClick);

        toolTip.SetToolTip(editButton, resources.GetString("Edit_Comment_Text"));
        editButton.Click += new EventHandler(OnEditButtonClick);
        editButton.Paint += new PaintEventHandler(OnEditButtonPaint);
        editButton.MouseDown += new MouseEventHandler(OnEditButtonMouseDown);
        editButton.LostFocus += new EventHandler(OnButtonLostFocus);

        // Roots and replies get different tooltips, matching the thread-level and comment-level
        // menus that CreateContextMenu builds.
        toolTip.SetToolTip(menuButton, IsThreadRoot ? resources.GetString("More_Action_Tooltip") : resources.GetString("MoreAction_Comment_Tooltip"));
        menuButton.Click += new EventHandler(OnMenuButtonClick);
        menuButton.Paint += new PaintEventHandler(OnMenuButtonPaint);
        menuButton.MouseDown += new MouseEventHandler(OnMenuButtonMouseDown);
        menuButton.LostFocus += new EventHandler(OnButtonLostFocus);

        ((System.ComponentModel.ISupportInitialize)(iconPictureBox)).EndInit();
        // With no comment the header shows the current workbook user's name, as when a new comment
        // is being written.
        if (comment == null)
        {
            nameLabel.Text = workbook.WorkbookSet.UserName;
        }
        else
        {
            nameLabel.Text = comment.Author.Name;
        }
        // 
        // pnlTopLeft
        // 
        topLeftPanel.ResumeLayout(false);
        // 
        // pnlTop
        // 
        topPanel.ResumeLayout(false);
        // 
        // pnlTopRight
        // 
        topRightPanel.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

        /// <summary>
        /// The edit button sends CommandPost, which enters edit mode in views that have a text box
        /// and is otherwise only raised to the host.
        /// </summary>
        private void OnEditButtonClick(object sender, EventArgs e)
        {
            ExecuteCommand(CommandPost);
        }

        /// <summary>
        /// Builds the body: the comment text box in a padded container, then a bottom panel holding
        /// the date, the save prompt and the save and cancel buttons. It fills the text and date
        /// from the comment when one is present.
        /// </summary>
        private void CreateBody()
        {

        bottomPanel = new Panel();
        buttonsPanel = new Panel();
        editSaveButton = new ActionButton();
        cancelButton = new ActionButton();
        confirmSavePanel = new Panel();
        confirmSaveLabel = new Label();
        datePanel = new Panel();
        dateLabel = new Label();
        contentPanel = new Panel();
        commentTextBox = new BorderedTextBox();
        contentContainerPanel = new Panel();
        bottomPanel.SuspendLayout();
        buttonsPanel.SuspendLayout();
        confirmSavePanel.SuspendLayout();
        datePanel.SuspendLayout();
        contentPanel.SuspendLayout();
        contentContainerPanel.SuspendLayout();
        SuspendLayout();
        // 
        // pnlBottom
        // 
        bottomPanel.AutoSize = true;
        bottomPanel.BackColor = Color.Transparent;

        bottomPanel.Controls.Add(buttonsPanel);
        bottomPanel.Controls.Add(confirmSavePanel);
        bottomPanel.Controls.Add(datePanel);
        bottomPanel.Dock = DockStyle.Top;
        bottomPanel.Location = new Point(0, 20);
        bottomPanel.Margin = new Padding(0);
        bottomPanel.Name = "pnlBottom";
        bottomPanel.Size = new Size(767, 57);
        bottomPanel.TabIndex = 1;
        // 
        // pnlButtons
        // 
        if (buttonsSectionHeight == 0)
        {
            // The buttons row height is the line height of the embedded font at 14, measured once
            // and shared by all instances.
            var measureFont = new Font(DrawingHelpers.EmbeddedFontFamily, 14);
            buttonsSectionHeight = TextRenderer.MeasureText("T", measureFont, new Size(0, 0), TextFormatFlags.TextBoxControl).Height;
            measureFont.Dispose();
        }

        // Buttons are 1.5 times as wide as the row is tall; for a 20-pixel row they are 30 wide.
        int buttonWidth = (int)(buttonsSectionHeight * 1.5);

        buttonsPanel.Controls.Add(editSaveButton);
        buttonsPanel.Controls.Add(cancelButton);
        buttonsPanel.Dock = DockStyle.Top;
        buttonsPanel.Location = new Point(0, 30);
        buttonsPanel.Padding = new Padding(0, 3, 12, 3);
        buttonsPanel.Name = "pnlButtons";
        buttonsPanel.Size = new Size(767, buttonsSectionHeight + 6);
        buttonsPanel.TabIndex = 0;
        // The save and cancel row is shown only in edit mode; SetEditMode toggles it.
        buttonsPanel.Visible = false;
        buttonsPanel.LocationChanged += new EventHandler(OnButtonsPanelLocationChanged);
        // 
        // btnEditSave
        // 
        editSaveButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
        // With a 20-pixel row the save button starts at 767-60-17 = 690 and ends at 720. The
        // cancel button docks right against the 12-pixel right padding at 725, so the two are 5
        // pixels apart, and the right anchor keeps that gap on resize.
        editSaveButton.Location = new Point(buttonsPanel.Width - buttonWidth * 2 - 17, 3);
        editSaveButton.Cursor = Cursors.Hand;
        editSaveButton.Name = "btnEditSave";
        editSaveButton.AutoSize = false;
        editSaveButton.Height = buttonsSectionHeight;
        editSaveButton.Width = buttonWidth;
        editSaveButton.TabIndex = 0;
        // These string Tags are placeholders; both are replaced by int command codes further down,
        // before any click can reach OnCommandButtonClick.
        editSaveButton.Tag = "Edit";
        editSaveButton.BackColor = Color.FromArgb(33, 115, 70);
        editSaveButton.focusBackColor = unchecked((int)0xFF0E5C2F);
        editSaveButton.borderColor = unchecked((int)0xFF0E5C2F);
        editSaveButton.labelText = "#";
        // 
        // btnDelete
        // 
        cancelButton.Dock = DockStyle.Right;
        cancelButton.Cursor = Cursors.Hand;
        cancelButton.Name = "btnDelete";
        cancelButton.TabIndex = 1;
        cancelButton.Tag = "Delete";
        cancelButton.AutoSize = false;
        cancelButton.Height = buttonsSectionHeight;
        cancelButton.Width = buttonWidth;
        cancelButton.BackColor = DefaultBackColor;
        cancelButton.borderColor = unchecked((int)0xFFD1D1D1);
        cancelButton.focusBackColor = unchecked((int)0xFFD1D1D1);
        // 
        // pnlConfirmSave
        // 
        confirmSavePanel.AutoSize = true;
        confirmSavePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        confirmSavePanel.Controls.Add(confirmSaveLabel);
        confirmSavePanel.Dock = DockStyle.Top;
        confirmSavePanel.Location = new Point(0, 15);
        confirmSavePanel.Margin = new Padding(0);
        confirmSavePanel.Name = "pnlConfirmSave";
        confirmSavePanel.Size = new Size(767, 15);
        confirmSavePanel.TabIndex = 1;
        // 
        // lblConfirmSave
        // 
        confirmSaveLabel.AutoSize = true;
        confirmSaveLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
        confirmSaveLabel.ForeColor = Color.FromArgb(165, 0, 0);
        confirmSaveLabel.Location = new Point(43, 0);
        confirmSaveLabel.Margin = new Padding(0);
        confirmSaveLabel.Name = "lblConfirmSave";
        confirmSaveLabel.Size = new Size(222, 15);
        confirmSaveLabel.TabIndex = 0;
        confirmSaveLabel.Text = "Please save your comment (Ctrl+Enter).";
        confirmSaveLabel.TextAlign = ((System.Drawing.ContentAlignment)(ContentAlignment.MiddleLeft));
        // 
        // pnlDate
        // 
        datePanel.AutoSize = true;
        datePanel.Controls.Add(dateLabel);
        datePanel.Dock = DockStyle.Top;
        datePanel.Location = new Point(0, 0);
        datePanel.Margin = new Padding(0);
        datePanel.Name = "pnlDate";
        datePanel.Size = new Size(767, 15);
        datePanel.TabIndex = 2;
        // 
        // lblDate
        // 
        dateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
        dateLabel.Font = new Font("Segoe UI", 7F, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
        dateLabel.ForeColor = Color.FromArgb(96, 94, 92);
        dateLabel.Location = new Point(43, 0);
        dateLabel.Margin = new Padding(0);
        dateLabel.Name = "lblDate";
        dateLabel.AutoSize = true;
        dateLabel.TabIndex = 0;
        // Placeholder text that stays shown only when there is no comment; otherwise the Date
        // setter below overwrites it.
        dateLabel.Text = "5/18/2021 2:40PM";
        // The date label doubles as a focus anchor for a selected view, so losing focus here ends
        // the highlight.
        dateLabel.LostFocus += new EventHandler(OnDateLabelLostFocus);
        // 
        // pnlContent
        // 
        contentPanel.AutoSize = true;
        contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        contentPanel.Controls.Add(commentTextBox);
        contentPanel.Dock = DockStyle.Top;
        contentPanel.Location = new Point(0, 0);
        contentPanel.Margin = new Padding(0);
        contentPanel.Name = "pnlContent";
        // The 40-pixel left padding lines the text up after the header's avatar column.
        contentPanel.Padding = new Padding(40, 1, 12, 0);
        contentPanel.Size = new Size(767,20);
        contentPanel.TabIndex = 0;
        // 
        // txtComment
        // 
        commentTextBox.AcceptsReturn = true;
        commentTextBox.BackColor = Color.White;
        commentTextBox.Dock = DockStyle.Top;
        commentTextBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
        commentTextBox.ForeColor = Color.FromArgb(38, 38, 38);
        commentTextBox.Location = new Point(40, 1);
        commentTextBox.Margin = new Padding(0);
        commentTextBox.MinimumSize = new Size(2, 15);
        commentTextBox.Multiline = true;
        commentTextBox.Name = "txtComment";
        // The text box starts read-only and out of the tab order; SetTextBoxEditable switches both
        // of these together with the back color.
        commentTextBox.ReadOnly = true;
        commentTextBox.Size = new Size(715,20);
        commentTextBox.TabIndex = 0;
        commentTextBox.TabStop = false;
        // 
        // pnlContentContainer
        // 
        contentContainerPanel.AutoSize = true;
        contentContainerPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        contentContainerPanel.BackColor = Color.Transparent;
        contentContainerPanel.Controls.Add(contentPanel);
        contentContainerPanel.Dock = DockStyle.Top;
        contentContainerPanel.Location = new Point(0, 60);
        contentContainerPanel.Margin = new Padding(0);
        contentContainerPanel.Name = "pnlContentContainer";
        contentContainerPanel.Size = new Size(767,77);
        contentContainerPanel.TabIndex = 0;
        // 
        // ThreadedCommentView
        // 
        Controls.Add(bottomPanel);
        Controls.Add(contentContainerPanel);
        // 
        // MouseEvents
        // 
        contentPanel.MouseEnter += new EventHandler(OnChildMouseEnter);
        commentTextBox.MouseEnter += new EventHandler(OnChildMouseEnter);
        datePanel.MouseEnter += new EventHandler(OnChildMouseEnter);
        dateLabel.MouseEnter += new EventHandler(OnChildMouseEnter);

        contentPanel.MouseLeave += new EventHandler(OnChildMouseLeave);
        commentTextBox.MouseLeave += new EventHandler(OnChildMouseLeave);
        datePanel.MouseLeave += new EventHandler(OnChildMouseLeave);
        dateLabel.MouseLeave += new EventHandler(OnChildMouseLeave);

        contentPanel.Click += new EventHandler(OnChildClick);
        datePanel.Click += new EventHandler(OnChildClick);
        dateLabel.Click += new EventHandler(OnChildClick);
        dateLabel.PreviewKeyDown += new PreviewKeyDownEventHandler(OnDateLabelPreviewKeyDown);
        
        commentTextBox.Click += new EventHandler(OnCommentTextBoxClick);
        commentTextBox.GotFocus += new EventHandler(OnCommentTextBoxGotFocus);
        commentTextBox.LostFocus += new EventHandler(OnCommentTextBoxLostFocus);
        commentTextBox.SizeChanged += new EventHandler(OnCommentTextBoxSizeChanged);

        editSaveButton.Click += new EventHandler(OnCommandButtonClick);
        cancelButton.Click += new EventHandler(OnCommandButtonClick);
        if (comment != null)
        {
            // Filled only when a comment exists; a body built for a new comment keeps empty text.
            Date = comment.Date;
            CommentText = comment.Text(null);
        }
        // 
        // pnlConfirmSave
        // 
        confirmSavePanel.Visible = false;
        confirmSaveLabel.Text = resources.GetString("ConfirmPost_Text");
        toolTip.SetToolTip(cancelButton, resources.GetString("Cancel_Text"));
        toolTip.SetToolTip(editSaveButton, resources.GetString("EditSave_Text"));

        // The int Tags replace the earlier string Tags so that OnCommandButtonClick can unbox
        // them.
        editSaveButton.Tag = CommandSaveEdit;
        cancelButton.Tag = CommandCancelEdit;
        cancelButton.Text = "X";
        cancelButton.TextAlign = ((System.Drawing.ContentAlignment)(ContentAlignment.MiddleCenter));
        // 
        // pnlBottom
        // 
        bottomPanel.ResumeLayout(false);
        bottomPanel.PerformLayout();
        // 
        // pnlButtons
        // 
        buttonsPanel.ResumeLayout(false);
        // 
        // pnlConfirmSave
        // 
        confirmSavePanel.ResumeLayout(false);
        confirmSavePanel.PerformLayout();
        // 
        // pnlDate
        // 
        datePanel.ResumeLayout(false);
        // 
        // pnlContent
        // 
        contentPanel.ResumeLayout(false);
        contentPanel.PerformLayout();
        // 
        // pnlContentContainer
        // 
        contentContainerPanel.ResumeLayout(false);
        contentContainerPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
    private void OnButtonsPanelLocationChanged(object sender, EventArgs e)
    {
        // Repaints the buttons row and its children after it moves, such as when the date or save
        // prompt rows above it are shown or hidden.
        buttonsPanel.Invalidate(bottomPanel.ClientRectangle, true);
    }
    private void OnDateLabelLostFocus(object sender, EventArgs e)
    {
        // While editing, the text box is not read-only and the date label losing focus is ignored;
        // otherwise the dashed selection border is removed.
        if (commentTextBox.ReadOnly)
        {
            highlighted = false;
            Invalidate(true);
        }
    }
    private void OnCommentTextBoxLostFocus(object sender, EventArgs e)
    {
        // Leaving a read-only text box ends the focused state, which can hide the header buttons
        // again.
        if (commentTextBox.ReadOnly)
        {
            focusActive = false;
            UpdateActionsVisibility();
        }
    }

    private void OnDateLabelPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
        var keyCode = e.KeyCode;

        // Escape on the focused date label is passed straight to the host without going through
        // ExecuteCommand.
        if (keyCode == Keys.Escape)
        {
            CommandRequested?.Invoke(this, new IndexEventArgs(CommandEscape));
        }
    }

        /// <summary>
        /// A view with no comment is treated as a thread root, so a header for a new comment gets
        /// the root layout and tooltips.
        /// </summary>
        private bool IsThreadRoot
        {
            get
            {
                return comment == null || comment.Parent == null;
            }
        }

        private bool IsResolved
        {
            get
            {
                // A reply counts as resolved when its parent is, so every comment in a resolved
                // thread hides its actions.
                return comment != null && (comment.Resolved || (comment.Parent != null && comment.Parent.Resolved));
            }
        }

        /// <summary>
        /// Builds up to two uppercase initials. "  ann  lee " is trimmed, takes "a", drops the text
        /// through the first space and any further leading spaces to reach "lee", and yields "AL".
        /// A name without whitespace uses its first two letters, so "bob" gives "BO" and "x" gives
        /// "X", while a null or empty name gives null.
        /// </summary>
        static string GetInitials(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var initials = string.Empty;
            name = name.Trim();

            if (name.Length > 0)
            {
                if (name.Any(char.IsWhiteSpace))
                {
                    initials = name.Substring(0, 1);
                    name = name.Substring(name.IndexOf(' ') + 1, name.Length - name.IndexOf(' ') - 1);

                    for (; name.StartsWith(" "); name = name.Substring(name.IndexOf(' ') + 1, name.Length - name.IndexOf(' ') - 1))
                    {
                    }

                    initials += name.Substring(0, 1);
                }
                else
                {
                    initials = name.Substring(0, Math.Min(2, name.Length));
                }

                initials = initials.ToUpper();
            }

            return initials;
        }
    /// <summary>
    /// Switches the body between read-only and edit layouts. Primary views return at once because
    /// they have no body, and the layout is suspended so all the visibility changes apply in a
    /// single pass.
    /// </summary>
    private void SetEditMode(bool editing = false)
    {
        if (mode == ActionFlags.Primary)
        {
            return;
        }

        if (editing)
        {
            SuspendLayout();
            buttonsPanel.Visible = true;
            ((GrapeCity.Spreadsheet.Workbook)workbook).EditingCommentThreaded = comment;
            SetTextBoxEditable(editing);
            datePanel.Visible = false;
            // The save prompt is shown on entry only when the text box already has its focus
            // border, as set by FocusEditorIfEditing.
            confirmSavePanel.Visible = commentTextBox.HasFocusBorder;
            commentTextBox.Focus();
            // Placing the caret at the end lets typing continue after the existing text.
            commentTextBox.Select(commentTextBox.Text.Length, 0);
            ResumeLayout(true);
        }
        else
        {
            SuspendLayout();
            buttonsPanel.Visible = false;
            ((GrapeCity.Spreadsheet.Workbook)workbook).EditingCommentThreaded = null;
            SetTextBoxEditable(editing);
            datePanel.Visible = true;
            confirmSavePanel.Visible = false;
            ResumeLayout(true);
        }
    }
    private void SetTextBoxEditable(bool editable)
    {
        Invalidate();

        if (editable)
        {
            commentTextBox.BackColor = Color.White;
            commentTextBox.ReadOnly = false;
            commentTextBox.TabStop = true;
        }
        else
        {
            // While read-only, the text box takes the control's back color so that it blends into
            // the view; OnBackColorChanged keeps the two in step.
            commentTextBox.BackColor = BackColor;
            commentTextBox.ReadOnly = true;
            commentTextBox.TabStop = false;
        }
    }
    /// <summary>
    /// Shows the resolved banner only on a thread root that has a comment. resolvedPanel must
    /// already exist, which RefreshState ensures.
    /// </summary>
    private void UpdateResolvedPanel()
    {
        if (IsResolved)
        {
            if (comment != null && IsThreadRoot)
            {
                resolvedPanel.Show();
            }
            else
            {
                resolvedPanel.Hide();
            }
        }
        else
        {
            resolvedPanel.Hide();
        }
    }
    /// <summary>
    /// Central dispatcher for command codes. With no comment it returns at once and raises nothing.
    /// Otherwise it performs the local part of the command (edit mode, undoable edit, delete or
    /// resolve command, or highlight) and then raises CommandRequested with the same code.
    /// </summary>
    private void ExecuteCommand(int command)
    {
        if (comment == null)
        {
            return;
        }
        // The undo manager belongs to the root workbook of the hosting spread control. This needs
        // an RalraNoWorkbook.
        var rootView = ((RalraNoWorkbook)workbook).SpreadControl.GetRootWorkbook();
        switch (command)
        {
            case CommandPost: 
                {

                    if (mode != ActionFlags.Primary)
                    {
                        // The assignment both records the editing state for OnLoad and
                        // GetSelectionPoint and passes true to SetEditMode.
                        SetEditMode(isEditing = true);
                    }

                    break;
                }
            case CommandSaveEdit: 
                {
                    // The focus border is cleared first so that the edit layout left behind does
                    // not keep the save prompt showing.
                    commentTextBox.HasFocusBorder = false;
                    var editCommand = new ThreadedCommentCommand(comment, commentTextBox.Text, ThreadedCommandAction.Edit);
                    rootView.UndoManager.Execute(editCommand);
                    SetEditMode(isEditing = false);
                    // Focus moves to the date label so that the text box, now read-only, gives up
                    // focus.
                    dateLabel.Focus();
                    break;
                }
            case CommandCancelEdit: 
                {
                    commentTextBox.HasFocusBorder = false;
                    // Cancelling throws away the typed text and reloads it from the comment, with
                    // line breaks normalized the same way as on load.
                    commentTextBox.Text = NormalizeNewLines(comment.Text(null));
                    SetEditMode(isEditing = false);
                    commentTextBox.DeselectAll();
                    dateLabel.Focus();
                    break;
                }
            case CommandDelete: 
                {
                    var deleteCommand = new ThreadedCommentCommand(comment, null, ThreadedCommandAction.Delete);
                    rootView.UndoManager.Execute(deleteCommand);
                    break;
                }
            case CommandResolve: 
                {
                    var resolveCommand = new ThreadedCommentCommand(comment, null, ThreadedCommandAction.Resolve);
                    rootView.UndoManager.Execute(resolveCommand);
                    // After the undoable command changes the resolved state, RefreshState builds
                    // or updates the banner and the action buttons.
                    RefreshState();
                    break;
                }
            case CommandReopen: 
                {
                    var reopenCommand = new ThreadedCommentCommand(comment, null, ThreadedCommandAction.Resolve);
                    rootView.UndoManager.Execute(reopenCommand);
                    RefreshState();
                    break;
                }
            case CommandSelect: 
                {
                    // Selection only highlights interactive views that have a body; the date label
                    // takes focus so that its LostFocus event can end the highlight later.
                    if (mode != ActionFlags.Primary && interactive)
                    {
                        Highlighted = true;
                        dateLabel.Focus();
                        Invalidate(true);
                    }

                    break;
                }
        }

        CommandRequested?.Invoke(this, new IndexEventArgs(command));
    }
    /// <summary>
    /// Callers use this after the resolved state changes; it creates the banner on first use, then
    /// updates the banner and the buttons.
    /// </summary>
    internal void RefreshState()
    {
        if (resolvedPanel == null)
        {
            CreateResolvedPanel();
        }

        UpdateResolvedPanel();
        UpdateActionsVisibility();
    }
    /// <summary>
    /// The buttons are hidden when suspended, for a reply that is not interactive, when there is no
    /// comment, or when resolved; note that &amp;&amp; binds tighter than ||, so the Interactive
    /// test applies only to replies.
    /// </summary>
    private void UpdateActionsVisibility()
    {
        var isRoot = IsThreadRoot;

        if (suspended || (!Interactive && !isRoot || comment == null || IsResolved))
        {
            SetActionsVisible(false);
            return;
        }

        // For a root this test always passes, and only a Primary header then shows its menu button
        // and an edit button that follows showActions; replies show both buttons only while
        // highlighted, focused or hovered.
        if ((highlighted || focusActive) || (isRoot || IsHovered))
        {
            if (isRoot)
            {
                if (mode == ActionFlags.Primary)
                {
                    menuButton.Visible = true;
                    editButton.Visible = showActions;
                }
            }
            else
            {
                SetActionsVisible(true);
            }
        }
        else
        {
            SetActionsVisible(false);
        }
    }

    /// <summary>
    /// Applies the stored editing state once the control loads, so a view created before editing
    /// began still gets the read-only layout with the date shown.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        SetEditMode(isEditing);
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        var width = Width;
        var height = Height;
        var graphics = e.Graphics;

        if (mode == ActionFlags.Primary)
        {
            using (var lineBrush = new SolidBrush(Color.FromArgb(224, 222, 220)))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // Primary views draw light separator lines: one along the bottom edge when the
                // actions are hidden, and one at the header's top when the resolved banner sits
                // above it.
                var linePen = new Pen(lineBrush, 1);

                if (!showActions)
                {
                    graphics.DrawLine(linePen, 0, (height - 1), (width - 1), (height - 1));
                }

                if (IsResolved)
                {
                    var lineY = topPanel.Location.Y;
                    graphics.DrawLine(linePen, 0, lineY, (width - 1), lineY);
                }
            }
        }
        else
        {
            // A selected reply or body view without text box focus gets a dotted border drawn as
            // 2-pixel dashes with 2-pixel gaps, inset 4 pixels from each side.
            if (highlighted && !focusActive)
            {
                int inset = 4;
            
                using (var borderBrush = new SolidBrush(Color.FromArgb(147, 146, 144)))
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    float[] dashPattern = { 2, 2 };
                    var borderPen = new Pen(borderBrush, 1);
                    borderPen.DashPattern = dashPattern;
                    graphics.DrawRectangle(borderPen, inset, 0, width - 1 - 2*inset, height - 1);
                }
            }
        }
    }
    protected override void OnBackColorChanged(EventArgs e)
    {
        base.OnBackColorChanged(e);

        // Only a read-only text box follows the back color; an editable one stays white.
        if (commentTextBox != null && commentTextBox.ReadOnly)
        {
            commentTextBox.BackColor = BackColor;
        }

        if (reopenButton != null)
        {
            // The reopen button's flat border is given the back color so that it stays invisible
            // against the banner.
            reopenButton.FlatAppearance.BorderColor = BackColor;
        }
    }
    protected override void OnResize(EventArgs e)
    {
        if (confirmSaveLabel != null)
        {
            // The save prompt is no wider than the text box and at most 30 pixels tall, so long
            // prompt text wraps beneath the comment.
            confirmSaveLabel.MaximumSize = new Size(commentTextBox.Width, 30);
        }
    }
    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        // Mouse events on the view itself reuse the child handlers, so hover and click behave the
        // same everywhere in the view.
        OnChildMouseEnter(this, e);
    }
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        OnChildMouseLeave(this, e);
    }
    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);
        OnChildClick(this, e);
    }
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // The shortcuts apply only while the text box is editable. Returning true consumes the
        // key, so Ctrl+Enter saves instead of inserting a line break into the AcceptsReturn text
        // box.
        if (commentTextBox != null && !commentTextBox.ReadOnly)
        {
            if (keyData == Keys.Escape)
            {
                ExecuteCommand(CommandCancelEdit);
                return true;
            }
            else if (keyData == (Keys.Control | Keys.Enter))
            {
                ExecuteCommand(CommandSaveEdit);
                return true;
            }
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

        /// <summary>
        /// Toggles the context menu. Opening it builds the menu on first use and places it below
        /// the button, or above when it would run off the screen bottom. It is right-aligned with
        /// the button when it would cross the right edge: with a 1920 edge, X at 1850, a 32-pixel
        /// button and a 150-pixel menu, x becomes 1850+32-150 = 1732.
        /// </summary>
        private void OnMenuButtonClick(object sender, EventArgs e)
        {
            MouseEventArgs mouseArgs = e as MouseEventArgs;
            var control = (Control)sender;
            if (mouseArgs == null || mouseArgs.Button == MouseButtons.Left)
            {
                if (menuOpen)
                {
                    pressedControl = menuButton;
                    menuButton.Invalidate(false);
                    contextMenu.Hide();
                    menuOpen = false;
                }
                else
                {
                    // Clears any pressed border and the open flag before the menu is shown again.
                    OnButtonLostFocus(menuButton, EventArgs.Empty);

                    if (contextMenu == null)
                    {
                        CreateContextMenu();
                    }

                    var menu = contextMenu;
                    var buttonLocation = menuButton.PointToScreen(Point.Empty);
                    var workingArea = Screen.FromControl(this).WorkingArea;
                    int x;
                    int y;

                    if (workingArea.Right < buttonLocation.X + menu.Width)
                    {
                        x = buttonLocation.X + menuButton.Width - menu.Width;
                    }
                    else
                    {
                        x = buttonLocation.X;
                    }

                    if (workingArea.Bottom < buttonLocation.Y + menuButton.Height + menu.Height)
                    {
                        y = buttonLocation.Y - menu.Height;
                    }
                    else
                    {
                        y = buttonLocation.Y + menuButton.Height;
                    }

                    menu.Show(x, y);
                    menuOpen = true;
                    // MakeVisible asks the host to bring this view into sight while its menu is
                    // open.
                    CommandRequested?.Invoke(this, new IndexEventArgs(CommandMakeVisible));
                }
            }
        }

    /// <summary>
    /// Builds the menu on first use. Roots get delete-thread and resolve items, replies get only
    /// delete-comment, and each item carries its command code in its Tag. The view must be hosted
    /// in a ThreadedCommentPopup form, because the cast and the item images depend on it.
    /// </summary>
    private void CreateContextMenu()
    {
        var menu = contextMenu = new FarPoint.Win.Spread.Controls.ContextMenuStripEx();
        menu.Renderer = renderer;
        var popup = (ThreadedCommentPopup)FindForm();
        menu.Opened += new EventHandler(OnContextMenuOpened);
        menu.Closed += new ToolStripDropDownClosedEventHandler(OnContextMenuClosed);
        if (IsThreadRoot)
        {
            var deleteItem = menu.Items.Add(resources.GetString("Delete_Thread_Text"));
            var resolveItem = menu.Items.Add(resources.GetString("Resolve_Thread_Text"));
            deleteItem.Tag = CommandDelete;
            resolveItem.Tag = CommandResolve;
            deleteItem.Click += new EventHandler(OnMenuItemClick);
            resolveItem.Click += new EventHandler(OnMenuItemClick);
            // Layout is forced first so that the item heights are real before the icons are sized
            // to three quarters of them.
            menu.PerformLayout(menu, "Bounds");
            var imageSize = (int)(deleteItem.Height * 0.75f);
            deleteItem.Image = new Bitmap(popup.IsPendingShow, new Size(imageSize, imageSize));
            resolveItem.Image = new Bitmap(popup.View, new Size(imageSize, imageSize));
        }
        else
        {
            var deleteItem = menu.Items.Add(resources.GetString("Delete_Comment_Text"));
            deleteItem.Tag = CommandDelete;
            deleteItem.Click += new EventHandler(OnMenuItemClick);
            menu.PerformLayout(menu, "Bounds");
            var imageSize = (int)(deleteItem.Height * 0.75f);
            deleteItem.Image = new Bitmap(popup.IsPendingShow, new Size(imageSize, imageSize));
        }
    }
    /// <summary>
    /// Shared by both header buttons: losing focus closes the menu state and removes the pressed
    /// border, but only from the control that owns it.
    /// </summary>
    private void OnButtonLostFocus(object sender, EventArgs e)
    {
        menuOpen = false;
        var control = (Control)sender;
        if (pressedControl == control)
        {
            pressedControl = null;
            control.Invalidate(false);
        }
    }
    private void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
    {
        CommandRequested?.Invoke(this, new IndexEventArgs(CommandMenuClosed));
    }
    private void OnContextMenuOpened(object sender, EventArgs e)
    {
        CommandRequested?.Invoke(this, new IndexEventArgs(CommandMenuOpened));
    }
    private void OnCommandButtonClick(object sender, EventArgs e)
    {       
        // Unboxes the Tag straight to int, so every button routed here must carry an int command
        // code.
        ExecuteCommand((int)((Button)sender).Tag);
    }

    /// <summary>
    /// CommandRequested carries IndexEventArgs with a command code; HoverEntered and HoverLeft fire
    /// on the first enter and the real leave of the whole view; ContentSizeChanged fires when the
    /// text box resizes while the view is visible.
    /// </summary>
    internal event EventHandler CommandRequested;
    internal event EventHandler HoverEntered;
    internal event EventHandler HoverLeft;
    internal event EventHandler ContentSizeChanged;

    private void OnMenuItemClick(object sender, EventArgs e)
    {
        // Convert.ToInt32 accepts the boxed int stored in each item's Tag.
        int command = Convert.ToInt32(((ToolStripMenuItem)sender).Tag);
        ExecuteCommand(command);
    }
    private void OnIconPaint(object sender, PaintEventArgs e)
    {
        // Draws the avatar: the background is cleared, then a filled circle two pixels smaller
        // than the clip width is drawn, with the author's initials centered in white 8-point text
        // when the name has any.
        var initials = GetInitials(nameLabel.Text);
        var size = e.ClipRectangle.Width;
        var graphics = e.Graphics;
        graphics.Clear(BackColor);
        using (var avatarBrush = new SolidBrush(AvatarColor))
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.FillEllipse(avatarBrush, 0, 0, (size - 2), (size - 2));
            if (!string.IsNullOrEmpty(initials))
            {
                var font = new Font(Control.DefaultFont.Name, 8f);
                var format = new StringFormat();
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                using (var textBrush = new SolidBrush(Color.White))
                {
                    graphics.DrawString(initials, font, textBrush, iconPictureBox.ClientRectangle, format);
                }

                font.Dispose();
                format.Dispose();
            }
        }
    }
    private void OnResolvedIconPaint(object sender, PaintEventArgs e)
    {
        // The resolved glyph is centered in the clipped icon area at size 14.
        SpreadDrawingContext.DrawCenteredText(e.Graphics, e.ClipRectangle, DefaultForeColor, "#", 14);
    }
    private void OnMenuButtonPaint(object sender, PaintEventArgs e)
    {
        // Draws three 3-by-3 dots 6 pixels apart around the center; with a 32-by-24 button the
        // centered dot starts at (14.5, 10.5) and the others at x 8.5 and 20.5. While the menu is
        // open the background is filled with the hover color.
        Rectangle bounds = e.ClipRectangle;
        int width = bounds.Width;
        int height = bounds.Height;
        var graphics = e.Graphics;
        using (var dotBrush = new SolidBrush(menuDotsColor))
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            if (menuOpen)
            {
                using (Brush backBrush = new SolidBrush(hoverBackColor))
                {
                    graphics.FillRectangle(backBrush, 0, 0, width, height);
                }
            }

            graphics.FillRectangle(dotBrush, (width / 2 - 1.5f), (height / 2 - 1.5f), 3f, 3f);
            graphics.FillRectangle(dotBrush, (width / 2 - 1.5f - 6), (height / 2 - 1.5f), 3f, 3f);
            graphics.FillRectangle(dotBrush, (width / 2 - 1.5f + 6), (height / 2 - 1.5f), 3f, 3f);

            // The border appears while the button is pressed, or when it has focus and keyboard
            // focus cues are enabled.
            if (pressedControl == sender || (ShowFocusCues && menuButton.Focused))
            {
                using (var borderPen = new Pen(focusBorderColor, 1f))
                {
                    graphics.DrawRectangle(borderPen, 0, 0, width - 1, height - 1);
                }
            }
        }
    }
    private void OnEditButtonPaint(object sender, PaintEventArgs e)
    {
        Control control = (Control)sender;
        Rectangle bounds = control.ClientRectangle;
        Graphics graphics = e.Graphics;

        // The edit glyph is centered at size 12 in the button's fore color, followed by the same
        // pressed or focus border as the menu button.
        SpreadDrawingContext.DrawCenteredText(graphics, bounds, control.ForeColor, "!", 12);

        if (pressedControl == sender || (ShowFocusCues && control.Focused))
        {
            using (Pen borderPen = new Pen(focusBorderColor, 1f))
            {
                graphics.DrawRectangle(borderPen, 0, 0, bounds.Width - 1, bounds.Height - 1);
            }
        }
    }
    private void OnMenuButtonMouseDown(object sender, EventArgs e)
    {
        MouseEventArgs mouseArgs = e as MouseEventArgs;
        // Only a left press marks the button as pressed and repaints it with a border.
        if (mouseArgs != null && mouseArgs.Button == MouseButtons.Left)
        {
            pressedControl = menuButton;
            menuButton.Invalidate(false);
        }
    }
    private void OnEditButtonMouseDown(object sender, EventArgs e)
    {
        MouseEventArgs mouseArgs = e as MouseEventArgs;

        if (mouseArgs != null && mouseArgs.Button == MouseButtons.Left)
        {
            pressedControl = editButton;
            editButton.Invalidate(false);
        }
    }

    internal bool IsHovered
    {
        get { return isHovered; }
        set { isHovered = value; }
    }

    /// <summary>
    /// Moving between child controls raises a leave on one child before the enter on the next, so a
    /// leave counts only once the cursor is outside the whole view's screen rectangle. Roots never
    /// change their own hover state, but the host still hears HoverLeft.
    /// </summary>
    private void OnChildMouseLeave(object sender, EventArgs e)
    {
        if (isHovered && !RectangleToScreen(ClientRectangle).Contains(Control.MousePosition))
        {
            if (!suspended && !IsThreadRoot)
            {
                SetHovered(false);
            }

            RaiseHoverChanged(false);
        }
    }
    private void OnChildMouseEnter(object sender, EventArgs e)
    {
        // Only the first enter of a hover counts. While suspended, no hover command is sent, but
        // HoverEntered is still raised.
        if (!isHovered)
        {
            if (!suspended)
            {
                if (!IsThreadRoot)
                {
                    SetHovered(true);
                }

                ExecuteCommand(CommandHover);
            }

            RaiseHoverChanged(true);
        }
    }
    private void RaiseHoverChanged(bool entered = true)
    {
        if (entered)
        {
            HoverEntered?.Invoke(this, null);
        }
        else
        {
            HoverLeft?.Invoke(this, null);
        }
    }
    internal bool FocusActive
    {
        get { return focusActive; }
        set
        {
            // Clearing the focused state also takes the text box out of the tab order.
            focusActive = value;
            if (!value && commentTextBox != null)
            {
                commentTextBox.TabStop = false;
            }
        }
    }
    /// <summary>
    /// A click anywhere in the view selects it unless the text box already has focus, then moves
    /// focus to the view.
    /// </summary>
    private void OnChildClick(object sender, EventArgs e)
    {
        if (!focusActive)
        {
            ExecuteCommand(CommandSelect);
        }

        Focus();
    }
    private void OnCommentTextBoxClick(object sender, EventArgs e)
    {
        // A view that is not interactive sends a text box click to the date label, so the text
        // cannot be selected or focused there.
        if (!interactive)
        {
            FocusDate();
        }

        // Select and Focused are raised directly to the host here, without the highlight that
        // ExecuteCommand's Select case applies.
        if (CommandRequested != null)
        {
            CommandRequested(this, new IndexEventArgs(CommandSelect));
            CommandRequested(this, new IndexEventArgs(CommandFocused));
        }
    }
    private void OnCommentTextBoxGotFocus(object sender, EventArgs e)
    {
        // A read-only text box gaining focus in an interactive view marks the view as focused and
        // drops the dotted highlight border.
        if (commentTextBox.ReadOnly && interactive)
        {
            focusActive = true;
            highlighted = false;
            Invalidate(true);
        }
    }
    private void OnCommentTextBoxSizeChanged(object sender, EventArgs e)
    {
        // The host is told about size changes only while the view is visible; during editing the
        // whole view also repaints so that its borders follow the new height.
        if (Visible && ContentSizeChanged != null)
        {
            ContentSizeChanged(this, null);

            if (! commentTextBox.ReadOnly)
            {
                Invalidate(true);
            }
        }
    }

    internal bool Suspended
    {
        get { return suspended; }
        set
        {
            // Only an actual change re-evaluates the buttons, which are hidden while suspended.
            if (suspended != value)
            {
                suspended = value;
                UpdateActionsVisibility();
            }
        }
    }
    internal void SetActionsVisible(bool visible)
    {
        // Secondary views have no header buttons, so there is nothing to change there.
        if (mode != ActionFlags.Secondary)
        {
            menuButton.Visible = visible;
            editButton.Visible = visible;
        }
    }
    internal void EditComment()
    {
        ExecuteCommand(CommandPost);
    }
    /// <summary>
    /// Hiding actions also hides the author name and avatar. The edit button is left alone while
    /// suspended, and the repaint lets OnPaint draw or remove the bottom separator line.
    /// </summary>
    internal void SetShowActions(bool show)
    {
        if (showActions != show)
        {
            showActions = show;
            nameLabel.Visible = iconPictureBox.Visible = show;

            if (!suspended)
            {
                editButton.Visible = show;
            }

            Invalidate(false);
        }
    }
    internal void InvalidateIconArea(Rectangle screenArea)
    {
        // The icon and menu button repaint only when their whole area lies inside the given screen
        // rectangle.
        if (screenArea.Contains(iconPictureBox.RectangleToScreen(iconPictureBox.ClientRectangle)))
        {
            iconPictureBox.Invalidate(true);
            menuButton.Invalidate(true);
        }
    }
    internal bool Interactive
    {
        get { return interactive; }
        set
        {
            if (interactive != value)
            {
                interactive = value;

                // A body in a non-interactive view is capped at ExpandMaxHeight with a read-only
                // bar; becoming interactive removes the cap. A zero width in MaximumSize leaves
                // the width unlimited, and the forced layout applies the change at once.
                if (mode != ActionFlags.Primary)
                {
                    if (value)
                    {
                        SetActionsVisible(true);
                        contentPanel.MaximumSize = System.Drawing.Size.Empty;
                        commentTextBox.ShowReadOnlyBar = false;
                    }
                    else
                    {
                        contentPanel.MaximumSize = new Size(0, ExpandMaxHeight);
                        commentTextBox.ShowReadOnlyBar = true;
                    }

                    contentPanel.PerformLayout(contentPanel, "Bounds");
                }
            }
        }
    }
    /// <summary>
    /// Returning to a view that is still being edited restores the focus border, the save prompt
    /// and the focus on the text box.
    /// </summary>
    internal void FocusEditorIfEditing()
    {
        if (isEditing)
        {
            commentTextBox.HasFocusBorder = true;
            confirmSavePanel.Visible = true;
            commentTextBox.Focus();
        }
    }

    internal bool Highlighted
    {
        get
        { return highlighted; }
        set
        {
            if (value != highlighted)
            {
                highlighted = value;

                if (mode != ActionFlags.Secondary)
                {
                    UpdateActionsVisibility();
                }

                // In the Both mode the header buttons, the view and the text box join the tab
                // order only while the view is highlighted.
                if (mode == ActionFlags.Both)
                {
                    menuButton.TabStop = value;
                    editButton.TabStop = value;
                }

                this.TabStop = value;

                if (commentTextBox != null)
                {
                    commentTextBox.TabStop = value;
                }

                Invalidate(true);
            }
        }
    }
    /// <summary>
    /// Only an actual change updates the state, and views with header buttons then re-evaluate
    /// their visibility.
    /// </summary>
    internal void SetHovered(bool hovered)
    {
        if (hovered != isHovered)
        {
            isHovered = hovered;
            if (mode != ActionFlags.Secondary)
            {
                UpdateActionsVisibility();
            }
        }
    }
    internal void SetNameHighlight(bool highlight)
    {
        if (highlight)
        {
            nameLabel.ForeColor = Color.FromArgb(109, 108, 107);
        }
        else
        {
            nameLabel.ForeColor = Color.FromArgb(37, 36, 35);
        }
    }
    internal void SetTextHighlight(bool highlight)
    {
        if (highlight)
        {
            commentTextBox.ForeColor = Color.FromArgb(109, 109, 109);
        }
        else
        {
            commentTextBox.ForeColor = Color.FromArgb(38, 38, 38);
        }
    }
    internal void SetAddressText(string address)
    {
        addressLabel.Text = address;
    }
    internal Point GetSelectionPoint()
    {
        // The caret position is reported only while editing and when the text box can supply it;
        // otherwise Point.Empty is returned.
        if (isEditing && commentTextBox.TryGetCaretPoint(out var caretPoint))
        {
            return caretPoint;
        }
        return Point.Empty;
    }
    internal int GetTopBarHeight()
    {
        // Returns 0 for views built without a header.
        if (topPanel == null)
        {
            return 0;
        }
        return topPanel.Height;
    }
    internal int GetTextHeight()
    {
        // Returns 0 for views built without a body; otherwise the line height of the text box
        // font.
        if (commentTextBox == null)
        {
            return 0;
        }
        return commentTextBox.Font.Height;
    }
    internal void FocusDate()
    {
        if (dateLabel != null)
        {
            // Setting ActiveControl first makes the container record the date label as its active
            // child before focus moves there.
            ActiveControl = dateLabel;
            dateLabel.Focus();
        }
    }

        /// <summary>
        /// The components container owns the tooltip, so disposing it releases the tooltip along
        /// with the control.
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
        /// Sets up only the tooltip, which shows even when the form is inactive, and DPI-based
        /// scaling measured against a 96 DPI baseline; the visible parts are added later by
        /// CreateHeader, CreateBody and CreateResolvedPanel.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolTip = new System.Windows.Forms.ToolTip(components);
            SuspendLayout();
            // 
            // toolTip
            // 
            toolTip.ShowAlways = true;
            // 
            // ThreadedCommentView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            Margin = new System.Windows.Forms.Padding(0);
            Name = "ThreadedCommentView";
            Size = new System.Drawing.Size(767, 284);
            ResumeLayout(false);
        }
}
