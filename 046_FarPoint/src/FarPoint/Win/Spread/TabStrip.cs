/*
 * Holds per-sheet styling for a sheet tab strip. TabStrip keeps a list of SheetTab entries
 * parallel to the owner's sheets, plus an active and a default template tab. Its Get and Resolve
 * methods answer each drawing question by walking from the tab's own hover or protected style,
 * through the templates and the tab's plain values, to the worksheet's tab color and system
 * colors. Because every lookup indexes the list by sheet position, SyncSheetTabs has to run after
 * the sheet count changes. The strip saves itself as XML and rebuilds itself, including the whole
 * tab list, in a reader-driven loop. TabButtonHitArea and TabLayoutBounds hold the rectangles of
 * strip buttons and sheet tabs, TabLayoutMap collects them for lookups by point or index, and a
 * type converter hides two style properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

using System.Xml;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Keeps one SheetTab per sheet plus two template tabs. The non-empty values of the templates
    /// stand in for values a tab leaves unset. Lookups use the sheet index directly as the list
    /// index, so the list only lines up with the sheets after SyncSheetTabs has matched the two
    /// counts.
    /// </summary>
    [Serializable]
    [ToolboxItem(false)]
    [FpDescription("Class.TabStrip")]
    public class TabStrip: ISerializeSupport
    {
        /// <summary>
        /// Null after the parameterless constructor until Owner is assigned. Most lookups check it
        /// before reading sheets, but SyncSheetTabs dereferences it without a check.
        /// </summary>
        [NonSerialized]
        private RalraNo _owner;
        /// <summary>
        /// Indexed by sheet position and holding SheetTab objects, which are cast back on every
        /// read.
        /// </summary>
        [NonSerialized]
        private ArrayList _SheetTabCollection;

        private bool _editable;
        private Color _backColor = SystemColors.Control;
        /// <summary>
        /// Both templates start empty. The owner-taking constructor replaces them in ResetState and
        /// then points their Owner at the strip's owner.
        /// </summary>
        private SheetTab _activeSheetTab = new SheetTab();
        private SheetTab _defaultSheetTab = new SheetTab();
        private TabStripButtonPolicy _buttonPolicy;

        /// <summary>
        /// Starts with a single tab that has no owner, so Count is 1 here until a sync or
        /// deserialization changes it.
        /// </summary>
        public TabStrip()
        {
            this._SheetTabCollection = new ArrayList();
            this._SheetTabCollection.Add(new SheetTab());
        }

        /// <summary>
        /// All field setup goes through ResetState, so construction with an owner and a later reset
        /// end in the same state.
        /// </summary>
        public TabStrip(RalraNo owner)
        {
            this._owner = owner;
            ResetState();
        }

        /// <summary>
        /// Restores the defaults and drops all per-tab styling, leaving exactly one tab. The list
        /// must then be synced again to match the sheet count.
        /// </summary>
        internal void ResetState()
        {
            _backColor = SystemColors.Control;
            _editable = false;
            _buttonPolicy = TabStripButtonPolicy.Always;
            this._SheetTabCollection = new ArrayList();
            this._SheetTabCollection.Add(new SheetTab(this._owner));
            _activeSheetTab = new SheetTab();
            _defaultSheetTab = new SheetTab();
            // Goes through the properties, which return the freshly created template fields, so
            // both new templates get the owner.
            ActiveSheetTab.Owner = this._owner;
            DefaultSheetTab.Owner = this._owner;
        }

        [FpDescription("TabStrip.ButtonClick")]
        public event EventHandler<TabStripButtonClickEventArgs> ButtonClick;

        /// <summary>
        /// Returns the Handled flag that any handler set on the shared event args. With no
        /// subscribers the result is false, meaning no one claimed the click.
        /// </summary>
        internal bool RaiseButtonClick(TabStripButton button)
        {
            if (this.ButtonClick != null)
            {
                TabStripButtonClickEventArgs e = new TabStripButtonClickEventArgs(button);
                this.ButtonClick(this, e);
                return e.Handled;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies styles only, never the owner or the number of tabs, and only for indices present
        /// in both lists. With 3 tabs here and 5 in ts, tabs 3 and 4 of ts are ignored. With 5 here
        /// and 3 in ts, tabs 3 and 4 here keep their own styles.
        /// </summary>
        internal void CopyFrom(TabStrip ts)
        {
            if (ts._SheetTabCollection != null)
            {
                for (int i = 0, count = Math.Min(this._SheetTabCollection.Count, ts._SheetTabCollection.Count); i < count; i++)
                {
                    SheetTab st = (SheetTab)this._SheetTabCollection[i];
                    SheetTab ost = (SheetTab)ts._SheetTabCollection[i];
                    st.CopyStyleFrom(ost);
                }
            }
            if (ts._activeSheetTab != null)
                this._activeSheetTab.CopyStyleFrom(ts._activeSheetTab);
            if (ts._defaultSheetTab != null)
                this._defaultSheetTab.CopyStyleFrom(ts._defaultSheetTab);
            // Assigns the fields directly rather than the properties, so this copy triggers no
            // repaint or layout invalidation.
            this._backColor = ts._backColor;
            this._buttonPolicy = ts._buttonPolicy;
            this._editable = ts._editable;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal RalraNo Owner
        {
            get
            {
                return this._owner;
            }
            // Pushes the new owner into both templates and into every per-tab entry, so all
            // SheetTab objects share the strip's owner. Tabs added later by SyncSheetTabs receive
            // the owner from their constructor.
            set
            {
                this._owner = value;
                this._activeSheetTab.Owner = value;
                this._defaultSheetTab.Owner = value;
                if (this._SheetTabCollection != null)
                    foreach (SheetTab tab in this._SheetTabCollection)
                        tab.Owner = value;
            }
        }

        /// <summary>
        /// Indices outside 0..Count-1 are ignored without error. The sheet collection is not
        /// touched.
        /// </summary>
        internal void RemoveSheetTabAt(int remove)
        {
            if (remove <= -1 || this._SheetTabCollection.Count <= remove)
                return;
            this._SheetTabCollection.RemoveAt(remove);
        }

        /// <summary>
        /// Makes the tab count equal to _owner.Sheets.Count by trimming or appending at the end
        /// only, so existing tabs keep their styles at their positions. For example, 5 tabs and 3
        /// sheets removes indices 4 then 3, while 2 tabs and 4 sheets appends two new tabs.
        /// </summary>
        internal void SyncSheetTabs()
        {
            if (this._SheetTabCollection == null)
            {
                this._SheetTabCollection = new ArrayList();
            }

            int tabStripCount = this._SheetTabCollection.Count;
            int sheetCount = this._owner.Sheets.Count;

            if (tabStripCount > sheetCount)
            {
                // Removes from the end downward: i runs from tabStripCount to sheetCount + 1 and
                // removes index i - 1, so every index stays valid as the list shrinks.
                for (int i = tabStripCount; i > sheetCount; i--)
                    this._SheetTabCollection.RemoveAt(i - 1);
            }
            else if (tabStripCount < sheetCount)
            {
                for (int i = 0; i < (sheetCount - tabStripCount); i++)
                {
                    SheetTab st = new SheetTab(this._owner);
                    // A new tab copies the default template's image alignment when it is created.
                    // MiddleLeft is used if no default template exists.
                    st.ImageAlign = this._defaultSheetTab != null ? this._defaultSheetTab.ImageAlign : ContentAlignment.MiddleLeft;
                    this._SheetTabCollection.Add(st);
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            get
            {
                return this._SheetTabCollection.Count;
            }
        }


        /// <summary>
        /// An out-of-range index, or a null list, yields null instead of throwing. Entries are
        /// replaced through SetSheetTab.
        /// </summary>
        public SheetTab this[int index]
        {
            get
            {
                if (this._SheetTabCollection != null && index >= 0 && index < this._SheetTabCollection.Count)
                    return (SheetTab)this._SheetTabCollection[index];
                return null;
            }
        }

        [DefaultValue(typeof(Color), "Control")]
        [FpDescription("TabStrip.BackColor")]
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                // There is no equality check, so assigning the same color still invalidates the
                // owner and forces a repaint.
                _backColor = value;
                if (this._owner != null)
                {
                    this._owner.Invalidate();
                }
            }
        }

        [DefaultValue(false)]
        [FpDescription("TabStrip.Editable")]
        public bool Editable
        {
            get
            {
                return _editable;
            }
            // Only stores the flag; nothing is repainted.
            set
            {
                _editable = value;
            }
        }

        /// <summary>
        /// Read-only reference to the template. Content serialization writes the template's
        /// properties into the existing instance instead of replacing it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("TabStrip.ActiveSheetTab")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SheetTab ActiveSheetTab
        {
            get
            {
                return _activeSheetTab;
            }
        }

        /// <summary>
        /// Delegates to the template's own check, so the designer writes the active template only
        /// when that template reports something worth saving.
        /// </summary>
        internal bool ShouldSerializeActiveSheetTab()
        {
            return this._activeSheetTab.ShouldSerializeSheetTab();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("TabStrip.DefaultSheetTab")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SheetTab DefaultSheetTab
        {
            get
            {
                return _defaultSheetTab;
            }
        }

        internal bool ShouldSerializeDefaultSheetTab()
        {
            return this._defaultSheetTab.ShouldSerializeSheetTab();
        }

        [DefaultValue(TabStripButtonPolicy.Always)]
        [FpDescription("TabStrip.ButtonPolicy")]
        public TabStripButtonPolicy ButtonPolicy
        {
            get
            {
                return _buttonPolicy;
            }
            // Acts only on a real change, and then asks the active view for a layout pass rather
            // than just a repaint.
            set
            {
                if (value != _buttonPolicy)
                {
                    _buttonPolicy = value;
                    if (this._owner != null)
                        this._owner.ActiveView.InvalidateLayout();
                }
            }
        }

        /// <summary>
        /// Returns the size stored for the tab, where -1 means unset. The index is not
        /// range-checked, so an index past the tab list throws from the ArrayList. Example: a tab
        /// with -1 and a default of 80 gives 80, a tab with 60 gives 60, and -1 in both gives -1.
        /// The default applies only when an owner exists and the index is below the sheet count.
        /// </summary>
        internal int GetTabSize(int index)
        {
            SheetTab sti = (SheetTab)this._SheetTabCollection[index];
            int tmpSize = sti.Size;
            if (tmpSize == -1 && this._owner != null && index < this._owner.Sheets.Count)
                if (this._defaultSheetTab.Size != -1)
                    tmpSize = this._defaultSheetTab.Size;
            return tmpSize;
        }

        /// <summary>
        /// Uses the reverse priority from GetTabSize: the active template's size comes first, then
        /// the size of the tab at activeIndex. Example: active -1 with tab 90 gives 90, and active
        /// 70 gives 70 whatever the tab holds.
        /// </summary>
        internal int GetDefaultTabSize(int activeIndex)
        {
            int actSize = this._activeSheetTab.Size;
            if (actSize == -1 && this._owner != null && activeIndex < this._owner.Sheets.Count)
                if (((SheetTab)this._SheetTabCollection[activeIndex]).Size != -1)
                    actSize = ((SheetTab)this._SheetTabCollection[activeIndex]).Size;
            return actSize;
        }

        /// <summary>
        /// The first non-empty color wins. When isActiveTab is set, the tab's hover-style back
        /// color is tried, then the default template's. When isMouseOverTab is set, the tab's
        /// protected-style back color, then the default template's. Next comes the tab's BackColor.
        /// If still empty and the index names a sheet, the default template's BackColor is used,
        /// then the worksheet's tab color. The active template is not consulted here.
        /// </summary>
        internal Color GetTabBackColor(int index, bool fDrawBackColor, bool isActiveTab = false, bool isMouseOverTab = false)
        {
            Color theBackColor;

            // If the sheets outnumber the tabs, which happens before a sync, an index past the tab
            // list can still pick up the sheet-level fallback below.
            if (index < 0 || index >= this._SheetTabCollection.Count)
            {
                theBackColor = Color.Empty;
            }
            else
            {
                SheetTab st = (SheetTab)this._SheetTabCollection[index];

                // Both flags may be true. This branch returns first, so a hover-style color beats
                // a protected-style one.
                if (isActiveTab)
                {
                    if (null != st.ExistingHoverStyle)
                    {
                        if (!st.ExistingHoverStyle.BackColor.IsEmpty)
                        {
                            return st.ExistingHoverStyle.BackColor;
                        }
                    }
                    if (null != _defaultSheetTab.ExistingHoverStyle)
                    {
                        if (!_defaultSheetTab.ExistingHoverStyle.BackColor.IsEmpty)
                        {
                            return _defaultSheetTab.ExistingHoverStyle.BackColor;
                        }
                    }
                }

                if (isMouseOverTab)
                {
                    if (null != st.ExistingProtectedStyle)
                    {
                        if (!st.ExistingProtectedStyle.BackColor.IsEmpty)
                        {
                            return st.ExistingProtectedStyle.BackColor;
                        }
                    }
                    if (null != _defaultSheetTab.ExistingProtectedStyle)
                    {
                        if (!_defaultSheetTab.ExistingProtectedStyle.BackColor.IsEmpty)
                        {
                            return _defaultSheetTab.ExistingProtectedStyle.BackColor;
                        }
                    }
                }

                theBackColor = st.BackColor;
            }

            if (theBackColor.IsEmpty && this._owner != null &&
                0 <= index && index < this._owner.Sheets.Count)
            {
                // A default template color takes precedence over any worksheet tab color, for
                // every sheet.
                if (!_defaultSheetTab.BackColor.IsEmpty)
                {
                    theBackColor = _defaultSheetTab.BackColor;
                }
                else if (this._owner.Sheets[index] != null)
                {
                    GrapeCity.Spreadsheet.Color color = this._owner.Sheets[index].Worksheet.TabColor;
                    // The worksheet's tab color is converted against the owner's workbook only
                    // when it is defined.
                    if (!color.IsNoDefinedColor())
                    {
                        theBackColor = color.ToDrawingColor(this._owner.Workbook);
                    }

                    // With fDrawBackColor false an undefined tab color leaves Empty, so the caller
                    // can tell that nothing was set.
                    if (theBackColor.IsEmpty)
                    {
                        if (fDrawBackColor)
                            return Color.FromArgb(SystemColors.Control.ToArgb());
                    }
                    else
                    {
                        // The same rebuild turns the converted tab color into a plain ARGB Color.
                        theBackColor = Color.FromArgb(theBackColor.ToArgb());
                    }
                }
                else
                {
                    theBackColor = Color.Empty;
                }
            }
            return theBackColor;
        }

        /// <summary>
        /// Follows the same hover-then-protected precedence as GetTabBackColor. After that it takes
        /// the tab's ForeColor, then the default template's. There is no sheet-level lookup. With
        /// fdrawForeColor set, an empty result becomes ControlText, even for an out-of-range index.
        /// </summary>
        internal Color GetTabForeColor(int index, bool fdrawForeColor, bool isActiveTab = false, bool isMouseOverTab = false)
        {
            Color theForeColor;

            if (index < 0 || index >= this._SheetTabCollection.Count)
            {
                theForeColor = Color.Empty;
            }
            else
            {
                SheetTab st = (SheetTab)this._SheetTabCollection[index];

                if (isActiveTab)
                {
                    if (null != st.ExistingHoverStyle)
                    {
                        if (!st.ExistingHoverStyle.ForeColor.IsEmpty)
                        {
                            return st.ExistingHoverStyle.ForeColor;
                        }
                    }
                    
                    //디폴트 탭에서 액티브탭 컬러 가져오기.
                    if (null != _defaultSheetTab.ExistingHoverStyle)
                    {
                        if (!_defaultSheetTab.ExistingHoverStyle.ForeColor.IsEmpty)
                        {
                            return _defaultSheetTab.ExistingHoverStyle.ForeColor;
                        }
                    }
                    
                }

                if (isMouseOverTab)
                {
                    if (null != st.ExistingProtectedStyle)
                    {
                        if (!st.ExistingProtectedStyle.ForeColor.IsEmpty)
                        {
                            return st.ExistingProtectedStyle.ForeColor;
                        }
                    }

                    if (null != _defaultSheetTab.ExistingProtectedStyle)
                    {
                        if (!_defaultSheetTab.ExistingProtectedStyle.ForeColor.IsEmpty)
                        {
                            return _defaultSheetTab.ExistingProtectedStyle.ForeColor;
                        }
                    }

                }

                theForeColor = st.ForeColor;
                if (theForeColor.IsEmpty)
                    theForeColor = _defaultSheetTab.ForeColor;
            }

            // Unlike the back color path, ControlText is returned as is and keeps its system-color
            // identity.
            if (theForeColor.IsEmpty && fdrawForeColor) 
                theForeColor = SystemColors.ControlText;

            return theForeColor;
        }

        /// <summary>
        /// An out-of-range index returns null at once, skipping even the templates. Within each
        /// level, hover for active and protected for mouse-over, the tab is tried first. Then the
        /// active template is tried, only when fGetActive is set, and then the default template.
        /// The last step is the plain images in that same order, so the result is null only if the
        /// default image is null.
        /// </summary>
        internal Image GetTabImage(int index, bool fGetActive = false, bool isActiveTab = false, bool isMouseOverTab = false)
        {
            if (index < 0 || index >= this._SheetTabCollection.Count)
                return null;
            SheetTab st = (SheetTab)this._SheetTabCollection[index];

            if (isActiveTab)
            {
                if (st.ExistingHoverStyle?.Image != null)
                {
                    return st.ExistingHoverStyle.Image;
                }

                if (fGetActive)
                {
                    if (_activeSheetTab.ExistingHoverStyle?.Image != null)
                    {
                        return _activeSheetTab.ExistingHoverStyle.Image;
                    }
                }

                if (_defaultSheetTab.ExistingHoverStyle?.Image != null)
                {
                    return _defaultSheetTab.ExistingHoverStyle.Image;
                }
            }

            if (isMouseOverTab)
            {
                if (st.ExistingProtectedStyle?.Image != null)
                {
                    return st.ExistingProtectedStyle.Image;
                }

                if (fGetActive)
                {
                    if (_activeSheetTab.ExistingProtectedStyle?.Image != null)
                    {
                        return _activeSheetTab.ExistingProtectedStyle.Image;
                    }
                }

                if (_defaultSheetTab.ExistingProtectedStyle?.Image != null)
                {
                    return _defaultSheetTab.ExistingProtectedStyle.Image;
                }
            }

            if (st.Image != null)
                return st.Image;
            else if (fGetActive && _activeSheetTab.Image != null)
                return _activeSheetTab.Image;
            else
                return _defaultSheetTab.Image;
        }

        /// <summary>
        /// Unlike GetTabBackColor, this works for any index, treating an out-of-range index as
        /// having no tab of its own. It also places the active template after the tab at each style
        /// level. When the tab's BackColor is empty, the active template's BackColor is taken next
        /// whatever isActiveTab is, then the default template's, then the worksheet data.
        /// </summary>
        internal Color ResolveTabBackColor(int index, bool isActiveTab = false, bool isMouseOverTab = false)
        {
            SheetTab st = (0 <= index && index < this._SheetTabCollection.Count)
                ? (SheetTab)this._SheetTabCollection[index]
                : null;
            Color theBackColor;

            if (isActiveTab)
            {
                if (null != st?.ExistingHoverStyle)
                {
                    if (!st.ExistingHoverStyle.BackColor.IsEmpty)
                    {
                        return st.ExistingHoverStyle.BackColor;
                    }
                }
                if (null != this._activeSheetTab?.ExistingHoverStyle)
                {
                    if (!this._activeSheetTab.ExistingHoverStyle.BackColor.IsEmpty)
                    {
                        return this._activeSheetTab.ExistingHoverStyle.BackColor;
                    }
                }
                if (null != _defaultSheetTab.ExistingHoverStyle)
                {
                    if (!_defaultSheetTab.ExistingHoverStyle.BackColor.IsEmpty)
                    {
                        return _defaultSheetTab.ExistingHoverStyle.BackColor;
                    }
                }
            }

            if (isMouseOverTab)
            {
                if (null != st?.ExistingProtectedStyle)
                {
                    if (!st.ExistingProtectedStyle.BackColor.IsEmpty)
                    {
                        return st.ExistingProtectedStyle.BackColor;
                    }
                }
                if (null != this._activeSheetTab?.ExistingProtectedStyle)
                {
                    if (!this._activeSheetTab.ExistingProtectedStyle.BackColor.IsEmpty)
                    {
                        return this._activeSheetTab.ExistingProtectedStyle.BackColor;
                    }
                }
                if (null != _defaultSheetTab.ExistingProtectedStyle)
                {
                    if (!_defaultSheetTab.ExistingProtectedStyle.BackColor.IsEmpty)
                    {
                        return _defaultSheetTab.ExistingProtectedStyle.BackColor;
                    }
                }
            }

            theBackColor = (null != st) ? st.BackColor : Color.Empty;
            if (theBackColor.IsEmpty)
            {
                theBackColor = _activeSheetTab.BackColor;
                if (theBackColor.IsEmpty &&
                    this._owner != null &&
                    index < this._owner.Sheets.Count)
                {
                    if (!_defaultSheetTab.BackColor.IsEmpty)
                    {
                        theBackColor = _defaultSheetTab.BackColor;
                    }
                    else if (this._owner.Sheets[index] != null)
                    {
                        GrapeCity.Spreadsheet.Worksheet _sheet = this._owner.Sheets[index].Worksheet;
                        GrapeCity.Spreadsheet.Color color = _sheet.TabColor;
                        GrapeCity.Spreadsheet.Workbook workbook = this._owner.Workbook;

                        // An undefined tab color leads to the sheet's own background instead of a
                        // system color, and only for sheets of the Worksheet type. Any other sheet
                        // type ends as Empty.
                        if (color.IsNoDefinedColor())
                        {
                            if (((GrapeCity.Spreadsheet.ISheet)_sheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
                            {
                                theBackColor = this._owner.Sheets[index].DefaultStyle.BackColor;
                                if (theBackColor.IsEmpty)
                                {
                                    // When the sheet's default style has no back color, the
                                    // composite StyleInfo from the sheet's StyleModel supplies
                                    // one.
                                    StyleInfo info = this._owner.Sheets[index].StyleModel.GetCompositeInfo(-1, -1, -1, null);
                                    theBackColor = info.BackColor;
                                }
                            }
                            else
                            {
                                theBackColor = Color.Empty;
                            }
                        }
                        else
                        {
                            theBackColor = color.ToDrawingColor(workbook);
                        }

                    }
                    else
                    {
                        theBackColor = Color.Empty;
                    }
                }
            }

            return theBackColor;
        }

        /// <summary>
        /// Uses the same order as ResolveTabBackColor: the tab, then the active template, then the
        /// default template, at each style level and for the plain ForeColor. fGetBackColor, true
        /// by default, enables the final ControlText fallback. Otherwise an all-empty chain returns
        /// Empty.
        /// </summary>
        internal Color ResolveTabForeColor(int index, bool fGetBackColor = true, bool isActiveTab = false, bool isMouseOverTab = false)
        {
            SheetTab st = (0 <= index && index < this._SheetTabCollection.Count)
                ? (SheetTab)this._SheetTabCollection[index]
                : null;
            Color theForeColor;

            if (isActiveTab)
            {
                if (null != st?.ExistingHoverStyle)
                {
                    if (!st.ExistingHoverStyle.ForeColor.IsEmpty)
                    {
                        return st.ExistingHoverStyle.ForeColor;
                    }
                }
                if (null != this._activeSheetTab?.ExistingHoverStyle)
                {
                    if (!this._activeSheetTab.ExistingHoverStyle.ForeColor.IsEmpty)
                    {
                        return this._activeSheetTab.ExistingHoverStyle.ForeColor;
                    }
                }
                if (null != _defaultSheetTab.ExistingHoverStyle)
                {
                    if (!_defaultSheetTab.ExistingHoverStyle.ForeColor.IsEmpty)
                    {
                        return _defaultSheetTab.ExistingHoverStyle.ForeColor;
                    }
                }
            }

            if (isMouseOverTab)
            {
                if (null != st?.ExistingProtectedStyle)
                {
                    if (!st.ExistingProtectedStyle.ForeColor.IsEmpty)
                    {
                        return st.ExistingProtectedStyle.ForeColor;
                    }
                }
                if (null != this._activeSheetTab?.ExistingProtectedStyle)
                {
                    if (!this._activeSheetTab.ExistingProtectedStyle.ForeColor.IsEmpty)
                    {
                        return this._activeSheetTab.ExistingProtectedStyle.ForeColor;
                    }
                }
                if (null != _defaultSheetTab.ExistingProtectedStyle)
                {
                    if (!_defaultSheetTab.ExistingProtectedStyle.ForeColor.IsEmpty)
                    {
                        return _defaultSheetTab.ExistingProtectedStyle.ForeColor;
                    }
                }
            }

            theForeColor = (null != st)
                ? st.ForeColor
                : Color.Empty;
            if (theForeColor.IsEmpty)
                theForeColor = this._activeSheetTab.ForeColor;
            if (theForeColor.IsEmpty)
                theForeColor = _defaultSheetTab.ForeColor;
            if (fGetBackColor && theForeColor.IsEmpty)
                theForeColor = SystemColors.ControlText;

            return theForeColor;
        }


        /// <summary>
        /// isSet turns true only when a hover-style font is found through isActiveTab.
        /// Protected-style and plain fonts leave it false. The last fallback is the owner's Font,
        /// used only when the index is below the sheet count and the sheet is non-null. Otherwise
        /// the result is null.
        /// </summary>
        internal Font GetTabFont(int index, bool isActiveTab, bool isMouseOverTab, out bool isSet)
        {
            isSet = false;
            // An out-of-range index returns null with isSet false, without trying the templates.
            if (index < 0 || index >= this._SheetTabCollection.Count)
                return null;
            SheetTab st = (SheetTab)this._SheetTabCollection[index];
            Font font;

            if (isActiveTab)
            {
               

                font = st.ExistingHoverStyle?.Font;
                if (font == null) font = _defaultSheetTab.ExistingHoverStyle?.Font;

                if (font != null)
                {
                    isSet = true;

                    return font;
                }
            }

            if (isMouseOverTab)
            {
               

                font = st.ExistingProtectedStyle?.Font;
                if (font == null) font = _defaultSheetTab.ExistingProtectedStyle?.Font;
                if (font != null)
                {
                    return font;
                }
            }
           

            return st.Font ?? _defaultSheetTab.Font ?? ((_owner != null && index < _owner.Sheets.Count && _owner.Sheets[index] != null) ? _owner.Font : null);
        }

        /// <summary>
        /// Tolerates any index and adds the active template between the tab and the default
        /// template at each level. isSet follows the same rule as in GetTabFont: true only for a
        /// hover-style font found through isActiveTab.
        /// </summary>
        internal Font ResolveTabFont(int index, bool isActiveTab, bool isMouseOverTab, out bool isSet)
        {
            isSet = false;
            SheetTab st = null;
            if (index >= 0 && index < this._SheetTabCollection.Count)
            {
                st = (SheetTab)this._SheetTabCollection[index];
            }

            if (isActiveTab)
            {
                if (st?.ExistingHoverStyle?.Font != null)
                {
                    isSet = true;
                    return st.ExistingHoverStyle.Font;
                }
                if (_activeSheetTab?.ExistingHoverStyle?.Font != null)
                {
                    isSet = true;
                    return _activeSheetTab.ExistingHoverStyle.Font;
                }
                if (_defaultSheetTab?.ExistingHoverStyle?.Font != null)
                {
                    isSet = true;
                    return _defaultSheetTab.ExistingHoverStyle.Font;
                }
            }

            if (isMouseOverTab)
            {
                if (st?.ExistingProtectedStyle?.Font != null)
                {
                    return st.ExistingProtectedStyle.Font;
                }
                if (_activeSheetTab?.ExistingProtectedStyle?.Font != null)
                {
                    return _activeSheetTab.ExistingProtectedStyle.Font;
                }
                if (_defaultSheetTab?.ExistingProtectedStyle?.Font != null)
                {
                    return _defaultSheetTab.ExistingProtectedStyle.Font;
                }
            }

            return st?.Font ?? _activeSheetTab?.Font ?? _defaultSheetTab?.Font ??
                ((_owner != null && index < _owner.Sheets.Count && _owner.Sheets[index] != null) ? _owner.Font : null);
        }

        
        /// <summary>
        /// Writes the scalar settings, then both templates, then one SheetTab element per list
        /// entry in index order. Deserialize rebuilds the tab list from that order. Editable is
        /// written with bool.ToString, which gives "True" or "False".
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter xtw)
        {
            Serializer.SerializeColor(_backColor, "BackColor", xtw);
            xtw.WriteElementString("Editable", this.Editable.ToString());
            Serializer.SerializeEnum(ButtonPolicy, "ButtonPolicy", xtw);
            xtw.WriteStartElement("ActiveSheetTab");
            ((ISerializeSupport)this.ActiveSheetTab).Serialize(xtw);
            xtw.WriteEndElement();
            xtw.WriteStartElement("DefaultSheetTab");
            ((ISerializeSupport)this.DefaultSheetTab).Serialize(xtw);
            xtw.WriteEndElement();
            xtw.WriteStartElement("Items");
            for (int i = 0; i < this._SheetTabCollection.Count; i++)
            {
                xtw.WriteStartElement("SheetTab");
                ((ISerializeSupport)this._SheetTabCollection[i]).Serialize(xtw);
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();
            return true;
        }

        /// <summary>
        /// A streaming state machine. Flags record which simple element is open, so the next Text
        /// node can be applied to it. Whole subtrees for the templates and the tabs are handed to
        /// the nested objects. Unknown elements are skipped.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader xnr)
        {

            // When false, the next loop pass handles the reader's current node without calling
            // Read first.
            bool tester=true;
            bool bEditable = false;
            bool bBackColor = false;
            bool bButtonPolicy = false;
            bool bInItems = false;

            while (true)
            {

                if (tester == true)
                {
                    if (xnr.Read() == false)
                        break;
                }
                else tester = true;

                switch (xnr.NodeType)
                {
                    case XmlNodeType.Element:

                        if (xnr.Name.Equals("Editable"))
                            bEditable = true;
                        else
                            if (xnr.Name.Equals("BackColor"))
                            bBackColor = true;
                        else
                            if (xnr.Name.Equals("ButtonPolicy"))
                            bButtonPolicy = true;
                        else
                            if (xnr.Name.Equals("ActiveSheetTab"))
                        {
                            ((ISerializeSupport)this.ActiveSheetTab).Deserialize(Serializer.ExtractNode(xnr));
                            // Skipping the next Read keeps the node the reader rests on after the
                            // hand-off from being passed over.
                            tester = false;
                        }
                        else
                            if (xnr.Name.Equals("DefaultSheetTab"))
                        {
                            ((ISerializeSupport)this.DefaultSheetTab).Deserialize(Serializer.ExtractNode(xnr));
                            tester = false;
                        }
                        else
                                if (xnr.Name.Equals("Items"))
                        {
                            bInItems = true;
                            // Existing tabs are discarded. The tab count comes from the XML, not
                            // from the sheets, so a sync may still be needed.
                            this._SheetTabCollection.Clear();
                        }
                        else
                            if (bInItems == true)
                        {
                            if (xnr.Name.Equals("SheetTab"))
                            {
                                // Created without an owner; a later Owner assignment or a sync
                                // will supply one.
                                SheetTab newSheetTab = new SheetTab();
                                ((ISerializeSupport)newSheetTab).Deserialize(Serializer.ExtractNode(xnr));
                                this._SheetTabCollection.Add(newSheetTab);
                                tester = false;
                            }

                        }

                        break;
                    case XmlNodeType.Text:
                        // Lower-casing is needed because XmlConvert.ToBoolean accepts only "true",
                        // "false", "1" or "0", while Serialize writes "True" or "False".
                        if (bEditable == true)
                            this.Editable = XmlConvert.ToBoolean(xnr.Value.ToLower(CultureInfo.InvariantCulture));
                        else
                            if (bBackColor == true)
                            this.BackColor = Serializer.DeserializeColorValue(xnr.Value);
                        else
                            if (bButtonPolicy == true)
                            this.ButtonPolicy = (TabStripButtonPolicy)Serializer.DeserializeEnumValue(xnr.Value, typeof(TabStripButtonPolicy));
                        break;

                    case XmlNodeType.EndElement:
                        // Each flag is cleared only by its own closing tag, so later Text nodes
                        // are not applied to a closed element.
                        if ((bEditable==true)&&(xnr.Name.Equals("Editable")))
                        {
                            bEditable=false;
                            
                        }
                        else
                            if ((bBackColor==true)&&(xnr.Name.Equals("BackColor")))
                        {
                            bBackColor=false;
                        }
                        else
                         if ((bButtonPolicy==true)&&(xnr.Name.Equals("ButtonPolicy")))
                        {
                            bButtonPolicy=false;
                        }
                        else
                        if (bInItems == true)
                        {
                            // Leaving Items stops treating child elements as tabs. Elements inside
                            // Items other than SheetTab are ignored.
                            if (xnr.Name.Equals("Items"))
                                bInItems = false;
                        }

                        break;

                }//switch


            }

            
            // Returns true in every case; there is no failure path in this loop.
            return true;
        }

        /// <summary>
        /// Replaces the entry in place without setting its owner. A row outside the list throws
        /// from the ArrayList.
        /// </summary>
        internal void SetSheetTab(SheetTab sheetTab, int row)
        {
            this._SheetTabCollection[row] = sheetTab;
        }
    }

    /// <summary>
    /// Handled, inherited from HandledEventArgs, starts false. RaiseButtonClick reads it back after
    /// the handlers run.
    /// </summary>
    public class TabStripButtonClickEventArgs : HandledEventArgs
    {
        private TabStripButton _button;

        internal TabStripButtonClickEventArgs(TabStripButton button)
        {
            Button = button;
        }

        public TabStripButton Button
        {
            get
            {
                return this._button;
            }
            private set
            {
                this._button = value;
            }
        }
    }

}

/// <summary>
/// Pairs a strip button with the rectangle used to hit-test it. Every constructor leaves MouseOver
/// true.
/// </summary>
internal class TabButtonHitArea
{
    /// <summary>
    /// The zero-size rectangle contains no point, since x &lt; x + 0 is false, so the area cannot
    /// be hit until SetRect runs.
    /// </summary>
    public TabButtonHitArea(FarPoint.Win.Spread.TabStripButton button)
        : this(button, 0, 0, 0, 0)
    {
    }

    /// <summary>
    /// No button is attached, so FarPointButton returns null and FindButtonRingOfTheSameButton can
    /// match this area only for a null button.
    /// </summary>
    public TabButtonHitArea()
    {
        this.MouseOver = true;
    }

    public TabButtonHitArea(FarPoint.Win.Spread.TabStripButton button, int x, int y, int width, int height)
    {
        this._button = button;
        this._rectX = x;
        this._rectY = y;
        this._rectWidth = width;
        this._rectHeight = height;
        this.MouseOver = true;
    }

    public FarPoint.Win.Spread.TabStripButton FarPointButton
    {
        get
        {
            return this._button;
        }
    }

    /// <summary>
    /// Moves the area in place, so lists already holding this object see the new rectangle.
    /// </summary>
    public void SetRect(int x, int y, int width, int height)
    {
        this._rectX = x;
        this._rectY = y;
        this._rectWidth = width;
        this._rectHeight = height;
    }

    public int RectX
    {
        get
        {
            return this._rectX;
        }
    }
    
    public int RectY
    {
        get
        {
            return this._rectY;
        }
    }

    public int RectWidth
    {
        get
        {
            return this._rectWidth;
        }
    }

    public int RectHeight
    {
        get
        {
            return this._rectHeight;
        }
    }

    /// <summary>
    /// Uses half-open bounds. With x = 10 and width 20, points 10 through 29 are inside and 30 is
    /// not, so adjacent areas never share a point.
    /// </summary>
    public bool IsInside(int x, int y)
    {
        return ((this._rectX <= x) && (x < (this._rectX + this._rectWidth))) && ((this._rectY <= y) && (y < (this._rectY + this._rectHeight)));
    }

    /// <summary>
    /// A zero width or height never intersects, and edges that only touch do not count. An area
    /// starting at 10 and a rect ending at 10 give false.
    /// </summary>
    public bool IsIntersect(Rectangle rect)
    {
        return (((this._rectWidth > 0) && (this._rectHeight > 0)) &&
            ((this._rectX < (rect.X + rect.Width)) && (rect.X < (this.RectX + this.RectWidth)))) &&
            ((this._rectY < (rect.Y + rect.Height)) && (rect.Y < (this._rectY + this._rectHeight)));
    }

    public bool MouseOver
    {
        get { return _fMouseOver; }
        set { _fMouseOver = value; }
    }

    private FarPoint.Win.Spread.TabStripButton _button;
    private int _rectX;
    private int _rectY;
    private int _rectWidth;
    private int _rectHeight;
    private bool _fMouseOver;
}
/// <summary>
/// Records where one sheet's tab sits and which sheet it shows. Static helpers place a small
/// indicator box inside a tab.
/// </summary>
internal class TabLayoutBounds
{
	/// <summary>
	/// Shared static settings used by both indicator helpers. The reserved strip is 10 + 2 * 2 = 14
	/// pixels.
	/// </summary>
	internal static int IndicatorMargin = 2;
	internal static Size IndicatorSize = new Size(10, 10);

	public TabLayoutBounds(int sheetIndex, int x, int y, int width, int height)
	{
		this._sheetIndex = sheetIndex;
		this._x = x;
		this._y = y;
		this._width = width;
		this._height = height;
	}

	public int SheetIndex
	{
		get
		{
			return this._sheetIndex;
		}
	}

	public int X
	{
		get
		{
			return this._x;
		}
	}

	public int Y
	{
		get
		{
			return this._y;
		}
	}

	public int Width
	{
		get
		{
			return this._width;
		}
	}

	public int Height
	{
		get
		{
			return this._height;
		}
	}

	/// <summary>
	/// Uses the same half-open test as TabButtonHitArea.IsInside.
	/// </summary>
	public bool IsInside(int x, int y)
	{
		return ((this._x <= x) && (x < (this._x + this._width))) && ((this._y <= y) && (y < (this._y + this._height)));
	}

	public bool IsIntersect(Rectangle rect)
	{
		return (((this._width > 0) && (this._height > 0)) &&
			((this._x < (rect.X + rect.Width)) && (rect.X < (this.X + this.Width)))) &&
			((this._y < (rect.Y + rect.Height)) && (rect.Y < (this._y + this._height)));
	}

	/// <summary>
	/// Reserves 14 pixels on each edge that the alignment names. TopLeft gives Top = Left = 14, and
	/// MiddleCenter falls through every case and gives all zeros. Only IndicatorSize.Width is used,
	/// for both directions.
	/// </summary>
	internal static Padding GetIndicatorPadding(ContentAlignment alignment)
	{
		int num = IndicatorSize.Width + (IndicatorMargin * 2);
		Padding padding = new Padding(0);
		switch (alignment)
		{
			case ContentAlignment.TopLeft:
			{
				padding.Top = padding.Left = num;
				break;
			}
			case ContentAlignment.TopCenter:
			{
				padding.Top = num;
				break;
			}
			case ContentAlignment.TopRight:
			{
				padding.Top = padding.Right = num;
				break;
			}
			case ContentAlignment.MiddleLeft:
			{
				padding.Left = num;
				break;
			}
			case ContentAlignment.MiddleRight:
			{
				padding.Right = num;
				break;
			}
			case ContentAlignment.BottomLeft:
			{
				padding.Bottom = padding.Left = num;
				break;
			}
			case ContentAlignment.BottomCenter:
			{
				padding.Bottom = num;
				break;
			}
			case ContentAlignment.BottomRight:
			{
				padding.Bottom = padding.Right = num;
				break;
			}
		}
		return padding;
	}

	/// <summary>
	/// Builds a box of side min(dimension, 14) at the aligned corner or edge, then shrinks it by
	/// the margin on every side. Example: bounds (0,0,100,20) with TopRight give (86,0,14,14),
	/// which becomes (88,2,10,10). A tab only 8 high gives a box 8 high that shrinks to 4.
	/// </summary>
	internal static RectangleF GetIndicatorBounds(ContentAlignment alignment, RectangleF bounds)
	{
		int num = IndicatorSize.Width + (IndicatorMargin * 2);
		if (alignment == ContentAlignment.MiddleCenter)
		{
			// MiddleCenter has no indicator, which matches the zero padding GetIndicatorPadding
			// returns for it.
			return RectangleF.Empty;
		}
		FarPoint.Win.VerticalAlignment verticalAlignment = FarPoint.Win.Spread.AlignmentHelper.GetVerticalAlignment(alignment);
		FarPoint.Win.HorizontalAlignment horizontalAlignment = FarPoint.Win.Spread.AlignmentHelper.GetHorizontalAlignment(alignment);
		float width = Math.Min(bounds.Width, num);
		float height = Math.Min(bounds.Height, num);
		float x = 0f;
		switch (horizontalAlignment)
		{
			case FarPoint.Win.HorizontalAlignment.Left:
			{
				x = bounds.X;
				break;
			}
			case FarPoint.Win.HorizontalAlignment.Right:
			{
				x = bounds.Right - width;
				break;
			}
			default:
			{
				x = bounds.X + ((bounds.Width - width) / 2f);
				break;
			}
		}
		float y = 0f;
		switch (verticalAlignment)
		{
			case FarPoint.Win.VerticalAlignment.Top:
			{
				y = bounds.Y;
				break;
			}
			case FarPoint.Win.VerticalAlignment.Bottom:
			{
				y = bounds.Bottom - height;
				break;
			}
			default:
			{
				y = bounds.Y + ((bounds.Height - height) / 2f);
				break;
			}
		}
		RectangleF rect = new RectangleF(x, y, width, height);
		rect.Inflate(-IndicatorMargin, -IndicatorMargin);
		return rect;
	}

	private int _sheetIndex;
	private int _x;
	private int _y;
	private int _width;
	private int _height;

	/// <summary>
	/// Defaults to true. Neither IsInside nor IsIntersect reads it.
	/// </summary>
	public bool Visible = true;
}

/// <summary>
/// Collects the tab rectangles in AddBarRect order and the button hit areas in AddButtonRect order.
/// It answers lookups by point, by sheet index or by button. IsItemSizeValid is only stored here
/// and is never set by this class.
/// </summary>
internal class TabLayoutMap
{
	private bool _fItemSizeValid;
	private List<TabLayoutBounds> _sheetRectList = new List<TabLayoutBounds>();
	private List<TabButtonHitArea> _buttonRectList = new List<TabButtonHitArea>();

	public TabLayoutMap()
	{
	}

	public bool IsItemSizeValid
	{
		get
		{
			return this._fItemSizeValid;
		}
		set
		{
			this._fItemSizeValid= value;
		}
	}

	public void AddButtonRect(TabButtonHitArea value)
	{
		this._buttonRectList.Add(value);
	}

	/// <summary>
	/// Returns the live list, so a caller's changes alter the map.
	/// </summary>
	public List<TabButtonHitArea> GetButtonRectList()
	{
		return this._buttonRectList;
	}

	public void AddBarRect(int sheetIndex, int x, int y, int width, int height)
	{
		this._sheetRectList.Add(new TabLayoutBounds(sheetIndex, x, y, width, height));
	}

	/// <summary>
	/// Returns the first hit area, in insertion order, whose button equals the argument, or null if
	/// none does.
	/// </summary>
	public TabButtonHitArea FindButtonRingOfTheSameButton(FarPoint.Win.Spread.TabStripButton button)
	{
		if (this._buttonRectList != null)
		{
			foreach (TabButtonHitArea value in this._buttonRectList)
			{
				if (value.FarPointButton == button)
				{
					return value;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Indexes the list directly, so an out-of-range index throws.
	/// </summary>
	internal TabButtonHitArea GetButtonRect(int idx)
	{
		return _buttonRectList[idx];
	}

	public TabLayoutBounds GetBarRing(int index)
	{
		return this._sheetRectList[index];
	}

	public int CountOfBars
	{
		get
		{
			return this._sheetRectList.Count;
		}
	}

	/// <summary>
	/// When areas overlap, the earliest added one that contains the point wins.
	/// </summary>
	public TabButtonHitArea FindButtonRing(int x, int y)
	{
		if (this._buttonRectList != null)
		{
			foreach (TabButtonHitArea value in this._buttonRectList)
			{
				if (value.IsInside(x, y))
				{
					return value;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Scans every tab in order, and a later match overrides an earlier one. When the point is in
	/// tab i and also in tab i+1, the lower half of tab i selects i+1. Example: a tab at Y 0 with
	/// height 20 gives i+1 for y = 15, but i for y = 5.
	/// </summary>
	public TabLayoutBounds FindBarRing(int x, int y)
	{
		int num = -1;
		for (int i = 0; i < this._sheetRectList.Count; i++)
		{
			TabLayoutBounds value = this._sheetRectList[i];
			if (value.IsInside(x, y))
			{
				if (i < (this._sheetRectList.Count - 1))
				{
					if (this._sheetRectList[i + 1].IsInside(x, y) && (y > (value.Y + (value.Height / 2))))
					{
						num = i + 1;
					}
					else
					{
						num = i;
						// On the second-to-last tab, the last Height/2 pixels of its width give no
						// match. Example: X 0, width 50, height 20 gives null for x = 41..49,
						// unless the last tab also contains the point and takes it on the next
						// iteration.
						if ((i == (this._sheetRectList.Count - 2)) && ((((value.X + value.Width) - (value.Height / 2)) < x)))
						{
							num = -1;
						}
					}
				}
				else
				{
					num = i;
				}
			}
		}
		if (num == -1)
		{
			return null;
		}
		return this._sheetRectList[num];
	}

	/// <summary>
	/// Matches on the stored sheet index rather than on list position, because the list holds only
	/// the tabs that were added. Returns the first match or null.
	/// </summary>
	public TabLayoutBounds FindBarRing(int sheetIndex)
	{
		for (int i = 0; i < this._sheetRectList.Count; i++)
		{
			TabLayoutBounds value = this._sheetRectList[i];
			if (value.SheetIndex == sheetIndex)
			{
				return value;
			}
		}
		return null;
	}
}
/// <summary>
/// An expandable converter for property grids that leaves out the HoverStyle and ProtectedStyle
/// entries when an object is expanded.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class NamedStyleConverter2 : ExpandableObjectConverter
{
	/// <summary>
	/// A null or empty name list returns the collection unchanged. Otherwise it builds a new
	/// collection without descriptors whose Name exactly matches, case-sensitively, one of the
	/// given strings.
	/// </summary>
	private PropertyDescriptorCollection _FilterProperties(PropertyDescriptorCollection pdc, string[] stringArray)
	{
		if (stringArray == null)
		{
			return pdc;
		}
		if (stringArray.Length < 1)
		{
			return pdc;
		}
		ArrayList list = new ArrayList();
		foreach (PropertyDescriptor descriptor in pdc)
		{
			if (Array.IndexOf(stringArray, descriptor.Name) < 0)
			{
				list.Add(descriptor);
			}
		}
		return new PropertyDescriptorCollection(list.ToArray(typeof(PropertyDescriptor)) as PropertyDescriptor[]);
	}

	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
	{
		PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(value, attributes);

		// hide the hover and protected style properties
		ArrayList filterProps = new ArrayList{
			"HoverStyle",
			"ProtectedStyle",
		};
		return this._FilterProperties(descriptors, (filterProps.ToArray(typeof(string)) as string[]));
	}
}
