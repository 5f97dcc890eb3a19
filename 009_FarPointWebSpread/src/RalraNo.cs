/*
 * Exposes the settings of a spreadsheet web control, most kept in ViewState under a string key
 * with a fixed fallback when nothing is stored. A control nested under a parent or top spread
 * usually reads many of these settings from that ancestor, and its setters for them are often
 * ignored, so the root control's values govern the whole hierarchy. Sheet-dependent properties go
 * through ActiveSheetView, which resolves the visible active index and then descends to the
 * deepest child view. DesignString saves and loads the NamedStyles collection as XML.
 * RaisePostBackEvent records the posted command id and makes this control the active child of the
 * top spread, after committing the edits of the child that was active before.
 */
using FarPoint.Web.Spread.Design;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Web.UI.WebControls;
using System.Drawing.Design;

namespace FarPoint.Web.Spread
{
    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, Model.ISerializeSupport, Model.ISerializeSettings, Model.ISerializeStyles, Model.ISerializeData, Model.ISerializePresentation, IInternalCommunication
    {
        /// <summary>
        /// Gets the active SheetView from the collection of sheet views defined for this RalraNo control.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public SheetView ActiveSheetView
        {
            // Looks up ActiveSheetViewIndex in Sheets and returns null when there are no sheets or
            // the index is out of range, which includes the -1 the index getter yields when no
            // sheet is visible. The result can be a nested child view rather than an entry of
            // Sheets itself.
            get
            {
                SheetView sheet = null;
                if (Sheets.Count > 0)
                {
                    if (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < Sheets.Count)
                    {
                        sheet = Sheets[ActiveSheetViewIndex];
                    }
                }
                if (sheet != null)
                {
                    // Follows ChildView links until one is null, so a sheet A whose child is B,
                    // whose child is C, returns C.
                    while (sheet.ChildView != null)
                    {
                        sheet = sheet.ChildView;
                    }
                    return sheet;
                }
                return null;
            }
        }

        /// <summary>
        /// Reads the row header width of the active sheet and falls back to 30 when there is none.
        /// The setter does nothing without an active sheet, so a width set before any sheet exists
        /// is lost.
        /// </summary>
        internal int RowHeaderWidth
        {
            get
            {
                if (ActiveSheetView != null)
                {
                    return ActiveSheetView.RowHeader.Width;
                }

                return 30;
            }
            set
            {
                if (ActiveSheetView != null)
                {
                    ActiveSheetView.RowHeader.Width = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the horizontal scrollbar is visible within the FarPoint.Web.Spread control.
        /// </summary>
        [
        FpDescription("RalraNo.HorizontalScrollBarPolicy"),
        Category("Behavior"),
        DefaultValue(ScrollBarPolicy.AsNeeded)
        ]
        public ScrollBarPolicy HorizontalScrollBarPolicy
        {
            // For a child control whose parent's active sheet has any child relations, the
            // scrollbar is forced to Never whatever is stored. Otherwise the stored value is used,
            // or AsNeeded when none is stored. The setter still stores its value in the forced
            // case, and that value takes effect once the parent's active sheet has no child
            // relations.
            get
            {
                if (GetParentSpread() != null)
                {
                    if (GetParentSpread().ActiveSheetView.ChildRelationCount > 0)
                        return ScrollBarPolicy.Never;
                }
                if (ViewState["HScrollBarPolicy"] != null)
                {
                    return (ScrollBarPolicy)ViewState["HScrollBarPolicy"];
                }
                return ScrollBarPolicy.AsNeeded;
            }
            set
            {
                ViewState["HScrollBarPolicy"] = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the vertical scrollbar is visible within the FarPoint.Web.Spread control.
        /// </summary>
        [
        DefaultValue(ScrollBarPolicy.AsNeeded),
        Category("Behavior"),
        FpDescription("RalraNo.VerticalScrollBarPolicy")
        ]
        public ScrollBarPolicy VerticalScrollBarPolicy
        {
            // Same rule as the horizontal policy: Never under a parent whose active sheet has
            // child relations, otherwise the "VScrollBarPolicy" entry, defaulting to AsNeeded.
            get
            {
                if (GetParentSpread() != null)
                {
                    if (GetParentSpread().ActiveSheetView.ChildRelationCount > 0)
                        return ScrollBarPolicy.Never;
                }
                if (ViewState["VScrollBarPolicy"] != null)
                {
                    return (ScrollBarPolicy)ViewState["VScrollBarPolicy"];
                }
                return ScrollBarPolicy.AsNeeded;
            }
            set
            {
                ViewState["VScrollBarPolicy"] = value;
            }
        }
        
        /// <summary>
        /// True when there is no active sheet. Otherwise all three must hold: at least one header
        /// column, the Visible flag, and a positive width. The setter changes only Visible, so
        /// setting true can still read back false when ColumnCount or Width is 0.
        /// </summary>
        internal bool RowHeaderVisible
        {
            get
            {
                if (ActiveSheetView == null)
                    return true;
                return (ActiveSheetView.RowHeader.ColumnCount > 0 && ActiveSheetView.RowHeader.Visible && ActiveSheetView.RowHeader.Width > 0);
            }
            set
            {
                if (ActiveSheetView != null)
                {
                    ActiveSheetView.RowHeader.Visible = value;
                }
            }
        }

        /// <summary>
        /// Same three-way test as the row header, but using the column header's RowCount and
        /// Height. Only the Visible flag is written by the setter.
        /// </summary>
        internal bool ColumnHeaderVisible
        {
            get
            {
                if (ActiveSheetView == null)
                    return true;
                return (ActiveSheetView.ColumnHeader.RowCount > 0 && ActiveSheetView.ColumnHeader.Visible && ActiveSheetView.ColumnHeader.Height > 0);
            }
            set
            {
                if (ActiveSheetView != null)
                {
                    ActiveSheetView.ColumnHeader.Visible = value;
                }
            }
        }

        /// <summary>
        /// Same three-way test applied to the column footer's RowCount, Visible and Height. With no
        /// active sheet it reports true, and the setter then does nothing.
        /// </summary>
        internal bool ColumnFooterVisible
        {
            get
            {
                if (ActiveSheetView == null)
                    return true;
                return (ActiveSheetView.ColumnFooter.RowCount > 0 && ActiveSheetView.ColumnFooter.Visible && ActiveSheetView.ColumnFooter.Height > 0);
            }
            set
            {
                if (ActiveSheetView != null)
                {
                    ActiveSheetView.ColumnFooter.Visible = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether cells on other sheets can be referenced in a sheet's calculations.
        /// </summary>
        [
        FpDescription("RalraNo.EnableCrossSheetReference"),
        Category("Behavior"),
        DefaultValue(true)
        ]
        public bool EnableCrossSheetReference
        {
            // An unset entry counts as true, matching the DefaultValue attribute.
            get
            {
                bool flag = true;
                if (ViewState["EnableCrossSheetReference"] != null)
                {
                    flag = (bool)ViewState["EnableCrossSheetReference"];
                }
                return flag;
            }
            // Reads the previous value, with unset counting as true, before storing the new one,
            // and touches the sheets only when the value actually changes. For example, setting
            // false while nothing is stored compares true with false and unshares every sheet's
            // DataModel. Setting true shares the calculations of the default data model found
            // among the sheets with every sheet; if none is found, ViewState is still updated but
            // nothing is shared.
            set
            {
                bool flag = true;
                if (ViewState["EnableCrossSheetReference"] != null)
                {
                    flag = (bool)ViewState["EnableCrossSheetReference"];
                }
                ViewState["EnableCrossSheetReference"] = value;
                if (flag != value)
                {
                    if (Sheets.Count > 0)
                    {
                        if (value)
                        {
                            Model.DefaultSheetDataModel default2 = FindDefaultSheetDataModel(Sheets);
                            if (default2 != null)
                            {
                                foreach (SheetView view in Sheets)
                                {
                                    ShareCalculations(default2, view.DataModel);
                                }
                            }
                        }
                        else
                        {
                            foreach (SheetView view2 in Sheets)
                            {
                                UnshareCalculations(view2.DataModel);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the use of client-side script should be enabled or disabled.
        /// </summary>
        [
        FpDescription("RalraNo.EnableClientScript"),
        Category("Behavior"),
        DefaultValue(true)
        ]
        public bool EnableClientScript
        {
            // The checks run in a fixed order. A child control returns the top spread's setting.
            // Client script is then forced off when the active sheet renders editors, is ReadOnly,
            // auto-posts back, or IsPrint is set. It is also off for a disabled control. Only
            // after that is the stored value used, defaulting to true. In design mode that value
            // is returned as is; at run time it also needs IsUpperLevel().
            get
            {
                if (GetParentSpread() != null)
                {
                    return GetTopSpread().EnableClientScript;
                }
                if (ActiveSheetView != null)
                {
                    if (ActiveSheetView.RenderEditors || OperationMode == OperationMode.ReadOnly || ActiveSheetView.AutoPostBack || IsPrint)
                    {
                        return false;
                    }
                }
                if (!Enabled)
                {
                    return false;
                }
                bool value = true;
                if (ViewState["EnableClientScript"] != null)
                {
                    value = (bool)ViewState["EnableClientScript"];
                }
                if ((Site != null) && (Site.DesignMode))
                {
                    return value;
                }
                return (value && IsUpperLevel());
            }
            // Stores the value. Turning script off on a control that is not the top spread's
            // active child also clears its active sheet's selection and sets ActiveRow to -1.
            set
            {
                ViewState["EnableClientScript"] = value;
                RalraNo top = GetTopSpread().ActiveChildSpread;
                if (!value && ActiveSheetView != null && this != top)
                {
                    ActiveSheetView.SelectionModel.ClearSelection();
                    ActiveSheetView.ActiveRow = -1;
                }

                // Turning script off is passed down to every non-null entry in childSpreads, each
                // of which repeats this logic for its own children. Turning it on is not passed
                // down.
                if (!value && childSpreads.Count > 0)
                {
                    for (int c = 0; c < childSpreads.Count; c++)
                    {
                        RalraNo tmp = (RalraNo)childSpreads[c];
                        if (tmp != null)
                        {
                            tmp.EnableClientScript = value;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets whether covered cells are rendered.
        /// </summary>
        [
        Browsable(false),
        DefaultValue(false)
        ]
        public bool RenderCoveredCell
        {
            // A child defers to its parent, which recurses up to the root, so only the root's
            // stored value, defaulting to false, takes effect.
            get
            {
                RalraNo parent = GetParentSpread();
                if (parent != null)
                {
                    return parent.RenderCoveredCell;
                }
                if (ViewState["RenderCoveredCell"] != null)
                {
                    return ((bool)ViewState["RenderCoveredCell"]);
                }
                return false;
            }
            set
            {
                ViewState["RenderCoveredCell"] = value;
            }
        }

        /// <summary>
        /// Gets or sets whether style is rendered with CSS (passing most or all style information in the <class> tag) or inline (passing most or all style information in the <style> tag).
        /// </summary>
        [
        Browsable(false),
        DefaultValue(true)
        ]
        public bool RenderCSSClass
        {
            // A child returns its parent's RenderCSSClassInner rather than RenderCSSClass, so the
            // root's design-mode and Page checks apply to it. At the root, print output always
            // uses CSS classes. Otherwise the stored value is used, defaulting to true.
            get
            {
                RalraNo parent = GetParentSpread();
                if (parent != null)
                {
                    return parent.RenderCSSClassInner;
                }
                if (print)
                {
                    return true;
                }
                if (ViewState["RenderCSSClass"] != null)
                {
                    return (bool)ViewState["RenderCSSClass"];
                }
                return true;
            }
            set
            {
                ViewState["RenderCSSClass"] = value;
            }
        }

        /// <summary>
        /// Recurses up to the root. The root returns false in design mode or when the control has
        /// no Page, and otherwise its own RenderCSSClass.
        /// </summary>
        internal bool RenderCSSClassInner
        {
            get
            {
                RalraNo parent = GetParentSpread();
                if (parent != null)
                {
                    return parent.RenderCSSClassInner;
                }
                if ((Site != null) && (Site.DesignMode))
                {
                    return false;
                }
                if (Page == null)
                {
                    return false;
                }
                return RenderCSSClass;
            }
        }

        /// <summary>
        /// Gets or sets whether hierarchical spread expanding and collapsing icons are rendered on the left or right side.
        /// </summary>
        [
        DefaultValue(true),
        Browsable(false)
        ]
        public bool ExpandIconOnRight
        {
            // A child control always reports the top spread's value. Only the root's stored value
            // is read, defaulting to true.
            get
            {
                if (GetParentSpread() != null)
                {
                    return GetTopSpread().ExpandIconOnRight;
                }
                bool value = true;
                if (ViewState["ExpandIconOnRight"] != null)
                {
                    value = (bool)ViewState["ExpandIconOnRight"];
                }
                return value;
            }
            set
            {
                ViewState["ExpandIconOnRight"] = value;
            }
        }
        /// <summary>
        /// Gets or sets whether the use of an clipboard should be enabled or disabled.
        /// </summary>
        [
        Browsable(false),
        DefaultValue(true)
        ]
        public bool UseClipboard
        {
            // A child reads its parent's value, recursively up to the root, and its setter returns
            // without storing anything. The is-bool test treats a missing or non-bool entry as
            // unset, giving true.
            get
            {
                RalraNo parent = GetParentSpread();
                if (parent != null)
                {
                    return parent.UseClipboard;
                }
                if (ViewState["UseClipboard"] is bool)
                {
                    return (bool)ViewState["UseClipboard"];
                }
                return true;
            }
            set
            {
                RalraNo parent = GetParentSpread();
                if (parent != null)
                {
                    return;
                }
                ViewState["UseClipboard"] = value;
            }
        }

        /// <summary>
        /// Gets and sets whether the use of a client-side auto calculation should be enabled or disable.
        /// </summary>
        [
        FpDescription("RalraNo.ClientAutoCalculation"),
        Category("Behavior"),
        DefaultValue(false)
        ]
        public bool ClientAutoCalculation
        {
            // A child always reports false rather than inheriting from its parent, and its setter
            // ignores the value. At the root an unset entry gives false.
            get
            {
                RalraNo parent = GetParentSpread();
                if (parent != null)
                {
                    return false;
                }
                if (ViewState["ClientAutoCalculation"] == null)
                {
                    return false;
                }
                return (bool)ViewState["ClientAutoCalculation"];
            }
            set
            {
                RalraNo parent = GetParentSpread();
                if (parent != null)
                {
                    return;
                }
                ViewState["ClientAutoCalculation"] = value;
            }
        }

        /// <summary>
        /// Gets and sets whether the use of a client-side ajax calling should be enabled or disable.
        /// </summary>
        [
        FpDescription("RalraNo.EnableAjaxCall"),
        Category("Behavior"),
        DefaultValue(true)
        ]
        public bool EnableAjaxCall
        {
            // The getter compares against the top spread, but the setter checks only for a parent.
            // Both mean only the root's stored value matters. Unset gives true.
            get
            {
                RalraNo spd = GetTopSpread();
                if (spd != this)
                {
                    return spd.EnableAjaxCall;
                }
                if (ViewState["EnableAjaxCall"] == null)
                {
                    return true;
                }
                return (bool)ViewState["EnableAjaxCall"];
            }
            set
            {
                RalraNo parent = GetParentSpread();
                if (parent != null)
                {
                    return;
                }
                ViewState["EnableAjaxCall"] = value;
            }
        }

        /// <summary>
        /// Gets whether or not you can enter a formula instead of a number or text in a cell.
        /// </summary>
        private bool AllowUserFormulas
        {
            // Formulas are disallowed when there is no active sheet, or when the sheet's
            // DataSourceID names a control that FindControl locates. If the ID is set but no
            // control is found, the sheet's own AllowUserFormulas setting applies.
            get
            {
                SheetView sheet = ActiveSheetView;
                if (sheet != null)
                {
                    if (!string.IsNullOrEmpty(sheet.DataSourceID))
                    {
                        Control c = FindControl(this, sheet.DataSourceID);
                        if (c != null)
                        {
                            return false;
                        }
                    }
                    return sheet.AllowUserFormulas;
                }
                return false;
            }
        }
        /// <summary>
        /// Gets or sets whether to allow the user to add more than one range to a cell block selection while he or she holds down the Ctrl key.
        /// </summary>
        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false),
        Obsolete("Use SheetView.SelectionPolicy instead"),
        DefaultValue(false)
        ]
        public bool MultiRangeSelection
        {
            // Same pattern as EnableAjaxCall: a non-top control returns the top spread's value, a
            // child's setter is ignored, and an unset entry gives false.
            get
            {
                RalraNo spd = GetTopSpread();
                if (spd != this)
                {
                    return spd.MultiRangeSelection;
                }
                if (ViewState["MultiRangeSelection"] == null)
                {
                    return false;
                }
                return (bool)ViewState["MultiRangeSelection"];
            }
            set
            {
                RalraNo parent = GetParentSpread();
                if (parent != null)
                {
                    return;
                }
                ViewState["MultiRangeSelection"] = value;
            }
        }

        /// <summary>
        /// In Cell editing mode (when selecting a cell in the application, and then typing) : If EditModeReplace is true, it works in the same way as Excel. (Clear the cell on the start typing) If EditModeReplace is false, it works in the same way as 2.x. (Don't clear the cell.)
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("RalraNo.EditModeReplace")]
        public bool EditModeReplace
        {
            // Follows the top-spread pattern as well. Only the root stores a value, and unset
            // means false, which means typing does not clear the cell.
            get
            {
                RalraNo spd = GetTopSpread();
                if (spd != this)
                {
                    return spd.EditModeReplace;
                }
                if (ViewState["EditModeReplace"] == null)
                {
                    return false;
                }
                return (bool)ViewState["EditModeReplace"];
            }
            set
            {
                RalraNo parent = GetParentSpread();
                if (parent != null)
                {
                    return;
                }
                ViewState["EditModeReplace"] = value;
            }
        }

        /// <summary>
        /// Wraps the valid field. RaisePostBackEvent reads it on the previously active child after
        /// OnUpdate, and if it is false, that method aborts before switching to this control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal bool IsValid
        {
            get
            {
                return this.valid;
            }
            set
            {
                this.valid = value;
            }
        }



        /// <summary>
        /// Gets or sets whether to encode the text value with UrlEncode.
        /// </summary>
        [FpDescription("RalraNo.EncodeValue")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool EncodeValue
        {
            // Treated as true unless an entry is stored. A stored entry is cast to bool.
            get
            {
                return ViewState["EncodeValue"] == null || ((bool)ViewState["EncodeValue"]);
            }
            set
            {
                ViewState["EncodeValue"] = value;
            }
        }


        /// <summary>
        /// When true, Updates the selection model to the next or previous column when the user presses the tab key if the OperationMode is not set to ReadOnly.
        /// </summary>
        /// <remarks>
        /// When the OperationMode is not ReadOnly, the ProcessTab property works with the ActiveRow and ActiveCol properties of the FC.Web.Spread control. For example, the tab-key moves the ActiveCol value to the next column.
        /// </remarks>
        [
        Browsable(false),
        DefaultValue(true)
        ]
        public bool ProcessTab
        {
            // The is-bool test makes an unset or non-bool entry count as true.
            get
            {
                return (!(ViewState["ProcessTab"] is bool) || ((bool)ViewState["ProcessTab"]));
            }
            set
            {
                ViewState["ProcessTab"] = value;
            }
        }



        /// <summary>
        /// Gets or sets whether the <see cref="CommandBar"/> is rendered on the bottom or top of the FarPoint.Web.Spread control.
        /// </summary>
        [
        FpDescription("RalraNo.CommandBarOnBottom"),
        Category("Appearance"),
        DefaultValue(true)
        ]
        public bool CommandBarOnBottom
        {
            // Only a stored bool is honoured. Anything else counts as true, meaning the command
            // bar sits at the bottom.
            get
            {
                if (ViewState["CmdbarOnBottom"] is bool)
                    return (bool)ViewState["CmdbarOnBottom"];

                return true;
            }
            // Setting true removes any "cmdTop" entry from Attributes. Setting false leaves
            // Attributes unchanged and only stores the flag.
            set
            {
                if (value)
                    Attributes.Remove("cmdTop");
                ViewState["CmdbarOnBottom"] = value;
            }
        }


        /// <summary>
        /// Gets or sets the highlight color of the scroll bars in which an application user can modify cell contents.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("RalraNo.ScrollBar3DLightColor"),
        DefaultValue(typeof(Color), ""),
        TypeConverter(typeof(WebColorConverter))
        ]
        public Color ScrollBar3DLightColor
        {
            // Returns the stored Color, or the scrollBar3DLightColor field when no Color is
            // stored.
            get
            {
                if (ViewState["ScrollBar3DLightColor"] is Color)
                {
                    return (Color)ViewState["ScrollBar3DLightColor"];
                }
                return scrollBar3DLightColor;
            }
            // A value equal to the field clears the entry, so the default is not kept in ViewState
            // and the getter falls back to the field. Any other value is stored.
            set
            {
                if (value.Equals(scrollBar3DLightColor))
                {
                    ViewState["ScrollBar3DLightColor"] = null;
                }
                else
                {
                    ViewState["ScrollBar3DLightColor"] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the scroll bar arrow color in a spread.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("RalraNo.ScrollBarArrowColor"),
        DefaultValue(typeof(Color), ""),
        TypeConverter(typeof(WebColorConverter))
        ]
        public Color ScrollBarArrowColor
        {
            // Same store-or-fall-back pattern, using the scrollBarArrowColor field as the default.
            get
            {
                if (ViewState["ScrollBarArrowColor"] is Color)
                {
                    return (Color)ViewState["ScrollBarArrowColor"];
                }
                return scrollBarArrowColor;
            }
            // Writing the default value removes the entry instead of storing a copy of it.
            set
            {
                if (value.Equals(scrollBarArrowColor))
                {
                    ViewState["ScrollBarArrowColor"] = null;
                }
                else
                {
                    ViewState["ScrollBarArrowColor"] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the scroll bar base color in a spread.
        /// </summary>
        [
        FpDescription("RalraNo.ScrollBarBaseColor"),
        Category("Appearance"),
        TypeConverter(typeof(WebColorConverter)),
        DefaultValue(typeof(Color), "")
        ]
        public Color ScrollBarBaseColor
        {
            // Unlike the other scrollbar colors, this one falls back to Color.Empty rather than to
            // a field. Its setter always stores, even when the value is Color.Empty.
            get
            {
                if (ViewState["ScrollBarBaseColor"] is Color)
                {
                    return (Color)ViewState["ScrollBarBaseColor"];
                }
                return Color.Empty;
            }
            set
            {
                ViewState["ScrollBarBaseColor"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the scroll bar dark shadow color in a spread.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("RalraNo.ScrollBarDarkShadowColor"),
        DefaultValue(typeof(Color), ""),
        TypeConverter(typeof(WebColorConverter))
        ]
        public Color ScrollBarDarkShadowColor
        {
            // Falls back to the scrollBarDarkShadowColor field when no Color is stored.
            get
            {
                if (ViewState["ScrollBarDarkShadowColor"] is Color)
                {
                    return (Color)ViewState["ScrollBarDarkShadowColor"];
                }
                return scrollBarDarkShadowColor;
            }
            // A value equal to the field clears the entry. Anything else is stored.
            set
            {
                if (value.Equals(scrollBarDarkShadowColor))
                {
                    ViewState["ScrollBarDarkShadowColor"] = null;
                }
                else
                {
                    ViewState["ScrollBarDarkShadowColor"] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the scroll bar face color in a spread.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("RalraNo.ScrollBarFaceColor"),
        DefaultValue(typeof(Color), ""),
        TypeConverter(typeof(WebColorConverter))
        ]
        public Color ScrollBarFaceColor
        {
            // Falls back to the scrollBarFaceColor field when no Color is stored.
            get
            {
                if (ViewState["ScrollBarFaceColor"] is Color)
                {
                    return (Color)ViewState["ScrollBarFaceColor"];
                }
                return scrollBarFaceColor;
            }
            // A value equal to the field clears the entry. Anything else is stored.
            set
            {
                if (value.Equals(scrollBarFaceColor))
                {
                    ViewState["ScrollBarFaceColor"] = null;
                }
                else
                {
                    ViewState["ScrollBarFaceColor"] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the scroll bar highlight color in a spread.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("RalraNo.ScrollBarHighlightColor"),
        DefaultValue(typeof(Color), ""),
        TypeConverter(typeof(WebColorConverter))
        ]
        public Color ScrollBarHighlightColor
        {
            // Falls back to the scrollBarHighlightColor field when no Color is stored.
            get
            {
                if (ViewState["ScrollBarHighlightColor"] is Color)
                {
                    return (Color)ViewState["ScrollBarHighlightColor"];
                }
                return scrollBarHighlightColor;
            }
            // A value equal to the field clears the entry. Anything else is stored.
            set
            {
                if (value.Equals(scrollBarHighlightColor))
                {
                    ViewState["ScrollBarHighlightColor"] = null;
                }
                else
                {
                    ViewState["ScrollBarHighlightColor"] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the scroll bar shadow color in a spread.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("RalraNo.ScrollBarShadowColor"),
        DefaultValue(typeof(Color), ""),
        TypeConverter(typeof(WebColorConverter))
        ]
        public Color ScrollBarShadowColor
        {
            // Falls back to the scrollBarShadowColor field when no Color is stored.
            get
            {
                if (ViewState["ScrollBarShadowColor"] is Color)
                {
                    return (Color)ViewState["ScrollBarShadowColor"];
                }
                return scrollBarShadowColor;
            }
            // A value equal to the field clears the entry. Anything else is stored.
            set
            {
                if (value.Equals(scrollBarShadowColor))
                {
                    ViewState["ScrollBarShadowColor"] = null;
                }
                else
                {
                    ViewState["ScrollBarShadowColor"] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the scroll bar track color in a spread.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("RalraNo.ScrollBarTrackColor"),
        DefaultValue(typeof(Color), ""),
        TypeConverter(typeof(WebColorConverter))
        ]
        public Color ScrollBarTrackColor
        {
            // Falls back to the scrollBarTrackColor field when no Color is stored.
            get
            {
                if (ViewState["ScrollBarTrackColor"] is Color)
                {
                    return (Color)ViewState["ScrollBarTrackColor"];
                }
                return scrollBarTrackColor;
            }
            // A value equal to the field clears the entry. Anything else is stored.
            set
            {
                if (value.Equals(scrollBarTrackColor))
                {
                    ViewState["ScrollBarTrackColor"] = null;
                }
                else
                {
                    ViewState["ScrollBarTrackColor"] = value;
                }
            }
        }

        /// <summary>
        /// Always false in design mode. At run time it is true only when a true value is stored
        /// under "NewRow".
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        internal bool IsNewRow
        {
            get
            {
                if ((Site != null) && Site.DesignMode)
                {
                    return false;
                }
                return (ViewState["NewRow"] != null) && ((bool)ViewState["NewRow"]);
            }
            set
            {
                ViewState["NewRow"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the active sheet within the FarPoint.Web.Spread control.
        /// </summary>
        [FpDescription("RalraNo.ActiveSheetViewIndex")]
        public int ActiveSheetViewIndex
        {
            // The stored index defaults to 0. In design mode it is only clamped down to the last
            // sheet, and visibility is ignored. At run time it moves forward to the first visible
            // sheet; if none remains, it scans back from the end. For example, with four sheets
            // where only sheet 0 is visible and 2 is stored, the forward scan passes 2 and 3, the
            // index resets to 3, and the backward scan stops at 0. With no sheets, or none
            // visible, the result is -1.
            get
            {
                int index = 0;
                if (ViewState["ActiveSheetViewIndex"] != null)
                {
                    index = (int)ViewState["ActiveSheetViewIndex"];
                }
                if ((this.Site != null) && this.Site.DesignMode)
                {
                    if (index >= Sheets.Count)
                    {
                        index = Sheets.Count - 1;
                    }
                }
                else
                {
                    while ((index < Sheets.Count) && !Sheets[index].Visible)
                    {
                        index++;
                    }
                    if (index >= Sheets.Count)
                    {
                        index = Sheets.Count - 1;
                        while ((index >= 0) && !Sheets[index].Visible)
                        {
                            index--;
                        }
                    }
                }
                return index;
            }
            // Negative values are ignored. Any other value goes to OnSelectView, and the getter
            // later adjusts whatever is stored for visibility and range.
            set
            {
                if (value >= 0)
                {
                    this.OnSelectView(value);
                }
            }
        }


        /// <summary>
        /// Gets or sets the operation mode of the FarPoint.Web.Spread control.
        /// </summary>
        [
        Category("Behavior"),
        DefaultValue(OperationMode.Normal)
        ]
        private OperationMode OperationMode
        {
            // Reflects the active sheet's mode, or Normal when there is no active sheet.
            // EnableClientScript reads this value for its ReadOnly check.
            get
            {
                if (ActiveSheetView != null)
                {
                    return ActiveSheetView.OperationMode;
                }
                return FarPoint.Web.Spread.OperationMode.Normal;
            }
        }


        /// <summary>
        /// Gets the collection of named styles available to be used in Spread for ASP.NET.
        /// </summary>
        /// <remarks>
        /// A NamedStyle allows you to set an entire style to multiple cells with one line of code, instead of setting the style property for each individual cell. A NamedStyle sets a group of cell properties with one command.
        /// </remarks>
        [
        Category("Appearance"),
        FpDescription("RalraNo.NamedStyles"),
        Editor(typeof(NamedStyleCollectionEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        NotifyParentProperty(true)
        ]
        public NamedStyleCollection NamedStyles
        {
            // Read-only access to the namedStyles field. The DesignString setter clears and
            // refills this same collection.
            get
            {
                return namedStyles;
            }
        }

        /// <summary>
        /// Acts only in design mode, where it tells the designer's IComponentChangeService that
        /// this control changed. Any exception is swallowed, including the NullReferenceException
        /// thrown when the service is not available.
        /// </summary>
        internal void OnNamedStylesChanged(object sender, NamedStyleCollectionEventArgs e)
        {
            if (this.Site != null)
            {
                if (this.Site.DesignMode)
                {
                    try
                    {
                        IComponentChangeService c = null;
                        c = (IComponentChangeService)this.Site.GetService(typeof(IComponentChangeService));
                        c.OnComponentChanged(this, null, null, null);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the XML string that represents all the properties, data, and objects set at design-time.
        /// </summary>
        [
        Browsable(false),
        DefaultValue("")
        ]
        public string DesignString
        {
            // Builds an XML document whose root is a Spread element. It holds a NamedStyles
            // element only when the collection is non-empty, so with no styles the root stays
            // empty. Closing the writer before ToString makes sure all output has been written.
            get
            {
                StringWriter stream1 = new Model.Serializer.StringWriter();
                System.Xml.XmlTextWriter writer1 = new System.Xml.XmlTextWriter(stream1);
                writer1.WriteStartDocument();
                writer1.WriteStartElement("Spread");
                if (NamedStyles.Count > 0)
                {
                    writer1.WriteStartElement("NamedStyles");
                    NamedStyles.Serialize(writer1);
                    writer1.WriteEndElement();
                }
                writer1.WriteEndElement();
                writer1.WriteEndDocument();
                writer1.Close();
                return stream1.ToString();
            }
            // A null or empty string is ignored and leaves the current styles in place.
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    try
                    {
                        StringReader change_dummy1 = new StringReader(value);
                        System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(change_dummy1);
                        // With a null XmlResolver on both the reader and the document, external
                        // entities and DTD references are not fetched while loading.
                        textReader.XmlResolver = null;
                        System.Xml.XmlDocument document1 = new System.Xml.XmlDocument();
                        document1.XmlResolver = null;
                        document1.Load(textReader);
                        textReader.Close();
                        // Uses the first Spread element anywhere in the document and walks the
                        // nodes under it.
                        System.Xml.XmlNode node1 = document1.SelectSingleNode(".//Spread");
                        System.Xml.XmlNodeReader reader1 = new System.Xml.XmlNodeReader(node1);
                        // When readNext is false, the next pass checks the node the reader is on
                        // after ExtractNode, without calling Read again first.
                        bool readNext = true;
                        while (!readNext || reader1.Read())
                        {
                            readNext = true;
                            if (reader1.NodeType == System.Xml.XmlNodeType.Element)
                            {
                                if (reader1.Name.Equals("NamedStyles"))
                                {
                                    // Clearing first makes the loaded styles replace the existing
                                    // collection rather than add to it.
                                    NamedStyles.Clear();
                                    NamedStyles.Deserialize(Model.Serializer.ExtractNode(reader1));
                                    readNext = false;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception from parsing or deserializing becomes an ArgumentException
                        // for "value", and the original exception is not kept. Styles cleared
                        // before the failure stay cleared.
                        throw new ArgumentException("Invalid XML data.", "value");
                    }
                }
            }
        }

        /// <summary>
        /// Gets information about the Spread for ASP.NET control, including edition and version.
        /// </summary>
        [Browsable(true), FpDescription("RalraNo.About")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string About
        {
            // Returns whatever GetAssemblyVersion produces. There is no setter.
            get
            {
                return GetAssemblyVersion();
            }
        }

        void IPostBackEventHandler.RaisePostBackEvent(string id)
        {
            // cmdID is reset first, so a null id, or an early return further down, leaves no
            // command recorded.
            cmdID = null;
            if (id == null)
            {
                return;
            }

            // Only when both client script and ajax calls are enabled, and the posted form field
            // fpcallback equals "true", is the id URL-decoded before use.
            if (EnableClientScript && EnableAjaxCall)
            {
                if (Page != null)
                {
                    string c = Page.Request.Form["fpcallback"];
                    if (c == "true")
                    {
                        id = System.Web.HttpUtility.UrlDecode(id);
                    }
                }
            }
            // If this control is not the top spread's current active child, the previous child is
            // dealt with before this one takes over.
            RalraNo topSpread = GetTopSpread().ActiveChildSpread;
            if ((object)topSpread != (object)this)
            {
                // if child spread , save the previous child spread's change
                if (topSpread != null) // some spread is active
                    if (!EnableClientScript) // When EnableClientScript="false" and SpreadTooltip="true", htmlencode and command event clashes with each other, so we have to do separately.
                    {
                        // Only when client script is off: a pending edit row of the previous child
                        // is committed through OnUpdate.
                        if (topSpread.ActiveSheetView.EditRow >= 0)
                        {
                            topSpread.OnUpdate(topSpread.ActiveSheetView.EditRow);
                        }
                        // If the update succeeded, the previous child's XML data is cleared. If it
                        // failed, the method returns, so this control does not become active and
                        // cmdID stays null.
                        if (topSpread.IsValid) // save the update successfully
                        {
                            topSpread.ClearXMLData();
                        }
                        else
                        {
                            return;
                        }

                        // Resets the previous child's active row to -1 and clears its selection
                        // once its edits are saved.
                        topSpread.ActiveSheetView.ActiveRow = -1;
                        topSpread.ActiveSheetView.SelectionModel.ClearSelection();
                    }
                // Records this control as the top spread's active child. This happens even when
                // client script is on and the previous child is left untouched.
                GetTopSpread().ActiveChildSpread = this; // trace current child spread
            }

            // Stores the possibly decoded id as the command to process.
            this.cmdID = id;
        }
    }
}
