/*
 * Draws a row of four navigation buttons followed by a scrollable run of tabs, and turns mouse
 * input into scrolling, selection and drag-reordering. The text, pictures, fonts, colours, shapes,
 * count and selection of the tabs live in an ITabManager. Setters and Set* calls clear layoutValid
 * and refresh. Painting then calls CalculateTabLayout, which rebuilds one GraphicsPath per
 * on-screen tab in tabPaths starting at firstVisibleTab, and DrawTabs marks the layout valid and
 * paints from those paths. Hit testing, the insertion bar and RefreshTab all read tabPaths, so
 * they reflect the most recently computed layout. Mouse down records a pressed button or a dragged
 * tab, mouse move drives the insertion bar and timed auto-scroll, and mouse up either moves the
 * dragged tab or raises TabStripSelect before selecting it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Drawing2D = System.Drawing.Drawing2D;
using System.Security.Permissions;

namespace FarPoint.Win
{
    /// <summary>
    /// The &lt;c&gt;TabStrip&lt;/c&gt; class is a control designed to display and navigate between collections of shapes and text strings.
    /// </summary>
    /// <example>
    /// TabStrip ts = new TabStrip();
    /// ts.Bounds = new Rectangle(2, 230, 400, 25);
    /// ralraNo1.Controls.Add(ts);
    /// ts.SelectedTab = 0;
    /// ts.DefaultTabShape = DefaultTabShape.Angled;
    /// ts.SetTabText(0, "Tab One");
    /// ts.SetTabText(1, "Tab Two");
    /// ts.SetTabText(2, "Tab Three");
    /// ts.SetTabText(3, "Tab Four");
    /// ts.SetTabText(4, "Tab Five");
    /// ts.SetTabText(5, "Tab Six");
    /// ts.SetTabText(6, "Tab Seven");
    /// ts.SetTabText(7, "Tab Eight");
    /// </example>
    [ToolboxItem(false)]
    public class TabStrip : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Width of a navigation button in pixels.
        /// </summary>
        static int buttonWidth = System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
        /// <summary>
        /// Fill colour for the navigation button strip; the setter only stores it, so a change
        /// shows on the next paint.
        /// </summary>
        private System.Drawing.Color buttonBackColor = SystemColors.Control;
        /// <summary>
        /// Colour of the arrow glyphs and end bars that DrawNavArrow paints on each button.
        /// </summary>
        private System.Drawing.Color buttonForeColor = SystemColors.ControlText;
        /// <summary>
        /// Selected-tab colours override the tab's own colours in DrawTabs unless they are set to
        /// Color.Empty, in which case the per-tab or control colours are used.
        /// </summary>
        private System.Drawing.Color selectedTabBackColor = SystemColors.Highlight;
        private System.Drawing.Color selectedTabForeColor = SystemColors.HighlightText;
        /// <summary>
        /// Pen colour for the selected tab's outline; DrawTabs creates a fresh pen from it on every
        /// paint.
        /// </summary>
        private System.Drawing.Color selectedTabOutlineColor = SystemColors.ControlLightLight;
        private bool drawControlBorder;
        /// <summary>
        /// Chooses the polygon that CalculateTabLayout builds for tabs without a custom shape, and
        /// also how DrawTabs offsets text and draws borders.
        /// </summary>
        private DefaultTabShape defaultTabShape = DefaultTabShape.Angled;
        /// <summary>
        /// One path per tab index, in control coordinates. Only the slots from firstVisibleTab - 1
        /// through the last laid-out tab are filled; the others stay null until a later layout
        /// reaches them.
        /// </summary>
        private GraphicsPath[] tabPaths;
        /// <summary>
        /// True between a left press and the release. DrawNavButtons uses it to draw the pressed
        /// button flat.
        /// </summary>
        private bool isMouseDown;
        /// <summary>
        /// True while the pointer is held outside the tab area during a drag and the timer is
        /// auto-scrolling; moving back inside the tab area ends it.
        /// </summary>
        private bool dragScrolling;
        /// <summary>
        /// Cleared when a press lands on a tab that only scrolls the strip, so that press neither
        /// starts a drag nor selects on release.
        /// </summary>
        private bool canSelectTab = true;
        /// <summary>
        /// Index of the rightmost tab whose path intersects the visible area after the last layout.
        /// </summary>
        private int lastVisibleTab;
        /// <summary>
        /// Index of the rightmost tab that fit entirely inside the visible area, or -1 if none has
        /// yet.
        /// </summary>
        private int lastFullyVisibleTab = -1;
        /// <summary>
        /// Number of laid-out tabs that only partly fit inside the visible area; it is reset at the
        /// start of each layout pass.
        /// </summary>
        private int partiallyVisibleCount;
        /// <summary>
        /// Index of the first tab drawn in full, or -1 when there are no tabs. When it is above 0,
        /// the slot before it holds a thin sliver of the previous tab.
        /// </summary>
        private int firstVisibleTab = -1;
        /// <summary>
        /// Value of firstVisibleTab before the last scroll step; TabStripNavigate reports it as the
        /// old position.
        /// </summary>
        private int previousFirstVisibleTab = -1;
        /// <summary>
        /// Tab under a left press that may be dragged or clicked, or -1 when no such press is
        /// active.
        /// </summary>
        private int dragTab = -1;
        /// <summary>
        /// Tab before which the drop insertion bar is drawn. Count means after the last tab, and -1
        /// means no bar.
        /// </summary>
        private int insertionBarTab = -1;
        /// <summary>
        /// Nav button pressed with the left button: 0 Home, 1 Previous, 2 Next, 3 End, or -1 for
        /// none.
        /// </summary>
        private int pressedNavButton = -1;
        /// <summary>
        /// Area of the four nav buttons, inset by one pixel when the border is drawn. Its Right
        /// edge is where tab layout starts, and it keeps its height even when its width is 0.
        /// </summary>
        private Rectangle navButtonsRect;
        private ITabManager tabManager;
        /// <summary>
        /// Sets the slant and spacing used by angled tabs. For example, if the scroll bar width is
        /// 17, this gives 9, so the quarter used for slants is 2 and the half is 4.
        /// </summary>
        private int tabOffset = buttonWidth - 8;
        /// <summary>
        /// Gap between consecutive tabs, set to tabOffset / 4 in the constructor.
        /// </summary>
        private int tabSpacing;
        /// <summary>
        /// Repeat timer for held Previous/Next buttons and for drag auto-scroll. Its Tick handlers
        /// are added on press and removed on release.
        /// </summary>
        private System.Windows.Forms.Timer scrollTimer;
        /// <summary>
        /// Stored delegates let the same instances be removed from the timer's Tick event later;
        /// removing a freshly built lambda would not match them.
        /// </summary>
        private System.EventHandler scrollLeftHandler;
        private System.EventHandler scrollRightHandler;
        private System.ComponentModel.Container components;
        private TabOrientation orientation;
        private bool showNavButtons;
        /// <summary>
        /// False whenever geometry inputs change. CalculateTabLayout returns early while it is
        /// true, and DrawTabs sets it after laying out.
        /// </summary>
        private bool layoutValid;
        /// <summary>
        /// Number of pixels that DrawTabs shifts every non-selected tab down, so the selected tab
        /// stands out by that amount.
        /// </summary>
        private int activeTabInflate;

        /// <summary>
        /// Initializes a new instance of the &lt;c&gt;TabStrip&lt;/c&gt; class.
        /// </summary>
        public TabStrip() 
            : this(new TabManager())
        {
            // By this point the chained constructor has already run with the new manager. The
            // manager is given a back-reference to this strip.
            tabManager.TabStrip = this;
            InitializeDefaults();
            // Goes through the setter, which differs from the false set by the chained
            // constructor, so the nav rectangle is recomputed with a 1-pixel inset, layout is
            // invalidated and the control refreshes.
            DrawControlBorder = true;
        }
        /// <summary>
        /// Initializes a new instance of the &lt;c&gt;TabStrip&lt;/c&gt; class.
        /// </summary>
        /// <param name="mgr">Must implement ITabManager</param>
        public TabStrip(ITabManager mgr)
        {
            // Creates the component container before defaults are applied.
            InitializeComponent();
            // Also sets showNavButtons to true, so the nav-button branch below is the one taken.
            InitializeDefaults();
            // The field already defaults to false, so the setter sees no change and does nothing
            // here.
            DrawControlBorder = false;
            // The manager must be assigned before TabCount is read below.
            tabManager = mgr;
            if (ShowNavButtons)
            {
                // Four buttons wide. For example, with a 17-pixel scroll bar width and the border
                // on, this gives (1, 1, 68, Height - 2), whose Right edge, 69, is where the tabs
                // begin.
                this.navButtonsRect = new Rectangle(this.drawControlBorder ? 1 : 0, this.drawControlBorder ? 1 : 0, 4 * buttonWidth, base.Height - (this.drawControlBorder ? 2 : 0));
            }
            else
            {
                this.navButtonsRect = new Rectangle(this.drawControlBorder ? 1 : 0, this.drawControlBorder ? 1 : 0, 0, base.Height - (this.drawControlBorder ? 2 : 0));
            }
            // Ties tab spacing to the slant: with tabOffset 9, tabs are 2 pixels apart.
            this.tabSpacing = this.tabOffset / 4;
            
            // Starts scrolled to the first tab when the manager already holds tabs, otherwise at
            // -1; CalculateTabLayout turns -1 into 0 once tabs exist.
            if (tabManager.TabCount > 0)
                this.firstVisibleTab = 0;
            else
                this.firstVisibleTab = -1;

            this.previousFirstVisibleTab = this.firstVisibleTab;

            // Selectable lets the control take focus. ResizeRedraw repaints everything on resize,
            // since tab positions depend on the width.
            base.SetStyle(ControlStyles.Selectable, true);
            base.SetStyle(ControlStyles.ResizeRedraw, true);
            // Painting all in WM_PAINT with double buffering stops the back-to-front drawing of
            // overlapping tabs from flickering.
            base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            base.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// Each call creates a new timer and new handler delegates, and resets orientation to
        /// Bottom with nav buttons shown.
        /// </summary>
        private void InitializeDefaults()
        {
            this.orientation = TabOrientation.Bottom;
            this.showNavButtons = true;
            this.scrollTimer = new System.Windows.Forms.Timer();
            // The lambdas forward to the tick methods. Because they are stored, the -= calls in
            // the mouse handlers remove exactly these instances.
            this.scrollLeftHandler = new System.EventHandler((sender, e) => OnScrollLeftTick(sender, e));
            this.scrollRightHandler = new System.EventHandler((sender, e) => OnScrollRightTick(sender, e));
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the navigation buttons.
        /// </summary>
        /// <value>True to show navigation buttons, otherwise false.</value>
        public virtual bool ShowNavButtons
        {
            get
            {
                return showNavButtons;
            }
            set
            {
                if (showNavButtons != value)
                {
                    showNavButtons = value;
                    // A hidden strip keeps its X, Y and height but has zero width, so tabs start
                    // right after the border and paint-clip tests still work.
                    if (showNavButtons)
                    {
                        this.navButtonsRect = new Rectangle(this.drawControlBorder ? 1 : 0, this.drawControlBorder ? 1 : 0, 4 * buttonWidth, base.Height - (this.drawControlBorder ? 2 : 0));
                    }
                    else
                    {
                        this.navButtonsRect = new Rectangle(this.drawControlBorder ? 1 : 0, this.drawControlBorder ? 1 : 0, 0, base.Height - (this.drawControlBorder ? 2 : 0));
                    }
                    // Tabs move horizontally when the button strip appears or disappears, so their
                    // paths must be rebuilt.
                    this.layoutValid = false;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the selected tabs outline.
        /// </summary>
        public virtual System.Drawing.Color SelectedTabOutlineColor
        {
            get
            {
                return selectedTabOutlineColor;
            }
            set
            {
                // Refreshes without touching the layout, because only the pen colour changes.
                selectedTabOutlineColor = value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the shape of the tabs.
        /// </summary>
        public virtual DefaultTabShape DefaultTabShape
        {
            get
            {
                return this.defaultTabShape;
            }
            set
            {
                if (this.defaultTabShape != value)
                {
                    this.defaultTabShape = value;
                    // Shape changes the polygons and the text offset, so the layout is rebuilt on
                    // the next paint.
                    this.layoutValid = false;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the amount (in pixels) to inflate the active tab.
        /// </summary>
        public virtual int ActiveTabInflate
        {
            get
            {
                return this.activeTabInflate;
            }
            set
            {
                if (this.activeTabInflate != value)
                {
                    this.activeTabInflate = value;
                    // The shift is applied while drawing rather than in the layout. Invalidating
                    // the layout here only forces a recomputation along with the repaint.
                    this.layoutValid = false;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the tabs.
        /// </summary>
        public virtual TabOrientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                if (this.orientation != value)
                {
                    this.orientation = value;
                    // Orientation only changes the drawing transform in DrawTabs; the layout
                    // itself is always computed horizontally.
                    this.layoutValid = false;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color of the selected tab.
        /// </summary>
        public virtual System.Drawing.Color SelectedTabBackColor
        {
            get
            {
                return this.selectedTabBackColor;
            }
            set
            {
                // Stores the value only. It appears at the next repaint, and DrawTabs treats
                // Color.Empty as falling back to the tab colours.
                this.selectedTabBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the selected tab.
        /// </summary>
        public virtual System.Drawing.Color SelectedTabForeColor
        {
            get
            {
                return this.selectedTabForeColor;
            }
            set
            {
                // Stores the value only. Color.Empty makes DrawTabs use the tab's own foreground
                // colour.
                this.selectedTabForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color of the buttons.
        /// </summary>
        public virtual System.Drawing.Color ButtonBackColor
        {
            get
            {
                return this.buttonBackColor;
            }
            set
            {
                // Takes effect the next time DrawNavButtons runs.
                this.buttonBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the arrows on the buttons.
        /// </summary>
        public virtual System.Drawing.Color ButtonForeColor
        {
            get
            {
                return this.buttonForeColor;
            }
            set
            {
                this.buttonForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to draw a 3D border around the &lt;c&gt;TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <value>True to display a 3D border.</value>
        public virtual bool DrawControlBorder
        {
            get
            {
                return this.drawControlBorder;
            }
            set
            {
                if (this.drawControlBorder != value)
                {
                    this.drawControlBorder = value;
                    // The inset depends on the border, so the nav rectangle is rebuilt with the
                    // same width rule that ShowNavButtons uses.
                    if (this.showNavButtons)
                    {
                        this.navButtonsRect = new Rectangle(this.drawControlBorder ? 1 : 0, this.drawControlBorder ? 1 : 0, 4 * buttonWidth, base.Height - (this.drawControlBorder ? 2 : 0));
                    }
                    else
                    {
                        this.navButtonsRect = new Rectangle(this.drawControlBorder ? 1 : 0, this.drawControlBorder ? 1 : 0, 0, base.Height - (this.drawControlBorder ? 2 : 0));
                    }
                    this.layoutValid = false;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color for the displayed tabs in a &lt;c&gt;TabStrip&lt;/c&gt; control.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                // The colour lives in the tab manager, not in the control. DrawTabs uses it
                // wherever a tab's own back colour is Color.Empty.
                return this.tabManager.TabBackColor;
            }
            set
            {
                // Refreshes only on a real change, avoiding a repaint when the same colour is
                // assigned again.
                if (this.tabManager.TabBackColor != value)
                {
                    this.tabManager.TabBackColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text foreground color for the displayed tabs in a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                // Like BackColor, this is the manager's default text colour, used for tabs whose
                // own fore colour is Color.Empty.
                return this.tabManager.TabForeColor;
            }
            set
            {
                if (this.tabManager.TabForeColor != value)
                {
                    this.tabManager.TabForeColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the default font of tabs for a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        public override Font Font
        {
            get
            {
                // Returns the manager's default tab font instead of the control's font.
                return this.tabManager.TabFont;
            }
            set
            {
                if (this.tabManager.TabFont != value)
                {
                    this.tabManager.TabFont = value;
                    Refresh();
                }
            }
        } 

        /// <summary>
        /// Gets the &lt;see cref="Picture" qualify="true"/&gt; object for a specific tab in  a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <param name="index">The index number of a tab.</param>
        /// <returns>A &lt;see cref="Picture" qualify="true"/&gt; object.</returns>
        public virtual FarPoint.Win.Picture GetTabPicture(int index)
        {
            return this.tabManager.GetTabPicture(index);
        }

        /// <summary>
        /// Sets the &lt;see cref="Picture" qualify="true"/&gt; object for a specific tab in  a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <param name="index">The index number of a tab.</param>
        /// <param name="newPicture">A &lt;see cref="Picture" qualify="true"/&gt; object.</param>
        public virtual void SetTabPicture(int index, FarPoint.Win.Picture newPicture)
        {
            // A picture adds its width plus a 2-pixel gap to the tab, so the layout is rebuilt.
            this.tabManager.SetTabPicture(index, newPicture);
            this.layoutValid = false;
            Refresh();
        }

        /// <summary>
        /// Gets the &lt;see cref="GraphicsPath" qualify="true"/&gt; object for a specific tab in  a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <param name="index">The index number of a tab.</param>
        /// <returns>A &lt;see cref="GraphicsPath" qualify="true"/&gt; object.</returns>
        public virtual System.Drawing.Drawing2D.GraphicsPath GetTabShape(int index)
        {
            return this.tabManager.GetTabShape(index);
        }

        /// <summary>
        /// Sets the &lt;see cref="GraphicsPath" qualify="true"/&gt; object for a specific tab in  a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <param name="index">The index number of a tab.</param>
        /// <param name="newShape">A &lt;see cref="GraphicsPath" qualify="true"/&gt; object.</param>
        public virtual void SetTabShape(int index, System.Drawing.Drawing2D.GraphicsPath newShape)
        {
            // The custom path is later translated to the origin of the default path's bounds, so
            // it should be defined relative to (0, 0).
            this.tabManager.SetTabShape(index, newShape);
            this.layoutValid = false;
            Refresh();
        }

        /// <summary>
        /// Gets the &lt;see cref="Font" qualify="true"/&gt; for a specific tab in  a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <param name="index">The index number of a tab.</param>
        /// <returns>A &lt;see cref="Font" qualify="true"/&gt; object.</returns>
        public virtual System.Drawing.Font GetTabFont(int index)
        {
            return this.tabManager.GetTabFont(index);
        }

        /// <summary>
        /// Gets the background &lt;see cref="Color" qualify="true"/&gt; for a specific tab in  a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <param name="index">The index number of a tab.</param>
        /// <returns>A &lt;see cref="Color" qualify="true"/&gt; object.</returns>
        public virtual System.Drawing.Color GetTabBackColor(int index)
        {
            return this.tabManager.GetTabBackColor(index);
        }

        /// <summary>
        /// Gets the foreground &lt;see cref="Color" qualify="true"/&gt; for a specific tab in  a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <param name="index">The index number of a tab.</param>
        /// <returns>A &lt;see cref="Color" qualify="true"/&gt; object.</returns>
        public virtual System.Drawing.Color GetTabForeColor(int index)
        {
            return this.tabManager.GetTabForeColor(index);
        }
        
        /// <summary>
        /// Sets the &lt;see cref="Font" qualify="true"/&gt; for a specific tab in  a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <param name="index">The index number of a tab.</param>
        /// <param name="newFont">A &lt;see cref="Font" qualify="true"/&gt; object.</param>
        public virtual void SetTabFont(int index, System.Drawing.Font newFont)
        {
            // The font changes the measured text width and therefore the tab width, so the layout
            // is invalidated.
            this.tabManager.SetTabFont(index, newFont);
            this.layoutValid = false;
            Refresh();
        }

        /// <summary>
        /// Sets the background &lt;see cref="Color" qualify="true"/&gt; for a specific tab in a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <param name="index">The index number of a tab.</param>
        /// <param name="newColor">The background &lt;see cref="Color" qualify="true"/&gt; object.</param>
        public virtual void SetTabBackColor(int index, System.Drawing.Color newColor)
        {
			// Colours do not affect geometry, so the layout stays valid and only a repaint is
			// needed.
			this.tabManager.SetTabBackColor(index, newColor);
			Refresh();
        }

        /// <summary>
        /// Sets the foreground &lt;see cref="Color" qualify="true"/&gt; for a specific tab in  a &lt;c&gt;FarPoint.Win.TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <param name="index">The index number of a tab.</param>
        /// <param name="newColor">The foreground &lt;see cref="Color" qualify="true"/&gt; object.</param>
        public virtual void SetTabForeColor(int index, System.Drawing.Color newColor)
        {
			this.tabManager.SetTabForeColor(index, newColor);
			Refresh();
        }

        /// <summary>
        /// Sets the string assigned to the specified tab.
        /// </summary>
        /// <param name="index">The tab index.</param>
        /// <param name="newText">The new tab text.</param>
        public virtual void SetTabText(int index, string newText)
        {
            // Tab width comes from the measured text, so a new string means new paths.
            this.tabManager.SetTabText(index, newText);
            this.layoutValid = false;
            Refresh();
        }

        /// <summary>
        /// Gets or sets the number of tabs in a tab strip control.
        /// </summary>
        /// <value>The number of tabs.</value>
        public virtual int Count
        {
            get
            {
                return this.tabManager.TabCount;
            }
            set
            {
                if (this.tabManager.TabCount != value)
                {
                    // The manager owns the tab list. CalculateTabLayout reallocates tabPaths when
                    // its length no longer matches the count.
                    this.tabManager.TabCount = value;
                    this.layoutValid = false;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Sets or gets the index of the selected tab. 
        /// </summary>
        /// <value>The selected tabs index.</value>
        public virtual int SelectedTab
        {
            get
            {
                return this.tabManager.SelectedTab;
            }
            set
            {
                // The selection is set directly on the manager, without raising TabStripSelect;
                // that event is raised only on mouse release.
                if (this.tabManager.SelectedTab != value)
                {
                    this.tabManager.SelectedTab = value;
                    this.layoutValid = false;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Forces a refresh of all tabs displayed.
        /// </summary>
        public void RefreshAllTabs()
        {
            // Invalidates the strip to the right of the nav buttons at full nav height. Its width,
            // Width minus the button width, can reach past the right edge, which Invalidate clips.
            base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.Right, this.navButtonsRect.Y, base.Width - this.navButtonsRect.Width, this.navButtonsRect.Height));
        }

        /// <summary>
        /// Forces a refresh of a range of tabs.
        /// </summary>
        /// <param name="index1">The index of the first tab to refresh.</param>
        /// <param name="index2">The index of the last tab to refresh.</param>
        public void RefreshTabs(int index1, int index2)
        {
            // With no layout yet there are no per-tab bounds, so the whole tab area is repainted.
            if (this.tabPaths == null)
            {
                this.RefreshAllTabs();
                return;
            }
            // Swapping lets callers pass the range in either order.
            if (index1 > index2)
            {
                int temp = index1;
                index1 = index2;
                index2 = temp;
            }
            for (int i = index1; i <= index2; i++)
            {
                this.RefreshTab(i);
            }
        }

        /// <summary>
        /// Forces a refresh of a specific tab.
        /// </summary>
        public void RefreshTab(int index)
        {
            // Repaints only the bounding box of the tab's current path when it has one.
            if (this.tabPaths != null && index >= 0 && this.tabPaths.Length > index && this.tabPaths[index] != null)
            {
                Region tabRegion = new Region(this.tabPaths[index].GetBounds());
                base.Invalidate(tabRegion);
                tabRegion.Dispose();
                return;
            }
            // Index equal to the array length means the slot just past the last tab, so the whole
            // tab area is repainted.
            if (this.tabPaths != null && this.tabPaths.Length == index)
            {
                base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.Right, this.navButtonsRect.Y, base.Width - this.navButtonsRect.Width, this.navButtonsRect.Height));
                return;
            }
            // Out-of-range indices and tabs outside the current layout, whose slots are null, fall
            // back to repainting every tab.
            this.RefreshAllTabs();
        }

        /// <summary>
        /// Refreshes a range of tabs and makes the tab at the second index the first displayed tab when it is not in view.
        /// </summary>
        /// <param name="index1">The index of the first tab to refresh.</param>
        /// <param name="index2">The index of the last tab to refresh.</param>
        public void SelectTab(int index1, int index2)
        {
            // The original second index is kept before any swap, so the tab scrolled into view is
            // always the one the caller passed second.
            int target = index2;
            if (this.tabPaths == null)
            {
                this.RefreshAllTabs();
            }
            else
            {
                if (index1 > index2)
                {
                    int temp = index1;
                    index1 = index2;
                    index2 = temp;
                }
                for (int i = index1; i <= index2; i++)
                {
                    this.RefreshTab(i);
                }
            }
            // The sliver at firstVisibleTab - 1 counts as in view. For example, with tabs 3 to 6
            // shown, target 2 is left alone and target 1 becomes the first tab.
            if (target < this.firstVisibleTab - 1 || target > this.lastVisibleTab)
            {
                this.firstVisibleTab = target;
                this.layoutValid = false;
                // The new first tab usually has no path yet, so RefreshTab falls back to
                // repainting every tab.
                this.RefreshTab(this.firstVisibleTab);
            }
        }

        /// <summary>
        /// OnPaintBackground
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Fills the invalidated area with the manager's tab back colour, which is what shows
            // between and behind tabs.
            e.Graphics.FillRectangle(new System.Drawing.SolidBrush(this.BackColor), e.ClipRectangle);
        }

        /// <summary>
        /// OnPaint
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Nav buttons are drawn only when the repaint touches them.
            if (this.ShowNavButtons && e.ClipRectangle.IntersectsWith(this.navButtonsRect))
            {
                this.DrawNavButtons(e);
            }
            // Skips tab drawing when the invalid area lies wholly inside the nav buttons, for
            // example when only a pressed button is repainted.
            if (this.Count > 0 && !this.navButtonsRect.Contains(e.ClipRectangle))
            {
                this.DrawTabs(e);
            }
            // Light on the left and top, lighter on the right and bottom, following DrawBorder's
            // left, top, right, bottom argument order.
            if (this.drawControlBorder)
            {
                System.Windows.Forms.ControlPaint.DrawBorder(
                    e.Graphics, base.ClientRectangle,
                    SystemColors.ControlLight, 1, ButtonBorderStyle.Solid,
                    SystemColors.ControlLight, 1, ButtonBorderStyle.Solid,
                    SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid,
                    SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid);
            }
        }

        /// <summary>
        /// Returns a string representation of a tab in a tab strip control.
        /// </summary>
        /// <param name="index">The index of the tab.</param>
        /// <returns>The strings text.</returns>
        public string GetTabText(int index)
        {
            return this.tabManager.GetTabText(index);
        }

        /// <summary>
        /// Retrieves a on-screen rectangle for a given tab.
        /// </summary>
        /// <param name="index">The index of the tab.</param>
        /// <returns>A drawing rectangle.</returns>
        public System.Drawing.Rectangle GetTabRectangle(int index)
        {
            // Recomputes the layout from scratch with a temporary Graphics, using the current
            // control size and fonts. The layout is left invalid, so the next paint recomputes it
            // as well.
            Graphics graphics = base.CreateGraphics();
            this.layoutValid = false;
            this.CalculateTabLayout(graphics, true);
            graphics.Dispose();
            // The index must have a laid-out path, such as a visible tab or the sliver; slots for
            // other tabs are null.
            GraphicsPath graphicsPath = this.tabManager.GetTabShape(index);
            if (graphicsPath == null)
            {
                return System.Drawing.Rectangle.Round(this.tabPaths[index].GetBounds());
            }
            // The clone keeps the manager's shape untouched while it is moved to the tab's
            // position.
            graphicsPath = (GraphicsPath)(graphicsPath.Clone());
            Matrix m = new Matrix();
            Rectangle tabBounds = System.Drawing.Rectangle.Round(this.tabPaths[index].GetBounds());
            // Shifts the custom shape so its origin sits at the top-left of the default path's
            // bounds, matching how DrawTabs places it.
            m.Translate(tabBounds.X, tabBounds.Y, MatrixOrder.Append);
            graphicsPath.Transform(m);
            Rectangle result = System.Drawing.Rectangle.Round(graphicsPath.GetBounds());
            graphicsPath.Dispose();
            return result;
        }

        /// <summary>
        /// Performs size recalculation of tab locations on the control.
        /// </summary>
        /// <param name="e"><see cref="EventArgs" qualify="true"/>. The basic event properities.</param>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            // The height drives both the nav rectangle and the tab polygons, so both are
            // refreshed.
            base.OnSizeChanged(e);
            this.layoutValid = false;
            if (this.ShowNavButtons)
            {
                // Rebuilt with the new height; the early return only skips the hidden-button
                // branch below.
                this.navButtonsRect = new Rectangle(this.drawControlBorder ? 1 : 0, this.drawControlBorder ? 1 : 0, 4 * buttonWidth, base.Height - (this.drawControlBorder ? 2 : 0));
                return;
            }
            this.navButtonsRect = new Rectangle(this.drawControlBorder ? 1 : 0, this.drawControlBorder ? 1 : 0, 0, base.Height - (this.drawControlBorder ? 2 : 0));
        }

        /// <summary>
        /// Calculates the current tab layout.
        /// </summary>
        /// <param name="g"><see cref="Graphics" qualify="true"/>. The current graphics context.</param>
        /// <param name="adjustLayout">Indicates whether to adjust tab layout if there is room.</param>
        protected void CalculateTabLayout(Graphics g, bool adjustLayout)
        {
            // Padding and the picture gap are added to the measured text width; DrawTabs advances
            // the text by the same 2-pixel gap after a picture.
            int padding = 4;
            int pictureGap = 2;
            int tabWidth = 0;
            string tabText;
            FarPoint.Win.Picture tabPicture;
            // Angled tabs start a quarter offset to the right so their sloping left edge begins at
            // the buttons. For example, Right 69 with offset 9 gives a start of 71.
            int tabX = this.navButtonsRect.Right + ((this.defaultTabShape == DefaultTabShape.Angled) ? this.tabOffset / 4 : 0);
            int count = this.Count;
            int pathCount = 0;
            int index = 0;
            // No tabs means no paths, so the early exit leaves tabPaths as it was.
            if (count == 0)
            {
                return;
            }
            if (this.layoutValid)
            {
                return;
            }
            // Old paths are disposed before new ones are built, so each rebuild releases the GDI+
            // paths from the previous pass.
            if (this.tabPaths != null)
            {
                pathCount = this.tabPaths.Length;
                index = 0;
                while (index < pathCount)
                {
                    if (this.tabPaths[index] != null)
                    {
                        this.tabPaths[index].Dispose();
                        this.tabPaths[index] = null;
                    }
                    index++;
                }
                // The array is reused when the tab count is unchanged and reallocated only when it
                // differs.
                if (this.tabPaths.Length != count)
                {
                    this.tabPaths = new GraphicsPath[count];
                }
            }
            else
            {
                this.tabPaths = new GraphicsPath[count];
            }
            // Moves from the empty state to the first tab once tabs exist.
            if (this.firstVisibleTab == -1 && this.tabManager.TabCount > 0)
            {
                this.firstVisibleTab = 0;
            }
            // Clamps both scroll indices after tabs have been removed, so index arithmetic stays
            // inside the new array.
            if (this.firstVisibleTab > count - 1)
                this.firstVisibleTab = count - 1;
            if (this.lastVisibleTab > count - 1)
                this.lastVisibleTab = count - 1;
            // When scrolled, the previous tab is drawn as a narrow triangle against the buttons.
            // It spans from navButtonsRect.Right up to tabOffset / 2 across the top, and the first
            // full tab then starts one spacing after the buttons.
            if (this.firstVisibleTab > 0)
            {
                this.tabPaths[this.firstVisibleTab - 1] = new GraphicsPath();
                this.tabPaths[this.firstVisibleTab - 1].AddPolygon(new Point[]
				{
					new Point(this.navButtonsRect.Right, this.navButtonsRect.Y),
					new Point(this.navButtonsRect.Right, this.navButtonsRect.Height),
					new Point(this.navButtonsRect.Right + this.tabOffset / 2, this.navButtonsRect.Y)
				});
                tabX = this.navButtonsRect.Right + this.tabSpacing;
            }
            index = this.firstVisibleTab;
            this.partiallyVisibleCount = 0;
            while (index < count)
            {
                tabText = this.GetTabText(index);
                tabPicture = this.GetTabPicture(index);
                // Width is the measured text plus a quarter offset plus 4 padding. For example,
                // text 40 pixels wide with offset 9 gives 40 + 2 + 4 = 46.
                tabWidth = (int)g.MeasureString(tabText, this.GetTabFont(index)).Width + this.tabOffset / 4 + padding;
                if (tabPicture != null)
                {
                    // The picture's full width and a 2-pixel gap are added, so text and picture
                    // both fit inside the shape.
                    tabWidth += tabPicture.Image.Width + pictureGap;
                }
                this.tabPaths[index] = new GraphicsPath();
                switch (this.defaultTabShape)
                {
                    case DefaultTabShape.Angled:
                        // Trapezoid with a narrow top and a wide base. With tabX 71, width 46 and
                        // offset 9, the x values are 69, 73, 117 and 121, so the base reaches past
                        // the next tab's start and the slants overlap.
                        this.tabPaths[index].AddPolygon(new Point[]
						{
							new Point(tabX - this.tabOffset / 4, this.navButtonsRect.Bottom),
							new Point(tabX + this.tabOffset / 4, this.navButtonsRect.Y + 1),
							new Point(tabX + tabWidth, this.navButtonsRect.Y + 1),
							new Point(tabX + tabWidth + this.tabOffset / 2, this.navButtonsRect.Bottom)
						});
                        break;
                    case DefaultTabShape.Square:
                        // A rectangle from tabX to tabX + width, from one pixel below the strip
                        // top down to its bottom.
                        this.tabPaths[index].AddPolygon(new Point[]
						{
							new Point(tabX, this.navButtonsRect.Bottom),
							new Point(tabX, this.navButtonsRect.Y + 1),
							new Point(tabX + tabWidth, this.navButtonsRect.Y + 1),
							new Point(tabX + tabWidth, this.navButtonsRect.Bottom)
						});
                        break;
                    case DefaultTabShape.Rounded:
                        // Sides and top joined by 2-pixel diagonal corners; DrawTabs paints its
                        // border with RoundedLineBorder.
                        this.tabPaths[index].AddLine(tabX, this.navButtonsRect.Bottom, tabX, this.navButtonsRect.Y + 2);
                        this.tabPaths[index].AddLine(tabX, this.navButtonsRect.Y + 2, tabX + 2, this.navButtonsRect.Y);
                        this.tabPaths[index].AddLine(tabX + 2, this.navButtonsRect.Y, tabX + tabWidth - 2, this.navButtonsRect.Y);
                        this.tabPaths[index].AddLine(tabX + tabWidth - 2, this.navButtonsRect.Y, tabX + tabWidth, this.navButtonsRect.Y + 2);
                        this.tabPaths[index].AddLine(tabX + tabWidth, this.navButtonsRect.Y + 2, tabX + tabWidth, this.navButtonsRect.Bottom);
                        break;
                }
                // Next tab starts one spacing after this tab's top-right corner. For example, 71 +
                // 46 + 2 = 119, whose angled base begins at 117, overlapping the previous base.
                tabX += tabWidth + this.tabSpacing;
                // Visible area is the control width less 2 when bordered, with the nav strip's
                // height.
                Rectangle visibleArea = new Rectangle(0, 0, base.Width - (this.drawControlBorder ? 2 : 0), this.navButtonsRect.Height);
                Rectangle tabBounds = System.Drawing.Rectangle.Round(this.tabPaths[index].GetBounds());
                // Layout stops at the first tab that lies completely off the right edge; later
                // slots stay null.
                if (!visibleArea.IntersectsWith(tabBounds))
                {
                    break;
                }
                this.lastVisibleTab = index;
                if (visibleArea.Contains(tabBounds))
                {
                    this.lastFullyVisibleTab = index;
                }
                else
                {
                    this.partiallyVisibleCount++;
                }
                index++;
            }
            // Runs after ScrollToLastTab has made the last tab first, and back-fills the strip so
            // the last tab stays at the right.
            if (adjustLayout && this.firstVisibleTab == this.Count - 1 && this.firstVisibleTab > 0)
            {
                // Steps left while every laid-out tab still fits. For example, with 5 tabs and
                // room for 3, the start moves from 4 down to 1, where tab 4 no longer fits.
                while (this.partiallyVisibleCount <= 0 && this.firstVisibleTab > 0)
                {
                    this.firstVisibleTab--;
                    // The nested call has firstVisibleTab below Count - 1, so it skips this
                    // adjustment and does not recurse further.
                    this.CalculateTabLayout(g, true);
                }
                // One overhanging tab means the last step went too far, so the start moves right
                // by one. In the example, tabs 2 to 4 are then all shown, and the layout is
                // recomputed without adjusting.
                if (this.partiallyVisibleCount == 1 && this.firstVisibleTab < this.Count - 1)
                {
                    this.firstVisibleTab++;
                    this.CalculateTabLayout(g, false);
                }
            }
        }

        /// <summary>
        /// Draws the tabs on the control.
        /// </summary>
        /// <param name="e"><see cref="PaintEventArgs" qualify="true"/>. The event arguments for the paint event.</param>
        protected void DrawTabs(System.Windows.Forms.PaintEventArgs e)
        {
            string text;
            FarPoint.Win.Picture tabPicture;
            System.Drawing.Color backColor = Color.Empty;
            System.Drawing.Color foreColor = Color.Empty;
            Rectangle bounds;
            int selectedTab = this.SelectedTab;
            System.Drawing.Brush foreBrush = null;
            System.Drawing.Brush backBrush = null;
            Pen borderPen = new Pen(SystemColors.ControlDarkDark);
            Pen outlinePen = new Pen(this.selectedTabOutlineColor);
            int index = 0;
            GraphicsPath graphicsPath;
            bool customShape = false;
            // Rebuilds the paths only when something invalidated them, then marks them current for
            // later paints and hit tests.
            this.CalculateTabLayout(e.Graphics, true);
            this.layoutValid = true;
            // Drawn from right to left, so lower-index tabs overlap the slanted edges of higher
            // ones. The selected tab is skipped here and drawn last, on top.
            for (index = this.lastVisibleTab; index >= this.firstVisibleTab; index--)
            {
                if (index != selectedTab)
                {
                    customShape = false;
                    // A custom shape from the manager is cloned and moved to the default path's
                    // origin. Otherwise the layout path itself is drawn.
                    graphicsPath = this.tabManager.GetTabShape(index);
                    if (graphicsPath == null)
                    {
                        graphicsPath = this.tabPaths[index];
                    }
                    else
                    {
                        graphicsPath = (GraphicsPath)(graphicsPath.Clone());
                        Matrix matrix = new Matrix();
                        Rectangle shapeBounds = System.Drawing.Rectangle.Round(this.tabPaths[index].GetBounds());
                        matrix.Translate(shapeBounds.X, shapeBounds.Y, MatrixOrder.Append);
                        graphicsPath.Transform(matrix);
                        customShape = true;
                    }
                    // Non-selected tabs are shifted down by the inflate amount on a clone, so
                    // tabPaths keeps its layout position for hit testing.
                    if (this.activeTabInflate != 0)
                    {
                        graphicsPath = (GraphicsPath)(graphicsPath.Clone());
                        Matrix matrix = new Matrix();
                        matrix.Translate(0f, this.activeTabInflate, MatrixOrder.Append);
                        graphicsPath.Transform(matrix);
                    }
                    bounds = System.Drawing.Rectangle.Round(graphicsPath.GetBounds());
                    TabOrientation tabOrientation = this.orientation;
                    // Top uses the untransformed coordinates. The other orientations translate and
                    // then rotate the Graphics by 90, -90 or 180 degrees, and ResetTransform at
                    // the end of each tab restores the identity.
                    switch (tabOrientation)
                    {
                        case TabOrientation.Top:
                            break;
                        case TabOrientation.Right:
                            e.Graphics.TranslateTransform(bounds.Width / 2, 0f);
                            e.Graphics.RotateTransform(90f);
                            break;
                        case TabOrientation.Left:
                            e.Graphics.TranslateTransform(bounds.Width / 2, bounds.Height);
                            e.Graphics.RotateTransform(-90f);
                            break;
                        case TabOrientation.Bottom:
                            e.Graphics.TranslateTransform(bounds.Width, bounds.Height / 2);
                            e.Graphics.RotateTransform(180f);
                            break;
                    }
                    // Moves the text start from the angled base corner to the top-left corner. For
                    // example, 69 + 4 = 73.
                    if (!customShape && this.defaultTabShape == DefaultTabShape.Angled)
                    {
                        bounds.X += this.tabOffset / 2;
                    }
                    // Clipping to the shape keeps the picture and text from spilling over
                    // neighbouring tabs; ResetClip undoes it per tab.
                    e.Graphics.SetClip(graphicsPath);
                    text = this.GetTabText(index);
                    tabPicture = this.GetTabPicture(index);
                    backColor = this.tabManager.GetTabBackColor(index);
                    foreColor = this.tabManager.GetTabForeColor(index);
                    // Color.Empty per-tab values fall back to the control colours, which come from
                    // the manager.
                    backColor = ((backColor == Color.Empty) ? this.BackColor : backColor);
                    foreColor = ((foreColor == Color.Empty) ? this.ForeColor : foreColor);
                    backBrush = new SolidBrush(backColor);
                    foreBrush = new SolidBrush(foreColor);
                    e.Graphics.FillPath(backBrush, graphicsPath);
                    // Rounded default tabs use RoundedLineBorder over the bounds; every other
                    // shape gets its path outlined in the dark border colour.
                    if (!customShape && this.defaultTabShape == DefaultTabShape.Rounded)
                    {
                        RoundedLineBorder roundedBorder = new RoundedLineBorder(SystemColors.ControlDarkDark, 1, true, true, true, false);
                        roundedBorder.Paint(e.Graphics, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    }
                    else
                    {
                        e.Graphics.DrawPath(borderPen, graphicsPath);
                    }
                    if (tabPicture != null)
                    {
                        // The image is drawn vertically centred at the left of the text area.
                        // Locking it serialises the draw with any other code that locks the same
                        // Image.
                        lock (tabPicture.Image)
                        {
                            e.Graphics.DrawImage(tabPicture.Image, bounds.X, bounds.Y + bounds.Height / 2 - tabPicture.Image.Height / 2);
                        }
                        // Text starts after the picture plus the same 2-pixel gap reserved in the
                        // layout.
                        bounds.X += tabPicture.Image.Width + 2;
                    }
                    // Text is vertically centred by subtracting half the font height from the
                    // middle of the bounds.
                    e.Graphics.DrawString(text, this.tabManager.GetTabFont(index), foreBrush, bounds.X, bounds.Y + bounds.Height / 2 - this.tabManager.GetTabFont(index).Height / 2);
                    e.Graphics.ResetClip();
                    e.Graphics.ResetTransform();
                    backBrush.Dispose();
                    foreBrush.Dispose();
                }
            }
            // When scrolled, the sliver of the previous tab is painted on top of the first tab's
            // left slant.
            if (this.firstVisibleTab != 0)
            {
                graphicsPath = this.tabManager.GetTabShape(this.firstVisibleTab - 1);
                if (graphicsPath == null)
                {
                    graphicsPath = this.tabPaths[this.firstVisibleTab - 1];
                }
                else
                {
                    graphicsPath = (GraphicsPath)(graphicsPath.Clone());
                    Matrix matrix = new Matrix();
                    RectangleF previousBounds = this.tabPaths[this.firstVisibleTab - 1].GetBounds();
                    matrix.Translate(previousBounds.X, previousBounds.Y, MatrixOrder.Append);
                    graphicsPath.Transform(matrix);
                }
                // For the default triangle, points 1 and 2 are its bottom-left and upper-right
                // corners, so the line drawn between them is the sliver's slanted edge.
                PointF[] pathPoints = graphicsPath.PathPoints;
                // A selected sliver uses the selected back colour unless that is Color.Empty;
                // otherwise the tab colour falls back to the manager default.
                if (this.firstVisibleTab - 1 == selectedTab)
                {
                    if (this.selectedTabBackColor != Color.Empty)
                    {
                        backColor = this.selectedTabBackColor;
                    }
                    else
                    {
                        backColor = this.GetTabBackColor(selectedTab);
                    }
                }
                else
                {
                    backColor = this.tabManager.GetTabBackColor(this.firstVisibleTab - 1);
                    backColor = ((backColor == Color.Empty) ? this.tabManager.TabBackColor : backColor);
                }
                backBrush = new SolidBrush(backColor);
                e.Graphics.DrawLine(borderPen, pathPoints[1], pathPoints[2]);
                e.Graphics.FillPath(backBrush, graphicsPath);
                backBrush.Dispose();
            }
            // The selected tab is drawn only when it falls within the laid-out range. It is not
            // shifted by activeTabInflate, so it sits higher than the other tabs.
            if (selectedTab >= this.firstVisibleTab && selectedTab <= this.lastVisibleTab)
            {
                customShape = false;
                graphicsPath = this.tabManager.GetTabShape(selectedTab);
                if (graphicsPath == null)
                {
                    graphicsPath = this.tabPaths[selectedTab];
                }
                else
                {
                    graphicsPath = (GraphicsPath)(graphicsPath.Clone());
                    Matrix matrix = new Matrix();
                    Rectangle shapeBounds = System.Drawing.Rectangle.Round(this.tabPaths[selectedTab].GetBounds());
                    matrix.Translate(shapeBounds.X, shapeBounds.Y, MatrixOrder.Append);
                    graphicsPath.Transform(matrix);
                    customShape = true;
                }
                bounds = System.Drawing.Rectangle.Round(graphicsPath.GetBounds());
                switch (this.orientation)
                {
                    case TabOrientation.Top:
                        break;
                    case TabOrientation.Left:
                        e.Graphics.TranslateTransform(bounds.Width / 2, bounds.Height);
                        e.Graphics.RotateTransform(-90f);
                        break;
                    case TabOrientation.Right:
                        e.Graphics.TranslateTransform(bounds.Width / 2, 0f);
                        e.Graphics.RotateTransform(90f);
                        break;
                    case TabOrientation.Bottom:
                        e.Graphics.TranslateTransform(bounds.Width, bounds.Height / 2);
                        e.Graphics.RotateTransform(180f);
                        break;
                }
                if (!customShape && this.defaultTabShape == DefaultTabShape.Angled)
                {
                    bounds.X += this.tabOffset / 2;
                }
                e.Graphics.SetClip(graphicsPath);
                text = this.GetTabText(selectedTab);
                tabPicture = this.GetTabPicture(selectedTab);
                backColor = this.tabManager.GetTabBackColor(selectedTab);
                foreColor = this.tabManager.GetTabForeColor(selectedTab);
                backColor = ((backColor == Color.Empty) ? this.BackColor : backColor);
                foreColor = ((foreColor == Color.Empty) ? this.ForeColor : foreColor);
                // The selected colours win over the per-tab and control colours unless they are
                // Color.Empty.
                backColor = ((this.selectedTabBackColor != Color.Empty) ? this.selectedTabBackColor : backColor);
                foreColor = ((this.selectedTabForeColor != Color.Empty) ? this.selectedTabForeColor : foreColor);
                backBrush = new SolidBrush(backColor);
                foreBrush = new SolidBrush(foreColor);
                e.Graphics.FillPath(backBrush, graphicsPath);
                // Rounded default tabs get a dark border and then the outline colour one pixel
                // narrower, both one pixel taller so they cover the base line.
                if (!customShape && this.defaultTabShape == DefaultTabShape.Rounded)
                {
                    RoundedLineBorder roundedBorder = new RoundedLineBorder(SystemColors.ControlDarkDark, 1, true, true, true, false);
                    roundedBorder.Paint(e.Graphics, bounds.X, bounds.Y, bounds.Width, bounds.Height + 1);
                    RoundedLineBorder outlineBorder = new RoundedLineBorder(this.selectedTabOutlineColor, 1, true, true, true, false);
                    outlineBorder.Paint(e.Graphics, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height + 1);
                }
                else
                {
                    e.Graphics.DrawPath(outlinePen, graphicsPath);
                }
                if (tabPicture != null)
                {
                    lock (tabPicture.Image)
                    {
                        e.Graphics.DrawImage(tabPicture.Image, bounds.X, bounds.Y + bounds.Height / 2 - tabPicture.Image.Height / 2);
                    }
                    bounds.X += tabPicture.Image.Width + 2;
                }
                e.Graphics.DrawString(text, this.tabManager.GetTabFont(selectedTab), foreBrush, bounds.X, bounds.Y + bounds.Height / 2 - this.tabManager.GetTabFont(selectedTab).Height / 2);
                e.Graphics.ResetClip();
                e.Graphics.ResetTransform();
                backBrush.Dispose();
                foreBrush.Dispose();
            }
            // Draws a 3-pixel black bar showing where a dragged tab would land.
            if (this.insertionBarTab != -1)
            {
                SolidBrush barBrush = new SolidBrush(Color.Black);
                Pen barPen = new Pen(barBrush, 3f);
                // At Count, the bar goes after the last tab, a quarter offset in from its bounds'
                // right edge plus 2. That tab's slot must hold a path.
                if (this.insertionBarTab == this.Count)
                {
                    graphicsPath = this.tabManager.GetTabShape(this.Count - 1);
                    if (graphicsPath == null)
                    {
                        graphicsPath = this.tabPaths[this.Count - 1];
                    }
                    else
                    {
                        graphicsPath = (GraphicsPath)(graphicsPath.Clone());
                        Matrix matrix = new Matrix();
                        Rectangle shapeBounds = System.Drawing.Rectangle.Round(this.tabPaths[this.Count - 1].GetBounds());
                        matrix.Translate(shapeBounds.X, shapeBounds.Y, MatrixOrder.Append);
                        graphicsPath.Transform(matrix);
                    }
                    bounds = System.Drawing.Rectangle.Round(graphicsPath.GetBounds());
                    bounds.X = bounds.Right - this.tabOffset / 4 + 2;
                    e.Graphics.DrawLine(barPen, new Point(bounds.Left, bounds.Top), new Point(bounds.Left, bounds.Bottom + 1));
                }
                else
                {
                    graphicsPath = this.tabManager.GetTabShape(this.insertionBarTab);
                    if (graphicsPath == null)
                    {
                        graphicsPath = this.tabPaths[this.insertionBarTab];
                    }
                    else
                    {
                        graphicsPath = (GraphicsPath)(graphicsPath.Clone());
                        Matrix matrix = new Matrix();
                        Rectangle shapeBounds = System.Drawing.Rectangle.Round(this.tabPaths[this.insertionBarTab].GetBounds());
                        matrix.Translate(shapeBounds.X, shapeBounds.Y, MatrixOrder.Append);
                        graphicsPath.Transform(matrix);
                    }
                    bounds = System.Drawing.Rectangle.Round(graphicsPath.GetBounds());
                    // Otherwise the bar sits a quarter offset in from the tab's left bound, at
                    // tabX for angled tabs: 69 + 2 = 71 in the earlier example.
                    e.Graphics.DrawLine(barPen, new Point(bounds.Left + this.tabOffset / 4, bounds.Top), new Point(bounds.Left + this.tabOffset / 4, bounds.Bottom + 1));
                }
                barPen.Dispose();
                barBrush.Dispose();
            }
            borderPen.Dispose();
            outlinePen.Dispose();
        }

        /// <summary>
        /// Draws the navigation arrow on the navigation buttons.
        /// </summary>
        /// <param name="navbutton">The navigation button type to draw.</param>
        /// <param name="e"><see cref="PaintEventArgs" qualify="true"/>. The event arguments from the Refresh event.</param>
        /// <param name="x">The left coordinate of the button.</param>
        /// <param name="y">The top coordinate of the button.</param>
        protected void DrawNavArrow(NavButton navbutton, System.Windows.Forms.PaintEventArgs e, int x, int y)
        {
            // Builds a 5-pixel-wide, 10-pixel-tall triangle centred on the button, pointing left
            // for Home and Previous and right for Next and End.
            Point[] array = null;
            System.Drawing.Brush brush = new SolidBrush(this.buttonForeColor);
            if (navbutton == NavButton.Home || navbutton == NavButton.Previous)
            {
                array = new Point[]
				{
					new Point(x + buttonWidth / 2 - 1, y + this.navButtonsRect.Height / 2),
					new Point(x + buttonWidth / 2 + 4, y + this.navButtonsRect.Height / 2 - 5),
					new Point(x + buttonWidth / 2 + 4, y + this.navButtonsRect.Height / 2 + 5)
				};
            }
            if (navbutton == NavButton.End || navbutton == NavButton.Next)
            {
                array = new Point[]
				{
					new Point(x + buttonWidth / 2 - 2, y + this.navButtonsRect.Height / 2 - 5),
					new Point(x + buttonWidth / 2 + 3, y + this.navButtonsRect.Height / 2),
					new Point(x + buttonWidth / 2 - 2, y + this.navButtonsRect.Height / 2 + 5)
				};
            }
            e.Graphics.FillPolygon(new SolidBrush(this.buttonForeColor), array);
            // Home and End add a 1 by 9 bar at the triangle's point, left for Home and right for
            // End, to show a jump to the first or last tab.
            if (navbutton == NavButton.Home)
            {
                e.Graphics.FillRectangle(brush, x + buttonWidth / 2 - 3, y + this.navButtonsRect.Height / 2 - 4, 1, 9);
            }
            if (navbutton == NavButton.End)
            {
                e.Graphics.FillRectangle(brush, x + buttonWidth / 2 + 4, y + this.navButtonsRect.Height / 2 - 4, 1, 9);
            }
            brush.Dispose();
        }

        /// <summary>
        /// Draws the navigation buttons.
        /// </summary>
        /// <param name="e"><see cref="PaintEventArgs" qualify="true"/>. The event arguments from the Paint event.</param>
        protected void DrawNavButtons(System.Windows.Forms.PaintEventArgs e)
        {
            // The background of all four buttons is filled first, then each button is drawn over
            // it.
            System.Drawing.Brush brush = new SolidBrush(this.buttonBackColor);
            e.Graphics.FillRectangle(brush, this.navButtonsRect.X, this.navButtonsRect.Y, 4 * buttonWidth, this.navButtonsRect.Height);
            // Only the pressed button is redrawn flat, with its arrow shifted one pixel right and
            // down so it looks pushed in; OnMouseDown invalidates just that button's rectangle.
            if (this.isMouseDown && this.pressedNavButton != -1)
            {
                switch (this.pressedNavButton)
                {
                    case 0:
                        e.Graphics.FillRectangle(brush, this.navButtonsRect.X, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height);
                        this.DrawNavArrow(NavButton.Home, e, this.navButtonsRect.X + 1, this.navButtonsRect.Y + 1);
                        break;
                    case 1:
                        e.Graphics.FillRectangle(brush, this.navButtonsRect.X + buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height);
                        this.DrawNavArrow(NavButton.Previous, e, this.navButtonsRect.X + buttonWidth + 1, this.navButtonsRect.Y + 1);
                        break;
                    case 2:
                        e.Graphics.FillRectangle(brush, this.navButtonsRect.X + 2 * buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height);
                        this.DrawNavArrow(NavButton.Next, e, this.navButtonsRect.X + 2 * buttonWidth + 1, this.navButtonsRect.Y + 1);
                        break;
                    case 3:
                        e.Graphics.FillRectangle(brush, this.navButtonsRect.X + 3 * buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height);
                        this.DrawNavArrow(NavButton.End, e, this.navButtonsRect.X + 3 * buttonWidth + 1, this.navButtonsRect.Y + 1);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // In the idle state, each button gets a raised inner 3D border and its arrow, in
                // Home, Previous, Next, End order from the left.
                System.Windows.Forms.ControlPaint.DrawBorder3D(e.Graphics, this.navButtonsRect.X, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height, Border3DStyle.RaisedInner);
                this.DrawNavArrow(NavButton.Home, e, this.navButtonsRect.X, this.navButtonsRect.Y);
                System.Windows.Forms.ControlPaint.DrawBorder3D(e.Graphics, this.navButtonsRect.X + buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height, Border3DStyle.RaisedInner);
                this.DrawNavArrow(NavButton.Previous, e, this.navButtonsRect.X + buttonWidth, this.navButtonsRect.Y);
                System.Windows.Forms.ControlPaint.DrawBorder3D(e.Graphics, this.navButtonsRect.X + 2 * buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height, Border3DStyle.RaisedInner);
                this.DrawNavArrow(NavButton.Next, e, this.navButtonsRect.X + 2 * buttonWidth, this.navButtonsRect.Y);
                System.Windows.Forms.ControlPaint.DrawBorder3D(e.Graphics, this.navButtonsRect.X + 3 * buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height, Border3DStyle.RaisedInner);
                this.DrawNavArrow(NavButton.End, e, this.navButtonsRect.X + 3 * buttonWidth, this.navButtonsRect.Y);
            }
            brush.Dispose();
        }

        /// <summary>
        /// Sets the location of the tab insertion bar.
        /// </summary>
        /// <param name="hitTestTab">The tab to place the insertion bar at.</param>
        /// <param name="rightOfTabs">Indicates whether the bar should be placed to the right of the last tab.</param>
        /// <param name="setBar">Indicates whether to show the tab insertion bar or not.</param>
        protected void SetTabInsertionBar(int hitTestTab, bool rightOfTabs, bool setBar)
        {
            // Each change invalidates only a 3-pixel strip, one pixel taller than the tab, around
            // the bar's position.
            if (setBar)
            {
                // A hit tab puts the bar at its left edge. The strip starts one pixel before the
                // line DrawTabs draws at Left + tabOffset / 4, covering the 3-pixel pen.
                if (hitTestTab != -1)
                {
                    this.insertionBarTab = hitTestTab;
                    Rectangle barRect = System.Drawing.Rectangle.Round(this.tabPaths[this.insertionBarTab].GetBounds());
                    barRect.X += this.tabOffset / 4 - 1;
                    barRect.Width = 3;
                    barRect.Height++;
                    base.Invalidate(barRect);
                    return;
                }
                // Right of the tabs: the bar goes to Count when lastVisibleTab, less
                // partiallyVisibleCount + 1 (or less 0 when none are partial), equals Count - 1;
                // otherwise it goes to lastVisibleTab. Nothing happens when it is already at
                // Count.
                if (rightOfTabs && this.insertionBarTab != this.Count)
                {
                    if (this.lastVisibleTab - ((this.partiallyVisibleCount != 0) ? (this.partiallyVisibleCount + 1) : 0) == this.Count - 1)
                    {
                        this.insertionBarTab = this.Count;
                    }
                    else
                    {
                        this.insertionBarTab = this.lastVisibleTab;
                    }
                    Rectangle barRect = System.Drawing.Rectangle.Round(this.tabPaths[this.Count - 1].GetBounds());
                    barRect.X = barRect.Right - this.tabOffset / 4 + 1;
                    barRect.Width = 3;
                    barRect.Height++;
                    base.Invalidate(barRect);
                    return;
                }
            }
            else if (!setBar && this.insertionBarTab != -1)
            {
                // Clearing resets the index before invalidating, so the pending repaint of that
                // strip draws without the bar.
                if (this.insertionBarTab == this.Count)
                {
                    Rectangle lastBarRect = System.Drawing.Rectangle.Round(this.tabPaths[this.Count - 1].GetBounds());
                    lastBarRect.X = lastBarRect.Right - this.tabOffset / 4 + 1;
                    lastBarRect.Width = 3;
                    lastBarRect.Height++;
                    this.insertionBarTab = -1;
                    base.Invalidate(lastBarRect);
                    return;
                }
                Rectangle tabBarRect = System.Drawing.Rectangle.Round(this.tabPaths[this.insertionBarTab].GetBounds());
                tabBarRect.X += this.tabOffset / 4 - 1;
                tabBarRect.Width = 3;
                tabBarRect.Height++;
                this.insertionBarTab = -1;
                base.Invalidate(tabBarRect);
            }
        }

        /// <summary>
        /// Steps through boundaries one button width apart and returns the index of the first
        /// boundary at or beyond pt.X. For example, with buttonWidth 17 and navButtonsRect.Y 0, X =
        /// 20 fails 17, passes 34, and gives 1 (Previous). Returns 0 when buttons are hidden or the
        /// point is past the fourth boundary.
        /// </summary>
        private int HitTestNavButton(System.Drawing.Point pt)
        {
            int result = 0;
            if (this.showNavButtons)
            {
                int button = 1;
                int right = buttonWidth + this.navButtonsRect.Y;
                while (button <= 4)
                {
                    if (pt.X <= right)
                    {
                        result = button - 1;
                        break;
                    }
                    button++;
                    right = this.navButtonsRect.Y + button * buttonWidth;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same boundary walk as HitTestNavButton but stores the index. A point past the
        /// fourth boundary leaves pressedNavButton unchanged. Only OnMouseDown calls this, after
        /// checking the point is inside the nav rectangle.
        /// </summary>
        private void SetPressedNavButton(int x)
        {
            int button = 1;
            int right = buttonWidth + this.navButtonsRect.Y;
            while (button <= 4)
            {
                if (x <= right)
                {
                    this.pressedNavButton = button - 1;
                    return;
                }
                button++;
                right = this.navButtonsRect.Y + button * buttonWidth;
            }
        }

        /// <summary>
        /// Returns the tab under the point. When no tab is hit and the last tab is laid out, it
        /// also reports whether the point is past the end of the strip.
        /// </summary>
        private int HitTestDropTarget(System.Drawing.Point pt, out bool rightOfTabs)
        {
            int tab = this.HitTestTab(pt);
            rightOfTabs = false;
            if (tab == -1 && this.lastVisibleTab == this.Count - 1)
            {
                RectangleF bounds;
                if (this.lastFullyVisibleTab != -1)
                {
                    bounds = this.tabPaths[this.lastFullyVisibleTab].GetBounds();
                }
                else
                {
                    bounds = this.tabPaths[this.lastVisibleTab].GetBounds();
                }
                Rectangle tabRect = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
                // Anything beyond the right bound of the last fully visible tab, or of the last
                // laid-out tab if none fit, counts as right of the tabs.
                if (pt.X > tabRect.Right)
                {
                    rightOfTabs = true;
                    return tab;
                }
                int pointCount;
                PointF[] points;
                int pointsLeft = 0;
                if (this.lastFullyVisibleTab != -1)
                {
                    pointCount = this.tabPaths[this.lastFullyVisibleTab].PointCount;
                    points = this.tabPaths[this.lastFullyVisibleTab].PathPoints;
                }
                else
                {
                    pointCount = this.tabPaths[this.lastVisibleTab].PointCount;
                    points = this.tabPaths[this.lastVisibleTab].PathPoints;
                }
                // Within the bounds, the point counts as right of the tabs when it is past all but
                // one path point. For angled x values 69, 73, 117 and 121, X = 119 is past 3 of 4.
                for (int i = 0; i < pointCount; i++)
                {
                    if (pt.X > Point.Truncate(points[i]).X)
                    {
                        pointsLeft++;
                    }
                }
                if (pointsLeft == pointCount - 1)
                {
                    rightOfTabs = true;
                }
            }
            return tab;
        }

        /// <summary>
        /// Performs a navigation button hit-test.
        /// </summary>
        /// <param name="pt"><see cref="Point"/> to hit-test.</param>
        /// <returns>The hit-test results.</returns>
        public int MouseOverNavButton(System.Drawing.Point pt)
        {
            return this.HitTestNavButton(pt);
        }

        /// <summary>
        /// Performs a tab hit-test.
        /// </summary>
        /// <param name="pt"><see cref="Point"/> to hit-test.</param>
        /// <returns>The hit-test results.</returns>
        public int MouseOverTab(System.Drawing.Point pt)
        {
            return this.HitTestTab(pt);
        }

        /// <summary>
        /// Returns -1 outside the client area or when no laid-out path contains the point.
        /// </summary>
        private int HitTestTab(System.Drawing.Point pt)
        {
            int selectedTab = this.SelectedTab;

            if (!base.ClientRectangle.Contains(pt))
                return -1;

            if (this.firstVisibleTab != 0)
            {
                // When scrolled, the sliver must be laid out. The selected tab is tested before it
                // because it is painted on top, and then the sliver.
                if (this.tabPaths[this.firstVisibleTab - 1] == null)
                    return -1;

                if (this.tabPaths[selectedTab] != null && this.tabPaths[selectedTab].IsVisible(pt))
                    return selectedTab;

                if (this.tabPaths[this.firstVisibleTab - 1].IsVisible(pt))
                    return this.firstVisibleTab - 1;
            }

            // Earlier indices win, matching DrawTabs, where lower-index tabs overlap higher ones.
            for (int i = this.firstVisibleTab; i <= this.lastVisibleTab; i++)
            {
                if (this.tabPaths != null && this.tabPaths[i] != null && this.tabPaths[i].IsVisible(pt))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Pauses the timer, scrolls one step and then re-enables it, so the step repeats every
        /// Interval until a mouse handler removes this handler.
        /// </summary>
        private void OnScrollLeftTick(object sender, System.EventArgs e)
        {
            this.scrollTimer.Stop();
            this.ScrollTabsLeft();
            this.scrollTimer.Enabled = true;
        }

        private void OnScrollRightTick(object sender, System.EventArgs e)
        {
            this.scrollTimer.Stop();
            this.ScrollTabsRight();
            this.scrollTimer.Enabled = true;
        }

        /// <summary>
        /// Each scroll method records the old first tab for TabStripNavigate, then invalidates only
        /// the tab area to the right of the buttons.
        /// </summary>
        private void ScrollToFirstTab()
        {
            this.previousFirstVisibleTab = this.firstVisibleTab;
            if (this.firstVisibleTab == 0)
                return;

            this.firstVisibleTab = 0;
            this.layoutValid = false;
            base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.Right, this.navButtonsRect.Y, base.Width - (this.navButtonsRect.X + this.navButtonsRect.Width), this.navButtonsRect.Height));
        }

        private void ScrollTabsLeft()
        {
            this.previousFirstVisibleTab = this.firstVisibleTab;
            // Already at the start, so nothing is invalidated; previousFirstVisibleTab still
            // equals the current value.
            if (this.firstVisibleTab <= 0)
                return;
            this.firstVisibleTab--;
            this.layoutValid = false;
            base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.Right, this.navButtonsRect.Y, base.Width - (this.navButtonsRect.X + this.navButtonsRect.Width), this.navButtonsRect.Height));
        }

        private void ScrollTabsRight()
        {
            this.previousFirstVisibleTab = this.firstVisibleTab;
            // Stops scrolling right once the last tab fits fully or is already the first shown.
            if (this.firstVisibleTab >= this.Count - 1 || this.lastFullyVisibleTab == this.Count - 1)
                return;

            this.firstVisibleTab++;
            this.layoutValid = false;
            base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.Right, this.navButtonsRect.Y, base.Width - (this.navButtonsRect.X + this.navButtonsRect.Width), this.navButtonsRect.Height));
        }

        private void ScrollToLastTab()
        {
            this.previousFirstVisibleTab = this.firstVisibleTab;
            // Returns early when the last tab is already fully shown, or, with no fully visible
            // tab, already laid out.
            if (!((this.lastFullyVisibleTab != -1 && this.lastFullyVisibleTab != this.Count - 1) || (this.lastFullyVisibleTab == -1 && this.lastVisibleTab != this.Count - 1)))
                return;

            // Makes the last tab first; CalculateTabLayout's adjustment then moves the start back
            // so the strip fills up to that tab.
            this.firstVisibleTab = this.Count - 1;
            this.layoutValid = false;
            base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.Right, this.navButtonsRect.Y, base.Width - (this.navButtonsRect.Width + this.navButtonsRect.X), this.navButtonsRect.Height));
        }

        /// <summary>
        /// Handles mouse down events and handles deciding what action, if any, to perform.
        /// </summary>
        /// <param name="e"><see cref="MouseEventArgs" qualify="true"/>. The event parameters from the MouseDown event.</param>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Marked before hit testing so the pressed nav button paints flat.
                this.isMouseDown = true;
                if (this.navButtonsRect.Contains(e.X, e.Y))
                {
                    this.SetPressedNavButton(e.X);
                    switch (this.pressedNavButton)
                    {
                        case 0:
                            // Each button case repaints just that button to show it pressed before
                            // scrolling. Navigation events wait for the release.
                            base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.X, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height));
                            if (this.Count > 0)
                            {
                                this.ScrollToFirstTab();
                                return;
                            }
                            return;
                        case 1:
                            base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.X + buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height));
                            if (this.Count > 0)
                            {
                                this.ScrollTabsLeft();
                                // Previous and Next scroll once immediately, then repeat every 300
                                // ms while held; OnMouseUp stops the timer and detaches the
                                // handler.
                                this.scrollTimer.Interval = 300;
                                this.scrollTimer.Tick += this.scrollLeftHandler;
                                this.scrollTimer.Start();
                                return;
                            }
                            return;
                        case 2:
                            base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.X + 2 * buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height));
                            if (this.Count > 0)
                            {
                                this.ScrollTabsRight();
                                this.scrollTimer.Interval = 300;
                                this.scrollTimer.Tick += this.scrollRightHandler;
                                this.scrollTimer.Start();
                                return;
                            }
                            return;
                        case 3:
                            base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.X + 3 * buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height));
                            this.previousFirstVisibleTab = this.firstVisibleTab;
                            if (this.Count > 0)
                            {
                                this.ScrollToLastTab();
                                return;
                            }
                            return;
                        default:
                            return;
                    }
                }
                else if (this.Count > 0)
                {
                    bool scrollLeft = false;
                    bool scrollRight = false;
                    this.canSelectTab = true;
                    // The press selects nothing yet. A tab press either scrolls the strip or
                    // becomes a drag candidate that is resolved on release.
                    int tab = this.HitTestTab(new System.Drawing.Point(e.X, e.Y));
                    if (tab != -1)
                    {
                        // A press on the sliver scrolls left by one tab.
                        if (tab < this.firstVisibleTab)
                        {
                            scrollLeft = true;
                        }
                        else if (this.lastFullyVisibleTab != -1 && this.lastVisibleTab != this.lastFullyVisibleTab && tab > this.lastVisibleTab - this.partiallyVisibleCount)
                        {
                            scrollRight = true;
                        }
                        if (scrollLeft)
                        {
                            this.canSelectTab = false;
                            this.ScrollTabsLeft();
                        }
                        else if (scrollRight)
                        {
                            this.canSelectTab = false;
                            this.ScrollTabsRight();
                            if (this.partiallyVisibleCount > 1 && tab == this.lastVisibleTab)
                            {
                                this.ScrollTabsRight();
                            }
                        }
                        if (this.canSelectTab)
                        {
                            this.dragTab = tab;
                            // Capturing the mouse lets move and release events reach this control
                            // even when the pointer leaves it during a drag.
                            base.Capture = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hit tests the mouse location and determines what action to perform.
        /// </summary>
        /// <param name="e"><see cref="MouseEventArgs" qualify="true"/>. The event parameters from the MouseMove event.</param>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // The live cursor position is used for the area tests, while the hit test below
                // uses the event coordinates.
                System.Drawing.Point mousePoint = base.PointToClient(System.Windows.Forms.Control.MousePosition);
                // Tab area is the client area to the right of the buttons, widened one pixel to
                // the left.
                System.Drawing.Rectangle tabArea = new System.Drawing.Rectangle(base.ClientRectangle.X + this.navButtonsRect.Right - 1, base.ClientRectangle.Y, base.ClientRectangle.Width - this.navButtonsRect.Right + 1, base.ClientRectangle.Height);
                // Returning to the tab area ends auto-scroll and detaches both tick handlers.
                if (this.dragScrolling && tabArea.Contains(new System.Drawing.Point(mousePoint.X, mousePoint.Y)))
                {
                    this.scrollTimer.Stop();
                    this.scrollTimer.Tick -= this.scrollLeftHandler;
                    this.scrollTimer.Tick -= this.scrollRightHandler;
                    this.dragScrolling = false;
                }
                if (this.dragScrolling)
                {
                    return;
                }
                bool rightOfTabs;
                int tab = this.HitTestDropTarget(new System.Drawing.Point(e.X, e.Y), out rightOfTabs);
                base.Capture = true;
                // Dragging outside the tab area hides the bar. Within its vertical band, beyond
                // the right edge scrolls right and at or left of its left edge scrolls left,
                // repeating every 300 ms.
                if (!tabArea.Contains(new System.Drawing.Point(mousePoint.X, mousePoint.Y)))
                {
                    this.SetTabInsertionBar(tab, rightOfTabs, false);
                    if (mousePoint.Y >= tabArea.Top && mousePoint.Y <= tabArea.Bottom)
                    {
                        this.dragScrolling = true;
                        if (mousePoint.X >= tabArea.Right && this.lastFullyVisibleTab != this.Count - 1)
                        {
                            this.ScrollTabsRight();
                            this.scrollTimer.Interval = 300;
                            this.scrollTimer.Tick += this.scrollRightHandler;
                            this.scrollTimer.Start();
                            return;
                        }
                        if (mousePoint.X <= tabArea.X && this.firstVisibleTab != 0)
                        {
                            this.ScrollTabsLeft();
                            this.scrollTimer.Interval = 300;
                            this.scrollTimer.Tick += this.scrollLeftHandler;
                            this.scrollTimer.Start();
                            return;
                        }
                    }
                }
                else if (tab == -1)
                {
                    // Over empty space, the bar is cleared unless it already sits after the last
                    // tab and the pointer is still past the end.
                    if (!rightOfTabs || (rightOfTabs && this.insertionBarTab != this.Count))
                    {
                        this.SetTabInsertionBar(tab, rightOfTabs, false);
                    }
                    // A dragged tab that is not already last may show the bar at the end; with no
                    // hit and not past the end, SetTabInsertionBar does nothing.
                    if (this.dragTab != -1 && this.dragTab != this.Count - 1)
                    {
                        this.SetTabInsertionBar(tab, rightOfTabs, true);
                        return;
                    }
                }
                else
                {
                    // Over the overhanging last tab, the bar moves to that tab's left edge,
                    // clearing any previous bar first.
                    if (this.lastVisibleTab == tab && this.lastFullyVisibleTab != -1 && this.lastFullyVisibleTab != this.lastVisibleTab && tab != this.insertionBarTab)
                    {
                        this.SetTabInsertionBar(tab, rightOfTabs, false);
                        this.SetTabInsertionBar(this.lastVisibleTab, rightOfTabs, true);
                        return;
                    }
                    if (tab != this.insertionBarTab && (!rightOfTabs || this.insertionBarTab != this.Count))
                    {
                        this.SetTabInsertionBar(tab, rightOfTabs, false);
                        // No bar is shown for the dragged tab itself or the tab right after it,
                        // since dropping there would leave the order unchanged.
                        if (tab != this.dragTab && tab != this.dragTab + 1 && this.dragTab != -1 && (tab != -1 || this.dragTab != this.Count - 1))
                        {
                            this.SetTabInsertionBar(tab, rightOfTabs, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles deciding what action to perform when the mouse button is released.
        /// </summary>
        /// <param name="e"><see cref="MouseEventArgs" qualify="true"/>. The event parameters from the MouseUp event.</param>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // The pressed button is saved before the state is cleared, so its release can
                // still be handled below.
                int pressedButton = this.pressedNavButton;
                this.isMouseDown = false;
                // Stops any repeat or auto-scroll; removing a handler that is not attached has no
                // effect.
                this.scrollTimer.Stop();
                this.scrollTimer.Tick -= this.scrollRightHandler;
                this.scrollTimer.Tick -= this.scrollLeftHandler;
                this.pressedNavButton = -1;
                // Clears the insertion bar and invalidates its strip.
                this.SetTabInsertionBar(-1, false, false);
                if (this.insertionBarTab != -1)
                {
                    Rectangle barRect;
                    if (this.insertionBarTab == this.Count)
                    {
                        barRect = System.Drawing.Rectangle.Round(this.tabPaths[this.Count - 1].GetBounds());
                        barRect.X = barRect.Right - this.tabOffset / 4 + 1;
                    }
                    else
                    {
                        barRect = System.Drawing.Rectangle.Round(this.tabPaths[this.insertionBarTab].GetBounds());
                        barRect.X += this.tabOffset / 4 - 1;
                    }
                    barRect.Width = 3;
                    barRect.Height++;
                    this.insertionBarTab = -1;
                    base.Invalidate(barRect);
                }
                // Releasing a nav button repaints it raised and raises TabStripNavigate with the
                // first tab from before and after the last step.
                switch (pressedButton)
                {
                    case 0:
                        base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.X, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height));
                        this.FireTabStripNavigate();
                        break;
                    case 1:
                        base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.X + buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height));
                        this.scrollTimer.Stop();
                        this.scrollTimer.Tick -= this.scrollLeftHandler;
                        this.FireTabStripNavigate();
                        break;
                    case 2:
                        base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.X + 2 * buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height));
                        this.scrollTimer.Stop();
                        this.scrollTimer.Tick -= this.scrollRightHandler;
                        this.FireTabStripNavigate();
                        break;
                    case 3:
                        base.Invalidate(new System.Drawing.Rectangle(this.navButtonsRect.X + 3 * buttonWidth, this.navButtonsRect.Y, buttonWidth, this.navButtonsRect.Height));
                        this.FireTabStripNavigate();
                        break;
                    default:
                        break;
                }
            }
            // Resolves a pending tab press into either a move or a selection.
            if (this.Count > 0)
            {
                this.scrollTimer.Stop();
                this.scrollTimer.Tick -= this.scrollLeftHandler;
                this.scrollTimer.Tick -= this.scrollRightHandler;
                if (this.canSelectTab && this.dragTab != -1)
                {
                    bool rightOfTabs = false;
                    int dropTab = this.HitTestDropTarget(new System.Drawing.Point(e.X, e.Y), out rightOfTabs);
                    // Dropping on a different tab moves the dragged tab before it. When moving
                    // right, the index drops by one because removing the tab shifts later ones
                    // left. For example, dragging 1 before 4 calls MoveTab(1, 3).
                    if (dropTab != -1 && this.dragTab != dropTab && this.dragTab + 1 != dropTab)
                    {
                        if (this.dragTab < dropTab)
                        {
                            dropTab--;
                        }
                        this.MoveTab(this.dragTab, dropTab);
                    }
                    else if (rightOfTabs && this.dragTab != this.Count - 1)
                    {
                        this.MoveTab(this.dragTab, this.Count - 1);
                    }
                    else if (dropTab != -1)
                    {
                        bool cancel = false;
                        FireTabStripSelect(dropTab, false, false, out cancel);
                        if (!cancel)
                        {
                            this.tabManager.SelectedTab = dropTab;
                        }
                    }
                }
            }
            // Always cleared, so a later move without a press starts no drag.
            this.dragTab = -1;
        }

        /// <summary>
        /// Handles the size changed event on the tab strip.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // Invalidates the layout and the whole control, since widths decide which tabs fit.
            this.layoutValid = false;
            base.Invalidate();
        }

        /// <summary>
        /// Moves a tab from one location to another.
        /// </summary>
        /// <param name="index">The tab to move.</param>
        /// <param name="newIndex">The location to move the tab to.</param>
        public void MoveTab(int index, int newIndex)
        {
            if (index != newIndex)
            {
                // The tab manager performs the reorder; the same index is ignored.
                this.tabManager.TabMove(index, newIndex);
            }
        }

        /// <summary>
        /// Do no use.
        /// </summary>
        protected void Finalize()
        {
            // Disposes each remaining path and nulls its slot.
            if (this.tabPaths != null)
            {
                int length = this.tabPaths.Length;
                for (int i = 0; i < length; i++)
                {
                    if (this.tabPaths[i] != null)
                    {
                        this.tabPaths[i].Dispose();
                        this.tabPaths[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the value of the &lt;see cref="SelectedTab"/&gt; changes in the &lt;c&gt;TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <example>
        /// TabStrip ts = new TabStrip();
        /// ts.TabStripSelect += new FarPoint.Win.TabStripSelectEventHandler(myTabstripHandler);
        ///  
        /// private void myTabstripHandler(object sender, FarPoint.Win.TabStripSelectEventArgs e) 
        /// {
        /// 	// Add event handling code here to manage selction of a tab.
        /// }
        /// </example>
        public event FarPoint.Win.TabStripSelectEventHandler TabStripSelect;

        /// <summary>
        /// Raises the &lt;see cref="TabStripSelect"/&gt; event. This call can be replaced with a call to the protected method on the base.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected void FireTabStripSelect(int selectedTab, bool scrollLeft, bool scrollRight, out bool cancel)
        {
            // With no subscribers, cancel is false, so the caller goes ahead with the selection.
            if (this.TabStripSelect != null)
            {
                FarPoint.Win.TabStripSelectEventArgs e = new FarPoint.Win.TabStripSelectEventArgs(selectedTab, scrollLeft, scrollRight);
                this.TabStripSelect(this, e);
                cancel = e.Cancel;
                return;
            }
            cancel = false; 
        }
     
        /// <summary>
        /// Occurs when activity changes in the &lt;c&gt;TabStrip&lt;/c&gt; control.
        /// </summary>
        /// <example>
        /// TabStrip ts = new TabStrip();
        /// ts.TabStripNavigate += new FarPoint.Win.TabStripNavigateEventHandler(myTabstripHandler);
        ///  
        /// private void myTabstripHandler(object sender, FarPoint.Win.TabStripNavigateEventArgs e) 
        /// {
        /// 	// Add event handling code here to manage a change in activity.
        /// }
        /// </example>
        public event FarPoint.Win.TabStripNavigateEventHandler TabStripNavigate;

        /// <summary>
        /// Raises the &lt;see cref="TabStripNavigate"/&gt; event. This call can be replaced with a call to the protected method on the base.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void FireTabStripNavigate()
        {
            if (this.TabStripNavigate != null)
            {
                // Reports the first visible tab before and after the most recent scroll step.
                FarPoint.Win.TabStripNavigateEventArgs navEventArgs = new FarPoint.Win.TabStripNavigateEventArgs(this.previousFirstVisibleTab, this.firstVisibleTab);
                this.TabStripNavigate(this, navEventArgs);
            }
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode = true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // An ObjectDisposedException raised while the base class handles a message is caught
            // and discarded, so the message loop keeps running.
            try
            {
                base.WndProc(ref m);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
