using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;


namespace FarPoint.Win
{

    #region TabManagerChangeEventArgs class
    /// <summary>
    /// Carries which tab-strip change happened and the tab indexes involved; an index left unset
    /// stays -1.
    /// </summary>
    public class TabManagerChangeEventArgs : EventArgs
    {
        private TabManagerChangeAction action;
        private int tabidx1 = -1, tabidx2 = -1;

        /// <summary>
        /// Single-tab form: TabIndex2 stays -1.
        /// </summary>
        public TabManagerChangeEventArgs(TabManagerChangeAction action, int index)
        {
            this.action = action;
            this.tabidx1 = index;
        }

        public TabManagerChangeEventArgs(TabManagerChangeAction action, int index1, int index2)
        {
            this.action = action;
            this.tabidx1 = index1;
            this.tabidx2 = index2;
        }

        /// <summary>
        /// Alias of TabIndex1; both read and write the same field.
        /// </summary>
        public int TabIndex
        {
            get { return tabidx1; }
            set { tabidx1 = value; }
        }

        public int TabIndex1
        {
            get { return tabidx1; }
            set { tabidx1 = value; }
        }

        public int TabIndex2
        {
            get { return tabidx2; }
            set { tabidx2 = value; }
        }

        public TabManagerChangeAction TabAction
        {
            get { return action; }
            set { action = value; }
        }
    }
    #endregion

    #region TabManager class
    /// <summary>
    /// TabManager manages the temporary storage of the tabs themselves, and keeps track of the currently selected tab.
    /// </summary>
    public class TabManager : ITabManager
    {
        #region Constructors
        /// <summary>
        /// Starts with no TabStrip, so SelectedTab and TabMove fail on the refresh call until
        /// TabStrip is set.
        /// </summary>
        public TabManager() : this(null)
        {
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Logical tab count. It can differ from the length of the per-tab lists: lowering it never
        /// removes entries, and InsertTab and DeleteTab never change it.
        /// </summary>
        int tabCount = 0;
        /// <summary>
        /// The index of then selected tab.
        /// </summary>
        private int selectedTab = 0;
        /// <summary>
        /// Reference to the original TabStrip
        /// </summary>
        private TabStrip associatedTabStrip;
        /// <summary>
        /// The font used to draw the text of the tabs
        /// </summary>
        private Font tabFont = Control.DefaultFont;

        /// <summary>
        /// ArrayList for the pictures attached to each tab
        /// </summary>
        private ArrayList pictures = new ArrayList();
        /// <summary>
        /// ArrayList for each tab's text
        /// </summary>
        private ArrayList tabTexts = new ArrayList();
        /// <summary>
        /// ArrayList for font used to draw text of the tabs
        /// </summary>
        private ArrayList tabFonts = new ArrayList();
        /// <summary>
        /// ArrayList for background color of each tab
        /// </summary>
        private ArrayList tabBColors = new ArrayList();
        /// <summary>
        /// ArrayList for foreground color of each tab
        /// </summary>
        private ArrayList tabFColors = new ArrayList();
        /// <summary>
        /// ArrayList for graphics path of each tab
        /// </summary>
        private ArrayList tabShapes = new ArrayList();
        /// <summary>
        /// A special color used to compare operations to see if the tabBackColor has been set
        /// </summary>
        private Color tbc = Color.Empty;
        /// <summary>
        /// A special color used to compare operations to see if the tabForeColor has been set.
        /// </summary>
        private Color tfc = Color.Empty;
        /// <summary>
        /// This is the event that occurs whenever the tabs is changed
        /// </summary>
        private TabManagerChangeEventHandler changedEvent;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// TabManager constructor
        /// </summary>
        public TabManager(TabStrip tabs)
        {
            // A null strip leaves the current association unchanged.
            if (tabs != null)
            {
                this.associatedTabStrip = tabs;
            }

            // tabCount is still 0 here, so this loop never inserts a tab.
            for (int i = 0; i < this.tabCount; i++)
            {
                InsertTab(i, "Tab" + i.ToString(), SystemColors.Control, SystemColors.ControlText, null, null, null);
            }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets/Sets the current TabStrip
        /// </summary>
        public virtual TabStrip TabStrip
        {
            get
            {
                return this.associatedTabStrip;
            }
            set
            {
                this.associatedTabStrip = value;
            }
        }

        /// <summary>
        /// Gets/Sets the number of tabs.
        /// </summary>
        public virtual int TabCount
        {
            get
            {
                return tabCount;
            }
            // Growing inserts a default tab for each new index, so the per-tab lists keep an entry
            // for every index below the count. Shrinking only lowers the count; the list entries
            // above it stay and become unreachable through the bounds-checked accessors.
            set
            {
                if (value > tabCount)
                {
                    // Example: going from 2 to 4 inserts "Tab2" and "Tab3" at indexes 2 and 3.
                    for (int i = tabCount; i < value; i++)
                    {
                        InsertTab(i, "Tab" + i.ToString(), SystemColors.Control, SystemColors.ControlText, null, null, null);
                    }
                }
                tabCount = value;
            }
        }

        /// <summary>
        /// Gets/Sets the current selected tab.
        /// </summary>
        public virtual int SelectedTab
        {
            get
            {
                return selectedTab;
            }
            // Setting the same index does nothing and skips the refresh. There is no range check,
            // and a null TabStrip throws.
            set
            {
                if (value != selectedTab)
                {
                    int old = selectedTab;
                    selectedTab = value;
                    // Passes the old and new indexes so the strip can repaint both tabs.
                    this.associatedTabStrip.RefreshTabs(old, selectedTab);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the tab back color.
        /// </summary>
        public virtual Color TabBackColor
        {
            get
            {

                // Color.Empty means no colour has been set; the system control colour is returned
                // instead.
                if (this.tbc != Color.Empty)
                {
                    return this.tbc;
                }
                else
                {

                    return SystemColors.Control;
                }

            }
            set
            {
                if (this.tbc != value)
                {
                    this.tbc = value;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the tab fore color.
        /// </summary>
        public virtual Color TabForeColor
        {
            get
            {
                // Color.Empty means no colour has been set; the system text colour is returned
                // instead.
                if (this.tfc != Color.Empty)
                {
                    return this.tfc;
                }
                else
                {

                    return SystemColors.ControlText;
                }
            }
            set
            {
                if (this.tfc != value)
                {
                    this.tfc = value;
                }
            }
        }



        /// <summary>
        /// Gets/Sets the tab font.
        /// </summary>
        public virtual Font TabFont
        {
            get
            {
                // A null font falls back to the control default, so callers never receive null.
                if (this.tabFont != null)
                {
                    return this.tabFont;
                }
                return Control.DefaultFont;
            }
            set
            {
                if (this.tabFont != value)
                {
                    this.tabFont = value;
                }
            }
        }
        #endregion

        #region Operations

        /// <summary>
        /// Gets the text space directly. To use when you know the index will be within the boundaries.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <returns>Tab text.</returns>
        public virtual string GetTextDirect(int index)
        {
            // Checks both the logical count and the list length, because they can differ after
            // TabCount is lowered.
            if (index >= 0 && index < tabCount && index < tabTexts.Count)
            {
                if (tabTexts[index] != null)
                {
                    return (string)tabTexts[index];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the tab picture.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <returns>Tab picture.</returns>
        public virtual Picture GetTabPicture(int index)
        {
            // Returns null for an out-of-range index, an index with no list entry, or a stored
            // null.
            if (index >= 0 && index < tabCount)
            {
                if (index < pictures.Count)
                {
                    if (pictures[index] != null)
                    {
                        return (Picture)pictures[index];
                    }
                }
            }
            else return null;
            return null;
        }

        /// <summary>
        /// Sets the tab picture.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <param name="newPicture">new Tab picture.</param>
        public virtual void SetTabPicture(int index, Picture newPicture)
        {
            // Ignored silently when the index is out of range; the setters never grow the lists.
            if (index >= 0 && index < tabCount)
            {
                if (index < pictures.Count)
                {
                    pictures[index] = newPicture;
                }
            }
        }

        /// <summary>
        /// Gets the tab text.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <returns>Tab text.</returns>
        public virtual string GetTabText(int index)
        {
            if (index >= 0 && index < tabCount)
            {
                if (index < tabTexts.Count)
                {
                    if (tabTexts[index] != null)
                    {
                        return (string)tabTexts[index];
                    }
                }
            }
            else return null;
            return null;
        }

        /// <summary>
        /// Sets the tab text.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <param name="newText">New tab text.</param>
        public virtual void SetTabText(int index, string newText)
        {
            if (index >= 0 && index < tabCount)
            {
                if (index < tabTexts.Count)
                {
                    tabTexts[index] = newText;
                }
            }
        }

        /// <summary>
        /// Sets the tab font.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <param name="newFont">New tab font.</param>
        public virtual void SetTabFont(int index, Font newFont)
        {
            if (index >= 0 && index < tabCount)
            {
                if (index < tabFonts.Count)
                {
                    tabFonts[index] = newFont;
                }
            }
        }


        /// <summary>
        /// Gets the tab font.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <returns>Tab Font.</returns>
        public virtual Font GetTabFont(int index)
        {
            // A tab with no font of its own falls back to the shared tabFont field itself, not the
            // TabFont property, so this can return null if that field is null.
            if (index >= 0 && index < tabCount)
            {
                if (index < tabFonts.Count)
                {
                    if ((Font)tabFonts[index] != null)
                    {
                        return (Font)tabFonts[index];
                    }
                    else
                    {
                        return tabFont;
                    }
                }

            }
            else return null;
            return null;
        }

        /// <summary>
        /// Gets the tab background color.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <returns>Tab background Color.</returns>
        public virtual Color GetTabBackColor(int index)
        {
            // Color.Empty marks an invalid index. A stored colour is returned as stored.
            if (index >= 0 && index < tabCount)
            {
                if (index < tabBColors.Count)
                {
                    return (Color)tabBColors[index];
                }
            }
            return Color.Empty;
        }

        /// <summary>
        /// Gets the tab foreground color.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <returns>Tab foreground color.</returns>
        public virtual Color GetTabForeColor(int index)
        {
            if (index >= 0 && index < tabCount)
            {
                if (index < tabFColors.Count)
                {
                    return (Color)tabFColors[index];
                }
            }
            return Color.Empty;
        }

        /// <summary>
        /// Sets the tab background color.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <param name="newColor">New background color.</param>
        public virtual void SetTabBackColor(int index, Color newColor)
        {
            if (index >= 0 && index < tabCount)
            {
                if (index < tabBColors.Count)
                {
                    tabBColors[index] = newColor;
                }
            }
        }

        /// <summary>
        /// Sets the tab foreground color.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <param name="newColor">New foreground color.</param>
        public virtual void SetTabForeColor(int index, Color newColor)
        {
            if (index >= 0 && index < tabCount)
            {
                if (index < tabFColors.Count)
                {
                    tabFColors[index] = newColor;
                }
            }
        }

        /// <summary>
        /// Gets the graphics path (shape) of the tab.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <returns>Graphics path of the tab.</returns>
        public virtual GraphicsPath GetTabShape(int index)
        {
            if (index >= 0 && index < tabCount)
            {
                if ((index < tabShapes.Count))
                {
                    return (GraphicsPath)tabShapes[index];
                }
            }
            else return null;
            return null;
        }

        /// <summary>
        /// Sets the tab shape.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <param name="newShape">New tab shape.</param>
        public virtual void SetTabShape(int index, GraphicsPath newShape)
        {
            if (index >= 0 && index < tabCount)
            {
                if ((index < tabShapes.Count))
                {
                    tabShapes[index] = newShape;
                }
            }
        }
        /// <summary>
        /// Deletes a tab.
        /// </summary>
        /// <param name="index">Index of the tab.</param>
        /// <returns>Boolean indicating if successfully deleted.</returns>
        public virtual bool DeleteTab(int index)
        {
            // No bounds check, and tabCount is not changed; an index outside the lists throws
            // ArgumentOutOfRangeException. All six lists must stay the same length and in the same
            // order.
            tabTexts.RemoveAt(index);
            tabFonts.RemoveAt(index);
            tabBColors.RemoveAt(index);
            tabFColors.RemoveAt(index);
            tabShapes.RemoveAt(index);
            pictures.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Insert a tab at a specific index.
        /// </summary>
        /// <param name="index">Index of the new tab</param>
        /// <param name="text">Tab text.</param>
        /// <param name="bColor">Tab background color.</param>
        /// <param name="fColor">Tab foreground color.</param>
        /// <param name="tFont">Tab Font.</param>
        /// <param name="shape">Tab graphics path.</param>
        /// <param name="picture">Tab picture.</param>
        /// <returns>Boolean indicating if successfully inserted.</returns>
        public virtual bool InsertTab(int index, string text, Color bColor, Color fColor, Font tFont, GraphicsPath shape, Picture picture)
        {
            // No bounds check, and tabCount is not changed. All six lists take an entry at the
            // same index so that each index describes one tab.
            tabTexts.Insert(index, text);  
            tabFonts.Insert(index, tFont);
            tabBColors.Insert(index, bColor);
            tabFColors.Insert(index, fColor);
            tabShapes.Insert(index, shape);
            pictures.Insert(index, picture);

            return true;
        }

        /// <summary>
        /// Moves a tab from one spot to another.
        /// </summary>
        /// <param name="index">Index of the current tab</param>
        /// <param name="newIndex">Index of the new tab</param>
        public virtual void TabMove(int index, int newIndex)
        {
            // The tab's values are read before the early returns, so an invalid index throws here
            // even when index equals newIndex.
            string text = this.GetTextDirect(index);
            Color bColor = (Color)tabBColors[index];
            Color fColor = (Color)tabFColors[index];
            Font tFont = (Font)tabFonts[index];
            GraphicsPath shape = (GraphicsPath)tabShapes[index];
            Picture picture = (Picture)pictures[index];
            //Move to the same place.
            if (index == newIndex)
            {
                return;
            }
            //If it isn't movable, get out.
            if (index >= tabCount || newIndex >= tabCount)
            {
                return;
            }
            
            // After the delete, indexes above the old position move down by one, so newIndex is
            // used against the shortened lists.
            DeleteTab(index);
            // Checks selectedTab, not index, against tabCount; when they match, the tab goes at
            // the end of the lists whatever newIndex is.
            if (selectedTab == tabCount)//the last tab!
            {
                InsertTab(tabTexts.Count, text, bColor, fColor, tFont, shape, picture);
            }
            else
            {
                InsertTab(newIndex, text, bColor, fColor, tFont, shape, picture);
            }
            // Selection follows the moved tab without going through the SelectedTab setter; the
            // refresh below covers both positions.
            selectedTab = newIndex;

            this.associatedTabStrip.RefreshTabs(index, newIndex);
        }
        #endregion        

        #region Event Methods

        /// <summary>
        /// Adds an action to TabManagerChange event.
        /// </summary>
        public event TabManagerChangeEventHandler TabManagerChange
        {
            // Lock-free add: merge the handler into a snapshot, publish it only if the field still
            // holds that snapshot, and retry otherwise, so that concurrent add and remove calls
            // don't lose handlers.
            add
            {
                TabManagerChangeEventHandler eventHandler = this.changedEvent;
                TabManagerChangeEventHandler compareHandler;
                TabManagerChangeEventHandler combinedEventHandler;
                do
                {
                    compareHandler = eventHandler;
                    combinedEventHandler = (TabManagerChangeEventHandler)(System.Delegate.Combine(compareHandler, value));
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this.changedEvent, combinedEventHandler, compareHandler);
                }
                while (!System.Object.ReferenceEquals(eventHandler, compareHandler));
            }
            // Same compare-and-swap retry as add, using Delegate.Remove.
            remove
            {
                TabManagerChangeEventHandler eventHandler = this.changedEvent;
                TabManagerChangeEventHandler compareHandler;
                TabManagerChangeEventHandler removedEventHandler;
                do
                {
                    compareHandler = eventHandler;
                    removedEventHandler = (TabManagerChangeEventHandler)(System.Delegate.Remove(compareHandler, value));
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this.changedEvent, removedEventHandler, compareHandler);
                }
                while (!System.Object.ReferenceEquals(eventHandler, compareHandler));

            }
        }

        /// <summary>
        /// Does nothing and is not called by FireTabManagerChange.
        /// </summary>
        protected virtual void OnTabManagerChange(object sender, TabManagerChangeEventArgs e)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void FireTabManagerChange(TabManagerChangeAction action, int index)
        {
            // A local copy keeps a concurrent remove from nulling the delegate between the check
            // and the call.
            TabManagerChangeEventHandler eventHandler = changedEvent;
            if (eventHandler != null)
            {
                TabManagerChangeEventArgs e = new TabManagerChangeEventArgs(action, index);
                eventHandler(this, e);
            }
        }
        #endregion

    }
    #endregion
}
