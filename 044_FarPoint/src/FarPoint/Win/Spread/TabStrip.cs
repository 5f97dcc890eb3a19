/*
 * Holds the per-sheet tab settings of an owner, two shared SheetTab templates (ActiveSheetTab and
 * DefaultSheetTab), and the strip-wide back color, editability and scroll-button policy. Drawing
 * code calls the Get* and Resolve* methods for a tab's size, colors, image and font. Each of those
 * walks a fallback chain from the sheet's own SheetTab, through its hover and protected styles, to
 * the templates, and finally to the owner's sheet or to system defaults. SyncSheetTabs keeps the
 * tab list the same length as the owner's sheet collection, and the Owner setter pushes the owner
 * into every SheetTab held here. Settings round-trip through XML with the ISerializeSupport pair,
 * and ButtonClick lets handlers mark a strip-button click as handled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Collections;
using FarPoint.Win;
using System.Xml.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    //--------------------------------
    //  TabStrip
    //--------------------------------
    /// <summary>
    /// Represents a control that shows TabStripButton.
    /// </summary>
    [
        Serializable,
        ToolboxItem(false),
        FpDescription("Class.TabStrip"),
    ]
    public class TabStrip : ISerializeSupport
    {
        /// <summary>
        /// Excluded from binary serialization, so the owner is not restored that way; the Owner
        /// setter assigns it again along with every held SheetTab.
        /// </summary>
        [NonSerialized]
        private RalraNo _owner;
        /// <summary>
        /// One SheetTab per sheet, matched by position. It is also excluded from binary
        /// serialization, so it can come back null; SyncSheetTabs replaces a null list with an
        /// empty one.
        /// </summary>
        [NonSerialized()]
        private System.Collections.ArrayList _array;
        private Color _color = SystemColors.Control;
        private bool _bEditable;
        /// <summary>
        /// Templates consulted when a sheet's own tab leaves a value unset. The field initializers
        /// give the parameterless constructor non-null templates that have no owner.
        /// </summary>
        private SheetTab _activeTab = new SheetTab();
        private SheetTab _defaultTab = new SheetTab();
        private TabStripButtonPolicy _policyButton;

        private EventHandler<TabStripButtonClickEventArgs> _buttonClick;

        /// <summary>
        /// Leaves one ownerless tab, the Control back color, and the button policy at its enum
        /// type's default value, while Initialize sets Always.
        /// </summary>
        public TabStrip()
        {
            this._array = new ArrayList();
            this._array.Add(new SheetTab());
        }

        /// <summary>
        /// Initialize seeds a single owned tab; SyncSheetTabs later grows or trims the list to the
        /// owner's sheet count.
        /// </summary>
        public TabStrip(RalraNo owner)
        {
            this._owner = owner;
            Initialize();
        }

        /// <summary>
        /// Occurs when the client-area of the TabStripButton is clicked.
        /// </summary>
        [FpDescription("TabStrip.ButtonClick")]
        public event EventHandler<TabStripButtonClickEventArgs> ButtonClick
        {
            // Lock-free subscribe: it reads the current delegate, builds the combined one, and
            // publishes it only if the field still holds what was read. If another thread changed
            // the field in between, the loop retries with the new value, so no concurrent
            // subscription is lost.
            add
            {
                EventHandler<TabStripButtonClickEventArgs> handler;
                EventHandler<TabStripButtonClickEventArgs> prev;
                do
                {
                    prev = _buttonClick;
                    handler = (EventHandler<TabStripButtonClickEventArgs>)Delegate.Combine(prev, value);
                }
                while (prev != System.Threading.Interlocked.CompareExchange(ref _buttonClick, handler, prev));
            }
            // Same retry loop for unsubscribe. Delegate.Remove returns the list unchanged when the
            // handler is not in it.
            remove
            {
                EventHandler<TabStripButtonClickEventArgs> handler;
                EventHandler<TabStripButtonClickEventArgs> prev;
                do
                {
                    prev = _buttonClick;
                    handler = (EventHandler<TabStripButtonClickEventArgs>)Delegate.Remove(prev, value);
                }
                while (prev != System.Threading.Interlocked.CompareExchange(ref _buttonClick, handler, prev));
            }
        }

        /// <summary>
        /// Returns the Handled flag a handler set on the shared event args. With no subscribers it
        /// returns false, the same result as an unhandled click.
        /// </summary>
        internal bool RaiseButtonClick(TabStripButton button)
        {
            if (_buttonClick != null)
            {
                TabStripButtonClickEventArgs e = new TabStripButtonClickEventArgs(button);
                _buttonClick(this, e);

                return e.Handled;
            }
            return false;
        }

        /// <summary>
        /// Resets every strip-wide setting to its default. It replaces the tab list with one owned
        /// tab and both templates with fresh owned ones, so SheetTab references handed out earlier
        /// are no longer part of this strip.
        /// </summary>
        internal void Initialize()
        {
            this._color = SystemColors.Control;
            this._bEditable = false;
            this._policyButton = TabStripButtonPolicy.Always;
            this._array = new ArrayList();
            this._array.Add(new SheetTab(_owner));
            this._activeTab = new SheetTab();
            this._defaultTab = new SheetTab();
            _activeTab.Owner = _owner;
            _defaultTab.Owner = _owner;
        }
        /// <summary>
        /// TabStripの設定をコピーする
        /// </summary>
        /// <param name="t">コピー元の TabStrip</param>
        internal void CopyFrom(TabStrip t)
        {
            // Copies into the existing SheetTab objects instead of replacing them, which keeps
            // this strip's owner references and its tab count. Only the first min(this, t) tabs
            // are copied: with 3 tabs here and 5 in t, tabs 0-2 are copied and t's tabs 3-4 are
            // ignored; with 5 here and 3 in t, tabs 3-4 here are left as they were. The owner and
            // event handlers are not copied.
            if (t._array != null)
            {
                for (int i = 0, count = Math.Min(this._array.Count, t._array.Count); i < count; i++)
                {
                    ((SheetTab)this._array[i]).CopyFrom((SheetTab)t._array[i]);
                }
            }
            if (t._activeTab != null)
            {
                _activeTab.CopyFrom(t._activeTab);
            }
            if (t._defaultTab != null)
            {
                _defaultTab.CopyFrom(t._defaultTab);
            }
            this._color = t._color;
            this._policyButton = t._policyButton;
            this._bEditable = t._bEditable;
        }

        /// <summary>
        /// Get and set the value for the RalraNo.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal RalraNo Owner
        {
            get
            {
                return this._owner;
            }
            // Pushes the owner into both templates and each listed tab. Tabs that Deserialize or
            // SetSheetTab add later get no owner until this setter runs again.
            set
            {
                this._owner = value;
                _activeTab.Owner = value;
                _defaultTab.Owner = value;
                foreach (SheetTab tab in this._array)
                {
                    tab.Owner = value;
                }
            }
        }

        /// <summary>
        /// Delete the SheetTab control.
        /// </summary>
        /// <param name="index">The index of the SheetTab control in the ArrayList</param>
        internal void RemoveSheetTab(int index)
        {
            // An index outside the list, negative included, is ignored without error. After a
            // removal, later tabs shift down one position, so tab i+1 becomes tab i.
            if (index > -1)
            {
                if (this._array.Count > index)
                {
                    this._array.RemoveAt(index);
                }
            }

        }

        /// <summary>
        /// Makes the tab count equal the owner's sheet count by trimming or appending only at the
        /// end, so existing tabs keep their positions. It reads _owner.Sheets directly, so an owner
        /// must already be set.
        /// </summary>
        internal void SyncSheetTabs()
        {
            if (_array == null)
            {
                _array = new ArrayList();
            }
            int tabCount = _array.Count;
            int sheetCount = _owner.Sheets.Count;
            if (tabCount > sheetCount)
            {
                // Removes from the end: with 5 tabs and 3 sheets, i runs 5 then 4 and removes
                // indexes 4 and 3.
                for (int i = tabCount; i > sheetCount; i--)
                {
                    _array.RemoveAt(i - 1);
                }
            }
            else if (tabCount < sheetCount)
            {
                // Appends sheetCount - tabCount owned tabs; 2 tabs and 4 sheets adds two. Each new
                // tab copies DefaultSheetTab's ImageAlign, with MiddleLeft used when there is no
                // template.
                for (int i = 0; i < sheetCount - tabCount; i++)
                {
                    SheetTab t = new SheetTab(_owner);
                    t.ImageAlign = (_defaultTab != null) ? _defaultTab.ImageAlign : ContentAlignment.MiddleLeft;
                    _array.Add(t); 
                }
            }
        }

        /// <summary>
        /// Get the number of SheetTabs in the TabStrip control. This is read-only.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            get
            {
                return _array.Count;
            }
        }

        /// <summary>
        /// Get SheetTab from the ArrayList.
        /// </summary>
        /// <param name="index">
        /// The index of the SheetTab in the ArrayList.
        /// </param>
        public SheetTab this[int index]
        {
            get
            {
                // Returns null, rather than throwing, for a missing list or an out-of-range index,
                // so callers must check the result.
                if (_array != null)
                {
                    if (index >= 0 && index < _array.Count)
                    {
                        return (SheetTab)this._array[index];
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// The background color of the SheetTab.
        /// </summary>
        /// <value>The background color of the SheetTab.</value>
        [
            DefaultValue(typeof(Color), "Control"),
            FpDescription("TabStrip.BackColor"),
        ]
        public Color BackColor
        {
            get
            {
                return this._color;
            }
            set
            {
                // A change repaints through the owner when one is set; without an owner the value
                // is only stored.
                this._color = value;
                if (_owner != null)
                    _owner.Invalidate();
            }
        }

        /// <summary>
        /// Sets whether users can edit the name of the sheet tab.
        /// </summary>
        /// <value>true if users can edit the name of the SheetTab; otherwise, false.</value>
        [
            FpDescription("TabStrip.Editable"),
            DefaultValue(false),
        ]
        public bool Editable
        {
            get
            {
                return this._bEditable;
            }
            set
            {
                // Only stored; no repaint or cache clear follows.
                this._bEditable = value;
            }
        }

        /// <summary>
        /// Get SheetTab information for the activated worksheet.
        /// </summary>
        /// <value>SheetTab information for the activated worksheet.</value>
        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            FpDescription("TabStrip.ActiveSheetTab"),
            TypeConverter(typeof(ExpandableObjectConverter)),
        ]
        public SheetTab ActiveSheetTab
        {
            get
            {
                return this._activeTab;
            }
        }

        /// <summary>
        /// シリアライズの際に ActiveSheetTab の設定を書き込むかを返します。
        /// </summary>
        internal bool ShouldSerializeActiveSheetTab()
        {
            // Follows the designer's ShouldSerialize<Property> naming, so the template is written
            // only when its own ShouldSerializeSheetTab says so.
            return this._activeTab.ShouldSerializeSheetTab();
        }

        /// <summary>
        /// Get SheetTab information for an inactivated worksheet.
        /// </summary>
        /// <value>SheetTab information for an inactivated worksheet.</value>
        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            FpDescription("TabStrip.DefaultSheetTab"),
            TypeConverter(typeof(ExpandableObjectConverter)),
        ]
        public SheetTab DefaultSheetTab
        {
            get
            {
                return this._defaultTab;
            }
        }

        /// <summary>
        /// シリアライズの際に DefaultSheetTab の設定を書き込むかを返します。
        /// </summary>
        internal bool ShouldSerializeDefaultSheetTab()
        {
            return this._defaultTab.ShouldSerializeSheetTab();
        }

        /// <summary>
        /// Indicates when the left and right scroll buttons appear in the SheetTab.
        /// </summary>
        /// <value>When the SheetTab is displayed from the TabStripButtonPolicy.</value>
        [
            DefaultValue(TabStripButtonPolicy.Always),
            FpDescription("TabStrip.ButtonPolicy"),
        ]
        public TabStripButtonPolicy ButtonPolicy
        {
            get
            {
                return _policyButton;
            }
            set
            {
                // Clears the active view's cache only when the value actually changes; assigning
                // the same policy does nothing.
                if (_policyButton != value)
                {
                    _policyButton = value;

                    if (_owner != null)
                        _owner.ActiveView.CacheClear();
                }
            }
        }

        /// <summary>
        /// The size of the sheet tab.
        /// </summary>
        /// <param name="index">Sheet index.</param>
        /// <returns>The size of the sheet tab (when size is -1, the size of the DefaultSheetTab).</returns>
        internal int GetTabSize(int index)
        {
            // A size of -1 means unset. The index must lie inside the tab list, because the
            // ArrayList indexer throws otherwise.
            SheetTab tab = (SheetTab)_array[index];
            int width = tab.Size;

            // The template size is used only for indexes that are real sheets. For example, a tab
            // size of -1 with a default of 80 gives 80, and when both are -1 the method returns -1
            // for the caller to handle.
            if (width == -1 && _owner != null && index < _owner.Sheets.Count && DefaultSheetTab.Size != -1)
                width = DefaultSheetTab.Size;
            return width;
        }

        /// <summary>
        /// The size of the active sheet tab.
        /// </summary>
        /// <param name="activeIndex">Activesheet index .</param>
        /// <returns>When the ActiveSheetTab.Size is -1, the size of the sheet's own SheetTab will be returned.</returns>
        internal int GetActiveTabSize(int activeIndex)
        {
            // Reverses the priority of GetTabSize: a set ActiveSheetTab.Size applies to whichever
            // sheet is active. With Active 120 and tab 90 the result is 120; with Active -1 and
            // tab 90 it is 90; with both -1 it is -1. The && order indexes _array only after the
            // sheet-count check passes.
            int width = ActiveSheetTab.Size;
            if (width == -1 && _owner != null && activeIndex < _owner.Sheets.Count && ((SheetTab)_array[activeIndex]).Size != -1)
                width = ((SheetTab)_array[activeIndex]).Size;
            return width;
        }

        /// <summary>
        /// Get the value to determine the active sheet BackColor.
        /// </summary>
        /// <param name="index">Sheet Index.</param>
        /// <param name="active">Activesheet True to returns the value if; otherwise, false.</param>
        /// <returns>The value to determine the active sheet BackColor.</returns>
        internal Color GetTabBackColor(int index, bool active, bool bHover = false, bool isProtect = false)
        {
            Color color;

            // An index outside the tab list gives Empty here, but the owner fallback below can
            // still fill it when the index is a valid sheet index.
            if (index < 0 || index >= _array.Count)
            {
                color = System.Drawing.Color.Empty;
            }
            else
            {
                SheetTab tab = (SheetTab)_array[index];
                // Hover is checked before protected, so a tab that is both hovered and protected
                // shows the hover color when one is set. At each level the sheet's own tab is
                // checked first, then DefaultSheetTab; ActiveSheetTab is not consulted in this
                // method.
                if (bHover)
                {
                    if (tab.RawHoverStyle != null && tab.RawHoverStyle.BackColor != Color.Empty)
                    {
                        return tab.RawHoverStyle.BackColor;
                    }
                    else if (this.DefaultSheetTab.RawHoverStyle != null && this.DefaultSheetTab.RawHoverStyle.BackColor != Color.Empty)
                    {
                        return this.DefaultSheetTab.RawHoverStyle.BackColor;
                    }
                }

                if (isProtect)
                {
                    if (tab.RawProtectedStyle != null && tab.RawProtectedStyle.BackColor != Color.Empty)
                    {
                        return tab.RawProtectedStyle.BackColor;
                    }
                    else if (this.DefaultSheetTab.RawProtectedStyle != null && this.DefaultSheetTab.RawProtectedStyle.BackColor != Color.Empty)
                    {
                        return this.DefaultSheetTab.RawProtectedStyle.BackColor;
                    }
                }

                // An unset tab color is Empty, which sends the lookup on to the owner-level
                // fallback below.
                color = tab.BackColor;
            }

            // Fallback order: DefaultSheetTab.BackColor, then the worksheet's tab color converted
            // through the owner's workbook, then the system Control color, used only for the
            // active tab.
            if (color.IsEmpty && _owner != null && 0 <= index && index < _owner.Sheets.Count)
            {
                if (!DefaultSheetTab.BackColor.IsEmpty)
                {
                    color = DefaultSheetTab.BackColor;
                }
                else if (_owner.Sheets[index] != null)
                {
                    GrapeCity.Spreadsheet.Color tabColor = _owner.Sheets[index].Worksheet.TabColor;
                    // A tab color that is not defined leaves color Empty, so the active check
                    // below decides.
                    color = tabColor.IsNoDefinedColor() ? color : GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(tabColor, _owner.Workbook);
                    if (color.IsEmpty)
                    {
                        if (active)
                        {
                            // An inactive sheet with no color anywhere returns Empty; the active
                            // sheet gets Control rebuilt from its ARGB value.
                            return Color.FromArgb(SystemColors.Control.ToArgb());
                        }
                    }
                    else
                    {
                        // FromArgb(ToArgb()) keeps the same ARGB value but drops the known-color
                        // identity, so callers always get a plain color value from this branch and
                        // from the Control branch above.
                        color = Color.FromArgb(color.ToArgb());
                    }
                }
                else
                {
                    // A null sheet entry gives Empty.
                    color = Color.Empty;
                }
            }
            return color;
        }

        /// <summary>
        /// Get the value to determine the active sheet forecolor.
        /// </summary>
        /// <param name="index">Sheet Index.</param>
        /// <param name="active">Activesheet True to returns the value if; otherwise, false.</param>
        /// <returns>The value to determine the active sheet forecolor. (when ForeColor is Empty, returns the control text color if active is true.)</returns>
        internal Color GetTabForeColor(int index, bool active, bool bHover = false, bool isProtect = false)
        {
            Color foreColor;

            // An index outside the list gives Empty, but an active tab still turns that into
            // ControlText below.
            if (0 > index || index >= _array.Count)
            {
                foreColor = System.Drawing.Color.Empty;
            }
            else
            {
                SheetTab tab = (SheetTab)_array[index];
                if (bHover)
                {
                    if (tab.RawHoverStyle != null && tab.RawHoverStyle.ForeColor != Color.Empty)
                    {
                        return tab.RawHoverStyle.ForeColor;
                    }
                    else if (this.DefaultSheetTab.RawHoverStyle != null && this.DefaultSheetTab.RawHoverStyle.ForeColor != Color.Empty)
                    {
                        return this.DefaultSheetTab.RawHoverStyle.ForeColor;
                    }
                }

                if (isProtect)
                {
                    if (tab.RawProtectedStyle != null && tab.RawProtectedStyle.ForeColor != Color.Empty)
                    {
                        return tab.RawProtectedStyle.ForeColor;
                    }
                    else if (this.DefaultSheetTab.RawProtectedStyle != null && this.DefaultSheetTab.RawProtectedStyle.ForeColor != Color.Empty)
                    {
                        return this.DefaultSheetTab.RawProtectedStyle.ForeColor;
                    }
                }

                // Falls back from the tab to DefaultSheetTab only; unlike the back color, no
                // worksheet or owner lookup is made.
                foreColor = tab.ForeColor;
                if (foreColor.IsEmpty)
                {
                    foreColor = DefaultSheetTab.ForeColor;
                }
            }

            // An unset color becomes ControlText for the active tab, while an inactive tab keeps
            // Empty.
            if (foreColor.IsEmpty & active)
            {
                foreColor = SystemColors.ControlText;
            }
            return foreColor;
        }

        /// <summary>
        /// Get the display image of the SheetTab.
        /// </summary>
        /// <param name="index">Sheet index.</param>
        /// <param name="active">When True to get the value of SheetTab.ActiveSheetTab.Image; otherwise, false.</param>
        /// <returns>The Image object.</returns>
        internal Image GetTabImage(int index, bool active = false, bool bHover = false, bool isProtect = false)
        {
            // For each state the order is the sheet's tab, then ActiveSheetTab (only when active
            // is true), then DefaultSheetTab, with hover checked before protected. The final
            // result can be null when no level has an image.
            if (index < 0 || index >= _array.Count)
            {
                return null;
            }
            SheetTab tab = (SheetTab)_array[index];
            if (bHover)
            {
                if (tab.RawHoverStyle != null && tab.RawHoverStyle.Image != null)
                {
                    return tab.RawHoverStyle.Image;
                }
                if (active)
                {
                    if (ActiveSheetTab.RawHoverStyle != null && ActiveSheetTab.RawHoverStyle.Image != null)
                    {
                        return ActiveSheetTab.RawHoverStyle.Image;
                    }
                }
                if (DefaultSheetTab.RawHoverStyle != null && DefaultSheetTab.RawHoverStyle.Image != null)
                {
                    return DefaultSheetTab.RawHoverStyle.Image;
                }
            }
            if (isProtect)
            {
                if (tab.RawProtectedStyle != null && tab.RawProtectedStyle.Image != null)
                {
                    return tab.RawProtectedStyle.Image;
                }
                if (active)
                {
                    if (ActiveSheetTab.RawProtectedStyle != null && ActiveSheetTab.RawProtectedStyle.Image != null)
                    {
                        return ActiveSheetTab.RawProtectedStyle.Image;
                    }
                }
                if (DefaultSheetTab.RawProtectedStyle != null && DefaultSheetTab.RawProtectedStyle.Image != null)
                {
                    return DefaultSheetTab.RawProtectedStyle.Image;
                }
            }

            // Plain images follow the same order: tab, then ActiveSheetTab for the active sheet,
            // then the template, whose Image may be null.
            if (tab.Image != null)
            {
                return tab.Image;
            }
            if (active && ActiveSheetTab.Image != null)
            {
                return ActiveSheetTab.Image;
            }
            return DefaultSheetTab.Image;
        }

        /// <summary>
        /// Unlike GetTabBackColor, this method accepts an index outside the tab list, leaving tab
        /// null. It always consults ActiveSheetTab between the sheet's tab and DefaultSheetTab at
        /// each level, without an active flag. Results are not rebuilt with FromArgb, and there is
        /// no Control fallback.
        /// </summary>
        internal Color ResolveTabBackColor(int index, bool isHover = false, bool isProtect = false)
        {
            SheetTab tab = (0 <= index && index < _array.Count)
                ? (SheetTab)_array[index] : null;

            if (isHover)
            {
                if (tab?.RawHoverStyle != null && tab.RawHoverStyle.BackColor != Color.Empty)
                {
                    return tab.RawHoverStyle.BackColor;
                }
                else if (ActiveSheetTab.RawHoverStyle != null && ActiveSheetTab.RawHoverStyle.BackColor != Color.Empty)
                {
                    return ActiveSheetTab.RawHoverStyle.BackColor;
                }
                else if (DefaultSheetTab.RawHoverStyle != null && DefaultSheetTab.RawHoverStyle.BackColor != Color.Empty)
                {
                    return DefaultSheetTab.RawHoverStyle.BackColor;
                }
            }

            if (isProtect)
            {
                if (tab?.RawProtectedStyle != null && tab.RawProtectedStyle.BackColor != Color.Empty)
                {
                    return tab.RawProtectedStyle.BackColor;
                }
                else if (ActiveSheetTab.RawProtectedStyle != null && ActiveSheetTab.RawProtectedStyle.BackColor != Color.Empty)
                {
                    return ActiveSheetTab.RawProtectedStyle.BackColor;
                }
                else if (DefaultSheetTab.RawProtectedStyle != null && DefaultSheetTab.RawProtectedStyle.BackColor != Color.Empty)
                {
                    return DefaultSheetTab.RawProtectedStyle.BackColor;
                }
            }

            // With no tab the ?? yields Empty, so the lookup starts from ActiveSheetTab.
            Color color = tab?.BackColor ?? Color.Empty;
            if (color.IsEmpty)
            {
                color = ActiveSheetTab.BackColor;
                // The owner fallback runs only for an index below the sheet count and only when
                // ActiveSheetTab leaves the color unset.
                if (color.IsEmpty && _owner != null && index < _owner.Sheets.Count)
                {
                    if (!DefaultSheetTab.BackColor.IsEmpty)
                    {
                        color = DefaultSheetTab.BackColor;
                    }
                    else if (_owner.Sheets[index] != null)
                    {
                        GrapeCity.Spreadsheet.Worksheet worksheet = _owner.Sheets[index].Worksheet;
                        GrapeCity.Spreadsheet.Color tabColor = worksheet.TabColor;
                        // For an undefined tab color on an ordinary worksheet, it uses the sheet's
                        // DefaultStyle back color and, if that is Empty, the back color of the
                        // StyleModel composite info fetched with (-1, -1, -1, null). Any other
                        // sheet type gives Empty.
                        if (tabColor.IsNoDefinedColor())
                        {
                            if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
                            {
                                color = _owner.Sheets[index].DefaultStyle.BackColor;
                                if (color.IsEmpty)
                                {
                                    StyleInfo resolvedStyleToColor = _owner.Sheets[index].StyleModel.GetCompositeInfo(-1, -1, -1, null);
                                    color = resolvedStyleToColor.BackColor;
                                }
                            }
                            else
                            {
                                color = Color.Empty;
                            }
                        }
                        else
                        {
                            // A defined tab color is converted through the owner's workbook.
                            color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(tabColor, _owner.Workbook);
                        }
                    }
                    else
                    {
                        color = Color.Empty;
                    }
                }
            }

            return color;
        }

        /// <summary>
        /// isActive defaults to true, so callers that omit it get ControlText instead of Empty when
        /// nothing is set.
        /// </summary>
        internal Color ResolveTabForeColor(int index, bool isActive = true, bool isHover = false, bool isProtect = false)
        {
            SheetTab tab = (0 <= index && index < _array.Count)
                ? (SheetTab)_array[index] : null;

            if (isHover)
            {
                if (tab?.RawHoverStyle != null && tab.RawHoverStyle.ForeColor != Color.Empty)
                {
                    return tab.RawHoverStyle.ForeColor;
                }
                else if (ActiveSheetTab.RawHoverStyle != null && ActiveSheetTab.RawHoverStyle.ForeColor != Color.Empty)
                {
                    return ActiveSheetTab.RawHoverStyle.ForeColor;
                }
                else if (DefaultSheetTab.RawHoverStyle != null && DefaultSheetTab.RawHoverStyle.ForeColor != Color.Empty)
                {
                    return DefaultSheetTab.RawHoverStyle.ForeColor;
                }
            }

            if (isProtect)
            {
                if (tab?.RawProtectedStyle != null && tab.RawProtectedStyle.ForeColor != Color.Empty)
                {
                    return tab.RawProtectedStyle.ForeColor;
                }
                else if (ActiveSheetTab.RawProtectedStyle != null && ActiveSheetTab.RawProtectedStyle.ForeColor != Color.Empty)
                {
                    return ActiveSheetTab.RawProtectedStyle.ForeColor;
                }
                else if (DefaultSheetTab.RawProtectedStyle != null && DefaultSheetTab.RawProtectedStyle.ForeColor != Color.Empty)
                {
                    return DefaultSheetTab.RawProtectedStyle.ForeColor;
                }
            }

            // Falls back from the tab to ActiveSheetTab to DefaultSheetTab; no owner or worksheet
            // lookup is made.
            Color color = tab?.ForeColor ?? Color.Empty;
            if (color.IsEmpty)
            {
                color = ActiveSheetTab.ForeColor;
                if (color.IsEmpty)
                {
                    color = DefaultSheetTab.ForeColor;
                }
            }

            if (isActive && color.IsEmpty)
            {
                color = SystemColors.ControlText;
            }
            return color;
        }

        internal Font GetTabFont(int index, bool useHover, bool useProtect, out bool isActiveOrHover)
        {
            // isActiveOrHover is set true only when a hover font is returned; protected and normal
            // fonts leave it false.
            isActiveOrHover = false;
            // An index outside the tab list returns null at once, before any template or owner
            // lookup.
            if (index < 0 || index >= _array.Count)
            {
                return null;
            }
            SheetTab tab = (SheetTab)_array[index];
            if (useHover)
            {
                // Takes the tab's hover font and falls back to the template's hover font;
                // ActiveSheetTab is not consulted here.
                Font font = tab.RawHoverStyle?.Font ?? DefaultSheetTab.RawHoverStyle?.Font;
                if (font != null)
                {
                    isActiveOrHover = true;
                    return font;
                }
            }
            if (useProtect)
            {
                Font font = tab.RawProtectedStyle?.Font ?? DefaultSheetTab.RawProtectedStyle?.Font;
                if (font != null)
                    return font;
            }
            if (tab.Font != null)
                return tab.Font;
            if (DefaultSheetTab.Font != null)
                return DefaultSheetTab.Font;
            // The owner's font is used only for an index that is a sheet with a non-null entry;
            // otherwise the result is null, which callers must handle.
            if (_owner == null || index >= _owner.Sheets.Count || _owner.Sheets[index] == null)
                return null;
            return _owner.Font;
        }

        /// <summary>
        /// Same chain as GetTabFont, but an index outside the tab list still reaches the templates,
        /// and ActiveSheetTab is checked after the tab at each level. isActiveOrHover is set by any
        /// hover match.
        /// </summary>
        internal Font ResolveTabFont(int i, bool useHover, bool useProtect, out bool isActiveOrHover)    
        {
            isActiveOrHover = false;

            SheetTab tab = null;
            if (i >= 0 && i < _array.Count)
                tab = (SheetTab)_array[i];

            if (useHover)
            {
                if (tab?.RawHoverStyle?.Font != null)
                {
                    isActiveOrHover = true;
                    return tab.RawHoverStyle.Font;
                }
                if (ActiveSheetTab.RawHoverStyle?.Font != null)
                {
                    isActiveOrHover = true;
                    return ActiveSheetTab.RawHoverStyle.Font;
                }
                if (DefaultSheetTab.RawHoverStyle?.Font != null)
                {
                    isActiveOrHover = true;
                    return DefaultSheetTab.RawHoverStyle.Font;
                }
            }

            if (useProtect)
            {
                if (tab?.RawProtectedStyle?.Font != null)
                    return tab.RawProtectedStyle.Font;
                if (ActiveSheetTab.RawProtectedStyle?.Font != null)
                    return ActiveSheetTab.RawProtectedStyle.Font;
                if (DefaultSheetTab.RawProtectedStyle?.Font != null)
                    return DefaultSheetTab.RawProtectedStyle.Font;
            }

            if (tab?.Font != null)
                return tab.Font;
            if (ActiveSheetTab.Font != null)
                return ActiveSheetTab.Font;
            if (DefaultSheetTab.Font != null)
                return DefaultSheetTab.Font;
            // Returns null when there is no owner or i is not a sheet.
            if (_owner == null || i >= _owner.Sheets.Count || _owner.Sheets[i] == null)
                return null;
            return _owner.Font;
        }

        #region Serialize 

        /// <summary>
        /// Writes the elements in a fixed order and the tabs in list order under Items, then always
        /// returns true. Editable is written with bool.ToString(), which gives "True" or "False".
        /// </summary>
        bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
        {
            Serializer.SerializeColor(_color, "BackColor", writer);
            writer.WriteElementString("Editable", Editable.ToString());
            Serializer.SerializeEnum(ButtonPolicy, "ButtonPolicy", writer);
            writer.WriteStartElement("ActiveSheetTab"); ((ISerializeSupport)ActiveSheetTab).Serialize(writer); writer.WriteEndElement();
            writer.WriteStartElement("DefaultSheetTab"); ((ISerializeSupport)DefaultSheetTab).Serialize(writer); writer.WriteEndElement();
            writer.WriteStartElement("Items");
            for (int i = 0; i < _array.Count; i++)
            {
                writer.WriteStartElement("SheetTab");
                ((ISerializeSupport)_array[i]).Serialize(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            return true;
        }
        bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
        {
            // b says whether the loop must call Read before the next node: true reads on; false
            // reuses the node the reader is already on.
            bool b = true;
            bool isEdit = false;
            bool isBGColor = false;
            bool isPolicy = false;
            bool isItems = false;

            // Runs until Read reports the end. While b is false the || short-circuits, so no Read
            // happens on that pass.
            while (b == false || reader.Read())
            {
                b = true;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // A scalar element sets a flag so that the next Text node is routed to
                        // that property; the matching end element clears the flag.
                        if (reader.Name.Equals("Editable")) { isEdit = true; }
                        else if (reader.Name.Equals("BackColor")) { isBGColor = true; }
                        else if (reader.Name.Equals("ButtonPolicy")) { isPolicy = true; }
                        else if (reader.Name.Equals("ActiveSheetTab"))
                        {
                            ((ISerializeSupport)_activeTab).Deserialize(Serializer.ExtractNode(reader));
                            // The template parses the extracted subtree. Setting b false makes the
                            // next pass examine the node the reader is now on without calling
                            // Read, so that node is not skipped.
                            b = false;
                        }
                        else if (reader.Name.Equals("DefaultSheetTab"))
                        {
                            ((ISerializeSupport)_defaultTab).Deserialize(Serializer.ExtractNode(reader));
                            b = false;
                        }
                        else if (reader.Name.Equals("Items"))
                        {
                            // Clears the list so the saved tabs replace the current ones. If there
                            // is no Items element, the existing tabs stay as they are.
                            isItems = true;
                            _array.Clear();
                        }
                        else if (isItems)
                        {
                            if (reader.Name.Equals("SheetTab"))
                            {
                                // Each SheetTab element becomes a new ownerless tab, appended in
                                // document order. The list length then equals the number of
                                // SheetTab elements, whatever the sheet count.
                                SheetTab tab = new SheetTab();
                                ((ISerializeSupport)tab).Deserialize(Serializer.ExtractNode(reader));
                                _array.Add(tab);
                                b = false;
                            }
                        }
                        break;
                    case XmlNodeType.Text:
                        // Lowercased because XmlConvert.ToBoolean accepts only "true", "false",
                        // "1" or "0", while Serialize writes "True" or "False".
                        if (isEdit) { Editable = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture)); }
                        else if (isBGColor) { BackColor = Serializer.DeserializeColorValue(reader.Value); }
                        else if (isPolicy) { ButtonPolicy = (TabStripButtonPolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(TabStripButtonPolicy)); }
                        break;
                    case XmlNodeType.EndElement:
                        // Clears the flag set by the matching start element, so later Text nodes
                        // are no longer routed to that property.
                        if ((isEdit) && (reader.Name.Equals("Editable"))) { isEdit = false; }
                        else if ((isBGColor) && (reader.Name.Equals("BackColor"))) { isBGColor = false; }
                        else if ((isPolicy) && (reader.Name.Equals("ButtonPolicy"))) { isPolicy = false; }
                        else if (isItems)
                        {
                            if (reader.Name.Equals("Items"))
                            {
                                isItems = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Replaces the object at index, and the ArrayList indexer throws for an index outside the
        /// list. The new tab's owner is not set here.
        /// </summary>
        internal void SetSheetTab(SheetTab tab, int index)
        {
            this._array[index] = tab;
        }
    }
    #region TabStripButtonClickEventArgs class
    /// <summary>
    /// Provides data for the ButtonClick event.
    /// </summary>
    public class TabStripButtonClickEventArgs : System.ComponentModel.HandledEventArgs
    {
        private TabStripButton _button;

        /// <summary>
        /// Handled starts false from HandledEventArgs; a handler that sets it true makes
        /// RaiseButtonClick return true.
        /// </summary>
        internal TabStripButtonClickEventArgs(TabStripButton button) {
            this.Button = button;
        }

        /// <summary>
        /// Gets the button that was clicked.
        /// </summary>
        public TabStripButton Button { get { return _button; } private set { _button = value; } }
    }
    #endregion

}
